/*
 * Byte flags for a reference; the eight single bits fill the whole byte, with Error taking the top
 * bit, 0x80.
 */
using System;
 
namespace GrapeCity.Documents.Excel
{
    [Flags]
    internal enum ReferenceFlags : byte
    {
        Empty = 0x00,
        Row = 0x01,
        Column = 0x02,
        RowIsRelative = 0x04,
        ColumnIsRelative = 0x08,
        LastRowIsRelative = 0x10,
        LastColumnIsRelative = 0x20,
        Range = 0x40,
        Error = 0x80,
    }
}
