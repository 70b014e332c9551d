/*
 * Exposes printing to the viewer by forwarding both Print overloads unchanged to the static
 * methods of PrintImpl and returning their results. CanPrint always reports true.
 */
using ReportDocument = GrapeCity.Viewer.Common.Model.DocumentModel;
using ReportModel = GrapeCity.Viewer.Common.Model.ReportModelBase;
using WinPrinting = GrapeCity.QuaveRen.Viewer.Win.Printing.PrintImpl;
using IPrintService = GrapeCity.Viewer.Common.IPrintService;

namespace GrapeCity.QuaveRen.Viewer.Win
{
  internal class WindowsPrintService : IPrintService
  {
    public WindowsPrintService()
    {
    }
    /// <summary>
    /// The dialog, progress and threading flags pass through as given, and the success flag comes
    /// from PrintImpl.
    /// </summary>
    public bool Print(ReportDocument documentModel, ReportModel reportModel, Common.IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
    {
      return WinPrinting.Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread);
    }

    /// <summary>
    /// This overload passes explicit PrintingSettings instead of the three flags.
    /// </summary>
    public bool Print(ReportDocument documentModel, ReportModel reportModel, Common.IApplicationContext context, Common.PrintingSettings settings)
    {
      return WinPrinting.Print(documentModel, reportModel, context, settings);
    }

    public bool CanPrint
    {
      // Fixed true, so printing is never reported as unavailable, whatever printers exist.
      get { return true; }
    }
  }
}
