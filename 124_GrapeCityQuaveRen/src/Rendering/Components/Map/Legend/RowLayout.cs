using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Legend
{
    /// <summary>
    /// Represents a layout for the Map legend items (<see cref="MapLegendItem"/>) arranged into the rows.
    /// </summary>
    /// <remarks>
    /// The cells inside a row are laid out horizontally and the rows are arranged vertically.
    /// </remarks>
    /// <example>
    /// The row is a group of cells and in this example
    /// the cells <c>{C1}, {C2}, {C3}</c> are laid out horizontally and the rows are laid out vertically
    /// <code>
    /// +-------+-------+-------+
    /// | Row 1 |  {C1} |  {C2} |
    /// +-------+-------+-------+
    /// | Row 2 |  {R3} |       |
    /// +-------+-------+-------+
    /// </code>
    /// </example>
    // should not be used by a report author explicitly
    internal sealed class RowLayout : IMapLegendLayout
    {
        private readonly IMapLegend _legend;
        private readonly IItemCollection<MapLegendRow> _rows;

        /// <summary>
        /// Initializes a new instance of the <see cref="RowLayout"/> class.
        /// </summary>
        /// <param name="legend">A Map legend.</param>
        /// <param name="rows">Rows arrange the legend cells laid out horizontally.</param>
        public RowLayout(IMapLegend legend, IItemCollection<MapLegendRow> rows)
        {
            _legend = legend;
            _rows = rows;
        }

        private IItemCollection<MapLegendRow> LegendRows => _rows;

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

            var childConstraints = new SizeF(float.MaxValue, float.MaxValue);
            var leftSpace = constraints;

            float[] minColWidth = null;

            // cells inside a row are laid out horizontally with their predefined column widths.
            foreach (var row in LegendRows)
            {
                if (minColWidth == null)
                {
                    // the first row is used to determine the column count
                    minColWidth = new float[row.Cells.Count];
                }

                foreach (var cell in row.Cells.Select((c, i) => new { Item = c, Index = i }))
                {
                    // measure each of cells to fit their content
                    var s = cell.Item.Measure(tm, canvas, childConstraints);
                    minColWidth[cell.Index] = Math.Max(minColWidth[cell.Index], s.Width);
                    // left space width is reduced by the width of the cell
                    leftSpace = leftSpaceF(leftSpace, s.Width, 0);
                }

                // Every cell of the row reduces the leftover width before this check, so measuring
                // stops after the row that overflows.
                if (leftSpace.Width < 0)
                    break; // no space left for the next row
            }

            return minColWidth;
        }

        #region IMapLegendLayout

        /// <see cref="IMapLegendLayout.Measure"/>
        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out bool isFit)
        {
            Func<SizeF, float, float, SizeF> leftSpaceF = (s, hs, vs) => new SizeF(s.Width - hs, s.Height - vs);

            var widths = Measure(tm, canvas, constraints);

            isFit = true;
            var leftSpace = constraints;
            var maxW = 0f;
            // The height starts from the first row even before the loop, so a first row that does
            // not fit still sets the height.
            var maxH = LegendRows.Count > 0 ? LegendRows.First().MeasuredSize.Height : 0f;
            foreach (var row in LegendRows)
            {
                // if EquallySpacedItems is set, Map Legend items are arranged with equal widths
                var w = row.Cells.Select((cell, i) => _legend.EquallySpacedItems ? widths[i] : cell.MeasuredSize.Width).Sum();
                var h = row.MeasuredSize.Height;
                leftSpace = leftSpaceF(leftSpace, w, 0);
                if (leftSpace.Width < 0)
                {
                    isFit = false;
                    break;
                }

                maxW += w;
                maxH = Math.Max(maxH, h);
            }

            // When the rows overflow, the full constraint width is reported instead of the summed
            // width.
            return new SizeF(isFit ? maxW : constraints.Width, Math.Min(maxH, constraints.Height));
        }

        /// <see cref="IMapLegendLayout.Arrange(ITextMetricsProvider,IDrawingCanvas,RectangleF,out bool)"/>
        public void Arrange(ITextMetricsProvider tm, IDrawingCanvas canvas, RectangleF bounds, out bool isFitted)
        {
            var left = bounds.X;
            var top = bounds.Y;
            var width = bounds.Width;
            var height = bounds.Height;

            var colWidths = Measure(tm, canvas, new SizeF(width, height));
            isFitted = true;
            // Equal spacing replaces only the width of a cell; the height always comes from its
            // own measurement.
            Func<MapLegendCell, int, SizeF> adjustSize = (item, index) => !_legend.EquallySpacedItems ? item.MeasuredSize : new SizeF(colWidths[index], item.MeasuredSize.Height);
            var isRowHidden = false;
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
                foreach (var cell in row.Cells.Select((c, i) => new {Item = c, Index = i}))
                {
                    var s = adjustSize(cell.Item, cell.Index);
                    var cellBounds = new RectangleF(l, t, s.Width, h);
                    cell.Item.Arrange(tm, cellBounds);
                    l += cellBounds.Width;
                    w += cellBounds.Width;
                }

                // Rows are placed side by side, so the first row wider than the remaining width is
                // hidden, and so is every row after it.
                row.IsHidden = isRowHidden = w > width;
                if (isRowHidden)
                {
                    isFitted = false;
                    continue;
                }
                var rowBounds = new RectangleF(left, top, w, h);
                row.Arrange(tm, rowBounds);

                // The next row starts where this one ended horizontally; top never changes, so all
                // rows share one line.
                left += w;
                width -= w;
            }
        }

        #endregion
    }
}
