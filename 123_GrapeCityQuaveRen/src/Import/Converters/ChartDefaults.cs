/*
 * Fills in default line styling on chart plots. Candlestick and high-low-open-close plots get it
 * only when their border style is inherited. Line and radar-line plots get it every time. Each
 * case builds a new Border that keeps any explicitly set width, color or style and takes a
 * fallback only where the value is inherited.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;

namespace GrapeCity.QuaveRen.Import.Converters
{
	internal static class ChartDefaults
	{

		public static void CorrectPlotDefaults(Plot plot)
		{
			if ((plot.PlotChartType == PlotChartType.Candlestick) || (plot.PlotChartType == PlotChartType.HighLowOpenClose))
			{
				if (plot.Config.Style.Border.Style.IsInheritedValue())
				{
					plot.Config.Style.Border = GetDefaultLineStyle(plot.Config.Style.Border);
				}
			}

			if ((plot.PlotChartType == PlotChartType.Line) || (plot.PlotChartType == PlotChartType.RadarLine))
			{
				plot.Config.Style.Border = ChartDefaults.GetDefaultLineStyle(plot.Config.Style.Border, null, "");
			}

		}

		public static Border GetDefaultLineStyle(Border border, string width = null, string color = null, string style = null)
		{
			return new Border
			{
				Width = TakeDefaultIfInherited(border.Width, width ?? "1pt"),
				Color = TakeDefaultIfInherited(border.Color, color ?? "Black"),
				Style = TakeDefaultIfInherited(border.Style, style ?? "Solid"),
			};
		}

		/// <summary>
		/// Returns the existing expression unless it is inherited; only then is the fallback text
		/// parsed. For example, an inherited width with no override becomes 1pt.
		/// </summary>
		static Enterprise.Data.Expressions.ExpressionInfo TakeDefaultIfInherited(Enterprise.Data.Expressions.ExpressionInfo propertyValue, string defaultValue)
		{
			if (propertyValue.IsInheritedValue())
				return Enterprise.Data.Expressions.ExpressionInfo.Parse(defaultValue);

			return propertyValue;
		}

	}
}
