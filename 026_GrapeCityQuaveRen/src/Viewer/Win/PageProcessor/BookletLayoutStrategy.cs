/*
 * Builds a fixed booklet arrangement once from the page count known at construction. The
 * arrangement maps each output sheet index to a pair of source page indexes. CreateGetPages reads
 * pairs from that array and CreateGetLayout drops the filler slots. The count methods report the
 * array length whatever count is passed, and GetTargetPageIndex searches the array for the sheet
 * holding a source page.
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
    internal sealed class BookletLayoutStrategy : MultipageLayoutStrategy
    {
        /// <summary>
        /// One two-element entry per output sheet, with -1 marking an empty slot; built only in the
        /// constructors.
        /// </summary>
        readonly IList<int>[] _layout;

        const int DummyPageIndex = -1;

        public BookletLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap, int knownPageCount) : base(pageSetup, getPageInfo, pagesGap)
        {
            _layout = GetBookletPageArrangement(knownPageCount);
        }

        public BookletLayoutStrategy(PrintOptions printOptions, PaperInfo paperInfo, Func<int, PaperInfo> getPageInfo, int knownPageCount)
          : base(printOptions, paperInfo, getPageInfo)
        {
            _layout = GetBookletPageArrangement(knownPageCount);
        }

        protected override Func<int, IEnumerable<int>> CreateGetPages()
        {
            // idx must be below _layout.Length, or the array indexer throws.
            return idx => _layout[idx];
        }

        public override int GetFullPageCount(int pageCount)
        {
            // The argument is ignored; the count comes from the arrangement built at construction.
            return _layout.Length;
        }

        public override int GetRequiredPageCount(int pageCount)
        {
            return _layout.Length;
        }

        public override int GetTargetPageIndex(int sourcePageIndex)
        {
            // Linear scan that returns the first sheet containing the page, or -1 when the page is
            // not in the arrangement.
            for (var i = 0; i < _layout.Length; ++i)
            {
                if (_layout[i].Contains(sourcePageIndex))
                {
                    return i;
                }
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
            // Without this case the formula would give two sheets for a single page, since
            // Ceiling(0.25) * 2 is 2.
            if (pageCount == 1)
            {
                return 1;
            }
            // Examples: 8 pages give 2 * 2 = 4 sheets, 5 pages give Ceiling(1.25) * 2 = 4 sheets,
            // and 0 pages give an empty arrangement.
            return (int)Math.Ceiling(pageCount / 4d) * 2;
        }
        private static IList<int>[] GetBookletPageArrangement(int pageCount)
        {
            var totalPageCount = GetActualPageCount(pageCount);
            var result = new IList<int>[totalPageCount];
            for (var i = 0; i < totalPageCount; ++i)
            {
                // Counts down from the padded last index 2 * totalPageCount - 1; indexes past the
                // real pages become filler. With 5 pages and 4 sheets, sheets 0 to 2 get 7, 6, 5
                // (all filler) and sheet 3 gets 4.
                int sourcePageNo = (totalPageCount * 2) - i - 1;
                if (sourcePageNo >= pageCount)
                {
                    sourcePageNo = DummyPageIndex;
                }
                // Even sheets put the descending page first, odd sheets put it second. With 8
                // pages the result is {7,0}, {1,6}, {5,2}, {3,4}.
                var isEven = i % 2 == 0;
                result[i] = isEven
                    ? new[] { sourcePageNo, i }
                    : new[] { i, sourcePageNo };
            }
            return result;
        }
    }
}
