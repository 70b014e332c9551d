/*
 * Holds one line of legend cells with an optional background colour. The row's size comes from its
 * cells: widths add up and height is the tallest cell. It reads each cell's cached MeasuredSize,
 * so the cells must be measured first. Arrange records only the row's rectangle and does not place
 * the cells; each cell draws at its own ArrangedBounds. Render fills the background first, then
 * renders the cells in order on top of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapLegendRow
    {
        private readonly IItemCollection<MapLegendCell> _cells;

        public MapLegendRow(IEnumerable<MapLegendCell> cells)
        {
            if (cells == null)
                throw new ArgumentNullException(nameof(cells));
            // Null is rejected before the sequence is copied into an item collection.
            _cells = cells.ToItemCollection();
        }

        public IItemCollection<MapLegendCell> Cells => _cells;

        /// <summary>
        /// Parsed with ToColor at render time; null or empty skips the fill.
        /// </summary>
        public string Backcolor { get; set; }

        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        public bool IsHidden { get; set; }

        public RectangleF ArrangedBounds { get; private set; }

        /// <summary>
        /// Recomputed on every read. Cells of 30 by 20 and 70 by 25 give 100 by 25, and a row with
        /// no cells gives 0 by 0.
        /// </summary>
        public SizeF MeasuredSize
        {
            get
            {
                var width = 0f;
                var height = 0f;
                foreach (var cell in Cells)
                {
                    width += cell.MeasuredSize.Width;
                    height = Math.Max(height, cell.MeasuredSize.Height);
                }
                return new SizeF(width, height);
            }
        }

        public void Arrange(ITextMetricsProvider tm, RectangleF rect)
        {
            ArrangedBounds = rect;
        }

        public void Render(IMapRenderDevice context)
        {
            // The background covers the row's arranged rectangle, not the union of the cell
            // bounds.
            if (!string.IsNullOrEmpty(Backcolor))
            {
                using (var backgroundBrush = context.Canvas.CreateSolidBrush(Backcolor.ToColor()))
                {
                    context.Canvas.FillRectangle(backgroundBrush, ArrangedBounds);
                }
            }
            // Cells paint after the fill, so their content appears over the background.
            foreach (var cell in Cells)
            {
                cell.Render(context);
            }
        }
    }
}
