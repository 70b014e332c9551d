/*
 * Lays out pages one-to-one. Page counts and page indexes pass through unchanged. Size and
 * orientation come from the paper lookup supplied by the caller. Each page yields a single layout
 * that covers its whole size from the origin and uses the identity transform.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal class SimplePageLayoutProvider : IPageLayoutProvider
    {
        public SimplePageLayoutProvider(Func<int, PaperInfo> getPageInfo)
        {
            GetPageInfo = getPageInfo;
        }

        /// <summary>
        /// Each size, orientation and layout query calls this again for its index, since the
        /// provider caches nothing.
        /// </summary>
        protected readonly Func<int, PaperInfo> GetPageInfo;

        public int GetFullPageCount(int pageCount) => pageCount;

        public int GetRequiredPageCount(int pageCount) => pageCount;

        public Size GetPageSize(int pageIndex) => GetPageInfo(pageIndex).SizeIn;

        public virtual Orientation GetPageOrientation(int pageIndex) => 
            GetPageInfo(pageIndex).IsLandscape ? Orientation.Landscape : Orientation.Portrait;

        public virtual IEnumerable<PageLayout> GetPageLayout(int pageIndex)
        {
            var info = GetPageInfo(pageIndex);
            var bounds = new Rect(new Point(0, 0), info.SizeIn);
            // With a size of 8.5 by 11, the bounds run from (0,0) to (8.5,11).
            yield return new PageLayout(pageIndex, info.SizeIn, bounds, 0);
        }

        public int GetTargetPageIndex(int sourcePageIndex) => sourcePageIndex;

        public virtual IPageTransform GetTransform(int sourcePageIndex) => PageTransform.Instance;
    }
}
