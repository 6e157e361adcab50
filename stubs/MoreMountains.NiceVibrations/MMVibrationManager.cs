// Stand-in for the Nice Vibrations haptics plugin: records each haptic the game asks for.
using System.Collections.Generic;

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
            NiceVibrationsStandIn.Haptics.Add(type);
        }
    }

    public static class NiceVibrationsStandIn
    {
        public static readonly List<HapticTypes> Haptics = new List<HapticTypes>();

        static NiceVibrationsStandIn()
        {
            UnityEngine.Engine.Resetting += Haptics.Clear;
        }
    }
}
