/*
 * Creates the point views of a candlestick series. Each point data model is cast to a stock-value
 * model and wrapped in a candlestick point view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CandlestickSeriesView : _BaseCartesianSeriesView<ICartesianGroupView, ICandlestickPointView>
    {
        public _CandlestickSeriesView(ICartesianGroupView ownerView, ICartesianSeriesDataModel dataModel) : base(ownerView, dataModel)
        { }

        protected override ICandlestickPointView _createCartesianPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            // The `as` cast gives null when the data is not a stock-value model. The index is how
            // many point views the series holds at the moment of the call.
            return new _CandlestickPointView(seriesView, data as IStockValuePointDataModel, seriesView._getCartesianPointViews().Count, null);
        }
    }
}
