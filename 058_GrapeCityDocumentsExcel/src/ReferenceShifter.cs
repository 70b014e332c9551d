/*
 * Works out how the formula ranges held by range-value providers must be split and rewritten when
 * rows, columns or cells are inserted or deleted, or a block is cut or copied. Every public entry
 * point passes the edit's geometry to GetUpdates. GetUpdates finds the affected providers with
 * CollectSources and runs GetSelectionUpdates for each one. GetSelectionUpdates rewrites every
 * formula of a provider through UpdateColumns, UpdateRows, UpdateCells, UpdateCut or UpdateCopy.
 * Those methods split the formula's cells into bands whose references shift the same way, rebuild
 * the formula once per band through RangeShifter and the calc engine, and CombineSelections
 * intersects the per-formula results into new Selection2 ranges keyed by sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Apart from the two collaborators passed in at construction, the class keeps no state between
    /// calls. Each public call builds its own dictionaries, but the FormulaEntry objects made from
    /// a provider's formulas are changed in place while a call runs.
    /// </summary>
    internal class ReferenceShifter : IAreaCollector
    {
        /// <summary>
        /// Grid limits used to clip shifted bands and to size the area a cell insert or delete can
        /// push. ClampToSheet checks column runs against MaxColumns and row segments against
        /// MaxRows, and UpdateCells extends its area to these edges.
        /// </summary>
        const int MaxRows = 1048576;
        const int MaxColumns = 16384;

        readonly IWorkbookModel workbookModel;
        /// <summary>
        /// Supplies the range-value providers of a worksheet. CollectSources queries it once for
        /// each sheet it looks at.
        /// </summary>
        readonly ISourceProvider sourceProvider;


        public ReferenceShifter(IWorkbookModel model, ISourceProvider provider)
        {
            workbookModel = model;
            sourceProvider = provider;
        }

        /// <summary>
        /// Column insert. Rows play no part, so row and rowCount are passed as 0 and only before
        /// and count reach UpdateColumns.
        /// </summary>
        public IDictionary<IWorksheet3, IList<Selection2>> GetInsertColumnUpdates(Worksheet4 source, int before, int count)
        {
            return GetUpdates(CellEditOperation.InsertColumn, source, 0, before, 0, count);
        }

        /// <summary>
        /// Column delete. As with insertion, only the column position and count matter, and
        /// deleting switches the band boundaries that SplitColumnRanges builds.
        /// </summary>
        public IDictionary<IWorksheet3, IList<Selection2>> GetDeleteColumnUpdates(Worksheet4 source, int from, int count)
        {
            return GetUpdates(CellEditOperation.DeleteColumn, source, 0, from, 0, count);
        }

        public IDictionary<IWorksheet3, IList<Selection2>> GetInsertRowUpdates(Worksheet4 source, int before, int count)
        {
            // Row insert. Column and columnCount are passed as 0, and before and count go on to
            // UpdateRows.
            return GetUpdates(CellEditOperation.InsertRow, source, before, 0, count, 0);
        }

        public IDictionary<IWorksheet3, IList<Selection2>> GetDeleteRowUpdates(Worksheet4 source, int from, int count)
        {
            // Row delete. It has the same shape as row insertion, and the operation value tells
            // UpdateRows and CreateShiftedEntries to treat the rows as removed.
            return GetUpdates(CellEditOperation.DeleteRow, source, from, 0, count, 0);
        }

        /// <summary>
        /// Inserts a block of cells. horizontal chooses whether the neighbouring cells are pushed
        /// along the rows or along the columns; UpdateCells grows the affected area from the block
        /// to the sheet edge in that direction.
        /// </summary>
        public IDictionary<IWorksheet3, IList<Selection2>> GetInsertCellsUpdates(Worksheet4 source, int row, int column, int rowCount, int columnCount, bool horizontal)
        {
            return GetUpdates(CellEditOperation.InsertCells, source, row, column, rowCount, columnCount, horizontal);
        }

        public IDictionary<IWorksheet3, IList<Selection2>> GetDeleteCellsUpdates(Worksheet4 source, int row, int column, int rowCount, int columnCount, bool horizontal)
        {
            return GetUpdates(CellEditOperation.DeleteCells, source, row, column, rowCount, columnCount, horizontal);
        }

        /// <summary>
        /// Cut. The paste block always has the size of the cut range, so only its top-left cell is
        /// passed here, and GetSelectionUpdates rebuilds the block from rowCount and columnCount.
        /// </summary>
        public IDictionary<IWorksheet3, IList<Selection2>> GetCutUpdates(Worksheet4 source, CellRange4 range, Worksheet4 target, int targetRow, int targetColumn)
        {
            return GetUpdates(CellEditOperation.Cut, source, range.Row, range.Column, range.RowCount, range.ColumnCount, true, target, targetRow, targetColumn);
        }

        /// <summary>
        /// Copy. Unlike a cut, the paste area carries its own size, which may differ from the
        /// copied range, and both sizes are handed to UpdateCopy.
        /// </summary>
        public IDictionary<IWorksheet3, IList<Selection2>> GetCopyUpdates(Worksheet4 source, CellRange4 range, Worksheet4 target, CellRange4 targetRange)
        {
            return GetUpdates(CellEditOperation.Copy, source, range.Row, range.Column, range.RowCount, range.ColumnCount, true, target, targetRange.Row, targetRange.Column, targetRange.RowCount, targetRange.ColumnCount);
        }

        /// <summary>
        /// Shared driver for all edits. For each sheet whose providers might be affected, and each
        /// provider on that sheet, it collects the per-sheet selection changes and groups them by
        /// sheet. It returns null instead of an empty dictionary when no provider is found or none
        /// changes, so callers only need a null check.
        /// </summary>
        IDictionary<IWorksheet3, IList<Selection2>> GetUpdates(
            CellEditOperation operation, Worksheet4 source, int row, int column, int rowCount, int columnCount, bool horizontal = true,
            Worksheet4 target = null, int targetRow = 0, int targetColumn = 0, int targetRowCount = -1, int targetColumnCount = -1)
        {
            // target is passed on as given, possibly null; CollectSources turns a null target into
            // the source sheet itself.
            var sources = CollectSources(source, target);
            if (sources == null || sources.Count == 0)
                return null;

            // Edits other than cut and copy stay on one sheet. Treating the target as the source
            // lets the later code compare sheets by reference without null checks.
            if (target == null)
                target = source;

            // From here on the IWorksheet3 views of the sheets are used. Reference equality
            // between these views decides whether the Update methods take their same-sheet or
            // cross-sheet path.
            var sourceSheet = source.CellData as IWorksheet3;
            var targetSheet = target.CellData as IWorksheet3;

            var updates = new Dictionary<IWorksheet3, IList<Selection2>>();

            foreach (var pair in sources)
            {
                // calcSheet is the sheet that owns the provider's formulas; it can be the source,
                // the target, or another sheet that references them.
                var calcSheet = pair.Key.CellData as IWorksheet3;
                foreach (var provider in pair.Value)
                {
                    foreach (var update in GetSelectionUpdates(operation, sourceSheet, targetSheet, calcSheet, provider,
                                 row, column, rowCount, columnCount, horizontal, targetRow, targetColumn, targetRowCount, targetColumnCount))
                    {
                        // A provider can yield updates for several sheets, and several providers
                        // can yield updates for the same sheet. Each sheet key therefore collects
                        // a list holding one selection for each provider that changed there.
                        if (!updates.TryGetValue(update.Key, out var selections))
                        {
                            selections = new List<Selection2>();
                            updates.Add(update.Key, selections);
                        }

                        selections.Add(update.Value);
                    }
                }
            }

            if (updates.Count > 0)
                return updates;
            return null;
        }

        /// <summary>
        /// Rewrites every formula of one provider for the edit. It returns, per sheet, a Selection2
        /// anchored on the provider, whose ranges replace the provider's old range on that sheet.
        /// An empty dictionary means nothing changed, which is also the result when the provider
        /// has no formulas.
        /// </summary>
        Dictionary<IWorksheet3, Selection2> GetSelectionUpdates(
            CellEditOperation operation, IWorksheet3 sourceSheet, IWorksheet3 targetSheet, IWorksheet3 calcSheet, IRangeValueProvider provider,
            int row, int column, int rowCount, int columnCount, bool horizontal, int targetRow, int targetColumn,
            int targetRowCount = -1, int targetColumnCount = -1)
        {
            var updates = new Dictionary<IWorksheet3, Selection2>();
            var formulas = provider.GetFormulas(calcSheet);
            if (formulas == null || !formulas.Any())
                return updates;

            var changed = false;
            var entriesBySheet = new Dictionary<IWorksheet3, List<List<FormulaEntry>>>();
            foreach (var formula in formulas)
            {
                FormulaEntry entry = null;
                // A formula already held as a FormulaBody is reused as it is. Anything else is
                // parsed again from its text as a dynamic-array formula with an empty binding
                // list, so every later step can rely on a FormulaEntry that has a body.
                if (formula is FormulaBody)
                {
                    entry = new FormulaEntry(0, formula as FormulaBody);
                }
                else
                {
                    var body = new FormulaBody(calcSheet.Workbook.CalcEngine as FormulaEngine, formula.ToString(), FormulaContext3.DynamicArray, false);
                    entry = new FormulaEntry(0, body);
                    entry.SetBindings(new List<ReferenceBinding>());
                }

                // Each formula gets its own clone of the provider range, because the Update
                // methods replace or trim entry.Cells in place; one shared list would let the
                // first formula's edit leak into the next.
                entry.Cells = provider.Range.Clone();

                var sheetEntries = new Dictionary<IWorksheet3, List<FormulaEntry>>();
                // Each case returns a map from sheet to the entries that should cover cells there.
                // A null or empty list for a sheet means the formula covers no cells on that sheet
                // any more, and an empty map means the formula is untouched.
                switch (operation)
                {
                    case CellEditOperation.InsertColumn:
                    case CellEditOperation.DeleteColumn:
                        sheetEntries = UpdateColumns(operation, sourceSheet, calcSheet, column, columnCount, entry);
                        break;
                    case CellEditOperation.InsertRow:
                    case CellEditOperation.DeleteRow:
                        sheetEntries = UpdateRows(operation, sourceSheet, calcSheet, row, rowCount, entry);
                        break;
                    case CellEditOperation.InsertCells:
                    case CellEditOperation.DeleteCells:
                        sheetEntries = UpdateCells(operation, sourceSheet, calcSheet, row, column, rowCount, columnCount, horizontal, entry);
                        break;
                    case CellEditOperation.Copy:
                    {
                        // A negative target count means "same size as the source". For example, a
                        // 3-row by 2-column copy pasted with both target counts at -1 gives a 3 by
                        // 2 target block at targetRow, targetColumn.
                        var copySource = new CellRange4 { Row = row, Column = column, RowCount = rowCount, ColumnCount = columnCount };
                        if (targetRowCount < 0)
                            targetRowCount = rowCount;
                        if (targetColumnCount < 0)
                            targetColumnCount = columnCount;
                        var copyTarget = new CellRange4 { Row = targetRow, Column = targetColumn, RowCount = targetRowCount, ColumnCount = targetColumnCount };
                        sheetEntries = UpdateCopy(sourceSheet, targetSheet, calcSheet, copySource, copyTarget, entry);
                        break;
                    }
                    case CellEditOperation.Cut:
                    {
                        // A cut never resizes, so the paste block is the cut block moved to
                        // targetRow and targetColumn.
                        var cutSource = new CellRange4 { Row = row, Column = column, RowCount = rowCount, ColumnCount = columnCount };
                        var cutTarget = new CellRange4 { Row = targetRow, Column = targetColumn, RowCount = rowCount, ColumnCount = columnCount };
                        sheetEntries = UpdateCut(sourceSheet, targetSheet, calcSheet, cutSource, cutTarget, entry);
                        break;
                    }
                }

                if (sheetEntries.Count > 0)
                {
                    foreach (var pair in sheetEntries)
                    {
                        // entriesBySheet keeps one list per changed formula for each sheet.
                        // CombineSelections later intersects these lists, so the order of the
                        // formulas decides only the order of the bodies inside each resulting
                        // FormulaPath.
                        if (entriesBySheet.TryGetValue(pair.Key, out var lists))
                        {
                            if (pair.Value != null && pair.Value.Count > 0)
                                lists.Add(pair.Value);
                        }
                        else
                        {
                            // A sheet that first appears with no entries is still registered, with
                            // no lists. If no later formula adds a list for it, it yields a
                            // Selection2 with no ranges, which drops the provider from that sheet.
                            if (pair.Value == null || pair.Value.Count == 0)
                                entriesBySheet.Add(pair.Key, new List<List<FormulaEntry>>());
                            else
                                entriesBySheet.Add(pair.Key, new List<List<FormulaEntry>> { pair.Value });
                        }
                    }

                    // One changed formula is enough: every sheet collected, for changed and
                    // unchanged formulas alike, then gets a Selection2.
                    changed = true;
                }
                else
                {
                    // An untouched formula still contributes its whole original range on
                    // calcSheet, so the intersection in CombineSelections keeps the cells it
                    // covers next to the rewritten formulas.
                    if (entriesBySheet.TryGetValue(calcSheet, out var calcLists))
                        calcLists.Add(new List<FormulaEntry> { entry });
                    else
                        entriesBySheet.Add(calcSheet, new List<List<FormulaEntry>> { new List<FormulaEntry> { entry } });
                }
            }

            // When no formula changed, the provider yields nothing, and GetUpdates leaves it out
            // of the result.
            if (changed)
            {
                foreach (var pair in entriesBySheet)
                {
                    // Intersects the per-formula lists for this sheet into ranges that each carry
                    // one body per formula; see CombineSelections.
                    var ranges = CombineSelections(pair.Value, pair.Key);
                    updates.Add(pair.Key, new Selection2 { Anchor = provider, Ranges = ranges });
                }
            }

            return updates;
        }

        /// <summary>
        /// Brings a shifted band map back inside the grid. It works on column runs and, inside each
        /// run, on the row segments in Values. Negative starts become 0, negative ends become
        /// int.MaxValue, bands that start at or past the limit are removed, finite ends past the
        /// limit are cut to it, and a band running from 0 to the limit becomes open-ended. For
        /// example, a column run from 16000 to 17000 ends at 16384, and a row segment from 0 to
        /// 1048576 becomes 0 to int.MaxValue.
        /// </summary>
        void ClampToSheet(RunList<int> runs)
        {
            // Walks backwards so that RemoveRuns does not shift the runs still to be visited; the
            // inner loop does the same for RemoveSlots.
            for (var i = runs.Count - 1; i >= 0; i--)
            {
                var run = runs[i];
                if (run.Start < 0)
                    run.Start = 0;
                if (run.End < 0)
                    run.End = int.MaxValue;

                if (run.Start >= MaxColumns)
                {
                    runs.RemoveRuns(i, 1);
                    continue;
                }

                if (run.End < int.MaxValue && run.End > MaxColumns)
                {
                    run.End = MaxColumns;
                }

                // A column run that now spans the whole width is stored as open-ended, the same
                // form the band builders use, so it groups with other open runs.
                if (run.Start == 0 && run.End >= MaxColumns)
                    run.End = int.MaxValue;

                for (var j = run.Values.Count - 1; j >= 0; j--)
                {
                    var segment = run.Values[j];
                    if (segment.Start < 0)
                        segment.Start = 0;
                    if (segment.End < 0)
                        segment.End = int.MaxValue;

                    if (segment.Start >= MaxRows)
                    {
                        run.Values.RemoveSlots(j, 1);
                        continue;
                    }

                    if (segment.End < int.MaxValue && segment.End > MaxRows)
                    {
                        segment.End = MaxRows;
                    }

                    // A row segment that now spans the whole height gets int.MaxValue as its end,
                    // matching the open-ended form used elsewhere.
                    if (segment.Start == 0 && segment.End >= MaxRows)
                        segment.End = int.MaxValue;

                    // Writes the adjusted segment back into its slot so the clamped values are
                    // kept in the run.
                    run.Values[j] = segment;
                }
            }
        }

        /// <summary>
        /// Handles a column insert or delete for one formula. On the edited sheet the formula's own
        /// cells may move and be split into bands; on any other sheet only its references into the
        /// edited sheet matter. It returns an empty map when the edit lies past everything the
        /// formula covers or references, a null list when all its cells were deleted, and otherwise
        /// one entry per distinct rewritten formula.
        /// </summary>
        Dictionary<IWorksheet3, List<FormulaEntry>> UpdateColumns(CellEditOperation operation, IWorksheet3 sourceSheet, IWorksheet3 calcSheet, int start, int count, FormulaEntry localFormula)
        {
            var result = new Dictionary<IWorksheet3, List<FormulaEntry>>();
            List<FormulaEntry> entries = null;
            List<IntervalList> groups;

            var noScope = false;
            if (sourceSheet == calcSheet)
            {
                // On the edited sheet the cutoff is the further of two columns: the formula's last
                // cell and, when it has a scope, the last column it references. So an edit at
                // column 20 leaves alone a formula in columns 0 to 9 whose references reach column
                // 15.
                var lastColumn = localFormula.Cells.Bounds.EndColumn;
                var scope = localFormula.GetScope(calcSheet, sourceSheet);
                noScope = scope == null;
                if (!noScope)
                    lastColumn = Math.Max(lastColumn, scope.Bounds.EndColumn);
                if (start > lastColumn)
                    return result;

                // The deleting flag changes the band boundaries SplitColumnRanges builds. The
                // groups it returns hold the formula's cells after that method has applied the
                // column change on this sheet.
                groups = SplitColumnRanges(localFormula, start, count, calcSheet, sourceSheet, operation == CellEditOperation.DeleteColumn);

                // The union of all groups is the formula's new cell set. Checking it before the
                // per-band rewrite lets a fully deleted formula be reported without calling the
                // calc engine.
                var merged = new IntervalList();
                foreach (var group in groups)
                    merged.UnionWith(group);

                localFormula.Cells = merged;
                if (localFormula.Cells.IsEmpty) //update this local formula's target range, if it's empty, the local formula will depose
                {
                    entries = null;
                    result.Add(calcSheet, entries);
                    return result;
                }
                else if (noScope)
                {
                    entries = new List<FormulaEntry> { localFormula };
                    result.Add(calcSheet, entries);
                    return result;
                }
            }
            else
            {
                // On another sheet the formula's cells never move, so a formula with no reference
                // into the edited sheet needs no change.
                var scope = localFormula.GetScope(calcSheet, sourceSheet);
                if (scope == null)
                    return result;

                var lastColumn = scope.Bounds.EndColumn;
                // An edit starting at or past the end of the referenced columns cannot change any
                // reference, so the formula is left as it is.
                if (start >= lastColumn)
                    return result;

                groups = SplitColumnRanges(localFormula, start, count, calcSheet, sourceSheet, operation == CellEditOperation.DeleteColumn);
            }

            // Each band is rewritten on its own by CreateShiftedEntries, which merges bands that
            // end up with the same body.
            entries = CreateShiftedEntries(operation, sourceSheet, calcSheet, start, count, localFormula, groups);
            result.Add(calcSheet, entries);

            return result;
        }

        /// <summary>
        /// Row counterpart of UpdateColumns, with the same results: an empty map when the formula
        /// is unaffected, a null list when all its cells are deleted, otherwise one entry per
        /// distinct rewritten formula.
        /// </summary>
        Dictionary<IWorksheet3, List<FormulaEntry>> UpdateRows(CellEditOperation operation, IWorksheet3 sourceSheet, IWorksheet3 calcSheet, int start, int count, FormulaEntry localFormula)
        {
            var result = new Dictionary<IWorksheet3, List<FormulaEntry>>();
            List<FormulaEntry> entries = null;
            List<IntervalList> groups;

            var noScope = false;

            if (sourceSheet == calcSheet)
            {
                // The cutoff is the formula's last row, pushed further down by its scope when it
                // has one; an edit below both cannot touch it.
                var lastRow = localFormula.Cells.Bounds.EndRow;
                var scope = localFormula.GetScope(calcSheet, sourceSheet);
                noScope = scope == null;
                if (!noScope)
                    lastRow = Math.Max(lastRow, scope.Bounds.EndRow);

                if (start > lastRow)
                    return result;

                // SplitRowRanges both bands the cells by how their references meet the edited rows
                // and, on this sheet, applies the row change to them.
                groups = SplitRowRanges(localFormula, start, count, calcSheet, sourceSheet, operation == CellEditOperation.DeleteRow);

                var merged = new IntervalList();
                foreach (var group in groups)
                    merged.UnionWith(group);

                localFormula.Cells = merged;
                if (localFormula.Cells.IsEmpty) //update this local formula's target range, if it's empty, the local formula will depose
                {
                    entries = null;
                    result.Add(calcSheet, entries);
                    return result;
                }
                else if (noScope)
                {
                    entries = new List<FormulaEntry> { localFormula };
                    result.Add(calcSheet, entries);
                    return result;
                }
            }
            else
            {
                // Off the edited sheet, a formula with no reference into that sheet needs no
                // change.
                var scope = localFormula.GetScope(calcSheet, sourceSheet);
                if (scope == null)
                    return result;

                var lastRow = scope.Bounds.EndRow;
                if (start >= lastRow)
                    return result;

                // Only the references shift here. SplitRowRanges leaves the cells in place when
                // calcSheet differs from the edited sheet, but still bands them by reference
                // position.
                groups = SplitRowRanges(localFormula, start, count, calcSheet, sourceSheet, operation == CellEditOperation.DeleteRow);
            }

            // The operation value tells CreateShiftedEntries whether to call the insert or delete
            // row shifter.
            entries = CreateShiftedEntries(operation, sourceSheet, calcSheet, start, count, localFormula, groups);
            result.Add(calcSheet, entries);

            return result;
        }

        /// <summary>
        /// Handles inserting or deleting a block of cells whose neighbours shift along the rows
        /// (horizontal) or along the columns. It follows the same pattern and return rules as
        /// UpdateColumns, but the affected region is a strip from the block to the sheet edge, not
        /// whole columns or rows.
        /// </summary>
        Dictionary<IWorksheet3, List<FormulaEntry>> UpdateCells(CellEditOperation operation, IWorksheet3 sourceSheet, IWorksheet3 calcSheet, int row, int column, int rowCount, int columnCount, bool horizontal, FormulaEntry localFormula)
        {
            var result = new Dictionary<IWorksheet3, List<FormulaEntry>>();
            List<FormulaEntry> entries = null;
            List<IntervalList> groups;
            var noScope = false;

            // area is the region whose cells can be pushed: the edited rows from the edit column
            // to the last column when horizontal, otherwise the edited columns from the edit row
            // to the last row. For example, inserting 2 by 3 cells at row 4, column 5 horizontally
            // gives rows 4 to 5 and columns 5 to 16383.
            var area = new CellRange4
            {
                Row = row,
                Column = column,
                RowCount = rowCount,
                ColumnCount = columnCount
            };

            if (horizontal)
                area.ColumnCount = MaxColumns - column;
            else
                area.RowCount = MaxRows - row;

            if (sourceSheet == calcSheet)
            {
                var calcRange = localFormula.Cells;

                var scope = localFormula.GetScope(calcSheet, sourceSheet);
                noScope = scope == null;

                // The formula can be skipped only when neither its cells nor its references touch
                // area; a formula whose cells lie outside area but whose references reach into it
                // still needs rewriting.
                if (!calcRange.Intersects(area))
                {
                    if (noScope)
                        return result;
                    if (!scope.Intersects(area))
                        return result;
                }

                // The split needs both the full strip (area) and the edited block itself (row,
                // column and the counts), because cells inside the block are removed on delete,
                // while cells beyond it in the strip move.
                groups = SplitCellRanges(operation == CellEditOperation.DeleteCells, area, row, column, rowCount, columnCount, horizontal, sourceSheet, calcSheet, localFormula);

                var merged = new IntervalList();
                foreach (var group in groups)
                    merged.UnionWith(group);

                localFormula.Cells = merged;

                if (localFormula.Cells.IsEmpty) //update this local formula's target range, if it's empty, the local formula will depose
                {
                    entries = null;
                    result.Add(calcSheet, entries);
                    return result;
                }
                else if (noScope)
                {
                    entries = new List<FormulaEntry> { localFormula };
                    result.Add(calcSheet, entries);
                    return result;
                }
            }
            else
            {
                // Off the edited sheet only references matter, so the scope must reach into the
                // pushed strip for anything to change.
                var scope = localFormula.GetScope(calcSheet, sourceSheet);
                if (scope == null)
                    return result;

                if (!scope.Intersects(area))
                    return result;

                groups = SplitCellRanges(operation == CellEditOperation.DeleteCells, area, row, column, rowCount, columnCount, horizontal, sourceSheet, calcSheet, localFormula);
            }

            // CreateCellShiftedEntries rewrites each band and merges bands whose new body is the
            // same object.
            entries = CreateCellShiftedEntries(operation == CellEditOperation.DeleteCells, area, row, column, rowCount, columnCount, horizontal, sourceSheet, calcSheet, localFormula, groups);

            result.Add(calcSheet, entries);

            return result;
        }

        /// <summary>
        /// Handles moving a block of cells, possibly to another sheet. The formula's cells inside
        /// the cut range move by the row and column offsets, and its cells overwritten by the paste
        /// are dropped. References into the source or paste block are rewritten according to how
        /// each referenced block sits against both. Cells whose references fall into different
        /// cases are split into separate entries, and entries for moved cells are filed under the
        /// target sheet.
        /// </summary>
        Dictionary<IWorksheet3, List<FormulaEntry>> UpdateCut(IWorksheet3 sourceSheet, IWorksheet3 targetSheet, IWorksheet3 calcSheet, CellRange4 sourceRange, CellRange4 targetRange, FormulaEntry localFormula)
        {
            var result = new Dictionary<IWorksheet3, List<FormulaEntry>>();

            // Offsets from the cut range to the paste position. Cutting rows 2 to 4 to row 10
            // gives a rowOffset of 8; moved cells and their first-cell positions are translated by
            // these values.
            int rowOffset = targetRange.Row - sourceRange.Row;
            int columnOffset = targetRange.Column - sourceRange.Column;

            var calcRange = localFormula.Cells;
            // The scopes are the parts of the formula's references that land on the source sheet
            // and on the target sheet. The covered flags tell whether any reference touches the
            // cut block or the paste block.
            var sourceScope = localFormula.GetScope(calcSheet, sourceSheet);
            var targetScope = localFormula.GetScope(calcSheet, targetSheet);
            var sourceCovered = sourceScope != null && sourceScope.Intersects(sourceRange);
            var targetCovered = targetScope != null && targetScope.Intersects(targetRange);

            if (sourceSheet == calcSheet)
            {
                // hasTarget can only be true when the paste stays on the formula's own sheet.
                var hasSource = calcRange.Intersects(sourceRange);
                var hasTarget = sourceSheet == targetSheet && calcRange.Intersects(targetRange);

                // When a reference touches either block, every cell must be classified by where
                // its referenced block lies; otherwise only the cells themselves move.
                if (sourceCovered | targetCovered)
                {
                    // Pasting overwrites the target block, so the formula's cells there are
                    // dropped. The exception is where the target overlaps the source, because
                    // those cells are the ones being moved. For example, cutting columns 0 to 3
                    // and pasting at column 2 drops only the formula's cells in columns 4 to 5.
                    if (hasTarget)
                    {
                        if (hasSource && targetRange.Intersects(sourceRange))
                        {
                            var overlap = new IntervalList();
                            overlap.AddRegion(targetRange);
                            overlap.TryClearRegion(sourceRange);
                            calcRange.ExceptWith(overlap);
                        }
                        else
                            calcRange.TryClearRegion(targetRange);
                    }

                    // An empty list for calcSheet tells GetSelectionUpdates that the formula no
                    // longer covers any cells on this sheet.
                    if (calcRange.IsEmpty) //update this local formula's target range, if it's empty, the local formula will depose
                    {
                        result.Add(calcSheet, new List<FormulaEntry>());
                        return result;
                    }

                    // Snapshot taken before the moved cells are removed, because the corner maps
                    // below classify every cell the formula covered, moved or not.
                    var originalRange = calcRange.Clone();

                    // movedRange holds the formula's cells that travel with the cut. They stay in
                    // source coordinates here and are translated by the offsets only when they are
                    // emitted.
                    var movedRange = new IntervalList();
                    if (hasSource)
                    {
                        movedRange = calcRange.Clone();
                        movedRange.KeepOnly(sourceRange);
                        calcRange.TryClearRegion(sourceRange);
                    }

                    // When the paste goes to another sheet and nothing stays behind, an empty list
                    // marks this sheet as left bare; the moved cells are added later under the
                    // target sheet.
                    if (sourceSheet != targetSheet && calcRange.IsEmpty)
                    {
                        result.Add(calcSheet, new List<FormulaEntry>());
                    }

                    // Each primary range is a block referenced relative to the formula cell. For
                    // each such block the formula's cells are classified by how the block meets
                    // the source and paste blocks.
                    var anchors = localFormula.Body.GetPrimaryRanges(calcSheet, sourceSheet);
                    if (anchors.Any())
                    {
                        // index hands out unique tags. Each SetFromRanges call and each overlap in
                        // a merge takes a fresh value, so two cells end up with the same tag only
                        // if they fell into the same category for every anchor.
                        var index = 1;
                        var stayRuns = new RunList<int>();
                        var sourceCornerRuns = new RunList<int>();
                        var targetCornerRuns = new RunList<int>();
                        var candidateGroups = new List<List<IntervalList>>();

                        foreach (CellRange4 anchor in anchors)
                        {
                            // Translating the formula's cells by the anchor offset puts each cell
                            // at the top-left of the block it references, which is the coordinate
                            // space BuildCornerMap works in.
                            var shiftedRange = originalRange.Clone();
                            shiftedRange.Translate(anchor.Row, anchor.Column, 0, 0);

                            // In each KeyPair, First records which corners of the referenced block
                            // lie inside the cut block. The target map fills Second the same way,
                            // and gets an empty range when the paste is on another sheet.
                            var corners = BuildCornerMap(anchor, sourceRange, false);
                            corners.IntersectWithRanges(shiftedRange);

                            var targetCorners = BuildCornerMap(anchor, sourceSheet == targetSheet ? targetRange : CellRange4.Empty, true);
                            targetCorners.IntersectWithRanges(shiftedRange);
                            // ExcludeSourceEdges removes from the target flags any corner already
                            // counted for the source, so a corner inside both overlapping blocks
                            // is counted once.
                            corners.MergeWith(targetCorners, ExcludeSourceEdges);

                            var stay = new IntervalList();
                            var sourceCorner = new IntervalList();
                            var targetCorner = new IntervalList();

                            var groups = new List<IntervalList>();
                            candidateGroups.Add(groups);

                            var topEdges = new List<CellRange4>();
                            var bottomEdges = new List<CellRange4>();
                            var leftEdges = new List<CellRange4>();
                            var rightEdges = new List<CellRange4>();

                            // split records that a right or bottom edge region was cut in two at
                            // the paste edge. The one-axis grouping below then leaves those
                            // regions as separate groups instead of sorting them.
                            var split = false;
                            foreach (TypedTextSpan<KeyPair> run in corners)
                            {
                                foreach (TaggedSpan<KeyPair> segment in run.Values)
                                {
                                    // region is the block of cells, in block coordinates, that
                                    // share one tag. frame is the referenced block of region's
                                    // first cell, whose edges are compared with the paste block.
                                    var region = new CellRange4 { Row = segment.Start, Column = run.Start, RowCount = segment.Length, ColumnCount = run.Length };
                                    var frame = new CellRange4 { Row = segment.Start, Column = run.Start, RowCount = anchor.RowCount, ColumnCount = anchor.ColumnCount };

                                    var sourceEdges = segment.Tag.First;
                                    var targetEdges = segment.Tag.Second;

                                    // The corner counts decide the case. 4 means the whole
                                    // referenced block lies inside that block, 0 means none of its
                                    // corners do, and 1 to 3 mean it crosses the block's edge.
                                    var sourceCount = CountEdges(sourceEdges);
                                    var targetCount = CountEdges(targetEdges);

                                    //先处理4个顶点的情况
                                    if (sourceCount == 4)
                                    {
                                        sourceCorner.AddRegion(region);
                                    }
                                    else if (targetCount == 4)
                                    {
                                        targetCorner.AddRegion(region);
                                    }
                                    else if (sourceCount + targetCount <= 1)
                                    {
                                        stay.AddRegion(region);
                                    }
                                    else if (targetCount == 1)
                                    {
                                        stay.AddRegion(region);
                                    }
                                    else if (rowOffset != 0 && columnOffset != 0)
                                    {
                                        if (sourceCount == 2 && targetCount == 0)
                                        {
                                            // Two corners in the source only: on a cross-sheet
                                            // paste the region is filed by the side it crosses,
                                            // while on the same sheet it goes to stay.
                                            if (sourceSheet != targetSheet)
                                            {
                                                if (sourceEdges == BorderEdges2.TopEdge)
                                                    topEdges.Add(region);
                                                else if (sourceEdges == BorderEdges2.RightEdge)
                                                    rightEdges.Add(region);
                                                else if (sourceEdges == BorderEdges2.BottomEdge)
                                                    bottomEdges.Add(region);
                                                else
                                                    leftEdges.Add(region);
                                            }
                                            else
                                                stay.AddRegion(region);
                                        }
                                        else if (sourceCount == 0)
                                        {
                                            // Only paste corners. When the referenced block's
                                            // matching edge already lines up with the paste
                                            // block's edge, the region goes to stay; otherwise it
                                            // is filed under that edge.
                                            if (targetEdges == BorderEdges2.TopEdge)
                                            {
                                                if (targetRange.FirstRow == frame.FirstRow)
                                                    stay.AddRegion(region);
                                                else
                                                    topEdges.Add(region);
                                            }
                                            else if (targetEdges == BorderEdges2.RightEdge)
                                            {
                                                if (targetRange.EndColumn == frame.EndColumn)
                                                    stay.AddRegion(region);
                                                else
                                                    rightEdges.Add(region);
                                            }
                                            else if (targetEdges == BorderEdges2.BottomEdge)
                                            {
                                                if (targetRange.EndRow == frame.EndRow)
                                                    stay.AddRegion(region);
                                                else
                                                    bottomEdges.Add(region);
                                            }
                                            else if (targetRange.FirstColumn == frame.FirstColumn)
                                                stay.AddRegion(region);
                                            else
                                                leftEdges.Add(region);
                                        }
                                        else if (sourceCount == 1)
                                        {
                                            // One corner inside the source block. The source
                                            // corner and the paste edge together pick the list;
                                            // for instance LeftTop goes to the right edges when
                                            // paired with a RightEdge target, and to the bottom
                                            // edges otherwise.
                                            if (sourceEdges == BorderEdges2.LeftTop)
                                            {
                                                if (targetEdges == BorderEdges2.RightEdge)
                                                    rightEdges.Add(region);
                                                else
                                                    bottomEdges.Add(region);
                                            }
                                            else if (sourceEdges == BorderEdges2.RightTop)
                                            {
                                                if (targetEdges == BorderEdges2.LeftEdge)
                                                    leftEdges.Add(region);
                                                else
                                                    bottomEdges.Add(region);
                                            }
                                            else if (sourceEdges == BorderEdges2.RightBottom)
                                            {
                                                if (targetEdges == BorderEdges2.LeftEdge)
                                                    leftEdges.Add(region);
                                                else
                                                    topEdges.Add(region);
                                            }
                                            else if (targetEdges == BorderEdges2.RightEdge)
                                                rightEdges.Add(region);
                                            else
                                                topEdges.Add(region);
                                        }
                                        else if (sourceEdges == BorderEdges2.TopEdge)
                                            topEdges.Add(region);
                                        else if (sourceEdges == BorderEdges2.RightEdge)
                                            rightEdges.Add(region);
                                        else if (sourceEdges == BorderEdges2.BottomEdge)
                                            bottomEdges.Add(region);
                                        else
                                            leftEdges.Add(region);
                                    }
                                    else if (sourceCount == 1 && targetCount == 2)
                                    {
                                        stay.AddRegion(region);
                                    }
                                    else if (sourceCount == 0)
                                    {
                                        if (targetEdges == BorderEdges2.TopEdge)
                                        {
                                            if (targetRange.FirstRow == frame.FirstRow)
                                                stay.AddRegion(region);
                                            else
                                                topEdges.Add(region);
                                        }
                                        else if (targetEdges == BorderEdges2.RightEdge)
                                        {
                                            if (targetRange.EndColumn == frame.EndColumn)
                                                stay.AddRegion(region);
                                            else
                                                rightEdges.Add(region);
                                        }
                                        else if (targetEdges == BorderEdges2.BottomEdge)
                                        {
                                            if (targetRange.EndRow == frame.EndRow)
                                                stay.AddRegion(region);
                                            else
                                                bottomEdges.Add(region);
                                        }
                                        else if (targetRange.FirstColumn == frame.FirstColumn)
                                            stay.AddRegion(region);
                                        else
                                            leftEdges.Add(region);
                                    }
                                    else if (targetCount == 0)
                                    {
                                        // Only source corners on a cross-sheet paste: the region
                                        // is filed by the side it crosses.
                                        if (sourceSheet != targetSheet)
                                        {
                                            if (sourceEdges == BorderEdges2.TopEdge)
                                                topEdges.Add(region);
                                            else if (sourceEdges == BorderEdges2.RightEdge)
                                                rightEdges.Add(region);
                                            else if (sourceEdges == BorderEdges2.BottomEdge)
                                                bottomEdges.Add(region);
                                            else
                                                leftEdges.Add(region);
                                        }
                                        else if (sourceEdges == BorderEdges2.TopEdge)
                                        {
                                            if (rowOffset != 0)
                                            {
                                                if (targetRange.FirstRow >= frame.EndRow)
                                                    stay.AddRegion(region);
                                                else
                                                    topEdges.Add(region);
                                            }
                                        }
                                        else if (sourceEdges == BorderEdges2.RightEdge)
                                        {
                                            if (columnOffset != 0)
                                            {
                                                if (targetRange.EndColumn <= frame.FirstColumn)
                                                    stay.AddRegion(region);
                                                else
                                                    rightEdges.Add(region);
                                            }
                                        }
                                        else if (sourceEdges == BorderEdges2.BottomEdge)
                                        {
                                            if (rowOffset != 0)
                                            {
                                                if (targetRange.EndRow <= frame.FirstRow)
                                                    stay.AddRegion(region);
                                                else
                                                    bottomEdges.Add(region);
                                            }
                                        }
                                        else if (columnOffset != 0)
                                        {
                                            if (targetRange.FirstColumn >= frame.EndColumn)
                                                stay.AddRegion(region);
                                            else
                                                leftEdges.Add(region);
                                        }
                                    }
                                    else if (sourceEdges == BorderEdges2.TopEdge)
                                    {
                                        if (frame.FirstRow + rowOffset < sourceRange.EndRow && region.FirstRow < targetRange.Row && region.EndRow > targetRange.Row)
                                        {
                                            var tail = region;
                                            tail.Row = targetRange.Row;
                                            tail.RowCount = region.EndRow - targetRange.Row;
                                            topEdges.Add(tail);

                                            region.RowCount = targetRange.Row - region.FirstRow;
                                        }

                                        topEdges.Add(region);
                                    }
                                    else if (sourceEdges == BorderEdges2.RightEdge)
                                    {
                                        // Right-edge counterpart of the split above, measured from
                                        // the paste block's last column and frame's width; when it
                                        // splits, split is set so the right edges are not grouped
                                        // by column later.
                                        if (frame.EndColumn + columnOffset <= sourceRange.FirstColumn && region.EndColumn - 1 + frame.ColumnCount > targetRange.EndColumn &&
                                            region.FirstColumn + frame.ColumnCount <= targetRange.EndColumn)
                                        {
                                            var tail = region;
                                            tail.Column = targetRange.EndColumn - frame.ColumnCount + 1;
                                            tail.ColumnCount = region.EndColumn - 1 + frame.ColumnCount - targetRange.EndColumn;
                                            rightEdges.Add(tail);

                                            region.ColumnCount = targetRange.EndColumn - (region.FirstColumn + frame.ColumnCount) + 1;
                                            split = true;
                                        }

                                        rightEdges.Add(region);
                                    }
                                    else if (sourceEdges == BorderEdges2.BottomEdge)
                                    {
                                        // Bottom-edge counterpart: the region is cut where frame's
                                        // bottom reaches the paste block's last row, and split is
                                        // set.
                                        if (frame.EndRow + rowOffset <= sourceRange.FirstRow && region.EndRow - 1 + frame.RowCount > targetRange.EndRow &&
                                            region.FirstRow + frame.RowCount <= targetRange.EndRow)
                                        {
                                            var tail = region;
                                            tail.Row = targetRange.EndRow - frame.RowCount + 1;
                                            tail.RowCount = region.EndRow - 1 + frame.RowCount - targetRange.EndRow;
                                            bottomEdges.Add(tail);

                                            region.RowCount = targetRange.EndRow - (region.FirstRow + frame.RowCount) + 1;
                                            split = true;
                                        }

                                        bottomEdges.Add(region);
                                    }
                                    else
                                    {
                                        // Left-edge counterpart of the top-edge split, cut at the
                                        // paste column.
                                        if (frame.FirstColumn + columnOffset < sourceRange.EndColumn && region.FirstColumn < targetRange.Column && region.EndColumn > targetRange.Column)
                                        {
                                            var tail = region;
                                            tail.Column = targetRange.Column;
                                            tail.ColumnCount = region.EndColumn - targetRange.Column;
                                            leftEdges.Add(tail);

                                            region.ColumnCount = targetRange.Column - region.FirstColumn;
                                        }

                                        leftEdges.Add(region);
                                    }
                                }
                            }

                            // The classified stay and corner regions go back from block
                            // coordinates to formula-cell coordinates. The edge lists are
                            // translated later, once they are in groups.
                            stay.Translate(-anchor.Row, -anchor.Column, 0, 0);
                            sourceCorner.Translate(-anchor.Row, -anchor.Column, 0, 0);
                            targetCorner.Translate(-anchor.Row, -anchor.Column, 0, 0);

                            // Each region left in pending becomes a group of its own, with its own
                            // rewritten formula.
                            var pending = new List<CellRange4>();

                            // On a purely vertical move, the edge regions facing the move are
                            // grouped by whether they start before, at, or after the paste row, so
                            // they need one formula per group instead of one per region. These
                            // comparisons are made in block coordinates, before the translation
                            // back.
                            if (columnOffset == 0)
                            {
                                var before = new IntervalList();
                                var at = new IntervalList();
                                var after = new IntervalList();

                                // A move down or in place groups the top edges; the other three
                                // lists stay separate.
                                if (rowOffset >= 0)
                                {
                                    foreach (var edge in topEdges)
                                    {
                                        if (edge.Row < targetRange.Row)
                                            before.AddRegion(edge);
                                        else if (edge.Row == targetRange.Row)
                                            at.AddRegion(edge);
                                        else
                                            after.AddRegion(edge);
                                    }

                                    if (!before.IsEmpty)
                                        groups.Add(before);

                                    if (!at.IsEmpty)
                                        groups.Add(at);

                                    if (!after.IsEmpty)
                                        groups.Add(after);

                                    pending.AddRange(bottomEdges);
                                    pending.AddRange(rightEdges);
                                    pending.AddRange(leftEdges);
                                }
                                else
                                {
                                    // A move up groups the bottom edges by paste row, unless a
                                    // bottom edge was split, in which case they stay separate.
                                    if (!split)
                                    {
                                        foreach (var edge in bottomEdges)
                                        {
                                            if (edge.Row <= targetRange.Row)
                                                before.AddRegion(edge);
                                            else
                                                after.AddRegion(edge);
                                        }
                                    }

                                    if (!before.IsEmpty)
                                        groups.Add(before);

                                    if (!at.IsEmpty)
                                        groups.Add(at);

                                    if (!after.IsEmpty)
                                        groups.Add(after);

                                    pending.AddRange(topEdges);
                                    pending.AddRange(rightEdges);
                                    pending.AddRange(leftEdges);

                                    if (split)
                                        pending.AddRange(bottomEdges);
                                }
                            }
                            else if (rowOffset == 0)
                            {
                                var before = new IntervalList();
                                var at = new IntervalList();
                                var after = new IntervalList();

                                // Moving right: left edges are grouped only when the move is
                                // exactly one column.
                                if (columnOffset >= 0)
                                {
                                    if (columnOffset == 1)
                                    {
                                        foreach (var edge in leftEdges)
                                        {
                                            if (edge.Column < targetRange.Column)
                                                before.AddRegion(edge);
                                            else if (edge.Column == targetRange.Column)
                                                at.AddRegion(edge);
                                            else
                                                after.AddRegion(edge);
                                        }
                                    }

                                    if (!before.IsEmpty)
                                        groups.Add(before);

                                    if (!at.IsEmpty)
                                        groups.Add(at);

                                    if (!after.IsEmpty)
                                        groups.Add(after);

                                    // Top and bottom edge regions get their own groups only when
                                    // the move is at least the block's width. Otherwise they join
                                    // no group, so their cells stay in calcRange and are rewritten
                                    // with the remainder at the end.
                                    if (columnOffset >= sourceRange.ColumnCount)
                                    {
                                        pending.AddRange(topEdges);
                                        pending.AddRange(bottomEdges);
                                    }

                                    pending.AddRange(rightEdges);

                                    // A one-column move has already grouped the left edges; larger
                                    // moves keep each one separate.
                                    if (columnOffset > 1)
                                        pending.AddRange(leftEdges);
                                }
                                else
                                {
                                    // Moving left groups the right edges. A one-column move folds
                                    // the paste column into the before group; longer moves keep an
                                    // at group.
                                    if (!split)
                                    {
                                        foreach (var edge in rightEdges)
                                        {
                                            if (columnOffset == -1)
                                            {
                                                if (edge.Column <= targetRange.Column)
                                                    before.AddRegion(edge);
                                                else
                                                    after.AddRegion(edge);
                                            }
                                            else
                                            {
                                                if (edge.Column < targetRange.Column)
                                                    before.AddRegion(edge);
                                                else if (edge.Column == targetRange.Column)
                                                    at.AddRegion(edge);
                                                else
                                                    after.AddRegion(edge);
                                            }
                                        }
                                    }

                                    if (!before.IsEmpty)
                                        groups.Add(before);

                                    if (!at.IsEmpty)
                                        groups.Add(at);

                                    if (!after.IsEmpty)
                                        groups.Add(after);

                                    pending.AddRange(topEdges);
                                    pending.AddRange(bottomEdges);
                                    pending.AddRange(leftEdges);

                                    if (split)
                                        pending.AddRange(rightEdges);
                                }
                            }
                            else
                            {
                                pending.AddRange(topEdges);
                                pending.AddRange(bottomEdges);
                                pending.AddRange(rightEdges);
                                pending.AddRange(leftEdges);
                            }

                            foreach (var pendingRegion in pending)
                            {
                                var single = new IntervalList();
                                single.AddRegion(pendingRegion);
                                groups.Add(single);
                            }

                            // Groups are stored in formula-cell coordinates so they can be
                            // intersected across anchors and subtracted from calcRange.
                            foreach (var group in groups)
                            {
                                group.Translate(-anchor.Row, -anchor.Column, 0, 0);
                            }

                            // The first anchor seeds the tag map directly. Later anchors are
                            // merged in, and any cell that is already tagged gets a fresh tag, so
                            // cells whose classification differs between anchors are kept apart.
                            if (stayRuns.IsEmpty)
                                stayRuns.SetFromRanges(stay, index++);
                            else
                            {
                                var addedRuns = new RunList<int>();
                                addedRuns.SetFromRanges(stay, index++);

                                stayRuns.MergeWith(addedRuns, (existing, added) => index++);
                            }

                            if (sourceCornerRuns.IsEmpty)
                                sourceCornerRuns.SetFromRanges(sourceCorner, index++);
                            else
                            {
                                var addedRuns = new RunList<int>();
                                addedRuns.SetFromRanges(sourceCorner, index++);

                                sourceCornerRuns.MergeWith(addedRuns, (existing, added) => index++);
                            }

                            if (targetCornerRuns.IsEmpty)
                                targetCornerRuns.SetFromRanges(targetCorner, index++);
                            else
                            {
                                var addedRuns = new RunList<int>();
                                addedRuns.SetFromRanges(targetCorner, index++);

                                targetCornerRuns.MergeWith(addedRuns, (existing, added) => index++);
                            }
                        }

                        // Cells tagged stay or corner for any anchor leave calcRange; they are
                        // emitted per tag below.
                        var stayRanges = stayRuns.ToRanges();
                        var sourceCornerRanges = sourceCornerRuns.ToRanges();
                        var targetCornerRanges = targetCornerRuns.ToRanges();

                        calcRange.ExceptWith(stayRanges);
                        calcRange.ExceptWith(sourceCornerRanges);
                        calcRange.ExceptWith(targetCornerRanges);

                        //为了包含之前的计算包含之前被摧毁的计算范围
                        var combined = new List<IntervalList>();
                        // Groups from different anchors are intersected pairwise and the non-empty
                        // parts kept, so each resulting group shares one classification for every
                        // anchor. With groups {A, B} from one anchor and {C} from the next, the
                        // result is A∩C and B∩C.
                        if (candidateGroups.Any())
                            combined = candidateGroups.First();
                        for (var i = 1; i < candidateGroups.Count; i++)
                        {
                            var current = candidateGroups[i];
                            var next = new List<IntervalList>();
                            for (var j = 0; j < current.Count; j++)
                            {
                                for (var k = 0; k < combined.Count; k++)
                                {
                                    var part = current[j].Clone();
                                    part.IntersectWith(combined[k]);
                                    if (!part.IsEmpty)
                                        next.Add(part);
                                }
                            }

                            combined = next;
                        }

                        // Each combined group leaves calcRange. Its cells that also moved are
                        // split off, translated by the offsets and emitted apart, and the rest of
                        // the group is emitted where it is.
                        foreach (var group in combined)
                        {
                            calcRange.ExceptWith(group);
                            var moved = group.Clone();
                            moved.IntersectWith(movedRange);
                            if (!moved.IsEmpty)
                            {
                                movedRange.ExceptWith(moved);
                                group.ExceptWith(moved);

                                // Captured before Translate, because AddMovedEntry uses this
                                // pre-move position to pick the sheet and to adjust the
                                // references.
                                var startRow = moved[0].Formats[0].Start;
                                var startColumn = moved[0].Start;

                                moved.Translate(rowOffset, columnOffset, 0, 0);

                                AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, startRow, startColumn, moved, sourceRange, targetRange);
                            }

                            if (!group.IsEmpty)
                            {
                                AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, group[0].Formats[0].Start, group[0].Start, group, sourceRange, targetRange);
                            }
                        }

                        // Stay cells that also moved are emitted as one translated entry and
                        // removed from the tag map, so the loop below emits only the stay cells
                        // left behind.
                        stayRanges.IntersectWith(movedRange);
                        if (!stayRanges.IsEmpty)
                        {
                            movedRange.ExceptWith(stayRanges);
                            stayRuns.SubtractRanges(stayRanges);

                            var startRow = stayRanges[0].Formats[0].Start;
                            var startColumn = stayRanges[0].Start;

                            stayRanges.Translate(rowOffset, columnOffset, 0, 0);
                            AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, startRow, startColumn, stayRanges, sourceRange, targetRange);
                        }

                        // GroupByValue gathers cells that share a tag, giving one entry per
                        // combination of classifications.
                        foreach (var ranges in stayRuns.GroupByValue().Values)
                        {
                            AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, ranges[0].Formats[0].Start, ranges[0].Start, ranges, sourceRange, targetRange);
                        }

                        // The source-corner cells get the same treatment: their moved part is
                        // translated and emitted first, the rest per tag.
                        sourceCornerRanges.IntersectWith(movedRange);
                        if (!sourceCornerRanges.IsEmpty)
                        {
                            movedRange.ExceptWith(sourceCornerRanges);
                            sourceCornerRuns.SubtractRanges(sourceCornerRanges);

                            var startRow = sourceCornerRanges[0].Formats[0].Start;
                            var startColumn = sourceCornerRanges[0].Start;

                            sourceCornerRanges.Translate(rowOffset, columnOffset, 0, 0);
                            AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, startRow, startColumn, sourceCornerRanges, sourceRange, targetRange);
                        }

                        foreach (var ranges in sourceCornerRuns.GroupByValue().Values)
                        {
                            AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, ranges[0].Formats[0].Start, ranges[0].Start, ranges, sourceRange, targetRange);
                        }

                        // The paste-corner cells are handled last in the same way, before the
                        // leftovers.
                        targetCornerRanges.IntersectWith(movedRange);
                        if (!targetCornerRanges.IsEmpty)
                        {
                            movedRange.ExceptWith(targetCornerRanges);
                            targetCornerRuns.SubtractRanges(targetCornerRanges);

                            var startRow = targetCornerRanges[0].Formats[0].Start;
                            var startColumn = targetCornerRanges[0].Start;

                            targetCornerRanges.Translate(rowOffset, columnOffset, 0, 0);
                            AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, startRow, startColumn, targetCornerRanges, sourceRange, targetRange);
                        }

                        foreach (var ranges in targetCornerRuns.GroupByValue().Values)
                        {
                            AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, ranges[0].Formats[0].Start, ranges[0].Start, ranges, sourceRange, targetRange);
                        }
                    }

                    // Whatever no anchor classified is rewritten as one entry at its own first
                    // cell.
                    if (!calcRange.IsEmpty)
                    {
                        AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, calcRange[0].Formats[0].Start, calcRange[0].Start, calcRange, sourceRange, targetRange);
                    }

                    // Moved cells not claimed by any group or tag are emitted last, translated to
                    // the paste position.
                    if (!movedRange.IsEmpty)
                    {
                        var startRow = movedRange[0].Formats[0].Start;
                        var startColumn = movedRange[0].Start;

                        movedRange.Translate(rowOffset, columnOffset, 0, 0);
                        AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, startRow, startColumn, movedRange, sourceRange, targetRange);
                    }
                }
                else
                {
                    // No reference touches either block and the formula's cells touch neither
                    // block, so clearing result reports no change.
                    if (!hasSource && !hasTarget)
                    {
                        result.Clear();
                        return result;
                    }

                    // Only the cells move here. The paste block overwrites the cells as in the
                    // branch above, moved cells get a rewritten entry at the target, and the rest
                    // keep the original formula.
                    if (hasTarget)
                    {
                        if (hasSource && targetRange.Intersects(sourceRange))
                        {
                            var overlap = new IntervalList();
                            overlap.AddRegion(targetRange);
                            overlap.TryClearRegion(sourceRange);
                            calcRange.ExceptWith(overlap);
                        }
                        else
                            calcRange.TryClearRegion(targetRange);
                    }

                    // hasSource ensures moved has at least one span: the clearing above only
                    // removes paste cells outside sourceRange, or cells when no source cells
                    // exist.
                    if (!calcRange.IsEmpty & hasSource)
                    {
                        var moved = calcRange.Clone();
                        moved.KeepOnly(sourceRange);
                        calcRange.TryClearRegion(sourceRange);

                        var startRow = moved[0].Formats[0].Start;
                        var startColumn = moved[0].Start;

                        moved.Translate(rowOffset, columnOffset, 0, 0);

                        AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, startRow, startColumn, moved, sourceRange, targetRange);
                    }

                    // The remaining cells keep the original formula object. Its Cells list was
                    // changed in place, so its bounds are invalidated and the entry reset before
                    // it is filed under calcSheet.
                    localFormula.Cells.InvalidateBounds();

                    localFormula.Reset();

                    AddEntry(result, calcSheet, localFormula);
                }
            }
            else if (sourceCovered | targetCovered)
            {
                // The formula lives on a sheet other than the source. Its cells never move; only
                // references into the cut or paste block are rewritten. The classification follows
                // the same-sheet branch, except that a region with two source corners and no paste
                // corners always goes to stay, and no movedRange is involved.
                var originalRange = calcRange.Clone();
                var anchors = localFormula.Body.GetPrimaryRanges(calcSheet, sourceSheet);
                if (anchors.Any())
                {
                    var index = 1;
                    var stayRuns = new RunList<int>();
                    var sourceCornerRuns = new RunList<int>();
                    var targetCornerRuns = new RunList<int>();
                    var candidateGroups = new List<List<IntervalList>>();

                    foreach (CellRange4 anchor in anchors)
                    {
                        var shiftedRange = originalRange.Clone();
                        shiftedRange.Translate(anchor.Row, anchor.Column, 0, 0);

                        var corners = BuildCornerMap(anchor, sourceRange, false);
                        corners.IntersectWithRanges(shiftedRange);

                        // The paste block is always used here, since the formula's sheet differs
                        // from the source and its references may reach the target sheet.
                        var targetCorners = BuildCornerMap(anchor, targetRange, true);
                        targetCorners.IntersectWithRanges(shiftedRange);
                        corners.MergeWith(targetCorners, ExcludeSourceEdges);

                        var stay = new IntervalList();
                        var sourceCorner = new IntervalList();
                        var targetCorner = new IntervalList();

                        var groups = new List<IntervalList>();
                        candidateGroups.Add(groups);

                        var topEdges = new List<CellRange4>();
                        var bottomEdges = new List<CellRange4>();
                        var leftEdges = new List<CellRange4>();
                        var rightEdges = new List<CellRange4>();

                        var split = false;
                        foreach (TypedTextSpan<KeyPair> run in corners)
                        {
                            foreach (TaggedSpan<KeyPair> segment in run.Values)
                            {
                                var region = new CellRange4 { Row = segment.Start, Column = run.Start, RowCount = segment.Length, ColumnCount = run.Length };
                                var frame = new CellRange4 { Row = segment.Start, Column = run.Start, RowCount = anchor.RowCount, ColumnCount = anchor.ColumnCount };

                                var sourceEdges = segment.Tag.First;
                                var targetEdges = segment.Tag.Second;

                                var sourceCount = CountEdges(sourceEdges);
                                var targetCount = CountEdges(targetEdges);

                                //先处理4个顶点的情况
                                if (sourceCount == 4)
                                {
                                    sourceCorner.AddRegion(region);
                                }
                                else if (targetCount == 4)
                                {
                                    targetCorner.AddRegion(region);
                                }
                                else if (sourceCount + targetCount <= 1)
                                {
                                    stay.AddRegion(region);
                                }
                                else if (targetCount == 1)
                                {
                                    stay.AddRegion(region);
                                }
                                else if (rowOffset != 0 && columnOffset != 0)
                                {
                                    // With two source corners and no paste corners, a region
                                    // always goes to stay on this path, without the cross-sheet
                                    // sorting by side used above.
                                    if (sourceCount == 2 && targetCount == 0)
                                    {
                                        stay.AddRegion(region);
                                    }
                                    else if (sourceCount == 0)
                                    {
                                        if (targetEdges == BorderEdges2.TopEdge)
                                        {
                                            if (targetRange.FirstRow == frame.FirstRow)
                                                stay.AddRegion(region);
                                            else
                                                topEdges.Add(region);
                                        }
                                        else if (targetEdges == BorderEdges2.RightEdge)
                                        {
                                            if (targetRange.EndColumn == frame.EndColumn)
                                                stay.AddRegion(region);
                                            else
                                                rightEdges.Add(region);
                                        }
                                        else if (targetEdges == BorderEdges2.BottomEdge)
                                        {
                                            if (targetRange.EndRow == frame.EndRow)
                                                stay.AddRegion(region);
                                            else
                                                bottomEdges.Add(region);
                                        }
                                        else if (targetRange.FirstColumn == frame.FirstColumn)
                                            stay.AddRegion(region);
                                        else
                                            leftEdges.Add(region);
                                    }
                                    else if (sourceCount == 1)
                                    {
                                        if (sourceEdges == BorderEdges2.LeftTop)
                                        {
                                            if (targetEdges == BorderEdges2.RightEdge)
                                                rightEdges.Add(region);
                                            else
                                                bottomEdges.Add(region);
                                        }
                                        else if (sourceEdges == BorderEdges2.RightTop)
                                        {
                                            if (targetEdges == BorderEdges2.LeftEdge)
                                                leftEdges.Add(region);
                                            else
                                                bottomEdges.Add(region);
                                        }
                                        else if (sourceEdges == BorderEdges2.RightBottom)
                                        {
                                            if (targetEdges == BorderEdges2.LeftEdge)
                                                leftEdges.Add(region);
                                            else
                                                topEdges.Add(region);
                                        }
                                        else if (targetEdges == BorderEdges2.RightEdge)
                                            rightEdges.Add(region);
                                        else
                                            topEdges.Add(region);
                                    }
                                    else if (sourceEdges == BorderEdges2.TopEdge)
                                        topEdges.Add(region);
                                    else if (sourceEdges == BorderEdges2.RightEdge)
                                        rightEdges.Add(region);
                                    else if (sourceEdges == BorderEdges2.BottomEdge)
                                        bottomEdges.Add(region);
                                    else
                                        leftEdges.Add(region);
                                }
                                else if (sourceCount == 1 && targetCount == 2)
                                {
                                    stay.AddRegion(region);
                                }
                                else if (sourceCount == 0)
                                {
                                    if (targetEdges == BorderEdges2.TopEdge)
                                    {
                                        if (targetRange.FirstRow == frame.FirstRow)
                                            stay.AddRegion(region);
                                        else
                                            topEdges.Add(region);
                                    }
                                    else if (targetEdges == BorderEdges2.RightEdge)
                                    {
                                        if (targetRange.EndColumn == frame.EndColumn)
                                            stay.AddRegion(region);
                                        else
                                            rightEdges.Add(region);
                                    }
                                    else if (targetEdges == BorderEdges2.BottomEdge)
                                    {
                                        if (targetRange.EndRow == frame.EndRow)
                                            stay.AddRegion(region);
                                        else
                                            bottomEdges.Add(region);
                                    }
                                    else if (targetRange.FirstColumn == frame.FirstColumn)
                                        stay.AddRegion(region);
                                    else
                                        leftEdges.Add(region);
                                }
                                else if (targetCount == 0)
                                {
                                    // Only source corners: each edge's stay test compares the
                                    // paste block with frame as in the same-sheet branch. A region
                                    // whose offset along that axis is zero is added to no list.
                                    if (sourceEdges == BorderEdges2.TopEdge)
                                    {
                                        if (rowOffset != 0)
                                        {
                                            if (targetRange.FirstRow >= frame.EndRow)
                                                stay.AddRegion(region);
                                            else
                                                topEdges.Add(region);
                                        }
                                    }
                                    else if (sourceEdges == BorderEdges2.RightEdge)
                                    {
                                        if (columnOffset != 0)
                                        {
                                            if (targetRange.EndColumn <= frame.FirstColumn)
                                                stay.AddRegion(region);
                                            else
                                                rightEdges.Add(region);
                                        }
                                    }
                                    else if (sourceEdges == BorderEdges2.BottomEdge)
                                    {
                                        if (rowOffset != 0)
                                        {
                                            if (targetRange.EndRow <= frame.FirstRow)
                                                stay.AddRegion(region);
                                            else
                                                bottomEdges.Add(region);
                                        }
                                    }
                                    else if (columnOffset != 0)
                                    {
                                        if (targetRange.FirstColumn >= frame.EndColumn)
                                            stay.AddRegion(region);
                                        else
                                            leftEdges.Add(region);
                                    }
                                }
                                else if (sourceEdges == BorderEdges2.TopEdge)
                                {
                                    // The same straddle splits as above cut edge regions at the
                                    // paste row or column, with split set for right and bottom
                                    // edges.
                                    if (frame.FirstRow + rowOffset < sourceRange.EndRow && region.FirstRow < targetRange.Row && region.EndRow > targetRange.Row)
                                    {
                                        var tail = region;
                                        tail.Row = targetRange.Row;
                                        tail.RowCount = region.EndRow - targetRange.Row;
                                        topEdges.Add(tail);

                                        region.RowCount = targetRange.Row - region.FirstRow;
                                    }

                                    topEdges.Add(region);
                                }
                                else if (sourceEdges == BorderEdges2.RightEdge)
                                {
                                    if (frame.EndColumn + columnOffset <= sourceRange.FirstColumn && region.EndColumn - 1 + frame.ColumnCount > targetRange.EndColumn &&
                                        region.FirstColumn + frame.ColumnCount <= targetRange.EndColumn)
                                    {
                                        var tail = region;
                                        tail.Column = targetRange.EndColumn - frame.ColumnCount + 1;
                                        tail.ColumnCount = region.EndColumn - 1 + frame.ColumnCount - targetRange.EndColumn;
                                        rightEdges.Add(tail);

                                        region.ColumnCount = targetRange.EndColumn - (region.FirstColumn + frame.ColumnCount) + 1;
                                        split = true;
                                    }

                                    rightEdges.Add(region);
                                }
                                else if (sourceEdges == BorderEdges2.BottomEdge)
                                {
                                    if (frame.EndRow + rowOffset <= sourceRange.FirstRow && region.EndRow - 1 + frame.RowCount > targetRange.EndRow &&
                                        region.FirstRow + frame.RowCount <= targetRange.EndRow)
                                    {
                                        var tail = region;
                                        tail.Row = targetRange.EndRow - frame.RowCount + 1;
                                        tail.RowCount = region.EndRow - 1 + frame.RowCount - targetRange.EndRow;
                                        bottomEdges.Add(tail);

                                        region.RowCount = targetRange.EndRow - (region.FirstRow + frame.RowCount) + 1;
                                        split = true;
                                    }

                                    bottomEdges.Add(region);
                                }
                                else
                                {
                                    if (frame.FirstColumn + columnOffset < sourceRange.EndColumn && region.FirstColumn < targetRange.Column && region.EndColumn > targetRange.Column)
                                    {
                                        var tail = region;
                                        tail.Column = targetRange.Column;
                                        tail.ColumnCount = region.EndColumn - targetRange.Column;
                                        leftEdges.Add(tail);

                                        region.ColumnCount = targetRange.Column - region.FirstColumn;
                                    }

                                    leftEdges.Add(region);
                                }
                            }
                        }

                        stay.Translate(-anchor.Row, -anchor.Column, 0, 0);
                        sourceCorner.Translate(-anchor.Row, -anchor.Column, 0, 0);
                        targetCorner.Translate(-anchor.Row, -anchor.Column, 0, 0);

                        var pending = new List<CellRange4>();
                        // The one-axis grouping rules match the same-sheet branch exactly, so a
                        // change to one belongs in both.
                        if (columnOffset == 0)
                        {
                            var before = new IntervalList();
                            var at = new IntervalList();
                            var after = new IntervalList();

                            if (rowOffset >= 0)
                            {
                                foreach (var edge in topEdges)
                                {
                                    if (edge.Row < targetRange.Row)
                                        before.AddRegion(edge);
                                    else if (edge.Row == targetRange.Row)
                                        at.AddRegion(edge);
                                    else
                                        after.AddRegion(edge);
                                }

                                if (!before.IsEmpty)
                                    groups.Add(before);

                                if (!at.IsEmpty)
                                    groups.Add(at);

                                if (!after.IsEmpty)
                                    groups.Add(after);

                                pending.AddRange(bottomEdges);
                                pending.AddRange(rightEdges);
                                pending.AddRange(leftEdges);
                            }
                            else
                            {
                                if (!split)
                                {
                                    foreach (var edge in bottomEdges)
                                    {
                                        if (edge.Row <= targetRange.Row)
                                            before.AddRegion(edge);
                                        else
                                            after.AddRegion(edge);
                                    }
                                }

                                if (!before.IsEmpty)
                                    groups.Add(before);

                                if (!at.IsEmpty)
                                    groups.Add(at);

                                if (!after.IsEmpty)
                                    groups.Add(after);

                                pending.AddRange(topEdges);
                                pending.AddRange(rightEdges);
                                pending.AddRange(leftEdges);

                                if (split)
                                    pending.AddRange(bottomEdges);
                            }
                        }
                        else if (rowOffset == 0)
                        {
                            var before = new IntervalList();
                            var at = new IntervalList();
                            var after = new IntervalList();

                            if (columnOffset >= 0)
                            {
                                if (columnOffset == 1)
                                {
                                    foreach (var edge in leftEdges)
                                    {
                                        if (edge.Column < targetRange.Column)
                                            before.AddRegion(edge);
                                        else if (edge.Column == targetRange.Column)
                                            at.AddRegion(edge);
                                        else
                                            after.AddRegion(edge);
                                    }
                                }

                                if (!before.IsEmpty)
                                    groups.Add(before);

                                if (!at.IsEmpty)
                                    groups.Add(at);

                                if (!after.IsEmpty)
                                    groups.Add(after);

                                if (columnOffset >= sourceRange.ColumnCount)
                                {
                                    pending.AddRange(topEdges);
                                    pending.AddRange(bottomEdges);
                                }

                                pending.AddRange(rightEdges);

                                if (columnOffset > 1)
                                    pending.AddRange(leftEdges);
                            }
                            else
                            {
                                if (!split)
                                {
                                    foreach (var edge in rightEdges)
                                    {
                                        if (columnOffset == -1)
                                        {
                                            if (edge.Column <= targetRange.Column)
                                                before.AddRegion(edge);
                                            else
                                                after.AddRegion(edge);
                                        }
                                        else
                                        {
                                            if (edge.Column < targetRange.Column)
                                                before.AddRegion(edge);
                                            else if (edge.Column == targetRange.Column)
                                                at.AddRegion(edge);
                                            else
                                                after.AddRegion(edge);
                                        }
                                    }
                                }

                                if (!before.IsEmpty)
                                    groups.Add(before);

                                if (!at.IsEmpty)
                                    groups.Add(at);

                                if (!after.IsEmpty)
                                    groups.Add(after);

                                pending.AddRange(topEdges);
                                pending.AddRange(bottomEdges);
                                pending.AddRange(leftEdges);

                                if (split)
                                    pending.AddRange(rightEdges);
                            }
                        }
                        else
                        {
                            pending.AddRange(topEdges);
                            pending.AddRange(bottomEdges);
                            pending.AddRange(rightEdges);
                            pending.AddRange(leftEdges);
                        }

                        foreach (var pendingRegion in pending)
                        {
                            var single = new IntervalList();
                            single.AddRegion(pendingRegion);
                            groups.Add(single);
                        }

                        foreach (var group in groups)
                        {
                            group.Translate(-anchor.Row, -anchor.Column, 0, 0);
                        }

                        if (stayRuns.IsEmpty)
                            stayRuns.SetFromRanges(stay, index++);
                        else
                        {
                            var addedRuns = new RunList<int>();
                            addedRuns.SetFromRanges(stay, index++);

                            stayRuns.MergeWith(addedRuns, (existing, added) => index++);
                        }

                        if (sourceCornerRuns.IsEmpty)
                            sourceCornerRuns.SetFromRanges(sourceCorner, index++);
                        else
                        {
                            var addedRuns = new RunList<int>();
                            addedRuns.SetFromRanges(sourceCorner, index++);

                            sourceCornerRuns.MergeWith(addedRuns, (existing, added) => index++);
                        }

                        if (targetCornerRuns.IsEmpty)
                            targetCornerRuns.SetFromRanges(targetCorner, index++);
                        else
                        {
                            var addedRuns = new RunList<int>();
                            addedRuns.SetFromRanges(targetCorner, index++);

                            targetCornerRuns.MergeWith(addedRuns, (existing, added) => index++);
                        }
                    }

                    // The tag maps become ranges, and every classified cell is taken out of
                    // calcRange before groups and leftovers are emitted.
                    var stayRanges = stayRuns.ToRanges();
                    var sourceCornerRanges = sourceCornerRuns.ToRanges();
                    var targetCornerRanges = targetCornerRuns.ToRanges();

                    calcRange.ExceptWith(stayRanges);
                    calcRange.ExceptWith(sourceCornerRanges);
                    calcRange.ExceptWith(targetCornerRanges);

                    //为了包含之前的计算包含之前被摧毁的计算范围
                    var combined = new List<IntervalList>();
                    // The pairwise intersection of anchor groups is the same as above.
                    if (candidateGroups.Any())
                        combined = candidateGroups.First();
                    for (var i = 1; i < candidateGroups.Count; i++)
                    {
                        var current = candidateGroups[i];
                        var next = new List<IntervalList>();
                        for (var j = 0; j < current.Count; j++)
                        {
                            for (var k = 0; k < combined.Count; k++)
                            {
                                var part = current[j].Clone();
                                part.IntersectWith(combined[k]);
                                if (!part.IsEmpty)
                                    next.Add(part);
                            }
                        }

                        combined = next;
                    }

                    // No cells moved on this path, so each combined group is emitted without any
                    // translation.
                    foreach (var group in combined)
                    {
                        calcRange.ExceptWith(group);
                        if (!group.IsEmpty)
                        {
                            AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, group[0].Formats[0].Start, group[0].Start, group, sourceRange, targetRange);
                        }
                    }

                    foreach (var ranges in stayRuns.GroupByValue().Values)
                    {
                        AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, ranges[0].Formats[0].Start, ranges[0].Start, ranges, sourceRange, targetRange);
                    }

                    foreach (var ranges in sourceCornerRuns.GroupByValue().Values)
                    {
                        AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, ranges[0].Formats[0].Start, ranges[0].Start, ranges, sourceRange, targetRange);
                    }

                    foreach (var ranges in targetCornerRuns.GroupByValue().Values)
                    {
                        AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, ranges[0].Formats[0].Start, ranges[0].Start, ranges, sourceRange, targetRange);
                    }
                }

                // Cells no anchor classified keep their current position and get one rewritten
                // entry.
                if (!calcRange.IsEmpty)
                {
                    AddMovedEntry(result, sourceSheet, targetSheet, calcSheet, localFormula, calcRange[0].Formats[0].Start, calcRange[0].Start, calcRange, sourceRange, targetRange);
                }
            }
            else //原计算范围，cut范围都不覆盖target范围
            {
                // The formula is not on the source sheet and no reference reaches either block, so
                // clearing result reports no change.
                result.Clear();
                return result;
            }

            //以index处理数据的后处理
            foreach (var pair in result)
            {
                // Merges the entries on each sheet whose body is the same object or has the same
                // formula text, and drops empty ones. The walk goes backwards from the last entry;
                // each earlier match is folded into the later entry and removed, and i is lowered
                // to keep pointing at that entry. The entry at index 0 is never tested for
                // emptiness.
                for (var i = pair.Value.Count - 1; i >= 1; i--)
                {
                    var entry = pair.Value[i];
                    if (entry.Cells.IsEmpty)
                    {
                        pair.Value.RemoveAt(i);
                        continue;
                    }

                    for (var j = i - 1; j >= 0; j--)
                    {
                        var other = pair.Value[j];
                        if (entry.Body == other.Body || entry.Body.FormulaTextValue == other.Body.FormulaTextValue)
                        {
                            entry.Cells.UnionWith(other.Cells);
                            pair.Value.RemoveAt(j);
                            i--;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the rewritten entry for a set of cells and files it under the right sheet. That
        /// is the target sheet when the given pre-move position lies in the cut block on the
        /// formula's own sheet, and calcSheet otherwise. ContainsCell takes the column before the
        /// row.
        /// </summary>
        void AddMovedEntry(Dictionary<IWorksheet3, List<FormulaEntry>> result, IWorksheet3 sourceSheet, IWorksheet3 targetSheet, IWorksheet3 calcSheet,
            FormulaEntry localFormula, int row, int column, IntervalList ranges, CellRange4 sourceRange, CellRange4 targetRange)
        {
            var entry = CreateMovedEntry(sourceSheet, targetSheet, calcSheet, localFormula, row, column, ranges, sourceRange, targetRange, CellEditOperation.Cut);

            var sheet = calcSheet;
            if (sourceSheet == calcSheet && sourceRange.ContainsCell(column, row))
                sheet = targetSheet;

            AddEntry(result, sheet, entry);
        }

        /// <summary>
        /// Appends to the sheet's list, creating it on first use, so several entries for one sheet
        /// keep their order of arrival.
        /// </summary>
        static void AddEntry(Dictionary<IWorksheet3, List<FormulaEntry>> result, IWorksheet3 sheet, FormulaEntry entry)
        {
            if (result.TryGetValue(sheet, out var entries))
                entries.Add(entry);
            else
                result.Add(sheet, new List<FormulaEntry> { entry });
        }

        /// <summary>
        /// Handles a paste that leaves the source in place. Nothing changes unless the formula's
        /// cells meet the copied block on their own sheet or the paste block. Copied cells either
        /// join the original entry, when the shifted copy meets its existing cells, or become a new
        /// entry with the same id and body laid out by ApplyPattern. Cells overwritten by the paste
        /// are removed.
        /// </summary>
        Dictionary<IWorksheet3, List<FormulaEntry>> UpdateCopy(IWorksheet3 sourceSheet, IWorksheet3 targetSheet, IWorksheet3 calcSheet, CellRange4 sourceRange, CellRange4 targetRange, FormulaEntry localFormula)
        {
            var result = new Dictionary<IWorksheet3, List<FormulaEntry>>();
            bool sourceInRange = sourceSheet == calcSheet && localFormula.Cells.Intersects(sourceRange);
            bool targetInRange = targetSheet == calcSheet && localFormula.Cells.Intersects(targetRange);
            if (sourceInRange || targetInRange)
            {
                var rowOffset = targetRange.Row - sourceRange.Row;
                var columnOffset = targetRange.Column - sourceRange.Column;

                // localFormula is always the first entry, and the list is cleared if the paste
                // wipes out all its cells.
                var entries = new List<FormulaEntry> { localFormula };
                if (sourceSheet == targetSheet)
                {
                    bool separate = true;
                    var copied = localFormula.Cells.Clone();
                    copied.KeepOnly(sourceRange);

                    // The formula covers both blocks on one sheet. If the shifted copy lands on
                    // cells the formula already covers, the copy is folded into the formula
                    // instead of becoming a separate entry.
                    if (sourceInRange && targetInRange)
                    {
                        separate = false;
                        if (!copied.IsEmpty)
                        {
                            var shifted = copied.Clone();
                            shifted.Translate(rowOffset, columnOffset, 0, 0);
                            shifted.IntersectWith(localFormula.Cells);
                            if (shifted.IsEmpty)
                                separate = true;
                            else
                            {
                                copied.Translate(rowOffset, columnOffset, 0, 0);
                                localFormula.Cells.UnionWith(copied);

                                // When source and paste do not overlap, the part of the paste
                                // block that received none of the formula's cells is cut from the
                                // formula. For example, if the formula covers row 0 of a copy of
                                // rows 0 to 1 pasted at row 10, row 11 is removed from it.
                                if (!sourceRange.Intersects(targetRange))
                                {
                                    var uncovered = new IntervalList();
                                    uncovered.AddRegion(sourceRange);
                                    uncovered.Translate(rowOffset, columnOffset, 0, 0);
                                    uncovered.ExceptWith(copied);
                                    localFormula.Cells.ExceptWith(uncovered);
                                }
                            }
                        }
                    }

                    if (separate)
                    {
                        // Overlapping source and paste: the copy either joins the formula or, when
                        // the shifted copy misses all its cells, becomes a new patterned entry.
                        if (sourceRange.Intersects(targetRange))
                        {
                            if (!copied.IsEmpty)
                            {
                                var shifted = copied.Clone();
                                shifted.Translate(rowOffset, columnOffset, 0, 0);
                                shifted.IntersectWith(localFormula.Cells);

                                if (shifted.IsEmpty)
                                {
                                    var entry = new FormulaEntry(localFormula.Id, localFormula.Body);
                                    copied.ApplyPattern(sourceRange, targetRange, entry.Cells);
                                    entries.Add(entry);
                                }
                                else
                                {
                                    copied.Translate(rowOffset, columnOffset, 0, 0);
                                    localFormula.Cells.UnionWith(copied);
                                }
                            }
                        }
                        else
                        {
                            // A separate paste first clears the formula's cells in the paste
                            // block, then adds the copied cells as a new entry.
                            localFormula.Cells.TryClearRegion(targetRange);
                            if (localFormula.Cells.IsEmpty)
                                entries.Clear();

                            if (!copied.IsEmpty)
                            {
                                var entry = new FormulaEntry(localFormula.Id, localFormula.Body);
                                copied.ApplyPattern(sourceRange, targetRange, entry.Cells);
                                entries.Add(entry);
                            }
                        }
                    }
                }
                else if (sourceInRange)
                {
                    var copied = localFormula.Cells.Clone();
                    copied.KeepOnly(sourceRange);

                    if (!copied.IsEmpty)
                    {
                        var entry = new FormulaEntry(localFormula.Id, localFormula.Body);

                        copied.ApplyPattern(sourceRange, targetRange, entry.Cells);
                        result.Add(targetSheet, new List<FormulaEntry> { entry });
                    }
                }
                else
                {
                    // Only the paste block holds formula cells, so the paste wipes them out.
                    localFormula.Cells.TryClearRegion(targetRange);
                    if (localFormula.Cells.IsEmpty)
                        entries.Clear();
                }

                // Whenever the branch above filed an entry under targetSheet, targetSheet differs
                // from calcSheet, so the two adds never use the same key.
                result.Add(calcSheet, entries);
            }

            return result;
        }

        /// <summary>
        /// Rewrites the formula text for cells affected by a cut and registers it with the calc
        /// engine. A copy of the body is adjusted by RangeShifter, parsed, and calculated at the
        /// first cell of ranges; if parsing throws, the original entry is reused instead. In both
        /// cases the returned entry's Cells become ranges, so on failure localFormula itself is
        /// changed.
        /// </summary>
        FormulaEntry CreateMovedEntry(IWorksheet3 sourceSheet, IWorksheet3 targetSheet, IWorksheet3 calcSheet, FormulaEntry localFormula, int row, int column, IntervalList ranges, CellRange4 sourceRange, CellRange4 targetRange, CellEditOperation operation)
        {
            // The first cell of ranges, which is already translated when the cells moved, is where
            // the new formula is calculated.
            var firstRow = ranges[0].Formats[0].Start;
            var firstColumn = ranges[0].Start;

            var engine = calcSheet.Workbook.CalcEngine as FormulaEngine;
            var formula = new FormulaBody(engine, localFormula.Body.FormulaTextValue, localFormula.Body.Kind, true);

            switch (operation)
            {
                case CellEditOperation.Copy:
                    RangeShifter.MoveRange(formula, sourceRange, targetRange, sourceSheet, targetSheet, row, column);
                    break;
                case CellEditOperation.Cut:
                    RangeShifter.AdjustBorderRanges(formula, sourceRange, targetRange, sourceSheet, targetSheet, calcSheet, row, column, true, false);
                    break;
            }

            // Cells that came from the cut block on the formula's sheet now live on the target
            // sheet, so that sheet's workbook engine computes them.
            if (sourceSheet == calcSheet && sourceRange.ContainsCell(column, row))
                engine = targetSheet.Workbook.CalcEngine as FormulaEngine;

            var invalid = false;
            // Reading Parsed forces a parse of the rewritten text; any exception marks the formula
            // as unusable.
            try
            {
                _ = formula.Parsed;
            }
            catch (Exception)
            {
                invalid = true;
            }

            var entry = localFormula;
            if (!invalid)
            {
                var id = engine.CalculateFormula(formula.FormulaTextValue, new IntPair { First = firstRow, Second = firstColumn }, false, true, false, false, FormulaContext3.General);
                var body = engine.DependencyGraph.GetBody(id);
                entry = new FormulaEntry(id, body);
            }

            entry.Cells = ranges;
            return entry;
        }

        /// <summary>
        /// Builds a map over the whole sheet that tags each position with the corners of range it
        /// would place inside range for a block of the anchor's size, in the coordinates UpdateCut
        /// uses. A position whose block has its top-left corner in range gets LeftTop; the range
        /// shifted left by the block width minus one gets RightTop, shifted up gets LeftBottom, and
        /// both gets RightBottom. For example, range at row 10, column 5 with a 2-row, 3-column
        /// anchor puts RightTop at column 3, LeftBottom at row 9, and RightBottom at row 9, column
        /// 3.
        /// </summary>
        RunList<KeyPair> BuildCornerMap(CellRange4 anchor, CellRange4 range, bool isTarget)
        {
            var map = new RunList<KeyPair>(default(KeyPair), false);

            // An empty range, such as the paste block on another sheet, gives an all-default map
            // with no corners.
            if (range.IsEmpty)
                return map;

            var sheet = new CellRange4 { Row = 0, Column = 0, RowCount = MaxRows, ColumnCount = MaxColumns };

            // The whole sheet starts with no flags, so positions outside every corner region count
            // 0 in CountEdges.
            map.SetRegion(sheet, default(KeyPair));

            var leftTop = range;
            var leftTopEdges = default(KeyPair);
            // isTarget chooses which half of the KeyPair carries the flags, so a source map and a
            // target map can later be merged without clashing.
            if (isTarget)
                leftTopEdges.Second = BorderEdges2.LeftTop;
            else
                leftTopEdges.First = BorderEdges2.LeftTop;

            map.SetRegion(leftTop, leftTopEdges);

            var rightTop = new CellRange4 { Row = range.FirstRow, Column = range.FirstColumn - anchor.ColumnCount + 1 };
            rightTop.RowCount = range.RowCount;
            rightTop.ColumnCount = range.ColumnCount;
            // The shifted corner regions are clipped to the sheet so that shifting near row or
            // column 0 cannot produce negative positions.
            rightTop.IntersectWith(sheet);
            if (!rightTop.IsEmpty)
            {
                var corner = new RunList<KeyPair>(default(KeyPair), false);

                var edges = default(KeyPair);
                if (isTarget)
                    edges.Second = BorderEdges2.RightTop;
                else
                    edges.First = BorderEdges2.RightTop;

                corner.SetRegion(rightTop, edges);

                // MergeCorners ORs the new corner into flags already present, so a position can
                // carry several corners.
                map.MergeWith(corner, MergeCorners);
            }

            var leftBottom = new CellRange4 { Row = range.FirstRow - anchor.RowCount + 1, Column = range.FirstColumn };
            leftBottom.RowCount = range.RowCount;
            leftBottom.ColumnCount = range.ColumnCount;
            leftBottom.IntersectWith(sheet);
            if (!leftBottom.IsEmpty)
            {
                var corner = new RunList<KeyPair>(default(KeyPair), false);

                var edges = default(KeyPair);
                if (isTarget)
                    edges.Second = BorderEdges2.LeftBottom;
                else
                    edges.First = BorderEdges2.LeftBottom;

                corner.SetRegion(leftBottom, edges);

                map.MergeWith(corner, MergeCorners);
            }

            var rightBottom = new CellRange4 { Row = range.FirstRow - anchor.RowCount + 1, Column = range.FirstColumn - anchor.ColumnCount + 1 };
            rightBottom.RowCount = range.RowCount;
            rightBottom.ColumnCount = range.ColumnCount;
            rightBottom.IntersectWith(sheet);
            if (!rightBottom.IsEmpty)
            {
                var corner = new RunList<KeyPair>(default(KeyPair), false);

                var edges = default(KeyPair);
                if (isTarget)
                    edges.Second = BorderEdges2.RightBottom;
                else
                    edges.First = BorderEdges2.RightBottom;

                corner.SetRegion(rightBottom, edges);

                map.MergeWith(corner, MergeCorners);
            }

            return map;
        }

        /// <summary>
        /// Combines the corner flags of overlapping corner regions for the source and target halves
        /// separately. When either half holds a complete DownDiagonal or UpDiagonal set, that half
        /// becomes All.
        /// </summary>
        KeyPair MergeCorners(KeyPair current, KeyPair other)
        {
            current.First |= other.First;
            if ((current.First & BorderEdges2.DownDiagonal) == BorderEdges2.DownDiagonal || (current.First & BorderEdges2.UpDiagonal) == BorderEdges2.UpDiagonal)
                current.First = BorderEdges2.All;
            current.Second |= other.Second;
            if ((current.Second & BorderEdges2.DownDiagonal) == BorderEdges2.DownDiagonal || (current.Second & BorderEdges2.UpDiagonal) == BorderEdges2.UpDiagonal)
                current.Second = BorderEdges2.All;
            return current;
        }

        /// <summary>
        /// Keeps current's source flags and replaces its target flags with other's target flags
        /// minus any corner already set in the source flags. For example, target bits 0011 against
        /// source bits 0001 leave target bits 0010.
        /// </summary>
        KeyPair ExcludeSourceEdges(KeyPair current, KeyPair other)
        {
            other.Second ^= other.Second & current.First;
            current.Second = other.Second;
            return current;
        }

        /// <summary>
        /// Counts the set bits among the lowest four of the flag value; 1011 in binary gives 3, and
        /// higher bits are ignored.
        /// </summary>
        int CountEdges(BorderEdges2 edges)
        {
            int bits = (int)edges;

            int count = 0;
            for (var i = 0; i < 4; i++)
            {
                if ((bits & 1) == 1)
                    count++;
                bits >>= 1;
            }

            return count;
        }

        /// <summary>
        /// Bands the formula's cells by the columns at which their references start or stop
        /// overlapping the inserted or deleted columns, then applies the column change on the
        /// edited sheet. Each band comes back as its own group of cells.
        /// </summary>
        List<IntervalList> SplitColumnRanges(FormulaEntry localFormula, int start, int count, IWorksheet3 calcSheet, IWorksheet3 sourceSheet, bool deleting)
        {
            var result = new List<IntervalList>();

            var end = start + count;

            // A set, so boundaries computed from several references that fall on the same column
            // count once.
            var bounds = new HashSet<int>();
            var scope = localFormula.GetScope(calcSheet, sourceSheet);
            if (scope != null && !scope.IsEmpty)
            {
                var anchors = localFormula.Body.GetPrimaryRanges(calcSheet, sourceSheet);
                if (anchors != null)
                {
                    foreach (var anchor in anchors)
                    {
                        if (anchor.Row >= 0)
                        {
                            if (!deleting)
                            {
                                // For an anchor with columns FirstColumn to EndColumn - 1 relative
                                // to the formula cell, these are the cell columns whose reference
                                // starts at start and whose reference ends at start. For example,
                                // relative columns -2 to 0 with start 10 give boundaries 12 and
                                // 10.
                                bounds.Add(start - anchor.FirstColumn);
                                bounds.Add(start - (anchor.EndColumn - 1));
                            }
                            else
                            {
                                // A delete also needs the boundary past the deleted block. The
                                // extra pair appears only when count is at least the anchor width,
                                // when a reference can fit wholly inside the deleted columns.
                                bounds.Add(start - (anchor.EndColumn - 1));
                                if (count >= anchor.ColumnCount)
                                {
                                    bounds.Add(start - anchor.FirstColumn);
                                    bounds.Add(end - (anchor.EndColumn - 1));
                                }

                                bounds.Add(end - anchor.FirstColumn);
                            }
                        }
                    }
                }

                var offsets = localFormula.Body.GetOffsetRanges(calcSheet, sourceSheet);
                if (offsets != null)
                {
                    foreach (var offset in offsets)
                    {
                        if (offset.LastRow >= 0)
                        {
                            if (!offset.HasTop)
                            {
                                bounds.Add(start - offset.FirstRow);
                                if (deleting)
                                    bounds.Add(end - offset.FirstRow);
                            }

                            if (!offset.HasLeft)
                            {
                                bounds.Add(start - offset.FirstColumn);
                                if (deleting)
                                    bounds.Add(end - offset.FirstColumn);
                            }
                        }
                    }
                }
            }

            // The sentinels make the bands cover every column, from int.MinValue to int.MaxValue.
            bounds.Add(int.MinValue);
            bounds.Add(start);
            if (deleting)
                bounds.Add(end);
            bounds.Add(int.MaxValue);

            var sorted = bounds.ToList();
            sorted.Sort();

            // Each pair of neighbouring boundaries becomes a column run spanning all rows and
            // tagged with its band number. For example, boundaries {MinValue, 10, 12, MaxValue}
            // give band 1 before column 10, band 2 for columns 10 to 11, and band 3 from column
            // 12.
            var runs = new RunList<int>(0, false);
            for (var i = 0; i < sorted.Count - 1; i++)
            {
                var values = new RangeMap<int>(0, false);
                values.AddSegment(new TaggedSpan<int>
                {
                    Start = 0,
                    End = int.MaxValue,
                    Tag = i + 1
                }, false);
                runs.Add(
                    new TypedTextSpan<int>(0, false)
                    {
                        Start = sorted[i],
                        End = sorted[i + 1],
                        Values = values
                    }, true);
            }

            var calcRange = localFormula.Cells;

            // With an edit at column 0, the cells returned by ToFixedSpan form a group of their
            // own and are kept out of the banding.
            if (start == 0)
            {
                var fixedPart = localFormula.Cells.ToFixedSpan();
                if (!fixedPart.IsEmpty)
                {
                    var rest = localFormula.Cells.Clone();
                    rest.ExceptWith(fixedPart);
                    calcRange = rest;
                    result.Add(fixedPart);
                }
            }

            // Only the formula's cells keep their band tags.
            runs.IntersectWithRanges(calcRange);

            var extra = new RunList<int>();

            if (deleting)
            {
                // For a delete not at column 0, extra keeps the banded part of the ToFixedSpan
                // cells, minus the count columns ending at int.MaxValue, and is laid over runs
                // after the change.
                if (start > 0)
                {
                    extra = runs.Clone();
                    extra.IntersectWithRanges(localFormula.Cells.ToFixedSpan());
                    var tail = new CellRange4 { Row = 0, Column = int.MaxValue - count, RowCount = int.MaxValue, ColumnCount = count };
                    extra.RemoveRegion(tail);
                }

                // Columns move only on the edited sheet. On other sheets, only the band boundaries
                // matter.
                if (calcSheet == sourceSheet)
                    runs.DeleteRange(start, count);
                runs.Overlay(extra);
                ClampToSheet(runs);
            }
            else
            {
                // For an insert not at column 0, extra is a copy of the bands with the column
                // before the insert removed and offset by one row and count - 1 columns, laid over
                // runs after clamping.
                if (start > 0)
                {
                    var previous = new CellRange4 { Row = 0, Column = start - 1, RowCount = int.MaxValue, ColumnCount = 1 };
                    extra = runs.Clone();
                    extra.RemoveRegion(previous);
                    extra.OffsetRows(0, 1);
                    extra.OffsetColumns(0, count - 1);
                }

                // Cells move only on the edited sheet; elsewhere the bands only say which
                // references shift.
                if (calcSheet == sourceSheet)
                    runs.SplitAndOffset(start, count);
                ClampToSheet(runs);
                runs.Overlay(extra);
            }

            // Cells that share a band tag form one group, and each group gets one rewritten
            // formula.
            result.AddRange(runs.GroupByValue().Values.ToList());
            return result;
        }

        /// <summary>
        /// Row counterpart of SplitColumnRanges: boundaries come from each anchor's rows, the bands
        /// are row segments inside one run spanning all columns, and FilterUnbounded takes the
        /// place of ToFixedSpan for an edit at row 0.
        /// </summary>
        List<IntervalList> SplitRowRanges(FormulaEntry localFormula, int start, int count, IWorksheet3 calcSheet, IWorksheet3 sourceSheet, bool deleting)
        {
            var result = new List<IntervalList>();

            var end = start + count;

            var bounds = new HashSet<int>();
            var scope = localFormula.GetScope(calcSheet, sourceSheet);
            if (scope != null && !scope.IsEmpty)
            {
                // Anchors with a negative Column are skipped. The rest contribute the cell rows at
                // which their referenced rows reach the edited block, plus the extra delete
                // boundaries used in the column case.
                foreach (var anchor in localFormula.Body.GetPrimaryRanges(calcSheet, sourceSheet))
                {
                    if (anchor.Column >= 0)
                    {
                        if (!deleting)
                        {
                            bounds.Add(start - anchor.FirstRow);
                            bounds.Add(start - (anchor.EndRow - 1));
                        }
                        else
                        {
                            bounds.Add(start - (anchor.EndRow - 1));
                            if (count >= anchor.RowCount)
                            {
                                bounds.Add(start - anchor.FirstRow);
                                bounds.Add(end - (anchor.EndRow - 1));
                            }

                            bounds.Add(end - anchor.FirstRow);
                        }
                    }
                }

                foreach (var offset in localFormula.Body.GetOffsetRanges(calcSheet, sourceSheet))
                {
                    if (offset.FirstRow >= 0)
                    {
                        if (!offset.HasBottom)
                        {
                            bounds.Add(start - offset.LastRow);
                            if (deleting)
                                bounds.Add(end - offset.LastRow);
                        }

                        if (!offset.HasRight)
                        {
                            bounds.Add(start - offset.LastColumn);
                            if (deleting)
                                bounds.Add(end - offset.LastColumn);
                        }
                    }
                }
            }

            bounds.Add(int.MinValue);
            bounds.Add(start);
            if (deleting)
                bounds.Add(end);
            bounds.Add(int.MaxValue);

            var sorted = bounds.ToList();
            sorted.Sort();

            // All bands sit in one column run, as row segments tagged 1, 2, 3 in order of their
            // boundary.
            var segments = new RangeMap<int>(0, false);
            for (var i = 0; i < sorted.Count - 1; i++)
            {
                segments.AddSegment(new TaggedSpan<int>
                {
                    Start = sorted[i],
                    End = sorted[i + 1],
                    Tag = i + 1
                }, false);
            }

            var run = new TypedTextSpan<int>(0, false)
            {
                Start = 0,
                End = int.MaxValue,
                Values = segments
            };

            var runs = new RunList<int>(0, false);
            runs.Add(run, true);

            var calcRange = localFormula.Cells;

            // An edit at row 0 separates the FilterUnbounded cells into their own group before
            // banding.
            if (start == 0)
            {
                var unbounded = localFormula.Cells.FilterUnbounded();
                if (!unbounded.IsEmpty)
                {
                    var rest = localFormula.Cells.Clone();
                    rest.ExceptWith(unbounded);
                    calcRange = rest;
                    result.Add(unbounded);
                }
            }

            runs.IntersectWithRanges(calcRange);

            var extra = new RunList<int>();

            if (deleting)
            {
                if (start > 0)
                {
                    extra = runs.Clone();
                    extra.IntersectWithRanges(localFormula.Cells.FilterUnbounded());
                    // The tail region is the count rows ending at int.MaxValue; it is removed from
                    // extra before extra is laid back over the bands.
                    var tail = new CellRange4 { Row = int.MaxValue - count, Column = 0, RowCount = count, ColumnCount = int.MaxValue };
                    extra.RemoveRegion(tail);
                }

                // The row change is applied only on the edited sheet; the delete path uses
                // InsertSpaceAt here.
                if (calcSheet == sourceSheet)
                    runs.InsertSpaceAt(start, count);
                runs.Overlay(extra);
                ClampToSheet(runs);
            }
            else
            {
                if (start > 0)
                {
                    var previous = new CellRange4 { Row = start - 1, Column = 0, RowCount = 1, ColumnCount = int.MaxValue };
                    extra = runs.Clone();
                    extra.RemoveRegion(previous);
                    extra.OffsetRows(1, 0);
                    extra.OffsetColumns(count - 1, 0);
                }

                // The insert path uses ShiftPayloads on the edited sheet, then clamps and lays
                // extra over the result.
                if (calcSheet == sourceSheet)
                    runs.ShiftPayloads(start, count);
                ClampToSheet(runs);
                runs.Overlay(extra);
            }

            result.AddRange(runs.GroupByValue().Values.ToList());
            return result;
        }

        /// <summary>
        /// Bands the formula's cells for a cell insert or delete. For each referenced block it
        /// marks the cell positions whose reference lies before, inside, at the edge of, or after
        /// the edited block within area, each under a fresh tag. It then adds the removed and
        /// remaining cells, applies the shift, and returns one group per tag.
        /// </summary>
        List<IntervalList> SplitCellRanges(bool deleting, CellRange4 area, int row, int column, int rowCount, int columnCount, bool horizontal, IWorksheet3 sourceSheet, IWorksheet3 calcSheet, FormulaEntry localFormula)
        {
            // One counter tags every region and every merge overlap, so distinct combinations
            // never share a tag.
            int index = 0;
            var result = new List<IntervalList>();

            var runs = new RunList<int>();
            var hasReferences = false;

            var scope = localFormula.GetScope(calcSheet, sourceSheet);
            if (scope != null && !scope.IsEmpty)
            {
                var anchors = localFormula.Body.GetPrimaryRanges(calcSheet, sourceSheet);
                if (anchors.Count > 0)
                {
                    hasReferences = true;
                    foreach (var anchor in anchors)
                    {
                        var anchorRuns = new RunList<int>();

                        if (deleting)
                        {
                            if (horizontal)
                            {
                                // Horizontal delete: only anchors with a non-negative Row and no
                                // taller than area count. firstRow and rows select the cell rows
                                // whose referenced rows stay inside area. For example, area rows 4
                                // to 9 with a 2-row anchor starting at relative row 0 give
                                // firstRow 4 and rows 5, covering cell rows 4 to 8.
                                if (anchor.Row >= 0 && (area.RowCount >= anchor.RowCount))
                                {
                                    var firstRow = area.FirstRow - anchor.FirstRow;
                                    var rows = area.RowCount - anchor.RowCount + 1;

                                    var before = new CellRange4
                                    {
                                        Row = firstRow,
                                        Column = area.FirstColumn - (anchor.EndColumn - 1),
                                        RowCount = rows,
                                        ColumnCount = anchor.ColumnCount + columnCount - 1
                                    };

                                    var after = new CellRange4
                                    {
                                        Row = firstRow,
                                        Column = column + columnCount - anchor.FirstColumn,
                                        RowCount = rows,
                                        ColumnCount = area.ColumnCount - anchor.ColumnCount + 1 - columnCount
                                    };

                                    // When the deleted columns are at least as wide as the anchor,
                                    // some references fit wholly inside them; those cells get an
                                    // inside tag and the ones overlapping its far edge an edge
                                    // tag. Their widths are then taken off before.
                                    if (columnCount >= anchor.ColumnCount)
                                    {
                                        var inside = new CellRange4
                                        {
                                            Row = firstRow,
                                            Column = area.FirstColumn - anchor.FirstColumn,
                                            RowCount = rows,
                                            ColumnCount = columnCount - anchor.ColumnCount + 1
                                        };

                                        anchorRuns.SetRegion(inside, index++);

                                        var edge = new CellRange4
                                        {
                                            Row = firstRow,
                                            Column = inside.EndColumn,
                                            RowCount = rows,
                                            ColumnCount = anchor.ColumnCount - 1
                                        };

                                        anchorRuns.SetRegion(edge, index++);
                                        before.ColumnCount = before.ColumnCount - inside.ColumnCount;
                                        before.ColumnCount = before.ColumnCount - edge.ColumnCount;
                                    }

                                    anchorRuns.SetRegion(before, index++);
                                    anchorRuns.SetRegion(after, index++);
                                }
                            }
                            else
                            {
                                // Vertical delete mirrors the horizontal case with rows and
                                // columns swapped.
                                if (anchor.Column >= 0 && area.ColumnCount >= anchor.ColumnCount)
                                {
                                    var firstColumn = area.FirstColumn - anchor.FirstColumn;
                                    var columns = area.ColumnCount - anchor.ColumnCount + 1;

                                    var before = new CellRange4
                                    {
                                        Row = area.FirstRow - (anchor.EndRow - 1),
                                        Column = firstColumn,
                                        RowCount = anchor.RowCount + rowCount - 1,
                                        ColumnCount = columns
                                    };

                                    var after = new CellRange4
                                    {
                                        Row = area.FirstRow + rowCount - anchor.FirstRow,
                                        Column = firstColumn,
                                        RowCount = area.RowCount - anchor.RowCount + 1 - rowCount,
                                        ColumnCount = columns
                                    };

                                    if (rowCount >= anchor.RowCount)
                                    {
                                        var inside = new CellRange4
                                        {
                                            Row = area.FirstRow - anchor.FirstRow,
                                            Column = firstColumn,
                                            RowCount = rowCount - anchor.RowCount + 1,
                                            ColumnCount = columns
                                        };
                                        anchorRuns.SetRegion(inside, index++);

                                        var edge = new CellRange4
                                        {
                                            Row = inside.EndRow,
                                            Column = firstColumn,
                                            RowCount = anchor.RowCount - 1,
                                            ColumnCount = columns
                                        };
                                        anchorRuns.SetRegion(edge, index++);

                                        before.RowCount = before.RowCount - inside.RowCount;
                                        before.RowCount = before.RowCount - edge.RowCount;
                                    }

                                    anchorRuns.SetRegion(before, index++);
                                    anchorRuns.SetRegion(after, index++);
                                }
                            }
                        }
                        else
                        {
                            // Insert: the cells whose reference straddles the insert column get an
                            // edge tag, and those whose reference starts at or past it get an
                            // inside tag.
                            if (horizontal)
                            {
                                if (anchor.Row >= 0 && (area.RowCount >= anchor.RowCount))
                                {
                                    var edge = new CellRange4
                                    {
                                        Row = area.FirstRow - anchor.FirstRow,
                                        Column = area.FirstColumn - (anchor.EndColumn - 1),
                                        RowCount = area.RowCount - anchor.RowCount + 1,
                                        ColumnCount = anchor.ColumnCount - 1
                                    };

                                    var inside = new CellRange4
                                    {
                                        Row = area.FirstRow - anchor.FirstRow,
                                        Column = area.FirstColumn - anchor.FirstColumn,
                                        RowCount = area.RowCount - anchor.RowCount + 1,
                                        ColumnCount = area.ColumnCount - anchor.ColumnCount + 1
                                    };

                                    anchorRuns.SetRegion(edge, index++);
                                    anchorRuns.SetRegion(inside, index++);
                                }
                            }
                            else
                            {
                                if (anchor.Column >= 0 && (area.ColumnCount >= anchor.ColumnCount))
                                {
                                    var edge = new CellRange4
                                    {
                                        Row = area.FirstRow - (anchor.EndRow - 1),
                                        Column = area.FirstColumn - anchor.FirstColumn,
                                        RowCount = anchor.RowCount - 1,
                                        ColumnCount = area.ColumnCount - anchor.ColumnCount + 1
                                    };

                                    var inside = new CellRange4
                                    {
                                        Row = area.FirstRow - anchor.FirstRow,
                                        Column = area.FirstColumn - anchor.FirstColumn,
                                        RowCount = area.RowCount - anchor.RowCount + 1,
                                        ColumnCount = area.ColumnCount - anchor.ColumnCount + 1
                                    };

                                    anchorRuns.SetRegion(edge, index++);
                                    anchorRuns.SetRegion(inside, index++);
                                }
                            }
                        }

                        // The first anchor's map is used as is; each later one is merged and
                        // overlaps get fresh tags.
                        if (runs.IsEmpty)
                            runs = anchorRuns;
                        else
                            runs.MergeWith(anchorRuns, (existing, added) => index++);
                    }
                }

                // Offset references do not add bands, but they set hasReferences, which changes
                // how ShiftDeletedCells treats the deleted columns.
                if (localFormula.Body.GetOffsetRanges(calcSheet, sourceSheet).Count > 0)
                {
                    hasReferences = true;
                }
            }

            // remaining starts as the formula's cells inside area.
            var remaining = localFormula.Cells.Clone();
            remaining.KeepOnly(area);

            // On delete, the formula's cells inside the deleted block get their own tag and are
            // taken out of remaining.
            if (deleting)
            {
                var removed = localFormula.Cells.Clone();
                removed.KeepOnly(new CellRange4 { Row = row, Column = column, RowCount = rowCount, ColumnCount = columnCount });

                var removedRuns = new RunList<int>();
                removedRuns.SetFromRanges(removed, index++);
                runs.MergeWith(removedRuns, (existing, added) => index++);

                remaining.ExceptWith(removed);
            }

            var remainingRuns = new RunList<int>();
            remainingRuns.SetFromRanges(remaining, index++);
            runs.MergeWith(remainingRuns, (existing, added) => index++);

            // A sheet-wide map tagged -1 is the base, so cells matched by no anchor or range still
            // form one band after the overlay.
            var all = new RunList<int>();
            all.SetRegion(new CellRange4 { Row = 0, Column = 0, RowCount = int.MaxValue, ColumnCount = int.MaxValue }, -1);

            all.Overlay(runs);

            var calcRange = localFormula.Cells;

            // With a horizontal edit at column 0, the ToFixedSpan cells inside area form their own
            // group; with a vertical edit at row 0, the FilterUnbounded cells do.
            if (horizontal)
            {
                if (column == 0)
                {
                    var fixedPart = localFormula.Cells.ToFixedSpan();
                    fixedPart.KeepOnly(area);

                    if (!fixedPart.IsEmpty)
                    {
                        var rest = localFormula.Cells.Clone();
                        rest.ExceptWith(fixedPart);
                        calcRange = rest;
                        result.Add(fixedPart);
                    }
                }
            }
            else if (row == 0)
            {
                var unbounded = localFormula.Cells.FilterUnbounded();
                unbounded.KeepOnly(area);

                if (!unbounded.IsEmpty)
                {
                    var rest = localFormula.Cells.Clone();
                    rest.ExceptWith(unbounded);
                    calcRange = rest;
                    result.Add(unbounded);
                }
            }

            // Trims the tag map to the formula's cells, minus any group already split off above.
            all.IntersectWithRanges(calcRange);

            // The shift moves tagged cells as the edit moves the sheet's cells; the returned flag
            // is not used here.
            if (deleting)
                ShiftDeletedCells(all, row, column, rowCount, columnCount, horizontal, hasReferences);
            else
                ShiftInsertedCells(all, row, column, rowCount, columnCount, horizontal);

            result.AddRange(all.GroupByValue().Values.ToList());
            return result;
        }

        /// <summary>
        /// Moves the tagged cells of a cell insert. The strip of edited rows (horizontal) or
        /// columns (vertical) is copied to moving with RemoveRegion, shifted, clamped, overlaid
        /// with extra, and laid back into runs after that strip is cleared there. Returns true only
        /// when moving still held cells after the band removal.
        /// </summary>
        bool ShiftInsertedCells(RunList<int> runs, int row, int column, int rowCount, int columnCount, bool horizontal)
        {
            var shifted = false;
            if (runs != null && !runs.IsEmpty)
            {
                var band = new CellRange4();
                var moving = runs.Clone();
                if (horizontal)
                {
                    band.Row = row;
                    band.Column = 0;
                    band.RowCount = rowCount;
                    band.ColumnCount = int.MaxValue;
                    moving.RemoveRegion(band);

                    if (!moving.IsEmpty)
                    {
                        var extra = new RunList<int>();
                        // When the insert does not start at column 0, extra is built from moving
                        // without the column just before the insert, then offset by one row and
                        // columnCount - 1 columns.
                        if (column != 0)
                        {
                            var previous = new CellRange4 { Row = row, Column = column - 1, RowCount = rowCount, ColumnCount = 1 };
                            extra = moving.Clone();
                            extra.RemoveRegion(previous);
                            extra.OffsetRows(0, 1);
                            extra.OffsetColumns(0, columnCount - 1);
                        }

                        moving.SplitAndOffset(column, columnCount);
                        ClampToSheet(moving);
                        moving.Overlay(extra);
                        runs.ClearRegion(band);
                        runs.Overlay(moving);
                        shifted = true;
                    }
                }
                else
                {
                    band.Row = 0;
                    band.Column = column;
                    band.RowCount = int.MaxValue;
                    band.ColumnCount = columnCount;
                    moving.RemoveRegion(band);

                    if (!moving.IsEmpty)
                    {
                        var extra = new RunList<int>();
                        // Vertical counterpart: when row is not 0, extra drops the row just above
                        // the insert and is offset by one row and rowCount - 1 columns.
                        if (row != 0)
                        {
                            var previous = new CellRange4 { Row = row - 1, Column = column, RowCount = 1, ColumnCount = columnCount };
                            extra = moving.Clone();
                            extra.RemoveRegion(previous);
                            extra.OffsetRows(1, 0);
                            extra.OffsetColumns(rowCount - 1, 0);
                        }

                        moving.ShiftPayloads(row, rowCount);
                        ClampToSheet(moving);
                        moving.Overlay(extra);
                        runs.ClearRegion(band);
                        runs.Overlay(moving);
                        shifted = true;
                    }
                }
            }

            return shifted;
        }

        /// <summary>
        /// Moves the tagged cells of a cell delete, following the same pattern as
        /// ShiftInsertedCells with DeleteRange (horizontal) or InsertSpaceAt (vertical) applied to
        /// moving. Returns true only when moving still held cells after the band removal.
        /// </summary>
        bool ShiftDeletedCells(RunList<int> runs, int row, int column, int rowCount, int columnCount, bool horizontal, bool hasReferences)
        {
            var shifted = false;
            if (runs != null && !runs.IsEmpty)
            {
                var band = new CellRange4();
                var moving = runs.Clone();
                if (horizontal)
                {
                    band.Row = row;
                    band.Column = 0;
                    band.RowCount = rowCount;
                    band.ColumnCount = int.MaxValue;


                    // Without references, ranges ends up holding the spans in the deleted columns
                    // that are whole-column, or whose start and end both lie outside the edited
                    // rows. Those spans are subtracted from moving.
                    if (!hasReferences)
                    {
                        var ranges = moving.ToRanges();
                        ranges.KeepOnly(new CellRange4 { Row = 0, Column = column, RowCount = int.MaxValue, ColumnCount = columnCount });
                        // Both loops run backwards so RemoveAt and RemoveRange do not shift the
                        // items still to be visited.
                        for (var i = ranges.Count - 1; i >= 0; i--)
                        {
                            var span = ranges[i];
                            for (var k = span.Formats.Count - 1; k >= 0; k--)
                            {
                                var rowSpan = span.Formats[k];
                                if (rowSpan.Start == 0 && rowSpan.End == int.MaxValue)
                                    continue;
                                if (!((rowSpan.Start >= row && rowSpan.Start < row + rowCount) || (rowSpan.End > row && rowSpan.End <= row + rowCount)))
                                    continue;

                                span.Formats.RemoveAt(k);
                            }

                            if (span.Formats.Count == 0)
                                ranges.RemoveRange(i, 1);
                        }

                        moving.SubtractRanges(ranges);
                    }

                    moving.RemoveRegion(band);

                    if (!moving.IsEmpty)
                    {
                        moving.DeleteRange(column, columnCount);
                        ClampToSheet(moving);
                        runs.ClearRegion(band);
                        runs.Overlay(moving);
                        shifted = true;
                    }
                }
                else
                {
                    band.Row = 0;
                    band.Column = column;
                    band.RowCount = int.MaxValue;
                    band.ColumnCount = columnCount;
                    moving.RemoveRegion(band);

                    if (!moving.IsEmpty)
                    {
                        moving.InsertSpaceAt(row, rowCount);
                        ClampToSheet(moving);
                        runs.ClearRegion(band);
                        runs.Overlay(moving);
                        shifted = true;
                    }
                }
            }

            return shifted;
        }

        /// <summary>
        /// Turns each band from a column or row edit into a FormulaEntry. The band's first cell is
        /// moved back to its position before the edit when it lies past the change, RangeShifter
        /// rewrites the text for that position, and the engine calculates it at the band's current
        /// first cell. Entries whose body is the same object are then merged.
        /// </summary>
        List<FormulaEntry> CreateShiftedEntries(CellEditOperation operation, IWorksheet3 sourceSheet, IWorksheet3 calcSheet, int start, int count, FormulaEntry localFormula, List<IntervalList> groups)
        {
            var entries = new List<FormulaEntry>();
            foreach (var group in groups)
            {
                // IntervalList is read as column spans whose Formats hold row spans, so the first
                // cell is the first row span of the first column span.
                var row = group[0].Formats[0].Start;
                var column = group[0].Start;
                var shiftedRow = row;
                var shiftedColumn = column;

                if (sourceSheet == calcSheet)
                {
                    switch (operation)
                    {
                        case CellEditOperation.InsertColumn:
                            // Insert 2 columns at 5: a band starting at column 9 is handed to
                            // RangeShifter as column 7, while a band starting at column 6 keeps 6.
                            if (column >= start + count)
                                shiftedColumn -= count;
                            break;
                        case CellEditOperation.DeleteColumn:
                            // Delete 2 columns from 5: a band starting at column 5 or later in
                            // post-edit columns is handed over as 2 columns further right.
                            if (column >= start)
                                shiftedColumn += count;
                            break;
                        case CellEditOperation.InsertRow:
                            if (row >= start + count)
                                shiftedRow -= count;
                            break;
                        case CellEditOperation.DeleteRow:
                            if (row >= start)
                                shiftedRow += count;
                            break;
                    }
                }

                var engine = calcSheet.Workbook.CalcEngine as FormulaEngine;

                var formula = new FormulaBody(engine, localFormula.Body.FormulaTextValue, localFormula.Body.Kind, true);

                switch (operation)
                {
                    case CellEditOperation.InsertColumn:
                        RangeShifter.InsertColumns(formula, start, count, sourceSheet, calcSheet, shiftedRow, shiftedColumn, sourceSheet == calcSheet);
                        break;
                    case CellEditOperation.DeleteColumn:
                        RangeShifter.DeleteColumns(formula, start, count, sourceSheet, calcSheet, shiftedRow, shiftedColumn, sourceSheet == calcSheet);
                        break;
                    case CellEditOperation.InsertRow:
                        RangeShifter.InsertRows(formula, start, count, sourceSheet, calcSheet, shiftedRow, shiftedColumn, sourceSheet == calcSheet);
                        break;
                    case CellEditOperation.DeleteRow:
                        RangeShifter.DeleteRows(formula, start, count, sourceSheet, calcSheet, shiftedRow, shiftedColumn, sourceSheet == calcSheet);
                        break;
                }

                // The engine calculates at the band's actual first cell, while RangeShifter above
                // used the adjusted position.
                var id = engine.CalculateFormula(formula.FormulaTextValue, new IntPair { First = row, Second = column }, false, true, false, false, FormulaContext3.General);
                var body = engine.DependencyGraph.GetBody(id);

                // A band whose rewritten text yields no parsed body gets no entry, so its cells
                // drop out of the formula's new ranges.
                if (body.Parsed != null)
                {
                    var entry = new FormulaEntry(id, body);
                    entry.Cells = group;
                    entries.Add(entry);
                }
            }

            // Merging by body identity leaves one entry per distinct body, its cells the union of
            // the bands that produced it.
            var distinct = new List<FormulaEntry>();
            foreach (var entry in entries)
            {
                var merged = false;
                foreach (var existing in distinct)
                {
                    if (entry.Body == existing.Body)
                    {
                        existing.Cells.UnionWith(entry.Cells);
                        merged = true;
                        break;
                    }
                }

                if (!merged)
                    distinct.Add(entry);
            }

            return distinct;
        }

        /// <summary>
        /// Cell-edit counterpart of CreateShiftedEntries. It moves a band's first cell back by the
        /// edited count only when the band lies wholly inside area on the edited sheet, then calls
        /// RangeShifter's cell insert or delete.
        /// </summary>
        List<FormulaEntry> CreateCellShiftedEntries(bool deleting, CellRange4 area, int row, int column, int rowCount, int columnCount, bool horizontal, IWorksheet3 sourceSheet, IWorksheet3 calcSheet, FormulaEntry localFormula, List<IntervalList> groups)
        {
            var entries = new List<FormulaEntry>();
            foreach (var group in groups)
            {
                var firstRow = group[0].Formats[0].Start;
                var firstColumn = group[0].Start;
                var engine = calcSheet.Workbook.CalcEngine as FormulaEngine;
                var formula = new FormulaBody(engine, localFormula.Body.FormulaTextValue, localFormula.Body.Kind, true);
                var shiftedRow = firstRow;
                var shiftedColumn = firstColumn;
                if (!deleting)
                {
                    //原计算范围与move范围是一个，则移动其中的非target
                    if (sourceSheet == calcSheet && area.Contains(group.Bounds))
                    {
                        if (horizontal)
                            shiftedColumn = shiftedColumn - columnCount;
                        else
                            shiftedRow = shiftedRow - rowCount;
                    }

                    RangeShifter.InsertCells(formula, row, column, rowCount, columnCount, horizontal, sourceSheet, calcSheet, shiftedRow, shiftedColumn, sourceSheet == calcSheet);
                }
                else
                {
                    // On delete the position moves forward by the count, undoing the pull-back of
                    // cells past the deleted block.
                    if (sourceSheet == calcSheet && area.Contains(group.Bounds))
                    {
                        if (horizontal)
                            shiftedColumn = shiftedColumn + columnCount;
                        else
                            shiftedRow = shiftedRow + rowCount;
                    }

                    RangeShifter.DeleteCells(formula, row, column, rowCount, columnCount, horizontal, sourceSheet, calcSheet, shiftedRow, shiftedColumn, sourceSheet == calcSheet);
                }

                var id = engine.CalculateFormula(formula.FormulaTextValue, new IntPair { First = firstRow, Second = firstColumn }, false, true, false, false, FormulaContext3.General);
                var body = engine.DependencyGraph.GetBody(id);
                if (body.Parsed != null)
                {
                    var entry = new FormulaEntry(id, body);
                    entry.Cells = group;
                    entries.Add(entry);
                }
            }

            var distinct = new List<FormulaEntry>();
            foreach (var entry in entries)
            {
                var merged = false;
                foreach (var existing in distinct)
                {
                    if (entry.Body == existing.Body)
                    {
                        existing.Cells.UnionWith(entry.Cells);
                        merged = true;
                        break;
                    }
                }

                if (!merged)
                    distinct.Add(entry);
            }

            return distinct;
        }

        /// <summary>
        /// Intersects the per-formula entry lists of one provider into FormulaPath ranges. Each
        /// path carries one body from every list, in list order. For example, lists [E1 over A] and
        /// [E2 over B, E3 over C] give paths A∩B with bodies E1, E2 and A∩C with E1, E3. Empty
        /// intersections are dropped, and an empty outer list gives an empty result.
        /// </summary>
        static List<IRangeValueProvider> CombineSelections(List<List<FormulaEntry>> entryLists, IWorksheet3 sheet)
        {
            var result = new List<IRangeValueProvider>();
            if (entryLists.Count > 0)
            {
                foreach (var entry in entryLists[0])
                {
                    var path = new FormulaPath();
                    path.Range = entry.Cells.Clone();
                    path.Formulas.Add(entry.Body);
                    result.Add(path);
                }

                for (var i = 1; i < entryLists.Count; i++)
                {
                    var next = new List<IRangeValueProvider>();
                    foreach (var entry in entryLists[i])
                    foreach (var existing in result)
                    {
                        var range = existing.Range.Clone();
                        var other = entry.Cells.Clone();
                        range.IntersectWith(other);

                        if (!range.IsEmpty)
                        {
                            var path = new FormulaPath();
                            path.Range = range;
                            // Reads back the bodies gathered so far for this path so the new path
                            // extends them with the current list's body.
                            var formulas = existing.GetFormulas(sheet);
                            if (formulas != null)
                                path.Formulas.AddRange(formulas);
                            path.Formulas.Add(entry.Body);
                            next.Add(path);
                        }
                    }

                    result = next;
                }
            }

            return result;
        }

        /// <summary>
        /// Gathers the sheets whose providers may need updating. These are the source and target
        /// sheets' own providers, plus those on other sheets of the source workbook with a formula
        /// whose affected sheets include the source or, in the same workbook, the target. When the
        /// target is in another workbook, that workbook's sheets are scanned for formulas touching
        /// the target. Returns null when nothing is found.
        /// </summary>
        Dictionary<Worksheet4, IList<IRangeValueProvider>> CollectSources(Worksheet4 source, Worksheet4 target)
        {
            if (target == null)
                target = source;

            var result = new Dictionary<Worksheet4, IList<IRangeValueProvider>>();
            var sourceProviders = sourceProvider.GetProviders(source).ToList();
            if (sourceProviders.Count > 0)
                result.Add(source, sourceProviders);

            if (target != source)
            {
                var targetProviders = sourceProvider.GetProviders(target).ToList();
                if (targetProviders.Count > 0)
                    result.Add(target, targetProviders);
            }


            // Comparing the target with a sheet's scope is done on the source workbook's sheets
            // only when both sheets share that workbook; the target workbook is scanned separately
            // below.
            var sameWorkbook = source.Workbook == target.Workbook;
            foreach (Worksheet4 sheet in source.Workbook.Worksheets)
            {
                if (sheet == source || sheet == target)
                    continue;

                var sheetModel = sheet.CellData as IWorksheet3;
                var providers = new List<IRangeValueProvider>();
                foreach (var provider in sourceProvider.GetProviders(sheet))
                {
                    var found = false;
                    var formulas = provider.GetFormulas(sheetModel);
                    if (formulas != null)
                    {
                        foreach (var formula in formulas)
                        {
                            // Only formulas held as FormulaBody can be asked for their affected
                            // sheets; others are skipped.
                            if (!(formula is FormulaBody))
                                continue;

                            foreach (SheetRanges scope in FormulaEngine.GetAffectedSheets(sheetModel, formula as FormulaBody))
                            {
                                if (source.CellData != scope.sheetScope && (!sameWorkbook || target.CellData != scope.sheetScope))
                                    continue;

                                // One matching formula is enough; the break stops the scan so each
                                // provider is added once.
                                providers.Add(provider);
                                found = true;
                                break;
                            }

                            if (found)
                                break;
                        }
                    }
                }

                if (providers.Count > 0)
                    result.Add(sheet, providers);
            }

            if (!sameWorkbook)
            {
                foreach (Worksheet4 sheet in target.Workbook.Worksheets)
                {
                    // Sheets already covered as source or target are skipped so their providers
                    // are not added twice.
                    if (sheet == source || sheet == target)
                        continue;

                    var sheetModel = sheet.CellData as IWorksheet3;
                    var providers = new List<IRangeValueProvider>();
                    foreach (var provider in sourceProvider.GetProviders(sheet))
                    {
                        var found = false;
                        var formulas = provider.GetFormulas(sheetModel);
                        if (formulas != null)
                        {
                            foreach (var formula in formulas.OfType<FormulaBody>())
                            {
                                foreach (SheetRanges scope in FormulaEngine.GetAffectedSheets(sheetModel, formula))
                                {
                                    if (target.CellData != scope.sheetScope)
                                        continue;

                                    providers.Add(provider);
                                    found = true;
                                    break;
                                }

                                if (found)
                                    break;
                            }
                        }
                    }

                    if (providers.Count > 0)
                        result.Add(sheet, providers);
                }
            }

            if (result.Count == 0)
                result = null;
            return result;
        }
    }
}
