/*
 * Builds the renderable form of a report map item from its model definition. The constructor wires
 * lazily built parts: viewport, color and distance scales, titles, legends, layers and most
 * settings, each resolved through the item's expression evaluator on first access. Each layer gets
 * a data scope chosen by name from the map data scopes and a spatial data provider picked by the
 * kind of spatial data. That provider is wrapped for simplification when the viewport gives a
 * positive resolution. A click resolves a dotted image map id by walking the map's children and
 * layer elements to find an action. Nested factories give style and action creation the map's
 * context and data scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using AntiAliasing = GrapeCity.QuaveRen.Extensibility.Rendering.Components.AntiAliasing;
using TextAntiAliasingQuality = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TextAntiAliasingQuality;
using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal class Map : ReportItemRendererBase, IMap
	{
		private readonly Lazy<IMapViewport> _viewport;
		private readonly Lazy<MapColorScale> _mapColorScale;
		private readonly Lazy<MapDistanceScaleItem> _mapDistanceScale;
		private readonly Lazy<IItemCollection<IMapTitle>> _mapTitles;
		private readonly Lazy<IItemCollection<IMapLegend>> _mapLegends;
		private readonly Lazy<IItemCollection<IMapLayer>> _mapLayers;
		private readonly Lazy<AntiAliasing> _antiAliasing;
		private readonly Lazy<TextAntiAliasingQuality> _textAntiAliasingQuality;
		private readonly Lazy<double> _shadowIntensity;
		private readonly Lazy<string> _tileLanguage;
		private readonly Lazy<int> _maximumSpatialElementCount;
		private readonly Lazy<int> _maximumTotalPointCount;
		/// <summary>
		/// Keyed either by a vector layer's MapDataRegionName or by "layerName.dataSetName" (see
		/// CreateDataProvider).
		/// </summary>
		private readonly IDictionary<string, IDataScopeInternal> _mapDataScopes;

		public readonly string MapLicenseBanner;

		public Map(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope, IMapImageLocator imageLocator, IDictionary<string, IDataScopeInternal> mapDataScopes, string mapLicenseBanner) : base(program, dataScope)
		{
			// An empty dictionary replaces null, so the TryGetValue call in CreateDataProvider
			// works without a null check.
			_mapDataScopes = mapDataScopes ?? new Dictionary<string, IDataScopeInternal>();
			var definition = (PageReportModel.Map) program.Definition;
			var context = program.RenderingContext;
			var actionFactory = new ActionFactoryImpl(context, this, dataScope);
			var styleFactory = new StyleFactory(context, this);
			// These lambdas read fields such as _shadowIntensity only when first run.
			// _shadowIntensity is assigned further down, so no Lazy here may be forced before the
			// constructor finishes.
			_viewport = new Lazy<IMapViewport>(() =>
			{
				if (definition.MapViewport != null)
					return new MapViewport(this, definition.MapViewport, ExpressionEvaluator, styleFactory, _shadowIntensity);
				return null;
			});
			_mapColorScale = new Lazy<MapColorScale>(() =>
				null == definition.MapColorScale
					? null
					: new MapColorScale(definition.MapColorScale, ExpressionEvaluator, styleFactory, actionFactory, this, _shadowIntensity));
			_mapDistanceScale = new Lazy<MapDistanceScaleItem>(() =>
				null == definition.MapDistanceScale
					? null
					: new MapDistanceScaleItem(definition.MapDistanceScale, ExpressionEvaluator, styleFactory, actionFactory, _viewport, _shadowIntensity));
			_mapTitles = new Lazy<IItemCollection<IMapTitle>>(() => new List<IMapTitle>(
				definition.MapTitles.Select(t => new MapTitleItem(t, ExpressionEvaluator, styleFactory, actionFactory, _shadowIntensity)).Cast<IMapTitle>()).ToItemCollection());
			_mapLegends = new Lazy<IItemCollection<IMapLegend>>(() => definition.MapLegends
				.Select<PageReportModel.MapLegend, IMapLegend>(l => new RenderedMapLegend(l, ExpressionEvaluator, styleFactory, actionFactory, this, _shadowIntensity)).ToItemCollection());
			// Create returns null for layer kinds it does not handle; those are dropped, so the
			// layer count can be lower than the definition's.
			_mapLayers = new Lazy<IItemCollection<IMapLayer>>(() =>
				new List<IMapLayer>(definition.MapLayers.Select(l => Create(l, styleFactory, actionFactory, imageLocator)))
					.Where(x => x != null).ToItemCollection());
			// AntiAliasing.All is the fallback passed to Evaluate.
			_antiAliasing = new Lazy<AntiAliasing>(() => ExpressionEvaluator.Evaluate(definition.AntiAliasing, AntiAliasing.All));
			_textAntiAliasingQuality = new Lazy<TextAntiAliasingQuality>(() =>
				ExpressionEvaluator.Evaluate(definition.AntiAliasing, TextAntiAliasingQuality.High));
			// 25 is the fallback passed to Evaluate. The Lazy itself, not its value, is handed to
			// the sub-items above.
			_shadowIntensity = new Lazy<double>(() => ExpressionEvaluator.Evaluate(definition.ShadowIntensity, 25d));
			_maximumSpatialElementCount = new Lazy<int>(() => definition.MaximumSpatialElementCount);
			_maximumTotalPointCount = new Lazy<int>(() => definition.MaximumTotalPointCount);
			_tileLanguage = new Lazy<string>(() =>
			{
				// A null or empty evaluated language falls back to the item's style language.
				var defLanguage = ExpressionEvaluator.Evaluate(definition.TileLanguage, string.Empty);
				return !string.IsNullOrEmpty(defLanguage) ? defLanguage : Style.Language; 
			});
			MapLicenseBanner = mapLicenseBanner;
		}

		public IMapViewport Viewport { get { return _viewport.Value; } }
		public IMapColorScale ColorScale { get { return _mapColorScale.Value; } }
		public IMapDistanceScale DistanceScale { get { return _mapDistanceScale.Value; } }
		public IEnumerable<IMapTitle> Titles { get { return _mapTitles.Value; } }
		public IEnumerable<IMapLegend> Legends { get { return _mapLegends.Value; } }
		IEnumerable<IMapLayer> IMap.Layers { get { return _mapLayers.Value; } }
		public AntiAliasing AntiAliasing { get { return _antiAliasing.Value; } }
		public TextAntiAliasingQuality TextAntiAliasingQuality { get { return _textAntiAliasingQuality.Value; } }
		public double ShadowIntensity { get { return _shadowIntensity.Value; } }
		public string TileLanguage { get { return _tileLanguage.Value; } }
		/// <summary>
		/// Both counts come from plain ints in the definition, so these nullable properties never
		/// return null here.
		/// </summary>
		public int? MaximumSpatialElementCount { get { return _maximumSpatialElementCount.Value; } }
		public int? MaximumTotalPointCount { get { return _maximumTotalPointCount.Value; } }

		/// <summary>
		/// Data source choice: a vector layer whose MapDataRegionName is a key in _mapDataScopes,
		/// e.g. "Sales", reads from that scope. Other layers, and vector layers with a missing or
		/// unknown name, use the map's own DataScope.
		/// </summary>
		private IMapLayer Create(PageReportModel.MapLayer definition, IStyleFactory styleFactory, IActionFactory actionFactory, IMapImageLocator imageLocator)
		{
			var mapVectorLayer = definition as PageReportModel.MapVectorLayer;
			IDataScopeInternal dataSource = DataScope;
			if (mapVectorLayer != null && !string.IsNullOrEmpty(mapVectorLayer.MapDataRegionName) && _mapDataScopes != null && _mapDataScopes.ContainsKey(mapVectorLayer.MapDataRegionName))
			{
				dataSource = _mapDataScopes[mapVectorLayer.MapDataRegionName];
			}
			// The viewport Lazy returns null when the definition has no MapViewport. The
			// resolution is then zero, which leaves the data unsimplified.
			var resolution = Viewport?.SimplificationResolution ?? 0d;
			// Polygon, line and point layers share the spatial data provider path. Tile layers
			// take only the data source and the resolved tile language. Any other kind yields
			// null.
			switch (definition)
			{
				case PageReportModel.MapPolygonLayer polygonLayer:
					return new MapPolygonLayer(polygonLayer, dataSource,
						CreateDataProvider(polygonLayer, dataSource, resolution), styleFactory, imageLocator,
						actionFactory, _shadowIntensity);
				case PageReportModel.MapLineLayer lineLayer:
					return new MapLineLayer(lineLayer, dataSource, CreateDataProvider(lineLayer, dataSource, resolution),
						styleFactory, imageLocator,
						actionFactory, _shadowIntensity);
				case PageReportModel.MapPointLayer pointLayer:
					return new MapPointLayer(pointLayer, dataSource, CreateDataProvider(pointLayer, dataSource, resolution),
						styleFactory, imageLocator,
						actionFactory, _shadowIntensity);
				case PageReportModel.MapTileLayer tileLayer:
					return new MapTileLayer(tileLayer, dataSource, TileLanguage);
			}

			return null;
		}

		/// <summary>
		/// Picks the provider by the type of MapSpatialData. A null or unrecognised value falls to
		/// the embedded-data default.
		/// </summary>
		private ISpatialDataProvider CreateDataProvider(PageReportModel.MapVectorLayer definition, IDataScopeInternal scope, double resolution)
		{
			ISpatialDataProvider provider;
			switch (definition.MapSpatialData)
			{
				case MapSpatialDataRegion region:
					provider = new SpatialDataProvider2(scope, region.VectorData);
					break;
				case MapSpatialDataSet dataset:
					// The scope key joins the layer name with the evaluated data set name. For
					// example, layer "Layer1" and data set "Countries" give "Layer1.Countries". A
					// missing key passes a null scope.
					provider = new SpatialDataProvider3(
						definition.MapBindingFieldPairs,
						_mapDataScopes.TryGetValue(definition.Name + "." + ((IExpressionEvaluatorService)scope).Evaluate<string>(dataset.DataSetName), out var mapsDataScope) ? mapsDataScope : null,
						scope,
						dataset.SpatialField,
						GetFieldNames((string)dataset.DataSetName));
					break;
				case MapShapefile shapefile:
					provider = new EsriSpatialData(definition, shapefile, null, scope);
					break;
				default:
					provider = new EmbeddedSpatialData(definition, scope);
					break;
			}
			// A zero or negative resolution leaves the provider unwrapped.
			if (resolution > 0d)
				provider = new SimplifiedSpatialData(provider, resolution);
			return provider;
		}

		/// <summary>
		/// Returns the names of fields of type PageReportModel.Field from every data set whose name
		/// matches. The query is lazy, so the data sets are read only when enumerated. The result
		/// is empty if no report is found for this item.
		/// </summary>
		private IEnumerable<string> GetFieldNames(string dataSetName)
		{
			var report = RomUtils.GetReportFromComponent(ReportItemDefinition);
			if (report == null)
				return Enumerable.Empty<string>();
			return ((IEnumerable<IDataSet>)report.DataSets)
				.Where(dataSet => dataSet.Name == dataSetName)
				.SelectMany(x => x.Fields.OfType<PageReportModel.Field>())
				.Select(f => f.Name);
		}
		
		public override ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			// With more than one theme, a click produces no change at all.
			if (Program != null && Program.Services?.ThemeCount > 1)
			{
				return ChangeResult.None;
			}
			// A matched action takes precedence over the base click handling.
			if (LookupAction(imageMapId) is { } action)
			{
				return new ChangeResult(action, ChangeType.Action);
			}
			return base.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
		}
		
		/// <summary>
		/// Walks the id one dot-separated segment at a time, each time searching the children of
		/// the last match by name. For "Layer1.Shape7", the layer named Layer1 is found among the
		/// map's children, then Shape7 among that layer's elements. If any segment fails, the
		/// result is null even when earlier segments matched.
		/// </summary>
		public IAction LookupAction(string id)
		{
			if (string.IsNullOrEmpty(id))
				throw new ArgumentException("The id cannot be null or empty.", nameof(id));
			object found = this;
			object temp = null;
			var splitted = id.Split('.');
			for (int i = 0; i < splitted.Length; i++)
			{
				var currentId = splitted[i];
				temp = Visit(found).FirstOrDefault(x => ResolveElementName(x) == currentId);
				if (temp == null)
				{
					// No element found with current Id
					break;
				}
				found = temp;
			}
			if (temp == null)
				return null;
			return ResolveElementAction(temp);
		}

		/// <summary>
		/// Each case passes its typed variable, so overload resolution picks the IMap or
		/// IMapVectorLayer overload instead of calling this one again. Any other container has no
		/// children.
		/// </summary>
		private static IEnumerable<object> Visit(object container)
		{
			switch(container)
			{
				case IMap map:
					return Visit(map);
				case IMapVectorLayer layer:
					return Visit(layer);
				default:
					return Enumerable.Empty<object>();
			}
		}

		/// <summary>
		/// Order matters because LookupAction takes the first name match. A layer therefore wins
		/// over a title or legend with the same name. Reading Layers, Titles and Legends forces
		/// their Lazy values.
		/// </summary>
		private static IEnumerable<object> Visit(IMap map)
		{
			foreach (var layer in map.Layers)
				yield return layer;
			foreach (var title in map.Titles)
				yield return title;
			foreach (var legend in map.Legends)
				yield return legend;
			if (map.ColorScale != null)
				yield return map.ColorScale;
			if (map.DistanceScale != null)
				yield return map.DistanceScale;
		}

		/// <summary>
		/// Markers are yielded at the same level as their elements, so a marker is addressed as
		/// "Layer.Marker" rather than under its element.
		/// </summary>
		private static IEnumerable<object> Visit(IMapVectorLayer layer)
			=> layer.Elements.SelectMany(el => Visit(el));

		/// <summary>
		/// The element comes first, then the marker of a point element or of a polygon element,
		/// when one is set.
		/// </summary>
		private static IEnumerable<object> Visit(IMapSpatialElement element)
		{
			yield return element;
			if (element is IMapPointElement pe && pe.Marker != null)
				yield return pe.Marker;
			if (element is IMapPolygonElement pge && pge.Marker != null)
				yield return pge.Marker;
		}

		/// <summary>
		/// The first matching case names the object, so an object implementing several of these
		/// interfaces is named by the earliest one.
		/// </summary>
		public static string ResolveElementName(object element)
		{			
 			switch (element)
			{
				case null:
					throw new ArgumentNullException(nameof(element));
				case IMapTitle title:
					return title.Name;
				case IMapLegend legend:
					return legend.Name;
				// The scales have no Name in this code; they are addressed by the fixed property
				// names "ColorScale" and "DistanceScale".
				case IMapColorScale _:
					return nameof(Map.ColorScale);
				case IMapDistanceScale _:
					return nameof(Map.DistanceScale);
				case IMapLayer layer:
					return layer.Name;
				case IMapSpatialElement element_:
					return element_.Name;
				case IMapMarker marker:
					return marker.Name;
				default:
					return null;
			}
		}

		/// <summary>
		/// Only dockable sub-items, spatial elements and markers carry actions. Any other object,
		/// such as a layer, yields null.
		/// </summary>
		public static IAction ResolveElementAction(object element)
		{
			switch (element)
			{
				case null:
					throw new ArgumentNullException(nameof(element));
				case IMapDockableSubItem submap:
					return submap.Action;
				case IMapSpatialElement submap:
					return submap.Action;
				case IMapMarker submap:
					return submap.Action;
				default:
					return null;
			}
		}

		/// <summary>
		/// Each call builds a fresh ServiceContainer holding the map's current DataScope and the
		/// caller's evaluator. Styles of sub-items therefore evaluate with that sub-item's
		/// evaluator.
		/// </summary>
		private class StyleFactory : IStyleFactory
		{
			private readonly IReportRenderingContext _context;
			private readonly ExpressionItem _map;

			public StyleFactory(IReportRenderingContext context, ExpressionItem map)
			{
				_context = context;
				_map = map;
			}

			public IStyle Create(PageReportModel.Style style, IExpressionEvaluatorService evaluator)
			{
				var services = new ServiceContainer(_context);
				services.AddService(typeof(IDataScopeInternal), _map.DataScope);
				services.AddService(typeof(IExpressionEvaluatorService), evaluator);
				return _context.CreateStyle(style, services);
			}
		}

		/// <summary>
		/// Every action is created with the map as owner and the data scope given to the
		/// constructor, the map's own, whichever layer data scope the caller uses.
		/// </summary>
		private class ActionFactoryImpl : IActionFactory
		{
			private readonly IReportRenderingContext _context;
			private readonly IMap _map;
			private readonly IDataScopeInternal _dataScope;

			public ActionFactoryImpl(IReportRenderingContext context, IMap map, IDataScopeInternal dataScope)
			{
				_context = context;
				_map = map;
				_dataScope = dataScope;
			}

			public IAction CreateAction(PageReportModel.Action action, IExpressionEvaluatorService evaluator)
			{
				return _context.CreateAction(_map, action, _dataScope, evaluator);
			}
		}
	}
}
