/*
 * Prints a booklet one source page at a time. Each page is paired with a placeholder, so even
 * indices take the second slot of a two-slot layout and odd indices take the first. The
 * placeholder is then filtered out of the resulting layout. Page counts and target indices pass
 * through unchanged, so source page n becomes output page n.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model.PageSetup;
using PaperInfo = GrapeCity.Viewer.Common.Model.DocumentModel.PaperInfo;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    internal sealed class BookletInProgressLayoutStrategy : MultipageLayoutStrategy
    {
        private const int DummyPageIndex = -1;

        public BookletInProgressLayoutStrategy(Extensibility.Printing.PrintOptions printOptions, PaperInfo paperInfo, Func<int, PaperInfo> getPageInfo)
            : base(printOptions, paperInfo, getPageInfo)
        {
        }

        public BookletInProgressLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap) : base(pageSetup, getPageInfo, pagesGap)
        {
        }

        protected override Func<int, IEnumerable<int>> CreateGetPages()
        {
            // Index 4 gives {-1, 4} and index 5 gives {5, -1}; DummyPageIndex only reserves the
            // empty slot so the real page lands in the right position.
            return pageIndex => (pageIndex & 1) == 0 ? new[] { DummyPageIndex, pageIndex } : new[] { pageIndex, DummyPageIndex };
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
