/*
 * Handles structural edits on a sheet: inserting and deleting cells, rows and columns, copying or
 * moving a block within this sheet or to another one, and reading and setting row and column
 * sizes. The public Insert and Delete methods check a batch of ranges, choose a handler by range
 * kind, and that handler sorts the batch and applies it from last to first inside one calculation
 * scope. Each single edit then passes the same normalized coordinates to a long list of per-sheet
 * stores (CellData, CellStyles, CellFills, Borders, Tables, DataTables, NamedRanges, PageSetup and
 * others) so that they stay aligned. The copy and paste paths share state held on the sheet
 * (RowIndexMap, ColumnIndexMap, sharedStrings, pendingMap): they set it up at the start and clear
 * it at the end. They also gather the names that copied content refers to in a NameRegistry, so
 * that the matching defined names can be copied once the cells are done.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal partial class Worksheet3 : TreeNode, Worksheet4, IWorksheet2, IFormulaContext, DrawingContext, IShapeInfo, CalcContext3
    {
        
        #region Methods
        /// <summary>
        /// Removes count positions starting at index from every per-sheet store;
        /// DeleteColumns(IEnumerable) sends each column range here. Unless force is true,
        /// CanDeleteRowsAt must approve the span; otherwise InvalidOperationException is thrown
        /// before anything changes. After the stores, the method updates a pending edit and the
        /// pane state of each view, then repeats the whole adjustment on the sheet in NextSheet
        /// with the same force value, so a chain of linked sheets is handled in turn. ApplyLayout
        /// runs last so it sees the final state.
        /// </summary>
        public void AdjustLayoutAt(Int32 index, Int32 count, Boolean force = false)
        {
            if (!force && !this.CanDeleteRowsAt(index, count))
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }

            // Every store below gets the same index and count. A store left out of this sequence
            // would keep its old positions and fall out of step with the cell data.
            this.CellData.DeleteColumns(index, count);
            this.CellLayout.ShiftRangeDown(index, count);
            this.DirtyFlags.InsertRowSpans(index, count);
            this.CellValues.ShowColumnAt(index, count);
            this.Filters.ClearSelection(index, count);
            this.Pivots.InsertRowSpans(index, count);
            this.Sparklines.InsertRowSpans(index, count);
            this.CellStyles.InsertRowSpans(index, count);
            this.CellFills.InsertRowSpans(index, count);
            this.Borders.InsertRowSpans(index, count);
            this.ChartObjects.InsertRowSpans(index, count);
            this.OutlineHolder.DeleteColumns(index, count);
            this.Cache.RemoveColumnBreak(index, count);
            this.CellLinks.InsertRowSpans(index, count);
            this.Tags2.InsertRowSpans(index, count);
            this.Bindings.InsertRowSpans(index, count);
            this.Shapes2.DeleteColumns(index, count);
            this.Cells2.NotifyColumnsDeleted(index, count);
            this.ColumnAxis2.DeleteAt(index, count);
            this.Tables.DeleteColumns(index, count);
            this.CellData2.DeleteColumns(index, count);
            this.Pictures.DeleteColumns(index, count);
            this.Groups.DeleteColumns(index, count);
            this.DataTables.CollapseTablesDownward(index, count);
            this.PageSetup.RemoveColumnBreaks(index, count);
            // Workbook-level objects are adjusted through the workbook's ObjectHelper, which is
            // told that this sheet is the one being changed.
            this.Workbook2.ObjectHelper.DeleteRows(index, count, this);
            // If the removed span covers the pending edit's whole range, the edit is dropped. An
            // edit that only shrinks is kept.
            if (!Object.ReferenceEquals(this.PendingEdit, null))
            {
                this.PendingEdit.DeleteColumns(index, count);
                if (this.PendingEdit.Range.IsEmpty)
                {
                    this.PendingEdit = null;
                }
            }
            this.NamedRanges.ClearFilterAt(index, count, this);
            // Pane state is optional per view, and views without one are skipped.
            foreach (SheetView2 view in this.ColumnStore.Views)
            {
                if (Object.ReferenceEquals(view.PaneState, null))
                {
                    continue;
                }
                // Only an offset lying after index moves. It moves back by the part of the removed
                // span that lies before it. With RowOffset 5, index 2 and count 2, removed is
                // min(5,4)-2 = 2, so the offset becomes 3. With index 3 and count 5, removed is
                // min(5,8)-3 = 2, so again 3.
                if (index < view.PaneState.RowOffset)
                {
                    Int32 removed = Math.Min(view.PaneState.RowOffset, index + count) - index;
                    view.PaneState.RowOffset = view.PaneState.RowOffset - removed;
                    // The offset is floored at 1, so removing everything before it never leaves
                    // zero or a negative value.
                    if (view.PaneState.RowOffset <= 0)
                    {
                        view.PaneState.RowOffset = 1;
                    }
                }
                // The anchor's Second value follows the same rule and is floored at 1 through
                // Math.Max. First is copied unchanged, and the pair is assigned back as a whole.
                if (index < view.PaneState.Anchor.Second)
                {
                    Int32 shift = Math.Min(view.PaneState.Anchor.Second, index + count) - index;
                    IntPair pair = new IntPair();
                    pair.First = view.PaneState.Anchor.First;
                    pair.Second = Math.Max(view.PaneState.Anchor.Second - shift, 1);
                    view.PaneState.Anchor = pair;
                }
            }
            // Recursing with the same arguments repeats the removal on the linked sheet, which in
            // turn passes it to its own NextSheet.
            if (!Object.ReferenceEquals(this.NextSheet, null))
            {
                this.NextSheet.AdjustLayoutAt(index, count, force);
            }
            // Unlike the cell insert and delete paths, layout is reapplied here every time, not
            // only when spans changed.
            this.Workbook2.ApplyLayout();
        }

        /// <summary>
        /// Lets Tables convert the requested block into the block that is actually shifted. Both
        /// InsertCellsShifted and DeleteCellsShifted continue with the returned range instead of
        /// their own arguments. byColumn passes the shift-direction flag through to Tables.
        /// </summary>
        public CellRange4 ResolveRange(Int32 row, Int32 column, Int32 rowCount, Int32 columnCount, Boolean byColumn)
        {
            return this.Tables.AddRange(row, column, rowCount, columnCount, byColumn);
        }

        /// <summary>
        /// Inserts a block of cells and pushes existing cells right when shiftRight is true, or
        /// down otherwise. When shifting down at the first row or end row of a table body, the
        /// method records conditional-format and validation areas on that edge before the stores
        /// shift. It extends them over the new rows afterwards, so the inserted rows pick up the
        /// table's rules. The flag returned by CellData decides whether the workbook layout is
        /// reapplied at the end.
        /// </summary>
        public void InsertCellsShifted(Int32 row, Int32 column, Int32 rowCount, Int32 columnCount, Boolean shiftRight)
        {
            // The parameters are overwritten with the normalized range, and every later call uses
            // these values.
            CellRange4 range = this.ResolveRange(row, column, rowCount, columnCount, shiftRight);
            row = range.Row;
            column = range.Column;
            rowCount = range.RowCount;
            columnCount = range.ColumnCount;
            // Pending rule extensions stay null until the first match, so the usual case allocates
            // nothing.
            List<Tuple<ConditionalFormatRule2, CellRange4>> formatUpdates = null;
            List<Tuple<DataValidation3, CellRange4>> validationUpdates = null;
            Boolean spansChanged;
            // Extending rules only happens for a downward shift when a table manager exists.
            if (!shiftRight && !Object.ReferenceEquals(this.tableManager, null))
            {
                foreach (TableModel table in this.Tables.Tables)
                {
                    CellRange4 body = table.DataBodyRange;
                    // The insert must start on the body's first row or on its EndRow and must span
                    // exactly the body's columns; otherwise this table is skipped.
                    if (range.FirstRow != body.FirstRow && range.FirstRow != body.EndRow)
                    {
                        continue;
                    }
                    if (range.FirstColumn != body.FirstColumn || range.EndColumn != body.EndColumn)
                    {
                        continue;
                    }
                    // atTop means the rows go in at the body's first row. In that case only rule
                    // areas that also begin on that row qualify.
                    Boolean atTop = (range.FirstRow == body.FirstRow);
                    // Conditional formats are examined only when cellStore2 exists.
                    if (!Object.ReferenceEquals(this.cellStore2, null))
                    {
                        foreach (ConditionalFormatRule2 rule in this.Cells2.Rules)
                        {
                            foreach (CellRange4 area in rule.Range.EnumerateRegions())
                            {
                                if (atTop && area.FirstRow != body.FirstRow)
                                {
                                    continue;
                                }
                                // An area qualifies when it reaches the body's EndRow and overlaps
                                // the body's columns. It is clipped to the body's columns and
                                // moved onto the inserted rows. For example, an area over body
                                // columns 2 to 4 with 3 rows inserted at row 10 yields an
                                // extension over columns 2 to 4 starting at row 10, 3 rows tall.
                                if (area.EndRow == body.EndRow && area.EndColumn > body.FirstColumn && area.FirstColumn < body.EndColumn)
                                {
                                    CellRange4 expanded = area;
                                    expanded.IntersectWith(body);
                                    expanded.RowCount = range.RowCount;
                                    expanded.Row = range.FirstRow;
                                    if (Object.ReferenceEquals(formatUpdates, null))
                                    {
                                        formatUpdates = new List<Tuple<ConditionalFormatRule2, CellRange4>>();
                                    }
                                    formatUpdates.Add(new Tuple<ConditionalFormatRule2, CellRange4>(rule, expanded));
                                    // Only the first qualifying area of each rule is recorded, so
                                    // a rule is extended at most once per insert.
                                    break;
                                }
                            }
                        }
                    }
                    // When dataService is null, validations are not examined and the table loop
                    // ends here.
                    if (Object.ReferenceEquals(this.dataService, null))
                    {
                        break;
                    }
                    // Validations follow the same matching and extension rule as conditional
                    // formats, with their Range2 turned into an area set first.
                    foreach (DataValidation3 validation in this.Shapes2.Rules)
                    {
                        foreach (CellRange4 area in validation.Range2.ToSet().EnumerateRegions())
                        {
                            if (atTop && area.FirstRow != body.FirstRow)
                            {
                                continue;
                            }
                            if (area.EndRow == body.EndRow && area.EndColumn > body.FirstColumn && area.FirstColumn < body.EndColumn)
                            {
                                CellRange4 expanded = area;
                                expanded.IntersectWith(body);
                                expanded.RowCount = range.RowCount;
                                expanded.Row = range.FirstRow;
                                if (Object.ReferenceEquals(validationUpdates, null))
                                {
                                    validationUpdates = new List<Tuple<DataValidation3, CellRange4>>();
                                }
                                validationUpdates.Add(new Tuple<DataValidation3, CellRange4>(validation, expanded));
                                break;
                            }
                        }
                    }
                    // Only the first table whose body edge matches the insert is handled.
                    break;
                }
            }

            // The stores shift in this order with the normalized coordinates. Only CellData's
            // result is kept, to decide on a relayout.
            this.Cells2.NotifyRangeInserted(row, column, rowCount, columnCount, shiftRight);
            this.Shapes2.InsertCells(row, column, rowCount, columnCount, shiftRight);
            spansChanged = (this.CellData.InsertCells(row, column, rowCount, columnCount, shiftRight));
            this.CellLayout.ShiftRangeUp(row, column, rowCount, columnCount, shiftRight);
            this.DirtyFlags.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.CellValues.ApplyRangeVisibility(row, column, rowCount, columnCount, shiftRight);
            this.Filters.IsRangeSelected(row, column, rowCount, columnCount, shiftRight);
            this.Pivots.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.Sparklines.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.CellStyles.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.CellFills.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.Borders.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.ChartObjects.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.CellLinks.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.Tags2.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.Tables.CopyBlock(row, column, rowCount, columnCount, shiftRight);
            this.Pictures.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.Groups.InsertCells(row, column, rowCount, columnCount, shiftRight);
            this.CellData2.CopyBlock(row, column, rowCount, columnCount, shiftRight);
            this.Errors.ApplySparklineRange(row, column, rowCount, columnCount, shiftRight);
            this.DataTables.ShiftTablesInRange(row, column, rowCount, columnCount, shiftRight);
            this.PageSetup.SetPrintRange(row, column, rowCount, columnCount, shiftRight);
            // Workbook-level objects tracked by the ObjectHelper are shifted for this sheet as
            // well.
            this.Workbook2.ObjectHelper.ShiftRangesForCellInsert(row, column, rowCount, columnCount, shiftRight, this);
            // The pending edit's range is shifted by the same block. It is dropped if that leaves
            // its range empty.
            if (!Object.ReferenceEquals(this.PendingEdit, null))
            {
                this.PendingEdit.InsertRange(new CellRange4(row, column, rowCount, columnCount), shiftRight);
                if (this.PendingEdit.Range.IsEmpty)
                {
                    this.PendingEdit = null;
                }
            }
            this.NamedRanges.ApplyRangeFilter(row, column, rowCount, columnCount, shiftRight);
            // DrawingObjects is passed true here and false on the delete path.
            this.DrawingObjects.ApplyToCell(new CellRange4(row, column, rowCount, columnCount), shiftRight, true);
            // Extensions are applied only after every store has shifted. The recorded rows are
            // already in post-insert coordinates, and adding them earlier would let the shift move
            // them again.
            if (!Object.ReferenceEquals(formatUpdates, null))
            {
                foreach (Tuple<ConditionalFormatRule2, CellRange4> update in formatUpdates)
                {
                    // The new region is merged into the rule's area set, and the result is written
                    // back through AppliesTo.
                    IntervalList areas = update.Item1.Range;
                    areas.AddRegion(update.Item2);
                    update.Item1.AppliesTo = RangeList.FromSet(areas);
                }
            }
            if (!Object.ReferenceEquals(validationUpdates, null))
            {
                foreach (Tuple<DataValidation3, CellRange4> update in validationUpdates)
                {
                    IntervalList areas = update.Item1.Range2.ToSet();
                    areas.AddRegion(update.Item2);
                    update.Item1.Range2 = RangeList.FromSet(areas);
                }
            }
            // The workbook layout is reapplied only when CellData reported a change in spans.
            if (spansChanged)
            {
                this.Workbook2.ApplyLayout();
            }
        }

        /// <summary>
        /// Removes everything inside the 1048576-by-1048576 block anchored at 0,0 from runs. If
        /// nothing is left, the list is replaced with null, so a caller sees either null or a
        /// non-empty list. A null list is left as it is.
        /// </summary>
        private static void ClipToSheetLimits(ref RunList<Int32> runs)
        {
            if (!Object.ReferenceEquals(runs, null))
            {
                runs.RemoveRegion(new CellRange4(0, 0, 1048576, 1048576));
                if (runs.IsEmpty)
                {
                    runs = null;
                }
            }
        }

        /// <summary>
        /// Deletes a block of cells and closes the gap by pulling cells left when shiftLeft is
        /// true, or up otherwise. Like InsertCellsShifted, it normalizes the block through
        /// ResolveRange and then passes the same coordinates to each store, but it does not extend
        /// any table rules. Any spans returned by NamedRanges are made visible again on ColumnAxis,
        /// and layout is reapplied only when CellData reports a change in spans.
        /// </summary>
        public void DeleteCellsShifted(Int32 row, Int32 column, Int32 rowCount, Int32 columnCount, Boolean shiftLeft)
        {
            Boolean spansChanged;
            CellRange4 range;
            range = this.ResolveRange(row, column, rowCount, columnCount, shiftLeft);
            row = range.Row;
            column = range.Column;
            rowCount = range.RowCount;
            columnCount = range.ColumnCount;
            // As with inserts, Cells2 and Shapes2 are notified before CellData, and the remaining
            // stores follow with identical arguments.
            this.Cells2.NotifyRangeDeleted(row, column, rowCount, columnCount, shiftLeft);
            this.Shapes2.DeleteCells(row, column, rowCount, columnCount, shiftLeft);
            spansChanged = (this.CellData.DeleteCells(row, column, rowCount, columnCount, shiftLeft));
            this.CellLayout.ShiftRangeLeft(row, column, rowCount, columnCount, shiftLeft);
            this.DirtyFlags.RemoveCells(row, column, rowCount, columnCount, shiftLeft);
            this.CellValues.GetVisibleRanges(row, column, rowCount, columnCount, shiftLeft);
            this.Filters.HasSelectionIn(row, column, rowCount, columnCount, shiftLeft);
            this.Pivots.RemoveCells(row, column, rowCount, columnCount, shiftLeft);
            this.Sparklines.RemoveCells(row, column, rowCount, columnCount, shiftLeft);
            this.CellStyles.RemoveCells(row, column, rowCount, columnCount, shiftLeft);
            this.CellFills.RemoveCells(row, column, rowCount, columnCount, shiftLeft);
            this.Borders.RemoveCells(row, column, rowCount, columnCount, shiftLeft);
            this.ChartObjects.RemoveCells(row, column, rowCount, columnCount, shiftLeft);
            this.CellLinks.RemoveCells(row, column, rowCount, columnCount, shiftLeft);
            this.Tags2.RemoveCells(row, column, rowCount, columnCount, shiftLeft);
            this.Tables.MoveBlock(row, column, rowCount, columnCount, shiftLeft);
            this.Pictures.DeleteCells(row, column, rowCount, columnCount, shiftLeft);
            this.Groups.DeleteCells(row, column, rowCount, columnCount, shiftLeft);
            this.CellData2.MoveBlock(row, column, rowCount, columnCount, shiftLeft);
            this.DataTables.CollapseTablesInRange(row, column, rowCount, columnCount, shiftLeft);
            this.PageSetup.SetPrintTitles(row, column, rowCount, columnCount, shiftLeft);
            this.Workbook2.ObjectHelper.ShiftRangesForCellDelete(row, column, rowCount, columnCount, shiftLeft, this);
            // If the deletion removes the pending edit's whole range, the edit is discarded.
            if (!Object.ReferenceEquals(this.PendingEdit, null))
            {
                this.PendingEdit.DeleteRange(new CellRange4(row, column, rowCount, columnCount), shiftLeft);
                if (this.PendingEdit.Range.IsEmpty)
                {
                    this.PendingEdit = null;
                }
            }
            // NamedRanges may return spans that should be shown again after the delete. Null means
            // there are none. Otherwise SetHidden with false clears their hidden state on
            // ColumnAxis.
            IEnumerable<IndexSpan> enumerable = (this.NamedRanges.GetFilteredCells(row, column, rowCount, columnCount, shiftLeft));
            if (!Object.ReferenceEquals(enumerable, null))
            {
                this.ColumnAxis.SetHidden(enumerable, false);
            }
            this.DrawingObjects.ApplyToCell(new CellRange4(row, column, rowCount, columnCount), shiftLeft, false);
            if (spansChanged)
            {
                this.Workbook2.ApplyLayout();
            }
        }

        /// <summary>
        /// Inserts a batch of ranges and returns false for a null or empty batch. All ranges must
        /// share one kind (cells, rows or columns) and must not overlap; otherwise
        /// InvalidOperationException is thrown before anything changes. direction only matters for
        /// cell ranges. When an operation runs, the result is true.
        /// </summary>
        public Boolean Insert(IEnumerable<CellRange4> enumerable, InsertShiftDirection direction = InsertShiftDirection.Auto)
        {
            RangeKind kind;
            if (Object.ReferenceEquals(enumerable, null) || !(enumerable.Any()))
            {
                return false;
            }
            // GetKinds combines the kinds of all ranges as flags, so a mixed batch comes back as a
            // combined value such as Cell | Column.
            kind = (RangeKinds.GetKinds(enumerable));
            switch (kind)
            {
            // Only a pure Row, Column or Cell kind gets past this switch without an exception.
            case RangeKind.Row:
            case RangeKind.Column:
                break;
            default:
                if (kind != RangeKind.Cell)
                {
                    throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperationSelectionMixed2);
                }
                break;
            }
            // The overlap check covers the whole batch, because each range is later applied on its
            // own and overlapping ranges would be shifted twice.
            if (RangeKinds.HasOverlap(enumerable))
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperationSelectionOverlapping2);
            }
            // Cell, Row and Column each go to their handler and return true. Any other kind falls
            // through to false.
            switch (kind)
            {
            case RangeKind.None:
            case RangeKind.Cell | RangeKind.Column:
            case RangeKind.Row | RangeKind.Column:
            case RangeKind.Cell | RangeKind.Row | RangeKind.Column:
            case RangeKind.Sheet:
                break;
            case RangeKind.Cell:
                InsertCells(enumerable, direction);
                return true;
            case RangeKind.Row:
                this.InsertRows(enumerable);
                return true;
            case RangeKind.Column:
                this.InsertColumns(enumerable);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes a batch of ranges, with the same rules as Insert, except that an invalid batch
        /// raises NotSupportedException. A null or empty batch returns false without touching
        /// anything.
        /// </summary>
        public Boolean Delete(IEnumerable<CellRange4> enumerable, DeleteShiftDirection direction = DeleteShiftDirection.Auto)
        {
            RangeKind kind;
            if (Object.ReferenceEquals(enumerable, null) || !(enumerable.Any()))
            {
                return false;
            }
            // shapes may be null. When it exists, it is given the batch before validation, so this
            // call happens even if a check below then throws.
            if (!Object.ReferenceEquals(this.shapes, null))
            {
                this.shapes.ResetRangeOverlap(enumerable);
            }
            kind = (RangeKinds.GetKinds(enumerable));
            switch (kind)
            {
            case RangeKind.Row:
            case RangeKind.Column:
                break;
            default:
                if (kind != RangeKind.Cell)
                {
                    throw new NotSupportedException(ResourceStrings.ExceptionInvalidOperationSelectionMixed2);
                }
                break;
            }
            if (RangeKinds.HasOverlap(enumerable))
            {
                throw new NotSupportedException(ResourceStrings.ExceptionInvalidOperationSelectionOverlapping2);
            }
            switch (kind)
            {
            case RangeKind.None:
            case RangeKind.Cell | RangeKind.Column:
            case RangeKind.Row | RangeKind.Column:
            case RangeKind.Cell | RangeKind.Row | RangeKind.Column:
            case RangeKind.Sheet:
                break;
            case RangeKind.Cell:
                this.DeleteCells(enumerable, direction);
                return true;
            case RangeKind.Row:
                this.DeleteRows(enumerable);
                return true;
            case RangeKind.Column:
                this.DeleteColumns(enumerable);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Sorts the row ranges by LambdaCache.GetRowStart and inserts from the last one back to
        /// the first. Inserting further down never moves ranges that are still waiting above it.
        /// The whole batch runs inside one calculation scope taken from the workbook's engine.
        /// </summary>
        private void InsertRows(IEnumerable<CellRange4> enumerable)
        {
            List<CellRange4> list0;
            // The key delegate is created on first use and cached in a static LambdaCache field,
            // and later calls reuse it.
            list0 = System.Linq.Enumerable.ToList<CellRange4>(System.Linq.Enumerable.OrderBy<CellRange4, Int32>(enumerable, LambdaCache.RowStartKey ?? (LambdaCache.RowStartKey = new Func<CellRange4, Int32>(LambdaCache.Instance.GetRowStart))));
            using (this.Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                for (Int32 i = list0.Count - 1; i >= 0; i--)
                {
                    this.InsertRows(list0[i].Row, list0[i].RowCount, false);
                }
            }
        }

        /// <summary>
        /// Deletes row ranges from the bottom up, ordered by LambdaCache.GetRowEnd. For ranges at
        /// rows 2 to 3 and 10 to 11, deleting 10 to 11 first leaves 2 to 3 in place. The opposite
        /// order would move the second range up to rows 8 to 9 before it is removed.
        /// </summary>
        private void DeleteRows(IEnumerable<CellRange4> enumerable)
        {
            List<CellRange4> list0;
            list0 = System.Linq.Enumerable.ToList<CellRange4>(System.Linq.Enumerable.OrderBy<CellRange4, Int32>(enumerable, LambdaCache.RowEndKey ?? (LambdaCache.RowEndKey = new Func<CellRange4, Int32>(LambdaCache.Instance.GetRowEnd))));
            using (this.Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                for (Int32 i = list0.Count - 1; i >= 0; i--)
                {
                    this.DeleteRows(list0[i].Row, list0[i].RowCount, false);
                }
            }
        }

        /// <summary>
        /// Inserts column ranges from right to left, ordered by LambdaCache.GetColumnStart, in one
        /// calculation scope, for the same reason as InsertRows.
        /// </summary>
        private void InsertColumns(IEnumerable<CellRange4> enumerable)
        {
            List<CellRange4> list0;
            list0 = System.Linq.Enumerable.ToList<CellRange4>(System.Linq.Enumerable.OrderBy<CellRange4, Int32>(enumerable, LambdaCache.ColumnStartKey ?? (LambdaCache.ColumnStartKey = new Func<CellRange4, Int32>(LambdaCache.Instance.GetColumnStart))));
            using (this.Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                for (Int32 i = list0.Count - 1; i >= 0; i--)
                {
                    this.InsertColumns(list0[i].Column, list0[i].ColumnCount, false);
                }
            }
        }

        /// <summary>
        /// Deletes column ranges from right to left through AdjustLayoutAt. force is false, so
        /// CanDeleteRowsAt is consulted for each range and may throw partway through the batch.
        /// </summary>
        private void DeleteColumns(IEnumerable<CellRange4> enumerable)
        {
            List<CellRange4> list0;
            list0 = System.Linq.Enumerable.ToList<CellRange4>(System.Linq.Enumerable.OrderBy<CellRange4, Int32>(enumerable, LambdaCache.ColumnEndKey ?? (LambdaCache.ColumnEndKey = new Func<CellRange4, Int32>(LambdaCache.Instance.GetColumnEnd))));
            using (this.Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                for (Int32 i = list0.Count - 1; i >= 0; i--)
                {
                    this.AdjustLayoutAt(list0[i].Column, list0[i].ColumnCount, false);
                }
            }
        }

        /// <summary>
        /// Inserts a batch of cell blocks. The method resolves Auto to a concrete direction, checks
        /// every block, sorts the batch along the shift axis, and then shifts each block with
        /// InsertCellsShifted from the largest key down, inside one calculation scope.
        /// </summary>
        private void InsertCells(IEnumerable<CellRange4> enumerable, InsertShiftDirection direction)
        {
            List<CellRange4> list0;
            // Auto is decided by the first range only. Taller than wide shifts right, and anything
            // else, ties included, shifts down. A 3x1 block goes right, while 2x2 and 1x3 go down.
            if (direction == InsertShiftDirection.Auto)
            {
                CellRange4 first = System.Linq.Enumerable.First<CellRange4>(enumerable);
                if (first.RowCount > first.ColumnCount)
                {
                    direction = InsertShiftDirection.Right;
                }
                else
                {
                    direction = InsertShiftDirection.Down;
                }
            }
            // Every range is checked before any is inserted, so a rejected batch leaves the sheet
            // unchanged. For a refused range, the checks below run in order only to choose the
            // error message. If none of them fails, the generic message is thrown.
            foreach (CellRange4 range in enumerable)
            {
                if (this.CanInsertRange(range, direction == InsertShiftDirection.Right))
                {
                    continue;
                }
                if (!this.Tables.TryAddTable(range, direction == InsertShiftDirection.Right))
                {
                    throw new InvalidOperationException(WorkbookMessages.InsertCellsInTableExceptionFor(this.Workbook2.Culture.cc));
                }
                if (!this.DataTables.CanInsertCells(range, direction == InsertShiftDirection.Right))
                {
                    throw new InvalidOperationException(WorkbookMessages.InsertCellsInPivotTableExceptionFor(this.Workbook2.Culture.cc));
                }
                if (!this.NamedRanges.SetRangeHidden(range, direction == InsertShiftDirection.Right))
                {
                    throw new InvalidOperationException(WorkbookMessages.InsertCellsInFilterRangeExceptionFor(this.Workbook2.Culture.cc));
                }
                if (!this.CellData.CanResizeRange(range, direction == InsertShiftDirection.Right))
                {
                    throw new InvalidOperationException(WorkbookMessages.InsertCellsInMergeCellOrFormulaRangeExceptionFor(this.Workbook2.Culture.cc));
                }
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }
            list0 = null;
            // The sort key follows the shift axis: the LambdaCache key for columns when shifting
            // right and for rows when shifting down. The loop then starts from the largest key.
            if (direction == InsertShiftDirection.Right)
            {
                list0 = System.Linq.Enumerable.ToList<CellRange4>(System.Linq.Enumerable.OrderBy<CellRange4, Int32>(enumerable, LambdaCache.RowKey ?? (LambdaCache.RowKey = new Func<CellRange4, Int32>(LambdaCache.Instance.GetColumnSpanEnd))));
            }
            else
            {
                list0 = System.Linq.Enumerable.ToList<CellRange4>(System.Linq.Enumerable.OrderBy<CellRange4, Int32>(enumerable, LambdaCache.ColumnKey ?? (LambdaCache.ColumnKey = new Func<CellRange4, Int32>(LambdaCache.Instance.GetRowSpanEnd))));
            }
            using (this.Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                for (Int32 i = list0.Count - 1; i >= 0; i--)
                {
                    CellRange4 range = list0[i];
                    this.InsertCellsShifted(range.Row, range.Column, range.RowCount, range.ColumnCount, direction == InsertShiftDirection.Right);
                }
            }
        }

        /// <summary>
        /// Deletes a batch of cell blocks. It mirrors InsertCells: it resolves Auto, checks every
        /// range through CanDeleteRange before changing anything, sorts along the shift axis, and
        /// then applies DeleteCellsShifted from the largest key down inside one calculation scope.
        /// </summary>
        private void DeleteCells(IEnumerable<CellRange4> enumerable, DeleteShiftDirection direction)
        {
            List<CellRange4> list0;
            // Auto is decided by the first range. Taller than wide shifts left, and anything else,
            // ties included, shifts up. A 4x2 block shifts left, and a 2x2 block shifts up.
            if (direction == DeleteShiftDirection.Auto)
            {
                CellRange4 first = System.Linq.Enumerable.First<CellRange4>(enumerable);
                if (first.RowCount > first.ColumnCount)
                {
                    direction = DeleteShiftDirection.Left;
                }
                else
                {
                    direction = DeleteShiftDirection.Up;
                }
            }
            // As with inserts, the specific checks only choose which error message is thrown for a
            // refused range. The first failing check wins, and the generic message is the
            // fallback.
            foreach (CellRange4 range in enumerable)
            {
                if (this.CanDeleteRange(range, direction == DeleteShiftDirection.Left))
                {
                    continue;
                }
                if (!this.Tables.TryRemoveTable(range, direction == DeleteShiftDirection.Left))
                {
                    throw new InvalidOperationException(WorkbookMessages.DeleteCellsInTableExceptionFor(this.Workbook2.Culture.cc));
                }
                if (!this.DataTables.CanDeleteCells(range, direction == DeleteShiftDirection.Left))
                {
                    throw new InvalidOperationException(WorkbookMessages.DeleteCellsInPivotTableExceptionFor(this.Workbook2.Culture.cc));
                }
                if (!this.NamedRanges.SetRangeShown(range, direction == DeleteShiftDirection.Left))
                {
                    throw new InvalidOperationException(WorkbookMessages.DeleteCellsInFilterRangeExceptionFor(this.Workbook2.Culture.cc));
                }
                if (!this.CellData.CanResizeRangeChecked(range, direction == DeleteShiftDirection.Left))
                {
                    throw new InvalidOperationException(WorkbookMessages.DeleteCellsInMergeCellOrFormulaRangeExceptionFor(this.Workbook2.Culture.cc));
                }
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }
            list0 = null;
            // Ranges are sorted by the LambdaCache key for the shift axis, and the loop deletes
            // the range with the largest key first.
            if (direction == DeleteShiftDirection.Left)
            {
                list0 = System.Linq.Enumerable.ToList<CellRange4>(System.Linq.Enumerable.OrderBy<CellRange4, Int32>(enumerable, LambdaCache.RowSortKey ?? (LambdaCache.RowSortKey = new Func<CellRange4, Int32>(LambdaCache.Instance.GetColumnFromRange))));
            }
            else
            {
                list0 = System.Linq.Enumerable.ToList<CellRange4>(System.Linq.Enumerable.OrderBy<CellRange4, Int32>(enumerable, LambdaCache.ColumnSortKey ?? (LambdaCache.ColumnSortKey = new Func<CellRange4, Int32>(LambdaCache.Instance.GetRowFromRange))));
            }
            using (this.Workbook2.CalculationEngine.CreateCalcScope(true, true))
            {
                for (Int32 i = list0.Count - 1; i >= 0; i--)
                {
                    CellRange4 range = list0[i];
                    this.DeleteCellsShifted(range.Row, range.Column, range.RowCount, range.ColumnCount, direction == DeleteShiftDirection.Left);
                }
            }
        }

        /// <summary>
        /// Both CellData and DataTables must accept the tiled copy. Because of the short-circuit,
        /// DataTables is asked only when CellData has already agreed.
        /// </summary>
        private Boolean CanCopyRange(CellRange4 source, CellRange4 destination, Worksheet3 target)
        {
            return this.CellData.CopyRange(source, destination, target.CellData) && this.DataTables.CanCopyRange(source, destination, target.DataTables);
        }

        /// <summary>
        /// Same two-part check for a copy placed at row and column, with the same short-circuit
        /// order.
        /// </summary>
        private Boolean CanCopyAt(CellRange4 source, Int32 row, Int32 column, Worksheet3 target)
        {
            return this.CellData.CopyRangeTo(source, row, column, target.CellData) && this.DataTables.CanCopyRange(source, row, column, target.DataTables);
        }

        /// <summary>
        /// Checks a move: both CellData and DataTables must allow it, and DataTables is asked only
        /// after CellData agrees.
        /// </summary>
        private Boolean CanPasteAt(CellRange4 source, Int32 row, Int32 column, Worksheet3 target)
        {
            return this.CellData.CanMoveAcross(source, row, column, target.CellData) && this.DataTables.CanMoveRange(source, row, column, target.DataTables);
        }

        /// <summary>
        /// obj must be a Worksheet3, because the explicit cast throws InvalidCastException
        /// otherwise. The positional Copy either returns true or throws, so this method returns
        /// true whenever it returns.
        /// </summary>
        public Boolean CopyFormatsAndColumnWidths(CellRange4 source, Int32 row, Int32 column, Object obj)
        {
            Boolean result;
            result = (this.Copy(source, row, column, (Worksheet3)obj, PasteType.Formats | PasteType.ColumnWidths));
            return result;
        }

        /// <summary>
        /// Same as CopyFormatsAndColumnWidths, but it copies row heights alongside formats.
        /// </summary>
        public Boolean CopyFormatsAndRowHeights(CellRange4 source, Int32 row, Int32 column, Object obj)
        {
            Boolean result;
            result = (this.Copy(source, row, column, (Worksheet3)obj, PasteType.Formats | PasteType.RowHeights));
            return result;
        }

        /// <summary>
        /// Copies source into destination, repeating the source as a tile when destination is an
        /// exact multiple of it. Which parts are copied depends on the pasteType flags: values and
        /// formulas, formats, number formats alone, row heights and column widths. Calculation in
        /// the target workbook is switched off during the copy unless values are pasted. Names
        /// referenced by the copied content are collected and copied at the end, and the affected
        /// rectangle is then reported to the calculation options.
        /// </summary>
        public void Copy(CellRange4 source, CellRange4 destination, Worksheet3 target, PasteType pasteType = PasteType.Default)
        {
            // A 1x1 destination, or one that is not an exact multiple of source, is reduced to the
            // source size. With a 2x3 source, a 4x6 destination stays as it is and gets 2x2 tiles.
            // A 5x6 destination fails 5 % 2 and becomes 2x3, and so does a 1x1 destination.
            if (destination.RowCount == 1 && destination.ColumnCount == 1 || destination.RowCount % source.RowCount != 0 || destination.ColumnCount % source.ColumnCount != 0)
            {
                destination.RowCount = source.RowCount;
                destination.ColumnCount = source.ColumnCount;
            }
            if (!this.CanCopyRange(source, destination, target))
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }
            // Calculation is suspended only when values are not pasted and the target workbook
            // currently calculates. The same flag later decides whether it is switched back on.
            Boolean pasteValues = ((pasteType & PasteType.Values) == PasteType.Values);
            Boolean suspendCalculation = (!pasteValues && target.Workbook2.EnableCalculation);
            if (suspendCalculation)
            {
                target.Workbook2.EnableCalculation = false;
            }
            Boolean sameWorkbook = (Object.ReferenceEquals(this.Workbook2, target.Workbook2));
            Boolean pasteFormulas = ((pasteType & PasteType.Formulas) == PasteType.Formulas);
            // Across workbooks, fresh row and column index maps and a shared-string map are set up
            // for this copy and cleared at the end. If formulas are pasted, WarnInvalidFormulas
            // also runs over the source block.
            if (!sameWorkbook)
            {
                this.RowIndexMap = new Dictionary<Int32, Int32>();
                this.ColumnIndexMap = new Dictionary<Int32, Int32>();
                this.sharedStrings = new Dictionary<String, String>();
                if (pasteFormulas)
                {
                    this.WarnInvalidFormulas(this, target.Workbook2, source);
                }
            }
            // pendingMap is cleared before and after the copy, so nothing from an earlier
            // operation carries over.
            this.pendingMap.Clear();
            // The registry collects names referenced by copied rules and formulas.
            // CopyDefinedNames later uses it to bring the matching definitions to the target.
            NameRegistry names = new NameRegistry();
            Boolean pasteFormats = ((pasteType & PasteType.Formats) == PasteType.Formats);
            // These stores are copied before any cell contents when formats are requested, and
            // they may add names to the registry.
            if (pasteFormats)
            {
                this.Cells2.NotifyRangeMoved(names, source, destination, target.Cells2);
                this.Shapes2.RefreshCopiedRange(names, source, destination, target.Shapes2);
                this.Pictures.CopyRange(source, destination, target.Pictures);
                this.Groups.CopyRange(source, destination, target.Groups);
                this.CellData2.Copy(source, destination, target.CellData2);
            }
            Boolean formulasChanged = false;
            if (pasteFormulas)
            {
                // Every name that formulas in the source block use is registered, so its
                // definition follows the formulas to the target.
                foreach (String name in this.CalculationOptions.GetUsedFieldNames(source))
                {
                    names.Names.Add(name);
                }
            }
            // The non-short-circuit | evaluates both flags and gives the same result as ||.
            // formulasChanged stays false when neither values nor formulas are pasted.
            if (pasteValues | pasteFormulas)
            {
                formulasChanged = (this.CellData.CopyRangeTiled(source, destination, target.CellData, pasteValues, pasteFormulas));
            }
            // The full format copy covers styles, fills, links, tags, bindings, tables, names and
            // errors, and ends with CellData.CopyCells.
            if (pasteFormats)
            {
                this.CellValues.Copy(source, destination, target.CellValues);
                this.Filters.CopySelectionRange(source, destination, target.Filters);
                this.Pivots.CopyTiled(source, destination, target.Pivots);
                this.Sparklines.CopyTiled(source, destination, target.Sparklines);
                this.CellStyles.CopyTiled(source, destination, target.CellStyles);
                this.CellFills.CopyTiled(source, destination, target.CellFills);
                this.CellLinks.CopyTiled(source, destination, target.CellLinks);
                this.Tags2.CopyTiled(source, destination, target.Tags2);
                this.Bindings.CopyTiled(source, destination, target.Bindings);
                this.DataTables.Copy(source, destination, target.DataTables);
                this.Workbook2.ObjectHelper.ResetRange(source, destination, (Worksheet4)this);
                this.Tables.Copy(source, destination, target.Tables);
                this.NamedRanges.Copy(source, destination, target.NamedRanges);
                this.Errors.Copy(source, destination, target.Errors);
                this.CellData.CopyCells(source, destination, target.CellData);
            }
            else if ((pasteType & PasteType.NumberFormats) == PasteType.NumberFormats)
            {
                if (!sameWorkbook)
                {
                    this.CellValues.Copy(source, destination, target.CellValues);
                }
                RunList<String> formats = (this.GetNumberFormats(source));
                RunList<String> copied = (new RunList<String>());
                formats.CopyRegionInto(source, destination, copied);
                target.CellValues.SetNames(copied);
            }
            // Row heights come along either with formats over entire rows or through the
            // RowHeights flag. The tiled form passes both source and destination lengths to
            // ColumnAxis.
            if ((pasteFormats && source.IsEntireRow) || (pasteType & PasteType.RowHeights) == PasteType.RowHeights)
            {
                this.ColumnAxis.Copy(source.FirstRow, source.RowCount, destination.Row, destination.RowCount, target.ColumnAxis);
            }
            if ((pasteFormats && source.IsEntireColumn) || (pasteType & PasteType.ColumnWidths) == PasteType.ColumnWidths)
            {
                this.ColumnAxis2.Copy(source.FirstColumn, source.ColumnCount, destination.Column, destination.ColumnCount, target.ColumnAxis2);
            }
            this.CopyDefinedNames(target, names);
            // Calculation is switched back on before the changed rectangle is reported.
            if (suspendCalculation)
            {
                target.Workbook2.EnableCalculation = true;
            }
            // Within one workbook the change is reported through this sheet's CalculationOptions;
            // otherwise the target's receives it.
            if (formulasChanged)
            {
                if (sameWorkbook)
                {
                    this.CalculationOptions.NotifyRectChanged(destination);
                }
                else
                {
                    target.CalculationOptions.NotifyRectChanged(destination);
                }
            }
            // Shapes are tiled last, and only when formats are pasted and this sheet has a shapes
            // collection.
            if (!Object.ReferenceEquals(this.shapes, null) && pasteFormats)
            {
                this.shapes.TileShapesAcrossRange(source, destination, target, false);
            }
            // The cross-workbook maps are nulled so that no later operation sees stale entries.
            if (!sameWorkbook)
            {
                this.RowIndexMap = null;
                this.sharedStrings = null;
                this.ColumnIndexMap = null;
            }
            this.pendingMap.Clear();
        }

        /// <summary>
        /// Copies source to a block of the same size with its top-left corner at row and column.
        /// The flow is the same as the tiled Copy, but without tiling. The index and shared-string
        /// maps are set up on every call, not only across workbooks. The method returns true or
        /// throws InvalidOperationException when CanCopyAt refuses.
        /// </summary>
        public Boolean Copy(CellRange4 source, Int32 row, Int32 column, Worksheet3 target, PasteType pasteType = PasteType.Default)
        {
            if (!this.CanCopyAt(source, row, column, target))
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }
            Boolean pasteValues = ((pasteType & PasteType.Values) == PasteType.Values);
            Boolean suspendCalculation = (!pasteValues && target.Workbook2.EnableCalculation);
            if (suspendCalculation)
            {
                target.Workbook2.EnableCalculation = false;
            }
            // The destination always has the source's size, so this form never tiles.
            CellRange4 destination = new CellRange4(row, column, source.RowCount, source.ColumnCount);
            Boolean sameWorkbook = (Object.ReferenceEquals(this.Workbook2, target.Workbook2));
            Boolean pasteFormulas = ((pasteType & PasteType.Formulas) == PasteType.Formulas);
            // WarnInvalidFormulas runs only for a cross-workbook copy that includes formulas.
            if (!sameWorkbook && pasteFormulas)
            {
                this.WarnInvalidFormulas(this, target.Workbook2, source);
            }
            // These maps are allocated for any copy and are nulled again at the end.
            this.RowIndexMap = new Dictionary<Int32, Int32>();
            this.ColumnIndexMap = new Dictionary<Int32, Int32>();
            this.sharedStrings = new Dictionary<String, String>();
            this.pendingMap.Clear();
            NameRegistry names = new NameRegistry();
            Boolean pasteFormats = ((pasteType & PasteType.Formats) == PasteType.Formats);
            if (pasteFormats)
            {
                this.Cells2.NotifyRangeCopied(names, source, row, column, target.Cells2);
                this.Shapes2.RefreshCopiedRange(names, source, row, column, target.Shapes2);
                this.Pictures.CopyRange(source, row, column, target.Pictures);
                this.Groups.CopyRange(source, row, column, target.Groups);
                this.CellData2.Copy(source, row, column, target.CellData2);
            }
            Boolean formulasChanged = false;
            if (pasteFormulas)
            {
                foreach (String name in this.CalculationOptions.GetUsedFieldNames(source))
                {
                    names.Names.Add(name);
                }
            }
            if (pasteValues | pasteFormulas)
            {
                formulasChanged = (this.CellData.CopyRangeTiled(source, destination, target.CellData, pasteValues, pasteFormulas));
            }
            if (pasteFormats)
            {
                this.CellValues.Copy(source, row, column, target.CellValues);
                this.Filters.CopySelectionAt(source, row, column, target.Filters);
                this.Pivots.CopyRectTo(source, row, column, target.Pivots);
                this.Sparklines.CopyRectTo(source, row, column, target.Sparklines);
                this.CellStyles.CopyRectTo(source, row, column, target.CellStyles);
                this.CellFills.CopyRectTo(source, row, column, target.CellFills);
                this.CellLinks.CopyRectTo(source, row, column, target.CellLinks);
                this.Tags2.CopyRectTo(source, row, column, target.Tags2);
                this.Bindings.CopyRectTo(source, row, column, target.Bindings);
                this.Tables.Copy(source, row, column, target.Tables);
                this.DataTables.Copy(source, row, column, target.DataTables);
                this.Workbook2.ObjectHelper.ResetRange(source, row, column, (Worksheet4)this);
                this.NamedRanges.Copy(source, row, column, target.NamedRanges);
                this.Errors.Copy(source, row, column, target.Errors);
                this.CellData.CopyCellsTo(source, row, column, target.CellData);
            }
            else if ((pasteType & PasteType.NumberFormats) == PasteType.NumberFormats)
            {
                // Number formats are shifted by the distance between the corners. A source at row
                // 2, column 3 pasted at row 10, column 5 moves them 8 rows down and 2 columns
                // right.
                this.CellValues.Copy(source, row, column, target.CellValues);
                RunList<String> formats = (this.GetNumberFormats(source));
                formats.OffsetRows(row - source.Row, column - source.Column);
                target.CellValues.SetNames(formats);
            }
            if ((pasteFormats && source.IsEntireRow) || (pasteType & PasteType.RowHeights) == PasteType.RowHeights)
            {
                this.ColumnAxis.Copy(source.FirstRow, source.RowCount, row, target.ColumnAxis);
            }
            if ((pasteFormats && source.IsEntireColumn) || (pasteType & PasteType.ColumnWidths) == PasteType.ColumnWidths)
            {
                this.ColumnAxis2.Copy(source.FirstColumn, source.ColumnCount, column, target.ColumnAxis2);
            }
            this.CopyDefinedNames(target, names);
            if (suspendCalculation)
            {
                target.Workbook2.EnableCalculation = true;
            }
            if (formulasChanged)
            {
                if (sameWorkbook)
                {
                    this.CalculationOptions.NotifyRectChanged(destination);
                }
                else
                {
                    target.CalculationOptions.NotifyRectChanged(destination);
                }
            }
            // Shapes are pasted with false as the final argument; the move path in PasteRange
            // passes true.
            if (!Object.ReferenceEquals(this.shapes, null) && pasteFormats)
            {
                this.shapes.PasteShapesAt(source, row, column, target, false);
            }
            this.RowIndexMap = null;
            this.sharedStrings = null;
            this.ColumnIndexMap = null;
            this.pendingMap.Clear();
            return true;
        }
        
        /// <summary>
        /// Moves source to the block at row and column in target. It uses the CutRectTo and
        /// MoveRange operations where Copy uses copy operations, and needs no index maps.
        /// PasteCells always runs, whatever the flags, and its result decides whether both the
        /// source rectangle and the destination are reported as changed. Returns true, or throws
        /// when CanPasteAt refuses.
        /// </summary>
        public Boolean PasteRange(CellRange4 source, Int32 row, Int32 column, Worksheet3 target, PasteType pasteType = PasteType.Default)
        {
            if (!this.CanPasteAt(source, row, column, target))
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }
            Boolean pasteValues = ((pasteType & PasteType.Values) == PasteType.Values);
            Boolean suspendCalculation = (!pasteValues && target.Workbook2.EnableCalculation);
            if (suspendCalculation)
            {
                target.Workbook2.EnableCalculation = false;
            }
            this.pendingMap.Clear();
            NameRegistry names = new NameRegistry();
            Boolean pasteFormats = ((pasteType & PasteType.Formats) == PasteType.Formats);
            if (pasteFormats)
            {
                // With formats, rules, validations, pictures, groups and CellData2 are moved first
                // and may register names.
                this.Cells2.NotifyRangeMovedTo(names, source, row, column, target.Cells2);
                this.Shapes2.RefreshDependents(names, source, row, column, target.Shapes2);
                this.Pictures.MoveRange(source, row, column, target.Pictures);
                this.Groups.MoveRange(source, row, column, target.Groups);
                this.CellData2.Move(source, row, column, target.CellData2);
            }
            Boolean pasteFormulas = ((pasteType & PasteType.Formulas) == PasteType.Formulas);
            if (pasteFormulas)
            {
                foreach (String name in this.CalculationOptions.GetUsedFieldNames(source))
                {
                    names.Names.Add(name);
                }
            }
            Boolean formulasChanged = (this.CellData.PasteCells(source, row, column, target.CellData, pasteValues, pasteFormulas));
            if (pasteFormats)
            {
                // Cell styles and filter selection are carried over only when HasTableConflict
                // finds no conflict. The table itself is moved in either case.
                if (!this.HasTableConflict(source, new CellRange4(row, column, source.RowCount, source.ColumnCount), target))
                {
                    this.CellValues.CopyRangeStyles(source, row, column, target.CellValues);
                    this.Filters.CopySelection(source, row, column, target.Filters);
                }
                this.Tables.Move(source, row, column, target.Tables);
                this.Pivots.CutRectTo(source, row, column, target.Pivots);
                this.Sparklines.CutRectTo(source, row, column, target.Sparklines);
                this.CellStyles.CutRectTo(source, row, column, target.CellStyles);
                this.CellFills.CutRectTo(source, row, column, target.CellFills);
                this.CellLinks.CutRectTo(source, row, column, target.CellLinks);
                this.Tags2.CutRectTo(source, row, column, target.Tags2);
                this.Bindings.CutRectTo(source, row, column, target.Bindings);
                this.DataTables.MoveRange(source, row, column, target.DataTables);
                this.Workbook2.ObjectHelper.ClearRange(source, row, column, this);
                this.NamedRanges.CopyFilterSettings(source, row, column, this, target);
                this.Errors.CopySparklineSettings(source, row, column, target.Errors);
                this.CellData.CopyFormats(source, row, column, target.CellData);
                this.SheetComments.OnRangeMoved(source, row, column, target.SheetComments);
            }
            // Here shapes are moved before row heights and column widths are copied, and true
            // marks the operation as a move.
            if (!Object.ReferenceEquals(this.shapes, null) && pasteFormats)
            {
                this.shapes.PasteShapesAt(source, row, column, target, true);
            }
            if ((pasteFormats && source.IsEntireRow) || (pasteType & PasteType.RowHeights) == PasteType.RowHeights)
            {
                this.ColumnAxis.Copy(source.FirstRow, source.RowCount, row, target.ColumnAxis);
            }
            if ((pasteFormats && source.IsEntireColumn) || (pasteType & PasteType.ColumnWidths) == PasteType.ColumnWidths)
            {
                this.ColumnAxis2.Copy(source.FirstColumn, source.ColumnCount, column, target.ColumnAxis2);
            }
            this.CopyDefinedNames(target, names);
            if (suspendCalculation)
            {
                target.Workbook2.EnableCalculation = true;
            }
            // A move changes both places, so the source rectangle is reported on this sheet and
            // the destination on the target.
            if (formulasChanged)
            {
                this.CalculationOptions.NotifyRectChanged(source);
                CellRange4 destination = (new CellRange4(row, column, source.RowCount, source.ColumnCount));
                target.CalculationOptions.NotifyRectChanged(destination);
            }
            this.pendingMap.Clear();
            return true;
        }

        /// <summary>
        /// For each collected name, the sheet-level collection of the target is tried first. If the
        /// target lacks the name and this sheet defines it, a clone is added there. Otherwise the
        /// workbook-level collections are tried the same way. A name that the target already has is
        /// never overwritten, and a name found in neither source collection is skipped.
        /// </summary>
        private void CopyDefinedNames(Worksheet3 target, NameRegistry names)
        {
            foreach (String name in names.Names)
            {
                Boolean copied = false;
                if (!target.CalculationOptions.Workbook.Contains(name))
                {
                    ViewState2 sheetName = this.CalculationOptions.Workbook[name];
                    if (!Object.ReferenceEquals(sheetName, null))
                    {
                        target.CalculationOptions.Workbook.Add(sheetName.Clone());
                        copied = true;
                    }
                }
                if (!copied && !target.Workbook2.CalculationEngine.Workbook.Contains(name))
                {
                    ViewState2 workbookName = this.Workbook2.CalculationEngine.Workbook[name];
                    if (!Object.ReferenceEquals(workbookName, null))
                    {
                        target.Workbook2.CalculationEngine.Workbook.Add(workbookName.Clone());
                        copied = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when some table on this sheet contains source without being equal to it,
        /// and destination does not intersect the target's drawing object areas. Only the first
        /// such table is needed, and the method returns immediately.
        /// </summary>
        private Boolean HasTableConflict(CellRange4 source, CellRange4 destination, Worksheet3 target)
        {
            IntervalList drawingAreas;
            drawingAreas = (target.GetDrawingObjects());
            foreach (TableModel table in this.Tables.Tables)
            {
                if (table.Range.Contains(source))
                {
                    if (!table.Range.Equals(source) && !drawingAreas.Intersects(destination))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// isRow selects ColumnAxis, otherwise ColumnAxis2. Each receives InsertAt with the given
        /// index and count.
        /// </summary>
        public void ResetDimensionOverride(Int32 index, Int32 count, Boolean isRow)
        {
            if (isRow)
            {
                this.ColumnAxis.InsertAt(index, count);
                return;
            }
            this.ColumnAxis2.InsertAt(index, count);
        }

        /// <summary>
        /// Sets the height of rows row to row+count-1 from the cell styles used in them. Each
        /// styled run in the block contributes the tallest style height among its cells, with an
        /// added margin, rounded to a quarter. An empty row set returns without changing anything.
        /// </summary>
        public void AutoFitRows(Int32 row, Int32 count)
        {
            RangeSet rows;
            IntervalList area;
            RunList<Int32> formats;
            RunList<Int32> heights;
            rows = (new RangeSet());
            rows.Add(row, count, true);
            // RangeSet.Add may produce no spans, for example when count is not positive, and then
            // there is nothing to fit.
            if (rows.Count == 0)
            {
                return;
            }
            area = (new IntervalList());
            foreach (IndexSpan span in (IEnumerable<IndexSpan>)rows)
            {
                // Each row span becomes a block starting at column 0 and 16384 columns wide, so
                // the style lookup covers the full width of those rows.
                area.AddRegion(new CellRange4(span.Start, 0, span.Length, 16384));
            }
            // A clone of the style runs is used, so intersecting it with the block leaves the
            // stored runs untouched.
            formats = (this.CellValues.CloneSpans());
            formats.IntersectWithRanges(area);
            area.Rebuild();
            heights = (new RunList<Int32>());
            // Starts with the font of style 0 over the whole block, then overwrites it run by run
            // with the font of each cell's style.
            heights.SetFromRanges(area, (this.CellValues.GetCellStyleAt(0).FontId));
            foreach (TypedTextSpan<Int32> run in formats)
            {
                foreach (TaggedSpan<Int32> cell in (IEnumerable<TaggedSpan<Int32>>)run.Values)
                {
                    heights.SetRegion(new CellRange4(run.Start, cell.Start, run.Length, cell.Length), (this.CellValues.GetCellStyleAt(cell.Tag).FontId));
                }
            }
            foreach (TypedTextSpan<Int32> run in formats)
            {
                Double height = 0.0;
                foreach (TaggedSpan<Int32> cell in (IEnumerable<TaggedSpan<Int32>>)run.Values)
                {
                    // cell.Tag is the style index, and each style reports its own row height
                    // through GetRowHeight.
                    Double cellHeight = this.CellValues.GetRowHeight(cell.Tag);
                    if (height < cellHeight)
                    {
                        height = cellHeight;
                    }
                }
                // The tallest height is scaled by 1.1 and rounded to the nearest quarter. 15 gives
                // 16.5. 12 gives 13.2, then 52.8, rounds to 53, and becomes 13.25. Math.Round
                // rounds midpoints to even, so 52.5 becomes 52.
                height = Math.Round(height * 1.1 * 4.0) / 4.0;
                // Each run applies its height to the whole block row..count, so with several runs
                // the last one processed sets the final height.
                this.ColumnAxis.ApplySize(row, count, height);
            }
        }

        /// <summary>
        /// Returns the size runs that ColumnAxis2 produces for the export format, unchanged.
        /// </summary>
        public RangeMap<Double> GetColumnSizes(ExportFormat format)
        {
            RangeMap<Double> sizes;
            sizes = (this.ColumnAxis2.GetSizeRuns(format));
            return sizes;
        }

        /// <summary>
        /// Returns the pixel size that ColumnAxis2 reports for this column, with flag passed
        /// through unchanged.
        /// </summary>
        public Double GetColumnWidth(Int32 column, Boolean flag = true)
        {
            Double width;
            width = (this.ColumnAxis2.GetPixelSize(column, flag));
            return width;
        }

        /// <summary>
        /// Adds up the pixel widths of count columns starting at column, one by one. A count of
        /// zero or less returns 0.
        /// </summary>
        public Double GetColumnsWidth(Int32 column, Int32 count, Boolean flag = true)
        {
            Double total;
            total = 0.0;
            for (Int32 i = 0; i < count; i++)
            {
                total = total + this.ColumnAxis2.GetPixelSize(column + i, flag);
            }
            return total;
        }

        /// <summary>
        /// Asks ColumnAxis2 for the rendered size at row in the given export format, with flag
        /// passed through unchanged.
        /// </summary>
        public Double GetRowHeight2(ExportFormat format, Int32 row, Boolean flag = true)
        {
            Double height;
            height = (this.ColumnAxis2.GetRenderedSize(format, row, flag));
            return height;
        }
        
        /// <summary>
        /// Adds up GetRowHeight2 over count rows starting at row. A count of zero or less returns
        /// 0.
        /// </summary>
        public Double GetRowsHeight(ExportFormat format, Int32 row, Int32 count, Boolean flag = true)
        {
            Double total;
            total = 0.0;
            for (Int32 i = 0; i < count; i++)
            {
                total = total + (this.GetRowHeight2(format, row + i, flag));
            }
            return total;
        }
        #endregion

    }

}
