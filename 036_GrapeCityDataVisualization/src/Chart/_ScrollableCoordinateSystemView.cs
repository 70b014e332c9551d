/*
 * Abstract base that only forwards its constructor. TOwnerView is limited to ILayoutView, and the
 * base class is always given ILayoutView.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _ScrollableCoordinateSystemView<TOwnerView, TDefinition, TPlotListView> : _BaseCoordinateSystemView<ILayoutView, TDefinition, TPlotListView> where TOwnerView : ILayoutView where TDefinition : ICoordinateSystemDefinition where TPlotListView : IPlotListView
    {
        public _ScrollableCoordinateSystemView(TOwnerView ownerView, TDefinition coordinateSystemDefinition)
            : base(ownerView, coordinateSystemDefinition)
        { 
        }
    }
}
