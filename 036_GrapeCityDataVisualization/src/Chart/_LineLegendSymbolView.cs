/*
 * Draws a line legend symbol: a horizontal stroke across the vertical middle of the rectangle,
 * optionally followed by the base class's symbol. For series legends, the related series style is
 * first merged into the symbol's data point style. A gradient stroke is drawn as a filled bar
 * instead of a line.
 */
using GrapeCity.DataVisualization.TypeScript;

using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    #region _LineLegendSymbol

    public class _LineLegendSymbolView : _LegendSymbolView
    {
        private readonly bool _showSymbol_;

        public _LineLegendSymbolView(bool showSymbol = false, ILegendSymbolColorBuilder colorBuilder = null, ILegendSymbolStyleBuilder styleBuilder = null)
            : base(colorBuilder, styleBuilder)
        {
            this._showSymbol_ = showSymbol;
        }

        public override bool _showSymbol()
        {
            return this._showSymbol_;
        }

        protected override void _applyOther()
        {
            // Only series legends look up a related series style; other legend types keep their
            // own data point style, and a missing series style is skipped.
            if (_LegendUtility._isType(this._legendItemView()._data._legend, LegendType.Series))
            {
                ISeriesStyleOption seriesStyleOption = _LegendUtility._getRelativedSeriesViewStyle(this);
                if (seriesStyleOption != null)
                {
                    _DataPointStyleOptionExtension._mergeDataPointStyleOption(this._getDataPointStyleOption(), seriesStyleOption);
                }

            }
        }

        public override void render(IRender render, IRectangle rectangle, IRenderContext context)
        {
            IStyle style = this._styleBuilder._buildLegendSymbolStyle(this, context, false);

            render.beginTransform();
            render.strokeWidth = 1.0;
            _StyleUtility._applyStyle(render, style);

            // This is the stroke the style has just applied, which decides between the bar path
            // and a plain line.
            IColor color = render.stroke;
            if (color is _LinearGradientColor || color is _RadialGradientColor)
            {
                this._draw(render, rectangle.left, rectangle.top + rectangle.height / 2, rectangle.width);
            }
            else
            {
                render.drawLine(rectangle.left, rectangle.top + rectangle.height / 2, rectangle.right, rectangle.top + rectangle.height / 2);
            }

            render.restoreTransform();

            // The symbol is drawn after the line's transform is restored, so it is painted over
            // the line with its own styling.
            if (this._showSymbol())
            {
                base.render(render, rectangle, context);
            }
        }

        /// <summary>
        /// Fills a bar as thick as the current stroke width, centred on y and painted with the
        /// stroke colour at stroke width 0; a width of 2 at y = 10 covers y = 9 to 11. Nothing is
        /// drawn when the stroke width is null or not positive.
        /// </summary>
        private void _draw(IRender render, double x, double y, double width)
        {
            double? strokeWidth = render.strokeWidth;
            if (strokeWidth != null && strokeWidth > 0)
            {
                render.beginTransform();
                render.fill = render.stroke;
                render.strokeWidth = 0;
                render.drawRect(x, y - strokeWidth.Value / 2, width, strokeWidth.Value);
                render.restoreTransform();
            }
        }
    }

    #endregion
}
