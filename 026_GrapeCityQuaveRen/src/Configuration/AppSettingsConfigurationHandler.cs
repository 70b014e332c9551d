/*
 * Reuses the framework's name/value section parsing, unchanged, as an internal handler type.
 */
namespace GrapeCity.QuaveRen.Configuration
{
    using System.Configuration;

    internal sealed class AppSettingsConfigurationHandler : NameValueSectionHandler
    { }
}
