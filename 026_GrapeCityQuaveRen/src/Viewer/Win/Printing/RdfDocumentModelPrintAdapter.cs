/*
 * Lets printing use an RdfDocumentModel: Printer and PrintOptions are read from the wrapped
 * model's Document on every access, and the model itself is returned as the DocumentModel.
 */
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.Viewer.Common.Model;

using PrintOptions = GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions;
using Printer = GrapeCity.QuaveRen.Extensibility.Printing.Printer;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    internal class RdfDocumentModelPrintAdapter : IDocumentPrintAdapter
    {
        private readonly RdfDocumentModel _rdfDocumentModel;

        public RdfDocumentModelPrintAdapter(RdfDocumentModel rdfDocumentModel)
        {
            _rdfDocumentModel = rdfDocumentModel;
        }

        public Printer Printer
        {
            get
            {
                // Read on each access rather than stored, so a printer replaced on the document is
                // picked up.
                return _rdfDocumentModel.Document.Printer;
            }
        }

        public PrintOptions PrintOptions
        {
            get
            {
                return _rdfDocumentModel.Document.PrintOptions;
            }
        }

        /// <summary>
        /// Returns the wrapped model itself.
        /// </summary>
        public DocumentModel DocumentModel => _rdfDocumentModel;
    }
}
