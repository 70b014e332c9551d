using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models
{
    /// <summary>
    /// Inclusive rectangle of row and column indexes, either given directly or taken from a
    /// selection.
    /// </summary>
    internal class CellRange
    {
        public int StartColumn { get; set; }

        public int EndColumn { get; set; }

        public int StartRow { get; set; }

        public int EndRow { get; set; }

        public List<Cell> Cells { get; set; }

        /// <summary>
        /// Basic constructor for CellRange.
        /// </summary>
        /// <param name="startColumn">start column index.</param>
        /// <param name="endColumn">end column index.</param>
        /// <param name="startRow">start row index.</param>
        /// <param name="endRow">end row index.</param>
        public CellRange(int startColumn, int endColumn, int startRow, int endRow)
        {
            StartColumn = startColumn;
            EndColumn = endColumn;
            StartRow = startRow;
            EndRow = endRow;
        }

        /// <summary>
        /// Calculate a new cell range base on a collection of cells
        /// </summary>
        /// <param name="cells">a list of cells that make up a selection</param>
        public CellRange(List<Cell> cells)
        {
            // An empty selection gives -1 on every bound, so neither IsInRange overload can match
            // an index of zero or more.
            if (!cells.Any())
            {
                StartColumn = EndColumn = StartRow = EndRow = -1;
                Cells = cells;
                return;
            }

            //find min value & max 
            var minRow = int.MaxValue;
            var minCol = int.MaxValue;
            var maxRow = -1;
            var maxCol = -1;

            // Only each cell's start indexes count, so spans past a cell's anchor do not widen the
            // range.
            foreach (var cell in cells)
            {
                minRow = cell.Row.Index < minRow ? cell.Row.Index : minRow;
                minCol = cell.Column.Index < minCol ? cell.Column.Index : minCol;
                maxRow = cell.Row.Index > maxRow ? cell.Row.Index : maxRow;
                maxCol = cell.Column.Index > maxCol ? cell.Column.Index : maxCol;
            }

            StartColumn = minCol;
            EndColumn = maxCol;
            StartRow = minRow;
            EndRow = maxRow;
            Cells = cells;
        }

        /// <summary>
        /// Check whether the cell is in the range
        /// </summary>
        /// <param name="row">the cell's row index</param>
        /// <param name="col">the cell's column index</param>
        public bool IsInRange(int row, int col)
        {
            // Inclusive bounds: a range from column 1 to 3 holds column 3.
            if (row >= StartRow && row <= EndRow && col >= StartColumn && col <= EndColumn)
                return true;
            return false;
        }

        // Check whether the 2 segment [a1,b1] and [a2,b2] is intersecting
        private static bool AreSegmentsIntersect(int a1, int b1, int a2, int b2)
        {
            // The first segment lies inside the second one
            if (a1 >= a2 && b1 <= b2) return true;

            // The first segment contains an end point of the second one
            if (a1 <= a2 && b1 >= a2) return true;
            // Covers the second segment lying inside the first; two segments that only meet at one
            // index still count as intersecting.
            if (a1 <= b2 && b1 >= b2) return true;
            return false;
        }

        // Check if a cell in cell range or not
        public bool IsInRange(Cell cell)
        {
            // True when the spanned cell overlaps the range at all, not only when it lies wholly
            // inside.
            return AreSegmentsIntersect(StartColumn, EndColumn, cell.StartColumnIndex, cell.EndColumnIndex)
                   && AreSegmentsIntersect(StartRow, EndRow, cell.StartRowIndex, cell.EndRowIndex);
        }

        /// <summary>
        /// Check whether the range contains cells where the row from <paramref name="start"/> to <paramref name="end"/>
        /// and the column more the <paramref name="level"/>
        /// </summary>
        public bool IsIntersectRows(int start, int end, int level)
        {
            // True when the range starts within rows start..end, or when it ends there without
            // starting there; either way the first column must be at least level.
            if (StartRow >= start && StartRow <= end && StartColumn >= level) return true;
            if (EndRow < start || EndRow > end) return false;
            return StartColumn >= level;
        }

        public bool IsIntersectColumns(int start, int end, int level)
        {
            if (StartColumn >= start && StartColumn <= end && StartRow >= level) return true;
            if (EndColumn < start || EndColumn > end) return false;
            return StartRow >= level;
        }

        /// <summary>
        /// Both ends of the range must lie within start..end, and the first column must be at least
        /// level.
        /// </summary>
        public bool IsSubsetOfRows(int start, int end, int level)
        {
            if (start > StartRow || StartRow > end) return false;
            if (start > EndRow || EndRow > end) return false;
            return StartColumn >= level;
        }

        public bool IsSubsetOfColumns(int start, int end, int level)
        {
            if (start > StartColumn || StartColumn > end) return false;
            if (start > EndColumn || EndColumn > end) return false;
            return StartRow >= level;
        }
    }
}
