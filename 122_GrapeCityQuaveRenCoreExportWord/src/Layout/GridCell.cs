/*
 * Models one slot of a grid row, which can hold one layout item and can span columns and rows. The
 * span setters keep the merge flags of the covered slots in step. Covered cells get IsFirstCell
 * false. Cells covered from rows below also get IsGrowsVertically true and a FirstCell link back
 * to the anchor. Shrinking a span turns the freed cells back into first cells. Height and width
 * are not stored; they are summed in points from the grid's row heights and column widths across
 * the span. The position comes from the row and column indices, so Left and Top throw.
 */
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;
using System.Linq;
using SysMath = System.Math;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal sealed class GridCell : ILayoutItem
    {
        private readonly GridRow _parentRow;
        private ILayoutItem _item;
        private CellStyle _style;
        private int _columnSpan = 1;
        private int _rowSpan = 1;

        public GridCell(GridRow parentRow)
        {
            _parentRow = parentRow;
            IsFirstCell = true;
        }

        public ILayoutItem Item
        {
            get => _item;
            set
            {
                // Setting an item makes its coordinates relative to the cell and makes the cell
                // its parent.
                _item = value;
                if (_item != null)
                {
                    _item.Left = Length.Zero;
                    _item.Top = Length.Zero;
                    _item.Parent = this;
                }
            }
        }

        public int ColumnSpan
        {
            get => _columnSpan;
            set
            {
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // When shrinking, the cells that are no longer covered become first cells again.
                // For example, at column 2, going from span 3 to span 1 gives start 3 and end 5,
                // so cells 3 and 4 are freed.
                if (value < _columnSpan)
                {
                    int start = ColumnIndex + value;
                    for (int i = start, end = start + _columnSpan - value; i < end; i++)
                    {
                        _parentRow.Cells[i].IsFirstCell = true;
                    }
                }

                _columnSpan = value;
                if (_columnSpan > 1)
                {
                    int thisIndex = ColumnIndex;
                    for (int i = 1; i < _columnSpan; i++)
                    {
                        _parentRow.Cells[thisIndex + i].IsFirstCell = false;
                    }

                    // Reapplies the row span so that the covered cells in the rows below pick up
                    // the new column width.
                    if (_rowSpan > 1)
                    {
                        RowSpan = _rowSpan;
                    }
                }
            }
        }

        public int RowSpan
        {
            get => _rowSpan;
            set
            {
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // When shrinking, the cells in the rows that are no longer covered, in this
                // column, become independent first cells again.
                if (value < _rowSpan)
                {
                    int startRowIndex = _parentRow.RowIndex + value;
                    for (int i = startRowIndex, end = startRowIndex + _rowSpan - value; i < end; i++)
                    {
                        var gridCell = _parentRow.Grid[i, ColumnIndex];
                        gridCell.IsGrowsVertically = false;
                        gridCell.IsFirstCell = true;
                    }
                }

                _rowSpan = value;
                if (_rowSpan > 1)
                {
                    IsGrowsVertically = true;
                    var thisIndex = ColumnIndex;
                    // The covered rows are clamped to the grid's row count. For example, RowSpan 3
                    // on row 2 of a 5-row grid marks rows 3 and 4. Each covered cell copies the
                    // column span, which in turn marks its own right-hand neighbours as covered.
                    for (int i = _parentRow.RowIndex + 1, end = SysMath.Min(_parentRow.RowIndex + _rowSpan, _parentRow.Grid.Rows.Count); i < end; i++)
                    {
                        var gridCell = _parentRow.Grid[i, thisIndex];
                        gridCell.IsFirstCell = false;
                        gridCell.IsGrowsVertically = true;
                        gridCell.RowSpan = 1;
                        gridCell.ColumnSpan = ColumnSpan;
                        gridCell.FirstCell = this;
                    }
                }
            }
        }

        public bool IsFirstCell { get; set; }

        public bool IsGrowsVertically { get; set; }

        /// <summary>
        /// This is a linear search of the row and gives -1 if the cell is not in its row's list.
        /// </summary>
        public int ColumnIndex => _parentRow.Cells.IndexOf(this);

	    public Length Height
	    {
		    get
		    {
			    float height = 0;
			    // Adds up the heights of the rows the cell spans, clamped to the grid. For
			    // example, rows of 10pt and 20pt with RowSpan 2 give 30pt.
			    for (int i = _parentRow.RowIndex, end = SysMath.Min(_parentRow.Grid.RowCount, i + RowSpan) - 1; i <= end; i++)
			    {
				    height += _parentRow.Grid.Rows[i].Height.ToPoints();
			    }

			    return new Length(height, Length.Unit.Point);
		    }
	    }
	    /// <summary>
	    /// Adds up the column widths across the span. Max keeps at least the cell's own column.
	    /// </summary>
	    public Length Width => new Length(Enumerable.Range(ColumnIndex, SysMath.Max(ColumnSpan, 1)).Sum(i => _parentRow.Grid.ColumnWidths[i].ToPoints()), Length.Unit.Point);

	    public CellStyle Style
        {
            // Cells covered from above show the anchor cell's style, so the merged area renders
            // the same throughout.
            get => IsGrowsVertically && FirstCell != null ? FirstCell._style : _style;
            set => _style = value;
        }

        public GridCell FirstCell { get; set; }

        public Length Left
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public Length Top
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// A cell's parent is always its row's grid and cannot be reassigned.
        /// </summary>
        public ILayoutItem Parent
        {
            get => _parentRow.Grid;
            set => throw new InvalidOperationException();
        }

        public IAction Action { get; set; }
    }
}
