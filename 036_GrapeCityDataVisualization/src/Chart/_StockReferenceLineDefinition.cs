/*
 * Defines a reference line for stock plots whose overlay view is built only when the plot view is
 * a stock plot view, with construction left to the base definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _StockReferenceLineDefinition : _ReferenceLineDefinition
    {
        public _StockReferenceLineDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IReferenceLineOverlayOption option) : base(plotDefinition, option)
        {
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            // A plot view that is not a stock view gets null, so no reference line is drawn on it.
            if (plotView is IStockPlotView)
            {
                return new _StockReferenceLineOverlayView(plotView as IStockPlotView, this);
            }
            return null;
        }
    }
}
