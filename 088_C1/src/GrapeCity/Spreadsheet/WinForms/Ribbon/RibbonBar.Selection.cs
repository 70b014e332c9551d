using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;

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

        /// <summary>Whether a shape of the grid's active sheet lies under the point of the control (x, y).</summary>
        internal bool HitTestDrawingObject(RalraNo spread, int x, int y)
        {
            SpreadShapesContainer shapes = spread.ActiveSheet.DrawingContainer;
            System.Drawing.Point point = shapes.AdjustPointForViewport(new System.Drawing.Point(x, y));
            foreach (object shape in shapes.ContainedObjects)
            {
                if (shape is PSShape drawn && drawn.Bounds.Contains(point))
                    return true;
            }
            return false;
        }
    }
}
