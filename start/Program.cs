// The host: plays the engine's part for the game's two scenes and reads the player's touches as typed commands.
using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Start(Settings.Read(args));
            var commands = new Commands();
            Console.WriteLine("Ready: show, tap NAME, type NAME TEXT, stick X Y [S], fire [S], wait S, pause S, quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine(commands.Execute(line));
                if (commands.Quitting)
                {
                    break;
                }
            }
            if (!commands.Quitting)
            {
                commands.Execute("quit");
            }
            return 0;
        }

        // Starts the engine on scene 0 with the given settings, as the player's device would.
        public static void Start(Settings settings)
        {
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            Engine.Reset();
            settings.Apply();
            Engine.RegisterScene(0, Scenes.Tuning);
            Engine.RegisterScene(1, Scenes.Game);
            Engine.LoadScene(0);
            Engine.Step();
        }
    }
}
