/*
 * Bit flags for a formula's calculation and data-table options. Bits 0x80 to 0x200 have no member,
 * so SharedGroupIndex stands alone at 0x400.
 */
using System;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    [Flags]
    internal enum FormulaFlags
    {
        None = 0,
        AlwaysCalculateArray = 0x1,
        AssignsValue2Name = 0x2,
        CalculateCell = 0x4,
        Input1Deleted = 0x8,
        Input2Deleted = 0x10,
        DataTable2D = 0x20,
        DataTableRow = 0x40,
        SharedGroupIndex = 0x400,
    }
}
