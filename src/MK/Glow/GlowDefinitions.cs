/*
 * Declares a size contract (width, height and a render dimension) and the debug view choices.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace MK.Glow
{
    internal interface IDimension
    {
        int width { get; }
        int height { get; }
        RenderDimension renderDimension { get; }
    }

    public enum DebugView
    {
        None,
        RawBloom = 1,
        Bloom = 4
    }
}
