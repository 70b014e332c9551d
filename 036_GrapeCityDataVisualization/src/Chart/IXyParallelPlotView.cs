/*
 * Parallel plot view that finds the line axis view for a category value.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IXyParallelPlotView : IParallelPlotView
    {
        ILineParallelAxisView _getAxisView(IParallelCategoryValueModel categoryValue);
    }
}
