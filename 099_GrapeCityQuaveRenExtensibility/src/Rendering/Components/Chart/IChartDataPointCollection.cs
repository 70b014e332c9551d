namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
	/// <summary>
	/// Defines a collection of chart data points.
	/// </summary>
	public interface IChartDataPointCollection
	{
		/// <summary>
		/// Gets the number of categories.
		/// </summary>
		int CategoryCount { get; }

		/// <summary>
		/// Gets the number of series.
		/// </summary>
		int SeriesCount { get; }

		/// <summary>
		/// Gets the number of data points.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the data point by series and category index.
		/// </summary>
		IChartDataPoint this[int series, int category] { get; }
	}
}
