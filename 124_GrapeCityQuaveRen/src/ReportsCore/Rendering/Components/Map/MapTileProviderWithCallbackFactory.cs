/*
 * Creates tile providers that report each fetched tile with its layer: the inner factory makes the
 * provider, and CreateProvider wraps it with a callback bound to that layer.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
    internal class MapTileProviderWithCallbackFactory : IMapTileProviderFactory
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
            var provider = _factory.CreateProvider(layer);
            // The lambda captures this call's layer, so each provider reports tiles against its
            // own layer.
            var callback = new Action<IMapTile>(tile => _providerCallback(layer, tile));
            return new MapTileProviderWithCallback(provider, callback);
        }
    }
}
