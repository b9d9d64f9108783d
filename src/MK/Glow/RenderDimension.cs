/*
 * Width and height pair for IDimension. renderDimension returns the struct itself, which as a
 * value type is a copy.
 */
using UnityEngine;

namespace MK.Glow
{
    public struct RenderDimension : IDimension
    {
        public RenderDimension(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; set; }
        public int height { get; set; }

        public RenderDimension renderDimension { get { return this; } }
    }
}
