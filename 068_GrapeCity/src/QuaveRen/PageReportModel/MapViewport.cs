using GrapeCity.QuaveRen.Rdl;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
  /// <summary>
  /// Represents the map viewport that defines the spatial bounds and main properties 
  /// of the visible spatial data portion of a <see cref="MapLayer"/>.
  /// </summary>
  public sealed class MapViewport : MapSubItem
  {
    /// <summary>
    /// A Length string with a unit, unlike the unitless numeric defaults below; it is parsed as an
    /// expression, not converted here.
    /// </summary>
    internal const string ContentMarginDefaultValue = "10pt";
    /// <summary>
    /// Default value of the <see cref="MapCoordinateSystem"/> property.
    /// </summary>
    public const MapCoordinateSystem MapCoordinateSystemDefaultValue = PageReportModel.MapCoordinateSystem.Planar;
    /// <summary>
    /// The constructor sets the same value by name, so changing this constant alone does not change
    /// the projection a new viewport gets.
    /// </summary>
    internal const MapProjection MapProjectionDefaultValue = PageReportModel.MapProjection.Equirectangular;
    /// <summary>
    /// NaN is the default for both center coordinates; the constructor writes it through the
    /// invariant culture as "NaN".
    /// </summary>
    internal const double ProjectionCenterXDefaultValue = double.NaN;
    internal const double ProjectionCenterYDefaultValue = double.NaN;
    /// <summary>
    /// Default value of the <see cref="MaximumZoom"/> property.
    /// </summary>
    public const double MaximumZoomDefaultValue = 20000d;
    /// <summary>
    /// Default value of the <see cref="MinimumZoom"/> property.
    /// </summary>
    public const double MinimumZoomDefaultValue = 20d;
    /// <summary>
    /// Zero is the default resolution; the constructor stores it as a Float expression.
    /// </summary>
    internal const double SimplificationResolutionDefaultValue = 0d;
    /// <summary>
    /// The constructor builds its default from false.ToString(), which gives "False", not from this
    /// constant.
    /// </summary>
    internal const bool GridUnderContentDefaultValue = false;
    /// <summary>
    /// Default value of the <see cref="LabelFormat"/> property of the <see cref="MapCoordinateSystem.Planar"/>
    /// enum value of the <see cref="MapCoordinateSystem"/>.
    /// </summary>
    public const string PlanarLabelFormatDefaultValue = "#;#;0";
    /// <summary>
    /// Default value of the <see cref="LabelFormat"/> property of the <see cref="MapProjection.Longitude"/>
    /// enum value of the <see cref="MapProjection"/>.
    /// </summary>
    public const string GeographicalMeridiansLabelFormatDefaultValue = "#°E;#°W;0°";
    /// <summary>
    /// Default value of the <see cref="LabelFormat"/> property of the <see cref="MapProjection.Latitude"/>
    /// enum value of the <see cref="MapProjection"/>.
    /// </summary>
    public const string GeographicalParallelsLabelFormatDefaultValue = "#°N;#°S;0°";
    /// <summary>
    /// Default value of the <see cref="Width"/> property.
    /// </summary>
    public const string WidthDefaultValue = "100";
    /// <summary>
    /// Default value of the <see cref="Height"/> property.
    /// </summary>
    public const string HeightDefaultValue = "100";
    /// <summary>
    /// Default value of the <see cref="Left"/> property. 
    /// </summary>
    public const string LeftDefaultValue = "0";
    /// <summary>
    /// Default value of the <see cref="Top"/> property. 
    /// </summary>
    public const string TopDefaultValue = "0";

    /// <summary>
    /// Creates new MapViewport
    /// </summary>
    public MapViewport()
    {
      // The boolean is stored as the text "False" and becomes an expression through the explicit
      // cast.
      GridUnderContent = ((Enterprise.Data.Expressions.ExpressionInfo)false.ToString());
      // "10pt" is cast straight to an expression, keeping its unit for the Length base type.
      ContentMargin = ((Enterprise.Data.Expressions.ExpressionInfo)ContentMarginDefaultValue);
      // Enum names are stored as text, so renaming a MapCoordinateSystem member changes the
      // expression every new viewport gets.
      MapCoordinateSystem = ((Enterprise.Data.Expressions.ExpressionInfo)PageReportModel.MapCoordinateSystem.Planar.ToString());
      // Here "this." picks the property, because the bare name MapProjection is also the enum type
      // named in the attribute above.
      this.MapProjection = ((Enterprise.Data.Expressions.ExpressionInfo)PageReportModel.MapProjection.Equirectangular.ToString());
      // NaN written with the invariant culture gives "NaN" whatever the current culture.
      ProjectionCenterX = Enterprise.Data.Expressions.ExpressionInfo.Parse(double.NaN.ToString(CultureInfo.InvariantCulture),
        Enterprise.Data.Expressions.ExpressionResultType.Float);
      // Set the same way as the X coordinate, so both centers start as NaN.
      ProjectionCenterY = Enterprise.Data.Expressions.ExpressionInfo.Parse(double.NaN.ToString(CultureInfo.InvariantCulture),
        Enterprise.Data.Expressions.ExpressionResultType.Float);
      // The invariant culture gives "20000" with no group separator, so parsing does not depend on
      // the machine's culture.
      MaximumZoom = Enterprise.Data.Expressions.ExpressionInfo.Parse(MaximumZoomDefaultValue.ToString(CultureInfo.InvariantCulture),
        Enterprise.Data.Expressions.ExpressionResultType.Float);
      // This uses the current culture, unlike the other defaults; 20 has no decimal or group
      // separator, so its text is "20" under common cultures.
      MinimumZoom = Enterprise.Data.Expressions.ExpressionInfo.Parse(MinimumZoomDefaultValue.ToString(),
        Enterprise.Data.Expressions.ExpressionResultType.Float);
      // A resolution of 0 means every point is kept, since any nonzero distance counts as two
      // points being different.
      SimplificationResolution = Enterprise.Data.Expressions.ExpressionInfo.Parse(SimplificationResolutionDefaultValue.ToString(CultureInfo.InvariantCulture),
        Enterprise.Data.Expressions.ExpressionResultType.Float);
      // Every nested model is created here, so a new viewport never has null children; callers may
      // still assign null later.
      MapLimits = new MapLimits();
      MapMeridians = new MapGridLines();
      // Both grid line sets start with the planar format, which matches the default Planar system;
      // the degree formats are not applied here.
      MapMeridians.Style.Format = ((Enterprise.Data.Expressions.ExpressionInfo)PlanarLabelFormatDefaultValue);
      MapParallels = new MapGridLines();
      // Given its own assignment because MapParallels is a separate MapGridLines instance from
      // MapMeridians.
      MapParallels.Style.Format = ((Enterprise.Data.Expressions.ExpressionInfo)PlanarLabelFormatDefaultValue);
      // A custom view is the default; any MapView subclass can be assigned in its place.
      MapView = new MapCustomView();
    }

    /// <summary>
    /// Gets or sets, which geographic or planar coordinate system the <see cref="MapSpatialData"/> uses 
    /// for visualization on the map, when the <see cref="MapCoordinateSystem.Planar"/> coordinate system is used.
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(MapCoordinateSystem))]
    [DefaultValue(PageReportModel.MapCoordinateSystem.Planar)]
    public Enterprise.Data.Expressions.ExpressionInfo MapCoordinateSystem { get; set; }

    /// <summary>
    /// Gets or sets, which geographic or planar map projection the <see cref="MapSpatialData"/> uses 
    /// for visualization on the map,
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(MapProjection))]
    [DefaultValue(PageReportModel.MapProjection.Equirectangular)]
    public Enterprise.Data.Expressions.ExpressionInfo MapProjection { get; set; }

    /// <summary>
    /// Gets or sets the x coordinate of the projection center of the associated <see cref="MapSpatialData"/>.
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(double))]
    [DefaultValue(ProjectionCenterXDefaultValue)]
    public Enterprise.Data.Expressions.ExpressionInfo ProjectionCenterX { get; set; }

    /// <summary>
    /// Gets or sets the y coordinate of the projection center of the associated <see cref="MapSpatialData"/>.
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(double))]
    [DefaultValue(ProjectionCenterYDefaultValue)]
    public Enterprise.Data.Expressions.ExpressionInfo ProjectionCenterY { get; set; }

    /// <summary>
    /// Defines the vertical and horizontal limits (restrains along x and y axis).
    /// </summary>
    public MapLimits MapLimits { get; set; }

    /// <summary>
    /// Gets or sets the maximum map zoom value (percent of the original size).
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(double))]
    [DefaultValue(MaximumZoomDefaultValue)]
    public Enterprise.Data.Expressions.ExpressionInfo MaximumZoom { get; set; }

    /// <summary>
    /// Gets or sets the minimum map zoom value (percent of the original size).
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(double))]
    [DefaultValue(MinimumZoomDefaultValue)]
    public Enterprise.Data.Expressions.ExpressionInfo MinimumZoom { get; set; }

    /// <summary>
    /// Gets or sets the minimum distance (in map pixels) between two points to be considered not identical.
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(double))]
    [DefaultValue(SimplificationResolutionDefaultValue)]
    public Enterprise.Data.Expressions.ExpressionInfo SimplificationResolution { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="MapView"/> model.
    /// </summary>
    public MapView MapView { get; set; }

    /// <summary>
    /// Gets or sets the empty space (in points) between the borders of the map data area 
    /// and the margins which must not overlap in the process of positioning the data and the labels.
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(Length))]
    [DefaultValue(ContentMarginDefaultValue)]
    public Enterprise.Data.Expressions.ExpressionInfo ContentMargin { get; set; }

    /// <summary>
    /// Gets or sets the meridian grid lines <see cref="MapGridLines"/> data model for this map viewport.
    /// </summary>
    public MapGridLines MapMeridians { get; set; }

    /// <summary>
    /// Gets or sets the parallel grid lines <see cref="MapGridLines"/> data model for this map viewport.
    /// </summary>
    public MapGridLines MapParallels { get; set; }

    /// <summary>
    /// Defines if the grid (center point, the main title, meridian and parallel grid lines, 
    /// direction text positioned on them) must be rendered under the map data.
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(bool))]
    [DefaultValue(GridUnderContentDefaultValue)]
    public Enterprise.Data.Expressions.ExpressionInfo GridUnderContent { get; set; }

    /// <summary>
    /// Null children add nothing, but the nine scalar expressions are always added, even when a
    /// caller has set one to null.
    /// </summary>
    internal override IEnumerable<Enterprise.Data.Expressions.ExpressionInfo> GetExpressions()
    {
      // Children come before this viewport's own scalars, and the scalars run in reverse of their
      // declaration order, from GridUnderContent back to MapCoordinateSystem.
      return base.GetExpressions().
        Concat(MapParallels != null ? MapParallels.GetExpressions() : Enumerable.Empty<Enterprise.Data.Expressions.ExpressionInfo>()).
        Concat(MapMeridians != null ? MapMeridians.GetExpressions() : Enumerable.Empty<Enterprise.Data.Expressions.ExpressionInfo>()).
        Concat(MapView != null ? MapView.GetExpressions() : Enumerable.Empty<Enterprise.Data.Expressions.ExpressionInfo>()).
        Concat(MapLimits != null ? MapLimits.GetExpressions() : Enumerable.Empty<Enterprise.Data.Expressions.ExpressionInfo>()).
        Concat(new[] { GridUnderContent, ContentMargin, SimplificationResolution, MinimumZoom, MaximumZoom,
          ProjectionCenterY, ProjectionCenterX, MapProjection, MapCoordinateSystem });
    }
  }
}
