/*
 * Five shadow change bits; all of them combined give 0x1F, or 31.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    [Flags]
    internal enum ShadowChangeFlags
    {
        Blur = 1,
        Offset = 2,
        Size = 4,
        Transparency = 8,
        Type = 0x10
    }
}
