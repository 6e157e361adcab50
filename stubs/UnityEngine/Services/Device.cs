// Stand-in for the Unity engine's SystemInfo, Screen and Handheld (headless, for running the game's scripts off-engine).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "5f3c2a1e9b7d4c6a8e0f1a2b3c4d5e6f";
        public static string deviceModel => "Headless Phone";
        public static string operatingSystem => "Android OS 10 / API-29";
        public static bool supportsVibration => true;
    }

    // A phone held in portrait.
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    // A headless device has nothing to vibrate.
    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }
}
