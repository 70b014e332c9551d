/*
 * A candlestick plot view is built only for a candlestick plot definition; any other definition
 * returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CandlestickPlotViewBuilder : IPlotViewBuilder
    {
        public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
        {
            if (plotDefinition is ICandlestickPlotDefinition definition)
            {
                // The data is cast with as, so a non-cartesian data model reaches the view as
                // null.
                return new _CandlestickPlotView<IPlotListLayoutView>(layoutView, definition, plotData as ICartesianPlotDataModel);
            }
            return null;
        }
    }
}
