using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>The viewport API of the grid's view (viewport 0 scrolls the grid, see RalraNo.Viewports; the others are the sheet's split panes, SpreadView.docs5).</summary>
    public partial class SpreadView
    {
        public int GetRowViewportCount() => Sheet.Viewports.TopRow.Count;

        public int GetColumnViewportCount() => Sheet.Viewports.LeftColumn.Count;

        public int GetActiveRowViewportIndex() => Owner.GetActiveRowViewportIndex();

        public int GetActiveColumnViewportIndex() => Owner.GetActiveColumnViewportIndex();

        public int GetViewportTopRow(int rowViewportIndex) => rowViewportIndex > 0 ? Sheet.Viewports.TopRow[rowViewportIndex] : Owner.GetViewportTopRow(rowViewportIndex, 0);

        public int GetViewportBottomRow(int rowViewportIndex) => Owner.GetViewportBottomRow(rowViewportIndex, 0);

        public int GetViewportLeftColumn(int columnViewportIndex) => columnViewportIndex > 0 ? Sheet.Viewports.LeftColumn[columnViewportIndex] : Owner.GetViewportLeftColumn(columnViewportIndex);

        public int GetViewportRightColumn(int columnViewportIndex) => Owner.GetViewportRightColumn(columnViewportIndex);

        /// <summary>The client x where the viewport's cells start (right of the row header).</summary>
        public int GetViewportX(int columnViewportIndex) => Owner.ViewportOrigin.X;

        /// <summary>The client y where the viewport's cells start (below the column header).</summary>
        public int GetViewportY(int rowViewportIndex) => Owner.ViewportOrigin.Y;

        public void SetViewportTopRow(int rowViewportIndex, int row, bool preserveLayout)
        {
            if (rowViewportIndex > 0)
                Sheet.Viewports.TopRow[rowViewportIndex] = Math.Max(0, Math.Min(row, Sheet.RowCount - 1));
            else
                Owner.SetViewportTopRow(rowViewportIndex, 0, row);
        }

        public void SetViewportLeftColumn(int columnViewportIndex, int column, bool preserveLayout)
        {
            if (columnViewportIndex > 0)
                Sheet.Viewports.LeftColumn[columnViewportIndex] = Math.Max(0, Math.Min(column, Sheet.ColumnCount - 1));
            else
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
