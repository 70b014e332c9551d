using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Map.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using ReportsCoreNumerical = GrapeCity.QuaveRen.Core.Rendering.Tools.Numerical;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    /// <summary>
    /// Performs actual map rendering.
    /// </summary>
    internal sealed class MapViewportRenderer : IMapItemRenderer, IMapTransform
    {
        private const int GridLineCurvePointsNumber = 100;

        /// <summary>
        /// Number of twips per point.
        /// </summary>
        public const float TWIPSPERPOINT = 20;

        private static class MessageSettings
        {
            public const string FontName = "Tahoma";
            public const float FontSize = 9.0F;
            public static readonly Color ForeColor = Color.FromArgb(255, 255, 0, 0);
            public static readonly Color BackColor = Color.FromArgb(0xAA, 0xFF, 0xFF, 0xFF);
            public static readonly Color BorderColor = Color.FromArgb(0xAA, 200, 200, 200);
        }

        private static class CopyrightSettings
        {
            public const string FontName = "Tahoma";
            public const float FontSize = 7.0F;
            public static readonly Color ForeColor = Color.FromArgb(255, 125, 125, 125);
        }

        private IMapTransform _transforms;

        // Transformation parameters.
        private RectangleF _canvasRect;
        private RectangleF _mapViewRect;
        private MapCoordinateSystem _coordinateSystem;
        private MapProjection _projection;
        private float _projectionCenterX;
        private float _projectionCenterY;
        private float _centerX;
        private float _centerY;
        private MapViewCenterUnits _centerUnits;
        private float _zoom;

        private readonly IMapViewport _viewport;
        private readonly IMapLicenseProvider _licenseProvider;
        private readonly IItemCollection<IMapLayer> _layers;

        private ViewportLayoutStrategy _layout;
        private readonly int? _maxSpatialElementCount;
        private readonly int? _maxTotalPointsCount;
        private readonly List<string> _tileErrors = new List<string>();
        private readonly List<string> _tileCopyrights = new List<string>();
        private readonly IMapTileProviderFactory _tileProviderFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapViewportRenderer"/> class.
        /// </summary>
        /// <param name="viewport">Map viewport.</param>
        /// <param name="licenseProvider">application level license provider.</param>
        /// <param name="layers">Map viewport layers.</param>
        /// <param name="map">Map that owns viewport.</param>
        /// <param name="tileProviderFactory">Map tile provider.</param>
        public MapViewportRenderer(IMapViewport viewport, IMapLicenseProvider licenseProvider, IEnumerable<IMapLayer> layers, IMap map, IMapTileProviderFactory tileProviderFactory)
        {
            if (layers == null)
                throw new ArgumentNullException("layers");
            if (map == null)
                throw new ArgumentNullException("map");

            _viewport = viewport ?? throw new ArgumentNullException("viewport");
            _licenseProvider = licenseProvider ?? throw new ArgumentNullException("licenseProvider");
            _layers = layers.ToItemCollection();
            _tileProviderFactory = tileProviderFactory;
            // Null limits are passed on to the constraint, which decides how an absent limit
            // behaves.
            _maxSpatialElementCount = map.MaximumSpatialElementCount;
            _maxTotalPointsCount = map.MaximumTotalPointCount;

            // Initialize with default parameters.
            CenterX = 50.0f;
            CenterY = 50.0f;
            CenterUnits = MapViewCenterUnits.Percents;
            Zoom = 100.0f;
        }

        /// <summary>
        /// Gets or sets the X value of center.
        /// </summary>
        public float CenterX
        {
            get => _centerX;
            set
            {
                InvalidateTransform();
                _centerX = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y value of center.
        /// </summary>
        public float CenterY
        {
            get => _centerY;
            set
            {
                InvalidateTransform();
                _centerY = value;
            }
        }

        /// <summary>
        /// Gets or sets the center units.
        /// </summary>
        public MapViewCenterUnits CenterUnits 
        {
            get => _centerUnits;
            set
            {
                InvalidateTransform();
                _centerUnits = value;
            }
        }

        /// <summary>
        /// Gets or sets the zoom of view.
        /// </summary>
        public float Zoom 
        {
            get => _zoom;
            set
            {
                InvalidateTransform();
                _zoom = value;
            }
        }

        /// <summary>
        /// Gets or sets the coordinate system.
        /// </summary>
        public MapCoordinateSystem CoordinateSystem
        {
            get => _coordinateSystem;
            set
            {
                InvalidateTransform();
                _coordinateSystem = value;
            }
        }

        /// <summary>
        /// Gets or sets the projection applying to content.
        /// </summary>
        public MapProjection Projection
        {
            get => _projection;
            set
            {
                InvalidateTransform();
                _projection = value;
            }
        }

        /// <summary>
        /// Gets or sets the longitude of projection center.
        /// </summary>
        public float ProjectionCenterX
        {
            get => _projectionCenterX;
            set
            {
                InvalidateTransform();
                _projectionCenterX = value;
            }
        }

        /// <summary>
        /// Gets or sets the latitude of projection center.
        /// </summary>
        public float ProjectionCenterY
        {
            get => _projectionCenterY;
            set
            {
                InvalidateTransform();
                _projectionCenterY = value;
            }
        }

        /// <summary>
        /// Gets or sets source canvas rectangle.
        /// </summary>
        public RectangleF CanvasViewRect
        { 
            get => _canvasRect; 
            set
            {
                InvalidateTransform();
                _canvasRect = value;
            }
        }

        /// <summary>
        /// Gets or sets source map rectangle.
        /// </summary>
        public RectangleF MapViewRect
        { 
            get => _mapViewRect; 
            set
            {
                InvalidateTransform();
                _mapViewRect = value;
            }
        }

        /// <summary>
        /// Gets bool value indicating whether layer is to be rendered.
        /// </summary>
        public bool IsLayerVisible(IMapLayer layer)
        {
            switch (layer.VisibilityMode)
            {
                case MapVisibilityMode.Hidden:
                    return false;
                case MapVisibilityMode.ZoomBased:
                    return !(layer is IMapTileLayer && Projection != MapProjection.Mercator) &&
                        layer.MinZoom <= Zoom && Zoom <= layer.MaxZoom;
                default:
                    // In the default mode, tile layers only show under Mercator. The tiles are
                    // only drawn for that projection.
                    if (layer is IMapTileLayer && Projection != MapProjection.Mercator)
                        return false;
                    return true;
            }
        }

        /// <summary>
        /// Measures map viewport.
        /// </summary>
        /// <param name="tm">Text metrics.</param>
        /// <param name="canvas">The canvas to use for measurements.</param>
        /// <param name="constraints">Contstraints on available viewport size.</param>
        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
        {
            return SizeF.Empty;
        }

        /// <summary>
        /// Layout map viewport.
        /// </summary>
        /// <param name="tm">Text metrics.</param>
        /// <param name="formatProvider"/>
        public void Layout(ITextMetricsProvider tm, IFormatProvider formatProvider)
        {
            _layout = new ViewportLayoutStrategy(_viewport, tm, formatProvider);
        }

        public void RenderErrors(IMapRenderDevice device)
        {
            if (_tileErrors.Count > 0)
            {
                RenderTilesError(device, _tileErrors[0]);
            }

            if (!_licenseProvider.IsLicensed && !string.IsNullOrWhiteSpace(_licenseProvider.MapLicenseBanner))
            {
                RenderLicenseMessage(device, _licenseProvider.MapLicenseBanner);
            }
        }
        
        public void RenderTileCopyrights(IMapRenderDevice device)
        {
            if (_tileCopyrights.Count > 0)
            {
                RenderTilesCopyright(device.Canvas, _tileCopyrights[0]);
            }
        }

        /// <summary>
        /// Renders map on the device with the specified configuration.
        /// </summary>
        public void Render(IMapRenderDevice device, RectangleF viewportRect)
        {
            Layout(device.TextMetricsProvider, device.Culture);
            var canvas = device.Canvas;

            var margin = _viewport.ContentMargin.ToTwips();
            RectangleF mapRect = new RectangleF(viewportRect.X + margin, viewportRect.Y + margin, viewportRect.Width - 2 * margin, viewportRect.Height - 2 * margin);

            var limits = _viewport.MapLimits;
            RectangleF contentBounds = new RectangleF((float) limits.MinimumX, (float) limits.MinimumY, (float) (limits.MaximumX - limits.MinimumX), (float) (limits.MaximumY - limits.MinimumY));
            CanvasViewRect = mapRect;
            MapViewRect = contentBounds;
            Projection = _viewport.MapProjection;
            CoordinateSystem = _viewport.MapCoordinateSystem;
            // Deserialized projection centers may arrive as NaN. Mapping them to 0 keeps NaN out
            // of the cached transform.
            Func<double, float> nanAwareCast = x => { return double.IsNaN(x) ? 0 : (float)x; }; // Handle Nan values that appear after json deserialization
            ProjectionCenterX = nanAwareCast(_viewport.ProjectionCenterX);
            ProjectionCenterY = nanAwareCast(_viewport.ProjectionCenterY);

            var view = _viewport.MapView;
            if (view != null)
            {
                CenterX = (float) view.CenterX;
                CenterY = (float) view.CenterY;
                CenterUnits = view.CenterUnits;
                Zoom = (float) view.Zoom;
            }

            // The scale factor depends on center, zoom and projection, so it is computed only
            // after all of them are assigned above.
            _viewport.ScaleFactor = CalculateScaleFactor();

            // Prepare map size and content for render 
            canvas.RenderShadow(_viewport.Style, viewportRect, _viewport.ShadowIntensity);
            canvas.RenderBackdrop(_viewport.Style, viewportRect);
            _tileErrors.Clear();
            _tileCopyrights.Clear();
            try
            {
                // Clipping is scoped by Push and Pop so the border drawn afterwards is not clipped
                // to the viewport.
                canvas.PushState();
                canvas.IntersectClip(viewportRect);

                // The grid is drawn either before or after the layers. Which one depends on
                // whether it should sit under or over the content.
                if (_viewport.GridUnderContent)
                {
                    RenderGrid(device.Canvas, viewportRect);
                }

                RenderLayers(device);

                if (!_viewport.GridUnderContent)
                {
                    RenderGrid(device.Canvas, viewportRect);
                }
            }
            finally
            {
                canvas.PopState();
            }

            canvas.RenderBorder(_viewport.Style, viewportRect);
        }

        /// <summary>
        /// Calculates the scale factor as the koefficient of current map transormation.
        /// It's the ratio of twips and kilometers.
        /// </summary>
        private float CalculateScaleFactor()
        {
            var mapMinY = _viewport.MapLimits.MinimumY;
            var mapMaxY = _viewport.MapLimits.MaximumY;
            var mapMinX = (float)_viewport.MapLimits.MinimumX;
            var mapMaxX = (float)_viewport.MapLimits.MaximumX;
            // Gives zero when the limits have no latitude extent, because the parallel length and
            // center search would be degenerate.
            if (mapMaxY - mapMinY < double.Epsilon)
                return 0;
            float latitude;
            if (CenterUnits == MapViewCenterUnits.Coordinates && !float.IsNaN(CenterY))
            {
                latitude = CenterY;
            }
            else
            {
                var centerYPercent = float.IsNaN(CenterY) ? 50f : CenterY;
                var longitude = (mapMaxX + mapMinX) / 2; // center longitude
                var centralMeredian = Transform(new[]
                                                {
                                                    new PointF(longitude, (float)mapMinY),
                                                    new PointF(longitude, (float)mapMaxY),
                                                })
                                    .ToArray();
                // Converts the percent center into a twip Y along the central meridian. Point [1]
                // is the top limit, so 0 percent maps to the top.
                var mapContentCenterTwips = centralMeredian[1].Y - centerYPercent * (centralMeredian[1].Y - centralMeredian[0].Y) / 100;
                // Searches the latitude range for the latitude whose projected Y is closest to
                // that twip target. This is needed because the projection makes the latitude-to-Y
                // mapping non-linear.
                latitude = ReportsCoreNumerical.Min((float)mapMinY,
                                                    (float)mapMaxY,
                                                    f => Math.Abs(Transform(new[] {new PointF(longitude, f), })
                                                                    .First().Y - mapContentCenterTwips))
                                               .X;
            }

            // The clamp keeps the latitude inside the limits even when a coordinate center lies
            // outside them.
            latitude = (float)Math.Max(latitude, mapMinY);
            latitude = (float)Math.Min(latitude, mapMaxY);
            // calculate length of parallel in kilometers
            var len = ApproxLatitudeLength(latitude, mapMinX, mapMaxX);
            var meridianLength = Math.Abs(mapMaxX - mapMinX);
            // The earth's equatorial circumference times cos(latitude) is the real length of the
            // parallel. It is scaled by the fraction of 360 degrees shown, then divided by that
            // parallel's drawn length in twips. At latitude 60 across the full 360 degrees, the
            // numerator is about 20037.5 km.
            return (float)(40075.017986394196d * Math.Cos(latitude * 2 * Math.PI / 360d) * meridianLength / 360d / len);
        }

        private float ApproxLatitudeLength(float latitude, float longMin, float longMax)
        {
            // Measures the projected parallel as a polyline sampled at 512 points, so curved
            // parallels are measured along the curve instead of as a straight chord.
            return ReportsCoreNumerical.Length(
                f => { return Transform(new PointF[] { new PointF(f, latitude) }).First(); },
                longMin,
                longMax,
                512);
        }

        /// <summary>
        /// Renders map layers.
        /// </summary>
        /// <param name="device">Render device.</param>
        private void RenderLayers(IMapRenderDevice device)
        {
            var constraint = new SpatialElementConstraint(_maxSpatialElementCount, _maxTotalPointsCount);
            // One constraint is shared across all vector layers, so the element and point limits
            // are totals for the whole viewport, not per layer.
            foreach (var layer in _layers.Where(l => IsLayerVisible(l)))
            {
                if (layer is IMapTileLayer)
                {
                    var tileLayer = layer as IMapTileLayer;
                    try
                    {
                        var tileProvider = _tileProviderFactory.CreateProvider(tileLayer);
                        MapTileLayerRenderer.Render(device, this, tileLayer, tileProvider, CanvasViewRect, _viewport.MapLimits, Zoom);
                        if (!string.IsNullOrEmpty(tileProvider.Copyright))
                        {
                            _tileCopyrights.Add(tileProvider.Copyright);
                        }
                    }
                    catch (Exception e)
                    {
                        _tileErrors.Add(e.Message);
                    }
                    continue;
                }

                var vectorLayer = layer as IMapVectorLayer;
                if (vectorLayer == null)
                    continue;
                using (device.TrackInteractiveArea((object)layer, Map.ResolveElementAction(layer).IsActionEmpty()))
                {
                    var renderer = new MapVectorLayerRenderer(constraint.Enumerate(vectorLayer.Elements));
                    renderer.Render(device, this);
                }
            }
            
            if (constraint.IsPointsLimitReached)
                RenderMaxTotalPointLimitReachedMessage(device);
            // Only one limit message is shown. The points message takes priority when both limits
            // are hit.
            if (constraint.IsElementsLimitReached && !constraint.IsPointsLimitReached)
                RenderMaxSpatialElementLimitReachedMessage(device);
        }

        public void RenderGrid(IDrawingCanvas canvas, RectangleF gridBounds)
        {
            Func<IMapGridLines, bool> gridLinesOn = gridLines => !gridLines.Hidden
                                                                && !(Math.Abs(gridLines.Interval) < float.Epsilon)
                                                                && !gridLines.Style.Color.ToColor().IsTransparent();
            bool showMeridians = gridLinesOn(_viewport.MapMeridians),
                 showParallels = gridLinesOn(_viewport.MapParallels);
            canvas.PushState();
            try
            {
                var labelsRenderer = new MapGridLabelsRenderer(MapViewRect, Transforms);
                var borderRegion = new PathEx();
                borderRegion.AddRectangle(gridBounds);

                // Parallel labels are placed first. Meridian labels then get the parallels so they
                // can avoid them.
                if (showParallels && _viewport.MapParallels.ShowLabels)
                {
                    labelsRenderer.Render(
                        canvas, _layout.Parallels.ToArray(), _viewport.MapParallels, false,
                        null, gridBounds, borderRegion);
                }

                if (showMeridians && _viewport.MapMeridians.ShowLabels)
                {
                    labelsRenderer.Render(
                        canvas, _layout.Meridians.ToArray(), _viewport.MapMeridians, true,
                        showParallels ? _layout.Parallels : null, gridBounds, borderRegion);
                }

                // The clip is applied after the labels, so labels are drawn outside it while grid
                // lines stay within the bounds.
                canvas.IntersectClip(borderRegion);

                if (showParallels)
                {
                    using (var _mapparralelpen = canvas.CreateBorderPen(_viewport.MapParallels.Style))
                    {
                        // Parallels run along longitude, so they span the map X range and grow
                        // horizontally.
                        InterpolateGridLines(_layout.Parallels, MapViewRect.Left, MapViewRect.Width + MapViewRect.Left, AreParallelsCurved, true, false);
                        RenderGridLines(canvas, _layout.Parallels, _mapparralelpen, AreParallelsCurved);
                    }
                }

                if (showMeridians)
                {
                    using (var _mapparralelpen = canvas.CreateBorderPen(_viewport.MapMeridians.Style))
                    {
                        InterpolateGridLines(_layout.Meridians, MapViewRect.Top, MapViewRect.Height + MapViewRect.Top, AreMeridiansCurved, false, true);
                        RenderGridLines(canvas, _layout.Meridians, _mapparralelpen, AreMeridiansCurved);
                    }
                }
            }
            finally
            {
                canvas.PopState();
            }
        }

        #region Transformations

        /// <summary>
        /// Performs invalidation of calculated transformations. The transformations are recalulated on call of Transformations property.
        /// </summary>
        private void InvalidateTransform()
        {
            _transforms = null;
        }

        /// Gets an object that is used for coordinates transformation.
        private IMapTransform Transforms
        {
            get
            {
                if (_transforms == null)
                {
                    // Initial transformations.
                    var viewBounds = TransformViewRect(AdjustViewRect(MapViewRect, CoordinateSystem), Projection);

                    // The coefficient between Skia unit and SVG unit.
                    var unitToUnitProportion = Math.Min(_canvasRect.Width / viewBounds.Width, _canvasRect.Height / viewBounds.Height) * Zoom / 100f;
                    var mapCenter = CalculateMapCenter(viewBounds);
                    // Offsets are chosen so the computed map center, once scaled, lands at the
                    // middle of the canvas rectangle.
                    var offsetCenterX = _canvasRect.Left + _canvasRect.Width / 2 - mapCenter.X * unitToUnitProportion;
                    var offsetCenterY = _canvasRect.Top + _canvasRect.Height / 2 - mapCenter.Y * unitToUnitProportion;

                    // Define coordinate system.
                    Matrix3x2 transform = new Matrix3x2(unitToUnitProportion, 0,
                                                        0, -unitToUnitProportion,
                                                        offsetCenterX, offsetCenterY);

                    // The cached chain applies the projection first, then the view matrix. Every
                    // setter clears it, so it is rebuilt lazily on the next Transform call after
                    // any parameter changes.
                    _transforms = ProjectionTransform.Create(Projection, ProjectionCenterX, ProjectionCenterY)
                                                     .Concat(new MatrixTransform(transform));
                }
                return _transforms;
            }
        }

        private PointF CalculateMapCenter(RectangleF mapRect)
        {
            switch (CenterUnits)
            {
                case MapViewCenterUnits.Percents:
                    // Percent Y counts from the top edge of the bounds (100 - CenterY) and is
                    // negated for the flipped axis. CenterY 50 gives the vertical middle.
                    return new PointF(mapRect.Left + CenterX * mapRect.Width / 100,
                                      -(mapRect.Top + (100 - CenterY) * mapRect.Height / 100));
                case MapViewCenterUnits.Coordinates:
                    // If not correctly defined defaults to bounds center
                    if (float.IsNaN(CenterX) || float.IsNaN(CenterY))
                        return new PointF(mapRect.Left + mapRect.Width / 2, -(mapRect.Top + mapRect.Height / 2));

                    // Coordinate centers go through the projection alone, not the cached chain.
                    // Using Transforms here would recurse while the chain is still being built.
                    var p = ProjectionTransform.Create(Projection, ProjectionCenterX, ProjectionCenterY)
                                               .Transform(new[] { new PointF(CenterX, CenterY) }).First();
                    return new PointF(p.X, -p.Y);
                default:
                    throw new InvalidOperationException("Unsupported center units: " + CenterUnits);
            }
        }

        /// <summary>
        /// Limit value between min & max.
        /// </summary>
        private static T LimitValue<T>(T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }

        /// <summary>
        /// Sets correct boundaries of viewport
        /// </summary>
        /// <param name="viewRect">Viewport rectangle.</param>
        /// <param name="coords">Type of coordinate system.</param>
        private RectangleF AdjustViewRect(RectangleF viewRect, MapCoordinateSystem coords)
        {
            var isGeographic = coords == MapCoordinateSystem.Geographic;
            if (isGeographic)
            {
                // Geographic bounds are clamped to valid degrees. Left must be in -180 to 180, top
                // in -90 to 90, and the extents at most 360 by 180.
                var left = LimitValue(viewRect.X, -180.0f, 180.0f);
                var top = LimitValue(viewRect.Y, -90.0f, 90.0f);
                var width = Math.Min(360.0f, viewRect.Width);
                var height = Math.Min(180, viewRect.Height);
                return new RectangleF(left, top, width, height);
            }
            return viewRect;
        }

        /// <summary>
        /// Transforms a rectangle to bound all its bezier points after the transformation.
        /// </summary>
        /// <param name="rect">The input rectangle.</param>
        /// <returns>The transformed rectangle.</returns>
        private RectangleF TransformViewRect(RectangleF rect, MapProjection projection)
        {
            var points = new List<PointF>{
                new PointF(rect.Left, rect.Top),
                new PointF(rect.Right, rect.Top),
                new PointF(rect.Left, rect.Bottom),
                new PointF(rect.Right, rect.Bottom),
            };

            // For non-cylindrical projections the coordinates system distorts more with moving
            // from the central meridian to the peripheral ones. Look forward to the meridian
            // length/position curvature instead of a simple line. The same works for the spheroid
            // projection which visually distorts on meridians, rather than on parallels. To
            // support it the middle point of the parallel should be checked instead of adding
            // the middle point for the meridian.
            if (projection != MapProjection.Mercator
                && projection != MapProjection.Orthographic) // FYI: Orthographic doesn't change the coordinates, so has no mentioned distortions
            {
                // Meridian middle point
                if (rect.Top < 0.0f && rect.Bottom > 0.0f)
                {
                    points.Add(new PointF(rect.Left, 0.0f));
                    points.Add(new PointF(rect.Right, 0.0f));
                }

                // Parallel middle point
                if (rect.Left < ProjectionCenterX && rect.Right > ProjectionCenterX)
                {
                    points.Add(new PointF(ProjectionCenterX, rect.Top));
                    points.Add(new PointF(ProjectionCenterX, rect.Bottom));
                }

                // Bonne intermediate parallels and meridians
                if (Projection == MapProjection.Bonne && ProjectionCenterY != 0.0f) // FYI: For Bonne center Y = 0 (equal to Sinusoidal) meridians have straight line, so no problems, so defined number of parallels is enough to look good
                {
                    // Sampling steps scale with the rectangle, giving about 360 steps across the
                    // width and 180 down the height. The epsilon floor keeps the loops ending for
                    // zero-size rectangles.
                    float parallelInterval = rect.Width / 360.0f; // parallel point distance along longitude axis
                    if (parallelInterval < float.Epsilon)
                        parallelInterval = float.Epsilon;
                    float meridianInterval = rect.Height / 180.0f; // meridian point distance along latitude axis
                    if (meridianInterval < float.Epsilon)
                        meridianInterval = float.Epsilon;

                    // Meridian middle points
                    for (var latitude = rect.Top + meridianInterval; latitude < rect.Bottom; latitude += meridianInterval)
                    {
                        points.Add(new PointF(rect.Left, latitude));
                        points.Add(new PointF(rect.Right, latitude));
                    }

                    // Parallel middle points
                    for (var longitude = rect.Left + parallelInterval; longitude < rect.Right; longitude += parallelInterval)
                    {
                        points.Add(new PointF(longitude, rect.Top));
                        points.Add(new PointF(longitude, rect.Bottom));
                    }
                }
            }

            // Transform and bound
            var minX = float.PositiveInfinity;
            var maxX = float.NegativeInfinity;
            var minY = float.PositiveInfinity;
            var maxY = float.NegativeInfinity;
            foreach (PointF p in ProjectionTransform.Create(projection, ProjectionCenterX, ProjectionCenterY)
                                                    .Transform(points))
            {
                minX = Math.Min(minX, p.X);
                maxX = Math.Max(maxX, p.X);
                minY = Math.Min(minY, p.Y);
                maxY = Math.Max(maxY, p.Y);
            }
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Transforms the list of input points to the points that can be used for drawing in skia.
        /// </summary>
        /// <param name="points">The points to transform.</param>
        /// <returns>The list of tranformed points.</returns>
        public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
        {
            return Transforms.Transform(points);
        }

        #endregion

        /// <summary>
        /// Represents a single grid line, which is either parallel (i.e. constant latitude) or meridian (i.e. constant longitude.
        /// </summary>
        public class GridLine
        {
            /// <summary>
            /// Gets or sets grid line label.
            /// </summary>
            public string Label { get; set; }

            /// <summary>
            /// Gets or sets grind line label measure.
            /// </summary>
            public SizeF LabelSize { get; set; }
            
            /// <summary>
            /// Gets or sets grid line label rectangle computed by renderer..
            /// </summary>
            public RectangleF LabelRect { get; set; }

            /// <summary>
            /// Gets or sets position of the grid line, i.e. latitude for the parallels or longitude for the meridians.
            /// </summary>
            public double Position { get; set; }

            /// <summary>
            /// Gets or sets points composing the grid line.
            /// </summary>
            public IEnumerable<PointF> Points { get; set; }

            /// <summary>
            /// Gets or sets optional position of the grid line label anchor point computed in renderer.
            /// </summary>
            public PointF? LabelAnchor { get; set; }
        }

        private class ViewportLayoutStrategy
        {
            private readonly IMapViewport _viewport;
            private readonly ITextMetricsProvider _textMetricsProvider;
            private readonly IFormatProvider _formatProvider;
            private readonly PointF _topLeft;
            private readonly PointF _bottomRight;

            public ViewportLayoutStrategy(IMapViewport mapViewport, ITextMetricsProvider textMetricsProvider,
                                          IFormatProvider formatProvider)
            {
                if (mapViewport == null)
                    throw new ArgumentNullException("mapViewport");
                if (textMetricsProvider == null)
                    throw new ArgumentNullException("textMetricsProvider");
                _viewport = mapViewport;
                _textMetricsProvider = textMetricsProvider;
                _formatProvider = formatProvider;
                _topLeft = new PointF((float)_viewport.MapLimits.MinimumX, (float)_viewport.MapLimits.MinimumY);
                _bottomRight = new PointF((float)_viewport.MapLimits.MaximumX, (float)_viewport.MapLimits.MaximumY);

                // Layout properties causes creation of IMapLayout instance if null in viewport, it is better to cache these values
                Meridians = LayoutMeridians();
                Parallels = LayoutParallels();
            }

            internal IEnumerable<GridLine> Meridians { get; private set; }

            internal IEnumerable<GridLine> Parallels { get; private set; }

            private IEnumerable<GridLine> LayoutMeridians()
            {
                const double defaultInterval = 20.0;
                var gridLines = _viewport.MapMeridians;
                var interval = !double.IsNaN(gridLines.Interval)
                                   ? gridLines.Interval
                                   : CalcGridLineInterval(
                                       180.0, -180.0, _bottomRight.X, _topLeft.X, defaultInterval);
                var lines = GetGridLinesPositions(interval, _topLeft.X, _bottomRight.X);
                return CreateLayoutLines(gridLines, lines, true);
            }

            private IEnumerable<GridLine> LayoutParallels()
            {
                const double defaultInterval = 10.0;
                var gridLines = _viewport.MapParallels;
                var interval = !double.IsNaN(gridLines.Interval)
                    ? gridLines.Interval
                    : CalcGridLineInterval(
                        90.0, -90.0, _bottomRight.Y, _topLeft.Y, defaultInterval);
                var lines = GetGridLinesPositions(interval, _topLeft.Y, _bottomRight.Y);
                return CreateLayoutLines(gridLines, lines, false);
            }

            private IEnumerable<GridLine> CreateLayoutLines(IMapGridLines gridLines, IEnumerable<double> positions, bool isMeridian)
            {
                var lines = new List<GridLine>();
                foreach (var position in positions)
                {
                    var line = new GridLine {Position = position};
                    if (gridLines.ShowLabels)
                    {
                        line.Label = ApplyFormat(line.Position, gridLines.Style);
                        line.LabelSize = MeasureTextSize(line.Label, gridLines.Style);
                    }
                    lines.Add(line);
                }
                return lines;
            }

            /// <summary>
            /// Gets the <see cref="GridLine"/> position values.
            /// </summary>
            /// <param name="interval">interval.</param>
            /// <param name="fromPosition">from position.</param>
            /// <param name="toPosition">To position.</param>
            private static IEnumerable<double> GetGridLinesPositions(double interval, double fromPosition, double toPosition)
            {
                var lines = new List<double>();
                // A zero interval marks hidden grid lines, so no positions are produced.
                if (Math.Abs(interval) < float.Epsilon)
                    return lines;
                // When the range straddles zero, lines are anchored at 0 and stepped outward both
                // ways, so 0 is always a grid line. For -25 to 25 with interval 10, this gives 0,
                // 10, 20, -10, -20.
                if (fromPosition.LesserThan(0) && toPosition.GreaterThan(0))
                {
                    for (var tmpValue = 0.0; tmpValue.LesserEqual(toPosition); tmpValue += interval)
                        lines.Add(tmpValue);

                    for (var tmpValue = -interval; tmpValue.GreaterEqual(fromPosition); tmpValue -= interval)
                        lines.Add(tmpValue);
                }
                else if (toPosition.GreaterThan(0))
                {
                    // only positive values
                    var value = Math.Ceiling(fromPosition / interval) * interval;
                    for (var tmpValue = value; tmpValue.LesserEqual(toPosition); tmpValue += interval)
                        lines.Add(tmpValue);
                }
                else if (toPosition.LesserThan(0))
                {
                    // only negitive values
                    var value = Math.Floor(toPosition / interval) * interval;
                    for (var tmpValue = value; tmpValue.GreaterEqual(fromPosition); tmpValue -= interval)
                        lines.Add(tmpValue);
                }

                // Results are sorted ascending, because the straddling case adds positives before
                // negatives.
                return lines.OrderBy(x => x);
            }

            private static double CalcGridLineInterval(
                double maxLimit, double minLimit, double maxValue, double minValue, double defaultInterval)
            {
                // For full-world limits the fixed default interval is used. Otherwise the interval
                // is chosen to give about the same number of lines as the default.
                if (maxLimit.Equal(maxValue) && minLimit.Equal(minValue))
                    return defaultInterval;
                // Calculate the coefficient for approx 10-12 splitting of current rect
                var configuratorPortion = (maxValue - minValue) / defaultInterval;
                // Approximate setted value to splitting to show nice value like "1.5 degree"
                var intervalCompoundPart = Math.Pow(10, (int)Math.Log10(configuratorPortion));
                // Rounds the raw step up to a single leading digit times a power of ten. A span of
                // 30 with a default of 10 gives a raw step of 3, a power of 1, and an interval of
                // 3. A span of 150 gives 15, a power of 10, and an interval of 20.
                return Math.Ceiling(configuratorPortion / intervalCompoundPart) * intervalCompoundPart;
            }

            /// <summary>
            /// Measures the even when wordWrap is true
            /// </summary>
            /// <param name="text">The text.</param>
            /// <param name="style">The style.</param>
            /// <returns>SizeF</returns>
            private SizeF MeasureTextSize(string text, IStyle style)
            {
                var format = new StringFormatEx()
                {
                    Alignment = StringAlignmentEx.Center,
                    LineAlignment = StringLineAlignmentEx.Center
                };
                FontInfo font = style is IStyleExtended styleEx
                    ? styleEx.FontInfo
                    : new FontInfo(style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight, style.TextDecoration);
                var measure = _textMetricsProvider.MeasureString(font, text, style, format, float.MaxValue, float.MaxValue);
                return new SizeF(measure.Width, measure.Height);
            }

            private string ApplyFormat(double value, IStyle formatStyle)
            {
                return value.ToString(formatStyle.Format, _formatProvider);
            }
        }

        /// <summary>
        /// Renders map grid lines.
        /// </summary>
        /// <param name="canvas">Drawing canvas.</param>
        /// <param name="lines">Grid lines.</param>
        /// <param name="pen">Pen to render with.</param>
        /// <param name="spline">Wherether to render line as spline.</param>
        private void RenderGridLines(IDrawingCanvas canvas, IEnumerable<GridLine> lines, PenEx pen, bool spline)
        {
            foreach (var line in lines)
            {
                var transformedPoints = Transform(line.Points.Select(p => new PointF(p.X, p.Y))).ToArray();
                // A curve needs more than two points. Otherwise a polyline is drawn, and lines
                // with fewer than two points are skipped.
                if (spline && transformedPoints.Length > 2)
                {
                    var path = new PathEx();
                    path.AddCurve(transformedPoints);
                    canvas.DrawAndFillPath(pen, null, path);
                }
                else if (transformedPoints.Length >= 2)
                {
                    canvas.DrawLines(pen, transformedPoints);
                }
            }
        }

        /// <summary>
        /// Interpolates grid linea.
        /// </summary>
        /// <param name="lines">Grid lines.</param>
        /// <param name="fromPoint">Interval start point.</param>
        /// <param name="toPoint">Interval end point.</param>
        /// <param name="areCurved">Wherether line is curved or not.</param>
        /// <param name="growHorizontally">Wherether line should grow in X direction or in Y.</param>
        /// <param name="isMeridian">Specifies if line is meridian or not.</param>
        private static void InterpolateGridLines(IEnumerable<GridLine> lines, double fromPoint, double toPoint,
                                                 bool areCurved, bool growHorizontally, bool isMeridian)
        {
            var gridLines = lines as GridLine[] ?? lines.ToArray();
            // Points are computed once per layout. If any line already has points, the whole set
            // is left unchanged. Layout recreates the lines on every Render.
            if (gridLines.Any(l => l.Points != null))
                return;

            // Straight lines need only their two end points. Curved ones are sampled at 100 points
            // so the projection bends them.
            var linePointsNumber = areCurved ? GridLineCurvePointsNumber : 2;
            // Only meridians cross the zero latitude seam. It is inserted only when the span
            // actually straddles zero.
            bool containsZero = isMeridian && fromPoint < 0 && toPoint > 0;

            foreach (var line in gridLines)
            {
                var points = new List<PointF>();
                line.Points = points;
                // Interpolate each part of the gridline between the limiting points, add to line.Points
                var parPointDistance = Math.Abs(toPoint - fromPoint) / (linePointsNumber - 1);
                var isZeroPointAdded = false; // Makes sure 0 point is added only once
                for (var i = 0; i < linePointsNumber; i++)
                {
                    var position = (float)line.Position;
                    var coordinate = (float)(fromPoint + i * parPointDistance);

                    // Bonne and Hammer-Aitoff projections are split at a zerro point, 
                    // so zero vercital line should be added manualy to join parts
                    if (coordinate > 0 && containsZero && !isZeroPointAdded)
                    {
                        points.Add(growHorizontally
                                       ? new PointF(0f, position)
                                       : new PointF(position, 0f));

                        isZeroPointAdded = true;
                    }
                    
                    points.Add(growHorizontally
                                    ? new PointF(coordinate, position)
                                    : new PointF(position, coordinate));
                }
            }
        }

        private bool AreMeridiansCurved
        {
            get
            {
                return _projection == MapProjection.Robinson 
                    || _projection == MapProjection.Fahey
                    || _projection == MapProjection.Eckert3
                    || _projection == MapProjection.HammerAitoff
                    || _projection == MapProjection.Wagner3
                    || _projection == MapProjection.Bonne;
            }
        }

        private bool AreParallelsCurved
        {
            get { return _projection == MapProjection.HammerAitoff || _projection == MapProjection.Bonne; }
        }

        private void RenderLicenseMessage(IMapRenderDevice canvas, string mapLicenseBanner)
        {
            RenderMessageWithBorder(canvas.Canvas, canvas.TextMetricsProvider, mapLicenseBanner, StringAlignmentEx.Near);
        }

        private void RenderTilesError(IMapRenderDevice canvas, string message)
        {
            RenderMessageWithBorder(canvas.Canvas, canvas.TextMetricsProvider, message, StringAlignmentEx.Center);
        }

        private void RenderMaxSpatialElementLimitReachedMessage(IMapRenderDevice canvas)
        {
            RenderMessageWithBorder(canvas.Canvas, canvas.TextMetricsProvider, Resources.MapMaxElementsLimitReached, StringAlignmentEx.Near);
        }
        
        private void RenderMaxTotalPointLimitReachedMessage(IMapRenderDevice canvas)
        {
            RenderMessageWithBorder(canvas.Canvas, canvas.TextMetricsProvider, Resources.MapMaxPointsLimitReached, StringAlignmentEx.Near);
        }

        private void RenderMessageWithBorder(IDrawingCanvas canvas, ITextMetricsProvider tm, string message, StringAlignmentEx alignment)
        {
            RenderMessage(canvas, tm, message, alignment, MessageSettings.FontName, MessageSettings.FontSize, 100, 100,
                MessageSettings.ForeColor, MessageSettings.BackColor, MessageSettings.BorderColor);
        }

        /// <summary>
        /// Renders message to canvas.
        /// </summary>
        /// <param name="canvas">Canvas to render to.</param>
        /// <param name="tm">Test metrix provider.</param>
        /// <param name="message">Message to render.</param>
        /// <param name="alignment">Message horizontal alignment.</param>
        /// <param name="fontName">Font name.</param>
        /// <param name="fontSize">Font size.</param>
        /// <param name="paddings">Paddings to margin of message background.</param>
        /// <param name="margins">Margins to boundaries of canvas.</param>
        /// <param name="foreColor">Foreground color.</param>
        /// <param name="backColor">Background color.</param>
        /// <param name="borderColor">Border color.</param>
        private void RenderMessage(IDrawingCanvas canvas, ITextMetricsProvider tm, string message, StringAlignmentEx alignment, string fontName, float fontSize,
            float paddings, float margins, Color foreColor, Color backColor, Color borderColor)
        {
            var font = new FontInfo(fontName, fontSize);
            var format = new StringFormatEx
            {
                Alignment = StringAlignmentEx.Center,
                LineAlignment = StringLineAlignmentEx.Center,
                Trimming = StringTrimmingEx.None,
            };
            // The message is measured within the canvas minus margins and paddings on both sides,
            // with a floor of 1 so tiny canvases still give a positive layout box.
            var metric = tm.MeasureString(font, message, null, format, Math.Max(1, CanvasViewRect.Width - margins * 2.0f - paddings * 2f), Math.Max(1, CanvasViewRect.Height - margins * 2.0f - paddings * 2));
            var size = new SizeF(metric.Width + paddings * 2f, metric.Height + paddings * 2f);
            var yMargin = margins;
            switch (alignment)
            {
                case StringAlignmentEx.Center:
                    // Center alignment places the box at the vertical middle. Near keeps the top
                    // margin, and Far places it above the bottom margin. Horizontally the box is
                    // always centered.
                    yMargin = CanvasViewRect.Height / 2 - size.Height / 2;
                    break;
                case StringAlignmentEx.Far:
                    yMargin = CanvasViewRect.Height - size.Height - margins;
                    break;
            }
            var rect = new RectangleF(
                CanvasViewRect.X + CanvasViewRect.Width / 2 - size.Width / 2, 
                CanvasViewRect.Y + yMargin,
                size.Width,
                size.Height);
            using (var foreBrush = canvas.CreateSolidBrush(foreColor))
            using (var backBrush = canvas.CreateSolidBrush(backColor))
            using (var borderPen = canvas.CreatePen(borderColor))
            {
                // Word wrap is turned on only for drawing. Measuring used the box size limits
                // above.
                format.WrapMode = WrapMode.WordWrap;
                canvas.FillRectangle(backBrush, rect);
                canvas.DrawString(message, new FontInfo(fontName, fontSize), foreBrush, rect, format);
                canvas.DrawRectangle(borderPen, rect);

            }
        }

        private void RenderTilesCopyright(IDrawingCanvas canvas, string copyright)
        {
            using (var foreBrush = canvas.CreateSolidBrush(CopyrightSettings.ForeColor))
            {
                var format = new StringFormatEx
                {
                    Alignment = StringAlignmentEx.Center,
                    LineAlignment = StringLineAlignmentEx.Far,
                    Trimming = StringTrimmingEx.None,
                    WrapMode = WrapMode.WordWrap
                };
                var font = new FontInfo(CopyrightSettings.FontName, CopyrightSettings.FontSize);
                canvas.DrawString(copyright, font, foreBrush, CanvasViewRect, format);
            }
        }
    }
}
