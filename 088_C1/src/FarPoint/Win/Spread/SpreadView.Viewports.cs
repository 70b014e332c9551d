using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>The viewport API of the grid's view (one viewport, index 0; see RalraNo.Viewports).</summary>
    public partial class SpreadView
    {
        public int GetRowViewportCount() => 1;

        public int GetColumnViewportCount() => 1;

        public int GetActiveRowViewportIndex() => Owner.GetActiveRowViewportIndex();

        public int GetActiveColumnViewportIndex() => Owner.GetActiveColumnViewportIndex();

        public int GetViewportTopRow(int rowViewportIndex) => Owner.GetViewportTopRow(rowViewportIndex, 0);

        public int GetViewportBottomRow(int rowViewportIndex) => Owner.GetViewportBottomRow(rowViewportIndex, 0);

        public int GetViewportLeftColumn(int columnViewportIndex) => Owner.GetViewportLeftColumn(columnViewportIndex);

        public int GetViewportRightColumn(int columnViewportIndex) => Owner.GetViewportRightColumn(columnViewportIndex);

        /// <summary>The client x where the viewport's cells start (right of the row header).</summary>
        public int GetViewportX(int columnViewportIndex) => Owner.ViewportOrigin.X;

        /// <summary>The client y where the viewport's cells start (below the column header).</summary>
        public int GetViewportY(int rowViewportIndex) => Owner.ViewportOrigin.Y;

        public void SetViewportTopRow(int rowViewportIndex, int row, bool preserveLayout)
        {
            Owner.SetViewportTopRow(rowViewportIndex, 0, row);
        }

        public void SetViewportLeftColumn(int columnViewportIndex, int column, bool preserveLayout)
        {
            Owner.SetViewportLeftColumn(columnViewportIndex, column);
        }

        public Rectangle GetCellRectangle(int rowViewportIndex, int columnViewportIndex, int row, int column) => Owner.GetCellRectangle(row, column);

        public Rectangle GetRowRectangle(int rowViewportIndex, int columnViewportIndex, int row) => Owner.GetRowBounds(row);

        public Rectangle GetColumnRectangle(int rowViewportIndex, int columnViewportIndex, int column) => Owner.GetColumnBounds(column);

        /// <summary>The row header beside the viewport.</summary>
        public Rectangle GetRowHeaderRectangle(int rowViewportIndex) => Owner.GetColumnBounds(-1);

        /// <summary>The column header above the viewport.</summary>
        public Rectangle GetColumnHeaderRectangle(int columnViewportIndex) => Owner.GetRowBounds(-1);

        public void ShowActiveCell(VerticalPosition vertical, HorizontalPosition horizontal)
        {
            Owner.ShowActiveCell(vertical, horizontal);
        }

        /// <summary>The grid pins no rows or columns.</summary>
        public bool IsPinnedRowAvailable() => false;

        public bool IsPinnedColumnAvailable() => false;

        /// <summary>The grid opens no modeless form and no modeless range selection of its own.</summary>
        public bool IsModelessFormShowing => false;

        public bool IsModelessSelecting => false;
    }
}
