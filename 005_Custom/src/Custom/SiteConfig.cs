using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using View = Microsoft.Deployment.WindowsInstaller.View;

namespace Custom
{
    /// <summary>
    /// Represents the class that's used for handling the custom actions to configure the IIS site.
    /// </summary>
    public sealed class SiteConfig : Custom
    {
        /// <summary>
        /// Gets the list of the TCP ports that is reserved by the product.
        /// </summary>
        static readonly Dictionary<int, string> ReservedPorts = new Dictionary<int, string>
        {
            { 4040, @"The port 4040 is a default port for QuaveRen 12 Server service specifying it for site will result in conflict. Please specify another port." },
            { 5050, @"The port 5050 is a default port for QuaveRen 12 Agent service specifying it for site will result in conflict. Please specify another port." }
        };

        /// <summary>
        /// Gets the list of the directories that is required to be excluded from clean up as system folders or needed for the installer to operate properly.
        /// </summary>
        static readonly HashSet<string> ExludedSiteDirs =
            new HashSet<string>(new[] { "Bin" }, StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Gets the list of the files that is required to be excluded from clean as a configuration options or needed for the installer to operate properly.
        /// </summary>
        static readonly HashSet<string> ExludedSiteFiles =
            new HashSet<string>(new[] { "web.config" }, StringComparer.InvariantCultureIgnoreCase);


        /// <summary>
        /// The custom action that extracts the content of the web-site to the specified location.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <returns>
        /// Returns the custom action result.
        /// </returns>
        [CustomAction]
        public static ActionResult ExtractSite(Session session)
        {
            return Execute(session, "ExtractSite", DoExractSite);
        }

        /// <summary>
        /// Extracts the content of the SITE.CAB to the specified virtual directory of IIS site.
        /// </summary>
        /// <param name="session">
        /// The current MSI-install session.
        /// </param>
        /// <param name="data">
        /// The value of the CustomActionData property, skipping the '[~]' characters.
        /// The value should be p the string in the form: "directoryPath",
        /// where directoryPath - the path to the directory to which the cab-archive should be extracted.
        /// </param>
        static void DoExractSite(Session session, string data)
        {
            string siteRoot = data;
            // Old product files are removed before extraction, so pages dropped from the new cab
            // do not survive an upgrade.
            ClearSite(siteRoot);

            // Both the cab and cabarc.exe are expected to be already placed in the site root by
            // the installer before this action runs.
            string cabPath = Path.Combine(siteRoot, "site.cab");
            string cabarcPath = Path.Combine(siteRoot, "cabarc.exe");
            
            // cabarc runs with siteRoot as its working directory, so the relative "site.cab" and
            // ".\" target both resolve inside the site root. Code page 437 is the console encoding
            // used to decode the tool's output for the log.
            Executor.Run(new FileInfo(cabarcPath), string.Format(@"-r -p -o x site.cab .\"), new Executor.Log(session.Log), siteRoot, Encoding.GetEncoding(437));
            // The archive tool and the cab are removed only after extraction returns; if Run
            // throws, both stay in the site root.
            File.Delete(cabarcPath);
            File.Delete(cabPath);
        }

        /// <summary>
        /// The custom action that removes the Reporting Designer content.
        /// </summary>
        /// <param name="session">The current installer session.</param>
        /// <returns>Returns the custom action result.</returns>
        [CustomAction]
        public static ActionResult RemoveSiteContent(Session session)
        {
            return Execute(session, "RemoveSiteContent", DoRemoveSiteContent);
        }

        /// <summary>
        /// Removes the existing directories and files from the filesystem that are used by a Reporting Designer.
        /// </summary>
        /// <param name="session">The current installer session.</param>
        /// <param name="data">The value of the CustomActionData property, skipping the '[~]' characters.</param>
        static void DoRemoveSiteContent(Session session, string data)
        {
            string siteRoot = data;
            foreach (string dir in Directory.GetDirectories(siteRoot))
            {
                // A null file name becomes empty so the StartsWith and Contains checks below never
                // see null.
                string dirName = Path.GetFileName(dir) ?? string.Empty;
                // App_* folders and the excluded folders (Bin) are kept, so app data and
                // assemblies survive removal; the name match ignores case.
                if (dirName.StartsWith("App_", StringComparison.InvariantCultureIgnoreCase) == false
                    && ExludedSiteDirs.Contains(dirName) == false)
                {
                    Directory.Delete(dir, true /* recursive */);
                }
            }

            // Only top-level files are deleted; web.config is kept so its settings outlive the
            // removal.
            foreach (string file in Directory.GetFiles(siteRoot))
            {
                string fileName = Path.GetFileName(file) ?? string.Empty;

                if (ExludedSiteFiles.Contains(fileName) == false)
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Clears the products content of the site and admin folders.
        /// </summary>
        /// <param name="siteRoot">
        /// The site root folder.
        /// </param>
        public static void ClearSite(string siteRoot)
        {
            // Remove plugin page from the site
            string resetPasswordPageFilePath = Path.Combine(siteRoot, "PasswordRecovery.aspx");
            // The recovery page is deleted even when there is no Admin folder, because this step
            // runs before the early return.
            if (File.Exists(resetPasswordPageFilePath))
            {
                File.Delete(resetPasswordPageFilePath);
            }

            string adminPath = Path.Combine(siteRoot, "Admin");
            // Without an Admin folder there is nothing more to clear, and this is not treated as
            // an error.
            if (!Directory.Exists(adminPath))
            {
                return;
            }

            var adminDir = new DirectoryInfo(adminPath);

            string[] dirsForRemove = {
                                         "Configuration", "Diagnostics", "Editors", "Images", "Resources", "Scripts",
                                         "Security", "Styles"
            };
            DirectoryInfo[] subDirs = adminDir.GetDirectories();
            // Only listed folders that exist are deleted, so a partly cleared Admin folder does
            // not cause a missing-directory error. The name match is case-sensitive.
            foreach (string dirForRemove in dirsForRemove.Where(dirForRemove => subDirs.Any(d => d.Name == dirForRemove)))
            {
                Directory.Delete(Path.Combine(adminPath, dirForRemove), true);
            }


            string[] filesForRemove = {
                                          "Default.aspx", "Default.aspx.cs", "Login.aspx", "AgentInstaller.aspx",
                                          "Web.config",
                                          @"QuaveRen 9 Server Agent.exe", @"QuaveRen 10 Server Agent.exe", "Admin.master"
                                      };
            FileInfo[] files = adminDir.GetFiles();
            // The same existence filter applies to files; names are compared case-sensitively, so
            // "web.config" in lower case would not match "Web.config".
            foreach (string fileForRemove in filesForRemove.Where(fileForRemove => files.Any(d => d.Name == fileForRemove)))
            {
                File.Delete(Path.Combine(adminPath, fileForRemove));
            }
        }

        /// <summary>
        /// The custom action that populates the IIS web-sites.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <returns>
        /// Returns the custom action result.
        /// </returns>
        [CustomAction]
        public static ActionResult PopulateSites(Session session)
        {
            return Execute(session, "PopulateSites", DoPopulateSites);
        }

        /// <summary>
        /// Populates the web sites the target machine.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <param name="data">
        /// The value of the CustomActionData property, skipping the '[~]' characters.
        /// The value should be of the form: "propertyName",
        /// where propertyName is the WebSiteSelectionComboBox property.
        /// </param>
        static void DoPopulateSites(Session session, string data)
        {
            // The table may not exist on first run, so a failed drop is ignored and the table is
            // rebuilt from scratch on every run.
            Try(() => session.Database.Execute("DROP TABLE WebSites"));

            // Port is stored as text, up to 5 characters, which fits 65535.
            session.Database.Execute("CREATE TABLE WebSites (Id LONG, Name CHAR(255), Address CHAR(15), Port CHAR(5) NOT NULL, Header CHAR(50) PRIMARY KEY Id)");

            string propertyName = data;

            // Clears the 'WebSiteSelectionComboBox' property.
            Try(() =>
            {
                using (var propertyRecord = new Record(new object[] { propertyName }))
                {
                    // Old combo box rows for this property are cleared first so repeated runs do
                    // not add duplicate entries; a failure here is ignored.
                    session.Database.Execute(@"DELETE FROM ComboBox WHERE Property = ?", propertyRecord);
                }
            });

            using (View viewWebSites = session.Database.OpenView("SELECT * FROM WebSites"))
            using (View viewCombobox = session.Database.OpenView("SELECT * FROM ComboBox"))
            {
                // Combo box order values start at 1 and rise by one per site, following the order
                // in which the provider lists the sites.
                int selectedValue = 1;

                foreach (var iisSite in IisSiteProviderFactory.Create().Sites)
                {
                    using (Record recordCombobox = new Record(4))
                    {
                        recordCombobox[1] = propertyName;
                        recordCombobox[2] = selectedValue;
                        recordCombobox[3] = iisSite.Name;
                        // Value and display text are both the site name, so the selected property
                        // holds the name, not the id.
                        recordCombobox[4] = iisSite.Name;

                        // Temporary inserts live only for this session and are never written to
                        // the installed package.
                        viewCombobox.InsertTemporary(recordCombobox);
                    }

                    using (var rc = new Record(5)) {
                        rc[1] = iisSite.Id;
                        rc[2] = iisSite.Name;
                        rc[3] = iisSite.Address;
                        rc[4] = iisSite.Port;
                        rc[5] = iisSite.Header;

                        viewWebSites.InsertTemporary(rc);
                    }

                    // The first listed site becomes the default selection; with no sites the
                    // property is left unchanged.
                    if (selectedValue == 1)
                    {
                        session[propertyName] = iisSite.Name;
                    }

                    selectedValue++;
                }
            }
        }

        /// <summary>
        /// The custom action that verifies the web-site installation properties.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <returns>
        /// Returns the custom action result.
        /// </returns>
        [CustomAction]
        public static ActionResult VerifySite(Session session)
        {
            return Execute(session, "VerifySite", DoVerifySite);
        }

        /// <summary>
        /// Validates the installation properties of the web-site.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <param name="data">
        /// The value of the CustomActionData property, skipping the '[~]' characters.
        /// Where 'data' is the string in the form: "siteNameProperty;portProperty;siteVerificationResultProperty",
        /// where siteNameProperty - is the name of the MSI-session property that holds the web-site name;
        /// portProperty - is the name of the MSI-session property that holds the value of the web-site port;
        /// siteVerificationResultProperty - is the name of the MSI-session property that holds
        /// the value of the verification result.
        /// </param>
        static void DoVerifySite(Session session, string data)
        {
            // Data must contain at least three ';'-separated names; fewer throws
            // IndexOutOfRangeException.
            string[] parameterNames = data.Split(';');
            string siteNameProperty = parameterNames[0];
            string portProperty = parameterNames[1];
            string siteVerificationResultProperty = parameterNames[2];

            string siteName = session[siteNameProperty];
            string sitePort = session[portProperty];

            // On every failed check the result property is left unchanged, and the message box is
            // the only feedback.
            if (string.IsNullOrEmpty(siteName))
            {
                TopmostMessageBox.Show(Resources.EmptyStringIsNotValidNameForSite, Resources.QuaveRen9ServerInstaller);
                return;
            }

            if (siteName.Length > 256)
            {
                TopmostMessageBox.Show(Resources.MiximumLengthForSiteName, Resources.QuaveRen9ServerInstaller);
                return;
            }

            // An existing name is not rejected: answering Yes marks it for install into a virtual
            // directory, and port checks are skipped because the site already owns its port.
            if (IsNameInUse(siteName))
            {
                var result = TopmostMessageBox.Show(Resources.SpecifiedSiteIsAlreadyExists, Resources.QuaveRen9ServerInstaller, MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    session[siteVerificationResultProperty] = @"VirtualDirectory";
                }
            }
            else
            {
                // Validates port
                int port;

                // The range check runs before the busy-port lookup; for example "70000" and "abc"
                // are both rejected here.
                if (int.TryParse(sitePort, out port) == false || port < 0 || port > 65535)
                {
                    TopmostMessageBox.Show(string.Format(Resources.SpecifiedPortIsNotValid, 0, 65535), Resources.QuaveRen9ServerInstaller);
                    return;
                }

                // sitePort is parsed again, which gives the same value as port because the
                // TryParse above succeeded.
                var portInUse = IsPortInUse(Convert.ToInt32(sitePort));
                if (portInUse)
                {
                    TopmostMessageBox.Show(Resources.SpecifiedPortIsInUseByAnotherSite, Resources.QuaveRen9ServerInstaller);
                    return;
                }

                // Reserved ports are checked after IIS bindings, so a port that is both busy and
                // reserved shows the busy message.
                if (ReservedPorts.ContainsKey(port))
                {
                    TopmostMessageBox.Show(ReservedPorts[port], Resources.QuaveRen9ServerInstaller);
                    return;
                }

                session[siteVerificationResultProperty] = @"Valid";
            }
        }

        /// <summary>
        /// The custom action that initializes the target web-site installation properties.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <returns>
        /// Returns the custom action result.
        /// </returns>
        [CustomAction]
        public static ActionResult InitializeSite(Session session)
        {
            return Execute(session, "InitializeSite", DoInitializeSite);
        }

        /// <summary>
        /// Initializes the target web-site installation properties.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <param name="data">
        /// The value of the CustomActionData property, skipping the '[~]' characters.
        /// Where 'data' is the string in the form: "siteIdProperty;siteNameProperty;portProperty;siteAddressProperty;headerProperty",
        /// where siteIdProperty - is the name of the MSI-session property that holds the web-site identifier;
        /// siteNameProperty - is the name of the MSI-session property that holds the web-site name;
        /// portProperty - is the name of the MSI-session property that holds the value of the web-site port;
        /// siteAddressProperty - is the name of the MSI-session property that holds the web-site address;
        /// headerProperty - is the name of the MSI-session property that holds the web-site header.
        /// </param>
        static void DoInitializeSite(Session session, string data)
        {
            // Data must contain five ';'-separated property names; fewer throws before the try
            // block is entered.
            var parameterNames = data.Split(';');
            var siteIdDirectoryStateProperty = parameterNames[0];
            var siteNameDirectoryStateProperty = parameterNames[1];
            var sitePortDirectoryStateProperty = parameterNames[2];
            var siteAddressDirectoryStateProperty = parameterNames[3];
            var headerDirectoryStateProperty = parameterNames[4];

            var siteId = session[siteIdDirectoryStateProperty];
            try
            {
                // An empty site id means a new site; the name, port, address and header properties
                // are then left as entered.
                if (!string.IsNullOrEmpty(siteId))
                {
                    var sites = IisSiteProviderFactory.Create().Sites;
                    var iisSite =
                        sites.FirstOrDefault(x => Convert.ToString(x.Id) == siteId);
                    if (iisSite == null)
                    {
                        throw new ArgumentException($"Site with ID '{siteId}' not found in {string.Join(", ", sites.Select(x => $"'{x.Id}'").ToArray())}.");
                    }

                    session[siteNameDirectoryStateProperty] = iisSite.Name;
                    session[sitePortDirectoryStateProperty] = Convert.ToString(iisSite.Port);
                    session[siteAddressDirectoryStateProperty] = iisSite.Address;
                    session[headerDirectoryStateProperty] = iisSite.Header;
                }
            }
            catch 
            {
                // Any failure, including an unknown id, is only logged, so the properties keep
                // their previous values and setup continues.
                session.Log("Unable to resolve site with id: {0}.", siteId);
            }
        }

        /// <summary>
		/// The custom action that verifies the web-site virtual directory installation properties.
		/// </summary>
		/// <param name="session">
		/// The current installer session.
		/// </param>
		/// <returns>
		/// Returns the custom action result.
		/// </returns>
        [CustomAction]
        public static ActionResult VerifyVirtualDirectory(Session session)
        {
            return Execute(session, "VerifyVirtualDirectory", DoVerifyVirtualDirectory);
        }
        
        /// <summary>
        /// Validates the installation properties of the virtual directory.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <param name="data">
        /// The value of the CustomActionData property, skipping the '[~]' characters.
        /// Where 'data' is the string in the form: "virtualDirectoryNameProperty;webSiteNameProperty;siteIdProperty;siteVerificationResultProperty",
        /// where virtualDirectoryNameProperty - is the name of the MSI-session property that holds the virtual directory name;
        /// siteNameProperty - is the name of the MSI-session property that holds the web-site name;
        /// siteIdProperty - is the name of the MSI-session property that holds the web-site identifier;
        /// siteVerificationResultProperty - is the name of the MSI-session property that holds
        /// the value of the verification result.
        /// </param>
        static void DoVerifyVirtualDirectory(Session session, string data)
        {
            string[] parameterNames = data.Split(';');
            string virtualDirectoryNameProperty = parameterNames[0];
            string webSiteNameProperty = parameterNames[1];
            string siteIdDirectoryStateProperty = parameterNames[2];
            string siteVerificationResultProperty = parameterNames[3];

            string virtualDirectoryName = session[virtualDirectoryNameProperty];
            string siteName = session[webSiteNameProperty];

            if (string.IsNullOrEmpty(virtualDirectoryName))
            {
                TopmostMessageBox.Show(Resources.EmptyStringIsNotValidNameForVirtualDirectory, Resources.QuaveRen9ServerInstaller);
                return;
            }

            if (virtualDirectoryName.Length > 256)
            {
                TopmostMessageBox.Show(Resources.MaximumLengthForVirtualDirectoryName, Resources.QuaveRen9ServerInstaller);
                return;
            }

            var sites = IisSiteProviderFactory.Create().Sites;
            // The name must match exactly and case-sensitively; when nothing matches, an exception
            // is thrown and the result property is not set.
            var iisSite = sites.FirstOrDefault(x => x.Name == siteName);

            if (iisSite == null)
            {
                throw new ArgumentException($"Site with name '{siteName}' not found in {string.Join(", ", sites.Select(x => $"'{x.Name}'").ToArray())}.");
            }

            // The resolved id is written back so later actions can find the site by id.
            session[siteIdDirectoryStateProperty] = Convert.ToString(iisSite.Id);
            session[siteVerificationResultProperty] = @"Valid";
        }

        [CustomAction]
        public static ActionResult CreateSiteUrl(Session session)
        {
            return Execute(session, "CreateSiteUrl", DoCreateSiteUrl);
        }

        static void DoCreateSiteUrl(Session session, string data)
        {
            var parameterNames = data.Split(';');
            var siteName = session[parameterNames[0]];
            var port = session[parameterNames[1]];
            var siteVirtualDirectoryName = session[parameterNames[2]];
            // Unlike the first three items, siteId and urlProperty are taken as literal values and
            // are not looked up in the session.
            var siteId = parameterNames[3];
            var urlProperty = parameterNames[4];

            if (!string.IsNullOrEmpty(siteId)){
                var iisSite = IisSiteProviderFactory.Create().Sites.FirstOrDefault(x => Convert.ToString(x.Id) == siteId);
                // With a known site, the port comes from IIS rather than the entered value; an
                // unknown id keeps the entered port.
                if (iisSite != null) { port = iisSite.Port.ToString(); }
                else {
                    session.Log("Unable to resolve site with id: {0}.", siteId);
                }
            }

            string url = string.Compare(siteName, @"site", StringComparison.OrdinalIgnoreCase) == 0 ? 
                $@"http://{"localhost"}:{port}/" : 
                $@"http://{"localhost"}:{port}/{siteVirtualDirectoryName}/";

            session[urlProperty] = url;
        }

        /// <summary>
        /// The custom action that finalizes the web-site installation.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <returns>
        /// Returns the custom action result.
        /// </returns>
        [CustomAction]
        public static ActionResult FinalizeSite(Session session)
        {
            return Execute(session, "FinalizeSite", DoFinalizeSite);
        }

        /// <summary>
        /// Finalizes the web-site installation.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <param name="data">
        /// The value of the CustomActionData property, skipping the '[~]' characters.
        /// Where 'data' is the string in the form: "account;siteName;registryKeyName;dotnetVersion;virtualDirectoryName;webConfigPath;siteUrl",
        /// where account - the user name of the Network Services or of the other custom user account;
        /// siteName - the name of the target web-site;
        /// registryKeyName - the registry key that receives the site identifier;
        /// dotnetVersion - the version number of the .NET Framework;
        /// virtualDirectoryName - the name of the virtual directory;
        /// webConfigPath - the path to the 'web.config' file of the web-site;
        /// siteUrl - the URL of the installing web-site.
        /// </param>
        static void DoFinalizeSite(Session session, string data)
        {
            session.Log($@"FinalizeSite: {data}");

            string[] parameterNames = data.Split(';');

            // The number of items returned from the vbscript function must be same as expected.
            if (parameterNames.Length < 7)
            {
                throw new ArgumentException($@"The specified parameters '{data}' are invalid.");
            }

            string account = parameterNames[0];
            string siteName = parameterNames[1];
            string registryKeyName = parameterNames[2];
            // Convert.ToInt32 throws on a non-numeric version, and the action then fails before
            // any registration.
            int dotnetVersion = Convert.ToInt32(parameterNames[3]);
            string virtualDirectoryName = parameterNames[4];
            string webConfigPath = parameterNames[5];
            string siteUrl = parameterNames[6];
            var aspnetPath = Path.Combine(FrameworkInfo.InstallDir, "aspnet_regiis.exe");
            var smregExePath = FrameworkInfo.ServiceModelRegPath;
            
            var sites = IisSiteProviderFactory.Create().Sites;
            var iisSite = sites.FirstOrDefault(x => x.Name == siteName);

            if (iisSite == null)
            {
                throw new ArgumentException($"Site with name '{siteName}' not found in {string.Join(", ", sites.Select(x => $"'{x.Name}'").ToArray())}.");
            }

            session.Log(@"Site named as '{0}' has ID: {1}.", siteName, iisSite.Id);

            var siteId = iisSite.Id;

            // CreateSubKey under HKLM needs elevation; a null key skips the write silently.
            var key = Registry.LocalMachine.CreateSubKey(registryKeyName);
            key?.SetValue(@"SiteId", Convert.ToString(siteId));

            var aspnetFileInfo = new FileInfo(aspnetPath);

            session.Log(@"Grant '{0}' account to the IIS metabase and other directories used by ASP.NET.", account);
            // The account is quoted so names containing spaces reach aspnet_regiis as one
            // argument.
            Executor.Run(aspnetFileInfo, $@"-ga {$"\"{account}\""}", new Executor.Log(session.Log));

            session.Log(@"Registering asp.net...");
            Executor.Run(aspnetFileInfo, @"-ir", new Executor.Log(session.Log));

            // An empty virtual directory targets the site root; for example site 3 with "Reports"
            // gives W3SVC/3/ROOT/Reports.
            string path = string.IsNullOrEmpty(virtualDirectoryName) ?
                $@"W3SVC/{siteId}/ROOT" : 
                $@"W3SVC/{siteId}/ROOT/{virtualDirectoryName}";
            
            // For .NET 2.0 need to register script maps.
            session.Log(@"Install scriptmaps for this version at the {0} path, recursively.", path);
            Executor.Run(aspnetFileInfo, $@"-s {path}", new Executor.Log(session.Log));

            // Needed for .NET 4.0 and later when 'serviceModel' is registered.
            // http://support.microsoft.com/kb/985630
            if (dotnetVersion >= 602)
            {
                // A 64-bit process always means a 64-bit OS; both checks are kept so either one is
                // enough.
                var is64BitOS = Env.Is64BitProcess || Environment.Is64BitOperatingSystem;
                session.Log("Enables WCF features on {0} OS into the running process of {1}.",
                    is64BitOS ? "64-bit" : "32-bit",
                    Env.Is64BitProcess ? "64-bit" : "32-bit");
                var sysDir = new DirectoryInfo(Environment.SystemDirectory);

                // Access to system32 folder redirected to SysNative subfolder
                // by IIS7+ for 32-bit running process on 64-bit machine.
                if (is64BitOS && Env.Is64BitProcess == false)
                {
                    // Reaching real System32 folder...
                    sysDir = new DirectoryInfo(Path.Combine(sysDir.Parent.FullName, @"SysNative"));
                }

                var dismFileInfo = new FileInfo(Path.Combine(sysDir.FullName, @"dism.exe"));

                session.Log(@"Using DISM located at {0}.", dismFileInfo.FullName);
                Executor.Run(dismFileInfo, @"/online /Enable-Feature /FeatureName:""WCF-HTTP-Activation45"" /all", new Executor.Log(session.Log));
            }
            else
            {
                var iisRegFileInfo = new FileInfo(smregExePath);

                session.Log("Updates the version of Windows Communication Foundation.");
                Executor.Run(iisRegFileInfo, @"-ia -v", new Executor.Log(session.Log));
            }

            // Relative resolution needs siteUrl to end with '/', otherwise its last path segment
            // is replaced; the URLs built by CreateSiteUrl end with '/'.
            var diagnosticUri = new Uri(new Uri(siteUrl), "admin/configuration/");

            try
            {
                // The page is fetched and its text searched for an error that names a missing
                // section. Each check does its own request, so the second one sees the result of
                // the first patch.
                var text = WebGet(diagnosticUri);
                if (text.IndexOf("error", StringComparison.OrdinalIgnoreCase) >= 0 &&
                    text.IndexOf(@"system.web.extensions", StringComparison.OrdinalIgnoreCase) >= 0) {
                    PatchConfigs.RegisterConfigSection(webConfigPath, ConfigSection.WebExtensions);
                }
            }
            catch (Exception ex)
            {
                // A failed diagnostic is only logged and does not fail the install.
                session.Log($@"Error during web.config diagnostics: {ex}");
            }

            try
            {
                var text = WebGet(diagnosticUri);
                if (text.IndexOf("error", StringComparison.OrdinalIgnoreCase) >= 0 &&
                    text.IndexOf(@"system.serviceModel", StringComparison.OrdinalIgnoreCase) >= 0) {
                    PatchConfigs.RegisterConfigSection(webConfigPath, ConfigSection.ServiceModel);
                }
            }
            catch (Exception ex)
            {
                session.Log($@"Error during web.config diagnostics: {ex}");
            }
        }

        /// <summary>
        /// Perform the GET request to specified url and returns response stream content; 
        /// if error occurs, returns Response stream.
        /// </summary>
        /// <param name="url">The URL to perform GET request.</param>
        /// <returns>The HTML content of page.</returns>
        private static string WebGet(Uri url)
        {
            using (var wc = new WebClient { Encoding = Encoding.UTF8 })
            {
                try
                {
                    // An HTTP error status still returns its body, because the error page text is
                    // what the diagnostics search.
                    return wc.DownloadString(url);
                }
                catch (WebException ex)
                {
                    if (ex.Response != null)
                    {
                        var responseStream = ex.Response.GetResponseStream();
                        if (responseStream != null)
                            using (var reader = new StreamReader(responseStream))
                            {
                                return reader.ReadToEnd();
                            }
                    }
                }
            }

            // An empty string results when there is no response at all, such as a connection
            // failure, so neither patch is applied.
            return string.Empty;
        }

        /// <summary>
        /// Determines whether the site name is already in use on the target machine.
        /// </summary>
        /// <param name="siteName">
        /// The name of the web-site.
        /// </param>
        /// <returns>
        /// Returns 'true' if the specified value is already used; otherwise returns 'false'.
        /// </returns>
        private static bool IsNameInUse(string siteName)
        {
            // The name compare is case-sensitive, so "Default Web Site" and "default web site"
            // count as different names.
            return IisSiteProviderFactory.Create().Sites.FirstOrDefault(x => x.Name == siteName) != null;
        }

        /// <summary>
        /// Determines whether the specified site port is already used on the target machine.
        /// </summary>
        /// <param name="sitePort">
        /// The web-site port.
        /// </param>
        /// <returns>
        /// Returns 'true' if the specified value is already used; otherwise returns 'false'.
        /// </returns>
        private static bool IsPortInUse(int sitePort)
        {
            return IisSiteProviderFactory.Create().BusyPorts.Contains(sitePort);
        }

        /// <summary>
        /// The custom action that finds free TCP port.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <returns>
        /// Returns the custom action result.
        /// </returns>
        [CustomAction]
        public static ActionResult SetSitePortDefault(Session session)
        {
            return Execute(session, "SetSitePortDefault", (sess, data) =>
            {
                int freePort = FindFreePort();
                // When no port is free the property is set to empty, not to -1.
                sess[data] = freePort == -1 ? string.Empty : freePort.ToString();
            });
        }

        /// <summary>
        /// Finds free TCP port.
        /// </summary>
        /// <returns>Free TCP port number or -1 if range scanning failed.</returns>
        /// <remarks>IIS must be used to resolve free/busy port.</remarks>
        private static int FindFreePort()
        {
            // Port 80 is tried first, then 8080 to 8199; ports 81 to 8079 are never scanned.
            const int scanPortStart = 80, scanPortEnd = 8200;

            int sitePort = scanPortStart;
            if (!IsPortInUse(sitePort))
            {
                return sitePort;
            }

            for (sitePort = 8080; sitePort < scanPortEnd; sitePort++)
            {
                if (!IsPortInUse(sitePort))
                {
                    return sitePort;
                }
            }

            return -1;
        }

        /// <summary>
        /// The custom action that creates the CrossDomain.xml configuration used by Silverlight.
        /// </summary>
        /// <param name="session">
        /// The current installer session.
        /// </param>
        /// <returns>
        /// Returns the custom action result.
        /// </returns>
        [CustomAction]
        public static ActionResult CreateCrossDomain(Session session)
        {
            return Execute(session, "CreateCrossDomain", (_, siteName) =>
            {
                session.Log("Selected site: " + siteName);
                var sites = IisSiteProviderFactory.Create().Sites;
                foreach (var iisSite in sites)
                {
                    session.Log("Site: " + iisSite.Name);
                }
                // First throws when no site has this name, and that fails the action; the site
                // listing is logged before it to help diagnose the failure.
                var site = sites.First(s => s.Name == siteName);
                var crossDomainManager = new CrossDomainManager(site.RootPhysicalPath);
                // Only a missing file (NotFound) causes any action; other results leave the existing
                // file untouched.
                switch (crossDomainManager.Validate())
                {
                    case CrossDomainState.NotFound:
                        crossDomainManager.Create();
                        break;
                }
            });
        }
    }
}
