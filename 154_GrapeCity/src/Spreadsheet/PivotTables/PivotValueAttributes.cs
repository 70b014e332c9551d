/*
 * Byte flags for a cached value: two item kinds and four font styles, using bits 0 to 5.
 */
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    [Flags]
    internal enum PivotValueAttributes : byte
    {
        UnusedItem=0x01,
        CalculatedItem=0x02,
        Italic=0x04,
        Underline=0x08,
        Strikethrough=0x10,
        Bold=0x20
    }
}
