// Plain stand-in of the maker's free-coin service (an ad service): the install offers and their
// icons, the rewards, video ads played through Vungle, and coins added to the "gold" the shop shows.
using System.Collections.Generic;
using UnityEngine;

namespace PelneVia
{
	public static class pelneVia
	{
		public static List<InstallItem> InstallApp = new List<InstallItem>();
		// A slot per offered app, by its id: empty until its icon has loaded.
		public static Sprite[] IconInstallAppList = new Sprite[0];
		public static RewardInfo rewardInfo = new RewardInfo();

		public static void SendEvent(string action, string category)
		{
			Debug.Log("Event " + category + ": " + action);
		}

		public static class VideoAds
		{
			public static void AddCoin(int coin) { PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold", 0) + coin); }
			public static void StartVideo() { Vungle.playAd(); }
		}
	}

	public class InstallItem
	{
		public int id, coin;
		public string name, description, iconUrl, installUrl;
	}

	public class RewardInfo
	{
		public Reward video_reward = new Reward();
		public Reward rate_reward = new Reward();
	}

	public class Reward
	{
		public int coin;
		public string url;
	}
}
