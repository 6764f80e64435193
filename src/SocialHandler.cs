/*
 * Button handlers for the social UI: each sends an analytics event through VGLib and passes the
 * action to InviteHandler, SocialController or VGLib.Rate. Start creates the shared
 * SocialController the first time, so it must have run before the share buttons are used.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialHandler : MonoBehaviour 
{
	public Button BTN_Facebook;
	public Button BTN_Twitter;
	public static SocialHandler instance;

	private void Start()
	{
		instance = this;
		// The controller is static, so later scenes reuse it rather than subscribing to SPFacebook
		// again.
		if(SocialController.instance == null){
			SocialController.instance = new SocialController();
		}
	}

	public void Button_Invite()
	{
		VGLib.vgLib.SendEvent("invite-facebook-friends","Social");
		ObraNor.InviteHandler.instance.StartInviting();
	}

	public void PrepairShareButtons()
	{

	}

	public void Button_ShareFB()
	{
		SocialController.instance.PostFB();
		VGLib.vgLib.SendEvent("facebook-share","Social");
	}

	public void Button_ShareTwitter()
	{
		SocialController.instance.PostTwitter();
		VGLib.vgLib.SendEvent("twiter-share","Social");
	}
	
	public void Button_Rate()
	{
		VGLib.vgLib.Rate();
		VGLib.vgLib.SendEvent("popup-rating","Social");
	}
	
	public void Button_RateLater()
	{

	}
}
