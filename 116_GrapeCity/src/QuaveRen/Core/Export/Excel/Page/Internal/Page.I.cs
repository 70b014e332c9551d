/*
 * Turns a laid-out report page into Excel grid lines by collecting rectangles for every visible
 * item and every evaluation banner, snapping them to whole pixels and shifting them down by a
 * running vertical offset. The outer edges of the areas returned by GetExcelAreas go into sorted
 * sets of row and column boundaries held in a shared ExcelPageContext, and the same context
 * carries the offset, the sheet name and table-row bottoms from one call to the next.
 * GetBoundaries should run once these sets are filled. It drops boundaries lying too close to a
 * kept one and numbers the rest as 1-based rows and columns.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal static class ExcelPageBuilder
	{
		/// <summary>
		/// One pixel at 96 per inch, expressed in the units of ReportItemHelper.TwipsPerInch; every
		/// edge is rounded to a multiple of this so boundaries line up on whole pixels.
		/// </summary>
		internal static readonly float TwipsPerPixelX = ReportItemHelper.TwipsPerInch / 96f;
		internal static readonly float TwipsPerPixelY = ReportItemHelper.TwipsPerInch / 96f;

		/// <summary>
		/// Boundaries no farther than one pixel plus 3 units from the last kept boundary are merged
		/// into it by GetIgnoredBoundaries.
		/// </summary>
		private static readonly float MinDistance = TwipsPerPixelY + 3;

		/// <summary>
		/// Builds the area list, then records the outer edges of the areas it returns into the
		/// context's boundary sets before wrapping them with the page.
		/// </summary>
		public static PageArea PageProcessing(this ExcelPageContext context, ILayoutPage layoutPage, bool useSectionLabel = false)
		{
			var areas = GetExcelAreas(context, layoutPage, useSectionLabel);

			FillBoundaries(context, areas);

			return new PageArea(layoutPage, areas);
		}

		/// <summary>
		/// Areas come in page order: top banner, header, body, footer, bottom banner, each nested
		/// item following its parent. Only the top banner's Bottom is written back to
		/// VerticalOffset; the bottom banner adds its raw height instead.
		/// </summary>
		public static List<PageArea2> GetExcelAreas(ExcelPageContext context, ILayoutPage layoutPage, bool useSectionLabel = false)
		{
			var areas = new List<PageArea2>();

			if (context.EvalBannerNeeded && context.EvalBannerPosition == EvalPosition.Top)
			{
				var bounds = layoutPage.CalculateEvaluationBounds(context.EvalBannerPosition, false);
				var area = ComputeAreaBounds(new RectangleF(0, 0, layoutPage.Width, bounds.Height), context.VerticalOffset);
				areas.Add(area);
				// area.Bottom already includes the old offset, so assigning it moves later content
				// below the banner rather than adding the offset twice.
				context.VerticalOffset = area.Bottom;
			}

			FillBoundaries(context, layoutPage.Header, areas);
			FillBoundaries(context, layoutPage.BodyArea, areas);
			FillBoundaries(context, layoutPage.Footer, areas);

			// This runs after the item walk, so a non-empty section label replaces any page name
			// taken from a report item.
			if (useSectionLabel && layoutPage is IReportSectionLayoutPage section && !string.IsNullOrEmpty(section.SectionLabel))
			{
				context.PageName = context.SheetNameValidator.Validate(XmlStringExtensions.EncodeXmlUnsafeChars(section.SectionLabel));
			}

			if (context.EvalBannerNeeded && context.EvalBannerPosition == EvalPosition.Bottom)
			{
				var bounds = layoutPage.CalculateEvaluationBounds(context.EvalBannerPosition, false);
				// The bottom banner starts at the page height, so with offset 0 and page height
				// 500 it spans 500 to 500 plus the banner height.
				var area = ComputeAreaBounds(new RectangleF(0, layoutPage.Height, layoutPage.Width, bounds.Height), context.VerticalOffset);

				areas.Add(area);
				context.VerticalOffset += bounds.Height;
			}

			return areas;
		}

		/// <summary>
		/// Adds each area's top and bottom to the row set and its left and right to the column set;
		/// the sorted sets keep the values ordered for later numbering.
		/// </summary>
		private static void FillBoundaries(ExcelPageContext ctx, IEnumerable<PageArea2> areas)
		{
			var vertical = ctx.VerticalBoundaries;
			var horizontal = ctx.HorizontalBoundaries;

			foreach (var area in areas)
			{
				if (!vertical.Contains(area.Top))
				{
					vertical.Add(area.Top);
				}

				if (!vertical.Contains(area.Bottom))
				{
					vertical.Add(area.Bottom);
				}

				if (!horizontal.Contains(area.Left))
				{
					horizontal.Add(area.Left);
				}

				if (!horizontal.Contains(area.Right))
				{
					horizontal.Add(area.Right);
				}
			}
		}

		/// <summary>
		/// Makes a full-width band from the left edge (0) to the rounded width, with top and bottom
		/// rounded before the offset is added.
		/// </summary>
		private static PageArea2 ComputeAreaBounds(RectangleF area, float voffset)
		{
			return new PageArea2
			{
				Top = ReportItemHelper.RoundPointsToMultiple(area.Top, TwipsPerPixelY) + voffset,
				Bottom = ReportItemHelper.RoundPointsToMultiple(area.Top + area.Height, TwipsPerPixelY) + voffset,
				Right = ReportItemHelper.RoundPointsToMultiple(area.Width, TwipsPerPixelX),
				Left = 0,
			};
		}

		/// <summary>
		/// Walks the layout tree depth-first, parent before children.
		/// </summary>
		private static void FillBoundaries(ExcelPageContext ctx, ILayoutArea area, List<PageArea2> areas, bool detectRowSpan = false)
		{
			// Returning here also skips every child, so a hidden or non-Excel container removes
			// its whole subtree.
			if (area == null || ((area.ReportItem?.Hidden ?? false) || ((area.ReportItem is IPageRegion) && (area.Width == 0 || area.Height == 0))))
			{
				return;
			}
			if (area.ReportItem != null && (area.ReportItem.TargetDevice & ReportElementTargetDevice.Excel) != ReportElementTargetDevice.Excel)
			{
				return;
			}

			var areaItem = new PageArea2();
			areaItem.Top = GetTop(area) + ctx.VerticalOffset;
			areaItem.Bottom = GetBottom(area) + ctx.VerticalOffset;

			// Right-to-left mirrors non-section areas across the page width: on a 100-wide page an
			// item at left 10 with width 30 spans 60 to 90 instead of 10 to 40, before rounding.
			if (ctx.RightToLeft && !(area is ILayoutSection))
			{
				areaItem.Right = GetRightRTL(area);
				areaItem.Left = GetLeftRTL(area);
			}
			else
			{
				areaItem.Right = GetRightLTR(area);
				areaItem.Left = GetLeftLTR(area);
			}

			areaItem.Area = area;

			// Example: a saved cell spanning 0 to 100 ends at 300; a text cell spanning 50 to 150
			// with top 200 and bottom 400 overlaps it, so its top moves to 300. Had its bottom
			// been 280 it would be dropped with its children. With no overlap FirstOrDefault gives
			// 0, which leaves a non-negative top unchanged.
			if (detectRowSpan && area.ReportItem is ITextItem)
			{
				// EXPORTEXCEL-27 For the merged rows, cell should have at least height = bottom boundary of the lower merged row
				var gridBottomBounds = ctx.GridBottomBound.Where(kv => areaItem.Right > kv.Key.Key && areaItem.Left < kv.Key.Value)
														.Select(kv => kv.Value)
														.OrderByDescending(v => v)
														.FirstOrDefault();
				if (gridBottomBounds > areaItem.Top)
				{
					areaItem.Top = gridBottomBounds;
					if (areaItem.Bottom <= areaItem.Top)
					{
						// skip cell (Col,Row is already merged)
						return;
					}
				}
				// Save table rows boundaries
				ctx.GridBottomBound[new KeyValuePair<float, float>(areaItem.Left, areaItem.Right)] = areaItem.Bottom;
			}

			areas.Add(areaItem);

			// The first item in walk order with a non-empty name sets the sheet name. Empty names
			// leave PageName empty, so later items can still supply one.
			if (area.ReportItem != null && string.IsNullOrEmpty(ctx.PageName))
			{
				
				ctx.PageName = GetPageName(area);
				if (!string.IsNullOrEmpty(ctx.PageName))
				{
					ctx.SheetNameValidator.ValidateAndTrow(ctx.PageName);
				}
				
			}

			if (area.Children != null)
			{
				// Row-span detection applies only to the direct children of a grid cell, not to
				// deeper descendants.
				var isTableRow = area is IGridCell;
				foreach (var el in area.Children)
				{
					FillBoundaries(ctx, el, areas, isTableRow);
				}
			}
		}

		private static string GetPageName(ILayoutArea y)
		{
			return (y.ReportItem as IPageNameProvider)?.PageName ?? string.Empty;
		}

		public static PageBoundaries GetBoundaries(this ExcelPageContext context)
		{
			var boundaryInfo = new PageBoundaries();

			// Ignored values must be found before removal, because each one maps to the kept
			// boundary before it.
			boundaryInfo.IgnoredHorizontal = context.HorizontalBoundaries.GetIgnoredBoundaries();
			boundaryInfo.IgnoredVertical = context.VerticalBoundaries.GetIgnoredBoundaries();

			// Remove ignored
			context.HorizontalBoundaries.RemoveWhere(a => boundaryInfo.IgnoredHorizontal.ContainsKey(a));
			context.VerticalBoundaries.RemoveWhere(a => boundaryInfo.IgnoredVertical.ContainsKey(a));

			// The sorted sets enumerate in ascending order, so the smallest remaining boundary
			// gets index 1.
			var columnIndex = 1;
			boundaryInfo.Horizontal = context.HorizontalBoundaries.ToDictionary(k => k, k => columnIndex++);
			var rowIndex = 1;
			boundaryInfo.Vertical = context.VerticalBoundaries.ToDictionary(k => k, k => rowIndex++);

			return boundaryInfo;
		}

		/// <summary>
		/// Compares each value with the last kept one, not the previous one. With MinDistance 10,
		/// the boundaries 0, 6 and 11 give 6 mapped to 0 and keep 11, which is 11 from 0 even
		/// though it is only 5 from 6.
		/// </summary>
		public static Dictionary<float, float> GetIgnoredBoundaries(this SortedSet<float> boundaries)
		{
			var ignored = new Dictionary<float, float>();
			using (var it = boundaries.GetEnumerator())
			{
				// An empty set throws, so GetBoundaries needs at least one area to have been
				// recorded.
				if (!it.MoveNext())
				{
					throw new System.InvalidOperationException("Sequence contains no elements");
				}

				var prev = it.Current;
				while (it.MoveNext())
				{
					var cur = it.Current;
					if ((cur - prev) <= MinDistance)
					{
						ignored.Add(cur, prev);
					}
					else
					{
						prev = cur;
					}
				}
			}

			return ignored;
		}

		#region HELPER methods

		private static float GetLeftLTR(ILayoutArea area) => ReportItemHelper.RoundPointsToMultiple(area.Left, TwipsPerPixelX);

		private static float GetLeftRTL(ILayoutArea area) => ReportItemHelper.RoundPointsToMultiple((area.Page.Width - area.Left - area.Width), TwipsPerPixelX);

		private static float GetRightLTR(ILayoutArea area) => ReportItemHelper.RoundPointsToMultiple((area.Left + area.Width), TwipsPerPixelX);

		private static float GetRightRTL(ILayoutArea area) => ReportItemHelper.RoundPointsToMultiple(area.Page.Width - area.Left, TwipsPerPixelX);

		private static float GetTop(ILayoutArea area) => ReportItemHelper.RoundPointsToMultiple(area.Top, TwipsPerPixelY);

		/// <summary>
		/// Any bottom less than one pixel, including a zero-height item at the top of the page, is
		/// raised to one pixel so the item still gets a row.
		/// </summary>
		private static float GetBottom(ILayoutArea area)
		{
			var bottom = area.Top + area.Height;

			// Min height = 1px
			if (bottom < TwipsPerPixelY)
			{
				return TwipsPerPixelY;
			}

			return ReportItemHelper.RoundPointsToMultiple(bottom, TwipsPerPixelY);
		}

		#endregion HELPER methods
	}

	/// <summary>
	/// Filled by GetBoundaries; the kept maps give 1-based indexes, and the ignored maps let a
	/// merged edge be resolved to its kept neighbour.
	/// </summary>
	internal class PageBoundaries
	{
		public Dictionary<float, int> Vertical;		// float - boundaryValue, int - index of cell
		public Dictionary<float, int> Horizontal;	// float - boundaryValue, int - index of cell
		public Dictionary<float, float> IgnoredVertical; // float - ignored boundary, float - preceding kept boundary
		public Dictionary<float, float> IgnoredHorizontal; // float - ignored boundary, float - preceding kept boundary
	}

	/// <summary>
	/// A mutable struct, so a copy read from a list must be written back for changes to stick; Top
	/// and Bottom already include the vertical offset.
	/// </summary>
	internal struct PageArea2
	{
		public float Top { readonly get; set; }
		public float Bottom { readonly get; set; }
		public float Left { readonly get; set; }
		public float Right { readonly get; set; }

		public ILayoutArea Area { readonly get; set; }
	}

	/// <summary>
	/// Holds the state shared across the builder's calls for one sheet; the boundary sets and
	/// GridBottomBound fill as areas are added.
	/// </summary>
	internal class ExcelPageContext
	{
		// for evaluation version
		public readonly bool EvalBannerNeeded;
		public readonly EvalPosition EvalBannerPosition;
		public readonly bool RightToLeft;
		/// <summary>
		/// Running shift added to every top and bottom; changed only by the evaluation banners in
		/// this code.
		/// </summary>
		public float VerticalOffset;

		public string PageName = "";
		public readonly SheetNameValidator SheetNameValidator = new SheetNameValidator("PageName");

		public readonly SortedSet<float> VerticalBoundaries = new SortedSet<float>();
		public readonly SortedSet<float> HorizontalBoundaries = new SortedSet<float>();

		// Table Row Bottom bound by Left and Right bounds
		public readonly Dictionary<KeyValuePair<float, float>, float> GridBottomBound = new Dictionary<KeyValuePair<float, float>, float>();

		public ExcelPageContext(bool evalBannerNeeded, EvalPosition evalBannerPosition, bool rightToLeft)
		{
			EvalBannerNeeded = evalBannerNeeded;
			EvalBannerPosition = evalBannerPosition;
			RightToLeft = rightToLeft;
		}
	}

	internal class EvaluationInfo
	{
		public EvalPosition EvaluationPosition;
		public string EvaluationMessage;
	}
}
