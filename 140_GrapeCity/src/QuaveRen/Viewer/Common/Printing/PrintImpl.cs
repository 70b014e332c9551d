/*
 * Prints page-based report documents through Windows Forms. The extension Print overloads choose a
 * print adapter for the document model's type, push any report page settings onto the printer, and
 * build a page-setup action that the custom dialog's Advanced button can run. The core Print
 * checks the printer and then either shows a native or custom dialog or prepares the settings
 * without one. It then clamps the page range to the processed document's page count and hands
 * paper-rendered pages to DocumentPrinter. The page-setup path keeps a live preview by rebuilding
 * the processed document whenever watermark, layout or page settings change. It copies options
 * back to the adapter only on OK.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Controls;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Common.PageProcessor;
using GrapeCity.QuaveRen.Viewer.Common.Rdf;
using GrapeCity.QuaveRen.Viewer.Common.Rdlx;
using GrapeCity.QuaveRen.Viewer.Common.Views;
using GrapeCity.QuaveRen.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common.ViewModel;
using static GrapeCity.QuaveRen.Viewer.Common.Printing.PrintOptionsExtension;

namespace GrapeCity.QuaveRen.Viewer.Common.Printing
{
    internal static class PrintImpl
    {
        #region LOCALE_RESORCES_INFORMATION
        /// <summary>
        /// Gives the user's default locale identifier, which IsMetricSystem passes to GetLocaleInfo
        /// to read the measurement system.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetUserDefaultLCID")]
        public static extern uint GetUserDefaultLCID();

        /// <summary>
        /// Writes the requested locale value into lpLCData, which holds at most cchData characters,
        /// and returns 0 on failure; IsMetricSystem falls back to RegionInfo in that case.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetLocaleInfo")]
        [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.I4)]
        public static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData, int cchData);

        /// <summary>
        /// Releases the global memory handles that Print gets from GetHdevmode and GetHdevnames on
        /// the path without a dialog.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GlobalFree")]
        private static extern IntPtr GlobalFree(IntPtr hMem);
        #endregion
        /// <summary>
        /// Asks the context for an Rdf report, so the cast assumes that the context returns an
        /// RdfDocumentReport for DocumentFormat.Rdf, then fills it from an existing section
        /// document instance.
        /// </summary>
        internal static ReportModelBase CreateReport(QuaveRen.Document.SectionDocument sectionDocument, IApplicationContext context)
        {
            var reportModel = (RdfDocumentReport)context.CreateReport(DocumentFormat.Rdf);
            reportModel.LoadFromInstance(sectionDocument);
            return reportModel;
        }

        /// <summary>
        /// Builds a separate application context whose service container already holds a
        /// PrintWindowService; Print uses it to create the paper renderer instead of the caller's
        /// context.
        /// </summary>
        internal static IApplicationContext CreatePrintContext()
        {
            var serviceContainer = new WindowsServiceContainer();
            serviceContainer.AddService<IPrintWindowService>(new PrintWindowService());
            return new WindowsApplicationContext(new GrapeCity.Viewer.Common.Model.ViewerModel(), serviceContainer);
        }

        /// <summary>
        /// Returns false when the printer is missing or invalid (with a dialog requested) or when
        /// the dialog is cancelled; an empty processed document throws instead. The action is only
        /// handed to the custom dialog as its Advanced button handler.
        /// </summary>
        internal static bool Print(IDocumentPrintAdapter documentPrintAdapter, IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog, bool useXpStyleDialog, Action<PrinterSettings> action)
        {
            // With no dialog requested, an invalid non-virtual printer makes this throw
            // InvalidPrinterException rather than return false.
            if (!ValidatePrinterSettings(documentPrintAdapter.Printer, showPrintDialog))
            {
                return false;
            }

            if (showPrintDialog)
            {
                if (!ShowPrintDialog(documentPrintAdapter, context, action, useStandardDialog, useXpStyleDialog))
                {
                    return false;
                }
            }
            else
            {
                // this code is required for setting up the Printer class
                var printDialog = new CustomPrinterSettings
                {
                    Document = documentPrintAdapter.Printer
                };
                // Clamps the page range and copies the printer's page settings into the dialog's
                // settings, just as BuildPrintDialog does, so the silent path prepares the same
                // state that the dialog path would have shown.
                SetPrinterSettings(printDialog.PrinterSettings, documentPrintAdapter);
                SetDefaultPageSettings(printDialog.PrinterSettings, documentPrintAdapter);

                // GetHdevmode and GetHdevnames return newly allocated global memory that the
                // caller owns, so both handles are freed once they have been applied back.
                var hDevMode = printDialog.PrinterSettings.GetHdevmode();
                var hDevNames = printDialog.PrinterSettings.GetHdevnames();

                printDialog.PrinterSettings.SetHdevmode(hDevMode);
                printDialog.PrinterSettings.SetHdevnames(hDevNames);
                GlobalFree(hDevMode);
                GlobalFree(hDevNames);
            }

            // The page count checked here comes from the processed document, which may differ from
            // the source count after layout (for example with scaling or booklet options), so the
            // range is clamped again below.
            var processedDocument = CreateProcessedDocument(documentPrintAdapter);
            if (!processedDocument.PageCount.HasValue || processedDocument.PageCount.Value < 1)
            {
                throw new ReportException("The pages collection is empty");
            }

            var pageCount = processedDocument.PageCount.Value;
            var printer = documentPrintAdapter.Printer;
            var printerSettings = documentPrintAdapter.Printer.PrinterSettings;
            // A zero or too-large bound falls back to the full range: with 5 processed pages,
            // FromPage 7 and ToPage 0 become 1 and 5, while FromPage 2 and ToPage 4 are kept.
            if (printerSettings.FromPage == 0 || printerSettings.FromPage > pageCount)
            {
                printerSettings.FromPage = 1;
            }

            if (printerSettings.ToPage == 0 || printerSettings.ToPage > pageCount)
            {
                printerSettings.ToPage = pageCount;
            }

            // MinimumPage and MaximumPage bound what the print dialog and the printing framework
            // accept for the range, so they follow the processed page count.
            printerSettings.MinimumPage = 1;
            printerSettings.MaximumPage = pageCount;

            ((PrintDocument)printer).DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);


            // The controller is replaced only when it is one of the two known QuaveRen
            // controllers. Any other controller assigned by the caller is left unchanged.
            if (showPrintProgressDialog)
            {
                if (printer.PrintController is ActiveReportPrintController)
                {
                    printer.PrintController = new ActiveReportPrintControllerWithStatusDialog();
                }
            }
            else
            {
                if (printer.PrintController is ActiveReportPrintControllerWithStatusDialog)
                {
                    printer.PrintController = new ActiveReportPrintController();
                }
            }

            // Pages are rendered for the paper device; DocumentPrinter runs the print job on a
            // separate thread when usePrintingThread is true, and Print returns true once Print
            // has been called on it.
            var pages = CreatePrintContext().CreateRenderer(processedDocument, DeviceKind.Paper);
            var documentPrinter = new DocumentPrinter(pages, documentPrintAdapter.Printer);
            documentPrinter.Print(usePrintingThread);
            return true;
        }

        /// <summary>
        /// Chooses between the Windows print dialog and the custom dialog; on OK it copies the
        /// chosen settings, orientation and paper size onto the adapter's Printer, and on any other
        /// result it returns false and leaves the printer as it was.
        /// </summary>
        private static bool ShowPrintDialog(
            IDocumentPrintAdapter documentPrintAdapter,
            IApplicationContext context,
            Action<PrinterSettings> action,
            bool useStandardDialog,
            bool useXpStyleDialog)
        {
            // Code access security demands: printing through a dialog and showing top-level
            // windows must both be permitted before any dialog opens.
            new PrintingPermission(PrintingPermissionLevel.SafePrinting).Demand();
            new UIPermission(UIPermissionWindow.SafeTopLevelWindows).Demand();
            // Registers a PrintWindowService only when none exists, so a service the caller
            // supplied is kept.
            if (context.ServiceContainer.GetService<IPrintWindowService>() == null)
            {
                context.ServiceContainer.AddService<IPrintWindowService>(new PrintWindowService());
            }

            // Either flag selects the native dialog; UseEXDialog is set from the XP flag, so
            // standard without XP gives the older dialog style.
            if (useStandardDialog || useXpStyleDialog)
            {
                using (var windowsPrintDialog = BuildNativePrintDialog(documentPrintAdapter))
                {
                    windowsPrintDialog.UseEXDialog = useXpStyleDialog;
                    if (DialogResult.OK != windowsPrintDialog.ShowDialog())
                    {
                        return false;
                    }

                    documentPrintAdapter.Printer.PrinterSettings = windowsPrintDialog.PrinterSettings;
                    documentPrintAdapter.Printer.Landscape = windowsPrintDialog.PrinterSettings.DefaultPageSettings.Landscape;
                    documentPrintAdapter.Printer.PaperSize = windowsPrintDialog.PrinterSettings.DefaultPageSettings.PaperSize;
                }
            }
            else
            {
                // The custom dialog receives the context so it can reach services such as the
                // print window service registered above.
                using (var printDialog = BuildPrintDialog(documentPrintAdapter, action))
                {
                    printDialog.Context = context;

                    if (DialogResult.OK != printDialog.ShowDialog())
                    {
                        return false;
                    }

                    documentPrintAdapter.Printer.PrinterSettings = printDialog.CustomPrinterSettings.PrinterSettings;
                    documentPrintAdapter.Printer.Landscape = printDialog.CustomPrinterSettings.PrinterSettings.DefaultPageSettings.Landscape;
                    documentPrintAdapter.Printer.PaperSize = printDialog.CustomPrinterSettings.PrinterSettings.DefaultPageSettings.PaperSize;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false for a null printer. A virtual printer passes even when its settings are
        /// invalid; an invalid real printer throws without a dialog and returns false with one.
        /// </summary>
        private static bool ValidatePrinterSettings(Printer printer, bool showPrintDialog)
        {
            if (printer == null)
            {
                return false;
            }

            if (!printer.PrinterSettings.IsValid && !printer.IsVirtual)
            {
                if (!showPrintDialog)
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
        /// The caller owns the returned dialog and must dispose it. Selection printing is off and
        /// page ranges are allowed, with the range clamped to the document model's page count and
        /// the default page's orientation and paper size taken from the Printer.
        /// </summary>
        internal static PrintDialog BuildNativePrintDialog(IDocumentPrintAdapter documentPrintAdapter)
        {
            var windowsPrintDialog = new PrintDialog
            {
                AllowPrintToFile = true,
                AllowSelection = false,
                AllowSomePages = true,
                ShowNetwork = true,
                Document = documentPrintAdapter.Printer,
                PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile
            };

            SetPrinterSettings(windowsPrintDialog.PrinterSettings, documentPrintAdapter);
            SetPaperSettings(windowsPrintDialog.PrinterSettings.DefaultPageSettings, documentPrintAdapter);
            return windowsPrintDialog;
        }

        /// <summary>
        /// Same setup as the native dialog, but the default page settings are replaced wholesale
        /// through SetDefaultPageSettings, and the Advanced button runs the given action with the
        /// dialog's printer settings.
        /// </summary>
        internal static CustomPrintDialog BuildPrintDialog(IDocumentPrintAdapter documentPrintAdapter, Action<PrinterSettings> advancedButtonAction)
        {
            var printDialog = new CustomPrintDialog
            {
                CustomPrinterSettings =
                {
                    AllowPrintToFile = true,
                    AllowSelection = false,
                    AllowSomePages = true,
                    ShowNetwork = true,
                    Document = documentPrintAdapter.Printer,
                    PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile
                },
                AdvancedButtonAction = advancedButtonAction
            };

            SetPrinterSettings(printDialog.CustomPrinterSettings.PrinterSettings, documentPrintAdapter);

            SetDefaultPageSettings(printDialog.CustomPrinterSettings.PrinterSettings, documentPrintAdapter);
            return printDialog;
        }

        /// <summary>
        /// Does nothing when the document model's page count is unknown (null), leaving the range
        /// untouched; otherwise it applies the same clamping as Print, using the model's count
        /// rather than the processed one.
        /// </summary>
        private static void SetPrinterSettings(PrinterSettings printerSettings, IDocumentPrintAdapter documentPrintAdapter)
        {
            var pageCount = documentPrintAdapter.DocumentModel.PageCount;
            if (pageCount != null)
            {
                var pageCountValue = pageCount.Value;
                if (printerSettings.FromPage == 0 || printerSettings.FromPage > pageCountValue)
                {
                    printerSettings.FromPage = 1;
                }

                if (printerSettings.ToPage == 0 || printerSettings.ToPage > pageCountValue)
                {
                    printerSettings.ToPage = pageCountValue;
                }

                printerSettings.MinimumPage = 1;
                printerSettings.MaximumPage = pageCountValue;
            }
        }

        /// <summary>
        /// Tries to swap the whole default PageSettings object inside PrinterSettings through its
        /// non-public field, so every property of the printer's page settings is carried over, not
        /// just the few that SetPageSettings copies.
        /// </summary>
        private static void SetDefaultPageSettings(PrinterSettings printerSettings, IDocumentPrintAdapter documentPrintAdapter)
        {
            var fieldInfo = typeof(PrinterSettings).GetField("defaultPageSettings", BindingFlags.NonPublic | BindingFlags.Instance);
            if (fieldInfo != null)
            {
                try
                {
                    // A clone is stored so that later changes in the dialog do not write into the
                    // Printer's own default page settings object.
                    var pageSettings = (PageSettings)((PrintDocument)documentPrintAdapter.Printer).DefaultPageSettings.Clone();
                    SetPaperSettings(pageSettings, documentPrintAdapter);

                    fieldInfo.SetValue(printerSettings, pageSettings);
                }
                catch
                {
                    // skip custom page settings
                    SetPageSettings(printerSettings.DefaultPageSettings, documentPrintAdapter);
                }
            }
            else
            {
                // Same fallback when the non-public field cannot be found on PrinterSettings.
                SetPageSettings(printerSettings.DefaultPageSettings, documentPrintAdapter);
            }
        }

        private static void SetPageSettings(PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
        {
            pageSettings.PaperSource = ((PrintDocument)documentPrintAdapter.Printer).DefaultPageSettings.PaperSource;
            pageSettings.PrinterResolution = ((PrintDocument)documentPrintAdapter.Printer).DefaultPageSettings.PrinterResolution;
            pageSettings.Color = ((PrintDocument)documentPrintAdapter.Printer).DefaultPageSettings.Color;
            SetPaperSettings(pageSettings, documentPrintAdapter);
        }

        /// <summary>
        /// Orientation and paper size always come from the Printer properties, which the dialogs
        /// and ApplyReportPageSettingsToPrinter update, rather than from its default page settings.
        /// </summary>
        private static void SetPaperSettings(PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
        {
            pageSettings.Landscape = documentPrintAdapter.Printer.Landscape;
            pageSettings.PaperSize = documentPrintAdapter.Printer.PaperSize;
        }

        /// <summary>
        /// Wraps the document model in a page processor document whose layout strategy maps source
        /// pages onto the printer's paper according to the adapter's print options; the cast
        /// requires the model to implement IPageDocument.
        /// </summary>
        private static DocumentModel CreateProcessedDocument(IDocumentPrintAdapter documentPrintAdapter)
        {
            var model = (IPageDocument)documentPrintAdapter.DocumentModel;

            // Returns a page's paper info for an index inside the model's page count and
            // PaperInfo.Empty otherwise; when PageCount is null the lifted comparison is false, so
            // every index gets Empty.
            var pageInfoProvider = new Func<int, DocumentModel.PaperInfo>(i =>
            {
                return i >= 0 && i < documentPrintAdapter.DocumentModel.PageCount
                    ? model.GetPage(i).PaperInfo
                    : DocumentModel.PaperInfo.Empty;
            });

            // Target paper comes from the Printer's paper width, height and orientation, so
            // ApplyReportPageSettingsToPrinter or a dialog must have run first for these to
            // reflect the chosen paper.
            var paperInfo = new DocumentModel.PaperInfo(
                    size: new Size(
                        width: documentPrintAdapter.Printer.PaperWidth,
                        height: documentPrintAdapter.Printer.PaperHeight
                        ),
                    landscape: documentPrintAdapter.Printer.Landscape
                    );

            var factory = new PageLayoutStrategyFactory
            {
                PrintOptions = documentPrintAdapter.PrintOptions,
                GetPageInfoFunction = pageInfoProvider,
                PaperInfo = paperInfo,
            };

            var pageLayoutStrategy = factory.GetPageLayoutStrategy(documentPrintAdapter.DocumentModel);

            var printOptions = documentPrintAdapter.PrintOptions;

            return new PageProcessorDocument(
                documentPrintAdapter.DocumentModel,
                pageLayoutStrategy,
                printOptions.PrintPageBorder,
                printOptions.Watermark);
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        /// <param name="documentModel">The document model.</param>
        /// <param name="reportModel">The report model.</param>
        /// <param name="context">The context.</param>
        /// <param name="showPrintDialog">if set to <c>true</c> [show print dialog].</param>
        /// <param name="showPrintProgressDialog">if set to <c>true</c> [show print progress dialog].</param>
        /// <param name="usePrintingThread">The use of printing thread in separate (not UI) thread. The default value is true.</param>
        /// <returns>The bool value.</returns>
        internal static bool Print(
            this DocumentModel documentModel,
            ReportModelBase reportModel,
            IApplicationContext context,
            bool showPrintDialog,
            bool showPrintProgressDialog,
            bool usePrintingThread)
        {
            return Print(
                documentModel,
                reportModel,
                context,
                showPrintDialog,
                showPrintProgressDialog,
                usePrintingThread,
                false,
                false);
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        /// <param name="documentModel">The document model.</param>
        /// <param name="reportModel">The report model.</param>
        /// <param name="context">The context.</param>
        /// <param name="settings">The printing settings.</param>
        /// <returns>The bool value.</returns>
        internal static bool Print(
            this DocumentModel documentModel,
            ReportModelBase reportModel,
            IApplicationContext context,
            PrintingSettings settings)
        {
            // Each flag is tested on its own, so any combination is passed through;
            // UseStandardDialog and UseXpStyleDialog together still give the native dialog with
            // the XP style.
            var showPrintDialog = (settings & PrintingSettings.ShowPrintDialog) != 0;
            var showPrintProgressDialog = (settings & PrintingSettings.ShowPrintProgressDialog) != 0;
            var usePrintingThread = (settings & PrintingSettings.UsePrintingThread) != 0;
            var useStandardDialog = (settings & PrintingSettings.UseStandardDialog) != 0;
            var useXpStyleDialog = (settings & PrintingSettings.UseXpStyleDialog) != 0;

            return Print(
                documentModel,
                reportModel,
                context,
                showPrintDialog,
                showPrintProgressDialog,
                usePrintingThread,
                useStandardDialog,
                useXpStyleDialog);
        }

        /// <summary>
        /// Dispatches on the concrete document model type; Rdlx models also need the report model
        /// to be an RdlReport, and any other model type throws ArgumentException.
        /// </summary>
        private static bool Print(
            this DocumentModel documentModel,
            ReportModelBase reportModel,
            IApplicationContext context,
            bool showPrintDialog,
            bool showPrintProgressDialog,
            bool usePrintingThread,
            bool useStandardDialog,
            bool useXpStyleDialog)
        {
            switch (documentModel)
            {
                case RdlxDocumentModel rdlxDocumentModel:
                    {
                        IDocumentPrintAdapter documentPrintAdapter = new RdlxDocumentModelPrintAdapter(rdlxDocumentModel, ((Internal.RdlReport)reportModel));
                        // Failure is reported through the context's error handler and ends with
                        // false, but without a dialog the inner check throws before reaching the
                        // handler.
                        if (!ValidatePrinterSettings(context, documentPrintAdapter, showPrintDialog))
                        {
                            return false;
                        }

                        // copy page setup settings
                        var pageSettingsModel = ((Internal.RdlReport)reportModel).PageSettings;

                        // Rdlx reports carry their own page setup, which is pushed onto the
                        // printer before the page-setup action and processed document read the
                        // printer's paper and orientation; Rdf documents skip this step.
                        ApplyReportPageSettingsToPrinter(documentPrintAdapter.Printer, pageSettingsModel.Orientation == GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape, pageSettingsModel.PaperSize, rdlxDocumentModel.MaxPageSize);

                        // The page-setup action is only built here; it runs later, if at all, from
                        // the custom dialog's Advanced button.
                        var setup = SetupPage(documentPrintAdapter, reportModel, context);

                        return Print(
                            documentPrintAdapter,
                            context,
                            showPrintDialog,
                            showPrintProgressDialog,
                            usePrintingThread,
                            useStandardDialog,
                            useXpStyleDialog,
                            setup);

                    }

                case RdfDocumentModel rdfDocumentModel:
                    {
                        var documentPrintAdapter = new RdfDocumentModelPrintAdapter(rdfDocumentModel);
                        if (!ValidatePrinterSettings(context, documentPrintAdapter, showPrintDialog))
                        {
                            return false;
                        }

                        var setup = SetupPage(documentPrintAdapter, reportModel, context);

                        return Print(
                            documentPrintAdapter,
                            context,
                            showPrintDialog,
                            showPrintProgressDialog,
                            usePrintingThread,
                            useStandardDialog,
                            useXpStyleDialog,
                            setup);
                    }

                default:
                    throw new ArgumentException("Invalid document model!");
            }

        }

        /// <summary>
        /// Wraps the printer check so that a false result is reported as an InvalidPrinterException
        /// through the IErrorHandler service before returning false.
        /// </summary>
        private static bool ValidatePrinterSettings(
            IApplicationContext context,
            IDocumentPrintAdapter adapter,
            bool showPrintDialog)
        {
            var errorHandler = context.ServiceContainer
                .GetService<IErrorHandler>();

            if (!ValidatePrinterSettings(adapter.Printer, showPrintDialog))
            {
                errorHandler.HandleError(new InvalidPrinterException(adapter.Printer.PrinterSettings));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies Report's Page Settings to the Printer.
        /// </summary>
        /// <param name="printer"><see cref="Printer"/> object.</param>
        /// <param name="isLandscape">True, if page is landscape; false otherwise.</param>
        /// <param name="size">Paper size.</param>
        /// <param name="maxSize">Max page size of the document.</param>
        internal static void ApplyReportPageSettingsToPrinter(
            QuaveRen.Win.Printing.Printer printer,
            bool isLandscape,
            GrapeCity.Viewer.Common.Model.PageSetup.PaperSize size,
            GrapeCity.Viewer.Common.Size maxSize)
        {
            // Orientation is set first because the width and height swap below depends on
            // printer.Landscape.
            printer.Landscape = isLandscape;

            var paperSizeUnit = size;

            var paperSizeName = paperSizeUnit.Name;

            // Sizes are converted from inches to the hundredths of an inch that
            // System.Drawing.Printing uses; a non-positive height, as for a paper without a fixed
            // height, is replaced by the document's maximum page height scaled the same way.
            int width = (int)Math.Round(paperSizeUnit.GetSizeIn().Width * 100.0),
                height = (int)Math.Round(
                    paperSizeUnit.GetSizeIn().Height > 0.0 ? paperSizeUnit.GetSizeIn().Height * 100.0 : maxSize.Height * 100.0);

            // For landscape the dimensions are swapped before matching: 8.5 by 11 inches gives 850
            // by 1100, which becomes 1100 by 850.
            if (printer.Landscape)
            {
                var t = width;
                width = height;
                height = t;
            }

            // The first printer paper whose name matches, or whose exact dimensions match, is
            // used; the name match lets a printer paper be chosen even if its stored orientation
            // differs.
            var printerPaperSize = ((PrintDocument)printer).DefaultPageSettings.PrinterSettings
                .PaperSizes.Cast<System.Drawing.Printing.PaperSize>()
                .FirstOrDefault(ps => ps.PaperName == paperSizeName || (ps.Width == width && ps.Height == height));

            // When the printer lists no matching paper, a custom PaperSize with the report's name
            // and computed dimensions is assigned instead.
            printer.PaperSize = printerPaperSize ?? new System.Drawing.Printing.PaperSize(paperSizeName, width, height);
        }

        /// <summary>
        /// Returns a no-op when there is no document or it has exactly zero pages; a null page
        /// count does not equal 0, so such a document still gets the real page-setup action.
        /// </summary>
        internal static Action<PrinterSettings> SetupPage(IDocumentPrintAdapter documentPrintAdapter, ReportModelBase report, IApplicationContext context)
        {
            var document = documentPrintAdapter.DocumentModel;
            if (document == null || document.PageCount == 0)
            {
                return _ => { };
            }

            return printerSettings =>
            {
                DoSetupPage(documentPrintAdapter, report, context, document, printerSettings);
            };
        }

        /// <summary>
        /// The Windows measurement setting is "0" for metric and "1" for US units; if the locale
        /// query fails, the current region's IsMetric value is used instead.
        /// </summary>
        private static bool IsMetricSystem()
        {
            var LOCALE_IMEASURE = 13U;

            var LCID = GetUserDefaultLCID();
            var str = new StringBuilder(10);
            if (GetLocaleInfo(LCID, LOCALE_IMEASURE, str, str.Capacity) == 0)
            {
                return System.Globalization.RegionInfo.CurrentRegion.IsMetric;
            }

            return str.ToString() == "0";
        }

        /// <summary>
        /// Seeds a page-setup model from the printer settings passed by the dialog, shows a modal
        /// page setup form with a live preview, and copies the resulting options into the adapter's
        /// print options on OK.
        /// </summary>
        private static void DoSetupPage(IDocumentPrintAdapter documentPrintAdapter, ReportModelBase report, IApplicationContext context, DocumentModel document, PrinterSettings printerSettings)
        {
            var pageSetupModel = PageSetupModel.CreateDefault();
            pageSetupModel.PrinterSettings = new WindowsPrinterSettings(printerSettings);

            var printerPageSettings = printerSettings.DefaultPageSettings;

            pageSetupModel.PageSettings.PaperOrientation =
                printerPageSettings.Landscape ? GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape : GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait;

            // PaperSize dimensions are in hundredths of an inch: Letter at 850 by 1100 becomes 8.5
            // by 11 inches with the 0.01 factor, or 21.59 by 27.94 centimeters with 0.254.
            var paperSize = printerPageSettings.PaperSize;
            var metricSystem = IsMetricSystem();
            pageSetupModel.PageSettings.PaperSize =
                new GrapeCity.Viewer.Common.Model.PageSetup.PaperSize(
                    paperSize.PaperName,
                    metricSystem ? PaperSizeUnit.Centimeter : PaperSizeUnit.Inch,
                    new GrapeCity.Viewer.Common.Size(paperSize.Width, paperSize.Height) * (metricSystem ? .254 : .01));

            // The adapter's current options are loaded after paper and orientation are set, so
            // whatever LoadTo writes takes precedence over the values above.
            documentPrintAdapter.PrintOptions.LoadTo(pageSetupModel);

            // The source is wrapped in a bitmap-caching model that is disposed with the
            // subscriptions, so every preview rebuild shares it.
            var wrappedSource = new BitmapCachedDocumentModel(document);

            var pageSetupViewModel = new PageSetupViewModel(pageSetupModel, context);

            // While the view model reports an error, rebuilt documents are ignored and the preview
            // keeps its last valid document.
            Action<DocumentModel> documentProcessedHandler = processedDoc =>
            {
                if (!string.IsNullOrEmpty(pageSetupViewModel.LastError))
                {
                    return;
                }

                pageSetupModel.Document = processedDoc;
            };

            // Any property change on the watched settings rebuilds the preview from the cached
            // source; the property name itself is not used.
            Action<string> action = propName =>
            {
                DocumentChangeHandler(report, pageSetupModel, wrappedSource, documentProcessedHandler, () =>
                {

                });
            };

            // Each Observe result is kept so that all change subscriptions are removed after the
            // form closes; otherwise they would keep rebuilding a preview nobody shows.
            var disposables = new DisposablesCollection();
            disposables.Add(wrappedSource);
            disposables.Add(pageSetupModel.Observe(m => m.Watermark, w => w.Listen(action)));
            disposables.Add(pageSetupModel.Observe(m => m.LayoutSettings, ls => ls.Listen(action)));
            disposables.Add(pageSetupModel.Observe(m => m.PageSettings, ps => ps.Listen(action)));

            // Without a print window service the form is shown without TopMost.
            var service = context.ServiceContainer.GetService<IPrintWindowService>();
            var topMost = false;
            if (service != null)
            {
                topMost = service.TopMost;
            }

            var pageSetupForm = new PageSetupForm(pageSetupViewModel, topMost);

            // Builds the first preview before the form is shown, since the subscriptions only
            // react to later changes.
            DocumentChangeHandler(report, pageSetupModel, wrappedSource, documentProcessedHandler, () =>
            {
            });

            // Print options are copied back only on OK; the subscriptions and the form are
            // disposed on both paths.
            if (pageSetupForm.ShowDialog() == DialogResult.OK)
            {
                documentPrintAdapter.PrintOptions.LoadFrom(pageSetupModel);
            }
            disposables.Dispose();
            pageSetupForm.Dispose();
        }

        /// <summary>
        /// Builds a page processor document from the page-setup model's current options and paper
        /// and passes it to callback; the null checks run before any work, so a missing argument
        /// throws ArgumentNullException.
        /// </summary>
        private static void DocumentChangeHandler(ReportModelBase reportModel, PageSetupModel pageSetupModel, DocumentModel sourceDoc, Action<DocumentModel> callback, Action loadCompletedCallback)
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
                throw new ArgumentNullException("");
            }

            // The as-cast yields null for a source that is not an IPageDocument, and
            // pageInfoProvider would then fail on the first valid index.
            var sourceAsPageModel = (sourceDoc as IPageDocument);
            var layoutModel = pageSetupModel.LayoutSettings;

            // The load-completed callback is registered on every call; both callers in this code
            // pass an empty action.
            ViewerApi.OnLoadCompleted(reportModel, loadCompletedCallback);

            var pageInfoProvider = new Func<int, DocumentModel.PaperInfo>(i =>
            {
                return i >= 0 && i < sourceDoc.PageCount
                    ? sourceAsPageModel.GetPage(i).PaperInfo
                    : DocumentModel.PaperInfo.Empty;
            });

            // Print options are rebuilt from the model on each call and the paper size is taken in
            // inches, so each change in the form reaches the layout strategy.
            var factory = new PageLayoutStrategyFactory
            {
                PrintOptions = GrapeCity.QuaveRen.Printing.PrintOptions.CreateDefault().LoadFrom(pageSetupModel),
                GetPageInfoFunction = pageInfoProvider,
                PaperInfo = new DocumentModel.PaperInfo(
                    size: pageSetupModel.PageSettings.PaperSize.GetSizeIn(),
                    landscape: pageSetupModel.PageSettings.PaperOrientation == GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape),
            };

            // A processed document is produced now unless the layout is a booklet on a fully
            // loaded source; for a booklet on a source with 3 of 10 pages loaded, a document is
            // produced now with IsBookletLoadInProgress true.
            if (layoutModel.PageScaling != PageScalingMode.Booklet || sourceDoc.PageCount < sourceDoc.TotalPageCount)
            {
                factory.IsBookletLoadInProgress = sourceDoc.PageCount < sourceDoc.TotalPageCount && sourceDoc.PageCount != sourceDoc.TotalPageCount;

                var pageLayoutStrategy = factory.GetPageLayoutStrategy(sourceDoc);

                callback(new PageProcessorDocument(
                    sourceDoc,
                    pageLayoutStrategy,
                    layoutModel.IsPrintPageBorder,
                    pageSetupModel.Watermark));
            }


            // For booklets a second build is deferred until the report finishes loading, then made
            // with IsBookletLoadInProgress false, so the preview sees the whole page set.
            if (layoutModel.PageScaling == PageScalingMode.Booklet)
            {
                Action action = () =>
                {
                    factory.IsBookletLoadInProgress = false;

                    var pageLayoutStrategy = factory.GetPageLayoutStrategy(sourceDoc);

                    callback(new PageProcessorDocument(
                        sourceDoc,
                        pageLayoutStrategy,
                        layoutModel.IsPrintPageBorder,
                        pageSetupModel.Watermark));
                };

                ViewerApi.OnLoadCompleted(reportModel, action);
            }
        }
    }
}
