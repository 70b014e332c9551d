/*
 * Hierarchy settings as a 16-bit flag set. Eleven flags fill bits 0 to 10, from Outline 0x0001
 * through Ignore 0x0400, leaving five bits unused.
 */
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    [Flags]
    internal enum PivotHierarchyOptions : ushort
    {
        Outline = 0x0001,
        MultipleItemSelectionAllowed = 0x0002,
        SubtotalTop = 0x0004,
        ShowInFieldList = 0x0008,
        DragToRow = 0x0010,
        DragToCol = 0x0020,
        DragToPage = 0x0040,
        DragToData = 0x0080,
        DragOff = 0x0100,
        IncludeNewItemsInFilter = 0x0200,
        Ignore = 0x0400
    }
}
