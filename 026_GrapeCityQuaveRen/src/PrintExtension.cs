/*
 * Adds Print extension methods for section and page documents. The short overloads fill in
 * defaults and lead into one private six-flag overload per document kind. Section documents are
 * wrapped in a document model and print adapter directly. Page documents are first rendered in
 * layout-only mode to fill in page count, largest page size, layout tree and margins. Both paths
 * build a page-setup callback with PrintImpl.SetupPage and return the result of PrintImpl.Print.
 */
using System;
using System.Collections.Specialized;
using System.Drawing.Printing;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Provides printing methods for report documents.
    /// </summary>
    public static class PrintExtension
    {
        public static bool Print(this SectionDocument sectionDocument)
        {
            // The defaults show both dialogs and use a printing thread; through the four-flag
            // overload, the standard and XP-style dialog flags become false.
            return Print(sectionDocument, true, true, true);
        }

        public static bool Print(this SectionDocument sectionDocument, bool showPrintDialog)
        {
            return Print(sectionDocument, showPrintDialog, true, true);
        }

        public static bool Print(this SectionDocument sectionDocument, bool showPrintDialog, bool showPrintProgressDialog)
        {
            return Print(sectionDocument, showPrintDialog, showPrintProgressDialog, true);
        }

        public static bool Print(this SectionDocument sectionDocument, PrintingSettings settings)
        {
            // Each flag set in the bitwise settings value turns on one option, so a value with no
            // flags set turns all five off.
            var showPrintDialog = (settings & PrintingSettings.ShowPrintDialog) != 0;
            var showPrintProgressDialog = (settings & PrintingSettings.ShowPrintProgressDialog) != 0;
            var usePrintingThread = (settings & PrintingSettings.UsePrintingThread) != 0;
            var useStandardDialog = (settings & PrintingSettings.UseStandardDialog) != 0;
            var useXpStyleDialog = (settings & PrintingSettings.UseXpStyleDialog) != 0;
            return Print(sectionDocument, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog);
        }

        private static bool Print(this SectionDocument sectionDocument, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog, bool useXpStyleDialog)
        {
            var printAdapter = new RdfDocumentModelPrintAdapter(new RdfDocumentModel(sectionDocument));
            // One context is shared by report creation and page setup.
            var context = CreatePrintContext();
            Action<PrinterSettings> setupPage = PrintImpl.SetupPage(printAdapter, PrintImpl.CreateReport(sectionDocument, context), context);
            return PrintImpl.Print(printAdapter, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog, setupPage);
        }

        public static bool Print(this SectionDocument sectionDocument, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
        {
            return Print(sectionDocument, showPrintDialog, showPrintProgressDialog, usePrintingThread, false, false);
        }

        public static bool Print(this PageDocument pageDocument)
        {
            return Print(pageDocument, true, true, true);
        }

        public static bool Print(this PageDocument pageDocument, bool showPrintDialog)
        {
            return Print(pageDocument, showPrintDialog, true, true);
        }

        public static bool Print(this PageDocument pageDocument, bool showPrintDialog, bool showPrintProgressDialog)
        {
            return Print(pageDocument, showPrintDialog, showPrintProgressDialog, true);
        }

        public static bool Print(this PageDocument pageDocument, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
        {
            return Print(pageDocument, showPrintDialog, showPrintProgressDialog, usePrintingThread, false, false);
        }

        public static bool Print(this PageDocument pageDocument, PrintingSettings settings)
        {
            var showPrintDialog = (settings & PrintingSettings.ShowPrintDialog) != 0;
            var showPrintProgressDialog = (settings & PrintingSettings.ShowPrintProgressDialog) != 0;
            var usePrintingThread = (settings & PrintingSettings.UsePrintingThread) != 0;
            var useStandardDialog = (settings & PrintingSettings.UseStandardDialog) != 0;
            var useXpStyleDialog = (settings & PrintingSettings.UseXpStyleDialog) != 0;
            return Print(pageDocument, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog);
        }

        private static bool Print(this PageDocument pageDocument, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog, bool useXpDialog)
        {
            var renderingExtension = new GraphicsRenderingExtension();
            var report = new RdlReport(pageDocument, false);
            var rdlxDocumentModel = new RdlxDocumentModel(pageDocument, renderingExtension);
            // The settings ask for a paginated paper render that obtains layout only, with one
            // logical page on each physical page.
            var renderSettings = new NameValueCollection
            {
                { "Target", "Paper" },
                { "ImageType", "EMF" },
                { "ObtainLayoutOnly", "true" },
                { "Interactivity", "true" },
                { "PrintLayoutMode", "OneLogicalPageOnSinglePhysicalPage" },
                { "Pagination", "on" }
            };

            renderingExtension.PageReady += (s, e) =>
            {
                // CurrentPage is zero-based, so the page count is one more than it.
                rdlxDocumentModel.PageCount = e.CurrentPage + 1;
                var maxPageSize = rdlxDocumentModel.MaxPageSize;
                var pageSize = renderingExtension.GetPageSize(e.CurrentPage);
                // The largest size is kept per dimension. Example: pages of 8.5x11 and 11x8.5 give
                // a maximum of 11x11.
                rdlxDocumentModel.MaxPageSize = new Size(Math.Max(maxPageSize.Width, pageSize.Width), Math.Max(maxPageSize.Height, pageSize.Height));
            };

            // Rendering has to come first, because the following lines read the layout tree it
            // produces.
            pageDocument.Render(renderingExtension, RunOptions.CreateDefault().StreamProvider as StreamProvider, renderSettings);
            rdlxDocumentModel.SetLayoutTree(renderingExtension.LayoutTree);
            // A missing layout tree gives a total of zero pages.
            rdlxDocumentModel.TotalPageCount = renderingExtension.LayoutTree == null ? 0 : renderingExtension.LayoutTree.PageCount;

            var pageReport = pageDocument.PageReport.Report;
            // The margins come from the report definition, converted to inches and passed as left,
            // right, top, bottom.
            rdlxDocumentModel.Margins = new Margin(
                pageReport.LeftMargin.ToInches(),
                pageReport.RightMargin.ToInches(),
                pageReport.TopMargin.ToInches(),
                pageReport.BottomMargin.ToInches());

            var printAdapter = new RdlxDocumentModelPrintAdapter(rdlxDocumentModel, report);
            // The same report object feeds both the print adapter and the page-setup callback.
            Action<PrinterSettings> setupPage = PrintImpl.SetupPage(printAdapter, report, CreatePrintContext());
            return PrintImpl.Print(printAdapter, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpDialog, setupPage);
        }

        internal static IApplicationContext CreatePrintContext()
        {
            // Each call builds a fresh ViewerModel, so separate print jobs share no viewer state.
            return new WindowsApplicationContext(new ViewerModel(), null);
        }
    }
}
