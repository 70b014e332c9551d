/*
 * Decides, for each table that a pending worksheet, cell, table or pivot-table action touches,
 * whether that action must be blocked, and records on the shared ActionData what must happen to
 * the table. The table cases of ShouldStopProcessingInternal dispatch on _action and
 * _actionDetails; move, shift and some copy paths continue into ShouldStopMovingRange, then
 * ShouldStopOnTableData, then ShouldStopOnAutoFilter. Blocking means returning true, usually with
 * a localized message in actionData.Result; some true returns set no message. Fields such as
 * _intersectedTable, _intersectedTableIsOverlapped, ProcessingTable and ChangingTables persist
 * across the calls for one action, so the outcome for one table can depend on tables visited
 * earlier. Data-bound tables also pass through ProcessIntersectedBoundColumns, which queues resync
 * segments for touched bound columns.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Data;

using Actions = GrapeCity.Spreadsheet.Actions;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Observer consulted once per table node found in an action's area; table nodes reach
    /// ShouldStopProcessingInternal, while the range-level ShouldStopProcessing always returns
    /// false.
    /// </summary>
    internal sealed class TableActionObserver : ActionObserver
    {
        /// <summary>
        /// Action detail codes compared against actionData._actionDetails. ShouldStopOnTableData
        /// tests the span WorksheetMoveRange..RangeFormatBorder by numeric value, which covers
        /// MoveRange, SwapRange and RangeFormatBorder, so renumbering these constants changes that
        /// check.
        /// </summary>
        private const int WorksheetInsertRows = 65537;
        private const int WorksheetInsertColumns = 65538;
        private const int WorksheetDeleteRows = 65539;
        private const int WorksheetDeleteColumns = 65540;
        private const int WorksheetCopyRange = 65541;
        private const int WorksheetMoveRange = 65542;
        private const int WorksheetSwapRange = 65543;
        private const int RangeFormatBorder = 65544;
        private const int WorksheetSetRangeContent = 65545;
        private const int WorksheetMergeCells = 65546;
        private const int RangeFormatClear = 65547;
        private const int WorksheetInsertCellsShiftDown = 65548;
        private const int WorksheetInsertCellsShiftRight = 65549;
        private const int WorksheetDeleteCellsShiftLeft = 65550;
        private const int WorksheetDeleteCellsShiftUp = 65551;
        /// <summary>
        /// Detail codes used with Actions.Cell.
        /// </summary>
        private const int RangeValueTextDirect = 131073;
        private const int RangeValueSequenceDirect = 131074;
        /// <summary>
        /// Detail codes used with Actions.Table; the two WidenOrNarrow codes are handled by
        /// comparing against the sheet's column count and row count respectively.
        /// </summary>
        private const int TableShiftCells = 196609;
        private const int ExpandOrToggleTotalsRowWhenSheetModify = 196610;
        private const int WidenOrNarrowCountNegative = 196612;
        private const int WidenOrNarrowCountPositive = 196614;
        /// <summary>
        /// Detail code used with Actions.PivotTable.
        /// </summary>
        private const int MovePivotTable = 393217;

        /// <summary>
        /// Returns true to stop the action for the table held by dataNode, false to let it
        /// continue; along the way it fills actionData with changing, removed and sync-required
        /// tables. Every table-specific case casts dataNode.AssociatedObject to Table, so only
        /// table nodes may reach those cases.
        /// </summary>
        internal override bool ShouldStopProcessingInternal(Worksheet worksheet, ref RTree<ActionNode>.RTreeNode rTreeNode, ref ActionNode dataNode, ref ActionData actionData)
        {
            bool handled;
            Table table;

            // Actions that leave contents untouched never block. Among them, only a format-only
            // border or clear on the worksheet records anything: the table is marked changing when
            // the source overlaps its range.
            if ((actionData._options & BaseManipulationOptions.Contents) == BaseManipulationOptions.None)
            {
                if ((actionData._options & BaseManipulationOptions.Formats) == BaseManipulationOptions.Formats &&
                    actionData._action == Actions.Worksheet &&
                    (actionData._actionDetails == RangeFormatBorder || actionData._actionDetails == RangeFormatClear))
                {
                    table = (Table)dataNode.AssociatedObject;
                    if (actionData.IsSourceOverlap(ref table._rangeRef, false))
                        actionData.AddChangingTable(table);
                }
                return false;
            }

            // Cached because actionData is passed by ref and read many times below.
            var actionDetails = actionData._actionDetails;
            var actions = actionData._action;

            switch (actions)
            {
                // Any AutoFilter action that reaches a table node is refused with the overlap
                // message.
                case Actions.AutoFilter:
                    return StopWithResult(ref actionData, "Table.OverlapFilter");

                case Actions.Worksheet:
                    switch (actionDetails)
                    {
                        // Merging cells that touch a table is always refused.
                        case WorksheetMergeCells:
                            return StopWithResult(ref actionData, "MergedCell.InTable");

                        case WorksheetSetRangeContent:
                            table = (Table)dataNode.AssociatedObject;
                            // Bound tables queue their touched bound columns first, but only when
                            // no structured table operation is already running on that table.
                            if (table.IsBinding() && table._processingAction == StructuredObjectAction.None)
                                ProcessIntersectedBoundColumns(table, false, ref actionData);
                            // When the source overlaps the whole table range, the new content
                            // replaces it and the array-formula and merge checks below are
                            // skipped.
                            if (actionData.IsSourceOverlap(ref table._rangeRef, false))
                                return false;

                            var exprs = actionData._expressions;
                            var valueSize = exprs == null ? 0 : exprs.Count;
                            // A null _expressions or _mergedCells list counts as zero entries, so
                            // the loops simply do not run.
                            for (var i = 0; i < valueSize; ++i)
                            {
                                var expr = exprs[i];
                                var exprType = expr._exprType;
                                if (exprType != ExpressionTypes.ArrayFormula && exprType != ExpressionTypes.SharedArrayFormula)
                                    continue;

                                var arrayExpr = (CalcEngine.ArrayFormulaExpression)expr;
                                // Single-cell array formulas are allowed anywhere in a table.
                                if (arrayExpr.Range.IsOneCell())
                                    continue;

                                // Refused only when the formula range crosses the table edge: it
                                // intersects the table but the table range does not overlap it.
                                // Example: table B2:D10 with formula A5:C5 is refused; a formula
                                // in C3:C4 lies inside and passes.
                                if (!table._rangeRef.IsOverlapped(arrayExpr.Range) && arrayExpr.Range.IsIntersected(ref table._rangeRef))
                                    return StopWithResult(ref actionData, "Table.MultiCellArrayFormulaInTable");
                            }

                            var mergedCells = actionData._mergedCells;
                            var mergedCellsCount = mergedCells == null ? 0 : mergedCells.Count;
                            for (var i = 0; i < mergedCellsCount; ++i)
                            {
                                var range2 = mergedCells[i];
                                // Same edge-crossing rule as for array formulas: a merged area
                                // partly inside and partly outside the table is refused.
                                if (!table._rangeRef.IsOverlapped(ref range2) && range2.IsIntersected(ref table._rangeRef))
                                    return StopWithResult(ref actionData, "MergedCell.InTable");
                            }

                            return false;

                        case WorksheetCopyRange:
                            table = (Table)dataNode.AssociatedObject;
                            // Target-side pivot conflicts stop the copy first;
                            // CanProcessOnTargetTable has already set the message.
                            if (!this.CanProcessOnTargetTable(table, ref actionData))
                                return true;

                            if (actionData._isSource)
                            {
                                int row, column, row2, column2;

                                // A clipboard copy that is not an undo only marks the table
                                // changing on the source side; no target checks are made here.
                                if (!actionData._isUndoing && (actionData.ManipulationOptions & BaseManipulationOptions.Clipboard) != BaseManipulationOptions.None)
                                {
                                    actionData.AddChangingTable((Table)dataNode.AssociatedObject);
                                    return false;
                                }

                                // Partial copies whose options hold nothing beyond figures, line
                                // breaks, style and ExcludeTable_Filter, and lack the full
                                // Contents set, do not carry the table.
                                if ((actionData._options & BaseManipulationOptions.Contents) != BaseManipulationOptions.Contents &&
                                    (actionData._options & ~(BaseManipulationOptions.Content_Figure | BaseManipulationOptions.Linebreak | BaseManipulationOptions.Style | BaseManipulationOptions.ExcludeTable_Filter)) == BaseManipulationOptions.None)
                                {
                                    return false;
                                }

                                var targetWorksheet = actionData._targetWorksheet;
                                // The table is duplicated only when the filter-exclusion option is
                                // off, the source overlaps the whole table, and the copy does not
                                // land back over the table on its own sheet.
                                if ((actionData._options & BaseManipulationOptions.ExcludeTable_Filter) != BaseManipulationOptions.None ||
                                    !actionData.IsSourceOverlap(ref table._rangeRef, false) ||
                                    targetWorksheet == table.Worksheet && actionData.IsTargetIntersect(ref table._rangeRef))
                                    return false;

                                // Where the table would land. Example: a table on rows 2..10 with
                                // TranslatedRows 5 lands on rows 7..15.
                                var targetRange = table._rangeRef.Translate(actionData.TranslatedRows, actionData.TranslatedColumns);
                                row = targetRange.Row;
                                column = targetRange.Column;
                                row2 = targetRange.Row2;
                                column2 = targetRange.Column2;

                                var layoutManager = targetWorksheet._layoutManager;
                                // If the target sheet's autofilter crosses the landing range
                                // partially, the table is not carried and the copy still proceeds.
                                if (layoutManager._autoFilter != null && !layoutManager._autoFilter._rangeRef.IsOverlapped(ref targetRange) && layoutManager._autoFilter._rangeRef.IsIntersected(row, column, row2, column2))
                                    return false;

                                // Every table already at the landing spot must be overlapped by
                                // the copy target; one left partly outside cancels carrying the
                                // table without blocking the copy.
                                var overlappedTables = targetWorksheet._actionManager.QueryObjects<Table>(row, column, row2, column2, true, ActionObserverType.Table, out var overlappedTablesCount);
                                if (overlappedTablesCount != 0)
                                {
                                    for (var i = 0; i != overlappedTablesCount; i++)
                                    {
                                        if (!actionData.IsTargetOverlap(ref overlappedTables[i]._rangeRef))
                                            return false;
                                    }
                                }
                                // A table copy that would run past the last row or column of the
                                // target sheet stops the copy, with no message set here.
                                if (targetRange.Row2 >= targetWorksheet.RowCount || targetRange.Column2 >= targetWorksheet.ColumnCount)
                                {
                                    if (actionData.IsSourceOverlap(ref table._rangeRef, false))
                                        return true;
                                }

                                actionData.AddChangingTable(table);
                                return false;
                            }

                            // Target side of a copy. Save-state copies skip the bound-data rules;
                            // otherwise a read-only bound table blocks any copy whose first target
                            // row is at or above its last data row.
                            if (actionData._copyType != Worksheet.CopyType.SaveState
                                && actionData._copyType != Worksheet.CopyType.SaveStateMoving
                                && table.IsBinding())
                            {
                                if (!table._dataManager.AllowEdit()
                                    && actionData.ToRow <= table.DataRow2)
                                {
                                    return true;
                                }
                                if (table._processingAction == StructuredObjectAction.None)
                                    ProcessIntersectedBoundColumns(table, false, ref actionData);
                            }
                            // Header, totals and table-placement bookkeeping is shared with the
                            // move paths.
                            return this.ShouldStopOnTableData(worksheet, ref rTreeNode, table, actionDetails, ref actionData);

                        case WorksheetInsertCellsShiftDown:
                        case WorksheetDeleteCellsShiftUp:
                        case WorksheetInsertCellsShiftRight:
                        case WorksheetDeleteCellsShiftLeft:
                            {
                                bool isVerticalShift = actionDetails == WorksheetInsertCellsShiftDown || actionDetails == WorksheetDeleteCellsShiftUp;
                                table = (Table)dataNode.AssociatedObject;
                                // Bounding box of source and destination. Example: source rows
                                // 5..7 and destination rows 3..9 give rows 3..9, with columns
                                // combined the same way.
                                Reference toRef = new Reference(
                                    Math.Min(actionData.Row, actionData.ToRow),
                                    Math.Min(actionData.Column, actionData.ToColumn),
                                    Math.Max(actionData.Row2, actionData.ToRow2),
                                    Math.Max(actionData.Column2, actionData.ToColumn2));

                                Reference intersectedRef = table.Range.IntersectWith(ref toRef);
                                if (!intersectedRef.IsEmpty())
                                {
                                    // A vertical shift must span the table's full width and a
                                    // horizontal one its full height. Example: for table B2:D10,
                                    // shifting down across columns C:D intersects from column C,
                                    // not B, so it is refused.
                                    bool fitsTable = isVerticalShift
                                        ? intersectedRef.Column == table.Range.Column && intersectedRef.Column2 == table.Range.Column2
                                        : intersectedRef.Row == table.Range.Row && intersectedRef.Row2 == table.Range.Row2;
                                    if (!fitsTable)
                                    {
                                        // During a clipboard cut on the same sheet, when the first
                                        // copied range starts at the destination row or column,
                                        // the CannotRearrange message is used instead of
                                        // IsShifted. This reads CopyingRanges[0], so the cut must
                                        // have at least one copied range.
                                        if (actionData.Worksheet.Workbook.IsClipboardCutting && table.WorkbookSet.CopyingWorkbook.CopyingRanges[0].Worksheet == table.Worksheet && (table.WorkbookSet.CopyingWorkbook.CopyingRanges[0].Range.Row == actionData.ToRow || table.WorkbookSet.CopyingWorkbook.CopyingRanges[0].Range.Column == actionData.ToColumn))
                                            return StopWithResult(ref actionData, "Table.CannotRearrange");
                                        return StopWithResult(ref actionData, "Table.IsShifted");
                                    }
                                }
                                return this.ShouldStopMovingRange(worksheet, ref rTreeNode, table, actionDetails, ref actionData);
                            }

                        case WorksheetMoveRange:
                        case WorksheetSwapRange:
                            // Moves and swaps skip the shape test above and go straight to the
                            // shared move checks.
                            table = (Table)dataNode.AssociatedObject;
                            return this.ShouldStopMovingRange(worksheet, ref rTreeNode, table, actionDetails, ref actionData);

                        case RangeFormatBorder:
                        case RangeFormatClear:
                            // Border or clear together with contents: a bound table that the
                            // action does not fully overlap blocks when read-only and the action
                            // starts at or above its last data row.
                            table = (Table)dataNode.AssociatedObject;
                            if (table.IsBinding() && !actionData.IsSourceOverlap(ref table._rangeRef, false))
                            {
                                if (!table._dataManager.AllowEdit() && actionData.Row <= table.DataRow2)
                                    return true;
                                if (table._processingAction == StructuredObjectAction.None)
                                    ProcessIntersectedBoundColumns(table, false, ref actionData);
                            }
                            return this.ShouldStopOnTableData(worksheet, ref rTreeNode, table, actionDetails, ref actionData);

                        // Row deletion is classified by where the deleted band starts relative to
                        // the table: above it, at or above its first row, inside it, or below it.
                        case WorksheetDeleteRows:
                            {
                                table = (Table)dataNode.AssociatedObject;
                                int tableRow = table._rangeRef.Row;
                                // Deleting from the first row under a shown header through the
                                // table's end, down to the sheet's last row, is stopped without a
                                // message.
                                if (table.ShowHeaders && tableRow + 1 == actionData.Row && table._rangeRef.Row2 <= actionData.Row2 && actionData.Row2 == table.Worksheet.RowCount - 1)
                                    return true;
                                // Bound tables that forbid deletion block any deletion starting at
                                // or above their last data row.
                                if (table.IsBinding() && !table._dataManager.AllowDelete() && actionData.Row <= table.DataRow2)
                                    return true;
                                // A band wholly above the table only shifts the table up, so the
                                // table is marked changing.
                                if (actionData._row2 < tableRow)
                                {
                                    actionData.AddChangingTable(table);
                                    return false;
                                }
                                if (actionData._row <= tableRow)
                                {
                                    // The band covers the whole table, so the table is removed
                                    // outright and noted as the fully covered intersected table.
                                    if (actionData._row2 >= table._rangeRef.Row2)
                                    {
                                        actionData._intersectedTable = table;
                                        actionData._intersectedTableIsOverlapped = true;
                                        actionData.AddChangingTable(table);
                                        return false;
                                    }
                                    // Partial deletion from the top is stopped when headers are
                                    // shown, or when the band starts above the table and ends
                                    // inside it. What passes is a band starting exactly at the
                                    // first row of a headerless table.
                                    if (table.ShowHeaders || actionData._row < tableRow && actionData._row2 < table._rangeRef.Row2)
                                        return true;
                                    if (actionData._intersectedTable != null)
                                    {
                                        // A second partly deleted table is refused when the first
                                        // was not fully covered, or when the band starts above
                                        // this table's last row.
                                        if (!actionData._intersectedTableIsOverlapped || actionData.Row < table._rangeRef.Row2)
                                            return StopWithResult(ref actionData, "Table.IsShifted");
                                    }
                                    else
                                    {
                                        actionData._intersectedTable = table;
                                        // Records whether this first touched table is wholly
                                        // inside the band; later tables in the same action are
                                        // judged against it.
                                        actionData._intersectedTableIsOverlapped = actionData._row <= table._rangeRef.Row && table._rangeRef.Row2 <= actionData._row2;
                                    }
                                    actionData.AddChangingTable(table);
                                    return false;
                                }
                                if (actionData._row > table._rangeRef.Row2)
                                    return false;
                                // The band starts inside the table here. If another table was
                                // recorded earlier, the condition below holds because the band
                                // starts after this table's first row, so the action is refused.
                                if (actionData._row2 >= table._rangeRef.Row)
                                {
                                    if (actionData._intersectedTable != null)
                                    {
                                        if (!actionData._intersectedTableIsOverlapped || actionData._row > table._rangeRef.Row || table._rangeRef.Row2 < actionData.Row2)
                                            return StopWithResult(ref actionData, "Table.IsShifted");
                                    }
                                    else
                                    {
                                        actionData._intersectedTable = table;
                                        // The band starts below the table's first row, so this
                                        // flag comes out false.
                                        actionData._intersectedTableIsOverlapped = actionData._row <= table._rangeRef.Row && table._rangeRef.Row2 <= actionData._row2;
                                    }
                                }
                                actionData.AddChangingTable(table);
                                return false;
                            }

                        case WorksheetInsertRows:
                            table = (Table)dataNode.AssociatedObject;
                            // Bound tables that refuse new rows block any insertion at or above
                            // their last data row.
                            if (table.IsBinding() && !table._dataManager.AllowNew() && actionData.Row <= table.DataRow2)
                                return true;
                            // Inserting below the table leaves it alone.
                            if (actionData._row > table._rangeRef.Row2)
                                return false;
                            // Inserting within the table rows: the first such table is noted, with
                            // the flag true only when the insertion is at its first row, which
                            // shifts the whole table down.
                            if (actionData._row >= table._rangeRef.Row)
                            {
                                if (actionData._intersectedTable != null)
                                {
                                    // A further table is accepted only when the earlier one was
                                    // shifted whole and this insertion is at this table's first
                                    // row as well.
                                    if (!actionData._intersectedTableIsOverlapped || actionData._row > table._rangeRef.Row)
                                        return StopWithResult(ref actionData, "Table.IsShifted");
                                }
                                else
                                {
                                    actionData._intersectedTable = table;
                                    actionData._intersectedTableIsOverlapped = actionData._row == table._rangeRef.Row;
                                }
                            }
                            // Reached both for insertions above the table, which shift it, and for
                            // accepted insertions inside it.
                            actionData.AddChangingTable(table);
                            return false;

                        // Same scheme as row insertion, on columns; this case has no bound-data
                        // check.
                        case WorksheetInsertColumns:
                            table = (Table)dataNode.AssociatedObject;
                            if (actionData._column > table._rangeRef.Column2)
                                return false;
                            if (actionData._column >= table._rangeRef.Column)
                            {
                                if (actionData._intersectedTable != null)
                                {
                                    if (!actionData._intersectedTableIsOverlapped || actionData.Column > table._rangeRef.Column)
                                        return StopWithResult(ref actionData, "Table.IsShifted");
                                }
                                else
                                {
                                    actionData._intersectedTable = table;
                                    actionData._intersectedTableIsOverlapped = actionData._column == table._rangeRef.Column;
                                }
                            }
                            actionData.AddChangingTable(table);
                            return false;

                        // Column deletion: a band starting right of the table does not affect it;
                        // a band reaching into the table is tracked like row deletion.
                        case WorksheetDeleteColumns:
                            table = (Table)dataNode.AssociatedObject;
                            if (actionData._column > table._rangeRef.Column2)
                                return false;
                            if (actionData._column2 >= table._rangeRef.Column)
                            {
                                if (actionData._intersectedTable != null)
                                {
                                    // A second touched table passes only when the first was fully
                                    // covered and this band also spans this table's whole column
                                    // range.
                                    if (!actionData._intersectedTableIsOverlapped || actionData.Column > table._rangeRef.Column || actionData.Column2 < table._rangeRef.Column2)
                                        return StopWithResult(ref actionData, "Table.IsShifted");
                                }
                                else
                                {
                                    actionData._intersectedTable = table;
                                    // True only when the deleted band covers every column of the
                                    // table.
                                    actionData._intersectedTableIsOverlapped = actionData._column <= table._rangeRef.Column && table._rangeRef.Column2 <= actionData._column2;
                                }
                            }
                            actionData.AddChangingTable(table);
                            return false;

                        default:
                            return false;
                    }

                // Cell-level writes. Everything outside the Direct value codes is handled in the
                // default case, and bound tables always end there.
                case Actions.Cell:
                    {
                        table = (Table)dataNode.AssociatedObject;

                        switch (actionDetails)
                        {
                            case RangeValueTextDirect:
                            case RangeValueSequenceDirect:
                                if (actionDetails == RangeValueTextDirect)
                                {
                                    if (table.IsBinding() && table._processingAction == StructuredObjectAction.None)
                                        ProcessIntersectedBoundColumns(table, false, ref actionData);
                                    // Shared array formulas are always refused inside a table;
                                    // plain array formulas only when they span more than one cell.
                                    if (actionData._expressions[0]._exprType == ExpressionTypes.SharedArrayFormula)
                                        return StopWithResult(ref actionData, "Table.MultiCellArrayFormulaInTable");
                                    else if (actionData._expressions[0]._exprType == ExpressionTypes.ArrayFormula)
                                    {
                                        var arrayExpr = (CalcEngine.ArrayFormulaExpression)actionData._expressions[0];
                                        if (!arrayExpr.Range.IsOneCell())
                                            return StopWithResult(ref actionData, "Table.MultiCellArrayFormulaInTable");
                                    }
                                }

                                // While the table toggles its own totals row, writes to that row
                                // are left alone.
                                if (table._processingAction != StructuredObjectAction.ToggleTotalRow)
                                {
                                    int totalsRow = table.TotalsRow;
                                    if (totalsRow >= actionData._row && totalsRow <= actionData._row2)
                                    {
                                        int column = table._rangeRef.Column, column2 = table._rangeRef.Column2;

                                        // The action's column band must meet the table's columns.
                                        if (column <= actionData._column2 && column2 >= actionData._column)
                                        {
                                            if (actionDetails == RangeValueTextDirect)
                                            {
                                                // A text write on the totals row marks the table
                                                // changing.
                                                actionData.AddChangingTable(table);
                                            }
                                            else
                                            {
                                                // A sequence write clears totals settings on the
                                                // touched columns only. Example: table columns 2..5
                                                // and action columns 3..4 clamp to 3..4, clearing
                                                // table column indexes 1 and 2.
                                                if (column < actionData._column)
                                                    column = actionData._column;
                                                if (column2 > actionData._column2)
                                                    column2 = actionData._column2;

                                                var columns = table._tableColumns;
                                                for (var i = column; i <= column2; ++i)
                                                {
                                                    int index = i - table._rangeRef.Column;
                                                    columns[index]._totalsRowFunction = TotalsCalculation.None;
                                                    columns[index]._totalsRowExpression = null;
                                                    columns[index]._totalsRowFormula = string.Empty;
                                                }
                                            }
                                        }
                                    }
                                }

                                // The bound-column pass is made here for both Direct codes; for
                                // RangeValueTextDirect it was already made above.
                                if (table.IsBinding() && table._processingAction == StructuredObjectAction.None)
                                    this.ProcessIntersectedBoundColumns(table, false, ref actionData);
                                break;

                            default:
                                if (table.IsBinding())
                                {
                                    // For bound tables, save-state copies are exempt; otherwise a
                                    // read-only table blocks when the action's rows meet the data
                                    // rows DataRow..DataRow2.
                                    if (actionData._copyType != Worksheet.CopyType.SaveState
                                        && actionData._copyType != Worksheet.CopyType.SaveStateMoving
                                        && !table._dataManager.AllowEdit()
                                        && actionData.Row <= table.DataRow2
                                        && actionData.Row2 >= table.DataRow)
                                    {
                                        return true;
                                    }
                                    if (table._processingAction == StructuredObjectAction.None)
                                        this.ProcessIntersectedBoundColumns(table, true, ref actionData);
                                    return false;
                                }
                                break;
                        }

                        // Unbound tables not under a structured operation: writes that reach the
                        // header row or the totals row need value changes and possibly header
                        // resync.
                        if (table._processingAction == StructuredObjectAction.None)
                        {
                            if (table._headerRowCount != 0 && actionData._row <= table._rangeRef.Row &&
                                actionData._row2 >= table._rangeRef.Row)
                                handled = true;
                            else
                                handled = false;
                            if (!handled)
                            {
                                if (table._totalsRowCount == 0)
                                    break;

                                // The totals row is taken to be the last row of the table range,
                                // so the action must include Row2.
                                if (actionData._row > table._rangeRef.Row2 || actionData._row2 < table._rangeRef.Row2)
                                    break;
                            }

                            // Both header and totals hits require value changes, and the table is
                            // marked changing.
                            actionData.IsRequiredChangeValue = true;
                            actionData.AddChangingTable(table);

                            if (handled)
                            {
                                // Only header hits queue a resync, clamped to the table's columns.
                                // Example: action columns 1..6 and table columns 3..5 give segment
                                // 3..5.
                                actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(
                                    table,
                                    Math.Max(actionData._column, table._rangeRef.Column),
                                    Math.Min(actionData._column2, table._rangeRef.Column2),
                                    true, true, false));
                            }
                        }
                        break;
                    }

                case Actions.Table:
                    switch (actionDetails)
                    {
                        // Table cell shifts that reach another table's node are always refused.
                        case TableShiftCells:
                            return StopWithResult(ref actionData, "Table.IsShifted");

                        case ExpandOrToggleTotalsRowWhenSheetModify:
                            {
                                var actionTable = actionData.ProcessingTable;
                                // While expanding or toggling a totals row, any other table whose
                                // node intersects the affected area blocks the operation.
                                if (actionTable != dataNode.AssociatedObject && rTreeNode.IntersectWith(actionData._column, actionData._row, actionData._column2, actionData._row2))
                                {
                                    return StopWithResult(ref actionData, "Table.CannotCompleteOperation_Table");
                                }
                                break;
                            }

                        case WidenOrNarrowCountNegative:
                            {
                                var actionTable = (Table)dataNode.AssociatedObject;
                                // Another table pushed to or past the column count blocks
                                // silently. Example: with 100 columns and Column2 97,
                                // TranslatedColumns 2 gives 99 and passes; 3 gives 100 and blocks.
                                if (actionTable != actionData.ProcessingTable && actionTable._rangeRef.Column2 + actionData.TranslatedColumns >= worksheet._columnCount)
                                    return true;
                                break;
                            }

                        case WidenOrNarrowCountPositive:
                            {
                                var actionTable = (Table)dataNode.AssociatedObject;
                                // Same rule on rows against the sheet's row count.
                                if (actionTable != actionData.ProcessingTable && actionTable._rangeRef.Row2 + actionData.TranslatedRows >= worksheet._rowCount)
                                    return true;
                                break;
                            }
                    }
                    break;

                case Actions.PivotTable:
                    switch (actionDetails)
                    {
                        // Only a move of exactly one pivot table is checked; any table
                        // intersecting the action's source rectangle blocks it.
                        case MovePivotTable when actionData.ChangingPivotTables != null && actionData.ChangingPivotTables.Count == 1:
                            if (dataNode.AssociatedObject is Table tableToMove)
                            {
                                Reference rangeToCopy = new Reference(actionData.Row, actionData.Column, actionData.Row2, actionData.Column2);
                                if (tableToMove.Range.IsIntersected(ref rangeToCopy))
                                {
                                    actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.CannotOverlapTable"));
                                    return true;
                                }
                            }
                            break;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Sets the localized message for key as the action result and returns true, so callers can
        /// write return StopWithResult(...).
        /// </summary>
        private static bool StopWithResult(ref ActionData actionData, string key)
        {
            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText(key));
            return true;
        }

        /// <summary>
        /// Shared checks for moves, swaps and shifting inserts or deletes: target pivot conflicts,
        /// bound-data edit rights, sheet edges and the single-intersected-table rule, ending in
        /// ShouldStopOnTableData.
        /// </summary>
        private bool ShouldStopMovingRange(Worksheet worksheet, ref RTree<ActionNode>.RTreeNode rTreeNode, Table table, int actionDetails, ref ActionData actionData)
        {
            if (!this.CanProcessOnTargetTable(table, ref actionData))
                return true;

            // Bound-data checks run only when no structured table operation is already driving the
            // action.
            if (table.IsBinding() && actionData.ProcessingTable == null)
            {
                bool overlapped;
                int firstRow;
                // The source side uses the source rectangle and its first row; the target side
                // uses the destination rectangle and ToRow.
                if (actionData._isSource)
                {
                    overlapped = actionData.IsSourceOverlap(ref table._rangeRef, false);
                    firstRow = actionData.Row;
                }
                else
                {
                    overlapped = actionData.IsTargetOverlap(ref table._rangeRef);
                    firstRow = actionData.ToRow;
                }

                // A read-only bound table blocks when it is only partly touched; when fully
                // overlapped it is carried whole and goes on to the placement checks.
                if (!table._dataManager.AllowEdit() && firstRow <= table.DataRow2)
                {
                    if (!overlapped)
                        return true;
                    return this.ShouldStopOnTableData(worksheet, ref rTreeNode, table, actionDetails, ref actionData);
                }

                if (table._processingAction == StructuredObjectAction.None)
                    this.ProcessIntersectedBoundColumns(table, false, ref actionData);
            }

            // A moved table that would end past the last row or column of the target sheet stops
            // the move, with no message set here.
            if (actionData._isSource && actionData._actionDetails == WorksheetMoveRange)
            {
                var targetRange = table._rangeRef.Translate(actionData.TranslatedRows, actionData.TranslatedColumns);
                if ((targetRange.Row2 >= actionData._targetWorksheet.RowCount || targetRange.Column2 >= actionData._targetWorksheet.ColumnCount)
                    && actionData.IsSourceOverlap(ref table._rangeRef, false))
                    return true;
            }

            // Within one move, tables that are partly touched may not be split: once a table is
            // recorded, a later one passes only when the first was fully covered and this one is
            // itself overlapped by the source or target, or is the processing table.
            if (ActionData.IsMoveAction(actionData._actionDetails))
            {
                if (actionData._intersectedTable != null)
                {
                    if (!actionData._intersectedTableIsOverlapped ||
                        table != actionData.ProcessingTable && !actionData.IsSourceOverlap(ref table._rangeRef, false) && !actionData.IsTargetOverlap(ref table._rangeRef))
                        return StopWithResult(ref actionData, "Table.IsShifted");
                }
                else if (table != actionData.ProcessingTable)
                {
                    actionData._intersectedTable = table;
                    // The processing table is never recorded here; the flag notes whether the
                    // first recorded table lies wholly in the source.
                    actionData._intersectedTableIsOverlapped = actionData.IsSourceOverlap(ref table._rangeRef, false);
                }
            }

            return this.ShouldStopOnTableData(worksheet, ref rTreeNode, table, actionDetails, ref actionData);
        }

        /// <summary>
        /// Decides what becomes of a table after content moves: carried with the source, removed at
        /// the destination, or kept in place with header or totals resync. Ends with the autofilter
        /// checks.
        /// </summary>
        private bool ShouldStopOnTableData(Worksheet worksheet, ref RTree<ActionNode>.RTreeNode rTreeNode, Table table, int actionDetails, ref ActionData actionData)
        {
            // The table driving the current structured operation is never blocked by its own
            // action.
            if (table == actionData.ProcessingTable)
                return false;

            if (table._processingAction != StructuredObjectAction.None)
            {
                // A table already in a structured operation becomes the processing table for the
                // rest of this action, unless it is flagged to prevent that.
                if (!table._preventSetAsProcessingTable)
                    actionData.ProcessingTable = table;
                return false;
            }

            int row, column, row2, column2, toRow, toColumn, toRow2, toColumn2;
            // Source rectangle (row..column2) and destination rectangle (toRow..toColumn2) used
            // for every test below.
            actionData.GetAccessibleReference(out row, out column, out row2, out column2, out toRow, out toColumn, out toRow2, out toColumn2);

            bool skipHeaderSync = false;
            // The source on this sheet overlaps the table node; for copies, the destination must
            // also be on this sheet and clear of the node. The table then travels with the content
            // and needs no header resync.
            if (worksheet == actionData._worksheet && rTreeNode.IsOverlapped(row, column, row2, column2)
                && (actionDetails != WorksheetCopyRange || worksheet == actionData._targetWorksheet && !rTreeNode.IntersectWith(toColumn, toRow, toColumn2, toRow2)))
            {
                skipHeaderSync = true;
                // While another table is being resized or is toggling its totals row, a table with
                // an active filter mode in the source stops the action; the toggle case first asks
                // for a toggle without moving.
                if (actionData.ProcessingTable != null && table._autoFilter != null && table._autoFilter.FilterMode)
                {
                    var processingAction = actionData.ProcessingTable._processingAction;
                    if (processingAction == StructuredObjectAction.Resize)
                        return true;
                    if (processingAction == StructuredObjectAction.ToggleTotalRow)
                    {
                        actionData.ToggleTableTotalsRowWithoutMoving = true;
                        return true;
                    }
                }
                else if (actionData.ChangingTables == null || !actionData.ChangingTables.Contains(table))
                {
                    // Recorded once: removed if its new position would clash with another table,
                    // otherwise marked changing.
                    if (HasConflictingTableAfterMoving(worksheet, table, ref actionData))
                        actionData.AddRemovedTable(table, false);
                    else
                        actionData.AddChangingTable(table);
                }
            }
            else if (actionDetails == WorksheetSwapRange && worksheet == actionData._targetWorksheet && rTreeNode.IsOverlapped(toRow, toColumn, toRow2, toColumn2))
            {
                if (actionData.ChangingTables == null || !actionData.ChangingTables.Contains(table))
                {
                    actionData.AddChangingTable(table);
                    skipHeaderSync = true;
                }
            }
            else if (actionData.ProcessingTable == null)
            {
                // With no structured operation, a table overlapped by the destination is
                // overwritten and removed. Copies pass true when the same node is also overlapped
                // by the source.
                if (worksheet == actionData._targetWorksheet && rTreeNode.IsOverlapped(toRow, toColumn, toRow2, toColumn2))
                {
                    switch (actionDetails)
                    {
                        case WorksheetMoveRange:
                        case WorksheetInsertCellsShiftDown:
                        case WorksheetInsertCellsShiftRight:
                        case WorksheetDeleteCellsShiftLeft:
                        case WorksheetDeleteCellsShiftUp:
                            actionData.AddRemovedTable(table, false);
                            skipHeaderSync = true;
                            break;

                        case WorksheetCopyRange:
                            if (worksheet == actionData._worksheet && rTreeNode.IsOverlapped(row, column, row2, column2))
                                actionData.AddRemovedTable(table, true);
                            else
                                actionData.AddRemovedTable(table, false);
                            skipHeaderSync = true;
                            break;
                    }
                }
                else if (ActionData.IsMoveAction(actionData._actionDetails) && worksheet == actionData._targetWorksheet && rTreeNode.IntersectWith(toColumn, toRow, toColumn2, toRow2)
                    && actionData.ChangingTables != null && actionData.ChangingTables.Count > 0)
                {
                    var changingTables = actionData.ChangingTables;
                    for (int i = 0, count = changingTables.Count; i < count; i++)
                    {
                        var changingTable = changingTables[i];
                        if (changingTable._processingAction != StructuredObjectAction.Delete && changingTable._processingAction != StructuredObjectAction.ConvertToRange)
                        {
                            var movedRange = changingTable._rangeRef.Translate(actionData.TranslatedRows, actionData.TranslatedColumns);
                            if (rTreeNode.IntersectWith(movedRange.Column, movedRange.Row, movedRange.Column2, movedRange.Row2))
                                actionData.AddRemovedTable(changingTable, false);
                        }
                    }
                }
            }

            if (!skipHeaderSync)
            {
                // Another table's structured operation touches this table without carrying it, so
                // the action stops; only the totals-row toggle sets a message.
                if (actionData.ProcessingTable != null)
                {
                    var processingAction = actionData.ProcessingTable._processingAction;
                    if (processingAction != StructuredObjectAction.None)
                    {
                        if (processingAction == StructuredObjectAction.ToggleTotalRow)
                        {
                            // A toggle may go ahead without moving content when totals already
                            // exist, or when the source's first row is empty across its columns
                            // and nothing depends on it.
                            if (!actionData.ToggleTableTotalsRowWithoutMoving)
                                actionData.ToggleTableTotalsRowWithoutMoving = actionData.ProcessingTable._totalsRowCount != 0 || worksheet._dataStorage.IsEmpty(row, column, column2) && !worksheet._dependencyTree.HasDependencies(row, column, row, column2);
                            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("Table.CannotCompleteOperation_Table"));
                        }
                        return true;
                    }
                }

                bool showHeaders = table.ShowHeaders;
                bool showTotals = table.ShowTotals;
                var tableRange = table._rangeRef;
                if (showHeaders | showTotals)
                {
                    // Source side of header and totals sync, for move, swap, border and clear
                    // details and any move action.
                    if (actionDetails >= WorksheetMoveRange && actionDetails <= RangeFormatBorder || ActionData.IsMoveAction(actionData._actionDetails) || actionDetails == RangeFormatClear)
                    {
                        if (column <= tableRange.Column2 && column2 >= tableRange.Column)
                        {
                            if (showHeaders && row <= tableRange.Row && row2 >= tableRange.Row)
                            {
                                // The header segment also syncs totals when the same source band
                                // reaches the table's last row.
                                actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(table, Math.Max(column, tableRange.Column), Math.Min(column2, tableRange.Column2), true, true,
                                    showTotals && row <= tableRange.Row2 && row2 >= tableRange.Row2));
                            }
                            else if (showTotals && row <= tableRange.Row2 && row2 >= tableRange.Row2)
                            {
                                actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(table, Math.Max(column, tableRange.Column), Math.Min(column2, tableRange.Column2), true, false, true));
                            }
                        }
                        // Border and clear only touch the source, so the destination and
                        // autofilter checks are skipped.
                        if (actionDetails == RangeFormatBorder || actionDetails == RangeFormatClear)
                            return false;
                    }

                    // Destination side: content landing on the header or totals row of a table
                    // left in place.
                    if (toColumn <= tableRange.Column2 && toColumn2 >= tableRange.Column)
                    {
                        if (showHeaders && toRow <= tableRange.Row && toRow2 >= tableRange.Row)
                        {
                            bool syncTotals = showTotals && toRow <= tableRange.Row2 && toRow2 >= tableRange.Row2;
                            // A copy whose source starts right of the destination and includes the
                            // header row resyncs from the destination start to the source end.
                            // Example: table columns 2..10, source 6..8 and destination 3..5 give
                            // segment 3..8.
                            if (actionDetails == WorksheetCopyRange && column > toColumn && column <= tableRange.Column2 && row2 >= tableRange.Row && row <= tableRange.Row)
                            {
                                actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(table, Math.Max(toColumn, tableRange.Column), Math.Min(column2, tableRange.Column2), false, true, syncTotals));
                            }
                            else
                            {
                                bool needsRefresh = false;
                                if (actionData.ProcessingTable == null)
                                {
                                    switch (actionDetails)
                                    {
                                        case WorksheetCopyRange:
                                            // A copy not covering every table column needs a
                                            // header refresh. Example: table columns 2..6 with
                                            // destination 3..6 starts inside, so refresh is
                                            // needed.
                                            needsRefresh = toColumn > tableRange.Column || toColumn2 < tableRange.Column2;
                                            break;

                                        case WorksheetMoveRange:
                                        case WorksheetSwapRange:
                                        case WorksheetInsertCellsShiftDown:
                                        case WorksheetInsertCellsShiftRight:
                                        case WorksheetDeleteCellsShiftLeft:
                                        case WorksheetDeleteCellsShiftUp:
                                            // For moves and shifts, refresh is needed when the
                                            // destination spans the full table width, or when the
                                            // source band does not include the header row.
                                            needsRefresh = toColumn <= tableRange.Column && toColumn2 >= tableRange.Column2 || row2 < tableRange.Row || row > tableRange.Row;
                                            break;
                                    }
                                }
                                actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(table, Math.Max(toColumn, tableRange.Column), Math.Min(toColumn2, tableRange.Column2), needsRefresh, true, syncTotals));
                            }
                        }
                        else if (showTotals && toRow <= tableRange.Row2 && toRow2 >= tableRange.Row2)
                        {
                            // Totals-only landing uses the same copy rule for the segment's right
                            // end, without header refresh or header sync.
                            if (actionDetails == WorksheetCopyRange && column > toColumn)
                                actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(table, Math.Max(toColumn, tableRange.Column), Math.Min(column2, tableRange.Column2), false, false, true));
                            else
                                actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(table, Math.Max(toColumn, tableRange.Column), Math.Min(toColumn2, tableRange.Column2), false, false, true));
                        }
                    }
                }
            }

            // Reached whenever the formatting shortcut above did not return.
            return ShouldStopOnAutoFilter(table, row, column, toRow, toColumn, ref actionData);
        }

        /// <summary>
        /// Tells whether carrying table to its translated position would collide with a table that
        /// does not move with it. Always false during a structured operation.
        /// </summary>
        private static bool HasConflictingTableAfterMoving(Worksheet worksheet, Table table, ref ActionData actionData)
        {
            if (actionData.ProcessingTable != null)
                return false;

            var changingTables = actionData.ChangingTables;
            if (changingTables != null && changingTables.Count > 0)
            {
                var movedRange = table._rangeRef.Translate(actionData.TranslatedRows, actionData.TranslatedColumns);
                for (int i = 0, count = changingTables.Count; i < count; i++)
                {
                    var changingTable = changingTables[i];
                    // Source side: a changing table on the source sheet, not overlapped by the
                    // source, that the moved range overlaps. Target side: a changing table on the
                    // target sheet that overlaps the moved range.
                    if (actionData._isSource && !actionData.IsSourceOverlap(ref changingTable._rangeRef, false) && changingTable.Worksheet == actionData._worksheet && changingTable._rangeRef.IsOverlapped(ref movedRange)
                        || !actionData._isSource && changingTable.Worksheet == actionData._targetWorksheet && movedRange.IsOverlapped(ref changingTable._rangeRef))
                        return true;
                }
            }

            var targetTables = actionData._targetWorksheet._listTables;
            if (targetTables != null && targetTables.Count > 0)
            {
                var movedRange = table._rangeRef.Translate(actionData.TranslatedRows, actionData.TranslatedColumns);
                // Existing target-sheet tables meeting the moved range, other than this one, clash
                // unless the destination overlaps them, or, on the same sheet, the source does.
                var tables = targetTables.Query(movedRange.Row, movedRange.Column, movedRange.Row2, movedRange.Column2, true);
                for (int i = 0; i < tables.Length; i++)
                {
                    if (tables[i] != table && !actionData.IsTargetOverlap(ref tables[i]._rangeRef)
                        && (worksheet != actionData._targetWorksheet || !actionData.IsSourceOverlap(ref tables[i]._rangeRef, false)))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only for moves or swaps with every manipulation option set. Projects the target sheet's
        /// autofilter and the table to their positions after the action; when they collide, either
        /// stops or schedules removal of the filter.
        /// </summary>
        private static bool ShouldStopOnAutoFilter(Table table, int row, int column, int toRow, int toColumn, ref ActionData actionData)
        {
            if (actionData._options != BaseManipulationOptions.All)
                return false;
            if (!ActionData.IsMoveAction(actionData._actionDetails) && actionData._actionDetails != WorksheetSwapRange)
                return false;

            var autoFilter = actionData._targetWorksheet.AutoFilter;
            // If removal of the relevant sheet's filter is already scheduled, there is nothing
            // more to check.
            if (actionData._isSource && actionData._targetWorksheetFilterPostAction == ActionData.FilterPostActions.Remove
                || !actionData._isSource && actionData._worksheetFilterPostAction == ActionData.FilterPostActions.Remove)
                return false;
            if (autoFilter == null)
                return false;

            // Offsets from source to destination. Example: row 5 moved to row 8 gives rowOffset 3.
            int rowOffset = toRow - row;
            int columnOffset = toColumn - column;
            var filterRange = autoFilter._rangeRef;
            bool filterInSource = actionData.IsSourceOverlap(ref filterRange, false);
            bool filterInTarget = actionData.IsTargetOverlap(ref filterRange);
            var tableRange = table._rangeRef;
            bool tableInSource = actionData.IsSourceOverlap(ref tableRange, false);
            bool tableInTarget = actionData.IsTargetIntersect(ref tableRange);
            // A filter and a table that move together keep their relative placement, so they
            // cannot newly collide.
            bool movedTogether = filterInSource & tableInSource || filterInTarget & tableInTarget;
            if (movedTogether || !ActionData.IsMoveAction(actionData._actionDetails) && actionData._actionDetails != WorksheetSwapRange)
                return false;

            // The filter's row offset is skipped when its Row is -1.
            if (actionData.IsSourceOverlap(ref filterRange, false))
                filterRange.Offset(filterRange.Row != -1 ? rowOffset : 0, columnOffset);
            // Only tables already carried by the action are projected forward.
            if (actionData.ChangingTables != null && actionData.ChangingTables.Contains(table) && table._processingAction != StructuredObjectAction.Delete)
                tableRange.Offset(rowOffset, columnOffset);

            // A collision blocks when the filter Row is -1; otherwise the filter on the sheet
            // matching the side is scheduled for removal.
            if (tableRange.IsIntersected(ref filterRange))
            {
                if (filterRange.Row == -1)
                    return true;
                if (actionData._isSource)
                    actionData._targetWorksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                else
                    actionData._worksheetFilterPostAction = ActionData.FilterPostActions.Remove;
            }
            else if (actionData.ChangingTables == null || !actionData.ChangingTables.Contains(table))
            {
                if (filterInSource | filterInTarget)
                {
                    filterRange = autoFilter._rangeRef;
                    if (filterInSource)
                        filterRange.Offset(filterRange.Row != -1 ? rowOffset : 0, columnOffset);
                    else if (filterInTarget)
                        filterRange.Offset(filterRange.Row != -1 ? -rowOffset : 0, -columnOffset);

                    if (table._rangeRef.IsIntersected(filterRange.Row, filterRange.Column, filterRange.Row2, filterRange.Column2))
                    {
                        if (filterRange.Row == -1)
                            return true;
                        // Removal is scheduled only when the projected filter does not wholly
                        // overlap the table.
                        if (!filterRange.IsOverlapped(ref table._rangeRef))
                            actionData._worksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                    }
                }
            }
            else if (table._processingAction != StructuredObjectAction.Delete && table._processingAction != StructuredObjectAction.ConvertToRange)
            {
                // In a swap, tables outside the source move the other way, so the offset is
                // negated.
                bool offsetForward = actionData._actionDetails != WorksheetSwapRange;
                if (offsetForward || actionData.IsSourceOverlap(ref tableRange, false))
                    tableRange.Offset(rowOffset, columnOffset);
                else
                    tableRange.Offset(-rowOffset, -columnOffset);

                // Only a filter left in place is tested against the projected table.
                if (!filterInSource && !filterInTarget && tableRange.IsIntersected(ref filterRange))
                {
                    if (filterRange.Row == -1)
                        return true;
                    actionData._worksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false after setting a message when a pivot table moved onto the target would
        /// intersect this table; the table's own target placement is exempt.
        /// </summary>
        private bool CanProcessOnTargetTable(Table table, ref ActionData actionData)
        {
            var tableRange = table._rangeRef;

            // 目标区域有透视表时，不应移动到有表格的区域
            if (!actionData._isSource && actionData.ChangingPivotTables != null && actionData.ProcessingTable == null && !tableRange.IsOverlapped(actionData.ToRow, actionData.ToColumn, actionData.ToRow2, actionData.ToColumn2))
            {
                for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
                {
                    var spreadPivot = actionData.ChangingPivotTables[i] as SpreadsheetPivotTable;
                    Reference range = spreadPivot.GetTableRange();
                    // Moves each pivot range by the source-to-target offset. Example: source row 2
                    // to ToRow 10 moves its range down 8 rows.
                    range.Offset(actionData.ToRow - actionData.Row, actionData.ToColumn - actionData.Column);
                    if (range.IsIntersected(ref tableRange))
                    {
                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.OverlappedTable"));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Collects the table columns hit by the action that are data-bound, and queues each
        /// contiguous run as a resync segment using table-relative indexes.
        /// </summary>
        private void ProcessIntersectedBoundColumns(Table table, bool addChanging, ref ActionData actionData)
        {
            var tableRange = table._rangeRef;
            int intersectIndex0, intersectIndex2;

            int left = tableRange.Column;
            // The source side is used when there is no destination column (negative) or when this
            // call is for the source.
            var isSource = actionData._toColumn < 0 || actionData._isSource;

            if (isSource)
            {
                // A _column of -1 is handled as spanning every table column.
                if (actionData._column == -1)
                {
                    intersectIndex0 = 0;
                    intersectIndex2 = tableRange.Column2 - left;
                }
                else
                {
                    // Example: table columns 3..8 and action columns 5..12 give relative indexes
                    // 2..5.
                    intersectIndex0 = Math.Max(left, actionData._column) - left;
                    intersectIndex2 = Math.Min(tableRange.Column2, actionData._column2) - left;
                }
            }
            else
            {
                intersectIndex0 = Math.Max(left, actionData._toColumn) - left;
                intersectIndex2 = Math.Min(tableRange.Column2, actionData.ToColumn2) - left;
            }

            bool containsTableBoundCells = false;
            var dataManager = table._dataManager;

            int startSelectedColumn = -1;
            int endSelectedColumn = -1;

            Func<int, bool> funIsSourceTargetIntersectColumn;
            if (isSource)
                funIsSourceTargetIntersectColumn = actionData.IsSourceIntersectColumn;
            else
                funIsSourceTargetIntersectColumn = actionData.IsTargetIntersectColumn;

            // Builds runs: touched bound columns 0, 1 and 3 yield segments 0..1, flushed at column
            // 2, and 3..3, flushed after the loop.
            for (int col = intersectIndex0; col <= intersectIndex2; ++col)
            {
                if (funIsSourceTargetIntersectColumn(col + left) && dataManager.IsColumnBound(col))
                {
                    containsTableBoundCells = true;
                    if (startSelectedColumn == -1)
                    {
                        startSelectedColumn = endSelectedColumn = col;
                        continue;
                    }
                    else if (endSelectedColumn + 1 == col)
                    {
                        endSelectedColumn = col;
                        continue;
                    }
                    else
                    {
                        actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(table, col, col));
                        startSelectedColumn = endSelectedColumn = col;
                        continue;
                    }
                }
                // Any column that is untouched or unbound closes the open run.
                if (startSelectedColumn >= 0)
                {
                    actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(table, startSelectedColumn, endSelectedColumn));
                    startSelectedColumn = -1;
                }
            }
            // A run still open at the end finished at intersectIndex2.
            if (startSelectedColumn >= 0)
            {
                actionData.AddSyncRequiredTable(new Table.SyncRequiredTableColumnSegment(table, startSelectedColumn, intersectIndex2));
            }

            if (containsTableBoundCells)
            {
                // Touching the header row of a bound column also requires value changes.
                if (table.ShowHeaders && actionData.IsSourceIntersectRow(table.HeadersRow))
                    actionData.IsRequiredChangeValue = true;

                actionData.ContainsTableBoundCells = true;

                // Only the default cell path passes true, making the table changing when bound
                // columns were hit.
                if (addChanging)
                    actionData.AddChangingTable(table);
            }
        }

        /// <summary>
        /// Range-level hook, separate from the per-node checks above; tables never stop an action
        /// here.
        /// </summary>
        protected internal override bool ShouldStopProcessing(Worksheet worksheet, ref ActionData rangeActionData)
        {
            return false;
        }
    }
}
