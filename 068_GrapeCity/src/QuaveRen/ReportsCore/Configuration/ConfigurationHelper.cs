using GrapeCity.QuaveRen.Configuration;

namespace GrapeCity.QuaveRen.ReportsCore.Configuration
{
    /// <summary>
    /// Reads values from the configuration file
    /// </summary>
    public class ConfigurationHelper
    {
        /// <summary>
        /// Key of whether to use the separate exporting feature in a visual studio preview.
        /// </summary>
        public const string UsePdfExportFilterKey = "UsePdfExportFilter";

        /// <summary>
        /// Gets a nullable boolean value from the configuration settings that corresponds to the specified key
        /// </summary>
        /// <param name="key">A case-sensitive key for boolean value.</param>
        /// <returns>Returns <see langword="null"/> if the value if not found; or <see langword="true"/> or <see langword="false"/> if the value is found.</returns>
        public static bool? GetConfigFlag(string key)
        {
            // A new configuration is built on every call, so changes to the settings are picked up
            // without caching.
            IConfigurationManager settings = new ReportingConfiguration(new DefaultConfigurationProvider());
            var value = settings.Settings[key];
            // Only "true" or "false" in any letter case parse; a missing key or any other text
            // gives null.
            if (bool.TryParse(value, out var result))
                return result;
            return null;
        }
    }

    /// <summary>
    /// Not in use.
    /// </summary>
    [System.Obsolete("Use TileProviders instead")]
    public class MapTileServerConfiguration
    {
        /// <summary>
        /// Constructs a new MapTileServerConfiguration instance.
        /// </summary>
        public MapTileServerConfiguration() { }

        /// <summary>
        /// Bing App ID. Not used any more.
        /// </summary>
        public string AppID { get; set; }

        /// <summary>
        /// Maximum server connections. Not used any more.
        /// </summary>
        public int MaxConnections { get; set; }

        /// <summary>
        /// Custom Tile Server Timeout. Not used any more.
        /// </summary>
        public int Timeout { get; set; }
    }
}
