/*
 * Records one page produced by pagination: its layout result, zero-based page and slice indexes,
 * and a theme index set when a page is copied for another theme. The constructor searches the body
 * layout for a fixed page range to find the page's group index, and 0 is used when none is found.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class PaginatedPage
    {
        public readonly CanvasLayoutExtensions.PageResult<LayoutItem> PageResult;
        public readonly int PageIndex;
        public readonly int PageSliceIndex;
        private int originalPageIndex;
        private int themeIndex;
        private int groupIndex;

        public int OriginalPageIndex
        {
            get => originalPageIndex;
            private set => originalPageIndex = value;
        }

        public int ThemeIndex
        {
            get => themeIndex;
            private set => themeIndex = value;
        }

        public PaginatedPage(CanvasLayoutExtensions.PageResult<LayoutItem> pageResult, int pageIndex, int pageSliceIndex)
        {
            PageResult = pageResult;
            PageIndex = pageIndex;
            OriginalPageIndex = pageIndex;
            PageSliceIndex = pageSliceIndex;
            var range = FindFixedPageRange(PageResult.Body.Body);
            // No fixed page range in the body gives group 0.
            GroupIndex = range != null ? range.GroupIndex : 0;
        }

        public PaginatedPage WithTheme(int pageIndex, int themeIndex)
        {
            // The copy gets the new index, while OriginalPageIndex takes this page's PageIndex;
            // the group index is found again from the same body.
            return new PaginatedPage(PageResult, pageIndex, PageSliceIndex) {ThemeIndex = themeIndex, OriginalPageIndex = PageIndex};
        }

        public int GroupIndex
        {
            get => groupIndex;
            private set => groupIndex = value;
        }

        public int PageNumber => PageIndex + 1;

        /// <summary>
        /// Depth-first search: the fragment's own item first, then container contents in order,
        /// keeping the first match, then the wrapped content.
        /// </summary>
        private static IFixedPageLayoutRange FindFixedPageRange(LayoutItem fragment)
        {
            var range = fragment.Item as IFixedPageLayoutRange;
            if (range != null)
                return range;

            var container = fragment as ContainerFragment;
            if (container != null)
                return container.Content.Select<LayoutItem, IFixedPageLayoutRange>(FindFixedPageRange)
                    .FirstOrDefault(t => t != null);

            var wrapper = fragment as IContentWrapper;
            if (wrapper != null)
                return FindFixedPageRange(wrapper.Content);

            return null;
        }
    }
}
