/*
 * Builds a single plot area option for a chart, combining its background fill, border, padding,
 * axes, per-plot legends and the chart-wide legend.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	internal static class PlotAreaConverter
	{
		public static List<IPlotAreaOption> GetPlotAreaOptions(IChart chart)
		{
			// Axes are sorted by the integer value of their type before conversion; OrderBy is
			// stable, so axes of the same type keep their order.
			var pA = new _PlotAreaOption
			{
				style = new _StyleOption
				{
					fill = DV.CreateColorOption(chart.PlotArea.Style.BackgroundColor)
				},
				borderStyle = StyleConverter.GetLineStyle(chart.PlotArea.Style),
				padding = StyleConverter.GetPaddings(chart.PlotArea.Style),
				axes = AxisConverter.GetChartAxisOptions(chart.PlotArea.Axes.OrderBy(axis => (int)axis.Type)),
				legends = new List<GrapeCity.DataVisualization.Options.ILegendOption>(chart.PlotArea.Legends.Select(legend => LegendConverter.GetLegendOption(legend))),
				legend = LegendConverter.GetGlobalLegendOption(chart)
			};

			return new List<IPlotAreaOption>() { pA };
		}
	}
}
