/*
 * Maps a chart's type and subtype strings to a ChartTypeInfo, which holds the chart type, the plot
 * type, the plot subtype, the detail grouping and the default sort order. GetInfo fills in the
 * first three through one switch on the type. It then derives the grouping from the subtype it
 * chose, and the sort order from the raw subtype string. IsOneFigure is an extension that tests
 * the plot type GetInfo produced against a fixed set of single-figure plots.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;
using ChartType = GrapeCity.QuaveRen.PageReportModel.ChartType;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ChartTypeResolver
	{
		/// <summary>
		/// Returns true for ten plot types: Pie, Pyramid, Funnel, the four Radar kinds, PolarBar,
		/// PolarColumn and Gantt. Every other plot type returns false, including the default value
		/// left by GetInfo for an unknown type.
		/// </summary>
		public static bool IsOneFigure(this ChartTypeInfo typeinfo) {
			if (typeinfo.PlotChartType == PlotChartType.Pie || typeinfo.PlotChartType == PlotChartType.Pyramid
				 || typeinfo.PlotChartType == PlotChartType.Funnel || typeinfo.PlotChartType == PlotChartType.RadarArea
				 || typeinfo.PlotChartType == PlotChartType.RadarBubble || typeinfo.PlotChartType == PlotChartType.RadarLine
				 || typeinfo.PlotChartType == PlotChartType.RadarScatter || typeinfo.PlotChartType == PlotChartType.PolarBar
				 || typeinfo.PlotChartType == PlotChartType.Gantt || typeinfo.PlotChartType == PlotChartType.PolarColumn) {
				return true;
			}
			return false;
		}

		public static ChartTypeInfo GetInfo(string type, string subtype) {
			// Starts from the struct's default value. An unrecognised type, or an unrecognised
			// subtype under a type that tests subtypes, leaves Type, PlotChartType and
			// PlotChartSubType at their defaults.
			ChartTypeInfo result = default;
			switch (type) {
				case "Line":
					result.Type = ChartType.Line;
					result.PlotChartType = PlotChartType.Line;
					result.PlotChartSubType = PlotChartSubtype.Clustered;
					break;
				case "Area":
					result.Type = ChartType.Area;
					result.PlotChartType = PlotChartType.Area;
					result.PlotChartSubType = ParseBarPlainSubtype(subtype);
					break;
				case "Shape":
					// The subtype strings in these checks do not overlap, so at most one block
					// sets the result. Any other Shape subtype keeps the defaults.
					if (subtype == "Pyramid") {
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Pyramid;
						result.PlotChartSubType = PlotChartSubtype.Stacked;
					}
					if (subtype == "Funnel") {
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Funnel;
						result.PlotChartSubType = PlotChartSubtype.Stacked;
					}
					if (subtype == "Pie" || subtype == "ExplodedPie") {
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Pie;
						result.PlotChartSubType = PlotChartSubtype.Stacked;
					}
					// Doughnut variants use the same settings as Pie, so nothing in the result
					// tells the two apart.
					if (subtype == "Doughnut" || subtype == "ExplodedDoughnut") {
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Pie;
						result.PlotChartSubType = PlotChartSubtype.Stacked;
					}
					break;
				case "Range":
					if (subtype == "Stock") {
						result.Type = ChartType.HighLowOpenClose;
						result.PlotChartType = PlotChartType.HighLowOpenClose;
						result.PlotChartSubType = PlotChartSubtype.Plain;
					}
					if (subtype == "BoxPlot") {
						result.Type = ChartType.Candlestick;
						result.PlotChartType = PlotChartType.Candlestick;
						result.PlotChartSubType = PlotChartSubtype.Plain;
					}
					if (subtype == "Candlestick") {
						result.Type = ChartType.Candlestick;
						result.PlotChartType = PlotChartType.Candlestick;
						result.PlotChartSubType = PlotChartSubtype.Clustered;
					}
					// Range with subtype "Bar" becomes a Gantt plot, which IsOneFigure counts as a
					// single figure.
					if (subtype == "Bar") {
						result.Type = ChartType.Bar;
						result.PlotChartType = PlotChartType.Gantt;
						result.PlotChartSubType = PlotChartSubtype.Clustered;
					}
					break;
				case "Polar":
					if (subtype == "Radar") {
						result.Type = ChartType.Area;
						result.PlotChartType = PlotChartType.RadarArea;
						result.PlotChartSubType = PlotChartSubtype.Plain;
					}
					// An empty subtype is accepted the same as "Plain" here and under Scatter. A
					// null subtype matches neither, so the result stays at its defaults.
					if (subtype == "Plain" || subtype == "") {
						result.Type = ChartType.Line;
						result.PlotChartType = PlotChartType.RadarLine;
						result.PlotChartSubType = PlotChartSubtype.Plain;
					}
					break;
				case "Column":
					result.Type = ChartType.Bar;
					result.PlotChartType = PlotChartType.Column;
					result.PlotChartSubType = ParseBarPlainSubtype(subtype);
					break;
				case "Bar":
					result.Type = ChartType.Bar;
					result.PlotChartType = PlotChartType.Bar;
					result.PlotChartSubType = ParseBarPlainSubtype(subtype);
					break;
				case "Scatter":
					if (subtype == "Plain" || subtype == "") {
						result.Type = ChartType.Scatter;
						result.PlotChartType = PlotChartType.Scatter;
						result.PlotChartSubType = PlotChartSubtype.Clustered;
					}
					if (subtype == "Bubble") {
						result.Type = ChartType.Scatter;
						result.PlotChartType = PlotChartType.Bubble;
						result.PlotChartSubType = PlotChartSubtype.Clustered;
					}
					break;
				default:
					break;
			}
			// Runs after the switch, so each case only has to set the subtype. Example: ("Column",
			// "PercentStacked") gives Bar/Column/Stacked, so the group is Stack and the sort is
			// None.
			result.DetailGroupType = GetDetailGroupType(result.PlotChartSubType);
			// The sort depends only on the subtype string, whatever the type. ("Shape", "Funnel")
			// gets Descending and ("Shape", "Pyramid") gets Ascending.
			result.DefaultSortType = GetSortType(subtype);
			return result;
		}

		private static QuaveRen.PageReportModel.DV.SortType GetSortType(string subtype) {
			switch (subtype) {
				case "Pyramid":
					return QuaveRen.PageReportModel.DV.SortType.Ascending;
				case "Funnel":
					return QuaveRen.PageReportModel.DV.SortType.Descending;
				default:
					return QuaveRen.PageReportModel.DV.SortType.None;
			}
		}

		/// <summary>
		/// "PercentStacked" becomes the same Stacked value as "Stacked", so the percent form is not
		/// kept in the result. Empty, null and unknown strings all give Plain.
		/// </summary>
		private static PlotChartSubtype ParseBarPlainSubtype(string subtype) {
			switch (subtype) {
				case "Plain":
				case "":
					return PlotChartSubtype.Plain;
				case "Stacked":
				case "PercentStacked":
					return PlotChartSubtype.Stacked;
				default:
					return PlotChartSubtype.Plain;
			}
		}

		/// <summary>
		/// Plain, and any other value, gives GroupType.None. Only Clustered and Stacked produce a
		/// grouping.
		/// </summary>
		private static ValueAggregateEncoding.DetailEncoding.GroupType GetDetailGroupType(PlotChartSubtype subtype) {
			switch (subtype) {
				case PlotChartSubtype.Clustered:
					return ValueAggregateEncoding.DetailEncoding.GroupType.Cluster;
				case PlotChartSubtype.Stacked:
					return ValueAggregateEncoding.DetailEncoding.GroupType.Stack;
				default:
					return ValueAggregateEncoding.DetailEncoding.GroupType.None;
			}
		}
	}
}
