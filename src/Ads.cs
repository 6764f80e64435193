/*
 * Runs the end-of-level popups and ad calls. On start it shows a banner and preloads an
 * interstitial, and it logs social button clicks as analytics events. At runtime it swaps the win
 * panel for a rate popup and moves between the lose panel and an invite panel. Each panel change
 * goes through GPButtonController.WaitToChangeScene with an animation name and POPUP_DELAY_TIME.
 * GameController.action.gameState is set as each sequence reaches the matching panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VGLib;
public class Ads : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so other scripts can reach this instance from their own Start; the last Ads to
    /// wake replaces it.
    /// </summary>
    public static Ads ads;
    public static float adsTime = 120;

    public static int wincount;
    public GameObject invitepanel;
	
	private void Awake()
	{
		ads = this;
	}

	void Start ()
	{
	
		vgLib.ShowBanner ();
		vgLib.RequestInterstitial ();
	
		// A failure while logging is swallowed so the banner and interstitial calls above still
		// take effect; the level is padded to two digits, for example 3 becomes "03".
		try {
			vgLib.GA.LogScreen("BIRD Level "+PLayerInfo.MapPlayer.Level.ToString("00"));
		} catch {
		}

	}

    
    public void ShowFullAds()
    {
		VGLib.vgLib.ShowInterstitial ();
    }

    public void showRatePopup()
    {
        // The music stays paused until NotNow plays it again, whether the player declines or
        // rates.
        MusicController.Music.audiosource.Pause();
        StartCoroutine(WaittoOpenRate());
    }

    public void NotNow() {
        MusicController.Music.audiosource.Play();
        // Hides the rate popup's first child with the hide animation and hands over IENotNow,
        // which puts the win panel back and sets the state to WIN.
        GPButtonController.buttoncontroller.WaitToChangeScene(null, GPButtonController.buttoncontroller.RateUI.transform.GetChild(0).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME, IENotNow());

    }
    IEnumerator IENotNow()
    {
       
        GameController.action.gameState = Valuables.GameState.WIN;
        GPButtonController.buttoncontroller.RateUI.SetActive(false);
        GPButtonController.buttoncontroller.WinUI.SetActive(true);
       
        yield break;
    }
    public void Rate()
    {
		if (!string.IsNullOrEmpty (VGLib.vgLib.RateURL)) {
            Application.OpenURL(VGLib.vgLib.RateURL);
		}
        PlayerPrefs.SetInt(Valuables.KEY_RATE, 10);
        // Rate goes through NotNow as well, so the music resumes and the win panel returns after
        // the link opens.
        NotNow();
		VGLib.vgLib.GA.LogEvent (
			new EventHitBuilder ()
				.SetEventAction ("Click")
				.SetEventCategory ("Social")
				.SetEventLabel ("popup-rating")
				.SetEventValue (1)
				.Validate ()
		);

    }

    public void Invicmnte()
    {
		ObraNor.InviteHandler.instance.StartInviting ();

		VGLib.vgLib.GA.LogEvent (
			new EventHitBuilder ()
				.SetEventAction ("Click")
				.SetEventCategory ("Social")
				.SetEventLabel ("invite-facebook-friends")
				.SetEventValue (1)
				.Validate ()
		);

        invitepanel.SetActive(true);


        StartCoroutine(WaitToInvite());
    }
    /// <summary>
    /// Shows the rate popup in place of the win panel and holds the state at DELAY for half a second
    /// before switching to RATE, so input handled by state does not act on the popup while it opens.
    /// </summary>
    IEnumerator WaittoOpenRate()
    {
        GPButtonController.buttoncontroller.RateUI.SetActive(true);
        GPButtonController.buttoncontroller.WinUI.SetActive(false);
        GameController.action.gameState = Valuables.GameState.DELAY;
        yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
        GameController.action.gameState = Valuables.GameState.RATE;

        yield break;
    }
    /// <summary>
    /// Hides the lose popup, waits, then animates the invite panel in and waits again, so the state
    /// becomes INVITE only after twice POPUP_DELAY_TIME.
    /// </summary>
    IEnumerator WaitToInvite()
    {
        GPButtonController.buttoncontroller.WaitToChangeScene(null, GPButtonController.buttoncontroller.GameOverUI.transform.GetChild(0).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME,null);
        yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);

        GPButtonController.buttoncontroller.WaitToChangeScene(null, invitepanel, "inviteshow", Valuables.POPUP_DELAY_TIME, null);
        yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);

        GameController.action.gameState = Valuables.GameState.INVITE;
    }
    public void CloseInvite()
    {
        StartCoroutine(WaitToCloseInvite());
    }
    /// <summary>
    /// Runs the opening steps in reverse and shows the banner again, balancing OpenInvite's
    /// HideBanner; the invite panel is deactivated only after the lose popup is shown and the state
    /// is set back to LOSE.
    /// </summary>
    IEnumerator WaitToCloseInvite()
    {
        GPButtonController.buttoncontroller.WaitToChangeScene(null, invitepanel, "invitehide", Valuables.POPUP_DELAY_TIME, null);
        yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);

        GPButtonController.buttoncontroller.GameOverUI.transform.GetChild(0).gameObject.SetActive(true);
        GPButtonController.buttoncontroller.WaitToChangeScene(null, GPButtonController.buttoncontroller.GameOverUI.transform.GetChild(0).gameObject, "ShowPopup", Valuables.POPUP_DELAY_TIME,null);

        GameController.action.gameState = Valuables.GameState.LOSE;
        invitepanel.SetActive(false);
        vgLib.ShowBanner();
    }
    /// <summary>
    /// Unlike Invicmnte, this sets INVITE right away without any animation or wait.
    /// </summary>
    public void OpenInvite() {


		VGLib.vgLib.HideBanner();
        GameController.action.gameState = Valuables.GameState.INVITE;
    }


    public void ShareFacebook() {
        SocialHandler.instance.Button_ShareFB();


		VGLib.vgLib.GA.LogEvent (
			new EventHitBuilder ()
				.SetEventAction ("Click")
				.SetEventCategory ("Social")
				.SetEventLabel ("facebook-share")
				.SetEventValue (1)
				.Validate ()
		);

    }
    public void ShareTwitter()
    {
        SocialHandler.instance.Button_ShareTwitter();


		VGLib.vgLib.GA.LogEvent (
			new EventHitBuilder ()
				.SetEventAction ("Click")
				.SetEventCategory ("Social")
				.SetEventLabel ("twiter-share")
				.SetEventValue (1)
				.Validate ()
		);

    }


}
