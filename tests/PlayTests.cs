/*
 * Drives a level through its popups: pause and resume, restart, home, next level, the in-play
 * shop, the rate popup, ads, the frame counter and focus loss. Each test first goes through the
 * loading scene, then plays level 1 with Host.Play, which loads scene 3 and runs ten seconds.
 * Opening a popup puts the game in DELAY, and the popup's own state is only reached about half a
 * second later. Leaving a popup plays the hide animation first, and the scene change or state
 * change follows after that half second.
 */
using System.Linq;
using UnityEngine;
using VGLib;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        static GPButtonController Buttons { get { return GPButtonController.buttoncontroller; } }
        static Valuables.GameState State { get { return GameController.action.gameState; } }

        /// <summary>
        /// Starting at scene 0 rather than at the map lets the loading scene set things up the way
        /// a real launch does before the level is loaded.
        /// </summary>
        static void Play()
        {
            Host.Start(0);
            Host.Play(1);
        }

        [Fact]
        public void PauseStopsTheHintAndResumeStartsItAgain()
        {
            Play();
            Buttons.Pause();
            Assert.True(Buttons.PauseUI.activeSelf);
            // The popup is the pause panel's first child, and its animator's last played clip
            // shows which animation ran.
            Assert.Equal("ShowPopup", Buttons.PauseUI.transform.GetChild(0).GetComponent<Animator>().played.Last());
            Assert.Equal(Valuables.GameState.DELAY, State);
            Engine.Run(0.5f);
            Assert.Equal(Valuables.GameState.PAUSE, State);
            // Six seconds in pause is longer than the five seconds after resume that are enough to
            // show the hint, so the hint stays hidden because of the pause and not from too little
            // time.
            Engine.Run(6);
            Assert.False(Supporter.sp.Hint.activeSelf);
            Buttons.Resume();
            Engine.Run(0.5f);
            Assert.False(Buttons.PauseUI.activeSelf);
            Assert.Equal(Valuables.GameState.PLAYING, State);
            Engine.Run(5);
            Assert.True(Supporter.sp.Hint.activeSelf);
        }

        [Fact]
        public void LeavingFromPauseWinOrLoseHidesThePopupThenLoadsTheScene()
        {
            Play();
            Buttons.Pause();
            Engine.Run(0.5f);
            Buttons.Restart();
            // Restart does not load at once. It plays the hide animation, and scene 3 loads only
            // after the half-second wait.
            Assert.Equal(Valuables.POPUP_HIDE_ANIMATION, Buttons.PauseUI.transform.GetChild(0).GetComponent<Animator>().played.Last());
            Engine.Run(0.5f);
            Assert.Equal(3, Application.loadedLevel);

            // Ten seconds into the restarted level, closing the invite panel leaves the game in
            // LOSE, so Home is pressed from the game-over popup.
            Engine.Run(10);
            Host.Find<Ads>().CloseInvite();
            Engine.Run(0.5f);
            Assert.Equal(Valuables.GameState.LOSE, State);
            Buttons.Home();
            Engine.Run(0.5f);
            Assert.Equal(2, Application.loadedLevel);
            // Going home from a loss leaves the star marker index at -1, whereas Next Level from a
            // win of level 2 sets it to 2.
            Assert.Equal(-1, CameraMovement.StarPointMoveIndex);

            Host.Play(2);
            Host.Find<Ads>().showRatePopup();
            Engine.Run(0.5f);
            Host.Find<Ads>().NotNow();
            Engine.Run(0.5f);
            Assert.Equal(Valuables.GameState.WIN, State);
            Buttons.NextLevel();
            // The win popup is hidden at once, before the half second that passes before the map
            // loads.
            Assert.False(Buttons.WinUI.transform.GetChild(0).gameObject.activeSelf);
            Engine.Run(0.5f);
            Assert.Equal(2, Application.loadedLevel);
            Assert.Equal(2, CameraMovement.StarPointMoveIndex);
        }

        [Fact]
        public void ShopInPlayUpdatesTheItemCountsAndClosesBackToPlaying()
        {
            Play();
            // Gold is set after the level has loaded, so the shop reads 100 coins when it opens.
            PlayerPrefs.SetInt("gold", 100);
            Buttons.OpenShop();
            Assert.Equal(Valuables.GameState.DELAY, State);
            Engine.Run(0.5f);
            Assert.Equal(Valuables.GameState.SHOPPING, State);
            CartController cart = Host.Find<CartController>();
            cart.BuySpiral();
            // Index 3 of the game's item list is the one the spiral purchase adds to, and one
            // purchase adds exactly one.
            Assert.Equal(1, GameController.action.Items[3].Amount);
            cart.Warning();
            Engine.Run(1);
            Assert.Equal(Valuables.GameState.WARNING, State);
            cart.CloseWarning();
            Engine.Run(1);
            Assert.Equal(Valuables.GameState.SHOPPING, State);
            cart.GetFreeCoinOpen(2);
            Engine.Run(1);
            Assert.Equal(Valuables.GameState.GETFREECOIN, State);
            cart.GetFreeCoinClose();
            Engine.Run(1);
            Assert.Equal(Valuables.GameState.SHOPPING, State);
            cart.ClosePopup();
            Engine.Run(0.5f);
            Assert.False(Buttons.StoreUI.activeSelf);
            Assert.Equal(Valuables.GameState.PLAYING, State);
        }

        [Fact]
        public void RatePopupShowsAndEitherReturnsToTheWinPanelOrRates()
        {
            Play();
            Ads ads = Host.Find<Ads>();
            ads.showRatePopup();
            Assert.True(Buttons.RateUI.activeSelf);
            Assert.False(Buttons.WinUI.activeSelf);
            // The rate popup makes the music player play its pause sound.
            Assert.Equal("pause", MusicController.Music.audiosource.played.Last());
            Engine.Run(0.5f);
            Assert.Equal(Valuables.GameState.RATE, State);
            ads.NotNow();
            Engine.Run(0.5f);
            Assert.False(Buttons.RateUI.activeSelf);
            Assert.True(Buttons.WinUI.activeSelf);
            Assert.Equal(Valuables.GameState.WIN, State);
            ads.Rate();
            Assert.Equal(vgLib.RateURL, Engine.OpenedUrls.Single());
            // Rating opens the rate link once and stores 10 under the rate key.
            Assert.Equal(10, PlayerPrefs.GetInt(Valuables.KEY_RATE));
        }

        [Fact]
        public void PlaySceneShowsTheBannerAndTheInterstitialAndHomeHidesTheBanner()
        {
            Play();
            Assert.True(vgLib.BannerShown);
            Assert.Contains("screen BIRD Level 01", vgLib.GA.Hits);
            Host.Find<Ads>().ShowFullAds();
            Assert.True(Host.Logged("Interstitial shown"));
            Engine.Load(1);
            Engine.Frame();
            Assert.False(vgLib.BannerShown);
        }

        [Fact]
        public void FrameCounterShowsThirtyFramesASecond()
        {
            Play();
            // At 30 frames a second each frame is 1000 / 30 ≈ 33.3 ms, which is the figure the
            // label shows.
            Assert.Equal("FPS: 30 fps (33.3 ms)", Host.Find<fpsdisplay1>().textui.text);
        }

        [Fact]
        public void LosingFocusStopsGameTime()
        {
            Play();
            Engine.Focus(false);
            // Focus loss sets the time scale to 0, and regaining focus sets it back to 1.
            Assert.Equal(0, Time.timeScale);
            Engine.Focus(true);
            Assert.Equal(1, Time.timeScale);
        }
    }
}
