/*
 * Decides, for each auto filter node found in a worksheet's action tree, whether a table or cell
 * action must be stopped, and records on the ActionData what should happen to the filter
 * afterwards (move or remove, on the source or target sheet). ShouldStopProcessingInternal does
 * the per-node checks and can also set an error result or mark tables for deletion through
 * AddChangingTable. ShouldStopProcessing never stops an action at range level. Process acts after
 * the checks: it deletes the worksheet's filter when a clear-all or remove touches it.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Observer attached to auto filter nodes: every node it inspects carries an AutoFilter as its
    /// AssociatedObject, which the casts below rely on.
    /// </summary>
    class AutoFilterActionObserver : ActionObserver
    {
        /// <summary>
        /// Detail codes matched against actionData._actionDetails when the action kind is
        /// Actions.AutoFilter.
        /// </summary>
        private const int CellsClear = 65539;
        private const int CellsClearContents = 65540;
        private const int CellsCopy = 65541;
        private const int CellsMove = 65542;
        private const int CellsRelocate = 65543;
        private const int CellsClearAll = 65544;
        private const int CellsRemove = 65547;
        private const int CellsShiftDown = 65548;
        private const int CellsShiftRight = 65549;
        private const int CellsShiftLeft = 65550;
        private const int CellsShiftUp = 65551;

        /// <summary>
        /// Detail codes matched against actionData._actionDetails when the action kind is
        /// Actions.Table.
        /// </summary>
        private const int AutoFilterDelete = 196609;
        private const int AutoFilterSetCell = 196610;
        private const int AutoFilterSetWholeRange = 196611;
        private const int AutoFilterSetRow = 196612;
        private const int AutoFilterApplyFilter = 196613;
        private const int AutoFilterSetColumn = 196614;
        private const int AutoFilterRemoveAllFilters = 196615;

        /// <summary>
        /// Returns true to stop the action at this node and false to let it go on; along the way it
        /// may set _worksheetFilterPostAction, _targetWorksheetFilterPostAction, Result, or table
        /// processing states, so a false result can still carry side effects.
        /// </summary>
        internal override bool ShouldStopProcessingInternal(Worksheet worksheet, ref RTree<ActionNode>.RTreeNode rTreeNode, ref ActionNode dataNode, ref ActionData actionData)
        {
            // The source half of a copy is let through before any other check, whatever the action
            // kind.
            if (actionData._isSource && actionData._actionDetails == CellsCopy)
                return false;
            var a = actionData._actionDetails;
            AutoFilter autoFilter;

            switch (actionData._action)
            {
                case Actions.Table:
                    switch (a)
                    {
                        // Setting a whole range only continues on nodes whose filter range the
                        // source overlaps; all other nodes stop.
                        case AutoFilterSetWholeRange:
                            autoFilter = (AutoFilter)dataNode.AssociatedObject;
                            if (!actionData.IsSourceOverlap(ref autoFilter._rangeRef, false))
                                return true;
                            break;
                        // A delete that overlaps the filter marks the filter for removal and
                        // continues; a delete elsewhere stops at this node.
                        case AutoFilterDelete:
                            autoFilter = (AutoFilter)dataNode.AssociatedObject;
                            if (actionData.IsSourceOverlap(ref autoFilter._rangeRef, false))
                            {
                                actionData._worksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                                return false;
                            }
                            return true;
                        case AutoFilterSetCell:
                            int row = actionData._row;
                            int row2 = actionData._row2;
                            int column = actionData._column;
                            int column2 = actionData._column2;

                            // A row of -1 stands for whole columns, so it is widened to every row
                            // of the sheet; for example row -1 on a 100-row sheet becomes rows 0
                            // to 99.
                            if (row == -1)
                            {
                                row = 0;
                                row2 = worksheet._rowCount - 1;
                            }

                            // A column of -1 is widened to start at column 0 as well, with its end
                            // taken from the line below.
                            if (column == -1)
                            {
                                column = 0;
                                column2 = worksheet._rowCount - 1;
                            }

                            // IntersectWith takes its bounds in column, row, column2, row2 order,
                            // unlike Reference, which is row first.
                            return rTreeNode.IntersectWith(column, row, column2, row2);

                        // Applying or clearing filters stops at every node that the action range
                        // intersects.
                        case AutoFilterApplyFilter:
                        case AutoFilterRemoveAllFilters:
                            return rTreeNode.IntersectWith(actionData._column, actionData._row, actionData._column2, actionData._row2);
                        // Stops only when the node intersects and the action's columns do not
                        // cover the filter's columns; for a filter on columns 2 to 5, an action on
                        // 3 to 5 stops because 3 > 2, while 1 to 6 goes on.
                        case AutoFilterSetColumn:
                            var range = ((AutoFilter)dataNode.AssociatedObject)._rangeRef;
                            return rTreeNode.IntersectWith(actionData._column, actionData._row, actionData._column2, actionData._row2) && (actionData.Column > range.Column || range.Column2 > actionData.Column2);
                        // Same rule as SetColumn, applied to rows: stops when the action's rows
                        // fail to span the filter's rows.
                        case AutoFilterSetRow:

                            var range2 = ((AutoFilter)dataNode.AssociatedObject)._rangeRef;
                            return rTreeNode.IntersectWith(actionData._column, actionData._row, actionData._column2, actionData._row2) && (actionData.Row > range2.Row || range2.Row2 > actionData.Row2);
                    }
                    break;
                // Cell actions run through two switches: the first handles clears and shifts and
                // rejects unknown details, the second adds copy, move and relocate checks.
                case Actions.AutoFilter:
                    autoFilter = (AutoFilter)dataNode.AssociatedObject;
                    switch (a)
                    {
                        // These details pass straight to the checks after the switch.
                        case CellsCopy:
                        case CellsMove:
                        case CellsRelocate:
                            break;
                        case CellsClear:
                        case CellsClearContents:
                        case CellsClearAll:
                            // Only clears whose masked options equal Contents go on to the header
                            // test; any other combination continues the action untouched.
                            if ((actionData._options & (BaseManipulationOptions.ExcludeTable_Filter | BaseManipulationOptions.Formulas | BaseManipulationOptions.Values)) != BaseManipulationOptions.Contents)
                                return false;
                            // changedCells is cut down to the filter's first row, so only clearing
                            // the header row removes the filter; for a filter on rows 3 to 10 that
                            // is row 3 alone.
                            Reference changedCells = autoFilter._rangeRef;
                            changedCells.Row2 = changedCells.Row;
                            if (actionData.IsSourceOverlap(ref changedCells, false))
                                actionData._worksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                            return false;
                        case CellsShiftDown:
                        case CellsShiftUp:
                        case CellsShiftRight:
                        case CellsShiftLeft:
                            bool shiftRows = a == CellsShiftDown || a == CellsShiftUp;
                            // affectedRange is the bounding box of source and destination; for a
                            // shift of rows 5 to 8 down to 9 to 12 it covers rows 5 to 12.
                            var affectedRange = new Reference(Math.Min(actionData.Row, actionData.ToRow), Math.Min(actionData.Column, actionData.ToColumn), Math.Max(actionData.Row2, actionData.ToRow2), Math.Max(actionData.Column2, actionData.ToColumn2));
                            var overlap = autoFilter.Range.IntersectWith(ref affectedRange);
                            // A shift that covers part of the filter and starts at its first row
                            // (row shifts) or first column (column shifts) would split the filter,
                            // so a localized error is set as the result and the action stops.
                            if (!overlap.IsEmpty() && !overlap.Equals(autoFilter.Range) && (shiftRows ? overlap.Row == autoFilter.Range.Row : overlap.Column == autoFilter.Range.Column))
                            {
                                actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("Table.OverlapFilter", (string)null));
                                return true;
                            }
                            break;
                        default:
                            // Any other detail lets the action go on.
                            return false;
                    }

                    // Without the Contents option, copy, move, relocate and shift actions skip
                    // every remaining check and continue.
                    if ((actionData._options & BaseManipulationOptions.Contents) == 0)
                        break;

                    // Local copy of the filter range, passed by ref to the overlap helpers.
                    var overlapRef = autoFilter._rangeRef;
                    switch (a)
                    {
                        case CellsCopy:
                        case CellsMove:
                            if (actionData._isSource && actionData.IsSourceOverlap(ref overlapRef, false))
                            {
                                var targetWorksheet = actionData._targetWorksheet;

                                // The filter range is moved by the copy/move offsets; if it would
                                // reach beyond the target sheet, the action stops. For example
                                // rows 0 to 9 moved 95 rows on a 100-row target end at row 104,
                                // which is 100 or more.
                                var translatedRef = overlapRef.Translate(actionData.TranslatedRows, actionData.TranslatedColumns);
                                if (translatedRef.Row2 >= targetWorksheet.RowCount || translatedRef.Column2 >= targetWorksheet.ColumnCount)
                                    return true;
                            }
                            break;
                        case CellsRelocate:
                            // A relocate touching the filter on either side moves the filter with
                            // the cells.
                            if (actionData.IsSourceOverlap(ref overlapRef, false) || actionData.IsTargetOverlap(ref overlapRef))
                                // should move the overlap
                                actionData._worksheetFilterPostAction = ActionData.FilterPostActions.Move;
                            break;
                    }

                    // Reached here only by move and the four shifts, since copy and relocate are
                    // excluded.
                    if (a != CellsCopy && a != CellsRelocate)
                    {
                        // The source overlaps the filter on its own worksheet: a move or shift
                        // within one sheet carries the filter along, while a move to another sheet
                        // removes it from the source.
                        if (actionData.IsSourceOverlap(ref overlapRef, (actionData._options & BaseManipulationOptions.SkipIntersectedSpan) != 0) && autoFilter.Worksheet == actionData.Worksheet)
                        {
                            // overlap the auto filter object
                            if (actionData._worksheet == actionData._targetWorksheet)
                                actionData._worksheetFilterPostAction = ActionData.FilterPostActions.Move;
                            else
                                actionData._worksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                        }
                        else if (actionData.IsTargetOverlap(ref overlapRef) && (autoFilter.Worksheet != actionData._targetWorksheet || a != CellsMove))
                        {
                            // The destination lands on the filter, so the target's filter is
                            // removed, except for a move within the filter's own worksheet.
                            actionData._targetWorksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                        }
                        else
                        {
                            // With no filter overlap, the table being processed decides: inserts
                            // and header or totals toggles stop at this node.
                            var table = actionData.ProcessingTable;
                            if (table != null)
                            {
                                var action = table._processingAction;
                                switch (action)
                                {
                                    case StructuredObjectAction.Insert:
                                        return true;
                                    case StructuredObjectAction.DeleteTotals:
                                        if (!table.ShowTotals)
                                        {
                                            var tableRange = table._rangeRef;
                                            var row3 = tableRange.Row2;
                                            // With totals hidden, stops when the filter starts
                                            // below the table's last row and is either directly
                                            // adjacent or separated by a non-empty row; for a
                                            // table on rows 2 to 10, a filter starting at row 11
                                            // is adjacent.
                                            if (row3 < overlapRef.Row && (row3 + 1 == overlapRef.Row || !worksheet._dataStorage.IsEmpty(row3 + 1, tableRange.Column, tableRange.Column2)))
                                                return true;
                                        }
                                        break;
                                    case StructuredObjectAction.DeleteHeaders:
                                        if (!table.ShowHeaders)
                                        {
                                            var headerTableRange = table._rangeRef;
                                            var row4 = headerTableRange.Row;
                                            // Mirror of the totals case: with headers hidden,
                                            // stops when the filter ends above the table's first
                                            // row and is adjacent or the row just above the table
                                            // holds data.
                                            if (row4 > overlapRef.Row2 && (row4 - 1 == overlapRef.Row2 || !worksheet._dataStorage.IsEmpty(row4 - 1, headerTableRange.Column, headerTableRange.Column2)))
                                                return true;
                                        }
                                        break;
                                    case StructuredObjectAction.ToggleHeaders:
                                    case StructuredObjectAction.ToggleTotals:
                                        return true;
                                }
                            }
                        }
                    }

                    // Collects tables the action may change: the source side queries the target
                    // sheet's tables under the moved filter range, while the target side reuses
                    // the list the source side recorded.
                    List<Table> changingTables = null;
                    if (actionData._isSource)
                    {
                        var tables = actionData._targetWorksheet._listTables;
                        if (tables != null && tables.Count > 0)
                        {
                            changingTables = new List<Table>();
                            var checkTableCondition = autoFilter._rangeRef;
                            // A -1 bound means the whole sheet along that axis, so it is widened
                            // before the overlap test.
                            if (checkTableCondition.Row == -1)
                            {
                                checkTableCondition.Row = 0;
                                checkTableCondition.Row2 = autoFilter.Worksheet.RowCount - 1;
                            }

                            if (checkTableCondition.Column == -1)
                            {
                                checkTableCondition.Column = 0;
                                checkTableCondition.Column2 = autoFilter.Worksheet.ColumnCount - 1;
                            }

                            // Tables are only gathered when the action's own range touches the
                            // filter.
                            if (checkTableCondition.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                            {
                                var r = checkTableCondition.Translate(actionData.TranslatedRows, actionData.TranslatedColumns);
                                Table[] overlaps = tables.Query(r.Row, r.Column, r.Row2, r.Column2, true);
                                for (int i = 0; i < overlaps.Length; ++i)
                                {
                                    changingTables.Add(overlaps[i]);
                                }
                            }
                        }
                    }
                    else
                        changingTables = actionData.ChangingTables;

                    if (changingTables != null)
                    {
                        // Offset from source to destination, zero for whole-sheet bounds; moving
                        // from row 4 to row 7 gives 3.
                        int rowOffset = actionData._row == -1 ? 0 : actionData._toRow - actionData._row;
                        int colOffset = actionData._column == -1 ? 0 : actionData._toColumn - actionData._column;

                        // checkSkip holds when the filter has concrete rows, or when a
                        // whole-column action includes headers; when it is false, any intersecting
                        // table stops the action at this node.
                        bool checkSkip = autoFilter._rangeRef.Row != -1 || (actionData.Row == -1 &&
                        (actionData._options & BaseManipulationOptions.IncludeHeaders) != 0);
                        // Walks backwards and skips tables already marked for deletion by an
                        // earlier node.
                        for (var i = changingTables.Count - 1; i >= 0; --i)
                        {
                            var changingTable = changingTables[i];
                            if (changingTable._processingAction == StructuredObjectAction.Delete)
                                continue;
                            var changingRange = changingTable._rangeRef;
                            // Table ranges under the source are moved to the destination; others
                            // are taken as target tables and mapped back to source coordinates.
                            if (actionData.IsSourceOverlap(ref changingRange, false))
                            {
                                changingRange.Offset(rowOffset, colOffset);
                            }
                            else
                            {
                                // target worksheet
                                changingRange.Offset(-rowOffset, -colOffset);
                            }
                            if (rTreeNode.IntersectWith(changingRange.Column, changingRange.Row, changingRange.Column2, changingRange.Row2))
                            {
                                if (checkSkip)
                                {
                                    if (actionData._isSource)
                                    {
                                        // A clipboard action on the source marks the table for
                                        // deletion and lets the action go on at once.
                                        if ((actionData.ManipulationOptions & BaseManipulationOptions.Clipboard) != 0)
                                        {
                                            actionData.AddChangingTable(changingTable);
                                            changingTable._processingAction = StructuredObjectAction.Delete;
                                            return false;
                                        }
                                        // A table that lies wholly inside the node is marked for
                                        // deletion and the loop goes on; a partial overlap removes
                                        // the filter instead and continues the action.
                                        if (rTreeNode.Contains(changingRange.Row, changingRange.Column, changingRange.Row2, changingRange.Column2))
                                        {
                                            actionData.AddChangingTable(changingTable);
                                            changingTable._processingAction = StructuredObjectAction.Delete;
                                        }
                                        else
                                        {
                                            actionData._worksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                                            return false;
                                        }
                                    }
                                    else if (rTreeNode.IsOverlapped(changingRange.Row, changingRange.Column, changingRange.Row2, changingRange.Column2))
                                    {
                                        if (actionData._worksheet != actionData._targetWorksheet || !actionData.IsSourceOverlap(ref overlapRef, (actionData._options & BaseManipulationOptions.SkipIntersectedSpan) != 0))
                                            actionData._targetWorksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                                    }
                                    else
                                    {
                                        // A copy either removes the target filter (clipboard
                                        // paste) or marks the table for deletion and keeps
                                        // looping.
                                        if (actionData._actionDetails == CellsCopy)
                                        {
                                            // in a cell paste, we will remove the whole filter
                                            if ((actionData.ManipulationOptions & BaseManipulationOptions.Clipboard) != 0)
                                            {
                                                actionData._targetWorksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                                                return false;
                                            }
                                            actionData.AddChangingTable(changingTable);
                                            changingTable._processingAction = StructuredObjectAction.Delete;

                                        }
                                        else if (rTreeNode.IntersectWith(changingRange.Column, changingRange.Row, changingRange.Column2, changingRange.Row2))
                                        {
                                            // Within one sheet the target filter is removed unless
                                            // the source overlaps it; across sheets the table is
                                            // marked for deletion; both cases continue the action.
                                            if (actionData._targetWorksheet == actionData._worksheet)
                                            {
                                                if (!actionData.IsSourceOverlap(ref overlapRef, false))
                                                    actionData._targetWorksheetFilterPostAction = ActionData.FilterPostActions.Remove;
                                            }
                                            else
                                            {
                                                actionData.AddChangingTable(changingTable);
                                                changingTable._processingAction = StructuredObjectAction.Delete;
                                            }
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    // Without checkSkip, any intersecting table stops the action.
                                    return true;
                                }
                            }

                        }
                    }
                    break;
            }

            // Every path that reaches here continues the action.
            return false;
        }

        /// <summary>
        /// Range-level check: this observer never stops an action here, leaving all decisions to
        /// the per-node method.
        /// </summary>
        protected internal override bool ShouldStopProcessing(Worksheet worksheet, ref ActionData rangeActionData)
        {
            return false;
        }

        /// <summary>
        /// Once a clear-all or remove cell action reaches the auto filter, the worksheet's filter
        /// is deleted if the source overlaps it; other actions are ignored.
        /// </summary>
        protected internal override void Process(ref ActionData actionData)
        {
            Actions a = actionData.Action;
            switch (a)
            {
                case Actions.AutoFilter:
                    if (actionData._actionDetails == CellsClearAll || actionData._actionDetails == CellsRemove)
                    {
                        var autoFilter = actionData.Worksheet.AutoFilter;
                        if (autoFilter != null)
                        {
                            if (actionData.IsSourceOverlap(ref autoFilter._rangeRef, false))
                                autoFilter.Delete();
                        }
                    }
                    break;
            }
        }
    }
}
