/*
 * Creates the layout for a sunburst plot view from a plug-in config option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public interface ISunburstPlotViewLayoutBuilder : IQueryInterface
	{
		ISunburstPlotViewLayout _buildPlotViewLayout(ISunburstPlotView plotView, IConfigPluginOption option);
	}
}
