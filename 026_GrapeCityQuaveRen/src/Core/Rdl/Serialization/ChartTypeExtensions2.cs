/*
 * Checks whether a chart's subtype is allowed for its chart type, and sorts charts into groups:
 * pie or doughnut, circular or funnel, bar or Gantt, and proportional. IsSubtypeValid maps each
 * chart type to one of the static subtype arrays and tests membership with LINQ Contains. The
 * chart-level helpers read Type and Subtype from a chart, and they build on each other:
 * IsProportional calls IsCircularOrFunnel, which calls IsPieOrDoughnut.
 */
using System;
using System.Linq;
using PM = GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ChartTypeExtensions2
	{
		/// <summary>
		/// Allowed subtypes for Line charts; only Contains reads these arrays, so element order has
		/// no effect.
		/// </summary>
		private static readonly PM.ChartSubtype[] barLSubtypes =  {
			PM.ChartSubtype.Plain,
			PM.ChartSubtype.Smooth
		};

		private static readonly PM.ChartSubtype[] columnAreaSubtypes = new[] {
			PM.ChartSubtype.Plain,
			PM.ChartSubtype.PercentStacked,
			PM.ChartSubtype.Stacked
		};

		private static readonly PM.ChartSubtype[] barSubtypes = new[] {
			PM.ChartSubtype.Stacked,
			PM.ChartSubtype.Plain,
			PM.ChartSubtype.PercentStacked
		};
		private static readonly PM.ChartSubtype[] pieSubtypes = new[] {
			PM.ChartSubtype.Exploded,
			PM.ChartSubtype.Plain
		};
		private static readonly PM.ChartSubtype[] stockSubtypes = new[] {
			PM.ChartSubtype.HighLowClose,
			PM.ChartSubtype.OpenHighLowClose,
			PM.ChartSubtype.Candlestick
		};
		private static readonly PM.ChartSubtype[] scatterSubtypes = new[] {
			PM.ChartSubtype.SmoothLine,
			PM.ChartSubtype.Plain,
			PM.ChartSubtype.Line
		};
		internal static bool IsSubtypeValid(this PM.ChartType type, PM.ChartSubtype subtype)
		{
			// For example, Column with Stacked gives true, while Bar with Smooth gives false.
			switch(type)
			{
				case PM.ChartType.Line: return barLSubtypes.Contains(subtype);
				case PM.ChartType.Column:
				case PM.ChartType.Area: return columnAreaSubtypes.Contains(subtype);
				case PM.ChartType.Bar: return barSubtypes.Contains(subtype);
				case PM.ChartType.Pie:
				case PM.ChartType.Doughnut: return pieSubtypes.Contains(subtype);
				case PM.ChartType.Scatter: return scatterSubtypes.Contains(subtype);
				case PM.ChartType.Stock: return stockSubtypes.Contains(subtype);
				// These types have no variants here, so only Plain passes.
				case PM.ChartType.Bubble:
				case PM.ChartType.Funnel:
				case PM.ChartType.Pyramid:
				case PM.ChartType.Gantt:
				case PM.ChartType.DotPlot: return subtype == PM.ChartSubtype.Plain;
				// Any chart type without a case throws instead of returning false, so a new
				// ChartType value must get a case here or IsChartSubtypeValid will throw for it
				// too.
				default: throw new Exception($"Chart type '{type}'cannot be converted to DV chart");
			}
		}

		internal static bool IsChartSubtypeValid(this PM.Chart chart)
		{
			return chart.Type.IsSubtypeValid(chart.Subtype);
		}

		internal static bool IsPieOrDoughnut(this PM.Chart chart)
		{
            return chart.Type == PM.ChartType.Pie || chart.Type == PM.ChartType.Doughnut;
        }


        internal static bool IsCircularOrFunnel(this PM.Chart chart)
        {
            // Pyramid and Funnel join the pie and doughnut types in this group.
            return chart.IsPieOrDoughnut() || chart.Type == PM.ChartType.Pyramid || chart.Type == PM.ChartType.Funnel;
        }

		internal static bool IsBarOrGantt(this PM.Chart chart)
		{
            return chart.Type == PM.ChartType.Bar || chart.Type == PM.ChartType.Gantt;
        }

		internal static bool IsProportional(this PM.Chart chart)
		{
			// Only the subtype is tested here, whatever the chart type: Column with PercentStacked
			// gives true, and so does any other type carrying that subtype.
			return chart.IsCircularOrFunnel() || chart.Subtype == PM.ChartSubtype.PercentStacked;
		}
	}
}
