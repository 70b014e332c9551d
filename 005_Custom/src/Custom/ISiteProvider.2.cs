namespace Custom
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Deployment.WindowsInstaller;

    /// <summary>
    /// Describes contract which all site providers should follow.
    /// </summary>
    public interface ISiteProvider
    {
        /// <summary>
        /// Gets list of sites.
        /// </summary>
        IList<IisSite> Sites { get; }

        /// <summary>
        /// Gets list of busy ports.
        /// </summary>
        IList<int> BusyPorts { get; }

        /// <summary>
        /// Creates site.
        /// </summary>
        /// <param name="logger">Logger.</param>
        /// <param name="siteName">Name of site.</param>
        /// <param name="sitePort">Site port.</param>
        /// <param name="siteRoot">Site root.</param>
        /// <param name="appPoolName">Name of application pool.</param>
        /// <param name="account">
        /// Name of user account under which shared application
        /// pool will be executed.
        /// </param>
        /// <param name="password">Password.</param>
        /// <param name="runtime4">4.0 runtime.</param>
        /// <returns>Operation result.</returns>
        ActionResult CreateSite(Action<string> logger, string siteName, string sitePort, string siteRoot, string appPoolName, string account, string password, bool runtime4);

        /// <summary>
        /// Removes site.
        /// </summary>
        /// <param name="logger">Logger.</param>
        /// <param name="siteName">Name of site.</param>
        /// <param name="appPoolName">Name of application pool.</param>
        /// <returns>Operation result.</returns>
        ActionResult RemoveSite(Action<string> logger, string siteName, string appPoolName);

        /// <summary>
        /// Creates virtual directory.
        /// </summary>
        /// <param name="logger">Logger.</param>
        /// <param name="siteName">Name of site.</param>
        /// <param name="vdirName">Name of virtual directory.</param>
        /// <param name="siteRoot">Site root.</param>
        /// <param name="appPoolName">Name of application pool.</param>
        /// <param name="account">
        /// Name of user account under which shared application
        /// pool will be executed.
        /// </param>
        /// <param name="password">Password.</param>
        /// <param name="runtime4">4.0 runtime.</param>
        /// <returns>Operation result.</returns>
        ActionResult CreateVirtualDirectory(Action<string> logger, string siteName, string vdirName, string siteRoot, string appPoolName, string account, string password, bool runtime4);

        /// <summary>
        /// Removes virtual directory.
        /// </summary>
        /// <param name="logger">Logger.</param>
        /// <param name="siteName">Name of site.</param>
        /// <param name="vdirName">Name of virtual directory.</param>
        /// <param name="appPoolName">Name of application pool.</param>
        /// <returns>Operation result.</returns>
        ActionResult RemoveVirtualDirectory(Action<string> logger, string siteName, string vdirName, string appPoolName);

        /// <summary>
        /// Changes site path.
        /// </summary>
        /// <param name="logger">Logger.</param>
        /// <param name="siteName">Name of site.</param>
        /// <param name="path">Path to move to.</param>
        /// <returns>Operation result.</returns>
        ActionResult ChangeSitePath(Action<string> logger, string siteName, string path);

        /// <summary>
        /// Changes virtual directory path.
        /// </summary>
        /// <param name="logger">Logger.</param>
        /// <param name="siteName">Name of site.</param>
        /// <param name="vdirName">Name of virtual directory.</param>
        /// <param name="path">Path to move to.</param>
        /// <returns>Operation result.</returns>
        ActionResult ChangeVdirPath(Action<string> logger, string siteName, string vdirName, string path);
    }
}
