using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
    public interface ITileProvidersManager
    {        
        IEnumerable<TileProviderInfo> Providers { get; }
        /// <summary>
        /// Creates a provider by its name. Providers lists the entries that are available.
        /// </summary>
        IMapTileProvider CreateTileProvider(string provider, bool useSecureConnection, MapTileStyle tileStyle, string tileLanguage);
    }   
}
