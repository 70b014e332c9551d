/*
 * Adapts an RDL report for printing. The printer and print options come from the RdlReport's
 * document, while the RdlxDocumentModel passed alongside it is exposed as the document model.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    using System.Drawing.Printing;
    using GrapeCity.QuaveRen.Extensibility.Printing;
    using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
    using GrapeCity.Viewer.Common.Model;

    /// <summary>
    /// Printer manager for rdlx
    /// </summary>
    internal class RdlxDocumentModelPrintAdapter : IDocumentPrintAdapter
    {
        readonly RdlReport _report;
        readonly RdlxDocumentModel _rdlxDocumentModel;

        /// <summary>
        /// Create instance of <see cref="RdlxDocumentModelPrintAdapter"/>
        /// </summary>
        /// <param name="rdlxDocumentModel">Document view model for printing</param>
        public RdlxDocumentModelPrintAdapter(RdlxDocumentModel rdlxDocumentModel, RdlReport report)
        {
            _rdlxDocumentModel = rdlxDocumentModel;
            _report = report;
        }

        /// <summary>
        /// Evaluated on every access through the report, so the adapter holds no printer or options
        /// state of its own.
        /// </summary>
        public Printer Printer => _report.Document.Printer;

        public PrintOptions PrintOptions => _report.Document.PrintOptions;

        public DocumentModel DocumentModel => _rdlxDocumentModel;
    }
}
