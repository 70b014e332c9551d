/*
 * Maps each source page onto a target page with the same index, size and orientation, without
 * moving content. Page sizes and orientations come from the paper callback given at construction.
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
        /// <summary>
        /// This is called again on every size, orientation and layout query and nothing is cached,
        /// so results follow whatever it returns at that moment.
        /// </summary>
        protected readonly Func<int, PaperInfo> GetPageInfo;

        public IdentityLayoutStrategy(Func<int, PaperInfo> getPageInfo)
        {
            GetPageInfo = getPageInfo;
        }

        #region IPageInfoProvider Members

        public int GetFullPageCount(int pageCount)
        {
            return pageCount;
        }

        /// <summary>
        /// The count passes through unchanged: seven source pages need seven target pages.
        /// </summary>
        public int GetRequiredPageCount(int pageCount)
        {
            return pageCount;
        }

        #endregion

        #region Page Visual Customization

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
            var paperInfo = GetPageInfo(pageIndex);
            // The rectangle starts at the origin and spans the full paper size, so the single
            // layout item fills the whole page.
            Rect pageRect = new Rect(new Point(0, 0), paperInfo.SizeIn);
            yield return new PageLayoutItem(pageIndex, paperInfo.SizeIn, pageRect);
        }

        #endregion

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
