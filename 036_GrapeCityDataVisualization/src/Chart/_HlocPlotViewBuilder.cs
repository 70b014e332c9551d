/*
 * Builds an HLOC plot view only for an IHlocPlotDefinition and returns null otherwise. Plot data
 * that is not a cartesian model is passed on as null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _HlocPlotViewBuilder : IPlotViewBuilder
    {
        public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
        {
            if (plotDefinition is IHlocPlotDefinition)
                return new _HlocPlotView<IPlotListLayoutView>(layoutView, plotDefinition as IHlocPlotDefinition, plotData as ICartesianPlotDataModel);
            return null;
        }
    }
}
