using FarPoint.Win.Spread;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar
    {
        /// <summary>
        /// Makes the sheet the active one and selects the ranges on it; the active cell goes to (row, column), or, where
        /// one of them is -1, to that of the first range's top-left cell. False (nothing done) without a sheet or a range.
        /// </summary>
        private bool SelectRanges(SheetView sheet, int row, int column, Reference[] ranges)
        {
            if (sheet == null || ranges.Length == 0)
                return false;
            this.spreadControl.ActiveSheet = sheet;
            sheet.ClearSelection();
            foreach (Reference range in ranges)
                sheet.AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
            sheet.SetActiveCell(row < 0 ? ranges[0].Row : row, column < 0 ? ranges[0].Column : column);
            return true;
        }
    }
}
