/*
 * Draws the legend swatch for a high-low-open-close series. It draws one horizontal line through
 * the vertical middle of the given rectangle, stroked at width 1 in the series colour, or in the
 * symbol's own colour when the series colour is null or empty, with the symbol's style merged over
 * that default.
 */
using System.Drawing;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;

namespace DataVisualization.Financial
{
    internal class _HlocLegendSymbol : _LegendSymbol
    {
        public override void render(IRender render, RectangleF rectangle, object style = null)
        {
            string stroke = this._seriesColor();
            if (string.IsNullOrEmpty(stroke))
                stroke = this.color;
            render.beginTransform();
            DataVisualization.Utils._applyStyle(render,DataVisualization.core.Utils.merge(new _DataPointStyleOption() { stroke = stroke,  strokeWidth = 1},this._style));
            render.drawLine(rectangle.Left, rectangle.Top + rectangle.Height / 2, rectangle.Right,
                rectangle.Top + rectangle.Height / 2);
            render.restoreTransform();
        }
    }
}
