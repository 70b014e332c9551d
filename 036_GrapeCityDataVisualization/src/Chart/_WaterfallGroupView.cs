/*
 * A bar Cartesian group view whose one change is that every series data model it receives becomes
 * a _WaterfallSeriesView owned by this group.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _WaterfallGroupView : _BarCartesianGroupView
    {
        public _WaterfallGroupView(ICartesianPlotView ownerView, ICartesianGroupDataModel dataModel) : base(ownerView, dataModel)
        {

        }

        protected override IBarCartesianSeriesView _createCartesianSeriesView(ICartesianSeriesDataModel data, int index)
        {
            return new _WaterfallSeriesView(this, data);
        }
    }
}
