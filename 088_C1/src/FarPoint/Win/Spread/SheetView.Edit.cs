using System;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    /// <summary>The direction <see cref="SheetView.FillRange"/> repeats a block of cells in.</summary>
    public enum FillDirection { Down, Right, Up, Left }

    /// <summary>What <see cref="SheetView.ClearRange(int, int, int, int, bool, ClipboardCopyOptions)"/> clears besides formatting.</summary>
    [Flags]
    public enum ClipboardCopyOptions { Hyperlinks = 1 }

    public partial class SheetView
    {
        internal sealed partial class CellData
        {
            internal CellData Clone() => (CellData)MemberwiseClone();
        }

        /// <summary>Inserts rows before row; the rows from there on move down.</summary>
        public void AddRows(int row, int count)
        {
            int total = RowCount;
            Rows.CheckIndex(row, total + 1);
            RowCount = total + count;
            RemapCells((r, c) => (r >= row ? r + count : r, c));
            Parent?.Invalidate();
        }

        /// <summary>Inserts columns before column; the columns from there on move right.</summary>
        public void AddColumns(int column, int count)
        {
            int total = ColumnCount;
            Rows.CheckIndex(column, total + 1);
            ColumnCount = total + count;
            RemapCells((r, c) => (r, c >= column ? c + count : c));
            Parent?.Invalidate();
        }

        public void RemoveRows(int row, int count)
        {
            Rows.Remove(row, count);
            Parent?.Invalidate();
        }

        /// <summary>Removes columns; the columns right of them move left.</summary>
        public void RemoveColumns(int column, int count)
        {
            Rows.CheckIndex(column, ColumnCount);
            Rows.CheckIndex(column + count - 1, ColumnCount);
            int total = ColumnCount;
            RemapCells((r, c) => (r, c >= column + count ? c - count : c >= column ? total + c : c));
            ColumnCount = total - count;
            Parent?.Invalidate();
        }

        /// <summary>
        /// Clears the block's formatting (colours, font, alignment, number format, borders) when formatting is
        /// set; values, formulas and notes stay. A row or column of -1 stands for all of them.
        /// </summary>
        public void ClearRange(int row, int column, int rowCount, int columnCount, bool formatting)
        {
            ClearRange(row, column, rowCount, columnCount, formatting, 0);
        }

        /// <summary>As the other form; the options name what else is cleared (the grid's cells keep no hyperlinks).</summary>
        public void ClearRange(int row, int column, int rowCount, int columnCount, bool formatting, ClipboardCopyOptions options)
        {
            if (!formatting)
                return;
            if (row < 0) { row = 0; rowCount = RowCount; }
            if (column < 0) { column = 0; columnCount = ColumnCount; }
            for (int r = row; r < Math.Min(row + rowCount, RowCount); r++)
            {
                for (int c = column; c < Math.Min(column + columnCount, ColumnCount); c++)
                {
                    CellData data = Find(r, c);
                    if (data != null)
                    {
                        data.BackColor = data.ForeColor = System.Drawing.Color.Empty;
                        data.Font = null;
                        data.HorizontalAlignment = CellHorizontalAlignment.General;
                        data.VerticalAlignment = CellVerticalAlignment.General;
                        data.ParseFormatString = null;
                    }
                    borders.Remove(Key(r, c));
                }
            }
            Parent?.Invalidate();
        }

        /// <summary>
        /// Repeats the block (row, column, rowCount x columnCount) count times next to it in the direction
        /// (up and left from a block whose row or column is its last): values, formats and cell types are
        /// copied, formulas with their relative references moved along; the notes stay where they are.
        /// </summary>
        public void FillRange(int row, int column, int rowCount, int columnCount, int count, FillDirection direction)
        {
            int stepRow = direction == FillDirection.Down ? rowCount : direction == FillDirection.Up ? -rowCount : 0;
            int stepColumn = direction == FillDirection.Right ? columnCount : direction == FillDirection.Left ? -columnCount : 0;
            for (int n = 1; n <= count; n++)
            {
                for (int r = 0; r < rowCount; r++)
                {
                    for (int c = 0; c < columnCount; c++)
                    {
                        int toRow = row + r + stepRow * n, toColumn = column + c + stepColumn * n;
                        CheckCell(toRow, toColumn);
                        CellData source = Find(row + r, column + c);
                        if (source == null)
                        {
                            cells.Remove(Key(toRow, toColumn));
                            continue;
                        }
                        CellData copy = source.Clone();
                        copy.Note = Find(toRow, toColumn)?.Note;
                        if (source.Formula != null && TryParse(source.Formula, row + r, column + c, out Expression expression))
                            copy.Formula = engine.Unparse(this, toRow, toColumn, expression);
                        cells[Key(toRow, toColumn)] = copy;
                    }
                }
            }
            Parent?.Invalidate();
        }
    }
}
