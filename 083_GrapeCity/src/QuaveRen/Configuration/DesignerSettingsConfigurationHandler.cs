/*
 * Reuses NameValueSectionHandler unchanged to read a section into key/value pairs.
 */
using System.Configuration;

namespace GrapeCity.QuaveRen.Configuration
{
    internal sealed class DesignerSettingsConfigurationHandler : NameValueSectionHandler
    {
    }
}
