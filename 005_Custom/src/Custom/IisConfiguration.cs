/*
 * Custom actions that create and remove an IIS site or a virtual directory under one fixed
 * application pool name. Settings come from session properties or from CustomActionData, depending
 * on the action and on whether it runs as rollback. Each action passes these settings, with
 * session.Log, to the provider from IisSiteProviderFactory.Create and returns that provider's
 * ActionResult unchanged.
 */
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
    public sealed class IisConfiguration
    {
        /// <summary>
        /// Every create and remove call passes this same pool name.
        /// </summary>
        private const string AppPoolName = "AR_AppPool";

        [CustomAction]
        public static ActionResult CreateVirtualDirectory(Session session)
        {
            // During rollback, every value comes from CustomActionData as
            // "site;vdir;siteRoot;account;password", because only that data is available to the
            // rollback action; the password is last, so it may hold ';'.
            var data = session["CustomActionData"].Split(new[] { ';' }, 5);
            // Each value checks rollback mode separately, and outside rollback the split parts are
            // never indexed, so fewer than five parts do no harm there.
            var windowsAccountName = session.GetMode(InstallRunMode.Rollback) ? data[3] : session["AR_WEBSITE_ACCOUNT"];
            var windowsAccountPassword = session.GetMode(InstallRunMode.Rollback) ? data[4] : session["AR_WEBSITE_PASSWORD"];
            // Trailing backslashes are trimmed, so 'C:\inetpub\app\' becomes 'C:\inetpub\app'.
            var siteRoot = (session.GetMode(InstallRunMode.Rollback) ? data[2] : session["SiteRoot"]).TrimEnd('\\');
            var siteName = session.GetMode(InstallRunMode.Rollback) ? data[0] : session["SITE_NAME"];
            var virtualDirName = session.GetMode(InstallRunMode.Rollback) ? data[1] : session["VIRTUAL_DIRECTORY"];
            // The password is logged only as '***', and '.NET4' is a fixed literal, not a setting.
            session.Log("Creating VDir '{0}' at '{1}' with pool '{2}' ('{3}', '***', {4})", virtualDirName, siteName, AppPoolName, windowsAccountName, ".NET4");
            return IisSiteProviderFactory.Create().CreateVirtualDirectory(session.Log, siteName, virtualDirName, siteRoot, AppPoolName, windowsAccountName, windowsAccountPassword, true);
        }

        [CustomAction]
        public static ActionResult RemoveVirtualDirectory(Session session)
        {
            // This split has no limit. In rollback, only parts 0 and 1 ('site;vdir') are read, and
            // any extra parts are ignored.
            var data = session["CustomActionData"].Split(';');
            var siteName = session.GetMode(InstallRunMode.Rollback) ? data[0] : session["SITE_NAME"];
            var virtualDirName = session.GetMode(InstallRunMode.Rollback) ? data[1] : session["VIRTUAL_DIRECTORY"];
            session.Log("removing '{0}' at '{1}' with pool '{2}'", virtualDirName, siteName, AppPoolName);
            return IisSiteProviderFactory.Create().RemoveVirtualDirectory(session.Log, siteName, virtualDirName, AppPoolName);
        }
        
        [CustomAction]
        public static ActionResult CreateSite(Session session)
        {
            // Reads only session properties and has no rollback branch.
            var siteName = session["SITE_NAME"];
            var sitePort = session["SITE_PORT"];
            var siteRoot = session["SiteRoot"].TrimEnd('\\');
            var windowsAccountName = session["AR_WEBSITE_ACCOUNT"];
            var windowsAccountPassword = session["AR_WEBSITE_PASSWORD"];
            session.Log("Creating Site '{0}' at port '{1}' with pool '{2}' ('{3}', '***', {4})", siteName, sitePort, AppPoolName, windowsAccountName, ".NET4");
            return IisSiteProviderFactory.Create().CreateSite(session.Log, siteName, sitePort, siteRoot, AppPoolName, windowsAccountName, windowsAccountPassword, true);
        }
        
        [CustomAction]
        public static ActionResult RemoveSite(Session session)
        {
            // The site name comes from CustomActionData in every mode, and rollback mode changes
            // only the log wording.
            var siteName = session.CustomActionData["SITE_NAME"];
            session.Log("Removing site '{0}'{1}.", siteName, session.GetMode(InstallRunMode.Rollback) ? " on rollback" : "");
            return IisSiteProviderFactory.Create().RemoveSite(session.Log, siteName, AppPoolName);
        }
    }
}
