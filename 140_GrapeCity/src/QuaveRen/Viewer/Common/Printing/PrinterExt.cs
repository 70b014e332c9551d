/*
 * Builds a configured Windows printer for a section or page document. A WinPrinter call gets a
 * Win.Printing.Printer from CreateWinPrinter. That is either the one the document's printer
 * already holds, or a new one wired to the document's non-public print event delegates, read
 * through reflection. WinPrinterImpl then pushes name, orientation, document name, paper size and
 * settings onto it. Settings are copied by matching property names between the two settings types,
 * with each value passed through a converter first.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using IPageSettings = GrapeCity.QuaveRen.Printing.IPageSettings;
using IPrinterSettings = GrapeCity.QuaveRen.Printing.IPrinterSettings;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Win.Printing;

namespace GrapeCity.QuaveRen.Viewer.Common.Printing
{
    internal static partial class PrinterExt
    {
        /// <summary>
        /// Carries RawKind across as well, so the GDI+ paper size keeps the same kind code and not
        /// only its name and dimensions.
        /// </summary>
        private static System.Drawing.Printing.PaperSize ToGdi(this GrapeCity.QuaveRen.Printing.PaperSize paperSize)
        {
            return new System.Drawing.Printing.PaperSize(paperSize.PaperName, paperSize.Width, paperSize.Height) {RawKind = paperSize.RawKind};
        }

        private static System.Drawing.Printing.Margins ToGdi(this GrapeCity.QuaveRen.Printing.Margins margins)
        {
            return new System.Drawing.Printing.Margins(margins.Left, margins.Right, margins.Top, margins.Bottom);
        }


        /// <summary>
        /// Returns the declared document type rather than the runtime type, so field lookups run on
        /// SectionDocument or PageDocument itself even when a subclass is passed. Any other object
        /// yields null.
        /// </summary>
        private static Type GetDocumentType(Object document)
        {
            if (document is GrapeCity.QuaveRen.Document.SectionDocument)
            {
                return typeof(GrapeCity.QuaveRen.Document.SectionDocument);
            }

            if (document is GrapeCity.QuaveRen.Document.PageDocument)
            {
                return typeof(GrapeCity.QuaveRen.Document.PageDocument);
            }

            return null;
        }

        /// <summary>
        /// Reads a non-public instance field by name from the document; for a field-backed event
        /// this is its current delegate. Yields null when no such field exists or it is unset.
        /// </summary>
        private static object GetPrintEventHandle(object document, string eventName)
        {
            return GetDocumentType(document).GetField(eventName,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?
                .GetValue(document);
        }

        /// <summary>
        /// Reuses the printer the document's printer already holds, if any. Otherwise it builds one
        /// whose progress, abort and error callbacks are the document's event delegates as they are
        /// at this moment, so handlers subscribed later are not seen. Section documents get the
        /// controller that shows a status dialog.
        /// </summary>
        private static Win.Printing.Printer CreateWinPrinter(this GrapeCity.QuaveRen.Document.SectionDocument sectionDocument)
        {
            var originalWinPrinter = sectionDocument.Printer.GetWinPrinter() as Win.Printing.Printer;
            if (originalWinPrinter != null)
            {
                return originalWinPrinter;
            }

            var printProgressHandler = GetPrintEventHandle(sectionDocument, "PrintProgress") as PrintProgressEventHandler;
            var printAborted = GetPrintEventHandle(sectionDocument, "PrintAborted") as PrintAbortedEventHandler;
            var printingError = GetPrintEventHandle(sectionDocument, "PrintingThreadErrorEvent") as PrintingThreadErrorEventHandler;
            // Raises the document's error event with the document as sender; with no subscriber
            // the exception goes nowhere.
            void ExceptionHandler(Exception e) => printingError?.Invoke(sectionDocument, new PrintingThreadErrorEventArgs(e));
            return new Win.Printing.Printer(() => new ActiveReportPrintControllerWithStatusDialog(),
                printProgressHandler, printAborted, ExceptionHandler);
        }

        /// <summary>
        /// Same as the section overload, but with the controller that has no status dialog.
        /// </summary>
        private static Win.Printing.Printer CreateWinPrinter(this GrapeCity.QuaveRen.Document.PageDocument pageDocument)
        {
            var originalWinPrinter = pageDocument.Printer.GetWinPrinter() as Win.Printing.Printer;
            if (originalWinPrinter != null)
            {
                return originalWinPrinter;
            }

            var printProgressHandler = GetPrintEventHandle(pageDocument, "PrintProgress") as PrintProgressEventHandler;
            var printAborted = GetPrintEventHandle(pageDocument, "PrintAborted") as PrintAbortedEventHandler;
            var printingError = GetPrintEventHandle(pageDocument, "PrintingThreadErrorEvent") as PrintingThreadErrorEventHandler;
            void ExceptionHandler(Exception e) => printingError?.Invoke(pageDocument, new PrintingThreadErrorEventArgs(e));
            return new Win.Printing.Printer(() => new ActiveReportPrintController(),
                printProgressHandler, printAborted, ExceptionHandler);
        }

        internal static Win.Printing.Printer WinPrinter(this GrapeCity.QuaveRen.Document.SectionDocument sectionDocument)
        {
            return WinPrinterImpl(CreateWinPrinter(sectionDocument), sectionDocument.Printer);
        }

        internal static Win.Printing.Printer WinPrinter(this GrapeCity.QuaveRen.Document.PageDocument pageDocument)
        {
            return WinPrinterImpl(CreateWinPrinter(pageDocument), pageDocument.Printer);
        }

        /// <summary>
        /// Mutates and returns the same winPrinter. Paper size is set directly only for a virtual
        /// printer. Default page settings are copied only when the printer settings are valid and
        /// the page settings exist, and printer settings are copied in every case, last.
        /// </summary>
        private static Win.Printing.Printer WinPrinterImpl(Win.Printing.Printer winPrinter, GrapeCity.QuaveRen.Printing.Printer printer)
        {
            winPrinter.PrinterName = printer.PrinterName;
            winPrinter.Landscape = printer.Landscape;
            winPrinter.DocumentName = printer.DocumentName;
            if (printer.IsVirtual)
            {
                winPrinter.PaperSize = printer.PaperSize.ToGdi();
            }

            if (printer.PrinterSettings.IsValid)
            {
                var defaultPageSettings = printer.DefaultPageSettings;
                if (defaultPageSettings != null)
                {
                    CopyPropertiesTo(defaultPageSettings, winPrinter.DefaultPageSettings, ConvertToGdi);
                }
            }

            CopyPropertiesTo(printer.PrinterSettings, winPrinter.PrinterSettings, ConvertToGdi);
            return winPrinter;
        }

        /// <summary>
        /// Works on the compile-time types T and TU. Each readable source property with a
        /// same-named writable destination property is read and converted. It is written only when
        /// the result is non-null and differs from the current destination value. A failure on one
        /// property is swallowed and the loop moves to the next.
        /// </summary>
        private static void CopyPropertiesTo<T, TU>(this T source, TU dest, Func<Object, Object> converter)
        {
            var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            var destProps = typeof(TU).GetProperties().Where(x => x.CanWrite).ToList();

            foreach (var sourceProp in sourceProps)
            {
                if (destProps.All(x => x.Name != sourceProp.Name)) continue;
                var destProp = destProps.First(x => x.Name == sourceProp.Name);

                try
                {
                    var value = destProp.GetValue(dest, null);
                    var val = converter(sourceProp.GetValue(source, null));

                    if (val != null && !val.Equals(value)) destProp.SetValue(dest, val, null);
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
