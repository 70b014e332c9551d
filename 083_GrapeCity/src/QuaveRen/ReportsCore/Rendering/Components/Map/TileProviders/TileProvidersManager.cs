/*
 * Keeps a registry of named map tile providers and creates provider instances from it by type
 * name. The constructor first registers five built-in providers and stamps each with the API key
 * and timeout from the tile server configuration. It then merges the providers listed in the
 * configuration into the registry. CreateTileProvider looks up a name, loads the type, and fills
 * the new instance's settings from the call arguments and then from the registry entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
    /// <summary>
    /// Defines information about tile provider
    /// </summary>
    public class TileProviderInfo
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="name">The name to use while creating tile providers</param>
        /// <param name="typeName">Assembly-qualified name of type of IMapTileProvider.</param>
        public TileProviderInfo(string name, string typeName) : this(name, null, typeName)
        {
        }

        /// <summary>
        /// Default settings to pass to created tile provider
        /// </summary>
        public readonly NameValueCollection Settings = new NameValueCollection();

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="name">The name to use while creating tile providers.</param>
        /// <param name="displayName">The name to display to user.</param>
        /// <param name="typeName">Assembly-qualified name of type of IMapTileProvider.</param>
        public TileProviderInfo(string name, string displayName, string typeName)
        {
            this.Name = (name);
            this.AssemblyQualifiedName = (typeName);
            // A null display name falls back to the name.
            this.DisplayName = (displayName ?? name);
        }
        public string Name { get; private set; }
        public string DisplayName { get; set; }
        public string AssemblyQualifiedName { get; set; }
    }

    /// <summary>
    /// Provides methods for working with the Providers
    /// </summary>
    public class TileProvidersManager : ITileProvidersManager
    {
        /// <summary>
        /// Collection of registered tile providers
        /// </summary>
        public IEnumerable<TileProviderInfo> Providers
        {
            // The order of the enumeration is not defined by Dictionary.
            get { return _providers.Values; }
        }

        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparison, so "bing" and "Bing" are
        /// different providers.
        /// </summary>
        private readonly Dictionary<string, TileProviderInfo> _providers = new Dictionary<string, TileProviderInfo>();

        /// <summary>
        /// Initializes new instance of <see cref="TileProvidersManager"/>
        /// </summary>
        /// <param name="configurationManager">Configuration settings.</param>
        public TileProvidersManager(GrapeCity.QuaveRen.Configuration.IConfigurationManager configurationManager)
        {
            PopulateDefaultProviders();

            if (configurationManager != null)
            {
                MapTileServerConfiguration mapTileServerConfig = configurationManager.MapTileServerConfiguration;
                if (mapTileServerConfig != null)
                {
                    // This runs before the configured providers are merged, so only providers
                    // already registered get ApiKey and Timeout. New providers added from
                    // configuration do not.
                    foreach (
                        TileProviderInfo tileProvider in _providers.Values)
                    {
                        tileProvider.Settings["ApiKey"] = mapTileServerConfig.AppID;
                        // The timeout is multiplied by 1000 and stored as text; for example, 30
                        // becomes "30000".
                        tileProvider.Settings["Timeout"] =
                            (mapTileServerConfig.Timeout * 1000).ToString();
                    }
                }

                if (configurationManager.TileProviders != null)
                {
                    foreach (TileProviderInfo tileProviderConfiguration in configurationManager.TileProviders)
                        Ensure(tileProviderConfiguration);
                }
            }
        }

        private void Ensure(TileProviderInfo tileProviderConfiguration)
        {
            // For an existing name, non-null configured values replace the stored ones and the
            // configured settings are merged in. The registered object is kept.
            if (this._providers.ContainsKey(tileProviderConfiguration.Name))
            {
                TileProviderInfo provider = this._providers[tileProviderConfiguration.Name];
                provider.DisplayName = tileProviderConfiguration.DisplayName ?? provider.DisplayName;
                provider.AssemblyQualifiedName =
                    tileProviderConfiguration.AssemblyQualifiedName ?? provider.AssemblyQualifiedName;
                provider.Settings.SetFrom(tileProviderConfiguration.Settings);
                return;
            }
            // An unknown name stores the configured instance itself, so later changes to that
            // object show up in the registry.
            this._providers[tileProviderConfiguration.Name] = tileProviderConfiguration;
        }

        private void PopulateDefaultProviders()
        {
            // The built-in types are registered by assembly-qualified name, and configuration can
            // point a name at a different type.
            Ensure(new TileProviderInfo("Bing", typeof(BingTileProvider).AssemblyQualifiedName));
            Ensure(new TileProviderInfo("Google", typeof(GoogleMapsTileProvider).AssemblyQualifiedName));
            Ensure(new TileProviderInfo("CloudMade", typeof(CloudMadeTileProvider).AssemblyQualifiedName));
            Ensure(new TileProviderInfo("MapQuest", typeof(MapQuestTileProvider).AssemblyQualifiedName));
            Ensure(new TileProviderInfo("OpenStreetMap", typeof(OpenStreetMapTileProvider).AssemblyQualifiedName));
        }

        public IMapTileProvider CreateTileProvider(string name, bool useSecureConnection, MapTileStyle tileStyle,
            string tileLanguage)
        {
            // Both null and empty names throw ArgumentOutOfRangeException. Unknown names throw
            // ArgumentException.
            if (string.IsNullOrEmpty(name)) throw new ArgumentOutOfRangeException("name");
            if (!this._providers.ContainsKey(name))
                throw new ArgumentException(string.Format(CommonResources.TileProviderException_UnknownProvider, name));

            TileProviderInfo providerInfo = this._providers[name];
            // Type.GetType does a case-insensitive lookup and throws if the type cannot be loaded.
            Type type = Type.GetType(providerInfo.AssemblyQualifiedName, true, true);
            // The type needs a parameterless constructor, and the cast throws if the type does not
            // implement IMapTileProvider.
            IMapTileProvider result = (IMapTileProvider)Activator.CreateInstance(type);
            // bool.ToString gives "True" or "False".
            result.Settings["UseSecureConnection"] = useSecureConnection.ToString();
            result.Settings["Style"] = tileStyle.ToString();
            result.Settings["Language"] = tileLanguage;

            // Registered settings go through SetFrom after the per-call values, so keys such as
            // Style, Language or UseSecureConnection may also come from the registry entry.
            result.Settings.SetFrom(providerInfo.Settings);
            return result;
        }
    }
}
