// Stand-in for the Nice Vibrations haptics plugin: a headless device has nothing to vibrate.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        LightImpact,
        MediumImpact,
        HeavyImpact
    }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type)
        {
        }
    }
}
