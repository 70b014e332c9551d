/*
 * Holds a snapshot of a grid selection: the selected cells, row indices, column indices and
 * optional error cells are copied into private arrays, and membership and emptiness queries run
 * over them. If cells, rows or columns is null, all four arrays stay null, and every query treats
 * null as an empty selection, as it does for default(GridSelection).
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    internal struct GridSelection
    {
        private readonly Cell[] _cells;
        private readonly int[] _rows;
        private readonly int[] _columns;
        private readonly Cell[] _errorCells; 

        /// <summary>
        /// Copies into new arrays, so later changes to the source collections don't affect the
        /// selection; the getters still return those arrays, not copies.
        /// </summary>
        public GridSelection(
            ICollection<Cell> cells,
            ICollection<int> rows,
            ICollection<int> columns,
            ICollection<Cell> errorCells)
        {
            // Set before the early return because a struct constructor must assign every field on
            // every path.
            _errorCells = null;
            if (cells == null 
                || rows == null 
                || columns == null)
            {
                _cells = null;
                _rows = null;
                _columns = null;
                return;
            }

            _cells = new Cell[cells.Count];
            cells.CopyTo(_cells, 0);
            _rows = new int[rows.Count];
            rows.CopyTo(_rows, 0);
            _columns = new int[columns.Count];
            columns.CopyTo(_columns, 0);
            // Error cells are optional on their own: a null argument here leaves ErrorCells null
            // without clearing the other arrays.
            if (errorCells != null)
            {
                _errorCells = new Cell[errorCells.Count];
                errorCells.CopyTo(_errorCells, 0);
            }
        }

        public Cell[] Cells => _cells;
        public int[] Rows => _rows;
        public int[] Columns => _columns;
        public Cell[] ErrorCells => _errorCells;

        public bool IsRowSelected(int index)
        {
            return Rows != null && Rows.Any(t => t == index);
        }

        public bool IsColumnSelected(int index)
        {
            return Columns != null && Columns.Any(t => t == index);
        }

        public bool IsCellSelected(Cell cell)
        {
            // Compares with ==, which means reference identity unless Cell defines that operator.
            return Cells != null && Cells.Any(t => t == cell);
        }

        public bool IsEmpty
        {
            get
            {
                // Empty only when cells, rows and columns are all null or zero-length; error cells
                // are ignored. E.g. no cells, no rows and one column gives false.
                if (Cells == null || Cells.Length == 0)
                {
                    if (Rows == null || Rows.Length == 0)
                    {
                        return Columns == null || Columns.Length == 0;
                    }
                }
                return false;
            }
        }

        public bool HasSelectedRows => (Rows != null && Rows.Length != 0);
        public bool HasSelectedColumns => (Columns != null && Columns.Length != 0);
        public bool HasSelectedCells => (Cells != null && Cells.Length != 0);
        /// <summary>
        /// Like the three flags above, this treats a null array the same as an empty one.
        /// </summary>
        public bool HasErrorCells => (ErrorCells != null && ErrorCells.Length != 0);
    }
}
