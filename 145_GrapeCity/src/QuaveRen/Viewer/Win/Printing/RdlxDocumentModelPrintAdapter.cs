/*
 * Exposes an Rdlx document's printer, print options and model to print code through
 * IDocumentPrintAdapter.
 */
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
	internal class RdlxDocumentModelPrintAdapter : IDocumentPrintAdapter
	{
		private readonly RdlReport _report;
		private readonly RdlxDocumentModel _rdlxDocumentModel;

		public RdlxDocumentModelPrintAdapter(RdlxDocumentModel rdlxDocumentModel, RdlReport report)
		{
			_rdlxDocumentModel = rdlxDocumentModel;
			_report = report;
		}

		/// <summary>
		/// Printer and options come from the report's document on each access, while DocumentModel
		/// returns the separate Rdlx model passed in with it.
		/// </summary>
		public GrapeCity.QuaveRen.Extensibility.Printing.Printer Printer => _report.Document.Printer;
		public PrintOptions PrintOptions => _report.Document.PrintOptions;
		public DocumentModel DocumentModel => _rdlxDocumentModel;
	}
}
