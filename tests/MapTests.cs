/*
 * Checks the map scene's promotion layers. The scene opens in the full-screen state, Escape closes
 * only the more-apps list, and clicking the full-screen image opens the app link and removes it.
 * Reloading the map does not show the promotion again.
 */
using System.Linq;
using UnityEngine;
using VGLib;
using Xunit;

namespace Tests
{
    public class MapTests
    {
        [Fact]
        public void MapPromotionShowsOnceAndEscapeClosesTheTopLayer()
        {
            Host.Open(2);
            VGAdsController map = Host.Find<VGAdsController>();
            Assert.Equal(VGAdsController.HomeState.FULLSCREEN, map.State);
            map.MoreAppShow();
            Engine.Run(1);
            Assert.Equal(3, Host.FindAll<Item>().Length);
            Engine.Press(KeyCode.Escape);
            Engine.Frame();
            Assert.Equal(VGAdsController.HomeState.FULLSCREEN, map.State);
            Assert.False(map.MoreApp.activeSelf);
            map.ClickImageFull();
            Assert.Equal(vgLib.dataInfo.appUrl, Engine.OpenedUrls.Single());
            Assert.True(map.FullScreen == null);
            Assert.Equal(VGAdsController.HomeState.NOTHING, map.State);
            Engine.Load(2);
            Engine.Frame();
            Assert.Equal(VGAdsController.HomeState.NOTHING, Host.Find<VGAdsController>().State);
            // With no layer left open, Escape requests quit instead of closing anything.
            Engine.Press(KeyCode.Escape);
            Engine.Frame();
            Assert.True(Engine.QuitRequested);
        }
    }
}
