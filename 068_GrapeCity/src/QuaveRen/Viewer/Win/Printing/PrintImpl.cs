/*
 * Prints report documents through System.Drawing printing and runs the page setup dialog that
 * previews layout changes. The extension Print overloads pick an adapter for RDLX or RDF document
 * models, check the printer and build a page setup action, then pass control to the core Print.
 * The core Print optionally shows either the native print dialog or the custom one; only the
 * custom dialog is given the page setup action. It then wraps the model in a page processor
 * document and clamps the page range. Finally it hands the result to DocumentPrinter, while the
 * page setup path rebuilds a processed preview document each time a watched setting changes.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Rdl;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.PageProcessor;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common.ViewModel;
using DI = System.Drawing;
using Orientation = GrapeCity.Viewer.Common.Model.PageSetup.Orientation;
using PaperSize = GrapeCity.Viewer.Common.Model.PageSetup.PaperSize;
using PDI = System.Drawing.Printing;
using PrintOptions = GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
	internal static class PrintImpl
	{
		/// <summary>
		/// Win32 locale queries used only by IsMetricSystem.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern uint GetUserDefaultLCID();

		[DllImport("kernel32.dll")]
		[SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible")]
		public static extern int GetLocaleInfo(uint Locale, uint LCType, [Out] StringBuilder lpLCData,
			int cchData);

		/// <summary>
		/// The context is expected to return an RdfDocumentReport for the RDF format; any other
		/// type makes the cast throw before the section document is loaded.
		/// </summary>
		internal static ReportModelBase CreateReport(SectionDocument sectionDocument, IApplicationContext context)
		{
			var report = (RdfDocumentReport)context.CreateReport(DocumentFormat.Rdf);
			report.LoadFromInstance(sectionDocument);

			return report;
		}

		/// <summary>
		/// The adapter's Printer is updated in place by the dialog and range clamping, so later
		/// prints through the same adapter start from these values. Returns false when validation
		/// fails or the dialog is cancelled; an empty document throws instead.
		/// </summary>
		internal static bool Print(IDocumentPrintAdapter documentPrintAdapter, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog,
			bool useXpStyleDialog, Action<PDI.PrinterSettings> action)
		{
			if (!ValidatePrinterSettings(documentPrintAdapter.Printer, showPrintDialog))
			{
				return false;
			}


			// The action is forwarded to ShowPrintDialog, which gives it only to the custom
			// dialog's advanced button.
			if (showPrintDialog)
			{
				if (!ShowPrintDialog(documentPrintAdapter, action, useStandardDialog, useXpStyleDialog))
				{
					return false;
				}
			}


			// The page count is checked on the processed document, whose page layout can differ
			// from the source model's page count.
			var document = CreateProcessedDocument(documentPrintAdapter);

			if (!document.PageCount.HasValue || document.PageCount.Value < 1)
			{
				throw new ReportException("The pages collection is empty");
			}

			var pageCount = document.PageCount.Value;

			var printer = documentPrintAdapter.Printer;
			var printerSettings = documentPrintAdapter.Printer.PrinterSettings;
			// Out-of-range values are reset before printing: with 10 pages, a FromPage of 0 or 12
			// becomes 1 and a ToPage of 0 or 15 becomes 10.
			if (printerSettings.FromPage == 0 || printerSettings.FromPage > pageCount)
				printerSettings.FromPage = 1;
			if (printerSettings.ToPage == 0 || printerSettings.ToPage > pageCount)
				printerSettings.ToPage = pageCount;
			printerSettings.MinimumPage = 1;
			printerSettings.MaximumPage = pageCount;
			printer.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

			// Only the two known controller types are swapped for each other; any other
			// PrintController on the printer is left in place whichever way the flag is set.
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

			var processedDocument = (document as IPageDocument);

			var context = PrintExtension.CreatePrintContext();
			var renderer = context.CreateRenderer(document, DeviceKind.Paper);

			var printing = new DocumentPrinter(processedDocument, renderer, documentPrintAdapter.Printer);
			printing.Print(usePrintingThread);

			return true;
		}

		/// <summary>
		/// The native dialog is used when either standard or XP style is requested, and XP style
		/// decides UseEXDialog. After OK, landscape and paper size are copied back onto the
		/// Printer's own properties as well, since SetPaperSettings and CreateProcessedDocument
		/// read those rather than the printer settings.
		/// </summary>
		private static bool ShowPrintDialog(IDocumentPrintAdapter documentPrintAdapter, Action<PDI.PrinterSettings> action, bool useStandardDialog, bool useXpStyleDialog)
		{
			new PrintingPermission(PrintingPermissionLevel.SafePrinting).Demand();
			new UIPermission(UIPermissionWindow.SafeTopLevelWindows).Demand();

			if (useStandardDialog || useXpStyleDialog)
			{
				using (var nativeDialog = BuildNativePrintDialog(documentPrintAdapter))
				{
					nativeDialog.UseEXDialog = useXpStyleDialog;
					if (DialogResult.OK != nativeDialog.ShowDialog())
					{
						return false;
					}
					documentPrintAdapter.Printer.PrinterSettings = nativeDialog.PrinterSettings;
					documentPrintAdapter.Printer.Landscape = nativeDialog.PrinterSettings.DefaultPageSettings.Landscape;
					documentPrintAdapter.Printer.PaperSize = nativeDialog.PrinterSettings.DefaultPageSettings.PaperSize;
				}
			}
			else
			{
				using (var customDialog = BuildPrintDialog(documentPrintAdapter, action))
				{
					if (DialogResult.OK != customDialog.ShowDialog())
					{
						return false;
					}
					documentPrintAdapter.Printer.PrinterSettings = customDialog.PrinterSettings;
					documentPrintAdapter.Printer.Landscape = customDialog.PrinterSettings.DefaultPageSettings.Landscape;
					documentPrintAdapter.Printer.PaperSize = customDialog.PrinterSettings.DefaultPageSettings.PaperSize;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true for a valid printer, or for an invalid one that is virtual. An invalid
		/// physical printer yields false when a dialog would be shown, and throws
		/// InvalidPrinterException when printing silently. A null printer yields false.
		/// </summary>
		private static bool ValidatePrinterSettings(Printer printer, bool showPrintDialog)
		{
			if (printer == null)
			{
				return false;
			}
			if (printer.PrinterSettings.IsValid)
			{
				return true;
			}
			if (!printer.IsVirtual)
			{
				if (showPrintDialog)
				{
					if (!printer.PrinterSettings.IsValid)
					{
						return false;
					}
				}
				else
				{
					throw new InvalidPrinterException(printer.PrinterSettings);
				}
			}
			return true;
		}

		/// <summary>
		/// Paper orientation and size from the adapter are written straight into the dialog's
		/// default page settings.
		/// </summary>
		internal static PrintDialog BuildNativePrintDialog(IDocumentPrintAdapter documentPrintAdapter)
		{
			PrintDialog printDialog = new PrintDialog
			{
				AllowPrintToFile = true,
				AllowSelection = false,
				AllowSomePages = true,
				ShowNetwork = true,
				Document = documentPrintAdapter.Printer,
				PrintToFile = documentPrintAdapter.Printer.PrinterSettings.PrintToFile,
			};
			SetPrinterSettings(printDialog.PrinterSettings, documentPrintAdapter);
			SetPaperSettings(printDialog.PrinterSettings.DefaultPageSettings, documentPrintAdapter);

			return printDialog;
		}

		/// <summary>
		/// Unlike the native dialog, the default page settings object is replaced as a whole by
		/// SetDefaultPageSettings, so paper source, resolution and colour also come from the
		/// adapter's printer.
		/// </summary>
		internal static CustomPrintDialog BuildPrintDialog(IDocumentPrintAdapter documentPrintAdapter, Action<PDI.PrinterSettings> advancedButtonAction)
		{
			CustomPrintDialog printDialog = new CustomPrintDialog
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
			SetDefaultPageSettings(printDialog.PrinterSettings, documentPrintAdapter);

			return printDialog;
		}

		/// <summary>
		/// Applies the same range clamping as Print, but against the unprocessed model's page
		/// count, and only when that count is known.
		/// </summary>
		private static void SetPrinterSettings(PDI.PrinterSettings printerSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
			if (documentPrintAdapter.DocumentModel.PageCount.HasValue)
			{
				var pageCount = documentPrintAdapter.DocumentModel.PageCount.Value;
				if (printerSettings.FromPage == 0 || printerSettings.FromPage > pageCount)
					printerSettings.FromPage = 1;
				if (printerSettings.ToPage == 0 || printerSettings.ToPage > pageCount)
					printerSettings.ToPage = pageCount;
				printerSettings.MinimumPage = 1;
				printerSettings.MaximumPage = pageCount;
			}
		}

		/// <summary>
		/// Sets the non-public defaultPageSettings field of PrinterSettings to a clone of the
		/// printer's default page settings with the adapter's paper applied. If the field is not
		/// found or setting it throws, the individual values are copied onto the existing object
		/// instead.
		/// </summary>
		private static void SetDefaultPageSettings(PDI.PrinterSettings printerSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
			var printerSettingsDefaultPageSettingsField = typeof(PDI.PrinterSettings).GetField("defaultPageSettings", BindingFlags.Instance | BindingFlags.NonPublic);
			if (printerSettingsDefaultPageSettingsField != null)
			{
				try
				{
					var settings = ((PDI.PageSettings)documentPrintAdapter.Printer.DefaultPageSettings.Clone());
					SetPaperSettings(settings, documentPrintAdapter);
					printerSettingsDefaultPageSettingsField.SetValue(printerSettings, settings);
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

		private static void SetPageSettings(PDI.PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
			pageSettings.PaperSource = documentPrintAdapter.Printer.DefaultPageSettings.PaperSource;
			pageSettings.PrinterResolution = documentPrintAdapter.Printer.DefaultPageSettings.PrinterResolution;
			pageSettings.Color = documentPrintAdapter.Printer.DefaultPageSettings.Color;
			SetPaperSettings(pageSettings, documentPrintAdapter);
		}

		private static void SetPaperSettings(PDI.PageSettings pageSettings, IDocumentPrintAdapter documentPrintAdapter)
		{
			pageSettings.Landscape = documentPrintAdapter.Printer.Landscape;
			pageSettings.PaperSize = documentPrintAdapter.Printer.PaperSize;
		}

		/// <summary>
		/// Builds the printable document from the adapter's print options and the printer's paper
		/// width, height and orientation. The page info callback maps a zero-based index to that
		/// page's own paper info. An index outside the page range, or a null PageCount, yields
		/// PaperInfo.Empty.
		/// </summary>
		private static DocumentModel CreateProcessedDocument(IDocumentPrintAdapter documentPrintAdapter)
		{
			IPageDocument model = (IPageDocument)documentPrintAdapter.DocumentModel;
			return new PageProcessorDocument(
				documentPrintAdapter.DocumentModel,
				new PageLayoutStrategyFactory
				{
					PrintOptions = documentPrintAdapter.PrintOptions,
					GetPageInfoFunction = i =>
					{
						if (i >= 0 && i < documentPrintAdapter.DocumentModel.PageCount)
						{
							return model.GetPage(i).PaperInfo;
						}

						return DocumentModel.PaperInfo.Empty;
					},
					PaperInfo = new DocumentModel.PaperInfo(new Size(documentPrintAdapter.Printer.PaperWidth, documentPrintAdapter.Printer.PaperHeight), documentPrintAdapter.Printer.Landscape)
				}.GetPageLayoutStrategy(documentPrintAdapter.DocumentModel),
				documentPrintAdapter.PrintOptions.PrintPageBorder,
				documentPrintAdapter.PrintOptions.Watermark);
		}

		/// <summary>
		/// Keeps the older boolean signature; both dialog style flags are false, so the custom
		/// dialog is used when a dialog is shown.
		/// </summary>
		internal static bool Print(this DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
		{
			return documentModel.Print(reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread, false, false);
		}

		internal static bool Print(this DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, PrintingSettings settings)
		{
			// Each flag is read independently from the bit mask, so UseStandardDialog and
			// UseXpStyleDialog can both be set; the native dialog then runs in XP style.
			var showPrintDialog = (settings & PrintingSettings.ShowPrintDialog) != 0;
			var showPrintProgressDialog = (settings & PrintingSettings.ShowPrintProgressDialog) != 0;
			var usePrintingThread = (settings & PrintingSettings.UsePrintingThread) != 0;
			var useStandardDialog = (settings & PrintingSettings.UseStandardDialog) != 0;
			var useXpStyleDialog = (settings & PrintingSettings.UseXpStyleDialog) != 0;

			return documentModel.Print(reportModel, context, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog);
		}

		/// <summary>
		/// RDLX models first have the report's orientation and paper size pushed onto the printer
		/// so the dialog opens with them; RDF models keep the printer's current paper. Any other
		/// model type throws ArgumentException.
		/// </summary>
		private static bool Print(this DocumentModel documentModel, ReportModelBase reportModel, IApplicationContext context, bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread, bool useStandardDialog, bool useXpStyleDialog)
		{
			var rdlxDoc = documentModel as RdlxDocumentModel;
			if (rdlxDoc != null)
			{
				var printAdapter = new RdlxDocumentModelPrintAdapter(rdlxDoc, (RdlReport)reportModel);
				// A validation failure is reported through the context's error handler, and the
				// print call then returns false.
				if (!ValidatePrinterSettings(context, printAdapter, showPrintDialog))
				{
					return false;
				}

				var printArea = ((RdlReport)reportModel).PageSettings;
				ApplyReportPageSettingsToPrinter(printAdapter.Printer, printArea.Orientation == Orientation.Landscape, printArea.PaperSize);
				var setupPage = SetupPage(printAdapter, reportModel, context);
				return Print(printAdapter, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog, setupPage);
			}
			var rdfDoc = documentModel as RdfDocumentModel;
			if (rdfDoc != null)
			{
				var printAdapter = new RdfDocumentModelPrintAdapter(rdfDoc);
				if (!ValidatePrinterSettings(context, printAdapter, showPrintDialog))
				{
					return false;
				}
				var setupPage = SetupPage(printAdapter, reportModel, context);
				return Print(printAdapter, showPrintDialog, showPrintProgressDialog, usePrintingThread, useStandardDialog, useXpStyleDialog, setupPage);
			}
			throw new ArgumentException("Invalid document model!");
		}

		/// <summary>
		/// Turns a false result from the plain check into an InvalidPrinterException passed to
		/// IErrorHandler. An exception thrown by the plain check when no dialog is shown still
		/// propagates to the caller.
		/// </summary>
		private static bool ValidatePrinterSettings(IApplicationContext context, IDocumentPrintAdapter adapter, bool showPrintDialog)
		{
			var wfErrorHandler = context.ServiceContainer.GetService<IErrorHandler>();
			if (!ValidatePrinterSettings(adapter.Printer, showPrintDialog))
			{
				wfErrorHandler.HandleError(new InvalidPrinterException(adapter.Printer.PrinterSettings));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Looks up a paper size among the printer's supported sizes, matching by name first and
		/// otherwise by exact width and height. If none matches, it creates a custom size with the
		/// report's name and dimensions.
		/// </summary>
		private static void ApplyReportPageSettingsToPrinter(Printer printer, bool isLandscape, PaperSize size)
		{
			printer.Landscape = isLandscape;
			string paperSizeName = size.Name;
			var pSize = size.GetSizeIn();
			// The report paper size is taken in inches while System.Drawing paper sizes are in hundredths
			// of an inch, e.g. 8.5 x 11 becomes 850 x 1100.
			var width = (int)Math.Round(pSize.Width * 100);
			var height = (int)Math.Round(pSize.Height * 100);
			// Dimensions are swapped for landscape before matching, so 8.5 x 11 inches is looked
			// up as 1100 x 850.
			if (printer.Landscape)
			{
				var temp = width;
				width = height;
				height = temp;
			}

			var paperSize = printer.DefaultPageSettings.PrinterSettings.PaperSizes.Cast<PDI.PaperSize>().FirstOrDefault(ps =>
			{
				var sameName = ps.PaperName == paperSizeName;
				if (sameName)
					return true;
				if (ps.Width == width)
					return ps.Height == height;
				return false;
			}) ?? new PDI.PaperSize(paperSizeName, width, height);
			printer.PaperSize = paperSize;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		internal static Action<PDI.PrinterSettings> SetupPage(IDocumentPrintAdapter documentPrintAdapter, ReportModelBase report, IApplicationContext context)
		{
			DocumentModel document = documentPrintAdapter.DocumentModel;
			if (document == null || document.PageCount == 0)
				return _ => { };
			return printerSettings => DoSetupPage(documentPrintAdapter, report, context, document, printerSettings);
		}

		/// <summary>
		/// Asks Windows for the user locale's measurement setting and treats the string "0" as
		/// metric. When GetLocaleInfo returns 0 (failure), the current RegionInfo decides instead.
		/// </summary>
		private static bool IsMetricSystem()
		{
			const uint localeMeasurement = 13;
			uint currentLocaleId = GetUserDefaultLCID();

			var locale = new StringBuilder(10);
			if (GetLocaleInfo(currentLocaleId, localeMeasurement, locale, locale.Capacity) == 0)
			{
				return RegionInfo.CurrentRegion.IsMetric;
			}

			return (locale.ToString() == "0");
		}

		/// <summary>
		/// Seeds a PageSetupModel from the dialog's printer settings and the adapter's print
		/// options. Changes to the watermark, layout or page settings each rerun
		/// DocumentChangeHandler so the preview document follows the form. The options are copied
		/// back only when the form closes with OK; on cancel the adapter's PrintOptions stay
		/// unchanged.
		/// </summary>
		private static void DoSetupPage(IDocumentPrintAdapter documentPrintAdapter, ReportModelBase report, IApplicationContext context, DocumentModel document, PDI.PrinterSettings printerSettings)
		{
			PageSetupModel model = PageSetupModel.CreateDefault();
			model.PrinterSettings = new WindowsPrinterSettings(printerSettings);

			PDI.PageSettings pageSettings = printerSettings.DefaultPageSettings;
			model.PageSettings.PaperOrientation = pageSettings.Landscape ? Orientation.Landscape : Orientation.Portrait;
			PDI.PaperSize paperSize = pageSettings.PaperSize;
			var isMetricSystem = IsMetricSystem();
			// Paper sizes arrive in hundredths of an inch. For example, 850 x 1100 becomes 215.9 x
			// 279.4 millimetres on a metric locale, or 8.5 x 11 inches otherwise.
			model.PageSettings.PaperSize = new PaperSize(paperSize.PaperName, isMetricSystem ? PaperSizeUnit.Millimeters : PaperSizeUnit.Inches,
				new Size(paperSize.Width, paperSize.Height) * (isMetricSystem ? 0.254 : 0.01));

			PrintOptionsExtension.LoadTo(documentPrintAdapter.PrintOptions, model);

			var wrappedSource = new BitmapCachedDocumentModel(document);
			var pageSetupViewModel = new PageSetupViewModel(model, context);
			// While the view model reports an error, processed documents are discarded and the
			// model keeps its last good preview.
			Action<DocumentModel> documentProcessedHandler = processedDoc =>
			{
				if (!string.IsNullOrEmpty(pageSetupViewModel.LastError))
					return;
				model.Document = processedDoc;
			};

			Action<string> action = _ => DocumentChangeHandler(report, model, wrappedSource, documentProcessedHandler, () => { });
			// Holding the subscriptions and the bitmap cache together lets one Dispose call
			// release them after the form closes.
			var disposables = new DisposablesCollection
			{
				wrappedSource,
				model.Observe(m => m.Watermark, w => w.Listen(action)),
				model.Observe(m => m.LayoutSettings, ls => ls.Listen(action)),
				model.Observe(m => m.PageSettings, ps => ps.Listen(action))
			};

			using (PageSetupForm pageSetupForm = new PageSetupForm(pageSetupViewModel))
			{
				// Builds the first preview before the form is shown, because the subscriptions
				// only react to later changes.
				DocumentChangeHandler(report, model, wrappedSource, documentProcessedHandler, () => { });

				if (pageSetupForm.ShowDialog() == DialogResult.OK)
				{
					PrintOptionsExtension.LoadFrom(documentPrintAdapter.PrintOptions, model);
				}
			}

			disposables.Dispose();
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static void DocumentChangeHandler(ReportModelBase reportModel, PageSetupModel pageSetupModel, DocumentModel sourceDoc, Action<DocumentModel> callback, Action loadCompletedCallback)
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
				throw new ArgumentNullException();
			}

			var model = sourceDoc as IPageDocument;
			var settings = pageSetupModel.LayoutSettings;

			ViewerApi.OnLoadCompleted(reportModel, loadCompletedCallback);
			// The factory is built from a fresh default PrintOptions overlaid with the page setup
			// model. The page info callback returns Empty for indexes outside the loaded page
			// range.
			var layoutStrategyFactory = new PageLayoutStrategyFactory
			{
				PrintOptions = PrintOptionsExtension.LoadFrom(PrintOptions.CreateDefault(), pageSetupModel),
				GetPageInfoFunction = i =>
				{
					if (i >= 0 && i < sourceDoc.PageCount)
					{
						return model.GetPage(i).PaperInfo;
					}
					return DocumentModel.PaperInfo.Empty;
				},
				PaperInfo = new DocumentModel.PaperInfo(
					pageSetupModel.PageSettings.PaperSize.GetSizeIn(),
					pageSetupModel.PageSettings.PaperOrientation == Orientation.Landscape)
			};
			// Loading counts as in progress when fewer pages are available than the total; if
			// either count is null the comparison is false.
			var isBookletLoadedInProgress = sourceDoc.PageCount < sourceDoc.TotalPageCount;
			if (settings.PageScaling != PageScalingMode.Booklet || isBookletLoadedInProgress)
			{
				layoutStrategyFactory.IsBookletLoadInProgress = isBookletLoadedInProgress;
				var pageLayoutStrategy = layoutStrategyFactory.GetPageLayoutStrategy(sourceDoc);
				callback(new PageProcessorDocument(sourceDoc, pageLayoutStrategy, settings.IsPrintPageBorder, pageSetupModel.Watermark));
			}

			// The deferred action clears the in-progress flag so the strategy is built for the
			// complete booklet.
			if (settings.PageScaling == PageScalingMode.Booklet)
			{
				Action action = () =>
				{
					layoutStrategyFactory.IsBookletLoadInProgress = false;
					var bookletLayoutStrategy = layoutStrategyFactory.GetPageLayoutStrategy(sourceDoc);
					callback(new PageProcessorDocument(sourceDoc, bookletLayoutStrategy, settings.IsPrintPageBorder, pageSetupModel.Watermark));
				};
				ViewerApi.OnLoadCompleted(reportModel, action);
			}
		}
	}
}
