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
    /// Represents a layout for the Map legend items (MapLegendItem) arranged into columns.
    /// </summary>
    /// <remarks>
    /// The cells inside a row are laid out horizontally and the rows are arranged vertically.
    /// </remarks>
    /// <example>
    /// The row is a group of cells. In this example,
    /// the cells <c>{C1}, {C2}, {C3}</c> with predefined <c>Width</c> and <c>Height</c> are laid out horizontally
    /// and the rows are laid out vertically one under another.
    /// <code>
    /// +-------+-------+-------+
    /// | Row 1 |  {C1} |  {C2} |
    /// +-------+-------+-------+
    /// | Row 2 |  {R3} |       |
    /// +-------+-------+-------+
    /// </code>
    /// </example>
    // should not be used by a report author explicitly
    internal sealed class ColumnLayout : IMapLegendLayout
    {
        private readonly IMapLegend _legend;
        private readonly IItemCollection<MapLegendRow> _rows;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnLayout"/> class.
        /// </summary>
        /// <param name="legend">A Map legend.</param>
        /// <param name="rows">Rows arrange the legend cells laid out horizontally.</param>
        public ColumnLayout(IMapLegend legend, IItemCollection<MapLegendRow> rows)
        {
            _legend = legend;
            _rows = rows;
        }

        private IEnumerable<MapLegendRow> LegendRows => _rows;

        /// <summary>
        /// The method computes minimum column widths according to the Map Legend rows and the passed constraints.
        /// </summary>
        /// <param name="tm">The TextMetricsProvider</param>
        /// <param name="canvas">The DrawingCanvas</param>
        /// <param name="constraints">The area available to the Map Legend </param>
        /// <returns>The minimum column widths</returns>
        /// <remarks>
        /// The method also updates sizes of Map Legend items to fit into the available bounds.
        /// </remarks>
        private float[] Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
        {
            Func<SizeF, float, float, SizeF> leftSpaceF = (s, hs, vs) => new SizeF(s.Width - hs, s.Height - vs);

            // Cells are measured unconstrained; fitting into the bounds is decided per row
            // afterwards.
            var childConstraints = new SizeF(float.MaxValue, float.MaxValue);
            var leftSpace = constraints;

            float[] minColWidth = null;

            // cells inside a row are laid out horizontally with their predefined column widths.
            // subsequent rows are arranged vertically and the max cell width is computed for each column.
            foreach (var row in LegendRows)
            {
                // The column count comes from the first row. A later row with more cells would
                // index past this array.
                if (minColWidth == null)
                {
                    // the first row is used to determine the column count
                    minColWidth = new float[row.Cells.Count];
                }

                var maxH = 0f;
                foreach (var cell in row.Cells.Select((c, i) => new {Item = c, Index = i}))
                {
                    // measure each of cells to fit their content
                    var s = cell.Item.Measure(tm, canvas, childConstraints);
                    minColWidth[cell.Index] = Math.Max(minColWidth[cell.Index], s.Width);
                    maxH = Math.Max(maxH, s.Height);
                }

                leftSpace = leftSpaceF(leftSpace, 0, maxH);
                // Measuring stops after the first row that overflows the height, so later rows
                // keep their earlier MeasuredSize.
                if (leftSpace.Height < 0)
                    break; // no space left for the next row
            }

            return minColWidth;
        }

        #region IMapLegendLayout

        /// <see cref="IMapLegendLayout.Measure"/>
        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out bool isFit)
        {
            Func<SizeF, float, float, SizeF> leftSpaceF = (s, hs, vs) => new SizeF(s.Width - hs, s.Height - vs);

            var colWidths = Measure(tm, canvas, constraints);

            isFit = true;
            var leftSpace = constraints;
            // With no rows the width array stays null, and the measured width becomes zero.
            var maxW = colWidths?.Sum() ?? 0f;
            var maxH = 0f;
            foreach (var height in LegendRows.Select(item => item.MeasuredSize.Height))
            {
                leftSpace = leftSpaceF(leftSpace, 0, height);
                if (leftSpace.Height < 0)
                {
                    isFit = false;
                    break;
                }

                maxH += height;
            }

            // When the rows overflow, the full constraint height is reported instead of the summed
            // height.
            return new SizeF(Math.Min(maxW, constraints.Width), isFit ? maxH : constraints.Height);
        }

        /// <see cref="IMapLegendLayout.Arrange(ITextMetricsProvider,IDrawingCanvas,RectangleF,out bool)"/>
        public void Arrange(ITextMetricsProvider tm, IDrawingCanvas canvas, RectangleF bounds, out bool isFitted)
        {
            Func<int, string> interlacedBgColor = i => !_legend.InterlacedRows || (i % 2) != 1 ? null : _legend.InterlacedRowsColor;

            var left = bounds.X;
            var top = bounds.Y;
            var width = bounds.Width;
            var height = bounds.Height;

            // Cells are measured again here, because Arrange depends on the MeasuredSize values
            // that this call refreshes.
            var colWidths = Measure(tm, canvas, new SizeF(width, height));
            isFitted = true;
            var isRowHidden = false;
            // The counter is incremented before use, so the first row gets index 2 and shading
            // starts on the second row.
            var rowId = 1;
            foreach (var row in LegendRows)
            {
                row.IsHidden = isRowHidden;
                if (isRowHidden)
                    continue;

                var rowMeasuredSize = row.MeasuredSize;
                var l = left;
                var t = top;
                var w = 0f;
                var h = rowMeasuredSize.Height;
                var colWidthLeft = width;
                foreach (var cell in row.Cells.Select((c, i) => new {Item = c, Index = i}))
                {
                    // Each cell's width is clipped to the width remaining in the row, so the cells
                    // never extend past the bounds.
                    var colW = Math.Min(colWidths[cell.Index], colWidthLeft);
                    var colH = h;
                    var cellBounds = new RectangleF(l, t, colW, colH);
                    cell.Item.Arrange(tm, cellBounds);
                    l += colW;
                    w += colW;
                    colWidthLeft -= colW;
                }

                // A row taller than the remaining height is hidden, and so is every row after it.
                // Its cells have already been arranged at that point.
                row.IsHidden = isRowHidden = h > height;
                if (isRowHidden)
                {
                    isFitted = false;
                    continue;
                }
                var rowBounds = new RectangleF(left, top, w, h);
                row.Arrange(tm, rowBounds);
                row.Backcolor = interlacedBgColor(++rowId);

                top += h;
                height -= h;
            }
        }

        #endregion
    }
}
