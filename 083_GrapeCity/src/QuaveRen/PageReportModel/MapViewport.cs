namespace GrapeCity.QuaveRen.PageReportModel
{
	using System.Collections.Generic;
	using System.Linq;

	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
	using GrapeCity.QuaveRen.Extensibility.Definition.Components;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using System.ComponentModel;
	using System.Globalization;

	/// <summary>
	/// Defines the initial display of a map, along with characteristics of the map coordinate system.
	/// </summary>
	public sealed class MapViewport : MapSubItem
	{
		#region Constants

		/// <summary>
		/// Each of these constants is used both by the constructor and by the DefaultValue
		/// attributes, so the two must stay in step.
		/// </summary>
		internal const string ContentMarginDefaultValue = "10pt";
		public const MapCoordinateSystem MapCoordinateSystemDefaultValue = PageReportModel.MapCoordinateSystem.Planar;
		internal const MapProjection MapProjectionDefaultValue = PageReportModel.MapProjection.Equirectangular;
		/// <summary>
		/// NaN marks the projection center as unspecified; the property documentation says the map
		/// center is then used. NaN never equals itself, so an unspecified value cannot be detected
		/// with ==.
		/// </summary>
		internal const double ProjectionCenterXDefaultValue = double.NaN;
		internal const double ProjectionCenterYDefaultValue = double.NaN;
        /// <summary>
        /// The default zoom range runs from 20 to 20000.
        /// </summary>
        public const double MaximumZoomDefaultValue = 20000d;
        public const double MinimumZoomDefaultValue = 20d;
		internal const double SimplificationResolutionDefaultValue = 0d;
		internal const bool GridUnderContentDefaultValue = false;

		/// <summary>
		/// These are three-section number formats: positive;negative;zero. With "#;#;0", -5 shows
		/// as "5" and 0 shows as "0".
		/// </summary>
		public const string PlanarLabelFormatDefaultValue = "#;#;0";
		/// <summary>
		/// A value of 30 shows as "30°E", -30 as "30°W", and 0 as "0°". The parallels format works
		/// the same way with N and S.
		/// </summary>
		public const string GeographicalMeridiansLabelFormatDefaultValue = "#°E;#°W;0°";
		public const string GeographicalParallelsLabelFormatDefaultValue = "#°N;#°S;0°";

	    #region AIO static defaults
	    /// <summary>
	    /// These plain-string defaults are not applied by the constructor.
	    /// </summary>
	    public const string WidthDefaultValue = "100";
	    public const string HeightDefaultValue = "100";
	    public const string LeftDefaultValue = "0";
	    public const string TopDefaultValue = "0";
		#endregion

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="MapViewport"/> class.
		/// </summary>
		public MapViewport()
		{
			// bool.ToString yields "False" with a capital letter, and that is the expression text
			// stored here.
			GridUnderContent = GridUnderContentDefaultValue.ToString();
			ContentMargin = ContentMarginDefaultValue;
			// Enum ToString stores the member name, such as "Planar" or "Equirectangular", as the
			// expression text.
			MapCoordinateSystem = MapCoordinateSystemDefaultValue.ToString();
			MapProjection = MapProjectionDefaultValue.ToString();
			// With the invariant culture, NaN is written as the text "NaN", and that text is
			// parsed as a float expression.
			ProjectionCenterX = ExpressionInfo.Parse(ProjectionCenterXDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			ProjectionCenterY = ExpressionInfo.Parse(ProjectionCenterYDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            MaximumZoom = ExpressionInfo.Parse(MaximumZoomDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            MinimumZoom = ExpressionInfo.Parse(MinimumZoomDefaultValue.ToString(), ExpressionResultType.Float);
			SimplificationResolution = ExpressionInfo.Parse(SimplificationResolutionDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			// Every sub-object is created non-null here, but the setters accept null.
			// GetExpressions therefore checks each one.
			MapLimits = new MapLimits();

			MapMeridians = new MapGridLines();
			// Both grid lines start with the planar label format, which matches the Planar default
			// coordinate system. The geographic formats are not applied here.
			MapMeridians.Style.Format = PlanarLabelFormatDefaultValue;
			MapParallels = new MapGridLines();
			MapParallels.Style.Format = PlanarLabelFormatDefaultValue;
			MapView = new MapCustomView();
		}

		/// <summary>
		/// Gets or sets a value that specifies how to interpret the map data.
		/// </summary>
		/// <value>
		/// A value of the <see cref="MapCoordinateSystem"/> enumeration that specifies how to interpret the map data.
		/// The default is <see cref="PageReportModel.MapCoordinateSystem.Planar" />.
		/// </value>
		/// <remarks>
		/// Interpretation of the data based on <see cref="PageReportModel.MapCoordinateSystem" /> can be altered by the
		/// <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapProjection" /> property.
		/// </remarks>
		[ExpressionBaseTypeAttribute(typeof(MapCoordinateSystem)), DefaultValue(PageReportModel.MapCoordinateSystem.Planar)]
		public ExpressionInfo MapCoordinateSystem { get; set; }

		/// <summary>
		/// Gets or sets a value that specifies how to project geospatial data to the map on the display.
		/// </summary>
		/// <value>
		/// A <see cref="MapProjection"/> value that specifies how to project geospatial data to the map.
		/// The default is <see cref="PageReportModel.MapProjection.Equirectangular" />.
		/// </value>
		/// <remarks>
		/// <para>The <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapProjection" /> property overrides the
		/// default projection of the specified map coordinate system.
		/// <P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapCoordinateSystem>.
		/// MapProjection appalies when <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapCoordinateSystem" />
		/// is <see cref="PageReportModel.MapCoordinateSystem.Planar"/>, <see cref="PageReportModel.MapCoordinateSystem.Polar"/> or
		/// <see cref="PageReportModel.MapCoordinateSystem.Geographic"/>.</para>
		/// </remarks>
		[ExpressionBaseTypeAttribute(typeof(MapProjection)), DefaultValue(PageReportModel.MapProjection.Equirectangular)]
		public ExpressionInfo MapProjection { get; set; }

		/// <summary>
		/// Gets or sets the horizontal coordinate of the map projection center.
		/// </summary>
		/// <value>
		/// A numeric value that indicates the x-axis coordinate of the map projection center in the map
		/// coordinate system. If the property is not specified, the projection center is the center of the map.
		/// </value>
		[ExpressionBaseTypeAttribute(typeof(double)), DefaultValue(ProjectionCenterXDefaultValue)]
		public ExpressionInfo ProjectionCenterX { get; set; }

		/// <summary>
		/// Gets or sets the vertical coordinate of the map projection center.
		/// </summary>
		/// <value>
		/// A numeric value that indicates the y-axis coordinate of the map projection center in the map
		/// coordinate system. If the property is not specified, the projection center is the center of the map.
		/// </value>
		[ExpressionBaseTypeAttribute(typeof(double)), DefaultValue(ProjectionCenterYDefaultValue)]
		public ExpressionInfo ProjectionCenterY { get; set; }

		/// <summary>
		/// Gets or sets the bounds of the map based on geographical or planar coordinates.
		/// </summary>
		/// <value>
		/// A <see cref="MapLimits" /> value that indicates the bounds of the map based on geographical or planar coordinates.
		/// If this property is set, it supersede the values of the <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapView">MapView</see> property.
		/// </value>
		/// <remarks>
		/// <para>
		/// The <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapLimits">MapLimits</see> property establishes the bounds of the map to be displayed in either a geographic or a
		/// planar map coordinate system. 
		/// This property applies to maps that use both a
		/// <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapCoordinateSystem"/> of <see cref="GrapeCity.QuaveRen.PageReportModel.MapCoordinateSystem.Planar">Planar</see>, and a projection such as <see cref="GrapeCity.QuaveRen.PageReportModel.MapProjection.Orthographic">Orthographic</see> or <see cref="GrapeCity.QuaveRen.PageReportModel.MapProjection.LambertAzimuth">LambertAzimuth</see>,
		/// and to maps that use a <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapCoordinateSystem">MapCoordinateSystem</see> of <see cref="GrapeCity.QuaveRen.PageReportModel.MapCoordinateSystem.Polar">Polar</see>.</para>
		/// <para>In other words, the MapLimits property can be used to change the view of the map, but use this property only in maps that can display their data nonlinearly around a given center point.
		/// MapLimits applies when <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapCoordinateSystem" />
		/// is <see cref="PageReportModel.MapCoordinateSystem.Planar"/>, and 
		/// <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapProjection" /> is either
		/// <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapProjection.Orthographic"/> or
		/// <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapProjection.LambertAzimuth" />,
		/// or when 
		/// <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapCoordinateSystem" />
		/// is <see cref="PageReportModel.MapCoordinateSystem.Polar"/>.
		/// </para>
		/// <para>These can be altered by the
		/// <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapProjection" /> property.</para>
		/// </remarks>
		public MapLimits MapLimits { get; set; }

		/// <summary>
		/// Gets or sets the maximum resolution supported by the map.
		/// </summary>
		/// <value>A numeric value that indicates the finest level of map detail to display. The default is 20000.</value>
		[DefaultValue(MaximumZoomDefaultValue), ExpressionBaseTypeAttribute(typeof(double))]
		public ExpressionInfo MaximumZoom { get; set; }

		/// <summary>
		/// Gets or sets the minimum resolution supported by the map.
		/// </summary>
		/// <value>A numeric value that indicates the maximum viewable area of the map projection. The default is 20.</value>
		[DefaultValue(MinimumZoomDefaultValue), ExpressionBaseTypeAttribute(typeof(double))]
        public ExpressionInfo MinimumZoom { get; set; }

		/// <summary>
		/// Gets or sets the level of detail retained when data is plotted on the map.
		/// </summary>
		/// <value>
		/// A single numeric value that specifies a maximum distance, in pixels, for removal of geometric elements.
		/// All data that falls inside an area created by the specified distance is removed before the map is displayed.
		/// The default is 0.
		/// </value>
		/// <remarks>
		/// <para>To specify a boundary within which data should not be displayed to avoid overly small details being omitted, but also avoiding unnecessary data to be generated in the map. In this context, "Simplification" means "Generalization."</para>
		/// <para><P:GrapeCity.QuaveRen.PageReportModel.MapViewport.SimplificationResolution> specifies a distance around the point in question for removal of adjacent points. The points lying within the specified area around the specified starting address will be all excluded. For example, specifying "3" around the address of "Shizuoka-shi, Shizuoka-ken, Japan" (138, 35) means a polygon formed very close to the city of Shizuoka, in which all points within that polygon are to be omitted from the data even if they are points on border. Points that lie outside the polygon will be drawn on the map.</para>
		/// <para>Increasing the value of <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.SimplificationResolution">SimplificationResolution</see> reduces the number of points being drawn, creating a simpler map. When data simplification occurs, the number of points that represents a given geometric element is reduced. At higher resolutions, fewer points and faster rendering speed are produced. You can use this property to set a resolution that is a compromise between map resolution and rendering performance.</para>
		/// </remarks>
		[ExpressionBaseTypeAttribute(typeof(double)), DefaultValue(SimplificationResolutionDefaultValue)]
        public ExpressionInfo SimplificationResolution { get; set; }

        /// <summary>
		/// Gets or sets the quadrature of the two-dimensional map coordinates that identifies the map
		/// section to be drawn within the rectangular boundary of the data region.
		/// </summary>
		/// <value>
		/// A <see cref="MapView"/> value that indicates the boundary within which data is displayed.
		/// </value>
		/// <remarks>
		/// If the value of the <see cref="P:GrapeCity.QuaveRen.PageReportModel.MapViewport.MapLimits">MapLimits</see> property is set, the settings of MapView is ignored.
		/// </remarks>
		public MapView MapView { get; set; }

		/// <summary>
		/// Gets or sets the margin that is maintained around the map content before the data region border
		/// is drawn or any docking occurs.
		/// </summary>
		/// <value>
		/// A length value that indicates the size of the margin between the content and the data region border.
		/// </value>
		[ExpressionBaseTypeAttribute(typeof(Length)), DefaultValue(ContentMarginDefaultValue)]
		public ExpressionInfo ContentMargin { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="MapGridLines"/> that specifies the map grid lines (also known as meridians) that run vertically
		/// from pole to pole.
		/// </summary>
		public MapGridLines MapMeridians { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="MapGridLines"/> that specifies the map grid lines (also known as parallels) that run
		/// horizontally from east to west.
		/// </summary>
		public MapGridLines MapParallels { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether map grid appears in front of or behind a map.
		/// </summary>
		/// <value>
		/// <c>true</c> to display the map grid behind the map; <c>false</c> to display it in front of the map.
		/// </value>
		[ExpressionBaseTypeAttribute(typeof(bool)), DefaultValue(GridUnderContentDefaultValue)]
		public ExpressionInfo GridUnderContent { get; set; }

		/// <summary>
		/// Gets all of the expressions defined on this <see cref="MapViewport" /> object.
		/// </summary>
		/// <returns>A collection of <see cref="ExpressionInfo" /> objects defined on this <see cref="MapViewport" /> object.</returns>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// Null sub-objects are skipped so that a viewport with cleared grids, view or limits
			// still enumerates without error.
			IEnumerable<ExpressionInfo> result = base.GetExpressions();
			if (MapParallels != null)
				result = result.Concat(MapParallels.GetExpressions());
			if (MapMeridians != null)
				result = result.Concat(MapMeridians.GetExpressions());
			if (MapView != null)
				result = result.Concat(MapView.GetExpressions());
			if (MapLimits != null)
				result = result.Concat(MapLimits.GetExpressions());

			// The viewport's own expressions are appended last, in reverse of their declaration
			// order. Any of them that a caller has set to null appears here as a null entry.
			return result.Concat(new[] {
				GridUnderContent, ContentMargin, SimplificationResolution, MinimumZoom, MaximumZoom,
				ProjectionCenterY, ProjectionCenterX, MapProjection, MapCoordinateSystem });
		}
	}
}
