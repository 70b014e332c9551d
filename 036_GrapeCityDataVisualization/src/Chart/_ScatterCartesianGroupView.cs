/*
 * Group view for a scatter plot whose series factory turns each series data model it is given into
 * a scatter series view owned by this group.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ScatterCartesianGroupView : _BaseCartesianGroupView<ICartesianPlotView, IScatterCartesianSeriesView>
    {
        public _ScatterCartesianGroupView(IScatterCartesianPlotView ownerView, ICartesianGroupDataModel dataModel)
            : base(ownerView, dataModel)
        {
        }

        protected override IScatterCartesianSeriesView _createCartesianSeriesView(ICartesianSeriesDataModel data, int index)
        {
            return new _ScatterCartesianSeriesView(this, data);
        }
    }
}
