/*
 * Prints a section or page-based document model through a Windows Forms print pipeline. A public
 * entry point decodes flags and picks an adapter by document model type, and for Rdlx it pushes
 * the report's orientation and paper onto the printer. Printer validity is then checked, and the
 * core Print optionally shows a print dialog that can open a page setup dialog. It then builds a
 * laid-out copy of the document, clamps the page range and hands the result to a document printer.
 * The page setup dialog rebuilds a preview document on every setting change and writes the
 * accepted settings back into the adapter's print options.
 */
using System;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Model = GrapeCity.Viewer.Common.Model;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Viewer.Common.Printing
{
    /// <summary>
    /// Stateless helpers; every method works only through its arguments, the printer held by the
    /// adapter and the Win32 locale calls below.
    /// </summary>
    internal static class PrintImpl
    {
        /// <summary>
        /// Win32 call that returns the current user's locale identifier, used only to query the
        /// measurement system.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetUserDefaultLCID();

        /// <summary>
        /// Win32 call that writes the requested locale value as text into lpLCData and returns the
        /// number of characters written, or 0 on failure.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

        /// <summary>
        /// Asks the context for an Rdf-format report and fills it from an existing section
        /// document; the cast throws InvalidCastException if the context returns any other report
        /// type.
        /// </summary>
        internal static GrapeCity.Viewer.Common.Model.ReportModelBase CreateReport(Document.SectionDocument sectionDocument, GrapeCity.Viewer.Common.IApplicationContext context)
        {
            var report = (GrapeCity.QuaveRen.Viewer.Common.Internal.RdfDocumentReport) context.CreateReport(GrapeCity.Viewer.Common.DocumentFormat.Rdf);
            report.LoadFromInstance(sectionDocument);
            return report;
        }

        internal static GrapeCity.Viewer.Common.IApplicationContext CreatePrintContext()
            => PrintExtension.CreatePrintContext();

        /// <summary>
        /// Core print path: validate, optionally show the dialog, build the processed document,
        /// normalise the page range, pick the print controller, then print. Returns false when
        /// validation fails or the dialog is cancelled, and true once printing has been started.
        /// </summary>
        internal static bool Print(IDocumentPrintAdapter documentPrintAdapter, bool showPrintDialog,
            bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog, bool useXpStyleDialog,
            Action<PrinterSettings> action)
        {
            // A null printer, or an invalid real printer while a dialog will be shown, stops here
            // with false; an invalid real printer with no dialog throws instead.
            var needToPrint = ValidatePrinterSettings(documentPrintAdapter.Printer, showPrintDialog);
            if (!needToPrint)
            {
                return false;
            }

            // The dialog copies the chosen settings, orientation and paper back onto the adapter's
            // printer, so everything below sees the user's choices.
            if (showPrintDialog)
            {
                var printDialogResult = ShowPrintDialog(documentPrintAdapter, action, useStandardDialog,
                    useXpStyleDialog);

                if (!printDialogResult)
                    return false;
            }

            // Built after the dialog so the layout uses the printer's final paper size and
            // orientation and any options changed through page setup.
            var processedDoc = CreateProcessedDocument(documentPrintAdapter);
            // Page counts here are those of the laid-out document, which can differ from the
            // source, so printing is refused when no page was produced.
            if (!processedDoc.PageCount.HasValue || processedDoc.PageCount.Value < 1)
            {
                throw new ReportException("The pages collection is empty");
            }

            var pagesCount = processedDoc.PageCount.Value;
            var extensionPrinter = documentPrintAdapter.Printer;
            var printerSettings = documentPrintAdapter.Printer.PrinterSettings;
            // Out-of-range bounds are reset rather than rejected: with 10 pages, FromPage 0
            // becomes 1 and ToPage 12 becomes 10; a FromPage of 3 and ToPage of 5 stay as they
            // are.
            if (printerSettings.FromPage == 0 || printerSettings.FromPage > pagesCount)
            {
                printerSettings.FromPage = 1;
            }

            if (printerSettings.ToPage == 0 || printerSettings.ToPage > pagesCount)
            {
                printerSettings.ToPage = pagesCount;
            }

            // Minimum and maximum limit the range any dialog can offer to the laid-out page count.
            printerSettings.MinimumPage = 1;
            printerSettings.MaximumPage = pagesCount;

            // Margins are zeroed because page placement is left to the processed document's
            // layout.
            extensionPrinter.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

            // Swaps only between the two known controller types, so a custom controller set by the
            // caller is kept either way.
            if (showPrintProgressDialog)
            {
                if (extensionPrinter.PrintController is GrapeCity.QuaveRen.Extensibility.Printing.ActiveReportPrintController)
                {
                    extensionPrinter.PrintController = new Document.Section.ActiveReportPrintControllerWithStatusDialog();
                }
            }
            else if (extensionPrinter.PrintController is Document.Section.ActiveReportPrintControllerWithStatusDialog)
            {
                extensionPrinter.PrintController = new GrapeCity.QuaveRen.Extensibility.Printing.ActiveReportPrintController();
            }

            // The processed document is taken as a page document for the printer and also rendered
            // for paper through a fresh print context.
            var pageDocument = processedDoc as Model.IPageDocument;
            var printRenderer = CreatePrintContext().CreateRenderer(processedDoc, GrapeCity.Viewer.Common.DeviceKind.Paper);
            var documentPrinter = new Internal.DocumentPrinter(pageDocument, printRenderer,
                documentPrintAdapter.Printer);
            // usePrintingThread is passed on unchanged; whether printing runs on another thread is
            // decided by the document printer.
            documentPrinter.Print(usePrintingThread);

            return true;
        }

        /// <summary>
        /// Shows either the system print dialog or the custom one and copies the result onto the
        /// adapter's printer. Returns false on anything but OK, leaving the printer untouched.
        /// </summary>
        private static bool ShowPrintDialog(IDocumentPrintAdapter documentPrintAdapter,
            Action<PrinterSettings> action, bool useStandardDialog, bool useXpStyleDialog)
        {
            // Both demands throw a SecurityException when the caller lacks safe printing or safe
            // top-level window rights, before any dialog is built.
            new PrintingPermission(PrintingPermissionLevel.SafePrinting).Demand();
            new UIPermission(UIPermissionWindow.SafeTopLevelWindows).Demand();

            // Either flag selects the system dialog; UseEXDialog then picks the newer dialog style
            // when the XP flag is set.
            if (useStandardDialog || useXpStyleDialog)
            {
                using (var printDialog = BuildNativePrintDialog(documentPrintAdapter))
                {
                    printDialog.UseEXDialog = useXpStyleDialog;

                    if (DialogResult.OK != printDialog.ShowDialog())
                    {
                        return false;
                    }

                    // Landscape and paper size are copied separately from the dialog's default
                    // page settings so the printer's own properties match what the user picked.
                    documentPrintAdapter.Printer.PrinterSettings = printDialog.PrinterSettings;
                    documentPrintAdapter.Printer.Landscape = printDialog.PrinterSettings.DefaultPageSettings.Landscape;
                    documentPrintAdapter.Printer.PaperSize = printDialog.PrinterSettings.DefaultPageSettings.PaperSize;
                }
            }
            else
            {
                using (
                    var printDialog = BuildPrintDialog(documentPrintAdapter, action))
                {
                    if (DialogResult.OK != printDialog.ShowDialog())
                    {
                        return false;
                    }

                    documentPrintAdapter.Printer.PrinterSettings = printDialog.PrinterSettings;
                    documentPrintAdapter.Printer.Landscape = printDialog.PrinterSettings.DefaultPageSettings.Landscape;
                    documentPrintAdapter.Printer.PaperSize = printDialog.PrinterSettings.DefaultPageSettings.PaperSize;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false for a null printer. A virtual printer always passes, whatever its settings
        /// say. An invalid non-virtual printer throws InvalidPrinterException when no dialog will
        /// be shown (automatic printing) and returns false otherwise.
        /// </summary>
        private static bool ValidatePrinterSettings(GrapeCity.QuaveRen.Extensibility.Printing.Printer printer, bool showPrintDialog)
        {
            if (printer == null)
            {
                return false;
            }

            if (!printer.PrinterSettings.IsValid && !printer.IsVirtual)
            {
                if (!showPrintDialog) // This is auto print and its settings are invalid
                {
                    throw new InvalidPrinterException(printer.PrinterSettings);
                }

                if (!printer.PrinterSettings.IsValid)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the system print dialog around the adapter's printer, with page range limits from
        /// the source model and only orientation and paper size copied into its default page
        /// settings.
        /// </summary>
        internal static PrintDialog BuildNativePrintDialog(
            IDocumentPrintAdapter documentPrintAdapter)
        {
            var printDialog = new PrintDialog
            {
                AllowPrintToFile = true,
                AllowSelection = false,
                AllowSomePages = true,
                ShowNetwork = true,
                Document = documentPrintAdapter.Printer,
                PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile
            };

            // Range limits here come from the source model's page count, before any layout is
            // applied.
            SetPrinterSettings(printDialog.PrinterSettings, documentPrintAdapter);
            SetPaperSettings(printDialog.PrinterSettings.DefaultPageSettings, documentPrintAdapter);

            return printDialog;
        }

        /// <summary>
        /// Builds the custom dialog; unlike the system one it receives the advanced button action,
        /// which is the page setup closure from SetupPage, and a full copy of the printer's default
        /// page settings.
        /// </summary>
        internal static Controls.CustomPrintDialog BuildPrintDialog(
            IDocumentPrintAdapter documentPrintAdapter, Action<PrinterSettings> advancedButtonAction)
        {
            var printDialog = new Controls.CustomPrintDialog
            {
                AllowPrintToFile = true,
                AllowSelection = false,
                AllowSomePages = true,
                ShowNetwork = true,
                Document = documentPrintAdapter.Printer,
                PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile,
                AdvancedButtonAction = advancedButtonAction
            };

            SetPrinterSettings(printDialog.PrinterSettings, documentPrintAdapter);
            // Replaces the whole default page settings object, so source, resolution and color
            // come along with paper and orientation.
            SetDefaultPageSettings(printDialog.PrinterSettings, documentPrintAdapter);

            return printDialog;
        }

        /// <summary>
        /// Same clamping as in Print but against the source model's page count; a null count leaves
        /// the settings unchanged.
        /// </summary>
        private static void SetPrinterSettings(PrinterSettings printerSettings,
            IDocumentPrintAdapter documentPrintAdapter)
        {
            if (documentPrintAdapter.DocumentModel.PageCount != null)
            {
                var pagesCount = (int) documentPrintAdapter.DocumentModel.PageCount;

                if (printerSettings.FromPage == 0 || printerSettings.FromPage > pagesCount)
                {
                    printerSettings.FromPage = 1;
                }

                if (printerSettings.ToPage == 0 || printerSettings.ToPage > pagesCount)
                {
                    printerSettings.ToPage = pagesCount;
                }

                printerSettings.MinimumPage = 1;
                printerSettings.MaximumPage = pagesCount;
            }
        }

        /// <summary>
        /// Reads the non-public defaultPageSettings field of PrinterSettings by reflection and, if
        /// present, stores a clone of the printer's defaults there with paper and orientation
        /// applied.
        /// </summary>
        private static void SetDefaultPageSettings(PrinterSettings printerSettings,
            IDocumentPrintAdapter documentPrintAdapter)
        {
            // If the field is absent or setting it throws, the fallback copies paper source,
            // resolution, color, paper and orientation into the existing object instead.
            var fieldInfo = typeof (PrinterSettings).GetField("defaultPageSettings",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fieldInfo != null)
            {
                try
                {
                    var pageSettings = (PageSettings) documentPrintAdapter.Printer.DefaultPageSettings.Clone();
                    SetPaperSettings(pageSettings, documentPrintAdapter);
                    fieldInfo.SetValue(printerSettings, pageSettings);
                }
                catch
                {
                    SetPageSettings(printerSettings.DefaultPageSettings, documentPrintAdapter);
                }
            }
            else
            {
                SetPageSettings(printerSettings.DefaultPageSettings, documentPrintAdapter);
            }
        }

        /// <summary>
        /// Field-by-field copy used when the reflection path is unavailable; paper and orientation
        /// go last through SetPaperSettings.
        /// </summary>
        private static void SetPageSettings(PageSettings pageSettings,
            IDocumentPrintAdapter documentPrintAdapter)
        {
            pageSettings.PaperSource = documentPrintAdapter.Printer.DefaultPageSettings.PaperSource;
            pageSettings.PrinterResolution = documentPrintAdapter.Printer.DefaultPageSettings.PrinterResolution;
            pageSettings.Color = documentPrintAdapter.Printer.DefaultPageSettings.Color;
            SetPaperSettings(pageSettings, documentPrintAdapter);
        }

        /// <summary>
        /// Copies only orientation and paper size from the adapter's printer, not its default page
        /// settings.
        /// </summary>
        private static void SetPaperSettings(PageSettings pageSettings,
            IDocumentPrintAdapter documentPrintAdapter)
        {
            pageSettings.Landscape = documentPrintAdapter.Printer.Landscape;
            pageSettings.PaperSize = documentPrintAdapter.Printer.PaperSize;
        }

        /// <summary>
        /// Wraps the source model in a layout that maps its pages onto the printer's paper
        /// according to the print options, adding page borders and watermark.
        /// </summary>
        private static Model.DocumentModel CreateProcessedDocument(IDocumentPrintAdapter documentPrintAdapter)
        {
            var model = (Model.IPageDocument) documentPrintAdapter.DocumentModel;

            // Page indices outside 0 to PageCount-1 yield an empty paper info instead of calling
            // GetPage; a null PageCount makes every comparison false, so all indices get the empty
            // value.
            Func<int, Model.DocumentModel.PaperInfo> getPageInfo = i =>
                (0 <= i) && (i < documentPrintAdapter.DocumentModel.PageCount)
                    ? model.GetPage(i).PaperInfo
                    : Model.DocumentModel.PaperInfo.Empty;

            // Target paper is the printer's width, height and orientation; the factory picks a
            // strategy from these, the options and the document model.
            var layoutStrategyFactory = new PageProcessor.PageLayoutStrategyFactory
            {
                PrintOptions = documentPrintAdapter.PrintOptions,
                GetPageInfoFunction = getPageInfo,
                PaperInfo = new Model.DocumentModel.PaperInfo(new GrapeCity.Viewer.Common.Size(
                    documentPrintAdapter.Printer.PaperWidth,
                    documentPrintAdapter.Printer.PaperHeight),
                    documentPrintAdapter.Printer.Landscape)
            };

            var pageLayoutStrategy = layoutStrategyFactory.GetPageLayoutStrategy(documentPrintAdapter.DocumentModel);

            var printOptions = documentPrintAdapter.PrintOptions;
            var processedDoc = new PageProcessor.PageProcessorDocument(documentPrintAdapter.DocumentModel,
                pageLayoutStrategy,
                printOptions.PrintPageBorder, printOptions.Watermark);

            return processedDoc;
        }

        /// <summary>
        /// Convenience overload that never asks for the system dialog, so a shown dialog is always
        /// the custom one.
        /// </summary>
        internal static bool Print(this Model.DocumentModel documentModel, Model.ReportModelBase reportModel,
            GrapeCity.Viewer.Common.IApplicationContext context, bool showPrintDialog,
            bool showPrintProgressDialog, bool usePrintingThread)
        {
            return Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog,
                usePrintingThread, false, false);
        }

        /// <summary>
        /// Decodes each flag by bit test; flags not set are false.
        /// </summary>
        internal static bool Print(this Model.DocumentModel documentModel, Model.ReportModelBase reportModel,
            GrapeCity.Viewer.Common.IApplicationContext context, GrapeCity.Viewer.Common.PrintingSettings settings)
        {
            var showPrintDialog = (settings & GrapeCity.Viewer.Common.PrintingSettings.ShowPrintDialog) != 0;
            var showPrintProgressDialog = (settings & GrapeCity.Viewer.Common.PrintingSettings.ShowPrintProgressDialog) != 0;
            var usePrintingThread = (settings & GrapeCity.Viewer.Common.PrintingSettings.UsePrintingThread) != 0;
            var useStandardDialog = (settings & GrapeCity.Viewer.Common.PrintingSettings.UseStandardDialog) != 0;
            var useXpStyleDialog = (settings & GrapeCity.Viewer.Common.PrintingSettings.UseXpStyleDialog) != 0;

            return Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog,
                usePrintingThread, useStandardDialog, useXpStyleDialog);
        }

        /// <summary>
        /// Dispatches by document model type, Rdlx first, then Rdf; any other model throws
        /// ArgumentException. For Rdlx the report model must be an RdlReport or the cast throws
        /// InvalidCastException.
        /// </summary>
        private static bool Print(this Model.DocumentModel documentModel, Model.ReportModelBase reportModel,
            GrapeCity.Viewer.Common.IApplicationContext context, bool showPrintDialog,
            bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog, bool useXpStyleDialog)
        {
            var rdlxDocument = documentModel as Rdlx.RdlxDocumentModel;
            if (rdlxDocument != null)
            {
                IDocumentPrintAdapter rdlxDocumentModelPrintAdapter =
                    new RdlxDocumentModelPrintAdapter(rdlxDocument, (Internal.RdlReport) reportModel);
                // A failed check is reported through the context's error handler and ends with
                // false; an exception thrown inside the check is not caught here.
                if (!ValidatePrinterSettings(context, rdlxDocumentModelPrintAdapter, showPrintDialog))
                {
                    return false;
                }

                // Report orientation and paper are applied before any dialog, so the dialog opens
                // with the report's page and not the printer's last one.
                var pageSettings = ((Internal.RdlReport) reportModel).PageSettings;
                ApplyReportPageSettingsToPrinter(rdlxDocumentModelPrintAdapter.Printer,
                    pageSettings.Orientation == Model.PageSetup.Orientation.Landscape,
                    pageSettings.PaperSize,
                    rdlxDocument.MaxPageSize);

                var setupAction = SetupPage(rdlxDocumentModelPrintAdapter, reportModel, context);
                return Print(rdlxDocumentModelPrintAdapter, showPrintDialog, showPrintProgressDialog,
                    usePrintingThread, useStandardDialog, useXpStyleDialog, setupAction);
            }

            // Rdf models keep the printer's current paper and orientation; only validation and the
            // page setup action are prepared.
            var rdfDocument = documentModel as Rdf.RdfDocumentModel;
            if (rdfDocument != null)
            {
                var rdfDocumentModelPrintAdapter = new RdfDocumentModelPrintAdapter(rdfDocument);
                if (!ValidatePrinterSettings(context, rdfDocumentModelPrintAdapter, showPrintDialog))
                {
                    return false;
                }

                var setupAction = SetupPage(rdfDocumentModelPrintAdapter, reportModel, context);
                return Print(rdfDocumentModelPrintAdapter, showPrintDialog, showPrintProgressDialog,
                    usePrintingThread, useStandardDialog, useXpStyleDialog, setupAction);
            }

            throw new ArgumentException("Invalid document model!");
        }

        /// <summary>
        /// Wraps the printer check so a false result becomes an InvalidPrinterException passed to
        /// the context's error handler rather than thrown.
        /// </summary>
        private static bool ValidatePrinterSettings(GrapeCity.Viewer.Common.IApplicationContext context,
            IDocumentPrintAdapter adapter, bool showPrintDialog)
        {
            var errorHandler = context.ServiceContainer.GetService<Model.IErrorHandler>();
            if (!ValidatePrinterSettings(adapter.Printer, showPrintDialog))
            {
                errorHandler.HandleError(new InvalidPrinterException(adapter.Printer.PrinterSettings));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets orientation, converts the report paper to hundredths of an inch and picks a printer
        /// paper size by name or exact dimensions, creating a custom size if none matches.
        /// </summary>
        private static void ApplyReportPageSettingsToPrinter(GrapeCity.QuaveRen.Extensibility.Printing.Printer printer, bool isLandscape, Model.PageSetup.PaperSize size, GrapeCity.Viewer.Common.Size maxSize)
        {
            printer.Landscape = isLandscape;
            var paperSize = size;
            var paperSizeName = paperSize.Name;
            // Example: 8.5 by 11 inch paper gives width 850 and height 1100; a non-positive height
            // takes the document's maximum page height instead.
            var width = (int)Math.Round(paperSize.GetSizeIn().Width * 100);
            var height = paperSize.GetSizeIn().Height > 0 ?
                (int) Math.Round(paperSize.GetSizeIn().Height*100) :
                (int) Math.Round(maxSize.Height*100); // driver doesn't support auto-height, so try using maximum available height
            // For landscape the dimensions swap, so the example becomes 1100 by 850 before
            // matching.
            if (printer.Landscape)
            {
                var tmp = width;
                width = height;
                height = tmp;
            }

            // The first paper size in the printer's list whose name matches or whose width and
            // height both match exactly wins; a near size does not count.
            var arSize =
                printer.DefaultPageSettings.PrinterSettings.PaperSizes.Cast<PaperSize>()
                    .FirstOrDefault(ps => ps.PaperName == paperSizeName || (ps.Width == width && ps.Height == height));
            printer.PaperSize = arSize ?? new PaperSize(paperSizeName, width, height);
        }

        /// <summary>
        /// Returns the action the custom dialog's advanced button runs; it captures the adapter,
        /// report and context and opens page setup on the dialog's current printer settings.
        /// </summary>
        internal static Action<PrinterSettings> SetupPage(
           IDocumentPrintAdapter documentPrintAdapter, Model.ReportModelBase report,
           GrapeCity.Viewer.Common.IApplicationContext context)
        {
            var document = documentPrintAdapter.DocumentModel;
            // With no document or a page count of exactly zero the action does nothing; a null
            // page count does not equal zero, so it still gets the real action.
            if (document == null || document.PageCount == 0)
            {
                return _ => { };
            }

            return printerSettings =>
                {
                    DoSetupPage(documentPrintAdapter, report, context, document, printerSettings);
                };
        }

        // This is the simplest method to get the correct answer. As a bonus it even tells us the unit of measurement used by the current country
        private static bool IsMetricSystem()
        {
            const uint measurementSystem = 13; // LOCALE_IMEASURE
            var localeId = GetUserDefaultLCID();
            var buffer = new StringBuilder(10); // it is enough to process one or two chars
            const string metric = "0";
            // A return of 0 means the Win32 query failed, so the current region's IsMetric setting
            // decides; otherwise a value of "0" means metric and any other text means not metric.
            return GetLocaleInfo(localeId, measurementSystem, buffer, buffer.Capacity) == 0 ?
                System.Globalization.RegionInfo.CurrentRegion.IsMetric :
                buffer.ToString() == metric;
        }


        /// <summary>
        /// Runs the page setup dialog seeded from the given printer settings, keeps a live preview
        /// in step with every edit and writes the model into the adapter's print options only when
        /// the dialog returns OK.
        /// </summary>
        private static void DoSetupPage(IDocumentPrintAdapter documentPrintAdapter, Model.ReportModelBase report, GrapeCity.Viewer.Common.IApplicationContext context, Model.DocumentModel document, PrinterSettings printerSettings)
        {
            var pageSetupModel = Model.PageSetup.PageSetupModel.CreateDefault();
            // The page setup model sees the print dialog's own settings object, not a copy built
            // here.
            pageSetupModel.PrinterSettings = new WindowsPrinterSettings(printerSettings);

            var printerPageSettings = printerSettings.DefaultPageSettings;
            pageSetupModel.PageSettings.PaperOrientation = printerPageSettings.Landscape
                ? Model.PageSetup.Orientation.Landscape
                : Model.PageSetup.Orientation.Portrait;

            // Example: A4 at 827 by 1169 hundredths of an inch becomes about 210.06 by 296.93 mm
            // under metric, or 8.27 by 11.69 inches otherwise.
            var paperSize = printerPageSettings.PaperSize;
            var isMetric = IsMetricSystem();
            // Printer measurements are nominally in 1/100th anyway whether it's mm or inches.
            pageSetupModel.PageSettings.PaperSize = new Model.PageSetup.PaperSize(paperSize.PaperName,
                isMetric ? Model.PageSetup.PaperSizeUnit.Millimeter : Model.PageSetup.PaperSizeUnit.Inch,
                new GrapeCity.Viewer.Common.Size(paperSize.Width, paperSize.Height) * (isMetric ? 0.254d : 0.01d));

            // Current print options are loaded into the model first, so the dialog opens with the
            // adapter's existing layout, watermark and border choices.
            var printOptions = documentPrintAdapter.PrintOptions;
            printOptions.LoadTo(pageSetupModel);

            // The cached wrapper is the preview's source for every rebuild and is disposed with
            // the other subscriptions.
            var wrappedSource = new Model.BitmapCachedDocumentModel(document);

            var viewModel = new GrapeCity.Viewer.Common.ViewModel.PageSetupViewModel(pageSetupModel, context);
            // Results that arrive while the view model reports an error are dropped, so the
            // previous preview stays in place.
            Action<Model.DocumentModel> documentProcessedHandler = processedDoc =>
            {
                if (!string.IsNullOrEmpty(viewModel.LastError))
                {
                    return;
                }

                pageSetupModel.Document = processedDoc;
            };
            // Any change event rebuilds the preview; the argument is ignored and the same source,
            // report and handler are reused.
            Action<string> documentChangeHandler = _ => DocumentChangeHandler(report, pageSetupModel, wrappedSource,
                documentProcessedHandler, () => { });
            var disposable = new GrapeCity.Viewer.Common.DisposablesCollection();
            disposable.Add(wrappedSource);
            // Subscriptions on the watermark, layout settings and page settings all go into one
            // collection, so disposing it ends them together.
            disposable.Add(Model.ActiveModelListenExtensions.Observe(pageSetupModel, m => m.Watermark,
                w => Model.ActiveModelListenExtensions.Listen(w, documentChangeHandler)));
            disposable.Add(Model.ActiveModelListenExtensions.Observe(pageSetupModel, m => m.LayoutSettings,
                ls => Model.ActiveModelListenExtensions.Listen(ls, documentChangeHandler)));
            disposable.Add(Model.ActiveModelListenExtensions.Observe(pageSetupModel, m => m.PageSettings,
                ps => Model.ActiveModelListenExtensions.Listen(ps, documentChangeHandler)));

            var dialog = new Viewer.Common.Views.PageSetupForm(viewModel);
            // start progress if needed
            DocumentChangeHandler(report, pageSetupModel, wrappedSource, documentProcessedHandler, () => { });

            // Cancel disposes everything without touching the print options, so the print dialog
            // keeps its previous options.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                disposable.Dispose();
                dialog.Dispose();
                return;
            }

            // The options are written before disposal, so the next CreateProcessedDocument in
            // Print uses the layout chosen here.
            printOptions.LoadFrom(pageSetupModel);
            disposable.Dispose();
            dialog.Dispose();
        }

        /// <summary>
        /// Builds a preview document from the page setup model and hands it to callback. Booklet
        /// mode needs every page, so while pages are still loading it delivers an interim layout
        /// and queues a final one for load completion. Throws ArgumentNullException for any null
        /// report, model or source.
        /// </summary>
        private static void DocumentChangeHandler(Model.ReportModelBase reportModel,
            Model.PageSetup.PageSetupModel pageSetupModel, Model.DocumentModel sourceDoc,
            Action<Model.DocumentModel> callback, Action loadCompletedCallback)
        {
            if (reportModel == null)
            {
                throw new ArgumentNullException(nameof(reportModel));
            }

            if (pageSetupModel == null)
            {
                throw new ArgumentNullException(nameof(pageSetupModel));
            }

            if (sourceDoc == null)
            {
                throw new ArgumentNullException(string.Empty);
            }

            var model = sourceDoc as Model.IPageDocument;
            var settings = pageSetupModel.LayoutSettings;
            // Registers the supplied completion callback with the report before any layout is
            // built.
            Internal.ViewerApi.OnLoadCompleted(reportModel, loadCompletedCallback);

            // Same bounds guard as in CreateProcessedDocument, here against the source document's
            // loaded page count.
            Func<int, Model.DocumentModel.PaperInfo> getPageInfo = i =>
                (0 <= i) && (i < sourceDoc.PageCount)
                    ? model.GetPage(i).PaperInfo
                    : Model.DocumentModel.PaperInfo.Empty;

            // Options come from a fresh default set filled from the page setup model, and paper
            // from the model's paper size in inches and its orientation, not from the printer.
            var layoutStrategyFactory = new PageProcessor.PageLayoutStrategyFactory
            {
                PrintOptions = GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions.CreateDefault().LoadFrom(pageSetupModel),
                GetPageInfoFunction = getPageInfo,
                PaperInfo = new Model.DocumentModel.PaperInfo(pageSetupModel.PageSettings.PaperSize.GetSizeIn(),
                    pageSetupModel.PageSettings.PaperOrientation == Model.PageSetup.Orientation.Landscape)
            };

            // Loading is in progress when fewer pages are loaded than the total, for example 3 of
            // 8.
            var isBookletLoadInProgress = sourceDoc.PageCount < sourceDoc.TotalPageCount;
            // Example: non-booklet with 8 of 8 loaded gives one immediate preview; booklet with 3
            // of 8 loaded gives an interim preview flagged as still loading; booklet with all
            // pages loaded skips this branch.
            if (settings.PageScaling != Model.PageSetup.PageScalingMode.Booklet || isBookletLoadInProgress)
            {
                layoutStrategyFactory.IsBookletLoadInProgress = isBookletLoadInProgress;
                var pageLayoutStrategy = layoutStrategyFactory.GetPageLayoutStrategy(sourceDoc);
                callback(new PageProcessor.PageProcessorDocument(sourceDoc, pageLayoutStrategy, settings.IsPrintPageBorder, pageSetupModel.Watermark));
            }

            // In booklet mode the final layout, with the loading flag cleared, is built only when
            // the report signals load completion and is passed through the same callback.
            if (settings.PageScaling == Model.PageSetup.PageScalingMode.Booklet)
            {
                Action loadCallback = () =>
                    {
                        layoutStrategyFactory.IsBookletLoadInProgress = false;
                        var pageLayoutStrategy = layoutStrategyFactory.GetPageLayoutStrategy(sourceDoc);
                        callback(new PageProcessor.PageProcessorDocument(sourceDoc, pageLayoutStrategy, settings.IsPrintPageBorder, pageSetupModel.Watermark));
                    };

                Internal.ViewerApi.OnLoadCompleted(reportModel, loadCallback);
            }
        }
    }
}
