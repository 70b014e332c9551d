/*
 * Draws a box legend symbol: a square whose side is the smaller of the rectangle's width and
 * height, centred horizontally and aligned to the top. It is drawn with a 1.0 stroke width that is
 * set before the built legend style is applied.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    #region _BoxLegendSymbolView

    public class _BoxLegendSymbolView : _LegendSymbolView
    {
        public _BoxLegendSymbolView(ILegendSymbolColorBuilder colorBuilder = null, ILegendSymbolStyleBuilder styleBuilder = null)
            : base(colorBuilder, styleBuilder)
        {
        }

        public override void render(IRender render, IRectangle rectangle, IRenderContext context)
        {
            double symbolWidth = rectangle.width < rectangle.height ? rectangle.width : rectangle.height;

            render.beginTransform();
            // The default width is set first, so any stroke width that the style applies takes
            // precedence.
            render.strokeWidth = 1.0;
            _StyleUtility._applyStyle(render, this._styleBuilder._buildLegendSymbolStyle(this, context, false));
            render.drawRect((rectangle.right + rectangle.left) / 2 - symbolWidth / 2, rectangle.top, symbolWidth, symbolWidth);
            render.restoreTransform();
        }
    }

    #endregion
}
