/*
 * Lays out booklet sheets before the document's final page count is known. Each output sheet shows
 * exactly one source page next to an empty slot. CreateGetPages pairs every page with a filler
 * index, and CreateGetLayout removes filler slots from the base layout. Page counts and target
 * indexes pass through unchanged, so there is one sheet per source page.
 */
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.PageSetup;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    // This strategy shows result of booklet prior full document is available.

    internal sealed class BookletInProgressLayoutStrategy : MultipageLayoutStrategy
    {
        /// <summary>
        /// Index for the empty slot of a sheet; layout items that carry it are filtered out in
        /// CreateGetLayout.
        /// </summary>
        private const int DummyPageIndex = -1;

        public BookletInProgressLayoutStrategy(PrintOptions printOptions, PaperInfo paperInfo, Func<int, PaperInfo> getPageInfo)
          : base(printOptions, paperInfo, getPageInfo) { }

        public BookletInProgressLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap)
            : base(pageSetup, getPageInfo, pagesGap) { }

        protected override Func<int, IEnumerable<int>> CreateGetPages()
        {
            // Example: page 0 gives {-1, 0} and page 1 gives {1, -1}. An even page takes the
            // second slot and an odd page the first.
            return pageIndex => (pageIndex & 1) == 0 ? new[] { DummyPageIndex, pageIndex } : new[] { pageIndex, DummyPageIndex };
        }

        protected override Func<int, IEnumerable<PageLayoutItem>> CreateGetLayout(double pagesGap)
        {
            var getLayout = base.CreateGetLayout(pagesGap);
            // The filter is lazy and runs each time the returned sequence is enumerated.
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
