using GrapeCity.QuaveRen.Viewer.Common.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  /// <summary>
  /// Represent service for print report document.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
  public class PrintService : IPrintService
  {

    /// <summary>
    /// Print or print preview report.
    /// </summary>
    /// <param name="documentModel">Document model.</param>
    /// <param name="reportModel">Report model.</param>
    /// <param name="context">Application context for display message boxes.</param>
    /// <param name="showPrintDialog">Show modal printer settings dialog or print.</param>
    /// <returns>Printing status (true - print command succeeded).</returns>
    public bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context,
                      bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
    {
      // All work goes to PrintImpl. This class only exposes it through IPrintService.
      return PrintImpl.Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog,
                             usePrintingThread);
    }

    /// <summary>
    /// Print or print preview report.
    /// </summary>
    /// <param name="documentModel">Document model.</param>
    /// <param name="reportModel">Report model.</param>
    /// <param name="context">Application context for display message boxes.</param>
    /// <param name="settings">Instance of PrintingSettings struct.</param>
    /// <returns>Printing status (true - print command succeeded).</returns>
    public bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, PrintingSettings settings)
    {
      // The settings overload passes the struct through unchanged.
      return PrintImpl.Print(documentModel, reportModel, context, settings);
    }

    /// <summary>
    /// Printing is always reported as available. Whether a print succeeded is known only from
    /// Print's return value.
    /// </summary>
    public bool CanPrint
    {
      get { return true; }
    }
  }
}
