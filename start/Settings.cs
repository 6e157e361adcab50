// The host's settings: options or environment variables that stand for the device and the servers.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public class Settings
    {
        public string DataFolder = Path.Combine(Path.GetTempPath(), "game-data");
        public int Seed = 1;
        public bool AdFill = true;
        public bool Internet = true;

        // Options (--data DIR, --seed N, --fill on|off, --internet on|off) win over GAME_DATA, GAME_SEED, GAME_AD_FILL, GAME_INTERNET.
        public static Settings Read(string[] args)
        {
            var settings = new Settings();
            settings.Take("data", Environment.GetEnvironmentVariable("GAME_DATA"));
            settings.Take("seed", Environment.GetEnvironmentVariable("GAME_SEED"));
            settings.Take("fill", Environment.GetEnvironmentVariable("GAME_AD_FILL"));
            settings.Take("internet", Environment.GetEnvironmentVariable("GAME_INTERNET"));
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                settings.Take(args[i].TrimStart('-'), args[i + 1]);
            }
            return settings;
        }

        void Take(string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            bool on = value != "off" && value != "0" && value != "false";
            switch (name)
            {
                case "data": DataFolder = value; break;
                case "seed": Seed = int.Parse(value); break;
                case "fill": AdFill = on; break;
                case "internet": Internet = on; break;
                default: throw new ArgumentException("unknown option --" + name);
            }
        }

        public void Apply()
        {
            Directory.CreateDirectory(DataFolder);
            Application.persistentDataPath = DataFolder;
            Application.internetReachability = Internet ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            UnityEngine.Random.InitState(Seed);
            IronSourceStandIn.Fill = AdFill;
        }
    }
}
