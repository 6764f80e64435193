/*
 * Resets the static fields of the service classes and fills them with a fixed set of values.
 * Flags, lists and logins are cleared before new values go in, so Fill gives the same state each
 * time Program.Start calls it ahead of registering and loading scenes. Picture turns a name into a
 * file URI under the Pictures folder next to the program, and that URI is used for thumbnails,
 * icons and profile pictures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameSparks.Core;
using PelneVia;
using UnityEngine;
using VGLib;

namespace Example
{
    /// <summary>
    /// A small sample answer in the service stand-ins, as their servers would give it: promoted
    /// apps, install offers, rewards, share and invite texts, a full-screen image and a few
    /// Facebook friends. Pictures are the PNG files in Pictures/.
    /// </summary>
    public static class SampleData
    {
        public static string Picture(string name)
        {
            return new Uri(Path.Combine(AppContext.BaseDirectory, "Pictures", name + ".png")).AbsoluteUri;
        }

        public static void Fill()
        {
            vgLib.packageName = "com.example.rescuebirds";
            vgLib.RateURL = "market://details?id=com.example.rescuebirds";
            vgLib.BannerShown = vgLib.InterstitialReady = false;
            vgLib.SentEvents.Clear();
            vgLib.GA = new Analytics();
            vgLib.FullSceenImage = new Texture2D(1, 1) { name = "full" };
            // The URI is turned back into a local path to read the bytes. Unlike the other
            // pictures, this file must exist at the time of Fill, or File.ReadAllBytes throws.
            vgLib.FullSceenImage.LoadImage(File.ReadAllBytes(new Uri(Picture("full")).LocalPath));
            vgLib.dataInfo = new DataInfo
            {
                appUrl = "https://example.com/apps/rescue-birds-2",
                daily_reward = new DailyReward { item = "2" },
                facebook_share = new FacebookShare
                {
                    link = "https://example.com/rescue-birds",
                    name = "Rescue Birds",
                    caption = "Free the birds!",
                    description = "Match jewels and set the birds free.",
                    picture = "https://example.com/share1.png;https://example.com/share2.png"
                },
                twiter_share = new TwitterShare { message = "I am rescuing birds! https://example.com/rescue-birds" },
                facebook_invite = new FacebookInvite { message = "Come and rescue birds with me!" }
            };
            vgLib.MoreApp = new List<MoreVo>
            {
                new MoreVo { title = "Jewel Quest Adventures", description = "Swap jewels across a hundred islands and collect every crown in the kingdom.", star = "5", thumbnailUrl = Picture("thumb"), appUrl = "https://example.com/apps/jewel-quest" },
                new MoreVo { title = "Bubble Pop", description = "Pop bubbles, free the fish.", star = "4", thumbnailUrl = Picture("thumb"), appUrl = "https://example.com/apps/bubble-pop" },
                new MoreVo { title = "Farm Friends", description = "Grow crops with your friends.", star = "3", thumbnailUrl = Picture("thumb"), appUrl = "https://example.com/apps/farm-friends" }
            };

            pelneVia.InstallApp = new List<InstallItem>
            {
                new InstallItem { id = 0, name = "Word Garden", description = "Grow words, earn flowers.", coin = 100, iconUrl = Picture("icon"), installUrl = "https://example.com/install/word-garden" },
                new InstallItem { id = 1, name = "Tile Master", description = "Match three tiles.", coin = 150, iconUrl = Picture("icon"), installUrl = "https://example.com/install/tile-master" }
            };
            // The sprite array has one slot for each install item, two here, and all its slots
            // start null.
            pelneVia.IconInstallAppList = new Sprite[pelneVia.InstallApp.Count];
            pelneVia.rewardInfo = new RewardInfo
            {
                video_reward = new Reward { coin = 20 },
                rate_reward = new Reward { coin = 50, url = "market://details?id=com.example.rescuebirds" }
            };
            // Watched and AdLength are set to the same value, 30.
            Vungle.Watched = Vungle.AdLength = 30;
            Vungle.AdReady = true;

            // The login state is reset first, so a previous run's login, queued error or cancelled
            // dialog does not carry into this one.
            FB.Logout();
            FB.NextLoginError = null;
            FB.CancelNextDialog = false;
            FB.Me = new FB.Person { id = "1000", name = "You", pictureUrl = Picture("friend") };
            FB.Friends = new List<FB.Person>();
            foreach (string name in new[] { "Anna", "Ben", "Chloe", "David", "Emma" })
                FB.Friends.Add(new FB.Person { id = (1001 + FB.Friends.Count).ToString(), name = name, pictureUrl = Picture("friend") });
            InMemoryServer.Player = null;
            // Scores are cleared before posting, so only these two remain: 1500 for Anna and 900
            // for Ben, both with 1 as the second argument.
            InMemoryServer.Scores.Clear();
            InMemoryServer.PostScore(FB.Friends[0], 1, 1500);
            InMemoryServer.PostScore(FB.Friends[1], 1, 900);
        }
    }
}
