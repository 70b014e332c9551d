/*
 * Stores typed values in worksheet cells, either in one cell or in an inclusive rectangle from
 * (row, column) to (row2, column2). Every writer returns false only when the action manager stops
 * the action before anything changes, and returns true on every other path. Each writer runs the
 * same steps in the same order: build an ActionData and let the action manager veto it, invalidate
 * dynamic-array cells, start one tracking mode, write through the bound DataManager or the
 * worksheet storage, update table-bound cells, record value changes, raise notifications, and stop
 * the tracking mode it started. The two PrimitiveValue dispatchers unwrap a calc-engine value and
 * send it to the typed writers. Tracking state lives on the shared WorkbookSet and calc engine, so
 * every start needs a matching stop.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet
    {
        /// <summary>
        /// Sends a calc-engine value to the writer for its runtime kind by switching on _valueType.
        /// Every branch except Empty passes on notify and triggerDependencyTree, and the Empty
        /// branch passes only notify to Clear. A kind not listed in the switch falls through and
        /// leaves the cell unchanged.
        /// </summary>
        internal void SetValue(int row, int column, PrimitiveValue primitiveValue, bool notify = true, bool triggerDependencyTree = true)
        {
            switch (primitiveValue._valueType)
            {
                // Empty clears only the contents of this one cell, a 1 by 1 area. Clear receives a
                // fresh default AdjustExpressionData by reference, and the value is discarded
                // afterwards.
                case GrapeCity.CalcEngine.ValueType.Empty:
                    AdjustExpressionData a = default(AdjustExpressionData);
                    Clear(row, column, /*rowCount*/1, /*columnCount*/1, ManipulationOptions.Contents, ref a, notify, /*forCut*/false);
                    break;
                // Error, Boolean, TimeSpan and ArrayFormula are boxed to object so they reach the
                // object overload, which takes one more trailing flag, here set to true.
                case GrapeCity.CalcEngine.ValueType.Error:
                    SetValue(row, column, (object)primitiveValue._error, notify, triggerDependencyTree, true);
                    break;
                case GrapeCity.CalcEngine.ValueType.Boolean:
                    SetValue(row, column, (object)primitiveValue._boolean, notify, triggerDependencyTree, true);
                    break;
                case GrapeCity.CalcEngine.ValueType.Text:
                    // Text, Number and DateTime go to typed overloads without boxing, and they
                    // still carry the caller's notify and triggerDependencyTree choices.
                    SetValue(row, column, primitiveValue._text, notify, triggerDependencyTree);
                    break;
                case GrapeCity.CalcEngine.ValueType.Number:
                    SetValue(row, column, primitiveValue._number, notify, triggerDependencyTree);
                    break;
                case GrapeCity.CalcEngine.ValueType.DateTime:
                    SetValue(row, column, primitiveValue._date, notify, triggerDependencyTree);
                    break;
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    SetValue(row, column, (object)primitiveValue._timeSpan, notify, triggerDependencyTree, true);
                    break;
                // ArrayFormula passes the stored object unchanged. It exists only in this
                // single-cell dispatcher and has no counterpart in the range form below.
                case GrapeCity.CalcEngine.ValueType.ArrayFormula:
                    SetValue(row, column, (object)primitiveValue._obj, notify, triggerDependencyTree, true);
                    break;
            }
        }

        /// <summary>
        /// Range form of the dispatcher: it applies one value to every cell of the inclusive
        /// rectangle. It takes no notify or dependency flags, so the range writers it calls always
        /// notify.
        /// </summary>
        internal void SetValue(int row, int column, int row2, int column2, PrimitiveValue primitiveValue)
        {
            // There is no ArrayFormula case here, so such a value leaves the range unchanged, like
            // any other kind the switch does not list.
            switch (primitiveValue._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Empty:
                    // Inclusive bounds become counts. For example, row 2 to row2 4 gives 4 - 2 + 1
                    // = 3 rows, and equal bounds give 1.
                    Clear(row, column, row2 - row + 1, column2 - column + 1, ManipulationOptions.Contents);
                    break;
                case GrapeCity.CalcEngine.ValueType.Error:
                    SetValue(row, column, row2, column2, primitiveValue._error);
                    break;
                case GrapeCity.CalcEngine.ValueType.Boolean:
                    SetValue(row, column, row2, column2, primitiveValue._boolean);
                    break;
                case GrapeCity.CalcEngine.ValueType.Text:
                    SetValue(row, column, row2, column2, primitiveValue._text);
                    break;
                case GrapeCity.CalcEngine.ValueType.Number:
                    SetValue(row, column, row2, column2, primitiveValue._number);
                    break;
                case GrapeCity.CalcEngine.ValueType.DateTime:
                    SetValue(row, column, row2, column2, primitiveValue._date);
                    break;
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    // TimeSpan is boxed to object, so it goes to an object range overload rather
                    // than to a typed one.
                    SetValue(row, column, row2, column2, (object)primitiveValue._timeSpan);
                    break;
            }
        }

        /// <summary>
        /// Sets a value to a specified range of cells.
        /// </summary>
        /// <param name="row">The 0-based index of the upper-left corner row of the range to get.</param>
        /// <param name="column">The 0-based index of the upper-left corner column of the range to get.</param>
        /// <param name="row2">The 0-based index of the lower-right corner row of the range to get.</param>
        /// <param name="column2">The 0-based index of the lower-right corner column of the range to get.</param>
        /// <param name="value">The value to be set to the specified range of cells.</param>
        public bool SetValue(int row, int column, int row2, int column2, double value)
        {
            // Writes one double to every cell of the rectangle. The WorkbookSet is read once into
            // a local because its command manager, calc engine and tracking calls are all used
            // below.
            WorkbookSet workbookSet = _workbookSet;
            // The ActionData describes the whole rectangle as a cell action. The action manager
            // receives it by reference, and its flags ContainsTableBoundCells and
            // IsRequiredChangeValue decide some of the later steps.
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row2, column2, Actions.Cell, 131072);
            // Returning here, before any tracking starts, keeps the start and stop calls paired.
            // This is the only false result the writer produces.
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Dynamic-array cells that overlap the target are invalidated before the write, using
            // the same bounds-to-count conversion as the clears.
            InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            // Both flags are read once, so the stop calls at Exit match the start calls even if
            // the engine or event state changes during the write.
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            // At most one tracking mode runs. Dirty-cell tracking wins when on-demand calculation
            // is disabled; otherwise value-changed tracking runs only if that event is available.
            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            WorksheetDataStorage dataStorage = _dataStorage;
            // When the sheet is bound to data, the rectangle is cleared in storage first, and the
            // DataManager then receives the write for the whole rectangle.
            if (dataStorage.IsBindingData())
            {
                dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);

                bool hasDirtyCell;
                // If the DataManager accepts the write, data-changed notification is resumed and
                // the jump to Exit skips table updates, change tracking and NotifyDataChanged. If
                // it declines, nothing is written to plain storage here and control continues to
                // the shared steps. hasDirtyCell is never read.
                if (dataStorage._dataManager.SetValue(row, column, row2, column2, value, true, out hasDirtyCell, true, true))
                {
                    ResumeDataChangedNotification(true);
                    goto Exit;
                }
            }
            else
                dataStorage.SetValue(row, column, row2, column2, value);

            // Table cells bound within this rectangle receive the same value through the
            // ActionData.
            if (actionData.ContainsTableBoundCells)
                Tables.SetBoundCellValues(ref actionData, value);

            // Cells are recorded as changed only when value-changed events are available and the
            // workbook set asks for all cell value changes.
            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column, row2, column2);

            // In the range writers, IsRequiredChangeValue adds a SetNumberValue pass after the
            // storage write, with its last flag false. The single-cell writers instead use this
            // flag in place of the storage write.
            if (actionData.IsRequiredChangeValue)
                SetNumberValue(ref actionData, value, false);

            // A single NotifyDataChanged covers the whole rectangle in the Data category instead
            // of one notification per cell.
            NotifyDataChanged(row, column, row2, column2, true, ActionCategory.Data, false, true);

        // Exit is reached both by falling through and by the DataManager jump, so every path past
        // the veto stops the tracking mode started above.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, double value)
        {
            // The public single-cell double entry always notifies and always triggers the
            // dependency tree.
            return SetValue(row, column, value, true, true);
        }

        /// <summary>
        /// Internal single-cell double writer. When notify is false, dynamic-array invalidation is
        /// skipped and false is passed to NotifyCellsChanged; triggerDependencyTree is passed there
        /// too.
        /// </summary>
        internal bool SetValue(int row, int column, double value, bool notify, bool triggerDependencyTree = true)
        {
            WorkbookSet workbookSet = _workbookSet;
            // The ActionData covers a one-cell rectangle, with the same row and column given as
            // both corners.
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Dynamic arrays are invalidated only when notify is set and a UI manager is attached.
            // Most other single-cell writers invalidate unconditionally.
            if (notify && workbookSet._isUIManagerAttached)
                InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            // When IsRequiredChangeValue is set, SetNumberValue with its last flag true replaces
            // the whole storage path, including binding and table updates. Change tracking and
            // NotifyCellsChanged still run afterwards.
            if (actionData.IsRequiredChangeValue)
            {
                SetNumberValue(ref actionData, value, true);
            }
            else
            {
                WorksheetDataStorage dataStorage = _dataStorage;
                if (dataStorage.IsBindingData())
                {
                    Data.DataManager dataManager = dataStorage._dataManager;
                    // The DataManager path needs both the column and the row to be bound. A cell
                    // in an unbound row or column of a bound sheet falls through to plain storage.
                    if (dataManager.IsColumnBound(column) && dataManager.IsRowBound(row))
                    {
                        // The one cell is cleared in storage before the bound write, matching the
                        // range writers.
                        dataStorage.Clear(row, column, 1, 1, true, true, false, true);

                        bool hasDirtyCell;
                        // If the DataManager accepts the value, notification is resumed and the
                        // jump to Exit skips the column write, tables, tracking and
                        // NotifyCellsChanged. If it refuses, control continues to the column write
                        // below.
                        if (dataManager.SetValue(row, column, value, false, out hasDirtyCell, /*notify*/true, true, true))
                        {
                            ResumeDataChangedNotification(true);
                            goto Exit;
                        }
                    }
                }
                // Unbound cells, cells on sheets without binding, and bound writes the DataManager
                // refused all end up here, writing into the column's storage at the given row.
                dataStorage.GetColumn(column).SetValue(row, value);
                if (actionData.ContainsTableBoundCells)
                    Tables.SetBoundCellValues(ref actionData, value);
            }

            // Records only this one cell as changed, and only when all cell value changes are
            // requested.
            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column);

            // One cell-level notification, controlled by the caller's notify and
            // triggerDependencyTree flags.
            NotifyCellsChanged(row, column, notify, false, triggerDependencyTree);

        // Shared exit that stops whichever tracking mode was started, for both the normal path and
        // the bound-write jump.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified range of cells.
        /// </summary>
        /// <param name="row">The 0-based index of the upper-left corner row of the range to get.</param>
        /// <param name="column">The 0-based index of the upper-left corner column of the range to get.</param>
        /// <param name="row2">The 0-based index of the lower-right corner row of the range to get.</param>
        /// <param name="column2">The 0-based index of the lower-right corner column of the range to get.</param>
        /// <param name="value">The value to be set to the specified range of cells.</param>
        public bool SetValue(int row, int column, int row2, int column2, int value)
        {
            // Int range writer that follows the same steps as the double range writer; only the
            // value type passed to storage, tables and SetNumberValue differs.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row2, column2, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Invalidation always covers the full rectangle; range writers have no notify flag to
            // skip it.
            InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            WorksheetDataStorage dataStorage = _dataStorage;
            if (dataStorage.IsBindingData())
            {
                // The bound rectangle is cleared before the DataManager write, so stale storage
                // values do not remain under bound cells.
                dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);

                bool hasDirtyCell;
                // If this returns true the writer jumps to Exit. If it returns false, plain
                // storage is not written, but tables, tracking, the IsRequiredChangeValue pass and
                // the notification still run.
                if (dataStorage._dataManager.SetValue(row, column, row2, column2, value, true, out hasDirtyCell, /*notify*/true, true))
                {
                    ResumeDataChangedNotification(true);
                    goto Exit;
                }
            }
            else
                dataStorage.SetValue(row, column, row2, column2, value);

            if (actionData.ContainsTableBoundCells)
                Tables.SetBoundCellValues(ref actionData, value);

            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column, row2, column2);

            // The last argument false distinguishes this follow-up pass from the single-cell case,
            // where SetNumberValue replaces the storage write.
            if (actionData.IsRequiredChangeValue)
                SetNumberValue(ref actionData, value, false);

            // The rectangle-wide notification runs only when the DataManager did not take over the
            // write.
            NotifyDataChanged(row, column, row2, column2, true, ActionCategory.Data, false, true);

        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Single-cell int writer that also reports a result. cellValue is set to null before the
        /// veto check, so the out parameter is assigned on every path, including the early false
        /// return.
        /// </summary>
        internal bool SetValue(int row, int column, int value, out object cellValue, int actionDataDetail = 131072)
        {
            WorkbookSet workbookSet = _workbookSet;
            // actionDataDetail defaults to the 131072 used by the other writers, and callers may
            // pass a different detail for this action.
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, actionDataDetail);
            cellValue = null;
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // This writer has no notify flag, so the cell's dynamic arrays are always invalidated.
            InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            if (actionData.IsRequiredChangeValue)
            {
                // SetNumberValueWithResult is the only step that can replace cellValue. The
                // storage and DataManager paths leave it null.
                SetNumberValueWithResult(ref actionData, value, true, ref cellValue);
            }
            else
            {
                WorksheetDataStorage dataStorage = _dataStorage;
                if (dataStorage.IsBindingData())
                {
                    Data.DataManager dataManager = dataStorage._dataManager;
                    // As in the other single-cell writers, the DataManager is used only when both
                    // the row and the column are bound.
                    if (dataManager.IsColumnBound(column) && dataManager.IsRowBound(row))
                    {
                        dataStorage.Clear(row, column, 1, 1, true, true, false, true);

                        bool hasDirtyCell;
                        // An accepted bound write jumps to Exit, so cellValue stays null and
                        // NotifyCellsChanged is skipped.
                        if (dataManager.SetValue(row, column, value, false, out hasDirtyCell, /*notify*/true, true, true))
                        {
                            ResumeDataChangedNotification(true);
                            goto Exit;
                        }
                    }
                }
                // Storage write for every case not handled above; the int goes directly into the
                // column data.
                dataStorage.GetColumn(column).SetValue(row, value);
                if (actionData.ContainsTableBoundCells)
                    Tables.SetBoundCellValues(ref actionData, value);
            }

            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column);

            // Notification always requests a notify and dependency update here, because this
            // writer has no flags to turn them off.
            NotifyCellsChanged(row, column, true, false, true);

        // Stops the tracking mode started above on every path past the veto.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, int value)
        {
            object unused;
            // The discarded out argument lets the public int writer reuse the result-reporting
            // overload with its default action detail.
            return SetValue(row, column, value, out unused);
        }

        /// <summary>
        /// Sets a value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, byte value)
        {
            // Byte single-cell writer with the same steps as the int writer but without a result.
            // IsRequiredChangeValue routes through SetNumberValue.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Invalidation is unconditional because there is no notify parameter.
            InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            // Only one of the two tracking modes starts, chosen by the calc engine's on-demand
            // state first.
            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            if (actionData.IsRequiredChangeValue)
            {
                // The last flag true marks the single-cell case, in which this call replaces the
                // storage, binding and table updates below.
                SetNumberValue(ref actionData, value, true);
            }
            else
            {
                WorksheetDataStorage dataStorage = _dataStorage;
                if (dataStorage.IsBindingData())
                {
                    Data.DataManager dataManager = dataStorage._dataManager;
                    // A bound write needs both the row and the column bound; otherwise the byte
                    // goes to plain storage.
                    if (dataManager.IsColumnBound(column) && dataManager.IsRowBound(row))
                    {
                        dataStorage.Clear(row, column, 1, 1, true, true, false, true);

                        bool hasDirtyCell;
                        // If the DataManager accepts the value, data-changed notification is
                        // resumed and the remaining steps are skipped by jumping to Exit.
                        if (dataManager.SetValue(row, column, value, false, out hasDirtyCell, /*notify*/true, true, true))
                        {
                            ResumeDataChangedNotification(true);
                            goto Exit;
                        }
                    }
                }
                // Column storage receives the byte at this row; table-bound cells then get the
                // same value if the ActionData reports any.
                dataStorage.GetColumn(column).SetValue(row, value);
                if (actionData.ContainsTableBoundCells)
                    Tables.SetBoundCellValues(ref actionData, value);
            }

            // Records one changed cell only when all cell value changes are to be reported.
            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column);

            // Fixed arguments: always notify and always trigger the dependency tree.
            NotifyCellsChanged(row, column, true, false, true);

        // Shared exit that stops the tracking mode.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, short value)
        {
            // Short single-cell writer with the same steps as the byte writer.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Every call invalidates the cell's dynamic arrays before writing.
            InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            if (actionData.IsRequiredChangeValue)
            {
                // When the action requires a value change, SetNumberValue stores the short instead
                // of the storage path below.
                SetNumberValue(ref actionData, value, true);
            }
            else
            {
                WorksheetDataStorage dataStorage = _dataStorage;
                if (dataStorage.IsBindingData())
                {
                    Data.DataManager dataManager = dataStorage._dataManager;
                    // The DataManager is used only when the row and the column are both bound.
                    if (dataManager.IsColumnBound(column) && dataManager.IsRowBound(row))
                    {
                        // The cell is cleared before the bound write.
                        dataStorage.Clear(row, column, 1, 1, true, true, false, true);

                        bool hasDirtyCell;
                        // If the DataManager takes the value, the writer resumes notifications and
                        // jumps to Exit; otherwise the value is written to storage below.
                        if (dataManager.SetValue(row, column, value, false, out hasDirtyCell, /*notify*/true, true, true))
                        {
                            ResumeDataChangedNotification(true);
                            goto Exit;
                        }
                    }
                }

                // Storage write, reached by unbound cells and by refused bound writes.
                dataStorage.GetColumn(column).SetValue(row, value);
                if (actionData.ContainsTableBoundCells)
                    Tables.SetBoundCellValues(ref actionData, value);
            }

            // Optional per-cell change record.
            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column);

            // Cell-level notification with dependency triggering always on.
            NotifyCellsChanged(row, column, true, false, true);

        // Tracking is stopped here for every path that reached the start calls.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, float value)
        {
            // Float single-cell writer with the same steps as the byte writer; the float is passed
            // unchanged to each storage call.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Unconditional invalidation of dynamic arrays touching this cell.
            InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            if (actionData.IsRequiredChangeValue)
            {
                // The IsRequiredChangeValue path stores the float through SetNumberValue and skips
                // binding and tables.
                SetNumberValue(ref actionData, value, true);
            }
            else
            {
                WorksheetDataStorage dataStorage = _dataStorage;
                if (dataStorage.IsBindingData())
                {
                    Data.DataManager dataManager = dataStorage._dataManager;
                    // Both bound checks must pass before the DataManager is tried.
                    if (dataManager.IsColumnBound(column) && dataManager.IsRowBound(row))
                    {
                        dataStorage.Clear(row, column, 1, 1, true, true, false, true);

                        bool hasDirtyCell;
                        // If the DataManager accepts the value, the later steps are skipped
                        // through Exit after notifications are resumed.
                        if (dataManager.SetValue(row, column, value, false, out hasDirtyCell, /*notify*/true, true, true))
                        {
                            ResumeDataChangedNotification(true);
                            goto Exit;
                        }
                    }
                }

                // Column storage receives the float at this row.
                dataStorage.GetColumn(column).SetValue(row, value);
                if (actionData.ContainsTableBoundCells)
                    Tables.SetBoundCellValues(ref actionData, value);
            }

            // Records the cell when all value changes are requested.
            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column);

            // Notifies that the single cell changed.
            NotifyCellsChanged(row, column, true, false, true);

        // Stops the tracking mode started earlier.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, long value)
        {
            // Long single-cell writer with the same steps as the byte writer.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Invalidation happens before tracking starts, as in every writer here.
            InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            if (actionData.IsRequiredChangeValue)
            {
                // SetNumberValue with its last flag true takes the place of the storage write when
                // the action requires a value change.
                SetNumberValue(ref actionData, value, true);
            }
            else
            {
                WorksheetDataStorage dataStorage = _dataStorage;
                if (dataStorage.IsBindingData())
                {
                    Data.DataManager dataManager = dataStorage._dataManager;
                    // The row and the column must both be bound for the DataManager path.
                    if (dataManager.IsColumnBound(column) && dataManager.IsRowBound(row))
                    {
                        dataStorage.Clear(row, column, 1, 1, true, true, false, true);

                        bool hasDirtyCell;
                        // An accepted bound write resumes data-changed notification and jumps to
                        // Exit.
                        if (dataManager.SetValue(row, column, value, false, out hasDirtyCell, /*notify*/true, true, true))
                        {
                            ResumeDataChangedNotification(true);
                            goto Exit;
                        }
                    }
                }
                // Plain storage write of the long into the column at this row.
                dataStorage.GetColumn(column).SetValue(row, value);
                if (actionData.ContainsTableBoundCells)
                    Tables.SetBoundCellValues(ref actionData, value);
            }

            // Change tracking for this one cell, under the same two conditions as elsewhere.
            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column);

            // Cell notification with fixed true flags.
            NotifyCellsChanged(row, column, true, false, true);

        // Stops the tracking mode for both the fall-through and the jump.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, decimal value)
        {
            // Decimal single-cell writer with the same steps as the other single-cell writers.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Unconditional dynamic-array invalidation for this cell.
            InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            if (actionData.IsRequiredChangeValue)
            {
                // Unlike the other numeric writers, decimal goes through SetObjectValue rather
                // than SetNumberValue when the action requires a value change.
                SetObjectValue(ref actionData, value, true);
            }
            else
            {
                WorksheetDataStorage dataStorage = _dataStorage;
                if (dataStorage.IsBindingData())
                {
                    Data.DataManager dataManager = dataStorage._dataManager;
                    // The DataManager is used only for a cell whose row and column are both bound.
                    if (dataManager.IsColumnBound(column) && dataManager.IsRowBound(row))
                    {
                        dataStorage.Clear(row, column, 1, 1, true, true, false, true);

                        bool hasDirtyCell;
                        // If the DataManager accepts the decimal, notifications are resumed and
                        // the writer jumps to Exit.
                        if (dataManager.SetValue(row, column, value, false, out hasDirtyCell, /*notify*/true, true, true))
                        {
                            ResumeDataChangedNotification(true);
                            goto Exit;
                        }
                    }
                }
                // Otherwise the decimal is written into column storage.
                dataStorage.GetColumn(column).SetValue(row, value);
                if (actionData.ContainsTableBoundCells)
                    Tables.SetBoundCellValues(ref actionData, value);
            }

            // Optional change record for this cell.
            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column);

            // Notifies that the cell changed.
            NotifyCellsChanged(row, column, true, false, true);

        // Stops the tracking mode started above.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
		/// Sets a value to a specified range of cells.
		/// </summary>
		/// <param name="row">The 0-based index of the upper-left corner row of the range to get.</param>
		/// <param name="column">The 0-based index of the upper-left corner column of the range to get.</param>
		/// <param name="row2">The 0-based index of the lower-right corner row of the range to get.</param>
		/// <param name="column2">The 0-based index of the lower-right corner column of the range to get.</param>
        /// <param name="value">The value to be set to the specified range of cells.</param>
        public bool SetValue(int row, int column, int row2, int column2, string value)
        {
            // String range writer. A null string clears the rectangle; otherwise it follows the
            // same bound-or-storage steps as the numeric range writers.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row2, column2, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // The full rectangle is invalidated whether the value is a string or null.
            InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            WorksheetDataStorage dataStorage = _dataStorage;
            // A null value clears the rectangle on bound and unbound sheets alike, without calling
            // the DataManager. The remaining steps still run, so tables, tracking and notification
            // see the cleared cells.
            if (value == null)
            {
                dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);
            }
            else
            {
                if (dataStorage.IsBindingData())
                {
                    // For a non-null string on a bound sheet, the rectangle is cleared before the
                    // DataManager write, as in the numeric range writers.
                    dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);

                    bool hasDirtyCell;
                    // If the DataManager accepts the string, notifications are resumed and the
                    // writer jumps to Exit. If it declines, no storage write happens and the
                    // shared steps follow.
                    if (dataStorage._dataManager.SetValue(row, column, row2, column2, value, true, out hasDirtyCell, /*notify*/true, true))
                    {
                        ResumeDataChangedNotification(true);
                        goto Exit;
                    }
                }
                else
                    dataStorage.SetValue(row, column, row2, column2, value);
            }

            // Table-bound cells receive the same value, which may be null.
            if (actionData.ContainsTableBoundCells)
                Tables.SetBoundCellValues(ref actionData, value);

            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column, row2, column2);

            // SetStringValue runs as a follow-up pass with its last flag false, and it also
            // receives null when the range was cleared.
            if (actionData.IsRequiredChangeValue)
                SetStringValue(ref actionData, value, false);

            // One Data-category notification for the whole rectangle.
            NotifyDataChanged(row, column, row2, column2, true, ActionCategory.Data, false, true);

        // Exit stops tracking for both the fall-through path and the DataManager jump.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a range of cells.
        /// </summary>
        /// <param name="row">The 0-based index of the upper-left corner row of the range to get.</param>
        /// <param name="column">The 0-based index of the upper-left corner column of the range to get.</param>
        /// <param name="row2">The 0-based index of the lower-right corner row of the range to get.</param>
        /// <param name="column2">The 0-based index of the lower-right corner column of the range to get.</param>
        /// <param name="value">The value to be set to the specified range of cells.</param>
        public bool SetValue(int row, int column, int row2, int column2, RichText value)
        {
            // RichText range writer. Binding only adds a clear before the storage write, and the
            // DataManager is never called for RichText ranges.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row2, column2, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // The full rectangle is invalidated first.
            InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            WorksheetDataStorage dataStorage = _dataStorage;
            // A null value clears the rectangle's contents in storage, as the string range writer
            // does.
            if (value == null)
            {
                dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);
            }
            else
            {
                // On a bound sheet the rectangle is cleared first, and the RichText is then always
                // written to storage.
                if (dataStorage.IsBindingData())
                    dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);

                dataStorage.SetValue(row, column, row2, column2, value);
            }

            // Table-bound cells get the same RichText.
            if (actionData.ContainsTableBoundCells)
                Tables.SetBoundCellValues(ref actionData, value);

            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column, row2, column2);

            // SetRichTextValue runs after the storage write, with its last flag false, when the
            // action requires a value change.
            if (actionData.IsRequiredChangeValue)
                SetRichTextValue(ref actionData, value, false);

            // Every path that passes the veto reaches this notification, because this writer has
            // no early jump.
            NotifyDataChanged(row, column, row2, column2, true, ActionCategory.Data, false, true);

            // There is no Exit label here; the stop calls run on the single straight path.
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, string value)
        {
            // The public single-cell string entry always notifies and triggers the dependency
            // tree.
            return SetValue(row, column, value, true, true);
        }

        /// <summary>
        /// Internal single-cell string writer. A null value removes the cell's entry instead of
        /// storing null, and notify and triggerDependencyTree work as in the double writer.
        /// </summary>
        internal bool SetValue(int row, int column, string value, bool notify, bool triggerDependencyTree = true)
        {
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Dynamic arrays are invalidated only when notifying with a UI manager attached.
            if (notify && workbookSet._isUIManagerAttached)
                InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            if (actionData.IsRequiredChangeValue)
            {
                // SetStringValue with its last flag true replaces the storage, binding and
                // null-handling steps below.
                SetStringValue(ref actionData, value, true);
            }
            else
            {
                WorksheetDataStorage dataStorage = _dataStorage;
                if (dataStorage.IsBindingData())
                {
                    Data.DataManager dataManager = dataStorage._dataManager;
                    // The DataManager path needs a bound column and a bound row, and it receives
                    // the value even when it is null.
                    if (dataManager.IsColumnBound(column) && dataManager.IsRowBound(row))
                    {
                        dataStorage.Clear(row, column, 1, 1, true, true, false, true);

                        bool hasDirtyCell;
                        // An accepted bound write resumes notifications and jumps to Exit; a
                        // refused one falls through to the null check.
                        if (dataManager.SetValue(row, column, value, false, out hasDirtyCell, /*notify*/true, true, true))
                        {
                            ResumeDataChangedNotification(true);
                            goto Exit;
                        }
                    }
                }

                // A null value never reaches GetColumn; the existing column data is looked up
                // directly instead.
                if (value == null)
                {
                    ColumnData columnData;
                    long key = dataStorage.GetQuickAccessKey(column, out columnData);
                    // A key of -1 is treated as having no column data, so there is nothing to
                    // clear. The jump to Exit also skips table updates, change tracking and
                    // NotifyCellsChanged.
                    if (key == -1L)
                        goto Exit;

                    // Clears only this row's entry in the column, a count of 1.
                    columnData.Clear(row, 1, true);
                    // When clearing leaves the column collectable, the ColumnData is returned to
                    // the workbook and the storage slot for the key is reset, so columnData must
                    // not be used after this.
                    if (columnData.IsCollectable())
                    {
                        _workbook.Return(columnData);
                        dataStorage.ResetColumn(key);
                    }
                }
                else
                {
                    // A non-null string is stored at this row in the column.
                    dataStorage.GetColumn(column).SetValue(row, value);
                }
                // Table-bound cells receive the string, which may be null if the clear path ran.
                if (actionData.ContainsTableBoundCells)
                    Tables.SetBoundCellValues(ref actionData, value);
            }

            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column);

            // The notification follows the caller's notify and triggerDependencyTree flags.
            NotifyCellsChanged(row, column, notify, false, triggerDependencyTree);

        // Exit stops tracking for normal completion, for an accepted bound write and for a null
        // value with no column data.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, RichText value)
        {
            // RichText single-cell writer, with the same null handling as the string writer but
            // with fixed notification flags.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // Invalidation is unconditional here, unlike the internal string writer.
            InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            if (actionData.IsRequiredChangeValue)
            {
                // SetRichTextValue with its last flag true replaces the storage path.
                SetRichTextValue(ref actionData, value, true);
            }
            else
            {
                WorksheetDataStorage dataStorage = _dataStorage;
                if (dataStorage.IsBindingData())
                {
                    Data.DataManager dataManager = dataStorage._dataManager;
                    // A bound write needs a bound column and a bound row.
                    if (dataManager.IsColumnBound(column) && dataManager.IsRowBound(row))
                    {
                        dataStorage.Clear(row, column, 1, 1, true, true, false, true);

                        bool hasDirtyCell;
                        // An accepted bound write resumes notifications and jumps to Exit.
                        if (dataManager.SetValue(row, column, value, false, out hasDirtyCell, /*notify*/true, true, true))
                        {
                            ResumeDataChangedNotification(true);
                            goto Exit;
                        }
                    }
                }
                // Null removes this cell's entry without creating column data.
                if (value == null)
                {
                    ColumnData columnData;
                    long key = dataStorage.GetQuickAccessKey(column, out columnData);
                    // Without column data (key -1) the writer jumps straight to Exit and skips
                    // notification.
                    if (key == -1L)
                        goto Exit;

                    columnData.Clear(row, 1, true);
                    // A column that becomes collectable is returned to the workbook and its slot
                    // reset.
                    if (columnData.IsCollectable())
                    {
                        _workbook.Return(columnData);
                        dataStorage.ResetColumn(key);
                    }
                }
                else
                {
                    // A non-null RichText is stored at this row.
                    dataStorage.GetColumn(column).SetValue(row, value);
                }
                // Table-bound cells get the same value.
                if (actionData.ContainsTableBoundCells)
                    Tables.SetBoundCellValues(ref actionData, value);
            }

            // Optional per-cell change record.
            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column);

            // Notification with fixed true flags.
            NotifyCellsChanged(row, column, true, false, true);

        // Stops the tracking mode started above.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets a value to a specified range of cells.
        /// </summary>
        /// <param name="row">The 0-based index of the upper-left corner row of the range to get.</param>
        /// <param name="column">The 0-based index of the upper-left corner column of the range to get.</param>
        /// <param name="row2">The 0-based index of the lower-right corner row of the range to get.</param>
        /// <param name="column2">The 0-based index of the lower-right corner column of the range to get.</param>
        /// <param name="value">The value to be set to the specified range of cells.</param>
        public bool SetValue(int row, int column, int row2, int column2, CalcError value)
        {
            // CalcError range writer with the same steps as the numeric range writers; the
            // follow-up pass uses SetErrorValueWithResult.
            WorkbookSet workbookSet = _workbookSet;
            ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row2, column2, Actions.Cell, 131072);
            if (_actionManager.ShouldStopProcessing(ref actionData))
                return false;

            // The full rectangle is invalidated first.
            InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();

            if (calculationOnDemandDisabled)
                calcEngine.StartTrackingDirtyCells();
            else if (valueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            WorksheetDataStorage dataStorage = _dataStorage;
            if (dataStorage.IsBindingData())
            {
                // On a bound sheet the rectangle is cleared before the DataManager write.
                dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);

                bool hasDirtyCell;
                // If the DataManager accepts the error, notifications are resumed and the writer
                // jumps to Exit. Otherwise the shared steps run without a storage write.
                if (dataStorage._dataManager.SetValue(row, column, row2, column2, value, true, out hasDirtyCell, /*notify*/true, true))
                {
                    ResumeDataChangedNotification(true);
                    goto Exit;
                }
            }
            else
                dataStorage.SetValue(row, column, row2, column2, value);

            // Table-bound cells receive the error value.
            if (actionData.ContainsTableBoundCells)
                Tables.SetBoundCellValues(ref actionData, value);

            if (valueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                workbookSet.TrackCalculatedCell(this, row, column, row2, column2);

            // For a range the per-cell result is not needed, so the ref result from
            // SetErrorValueWithResult is discarded.
            if (actionData.IsRequiredChangeValue)
            {
                object unused = null;
                SetErrorValueWithResult(ref actionData, value, false, ref unused);
            }

            // One Data-category notification for the rectangle.
            NotifyDataChanged(row, column, row2, column2, true, ActionCategory.Data, false, true);

        // Stops tracking on both the fall-through path and the jump path.
        Exit:
            if (calculationOnDemandDisabled)
            {
                calcEngine.StopTrackingDirtyCells();
            }
            else if (valueChangedEventAvailable)
            {
                workbookSet.StopTrackingValueChangedCells();
            }

            return true;
        }

        /// <summary>
        /// Sets an error value to a specified cell.
        /// </summary>
        /// <param name="row">The 0-based index of the row index of the cell to get.</param>
        /// <param name="column">The 0-based index of the column index of the cell to get.</param>
        /// <param name="value">The value to be set to a cell.</param>
        public bool SetValue(int row, int column, CalcError value)
        {
            object unused;
            // Forwards to a seven-argument overload, passing true for both flags and the same
            // 131072 action detail used by the other writers, and discards the out result.
            return SetValue(row, column, value, true, out unused, true, 131072);
        }
    }
}
