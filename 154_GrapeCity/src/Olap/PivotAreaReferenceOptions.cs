/*
 * Pivot area reference bits in a ushort: Selected, ByPosition and Relative, then one bit per
 * subtotal kind from 0x0008 to 0x4000; DefaultSubtotal | SumSubtotal is 0x0018.
 */
namespace GrapeCity.Olap
{
    using System;

    [Flags]
    enum PivotAreaReferenceOptions : ushort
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
