/*
 * Manages IIS sites, applications and application pools by passing command verbs such as LIST SITE
 * or ADD APP to the inherited AppCmdHost.ExecuteCommand and querying the XML it returns. The two
 * listing properties parse the http bindings of each site. The create and remove methods first
 * list to confirm that the site or application exists, then add or delete it, and create or drop
 * the pool alongside it. Each public action stores the caller's logger in the inherited _logger
 * field and turns any exception into a logged failure result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
    internal class IisSiteProvider : AppCmdHost, ISiteProvider
    {
        /// <summary>
        /// Lists the sites that have at least one http binding. Each is described by its first http
        /// binding and by the physical path of its root application's root virtual directory.
        /// </summary>
        public IList<IisSite> Sites
        {
            get
            {

                var sites = new List<IisSite>();

                var appResult = AppCmdHost.ExecuteCommand("LIST", "SITE");
                foreach (XElement site in appResult.Descendants("site").Where(s => s.Descendants("binding").Any(b => b.GetAttribute("protocol") == "http")))
                {
                    // bindingInformation is "address:port:host", e.g. "*:8080:" splits into "*",
                    // "8080" and ""; an IPv6 address keeps its own colons.
                    var str = site.Descendants("binding").First(b => b.GetAttribute("protocol") == "http").GetAttribute("bindingInformation").Split(':');
                    // Taking the port and host from the end lets the address keep its colons.
                    // "[fe80::1]:80:app" splits into five parts, the first three rejoin to
                    // "[fe80::1]", the port is "80" and the host is "app".
                    string address = string.Join(":", str.Take(str.Length - 2));
                    string port = str[str.Length - 2];
                    string header = str[str.Length - 1];
                    // First() and the Parse calls throw, so a site without a root application,
                    // without a root virtual directory or without a numeric id and port ends the
                    // whole listing.
                    XElement mainApp = site.Descendants("application").Where(a => a.GetAttribute("path") == "/").First();
                    XElement mainVDir = mainApp.Descendants("virtualDirectory").Where(v => v.GetAttribute("path") == "/").First();
                    string rootPhysicalPath = mainVDir.GetAttribute("physicalPath");

                    var ws = new IisSite
                    {
                        Address = address,
                        Header = header,
                        Id = long.Parse(site.GetAttribute("id")),
                        Name = site.GetAttribute("name"),
                        Port = int.Parse(port),
                        RootPhysicalPath = rootPhysicalPath
                    };

                    sites.Add(ws);
                }

                return sites;
            }
        }

        /// <summary>
        /// Collects the port of every http binding of every site. A site with several http bindings
        /// adds several entries, and duplicates are kept.
        /// </summary>
        public IList<int> BusyPorts
        {
            get
            {
                var busyPorts = new List<int>();

                var appResult = AppCmdHost.ExecuteCommand("LIST", "SITE");
                foreach (XElement site in appResult.Descendants("site").Where(s=>s.Descendants("binding").Any(b=>b.GetAttribute("protocol")=="http")))
                {
                    // Reverse().ElementAt(1) is the second-to-last field, the port, so "*:8080:"
                    // gives 8080. Convert.ToInt32 throws on a non-numeric port.
                    busyPorts.AddRange(site.Descendants("binding")
                        .Where(b => b.GetAttribute("protocol") == "http")
                        .Select(binding => Convert.ToInt32(binding.GetAttribute("bindingInformation").Split(':').Reverse().ElementAt(1))));
                }

                return busyPorts;
            }
        }

        /// <summary>
        /// The pool is created or reused first, so the SET APP below names a pool that is listed.
        /// The site is then added and its root application is moved into that pool.
        /// </summary>
        public ActionResult CreateSite(Action<string> logger, string siteName, string sitePort, string siteRoot, string apppoolName, string account, string password,
                                       bool runtime4)
        {
            _logger = logger;

            try
            {
                var appPoolName = CreateApplicationPool(apppoolName, account, password, runtime4);

                AppCmdHost.ExecuteCommand("ADD", "SITE",
                                          string.Format("/name:\"{0}\"", siteName),
                                          string.Format("/bindings:http/*:{0}:", sitePort),
                                          string.Format("/physicalPath:\"{0}\"", siteRoot.TrimEnd('\\'))
                    );

                // The quoted site name followed by "/" addresses the site's root application.
                AppCmdHost.ExecuteCommand("SET", "APP", string.Format("\"{0}\"/", siteName),
                                          string.Format("/applicationPool:\"{0}\"", appPoolName));

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // Earlier steps are not undone here, so a pool created above stays in place.
                _logger(string.Format("CreateSite action encountered an error. Details:{0} {1}", Environment.NewLine, ex));
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Returns FileNotFound when no listed site has the name and also when any step throws.
        /// Only a deleted site reports Success, and its pool is removed after it.
        /// </summary>
        public ActionResult RemoveSite(Action<string> logger, string siteName, string apppoolName)
        {
            _logger = logger;

            try
            {
                var appResult = AppCmdHost.ExecuteCommand("LIST", "SITE");
                var sites = appResult.Descendants("SITE");
                // The name must equal the SITE.NAME attribute exactly, including case.
                if (!sites.Any(site => site.GetAttribute("SITE.NAME") == siteName))
                {
                    return ActionResult.FileNotFound;
                }

                AppCmdHost.ExecuteCommand("DELETE", "SITE", "\"" + siteName + "\"");
                RemoveApplicationPool(apppoolName);
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                _logger(string.Format("RemoveSite action encountered an error. Details:{0} {1}", Environment.NewLine, ex));
                return ActionResult.FileNotFound;
            }
        }

        /// <summary>
        /// Requires an existing site, and otherwise returns FileNotFound. The application is added
        /// at /vdirName with its own physical path and runs in the pool created or reused here.
        /// </summary>
        public ActionResult CreateVirtualDirectory(Action<string> logger, string siteName, string vdirName, string siteRoot, string apppoolName, string account, string password, bool runtime4)
        {
            _logger = logger;

            try
            {
                var appResult = AppCmdHost.ExecuteCommand("LIST", "SITE");
                var sites = appResult.Descendants("SITE");
                if (!sites.Any(site => site.GetAttribute("SITE.NAME") == siteName))
                {
                    return ActionResult.FileNotFound;
                }

                var appPoolName = CreateApplicationPool(apppoolName, account, password, runtime4);

                // For site "Default Web Site" and vdirName "ar", this passes /path:/ar and
                // /site.name:"Default Web Site".
                AppCmdHost.ExecuteCommand("ADD", "APP",
                                          string.Format("/path:/{0}", vdirName), string.Format("/site.name:\"{0}\"", siteName),
                                          string.Format("/physicalPath:\"{0}\"", siteRoot.TrimEnd('\\')),
                                          string.Format("/applicationPool:\"{0}\"", appPoolName));

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                _logger(string.Format("CreateVirtualDirectory action encountered an error. Details:{0} {1}", Environment.NewLine, ex));
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Checks the site and then the application before deleting. A failed check, or any
        /// exception, yields FileNotFound.
        /// </summary>
        public ActionResult RemoveVirtualDirectory(Action<string> logger, string siteName, string vdirName,
                                                   string apppoolName)
        {
            _logger = logger;

            try
            {
                var appResult = AppCmdHost.ExecuteCommand("LIST", "SITE");
                var sites = appResult.Descendants("SITE");
                if (!sites.Any(site => site.GetAttribute("SITE.NAME") == siteName))
                {
                    return ActionResult.FileNotFound;
                }

                appResult = AppCmdHost.ExecuteCommand("LIST", "APP");
                var applications = appResult.Descendants("APP");
                // Application names join the site name and the virtual directory name with a
                // slash, for example "Default Web Site/ar".
                var appName = siteName + "/" + vdirName;
                if (!applications.Any(application => application.GetAttribute("APP.NAME") == appName))
                {
                    return ActionResult.FileNotFound;
                }

                AppCmdHost.ExecuteCommand("DELETE", "APP", "\"" + appName + "\"");
                RemoveApplicationPool(apppoolName);
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                _logger(string.Format("RemoveSite action encountered an error. Details:{0} {1}", Environment.NewLine, ex));
                return ActionResult.FileNotFound;
            }
        }

        /// <summary>
        /// Points the site's root virtual directory at a new physical path. No existence check is
        /// made first, and any exception yields Failure.
        /// </summary>
        public ActionResult ChangeSitePath(Action<string> logger, string siteName, string path)
        {
            _logger = logger;

            try
            {
                AppCmdHost.ExecuteCommand("SET", "VDIR", string.Format("\"{0}\"/", siteName),
                                      string.Format("/physicalPath:\"{0}\"", path));

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                _logger(string.Format("ChangeSitePath action encountered an error. Details:{0} {1}", Environment.NewLine, ex));
                return ActionResult.Failure;
            }
        }

        public ActionResult ChangeVdirPath(Action<string> logger, string siteName, string vdirName, string path)
        {
            _logger = logger;

            try
            {
                // Targets the root virtual directory of the application "site/vdir" and changes
                // only its physical path.
                var appName = siteName + "/" + vdirName;
                AppCmdHost.ExecuteCommand("SET", "VDIR", string.Format("\"{0}\"/", appName),
                                      string.Format("/physicalPath:\"{0}\"", path));

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                _logger(string.Format("ChangeSitePath action encountered an error. Details:{0} {1}", Environment.NewLine, ex));
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Works by name. When a pool with this name is already listed, it is returned as is, and
        /// the account, password and runtime arguments are ignored.
        /// </summary>
        private static string CreateApplicationPool(string appPoolName, string websiteAccount, string websitePassword, bool runtime4)
        {
            var appResult = ExecuteCommand("LIST", "APPPOOL");
            var appPools = appResult.Descendants("APPPOOL");
            // New pools start automatically, run in integrated mode as 64-bit and use the given
            // account without loading its profile. When runtime4 is false, an empty argument
            // replaces the runtime setting.
            if (!appPools.Any(appPool => appPool.GetAttribute("APPPOOL.NAME") == appPoolName))
            {
                // Create app pool
                ExecuteCommand("ADD", "APPPOOL",
                               string.Format("/name:\"{0}\"", appPoolName),
                               "/autoStart:true",
                               "/managedPipelineMode:Integrated",
                               "/enable32BitAppOnWin64:false",
                               "/processModel.identityType:SpecificUser",
                               "/processModel.loadUserProfile:false",
                               string.Format("/processModel.userName:\"{0}\"", websiteAccount),
                               string.Format("/processModel.password:\"{0}\"", websitePassword),
                               runtime4 ? "/managedRuntimeVersion:\"v4.0\"" : "");
            }

            // Returns its input, so callers use the same name whether or not the pool was created.
            return appPoolName;
        }

        /// <summary>
        /// Deletes the pool only when it is listed, so removing a missing pool does nothing.
        /// </summary>
        private static void RemoveApplicationPool(string appPoolName)
        {
            var appResult = ExecuteCommand("LIST", "APPPOOL");
            var appPools = appResult.Descendants("APPPOOL");
            if (appPools.Any(appPool => appPool.GetAttribute("APPPOOL.NAME") == appPoolName))
            {
                ExecuteCommand("DELETE", "APPPOOL", "\"" + appPoolName + "\"");
            }
        }
    }
}
