/*
 * Extension helpers that read the INSTALLDIR session property and build the Site folder path
 * beneath it.
 */
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
    static class SessionExt
    {
        public static string InstallDir(this Session session)
        {
            return session["INSTALLDIR"];
        }
        public static string SiteRootDir(this Session session)
        {
            return Path.Combine(session.InstallDir(), "Site");
        }
    }
}
