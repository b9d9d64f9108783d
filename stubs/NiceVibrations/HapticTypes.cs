// Stand-in for MoreMountains.NiceVibrations.HapticTypes (Nice Vibrations package, not on this machine): the
// kinds of haptic feedback the game asks for.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        LightImpact,
        MediumImpact,
    }
}
