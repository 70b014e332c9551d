/*
 * Each series data model handed to this group's factory override becomes a candlestick series view
 * owned by this group.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CandlestickGroupView : _BaseCartesianGroupView<ICartesianPlotView, ICartesianSeriesView>
    {
        public _CandlestickGroupView(ICartesianPlotView ownerView, ICartesianGroupDataModel dataModel) : base(ownerView, dataModel)
        {
        }
        protected override ICartesianSeriesView _createCartesianSeriesView(ICartesianSeriesDataModel data, int index)
        {
            // The index argument is ignored; only the data model and this group are passed on.
            return new _CandlestickSeriesView(this, data);
        }
    }
}
