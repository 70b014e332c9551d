/*
 * Bit flags that mark which alignment properties are set; All is 0x1ff, which covers all nine
 * single-bit members from HAlignment to RelativeIndent.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    [Flags]
    internal enum CellAlignmentParts
    {
        None = 0,
        HAlignment = 1,
        VAlignment = 2,
        Indent = 4,
        WrapText = 8,
        ShrinkToFit = 0x10,
        TextRotation = 0x20,
        ReadingOrder = 0x40,
        JustifyLastLine = 0x80,
        RelativeIndent = 0x100,
        All = 0x1ff
    }
}
