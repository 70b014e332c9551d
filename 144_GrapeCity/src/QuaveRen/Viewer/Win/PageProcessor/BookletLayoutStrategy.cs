/*
 * Arranges source pages in booklet order, two slots per sheet side. The whole arrangement is
 * computed once, in the constructor, from a known page count. The base pipeline reads it through
 * CreateGetPages. Slots past the last page hold a placeholder index, which the layout filters out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
	internal sealed class BookletLayoutStrategy : MultipageLayoutStrategy
	{
		private const int DummyPageIndex = -1;

		/// <summary>
		/// Holds one entry per target sheet side, each entry giving the source indices of its two
		/// slots.
		/// </summary>
		private readonly IList<int>[] _layout;


		public BookletLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap, int knownPageCount)
			: base(pageSetup, getPageInfo, pagesGap)
		{
			_layout = GetBookletPageArrangement(knownPageCount);
		}

		public BookletLayoutStrategy(PrintOptions printOptions, PaperInfo paperInfo, Func<int, PaperInfo> getPageInfo, int knownPageCount)
			: base(printOptions, paperInfo, getPageInfo)
		{
			_layout = GetBookletPageArrangement(knownPageCount);
		}

		protected override Func<int, IEnumerable<int>> CreateGetPages()
		{
			return index => _layout[index];
		}

		public override int GetFullPageCount(int pageCount)
		{
			return _layout.Length;
		}

		public override int GetRequiredPageCount(int pageCount)
		{
			return _layout.Length;
		}

		/// <summary>
		/// Scans the sides in order for the one holding the source page, and returns -1 when no
		/// side holds it.
		/// </summary>
		public override int GetTargetPageIndex(int sourcePageIndex)
		{
			for (int i = 0; i < _layout.Length; i++)
			{
				if (_layout[i].Contains(sourcePageIndex))
				{
					return i;
				}
			}
			return DummyPageIndex;
		}

		protected override Func<int, IEnumerable<PageLayoutItem>> CreateGetLayout(double pagesGap)
		{
			var getLayout = base.CreateGetLayout(pagesGap);
			return index => getLayout(index).Where(item => item.PageIndex != DummyPageIndex);
		}

		private static int GetActualPageCount(int pageCount)
		{
			if (pageCount == 1)
				return 1;
			// Pages are grouped in blocks of four, each block making two sides: 5 pages give
			// ceil(1.25) = 2 blocks and so 4 sides, while 0 pages give no sides.
			int pageBlockCount = (int)Math.Ceiling(pageCount / 4.0);
			int r = pageBlockCount * 2;

			return r;
		}

		private static IList<int>[] GetBookletPageArrangement(int pageCount)
		{
			int n = GetActualPageCount(pageCount);

			var result = new IList<int>[n];
			for (int i = 0; i < n; i++)
			{
				// For 8 pages n is 4, so the sides are [7,0], [1,6], [5,2] and [3,4]; any index at
				// or past pageCount becomes the placeholder.
				int index = (n*2) - i - 1;
				if (index >= pageCount)
				{
					index = DummyPageIndex;
				}
				bool evenIndex = (i & 1) == 0;

				result[i] = evenIndex 
					? new [] { index, i } 
					: new [] { i, index };
			}

			return result;
		}
	}
}
