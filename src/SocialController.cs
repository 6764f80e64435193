/*
 * Wraps the SPFacebook singleton for initialising, logging in and out and posting a share, plus a
 * Twitter share. The constructor subscribes to init and focus events before starting Init; OnInit
 * then sets IsInitialized and, when a session already exists, IsAuthenticated. The flags and the
 * instance field are static, and SocialHandler creates the one instance. Posting while logged out
 * logs in first and posts once authentication succeeds.
 */
using System;

using UnityEngine;

public class SocialController 
{
	public static bool IsAuthenticated = false;
	public static bool IsInitialized = false;
	public static SocialController instance = null;

	public SocialController()
	{
		// Handlers are added before Init so they are in place when initialisation completes.
		SA_Singleton<SPFacebook>.instance.OnInitCompleteAction += this.OnInit;
		SA_Singleton<SPFacebook>.instance.OnFocusChangedAction  += this.OnFocusChanged;
		SA_Singleton<SPFacebook>.instance.Init();
	}
	
	public void LoginFB() {
		// Removing before adding keeps one subscription when LoginFB is called repeatedly.
		SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction -= this.OnAuth;
		SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction += this.OnAuth;
		SA_Singleton<SPFacebook>.instance.Login ();
	}
	
	public void LogoutFB() {
		SA_Singleton<SPFacebook>.instance.Logout ();
	}
	
	public void PostFB() {

		if(FB.IsLoggedIn)
		{
			SA_Singleton<SPFacebook>.instance.OnPostingCompleteAction -= OnFBPostComplete;
			SA_Singleton<SPFacebook>.instance.OnPostingCompleteAction += OnFBPostComplete;
			// The picture setting is a ';'-separated list; Random.Range excludes its upper bound,
			// so three URLs give index 0, 1 or 2.
			string[] pics = VGLib.vgLib.dataInfo.facebook_share.picture.Split(';');
			SA_Singleton<SPFacebook>.instance.Post("", VGLib.vgLib.dataInfo.facebook_share.link, VGLib.vgLib.dataInfo.facebook_share.name,
			                                       VGLib.vgLib.dataInfo.facebook_share.caption, VGLib.vgLib.dataInfo.facebook_share.description,
			                                       pics[UnityEngine.Random.Range(0,pics.GetLength(0))],"");
		}
		else
		{
			// OnAuthThenPost takes itself off and calls PostFB again once the login succeeds.
			SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction += this.OnAuthThenPost;
			SA_Singleton<SPFacebook>.instance.Login ();
		}
	}

	void OnFBPostComplete(FBResult result)
	{
		// A share is reported only when there is no error and the response text is not empty.
		if(result.Error == null && !string.IsNullOrEmpty(result.Text))
		{
			VGLib.vgLib.SendEvent("facebook-share-successfull","Social");
		}
	}
	
	public void PostTwitter()
	{
		// Without a configured Twitter share, a fixed message is posted with no image.
		if (VGLib.vgLib.dataInfo.twiter_share != null)
		{
			SPShareUtility.TwitterShare(VGLib.vgLib.dataInfo.twiter_share.message,VGLib.vgLib.dataInfo.twiter_share.twitterImage);
		}
		else
		{
			SPShareUtility.TwitterShare("Let's play Bubble Dragon");
		}
	}


	void OnAuth(FBResult result)  {

		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn) {
			IsAuthenticated = true;
		} else {
			IsAuthenticated = false;
		}
	}
	
	/// <summary>
	/// Parameterless form used by OnInit, which has no FBResult to pass.
	/// </summary>
	void OnAuth() {
		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn) {
			IsAuthenticated = true;
		} else {
			IsAuthenticated = false;
		}

	}

	void OnAuthThenPost(FBResult result) {
		SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction -= this.OnAuthThenPost;

		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn) {
			IsAuthenticated = true;
			PostFB();
		}
	}

	
	void OnInit() {
		IsInitialized = true;
		
		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn) {
			OnAuth();
		}
	}

	void OnFocusChanged(bool focus) {
		if(!focus) {
			// Losing focus freezes game time and regaining it sets time back to normal speed.
			Time.timeScale = 0f;
		} else {
			Time.timeScale = 1f;
		}
	}
	
}
