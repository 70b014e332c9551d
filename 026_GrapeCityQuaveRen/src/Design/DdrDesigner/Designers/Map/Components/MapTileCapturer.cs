/*
 * Wraps an IMap so that map tile fetching can be observed. It forwards almost every member to the
 * wrapped map, adds tile layers of its own, filters the layer list, and reports every tile fetched
 * to a callback along with its layer. When asked for IMapTileProviderFactory, it returns a
 * wrapping factory whose providers call the inner provider and then the callback.
 * EnsureTileLayerIsInMap adds a tile layer only when no layer with that name exists yet.
 * TargetDevice is copied at construction, while the other forwarded members read the map live.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.Components
{
	using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
	using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
	using AntiAliasing = GrapeCity.QuaveRen.Extensibility.Rendering.Components.AntiAliasing;
	using TextAntiAliasingQuality = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TextAntiAliasingQuality;
	internal class MapTileCapturer : IMap
	{
		/// <summary>
		/// Evaluated on each enumeration: the wrapped map's layers, then the added tile layers,
		/// with the filter applied to both.
		/// </summary>
		public IEnumerable<IMapLayer> Layers => _map.Layers.Concat(_tileLayers).Where(_layerFilter);
		public IEnumerable<IRenderComponent> RenderComponents { get { return _map.RenderComponents; } }
		public string Name { get { return _map.Name; } }
		public string DataElementName { get { return _map.DataElementName; } }
		public DataElementOutput DataElementOutput { get { return _map.DataElementOutput; } }
		public Length Top { get { return _map.Top; } }
		public Length Left { get { return _map.Left; } }
		public Length Width { get { return _map.Width; } }
		public Length Height { get { return _map.Height; } }
		public string Bookmark { get { return _map.Bookmark; } }
		public string ToolTip { get { return _map.ToolTip; } }
		public string Label { get { return _map.Label; } }
		public int ZIndex { get { return _map.ZIndex; } }
		public IStyle Style { get { return _map.Style; } }
		public bool Hidden { get { return _map.Hidden; } }
		public IAction Action { get { return _map.Action; } }
		public string ToggleItem { get { return _map.ToggleItem; } }
		public void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			_map.Initialize(dataContext, properties);
		}
		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			return _map.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
		}
		public bool IsDynamicallyHidden { get { return _map.IsDynamicallyHidden; } }
		public string StyleName { get { return _map.StyleName; } }
		/// <summary>
		/// Taken from the map once in the constructor, unlike the other members, which are read on
		/// each access.
		/// </summary>
		public TargetDeviceKind TargetDevice { get; }
		public IRenderComponent Parent { get { return _map.Parent; } set { _map.Parent = value; } }
		public object GetRenderer(Type rendererType) => _map.GetRenderer(rendererType);
		/// <summary>
		/// Always false instead of forwarding the wrapped map's value.
		/// </summary>
		public bool KeepTogether { get { return false; } }
		public IMapViewport Viewport { get { return _map.Viewport; } }
		public IMapColorScale ColorScale { get { return _map.ColorScale; } }
		public IMapDistanceScale DistanceScale { get { return _map.DistanceScale; } }
		public IEnumerable<IMapTitle> Titles { get { return _map.Titles; } }
		public IEnumerable<IMapLegend> Legends { get { return _map.Legends; } }
		public AntiAliasing AntiAliasing { get { return _map.AntiAliasing; } }
		public TextAntiAliasingQuality TextAntiAliasingQuality { get { return _map.TextAntiAliasingQuality; } }
		public double ShadowIntensity { get { return _map.ShadowIntensity; } }
		public string TileLanguage { get { return _map.TileLanguage; } }
		public int? MaximumSpatialElementCount { get { return _map.MaximumSpatialElementCount; } }
		public int? MaximumTotalPointCount { get { return _map.MaximumTotalPointCount; } }

		private readonly IMap _map;

		public MapTileCapturer(IMap map, Func<IMapLayer, bool> layerFilter, Action<IMapTileLayer, IMapTile> tileProviderCallback)
		{
			_map = map;
			_layerFilter = layerFilter;
			_tileProviderCallback = tileProviderCallback;
			TargetDevice = _map.TargetDevice;
		}

		private readonly Func<IMapLayer, bool> _layerFilter;
		private readonly List<IMapLayer> _tileLayers = new List<IMapLayer>();
		private readonly Action<IMapTileLayer, IMapTile> _tileProviderCallback;
		private IMapTileProviderFactory _tileProviderFactory;

		/// <summary>
		/// The wrapping factory is built on the first request for IMapTileProviderFactory and
		/// reused after that; all other service types go straight to the wrapped map.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IMapTileProviderFactory))
			{
				if (_tileProviderFactory == null)
				{
					var factory = (IMapTileProviderFactory)_map.GetService(serviceType);
					_tileProviderFactory = new MapTileProviderWithCallbackFactory(factory, _tileProviderCallback);
				}

				return _tileProviderFactory;
			}
			return _map.GetService(serviceType);
		}

		public void EnsureTileLayerIsInMap(MapTileLayer layer, IExpressionEvaluatorService evaluator)
		{
			// Names are compared with !=, so the check is case-sensitive and counts both map
			// layers and earlier added layers; calling this again with the same name adds nothing
			// more.
			if (_map.Layers.Concat(_tileLayers).All(x => x.Name != layer.Name))
				_tileLayers.Add(new Rendering.Components.Map.MapTileLayer(layer, evaluator, TileLanguage));
		}

		/// <summary>
		/// Binds each provider to the layer it was created for, so the callback receives the pair
		/// of layer and tile.
		/// </summary>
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
				// The lambda captures layer, so every tile from this provider is reported with
				// this layer.
				return new MapTileProviderWithCallback(_factory.CreateProvider(layer), tile => _providerCallback.Invoke(layer, tile));
			}

			private class MapTileProviderWithCallback : IMapTileProviderInternal
			{
				private readonly IMapTileProviderInternal _provider;
				private readonly Action<IMapTile> _callback;

				/// <summary>
				/// Copied from the inner provider once, when this wrapper is constructed.
				/// </summary>
				public string Copyright { get; }

				public MapTileProviderWithCallback(IMapTileProviderInternal provider, Action<IMapTile> callback)
				{
					_provider = provider;
					_callback = callback;
					Copyright = provider.Copyright;
				}

				/// <summary>
				/// The callback runs after the inner fetch and before the tile is returned, and it
				/// receives whatever tile the inner provider returned.
				/// </summary>
				public IMapTile GetTile(MapTileKey key)
				{
					var tile = _provider.GetTile(key);
					_callback.Invoke(tile);
					return tile;
				}
			}
		}
	}
}
