using GrapeCity.QuaveRen.Win.Printing;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Describes a single print request: the printer, its options and the document to print.
	/// </summary>
	interface IPrintJob
	{
		/// <summary>
		/// Gets the printer to print to.
		/// </summary>
		Printer Printer { get; }
		/// <summary>
		/// Gets the options that control how pages are laid out on paper.
		/// </summary>
		GrapeCity.QuaveRen.Printing.PrintOptions PrintOptions { get; }
		/// <summary>
		/// Gets the document being printed.
		/// </summary>
		DocumentModel DocumentModel { get; }
	}
}

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Flags that control options from print and print preview
	/// </summary>
	[System.Flags]
	public enum PrintingSettings
	{
		/// <summary>
		/// Nothing is selected
		/// </summary>
		None = 0,
		/// <summary>
		/// Print dialog is visible
		/// </summary>
		ShowPrintDialog = 0x0001,
		/// <summary>
		/// Print progress dialog is visible
		/// </summary>
		ShowPrintProgressDialog = 0x0002,
		/// <summary>
		/// Enbaling separate thread for printing
		/// </summary>
		UsePrintingThread = 0x0004,
		/// <summary>
		/// Use standard dialog for print
		/// </summary>
		UseStandardDialog = 0x0008,
		/// <summary>
		/// Use XpStyle of dialog form
		/// </summary>
		UseXpStyleDialog = 0x0010
	}

	/// <summary>
	/// Service that provides printing functionality.
	/// </summary>
	public interface IPrintService
	{
		/// <summary>
		/// Returns true if printing service can print a document (if printer is accessible f.e).
		/// </summary>
		bool CanPrint { get; }
		/// <summary>
		/// Prints a document.
		/// </summary>
		/// <param name="documentModel">Document to print<</param>
		/// <param name="reportModel">The report (can be null)</param>
		/// <param name="context">Application context</param>
		/// <param name="showPrintDialog">True to show the print dialog</param>
		/// <param name="showPrintProgressDialog">True to show the print progress dialog</param>
		/// <param name="usePrintingThread">True to print in a different thread (otherwise will print in UI thread)</param>
		/// <returns>True if print was done, otherwise returns false (can be if print dialog was cancelled)</returns>
		bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread);
		/// <summary>
		/// Prints a document.
		/// </summary>
		/// <param name="documentModel">Document to print<</param>
		/// <param name="reportModel">The report (can be null)</param>
		/// <param name="context">Application context</param>
		/// <param name="settings">Print settings</param>
		/// <returns>True if print was done, otherwise returns false (can be if print dialog was cancelled here or inside after print dialog via settings)</returns>
		bool Print(DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, PrintingSettings settings);
	}

	/// <summary>
	/// Interface of copy selection service.
	/// </summary>
	public interface ICopySelectionService
	{
		/// <summary>
		/// Copies selected text to the clipboard
		/// </summary>
		/// <param name="selection">Document Selection</param>
		void CopySelection(Model.DocumentSelection selection);

		/// <summary>
		/// Copies some text to the clipboard
		/// </summary>
		/// <param name="text">copied text</param>
		void CopyToClipBoard(string text);
	}
}
