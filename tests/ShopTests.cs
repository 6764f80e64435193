/*
 * Exercises the home scene's shop cart: buying items with gold, the not-enough-coins warning, the
 * free-coins popup, the video reward, the rate reward and installing promoted apps. The shared
 * fields hold the Home and CartController of the current test, and OpenShop fills them. Popups
 * swap with the shop panel over about half a second while the home state passes through DELAY.
 * Each test starts from Host.Open, so its gold, item counts and opened links start from a reset
 * engine.
 */
using System.Linq;
using PelneVia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        static Home home;
        static CartController cart;

        /// <summary>
        /// Gold and ad readiness are set after the scene opens, so the cart reads them when the
        /// shop opens. The full-screen promotion is closed first, and the half-second wait lets the
        /// shop reach SHOPPING before the cart is looked up.
        /// </summary>
        static void OpenShop(int coins = 0, bool adReady = true)
        {
            Host.Open(1);
            PlayerPrefs.SetInt("gold", coins);
            Vungle.AdReady = adReady;
            home = Host.Find<Home>();
            home.CloseFullScreen();
            home.OpenShop();
            Engine.Run(0.5f);
            cart = Host.Find<CartController>();
        }

        [Fact]
        public void ShopOpensAfterHalfASecondAndClosesWithTheHideAnimation()
        {
            OpenShop();
            Assert.Equal(Home.HomeState.SHOPPING, home.State);
            home.CloseShop();
            Assert.Equal(Valuables.POPUP_HIDE_ANIMATION, cart.ShopPanel.GetComponent<Animator>().played.Last());
            Engine.Run(0.5f);
            Assert.Equal(Home.HomeState.NOTHING, home.State);
            Assert.False(home.CartUI.activeSelf);
        }

        [Fact]
        public void BuyingTakesThePriceAndAddsOneItem()
        {
            // Starting with one coin less than a boom plus a rocket leaves COST_ROCKET - 1 after
            // the boom, so the rocket purchase fails.
            OpenShop(Valuables.COST_BOOM + Valuables.COST_ROCKET - 1);
            cart.BuyBoom();
            Assert.Equal(Valuables.COST_ROCKET - 1, PlayerPrefs.GetInt("gold"));
            Assert.Equal(1, PlayerPrefs.GetInt(Valuables.KEYITEM[1]));
            Assert.Equal("1", cart.AmountItem[0].text);
            // The first coin label shows the new balance right after the purchase.
            Assert.Equal((Valuables.COST_ROCKET - 1).ToString(), cart.coinNumbers[0].text);
            cart.BuyRocket();
            Assert.Equal(Valuables.COST_ROCKET - 1, PlayerPrefs.GetInt("gold"));
            // A failed purchase takes no gold and leaves both the rocket's stored count and its
            // label at 0.
            Assert.Equal(0, PlayerPrefs.GetInt(Valuables.KEYITEM[3]));
            Assert.Equal("0", cart.AmountItem[1].text);
        }

        [Fact]
        public void EachItemIsBoughtAtItsPriceUnderItsKey()
        {
            // The gold is exactly the three prices, so the balance ends at 0. The spiral is paid
            // with COST_MAGIC.
            OpenShop(Valuables.COST_HAMMER + Valuables.COST_MAGIC + Valuables.COST_ROCKET);
            cart.BuyHammer();
            cart.BuySpiral();
            cart.BuyRocket();
            Assert.Equal(0, PlayerPrefs.GetInt("gold"));
            // The counts are read under every item key in order. Only the key at index 1, which
            // belongs to the boom, stays 0. The labels are in a different order, so the first
            // label, the boom's, is the one showing "0".
            Assert.Equal(new[] { 1, 0, 1, 1 }, Valuables.KEYITEM.Select(k => PlayerPrefs.GetInt(k)));
            Assert.Equal(new[] { "0", "1", "1", "1" }, cart.AmountItem.Select(t => t.text));
        }

        [Fact]
        public void WarningSwapsWithTheShop()
        {
            OpenShop();
            cart.Warning();
            Engine.Run(0.5f);
            Assert.False(cart.ShopPanel.activeSelf);
            Assert.True(cart.NotEnoughPopup.activeSelf);
            // Halfway through the swap the popup is already shown but the state is still DELAY,
            // and WARNINGPOPUP follows after another half second.
            Assert.Equal(Home.HomeState.DELAY, home.State);
            Engine.Run(0.5f);
            Assert.Equal(Home.HomeState.WARNINGPOPUP, home.State);
            cart.CloseWarning();
            Engine.Run(1);
            Assert.True(cart.ShopPanel.activeSelf);
            Assert.False(cart.NotEnoughPopup.activeSelf);
            Assert.Equal(Home.HomeState.SHOPPING, home.State);
        }

        [Fact]
        public void FreeCoinsOpenedFromNothingCloseTheCart()
        {
            // Opening free coins straight from the home screen shows only the free-coins popup,
            // not the shop panel. Closing it then closes the whole cart and returns to NOTHING.
            Host.Open(1);
            home = Host.Find<Home>();
            home.CloseFullScreen();
            home.OpenGetFreeCoin();
            cart = Host.Find<CartController>();
            Assert.True(cart.GetFreeCoinPopup.activeSelf);
            Assert.False(cart.ShopPanel.activeSelf);
            Engine.Run(0.5f);
            Assert.Equal(Home.HomeState.GETPREECOIN, home.State);
            cart.GetFreeCoinClose();
            Engine.Run(0.5f);
            Assert.Equal(Home.HomeState.NOTHING, home.State);
            Assert.False(home.CartUI.activeSelf);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void FreeCoinsOpenedFromWarningOrShopReturnToTheShop(int from)
        {
            OpenShop();
            // from == 1 opens free coins from the warning, so the warning is shown first. from ==
            // 2 opens it from the shop.
            if (from == 1)
            {
                cart.Warning();
                Engine.Run(1);
            }
            cart.GetFreeCoinOpen(from);
            // The free-coins popup is still hidden at 0.4 seconds and shown by 0.5, after both the
            // warning and the shop panel are hidden.
            Engine.Run(0.4f);
            Assert.False(cart.GetFreeCoinPopup.activeSelf);
            Engine.Run(0.1f);
            Assert.True(cart.GetFreeCoinPopup.activeSelf);
            Assert.False(cart.NotEnoughPopup.activeSelf);
            Assert.False(cart.ShopPanel.activeSelf);
            Engine.Run(0.5f);
            Assert.Equal(Home.HomeState.GETPREECOIN, home.State);
            cart.GetFreeCoinClose();
            Engine.Run(1);
            Assert.True(cart.ShopPanel.activeSelf);
            Assert.False(cart.GetFreeCoinPopup.activeSelf);
            Assert.Equal(Home.HomeState.SHOPPING, home.State);
        }

        [Fact]
        public void OnlyAFullyWatchedVideoPays()
        {
            OpenShop();
            Assert.True(cart.watchVideo.interactable);
            // A video watched to 29 pays nothing, and one watched to 30 pays the configured video
            // reward.
            Vungle.Watched = 29;
            cart.PlayVideo();
            Assert.Equal(0, PlayerPrefs.GetInt("gold"));
            Vungle.Watched = 30;
            cart.PlayVideo();
            Assert.Equal(pelneVia.rewardInfo.video_reward.coin, PlayerPrefs.GetInt("gold"));
        }

        [Fact]
        public void VideoButtonFollowsWhetherAnAdIsReady()
        {
            OpenShop(0, false);
            Assert.False(cart.watchVideo.interactable);
            Vungle.AdReady = true;
            // The button follows ad readiness directly: setting AdReady is enough, with no frame
            // run in between.
            Assert.True(cart.watchVideo.interactable);
        }

        [Fact]
        public void RatingPaysOnceAndHidesTheOffer()
        {
            OpenShop();
            // Without a network the rate reward opens no link and pays nothing. Carrier data
            // counts as reachable.
            Application.internetReachability = NetworkReachability.NotReachable;
            cart.GetRewardRateApp();
            Assert.Empty(Engine.OpenedUrls);
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            cart.GetRewardRateApp();
            Assert.Equal(pelneVia.rewardInfo.rate_reward.url, Engine.OpenedUrls.Single());
            Assert.Equal(pelneVia.rewardInfo.rate_reward.coin, PlayerPrefs.GetInt("gold"));
            Assert.False(cart.rateApp.interactable);
            // After the reward is paid, the shop in a freshly loaded home scene hides the whole
            // rate row, the button's parent, and not just the button.
            Engine.Load(1);
            Host.Find<Home>().OpenShop();
            Engine.Frame();
            Assert.False(Host.Find<CartController>().rateApp.transform.parent.gameObject.activeSelf);
        }

        [Fact]
        public void InstallingAnAppPaysAndKeepsItOutOfLaterLists()
        {
            Host.Open(1);
            Host.Find<Home>().OpenGetFreeCoin();
            Engine.Run(1);
            InstallAppItem[] rows = Host.FindAll<InstallAppItem>();
            // The free-coins list shows two apps, and the second row's coin label shows 150.
            Assert.Equal(new[] { "Word Garden", "Tile Master" }, rows.Select(r => r.appname.text));
            Assert.Equal("150", rows[1].coin.text);
            Assert.Equal(96, rows[1].icon.sprite.texture.width);
            // A Loading indicator of null shows that the icon, 96 pixels wide, has finished
            // loading.
            Assert.True(rows[1].Loading == null);
            rows[1].InstallNow();
            Assert.Equal(pelneVia.InstallApp[1].installUrl, Engine.OpenedUrls.Last());
            Assert.Equal(150, PlayerPrefs.GetInt("gold"));
            Assert.False(rows[1].GetButton.interactable);
            // In a reloaded home scene the installed app is left out, so only the first app is
            // listed.
            Engine.Load(1);
            Host.Find<Home>().OpenGetFreeCoin();
            Engine.Frame();
            Assert.Equal(new[] { "Word Garden" }, Host.FindAll<InstallAppItem>().Select(r => r.appname.text));
        }
    }
}
