namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// The two steps FixedPageLayouts calls and does not hold (written from its callers): the layout of a
    /// run of fixed pages, and the page items of one page with their layouts.
    /// </summary>
    internal static partial class FixedPageLayouts
    {
        /// <summary>
        /// Lays out the first page of the run: its items are placed top-down on the page height (a page
        /// break where an item does not fit), each row of finished items left to right on the page width,
        /// into one page body. Unfinished items go on through ComposePages (the next page's overflow areas,
        /// or this page again); when all finished, the rest of the run follows (BuildOverflowLayout).
        /// </summary>
        private static PageRemainder<PageRemainder<LayoutItem>> LayoutPages(LazyList<LayoutPage> pages)
        {
            if (pages == null)
            {
                return null;
            }
            PageSequence sequence = new PageSequence();
            sequence.page = pages.Head;
            sequence.pages = pages;
            System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>> entries = System.Linq.Enumerable.Select(sequence.page.Items, DelegateCache.ItemToEntry ?? (DelegateCache.ItemToEntry = new System.Func<PageItem2, LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>>(DelegateCache.Instance.ToLayoutEntry)));
            return CreateResultLayout<PageRemainder<LayoutItem>, PageRemainder<LayoutItem>>(sequence.page.Size.Height, entries, new System.Func<int, System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<LayoutItem>>>, PageRemainder<LayoutItem>>(sequence.LayoutRow), new System.Func<System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>>, PageRemainder<PageRemainder<LayoutItem>>>(sequence.ComposePages), new System.Func<PageRemainder<PageRemainder<LayoutItem>>>(sequence.BuildOverflowLayout));
        }

        /// <summary>
        /// One page item for each content item; a region that names an overflow area is followed by the
        /// places of its chain (each claimed placeholder leaves the page's placeholder list).
        /// </summary>
        private static System.Collections.Generic.IList<PageItem2> BuildItems(RenderContext3 context, System.Collections.Generic.IList<PageItem2> contentItems, System.Collections.Generic.IDictionary<string, PageItem2> placeholders)
        {
            System.Collections.Generic.List<PageItem2> items = new System.Collections.Generic.List<PageItem2>();
            foreach (PageItem2 item in contentItems)
            {
                PageRemainder<PageRemainder<LayoutItem>> layout = PageItem2.BuildLayout(context, item.ReportItem, item.Bounds.Size, item.IsLastPlace);
                LazyList<PageItem2> places = item.IsRegion ? LayoutPage.GetPlaces(item, placeholders) : null;
                items.AddRange(LayoutPage.CreatePageItems(item, layout, places, item.IsLastPlace));
            }
            return items;
        }

        private sealed partial class PageSequence
        {
            /// <summary>
            /// The items finished on this page (top-down, at the given height) are laid out left to right on
            /// the page width; BuildBody makes the page body of those that fit.
            /// </summary>
            internal PageRemainder<LayoutItem> LayoutRow(int height, System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<LayoutItem>>> done)
            {
                PageBodyBuilder builder = new PageBodyBuilder();
                builder.height = height;
                builder.Sequence = this;
                return CreateResultLayout<LayoutItem, LayoutItem>(page.Size.Width, System.Linq.Enumerable.Select(done, DelegateCache.EntryIdentity ?? (DelegateCache.EntryIdentity = new System.Func<LayoutEntry<PageRemainder<LayoutItem>>, LayoutEntry<PageRemainder<LayoutItem>>>(DelegateCache.Instance.SwapPositions))), new System.Func<int, System.Collections.Generic.IEnumerable<LayoutEntry<LayoutItem>>, LayoutItem>(builder.BuildBody), null, null);
            }
        }
    }
}
