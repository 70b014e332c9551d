/*
 * One flow in a rankflow plot. It reports an integer rank and returns its head rank, title, left
 * rank and right rank label views. It visits its node views through a callback, with a context
 * whose type the caller chooses.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRankflowFlowView : ILineParalleSeriesView
    {
        int _getRankValue();
        IRankflowLabelView _getFlowHeadRankView();

        IRankflowLabelView _getFlowTitleView();

        IRankflowLabelView _getFlowLeftRankView();

        IRankflowLabelView _getFlowRightRankView();

        void _traverseNodeView<TContext>(ITraverseViewCallBack<IRankflowNodeView, TContext> callback, TContext context)
            where TContext : ITraverseContext;
    }
}
