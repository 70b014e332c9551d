/*
 * Prints a document and report model within an application context. Options come either as three
 * booleans or as a PrintingSettings flag set, and CanPrint reports whether printing is available.
 */
using System;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Each setting occupies its own bit, so ShowPrintDialog|UsePrintingThread equals 5 and None is
    /// 0.
    /// </summary>
    [Flags]
    public enum PrintingSettings
    {
        None = 0,
        ShowPrintDialog = 1,
        ShowPrintProgressDialog = 2,
        UsePrintingThread = 4,
        UseStandardDialog = 8,
        UseXpStyleDialog = 16
    }

	public interface IPrintService
	{
		bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread);


        bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, PrintingSettings settings);

		bool CanPrint { get; }
	}
}
