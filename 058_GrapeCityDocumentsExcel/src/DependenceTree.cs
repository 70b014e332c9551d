/*
 * Tracks dynamic-array formulas on a worksheet and decides where each result may spill.
 * SpillTracker builds its state lazily in EnsureBuilt: a list of formula nodes with their anchor
 * cells, an occupancy map of existing content, and group and spill maps that store node or group
 * indices. Its public queries read results, bounds and dirty areas, and they calculate flagged
 * nodes on demand through DoCalculate before reading. A node whose result area, without its
 * anchor, overlaps a taken cell is left unplaced and reads back as a spill error at its anchor.
 * The ValueSegment subclasses expose a run of same-kind values through an index offset, and
 * ArrayCellReference reads one column of a result matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Abstract source that reports a parsed value kind for a given row and column.
    /// </summary>
    abstract class CellSource2
    {
        public abstract ParsedValueKind GetCell(int row, int column);
    }

    /// <summary>
    /// Spill state for one sheet. Every query calls EnsureBuilt first, so the maps are rebuilt only
    /// after Reset clears the built flag.
    /// </summary>
    class SpillTracker
    {
        /// <summary>
        /// Sheet limits. They clamp candidate spill areas, and a result whose end passes them is
        /// never placed.
        /// </summary>
        const int MaxRow = 1048576;
        const int MaxColumn = 16384;

        Worksheet5 sheet;
        /// <summary>
        /// Formula nodes in discovery order. The list index is the value stored in nodePositions,
        /// spillRegions, groupIndex and the group Indices lists.
        /// </summary>
        List<CellEntry> nodes;
        /// <summary>
        /// Maps each anchor cell to its index in nodes; cells with no anchored node read -1.
        /// </summary>
        RunList<int> nodePositions;
        /// <summary>
        /// Cells holding non-spill content, taken from the sheet at build time.
        /// </summary>
        IntervalList usedRanges;
        /// <summary>
        /// Per-cell occupancy code layered in EnsureBuilt. Code 1 is content, 2 is an array range
        /// and 3 is an existing spill; any value above 0 counts as taken.
        /// </summary>
        RunList<int> occupied;
        /// <summary>
        /// Sets of nodes whose candidate areas overlap. Merged entries are nulled and then
        /// compacted out in FindPrevNext.
        /// </summary>
        List<CalcNode> groups;
        /// <summary>
        /// Node index to group index; -1 for nodes that joined no group because their candidate
        /// area is null.
        /// </summary>
        int[] groupIndex;
        /// <summary>
        /// Cell to group index over the union of each group's candidate areas.
        /// </summary>
        RunList<int> groupRegions;
        /// <summary>
        /// Cell to the index of the node whose result claims it. Occupied cells read -2 and free
        /// cells read -1.
        /// </summary>
        RunList<int> spillRegions;
        /// <summary>
        /// Accumulated areas whose values changed. TakeDirtyRegion returns a copy, and ClearDirty
        /// drops everything gathered so far.
        /// </summary>
        IntervalList dirty;

        /// <summary>
        /// Column stores for columns past the sheet's own count that group areas reach into; null
        /// means not yet built.
        /// </summary>
        List<CellRunStore> extraColumns;
        /// <summary>
        /// Built on first access through EnsureRows and rebuilt after ClearColumns sets it back to
        /// null.
        /// </summary>
        public IList<CellRunStore> Columns
        {
            get
            {
                if (extraColumns == null)
                {
                    this.EnsureRows();
                }

                return this.extraColumns;
            }
        }

        /// <summary>
        /// Set at the start of EnsureBuilt and cleared only by Reset.
        /// </summary>
        bool built;
        /// <summary>
        /// Filled by GetSpillBounds and cleared only by Reset.
        /// </summary>
        CellRange4? cachedBounds;

        public SpillTracker(Worksheet5 sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Forces a full rebuild on the next query and drops the cached bounds and the extra column
        /// stores.
        /// </summary>
        public void Reset()
        {
            this.cachedBounds = null;
            this.built = false;
            this.ClearColumns();
        }

        public void ClearColumns()
        {
            this.extraColumns = null;
        }

        /// <summary>
        /// With a clean calculator and no earlier nodes, creates the empty maps once and returns
        /// without discovering nodes. Otherwise it keeps the previous node list, rebuilds every map
        /// from the sheet, and passes the old and new lists to FixCalculationChain so spills of
        /// nodes that disappeared are marked dirty. Node discovery, grouping and placement run only
        /// when the calculator is dirty.
        /// </summary>
        public void EnsureBuilt()
        {
            if (this.built)
                return;
            // The flag is set before the work, so a call made while this build runs returns at
            // once.
            this.built = true;
            List<CellEntry> clonedItems;
            if (!this.sheet.Calculator.IsDirty)
            {
                if (this.nodes == null || this.nodes.Count == 0)
                {
                    if (this.nodes == null)
                    {
                        this.nodes = new List<CellEntry>();
                        this.nodePositions = new RunList<int>(-1, true);
                        this.usedRanges = this.sheet.GetNonSpillCells();
                        this.occupied = new RunList<int>();
                        // Occupancy codes layer in order: 1 for non-spill content, then 2 for
                        // ranges from ArrayRangeIndex, then 3 for existing spill ranges, each later
                        // call overwriting the earlier value on overlap.
                        this.occupied.SetFromRanges(this.usedRanges.Clone(), 1);
                        this.occupied.SetFromRanges(this.sheet.ArrayRangeIndex.ToRanges(), 2);
                        foreach (var range in this.sheet.GetSpillRanges())
                            this.occupied.SetRegion(range, 3);
                        this.groups = new List<CalcNode>();
                        this.groupRegions = new RunList<int>(-1, true);
                        this.spillRegions = new RunList<int>(-1, true);
                        // Occupied cells get -2, which differs from the -1 default and from every
                        // node index, so the position >= 0 checks in the lookups skip them.
                        this.spillRegions.SetFromRanges(this.occupied.ToRanges(), -2);
                        this.dirty = new IntervalList();
                    }

                    return;
                }
            }

            // The old list is kept only to compare it against the rebuilt one.
            clonedItems = this.nodes;
            this.nodes = new List<CellEntry>();
            this.nodePositions = new RunList<int>(-1, true);
            this.usedRanges = this.sheet.GetNonSpillCells();
            this.occupied = new RunList<int>();
            this.occupied.SetFromRanges(this.usedRanges.Clone(), 1);
            this.occupied.SetFromRanges(this.sheet.ArrayRangeIndex.ToRanges(), 2);
            foreach (var range in this.sheet.GetSpillRanges())
                this.occupied.SetRegion(range, 3);
            this.groups = new List<CalcNode>();
            this.groupRegions = new RunList<int>(-1, true);
            this.spillRegions = new RunList<int>(-1, true);
            this.spillRegions.SetFromRanges(this.occupied.ToRanges(), -2);
            this.dirty = new IntervalList();
            // With a clean calculator the new list stays empty, so FixCalculationChain treats
            // every old node as removed.
            if (!this.sheet.Calculator.IsDirty)
            {
                this.FixCalculationChain(this.nodes, clonedItems);
            }
            else
            {
                // Order matters here. CreateCalcNodes fills nodes and their Dependents,
                // FindPrevNext groups by those Dependents, and FindAggregates relies on the groups
                // in its last loop.
                this.CreateCalcNodes();
                this.FixCalculationChain(this.nodes, clonedItems);
                this.FindPrevNext();
                this.FindAggregates();
            }
        }

        /// <summary>
        /// Walks every formula run of every sheet column. It reuses the CellEntry already attached
        /// to a formula slot, or creates one for dynamic-array records that have marked nodes, and
        /// records the anchor in nodePositions. The hash set keeps an entry shared by several slots
        /// from being added twice; a repeat falls through to the record check instead. Afterwards
        /// each node gets its candidate spill area, or null when it is blocked.
        /// </summary>
        void CreateCalcNodes()
        {
            var ht = new HashSet<CellEntry>();
            for (int i = 0; i < this.sheet.ColumnCount; i++)
            {
                var column = this.sheet.Columns[i];
                if (column == null)
                    continue;
                if (column.FormulaCount == 0)
                    continue;
                for (int sri = 0; sri < column.RunCount; sri++)
                {
                    var proto = column.Runs[sri];
                    if (proto.Target != ValueTypeFlags.Formula)
                        continue;
                    for (int r = proto.OldStart; r < proto.OldEnd; r++)
                    {
                        // Maps the row to a slot in the column's formula array. For example,
                        // OldStart 10, NewStart 3 and row 12 give slot 5.
                        int position = proto.NewStart + r - proto.OldStart;

                        var item = column.Formulas[position].Info;
                        if (item != null)
                        {
                            if (!ht.Contains(item))
                            {
                                // The reused entry is re-anchored to where it sits now.
                                item.Row = r;
                                item.Column = i;
                                ht.Add(item);
                                this.nodes.Add(item);
                                this.nodePositions.SetCell(r, i, this.nodes.Count - 1);
                                continue;
                            }
                        }

                        // Reached when the slot has no entry or its entry was already taken in
                        // this pass. Only dynamic-array records with marked nodes get a fresh
                        // node, and it replaces the slot's Info.
                        var formId = column.Formulas[position].Index;
                        var form = this.sheet.FormulaStore.GetCellRecord(formId);
                        if (!form.IsDynamicArray || !form.HasMarkedNodes)
                            continue;
                        item = new CellEntry(formId, r, i);
                        column.Formulas[position].Info = item;
                        item.IsLocked = form.HasOpenNodes;
                        item.Row = r;
                        item.Column = i;
                        ht.Add(item);
                        this.nodes.Add(item);
                        this.nodePositions.SetCell(r, i, this.nodes.Count - 1);
                    }
                }
            }

            foreach (var item in this.nodes)
            {
                var count = this.occupied.GetValue(item.Row, item.Column);
                // The anchor itself lies in an array range or an existing spill, so the node gets
                // no candidate area.
                if (count > 1)
                {
                    item.Dependents = null;
                }
                else if (this.occupied.GetValue(item.Row + 1, item.Column) > 0 && this.occupied.GetValue(item.Row, item.Column + 1) > 0)
                {
                    item.Dependents = null;
                }
                else
                {
                    item.Dependents = this.CalculateItemTopDependence(item);
                }
            }
        }

        /// <summary>
        /// Groups nodes whose candidate areas overlap, using a cell map. Each new area either
        /// starts a group or joins the lowest-numbered group it touches and absorbs every other
        /// group it touches. Absorbed slots are nulled and then compacted. groupRegions is rebuilt
        /// with the compacted indices, and groupIndex maps each node to its group.
        /// </summary>
        private void FindPrevNext()
        {
            var regions = new RunList<int>();
            for (int i = 0; i < this.nodes.Count; ++i)
            {
                var node = this.nodes[i];
                if (node.Dependents == null)
                    continue;
                var top = node.Dependents.Clone();
                // For example, node 0 with area A1:A10 starts group 0 and node 1 with area B1:B5
                // starts group 1. Node 2 with area A5:B5 touches both, so it joins group 0, and
                // group 1 is merged into group 0 and nulled.
                if (regions.IntersectsAny(top))
                {
                    var oldPoses = regions.Clone();
                    oldPoses.IntersectWithRanges(top.Clone());
                    var oldPosList = oldPoses.DistinctValues().ToList();
                    oldPosList.Sort();
                    var firstDef = this.groups[oldPosList[0]];
                    firstDef.Indices.Add(i);
                    firstDef.Precedent.UnionWith(top);
                    for (int j = 1; j < oldPosList.Count; j++)
                    {
                        var item = this.groups[oldPosList[j]];
                        firstDef.Indices.AddRange(item.Indices);
                        firstDef.Precedent.UnionWith(item.Precedent);
                        this.groups[oldPosList[j]] = null;
                    }

                    firstDef.Indices.Sort();
                    // The merged area is painted with the surviving index, so cells of absorbed
                    // groups stop pointing at nulled slots.
                    regions.SetFromRanges(firstDef.Precedent.Clone(), oldPosList[0]);
                }
                else
                {
                    var def = new CalcNode();
                    def.Indices.Add(i);
                    def.Precedent = top.Clone();
                    this.groups.Add(def);
                    regions.SetFromRanges(top.Clone(), this.groups.Count - 1);
                }
            }

            // Compaction renumbers the groups, which is why groupRegions is rebuilt from scratch.
            var cloned = this.groups;
            this.groups = new List<CalcNode>();
            this.groupRegions = new RunList<int>(-1, true);
            foreach (var item in cloned)
            {
                if (item == null)
                    continue;
                this.groups.Add(item);
                this.groupRegions.SetFromRanges(item.Precedent, this.groups.Count - 1);
            }

            this.groupIndex = new int[this.nodes.Count];
            for (int i = 0; i < this.groupIndex.Length; ++i)
            {
                this.groupIndex[i] = -1;
            }

            for (int i = 0; i < this.groups.Count; ++i)
            {
                foreach (int index in this.groups[i].Indices)
                {
                    this.groupIndex[index] = i;
                }
            }

            this.sheet.ApplyStyleRuns(this.groupRegions.ToRanges());
        }

        /// <summary>
        /// Decides which nodes with a result matrix are placed, marked by IsNew. The first pass
        /// unplaces placed nodes whose area now meets a taken cell and marks them done. The second
        /// pass, in node order, places 1x1 results and any result whose area beyond the anchor is
        /// free, and claims that area, so earlier nodes win conflicts. Every change of placement
        /// adds the full result area to dirty, and each group with a node flagged IsSingle has its
        /// whole area marked dirty.
        /// </summary>
        private void FindAggregates()
        {
            bool[] calculated = new bool[this.nodes.Count];
            for (int i = 0; i < this.nodes.Count; ++i)
            {
                var node = this.nodes[i];
                if (node.Matrix != null && node.IsNew)
                {
                    IntervalList required = new IntervalList();
                    required.AddRegion(new CellRange4(node.Row, node.Column, node.Matrix.RowCount, node.Matrix.ColumnCount));
                    // The anchor is cleared from the area, so only the cells the result would
                    // spread into are checked.
                    required.TryClearRegion(new CellRange4(node.Row, node.Column, 1, 1));
                    if (this.spillRegions.IntersectsAny(required))
                    {
                        calculated[i] = true;
                        node.IsNew = false;
                        this.dirty.AddRegion(new CellRange4(node.Row, node.Column, node.Matrix.RowCount, node.Matrix.ColumnCount));
                    }
                }
            }

            for (int i = 0; i < this.nodes.Count; ++i)
            {
                if (calculated[i])
                    continue;
                var node = this.nodes[i];
                if (node.Matrix == null)
                    continue;
                bool free = false;
                // A 1x1 result needs no room beyond its anchor, so it counts as placed even
                // without a candidate area.
                if (node.Matrix.RowCount == 1 && node.Matrix.ColumnCount == 1)
                {
                    free = true;
                }
                else if (node.Dependents == null || node.EndRow > MaxRow || node.EndColumn > MaxColumn)
                {
                    free = false;
                }
                else
                {
                    IntervalList required = new IntervalList();
                    required.AddRegion(new CellRange4(node.Row, node.Column, node.Matrix.RowCount, node.Matrix.ColumnCount));
                    required.TryClearRegion(new CellRange4(node.Row, node.Column, 1, 1));
                    free = !this.spillRegions.IntersectsAny(required);
                    if (free)
                    {
                        // Claimed cells take this node's index, so later nodes in the loop see
                        // them as taken.
                        this.spillRegions.SetFromRanges(required, i);
                    }
                }

                // Dirty is touched only when placement flips, which avoids repainting areas that
                // stay the same.
                if (node.IsNew != free)
                {
                    node.IsNew = free;
                    this.dirty.AddRegion(new CellRange4(node.Row, node.Column, node.Matrix.RowCount, node.Matrix.ColumnCount));
                }
            }

            // One flagged node is enough to mark the whole group area dirty, hence the break.
            foreach (var item in this.groups)
            {
                foreach (int node in item.Indices)
                {
                    if (this.nodes[node].IsSingle)
                    {
                        this.dirty.UnionWith(item.Precedent.Clone());
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the candidate spill area. It runs from the anchor down and right, sized by
        /// RowOffset and ColumnOffset when they are non-zero and to the sheet edge otherwise,
        /// clipped to the limits and minus the anchor. The area is then cut at occupied cells. For
        /// each column run of occupied cells inside it, if the run's first occupied row is above
        /// the current cutoff, that row becomes the cutoff and everything from it down, from the
        /// run's first column rightward, is removed.
        /// </summary>
        private IntervalList CalculateItemTopDependence(CellEntry item)
        {
            int height = item.RowOffset == 0 ? MaxRow : item.RowOffset;
            int width = item.ColumnOffset == 0 ? MaxColumn : item.ColumnOffset;
            var layout = new CellRange4(item.Row, item.Column, Math.Min(height, MaxRow - item.Row), Math.Min(width, MaxColumn - item.Column));

            var initialInductionLayout = new IntervalList();
            initialInductionLayout.AddRegion(layout);
            initialInductionLayout.TryClearRegion(new CellRange4(layout.Row, layout.Column, 1, 1));

            var left = this.occupied.Clone();
            left.IntersectWithRanges(initialInductionLayout.Clone());
            if (!left.IsEmpty)
            {
                int max_col = layout.EndRow;
                foreach (var run in left)
                {
                    if (run.Values.Count > 0 && run.Values[0].Start < max_col)
                    {
                        // For example, with the anchor at row 0, column 0 and an occupied cell at
                        // row 5, column 2, rows 5 and below are removed from column 2 onward. Rows
                        // 1 to 4 stay available across the full width.
                        max_col = run.Values[0].Start;
                        initialInductionLayout.TryClearRegion(new CellRange4(max_col, run.Start, MaxRow, MaxColumn));
                    }
                }
            }
            
            return initialInductionLayout;
        }

        /// <summary>
        /// Marks dirty the full result area of each old node that was placed, not flagged IsSingle,
        /// and is absent from the rebuilt list, so the cells it spilled into get refreshed.
        /// Membership is checked through a hash set of the new entries.
        /// </summary>
        private void FixCalculationChain(List<CellEntry> all, List<CellEntry> removed)
        {
            if (removed == null || removed.Count == 0)
                return;
            HashSet<CellEntry> allitems = new HashSet<CellEntry>();
            foreach (var item in all)
            {
                allitems.Add(item);
            }

            foreach (var item in removed)
            {
                if(!item.IsSingle && item.IsNew && !allitems.Contains(item))
                {
                    this.dirty.AddRegion(new CellRange4(item.Row, item.Column, item.Matrix.RowCount, item.Matrix.ColumnCount));
                }
            }
        }

        /// <summary>
        /// Builds the column stores that lie past the sheet's existing columns. A clean calculator
        /// yields an empty list. If the group map ends beyond the spill map, nodes of groups
        /// reaching past the spill end are calculated first, and the spill end is read again
        /// afterwards. One store is then made per column up to that end, and each store is marked
        /// with the row intervals of the group areas in its column.
        /// </summary>
        private void EnsureRows()
        {
            if (extraColumns != null)
                return;

            if (!this.sheet.Calculator.IsDirty)
            {
                extraColumns = new List<CellRunStore>();
                return;
            }

            this.EnsureBuilt();

            int oldrows = this.groupRegions.End;
            int oldcolumns = this.sheet.Columns.Count;
            // Nothing is added when the group areas end within the existing columns.
            if (oldrows <= oldcolumns)
            {
                extraColumns = new List<CellRunStore>();
                return;
            }

            int newrows = this.spillRegions.End;
            if (oldrows > newrows)
            {
                var oldallrows = this.groupRegions.Clone();
                HashSet<int> removedIndexes = new HashSet<int>();
                foreach (var oldrow in oldallrows)
                {
                    if (oldrow.End > newrows)
                    {
                        foreach (var item in oldrow.Values)
                        {
                            removedIndexes.Add(item.Tag);
                        }
                    }
                }

                foreach (var item in removedIndexes)
                {
                    foreach (var item2 in this.groups[item].Indices)
                    {
                        this.DoCalculate(this.nodes[item2]);
                    }
                }
            }

            this.extraColumns = new List<CellRunStore>();
            newrows = this.spillRegions.End;
            for (int i = oldcolumns; i < newrows; ++i)
            {
                CellRunStore s = new CellRunStore();
                s.Owner = this.sheet;
                s.Index = i;
                this.extraColumns.Add(s);
            }

            foreach (var rows in this.groupRegions)
            {
                for (int rs = rows.Start; rs < rows.End; ++rs)
                {
                    if (rs < oldcolumns)
                        continue;
                    // Group columns past the spill end get no store.
                    if (rs >= oldcolumns + extraColumns.Count)
                        continue;
                    CellRunStore s = this.extraColumns[rs - oldcolumns];
                    foreach (var t in rows.Values)
                    {
                        s.MarkSpill(t.Start, t.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the formula store is dirty. It walks every formula slot with the same run
        /// arithmetic as CreateCalcNodes and refreshes the result of each slot that has an attached
        /// entry.
        /// </summary>
        public void RefreshArrayValues()
        {
            if (!this.sheet.FormulaStore.IsDirty)
                return;

            for (int i = 0; i < this.sheet.ColumnCount; i++)
            {
                var column = this.sheet.Columns[i];
                if (column == null)
                    continue;
                if (column.FormulaCount == 0)
                    continue;
                for (int sri = 0; sri < column.RunCount; sri++)
                {
                    var proto = column.Runs[sri];
                    if (proto.Target != ValueTypeFlags.Formula)
                        continue;
                    for (int r = proto.OldStart; r < proto.OldEnd; r++)
                    {
                        int position = proto.NewStart + r - proto.OldStart;

                        var item = column.Formulas[position].Info;
                        if (item != null)
                        {
                            this.FindArrayResult(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a multi-cell result, copies the current sheet value of every non-anchor cell into
        /// the matrix, then clears those cells from the columns. Copying must come first, or the
        /// values would already be gone. For example, a 3x2 result at row 4, column 1 clears column
        /// 1 from row 5 for 2 rows and column 2 from row 4 for 3 rows.
        /// </summary>
        void FindArrayResult(CellEntry node)
        {
            var result = node.Matrix;
            if(result != null)
            {
                if(result.RowCount > 1 || result.ColumnCount > 1)
                {
                    for(int i = 0; i < result.RowCount; ++i)
                    {
                        for(int j = 0; j < result.ColumnCount; ++j)
                        {
                            if(i != 0 || j != 0)
                                result[i, j] = sheet.GetCellValueData(node.Row + i, node.Column + j);
                        }
                    }
                        
                    if(result.RowCount > 1)
                    {
                        var row = sheet.GetColumn(node.Column, false);
                        if (row != null)
                        {
                            row.ClearRange(node.Row + 1, result.RowCount - 1);
                        }
                    }

                    if (result.ColumnCount > 1)
                    {
                        for (int j = 1; j < result.ColumnCount; ++j)
                        {
                            var row = sheet.GetColumn(node.Column + j, false);
                            if (row != null)
                            {
                                row.ClearRange(node.Row, result.RowCount);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Discards every dirty area gathered so far.
        /// </summary>
        public void ClearDirty(IntervalList layout)
        {
            this.dirty = new IntervalList();
        }

        /// <summary>
        /// Stores a freshly computed result for the node anchored at (row, col) and places it
        /// again. The cell must anchor a node, because the lookup in nodePositions is used directly
        /// as a list index. A node that was placed first releases its area, keeping only its
        /// anchor. The result is then written into the formula slot at index, placement is decided
        /// as in FindAggregates, and unplaced members of the same group retry because the released
        /// cells may now be free.
        /// </summary>
        public void SetCellValue(int row, int col, int index, CellValue4 cell, CellMatrix result)
        {
            // The spill end is read before EnsureBuilt, since a rebuild replaces spillRegions; the
            // two ends are compared at the close.
            int oldcolumns = 0;
            if (spillRegions != null)
            {
                oldcolumns = this.spillRegions.End;
            }

            this.EnsureBuilt();

            int position = this.nodePositions.GetValue(row, col);

            var t = this.nodes[position];
            cell.Info = t;

            for (int i = 0; i < result.GetDimension(0); ++i)
            {
                for (int j = 0; j < result.GetDimension(1); ++j)
                {
                    CalcValue value = result[i, j];
                    // Empty entries become the number 0 and user-defined values without a slot are
                    // added to the workbook object table, so every stored value can be resolved
                    // later.
                    if (value.Type == 0)
                    {
                        value.NumberValue = 0d;
                        result[i, j] = value;
                    }

                    if (value.RawType == ValueKind2.UserDefined && value.UserIndex < 0)
                    {
                        int ui = this.sheet.Book.ObjectTable.Add(value.UserValue, 1);
                        value.UserIndex = ui;
                        result[i, j] = value;
                    }
                }
            }

            if (t.IsNew && t.Matrix != null)
            {
                spillRegions.ClearRegion(new CellRange4(t.Row, t.Column, t.Matrix.RowCount, t.Matrix.ColumnCount));
                // The anchor keeps this node's index, so owner lookups still find the node while
                // it is not placed.
                spillRegions.SetRegion(new CellRange4(t.Row, t.Column, 1, 1), position);
            }

            cell.SetArray(result);
            this.sheet.Columns[col].Formulas[index] = cell;
            if (result.RowCount == 1 && result.ColumnCount == 1)
            {
                t.IsNew = true;
            }
            else if (t.Dependents == null || t.EndRow > MaxRow || t.EndColumn > MaxColumn)
            {
                t.IsNew = false;
            }
            else
            {
                IntervalList required = new IntervalList();
                required.AddRegion(new CellRange4(t.Row, t.Column, t.Matrix.RowCount, t.Matrix.ColumnCount));
                required.TryClearRegion(new CellRange4(t.Row, t.Column, 1, 1));
                if (spillRegions.IntersectsAny(required))
                {
                    t.IsNew = false;
                }
                else
                {
                    t.IsNew = true;
                    spillRegions.SetFromRanges(required, position);
                }
            }

            // Group members are retried only after this node's placement is settled, so this node
            // keeps priority over them.
            int reIndex = this.groupIndex[position];
            if (reIndex >= 0)
            {
                foreach (int p in groups[reIndex].Indices)
                {
                    var item = this.nodes[p];
                    if (item.Matrix != null && !item.IsNew && item.EndRow <= MaxRow && item.EndColumn <= MaxColumn)
                    {
                        IntervalList required = new IntervalList();
                        required.AddRegion(new CellRange4(item.Row, item.Column, item.Matrix.RowCount, item.Matrix.ColumnCount));
                        required.TryClearRegion(new CellRange4(item.Row, item.Column, 1, 1));
                        if (!spillRegions.IntersectsAny(required))
                        {
                            item.IsNew = true;
                            spillRegions.SetFromRanges(required, p);
                        }
                    }
                }
            }

            // A changed spill end means the extra column stores are stale, so they are dropped and
            // rebuilt on the next Columns access.
            if (this.spillRegions.End != oldcolumns)
            {
                this.ClearColumns();
            }
        }

        /// <summary>
        /// Flags the node IsSingle once, so later reads calculate it through DoCalculate. It marks
        /// dirty its group's whole area, or its own candidate area when it has no group, then drops
        /// the extra column stores so Columns rebuilds them.
        /// </summary>
        private void Calculate(int index)
        {
            var node = this.nodes[index];
            if (node.IsSingle)
                return;
            node.IsSingle = true;
            int group = this.groupIndex[index];
            if (group < 0)
            {
                if (node.Dependents != null)
                {
                    this.dirty.UnionWith(node.Dependents.Clone());
                }
            }
            else
            {
                this.dirty.UnionWith(this.groups[group].Precedent.Clone());
            }

            this.ClearColumns();
        }

        /// <summary>
        /// Returns null unless the formula store reports volatile cells. Otherwise it calculates
        /// flagged nodes and lists one range per node: the full result for placed, unflagged nodes
        /// and the anchor alone for every other node. Because the list is filled in node order, the
        /// cloned nodePositions maps anchors straight to list positions. When the store is
        /// volatile, each formula location is appended as a single cell and mapped to its new item.
        /// Returns null if the list stays empty.
        /// </summary>
        public ItemSet GetSpillResult()
        {
            if (!this.sheet.FormulaStore.HasVolatileCells)
                return null;

            this.EnsureBuilt();
            ItemSet result = new ItemSet();
            result.Items = new List<CellRange4>();
            result.Indices = new RunList<int>();
            if (this.nodes.Count > 0)
            {
                for (int i = 0; i < this.nodes.Count; ++i)
                {
                    var f = this.nodes[i];

                    if (f.IsSingle)
                    {
                        this.DoCalculate(f);
                    }

                    CellRange4 range = new CellRange4(f.Row, f.Column, 1, 1);
                    // The flag is checked again after calculating, so a node that is still flagged
                    // reports only its anchor.
                    if (!f.IsSingle && f.IsNew)
                    {
                        range = new CellRange4(f.Row, f.Column, f.Matrix.RowCount, f.Matrix.ColumnCount);
                    }

                    result.Items.Add(range);
                }
                
                result.Indices = this.nodePositions.Clone();
            }

            if (this.sheet.FormulaStore.IsVolatile)
            {
                IList<CellEntry> aggs = this.sheet.GetFormulaLocations();
                if (aggs != null && aggs.Count > 0)
                {
                    for (int i = 0; i < aggs.Count; ++i)
                    {
                        var agg = aggs[i];
                        var range = new CellRange4(agg.Row, agg.Column, 1, 1);
                        result.Items.Add(range);
                        result.Indices.SetRegion(range, result.Items.Count - 1);
                    }
                }
            }

            if (result.Items.Count > 0)
                return result;
            return null;
        }

        /// <summary>
        /// Returns a single cell when no node is anchored there or the node is unplaced; otherwise
        /// it returns the result size, after calculating a flagged node.
        /// </summary>
        public CellRange4 GetSpillRange(int row, int col)
        {
            this.EnsureBuilt();
            int position = this.nodePositions.GetValue(row, col);
            if (position < 0)
            {
                return new CellRange4(row, col, 1, 1);
            }

            var t = this.nodes[position];

            if (t.IsSingle)
                this.DoCalculate(t);

            if (!t.IsNew)
            {
                return new CellRange4(row, col, 1, 1);
            }

            return new CellRange4(row, col, t.Matrix.RowCount, t.Matrix.ColumnCount);
        }

        /// <summary>
        /// Looks at nodes anchored inside range that are not already flagged. With spilledOnly,
        /// only placed nodes add their result area to dirty; otherwise each node is flagged through
        /// Calculate. The returned copy includes everything gathered since the last ClearDirty.
        /// </summary>
        public IntervalList TakeDirtyRegion(IntervalList range, bool spilledOnly)
        {
            this.EnsureBuilt();
            for (int i = 0; i < this.nodes.Count; i++)
            {
                var node = this.nodes[i];
                if (node.IsSingle || !range.ContainsAt(node.Row, node.Column))
                    continue;
                if (spilledOnly)
                {
                    if (node.IsNew)
                    {
                        var layout = node.Matrix;
                        this.dirty.AddRegion(new CellRange4(node.Row, node.Column, layout.RowCount, layout.ColumnCount));
                    }
                }
                else
                {
                    this.Calculate(i);
                }
            }

            return this.dirty.Clone();
        }

        /// <summary>
        /// Reads the cached bounds, so the value reflects the state at the first bounds request
        /// since Reset.
        /// </summary>
        public int GetSpillWidth()
        {
            return this.GetSpillBounds().EndRow;
        }

        /// <summary>
        /// Computed once and kept until Reset; SetCellValue and Calculate do not clear the cache.
        /// </summary>
        public CellRange4 GetSpillBounds()
        {
            if (!this.cachedBounds.HasValue)
            {
                this.cachedBounds = this.ComputeSpillBounds();
            }

            return this.cachedBounds.Value;
        }

        /// <summary>
        /// Starts from the bounds of non-spill content. If no group area reaches outside them,
        /// those bounds stand. Otherwise, unless some node's formula is being calculated or
        /// iterated, flagged nodes of the groups lying outside are calculated so their placement is
        /// known. The result is the bounds of claimed cells that are not occupied, joined with the
        /// non-spill content.
        /// </summary>
        private CellRange4 ComputeSpillBounds()
        {
            this.EnsureBuilt();
            CellRange4 bounds = this.usedRanges.Bounds;
            if (this.groupRegions.IsEmpty)
                return bounds;

            RunList<int> outside = this.groupRegions.Clone();
            // Removes the box from the sheet origin to the content's end, leaving only group cells
            // outside the current bounds.
            outside.ClearRegion(new CellRange4(0, 0, bounds.EndRow, bounds.EndColumn));
            if (outside.IsEmpty)
                return bounds;

            bool calculating = false;
            foreach (var node in this.nodes)
            {
                var cell = this.sheet.GetCellReference(node.Row, node.Column);
                var formula = cell.Sheet.GetFormulaAt(cell.Column, cell.FormulaIndex);
                if (formula.State == CalcState.Calculating || formula.State == CalcState.Interative)
                {
                    calculating = true;
                    break;
                }
            }

            if (!calculating)
            {
                foreach (int index in outside.DistinctValues())
                {
                    foreach (int index2 in this.groups[index].Indices)
                    {
                        var item = this.nodes[index2];
                        if (item.IsSingle)
                        {
                            this.DoCalculate(item);
                        }
                    }
                }
            }

            // Subtracting the occupied cells removes the -2 tags, leaving only cells that results
            // spread into.
            IntervalList ranges = this.spillRegions.ToRanges();
            ranges.ExceptWith(this.occupied.ToRanges());
            ranges.UnionWith(this.usedRanges.Clone());
            return ranges.Bounds;
        }

        /// <summary>
        /// If group areas meet layout, it calculates the flagged nodes of the groups left after
        /// removing layout from a copy of the group map. It then returns the bounds, clipped to
        /// layout, of claimed unoccupied cells plus non-spill content.
        /// </summary>
        public CellRange4 ClipSpillRegion(CellRange4 layout)
        {
            this.EnsureBuilt();
            if (this.groupRegions.Intersects(layout))
            {
                RunList<int> others = this.groupRegions.Clone();
                others.RemoveRegion(layout);
                foreach (int index in others.DistinctValues())
                {
                    foreach (var index2 in this.groups[index].Indices)
                    {
                        var node = this.nodes[index2];
                        if (node.IsSingle)
                        {
                            this.DoCalculate(node);
                        }
                    }
                }
            }

            IntervalList ranges = this.spillRegions.ToRanges();
            ranges.ExceptWith(this.occupied.ToRanges());
            ranges.UnionWith(this.usedRanges.Clone());
            ranges.KeepOnly(layout);
            return ranges.Bounds;
        }

        /// <summary>
        /// Returns the cells claimed by node results, minus every occupied cell, including the -2
        /// tags.
        /// </summary>
        public IntervalList GetSpillArea()
        {
            this.EnsureBuilt();
            IntervalList ranges = this.spillRegions.ToRanges();
            ranges.ExceptWith(this.occupied.ToRanges());
            return ranges;
        }

        /// <summary>
        /// Returns the formula text of the node claiming the cell, or an empty string when no node
        /// claims it.
        /// </summary>
        public string GetOwnerText(int row, int col)
        {
            this.EnsureBuilt();
            int position = this.spillRegions.GetValue(row, col);
            if (position >= 0)
            {
                var item = this.nodes[position];
                return this.sheet.FormulaStore.GetCellRecord(item.Sheet).FormulaTextValue;
            }

            return String.Empty;
        }

        /// <summary>
        /// Writes a value into the result of the placed spill that covers the cell; cells that no
        /// placed spill covers are left alone.
        /// </summary>
        public void SetCellValue(int row, int col, CalcValue value)
        {
            this.EnsureBuilt();
            if (this.nodePositions.IsEmpty)
                return;
            int position = this.spillRegions.GetValue(row, col);
            if (position < 0)
                return;
            // Offsets are taken from the anchor; for example, anchor (2,3) and cell (4,3) write
            // matrix entry [2,0].
            var item = this.nodes[position];
            if (item.IsNew && item.Matrix != null)
                item.Matrix[row - item.Row, col - item.Column] = value;
        }

        /// <summary>
        /// Calculates the flagged nodes of the group covering the cell first, so spillRegions is
        /// read only after pending calculation. The value then comes from the claiming node, or is
        /// the default for cells that no node claims.
        /// </summary>
        public CalcValue GetCellValue(int row, int col)
        {
            this.EnsureBuilt();
            if (this.nodePositions.IsEmpty)
                return default(CalcValue);

            int potentialPosition = this.groupRegions.GetValue(row, col);
            if (potentialPosition >= 0)
            {
                foreach (int p in groups[potentialPosition].Indices)
                {
                    var item = this.nodes[p];
                    if (item.IsSingle)
                    {
                        this.DoCalculate(item);
                    }
                }
            }

            int position = this.spillRegions.GetValue(row, col);
            if (position >= 0)
            {
                var item = this.nodes[position];
                return this.ReadArrayFormulaResult(position, row - item.Row, col - item.Column);
            }

            return default(CalcValue);
        }

        /// <summary>
        /// Reads count cells down one column starting at (row, col). A count of 1 goes through
        /// GetCellValue and returns null for an empty value. Otherwise it calculates flagged nodes
        /// in groups touching the slice and returns one (start row, values) pair per row interval
        /// that a node claims, skipping negative tags. For example, a node anchored at row 2 that
        /// claims rows 3 to 5 yields (3, matrix rows 1 to 3).
        /// </summary>
        public ValueTuple<int, CalcValue[]>[] GetSpillValues(int row, int col, int count)
        {
            if (count == 1)
            {
                CalcValue res1 = this.GetCellValue(row, col);
                if (res1.Type == 0)
                {
                    return null;
                }

                var res = new CalcValue[1];
                res[0] = res1;
                return new ValueTuple<int, CalcValue[]>[] { new ValueTuple<int, CalcValue[]>(row, res) };
            }

            this.EnsureBuilt();

            RunList<int> calcStarted = this.groupRegions.Clone();
            var tmp = new IntervalList();
            tmp.AddRegion(new CellRange4(row, col, count, 1));
            calcStarted.IntersectWithRanges(tmp);

            foreach (var calcStartedItem in calcStarted.DistinctValues())
            {
                foreach (var calcId in groups[calcStartedItem].Indices)
                {
                    if (nodes[calcId].IsSingle)
                    {
                        DoCalculate(nodes[calcId]);
                    }
                }
            }


            var arrayResults = spillRegions.Clone();
            tmp = new IntervalList();
            tmp.AddRegion(new CellRange4(row, col, count, 1));
            arrayResults.IntersectWithRanges(tmp);

            if (arrayResults.IsEmpty)
                return null;

            var re = new List<ValueTuple<int, CalcValue[]>>();
            // The slice is one column wide, so the intersection holds a single column run, read at
            // index 0.
            foreach (var calcPos in arrayResults[0].Values)
            {
                if (calcPos.Tag < 0)
                    continue;
                CellEntry item = nodes[calcPos.Tag];
                CalcValue[] values = new CalcValue[calcPos.Length];
                for (int i = 0; i < calcPos.Length; ++i)
                {
                    values[i] = item.Matrix[calcPos.Start + i - item.Row, col - item.Column];
                }

                re.Add(new ValueTuple<int, CalcValue[]>(calcPos.Start, values));
            }

            if (re.Count == 0)
                return null;
            return re.ToArray();
        }

        /// <summary>
        /// Calculates the node's cell through the formula store only when the node is flagged and
        /// its formula is neither being calculated nor iterated; otherwise it does nothing.
        /// </summary>
        private void DoCalculate(CellEntry node)
        {
            if (node.IsSingle)
            {
                var cell = sheet.GetCellReference(node.Row, node.Column);
                var layoutNodeItem = cell.Sheet.GetFormulaAt(cell.Column, cell.FormulaIndex);
                if (layoutNodeItem.State != CalcState.Calculating && layoutNodeItem.State != CalcState.Interative)//not calc or interative
                {
                    this.sheet.FormulaStore.CalculateCell(cell);
                }
            }
        }

        /// <summary>
        /// row and col are offsets from the anchor. An unplaced node reads as empty everywhere
        /// except its anchor, which carries the spill error.
        /// </summary>
        private CalcValue ReadArrayFormulaResult(int index, int row, int col)
        {
            var node = this.nodes[index];
            if (node.IsSingle)
                this.DoCalculate(node);
            if (node.IsNew)
                return node.Matrix[row, col];

            var result = default(CalcValue);
            if (row == 0 && col == 0)
            {
                result.ErrorValue = CalcError.Spill;
            }

            return result;
        }
    }

    /// <summary>
    /// A window of Length values beginning at Start. Each subclass maps a zero-based index to its
    /// storage by adding its own position offset.
    /// </summary>
    abstract class ValueSegment
    {
        int start;
        int length;
        public abstract object GetItem(int index);
        public int Start { get { return this.start; } protected set { this.start = value; } }

        public int Length { get { return this.length; } protected set { this.length = value; } }

        public ValueSegment(int start, int length)
        {
            this.Start = start;
            this.Length = length;
        }
    }

    /// <summary>
    /// Boxes doubles from an array, reading index plus position.
    /// </summary>
    class DoubleSegment : ValueSegment
    {
        double[] vals;

        int position;
        public DoubleSegment(int start, int length, double[] vals, int position) : base(start, length)
        {
            this.vals = vals;
            this.position = position;
        }

        public override object GetItem(int index)
        {
            return vals[index + position];
        }
    }

    /// <summary>
    /// Holds table indices and resolves each through the table. The table must be set through Table
    /// or SetTable before GetItem is called.
    /// </summary>
    class StringTableSegment : ValueSegment
    {
        int[] vals;

        int position;
        UserTable table;
        public UserTable Table { get { return table; } set { table = value; } }
   
        public StringTableSegment(int start, int length, int[] vals, int position) : base(start, length)
        {
            this.vals = vals;
            this.position = position;
        }
        public void SetTable(UserTable table)
        {
            this.table = table;
        }
        public override object GetItem(int index)
        {
            return this.table.GetObject(this.vals[index + position]);
        }
    }

    /// <summary>
    /// Holds string indices and resolves each through the lookup. The lookup must be set through
    /// Lookup or SetLookup before GetItem is called.
    /// </summary>
    class LookupSegment : ValueSegment
    {
        int[] vals;
        int position;
        SharedStringSink lookup;
        public SharedStringSink Lookup { get { return this.lookup; } set { this.lookup = value; } }

        public LookupSegment(int start, int length, int[] vals, int position) : base(start, length)
        {
            this.vals = vals;
            this.position = position;
        }

        public void SetLookup(SharedStringSink lookup)
        {
            this.lookup = lookup;
        }

        public override object GetItem(int index)
        {
            return this.lookup.GetString(this.vals[index + position]);
        }
    }

    /// <summary>
    /// Reads boxed booleans from a bit array at index plus position.
    /// </summary>
    class BoolSegment : ValueSegment
    {
        System.Collections.BitArray vals;

        int position;

        public BoolSegment(int start, int length, System.Collections.BitArray vals, int position) : base(start, length)
        {
            this.vals = vals;
            this.position = position;
        }

        public override object GetItem(int index)
        {
            return vals[index + position];
        }
    }

    /// <summary>
    /// Reads error values from an array at index plus position.
    /// </summary>
    class ErrorSegment : ValueSegment
    {
        CalcError[] vals;

        int position;

        public ErrorSegment(int start, int length, CalcError[] vals, int position) : base(start, length)
        {
            this.vals = vals;
            this.position = position;
        }

        public override object GetItem(int index)
        {
            return vals[index + position];
        }
    }

    /// <summary>
    /// Resolves cell values on demand. Attach must run first to supply the engine and the string
    /// and object tables. Each read runs the dirty calculation, calculates the cell itself if its
    /// state is 0, then converts by kind: numbers, shared-string text, logicals, errors, arrays
    /// read from the sheet, and user objects. Any other kind reads as 0.
    /// </summary>
    class CellSegment : ValueSegment
    {
        CellValue4[] vals;

        int position;

        int row;

        IWorksheet3 sheet;

        ISheetViewState calc;

        SharedStringSink strings;

        UserTable handlerFns;
        public CellSegment(int start, int length, CellValue4[] vals, int position) : base(start, length)
        {
            this.vals = vals;
            this.position = position;
        }

        public void Attach(IWorksheet3 sheet, int row)
        {
            this.sheet = sheet;
            this.row = row;
            this.calc = sheet.Workbook.CalcEngine;
            this.strings = sheet.Workbook.StringTable;
            this.handlerFns = sheet.Workbook.ObjectTable;
        }
       
        public override object GetItem(int index)
        {
            // This runs on every read, before the state check.
            this.calc.CalculateDirty(true);
            int col = index + this.position;
            var result = this.vals[col];

            if (result.State == 0)
            {
                SheetRange fObj = new SheetRange() { Sheet = this.sheet, Row = index, Column = this.row, FormulaIndex = col };
                this.calc.CalculateCell(fObj);
                // The element is read again so the value reflects the calculation just made.
                result = vals[col];
            }
            
            ValueKind2 kind = result.Kind;
            if (kind == ValueKind2.Number)
            {
                return result.GetNumber();
            }

            if (kind == ValueKind2.Text)
            {
                return strings.GetString(result.GetInt());
            }

            if(kind == ValueKind2.Logical)
            {
                return result.GetBool();
            }

            if(kind == ValueKind2.Error)
            {
                return result.GetError();
            }

            if(kind == ValueKind2.Array)
            {
                return sheet.GetCellValue(index, this.row, true);
            }

            if (kind == ValueKind2.UserDefined)
            {
                return this.handlerFns.GetObject(result.GetIndex());
            }

            return 0D;
        }
    }

    /// <summary>
    /// Delegates each read to the owner sheet's spill value for this column's index.
    /// </summary>
    class ColumnSegment : ValueSegment
    {
        private CellRunStore column;

        public ColumnSegment(CellRunStore column, int start, int length) : base(start, length)
        {
            this.column = column;
        }

        internal void Attach(WorkbookContext4 book)
        {
        }

        public override object GetItem(int index)
        {
            return this.column.Owner.GetSpillValue(index, this.column.Index);
        }
    }

    /// <summary>
    /// Reads one column of a result matrix with a row offset and converts each value through the
    /// context given to SetContext. For example, with rowOffset 2 and valueColumn 1, Evaluate(0)
    /// reads entry [2,1].
    /// </summary>
    class ArrayCellReference
    {
        CellMatrix vals;

        int valueColumn;

        int rowOffset;

        CalcSettings context;

        public int Row;

        public int Column;

        public ArrayCellReference(int row, int col, CellMatrix vals, int valueColumn, int rowOffset)
        {
            this.Row = row;
            this.Column = col;
            this.vals = vals;
            this.valueColumn = valueColumn;
            this.rowOffset = rowOffset;
        }

        public void SetContext(CalcSettings context)
        {
            this.context = context;
        }

        public object Evaluate(int index)
        {
            var result = this.vals[index + this.rowOffset, this.valueColumn];
            return result.ToObject(this.context);
        }
    }
}
