/*
 * Supplies the relative base and the format string used to build temporary resource links.
 */
using System.Configuration;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal static class ResourceUrlBuilder
    {
        internal static string GetTemporaryResourceUrl()
        {
            return $"./{ConfigurationManager.AppSettings["TemporaryResourceUrl"]}";
        }

        internal static string GetUrlTemplate()
        {
            // Placeholders are positional: the fourth argument fills the part before '?', and the
            // first, third and second fill Accession, Salt and Name.
            return "{3}?Accession={0}&Salt={2}&Name={1}";
        }
    }
}
