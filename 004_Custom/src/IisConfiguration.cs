/*
 * Windows Installer entry points that collect site and virtual directory settings from the session
 * and hand them to the provider from IisSiteProviderFactory, returning its result. The virtual
 * directory actions switch between ordinary properties and positional CustomActionData fields
 * depending on whether they run during rollback. CreateSite reads properties only, and RemoveSite
 * reads a keyed CustomActionData entry.
 */
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
    /// <summary>
    /// Custom actions that create and remove the web site and virtual directory in IIS.
    /// </summary>
    public sealed class IisConfiguration
    {
        /// <summary>
        /// Passed to every provider call, so sites and virtual directories created here share one
        /// pool name.
        /// </summary>
        private const string AppPoolName = "AR_AppPool";

        [CustomAction]
        public static ActionResult CreateVirtualDirectory(Session session)
        {
            // Rollback actions cannot read ordinary properties, so there every value comes from
            // CustomActionData as "site;vdir;siteRoot;account;password" (the password last, so it
            // may hold ';'). Only the rollback path needs these fields.
            var vars = session["CustomActionData"].Split(new[] { ';' }, 5);
            var user = session.GetMode(InstallRunMode.Rollback) ? vars[3] : session["AR_WEBSITE_ACCOUNT"];
            var password = session.GetMode(InstallRunMode.Rollback) ? vars[4] : session["AR_WEBSITE_PASSWORD"];
            // Trailing backslashes are trimmed, so "C:\inetpub\app\" becomes "C:\inetpub\app".
            var siteRoot = (session.GetMode(InstallRunMode.Rollback) ? vars[2] : session["SiteRoot"]).TrimEnd('\\');
            var siteName = session.GetMode(InstallRunMode.Rollback) ? vars[0] : session["SITE_NAME"];
            var vDirName = session.GetMode(InstallRunMode.Rollback) ? vars[1] : session["VIRTUAL_DIRECTORY"];
            // The password is written as '***', and the last argument is fixed text.
            session.Log("Creating VDir '{0}' at '{1}' with pool '{2}' ('{3}', '***', {4})",
                vDirName, siteName, AppPoolName, user, ".NET4");
             // The final true is passed as the provider's runtime4 argument, which matches ".NET4"
             // in the log line.
             return IisSiteProviderFactory.Create().CreateVirtualDirectory(session.Log, siteName, vDirName,
                siteRoot, AppPoolName, user, password, true);
        }

        [CustomAction]
        public static ActionResult RemoveVirtualDirectory(Session session)
        {
            // Split has no limit here, and only the first two fields are used. They must be the
            // site name and the virtual directory name, in the same order that
            // CreateVirtualDirectory expects.
            var vars = session["CustomActionData"].Split(';');
            var siteName = session.GetMode(InstallRunMode.Rollback) ? vars[0] : session["SITE_NAME"];
            var vDirName = session.GetMode(InstallRunMode.Rollback) ? vars[1] : session["VIRTUAL_DIRECTORY"];
            session.Log("removing '{0}' at '{1}' with pool '{2}'", vDirName, siteName, AppPoolName);
            return IisSiteProviderFactory.Create().RemoveVirtualDirectory(session.Log, siteName, vDirName, AppPoolName);
        }


        [CustomAction]
        public static ActionResult CreateSite(Session session)
        {
            // Every value comes from session properties, with no rollback branch. The port stays a
            // string for the provider.
            var siteName = session["SITE_NAME"];
            var sitePort = session["SITE_PORT"];
            var siteRoot = session["SiteRoot"].TrimEnd('\\');
            var user = session["AR_WEBSITE_ACCOUNT"];
            var password = session["AR_WEBSITE_PASSWORD"];
            session.Log("Creating Site '{0}' at port '{1}' with pool '{2}' ('{3}', '***', {4})", siteName, sitePort, AppPoolName, user, ".NET4");

            // Create site. 
            return IisSiteProviderFactory.Create().CreateSite(session.Log, siteName, sitePort, siteRoot, AppPoolName, user, password, true);
        }

        [CustomAction]
        public static ActionResult RemoveSite(Session session)
        {
            var siteName = session.CustomActionData["SITE_NAME"];
            // The log adds " on rollback" in rollback mode, but the same removal runs in both
            // modes.
            session.Log("Removing site '{0}'{1}.", siteName, session.GetMode(InstallRunMode.Rollback) ? " on rollback" : "");
            return IisSiteProviderFactory.Create().RemoveSite(session.Log, siteName, AppPoolName);
        }
    }
}
