/*
 * Fills in default border settings for line-drawn plots. CorrectPlotDefaults chooses the plots by
 * plot type, and GetDefaultLineStyle builds a new Border in which each inherited width, color or
 * style is replaced by a parsed default. Parts that were set explicitly are kept.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using Border = GrapeCity.QuaveRen.PageReportModel.Border;

	internal static class PlotStyleDefaults
	{
		public static void CorrectPlotDefaults(Plot plot) {
			// For Candlestick and HighLowOpenClose, the border is rebuilt only when its style is
			// inherited. A border with an explicit style keeps an inherited width or color
			// unchanged.
			if (plot.PlotChartType == PlotChartType.Candlestick || plot.PlotChartType == PlotChartType.HighLowOpenClose) {
				if (plot.Config.Style.Border.Style.IsInheritedValue()) {
					plot.Config.Style.Border = GetDefaultLineStyle(plot.Config.Style.Border);
				}
			}

			if (plot.PlotChartType == PlotChartType.Line || plot.PlotChartType == PlotChartType.RadarLine) {
				// Line and RadarLine borders are always rebuilt. The color argument given here is
				// used in place of the "Black" default.
				plot.Config.Style.Border = GetDefaultLineStyle(plot.Config.Style.Border, null, "");
			}
		}

		/// <summary>
		/// A null argument falls back to 1pt, Black or Solid. Example: a border with Width "2pt"
		/// and an inherited color and style becomes 2pt, Black, Solid.
		/// </summary>
		public static Border GetDefaultLineStyle(Border border, string width = null, string color = null, string style = null) {
			return new() {
				Width = CheckBorderIsInherited(border.Width, width ?? "1pt"),
				Color = CheckBorderIsInherited(border.Color, color ?? "Black"),
				Style = CheckBorderIsInherited(border.Style, style ?? "Solid")
			};
		}

		private static ExpressionInfo CheckBorderIsInherited(ExpressionInfo systemBorder, string needBorder) {
			if (systemBorder.IsInheritedValue()) {
				return ExpressionInfo.Parse(needBorder);
			}
			return systemBorder;
		}
	}
}
