/*
 * Names groups of worksheet child elements; a name containing _2_ joins the first and last element
 * of its group.
 */
namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
    internal enum WorksheetElements
    {
        SortState_2_DataConsolidate,
        CustomSheetViews,
        SheetProtection,
        ProtectedRanges_2_Scenarios,
        CustomProperties_2_SmartTags,
        Drawing_2_DrawingHF,
        OleObjects_2_Controls
    }
}
