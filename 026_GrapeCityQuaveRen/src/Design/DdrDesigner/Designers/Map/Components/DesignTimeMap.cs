using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders;
using GrapeCity.QuaveRen.Rendering.Tools;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using GeoPoint = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoPoint;
using IDrawingCanvas = GrapeCity.QuaveRen.Drawing.IDrawingCanvas;
using ITextMetricsProvider = GrapeCity.QuaveRen.Drawing.ITextMetricsProvider;
using IReport = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport;
using MapColorScale = GrapeCity.QuaveRen.PageReportModel.MapColorScale;
using MapColorScaleElement = GrapeCity.QuaveRen.Rendering.Components.Map.MapColorScaleElement;
using MapDistanceScale = GrapeCity.QuaveRen.PageReportModel.MapDistanceScale;
using MapDockableSubItem = GrapeCity.QuaveRen.PageReportModel.MapDockableSubItem;
using MapLayer = GrapeCity.QuaveRen.PageReportModel.MapLayer;
using MapLegend = GrapeCity.QuaveRen.PageReportModel.MapLegend;
using MapLegendTitle = GrapeCity.QuaveRen.PageReportModel.MapLegendTitle;
using MapLineLayer = GrapeCity.QuaveRen.PageReportModel.MapLineLayer;
using MapPointLayer = GrapeCity.QuaveRen.PageReportModel.MapPointLayer;
using MapPolygonLayer = GrapeCity.QuaveRen.PageReportModel.MapPolygonLayer;
using MapShapefile = GrapeCity.QuaveRen.PageReportModel.MapShapefile;
using MapSpatialDataRegion = GrapeCity.QuaveRen.PageReportModel.MapSpatialDataRegion;
using MapSubItem = GrapeCity.QuaveRen.PageReportModel.MapSubItem;
using MapTile = GrapeCity.QuaveRen.PageReportModel.MapTile;
using MapTileLayer = GrapeCity.QuaveRen.PageReportModel.MapTileLayer;
using MapTitle = GrapeCity.QuaveRen.PageReportModel.MapTitle;
using MapVectorLayer = GrapeCity.QuaveRen.PageReportModel.MapVectorLayer;
using MapViewport = GrapeCity.QuaveRen.Rendering.Components.Map.MapViewport;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.Components
{
	using GraphicsCanvasFactory = GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCanvasFactory;
	using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;
	using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
	using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
	using AntiAliasing = GrapeCity.QuaveRen.Extensibility.Rendering.Components.AntiAliasing;
	using TextAntiAliasingQuality = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TextAntiAliasingQuality;
	/// <summary>
	/// Renders an QuaveRen <see cref="PageReportModel.Map"/> element at design-time.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class DesignTimeMap
	{
#region Private Fields

		/// <summary>
		/// The definition each DesignMap is built from; it stays the same for this object's
		/// lifetime.
		/// </summary>
		private readonly PageReportModel.Map _definition;
		private readonly IExpressionEvaluatorService _evaluator;
		private readonly IMapImageLocator _imageService;
		private readonly IConfigurationManager _configurationManager;
		/// <summary>
		/// Cached output of RenderToImage; null means the next Render call must build it again.
		/// Invalidate and Reset both clear it.
		/// </summary>
		private Image _renderedImage;
		/// <summary>
		/// Map and bounds from the latest RenderToImage, kept so GetLoadedTiles renders the same
		/// content at the same size; both stay unset until the first render.
		/// </summary>
		private DesignMap _renderedMap;
		private RectangleF _bounds;
		/// <summary>
		/// Providers for layers bound to a data region, shared with every DesignMap this object
		/// creates, so their random geometry stays the same across redraws until Reset clears the
		/// cache.
		/// </summary>
		private readonly IDictionary<MapVectorLayer, ISpatialDataProvider> _providerCache = new Dictionary<MapVectorLayer, ISpatialDataProvider>();
		/// <summary>
		/// Read once, when the type is initialized, from a new PageReport, and used for every
		/// bitmap render.
		/// </summary>
		private static readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.LicenseLevel LicenseLevel = new PageReport().LicenseLevel;

		#endregion

		#region Public Methods

		public DesignTimeMap(PageReportModel.Map definition, IServiceProvider services)
		{
			// Both arguments are required; the services looked up below are not checked and may be
			// null.
			if (definition == null)
				throw new ArgumentNullException("definition");

			if (services == null)
				throw new ArgumentNullException("services");

			_definition = definition;
			_evaluator = (IExpressionEvaluatorService)services.GetService(typeof(IExpressionEvaluatorService));
			_imageService = (IMapImageLocator)services.GetService(typeof(IMapImageLocator));
			_configurationManager = (IConfigurationManager)services.GetService(typeof(IConfigurationManager));
		}

		/// <summary>
		/// Forces re-rendering of the map image inside the Map control.
		/// </summary>
		public void Invalidate()
		{
			// Drops only the bitmap; cached spatial data and the last rendered map are kept.
			ResetImage();
		}

		/// <summary>
		/// Forces re-rendering of the map image and collection of spatial data.
		/// </summary>
		public void Reset()
		{
			// The cache is cleared first, so the next render builds new providers and region-bound
			// layers get new random shapes.
			ResetDataCache();
			Invalidate();
		}

		/// <summary>
		/// Returns the loaded tiles for the specified map tile layer.
		/// </summary>
		/// <param name="layer">The map tile layer.</param>
		/// <returns>The loaded tiles.</returns>
		public IEnumerable<MapTile> GetLoadedTiles(MapTileLayer layer)
		{
			// Nothing has been rendered yet, so there are no bounds to render into and no tiles.
			if (_renderedMap == null)
				return Enumerable.Empty<MapTile>();

			IList<MapTile> loadedTiles = new List<MapTile>();

			// The capturer wraps the last rendered map and selects tile layers whose Name equals
			// the requested layer's name. For each captured tile it records a MapTile with an
			// encoded key and the image bytes as Base64.
			MapTileCapturer capturer = new MapTileCapturer(_renderedMap,
															 x => x.Name == layer.Name,
															 (l, tile) =>
															 {
																 loadedTiles.Add(new MapTile 
																 {
																	 Name = EmbeddedTileProvider.EncodeTileKey(tile.Id, l),
																	 TileData = Convert.ToBase64String(tile.Image.Stream.ToArray()),
																	 MIMEType = "image/bmp",
																 });
															 }
				);
			// Must run before RenderMap, because tiles are only collected during that render.
			capturer.EnsureTileLayerIsInMap(layer, _evaluator);

			// Renders into the bounds saved by the last RenderToImage; the callback fills
			// loadedTiles as a side effect, so the list is complete once this returns.
			RenderMap(capturer);

			return loadedTiles;
		}

		#endregion

		#region Renderer

		/// <summary>Renders the map on a scratch surface.</summary>
		private void RenderMap(IMap map)
		{
			// A 1x1 bitmap only supplies a Graphics to draw on; the pixels are discarded, and only
			// side effects of rendering, such as tile capture, matter.
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				// The license level comes from the map's IReport service when there is one; a null
				// level makes MapLicenseProvider report unlicensed.
				MapLicenseProvider licenseProvider = new MapLicenseProvider((map.GetService(typeof(IReport)) as IReport)?.LicenseLevel, string.Format(CommonResources.MapLicenseBanner, "14"));
				MapRenderer.Render(map, new Device(graphics, licenseProvider), _bounds);
			}
		}
		private void ResetDataCache()
		{
			_providerCache.Clear();
		}
		private void ResetImage()
		{
			_renderedImage = null;
		}

		/// <summary>
		/// Draws the cached map image, rendering it first if needed.
		/// </summary>
		public void Render(Graphics graphics, Rectangle rectangle, float scaleFactor, Brush backBrush, ImageAttributes attributes)
		{
			// The cache is not tied to the rectangle's size, so after a resize without Invalidate,
			// DrawImage below stretches the old bitmap into the new rectangle.
			if (_renderedImage == null)
				RenderToImage(rectangle, scaleFactor, backBrush);

			// If no bitmap is available, the error is logged and nothing is drawn, so the designer
			// paint does not fail.
			if (_renderedImage == null)
			{
				Trace.TraceError("DesignTimeMap.Render(): failed to render to cached map.");
				return;
			}

			graphics.DrawImage(_renderedImage, rectangle, 0, 0, _renderedImage.Width, _renderedImage.Height, GraphicsUnit.Pixel, attributes);
		}

		/// <summary>
		/// The bitmap is allocated at device pixel size and cached before any drawing, so a skipped
		/// or failed render still leaves an image and Render does not retry on every paint.
		/// </summary>
		private void RenderToImage(Rectangle rectangle, float scaleFactor, Brush brush)
		{
			Image image = _renderedImage = new Bitmap(rectangle.Width, rectangle.Height, PixelFormat.Format32bppArgb);
			// Areas smaller than ten pixels in either direction are left as a blank transparent
			// bitmap.
			if (rectangle.Width < 10 || rectangle.Height < 10)
				return;

			using (Graphics graphics = Graphics.FromImage(image))
			{
				try
				{
					// The zoom transform is applied first. The point page unit with a page scale
					// of 0.05 then makes one unit a twentieth of a point (a twip), so the map is
					// laid out in twips.
					graphics.ScaleTransform(scaleFactor, scaleFactor);
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
					graphics.PageUnit = GraphicsUnit.Point;
					graphics.PageScale = 0.05f;
					// Twips per device pixel: at 96 DPI this is 1440 / 96 = 15.
					float scaleX = 1440f / graphics.DpiX;
					float scaleY = 1440f / graphics.DpiY;
					rectangle.X = 0;
					rectangle.Y = 0;
					// Converts the pixel size to twips in the scaled space. Example: 200 pixels at
					// 96 DPI with scaleFactor 2 gives 200 * 15 / 2 = 1500 twips, which the 2x
					// transform stretches back across the 200-pixel bitmap.
					rectangle.Width = (int)(rectangle.Width * scaleX / scaleFactor);
					rectangle.Height = (int)(rectangle.Height * scaleY / scaleFactor);
					// The background is painted before the map, so transparent parts of the map
					// show the given brush.
					graphics.FillRectangle(brush, rectangle);
					// A new DesignMap per render reflects the definition's current state, while
					// the shared provider cache keeps region-bound data stable.
					_renderedMap = CreateMap();
					_bounds = new RectangleF(0f, 0f, rectangle.Width, rectangle.Height);
					MapRenderer.Render(_renderedMap, new Device(graphics, new MapLicenseProvider(LicenseLevel, string.Format(CommonResources.MapLicenseBanner, "14"))), _bounds);
				}
				catch (Exception exception)
				{
					// Any failure while building or drawing the map is written as text into the
					// cached bitmap, so the error shows in the designer instead of propagating.
					using (Font font = new Font("Arial", 7f))
					{
						graphics.DrawString(exception.ToString(), font, SystemBrushes.WindowText, rectangle);
					}
				}
			}
		}

		/// <summary>
		/// Only Width and Height are copied from the definition onto the map; Top and Left keep
		/// their defaults.
		/// </summary>
		private DesignMap CreateMap()
		{
			return new DesignMap(_definition, _providerCache, _evaluator, _imageService, _configurationManager)
			{
				Width = _definition.Width,
				Height = _definition.Height
			};
		}

		/// <summary>Stub rendering device for rendering a map.</summary>
		private class Device : IMapRenderDevice
		{
			/// <summary>
			/// Wraps the given Graphics in a drawing canvas with text metrics; formatting uses the
			/// invariant culture, so output does not depend on the user's locale.
			/// </summary>
			public Device(Graphics graphics, IMapLicenseProvider licenseProvider)
			{
				TextMetricsProvider = new TextMetricsProvider(FontsFactory.Instance, true);
				Canvas = GraphicsCanvasFactory.Create(graphics);
				Culture = CultureInfo.InvariantCulture;
				LicenseProvider = licenseProvider;
			}

			#region IMapRenderDevice

			public ITextMetricsProvider TextMetricsProvider { get; private set; }

			public IDrawingCanvas Canvas { get; private set; }

			public IFormatProvider Culture { get; private set; }

			public IMapLicenseProvider LicenseProvider { get; private set; }

			/// <summary>
			/// Design-time drawing has no clickable areas, so both overloads return a scope whose
			/// Dispose does nothing.
			/// </summary>
			public IInteractiveScope TrackInteractiveArea(object element, bool transparent)
			{
				return new Scope();
			}

			public IInteractiveScope TrackInteractiveArea(object element, bool transparent, RectangleF bounds)
			{
				return new Scope();
			}

			#endregion

			private class Scope : IInteractiveScope
			{
				public void Dispose()
				{
					// Do nothing.
				}
			}
		}

		/// <summary>
		/// Only Professional and ProfessionalTrial count as licensed; any other level, or null,
		/// gives IsLicensed false. The banner text is passed through unchanged.
		/// </summary>
		internal class MapLicenseProvider : IMapLicenseProvider
		{
			public MapLicenseProvider(Extensibility.Rendering.Components.LicenseLevel? level, string mapLicenseBanner)
			{
				IsLicensed = level == Extensibility.Rendering.Components.LicenseLevel.Professional ||
							 level == Extensibility.Rendering.Components.LicenseLevel.ProfessionalTrial;
				MapLicenseBanner = mapLicenseBanner;
			}

			public bool IsLicensed { get; private set; }

			public string MapLicenseBanner { get; private set; }
		}

		#endregion

		/// <summary>
		/// Adapts the report model's Map to IMap for the renderer. Most values are evaluated once
		/// in the constructor, but Layers, Titles and Legends are deferred sequences that are
		/// rebuilt each time they are enumerated.
		/// </summary>
		private class DesignMap : IMap
		{
			/// <summary>
			/// Owned by DesignTimeMap and shared across DesignMap instances; this class only adds
			/// entries to it.
			/// </summary>
			private readonly IDictionary<MapVectorLayer, ISpatialDataProvider> _dataCache;
			private readonly IConfigurationManager _configurationManager;

			/// <summary>
			/// Created on first request in GetService and reused for the rest of this map's life,
			/// as is the manager below.
			/// </summary>
			private IMapTileProviderFactory _tileProviderFactory;

			private ITileProvidersManager _tileProvidersManager;

			public DesignMap(
				PageReportModel.Map map, 
				IDictionary<MapVectorLayer, ISpatialDataProvider> dataCache,
				IExpressionEvaluatorService evaluator,
				IMapImageLocator imageService,
				IConfigurationManager configurationManager)
			{
				_dataCache = dataCache;
				_configurationManager = configurationManager;
				Style = new DesignStyle(map.Style, evaluator);
				// Order matters: ShadowIntensity is set before DistanceScale reads it through the
				// viewport, and Viewport must exist before DistanceScale takes it. The fallback
				// value is 25.
				ShadowIntensity = evaluator.Evaluate(map.ShadowIntensity, 25d);
				Viewport = new MapViewport(this, map.MapViewport, evaluator, StyleFactory.Instance, new Lazy<double>(() => ShadowIntensity));
				// Deferred Select: each enumeration calls CreateLayer again and creates new layer
				// objects; only region-bound spatial data is reused, through the cache.
				Layers = map.MapLayers.Select(l => CreateLayer(l, evaluator, StyleFactory.Instance, imageService));
				ColorScale = new DesignColorScale(map.MapColorScale, evaluator, StyleFactory.Instance, ActionFactory.Instance, this);
				DistanceScale = new DistanceScale(map.MapDistanceScale, evaluator, Viewport);
				Titles = map.MapTitles.Select(t => new Title(t, evaluator, ShadowIntensity));
				Legends = map.MapLegends.Select(l => new Legend(l, evaluator, ShadowIntensity));
				AntiAliasing = evaluator.Evaluate(map.AntiAliasing, Extensibility.Rendering.Components.AntiAliasing.All);
				TextAntiAliasingQuality = evaluator.Evaluate(map.TextAntiAliasingQuality, Extensibility.Rendering.Components.TextAntiAliasingQuality.Normal);
				// The tile language falls back to the invariant culture's name.
				TileLanguage = evaluator.Evaluate(map.TileLanguage, CultureInfo.InvariantCulture.Name);
				StyleName = (string)map.Style.StyleName;
				Name = map.Name;
				TargetDevice = RomUtils.GetTargetDevice(map);
			}

			#region IMap

			public IMapViewport Viewport { get; private set; }

			public IEnumerable<IMapLayer> Layers { get; private set; }

			public IMapColorScale ColorScale { get; private set; }

			public IMapDistanceScale DistanceScale { get; private set; }

			public IEnumerable<IMapTitle> Titles { get; private set; }

			public IEnumerable<IMapLegend> Legends { get; private set; }

			public string TileLanguage { get; private set; }

			public double ShadowIntensity { get; private set; }

			public AntiAliasing AntiAliasing { get; private set; }

			public TextAntiAliasingQuality TextAntiAliasingQuality { get; private set; }

			/// <summary>
			/// No limit is placed on spatial element or point counts at design time.
			/// </summary>
			public int? MaximumSpatialElementCount => null;

			public int? MaximumTotalPointCount => null;

			#endregion

			/// <summary>
			/// Maps each layer definition type to its render-time counterpart. Vector layers get a
			/// spatial data provider and a lazily read shadow intensity; tile layers get the tile
			/// language. Any other type throws ArgumentOutOfRangeException.
			/// </summary>
			private IMapLayer CreateLayer(MapLayer layer, IExpressionEvaluatorService layerScope,
				IStyleFactory styleFactory, IMapImageLocator imageService)
			{
				switch (layer)
				{
					case MapLineLayer line:
						return new Rendering.Components.Map.MapLineLayer(line, layerScope, CreateDataProvider(line, layerScope), styleFactory, imageService, ActionFactory.Instance, new Lazy<double>(() => ShadowIntensity));
					case MapPointLayer point:
						return new Rendering.Components.Map.MapPointLayer(point, layerScope, CreateDataProvider(point, layerScope), styleFactory, imageService, ActionFactory.Instance, new Lazy<double>(() => ShadowIntensity));
					case MapPolygonLayer polygon:
						return new Rendering.Components.Map.MapPolygonLayer(polygon, layerScope, CreateDataProvider(polygon, layerScope), styleFactory, imageService, ActionFactory.Instance, new Lazy<double>(() => ShadowIntensity));
					case MapTileLayer tiles:
						return new Rendering.Components.Map.MapTileLayer(tiles, layerScope, TileLanguage);
					default:
						throw new ArgumentOutOfRangeException(nameof(layer));
				}
			}

			/// <summary>
			/// Chooses a data source by the layer's spatial data kind. Data-region layers get a
			/// cached random provider, shapefiles load through EsriSpatialData, and anything else
			/// is read as embedded data. Each result is wrapped for simplification when the
			/// viewport asks for it.
			/// </summary>
			private ISpatialDataProvider CreateDataProvider(MapVectorLayer definition, IExpressionEvaluatorService layerScope)
			{
				Func<ISpatialDataProvider,ISpatialDataProvider> decorate = x =>
				{
					// Written as !(x > 0) so that zero, negative and NaN resolutions all skip
					// simplification.
					if (!(Viewport.SimplificationResolution > 0d)) return x;
					return new SimplifiedSpatialData(x, Viewport.SimplificationResolution);
				};
				switch (definition.MapSpatialData)
				{
					case MapSpatialDataRegion _:
						// Keyed by the layer definition object, so a layer reuses its provider
						// across new DesignMap instances until the cache is cleared.
						if (!_dataCache.TryGetValue(definition, out ISpatialDataProvider provider))
							_dataCache[definition] = provider = new StubProvider(definition, layerScope);
						return decorate(provider);
					case MapShapefile file:
						// Shapefile and embedded providers are built anew on every call, with no
						// caching.
						return decorate(new EsriSpatialData(definition, file, layerScope, null));
				}
				return decorate(new EmbeddedSpatialData(definition, null));
			}

			/// <summary>Creates the style factory.</summary>
			private class StyleFactory : IStyleFactory
			{
				/// <summary>Global static style factory.</summary>
				public static readonly IStyleFactory Instance = new StyleFactory();

				/// <summary>Creates a style for a map element.</summary>
				/// <param name="style">The definition of the style.</param>
				/// <param name="evaluator">An expression scope for the report object.</param>
				/// <returns>The style.</returns>
				public IStyle Create(Style style, IExpressionEvaluatorService evaluator)
				{
					// Every map element style is wrapped in a DesignStyle that uses the caller's
					// evaluator.
					return new DesignStyle(style, evaluator);
				}
			}

			public IStyle Style { get; private set; }

			/// <summary>
			/// Offers only the two tile services. Both share one lazily created
			/// ConfigurableTileProvidersManager, so asking for the factory first also creates the
			/// manager. Every other type, IReport included, gets null.
			/// </summary>
			public object GetService(Type serviceType)
			{
				if (serviceType == typeof(IMapTileProviderFactory))
				{
					var tileProvidersManager = _tileProvidersManager ?? (_tileProvidersManager = new ConfigurableTileProvidersManager(_configurationManager));
					return _tileProviderFactory ?? (_tileProviderFactory = new MapTileProviderFactory(tileProvidersManager, null));
				}
				if (serviceType == typeof(ITileProvidersManager))
				{
					return _tileProvidersManager ?? (_tileProvidersManager = new ConfigurableTileProvidersManager(_configurationManager));
				}
				return null;
			}

			public string Name { get; private set; }

			public string DataElementName { get; private set; }

			public DataElementOutput DataElementOutput { get; private set; }

			public PageReportModel.Length Top { get; set; }

			public PageReportModel.Length Left { get; set; }

			public PageReportModel.Length Width { get; set; }

			public PageReportModel.Length Height { get; set; }

			public string Bookmark { get; private set; }

			public string ToolTip { get; private set; }

			public string Label { get; private set; }

			public int ZIndex { get; private set; }

			public bool Hidden { get; private set; }

			public IAction Action { get; private set; }

			public string ToggleItem { get; private set; }

			public void Initialize(IDataScope dataContext, Extensibility.Rendering.IPropertyBag properties)
			{
				// This map is built directly from the definition and is neither data-bound nor
				// interactive, so both calls are rejected.
				throw new NotSupportedException();
			}

			public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
			{
				throw new NotSupportedException();
			}

			public bool IsDynamicallyHidden { get; private set; }

			public string StyleName { get; private set; }

			public TargetDeviceKind TargetDevice { get; private set; }
			public IRenderComponent Parent { get; set; }
			public object GetRenderer(Type rendererType) => null;

			public bool KeepTogether => false;

			public IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();

			/// <summary>
			/// Stub provider that generates random spatial data.
			/// </summary>
			private class StubProvider : ISpatialDataProvider
			{
				/// <summary>
				/// Supplies random placeholder geometry for layers bound to a data region, which
				/// have no data in the designer.
				/// </summary>
				private readonly IExpressionEvaluatorService _layerEvaluator;
				/// <summary>
				/// Bounds in degrees for random coordinates: longitude from -180 to 180, latitude
				/// from -90 to 90.
				/// </summary>
				const float MinX = (float)-180;
				const float MaxX = (float)180;
				const float MinY = (float)-90;
				const float MaxY = (float)90;
				/// <summary>
				/// The generator is created on first use, which happens inside the constructor
				/// while Data is generated.
				/// </summary>
				private Lazy<Random> _random;

				public StubProvider(MapVectorLayer definition, IExpressionEvaluatorService layerEvaluator)
				{
					_layerEvaluator = layerEvaluator;
					_random = new Lazy<Random>(() => new Random());
					// ToArray runs the iterators once, so the geometry is fixed for this
					// provider's life. Point layers get 20 points, line layers 15 lines, and
					// polygon layers one ring of 50 vertices; any other layer type throws.
					Data = (definition is MapPointLayer ? GeneratePoints(20) :
						(definition is MapLineLayer ? GenerateLines(15, 5) :
						(definition is MapPolygonLayer ? GeneratePolygons(50) : throw new ArgumentOutOfRangeException(nameof(definition))))).ToArray();
				}

				private float NextLongitude()
				{
					// Maps NextDouble's [0, 1) onto [MinX, MaxX); for example, 0.25 gives -180 +
					// 0.25 * 360 = -90.
					return (float)(MinX + (Random.NextDouble() * (MaxX - MinX)));
				}

				private float NextLatitude()
				{
					return (float)(MinY + (Random.NextDouble() * (MaxY - MinY)));
				}

				private IEnumerable<SpatialData> GeneratePoints(int count)
				{
					for (int i = 0; i < count; i++)
					{
						// Each item gets its own evaluator wrapper; the last argument is true only
						// when a layer evaluator exists.
						yield return new SpatialData(
							new GeoPoint(NextLongitude(), NextLatitude()),
							new StubExpressionEvaluator(_layerEvaluator),
							_layerEvaluator != null);
					}
				}

				private IEnumerable<SpatialData> GenerateLines(int count, int segments)
				{
					for (int i = 0; i < count; i++)
					{
						List<GeoPoint> points = new List<GeoPoint>();
						// The bound is recomputed on each pass, but j = 0 and j = 1 always pass
						// the Math.Max(2, …) test, and Random.Next(5) never exceeds 4, so each
						// line has two to four points.
						for (int j = 0; j < Math.Max(2, Random.Next(segments)); j++)
						{
							points.Add(new GeoPoint(NextLongitude(), NextLatitude()));
						}
						yield return new SpatialData(
							new GeoLineString(points), 
							new StubExpressionEvaluator(_layerEvaluator),
							_layerEvaluator != null);
					}
				}

				private IEnumerable<SpatialData> GeneratePolygons(int count)
				{
					// The angles are sorted ascending, so the vertices go round the origin in
					// order and the ring does not cross itself.
					List<double> angles = new List<double>(count);
					for (int i = 0; i < count; i++)
					{
						angles.Add(Math.PI * 2 * Random.NextDouble());
					}
					// Radius r lies in [0.5, 1) and is scaled by 180 horizontally and 90
					// vertically, which keeps vertices inside the coordinate range. Example: angle
					// 0 with r = 0.5 gives (90, 0).
					var points = (from a in angles.OrderBy(a => a)
						let r = (Random.NextDouble() + 1) / 2
						let x = 0 + 180.0 * r * Math.Cos(a)
						let y = 0 + 90.0 * r * Math.Sin(a)
						select new GeoPoint(x, y));
					// All vertices form one polygon with a single ring, yielded once.
					yield return new SpatialData(
						new GeoPolygon(
							new[] { new GeoLinearRing(points) }),
						new StubExpressionEvaluator(_layerEvaluator),
						_layerEvaluator != null);
				}

				private Random Random => _random.Value;

				#region ISpatialDataProvider

				public IEnumerable<SpatialData> Data { get; private set; }

				#endregion
			}

			/// <summary>
			/// Forwards to the wrapped evaluator; when there is none, Evaluate returns a fresh
			/// placeholder object and IsValid returns true.
			/// </summary>
			private class StubExpressionEvaluator : IExpressionEvaluatorService
			{
				private readonly IExpressionEvaluatorService _evaluator;

				public StubExpressionEvaluator(IExpressionEvaluatorService evaluator)
				{
					_evaluator = evaluator;
				}
				public object Evaluate(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression)
				{
					return _evaluator == null ? new object() : _evaluator.Evaluate(expression);
				}

				public bool IsValid(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression)
				{
					return _evaluator?.IsValid(expression) ?? true;
				}

			}
	
			/// <summary>
			/// Design-time maps have no actions, so every action definition yields null.
			/// </summary>
			private class ActionFactory : IActionFactory
			{
				/// <summary>Global static action factory.</summary>
				public static readonly IActionFactory Instance = new ActionFactory();

				public IAction CreateAction(PageReportModel.Action action, IExpressionEvaluatorService evaluator)
				{
					return null;
				}
			}

			/// <summary>
			/// Uses the base color scale but supplies placeholder bands when the definition has
			/// none, so a scale is still drawn.
			/// </summary>
			private class DesignColorScale : Rendering.Components.Map.MapColorScale
			{
				public DesignColorScale(MapColorScale mapColorScale, IExpressionEvaluatorService evaluator,
					IStyleFactory styleFactory, IActionFactory actionFactory,
					IMap map) :
					base(mapColorScale, evaluator, styleFactory, actionFactory, map, new Lazy<double>(() => map.ShadowIntensity))
				{
				}

				public override IEnumerable<IMapColorScaleElement> Elements
				{
					get
					{
						// Converted once so that Count can be checked without enumerating the base
						// sequence twice.
						var elements = base.Elements.ToItemCollection();
						if (elements.Count == 0)
							return
								Enumerable.Range(0, 5).Select(i => new
								{
									start = i * 10,
									end = i * 10 + 10
								}).Select(b => new
								{
									b.start,
									b.end,
									middle = (b.end - b.start) / 2
								}).Select(
									b =>
										new MapColorScaleElement(b.start, b.middle, b.end, "White", true) as
											IMapColorScaleElement);
						return elements;
					}
				}
			}
		}

		/// <summary>
		/// Distance scale with a default size of 80 by 40 points. Colors fall back to White and
		/// DarkGray, and the scale factor is read from the viewport on each access.
		/// </summary>
		private class DistanceScale : DockableSubItem, IMapDistanceScale
		{
			private readonly MapDistanceScale _scale;
			private readonly IMapViewport _viewport;
			public DistanceScale(MapDistanceScale scale, IExpressionEvaluatorService evaluator, IMapViewport viewport) :
				base(scale, evaluator, new Extensibility.Rendering.Components.Map.MapSize() { Width = 80, Height = 40, Unit = Extensibility.Rendering.Components.Map.MapUnit.Point }, viewport.ShadowIntensity)
			{
				_scale = scale;
				_viewport = viewport;
			}


			#region IMapDistanceScale

			public Color ScaleColor => Evaluate(_scale.ScaleColor, "White").ToColor();

			public Color ScaleBorderColor => Evaluate(_scale.ScaleBorderColor, "DarkGray").ToColor();

			public double ScaleFactor => _viewport.ScaleFactor;

			#endregion
		}

		/// <summary>
		/// Adds docking properties to SubItem; each one is evaluated on every read.
		/// </summary>
		private abstract class DockableSubItem : SubItem, IMapDockableSubItem
		{
			private readonly MapDockableSubItem _item;
			protected DockableSubItem(MapDockableSubItem item, IExpressionEvaluatorService evaluator, Extensibility.Rendering.Components.Map.MapSize defSize, double shadowIntensity) :
				base(item, evaluator, defSize, shadowIntensity)
			{
				_item = item;
			}
			#region IMapDockableSubItem

			public IAction Action => null;

			/// <summary>
			/// The default is converted between the model enum and the rendering enum by member
			/// name, so both must define TopCenter or Enum.Parse throws.
			/// </summary>
			public Extensibility.Rendering.Components.Map.MapPosition Position => Evaluate(_item.Position,
				(Extensibility.Rendering.Components.Map.MapPosition)Enum.Parse(typeof(Extensibility.Rendering.Components.Map.MapPosition), MapDockableSubItem.MapPosition.TopCenter.ToString()));

			public bool DockOutsideViewport => Evaluate(_item.DockOutsideViewport, false);

			public bool Hidden => Evaluate(_item.Hidden, false);

			public string ToolTip => Evaluate(_item.ToolTip, "");

			#endregion
		}

		/// <summary>
		/// Legend with a default size of 20% by 20% that shows fixed sample items instead of data.
		/// </summary>
		private class Legend : DockableSubItem, IMapLegend
		{
			private const string CaptionDefaultValue = "Legend";
			private readonly MapLegend _legend;
			private readonly DesignStyle _designStyle;

			public Legend(MapLegend legend, IExpressionEvaluatorService evaluator, double shadowIntensity) :
				base(legend, evaluator, new Extensibility.Rendering.Components.Map.MapSize() { Width = 20, Height = 20, Unit = Extensibility.Rendering.Components.Map.MapUnit.Percentage }, shadowIntensity)
			{
				_legend = legend;
				TitleStyle = new DesignStyle(legend.MapLegendTitle.Style, evaluator);

				// All items share this style, with a white background and no gradient, whatever
				// the legend definition says.
				Style styleContainerDef = new Style
				{
					BackgroundColor = (ExpressionInfo)"White",
					BackgroundGradientType = (ExpressionInfo)"None"
				};

				_designStyle = new DesignStyle(styleContainerDef, evaluator);
			}

			#region IMapLegend

			public string Name => _legend.Name;

			public string Caption => Evaluate(_legend.MapLegendTitle.Caption, CaptionDefaultValue);

			/// <summary>
			/// Like Position, the default is converted by name, so both enums must define None.
			/// </summary>
			public Extensibility.Rendering.Components.Map.MapLegendTitleSeparator TitleSeparator => Evaluate(_legend.MapLegendTitle.TitleSeparator,
						(Extensibility.Rendering.Components.Map.MapLegendTitleSeparator)Enum.Parse(typeof(Extensibility.Rendering.Components.Map.MapLegendTitleSeparator), MapLegendTitle.LegendTitleSeparator.None.ToString()));

			public string TitleSeparatorColor => Evaluate(_legend.MapLegendTitle.TitleSeparatorColor, "Gray");

			public Extensibility.Rendering.Components.Map.MapLegendLayout LegendLayout => Evaluate(_legend.Layout, Extensibility.Rendering.Components.Map.MapLegendLayout.Column);

			public bool InterlacedRows => Evaluate(_legend.InterlacedRows, false);

			public string InterlacedRowsColor => Evaluate(_legend.InterlacedRowsColor, "LightGray");

			public int TextWrapThreshold => Evaluate(_legend.TextWrapThreshold, 25);

			/// <summary>
			/// The model stores the disabled flag, so it is inverted here.
			/// </summary>
			public bool AutoFitText => !Evaluate(_legend.AutoFitTextDisabled, false);

			public PageReportModel.Length MinFontSize => (PageReportModel.Length)EvaluateLength(_legend.MinFontSize, "7pt");

			public bool EquallySpacedItems => Evaluate(_legend.EquallySpacedItems, false);

			public IStyle TitleStyle { get; private set; }

			public IEnumerable<IMapLegendItem> LegendItems
			{
				get
				{
					const string defaultMarkerSize = "10pt";

					// A new array on each read; all five items are 10pt circles with no marker
					// image.
					return new MapLegendItem[]
					{
						new MapLegendItem("label 1",
							(PageReportModel.Length)defaultMarkerSize,
							Extensibility.Rendering.Components.Map.MapLegendMarkerStyle.Circle,
							null,
							_designStyle),
						new MapLegendItem("label 2",
							(PageReportModel.Length)defaultMarkerSize,
							Extensibility.Rendering.Components.Map.MapLegendMarkerStyle.Circle,
							null,
							_designStyle),
						new MapLegendItem("label 3",
							(PageReportModel.Length)defaultMarkerSize,
							Extensibility.Rendering.Components.Map.MapLegendMarkerStyle.Circle,
							null,
							_designStyle),
						new MapLegendItem("label 4",
							(PageReportModel.Length)defaultMarkerSize,
							Extensibility.Rendering.Components.Map.MapLegendMarkerStyle.Circle,
							null,
							_designStyle),
						new MapLegendItem("label 5",
							(PageReportModel.Length)defaultMarkerSize,
							Extensibility.Rendering.Components.Map.MapLegendMarkerStyle.Circle,
							null,
							_designStyle)
					};
				}
			}

			private sealed class MapLegendItem : IMapLegendItem
			{
				public MapLegendItem(
					string label,
					PageReportModel.Length size,
					Extensibility.Rendering.Components.Map.MapLegendMarkerStyle markerStyle,
					IMapMarkerImage markerImage,
					IStyle style)
				{
					Label = label;
					Size = size;
					MarkerStyle = markerStyle;
					MarkerImage = markerImage;
					Style = style;
				}

				public PageReportModel.Length Size { get; private set; }

				public Extensibility.Rendering.Components.Map.MapLegendMarkerStyle MarkerStyle { get; private set; }

				public IMapMarkerImage MarkerImage { get; private set; }

				public IStyle Style { get; private set; }

				public string Label { get; private set; }
			}

			#endregion
		}

		/// <summary>
		/// Base class for titles, legends and the distance scale. It evaluates sub-item properties
		/// through the given evaluator with fixed fallbacks, and recomputes each property on every
		/// read instead of caching it.
		/// </summary>
		private abstract class SubItem : IMapSubItem
		{
			private const string DefaultMargin = "2pt";
			private readonly MapSubItem _item;
			private readonly Extensibility.Rendering.Components.Map.MapSize _defSize;
			private readonly IExpressionEvaluatorService _evaluator;

			protected SubItem(MapSubItem item, IExpressionEvaluatorService evaluator, Extensibility.Rendering.Components.Map.MapSize defSize, double shadowIntensity)
			{
				_item = item;
				_evaluator = evaluator;
				_defSize = defSize;
				ShadowIntensity = shadowIntensity;
				Style = new DesignStyle(item.Style, evaluator);
			}

			protected T Evaluate<T>(ExpressionInfo exp, T defVal)
			{
				return _evaluator.Evaluate(exp, defVal);
			}

			protected string EvaluateLength(ExpressionInfo exp, string defVal)
			{
				return _evaluator.EvaluateLength(exp, defVal);
			}

			#region IMapSubItem

			public IStyle Style { get; private set; }

			/// <summary>
			/// Each margin falls back to 2pt.
			/// </summary>
			public PageReportModel.Length LeftMargin => (PageReportModel.Length)Evaluate(_item.LeftMargin, DefaultMargin);

			public PageReportModel.Length RightMargin => (PageReportModel.Length)Evaluate(_item.RightMargin, DefaultMargin);

			public PageReportModel.Length TopMargin => (PageReportModel.Length)Evaluate(_item.TopMargin, DefaultMargin);

			public PageReportModel.Length BottomMargin => (PageReportModel.Length)Evaluate(_item.BottomMargin, DefaultMargin);

			public int ZIndex => Evaluate(_item.ZIndex, 0);

			/// <summary>
			/// Null when the definition has no location. Otherwise each part is evaluated, with 0
			/// and Percentage as fallbacks.
			/// </summary>
			public Extensibility.Rendering.Components.Map.MapLocation MapLocation => _item.MapLocation == null ? null
				: new Extensibility.Rendering.Components.Map.MapLocation
				{
					Left = Evaluate(_item.MapLocation.Left, 0d),
					Top = Evaluate(_item.MapLocation.Top, 0d),
					Unit = Evaluate(_item.MapLocation.Unit, Extensibility.Rendering.Components.Map.MapUnit.Percentage)
				};

			/// <summary>
			/// Null when the definition has no size. Otherwise each missing part falls back to the
			/// subclass's default size, for example 80 by 40 points for the distance scale.
			/// </summary>
			public Extensibility.Rendering.Components.Map.MapSize MapSize => _item.MapSize == null ? null
				: new Extensibility.Rendering.Components.Map.MapSize
				{
					Width = Evaluate(_item.MapSize.Width, _defSize.Width),
					Height = Evaluate(_item.MapSize.Height, _defSize.Height),
					Unit = Evaluate(_item.MapSize.Unit, _defSize.Unit)
				};

			public double ShadowIntensity { get; private set; }

			#endregion
		}

		/// <summary>
		/// Title with a default size of 100 by 100 points; angle, text and shadow offset fall back
		/// to 0, empty and 0pt.
		/// </summary>
		private class Title : DockableSubItem, IMapTitle
		{
			private readonly MapTitle _title;

			public Title(MapTitle title, IExpressionEvaluatorService evaluator, double shadowIntensity) :
				base(title, evaluator, new Extensibility.Rendering.Components.Map.MapSize() { Width = 100, Height = 100, Unit = Extensibility.Rendering.Components.Map.MapUnit.Point }, shadowIntensity)
			{
				_title = title;
			}

			#region IMapTitle

			public string Name => _title.Name;

			public double Angle => Evaluate(_title.Angle, 0d);

			public string Text => Evaluate(_title.Text, "");

			public PageReportModel.Length TextShadowOffset => (PageReportModel.Length)EvaluateLength(_title.TextShadowOffset, "0pt");

			#endregion
		}
	}
}
