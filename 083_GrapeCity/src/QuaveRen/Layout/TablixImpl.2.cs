/*
 * Builds the column-header part of a tablix layout as lazy lists of cell stripes.
 * LayoutColumnMember lays out a member's children first and then puts the member's header stripe
 * in front of them. HeaderCellsStripes yields that stripe's cells: the header, empty filler cells
 * and either an extra-total header or trailing empty cells. GetMemberSpan and AdaptCellCount size
 * the fillers. Shared state is _context, which registers bookmarks and enqueues report items,
 * together with CollectionRowSpan.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using TablixColumnMember = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember;
using GrapeCity.QuaveRen.Layout.GridStructs;
using System;

namespace GrapeCity.QuaveRen.Layout
{
    sealed partial class TablixImpl
    {
        /// <summary>
        /// Combines stripe lists row by row. The first stripe of every list is flattened into one
        /// stripe and joined with the result for all tails. Recursion stops as soon as the outer
        /// list, or its first entry, is null.
        /// </summary>
        private LazyList<LazyList<L2.Cell<LFunc<IFragment>>>> GlueStripes(LazyList<LazyList<LazyList<L2.Cell<LFunc<IFragment>>>>> cellsStripesList)
        {
            return cellsStripesList == null || cellsStripesList.Head == null ? null :
                LazyList.AsEnumerable(cellsStripesList.Select(x => x.Head)).SelectMany(x => LazyList.AsEnumerable(x)).ToLazyList() |
                GlueStripes(cellsStripesList.Select(x => x.Tail));
        }

        private LResult LayoutColumnMember(TablixColumnMember columnMember)
        {
            var memberLayout = LayoutColumnMembers(columnMember.Children);
            // A collection member whose children yield no columns is returned as is, with no
            // bookmark or header.
            if (memberLayout.Count == 0 && columnMember.IsCollection)
                return memberLayout;

            // A leaf member takes one column; otherwise the width is the column count of its
            // laid-out children.
            var width = columnMember.Children.Count == 0 ? 1 : memberLayout.Count;
            LazyList<LazyList<L2.Cell<LFunc<IFragment>>>> cellsStripes = memberLayout.CellsStripes;

            _context.RegisterBookmark(columnMember);

            if (columnMember.TablixHeader != null && width != 0)
            {
                // Each header cell becomes a one-cell stripe, and these go before the children's
                // stripes.
                var headerCellsStripes = LazyList.ToLazyList(HeaderCellsStripes(columnMember, width).Select(LazyList.Cons));
                cellsStripes = LazyList.Concat(headerCellsStripes, cellsStripes);
            }

            return new LResult {Count = width, CellsStripes = cellsStripes};
        }

        private IEnumerable<L2.Cell<LFunc<IFragment>>> HeaderCellsStripes(TablixColumnMember columnMember, int occupiedCellsCount)
        {
            var headerCell = columnMember.TablixHeader;
            var columnHeader = _context.EnqueueItem(headerCell.ReportItem);
            var columnHeaderSpan = headerCell.TablixCell?.ColSpan ?? headerCell.SpanCount;
            // Spare header columns: for example, SpanCount 3 with ColSpan 1 leaves 2 empty filler
            // cells.
            var freeCells = columnMember.TablixHeader.SpanCount - columnHeaderSpan;
            var extraTotal = columnMember.ExtraTotal();
            var memberSpan = columnMember.IsExtraTotal ? 0 : GetMemberSpan(extraTotal);
            // For example, occupied width 4, header span 1 and memberSpan 1 leave 2 trailing
            // cells.
            var extraCells = occupiedCellsCount - columnHeaderSpan - memberSpan;

            if (columnMember.IsExtraTotal && memberSpan == 0)
                freeCells -= 1;
            // A zero or negative CollectionRowSpan suppresses all filler cells.
            freeCells = AdaptCellCount(freeCells);
            extraCells = AdaptCellCount(extraCells);

            yield return L2.AdjRenderedReportItem(new ActionContext(), L2.InCell(headerCell.TablixCell?.ReportItem ?? headerCell.ReportItem,
                columnHeader, columnHeaderSpan, CollectionRowSpan, Empty));
            if (freeCells > 0)
                yield return L2.Adj(L2.Cell(
                    L2.Stripe(System.Linq.Enumerable.Range(0, freeCells)
                        .Select(_ => L2.EmptyCell<LFunc<IFragment>>()).ToLazyList(), CollectionRowSpan)));

            if (extraTotal != null)
            {
                // If the adjusted height is not positive, CollectionRowSpan is used instead.
                var extraHdrHeight = AdjustContentSize(extraTotal.TablixHeader.Size, CollectionRowSpan);
                yield return L2.AdjRenderedReportItem(context: null,
                    item: L2.InCell(extraTotal.TablixHeader.CellContents.ReportItem, _context.EnqueueItem(extraTotal.TablixHeader.ReportItem),
                        span: freeCells + columnHeaderSpan + 1,
                        size: extraHdrHeight > 0 ? extraHdrHeight : CollectionRowSpan,
                        Empty));
                // Once the extra-total header is emitted, no trailing empty cells follow.
                yield break;
            }

            // An extra-total member with memberSpan 0 still gets a trailing stripe, even one with
            // no cells.
            if (extraCells > 0 || (columnMember.IsExtraTotal && memberSpan == 0))
                yield return L2.Adj(L2.Cell(
                    L2.Stripe(System.Linq.Enumerable.Range(0, Math.Max(0, extraCells))
                        .Select(_ => L2.EmptyCell<LFunc<IFragment>>()).ToLazyList())));
        }

        private static int GetMemberSpan(TablixColumnMember extraTotal)
        {
            TablixColumnMember x = extraTotal;
            var memberSpan = 0;
            // Walks down from extraTotal through the first visible child at each level. It counts
            // members that are headerless, extra-total and not zero-span.
            while (x != null)
            {
                if (x.TablixHeader == null && x.IsExtraTotal && !x.IsZeroSpan)
                    memberSpan++;
                x = x.Children.VisibilityFilter().FirstOrDefault();
            }

            return memberSpan;
        }

        private int AdaptCellCount(int cellCount) {
            return CollectionRowSpan <= 0 ? 0 : cellCount;
        }
    }
}
