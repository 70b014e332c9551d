/*
 * Maps each source page to its own target page without change: the same index, the page's own size
 * and orientation, and a single layout item with no rotation. Its transform is the shared identity
 * transform. Derived classes can override orientation, layout or transform, while the counts and
 * indices stay one to one.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
	internal class IdentityLayoutStrategy : IPageLayoutStrategy
	{
		protected readonly Func<int, PaperInfo> GetPageInfo;

		public IdentityLayoutStrategy(Func<int, PaperInfo> getPageInfo)
		{
			GetPageInfo = getPageInfo;
		}

		public int GetFullPageCount(int pageCount)
		{
			return pageCount;
		}

		public int GetRequiredPageCount(int pageCount)
		{
			return pageCount;
		}

		public Size GetPageSize(int pageIndex)
		{
			return GetPageInfo(pageIndex).SizeIn;
		}

		public virtual Orientation GetPageOrientation(int pageIndex)
		{
			return GetPageInfo(pageIndex).IsLandscape ? Orientation.Landscape : Orientation.Portrait;
		}

		public virtual IEnumerable<PageLayoutItem> GetPageLayout(int pageIndex)
		{
			var pageInfo = GetPageInfo(pageIndex);
			var targetRect = new Rect(new Point(0, 0), pageInfo.SizeIn);
			// The single item covers the whole page from the origin, with rotation 0.
			yield return new PageLayoutItem(pageIndex, pageInfo.SizeIn, targetRect, 0);
		}

		public int GetTargetPageIndex(int sourcePageIndex)
		{
			return sourcePageIndex;
		}

		public virtual ITransform GetTransform(int sourcePageIndex)
		{
			return IdentityTransform.Instance;
		}
	}
}
