/*
 * Creates the line parallel plot view only when a layout view exists, the option type is
 * "parallel", and both the definition and data model are parallel kinds. Any other combination
 * yields null.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineXyParallelPlotViewBuilder : IPlotViewBuilder
    {
        public IPlotView? _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
        {
            if (layoutView != null)
            {
                if (plotDefinition._plotOption.type == "parallel")
                {
                    // Checking the types first means the as casts below never produce null.
                    if (plotDefinition is IParallelPlotDefinition && plotData is IParallelPlotDataModel)
                    {
                        var parallelPlotDefinition = plotDefinition as IParallelPlotDefinition;
                        var parallelPlotData = plotData as IParallelPlotDataModel;
                        return new _LineXyParallelPlotView<IPlotListLayoutView>(layoutView, parallelPlotDefinition, parallelPlotData);
                    }
                }
            }
            return null;
        }
    }
}
