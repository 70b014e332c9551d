using System;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.JpCalendar;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.ReportsCore.Configuration;

namespace GrapeCity.QuaveRen.ReportsCore.Configuration
{
    /// <summary>
    /// Configuration helper methods
    /// </summary>
    public class ConfigurationHelper
    {
        /// <summary>
        /// Gets the configuration flag.
        /// </summary>
        /// <param name="key">The key.</param>
        public static bool? GetConfigFlag(string key)
        {
            // Reads settings from the default provider on every call. Nothing is cached.
            var manager = (IConfigurationManager)new ReportingConfiguration(new DefaultConfigurationProvider());
            // Returns null when the key's value is not "true" or "false" in any letter case, so
            // callers can tell an unset flag from an explicit false.
            return bool.TryParse(manager.Settings[key], out var flagValue) ? flagValue : (bool?)null;
        }

        /// <summary>
        /// Configuration key for using the PDF export filter.
        /// </summary>
        public const string UsePdfExportFilterKey = "UsePdfExportFilter";
    }

    /// <summary>
    /// Map tile server configuration
    /// </summary>
    [Obsolete("Use TileProviders instead")]
    public class MapTileServerConfiguration
    {
        /// <summary>
        /// Maximum number of connections per request.
        /// </summary>
        public int MaxConnections { set; get; }
        /// <summary>
        /// Timeout value for request.
        /// </summary>
        public int Timeout { set; get; }

        /// <summary>
        /// Application id for the tile server.
        /// </summary>
        public string AppID { set; get; }
    }
}
