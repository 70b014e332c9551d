/*
 * Arranges pages for booklet printing from a table built once at construction from the known page
 * count. In the table, each output page lists two source indices, with DummyPageIndex marking
 * blank slots. CreateGetPages reads that table, and the layout filter removes the blank slots. The
 * count methods and the target-index lookup answer from the same table, and the count methods
 * ignore their argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model.PageSetup;
using PaperInfo = GrapeCity.Viewer.Common.Model.DocumentModel.PaperInfo;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    internal sealed class BookletLayoutStrategy : MultipageLayoutStrategy
    {
        private readonly IList<int>[] _layout;
        private const int DummyPageIndex = -1;

        public BookletLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap, int knownPageCount) :
            base(pageSetup, getPageInfo, pagesGap)
        {
            _layout = GetBookletPageArrangement(knownPageCount);
        }

        public BookletLayoutStrategy(Extensibility.Printing.PrintOptions printOptions, GrapeCity.Viewer.Common.Model.DocumentModel.PaperInfo paperInfo, Func<int, GrapeCity.Viewer.Common.Model.DocumentModel.PaperInfo> getPageInfo, int knownPageCount) :
            base(printOptions, paperInfo, getPageInfo)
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

        public override int GetTargetPageIndex(int sourcePageIndex)
        {
            // Linear search through the table; a source index that is absent, such as one at or
            // beyond the count given at construction, yields -1.
            for (int i = 0; i < _layout.Length; i++)
            {
                if (_layout[i].Contains(sourcePageIndex))
                    return i;
            }
            return -1;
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
            // Rounds up to whole sheets of four pages, two output pages each: 5 pages gives
            // ceil(1.25)*2 = 4, 8 gives 4, and 0 gives 0 and so an empty table. A single page gets
            // one output page.
            return (int)Math.Ceiling(pageCount / 4d) * 2;
        }

        private static IList<int>[] GetBookletPageArrangement(int pageCount)
        {
            var actualPageCount = GetActualPageCount(pageCount);
            var result = new IList<int>[actualPageCount];

            for (int i = 0; i < actualPageCount; ++i)
            {
                // Output page i pairs source page i with its mirror counted from the end. For 8
                // pages the table is {7,0}, {1,6}, {5,2}, {3,4}, with the pair order alternating
                // with i. For 5 pages the mirrors 7, 6 and 5 fall outside and become
                // DummyPageIndex.
                var pageIndex = actualPageCount * 2 - i - 1;
                if (pageIndex >= pageCount) pageIndex = DummyPageIndex;
                var evenIndex = i % 2 == 0;
                result[i] = evenIndex ? new[] { pageIndex, i } : new[] { i, pageIndex };
            }
            return result;
        }
    }
}
