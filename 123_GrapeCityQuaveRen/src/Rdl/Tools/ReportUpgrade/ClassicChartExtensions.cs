/*
 * Validates type and subtype pairs for classic charts and classifies charts by type. The validity
 * check switches on the chart type and tests the subtype against a static allowed array. A few
 * types accept only Plain, and any other type throws. The classification predicates build on each
 * other: IsPercentageChart uses IsOneFigureChart, which uses IsPieLike.
 */
namespace GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade
{
	using System.Linq;
	using GrapeCity.QuaveRen.PageReportModel;

	internal static class ClassicChartExtensions
	{
		/// <summary>
		/// check if chart sub type is valid or not
		/// </summary>
		/// <param name="type">chart type</param>
		/// <param name="subtype">chart sub type</param>
		/// <returns>true if valid</returns>
		internal static bool IsSubTypeValid(this ChartType type, ChartSubtype subtype)
		{
			// Example: Line with Smooth is found in validLineSubtypes and returns true, while Bar
			// with Smooth is absent from validBarSubtypes and returns false.
			switch (type)
			{
				case ChartType.Column:
				case ChartType.Area:
					return validColumnAreaSubtypes.Contains(subtype);
				case ChartType.Line:
					return validLineSubtypes.Contains(subtype);
				case ChartType.Bar:
					return validBarSubtypes.Contains(subtype);
				case ChartType.Pie:
				case ChartType.Doughnut:
					return validPieSubtypes.Contains(subtype);
				case ChartType.Scatter:
					return validScatterSubTypes.Contains(subtype);
				case ChartType.Stock:
					return validStockSubTypes.Contains(subtype);
				case ChartType.Bubble:
				case ChartType.Funnel:
				case ChartType.Pyramid:
				case ChartType.Gantt:
				case ChartType.DotPlot:
					return subtype == ChartSubtype.Plain;
				default:
					// An unlisted type throws instead of returning false, so callers may pass only
					// the types handled above.
					throw new System.Exception($"Chart type '{type}'cannot be converted to DV chart");
			}
		}

		/// <summary>
		/// check if chart sub type is valid or not
		/// </summary>
		/// <param name="chart">chart</param>
		/// <returns>true if valid</returns>
		internal static bool IsSubTypeValid(this Chart chart) => IsSubTypeValid(chart.Type, chart.Subtype);

		internal static bool IsPieLike(this Chart chart) => chart.Type == ChartType.Pie || chart.Type == ChartType.Doughnut;

		/// <summary>
		/// True for Pie, Doughnut, Pyramid and Funnel.
		/// </summary>
		internal static bool IsOneFigureChart(this Chart chart) => IsPieLike(chart) || chart.Type == ChartType.Pyramid || chart.Type == ChartType.Funnel;

		/// <summary>
		/// True only for Bar and Gantt.
		/// </summary>
		internal static bool IsChartTypeWithSwappedAxes(this Chart chart) => chart.Type == ChartType.Bar || chart.Type == ChartType.Gantt;

		/// <summary>
		/// Example: Column with PercentStacked returns true, and Funnel returns true with any
		/// subtype because it is a one-figure chart.
		/// </summary>
		internal static bool IsPercentageChart(this Chart chart) => IsOneFigureChart(chart) ||
																	chart.Subtype == ChartSubtype.PercentStacked;

		#region private:

		/// <summary>
		/// Each array is searched linearly with LINQ Contains, so element order does not matter.
		/// </summary>
		private static readonly ChartSubtype[] validLineSubtypes = { ChartSubtype.Plain, ChartSubtype.Smooth };

		private static readonly ChartSubtype[] validColumnAreaSubtypes =
		{ ChartSubtype.Plain, ChartSubtype.PercentStacked, ChartSubtype.Stacked };

		private static readonly ChartSubtype[] validBarSubtypes = { ChartSubtype.Stacked, ChartSubtype.Plain, ChartSubtype.PercentStacked };

		private static readonly ChartSubtype[] validPieSubtypes = { ChartSubtype.Exploded, ChartSubtype.Plain };

		/// <summary>
		/// Stock accepts no Plain subtype, unlike every other listed type.
		/// </summary>
		private static readonly ChartSubtype[] validStockSubTypes =
		{ ChartSubtype.HighLowClose, ChartSubtype.OpenHighLowClose, ChartSubtype.Candlestick };

		private static readonly ChartSubtype[] validScatterSubTypes =
		{ ChartSubtype.SmoothLine, ChartSubtype.Plain, ChartSubtype.Line };

		#endregion
	}
}
