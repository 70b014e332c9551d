/*
 * Turns laid-out report pages into an OpenXml Excel workbook. Export walks the pages in order, and
 * for each one PageProcessing maps the page's areas onto worksheet columns and rows, AreaMapper
 * binds areas to ranges, a tree traversal renders the content and the collected styles are
 * applied. In PagePerSheet mode every page gets its own sheet and column grid. Otherwise one sheet
 * and one growing set of column boundaries are shared by all pages, and rows of each page are
 * stacked below the earlier ones. Delayed values are flushed only after all pages are done, and
 * then the workbook is serialized to the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.OpenXml
{
	internal static class ExcelExport
	{
		/// <summary>
		/// Adapter for a caller that already owns the sheet: the sheet factory ignores the
		/// preferred name and returns the given sheet.
		/// </summary>
		public static PageArea PageProcessing(ExcelWorksheet sheet, ILayoutPage layoutPage, WorksheetDataContext worksheetContext,
			CellBoundaries sheetColBoundaries)
		{
			return PageProcessing(_ => sheet, layoutPage, worksheetContext, sheetColBoundaries);
		}

		static PageArea PageProcessing(Func<string, ExcelWorksheet> getOrCreateSheet, ILayoutPage layoutPage,
			WorksheetDataContext worksheetContext, CellBoundaries sheetColBoundaries)
		{
			var pageAreas = WorksheetDataBuilder
				.GetExcelAreas(worksheetContext, layoutPage);

			// Must run before any use of the sheet, because Export's factory is what assigns its
			// captured sheet variable.
			var sheet = getOrCreateSheet(worksheetContext.PageName);
			sheet = SetupMirroring(sheet, worksheetContext);

			#region Add Columns if new Boundaries found

			var pageColBoundaries = new CellBoundaries(pageAreas, a => new[] { a.Left, a.Right });

			// When AddBoundary reports a new boundary at colIndex, a column is appended if
			// colIndex is at or past the current column count; otherwise one is inserted at
			// colIndex so the existing columns shift right.
			foreach (var boundary in pageColBoundaries.Boundaries)
				if (sheetColBoundaries.AddBoundary(boundary, out var colIndex))
				{
					if (sheet.ColumnCount <= colIndex)
						sheet.AddColumn();
					else
						sheet.InsertColumn(colIndex);
				}

			#endregion Add Columns if new Boundaries found

			#region Add Rows if new Boundaries found

			var pageRowBoundaries = new CellBoundaries(pageAreas, a => new[] { a.Top, a.Bottom });

			// The row map starts at sheet.LastRow + 1, which places this page's rows after any
			// rows that earlier pages put on the same sheet.
			var rowBoundaries = pageRowBoundaries.BuildMap(sheet.LastRow + 1);
			foreach (var span in rowBoundaries.BuildSpans())
			{
				sheet.AddRow(new ExcelRow(ExcelWorkbook.GetRowHeight(span)));
				// Once the sheet reports vertical overflow, no more rows are added for the
				// remaining spans.
				if (sheet.VerticalOverflow)
				{
					break;
				}
			}

			#endregion Add Rows if new Boundaries found

			return new PageArea(
				layoutPage,
				pageAreas,
				sheetColBoundaries.BuildMap(1),
				rowBoundaries);
		}

		public static ExcelWorksheet SetupMirroring(ExcelWorksheet sheet, WorksheetDataContext worksheetContext)
		{
			sheet.RightToLeft = worksheetContext.RightToLeft;
			return sheet;
		}

		/// <summary>
		/// The sheet and sheetColBoundaries locals are shared with the getOrCreateSheet closure and
		/// persist across loop iterations, which is what lets every page after the first reuse them
		/// in single-sheet mode.
		/// </summary>
		public static void Export(ExcelRenderingContext excelRenderingContext,
			IEnumerable<ILayoutPage> lPages, EvalSettings evalSettings, Stream stream, Action<Stream, Stream, string> encryptionTool)
		{
			WorksheetLimits.Initialize(Limits.XlsxLimits);
			var showEvalBanner = !string.IsNullOrEmpty(evalSettings.EvaluationMessage);
			var evalBannerPosition = evalSettings.EvaluationPosition;
			var exportSettings = excelRenderingContext.Settings;
			var worksheetCtx = new WorksheetDataContext(showEvalBanner, evalBannerPosition, exportSettings.RightToLeft);
			var workbook = new ExcelWorkbook(excelRenderingContext.DefaultCharactersPerInch, exportSettings);
			// With toggles enabled, the row summary is not placed below the detail rows.
			var rowSummaryBelow = !exportSettings.EnableToggles;

			ExcelWorksheet sheet = null;
			CellBoundaries sheetColBoundaries = null;

			var firstLayoutPage = true;

			ExcelWorksheet getOrCreateSheet(string preferredSheetName)
			{
				// A new sheet is created for each page in PagePerSheet mode, and only for the
				// first page otherwise; firstLayoutPage is still true here because it is cleared
				// at the end of the loop body.
				if ((exportSettings.SheetMode == SheetMode.PagePerSheet) || firstLayoutPage)
				{
					sheet = new ExcelWorksheet(workbook, exportSettings.PageSettings, rowSummaryBelow,
						preferredSheetName, excelRenderingContext.ReportPaperSize);
				}

				return sheet;
			}

			foreach (var lPage in lPages)
			{
				if ((exportSettings.SheetMode == SheetMode.PagePerSheet) || firstLayoutPage)
				{
					// Column boundaries restart at 0 for each new sheet, but accumulate across
					// pages on a shared sheet.
					sheetColBoundaries = new CellBoundaries(0f);
				}

				var pageArea = PageProcessing(getOrCreateSheet,
					lPage, worksheetCtx, sheetColBoundaries);

				AreaMapper.CalculateRenderingArea(pageArea, sheet, evalSettings.EvaluationMessage);

				var renderingContext = new SheetRenderingContext();
				var traversal = new LayoutTreeTraversal(
					new RenderingVisitor(excelRenderingContext, renderingContext));
				// The visitor finds the target range of each area through this map, so the map has
				// to be set before Traverse runs.
				renderingContext.CurrentPageMap = pageArea.Map;

				traversal.Traverse(lPage);

				// Styles are applied after the whole page has been traversed; areas without a
				// range or whose range is not an ExcelRange are skipped.
				foreach (var renderingArea in pageArea.Map.Values)
				{
					(renderingArea?.Range as ExcelRange)?.ApplyStyles();
				}

				if (!lPage.IsLastInDocument)
				{
					// The offset grows by the page height rounded to a multiple of TwipsPerPixelY.
					// For example, a page 792.3 points high with a multiple of 15 gives
					// round(52.82) × 15 = 795. The page name is cleared so that it applies to the
					// first sheet only.
					worksheetCtx.VerticalOffset += Rendering.Utils.RoundPointsToMultiple(ExcelRenderingContext.GetPageHeight(exportSettings, lPage),
						WorksheetDataBuilder.TwipsPerPixelY);
					worksheetCtx.PageName = "";
				}

				// Column widths come from the accumulated boundaries, so on a shared sheet they
				// are set once, on the last page, when all columns are known.
				if ((exportSettings.SheetMode == SheetMode.PagePerSheet) || lPage.IsLastInDocument)
				{
					var columnWidths = pageArea.SheetColBoundariesMap.BuildSpans()
						.Select(ExcelWorkbook.GetColWidth);

					sheet.SetColumnsWidth(columnWidths);
				}

				// In single-sheet mode an overflowing sheet ends the export; any pages left over
				// are not rendered.
				if (!(exportSettings.SheetMode == SheetMode.PagePerSheet) && sheet.VerticalOverflow)
					break;

				firstLayoutPage = false;
			}

			excelRenderingContext.FlushDelayed();

			// Only OpenXmlTransitional maps to Transitional; every other output format is written
			// as Strict.
			var openXmlStandard = exportSettings.OutputFormat == ExcelOutputFormat.OpenXmlTransitional
				? OpenXmlStandard.Transitional
				: OpenXmlStandard.Strict;

			var excelOpenXml = new OpenXmlExcelExport
			{
				OpenXmlStandard = openXmlStandard
			};
			excelOpenXml.Export(workbook, stream, encryptionTool);
		}
	}
}
