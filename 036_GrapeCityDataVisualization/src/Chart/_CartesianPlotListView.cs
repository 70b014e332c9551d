/*
 * Routes a coordinate system's Cartesian render through its plot list, only on the plot list's own
 * z-level, clipping to the plot list rectangle when content can scroll.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianPlotListView :
        _PlotListView<ICartesianCoordinateSystemView>, ICartesianPlotListView
    {
        public _CartesianPlotListView(ICartesianCoordinateSystemView ownerView):
            base(ownerView)
        {
        }

        public void _renderCartesianSystem(IRender render, IRenderContext context)
        {
            if (this._zLevel == context._currentZLevel)
            {
                // When scrollable, drawing goes into a group clipped to the plot list's rectangle,
                // so content scrolled outside it is cut off; otherwise it draws directly.
                if (this._canScroll())
                {
                    IRectangle rect = this._getRectangle();
                    IRegion region = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rect.left, rect.top, rect.width, rect.height);
                    render.drawGroup("clip-inner-plotarea", region, null,
                         (IRender groupRender) => { this._ownerView._renderCartesianSystem(groupRender, context); });
                }
                else
                {
                    this._ownerView._renderCartesianSystem(render, context);
                }
            }
        }
    }
}
