/*
 * Draws the legend entry for a line plot: a one-unit-wide horizontal stroke through the middle of
 * the legend rectangle in the series color, followed by the base symbol when symbols are enabled.
 */
using DataVisualization.models;
using DataVisualization.options;
using System.Drawing;
using DataVisualization.core;

namespace DataVisualization
{
    internal class _LineLegendSymbol : _LegendSymbol
    {
        private bool ___symbols;
        public _LineLegendSymbol(bool symbols)
        {
            ___symbols = symbols;
        }

        public override bool _showSymbol()
        {
            return ___symbols;
        }

        public void Render(IRender render, RectangleF rectangle)
        {
            this.render(render, rectangle);
        }

        public override void render(IRender render, RectangleF rectangle, object style = null)
        {
            // The series color takes precedence; the symbol's own color is used only when no
            // series color is set.
            string stroke = _seriesColor() != null ? _seriesColor() : color;
            // The transform bracket keeps the stroke style applied below from affecting whatever
            // the renderer draws afterwards.
            render.beginTransform();
            Utils._applyStyle(render, DataVisualization.core.Utils.merge(new _DataPointStyleOption()
            {
                stroke = stroke,
                strokeWidth = 1,
            }, _style));
            // The line spans the full width at half height; for a rectangle with Top 10 and Height
            // 20 it is drawn at y = 20.
            render.drawLine(rectangle.Left, rectangle.Top + rectangle.Height / 2,
                    rectangle.Right, rectangle.Top + rectangle.Height / 2);
            render.restoreTransform();
            // The base symbol is drawn after the transform is restored, so it starts from the
            // renderer state in place before this method.
            if (_showSymbol())
                base.render(render, rectangle, null);
        }
    }
}
