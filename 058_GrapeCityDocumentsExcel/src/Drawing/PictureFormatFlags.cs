/*
 * Nine single-bit flags from 1 to 0x100, declared out of value order; for example, Brightness |
 * Contrast is 5.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    [Flags]
    internal enum PictureFormatFlags
    {
        PictureFill = 0x20,
        Brightness = 1,
        Contrast = 4,
        ColorType = 2,
        TransparentBackground = 0x10,
        TransparencyColor = 8,
        PicType = 0x40,
        PictureFormatType = 0x80,
        TextureTile = 0x100
    }
}
