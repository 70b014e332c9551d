/*
 * Gives a page set one copy per theme, sorts the copies by the chosen collation mode, and builds
 * each output page from the original page, its position in the sorted run and its theme index.
 * GetCollation reads the mode from the report definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class CollationExtensions
	{
		public static CollateBy GetCollation(this IReport report)
		{
			// Any report that is not a ReportRenderer falls back to Simple collation.
			var rr = report as ReportRenderer;
			return rr?.Definition.CollateBy ?? CollateBy.Simple;
		}

		/// <summary>
		/// Keys each page by its own page number and group index, and lets WithTheme stamp the
		/// sequence index and theme index onto it.
		/// </summary>
		public static IEnumerable<PaginatedPage> Collate(this IEnumerable<PaginatedPage> pages, CollateBy collateBy, int themeCount)
			=> pages.Collate(collateBy, themeCount, p => new PageInfo(p.PageNumber, p.GroupIndex), (p, i, ti) => p.WithTheme(i, ti));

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

		private struct ThemedPage<T0>
		{
			public readonly int ThemeIndex;
			public readonly T0 Page;
			public readonly int PageNumber;
			public readonly int GroupIndex;
			public ThemedPage(T0 page, int themeIndex, PageInfo info)
			{
				ThemeIndex = themeIndex;
				Page = page;
				PageNumber = info.PageNumber;
				GroupIndex = info.GroupIndex;
			}
		}

		//this function adds theme information to page collection
		private static IEnumerable<ThemedPage<T0>> WithThemeInformation<T0>(this IEnumerable<T0> pages, int themeCount, Func<T0, PageInfo> pageInfo)
		{
			foreach (var content in pages)
			{
				// A themeCount of zero or less yields no pages; otherwise each page appears
				// themeCount times, and pageInfo runs once for each copy.
				for (int i = 0; i < themeCount; i++)
				{
					yield return new ThemedPage<T0>(content, i, pageInfo(content));
				}
			}
		}
		public static IEnumerable<TR> Collate<T, TR>(this IEnumerable<T> pages,
		                                    CollateBy collateBy,
                                            int themeCount,
		                                    Func<T, PageInfo> pageInfo,
		                                    Func<T, int, int, TR> makePage)
		{
			// The expansion is lazy, but the ordering below buffers every copy before it yields
			// the first result.
			var pagesWithThemeInfo = pages.WithThemeInformation(themeCount, pageInfo);
			if (collateBy == CollateBy.ValueIndex)
			{
				// With one group, pages 1 and 2 and two themes, this gives
				// (1,t0),(1,t1),(2,t0),(2,t1) with indexes 0 to 3.
				return pagesWithThemeInfo
				.OrderBy(page => page.GroupIndex)
				.ThenBy(page => page.PageNumber)
				.ThenBy(page => page.ThemeIndex)
				.Select((t, i) => makePage(t.Page, i, t.ThemeIndex));
			}
			else if (collateBy == CollateBy.Value)
			{
				return pagesWithThemeInfo
				.OrderBy(page => page.GroupIndex)
				.ThenBy(page => page.ThemeIndex)
				.ThenBy(page => page.PageNumber)
				.Select((x, i) => makePage(x.Page, i, x.ThemeIndex));
			}
			else
			{
				// Any other mode ignores GroupIndex, so the same input gives
				// (1,t0),(2,t0),(1,t1),(2,t1).
				return pagesWithThemeInfo
					.OrderBy(page => page.ThemeIndex)
					.ThenBy(page => page.PageNumber)
					.Select((x, i) => makePage(x.Page, i, x.ThemeIndex));
			}
		}
	}
}
