/*
 * IPrintService for the WPF viewer that passes both Print overloads straight to PrintImpl and
 * returns its result. The dialog, progress and threading choices, or a PrintingSettings object,
 * are all handled there, and CanPrint always reports true.
 */
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    internal class WpfPrintService : IPrintService
    {
        public bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context,
                          bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
        {
            return PrintImpl.Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog,
                                   usePrintingThread);
        }

        public bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, PrintingSettings settings)
        {
            return PrintImpl.Print(documentModel, reportModel, context, settings);
        }

        public bool CanPrint
        {
            get { return true; }
        }
    }
}
