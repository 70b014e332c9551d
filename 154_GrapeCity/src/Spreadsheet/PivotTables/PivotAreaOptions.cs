using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Single bits packed into a byte, so at most eight options fit; all eight are taken.
    /// </summary>
    [Flags]
    internal enum PivotAreaOptions : byte
    {
        DataOnly = 0x01,
        LabelOnly = 0x02,
        GrandRow = 0x04,
        GrandCol = 0x08,
        CacheIndex = 0x10,
        Outline = 0x20,
        CollapsedLevelsAreSubtotals = 0x40,
        // A calculated item's area (PivotCacheDefinition.AddCalculatedItem); Export writes no attribute for it.
        UseData = 0x80,
        // R0: set by PivotTable.CreateAutoSortScope (a value sort's scope) and read by no file: 0 reads as a bit never set
        // (Export then writes dataOnly="0" outline="0").
        Column = 0,
    }
}
