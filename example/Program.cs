using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: fills the services with sample data, starts at scene 0, runs frames and
    /// takes typed commands, one a line, until the input ends or the game quits.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Start(0);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line))
                    break;
            }
        }

        public static void Start(int scene)
        {
            SampleData.Fill();
            Scenes.Register();
            Engine.Load(scene);
        }
    }
}
