using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies a viewport of the map.
    /// </summary>
    public sealed class MapViewport : MapSubItem
    {
        internal const string ContentMarginDefaultValue = "10pt";
        public const MapCoordinateSystem MapCoordinateSystemDefaultValue = PageReportModel.MapCoordinateSystem.Planar;
        internal const MapProjection MapProjectionDefaultValue = PageReportModel.MapProjection.Equirectangular;
        internal const double ProjectionCenterXDefaultValue = double.NaN;
        internal const double ProjectionCenterYDefaultValue = double.NaN;
        public const double MaximumZoomDefaultValue = 20000;
        public const double MinimumZoomDefaultValue = 20;
        internal const double SimplificationResolutionDefaultValue = 0;
        internal const bool GridUnderContentDefaultValue = false;
        public const string PlanarLabelFormatDefaultValue = "#;#;0";
        public const string GeographicalMeridiansLabelFormatDefaultValue = "#°E;#°W;0°";
        public const string GeographicalParallelsLabelFormatDefaultValue = "#°N;#°S;0°";
        public const string WidthDefaultValue = "100";
        public const string HeightDefaultValue = "100";
        public const string LeftDefaultValue = "0";
        public const string TopDefaultValue = "0";

        /// <summary>
        /// Initializes a new instance of the <see cref="MapViewport"/> class.
        /// </summary>
        public MapViewport()
        {
            // bool.ToString gives "False", which becomes the text of the GridUnderContent
            // expression.
            GridUnderContent = false.ToString();
            ContentMargin = ContentMarginDefaultValue;
            // Enum names are stored as text so each property remains an expression that a report
            // can override.
            MapCoordinateSystem = PageReportModel.MapCoordinateSystem.Planar.ToString();
            MapProjection = PageReportModel.MapProjection.Equirectangular.ToString();
            // NaN is the default center for both axes, formatted as "NaN" with the invariant
            // culture, so no center value is set until one is given.
            ProjectionCenterX = ExpressionInfo.Parse(
                double.NaN.ToString(CultureInfo.InvariantCulture),
                ExpressionResultType.Float
            );
            ProjectionCenterY = ExpressionInfo.Parse(
                double.NaN.ToString(CultureInfo.InvariantCulture),
                ExpressionResultType.Float
            );
            // With the defaults the zoom range runs from 20 to 20000.
            MaximumZoom = ExpressionInfo.Parse(
                MaximumZoomDefaultValue.ToString(CultureInfo.InvariantCulture),
                ExpressionResultType.Float
            );
            // This call uses the current culture, unlike the other defaults; for whole numbers
            // such as 20 the text is the same, but a fractional default could parse differently.
            MinimumZoom = ExpressionInfo.Parse(
                MinimumZoomDefaultValue.ToString(),
                ExpressionResultType.Float
            );
            // A resolution of 0 means no points fall below it, so none are dropped by
            // simplification.
            SimplificationResolution = ExpressionInfo.Parse(
                0D.ToString(CultureInfo.InvariantCulture),
                ExpressionResultType.Float
            );
            // The nested parts are created here, yet their setters accept null, which is why
            // GetExpressions checks each one.
            MapLimits = new MapLimits();
            MapMeridians = new MapGridLines();
            // Both grid line sets start with the planar label format "#;#;0", even though separate
            // geographic formats exist for meridians and parallels; the planar format shows
            // positive and negative values without a sign and zero as "0".
            MapMeridians.Style.Format = PlanarLabelFormatDefaultValue;
            MapParallels = new MapGridLines();
            MapParallels.Style.Format = PlanarLabelFormatDefaultValue;
            // A custom view is the default, even though the property type is the more general
            // MapView.
            MapView = new MapCustomView();
        }

        /// <summary>
        /// Gets or sets an expression that specifies the map coordinate system.
        /// </summary>
        [ExpressionBaseType(typeof(MapCoordinateSystem))]
        [DefaultValue(PageReportModel.MapCoordinateSystem.Planar)]
        public ExpressionInfo MapCoordinateSystem { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies a method of projecting points on a sphere or on an ellipsoid onto a flat surface.
        /// </summary>
        [ExpressionBaseType(typeof(MapProjection))]
        [DefaultValue(PageReportModel.MapProjection.Equirectangular)]
        public ExpressionInfo MapProjection { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies the longitude of the point where the projection is centered.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(double.NaN)]
        public ExpressionInfo ProjectionCenterX { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies the latitude of the point where the projection is centered.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(double.NaN)]
        public ExpressionInfo ProjectionCenterY { get; set; }

        /// <summary>
        /// Gets a <see cref="MapLimits"/> that contains information about latitude and longitude scope.
        /// </summary>
        public MapLimits MapLimits { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies the maximum zoom.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(MaximumZoomDefaultValue)]
        public ExpressionInfo MaximumZoom { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies the minimum zoom.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(MinimumZoomDefaultValue)]
        public ExpressionInfo MinimumZoom { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies the simplification resolution in points that is calculated in a linear measure and will ignore all points, which are less than this resolution.
        /// </summary>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(SimplificationResolutionDefaultValue)]
        public ExpressionInfo SimplificationResolution { get; set; }

        /// <summary>
        /// Gets a <see cref="MapCustomView"/> that specifies a certain area of the map to display.
        /// </summary>
        public MapView MapView { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies the margin between the inner rectangle and all map elements.
        /// </summary>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(ContentMarginDefaultValue)]
        public ExpressionInfo ContentMargin { get; set; }

        /// <summary>
        /// Gets or sets <see cref="MapGridLines"/> that represent the meridians.
        /// </summary>
        public MapGridLines MapMeridians { get; set; }

        /// <summary>
        /// Gets or sets <see cref="MapGridLines"/> that represent the parallels.
        /// </summary>
        public MapGridLines MapParallels { get; set; }

        /// <summary>
        /// Gets or sets an expression that specifies whether the grid is behind the content, thus appearing on top of it.
        /// </summary>
        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(GridUnderContentDefaultValue)]
        public ExpressionInfo GridUnderContent { get; set; }

        /// <summary>
        /// Collects the expressions of this viewport and its nested parts so they can be evaluated
        /// together.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var expressionInfos = base.GetExpressions();
            // Nested parts set to null are skipped so the enumeration never dereferences them.
            if (MapParallels != null)
            {
                expressionInfos = expressionInfos.Concat(MapParallels.GetExpressions());
            }
            if (MapMeridians != null)
            {
                expressionInfos = expressionInfos.Concat(MapMeridians.GetExpressions());
            }
            if (MapView != null)
            {
                expressionInfos = expressionInfos.Concat(MapView.GetExpressions());
            }
            if (MapLimits != null)
            {
                expressionInfos = expressionInfos.Concat(MapLimits.GetExpressions());
            }
            // The viewport's own expressions come last, listed in reverse order of the
            // constructor.
            return expressionInfos.Concat(
                new[]
                {
                    GridUnderContent,
                    ContentMargin,
                    SimplificationResolution,
                    MinimumZoom,
                    MaximumZoom,
                    ProjectionCenterY,
                    ProjectionCenterX,
                    MapProjection,
                    MapCoordinateSystem,
                }
            );
        }
    }
}
