/*
 * Adapts a report for printing by handing the print pipeline the printer and print options of the
 * ArsPageDocumentReport's page document. The separately supplied RdlxDocumentModel is what it
 * exposes as the document model.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    using System.Drawing.Printing;
    using GrapeCity.QuaveRen.Extensibility.Printing;
    using GrapeCity.QuaveRen.Viewer.Win.Ars.Page;
    using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
    using GrapeCity.Viewer.Common.Model;

    /// <summary>
    /// Printer manager for <see cref="DocumentModel"/>
    /// </summary>
    internal class ArsDocumentModelPrintAdapter : IDocumentPrintAdapter
    {
        readonly ArsPageDocumentReport _report;
        readonly RdlxDocumentModel _rdlxDocumentModel;

        /// <summary>
        /// Create instance of <see cref="ArsDocumentModelPrintAdapter"/>
        /// </summary>
        /// <param name="rdlxDocumentModel">Document view model for printing</param>
        public ArsDocumentModelPrintAdapter(RdlxDocumentModel rdlxDocumentModel, ArsPageDocumentReport report)
        {
            _rdlxDocumentModel = rdlxDocumentModel;
            _report = report;
        }

        /// <summary>
        /// Each access reads through the report, so the printer and options follow whatever page
        /// document the report holds at that moment rather than a value captured at construction.
        /// </summary>
        public Printer Printer => _report.PageDocument.Printer;

        public PrintOptions PrintOptions => _report.PageDocument.PrintOptions;

        public DocumentModel DocumentModel => _rdlxDocumentModel;
    }
}
