/*
 * Models a table: column widths live in one array, and each GridRow holds one GridCell per column,
 * so adding rows or columns keeps cell counts equal to ColumnCount. With InheritReportItemSize
 * set, size comes from the report item or Parent; otherwise it is summed from columns and rows,
 * with outer borders added to the width. AddRow carries vertical cell merges from the previous row
 * into the new one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal sealed class Grid : IStyledLayoutItem
    {
        private Length[] _columnWidths;
        private Length _height = Length.Empty;

        private readonly List<GridRow> _rows;

        public static Grid OneCell(IReportItem reportItem, Length left, Length top, Length width, Length height)
        {
            return new Grid(reportItem, new[] { width }, new[] { height }) {Left = left, Top = top};
        }

        public Grid(IReportItem item, IEnumerable<Length> colWidths, IEnumerable<Length> rowHeights)
        {
            // Widths must exist before rows are built, since each GridRow creates ColumnCount
            // cells. A null rowHeights yields a grid with no rows.
            _columnWidths = colWidths.ToArray();

            _rows = rowHeights != null ? rowHeights.Select((h, i) => new GridRow(this, i){Height = h}).ToList() : new List<GridRow>();

            ReportItem = item;
            if (item != null)
                Style = item.Style;
        }

        public bool IgnoreHeight { get; set; }

        public Grid(IEnumerable<Length> colWidths, IEnumerable<Length> rowHeights) : this(null, colWidths, rowHeights)
        {
        }

        public Length Left { get; set; }

        public Length Top { get; set; }

        public Length ColumnsWidth
        {
            get
            {
                // A single undefined column means fill the available width: the report item's
                // width if it is defined, otherwise the parent's width.
                if (_columnWidths.Length == 1 && _columnWidths[0].IsUndefined && InheritReportItemSize && ReportItem != null)
                {
                    if (!ReportItem.Width.IsUndefined)
                    {
                        return ReportItem.Width;
                    }

                    if (Parent != null)
                    {
                        return Parent.Width;
                    }
                }

                // Otherwise the column widths are summed in points; ColumnWidths itself replaces a
                // single undefined column with the parent width.
                return new Length(ColumnWidths.Sum(i => i.ToPoints()), Length.Unit.Point);
            }
        }

        public Length Width
        {
            get
            {
                if (RowCount == 0)
                {
                    return ColumnsWidth;
                }

                // Each outer border is the wider of the grid's own border and the widest border on
                // that side of any row's first or last cell. For example, columns of 100pt and
                // 50pt with a 2pt widest left border and a 0.5pt right border give 152.5pt.
                var leftBorder = Style.GetActualLeftBorderWidth();
                var maxLeftBorder = Rows.Max(r => r.Cells.First().Style.GetActualLeftBorderWidth());
                if (maxLeftBorder > leftBorder)
                {
                    leftBorder = maxLeftBorder;
                }

                var rightBorder = Style.GetActualRightBorderWidth();
                var maxRightBorder = Rows.Max(r => r.Cells.Last().Style.GetActualRightBorderWidth());
                if (maxRightBorder > rightBorder)
                {
                    rightBorder = maxRightBorder;
                }

                return ColumnsWidth + leftBorder + rightBorder;
            }
        }

        public Length Height
        {
            get
            {
                // An inherited height takes priority over row heights and over any value given
                // through the setter.
                if (InheritReportItemSize && ReportItem != null)
                {
                    if (!ReportItem.Height.IsUndefined)
                    {
                        return ReportItem.Height;
                    }

                    if (Parent != null)
                    {
                        return Parent.Height;
                    }
                }

                // Length.Empty marks an unset height, in which case the row heights are summed in
                // points.
                return _height == Length.Empty ? new Length(Rows.Sum(r => r.Height.ToPoints()), Length.Unit.Point) : _height;
            }
            set { _height = value; }
        }

        public bool InheritReportItemSize { get; set; }

        public ILayoutItem Parent { get; set; }
        public IReportItem ReportItem { get; set; }
        public IStyle Style { get; set; }

        public int ColumnCount => _columnWidths.Length;

        public int RowCount => Rows.Count;

        public bool PageBreakAfter { get; set; }

        public bool PageBreakBefore { get; set; }

        public Length[] ColumnWidths
        {
            get
            {
                if (_columnWidths.Length == 1 && _columnWidths.First().IsUndefined && Parent != null)
                {
                    return new[] { Parent.Width };
                }
                return _columnWidths;
            }
        }

        public ReadOnlyCollection<GridRow> Rows => _rows.AsReadOnly();

        public string Bookmark { get; set; }
        /// <summary>
        /// Indexed by row first, then column.
        /// </summary>
        public GridCell this[int row, int column] => Rows[row].Cells[column];

        public GridRow InsertRow(int index, Length height)
        {
            // Only insertion at the top is accepted; any other index throws.
            if (index != 0)
                throw new System.NotSupportedException("Index greater than zero is not supported.");

            GridRow row = new GridRow(this, 0) {Height = height};
            _rows.Insert(index, row);

            // Renumbers every row, since all rows after the new one have shifted down.
            for (int i = 0; i < _rows.Count; i++)
                _rows[i].RowIndex = i;

            return row;
        }

        /// <summary>
        /// Merges are copied from the previous row only at the moment a row is added, so that row's
        /// RowSpan must already be set.
        /// </summary>
        public GridRow AddRow(Length height)
        {
            GridRow row = new GridRow(this, _rows.Count) {Height = height};
            _rows.Add(row);

            if (_rows.Count > 1)
            {
                GridRow prevRow = _rows[_rows.Count - 2];
                for (int i = 0; i < prevRow.Cells.Count; i++)
                {
                    GridCell prevCell = prevRow.Cells[i];
                    // A cell under a span start becomes a continuation pointing at it. It gets
                    // RowSpan 1 so that later rows take the second branch.
                    if (prevCell.RowSpan > 1)
                    {
                        GridCell newCell = row.Cells[i];
                        newCell.IsFirstCell = false;
                        newCell.IsGrowsVertically = true;
                        newCell.RowSpan = 1;
                        newCell.ColumnSpan = prevCell.ColumnSpan;
                        newCell.FirstCell = prevCell;
                    }
                    else if (prevCell.FirstCell != null)
                    {
                        // Walks up to the row holding the span's first cell and continues only
                        // while the span covers the new row. A span starting in row 2 with RowSpan
                        // 3 reaches rows 3 and 4 (5 minus 2 is 3, which fits), but not row 5 (6
                        // minus 2 is 4, which exceeds it).
                        int k = _rows.Count - 2;
                        while (!_rows[k].Cells[i].IsFirstCell) k--;
                        if (_rows.Count - k <= prevCell.FirstCell.RowSpan)
                        {
                            GridCell newCell = row.Cells[i];
                            newCell.IsFirstCell = false;
                            newCell.IsGrowsVertically = true;
                            newCell.RowSpan = 1;
                            newCell.ColumnSpan = prevCell.ColumnSpan;
                            newCell.FirstCell = prevCell.FirstCell;
                        }
                    }
                }
            }

            return row;
        }

        public void InsertColumn(int i, Length length)
        {
            _columnWidths = _columnWidths.Insert(i, length);

            // Every existing row gets a fresh cell at the same position, so cell counts stay equal
            // to ColumnCount.
            foreach (GridRow row in Rows)
            {
                row.Cells.Insert(i, new GridCell(row));
            }
        }

        public void AddColumn(Length length)
        {
            _columnWidths = _columnWidths.Insert(_columnWidths.Length, length);

            foreach (var row in Rows)
            {
                row.Cells.Add(new GridCell(row));
            }
        }

        public OverridedStyle OverrideStyle()
        {
            // Wraps the style only once; later calls return the same wrapper, so overrides build
            // up on one object.
            if (Style is OverridedStyle overridedStyle) return overridedStyle;
            overridedStyle = new OverridedStyle(Style);
            Style = overridedStyle;
            return overridedStyle;
        }
    }
}
