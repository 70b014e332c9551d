/*
 * Draws a selection highlight: each layout pass replaces Content with two strokes around the first
 * selected range and gray fills over that range except the active cell. It takes no hit tests.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class PrintAreaBorder : ViewModelItem
    {
        private readonly PrintSheetPage sheetPage;
        private CellRange4 column;
        private CellRange4 row;

        public PrintAreaBorder(PrintSheetPage context, CellRange4 column, CellRange4 row)
        {
            HitTestEnabled = false;
            IsGroup = true;
            this.sheetPage = context;
            this.column = column;
            this.row = row;
        }

        protected override void OnUpdateLayout()
        {
            base.OnUpdateLayout();
            // Only the first area of the selection is drawn.
            var range = ((CellRange)this.sheetPage.Sheet.Selection).CellRanges[0];
            DoubleRect celltextRect = this.sheetPage.ViewModel.GetRangeBoundsFromCells(range);
            DoubleRect activeCellRect = this.sheetPage.ViewModel.GetCellBoundsAt(this.sheetPage.Sheet.ActiveCell.Row, this.sheetPage.Sheet.ActiveCell.Column);
            // X comes from RowRuns at row.Column and Y from ColumnRuns at row.Row, and both
            // rectangles are shifted by them so they sit relative to that origin.
            double topRightX = this.sheetPage.ViewModel.RowRuns.CumulativeValue(this.row.Column);
            double topRightY = this.sheetPage.ViewModel.ColumnRuns.CumulativeValue(this.row.Row);
            celltextRect.Offset(-topRightX, -topRightY);
            activeCellRect.Offset(-topRightX, -topRightY);

            DrawingContainer border = new DrawingContainer();
            // The outer stroke uses the bounds grown by 0.5, the inner one uses them shrunk by
            // 1.5, and the fill area is shrunk by a further 0.5.
            celltextRect.Inflate(0.5);
            border.Elements.Add(new StrokeShape(celltextRect, Color2.bq, 2));
            celltextRect.Inflate(-1.5);
            border.Elements.Add(new StrokeShape(celltextRect, Color2.ey, 1));
            celltextRect.Inflate(-0.5);
            activeCellRect.Inflate(-0.5);
            activeCellRect = activeCellRect.Intersect(celltextRect);
            Color2 gray = Color2.d(128, 128, 128, 128);

            // Left and right bands span the full height, top and bottom only the active cell's
            // width, so corners are filled once; a band is skipped when the active cell touches
            // that edge.
            if (activeCellRect.Left > celltextRect.Left)
            {
                var tmp = new DoubleRect(celltextRect.Left, celltextRect.Top, activeCellRect.Left - celltextRect.Left, celltextRect.Height);
                border.Elements.Add(new BackgroundFill(tmp, gray, null));
            }

            if (activeCellRect.Right < celltextRect.Right)
            {
                var tmp = new DoubleRect(activeCellRect.Right, celltextRect.Top, celltextRect.Right - activeCellRect.Right, celltextRect.Height);
                border.Elements.Add(new BackgroundFill(tmp, gray, null));
            }

            if (activeCellRect.Top > celltextRect.Top)
            {
                var tmp = new DoubleRect(activeCellRect.Left, celltextRect.Top, activeCellRect.Width, activeCellRect.Top - celltextRect.Top);
                border.Elements.Add(new BackgroundFill(tmp, gray, null));
            }

            if (activeCellRect.Bottom < celltextRect.Bottom)
            {
                var tmp = new DoubleRect(activeCellRect.Left, activeCellRect.Bottom, activeCellRect.Width, celltextRect.Bottom - activeCellRect.Bottom);
                border.Elements.Add(new BackgroundFill(tmp, gray, null));
            }

            Content = border;
        }
    }
}
