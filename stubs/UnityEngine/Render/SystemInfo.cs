// Stand-in for UnityEngine.SystemInfo (Unity engine, not on this machine): the stand-in renders nothing,
// so it supports every render texture format it names.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
        {
            return Enum.IsDefined(format);
        }
    }
}
