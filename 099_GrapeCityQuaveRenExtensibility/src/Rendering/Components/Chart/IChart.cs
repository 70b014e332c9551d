using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
	/// <summary>
	/// Defines the components of a chart data region.
	/// </summary>
	public interface IChart : IDataRegion
	{
		/// <summary>
		/// Gets the category members.
		/// </summary>
		IChartMemberCollection CategoryMemberCollection { get; }

		/// <summary>
		/// Gets the number of data point categories.
		/// </summary>
		int DataPointCategoryCount { get; }

		/// <summary>
		/// Gets the data points.
		/// </summary>
		IChartDataPointCollection DataPointCollection { get; }

		/// <summary>
		/// Gets the number of data point series.
		/// </summary>
		int DataPointSeriesCount { get; }

		/// <summary>
		/// Gets the series members.
		/// </summary>
		IChartMemberCollection SeriesMemberCollection { get; }

		/// <summary>
		/// Gets the image of the chart.
		/// </summary>
		Stream GetImage();

		/// <summary>
		/// Gets the image of the chart and whether it has an image map.
		/// </summary>
		Stream GetImage(out bool hasImageMap);

		/// <summary>
		/// Gets the image of the chart of the specified type.
		/// </summary>
		Stream GetImage(ImageType type);

		/// <summary>
		/// Gets the image of the chart of the specified type and whether it has an image map.
		/// </summary>
		Stream GetImage(ImageType type, out bool hasImageMap);

		/// <summary>
		/// Sets the resolution of the chart image.
		/// </summary>
		void SetDpi(int xDpi, int yDpi);

		/// <summary>
		/// Gets the number of series.
		/// </summary>
		int SeriesCount { get; }

		/// <summary>
		/// Gets the number of categories.
		/// </summary>
		int CategoriesCount { get; }

		/// <summary>
		/// Gets the category members as a plain list.
		/// </summary>
		IChartMember[] PlainCategoryMembers { get; }

		/// <summary>
		/// Gets the series members as a plain list.
		/// </summary>
		IChartMember[] PlainSeriesMembers { get; }

		/// <summary>
		/// Gets the horizontal resolution of the chart image.
		/// </summary>
		float HorizontalResolution { get; }

		/// <summary>
		/// Gets the vertical resolution of the chart image.
		/// </summary>
		float VerticalResolution { get; }
	}
}
