/*
 * Prints a viewer document model. The extension Print overloads turn flags into booleans and
 * choose a print adapter by model type: RDLX, with a separate adapter for an Ars page report, or
 * RDF. They validate the printer, copy report orientation and paper onto it, and build a
 * page-setup callback. The core Print checks the printer again and can show a native or custom
 * print dialog, writing its choices back onto the adapter's Printer. It then lays the pages out
 * for the printer paper, clamps the page range, swaps the print controller and hands the pages to
 * a DocumentPrinter. The adapter's Printer and PrintOptions are the shared state that every step
 * reads and changes.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.PageProcessor;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common.ViewModel;
using Action = System.Action;
using Orientation = GrapeCity.Viewer.Common.Model.PageSetup.Orientation;
using Size = GrapeCity.Viewer.Common.Size;
using PaperSize = System.Drawing.Printing.PaperSize;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Printing;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    using PrinterSettings = System.Drawing.Printing.PrinterSettings;
    using PageSettings = System.Drawing.Printing.PageSettings;
    using Margins = System.Drawing.Printing.Margins;
    // The Open XML package's root namespace DocumentFormat would be found first.
    using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;
    /// <summary>
    /// Holds no fields of its own; all state lives on the adapter's Printer and PrintOptions, or on
    /// the settings objects passed in.
    /// </summary>
    static class PrintImpl
    {
        /// <summary>
        /// Used by IsMetricSystem, with GetLocaleInfo, to read the current user's measurement
        /// setting.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetUserDefaultLCID();

        [DllImport("kernel32.dll")]
        public static extern int GetLocaleInfo(uint Locale, uint LCType,
            [Out] StringBuilder lpLCData, int cchData);

        /// <summary>
        /// Asks the context for an RDF-format report and loads the section document into it; the
        /// cast throws InvalidCastException if the context returns any other report type.
        /// </summary>
        internal static ReportModelBase CreateReport(SectionDocument sectionDocument, IApplicationContext context)
        {
            var result = (RdfDocumentReport)context.CreateReport(DocumentFormat.Rdf);
            result.LoadFromInstance(sectionDocument);
            return result;
        }

        /// <summary>
        /// Returns false when the printer check fails or the dialog is cancelled, throws
        /// ReportException when the laid-out document has no pages, and returns true once the pages
        /// are handed to the printer.
        /// </summary>
        internal static bool Print(IDocumentPrintAdapter documentPrintAdapter, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog, bool useXpStyleDialog, Action<PrinterSettings> action)
        {
            // Without a dialog, an invalid non-virtual printer throws InvalidPrinterException here
            // instead of returning false.
            if (!ValidatePrinterSettings(documentPrintAdapter.Printer, showPrintDialog))
            {
                return false;
            }

            if (showPrintDialog && !ShowPrintDialog(documentPrintAdapter, action, useStandardDialog, useXpStyleDialog))
            {
                return false;
            }

            // The page count used from here on is that of the laid-out document, which the layout
            // strategy may make differ from the source model's count.
            var document = CreateProcessedDocument(documentPrintAdapter);
            if (!document.PageCount.HasValue || document.PageCount < 1)
            {
                throw new ReportException("The pages collection is empty");
            }

            var pageCount = document.PageCount.Value;
            var printer = documentPrintAdapter.Printer;
            var printerSettings = documentPrintAdapter.Printer.PrinterSettings;
            // Out-of-range bounds are reset: with 4 pages, FromPage 0 becomes 1 and ToPage 9
            // becomes 4, while FromPage 3 and ToPage 4 are kept.
            if (printerSettings.FromPage == 0 || printerSettings.FromPage > pageCount)
            {
                printerSettings.FromPage = 1;
            }

            if (printerSettings.ToPage == 0 || printerSettings.ToPage > pageCount)
            {
                printerSettings.ToPage = pageCount;
            }

            printerSettings.MinimumPage = 1;
            printerSettings.MaximumPage = pageCount;
            // The laid-out document was sized against the printer's full PaperWidth and
            // PaperHeight, and the printer's default margins are set to zero here.
            printer.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            // Only these two exact controller types are swapped, plain to status-dialog or back,
            // so any other controller set on the printer is left as it is.
            if (showPrintProgressDialog)
            {
                if (printer.PrintController is ActiveReportPrintController)
                {
                    printer.PrintController = new ActiveReportPrintControllerWithStatusDialog();
                }
            }
            else if (printer.PrintController is ActiveReportPrintControllerWithStatusDialog)
            {
                printer.PrintController = new ActiveReportPrintController();
            }

            var source = document as IPageDocument;
            // The renderer targets the paper device, and usePrintingThread is passed on to
            // DocumentPrinter.Print unchanged.
            var renderer = PrintExtension.CreatePrintContext().CreateRenderer(document, DeviceKind.Paper);
            var docPrinter = new DocumentPrinter(source, renderer, documentPrintAdapter.Printer);
            docPrinter.Print(usePrintingThread);
            return true;
        }

        /// <summary>
        /// Both permission demands run before any dialog, so a denied demand throws before anything
        /// is shown. On OK the dialog's settings replace the printer's; on cancel the method
        /// returns false and the printer is left unchanged.
        /// </summary>
        private static bool ShowPrintDialog(IDocumentPrintAdapter documentPrintAdapter, Action<PrinterSettings> action, bool useStandardDialog, bool useXpStyleDialog)
        {
            new PrintingPermission(PrintingPermissionLevel.SafePrinting).Demand();
            new UIPermission(UIPermissionWindow.SafeTopLevelWindows).Demand();
            // Either standard flag picks the framework PrintDialog, and the XP-style flag only
            // sets UseEXDialog; with neither flag the custom dialog with the advanced-button
            // action is used.
            if (useStandardDialog || useXpStyleDialog)
            {
                using (var nativeDialog = BuildNativePrintDialog(documentPrintAdapter))
                {
                    nativeDialog.UseEXDialog = useXpStyleDialog;
                    if (DialogResult.OK != nativeDialog.ShowDialog()) return false;

                    // Landscape and PaperSize are read from the dialog's default page settings
                    // after PrinterSettings is assigned, so the printer carries the paper choice
                    // made in the dialog.
                    documentPrintAdapter.Printer.PrinterSettings = nativeDialog.PrinterSettings;
                    documentPrintAdapter.Printer.Landscape = nativeDialog.PrinterSettings.DefaultPageSettings.Landscape;
                    documentPrintAdapter.Printer.PaperSize = nativeDialog.PrinterSettings.DefaultPageSettings.PaperSize;
                }
            }
            else
            {
                using (var dialog = BuildPrintDialog(documentPrintAdapter, action))
                {
                    if (DialogResult.OK != dialog.ShowDialog()) return false;

                    documentPrintAdapter.Printer.PrinterSettings = dialog.PrinterSettings;
                    documentPrintAdapter.Printer.Landscape = dialog.PrinterSettings.DefaultPageSettings.Landscape;
                    documentPrintAdapter.Printer.PaperSize = dialog.PrinterSettings.DefaultPageSettings.PaperSize;
                }
            }

            return true;
        }

        /// <summary>
        /// A null printer gives false. A valid or virtual printer gives true. An invalid
        /// non-virtual printer throws when no dialog will be shown and gives false when one will.
        /// </summary>
        private static bool ValidatePrinterSettings(Printer printer, bool showPrintDialog)
        {
            if (printer == null) return false;

            if (!printer.PrinterSettings.IsValid && !printer.IsVirtual)
            {
                if (!showPrintDialog) throw new InvalidPrinterException(printer.PrinterSettings);
                else if (!printer.PrinterSettings.IsValid) return false;
            }

            return true;
        }

        /// <summary>
        /// Points the dialog at the adapter's printer, clamps its page range to the source model's
        /// count, and copies orientation and paper onto its default page settings.
        /// </summary>
        internal static PrintDialog BuildNativePrintDialog(IDocumentPrintAdapter documentPrintAdapter)
        {
            var result = new PrintDialog
                {
                    AllowPrintToFile = true,
                    AllowSelection = false,
                    AllowSomePages = true,
                    ShowNetwork = true,
                    Document = documentPrintAdapter.Printer,
                    PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile
                };

            SetPrinterSettings(result.PrinterSettings, documentPrintAdapter);
            SetPaperSettings(result.PrinterSettings.DefaultPageSettings, documentPrintAdapter);
            return result;
        }

        /// <summary>
        /// Differs from BuildNativePrintDialog in passing the advanced-button action and in
        /// replacing the dialog's default page settings through SetDefaultPageSettings.
        /// </summary>
        internal static CustomPrintDialog BuildPrintDialog(IDocumentPrintAdapter documentPrintAdapter,
                                                          Action<PrinterSettings> advancedButtonAction)
        {
            var result = new CustomPrintDialog
                {
                    AllowPrintToFile = true,
                    AllowSelection = false,
                    AllowSomePages = true,
                    ShowNetwork = true,
                    Document = documentPrintAdapter.Printer,
                    PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile,
                    AdvancedButtonAction = advancedButtonAction
                };
            SetPrinterSettings(result.PrinterSettings, documentPrintAdapter);
            SetDefaultPageSettings(result.PrinterSettings, documentPrintAdapter);
            return result;
        }

        /// <summary>
        /// Uses the source model's page count, not the laid-out count; when that count is null, the
        /// range is left as it is.
        /// </summary>
        private static void SetPrinterSettings(PrinterSettings printerSettings, IDocumentPrintAdapter documentPrintAdapter)
        {
            if (documentPrintAdapter.DocumentModel.PageCount.HasValue)
            {
                var pageCount = documentPrintAdapter.DocumentModel.PageCount.Value;
                if (printerSettings.FromPage == 0 || printerSettings.FromPage > pageCount)
                {
                    printerSettings.FromPage = 1;
                }

                if (printerSettings.ToPage == 0 || printerSettings.ToPage > pageCount)
                {
                    printerSettings.ToPage = pageCount;
                }

                printerSettings.MinimumPage = 1;
                printerSettings.MaximumPage = pageCount;
            }
        }

        /// <summary>
        /// Tries to replace the private defaultPageSettings field with a clone of the printer's
        /// default page settings, with landscape and paper applied. Cloning leaves the printer's
        /// own page settings unchanged. If setting the field throws, or the field is absent, the
        /// values are copied onto the existing page settings instead.
        /// </summary>
        private static void SetDefaultPageSettings(PrinterSettings printerSettings, IDocumentPrintAdapter documentPrintAdapter)
        {
            var field = typeof(PrinterSettings).GetField("defaultPageSettings", BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
            {// Not all version of .net Framework has defaultPageSettings field
                try
                {
                    var newPageSettings = (PageSettings)documentPrintAdapter.Printer.DefaultPageSettings.Clone();
                    SetPaperSettings(newPageSettings, documentPrintAdapter);
                    field.SetValue(printerSettings, newPageSettings);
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
        /// Copies paper source, resolution and color from the printer, then orientation and paper
        /// size through SetPaperSettings.
        /// </summary>
        private static void SetPageSettings(PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
        {
            pageSettings.PaperSource = documentPrintAdapter.Printer.DefaultPageSettings.PaperSource;
            pageSettings.PrinterResolution = documentPrintAdapter.Printer.DefaultPageSettings.PrinterResolution;
            pageSettings.Color = documentPrintAdapter.Printer.DefaultPageSettings.Color;
            SetPaperSettings(pageSettings, documentPrintAdapter);
        }

        private static void SetPaperSettings(PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
        {
            // Landscape is set before PaperSize, and both come from the adapter's Printer rather
            // than from its page settings.
            pageSettings.Landscape = documentPrintAdapter.Printer.Landscape;
            pageSettings.PaperSize = documentPrintAdapter.Printer.PaperSize;
        }

        /// <summary>
        /// Wraps the source model in a PageProcessorDocument whose layout targets the printer's
        /// paper and follows the adapter's print options, including page border and watermark.
        /// </summary>
        private static DocumentModel CreateProcessedDocument(IDocumentPrintAdapter documentPrintAdapter)
        {
            var document = (IPageDocument)documentPrintAdapter.DocumentModel;
            Func<int, DocumentModel.PaperInfo> getPageInfoFunction = i =>
                {
                    // An index outside 0 to PageCount - 1 gets PaperInfo.Empty; when PageCount is
                    // null the lifted comparison is false, so every index gets Empty.
                    if (0 <= i && i < documentPrintAdapter.DocumentModel.PageCount)
                    {
                        return document.GetPage(i).PaperInfo;
                    }
                    return DocumentModel.PaperInfo.Empty;
                };

            // The target paper is the printer's full width and height with its Landscape flag, and
            // the factory picks the layout strategy from the source model.
            var factory = new PageLayoutStrategyFactory()
            {
                PrintOptions = documentPrintAdapter.PrintOptions,
                GetPageInfoFunction = getPageInfoFunction,
                PaperInfo = new DocumentModel.PaperInfo(new Size(documentPrintAdapter.Printer.PaperWidth, documentPrintAdapter.Printer.PaperHeight), documentPrintAdapter.Printer.Landscape)
            };

            var printOptions = documentPrintAdapter.PrintOptions;
            var strategy = factory.GetPageLayoutStrategy(documentPrintAdapter.DocumentModel);
            return new PageProcessorDocument(documentPrintAdapter.DocumentModel, strategy, printOptions.PrintPageBorder, printOptions.Watermark);
        }

        /// <summary>
        /// Passes false for both standard-dialog flags, so a shown dialog is the custom one.
        /// </summary>
        internal static bool Print(this DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, bool showPrintDialog,
                                  bool showPrintProgressDialog, bool usePrintingThread)
        {
            return Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread, false, false);
        }

        internal static bool Print(this DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, PrintingSettings settings)
        {
            // Each option is one bit test; for example, ShowPrintDialog | UsePrintingThread sets
            // only showPrintDialog and usePrintingThread.
            var showPrintDialog = (settings & PrintingSettings.ShowPrintDialog) != 0;
            var showPrintProgressDialog = (settings & PrintingSettings.ShowPrintProgressDialog) != 0;
            var usePrintingThread = (settings & PrintingSettings.UsePrintingThread) != 0;
            var useStandardDialog = (settings & PrintingSettings.UseStandardDialog) != 0;
            var useXpStyleDialog = (settings & PrintingSettings.UseXpStyleDialog) != 0;
            return Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog);
        }

        /// <summary>
        /// An RDLX model with an Ars page report uses the Ars adapter and that report's page
        /// settings. Any other report with an RDLX model is cast to RdlReport, which throws if it
        /// is not one. An RDF model uses the printer's own paper, and any other model throws
        /// ArgumentException.
        /// </summary>
        private static bool Print(this DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, bool showPrintDialog,
                                  bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog, bool useXpStyleDialog)
        {
            var rdlxModel = documentModel as RdlxDocumentModel;
            if (rdlxModel != null)
            {
                // A page report from the report server shares the RDLX model; its page document is its own.
                var arsReport = reportModel as Ars.Page.ArsPageDocumentReport;
                IDocumentPrintAdapter rdlxDocumentModelPrintAdapter = arsReport != null
                    ? (IDocumentPrintAdapter)new ArsDocumentModelPrintAdapter(rdlxModel, arsReport)
                    : new RdlxDocumentModelPrintAdapter(rdlxModel, (RdlReport)reportModel);

                // Validation comes before the report's page settings are applied, so a rejected
                // printer is reported and left unchanged.
                if (!ValidatePrinterSettings(context, rdlxDocumentModelPrintAdapter, showPrintDialog))
                {
                    return false;
                }

                var pageSettings = arsReport != null ? arsReport.PageSettings : ((RdlReport)reportModel).PageSettings;
                // The report's orientation and paper are put on the printer before the dialog is
                // built, so the dialog opens with them.
                ApplyReportPageSettingsToPrinter(rdlxDocumentModelPrintAdapter.Printer, pageSettings.Orientation == Orientation.Landscape, pageSettings.PaperSize);
                // This callback becomes the dialog's advanced-button action and receives the
                // dialog's PrinterSettings.
                Action<PrinterSettings> setupAction = SetupPage(rdlxDocumentModelPrintAdapter, reportModel, context);
                return Print(rdlxDocumentModelPrintAdapter, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog, setupAction);
            }

            var rdfModel = documentModel as RdfDocumentModel;
            if (rdfModel != null)
            {
                IDocumentPrintAdapter rdfDocumentModelPrintAdapter = new RdfDocumentModelPrintAdapter(rdfModel);

                if (!ValidatePrinterSettings(context, rdfDocumentModelPrintAdapter, showPrintDialog))
                {
                    return false;
                }
                Action<PrinterSettings> setupAction = SetupPage(rdfDocumentModelPrintAdapter, reportModel, context);
                return Print(rdfDocumentModelPrintAdapter, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog, setupAction);
            }

            throw new ArgumentException("Invalid document model!");
        }

        /// <summary>
        /// Only the false result is reported through the IErrorHandler. When no dialog is to be
        /// shown, the inner check throws instead, and that exception reaches the caller without
        /// going through the handler.
        /// </summary>
        private static bool ValidatePrinterSettings(IApplicationContext context, IDocumentPrintAdapter adapter, bool showPrintDialog)
        {
            var errorHandler = context.ServiceContainer.GetService<IErrorHandler>();

            if (!ValidatePrinterSettings(adapter.Printer, showPrintDialog))
            {
                errorHandler.HandleError(new InvalidPrinterException(adapter.Printer.PrinterSettings));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the printer paper whose size matches the report's paper, or builds a custom paper
        /// size with the report's name, and sets orientation first.
        /// </summary>
        private static void ApplyReportPageSettingsToPrinter(Printer printer, bool isLandscape, GrapeCity.Viewer.Common.Model.PageSetup.PaperSize size)
        {
            printer.Landscape = isLandscape;

            var paperSize = size;
            var paperSizeName = paperSize.Name;
            // PaperSize on the printer is in hundredths of an inch, so the report size, taken in
            // inches, is scaled by 100 and rounded; a 8.5 x 11 report size becomes 850 x 1100.
            var width = (int)Math.Round(paperSize.GetSizeIn().Width * 100);
            var height = (int)Math.Round(paperSize.GetSizeIn().Height * 100);

            // In landscape the two values are swapped before matching, so an 850 x 1100 report
            // paper is looked up as 1100 x 850.
            if (printer.Landscape)
            {
                var tmpWidth = width;
                width = height;
                height = tmpWidth;
            }

            // A printer paper matches by exact size in hundredths of an inch (a report's paper is named
            // "Custom", and so may be the printer's own custom size of any size); the first match wins,
            // and when none matches a custom size with the report's name is built instead.
            PaperSize psForPaperName = printer.DefaultPageSettings.PrinterSettings.PaperSizes.Cast<PaperSize>()
                .FirstOrDefault(ps => ps.Width == width && ps.Height == height);

            printer.PaperSize = psForPaperName ?? new PaperSize(paperSizeName, width, height);
        }

        /// <summary>
        /// The callback captures the document as it is now. A null document or a page count of
        /// exactly 0 gives a no-op, but a null page count does not, since null is not equal to 0.
        /// </summary>
        internal static Action<PrinterSettings> SetupPage(IDocumentPrintAdapter documentPrintAdapter, ReportModelBase report, IApplicationContext context)
        {
            var document = documentPrintAdapter.DocumentModel;
            if (document == null || document.PageCount == 0)
            {
                return _ => { };
            }

            return printerSettings => DoSetupPage(documentPrintAdapter, report, context, document, printerSettings);
        }

        /// <summary>
        /// Reads the user locale's measurement value into a 10-character buffer; if GetLocaleInfo
        /// returns 0, the current region's IsMetric is used instead.
        /// </summary>
        private static bool IsMetricSystem()
        {
            var locale = GetUserDefaultLCID();
            uint LOCALE_IMEASURE = 0xD; // local system of measurement
            var dataLength = 10;
            var builder = new StringBuilder(dataLength);

            var result = GetLocaleInfo(locale, LOCALE_IMEASURE, builder, builder.Capacity);
            if (result == 0)
            {
                return RegionInfo.CurrentRegion.IsMetric;
            }
            // Any value other than "0" is treated as US units.
            return builder.ToString() == "0"; //0 means that locale system is metric
        }

        /// <summary>
        /// Builds a page-setup model from the dialog's printer settings, shows PageSetupForm with a
        /// live preview, and writes the user's choices to PrintOptions only on OK.
        /// </summary>
        private static void DoSetupPage(IDocumentPrintAdapter documentPrintAdapter, ReportModelBase report, IApplicationContext context, DocumentModel document, PrinterSettings printerSettings)
        {
            var model = PageSetupModel.CreateDefault();
            model.PrinterSettings = new WindowsPrinterSettings(printerSettings);

            var defaultPageSettings = printerSettings.DefaultPageSettings;
            model.PageSettings.PaperOrientation = defaultPageSettings.Landscape ? Orientation.Landscape : Orientation.Portrait;
            var paperSize = defaultPageSettings.PaperSize;
            // PrinterSettings.WindowsPrinterSettings.PaperSize gets size of paper in .01 inch
            var isMetricSystem = IsMetricSystem();
            // PaperSize is always measured in 0.01 of an inch, convert it to mm's or inches
            model.PageSettings.PaperSize = new GrapeCity.Viewer.Common.Model.PageSetup.PaperSize(paperSize.PaperName, isMetricSystem ? PaperSizeUnit.Metric : PaperSizeUnit.US, new Size(paperSize.Width, paperSize.Height) * (isMetricSystem ? 0.254 : 0.01));

            //we must load saved settings from printOptions again, 
            //because user can update them in printing progress dialog since last loading action!
            documentPrintAdapter.PrintOptions.LoadTo(model);

            // Watermark, layout and page-setting changes rebuild the preview from this cached
            // wrapper of the source document; it is disposed with the subscriptions.
            var wrappedSource = new BitmapCachedDocumentModel(document);
            var pageSetupViewModel = new PageSetupViewModel(model, context);
            // While the view model reports an error, the preview keeps its last document instead
            // of taking the new one.
            Action<DocumentModel> documentProcessedHandler = processedDoc =>
                {
                    if (!string.IsNullOrEmpty(pageSetupViewModel.LastError))
                    {
                        return;
                    }
                    model.Document = processedDoc;
                };
            // The changed value passed to the handler is ignored; every change rebuilds the
            // preview from the full current model.
            Action<string> action = _ => DocumentChangeHandler(report, model, wrappedSource, documentProcessedHandler, () => { });
            var disposables = new DisposablesCollection();
            disposables.Add(wrappedSource);
            disposables.Add(model.Observe(m => m.Watermark, w => w.Listen(action)));
            disposables.Add(model.Observe(m => m.LayoutSettings, ls => ls.Listen(action)));
            disposables.Add(model.Observe(m => m.PageSettings, ps => ps.Listen(action)));

            var form = new PageSetupForm(pageSetupViewModel);
            // Builds the first preview before the form is shown, since the subscriptions fire only
            // on later changes.
            DocumentChangeHandler(report, model, wrappedSource, documentProcessedHandler, () => { });
            // Choices are saved back to the print options only on OK; on cancel they are not saved.
            // The subscriptions and the form are released on both paths.
            if (form.ShowDialog() == DialogResult.OK)
            {
                documentPrintAdapter.PrintOptions.LoadFrom(model); //save user selections
            }
            disposables.Dispose();
            form.Dispose();
        }

        /// <summary>
        /// Validates and applies changes of report settings
        /// </summary>
        /// <param name="reportModel">Report Model</param>
        /// <param name="pageSetupModel">Page Setup Model</param>
        /// <param name="sourceDoc">Source document</param>
        /// <param name="callback">Execution handler after applying settings</param>
        /// <param name="loadCompletedCallback">Action on completed load</param>
        private static void DocumentChangeHandler(ReportModelBase reportModel, PageSetupModel pageSetupModel,
            DocumentModel sourceDoc, Action<DocumentModel> callback, Action loadCompletedCallback)
        {
            if (reportModel == null)
            {
                throw new ArgumentNullException("reportModel");
            }

            if (pageSetupModel == null)
            {
                throw new ArgumentNullException("pageSetupModel");
            }

            if (sourceDoc == null)
            {
                throw new ArgumentNullException("");
            }

            // Checks run in argument order, so the first null argument gives the exception.
            var model = sourceDoc as IPageDocument;
            var settings = pageSetupModel.LayoutSettings;

            // Both callers here pass a no-op for loadCompletedCallback.
            ViewerApi.OnLoadCompleted(reportModel, loadCompletedCallback);

            // Same bounds guard as in CreateProcessedDocument, here reading pages from the
            // page-setup source document.
            Func<int, DocumentModel.PaperInfo> getPageInfoFunction = i =>
            {
                if (0 <= i && i < sourceDoc.PageCount)
                {
                    return model.GetPage(i).PaperInfo;
                }
                return DocumentModel.PaperInfo.Empty;
            };

            // Layout follows the page-setup model rather than the saved options: its options, and
            // its paper in inches with its orientation.
            var layoutStrategyFactory = new PageLayoutStrategyFactory()
            {
                PrintOptions = PrintOptions.CreateDefault().LoadFrom(pageSetupModel),
                GetPageInfoFunction = getPageInfoFunction,
                PaperInfo = new DocumentModel.PaperInfo(pageSetupModel.PageSettings.PaperSize.GetSizeIn(), pageSetupModel.PageSettings.PaperOrientation == Orientation.Landscape)
            };

            // Booklet layout needs every page, so a booklet still loading gets an interim document
            // with IsBookletLoadInProgress set, and a non-booklet layout gets its document at
            // once.
            if (settings.PageScaling != PageScalingMode.Booklet || sourceDoc.PageCount < sourceDoc.TotalPageCount)
            {
                var inProgress = sourceDoc.PageCount < sourceDoc.TotalPageCount;
                layoutStrategyFactory.IsBookletLoadInProgress = inProgress;
                var strategy = layoutStrategyFactory.GetPageLayoutStrategy(sourceDoc);

                callback(new PageProcessorDocument(sourceDoc, strategy, settings.IsPrintPageBorder, pageSetupModel.Watermark));
            }

            // For a booklet the final document is built in a load-completed callback with the flag
            // cleared. With PageCount 3 of TotalPageCount 10, the interim document comes first and
            // this one later. A fully loaded booklet gets its document only through this callback.
            if (settings.PageScaling == PageScalingMode.Booklet)
            {
                Action actionWhenLoadCompleted = () =>
                {
                    layoutStrategyFactory.IsBookletLoadInProgress = false;
                    var strategy = layoutStrategyFactory.GetPageLayoutStrategy(sourceDoc);
                    callback(new PageProcessorDocument(sourceDoc, strategy, settings.IsPrintPageBorder, pageSetupModel.Watermark));
                };

                ViewerApi.OnLoadCompleted(reportModel, actionWhenLoadCompleted);
            }
        }
    }
}
