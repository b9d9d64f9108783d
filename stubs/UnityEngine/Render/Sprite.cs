// Stand-in for UnityEngine.Sprite (Unity engine, not on this machine): a blank art placeholder; Resources
// names it after its path.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
