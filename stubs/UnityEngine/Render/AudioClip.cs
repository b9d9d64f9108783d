// Stand-in for UnityEngine.AudioClip (Unity engine, not on this machine): a blank sound placeholder;
// Resources names it after its path, and playing it records that name.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
