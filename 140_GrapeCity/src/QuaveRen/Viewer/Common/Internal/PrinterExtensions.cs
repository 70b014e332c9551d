/*
 * Builds a configured Windows printer for a section or page document, converting the document's
 * printer, page and paper settings into System.Drawing.Printing types. Each WinPrinter overload
 * gets a printer from CreateWinPrinter and passes it to WinPrinterImpl. CreateWinPrinter reuses
 * the printer the document already supplies, or builds one wired to the document's print event
 * delegates, which it reads by reflection. WinPrinterImpl then copies the name, orientation,
 * document name, paper and settings onto it, and the printer-settings CopyTo hands its page
 * settings to the page-settings CopyTo.
 */
using System;
using System.Drawing.Printing;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Win.Printing;
using GrapeCity.QuaveRen.Printing;
using PaperSize = System.Drawing.Printing.PaperSize;
using Margins = System.Drawing.Printing.Margins;
using PaperSource = System.Drawing.Printing.PaperSource;
using PageSettings = System.Drawing.Printing.PageSettings;
using PrinterSettings = System.Drawing.Printing.PrinterSettings;
using Printer = GrapeCity.QuaveRen.Win.Printing.Printer;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal static class PrinterExtensions
	{
		/// <summary>
		/// RawKind is copied because the three-argument constructor sets only the name and size.
		/// </summary>
		private static PaperSize ToGdi(this Printing.PaperSize paperSize)
		{
			return new PaperSize(paperSize.PaperName, paperSize.Width, paperSize.Height)
			{
				RawKind = paperSize.RawKind
			};
		}

		private static Margins ToGdi(this Printing.Margins margins)
		{
			return new Margins(margins.Left, margins.Right, margins.Top, margins.Bottom);
		}

		/// <summary>
		/// Only SectionDocument and PageDocument map to a type whose private fields are read; any
		/// other object yields null.
		/// </summary>
		private static Type GetDocumentType(object document)
		{
			switch (document)
			{
				case SectionDocument _:
					return typeof(SectionDocument);
				case PageDocument _:
					return typeof(PageDocument);
				default:
					return null;
			}
		}

		/// <summary>
		/// Reads the private instance field behind the named event. For a field-like event this
		/// holds the subscribed delegate, or null when nothing is subscribed, and a missing field
		/// also yields null.
		/// </summary>
		private static object GetPrintEventHandle(object document, string eventName)
		{
			return GetDocumentType(document)
				.GetField(eventName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				?.GetValue(document);
		}

		private static Printer CreateWinPrinter(this SectionDocument sectionDocument)
		{
			// A printer the document already supplies is reused as is, and no event handlers are
			// wired to it.
			var winPrinter = sectionDocument.Printer.GetWinPrinter() as Printer;
			if (winPrinter != null)
				return winPrinter;
			var printProgressEventHandler = GetPrintEventHandle(sectionDocument, "PrintProgress") as PrintProgressEventHandler;
			var printAbortedEventHandler = GetPrintEventHandle(sectionDocument, "PrintAborted") as PrintAbortedEventHandler;
			var printingThreadErrorEventHandler = GetPrintEventHandle(sectionDocument, "PrintingThreadErrorEvent") as PrintingThreadErrorEventHandler;
			// Raises the thread-error event with the document as sender, wrapping the exception in
			// PrintingThreadErrorEventArgs. With no subscriber it does nothing.
			var errorHandler = new Action<Exception>(ex => printingThreadErrorEventHandler?.Invoke(sectionDocument, new PrintingThreadErrorEventArgs(ex)));

			// The controller is passed as a factory. Section documents get the controller with a
			// status dialog, while page documents get the plain one.
			return new Printer(() => new ActiveReportPrintControllerWithStatusDialog(), printProgressEventHandler, printAbortedEventHandler, errorHandler);
		}

		private static Printer CreateWinPrinter(this PageDocument pageDocument)
		{
			var winPrinter = pageDocument.Printer.GetWinPrinter() as Printer;
			if (winPrinter != null)
				return winPrinter;
			var printProgressEventHandler = GetPrintEventHandle(pageDocument, "PrintProgress") as PrintProgressEventHandler;
			var printAbortedEventHandler = GetPrintEventHandle(pageDocument, "PrintAborted") as PrintAbortedEventHandler;
			var printingThreadErrorEventHandler = GetPrintEventHandle(pageDocument, "PrintingThreadErrorEvent") as PrintingThreadErrorEventHandler;
			var errorHandler = new Action<Exception>(ex => printingThreadErrorEventHandler?.Invoke(pageDocument, new PrintingThreadErrorEventArgs(ex)));

			return new Printer(() => new ActiveReportPrintController(), printProgressEventHandler, printAbortedEventHandler, errorHandler);
		}

		internal static Printer WinPrinter(this SectionDocument sectionDocument)
		{
			return WinPrinterImpl(sectionDocument.CreateWinPrinter(), sectionDocument.Printer);
		}

		internal static Printer WinPrinter(this PageDocument pageDocument)
		{
			return WinPrinterImpl(pageDocument.CreateWinPrinter(), pageDocument.Printer);
		}

		/// <summary>
		/// Runs even on a reused printer, so each call overwrites its name, orientation and
		/// settings.
		/// </summary>
		private static Printer WinPrinterImpl(Printer winPrinter, Printing.Printer printer)
		{
			winPrinter.PrinterName = printer.PrinterName;
			winPrinter.Landscape = printer.Landscape;
			((PrintDocument)winPrinter).DocumentName = printer.DocumentName;

			// Paper size is set from the printer only for virtual printers. For other printers,
			// only the settings copied below can change it.
			if (printer.IsVirtual)
				winPrinter.PaperSize = printer.PaperSize.ToGdi();

			// Page settings are copied only while the printer settings are valid, but the
			// printer-settings copy below runs either way.
			if (printer.PrinterSettings.IsValid)
			{
				var pageSettings = printer.DefaultPageSettings;
				if (pageSettings != null)
					pageSettings.CopyTo(((PrintDocument)winPrinter).DefaultPageSettings);
			}

			printer.PrinterSettings.CopyTo(winPrinter.PrinterSettings);
			return winPrinter;
		}

		private static void CopyTo(this IPrinterSettings source, PrinterSettings nativeSettings)
		{
			// When Equals reports the native object as equal, nothing is copied.
			if (source.Equals(nativeSettings)) return;
			nativeSettings.Collate = source.Collate;
			nativeSettings.Copies = source.Copies;
			nativeSettings.Duplex = source.Duplex;
			nativeSettings.MaximumPage = source.MaximumPage;
			nativeSettings.MinimumPage = source.MinimumPage;
			nativeSettings.PrintRange = source.PrintRange;
			nativeSettings.FromPage = source.FromPage;
			nativeSettings.ToPage = source.ToPage;
			nativeSettings.PrintToFile = source.PrintToFile;
			nativeSettings.PrinterName = source.PrinterName;
			// A null or empty file name leaves the native PrintFileName as it was.
			if (!string.IsNullOrEmpty(source.PrintFileName))
				nativeSettings.PrintFileName = source.PrintFileName;
			var pageSettings = source.DefaultPageSettings;
			if (pageSettings == null) return;
			pageSettings.CopyTo(nativeSettings.DefaultPageSettings);
		}

		private static void CopyTo(this IPageSettings source, PageSettings nativeSettings)
		{
			if (source.Equals(nativeSettings)) return;
			nativeSettings.Color = source.Color;
			nativeSettings.Landscape = source.Landscape;
			// A null margin or paper size is assigned as null, unlike a null paper source, which
			// leaves the native value in place.
			nativeSettings.Margins = source.Margins?.ToGdi();
			nativeSettings.PaperSize = source.PaperSize?.ToGdi();
			if (source.PaperSource != null)
				nativeSettings.PaperSource = new PaperSource() { RawKind = source.PaperSource.RawKind, SourceName = source.PaperSource.SourceName, };
		}
	}
}
