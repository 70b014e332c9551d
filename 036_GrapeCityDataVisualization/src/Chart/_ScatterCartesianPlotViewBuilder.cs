/*
 * Plot view factory for scatter charts: it builds a scatter plot view only when the definition is
 * a scatter definition and the data is cartesian plot data, and returns null otherwise.
 */
namespace GrapeCity.DataVisualization.Chart
{
    internal class _ScatterCartesianPlotViewBuilder : IPlotViewBuilder
    {
        public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition definition, IPlotDataModel plotData)
        {
            if (definition is IScatterCartesianPlotDefinition && plotData is ICartesianPlotDataModel)
                return new _ScatterCartesianPlotView<IPlotListLayoutView>(layoutView, definition as IScatterCartesianPlotDefinition, plotData as ICartesianPlotDataModel);

            return null;
        }
    }
}
