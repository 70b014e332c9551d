/*
 * Coordinate system view that takes all behavior from the base class, adding only a plot list view
 * owned by itself.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _XyCoordinateSystemView : _BaseCoordinateSystemView<ILayoutView, ICoordinateSystemDefinition, IPlotListView>, IXyCoordinateSystemView
    {
        public _XyCoordinateSystemView(ILayoutView ownerView, ICoordinateSystemDefinition definition) : base(ownerView, definition)
        {
        }

        protected override IPlotListView _createPlotListView()
        {
            return new _PlotListView<ICoordinateSystemView>(this);
        }
    }
}
