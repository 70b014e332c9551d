using System.Diagnostics.CodeAnalysis;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents Chart after Processing.
    /// </summary>
    public interface IChart : IDataRegion, IStaticItem
    {
        #region public

        #region properties

        /// <summary>
		/// Specifies the chart type.
		/// </summary>
		ChartType Type { get; }
        /// <summary>
        /// Specifies the chart subtype.
        /// </summary>
        ChartSubtype Subtype { get; }
        /// <summary>
        /// Palette of chart.
        /// </summary>
        IPalette Palette { get; }
        /// <summary>
        /// Title of chart.
        /// </summary>
        ITitle Title { get; }
        /// <summary>
        /// Plot area.
        /// </summary>
        IPlotArea PlotArea { get; }
        /// <summary>
        /// Legend.
        /// </summary>
        ILegend Legend { get; }
        /// <summary>
        /// Category axis of chart.
        /// </summary>
        IAxis CategoryAxis { get; }
        /// <summary>
        /// Value axis of chart.
        /// </summary>
        IAxis ValueAxis { get; }
        /// <summary>
        /// 3D properties.
        /// </summary>
        IThreeDProperties ThreeDProperties { get; }
        /// <summary>
        /// Width of point.
        /// </summary>
        int? PointWidth { get; }

        /// <summary>
        /// ReferenceLine value of chart.
        /// </summary>
        IReferenceLine ReferenceLine { get; }

        /// <summary>
        /// Value axes of chart.
        /// </summary>
        IAxis[] ChartValueAxes { get; }

        /// <summary>
        /// Series of chart.
        /// </summary>
        IChartSeries[] ChartSeries { get; }


#if CHART_IMAGE_API // members of the earlier chart contract (099, and the 083/144 callers): the 026 chart items (Chart, DesignTimeChart) and the 026 viewer, which draws charts through the item renderer, have none of them
        /// <summary>
        /// Horizontal dpi.
        /// </summary>
        float HorizontalResolution { get; }
        /// <summary>
        /// Vertical dpi.
        /// </summary>
        float VerticalResolution { get; }
#endif
        #endregion properties

        #region methods
#if CHART_IMAGE_API // members of the earlier chart contract (099, and the 083/144 callers): the 026 chart items (Chart, DesignTimeChart) and the 026 viewer, which draws charts through the item renderer, have none of them

        /// <summary>
        /// GetImage.
        /// </summary>
        Stream GetImage();

        /// <summary>
        /// GetImage.
        /// </summary>
        /// <param name="hasImageMap">hasImageMap.</param>
        Stream GetImage(out bool hasImageMap);

        /// <summary>
        /// GetImage.
        /// </summary>
        /// <param name="type">type.</param>
        Stream GetImage(ImageType type);

        /// <summary>
        /// GetImage.
        /// </summary>
        /// <param name="type">type.</param>
        /// <param name="hasImageMap">hasImageMap.</param>
        Stream GetImage(ImageType type, out bool hasImageMap);

        /// <summary>
        /// SetDpi.
        /// </summary>
        /// <param name="xDpi">xDpi.</param>
        /// <param name="yDpi">yDpi.</param>
        void SetDpi(int xDpi, int yDpi);
#endif
        #endregion methods

        #region legacy properties


        /// <summary>
        /// SeriesCount.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        int SeriesCount { get; }
        /// <summary>
        /// CategoriesCount.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        int CategoriesCount { get; }

        /// <summary>
        /// PlainCategoryMembers.
        /// </summary>
        IChartMember[] PlainCategoryMembers { get; }
        /// <summary>
        /// PlainSeriesMembers.
        /// </summary>
        IChartMember[] PlainSeriesMembers { get; }

        #endregion legacy properties
        #endregion public

        #region internal
        #region properties
        /// <summary>
        /// Series count from defintion.
        /// </summary>
        int DefinitionSeriesCount { get; }
#if CHART_IMAGE_API // members of the earlier chart contract (099, and the 083/144 callers): the 026 chart items (Chart, DesignTimeChart) and the 026 viewer, which draws charts through the item renderer, have none of them
        /// <summary>
        /// Value statistics render data.
        /// </summary>
        object RenderData { get; set; }
        /// <summary>
        /// Get series plot type.
        /// </summary>
        /// <param name="seriesIndex">Index of the series.</param>
        ChartSeriesPlotType GetSeriesPlotType(int seriesIndex);
#endif
        /// <summary>
        /// Gets the number of categories from definition.
        /// </summary>
        int CategoryGroupingsCount { get; }
        /// <summary>
        /// Gets category members.
        /// </summary>
        IItemCollection<IChartMember> CategoryMemberCollection { get; }
        /// <summary>
        /// Number of data points in single series(category count).
        /// </summary>
        int DataPointCategoryCount { get; }
        /// <summary>
        /// Collection of data points.
        /// </summary>
        IChartDataPointCollection DataPointCollection { get; }
        /// <summary>
		/// Series count from data points(render data).
		/// </summary>
        int DataPointSeriesCount { get; }
        /// <summary>
        /// Gets series members.
        /// </summary>
        IItemCollection<IChartMember> SeriesMemberCollection { get; }

        #endregion
        #endregion internal
    }
}
