// Plain stand-in of the maker's ad, analytics and promotion library (an ad service): banner and
// interstitial state, analytics hits and events kept in order, and the promotion data that the
// host puts here as the service's server would.
using System.Collections.Generic;
using UnityEngine;

namespace VGLib
{
	public static class vgLib
	{
		public static bool BannerShown, InterstitialReady;
		public static readonly List<string> SentEvents = new List<string>();
		public static Analytics GA = new Analytics();
		public static string RateURL, packageName;
		public static Texture2D FullSceenImage;
		public static DataInfo dataInfo = new DataInfo();
		public static List<MoreVo> MoreApp = new List<MoreVo>();

		public static void ShowBanner() { BannerShown = true; }
		public static void HideBanner() { BannerShown = false; }
		public static void RequestInterstitial() { InterstitialReady = true; }

		public static void ShowInterstitial()
		{
			if (!InterstitialReady) return;
			InterstitialReady = false;
			Debug.Log("Interstitial shown");
		}

		public static void SendEvent(string action, string category)
		{
			SentEvents.Add(category + ": " + action);
			Debug.Log("Event " + category + ": " + action);
		}

		public static void Rate() { Application.OpenURL(RateURL); }
	}

	public class Analytics
	{
		public readonly List<string> Hits = new List<string>();

		public void LogScreen(string screen)
		{
			Hits.Add("screen " + screen);
			Debug.Log("GA screen: " + screen);
		}

		public void LogEvent(EventHitBuilder hit)
		{
			Hits.Add("event " + hit.category + ": " + hit.action + " " + hit.label + " " + hit.value);
		}
	}

	public class EventHitBuilder
	{
		internal string action, category, label;
		internal long value;
		public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
		public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
		public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
		public EventHitBuilder SetEventValue(long eventValue) { value = eventValue; return this; }
		public EventHitBuilder Validate() { return this; }
	}

	public class MoreVo
	{
		public string title, description, star, thumbnailUrl, appUrl;
	}

	public class DataInfo
	{
		public string appUrl;
		public DailyReward daily_reward = new DailyReward();
		public FacebookShare facebook_share = new FacebookShare();
		public TwitterShare twiter_share;
		public FacebookInvite facebook_invite = new FacebookInvite();
	}

	public class DailyReward
	{
		public string item;
	}

	public class FacebookShare
	{
		public string link, name, caption, description, picture;
	}

	public class TwitterShare
	{
		public string message;
		public Texture2D twitterImage;
	}

	public class FacebookInvite
	{
		public string message;
	}
}
