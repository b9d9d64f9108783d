// Stand-in for MK.Glow.Legacy.MKGlow (MK Glow package, not on this machine): the camera's glow
// effect, inert here as nothing is drawn; scripts switch it with Behaviour.enabled.
namespace MK.Glow.Legacy
{
    public class MKGlow : UnityEngine.MonoBehaviour
    {
    }
}
