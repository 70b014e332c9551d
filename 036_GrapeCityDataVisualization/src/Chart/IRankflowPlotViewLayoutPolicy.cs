/*
 * Lays out a whole rankflow plot view into a rectangle, given the render and the render context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRankflowPlotViewLayoutPolicy
    {
        void _layoutRankflowPlotView(IRender render, IRectangle rectangle, IRenderContext context,
            IRankflowPlotView rankflowPlotView);
    }
}
