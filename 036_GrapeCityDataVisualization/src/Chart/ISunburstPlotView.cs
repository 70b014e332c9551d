/*
 * A hierarchical sunburst plot view. It gives its root point view and point visibility policy, and
 * visits its visual point views with a callback, optionally in reverse order.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISunburstPlotView : IHierarchicalPlotView, IIdentityView
  {
    ISunburstPointView _getRootSunburstPointView();

    IPointVisibilityPolicy _getPointVisibilityPolicy();

    void _traverseVisualPointView<TContext>(ITraverseViewCallBack<ISunburstPointView, TContext> callback, bool reverse, TContext context)
        where TContext : ITraverseContext;
  }
}
