/*
 * Adapts an RDF document model for printing. The printer is created once from its document at
 * construction, while PrintOptions is read through the model on each access.
 */
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Win.Printing;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal class RdfPrintContext : IDocumentPrintAdapter
	{
		private readonly RdfDocumentModel _rdfDocumentModel;

		public RdfPrintContext(RdfDocumentModel rdfDocumentModel)
		{
			_rdfDocumentModel = rdfDocumentModel;
			Printer = PrinterExtensions.WinPrinter(_rdfDocumentModel.Document);
		}

		/// <summary>
		/// The print document.
		/// </summary>
		public Printer Printer { get; }

		/// <summary>
		/// The page setup.
		/// </summary>
		public PrintOptions PrintOptions => _rdfDocumentModel.Document.PrintOptions;

		public DocumentModel DocumentModel => _rdfDocumentModel;
	}
}
