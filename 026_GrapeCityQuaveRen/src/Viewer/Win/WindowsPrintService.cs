/*
 * Forwards both Print overloads unchanged to PrintImpl.Print and returns its result, one taking
 * dialog and threading flags and one taking a PrintingSettings object.
 */
namespace GrapeCity.QuaveRen.Viewer.Win
{
    using GrapeCity.Viewer.Common;
    using GrapeCity.Viewer.Common.Model;
    using Printing;

    internal class WindowsPrintService : IPrintService
    {
        public bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
        {
            return PrintImpl.Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread);
        }

        public bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, PrintingSettings settings)
        {
            return PrintImpl.Print(documentModel, reportModel, context, settings);
        }

        /// <summary>
        /// Reports printing as available in every case, without checking for installed printers.
        /// </summary>
        public bool CanPrint => true;
    }
}
