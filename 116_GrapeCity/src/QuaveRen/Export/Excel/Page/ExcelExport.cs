/*
 * Exports a report to an Excel stream in one of two output formats. Export lays the report out for
 * a target device built from the settings, wraps the page sequence for cancellation and progress,
 * and works out one paper size from the report's pages. Every format other than BIFF goes to the
 * Open XML exporter together with the optional encryption delegate. BIFF output is rendered here
 * one worksheet at a time into the context's workbook, which is then saved to the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;
using GrapeCity.QuaveRen.Export.Excel.DDR;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using PaperOrientation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.PaperOrientation;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	public class ExcelExport
	{
		/// <summary>
		/// encryptionTool is optional and is passed on only on the Open XML path; the BIFF path
		/// never uses it.
		/// </summary>
		public ExcelExport(ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory, Action<Stream, Stream, string> encryptionTool = null)
		{
			this._metricsProvider = metricsProvider;
			this._renderersFactory = renderersFactory;
			this._encryptionTool = encryptionTool;
		}

		public void Export(IReport report, Stream stream, ExcelExportSettings settings = null)
		{
			this.Export(report, stream, CancellationToken.None, null, settings);
		}

		public void Export(IReport report, Stream stream, CancellationToken cancel, ExcelExportSettings settings = null)
		{
			this.Export(report, stream, cancel, null, settings);
		}

		public void Export(IReport report, Stream stream, CancellationToken cancel, IProgress<ProgressInfo> progress, ExcelExportSettings settings = null)
		{
			// A null settings object means every option takes its default.
			if (settings == null)
			{
				settings = new ExcelExportSettings();
			}
			// The sheet name is checked before any layout work begins.
			new SheetNameValidator("SheetName").ValidateAndTrow(settings.SheetName);
			ITargetDevice device = this.CreateTargetDevice(report, settings);
			LayoutInfo layoutInfo = new LayoutInfo(report, device, this._metricsProvider);
			IReportLayout reportLayout = LayoutEngineFactory.GetLayoutEngine().BuildReportLayout(layoutInfo);
			EvalSettings evalSettings = new EvalSettings
			{
				EvaluationMessage = reportLayout.EvaluationMessage,
				EvaluationPosition = report.EvaluationPosition
			};
			// When the report has delayed visibility, style or page names, all pages are laid out
			// into a list before rendering starts; if cancellation is requested during that pass,
			// the export returns without writing anything.
			bool flag = report.HasDelayedVisibility() || report.HasDelayedStyle() || report.HasDelayedPageName();
			IEnumerable<ILayoutPage> enumerable = reportLayout.Pages.WithCancellation(cancel);
			if (flag)
			{
				enumerable = enumerable.ToList<ILayoutPage>();
				if (cancel.IsCancellationRequested)
				{
					return;
				}
			}
			if (progress != null)
			{
				// Progress reports each page's number, and whether it is the last page, as the
				// renderer pulls it.
				enumerable = enumerable.WithProgress(progress, (ILayoutPage page) => new ProgressInfo(page.PageNumber, page.IsLastInDocument));
			}
			BookmarkService tocService = new BookmarkService(reportLayout.MetadataDictionary, report.StartPageNumber);
			// Only Item1, the paper kind, is passed on to the rendering contexts.
			ValueTuple<PaperSizesProvider.PaperSizes, Length, Length> paperSize = ExcelExport.GetPaperSize(report);
			// Every format other than Biff takes the Open XML path.
			if (settings.OutputFormat != ExcelOutputFormat.Biff)
			{
				DDR.Core.OpenXml.ExcelExport.Export(new ExcelRenderingContext(settings, this._metricsProvider, this._renderersFactory, paperSize.Item1, tocService), enumerable, evalSettings, stream, this._encryptionTool);
				return;
			}
			BiffExcelRenderingContext context = new BiffExcelRenderingContext(settings, this._metricsProvider, this._renderersFactory, paperSize.Item1, tocService);
			// The name becomes a relative Uri for SaveToStream, and an unnamed report falls back
			// to file.xls.
			string text = (!string.IsNullOrEmpty(report.Name)) ? report.Name : "file.xls";
			ExcelExport.BiffExport(context, enumerable, evalSettings, stream, text, cancel);
		}

		private static void BiffExport(BiffExcelRenderingContext context, IEnumerable<ILayoutPage> pages, EvalSettings evalSettings, Stream stream, string reportName, CancellationToken cancel)
		{
			ExcelExportSettings settings = context.Settings;
			// Each worksheet is rendered completely before the next one starts; FlushDelayed runs
			// once after all sheets and before the workbook is saved.
			foreach (WorksheetInfo sheetInfo in WorksheetInfoBuilder.BuildWorksheetsInfos(evalSettings, pages, settings))
			{
				ExcelExport.ProcessWorksheet(context, sheetInfo, evalSettings.EvaluationMessage, cancel);
			}
			context.FlushDelayed();
			context.Workbook.SaveToStream(stream, new Uri(reportName, UriKind.Relative));
		}

		private static void ProcessWorksheet(BiffExcelRenderingContext context, WorksheetInfo sheetInfo, string evaluationMessage, CancellationToken cancel)
		{
			// Creates the worksheet and computes its page areas, then walks each area's layout
			// page with a single visitor.
			sheetInfo.Worksheet = WorksheetInfoBuilder.CreateWorksheet(context, sheetInfo);
			AreaMapper.CalculateRenderingArea(sheetInfo, evaluationMessage);
			// One rendering state is shared for the whole sheet; CurrentPageMap is switched before
			// each traversal so that the visitor places each page's content through its own area's
			// map.
			SheetRenderingContext pageMapState = new SheetRenderingContext();
			LayoutTreeTraversal walker = new LayoutTreeTraversal(new RenderingVisitor(context, pageMapState));
			foreach (PageArea pageArea in sheetInfo.PageAreas.WithCancellation(cancel))
			{
				pageMapState.CurrentPageMap = pageArea.Map;
				walker.Traverse(pageArea.LayoutPage);
			}
		}

		private ITargetDevice CreateTargetDevice(IReport report, ExcelExportSettings settings)
		{
			// A default Length in the page settings counts as zero, meaning no paper size was
			// given; non-zero sizes are truncated to whole twips for the device.
			Length length = (settings.PageSettings.PaperWidth == default(Length)) ? Length.Zero : settings.PageSettings.PaperWidth;
			Length length2 = (settings.PageSettings.PaperHeight == default(Length)) ? Length.Zero : settings.PageSettings.PaperHeight;
			// A fixed-page report is always paginated, whatever the layout mode setting says.
			bool paginated = report.IsFixedPage() || settings.LayoutMode == LayoutMode.Paginated;
			// The layout engine built here lays out no zero-sized page: without a paper size in the
			// settings, the report's own page and margins are used (the client's margins).
			TargetDevice targetDevice = length == Length.Zero && length2 == Length.Zero
				? new TargetDevice(report, settings.Target, InteractivityType.None, true, paginated, false)
				: new TargetDevice(settings.Target, InteractivityType.None, new SupportedPageInfo((int)length.ToTwips(), (int)length2.ToTwips()), paginated, false);
			// Collapsible rows are enabled only when toggles are enabled in the settings.
			targetDevice.AddFeature(Features.FeatureResoluton, new DeviceCapabilities(true, new System.Drawing.SizeF(ExcelExport.DpiX, ExcelExport.DpiY)));
			targetDevice.AddFeature(Features.CollapsibleRows, new DeviceCapabilities(settings.EnableToggles, null));
			return targetDevice;
		}

		/// <summary>
		/// Derives one paper size large enough for every visible page, looks it up among the known
		/// sizes and falls back to a custom size. The report must be a ReportBase, otherwise the
		/// cast throws InvalidCastException.
		/// </summary>
		private static ValueTuple<PaperSizesProvider.PaperSizes, Length, Length> GetPaperSize(IReport report)
		{
			float width = report.PageWidth.ToTwips();
			float height = report.PageHeight.ToTwips();
			// Landscape swaps the values so that width and height describe the oriented page.
			if (report.PaperOrientation == PaperOrientation.Landscape)
			{
				float swap = height;
				height = width;
				width = swap;
			}
			bool isFirstPage = true;
			// Only visible pages of visible sections count. The first one replaces the
			// report-level size, and each later one can only enlarge it, per dimension. For
			// example, a portrait page of 12240 by 15840 twips followed by the same page in
			// landscape gives 15840 by 15840. With no visible pages, the report-level size stands.
			foreach (PageBase page in ((ReportBase)report).ReportSections.Where((ReportSectionBase s) => !s.Hidden).SelectMany((ReportSectionBase s) => s.Pages).Where((PageBase p) => !p.Hidden))
			{
				if (isFirstPage)
				{
					width = page.PageWidth.ToTwips();
					height = page.PageHeight.ToTwips();
					if (page.PaperOrientation == PaperOrientation.Landscape)
					{
						float swap = height;
						height = width;
						width = swap;
					}
					isFirstPage = false;
				}
				else
				{
					float pageWidth = page.PageWidth.ToTwips();
					float pageHeight = page.PageHeight.ToTwips();
					if (page.PaperOrientation == PaperOrientation.Landscape)
					{
						float swap = pageHeight;
						pageHeight = pageWidth;
						pageWidth = swap;
					}
					width = Math.Max(width, pageWidth);
					height = Math.Max(height, pageHeight);
				}
			}
			Length paperWidth = Length.FromTwips(width, Length.Unit.Inch);
			Length paperHeight = Length.FromTwips(height, Length.Unit.Inch);
			ValueTuple<PaperSizesProvider.PaperSizes, Length, Length> paperSize = PaperSizesProvider.GetAllSizes(paperWidth, paperHeight).FirstOrDefault<ValueTuple<PaperSizesProvider.PaperSizes, Length, Length>>();
			// A Custom result with default lengths carries no size, so the computed width and
			// height are returned instead.
			if (paperSize.Item1 == PaperSizesProvider.PaperSizes.Custom && paperSize.Item2 == default(Length) && paperSize.Item3 == default(Length))
			{
				return new ValueTuple<PaperSizesProvider.PaperSizes, Length, Length>(PaperSizesProvider.PaperSizes.Custom, paperWidth, paperHeight);
			}
			return paperSize;
		}

		/// <summary>
		/// These 96 DPI values become the target device's resolution.
		/// </summary>
		private static readonly float DpiX = 96f;

		private static readonly float DpiY = 96f;

		private readonly ITextMetricsProvider _metricsProvider;

		private readonly IRenderersFactory _renderersFactory;

		private readonly Action<Stream, Stream, string> _encryptionTool;
	}
}
