/*
 * Moves a rectangular block of cells, or whole rows or columns, within this worksheet or onto
 * another worksheet, and also exposes a public copy entry point. A row or column of -1 marks an
 * entire-axis operation. The ActionData-returning MoveInternal sets up the range, builds an
 * ActionData through the command manager, validates it, and starts change tracking on the
 * calculation engine before the work and stops it afterwards. ApplyRangeMove does the per-aspect
 * work (styles, tables, pivot tables, cell data and formulas, tags, hyperlinks, comments, merged
 * cells, sparklines, filters, sort) and collects an ActionCategory that callers use for
 * invalidation and notifications. A bool-returning MoveInternal serves table operations, and Copy
 * forwards to CopyInternal.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet : WorksheetBase, IChart, ISheet, IOutline, IProtection, NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, ICalcWorksheet, IReferenceSource, IComparable, IStructuredObject, IEquatable<IStructuredObject>, IWorksheet, IExtensibleObject<Worksheet>, IExtension<Worksheet>, IComments, ICommentsThreaded, IHyperlinks, IPanes
    {
        #region Move

        /// <summary>
        /// Returns the ActionData whose Result describes the outcome. This method sets Result only
        /// on the early no-op path and when both ApplyRangeMove and MoveExtra succeed; on a failed
        /// validation it returns the data as IsValidMove left it. A row of -1 means entire columns
        /// and a column of -1 means entire rows. The moveAction default is the same action code
        /// that the table overload below passes to CreateActionData.
        /// </summary>
        internal ActionData MoveInternal(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options, ref AdjustExpressionData adjustData, Worksheet targetWorksheet = null, bool notifyUI = true, bool appendDataChange = false, CopyType copyType = CopyType.General, int moveAction = 65542)
        {
            // A null target means the move stays on this sheet.
            if (targetWorksheet == null)
            {
                targetWorksheet = this;
            }
            // The source* copies keep the caller's -1 entire-axis markers, while row, column and
            // the counts below get concrete values. The markers are replaced only when this
            // sheet's size on that axis differs from the target's, so an entire-axis move between
            // differently sized sheets is handled as an ordinary range.
            int sourceRow = row;
            int sourceColumn = column;
            int sourceRowCount = rowCount;
            int sourceColumnCount = columnCount;
            // The unclamped destination is kept for the self-move check further down, which
            // compares against it rather than the clamped toRow and toColumn.
            int originalToRow = toRow;
            int originalToColumn = toColumn;
            if (sourceRow == -1)
            {
                // Example: row -1 on a 1000-row sheet gives row 0 and rowCount 1000; if the target
                // also has 1000 rows, sourceRow stays -1 and the entire-axis paths below are
                // taken.
                row = 0;
                rowCount = _rowCount;
                if (rowCount != targetWorksheet._rowCount)
                {
                    sourceRow = 0;
                    sourceRowCount = rowCount;
                }
            }
            if (sourceColumn == -1)
            {
                column = 0;
                columnCount = _columnCount;
                if (columnCount != targetWorksheet._columnCount)
                {
                    sourceColumn = 0;
                    sourceColumnCount = columnCount;
                }
            }
            // Negative destination coordinates clamp to 0, so an entire-axis destination of -1
            // starts at the first row or column.
            if (toRow < 0)
            {
                toRow = 0;
            }
            if (toColumn < 0)
            {
                toColumn = 0;
            }
            WorkbookSet workbookSet = _workbookSet;
            ActionCategory actionCategory = ActionCategory.General;
            BaseManipulationOptions baseManipulationOptions = (BaseManipulationOptions)options;
            // The recorded last row is _rowCount - 1 when sourceRow is still -1, otherwise
            // sourceRow + rowCount - 1; for example sourceRow 5 with rowCount 3 ends at row 7. The
            // start passed here may still be -1.
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, sourceRow, sourceColumn, (sourceRow == -1) ? (_rowCount - 1) : (sourceRow + rowCount - 1), (sourceColumn == -1) ? (_columnCount - 1) : (sourceColumn + columnCount - 1), toRow, toColumn, transpose: false, Actions.Worksheet, moveAction, null, targetWorksheet);
            actionData._copyType = copyType;
            // A move onto itself on the same sheet returns a General success without touching any
            // storage. The check compares the concrete row and column against the destination as
            // the caller gave it.
            if (targetWorksheet == this && row == originalToRow && column == originalToColumn)
            {
                actionData.Result = new ActionResult<object>(this, actionCategory);
                return actionData;
            }
            actionData._options = baseManipulationOptions;
            // IsValidMove works on the ActionData by reference. On failure, any table processing
            // actions it recorded are cleared before returning, and no tracking has been started
            // yet.
            if (!IsValidMove(ref actionData))
            {
                actionData.ClearChangingTablesProcessingAction();
                return actionData;
            }
            CalculationEngine calcEngine = workbookSet._calcEngine;
            // Tracking mode is chosen once. Dirty-cell tracking is used when on-demand calculation
            // is disabled; otherwise value-change tracking is used if a cell-value-changed event
            // is available. Every path past validation reaches the matching stop calls near the
            // end.
            bool cdNotUsed = calcEngine.IsCalculationOnDemandDisabled();
            bool trackValueChanges = workbookSet.IsCellValueChangedEventAvailable();
            if (cdNotUsed)
            {
                calcEngine.StartTrackingDirtyCells();
            }
            else if (trackValueChanges)
            {
                workbookSet.StartTrackingValueChangedCells();
            }
            // The clamped destination is captured for MoveExtra.
            int clampedToRow = toRow;
            int clampedToColumn = toColumn;
            // This flag becomes false when formatting of entire rows or columns goes to another
            // sheet. It is passed to ApplyRangeMove.
            bool clearFilterInSource = true;
            if (sourceRow == -1 || sourceColumn == -1)
            {
                // This step applies only to entire-axis moves that carry formatting or number
                // formats.
                if ((baseManipulationOptions & (BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats)) != 0)
                {
                    // A nonzero post action means an AutoFilter is involved. For Move, the filter
                    // is kept when its range row is -1, meaning it spans entire columns. Otherwise
                    // it is cleared, and the first argument is true only when the post action is
                    // Remove.
                    if (actionData._worksheetFilterPostAction != 0)
                    {
                        bool isEntireColumn = false;
                        if (actionData._worksheetFilterPostAction == ActionData.FilterPostActions.Move)
                        {
                            isEntireColumn = (_layoutManager._autoFilter.Range.Row == -1);
                        }
                        if (!isEntireColumn)
                        {
                            _layoutManager._autoFilter.ClearInternal(actionData._worksheetFilterPostAction == ActionData.FilterPostActions.Remove, notifyUI);
                        }
                    }
                    // For entire-axis moves on the same sheet with non-flattened styles, the style
                    // storage is moved here. The sourceRow and sourceColumn passed may still be
                    // -1.
                    if (targetWorksheet == this && !_workbook._styles.IsFlattenStyles)
                    {
                        _styleStorage.Move(sourceRow, sourceColumn, toRow, toColumn, rowCount, columnCount, copyType);
                    }
                    if (targetWorksheet != this)
                    {
                        clearFilterInSource = false;
                    }
                    // IME joins the category that is later reported in the data-changed
                    // notifications.
                    actionCategory |= ActionCategory.IME;
                }
            }
            if (targetWorksheet == null)
            {
                targetWorksheet = this;
            }
            bool moveContents = (baseManipulationOptions & BaseManipulationOptions.Contents) != 0;
            // Processing of untouched expression ranges is suspended only when contents move. The
            // returned flag is handed back on resume, and untouchedRangesResumed makes sure the
            // resume happens exactly once, either after the dependency requests or in the fallback
            // after the main block.
            bool untouchedRangesSuspended = moveContents && calcEngine.SuspendProcessingUntouchedExpressionRanges();
            bool untouchedRangesResumed = false;
            // These are the inclusive ends of the concrete source range; for example row 0 with
            // rowCount 1000 ends at row 999.
            int row2 = row + rowCount - 1;
            int column2 = column + columnCount - 1;
            // The shared ActionResult<Table>.Failed is passed by reference as the table result for
            // this non-table move. ApplyRangeMove returns false only when a bound data manager
            // rejects the move, and then drawings, MoveExtra and the notifications are all
            // skipped.
            if (ApplyRangeMove(row, column, toRow, toColumn, rowCount, columnCount, baseManipulationOptions, ref ActionResult<Table>.Failed, ref actionData, ref adjustData, targetWorksheet, out var invalidationTypes, clearFilterInSource))
            {
                actionCategory |= invalidationTypes;
                // Drawing updates and table cleanup run only for a non-empty range.
                if (rowCount != 0 && columnCount != 0)
                {
                    if ((baseManipulationOptions & BaseManipulationOptions.Shape) != 0)
                    {
                        WorksheetDrawing drawing = _drawing;
                        if (drawing != null)
                        {
                            if (drawing.OnMoved(row, column, toRow, toColumn, rowCount, columnCount, ref actionData))
                            {
                                actionCategory |= ActionCategory.DrawingObject;
                            }
                            // Linked drawing objects that OnMoved reports as not copied are
                            // removed from this sheet's drawing.
                            List<DrawingObject> uncopiedLinkedDrawingObjects = actionData.UncopiedLinkedDrawingObjects;
                            if (uncopiedLinkedDrawingObjects != null)
                            {
                                foreach (DrawingObject item in uncopiedLinkedDrawingObjects)
                                {
                                    drawing.Remove(item);
                                }
                            }
                        }
                    }
                    Tables.CleanTables(ref actionData);
                }
                // MoveExtra receives the source values, which may still be -1, and the clamped
                // destination. If it returns false, validation circles are not cleared, no
                // notifications are sent and Result stays unset.
                if (MoveExtra(sourceRow, sourceColumn, clampedToRow, clampedToColumn, sourceRowCount, sourceColumnCount, options, ref adjustData, targetWorksheet, ref actionData))
                {
                    // Data-validation circles are cleared on the source sheet and, for a
                    // cross-sheet move, on the target sheet too.
                    _dataValidations?.ClearCircles();
                    if (targetWorksheet != this)
                    {
                        targetWorksheet._dataValidations?.ClearCircles();
                    }
                    // Row and column layout changes only for entire-axis moves with formatting. On
                    // the same sheet, UpdateLayoutAfterMove shifts the layout. Across sheets, the
                    // layout is copied to the target and then cleared on the source.
                    if ((sourceRow == -1 || sourceColumn == -1) && (baseManipulationOptions & (BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats)) != 0)
                    {
                        if (targetWorksheet == this)
                        {
                            UpdateLayoutAfterMove(sourceRow, sourceColumn, toRow, toColumn, rowCount, columnCount, notifyUI, ref actionCategory);
                        }
                        else
                        {
                            LayoutManager layoutManager = _layoutManager;
                            layoutManager.CopyEntireAxis(sourceRow, sourceColumn, targetWorksheet._layoutManager, toRow, toColumn, rowCount, columnCount);
                            // sourceRow -1 means entire columns. If sourceColumn is also -1, the
                            // whole sheet is involved: all source rows are cleared and both sheets
                            // are invalidated and notified over all rows, and then the column
                            // clearing below runs from column 0.
                            if (sourceRow == -1)
                            {
                                int clearedColumn;
                                if (sourceColumn == -1)
                                {
                                    clearedColumn = 0;
                                    layoutManager.ClearRows(0, _rowCount);
                                    InvalidateLayout(0, 0);
                                    targetWorksheet.InvalidateLayout(0, 0);
                                    NotifyRowVisibilityChange(0, _rowCount - 1, notifyUI);
                                    targetWorksheet.NotifyRowVisibilityChange(0, _rowCount - 1, notifyUI);
                                }
                                else
                                {
                                    clearedColumn = sourceColumn;
                                }
                                // Columns are cleared from clearedColumn for columnCount columns,
                                // and the SkipIntersectedSpan option is passed through. The target
                                // is invalidated and notified from toColumn over the same width.
                                layoutManager.ClearColumnsInternal(clearedColumn, columnCount, (baseManipulationOptions & BaseManipulationOptions.SkipIntersectedSpan) != 0);
                                InvalidateLayout(0, clearedColumn);
                                targetWorksheet.InvalidateLayout(0, toColumn);
                                NotifyColumnVisibilityChange(clearedColumn, clearedColumn + columnCount - 1, notifyUI);
                                targetWorksheet.NotifyColumnVisibilityChange(toColumn, toColumn + columnCount - 1, notifyUI);
                            }
                            else if (sourceColumn == -1)
                            {
                                // Entire rows moved to another sheet: the source rows are cleared,
                                // and both sheets are invalidated and notified for their own row
                                // spans.
                                layoutManager.ClearRowsInternal(sourceRow, rowCount, (baseManipulationOptions & BaseManipulationOptions.SkipIntersectedSpan) != 0);
                                InvalidateLayout(sourceRow, 0);
                                targetWorksheet.InvalidateLayout(toRow, 0);
                                NotifyRowVisibilityChange(sourceRow, sourceRow + rowCount - 1, notifyUI);
                                targetWorksheet.NotifyRowVisibilityChange(toRow, toRow + rowCount - 1, notifyUI);
                            }
                        }
                    }
                    // These are the inclusive ends of the destination range; for example toRow 20
                    // with rowCount 5 ends at row 24.
                    int row3 = toRow + rowCount - 1;
                    int column3 = toColumn + columnCount - 1;
                    if (moveContents)
                    {
                        // When contents move, dependents of both the vacated and the filled range
                        // are requested for notification before untouched-range processing
                        // resumes.
                        calcEngine.RequestNotifyDependencyRange(this, row, column, row2, column2);
                        calcEngine.RequestNotifyDependencyRange(targetWorksheet, toRow, toColumn, row3, column3);
                        calcEngine.ResumeProcessingUntouchedExpressionRanges(untouchedRangesSuspended, true, false, false);
                        untouchedRangesResumed = true;
                        // Form controls are updated only when shapes are part of the move and the
                        // target sheet has drawing objects.
                        if ((baseManipulationOptions & BaseManipulationOptions.Shape) != 0 && targetWorksheet.IsDrawingObjectAvailable())
                        {
                            _drawing?.UpdateFormControlsAfterMovedCopied(ref actionData);
                        }
                        actionData.SynchronizeTableColumns();
                    }
                    // Data-changed notifications pass -1 on the spanned axis: entire columns send
                    // row -1 with column bounds, and entire rows send column -1. The calculation
                    // engine is not notified here, because dependency notifications were requested
                    // separately above when contents moved.
                    if (sourceRow == -1)
                    {
                        NotifyDataChanged(-1, column, -1, column2, notifyUI, actionCategory, appendDataChange, notifyCalcEngine: false);
                        targetWorksheet.NotifyDataChanged(-1, toColumn, -1, column3, notifyUI, actionCategory, appendDataChange, notifyCalcEngine: false);
                    }
                    else if (sourceColumn == -1)
                    {
                        NotifyDataChanged(row, -1, row2, -1, notifyUI, actionCategory, appendDataChange, notifyCalcEngine: false);
                        targetWorksheet.NotifyDataChanged(toRow, -1, row3, -1, notifyUI, actionCategory, appendDataChange, notifyCalcEngine: false);
                    }
                    else
                    {
                        NotifyDataChanged(row, column, row2, column2, notifyUI, actionCategory, appendDataChange, notifyCalcEngine: false);
                        targetWorksheet.NotifyDataChanged(toRow, toColumn, row3, column3, notifyUI, actionCategory, appendDataChange, notifyCalcEngine: false);
                    }
                    // Success result carrying every category collected along the way.
                    actionData.Result = new ActionResult<object>(this, actionCategory);
                }
            }
            // This fallback resume covers the paths where ApplyRangeMove or MoveExtra failed after
            // suspension, so the engine never stays suspended.
            if (moveContents && !untouchedRangesResumed)
            {
                calcEngine.ResumeProcessingUntouchedExpressionRanges(untouchedRangesSuspended, true, false, false);
            }
            // Tracking stops in the same mode it was started.
            if (cdNotUsed)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (trackValueChanges)
            {
                workbookSet.StopTrackingValueChangedCells();
            }
            // Each pivot table still listed in ChangingPivotTables is regenerated, but only when
            // UI notification is on.
            if (notifyUI && actionData.ChangingPivotTables != null)
            {
                for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
                {
                    SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)actionData.ChangingPivotTables[i];
                    spreadsheetPivotTable.Generate(false);
                }
            }
            // This test uses the caller's ManipulationOptions. Every pivot cache whose source
            // sheet is this one and whose source overlaps the moved block is told the old and new
            // references. Example: rows 0–9 and columns 0–1 moved to (20, 3) give the new
            // reference (20, 3, 29, 4).
            if ((options & ManipulationOptions.Contents) != 0)
            {
                PivotCaches pivotCaches = _workbook.PivotCaches;
                for (int j = 0, count = pivotCaches.Count; j < count; j++)
                {
                    SpreadsheetPivotCacheDefinition spreadsheetPivotCacheDefinition = pivotCaches[j];
                    if (spreadsheetPivotCacheDefinition.Worksheet == this)
                    {
                        Reference refRange = new Reference(row, column, row2, column2);
                        Reference refNewRange = new Reference(toRow, toColumn, toRow + rowCount - 1,
                            toColumn + columnCount - 1);
                        if (spreadsheetPivotCacheDefinition.SourceReference.IsOverlapped(refRange))
                        {
                            spreadsheetPivotCacheDefinition.OnSourceRangeMoved(this, refRange, targetWorksheet, refNewRange);
                        }
                    }
                }
            }
            // Pending finalization runs only when the UI is notified and this change is not being
            // appended to a larger one.
            if (notifyUI && !appendDataChange)
            {
                calcEngine.ExecutePendingFinalize();
            }
            // This is reached on every path past validation, including failed moves.
            OnAfterRangeMoved(targetWorksheet, row, column, toRow, toColumn, rowCount, columnCount);
            return actionData;
        }

        /// <summary>
        /// Shifts entire-row or entire-column layout within this sheet. It then invalidates and
        /// notifies visibility over the span from the lower of source and destination to the end of
        /// the higher one. Example: rows 2–4 (rowCount 3) moved to row 10 invalidate from row 2 and
        /// notify rows 2 through 12.
        /// </summary>
        private void UpdateLayoutAfterMove(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, bool notifyUI, ref ActionCategory actionCategory)
        {
            _layoutManager.MoveEntireAxis(row, column, toRow, toColumn, rowCount, columnCount);
            actionCategory |= ActionCategory.Layout;
            // column -1 means entire rows; if row is also -1, the whole sheet is invalidated and
            // both axes are notified.
            if (column == -1)
            {
                if (row == -1)
                {
                    InvalidateLayout(0, 0);
                    NotifyRowVisibilityChange(0, _rowCount - 1, notifyUI);
                    NotifyColumnVisibilityChange(0, _columnCount - 1, notifyUI);
                }
                else if (row <= toRow)
                {
                    InvalidateLayout(row, 0);
                    NotifyRowVisibilityChange(row, toRow + rowCount - 1, notifyUI);
                }
                else
                {
                    InvalidateLayout(toRow, 0);
                    NotifyRowVisibilityChange(toRow, row + rowCount - 1, notifyUI);
                }
            }
            else if (row == -1)
            {
                // Entire columns use the same lower-to-higher span. When column equals toColumn,
                // both branches cover the same range.
                if (column < toColumn)
                {
                    InvalidateLayout(0, column);
                    NotifyColumnVisibilityChange(column, toColumn + columnCount - 1, notifyUI);
                }
                else
                {
                    InvalidateLayout(0, toColumn);
                    NotifyColumnVisibilityChange(toColumn, column + columnCount - 1, notifyUI);
                }
            }
        }

        /// <summary>
        /// Used when validation of a table move fails. If the action asks to toggle the totals row
        /// without moving, the toggle is applied to the result's table, the action is finalized,
        /// and true is returned. Otherwise the table result is replaced by a failure that keeps the
        /// same table and carries the details from the action result, and false is returned.
        /// </summary>
        private bool TryToggleTableTotalsRow(ref ActionData actionData, ref ActionResult<Table> tableActionResult)
        {
            if (actionData.ToggleTableTotalsRowWithoutMoving)
            {
                Table value = tableActionResult.Value;
                value.ToggleTableTotalsRowWithoutMoving(toggleTotalsRowWithoutMoving: true);
                actionData.ExecuteFinalize();
                return true;
            }
            tableActionResult = ActionResult<Table>.Fail(tableActionResult.Value, actionData.Result.Details);
            return false;
        }

        /// <summary>
        /// Table-oriented move that reports through the by-reference table result and returns bool.
        /// It returns false when CanTranslateRange rejects the geometry or ApplyRangeMove fails.
        /// Unlike the ActionData overload, it creates its ActionData without a target worksheet and
        /// sends UI data changes only through the UI manager.
        /// </summary>
        internal bool MoveInternal(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, BaseManipulationOptions options, ref ActionResult<Table> tableActionResult, ref AdjustExpressionData adjustData, bool clearFilterInSource = true, bool adjustBothSourceAndDestRange = false, Worksheet targetWorksheet = null)
        {
            if (CanTranslateRange(row, column, toRow, toColumn, rowCount, columnCount, false))
            {
                if (targetWorksheet == null)
                {
                    targetWorksheet = this;
                }
                bool sameWorksheet = this == targetWorksheet;
                // No work is needed when no All bits are set, or when all of them are set and the
                // block lands on itself. Example: options All on the same sheet at the same origin
                // returns true at once, while a partial option set at the same origin still
                // proceeds.
                if ((options & BaseManipulationOptions.All) == 0 || ((options & BaseManipulationOptions.All) == BaseManipulationOptions.All && sameWorksheet && row == toRow && column == toColumn))
                {
                    return true;
                }
                // The processing table comes from the table result, so later validation and
                // ApplyRangeMove act in that table's context.
                ActionData actionData = _workbookSet._commandManager.CreateActionData(this, row, column, row + rowCount - 1, column + columnCount - 1, toRow, toColumn, transpose: false, Actions.Worksheet, 65542, null, null);
                actionData.ProcessingTable = tableActionResult.Value;
                actionData._options = options;
                // Validation is skipped when the action is already marked valid. A failed
                // validation can still succeed through the totals-row toggle.
                if (!actionData.IsAlreadyValidAction && !IsValidMove(ref actionData))
                {
                    bool result = TryToggleTableTotalsRow(ref actionData, ref tableActionResult);
                    actionData.ClearChangingTablesProcessingAction();
                    return result;
                }
                // The processing table receives the toggle flag that validation left on the action
                // data, whether true or false.
                actionData.ProcessingTable?.ToggleTableTotalsRowWithoutMoving(actionData.ToggleTableTotalsRowWithoutMoving);
                if ((options & BaseManipulationOptions.Shape) != 0)
                {
                    // Here drawings are moved before the cell data; in the ActionData overload
                    // they follow ApplyRangeMove.
                    _drawing?.OnMoved(row, column, toRow, toColumn, rowCount, columnCount, ref actionData);
                }
                bool moved = ApplyRangeMove(row, column, toRow, toColumn, rowCount, columnCount, options, ref tableActionResult, ref actionData, ref adjustData, targetWorksheet, out var invalidationTypes, clearFilterInSource, adjustBothSourceAndDestRange);
                // The invalidation category is stored, and tables are cleaned, even when the move
                // failed.
                tableActionResult.SetInvalidateCategory(invalidationTypes);
                Tables.CleanTables(ref actionData);
                // Here pivot tables are regenerated without regard to any UI flag.
                if (actionData.ChangingPivotTables != null)
                {
                    for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
                    {
                        SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)actionData.ChangingPivotTables[i];
                        spreadsheetPivotTable.Generate(false);
                    }
                }
                if (moved)
                {
                    _dataValidations?.ClearCircles();
                    // When a UI manager is attached, data changes for both the source and
                    // destination rectangles are appended to it.
                    if (_workbookSet._isUIManagerAttached)
                    {
                        _workbookSet._uiManager.AppendDataChanged(this, row, column, row + rowCount - 1, column + columnCount - 1, invalidationTypes);
                        _workbookSet._uiManager.AppendDataChanged(targetWorksheet, toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1, invalidationTypes);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the move to each storage in turn. invalidationTypes starts as Data and gains a
        /// bit for each aspect that changed. It returns false only when a bound DataManager refuses
        /// the move; every other path finalizes the action and returns true.
        /// </summary>
        private bool ApplyRangeMove(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, BaseManipulationOptions options, ref ActionResult<Table> tableActionResult, ref ActionData actionData, ref AdjustExpressionData adjustData, Worksheet targetWorksheet, out ActionCategory invalidationTypes, bool clearFilterInSource = true, bool adjustBothSourceAndDestRange = false)
        {
            int row2 = row + rowCount - 1;
            int column2 = column + columnCount - 1;
            Table value = tableActionResult.Value;
            invalidationTypes = ActionCategory.Data;
            // A table in the middle of a processing action is prepared here and finished near the
            // end, and its category is merged in then.
            bool hasProcessingAction = value != null && value._processingAction != 0;
            if (hasProcessingAction)
            {
                value.PrepareProcessingAction(ref actionData);
            }
            bool moveConditionalFormatting = (options & BaseManipulationOptions.ConditionalFormatting) != 0;
            // moveAll is true only when every one of the ten listed flags is set; Formulas is not
            // among them. It controls conditional-formatting preparation, sparklines, filters and
            // sort.
            bool moveAll = (options & (BaseManipulationOptions.Values | BaseManipulationOptions.Comments | BaseManipulationOptions.Hyperlinks | BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats | BaseManipulationOptions.ConditionalFormatting | BaseManipulationOptions.CellType | BaseManipulationOptions.Shape | BaseManipulationOptions.DataValidation | BaseManipulationOptions.Sparkline))
                == (BaseManipulationOptions.Values | BaseManipulationOptions.Comments | BaseManipulationOptions.Hyperlinks | BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats | BaseManipulationOptions.ConditionalFormatting | BaseManipulationOptions.CellType | BaseManipulationOptions.Shape | BaseManipulationOptions.DataValidation | BaseManipulationOptions.Sparkline);
            PrepareCfInOtherSheets(moveConditionalFormatting, moveAll);
            PrepareSplittingInAllSheets(ref actionData, moveConditionalFormatting, moveAll);
            if ((options & (BaseManipulationOptions.Formatting | BaseManipulationOptions.NumberFormats)) != 0)
            {
                if (rowCount != 0 && columnCount != 0)
                {
                    if (targetWorksheet == this)
                    {
                        // On the same sheet, styles move using the action's copy type.
                        _styleStorage.Move(row, column, toRow, toColumn, rowCount, columnCount, actionData._copyType);
                    }
                    else
                    {
                        // Across sheets, styles are copied with row styles included and then
                        // cleared at the source. With flattened styles, a source spanning full
                        // height also clears its column styles (row -1), and one spanning full
                        // width also clears its row styles (column -1).
                        _styleStorage.Copy(row, column, targetWorksheet._styleStorage, toRow, toColumn, rowCount, columnCount, includeRowStyle: true, clearEmptyCellColumnStyle: true);
                        _styleStorage.Clear(row, column, rowCount, columnCount);
                        if (_workbook._styles.IsFlattenStyles)
                        {
                            if (row == 0 && rowCount == _rowCount)
                            {
                                _styleStorage.Clear(-1, column, 1, columnCount);
                            }

                            if (column == 0 && columnCount == _columnCount)
                            {
                                _styleStorage.Clear(row, -1, rowCount, 1);
                            }
                        }
                        // For a clipboard paste to another sheet while this sheet is protected,
                        // the cleared source cells are set unlocked.
                        if (actionData._copyType == CopyType.ClipboardPaste && ProtectionMode != ProtectionMode.None)
                        {
                            API.Range range = Range(row, column, row + rowCount - 1, column + columnCount - 1);
                            range.CellStyle.SetLocked(false, false);
                        }
                    }
                    invalidationTypes |= ActionCategory.IME;
                }
                if (_listTables != null && _listTables.Count > 0)
                {
                    // The columns computed here are the source columns not covered again by the
                    // destination when the block shifts sideways within the same rows. Example:
                    // columns 2–5 moved to column 4 give 2–3; moved to column 0 they give 4–5. Any
                    // other move uses the full source columns.
                    int firstColumn;
                    int lastColumn;
                    if (row == toRow && this == targetWorksheet)
                    {
                        if (column < toColumn)
                        {
                            firstColumn = column;
                            lastColumn = Math.Min(column2, toColumn - 1);
                        }
                        else
                        {
                            firstColumn = Math.Max(column, toColumn + columnCount);
                            lastColumn = column2;
                        }
                    }
                    else
                    {
                        firstColumn = column;
                        lastColumn = column2;
                    }
                    if (actionData.ProcessingTable != null)
                    {
                        Table[] array = _actionManager.QueryObjects<Table>(row, firstColumn, row2, lastColumn, intersecting: true, ActionObserverType.Table, out var notEmptyCount);
                        if (notEmptyCount != 0)
                        {
                            Reference other = new Reference(row, firstColumn, row2, lastColumn);
                            for (int i = 0; i < notEmptyCount; i++)
                            {
                                Table table = array[i];
                                // Only the idle processing table qualifies, and only when it
                                // intersects the vacated span without IsOverlapped holding.
                                if (table._processingAction == StructuredObjectAction.None && table == actionData.ProcessingTable && other.IsIntersected(ref table._rangeRef) && !other.IsOverlapped(ref table._rangeRef))
                                {
                                    // The column indexes are relative to the table and clamped to
                                    // its width. Example: a table starting at column 3 with width
                                    // 5 and a span of 2–4 gives indexes 0 through 1.
                                    table.SetAutomatedStyles(Math.Max(0, firstColumn - table._rangeRef.Column), Math.Min(table._rangeRef.ColumnCount - 1, lastColumn - table._rangeRef.Column), row, row2);
                                }
                            }
                        }
                    }
                }
            }
            if (actionData.ChangingPivotTables != null)
            {
                List<PivotTable> list = new List<PivotTable>();
                // For a move to another workbook, cache definitions are copied first. The
                // resulting list is read by the same index j as ChangingPivotTables; within one
                // workbook the original list is used directly.
                var changedPivotCaches = Workbook !=
                                         targetWorksheet.Workbook
                    ? CopyPivotTableCacheDefinitions(actionData.ChangingPivotTables, targetWorksheet)
                    : actionData.ChangingPivotTables;
                for (int j = 0; j < actionData.ChangingPivotTables.Count; j++)
                {
                    SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)actionData.ChangingPivotTables[j];
                    Reference tableRange = spreadsheetPivotTable.GetTableRange();
                    // Pivot tables on this sheet that overlap the source are relocated. Offsets
                    // clamp -1 entire-axis markers to 0; for example row -1 moved to row -1 gives
                    // a row offset of 0.
                    if (spreadsheetPivotTable.Worksheet == this && tableRange.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                    {
                        int offsetRow = Math.Max(actionData.ToRow, 0) - Math.Max(actionData.Row, 0);
                        int offsetColumn = Math.Max(actionData.ToColumn, 0) - Math.Max(actionData.Column, 0);
                        if (this == targetWorksheet)
                        {
                            // On the same sheet the table is relocated by the offset. For another
                            // workbook it is detached, attached to the copied cache, added to the
                            // target, offset and registered with the cache. Within the same
                            // workbook MoveTo places it on the target sheet.
                            ChangePivotTableLocation(spreadsheetPivotTable, offsetRow, offsetColumn);
                        }
                        else if (Workbook != targetWorksheet.Workbook)
                        {
                            RemovePivotTable(spreadsheetPivotTable);
                            SpreadsheetPivotCacheDefinition pivotCache =(SpreadsheetPivotCacheDefinition)changedPivotCaches[j].PivotCache;
                            spreadsheetPivotTable.Attach(pivotCache);
                            targetWorksheet.PivotTables.TryAdd(spreadsheetPivotTable);
                            spreadsheetPivotTable._location.Offset(offsetRow, offsetColumn);
                            pivotCache.AddPivotTable(spreadsheetPivotTable);
                        }
                        else
                        {
                            spreadsheetPivotTable.MoveTo(targetWorksheet, spreadsheetPivotTable._location.Row + offsetRow, spreadsheetPivotTable._location.Column + offsetColumn);
                        }
                    }
                    else if (spreadsheetPivotTable.Worksheet == targetWorksheet && tableRange.IsOverlapped(actionData._toRow, actionData._toColumn, actionData._toRow2, actionData._toColumn2))
                    {
                        // Pivot tables on the target that overlap the destination are removed,
                        // because the moved block covers them.
                        targetWorksheet.RemovePivotTable(spreadsheetPivotTable);
                    }
                }
                // After processing, the list is replaced by an empty one.
                actionData.ChangingPivotTables = list;
            }
            WorkbookSet workbookSet = _workbookSet;
            CalculationEngine calcEngine = workbookSet._calcEngine;
            WorkbookSet workbookSet2 = targetWorksheet._workbookSet;
            CalculationEngine calcEngine2 = workbookSet2._calcEngine;
            // Tracking is opened here as well, inside any tracking the caller already started, and
            // closed on both exits.
            bool cdNotUsed = calcEngine.IsCalculationOnDemandDisabled();
            bool navTrackingUsed = false;
            if (rowCount != 0 && columnCount != 0)
            {
                if ((options & BaseManipulationOptions.Contents) != 0)
                {
                    // When a cell-value-changed event is available, tracking is dirty-cell if
                    // on-demand calculation is disabled and value-change otherwise. Without that
                    // event, dirty-cell tracking is still used if on-demand calculation is
                    // disabled.
                    navTrackingUsed = workbookSet.IsCellValueChangedEventAvailable();
                    if (navTrackingUsed)
                    {
                        if (cdNotUsed)
                        {
                            calcEngine.StartTrackingDirtyCells();
                        }
                        else
                        {
                            workbookSet.StartTrackingValueChangedCells();
                        }
                        // When every value change must be reported, the affected cells are
                        // tracked. On the same sheet, one rectangle is used when CombineRectangle
                        // can join source and destination; otherwise both rectangles are tracked
                        // separately.
                        if (navTrackingUsed && workbookSet.ShouldNotifiedAllCellValueChanges())
                        {
                            Reference othre;
                            if (this == targetWorksheet && SpreadsheetHelper.CombineRectangle(row, column, toRow, toColumn, rowCount, columnCount, out othre))
                            {
                                workbookSet.TrackCalculatedCell(this, othre.Row, othre.Column, othre.Row2, othre.Column2);
                            }
                            else
                            {
                                workbookSet.TrackCalculatedCell(this, row, column, row + rowCount - 1, column + columnCount - 1);
                                workbookSet.TrackCalculatedCell(targetWorksheet, toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);
                            }
                        }
                    }
                    else if (cdNotUsed)
                    {
                        calcEngine.StartTrackingDirtyCells();
                    }
                    if (_dataStorage.IsBindingData() && _dataStorage._dataManager != null)
                    {
                        // With bound data, DataManager.Move handles the values and formulas. If it
                        // refuses, the action is finalized, binding events are processed, tracking
                        // is stopped and false is returned, so tables, tags, hyperlinks, comments
                        // and merges are left unchanged.
                        if (!DataManager.Move(row, column, toRow, toColumn, rowCount, columnCount, targetWorksheet._dataStorage,
                                (options & BaseManipulationOptions.Values) != 0, (options & BaseManipulationOptions.Formulas) != 0, value, ref actionData, ref adjustData, adjustBothSourceAndDestRange))
                        {
                            actionData.ExecuteFinalize();
                            _dataStorage._dataManager?.DoEvents();
                            if (cdNotUsed)
                            {
                                calcEngine.StopTrackingDirtyCells();
                            }
                            else if (navTrackingUsed)
                            {
                                workbookSet.StopTrackingValueChangedCells();
                            }
                            return false;
                        }
                    }
                    else
                    {
                        // Unbound storage moves values and formulas according to the flags.
                        // Formula references are adjusted only when source and target share one
                        // calculation engine.
                        _dataStorage.Move(row, column, toRow, toColumn, rowCount, columnCount, targetWorksheet._dataStorage, (options & BaseManipulationOptions.Values) != 0, (options & BaseManipulationOptions.Formulas) != 0, value, ref adjustData, adjustBothSourceAndDestRange);
                        if ((options & BaseManipulationOptions.Formulas) != 0 && calcEngine2 == calcEngine)
                        {
                            calcEngine.AdjustMoveRange(adjustData);
                        }
                    }
                    if (actionData.ChangingTables != null)
                    {
                        // Tables shift by the row and column delta; for example (2, 1) moved to
                        // (5, 4) shifts them by 3 rows and 3 columns.
                        invalidationTypes |= Tables.MoveRange(ref actionData, toRow - row, toColumn - column, clearFilterInSource);
                    }
                    if (actionData.SyncRequiredColumnTables != null)
                    {
                        Tables.SynchronizeTableColumns(ref actionData, true, false, false, false);
                    }
                    // Tags move together with the contents.
                    _tagStorage.Move(row, column, toRow, toColumn, rowCount, columnCount, targetWorksheet._tagStorage);
                }
                // Layout and Hyperlink are added only when CopyHyperlink reports a change.
                if ((options & BaseManipulationOptions.Hyperlinks) != 0 && CopyHyperlink(row, column, targetWorksheet, toRow, toColumn, rowCount, columnCount, true, false))
                {
                    invalidationTypes |= ActionCategory.Layout | ActionCategory.Hyperlink;
                }
                if ((options & BaseManipulationOptions.Comments) != 0)
                {
                    bool threadedCommentsChanged = false;
                    // Comments move when this sheet has comment storage. Otherwise, a different
                    // target that has storage has its destination comments cleared, so an empty
                    // source leaves an empty destination.
                    if (IsCommentStorageAvailable())
                    {
                        comments.MoveInternal(row, column, targetWorksheet.CommentStorage, toRow, toColumn, rowCount, columnCount, out threadedCommentsChanged);
                    }
                    else if (targetWorksheet != this && targetWorksheet.IsCommentStorageAvailable())
                    {
                        targetWorksheet.comments.ClearInternal(toRow, toColumn, rowCount, columnCount, out threadedCommentsChanged);
                    }
                    if (threadedCommentsChanged)
                    {
                        invalidationTypes |= ActionCategory.ThreadedComment;
                    }
                }
                LayoutManager layoutManager = _layoutManager;
                // Merged cells are processed when no table action is running, or when the running
                // action is resizing, a deleted column, filtering or row autofit.
                if (!hasProcessingAction || value._processingAction == StructuredObjectAction.Resizing || value._processingAction == StructuredObjectAction.DeletedColumn || value._processingAction == StructuredObjectAction.Filtering || value._processingAction == StructuredObjectAction.AutoFitRow)
                {
                    // Only formatting moves of more than one cell are considered here.
                    if ((options & BaseManipulationOptions.Formatting) != 0 && (rowCount > 1 || columnCount > 1))
                    {
                        int rowCount2 = rowCount;
                        int columnCount2 = columnCount;
                        // On a clipboard paste with pasting exceeded values enabled, the merge
                        // extent is clipped to the target sheet. Example: 100 target rows, toRow
                        // 95 and rowCount 10 give 5 rows.
                        if (actionData._copyType == CopyType.ClipboardPaste && targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled)
                        {
                            if (toRow + rowCount2 > targetWorksheet.RowCount)
                            {
                                rowCount2 = targetWorksheet.RowCount - toRow;
                            }
                            if (toColumn + columnCount2 > targetWorksheet.ColumnCount)
                            {
                                columnCount2 = targetWorksheet.ColumnCount - toColumn;
                            }
                        }
                        if (layoutManager.IsMergedCellAvailable())
                        {
                            MergedCellStorage mergedCells = layoutManager.MergedCells;
                            // On the same sheet, merges move. Across sheets they are copied and
                            // then the source is unmerged. If this sheet has no merges but the
                            // target does, merges in the destination are removed.
                            if (targetWorksheet == this)
                            {
                                if (mergedCells.Move(row, column, toRow, toColumn, rowCount2, columnCount2))
                                {
                                    invalidationTypes |= ActionCategory.MergedCells;
                                }
                            }
                            else if (mergedCells.Copy(row, column, targetWorksheet._layoutManager.MergedCells, toRow, toColumn, rowCount2, columnCount2))
                            {
                                mergedCells.UnMerge(row, column, row + rowCount2 - 1, column + columnCount2 - 1);
                                invalidationTypes |= ActionCategory.MergedCells;
                            }
                        }
                        else if (this != targetWorksheet && targetWorksheet._layoutManager.IsMergedCellAvailable())
                        {
                            targetWorksheet._layoutManager.UnMerge(toRow, toColumn, toRow + rowCount2 - 1, toColumn + columnCount2 - 1);
                        }
                    }
                }
                // Work prepared earlier for other sheets, such as conditional formatting and
                // splitting, is applied here using the same flags.
                PerformActionInAllSheets(ref actionData, ref adjustData, ref invalidationTypes, moveConditionalFormatting, moveAll);
                // Sparklines, AutoFilter and sort follow only when every aspect in moveAll is
                // being moved.
                if (moveAll)
                {
                    sparklines?.Move(row, column, targetWorksheet.Sparklines, toRow, toColumn, rowCount, columnCount, true, value, adjustBothSourceAndDestRange);
                    // Post actions decided during validation either delete the filter or shift it
                    // by the move.
                    switch (actionData._worksheetFilterPostAction)
                    {
                    case ActionData.FilterPostActions.Remove:
                        AutoFilter.Delete();
                        invalidationTypes |= ActionCategory.AutoFilter;
                        break;
                    case ActionData.FilterPostActions.Move:
                        AutoFilter.MoveRange(row, column, toRow, toColumn);
                        invalidationTypes |= ActionCategory.AutoFilter;
                        break;
                    }
                    switch (actionData._targetWorksheetFilterPostAction)
                    {
                    case ActionData.FilterPostActions.Remove:
                        targetWorksheet.AutoFilter.Delete();
                        invalidationTypes |= ActionCategory.AutoFilter;
                        break;
                    case ActionData.FilterPostActions.Move:
                        // The target's filter is shifted using the same source-to-destination
                        // coordinates as the source's filter.
                        targetWorksheet.AutoFilter.MoveRange(row, column, toRow, toColumn);
                        invalidationTypes |= ActionCategory.AutoFilter;
                        break;
                    }
                    // A sort range overlapping the source is offset by the delta on the same sheet
                    // and cleared when the block goes elsewhere.
                    if (_sort != null && _sort.Range.IsOverlapped(row, column, row + rowCount - 1, column + columnCount - 1))
                    {
                        if (targetWorksheet == this)
                        {
                            _sort.Offset(toRow - row, toColumn - column);
                        }
                        else
                        {
                            _sort.Clear();
                        }
                    }
                }
                if (hasProcessingAction)
                {
                    invalidationTypes |= value.FinishProcessingAction(ref actionData);
                }
            }
            // Finalization also runs for empty ranges. Binding events are then processed, and
            // tracking stops in the mode that was started.
            actionData.ExecuteFinalize();
            if (_dataStorage.IsBindingData())
            {
                _dataStorage._dataManager?.DoEvents();
            }
            if (cdNotUsed)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (navTrackingUsed)
            {
                workbookSet.StopTrackingValueChangedCells();
            }
            return true;
        }
        #endregion Move

        #region Copy

        /// <summary>
        /// Copy a cell or cell range and paste to a specified cell or cell range in this sheet or in the target worksheet.
        /// </summary>
        /// <param name="row">Zero-based row of the cell or cell range you want to copy to another cell or cell range.</param>
        /// <param name="column">Zero-based column of the cell or cell range you want to copy to another cell or cell range.</param>
        /// <param name="toRow">Zero-based row of the cell or cell range you want to paste the copied content.</param>
        /// <param name="toColumn">Zero-based column of the cell or cell range you want to paste the copied content.</param>
        /// <param name="rowCount">The number of rows you want to copy to another cell or cell range.</param>
        /// <param name="columnCount">The number of columns you want to copy to another cell or cell range.</param>
        /// <param name="options">Options applied to the copy operation.</param>
        /// <param name="targetWorksheet">Target destination (worksheet) instance.</param>
        /// <returns>
        /// The <c>ActionResult</c> of the copy operation.
        /// </returns>
        public ActionResult<object> Copy(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options, Worksheet targetWorksheet = null)
        {
            // Every other behavior uses the CopyInternal defaults: UI notification on, General
            // copy type and paste of everything.
            ActionData actionData = CopyInternal(row, column, toRow, toColumn, rowCount, columnCount, options, targetWorksheet);
            return actionData.Result;
        }

        /// <summary>
        /// Creates copy-type adjustment data for this sheet and the target, which may still be null
        /// here, and forwards to the overload that takes it, with no paste-special operation.
        /// </summary>
        internal ActionData CopyInternal(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options, Worksheet targetWorksheet = null, bool notifyUI = true, CopyType copyType = CopyType.General, PasteType pasteType = PasteType.All)
        {
            AdjustExpressionData adjustData = AdjustExpressionData.Create(AdjustType.Copy, this, targetWorksheet);
            return CopyInternal(row, column, toRow, toColumn, rowCount, columnCount, options, ref adjustData, targetWorksheet, notifyUI, copyType: copyType, pasteOperation: PasteSpecialOperation.None, pasteType: pasteType);
        }
        #endregion Copy
    }
}
