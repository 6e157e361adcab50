// Stand-in for the Unity engine's Application (headless, for running the game's scripts off-engine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        tvOS = 31,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    // The host's settings (platform, internetReachability, persistentDataPath) are plain settable
    // properties; Engine.Reset puts every one back to its default, so set them after a reset.
    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static readonly List<string> OpenedUrls = new List<string>();
        private static string s_DataPath;

        static Application()
        {
            Engine.Resetting += Defaults;
            Defaults();
        }

        private static void Defaults()
        {
            platform = RuntimePlatform.Android;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            s_DataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in", identifier);
            targetFrameRate = -1;
            OpenedUrls.Clear();
        }

        public static RuntimePlatform platform { get; set; }
        public static NetworkReachability internetReachability { get; set; }
        public static int targetFrameRate { get; set; }
        public static string identifier => "com.examplestudio.planes";
        public static string productName => "Planes";
        public static string version => "1.0.0";
        public static string unityVersion => "2019.4.40f1";

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
            set => s_DataPath = Path.GetFullPath(value);
        }

        /// <summary>
        /// Records and prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }

        /// <summary>
        /// The delegate runs before this returns, with the device identifier split into dashed
        /// groups and tracking always on. Unity delivers the platform's advertising identifier
        /// asynchronously.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            string id = SystemInfo.deviceUniqueIdentifier;
            delegateMethod(string.Join("-", id.Substring(0, 8), id.Substring(8, 4), id.Substring(12, 4), id.Substring(16, 4), id.Substring(20, 12)), true, "");
            return true;
        }
    }
}
