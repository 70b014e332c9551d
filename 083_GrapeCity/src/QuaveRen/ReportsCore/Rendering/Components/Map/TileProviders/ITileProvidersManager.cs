/*
 * Lists the available map tile providers and creates an IMapTileProvider by provider name, with a
 * secure-connection flag, tile style and tile language.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;

namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders
{
    public interface ITileProvidersManager
    {        
        IEnumerable<TileProviderInfo> Providers { get; }
        IMapTileProvider CreateTileProvider(string provider, bool useSecureConnection, MapTileStyle tileStyle, string tileLanguage);
    }   
}
