/*
 * Small layout helpers. ConvertExtensions turns report lengths into integer twip layout units and
 * report items into non-negative bounds. BorderStyles resolves the four side border styles of a
 * layout area, falling back to a default. Collator repeats each page once per theme and orders the
 * copies by the report's collation mode, numbering them in output order. Slicer holds a read-only
 * shift and slice flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class ConvertExtensions
	{
		public static int ToLayoutUnits(this Length len)
		{
			// The int cast truncates toward zero, so fractional twips are dropped.
			return (int)len.ToTwips();
		}

		public static Rect<int> GetBounds(this IReportItem item)
		{
			if (item == null)
			{
				// A null item yields empty bounds instead of throwing.
				return Rect<int>.Empty;
			}
			return new Rect<int>(item.Location(), item.Size());
		}

		public static Point<int> Location(this IReportItem item)
		{
			int x = item.Left.ToLayoutUnits();
			int y = item.Top.ToLayoutUnits();

			// A line may have a negative width or height when its end lies left of or above its
			// start. The location moves to the minimum corner, and Size takes absolute values. For
			// example, Left 1000 with Width -400 gives x 600 and width 400.
			if (item is ILine)
			{
				int width = item.Width.ToLayoutUnits();
				if (width < 0)
				{
					x += width;
				}

				int height = item.Height.ToLayoutUnits();
				if (height < 0)
				{
					y += height;
				}
			}

			return new Point<int>(x, y);
		}

		public static Size<int> Size(this IReportItem item)
		{
			int width = Math.Abs(item.Width.ToLayoutUnits());
			int height = Math.Abs(item.Height.ToLayoutUnits());
			return new Size<int>(width, height);
		}
	}

	internal struct BorderStyles
	{
		public static readonly BorderStyles None = new BorderStyles(
			BorderDrawingStyle.None,
			BorderDrawingStyle.None,
			BorderDrawingStyle.None,
			BorderDrawingStyle.None);

		public readonly BorderDrawingStyle Left;
		public readonly BorderDrawingStyle Top;
		public readonly BorderDrawingStyle Right;
		public readonly BorderDrawingStyle Bottom;

		public BorderStyles(BorderDrawingStyle left, BorderDrawingStyle top, BorderDrawingStyle right, BorderDrawingStyle bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public static BorderStyles ForArea(ILayoutArea area)
		{
			var style = area.GetStyle();

			if (style == null)
			{
				return None;
			}

			// Extended styles expose already parsed nullable values, and a null side falls back to
			// the default.
			if (style is IStyleExtended extStyle)
			{
				var defaultBorder = extStyle.DefaultBorderStyleValue;

				return new BorderStyles(
					extStyle.LeftBorderStyleValue ?? defaultBorder,
					extStyle.TopBorderStyleValue ?? defaultBorder,
					extStyle.RightBorderStyleValue ?? defaultBorder,
					extStyle.BottomBorderStyleValue ?? defaultBorder);
			}

			var defaultBorderStyle = style.DefaultBorderStyle;
			var leftBorderStyle = style.LeftBorderStyle;
			var topBorderStyle = style.TopBorderStyle;
			var rightBorderStyle = style.RightBorderStyle;
			var bottomBorderStyle = style.BottomBorderStyle;

			// With string styles, a null or empty side takes the default string before parsing.
			if (string.IsNullOrEmpty(leftBorderStyle))
			{
				leftBorderStyle = defaultBorderStyle;
			}

			if (string.IsNullOrEmpty(topBorderStyle))
			{
				topBorderStyle = defaultBorderStyle;
			}

			if (string.IsNullOrEmpty(rightBorderStyle))
			{
				rightBorderStyle = defaultBorderStyle;
			}

			if (string.IsNullOrEmpty(bottomBorderStyle))
			{
				bottomBorderStyle = defaultBorderStyle;
			}

			var left = ParseUtils.ParseBorderStyle(leftBorderStyle);
			var top = ParseUtils.ParseBorderStyle(topBorderStyle);
			var right = ParseUtils.ParseBorderStyle(rightBorderStyle);
			var bottom = ParseUtils.ParseBorderStyle(bottomBorderStyle);

			return new BorderStyles(left, top, right, bottom);
		}
	}

	internal static class Collator
	{
		public static CollateBy GetCollation(this IReport report)
		{
			if (!(report is Report reportImpl))
			{
				// A non-Report gives the enum's default value.
				return default(CollateBy);
			}

			return reportImpl.Definition.CollateBy;
		}

		public static IEnumerable<PaginateResult> Collate(this IEnumerable<PaginateResult> pages,
			CollateBy collateBy, int themeCount)
		{
			return Collate(
					pages,
					collateBy,
					themeCount,
					p => new PageInfo(p.PageNumber, p.GroupIndex),
					(p, i, ti) => p.WithTheme(i, ti));
		}

		public static IEnumerable<TR> Collate<T, TR>(
			this IEnumerable<T> pages,
			CollateBy collateBy,
			int themeCount,
			Func<T, PageInfo> pageInfo,
			Func<T, int, int, TR> makePage)
		{
			// Each page is repeated themeCount times, so a themeCount of 0 yields no pages.
			// pageInfo runs once per copy.
			var augmentedPages = Repeat(pages, themeCount, pageInfo);
			switch (collateBy)
			{
				// For 2 pages and 2 themes in one group, this gives p1t0, p1t1, p2t0, p2t1. The
				// index passed to makePage is the zero-based position in this final order.
				case CollateBy.Page:
					return
						augmentedPages
							.OrderBy(page => page.GroupIndex)
							.ThenBy(page => page.PageNumber)
							.ThenBy(page => page.ThemeIndex)
							.Select((t, i) => makePage(t.Page, i, t.ThemeIndex));
				// Within each group, all pages for theme 0 come first, then all pages for theme 1,
				// and so on.
				case CollateBy.Group:
					return
						augmentedPages
							.OrderBy(page => page.GroupIndex)
							.ThenBy(page => page.ThemeIndex)
							.ThenBy(page => page.PageNumber)
							.Select((x, i) => makePage(x.Page, i, x.ThemeIndex));
				// Group is ignored here, so pages with equal numbers from different groups keep
				// their source order, because OrderBy is stable.
				default:
					return
						augmentedPages
							.OrderBy(page => page.ThemeIndex)
							.ThenBy(page => page.PageNumber)
							.Select((x, i) => makePage(x.Page, i, x.ThemeIndex));
			}
		}

		/// <summary>
		/// Caches a page's number and group so the sort keys do not call pageInfo again.
		/// </summary>
		private struct LPage<T>
		{
			public readonly int ThemeIndex;
			public readonly T Page;
			public readonly int PageNumber;
			public readonly int GroupIndex;

			public LPage(T page, int themeIndex, PageInfo info) : this()
			{
				Page = page;
				ThemeIndex = themeIndex;
				PageNumber = info.PageNumber;
				GroupIndex = info.GroupIndex;
			}
		}

		private static IEnumerable<LPage<T>> Repeat<T>(IEnumerable<T> pages, int themeCount, Func<T, PageInfo> pageInfo)
		{
			foreach (var page in pages)
			{
				for (var i = 0; i < themeCount; ++i)
				{
					yield return new LPage<T>(page, i, pageInfo(page));
				}
			}
		}

		public struct PageInfo
		{
			public readonly int PageNumber;
			public readonly int GroupIndex;

			public PageInfo(int pageNumber, int groupIndex)
			{
				PageNumber = pageNumber;
				GroupIndex = groupIndex;
			}
		}
	}

	internal class Slicer
	{
		int _shift;
		bool _sliced;

		public Slicer()
		{
			_shift = 0;
			_sliced = false;
		}

		public Slicer(int Shift, bool Slice)
		{
			_shift = Shift;
			_sliced = Slice;
		}

		public int Shift
		{
			get { return _shift; }
		}

		public bool Slice
		{
			get { return _sliced; }
		}
	}
}
