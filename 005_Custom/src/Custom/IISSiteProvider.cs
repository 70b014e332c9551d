/*
 * Manages IIS sites, applications and application pools by sending commands such as LIST SITE or
 * ADD APPPOOL through ExecuteCommand and querying the XML it returns. Each action method first
 * stores the caller's logger in _logger so that its catch block can report the exception, and it
 * returns an ActionResult instead of throwing. The create methods make or reuse the application
 * pool before adding the site or application that refers to it. The remove methods delete the site
 * or application first and then its pool. The two list properties are plain queries and let
 * exceptions propagate.
 */
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Custom
{
    class IisSiteProvider : AppCmdHost, ISiteProvider
    {
        public IList<IisSite> Sites
        {
            get
            {
                var sites = new List<IisSite>();
                var response = ExecuteCommand("LIST", "SITE");
                foreach (var site in response.Descendants("site").Where(s => s.Descendants("binding").Any(b => b.GetAttribute("protocol") == "http")))
                {
                    // Only the first http binding of a site is used; bindingInformation has the
                    // form address:port:host, so "*:80:" splits into ["*", "80", ""].
                    var bindings = site.Descendants("binding").First(b => b.GetAttribute("protocol") == "http").GetAttribute("bindingInformation").Split(':');
                    // The address is rejoined from all but the last two parts because an IPv6
                    // address contains colons: "[::1]:8080:shop" splits into five parts, and the
                    // first three rejoin to "[::1]".
                    var ip = string.Join(":", bindings.Take(bindings.Length - 2));
                    var port = bindings[bindings.Length - 2];
                    var header = bindings[bindings.Length - 1];
                    // First() throws InvalidOperationException when a site has no root application
                    // or root virtual directory; nothing here catches it, so the whole getter
                    // fails.
                    var rootApplication = site.Descendants("application").Where(a => a.GetAttribute("path") == "/").First();
                    var virtualDirectory = rootApplication.Descendants("virtualDirectory").Where(v => v.GetAttribute("path") == "/").First();
                    var path = virtualDirectory.GetAttribute("physicalPath");

                    var newSite = new IisSite()
                    {
                        Address = ip,
                        Header = header,
                        Id = long.Parse(site.GetAttribute("id")),
                        Name = site.GetAttribute("name"),
                        Port = int.Parse(port),
                        RootPhysicalPath = path
                    };

                    sites.Add(newSite);
                }

                return sites;
            }
        }

        public IList<int> BusyPorts
        {
            get
            {
                var ports = new List<int>();
                var response = ExecuteCommand("LIST", "SITE");
                foreach (var site in response.Descendants("site").Where(s => s.Descendants("binding").Any(b => b.GetAttribute("protocol") == "http")))
                {
                    // Unlike Sites, every http binding of every site adds a port, so a site bound
                    // twice adds two entries and the list can hold repeats. Reverse().ElementAt(1)
                    // takes the second-to-last part, which is the port whatever the address
                    // contains: "[::1]:8080:shop" yields 8080.
                    ports.AddRange(site.Descendants("binding").Where(b => b.GetAttribute("protocol") == "http").Select(binding => Convert.ToInt32(binding.GetAttribute("bindingInformation").Split(':').Reverse().ElementAt(1))));
                }
                return ports;
            }
        }

        public ActionResult CreateSite(Action<string> logger, string siteName, string sitePort, string siteRoot, string apppoolName, string account, string password, bool runtime4)
        {
            // The logger is kept in _logger so that the catch block below reports through the
            // caller's callback.
            _logger = logger;
            try
            {
                // The pool must exist before the SET APP below can point the site's root
                // application at it; an existing pool of that name is reused with its settings
                // unchanged.
                var poolname = CreateApplicationPool(apppoolName, account, password, runtime4);
                ExecuteCommand("ADD", "SITE",
                                            string.Format("/name:\"{0}\"", siteName),
                                            string.Format("/bindings:http/*:{0}:", sitePort),
                                            string.Format("/physicalPath:\"{0}\"", siteRoot.TrimEnd('\\')));

                // The new site's root application is addressed as "siteName/", so this moves it
                // into the pool created above.
                ExecuteCommand("SET", "APP", string.Format("\"{0}\"/", siteName),
                                            string.Format("/applicationPool:\"{0}\"", poolname));
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                _logger(string.Format("CreateSite action encountered an error. Details:{0} {1}", Environment.NewLine, ex.ToString()));
                return ActionResult.Failure;
            }
        }

        public ActionResult RemoveSite(Action<string> logger, string siteName, string apppoolName)
        {
            _logger = logger;
            try
            {
                var response = ExecuteCommand("LIST", "SITE");
                // The site is matched by exact name in the SITE.NAME attribute; when nothing
                // matches, nothing is deleted and NotExecuted is returned.
                if (response.Descendants("SITE").Any(site => site.GetAttribute("SITE.NAME") == siteName))
                {
                    ExecuteCommand("DELETE", "SITE", "\"" + siteName + "\"");
                    // The pool is removed only after the site that used it has been deleted.
                    RemoveApplicationPool(apppoolName);
                    return ActionResult.Success;
                }
                return ActionResult.NotExecuted;
            }
            catch (Exception ex)
            {
                _logger(string.Format("RemoveSite action encountered an error. Details:{0} {1}", Environment.NewLine, ex.ToString()));
                // Errors here return NotExecuted, the same value as a missing site.
                return ActionResult.NotExecuted;
            }
        }

        public ActionResult CreateVirtualDirectory(Action<string> logger, string siteName, string vdirName, string siteRoot, string apppoolName, string account, string password, bool runtime4)
        {
            _logger = logger;
            try
            {
                var response = ExecuteCommand("LIST", "SITE");
                // The application is only added when the named site exists; otherwise the pool is
                // not created either.
                if (response.Descendants("SITE").Any(site => site.GetAttribute("SITE.NAME") == siteName))
                {
                    var poolname = CreateApplicationPool(apppoolName, account, password, runtime4);
                    // The path gets a leading slash, so vdirName "api" becomes application "/api"
                    // under the site, and it is assigned to the pool in the same command.
                    ExecuteCommand("ADD", "APP",
                                                string.Format("/path:/{0}", vdirName),
                                                string.Format("/site.name:\"{0}\"", siteName),
                                                string.Format("/physicalPath:\"{0}\"", siteRoot.TrimEnd('\\')),
                                                string.Format("/applicationPool:\"{0}\"", poolname));
                    return ActionResult.Success;
                }
                return ActionResult.NotExecuted;
            }
            catch (Exception ex)
            {
                _logger(string.Format("CreateVirtualDirectory action encountered an error. Details:{0} {1}", Environment.NewLine, ex.ToString()));
                return ActionResult.Failure;
            }
        }

        public ActionResult RemoveVirtualDirectory(Action<string> logger, string siteName, string vdirName, string apppoolName)
        {
            _logger = logger;
            try
            {
                var response = ExecuteCommand("LIST", "SITE");
                if (response.Descendants("SITE").Any(site => site.GetAttribute("SITE.NAME") == siteName))
                {
                    response = ExecuteCommand("LIST", "APP");
                    // Applications are listed by APP.NAME in the form "site/vdir", for example
                    // "Default/api", and DELETE APP takes the same identifier.
                    var appName = siteName + "/" + vdirName;
                    if (response.Descendants("APP").Any(application => application.GetAttribute("APP.NAME") == appName))
                    {
                        ExecuteCommand("DELETE", "APP", "\"" + appName + "\"");
                        // The pool is removed after the application that used it.
                        RemoveApplicationPool(apppoolName);
                        return ActionResult.Success;
                    }
                }
                return ActionResult.NotExecuted;
            }
            catch (Exception ex)
            {
                _logger(string.Format("RemoveSite action encountered an error. Details:{0} {1}", Environment.NewLine, ex.ToString()));
                return ActionResult.NotExecuted;
            }
        }

        /// <summary>
        /// Returns the name passed in whether the pool was created or already existed; an existing
        /// pool keeps its own identity, pipeline and runtime settings.
        /// </summary>
        private static string CreateApplicationPool(string appPoolName, string websiteAccount, string websitePassword, bool runtime4)
        {
            var response = ExecuteCommand("LIST", "APPPOOL");
            if (!response.Descendants("APPPOOL").Any(appPool => appPool.GetAttribute("APPPOOL.NAME") == appPoolName))
            {
                // A new pool starts automatically and runs in Integrated pipeline mode, not as
                // 32-bit on 64-bit Windows, under the given account without loading its profile;
                // when runtime4 is false an empty string takes the place of the runtime argument.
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
            return appPoolName;
        }

        private static void RemoveApplicationPool(string appPoolName)
        {
            var response = ExecuteCommand("LIST", "APPPOOL");
            // The pool is deleted only when listed, so an absent pool is not an error.
            if (response.Descendants("APPPOOL").Any(appPool => appPool.GetAttribute("APPPOOL.NAME") == appPoolName))
            {
                ExecuteCommand("DELETE", "APPPOOL", "\"" + appPoolName + "\"");   
            }
        }

        public ActionResult ChangeSitePath(Action<string> logger, string siteName, string path)
        {
            _logger = logger;
            try
            {
                // Sets the physical path of the site's root virtual directory.
                ExecuteCommand("SET", "VDIR", string.Format("\"{0}\"/", siteName), string.Format("/physicalPath:\"{0}\"", path));

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                _logger(string.Format("ChangeSitePath action encountered an error. Details:{0} {1}", Environment.NewLine, ex.ToString()));
                return ActionResult.Failure;
            }
        }

        public ActionResult ChangeVdirPath(Action<string> logger, string siteName, string vdirName, string path)
        {
            _logger = logger;
            try
            {
                // The combined name "site/vdir" makes the SET VDIR target "site/vdir/".
                var appName = siteName + "/" + vdirName;

                // The application's root virtual directory is addressed as "site/vdir/".
                ExecuteCommand("SET", "VDIR", string.Format("\"{0}\"/", appName), string.Format("/physicalPath:\"{0}\"", path));

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                _logger(string.Format("ChangeSitePath action encountered an error. Details:{0} {1}", Environment.NewLine, ex.ToString()));
                return ActionResult.Failure;
            }
        }
    }
}
