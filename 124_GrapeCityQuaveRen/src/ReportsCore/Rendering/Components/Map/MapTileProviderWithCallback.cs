using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
    internal class MapTileProviderWithCallback : IMapTileProviderInternal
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
            var tile = _provider.GetTile(key);
            // If the callback throws, the tile is not returned.
            _callback(tile);
            return tile;
        }

        public string Copyright { get; }
    }
}
