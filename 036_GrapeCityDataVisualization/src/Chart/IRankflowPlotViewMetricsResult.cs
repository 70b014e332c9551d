/*
 * Extends a rectangle metrics result with the largest node, head rank, left rank, right rank,
 * category title and flow title sizes, plus the title size, all read-only.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRankflowPlotViewMetricsResult : IRectangleViewMetricsResult
    {
        ISize _maxNodeSize { get; }

        ISize _maxHeadRankSize { get; }

        ISize _maxLeftRankSize { get; }

        ISize _maxRightRankSize { get; }

        ISize _maxCategoryTitleSize { get; }

        ISize _maxFlowTitleSize { get; }

        ISize _titleSize { get; }
    }
}
