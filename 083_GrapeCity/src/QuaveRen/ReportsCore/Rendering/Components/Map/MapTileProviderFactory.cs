/*
 * Builds the provider that fetches tiles for one map layer. The result is a chain that first asks
 * the embedded-tile provider, or the provider from an optional inner factory. It then falls back
 * to an external provider, which the tile providers manager creates from the layer's provider
 * name, secure flag, style and language. The external provider works through callbacks, so it is
 * wrapped in an adapter that blocks until a tile or an error arrives and turns failures into
 * TileProviderException.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
    internal class MapTileProviderFactory : IMapTileProviderFactory
    {
        private readonly IMapTileProviderFactory _factory;

        private readonly ITileProvidersManager _tileProvidersManager;

        public MapTileProviderFactory(ITileProvidersManager tileProvidersManager, IMapTileProviderFactory factory = null)
        {
            _tileProvidersManager = tileProvidersManager;
            _factory = factory;
        }

        public IMapTileProviderInternal CreateProvider(IMapTileLayer layer)
        {
            // The external provider is created on every call, even when the first provider in the
            // chain supplies every tile.
            var externalProvider = _tileProvidersManager.CreateTileProvider(layer.Provider, layer.UseSecureConnection, layer.TileStyle, layer.TileLanguage);
            // When an inner factory is given, its provider takes the first position in place of
            // the embedded-tile provider.
            var provider = _factory == null ? new EmbeddedTileProvider(layer) : _factory.CreateProvider(layer);
            IList<IMapTileProviderInternal> providers = new List<IMapTileProviderInternal>
            {
                provider, new TileProviderAdapter(externalProvider)
            };
            return new MapTileProviderChain(providers);
        }


        private class TileProviderAdapter : IMapTileProviderInternal
        {
            /// <summary>
            /// Milliseconds, the unit WaitOne takes.
            /// </summary>
            private const int DefaultTimeout = 5000;

            private readonly IMapTileProvider _provider;
            public TileProviderAdapter(IMapTileProvider provider)
            {
                _provider = provider;
            }

            public int Timeout
            {
                get
                {
                    // A setting of "10000" makes GetTile wait up to 10 seconds. A missing or empty
                    // setting gives 5000 ms, and a non-numeric one makes int.Parse throw.
                    if (!string.IsNullOrEmpty(Settings["Timeout"]))
                        return int.Parse(Settings["Timeout"]);
                    return DefaultTimeout;
                }
            }

            public System.Collections.Specialized.NameValueCollection Settings
            {
                get => _provider.Settings;
            }

            public IMapTile GetTile(MapTileKey key)
            {
                // Whichever callback runs, success or error, sets the signal, so one WaitOne
                // covers both outcomes.
                var finishedSignal = new System.Threading.AutoResetEvent(false);
                IMapTile tile = null;
                Exception exception = null;
                _provider.GetTile(key, t => { tile = t; finishedSignal.Set();}, e => { exception = e; finishedSignal.Set();});
                // After a timeout a callback may still run and set tile or exception, but those
                // values are no longer read.
                if (! finishedSignal.WaitOne(Timeout))
                {
                    throw new TileProviderException(Resources.TileProviderTimeoutException);
                }
                if (exception != null)
                {
                    if (exception is System.Net.WebException webException)
                    {
                        // No response is attached, so only the exception message can be reported.
                        if (webException.Response == null)
                            throw new TileProviderException(webException.Message);
                        // A proxy authentication status (407) gets a localized message instead of
                        // the response body.
                        if (webException.Response is System.Net.HttpWebResponse httpWebResponse && httpWebResponse.StatusCode == System.Net.HttpStatusCode.ProxyAuthenticationRequired)
                            throw new TileProviderException(AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.MapTileProviderProxyRequiresAuthenticationError));
                        // Any other web error reports the response body, read as text, as the
                        // exception message.
                        var text = webException.Response.GetResponseStream().ReadToEnd();
                        throw new TileProviderException(text);
                    }
                    else
                    {
                        // Errors that are not web errors reach the caller with their own exception
                        // type.
                        throw exception;
                    }
                }
                return tile;
            }
        }
    }
}
