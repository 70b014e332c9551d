/*
 * Creates the series view for high-low-open-close charts by turning each cartesian point data
 * model into an HLOC point view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _HlocSeriesView : _BaseCartesianSeriesView<ICartesianGroupView, IHlocPointView>
    {
        public _HlocSeriesView(ICartesianGroupView ownerView, ICartesianSeriesDataModel dataModel) : base(ownerView, dataModel)
        {
        }

        protected override IHlocPointView _createCartesianPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            // The index passed is the current count of point views, so each new point takes the
            // next position; data that is not a stock value model reaches the point view as null.
            return new _HlocPointView(seriesView, data as IStockValuePointDataModel, seriesView._getCartesianPointViews().Count, null);
        }
    }
}
