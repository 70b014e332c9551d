/*
 * Prints a document with its report model and context; the flags control the dialogs and the
 * printing thread.
 */
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
    public interface IPrintService
    {
        bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread);

        bool CanPrint {get;}
    }
}
