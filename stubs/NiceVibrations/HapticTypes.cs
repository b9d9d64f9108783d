// Stand-in for MoreMountains.NiceVibrations.HapticTypes (Nice Vibrations package, not on this machine): the
// kinds of haptic feedback.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection,
        Success,
        Warning,
        Failure,
        LightImpact,
        MediumImpact,
        HeavyImpact,
        None,
    }
}
