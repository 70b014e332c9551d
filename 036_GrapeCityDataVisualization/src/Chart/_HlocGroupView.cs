/*
 * Group view for HLOC plots. It creates an _HlocSeriesView for every series data model passed to
 * it and does not use the given index.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _HlocGroupView : _BaseCartesianGroupView<ICartesianPlotView, ICartesianSeriesView>
    {
        public _HlocGroupView(ICartesianPlotView ownerView, ICartesianGroupDataModel dataModel) : base(ownerView, dataModel)
        { }

        protected override ICartesianSeriesView _createCartesianSeriesView(ICartesianSeriesDataModel data, int index)
        {
            return new _HlocSeriesView(this, data);
        }
    }
}
