/*
 * Ten change bits from 1 through 0x200; OffsetX | OffsetY is 0xC, and all ten together are 0x3FF.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    [Flags]
    internal enum ShapeChangeFlags
    {
        Blur = 1,
        Obscured = 2,
        OffsetX = 4,
        OffsetY = 8,
        RotateWithShape = 0x10,
        Size = 0x20,
        Style = 0x40,
        Transparency = 0x80,
        Type = 0x100,
        Visible = 0x200
    }
}
