/*
 * Lets print code reach an Rdf document model's printer, print options and model through the
 * common IDocumentPrintAdapter interface.
 */
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
	internal class RdfDocumentModelPrintAdapter : IDocumentPrintAdapter
	{
		private readonly RdfDocumentModel _rdfDocumentModel;

		public RdfDocumentModelPrintAdapter(RdfDocumentModel rdfDocumentModel)
		{
			_rdfDocumentModel = rdfDocumentModel;
		}

		/// <summary>
		/// Printer and options are read from the wrapped document on each access, not cached.
		/// </summary>
		public GrapeCity.QuaveRen.Extensibility.Printing.Printer Printer => _rdfDocumentModel.Document.Printer;
		public PrintOptions PrintOptions => _rdfDocumentModel.Document.PrintOptions;
		public DocumentModel DocumentModel => _rdfDocumentModel;
	}
}
