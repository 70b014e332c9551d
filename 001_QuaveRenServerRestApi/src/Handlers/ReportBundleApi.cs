/*
 * Serves a stored report as a JSON bundle. The raw report content is read through the document
 * store's content endpoint, and a callback replaces the stream before it is sent. For ActiveReport
 * and PageReport types, the callback loads the content as a PageReport, swaps its resource locator
 * for ReportResourceLocator, and serializes it with ReportJsonTemplateSerializer.
 * ReportResourceLocator resolves storage links in the report to stored reports, themes,
 * stylesheets and images, downloading them with the caller's auth token. Names that are not
 * storage links fall back to the report's original locator.
 */
using System;
using System.IO;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Diagnostics;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.Security;
using QuaveRen.Server.Storage;
using Owin.Routing;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Rdl.Json;
using TeslaDb;
using TeslaDb.Client;
using TeslaDb.Common;
using TeslaDb.Server;
using ResourceLocator = GrapeCity.QuaveRen.ResourceLocator;
using ResourceInfo = GrapeCity.QuaveRen.ResourceInfo;
using Resource = GrapeCity.QuaveRen.Resource;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal class ReportBundleApi : BaseApi
    {
        public ISecurityProvider SecurityProvider { get; private set; }

        public ReportBundleApi(IOwinContext owinContext, ISecurityProvider securityProvider)
            : base(owinContext)
        {
            if (securityProvider == null)
            {
                throw new ArgumentNullException("securityProvider");
            }

            SecurityProvider = securityProvider;
        }

        /// <summary>
        /// The ResponseSerializerSettings attribute marks this property as the JSON settings for
        /// responses; it returns the shared BaseJsonSettings unchanged.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings Settings
        {
            get
            {
                return BaseJsonSettings;
            }
        }

        /// <summary>
        /// The store's read-content implementation writes the response itself. When processContent
        /// is given, it receives the session, the document envelope and the raw content stream, and
        /// the stream it returns is what gets sent.
        /// </summary>
        private void GetContent(string collectionName, string idrev, Func<IDocumentSession, IDocumentEnvelope<JObject>, Stream, Stream> processContent = null)
        {
            TeslaDb.Server.RestImpl.ReadDocumentContentImpl(
                OwinContext,
                collectionName,
                idrev,
                processContent,
                null);
        }

        /// <summary>
        /// The bytes are read as text and parsed into a PageReport; disposing the reader also
        /// disposes the memory stream once the report has been built.
        /// </summary>
        private static PageReport LoadReport(byte[] content)
        {
            using (var reader = new StreamReader(new MemoryStream(content)))
            {
                return new PageReport(reader);
            }
        }

        [Route("api/reports/{id}/bundle")]
        public void DownloadReportBundle([FromRoute("id")] string idrev)
        {
            GetContent(
                "reports",
                idrev,
                (session, doc, stream) =>
                {
                    // The route id may carry a revision; parsing it into document id and version
                    // loads exactly that revision of the report.
                    var docVersion = TeslaDb.Server.Tools.ParseVersion(idrev);
                    var report = session.Reports().Get(docVersion.DocumentId, docVersion.Version);
                    // If the typed report record is not found, the original content stream is sent
                    // unchanged and no audit entry is written.
                    if (report == null)
                    {
                        return stream;
                    }

                    // The download is audited before conversion, so a later conversion failure
                    // still leaves an audit record.
                    AuditImpl.OnDownload<Report>(OwinContext, session, docVersion.DocumentId, docVersion.Version);

                    if (report.Value.Type == Documents.ReportType.ActiveReport
                        || report.Value.Type == Documents.ReportType.PageReport)
                    {
                        var pageReport = LoadReport(stream.ToByteArray());
                        // The caller's auth token is captured so that resources referenced by the
                        // report are fetched with the same rights as the request.
                        var token = OwinContext.GetAuthToken();
                        pageReport.ResourceLocator = new ReportResourceLocator(pageReport.ResourceLocator, token);
                        return new MemoryStream(ConvertPageReportToJson(pageReport));
                    }

                    // Any other report type raises NotSupportedException from inside the callback.
                    throw new NotSupportedException($"Unsupported report type '{report.Value.Type}'");
                });
        }

        private static byte[] ConvertPageReportToJson(PageReport pageReport)
        {
            using (var stream = new MemoryStream())
            {
                ReportJsonTemplateSerializer.Save(pageReport, stream);
                return stream.ToArray();
            }
        }

        internal class ReportResourceLocator : ResourceLocator
        {
            private readonly ResourceLocator _locator;
            private readonly string _authToken;

            public ReportResourceLocator(ResourceLocator baseLocator, string authToken)
            {
                if (baseLocator == null)
                {
                    throw new ArgumentNullException("baseLocator");
                }

                this._locator = baseLocator;
                this._authToken = authToken ?? "";
                this.BaseUri = new Uri("server:///");
                this.ServiceProvider = baseLocator.ServiceProvider;
            }

            public override Resource GetResource(ResourceInfo resourceInfo)
            {
                string resourceName = resourceInfo.Name;

                DiagContext.RestApi.TraceVerbose("Requesting resource: {0}", resourceName);

                if (string.IsNullOrEmpty(resourceName))
                {
                    throw new ArgumentException("ResourceInfo name is null or empty.");
                }

                // Names that resolve to a valid storage link are loaded from storage. Anything
                // else is traced as an error and handed to the wrapped locator, so resources such
                // as plain file names still resolve there.
                var res = ResourceLink.Resolve(resourceName);
                if (res.IsValid)
                {
                    return LoadStorageResource(res.Type, res.Id);
                }
                else
                {
                    DiagContext.RestApi.TraceError("Failed to create resource URI: {0}", resourceName);
                    return this._locator.GetResource(resourceInfo);
                }
            }

            private Resource LoadStorageResource(ResourceLinkType type, string id)
            {
                // Link types outside the switch leave the stream null. The Resource is then built
                // with a null stream, as it is for failed stylesheet and image downloads, which
                // only log a warning.
                Stream stream = null;

                switch (type)
                {
                    case ResourceLinkType.Report:
                        stream = Download<Report>(_authToken, id);
                        break;
                    case ResourceLinkType.Theme:
                        stream = Download<Theme>(_authToken, id);
                        // A theme that cannot be downloaded is replaced by the storage's default
                        // theme; only when no default exists does the lookup throw.
                        if (stream == null)
                        {
                            var defaultTheme = FindDefaultTheme(_authToken);
                            if (defaultTheme != null)
                            {
                                stream = Download<Theme>(_authToken, defaultTheme);
                            }
                            else
                            {
                                throw new InvalidOperationException("The default theme not found in the storage.");
                            }
                        }
                        break;
                    case ResourceLinkType.Stylesheet:
                        stream = Download<StyleSheet>(_authToken, id);
                        if (stream == null)
                        {
                            DiagContext.Runner.TraceWarning("Failed to download stylesheet with id {0}", id);
                        }
                        break;
                    case ResourceLinkType.Image:
                        stream = Download<Image>(_authToken, id);
                        if (stream == null)
                        {
                            DiagContext.Runner.TraceWarning("Failed to download image with id {0}", id);
                        }
                        break;
                }

                return new Resource(stream, null);
            }

            /// <summary>
            /// Every error, including a malformed id, is traced and turned into null, so callers
            /// treat a failed download the same as an absent document. The id is parsed as a
            /// versioned id, as idrev is above.
            /// </summary>
            private Stream Download<T>(string authToken, string id) where T : Document
            {
                try
                {
                    var version = TeslaDb.Server.Tools.ParseVersion(id);

                    using (var client = new RestStorageClient(authToken, AuditRequestSource.Rest))
                    {
                        return client.Download<T>(version.DocumentId, version.Version);
                    }
                }
                catch (Exception ex)
                {
                    DiagContext.RestApi.TraceError("Unable to download document of type '{0}' using '{1}'", typeof(T).Name, id);
                    DiagContext.RestApi.TraceVerbose("Stack trace: {0}", ex);
                    return null;
                }
            }

            /// <summary>
            /// Opens a session on the storage collection with the given token only to read the
            /// default theme id, and closes it on return.
            /// </summary>
            private DocumentId FindDefaultTheme(string authToken)
            {
                using (var session = DocumentSession.Open(RestErrorHandler.ErrorCodeHandle, authToken, "storage", null))
                {
                    return session.GetDefaultTheme();
                }
            }
        }
    }
}
