/*
 * Answers which chart type and subtype pairs can be turned into a DV chart, and sorts charts into
 * groups such as pie-like, radial, bar-like or percentage based. The Chart-level helpers read the
 * chart's Type and Subtype, and for subtype support they defer to the ChartType check.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;

	internal static class ChartExtensions
	{
		/// <summary>
		/// Each array lists the subtypes allowed for one family of chart types; only membership is
		/// tested, so the order of entries has no effect.
		/// </summary>
		private static readonly ChartSubtype[] validLineSubtypes =
			new ChartSubtype[] { ChartSubtype.Plain, ChartSubtype.Smooth };

		private static readonly ChartSubtype[] validColumnAreaSubtypes =
			new ChartSubtype[] { ChartSubtype.Plain, ChartSubtype.PercentStacked, ChartSubtype.Stacked };

		private static readonly ChartSubtype[] validBarSubtypes =
			new ChartSubtype[] { ChartSubtype.Stacked, ChartSubtype.Plain, ChartSubtype.PercentStacked };

		private static readonly ChartSubtype[] validPieSubtypes =
			new ChartSubtype[] { ChartSubtype.Exploded, ChartSubtype.Plain };

		private static readonly ChartSubtype[] validStockSubTypes =
			new ChartSubtype[] { ChartSubtype.HighLowClose, ChartSubtype.OpenHighLowClose, ChartSubtype.Candlestick };

		private static readonly ChartSubtype[] validScatterSubTypes =
			new ChartSubtype[] { ChartSubtype.SmoothLine, ChartSubtype.Plain, ChartSubtype.Line };
		/// <summary>
		/// Checks if ChartType and ChartSubtype can be converted to a DV chart.
		/// </summary>
		internal static bool IsSubtypeValidFor(this ChartType elem,ChartSubtype subType)
		{
			// Types not named in any case fall through to the exception, so callers must only ask
			// about types that have a DV counterpart; for example, Bar with Smooth gives false and
			// Bubble with Plain gives true.
			switch (elem)
			{
				case ChartType.Column:
				case ChartType.Area:
					return validColumnAreaSubtypes.Contains(subType);

				case ChartType.Line:
					return validLineSubtypes.Contains(subType);

				case ChartType.Bar:
					return validBarSubtypes.Contains(subType);

				case ChartType.Doughnut:
				case ChartType.Pie:
					return validPieSubtypes.Contains(subType);

				case ChartType.Scatter:
					return validScatterSubTypes.Contains(subType);

				case ChartType.Stock:
					return validStockSubTypes.Contains(subType);

				case ChartType.Bubble:
				case ChartType.Funnel:
				case ChartType.Gantt:
				case ChartType.Pyramid:
				case ChartType.DotPlot:
					return subType == ChartSubtype.Plain;

			}

			throw new Exception($"Chart type '{elem}'cannot be converted to DV chart");
		}

		internal static bool IsSubtypeSupported(this Chart chart)
		{
			return chart.Type.IsSubtypeValidFor(chart.Subtype);
		}

		internal static bool IsPieOrDoughnut(this Chart chart)
		{
			return chart.Type == ChartType.Pie || chart.Type == ChartType.Doughnut;
		}

		internal static bool IsRadial(this Chart chart)
		{
			return chart.IsPieOrDoughnut() ||
				chart.Type == ChartType.Pyramid ||
				chart.Type == ChartType.Funnel;
		}

		internal static bool IsBarOrGantt(this Chart chart)
		{
			return chart.Type == ChartType.Bar ||
				chart.Type == ChartType.Gantt;
		}

		/// <summary>
		/// Pie, doughnut, pyramid and funnel charts count whatever their subtype; any other type
		/// counts only when its subtype is PercentStacked, for example a percent-stacked Column
		/// chart.
		/// </summary>
		internal static bool IsPercentageBased(this Chart chart)
		{
			return chart.IsRadial() || chart.Subtype == ChartSubtype.PercentStacked;
		}
	}
}
