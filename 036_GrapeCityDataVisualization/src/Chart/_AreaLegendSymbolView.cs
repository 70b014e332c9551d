/*
 * Draws the legend symbol for area series. When the flag passed at construction is set, the base
 * class draws the symbol. Otherwise it draws a square stroked and filled with the built legend
 * style. The square's side is the smaller of the rectangle's width and height, and the square is
 * centred horizontally and aligned to the rectangle's top.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    #region _AreaLegendSymbol

    public class _AreaLegendSymbolView : _LegendSymbolView
    {
        private readonly bool _showSymbol_;

        public _AreaLegendSymbolView(bool showSymbol = false, ILegendSymbolColorBuilder colorBuilder = null, ILegendSymbolStyleBuilder styleBuilder = null)
            : base(colorBuilder, styleBuilder)
        {
            this._showSymbol_ = showSymbol;
        }

        public override bool _showSymbol()
        {
            return this._showSymbol_;
        }

        public override void render(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The square's side; a rectangle from left 0 to right 20 with height 12 gives a side
            // of 12, and the square starts at x = 10 - 6 = 4.
            double symbolWidth = rectangle.width < rectangle.height ? rectangle.width : rectangle.height;

            if (this._showSymbol())
            {
                base.render(render, rectangle, context);
            }
            else
            {
                IStyle style = this._styleBuilder._buildLegendSymbolStyle(this, context, false);

                // The begin/restore transform pair surrounds the stroke width and style changes,
                // keeping them to this drawing only.
                render.beginTransform();
                render.strokeWidth = 1.0;
                _StyleUtility._applyStyle(render, style);
                render.drawRect((rectangle.right + rectangle.left) / 2 - symbolWidth / 2, rectangle.top, symbolWidth, symbolWidth);
                render.restoreTransform();
            }
        }
    }

    #endregion
}
