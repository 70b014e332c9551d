/*
 * Plot view that returns its waterfall plot definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IWaterfallPlotView : IPlotView
    {
        IWaterfallPlotDefinition _getWaterfallPlotDefinition();
    }
}
