/*
 * Finds or creates the chart builder for an IChart. A concrete Chart supplies its own, other
 * charts reuse a builder kept in RenderData or get a new one, and null input yields null.
 */
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	internal static class ChartExtensions
	{
		public static CoreChartBuilderBase GetChartBuilder(this IChart iChart)
		{
			CoreChartBuilderBase chartBuilder = null;
			if (iChart is Chart chart)
			{
				chartBuilder = chart.ChartBuilder;
			}
			else if (iChart != null)
			{
				chartBuilder = iChart.RenderData as CoreChartBuilderBase;
				if (chartBuilder == null)
				{
					chartBuilder = new CoreChartBuilder(iChart, new CoreChartData(iChart));
					// Storing the builder in RenderData makes later calls for this chart return
					// the same builder.
					iChart.RenderData = chartBuilder;
				}
			}
			return chartBuilder;
		}
	}			
}
