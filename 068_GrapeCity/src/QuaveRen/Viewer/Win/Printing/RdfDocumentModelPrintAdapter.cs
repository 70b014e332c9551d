/*
 * Exposes an RDF document model to printing code. The printer and print options come from the
 * model's Document, and the model itself is returned as the DocumentModel.
 */
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    internal class RdfDocumentModelPrintAdapter : IDocumentPrintAdapter
    {
        /// <summary>
        /// Every property reads through this model on each access; nothing is cached.
        /// </summary>
        private readonly GrapeCity.QuaveRen.Viewer.Win.Rdf.RdfDocumentModel _rdfDocumentModel;

        public RdfDocumentModelPrintAdapter(GrapeCity.QuaveRen.Viewer.Win.Rdf.RdfDocumentModel rdfDocumentModel)
        {
            _rdfDocumentModel = rdfDocumentModel;
        }

        public Printer Printer
        {
            get { return _rdfDocumentModel.Document.Printer; }
        }

        public PrintOptions PrintOptions
        {
            get { return _rdfDocumentModel.Document.PrintOptions; }
        }

        public DocumentModel DocumentModel
        {
            get { return _rdfDocumentModel; }
        }
    }
}
