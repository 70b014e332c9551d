/*
 * Pivot area option bits combined by bitwise or; DataOnly | Outline gives 0x21.
 */
namespace GrapeCity.Olap
{
    using System;

    [Flags]
    enum PivotAreaOptions : byte
    {
        DataOnly = 0x01,
        LabelOnly = 0x02,
        GrandRow = 0x04,
        GrandCol = 0x08,
        CacheIndex = 0x10,
        Outline = 0x20,
        CollapsedLevelsAreSubtotals = 0x40
    }
}
