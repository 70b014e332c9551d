/*
 * Builds a line Cartesian plot view only when the definition is an ILineCartesianPlotDefinition
 * and the data is an ICartesianPlotDataModel. Any other combination returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
	internal class _LineCartesianPlotViewBuilder : IPlotViewBuilder
	{
		public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
		{
			if (plotDefinition is ILineCartesianPlotDefinition && plotData is ICartesianPlotDataModel)
			{
				return new _LineCartesianPlotView<IPlotListLayoutView>(layoutView, plotDefinition as ILineCartesianPlotDefinition, plotData as ICartesianPlotDataModel);
			}
			return null;
		}
	}
}
