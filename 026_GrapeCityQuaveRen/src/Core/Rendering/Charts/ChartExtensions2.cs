/*
 * Provides chart helpers for formatting a value through the rendering context's text services and
 * for grouping chart types. IsReversedDataChart builds on IsPieDoughnutChart and adds funnel and
 * pyramid, and the data point collection uses it to choose which ChartData index comes first.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using ChartItem = GrapeCity.QuaveRen.Rendering.Components.Chart.Chart;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ChartExtensions2
	{
		public static string FormatString(this ChartItem chart, object value)
		{
			ITextLayoutService textLayoutService = (ITextLayoutService)chart.RenderingContext.GetService(typeof(ITextLayoutService));
			// With no text layout service registered, the value's own ToString is used and culture
			// formatting is skipped.
			if (textLayoutService == null)
			{
				return value.ToString();
			}
			IFormattingService formattingService = (IFormattingService)textLayoutService.GetTextLayoutService(chart);
			// An empty format string leaves the choice of format to the formatting service.
			return formattingService.Format(value, string.Empty);
		}

		internal static bool IsReversedDataChart(this ChartType type)
		{
			if (!type.IsPieDoughnutChart())
			{
				if (type != ChartType.Funnel)
				{
					return type == ChartType.Pyramid;
				}
				return true;
			}
			return true;
		}

		public static bool IsPieDoughnutChart(this ChartType type)
		{
			if (type != ChartType.Pie)
			{
				return type == ChartType.Doughnut;
			}
			return true;
		}

		public static bool IsPriceChangeChart(this ChartType type)
		{
			switch (type)
			{
			// Renko is handled by the default branch, so the method returns true for exactly
			// Renko, ThreeLineBreak, PointAndFigure and Kagi.
			default:
				return type == ChartType.Renko;
			case ChartType.ThreeLineBreak:
			case ChartType.PointAndFigure:
			case ChartType.Kagi:
				return true;
			}
		}
	}
}
