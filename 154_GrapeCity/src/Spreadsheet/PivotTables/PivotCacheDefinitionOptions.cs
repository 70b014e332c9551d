/*
 * Cache definition settings as a 16-bit flag set, combined with |. Fourteen flags fill bits 0 to
 * 13, so only bits 14 and 15 remain free for further options.
 */
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    [Flags]
    internal enum PivotCacheDefinitionOptions : ushort
    {
        Invalid              = 0x0001,
        SaveData             = 0x0002,
        RefreshOnLoad        = 0x0004,
        OptimizeMemory       = 0x0008,
        EnableRefresh        = 0x0010,
        BackgroundQuery      = 0x0020,
        UpgradeOnRefresh     = 0x0040,
        TupleCache           = 0x0080,
        SupportSubquery      = 0x0100,
        SupportAdvancedDrill = 0x0200,
        SlicerData           = 0x0400,
        SupportSubqueryNonVisual=0x0800,
        SupportSubqueryCalcMem=0x1000,
        SupportAddCalcMems=0x2000,
    }
}
