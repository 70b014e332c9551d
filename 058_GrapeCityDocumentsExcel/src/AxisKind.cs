/*
 * Row and column axis bits: Row | Column gives 3, and None is 0.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    [Flags]
    internal enum AxisKind
    {
        None   = 0x0000,
        Row    = 0x0001,
        Column = 0x0002,
    }
}
