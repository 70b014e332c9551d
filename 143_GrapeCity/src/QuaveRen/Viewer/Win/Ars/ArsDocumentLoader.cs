/*
 * Resolves a report held on an ARS server into a viewer document model. The constructor keeps one
 * RemoteReport. CreateReportModel connects a REST client, fills in the report's AuthToken and
 * ReportId, chooses Ddf or Rdf from the report type or from the uploaded XML, and builds the
 * matching page or section model. Load then passes that same RemoteReport, now updated, to a
 * loadable target.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Ars {
    using GrapeCity.QuaveRen.ArsClient;
    using GrapeCity.QuaveRen.Internal.ArsClient;
    using GrapeCity.Viewer.Common;
    using System;
    using System.IO;
    using System.Threading;
    using System.Xml;

    internal class ArsDocumentLoader {
        private readonly RemoteReport _remoteReport;
        /// <summary>
        /// Only ResolveReportInfo sets this. Until then it holds the enum's default value, so the
        /// public CreateReportModel resolves first before reading it.
        /// </summary>
        private DocumentFormat _documentFormat;

        public ArsDocumentLoader(RemoteReport remoteReport){
            if (remoteReport == null) {
                throw new ArgumentNullException("remoteReport");
            }

            _remoteReport = remoteReport;
        }

        public ArsDocumentReport CreateReportModel(SynchronizationContext context, GrapeCity.Viewer.Common.Model.IDocumentConsumer consumer){
            ResolveReportInfo();

            return CreateReportModel(_documentFormat, context, consumer);
        }

        public void Load(ILoadableFromRemote loadable) {
            if (loadable == null) {
                throw new ArgumentNullException("loadable");
            }

            // The loadable receives the shared RemoteReport, including any ReportId and AuthToken
            // written by an earlier CreateReportModel call.
            loadable.LoadFromRemote(_remoteReport);
        }

        /// <summary>
        /// Inline Data wins first, then ReportName (used only when ReportId is empty), then
        /// ReportId. If none is set, the call fails. For example, with both ReportName and ReportId
        /// set, the report is fetched by id and the name is ignored.
        /// </summary>
        private void ResolveReportInfo() {
            var client = CreateRestClient();

            // With no token supplied, the client has just logged in with user name and password.
            // Its token is stored on the report, so the next CreateRestClient call connects with
            // the token instead.
            if (String.IsNullOrEmpty(_remoteReport.AuthToken)) {
                _remoteReport.AuthToken = client.AuthToken;
            }

            try {
                if (_remoteReport.Data != null) {
                    // The id of the uploaded temporary document replaces any existing ReportId, so
                    // later loads address that upload.
                    _remoteReport.ReportId = client.UploadTemporaryDocument<ArsReport>(_remoteReport.Data);
                    _documentFormat = GetDocumentFormatByData(_remoteReport.Data);
                } else if (string.IsNullOrEmpty(_remoteReport.ReportId) && !string.IsNullOrEmpty(_remoteReport.ReportName)) {
                    var report = client.GetDocumentByName<ArsReport>(_remoteReport.ReportName, _remoteReport.RevisionNumber);
                    _remoteReport.ReportId = report.Id;
                    // The enum value is matched by its name as text, so any report type not listed
                    // in DocumentFormatFromReportType throws.
                    _documentFormat = DocumentFormatFromReportType(report.Type.ToString());
                } else if (!string.IsNullOrEmpty(_remoteReport.ReportId)) {
                    var report = client.GetDocument<ArsReport>(_remoteReport.ReportId, _remoteReport.RevisionNumber);
                    _documentFormat = DocumentFormatFromReportType(report.Type.ToString());
                } else {
                    throw new InvalidOperationException("RemoteReport has no required properties to render report");
                }
            } catch (NotSupportedException e) {
                throw new ArsException(e.Message, e);
            } catch (Exception e) {
                throw new ArsException(e.Message, e);
            }
        }

        private static ArsDocumentReport CreateReportModel(DocumentFormat documentFormat, SynchronizationContext context, GrapeCity.Viewer.Common.Model.IDocumentConsumer documentConsumer){
            switch (documentFormat) {
                case DocumentFormat.Ddf:
                    return new GrapeCity.QuaveRen.Viewer.Win.Ars.Page.DdfDocumentReport(context, documentConsumer);
                case DocumentFormat.Rdf:
                    return new GrapeCity.QuaveRen.Viewer.Win.Ars.Section.RdfDocumentReport(context, documentConsumer);
                default:
                    throw new InvalidOperationException("Unsupported document format");
            }
        }

        private static DocumentFormat DocumentFormatFromReportType(string reportType){
            switch (reportType) {
                case "PageReport":
                case "SemanticReport":
                    return DocumentFormat.Ddf;
                case "SectionReport":
                case "CodeBasedSectionReport":
                    return DocumentFormat.Rdf;
                default:
                    throw new InvalidOperationException("Unsupported report type");
            }
        }

        /// <summary>
        /// Only the first element decides: Report means Ddf and QuaveRenLayout means Rdf. Any
        /// other first element, or none at all, throws.
        /// </summary>
        private static DocumentFormat GetDocumentFormatByData(byte[] data){
            var tempStream = XmlReader.Create(new MemoryStream(data));
            while (tempStream.Read()) {
                switch (tempStream.NodeType) {
                    // Nodes before the first element, such as the XML declaration, comments or
                    // whitespace, are skipped. For example, "<?xml version='1.0'?><Report>" yields
                    // Ddf.
                    case XmlNodeType.Element:
                        if (tempStream.Name == "Report")
                            return DocumentFormat.Ddf;

                        if (tempStream.Name == "QuaveRenLayout")
                            return DocumentFormat.Rdf;

                        throw new InvalidOperationException("unknown report format");
                }
            }

            throw new InvalidOperationException("unknown report format");
        }

        /// <summary>
        /// A stored token takes priority over the user name and password when connecting.
        /// </summary>
        private ArsRestClient CreateRestClient(){
            var client = new ArsRestClient();

            if (!String.IsNullOrEmpty(_remoteReport.AuthToken)) {
                client.ConnectToServer(_remoteReport.ReportServerUrl, _remoteReport.AuthToken);
            } else {
                client.ConnectToServer(_remoteReport.ReportServerUrl, _remoteReport.UserName, _remoteReport.Password);
            }

            return client;
        }
    }
}
