using System.Collections;
using System.Linq;
using System.Reflection;
using Example;
using ObraNor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts a scene the way the example does, from an empty engine and fresh game statics.
    /// </summary>
    static class Host
    {
        public static void Start(int scene)
        {
            Engine.Reset();
            Engine.Print = null;
            Home.isFirstTime = false;
            VGAdsController.isFirstTime = false;
            InviteHandler.inviteLoaded = false;
            ((IList)typeof(InviteHandler).GetField("listInvites", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            SocialController.instance = null;
            PLayerInfo.MapPlayer = new PLayerInfo();
            CameraMovement.StarPointMoveIndex = -1;
            Program.Start(scene);
        }

        public static void Play(int level)
        {
            Start(0);
            PLayerInfo.MapPlayer.Level = level;
            Engine.Load(3);
            Engine.Run(10);
        }

        public static T Find<T>(int index = 0) where T : Component
        {
            return Commands.Live().Select(t => t.GetComponent<T>()).Where(c => c != null).ElementAt(index);
        }
    }
}
