namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Applies the whole-sheet style, looked up with row -1 and column -1.
    /// </summary>
    internal class SheetCompositor : BaseStyleCompositor
    {
        public SheetCompositor(bool propertyOnly = false)
            : base(propertyOnly)
        {
        }

        public override void Composite(Worksheet worksheet, int row, int column, ref StyleData currentStyle)
        {
            var sheetStyleDataID = worksheet.GetCellStyleId(-1, -1);
            if (sheetStyleDataID != int.MinValue) {
                var sheetStyleData = worksheet._styleStorage._workbookStyleStorage._styleDatas.Get(sheetStyleDataID);
                this.ComposeStyleData(worksheet, ref currentStyle, ref sheetStyleData);
            }
        }
    }
}
