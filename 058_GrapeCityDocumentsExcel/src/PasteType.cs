/*
 * Combinable paste flags; Default = 6 is Formulas (2) | Formats (4), so it leaves out Values (1).
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    [Flags]
    public enum PasteType
    {
        Default = 6,

        Values = 1,
        Formulas = 2,
        Formats = 4,
        NumberFormats = 8,
        ColumnWidths = 0x10,
        RowHeights = 0x20
    }
}
