/*
 * Maps a chart type and subtype, given as strings, onto the chart model's type, plot type and plot
 * subtype. It then derives the detail grouping from the plot subtype and a default sort from the
 * subtype string alone. GetInfo is the entry point, and its private helpers are stateless lookups.
 * IsOneFigure is a separate test that returns true for ten listed plot types, including Gantt.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.DetailEncoding;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;

namespace GrapeCity.QuaveRen.Import.Converters
{
	internal static class SeriesInfo
	{
		/// <summary>
		/// Works as an extension on the info that GetInfo produces; any plot type outside the list,
		/// such as Line, Column or Area, returns false.
		/// </summary>
		public static bool IsOneFigure(this DvChartTypeInfo typeinfo)
		{
			if ((typeinfo.PlotChartType == PlotChartType.Pie) ||
				(typeinfo.PlotChartType == PlotChartType.Pyramid) ||
				(typeinfo.PlotChartType == PlotChartType.Funnel) ||
				(typeinfo.PlotChartType == PlotChartType.RadarArea) ||
				(typeinfo.PlotChartType == PlotChartType.RadarBubble) ||
				(typeinfo.PlotChartType == PlotChartType.RadarLine) ||
				(typeinfo.PlotChartType == PlotChartType.RadarScatter) ||
				(typeinfo.PlotChartType == PlotChartType.PolarBar) ||
				(typeinfo.PlotChartType == PlotChartType.Gantt) ||
				(typeinfo.PlotChartType == PlotChartType.PolarColumn))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// An unrecognized type string sets none of the three chart fields, and so does a subtype
		/// with no matching branch under Shape, Scatter, Range or Polar; those fields keep whatever
		/// default(DvChartTypeInfo) holds. Example: ("Shape", "Funnel") gives Bar, Funnel and
		/// Stacked, then a Stack detail group and a Descending sort.
		/// </summary>
		public static DvChartTypeInfo GetInfo(string type, string subtype)
		{
			DvChartTypeInfo result = default(DvChartTypeInfo);

			switch (type)
			{
				case "Line":
					result.Type = ChartType.Line;
					result.PlotChartType = PlotChartType.Line;
					result.PlotChartSubType = PlotChartSubtype.Clustered;
					break;
				case "Column":
					result.Type = ChartType.Bar;
					result.PlotChartType = PlotChartType.Column;
					// Column, Bar and Area share one subtype mapping, so "Stacked" and
					// "PercentStacked" both end up Stacked.
					result.PlotChartSubType = GetCommonSubType(subtype);
					break;
				case "Bar":
					result.Type = ChartType.Bar;
					result.PlotChartType = PlotChartType.Bar;
					result.PlotChartSubType = GetCommonSubType(subtype);
					break;
				case "Shape":
					if (subtype == "Pyramid")
					{
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Pyramid;
						result.PlotChartSubType = PlotChartSubtype.Stacked;
					}
					if (subtype == "Funnel")
					{
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Funnel;
						result.PlotChartSubType = PlotChartSubtype.Stacked;
					}
					if (subtype == "Pie" || 
						subtype == "ExplodedPie")
					{
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Pie;
						result.PlotChartSubType = PlotChartSubtype.Stacked;
					}
					// Doughnut subtypes map to exactly the same values as Pie.
					if (subtype == "Doughnut" || 
						subtype == "ExplodedDoughnut")
					{
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Pie;
						result.PlotChartSubType = PlotChartSubtype.Stacked;
					}
					break;
				case "Scatter":
					if (subtype == "Plain" || subtype == "")
					{
						result.Type = ChartType.Scatter;
						result.PlotChartType = PlotChartType.Scatter;
						result.PlotChartSubType = PlotChartSubtype.Clustered;
					}
					if (subtype == "Bubble")
					{
						result.Type = ChartType.Scatter;
						result.PlotChartType = PlotChartType.Bubble;
						result.PlotChartSubType = PlotChartSubtype.Clustered;
					}
					break;
				case "Area":
					result.Type = ChartType.Area;
					result.PlotChartType = PlotChartType.Area;
					result.PlotChartSubType = GetCommonSubType(subtype);
					break;
				case "Range":
					if (subtype == "Stock")
					{
						result.Type = ChartType.HighLowOpenClose;
						result.PlotChartType = PlotChartType.HighLowOpenClose;
						result.PlotChartSubType = PlotChartSubtype.Plain;
					}
					if (subtype == "BoxPlot")
					{
						result.Type = ChartType.Candlestick;
						result.PlotChartType = PlotChartType.Candlestick;
						result.PlotChartSubType = PlotChartSubtype.Plain;
					}
					if (subtype == "Candlestick")
					{
						result.Type = ChartType.Candlestick;
						result.PlotChartType = PlotChartType.Candlestick;
						result.PlotChartSubType = PlotChartSubtype.Clustered;
					}
					// A Range chart with the Bar subtype becomes a Gantt plot, not a bar plot.
					if (subtype == "Bar")
					{
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Gantt;
						result.PlotChartSubType = PlotChartSubtype.Clustered;
					}
					break;
				case "Polar":
					if (subtype == "Radar")
					{
						result.Type = ChartType.Area;
						result.PlotChartType = PlotChartType.RadarArea;
						result.PlotChartSubType = PlotChartSubtype.Plain;
					}
					if (subtype == "Plain" || subtype == "")
					{
						result.Type = ChartType.Line;
						result.PlotChartType = PlotChartType.RadarLine;
						result.PlotChartSubType = PlotChartSubtype.Plain;
					}
					break;
			}

			// Runs after the switch, so every path, matched or not, gets a group type. The sort
			// depends only on the subtype string, so ("Line", "Pyramid") still gets Ascending.
			result.DetailGroupType = GetDetailsGroupType(result.PlotChartSubType);
			result.DefaultSortType = GetDefaultSortType(subtype);

			return result;
		}

		private static SortType GetDefaultSortType(string subType)
		{
			switch (subType)
			{
				case "Pyramid":
					return SortType.Ascending;
				case "Funnel":
					return SortType.Descending;
				default:
					return SortType.None;
			}
		}

		/// <summary>
		/// An unknown subtype string falls back to Plain rather than failing.
		/// </summary>
		private static PlotChartSubtype GetCommonSubType(string subtype)
		{
			switch (subtype)
			{
				case "Plain":
				case "":
					return PlotChartSubtype.Plain;
				case "Stacked":
					return PlotChartSubtype.Stacked;
				case "PercentStacked":
					return PlotChartSubtype.Stacked;
				default:
					return PlotChartSubtype.Plain;
			}
		}

		/// <summary>
		/// Plain, and any value outside the two named cases, yields no grouping.
		/// </summary>
		private static GroupType GetDetailsGroupType(PlotChartSubtype plotChartSubtype)
		{
			switch (plotChartSubtype)
			{
				case PlotChartSubtype.Clustered:
					return GroupType.Cluster;
				case PlotChartSubtype.Stacked:
					return GroupType.Stack;
				case PlotChartSubtype.Plain:
				default:
					return GroupType.None;
			}
		}
	}
}
