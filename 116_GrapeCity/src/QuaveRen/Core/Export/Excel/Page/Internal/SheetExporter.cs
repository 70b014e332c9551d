/*
 * Splits layout pages into sheet descriptions and then sets up each worksheet from them. GetPages
 * picks between one sheet per page and a mode that stacks pages vertically on a shared context,
 * starting new sheets at section starts. Both paths are lazy iterators, so pages are processed
 * only as the caller enumerates. CreateWorksheet applies orientation, paper size and margins from
 * the export settings, falling back to the layout page. It then sizes rows and columns from the
 * boundaries and adds overflow banners where limits are exceeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.SharpCells;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	static class SheetExporter {
		/// <summary>
		/// Any mode other than PagePerSheet goes through the section path. That path starts new
		/// sheets only for SectionPerSheet and otherwise puts every page on one sheet.
		/// </summary>
		internal static IEnumerable<SheetInfo> GetPages(EvaluationInfo evaluationInfo, IEnumerable<ILayoutPage> pages, ExcelExportSettings settings) {
			switch (settings.SheetMode) {
				case SheetMode.PagePerSheet:
					return GetPagePerSheetPages(evaluationInfo, pages, settings);
				default:
					return GetSectionPerSheetPages(evaluationInfo, pages, settings);
			}
		}

		private static IEnumerable<SheetInfo> GetPagePerSheetPages(EvaluationInfo evaluationInfo, IEnumerable<ILayoutPage> pages, ExcelExportSettings settings) {
			bool hasEvalMessage = !string.IsNullOrEmpty(evaluationInfo.EvaluationMessage);
			var evalPosition = evaluationInfo.EvaluationPosition;
			int index = 0;
			foreach (ILayoutPage page in pages) {
				// A fresh context per page keeps each sheet's boundaries independent of the
				// others.
				var context = new ExcelPageContext(hasEvalMessage, evalPosition, settings.RightToLeft);
				var pa = ExcelPageBuilder.PageProcessing(context, page, false);
				var boundaries = ExcelPageBuilder.GetBoundaries(context);
				var wsInfo = new SheetInfo(index, boundaries, new[] { pa }, context.PageName);
				index++;
				
				yield return wsInfo;
			}
		}

		/// <summary>
		/// One context collects boundaries for all pages of the current sheet. Each page is placed
		/// below the previous one through VerticalOffset.
		/// </summary>
		private static IEnumerable<SheetInfo> GetSectionPerSheetPages(EvaluationInfo evaluationInfo, IEnumerable<ILayoutPage> pages, ExcelExportSettings settings) {
			bool hasEvalMessage = !string.IsNullOrEmpty(evaluationInfo.EvaluationMessage);
			var evalPosition = evaluationInfo.EvaluationPosition;
			var context = new ExcelPageContext(hasEvalMessage, evalPosition, settings.RightToLeft);
			int index = 0;
			var paList = new List<PageArea>();
			bool isFirstSection = true;
			foreach (ILayoutPage page in pages) {
				if (page is IReportSectionLayoutPage sectionPage && sectionPage.IsFirstInSection &&
					settings.SheetMode == SheetMode.SectionPerSheet) {
					// Skipping the first section start avoids yielding an empty sheet before any
					// page has been added.
					if (!isFirstSection) {
						var wsInfo = CreateSheetInfo(context, index++, paList);
						paList = new List<PageArea>();
						yield return wsInfo;
					}
					isFirstSection = false;
				}
				var pa = ExcelPageBuilder.PageProcessing(context, page, settings.SheetMode == SheetMode.SectionPerSheet);
				paList.Add(pa);
				// Page heights are rounded to whole pixel steps so stacked pages line up on row
				// boundaries. Nothing is added after the final page of the document.
				if (!page.IsLastInDocument) {
					context.VerticalOffset += ExportContext.GetPageHeight(settings, page).RoundPointsToMultiple(ExcelPageBuilder.TwipsPerPixelY);
				}
			}

			// The last sheet is always yielded, even if no pages were enumerated.
			var lastWsInfo = CreateSheetInfo(context, index, paList);
			yield return lastWsInfo;
		}

		internal static ho CreateWorksheet(BiffExportContext context, SheetInfo sheetInfo) {
			var settings = context.Settings;
			var worksheet = context.Workbook.AddWorksheet(sheetInfo.Name, sheetInfo.StartPageNumber + 1);
			var epps = settings.PageSettings;
			ILayoutPrintPage lp = null;
			// Paper details come from the layout page only when the sheet holds exactly one page.
			// Otherwise orientation, size and margins rely on settings and defaults.
			if (sheetInfo.PageAreas.Count == 1) {
				lp = sheetInfo.PageAreas.First().LayoutPage as ILayoutPrintPage;
			}
			worksheet.PageSetup.PageOrientation = GetPageOrientation(epps.Orientation, lp?.PaperOrientation);
			// For landscape pages, width and height are swapped so the size lookup receives
			// portrait dimensions.
			worksheet.PageSetup.PaperSize = GetPaperSize((epps.PaperSize != PaperSizes.Default ? epps.PaperSize : context.DefaultPaperSize),
				(lp != null && lp.PaperOrientation == PaperOrientation.Landscape ? lp.PaperHeight : lp?.PaperWidth), (lp != null && lp.PaperOrientation == PaperOrientation.Landscape ? lp.PaperWidth : lp?.PaperHeight));
			if (epps.IncludeMargins) {
				// Margins set in the settings are in inches. Otherwise the page margin in twips is
				// divided by 1440 and rounded, so 1080 twips gives 0.75.
				worksheet.PageSetup.LeftMargin = epps.LeftMarginIn > 0.0 ? epps.LeftMarginIn : Math.Round((lp?.PaperLeftMargin ?? 0.0f) / 1440f, 3);
				worksheet.PageSetup.RightMargin = epps.RightMarginIn > 0.0 ? epps.RightMarginIn : Math.Round((lp?.PaperRightMargin ?? 0.0f) / 1440f, 3);
				worksheet.PageSetup.TopMargin = epps.TopMarginIn > 0.0 ? epps.TopMarginIn : Math.Round((lp?.PaperTopMargin ?? 0.0f) / 1440f, 3);
				worksheet.PageSetup.BottomMargin = epps.BottomMarginIn > 0.0 ? epps.BottomMarginIn : Math.Round((lp?.PaperBottomMargin ?? 0.0f) / 1440f, 3);
			}
			SheetExporter.ApplySheetBoundaries(context, sheetInfo, worksheet);
			if (settings.EnableToggles) {
				// With toggles, Excel summary rows are placed above their detail rows rather than
				// below.
				worksheet.dyk.WsBoolData.RowSummaryBelow = false;
			}

			return worksheet;
		}

		private static SharpCells.PageOrientation GetPageOrientation(QuaveRen.Export.Excel.Page.PageOrientation pageOrientation, PaperOrientation? paperOrientation) {
			switch (pageOrientation) {
				case QuaveRen.Export.Excel.Page.PageOrientation.Default:
					// A null paper orientation falls back to portrait.
					return paperOrientation.HasValue && paperOrientation.Value == PaperOrientation.Landscape ? SharpCells.PageOrientation.Landscape : SharpCells.PageOrientation.Portrait;
				case QuaveRen.Export.Excel.Page.PageOrientation.Portrait:
					return SharpCells.PageOrientation.Portrait;
				case QuaveRen.Export.Excel.Page.PageOrientation.Landscape:
					return SharpCells.PageOrientation.Landscape;
				default:
					throw new ArgumentOutOfRangeException(nameof(pageOrientation));
			}
		}

		/// <summary>
		/// With the default setting and both dimensions known, the first matching standard size is
		/// used. When no match is found, the all-default tuple falls through to the conversion at
		/// the end.
		/// </summary>
		private static PaperSize GetPaperSize(PaperSizes paperSizes, float? width, float? height) {
			if (paperSizes == PaperSizes.Default) {
				if (width.HasValue) {
					if (height.HasValue) {
						var paperSize = PaperSizesProvider.GetAllSizes(Length.FromTwips(width.Value), Length.FromTwips(height.Value)).FirstOrDefault();
						if (paperSize.Item1 != default(PaperSizesProvider.PaperSizes) || paperSize.Item2 != default(Length) || paperSize.Item3 != default(Length)) {
							try {
								return (PaperSize) paperSize.Item1;
							} catch (Exception) {
								return PaperSize.User;
							}
						}
					}
				}
			}

			try {
				return (PaperSize) paperSizes;
			} catch (Exception) {
				return PaperSize.User;
			}
		}

		/// <summary>
		/// Each gap between consecutive boundary positions, in enumeration order, becomes one
		/// 1-based column width or row height. Positions 0, 720 and 2160 give widths 720 and 1440.
		/// First() throws if a boundary map is empty.
		/// </summary>
		internal static void ApplySheetBoundaries(ExportContext context, SheetInfo sheetInfo, ho worksheet) {
			var boundaryInfo = sheetInfo.BoundaryInfo;
			// Past the limit, only the first MaxColumnsCount positions are used. That yields
			// MaxColumnsCount - 1 sized columns and leaves the last column for the overflow
			// banner.
			var limitedBoundary = boundaryInfo.Horizontal.Count > SheetLimits.MaxColumnsCount + 1;
			var limitedVerticalBoundary = boundaryInfo.Vertical.Count > SheetLimits.MaxRowsCount + 1;
			var horizontalBoundaries = limitedBoundary ? boundaryInfo.Horizontal.Take(SheetLimits.MaxColumnsCount) : boundaryInfo.Horizontal;
			var verticalBoundaries = limitedVerticalBoundary ? boundaryInfo.Vertical.Take(SheetLimits.MaxRowsCount) : boundaryInfo.Vertical;
			int col = 1;
			var pre1 = horizontalBoundaries.First();
			foreach (var current1 in horizontalBoundaries.Skip(1)) {
				worksheet.SetWidth(col, current1.Key - pre1.Key, context.DefaultCharactersPerInch);
				pre1 = current1;
				col++;
			}

			int row = 1;
			var pre2 = verticalBoundaries.First();
			foreach (var current2 in verticalBoundaries.Skip(1)) {
				worksheet.SetHeight(row, current2.Key - pre2.Key);
				pre2 = current2;
				row++;
			}

			if (limitedBoundary) {
				// The banner column is 25.5 points wide (12.75 doubled, converted to twips) and
				// spans every sized row, since row - 1 equals the number of rows written.
				worksheet.SetWidth(SheetLimits.MaxColumnsCount, 12.75f * ReportItemHelper.TwipsPerPoint * 2f, context.DefaultCharactersPerInch);
				BannerExtensions.ConvertToHorOverflowBanner(worksheet.AddRange(1, row - 1, SheetLimits.MaxColumnsCount, 1));
			}

			if (limitedVerticalBoundary) {
				worksheet.SetHeight(SheetLimits.MaxRowsCount, 12.75f * ReportItemHelper.TwipsPerPoint * 2f);
				BannerExtensions.ConvertToVertOverflowBanner(worksheet.AddRange(SheetLimits.MaxRowsCount, 1, 1, col - 1));
			}

			// When both limits are exceeded, the corner cell where the two banners meet is filled
			// red.
			if (limitedVerticalBoundary && limitedBoundary) {
				worksheet.AddRange(SheetLimits.MaxRowsCount, 1, SheetLimits.MaxColumnsCount, 1)
					.SetBackgroundColor(System.Drawing.Color.Red);
			}
		}

		private static SheetInfo CreateSheetInfo(ExcelPageContext context, int index, List<PageArea> pageAreas) {
			var boundaries = ExcelPageBuilder.GetBoundaries(context);
			var wsInfo = new SheetInfo(index, boundaries, pageAreas, context.PageName);
			// Resetting the offset makes the next sheet's pages start from the top again.
			context.VerticalOffset = 0.0f;
			
			return wsInfo;
		}
	}
}
