// Plain stand-in of Stan's Android plug-in (its Facebook sign-in and sharing side): a singleton
// component kept across scene loads, passing sign-in and posts on to the Facebook stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T created;

	// Made on first use and kept across scene loads.
	public static T instance
	{
		get
		{
			if (created == null)
			{
				var go = new GameObject(typeof(T).Name);
				created = go.AddComponent<T>();
				DontDestroyOnLoad(go);
			}
			return created;
		}
	}
}

public class SPFacebook : SA_Singleton<SPFacebook>
{
	public Action OnInitCompleteAction = delegate { };
	public Action<bool> OnFocusChangedAction = delegate { };
	public Action<FBResult> OnAuthCompleteAction = delegate { };
	public Action<FBResult> OnPostingCompleteAction = delegate { };
	public Action<FBAppRequestResult> OnAppRequestCompleteAction = delegate { };

	public bool IsLoggedIn { get { return FB.IsLoggedIn; } }

	public void Init() { OnInitCompleteAction(); }

	public void Login() { FB.Login("public_profile,user_friends", result => OnAuthCompleteAction(result)); }

	public void Logout() { FB.Logout(); }

	public void Post(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName)
	{
		if (!FB.IsLoggedIn)
		{
			OnPostingCompleteAction(new FBResult("", "not logged in"));
			return;
		}
		Debug.Log("Facebook post by " + FB.UserId + ": " + linkName + " " + link + " picture " + picture);
		// This stub makes no post and reports a made-up id, where the real plug-in opens
		// Facebook's feed dialog.
		OnPostingCompleteAction(new FBResult("{\"id\":\"" + FB.UserId + "_post\"}"));
	}

	void OnApplicationFocus(bool focus) { OnFocusChangedAction(focus); }
}

public class FBAppRequestResult
{
	public bool IsSucceeded;
	public string ReuqestId;
	public List<string> Recipients = new List<string>();
	public FBResult Result;
}

public static class SPShareUtility
{
	public static void TwitterShare(string status, Texture2D texture = null)
	{
		// This stub only logs the status and ignores the texture, where the real utility opens
		// Android's share dialog.
		Debug.Log("Twitter share: " + status);
	}
}
