/*
 * Parses a configuration section into name/value pairs with the behaviour of
 * NameValueSectionHandler, unchanged.
 */
using System.Configuration;

namespace GrapeCity.QuaveRen.Configuration
{
	internal sealed class AppSettingsConfigurationHandler : NameValueSectionHandler
	{
	}
}
