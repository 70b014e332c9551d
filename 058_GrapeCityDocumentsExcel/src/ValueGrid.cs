/*
 * Stores a fixed-size block of cell values plus per-row and per-column arrays. FillRange writes
 * one value over a rectangular part of the cells.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ValueGrid
    {
        private object[,] cells;
        private object[] rowValues;
        private object[] columnValues;
        private object tag;
        private int rowCount;
        private int columnCount;

        private object[,] grid;

        internal ValueGrid(int rowCount, int columnCount)
        {
            // All three arrays are sized once here, so any index at or beyond rowCount or
            // columnCount throws IndexOutOfRangeException.
            this.cells = new object[rowCount, columnCount];
            this.rowValues = new object[rowCount];
            this.columnValues = new object[columnCount];
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        internal object GetCell(int row, int column)
        {
            return this.cells[row, column];
        }

        internal void FillRange(CellRange4 range, object value)
        {
            // The loops stop before EndRow and EndColumn, so both of those bounds are exclusive.
            for (int row = range.Row; row < range.EndRow; row++)
                for (int column = range.Column; column < range.EndColumn; column++)
                    this.cells[row, column] = value;
        }

        internal object[] RowValues
        {
            // The array itself is returned, so a caller that writes into it changes the grid's
            // contents.
            get { return this.rowValues; }
        }
        internal object[] ColumnValues
        {
            get { return this.columnValues; }
        }
        internal object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        internal object[,] Grid
        {
            get
            {
                // Created on first access as a separate array of the same size, apart from the
                // cells that GetCell and FillRange use.
                if (this.grid == null)
                {
                    this.grid = new object[this.rowCount, this.columnCount];
                }

                return this.grid;
            }
        }
    }
}
