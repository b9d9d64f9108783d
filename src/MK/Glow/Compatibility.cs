using UnityEngine;

namespace MK.Glow
{
    /// <summary>
    /// Compatibility utils in order to use this library in older versions of Unity
    /// </summary>
    public static class Compatibility
    {
        /// <summary>
        /// Checked once when the class is first used, not on every call.
        /// </summary>
        static readonly bool _defaultHDRFormatSupported = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.DefaultHDR);

        /// <summary>
        /// Falls back to the non-HDR default format on devices without HDR render texture support.
        /// </summary>
        internal static RenderTextureFormat CheckSupportedRenderTextureFormat()
        {
            if (!_defaultHDRFormatSupported)
            {
               return RenderTextureFormat.Default;
            }
            return RenderTextureFormat.DefaultHDR;
        }
    }
}
