/*
 * Lays out a fixed page report item by turning each content group's pages into LayoutPage objects
 * whose items sit at their measured bounds. Each item is laid out lazily through PageRemainder
 * delegates: a delegate takes the available space and returns a result that may carry a tail.
 * GetSize sets the page area, BuildFixedPageLayout stacks one layout per content group vertically,
 * and ResultBuilder runs every item entry against the space, collecting finished bodies and
 * carrying remainders forward. Overflow regions are chained to named placeholders, and
 * RepeatInPlaces shares one stateful layout across a chain through a one-element isLastPlace flag,
 * so places must be invoked in chain order. Remaining content either continues in the next page's
 * placeholders (MergeOverflowPage) or repeats the current page with only the items still in
 * progress (ApplyTail).
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static partial class FixedPageLayouts
    {
        /// <summary>
        /// Takes the section size when the context has one, otherwise the fixed page's own bounds.
        /// Only a non-positive dimension is replaced: a 0 x 300 bounds keeps 300 as its height and
        /// gets its width from the report width minus the left and right margins. A missing height
        /// becomes the body height minus the report's top and bottom margins, converted to layout
        /// units.
        /// </summary>
        public static GrapeCity.QuaveRen.Layout.Size<int> GetSize(RenderContext3 context, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPage fixedPage)
        {
            System.Nullable<GrapeCity.QuaveRen.Layout.Size<int>> sectionSize = context.SectionSize;
            GrapeCity.QuaveRen.Layout.Size<int> size = sectionSize.HasValue ? sectionSize.GetValueOrDefault() : ReportItemExtensions2.GetBounds(fixedPage).Size;
            if (size.Width > 0 && size.Height > 0)
            {
                return size;
            }
            int width = size.Width;
            int height = size.Height;
            GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport report = context.Report;
            GrapeCity.QuaveRen.Extensibility.Rendering.Components.IBody body = report.Body;
            if (width <= 0)
            {
                width = ReportItemExtensions2.ToLayoutUnits(report.Width - report.RightMargin - report.LeftMargin);
            }
            if (height <= 0)
            {
                height = ReportItemExtensions2.ToLayoutUnits(body.Height - report.TopMargin - report.BottomMargin);
            }
            return new GrapeCity.QuaveRen.Layout.Size<int>(width, height);
        }

        /// <summary>
        /// Returns a deferred layout: nothing is built until the delegate is first invoked with an
        /// amount of space, and GetCachedLayout then decides whether the built layout is kept.
        /// </summary>
        public static PageRemainder<PageRemainder<LayoutItem>> FixedPageLayout(this RenderContext3 context, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPage fixedPage)
        {
            return new PageRemainder<PageRemainder<LayoutItem>>(new FixedPageLayoutClosure() { context = context, fixedPage = fixedPage, memo = null }.GetCachedLayout);
        }

        /// <summary>
        /// Computes the page size once and shares it through FixedPageState with every content
        /// group. Each IFixedPageContent in Contents becomes one group layout, its zero-based
        /// position serves as the group index, and the group layouts are stacked vertically.
        /// </summary>
        private static PageRemainder<PageRemainder<LayoutItem>> BuildFixedPageLayout(RenderContext3 context, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPage fixedPage)
        {
            FixedPageState state = new FixedPageState();
            state.context = context;
            state.fixedPage = fixedPage;
            state.size = GetSize(state.context, state.fixedPage);
            return CanvasLayoutExtensions.VerticalStack(LazyListExtensions.Select<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPageContent, PageRemainder<PageRemainder<LayoutItem>>>(LazyListExtensions.ToLazyList<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPageContent>(state.fixedPage.Contents), new System.Func<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPageContent, int, PageRemainder<PageRemainder<LayoutItem>>>(state.BuildContentLayout)), state.fixedPage);
        }

        /// <summary>
        /// Wraps each IPage of a group into a LayoutPage tagged with a ContentRange of (fixed page,
        /// group index, page index), all sharing the fixed page size, and hands the lazy list of
        /// pages to LayoutPages.
        /// </summary>
        private static PageRemainder<PageRemainder<LayoutItem>> BuildContentGroupLayout(RenderContext3 context, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPage fixedPage, int groupIndex, LazyList<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IPage> pages, GrapeCity.QuaveRen.Layout.Size<int> size)
        {
            PageContentFactory factory = new PageContentFactory();
            factory.fixedPage = fixedPage;
            factory.groupIndex = groupIndex;
            factory.context = context;
            factory.size = size;
            return LayoutPages(LazyListExtensions.Select<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IPage, LayoutPage>(pages, new System.Func<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IPage, int, LayoutPage>(factory.CreatePage)));
        }

        /// <summary>
        /// Tries to continue the current page's remaining tail entries inside the named overflow
        /// placeholders of the next page. Returns null, so the caller repeats the current page
        /// instead, when no tail entry names a placeholder or when any named placeholder is not
        /// among the next page's still unclaimed ones. On success the next page keeps its own items
        /// and gains, for each tail entry, a region item plus one item per further place in its
        /// overflow chain.
        /// </summary>
        private static LayoutPage MergeOverflowPage(LayoutPage current, LayoutPage next, System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>> tail)
        {
            PlaceholderResolver resolver = new PlaceholderResolver();
            resolver.current = current;
            // A copy, because GetPlaces removes every placeholder it claims; next.PlaceHolders
            // stays intact if the merge is abandoned.
            resolver.placeholders = new System.Collections.Generic.Dictionary<string, PageItem2>(next.PlaceHolders);
            // The LINQ chain streams one entry at a time, so an entry's GetPlaces removals happen
            // before the following entry looks up its placeholder. If a later entry names a
            // placeholder already claimed by an earlier chain, it gets null and the whole merge is
            // abandoned. ToArray forces all of this before the checks below.
            PlaceTuple<PageItem2, PageItem2, LazyList<PageItem2>, PageRemainder<PageRemainder<LayoutItem>>>[] places = System.Linq.Enumerable.ToArray(
                System.Linq.Enumerable.Select(
                    System.Linq.Enumerable.Select(
                        System.Linq.Enumerable.Select(
                            System.Linq.Enumerable.Where(tail, DelegateCache.HasPlaceHolderName ?? (DelegateCache.HasPlaceHolderName = new System.Func<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, bool>(DelegateCache.Instance.HasPlaceHolder))),
                            new System.Func<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2>>(resolver.PairWithPlaceHolder)),
                        new System.Func<ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2>, PlaceResult<ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2>, LazyList<PageItem2>>>(resolver.ResolvePlaces)),
                    new System.Func<PlaceResult<ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2>, LazyList<PageItem2>>, PlaceTuple<PageItem2, PageItem2, LazyList<PageItem2>, PageRemainder<PageRemainder<LayoutItem>>>>(resolver.CreateContinuation)));
            if (places.Length == 0)
            {
                return null;
            }
            if (System.Linq.Enumerable.Any(places, DelegateCache.HasNoPlaceHolder ?? (DelegateCache.HasNoPlaceHolder = new System.Func<PlaceTuple<PageItem2, PageItem2, LazyList<PageItem2>, PageRemainder<PageRemainder<LayoutItem>>>, bool>(DelegateCache.Instance.LacksPlaceHolder))))
            {
                return null;
            }
            System.Collections.Generic.List<PageItem2> items = new System.Collections.Generic.List<PageItem2>(next.Items);
            foreach (PlaceTuple<PageItem2, PageItem2, LazyList<PageItem2>, PageRemainder<PageRemainder<LayoutItem>>> place in places)
            {
                // The region is built from the next page's placeholder but takes the current page
                // item's isLastPlace array, so the content's last-place flag stays shared with the
                // item that produced the tail.
                items.AddRange(LayoutPage.CreatePageItems(place.PlaceHolder, place.Layout, place.Places, place.Item.IsLastPlace));
            }
            return new LayoutPage(next, items);
        }

        /// <summary>
        /// Builds the repeat of a page whose content is still in progress. Placeholder items are
        /// dropped, and each other item is kept only if the tail holds a layout under the id of its
        /// last place, which then becomes its layout. Regions are rebuilt with their own
        /// placeholder chain: a region with places P1 and P2 is looked up by P2's id. Items that
        /// completed and were not carried forward disappear.
        /// </summary>
        private static LayoutPage ApplyTail(LayoutPage proto, System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>> tail)
        {
            LastPlaceMap lastPlaces = new LastPlaceMap();
            // ToDictionary throws if two tail entries share an id. Keying by id lets
            // CreateItemPair find a region's carried layout under its last place, because
            // RepeatInPlaces returns a tail only while laying out the last place of a chain.
            lastPlaces.map = System.Linq.Enumerable.ToDictionary(tail, DelegateCache.EntryId ?? (DelegateCache.EntryId = new System.Func<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, int>(DelegateCache.Instance.GetEntryId)), DelegateCache.EntryLayout ?? (DelegateCache.EntryLayout = new System.Func<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageRemainder<PageRemainder<LayoutItem>>>(DelegateCache.Instance.GetEntryLayout)));
            // PickItem returns each produced item unchanged, so SelectMany flattens every region
            // item and its placeholder items into one sequence.
            System.Collections.Generic.IEnumerable<PageItem2> items = System.Linq.Enumerable.SelectMany(
                System.Linq.Enumerable.Where(
                    System.Linq.Enumerable.Select(
                        System.Linq.Enumerable.Where(proto.Items, DelegateCache.IsContentItem ?? (DelegateCache.IsContentItem = new System.Func<PageItem2, bool>(DelegateCache.Instance.IsNotPlaceHolder))),
                        new System.Func<PageItem2, ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>>>(lastPlaces.CreateItemPair)),
                    DelegateCache.HasLayoutValue ?? (DelegateCache.HasLayoutValue = new System.Func<ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>>, bool>(DelegateCache.Instance.HasItemLayout))),
                DelegateCache.CreateItemsFromPair ?? (DelegateCache.CreateItemsFromPair = new System.Func<ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>>, System.Collections.Generic.IEnumerable<PageItem2>>(DelegateCache.Instance.CreatePageItemsFromPair)),
                DelegateCache.SelectNewItem ?? (DelegateCache.SelectNewItem = new System.Func<ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>>, PageItem2, PageItem2>(DelegateCache.Instance.PickItem)));
            return new LayoutPage(proto, items);
        }

        /// <summary>
        /// Returns the type's default (null for layouts) instead of throwing when the key is
        /// absent; CreateItemPair relies on that null to drop items with no carried layout.
        /// </summary>
        private static T1 GetValueOrDefault<T0, T1>(System.Collections.Generic.IDictionary<T0, T1> d, T0 k)
        {
            T1 value;
            if (d.TryGetValue(k, out value))
            {
                return value;
            }
            return default(T1);
        }

        /// <summary>
        /// Returns default for a null or empty name before touching the dictionary, since
        /// Dictionary rejects a null key; tail entries without a placeholder name therefore pair
        /// with no placeholder.
        /// </summary>
        private static T0 GetByName<T0>(System.Collections.Generic.IDictionary<string, T0> d, string k)
        {
            if (string.IsNullOrEmpty(k))
            {
                return default(T0);
            }
            T0 value;
            if (d.TryGetValue(k, out value))
            {
                return value;
            }
            return default(T0);
        }

        /// <summary>
        /// Assembles the final page body from laid-out entries. A page with no hierarchy (no
        /// containers at the top level) places every renderable entry directly at its (Position,
        /// Position2). Otherwise the roots are walked through BuildNode so that children nest
        /// inside their container, and roots that produced no content are left out.
        /// </summary>
        private static LayoutItem BuildPageBody(LayoutPage page, int width, int height, System.Collections.Generic.IEnumerable<LayoutEntry<LayoutItem>> items)
        {
            HierarchyMapper mapper = new HierarchyMapper();
            if (page.Hierarchy == null)
            {
                return new FlowContainer(page.Content, width, height, GrapeCity.QuaveRen.Layout.Arrangement2.Wrap, System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(items, DelegateCache.HasBody ?? (DelegateCache.HasBody = new System.Func<LayoutEntry<LayoutItem>, bool>(DelegateCache.Instance.IsRenderableBody))), DelegateCache.ToPositionedItem ?? (DelegateCache.ToPositionedItem = new System.Func<LayoutEntry<LayoutItem>, PositionedContent>(DelegateCache.Instance.ToPositionedEntry))));
            }
            // ToDictionary throws if two renderable entries share an id. An entry filtered out
            // here is treated by BuildNode as absent, which drops that node and its whole subtree.
            mapper.map = System.Linq.Enumerable.ToDictionary(System.Linq.Enumerable.Where(items, DelegateCache.HasBodyItem ?? (DelegateCache.HasBodyItem = new System.Func<LayoutEntry<LayoutItem>, bool>(DelegateCache.Instance.IsRenderableEntry))), DelegateCache.EntryKey ?? (DelegateCache.EntryKey = new System.Func<LayoutEntry<LayoutItem>, int>(DelegateCache.Instance.GetEntryKey)));
            return new FlowContainer(page.Content, width, height, GrapeCity.QuaveRen.Layout.Arrangement2.Wrap, System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(page.Hierarchy, new System.Func<HierarchyNode, NodePositionPair<HierarchyNode, PositionedContent>>(mapper.PairWithHierarchy)), DelegateCache.HasNodeContent ?? (DelegateCache.HasNodeContent = new System.Func<NodePositionPair<HierarchyNode, PositionedContent>, bool>(DelegateCache.Instance.HasNodeContentPair))), DelegateCache.SelectNodePosition ?? (DelegateCache.SelectNodePosition = new System.Func<NodePositionPair<HierarchyNode, PositionedContent>, PositionedContent>(DelegateCache.Instance.GetNodePosition))));
        }

        /// <summary>
        /// Turns one hierarchy node into positioned content using the entry with the same id. A
        /// node without an entry yields null content at (0, 0), which the callers' filters discard
        /// together with all its kids. A node with kids gets a new FlowContainer over the entry
        /// body's item, sized by the entry's Size and Size2 and holding the recursively built kids.
        /// A leaf keeps its laid-out body.
        /// </summary>
        private static PositionedContent BuildNode(HierarchyNode node, System.Collections.Generic.IDictionary<int, LayoutEntry<LayoutItem>> items)
        {
            ItemMapper mapper = new ItemMapper();
            mapper.items = items;
            LayoutEntry<LayoutItem> entry;
            if (!mapper.items.TryGetValue(node.Id, out entry))
            {
                return new PositionedContent(0, 0, (LayoutItem)null);
            }
            LayoutItem body = entry.Body;
            if (node.Kids.Count > 0)
            {
                body = new FlowContainer(entry.Body.Item, entry.Size, entry.Size2, GrapeCity.QuaveRen.Layout.Arrangement2.Wrap, System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(node.Kids, new System.Func<HierarchyNode, KidPositionPair<HierarchyNode, PositionedContent>>(mapper.PairWithKids)), DelegateCache.HasKidContent ?? (DelegateCache.HasKidContent = new System.Func<KidPositionPair<HierarchyNode, PositionedContent>, bool>(DelegateCache.Instance.HasKidContentPair))), DelegateCache.SelectKidPosition ?? (DelegateCache.SelectKidPosition = new System.Func<KidPositionPair<HierarchyNode, PositionedContent>, PositionedContent>(DelegateCache.Instance.GetKidPosition))));
            }
            return new PositionedContent(entry.Position, entry.Position2, body);
        }

        private static LayoutEntry<T0> CreateEntry<T0>(T0 body, int position, int size, int position2, int size2, string placeholder, int id, bool isRepeatable)
        {
            return new LayoutEntry<T0>(body, position, size, position2, size2, placeholder, id, isRepeatable);
        }

        /// <summary>
        /// Copies every position, size, name, id and repeat flag and replaces only the body;
        /// ResultBuilder uses it to turn a layout entry into a finished entry and into a carried
        /// tail entry.
        /// </summary>
        private static LayoutEntry<T1> WithBody<T0, T1>(LayoutEntry<T0> item, T1 body)
        {
            return new LayoutEntry<T1>(body, item.Position, item.Size, item.Position2, item.Size2, item.PlaceHolder, item.Id, item.IsRepeatable);
        }

        /// <summary>
        /// Wraps a ResultBuilder as a deferred layout over the given entries. makeTail is consulted
        /// when some entries remain in progress, and makeContinuation when all of them completed;
        /// either may be null.
        /// </summary>
        private static PageRemainder<T1> CreateResultLayout<T0, T1>(int canvasSize, System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<T0>>> items, System.Func<int, System.Collections.Generic.IEnumerable<LayoutEntry<T0>>, T1> makeResult, System.Func<System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<T0>>>, PageRemainder<T1>> makeTail, System.Func<PageRemainder<T1>> makeContinuation)
        {
            return new PageRemainder<T1>(new ResultBuilder<T0, T1>() { items = items, canvasSize = canvasSize, makeResult = makeResult, makeContinuation = makeContinuation, makeTail = makeTail }.Invoke);
        }

        /// <summary>
        /// Layout given to placeholder items; ResultBuilder's HasNonZeroBody filter skips such
        /// entries, so placeholders themselves never lay anything out.
        /// </summary>
        private static readonly PageRemainder<PageRemainder<LayoutItem>> ZeroLayout = LayoutCombinators.Zero<PageRemainder<LayoutItem>>();

        /// <summary>
        /// Filler that RepeatInPlaces returns for a place once the shared content has completed or
        /// has failed to fit there. Its body is an EmptyBox, which the renderable filters drop when
        /// its Item is null.
        /// </summary>
        private static readonly PageRemainder<PageRemainder<LayoutItem>> EmptyLayout = LayoutCombinators.Empty<PageRemainder<LayoutItem>>(LayoutCombinators.Empty<LayoutItem>(EmptyBox.Instance));

        /// <summary>
        /// Nesting of page items by id as built by BuildHierarchy. Id matches PageItem2.Id and
        /// LayoutEntry.Id, which is how BuildNode finds each node's laid-out entry; leaves carry an
        /// empty array of kids.
        /// </summary>
        private class HierarchyNode
        {
            public readonly int Id;
            public readonly System.Collections.Generic.IList<HierarchyNode> Kids;

            public HierarchyNode(int id, System.Collections.Generic.IList<HierarchyNode> kids)
            {
                Id = id;
                Kids = kids;
            }
        }

        private partial class LayoutPage
        {
            public readonly GrapeCity.QuaveRen.Layout.Size<int> Size;
            /// <summary>
            /// Placeholders by name, filled only by the report-page constructor; the constructor
            /// that copies a page leaves this empty, so a copied page never counts as an overflow
            /// page.
            /// </summary>
            public readonly System.Collections.Generic.IDictionary<string, PageItem2> PlaceHolders = new System.Collections.Generic.Dictionary<string, PageItem2>();
            public readonly GrapeCity.QuaveRen.Extensibility.Layout.IContentRange Content;

            public readonly System.Collections.Generic.IList<PageItem2> Items;
            /// <summary>
            /// Null when the page has no containers at the top level; BuildPageBody then lays the
            /// items out flat.
            /// </summary>
            public readonly System.Collections.Generic.IList<HierarchyNode> Hierarchy;
            private readonly bool throwIfPlaceHoldersEmpty;

            /// <summary>
            /// BuildHierarchy runs first because it numbers the items and fills both the content
            /// list and the placeholder map that BuildItems reads.
            /// </summary>
            public LayoutPage(RenderContext3 context, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItemContainer page, GrapeCity.QuaveRen.Layout.Size<int> size, GrapeCity.QuaveRen.Extensibility.Layout.IContentRange content)
            {
                Size = size;
                Content = content;
                System.Collections.Generic.List<PageItem2> contentItems = new System.Collections.Generic.List<PageItem2>();
                Hierarchy = BuildHierarchy(page, contentItems, PlaceHolders, 0);
                Items = BuildItems(context, contentItems, PlaceHolders);
                throwIfPlaceHoldersEmpty = page is GrapeCity.QuaveRen.Extensibility.Rendering.Components.IPage && ((GrapeCity.QuaveRen.Extensibility.Rendering.Components.IPage)page).ThrowIfPlaceHoldersEmpty;
            }

            /// <summary>
            /// Copies size, content range and hierarchy but takes a new item list; placeholders and
            /// the throw flag are not carried over, so IsOverflow is false for the result.
            /// </summary>
            public LayoutPage(LayoutPage proto, System.Collections.Generic.IEnumerable<PageItem2> items)
            {
                Size = proto.Size;
                Content = proto.Content;
                Items = System.Linq.Enumerable.ToArray<PageItem2>(items);
                Hierarchy = proto.Hierarchy;
            }

            /// <summary>
            /// A page counts as an overflow page only if it has placeholders and either its IPage
            /// sets ThrowIfPlaceHoldersEmpty or it has no items. BuildOverflowLayout skips leading
            /// pages for which this holds.
            /// </summary>
            public bool IsOverflow
            {
                get
                {
                    if (PlaceHolders.Count <= 0)
                    {
                        return false;
                    }
                    if (throwIfPlaceHoldersEmpty)
                    {
                        return true;
                    }
                    return Items.Count == 0;
                }
            }

            /// <summary>
            /// True when any item is an overflow region; ComposePages merges a tail only into a
            /// next page with none.
            /// </summary>
            public bool HasRegions
            {
                get
                {
                    return System.Linq.Enumerable.Any<PageItem2>(Items, RegionPredicate.RegionPredicate2 ?? (RegionPredicate.RegionPredicate2 = new System.Func<PageItem2, bool>(RegionPredicate.Instance.IsRegionItem)));
                }
            }

            /// <summary>
            /// Walks the container's items depth first and gives each a sequential id equal to the
            /// number of items already recorded in both collections, so content and placeholders
            /// share one numbering in visit order. For a container A holding C, followed by a
            /// placeholder P, the ids are A=0, C=1, P=2. Placeholders go into the name map and
            /// content items into the list, but both get hierarchy nodes.
            /// </summary>
            private static System.Collections.Generic.IList<HierarchyNode> BuildHierarchy(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItemContainer parent, System.Collections.Generic.IList<PageItem2> contentItems, System.Collections.Generic.IDictionary<string, PageItem2> placeholders, int level = 0)
            {
                System.Collections.Generic.IList<HierarchyNode> nodes = new System.Collections.Generic.List<HierarchyNode>();
                bool hasContainers = false;
                foreach (GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem item in parent.ReportItems)
                {
                    GrapeCity.QuaveRen.Extensibility.Rendering.Components.IOverflowPlaceHolder placeHolder = item as GrapeCity.QuaveRen.Extensibility.Rendering.Components.IOverflowPlaceHolder;
                    // A later placeholder with an already used name is skipped entirely: it gets
                    // no id, no node and no map entry, so the first one of that name wins.
                    if (placeHolder != null && placeholders.ContainsKey(placeHolder.Name))
                    {
                        continue;
                    }
                    // Each new item goes into exactly one of the two collections, so ids are
                    // unique and gapless across both.
                    PageItem2 pageItem = new PageItem2(item, contentItems.Count + placeholders.Count);
                    if (placeHolder != null)
                    {
                        placeholders.Add(placeHolder.Name, pageItem);
                    }
                    else
                    {
                        contentItems.Add(pageItem);
                    }
                    GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItemContainer container = item as GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItemContainer;
                    System.Collections.Generic.IList<HierarchyNode> kids;
                    if (container == null)
                    {
                        kids = new HierarchyNode[0];
                    }
                    else
                    {
                        kids = BuildHierarchy(container, contentItems, placeholders, level + 1);
                    }
                    nodes.Add(new HierarchyNode(pageItem.Id, kids));
                    hasContainers |= container != null;
                }
                // Null at level 0 marks a flat page; nested levels return their list even when it
                // is empty.
                if (hasContainers || level != 0)
                {
                    return nodes;
                }
                return null;
            }

            /// <summary>
            /// Yields the region item first, whose constructor wraps the layout in RepeatInPlaces
            /// when places is not null. Then it yields one placeholder item per place, all sharing
            /// the region's wrapped layout and the same isLastPlace array, which is what lets the
            /// content flow from the region through each place in turn. With null places only the
            /// region item is yielded, with its layout unchanged.
            /// </summary>
            public static System.Collections.Generic.IEnumerable<PageItem2> CreatePageItems(PageItem2 proto, PageRemainder<PageRemainder<LayoutItem>> layout, LazyList<PageItem2> places, bool[] isLastPlace)
            {
                PageItem2 region = new PageItem2(proto, layout, places, isLastPlace, false);
                yield return region;
                for (LazyList<PageItem2> rest = places; rest != null; rest = rest.Tail)
                {
                    yield return new PageItem2(rest.Head, region.Layout, null, isLastPlace, true);
                }
            }

            /// <summary>
            /// Follows the overflow chain that starts after item: each OverflowName is looked up in
            /// the map, the found placeholder is prepended and its key removed, and the walk
            /// continues from it. Every step removes a key or stops, so the walk ends even if the
            /// names form a cycle, and Reverse restores chain order. Example: R names P1 and P1
            /// names P2, which gives [P1, P2] and removes both keys; R itself is not included.
            /// </summary>
            public static LazyList<PageItem2> GetPlaces(PageItem2 item, System.Collections.Generic.IDictionary<string, PageItem2> placeholders)
            {
                LazyList<PageItem2> places = null;
                while (!string.IsNullOrEmpty(item.OverflowName))
                {
                    PageItem2 next;
                    if (!placeholders.TryGetValue(item.OverflowName, out next))
                    {
                        break;
                    }
                    places = LazyListExtensions.Cons<PageItem2>(next, places);
                    placeholders.Remove(item.OverflowName);
                    item = next;
                }
                return LazyListExtensions.Reverse<PageItem2>(places);
            }

            /// <summary>
            /// Linear search that returns the first item with the given id, or null when none
            /// matches.
            /// </summary>
            public PageItem2 GetItem(int id)
            {
                ItemIdFilter filter = new ItemIdFilter();
                filter.id = id;
                return System.Linq.Enumerable.FirstOrDefault<PageItem2>(Items, new System.Func<PageItem2, bool>(filter.MatchesId));
            }

            /// <summary>
            /// Holds the lazily created predicate so HasRegions reuses one delegate instance.
            /// </summary>
            [System.Serializable]
            internal sealed class RegionPredicate
            {
                public static System.Func<PageItem2, bool> RegionPredicate2;

                public static readonly RegionPredicate Instance = new RegionPredicate();

                public RegionPredicate()
                {
                }

                internal bool IsRegionItem(PageItem2 it)
                {
                    return it.IsRegion;
                }
            }

            internal sealed class ItemIdFilter
            {
                public int id;

                public ItemIdFilter()
                {
                }

                internal bool MatchesId(PageItem2 x)
                {
                    return x.Id == id;
                }
            }
        }

        /// <summary>
        /// One item of a fixed page prepared for layout: its measured bounds, its overflow name and
        /// its layout, plus, for a region, the chain of placeholders its content flows into. The
        /// isLastPlace array is shared by reference among a region, its placeholders and the
        /// content layout, and acts as a mutable flag that RepeatInPlaces writes and IsLastPlaceAt
        /// reads.
        /// </summary>
        private class PageItem2
        {
            public readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem ReportItem;
            public readonly int Id;
            public readonly GrapeCity.QuaveRen.Layout.Rect<int> Bounds;
            public readonly string OverflowName;
            public readonly PageRemainder<PageRemainder<LayoutItem>> Layout;
            public readonly LazyList<PageItem2> PlaceHolders;
            public readonly bool IsRepeatable;
            private bool isRegion;
            private bool isPlaceHolder;
            private bool[] isLastPlace;

            public bool IsRegion
            {
                get
                {
                    return isRegion;
                }
                private set
                {
                    isRegion = value;
                }
            }

            public bool IsPlaceHolder
            {
                get
                {
                    return isPlaceHolder;
                }
                private set
                {
                    isPlaceHolder = value;
                }
            }

            public bool[] IsLastPlace
            {
                get
                {
                    return isLastPlace;
                }
                private set
                {
                    isLastPlace = value;
                }
            }

            /// <summary>
            /// Id of the last placeholder in the chain, or the item's own id when there is none;
            /// ApplyTail looks up a region's carried layout under this id.
            /// </summary>
            public int LastPlaceId
            {
                get
                {
                    LazyList<PageItem2> last = LazyListExtensions.Last<PageItem2>(PlaceHolders);
                    if (last == null)
                    {
                        return Id;
                    }
                    return last.Head.Id;
                }
            }

            /// <summary>
            /// Builds an item directly from a report item. Placeholders keep no report item and are
            /// never regions, and any other overflow item is a region. Data regions and banded
            /// lists are marked not repeatable, so ResultBuilder carries them to a later page only
            /// through a real tail. Layout and PlaceHolders stay null here.
            /// </summary>
            public PageItem2(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem reportItem, int id)
            {
                ReportItem = reportItem;
                Id = id;
                Bounds = MeasureBounds(reportItem);
                GrapeCity.QuaveRen.Extensibility.Rendering.Components.IOverflowItem overflowItem = OverflowItemExtensions.AsOverflowItem(reportItem);
                OverflowName = overflowItem != null ? overflowItem.OverflowName : null;
                IsPlaceHolder = reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.IOverflowPlaceHolder;
                IsRegion = !IsPlaceHolder && overflowItem != null;
                // A fresh flag per item, starting true so that an item without places acts as its
                // own last place.
                IsLastPlace = new bool[] { true };
                if (IsPlaceHolder)
                {
                    ReportItem = null;
                }
                IsRepeatable = !(reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDataRegion) && !(reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.IBandedList);
            }

            /// <summary>
            /// Derives an item from proto with a new layout; ReportItem is not copied. When
            /// placeholders are given, the item becomes a region whose layout is wrapped in
            /// RepeatInPlaces over proto followed by the placeholders, even if proto was a
            /// placeholder itself. Otherwise the layout is used as given, and isPlaceHolder decides
            /// the kind.
            /// </summary>
            public PageItem2(PageItem2 proto, PageRemainder<PageRemainder<LayoutItem>> layout, LazyList<PageItem2> placeholders, bool[] isLastPlace, bool isPlaceHolder)
            {
                Id = proto.Id;
                Bounds = proto.Bounds;
                OverflowName = proto.OverflowName;
                IsRegion = proto.IsRegion;
                IsPlaceHolder = isPlaceHolder;
                PlaceHolders = placeholders;
                IsLastPlace = isLastPlace;
                IsRepeatable = proto.IsRepeatable;
                if (placeholders != null)
                {
                    IsRegion = true;
                    IsPlaceHolder = false;
                    layout = RepeatInPlaces<PageRemainder<LayoutItem>, PageItem2>(layout, FixedPageLayouts.EmptyLayout, LazyListExtensions.Cons<PageItem2>(proto, placeholders), isLastPlace);
                }
                this.Layout = layout;
            }

            /// <summary>
            /// Fixed-size items can only grow: each defined fixed length replaces the measured one
            /// when it is larger. A width of 100 with a fixed width of 150 layout units gives 150,
            /// and with 80 it stays 100; an undefined fixed height keeps the measured height.
            /// </summary>
            private static GrapeCity.QuaveRen.Layout.Rect<int> MeasureBounds(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem item)
            {
                GrapeCity.QuaveRen.Layout.Rect<int> bounds = ReportItemExtensions2.GetBounds(item);
                GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedSizeItem fixedSizeItem = item as GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedSizeItem;
                if (fixedSizeItem == null)
                {
                    return bounds;
                }
                GrapeCity.QuaveRen.PageReportModel.Length fixedWidth = fixedSizeItem.FixedWidth;
                GrapeCity.QuaveRen.PageReportModel.Length fixedHeight = fixedSizeItem.FixedHeight;
                return GeometryExtensions.Resize(bounds, fixedWidth.IsUndefined ? bounds.Width : System.Math.Max(bounds.Width, ReportItemExtensions2.ToLayoutUnits(fixedWidth)), fixedHeight.IsUndefined ? bounds.Height : System.Math.Max(bounds.Height, ReportItemExtensions2.ToLayoutUnits(fixedHeight)));
            }

            /// <summary>
            /// Chooses a layout by item kind. Placeholders get ZeroLayout and lay out nothing, and
            /// containers get an empty fixed box of the given size that BuildNode later fills with
            /// their kids. Anything else is composed in a fixed-page context that can ask, through
            /// IsLastPlaceAt, whether the current place is the last. Only overflow items keep their
            /// page breaks and tails; others are cut to one piece by SkipPageBreaks.
            /// </summary>
            public static PageRemainder<PageRemainder<LayoutItem>> BuildLayout(RenderContext3 context, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem item, GrapeCity.QuaveRen.Layout.Size<int> size, bool[] isLastPlace)
            {
                ItemBuildState state = new ItemBuildState();
                state.item = item;
                state.isLastPlace = isLastPlace;
                if (state.item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.IOverflowPlaceHolder)
                {
                    return FixedPageLayouts.ZeroLayout;
                }
                if (state.item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItemContainer)
                {
                    return CanvasLayoutExtensions.Fixed<LayoutItem>(size.Width, size.Height, new System.Func<int, int, LayoutItem>(state.CreateFixedBox));
                }
                PageRemainder<PageRemainder<LayoutItem>> layout = ItemLayouts.ComposeLayout(context.EnterFplContext(new System.Func<int, bool>(state.IsLastPlaceAt), size), state.item, new System.Nullable<int>(size.Width), new System.Nullable<int>(size.Height));
                if (OverflowItemExtensions.AsOverflowItem(state.item) == null)
                {
                    return SkipPageBreaks<PageRemainder<LayoutItem>>(layout);
                }
                return layout;
            }

            /// <summary>
            /// Runs the layout through its page breaks in the same space and reports the first
            /// result that is not a break as complete, discarding any tail, so the item never
            /// continues on a later page; a failure is passed on unchanged.
            /// </summary>
            private static PageRemainder<T0> SkipPageBreaks<T0>(PageRemainder<T0> layout)
            {
                return new PageRemainder<T0>(new LayoutRunner<T0>() { layout = layout }.RunLayout);
            }

            /// <summary>
            /// Makes one stateful layout that is invoked once per place, in the order of places,
            /// and spreads the content across them. The runner starts at the first place with the
            /// full content. Places are cycled, so after the last place of one page the next
            /// invocation counts as the first place again.
            /// </summary>
            private static PageRemainder<T0> RepeatInPlaces<T0, T1>(PageRemainder<T0> content, PageRemainder<T0> empty, LazyList<T1> places, bool[] isLastPlace)
            {
                PlaceholderLayoutRunner<T0, T1> runner = new PlaceholderLayoutRunner<T0, T1>() { empty = empty, isLastPlace = isLastPlace, places = places };
                if (content == null)
                {
                    throw new System.ArgumentNullException("content");
                }
                if (runner.empty == null)
                {
                    throw new System.ArgumentNullException("empty");
                }
                if (runner.places == null)
                {
                    throw new System.ArgumentNullException("places");
                }
                if (runner.isLastPlace == null)
                {
                    throw new System.ArgumentNullException("isLastPlace");
                }
                runner.current = runner.places;
                runner.tail = content;
                return new PageRemainder<T0>(runner.Run);
            }

            internal sealed class ItemBuildState
            {
                public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem item;
                public bool[] isLastPlace;

                public ItemBuildState()
                {
                }

                internal LayoutItem CreateFixedBox(int width, int height)
                {
                    return new FlowContainer(item, width, height, GrapeCity.QuaveRen.Layout.Arrangement2.All, System.Linq.Enumerable.Empty<PositionedContent>());
                }

                /// <summary>
                /// Ignores the index and reads the shared flag, which RepeatInPlaces sets just
                /// before each invocation of the content.
                /// </summary>
                internal bool IsLastPlaceAt(int index)
                {
                    return isLastPlace[0];
                }
            }

            internal sealed class LayoutRunner<T0>
            {
                public PageRemainder<T0> layout;

                public LayoutRunner()
                {
                }

                internal LayoutResult2<T0> RunLayout(int space)
                {
                    LayoutResult2<T0> result = layout.Invoke(space);
                    // Each page-break result is expected to carry a tail, which is invoked again
                    // with the same space.
                    while (result.IsPageBreak)
                    {
                        result = result.Tail.Invoke(space);
                    }
                    if (!result.IsFailed)
                    {
                        return ResultFactory.Complete<T0>(result.Size, result.Body);
                    }
                    return result;
                }
            }

            internal sealed class PlaceholderLayoutRunner<T0, T1>
            {
                public PageRemainder<T0> tail;
                public PageRemainder<T0> empty;
                public bool[] isLastPlace;
                public LazyList<T1> current;
                public LazyList<T1> places;

                public PlaceholderLayoutRunner()
                {
                }

                /// <summary>
                /// Trace with places R, P1, P2. At R and at P1 the flag is false: the piece laid
                /// out is returned as complete and the remainder stays in tail for the next place.
                /// At P2 the flag is true: the remainder is returned as a split so it moves to the
                /// next page, and current wraps back to R. Once the content completes, every later
                /// place gets the empty layout.
                /// </summary>
                internal LayoutResult2<T0> Run(int space)
                {
                    if (tail == null)
                    {
                        return empty.Invoke(space);
                    }
                    // Written before the content runs, so the content's layout context sees
                    // whether this is the last place.
                    isLastPlace[0] = current.Tail == null;
                    LayoutResult2<T0> result = tail.Invoke(space);
                    if (result.IsCompleted)
                    {
                        tail = null;
                        return result;
                    }
                    // Advances to the next place, wrapping to the first one after the last.
                    current = current.Tail ?? places;
                    // A failed attempt may have no tail; the same remainder is then retried in the
                    // next place.
                    if (result.Tail != null)
                    {
                        tail = result.Tail;
                    }
                    // A failure becomes an empty piece, so the place still yields a usable result.
                    if (result.IsFailed)
                    {
                        result = empty.Invoke(space);
                    }
                    // Places other than the last report complete so the page does not treat them
                    // as still in progress; only the last place carries the remainder onward.
                    if (!isLastPlace[0])
                    {
                        return ResultFactory.Complete<T0>(result.Size, result.Body);
                    }
                    return ResultFactory.Split<T0>(result.Size, result.Body, tail);
                }
            }
        }

        /// <summary>
        /// An item layout or body placed on the page. ToLayoutEntry fills Position and Size from
        /// the bounds' top and height, and Position2 and Size2 from the left and width.
        /// ResultBuilder compares Position with the available space and passes Size to the body.
        /// PlaceHolder holds the overflow name, which ResultBuilder clears on carried entries whose
        /// content did not continue.
        /// </summary>
        private struct LayoutEntry<T0>
        {
            public readonly int Id;
            public readonly T0 Body;
            public readonly int Position;
            public readonly int Size;
            public readonly int Position2;
            public readonly int Size2;
            public readonly string PlaceHolder;
            public readonly bool IsRepeatable;

            public LayoutEntry(T0 body, int position, int size, int position2, int size2, string placeholder, int id, bool isRepeatable)
            {
                Id = id;
                Body = body;
                Position = position;
                Size = size;
                Position2 = position2;
                Size2 = size2;
                PlaceHolder = placeholder;
                IsRepeatable = isRepeatable;
            }
        }

        /// <summary>
        /// Identifies which fixed page, content group and page a piece of content comes from;
        /// ToString gives "@" followed by the owner's name.
        /// </summary>
        public sealed class ContentRange : GrapeCity.QuaveRen.Extensibility.Layout.IFixedPageLayoutRange, GrapeCity.QuaveRen.Extensibility.Layout.IContentRange
        {
            public ContentRange(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem item, int groupIndex, int pageIndex)
            {
                Owner = item;
                GroupIndex = groupIndex;
                PageIndex = pageIndex;
            }

            public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem Owner
            {
                get;
                private set;
            }

            public int GroupIndex
            {
                get;
                private set;
            }

            public int PageIndex
            {
                get;
                private set;
            }

            public override string ToString()
            {
                return "@" + Owner.Name;
            }
        }

        /// <summary>
        /// Builds the fixed page layout on first use and keeps it in memo unless the context is
        /// collated, in which case every invocation builds it again from the start.
        /// </summary>
        private sealed class FixedPageLayoutClosure
        {
            public PageRemainder<PageRemainder<LayoutItem>> memo;
            public RenderContext3 context;
            public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPage fixedPage;

            public FixedPageLayoutClosure()
            {
            }

            internal LayoutResult2<PageRemainder<LayoutItem>> GetCachedLayout(int space)
            {
                PageRemainder<PageRemainder<LayoutItem>> layout = memo ?? FixedPageLayouts.BuildFixedPageLayout(context, fixedPage);
                if (memo == null && !context.IsCollated)
                {
                    memo = layout;
                }
                // Each inner result is mapped through ConvertBody, which uses
                // LayoutCombinators.Convert with GetBody to take the body of every inner layout
                // result.
                return LayoutCombinators.Convert<PageRemainder<LayoutItem>, PageRemainder<LayoutItem>>(layout.Invoke(space), DelegateCache.LayoutConverter ?? (DelegateCache.LayoutConverter = new System.Func<PageRemainder<LayoutItem>, PageRemainder<LayoutItem>>(DelegateCache.Instance.ConvertBody)));
            }
        }

        /// <summary>
        /// Lazily created static delegates over one shared instance, so each LINQ call site in this
        /// class reuses a single delegate instead of allocating one per call.
        /// </summary>
        [System.Serializable]
        private sealed class DelegateCache
        {
            public static System.Func<LayoutResult2<LayoutItem>, LayoutItem> BodySelector;

            public static System.Func<PageRemainder<LayoutItem>, PageRemainder<LayoutItem>> LayoutConverter;

            public static System.Func<PageItem2, LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>> ItemToEntry;

            public static System.Func<LayoutEntry<PageRemainder<LayoutItem>>, LayoutEntry<PageRemainder<LayoutItem>>> EntryIdentity;

            public static System.Func<LayoutPage, bool> IsOverflowingPage;

            public static System.Func<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, bool> HasPlaceHolderName;

            public static System.Func<PlaceTuple<PageItem2, PageItem2, LazyList<PageItem2>, PageRemainder<PageRemainder<LayoutItem>>>, bool> HasNoPlaceHolder;

            public static System.Func<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, int> EntryId;

            public static System.Func<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageRemainder<PageRemainder<LayoutItem>>> EntryLayout;

            public static System.Func<PageItem2, bool> IsContentItem;

            public static System.Func<ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>>, bool> HasLayoutValue;

            public static System.Func<ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>>, System.Collections.Generic.IEnumerable<PageItem2>> CreateItemsFromPair;

            public static System.Func<ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>>, PageItem2, PageItem2> SelectNewItem;

            public static System.Func<LayoutEntry<LayoutItem>, bool> HasBody;

            public static System.Func<LayoutEntry<LayoutItem>, PositionedContent> ToPositionedItem;

            public static System.Func<LayoutEntry<LayoutItem>, bool> HasBodyItem;

            public static System.Func<LayoutEntry<LayoutItem>, int> EntryKey;

            public static System.Func<NodePositionPair<HierarchyNode, PositionedContent>, bool> HasNodeContent;

            public static System.Func<NodePositionPair<HierarchyNode, PositionedContent>, PositionedContent> SelectNodePosition;

            public static System.Func<KidPositionPair<HierarchyNode, PositionedContent>, bool> HasKidContent;

            public static System.Func<KidPositionPair<HierarchyNode, PositionedContent>, PositionedContent> SelectKidPosition;

            public static readonly DelegateCache Instance = new DelegateCache();

            public DelegateCache()
            {
            }

            internal PageRemainder<LayoutItem> ConvertBody(PageRemainder<LayoutItem> func)
            {
                return LayoutCombinators.Convert<LayoutItem, LayoutItem>(func, BodySelector ?? (BodySelector = new System.Func<LayoutResult2<LayoutItem>, LayoutItem>(Instance.GetBody)));
            }

            internal LayoutItem GetBody(LayoutResult2<LayoutItem> result)
            {
                return result.Body;
            }

            /// <summary>
            /// Vertical values go first: the bounds' top and height become Position and Size, and
            /// left and width become Position2 and Size2.
            /// </summary>
            internal LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>> ToLayoutEntry(PageItem2 it)
            {
                return FixedPageLayouts.CreateEntry<PageRemainder<PageRemainder<LayoutItem>>>(it.Layout, it.Bounds.Top, it.Bounds.Height, it.Bounds.Left, it.Bounds.Width, it.OverflowName, it.Id, it.IsRepeatable);
            }

            /// <summary>
            /// Exchanges the vertical and horizontal position and size pairs and keeps every other
            /// field.
            /// </summary>
            internal LayoutEntry<PageRemainder<LayoutItem>> SwapPositions(LayoutEntry<PageRemainder<LayoutItem>> it)
            {
                return FixedPageLayouts.CreateEntry<PageRemainder<LayoutItem>>(it.Body, it.Position2, it.Size2, it.Position, it.Size, it.PlaceHolder, it.Id, it.IsRepeatable);
            }

            internal bool IsOverflowing(LayoutPage p)
            {
                return p.IsOverflow;
            }

            internal bool HasPlaceHolder(LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>> t)
            {
                return !string.IsNullOrEmpty(t.PlaceHolder);
            }

            internal bool LacksPlaceHolder(PlaceTuple<PageItem2, PageItem2, LazyList<PageItem2>, PageRemainder<PageRemainder<LayoutItem>>> p)
            {
                return p.PlaceHolder == null;
            }

            internal int GetEntryId(LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>> x)
            {
                return x.Id;
            }

            internal PageRemainder<PageRemainder<LayoutItem>> GetEntryLayout(LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>> x)
            {
                return x.Body;
            }

            internal bool IsNotPlaceHolder(PageItem2 item)
            {
                return !item.IsPlaceHolder;
            }

            internal bool HasItemLayout(ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>> pair)
            {
                return pair.layout != null;
            }

            internal System.Collections.Generic.IEnumerable<PageItem2> CreatePageItemsFromPair(ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>> pair)
            {
                return LayoutPage.CreatePageItems(pair.item, pair.layout, pair.item.PlaceHolders, pair.item.IsLastPlace);
            }

            internal PageItem2 PickItem(ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>> pair, PageItem2 newItem)
            {
                return newItem;
            }

            /// <summary>
            /// Keeps every entry except an EmptyBox with no item, so filler from EmptyLayout does
            /// not become page content.
            /// </summary>
            internal bool IsRenderableBody(LayoutEntry<LayoutItem> item)
            {
                return !(item.Body is EmptyBox) || item.Body.Item != null;
            }

            internal PositionedContent ToPositionedEntry(LayoutEntry<LayoutItem> item)
            {
                return new PositionedContent(item.Position, item.Position2, item.Body);
            }

            /// <summary>
            /// Same test as IsRenderableBody, used when building the id map for hierarchical pages.
            /// </summary>
            internal bool IsRenderableEntry(LayoutEntry<LayoutItem> item)
            {
                return !(item.Body is EmptyBox) || item.Body.Item != null;
            }

            internal int GetEntryKey(LayoutEntry<LayoutItem> it)
            {
                return it.Id;
            }

            internal bool HasNodeContentPair(NodePositionPair<HierarchyNode, PositionedContent> pair)
            {
                return pair.it.Content != null;
            }

            internal PositionedContent GetNodePosition(NodePositionPair<HierarchyNode, PositionedContent> pair)
            {
                return pair.it;
            }

            internal bool HasKidContentPair(KidPositionPair<HierarchyNode, PositionedContent> pair)
            {
                return pair.it.Content != null;
            }

            internal PositionedContent GetKidPosition(KidPositionPair<HierarchyNode, PositionedContent> pair)
            {
                return pair.it;
            }
        }

        /// <summary>
        /// Shares the context, the fixed page and its precomputed size with every content group's
        /// BuildContentLayout call.
        /// </summary>
        private sealed class FixedPageState
        {
            public RenderContext3 context;
            public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPage fixedPage;
            public GrapeCity.QuaveRen.Layout.Size<int> size;

            public FixedPageState()
            {
            }

            internal PageRemainder<PageRemainder<LayoutItem>> BuildContentLayout(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPageContent content, int index)
            {
                return FixedPageLayouts.BuildContentGroupLayout(context, fixedPage, index, LazyListExtensions.ToLazyList<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IPage>(content.Pages), size);
            }
        }

        /// <summary>
        /// Creates one LayoutPage per IPage of a group; the cast requires each page to be a report
        /// item container.
        /// </summary>
        private sealed class PageContentFactory
        {
            public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedPage fixedPage;
            public int groupIndex;
            public RenderContext3 context;
            public GrapeCity.QuaveRen.Layout.Size<int> size;

            public PageContentFactory()
            {
            }

            internal LayoutPage CreatePage(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IPage page, int index)
            {
                ContentRange range = new ContentRange(fixedPage, groupIndex, index);
                return new LayoutPage(context, (GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItemContainer)page, size, range);
            }
        }

        private sealed partial class PageSequence
        {
            /// <summary>
            /// The page being laid out; ComposePages treats pages.Tail as the pages that follow it.
            /// </summary>
            public LayoutPage page;
            public LazyList<LayoutPage> pages;

            public PageSequence()
            {
            }

            /// <summary>
            /// Decides where remaining content goes. If the following page has placeholders but no
            /// regions, MergeOverflowPage tries to place the tail there, and the merged page
            /// replaces it. Otherwise the current page is repeated through ApplyTail with only its
            /// items still in progress, ahead of the following pages.
            /// </summary>
            internal PageRemainder<PageRemainder<LayoutItem>> ComposePages(System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>> items)
            {
                // Materialized once because both MergeOverflowPage and ApplyTail enumerate the
                // entries.
                LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>[] entries = System.Linq.Enumerable.ToArray<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>>(items);
                if (pages.Tail != null)
                {
                    LayoutPage next = pages.Tail.Head;
                    if (!next.HasRegions && next.PlaceHolders.Count > 0)
                    {
                        LayoutPage merged = FixedPageLayouts.MergeOverflowPage(page, next, entries);
                        if (merged != null)
                        {
                            return FixedPageLayouts.LayoutPages(LazyListExtensions.Cons<LayoutPage>(merged, pages.Tail.Tail));
                        }
                    }
                }
                return FixedPageLayouts.LayoutPages(LazyListExtensions.Cons<LayoutPage>(FixedPageLayouts.ApplyTail(page, entries), pages.Tail));
            }

            internal PageRemainder<PageRemainder<LayoutItem>> BuildOverflowLayout()
            {
                // Skips leading overflow pages after the current one; returns null when no other
                // page remains.
                LazyList<LayoutPage> rest = LazyListExtensions.SkipWhile<LayoutPage>(pages.Tail, DelegateCache.IsOverflowingPage ?? (DelegateCache.IsOverflowingPage = new System.Func<LayoutPage, bool>(DelegateCache.Instance.IsOverflowing)));
                if (rest == null)
                {
                    return null;
                }
                return FixedPageLayouts.LayoutPages(rest);
            }
        }

        /// <summary>
        /// Builds the body of the sequence's current page from finished entries, using the width
        /// passed in and the stored height.
        /// </summary>
        private sealed class PageBodyBuilder
        {
            public int height;
            public PageSequence Sequence;

            public PageBodyBuilder()
            {
            }

            internal LayoutItem BuildBody(int width, System.Collections.Generic.IEnumerable<LayoutEntry<LayoutItem>> items2)
            {
                return FixedPageLayouts.BuildPageBody(Sequence.page, width, height, items2);
            }
        }

        /// <summary>
        /// State for MergeOverflowPage: the current page, whose items the tail entries name by id,
        /// and the next page's copied placeholder map, which GetPlaces consumes.
        /// </summary>
        private sealed class PlaceholderResolver
        {
            public System.Collections.Generic.Dictionary<string, PageItem2> placeholders;
            public LayoutPage current;

            public PlaceholderResolver()
            {
            }

            internal ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2> PairWithPlaceHolder(LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>> item)
            {
                return new ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2>(item, FixedPageLayouts.GetByName<PageItem2>(placeholders, item.PlaceHolder));
            }

            internal PlaceResult<ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2>, LazyList<PageItem2>> ResolvePlaces(ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2> pair)
            {
                return new PlaceResult<ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2>, LazyList<PageItem2>>(pair, pair.ph != null ? LayoutPage.GetPlaces(pair.ph, placeholders) : null);
            }

            internal PlaceTuple<PageItem2, PageItem2, LazyList<PageItem2>, PageRemainder<PageRemainder<LayoutItem>>> CreateContinuation(PlaceResult<ItemPlaceHolderPair<LayoutEntry<PageRemainder<PageRemainder<LayoutItem>>>, PageItem2>, LazyList<PageItem2>> result)
            {
                // Combines the current page's item with the tail entry's id, the matched
                // placeholder, that placeholder's further places and the entry's remaining layout.
                return new PlaceTuple<PageItem2, PageItem2, LazyList<PageItem2>, PageRemainder<PageRemainder<LayoutItem>>>(current.GetItem(result.First().item.Id), result.First().ph, result.places, result.First().item.Body);
            }
        }

        /// <summary>
        /// Maps tail entry ids to their carried layouts for ApplyTail.
        /// </summary>
        private sealed class LastPlaceMap
        {
            public System.Collections.Generic.Dictionary<int, PageRemainder<PageRemainder<LayoutItem>>> map;

            public LastPlaceMap()
            {
            }

            internal ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>> CreateItemPair(PageItem2 item)
            {
                return new ItemLayoutPair<PageItem2, PageRemainder<PageRemainder<LayoutItem>>>(item, FixedPageLayouts.GetValueOrDefault<int, PageRemainder<PageRemainder<LayoutItem>>>(map, item.LastPlaceId));
            }
        }

        /// <summary>
        /// Carries the id map while BuildPageBody turns each top-level node into content.
        /// </summary>
        private sealed class HierarchyMapper
        {
            public System.Collections.Generic.Dictionary<int, LayoutEntry<LayoutItem>> map;

            public HierarchyMapper()
            {
            }

            internal NodePositionPair<HierarchyNode, PositionedContent> PairWithHierarchy(HierarchyNode root)
            {
                return new NodePositionPair<HierarchyNode, PositionedContent>(root, FixedPageLayouts.BuildNode(root, map));
            }
        }

        /// <summary>
        /// Carries the id map through BuildNode's recursion into kids.
        /// </summary>
        private sealed class ItemMapper
        {
            public System.Collections.Generic.IDictionary<int, LayoutEntry<LayoutItem>> items;

            public ItemMapper()
            {
            }

            internal KidPositionPair<HierarchyNode, PositionedContent> PairWithKids(HierarchyNode kid)
            {
                return new KidPositionPair<HierarchyNode, PositionedContent>(kid, FixedPageLayouts.BuildNode(kid, items));
            }
        }

        /// <summary>
        /// Lays out every entry of one page in the available space, collecting the finished bodies
        /// and the remainders to carry forward.
        /// </summary>
        private sealed class ResultBuilder<T0, T1>
        {
            public System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<T0>>> items;

            public int canvasSize;

            public System.Func<int, System.Collections.Generic.IEnumerable<LayoutEntry<T0>>, T1> makeResult;

            public System.Func<PageRemainder<T1>> makeContinuation;

            public System.Func<System.Collections.Generic.IEnumerable<LayoutEntry<PageRemainder<T0>>>, PageRemainder<T1>> makeTail;

            /// <summary>
            /// Example with space 500 and canvasSize 800: an entry at Position 600 fails and is
            /// dropped, and an entry at Position 100 is invoked with its own Size. The page reports
            /// size min(500, 800) = 500.
            /// </summary>
            internal LayoutResult2<T1> Invoke(int space)
            {
                TailPlaceHolderTracker<T0, T1> tracker = new TailPlaceHolderTracker<T0, T1>();
                // No room at all fails the whole page.
                if (space <= 0)
                {
                    return ResultFactory.Fail<T1>();
                }
                System.Collections.Generic.List<LayoutEntry<T0>> done = new System.Collections.Generic.List<LayoutEntry<T0>>();
                System.Collections.Generic.List<LayoutEntry<PageRemainder<T0>>> rest = new System.Collections.Generic.List<LayoutEntry<PageRemainder<T0>>>();
                bool hasTail = false;
                tracker.tailPlaceHolders = new System.Collections.Generic.HashSet<string>();
                foreach (LayoutEntry<PageRemainder<T0>> entry in System.Linq.Enumerable.Where(items, NonEmptyEntryFilter<T0, T1>.NonEmptyPredicate ?? (NonEmptyEntryFilter<T0, T1>.NonEmptyPredicate = new System.Func<LayoutEntry<PageRemainder<T0>>, bool>(NonEmptyEntryFilter<T0, T1>.Instance.HasNonZeroBody))))
                {
                    // Entries that start at or beyond the available space fail without being
                    // invoked; failed entries are neither drawn nor carried forward.
                    LayoutResult2<T0> result = space - entry.Position <= 0 ? ResultFactory.Fail<T0>() : entry.Body.Invoke(entry.Size);
                    if (result.IsFailed)
                    {
                        continue;
                    }
                    // A page-break result adds no body here but can still pass its tail on.
                    if (!result.IsPageBreak)
                    {
                        done.Add(FixedPageLayouts.WithBody<PageRemainder<T0>, T0>(entry, result.Body));
                    }
                    // Content in progress is carried as its tail. A repeatable entry that
                    // completed is carried again with its full layout, so it appears on the next
                    // page too; completed entries that are not repeatable are not carried.
                    if ((result.Tail ?? (entry.IsRepeatable ? entry.Body : null)) != null)
                    {
                        rest.Add(FixedPageLayouts.WithBody<PageRemainder<T0>, PageRemainder<T0>>(entry, result.Tail ?? entry.Body));
                    }
                    // Only entries that did not complete mark the page as having a tail, so
                    // repeatable items alone never force another page.
                    if (result.IsCompleted)
                    {
                        continue;
                    }
                    hasTail = true;
                    if (string.IsNullOrEmpty(entry.PlaceHolder))
                    {
                        continue;
                    }
                    // Records the overflow names of entries that really continue; only these names
                    // survive in the carried entries.
                    tracker.tailPlaceHolders.Add(entry.PlaceHolder);
                }
                int size = System.Math.Min(space, canvasSize);
                T1 body = makeResult.Invoke(size, done);
                // Everything completed: the result is complete unless makeContinuation supplies a
                // further layout, which is attached as a split.
                if (!hasTail)
                {
                    if (makeContinuation == null)
                    {
                        return ResultFactory.Complete<T1>(size, body);
                    }
                    PageRemainder<T1> continuation = makeContinuation.Invoke();
                    if (continuation == null)
                    {
                        return ResultFactory.Complete<T1>(size, body);
                    }
                    return ResultFactory.Split<T1>(size, body, continuation);
                }
                // Rebuilds the carried entries and keeps an entry's placeholder name only if an
                // entry still in progress had that name; repeated, completed entries lose theirs
                // and are ignored by MergeOverflowPage.
                LayoutEntry<PageRemainder<T0>>[] tail = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Select(rest, new System.Func<LayoutEntry<PageRemainder<T0>>, PlaceHolderNamePair<LayoutEntry<PageRemainder<T0>>, string>>(tracker.PairWithTailName)), NonEmptyEntryFilter<T0, T1>.EntryFromPair ?? (NonEmptyEntryFilter<T0, T1>.EntryFromPair = new System.Func<PlaceHolderNamePair<LayoutEntry<PageRemainder<T0>>, string>, LayoutEntry<PageRemainder<T0>>>(NonEmptyEntryFilter<T0, T1>.Instance.CreateNamedEntry))));
                // A null from makeTail means the default: another ResultBuilder over the tail on
                // the same canvas, keeping the continuation but dropping makeTail, so later pages
                // of this chain always use the default.
                PageRemainder<T1> next = makeTail != null ? makeTail.Invoke(tail) : null;
                if (next == null)
                {
                    next = FixedPageLayouts.CreateResultLayout<T0, T1>(canvasSize, tail, makeResult, null, makeContinuation);
                }
                return ResultFactory.Split<T1>(size, body, next);
            }
        }

        /// <summary>
        /// Names of placeholders whose entries were still in progress during one Invoke;
        /// PairWithTailName clears the name of every other carried entry.
        /// </summary>
        private sealed class TailPlaceHolderTracker<T0, T1>
        {
            public System.Collections.Generic.HashSet<string> tailPlaceHolders;

            public TailPlaceHolderTracker()
            {
            }

            internal PlaceHolderNamePair<LayoutEntry<PageRemainder<T0>>, string> PairWithTailName(LayoutEntry<PageRemainder<T0>> it)
            {
                return new PlaceHolderNamePair<LayoutEntry<PageRemainder<T0>>, string>(it, tailPlaceHolders.Contains(it.PlaceHolder) ? it.PlaceHolder : null);
            }
        }

        /// <summary>
        /// Cached delegates for ResultBuilder; static fields of a generic class are separate for
        /// each pair of type arguments.
        /// </summary>
        [System.Serializable]
        private sealed class NonEmptyEntryFilter<T, TResult>
        {
            public static System.Func<LayoutEntry<PageRemainder<T>>, bool> NonEmptyPredicate;

            public static System.Func<PlaceHolderNamePair<LayoutEntry<PageRemainder<T>>, string>, LayoutEntry<PageRemainder<T>>> EntryFromPair;

            public static readonly NonEmptyEntryFilter<T, TResult> Instance = new NonEmptyEntryFilter<T, TResult>();

            public NonEmptyEntryFilter()
            {
            }

            /// <summary>
            /// Skips entries whose layout is LayoutCombinators' zero layout, such as placeholders
            /// built with ZeroLayout.
            /// </summary>
            internal bool HasNonZeroBody(LayoutEntry<PageRemainder<T>> it)
            {
                return !LayoutCombinators.IsZero<T>(it.Body);
            }

            /// <summary>
            /// Copies the entry with the filtered placeholder name, which is null for entries that
            /// do not continue an overflow.
            /// </summary>
            internal LayoutEntry<PageRemainder<T>> CreateNamedEntry(PlaceHolderNamePair<LayoutEntry<PageRemainder<T>>, string> pair)
            {
                return FixedPageLayouts.CreateEntry<PageRemainder<T>>(pair.it.Body, pair.it.Position, pair.it.Size, pair.it.Position2, pair.it.Size2, pair.placeholder, pair.it.Id, pair.it.IsRepeatable);
            }
        }
    }
}
