/*
 * A sunburst point that is both a hierarchical point view and a donut view. Its traversal, clone
 * and layout members are declared with new, so they replace same-named base members with forms
 * that use ISunburstPointView for callbacks and return types. The layout member positions the
 * point by center, radius, inner radius, start angle and sweep.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISunburstPointView : IHierarchicalPointView,IDonutView
    {
        ISunburstPointView _getParentPointView();

        new void _traversePointView<TContext>(ITraverseViewCallBack<ISunburstPointView, TContext> callback, TContext context) where TContext : ITraverseContext;

        new void _deepLastTraversePointView<TContext>(ITraverseViewCallBack<ISunburstPointView, TContext> callback, TContext context);

        new ISunburstPointView _clone();

        new void layout(IPoint center, double radius, double innerRadius, double startAngle, double sweep);
    }
}
