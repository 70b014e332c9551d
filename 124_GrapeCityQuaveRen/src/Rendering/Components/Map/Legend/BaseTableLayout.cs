/*
 * Lays legend rows out as a table of side-by-side columns, where each column holds a run of
 * consecutive rows. Subclasses implement DoLayout to decide how many rows each column gets and how
 * much space is left over. UpdateColumns helps them by sizing columns from the cells' MeasuredSize
 * values. Measure reports the constraints minus that leftover space. Arrange walks Rows in order,
 * fills one column before moving to the next, centers the table in the spare space, and hides the
 * rows that do not fit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Legend
{
    /// <summary>
    /// The class represents base layout for the map legend items arranged as a table.
    /// </summary>
    /// <remarks>You shouldn't create inherited classes in your code explicitly.</remarks>
    internal abstract class BaseTableLayout : IMapLegendLayout
    {
        protected IMapLegend Legend { get; private set; }

        protected IItemCollection<MapLegendRow> Rows { get; private set; }

        /// <summary>
        /// Both dimensions are float.MaxValue, so subclasses can pass it as a constraint that never
        /// limits size.
        /// </summary>
        protected static readonly SizeF Unconstrained = new SizeF(float.MaxValue, float.MaxValue);

        protected BaseTableLayout(IMapLegend legend, IItemCollection<MapLegendRow> legendRows)
        {
            if (legend == null)
                throw new ArgumentNullException("legend");
            if (legendRows == null)
                throw new ArgumentNullException("legendRows");

            Legend = legend;
            this.Rows = legendRows;
        }

        #region IMapLegendLayout

        /// <see cref="IMapLegendLayout.Measure"/>
        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out bool isFit)
        {
            // The result is the space the layout used. For example, constraints of 200x100 with a
            // LeftSpace of 50x20 give 150x80.
            var layout = DoLayout(tm, canvas, constraints);

            isFit = layout.IsFit;
            var leftSpace = layout.LeftSpace;
            return new SizeF(constraints.Width - leftSpace.Width, constraints.Height - leftSpace.Height);
        }

        /// <see cref="IMapLegendLayout.Arrange"/>
        public void Arrange(ITextMetricsProvider tm, IDrawingCanvas canvas, RectangleF bounds, out bool isFit)
        {
            var layout = DoLayout(tm, canvas, new SizeF(bounds.Width, bounds.Height));
            isFit = layout.IsFit;
            var firstColumnInfo = layout.Columns.FirstOrDefault();

            // With no columns, Arrange touches no row, so each row keeps its earlier IsHidden and
            // bounds.
            if (firstColumnInfo == null)
                return;

            var leftSpace = layout.LeftSpace;
            var maxNumberOfRows = layout.Columns.Max(c => c.NumberOfRows);
            // Spare height is split evenly per row of the tallest column, with half of one gap
            // above the first row. For example, LeftSpace.Height 30 and 3 rows give a gap of 10
            // and a first top of Y+5.
            var cellVSpacing = maxNumberOfRows > 0 ? leftSpace.Height / maxNumberOfRows : 0;
            // Half of the spare width goes on the left, which centers the columns horizontally.
            var initialLeft = bounds.X + leftSpace.Width / 2;
            var initialTop = bounds.Y + cellVSpacing / 2;
            bool isRowHidden = false;

            var colNum = 0;
            var rowInColNum = 0;
            var left = initialLeft;
            var top = initialTop;
            foreach (var row in Rows)
            {
                // Once the columns run out, this flag stays set, and every later row is marked
                // hidden and skipped.
                row.IsHidden = isRowHidden;
                if (isRowHidden)
                    continue;

                var rowLeft = left;
                var rowTop = top;
                var rowHeight = row.MeasuredSize.Height;
                float rowWidth = 0;
                foreach (var cell in row.Cells.Select((c, i) => new {Item = c, Index = i}))
                {
                    // Cell i takes the width of sub-column i of the current column, so cells line
                    // up across the rows of that column.
                    var cellWidth = firstColumnInfo.SubColumns[cell.Index];
                    cell.Item.Arrange(tm, new RectangleF(rowLeft, rowTop, cellWidth, rowHeight));
                    rowLeft += cellWidth;
                    rowWidth += cellWidth;
                }
                row.Arrange(tm, new RectangleF(left, top, rowWidth, rowHeight));
                // rowInColNum restarts for each column, so row shading counts from the top of
                // every column.
                row.Backcolor = RowColor(rowInColNum);
                ++rowInColNum;
                top += rowHeight + cellVSpacing;
                // Moving to the next column shifts left by the full width of the column just
                // filled and resets top.
                if (rowInColNum >= firstColumnInfo.NumberOfRows) // the column is full
                {
                    left += firstColumnInfo.Width;
                    top = initialTop;
                    rowInColNum = 0;
                    if (colNum + 1 < layout.Columns.Count) // next column
                    {
                        firstColumnInfo = layout.Columns[++colNum];
                    }
                    else // to hide the remaining rows because no more columns fit into the available bounds
                    {
                        isFit = false;
                        isRowHidden = true;
                    }
                }
            }
        }

        #endregion

        protected abstract TableLayoutInfo DoLayout(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints);

        /// <summary>
        /// Columns sit side by side, so their widths add up, but each column gets the full
        /// constraint height. The leftover height is therefore the smallest spare height found so
        /// far. For example, a height of 100 with columns 60 and 80 high gives 40, then min(40, 20)
        /// = 20.
        /// </summary>
        protected static SizeF UpdateLeftSpace(SizeF leftSpace, SizeF constraints, float colWidth, float colHeight)
        {
            var w = leftSpace.Width - colWidth;
            var h = Math.Min(leftSpace.Height, constraints.Height - colHeight); // every column is restricted by constraints.Height
            return new SizeF(w, h);
        }

        private string RowColor(int i)
        {
            // Only odd indices (1, 3, …) get InterlacedRowsColor, and only when InterlacedRows is
            // on. Every other row gets null.
            return !Legend.InterlacedRows || (i % 2) != 1 ? null : Legend.InterlacedRowsColor;
        }

        /// <summary>
        /// Rows are taken in order: each column consumes the NumberOfRows rows after those of
        /// earlier columns. The total of NumberOfRows must not exceed Rows.Count. Each column's
        /// SubColumns holds its widest cell per index, its Height holds the sum of its tallest-cell
        /// row heights, and its Width holds the sum of its SubColumns.
        /// </summary>
        protected SizeF UpdateColumns(List<ColumnInfo> columns, SizeF constraints)
        {
            var leftSpace = new SizeF(constraints.Width, constraints.Height);
            var rowNum = 0;
            foreach (var colInfo in columns)
            {
                // A new zeroed array of the same length drops widths left from an earlier pass, so
                // SubColumns must already be set.
                colInfo.SubColumns = new float[colInfo.SubColumns.Length];
                colInfo.Height = 0;
                for (var i = 0; i < colInfo.NumberOfRows; i++)
                {
                    var row = Rows[rowNum + i];
                    var widths = row.Cells.Select(c => c.MeasuredSize.Width).ToArray();
                    // updates maximum widths of the column sub-columns
                    for (var j = 0; j < widths.Length; j++)
                        colInfo.SubColumns[j] = Math.Max(colInfo.SubColumns[j], widths[j]);
                    var heights = row.Cells.Select(c => c.MeasuredSize.Height).ToArray();
                    // A row without cells adds 0 to the height.
                    var height = heights.DefaultIfEmpty().Max();
                    colInfo.Height += height;
                }

                colInfo.Width = colInfo.SubColumns.Sum();
                leftSpace = UpdateLeftSpace(leftSpace, constraints, colInfo.Width, colInfo.Height);
                rowNum += colInfo.NumberOfRows;
            }
            // With equal spacing, all columns take the widest value per sub-column. For example,
            // [10,30] and [20,25] both become [20,30], each 50 wide. The leftover width is then
            // recomputed while the leftover height is kept.
            if (Legend.EquallySpacedItems && columns.Count > 0)
            {
                var firstCol = columns.First().SubColumns;
                for (int i = 0; i < firstCol.Length; ++i)
                {
                    int localI = i;
                    firstCol[i] = columns.Max(col => col.SubColumns[localI]);
                }

                var colWidth = firstCol.Sum();
                foreach (var col in columns)
                {
                    // The first column already holds firstCol as its own array, so copying is
                    // skipped for it.
                    if (!ReferenceEquals(firstCol, col.SubColumns))
                        Array.Copy(firstCol, col.SubColumns, firstCol.Length);
                    col.Width = colWidth;
                }
                leftSpace.Width = constraints.Width - colWidth * columns.Count;
            }
            return leftSpace;
        }

        /// <summary>
        /// Values are copied into each column's existing array instead of sharing subColumns, so
        /// every target array needs at least subColumns.Length entries.
        /// </summary>
        protected static void UpdateAllColumnsEqualWidths(IEnumerable<ColumnInfo> columns, float newWidth, float[] subColumns)
        {
            foreach (var column in columns)
            {
                column.Width = newWidth;
                if (!ReferenceEquals(subColumns, column.SubColumns))
                    Array.Copy(subColumns, column.SubColumns, subColumns.Length);
            }
        }

        /// <summary>
        /// The DoLayout result holds the columns in left-to-right order, the unused space, and
        /// whether all rows fit.
        /// </summary>
        protected class TableLayoutInfo
        {
            public SizeF LeftSpace { get; set; }

            public List<ColumnInfo> Columns { get; set; }

            public bool IsFit { get; set; }
        }

        /// <summary>
        /// NumberOfRows counts consecutive rows, and SubColumns holds one width per cell index.
        /// </summary>
        protected class ColumnInfo
        {
            public int NumberOfRows { get; set; }

            public float Width { get; set; }

            public float Height { get; set; }

            public float[] SubColumns { get; set; }
        }
    }
}
