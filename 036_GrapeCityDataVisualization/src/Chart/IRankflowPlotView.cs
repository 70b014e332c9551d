/*
 * A rankflow plot view. Measuring it returns a metrics result with the largest sizes of its parts.
 * It visits its flow views and its category title views through callbacks and returns its own
 * title view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRankflowPlotView : IXyParallelPlotView
    {
        IRankflowPlotViewMetricsResult _measure(IRender render, ISize suggestedSize);

        // 'TraverseType.Post' for all these methods.
        void _traverseRankflowFlowView<TContext>(ITraverseViewCallBack<IRankflowFlowView, TContext> callback, TContext context)
            where TContext : ITraverseContext;

        void _traverseRankflowCategoryTitleView<TContext>(ITraverseViewCallBack<IRankflowLabelView, TContext> callback, TContext context)
            where TContext : ITraverseContext;

        IRankflowLabelView _getRankflowTitleView();
    }
}
