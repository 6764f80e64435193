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
    /// Starts scenes the way the example does, from an empty engine and fresh game statics.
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

        /// <summary>
        /// Starts a scene and runs its first frame, so that its Start methods have run.
        /// </summary>
        public static void Open(int scene)
        {
            Start(scene);
            Engine.Frame();
        }

        /// <summary>
        /// Loads the level as a map button does and runs it until play begins.
        /// </summary>
        public static void Play(int level)
        {
            PLayerInfo.MapPlayer.Level = level;
            Engine.Load(3);
            Engine.Run(10);
        }

        public static T Find<T>(int index = 0) where T : Component
        {
            return FindAll<T>().ElementAtOrDefault(index);
        }

        public static T[] FindAll<T>() where T : Component
        {
            return Commands.Live().Select(t => t.GetComponent<T>()).Where(c => c != null).ToArray();
        }

        public static bool Logged(string line)
        {
            return Engine.Log.Contains(line);
        }
    }
}
