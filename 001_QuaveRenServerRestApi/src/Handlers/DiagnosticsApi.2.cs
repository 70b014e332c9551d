/*
 * Exposes an admin-only REST endpoint that runs server diagnostics and returns the result either
 * as a JSON tree of categories and tests or as a zipped plain-text report. A diagnostic service is
 * injected, or else built here from a fixed fixture list plus an optional designer fixture. The
 * request supplies parameters such as the site root, application path, log directory and public
 * URL. For JSON, the service result is converted into DiagCategory and DiagTest objects, and
 * categories with the same name are merged. For a zip, ZipFormatter walks the raw result and
 * writes localized en-US text.
 */
namespace QuaveRen.Server.RestApi.Handlers {
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Web;
    using Microsoft.Owin;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Owin.Routing;

    using Diagnostics = QuaveRen.Server.Diagnostics;
    using Remoting = QuaveRen.Server.Remoting;

    [RoutePrefix("api/diagnostics")]
    internal class DiagnosticsApi : BaseApi {
        public DiagnosticsApi(IOwinContext ctx, Remoting.Diagnostics.IDiagnosticService diagnosticService) 
            : base(ctx) {
                // A null service falls back to one built from the default fixture set, so callers
                // may pass null.
                this.DiagnosticService = diagnosticService 
                    ?? CreateDiagnosticsService(this.OwinContext);
            }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings {
            get { return BaseJsonSettings; }
        }

        private Remoting.Diagnostics.IDiagnosticService DiagnosticService {
            get; 
            set;
        }

        [Route("/")]
        public async Task<DiagnosticsReport> GetDiagnostics([FromUri] bool zip) {
            // This check runs before Diagnose, so no diagnostics are collected for a caller who
            // fails it.
            this.EnsureAdminUser();
            
            var result = this.DiagnosticService.Diagnose(null, this.GetParameters());

            // When zipping, the headers are set before the body is written, and null is returned
            // because the archive has already been streamed into the response body.
            if (zip) {
                this.OwinContext.Response.ContentType = "application/x-zip-compressed";
                this.OwinContext.Response.Headers.Set("Content-Disposition", "attachment; filename=\"diagnostic-report.zip\"");
                await ZipFormatter.ProcessZip(result, this.OwinContext.Response.Body);
                return null;
            }

            var report = new DiagnosticsReport();
            report.Categories = ConvertDiagnosticsResult(result);
            return report;
        }

        /// <summary>
        /// Members are declared in rising severity, and DiagCategory compares them with "&gt;" to
        /// find the worst status.
        /// </summary>
        internal enum DiagRecordStatus {
            Information,
            Healthy,
            Warning,
            Error
        }

        public class DiagnosticsReport {
            public DiagCategory[] Categories { get; set; }
        }

        public class DiagCategory {
            public string Name { get; set; }
            public object[] NameData { get; set; }
            public DiagCategory[] SubCategories { get; set; }
            public DiagTest[] Tests { get; set; }

            /// <summary>
            /// Status is derived and read-only: it is the highest severity among direct tests and
            /// subcategory statuses, which are themselves derived recursively.
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public DiagRecordStatus Status {
                get { return this._status.Value; }
            }

            /// <summary>
            /// Lazy evaluation means the status is computed once, on first read. Later changes to
            /// SubCategories or Tests will not change it.
            /// </summary>
            private readonly Lazy<DiagRecordStatus> _status;

            public DiagCategory() {
                this._status = new Lazy<DiagRecordStatus>(() => {
                    var subCategories = this.SubCategories ?? Enumerable.Empty<DiagCategory>();
                    var tests = this.Tests ?? Enumerable.Empty<DiagTest>();
                    // Union drops duplicate statuses, which does not change the maximum. For
                    // example, Healthy, Warning and Healthy give Warning. An empty category stays
                    // at the Information seed.
                    return subCategories.Select(a => a.Status) // Select status.
                        .Union(tests.Select(a => a.Status)) // Union all statuses
                        .Aggregate( // Calculate max severity
                            DiagRecordStatus.Information, (acc, item) => acc > item ? acc : item);
                });
            }
        }

        public class DiagTest {
            public Remoting.Diagnostics.DiagMessage Message { get; set; }
            [JsonConverter(typeof(StringEnumConverter))]
            public DiagRecordStatus Status { get; set; }
            public string HelpCode { get; set; }
            public Remoting.Diagnostics.DiagMessage[] Details { get; set; }
            public string ExceptionDetails { get; set; }
        }

        /// <summary>
        /// Builds the string parameters handed to Diagnose. The auth token and the current user's
        /// email are passed through, with a null email becoming an empty string.
        /// </summary>
        private IDictionary<string, string> GetParameters() {
            var result = new Dictionary<string, string>();
            var currentUserEmail = this.CurrentUser.Email ?? string.Empty;
            result.Add("authToken", this.AuthToken);
            result.Add("currentUserEmail", currentUserEmail);

            var siteRoot = SearchSiteRoot();
            // The X-ARS forwarding headers take precedence over the request's own URI and path
            // base, so the reported address is the one the client originally used.
            var originalAddress = this.OwinContext.Request.Headers["X-ARS-Original-URI"] ?? this.OwinContext.Request.Uri.ToString();
            var appPath = this.OwinContext.Request.Headers["X-ARS-AppPath"] ?? this.OwinContext.Request.PathBase.Value;
            var origUri = new Uri(originalAddress);
            var uriBuilder = new UriBuilder(origUri.GetLeftPart(UriPartial.Authority)) { Path = appPath };
            result.Add("websitePath", siteRoot);
            result.Add("applicationPath", appPath);
            result.Add("siteBinDirectory", Path.Combine(siteRoot, "Bin"));
            result.Add("logDirectory", ConfigurationManager.AppSettings["Settings.LogsDirectory"]);
            result.Add("websiteUrl", uriBuilder.Uri.ToString());
            return result;
        }

        /// <summary>
        /// Walks upward from the parent of the application base directory and returns the first
        /// "Site" folder found. The empty string means no ancestor has one.
        /// </summary>
        private static string SearchSiteRoot() {
            var assemblyPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            var dir = Directory.GetParent(assemblyPath);
            do
            {
                var testPath = Path.Combine(dir.FullName, "Site");
                if (Directory.Exists(testPath))
                {
                    return testPath;
                }
                dir = dir.Parent;
            } while (dir != null);

            return "";
        }

        private static Remoting.Diagnostics.IDiagnosticService CreateDiagnosticsService(IOwinContext ctx) {
            // These fixtures are always registered. The designer fixture below is added only if
            // its type can be loaded.
            var fixtures = new List<Type> {
                typeof(RestApi.Diagnostics.EnvironmentLab),
                typeof(RestApi.Diagnostics.CrossDomainFixture),
                typeof(RestApi.Diagnostics.SiteFixture),
                typeof(RestApi.Diagnostics.SmtpFixture),
                typeof(RestApi.Diagnostics.ServiceFixture),
                typeof(RestApi.Diagnostics.InstallerFixture),
            };
            try {
                // Type.GetType returns null for an unresolvable name when throwOnError is not set.
                // The catch also absorbs load failures that do throw, so the service is still
                // built without the designer fixture.
                var designerFixtureType = Type.GetType(
                    "QuaveRen.Server.ReportServices.DesignerFixture, QuaveRen.Server.ReportServices, Culture=neutral, PublicKeyToken=d557f2f30a260da2");
                if (designerFixtureType != null) {
                    fixtures.Add(designerFixtureType);
                }
            } catch {
                // server with report designer is not found
            }
            return new Remoting.Diagnostics.DiagnosticService(
                new Remoting.Diagnostics.ConfigurationProvider(fixtures.ToArray()),
                RestServices.GetService<Servicing.IServiceProvider>(ctx));
        }

        /// <summary>
        /// Analytics categories, matched by message key ignoring case, go to the top level after
        /// "Server". All other categories, together with a synthetic "Diagnostics" category holding
        /// the top-level tests, go under "Server" and are merged by name.
        /// </summary>
        private static DiagCategory[] ConvertDiagnosticsResult(Remoting.Diagnostics.DiagnosticResult result) {
            var designerItems = result.Items.OfType<Remoting.Diagnostics.DiagnosticCategory>().Where(
                    category =>
                        string.Equals(
                            category.Name.MessageKey, Remoting.Diagnostics.Categories.Analytics.ToString(),
                            StringComparison.OrdinalIgnoreCase));
            // This is the exact complement of the filter above, so each top-level category lands
            // in exactly one of the two groups.
            var otherItems = result.Items.OfType<Remoting.Diagnostics.DiagnosticCategory>().Where(
                category =>
                    !string.Equals(
                            category.Name.MessageKey, Remoting.Diagnostics.Categories.Analytics.ToString(),
                            StringComparison.OrdinalIgnoreCase));
            var serverCategory = new DiagCategory {
                Name = "Diagnostics",
                Tests = result.Items.OfType<Remoting.Diagnostics.DiagnosticTest>().Select(ConvertTestItem).ToArray()
            };

            return new[] {
                new DiagCategory {
                    Name = "Server",
                    SubCategories = MergeCategories(new[] { serverCategory }.Concat(otherItems.Select(ConvertCategoryItem))),
                }
            }.Concat(designerItems.Select(ConvertCategoryItem)).ToArray();
        }

        private static DiagCategory[] MergeCategories(IEnumerable<DiagCategory> categories) {
            // GroupBy keeps the order in which each name first appears, and each group collapses
            // into one category through MergeCategory.
            return categories.GroupBy(a => a.Name, MergeCategory).ToArray();
        }

        private static DiagCategory MergeCategory(string name, IEnumerable<DiagCategory> categories) {
            // The input is materialized because it is enumerated three times below.
            categories = categories.ToArray();
            // Subcategories from all same-named categories are merged recursively. Two "Site"
            // entries, each with a "Bindings" child, give one "Site" with one "Bindings" holding
            // both sets of tests.
            var subItems = MergeCategories(categories.SelectMany(a => a.SubCategories ?? Enumerable.Empty<DiagCategory>()));
            var tests = categories.SelectMany(a => a.Tests ?? Enumerable.Empty<DiagTest>()).ToArray();
            return new DiagCategory {
                Name = name,
                NameData = categories.Select(a => a.NameData).FirstOrDefault(d => d != null),
                SubCategories = subItems.Length > 0 ? subItems : null,
                Tests = tests.Length > 0 ? tests : null,
            };
        }

        private static DiagCategory ConvertCategoryItem(Remoting.Diagnostics.DiagnosticCategory category) {
            return new DiagCategory {
                Name = category.Name.IfNotNull(name => name.MessageKey),
                NameData = category.Name.IfNotNull(name => (object[])name.Data),
                SubCategories = category.Items.IfNotNull(a => a.OfType<Remoting.Diagnostics.DiagnosticCategory>().Select(ConvertCategoryItem).ToArray()),
                Tests = category.Items.IfNotNull(a => a.OfType<Remoting.Diagnostics.DiagnosticTest>().Select(ConvertTestItem).ToArray()),
            };
        }

        private static DiagTest ConvertTestItem(Remoting.Diagnostics.DiagnosticTest test) {
            var messageprefix = test.Description.IfNotNull(m => m.MessageKey);
            // Message arguments are converted to strings with ToString, so the client receives
            // text rather than typed values.
            var messageData = test.Description.IfNotNull(m => ((object[])m.Data).Select(d => d.ToString()).ToArray());
            var message = new Remoting.Diagnostics.DiagMessage(messageprefix, messageData);
            // Information-level tests carry no details or exception text, even when the service
            // attached them.
            var haveDetails = test.Status != Remoting.Diagnostics.DiagnosticTestStatus.Information;
            return new DiagTest {
                Message = message,
                Details = haveDetails
                    ? test.Detail.IfNotNull(detail => detail.Information)
                    : null,
                ExceptionDetails = haveDetails
                    ? test.Detail.IfNotNull(detail => detail.Exception).IfNotNull(a => a.ToString())
                    : null,
                Status = ConvertStatus(test.Status),
                HelpCode = test.HelpCode,
            };
        }

        /// <summary>
        /// Maps service statuses onto the four severity levels: Bug becomes Error, Configuration
        /// becomes Warning, and Unknown is treated like Information. Any other value throws
        /// NotSupportedException.
        /// </summary>
        private static DiagRecordStatus ConvertStatus(Remoting.Diagnostics.DiagnosticTestStatus status) {
            switch (status) {
                case Remoting.Diagnostics.DiagnosticTestStatus.Bug: 
                    return DiagRecordStatus.Error;
                case Remoting.Diagnostics.DiagnosticTestStatus.Configuration: 
                    return DiagRecordStatus.Warning;
                case Remoting.Diagnostics.DiagnosticTestStatus.Healthy: 
                    return DiagRecordStatus.Healthy;
                case Remoting.Diagnostics.DiagnosticTestStatus.Information: 
                case Remoting.Diagnostics.DiagnosticTestStatus.Unknown: 
                    return DiagRecordStatus.Information;
                default:
                    throw new NotSupportedException();
            }
        }

        private static class ZipFormatter {
            private const string DiagnosticReportName = "DiagnosticReport.txt";

            public static async Task ProcessZip(Remoting.Diagnostics.DiagnosticResult result, Stream outputStream) {
                // MemoryStream is used intentionally here, since actionhandler actually works with memory stream
                // attempt to work with archive directly designated behind outputStream will produce zip archive
                // that cannot be open by standard unzip client.
                using(var content = new MemoryStream()) {
                    // The archive is opened with leaveOpen set to true so that disposing it, which
                    // writes the zip directory, does not close the MemoryStream. That is why the
                    // rewind and copy happen after this block ends.
                    using(var archive = new ZipArchive(content, ZipArchiveMode.Create, true)) {
                        using(var entry = archive.CreateEntry(DiagnosticReportName).Open())
                        using(var writer = new StreamWriter(entry)) {
                            foreach(var item in result.Items) {
                                ProcessZipItem(writer, item);
                            }
                            // Flushing pushes the buffered text into the entry before the entry
                            // and archive are disposed.
                            writer.Flush();
                            entry.Flush();
                        }
                    }
                    content.Seek(0, SeekOrigin.Begin);
                    await content.CopyToAsync(outputStream);
                }
            }

            /// <summary>
            /// Writes a category as "Category &lt;name&gt;:" followed by its children depth first.
            /// A test becomes "&lt;status&gt;: &lt;message&gt;", then one line per detail message,
            /// then the exception line.
            /// </summary>
            private static void ProcessZipItem(StreamWriter writer, Remoting.Diagnostics.DiagnosticItem item) {
                var category = item as Remoting.Diagnostics.DiagnosticCategory;
                var diagnosticTest = item as Remoting.Diagnostics.DiagnosticTest;
                if (category != null) {
                    writer.Write("Category {0}:", FormatCategoryName(category.Name, ZipMessagesCulture));
                    writer.WriteLine();
                    foreach(var childItem in category.Items) {
                        ProcessZipItem(writer, childItem);
                    }
                } else if (diagnosticTest != null) {
                    writer.Write(
                        "{0}: {1}",
                        diagnosticTest.Status,
                        FormatDiagMessage(diagnosticTest.Description, ZipMessagesCulture));
                    writer.WriteLine();
                    if (diagnosticTest.Detail != null) {
                        foreach(var reason in diagnosticTest.Detail.Information) {
                            writer.WriteLine(FormatDiagMessage(reason, ZipMessagesCulture));
                        }
                        // WriteLine(object) writes a null exception as an empty line, so a blank
                        // line follows the details when there is no exception.
                        writer.WriteLine(diagnosticTest.Detail.Exception);
                    }
                }
            }

            private static string FormatCategoryName(Remoting.Diagnostics.DiagMessage categoryName, CultureInfo culture) {
                // Category names are looked up under their key with a "Diag_Category_" prefix, so
                // they use separate resource entries from test messages.
                return FormatDiagMessage("Diag_Category_" + categoryName.MessageKey, (object[])categoryName.Data, culture);
            }

            private static string FormatDiagMessage(Remoting.Diagnostics.DiagMessage message, CultureInfo culture) {
                return FormatDiagMessage(message.MessageKey, (object[])message.Data, culture);
            }

            private static string FormatDiagMessage(string messageKey, object[] data, CultureInfo culture) {
                var formatProvider = culture ?? CultureInfo.CurrentCulture;
                // With no key, the message is just its arguments converted with the format
                // provider and joined by spaces.
                if (string.IsNullOrEmpty(messageKey)) {
                    return string.Join(" ", data.Select(x => Convert.ToString(x, formatProvider)).ToArray());
                }
                // A missing resource is logged as a warning, and the raw key is returned instead
                // of failing the report.
                var format = RestApi.Resources.DiagMessages.ResourceManager.GetString(messageKey, culture);
                if (format == null) {
                    Diagnostics.DiagContext.Global.TraceWarning("Missed diagnostic message resource: {0}", messageKey);
                    return messageKey;
                }
                return string.Format(formatProvider, format, data);
            }

            private static CultureInfo ZipMessagesCulture {
                // Culture is fixed to en-US so the zipped text does not depend on the request or
                // server culture.
                get { return CultureInfo.GetCultureInfo("en-US"); }
            }
        }
    }
}
