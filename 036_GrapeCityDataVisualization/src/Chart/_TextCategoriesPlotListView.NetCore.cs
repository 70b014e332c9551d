/*
 * When scrolling is possible, renders the owner coordinate system's cartesian background inside a
 * group bounded by a region built from this plot list's rectangle. Otherwise the owner renders it
 * directly.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _TextCategoriesPlotListView : _PlotListView<ITextCategoriesCoordinateSystemView>, ITextCategoriesPlotListView
    {
        public _TextCategoriesPlotListView(ITextCategoriesCoordinateSystemView ownerView) : base(ownerView)
        {
        }

        public void _renderCartesianSystem(IRender render, IRenderContext context)
        {
            if (!_canScroll())
            {
                _ownerView._renderCartesianSystem(render, context);
                return;
            }
            var rect = _getRectangle();

            var region = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rect.left, rect.top, rect.width, rect.height);

            // The owner is handed the group's own render, so its drawing lands inside that group
            // and region, not on the outer render.
            render.drawGroup("", region, null, _render => _ownerView._renderCartesianSystem(_render, context));
        }
    }
}
