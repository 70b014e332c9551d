/*
 * Lays out each source page alone on its own target sheet. It reuses the multipage pipeline with a
 * placeholder index in the other slot, so the page lands in one half or the other depending on
 * whether the sheet index is even or odd. Placeholder items are dropped before the layout is
 * returned, and page counts and indices map one to one.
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
	internal sealed class BookletInProgressLayoutStrategy : MultipageLayoutStrategy
	{
		private const int DummyPageIndex = -1;

		public BookletInProgressLayoutStrategy(PrintOptions printOptions, PaperInfo paperInfo, Func<int, PaperInfo> getPageInfo)
			: base(printOptions, paperInfo, getPageInfo)
		{
		}

		public BookletInProgressLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap)
			: base(pageSetup, getPageInfo, pagesGap)
		{
		}

		protected override Func<int, IEnumerable<int>> CreateGetPages()
		{
			return pageIndex =>
			{
				// Even sheets put the real page in the second slot and odd sheets put it in the
				// first: sheet 0 gives [-1, 0] and sheet 1 gives [1, -1].
				bool evenPageIndex = (pageIndex & 1) == 0;
				if (evenPageIndex)
				{
					return new [] {DummyPageIndex, pageIndex};
				}
				return new [] {pageIndex, DummyPageIndex};
			};
		}

		protected override Func<int, IEnumerable<PageLayoutItem>> CreateGetLayout(double pagesGap)
		{
			var getLayout = base.CreateGetLayout(pagesGap);
			return index => getLayout(index).Where(item => item.PageIndex != DummyPageIndex);
		}


		public override int GetFullPageCount(int pageCount)
		{
			return pageCount;
		}

		public override int GetRequiredPageCount(int pageCount)
		{
			return pageCount;
		}

		public override int GetTargetPageIndex(int sourcePageIndex)
		{
			return sourcePageIndex;
		}
	}

}
