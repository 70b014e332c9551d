/*
 * Stores, for each grid row, the sorted list of selected column indices so that a cell's
 * membership in a selection can be checked. One factory reads the adapter's selection and merges
 * cell ranges, whole rows and whole columns into a duplicate-free column list per row. The other
 * factory marks an entire rows-by-columns grid as selected. Rows with nothing selected keep a null
 * entry. ContainsCell treats null rows and out-of-range rows as not selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    /// <summary>Provides ability to check if cell with specified address belongs to selected range.</summary>
    internal sealed class SelectionShape
    {
        #region Fields

        /// <summary>
        /// Indexed by row. An entry is null when no cell in that row is selected; otherwise it
        /// holds that row's selected column indices.
        /// </summary>
        private List<int>[] _selectedRows;

        #endregion

        #region Constructors

        /// <summary>
        /// Instances come only from the CreateSelectionShape factories, which run the matching
        /// Initialize before returning.
        /// </summary>
        private SelectionShape() { }
        #endregion

        /// <summary>Creates SelectionShape instance.</summary>
        /// <param name="gridUIAdapter">
        /// Instance of <see cref="IGridUIAdapter" />.
        /// </param>
        public static SelectionShape CreateSelectionShape(IGridUIAdapter gridUIAdapter)
        {
            var result = new SelectionShape();
            result.Initialize(gridUIAdapter);
            return result;
        }

        /// <summary>Creates SelectionShape instance.</summary>
        /// <param name="rowsCount">Total rows to be considered.</param>
        /// <param name="columnsCount">Total columns to be considered.</param>
        /// <remarks>All cells are marked as selected.</remarks>
        public static SelectionShape CreateSelectionShape(int rowsCount, int columnsCount)
        {
            var result = new SelectionShape();
            result.Initialize(rowsCount, columnsCount);
            return result;
        }

        /// <summary>Initialization.</summary>
        private void Initialize(IGridUIAdapter gridUIAdapter)
        {
            var gridSelection = gridUIAdapter.GetSelection();

            // The array is sized by the adapter's row count, so every row index in the selection
            // must be below RowHeights.Count or indexing throws.
            _selectedRows = new List<int>[gridUIAdapter.RowHeights.Count];

            //check selected cells
            for (var i = 0; i < gridSelection.Cells.Length; i++)
            {
                var cell = gridSelection.Cells[i];
                // Cell ranges are inclusive at both ends. For example, rows 1..2 with columns 3..4
                // adds columns 3 and 4 to both row 1 and row 2.
                for (var row = cell.FirstRow; row <= cell.LastRow; row++)
                {
                    if (_selectedRows[row] == null) _selectedRows[row] = new List<int>();
                    for (var column = cell.FirstColumn; column <= cell.LastColumn; column++)
                    {
                        // This check keeps overlapping ranges from adding the same column twice.
                        if (!_selectedRows[row].Contains(column))
                            _selectedRows[row].Add(column);
                    }
                }
            }

            //check selected rows
            for (var i = 0; i < gridSelection.Rows.Length; i++)
            {
                var row = gridSelection.Rows[i];
                if (_selectedRows[row] == null) _selectedRows[row] = new List<int>();
                // A whole-row selection adds every column from 0 to ColumnWidths.Count - 1.
                for (var column = 0; column < gridUIAdapter.ColumnWidths.Count; column++)
                {
                    if (!_selectedRows[row].Contains(column))
                        _selectedRows[row].Add(column);
                }
            }

            //check selected columns
            for (var i = 0; i < gridSelection.Columns.Length; i++)
            {
                var column = gridSelection.Columns[i];
                // A whole-column selection reaches every row, so a row with no list yet gets one
                // here.
                for (var row = 0; row < _selectedRows.Length; row++)
                {
                    if (_selectedRows[row] == null) _selectedRows[row] = new List<int>();
                    if (!_selectedRows[row].Contains(column))
                        _selectedRows[row].Add(column);
                }
            }

            // Sorting runs once after all three passes, because columns are appended in the order
            // the ranges are met.
            foreach (var selectedCell in _selectedRows)
                if (selectedCell != null)
                    selectedCell.Sort();
        }

        /// <summary>Determines if SelectionShape instance contains cell with specified address.</summary>
        /// <param name="rowIndex">Index of row to check.</param>
        /// <param name="columnIndex">Index of column to check.</param>
        public bool ContainsCell(int rowIndex, int columnIndex)
        {
            // A row index outside the array returns false instead of throwing. The column lookup
            // after it is a linear search.
            if (rowIndex < 0 || rowIndex >= _selectedRows.Length)
                return false;
            var selectedColumns = _selectedRows[rowIndex];
            if (selectedColumns == null)
                return false;
            return selectedColumns.Contains(columnIndex);
        }

        /// <summary>Initialization.</summary>
        private void Initialize(int rowsCount, int columnsCount)
        {
            // Negative counts return before the array is created, which leaves _selectedRows null.
            if (rowsCount < 0)
                return;
            if (columnsCount < 0)
                return;
            _selectedRows = new List<int>[rowsCount];
            var allColumns = new List<int>();
            for (var column = 0; column < columnsCount; column++)
                allColumns.Add(column);
            for (var row = 0; row < _selectedRows.Length; row++)
                _selectedRows[row] = allColumns;
        }
    }
}
