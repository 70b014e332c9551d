/*
 * Builds the lazy page layout of a matrix: a header block (corner plus column-member headers) over
 * a body of row-member rows, then splits the result into columns that become grid fragments. The
 * constructor computes visible leaf members and the layout-unit sizes of body columns, header rows
 * and header columns, which every later method reads. BuildLayout is the entry point: it lays out
 * the header, recursively lays out row and column member trees, repeats the header with the body,
 * and maps each first-pass result through column layout. Bookmarks for members are registered as
 * the trees are walked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Layout.GridStructs;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.QuaveRen.Layout.L2;

namespace GrapeCity.QuaveRen.Layout
{
    /// <summary>
    /// Holds the size arrays shared by the header and body builders so header widths always come
    /// from the same body column widths.
    /// </summary>
    internal sealed class MatrixImpl
    {
        private readonly LayoutScope _context;
        private readonly IMatrix _matrix;
        /// <summary>
        /// Maps visible leaf members to cell indices; its column order defines the order of
        /// _bodyColumnWidths.
        /// </summary>
        private readonly VisibleCells _cells;
        /// <summary>
        /// One entry per visible leaf column, indexed by position in that leaf order, in layout
        /// units.
        /// </summary>
        private readonly int[] _bodyColumnWidths;
        /// <summary>
        /// Heights of the header rows, one per column grouping; its length is also the number of
        /// corner rows.
        /// </summary>
        private readonly int[] _headerRowHeights;
        /// <summary>
        /// Widths of the row-header columns, one per row grouping; its length is the corner's
        /// column span.
        /// </summary>
        private readonly int[] _headerColumnWidths;

        public MatrixImpl(LayoutScope context, IMatrix matrix)
        {
            _context = context;
            _matrix = matrix;
            _cells = new VisibleCells(matrix, matrix.CellCollection);
            _bodyColumnWidths = _cells.GetColumnWidths().Select(size => size.ToLayoutUnits()).ToArray();
            _headerRowHeights = matrix.ColumnGroupings.Select(g => g.Length.ToLayoutUnits()).ToArray();
            _headerColumnWidths = matrix.RowGroupings.Select(g => g.Length.ToLayoutUnits()).ToArray();
        }

        /// <summary>
        /// The returned function yields one fragment function per pass-1 result, each produced by
        /// column layout over header-plus-body widths.
        /// </summary>
        public LFunc<LFunc<IFragment>> BuildLayout()
        {
            var matrix = _matrix;
            // Row-header columns come first, then body columns, matching the cell order produced
            // for each row.
            var allColumnWidths = _headerColumnWidths.Concat(_bodyColumnWidths).ToArray();

            var layout = KeepTogether(
                LayoutCornerAndColumnHeaders(matrix).Stack(GridImpl.MakeCol)
            );
            var memberLayouts = LayoutRowMembers(matrix.RowMemberCollection);
            // With no row members or no columns at all, the matrix still occupies its declared
            // width and height as one divisible empty fragment.
            if (memberLayouts.Count == 0 || allColumnWidths.Count() == 0)
                return L2.VerticalStack(LazyList.Cons(L2.Divisible<IFragment>(
                    matrix.Width.ToLayoutUnits(), matrix.Height.ToLayoutUnits(),
                    (w, h) => EmptyFragment.Instance)), matrix);
            // Page breaks at the very start of the body are suppressed according to the matrix's
            // PageBreakAtStart setting.
            var layoutBody = L.SuppressPageBreaks(memberLayouts.CellRows, matrix.PageBreakAtStart);
            // Repeats the header above the body; the combiner stacks the header result and body
            // result, either possibly absent, into one column.
            var resultStream = layout.Repeat(
                layoutBody, (size, r, r2) => GridImpl.MakeCol(size, r.ConsOrNil() | r2.ConsOrNil()), false, 0, true);
            // Gives each grid cell a zero-sized filler built from the report item, used where a
            // cell has no content.
            Func<object, LFunc<IFragment>> fillerFor = item => FillFragment.New(new Filler(item as IReportItem), 0, 0).Empty();
            var columnsBeforeRowHeadersCount = CalculateColumnsBeforeRowHeadersCount(matrix);
            var totalHeaderColumnsWidth = _headerColumnWidths.Length;
            var totalHeight = (_context.SectionSize ?? Size<int>.Empty).Width;
            var rtl = matrix.LayoutDirection == GrapeCity.QuaveRen.PageReportModel.LayoutDirection.RTL;
            var options = L2.GridCellsOptions.New(
                _context, fillerFor, rtl, totalHeight, true, totalHeaderColumnsWidth, columnsBeforeRowHeadersCount);
            // The row sections are computed once per pass-1 result and reused by every
            // GridFragment created for it.
            return resultStream.Select(pass1Result => (pass1Result: pass1Result, reportSections: pass1Result.CollectionRowSections())).Select(
                _ => L2.LayoutColumns(
                        _.pass1Result.FillColumnData(allColumnWidths, rtl), options,
                        (width, coll) => new GridFragment(_matrix, width, _.pass1Result.Size, coll, _.pass1Result.CollectRowHeights(), _.reportSections))
            );
        }

        /// <summary>
        /// The header is kept together within the section height unless galley mode is on, where
        /// pages are not split.
        /// </summary>
        private LFunc<IGridElement<LFunc<IFragment>>> KeepTogether(LFunc<IGridElement<LFunc<IFragment>>> layout)
        {
            if (_context.GalleyMode)
            {
                return layout;
            }
            return layout.KeepTogether(_context.SectionHeight, r => r.Body);
        }

        /// <summary>
        /// Counts the visible leaf columns that precede the row headers, or 0 when
        /// GroupsBeforeRowHeaders is 0 or the first column member is static.
        /// </summary>
        private static int CalculateColumnsBeforeRowHeadersCount(IMatrix matrix)
        {
            var result = matrix.GroupsBeforeRowHeaders;
            if (result == 0)
                return result;
            var columns = matrix.ColumnMemberCollection;

            // if first group is static it cannot be excluded
            var head = columns.First();
            if (head.IsStatic)
                return 0;

            var tail = columns.Last();
            // A total member at either end is folded into its neighbour, so the first or last
            // group's width grows by one.
            var cols = columns.Count(m => !m.IsTotal);
            var widths = Enumerable.Repeat(1, cols).ToList();
            if (head.IsTotal)
            {
                widths[0]++;
            }
            if (tail.IsTotal)
            {
                widths[cols - 1]++;
            }
            // Example: members [Total, G1, G2] with GroupsBeforeRowHeaders 1 give widths [2, 1],
            // so 2 top-level members (Total and G1) are taken.
            var groupsToWidth = widths.Take(result).Sum();
            // Only the visible, non-hidden leaves of the taken members are counted, since those
            // are the actual columns.
            var forHeaders = columns.Take(groupsToWidth).CollectLeafNodes(x => x.Children == null || x.Children.Count == 0, x => x.Children?.VisibilityFilter()).Where(m => !m.Hidden);
            return forHeaders.Count();
        }

        /// <summary>
        /// Joins each corner row with the column-header row at the same depth and pairs it with its
        /// header row height into a stripe.
        /// </summary>
        private LazyList<LFunc<IGridElement<LFunc<IFragment>>>> LayoutCornerAndColumnHeaders(IMatrix matrix)
        {
            var cornerColumnSizes = _headerColumnWidths;
            var cornerRowSizes = _headerRowHeights;
            var cornerRows = LayoutCorner(matrix.Corner, cornerRowSizes, cornerColumnSizes);
            var columnHeaders = LayoutColumnHeaders(matrix.ColumnMemberCollection);
            if (columnHeaders == null)
            {
                return null;
            }
            var allCells =
                cornerRows.Zip(
                    columnHeaders, (cornerCells, columnCells) => cornerCells.Concat(columnCells)
                ).Zip(cornerRowSizes.ToLazyList(), (cells, size) => new Stripe<LFunc<IFragment>>(cells, size));
            var options = L2.GridCellsOptions.New(_context, Empty);
            // A null result means there is no header, so nothing is repeated above the body.
            return allCells.IsEmpty() || allCells.Count() == 0
                ? null
                : LazyList.Cons(L2.GridCells(allCells, options, (height, rows) => rows.InHeader(cornerColumnSizes.Length)));
        }

        /// <summary>
        /// Applies Empty twice to lift the filler fragment into the doubly nested layout function
        /// the grid cell options expect.
        /// </summary>
        private static LFunc<LFunc<IFragment>> Empty(object item) => FillFragment.New(new Filler(item as IReportItem), 0, 0).Empty().Empty();

        /// <summary>
        /// Returns one entry per header row; when there is no corner item every entry stays null.
        /// </summary>
        private LazyList<LazyList<Cell<LFunc<IFragment>>>> LayoutCorner(IReportItem corner, int[] cornerRowSizes, int[] cornerColSizes)
        {
            var cornerRows = new LazyList<Cell<LFunc<IFragment>>>[cornerRowSizes.Length];
            if (corner != null)
            {
                var cornerWidth = GridImpl.SumRange(cornerColSizes, 0, cornerColSizes.Length);
                var cornerHeight = GridImpl.SumRange(cornerRowSizes, 0, cornerRowSizes.Length);
                var headerLayout = ReportItemImpl.ComposeLayout(_context, corner, cornerWidth, cornerHeight);
                // The first cell carries the whole corner layout and spans all corner columns and
                // rows.
                var headerFirstCell = new Cell<LFunc<IFragment>>(headerLayout, corner, cornerColSizes.Length, cornerRowSizes.Length, Arrangement.Both, Arrangement.None);
                cornerRows[0] = LazyList.Cons(headerFirstCell);
                // Later rows get content-less placeholder cells over the same columns so each
                // row's column count stays aligned with the column headers.
                for (var crow = 1; crow < cornerRowSizes.Length; crow++)
                {
                    var headerMiddleCell = new Cell<LFunc<IFragment>>(null, corner, cornerColSizes.Length, 1, Arrangement.Both, Arrangement.None);
                    cornerRows[crow] = LazyList.Cons(headerMiddleCell);
                }
            }
            return cornerRows.ToLazyList();
        }

        private LazyList<LazyList<Cell<LFunc<IFragment>>>> LayoutColumnHeaders(IItemCollection<IMatrixMember> members)
        {
            // Stripes are built deepest row first, so reversing puts the topmost header row first.
            return LayoutColumnMembers(members, 0).CellsStripes.Reverse();
        }

        /// <summary>
        /// Count is the number of leaf columns covered, starting at startColumn; an empty or null
        /// collection gives Count 0 and null stripes.
        /// </summary>
        private LResult LayoutColumnMembers(IItemCollection<IMatrixMember> members, int startColumn)
        {
            if (members == null || members.Count == 0)
            {
                return LResult.Empty;
            }
            var stripesCollection = LazyList.Nil<LazyList<LazyList<Cell<LFunc<IFragment>>>>>();
            var count = startColumn;
            foreach (var member in members.VisibilityFilter())
            {
                var result = LayoutColumnMember(member, count);
                count += result.Count;
                if (result.CellsStripes != null)
                {
                    // Each member's stripes are prepended, so the list is reversed afterwards to
                    // restore left-to-right order.
                    stripesCollection = result.CellsStripes | stripesCollection;
                }
            }

            stripesCollection = stripesCollection.Reverse();
            // Folds sibling stripes row by row, concatenating cells so siblings sit side by side
            // in each header row.
            var stripes = stripesCollection.IsEmpty()
                ? null
                : LazyList.Fold(stripesCollection.Tail, stripesCollection.Head, (list, lazyList) => list.Zip(lazyList, (cells, lazyCells) => cells.Concat(lazyCells)));
            return new LResult
            {
                Count = count - startColumn,
                CellsStripes = stripes
            };
        }

        /// <summary>
        /// A member with no children still covers one column, so count is at least 1.
        /// </summary>
        private LResult LayoutColumnMember(IMatrixMember columnMember, int columnIndex)
        {
            _context.RegisterBookmark(columnMember, _matrix, true);
            var members = LayoutColumnMembers(columnMember.Children, columnIndex);
            var count = Math.Max(1, members.Count);
            var cellsStripes = members.CellsStripes;
            var reportItem = columnMember.ReportItem;
            if (reportItem != null)
            {
                // The header width is the summed width of the body columns under the span.
                var width = _bodyColumnWidths.Skip(columnIndex).Take(count).Sum();
                var height = columnMember.Height.ToLayoutUnits();
                var layout = ReportItemImpl.ComposeLayout(_context, reportItem, width, height);
                // The header spans RowSpan rows; only the first carries the layout and the rest
                // are empty placeholders.
                var cellSpan = columnMember.RowSpan;
                var firstCell = new Cell<LFunc<IFragment>>(layout, reportItem, count, cellSpan, Arrangement.Both, Arrangement.None);
                var result = LazyList.Cons(LazyList.Cons(firstCell));
                for (var crow = 1; crow < cellSpan; crow++)
                {
                    var middleCell = new Cell<LFunc<IFragment>>(null, reportItem, count, 1, Arrangement.Both, Arrangement.None);
                    result = LazyList.Cons(LazyList.Cons(middleCell), result);
                }
                // The member's own rows, built bottom-up, follow its children's rows.
                cellsStripes |= result;
            }
            return new LResult() { Count = count, CellsStripes = cellsStripes };
        }

        /// <summary>
        /// Count is the total number of body row streams under these members; CellRows stacks their
        /// layouts into a column.
        /// </summary>
        private VResult LayoutRowMembers(IEnumerable<IMatrixMember> rowMembers)
        {
            var children = rowMembers.VisibilityFilter().ToLazyList().Select(LayoutRowMember);
            var memberLayouts = children.Select(m => m.CellRows);
            var count = children == null ? 0 : children.Sum(m => m.Count);
            var rowStreams = memberLayouts.IfNotNull<LazyList<LFunc<IGridElement<LFunc<IFragment>>>>, LFunc<IGridElement<LFunc<IFragment>>>>(_ => memberLayouts.Stack(GridImpl.MakeCol));
            return new VResult() { CellRows = rowStreams, Count = count };
        }

        /// <summary>
        /// A leaf member yields one row of body cells; a group yields its children's rows with the
        /// group header beside them.
        /// </summary>
        private VResult LayoutRowMember(IMatrixMember rowMember)
        {
            LazyList<LFunc<IGridElement<LFunc<IFragment>>>> streams;
            int streamCount;
            _context.RegisterBookmark(rowMember, _matrix, false);
            if (rowMember.Children == null || rowMember.Children.Count == 0)
            {
                // For each visible column, cells with null contents are dropped, and each content
                // is laid out at its column's width, indexed by the cell's Ordinal, and at its own
                // height.
                streams = _cells.GetCells(rowMember.MemberCellIndex).ToLazyList()
                    .Select(cell => new { cell, c = cell.Contents })
                    .Where(a => a.c != null)
                    .Select(a => new { a.c, columnWidth = GridImpl.SumRange(_bodyColumnWidths, a.cell.Ordinal, 1) })
                    .Select(a => new { a.c, a.columnWidth, rowHeight = a.c.Height.ToLayoutUnits() })
                    .Select(a => new { a.c, a.rowHeight, contentLayout = ReportItemImpl.ComposeLayout(_context.InCell(), a.c.ReportItem, a.columnWidth, a.rowHeight) })
                    .Select(a => GridImpl.InCell(a.c.ReportItem, a.contentLayout, 1, a.rowHeight, Empty, false, false));
                streamCount = 1;
            }
            else
            {
                var result = LayoutRowMembers(rowMember.Children);
                streams = result.CellRows.ConsOrNil();
                streamCount = result.Count;
            }
            var columnSpan = rowMember.ColumnSpan;
            // The header item, if any, spans ColumnSpan columns and is placed in front of the
            // child rows.
            var reportItemBox = rowMember.ReportItem.ConsOrNil().Select(h => new { h, clayout = ReportItemImpl.ComposeLayout(_context.InCell(), h, rowMember.Width.ToLayoutUnits(), rowMember.Height.ToLayoutUnits()) })
                .Select(a => GridImpl.InCell(a.h, a.clayout, columnSpan, 0, null, true, false));
            // A lone child stream without a header item is used directly rather than wrapped in a
            // row.
            var layout = reportItemBox.IsEmpty() && streams.Tail == null
                ? streams.Head
                : GridImpl.GridRow2(reportItemBox | streams, Empty, null);
            // NewSection wraps the layout in a column tagged with this member so it becomes its
            // own section.
            if (rowMember.NewSection)
            {
                layout = LazyList.Cons(layout).Stack((size, list) => GridImpl.MakeCol(size, list, rowMember));
            }
            // StartAndEnd sets both a break before and a break after.
            if (rowMember.PageBreak == PageBreakLocation.Start || rowMember.PageBreak == PageBreakLocation.StartAndEnd)
            {
                layout = layout.PageBreakBefore(EndSection.PageBreak);
            }
            if (rowMember.PageBreak == PageBreakLocation.End || rowMember.PageBreak == PageBreakLocation.StartAndEnd)
            {
                layout = layout.PageBreakAfter(EndSection.PageBreak);
            }
            return new VResult() { CellRows = layout, Count = streamCount };
        }

        /// <summary>
        /// Result of laying out row members: the combined layout and the count of body row streams.
        /// </summary>
        private struct VResult
        {
            public LFunc<IGridElement<LFunc<IFragment>>> CellRows;
            public int Count;
        }

        /// <summary>
        /// Result of laying out column members: header stripes (outer list by row, inner list by
        /// cell) and the number of leaf columns covered.
        /// </summary>
        private struct LResult
        {
            /// <summary>
            /// Left at its default value: Count 0 and null stripes.
            /// </summary>
            public static readonly LResult Empty;

            public LazyList<LazyList<Cell<LFunc<IFragment>>>> CellsStripes;
            public int Count;
        }

        /// <summary>
        /// Resolves matrix cells through visible leaf members only, so hidden members and their
        /// cells are skipped.
        /// </summary>
        private sealed class VisibleCells
        {
            private readonly IMatrixCellCollection _cells;
            private readonly IList<int> _rowMap = new List<int>();
            private readonly IList<int> _columnMap = new List<int>();

            public VisibleCells(IMatrix matrix, IMatrixCellCollection cells)
            {
                _cells = cells;
                CollectVisibleMembers(matrix.RowMemberCollection, _rowMap);
                CollectVisibleMembers(matrix.ColumnMemberCollection, _columnMap);
            }

            public IEnumerable<Length> GetColumnWidths()
            {
                // Column widths are read from row 0, one per visible leaf column.
                return _columnMap.Select(colId => _cells[0, colId].Width);
            }

            public IEnumerable<IMatrixCell> GetCells(int rowMemberId)
            {
                return _columnMap.Select(colId => _cells[rowMemberId, colId]);
            }

            private static void CollectVisibleMembers(IEnumerable<IMatrixMember> members, ICollection<int> map)
            {
                if (members == null)
                    return;
                foreach (var member in members.Where(m => !m.Hidden))
                {
                    CollectVisibleMembers(member, map);
                }
            }

            /// <summary>
            /// A member adds its own cell index only when its subtree added none, so a group whose
            /// children are all hidden acts as a leaf.
            /// </summary>
            private static void CollectVisibleMembers(IMatrixMember member, ICollection<int> map)
            {
                var oldCount = map.Count;
                CollectVisibleMembers(member.Children, map);
                if (map.Count == oldCount)
                {
                    map.Add(member.MemberCellIndex);
                }
            }
        }
    }
}
