/*
 * Computes the row and column grid of Excel worksheets from a laid-out report, then creates and
 * formats those worksheets. Build runs two phases in a fixed order. First,
 * BuildWorksheetsBoundaries fills context.SheetInfos: in Multiple mode it adds one WorksheetInfo
 * per page, and otherwise one WorksheetInfo for all pages stacked vertically. Then
 * CreateWorksheets walks that list. When the layout tree carries an evaluation message, extra
 * vertical boundaries reserve a band on each page, and the band's row indexes are recorded in
 * PageEvalRowIndexes. MarkOutWorksheet turns the sorted boundaries into column widths and row
 * heights, caps them at the worksheet limits and writes red warning cells on overflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal;
using GrapeCity.QuaveRen.Extensibility.Layout;

using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine
{
	internal static class BoundaryBuilder
	{
		/// <summary>
		/// Uses the same formula as BoundaryResolver's TwipsPerPixelY, so page offsets below are
		/// rounded with the same step as the boundaries themselves and stacked pages stay on one
		/// grid.
		/// </summary>
		private static readonly float TwipsPerPixelY = Utils.TwipsPerInch / 96f;
		public static void Build(ILayoutTree layoutTree, ExcelRenderingContext context)
		{
			// Must run before CreateWorksheets, which reads the SheetInfos list that this call
			// fills.
			BuildWorksheetsBoundaries(layoutTree, context, context.SheetInfos);
			CreateWorksheets(context, layoutTree.EvaluationMessage);
		}

		internal static void BuildWorksheetsBoundaries(ILayoutTree layoutTree, ExcelRenderingContext context, IList<WorksheetInfo> sheetInfos)
		{
			var mode = context.SheetMode;
			int start = 0;
			switch (mode)
			{
				case WorksheetMode.Multiple:
					{
						// Each page becomes its own worksheet; with zero pages, neither branch
						// adds a WorksheetInfo.
						for (int i = 0; i < layoutTree.PageCount; i++)
						{
							ILayoutPage page = layoutTree[i];
							float heigth = context.GetPageHeight(page);
							Boundaries boundaries = BoundaryProcessor.GetBoundaries(page, context.Settings.RightToLeft, out var pageName);
							var sheet = new WorksheetInfo(start, 1, boundaries) { Name = pageName };
							if (!string.IsNullOrEmpty(layoutTree.EvaluationMessage))
							{
								var evalHeight = page.CalculateEvaluationBounds(true, EvalPosition.AtBottomOfPage).Height;
								var evalPosition = layoutTree.MasterReport.EvaluationPosition;
								AddEvalBoundaries(evalPosition, boundaries, evalHeight, heigth);
								// On top, the band is the first row; at the bottom it is the last
								// gap between boundaries, e.g. 6 vertical boundaries after
								// AddEvalBoundaries give row 5.
								var evalRowIndex = evalPosition == EvalPosition.AtTopOfPage ? 1 : boundaries.VerticalBoundaries.Count - 1;
								sheet.PageEvalRowIndexes.Add(evalRowIndex);
							}

							sheetInfos.Add(sheet);
							// start is set to i + 1, so the next page's WorksheetInfo receives
							// that page's index.
							start = i + 1;
						}
					}
					return;
				default:
					{
						bool hasEval = !string.IsNullOrEmpty(layoutTree.EvaluationMessage);
						EvalPosition evalPosition = layoutTree.MasterReport.EvaluationPosition;
						// Running row index of the eval band in the combined grid. It starts at 1
						// when the band is on top; the bottom case adds each page's row count
						// before recording, so it starts from 0.
						int evalRowIndex = evalPosition == EvalPosition.AtTopOfPage ? 1 : 0;
						float shiftTop = 0f;
						Boundaries resultBoundaries = new Boundaries();
						var evalEvalRows = new List<int>();
						string worksheetName = "";
						for (int i = 0; i < layoutTree.PageCount; i++)
						{
							ILayoutPage page = layoutTree[i];
							float height = context.GetPageHeight(page);
							Boundaries boundaries = BoundaryProcessor.GetBoundaries(page, context.Settings.RightToLeft, out var pageName);
							if (string.IsNullOrEmpty(worksheetName))
								worksheetName = pageName;
							if (hasEval)
							{
								var evalHeight = page.CalculateEvaluationBounds(true, EvalPosition.AtBottomOfPage).Height;
								// Captured before AddEvalBoundaries, so the top case advances by
								// the page's own boundary count: a page with 4 boundaries records
								// row 1 and moves the next page's eval row to 5.
								int evalBoundariesCount = boundaries.VerticalBoundaries.Count;
								AddEvalBoundaries(evalPosition, boundaries, evalHeight, height);
								if (evalPosition == EvalPosition.AtTopOfPage)
								{
									evalEvalRows.Add(evalRowIndex);
									evalRowIndex += evalBoundariesCount;
								}
								else
								{
									// The bottom case counts after the closing boundary is added:
									// pages with 5 and 6 boundaries yield eval rows 4 and 9.
									evalRowIndex += boundaries.VerticalBoundaries.Count - 1;
									evalEvalRows.Add(evalRowIndex);
								}
							}

							// Moves this page down by the accumulated height of the earlier pages,
							// then copies its boundaries into resultBoundaries.
							BoundaryProcessor.ShiftBoundaries(boundaries, shiftTop);
							BoundaryProcessor.MergeBoundaries(boundaries, resultBoundaries);
							if (i < layoutTree.PageCount - 1)
							{
								// Offset for the next page: this page's height plus, when an eval
								// message exists, its eval band height, each rounded with
								// TwipsPerPixelY. The last page skips this and falls through to
								// build the single sheet.
								shiftTop += Utils.RoundPointsToMultiple(height, TwipsPerPixelY) + (hasEval ? Utils.RoundPointsToMultiple(page.CalculateEvaluationBounds(true, EvalPosition.AtBottomOfPage).Height, TwipsPerPixelY) : 0f);
								continue;
							}

							// Built only on the last iteration, so one WorksheetInfo covers all
							// pages and is named after the first page that supplied a non-empty
							// name.
							WorksheetInfo sheet = new WorksheetInfo(start, layoutTree.PageCount, resultBoundaries) { Name = worksheetName };
							sheet.PageEvalRowIndexes.AddRange(evalEvalRows);
							sheetInfos.Add(sheet);
						}
						return;
					}
			}
		}
		/// <summary>
		/// Reserves an eval band in a page's vertical boundaries. On top, every existing boundary
		/// is shifted down by the rounded band height. Otherwise, a boundary at pageHeight +
		/// evalHeight is merged in. In both cases InsertEvalBoundaries then adds boundaries at 0
		/// and at evalHeight.
		/// </summary>
		private static void AddEvalBoundaries(EvalPosition evalBannerPosition, Boundaries boundaries, float evalHeight, float pageHeight)
		{
			switch (evalBannerPosition)
			{
				case EvalPosition.AtTopOfPage:
					{
						BoundaryProcessor.ShiftBoundaries(boundaries, Utils.RoundPointsToMultiple(evalHeight, TwipsPerPixelY));
						break;
					}
				default:
					{
						BoundaryProcessor.MergeBoundaries(new Boundaries(new float[0], new[] { pageHeight + evalHeight }), boundaries);
						break;
					}
			}
			BoundaryProcessor.InsertEvalBoundaries(boundaries, evalHeight);
		}
		/// <summary>
		/// Creates one ExcelWorksheet per WorksheetInfo in context.Workbook. Orientation and paper
		/// size are always copied, but margins only when IncludeMargins is set. The worksheet is
		/// stored back on the WorksheetInfo after MarkOutWorksheet has sized it.
		/// </summary>
		internal static void CreateWorksheets(ExcelRenderingContext context, string evalText)
		{
			foreach (var worksheetInfo in context.SheetInfos)
			{
				ExcelWorksheet excelWorksheet = new ExcelWorksheet(context.Workbook, worksheetInfo.Name);
				var pageSettings = context.Settings.PageSettings;
				excelWorksheet.PageSetup.PageOrientation = ConvertPageOrientation(pageSettings.Orientation);
				excelWorksheet.PageSetup.PaperSize = ConvertPaperSize(pageSettings.PaperSize);
				if (pageSettings.IncludeMargins)
				{
					excelWorksheet.PageSetup.LeftMargin = pageSettings.LeftMarginIn;
					excelWorksheet.PageSetup.RightMargin = pageSettings.RightMarginIn;
					excelWorksheet.PageSetup.TopMargin = pageSettings.TopMarginIn;
					excelWorksheet.PageSetup.BottomMargin = pageSettings.BottomMarginIn;
				}

				MarkOutWorksheet(context, worksheetInfo, excelWorksheet, evalText);
				worksheetInfo.Worksheet = excelWorksheet;
				if (context.Settings.EnableToggles)
				{
					// With toggles enabled, summary rows are flagged as not placed below their
					// detail rows.
					excelWorksheet.WorksheetData.WsBoolData.RowSummaryBelow = false;
				}
			}
		}

		/// <summary>
		/// Default is treated as Portrait; any value other than the three listed throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal static PageOrientation ConvertPageOrientation(Page.PageOrientation pageOrientation)
		{
			switch (pageOrientation)
			{
				case Page.PageOrientation.Default:
				case Page.PageOrientation.Portrait:
					return PageOrientation.Portrait;
				case Page.PageOrientation.Landscape:
					return PageOrientation.Landscape;
				default:
					throw new ArgumentOutOfRangeException(nameof(pageOrientation));
			}
		}

		internal static PaperSize ConvertPaperSize(Page.PaperSizes paperSize)
		{
			try
			{
				// Default becomes A4; every other value is cast by its numeric value into
				// PaperSize, which relies on both enums sharing numbering.
				return (PaperSize)(paperSize == Page.PaperSizes.Default ? Page.PaperSizes.A4 : paperSize);
			}
			catch (Exception)
			{
				return PaperSize.User;
			}
		}

		/// <summary>
		/// Turns the sheet's boundaries into grid geometry. Boundaries are sorted, and each key's
		/// value is overwritten with its position index, so a boundary maps to its column or row.
		/// Column or row i is sized by the distance between boundaries i-1 and i. Throws
		/// InvalidOperationException when a direction has no boundaries.
		/// </summary>
		internal static void MarkOutWorksheet(ExcelRenderingContext context, WorksheetInfo worksheetInfo, ExcelWorksheet excelWorksheet, string evalText)
		{
			var boundaries = worksheetInfo.Boundaries;
			var horizontalBoundaries = boundaries.HorizontalBoundaries.Keys.ToList();
			horizontalBoundaries.Sort(new BoundaryComparer());
			// N columns need N + 1 boundaries. Past that, the list is cut to MaxColumnsCount
			// boundaries, leaving MaxColumnsCount - 1 data columns so the last column is free for
			// the warning; keys dropped by the cut keep their earlier values.
			var columnOverflowOccured = horizontalBoundaries.Count > WorksheetLimits.MaxColumnsCount + 1;
			if (columnOverflowOccured)
			{
				horizontalBoundaries = horizontalBoundaries.Take(WorksheetLimits.MaxColumnsCount).ToList();
			}
			for (int i = 0; i < horizontalBoundaries.Count; i++)
			{
				boundaries.HorizontalBoundaries[horizontalBoundaries[i]] = i;
			}
			var verticalBoundaries = boundaries.VerticalBoundaries.Keys.ToList();
			verticalBoundaries.Sort(new BoundaryComparer());
			// Same cap for rows, which leaves row MaxRowsCount free for the vertical overflow
			// warning.
			var rowOverflowOccured = verticalBoundaries.Count > WorksheetLimits.MaxRowsCount + 1;
			if (rowOverflowOccured)
			{
				verticalBoundaries = verticalBoundaries.Take(WorksheetLimits.MaxRowsCount).ToList();
			}
			for (int i = 0; i < verticalBoundaries.Count; i++)
			{
				boundaries.VerticalBoundaries[verticalBoundaries[i]] = i;
			}

			using (var boundariesEnumerator = horizontalBoundaries.GetEnumerator())
			{
				if (!boundariesEnumerator.MoveNext())
					throw new InvalidOperationException("Sequence contains no elements");
				int i = 1;
				var prevBoundary = boundariesEnumerator.Current;
				while (boundariesEnumerator.MoveNext())
				{
					var currentBoundary = boundariesEnumerator.Current;
					excelWorksheet.SetWidth(i, currentBoundary.Position - prevBoundary.Position, context.DefaultCharactersPerInch);
					prevBoundary = currentBoundary;
					i++;
				}
			}
			if (columnOverflowOccured)
			{
				// The warning column is twice the workbook's default row height wide, converted
				// with TwipsPerPoint. Its merged range covers verticalBoundaries.Count - 1 rows,
				// with the text rotated 90 degrees.
				excelWorksheet.SetWidth(WorksheetLimits.MaxColumnsCount, excelWorksheet.Workbook.DefaultRowHeight * Utils.TwipsPerPoint * 2, context.DefaultCharactersPerInch);
				var range = new ExcelRange(1, verticalBoundaries.Count - 1, WorksheetLimits.MaxColumnsCount, 1, excelWorksheet);
				range.Merge();
				range.SetOrientation(90);
				range.SetValue("Attention! Horizontal overflow occured.");
				range.SetBackgroundColor(System.Drawing.Color.Red);
				range.SetVerticalAlignment(CellVerticalAlign.Top);
				range.SetHorizontalAlignment(CellHorizontalAlign.Center);
			}
			using (var boundariesEnumerator = verticalBoundaries.GetEnumerator())
			{
				if (!boundariesEnumerator.MoveNext())
					throw new InvalidOperationException("Sequence contains no elements");
				int i = 1;
				var prevBoundary = boundariesEnumerator.Current;
				var evalTextPresent = !string.IsNullOrEmpty(evalText);
				while (boundariesEnumerator.MoveNext())
				{
					var currentBoundary = boundariesEnumerator.Current;
					excelWorksheet.SetHeight(i, currentBoundary.Position - prevBoundary.Position);
					prevBoundary = currentBoundary;
					// Eval rows are matched against the 1-based row index i, the same numbering
					// BuildWorksheetsBoundaries recorded; the band is merged across all data
					// columns.
					if (evalTextPresent && worksheetInfo.PageEvalRowIndexes.Contains(i))
					{
						var evalRange = new ExcelRange(i, 1, 1, horizontalBoundaries.Count - 1, excelWorksheet);
						evalRange.Merge();
						evalRange.SetValue(evalText);
						evalRange.SetFontSize(9);
						evalRange.SetColor(System.Drawing.Color.Red);
						evalRange.SetVerticalAlignment(CellVerticalAlign.Center);
						evalRange.SetHorizontalAlignment(CellHorizontalAlign.Justify);
					}
					i++;
				}
			}

			if (rowOverflowOccured)
			{
				// The warning row mirrors the column case: double the default height, merged
				// across all data columns.
				excelWorksheet.SetHeight(WorksheetLimits.MaxRowsCount, excelWorksheet.Workbook.DefaultRowHeight * Utils.TwipsPerPoint * 2);
				var range = new ExcelRange(WorksheetLimits.MaxRowsCount, 1, 1, horizontalBoundaries.Count - 1, excelWorksheet);
				range.Merge();
				range.SetValue("Attention! Vertical overflow occured.");
				range.SetBackgroundColor(System.Drawing.Color.Red);
				range.SetIndentLevel(1);
				range.SetVerticalAlignment(CellVerticalAlign.Center);
				range.SetHorizontalAlignment(CellHorizontalAlign.Left);
			}

			// When both limits are hit, the cell where the warning row and warning column meet is
			// painted red as well.
			if (columnOverflowOccured && rowOverflowOccured)
			{
				// mark cross
				var range = new ExcelRange(WorksheetLimits.MaxRowsCount, 1, WorksheetLimits.MaxColumnsCount, 1, excelWorksheet);
				range.SetBackgroundColor(System.Drawing.Color.Red);
			}
		}
	}
}
