// Stand-in for UnityEngine.RenderTextureFormat (Unity engine, not on this machine): the render target
// formats the glow effect asks about.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        Default = 7,
        DefaultHDR = 9,
    }
}
