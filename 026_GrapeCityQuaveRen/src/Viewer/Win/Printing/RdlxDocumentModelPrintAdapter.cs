/*
 * Lets printing use an RdlxDocumentModel, but Printer and PrintOptions come from the separate
 * RdlReport's Document rather than from the model. Both objects are stored at construction and
 * read on every access.
 */
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.Viewer.Common.Model;

using PrintOptions = GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions;
using Printer = GrapeCity.QuaveRen.Extensibility.Printing.Printer;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    internal class RdlxDocumentModelPrintAdapter : IDocumentPrintAdapter
    {
        private readonly RdlxDocumentModel _rdlxDocumentModel;
        /// <summary>
        /// Source of Printer and PrintOptions; the constructor does not check it against the model.
        /// </summary>
        private readonly RdlReport _report;

        public RdlxDocumentModelPrintAdapter(RdlxDocumentModel rdlxDocumentModel, RdlReport report)
        {
            _rdlxDocumentModel = rdlxDocumentModel;
            _report = report;
        }

        public Printer Printer
        {
            get
            {
                return _report.Document.Printer;
            }
        }

        public PrintOptions PrintOptions
        {
            get
            {
                return _report.Document.PrintOptions;
            }
        }

        /// <summary>
        /// Only the document model comes from the first constructor argument.
        /// </summary>
        public DocumentModel DocumentModel => _rdlxDocumentModel;
    }
}
