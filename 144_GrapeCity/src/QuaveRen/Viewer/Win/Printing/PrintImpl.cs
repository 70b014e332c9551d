/*
 * Prints viewer document models (RDLX, ARS page and RDF) on a Windows printer. The extension Print
 * overloads choose a print adapter by model type, validate the printer, copy the report's
 * orientation and paper to it, and build a page-setup callback. The core Print may show a print
 * dialog, wraps the model in a page-processing document laid out for the chosen paper, clamps the
 * page range and swaps the print controller. It then hands the pages to DocumentPrinter. The
 * page-setup callback opens a PageSetupForm whose preview is rebuilt on every watermark, layout or
 * page-settings change, and copies options back to the adapter only on OK.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.QuaveRen.Viewer.Win.Ars.Page;
using GrapeCity.QuaveRen.Viewer.Win.PageProcessor;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
	static class PrintImpl
	{
		/// <summary>
		/// Gives IsMetricSystem the user's default locale identifier to query.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern uint GetUserDefaultLCID();

		/// <summary>
		/// Writes the requested locale value into the buffer and returns 0 on failure, which
		/// IsMetricSystem treats as the signal to fall back to .NET region data.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern int GetLocaleInfo(uint Locale, uint LCType,[System.Runtime.InteropServices.Out] StringBuilder lpLCData, int cchData);

		/// <summary>
		/// The cast throws if the context returns anything other than an RdfDocumentReport for
		/// DocumentFormat.Rdf.
		/// </summary>
		internal static ReportModelBase CreateReport(SectionDocument sectionDocument,
			IApplicationContext context)
		{
			var report = (RdfDocumentReport)context.CreateReport(DocumentFormat.Rdf);
			report.LoadFromInstance(sectionDocument);
			return report;
		}

		/// <summary>
		/// Returns false when the printer is rejected or the dialog is cancelled, and throws
		/// ReportException when the processed document has no pages; action is only the
		/// advanced-button handler of the custom dialog.
		/// </summary>
		internal static bool Print(IDocumentPrintAdapter documentPrintAdapter, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog, Action<System.Drawing.Printing.PrinterSettings> action)
		{
			// Validation runs before any dialog; without a dialog, an invalid non-virtual printer
			// throws here instead of returning false.
			if(!ValidatePrinterSettings(documentPrintAdapter.Printer, showPrintDialog)) return false;
			if(showPrintDialog && !ShowPrintDialog(documentPrintAdapter, action, useStandardDialog)) return false;


			// Built after the dialog, so the layout uses the paper width, height and orientation
			// the user just picked.
			var processedDocument = CreateProcessedDocument(documentPrintAdapter);

			// A null PageCount counts as 0, so an unknown count also throws.
			if(!((processedDocument.PageCount ?? 0) >= 1))
				throw new ReportException("The pages collection is empty");

			var pagesCount = processedDocument.PageCount.Value;
			var printer = documentPrintAdapter.Printer;
			var printSettings = printer.PrinterSettings;

			// Clamped against the processed page count, e.g. with 5 pages FromPage 0 becomes 1 and
			// ToPage 9 becomes 5, while a range such as 2 to 3 is kept.
			if(printSettings.FromPage == 0 || printSettings.FromPage > pagesCount) printSettings.FromPage = 1;
			if(printSettings.ToPage == 0 || printSettings.ToPage > pagesCount) printSettings.ToPage = pagesCount;
			printSettings.MinimumPage = 1;
			printSettings.MaximumPage = pagesCount;
			printer.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);

			// Only the two known controller types are exchanged; any other controller on the
			// printer is left in place.
			if(showPrintProgressDialog)
			{
				if(printer.PrintController is ActiveReportPrintController)
					printer.PrintController = new GrapeCity.QuaveRen.Document.Section.ActiveReportPrintControllerWithStatusDialog();
			}
			else
			{
				if(printer.PrintController is GrapeCity.QuaveRen.Document.Section.ActiveReportPrintControllerWithStatusDialog)
					printer.PrintController = new ActiveReportPrintController();
			}

			var pageDoc = processedDocument as IPageDocument;            
			var context = PrintExtension.CreatePrintContext();
			var renderer = context.CreateRenderer(processedDocument, DeviceKind.Paper);                       
			var printProc = new DocumentPrinter(pageDoc, renderer, documentPrintAdapter.Printer);
			// A true result means the job was handed to DocumentPrinter.
			printProc.Print(usePrintingThread);

			return true;
		}

		/// <summary>
		/// Both Demand calls throw when the caller lacks the printing or top-level-window
		/// permission. Any result other than OK returns false and leaves the printer untouched.
		/// </summary>
		static bool ShowPrintDialog(IDocumentPrintAdapter documentPrintAdapter, Action<System.Drawing.Printing.PrinterSettings> action, bool useStandardDialog)
		{
			new System.Drawing.Printing.PrintingPermission(System.Drawing.Printing.PrintingPermissionLevel.SafePrinting).Demand();
			new System.Security.Permissions.UIPermission(System.Security.Permissions.UIPermissionWindow.SafeTopLevelWindows).Demand();
            
			if(useStandardDialog)
			{
				using(var printDialog = BuildNativePrintDialog(documentPrintAdapter))
				{
					if(DialogResult.OK != printDialog.ShowDialog())
						return false;
                    
					// The dialog's settings replace the printer's, including the FromPage and
					// ToPage that Print later clamps to the processed page count.
					documentPrintAdapter.Printer.PrinterSettings = printDialog.PrinterSettings;
                    
					//user might have changed orientation or paper size inside the print dialog, so update them in report too
					documentPrintAdapter.Printer.Landscape = printDialog.PrinterSettings.DefaultPageSettings.Landscape;
					documentPrintAdapter.Printer.PaperSize = printDialog.PrinterSettings.DefaultPageSettings.PaperSize;
				}
			}
			else
			{
				// The custom dialog receives the advanced-button action, normally the page-setup
				// callback built by SetupPage.
				using(var printDialog = BuildPrintDialog(documentPrintAdapter, action))
				{
					if(DialogResult.OK != printDialog.ShowDialog())
						return false;

					documentPrintAdapter.Printer.PrinterSettings = printDialog.PrinterSettings;

					//user might have changed orientation or paper size inside the print dialog, so update them in report too
					documentPrintAdapter.Printer.Landscape = printDialog.PrinterSettings.DefaultPageSettings.Landscape;
					documentPrintAdapter.Printer.PaperSize = printDialog.PrinterSettings.DefaultPageSettings.PaperSize;
				}
			}
			return true;
		}

		/// <summary>
		/// A null printer yields false. Virtual printers pass even with invalid settings. An
		/// invalid real printer throws when no dialog will be shown, and yields false when one
		/// would be.
		/// </summary>
		static bool ValidatePrinterSettings(Printer printer, bool showPrintDialog)
		{
			if(printer == null) return false;
			if(!printer.PrinterSettings.IsValid && !printer.IsVirtual)
			{
				if(!showPrintDialog) throw new System.Drawing.Printing.InvalidPrinterException(printer.PrinterSettings);
				if(!printer.PrinterSettings.IsValid) return false;
			}
			return true;
		}

		/// <summary>
		/// The page range is clamped to the document and the report's orientation and paper size
		/// are written into the dialog's own default page settings. The caller disposes the dialog.
		/// </summary>
		internal static PrintDialog BuildNativePrintDialog(IDocumentPrintAdapter documentPrintAdapter)
		{
			var dialog = new PrintDialog()
			{
				AllowPrintToFile = true,
				AllowSelection = false,
				AllowSomePages = true,  //require, for FromPage and ToPage settings in printDialog
				ShowNetwork = true,
				Document = documentPrintAdapter.Printer,
				PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile
			};

			SetPrinterSettings(dialog.PrinterSettings, documentPrintAdapter);
			SetPaperSettings(dialog.PrinterSettings.DefaultPageSettings, documentPrintAdapter);
			return dialog;
		}

		/// <summary>
		/// Same setup as the native dialog, except that the default page settings are replaced
		/// rather than edited in place.
		/// </summary>
		internal static CustomPrintDialog BuildPrintDialog(IDocumentPrintAdapter documentPrintAdapter, Action<System.Drawing.Printing.PrinterSettings> advancedButtonAction)
		{
			var dialog = new CustomPrintDialog()
			{
				AllowPrintToFile = true,
				AllowSelection = false,
				AllowSomePages = true,  //require, for FromPage and ToPage settings in printDialog
				ShowNetwork = true,
				Document = documentPrintAdapter.Printer,
				PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile,
				AdvancedButtonAction = advancedButtonAction
			};

			SetPrinterSettings(dialog.PrinterSettings, documentPrintAdapter);
			SetDefaultPageSettings(dialog.PrinterSettings, documentPrintAdapter);
			return dialog;
		}

		/// <summary>
		/// Uses the unprocessed model's page count, unlike Print, and does nothing when that count
		/// is null.
		/// </summary>
		static void SetPrinterSettings(System.Drawing.Printing.PrinterSettings printerSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
			if(documentPrintAdapter.DocumentModel.PageCount != null)
			{
				int pagesCount = documentPrintAdapter.DocumentModel.PageCount.Value;
				if(printerSettings.FromPage == 0 || printerSettings.FromPage > pagesCount) printerSettings.FromPage = 1;
				if(printerSettings.ToPage == 0 || printerSettings.ToPage > pagesCount) printerSettings.ToPage = pagesCount;
				printerSettings.MinimumPage = 1;
				printerSettings.MaximumPage = pagesCount;
			}
		}

		/// <summary>
		/// Reflection swaps the private defaultPageSettings field of PrinterSettings for a clone of
		/// the printer's page settings with the report paper applied. If the field is not found or
		/// the swap throws, paper source, resolution, color, orientation and size are copied onto
		/// the existing object instead.
		/// </summary>
		static void SetDefaultPageSettings(System.Drawing.Printing.PrinterSettings printerSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
			const string defaultPageSettingsFieldName = "defaultPageSettings";
			var field = typeof(System.Drawing.Printing.PrinterSettings).GetField(defaultPageSettingsFieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

			if(field != null)
			{
				try
				{
					// Cloning keeps SetPaperSettings from changing the printer's own
					// DefaultPageSettings.
					var pageSettings = (System.Drawing.Printing.PageSettings)documentPrintAdapter.Printer.DefaultPageSettings.Clone();
					SetPaperSettings(pageSettings, documentPrintAdapter);										
					field.SetValue(printerSettings, pageSettings);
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

		static void SetPageSettings(System.Drawing.Printing.PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
			pageSettings.PaperSource = documentPrintAdapter.Printer.DefaultPageSettings.PaperSource;
			pageSettings.PrinterResolution = documentPrintAdapter.Printer.DefaultPageSettings.PrinterResolution;
			pageSettings.Color = documentPrintAdapter.Printer.DefaultPageSettings.Color;
			SetPaperSettings(pageSettings, documentPrintAdapter);
		}

		/// <summary>
		/// Copies only orientation and paper size; other page settings are left alone.
		/// </summary>
		static void SetPaperSettings(System.Drawing.Printing.PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
		{	
			pageSettings.Landscape = documentPrintAdapter.Printer.Landscape;
			pageSettings.PaperSize = documentPrintAdapter.Printer.PaperSize;
		}

		/// <summary>
		/// The model must implement IPageDocument or the cast throws. The layout factory gets the
		/// print options, a per-page paper lookup and the printer's paper. The resulting strategy,
		/// page-border flag and watermark wrap the model in a PageProcessorDocument.
		/// </summary>
		static DocumentModel CreateProcessedDocument(IDocumentPrintAdapter documentPrintAdapter)
		{
			var model = (IPageDocument) documentPrintAdapter.DocumentModel;
			Func<int, DocumentModel.PaperInfo> getPageInfo = i =>
				{
					// Out-of-range indexes give PaperInfo.Empty; with a null PageCount the
					// comparison is false, so every index gives Empty.
					if(i < 0 || !(i < documentPrintAdapter.DocumentModel.PageCount))
						return DocumentModel.PaperInfo.Empty;
					return model.GetPage(i).PaperInfo;
				};

			var layoutStartegyFactory = new PageLayoutStrategyFactory()
			{
				PrintOptions = documentPrintAdapter.PrintOptions,
				GetPageInfoFunction = getPageInfo,
				PaperInfo = new DocumentModel.PaperInfo(new Size(documentPrintAdapter.Printer.PaperWidth, documentPrintAdapter.Printer.PaperHeight),
					documentPrintAdapter.Printer.Landscape)
			};

			var pageLayoutParameters = layoutStartegyFactory.GetPageLayoutStrategy(documentPrintAdapter.DocumentModel);
			var printOptions = documentPrintAdapter.PrintOptions;
			var processedDocument = new PageProcessorDocument(documentPrintAdapter.DocumentModel, pageLayoutParameters, printOptions.PrintPageBorder, printOptions.Watermark);
			return processedDocument;
		}

		internal static bool Print(this DocumentModel documentModel, ReportModelBase reportModel,
			IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
		{
			return Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog: false);
		}

		/// <summary>
		/// Each flag is tested on its own, e.g. ShowPrintDialog | UsePrintingThread shows the
		/// custom dialog and prints on a thread without a progress dialog.
		/// </summary>
		internal static bool Print(this DocumentModel documentModel, ReportModelBase reportModel,
			IApplicationContext context, PrintingSettings settings)
		{
			var showPrintDialog = (settings & PrintingSettings.ShowPrintDialog) != 0;
			var showPrintProgressDialog = (settings & PrintingSettings.ShowPrintProgressDialog) != 0;
			var usePrintingThread = (settings & PrintingSettings.UsePrintingThread) != 0;
			var useStandardDialog = (settings & PrintingSettings.UseStandardDialog) != 0;

			return Print(documentModel, reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog);
		}

		/// <summary>
		/// An RDLX model with an ArsPageDocumentReport gets the ARS adapter, and any other report
		/// is cast to RdlReport, throwing if it is neither. RDF models get the RDF adapter. Every
		/// other model type throws ArgumentException.
		/// </summary>
		static bool Print(this DocumentModel documentModel, ReportModelBase reportModel,
			IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog)
		{
			var rdlModel = documentModel as RdlxDocumentModel;
			if(rdlModel != null)
			{				
				IDocumentPrintAdapter documentPrintAdapter;
				if(reportModel is ArsPageDocumentReport)
				{
					documentPrintAdapter = new ArsDocumentModelPrintAdapter(rdlModel, (ArsPageDocumentReport)reportModel);
				}
				else
				{
					documentPrintAdapter = new RdlxDocumentModelPrintAdapter(rdlModel, (RdlReport)reportModel);
				}

				// Rejection is reported through IErrorHandler, but when showPrintDialog is false
				// the inner check throws before the handler is reached.
				if(!ValidatePrinterSettings(context, documentPrintAdapter, showPrintDialog)) return false;

				var pageSettings = (reportModel is ArsPageDocumentReport) ? ((ArsPageDocumentReport)reportModel).PageSettings : ((RdlReport)reportModel).PageSettings;

				// Applied before the dialog and page setup, so both start from the report's page
				// settings; the RDF branch skips this and keeps the printer's current paper.
				ApplyReportPageSettingsToPrinter(documentPrintAdapter.Printer,
					pageSettings.Orientation == GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape,
					pageSettings.PaperSize);
				


				// The page-setup callback becomes the dialog's advanced-button action.
				var pageSetupAvailable = SetupPage(documentPrintAdapter, reportModel, context);
				return Print(documentPrintAdapter, showPrintDialog, showPrintProgressDialog,
					usePrintingThread, useStandardDialog, pageSetupAvailable);
			}

			var rdfModel = documentModel as RdfDocumentModel;
			if(rdfModel != null)
			{
				var documentPrintAdapter = new RdfDocumentModelPrintAdapter(rdfModel);
				if(!ValidatePrinterSettings(context, documentPrintAdapter, showPrintDialog)) return false;
				var pageSetupAvailable = SetupPage(documentPrintAdapter, reportModel, context);
				return Print(documentPrintAdapter, showPrintDialog, showPrintProgressDialog,
					usePrintingThread, useStandardDialog, pageSetupAvailable);
			}

			throw new ArgumentException("Invalid document model!");
		}

		static bool ValidatePrinterSettings(IApplicationContext context, IDocumentPrintAdapter adapter, bool showPrintDialog)
		{
			var errorHandler = context.ServiceContainer.GetService<IErrorHandler>();

			if(!ValidatePrinterSettings(adapter.Printer, showPrintDialog))
			{
				errorHandler.HandleError(new System.Drawing.Printing.InvalidPrinterException(adapter.Printer.PrinterSettings));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Converts the report paper from inches to hundredths of an inch, e.g. 8.5 x 11 in becomes
		/// 850 x 1100. It then takes the first installed paper size matching by name or by both
		/// dimensions. If none matches, it creates a custom size.
		/// </summary>
		static void ApplyReportPageSettingsToPrinter(Printer printer, bool isLandscape, PaperSize size)
		{
			printer.Landscape = isLandscape;

			var model = size;
			var paperSizeName = model.Name;
			var width = (int) Math.Round(model.GetSizeIn().Width*100);
			var height = (int) Math.Round(model.GetSizeIn().Height*100);

			// In landscape the dimensions are swapped before matching, so 850 x 1100 is looked up
			// as 1100 x 850.
			if(printer.Landscape)
			{
				var temp = width;
				width = height;
				height = temp;
			}

			var paperSize = printer.DefaultPageSettings.PrinterSettings.PaperSizes
				.Cast<System.Drawing.Printing.PaperSize>()
				.FirstOrDefault(ps => ps.PaperName == paperSizeName || (ps.Width == width && ps.Height == height));

			printer.PaperSize = paperSize ?? new System.Drawing.Printing.PaperSize(paperSizeName, width, height);
		}

		/// <summary>
		/// A null document or one with zero pages gets a no-op callback; a null PageCount is not
		/// equal to 0, so it still gets the real setup.
		/// </summary>
		internal static Action<System.Drawing.Printing.PrinterSettings> SetupPage(IDocumentPrintAdapter documentPrintAdapter,
			ReportModelBase report, IApplicationContext context)
		{
			var document = documentPrintAdapter.DocumentModel;
			if(document == null || document.PageCount == 0)
			{
				return _ =>
				{};
			}

			return printerSettings =>
				{
					DoSetupPage(documentPrintAdapter, report, context, document, printerSettings);
				};
		}

		/// <summary>
		/// A LOCALE_IMEASURE value of "0" means metric and any other value means not metric. If the
		/// 10-character query fails, the current .NET region decides.
		/// </summary>
		private static bool IsMetricSystem()
		{
			const uint localeMeasurement = 13; // LOCALE_IMEASURE
			uint uintLocal = GetUserDefaultLCID();
			StringBuilder measurementString = new StringBuilder(10);
			if (GetLocaleInfo(uintLocal, localeMeasurement, measurementString, measurementString.Capacity) == 0)
			{
				return System.Globalization.RegionInfo.CurrentRegion.IsMetric;
			}
			else
			{
				string windowsRegionInformation = measurementString.ToString();

				return windowsRegionInformation == "0" ? true : false;
			}
		}

		/// <summary>
		/// Builds a page-setup model from the given printer settings and the adapter's print
		/// options. The form previews a bitmap-cached copy of the document, and the preview is
		/// relaid whenever the watermark, layout or page settings change. The subscriptions and
		/// cache are disposed after the form closes.
		/// </summary>
		private static void DoSetupPage(IDocumentPrintAdapter documentPrintAdapter, ReportModelBase report, IApplicationContext context,
			DocumentModel document, System.Drawing.Printing.PrinterSettings printerSettings)
		{
			var model = PageSetupModel.CreateDefault();
			model.PrinterSettings = new WindowsPrinterSettings(printerSettings);

			var pageSettings = printerSettings.DefaultPageSettings;
			model.PageSettings.PaperOrientation = pageSettings.Landscape
				? GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape
				: GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait;

			var papersize = pageSettings.PaperSize;
            var isMetricSystem = IsMetricSystem();
			// Printer sizes are in hundredths of an inch, so 0.254 gives millimetres and 0.01
			// gives inches, e.g. 850 becomes 215.9 mm or 8.5 in.
			model.PageSettings.PaperSize = new PaperSize(papersize.PaperName,
				isMetricSystem ? GrapeCity.Viewer.Common.Model.PageSetup.PaperSizeUnit.Metric : GrapeCity.Viewer.Common.Model.PageSetup.PaperSizeUnit.Inches,
				new Size(papersize.Width, papersize.Height) * (isMetricSystem ? 0.254 : 0.01));

			documentPrintAdapter.PrintOptions.LoadTo(model);

			var wrappedSource = new BitmapCachedDocumentModel(document);
			var pageSetupViewModel = new PageSetupViewModel(model, context);

			// While the view model reports an error, the preview keeps its previous document.
			Action<DocumentModel> documentProcessedHandler = processedDoc =>
			{
				if(!string.IsNullOrEmpty(pageSetupViewModel.LastError)) return;
				model.Document = processedDoc;
			};

			Action<string> actionHandler = _ => DocumentChangeHandler(report, model, wrappedSource, documentProcessedHandler, () => {});

			// The cached source is in this collection, so it lives until the form closes.
			var disposables = new DisposablesCollection
			{
				wrappedSource,
				model.Observe(m => m.Watermark, w => w.Listen(actionHandler)),
				model.Observe(m => m.LayoutSettings, ls => ls.Listen(actionHandler)),
				model.Observe(m => m.PageSettings, ps => ps.Listen(actionHandler))
			};

			var form = new PageSetupForm(pageSetupViewModel);

			// Builds the first preview before the form is shown.
			DocumentChangeHandler(report, model, wrappedSource, documentProcessedHandler, () => {});

			if(form.ShowDialog() == DialogResult.OK)
			{
				// On cancel the adapter's print options stay as they were.
				documentPrintAdapter.PrintOptions.LoadFrom(model);
			}
			disposables.Dispose();
			form.Dispose();
		}
			
		/// <summary>
		/// Each argument is checked for null first. Layout uses fresh default print options loaded
		/// from the page-setup model, plus that model's paper size and orientation. A non-booklet
		/// layout is produced at once. Booklet layout waits for loading to finish; if pages are
		/// still loading, it also gets a provisional layout flagged as in progress. For example, a
		/// booklet with 4 of 10 pages loaded is laid out provisionally now and relaid in full when
		/// loading completes.
		/// </summary>
		private static void DocumentChangeHandler(ReportModelBase reportModel, PageSetupModel pageSetupModel, DocumentModel sourceDoc, Action<DocumentModel> callback, Action loadCompletedCallback)
		{
			if(reportModel == null) { throw new ArgumentNullException("reportModel");}
			if(pageSetupModel == null) { throw new ArgumentNullException("pageSetupModel");}
			if(sourceDoc == null) { throw new ArgumentNullException("sourceDoc");}

			var pageModel = sourceDoc as IPageDocument;
			var settings = pageSetupModel.LayoutSettings;
			// Registers the caller's load-completed callback, which both callers pass as empty.
			ViewerApi.OnLoadCompleted(reportModel, loadCompletedCallback);

			Action action = null;

			Func<int, DocumentModel.PaperInfo> getPageInfo = i =>
				{
					if(i < 0 || !(i < sourceDoc.PageCount))
						return DocumentModel.PaperInfo.Empty;
					return pageModel.GetPage(i).PaperInfo;
				};

			var layoutStartegyFactory = new PageLayoutStrategyFactory();
			layoutStartegyFactory.PrintOptions = PrintOptionsExtension.LoadFrom(Extensibility.Printing.PrintOptions.CreateDefault(), pageSetupModel);
			layoutStartegyFactory.GetPageInfoFunction = getPageInfo;
			layoutStartegyFactory.PaperInfo = new DocumentModel.PaperInfo(pageSetupModel.PageSettings.PaperSize.GetSizeIn(),
				pageSetupModel.PageSettings.PaperOrientation == GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape);

			bool isBookletLoadInProgress = sourceDoc.PageCount < sourceDoc.TotalPageCount;

			// Immediate layout for every non-booklet mode and for booklets still loading, with the
			// in-progress flag set accordingly.
			if(settings.PageScaling != GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.Booklet || isBookletLoadInProgress)
			{
				layoutStartegyFactory.IsBookletLoadInProgress = isBookletLoadInProgress;
				var pageLayoutParameters = layoutStartegyFactory.GetPageLayoutStrategy(sourceDoc);
				callback.Invoke(new PageProcessorDocument(sourceDoc, pageLayoutParameters, settings.IsPrintPageBorder, pageSetupModel.Watermark));				
			}

			// For booklets, a final layout with the in-progress flag cleared is queued for when
			// the report finishes loading.
			if(settings.PageScaling == GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.Booklet)
			{
				if(action == null)
				{
					action = () =>
					{
						layoutStartegyFactory.IsBookletLoadInProgress = false;
						var pageLayoutParameters = layoutStartegyFactory.GetPageLayoutStrategy(sourceDoc);
						callback.Invoke(new PageProcessorDocument(sourceDoc, pageLayoutParameters, settings.IsPrintPageBorder, pageSetupModel.Watermark));
					};					
				}

				ViewerApi.OnLoadCompleted(reportModel, action);
			}
		}
	}
}
