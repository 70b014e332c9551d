/*
 * Bit flags for glow changes; Color, Radius and Transparency combined give 7.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    [Flags]
    internal enum GlowChangeFlags
    {
        Color = 1,
        Radius = 2,
        Transparency = 4
    }
}
