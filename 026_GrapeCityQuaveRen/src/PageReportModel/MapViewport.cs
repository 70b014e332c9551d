namespace GrapeCity.QuaveRen.PageReportModel
{
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.Rdl;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Represents a map viewport.
    /// </summary>
    public sealed class MapViewport : MapSubItem
    {
        /// <summary>
        /// Default value of the <see cref="MapProjection"/> property.
        /// </summary>
        internal const MapProjection MapProjectionDefaultValue = PageReportModel.MapProjection.Equirectangular;

        /// <summary>
        /// Default value of the <see cref="ProjectionCenterX"/> property.
        /// </summary>
        internal const double ProjectionCenterXDefaultValue = double.NaN;

        /// <summary>
        /// Default value of the <see cref="ProjectionCenterY"/> property.
        /// </summary>
        internal const double ProjectionCenterYDefaultValue = double.NaN;

        /// <summary>
        /// Default value of the <see cref="MaximumZoom"/> property.
        /// </summary>
        public const double MaximumZoomDefaultValue = 20000.0;

        /// <summary>
        /// Default value of the <see cref="MinimumZoom"/> property.
        /// </summary>
        public const double MinimumZoomDefaultValue = 20.0;

        /// <summary>
        /// Default value of the <see cref="SimplificationResolution"/> property.
        /// </summary>
        internal const double SimplificationResolutionDefaultValue = 0.0;

        /// <summary>
        /// Default value of the <see cref="GridUnderContent"/> property.
        /// </summary>
        internal const bool GridUnderContentDefaultValue = false;

        /// <summary>
        /// Default format for labels of planar coordinate system that can (not) contain decimal digits.
        /// </summary>
        public const string PlanarLabelFormatDefaultValue = "#;#;0";

        /// <summary>
        /// Default format for labels of geographical coordinate system used for latitude that can (not) contain decimal digits.
        /// </summary>
        public const string GeographicalMeridiansLabelFormatDefaultValue = "#°E;#°W;0°";

        /// <summary>
        /// Default format for labels of geographical coordinate system used for longitude that can (not) contain decimal digits.
        /// </summary>
        public const string GeographicalParallelsLabelFormatDefaultValue = "#°N;#°S;0°";

        /// <summary>
        /// Default value of the <see cref="MapSubItem.Width"/> property.
        /// </summary>
        public const string WidthDefaultValue = "100";

        /// <summary>
        /// Default value of the <see cref="MapSubItem.Height"/> property.
        /// </summary>
        public const string HeightDefaultValue = "100";

        /// <summary>
        /// Default value of the <see cref="MapSubItem.Left"/> property.
        /// </summary>
        public const string LeftDefaultValue = "0";

        /// <summary>
        /// Default value of the <see cref="MapSubItem.Top"/> property.
        /// </summary>
        public const string TopDefaultValue = "0";

        /// <summary>
        /// Default value of the <see cref="ContentMargin"/> property.
        /// </summary>
        internal const string ContentMarginDefaultValue = "10pt";

        /// <summary>
        /// Default value of the <see cref="MapCoordinateSystem"/> property.
        /// </summary>
        public const MapCoordinateSystem MapCoordinateSystemDefaultValue = PageReportModel.MapCoordinateSystem.Planar;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapViewport"/> class.
        /// </summary>
        public MapViewport()
        {
            // bool.ToString gives "False" with a capital letter; it is stored as text and is not
            // parsed as a boolean expression.
            GridUnderContent = ((ExpressionInfo)GridUnderContentDefaultValue.ToString());
            ContentMargin = ((ExpressionInfo)ContentMarginDefaultValue);
            // The enum names, Planar and Equirectangular, are stored as the expression text, so
            // renaming an enum member changes the default value written to reports.
            MapCoordinateSystem = (ExpressionInfo)MapCoordinateSystemDefaultValue.ToString();
            MapProjection = (ExpressionInfo)MapProjectionDefaultValue.ToString();
            // NaN formatted with the invariant culture gives "NaN", so by default the projection
            // centre holds a not-a-number float and no longitude or latitude is chosen.
            ProjectionCenterX = ExpressionInfo.Parse(ProjectionCenterXDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            ProjectionCenterY = ExpressionInfo.Parse(ProjectionCenterYDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            // The maximum zoom is 20000 and the minimum zoom is 20; both are percentages in the
            // same units as MapView.Zoom, whose default is 100.
            MaximumZoom = ExpressionInfo.Parse(MaximumZoomDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            // Unlike the other numeric defaults, this one is formatted with the current culture;
            // it gives "20" only because the value has no fractional part.
            MinimumZoom = ExpressionInfo.Parse(MinimumZoomDefaultValue.ToString(), ExpressionResultType.Float);
            SimplificationResolution = ExpressionInfo.Parse(SimplificationResolutionDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            // Every sub-object is created here, but the properties have public setters and may be
            // set to null later, which is why GetExpressions checks each one for null.
            MapLimits = new MapLimits();
            MapMeridians = new MapGridLines();
            // Both grid-line sets begin with the planar label format, which matches the Planar
            // coordinate system default; the geographical degree formats are never applied here.
            MapMeridians.Style.Format = (ExpressionInfo)PlanarLabelFormatDefaultValue;
            MapParallels = new MapGridLines();
            MapParallels.Style.Format = (ExpressionInfo)PlanarLabelFormatDefaultValue;
            // A new viewport starts with a custom view, so the initial zoom comes from MapView's
            // 100 percent default.
            MapView = new MapCustomView();
        }

        /// <summary>
        /// Defines the coordinate system of the map. Valid values are of the <see cref="PageReportModel.MapCoordinateSystem"/> enumeration.
        /// The default value is <see cref="PageReportModel.MapCoordinateSystem.Planar"/>.
        /// </summary>
        [DefaultValue(MapCoordinateSystemDefaultValue)]
        [ExpressionBaseType(typeof(MapCoordinateSystem))]
        public ExpressionInfo MapCoordinateSystem { get; set; }

        /// <summary>
        /// Defines a type of map projection. Valid values are of the <see cref="PageReportModel.MapProjection"/> enumeration.
        /// The default value is <see cref="PageReportModel.MapProjection.Equirectangular"/>.
        /// </summary>
        [DefaultValue(MapProjectionDefaultValue)]
        [ExpressionBaseType(typeof(MapProjection))]
        public ExpressionInfo MapProjection { get; set; }

        /// <summary>
        /// Defines a longitude to set the center of the projection (default unit is degrees).Possible values are floating point numbers and expressions that evaluate
        /// to a floating point number.
        /// </summary>
        [DefaultValue(ProjectionCenterXDefaultValue)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo ProjectionCenterX { get; set; }

        /// <summary>
        /// Defines a latitude to set the center of the projection (default unit is degrees).Possible values are floating point numbers and expressions that evaluate
        /// to a floating point number.
        /// </summary>
        [DefaultValue(ProjectionCenterYDefaultValue)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo ProjectionCenterY { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="MapLimits"/> object that specifies boundaries on viewable area of the <see cref="MapViewport"/> object.
        /// </summary>
        public MapLimits MapLimits { get; set; }

        /// <summary>
        /// Gets or sets a float value that specifies max zoom of the <see cref="MapViewport"/> object. Valid values are positive floats. The default value is 20000.
        /// </summary>
        [DefaultValue(MaximumZoomDefaultValue)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo MaximumZoom { get; set; }

        /// <summary>
        /// Gets or sets a float value that specifies min zoom of the <see cref="MapViewport"/> object. Valid values are positive floats. The default value is 20.
        /// </summary>
        [DefaultValue(MinimumZoomDefaultValue)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo MinimumZoom { get; set; }

        /// <summary>
        /// Gets or sets a float value that specifies vector rendering resolution in points of the <see cref="MapViewport"/> object. Valid values are floats and expressions resulting with floats. The default value is 0.
        /// </summary>
        [DefaultValue(SimplificationResolutionDefaultValue)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo SimplificationResolution { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="MapView"/> object that determines the initial view of the <see cref="MapViewport"/> object.
        /// </summary>
        public MapView MapView { get; set; }

        /// <summary>
        /// Gets or sets the distance between the map viewport content area and the boundaries of its surrounding data element. The default value is 10pt.
        /// </summary>
        [DefaultValue("10pt")]
        [ExpressionBaseType(typeof(Length))]
        public ExpressionInfo ContentMargin { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="MapGridLines"/> object that specifies properties for the meridians of the <see cref="MapViewport"/> object.
        /// </summary>
        public MapGridLines MapMeridians { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="MapGridLines"/> object that specifies properties for the parallels of the <see cref="MapViewport"/> object.
        /// </summary>
        public MapGridLines MapParallels { get; set; }

        /// <summary>
        /// Gets or sets a boolean expression that indicates whether the grid lines are painted under (true) or over (false) map contents. The default value is false.
        /// </summary>
        [DefaultValue(GridUnderContentDefaultValue)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo GridUnderContent { get; set; }

        /// <summary>
        /// GetExpressions method is used to collect expressions.
        /// </summary>
        /// <returns>Expressions collection.</returns>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Null sub-objects are swapped for empty arrays, but the scalar properties at the end
            // are added without a check, so a null property shows up as a null entry in the
            // result.
            return base.GetExpressions()
                .Concat(MapParallels != null
                    ? MapParallels.GetExpressions()
                    : new ExpressionInfo[] { })
                .Concat(MapMeridians != null
                    ? MapMeridians.GetExpressions()
                    : new ExpressionInfo[] { })
                .Concat(MapView != null
                    ? MapView.GetExpressions()
                    : new ExpressionInfo[] { })
                .Concat(MapLimits != null
                    ? MapLimits.GetExpressions()
                    : new ExpressionInfo[] { })
                .Concat(new ExpressionInfo[] { GridUnderContent, ContentMargin, SimplificationResolution, MinimumZoom, MaximumZoom, ProjectionCenterY,
                        ProjectionCenterX, MapProjection, MapCoordinateSystem, });
        }
    }
}
