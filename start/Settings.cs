// The host's settings: options or environment variables that stand for the device and the servers.
using System;
using System.IO;
using DalraVo.Crosspromotion;
using DalraVo.IAP;
using DalraVo.Security;
using Facebook.Unity;
using Servers;
using UnityEngine;
using UnityEngine.Networking;

namespace Host
{
    public class Settings
    {
        public string DataFolder = Path.Combine(Path.GetTempPath(), "game-data");
        public int Seed = 1;
        public bool AdFill = true;
        public bool Internet = true;
        public ValidationAnswer Validation = ValidationAnswer.Verified;
        public bool CrossPromoFill = true;
        public string AppLink;
        public bool Notification;

        // The in-process servers Apply registers for the URL hosts the game names (their recordings are read by tests).
        public ReceiptValidationServer ValidationServer { get; private set; }
        public CrossPromotionServer CrossPromotionServer { get; private set; }

        // Options (--data DIR, --seed N, --fill on|off, --internet on|off, --validation verified|pending|failed, --crosspromo fill|nofill,
        // --applink URL, --notification on|off) win over GAME_DATA, GAME_SEED, GAME_AD_FILL, GAME_INTERNET, GAME_VALIDATION,
        // GAME_CROSSPROMO, GAME_APP_LINK, GAME_NOTIFICATION.
        public static Settings Read(string[] args)
        {
            var settings = new Settings();
            settings.Take("data", Environment.GetEnvironmentVariable("GAME_DATA"));
            settings.Take("seed", Environment.GetEnvironmentVariable("GAME_SEED"));
            settings.Take("fill", Environment.GetEnvironmentVariable("GAME_AD_FILL"));
            settings.Take("internet", Environment.GetEnvironmentVariable("GAME_INTERNET"));
            settings.Take("validation", Environment.GetEnvironmentVariable("GAME_VALIDATION"));
            settings.Take("crosspromo", Environment.GetEnvironmentVariable("GAME_CROSSPROMO"));
            settings.Take("applink", Environment.GetEnvironmentVariable("GAME_APP_LINK"));
            settings.Take("notification", Environment.GetEnvironmentVariable("GAME_NOTIFICATION"));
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
                case "validation": Validation = Enum.Parse<ValidationAnswer>(value, true); break;
                case "crosspromo": CrossPromoFill = on && value != "nofill"; break;
                case "applink": AppLink = value; break;
                case "notification": Notification = on; break;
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
            // The servers use the game's own cipher and keys from its assets, as the real backends share them.
            var validation = Build.Asset<IAPServerValidatorSettings>("IAPServerValidatorSettings");
            ValidationServer = new ReceiptValidationServer(validation.securityKey, DalraVoSecurity.DecryptStringAES, Validation);
            WebServers.Register(ReceiptValidationServer.Host, ValidationServer.Handle);
            var crossPromotion = Build.Asset<CrossPromotionConfig>("CrossPromotionConfig");
            CrossPromotionServer = new CrossPromotionServer(crossPromotion.API_KEY, crossPromotion.API_SECRET,
                DalraVoSecurity.EncryptStringAES, DalraVoSecurity.DecryptStringAES, CrossPromoFill);
            WebServers.Register(CrossPromotionServer.Host, CrossPromotionServer.Handle);
            // The device was opened through a Facebook app link, or by tapping a push notification (delivered once OneSignal starts).
            FacebookStandIn.AppLink = AppLink;
            if (Notification)
            {
                OneSignalStandIn.OpenNotification(new System.Collections.Generic.Dictionary<string, object> { { "campaign", "comeback" } });
            }
        }
    }
}
