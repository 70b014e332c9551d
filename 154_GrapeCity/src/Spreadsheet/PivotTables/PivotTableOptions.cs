/*
 * Packs a pivot table's boolean settings into one 64-bit flag set. The 57 members take bits 0
 * through 56 in order, leaving bits 57 to 63 free for new options.
 */
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    [Flags]
    internal enum PivotTableOptions : ulong
    {
        DataOnRows = 0x0000000000000001,
        ApplyNumberFormats = 0x0000000000000002,
        ApplyBorderFormats = 0x0000000000000004,
        ApplyFontFormats = 0x0000000000000008,
        ApplyPatternFormats = 0x0000000000000010,
        ApplyAlignmentFormats = 0x0000000000000020,
        ApplyWidthHeightFormats = 0x0000000000000040,
        ShowError = 0x0000000000000080,
        ShowMissing = 0x0000000000000100,
        AsteriskTotals = 0x0000000000000200,
        ShowItems = 0x0000000000000400,
        EditData = 0x0000000000000800,
        DisableFieldList = 0x0000000000001000,
        ShowCalcMbrs = 0x0000000000002000,
        VisualTotals = 0x0000000000004000,
        ShowMultipleLabel = 0x0000000000008000,
        ShowDataDropDown = 0x0000000000010000,
        ShowDrill = 0x0000000000020000,
        PrintDrill = 0x0000000000040000,
        ShowMemberPropertyTips = 0x0000000000080000,
        ShowDataTips = 0x0000000000100000,
        EnableWizard = 0x0000000000200000,
        EnableDrill = 0x0000000000400000,
        EnableFieldProperties = 0x0000000000800000,
        PreserveFormatting = 0x0000000001000000,
        UseAutoFormatting = 0x0000000002000000,
        PageOverThenDown = 0x0000000004000000,
        SubtotalHiddenItems = 0x0000000008000000,
        /// <summary>
        /// Both grand totals together are 0x10000000 | 0x20000000 = 0x30000000; clearing one leaves
        /// the other bit untouched.
        /// </summary>
        RowGrandTotals = 0x0000000010000000,
        ColGrandTotals = 0x0000000020000000,
        FieldPrintTitles = 0x0000000040000000,
        ItemPrintTitles = 0x0000000080000000,
        MergeItem = 0x0000000100000000,
        ShowDropZones = 0x0000000200000000,
        ShowEmptyRow = 0x0000000400000000,
        ShowEmptyCol = 0x0000000800000000,
        ShowHeaders = 0x0000001000000000,
        /// <summary>
        /// Compact, Outline, OutlineData and CompactData are independent bits 37 to 40, so any mix
        /// of them can be set at once; nothing in the enum makes them exclusive.
        /// </summary>
        Compact = 0x0000002000000000,
        Outline = 0x0000004000000000,
        OutlineData = 0x0000008000000000,
        CompactData = 0x0000010000000000,
        Published = 0x0000020000000000,
        GridDropZones = 0x0000040000000000,
        Immersive = 0x0000080000000000,
        MultipleFieldFilters = 0x0000100000000000,
        FieldListSortAscending = 0x0000200000000000,
        MdxSubqueries = 0x0000400000000000,
        CustomListSort = 0x0000800000000000,
        /// <summary>
        /// Bits 48 to 56. Several of these carry a Default suffix and share names with
        /// PivotFieldOptions flags such as FillDownLabels, InsertBlankRow and SubtotalTop.
        /// </summary>
        FillDownLabelsDefault = 0x0001000000000000,
        VisualTotalsForSets = 0x0002000000000000,
        CalculatedMembersInFilters = 0x0004000000000000,
        EnableEdit = 0x0008000000000000,
        AutoApply = 0x0010000000000000,
        HideValuesRow = 0x0020000000000000,
        EnabledSubtotalsDefault = 0x0040000000000000,
        SubtotalsOnTopDefault = 0x0080000000000000,
        InsertBlankRowDefault = 0x0100000000000000
    }
}
