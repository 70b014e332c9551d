using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Headers, Data and Totals combine as bits. AllType is 31, all bits up to At, and does not
    /// include Column (32).
    /// </summary>
    [Flags]
    internal enum TableRegion2
    {
        None       = 0,        // 00000 Same as No Selection
        Headers    = 1,        // 00001 
        Data       = 2,        // 00010
        Totals     = 4,        // 00100
        HeadersAndData = Headers |Data,
        DataAndTotals = Data | Totals,
        All = Headers | Data | Totals,
        ThisRow = 8,          // 01000 Applies only to the data cells in the current row.
        At = 16,              // 10000
        AllType = 31,		  // 11111
        Column = 32,
    }
}
