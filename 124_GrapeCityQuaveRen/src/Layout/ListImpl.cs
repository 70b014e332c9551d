/*
 * Lays out list-type report items as lazy, space-driven layout functions. Each visible entry is
 * measured and laid out, and optionally prefetched in parallel. The entries are then stacked
 * vertically or, for grids with more than one row or column, arranged into a grid. The grid path
 * first cuts the items into rows that fit the available height, padding short rows with empty
 * cells and carrying split cells into the next row. It then cuts those rows into column bands that
 * fit the width. Each cut returns a completed result or a split whose continuation applies the
 * same function to the leftovers.
 */
using GrapeCity.QuaveRen.Core.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class ListImpl
    {
        /// <summary>
        /// Number of items Prefetch lays out in one parallel batch.
        /// </summary>
        const int parallelismDegree = 3;
        /// <summary>
        /// Counts calls to a prefetched layout that reused its cached estimate result.
        /// </summary>
        static int _hitcount = 0;
        /// <summary>
        /// Counts every call to a prefetched layout, reused or not.
        /// </summary>
        static int _allCount = 0;

        /// <summary>
        /// Lays out a TOC list through ListLayout and rewraps each fragment. When IsFpl is set, the
        /// list gets at least its declared height; otherwise it gets at least the height it takes
        /// when laid out in that height. An empty list reports the smaller of the offered space and
        /// its own width.
        /// </summary>
        public static LFunc<LFunc<IFragment>> TocListLayout(this LayoutScope context, ITocList list)
        {
            var height = (int)list.Height.ToTwips();
            var listWidth = (int)list.Width.ToTwips();
            var isEmpty = !list.Contents.Any();
            var c = context.ListLayout(list, list.Size());
            // c.Invoke(height) runs the layout once up front only to read its size for the
            // minimum.
            return c.TakeAtLeast(context.IsFpl ? height : c.Invoke(height).Size, (sz, l2) =>
                vspace =>
                    l2.Invoke(vspace).Convert(f2 => new StackFragment(f2.Direction, f2.Item, isEmpty ? Math.Min(vspace, listWidth) : f2.Width, sz ?? f2.Height, f2.Content))
            );
        }

        /// <summary>
        /// Builds the layout for a list or list grid. itemSize is the size each entry is measured
        /// with. The first visible entry supplies the page-break settings and, for grids, the cell
        /// width and height.
        /// </summary>
        public static LFunc<LFunc<StackFragment>> ListLayout(this LayoutScope context, IList list, Size<int> itemSize)
        {
            // A list without rows still occupies its declared area as one divisible empty
            // fragment.
            if (list.NoRows)
            {
                var height = list.Height.ToLayoutUnits();
                return LazyList.Cons(
                    L2.Divisible<IFragment>(list.Width.ToLayoutUnits(), height, (w, h) => EmptyFragment.Instance)
                ).VerticalStack(list);
            }
            var content = VisibilityFilterImpl.VisibilityFilter(list.Contents, isDesignMode: false).ToLazyList();
            var item = content?.FirstOrDefault();

            var pageBreak = item?.PageBreak ?? PageBreakLocation.None;
            var endSection = item?.EndSection ?? EndSection.PageBreak;
            var list2 = content?
                .Select(item => LayoutListItem(context, item, itemSize.Width, itemSize.Height))
                .ToLazyList()
                .ApplyPageBreak(pageBreak, endSection);
            // Lists whose name contains _para_ have their entries laid out ahead of time in
            // parallel batches.
            if (list.Name.Contains("_para_"))
            {
                list2 = Prefetch(list2).ToLazyList();
            }
            var stack = list2.VerticalStack(list);
            // A grid with only one row or column keeps the plain vertical stack built above.
            if (list is IListGrid listGrid && listGrid.RowsOrColumnsCount > 1)
            {
                var options = new Options
                {
                    Count = listGrid.RowsOrColumnsCount,
                    Direction = listGrid.GrowDirection == PageReportModel.GrowDirection.Right || listGrid.GrowDirection == PageReportModel.GrowDirection.Left
                        ? Direction.Horizontal : Direction.Vertical,
                    Width = item!.Width.ToLayoutUnits(),
                    Height = item.Height.ToLayoutUnits(),
                    Reverse = listGrid.GrowDirection == PageReportModel.GrowDirection.Left || listGrid.GrowDirection == PageReportModel.GrowDirection.Up,
                    Item = list
                };
                stack = GridLayout(list2, options);
            }
            return stack.SuppressPageBreaks(list.PageBreakAtStart);
        }

        /// <summary>
        /// Settings shared by the grid routines. Count is the number of cells per row, or per run
        /// for horizontal growth. Width and Height are the nominal cell size. Item is the owner
        /// recorded on every produced StackFragment.
        /// </summary>
        private class Options
        {
            public int Count { get; set; }

            public Direction Direction { get; set; }

            public bool Reverse { get; set; }

            public int Width { get; set; }

            public int Height { get; set; }

            public object? Item { get; set; }

            public Options() { }

            public Options(int count, Direction direction, bool reverse, int width, int height, object? item)
            {
                Count = count;
                Direction = direction;
                Reverse = reverse;
                Width = width;
                Height = height;
                Item = item;
            }

            /// <summary>
            /// GridHorizontal clones before overriding Count, Direction and Reverse, so the
            /// caller's options stay unchanged.
            /// </summary>
            public Options Clone() => new Options(Count, Direction, Reverse, Width, Height, Item);
        }

        /// <summary>
        /// Entry point for callers outside this class; it rejects a null item list and packs the
        /// arguments into Options.
        /// </summary>
        internal static LFunc<LFunc<StackFragment>> GridLayout(
            this LazyList<LFunc<LFunc<IFragment>>> content, int count, int width, int height,
            bool reverse, Direction direction, object? item)
        {
            if (content is null)
                throw new ArgumentNullException(nameof(content));
            return GridLayout(content,
                new Options()
                {
                    Count = count,
                    Width = width,
                    Height = height,
                    Direction = direction,
                    Reverse = reverse,
                    Item = item
                });
        }

        private static LFunc<LFunc<StackFragment>> GridLayout(
            this LazyList<LFunc<LFunc<IFragment>>> items, Options options)
            => options.Direction == Direction.Vertical ? items.GridVertical(options) : items.GridHorizontal(options);

        /// <summary>
        /// For a given vertical space, fills as many rows as fit and lays out the remaining items
        /// as a continuation. Returns the total row height, which is the sum of each row's tallest
        /// cell, together with a width slicer over those rows.
        /// </summary>
        private static LFunc<LFunc<StackFragment>> GridVertical(
            this LazyList<LFunc<LFunc<IFragment>>> items, Options options)
            => space =>
            {
                var x = LResult.Fail<LFunc<StackFragment>>();
                // With no space nothing fits, so the result is a failure rather than an empty
                // page.
                if (space <= 0)
                    return x;
                var rows = new List<List<IResult<LFunc<IFragment>>>>();
                var items2 = SliceRows(rows, items, options, space);
                var tail = items2 is not null ? GridVertical(items2, options) : null;
                // When not even one row fits, a page break moves all items to the continuation;
                // with no items left at all, the result fails.
                if (rows.Count == 0)
                    return tail != null ? LResult.PageBreak(tail, EndSection.PageBreak) : x;
                var next = SliceRowsByWidth(rows, options);

                var height = rows.Sum(r => r.Max(i => i.Size));
                return LResult.SplitOrComplete(height, next, tail, EndSection.None);
            };

        /// <summary>
        /// Fills rows, an output list, until the next row's nominal height no longer fits in
        /// vspace. Returns the items still to be placed, or null when all were consumed. The
        /// nominal height is clamped to vspace, so a first row is always attempted.
        /// </summary>
        private static LazyList<LFunc<LFunc<IFragment>>>? SliceRows(List<List<IResult<LFunc<IFragment>>>> rows,
            LazyList<LFunc<LFunc<IFragment>>> items, Options options, int vspace)
        {
            int height = 0;
            var item = items;
            int itemHeight = options.Height > vspace ? vspace : options.Height;
            while (item is not null && vspace >= (height + itemHeight))
            {
                var currentRow = new List<IResult<LFunc<IFragment>>>();
                var maxHeight = itemHeight;
                var newLastElements = new List<LFunc<LFunc<IFragment>>>();
                var vSpace = vspace - height;
                // Each cell is laid out in the space left below the rows already placed.
                while (item is not null && currentRow.Count < options.Count)
                {
                    var current = item.Head.Invoke(vSpace);
                    // A leading page break is skipped by laying out its continuation in the same
                    // space.
                    if (current.IsPageBreak)
                    {
                        current = current.Tail!.Invoke(vSpace);
                    }
                    maxHeight = Math.Max(maxHeight, current.Size);
                    currentRow.Add(current);
                    item = item.Tail;
                }

                // Pads the final short row with completed empty cells of the nominal width and the
                // first cell's height. For example, Count 3 with one item left gives that item
                // plus two empty cells.
                if (item is null && currentRow.Count < options.Count)
                {
                    var h = currentRow.FirstOrDefault()?.Size ?? itemHeight;
                    var empty = LResult.Complete<LFunc<EmptyFragment>>(h,
                            EmptyFragment.New(options.Width, h).Empty(),
                            EndSection.None);
                    var addition = Enumerable.Repeat(empty, options.Count - currentRow.Count);
                    currentRow.AddRange(addition);
                }

                // When any cell split, a continuation row is queued in the same column order:
                // split cells give their tail and completed cells a zero-height empty placeholder.
                // For example, cells [done, split B, done] queue [empty, B tail, empty], so B
                // stays in the middle column.
                if (currentRow.Any(slice => slice.IsSplit))
                {
                    foreach (var col in currentRow)
                    {
                        if (col.IsCompleted)
                        {
                            var completedEmpty = EmptyFragment.New(options.Width, 0).Empty().Empty();
                            newLastElements.Add(completedEmpty);
                        }

                        if (col.IsSplit)
                        {
                            newLastElements.Add(col.Tail!);
                        }
                    }
                }

                height += maxHeight;
                // Reversal happens after the continuation row is built, so that row is stored in
                // original order and reversed when it is itself placed.
                if (options.Reverse)
                    currentRow.Reverse();
                if (newLastElements.Count > 0)
                {
                    // The continuation row goes in front of the remaining items, so it becomes the
                    // next row.
                    item = LazyList.Concat(LazyList.ToLazyList(newLastElements), item);
                }
                rows.Add(currentRow);
            }
            return item;
        }

        /// <summary>
        /// Appends item to the inner list at index row. An index one past the end starts a new
        /// inner list, so rows must be filled in increasing order without gaps.
        /// </summary>
        private static void Add<T>(this List<List<T>> list, int row, T item)
        {
            if (row > list.Count - 1)
                list.Add(new List<T>());
            list[row].Add(item);
        }

        /// <summary>
        /// Cuts the grid rows into column bands that fit the horizontal space. Columns whose
        /// running width would exceed space are deferred whole, and a column holding a split cell
        /// also defers each row's remainder. The deferred cells form the grid for the Split
        /// continuation. Example: space 5000 and cell width 2000 keep columns 0 and 1 (4000) and
        /// defer column 2 (6000).
        /// </summary>
        private static LFunc<StackFragment> SliceRowsByWidth(List<List<IResult<LFunc<IFragment>>>> rows, Options options)
            => space =>
            {
                var tempFragments = new List<List<IResult<IFragment>>>();
                var newItems = new List<List<IResult<LFunc<IFragment>>>>();
                // The cell width is clamped to the space, so the first column is always placed.
                var colWidth = options.Width > space ? space : options.Width;
                var currentWidthSum = 0;
                // SliceRows pads every row to the same length, so the first row's count stands for
                // all rows.
                for (int column = 0; column < rows[0].Count; column++)
                {
                    var possibleWidth = currentWidthSum + colWidth;
                    var isSplittedCol = false;
                    for (int row = 0; row < rows.Count; row++)
                    {
                        var col = rows[row][column];
                        if (possibleWidth > space)
                        {
                            newItems.Add(row, col);
                            continue;
                        }

                        var body = col.Body(space);
                        if (body.IsPageBreak)
                        {
                            body = body.Tail!(space);
                        }
                        // An empty cell wider than the band is narrowed to the band width.
                        if (body.Body is EmptyFragment && body.Body.Width > space)
                            body = LResult.Complete(body.Body.Height, EmptyFragment.New(space, body.Body.Height), EndSection.None);

                        if (body.IsSplit)
                        {
                            isSplittedCol = true;
                        }
                        tempFragments.Add(row, body);
                        currentWidthSum = possibleWidth;
                    }
                    // In a split column, each row's cell just added carries on: a split cell with
                    // its tail and a completed one with a zero-width empty cell, keeping rows
                    // aligned in the continuation.
                    if (isSplittedCol)
                    {
                        for (int tempRowIndex = 0; tempRowIndex < tempFragments.Count; tempRowIndex++)
                        {
                            var col = tempFragments[tempRowIndex].LastOrDefault();
                            if (col != null)
                            {
                                if (col.IsSplit)
                                {
                                    newItems.Add(tempRowIndex, LResult.Complete(col.Body.Height, col.Tail!, EndSection.None));
                                }
                                if (col.IsCompleted)
                                {
                                    newItems.Add(tempRowIndex, LResult.Complete(col.Body.Height, EmptyFragment.New(0, col.Body.Height).Empty(), EndSection.None));
                                }
                            }
                        }
                    }
                }
                var fragment = MakeVerticalStack(tempFragments, options.Item);
                // The result's size is the band width, since width is the dimension this slicer
                // consumes.
                return newItems.Count == 0
                    ? LResult.Complete(fragment.Width, fragment, EndSection.None)
                    : LResult.Split(fragment.Width, fragment, SliceRowsByWidth(newItems, options), EndSection.None);
            };

        /// <summary>
        /// Groups the items into runs of Count, padding the last run with fixed-height empty cells
        /// and reversing each run when Reverse is set. The runs, flattened by SelectManyTransposed,
        /// go to GridVertical with a row length equal to the number of runs. For example, Count 2
        /// and items a, b, c give [a, b] and [c, empty].
        /// </summary>
        private static LFunc<LFunc<StackFragment>> GridHorizontal(this LazyList<LFunc<LFunc<IFragment>>> items, Options options)
            => vspace =>
            {
                var columns = new List<List<LFunc<LFunc<IFragment>>>>();
                var item = items;
                var h = options.Height > vspace ? vspace : options.Height;
                while (item is not null)
                {
                    var curr = new List<LFunc<LFunc<IFragment>>>();
                    while (item is not null && curr.Count < options.Count)
                    {
                        curr.Add(item.Head);
                        item = item.Tail;
                    }

                    if (curr.Count > 0 && curr.Count < options.Count)
                    {
                        var empty = L.Fixed(h, i => EmptyFragment.New(options.Width, i).Empty());
                        var addition = Enumerable.Repeat(empty, options.Count - curr.Count);
                        curr.AddRange(addition);
                    }

                    if (options.Reverse)
                    {
                        curr.Reverse();
                    }
                    columns.Add(curr);
                }

                var options1 = options.Clone();
                options1.Count = columns.Count;
                options1.Direction = Direction.Vertical;
                // Reverse is cleared because each run was already reversed above.
                options1.Reverse = false;
                return columns.SelectManyTransposed().ToLazyList().GridVertical(options1).Invoke(vspace);
            };

        /// <summary>
        /// Builds the final grid fragment. Its height is the sum of each row's tallest cell and its
        /// width is the widest row's total. Each row becomes a horizontal StackFragment.
        /// </summary>
        private static StackFragment MakeVerticalStack(IReadOnlyCollection<List<IResult<IFragment>>> list, object? item)
        {
            var height = list.Sum(r => r.Max(i => i.Body.Height));
            var width = list.Max(r => r.Sum(i => i.Body.Width));
            IEnumerable<IFragment> frags = list
                .Select(row => MakeFragment(row, item, row.Max(i => i.Body.Height), row.Sum(f => f.Body.Width), Direction.Horizontal))
                .Cast<IFragment>();
            return new StackFragment(Direction.Vertical, item, width, height, frags);
        }

        private static StackFragment MakeFragment(ICollection<IResult<IFragment>> columns, object? item, int height, int width, Direction direction)
        {
            // Cells without a body are left out of the row fragment.
            var results = columns.Select(col => col.Body).Where(x => x != null).ToArray();
            return new StackFragment(direction, item, width, height, results);
        }

        /// <summary>
        /// Lazily yields the items wrapped by Pre, running up to parallelismDegree of them at a
        /// time in parallel. A new batch starts only when enumeration reaches it.
        /// </summary>
        private static IEnumerable<LFunc<LFunc<IFragment>>> Prefetch(LazyList<LFunc<LFunc<IFragment>>>? items)
        {
            int estimateSize = 800 * 36;
            for (var list = items; list != null;)
            {
                var results = L.ParallelRun(list.Take(parallelismDegree).ToArray(), func => Pre(func, estimateSize));
                foreach (var result in results)
                {
                    list = list.Tail;
                    yield return result;
                }
            }
        }

        /// <summary>
        /// Runs the layout once at estimateSize right away. The returned function reuses that
        /// result when it completed in less than the requested space and otherwise lays out again.
        /// For example, a completed result of size 1200 is reused for 3000 but recomputed for 1000.
        /// </summary>
        private static LFunc<LFunc<IFragment>> Pre(LFunc<LFunc<IFragment>> l, int estimateSize)
        {
            var result = l(estimateSize);
            return size =>
            {
                _allCount++;
                if (result.Size < size && result.IsCompleted)
                {
                    _hitcount++;
                    return result;
                }
                return l(size);
            };
        }

        /// <summary>
        /// Registers the entry's bookmark, measures it with the given size and selects its layout.
        /// A new-section entry is wrapped in its own vertical stack. Outside galley mode,
        /// keep-together is applied, bounded by the section size or an empty size when none is set.
        /// </summary>
        private static LFunc<LFunc<IFragment>> LayoutListItem(LayoutScope context, IListContent content, int? width = null, int? height = null)
        {
            context.RegisterBookmark(content);
            var res = context.SelectLayout(content, content.MeasureItem(width, height, false));

            if (content.NewSection)
            {
                res = LazyList.ToLazyList(new[] { res }).VerticalStack(content);
            }
            if (content.KeepTogether && !context.GalleyMode)
            {
                res = res.KeepTogether(context.SectionSize ?? Size<int>.Empty);
            }
            return res;
        }
    }
}
