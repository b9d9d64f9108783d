/*
 * Lists the two glow workflow choices, Luminance and Selective.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace MK.Glow
{
    public enum Workflow
    {
        Luminance,
        Selective
    }
}
