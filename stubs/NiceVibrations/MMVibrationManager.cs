// Stand-in for MoreMountains.NiceVibrations.MMVibrationManager (Nice Vibrations package, not on this
// machine): this machine has no vibration motor, so a haptic records its type through the host
// ("Vibrate <type>").
namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) => UnityEngine.Host.Record("Vibrate " + type);
    }
}
