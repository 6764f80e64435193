/*
 * Starts from the loading scene and checks that the bar is about 118/120 full after 3.9 seconds
 * and that scene 1 loads within the next 0.1 second.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LoadingTests
    {
        [Fact]
        public void HomeOpensAfterFourSecondsOfFillingBar()
        {
            Host.Start(0);
            Image bar = Host.Find<LoadWaiting>().loadbar;
            Engine.Run(3.9f);
            Assert.Equal(0, Application.loadedLevel);
            Assert.Equal(118 / 120f, bar.fillAmount, 3);
            Engine.Run(0.1f);
            Assert.Equal(1, Application.loadedLevel);
        }
    }
}
