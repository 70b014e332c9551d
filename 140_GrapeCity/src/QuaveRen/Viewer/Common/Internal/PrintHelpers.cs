/*
 * Prints report documents through Windows printing and backs the page-setup dialog that is reached
 * from the print dialog. The extension Print overloads choose a print adapter for the document
 * model type, copy the report's orientation and paper size onto the adapter's Printer, and build a
 * page-setup callback. The core Print validates the printer, then either shows the native or the
 * custom print dialog or applies the settings without a dialog. It then lays the pages out into a
 * processed document, clamps the page range and hands a paper renderer to DocumentPrinter. Every
 * step reads or mutates the same adapter Printer, so a later step sees the paper, orientation and
 * page range that earlier steps or the dialog chose.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Viewer.Common.Controls;
using GrapeCity.QuaveRen.Viewer.Common.PageProcessor;
using GrapeCity.QuaveRen.Viewer.Common.Views;
using GrapeCity.QuaveRen.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using PageSetup = GrapeCity.Viewer.Common.Model.PageSetup;
using ViewerSize = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal static class PrintHelpers
	{
		/// <summary>
		/// Supplies the locale id that IsMetricSystem passes to GetLocaleInfo.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetUserDefaultLCID")]
		public static extern uint GetUserDefaultLCID();

		/// <summary>
		/// Writes the requested locale value into lpLCData and returns the number of characters
		/// written, or 0 on failure; IsMetricSystem falls back to RegionInfo on 0.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetLocaleInfo")]
		public static extern int GetLocaleInfo(uint Locale, uint LCType,
			[Out] StringBuilder lpLCData, int cchData);

		/// <summary>
		/// Frees the DEVMODE and DEVNAMES global-memory handles that PrinterSettings.GetHdevmode
		/// and GetHdevnames allocate for the caller.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GlobalFree")]
		private static extern IntPtr GlobalFree(IntPtr hMem);

		internal static ReportModelBase CreateReport(SectionDocument sectionDocument, IApplicationContext context)
		{
			// The cast throws InvalidCastException if the context creates a report of another type
			// for the Rdf format.
			var result = (RdfDocumentReport)context.CreateReport(DocumentFormat.Rdf);
			result.LoadFromInstance(sectionDocument);
			return result;
		}

		internal static IApplicationContext CreatePrintContext()
		{
			// Builds a separate context with its own ViewerModel and a PrintDialogOwner service;
			// Print uses it only to create the paper renderer, not the caller's context.
			var container = new ViewerServiceContainer();
			container.AddService<IPrintDialogOwner>(new PrintDialogOwner());
			return new WindowsApplicationContext(new ViewerModel(), container);
		}

		/// <summary>
		/// Print the document.
		/// </summary>
		/// <param name="documentPrintAdapter">Print document</param>
		/// <param name="context"></param>
		/// <param name="showPrintDialog">Specifies whether to display "Print" dialog.</param>
		/// <param name="showPrintProgressDialog">Specifies whether or not to display "Print Status" dialog. </param>
		/// <param name="usePrintingThread">Specifies whether to print on a separate thread.</param>
		/// <param name="useStandardDialog">Specifies whether to use the standard print dialog.</param>
		/// <param name="useXpStyleDialog">Specifies whether to use operating system style dialog.</param>
		/// <param name="action"></param>
		/// <returns>Whether or not to start.</returns>
		internal static bool Print(IDocumentPrintAdapter documentPrintAdapter,
			IApplicationContext context,
			bool showPrintDialog,
			bool showPrintProgressDialog,
			bool usePrintingThread,
			bool useStandardDialog,
			bool useXpStyleDialog,
			Action<PrinterSettings> action)
		{
			// A null printer returns false. An invalid, non-virtual printer throws when no dialog
			// is requested and returns false when one is.
			if (!ValidatePrinterSettings(documentPrintAdapter.Printer, showPrintDialog))
				return false;
			if (showPrintDialog)
			{
				// A cancelled dialog returns false before any page is laid out; on OK the dialog
				// has already written its settings into the adapter's Printer.
				if (!ShowPrintDialog(documentPrintAdapter, context, action, useStandardDialog, useXpStyleDialog))
					return false;
			}
			else
			{
				// Without a dialog, the page range, paper, orientation, source, resolution and
				// colour are applied to the settings of a PrintDialogSettings bound to the
				// adapter's Printer.
				var context1 = new PrintDialogSettings { Document = documentPrintAdapter.Printer };
				SetPrinterSettings(context1.PrinterSettings, documentPrintAdapter);
				SetPageSettings(context1.PrinterSettings.DefaultPageSettings, documentPrintAdapter);
				// The handles are read from and written straight back to the same settings. The
				// finally block frees both even if a Set call throws, because SetHdevmode and
				// SetHdevnames do not take ownership of them.
				var devMode = context1.PrinterSettings.GetHdevmode();
				var devNames = context1.PrinterSettings.GetHdevnames();
				try
				{
					context1.PrinterSettings.SetHdevmode(devMode);
					context1.PrinterSettings.SetHdevnames(devNames);
				}
				finally
				{
					GlobalFree(devMode);
					GlobalFree(devNames);
				}
			}

			DocumentModel processedDocument;
			int pageCount;

			// An unknown or zero page count throws rather than returning false, so callers see an
			// exception for an empty document.
			processedDocument = CreateProcessedDocument(documentPrintAdapter);
			if (!processedDocument.PageCount.HasValue || processedDocument.PageCount.Value < 1)
				throw new ReportException("The pages collection is empty");
			pageCount = processedDocument.PageCount.Value;

			var printer = documentPrintAdapter.Printer;
			var printerSettings = documentPrintAdapter.Printer.PrinterSettings;

			// The range is clamped again against the processed page count, not the source count
			// used by SetPrinterSettings. For example, with 4 processed pages, FromPage 0 becomes
			// 1 and ToPage 10 becomes 4.
			if (printerSettings.FromPage == 0 || printerSettings.FromPage > pageCount)
				printerSettings.FromPage = 1;
			if (printerSettings.ToPage == 0 || printerSettings.ToPage > pageCount)
				printerSettings.ToPage = pageCount;
			printerSettings.MinimumPage = 1;
			printerSettings.MaximumPage = pageCount;

			printer.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
			// Only the two ActiveReport controller types are swapped for each other; a controller
			// of any other type is kept as it is.
			if (showPrintProgressDialog)
			{
				if (printer.PrintController is ActiveReportPrintController)
					printer.PrintController = new ActiveReportPrintControllerWithStatusDialog();
			}
			else
			{
				if (printer.PrintController is ActiveReportPrintControllerWithStatusDialog)
					printer.PrintController = new ActiveReportPrintController();
			}

			var printerContext = CreatePrintContext();
			// The renderer draws the processed document for DeviceKind.Paper; DocumentPrinter then
			// drives it on the calling thread or a printing thread, as usePrintingThread selects.
			var renderer = printerContext.CreateRenderer(processedDocument, DeviceKind.Paper);

			var printDocument = new DocumentPrinter(renderer, documentPrintAdapter.Printer);
			printDocument.Print(usePrintingThread);
			return true;
		}

		private static bool ShowPrintDialog(IDocumentPrintAdapter documentPrintAdapter, IApplicationContext context, Action<PrinterSettings> action, bool useStandardDialog, bool useXpStyleDialog)
		{
			// Both permission demands run before any dialog is built and throw a SecurityException
			// if the demand fails.
			new PrintingPermission(PrintingPermissionLevel.SafePrinting).Demand();
			new System.Security.Permissions.UIPermission(System.Security.Permissions.UIPermissionWindow.SafeTopLevelWindows).Demand();

			// Registers a dialog owner only if the caller's context has none, so an owner
			// registered by the caller is kept.
			if (context.ServiceContainer.GetService<IPrintDialogOwner>() == null)
				context.ServiceContainer.AddService<IPrintDialogOwner>(new PrintDialogOwner());

			if (useStandardDialog || useXpStyleDialog)
			{
				using (var pdlg = BuildNativePrintDialog(documentPrintAdapter))
				{
					// The native dialog is used when either flag is set; useXpStyleDialog picks
					// the newer PrintDialogEx layout, otherwise the older dialog is shown.
					pdlg.UseEXDialog = useXpStyleDialog;
					{
						if (pdlg.ShowDialog() != DialogResult.OK)
							return false;
						// The chosen settings replace the printer's settings, and Landscape and
						// PaperSize are copied separately because the Printer exposes them as
						// properties of its own.
						documentPrintAdapter.Printer.PrinterSettings = pdlg.PrinterSettings;
						documentPrintAdapter.Printer.Landscape = pdlg.PrinterSettings.DefaultPageSettings.Landscape;
					}

					documentPrintAdapter.Printer.PaperSize = pdlg.PrinterSettings.DefaultPageSettings.PaperSize;
				}
			}
			else
			{
				using (var pdlg = BuildPrintDialog(documentPrintAdapter, action))
				{
					// The context is assigned before ShowDialog; the advanced button runs the
					// page-setup action passed in by the caller.
					pdlg.Context = context;
					if (pdlg.ShowDialog() != DialogResult.OK)
						return false;
					documentPrintAdapter.Printer.PrinterSettings = pdlg.CustomPrinterSettings.PrinterSettings;
					documentPrintAdapter.Printer.Landscape = pdlg.CustomPrinterSettings.PrinterSettings.DefaultPageSettings.Landscape;
					documentPrintAdapter.Printer.PaperSize = pdlg.CustomPrinterSettings.PrinterSettings.DefaultPageSettings.PaperSize;
				}
			}
			return true;
		}

		/// <summary>
		/// Virtual printers skip the validity check. Outcomes: null gives false; valid or virtual
		/// gives true; invalid and real gives a throw without a dialog and false with one.
		/// </summary>
		private static bool ValidatePrinterSettings(Printer printer, bool showPrintDialog)
		{
			if (printer == null)
				return false;
			if (!printer.PrinterSettings.IsValid && !printer.IsVirtual &&
				!showPrintDialog)
			{
				throw new InvalidPrinterException(printer.PrinterSettings);
			}
			if (!printer.PrinterSettings.IsValid && !printer.IsVirtual)
			{
				return false;
			}
			return true;
		}

		internal static PrintDialog BuildNativePrintDialog(IDocumentPrintAdapter documentPrintAdapter)
		{
			// Page ranges are allowed and selection is not, and PrintToFile starts from the
			// printer's current value.
			var pdlg = new PrintDialog
			{
				AllowPrintToFile = true,
				AllowSelection = false,
				AllowSomePages = true,
				ShowNetwork = true,
				Document = documentPrintAdapter.Printer,
				PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile
			};
			SetPrinterSettings(pdlg.PrinterSettings, documentPrintAdapter);
			// Only orientation and paper are preset here. Unlike BuildPrintDialog, paper source,
			// resolution and colour are not copied into the native dialog.
			SetPaperSettings(pdlg.PrinterSettings.DefaultPageSettings, documentPrintAdapter);
			return pdlg;
		}

		internal static CustomPrintDialog BuildPrintDialog(IDocumentPrintAdapter documentPrintAdapter, Action<PrinterSettings> advancedButtonAction)
		{
			var pdlg = new CustomPrintDialog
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

			SetPrinterSettings(pdlg.CustomPrinterSettings.PrinterSettings, documentPrintAdapter);
			// SetPageSettings also copies paper source, resolution and colour before orientation
			// and paper size.
			SetPageSettings(pdlg.CustomPrinterSettings.PrinterSettings.DefaultPageSettings, documentPrintAdapter);

			return pdlg;
		}

		private static void SetPrinterSettings(PrinterSettings printerSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
			// Setting the printersetting's defaults.
			if (documentPrintAdapter.DocumentModel.PageCount != null)
			{
				int r = documentPrintAdapter.DocumentModel.PageCount.Value;
				if (printerSettings.FromPage == 0 || printerSettings.FromPage > r)
					printerSettings.FromPage = 1;
				if (printerSettings.ToPage == 0 || printerSettings.ToPage > r)
					printerSettings.ToPage = r;
				printerSettings.MinimumPage = 1;
				printerSettings.MaximumPage = r;
			}
		}

		private static void SetPageSettings(PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
				// These three values come from the printer's default page settings;
				// SetPaperSettings then adds orientation and paper size from the Printer's own
				// properties.
				pageSettings.PaperSource = documentPrintAdapter.Printer.DefaultPageSettings.PaperSource;
				pageSettings.PrinterResolution = documentPrintAdapter.Printer.DefaultPageSettings.PrinterResolution;
				pageSettings.Color = documentPrintAdapter.Printer.DefaultPageSettings.Color;
			SetPaperSettings(pageSettings, documentPrintAdapter);
		}

		private static void SetPaperSettings(PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
			pageSettings.Landscape = documentPrintAdapter.Printer.Landscape;
			pageSettings.PaperSize = documentPrintAdapter.Printer.PaperSize;
		}

		/// <summary>
		/// The function returns the processed document from which the print output has to be generated
		/// </summary>
		private static DocumentModel CreateProcessedDocument(IDocumentPrintAdapter documentPrintAdapter)
		{
			// The cast throws if the model is not an IPageDocument.
			var model = (IPageDocument)documentPrintAdapter.DocumentModel;
			var layoutStrategyFactory = new LayoutStrategyFactory
			{
				PrintOptions = documentPrintAdapter.PrintOptions,
				GetPageInfoFunction = i => i >= 0 && i < documentPrintAdapter.DocumentModel.PageCount ? model.GetPage(i).PaperInfo : DocumentModel.PaperInfo.Empty,
				PaperInfo = new DocumentModel.PaperInfo(
					new ViewerSize(documentPrintAdapter.Printer.PaperWidth, documentPrintAdapter.Printer.PaperHeight),
					documentPrintAdapter.Printer.Landscape)
			}.GetPageLayoutStrategy(documentPrintAdapter.DocumentModel);

			var printOptions = documentPrintAdapter.PrintOptions;
			// The print layout strategy, page border and watermark all come from the adapter's
			// PrintOptions.
			return new PageProcessorDocument(
					documentPrintAdapter.DocumentModel,
					layoutStrategyFactory,  printOptions.PrintPageBorder, printOptions.Watermark);
		}

		internal static bool Print(this DocumentModel documentModel,
			ReportModelBase reportModel,
			IApplicationContext context,
			bool showPrintDialog,
			bool showPrintProgressDialog,
			bool usePrintingThread)
		{
			// Both dialog-style flags are false here, so a requested dialog is always the custom
			// one.
			return Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread, false, false);
		}

		/// <summary>
		/// Print document using model's and provided settings.
		/// </summary>
		/// <param name="documentModel"></param>
		/// <param name="reportModel"></param>
		/// <param name="context"></param>
		/// <param name="settings">Printing settings.</param>
		/// <returns>Whether or not to continue.</returns>
		internal static bool Print(this DocumentModel documentModel,
			ReportModelBase reportModel,
			IApplicationContext context,
			PrintingSettings settings)
		{
			// Each flag is tested on its own bit. For example, ShowPrintDialog together with
			// UseXpStyleDialog shows the native dialog in its newer style, with no progress dialog
			// and no printing thread.
			var showPrintDialog = (settings & PrintingSettings.ShowPrintDialog) != 0;
			var showPrintProgressDialog = (settings & PrintingSettings.ShowPrintProgressDialog) != 0;
			var usePrintingThread = (settings & PrintingSettings.UsePrintingThread) != 0;
			var useStandardDialog = (settings & PrintingSettings.UseStandardDialog) != 0;
			var useXpStyleDialog = (settings & PrintingSettings.UseXpStyleDialog) != 0;
			return Print(documentModel, reportModel, context,
				showPrintDialog,
				showPrintProgressDialog,
				usePrintingThread, useStandardDialog, useXpStyleDialog);
		}

		private static bool Print(this DocumentModel documentModel,
			ReportModelBase reportModel,
			IApplicationContext context,
			bool showPrintDialog,
			bool showPrintProgressDialog,
			bool usePrintingThread,
			bool useStandardDialog,
			bool useXpStyleDialog)
		{
			// The report casts throw InvalidCastException if reportModel does not match the
			// document kind, and any other document model ends in the ArgumentException below.
			switch (documentModel)
			{
				case InteractiveReportDocument interactiveModel:
					{
						IDocumentPrintAdapter adapter = new RdlxPrintContext(interactiveModel, (RdlReport)reportModel);
						// The inner check can throw on its own when no dialog is requested, so the
						// error handler only receives the cases that return false.
						if (!ValidatePrinterSettings(context, adapter, showPrintDialog)) return false;

						var reportSettings = ((RdlReport)reportModel).PageSettings;
						// The Rdlx path always overwrites the printer's paper, because
						// isDefaultPaperSize is passed as false.
						ApplyReportPageSettingsToPrinter(adapter.Printer, reportSettings.Orientation == PageSetup.Orientation.Landscape, reportSettings.PaperSize, interactiveModel.MaxPageSize, false);

						var action = SetupPage(adapter, reportModel, context);
						return Print(adapter, context,
							showPrintDialog,
							showPrintProgressDialog,
							usePrintingThread,
							useStandardDialog, useXpStyleDialog, action);
					}
				case RdfDocumentModel sectionModel:
					{
						IDocumentPrintAdapter adapter = new RdfPrintContext(sectionModel);
						if (!ValidatePrinterSettings(context, adapter, showPrintDialog)) return false;

						var reportSettings = ((RdfDocumentReportBase)reportModel).PageSettings;
						// When the report uses the default paper size,
						// ApplyReportPageSettingsToPrinter sets only orientation and keeps the
						// printer's current paper.
						var isDefaultPaperSize = reportSettings.DefaultPaperSize;

						ApplyReportPageSettingsToPrinter(adapter.Printer, reportSettings.Orientation == PageSetup.Orientation.Landscape, reportSettings.PaperSize, sectionModel.MaxPageSize, isDefaultPaperSize);

						// The action is built before printing so that the print dialog's advanced
						// button can open page setup for this adapter.
						var action = SetupPage(adapter, reportModel, context);
						return Print(adapter, context,
							showPrintDialog,
							showPrintProgressDialog,
							usePrintingThread,
							useStandardDialog,
							useXpStyleDialog,
							action);
					}
			}
			throw new ArgumentException("Invalid document model!");
		}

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

		internal static void ApplyReportPageSettingsToPrinter(Printer printer, bool isLandscape, PageSetup.PaperSize size, ViewerSize maxSize, bool isDefaultPaperSize = false)
		{
			printer.Landscape = isLandscape;

			// Sizes are scaled by 100 and rounded, and a non-positive dimension falls back to the
			// page's maximum size. For example, 8.5 by 11 gives 850 by 1100, and landscape swaps
			// this to 1100 by 850.
			var paperSizeName = size.Name;
			var width = size.Size.Width > 0 ? (int)Math.Round(size.Size.Width * 100) : (int)Math.Round(maxSize.Width * 100);
			var height = size.Size.Height > 0 ? (int)Math.Round(size.Size.Height * 100) : (int)Math.Round(maxSize.Height * 100);

            if (printer.Landscape)
            {
				var t = width;
				width = height;
				height = t;
			}
			// A printer paper matches on its name or on both dimensions within ApproxEquals. The
			// second search tries the dimensions swapped, and it is used only when the first
			// search finds nothing.
			var preferredSize = printer.DefaultPageSettings.PrinterSettings.PaperSizes.Cast<PaperSize>().FirstOrDefault(ps =>
				ps.PaperName == paperSizeName || ps.Width.ApproxEquals(width) && ps.Height.ApproxEquals(height));
			var swapedSize = printer.DefaultPageSettings.PrinterSettings.PaperSizes.Cast<PaperSize>().FirstOrDefault(ps =>
				ps.PaperName == paperSizeName || ps.Width.ApproxEquals(height) && ps.Height.ApproxEquals(width));
			if (preferredSize == null && swapedSize!=null)
            {
                (width, height) = (height, width);
                preferredSize = swapedSize;
			}
			// With no match, a custom PaperSize is built from the report's name and the computed
			// width and height.
			if (!isDefaultPaperSize)
				printer.PaperSize = preferredSize ?? new PaperSize(paperSizeName, width, height);
		}

		/// <summary>
		/// The operands are integers, so this accepts differences of up to 2: 850 against 852
		/// matches, 850 against 853 does not.
		/// </summary>
		private static bool ApproxEquals(this int a, int b) => Math.Abs(a - b) <= 2.5f;

		internal static Action<PrinterSettings> SetupPage(IDocumentPrintAdapter documentPrintAdapter, ReportModelBase report, IApplicationContext context)
		{
			var document = documentPrintAdapter.DocumentModel;
			// A null document or a PageCount of 0 gives a no-op. A null PageCount is not equal to
			// 0, so it still gets the real page-setup callback.
			if (document == null || document.PageCount == 0)
				return _ => { };
			return printerSettings => DoSetupPage(documentPrintAdapter, report, context, document, printerSettings);
		}

		private static bool IsMetricSystem()
		{
			// GetLocaleInfo returns "0" for this value when the user locale uses the metric
			// system.
			const uint LOCALE_IMEASURE = (0x0000000D);

			string tempOutBuffer;
			uint locale = GetUserDefaultLCID();
			var strBuilder = new StringBuilder(10);
			if (GetLocaleInfo(locale, LOCALE_IMEASURE, strBuilder, strBuilder.Capacity) > 0)
				tempOutBuffer = strBuilder.ToString();
			else
				return System.Globalization.RegionInfo.CurrentRegion.IsMetric;
			return tempOutBuffer == "0";
		}

		/// <summary>
		/// Opens the page-setup form on a model seeded from the given printer settings and the
		/// adapter's PrintOptions. While the form is open, every model change rebuilds the preview
		/// document, and only OK writes the model back into PrintOptions.
		/// </summary>
		private static void DoSetupPage(IDocumentPrintAdapter documentPrintAdapter, ReportModelBase report, IApplicationContext context, DocumentModel document, PrinterSettings printerSettings)
		{
			var model = PageSetup.PageSetupModel.CreateDefault();
			model.PrinterSettings = new PrinterSettingsModel(printerSettings);
			var pageSettings = printerSettings.DefaultPageSettings;
			{
				model.PageSettings.PaperOrientation = pageSettings.Landscape ? PageSetup.Orientation.Landscape : PageSetup.Orientation.Portrait;
				var paperSize = pageSettings.PaperSize;
				var isMetric = IsMetricSystem();
				// Paper dimensions are in hundredths of an inch; metric multiplies by 0.254 to get
				// millimetres and imperial by 0.01 to get inches. For example, 850 becomes 215.9
				// or 8.5.
				model.PageSettings.PaperSize = new PageSetup.PaperSize(paperSize.PaperName,
					isMetric ? PageSetup.PaperSizeUnit.Metric : PageSetup.PaperSizeUnit.Imperial,
					new ViewerSize(paperSize.Width, paperSize.Height) * (isMetric ? 0.254 : 0.01));
			}

			PrintSettingsMapper.LoadTo(documentPrintAdapter.PrintOptions, model);

			var wrappedSource = new BitmapCachedDocumentModel(document);
			var pageSetupViewModel = new PageSetupViewModel(model, context);
			// A rebuilt document replaces model.Document only while the view model reports no
			// error, so after a failed change the last good preview stays.
			var documentProcessedHandler = new Action<DocumentModel>(processedDoc =>
			{
				if (string.IsNullOrEmpty(pageSetupViewModel.LastError))
					model.Document = processedDoc;
			});
			// Any change to the watermark, layout or page settings rebuilds the preview; the
			// string argument is ignored.
			var action = new Action<string>(a =>
			{
				PrintHelpers.DocumentChangeHandler(report, model,
					wrappedSource, documentProcessedHandler, () => { });
			});

			// The cached wrapper and the three subscriptions are disposed after the form closes,
			// whichever button closed it.
			var disposables = new DisposablesCollection
			{
				wrappedSource,
				model.Observe(m => m.Watermark, w => w.Listen(action)),
				model.Observe(m => m.LayoutSettings, ls => ls.Listen(action)),
				model.Observe(m => m.PageSettings, ps => ps.Listen(action)),
			};

			var ps = context.ServiceContainer.GetService<IPrintDialogOwner>();
			// Stays false when no dialog owner is registered in the context.
			var topMost = false;
			if (ps != null)
			{
				topMost = ps.TopMost;
			}
			var w = new PageSetupForm(pageSetupViewModel, topMost);
			// Builds the first preview before the form is shown, since the subscriptions fire only
			// on later changes.
			PrintHelpers.DocumentChangeHandler(report, model, wrappedSource, documentProcessedHandler, () => { });
			// Cancelling leaves PrintOptions as they were before the form opened.
			if (w.ShowDialog() == DialogResult.OK)
				PrintSettingsMapper.LoadFrom(documentPrintAdapter.PrintOptions, model);
			disposables.Dispose();
		}

        /// <summary>
        /// Builds the processed document for the current page setup settings and passes it to the callback.
        /// </summary>
        /// <param name="reportModel">the report model</param>
        /// <param name="pageSetupModel">the page setup model</param>
        /// <param name="sourceDoc">the source doc</param>
        /// <param name="callback">the callback</param>
        /// <param name="loadCompletedCallback">the load complete </param>
        private static void DocumentChangeHandler(
			ReportModelBase reportModel,
			PageSetup.PageSetupModel pageSetupModel,
			DocumentModel sourceDoc,
			Action<DocumentModel> callback,
			Action loadCompletedCallback)
		{
			if (reportModel == null)
				throw new ArgumentNullException("reportModel");
			if (pageSetupModel == null)
				throw new ArgumentNullException("pageSetupModel");
			if (sourceDoc == null)
				throw new ArgumentNullException("");

			var model = sourceDoc as IPageDocument;
			var settings = pageSetupModel.LayoutSettings;

            // Registers the no-op load-completed callback with the report before the layout is
            // built.
            ViewerApi.OnLoadCompleted(reportModel, loadCompletedCallback);

			// PrintOptions are rebuilt from defaults plus the page-setup model, so the preview
			// follows the dialog's values rather than the adapter's options.
			var layoutStrategyFactory = new LayoutStrategyFactory
			{
				PrintOptions = PrintSettingsMapper.LoadFrom(PrintOptions.CreateDefault(), pageSetupModel),
				GetPageInfoFunction = i => i >= 0 && i < sourceDoc.PageCount ? model.GetPage(i).PaperInfo : DocumentModel.PaperInfo.Empty,
				PaperInfo = new DocumentModel.PaperInfo(pageSetupModel.PageSettings.PaperSize.GetSizeIn(),
					pageSetupModel.PageSettings.PaperOrientation == PageSetup.Orientation.Landscape)
			};
			// True while the source is still loading pages; for example, 3 of 10 pages loaded
			// gives true.
			var isBookletLoading = sourceDoc.PageCount < sourceDoc.TotalPageCount;
			// Non-booklet layouts are built at once. A booklet still loading gets an interim
			// document built with IsBookletLoadInProgress set, and a fully loaded booklet leaves
			// the build to the load-completed callback below.
			if (settings.PageScaling != PageSetup.PageScalingMode.Booklet || isBookletLoading)
			{
				layoutStrategyFactory.IsBookletLoadInProgress = isBookletLoading;
				var layoutStrategy = layoutStrategyFactory.GetPageLayoutStrategy(sourceDoc);
				callback(new PageProcessorDocument(
						sourceDoc,
						layoutStrategy, settings.IsPrintPageBorder,
						pageSetupModel.Watermark));
			}

			// The final booklet layout is built with the in-progress flag cleared once the report
			// signals that loading has completed.
			if (settings.PageScaling == PageSetup.PageScalingMode.Booklet)
				ViewerApi.OnLoadCompleted(reportModel, () =>
				{
					layoutStrategyFactory.IsBookletLoadInProgress = false;
					var bookletLayoutStrategy = layoutStrategyFactory.GetPageLayoutStrategy(sourceDoc);
					callback(new PageProcessorDocument(
							sourceDoc,
							bookletLayoutStrategy, settings.IsPrintPageBorder,
							pageSetupModel.Watermark));
				});
		}
	}
}
