/*
 * Plot view factory for text charts, returning a text plot view only for a text definition paired
 * with cartesian plot data, and null otherwise.
 */
namespace GrapeCity.DataVisualization.Chart
{
    internal class _TextCartesianPlotViewBuilder : IPlotViewBuilder
    {
        public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition definition, IPlotDataModel plotData)
        {
            if (definition is ITextCartesianPlotDefinition && plotData is ICartesianPlotDataModel)
                return new _TextCartesianPlotView<IPlotListLayoutView>(layoutView, definition as ITextCartesianPlotDefinition, plotData as ICartesianPlotDataModel);

            return null;
        }
    }
}
