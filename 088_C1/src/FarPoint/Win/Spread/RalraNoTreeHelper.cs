using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>Where the grid's parts lie in its sheet.</summary>
    public static class RalraNoTreeHelper
    {
        /// <summary>The part of the active sheet a viewport shows, in sheet pixels from the sheet's top-left cell (as the
        /// drawing layer places shapes): from the viewport's first row and column to its last.</summary>
        public static Rectangle GetViewportVirtualRectangle(RalraNo spread, int rowViewportIndex, int columnViewportIndex)
        {
            SheetView sheet = spread.ActiveSheet;
            int top = spread.GetViewportTopRow(rowViewportIndex), bottom = spread.GetViewportBottomRow(rowViewportIndex, columnViewportIndex);
            int left = spread.GetViewportLeftColumn(columnViewportIndex), right = spread.GetViewportRightColumn(columnViewportIndex);
            int x = 0, y = 0, width = 0, height = 0;
            for (int c = 0; c < left; c++)
                x += sheet.GetColumnWidth(c);
            for (int c = left; c <= right; c++)
                width += sheet.GetColumnWidth(c);
            for (int r = 0; r < top; r++)
                y += sheet.GetRowHeight(r);
            for (int r = top; r <= bottom; r++)
                height += sheet.GetRowHeight(r);
            return new Rectangle(x, y, width, height);
        }
    }
}
