/*
 * Candlestick plot view built on the shared stock plot view. Its one override is the group
 * factory, which wraps each group data model in a candlestick group view owned by this plot.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CandlestickPlotView<TOwnerView> : _BaseStockPlotView<TOwnerView>, ICandlestickPlotView where TOwnerView : IPlotListLayoutView
    {
        public _CandlestickPlotView(TOwnerView layoutView, ICandlestickPlotDefinition definition, ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
        }

        protected override ICartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index)
        {
            return new _CandlestickGroupView(this, data);
        }
    }
}
