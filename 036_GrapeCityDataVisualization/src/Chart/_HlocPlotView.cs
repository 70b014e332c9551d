/*
 * HLOC plot view built on the stock plot base. It adds only the group view factory, so each group
 * data model becomes an _HlocGroupView owned by this plot, and the index is not used.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HlocPlotView<TOwnerView> : _BaseStockPlotView<TOwnerView>, IHlocPlotView where TOwnerView : IPlotListLayoutView
    {
        public _HlocPlotView(TOwnerView layoutView, IHlocPlotDefinition definition, ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData)
        {

        }

        protected override ICartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index)
        {
            return new _HlocGroupView(this, data);
        }
    }
}
