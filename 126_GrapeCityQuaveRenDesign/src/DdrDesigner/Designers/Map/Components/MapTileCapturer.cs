/*
 * Wraps an existing map so that each tile fetched through it during rendering is reported to a
 * callback, while the other map members pass straight through to the wrapped map. Layers come from
 * the wrapped map plus any tile layers added through EnsureTileLayerIsInMap, narrowed by the layer
 * filter given at construction. A request for the tile provider factory service gets a wrapping
 * factory, created on first use. Each provider from that factory forwards GetTile to the real
 * provider and then passes the layer and tile to the callback. Any other service request goes to
 * the wrapped map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.Components
{
	internal class MapTileCapturer : IMap
	{
		private readonly IMap _map;
		private readonly Func<IMapLayer, bool> _layerFilter;
		private readonly Action<IMapTileLayer, IMapTile> _tileProviderCallback;
		/// <summary>
		/// Holds tile layers added here that the wrapped map lacks; entries are never removed.
		/// </summary>
		private readonly List<IMapLayer> _tileLayers = new List<IMapLayer>();
		/// <summary>
		/// Created on the first factory request in GetService and reused afterwards, so every later
		/// request returns this same wrapping factory.
		/// </summary>
		private IMapTileProviderFactory _tileProviderFactory;

		public MapTileCapturer(IMap map, Func<IMapLayer, bool> layerFilter, Action<IMapTileLayer, IMapTile> tileProviderCallback)
		{
			_map = map;
			_layerFilter = layerFilter;
			_tileProviderCallback = tileProviderCallback;
			// Copied once at construction, so a later change to the wrapped map's TargetDevice is
			// not seen here.
			TargetDevice = _map.TargetDevice;
		}

		public object? GetService(Type serviceType)
		{
			if (serviceType == typeof(IMapTileProviderFactory))
			{
				if (_tileProviderFactory == null)
				{
					// The inner factory is fetched from the wrapped map only on this first request
					// and then wrapped together with the callback.
					_tileProviderFactory = new MapTileProviderWithCallbackFactory((IMapTileProviderFactory)_map.GetService(serviceType)!, _tileProviderCallback);
				}

				return _tileProviderFactory;
			}

			return _map.GetService(serviceType);
		}

		public void EnsureTileLayerIsInMap(MapTileLayer layer, IExpressionEvaluatorService evaluator)
		{
			// A layer is added only if no layer of the same name is in the wrapped map or already
			// added here. For example, calling this twice with a layer named "Base" adds it once.
			// Names are compared with ordinal string equality.
			if (_map.Layers.Concat(_tileLayers).All(x => x.Name != layer.Name))
			{
				// The new layer takes the wrapped map's TileLanguage.
				_tileLayers.Add(new GrapeCity.QuaveRen.Rendering.Components.Map.MapTileLayer(layer, evaluator, TileLanguage));
			}
		}

		/// <summary>
		/// The filter covers both the wrapped and the added layers, so an added layer can still be
		/// left out.
		/// </summary>
		public IEnumerable<IMapLayer> Layers => _map.Layers.Concat(_tileLayers).Where(_layerFilter);
		public IEnumerable<IRenderComponent> RenderComponents => _map.RenderComponents;
		public string Name => _map.Name;
		public string DataElementName => _map.DataElementName;
		public DataElementOutput DataElementOutput => _map.DataElementOutput;
		public Length Top => _map.Top;
		public Length Left => _map.Left;
		public Length Width => _map.Width;
		public Length Height => _map.Height;
		public string Bookmark => _map.Bookmark;
		public string? ToolTip => _map.ToolTip;
		public string Label => ((IDocumentMapItem)_map).Label;
		public int ZIndex => _map.ZIndex;
		public IStyle Style => _map.Style;
		public bool Hidden => _map.Hidden;
		public IAction? Action => _map.Action;
		public string? ToggleItem => _map.ToggleItem;
		public void Initialize(IDataScope dataContext, IPropertyBag? properties) => _map.Initialize(dataContext, properties);
		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string? imageMapId, MouseButton button) => _map.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
		public bool IsDynamicallyHidden => _map.IsDynamicallyHidden;
		public string? StyleName => _map.StyleName;
		public TargetDeviceKind TargetDevice { get; private set; }
		/// <summary>
		/// Fixed to false instead of being forwarded, unlike the members around it.
		/// </summary>
		public bool KeepTogether => false;
		public IMapViewport Viewport => _map.Viewport;
		public IMapColorScale ColorScale => _map.ColorScale;
		public IMapDistanceScale? DistanceScale => _map.DistanceScale;
		public IEnumerable<IMapTitle> Titles => _map.Titles;
		public IEnumerable<IMapLegend> Legends => _map.Legends;
		public AntiAliasing AntiAliasing => _map.AntiAliasing;
		public TextAntiAliasingQuality TextAntiAliasingQuality => _map.TextAntiAliasingQuality;
		public double ShadowIntensity => _map.ShadowIntensity;
		public string TileLanguage => _map.TileLanguage;
		public int? MaximumSpatialElementCount => _map.MaximumSpatialElementCount;
		public int? MaximumTotalPointCount => _map.MaximumTotalPointCount;

		private class MapTileProviderWithCallbackFactory : IMapTileProviderFactory
		{
			private readonly IMapTileProviderFactory _factory;
			private readonly Action<IMapTileLayer, IMapTile> _providerCallback;
			public MapTileProviderWithCallbackFactory(IMapTileProviderFactory factory, Action<IMapTileLayer, IMapTile> providerCallback)
			{
				_factory = factory;
				_providerCallback = providerCallback;
			}

			public IMapTileProviderInternal CreateProvider(IMapTileLayer layer)
			{
				// The lambda captures the layer, so the callback learns which layer a tile belongs
				// to even though the inner provider only hands back the tile.
				return new MapTileProviderWithCallback(_factory.CreateProvider(layer), tile => _providerCallback.Invoke(layer, tile));
			}

			private class MapTileProviderWithCallback : IMapTileProviderInternal
			{
				private readonly IMapTileProviderInternal _provider;
				private readonly Action<IMapTile> _callback;
				public MapTileProviderWithCallback(IMapTileProviderInternal provider, Action<IMapTile> callback)
				{
					_provider = provider;
					_callback = callback;
					Copyright = provider.Copyright;
				}

				public IMapTile GetTile(MapTileKey key)
				{
					// The callback runs after the inner provider returns the tile and before the
					// tile goes back to the caller. If the callback throws, the caller receives no
					// tile.
					var tile = _provider.GetTile(key);
					_callback.Invoke(tile);
					return tile;
				}
				public string Copyright { get; }
			}
		}
	}
}
