using System;
using System.Collections.Specialized;
using System.Drawing.Printing;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.Viewer.Common;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Common.Printing;
using GrapeCity.QuaveRen.Viewer.Common.Rdf;
using GrapeCity.QuaveRen.Viewer.Common.Rdlx;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen
{
    public static class PrintExtension
    {
        /// <summary>
        /// Prints section document with default parameters in UI mode.
        /// </summary>
        /// <param name="sectionDocument"><see cref="SectionDocument"/> to print.</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this SectionDocument sectionDocument)
        {
            return Print(sectionDocument, true, true);
        }
        /// <summary>
        /// Prints section document with declared interactive/non-interactive printing options.
        /// </summary>
        /// <param name="sectionDocument"><see cref="SectionDocument"/> to print.</param>
        /// <param name="showPrintDialog">Flag indicating whether built-in print dialog should be shown or not.</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this SectionDocument sectionDocument, bool showPrintDialog)
        {
            return Print(sectionDocument, showPrintDialog, true);
        }
        /// <summary>
        /// Prints section document with declared interactive/non-interactive printing options.
        /// </summary>
        /// <param name="sectionDocument"><see cref="SectionDocument"/> to print.</param>
        /// <param name="showPrintDialog">Flag indicating whether built-in print dialog should be shown or not.</param>
        /// <param name="showPrintProgressDialog">Flag indicating whether built-in print progress dialog should be shown or not.</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this SectionDocument sectionDocument, bool showPrintDialog, bool showPrintProgressDialog)
        {
            return Print(sectionDocument, showPrintDialog, showPrintProgressDialog, true);
        }
        /// <summary>
        /// Prints section document with declared interactive/non-interactive printing options.
        /// </summary>
        /// <param name="sectionDocument"><see cref="SectionDocument"/> to print.</param>
        /// <param name="showPrintDialog">Flag indicating whether built-in print dialog should be shown or not.</param>
        /// <param name="showPrintProgressDialog">Flag indicating whether built-in print progress dialog should be shown or not.</param>
        /// <param name="usePrintingThread">Flag indicating whether a separate thread should be used to send the document to the printer.</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this SectionDocument sectionDocument, bool showPrintDialog, bool showPrintProgressDialog,
                                 bool usePrintingThread)
        {
            return Print(sectionDocument, showPrintDialog, showPrintProgressDialog, usePrintingThread, false, false);
        }
        /// <summary>
        /// Prints SectionDocument
        /// </summary>
        /// <param name="sectionDocument">SectionDocument to print</param>
        /// <param name="settings">Printing settings</param>
        /// <returns>true if document printed sucessfully, false otherwise</returns>
        public static bool Print(this SectionDocument sectionDocument, PrintingSettings settings)
        {
            bool showPrintDialog = (settings & PrintingSettings.ShowPrintDialog) != 0;
            bool showPrintProgressDialog = (settings & PrintingSettings.ShowPrintProgressDialog) != 0;
            bool usePrintingThread = (settings & PrintingSettings.UsePrintingThread) != 0;
            bool useStandardDialog = (settings & PrintingSettings.UseStandardDialog) != 0;
            bool useXpStyleDialog = (settings & PrintingSettings.UseXpStyleDialog) != 0;
            return Print(sectionDocument, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog);
        }
        
        private static bool Print(this SectionDocument sectionDocument, bool showPrintDialog, bool showPrintProgressDialog,
            bool usePrintingThread, bool useStandardDialog, bool useXpStyleDialog)
        {
            // The section document is wrapped as a document model, and page setup is derived from
            // the report before printing.
            var rdf = new RdfDocumentModel(sectionDocument);
            var printAdapter = new RdfDocumentModelPrintAdapter(rdf);
            IApplicationContext context = CreatePrintContext();
            var setupPage = PrintImpl.SetupPage(printAdapter, PrintImpl.CreateReport(sectionDocument, context), context);
            return PrintImpl.Print(printAdapter, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog, setupPage);
        }

        /// <summary>
        /// Prints PageDocument with declared interactive/non-interactive printing options.
        /// </summary>
        /// <param name="pageDocument"><see cref="PageDocument"/> to print.</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this PageDocument pageDocument)
        {
            return Print(pageDocument, true, true);
        }
        /// <summary>
        /// Prints PageDocument with declared interactive/non-interactive printing options.
        /// </summary>
        /// <param name="pageDocument"><see cref="PageDocument"/> to print.</param>
        /// <param name="showPrintDialog">Flag indicating whether built-in print dialog should be shown or not.</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this PageDocument pageDocument, bool showPrintDialog)
        {
            return Print(pageDocument, showPrintDialog, true);
        }
        /// <summary>
        /// Prints PageDocument with declared interactive/non-interactive printing options.
        /// </summary>
        /// <param name="pageDocument"><see cref="PageDocument"/> to print.</param>
        /// <param name="showPrintDialog">Flag indicating whether built-in print dialog should be shown or not.</param>
        /// <param name="showPrintProgressDialog">Flag indicating whether built-in print progress dialog should be shown or not.</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this PageDocument pageDocument, bool showPrintDialog, bool showPrintProgressDialog)
        {
            return Print(pageDocument, showPrintDialog, showPrintProgressDialog, true);
        }
        /// <summary>
        /// Prints PageDocument with declared interactive/non-interactive printing options.
        /// </summary>
        /// <param name="pageDocument"><see cref="PageDocument"/> to print.</param>
        /// <param name="showPrintDialog">Flag indicating whether built-in print dialog should be shown or not.</param>
        /// <param name="showPrintProgressDialog">Flag indicating whether built-in print progress dialog should be shown or not.</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this PageDocument pageDocument, bool showPrintDialog, bool showPrintProgressDialog,
                                 bool usePrintingThread)
        {
            // The document's own Printer and PrintOptions are passed here; null values fall back
            // to defaults further down.
            return Print(pageDocument, showPrintDialog, showPrintProgressDialog, usePrintingThread, false, false,
                pageDocument.Printer, pageDocument.PrintOptions);
        }
        /// <summary>
        /// Prints PageDocument with declared printing settings.
        /// </summary>
        /// <param name="pageDocument"><see cref="PageDocument"/> to print.</param>
        /// <param name="printingSettings"><see cref="PrintingSettings"/> to print.</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this PageDocument pageDocument, PrintingSettings printingSettings)
        {
            var showPrintDialog = (printingSettings & PrintingSettings.ShowPrintDialog) != 0;
            var showPrintProgressDialog = (printingSettings & PrintingSettings.ShowPrintProgressDialog) != 0;
            var usePrintingThread = (printingSettings & PrintingSettings.UsePrintingThread) != 0;
            var useStandardDialog = (printingSettings & PrintingSettings.UseStandardDialog) != 0;
            var useXpStyleDialog = (printingSettings & PrintingSettings.UseXpStyleDialog) != 0;
            return Print(pageDocument, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog,
                         useXpStyleDialog,
                         pageDocument.Printer, pageDocument.PrintOptions);
        }

        /// <summary>
        /// Prints PageDocument with predefined printer settings.
        /// </summary>
        /// <param name="pageDocument"><see cref="PageDocument"/> to print.</param>
        /// <param name="printerSettings">Initial printer settings (can be cretaed with <see cref="PrinterSettings(GrapeCity.QuaveRen.PageReportModel.Report,string)"/> or <see cref="PrinterSettings(Printer,PrintOptions)" />).</param>
        /// <returns><b>True</b> if document was printed successfully, false otherwise.</returns>
        public static bool Print(this PageDocument pageDocument, PrinterSettings printerSettings)
        {
            if (printerSettings == null)
                throw new ArgumentNullException(nameof(printerSettings));
            return Print(pageDocument, printerSettings.ShowPrintDialog, printerSettings.ShowPrintProgressDialog,
                printerSettings.UsePrintingThread, printerSettings.UseStandardDialog, printerSettings.UseXpDialog,
                printerSettings.Printer, printerSettings.PrintOptions);
        }

        /// <summary>
        /// Renders the page document to EMF pages for paper, then prints through the adapter.
        /// Rendering must finish first so PageCount and MaxPageSize are known.
        /// </summary>
        internal static bool Print(this PageDocument pageDocument, bool showPrintDialog, bool showPrintProgressDialog,
            bool usePrintingThread, bool useStandardDialog, bool useXpDialog, Printer printer = null, PrintOptions printOptions = null)
        {
            var graphicsRenderingExtension = new GraphicsRenderingExtension();

            var report = new RdlReport(pageDocument, false);

            var rdlxDocumentModel = new RdlxDocumentModel(pageDocument, graphicsRenderingExtension, null);
            var renderingSettings = new NameValueCollection
                                        {
                                            {"Target", "Paper"},
                                            {"ImageType", "EMF"},
                                            {"ObtainLayoutOnly", "true"},
                                            {"Interactivity", "true"},
                                            {"PrintLayoutMode", "OneLogicalPageOnSinglePhysicalPage"},
                                            {"Pagination", "on"}
                                        };

            // Each ready page raises PageCount to that page's number plus one and grows
            // MaxPageSize to the largest width and height seen so far.
            graphicsRenderingExtension.PageReady += (s, e) =>
                {
                    rdlxDocumentModel.PageCount = e.CurrentPage + 1;
                    var oldSize = rdlxDocumentModel.MaxPageSize;
                    var size = graphicsRenderingExtension.GetPageSize(e.CurrentPage);

                    rdlxDocumentModel.MaxPageSize = new Size(
                        Math.Max(oldSize.Width, size.Width),
                        Math.Max(oldSize.Height, size.Height));
                };
            pageDocument.Render(graphicsRenderingExtension, null, renderingSettings);

            // Without a printer, one sized from the report's page settings is created. The
            // PrinterSettings wrapper built for it is never disposed here.
            var printAdapter = new RdlxDocumentModelPrintAdapter(rdlxDocumentModel, printer ?? new PrinterSettings(pageDocument.PageReport.Report, pageDocument.PageReport.ReportName).Printer, printOptions ?? PrintOptions.CreateDefault());
            
            var setupPage = PrintImpl.SetupPage(printAdapter, report, CreatePrintContext());
            return PrintImpl.Print(printAdapter, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpDialog,
                                    setupPage);
        }
        
        /// <summary>
        /// Each print gets its own application context with a fresh ViewerModel.
        /// </summary>
        internal static IApplicationContext CreatePrintContext() => new WindowsApplicationContext(new ViewerModel(), null);
    }
}
