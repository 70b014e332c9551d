/*
 * Print service whose two Print methods hand every argument straight to PrintHelpers and return
 * its result.
 */
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public class PrintService : IPrintService
	{
		#region Public Methods

		public bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
		{
			return PrintHelpers.Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread);
		}

		public bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, PrintingSettings settings)
		{
			return PrintHelpers.Print(documentModel, reportModel, context, settings);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// True only when at least one printer is installed on this machine.
		/// </summary>
		public bool CanPrint => PrinterSettings.InstalledPrinters.Count > 0;

		#endregion
	}
}
