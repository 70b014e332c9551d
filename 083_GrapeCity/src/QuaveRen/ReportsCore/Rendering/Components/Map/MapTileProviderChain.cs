/*
 * Combines tile providers into one. A request goes to each handler in list order, and the first
 * non-null tile wins. Select is lazy and FirstOrDefault stops at the first match, so later
 * handlers are not called once a tile is found. The result is null when there are no handlers or
 * no handler returns a tile.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
    internal class MapTileProviderChain : IMapTileProviderInternal
    {
        private readonly IList<IMapTileProviderInternal> _handlers;

        public MapTileProviderChain()
        {
            _handlers = new List<IMapTileProviderInternal>();
        }

        public MapTileProviderChain(IList<IMapTileProviderInternal> providers)
        {
            // The list is kept by reference, so AddHandler also changes the caller's list.
            _handlers = providers;
        }

        public void AddHandler(IMapTileProviderInternal handler)
        {
            _handlers.Add(handler);
        }

        public NameValueCollection Settings { get; private set; }

        public IMapTile GetTile(MapTileKey tileKey)
        {
            return _handlers.Select(provider => provider.GetTile(tileKey))
                .FirstOrDefault(tile => tile != null);
        }
    }
}
