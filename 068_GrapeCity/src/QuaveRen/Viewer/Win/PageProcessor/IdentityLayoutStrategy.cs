/*
 * Default page layout that leaves every page as it is. Each source page becomes one output page of
 * the same index, placed whole at the origin with its own size, no rotation and an identity
 * transform. Size and orientation are fetched from the supplied callback on every call. Subclasses
 * can override orientation, layout and transform, while counts and the target index stay
 * one-to-one.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.PageSetup;
using PaperInfo = GrapeCity.Viewer.Common.Model.DocumentModel.PaperInfo;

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
            var isLandscape = GetPageInfo(pageIndex).IsLandscape;
            return isLandscape ? Orientation.Landscape : Orientation.Portrait;
        }

        public virtual IEnumerable<PageLayoutItem> GetPageLayout(int pageIndex)
        {
            var paperInfo = GetPageInfo(pageIndex);
            // The rectangle covers the full paper size from (0,0), so the page is neither scaled
            // nor offset.
            var rc = new Rect(new Point(0, 0), paperInfo.SizeIn);
            yield return new PageLayoutItem(pageIndex, paperInfo.SizeIn, rc, 0);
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
