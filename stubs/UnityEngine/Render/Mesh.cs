// Stand-in for UnityEngine.Mesh (Unity engine, not on this machine): a blank art placeholder; Resources
// names it after its path.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}
