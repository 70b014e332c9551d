/*
 * Turns layout grids into the tables that chart rendering reads, and builds grids from paged
 * layout results. Recursive walks over GridCell4, GridCellList and GridSegment elements gather
 * three things: section starts by row index, per-row heights, and per-column cell lists paired
 * with column widths. The height and column walks stack the children of a Column-direction list
 * down the rows and place other lists' children side by side. MakeCol and GridRow2 assemble column
 * and row lists from child layouts, and GridRow2 uses a filler callback to decide what each cell
 * continues with after a cut. InCell wraps a layout in a one-row cell that can be held to a
 * minimum height across pages, and InHeader wraps laid-out header stripes in a segment that fills
 * its own columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Layout.GridStructs;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Holds no fields, so every method works only on its arguments.
    /// </summary>
    static class GridLayoutHelper
    {
        /// <summary>
        /// Runs a reversed pass and then a forward pass into the same dictionary. Both passes give
        /// each cell the same row index, so where they write the same key the forward pass's entry
        /// is the one that remains. Keys are the first rows of cell lists whose item is an
        /// ISectionRegion with NewSection set.
        /// </summary>
        public static IDictionary<int, ISectionRegion> CollectionRowSections (GridElement<PageRemainder<LayoutItem>> r)
        {
            var sections = new Dictionary<int, ISectionRegion>();
            CollectionRowSections(r, sections, 0, true);
            CollectionRowSections(r, sections, 0);
            return sections;
        }

        /// <summary>
        /// Only GridCellList nodes are examined; cells and segments reach the switch, match no case
        /// and add nothing. Row indices advance by each child's RowSpan whatever the list's
        /// direction.
        /// </summary>
        static void CollectionRowSections (GridElement<PageRemainder<LayoutItem>> r, IDictionary<int, ISectionRegion> sections, int rowIndex, bool isReverse = false)
        {
            switch (r) {
                case GridCellList<PageRemainder<LayoutItem>> i: {
                    if (i.Item is ISectionRegion sd && sd.NewSection)
                        sections[rowIndex] = sd;

                    // The reversed pass visits the cells from the last, each at its own row index.
                    var iCells = isReverse
                        ? i.Cells.Reverse()
                        : i.Cells;
                    // Starting at the end of the list's span and subtracting each child's span
                    // before recursing gives the same start rows as the forward pass. For child
                    // spans 2 and 3 from row 0, the forward pass uses rows 0 and 2; the reversed
                    // pass starts at 5, visits the last child at 5-3=2 and then the first at
                    // 2-2=0.
                    if (isReverse)
                        rowIndex += i.Cells.Sum(c => c.RowSpan);

                    foreach (var v in iCells) {
                        if (isReverse)
                            rowIndex -= v.RowSpan;
                        CollectionRowSections(v, sections, rowIndex, isReverse);
                        if (!isReverse)
                            rowIndex += v.RowSpan;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns one height per row of r, found by raising row entries until they fit each cell.
        /// The array starts at zero, so rows that no cell reaches stay 0.
        /// </summary>
        public static int[] CollectRowHeights(GridElement<PageRemainder<LayoutItem>> r)
        {
            var heights = new int[r.RowSpan];
            CollectRowHeights(r, heights, 0);
            return heights;
        }

        static void CollectRowHeights(GridElement<PageRemainder<LayoutItem>> r, int[] heights, int rowIndex)
        {
            switch(r) {
                case GridCell4<PageRemainder<LayoutItem>> c:
                    // A single-row cell can only raise its own row's height, never lower it.
                    if (c.RowSpan == 1) {
                        heights[rowIndex] = Math.Max(heights[rowIndex], c.Size);
                        return;
                    }

                    // A spanning cell adds only what its covered rows still lack, and puts all of
                    // it on its last row. With heights [10, 20] and a two-row cell of size 45, the
                    // covered sum is 30, so the last row grows by 15 to give [10, 35]. Cells with
                    // zero or negative span add nothing.
                    if (c.RowSpan > 1) {
                        var full = SumRange(heights, rowIndex, r.RowSpan);
                        var diff = r.Size - full;
                        if(diff > 0) {
                            var lastRow = rowIndex + r.RowSpan - 1;
                            heights[lastRow] += diff;
                        }
                    }
                    return;
                case GridCellList<PageRemainder<LayoutItem>> i: {
                    // Row-direction children sit side by side and all start at the same row; they
                    // are visited last to first. Order matters because spanning cells only top up
                    // heights already gathered. A spanning cell seen before its single-row
                    // neighbours can therefore leave its last row taller than the [10, 35] case
                    // above.
                    if(i.Direction == GridDirection.Row) {
                        foreach(var v in i.Cells.Reverse())
                            CollectRowHeights(v, heights, rowIndex);
                    }
                    else if(i.Direction == GridDirection.Column) {
                        foreach(var v in i.Cells)
                        {
                            CollectRowHeights(v, heights, rowIndex);
                            rowIndex += v.RowSpan;
                        }
                    }
                    return;
                }
                // A segment supplies its rows' heights directly, and CopyTo overwrites the entries
                // from rowIndex onward instead of taking the maximum.
                case GridSegment<PageRemainder<LayoutItem>> h:
                    h.GetHeights().CopyTo(heights, rowIndex);
                    return;
            }
        }

        /// <summary>
        /// Sums spanCount entries starting at start. A zero or negative count gives 0, and a range
        /// past the array's end throws IndexOutOfRangeException.
        /// </summary>
        public static int SumRange(int[] widths, int start, int spanCount)
        {
            var sum = 0;
            for(var i=0;i<spanCount;i++)
            {
                sum += widths[start+i];
            }
            return sum;
        }

        /// <summary>
        /// Builds one cell list per column of data, then pairs each list with its width. In
        /// right-to-left mode the cells already sit at mirrored columns, so the widths are reversed
        /// to line up with them.
        /// </summary>
        public static LazyList<CanvasLayoutExtensions.Stripe<T>> FillColumnData<T>(GridElement<PageRemainder<T>> data, int[] widths, bool rtl = false)
        {
            var columns = Enumerable.Range(0, data.ColSpan).Select(i => new List<CanvasLayoutExtensions.Cell<T>>()).ToArray();//do not use lazyliot version of Range for optimization
            FillColumnData<T>(columns, 0, 0, data, rtl);
            var widths2 = !rtl ? (IEnumerable<int>)widths : Enumerable.Reverse(widths);
            var zipped = columns.ZipEx(widths2, (x, y) => new CanvasLayoutExtensions.Stripe<T>(x, y));
            return zipped.ToLazyList();
        }

        /// <summary>
        /// Appends cells to the column lists in visit order, so within a column they appear in the
        /// order the traversal reaches them. c is the current column; r is the current row, which
        /// is advanced for stacked children but is not read by the cell case.
        /// </summary>
        static void FillColumnData<T0> (List<CanvasLayoutExtensions.Cell<T0>>[] columns, int r, int c, GridElement<PageRemainder<T0>> cell, bool rtl)
        {
            switch (cell) {
            case GridCell4<PageRemainder<T0>> g:
                // Rejects cells with no rows or no columns, and cells that would run past the last
                // column, before any column list is changed.
                if (cell.ColSpan <= 0 || c + cell.ColSpan > columns.Length || cell.RowSpan <= 0) throw new ArgumentOutOfRangeException("cell");

                // Mirroring maps a cell's span onto the reversed columns. With 5 columns, a 2-wide
                // cell at column 1 covers columns 1 and 2, so it lands at 5-1-1-1 = 2 and covers
                // columns 2 and 3.
                var cl = rtl
                    ? columns.Length - (cell.ColSpan - 1) - c - 1
                    : c;

                columns[cl].Add(new CanvasLayoutExtensions.Cell<T0>(g.Content, g.Item, cell.RowSpan, cell.ColSpan, Arrangement.Both, g.Arrangement, false));

                // Each further column the cell covers gets a one-column placeholder with null
                // content and the same item, so every column list sees the rows the cell occupies.
                // The one placeholder instance is added to all of them.
                var hole = new CanvasLayoutExtensions.Cell<T0>(null, g.Item, cell.RowSpan, 1, Arrangement.Both, g.Arrangement, false);
                for (var w = 1; w < cell.ColSpan; w++) {
                    columns[cl + w].Add(hole);
                }
                break;
            case GridCellList<PageRemainder<T0>> s:
                foreach (var cl0 in s.Cells) {
                    FillColumnData<T0>(columns, r, c, cl0, rtl);
                    // Column-direction children are stacked, so the next one starts further down.
                    // Any other direction moves the next child to the right by the previous
                    // child's span.
                    if(s.Direction == GridDirection.Column)
                        r += cl0.RowSpan;
                    else
                        c += cl0.ColSpan;
                }
                break;
            case GridSegment<PageRemainder<T0>> h:
                // A segment places its own cells, and the identity mapping keeps the content type
                // T0.
                h.FillColumns(columns, x => x, rtl);
                break;
            }
        }

        public static GridElement<T> MakeCol<T>(int size, LazyList<LayoutResult2<GridElement<T>>> rr)
            => MakeCol(size, rr, null);

        public static GridElement<T> MakeCol<T>(int size, LazyList<LayoutResult2<GridElement<T>>> rr, object item)
            => MakeCol(size, rr.Select(r => r.Body), item);

        /// <summary>
        /// Stacks the child elements into one Column-direction list; a null list gives null. Its
        /// row span is the sum of the children's spans and its column span is the widest child's,
        /// so children of 1 and 2 rows and 3 and 4 columns give a 3-row, 4-column list.
        /// </summary>
        public static GridElement<T> MakeCol<T>(int size, LazyList<GridElement<T>> rr, object item = null)
        {
            if(rr == null) return null;
            var sum = rr.Sum(r => r.RowSpan);
            var max = rr.Max(r => r.ColSpan);
            return new GridCellList<T>(rr, GridDirection.Column, size, sum, max, item);
        }

        /// <summary>
        /// Lays out a row of cells side by side through Chop. The first function decides, for each
        /// child slice, what that child continues with once the row is cut. The second joins the
        /// placed slices into a Row-direction list of the given size.
        /// </summary>
        public static PageRemainder<GridElement<T>> GridRow2<T>(LazyList<PageRemainder<GridElement<T>>> items, Func<object, PageRemainder<T>> filler, object item = null)
        {
            if(items == null) return null;
            var row = 
                LayoutCombinators.Chop<GridElement<T>, GridCellList<T>>(
                    items,
                    // first phase: split whatever can be split to get at least one sub-row
                    slices => 
                        slices.Zip<LayoutResult2<GridElement<T>>, PageRemainder<GridElement<T>>, PageRemainder<GridElement<T>>>(items, (slice, layout) => {
                            // A repeatable cell that was not split restarts its original layout,
                            // so its content appears again after the cut. A cell that was neither
                            // split nor repeatable continues with filler content for its item,
                            // marked Last and not repeatable.
                            var cell = slice.Body as GridCell4<T>;
                            if(cell != null) {
                                if(slice.IsSplit)
                                    // cell is actually split, we can't re-split it... so, we replace it with a continuation from next layout
                                    return slice.Tail.Select(r => ((GridCell4<T>)r.Body).UpdateArrangementAndRepeatable(Arrangement.Last, false));

                                if(cell.Repeatable)
                                    return layout.Select(r => r.Body);
                                
                                // no repeatable and no split: non-continuable content yet
                                // return a stub
                                return filler(cell.Item).Select(r => new GridCell4<T>(r.Body, r.Size, cell.RowSpan, cell.ColSpan, cell.Item, Arrangement.Last, false));
                            }
                            
                            // A nested grid that was split continues with its own tail. One that
                            // fitted continues with a row of filler cells built from its leaf
                            // cells by EnumerateContinuationRows.
                            if(slice.IsSplit) return slice.Tail;

                            return GridRow2(EnumerateContinuationRows(slice.Body, filler).ToLazyList(), filler);
                        }),
                    // second phase: build stretchy column, consisting of split sub-rows
                    (size, slices) => {
                        // The joined row is as wide as all its slices together and as tall as its
                        // tallest slice, and every slice is stretched to that row span.
                        var width = slices.Sum(s => s.Body.ColSpan);
                        var rowspan = slices.Max(s => s.Body.RowSpan);
                        var allCompleted = slices.All(r => r.IsCompleted);
                        return new GridCellList<T>(slices.Select(s => {
                            var updated = s.Body.UpdateRowSpan(rowspan);
                            var sh = updated as GridCell4<T>;
                            if(sh != null) {
                                // A cell keeps its arrangement when every slice completed, or when
                                // it fitted and will be repeated. Otherwise masking with First
                                // drops every other arrangement bit, because the row goes on after
                                // the cut.
                                if(allCompleted || !s.IsSplit && sh.Repeatable)
                                    return sh;

                                return sh.UpdateArrangement(sh.Arrangement & Arrangement.First);
                            }

                            // A nested grid that fitted while some sibling did not has its closing
                            // cells masked the same way through MarkSpecial.
                            if(!allCompleted && !s.IsSplit)
                                return MarkSpecial(updated);

                            return updated;
                        }), GridDirection.Row, size, rowspan, width, item);
                    }
                );
            return row;
        }

        /// <summary>
        /// Yields the filler rows that continue a nested grid. Each child of a Row-direction list
        /// contributes its own, and a Column-direction list contributes only those of its last
        /// child. A cell yields one filler layout spanning the cell's rows and columns, marked Last
        /// and not repeatable, and other element kinds yield nothing.
        /// </summary>
        static IEnumerable<PageRemainder<GridElement<T0>>> EnumerateContinuationRows<T0>(GridElement<T0> gridElement, Func<object, PageRemainder<T0>> filler)
        {
            var list = gridElement as GridCellList<T0>;
            if(list != null) {
                if(list.Direction == GridDirection.Row) {
                    foreach(var rowLayout in Enumerable.SelectMany(list.Cells, element => EnumerateContinuationRows(element, filler)))
                        yield return rowLayout;
                }
                else if(list.Direction == GridDirection.Column) {
                    foreach(var rowLayout in EnumerateContinuationRows(list.Cells.Last().Head, filler))
                        yield return rowLayout;
                }
                yield break;
            }

            var cell = gridElement as GridCell4<T0>;
            if(cell != null)
                yield return filler(cell.Item).Select(r => new GridCell4<T0>(r.Body, r.Size, cell.RowSpan, cell.ColSpan, cell.Item, Arrangement.Last, false));
        }

        /// <summary>
        /// Applies the First mask to the cells that close a grid: every child of a Row-direction
        /// list, only the last child of a Column-direction list, and a cell itself. Other elements,
        /// including lists of any other direction, come back unchanged.
        /// </summary>
        static GridElement<T0> MarkSpecial<T0>(GridElement<T0> gridElement)
        {
            var list = gridElement as GridCellList<T0>;
            if(list != null) {
                if(list.Direction == GridDirection.Row)
                    return list.UpdateElements(list.Cells.Select(MarkSpecial<T0>));

                if(list.Direction == GridDirection.Column) {
                    var last = list.Cells.Last().Head;
                    return list.UpdateElements(list.Cells.Take(list.Cells.Count() - 1) | LazyListExtensions.Cons(MarkSpecial(last)));
                }
            }

            var cell = gridElement as GridCell4<T0>;
            if(cell != null)
                return cell.UpdateArrangement(cell.Arrangement & Arrangement.First);

            return gridElement;
        }

        /// <summary>
        /// Wraps a layout as a one-row cell that is hspan columns wide. With minSize 0 or
        /// canShrink, the cell takes only the height its content needs. Otherwise the wrapper below
        /// holds it to at least minSize, across pages if necessary.
        /// </summary>
        public static PageRemainder<GridElement<T>> InCell<T>(object item, PageRemainder<T> layout, int hspan, int minSize = 0, Func<object, PageRemainder<T>> filler = null, bool repeatable = true, bool canShrink = false)
        {
            var cell = layout.Select(r => new GridCell4<T>(r.Body, r.Size, 1, hspan, item, Arrangement.Both, repeatable));
            if(minSize == 0 | canShrink) return cell;
            return InCell(cell, filler, minSize);
        }

        /// <summary>
        /// Returns a layout that, given res of available space, runs the inner layout and grows the
        /// result to minSize. Cells already at least minSize tall pass through unchanged.
        /// </summary>
        static PageRemainder<GridElement<T>> InCell<T>(PageRemainder<GridCell4<T>> layout, Func<object, PageRemainder<T>> filler, int minSize)
            => res => {
                var slice = layout(res);
                if(slice.IsFailed) return slice; // terminal error. No lower limit on space to perform better error diagnostics.
                if(slice.IsPageBreak) return slice; // same thing applies to page breaks (it is not reasonable to set an error value in QuaveRen PageBreak, as of v11)

                var cell = slice.Body;

                if(cell.Size >= minSize) return slice;

                // When the space allows, the cell is stretched to exactly minSize. It keeps
                // whether it completed, completed with a page break after, or split.
                if(res >= minSize) {
                    if(slice.IsCompleted)
                        return slice.IsPageBreakAfter
                            ? ResultFactory.PageBreakAfter(minSize, cell.UpdateSize(minSize))
                            : ResultFactory.Complete(minSize, cell.UpdateSize(minSize));

                    return ResultFactory.Split(minSize, cell.UpdateSize(minSize), slice.Tail);
                }

                // Otherwise the cell takes all of res, and the rest of the minimum, minSize - res,
                // moves to the continuation. With minSize 100, res 60 and completed content of
                // size 40, this returns a piece 60 high, followed by filler content for the item
                // that must reach 40 more. A page break after the content is kept on that
                // continuation.
                if(slice.IsCompleted) {
                    // Bad luck!
                    // The piece of content that requires atomic chopping (minSize > 0) is too large, so it would not fit any region.
                    // We chop it into the maximal available pieces, so the layout engine can make at least some progress.
                    return ResultFactory.Split<GridElement<T>>(res, cell.UpdateSize(res), slice.IsPageBreakAfter
                        ? InCell(filler(cell.Item).Select(s => cell.UpdateContentAndSize(s.Body, s.Size)), filler, minSize - res).PageBreakAfter()
                        : InCell(filler(cell.Item).Select(s => cell.UpdateContentAndSize(s.Body, s.Size)), filler, minSize - res) 
                    );
                }

                // Split content continues with its own tail, under the same reduced minimum.
                return ResultFactory.Split<GridElement<T>>(res, cell.UpdateSize(res), InCell(slice.Tail, filler, minSize - res));
            };

        /// <summary>
        /// Wraps laid-out header stripes in a grid segment of size 0 with one row per stripe. The
        /// width passed as the column span is the sum of the first stripe's RowSpan values, so in
        /// header stripes RowSpan counts columns.
        /// </summary>
        public static GridElement<PageRemainder<T>> InHeader<T>(IList<CanvasLayoutExtensions.StripeLayoutResult<PageRemainder<T>>> headerRows, int cornerColumnCount)
        {
            var width = headerRows[0].Cells.Sum(cell => cell.RowSpan);
            return new StripeHeaderGrid<T>(headerRows, cornerColumnCount, 0, headerRows.Count, width);
        }

        class StripeHeaderGrid<T0> : GridSegment<PageRemainder<T0>>
        {
            private readonly IList<CanvasLayoutExtensions.StripeLayoutResult<PageRemainder<T0>>> _headerRows;
            private readonly int _cornerColumnCount;

            public StripeHeaderGrid(IList<CanvasLayoutExtensions.StripeLayoutResult<PageRemainder<T0>>> headerRows, int cornerColumnCount, int size, int rowSpan, int colSpan) : base(size, rowSpan, colSpan)
            {
                _headerRows = headerRows;
                _cornerColumnCount = cornerColumnCount;
            }

            public override GridElement<PageRemainder<T0>> UpdateRowSpan(int rowSpan)
                => new StripeHeaderGrid<T0>(_headerRows, _cornerColumnCount, Size, rowSpan, ColSpan);

            /// <summary>
            /// Returns one height per header stripe, which CollectRowHeights copies into the grid's
            /// row heights.
            /// </summary>
            public override int[] GetHeights()
                => _headerRows.Select(result => result.Size).ToArray();

            /// <summary>
            /// Builds a column-by-row table of the header cells first, then adds each column's
            /// cells from top to bottom, so a column lists its header cells in stripe order. Cell
            /// is built with ColSpan and RowSpan in the opposite order from FillColumnData,
            /// matching the header stripes' transposed spans.
            /// </summary>
            public override void FillColumns<TR>(List<CanvasLayoutExtensions.Cell<TR>>[] columns, Func<PageRemainder<T0>, PageRemainder<TR>> mk, bool rtl)
            {
                int width = _headerRows[0].Cells.Sum(cell => cell.RowSpan);
                var height = _headerRows.Count;
                var s0out = new CanvasLayoutExtensions.Cell<TR>[width][];
                for(int t=0;t<width;t++)
                    s0out[t] = new CanvasLayoutExtensions.Cell<TR>[height];
                for (var j = 0; j < _headerRows.Count; j++)
                {
                    var row = _headerRows[j];
                    var cx = 0;
                    foreach (var cell in row.Cells)
                    {
                        // Placeholder cells are not written, but cx still advances past them, so
                        // later cells keep their positions.
                        if (!cell.IsHole())
                        {
                            // Uses the same mirroring as FillColumnData, computed against the
                            // header's own width.
                            var cl = rtl
                                ? width - (cell.RowSpan - 1) - cx - 1
                                : cx;

                            // The last argument is true for cells starting at or past the corner
                            // columns. The further columns a cell covers get one-column
                            // placeholders with no content.
                            s0out[cl][j] = new CanvasLayoutExtensions.Cell<TR>(mk(cell.Body), cell.Item, cell.ColSpan, cell.RowSpan, Arrangement.Both, cell.Arrangement, cx >= _cornerColumnCount);
                            for (var h = 1; h < cell.RowSpan; h++)
                            {
                                s0out[cl + h][j] = new CanvasLayoutExtensions.Cell<TR>(null, cell.Item, cell.ColSpan, 1, Arrangement.Both, cell.Arrangement, cx >= _cornerColumnCount);
                            }
                        }
                        cx += cell.RowSpan;
                    }
                }

                for (var i=0;i<width; i++)
                {
                    for (var j = 0; j < height; j++)
                    {
                        var c = s0out[i][j];
                        if (!c.IsEmpty)
                        {
                            columns[i].Add(c);
                        }
                    }
                }
            }

            public override string ToString()
                => $"Header len={Size} ({string.Join(",", _headerRows.Select(r => r.ToString()).ToArray())})";
        }
    }
}
