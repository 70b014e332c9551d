/*
 * Flags for range shapes; the cell, row, column and sheet bits can be combined.
 */
using System;
namespace GrapeCity.Documents.Excel
{
    [Flags]
    internal enum RangeKind
    {
        None = 0, 
        Cell = 1,
        Row = 2,
        Column = 4,
        Sheet = 8
    }
}
