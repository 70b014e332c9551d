/*
 * Reads one setting through a newly built default configuration and interprets it as a boolean
 * flag.
 */
namespace GrapeCity.QuaveRen.ReportsCore.Configuration
{
    using GrapeCity.QuaveRen.Configuration;

    public class ConfigurationHelper
    {
        public const string UsePdfExportFilterKey = "UsePdfExportFilter";

        public static bool? GetConfigFlag(string key)
        {
            var provider = new DefaultConfigurationProvider();
            var configManager = new ReportingConfiguration(provider);
            var value = configManager.Settings[key];

            // Only "true" or "false", in any letter case, parse; anything else, e.g. "1", yields
            // null.
            if (bool.TryParse(value, out bool configFlag))
                return configFlag;

            return null;
        }
    }
}
