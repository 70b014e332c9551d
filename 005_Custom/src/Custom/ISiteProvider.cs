/*
 * Defines what an installer can do with IIS: create and remove sites and their applications
 * together with an application pool, change physical paths, and list existing http sites and the
 * ports their http bindings use. Each action takes a logger callback for error details and reports
 * its outcome as a Windows Installer ActionResult.
 */
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.Collections.Generic;

namespace Custom
{
    public interface ISiteProvider
    {
        /// <summary>
        /// The port is text here; IisSiteProvider places it into the binding string without parsing
        /// it.
        /// </summary>
        ActionResult CreateSite(Action<string> logger, string siteName, string port, string siteRoot, string apppoolName, string account, string password, bool runtime4);

        ActionResult RemoveSite(Action<string> logger, string siteName, string apppoolName);

        ActionResult CreateVirtualDirectory(Action<string> logger, string siteName, string vdirName, string siteRoot, string apppoolName, string account, string password, bool runtime4);

        ActionResult RemoveVirtualDirectory(Action<string> logger, string siteName, string vdirName, string apppoolName);

        ActionResult ChangeSitePath(Action<string> logger, string siteName, string path);

        ActionResult ChangeVdirPath(Action<string> logger, string siteName, string vdirName, string path);

        IList<IisSite> Sites
        {
            get;
        }

        /// <summary>
        /// A port appears once per http binding, so it can be listed more than once.
        /// </summary>
        IList<int> BusyPorts
        {
            get;
        }
    }
}
