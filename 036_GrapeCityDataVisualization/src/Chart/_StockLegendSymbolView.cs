/*
 * Draws the legend symbol for a stock series as one horizontal line through the middle of the
 * legend rectangle, merging the related series' style into the data point style first.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _StockLegendSymbolView : _LegendSymbolView {
        public _StockLegendSymbolView(): base(_DefaultLegendSymbolColorBuilder._defaultLegendSymbolColorBuilder(), _StockLegendSymbolStyleBuilder._stockLegendSymbolStyleBuilder()) {
        }
        protected override void _applyOther() {
            GrapeCity.DataVisualization.Options.ISeriesStyleOption seriesStyle = _LegendUtility._getRelativedSeriesViewStyle(this);
            if(seriesStyle != null) {
                _DataPointStyleOptionExtension._mergeDataPointStyleOption(this._getDataPointStyleOption(), seriesStyle);
            }
        }
        public override void render(IRender render, IRectangle rectangle, IRenderContext context) {
            render.beginTransform();
            IStyle style = this._styleBuilder._buildLegendSymbolStyle(this, context, false);
            render.strokeWidth = 1;
            _StyleUtility._applyStyle(render, style);
            // For a rectangle with top 10 and height 8, the line runs from left to right at y =
            // 14.
            render.drawLine(rectangle.left, rectangle.top + rectangle.height / 2, rectangle.right, rectangle.top + rectangle.height / 2, null, null);
            render.restoreTransform();
        }
    }
}
