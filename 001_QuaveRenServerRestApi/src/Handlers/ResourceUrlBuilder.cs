using System.Configuration;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Provides methods for setting up temporary resource url for an access key.
    /// </summary>
    internal static class ResourceUrlBuilder
    {
        /// <summary>
        /// Gets the base part of url for requesting temporary resource.
        /// </summary>
        /// <returns>The base part of url.</returns>
        internal static string GetTemporaryResourceUrl()
        {
            // A missing TemporaryResourceUrl setting reads as null, so the result is just "./".
            return string.Format("./{0}", ConfigurationManager.AppSettings["TemporaryResourceUrl"]);
        }

        /// <summary>
        /// Gets the template for setting up temporary resource url for an access key.
        /// </summary>
        /// <returns>The template for a temporary resource url.</returns>
        internal static string GetUrlTemplate()
        {
            // Placeholders are in index order, not position: {0} accession, {1} name, {2} salt,
            // {3} base url.
            return "{3}?Accession={0}&Salt={2}&Name={1}";
        }
    }
}
