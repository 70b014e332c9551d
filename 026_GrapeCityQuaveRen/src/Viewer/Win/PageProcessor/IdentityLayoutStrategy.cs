/*
 * Maps each source page onto its own output page with no rearranging, so counts and indexes pass
 * through unchanged. Paper size and orientation come from the supplied callback on every query.
 * GetPageLayout yields one item that covers the whole page at the origin with no rotation, and
 * GetTransform returns the shared identity transform. Subclasses can override both of these and
 * GetPageOrientation.
 */
using GrapeCity.Viewer.Common;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.PageSetup;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    internal class IdentityLayoutStrategy : IPageLayoutStrategy
    {
        /// <summary>
        /// Called on each size, orientation or layout query; results are not cached here.
        /// </summary>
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
            var view = GetPageInfo(pageIndex);
            // The rectangle starts at (0,0) and spans the page size, so the page fills its output
            // page exactly.
            var rc = new Rect(new Point(0, 0), view.SizeIn);
            yield return new PageLayoutItem(pageIndex, view.SizeIn, rc, 0);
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
