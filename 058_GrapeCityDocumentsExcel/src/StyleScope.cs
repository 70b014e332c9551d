/*
 * Bit flags for style scopes, from 1 to 0x10, with no All member.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    [Flags]
    internal enum StyleScope
    {
        None = 0,
        CellStyle = 1,
        NameStyle = 2,
        RowStyle = 4,
        ColumnStyle = 8,
        DefaultStyle = 0x10
    }
}
