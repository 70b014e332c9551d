/*
 * Defines string constants for chart type names and chart subtype names, with the subtypes grouped
 * by comment into pie, shape, scatter and range families.
 */
namespace GrapeCity.QuaveRen.Import.Converters
{
	/// <summary>
	/// The Bar and Column values here repeat values in RdlChartTypes, so a bare string may belong
	/// to either class.
	/// </summary>
	internal static class RdlChartSubTypes
	{
		public const string Stacked = "Stacked";
		public const string PercentStacked = "PercentStacked";
		public const string Plain = "Plain";
		public const string EmptyPlain = "";
		public const string Smooth = "Smooth";

		//pie
		public const string Pie = "Pie";
		public const string ExplodedPie = "ExplodedPie";
		public const string Doughnut = "Doughnut";
		public const string ExplodedDoughnut = "ExplodedDoughnut";

		//shape
		public const string Funnel = "Funnel";
		public const string Pyramid = "Pyramid";

		//scatter
		public const string Bubble = "Bubble";

		//range
		public const string Candlestick = "Candlestick";
		public const string Stock = "Stock";

		public const string Bar = "Bar";
		public const string Column = "Column";
		public const string BoxPlot = "BoxPlot";
		public const string ErrorBar = "ErrorBar";
		public const string Radar = "Radar";
		public const string Map = "Map";
		public const string TreeMap = "TreeMap";
		/// <summary>
		/// The value spells Sunburst with a lowercase b, unlike the constant name.
		/// </summary>
		public const string SunBurst = "Sunburst";
	}

	/// <summary>
	/// Each value equals its constant's name.
	/// </summary>
	internal static class RdlChartTypes
	{
		public const string Column = "Column";
		public const string Bar = "Bar";
		public const string Line = "Line";
		public const string Shape = "Shape";
		public const string Scatter = "Scatter";
		public const string Area = "Area";
		public const string Range = "Range";
		public const string Polar = "Polar";
	}
}
