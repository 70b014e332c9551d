/*
 * Serves tile requests from an ordered list of inner providers and returns the first non-null tile
 * among them, trying providers in list order.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
	internal class MapTileProviderChain : IMapTileProviderInternal
    {
	    readonly IList<IMapTileProviderInternal> _handlers;
		public MapTileProviderChain(IList<IMapTileProviderInternal> providers, string tileProviderCopyright)
		{
			// The caller's list is kept by reference, so AddHandler also adds to that same list.
			_handlers = providers;
			Copyright = tileProviderCopyright;
		}
		public void AddHandler(IMapTileProviderInternal handler)
	    {
		    _handlers.Add(handler);
	    }
        
		public NameValueCollection Settings { get; private set; }
        
	    public IMapTile GetTile(MapTileKey tileKey)
	    {
		    // Select is lazy, so providers after the first one that returns a tile are never
		    // asked. The result is null when the list is empty or every provider returns null.
		    return _handlers
			    .Select(provider => provider.GetTile(tileKey))
			    .FirstOrDefault(tile => tile!=null);
	    }

		public string Copyright { get; }
    }
}
