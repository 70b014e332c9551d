/*
 * Gutter painting and click flags, each a distinct power of two, so PaintLineNumbers |
 * PaintBookMarks gives 0x9.
 */
namespace VelneNo.Editor
{
    using System;

    [Flags]
    internal enum GutterOptions
    {
        None = 0x0,
        PaintLineNumbers = 0x1,
        PaintLinesOnGutter = 0x2,
        PaintLinesBeyondEof = 0x4,
        PaintBookMarks = 0x8,
        PaintLineModificators = 0x10,
        PaintUserMargin = 0x20,
        SelectLineOnClick = 0x40
    }
}
