namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar
    {
        /// <summary>
        /// The sheet the galleries build their preview shapes on: the active worksheet, whose theme and selected shapes
        /// the previews follow. WorksheetDrawing.CreateNewShape puts each shape in a drawing of its own, so the sheet
        /// keeps none of them.
        /// </summary>
        internal GrapeCity.Spreadsheet.Worksheet PreviewSheet => ActiveWorksheet;
    }
}
