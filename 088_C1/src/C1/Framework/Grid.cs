/*
 * Cell, column and column-collection types for a grid panel whose rows store cell elements as
 * their children. GridCell addresses one child slot of a row by column index and delegates spans
 * to the row. GridColumn clamps its reported width to a minimum, and the collection exposes typed
 * access to its columns.
 */
using System;

namespace C1.Framework
{
    class GridCell
    {
        GridRow _owner;
        int _index;

        /// <summary>
        /// Checks both coordinates against the grid's row and column counts. The row-based
        /// constructor below does no such check.
        /// </summary>
        public GridCell(GridPanel grid, int row, int column)
        {
            if (row < 0 || row >= grid.Rows.Count || column < 0 || column >= grid.Columns.Count)
                throw new ArgumentOutOfRangeException(
                    "Invalid cell coordinates.");

            _owner = grid.Rows[row];
            _index = column;
        }

        public GridCell(GridRow row, int column)
        {
            _owner = row;
            _index = column;
        }

        public Element Element
        {
            get
            {
                return _index < _owner.Children.Count
                    ? _owner.Children[_index]
                    : null;
            }
            set
            {
                // Pads the row with nulls up to the index, so setting column 3 on a row with one
                // child adds three nulls before storing the element.
                while (_index >= _owner.Children.Count)
                    _owner.Children.Add(null);

                _owner.Children[_index] = value;
            }
        }

        public int RowSpan
        {
            get
            {
                return _owner.GetSpan(_index, true);
            }
            set
            {
                _owner.SetSpan(_index, true, value);
            }
        }

        public int ColSpan
        {
            get
            {
                return _owner.GetSpan(_index, false);
            }
            set
            {
                _owner.SetSpan(_index, false, value);
            }
        }
    }

    class GridColumn : ValueElement
    {
        public int Width
        {
            get
            {
                // With the default minimum of -1, the stored width is returned for any
                // non-negative value. Example: stored 40 and minimum 60 gives 60, while the setter
                // still stores the raw 40.
                return Math.Max(_min_width, base.Width);
            }
            set
            {
                base.Width = value;
            }
        }

        internal int MinWidth
        {
            get
            {
                return _min_width;
            }
            set
            {
                if (_min_width != value)
                {
                    _min_width = value;
                }
            }
        }

        int _min_width = -1;
    }

    class GridColumnCollection : ElementList
    {
        #region Constructor.

        public GridColumnCollection(GridPanel grid)
            : base(grid)
        {
        }

        #endregion

        #region Public properties.

        public GridPanel Grid
        {
            get { return (GridPanel)Owner; }
        }

        public new GridColumn this[int index]
        {
            get { return (GridColumn)base[index]; }
            set { base[index] = value; }
        }

        #endregion

        #region Public member methods.

        public int Add(GridColumn value)
        {
            // Casting to object selects the base Add(object) overload instead of calling this
            // method again.
            return Add((object)value);
        }

        public int Add()
        {
            return Add(new GridColumn());
        }

        #endregion
    }
}
