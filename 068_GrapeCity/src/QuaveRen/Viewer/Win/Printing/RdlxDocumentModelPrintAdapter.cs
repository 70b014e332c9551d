/*
 * Exposes an RDLX document model to printing code. The printer and print options come from the
 * separately supplied report's Document, while the model is returned as the DocumentModel. The two
 * constructor arguments are stored independently, and each property reads through them on every
 * access.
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

        public Printer Printer
        {
            get { return _report.Document.Printer; }
        }

        public PrintOptions PrintOptions
        {
            get { return _report.Document.PrintOptions; }
        }

        public DocumentModel DocumentModel
        {
            get { return _rdlxDocumentModel; }
        }
    }
}
