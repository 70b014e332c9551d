/*
 * Decorates another factory so that every tile lookup on the providers it creates is reported to a
 * callback, together with the layer the provider was made for. Each CreateProvider call captures
 * its layer in a closure. That closure turns the two-argument callback into the one-argument
 * callback the wrapper expects.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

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
            return new MapTileProviderWithCallback(_factory.CreateProvider(layer), tile => _providerCallback.Invoke(layer, tile));
        }
    }

    internal class MapTileProviderWithCallback : IMapTileProviderInternal
    {
        private readonly IMapTileProviderInternal _provider;
        private readonly Action<IMapTile> _callback;

        public MapTileProviderWithCallback(IMapTileProviderInternal provider, Action<IMapTile> callback)
        {
            _provider = provider;
            _callback = callback;
        }

        public IMapTile GetTile(MapTileKey key)
        {
            var tile = _provider.GetTile(key);
            // Runs for every result, null included, after the lookup and before the tile is
            // returned. If GetTile throws, the callback is skipped.
            _callback.Invoke(tile);
            return tile;
        }
    }
}
