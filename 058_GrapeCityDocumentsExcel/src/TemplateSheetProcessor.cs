/*
 * Expands and writes the template sections of one bound sheet. ProcessSheets handles the sections
 * in order, and for each one it derives the overwrite cells and expands the cell tree. It then
 * unmerges and records the template area, opens cells or whole rows and columns for growth, and
 * grows groups of overlapping expanded cells. Finally it writes cell values, repeats formats into
 * the added space and moves other sections out of the way. The cut and paste ranges produced by
 * one step are passed by ref into the next, so the step order must be kept. Dirty regions are
 * refreshed in one call after all sections, before table regions are processed.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

internal static class TemplateSheetProcessor
{
  private static readonly IEqualityComparer<TemplateCell> cellComparer = (IEqualityComparer<TemplateCell>) new ReferenceComparer();

  public static void ProcessSheets(List<SheetSection> sections, IntervalList dirtyRegions, TemplateOptions options, Dictionary<string, Dictionary<string, TemplateCell>> cellsBySheet, List<TableRegion> tables, SheetBinding binding)
  {
    Worksheet4 sheet = binding.Worksheet;
    // IsVisible2 stays true for the whole pass and is set back to false after the tables are
    // processed.
    sheet.IsVisible2 = true;
    Dictionary<string, TemplateCell> dictionary;
    // Address-to-cell map of this sheet, which ExpandOverlapGroups uses to find cells covered by
    // overflow.
    cellsBySheet.TryGetValue(binding.SheetName, out dictionary);
    // Holds the template areas of earlier sections, so PrepareSection only unmerges parts that no
    // earlier section has already handled.
    IntervalList preContentDirtyRange = new IntervalList();
    foreach (SheetSection section in sections)
    {
      // Each overwrite cell's extent is captured before Derive, so later steps can compare its
      // grown size with its original size. originalExtents[i] always lines up with source[i].
      List<TemplateCell> source = section.OverwriteNodes;
      List<CellRange4> originalExtents = new List<CellRange4>();
      foreach (TemplateCell cell in source)
      {
        originalExtents.Add(cell.CombinedExtent);
        cell.Derive();
      }
      // Snapshot of the bounds after derivation but before expansion; PrepareSection uses it as
      // the copy-from range.
      section.effectiveBounds = section.Bounds;
      TemplateSheetProcessor.ExpandSection(section, binding);
      CellRange4 copyFromRange;
      CellRange4 preCutRange;
      TemplateSheetProcessor.PrepareSection(section, out copyFromRange, out preCutRange, sheet, preContentDirtyRange);
      CellRange4 cutOriginalRange;
      CellRange4 pasteRange;
      TemplateSheetProcessor.InsertGrowthCells(dirtyRegions, options, ref copyFromRange, ref preCutRange, out cutOriginalRange, out pasteRange, sheet);
      TemplateSheetProcessor.RefreshInsertedStyles(ref cutOriginalRange, ref pasteRange, sheet);
      Dictionary<int, List<OverlapGroup>> groups = TemplateSheetProcessor.ExpandOverlapGroups(dictionary, section, source, originalExtents, copyFromRange, preCutRange, ref cutOriginalRange, ref pasteRange, sheet);
      TemplateSheetProcessor.WriteSection(dirtyRegions, section, binding);
      TemplateSheetProcessor.RepeatFormats(dirtyRegions, source, originalExtents, ref cutOriginalRange, ref pasteRange, groups, sheet);
      TemplateSheetProcessor.ShiftOtherSections(sections, section, cutOriginalRange, pasteRange);
    }
    // Content and style of every dirty region are updated in one pass after all sections, and then
    // the list is cleared.
    if (!dirtyRegions.IsEmpty)
    {
      sheet.UpdateRangeParts(dirtyRegions.EnumerateRegions(), WorksheetUpdateParts.Content | WorksheetUpdateParts.Style, true);
      dirtyRegions.Clear();
    }
    TableBinder.ProcessRegions(sheet, tables);
    sheet.IsVisible2 = false;
  }

  /// <summary>
  /// copyFromRange is the pre-expansion area and preCutRange is the extended layout bounds after
  /// expansion. Only the part of copyFromRange outside the areas of earlier sections is unmerged.
  /// The whole area is then added to the shared list for the sections that follow.
  /// </summary>
  private static void PrepareSection(SheetSection section, out CellRange4 copyFromRange, out CellRange4 preCutRange, Worksheet4 sheet, IntervalList dirtyRange)
  {
    copyFromRange = section.effectiveBounds;
    preCutRange = section.ExtendedBounds;
    IntervalList regions = new IntervalList();
    regions.AddRegion(copyFromRange);
    regions.ExceptWith(dirtyRange.Clone());
    sheet.UnmergeCells(regions.EnumerateRegions());
    dirtyRange.AddRegion(copyFromRange);
  }

  /// <summary>
  /// When insertion is enabled and expansion made the section wider or taller than its template,
  /// space for the difference is opened: first a strip of columns, then a strip of rows. If a
  /// dimension did not grow, or InsertMode is None, the matching out range stays empty.
  /// </summary>
  private static void InsertGrowthCells(IntervalList dirtyRegions, TemplateOptions options, ref CellRange4 copyFromRange, ref CellRange4 preCutRange, out CellRange4 cutOriginalRange, out CellRange4 pasteRange, Worksheet4 sheet)
  {
    cutOriginalRange = CellRange4.Empty;
    if (options.InsertMode != SelectionTarget.None && preCutRange.ColumnCount > copyFromRange.ColumnCount)
    {
      // Column strip at the template's EndColumn, starting on the template's first row. Example: a
      // template 3 columns wide whose extended range is 5 wide and 8 tall gives a strip 2 columns
      // wide and 8 rows tall.
      cutOriginalRange = new CellRange4(copyFromRange.Row, copyFromRange.EndColumn, preCutRange.RowCount, preCutRange.ColumnCount - copyFromRange.ColumnCount);
      // EntireRowColumn inserts whole columns and shifts the dirty regions to match. Otherwise
      // ResolveRange first adjusts the strip's row count, only those cells are shifted, and the
      // dirty list is updated with ApplyBorder.
      if (options.InsertMode == SelectionTarget.EntireRowColumn)
      {
        sheet.InsertColumns(cutOriginalRange.Column, cutOriginalRange.ColumnCount, true);
        dirtyRegions.SplitAndOffset(cutOriginalRange.Column, cutOriginalRange.ColumnCount);
      }
      else
      {
        CellRange4 resolved = sheet.ResolveRange(cutOriginalRange.Row, cutOriginalRange.Column, cutOriginalRange.RowCount, 1, true);
        cutOriginalRange.RowCount = resolved.RowCount;
        sheet.InsertCellsShifted(cutOriginalRange.Row, cutOriginalRange.Column, cutOriginalRange.RowCount, cutOriginalRange.ColumnCount, true);
        dirtyRegions.ApplyBorder(cutOriginalRange.Row, cutOriginalRange.Column, cutOriginalRange.RowCount, cutOriginalRange.ColumnCount, true);
      }
    }
    pasteRange = CellRange4.Empty;
    if (options.InsertMode != SelectionTarget.None && preCutRange.RowCount > copyFromRange.RowCount)
    {
      // Row strip at the template's EndRow, as wide as the template itself rather than the
      // extended width. Example: a template 4 rows tall extended to 10 rows gives a 6-row strip.
      pasteRange = new CellRange4(copyFromRange.EndRow, copyFromRange.Column, preCutRange.RowCount - copyFromRange.RowCount, copyFromRange.ColumnCount);
      if (options.InsertMode == SelectionTarget.EntireRowColumn)
      {
        sheet.InsertRows(pasteRange.Row, pasteRange.RowCount, true);
        dirtyRegions.ShiftSegments(pasteRange.Row, pasteRange.RowCount);
      }
      else
      {
        // Outside whole-row mode, ResolveRange first adjusts the strip's column count, then only
        // those cells are shifted and the dirty list is updated.
        CellRange4 resolved = sheet.ResolveRange(pasteRange.Row, pasteRange.Column, 1, pasteRange.ColumnCount, false);
        pasteRange.ColumnCount = resolved.ColumnCount;
        sheet.InsertCellsShifted(pasteRange.Row, pasteRange.Column, pasteRange.RowCount, pasteRange.ColumnCount, false);
        dirtyRegions.ApplyBorder(pasteRange.Row, pasteRange.Column, pasteRange.RowCount, pasteRange.ColumnCount, false);
      }
    }
  }

  /// <summary>
  /// Refreshes the styles of whichever inserted strips are non-empty, and does nothing when neither
  /// exists.
  /// </summary>
  private static void RefreshInsertedStyles(ref CellRange4 cutOriginalRange, ref CellRange4 pasteRange, Worksheet4 sheet)
  {
    List<CellRange4> list = new List<CellRange4>();
    if (!cutOriginalRange.IsEmpty)
      list.Add(cutOriginalRange);
    if (!pasteRange.IsEmpty)
      list.Add(pasteRange);
    if (list.Count <= 0)
      return;
    sheet.RefreshRangeStyles(list);
  }

  /// <summary>
  /// Handles each directional overwrite cell that has non-empty derived bounds. The cell and all
  /// its dependents are gathered and merged into groups of overlapping extents. Each group is then
  /// grown, first in columns and then in rows, by inserting cells and shifting the other items in
  /// the section. The groups are returned keyed by the cell's index in cells so that RepeatFormats
  /// can look them up; cells that don't qualify get no key.
  /// </summary>
  private static Dictionary<int, List<OverlapGroup>> ExpandOverlapGroups(
    Dictionary<string, TemplateCell> cellsByAddress,
    SheetSection section,
    List<TemplateCell> cells,
    List<CellRange4> originalExtents,
    CellRange4 copyFromRange,
    CellRange4 preCutRange,
    ref CellRange4 cutOriginalRange,
    ref CellRange4 pasteRange,
    Worksheet4 sheet)
  {
    Dictionary<int, List<OverlapGroup>> afterRowLevel = new Dictionary<int, List<OverlapGroup>>();
    for (int cellIndex = 0; cellIndex < cells.Count; ++cellIndex)
    {
      TemplateCell cell = cells[cellIndex];
      if (cell.Direction != Direction2.None && cell.Derivation != null && !cell.Derivation.Bounds.IsEmpty)
      {
        CellRange4 bounds = cell.Derivation.Bounds;
        CellRange4 original = originalExtents[cellIndex];
        List<TemplateCell> related = new List<TemplateCell>();
        related.Add(cell);
        RangeDependencies.CollectAllDependents(cell, related);
        List<OverlapGroup> groups = new List<OverlapGroup>();
        afterRowLevel.Add(cellIndex, groups);
        foreach (TemplateCell member in related)
        {
          CellRange4 extent = member.CombinedExtent;
          OverlapGroup merged = (OverlapGroup) null;
          // Rectangle overlap test on first and end rows and columns. The first group that
          // overlaps takes the member, and any further overlapping groups are folded into it and
          // removed. Scanning from the back keeps RemoveAt from moving groups that have not been
          // visited yet. Example: groups A then B both overlap a new member. B is reached first
          // and takes the member, then A's members move into B and A is removed.
          for (int groupIndex = groups.Count - 1; groupIndex >= 0; --groupIndex)
          {
            OverlapGroup candidate = groups[groupIndex];
            if (extent.FirstColumn <= candidate.range.EndColumn && extent.EndColumn >= candidate.range.FirstColumn && extent.FirstRow <= candidate.range.EndRow && extent.EndRow >= candidate.range.FirstRow)
            {
              if (merged == null)
              {
                merged = candidate;
                merged.members.Add(member);
              }
              else
              {
                merged.members.AddRange((IEnumerable<TemplateCell>) candidate.members);
                groups.RemoveAt(groupIndex);
              }
            }
          }
          // A member that overlaps no group starts a new one; otherwise the absorbing group's
          // range is rebuilt to include the member and any folded groups.
          if (merged == null)
          {
            OverlapGroup created = new OverlapGroup();
            created.range = extent;
            created.members = new List<TemplateCell>();
            created.members.Add(member);
            groups.Add(created);
          }
          else
            merged.Recompute();
        }
        // Only the first group that contains the driving cell marks covered cells as forced, once
        // for columns here and once for rows below.
        bool columnsForced = false;
        foreach (OverlapGroup group in groups)
        {
          group.Recompute();
          if (!group.range.IsEmpty)
          {
            // The target starts as the derived bounds moved to the group's top-left corner.
            // overflow compares the group's width with the cell's original width, and growth
            // compares it with the derived width. Example: original 2 columns, bounds 3, group 5
            // gives overflow 3 and growth 2.
            group.target = bounds;
            group.target.Row = group.range.Row;
            group.target.Column = group.range.Column;
            int overflow = group.range.ColumnCount - original.ColumnCount;
            int growth = group.range.ColumnCount - bounds.ColumnCount;
            if (!columnsForced && group.members.Contains(cell))
            {
              columnsForced = true;
              if (overflow > 0)
              {
                // Every mapped template cell in the original rows, in the overflow columns from
                // the original EndColumn, gets IsForced set; a binding state is created first if
                // it is missing.
                for (int rowOffset = 0; rowOffset < original.RowCount; ++rowOffset)
                {
                  int row = original.Row + rowOffset;
                  for (int columnOffset = 0; columnOffset < overflow; ++columnOffset)
                  {
                    int column = original.EndColumn + columnOffset;
                    TemplateCell covered;
                    if (cellsByAddress.TryGetValue(AddressHelper.ToAddress(row, column), out covered))
                    {
                      if (covered.Derivation == null)
                        covered.Derivation = new BindingState(covered);
                      covered.Derivation.IsForced = true;
                    }
                  }
                }
              }
            }
            // Members are locked on all three flags while growth columns are inserted at the
            // target's end and overlapping items and ranges are shifted. Afterwards every cell in
            // the shifted list has its first two locks released and the third kept on.
            if (growth > 0)
            {
              foreach (TemplateCell member in group.members)
                member.SetLocks(true, true, true);
              List<TemplateCell> shifted = new List<TemplateCell>();
              shifted.AddRange((IEnumerable<TemplateCell>) group.members);
              sheet.InsertCellsShifted(group.target.Row, group.target.EndColumn, group.target.RowCount, growth, true);
              ReportLayoutWriter.ShiftOverlappingItems(group.target.Row, group.target.EndColumn, group.target.RowCount, growth, true, section.root.Dependents, shifted);
              RangeDependencies.ShiftRanges(0, 0, group.target.EndColumn, growth, 1, section.root.Dependents, shifted);
              foreach (TemplateCell member in shifted)
                member.SetLocks(false, false, true);
              // The inserted columns are added to cutOriginalRange so ShiftOtherSections sees the
              // total width. If InsertGrowthCells opened no column strip, the range is created at
              // the template's right edge.
              if (cutOriginalRange.IsEmpty)
                cutOriginalRange = new CellRange4(copyFromRange.Row, copyFromRange.EndColumn, preCutRange.RowCount, growth);
              else
                cutOriginalRange.ColumnCount += growth;
            }
          }
        }
        // The row pass first recomputes ranges, since column insertion may have moved members. It
        // skips groups whose target was never set and otherwise mirrors the column logic on
        // heights.
        bool rowsForced = false;
        foreach (OverlapGroup group in groups)
        {
          group.Recompute();
          if (!group.range.IsEmpty && !group.target.IsEmpty)
          {
            group.target.Row = group.range.Row;
            group.target.Column = group.range.Column;
            int overflow = group.range.RowCount - original.RowCount;
            int growth = group.range.RowCount - bounds.RowCount;
            if (!rowsForced && group.members.Contains(cell))
            {
              rowsForced = true;
              if (overflow > 0)
              {
                // Mapped cells in the overflow rows below the original extent, across its original
                // columns, are marked forced.
                for (int rowOffset = 0; rowOffset < overflow; ++rowOffset)
                {
                  int row = original.EndRow + rowOffset;
                  for (int columnOffset = 0; columnOffset < original.ColumnCount; ++columnOffset)
                  {
                    int column = original.Column + columnOffset;
                    TemplateCell covered;
                    if (cellsByAddress.TryGetValue(AddressHelper.ToAddress(row, column), out covered))
                    {
                      if (covered.Derivation == null)
                        covered.Derivation = new BindingState(covered);
                      covered.Derivation.IsForced = true;
                    }
                  }
                }
              }
            }
            if (growth > 0)
            {
              foreach (TemplateCell member in group.members)
                member.SetLocks(true, true, true);
              List<TemplateCell> shifted = new List<TemplateCell>();
              shifted.AddRange((IEnumerable<TemplateCell>) group.members);
              sheet.InsertCellsShifted(group.target.EndRow, group.target.Column, growth, group.target.ColumnCount, false);
              ReportLayoutWriter.ShiftOverlappingItems(group.target.EndRow, group.target.Column, growth, group.target.ColumnCount, false, section.root.Dependents, shifted);
              RangeDependencies.ShiftRanges(group.target.EndRow, growth, 0, 0, 1, section.root.Dependents, shifted);
              foreach (TemplateCell member in shifted)
                member.SetLocks(false, false, true);
              // The inserted rows are added to pasteRange, which is created below the template
              // when InsertGrowthCells opened no row strip.
              if (pasteRange.IsEmpty)
                pasteRange = new CellRange4(copyFromRange.EndRow, copyFromRange.Column, growth, copyFromRange.ColumnCount);
              else
                pasteRange.RowCount += growth;
            }
          }
        }
      }
    }
    return afterRowLevel;
  }

  /// <summary>
  /// Builds layout nodes from the section's cell tree, keyed by cell in a map that uses the
  /// reference comparer, and writes them to the worksheet together with the dirty list.
  /// </summary>
  private static void WriteSection(IntervalList dirtyRegions, SheetSection section, SheetBinding binding)
  {
    Dictionary<TemplateCell, SheetLayoutNode> dictionary = new Dictionary<TemplateCell, SheetLayoutNode>(TemplateSheetProcessor.cellComparer);
    List<SheetLayoutNode> objectList = ReportLayoutWriter.CreateWriteOps(section.root, dictionary, binding);
    ReportLayoutWriter.WriteCells(binding.Worksheet, objectList, dirtyRegions, binding.Worksheet);
  }

  /// <summary>
  /// Runs after values are written and fills the space a group occupies beyond the cell's derived
  /// bounds. Extra cells are inserted so that the added space holds a whole number of target
  /// copies, and the target's formats are copied into each copy. Columns are handled first, copying
  /// column widths; rows follow, copying row heights. Both cutOriginalRange and pasteRange grow by
  /// what is inserted, and other groups past the insertion move with it.
  /// </summary>
  private static void RepeatFormats(
    IntervalList dirtyRegions,
    List<TemplateCell> cells,
    List<CellRange4> originalExtents,
    ref CellRange4 cutOriginalRange,
    ref CellRange4 pasteRange,
    Dictionary<int, List<OverlapGroup>> groupsByCell,
    Worksheet4 sheet)
  {
    for (int key = 0; key < cells.Count; ++key)
    {
      TemplateCell cell = cells[key];
      if (cell.Direction != Direction2.None && cell.Derivation != null && !cell.Derivation.Bounds.IsEmpty)
      {
        CellRange4 bounds = cell.Derivation.Bounds;
        List<OverlapGroup> groups = groupsByCell[key];
        foreach (OverlapGroup group in groups)
        {
          if (!group.range.IsEmpty && !group.target.IsEmpty)
          {
            CellRange4 extent = group.range;
            int overflow = extent.ColumnCount - bounds.ColumnCount;
            if (overflow > 0)
            {
              // Example: bounds 3 wide and a group 8 wide give overflow 5 and repeats ceil(5/3) =
              // 2. With the 3-wide target, 3 × 2 − 5 = 1 column is inserted at the group's
              // EndColumn. Two copies are pasted after the target, and the target becomes 9 wide.
              int repeats = (int) Math.Ceiling((double) overflow * 1.0 / (double) bounds.ColumnCount);
              CellRange4 inserted = new CellRange4(group.target.Row, extent.EndColumn, group.target.RowCount, group.target.ColumnCount * repeats - overflow);
              sheet.InsertCellsShifted(inserted.Row, inserted.Column, inserted.RowCount, inserted.ColumnCount, true);
              sheet.ResetDimensionOverride(inserted.Column, inserted.ColumnCount, false);
              for (int index = 0; index < repeats; ++index)
              {
                // An exception from one copy is caught and dropped, so the remaining repeats still
                // run.
                try
                {
                  sheet.CopyFormatsAndColumnWidths(group.target, group.target.Row, group.target.EndColumn + index * group.target.ColumnCount, sheet);
                }
                catch (Exception)
                {
                }
              }
              cutOriginalRange.ColumnCount += inserted.ColumnCount;
              group.target.ColumnCount *= repeats + 1;
              dirtyRegions.TryClearRegion(inserted);
              // The tail runs from the inserted strip to the last of the 16384 sheet columns.
              // Other groups that touch it move right by the inserted width.
              CellRange4 tail = inserted;
              tail.ColumnCount = 16384 - tail.Column;
              foreach (OverlapGroup other in groups)
              {
                if (other != group && other.range.Intersects(tail))
                {
                  other.range.Offset(inserted.ColumnCount, 0);
                  other.target.Offset(inserted.ColumnCount, 0);
                }
              }
            }
          }
        }
        foreach (OverlapGroup group in groups)
        {
          if (!group.range.IsEmpty && !group.target.IsEmpty)
          {
            CellRange4 extent = group.range;
            int overflow = extent.RowCount - bounds.RowCount;
            if (overflow > 0)
            {
              // Row counterpart of the column example: bounds 2 tall and a group 5 tall give
              // overflow 3, repeats 2 and 2 × 2 − 3 = 1 inserted row.
              int repeats = (int) Math.Ceiling((double) overflow * 1.0 / (double) bounds.RowCount);
              CellRange4 inserted = new CellRange4(extent.EndRow, group.target.Column, group.target.RowCount * repeats - overflow, group.target.ColumnCount);
              sheet.InsertCellsShifted(inserted.Row, inserted.Column, inserted.RowCount, inserted.ColumnCount, false);
              sheet.ResetDimensionOverride(inserted.Row, inserted.RowCount, true);
              for (int index = 0; index < repeats; ++index)
                sheet.CopyFormatsAndRowHeights(group.target, group.target.EndRow + index * group.target.RowCount, group.target.Column, sheet);
              pasteRange.RowCount += inserted.RowCount;
              group.target.RowCount *= repeats + 1;
              dirtyRegions.TryClearRegion(inserted);
              // The tail runs down to the last of the 1048576 sheet rows. Other groups in it move
              // down by the inserted row count.
              CellRange4 tail = inserted;
              tail.RowCount = 1048576 - tail.Row;
              foreach (OverlapGroup other in groups)
              {
                if (other != group && other.range.Intersects(tail))
                {
                  other.range.Offset(0, inserted.RowCount);
                  other.target.Offset(0, inserted.RowCount);
                }
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Moves every other section, earlier or later, that lies in the area past the inserted space.
  /// The column strip is stretched to the far right to catch sections beside or beyond it, and the
  /// paste strip is stretched downward within its own columns to catch sections below. Example: a
  /// 5-row pasteRange at row 20 moves down by 5 any section that touches rows from 20 on within
  /// those columns. Each moved section's root is moved, its offset lock is cleared and forced flags
  /// are cleared through its tree.
  /// </summary>
  private static void ShiftOtherSections(List<SheetSection> sections, SheetSection current, CellRange4 cutOriginalRange, CellRange4 pasteRange)
  {
    if (sections.Count <= 1)
      return;
    CellRange4 columnTail = cutOriginalRange;
    if (!columnTail.IsEmpty)
      columnTail.ColumnCount = int.MaxValue - columnTail.Column;
    CellRange4 rowTail = pasteRange;
    if (!rowTail.IsEmpty)
      rowTail.RowCount = int.MaxValue - rowTail.Row;
    foreach (SheetSection other in sections)
    {
      if (other != current)
      {
        int rowOffset = 0;
        int columnOffset = 0;
        CellRange4 bounds = other.Bounds;
        if (columnTail.Intersects(bounds))
          columnOffset = cutOriginalRange.ColumnCount;
        if (rowTail.Intersects(bounds))
          rowOffset = pasteRange.RowCount;
        if (rowOffset > 0 || columnOffset > 0)
        {
          other.root.MoveBy(rowOffset, columnOffset, true, true);
          other.root.IsOffsetLocked = false;
          TemplateSheetProcessor.ClearForcedFlags(other.root);
        }
      }
    }
  }

  /// <summary>
  /// Clears IsForced on the cell and, recursively, on all its dependents. Cells without binding
  /// state are left without one.
  /// </summary>
  private static void ClearForcedFlags(TemplateCell cell)
  {
    if (cell == null)
      return;
    if (cell.Derivation != null)
      cell.Derivation.IsForced = false;
    if (cell.Dependents == null)
      return;
    foreach (TemplateCell dependent in cell.Dependents)
      TemplateSheetProcessor.ClearForcedFlags(dependent);
  }

  /// <summary>
  /// Drains the section queue breadth-first. Each unexpanded cell that is directional or a data
  /// field is expanded through ReportCellExpander. For every cell that expansion produces, each
  /// dependent has its group items collected and is queued. The loop ends when the queue is empty,
  /// and cells that are skipped are simply dropped.
  /// </summary>
  private static void ExpandSection(SheetSection section, SheetBinding binding)
  {
    for (TemplateCell cell = section.Dequeue(); cell != null; cell = section.Dequeue())
    {
      if (!cell.IsExpanded && (cell.Direction != Direction2.None || cell.TemplateKind == ExpressionKind.DataField))
      {
        foreach (TemplateCell expanded in ReportCellExpander.ExpandCell(cell, section, binding))
        {
          if (expanded.Dependents != null)
          {
            foreach (TemplateCell dependent in expanded.Dependents)
            {
              ReportLayoutWriter.CollectGroupItems(dependent, section);
              section.Enqueue(dependent);
            }
          }
        }
      }
    }
  }
}
