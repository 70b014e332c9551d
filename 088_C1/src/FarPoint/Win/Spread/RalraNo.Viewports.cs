using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The grid's viewport as the viewport API sees it: the grid shows one viewport (index 0),
    /// scrolled by rows and columns; -1 stands for the header before it.
    /// </summary>
    public partial class RalraNo
    {
        public int GetActiveRowViewportIndex() => 0;

        public int GetActiveColumnViewportIndex() => 0;

        /// <summary>The first row shown.</summary>
        public int GetViewportTopRow(int rowViewportIndex) => viewportTopRow;

        /// <summary>The first column shown.</summary>
        public int GetViewportLeftColumn(int columnViewportIndex) => viewportLeftColumn;

        /// <summary>Scrolls sideways so that the column is the first shown.</summary>
        public void SetViewportLeftColumn(int columnViewportIndex, int column)
        {
            viewportLeftColumn = Math.Max(0, Math.Min(column, ActiveSheet.ColumnCount - 1));
            Invalidate();
        }

        /// <summary>The last column that shows wholly.</summary>
        public int GetViewportRightColumn(int columnViewportIndex)
        {
            SheetView sheet = ActiveSheet;
            int column = viewportLeftColumn, x = HeaderWidth(sheet);
            while (column < sheet.ColumnCount && x + sheet.GetColumnWidth(column) <= ClientSize.Width)
                x += sheet.GetColumnWidth(column++);
            return Math.Max(viewportLeftColumn, column - 1);
        }

        /// <summary>The viewport row under a client y: -1 over the column header, else 0.</summary>
        public int GetRowViewportIndexFromY(int y)
        {
            return ActiveSheet.ColumnHeaderVisible && y < ColumnHeaderHeight ? -1 : 0;
        }

        /// <summary>The viewport column under a client x: -1 over the row header, else 0.</summary>
        public int GetColumnViewportIndexFromX(int x)
        {
            return x < HeaderWidth(ActiveSheet) ? -1 : 0;
        }

        /// <summary>Whether the cell's row and column both show wholly.</summary>
        public bool IsCellInView(int rowViewportIndex, int columnViewportIndex, int row, int column)
        {
            return row >= viewportTopRow && row <= GetViewportBottomRow(rowViewportIndex, columnViewportIndex)
                && column >= viewportLeftColumn && column <= GetViewportRightColumn(columnViewportIndex);
        }

        /// <summary>Scrolls the cell into view: its row at the top, middle, bottom or nearest edge, its column at the left, middle, right or nearest edge.</summary>
        public void ShowCell(int rowViewportIndex, int columnViewportIndex, int row, int column, VerticalPosition vertical, HorizontalPosition horizontal)
        {
            int across = Math.Max(1, GetViewportRightColumn(columnViewportIndex) - viewportLeftColumn + 1);
            switch (horizontal)
            {
                case HorizontalPosition.Left: SetViewportLeftColumn(columnViewportIndex, column); break;
                case HorizontalPosition.Center: SetViewportLeftColumn(columnViewportIndex, column - across / 2); break;
                case HorizontalPosition.Right: SetViewportLeftColumn(columnViewportIndex, column - across + 1); break;
                default:
                    if (column < viewportLeftColumn || column >= viewportLeftColumn + across)
                        SetViewportLeftColumn(columnViewportIndex, column < viewportLeftColumn ? column : column - across + 1);
                    break;
            }
            int shown = Math.Max(1, GetViewportBottomRow(rowViewportIndex, columnViewportIndex) - viewportTopRow + 1);
            switch (vertical)
            {
                case VerticalPosition.Top: SetViewportTopRow(rowViewportIndex, columnViewportIndex, row); break;
                case VerticalPosition.Center: SetViewportTopRow(rowViewportIndex, columnViewportIndex, row - shown / 2); break;
                case VerticalPosition.Bottom: SetViewportTopRow(rowViewportIndex, columnViewportIndex, row - shown + 1); break;
                default:
                    if (row < viewportTopRow || row >= viewportTopRow + shown)
                        SetViewportTopRow(rowViewportIndex, columnViewportIndex, row < viewportTopRow ? row : row - shown + 1);
                    break;
            }
        }

        /// <summary>The client point where the cells start (right of the row header, below the column header).</summary>
        internal Point ViewportOrigin => new Point(HeaderWidth(ActiveSheet), ActiveSheet.ColumnHeaderVisible ? ColumnHeaderHeight : 0);

        /// <summary>The client rectangle of a row (or of the column header, -1) across the cells shown.</summary>
        internal Rectangle GetRowBounds(int row)
        {
            SheetView sheet = ActiveSheet;
            int left = HeaderWidth(sheet);
            if (row < 0)
                return sheet.ColumnHeaderVisible ? new Rectangle(left, 0, Math.Max(0, ClientSize.Width - left), ColumnHeaderHeight) : Rectangle.Empty;
            int y = Top0(sheet);
            for (int r = 0; r < row; r++) y += sheet.GetRowHeight(r);
            return new Rectangle(left, y, Math.Max(0, ClientSize.Width - left), sheet.GetRowHeight(row));
        }

        /// <summary>The client rectangle of a column (or of the row header, -1) down the cells shown.</summary>
        internal Rectangle GetColumnBounds(int column)
        {
            SheetView sheet = ActiveSheet;
            int top = sheet.ColumnHeaderVisible ? ColumnHeaderHeight : 0;
            if (column < 0)
                return sheet.RowHeaderVisible ? new Rectangle(0, top, RowHeaderWidth, Math.Max(0, ClientSize.Height - top)) : Rectangle.Empty;
            int x = Left0(sheet);
            for (int c = 0; c < column; c++) x += sheet.GetColumnWidth(c);
            return new Rectangle(x, top, sheet.GetColumnWidth(column), Math.Max(0, ClientSize.Height - top));
        }
    }
}
