/*
 * Diagnostic fixtures whose methods carry the DiagnosticTest attribute and report their findings
 * through DiagAssert. One method fans a diagnostic request out to every client endpoint configured
 * for IDiagnosticService and merges the returned items. Others fetch crossdomain.xml policy files
 * and check their site-control, domain and SOAPAction header entries, and delegate environment
 * checks to EnvironmentFixture. The rest attach an installer log, probe the designer service WSDL,
 * compare the site's bin folder with an embedded assembly list, and send a sample mail. The
 * fan-out methods collect results in a SynchronizedCollection, wait on one AutoResetEvent per work
 * item, and pass the collection to DiagAssert.Populate in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Xml.Linq;
using System.ServiceModel.Configuration;

using QuaveRen.Server.Remoting;
using QuaveRen.Server.Remoting.Diagnostics;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.RestApi.Resources;

using ConfigurationSection = QuaveRen.Server.Configuration.ConfigurationSection;
using Microsoft.Win32;
using System.ServiceModel;

namespace QuaveRen.Server.RestApi.Diagnostics
{
    #region ServiceFixture

    /// <summary>
    /// Forwards the current diagnostic run to remote diagnostic services and reports their items as
    /// its own.
    /// </summary>
    class ServiceFixture
    {
        [DiagnosticTest(AreParametersRequired = true)]
        public void DiagnoseServices(IDictionary<string, string> parameters)
        {
            // Pool threads add to this collection concurrently, so it must be the synchronized
            // collection type rather than a plain list.
            SynchronizedCollection<DiagnosticItem> children = new SynchronizedCollection<DiagnosticItem>();
            // One event per queued work item; each is set in the work item's finally block, so
            // WaitAll returns even when a remote call throws.
            List<AutoResetEvent> eventHandles = new List<AutoResetEvent>();

            try
            {
                // Without a client section nothing is queued, and the finally block still
                // populates an empty result.
                var section = ConfigurationManager.GetSection("system.serviceModel/client") as ClientSection;
                if (section == null)
                {
                    return;
                }

                // The contract is compared case-insensitively with the full name of
                // IDiagnosticService, so other client endpoints in the same section are ignored.
                IEnumerable<ChannelEndpointElement> endpoints = from ChannelEndpointElement x in section.Endpoints
                                                                where string.Compare(x.Contract, typeof(IDiagnosticService).FullName, true) == 0
                                                                select x;

                foreach (ChannelEndpointElement endpoint in endpoints)
                {
                    // Created unsignaled; only the matching work item signals it.
                    AutoResetEvent handle = new AutoResetEvent(false);
                    eventHandles.Add(handle);

                    // The handle goes in as the state argument and is cast back inside the
                    // callback.
                    ThreadPool.QueueUserWorkItem(eventHandle =>
                        {
                            try
                            {
                                using (var service = ServiceChannelFactory<IDiagnosticServiceChannel>.Create(endpoint.Name))
                                {
                                    // The dictionary is copied, so the caller's dictionary
                                    // instance is not handed to the channel call.
                                    var response = service.Diagnose(null, new Dictionary<string, string>(parameters));

                                    foreach (DiagnosticItem item in response.Items)
                                    {
                                        children.Add(item);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing endpoint becomes one Error item that names its address
                                // and carries the exception, while the other endpoints' results
                                // are still collected.
                                children.Add(new DiagnosticTest(DiagnosticTestStatus.Error, DiagMessage.Create("DiagnosticNotAccessible", endpoint.Address), new Detail(DiagMessage.Create("DiagnosticNotAccessibleInfo"), ex)));
                            }
                            finally
                            {
                                ((AutoResetEvent)eventHandle).Set();
                            }
                        }
                    , handle);
                }

                // WaitHandle.WaitAll throws on an empty array, so the wait is skipped when no
                // endpoint matched.
                if (eventHandles.Count > 0)
                {
                    WaitHandle.WaitAll(eventHandles.ToArray());
                }
            }
            finally
            {
                // Runs in finally, so items gathered before an exception are still reported.
                DiagAssert.Populate(children);
            }
        }
    }

    #endregion

    #region CrossDomainFixture

    /// <summary>
    /// Checks that the cross-domain policy files at the site root and, for an application path, its
    /// virtual directory grant access to the site's host and allow the SOAPAction header.
    /// </summary>
    sealed class CrossDomainFixture
    {
        [DiagnosticTest(Category = Categories.Connectivity, AreParametersRequired = true)]
        public void DiagnoseCrossDomain(string websiteUrl, string applicationPath)
        {
            // applicationPath must not be null. A path made only of separators means the site
            // root: "/" trims to empty and takes this branch, while "/app" trims to "app" and
            // takes the virtual directory branch.
            if (string.IsNullOrEmpty(applicationPath.Trim(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar })))
            {
                UriBuilder siteUrlBuilder = new UriBuilder(websiteUrl);

                Uri uri = new Uri(siteUrlBuilder.Uri, "crossdomain.xml");
                XElement policy = null;

                using (DiagAssert.Record(DiagMessage.Create("SitePolicyValid", uri, siteUrlBuilder.Uri), DiagMessage.Create("CrossDomainInfo")))
                {

                    // policy is assigned inside the lambda, and the following reads of policy
                    // depend on that assignment having run.
                    DiagAssert.RecordThat(() => (policy = Download(uri)) != null, DiagMessage.Create("SitePolicyNotExist", uri), DiagMessage.Create("SitePolicyNotExistInfo"));

                    // Absence of site-control or its attribute yields "master-only", so only an
                    // explicit "none" fails the next check.
                    string siteControl = GetSiteControl(policy);
                    DiagAssert.RecordThat(siteControl != "none", DiagMessage.Create("PolicyNotPermitted", uri), DiagMessage.Create("PolicyNotPermittedInfo"));

                    VerifyRoot(uri, policy);
                }
            }
            else
            {
                // Clearing the path makes the root policy resolve at the host root whatever path
                // websiteUrl carries.
                UriBuilder siteUrlBuilder = new UriBuilder(websiteUrl) { Path = null };

                Uri root = new Uri(siteUrlBuilder.Uri, "crossdomain.xml");
                siteUrlBuilder.Path = applicationPath + "/";

                Uri vdir = new Uri(siteUrlBuilder.Uri, "crossdomain.xml");

                XElement rootPolicy = null;

                using (DiagAssert.Record(DiagMessage.Create("VDirPolicyValid", vdir, siteUrlBuilder.Uri), DiagMessage.Create("CrossDomainInfo")))
                {
                    DiagAssert.RecordThat(() => (rootPolicy = Download(root)) != null, DiagMessage.Create("SitePolicyNotExist", root), DiagMessage.Create("SitePolicyNotExistInfo"));

                    string siteControl = GetSiteControl(rootPolicy);
                    DiagAssert.RecordThat(siteControl != "none", DiagMessage.Create("PolicyNotPermitted", root), DiagMessage.Create("PolicyNotPermittedInfo"));

                    // Under master-only, only the root file counts, so the virtual directory file
                    // is not fetched.
                    if (siteControl == "master-only")
                    {
                        VerifyRoot(root, rootPolicy);
                    }
                    else
                    {
                        XElement vdirPolicy = null;
                        // Any exception while fetching or parsing the virtual directory file is
                        // treated as the file not existing.
                        try
                        {
                            vdirPolicy = Download(vdir);
                        }
                        catch
                        {
                            // A missing virtual directory policy is only a warning; the root
                            // policy is checked alone and the method returns, leaving the using
                            // block.
                            DiagAssert.Warning(DiagMessage.Create("VDirPolicyNotExist", vdir), DiagMessage.Create("VDirPolicyNotExistInfo"));
                            VerifyRoot(root, rootPolicy);
                            return;
                        }

                        // Each of the three combined checks passes when either file has "*" or its
                        // attribute text contains the host as a substring. A missing element or
                        // attribute yields an empty string, which matches nothing but an empty
                        // host.
                        string rootDomains = GetAllowedDomains(rootPolicy);
                        string vdirDomains = GetAllowedDomains(vdirPolicy);
                        DiagAssert.RecordThat(rootDomains == "*" || vdirDomains == "*" || rootDomains.Contains(root.Host) || vdirDomains.Contains(root.Host), DiagMessage.Create("VDirPolicyDomainNotValid", root, vdir, root.Host), DiagMessage.Create("PolicyDomainNotValidInfo"));

                        string rootRequestDomains = GetRequestDomains(rootPolicy);
                        string vdirRequestDomains = GetRequestDomains(vdirPolicy);
                        DiagAssert.RecordThat(rootRequestDomains == "*" || vdirRequestDomains == "*" || rootRequestDomains.Contains(root.Host) || vdirRequestDomains.Contains(root.Host), DiagMessage.Create("VDirPolicyRequestHeadersDomainNotValid", root, vdir, root.Host), DiagMessage.Create("PolicyRequestHeadersDomainNotValidInfo"));

                        string rootRequestHeaders = GetRequestHeaders(rootPolicy);
                        string vdirRequestHeaders = GetRequestHeaders(vdirPolicy);
                        // Header lists are matched by substring, so "Content-Type,SOAPAction"
                        // passes just as "*" does.
                        DiagAssert.RecordThat(rootRequestHeaders == "*" || vdirRequestHeaders == "*" || rootRequestHeaders.Contains("SOAPAction") || vdirRequestHeaders.Contains("SOAPAction"), DiagMessage.Create("VDirPolicyRequestHeadersNotValid", root, vdir, root.Host), DiagMessage.Create("PolicyRequestHeadersNotValidInfo"));
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions from the request or from XML parsing propagate to the caller, and the callers
        /// treat them as a missing or unreadable policy.
        /// </summary>
        private static XElement Download(Uri uri)
        {
            var client = new WebClient();
            // The handler is added to the process-wide ServicePointManager callback for the
            // duration of the download and removed afterwards.
            ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidationCallback;
            XElement policy = XDocument.Parse(client.DownloadString(uri)).Root;
            ServicePointManager.ServerCertificateValidationCallback -= ServerCertificateValidationCallback;
            return policy;
        }

        private static bool ServerCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            // Accepts a server certificate only when TLS validation reported no policy errors.
            return sslpolicyerrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Reads the first site-control element only; "master-only" is returned when the element or
        /// its attribute is absent.
        /// </summary>
        private static string GetSiteControl(XContainer rootPolicy)
        {
            XElement siteControl = rootPolicy.Elements("site-control").FirstOrDefault();

            if (siteControl != null)
            {
                XAttribute permittedCrossDomainPolicies = siteControl.Attributes("permitted-cross-domain-policies").FirstOrDefault();
                if (permittedCrossDomainPolicies != null)
                {
                    return permittedCrossDomainPolicies.Value;
                }
            }

            return "master-only";
        }

        /// <summary>
        /// Only the first allow-access-from element is consulted, so domains granted by later
        /// entries are not seen.
        /// </summary>
        private static string GetAllowedDomains(XContainer policy)
        {
            XElement accessFrom = policy.Elements("allow-access-from").FirstOrDefault();

            if (accessFrom != null)
            {
                XAttribute domain = accessFrom.Attributes("domain").FirstOrDefault();
                if (domain != null)
                {
                    return domain.Value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the domain attribute of the same element that GetRequestHeaders reads its headers
        /// attribute from.
        /// </summary>
        private static string GetRequestDomains(XContainer policy)
        {
            XElement accessFrom = policy.Elements("allow-http-request-headers-from").FirstOrDefault();

            if (accessFrom != null)
            {
                XAttribute domain = accessFrom.Attributes("domain").FirstOrDefault();
                if (domain != null)
                {
                    return domain.Value;
                }
            }

            return string.Empty;
        }

        private static string GetRequestHeaders(XContainer policy)
        {
            XElement accessFrom = policy.Elements("allow-http-request-headers-from").FirstOrDefault();

            if (accessFrom != null)
            {
                XAttribute domain = accessFrom.Attributes("headers").FirstOrDefault();
                if (domain != null)
                {
                    return domain.Value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike the Get helpers, these checks use First(), which throws InvalidOperationException
        /// when an element or attribute is missing; that happens inside the RecordThat lambdas.
        /// domains and requests are assigned by earlier lambdas and read by later checks.
        /// </summary>
        private static void VerifyRoot(Uri uri, XContainer policy)
        {
            string domains = null;
            DiagAssert.RecordThat(() =>
                domains = policy.Elements("allow-access-from").First().Attributes("domain").First().Value,
                DiagMessage.Create("SitePolicyNoDomainRecord", uri),
                DiagMessage.Create("SitePolicyNoDomainRecordInfo"));

            // The host is matched by substring against the single domain attribute, e.g. "*" or a
            // list that contains the host.
            DiagAssert.RecordThat(domains == "*" || domains.Contains(uri.Host), DiagMessage.Create("SitePolicyDomainNotValid", uri, uri.Host), DiagMessage.Create("PolicyDomainNotValidInfo"));

            XElement requests = null;
            DiagAssert.RecordThat(() =>
                requests = policy.Elements("allow-http-request-headers-from").First(),
                DiagMessage.Create("SitePolicyNoRequestHeadersRecord", uri),
                DiagMessage.Create("SitePolicyNoRequestHeadersRecordInfo"));

            // Reads the request element captured two steps earlier.
            DiagAssert.RecordThat(() =>
                {
                    string requestDomains = requests.Attributes("domain").First().Value;
                    return requestDomains == "*" || requestDomains.Contains(uri.Host);
                }, DiagMessage.Create("SitePolicyRequestHeadersDomainNotValid", uri, uri.Host), DiagMessage.Create("PolicyRequestHeadersDomainNotValidInfo"));

            DiagAssert.RecordThat(() =>
                {
                    string requestHeaders = requests.Attributes("headers").First().Value;
                    return requestHeaders == "*" || requestHeaders.Contains("SOAPAction");
                }, DiagMessage.Create("SitePolicyRequestHeadersNotValid", uri), DiagMessage.Create("PolicyRequestHeadersNotValidInfo"));
        }
    }

    #endregion

    #region EnvironmentLab

    /// <summary>
    /// Groups environment checks that delegate to EnvironmentFixture.
    /// </summary>
    sealed class EnvironmentLab
    {
        [DiagnosticTest(Category = Categories.Diagnostics)]
        public void DiagnoseEnvironment()
        {
            // Runtime information is reported before the general environment checks.
            EnvironmentFixture.RuntimeInformation();
            EnvironmentFixture.DiagnoseEnvironment();
        }

        [DiagnosticTest(Category = Categories.SiteEnvironment, AreParametersRequired = true)]
        public void DiagnoseSiteEnvironment(string websitePath, string logDirectory)
        {
            // The null detail is cast to DiagMessage to select that Information overload.
            DiagAssert.Information(DiagMessage.Create("Diag_WebsiteLocation", websitePath), (DiagMessage)null);

            EnvironmentFixture.CurrentUser("AppPoolUserDescription", "AppPoolUserInformation");

            // With no log directory, only the website folder is examined.
            var logs = logDirectory == null ? new[] { websitePath } : new[] { websitePath, logDirectory };

            EnvironmentFixture.GatherLogInformation("SiteLogDescription", logs);

            // The web.config checked is the one in the website folder itself.
            EnvironmentFixture.TestConfig(new FileInfo(Path.Combine(websitePath, "web.config")));
        }

        [DiagnosticTest(Category = Categories.WindowsServicesEnvironment)]
        public void DiagnoseWindowsServicesEnvironment()
        {
            // Windows service checks run only when EnvironmentFixture reports a server; otherwise
            // a warning is issued with "website" as its argument.
            if (EnvironmentFixture.IsServer)
            {
                EnvironmentFixture.DiagnoseWindowsServicesEnvironment();
            }
            else
            {
                DiagAssert.Warning(DiagMessage.Create("WindowsServicesNotAccessible"), DiagMessage.Create("WindowsServicesNotAccessibleInfo", "website"));
            }
        }
    }

    #endregion

    #region InstallerFixture

    /// <summary>
    /// Attaches the installer log, when one exists, as an informational item.
    /// </summary>
    sealed class InstallerFixture
    {
        [DiagnosticTest(Category = Categories.Installers, AreParametersRequired = true)]
        public void AttachLogs(string websitePath)
        {
            SynchronizedCollection<DiagnosticItem> children = new SynchronizedCollection<DiagnosticItem>();
            List<AutoResetEvent> eventHandles = new List<AutoResetEvent>();

            try
            {
                // Same wait pattern as ServiceFixture, with a single work item.
                var handle = new AutoResetEvent(false);
                eventHandles.Add(handle);

                ThreadPool.QueueUserWorkItem(eventHandle =>
                    {
                        try
                        {
                            // The log is looked up one directory above the website path:
                            // "C:\site\web" gives "C:\site\web\..\install.log", which the file
                            // system resolves to "C:\site\install.log".
                            string path = Path.Combine(websitePath, @"..\install.log");
                            if (File.Exists(path))
                            {
                                string log = File.ReadAllText(path);
                                // The whole log text becomes the detail; a missing file adds
                                // nothing and the run still succeeds.
                                children.Add(new DiagnosticTest(DiagnosticTestStatus.Informational, DiagMessage.Create("DiagnosticAttachedLogs"), new Detail(DiagMessage.Create(string.Empty, log))));
                            }
                        }
                        catch (Exception)
                        {
                            // A log that cannot be read is not attached.
                        }
                        finally
                        {
                            ((AutoResetEvent)eventHandle).Set();
                        }
                    }
                    , handle);

                if (eventHandles.Count > 0)
                {
                    WaitHandle.WaitAll(eventHandles.ToArray());
                }
            }
            finally
            {
                DiagAssert.Populate(children);
            }
        }
    }

    #endregion

    #region SiteFixture

    /// <summary>
    /// Site-level checks that need only a URL or a folder path.
    /// </summary>
    class SiteFixture
    {
        [DiagnosticTest(Category= Categories.SiteEnvironment, AreParametersRequired = true)]
        public void DoDesignerServiceAccessibilityValidation(string websiteUrl)
        {
            try
            {
                var webClient = new WebClient();
                webClient.DownloadData(websiteUrl.TrimEnd('/') + "/DesignerService.svc?wsdl");
                DiagAssert.Information(DiagMessage.Create("DesignerServiceAccessible"), DiagMessage.Create(string.Empty));
            }
            catch (Exception)
            {
                DiagAssert.Warning(DiagMessage.Create("DesignerServiceNotAccessible"), DiagMessage.Create("DesignerServiceNotAccessibleInfo"));
            }
        }

        [DiagnosticTest(Category = Categories.SiteEnvironment, AreParametersRequired = true)]
        public void DoBinFolderValidation(string siteBinDirectory)
        {
            // When the embedded list is absent, an empty stream stands in and the loop runs zero
            // times.
            using (Stream smtpResource = GetType().Assembly.GetManifestResourceStream("QuaveRen.Server.RestApi.Resources.site-bin-list.txt") ?? new MemoryStream())
            {
                using (var reader = new StreamReader(smtpResource))
                {
                    string binDirectory = siteBinDirectory;

                    string line = reader.ReadLine();
                    // Reading stops at the first empty line as well as at end of stream, so
                    // entries after a blank line are not checked.
                    while (!string.IsNullOrEmpty(line))
                    {
                        // Each line is parsed as an assembly display name; the file expected on
                        // disk is its simple name plus ".dll".
                        var expectedName = new AssemblyName(line);
                        var file = new FileInfo(Path.Combine(binDirectory, expectedName.Name + ".dll"));

                        // Exceptions from the checks below are swallowed, so one bad assembly does
                        // not stop checking of the next lines.
                        try
                        {
                            using (DiagAssert.Record(DiagMessage.Create("AssemblyValid", expectedName.Name, expectedName.Version), DiagMessage.Create("AssemblyValidInfo")))
                            {
                                DiagAssert.RecordThat(file.Exists, DiagMessage.Create("AssemblyNotExist", expectedName.Name, file.FullName), DiagMessage.Create("AssemblyNotExistInfo"));

                                AssemblyName actualName = null;
                                // actualName is set inside the lambda, and the comparison below
                                // reads it.
                                DiagAssert.RecordThat(() => actualName = AssemblyName.GetAssemblyName(file.FullName), DiagMessage.Create("AssemblyNotLoadable", expectedName.Name, file.FullName), DiagMessage.Create("AssemblyNotLoadableInfo"));

                                // Full names are compared, so version, culture or public key token
                                // differences are reported as well as name differences.
                                DiagAssert.RecordThat(expectedName.FullName == actualName.FullName, DiagMessage.Create("AssemblyDiffer", expectedName.FullName, actualName.FullName, file.FullName), DiagMessage.Create("AssemblyDifferInfo"));
                            }
                        }
                        catch { }

                        line = reader.ReadLine();
                    }
                }
            }
        }
    }

    #endregion // SiteFixture

    #region SmtpFixture

    /// <summary>
    /// Sends a sample message to the current user to check that mail can be delivered.
    /// </summary>
    sealed class SmtpFixture
    {
        [DiagnosticTest(Category = Categories.Smtp, AreParametersRequired = true)]
        public void DoTest(string currentUserEmail, IConfiguration configuration)
        {
            Action sendMail = null;
            if (string.IsNullOrEmpty(currentUserEmail))
            {
                // A missing recipient, like a missing configuration below, is informational and
                // ends the test without sending anything.
                DiagAssert.Information(DiagMessage.Create("SMTPRecipientNotSpecified"), DiagMessage.Create("SMTPRecipientNotSpecifiedInfo"), "e17001");
                return;
            }

            if (configuration == null)
            {
                DiagAssert.Information(DiagMessage.Create("SMTPConfigurationNotSpecified"), DiagMessage.Create("SMTPConfigurationNotSpecifiedInfo"), "e17001");
                return;
            }

            MailAddress recipient;

            try
            {
                // An address the MailAddress constructor cannot parse is reported as a warning,
                // and no send is attempted.
                recipient = new MailAddress(currentUserEmail);
            }
            catch (Exception)
            {
                DiagAssert.Warning(DiagMessage.Create("SMTPRecipientBadFormat", currentUserEmail), DiagMessage.Create("SMTPRecipientBadFormatInfo"), "e17001");
                return;
            }

            using (DiagAssert.Record(DiagMessage.Create("SMTPValid", currentUserEmail), DiagMessage.Create("SMTPInfo")))
            {
                // The send is wrapped in a delegate so that it runs inside RecordThat under the
                // SMTPNotValid messages.
                sendMail = sendMail ?? (Action)(() =>
                {
                    MailMessage message = new MailMessage();
                    message.To.Add(recipient);
                    message.Subject = MailResources.Diag_SmtpSampleSubject;
                    message.Body = MailResources.Diag_SmtpSampleMessageBody;

                    // The SMTP settings come from the Common section of the supplied
                    // configuration.
                    SmtpService service = new SmtpService(configuration.Get(ConfigurationSection.Common));
                    service.Send(message);
                });

                DiagAssert.RecordThat(sendMail, DiagMessage.Create("SMTPNotValid", currentUserEmail), DiagMessage.Create("SMTPNotValidInfo"), "e17001");
            }
        }
    }

    #endregion
}
