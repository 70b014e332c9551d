/*
 * Turns each laid-out item's edges into sheet row and column indexes, decides which items get no
 * cell, and records the resulting ranges on each page. Both entry points feed the same
 * BuildCellMap. They differ only in the callback for items without a layout area, which become
 * evaluation banners, and in the range type built for the rest. One reused CellBounds carries each
 * item's bounds. When toggles are enabled, ranges also feed the worksheet toggle and collapsible
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	static class BannerWriter {
		/// <summary>
		/// The single sheet layout is treated as the only page area, and banner cells are styled
		/// right away with ApplyStyles.
		/// </summary>
		internal static void WriteEvalBanner(SheetLayout layout, WorksheetWrapper workSheet, string evalMessage = null) {
			BuildCellMap(layout.PageRowBoundariesMapMap.Boundaries, layout.PageRowBoundariesMapMap.Ignored, layout.SheetColBoundariesMap.Boundaries,
				layout.SheetColBoundariesMap.Ignored, new[] {layout}, i => {
					var range = new CellRange3(i.VertBounds.StartBoundary, i.VertBounds.Count, i.HorBounds.StartBoundary, i.HorBounds.Count, workSheet);
					BannerExtensions.ConvertToEvalBanner(range, evalMessage);
					range.ApplyStyles();
				}, i => new EvalCellRange(i.VertBounds.StartBoundary, i.VertBounds.Count, i.HorBounds.StartBoundary, i.HorBounds.Count, workSheet, i.VertBounds.Overflow, i.HorBounds.Overflow), workSheet.Workbook.EnableToggles, workSheet);
		}

		/// <summary>
		/// Banner cells here are created with AddRange on the worksheet and get no separate
		/// ApplyStyles call.
		/// </summary>
		internal static void WriteWorksheetBanners(SheetInfo worksheetInfo, string evalMessage = null) {
			BuildCellMap(worksheetInfo.BoundaryInfo.Vertical, worksheetInfo.BoundaryInfo.IgnoredVertical, worksheetInfo.BoundaryInfo.Horizontal,
				worksheetInfo.BoundaryInfo.IgnoredHorizontal, worksheetInfo.PageAreas, i => BannerExtensions.ConvertToEvalBanner(worksheetInfo.Worksheet.AddRange(i.VertBounds.StartBoundary, i.VertBounds.Count, i.HorBounds.StartBoundary, i.HorBounds.Count),
						evalMessage),
					i => new CellRangeItem(i.VertBounds.StartBoundary, i.VertBounds.Count, i.HorBounds.StartBoundary, i.HorBounds.Count, worksheetInfo.Worksheet, i.VertBounds.Overflow, i.HorBounds.Overflow), worksheetInfo.Worksheet.Workbook.EnableToggles, worksheetInfo.Worksheet);
		}

		/// <summary>
		/// One axis of an item's bounds, clamped to the sheet limit: maxValue is the last start
		/// index still treated as inside, and maxBoundary is the largest end index allowed.
		/// </summary>
		class BoundaryRange {
			private readonly int maxValue;
			private readonly int maxBoundary;
			private int endBoundary;
			private BoundarySpan? span;

			public BoundaryRange(int maxValue, int maxBoundary) {
				this.maxValue = maxValue;
				this.maxBoundary = maxBoundary;
			}

			public int StartBoundary;

			/// <summary>
			/// Computed lazily and cached until the next SetBounds. For example, start 5 and end 10
			/// with maxBoundary 8 gives Count 3 and Overflow true.
			/// </summary>
			private BoundarySpan Span => span ??= endBoundary > maxBoundary
				? new BoundarySpan { Count = maxBoundary - StartBoundary, Overflow = true }
				: new BoundarySpan { Count = endBoundary - StartBoundary, Overflow = false };
			
			public int Count => Span.Count;

			public bool Overflow => Span.Overflow;

			public bool Outside => StartBoundary > maxValue;

			/// <summary>
			/// True for zero-height or zero-width items, whose two edges map to the same boundary.
			/// </summary>
			public bool IsEmpty => StartBoundary == endBoundary;

			public void SetBounds(int startBoundary, int endBoundary) {
				StartBoundary = startBoundary;
				this.endBoundary = endBoundary;
				// Clears the cached span so Count and Overflow are recomputed for the new bounds.
				span = null;
			}

			internal struct BoundarySpan {
				public int Count;
				public bool Overflow;
			}
		}

		class CellBounds {
			private readonly BoundaryRange vertBounds;
			private readonly BoundaryRange horBounds;
			
			public CellBounds(int maxRowCount, int maxColCount, int maxRowBoundary, int maxColBoundary) {
				vertBounds = new BoundaryRange(maxRowCount, maxRowBoundary);
				horBounds = new BoundaryRange(maxColCount, maxColBoundary);
			}

			public BoundaryRange VertBounds => vertBounds;

			public BoundaryRange HorBounds => horBounds;

			public bool Outside => VertBounds.Outside || HorBounds.Outside;

			public bool IsEmpty => VertBounds.IsEmpty || HorBounds.IsEmpty;
		}
		
		
		/// <summary>
		/// Visits each item of each page in order and builds a map from its layout area to a range,
		/// or to null for items that get no cell. Dictionary.Add throws if the same area appears
		/// twice on one page.
		/// </summary>
		private static void BuildCellMap(Dictionary<float, int> vertical, Dictionary<float, float> ignoredVertical, Dictionary<float, int> horizontal, Dictionary<float, float> ignoredHorizontal,
			IEnumerable<PageArea> pageAreas, Action<CellBounds> processOutOfBounds, Func<CellBounds, ICellOverflowInfo> getRange, bool updateToggles, ICollapsibleDataUpdater worksheet) {
			// When the boundaries need more rows than the sheet allows, the last row is kept out
			// of reach of items. ApplySheetBoundaries puts the vertical overflow banner in that
			// row under the same condition.
			var maxRowCount = vertical.Count - 1 > SheetLimits.MaxRowsCount
				? SheetLimits.MaxRowsCount - 1
				: SheetLimits.MaxRowsCount;

			var maxColCount = horizontal.Count - 1 > SheetLimits.MaxColumnsCount
				? SheetLimits.MaxColumnsCount - 1
				: SheetLimits.MaxColumnsCount;
			
			// End indexes beyond this are clipped and flagged as overflow by BoundaryRange.
			var maxBoundaryRow = SheetLimits.MaxRowsCount + 1;
			var maxBoundaryCol = SheetLimits.MaxColumnsCount + 1;

			// Reused for every item. The callbacks copy its values at once, so overwriting it on
			// the next item is harmless.
			var testStruct = new CellBounds(maxRowCount, maxColCount, maxBoundaryRow, maxBoundaryCol);

			foreach (var thePage in pageAreas) {
				var mapLocal = new Dictionary<ILayoutArea, ICellOverflowInfo>();
				foreach (var item in thePage.Items) {
					// Check if the item needs to move out of bounds
					testStruct.VertBounds.SetBounds(GetBoundaryIndex(vertical, ignoredVertical, item.Top), GetBoundaryIndex(vertical, ignoredVertical, item.Bottom));
					testStruct.HorBounds.SetBounds(GetBoundaryIndex(horizontal, ignoredHorizontal, item.Left), GetBoundaryIndex(horizontal, ignoredHorizontal, item.Right));
					// Lines may be zero-sized and still get a range. Other empty items, and any
					// item starting past the limits, map to null.
					if ((!(item.Area?.ReportItem is ILine) && testStruct.IsEmpty) || testStruct.Outside) {
						if (item.Area != null)
							mapLocal.Add(item.Area, null);
						continue;
					}
					
					// Items without a layout area are banners, so they are written through the
					// callback and left out of the map.
					if (item.Area == null) {
						processOutOfBounds(testStruct);
						continue;
					}
					
					var itemMaps = getRange(testStruct);
					// A leaf area (non-null, empty Children) is merged into one cell unless it is
					// a shape or line. A null Children list skips the merge.
					if (item.Area.Children != null && !item.Area.Children.Any())
						if (!(item.Area.ReportItem is IShape || item.Area.ReportItem is ILine)) itemMaps.Range.Merge();
					mapLocal.Add(item.Area, itemMaps);
					if (updateToggles && itemMaps != null) {
						UpdateToggleMap(item.Area, itemMaps.Range, worksheet);
					}
				}
				thePage.SetMap(mapLocal);
			}
		}

		/// <summary>
		/// Falls back to the replacement position stored for an ignored edge. A position found in
		/// neither dictionary throws KeyNotFoundException.
		/// </summary>
		private static int GetBoundaryIndex(Dictionary<float, int> vertical, Dictionary<float, float> ignoredVertical, float top) {
			return vertical.TryGetValue(top, out var i) ? i : vertical[ignoredVertical[top]];
		}

		/// <summary>
		/// A grid whose report item is not yet in the toggle map triggers a build of that map and
		/// stops there.
		/// </summary>
		private static void UpdateToggleMap(ILayoutArea layoutArea, IExcelRange range, ICollapsibleDataUpdater worksheet) {
			if (layoutArea is IGrid)
			{
				if (layoutArea.ReportItem != null && !worksheet.ToggleMap.ContainsItem(layoutArea.ReportItem)) {
					worksheet.ToggleMap.BuildToggleMap(layoutArea.ReportItem);
					return;
				}
			}
			// For grid cells, the content's report item is linked to the range that holds it.
			if (!(layoutArea is IGridCell gridArea)) return;
			if (gridArea.Content.ReportItem != null) {
				worksheet.UpdateCollapsibleData(gridArea.Content.ReportItem, range);
			}
		}
	}
}
