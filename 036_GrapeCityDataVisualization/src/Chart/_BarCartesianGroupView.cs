/*
 * Supplies the group view for bar series in a Cartesian plot: the shared base group view does the
 * group work and calls _createCartesianSeriesView here once per series data model to get each
 * series view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /**
     * @hidden
     */
    public class _BarCartesianGroupView : _BaseCartesianGroupView<ICartesianPlotView, IBarCartesianSeriesView>
    {
        /**
         * @hidden
         */
        public _BarCartesianGroupView(ICartesianPlotView ownerView, ICartesianGroupDataModel dataModel) : base(ownerView, dataModel)
        {
        }
        /**
         * @hidden
         */
        protected override IBarCartesianSeriesView _createCartesianSeriesView(ICartesianSeriesDataModel data, int index)
        {
            // The index argument is not used; each series view is built from only this group and
            // its data model.
            return new _BarCartesianSeriesView(this, data);
        }
    }
}
