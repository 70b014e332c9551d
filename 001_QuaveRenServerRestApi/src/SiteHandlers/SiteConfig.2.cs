/*
 * Reads the SiteDir app setting on every access and wraps it in a new DirectoryInfo; a missing
 * setting makes the DirectoryInfo constructor throw.
 */
using System.Configuration;
using System.IO;

namespace QuaveRen.Server.RestApi.SiteHandlers
{
  internal static class SiteConfig
  {
    public static DirectoryInfo SiteDir
    {
      get
      {
        var sitePath = ConfigurationManager.AppSettings.Get("SiteDir");
        return new DirectoryInfo(sitePath);
      }
    }

  }
}
