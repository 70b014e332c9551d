/*
 * Exposes the SiteDir app setting as a DirectoryInfo, building a new instance on every access.
 */
using System.Configuration;
using System.IO;

namespace QuaveRen.Server.RestApi.SiteHandlers
{
    internal static class SiteConfig
    {
        public static DirectoryInfo SiteDir { get { return new DirectoryInfo(ConfigurationManager.AppSettings.Get("SiteDir")); } }
    }
}
