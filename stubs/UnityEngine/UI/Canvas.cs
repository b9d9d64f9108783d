// Stand-in for UnityEngine.Canvas (Unity engine, not on this machine): the root component of a UI tree,
// named in views; it holds nothing, as nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
