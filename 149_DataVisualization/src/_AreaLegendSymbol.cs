/*
 * Draws a legend marker as a filled square whose side is the smaller of the rectangle's width and
 * height, centred horizontally and top-aligned.
 */
using System;
using System.Linq;
using System.Drawing;
using DataVisualization.options;


namespace DataVisualization
{
    internal class _AreaLegendSymbol : models._LegendSymbol
    {
        public override void render(IRender render, RectangleF rectangle, object style = null)
        {
            var ___radius = Math.Min(rectangle.Width, rectangle.Height);

            render.beginTransform();
            Utils._applyStyle(render, core.Utils.merge(new _DataPointStyleOption { fill = this.color, strokeWidth = 0 }, this._style));

            // The left edge is the horizontal centre minus half the side: a 40×10 rectangle at
            // left 0 gives x = 20 − 5 = 15.
            render.drawRect(rectangle.Right/2 + rectangle.Left/2 - ___radius/2, rectangle.Top, ___radius, ___radius);
            render.restoreTransform();
        }
    }
}
