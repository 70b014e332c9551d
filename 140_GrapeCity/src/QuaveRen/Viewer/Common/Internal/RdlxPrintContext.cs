/*
 * Adapts an interactive report document for printing, holding a printer and print options fixed at
 * construction. They come either from a report's document or directly from the caller.
 */
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Win.Printing;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Represents the RdlxPrintContext.
	/// </summary>
	internal class RdlxPrintContext : IDocumentPrintAdapter
	{
		private readonly InteractiveReportDocument _rdlxDocumentModel;

		private readonly Printer _printer;
		private readonly PrintOptions _printOptions;

		public RdlxPrintContext(InteractiveReportDocument rdlxDocumentModel, RdlReport rdlReport)
		{
			_rdlxDocumentModel = rdlxDocumentModel;
			// Printer and options come from rdlReport's document, not from rdlxDocumentModel.
			_printer = PrinterExtensions.WinPrinter(rdlReport.Document);
			_printOptions = rdlReport.Document.PrintOptions;
		}

		/// <summary>
		/// For callers that already hold a printer and options; the arguments are stored as given,
		/// without checks.
		/// </summary>
		public RdlxPrintContext(InteractiveReportDocument rdlxDocumentModel, Printer printer, PrintOptions printOptions)
		{
			_rdlxDocumentModel = rdlxDocumentModel;
			_printer = printer;
			_printOptions = printOptions;
		}
		/// <summary>
		/// The printer device.
		/// </summary>
		public Printer Printer => _printer;

		/// <summary>
		/// The page setup.
		/// </summary>
		public PrintOptions PrintOptions => _printOptions;

		public DocumentModel DocumentModel => _rdlxDocumentModel;
	}
}
