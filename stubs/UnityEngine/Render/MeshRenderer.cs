// Stand-in for UnityEngine.MeshRenderer (Unity engine, not on this machine): the renderer of a mesh model.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
