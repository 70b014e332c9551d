using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.QuaveRen.Rendering.Tools;
using MapCoordinateSystem = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapCoordinateSystem;
using MapProjection = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection;
using Map = GrapeCity.QuaveRen.Rendering.Components.Map.Map;
using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;
using MapVisibilityMode = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapVisibilityMode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Renders a <see cref="IMapViewport"/>: its layers, grid lines and messages,
	/// and transforms map coordinates to canvas coordinates.
	/// </summary>
	internal sealed class MapRenderer2 : ComponentRenderer, CoordinateTransform
	{
		private const int MaxErrorLength = 100;

		public const float TWIPSPERPOINT = 20.0f;

		/// <summary>
		/// Built on first use by OutputTransform and set back to null by ResetCamera whenever any
		/// view parameter changes, so the next Transform call uses the new values.
		/// </summary>
		private CoordinateTransform cachedTransform;
		private readonly IMapViewport mapViewport;
		private RectangleF canvasViewRect;
		private RectangleF mapViewRect;
		private MapCoordinateSystem mapCoordinateSystem;
		private MapProjection mapProjection;
		private float mapProjectionCenterX;
		private float mapProjectionCenterY;
		private float centerX;
		private float centerY;
		private MapViewCenterUnits centerUnits;
		/// <summary>
		/// Zoom in percent: 100 fits the whole projected map bounds into the canvas rect, and 200
		/// doubles that scale.
		/// </summary>
		private float zoom;

		private readonly IMapLicenseProvider licenseProvider;
		private readonly IItemCollection<IMapLayer> layers;
		private GridLineFactory sizeLayout;
		/// <summary>
		/// Rebuilt by Layout at the start of each Render; RenderGrid reads it, so Layout must have
		/// run before RenderGrid is called.
		/// </summary>
		private readonly int? maxShapeCount;
		/// <summary>
		/// Both limits are passed unchanged to the limiter built in RenderLayers.
		/// </summary>
		private readonly int? maxPointCount;
		private readonly IMapTileProviderFactory tileProviderFactory;
		/// <summary>
		/// Messages from tile layers whose rendering threw; RenderErrors shows only the first one.
		/// </summary>
		private readonly List<string> errors = new List<string>();
		private readonly List<string> copyrights = new List<string>();

		/// <summary>
		/// Creates a new instance of <see cref="MapRenderer2"/> class.
		/// </summary>
		public MapRenderer2(IMapViewport viewport, IMapLicenseProvider licenseProvider,
			IEnumerable<IMapLayer> layers, IMap map,
			IMapTileProviderFactory tileProviderFactory)
		{
			if (layers == null) throw new ArgumentNullException(nameof(layers));
			if (map == null) throw new ArgumentNullException(nameof(map));
			this.mapViewport = viewport ?? throw new ArgumentNullException(nameof(viewport));
			this.licenseProvider = licenseProvider ?? throw new ArgumentNullException(nameof(licenseProvider));
			this.layers = layers.ToItemCollection();

			this.tileProviderFactory = tileProviderFactory;
			this.maxShapeCount = map.MaximumSpatialElementCount;
			this.maxPointCount = map.MaximumTotalPointCount;

			// Defaults give a centered view (50% on both axes) at 100% zoom. Render replaces them
			// when the viewport has a MapView.
			CenterX = 50f;
			CenterY = 50f;
			CenterUnits = MapViewCenterUnits.Percents;
			Zoom = 100f;
		}

		/// <inheritdoc />
		public float CenterX
		{
			get => this.centerX;
			set
			{
				// Every view setter follows this pattern. Because the transform is only rebuilt on
				// the next read, it does not matter that the reset comes before the store.
				ResetCamera();
				this.centerX = value;
			}
		}

		/// <inheritdoc />
		public float CenterY
		{
			get => this.centerY;
			set
			{
				ResetCamera();
				this.centerY = value;
			}
		}

		/// <inheritdoc />
		public MapViewCenterUnits CenterUnits
		{
			get => this.centerUnits;
			set
			{
				ResetCamera();
				this.centerUnits = value;
			}
		}

		/// <inheritdoc />
		public float Zoom
		{
			get => this.zoom;
			set
			{
				ResetCamera();
				this.zoom = value;
			}
		}

		/// <inheritdoc />
		public MapCoordinateSystem CoordinateSystem
		{
			get => this.mapCoordinateSystem;
			set
			{
				ResetCamera();
				this.mapCoordinateSystem = value;
			}
		}

		/// <inheritdoc />
		public MapProjection Projection
		{
			get => this.mapProjection;
			set
			{
				ResetCamera();
				this.mapProjection = value;
			}
		}

		/// <inheritdoc />
		public float ProjectionCenterX
		{
			get => this.mapProjectionCenterX;
			set
			{
				ResetCamera();
				this.mapProjectionCenterX = value;
			}
		}

		/// <inheritdoc />
		public float ProjectionCenterY
		{
			get => this.mapProjectionCenterY;
			set
			{
				ResetCamera();
				this.mapProjectionCenterY = value;
			}
		}

		/// <inheritdoc />
		public RectangleF CanvasViewRect
		{
			get => this.canvasViewRect;
			set
			{
				ResetCamera();
				this.canvasViewRect = value;
			}
		}

		/// <inheritdoc />
		public RectangleF MapViewRect
		{
			get => this.mapViewRect;
			set
			{
				ResetCamera();
				this.mapViewRect = value;
			}
		}

		/// <inheritdoc />
		public bool IsLayerVisible(IMapLayer layer)
		{
			// Hidden layers never draw. Zoom-based layers draw only when Zoom lies inside
			// [MinZoom, MaxZoom], inclusive at both ends; for example, MinZoom 50 and MaxZoom 200
			// show the layer at Zoom 100 but not at 250. Tile layers also need the Mercator
			// projection.
			switch (layer.VisibilityMode)
			{
				case MapVisibilityMode.Hidden:
					return false;
				case MapVisibilityMode.ZoomBased:
					return !(layer is IMapTileLayer && this.Projection != MapProjection.Mercator) &&
						layer.MinZoom <= Zoom && Zoom <= layer.MaxZoom;
			}

			// Tiles are only drawn under the Mercator projection; hidden and zoom-based layers
			// are decided above.
			if (layer is IMapTileLayer && this.Projection != MapProjection.Mercator)
			{
				return false;
			}

			return true;
		}

		public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
		{
			return SizeF.Empty;
		}

		public void Layout(ITextMetricsProvider tm, IFormatProvider formatProvider)
		{
			// Recomputes grid positions and labels from the current limits and grid settings. The
			// new lines have no points yet, so ComputeLinePoints fills them again during this
			// render.
			sizeLayout = new GridLineFactory(this.mapViewport, tm, formatProvider);
		}

		public void RenderErrors(IMapRenderDevice device)
		{
			// The first collected error is drawn vertically centered. When the license provider
			// reports no license and its banner is not blank, the banner is drawn near the top.
			var count = errors.Count;
			if (count > 0)
			{
				Error(device, errors[0]);
			}

			if (this.licenseProvider.IsLicensed)
			{
				return;
			}

			if (!String.IsNullOrWhiteSpace(this.licenseProvider.MapLicenseBanner))
			{
				ActivationMessage(device, this.licenseProvider.MapLicenseBanner);
			}
		}

		public void RenderTileCopyrights(IMapRenderDevice device)
		{
			if (copyrights.Count > 0)
			{
				RenderCopyright(device.Canvas, copyrights[0]);
			}
		}

		/// <inheritdoc />
		public void Render(IMapRenderDevice device, RectangleF viewportRect)
		{
			IDrawingCanvas canvas = device.Canvas;

			ITextMetricsProvider tm = device.TextMetricsProvider;
			IFormatProvider formatProvider = device.Culture;
			// Must run before RenderGrid, which reads the factory built here.
			this.Layout(tm, formatProvider);
			{
				IDrawingCanvas c = canvas;
				Length offset = mapViewport.ContentMargin;

				// The content margin is converted to twips and inset on every side. Example: a
				// 10-twip margin on a 1000×800 viewport at (0,0) gives a content rect of
				// (10,10,980,780).
				float m = offset.ToTwips();

				RectangleF contentRect = new RectangleF(viewportRect.X + m, viewportRect.Y + m,
					viewportRect.Width - 2f * m, viewportRect.Height - 2f * m);

				IMapLimits limits = mapViewport.MapLimits;
				// The map limits become the map-space rect: X spans MinimumX..MaximumX and Y spans
				// MinimumY..MaximumY.
				RectangleF mapLimitsRect = new RectangleF((float)limits.MinimumX, (float)limits.MinimumY,
					(float)(limits.MaximumX - limits.MinimumX),
					(float)(limits.MaximumY - limits.MinimumY));
				
				// These assignments go through the properties, so the cached transform is reset
				// and later Transform calls reflect this render.
				CanvasViewRect = contentRect;
				MapViewRect = mapLimitsRect;

				Projection = mapViewport.MapProjection;
				CoordinateSystem = mapViewport.MapCoordinateSystem;
				// A NaN projection center falls back to 0.
				Func<double, float> convertToFloat = x => double.IsNaN(x) ? 0.0f : (float)x;
				ProjectionCenterX = convertToFloat(mapViewport.ProjectionCenterX);
				ProjectionCenterY = convertToFloat(mapViewport.ProjectionCenterY);

				// Without a MapView, the previous center and zoom stay in effect; on the first
				// render these are the constructor defaults.
				IMapView mapView = mapViewport.MapView;
				if (mapView != null)
				{
					CenterX = (float)mapView.CenterX;
					CenterY = (float)mapView.CenterY;
					CenterUnits = mapView.CenterUnits;
					Zoom = (float)mapView.Zoom;
				}

				// Computed only after every view parameter is set, because it calls Transform,
				// which builds the transform from those parameters.
				mapViewport.ScaleFactor = ComputeMapScaleFactor();
				// Shadow and backdrop cover the full viewport rect and are drawn before any
				// clipping.
				c.RenderShadow(mapViewport.Style, viewportRect, mapViewport.ShadowIntensity);
				c.RenderBackdrop(mapViewport.Style, viewportRect);
			}

			// Cleared before the layers render so both lists hold only what this render produced.
			this.errors.Clear();
			this.copyrights.Clear();

			try
			{
				// The state push pairs with the PopState in finally, so the clip is undone even if
				// the grid or a layer throws. The border is drawn afterwards, outside the clip.
				canvas.PushState();
				canvas.IntersectClip(viewportRect);

				// GridUnderContent picks the draw order: the grid goes first so layers cover it,
				// or last so it lies on top.
				if (mapViewport.GridUnderContent)
				{
					RenderGrid(device.Canvas, viewportRect);
				}

				this.RenderLayers(device);

				if (!mapViewport.GridUnderContent)
				{
					RenderGrid(device.Canvas, viewportRect);
				}
			}
			finally
			{
				canvas.PopState();
			}

			canvas.RenderBorder(mapViewport.Style, viewportRect);
		}

		private float ComputeMapScaleFactor()
		{
			// Picks a reference latitude at the view center, clamps it to the limits, measures the
			// projected length of that parallel across the longitude span, and divides a distance
			// proportional to cos(latitude) and the span by that length.
			double minLat = mapViewport.MapLimits.MinimumY;
			double maxLat = mapViewport.MapLimits.MaximumY;

			float lngMin = (float)mapViewport.MapLimits.MinimumX;
			float lngMax = (float)mapViewport.MapLimits.MaximumX;

			// An empty or inverted latitude range returns 0 instead of dividing.
			if (maxLat - minLat < double.Epsilon)
			{
				return 0f;
			}

			float latitude;
			// In coordinate units, CenterY already is a latitude.
			if (CenterUnits == MapViewCenterUnits.Coordinates && !float.IsNaN(CenterY))
			{
				latitude = CenterY;
			}
			else
			{
				// A percent center (NaN means 50) is converted to a canvas Y between the projected
				// points at minLat and maxLat on the middle meridian. Example: projected Y values
				// 700 (minLat) and 100 (maxLat) with centerY 50 give 100 - 50×(100-700)/100 = 400.
				float centerY = (float.IsNaN(this.CenterY) ? 50.0f : this.CenterY);
				float lng = (lngMax + lngMin) / 2;

				PointF[] limits = Transform(new[] {new PointF(lng, (float)minLat), new PointF(lng, (float)maxLat)})
					.ToArray();

				float mapCenterY = limits[1].Y - centerY * (limits[1].Y - limits[0].Y) / 100.0f;

				// Searches minLat..maxLat for the latitude whose projected Y on the middle
				// meridian is closest to mapCenterY. The X of the returned point is that latitude.
				float nearest = FunctionSampler.Min((float)minLat, (float)maxLat,
					x => Math.Abs(Transform(new[] {new PointF(lng, x)}).First().Y - mapCenterY),
					1f).X;

				latitude = nearest;
			}

			// Clamps the latitude into [minLat, maxLat].
			latitude = (float)Math.Max(latitude, minLat);
			latitude = (float)Math.Min(latitude, maxLat);

			float pixelSizeM = ComputeMapPixelSize(latitude, lngMin, lngMax);
			float lngDelta = Math.Abs(lngMax - lngMin);

			// Degrees are converted to radians for the cosine. Example: at latitude 60 the cosine
			// is 0.5, so a 360° span contributes half the constant before it is divided by the
			// projected parallel length.
			float scaleFactor =
				(float)(Math.Cos((latitude * 2 * Math.PI) / 360.0) * 40075.017986394196 * (lngDelta / 360.0) /
					pixelSizeM);

			return scaleFactor;
		}

		/// <summary>
		/// Number of samples used to measure a projected parallel's length.
		/// </summary>
		private const int samplingPoints = 512;

		/// <summary>
		/// Calculates the projected length of the parallel at the specified latitude between the given longitudes.
		/// </summary>
		private float ComputeMapPixelSize(float latitude, float longMin, float longMax)
		{
			// Samples the parallel at the given latitude from longMin to longMax. Each sample
			// projects one point through Transform, and the sampler returns the length of the
			// resulting path.
			return
				FunctionSampler.Length(x => Transform(new[] {new PointF(x, latitude)}).First(),
					longMin, longMax, samplingPoints);
		}

		private void RenderLayers(IMapRenderDevice device)
		{
			// A single limiter is shared by all vector layers, so element and point limits apply
			// to the total across layers, not to each layer.
			MapSpatialElementLimiter totalCounters = new MapSpatialElementLimiter(this.maxShapeCount, this.maxPointCount);

			// Visible layers draw in collection order, so later layers paint over earlier ones.
			foreach (IMapLayer layer in this.layers.Where(this.IsLayerVisible))
			{
				switch (layer)
				{
					case IMapTileLayer tileLayer:
						try
						{
							IMapTileProviderInternal tileProvider = this.tileProviderFactory.CreateProvider(tileLayer);

							TileLayerRenderer.Render(device, this,
								tileLayer, tileProvider,
								this.CanvasViewRect,
								this.mapViewport.MapLimits,
								this.Zoom);

							if (!string.IsNullOrEmpty(tileProvider.Copyright))
							{
								copyrights.Add(tileProvider.Copyright);
							}
						}
						catch (Exception e)
						{
							errors.Add(e.Message);
						}

						break;

					case IMapVectorLayer vectorLayer:
						// The second argument tells whether the layer's resolved action is empty.
						// The scope is disposed in finally, but exceptions from vector rendering
						// are not caught here and leave Render after its PopState.
						IInteractiveScope scope = device.TrackInteractiveArea(layer, 
							Map.ResolveElementAction(layer).IsActionEmpty());
						
						try
						{
							// Elements pass through the limiter's enumeration, which counts them
							// against the shared limits.
							ElementRenderer renderer = new ElementRenderer(totalCounters.Enumerate(vectorLayer.Elements));
							renderer.Render(device, this);
						}
						finally
						{
							scope?.Dispose();
						}
						break;
				}
			}

			// At most one limit message is drawn: the point-limit message takes precedence over
			// the element-limit message.
			if (totalCounters.IsPointsLimitReached)
			{
				DrawMaxMarkerPointsMessage(device);
			}

			if (totalCounters.IsElementsLimitReached && !totalCounters.IsPointsLimitReached)
			{
				DrawShapesLimitedMessage(device);
			}
		}

		/// <inheritdoc />
		public void RenderGrid(IDrawingCanvas canvas, RectangleF gridBounds)
		{
			// A set of grid lines is drawn unless it is hidden, its interval is zero, or its color
			// is transparent. A NaN interval passes this test, and the factory then computes an
			// interval itself.
			Func<IMapGridLines, bool> isVisible = gridLines =>
				!gridLines.Hidden &&
				!(Math.Abs(gridLines.Interval) < float.Epsilon) &&
				!gridLines.Style.Color.ToColor().IsTransparent();

			bool showMeridians = isVisible(mapViewport.MapMeridians);
			bool showParallels = isVisible(mapViewport.MapParallels);

			canvas.PushState();
			
			try
			{
				// Path p starts as gridBounds and is passed to both label calls. The canvas is
				// clipped to p afterwards, so lines draw only inside whatever region p holds once
				// the labels are placed.
				GridLabelRenderer labelRenderer = new GridLabelRenderer(MapViewRect, OutputTransform);
				PathEx p = new PathEx();
				p.AddRectangle(gridBounds);

				if (showParallels && mapViewport.MapParallels.ShowLabels)
				{
					labelRenderer.Render(canvas, sizeLayout.Parallels.ToArray(), mapViewport.MapParallels, false,
						null, gridBounds, p);
				}

				if (showMeridians && mapViewport.MapMeridians.ShowLabels)
				{
					// Meridian labels receive the parallels only when parallels are shown.
					labelRenderer.Render(canvas, sizeLayout.Meridians.ToArray(), mapViewport.MapMeridians, true,
						showParallels ? sizeLayout.Parallels : null, gridBounds, p);
				}

				canvas.IntersectClip(p);

				if (showParallels)
				{
					using (PenEx pen = canvas.CreateBorderPen(mapViewport.MapParallels.Style))
					{
						// Parallels sweep the full X range of MapViewRect at each latitude
						// position; meridians below sweep its full Y range.
						ComputeLinePoints(sizeLayout.Parallels, MapViewRect.Left, MapViewRect.Width + MapViewRect.Left,
							AreParallelsCurved, true, false);
						RenderLines(canvas, sizeLayout.Parallels, pen, AreParallelsCurved);
					}
				}

				if (showMeridians)
				{
					using (PenEx pen = canvas.CreateBorderPen(mapViewport.MapMeridians.Style))
					{
						ComputeLinePoints(sizeLayout.Meridians, MapViewRect.Top, MapViewRect.Height + MapViewRect.Top,
							AreMeridiansCurved, false, true);
						RenderLines(canvas, sizeLayout.Meridians, pen, AreMeridiansCurved);
					}
				}
			}
			finally
			{
				canvas.PopState();
			}
		}

		private void ResetCamera()
		{
			// Only drops the cache; OutputTransform rebuilds it on its next read.
			cachedTransform = null;
		}

		/// <summary>
		/// Gets the transform from map coordinates to canvas coordinates, which fits the map bounds
		/// into <see cref="CanvasViewRect"/>, applies <see cref="Zoom"/> and centers the view according to
		/// <see cref="CenterX"/> and <see cref="CenterY"/>.
		/// </summary>
		private CoordinateTransform OutputTransform
		{
			get
			{
				if (cachedTransform == null)
				{
					// The view rect is limited to world range, then projected to get bounds. Scale
					// fits those bounds into the canvas rect: a 1000×500 canvas with 400×100
					// bounds gives min(2.5, 5) = 2.5 at Zoom 100.
					RectangleF bounds = GetBounds(ConvertToMercatorCoordSystem(MapViewRect, CoordinateSystem), Projection);
					float scale = Math.Min(canvasViewRect.Width / bounds.Width, canvasViewRect.Height / bounds.Height) *
						Zoom / 100f;
					PointF center = ResolveCameraCenter(bounds);
					// Offsets place the camera center at the middle of the canvas rect.
					float offsetX = canvasViewRect.Left + canvasViewRect.Width / 2f - center.X * scale;
					float offsetY = canvasViewRect.Top + canvasViewRect.Height / 2f - center.Y * scale;
					// The negative Y scale flips map Y, which grows upward, into canvas Y, which
					// grows downward.
					Matrix3x2 matrix = new Matrix3x2(scale, 0f, 0f, -scale, offsetX, offsetY);

					// Points are projected first, then scaled and offset by the matrix.
					cachedTransform = ProjectionExtensions.Concat(
						ProjectionFactory.Create(Projection, ProjectionCenterX, ProjectionCenterY),
						new TranslationTransform(matrix));
				}

				return cachedTransform;
			}
		}

		/// <summary>
		/// Determines a coordinate of camera center within the specified projected map rectangle. 
		/// </summary>
		private PointF ResolveCameraCenter(RectangleF mapRect)
		{
			// Returns the center in projected units with Y negated, because the matrix negates Y
			// again. Example in percents: a rect with Left -180, Width 360, Top -90 and Height
			// 180, at CenterX 50 and CenterY 50, gives (0, -(-90+90)) = (0, 0).
			switch (CenterUnits)
			{
				case MapViewCenterUnits.Percents:
					return new PointF(mapRect.Left + CenterX / 100.0f * mapRect.Width,
						-(mapRect.Top + (100.0f - CenterY) / 100.0f * mapRect.Height));

				case MapViewCenterUnits.Coordinates:
					// NaN coordinates fall back to the middle of the rect. Otherwise the center is
					// projected with the same projection used for the map.
					if (double.IsNaN(CenterX) || double.IsNaN(CenterY))
					{
						return new PointF(mapRect.Left + mapRect.Width / 2,
							-(mapRect.Top + mapRect.Height / 2.0f));
					}
					else
					{
						PointF map = ProjectionFactory
							.Create(Projection, ProjectionCenterX, ProjectionCenterY)
							.Transform(new[] {new PointF(CenterX, CenterY)}).First();

						return new PointF(map.X, -map.Y);
					}

				default:
					// Any other enum value throws.
					throw new InvalidOperationException("Unsupported center units: " + CenterUnits.ToString());
			}
		}

		/// <summary>
		/// Clamps value into [min, max] using CompareTo.
		/// </summary>
		private static T Restrict<T>(T value, T min, T max) where T : IComparable<T>
		{
			if (value.CompareTo(min) < 0)
			{
				return min;
			}

			if (value.CompareTo(max) > 0)
			{
				return max;
			}

			return value;
		}

		private RectangleF ConvertToMercatorCoordSystem(RectangleF viewRect, MapCoordinateSystem coords)
		{
			// For geographic systems only the origin is clamped, and the size is capped
			// separately. Example: X -200 with width 400 becomes X -180 with width 360.
			if (coords == MapCoordinateSystem.Geographic)
			{
				float x = Restrict(viewRect.X, -180.0f, 180.0f);
				float y = Restrict(viewRect.Y, -90.0f, 90.0f);

				float w = Math.Min(360.0f, viewRect.Width);
				float h = Math.Min(180.0f, viewRect.Height);
				return new RectangleF(x, y, w, h);
			}

			return viewRect;
		}

		private RectangleF GetBounds(RectangleF rect, MapProjection projection)
		{
			// Starts from the four corners. For projections other than equirectangular and
			// Mercator, extremes can lie inside the edges, so points on the equator and on the
			// projection's center meridian are added when the rect crosses them.
			List<PointF> xPoints = new List<PointF>();
			xPoints.Add(new PointF(rect.Left, rect.Top));
			xPoints.Add(new PointF(rect.Right, rect.Top));
			xPoints.Add(new PointF(rect.Left, rect.Bottom));
			xPoints.Add(new PointF(rect.Right, rect.Bottom));

			if (projection != MapProjection.Equirectangular && projection != MapProjection.Mercator)
			{
				if (rect.Top < 0 && rect.Bottom > 0)
				{
					xPoints.Add(new PointF(rect.Left, 0));
					xPoints.Add(new PointF(rect.Right, 0));
				}

				if (rect.Left < ProjectionCenterX && rect.Right > ProjectionCenterX)
				{
					xPoints.Add(new PointF(ProjectionCenterX, rect.Top));
					xPoints.Add(new PointF(ProjectionCenterX, rect.Bottom));
				}

				if (Projection == MapProjection.Bonne && ProjectionCenterY != 0)
				{
					const float LongitudeLimit = 360;
					const float LatitudeLimit = 180;

					float minWidth = rect.Width / LongitudeLimit;
					if (minWidth < float.Epsilon)
					{
						minWidth = float.Epsilon;
					}

					float minHeight = rect.Height / LatitudeLimit;
					if (minHeight < float.Epsilon)
					{
						minHeight = float.Epsilon;
					}

					for (float y = rect.Top + minHeight; y < rect.Bottom; y += minHeight)
					{
						xPoints.Add(new PointF(rect.Left, y));
						xPoints.Add(new PointF(rect.Right, y));
					}

					for (float x = rect.Left + minWidth; x < rect.Right; x += minWidth)
					{
						xPoints.Add(new PointF(x, rect.Top));
						xPoints.Add(new PointF(x, rect.Bottom));
					}
				}
			}

			// The infinite starting values are replaced by the first projected point.
			float xmin = float.PositiveInfinity;
			float xmax = float.NegativeInfinity;
			float ymin = float.PositiveInfinity;
			float ymax = float.NegativeInfinity;

			foreach (PointF pt in ProjectionFactory
				.Create(projection, ProjectionCenterX, ProjectionCenterY)
				.Transform(xPoints))
			{
				xmin = Math.Min(xmin, pt.X);
				xmax = Math.Max(xmax, pt.X);
				ymin = Math.Min(ymin, pt.Y);
				ymax = Math.Max(ymax, pt.Y);
			}

			return new RectangleF(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		/// <summary>
		/// Entry point used by the tile, element and label renderers and by the scale-factor code.
		/// </summary>
		public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
		{
			return this.OutputTransform.Transform(points);
		}

		private void RenderLines(IDrawingCanvas canvas, IEnumerable<GridLine> lines, PenEx pen, bool spline)
		{
			foreach (GridLine line in lines)
			{
				// Grid points are held in map coordinates and are projected one line at a time.
				PointF[] points = Transform(line.Points.Select(i => new PointF(i.X, i.Y))).ToArray();

				// Curved lines with more than two points are drawn as a curve with tension 1.
				// Lines with fewer than two points are skipped, and all others are drawn as
				// polylines.
				if (spline && points.Length > 2)
				{
					PathEx path = new PathEx();
					path.AddCurve(points, 1f);
					canvas.DrawAndFillPath(pen, null, path);
				}
				else if (points.Length < 2)
				{
					continue;
				}
				else
				{
					canvas.DrawLines(pen, points);
				}
			}
		}

		private static void ComputeLinePoints(IEnumerable<GridLine> lines, double fromPoint, double toPoint,
			bool areCurved, bool growHorizontally, bool isMeridian)
		{
			// If any line already has points, the whole set is treated as computed and left
			// unchanged, so repeated calls reuse the existing points.
			GridLine[] lineArray = lines as GridLine[] ?? lines.ToArray();
			if (lineArray.Any(l => l.Points != null))
			{
				return;
			}

			// Curved lines get 100 samples; straight lines get only their two endpoints.
			int count = areCurved ? 100 : 2;
			// Meridians that span latitude 0 get an extra point at exactly 0, inserted before the
			// first positive sample. Example: -90 to 90 with two samples yields (p,-90), (p,0),
			// (p,90).
			bool crossesZero = isMeridian && fromPoint < 0d && toPoint > 0d;

			foreach (GridLine line in lineArray)
			{
				List<PointF> points = new List<PointF>();
				line.Points = points;
				// Example: a 360-unit span with 100 samples gives a step of 360/99 ≈ 3.64.
				double step = Math.Abs(toPoint - fromPoint) / (count - 1);
				bool zeroAdded = false;

				for (int i = 0; i < count; i++)
				{
					float position = (float)line.Position;
					float value = (float)(fromPoint + i * step);

					if (value > 0f && crossesZero && !zeroAdded)
					{
						points.Add(growHorizontally ? new PointF(0f, position) : new PointF(position, 0f));
						zeroAdded = true;
					}

					// Parallels vary X at a fixed Y; meridians vary Y at a fixed X.
					points.Add(growHorizontally ? new PointF(value, position) : new PointF(position, value));
				}
			}
		}

		private bool AreMeridiansCurved
		{
			get
			{
				// These projections draw meridians as curves; all others draw them straight.
				switch (this.mapProjection)
				{
					case MapProjection.Robinson:
					case MapProjection.Fahey:
					case MapProjection.Eckert3:
					case MapProjection.HammerAitoff:
					case MapProjection.Wagner3:
					case MapProjection.Bonne:
						return true;
				}

				return false;
			}
		}

		private bool AreParallelsCurved
		{
			get
			{
				// Parallels are curved only under these two projections.
				return this.mapProjection == MapProjection.HammerAitoff || this.mapProjection == MapProjection.Bonne;
			}
		}

		private void ActivationMessage(IMapRenderDevice canvas, string mapLicenseBanner)
		{
			// The banner is placed near the top of the content rect.
			CenterAligned(canvas.Canvas, canvas.TextMetricsProvider, mapLicenseBanner, StringAlignmentEx.Near);
		}

		private void Error(IMapRenderDevice canvas, string message)
		{
			CenterAligned(canvas.Canvas, canvas.TextMetricsProvider, message, StringAlignmentEx.Center);
		}

		private void DrawShapesLimitedMessage(IMapRenderDevice canvas)
		{
			CenterAligned(canvas.Canvas, canvas.TextMetricsProvider,
				global::GrapeCity.QuaveRen.Rendering.Properties.Resources.MapMaxElementsLimitReached, StringAlignmentEx.Near);
		}

		private void DrawMaxMarkerPointsMessage(IMapRenderDevice canvas)
		{
			CenterAligned(canvas.Canvas, canvas.TextMetricsProvider,
				global::GrapeCity.QuaveRen.Rendering.Properties.Resources.MapMaxPointsLimitReached, StringAlignmentEx.Near);
		}

		private void CenterAligned(IDrawingCanvas canvas, ITextMetricsProvider tm, string message, StringAlignmentEx alignment)
		{
			// Uses the fixed message style, with 100 for both padding and margin.
			CenterAligned(canvas, tm, message, alignment, ErrorMessageStyle.FontName, ErrorMessageStyle.FontSize,
				100f, 100f, ErrorMessageStyle.ForeColor, ErrorMessageStyle.BackColor,
				ErrorMessageStyle.BorderColor);
		}

		private void CenterAligned(IDrawingCanvas canvas, ITextMetricsProvider tm, string message, StringAlignmentEx alignment,
			string fontName, float fontSize, float paddings, float margins, Color foreColor, Color backColor,
			Color borderColor)
		{
			FontInfo foreColorFont = new FontInfo(fontName, fontSize);

			StringFormatEx stringFormat = new StringFormatEx();
			stringFormat.Alignment = StringAlignmentEx.Center;
			stringFormat.LineAlignment = StringLineAlignmentEx.Center;
			stringFormat.Trimming = StringTrimmingEx.None;

			// The text is measured against the content rect minus margins and paddings on both
			// sides, at least 1. Example: width 5000 leaves 5000 - 200 - 200 = 4600.
			TextMetrics size = tm.MeasureString(
				foreColorFont,
				message,
				null,
				stringFormat,
				Math.Max(1, CanvasViewRect.Width - margins * 2f - paddings * 2f),
				Math.Max(1, CanvasViewRect.Height - margins * 2f - paddings * 2f));
			SizeF errorSize = new SizeF(size.Width + paddings * 2, size.Height + paddings * 2);

			// Near keeps the box at the top margin, Center centers it vertically, and Far puts it
			// above the bottom margin. Horizontally the box is always centered.
			float top = margins;
			switch (alignment)
			{
				case StringAlignmentEx.Center:
					top = CanvasViewRect.Height / 2 - errorSize.Height / 2;
					break;

				case StringAlignmentEx.Far:
					top = CanvasViewRect.Height - errorSize.Height - margins;
					break;
			}

			RectangleF rectangle = new RectangleF(CanvasViewRect.X + CanvasViewRect.Width / 2 - errorSize.Width / 2,
				CanvasViewRect.Y + top, errorSize.Width, errorSize.Height);

			using (BrushEx foreBrush = canvas.CreateSolidBrush(foreColor))
			using (BrushEx backBrush = canvas.CreateSolidBrush(backColor))
			using (PenEx borderPen = canvas.CreatePen(borderColor))
			{
				stringFormat.WrapMode = WrapMode.WordWrap;
				// Draw order is fill, then text, then border, so the border lies on top.
				canvas.FillRectangle(backBrush, rectangle);
				canvas.DrawString(
					message,
					new FontInfo(fontName, fontSize),
					foreBrush,
					rectangle,
					stringFormat);

				canvas.DrawRectangle(borderPen, rectangle);
			}
		}

		private void RenderCopyright(IDrawingCanvas canvas, string copyright)
		{
			using (BrushEx foreBrush = canvas.CreateSolidBrush(CopyrightStyle.ForeColor))
			{
				StringFormatEx stringFormat = new StringFormatEx();
				stringFormat.Alignment = StringAlignmentEx.Center;
				// Far line alignment puts the text at the bottom of the content rect, centered
				// horizontally.
				stringFormat.LineAlignment = StringLineAlignmentEx.Far;
				stringFormat.Trimming = StringTrimmingEx.None;
				stringFormat.WrapMode = WrapMode.WordWrap;

				FontInfo font = new FontInfo(CopyrightStyle.FontName, CopyrightStyle.FontSize);

				canvas.DrawString(
					copyright,
					font,
					foreBrush,
					CanvasViewRect,
					stringFormat);
			}
		}

		/// <summary>
		/// Builds the meridians and parallels of a map viewport together with their labels.
		/// </summary>
		private class GridLineFactory
		{
			private readonly IMapViewport mapViewport;
			private readonly ITextMetricsProvider tm;
			private readonly IFormatProvider formatProvider;
			private readonly PointF minimum;
			private readonly PointF maximum;

			public GridLineFactory(IMapViewport mapViewport, ITextMetricsProvider tm, IFormatProvider formatProvider)
			{
				this.mapViewport = mapViewport ?? throw new ArgumentNullException(nameof(mapViewport));
				this.tm = tm ?? throw new ArgumentNullException(nameof(tm));
				this.formatProvider = formatProvider;
				// The limits are kept as corner points; positions are generated between them.
				this.minimum = new PointF((float)this.mapViewport.MapLimits.MinimumX, (float)this.mapViewport.MapLimits.MinimumY);
				this.maximum = new PointF((float)this.mapViewport.MapLimits.MaximumX, (float)this.mapViewport.MapLimits.MaximumY);
				// Both sets of lines are built once, when the factory is constructed.
				Meridians = CreateMeridians();
				Parallels = CreateParallels();
			}

			internal IEnumerable<GridLine> Meridians { get; private set; }

			internal IEnumerable<GridLine> Parallels { get; private set; }

			private IEnumerable<GridLine> CreateMeridians()
			{
				IMapGridLines gridLines = mapViewport.MapMeridians;
				// A NaN interval switches to the automatic interval computed from the longitude
				// range.
				IEnumerable<double> positions = GetPositions(
					!double.IsNaN(gridLines.Interval)
						? gridLines.Interval
						: ComputeInterval(180d, -180d, maximum.X, minimum.X, 20d),
					minimum.X, maximum.X);
				return CreateLines(gridLines, positions, true);
			}

			private IEnumerable<GridLine> CreateParallels()
			{
				IMapGridLines gridLines = mapViewport.MapParallels;
				IEnumerable<double> positions = GetPositions(
					!double.IsNaN(gridLines.Interval)
						? gridLines.Interval
						: ComputeInterval(90d, -90d, maximum.Y, minimum.Y, 10d),
					minimum.Y, maximum.Y);
				return CreateLines(gridLines, positions, false);
			}

			private IEnumerable<GridLine> CreateLines(IMapGridLines gridLines, IEnumerable<double> positions, bool isMeridian)
			{
				List<GridLine> lines = new List<GridLine>();
				foreach (double position in positions)
				{
					GridLine line = new GridLine();
					line.Position = position;
					// Labels are formatted and measured only when the grid lines show labels.
					if (gridLines.ShowLabels)
					{
						line.Label = FormatLabel(line.Position, gridLines.Style);
						line.LabelSize = MeasureLabel(line.Label, gridLines.Style);
					}

					lines.Add(line);
				}

				return lines;
			}

			private static IEnumerable<double> GetPositions(double interval, double fromPosition, double toPosition)
			{
				List<double> positions = new List<double>();
				// A zero or negative interval yields no positions.
				if (interval <= 0)
				{
					return positions;
				}

				// Ranges spanning zero are anchored at 0. Example: -25 to 25 with interval 10
				// gives 0, 10, 20, -10, -20, which is sorted at the end.
				if (DoubleComparisonExtensions.LesserThan(fromPosition, 0d) &&
					DoubleComparisonExtensions.GreaterThan(toPosition, 0d))
				{
					for (double p = 0d; DoubleComparisonExtensions.LesserEqual(p, toPosition); p += interval)
					{
						positions.Add(p);
					}

					for (double p = -interval; DoubleComparisonExtensions.GreaterEqual(p, fromPosition); p -= interval)
					{
						positions.Add(p);
					}
				}
				else if (DoubleComparisonExtensions.GreaterThan(toPosition, 0d))
				{
					// Positive ranges start at the first multiple at or above the start. Example:
					// 5 to 35 with interval 10 gives 10, 20, 30.
					for (double p = Math.Ceiling(fromPosition / interval) * interval;
						DoubleComparisonExtensions.LesserEqual(p, toPosition);
						p += interval)
					{
						positions.Add(p);
					}
				}
				else if (DoubleComparisonExtensions.LesserThan(toPosition, 0d))
				{
					// Negative ranges step down from the last multiple at or below the end.
					// Example: -35 to -5 with interval 10 gives -10, -20, -30.
					for (double p = Math.Floor(toPosition / interval) * interval;
						DoubleComparisonExtensions.GreaterEqual(p, fromPosition);
						p -= interval)
					{
						positions.Add(p);
					}
				}

				// Positions are returned in ascending order.
				return positions.OrderBy(x => x);
			}

			private static double ComputeInterval(double maxLimit, double minLimit, double maxValue, double minValue,
				double defaultInterval)
			{
				// The full world range keeps the default interval. Otherwise the span divided by
				// the default is rounded up at its leading decimal digit. Example: a 300° meridian
				// span gives 15, then magnitude 10, then ceil(1.5)×10 = 20.
				if (DoubleComparisonExtensions.Equal(maxLimit, maxValue) &&
					DoubleComparisonExtensions.Equal(minLimit, minValue))
				{
					return defaultInterval;
				}

				double range = (maxValue - minValue) / defaultInterval;
				double magnitude = Math.Pow(10d, (int)Math.Log10(range));
				return Math.Ceiling(range / magnitude) * magnitude;
			}

			private SizeF MeasureLabel(string text, IStyle style)
			{
				StringFormatEx stringFormat = new StringFormatEx();
				stringFormat.Alignment = StringAlignmentEx.Center;
				stringFormat.LineAlignment = StringLineAlignmentEx.Center;

				IStyleExtended extendedStyle = style as IStyleExtended;
				// An extended style supplies its font directly; otherwise the font is built from
				// the style's individual properties.
				FontInfo font = extendedStyle != null
					? extendedStyle.FontInfo
					: new FontInfo(style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight,
						style.TextDecoration);

				// Unbounded limits measure the label without constraining it to a width.
				TextMetrics size = tm.MeasureString(font, text, style, stringFormat, float.MaxValue, float.MaxValue);
				return new SizeF(size.Width, size.Height);
			}

			private string FormatLabel(double value, IStyle formatStyle)
			{
				// Uses the style's format string and the culture passed to Layout.
				return value.ToString(formatStyle.Format, formatProvider);
			}
		}

		/// <summary>
		/// Holds one grid line. Points is filled by ComputeLinePoints in map coordinates and is
		/// projected when the line is drawn.
		/// </summary>
		public class GridLine
		{
			public string Label { get; set; }

			public SizeF LabelSize { get; set; }

			public RectangleF LabelRect { get; set; }

			public double Position { get; set; }

			public IEnumerable<PointF> Points { get; set; }

			public PointF? LabelAnchor { get; set; }
		}

		private static class ErrorMessageStyle
		{
			/// <summary>
			/// Opaque red text on a semi-transparent white fill, with a semi-transparent gray
			/// border.
			/// </summary>
			public static readonly Color ForeColor = Color.FromArgb(255, 255, 0, 0);
			public static readonly Color BackColor = Color.FromArgb(170, 255, 255, 255);
			public static readonly Color BorderColor = Color.FromArgb(170, 200, 200, 200);
			public const string FontName = "Tahoma";
			public const float FontSize = 9f;
		}

		private static class CopyrightStyle
		{
			public const string FontName = "Tahoma";
			public const float FontSize = 7f;
			public static readonly Color ForeColor = Color.FromArgb(255, 125, 125, 125);
		}
	}
}
