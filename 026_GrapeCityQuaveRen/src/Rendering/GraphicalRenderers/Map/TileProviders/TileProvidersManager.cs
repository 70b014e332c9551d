using System;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders
{
    /// <summary>
    /// Provides basic manipulations with map tile providers.
    /// </summary>
    public class TileProvidersManager : ITileProvidersManager
    {
        /// <summary>
        /// Shared default registrations; each entry names a provider and the type that is created
        /// for it.
        /// </summary>
        static readonly TileProviderInfo[] _defaultProviders =
            new[]
            {
                new TileProviderInfo("Bing", typeof(BingTileProvider).AssemblyQualifiedName),
                new TileProviderInfo("Google", typeof(GoogleTileProvider).AssemblyQualifiedName),
                new TileProviderInfo("CloudMade", typeof(CloudMadeTileProvider).AssemblyQualifiedName),
                new TileProviderInfo("MapQuest", typeof(MapQuestTileProvider).AssemblyQualifiedName),
                new TileProviderInfo("OpenStreetMap", typeof(OpenStreetMapTileProvider).AssemblyQualifiedName)
            };

        /// <summary>
        /// Registered providers by name.
        /// </summary>
        protected readonly Dictionary<string, TileProviderInfo> ProvidersMap;

        /// <summary>
        /// Registered providers.
        /// </summary>
        public IEnumerable<TileProviderInfo> Providers => ProvidersMap.Values;
        /// <summary>
        /// Initializes a new instance of the <see cref="TileProvidersManager" /> class.
        /// </summary>
        public TileProvidersManager() : this(_defaultProviders) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TileProvidersManager" /> class with the specified providers registered.
        /// </summary>
        /// <param name="providers">Providers to register.</param>
        public TileProvidersManager(IEnumerable<TileProviderInfo> providers)
        {
            // ToDictionary throws on a duplicate name or a null name, so every registered provider
            // must have a unique non-null name. Lookup is case-sensitive.
            ProvidersMap = providers.ToDictionary(x => x.Name, x => x);
        }

        /// <summary>
        /// Gets tile provider by name.
        /// </summary>
        /// <param name="name">Name of the map tile provider to create.</param>
        /// <param name="useSecureConnection">Indicates whether to use HTTPS for tile content.</param>
        /// <param name="tileStyle">Tile images style.</param>
        /// <param name="tileLanguage">Language of text on tile images.</param>
        /// <returns>Configured map tile provider.</returns>
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapTileProvider CreateTileProvider(string name, bool useSecureConnection, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapTileStyle tileStyle, string tileLanguage)
        {
            // A null or empty name is rejected before lookup, since the dictionary would throw on
            // null.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentOutOfRangeException("name");

            if (!ProvidersMap.ContainsKey(name))
                throw new Exception("Specified map tiles provider not registered: " + name);

            var providerInfo = ProvidersMap[name];
            // The type is loaded by name with errors thrown and case ignored; the type needs a
            // public parameterless constructor.
            var result = (GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapTileProvider)Activator.CreateInstance(Type.GetType(providerInfo.AssemblyQualifiedName, true, true));
            // Standard settings are applied first, so a registered provider's own settings with
            // the same keys override them.
            result.Settings["UseSecureConnection"] = useSecureConnection.ToString();
            result.Settings["Style"] = tileStyle.ToString();
            result.Settings["Language"] = tileLanguage;
            foreach (string key in providerInfo.Settings)
                result.Settings[key] = providerInfo.Settings[key];

            return result;
        }
    }
}
