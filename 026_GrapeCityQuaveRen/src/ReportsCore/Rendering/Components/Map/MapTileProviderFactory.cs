/*
 * Builds a layer's tile provider by pairing a manager-created IMapTileProvider with either the
 * injected factory's provider or an EmbeddedTileProvider inside a CompositeTileProvider.
 * TileProviderAdapter makes the callback-based provider blocking and turns its failures into
 * RenderingException.
 */
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.Net;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
	public class MapTileProviderFactory : IMapTileProviderFactory
	{
		private readonly ITileProvidersManager _tileProvidersManager;
		private readonly IMapTileProviderFactory _factory;

		public MapTileProviderFactory(ITileProvidersManager tileProvidersManager, IMapTileProviderFactory factory = null)
		{
			_tileProvidersManager = tileProvidersManager;
			_factory = factory;
		}

		public IMapTileProviderInternal CreateProvider(IMapTileLayer layer)
		{
			var provider = _tileProvidersManager.CreateTileProvider(layer.Provider, layer.UseSecureConnection, layer.TileStyle, layer.TileLanguage);
			var providerInternal = _factory?.CreateProvider(layer) ?? new EmbeddedTileProvider(layer, provider.Copyright);

			return new CompositeTileProvider(new List<IMapTileProviderInternal> { providerInternal, new TileProviderAdapter(provider) }, providerInternal.Copyright);
		}

		private class TileProviderAdapter : IMapTileProviderInternal
		{
			private readonly IMapTileProvider _provider;
			private const int DefaultTimeout = 5000;

			public TileProviderAdapter(IMapTileProvider provider)
			{
				_provider = provider;
				Copyright = provider.Copyright;
			}

			/// <summary>
			/// Milliseconds to wait for a tile; an empty setting gives 5000, and a non-numeric one
			/// makes int.Parse throw.
			/// </summary>
			public int Timeout
			{
				get
				{
					if (!string.IsNullOrEmpty(Settings["Timeout"]))
					{
						return int.Parse(Settings["Timeout"]);
					}

					return DefaultTimeout;
				}
			}

			public System.Collections.Specialized.NameValueCollection Settings => _provider.Settings;

			/// <summary>
			/// Waits until a callback sets the signal or Timeout elapses. A WebException without a
			/// response keeps its message, a 407 status gets a proxy message, and any other
			/// response body becomes the message; other exceptions are rethrown.
			/// </summary>
			public IMapTile GetTile(MapTileKey key)
			{
				IMapTile tile = null;
				Exception exception = null;
				var finishedSignal = new System.Threading.AutoResetEvent(false);

				_provider.GetTile(key, t =>
					{
						tile = t;
						finishedSignal.Set();
					}, e =>
					{
						exception = e;
						finishedSignal.Set();
					});

				if (!finishedSignal.WaitOne(Timeout))
				{
					throw new RenderingException(GrapeCity.QuaveRen.Rendering.Properties.Resources.TileProviderTimeoutException);
				}

				if (exception != null)
				{
					if (exception is System.Net.WebException exc)
					{
						if (exc.Response == null)
						{
							throw new RenderingException(exc.Message);
						}

						if (exc.Response is HttpWebResponse httpWebResponse && httpWebResponse.StatusCode == System.Net.HttpStatusCode.ProxyAuthenticationRequired)
						{
							throw new RenderingException(GrapeCity.QuaveRen.Rendering.Properties.Resources.MapTileProviderProxyRequiresAuthenticationError);
						}

						throw new RenderingException(exc.Response.GetResponseStream().ReadToEnd());
					}

					throw exception;
				}
				return tile;
			}

			public string Copyright { get; }
		}
	}
}
