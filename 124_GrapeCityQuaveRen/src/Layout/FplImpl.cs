using GrapeCity.QuaveRen.Core;
using GrapeCity.QuaveRen.Core.Collections;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.DataVisualization.Chart;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class FplImpl
    {
        private static readonly LFunc<LFunc<IFragment>> ZeroLayout = L.Zero<LFunc<IFragment>>();
        private static readonly LFunc<LFunc<IFragment>> EmptyLayout = L.Empty(L.Empty<IFragment>(EmptyFragment.Instance));

        /// <summary>
        /// Gets the size of the current section.
        /// </summary>
        /// <param name="context">The LayoutScope instance</param>
        /// <param name="fixedPage">The current section body</param>
        /// <returns></returns>
        public static Size<int> GetSize(LayoutScope context, IFixedPage fixedPage)
        {
            // Any non-positive dimension falls back to the section's page setup. For example, a
            // section width of 8.5in with 1in left and right margins gives a width of 6.5in,
            // converted to layout units.
            var pageSize = context.SectionSize ?? fixedPage.GetBounds().Size;
            if (pageSize.Width <= 0 || pageSize.Height <= 0)
            {
                var width = pageSize.Width;
                var height = pageSize.Height;

                var section = context.ReportSection;
                var psBody = section.Body;

                if (width <= 0)
                {
                    var w = (section.Width - section.Page.RightMargin - section.Page.LeftMargin);
                    width = w.ToLayoutUnits();
                }
                if (height <= 0)
                {
                    // Height comes from the body height, not the section page height, minus the
                    // top and bottom margins.
                    var h = (psBody.Height - section.Page.TopMargin - section.Page.BottomMargin);
                    height = h.ToLayoutUnits();
                }

                return new Size<int>(width, height);
            }
            return pageSize;
        }

        /// <summary>
        /// Creates fixed page layout for given section body with memorization
        /// </summary>
        /// <param name="context">The LayoutScope instance</param>
        /// <param name="fixedPage">The current section body</param>
        /// <returns></returns>
        public static LFunc<LFunc<IFragment>> FixedPageLayout(this LayoutScope context, IFixedPage fixedPage)
        {
            LFunc<LFunc<IFragment>> memo = null;
            return space =>
            {
                var layout = memo != null ? memo
                            : GenerateFixedLayout(context, fixedPage);

                // Collated output regenerates the layout on every call; otherwise the first
                // generated layout is memoized and reused for later calls.
                if (memo == null && !context.IsCollated)
                {
                    memo = layout;
                }

                // The page layout yields fragments wrapped by the page canvas, so each produced
                // fragment is unwrapped to its Body before being returned.
                return L.Convert<LFunc<IFragment>, LFunc<IFragment>>(layout(space), func =>
                        L.Convert<IFragment, IFragment>(func, result => result.Body));
            };
        }

        /// <summary>
        /// Generates fixed page layout including all the page groups defined for the section body
        /// </summary>
        /// <param name="context">The LayoutScope instance</param>
        /// <param name="fixedPage">The current section body</param>
        /// <returns></returns>
        private static LFunc<LFunc<IFragment>> GenerateFixedLayout(LayoutScope context, IFixedPage fixedPage)
        {
            var size = GetSize(context, fixedPage);

            var groupedPages = LazyList.Select(fixedPage.Contents.ToLazyList(),
                                               (g, i) => PageGroup(context, fixedPage, i, g.Pages.ToLazyList(), size))
                                        .Where(l => l != EmptyLayout);

            if (groupedPages == null)
            {
                groupedPages = CreateEmptyLayout(context, fixedPage);
            }

            // Only the first page group starts without a break; each later group is forced onto a
            // new page.
            return L2.VerticalStack(groupedPages.Select((page, i) => 
                i == 0 ? page : (L2.PageBreak(page, BreakLocation.Start, EndSection.PageBreak))), fixedPage);
        }

        /// <summary>
        /// Retrieve all the pages with body collection in a specified page group
        /// </summary>
        /// <param name="context">The LayoutScope instance</param>
        /// <param name="fixedPage">The current section body</param>
        /// <param name="groupIndex">The index of the IPageGroup contained in IFixedPage.Contents</param>
        /// <param name="pages">The all pages contained in IPageGroup.Pages</param>
        /// <param name="size">The size of the section body</param>
        /// <returns></returns>
        private static LFunc<LFunc<IFragment>> PageGroup(LayoutScope context, IFixedPage fixedPage, int groupIndex, LazyList<IPage> pages, Size<int> size)
        {
            return PageLayout(
                pages.Where(p => !p.Hidden)
                     .Select(page =>
                     {
                         var p = page as IPageInternal;
                         var range = new ContentRange(fixedPage, groupIndex, p);
                         var contentWidth = p != null ? p.GetContentWidth() : Length.Empty;
                         var contentHeight = p != null ? p.GetContentHeight() : Length.Empty;
                         // The page's own content size, in twips, is used only when both width and
                         // height are defined; otherwise the section size applies.
                         var contentSize = contentWidth.IsUndefined || contentHeight.IsUndefined ? size : new Size<int>((int)contentWidth.ToTwips(), (int)contentHeight.ToTwips());
                         return new Page(context, page, contentSize, range);
                     }));
        }

        // Layout LazyList of pages into fixed-size pages, taking overflow into account.
        /// <summary>
        /// Generated layout using each page in the group
        /// </summary>
        /// <param name="pages">The collection of pages in the specified page group</param>
        /// <returns></returns>
        private static LFunc<LFunc<IFragment>> PageLayout(LazyList<Page> pages)
        {
            if (pages == null)
            {
                return EmptyLayout;
            }

            Page page = pages.Head;

            // The outer canvas works vertically, so Position/Size carry Top/Height and
            // Position2/Size2 carry Left/Width. The inner canvas swaps them back to work
            // horizontally over the same items.
            return FixedCanvas(page.Size.Height,
                               page.Items.Select(it => NewItem(it.Layout, it.Filler, it.Bounds.Top, it.Bounds.Height, it.Bounds.Left, it.Bounds.Width, it.OverflowName, it.Id, it.IsRepeatable)),
                               (height, items) =>
                                   FixedCanvas(page.Size.Width,
                                               items.Select(it => NewItem(it.Body, it.Filler, it.Position2, it.Size2, it.Position, it.Size, it.PlaceHolder, it.Id, it.IsRepeatable)),
                                               (width, items2) => CreateFragment(page, width, height, items2),
                                               null,
                                               null),
                               (items) =>
                               {
                                   // The unfinished items are materialized once because they are
                                   // enumerated by both the overflow and the reuse paths.
                                   var arrayItems = items.ToArray();

                                   if (pages.Tail != null)
                                   {
                                       var topPage = pages.Tail.Head;
                                       // Unfinished content flows into the next page's
                                       // placeholders only when that page has placeholders and no
                                       // regions of its own. The overflow page then replaces that
                                       // design page.
                                       if (!topPage.HasRegions && topPage.PlaceHolders.Count > 0)
                                       {
                                           Page overflowPage = CreateOverflowPage(page, topPage, arrayItems);
                                           if (overflowPage != null)
                                           {
                                               return PageLayout(LazyList.Cons(overflowPage, pages.Tail.Tail));
                                           }
                                       }
                                   }

                                   // Otherwise the same page design is repeated, carrying only the
                                   // unfinished items.
                                   return PageLayout(LazyList.Cons(ReusePage(page, arrayItems), pages.Tail));
                               },
                               () =>
                               {
                                   // After a page completes, pages that exist only to receive
                                   // overflow are skipped, because nothing is left to pour into
                                   // them.
                                   LazyList<Page> nextPages = pages.Tail.SkipWhile(p => p.IsOverflow);
                                   return nextPages != null ? PageLayout(nextPages) : null;
                               }
            );
        }

        /// <summary>
        /// Creates page using placeholder pieces of data
        /// </summary>
        /// <param name="current"> Page that was just layouted. After short-circuit it is '''not fully''' layouted.</param>
        /// <param name="next"> Page that has overflow information and who's placeholders will be used.</param>
        /// <param name="tail"> Items from `current`, for which `Body` is not completed. Ex.: partly fit Table</param>
        /// <returns></returns>
        private static Page CreateOverflowPage(Page current, Page next,
                                                      IEnumerable<Item<LFunc<LFunc<IFragment>>>> tail)
        {
            // Create a local copy of placeholders, so we can remove used ones and cache seen ones
            var placeholders = new Dictionary<string, PageItem>(next.PlaceHolders);

            // selects items from report item hierarchy, which
            // was not layouted completely or was not layouted at all
            var parts = tail
                .Where(t => !string.IsNullOrEmpty(t.PlaceHolder))
                .Select(item => (item, ph: Get(placeholders, item.PlaceHolder)))
                .Select((a) => (a.item, a.ph, places: (a.ph != null) ? Page.GetPlaces(a.ph, placeholders) : null))
                .Select(a => (
                            item: current.GetItem(a.item.Id),
                            a.ph,
                            a.places,
                            layout: a.item.Body,
                            a.item.Filler
                            ))
                .ToArray();
            // If nothing needs to move, or any unfinished item names a placeholder the next page
            // lacks, this returns null so the caller falls back to ReusePage.
            if (parts.Length == 0 || parts.Any(p => p.ph == null))
            {
                return null;
            }

            var items = new List<PageItem>(next.Items);
            foreach (var part in parts)
            {
                // The next page's own items are kept, and each moved item is re-created across its
                // placeholder chain.
                items.AddRange(Page.CreatePageItems(part.ph, part.layout, part.Filler, part.places, part.item.IsLastPlace));
            }

            return new Page(next, items);
        }

        /// <summary>
        /// Creates whole new pages using pieces of data from previous page
        /// </summary>
        /// <param name="proto"> Page that was just layouted</param>
        /// <param name="tail"> Items from proto, for which `Body` is not completed. Ex.: partly fit Table</param>
        /// <returns></returns>
        private static Page ReusePage(Page proto,
                                            IEnumerable<Item<LFunc<LFunc<IFragment>>>> tail)
        {
            // hierarchy gets ignored on newly created pages,
            // so previously layouted content items are simply ignored,
            //- which is not a big problem, because
            // they occupy no space on the page, since not layouted.
            // They disappear from the report and the reader has no clue on the content.
            // solution: wrap non-completely-layout nodes in a container and add to hierarchy
            var map = tail.ToDictionary(x => x.Id, x => x.Body);

            // Placeholder items are skipped because CreatePageItems re-creates them from their
            // owning item. Each item's tail is looked up by the id of its last place, since that
            // place holds the remaining content.
            var items = 
                from item in proto.Items
                where !item.IsPlaceHolder
                let layout = Get(map, item.LastPlaceId)
                where layout != null
                from newItem in Page.CreatePageItems(item, layout, item.Filler, item.PlaceHolders, item.IsLastPlace)
                select newItem;

            return new Page(proto, items);
        }

        // private utility

        private static TV Get<TK, TV>(IDictionary<TK, TV> d, TK k)
        {
            // A missing key yields the default value instead of throwing.
            return d.TryGetValue(k, out var v) ? v : default(TV);
        }

        private static TV Get<TV>(IDictionary<string, TV> d, string k)
        {
            // Null or empty keys yield the default value; this also guards Dictionary against a
            // null key, which it would reject.
            if (string.IsNullOrEmpty(k))
            {
                return default(TV);
            }
            return d.TryGetValue(k, out var v) ? v : default(TV);
        }

        /// <summary>
        /// Creates CanvasFragment containing all the items layouted for current page
        /// </summary>
        /// <param name="page">Current page</param>
        /// <param name="width">Width of the current page</param>
        /// <param name="height">Height of the current page</param>
        /// <param name="items">Items from playground canvas created during fixed canvas formatting</param>
        /// <returns></returns>
        private static IFragment CreateFragment(Page page, int width, int height,
                                                IEnumerable<Item<IFragment>> items)
        {
            // With no hierarchy, all items sit flat on one canvas. Empty fragments are dropped
            // unless they still carry a report item.
            if (page.Hierarchy == null)
            {
                // Return the items as a Canvas fragment as is
                return new CanvasFragment(page.Content, width, height, Arrangement2.All, items
                                              .Where(item => !(item.Body is EmptyFragment) || (item.Body.Item != null))
                                              .Select(item => new CanvasFragmentItem(item.Position, item.Position2, item.Body)));
            }

            // Fast lookup and skip all non fragments
            var map = items
                    .Where(item => !(item.Body is EmptyFragment) || (item.Body.Item != null))
                    .ToDictionary(it => it.Id);

            // Only hierarchy roots go onto the page canvas, and children are nested inside their
            // parents. Roots with no laid-out fragment come back with null content and are
            // filtered out.
            return new CanvasFragment(page.Content, width, height, Arrangement2.All,
                    page.Hierarchy
                            .Select(root => (root, it: CreateItem(root, map)))
                            .Where(a => a.it.Content != null)
                            .Select(a => a.it)      // extract items
            );
        }

        /// <summary>
        /// Represents a single hierarchy item. PageItem.Id connects items in the hierarchy and in the list of items.
        /// </summary>
        private sealed class HierarchyItem
        {
            public readonly int Id;

            public readonly IList<HierarchyItem> Kids;

            public HierarchyItem(int id, IList<HierarchyItem> kids)
            {
                Id = id;
                Kids = kids;
            }
        }

        /// <summary>
        /// Creates a CanvasFragmentItem from the fragments contained in the Hierarchy
        /// </summary>
        /// <param name="h">The hierarchy item</param>
        /// <param name="items">The collection of items containing Canvas fragments</param>
        /// <returns>A CanvasFragmentItem</returns>
        private static CanvasFragmentItem CreateItem(HierarchyItem h, IDictionary<int, Item<IFragment>> items)
        {
            // Ids missing from the map, such as items that produced no fragment, give null content
            // so callers can filter them.
            if (!items.TryGetValue(h.Id, out var kidItem))
            {
                // Return null, easy to filter out later
                return new CanvasFragmentItem(0, 0, null);
            }

            var content = kidItem.Body;
            if (h.Kids.Count > 0)
            {
                // If there are kids, append them over body into a new CanvasFragment
                content = new CanvasFragment(kidItem.Body.Item, kidItem.Size, kidItem.Size2, Arrangement2.All,
                        h.Kids
                            .Select(k => (k, it: CreateItem(k, items)))
                            .Where(a => a.it.Content != null)
                            .Select(a => a.it));
            }

            return new CanvasFragmentItem(kidItem.Position, kidItem.Position2, content);
        }

        private static LazyList<LFunc<LFunc<IFragment>>> CreateEmptyLayout(LayoutScope context,
                                                                           IFixedPage fixedPage)
        {
            return new List<LFunc<LFunc<IFragment>>>
            {
                PageLayout(new List<Page>
                {
                    CreateEmptyPage(context, fixedPage)
                }.ToLazyList()),
            }.ToLazyList();
        }

        /// <summary>
        /// Creates an empty page
        /// </summary>
        /// <param name="context">The LayoutScope instance</param>
        /// <param name="fixedPage">The current section body</param>
        /// <returns></returns>
        private static Page CreateEmptyPage(LayoutScope context, IFixedPage fixedPage)
        {
            var p1 = fixedPage as GrapeCity.QuaveRen.Rendering.Components.FixedPage;
            var p = new PageReportModel.Page()
            {
                Height = p1.Height,
                Width = p1.Width
            };

            var page = new GrapeCity.QuaveRen.Rendering.Components.Page(p1.RenderingContext, p, p1.DataScope);
            return new FplImpl.Page(context, page, GetSize(context, fixedPage), new ContentRange(fixedPage, 0, page));
        }

        private static Item<T> NewItem<T>(T body, T filler, int position, int size, int position2, int size2, string placeholder, int id, bool isRepeatable)
        {
            return new Item<T>(body, filler, position, size, position2, size2, placeholder, id, isRepeatable);
        }

        private static Item<T2> ReplaceBody<T, T2>(Item<T> item, T2 body, T2 filler = default(T2))
        {
            return new Item<T2>(body, filler, item.Position, item.Size, item.Position2, item.Size2, item.PlaceHolder, item.Id, item.IsRepeatable);
        }

        /// <summary>
        /// Lays out items at fixed positions on a canvas of the given size and collects the unfinished parts for the next canvas
        /// </summary>
        /// <param name="canvasSize">Size of the canvas</param>
        /// <param name="items">Items to place on the canvas</param>
        /// <param name="makeResult">Builds the result from the placed items</param>
        /// <param name="makeTail">Builds the layout for the unfinished items; when null or returning null, the same canvas is repeated</param>
        /// <param name="makeContinuation">Builds the layout that follows a completed canvas</param>
        /// <returns></returns>
        private static LFunc<TResult> FixedCanvas<T, TResult>(int canvasSize,
                                                              IEnumerable<Item<LFunc<T>>> items,
                                                              Func<int, IEnumerable<Item<T>>, TResult> makeResult,
                                                              Func<IEnumerable<Item<LFunc<T>>>, LFunc<TResult>> makeTail,
                                                              Func<LFunc<TResult>> makeContinuation)
        {
            return space =>
            {
                // A non-positive amount of space cannot hold anything, so the canvas fails rather
                // than emitting an empty page.
                if (space <= 0)
                {
                    return LResult.Fail<TResult>();
                }

                var bodies = new List<Item<T>>();
                var tails = new List<Item<LFunc<T>>>();
                var hasTail = false;
                var tailPlaceHolders = new HashSet<string>();
                var combineEndSection = L.MakeEndSectionCombiner();
                var endSection = EndSection.None;

                // Items whose layout is zero are ignored entirely.
                foreach (var item in items.Where(it => !L.IsZero(it.Body)))
                {
                    // An item that starts at or beyond the available space fails and is skipped.
                    // Otherwise it is given its own fixed size, not the remaining space.
                    var result = space - item.Position <= 0 ? LResult.Fail<T>() : item.Body(item.Size);
                    if (result.IsFailed)
                    {
                        continue;
                    }

                    endSection = combineEndSection(result.EndSection);
                    if (!result.IsPageBreak)
                    {
                        bodies.Add(ReplaceBody(item, result.Body));
                    }

                    // The tail comes from the first available source: the unfinished remainder,
                    // then the filler, then, for repeatable items only, the same body again.
                    // Completed data regions therefore do not reappear.
                    var next = result.Tail ?? item.Filler ?? (item.IsRepeatable ? item.Body : null);
                    if (next != null)
                    {
                        // The filler is carried into the tail so blank rows can keep filling later
                        // pages.
                        tails.Add(ReplaceBody(item, next, item.Filler));
                    }

                    if (!result.IsCompleted)
                    {
                        hasTail = true;
                        if (!string.IsNullOrEmpty(item.PlaceHolder))
                        {
                            tailPlaceHolders.Add(item.PlaceHolder);
                        }
                    }
                }

                // The reported size never exceeds the canvas. For example, 12000 units of space on
                // a 10000 canvas reports 10000.
                var size = Math.Min(space, canvasSize);
                var body = makeResult(size, bodies);

                if (!hasTail)
                {
                    if (makeContinuation == null)
                    {
                        // With no continuation, the accumulated end-section flags are dropped.
                        return LResult.Complete(size, body, EndSection.None);
                    }

                    var continuation = makeContinuation();
                    if (continuation == null)
                    {
                        return LResult.Complete(size, body, endSection);
                    }

                    return LResult.Split(size, body, continuation, endSection);
                }

                // A placeholder name is kept only for items that were actually incomplete.
                // Repeated or filler tails lose it, so only unfinished content moves to overflow
                // placeholders.
                var tailItems = tails
                    .Select(it => (it, placeholder: tailPlaceHolders.Contains(it.PlaceHolder) ? it.PlaceHolder : null))
                    .Select(a => NewItem(a.it.Body, a.it.Filler, a.it.Position, a.it.Size, a.it.Position2, a.it.Size2, a.placeholder, a.it.Id, a.it.IsRepeatable))
                    .ToArray();

                // Without a tail builder, or when it returns null, the same canvas is laid out
                // again with the tail items.
                var tail = makeTail?.Invoke(tailItems) ?? FixedCanvas(canvasSize, tailItems, makeResult, null, makeContinuation);
                return LResult.Split(size, body, tail, endSection);
            };
        }

        private struct Item<T>
        {
            public readonly int Id;
            public readonly T Body;
            public readonly T Filler;
            public readonly int Position;
            public readonly int Size;
            public readonly int Position2;
            public readonly int Size2;
            public readonly string PlaceHolder;
            public readonly bool IsRepeatable;

            public Item(T body, T filler, int position, int size, int position2, int size2, string placeholder, int id, bool isRepeatable)
            {
                Id = id;
                Body = body;
                Filler = filler;

                Position = position;
                Size = size;

                Position2 = position2;
                Size2 = size2;

                PlaceHolder = placeholder;
                IsRepeatable = isRepeatable;
            }
        }

        /// <summary>
        /// Represents each PageItem in a page, providing functions to layout and bounds
        /// </summary>
        private class PageItem
        {
            public readonly IReportItem ReportItem;

            public readonly int Id;
            public readonly Rect<int> Bounds;
            public readonly string OverflowName;

            public readonly LFunc<LFunc<IFragment>> Layout;
            public readonly LFunc<LFunc<IFragment>> Filler;
            public readonly LazyList<PageItem> PlaceHolders;

            public readonly bool IsRepeatable;

            public bool IsRegion { get; private set; }
            public bool IsPlaceHolder { get; private set; }

            public bool[] IsLastPlace { get; private set; }

            /// <summary>
            /// Gets the last placeholder report item for a specified item. Returns the item's id if no placholders are found
            /// </summary>
            /// <returns>Id of the last placeholder or of a report item</returns>
            public int LastPlaceId
            { 
                // This is the id of the final placeholder in the chain, or the item's own id when
                // it has none.
                get 
                    => ((LazyList.Last(this.PlaceHolders) is { } last) ? last.Head.Id : Id);
            }

            /// <summary>
            /// Creates a new instance of PageItem. Calls ForItemInPartItem if the parent item is PartItem
            /// </summary>
            /// <param name="reportItem">Report item</param>
            /// <param name="parent">Parent PageItem</param>
            /// <param name="id">Id of the report item</param>
            /// <returns></returns>
            public static PageItem Create(IReportItem reportItem, PageItem parent, int id)
            {
                // Children of a part item are laid out relative to the part, not by their own
                // bounds.
                var isPpartItem = parent?.ReportItem is PartItem;
                return isPpartItem ? ForItemInPartItem(reportItem, parent, id) : new PageItem(reportItem, id);
            }

            private static PageItem ForItemInPartItem(IReportItem reportItem, PageItem parent, int id)
            {
                var parentPart = parent.ReportItem as PartItem;
                if (parentPart == null)
                {
                    throw new ArgumentOutOfRangeException(nameof(parent));
                }

                // The child fills the parent's whole area from the origin and inherits the part's
                // overflow name.
                var bounds = new Rect<int>(0, 0, parent.Bounds.Width, parent.Bounds.Height);
                return new PageItem(reportItem, id, bounds, parentPart.OverflowName);
            }

            private PageItem(IReportItem reportItem, int id, Rect<int> bounds, string overflowName)
            {
                Id = id;
                Bounds = bounds;

                var overflowItem = reportItem.AsOverflowItem();

                OverflowName = overflowName;
                IsPlaceHolder = reportItem is IOverflowPlaceHolder;
                IsRegion = !IsPlaceHolder && overflowItem != null;
                IsLastPlace = new[] { true };
                ReportItem = IsPlaceHolder ? null : reportItem;
                var ri = ReportItem;
                // Data regions and banded lists are never repeated on following pages.
                // Placeholders have a null ReportItem and so count as repeatable.
                IsRepeatable = !(ri is IDataRegion) && !(ri is IBandedList);
            }

            /// <summary>
            /// Initializes a instance of PageItem
            /// </summary>
            /// <param name="reportItem">Report item</param>
            /// <param name="id">Id of the report item</param>
            public PageItem(IReportItem reportItem, int id)
            {
                Id = id;
                Bounds = GetBounds(reportItem);

                var overflowItem = reportItem.AsOverflowItem();

                OverflowName = overflowItem?.OverflowName;
                IsPlaceHolder = reportItem is IOverflowPlaceHolder;
                IsRegion = !IsPlaceHolder && overflowItem != null;
                IsLastPlace = new[] { true };
                ReportItem = IsPlaceHolder ? null : reportItem;
                var ri = ReportItem;
                IsRepeatable = !(ri is IDataRegion) && !(ri is IBandedList);
            }

            public PageItem(PageItem proto, LFunc<LFunc<IFragment>> layout, LFunc<LFunc<IFragment>> filler, LazyList<PageItem> placeholders, bool[] isLastPlace, bool isPlaceHolder)
            {
                Id = proto.Id;
                Bounds = proto.Bounds;
                OverflowName = proto.OverflowName;
                IsRegion = proto.IsRegion;
                IsPlaceHolder = isPlaceHolder;
                PlaceHolders = placeholders;
                IsLastPlace = isLastPlace;
                IsRepeatable = proto.IsRepeatable;

                // from a PageItem that was created from Region
                if (placeholders != null)
                {
                    // An item that owns a placeholder chain is always treated as a region. Its
                    // layout is spread over itself followed by each placeholder.
                    IsRegion = true;
                    IsPlaceHolder = false;
                    // Add overflow logic and pass placeholders through
                    layout = Places(layout, EmptyLayout, LazyList.Cons(proto, placeholders), isLastPlace);
                }

                Layout = layout;
                Filler = filler;
            }

            /// <summary>
            /// Gets the bounds of the current item
            /// </summary>
            /// <param name="item">Report item</param>
            /// <returns>A new instance of Rect</returns>
            private static Rect<int> GetBounds(IReportItem item)
            {
                var b = item.GetBounds();
                if (item is PartItem part)
                {
                    // A part that does not fit its content takes the wrapped item's size at the
                    // part's location.
                    if (!part.FitContent && !(part.ReportItem is IFixedSizeItem))
                    {
                        return new Rect<int>(part.Location(), part.ReportItem.Size());
                    }
                }
                if (item is IFixedSizeItem)
                {
                    var fixedSizeItem = (item as IFixedSizeItem);
                    var w = fixedSizeItem.FixedWidth;
                    var h = fixedSizeItem.FixedHeight;
                    // Fixed sizes only enlarge the bounds. For example, a width of 100 with a
                    // FixedWidth of 150 gives 150, while a FixedWidth of 80 keeps 100.
                    return b.Resize(w.IsUndefined ? b.Width : Math.Max(b.Width, w.ToLayoutUnits()),
                                    h.IsUndefined ? b.Height : Math.Max(b.Height, h.ToLayoutUnits()));
                }
                return b;
            }

            /// <summary>
            /// Layouts a single item, cutting off everything pushed to placeholders.
            /// </summary>
            /// <param name="context">The LayoutScope instance</param>
            /// <param name="item">Report item</param>
            /// <param name="size">Size of the item</param>
            /// <param name="isLastPlace">Indicates if the item is laid out in its last place</param>
            /// <returns>A FPL Layout expression</returns>

            public static LFunc<LFunc<IFragment>> BuildLayout(LayoutScope context, IReportItem item, Size<int> size,
                                                              bool[] isLastPlace)
            {
                // Placeholders draw nothing themselves; content is routed into them through the
                // owning item's layout.
                if (item is IOverflowPlaceHolder)
                {
                    return ZeroLayout;
                }

                // Containers are drawn as empty canvases of fixed size; their children are placed
                // separately through the hierarchy.
                if (item is IReportItemContainer)
                {
                    return L2.Fixed<IFragment>(size.Width, size.Height, (width, height) =>
                            (new CanvasFragment(item, width, height, Arrangement2.All, Enumerable.Empty<CanvasFragmentItem>())));
                }

                // The shared isLastPlace flag is read lazily, so the layout sees the value set by
                // Places at the time it runs.
                var res = context
                    .EnterFplContext(_ => isLastPlace[0], size, false)
                    .ComposeLayout(item, size.Width, size.Height, default);
                // Overflow-capable items keep their splits so they can continue in placeholders.
                // All other items are cut to a single piece.
                return (item.AsOverflowItem() != null) ? res : Cut(res);
            }

            public static LFunc<LFunc<IFragment>> BuildFillerLayout(LayoutScope context, ITableInternal item,
                                                                    Size<int> size, bool[] isLastPlace)
            {
                return context
                       .EnterFplContext(_ => isLastPlace[0], size, true)
                       .ComposeLayout(item, size.Width, size.Height, default);
            }

            /// <summary>
            /// Skips page breaks and completes the layout with the first result that fits
            /// </summary>
            /// <param name="layout">Layout to cut</param>
            /// <returns></returns>
            private static LFunc<T> Cut<T>(LFunc<T> layout)
            {
                return space =>
                {
                    var result = layout(space);
                    // Page breaks are consumed within the same space, so a cut item never asks for
                    // a new page.
                    while (result.IsPageBreak)
                    {
                        result = result.Tail(space);
                    }

                    if (result.IsFailed)
                    {
                        return result;
                    }

                    // Whatever remains after the first fitting result is discarded.
                    return LResult.Complete(result.Size, result.Body, EndSection.None);
                };
            }

            /// <summary>
            /// Distributes the content over the given places, filling the rest with the empty layout
            /// </summary>
            /// <param name="content">Content layout</param>
            /// <param name="empty">Layout used when there is nothing left to place</param>
            /// <param name="places">Places in which the content is laid out</param>
            /// <param name="isLastPlace">Set to indicate whether the current place is the last one</param>
            /// <returns></returns>
            private static LFunc<T> Places<T, TPlace>(LFunc<T> content, LFunc<T> empty, LazyList<TPlace> places, bool[] isLastPlace)
            {
                if (content == null)
                {
                    throw new ArgumentNullException(nameof(content));
                }

                if (empty == null)
                {
                    throw new ArgumentNullException(nameof(empty));
                }

                if (places == null)
                {
                    throw new ArgumentNullException(nameof(places));
                }

                if (isLastPlace == null)
                {
                    throw new ArgumentNullException(nameof(isLastPlace));
                }

                // The current place and the remaining content are captured state, so successive
                // calls advance through the places.
                var current = places;
                var tail = content;
                return space =>
                {
                    if (tail == null)
                    {
                        return empty(space);
                    }

                    // This must be set before the content runs, because layouts built with this
                    // flag read it during the call.
                    isLastPlace[0] = current.Tail == null;
                    var result = tail(space);
                    if (result.IsCompleted)
                    {
                        // Once the content completes, every later call yields the empty layout.
                        tail = null;
                        return result;
                    }

                    // After the last place, the cycle wraps back to the first place for the next
                    // page.
                    current = current.Tail ?? places;
                    if (result.Tail != null)
                    {
                        tail = result.Tail;
                    }

                    // A failed place is rendered empty, but the remaining content is kept for the
                    // next place.
                    if (result.IsFailed)
                    {
                        result = empty(space);
                    }

                    // Places other than the last report completion so the page canvas does not
                    // split on them. Only the last place carries the remaining tail onward.
                    if (!isLastPlace[0])
                    {
                        return LResult.Complete(result.Size, result.Body, EndSection.None);
                    }

                    return LResult.Split(result.Size, result.Body, tail, EndSection.None);
                };
            }
        }

        /// <summary>
        /// Represents a page containig possible overflow information
        /// </summary>
        private class Page
        {
            public readonly Size<int> Size;
            public readonly IContentRange Content;

            public readonly IList<PageItem> Items;
            public readonly IDictionary<string, PageItem> PlaceHolders = new Dictionary<string, PageItem>();
            public readonly IList<HierarchyItem> Hierarchy;
            readonly bool _throwIfPlaceHoldersEmpty;

            /// <summary> Builds a new Page
            /// </summary>
            /// <param name="page">IReportItemContainer.
            /// All of the Page, IPage, IPageSection, IBody and Body from the IFixedPage should be a IReportItemContainer.
            /// A single page or multiple pages of content from a page report have the same constituent report item of IPageSection.
            /// </param>
            /// <param name="size">Size of the IPageSection</param>
            /// <param name="content">IContentRange</param>
            public Page(LayoutScope context, IReportItemContainer page, Size<int> size, IContentRange content)
            {
                Size = size;
                Content = content;

                var contentItems = new List<PageItem>();

                // Run computation for the next pages only when there it is any IOverflowPlaceHolder item.
                // Otherwise, create a new instance of list to accept PageItem and generate page layout.
                Hierarchy = ProcessItems(page.ReportItems, contentItems, PlaceHolders);

                Items = CreatePageItems(context, contentItems, PlaceHolders);

                // This value feeds IsOverflow.
                _throwIfPlaceHoldersEmpty = (page is IPage p && p.ThrowIfPlaceHoldersEmpty);
            }

            /// <summary>
            /// Builds a page from a prototype page with the given items
            /// </summary>
            /// <param name="proto">Prototype page</param>
            /// <param name="items">Items of the new page</param>
            public Page(Page proto, IEnumerable<PageItem> items)
            {
                Size = proto.Size;
                Content = proto.Content;
                Items = items.ToArray();
                Hierarchy = proto.Hierarchy;
            }

            /// <summary>
            /// Create a collection of PageItems from the running, new and first pages
            /// </summary>
            /// <param name="reportItems">The collection of constituent report items of IPage or IPageInternal from IPageGroup.Pages </param>
            /// <param name="contentItems">IFragment list containing fragments to be layouted, </param>
            /// <param name="placeholders">Dictionary of IOverflowPlaceHolder items with the name as key and PageItem as Value</param>
            /// <returns>A collection of HierarchyItem element</returns>
            private static IList<HierarchyItem> ProcessItems(IEnumerable<IReportItem> reportItems,
                                                             IList<PageItem> contentItems,
                                                             IDictionary<string, PageItem> placeholders,
                                                             int level = 0,
                                                             PageItem parent = null)
            {
                IList<HierarchyItem> res = new List<HierarchyItem>();
                if (reportItems == null)
                {
                    return res;
                }

                bool added = false;
                foreach (var item in reportItems)
                {
                    var placeHolder = item as IOverflowPlaceHolder;
                    // When several placeholders share a name, only the first is kept; later ones
                    // are dropped.
                    if (placeHolder != null && placeholders.ContainsKey(placeHolder.Name))
                    {
                        continue;
                    }

                    if (item.Hidden)
                    {
                        continue;
                    }

                    // Ids count both content items and placeholders, so they are unique and
                    // sequential across the page.
                    var pageItem = PageItem.Create(item, parent, contentItems.Count + placeholders.Count);

                    if (placeHolder != null)
                    {
                        placeholders.Add(placeHolder.Name, pageItem);
                    }
                    else
                    {
                        contentItems.Add(pageItem);
                    }

                    IReportItemContainer container = pageItem.ReportItem as IReportItemContainer;
                    var children = container != null ? ProcessItems(container.ReportItems, contentItems, placeholders, level + 1, pageItem) : Array.Empty<HierarchyItem>();
                    res.Add(new HierarchyItem(pageItem.Id, children));

                    added |= container != null;
                }

                // The hierarchy is null when no top-level item is a container, which selects the
                // flat canvas path.
                return (added || level != 0) ? res : null;
            }

            /// <summary>
            /// Gets all the report items contained in the current page as contentItems list of PageItem
            /// </summary>
            /// <param name="context">The LayoutScope instance</param>
            /// <param name="contentItems">IFragment list containing fragments to be layouted</param>
            /// <param name="placeholders">Dictionary of IOverflowPlaceholders with key as the name of the container</param>
            /// <returns></returns>
            private static IList<PageItem> CreatePageItems(LayoutScope context, IList<PageItem> contentItems, IDictionary<string, PageItem> placeholders)
            {
                var res = new List<PageItem>();
                foreach (var item in contentItems)
                {
                    // GetPlaces removes the placeholders it claims from the shared dictionary, so
                    // a placeholder serves only one item.
                    var places = GetPlaces(item, placeholders);

                    var layout = PageItem.BuildLayout(context, item.ReportItem, item.Bounds.Size, item.IsLastPlace);

                    LFunc<LFunc<IFragment>> filler = null;
                    if (item.ReportItem is ITableInternal tbl && tbl.RepeatBlankRows == RepeatBlankRows.BlankRowToLayoutArea)
                    {
                        filler = PageItem.BuildFillerLayout(context, tbl, item.Bounds.Size, item.IsLastPlace);
                    }

                    // The item's own layout is already built. CreatePageItems wraps it for the
                    // placeholder chain and adds one item per place.
                    res.AddRange(CreatePageItems(item, layout, filler, places, item.IsLastPlace));
                }

                return res;
            }

            /// <summary>
            /// Collection of the next next, running and new pages from all the page groups to yield target Page
            /// </summary>
            /// <param name="proto">PageItem from the proto page</param>
            /// <param name="layout">Layout of the proto page</param>
            /// <param name="filler">layout function</param>
            /// <param name="places"> List of the next, running and new pages from all the specified page groups collection </param>
            /// <param name="isLastPlace">Indicates if the new page is the final page</param>
            /// <returns></returns>
            public static IEnumerable<PageItem> CreatePageItems(PageItem proto, LFunc<LFunc<IFragment>> layout,
                                                                LFunc<LFunc<IFragment>> filler, LazyList<PageItem> places,
                                                                bool[] isLastPlace)
            {
                var item = new PageItem(proto, layout, filler, places, isLastPlace, false);
                yield return item;
                // Every place shares the owner's layout closure, so content continues from one
                // place into the next. Places are emitted as placeholder items that are not
                // regions.
                for (var p = places; p != null; p = p.Tail)
                {
                    yield return new PageItem(p.Head, item.Layout, item.Filler, null, isLastPlace, true);
                }
            }

            /// <summary>
            /// A page counts as overflow-only when it has placeholders and either requires them to
            /// be filled or has no other items.
            /// </summary>
            public bool IsOverflow
                => PlaceHolders.Count > 0 && (this._throwIfPlaceHoldersEmpty || Items.Count == 0);

            /// <summary>
            /// Gets placeholders from target report item
            /// </summary>
            /// <param name="item">Page item with report item equal to target report item</param>
            /// <param name="placeholders">Placeholders</param>
            /// <returns></returns>
            public static LazyList<PageItem> GetPlaces(PageItem item, IDictionary<string, PageItem> placeholders)
            {
                LazyList<PageItem> res = null;
                // The chain is followed through OverflowName. Each link is removed as it is taken,
                // so a cycle of names ends instead of looping. The list is built in reverse and
                // then reversed back into chain order.
                while (!string.IsNullOrEmpty(item.OverflowName) && placeholders.TryGetValue(item.OverflowName, out var pl))
                {
                    res = LazyList.Cons(pl, res);
                    placeholders.Remove(item.OverflowName);
                    item = pl;
                }
                return res.Reverse();
            }

            // private utility

            public PageItem GetItem(int id)
            {
                // This returns null when no item has the id.
                return this.Items.FirstOrDefault(x => x.Id == id);
            }

            public bool HasRegions
                => Items.Any(it => it.IsRegion);
        }

        /// <summary>
        /// Represents a content container
        /// </summary>
        public sealed class ContentRange : IFixedPageLayoutRangeInternal
        {
            /// <summary>
            /// Instance containing a single page
            /// </summary>
            /// <param name="item">IReportItem. It represents the IFixedPage in GenerateFixedLayout method </param>
            /// <param name="groupIndex">Index of the page group</param>
            /// <param name="page">IPageInternal.Indicates the current instance of page in GenerateFixedLayout method.</param>
            public ContentRange(IReportItem item, int groupIndex, IPageInternal page)
            {
                Owner = item;
                GroupIndex = groupIndex;
                Page = page;
            }

            /// <summary>
            /// Gets the reference to an instance of IReportItem
            /// </summary>
            public IReportItem Owner { get; }

            /// <summary>
            /// Gets the index of the IPageGroup.
            /// </summary>
            public int GroupIndex { get; }

            public IPageInternal Page { get; }

            public override string ToString()
            {
                // The text is the owner name prefixed with "@".
                return "@" + this.Owner.Name;
            }
        }
    }
}
