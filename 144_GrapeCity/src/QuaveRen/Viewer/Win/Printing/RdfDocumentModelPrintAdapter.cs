namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    using System.Drawing.Printing;
    using GrapeCity.QuaveRen.Extensibility.Printing;
    using GrapeCity.QuaveRen.Viewer.Win.Rdf;
    using DocumentModel = GrapeCity.Viewer.Common.Model.DocumentModel;

    /// <summary>
    /// Printer manager for rdf reports
    /// </summary>
    internal class RdfDocumentModelPrintAdapter: IDocumentPrintAdapter
    {
        /// <summary>
        /// Printer and options are read from the document on each access, so they reflect its
        /// current state.
        /// </summary>
        readonly RdfDocumentModel _rdfDocumentModel;

        /// <summary>
        /// Create instance of <see cref="RdfDocumentModelPrintAdapter"/>
        /// </summary>
        /// <param name="rdfDocumentModel">Rdf document view model for printing</param>
        public RdfDocumentModelPrintAdapter(RdfDocumentModel rdfDocumentModel)
        {
            _rdfDocumentModel = rdfDocumentModel;
        }

        /// <summary>
        /// Printer comes from the underlying report document, not from the view model.
        /// </summary>
        public Printer Printer => _rdfDocumentModel.Document.Printer;

        public PrintOptions PrintOptions => _rdfDocumentModel.Document.PrintOptions;

        /// <summary>
        /// The rdf model serves both as the source of printer settings and as the document model.
        /// </summary>
        public DocumentModel DocumentModel => _rdfDocumentModel;
    }
}
