using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using FunctionalExtensions = GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions;
    /// <summary>
    /// The class keeps no fields: every method returns a new layout function or value, and the
    /// nested private classes hold the algorithms for canvas placement, column layout and text
    /// layout.
    /// </summary>
    internal static class CanvasLayoutExtensions
    {
        /// <summary>
        /// Adds the size rules to the canvas. When the content may not shrink, an invisible helper
        /// item covering the whole width by height rectangle is added, so placement also measures
        /// against the container's full extent. When it may not grow, the finished layout is
        /// clipped to width by height. Helper items take part in placement and in the used size,
        /// but they are filtered out before the FlowContainer is built.
        /// </summary>
        public static PageRemainder<PageRemainder<LayoutItem>> Canvas(
          this IEnumerable<ICanvasItem<PageRemainder<PageRemainder<LayoutItem>>>> canvasItems,
          bool galleyMode,
          object item,
          int width,
          int height,
          bool canShrink,
          bool canGrow,
          bool consumeWhiteSpace)
        {
            if (!canShrink)
            {
                // The helper's body is built from EmptyBox instances and the item is marked as a
                // helper. As a result, BuildGraph gives it no outgoing edges and the final
                // Where(!IsHelper) drops it. Example: width 200 and height 80 give the rectangle
                // (0, 0, 200, 80), so a canvas whose real items end at 50 is also measured against
                // the helper's extent of 80.
                ICanvasItem<PageRemainder<PageRemainder<LayoutItem>>> helperItem = Item(
                    new Rect<int>(0, 0, width, height),
                    Divisible<LayoutItem>(width, height, (w, h) => EmptyBox.Instance),
                    true);
                // Appended at the end, but BuildGraph sorts by Position, so the helper starting at
                // 0 comes first in graph order.
                canvasItems = FunctionalExtensions.Append(canvasItems, helperItem);
            }
            // The helper is already part of canvasItems at this point, so it is laid out with the
            // real items.
            PageRemainder<PageRemainder<LayoutItem>> layout = Canvas(canvasItems, galleyMode, item, width, height, consumeWhiteSpace);
            // Clipping runs after the canvas was laid out, so it limits whatever the items and the
            // helper produced together. Clip wraps a fragment in a FullyArrangedBox only when that
            // fragment was actually cut.
            if (!canGrow)
                layout = Clip(layout, item, width, height);
            return layout;
        }

        /// <summary>
        /// Places given layouts in canvas with given rectangles.
        /// </summary>
        /// <param name="canvasItems">Layouts with rectangles</param>
        /// <param name="galleyMode">Whether to cut or move off whole layouts</param>
        /// <param name="item">Report item for which these layouts are generated</param>
        /// <param name="width">Container width</param>
        /// <param name="height">Container height</param>
        /// <param name="consumeWhiteSpace">Whether to eat whitespace empty margins</param>
        /// <returns>Layout of container 'width x height' with given layouts.</returns>
        public static PageRemainder<PageRemainder<FlowContainer>> Canvas(
          this IEnumerable<ICanvasItem<PageRemainder<PageRemainder<LayoutItem>>>> canvasItems,
          bool galleyMode,
          object item,
          int width,
          int height,
          bool consumeWhiteSpace)
        {
            // The empty nested layout is the body of the two edge helpers. Each helper has size 0
            // and sits at offset height on the vertical axis or at offset width on the horizontal
            // axis. A helper pushes the used size out to the container edge, which keeps trailing
            // white space; consumeWhiteSpace leaves the helpers out.
            PageRemainder<PageRemainder<LayoutItem>> emptyLayout =
                LayoutCombinators.Empty<PageRemainder<LayoutItem>>(LayoutCombinators.Empty<LayoutItem>(EmptyBox.Instance));
            // Example: an item at 0..30 in a container of height 100 links to this helper with
            // distance 70. The helper therefore lands at 100, or at 120 if that item grew to 50
            // and the page had room for it.
            CanvasGraph.Item<PageRemainder<PageRemainder<LayoutItem>>> bottomHelperItem =
                CreateGraphItem(emptyLayout, height, 0, 0, 0, true);
            // emptyLayout.Invoke(0).Body takes the inner, horizontal empty layout out of the
            // nested one, because the horizontal canvas works on inner layouts.
            CanvasGraph.Item<PageRemainder<LayoutItem>> rightHelperItem =
                CreateGraphItem(emptyLayout.Invoke(0).Body, width, 0, 0, 0, true);
            // Layout runs in two passes. The outer canvas places items by Top and Height. For
            // every vertical slice, its result maker receives the slice height and the placed
            // items, whose bodies are the inner layouts and whose Position is the vertical offset
            // they were placed at. SwapAxes makes Left and Width the primary pair and keeps that
            // offset as Position2, so the inner canvas places items by x. The FlowContainer then
            // gets x from Position and y from Position2, sorted top to bottom.
            return CanvasGraph.Canvas<PageRemainder<LayoutItem>, PageRemainder<FlowContainer>>(
                CanvasGraph.BuildGraph(canvasItems.Select(ToGraphItem).AppendIf(bottomHelperItem, !consumeWhiteSpace)),
                galleyMode,
                (layoutHeight, bodies) => CanvasGraph.Canvas<LayoutItem, FlowContainer>(
                    CanvasGraph.BuildGraph(bodies.Select(SwapAxes).AppendIf(rightHelperItem, !consumeWhiteSpace)),
                    galleyMode,
                    (layoutWidth, items) => new FlowContainer(item, layoutWidth, layoutHeight, (Arrangement2)240,
                        items
                            .Where(it => !it.IsHelper)
                            .OrderBy(it => it.Position2)
                            .Select(it => new PositionedContent(it.Position, it.Position2, it.Body)))));
        }

        /// <summary>
        /// Appends item only when condition holds; otherwise the sequence is returned as it is.
        /// </summary>
        private static IEnumerable<T> AppendIf<T>(
          this IEnumerable<T> list,
          T item,
          bool condition)
        {
            if (!condition)
                return list;
            return FunctionalExtensions.Append(list, item);
        }

        /// <summary>
        /// Exchanges the primary and secondary axis while keeping the body and the helper flag, so
        /// the same CanvasGraph code can lay out horizontally what it first laid out vertically.
        /// </summary>
        private static CanvasGraph.Item<PageRemainder<LayoutItem>> SwapAxes(CanvasGraph.Item<PageRemainder<LayoutItem>> it)
        {
            return CreateGraphItem(it.Body, it.Position2, it.Size2, it.Position, it.Size, it.IsHelper);
        }

        /// <summary>
        /// The vertical axis is primary here: Top and Height become Position and Size, while Left
        /// and Width form the secondary pair, which is carried along unchanged.
        /// </summary>
        private static CanvasGraph.Item<PageRemainder<PageRemainder<LayoutItem>>> ToGraphItem(ICanvasItem<PageRemainder<PageRemainder<LayoutItem>>> it)
        {
            return CreateGraphItem(it.Body, it.Bounds.Top, it.Bounds.Height, it.Bounds.Left, it.Bounds.Width, it.IsHelper);
        }

        private static CanvasGraph.Item<T> CreateGraphItem<T>(T body, int position, int size,
          int position2, int size2, bool ishelper = false)
        {
            return new CanvasGraph.Item<T>(body, position, size, position2, size2, ishelper);
        }

        /// <summary>
        /// Pairs a rectangle with its layout for the Canvas methods. isHelper marks items that only
        /// reserve space and are removed from the final content.
        /// </summary>
        public static ICanvasItem<T> Item<T>(
          Rect<int> bounds,
          T body,
          bool isHelper = false)
        {
            return new CanvasItem<T>(bounds, body, isHelper);
        }

        /// <summary>
        /// Layout columns horizontally with wrapping by page width.
        /// </summary>
        /// <param name="columns">List of columns</param>
        /// <param name="options">Options of rendering in general</param>
        /// <param name="makeResult">Delegate to construct results</param>
        /// <typeparam name="TI">Type of fragments inside table cells</typeparam>
        /// <typeparam name="TR">Result type</typeparam>
        /// <returns>Result of layout columns process.</returns>
        public static PageRemainder<TR> LayoutColumns<TI, TR>(LazyList<Stripe<TI>> columns,
          GridCellsOptions<TI> options,
          Func<int, IList<StripeLayoutResult<TI>>, TR> makeResult)
        {
            // A ColumnsBeforeCount of zero or less keeps the header stripes where they are. Any
            // positive count means the header has to be placed behind that many stripes.
            if (options.ColumnsBeforeCount <= 0)
            {
                return LayoutColumnsWithoutColumnsBefore(columns, options, makeResult);
            }
            return LayoutColumnsWithColumnsBefore(columns, options, makeResult);
        }

        /// <summary>
        /// Layout columns horizontally with wrapping by page width
        /// </summary>
        /// <param name="columns">List of columns</param>
        /// <param name="options">Options of rendering in general</param>
        /// <param name="makeResult">Delegate to construct results.</param>
        /// <typeparam name="TI">Type of fragments inside table cells</typeparam>
        /// <typeparam name="TR">Result type</typeparam>
        /// <returns>Result of layout columns process.</returns>
        private static PageRemainder<TR> LayoutColumnsWithColumnsBefore<TI, TR>(LazyList<Stripe<TI>> columns,
          GridCellsOptions<TI> options,
          Func<int, IList<StripeLayoutResult<TI>>, TR> makeResult)
        {
            // Places the header stripes after the first ColumnsBeforeCount body stripes instead of
            // at the front, both in the fallback and on repeated-header pages.
            bool rtl = options.Rtl;
            int headerColumnCount = options.HeaderColumnCount;
            int columnsBeforeCount = options.ColumnsBeforeCount;
            // num is the number of stripes that are neither header nor columns-before. Example: 6
            // stripes with 1 header and 2 before give num 3.
            int num = LazyListExtensions.Count(columns) - headerColumnCount - columnsBeforeCount;
            // The fallback has the header already in its final place and no repetition. Left to
            // right, ReorderColumns(columns, header, 0, num) turns [H, b1, b2, c3, c4, c5] into
            // [b1, b2, H, c3, c4, c5]. Right to left, the header is expected at the end, and
            // ReorderColumns(columns, before, num, 0) turns [c0, c1, c2, b3, b4, H] into [c0, c1,
            // c2, H, b3, b4].
            PageRemainder<TR> fallback = GridCells(
              rtl ? ReorderColumns(columns, columnsBeforeCount, num, 0)
              : ReorderColumns(columns, headerColumnCount, 0, num), options, makeResult);
            // Without header repetition, the reordered fallback is the whole answer. It is also
            // what LayoutWithRepeatedHeader falls back to when a full page cannot hold more than
            // the header.
            if (!options.RepeatHeader)
                return fallback;
            // LayoutWithRepeatedHeader needs the header stripes at the front. Right to left they
            // are taken from the end, so [c0, c1, c2, c3, c4, H] becomes [H, c0, c1, c2, c3, c4].
            LazyList<Stripe<TI>> columns1 = rtl
              ? ReorderColumns(columns, LazyListExtensions.Count(columns) - headerColumnCount, 0, 0)
              : columns;
            // headerShift counts the body stripes still to be passed before the header's place is
            // reached. The result lambda captures it and lowers it after every page result, so it
            // carries state from one page to the next and depends on page results being made in
            // page order.
            int headerShift = rtl ? num : columnsBeforeCount;
            return LayoutWithRepeatedHeader(columns1, options, (size, taken, skipHeaders, lastSplits) =>
            {
                // count is the number of body stripes this page finishes. Header stripes are left
                // out unless they were skipped, and a split last stripe is left out because it
                // continues on the next page. Example: 5 taken, 2 header stripes and a split last
                // stripe give 2.
                int count = taken.Count - (skipHeaders ? 0 : headerColumnCount)
                    - (lastSplits ? 1 : 0);
                if (!skipHeaders)
                {
                    // When the header's place falls inside this page, the header moves from the
                    // front to just after headerShift body stripes. Example: taken [H, b1, b2, b3]
                    // with count 3 and headerShift 2 calls ReorderToList(taken, 1, 0, 1), which
                    // yields [b1, b2, H, b3]. Otherwise, right to left the header goes to the end,
                    // and left to right it stays in front.
                    if (headerShift >= 0 && count - headerShift >= 0)
                        taken = ReorderToList(taken, headerColumnCount, 0, count - headerShift);
                    else if (rtl)
                        taken = ReorderToList(taken, headerColumnCount, 0, 0);
                }
                // Once headerShift drops below zero the header's place has been passed. Later
                // pages then keep the header in front, or at the end when right to left.
                headerShift -= count;
                return makeResult(size, taken);
            }, fallback, options.PageSize);
        }

        /// <summary>
        /// Layout columns horizontally with wrapping by page width
        /// </summary>
        /// <param name="columns">List of columns</param>
        /// <param name="options">Options of rendering in general</param>
        /// <param name="makeResult">Delegate to construct results.</param>
        /// <typeparam name="TI">Type of fragments inside table cells</typeparam>
        /// <typeparam name="TR">Result type</typeparam>
        /// <returns>Result of layout columns process.</returns>
        private static PageRemainder<TR> LayoutColumnsWithoutColumnsBefore<TI, TR>(
          LazyList<Stripe<TI>> columns,
          GridCellsOptions<TI> options,
          Func<int, IList<StripeLayoutResult<TI>>, TR> makeResult)
        {
            // The plain grid is both the result without repetition and the fallback used when only
            // header stripes would fit on a full page.
            PageRemainder<TR> fallback = GridCells(columns, options, makeResult);
            if (!options.RepeatHeader)
                return fallback;
            bool rtl = options.Rtl;
            int headerColumnCount = options.HeaderColumnCount;
            // As in the columns-before case, right to left the header stripes are moved from the
            // end to the front for LayoutWithRepeatedHeader. Each page result then moves them back
            // to the end, unless this page skipped them.
            LazyList<Stripe<TI>> columns1 = rtl
              ? ReorderColumns(columns, LazyListExtensions.Count(columns) - headerColumnCount, 0, 0)
              : columns;
            return LayoutWithRepeatedHeader(columns1, options, (size, taken, skipHeaders, lastSplits)
                => !rtl ? makeResult(size, taken)
                    : makeResult(size, skipHeaders ? taken : ReorderToList(taken, headerColumnCount, 0, 0)),
                fallback, options.PageSize);
        }

        /// <summary>
        /// Same reordering as ReorderColumns, turned into a list for the page results.
        /// </summary>
        private static IList<T> ReorderToList<T>(
          IEnumerable<T> columns,
          int firstGroupColumnCount,
          int startOffset = 0,
          int endOffset = 0)
        {
            return LazyListExtensions.ToList(ReorderColumns(LazyListExtensions.ToLazyList(columns), firstGroupColumnCount, startOffset, endOffset));
        }

        /// <summary>
        /// Cuts the list into four consecutive groups: leading (startOffset items), the first
        /// group, middle (everything between) and trailing (endOffset items). It then swaps the
        /// first group with the middle. Example: [a, b, c, d, e, f] with first group 2, startOffset
        /// 1 and endOffset 1 gives count 2, the groups [a], [b, c], [d, e], [f], and the result [a,
        /// d, e, b, c, f].
        /// </summary>
        private static LazyList<T> ReorderColumns<T>(LazyList<T> columns,
          int firstGroupColumnCount,
          int startOffset = 0,
          int endOffset = 0)
        {
            int count = LazyListExtensions.Count(columns) - startOffset - endOffset - firstGroupColumnCount;
            LazyList<T> leading = LazyListExtensions.Take(columns, startOffset);
            LazyList<T> firstGroup = LazyListExtensions.Take(LazyListExtensions.Skip(columns, startOffset), firstGroupColumnCount);
            LazyList<T> middle = LazyListExtensions.Take(LazyListExtensions.Skip(columns, startOffset + firstGroupColumnCount), count);
            LazyList<T> trailing = LazyListExtensions.Skip(columns, startOffset + firstGroupColumnCount + count);
            return leading | middle | firstGroup | trailing;
        }

        /// <summary>
        /// Layout grid with given columns horizontally, but do not wrap: all columns will lie at one horizontal space.
        /// </summary>
        /// <param name="columns">List of columns</param>
        /// <param name="options">Options of rendering in general</param>
        /// <param name="makeResult">Delegate to construct results.</param>
        /// <typeparam name="TI">Type of fragments inside table cells</typeparam>
        /// <typeparam name="TR">Result type</typeparam>
        /// <returns>Result of layout grids of cells</returns>
        public static PageRemainder<TR> GridCells<TI, TR>(
          LazyList<Stripe<TI>> columns,
          GridCellsOptions<TI> options,
          Func<int, IList<StripeLayoutResult<TI>>, TR> makeResult)
        {
            // Lays out as many stripes as fit across the space, builds the page result from them
            // and recurses on the remaining stripes. ColumnLayout has already put any continuation
            // stripe at the head of those remaining stripes. A page break after a stripe ends the
            // page through PageBreakAfter, and a null remainder means every stripe was placed. The
            // split flag for the last stripe is not needed here, because the continuation is
            // already in remained.
            return ColumnLayout.Layout<TI, TR>(columns, options, (space, lastColumnSplits, breakAfter, taken, remained) =>
            {
                TR r1 = makeResult(space, taken);
                return !breakAfter
                    ? ResultFactory.SplitOrComplete(space, r1, remained == null ? null
                        : GridCells(remained, options, makeResult)) : ResultFactory.PageBreakAfter(space, r1);
            });
        }

        /// <summary>
        /// Layout columns horizontally with cutting by page height
        /// </summary>
        /// <param name="columns">List of columns</param>
        /// <param name="options">Options of rendering in general</param>
        /// <param name="makeResult">Delegate to construct results</param>
        /// <param name="fallback">Delegate to get result if columns won't lie even without splitting in the space given</param>
        /// <param name="pageSize">Size of page</param>
        /// <param name="skipHeader">Skip first (defined with options) columns (this is for repeating header style)</param>
        /// <param name="firstPass">Is this call is the first action for layout columns inside cells</param>
        /// <typeparam name="TI">Type of fragments inside table cells</typeparam>
        /// <typeparam name="TR">Result type</typeparam>
        /// <returns>Layout delegate bound to whole collection of columns.</returns>
        private static PageRemainder<TR> LayoutWithRepeatedHeader<TI, TR>(
          LazyList<Stripe<TI>> columns,
          GridCellsOptions<TI> options,
          Func<int, IList<StripeLayoutResult<TI>>, bool, bool, TR> makeResult,
          PageRemainder<TR> fallback,
          int pageSize,
          bool skipHeader = false,
          bool firstPass = true)
        {
            // The first call has firstPass true and skipHeader false. The header columns are laid
            // out first, followed by the columns after them.
            // Continuation pages put the header back in front of the remaining columns.
            return new PageRemainder<TR>(space =>
            {
                // With skipHeader, the header stripes at the front are dropped for this page only.
                // columns still holds them, so the Take below can copy them into the next
                // continuation.
                int headerColumnCount = options.HeaderColumnCount;
                LazyList<Stripe<TI>> columns1 = skipHeader
                    ? LazyListExtensions.Skip(columns, headerColumnCount)
                    : columns;
                return ColumnLayout.Layout<TI, TR>(columns1, options,
                    (size, lastStripeSplits, breakAfter, taken, remained) =>
                    {
                        // The header checks run only when the header is part of this page.
                        if (!skipHeader)
                        {
                            int takenCount = taken.Count;
                            // onlyHeadersSplit means not even the whole header fit, or the header
                            // fit but its last stripe was split. onlyHeaders means exactly the
                            // header fit and no body stripe. Example: 2 header stripes, taken 2
                            // and the last one split counts as onlyHeadersSplit.
                            bool onlyHeadersSplit = takenCount < headerColumnCount
                                || (takenCount == headerColumnCount && lastStripeSplits);
                            bool onlyHeaders = takenCount == headerColumnCount && !lastStripeSplits;
                            // On the first pass, a page with no body stripe is not accepted. If
                            // the page is not at full height (pageSize larger than the space
                            // left), the whole layout moves to a new page with pageSize 0, so this
                            // break happens at most once. Otherwise the fallback without
                            // repetition is used, since a full page cannot fit any body stripe
                            // next to the header.
                            if (firstPass && (onlyHeadersSplit || onlyHeaders))
                            {
                                if (pageSize > 0 && pageSize > space)
                                    return ResultFactory.PageBreak(LayoutWithRepeatedHeader(
                                        columns, options, makeResult, fallback, 0, false, true));
                                return fallback.Invoke(space);
                            }
                            // On a continuation page where only the repeated header fits, the same
                            // space is laid out again with the header skipped. The page then
                            // carries body stripes instead of only the header.
                            if (!firstPass && onlyHeaders)
                                return LayoutWithRepeatedHeader(columns, options, makeResult, fallback,
                                    0, true, false).Invoke(space);
                        }
                        // skipHeader and lastStripeSplits let makeResult work out how many body
                        // stripes this page holds.
                        TR result = makeResult(size, taken, skipHeader, lastStripeSplits);
                        // The continuation is the header stripes followed by the remaining
                        // stripes. It uses firstPass false and pageSize 0, so later pages neither
                        // break early nor use the fallback.
                        PageRemainder<TR> next = remained != null
                            ? LayoutWithRepeatedHeader(LazyListExtensions.Take(columns, headerColumnCount) | remained,
                                options, makeResult, fallback, 0, false, false)
                            : null;
                        return ResultFactory.SplitOrComplete(size, result, next);
                    }).Invoke(space);
            });
        }

        /// <summary>
        /// Wraps a page-result maker so that, after layout, vertically adjacent text cells with the
        /// same item name and value are merged into one row span. Lookups use the upper-cased item
        /// name. An empty dictionary passes the stripes through untouched.
        /// </summary>
        public static Func<int, IList<StripeLayoutResult<TI>>, TR> CollapseRepeatingCells<TI, TR>(Func<int, IList<StripeLayoutResult<TI>>, TR> makeResult, Dictionary<string, bool> autoMergeItemNames)
        {
            return (os, stripes) =>
            {
                if (autoMergeItemNames.Count == 0)
                {
                    return makeResult(os, stripes);
                }
                var mergedStripes = new StripeLayoutResult<TI>[stripes.Count];
                // Each stripe is merged against the already merged previous stripe, not the
                // original. This matters because CanMerge may require the neighbouring cell of the
                // previous stripe to have become a hole.
                for (var i = 0; i < stripes.Count; i++)
                    mergedStripes[i] = MergeStripe(stripes[i], autoMergeItemNames, (i > 0) ? mergedStripes[i - 1] : null);
                return makeResult(os, mergedStripes);
            };
        }

        /// <summary>
        /// Applies the spans found by FindMerges: the starting cell gets the summed row span and
        /// every row it now covers becomes a Hole. A stripe without merges is returned as the same
        /// instance; otherwise a copied cell array is changed, so the input stripe stays as it was.
        /// </summary>
        private static StripeLayoutResult<T> MergeStripe<T>(
          StripeLayoutResult<T> stripe,
          Dictionary<string, bool> autoMergeItemNames,
          StripeLayoutResult<T> prevStripe)
        {
            var merges = FindMerges(stripe, autoMergeItemNames, prevStripe);
            if (merges.Count == 0)
                return stripe;
            var cellsCopy = stripe.Cells.ToArray();
            foreach (KeyValuePair<int, int> keyValuePair in merges)
            {
                int key = keyValuePair.Key;
                int span = keyValuePair.Value;
                var cell = cellsCopy[key];
                int sublinespan = span - 1;
                var arrangement = cell.Arrangement;
                var arrangementPrev = cell.ArrangementPrev;
                // If a covered cell has ArrangementPrev First, the starting cell's ArrangementPrev
                // loses Last: Last becomes None and Both becomes First. Other values stay.
                for (int sublineIndex = 1; sublineIndex <= sublinespan; ++sublineIndex)
                {
                    if (cellsCopy[key + sublineIndex].ArrangementPrev == Arrangement.First)
                    {
                        if (arrangementPrev == Arrangement.Last)
                            arrangementPrev = Arrangement.None;
                        else if (arrangementPrev == Arrangement.Both)
                            arrangementPrev = Arrangement.First;
                    }

                    cellsCopy[key + sublineIndex] = StripeLayoutResult<T>.Hole;
                }

                // Cell.New requires the span and ColSpan to be at least 1. The span sums at least
                // two row spans, and CanMerge only starts runs on cells with a positive ColSpan.
                cellsCopy[key] = StripeLayoutResult<T>.Cell.New(cell.Body, span, cell.ColSpan, cell.Item, arrangement, arrangementPrev);
            }
            return new StripeLayoutResult<T>(cellsCopy, stripe.Size);
        }

        /// <summary>
        /// Walks one stripe row by row, stepping over each cell's RowSpan, and keeps the start line
        /// of the current run. A cell that CanMerge accepts extends the run; any other cell starts
        /// a new one. The result maps a start line to its total row span and has entries only for
        /// runs of two or more cells. Example: three one-row cells with the same name and value
        /// give {0: 2} after the second and {0: 3} after the third.
        /// </summary>
        private static IDictionary<int, int> FindMerges<T>(
          StripeLayoutResult<T> stripe,
          Dictionary<string, bool> autoMergeItemNames,
          StripeLayoutResult<T> prevStripe)
        {
            var cellForSpan = new Dictionary<int, int>();
            // cellIndex -1 and a null start cell make the first cell start a run, because CanMerge
            // rejects a missing start cell.
            int cellIndex = -1;
            StripeLayoutResult<T>.Cell? optCell = null;
            int lineIndex = 0;
            while (lineIndex < stripe.Cells.Length)
            {
                var cell = stripe.Cells[lineIndex];
                StripeLayoutResult<T>.Cell? otherCell = null;
                if (prevStripe != null)
                    otherCell = prevStripe.Cells[lineIndex];
                if (CanMerge(optCell, cell, autoMergeItemNames, otherCell))
                {
                    if (cellForSpan.ContainsKey(cellIndex))
                        cellForSpan[cellIndex] += cell.RowSpan;
                    else
                        cellForSpan[cellIndex] = cell.RowSpan + optCell.Value.RowSpan;
                }
                else
                {
                    cellIndex = lineIndex;
                    optCell = cell;
                }
                lineIndex += cell.RowSpan;
            }
            return cellForSpan;
        }

        /// <summary>
        /// cell is the run's starting cell and otherCell is the candidate below it. Both items must
        /// be text boxes with equal ContentValue and the same name ignoring case, the candidate's
        /// body must be a TextRange, and both names must be listed. For a name whose flag is true,
        /// a merge happens only in the first stripe or where the previous stripe's cell at that
        /// line is a hole, meaning the stripe to the left merged there as well.
        /// </summary>
        private static bool CanMerge<T>(
          StripeLayoutResult<T>.Cell? cell,
          StripeLayoutResult<T>.Cell otherCell,
          Dictionary<string, bool> autoMergeItemNames,
          StripeLayoutResult<T>.Cell? prevStripeCell)
        {
            if (!cell.HasValue)
                return false;
            // Holes carry ColSpan -1, so a hole can never start a run.
            if (cell.Value.ColSpan <= 0)
                return false;
            var firstItem = cell.Value.Item as ITextBox;
            var secondItem = otherCell.Item as ITextBox;
            var otherTextItem = (object)otherCell.Body as TextRange;
            if (firstItem == null || secondItem == null || otherTextItem == null)
                return false;
            string ucOtherTextItemName = otherTextItem.Name.ToUpperInvariant();
            if (!autoMergeItemNames.ContainsKey(ucOtherTextItemName) ||
                !autoMergeItemNames.ContainsKey(firstItem.Name.ToUpperInvariant()) ||
                !string.Equals(firstItem.ContentValue, secondItem.ContentValue) ||
                !string.Equals(firstItem.Name, secondItem.Name, StringComparison.InvariantCultureIgnoreCase))
                return false;
            if (!autoMergeItemNames[ucOtherTextItemName] || !prevStripeCell.HasValue)
                return true;
            return prevStripeCell.Value.IsHole();
        }

        /// <summary>
        /// Stack given columns vertically, filling the rest of shorter columns with empty space.
        /// </summary>
        /// <param name="list">List of stripes</param>
        /// <param name="item">Report item for which these stripes are built. This will help to trace report item to blue rectangle in preview.</param>
        /// <returns>Layout of column with cells filled with given horizontal cell.</returns>
        public static PageRemainder<PageRemainder<CompositeBox>> VerticalStack(this LazyList<PageRemainder<PageRemainder<LayoutItem>>> list, object item)
        {
            // CreateHorizontalFill continues columns that have already ended, so the vertical
            // stack keeps their place in later slices.
            return list.StackVertically(CreateHorizontalFill, (w, h, items) => new CompositeBox(Direction.Vertical, item, w, h, LazyListExtensions.AsEnumerable(items)));
        }

        /// <summary>
        /// Ignores the space and completes with a consumed size of 0, holding an EmptyBox made from
        /// 0 and the given size.
        /// </summary>
        private static PageRemainder<LayoutItem> CreateHorizontalFill(int size)
        {
            return new PageRemainder<LayoutItem>(space => ResultFactory.Complete<EmptyBox>(0, EmptyBox.New(0, size)));
        }

        /// <summary>
        /// This will stack columns of cells vertically. Columns should be formed in dialect with widths.
        /// This is convenient method when width will be determined with a returning block.
        /// </summary>
        /// <param name="list">List of columns.</param>
        /// <param name="horzfiller">Function to construct cell identity by its height</param>
        /// <param name="combine">Function to build identity of cell stack item by given width and list of identities of 
        /// items</param>
        /// <typeparam name="T">Layout type for columns.</typeparam>
        /// <returns>Layout of cell stack with columns.</returns>
        private static PageRemainder<PageRemainder<T>> StackVertically<T>(this LazyList<PageRemainder<PageRemainder<LayoutItem>>> list,
          Func<int, PageRemainder<LayoutItem>> horzfiller,
          Func<int, int, LazyList<LayoutItem>, T> combine)
        {
            // The outer level is stacked and the inner layouts are chopped into slices. Where a
            // slice has no tail, horzfiller supplies the continuation from that slice body's
            // Height. combine then receives the inner width, the outer height and the slice
            // bodies.
            return LayoutCombinators.Stack<PageRemainder<LayoutItem>, PageRemainder<T>>(list, (height, list1) =>
                LayoutCombinators.Chop<LayoutItem, T>(
                    LazyListExtensions.Select(list1, l1 => l1.Body),
                    slices => LazyListExtensions.Select(slices, slice => slice.Tail ?? horzfiller(slice.Body.Height)),
                    (width, list2) => combine(width, height, LazyListExtensions.Select(list2, lr => lr.Body))));
        }

        /// <summary>
        /// Stack given columns horizontally
        /// </summary>
        /// <param name="list">List of columns (dialect)</param>
        /// <param name="item">Report item for which these columns are built</param>
        /// <typeparam name="TI">Type of item in cells</typeparam>
        /// <returns>Layout of stacked columns.</returns>
        public static PageRemainder<PageRemainder<CompositeBox>> HorizontalStack<TI>(this LazyList<PageRemainder<PageRemainder<TI>>> list, object item) where TI : LayoutItem
        {
            // Builds a horizontal CompositeBox. The Cast is needed because the combine delegate
            // receives the items typed as TI.
            return HorizontalStack<TI, CompositeBox>(list, (w, h, items) => new CompositeBox(Direction.Horizontal, item, w,
                h, LazyListExtensions.AsEnumerable(items).Cast<LayoutItem>()));
        }

        /// <summary>
        /// Stack columns horizontally with giving combining delegate.
        /// </summary>
        /// <param name="list">List of layouts (dialect stacks)</param>
        /// <param name="combine">Layout combination delegate (height, list of items of collection) 
        /// to receive layout item</param>
        /// <typeparam name="TI">Columns item type</typeparam>
        /// <typeparam name="TR">Resulting item type</typeparam>
        /// <returns>List of resulting item</returns>
        public static PageRemainder<PageRemainder<TR>> HorizontalStack<TI, TR>(LazyList<PageRemainder<PageRemainder<TI>>> list,
          Func<int, int, LazyList<TI>, TR> combine) where TI : LayoutItem
        {
            // Mirror image of StackVertically: the outer level is chopped and each slice's inner
            // layouts are stacked. combine receives the inner width, the outer height and the
            // bodies.
            return LayoutCombinators.Chop<PageRemainder<TI>, PageRemainder<TR>>(list, (height, list1) =>
                LayoutCombinators.Stack<TI, TR>(LazyListExtensions.Select(list1, l1 => l1.Body),
                    (width, list2) => combine(width, height, LazyListExtensions.Select(list2, lr => lr.Body))));
        }

        /// <summary>
        /// Layout a fixed block. This block has static size and is not dependent on given space.
        /// </summary>
        /// <param name="item">Identity of this block</param>
        /// <param name="width">Block width</param>
        /// <param name="height">Block height</param>
        /// <returns>Canvas with given item drawn in given rectangle.</returns>
        public static PageRemainder<PageRemainder<LayoutItem>> Fixed(object item, int width, int height)
        {
            return Fixed<LayoutBox3>(width, height, (w, h) => new LayoutBox3(item, w, h, Arrangement2.None));
        }

        /// <summary>
        /// Layout a fixed block. This block has static size and is not dependent on given space.
        /// </summary>
        /// <param name="width">Item width</param>
        /// <param name="height">Item height</param>
        /// <param name="result">Delegate to construct identity of given place</param>
        /// <typeparam name="T">Type of item</typeparam>
        /// <returns>Canvas with given item drawn at given rectangle.</returns>
        public static PageRemainder<PageRemainder<T>> Fixed<T>(int width, int height, Func<int, int, T> result)
        {
            // The argument is ignored, so the item is always built at the declared width and
            // height, whatever space the combinator passes.
            Func<int, T> __ = _ => result(width, height);
            return LayoutCombinators.Fixed<PageRemainder<T>>(height, b => LayoutCombinators.Fixed<T>(width, __));
        }

        /// <summary>
        /// Layout an expandable block. It expands to make up full width.
        /// </summary>
        /// <param name="width">Item width</param>
        /// <param name="height">Item height</param>
        /// <param name="result">Delegate to construct identity of given place</param>
        /// <typeparam name="T">Type of item</typeparam>
        /// <returns>Canvas with given item drawn at given rectangle.</returns>
        public static PageRemainder<PageRemainder<T>> Divisible<T>(int width, int height, Func<int, int, T> result)
        {
            // Unlike Fixed, result receives the sizes that the two combinators pass in; the inner
            // width callback reads the h of the outer one.
            return LayoutCombinators.Divisible<PageRemainder<T>>(height, h => LayoutCombinators.Divisible<T>(width, w => result(w, h)));
        }

        /// <summary>
        /// Convert dialect to other type of identities.
        /// </summary>
        /// <param name="layout">Input dialect</param>
        /// <param name="convert">Convert delegate</param>
        /// <typeparam name="TI">Input item type</typeparam>
        /// <typeparam name="TR">Output item type</typeparam>
        /// <returns>Converted dialect with result types.</returns>
        public static PageRemainder<PageRemainder<TR>> Convert2<TI, TR>(this PageRemainder<PageRemainder<TI>> layout, Func<TI, TR> convert)
        {
            // Applies convert at the inner level inside each outer layout, so both nesting levels
            // keep their structure.
            return LayoutCombinators.Convert<PageRemainder<TR>, PageRemainder<TI>>(layout, l2 => LayoutCombinators.Convert<TR, TI>(l2, convert));
        }

        /// <summary>
        /// This will clip dialect to height and width
        /// </summary>
        /// <param name="layout">Dialect to be clipped</param>
        /// <param name="item">Report item for which this dialect was built</param>
        /// <param name="width">Constraint width</param>
        /// <param name="height">Constraint height</param>
        /// <returns>Layout of dialect</returns>
        public static PageRemainder<PageRemainder<LayoutItem>> Clip(this PageRemainder<PageRemainder<LayoutItem>> layout, object item, int width, int height)
        {
            // Clips the height at the outer level and the width at the inner one. A fragment is
            // wrapped in a FullyArrangedBox of the clipped w by h only if at least one axis was
            // clipped; otherwise it is returned as it is.
            return LayoutCombinators.Clip<PageRemainder<LayoutItem>, PageRemainder<LayoutItem>>(height, layout, (h, hClip, l) =>
                LayoutCombinators.Clip<LayoutItem, LayoutItem>(width, l, (w, wClip, f) =>
                {
                    if (!hClip && !wClip)
                        return f;
                    return new FullyArrangedBox(item, w, h, f);
                }));
        }

        /// <summary>
        /// Forcefully try to layout all items in container with given height. If content does not fit in one page,
        /// they will be moved off to next.
        /// </summary>
        /// <param name="layout">Layout of dialect (this content should ignore vertical space if given any)</param>
        /// <param name="pageSize">Page size</param>
        /// <typeparam name="TI">Type of items in dialect.</typeparam>
        /// <returns>Layout with forcefully given width to keep items together</returns>
        public static PageRemainder<PageRemainder<LayoutItem>> KeepTogether<TI>(this PageRemainder<PageRemainder<TI>> layout, Size<int> pageSize) where TI : LayoutItem
        {
            // Keeps the content together within the page height at the outer level and within the
            // page width at the inner one, casting each inner result body to LayoutItem.
            return LayoutCombinators.KeepTogether<PageRemainder<TI>, PageRemainder<LayoutItem>>(layout, pageSize.Height,
                r => LayoutCombinators.KeepTogether<TI, LayoutItem>(r.Body, pageSize.Width, result => (LayoutItem)result.Body));
        }

        /// <summary>
        /// Split given content at given positions.
        /// </summary>
        /// <param name="layout">Dialect to be splittet</param>
        /// <param name="at">Where to split given layout.</param>
        /// <typeparam name="TI">Type of items in dialect</typeparam>
        /// <returns>Split layout.</returns>
        public static PageRemainder<PageRemainder<LayoutItem>> PageBreak<TI>(this PageRemainder<PageRemainder<TI>> layout, GrapeCity.QuaveRen.PageReportModel.BreakLocation at) where TI : class, LayoutItem
        {
            // StartAndEnd applies the break before first and then wraps that in the break after.
            // Any other value returns the layout unchanged.
            return at == GrapeCity.QuaveRen.PageReportModel.BreakLocation.End
                ? LayoutCombinators.PageBreakAfter(layout)
                : at == GrapeCity.QuaveRen.PageReportModel.BreakLocation.Start
                ? LayoutCombinators.PageBreakBefore(layout)
                : at == GrapeCity.QuaveRen.PageReportModel.BreakLocation.StartAndEnd
                ? LayoutCombinators.PageBreakAfter(LayoutCombinators.PageBreakBefore(layout))
                : layout;
        }

        /// <summary>
        /// This method builds `grouped` part of report. Simply speaking, this is Header-Body-Footer construction.
        /// </summary>
        /// <param name="header">Header fragment</param>
        /// <param name="body">Body fragment</param>
        /// <param name="footer">Footer fragment</param>
        /// <param name="makeResult">Delegate to construct section identity.</param>
        /// <typeparam name="TSection">Type of section</typeparam>
        /// <typeparam name="TP">Type of group identity</typeparam>
        /// <returns>Layout of page part (Header-Body-Footer)</returns>
        public static PageRemainder<PageRemainder<TP>> Page<TSection, TP>(PageRemainder<PageRemainder<TSection>> header,
            PageRemainder<PageRemainder<TSection>> body, PageRemainder<PageRemainder<TSection>> footer, Func<PageResult<TSection>, TP> makeResult)
        {
            // Only body is required. header and footer may be null, which ComposeSections and the
            // IfNotNull calls handle.
            if (body == null)
                throw new ArgumentNullException("body");
            // Group lays the three parts out vertically. For each height slice, ComposeSections
            // lays out the inner parts, and makeResult receives their results together with the
            // slice height and the width.
            return LayoutCombinators.Group<PageRemainder<TSection>, PageRemainder<TSection>, PageRemainder<TSection>, PageRemainder<TP>>(header, body, footer, (height, result) =>
              ComposeSections<TSection, TP>(
                  FunctionalExtensions.IfNotNull<LayoutResult2<PageRemainder<TSection>>, PageRemainder<TSection>>(result.Header, x => x.Body),
                  FunctionalExtensions.IfNotNull<LayoutResult2<PageRemainder<TSection>>, PageRemainder<TSection>>(result.Body, x => x.Body),
                  FunctionalExtensions.IfNotNull<LayoutResult2<PageRemainder<TSection>>, PageRemainder<TSection>>(result.Footer, x => x.Body),
                  (width, header2, body2, footer2) =>
              {
                  return makeResult(new PageResult<TSection>()
                  {
                      Header = header2,
                      Body = body2,
                      Footer = footer2,
                      Width = width,
                      Height = height
                  });
              }));
        }

        /// <summary>
        /// Lays header, body and footer out in the same space rather than one after another, so the
        /// size used is the largest of the three and any failure fails the whole. When the body
        /// does not complete, the continuation runs the original header and footer again next to
        /// the body's tail. Example: header 20, a split body of 50 and footer 10 use 50, and header
        /// and footer appear again on the next page.
        /// </summary>
        private static PageRemainder<T1> ComposeSections<T0, T1>(
          PageRemainder<T0> header, PageRemainder<T0> body, PageRemainder<T0> footer,
          Func<int, LayoutResult2<T0>, LayoutResult2<T0>, LayoutResult2<T0>, T1> makeResult)
        {
            return new PageRemainder<T1>(space =>
            {
                // Zero or negative space fails before any part is invoked.
                if (space <= 0)
                    return ResultFactory.Fail<T1>();
                LayoutResult2<T0> header1 = header != null ? header.Invoke(space) : null;
                if (header1 != null && header1.IsFailed)
                    return ResultFactory.Fail<T1>();
                LayoutResult2<T0> body1 = body.Invoke(space);
                if (body1.IsFailed)
                    return ResultFactory.Fail<T1>();
                LayoutResult2<T0> footer1 = footer != null ? footer.Invoke(space) : null;
                if (footer1 != null && footer1.IsFailed)
                    return ResultFactory.Fail<T1>();
                int max = Math.Max(Math.Max(body1.Size, header1 != null ? header1.Size : 0),
                  footer1 != null ? footer1.Size : 0);
                T1 r1 = makeResult(max, header1, body1, footer1);
                return !body1.IsCompleted
                    ? ResultFactory.Split(max, r1, ComposeSections(header, body1.Tail, footer, makeResult))
                    : ResultFactory.Complete(max, r1);
            });
        }

        /// <summary>
        /// This method bind fragments in dialect with lines (rows) to be combined horizontally with giving delegate
        /// </summary>
        /// <param name="layout">Layout of layouts</param>
        /// <param name="isFpl">Whether this is fixed page layout or not</param>
        /// <typeparam name="TI">Fragment type in dialect</typeparam>
        /// <returns>Layout of layouts line to be combined horizontally.</returns>
        public static PageRemainder<PageRemainder<LayoutItem>> Arrange<TI>(this PageRemainder<PageRemainder<TI>> layout, bool isFpl = false) where TI : LayoutItem
        {
            // In fixed page layout, every fragment gets Arrangement2.All. Otherwise the vertical
            // arrangement from the outer level and the horizontal one from the inner level are
            // merged per fragment by CombineArrangements.
            return isFpl ? layout.Convert2(f => new ArrangedBox(Arrangement2.All, f)) : LayoutCombinators.Arrange<PageRemainder<TI>, PageRemainder<ArrangedBox>>(layout,
              (vArrangement, layout2) => LayoutCombinators.Arrange<TI, ArrangedBox>(layout2, (hArrangement, fragment) => new ArrangedBox(
                  ArrangementHelpers.CombineArrangements(vArrangement, hArrangement), (LayoutItem)fragment), true),
              true);
        }

        public static PageRemainder<PageRemainder<LayoutItem>> TextBox(this RenderContext3 context, ITextItem item, int width, int height)
        {
            return TextLayout2.Txt(context, item, width, height);
        }

        /// <summary>
        /// Immutable ICanvasItem value: the properties have private setters and are written only in
        /// the constructor.
        /// </summary>
        public struct CanvasItem<T> : ICanvasItem<T>
        {
            private Rect<int> bounds;
            private T body;
            private bool isHelper;

            public Rect<int> Bounds
            {
                [RenderingFlag]
                get { return bounds; }
                private set { bounds = value; }
            }

            public T Body
            {
                [RenderingFlag]
                get { return body; }
                private set { body = value; }
            }

            public bool IsHelper
            {
                [RenderingFlag]
                get { return isHelper; }
                private set { isHelper = value; }
            }

            public CanvasItem(Rect<int> bounds, T body, bool isHelper)
            {
                // A struct constructor must assign the whole struct before it can call property
                // setters; this default assignment does that.
                this = default(CanvasItem<T>);
                Bounds = bounds;
                Body = body;
                IsHelper = isHelper;
            }
        }

        /// <summary>
        /// Places items along one axis. BuildGraph links items to those that start below them.
        /// Canvas then fills a page in graph order, pushing each item down by how far its finished
        /// predecessors actually ended, and carries unfinished items into the next page.
        /// </summary>
        private static class CanvasGraph
        {
            private static Item<T1> WithBody<T0, T1>(Item<T0> item, T1 body)
            {
                return new Item<T1>(body, item.Position, item.Size, item.Position2, item.Size2, item.IsHelper);
            }

            private static Item<T> WithPosition<T>(Item<T> item, int position)
            {
                return new Item<T>(item.Body, position, item.Size, item.Position2, item.Size2, item.IsHelper);
            }

            /// <summary>
            /// Sorts by Position, so Idx is an item's rank and every edge points to a later index.
            /// For each non-helper item, the first later item that starts at or below its end gets
            /// an edge, and so does every later item until one lies below an item already linked. A
            /// target's Distance becomes its smallest gap to any predecessor. Example: A 0..10, B
            /// 5..15, C 12..20 and D 25..30 give A→C, B→D and C→D, with distances A 0, B 5, C 2 and
            /// D 5.
            /// </summary>
            public static IList<Node<PageRemainder<T>>> BuildGraph<T>(IEnumerable<Item<PageRemainder<T>>> canvasItems)
            {
                Node<PageRemainder<T>>[] nodes = canvasItems
                    .OrderBy(x => x.Position)
                    .Select((x, i) => new Node<PageRemainder<T>>(i, x))
                    .ToArray();
                for (int i = 0; i < nodes.Length; i++)
                {
                    Node<PageRemainder<T>> node = nodes[i];
                    Item<PageRemainder<T>> item = node.CanvasItem;
                    if (item.IsHelper)
                        continue;
                    int firstBelow = nodes.Length;
                    for (int n = i + 1; n < nodes.Length; n++)
                    {
                        Item<PageRemainder<T>> other = nodes[n].CanvasItem;
                        if (IsBelow(other, item))
                        {
                            firstBelow = n;
                            nodes[n].Distance = Math.Min(nodes[n].Distance, Distance(other, item));
                            node.Outgoings.Add(nodes[n]);
                            break;
                        }
                    }
                    // Nodes after firstBelow start no earlier than it, so they are all below the
                    // current item. The loop stops at the first one that is also below an already
                    // linked node, because items further down are reached through that node.
                    for (int p = firstBelow + 1; p < nodes.Length; p++)
                    {
                        Item<PageRemainder<T>> candidate = nodes[p].CanvasItem;
                        if (node.Outgoings.Any(outgoing => IsBelow(candidate, outgoing.CanvasItem)))
                            break;
                        nodes[p].Distance = Math.Min(nodes[p].Distance, Distance(candidate, item));
                        node.Outgoings.Add(nodes[p]);
                    }
                }
                return nodes;
            }

            private static bool IsBelow<T>(Item<PageRemainder<T>> first, Item<PageRemainder<T>> second)
            {
                return Distance(first, second) >= 0;
            }

            /// <summary>
            /// Gap from the end of second to the start of first. It is negative when the two
            /// overlap on this axis, and 0 when they touch, which IsBelow still counts as below.
            /// </summary>
            private static int Distance<T>(Item<PageRemainder<T>> first, Item<PageRemainder<T>> second)
            {
                return first.Position - second.End;
            }

            /// <summary>
            /// Of the current break node and this node's first successor, keeps whichever comes
            /// first in graph order. Processing stops there because items from that point on may
            /// depend on something not finished on this page. A node without successors leaves the
            /// break as it was.
            /// </summary>
            private static Node<T> NextBreak<T>(Node<T> canvasNode, Node<T> oldBreak)
            {
                Node<T> first = canvasNode.Outgoings.FirstOrDefault();
                if (first == null)
                    return oldBreak;
                if (oldBreak != null && first.Idx >= oldBreak.Idx)
                    return oldBreak;
                return first;
            }

            /// <summary>
            /// The new node keeps the index and shares the Outgoings list, so its edges still point
            /// at the original nodes that rest carries over.
            /// </summary>
            private static Node<T> WithLayout<T>(Node<T> node, T layout, int distance)
            {
                return new Node<T>(node.Idx, WithBody(node.CanvasItem, layout), distance, node.Outgoings);
            }

            public static PageRemainder<TResult> Canvas<T, TResult>(IList<Node<PageRemainder<T>>> canvasGraph, bool galleyMode, ResultMaker<T, TResult> makeResult)
            {
                // Walks the nodes in graph order for one page. An item's offset is the furthest
                // end among its completed predecessors plus its Distance, or its Distance alone
                // when no predecessor completed. Its body gets the space below that offset.
                // Example: a predecessor ending at 40, Distance 5 and space 100 put the item at 45
                // with 55 left to use.
                return new PageRemainder<TResult>(space =>
                {
                    if (space <= 0)
                        return ResultFactory.Fail<TResult>();
                    var placed = new List<Item<T>>();
                    var postponed = new List<Node<PageRemainder<T>>>();
                    IList<Node<PageRemainder<T>>> rest = null;
                    int used = 0;
                    Node<PageRemainder<T>> breakNode = null;
                    // offsets is rebuilt for every page and keyed by node instance, so only
                    // predecessors finished on this page push a node down.
                    var offsets = new Dictionary<Node<PageRemainder<T>>, int>();
                    for (int i = 0; i < canvasGraph.Count; i++)
                    {
                        Node<PageRemainder<T>> node = canvasGraph[i];
                        // Reaching the break node ends the page: it and every later node go to the
                        // next page unchanged.
                        if (node == breakNode)
                        {
                            rest = canvasGraph.Skip(i).ToList();
                            break;
                        }
                        int knownOffset;
                        int offset = (offsets.TryGetValue(node, out knownOffset) ? knownOffset : 0) + node.Distance;
                        LayoutResult2<T> result = offset > space
                            ? ResultFactory.Fail<T>()
                            : node.CanvasItem.Body.Invoke(space - offset);
                        // A failed item uses the page down to its offset. The part of its offset
                        // beyond the page bottom becomes its distance on the next page. An item
                        // that started on this page and whose size fits in the space is wrapped in
                        // EndlessLoopPreventer before it is postponed. Example: offset 120 on a
                        // page of 100 gives distance 20.
                        if (result.IsFailed)
                        {
                            used = Math.Max(used, Math.Min(space, offset));
                            int distance = Math.Max(0, offset - space);
                            PageRemainder<T> layout = offset <= space && node.CanvasItem.Size <= space
                                ? LayoutCombinators.EndlessLoopPreventer<T>(node.CanvasItem.Body)
                                : node.CanvasItem.Body;
                            postponed.Add(WithLayout(node, layout, distance));
                            breakNode = NextBreak(node, breakNode);
                        }
                        else
                        {
                            int end = offset + result.Size;
                            used = Math.Max(used, end);
                            // Page-break results are not placed. Only finished items pass their
                            // end on to successors, and a page break after a finished item sets
                            // the break node.
                            if (!result.IsFailed && !result.IsPageBreak)
                                placed.Add(WithPosition(WithBody(node.CanvasItem, result.Body), offset));
                            if (result.IsCompleted)
                            {
                                if (result.IsPageBreakAfter)
                                    breakNode = NextBreak(node, breakNode);
                                foreach (Node<PageRemainder<T>> outgoing in node.Outgoings)
                                {
                                    int previous;
                                    offsets[outgoing] = offsets.TryGetValue(outgoing, out previous) ? Math.Max(previous, end) : end;
                                }
                            }
                            else
                            {
                                // A split or page-breaking item continues at the top of the next
                                // page, so its tail gets distance 0.
                                postponed.Add(WithLayout(node, result.Tail, 0));
                                breakNode = NextBreak(node, breakNode);
                            }
                        }
                    }
                    // The page is complete only when nothing was postponed or cut off. A split
                    // page reports the whole space unless galleyMode is set, in which case it
                    // reports only what was used. On the next page, postponed nodes come before
                    // the rest.
                    bool completed = postponed.Count == 0 && rest == null;
                    used = completed | galleyMode ? used : space;
                    TResult output = makeResult(used, placed);
                    if (completed)
                        return ResultFactory.Complete(used, output);
                    PageRemainder<TResult> next = Canvas(
                        postponed.Concat(rest ?? Enumerable.Empty<Node<PageRemainder<T>>>()).ToList(),
                        galleyMode, makeResult);
                    return ResultFactory.Split(used, output, next);
                });
            }

            /// <summary>
            /// One item: its position and size on the primary axis, plus its position and size on
            /// the other axis, which are carried along.
            /// </summary>
            public struct Item<T>
            {
                public readonly T Body;
                public readonly int Position;
                public readonly int Size;
                public readonly int Position2;
                public readonly int Size2;
                public readonly bool IsHelper;

                public int End
                {
                    get { return Position + Size; }
                }

                public Item(T body, int position, int size, int position2, int size2, bool ishelper = false)
                {
                    Body = body;
                    Position = position;
                    Size = size;
                    Position2 = position2;
                    Size2 = size2;
                    IsHelper = ishelper;
                }
            }

            /// <summary>
            /// Distance starts at the item's Position, its gap from the container start, and
            /// BuildGraph lowers it to the smallest gap to a predecessor. Outgoings are the items
            /// directly below, and Idx is the rank that NextBreak compares.
            /// </summary>
            public sealed class Node<T>
            {
                public readonly Item<T> CanvasItem;
                public readonly List<Node<T>> Outgoings;
                public int Distance;
                public readonly int Idx;

                public Node(int idx, Item<T> item)
                    : this(idx, item, item.Position, new List<Node<T>>())
                {
                }

                public Node(int idx, Item<T> item, int distance, List<Node<T>> outgoings)
                {
                    if (outgoings == null)
                        throw new ArgumentNullException("outgoings");
                    Idx = idx;
                    CanvasItem = item;
                    Distance = distance;
                    Outgoings = outgoings;
                }
            }

            /// <summary>
            /// Builds a page result from the used size and the items placed on that page.
            /// </summary>
            public delegate TResult ResultMaker<T, out TResult>(int size, IEnumerable<Item<T>> items);
        }

        public struct GridCellsOptions
        {
            public static GridCellsOptions<T> New<T>(RenderContext3 context, Func<object, PageRemainder<T>> filler, bool rtl, int pageSize, bool repeatHeader, int headerColumnCount, int columnsBeforeCount)
            {
                return new GridCellsOptions<T>(context, filler, rtl, pageSize, repeatHeader, headerColumnCount, columnsBeforeCount);
            }

            /// <summary>
            /// Defaults: left to right, pageSize 0, no header repetition and no header or
            /// columns-before stripes.
            /// </summary>
            public static GridCellsOptions<T> New<T>(RenderContext3 context, Func<object, PageRemainder<T>> filler)
            {
                return new GridCellsOptions<T>(context, filler, false, 0, false, 0, 0);
            }
        }

        /// <summary>
        /// Settings shared by every page of a grid. Filler builds the content of a continuation
        /// cell whose item has no tail left. PageSize is compared with the space only on the first
        /// pass of LayoutWithRepeatedHeader.
        /// </summary>
        public struct GridCellsOptions<T>
        {
            public readonly Func<object, PageRemainder<T>> Filler;
            public readonly bool Rtl;
            public readonly int PageSize;
            public readonly bool RepeatHeader;
            public readonly int HeaderColumnCount;
            public readonly int ColumnsBeforeCount;
            public readonly RenderContext3 Context;

            public GridCellsOptions(RenderContext3 context, Func<object, PageRemainder<T>> filler, bool rtl, int pageSize, bool repeatHeader, int headerColumnCount, int columnsBeforeCount)
            {
                Context = context;
                Filler = filler;
                Rtl = rtl;
                PageSize = pageSize;
                RepeatHeader = repeatHeader;
                HeaderColumnCount = headerColumnCount;
                ColumnsBeforeCount = columnsBeforeCount;
            }
        }

        /// <summary>
        /// One stripe of cells. MinSize is the smallest size it must get across the page, and
        /// ColumnLayout.Layout reads the two page-break flags. The constructor copies the cells
        /// into a list.
        /// </summary>
        public class Stripe<T> : IEnumerable<Cell<T>>
        {
            public readonly int MinSize;
            public readonly IList<Cell<T>> Cells;
            public bool PageBreakBefore;
            public bool PageBreakAfter;

            public Stripe(IEnumerable<Cell<T>> cells, int minSize)
            {
                MinSize = minSize;
                Cells = cells.ToList();
            }

            public IEnumerator<Cell<T>> GetEnumerator()
            {
                return Cells.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// A laid-out stripe. Cells has one entry per row: a starting cell followed by RowSpan - 1
        /// holes. Size is the stripe's size across the page.
        /// </summary>
        public sealed class StripeLayoutResult<TI>
        {
            public readonly Cell[] Cells;
            public readonly int Size;

            public StripeLayoutResult(Cell[] cells, int size)
            {
                Cells = cells;
                Size = size;
            }

            /// <summary>
            /// Shared hole with row span 0 and ColSpan -1, used for the rows a cell covers below
            /// its start.
            /// </summary>
            public static readonly Cell Hole = Cell.Hole(0, null);

            public struct Cell
            {
                public readonly TI Body;
                public readonly object Item;
                public readonly int ColSpan;
                public readonly int RowSpan;
                public readonly Arrangement Arrangement;
                public readonly Arrangement ArrangementPrev;

                /// <summary>
                /// Real cells need both spans to be at least 1. Holes bypass this check through the
                /// private constructor and mark themselves with ColSpan -1, which IsHole tests;
                /// IsEmpty is true for holes and for any zero span.
                /// </summary>
                public static Cell New(TI body, int rowSpan, int colSpan, object item, Arrangement arrangement, Arrangement arrangementPrev)
                {
                    if (colSpan < 1 || rowSpan < 1)
                        throw new ArgumentException();
                    return new Cell(body, rowSpan, colSpan, item, arrangement, arrangementPrev);
                }

                public static Cell Hole(int rowSpan, object item)
                {
                    return new Cell(default(TI), rowSpan, -1, item, Arrangement.None, Arrangement.None);
                }

                private Cell(TI body, int rowSpan, int colSpan, object item, Arrangement arrangement, Arrangement arrangementPrev)
                {
                    Body = body;
                    ColSpan = colSpan;
                    RowSpan = rowSpan;
                    Item = item;
                    Arrangement = arrangement;
                    ArrangementPrev = arrangementPrev;
                }

                public bool IsEmpty()
                {
                    return ColSpan < 1 || RowSpan < 1;
                }

                public bool IsHole()
                {
                    return ColSpan < 0;
                }
            }
        }

        /// <summary>
        /// Input cell of a stripe. A null Layout marks a row covered by a cell that started in an
        /// earlier stripe. Repeatable asks for the whole layout to be repeated on a continuation
        /// once it has no tail.
        /// </summary>
        public struct Cell<T>
        {
            public readonly PageRemainder<T> Layout;
            public readonly object Item;
            public readonly int RowSpan;
            public readonly int ColSpan;
            public readonly Arrangement Arrangement;
            public readonly Arrangement ArrangementPrev;
            public readonly bool Repeatable;

            public Cell(PageRemainder<T> layout, object item, int rowSpan, int colSpan, Arrangement arrangement = Arrangement.Both, Arrangement arrangementPrev = Arrangement.None, bool repeatable = false)
            {
                Layout = layout;
                Item = item;
                RowSpan = rowSpan;
                ColSpan = colSpan;
                Arrangement = arrangement;
                ArrangementPrev = arrangementPrev;
                Repeatable = repeatable;
            }

            /// <summary>
            /// Both spans must be zero; a cell with only one zero span does not count as empty
            /// here.
            /// </summary>
            public bool IsEmpty
            {
                get { return RowSpan == 0 && ColSpan == 0; }
            }

            public Cell<T> UpdateLayout(PageRemainder<T> layout)
            {
                return new Cell<T>(layout, Item, RowSpan, ColSpan, Arrangement, ArrangementPrev, Repeatable);
            }
        }

        private static class ColumnLayout
        {
            /// <summary>
            /// Fills one page with stripes until the space or the stripes run out, a stripe splits,
            /// or a page break is requested. It then turns unfinished spans into continuation cells
            /// at the head of the remaining stripes. An empty stripe list is rejected with
            /// ArgumentNullException.
            /// </summary>
            public static PageRemainder<TR> Layout<TI, TR>(LazyList<Stripe<TI>> stripes, GridCellsOptions<TI> options, LayoutResultMaker<TI, TR> makeLayoutResult)
            {
                if (LazyListExtensions.IsEmpty(stripes))
                    throw new ArgumentNullException("stripes");
                return new PageRemainder<TR>(space =>
                {
                    if (space <= 0)
                        return ResultFactory.Fail<TR>();
                    int remainingSpace = space;
                    var taken = new List<ColumnResult<TI>>();
                    LazyList<Stripe<TI>> rest = stripes;
                    bool breakAfter = false;
                    bool breakBefore = false;
                    while (rest != null && remainingSpace > 0)
                    {
                        // Each call resets breakBefore and breakAfter, so the breakAfter passed on
                        // comes from the last stripe laid out. The stripe's index is taken.Count,
                        // its position on this page.
                        ColumnResult<TI> column = LayoutStripe(remainingSpace, rest.Head, taken.Count, taken.LastOrDefault(), out breakBefore, out breakAfter);
                        if (column.IsFailed)
                        {
                            // The failed cells are retried so that page breaks are consumed. A
                            // page break with nothing taken yet moves the whole rest to the next
                            // page; otherwise the page ends, and it fails if nothing was taken.
                            rest = SliceFailedStripe(remainingSpace, rest, column);
                            if (!breakBefore || taken.Count != 0)
                                break;
                            return ResultFactory.PageBreak<TR>(Layout(rest, options, makeLayoutResult));
                        }
                        remainingSpace -= column.Size;
                        taken.Add(column);
                        // A stripe that asks for a page break after it ends the page once it has
                        // been taken.
                        if (rest.Head.PageBreakAfter)
                        {
                            rest = rest.Tail;
                            break;
                        }
                        rest = rest.Tail;
                        // if at least one cell was split then next stripe can follow on next page
                        if (column.IsSplit || (rest != null && rest.Head.PageBreakBefore
                            && taken.Count > options.HeaderColumnCount))
                            break;
                    }
                    // Nothing taken means even the first stripe failed without a page break.
                    if (taken.Count == 0)
                        return ResultFactory.Fail<TR>();
                    ColumnResult<TI> last = taken.Last();
                    // inStripeOver is the largest content that unfinished spans still have not
                    // covered with the stripes they crossed; the last stripe is widened by it.
                    // Example: a span whose content is 120, crossing stripes of 50 and 40, adds
                    // 30.
                    int inStripeOver = last.IncompletedSpans.Select(s => s.Over).DefaultIfEmpty().Max();
                    last = AccumulateOver(last, inStripeOver);
                    // A split last stripe is continued by a fill stripe placed in front of the
                    // rest. Otherwise, unfinished spans are continued by replacing the matching
                    // cells of the next stripe. In both cases the cut cells lose their Last
                    // arrangement, and so do the split cells in the stripes where cut spans
                    // started.
                    if (last.IsSplit)
                    {
                        last = MarkLastColumnCells(last, true);
                        MarkSplitSpanStarts(taken, last);
                        taken[taken.Count - 1] = last;
                        rest = CreateFillStripe(last, options.Filler) | rest;
                    }
                    else if (last.IncompletedSpans.Any())
                    {
                        last = MarkLastColumnCells(last, false);
                        MarkSplitSpanStarts(taken, last);
                        taken[taken.Count - 1] = last;
                        Stripe<TI> next = MergeNextStripe(rest.Head, last, options.Filler);
                        // The merged stripe keeps the page-break flag of the stripe it replaces.
                        next.PageBreakAfter = rest.Head.PageBreakAfter;
                        rest = next | rest.Tail;
                    }
                    int size = taken.Sum(c => c.Size);
                    // CreateResult limits column spans to taken.Count, so no cell reaches past
                    // this page.
                    List<StripeLayoutResult<TI>> results = taken.Select(c => c.CreateResult(taken.Count)).ToList();
                    return makeLayoutResult(size, last.IsSplit, breakAfter, results, rest);
                });
            }

            /// <summary>
            /// Keeps the cells before the failed one and invokes the failed cell and every later
            /// one with the same space. A page-break result is replaced by its tail, so the next
            /// attempt does not break again; other results leave the cell unchanged, as do cells
            /// without a layout.
            /// </summary>
            private static LazyList<Stripe<T>> SliceFailedStripe<T>(int space, LazyList<Stripe<T>> remained, ColumnResult<T> failedColumn)
            {
                IEnumerable<Cell<T>> laidOut = remained.Head.Cells.Take(failedColumn.FirstFailedCellIndex);
                IEnumerable<Cell<T>> sliced =
                    from cell in remained.Head.Cells.Skip(failedColumn.FirstFailedCellIndex)
                    let slice = cell.Layout != null ? cell.Layout.Invoke(space) : ResultFactory.Fail<T>()
                    select slice.IsPageBreak ? cell.UpdateLayout(slice.Tail) : cell;
                return new Stripe<T>(laidOut.Concat(sliced), remained.Head.MinSize) | remained.Tail;
            }

            /// <summary>
            /// Zero overflow returns the same column.
            /// </summary>
            private static ColumnResult<T> AccumulateOver<T>(ColumnResult<T> column, int over)
            {
                if (over == 0)
                    return column;
                IEnumerable<ColumnCell<T>> cells = column.Cells.Select(cell => cell.AccumulateSize(over));
                return column.UpdateSizeAndCells(column.Size + over, cells);
            }

            /// <summary>
            /// nextColSpan is how many stripes of a cell remain after this page, counting the split
            /// stripe itself when it continues. Example: a cell that starts in stripe 2 with
            /// ColSpan 3 ends at 4; with the last stripe at index 3 and no split that gives 1, so
            /// its arrangement is reduced to First. Repeating cells keep their arrangement.
            /// </summary>
            private static ColumnResult<T> MarkLastColumnCells<T>(ColumnResult<T> lastColumn, bool splitLastColumn)
            {
                IEnumerable<ColumnCell<T>> cells =
                    from lastCell in lastColumn.Cells
                    let nextColSpan = lastCell.EndColumn - lastColumn.Index + (splitLastColumn ? 1 : 0)
                    let isCellSplit = nextColSpan > 0 && !lastCell.Repeat
                    select isCellSplit
                        ? lastCell.UpdateArrangement(lastCell.Arrangement & Arrangement.First)
                        : lastCell;
                return lastColumn.UpdateCells(cells);
            }

            /// <summary>
            /// For every cut, non-repeating cell of the last stripe whose result split, the stripe
            /// where it started has all its split cells reduced to First. taken indexes match
            /// stripe indexes because LayoutStripe used taken.Count as the index.
            /// </summary>
            private static void MarkSplitSpanStarts<T>(List<ColumnResult<T>> taken, ColumnResult<T> lastStripe)
            {
                foreach (ColumnCell<T> cell in lastStripe.Cells)
                {
                    if (cell.Repeat)
                        continue;
                    if (!cell.Result.IsSplit)
                        continue;
                    ColumnResult<T> firstColumn = taken[cell.StartColumn];
                    IEnumerable<ColumnCell<T>> cells = firstColumn.Cells.Select(firstCell => !firstCell.Result.IsSplit
                        ? firstCell
                        : firstCell.UpdateArrangement(firstCell.Arrangement & Arrangement.First));
                    taken[cell.StartColumn] = firstColumn.UpdateCells(cells);
                }
            }

            /// <summary>
            /// Continuation stripe for a split last stripe. Each cell continues with the stripes it
            /// still spans, including this one, and MinSize is what remains of the minimum.
            /// Example: MinSize 100 with 60 used leaves 40.
            /// </summary>
            private static Stripe<T> CreateFillStripe<T>(ColumnResult<T> lastColumn, Func<object, PageRemainder<T>> fill)
            {
                IEnumerable<Cell<T>> cells =
                    from lastCell in lastColumn.Cells
                    let nextColSpan = lastCell.EndColumn - lastColumn.Index + 1
                    select CreateContinuationCell(lastCell, nextColSpan, fill);
                return new Stripe<T>(cells, lastColumn.MinSize - lastColumn.Size);
            }

            /// <summary>
            /// Computes each next cell's start row as a running sum of row spans. Spans [1, 2, 1]
            /// build 4|3|1|0 on Cons(0); Tail drops the total 4, and Reverse gives [0, 1, 3]. A
            /// cell whose row matches an unfinished span of the last stripe is replaced by that
            /// span's continuation, with the remaining stripes as its column span.
            /// </summary>
            private static Stripe<T> MergeNextStripe<T>(Stripe<T> nextColumn, ColumnResult<T> lastColumn, Func<object, PageRemainder<T>> fill)
            {
                LazyList<int> startRows = LazyListExtensions.Reverse(nextColumn.Cells
                    .Aggregate(LazyListExtensions.Cons(0), (rows, cell) => (cell.RowSpan + rows.Head) | rows)
                    .Tail);
                Dictionary<int, ColumnCell<T>> lastCells = lastColumn.Cells.ToDictionary(c => c.StartRow);
                return new Stripe<T>(EnumerableExtensions.ZipEx<Cell<T>, int, Cell<T>>(nextColumn.Cells, LazyListExtensions.ToList(startRows), (nextCell, row) =>
                {
                    ColumnCell<T> lastCell;
                    int nextColSpan = lastCells.TryGetValue(row, out lastCell) ? lastCell.EndColumn - lastColumn.Index : 0;
                    if (nextColSpan <= 0)
                        return nextCell;
                    return CreateContinuationCell(lastCell, nextColSpan, fill);
                }), nextColumn.MinSize);
            }

            /// <summary>
            /// A repeatable cell that has finished is laid out again from its original layout with
            /// arrangement Both. Any other cell continues with its tail, or, when it has finished,
            /// with what fill builds for its item, marked Last.
            /// </summary>
            private static Cell<T> CreateContinuationCell<T>(ColumnCell<T> lastCell, int nextColSpan, Func<object, PageRemainder<T>> fill)
            {
                bool repeat = lastCell.Repeat;
                PageRemainder<T> layout;
                if (repeat)
                    layout = lastCell.Layout;
                else
                    layout = lastCell.Result.Tail ?? fill(lastCell.Item);
                Arrangement arrangement = repeat ? Arrangement.Both : Arrangement.Last;
                return new Cell<T>(layout, lastCell.Item, lastCell.RowSpan, nextColSpan, arrangement, lastCell.ArrangementPrev, repeat);
            }

            /// <summary>
            /// Lays out one stripe, giving each cell the full space. A row with no layout takes the
            /// unfinished span from the previous stripe that starts at that row. Only spans ending
            /// here and single-column cells set the stripe's size and split state; content of cells
            /// spanning several stripes is handled through Over. Any failure or page break returns
            /// a failed result at that cell.
            /// </summary>
            private static ColumnResult<T> LayoutStripe<T>(int space, Stripe<T> inputColumn, int index, ColumnResult<T> previousColumn, out bool breakBefore, out bool breakAfter)
            {
                Dictionary<int, ColumnCell<T>> spans = FunctionalExtensions
                    .IfNotNull<ColumnResult<T>, ColumnCell<T>>(previousColumn, c => c.IncompletedSpans)
                    .ToDictionary(s => s.StartRow);
                var cells = new List<ColumnCell<T>>();
                int row = 0;
                int column = index;
                int columnSize = 0;
                int minSize = inputColumn.MinSize;
                bool isSplit = false;
                breakBefore = false;
                breakAfter = false;
                for (int i = 0; i < inputColumn.Cells.Count; i++)
                {
                    Cell<T> cell = inputColumn.Cells[i];
                    if (cell.Layout == null)
                    {
                        ColumnCell<T> span = spans[row];
                        if (span.EndColumn == column)
                        {
                            isSplit |= span.Result.IsSplit;
                            columnSize = Math.Max(columnSize, span.Over);
                        }
                        cells.Add(span);
                    }
                    else
                    {
                        LayoutResult2<T> result = cell.Layout.Invoke(space);
                        if (result.IsFailed || result.IsPageBreak)
                        {
                            breakBefore = result.IsPageBreak;
                            return ColumnResult<T>.Failed(i);
                        }
                        if (result.IsPageBreakAfter)
                            breakAfter |= result.IsPageBreakAfter;
                        if (cell.ColSpan == 1)
                        {
                            isSplit |= result.IsSplit;
                            columnSize = Math.Max(columnSize, result.Size);
                        }
                        cells.Add(new ColumnCell<T>(column, row, cell, result, result.Size));
                    }
                    row += cell.RowSpan;
                }
                // An unsplit stripe is widened to its minimum as far as the space allows, and it
                // counts as split if it still falls short. Example: MinSize 80, space 50 and
                // content 30 give size 50 and a split.
                if (!isSplit)
                {
                    columnSize = Math.Max(columnSize, Math.Min(space, minSize));
                    isSplit = columnSize < minSize;
                }
                // Every cell, spans included, records this stripe's size, so Over can tell how
                // much of a span's content is still not covered.
                IEnumerable<ColumnCell<T>> accumulated = cells.Select(cell => cell.AccumulateSize(columnSize));
                return new ColumnResult<T>(column, columnSize, minSize, isSplit, accumulated);
            }

            /// <summary>
            /// Result of one stripe on one page. A failed result has only FirstFailedCellIndex set
            /// and an empty cell list; Index is the stripe's position on this page.
            /// </summary>
            internal class ColumnResult<T>
            {
                public readonly int Index;
                public readonly int Size;
                public readonly int MinSize;
                public readonly bool IsSplit;

                public static ColumnResult<T> Failed(int firstFailedCellIndex)
                {
                    return new ColumnResult<T>(firstFailedCellIndex);
                }

                public readonly IEnumerable<ColumnCell<T>> Cells = new List<ColumnCell<T>>();
                public readonly int FirstFailedCellIndex = -1;

                private ColumnResult(int firstFailedCellIndex)
                {
                    FirstFailedCellIndex = firstFailedCellIndex;
                }

                public ColumnResult(int index, int size, int minSize, bool isSplit, IEnumerable<ColumnCell<T>> cells)
                {
                    Index = index;
                    Size = size;
                    MinSize = minSize;
                    IsSplit = isSplit;
                    Cells = cells;
                }

                public ColumnResult<T> UpdateCells(IEnumerable<ColumnCell<T>> cells)
                {
                    return new ColumnResult<T>(Index, Size, MinSize, IsSplit, cells);
                }

                public ColumnResult<T> UpdateSizeAndCells(int size, IEnumerable<ColumnCell<T>> cells)
                {
                    return new ColumnResult<T>(Index, size, MinSize, IsSplit, cells);
                }

                /// <summary>
                /// Cells that reach past this stripe and still need stripes to the right.
                /// </summary>
                public IEnumerable<ColumnCell<T>> IncompletedSpans
                {
                    get { return Cells.Where(c => Index < c.EndColumn); }
                }

                public bool IsFailed
                {
                    get { return FirstFailedCellIndex > -1; }
                }

                /// <summary>
                /// Cells that started in an earlier stripe become holes; the others keep their
                /// result, with the column span cut at columnCount. Each is followed by RowSpan - 1
                /// holes, so the array has one entry per row. Example: Index 2, ColSpan 3 and
                /// columnCount 4 give a column span of 2.
                /// </summary>
                public StripeLayoutResult<T> CreateResult(int columnCount)
                {
                    IEnumerable<StripeLayoutResult<T>.Cell> cells =
                        from c in Cells
                        let colspan = Math.Min(Index + c.ColSpan, columnCount) - Index
                        let first = c.StartColumn < Index
                            ? StripeLayoutResult<T>.Cell.Hole(c.RowSpan, c.Item)
                            : StripeLayoutResult<T>.Cell.New(c.Result.Body, c.RowSpan, colspan, c.Item, c.Arrangement, c.ArrangementPrev)
                        from cell in new[] { first }.Concat(EnumerableExtensions.Repeat(StripeLayoutResult<T>.Hole, c.RowSpan - 1))
                        select cell;
                    return new StripeLayoutResult<T>(cells.ToArray(), Size);
                }
            }

            /// <summary>
            /// A cell placed in a stripe. contentSize is the size its content needs across the
            /// page, and cellSize is the sum of the stripe sizes it has covered so far. Both are
            /// kept when Arrangement changes.
            /// </summary>
            internal class ColumnCell<T>
            {
                public readonly int StartColumn;
                public readonly int StartRow;
                public readonly LayoutResult2<T> Result;
                private readonly Cell<T> cell;
                private readonly int contentSize;
                private readonly int cellSize;
                public readonly Arrangement Arrangement;

                /// <summary>
                /// Index of the last stripe the cell covers: StartColumn 2 with ColSpan 3 gives 4.
                /// </summary>
                public int EndColumn
                {
                    get { return StartColumn + ColSpan - 1; }
                }

                public int ColSpan
                {
                    get { return cell.ColSpan; }
                }

                public int RowSpan
                {
                    get { return cell.RowSpan; }
                }

                public object Item
                {
                    get { return cell.Item; }
                }

                public PageRemainder<T> Layout
                {
                    get { return cell.Layout; }
                }

                public Arrangement ArrangementPrev
                {
                    get { return cell.ArrangementPrev; }
                }

                /// <summary>
                /// A repeatable cell repeats only when its result left no tail.
                /// </summary>
                public bool Repeat
                {
                    get { return Result.Tail == null && cell.Repeatable; }
                }

                public ColumnCell(int startColumn, int startRow, Cell<T> cell, LayoutResult2<T> result, int contentSize)
                    : this(startColumn, startRow, cell, result, contentSize, 0, cell.Arrangement)
                {
                }

                private ColumnCell(int startColumn, int startRow, Cell<T> cell, LayoutResult2<T> result, int contentSize, int cellSize, Arrangement arrangement)
                {
                    StartColumn = startColumn;
                    StartRow = startRow;
                    this.cell = cell;
                    Result = result;
                    this.contentSize = contentSize;
                    this.cellSize = cellSize;
                    Arrangement = arrangement;
                }

                public ColumnCell<T> AccumulateSize(int size)
                {
                    return new ColumnCell<T>(StartColumn, StartRow, cell, Result, contentSize, cellSize + size, Arrangement);
                }

                public ColumnCell<T> UpdateArrangement(Arrangement arrangement)
                {
                    return new ColumnCell<T>(StartColumn, StartRow, cell, Result, contentSize, cellSize, arrangement);
                }

                /// <summary>
                /// Content not yet covered by the stripes crossed so far, never negative.
                /// </summary>
                public int Over
                {
                    get { return Math.Max(contentSize - cellSize, 0); }
                }
            }
        }

        private static class TextLayout2
        {
            /// <summary>
            /// Lays out a text item in a box. MinCondenseRate is divided by 100 for FullTextRange.
            /// LayoutText handles the vertical axis, and for each vertical piece a static layout of
            /// the full width builds the TextRange from both arrangements. A non-zero horizontal
            /// offset is reduced by the left padding before the content is shifted.
            /// </summary>
            public static PageRemainder<PageRemainder<LayoutItem>> Txt(
              RenderContext3 ctx,
              ITextItem textItem,
              int width,
              int height)
            {
                var contentRange = new FullTextRange(textItem, width, height, false, textItem.Style.MinCondenseRate / 100f);
                int paddingLeft = ReportItemExtensions2.ToLayoutUnits(textItem.Style.PaddingLeft);
                return LayoutText<PageRemainder<TextRange>>(ctx, contentRange, width, height,
                  (vArrangement, vsize, cntn) => LayoutCombinators.Static<TextRange>(width, new int?(), 0, (hArrangement, hspace, hoffset) =>
                  {
                      return TextRange.New(hspace, vsize,
                          ArrangementHelpers.CombineArrangements(vArrangement, hArrangement),
                          TextRangeExtensions.Offset(cntn, hoffset == 0 ? hoffset : hoffset - paddingLeft));
                  }), true);
            }

            /// <summary>
            /// Checks in order: give up when there is no space, finish at once for fixed or empty
            /// boxes, measure the text (shrink to fit, a quick one-line check, then full
            /// measurement), finish when it fits or may be cut off, and otherwise split at the
            /// characters that fit and continue with a tail. Tails have firstPass false, so later
            /// pieces get a continuation arrangement.
            /// </summary>
            private static PageRemainder<T> LayoutText<T>(
              RenderContext3 ctx,
              ITextContentRange content,
              int width,
              int height,
              Func<Arrangement, int, ITextContentRange, T> makeResult,
              bool firstPass = true)
            {
                return new PageRemainder<T>(space =>
                {
                    if (space <= 0)
                        return ResultFactory.Fail<T>();
                    bool canShrink = TextRangeExtensions.CanShrink(content);
                    bool canGrow = TextRangeExtensions.CanGrow(content);

                    // A box that cannot grow and has no height completes with size 0.
                    if (!canGrow && height <= 0)
                    {
                        return ResultFactory.Complete(0, makeResult(ArrangementHelpers.CreateArrangement(firstPass, true), 0, content));
                    }
                    if (TextRangeExtensions.IsWorkspaceVoid(content))
                    {
                        return ResultFactory.Complete(content.Height, makeResult(ArrangementHelpers.CreateArrangement(firstPass, true), content.Height,
                          TextRangeExtensions.ToEmpty(content)));
                    }
                    string text = content.Text;
                    bool textIsEmpty = string.IsNullOrEmpty(text);
                    bool shrinkToFit = TextRangeExtensions.ShrinkToFit(content);
                    // Fast path for a fixed box that neither grows nor shrinks, fits in the space
                    // and needs no shrinking or horizontal scaling: it completes at exactly its
                    // height without measuring.
                    if (!canGrow && !canShrink && space >= height && !shrinkToFit &&
                        content.ScaleX == 1f)
                    {
                        if (textIsEmpty)
                            content = TextContentRangeExtensions.AsSingleLine(content);
                        return ResultFactory.Complete(height, makeResult(ArrangementHelpers.CreateArrangement(firstPass, true), height, content));
                    }
                    bool textCanWrap = TextRangeExtensions.CanWrap(content);
                    TextMeasurement metrics = default(TextMeasurement);
                    if (shrinkToFit)
                    {
                        // Without wrapping, the line count is the number of line breaks left after
                        // trailing CR and LF are trimmed, plus one; text a, newline, b, newline
                        // gives 2. With wrapping, 0 is passed.
                        int lines = textCanWrap ? 0 : text.TrimEnd('\r', '\n').Count(c => c == '\n') + 1;
                        var shrinkResult = TextShrinker.ShrinkToFit(ctx, width, height, lines, content, text);
                        content = shrinkResult.ContentRange;
                        metrics = shrinkResult.TextMetrics;
                    }
                    // Shrunk text counts as fitted only if its measured height also fits in the
                    // space.
                    bool fitted = shrinkToFit && metrics.Fitted && metrics.Height <= space;
                    bool vertical = TextRangeExtensions.IsVertical(content);
                    bool tab = !textIsEmpty && text.Contains('\t');
                    bool singleLine = textIsEmpty || !text.Contains('\n');
                    var parent = content.Owner as ITextBox;
                    // Quick measurement for plain single-line text that is not rotated and has no
                    // shrinking, tabs, line breaks, vertical layout or scaling. Its height limit
                    // is the space when the box can grow, and otherwise the smaller of space and
                    // height.
                    if (!shrinkToFit && !canShrink && !vertical && !tab && singleLine && content.ScaleX == 1f)
                    {
                        if (parent == null || parent.Style.Angle == 0f)
                        {
                            metrics = TextRangeExtensions.OneLineRoughMeasure(content, text, width,
                              canGrow ? space : Math.Min(space, height),
                              ctx.DeviceCaps, ctx.TextMetricsProvider);
                            if (metrics.Fitted)
                            {
                                fitted = true;
                                content = TextContentRangeExtensions.AsSingleLine(content);
                            }
                        }
                    }
                    float scale = ComputeScale(ctx, content, width, height, text);
                    int firstPartOfContent = 0;
                    bool verticalPartContentAdded = false;
                    if (!fitted)
                    {
                        // Full measurement: the width is limited only for wrapping or vertical
                        // text, and the height only when the context has a section size.
                        float maxWidth = textCanWrap | vertical ? width : float.MaxValue;
                        float maxHeight = !ctx.SectionSize.HasValue ? float.MaxValue :
                            canGrow ? space : Math.Min(space, height);
                        metrics = TextRangeExtensions.Measure(TextContentRangeExtensions.Scale(content, scale), text, maxWidth, maxHeight, height,
                          ctx.DeviceCaps, ctx.TextMetricsProvider, false);
                        // For growable vertical text in a section, the unbounded height is also
                        // measured. firstPartOfContent keeps at most the section height, and
                        // verticalPartContentAdded records whether the text reaches it.
                        if (canGrow && !textIsEmpty && vertical && ctx.SectionSize.HasValue)
                        {
                            TextMeasurement fullMetrics = TextRangeExtensions.Measure(content, text, width, float.MaxValue, height,
                                ctx.DeviceCaps, ctx.TextMetricsProvider, false);
                            int sectionHeight = ctx.SectionSize.Value.Height;
                            firstPartOfContent = Math.Min(sectionHeight, fullMetrics.Height);
                            verticalPartContentAdded = fullMetrics.Height >= sectionHeight;
                        }
                    }
                    int lineHeight = metrics.Height;
                    int boxHeight = height;
                    bool measuredFitted = metrics.Fitted;
                    bool isAllVisible = measuredFitted && lineHeight <= boxHeight;
                    int count = lineHeight;
                    // Text that fits but is taller than the space inside a cell moves whole to the
                    // next page instead of being cut.
                    if (measuredFitted && !textIsEmpty && lineHeight > space && CellContextExtensions.InsideCell(ctx))
                        return ResultFactory.PageBreak(LayoutText(ctx, content, width, height, makeResult, firstPass));
                    // Text measured as one wrapped line is switched to single-line content.
                    if (metrics.LinesFilled == 1 && measuredFitted && !vertical && textCanWrap &&
                        !tab && !content.IsSingleLine)
                        content = TextContentRangeExtensions.AsSingleLine(content);
                    content = TextContentRangeExtensions.Scale(content, scale);
                    // The piece completes when the text fits and may shrink, when it fits and the
                    // box fits in the space, when the box cannot grow and fits, when vertical text
                    // did not fit, or when nothing fit although the box fits.
                    if (measuredFitted && canShrink || (measuredFitted && space >= boxHeight || (!canGrow &&
                        boxHeight <= space || vertical && !measuredFitted || space >= boxHeight &&
                          metrics.CharactersFitted == 0)))
                    {
                        // The reported size is the box height when all text is visible and the box
                        // may not shrink, or when some text is hidden and the box may not grow;
                        // otherwise it is the measured height. Example: measured 30 in a box of 50
                        // that can shrink reports 30.
                        if (isAllVisible && !canShrink || !isAllVisible && !canGrow)
                            count = boxHeight;
                        return ResultFactory.Complete(count, makeResult(ArrangementHelpers.CreateArrangement(firstPass, true), count, content));
                    }

                    // Splits the content after the characters that fitted.
                    ITextContentRange[] stringParts = TextRangeExtensions.Split(content, metrics.CharactersFitted);

                    // If none of the text fitted, the piece fails.
                    if (stringParts.Length == 2 && stringParts[1].Text == text && !string.IsNullOrEmpty(text))
                        return ResultFactory.Fail<T>();
                    // Unfitted text whose first part is empty moves to the next page whole.
                    if (!measuredFitted && string.IsNullOrEmpty(stringParts[0].Text))
                    {
                        return ResultFactory.PageBreak(LayoutText(ctx, content,
                          width, height, makeResult, firstPass));
                    }
                    // A split piece uses all of the space. The tail gets the box height that is
                    // left, so a box of 100 on space 60 leaves 40. For vertical section text, the
                    // tail gets firstPartOfContent, or there is no tail when the text did not
                    // reach the section height.
                    count = space;
                    PageRemainder<T> layout = firstPartOfContent == 0
                            ? LayoutText(ctx, stringParts[1], width, boxHeight - count, makeResult, false)
                            : !verticalPartContentAdded
                                ? null
                                : LayoutText(ctx, stringParts[1], width, firstPartOfContent, makeResult, false);
                    return ResultFactory.SplitOrComplete(count,
                      makeResult(ArrangementHelpers.CreateArrangement(firstPass, layout == null), count, stringParts[0]), layout);
                });
            }

            /// <summary>
            /// Horizontal scale for the text. It is 1 when ScaleX is 1 or the unscaled text fits in
            /// the width less horizontal margins and borders, and ScaleX itself for an
            /// OffsetTextRange. Otherwise it is the available width over the measured width, but
            /// never below ScaleX. Example: available 90 and measured 120 give 0.75; with ScaleX
            /// 0.8 the result is 0.8.
            /// </summary>
            private static float ComputeScale(RenderContext3 ctx, ITextContentRange content, int width, int height, string text)
            {
                float scaleX = content.ScaleX;
                if (scaleX == 1f)
                    return 1f;
                if (content is OffsetTextRange)
                    return content.ScaleX;
                var owner = content.Owner as ITextItem;
                if (owner == null)
                    throw new InvalidOperationException("Invalid ITextItem for IContentRange");
                float margins = StyleExtensions.HorzMarginsAndBorders(owner.Style);
                int availableWidth = (int)(width - margins);
                TextMeasurement metrics = TextRangeExtensions.Measure(content, text, float.MaxValue, float.MaxValue, height, ctx.DeviceCaps, ctx.TextMetricsProvider, true);
                if (metrics.Width <= availableWidth)
                    return 1f;
                float ratio = (float)availableWidth / (float)metrics.Width;
                return ratio < scaleX ? scaleX : ratio;
            }
        }

        /// <summary>
        /// Covariant in T, so items with a derived body type can be passed where a base body type
        /// is expected.
        /// </summary>
        public interface ICanvasItem<out T>
        {
            Rect<int> Bounds { get; }

            T Body { get; }

            bool IsHelper { get; }
        }

        /// <summary>
        /// Receives the page size, whether the last stripe split, the break-after flag, the
        /// laid-out stripes, and the stripes left, which are null when none remain.
        /// </summary>
        public delegate LayoutResult2<TR> LayoutResultMaker<TI, out TR>(int size, bool lastSplits, bool breakAfter, IList<StripeLayoutResult<TI>> taken, LazyList<Stripe<TI>> remained);

        /// <summary>
        /// Results of one page slice. Header and Footer are null when the page part has no header
        /// or footer.
        /// </summary>
        public struct PageResult<TSection>
        {
            public int Width;
            public int Height;
            public LayoutResult2<TSection> Header;
            public LayoutResult2<TSection> Body;
            public LayoutResult2<TSection> Footer;
        }
    }
}
