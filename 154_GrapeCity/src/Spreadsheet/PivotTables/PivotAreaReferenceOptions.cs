/*
 * Reference settings in a 16-bit flag set. Selected, ByPosition and Relative take bits 0 to 2, and
 * twelve subtotal flags follow in bits 3 to 14.
 */
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    [Flags]
    internal enum PivotAreaReferenceOptions : ushort
    {
        Selected = 0x0001,
        ByPosition = 0x0002,
        Relative = 0x0004,
        DefaultSubtotal = 0x0008,
        SumSubtotal = 0x0010,
        CountASubtotal = 0x0020,
        AvgSubtotal = 0x0040,
        MaxSubtotal = 0x0080,
        MinSubtotal = 0x0100,
        ProductSubtotal = 0x0200,
        CountSubtotal = 0x0400,
        StdDevSubtotal = 0x0800,
        StdDevPSubtotal = 0x1000,
        VarSubtotal = 0x2000,
        VarPSubtotal = 0x4000
    }
}
