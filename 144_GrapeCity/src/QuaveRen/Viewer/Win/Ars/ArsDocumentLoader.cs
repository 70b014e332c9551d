/*
 * Resolves a remote report on the report server and builds the matching viewer model for it.
 * CreateReportModel first runs ResolveReportInfo, which connects through ArsConnection.Current and
 * writes the report id, auth token and parametrized flag back into the RemoteReport. It also sets
 * _documentType, which the static factory then reads to pick a page or section (Rdf) model. Load
 * hands the same RemoteReport, as it stands, to an object that fetches its own content.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.QuaveRen.Internal.ArsClient;
using GrapeCity.QuaveRen.Viewer.Win.Ars.Page;
using GrapeCity.QuaveRen.Viewer.Win.Ars.Section;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
    internal class ArsDocumentLoader
    {
        #region fields

        private readonly RemoteReport _remoteReport;
        /// <summary>
        /// Set only by ResolveReportInfo; until then it holds the enum default, PageDocument.
        /// </summary>
        private DocumentType _documentType;
        #endregion

        public ArsDocumentLoader(RemoteReport remoteReport)
        {
            if (remoteReport == null)
            {
                throw new ArgumentNullException("remoteReport");
            }
            _remoteReport = remoteReport;
        }

        /// <summary>
        /// The resolve step must come first, since the factory reads _documentType; reportName is
        /// used only when uploading in-memory data.
        /// </summary>
        public ArsDocumentReport CreateReportModel(SynchronizationContext context, IDocumentConsumer consumer, string reportName = null)
        {
            ResolveReportInfo(reportName);
            return CreateReportModel(_documentType, context, consumer);
        }

        /// <summary>
        /// Does not resolve anything; the loadable gets the RemoteReport with whatever id and token
        /// an earlier CreateReportModel call wrote into it.
        /// </summary>
        public void Load(ILoadableFromRemote loadable)
        {
            if (loadable == null)
            {
                throw new ArgumentNullException("loadable");
            }
            loadable.LoadFromRemote(_remoteReport);
        }

        #region private

        private void ResolveReportInfo(string reportName = null)
        {
            // Created outside the try, so connection failures reach the caller unwrapped rather
            // than as ArsException.
            var client = CreateRestClient();

            // The client's token is copied back only when the report has none, so later calls
            // reuse it.
            if (string.IsNullOrEmpty(_remoteReport.AuthToken))
            {
                _remoteReport.AuthToken = client.AuthToken;
            }

            // Branch order sets precedence: raw Data wins over ReportId and ReportName, a name is
            // looked up only when there is no id, and an id alone is fetched directly.
            try {
                //detect the report type:
                if (_remoteReport.Data != null) {
                    // Uploaded data gets a temporary id, which is then used to fetch metadata; the
                    // format is taken from the XML root, not from the server's report type.
                    _remoteReport.ReportId = client.UploadTemporaryDocument<ArsReport>(_remoteReport.Data, reportName);
                    var doc = client.GetDocument<ArsReport>(_remoteReport.ReportId, _remoteReport.RevisionNumber);
                    _remoteReport.IsParametrized = doc.IsParametrized;
                    _documentType = GetDocumentFormatByData(_remoteReport.Data);
                } else if (string.IsNullOrEmpty(_remoteReport.ReportId) && !string.IsNullOrEmpty(_remoteReport.ReportName)) {
                    var doc = client.GetDocumentByName<ArsReport>(_remoteReport.ReportName, _remoteReport.RevisionNumber);
                    if (doc == null) {
                        // Caught by the general handler below and rethrown wrapped in
                        // ArsException.
                        throw new ArsReportNotFoundException();
                    }
                    _remoteReport.ReportId = doc.Id;
                    _remoteReport.IsParametrized = doc.IsParametrized;
                    _documentType = DocumentFormatFromReportType(doc.Type.ToString());
                } else if (!string.IsNullOrEmpty(_remoteReport.ReportId)) {
                    var doc = client.GetDocument<ArsReport>(_remoteReport.ReportId, _remoteReport.RevisionNumber);
                    _remoteReport.IsParametrized = doc.IsParametrized;
                    _documentType = DocumentFormatFromReportType(doc.Type.ToString());
                }
                else {
                    throw new InvalidOperationException(GrapeCity.QuaveRen.Viewer.Wpf.CommonViewerResource.ReportHasNoRequiredProperties);
                }
            }
            catch (NotSupportedException ex) {
                throw new ArsException(ex.Message, ex);
            }
            catch (Exception ex) {
                throw new ArsException(ex.Message, ex);
            }
        }

        private static ArsDocumentReport CreateReportModel(DocumentType documentFormat, SynchronizationContext context, IDocumentConsumer documentConsumer)
        {
            switch (documentFormat) {
                case DocumentType.PageDocument:
                    return new ArsPageDocumentReport(context, documentConsumer);
                case DocumentType.Rdf:
                    return new RdfDocumentReport(context, documentConsumer);
                default:
                    throw new InvalidOperationException("Unsupported document format");
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the server's type name; "PageReport" and "SemanticReport"
        /// map to page documents, the two section types to Rdf.
        /// </summary>
        private static DocumentType DocumentFormatFromReportType(string reportType)
        {
            switch (reportType) {
                case "PageReport":
                case "SemanticReport":
                    return DocumentType.PageDocument;
                case "SectionReport":
                case "CodeBasedSectionReport":
                    return DocumentType.Rdf;
                default:
                    throw new InvalidOperationException("Unsupported report type");
            }
        }

        /// <summary>
        /// Only the first element is inspected. Root "Report" means a page document and
        /// "QuaveRenLayout" means a section document. Any other root, or data with no element,
        /// throws.
        /// </summary>
        private static DocumentType GetDocumentFormatByData(byte[] data)
        {
            XmlReader reader = XmlReader.Create(new MemoryStream(data));
            while (reader.Read()) {
                if (reader.NodeType == XmlNodeType.Element) {
                    if (reader.Name == "Report") {
                        return DocumentType.PageDocument;
                    } else if (reader.Name == "QuaveRenLayout") {
                        return DocumentType.Rdf;
                    } else {
                        throw new InvalidOperationException("unknown report format");
                    }
                }
            }
            throw new InvalidOperationException("unknown report format");
        }

        private static bool UrlEquals(string x, string y)
        {
            if (x == null || y == null) { return x == y; }
            x = x.TrimEnd('/');
            y = y.TrimEnd('/');
            return x == y;
        }

        /// <summary>
        /// The shared connection is reused only while its server and token match this report.
        /// Otherwise it is reconnected with the report's token, or with user name and password when
        /// the report has no token; a report with neither a token nor a new user name keeps the live
        /// session of its server.
        /// </summary>
        private ArsRestClient CreateRestClient()
        {
            // The calls below reconfigure this current connection object before a client is
            // created from it.
            var ac = ArsConnection.Current;
            if (!string.IsNullOrEmpty(ac.AuthToken)) {
                if (!string.IsNullOrEmpty(_remoteReport.AuthToken)) {
                    // A report with its own token reconnects only when the server or the token
                    // differs.
                    if (!UrlEquals(_remoteReport.ReportServerUrl, ac.ServerUri) || _remoteReport.AuthToken != ac.AuthToken) {
                        ac.PreauthenticatedConnection(_remoteReport.ReportServerUrl, _remoteReport.AuthToken);
                    }
                }
                else if (!UrlEquals(_remoteReport.ReportServerUrl, ac.ServerUri) || (!string.IsNullOrEmpty(_remoteReport.UserName) && _remoteReport.UserName != ac.UserName)) {
                    ac.ConnectWithCredentials(_remoteReport.ReportServerUrl, _remoteReport.UserName, _remoteReport.Password);
                }
            }
            else if (string.IsNullOrEmpty(ac.AuthToken) || !UrlEquals(_remoteReport.ReportServerUrl, ac.ServerUri) || _remoteReport.UserName != ac.UserName || _remoteReport.AuthToken != ac.AuthToken) {
                if (!string.IsNullOrEmpty(_remoteReport.AuthToken)) {
                    ac.PreauthenticatedConnection(_remoteReport.ReportServerUrl, _remoteReport.AuthToken);
                }
                else
                {
                    ac.ConnectWithCredentials(_remoteReport.ReportServerUrl, _remoteReport.UserName, _remoteReport.Password);
                }
            }
            return ac.CreateClient();
        }
        #endregion

        private enum DocumentType
        {
            PageDocument,
            Rdf
        }
    }
}
