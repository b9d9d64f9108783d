// Stand-in for the namespace UnityEngine.Rendering (Unity engine, not on this machine): named by `using`
// in the glow files, nothing from it is used; this type only makes the namespace exist.
namespace UnityEngine.Rendering
{
    internal static class NamespacePlaceholder
    {
    }
}
