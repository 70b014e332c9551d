/*
 * Exposes a report map's viewport settings to rendering, evaluating each definition expression
 * only on first read and caching it in a Lazy. Enumerated settings fall back to planar coordinates
 * and equirectangular projection, and the content margin to 10pt. Effective limits are resolved
 * from the coordinate system, the definition's explicit limits (the nested RomMapLimits) and the
 * bounds of elements in visible vector layers. An unset projection centre falls back to the middle
 * of those limits, and the view object is chosen by the definition's concrete view type.
 */
using System;
using System.Linq;
using Afi = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using Ifx = GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  /// <summary>
  /// Hidden from IntelliSense in consuming code, though still public.
  /// </summary>
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public class MapViewport : MapSubItem, Afi.IMapViewport
  {
    private readonly System.Lazy<Afi::MapCoordinateSystem> _mapCoordinateSystem;
    private readonly System.Lazy<Afi::MapProjection> _mapProjection;
    private readonly System.Lazy<Afi::IMapLimits> _mapLimits;
    private readonly System.Lazy<Afi::IMapView> _mapView;
    private readonly System.Lazy<Afi::IMapGridLines> _mapMeridians;
    private readonly System.Lazy<Afi::IMapGridLines> _mapParallels;
    private readonly System.Lazy<PageReportModel.Length> _contentMargin;
    private readonly System.Lazy<double> _projectionCenterX;
    private readonly System.Lazy<double> _projectionCenterY;
    private readonly System.Lazy<double> _maximumZoom;
    private readonly System.Lazy<double> _minimumZoom;
    private readonly System.Lazy<double> _simplificationResolution;
    private readonly System.Lazy<bool> _gridUnderContext;
    /// <summary>
    /// Only map is checked here; definition, evaluator, styleFactory and shadowIntensity go to the
    /// base and are captured by the lazies below, so construction itself evaluates no expressions.
    /// </summary>
    public MapViewport(Extensibility.Rendering.Components.Map.IMap map, PageReportModel.MapViewport definition, Ifx::IExpressionEvaluatorService evaluator, IStyleFactory styleFactory, Lazy<double> shadowIntensity) : base(definition, evaluator, styleFactory, shadowIntensity)
    {
      if (map == null) throw new ArgumentNullException(nameof(map));
      _mapCoordinateSystem = new Lazy<Extensibility.Rendering.Components.Map.MapCoordinateSystem>(() => evaluator.Evaluate(definition.MapCoordinateSystem, Extensibility.Rendering.Components.Map.MapCoordinateSystem.Planar));
      _mapProjection = new Lazy<Extensibility.Rendering.Components.Map.MapProjection>(() => evaluator.Evaluate(definition.MapProjection, Extensibility.Rendering.Components.Map.MapProjection.Equirectangular));
      _mapView = new Lazy<Extensibility.Rendering.Components.Map.IMapView>(() => CreateMapView(definition.MapView, map, evaluator));
      _mapMeridians = new Lazy<Extensibility.Rendering.Components.Map.IMapGridLines>(() => new Core.Rendering.Charts.MapGridLinesPrimary(definition.MapMeridians, evaluator, styleFactory));
      _mapParallels = new Lazy<Extensibility.Rendering.Components.Map.IMapGridLines>(() => new Core.Rendering.Charts.MapGridLinesSecondary(definition.MapParallels, evaluator, styleFactory));
      // Evaluated as a length string, with "10pt" used when the expression yields nothing, then
      // cast to the model's Length type.
      _contentMargin = new Lazy<PageReportModel.Length>(() => (PageReportModel.Length)evaluator.EvaluateLength(definition.ContentMargin, "10pt"));
      _projectionCenterX = new Lazy<double>(() =>
      {
        // NaN marks "not set", because it is passed as the default and a real centre is never NaN.
        var value = evaluator.Evaluate(definition.ProjectionCenterX, double.NaN);
        // Reading this forces MapLimits and, through it, the coordinate system; e.g. limits -180
        // to 180 give a centre of 0.
        return double.IsNaN(value) ? (MapLimits.MinimumX + MapLimits.MaximumX) / 2 : value;
      });
      _projectionCenterY = new Lazy<double>(() =>
      {
        var value = evaluator.Evaluate(definition.ProjectionCenterY, double.NaN);
        return double.IsNaN(value) ? (MapLimits.MinimumY + MapLimits.MaximumY) / 2 : value;
      });
      _maximumZoom = new Lazy<double>(() => evaluator.Evaluate<double>(definition.MaximumZoom));
      _minimumZoom = new Lazy<double>(() => evaluator.Evaluate<double>(definition.MinimumZoom));
      _simplificationResolution = new Lazy<double>(() => evaluator.Evaluate<double>(definition.SimplificationResolution));
      _gridUnderContext = new Lazy<bool>(() => evaluator.Evaluate<bool>(definition.GridUnderContent));
      // Deferred because collecting element bounds walks every visible vector layer; the spatial
      // side takes elements from Visible IMapVectorLayer layers only and passes them through a
      // limiter configured with the map's maximum element and point counts.
      _mapLimits = new Lazy<Extensibility.Rendering.Components.Map.IMapLimits>(() =>
      {
        // ResolvedMapLimits receives both the explicit definition limits and the computed spatial
        // limits, together with the coordinate system.
        return new Core.Rendering.Charts.ResolvedMapLimits(
          MapCoordinateSystem,
          new RomMapLimits(definition.MapLimits, evaluator),
          new Core.Rendering.Charts.SpatialElementLimits(
                new Core.Rendering.Charts.MapSpatialElementLimiter(map.MaximumSpatialElementCount, map.MaximumTotalPointCount).Enumerate(map.Layers.OfType<Extensibility.Rendering.Components.Map.IMapVectorLayer>().Where(x => x.VisibilityMode == Extensibility.Rendering.Components.Map.MapVisibilityMode.Visible).SelectMany(x => x.Elements))
              )
          );
      });
    }
    public Afi::MapCoordinateSystem MapCoordinateSystem => _mapCoordinateSystem.Value;
    public Afi::MapProjection MapProjection => _mapProjection.Value;
    public Afi::IMapLimits MapLimits => _mapLimits.Value;
    public Afi::IMapView MapView => _mapView.Value;
    public Afi::IMapGridLines MapMeridians => _mapMeridians.Value;
    public Afi::IMapGridLines MapParallels => _mapParallels.Value;
    public PageReportModel.Length ContentMargin => _contentMargin.Value;
    public double ProjectionCenterX => _projectionCenterX.Value;
    public double ProjectionCenterY => _projectionCenterY.Value;
    public double MaximumZoom => _maximumZoom.Value;
    public double MinimumZoom => _minimumZoom.Value;
    public double SimplificationResolution => _simplificationResolution.Value;
    public bool GridUnderContent => _gridUnderContext.Value;
    /// <summary>
    /// Plain settable value, unlike the other members, which are all derived from the definition.
    /// </summary>
    public double ScaleFactor { get; set; }
    /// <summary>
    /// Picks the view implementation from the runtime type of the definition; element and
    /// data-bound views also receive the map, the custom view only the definition and evaluator.
    /// </summary>
    private static Afi::IMapView CreateMapView(PageReportModel.MapView definition, Extensibility.Rendering.Components.Map.IMap map, Ifx::IExpressionEvaluatorService evaluator)
    {
      switch (definition)
      {
        case PageReportModel.MapCustomView custom:
          return new Core.Rendering.Charts.MapCustomView2(custom, evaluator);
        case PageReportModel.MapElementView element:
          return new Core.Rendering.Charts.LayerElementView(element, map, evaluator);
        case PageReportModel.MapDataBoundView dataBound:
          return new Core.Rendering.Charts.DataBoundSpatialElements(dataBound, map, evaluator);
        default:
          // Any MapView subtype not listed above fails here at first access to MapView, not at
          // construction.
          throw new InvalidOperationException("Unknown map view type: " + definition.GetType().Name);
      }
    }

    /// <summary>
    /// Limits taken straight from the definition's MinimumX/MaximumX/MinimumY/MaximumY expressions,
    /// each evaluated independently and cached on first read; no fallback value is supplied to the
    /// evaluator.
    /// </summary>
    private sealed class RomMapLimits : Afi::IMapLimits
    {
      private readonly System.Lazy<double> _minimumX;
      private readonly System.Lazy<double> _maximumX;
      private readonly System.Lazy<double> _minimumY;
      private readonly System.Lazy<double> _maximumY;
      public RomMapLimits(PageReportModel.MapLimits definition, Ifx::IExpressionEvaluatorService evaluator)
      {
        if (definition == null) throw new ArgumentNullException(nameof(definition));
        if (evaluator == null) throw new ArgumentNullException(nameof(evaluator));
        _minimumX = new Lazy<double>(() => evaluator.Evaluate<double>(definition.MinimumX));
        _maximumX = new Lazy<double>(() => evaluator.Evaluate<double>(definition.MaximumX));
        _minimumY = new Lazy<double>(() => evaluator.Evaluate<double>(definition.MinimumY));
        _maximumY = new Lazy<double>(() => evaluator.Evaluate<double>(definition.MaximumY));
      }

      public double MaximumY => _maximumY.Value;
      public double MinimumY => _minimumY.Value;
      public double MaximumX => _maximumX.Value;
      public double MinimumX => _minimumX.Value;
    }
  }
}
