/*
 * Arranges source pages in booklet order. Either constructor builds a fixed table from the known
 * page count: one entry per sheet side, holding two source page indices, with -1 marking a blank
 * slot. The base class reads entries through CreateGetPages and CreateGetLayout drops the blanks.
 * The count overrides return the table length whatever count they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Defines the page order for booklet printing.
	/// </summary>
	internal sealed class BookletPageLayout : MultiPageLayout
	{
		private readonly IList<int>[] _layout;

		public BookletPageLayout(PageSetupModel pageSetup,
			Func<int, DocumentModel.PaperInfo> getPageInfo, double pagesGap, int knownPageCount)
			: base(pageSetup, getPageInfo, pagesGap)
		{
			_layout = GetBookletPageArrangement(knownPageCount);
		}

		public BookletPageLayout(PrintOptions printOptions, DocumentModel.PaperInfo paperInfo,
			Func<int, DocumentModel.PaperInfo> getPageInfo, int knownPageCount)
			: base(printOptions, paperInfo, getPageInfo)
		{
			_layout = GetBookletPageArrangement(knownPageCount);
		}

		private const int DummyPageIndex = -1;

		private static int GetActualPageCount(int pageCount)
		{
			if (pageCount == 1)
				return 1;
			// Two sides per four pages, rounded up: 5 pages give ceil(1.25) * 2 = 4 sides, and a
			// single page gets one side.
			return (int)Math.Ceiling(pageCount / 4d) * 2;
		}

		private static IList<int>[] GetBookletPageArrangement(int pageCount)
		{
			var pages = GetActualPageCount(pageCount);
			var result = new IList<int>[pages];
			for (int i = 0; i < pages; i++)
			{
				// Pairs slot i with its mirror pages*2-i-1, and mirrors past the real count become
				// blanks; for 8 pages the table is {7,0}, {1,6}, {5,2}, {3,4}.
				int page = (pages * 2) - i - 1;
				page = page >= pageCount ? DummyPageIndex : page;
				bool isOdd = (i % 2) == 0;
				result[i] = isOdd ? new[] { page, i } : new[] { i, page };
			}
			return result;
		}

		protected override Func<int, IEnumerable<int>> CreateGetPages()
		{
			return index => _layout[index];
		}

		public override int GetFullPageCount(int pageCount) => _layout.Length;

		public override int GetRequiredPageCount(int pageCount) => _layout.Length;

		/// <summary>
		/// Linear search that returns -1 when no side holds the page.
		/// </summary>
		public override int GetTargetPageIndex(int sourcePageIndex)
		{
			for (int i = 0; i < _layout.Length; i++)
			{
				if (_layout[i].Contains(sourcePageIndex))
					return i;
			}
			return DummyPageIndex;
		}

		protected override Func<int, IEnumerable<PageLayoutItem>> CreateGetLayout(double pagesGap)
		{
			var getLayout = base.CreateGetLayout(pagesGap);
			return index => getLayout(index).Where(item => item.PageIndex != DummyPageIndex);
		}
	}
}
