/*
 * Connects to the ARS server, works out which report to show and whether it is a page or a section
 * document, then builds the matching report model. The public CreateReportModel calls
 * ResolveReportInfo, which gets a client from CreateRestClient on ArsConnection.Current.
 * ResolveReportInfo then fills in the RemoteReport's token, id and parameter flag and stores the
 * document type in a field. The private static overload turns that type into an
 * ArsPageDocumentReport or an RdfDocumentReport. Load only passes the RemoteReport, as changed by
 * an earlier resolve, on to the loadable object.
 */
using System;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.QuaveRen.Internal.ArsClient;
using GrapeCity.QuaveRen.Viewer.Wpf;
using GrapeCity.QuaveRen.Viewer.Win.Ars.Page;
using GrapeCity.QuaveRen.Viewer.Win.Ars.Section;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
	/// <summary>
	/// Class for the loading of the ARS report.
	/// </summary>
	internal class ArsDocumentLoader
	{
		#region Fields

		private readonly RemoteReport _remoteReport;
		/// <summary>
		/// Only ResolveReportInfo sets this; before that it holds the enum default, PageDocument.
		/// </summary>
		private DocumentType _documentType;

		#endregion Fields

		#region Ctors

		/// <summary>
		/// Initializes a new instance of the <see cref="ArsDocumentLoader"/> class.
		/// </summary>
		/// <param name="remoteReport">The object that contains the information about report on the server.</param>
		/// <exception cref="System.ArgumentNullException">Throws when the remoteReport is null.</exception>
		public ArsDocumentLoader(RemoteReport remoteReport)
		{
			if (remoteReport == null)
			{
				throw new ArgumentNullException("remoteReport");
			}

			_remoteReport = remoteReport;
		}

		#endregion Ctors

		#region Methods

		/// <summary>
		/// Each call contacts the server again, and when the report carries inline data it uploads
		/// that data again; any failure while resolving comes out as ArsException.
		/// </summary>
		public ArsDocumentReport CreateReportModel(System.Threading.SynchronizationContext context, IDocumentConsumer consumer, string reportName = null)
		{
			// Must run before the call below, because it sets _documentType.
			ResolveReportInfo(reportName);
			return CreateReportModel(_documentType, context, consumer);
		}

		public void Load(ILoadableFromRemote loadable)
		{
			if (loadable == null) {
				throw new ArgumentNullException("loadable");
			}
			loadable.LoadFromRemote(_remoteReport);
		}

		#endregion Methods

		#region Helpers

		private void ResolveReportInfo(string reportName = null)
		{
			ArsRestClient client = CreateRestClient();
			// Takes the client's token only when the report has none of its own.
			if (string.IsNullOrEmpty(_remoteReport.AuthToken)) {
				_remoteReport.AuthToken = client.AuthToken;
			}
			try
			{
				// Inline data wins first, then a name lookup when there is no id, then the id;
				// with none of these, the code reaches the InvalidOperationException below.
				if (_remoteReport.Data != null)
				{
					// The upload's returned id replaces any existing ReportId. The document type
					// is then read from the uploaded XML, not from the server's Type.
					_remoteReport.ReportId = client.UploadTemporaryDocument<ArsReport>(_remoteReport.Data, reportName);
					var document = client.GetDocument<ArsReport>(_remoteReport.ReportId, _remoteReport.RevisionNumber);
					_remoteReport.IsParametrized = document.IsParametrized;
					_documentType = GetDocumentFormatByData(_remoteReport.Data);
					return;
				}

				// The name is used only when no id is set; a null lookup result becomes
				// ArsReportNotFoundException.
				if (string.IsNullOrEmpty(_remoteReport.ReportId) && (!string.IsNullOrEmpty(_remoteReport.ReportName)))
				{
					var document = client.GetDocumentByName<ArsReport>(_remoteReport.ReportName, _remoteReport.RevisionNumber);
					if (document == null)
					{
						throw new ArsReportNotFoundException();
					}
					_remoteReport.ReportId = document.Id;
					_remoteReport.IsParametrized = document.IsParametrized;
					_documentType = DocumentFormatFromReportType(document.Type.ToString());
					return;
				}

				if (!string.IsNullOrEmpty(_remoteReport.ReportId))
				{
					var document = client.GetDocument<ArsReport>(_remoteReport.ReportId, _remoteReport.RevisionNumber);
					_remoteReport.IsParametrized = document.IsParametrized;
					_documentType =  DocumentFormatFromReportType(document.Type.ToString());
					return;
				}

				throw new InvalidOperationException(CommonViewerResource.ReportHasNoRequiredProperties);
			}
			catch (NotSupportedException ex)
			{
				throw new ArsException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				// Every exception thrown inside the try leaves as ArsException with the original
				// as its inner exception, including the not-found and missing-properties
				// exceptions raised above.
				throw new ArsException(ex.Message, ex);
			}
		}

		private static ArsDocumentReport CreateReportModel(DocumentType documentFormat, System.Threading.SynchronizationContext context, IDocumentConsumer documentConsumer) {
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
		/// The string comes from the server type's ToString. PageReport and SemanticReport map to
		/// page documents, SectionReport and CodeBasedSectionReport map to Rdf, and anything else
		/// throws.
		/// </summary>
		private static DocumentType DocumentFormatFromReportType(string reportType) {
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
		/// Only the first element decides. "Report" gives a page document and "QuaveRenLayout"
		/// a section one. Any other first element, or no element at all, throws.
		/// </summary>
		private static DocumentType GetDocumentFormatByData(byte[] data) {
			using (var stream = new MemoryStream(data)) {
				using (var reader = XmlReader.Create(stream)) {
					// Only Element nodes are tested, so an XML declaration, comments and
					// whitespace are read past. The name check includes any prefix and is
					// case-sensitive. Malformed XML throws XmlException from Read.
					while (reader.Read()) {
						var nodeType = reader.NodeType;
						if (nodeType == XmlNodeType.Element) {
							if (reader.Name == "Report"){
								return DocumentType.PageDocument;
							}
							if (reader.Name == "QuaveRenLayout") {
								return DocumentType.Rdf;
							}
							throw new InvalidOperationException("unknown report format");
						}
					}
				}
			}
			throw new InvalidOperationException("unknown report format");
		}

		/// <summary>
		/// Null equals only null; otherwise one trailing-slash run is ignored, so "a/b/" equals
		/// "a/b". The comparison is ordinal and case-sensitive.
		/// </summary>
		private static bool UrlEquals(string x, string y)
		{
			if (x == null || y == null)
				return (x == y);
			return (x.TrimEnd('/') == y.TrimEnd('/'));
		}

		private ArsRestClient CreateRestClient()
		{
			// Reconnects happen on this connection object before the client is created from it
			// below.
			ArsConnection connection = ArsConnection.Current;

			// Reestablish old connection if possible
			if (!string.IsNullOrEmpty(connection.AuthToken))
			{
				// Reconnects with the report's server and token when either one differs from the
				// live connection; a report without a token uses its user name and password instead.
				if (!string.IsNullOrEmpty(_remoteReport.AuthToken))
				{
					if (!UrlEquals(_remoteReport.ReportServerUrl, connection.ServerUri) || _remoteReport.AuthToken != connection.AuthToken)
					{
						connection.PreauthenticatedConnection(_remoteReport.ReportServerUrl, _remoteReport.AuthToken);
					}
				}
				else if (!UrlEquals(_remoteReport.ReportServerUrl, connection.ServerUri) ||
						(!string.IsNullOrEmpty(_remoteReport.UserName) && _remoteReport.UserName != connection.UserName))
				{
					connection.ConnectWithCredentials(_remoteReport.ReportServerUrl, _remoteReport.UserName, _remoteReport.Password);
				}
			}
			// Connect to ARS with credentials if no active connection exists or request contains new credentials
			else if (string.IsNullOrEmpty(connection.AuthToken) ||
					!UrlEquals(_remoteReport.ReportServerUrl, connection.ServerUri) ||
					_remoteReport.UserName != connection.UserName ||
					_remoteReport.AuthToken != connection.AuthToken)
			{
				if (!string.IsNullOrEmpty(_remoteReport.AuthToken))
				{
					connection.PreauthenticatedConnection(_remoteReport.ReportServerUrl, _remoteReport.AuthToken);
				}
				else
				{
					connection.ConnectWithCredentials(_remoteReport.ReportServerUrl, _remoteReport.UserName, _remoteReport.Password);
				}
			}

			return connection.CreateClient();
		}

		private enum DocumentType {
			PageDocument,
			Rdf,
		}

		#endregion Helpers
	}
}
