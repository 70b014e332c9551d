/*
 * Bit flags for what an import carries; combine them with |, e.g. Data | Style = 0x11, while
 * NoFlag (0) selects nothing.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    using System;
    [Flags]
    public enum ImportFlags
    {
        NoFlag = 0x0,
        Data = 0x1,
        Formulas = 0x2,
        Table = 0x4,
        MergeArea = 0x8,
        Style = 0x10,
        ConditionalFormatting = 0x20,
        DataValidation = 0x40,
        PivotTable = 0x80,
        Shapes = 0x0100,
    }
}
