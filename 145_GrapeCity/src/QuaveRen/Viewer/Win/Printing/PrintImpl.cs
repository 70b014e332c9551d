/*
 * Prints section (RDF) and RDLX document models through System.Drawing printing. The extension
 * Print picks a print adapter by the model's type, checks the printer, and for RDLX first copies
 * the report's orientation and paper onto the printer. It then builds a page-setup callback that
 * is passed to the print dialog. The core Print shows the dialog if asked, lays the document out
 * again for the chosen paper and print options, fits the printer's page range to the result, and
 * hands the pages to a DocumentPrinter. The page-setup path opens a form whose model edits keep
 * rebuilding a preview document through DocumentChangeHandler, and on OK it writes the model back
 * into the adapter's print options.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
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
using PaperSize = System.Drawing.Printing.PaperSize;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
  /// <summary>
  /// Every member is static and the class keeps no fields, so calls share state only through the
  /// adapter, printer and model objects passed to them.
  /// </summary>
  internal static class PrintImpl
  {
    /// <summary>
    /// The context's report for DocumentFormat.Rdf is cast to RdfDocumentReport, so any other
    /// returned type throws InvalidCastException. The section document instance is then loaded into
    /// that report and returned as a ReportModelBase.
    /// </summary>
    internal static ReportModelBase CreateReport(
      SectionDocument sectionDocument,
      IApplicationContext context)
    {
      RdfDocumentReport report = (RdfDocumentReport)context.CreateReport(DocumentFormat.Rdf);
      report.LoadFromInstance(sectionDocument);
      return (ReportModelBase)report;
    }

    /// <summary>
    /// Returns false when the printer check fails or the dialog is cancelled, and throws
    /// ReportException when the laid-out document has no page count or fewer than one page. The
    /// dialog runs before CreateProcessedDocument so that the paper and orientation the user picks
    /// decide the layout.
    /// </summary>
    internal static bool Print(
      IDocumentPrintAdapter documentPrintAdapter,
      bool showPrintDialog,
      bool showPrintProgressDialog,
      bool usePrintingThread,
      Action<PrinterSettings> action)
    {
      if (!ValidatePrinterSettings(documentPrintAdapter.Printer, showPrintDialog))
        return false;
      if (showPrintDialog && !PrintImpl.ShowPrintDialog(documentPrintAdapter, action))
        return false;
      // The page range below is checked against the laid-out document's page count, not the source
      // document's.
      DocumentModel document = PrintImpl.CreateProcessedDocument(documentPrintAdapter);
      int? pageCount = document.PageCount;
      if (!pageCount.HasValue || pageCount.Value < 1)
        throw new ReportException("The pages collection is empty");
      int num = document.PageCount.Value;
      Printer printer = documentPrintAdapter.Printer;
      System.Drawing.Printing.PrinterSettings printerSettings = ((PrintDocument)documentPrintAdapter.Printer).PrinterSettings;
      // Example with 4 laid-out pages: FromPage 0 becomes 1 and ToPage 9 becomes 4, while values
      // already within 1..4 are kept.
      if (printerSettings.FromPage == 0 || printerSettings.FromPage > num)
        printerSettings.FromPage = 1;
      if (printerSettings.ToPage == 0 || printerSettings.ToPage > num)
        printerSettings.ToPage = num;
      printerSettings.MinimumPage = 1;
      printerSettings.MaximumPage = num;
      ((PrintDocument)printer).DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
      // The controller is swapped only when it is one of the two QuaveRen types, so any other
      // controller set on the printer is left in place.
      if (showPrintProgressDialog)
      {
        // Example: with showPrintProgressDialog true, a plain ActiveReportPrintController is
        // replaced by the status-dialog variant, and with it false the swap goes the other way.
        if (printer.PrintController is ActiveReportPrintController)
          printer.PrintController = (PrintController)new ActiveReportPrintControllerWithStatusDialog();
      }
      else if (printer.PrintController is ActiveReportPrintControllerWithStatusDialog)
        printer.PrintController = (PrintController)new ActiveReportPrintController();
      // The `as` cast yields null when the laid-out document does not implement IPageDocument, and
      // that value goes straight into DocumentPrinter. The renderer is built from the same
      // laid-out object.
      GrapeCity.Viewer.Common.Model.IPageDocument pageDocument = (object)document as GrapeCity.Viewer.Common.Model.IPageDocument;
      IDocumentRenderer documentRenderer = PrintExtension.CreatePrintContext().CreateRenderer(document);
      DocumentPrinter documentPrinter = new DocumentPrinter(pageDocument, documentRenderer, documentPrintAdapter.Printer);
      documentPrinter.Print(usePrintingThread);
      return true;
    }

    /// <summary>
    /// The printing and top-level-window permission demands run before the dialog is built and
    /// throw if either is denied. Any result other than OK returns false and leaves the printer
    /// unchanged. On OK the dialog's settings replace the printer's, and orientation, paper source,
    /// resolution and paper size are then copied one by one from the dialog's default page
    /// settings.
    /// </summary>
    private static bool ShowPrintDialog(
      IDocumentPrintAdapter documentPrintAdapter,
      Action<PrinterSettings> action)
    {
      new PrintingPermission(PrintingPermissionLevel.SafePrinting).Demand();
      new UIPermission(UIPermissionWindow.SafeTopLevelWindows).Demand();
      using (CustomPrintDialog printDialog = PrintImpl.BuildPrintDialog(documentPrintAdapter, action))
      {
        if (System.Windows.Forms.DialogResult.OK != printDialog.ShowDialog())
          return false;
        documentPrintAdapter.Printer.PrinterSettings = printDialog.PrinterSettings;
        documentPrintAdapter.Printer.Landscape = printDialog.PrinterSettings.DefaultPageSettings.Landscape;
        documentPrintAdapter.Printer.DefaultPageSettings.PaperSource = printDialog.PrinterSettings.DefaultPageSettings.PaperSource;
        documentPrintAdapter.Printer.DefaultPageSettings.PrinterResolution = printDialog.PrinterSettings.DefaultPageSettings.PrinterResolution;
        documentPrintAdapter.Printer.PaperSize = printDialog.PrinterSettings.DefaultPageSettings.PaperSize;
      }
      return true;
    }

    /// <summary>
    /// A null printer fails. A name that is empty or starts with '&lt;' passes even when the
    /// settings are invalid. For any other invalid printer the method throws
    /// InvalidPrinterException when no dialog will be shown, and otherwise returns false, because
    /// the inner IsValid check repeats the outer one.
    /// </summary>
    private static bool ValidatePrinterSettings(Printer printer, bool showPrintDialog)
    {
      if (printer == null)
        return false;
      bool flag = string.IsNullOrEmpty(printer.PrinterName) || printer.PrinterName[0] == '<';
      if (!printer.PrinterSettings.IsValid && !flag)
      {
        if (!showPrintDialog)
          throw new InvalidPrinterException(printer.PrinterSettings);
        if (!printer.PrinterSettings.IsValid)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Fills the dialog from the printer's current state, and ShowPrintDialog copies the same
    /// fields back on OK. When the document's page count is unknown, the print range and page
    /// limits stay as the dialog has them. The caller owns and disposes the dialog.
    /// </summary>
    internal static CustomPrintDialog BuildPrintDialog(
      IDocumentPrintAdapter documentPrintAdapter,
      Action<PrinterSettings> action)
    {
      CustomPrintDialog customPrintDialog = new CustomPrintDialog(action)
      {
        Document = documentPrintAdapter.Printer,
        AllowPrintToFile = true,
        AllowSelection = false,
        AllowSomePages = true,
        ShowNetwork = true,
        PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile
      };
      int? pageCount = documentPrintAdapter.DocumentModel.PageCount;
      if (pageCount.HasValue)
      {
        int num = documentPrintAdapter.DocumentModel.PageCount.Value;
        // Example with 10 pages: a From/To of 1..10 gives AllPages, and 2..10 or 1..9 gives
        // SomePages.
        customPrintDialog.PrinterSettings.PrintRange = PrintImpl.IsPrintRange(documentPrintAdapter.Printer, num) ? PrintRange.SomePages : PrintRange.AllPages;
        customPrintDialog.PrinterSettings.MinimumPage = 1;
        customPrintDialog.PrinterSettings.MaximumPage = num;
      }
      customPrintDialog.PrinterSettings.DefaultPageSettings.Landscape = documentPrintAdapter.Printer.Landscape;
      customPrintDialog.PrinterSettings.DefaultPageSettings.PaperSize = documentPrintAdapter.Printer.PaperSize;
      customPrintDialog.PrinterSettings.DefaultPageSettings.PaperSource = documentPrintAdapter.Printer.DefaultPageSettings.PaperSource;
      customPrintDialog.PrinterSettings.DefaultPageSettings.PrinterResolution = documentPrintAdapter.Printer.DefaultPageSettings.PrinterResolution;
      customPrintDialog.PrinterSettings.DefaultPageSettings.Color = documentPrintAdapter.Printer.DefaultPageSettings.Color;
      return customPrintDialog;
    }

    /// <summary>
    /// The source model is cast to IPageDocument and throws if it is not one. The layout strategy
    /// gets the adapter's print options, a lookup for each page's paper, and the printer's paper
    /// size and orientation. The result wraps the source with that strategy and with the
    /// page-border and watermark options.
    /// </summary>
    private static DocumentModel CreateProcessedDocument(IDocumentPrintAdapter documentPrintAdapter)
    {
      GrapeCity.Viewer.Common.Model.IPageDocument pageDocument = (GrapeCity.Viewer.Common.Model.IPageDocument) documentPrintAdapter.DocumentModel;
      PageLayoutStrategyFactory strategyFactory = new PageLayoutStrategyFactory()
      {
        PrintOptions = documentPrintAdapter.PrintOptions,
        GetPageInfoFunction = (Func<int, DocumentModel.PaperInfo>) (i =>
        {
          // Example with PageCount 3: index 2 returns that page's paper info, while -1 or 3
          // returns PaperInfo.Empty. Empty is also returned for every index while the count is
          // unknown.
          if (0 <= i)
          {
            int? pageCount = documentPrintAdapter.DocumentModel.PageCount;
            if (pageCount.HasValue && i < pageCount.Value)
              return pageDocument.GetPage(i).PaperInfo;
          }
          return DocumentModel.PaperInfo.Empty;
        }),
        PaperInfo = new DocumentModel.PaperInfo(new GrapeCity.Viewer.Common.Size(documentPrintAdapter.Printer.PaperWidth, documentPrintAdapter.Printer.PaperHeight), documentPrintAdapter.Printer.Landscape)
      };
      IPageLayoutStrategy strategy = strategyFactory.GetPageLayoutStrategy(documentPrintAdapter.DocumentModel);
      GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions printOptions = documentPrintAdapter.PrintOptions;
      return (DocumentModel) new GrapeCity.QuaveRen.Viewer.Win.PageProcessor.PageProcessorDocument(documentPrintAdapter.DocumentModel, strategy, printOptions.PrintPageBorder, printOptions.Watermark);
    }

    /// <summary>
    /// A range counts as custom when it differs from 1..pageCount in either bound. A null printer
    /// never counts.
    /// </summary>
    private static bool IsPrintRange(Printer printer, int pageCount)
    {
      if (printer == null)
        return false;
      int fromPage = printer.PrinterSettings.FromPage;
      int toPage = printer.PrinterSettings.ToPage;
      return fromPage != 1 || toPage != pageCount;
    }

    /// <summary>
    /// Selects the RDLX or RDF print adapter and throws ArgumentException for any other model type.
    /// On the RDLX path reportModel must be an RdlReport or the cast throws. On the RDF path it is
    /// used only for page setup.
    /// </summary>
    internal static bool Print(
      this DocumentModel documentModel,
      ReportModelBase reportModel,
      IApplicationContext context,
      bool showPrintDialog,
      bool showPrintProgressDialog,
      bool usePrintingThread)
    {
      IErrorHandler service = context.ServiceContainer.GetService<IErrorHandler>();
      RdlxDocumentModel rdlxDocumentModel = documentModel as RdlxDocumentModel;
      if (rdlxDocumentModel != null)
      {
        RdlxDocumentModelPrintAdapter printAdapter1 = new RdlxDocumentModelPrintAdapter(rdlxDocumentModel, (RdlReport)reportModel);
        // A printer that fails the check is reported to the IErrorHandler before returning false.
        // When no dialog is requested, an invalid named printer throws from
        // ValidatePrinterSettings and never reaches the handler.
        if (!PrintImpl.ValidatePrinterSettings(printAdapter1.Printer, showPrintDialog))
        {
          service.HandleError((Exception)new InvalidPrinterException(printAdapter1.Printer.PrinterSettings));
          return false;
        }
        // The report's page settings are applied before SetupPage and Print, so the dialog and the
        // layout both start from the report's orientation and paper.
        PrintImpl.ApplyReportPageSettingsToPrinter(printAdapter1.Printer, (RdlReport)reportModel);
        Action<PrinterSettings> action = PrintImpl.SetupPage((IDocumentPrintAdapter)printAdapter1, reportModel, context);
        return PrintImpl.Print((IDocumentPrintAdapter)printAdapter1, showPrintDialog, showPrintProgressDialog, usePrintingThread, action);
      }
      RdfDocumentModel rdfDocumentModel = documentModel as RdfDocumentModel;
      if (rdfDocumentModel == null)
        throw new ArgumentException("Invalid document model!");
      RdfDocumentModelPrintAdapter printAdapter2 = new RdfDocumentModelPrintAdapter(rdfDocumentModel);
      if (!PrintImpl.ValidatePrinterSettings(printAdapter2.Printer, showPrintDialog))
      {
        service.HandleError((Exception)new InvalidPrinterException(printAdapter2.Printer.PrinterSettings));
        return false;
      }
      Action<PrinterSettings> pageAction = PrintImpl.SetupPage((IDocumentPrintAdapter)printAdapter2, reportModel, context);
      return PrintImpl.Print((IDocumentPrintAdapter)printAdapter2, showPrintDialog, showPrintProgressDialog, usePrintingThread, pageAction);
    }

    /// <summary>
    /// Sizes are converted to hundredths of an inch and swapped for landscape. Example: 8.5 x 11 in
    /// gives 850 x 1100, or 1100 x 850 when landscape. The first printer paper whose name matches,
    /// or whose width and height both match, is used; otherwise a custom PaperSize with those
    /// values is created.
    /// </summary>
    private static void ApplyReportPageSettingsToPrinter(Printer printer, RdlReport report)
    {
      printer.Landscape = report.PageSettings.Orientation == GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape;
      string name = report.PageSettings.PaperSize.Name;
      int width = (int) Math.Round(report.PageSettings.PaperSize.GetSizeIn().Width * 100.0);
      int height = (int) Math.Round(report.PageSettings.PaperSize.GetSizeIn().Height * 100.0);
      if (printer.Landscape)
      {
        int num = width;
        width = height;
        height = num;
      }
      PaperSize paperSize = ((IEnumerable<PaperSize>) printer.DefaultPageSettings.PrinterSettings.PaperSizes.Cast<PaperSize>()).FirstOrDefault<PaperSize>((Func<PaperSize, bool>) (ps => ps.PaperName == name || ps.Width == width && ps.Height == height));
      printer.PaperSize = paperSize ?? new PaperSize(name, width, height);
    }

    /// <summary>
    /// A missing document or a page count of exactly 0 gives a callback that does nothing. A null
    /// page count is not equal to 0, so it still gets the real page-setup callback. The document is
    /// captured when the callback is created, not when it runs.
    /// </summary>
    internal static Action<PrinterSettings> SetupPage(
      IDocumentPrintAdapter documentPrintAdapter,
      ReportModelBase report,
      IApplicationContext context)
    {
      DocumentModel document = documentPrintAdapter.DocumentModel;
      if (document == null || document.PageCount == 0)
        return (Action<PrinterSettings>) (_ => { });
      return (Action<PrinterSettings>) (printerSettings => PrintImpl.DoSetupPage(documentPrintAdapter, report, context, document, printerSettings));
    }

    /// <summary>
    /// Builds a page-setup model from the printer settings the callback receives, together with the
    /// adapter's current print options. The paper size is converted from hundredths of an inch, for
    /// example 850 x 1100 to 8.5 x 11 in US units. The source is wrapped in a bitmap-cached model
    /// for the preview.
    /// </summary>
    private static void DoSetupPage(
      IDocumentPrintAdapter documentPrintAdapter,
      ReportModelBase report,
      IApplicationContext context,
      DocumentModel document,
      System.Drawing.Printing.PrinterSettings printerSettings)
    {
      GrapeCity.Viewer.Common.Model.PageSetup.PageSetupModel model = GrapeCity.Viewer.Common.Model.PageSetup.PageSetupModel.CreateDefault();
      model.PrinterSettings = new WindowsPrinterSettings(printerSettings);
      System.Drawing.Printing.PageSettings defaultPageSettings = printerSettings.DefaultPageSettings;
      model.PageSettings.PaperOrientation = defaultPageSettings.Landscape ? GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape : GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait;
      System.Drawing.Printing.PaperSize paperSize = defaultPageSettings.PaperSize;
      model.PageSettings.PaperSize = new GrapeCity.Viewer.Common.Model.PageSetup.PaperSize(paperSize.PaperName, PaperSizeUnit.US, new GrapeCity.Viewer.Common.Size((double) paperSize.Width, (double) paperSize.Height) * 0.01);
      PrintOptionsExtension.LoadTo(documentPrintAdapter.PrintOptions, model);
      BitmapCachedDocumentModel wrappedSource = new BitmapCachedDocumentModel(document);
      PageSetupViewModel pageSetupViewModel = new PageSetupViewModel(model, context);
      // While the view model reports an error, new laid-out documents are ignored, so the model
      // keeps the last preview that was built without error.
      Action<DocumentModel> documentProcessedHandler = (Action<DocumentModel>) (processedDoc =>
      {
        if (!string.IsNullOrEmpty(pageSetupViewModel.LastError))
          return;
        model.Document = processedDoc;
      });
      // Any change in the watermark, layout or page settings rebuilds the preview from the cached
      // source. The string argument from the listener is not used.
      Action<string> action = (Action<string>) (_ => PrintImpl.DocumentChangeHandler(report, model, (DocumentModel) wrappedSource, documentProcessedHandler, (Action) (() => { })));
      // The cached source and all three subscriptions are disposed when this block ends, whether
      // the form returns OK or is cancelled.
      using (DisposablesCollection disposablesCollection = new DisposablesCollection()
      {
        (IDisposable) wrappedSource,
        model.Observe<GrapeCity.Viewer.Common.Model.PageSetup.PageSetupModel, WatermarkSettingsModel>((Expression<Func<GrapeCity.Viewer.Common.Model.PageSetup.PageSetupModel, WatermarkSettingsModel>>) (m => m.Watermark), (Func<WatermarkSettingsModel, IDisposable>) (w => w.Listen(action))),
        model.Observe<GrapeCity.Viewer.Common.Model.PageSetup.PageSetupModel, LayoutSettingsModel>((Expression<Func<GrapeCity.Viewer.Common.Model.PageSetup.PageSetupModel, LayoutSettingsModel>>) (m => m.LayoutSettings), (Func<LayoutSettingsModel, IDisposable>) (ls => ls.Listen(action))),
        model.Observe<GrapeCity.Viewer.Common.Model.PageSetup.PageSetupModel, PageSettingsModel>((Expression<Func<GrapeCity.Viewer.Common.Model.PageSetup.PageSetupModel, PageSettingsModel>>) (m => m.PageSettings), (Func<PageSettingsModel, IDisposable>) (ps => ps.Listen(action)))
      })
      {
        PageSetupForm pageSetupForm = new PageSetupForm(pageSetupViewModel);
        // Builds the first preview before the form is shown, because the listeners react only to
        // later edits.
        PrintImpl.DocumentChangeHandler(report, model, (DocumentModel) wrappedSource, documentProcessedHandler, (Action) (() => { }));
        // On cancel the adapter's print options stay as they were. Only OK copies the edited model
        // back into them.
        if (System.Windows.Forms.DialogResult.OK != pageSetupForm.ShowDialog())
        {
          pageSetupForm.Dispose();
          return;
        }
        PrintOptionsExtension.LoadFrom(documentPrintAdapter.PrintOptions, model);
        pageSetupForm.Dispose();
      }
    }

    /// <summary>
    /// Lays out the source with fresh default print options loaded from the page-setup model, not
    /// with the adapter's options, and passes each laid-out document to the callback. The
    /// load-completed callback is also registered with the report here.
    /// </summary>
    private static void DocumentChangeHandler(
      ReportModelBase reportModel,
      GrapeCity.Viewer.Common.Model.PageSetup.PageSetupModel pageSetupModel,
      DocumentModel sourceDoc,
      Action<DocumentModel> callback,
      Action loadCompletedCallback)
    {
      if (reportModel == null)
        throw new ArgumentNullException(nameof (reportModel));
      if (pageSetupModel == null)
        throw new ArgumentNullException(nameof (pageSetupModel));
      if (sourceDoc == null)
        throw new ArgumentNullException("");
      // The paper lookup below follows the same index rules as the one in CreateProcessedDocument,
      // but reads from this source document.
      GrapeCity.Viewer.Common.Model.IPageDocument pageDoc = sourceDoc as GrapeCity.Viewer.Common.Model.IPageDocument;
      LayoutSettingsModel settings = pageSetupModel.LayoutSettings;
      ViewerApi.OnLoadCompleted(reportModel, loadCompletedCallback);
      Func<int, DocumentModel.PaperInfo> func = (Func<int, DocumentModel.PaperInfo>) (i =>
      {
        if (0 <= i)
        {
          int? pageCount = sourceDoc.PageCount;
          if (pageCount.HasValue && i < pageCount.Value)
            return pageDoc.GetPage(i).PaperInfo;
        }
        return DocumentModel.PaperInfo.Empty;
      });
      PageLayoutStrategyFactory strategyFactory = new PageLayoutStrategyFactory();
      strategyFactory.PrintOptions = PrintOptionsExtension.LoadFrom(GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions.CreateDefault(), pageSetupModel);
      strategyFactory.GetPageInfoFunction = func;
      GrapeCity.Viewer.Common.Model.PageSetup.PaperSize paperSize = pageSetupModel.PageSettings.PaperSize;
      strategyFactory.PaperInfo = new DocumentModel.PaperInfo(paperSize.GetSizeIn(), pageSetupModel.PageSettings.PaperOrientation == GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape);
      int? pageCount1 = sourceDoc.PageCount;
      int? totalPageCount = sourceDoc.TotalPageCount;
      // Example: PageCount 5 with TotalPageCount 20 means loading is still in progress, while 20
      // of 20, or either count unknown, does not.
      bool flag = totalPageCount.HasValue && pageCount1.HasValue && pageCount1.GetValueOrDefault() < totalPageCount.GetValueOrDefault();
      // A non-booklet layout, or a booklet whose source is still loading, is built at once. The
      // in-progress flag is set only in the loading case.
      if (settings.PageScaling != GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.Booklet || flag)
      {
        strategyFactory.IsBookletLoadInProgress = flag;
        IPageLayoutStrategy strategy = strategyFactory.GetPageLayoutStrategy(sourceDoc);
        DocumentModel processedDoc = (DocumentModel) new GrapeCity.QuaveRen.Viewer.Win.PageProcessor.PageProcessorDocument(sourceDoc, strategy, settings.IsPrintPageBorder, pageSetupModel.Watermark);
        callback(processedDoc);
      }
      // Non-booklet layouts end after this single immediate callback.
      if (settings.PageScaling != GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.Booklet)
        return;
      // The final booklet layout is built with the in-progress flag cleared, and it reads the
      // current page count at the time it runs.
      Action bookletCallback = (Action) (() =>
      {
        strategyFactory.IsBookletLoadInProgress = false;
        IPageLayoutStrategy strategy = strategyFactory.GetPageLayoutStrategy(sourceDoc);
        DocumentModel processedDoc = (DocumentModel) new GrapeCity.QuaveRen.Viewer.Win.PageProcessor.PageProcessorDocument(sourceDoc, strategy, settings.IsPrintPageBorder, pageSetupModel.Watermark);
        callback(processedDoc);
      });
      ViewerApi.OnLoadCompleted(reportModel, bookletCallback);
    }
  }
}
