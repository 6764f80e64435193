/*
 * Checks the home screen opened as scene 1: back-key handling across its panels, sound and music
 * switches kept in PlayerPrefs, the settings animation, the one-time full-screen promotion, the
 * more-apps list, rating, login, daily rewards and exit. Each test opens the scene through Home(),
 * calls the screen's click handlers directly, then reads panel visibility, sprite names, stored
 * preferences, and the URLs and quit requests that Engine records.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VGLib;
using Xunit;

namespace Tests
{
    public class HomeTests
    {
        static Home Home()
        {
            // Opens scene 1 and returns its Home component.
            Host.Open(1);
            return Host.Find<Home>();
        }

        [Fact]
        public void BackKeyClosesWhatIsOpenAndQuitsFromNothing()
        {
            Home home = Home();
            Assert.Equal(global::Home.HomeState.FULLSCREEN, home.State);
            // The first press removes the full-screen promotion. Later presses close settings, the
            // daily reward and the shop in turn.
            Engine.Press(KeyCode.Escape);
            Engine.Frame();
            Assert.True(home.FullScreen == null);
            home.SettingClick();
            Engine.Press(KeyCode.Escape);
            // Settings hide a second after closing, hence the wait of 1.1.
            Engine.Run(1.1f);
            Assert.False(home.Setting.activeSelf);
            home.OpenReward();
            Engine.Press(KeyCode.Escape);
            Engine.Frame();
            Assert.False(home.DailyReward.activeSelf);
            home.OpenShop();
            Engine.Press(KeyCode.Escape);
            Engine.Frame();
            // Closing the shop leaves Home in DELAY instead of returning at once.
            Assert.Equal(global::Home.HomeState.DELAY, home.State);
            Engine.Run(0.5f);
            Engine.Press(KeyCode.Escape);
            Engine.Run(0.6f);
            Assert.False(home.CartUI.activeSelf);
            Assert.False(Engine.QuitRequested);
            // Only a press with nothing open asks to quit.
            Engine.Press(KeyCode.Escape);
            Engine.Frame();
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void SoundAndMusicFlipAndSurviveARestart()
        {
            Home home = Home();
            home.SoundClick();
            home.MusicClick();
            // After one flip each, the stored value of 1 means muted, as the muted sprites and
            // audio sources after the reload show.
            Assert.Equal(1, PlayerPrefs.GetInt("SOUND"));
            Assert.Equal(1, PlayerPrefs.GetInt("MUSIC"));
            Engine.Load(1);
            Engine.Frame();
            home = Host.Find<Home>();
            Assert.Equal("sound-muted", home.AudioButton[0].sprite.name);
            Assert.Equal("music-muted", home.AudioButton[1].sprite.name);
            Assert.True(SoundController.Sound.audiosource.mute);
            Assert.True(MusicController.Music.audiosource.mute);
            home.SoundClick();
            Assert.Equal("sound-on", home.AudioButton[0].sprite.name);
            Assert.False(SoundController.Sound.audiosource.mute);
            // The play scene has its own players, which follow the stored choice.
            Host.Play(1);
            Assert.False(SoundController.Sound.audiosource.mute);
            Assert.True(MusicController.Music.audiosource.mute);
        }

        [Fact]
        public void SettingsPanelPlaysItsAnimationsAndHidesASecondAfterClosing()
        {
            Home home = Home();
            home.SettingClick();
            Animation panel = home.Setting.transform.GetChild(0).animation;
            Assert.Equal(global::Home.HomeState.SETTING, home.State);
            home.SettingClose();
            // Closing plays settingOff after settingOn. The panel is still shown at 0.9 and hidden
            // by 1.0.
            Assert.Equal(new[] { "settingOn", "settingOff" }, panel.played);
            Engine.Run(0.9f);
            Assert.True(home.Setting.activeSelf);
            Engine.Run(0.1f);
            Assert.False(home.Setting.activeSelf);
        }

        [Fact]
        public void FullScreenPromotionShowsOncePerRun()
        {
            Home home = Home();
            Assert.Equal("full", home.FullScreen.transform.GetChild(0).GetComponent<Image>().sprite.texture.name);
            home.ClickImageFull();
            Assert.Equal(vgLib.dataInfo.appUrl, Engine.OpenedUrls.Last());
            home.CloseFullScreen();
            // Closing destroys the promotion and clears vgLib.FullSceenImage, so the reloaded
            // scene starts in NOTHING and does not show it again.
            Assert.True(home.FullScreen == null);
            Assert.True(vgLib.FullSceenImage == null);
            Engine.Load(1);
            Engine.Frame();
            Assert.Equal(global::Home.HomeState.NOTHING, Host.Find<Home>().State);
        }

        [Fact]
        public void MoreAppsLayOutOneTilePerAppAndRemoveThem()
        {
            Home home = Home();
            vgLib.MoreApp[1].title = "Fifteen chars!!";
            vgLib.MoreApp[2].title = "Fourteen chars";
            home.MoreAppShow();
            Engine.Run(1);
            Item[] tiles = Host.FindAll<Item>();
            Assert.Equal(3, tiles.Length);
            // Titles longer than 14 characters get "..." appended, so the 15-character title is
            // extended and the 14-character one is not. Descriptions keep their first 60
            // characters plus "...".
            Assert.Equal("Jewel Quest Adv...", tiles[0].Title.text);
            Assert.Equal(vgLib.MoreApp[0].description.Substring(0, 60) + "...", tiles[0].Description.text);
            Assert.Equal("Fifteen chars!!...", tiles[1].Title.text);
            Assert.Equal("Fourteen chars", tiles[2].Title.text);
            Assert.Equal(5, tiles[0].transform.Cast<Transform>().Count(t => t.name.StartsWith("Star")));
            Assert.Equal(128, tiles[0].image.sprite.texture.width);
            tiles[1].ItemClick();
            Assert.Equal(vgLib.MoreApp[1].appUrl, Engine.OpenedUrls.Last());
            Engine.Press(KeyCode.Escape);
            Engine.Frame();
            Assert.False(home.MoreApp.activeSelf);
            // Escape hides the panel and destroys every tile.
            Assert.All(tiles, t => Assert.True(t == null));
        }

        [Fact]
        public void RateOpensTheStorePageAndStoresRate()
        {
            Home().BRate();
            Assert.Equal("https://play.google.com/store/apps/details?id=" + vgLib.packageName, Engine.OpenedUrls.Last());
            // Rating opens the store page built from vgLib.packageName and stores 10 under
            // KEY_RATE.
            Assert.Equal(10, PlayerPrefs.GetInt(Valuables.KEY_RATE));
        }

        [Fact]
        public void FacebookLoginSwapsButtonsAndConnectsToTheServer()
        {
            Home home = Home();
            // The first login fails with the queued error, leaving the buttons and the server
            // player unchanged. The second succeeds and connects FB.Me.
            FB.NextLoginError = "cancelled";
            home.LoginFb();
            Assert.True(home.LoginFB.activeSelf);
            Assert.False(home.LogoutFB.activeSelf);
            Assert.Null(GameSparks.Core.InMemoryServer.Player);
            home.LoginFb();
            Assert.False(home.LoginFB.activeSelf);
            Assert.True(home.LogoutFB.activeSelf);
            Assert.Equal(FB.Me, GameSparks.Core.InMemoryServer.Player);
            home.LogoutFb();
            Assert.True(home.LoginFB.activeSelf);
            Assert.False(home.LogoutFB.activeSelf);
        }

        /// <summary>
        /// Reward codes map to KEYITEM slots: "1" to 1, "2" to 3, "3" to 0 and "4" to 2. The sum
        /// check proves that only one item is granted.
        /// </summary>
        [Theory]
        [InlineData("1", 1, "boom")]
        [InlineData("2", 3, "rocket")]
        [InlineData("3", 0, "hammer")]
        [InlineData("4", 2, "spiral")]
        public void DailyRewardGrantsTheNamedItem(string reward, int key, string sprite)
        {
            Home home = Home();
            vgLib.dataInfo.daily_reward.item = reward;
            home.OpenReward();
            Assert.Equal(1, PlayerPrefs.GetInt(Valuables.KEYITEM[key]));
            Assert.Equal(1, Valuables.KEYITEM.Sum(k => PlayerPrefs.GetInt(k)));
            Assert.Equal(sprite, home.DailyReward.transform.GetChild(2).GetComponent<Image>().sprite.name);
            home.CloseReward();
            Assert.False(home.DailyReward.activeSelf);
        }

        [Fact]
        public void ExitQuitsFromHomeAndMap()
        {
            // ExitOK requests a quit both on the home screen and through the ads controller in
            // scene 2.
            Home().ExitOK();
            Assert.True(Engine.QuitRequested);
            Host.Open(2);
            Host.Find<VGAdsController>().ExitOK();
            Assert.True(Engine.QuitRequested);
        }
    }
}
