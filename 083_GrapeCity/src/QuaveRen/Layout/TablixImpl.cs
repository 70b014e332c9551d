/*
 * Turns tablix corner, row-member and column-member trees into lazily evaluated layouts. Row
 * layout works top-down: LayoutRowMembers asks LayoutMemberGroups to split sibling members into
 * groups with BreakIntoAdjacentGroups. Each group is handed to LayoutRowCollection, which calls
 * LayoutRowMember once per member and recurses into children through the same methods. Page-break
 * flags are worked out per position in a collection and applied only by non-collection members.
 * Most results are LazyList or LFunc values, so much of the cell layout runs only when the
 * resulting functions or lists are evaluated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout.GridStructs;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Layout {
  internal sealed partial class TablixImpl {

    /// <summary>
    /// Builds one list of placed cells per corner row; when corner is null every row stays null.
    /// </summary>
    private LazyList<LazyList<L2.Cell<LFunc<IFragment>>>> LayoutCorner(ITablixCorner corner, IItemCollection<int> cornerRowSizes, IItemCollection<int> cornerColSizes) {
      var cornerTableRows = new LazyList<L2.Cell<LFunc<IFragment>>>[cornerRowSizes.Count];
      if (corner != null) {
        // A full rows-by-columns grid is allocated first so that cells spanning downward can write
        // into later rows before those rows are visited.
        var cells = new L2.Cell<LFunc<IFragment>>[cornerRowSizes.Count][];
        for (var i = 0; i < cornerRowSizes.Count; i++) {
          cells[i] = new L2.Cell<LFunc<IFragment>>[cornerColSizes.Count];
        }
        for (var i = 0; i < cornerRowSizes.Count; i++) {
          var row = corner.RowCollection[i].CellCollection;
          for (var j = 0; j < cornerColSizes.Count; j++) {
            var cell = row[j].CellContents;
            if (cell != null) {
              // Width and height cover the whole span, e.g. ColSpan 2 at column 1 with column
              // sizes [10,20,30] gives 20+30 = 50.
              var width = SumRange(cornerColSizes, j, cell.ColSpan);
              var height = SumRange(cornerRowSizes, i, cell.RowSpan);
              var layout = ReportItemImpl.ComposeLayout(_context, cell.ReportItem, width, height);
              cells[i][j] = new L2.Cell<LFunc<IFragment>>(layout, cell.ReportItem, cell.ColSpan, cell.RowSpan, Arrangement.Both, Arrangement.None);
              // Rows covered by a RowSpan get a placeholder with a null layout, the same ColSpan
              // and a RowSpan of 1, so they keep a cell for the spanned region.
              for (var k = 1; k < cell.RowSpan; k++) {
                cells[i + k][j] = new L2.Cell<LFunc<IFragment>>(null, cell.ReportItem, cell.ColSpan, 1, Arrangement.Both, Arrangement.None);
              }
            }
          }
        }
        for (var i = 0; i < cornerRowSizes.Count; i++) {
          // Empty slots are dropped, so a row's list is shorter than the column count when cells
          // span columns.
          cornerTableRows[i] = cells[i].Where(cell => cell != null).ToLazyList();
        }
      }
      return cornerTableRows.ToLazyList();
    }

    /// <summary>
    /// Adds count consecutive sizes starting at startIndex; a count of 0 yields 0.
    /// </summary>
    private static int SumRange(IItemCollection<int> sizes, int startIndex, int count) {
      var result = 0;
      for (var i = 0; i < count; i++) {
        result += sizes[i + startIndex];
      }
      return result;
    }

    /// <summary>
    /// Walks the members lazily, one Cons per member, and reaches the null Tail of the last member
    /// to end the recursion. With Between, only non-first members break before, e.g. three members
    /// give false, true, true. With StartAndEnd every member breaks before and only the last breaks
    /// after.
    /// </summary>
    private LazyList<LFunc<IGridElement<LFunc<IFragment>>>> LayoutRowCollection(LazyList<ITablixMember> memberCollection, PageBreakLocation pb, bool first) {
      if (memberCollection == null) return null;
      var tail = memberCollection.Tail;
      var breakBefore = pb == PageBreakLocation.Start || pb == PageBreakLocation.StartAndEnd || (pb == PageBreakLocation.Between && !first);
      var breakAfter = pb == PageBreakLocation.End || (pb == PageBreakLocation.StartAndEnd && tail == null);
      return LazyList.Cons(LayoutRowMember(memberCollection.Head, breakBefore, breakAfter), () => LayoutRowCollection(tail, pb, false));
    }

    private LFunc<IGridElement<LFunc<IFragment>>> LayoutRowMember(ITablixMember rowMember, bool breakBefore, bool breakAfter) {
      // A non-negative MemberCellIndex means the member owns a body row, so its body cells are
      // laid out and its children are not.
      var hasCells = rowMember.MemberCellIndex >= 0;
      var extraTotalSpan = 0;
      LazyList<LFunc<IGridElement<LFunc<IFragment>>>> detailItems;
      ITablixMember leaf = null;
      _context.RegisterBookmark(rowMember);
      if (hasCells) {
        var trow = _tablix.Body.RowCollection[rowMember.MemberCellIndex];
        // Each body cell's width is the sum of the body column widths it spans; its height is the
        // owning row's height.
        var cellsSizes = _cells.GetCells(rowMember.MemberCellIndex).ToLazyList().Select(cell => new { cell, columnWidth = GridImpl.SumRange(_bodyColumnWidths, cell.Ordinal, cell.Span) });
        var rowCellsItems = cellsSizes.Select(cell => {
          var columnWidth = cell.columnWidth;
          var rowHeight = trow.Height.ToLayoutUnits();
          var cellLayout = ReportItemImpl.ComposeLayout(_context.InCell(), cell.cell.ReportItem, columnWidth, rowHeight);
          return new { cell, rowHeight, cellLayout };
        });
        // Widths and heights are passed to InCell divided by PixelInLayoutUnits, alongside that
        // unit factor itself.
        detailItems = LazyList.Select(rowCellsItems, i => i.cellLayout.InCell(i.cell.cell.ReportItem, i.cell.columnWidth / WorldUnit.PixelInLayoutUnits, i.rowHeight / WorldUnit.PixelInLayoutUnits, WorldUnit.PixelInLayoutUnits));
      } else if (rowMember.Children.Any()) {
        if (rowMember.IsCollection) {
          // Dynamic (collection) children carry this member's PageBreak setting down, so breaks
          // are decided per instance; null child layouts are filtered out before merging.
          var children = LayoutRowCollection(rowMember.Children.VisibilityFilter().ToLazyList(), rowMember.PageBreak, true);
          detailItems = LazyList.ConsOrNil(children.Where(child => child != null).IfNotNull(items => {
            LFunc<IGridElement<LFunc<IFragment>>> mergeLayout = ip => Layout.Merge(items.Select(l => l(ip)));
            return mergeLayout;
          }));
        } else {
          detailItems = LazyList.ConsOrNil(LayoutRowMembers(rowMember.Children));
          var firstMember = rowMember.Children.VisibilityFilter().FirstOrDefault();
          if (firstMember != null) {
            // For static children, the first visible child's span and its first static leaf are
            // kept so that the header height and filler cell below line up with it.
            extraTotalSpan = GetMemberSpan(firstMember);
            leaf = TablixExtensions.CollectLeafNodes(new[] { firstMember }, m => m.IsStatic, m => m.Children, false);
          }
        }
      } else {
        detailItems = LazyList.Nil<LFunc<IGridElement<LFunc<IFragment>>>>();
      }
      var headerCellItems = LazyList.ConsOrNil(rowMember.TablixHeader)
        .Select(h => new { h, c = h.CellContents })
        .Select(a => new { a, firstLeafs = (IEnumerable<ITablixMember>)new[] { leaf ?? rowMember } })
        .Select(a => new { a, height = a.firstLeafs.Sum(l => _tablix.Body.RowCollection[l.MemberCellIndex].Height.ToLayoutUnits()) })
        .Select(a => new { a, headerCellLayout = ReportItemImpl.ComposeLayout(_context.InCell(), a.a.a.c.ReportItem, a.a.a.h.Size.ToLayoutUnits(), a.height) })
        .Select(a => a.headerCellLayout.InCell(a.a.a.a.c.ReportItem, a.a.a.a.h.Size.ToLayoutUnits(), a.a.height, WorldUnit.PixelInLayoutUnits));
      // Without a header, an empty filler cell spanning extraTotalSpan is inserted, except for
      // extra-total members themselves.
      if (headerCellItems.IsEmpty() && extraTotalSpan > 0 && !rowMember.IsExtraTotal) {
        headerCellItems = LazyList.Cons(GridImpl.InCell<LFunc<IFragment>>(null, L.Empty(L.Empty<IFragment>(EmptyFragment.Instance)), extraTotalSpan, 0, null, true));
      }
      // Returning null lets the caller's null filters drop members that produce nothing.
      if (headerCellItems.IsEmpty() && detailItems.IsEmpty()) return null;
      // A lone detail layout with no header is used directly instead of being wrapped in a
      // one-item grid row.
      var row =
        headerCellItems.IsEmpty() && detailItems.Tail == null
          ? detailItems.Head
          : GridImpl.GridRow2(headerCellItems | detailItems, Empty, null);

      if (rowMember.NewSection)
        row = L.Stack(LazyList.Cons(row), (height, results) => results.Head.AsRow());
      if (!rowMember.IsCollection)
        //collections handle KeepTogether and PageBreak internally
        if (rowMember.KeepTogether || breakBefore || breakAfter) {
          // KeepTogether is applied before page breaks, so the breaks wrap the kept-together
          // block.
          if (rowMember.KeepTogether)
            row = KeepTogether(row);
          if (breakBefore)
            row = row.PageBreakBefore();
          if (breakAfter)
            row = row.PageBreakAfter();
        }
      return row;
    }

    /// <summary>
    /// Flattens the groups from LayoutMemberGroups into one list and merges their layouts when
    /// invoked.
    /// </summary>
    private LFunc<IGridElement<LFunc<IFragment>>> LayoutRowMembers(IEnumerable<ITablixMember> rowMembers, bool isMainGroup = false) {
      return
        LayoutMemberGroups(rowMembers, isMainGroup)
          .ToLazyList()
          .SelectMany(group => group)
          .IfNotNull(memberLayouts => {
            LFunc<IGridElement<LFunc<IFragment>>> mergeLayout = ip => Layout.Merge(memberLayouts.Select(l => l(ip)));
            return mergeLayout;
          });
    }

    private IEnumerable<LazyList<LFunc<IGridElement<LFunc<IFragment>>>>> LayoutMemberGroups(IEnumerable<ITablixMember> rowMembers, bool isMainGroup = false) {
      var group = BreakIntoAdjacentGroups(rowMembers).ToList();
      for (var i = 0; i < group.Count; i++) {
        var (detail, noOverlay) = group[i];
        var m = detail.FirstOrDefault();
        IEnumerable<ITablixMember> rest = detail;
        // A group whose first member needs KeepTogether, a page break, a new section or a
        // non-automatic overlap is laid out as that single member alone, so its own page-break
        // rules apply; the first group of a main group is always handled this way. The rest of
        // that group's detail and overlay members are laid out after it.
        if (m != null && (m.KeepTogether || m.PageBreak != PageBreakLocation.None || m.NewSection || (m.OverlapWithPrevious && !m.IsAutomatic)) || (i == 0 && isMainGroup)) {
          yield return LayoutRowCollection(LazyList.ConsOrNil(m), m.PageBreak, true);
          rest = detail.Skip(1);
        }
        // The remaining detail members are laid out with no page break and with first set to
        // false.
        var positions = LayoutRowCollection(rest.ToLazyList(), PageBreakLocation.None, false);
        yield return positions;
        if (noOverlay.Any()) {
          // Members collected in a group's NoOverlay list are laid out through LayoutRowMembers
          // after that group's detail rows.
          yield return LazyList.ConsOrNil(LayoutRowMembers(noOverlay));
        }
      }
    }

    private LFunc<IGridElement<LFunc<IFragment>>> KeepTogether(LFunc<IGridElement<LFunc<IFragment>>> layout) {
      // In galley mode the layout is returned unchanged; otherwise keep-together is limited by the
      // section height.
      return _context.GalleyMode ? layout : L.KeepTogether(layout, _context.SectionHeight, r => r.AsRow());
    }

    /// <summary>
    /// Splits siblings into groups whose Detail holds ordinary members and whose NoOverlay holds
    /// members that overlap them. For example A, B (overlapping), C, with OverlapRelatedMember
    /// false for C's parent, yields {Detail [A], NoOverlay [B]} and then {Detail [C], NoOverlay
    /// []}.
    /// </summary>
    public static IEnumerable<MembersGroup> BreakIntoAdjacentGroups(IEnumerable<ITablixMember> children) {
      var currentGroup = new List<ITablixMember>();
      var currentOverlayGroup = new List<ITablixMember>();
      ITablixMember overlayedMember = null;
      MembersGroup EliminateOverlayingMember() {
        var result = new MembersGroup {
          Detail = currentGroup,
          NoOverlay = currentOverlayGroup
        };
        // Fresh lists are created after each yield so a returned group is not changed by later
        // members.
        currentOverlayGroup = new List<ITablixMember>();
        currentGroup = new List<ITablixMember>();
        overlayedMember = null;
        return result;
      }
      foreach (var member in children) {
        if (!member.OverlapWithPrevious || member.IsExtraTotal) {
          // Once a group has detail members, a member whose parent passes OverlapRelatedMember
          // joins the overlay list instead of starting a new group.
          if (currentGroup.Count > 0 && OverlapRelatedMember(member.Parent))
            currentOverlayGroup.Add(member);
          else {
            // A new ordinary member after an overlapping one closes the current group first.
            if (overlayedMember != null)
              yield return EliminateOverlayingMember();
            currentGroup.Add(member);
          }
        } else {
          overlayedMember = member;
          currentOverlayGroup.Add(member);
        }
      }
      // Overlapping members at the very start produce a group with an empty Detail list.
      if (overlayedMember != null || currentGroup.Count > 0)
        yield return EliminateOverlayingMember();
    }

    private LResult LayoutColumnMembers(IItemCollection<ITablixMember> members) {
      // An empty member collection returns LResult.Empty without building any stripes.
      if (members.Count == 0) return LResult.Empty;
      var cellsStripesBuilder = LazyList.Nil<LazyList<LazyList<L2.Cell<LFunc<IFragment>>>>>();
      var count = 0;
      foreach (var member in members.VisibilityFilter()) {
        var columnResult = LayoutColumnMember(member);
        count += columnResult.Count;
        if (columnResult.CellsStripes != null)
          cellsStripesBuilder = LazyList.Cons(columnResult.CellsStripes, cellsStripesBuilder);
      }
      // CellsStripes stays null when no visible member produced stripes, while Count still sums
      // every visible member's result.
      var cellsStripes = cellsStripesBuilder.IsEmpty() ? null : GlueStripes(cellsStripesBuilder.Reverse());
      return new LResult {Count = count, CellsStripes = cellsStripes};
    }
  }
}
