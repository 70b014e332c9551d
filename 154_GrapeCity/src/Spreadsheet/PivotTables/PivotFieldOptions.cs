/*
 * Packs a pivot field's boolean settings into a 64-bit flag set. Bits 0 through 41 are assigned in
 * order, bits 42 to 62 are unused, and SummationValues sits alone in the top bit.
 */
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    [Flags]
    internal enum PivotFieldOptions : ulong
    {
        DataField = 0x0000000000000001,
        ShowDropDowns = 0x0000000000000002,
        HiddenLevel = 0x0000000000000004,
        Compact = 0x0000000000000008,
        AllDrilled = 0x0000000000000010,
        Outline = 0x0000000000000020,
        SubtotalTop = 0x0000000000000040,
        DragToRow = 0x0000000000000080,
        DragToCol = 0x0000000000000100,
        MultipleItemSelectionAllowed = 0x0000000000000200,
        DragToPage = 0x0000000000000400,
        DragToData = 0x0000000000000800,
        DragOff = 0x0000000000001000,
        ShowAll = 0x0000000000002000,
        InsertBlankRow = 0x0000000000004000,
        ServerField = 0x0000000000008000,
        InsertPageBreak = 0x0000000000010000,
        AutoShow = 0x0000000000020000,
        TopAutoShow = 0x0000000000040000,
        HideNewItems = 0x0000000000080000,
        MeasureFilter = 0x0000000000100000,
        IncludeNewItemsInFilter = 0x0000000000200000,
        DataSourceSort = 0x0000000000400000,
        NonAutoSortDefault = 0x0000000000800000,
        /// <summary>
        /// DefaultSubtotal through VarPSubtotal take bits 24 to 35, in the same order as the
        /// subtotal bits 3 to 14 of PivotAreaReferenceOptions. Each one is that flag shifted left
        /// by 21; for example, 0x0008 &lt;&lt; 21 is 0x1000000.
        /// </summary>
        DefaultSubtotal = 0x0000000001000000,
        SumSubtotal = 0x0000000002000000,
        CountASubtotal = 0x0000000004000000,
        AvgSubtotal = 0x0000000008000000,
        MaxSubtotal = 0x0000000010000000,
        MinSubtotal = 0x0000000020000000,
        ProductSubtotal = 0x0000000040000000,
        CountSubtotal = 0x0000000080000000,
        StdDevSubtotal = 0x0000000100000000,
        StdDevPSubtotal = 0x0000000200000000,
        VarSubtotal = 0x0000000400000000,
        VarPSubtotal = 0x0000000800000000,
        ShowPropCell = 0x0000001000000000,
        ShowPropTip = 0x0000002000000000,
        ShowPropAsCaption = 0x0000004000000000,
        DefaultAttributeDrillState = 0x0000008000000000,
        FillDownLabels = 0x0000010000000000,
        Ignore = 0x0000020000000000,
        /// <summary>
        /// This is bit 63, so a value with this flag set is negative when read as a signed long.
        /// </summary>
        SummationValues = 0x8000000000000000
    }
}
