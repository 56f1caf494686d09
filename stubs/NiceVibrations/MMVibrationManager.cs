// Stand-in for the NiceVibrations plug-in (MoreMountains.NiceVibrations): haptics of a phone,
// which a desktop player has not. It records the haptics asked for.
using System.Collections.Generic;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact }

    public static class MMVibrationManager
    {
        public static readonly List<HapticTypes> Played = new List<HapticTypes>();

        public static void Haptic(HapticTypes type) { Played.Add(type); }
    }
}
