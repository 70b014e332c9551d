/*
 * Lays out one source page per sheet side using the shared MultiPageLayout machinery. Each page is
 * paired with a blank slot, and the blanks are filtered out before layout items reach callers;
 * page counts and target indices pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Defines the order for reports with single page per sheet scale.
	/// </summary>
	internal sealed class SimplePageLayout : MultiPageLayout
	{
		public SimplePageLayout(PageSetupModel pageSetup, Func<int, DocumentModel.PaperInfo> getPageInfo, double pagesGap)
			: base(pageSetup, getPageInfo, pagesGap)
		{
		}
		public SimplePageLayout(PrintOptions printOptions, DocumentModel.PaperInfo paperInfo, Func<int, DocumentModel.PaperInfo> getPageInfo)
			: base(printOptions, paperInfo, getPageInfo)
		{
		}

		private const int DummyPageIndex = -1;
		protected override Func<int, IEnumerable<int>> CreateGetPages()
		{
			// Even indices take the second slot and odd ones the first, so 0 gives {-1, 0} and 3
			// gives {3, -1}, the same slot order BookletPageLayout uses for even and odd sides.
			return pageIndex => (pageIndex & 1) == 0 ? new[] { DummyPageIndex, pageIndex } : new[] { pageIndex, DummyPageIndex };
		}

		protected override Func<int, IEnumerable<PageLayoutItem>> CreateGetLayout(double pagesGap)
		{
			var getLayout = base.CreateGetLayout(pagesGap);
			// Removes the blank slot so only the real page gets a layout item.
			return index => getLayout(index).Where(item => item.PageIndex != DummyPageIndex);
		}
		public override int GetFullPageCount(int pageCount) => pageCount;
		public override int GetRequiredPageCount(int pageCount) => pageCount;
		public override int GetTargetPageIndex(int sourcePageIndex) => sourcePageIndex;
	}
}
