/*
 * Writes cell values into the worksheet and keeps formulas, tables, data binding, drawings,
 * slicers and the UI in step with those writes. Each public SetValue overload builds an ActionData
 * for the target range and lets the action manager veto it. It then opens a tracking window:
 * dirty-cell tracking when on-demand calculation is disabled, otherwise value-changed tracking
 * when that event is available. Next it stores the value, runs follow-up notifications and closes
 * the same window. When an action needs it, the private Set*Value helpers route the value by type
 * and pass its formatted text to ApplyTextChangeWithResult, which renames table header columns or
 * sets totals-row labels. SetDirty, SetDirtySpillErrorCells and the visibility and painting
 * notifiers reset formula results or forward range changes to this sheet's dependency tree and, in
 * most cases, those of its external worksheets.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.UI;
using Math = System.Math;

namespace GrapeCity.Spreadsheet
{
    #region Worksheet
    public partial class Worksheet
    {
        /// <summary>
        /// Option bits passed to CreateActionData by every value-setting overload below, so
        /// single-cell, range and array writes all build their actions the same way.
        /// </summary>
        private const int IsValueActionOptions = 0x20000;

        #region Private Methods

        /// <summary>
        /// Resets only formulas in the range whose stored value type is SpilledArrayError and whose
        /// flags show a calculated, non-circular spilled array. It asks the engine to notify each
        /// such cell's dependents. Unlike SetDirty, it always notifies the dependency tree and
        /// resumes the engine once the walk ends, whatever the suspend flag says, and it never
        /// touches the UI.
        /// </summary>
        internal void SetDirtySpillErrorCells(int row, int column, int row2, int column2)
        {
            // With direct true the cursor visits only columns that hold data, so empty columns
            // cost nothing. When the range holds no columns with data, Init returns null and
            // nothing is suspended or notified.
            ColumnDataJumper cursor = new ColumnDataJumper();
            ColumnData columnData = cursor.Init(
                this,
                column,
                column2,
                row,
                row2,
                direct: true,
                allowAggregateFunctions: true);
            if (columnData != null)
            {
                CalculationEngine calculationEngine = _workbookSet._calcEngine;
                // The returned flag is handed back unchanged to
                // ResumeProcessingUntouchedExpressionRanges after the walk, pairing the two calls
                // around every reset.
                bool suspend = calculationEngine.SuspendProcessingUntouchedExpressionRanges();

                do
                {
                    // Each formula block covers rows RowIndex..RowIndex2 of the current column.
                    // The inner do-while runs at least once per block, so a block is taken to hold
                    // one row or more.
                    while (cursor.MoveNextFormulaBlock())
                    {
                        var formulaDataArray = cursor.GetFormulaDataArray();
                        int rowIndex = cursor.RowIndex;
                        int i = cursor.ArrayIndex;
                        do
                        {
                            // A ref local, so ResetEvaluatedValue acts on the array slot itself
                            // rather than on a local variable.
                            ref var f = ref formulaDataArray[i];
                            if (f._valueType == FormulaData.ValueType.SpilledArrayError)
                            {
                                // The mask keeps three flags and the check demands Calculated and
                                // SpilledArray with CircularReference clear.
                                // Calculated|SpilledArray passes; adding CircularReference gives
                                // all three bits, which differs from value and is skipped;
                                // SpilledArray alone also fails.
                                const FormulaData.FormulaDataFlags mask = FormulaData.FormulaDataFlags.Calculated
                                                                          | FormulaData.FormulaDataFlags.CircularReference
                                                                          | FormulaData.FormulaDataFlags.SpilledArray;
                                const FormulaData.FormulaDataFlags value = FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray;
                                if ((f._flags & mask) == value)
                                {
                                    // The column comes from the ColumnData the outer loop
                                    // currently stands on, not from the cursor, because the cursor
                                    // only tracks rows and array positions.
                                    int colIndex = columnData.ColumnIndex;

                                    f.ResetEvaluatedValue(FormulaData.FormulaDataFlags.None);
                                    calculationEngine.RequestNotifyDependencyRange(this, rowIndex, colIndex, rowIndex, colIndex, false, false);
                                }
                            }

                            // Row and array index advance together, so formulaDataArray[i] always
                            // holds the formula for rowIndex within the block.
                            ++rowIndex;
                            ++i;
                        } while (rowIndex <= cursor.RowIndex2);
                    }
                } while ((columnData = cursor.MoveNextNonEmptyColumn()) != null);

                // The per-cell requests queued above are processed here in one pass, after every
                // column has been walked.
                calculationEngine.NotifyDependencyTree(true, true);
                calculationEngine.ResumeProcessingUntouchedExpressionRanges(suspend, true, false, false);
            }
        }

        /// <summary>
        /// Walks the same formula blocks as SetDirtySpillErrorCells but resets every calculated,
        /// non-circular formula whatever its value type. It optionally collects each reset cell for
        /// a viewport refresh. The resume, tree notification and refresh at the end run only when
        /// the suspend flag is false.
        /// </summary>
        internal void SetDirty(int row, int column, int row2, int column2, bool notifyUI)
        {
            ColumnDataJumper columnCursor = new ColumnDataJumper();
            ColumnData cd = columnCursor.Init(
                this,
                column,
                column2,
                row,
                row2,
                direct: true,
                allowAggregateFunctions: true);
            if (cd != null)
            {
                var workbookSet = _workbookSet;
                // With notifyUI false the manager stays null, so the AppendDataChanged and
                // ResumeDataChanged calls below become no-ops through the null-conditional
                // operator.
                UIManager uiManager = notifyUI ? workbookSet._uiManager : null;
                var calcEngine = workbookSet._calcEngine;
                bool suspend = calcEngine.SuspendProcessingUntouchedExpressionRanges();

                // A cell is reset only when Calculated is set and CircularReference is clear. For
                // example, flags Calculated give Calculated after masking and pass, while
                // Calculated|CircularReference give both bits and are skipped.
                FormulaData.FormulaDataFlags checkMask = FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference;
                FormulaData.FormulaDataFlags acceptReqFlags = FormulaData.FormulaDataFlags.Calculated;

                do
                {
                    while (columnCursor.MoveNextFormulaBlock())
                    {
                        // Loop the formula block data
                        FormulaData[] formulaDataArray = columnCursor.GetFormulaDataArray();
                        int rowIndex = columnCursor.RowIndex;
                        int i = columnCursor.ArrayIndex;
                        do
                        {
                            ref var f = ref formulaDataArray[i];
                            FormulaData.FormulaDataFlags flags = f._flags;

                            if ((flags & checkMask) == acceptReqFlags)
                            {
                                int colIndex = cd.ColumnIndex;

                                f.ResetEvaluatedValue(FormulaData.FormulaDataFlags.None);

                                // Request to notify dependency tree
                                calcEngine.RequestNotifyDependencyRange(this, rowIndex, colIndex, rowIndex, colIndex, false, false);

                                // Collect the range of data change to refresh the view port
                                uiManager?.AppendDataChanged(this, rowIndex, colIndex);
                            }

                            ++rowIndex;
                            ++i;
                        } while (rowIndex <= columnCursor.RowIndex2);
                    }

                } while ((cd = columnCursor.MoveNextNonEmptyColumn()) != null);

                // When the suspend flag is true, this method neither resumes the engine nor
                // notifies the tree or UI; the queued requests are left in the engine.
                if (!suspend)
                {
                    // The engine is resumed before the dependency tree is notified here, the
                    // reverse of the order used in SetDirtySpillErrorCells, and the viewport
                    // refresh comes last.
                    calcEngine.ResumeProcessingUntouchedExpressionRanges(suspend, notifyUI, false, false);

                    calcEngine.NotifyDependencyTree(notifyUI, true);

                    // Refresh the view port
                    uiManager?.ResumeDataChanged(false, notifyUI: false, foreProcessUntouched: true);
                }
            }
        }

        /// <summary>
        /// Empty virtual hook; it has an effect only when a derived sheet overrides it.
        /// </summary>
        protected internal virtual void OnAutoFilterCreated(AutoFilter autoFilter) { }
        #endregion

        #region CalcEngine Interfaces Implementation
        /// <summary>
        /// Unpacks the reference and defers to the int overload, so it gets that overload's
        /// disposal, null-workbook-set and whole-row or whole-column handling.
        /// </summary>
        internal void NotifyPaintingChange2CalcEngine(ref Reference reference, bool layout = false)
        {
            NotifyPaintingChange2CalcEngine(reference.Row, reference.Column, reference.Row2, reference.Column2, layout);
        }

        /// <summary>
        /// The array overload skips all work when the sheet is disposed or the engine counts no
        /// painting external variables. It forwards the references to this sheet's tree and to
        /// every external worksheet's tree. The int overload below reaches only this sheet's tree.
        /// </summary>
        internal void NotifyPaintingChange2CalcEngine(Reference[] references, bool layout = false)
        {
            if (!IsDisposed)
            {
                var calcEngine = _workbookSet._calcEngine;
                if (calcEngine._paintingExternalVariableCount > 0)
                {
                    _dependencyTree.ProcessPaintingChanged(references, layout);

                    // Only the first _size slots of the inner array are valid entries, so the loop
                    // is bounded by _size rather than by the array length.
                    int extBookSheetCount = _externalWorksheets._size;

                    if (extBookSheetCount > 0)
                    {
                        ExternalWorksheet[] extBookSheets = _externalWorksheets._innerArray;
                        for (int i = 0; i < extBookSheetCount; i++)
                            extBookSheets[i]._dependencyTree.ProcessPaintingChanged(references, layout);
                    }
                }
            }
        }

        /// <summary>
        /// Negative start coordinates mean the whole extent. For example, (-1, 3, -1, 5) becomes
        /// rows 0..int.MaxValue for columns 3..5, and a negative column likewise widens to every
        /// column before the tree reprocesses painting dependencies.
        /// </summary>
        internal void NotifyPaintingChange2CalcEngine(int row, int column, int row2, int column2, bool layout = false)
        {
            if (!IsDisposed)
            {
                var workbookSet = _workbookSet;
                if (workbookSet != null)
                {
                    var calcEngine = workbookSet._calcEngine;
                    if (calcEngine._paintingExternalVariableCount > 0)
                    {
                        if (row < 0)
                        {
                            row = 0;
                            row2 = int.MaxValue;
                        }
                        if (column < 0)
                        {
                            column = 0;
                            column2 = int.MaxValue;
                        }
                        _dependencyTree.ProcessPaintingChanged(row, column, row2, column2, layout);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. Drawings are told of the layout change first, then -1 is widened to
        /// all rows. Next, the dependency trees of this sheet and its external worksheets are
        /// reprocessed inside one dirty-cell tracking window. Then the slicer caches of
        /// intersecting tables are refreshed, and the UI is notified last.
        /// </summary>
        internal void NotifyRowVisibilityChange(int row, int row2, bool notifyUI, bool fireEvent = false, bool triggerDependencyTree = true)
        {
            if (!IsDisposed)
            {
                // Drawings receive the rows as passed, before the -1 widening below, across every
                // column.
                _drawing?.LayoutChanged(row, 0, row2, int.MaxValue);

                // Only exactly -1 is widened to all rows; other negative values are passed on
                // unchanged.
                if (row == -1)
                {
                    row = 0;
                    row2 = int.MaxValue;
                }

                var workbookSet = _workbookSet;
                var calcEngine = workbookSet._calcEngine;

                if (triggerDependencyTree)
                {
                    // Tracking starts only when on-demand calculation is disabled, and it stops
                    // after every tree has been processed, so changes from this sheet and its
                    // external sheets fall into one tracking window.
                    bool tracking = calcEngine.IsCalculationOnDemandDisabled();
                    if (tracking)
                        calcEngine.StartTrackingDirtyCells();

                    _dependencyTree.ProcessRowVisibilityChanged(row, row2);

                    int extBookSheetCount = _externalWorksheets._size;

                    if (extBookSheetCount > 0)
                    {
                        ExternalWorksheet[] extBookSheets = _externalWorksheets._innerArray;
                        for (int i = 0; i < extBookSheetCount; i++)
                            extBookSheets[i]._dependencyTree.ProcessRowVisibilityChanged(row, row2);
                    }

                    if (tracking)
                        calcEngine.StopTrackingDirtyCells();
                }

                // Update Slicer Cache
                if (_listTables != null)
                {
                    // Tables touching the rows across all columns are queried. Sheet rows are
                    // converted to table data rows and clamped to the table. For example, with
                    // DataRow 10, DataRowCount 5 and rows 8..12, the range becomes max(0, -2)=0 to
                    // min(4, 2)=2, so data rows 0..2 are reported as a filter change.
                    foreach (Table table in _listTables.Query(row, 0, row2, _columnCount - 1, true))
                    {
                        int dataRow = table.DataRow;
                        table.NotifySlicerCacheChanged(Math.Max(0, row - dataRow), Math.Min(table.DataRowCount - 1, row2 - dataRow), GrapeCity.Spreadsheet.Slicers.SlicerCache.ChangeReasons.Filter, null, notifyUI);
                    }
                }

                if (notifyUI)
                {
                    // The UI manager is refreshed only when attached, but the row-visibility
                    // notification still runs whenever notifyUI is true.
                    if (workbookSet._isUIManagerAttached)
                        workbookSet._uiManager.DataChangedInternal(true);

                    NotifyRowVisibilityChanged(row, row2, fireEvent);
                }
            }
        }

        /// <summary>
        /// Column counterpart of NotifyRowVisibilityChange, without slicer updates. The -1 widening
        /// happens only inside the dependency-tree branch, so with triggerDependencyTree false the
        /// UI notification receives -1 as passed.
        /// </summary>
        internal void NotifyColumnVisibilityChange(int column, int column2, bool notifyUI, bool triggerDependencyTree = true)
        {
            if (!IsDisposed)
            {
                // Drawings get the columns as passed, before any widening, across every row.
                _drawing?.LayoutChanged(0, column, int.MaxValue, column2);

                if (triggerDependencyTree)
                {
                    if (column == -1)
                    {
                        column = 0;
                        column2 = int.MaxValue;
                    }

                    var calcEngine = _workbookSet._calcEngine;
                    bool tracking = calcEngine.IsCalculationOnDemandDisabled();
                    if (tracking)
                        calcEngine.StartTrackingDirtyCells();

                    _dependencyTree.ProcessColumnVisibilityChanged(column, column2);

                    int extBookSheetCount = _externalWorksheets._size;

                    if (extBookSheetCount > 0)
                    {
                        ExternalWorksheet[] extBookSheets = _externalWorksheets._innerArray;
                        for (int i = 0; i < extBookSheetCount; i++)
                            extBookSheets[i]._dependencyTree.ProcessColumnVisibilityChanged(column, column2);
                    }

                    if (tracking)
                        calcEngine.StopTrackingDirtyCells();
                }

                if (notifyUI)
                    NotifyColumnVisibilityChanged(column, column2);
            }
        }

        /// <summary>
        /// Negative anchors are clamped to zero before the drawing layer is invalidated. For
        /// example, (-1, 5) becomes (0, 5).
        /// </summary>
        internal void InvalidateLayout(int anchorRow, int anchorColumn)
        {
            if (!IsDisposed)
            {
                if (anchorRow < 0)
                    anchorRow = 0;

                if (anchorColumn < 0)
                    anchorColumn = 0;

                _drawing?.InvalidateLayout(anchorRow, anchorColumn);
            }
        }

        /// <summary>
        /// Acts only for sheets of the plain worksheet kind whose workbook set has an attached UI
        /// manager, and passes null as the second argument to Invalidate.
        /// </summary>
        internal void InvalidateLayout()
        {
            if (!IsDisposed && worksheetKind == _WorksheetType.Worksheet)
            {
                var workbookSet = _workbookSet;
                if (workbookSet._isUIManagerAttached)
                    workbookSet._uiManager.Invalidate(this, null);
            }
        }
        #endregion

        #region Setup Values

        /// <summary>
        /// Convenience wrapper for callers that do not need the header-rename result; the result is
        /// discarded.
        /// </summary>
        private void ApplyTextChange(ref ActionData action, bool issueValueCalculator, bool isText, string text, bool trackChanges = true)
        {
            object result = null;
            ApplyTextChangeWithResult(ref action, issueValueCalculator, isText, text, ref result, trackChanges);
        }

        /// <summary>
        /// For each table in ChangingTables, this intersects the action's columns with the table's
        /// columns. If the action covers the header row, it renames columns. If it covers the
        /// totals row, it turns the covered totals cells into plain labels holding text. result is
        /// written only on the single-column header path, receiving either the accepted name or the
        /// rejection text.
        /// </summary>
        private void ApplyTextChangeWithResult(ref ActionData action, bool issueValueCalculator, bool isText, string text, ref object result, bool trackChanges = true)
        {
            if (action.ChangingTables != null)
            {
                foreach (Table table in action.ChangingTables)
                {
                    // Clamp the action's columns to the table. With action columns 2..8 and table
                    // columns 5..10 this gives 5..8. With action columns 0..3 the result is 5..3,
                    // and column2 >= 5 fails, so that table is skipped.
                    int column = Math.Max(action._column, table._rangeRef.Column);
                    int column2 = Math.Min(action._column2, table._rangeRef.Column2);
                    if (column <= table._rangeRef.Column2 && column2 >= table._rangeRef.Column)
                    {
                        // These counters are shared with the totals loop. The header path never
                        // advances them, so the totals loop always starts at the first intersected
                        // column, and tableColumnIndex is its zero-based table position (column 5
                        // in a table starting at 5 gives 0).
                        int currentColumn = column;
                        int tableColumnIndex = column - table._rangeRef.Column;
                        TableColumn[] tableColumns = table._tableColumns;
                        int headerRow = table._rangeRef.Row;

                        // Header handling applies only when the table shows a header row and the
                        // action's row range covers the table's first row.
                        if (table._headerRowCount != 0 && action._row <= headerRow && action._row2 >= headerRow)
                        {
                            if (column == column2)
                            {
                                // SetColumnNameInternal returns null when the name is refused, and
                                // then errorText is handed back through result instead of a name.
                                string columnName = table.SetColumnNameInternal(column - table._rangeRef.Column, text, false, out string errorText, true, false);
                                if (columnName == null)
                                {
                                    result = errorText;
                                }
                                else if (!isText || !ReferenceEquals(columnName, text))
                                {
                                    _dataStorage.GetColumn(column).SetValue(headerRow, columnName);
                                    result = columnName;
                                    if (trackChanges)
                                    {
                                        var workbookSet = _workbookSet;
                                        if (workbookSet.ShouldNotifiedAllCellValueChanges())
                                            workbookSet.TrackCalculatedCell(this, headerRow, currentColumn);
                                    }
                                }
                            }
                            else
                            {
                                // With several header columns touched, each column's old name is
                                // dropped from the name-to-ID map and nulled. The changed columns
                                // are marked in an interval array, and RegenerateTableColumnNames
                                // then rebuilds the names in one pass instead of renaming columns
                                // one by one.
                                IntervalArray<byte> changedColumns = new IntervalArray<byte>();
                                changedColumns.Fill(column, column2 - column + 1, 0);
                                Dictionary<string, uint> columnNamesToIDs = table._columnNamesToIDs;
                                for (int i = column - table._rangeRef.Column, last = column2 - table._rangeRef.Column; i <= last; i++)
                                {
                                    columnNamesToIDs.Remove(table._tableColumns[i]._name);
                                    table._tableColumns[i]._name = null;
                                }
                                table.RegenerateTableColumnNames(changedColumns, table._rangeRef.RowCount, true, false, false, true, true, true, false);
                            }
                        }

                        // The totals row is the table's last row, read from the range's Row2.
                        int totalsRow = table._rangeRef.Row2;
                        if (table._totalsRowCount != 0 && action._row <= totalsRow && action._row2 >= totalsRow)
                        {
                            // Line breaks are normalized before storing. For example, "a\r\nb"
                            // becomes "a\nb", both in the label and in any cell written below.
                            if (text != null)
                                text = text.Replace("\r\n", "\n");

                            for (; currentColumn <= column2; currentColumn++, tableColumnIndex++)
                            {
                                // Setting a label clears the expression, sets the formula to an
                                // empty string and sets the function to None, so the totals cell
                                // no longer computes anything.
                                tableColumns[tableColumnIndex]._totalsRowLabel = text;
                                tableColumns[tableColumnIndex]._totalsRowExpression = null;
                                tableColumns[tableColumnIndex]._totalsRowFormula = "";
                                tableColumns[tableColumnIndex]._totalsRowFunction = TotalsCalculation.None;

                                // The cell itself is rewritten only for non-text inputs or when
                                // issueValueCalculator is set. String and rich-text callers pass
                                // false and true, so their already stored value is left alone and
                                // only the label changes.
                                if ((issueValueCalculator || !isText) && text != null)
                                {
                                    _dataStorage.GetColumn(currentColumn).SetValue(totalsRow, text);
                                    if (trackChanges)
                                    {
                                        var workbookSet = _workbookSet;
                                        if (workbookSet.ShouldNotifiedAllCellValueChanges())
                                            workbookSet.TrackCalculatedCell(this, totalsRow, currentColumn);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the <see cref="DateTime"/> value
        /// </summary>
        private void SetDateValue(ref ActionData action, DateTime value, bool issueValueCalculator)
        {
            // Does nothing when the action carries expressions. Otherwise it optionally stores the
            // DateTime over the whole range, and then passes the text formatted for the range's
            // top-left cell, using the workbook's format options, to the table logic.
            if (action._expressions == null)
            {
                if (issueValueCalculator)
                {
                    _dataStorage.SetValue(action._row, action._column, action._row2, action._column2, value);
                    var workbookSet = _workbookSet;
                    if (workbookSet.ShouldNotifiedAllCellValueChanges())
                        workbookSet.TrackCalculatedCell(this, action._row, action._column, action._row2, action._column2);
                }
                ApplyTextChange(ref action, issueValueCalculator, false, GetCellFormatter(action._row, action._column).Format(value, _workbook.FormatOptions).Text, true);
            }
        }

        /// <summary>
        /// Set the <see cref="TimeSpan"/> value
        /// </summary>
        private void SetTimeSpanValue(ref ActionData action, TimeSpan value, bool issueValueCalculator)
        {
            // Same flow as SetDateValue, but no value-change tracking is requested. The cast to
            // object selects the object overload of SetValue for the range, and the text is
            // formatted with options 0.
            if (action._expressions == null)
            {
                if (issueValueCalculator)
                {
                    _dataStorage.SetValue(action._row, action._column, action._row2, action._column2, (object)value);
                }
                ApplyTextChange(ref action, issueValueCalculator, false, GetCellFormatter(action._row, action._column).Format(value, 0).Text, true);
            }
        }

        /// <summary>
        /// Set the <see cref="double"/> value
        /// </summary>
        private void SetNumberValue(ref ActionData action, double value, bool issueValueCalculator)
        {
            // Wrapper for callers that ignore the header-rename result.
            object result = null;
            SetNumberValueWithResult(ref action, value, issueValueCalculator, ref result);
        }

        /// <summary>
        /// Stores the double over the range when asked, then feeds its formatted text, taken from
        /// the top-left cell's formatter, to the table logic, collecting any header result.
        /// </summary>
        private void SetNumberValueWithResult(ref ActionData action, double value, bool issueValueCalculator, ref object result)
        {
            if (action._expressions == null)
            {
                if (issueValueCalculator)
                {
                    _dataStorage.SetValue(action._row, action._column, action._row2, action._column2, value);
                    var workbookSet = _workbookSet;
                    if (workbookSet.ShouldNotifiedAllCellValueChanges())
                        workbookSet.TrackCalculatedCell(this, action._row, action._column, action._row2, action._column2);
                }
                ApplyTextChangeWithResult(ref action, issueValueCalculator, false, GetCellFormatter(action._row, action._column).Format(value, 0).Text, ref result, true);
            }
        }

        /// <summary>
        /// Boolean counterpart of SetNumberValueWithResult; the table logic receives the
        /// formatter's text for the bool, not the bool itself.
        /// </summary>
        private void SetBooleanValueWithResult(ref ActionData action, bool value, bool issueValueCalculator, ref object result)
        {
            if (action._expressions == null)
            {
                if (issueValueCalculator)
                {
                    _dataStorage.SetValue(action._row, action._column, action._row2, action._column2, value);
                    var workbookSet = _workbookSet;
                    if (workbookSet.ShouldNotifiedAllCellValueChanges())
                        workbookSet.TrackCalculatedCell(this, action._row, action._column, action._row2, action._column2);
                }
                ApplyTextChangeWithResult(ref action, issueValueCalculator, false, GetCellFormatter(action._row, action._column).Format(value, 0).Text, ref result, true);
            }
        }

        /// <summary>
        /// Errors get their display text from the workbook set's language package rather than from
        /// a cell formatter, and that text drives any header rename or totals label.
        /// </summary>
        private void SetErrorValueWithResult(ref ActionData action, CalcError value, bool issueValueCalculator, ref object result)
        {
            if (action._expressions == null)
            {
                if (issueValueCalculator)
                {
                    _dataStorage.SetValue(action._row, action._column, action._row2, action._column2, value);
                    var workbookSet = _workbookSet;
                    if (workbookSet.ShouldNotifiedAllCellValueChanges())
                        workbookSet.TrackCalculatedCell(this, action._row, action._column, action._row2, action._column2);
                }
                ApplyTextChangeWithResult(ref action, issueValueCalculator, false, _workbookSet.LanguagePackage.GetErrorText(value), ref result, true);
            }
        }

        /// <summary>
        /// A null string clears the range's contents instead of storing null. The table call passes
        /// issueValueCalculator false and isText true, so totals cells are not rewritten and an
        /// unchanged header name is not written back.
        /// </summary>
        private void SetStringValue(ref ActionData action, string value, bool issueValueCalculator)
        {
            if (action._expressions == null)
            {
                if (issueValueCalculator)
                {
                    if (value == null)
                        _dataStorage.Clear(action._row, action._column, action._row2 - action._row + 1, action._column2 - action._column + 1, true, true, false, true);
                    else
                        _dataStorage.SetValue(action._row, action._column, action._row2, action._column2, value);

                    var workbookSet = _workbookSet;
                    if (workbookSet.ShouldNotifiedAllCellValueChanges())
                        workbookSet.TrackCalculatedCell(this, action._row, action._column, action._row2, action._column2);
                }
                ApplyTextChange(ref action, false, true, value, true);
            }
        }

        /// <summary>
        /// Rich text is stored as an object, but only its plain Text reaches the table logic. A
        /// null value clears the range and passes null text on.
        /// </summary>
        private void SetRichTextValue(ref ActionData action, RichText value, bool issueValueCalculator)
        {
            if (action._expressions == null)
            {
                if (issueValueCalculator)
                {
                    if (value == null)
                        _dataStorage.Clear(action._row, action._column, action._row2 - action._row + 1, action._column2 - action._column + 1, true, true, false, true);
                    else
                        _dataStorage.SetValue(action._row, action._column, action._row2, action._column2, value);

                    var workbookSet = _workbookSet;
                    if (workbookSet.ShouldNotifiedAllCellValueChanges())
                        workbookSet.TrackCalculatedCell(this, action._row, action._column, action._row2, action._column2);
                }
                ApplyTextChange(ref action, false, true, value?.Text, true);
            }
        }

        /// <summary>
        /// The array form of SetObjectValue: each cell of the action's range gets its own value
        /// (values[i, j] at row + i, column + j; transposed when vertical), so a header write renames
        /// each column by its own text.
        /// </summary>
        private void SetValue<T>(ref ActionData action, T[,] values, bool issueValueCalculator, bool vertical)
        {
            var cell = action;
            for (int row = action._row; row <= action._row2; row++)
            {
                for (int column = action._column; column <= action._column2; column++)
                {
                    cell._row = cell._row2 = row;
                    cell._column = cell._column2 = column;
                    // i and j are offsets from the action's top-left cell. With rows 3..4 and
                    // columns 1..2, cell (3,2) gives i=0, j=1, reading values[0,1], or values[1,0]
                    // when vertical.
                    int i = row - action._row, j = column - action._column;
                    SetObjectValue(ref cell, vertical ? values[j, i] : values[i, j], issueValueCalculator);
                }
            }
        }

        /// <summary>
        /// Routes a boxed value to the matching typed helper by its TypeCode. Every integral, char,
        /// float and decimal value is stored as a double. A value whose TypeCode matches but whose
        /// runtime type differs, such as a boxed enum, fails the pattern test, breaks out and
        /// reaches the generic storage path at the end.
        /// </summary>
        private void SetObjectValue(ref ActionData action, object value, bool issueValueCalculator)
        {
            if (action._expressions == null)
            {
                if (value is System.IConvertible convertible)
                {
                    switch (convertible.GetTypeCode())
                    {
                        case TypeCode.Boolean:
                            if (value is bool b)
                            {
                                object result = null;
                                SetBooleanValueWithResult(ref action, b, issueValueCalculator, ref result);
                                return;
                            }
                            break;

                        // A char converts implicitly to double as its UTF-16 code unit, so 'A' is
                        // stored as the number 65.
                        case TypeCode.Char:
                            if (value is char c)
                            {
                                SetNumberValue(ref action, c, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.SByte:
                            if (value is sbyte i8)
                            {
                                SetNumberValue(ref action, i8, issueValueCalculator);
                                return;
                            }
                            break;

                        // Any CalcError reaching this case is sent to the error path before the
                        // byte test, so it is not stored as a plain number.
                        case TypeCode.Byte:
                            if (value is CalcError cErr)
                            {
                                object result = null;
                                SetErrorValueWithResult(ref action, cErr, issueValueCalculator, ref result);
                                return;
                            }

                            if (value is byte u8)
                            {
                                SetNumberValue(ref action, u8, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.Int16:
                            if (value is short i16)
                            {
                                SetNumberValue(ref action, i16, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.UInt16:
                            if (value is ushort u16)
                            {
                                SetNumberValue(ref action, u16, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.Int32:
                            if (value is int i32)
                            {
                                SetNumberValue(ref action, i32, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.UInt32:
                            if (value is uint u32)
                            {
                                SetNumberValue(ref action, u32, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.Int64:
                            if (value is long i64)
                            {
                                SetNumberValue(ref action, i64, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.UInt64:
                            if (value is ulong u64)
                            {
                                SetNumberValue(ref action, u64, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.Single:
                            if (value is float r32)
                            {
                                SetNumberValue(ref action, r32, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.Double:
                            if (value is double r64)
                            {
                                SetNumberValue(ref action, r64, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.Decimal:
                            if (value is decimal d128)
                            {
                                // The explicit conversion can lose digits beyond double precision;
                                // for example, 0.1m becomes the nearest double to 0.1.
                                SetNumberValue(ref action, (double)d128, issueValueCalculator);
                                return;
                            }
                            break;

                        case TypeCode.DateTime:
                            SetDateValue(ref action, (DateTime)value, issueValueCalculator);
                            return;

                        // A null string never reaches this case, because null is not IConvertible;
                        // null is handled by the generic path below.
                        case TypeCode.String:
                            SetStringValue(ref action, (string)value, issueValueCalculator);
                            return;

                        case TypeCode.Object:
                            if (value is RichText richText)
                            {
                                SetRichTextValue(ref action, richText, issueValueCalculator);
                                return;
                            }
                            break;
                    }
                }

                // TimeSpan does not implement IConvertible, so it can only be recognized after the
                // switch.
                if (value is TimeSpan ts)
                {
                    SetTimeSpanValue(ref action, ts, issueValueCalculator);
                    return;
                }

                // Fallback for all other values: null clears the range, anything else is stored as
                // is, and the formatter's text (null for a null value) drives the table logic.
                if (issueValueCalculator)
                {
                    if (value == null)
                        _dataStorage.Clear(action._row, action._column, action._row2 - action._row + 1, action._column2 - action._column + 1, true, true, false, true);
                    else
                        _dataStorage.SetValue(action._row, action._column, action._row2, action._column2, value);

                    var workbookSet = _workbookSet;
                    if (workbookSet.ShouldNotifiedAllCellValueChanges())
                        workbookSet.TrackCalculatedCell(this, action._row, action._column, action._row2, action._column2);
                }
                ApplyTextChange(ref action, issueValueCalculator, false, value == null ? null : GetCellFormatter(action._row, action._column).Format(value, 0).Text, true);
            }
        }
        #endregion
    }
    #endregion

    #region Worksheet - IWorksheet
    partial class Worksheet
    {
        #region Formula: Set Value
        /// <summary>
        /// Horizontal layout by default: the first array dimension maps to rows.
        /// </summary>
        public bool SetValue(int row, int column, object[,] values)
        {
            return this.SetValue(row, column, values, vertical: false);
        }

        /// <summary>
        /// Writes a two-dimensional block whose top-left cell is (row, column). With vertical set
        /// the array is transposed. For example, a 2x3 array at (5,1) fills rows 5..6 and columns
        /// 1..3, or rows 5..7 and columns 1..2 when vertical. The end is clamped to the sheet
        /// bounds. It returns false for a null or empty array or when the action is vetoed.
        /// </summary>
        public bool SetValue(int row, int column, object[,] values, bool vertical)
        {
            if (values != null)
            {
                int n = values.GetLength(0);
                int m = values.GetLength(1);
                if (n > 0 && m > 0)
                {
                    int newRow2, newCol2;
                    if (vertical)
                    {
                        newRow2 = row + m - 1;
                        newCol2 = column + n - 1;
                    }
                    else
                    {
                        newRow2 = row + n - 1;
                        newCol2 = column + m - 1;
                    }
                    if (newRow2 > _rowCount - 1)
                        newRow2 = _rowCount - 1;
                    if (newCol2 > _columnCount - 1)
                        newCol2 = _columnCount - 1;

                    // The action covers the clamped range. A veto returns before any tracking
                    // starts, so there is nothing to stop.
                    ActionData action = _workbookSet._commandManager.CreateActionData(this, row, column, newRow2, newCol2, Actions.Cell, IsValueActionOptions);
                    if (_actionManager.ShouldStopProcessing(ref action))
                        return false;

                    WorkbookSet workbookSet = _workbookSet;
                    CalculationEngine calcEngine = workbookSet._calcEngine;
                    // Exactly one tracker, or none, starts here, and the same two conditions pick
                    // the tracker to stop before returning true, so the start and stop always pair
                    // up.
                    bool isTrackingOn = calcEngine.IsCalculationOnDemandDisabled();
                    bool isCellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
                    if (isTrackingOn)
                        calcEngine.StartTrackingDirtyCells();
                    else if (isCellValueChangedEventAvailable)
                        workbookSet.StartTrackingValueChangedCells();

                    // When the storage call reports true, only value-change tracking follows. When
                    // it reports false, table bindings, the per-cell action write and
                    // NotifyDataChanged also run.
                    if (_dataStorage.SetValue(row, column, newRow2, newCol2, values, vertical))
                    {
                        if (isCellValueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                            workbookSet.TrackCalculatedCell(this, row, column, newRow2, newCol2);
                    }
                    else
                    {
                        if (isCellValueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                            workbookSet.TrackCalculatedCell(this, row, column, newRow2, newCol2);

                        if (action.ContainsTableBoundCells)
                            this.Tables.SetBoundCellValues(ref action, values);

                        if (action.IsRequiredChangeValue)
                            this.SetValue(ref action, values, false, vertical);

                        NotifyDataChanged(row, column, newRow2, newCol2, true, ActionCategory.Data, false, true);
                    }

                    if (isTrackingOn)
                        calcEngine.StopTrackingDirtyCells();
                    else if (isCellValueChangedEventAvailable)
                        workbookSet.StopTrackingValueChangedCells();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Horizontal layout by default, as in the object[,] overload.
        /// </summary>
        public bool SetValue<T>(int row, int column, T[,] values)
        {
            return this.SetValue<T>(row, column, values, vertical: false);
        }

        /// <summary>
        /// Generic array form with the same sizing, clamping and tracking. Unlike the object[,]
        /// overload, it has no check for zero-length dimensions and ignores the storage call's
        /// result, so table bindings, the per-cell action write and the data-changed notification
        /// run after every write.
        /// </summary>
        public bool SetValue<T>(int row, int column, T[,] values, bool vertical)
        {
            if (values != null)
            {
                int newRow2, newCol2;
                if (vertical)
                {
                    newRow2 = row + values.GetLength(1) - 1;
                    newCol2 = column + values.GetLength(0) - 1;
                }
                else
                {
                    newRow2 = row + values.GetLength(0) - 1;
                    newCol2 = column + values.GetLength(1) - 1;
                }

                if (newRow2 > _rowCount - 1)
                    newRow2 = _rowCount - 1;
                if (newCol2 > _columnCount - 1)
                    newCol2 = _columnCount - 1;

                // A veto returns false before any tracking starts.
                ActionData action = _workbookSet._commandManager.CreateActionData(this, row, column, newRow2, newCol2, Actions.Cell, IsValueActionOptions);
                if (_actionManager.ShouldStopProcessing(ref action))
                    return false;

                WorkbookSet workbookSet = _workbookSet;
                CalculationEngine calcEngine = workbookSet._calcEngine;
                bool isTrackingOn = calcEngine.IsCalculationOnDemandDisabled();
                bool isCellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
                if (isTrackingOn)
                    calcEngine.StartTrackingDirtyCells();
                else if (isCellValueChangedEventAvailable)
                    workbookSet.StartTrackingValueChangedCells();

                _dataStorage.SetValue(row, column, newRow2, newCol2, values, vertical);
                if (isCellValueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                    workbookSet.TrackCalculatedCell(this, row, column, newRow2, newCol2);

                if (action.ContainsTableBoundCells)
                    this.Tables.SetBoundCellValues(ref action, values);

                if (action.IsRequiredChangeValue)
                    this.SetValue(ref action, values, false, vertical);

                NotifyDataChanged(row, column, newRow2, newCol2, true, ActionCategory.Data, false, true);

                if (isTrackingOn)
                    calcEngine.StopTrackingDirtyCells();
                else if (isCellValueChangedEventAvailable)
                    workbookSet.StopTrackingValueChangedCells();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Range write that always notifies the UI and triggers the dependency tree.
        /// </summary>
        public bool SetValue(int row, int column, int row2, int column2, object value)
        {
            return SetValue(row, column, row2, column2, value, notifyUI: true);
        }

        /// <summary>
        /// Sets one value over a whole range. Null clears the range. On bound data the local cells
        /// are cleared and the value is sent to the data manager. Otherwise the value is stored
        /// directly. When the data manager accepts a bound value, the table bindings, tracking,
        /// action write, volatile trigger and NotifyDataChanged are all skipped, and
        /// ResumeDataChangedNotification is called instead.
        /// </summary>
        internal bool SetValue(int row, int column, int row2, int column2, object value, bool notifyUI, bool triggerDependencyTree = true, bool appendDataChange = false)
        {
            var workbookSet = _workbookSet;
            ActionData action = workbookSet._commandManager.CreateActionData(this, row, column, row2, column2, Actions.Cell, IsValueActionOptions);
            if (_actionManager.ShouldStopProcessing(ref action))
                return false;

            // Dynamic-array cells in the range are invalidated before anything changes, and only
            // when UI notification is wanted and a UI manager is attached. Counts are inclusive,
            // so rows 2..4 give 3.
            if (notifyUI && workbookSet._isUIManagerAttached)
                InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;

            bool isTrackingOn = calcEngine.IsCalculationOnDemandDisabled();
            bool isCellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
            if (isTrackingOn)
                calcEngine.StartTrackingDirtyCells();
            else if (isCellValueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            var dataStorage = _dataStorage;
            bool boundValueSet = false;
            if (value == null)
            {
                dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);
                // With bound data, clearing must also reach the data manager, whose pending events
                // are then processed at once.
                if (dataStorage.IsBindingData())
                {
                    dataStorage._dataManager.Clear(row, column, row2 - row + 1, column2 - column + 1, ref action, true, true);
                    _dataStorage._dataManager.DoEvents();
                }
            }
            else if (dataStorage.IsBindingData())
            {
                dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);
                // The local cells are cleared before the data manager takes the value.
                // boundValueSet is set only when the manager reports success, so a refused bound
                // value still gets the normal follow-up below.
                if (dataStorage._dataManager.SetValue(row, column, row2, column2, value, true, out _, true, true))
                {
                    ResumeDataChangedNotification(true);
                    boundValueSet = true;
                }
            }
            else
            {
                dataStorage.SetValue(row, column, row2, column2, value);
            }

            if (!boundValueSet)
            {
                if (action.ContainsTableBoundCells)
                    this.Tables.SetBoundCellValues(ref action, value);

                if (isCellValueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                    workbookSet.TrackCalculatedCell(this, row, column, row2, column2);

                if (action.IsRequiredChangeValue)
                    this.SetObjectValue(ref action, value, false);

                // Volatile cells are re-triggered only when dependency processing is requested and
                // the engine reports volatile cells.
                if (triggerDependencyTree && calcEngine.IsVolatileCellsAvailable())
                    calcEngine.TriggerVolatileCells();

                NotifyDataChanged(row, column, row2, column2, notifyUI, ActionCategory.Data, appendDataChange, triggerDependencyTree);
            }

            // Stop the same tracker that was started, on every path that got past the veto check.
            if (isTrackingOn)
                calcEngine.StopTrackingDirtyCells();
            else if (isCellValueChangedEventAvailable)
                workbookSet.StopTrackingValueChangedCells();

            return true;
        }

        /// <summary>
        /// Unpacks a CellValue by its value type and writes the matching field through the
        /// single-cell SetValue overloads. RichText objects are kept apart from other objects. Any
        /// unknown value type clears the cell's contents.
        /// </summary>
        public void SetValue(int row, int column, ref CellValue cellValue)
        {
            switch (cellValue._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Number:
                    this.SetValue(row, column, cellValue._number);
                    break;

                case GrapeCity.CalcEngine.ValueType.Boolean:
                    this.SetValue(row, column, cellValue._boolean);
                    break;

                case GrapeCity.CalcEngine.ValueType.Error:
                    this.SetValue(row, column, cellValue._error);
                    break;

                case GrapeCity.CalcEngine.ValueType.Text:
                    this.SetValue(row, column, cellValue._text);
                    break;

                case GrapeCity.CalcEngine.ValueType.DateTime:
                    this.SetValue(row, column, cellValue._date);
                    break;

                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    this.SetValue(row, column, (object)cellValue._timeSpan);
                    break;

                case GrapeCity.CalcEngine.ValueType.Object:
                    RichText rt = cellValue._obj as RichText;
                    if (rt != null)
                        this.SetValue(row, column, rt);
                    else
                        this.SetValue(row, column, cellValue._obj, notify: true);
                    break;

                default:
                    this.Clear(row, column, 1, 1, ManipulationOptions.Contents);
                    break;
            }
        }

        /// <summary>
        /// Single-cell write with notification, commit and dependency processing all on.
        /// </summary>
        public bool SetValue(int row, int column, object value)
        {
            return SetValue(row, column, value, notify: true, commitChanged: true, triggerDependencyTree: true);
        }

        /// <summary>
        /// Single-cell write. When the action needs value changes, SetObjectValue stores the value
        /// and handles table labels itself. Otherwise a cell bound on both row and column goes
        /// through the data manager, null clears the cell, and anything else is stored in its
        /// column. Notification and tracking are skipped when a bound write succeeds or when there
        /// is nothing to clear.
        /// </summary>
        public bool SetValue(int row, int column, object value, bool notify, bool commitChanged = true, bool triggerDependencyTree = true)
        {
            var workbookSet = _workbookSet;
            ActionData action = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, IsValueActionOptions);
            if (_actionManager.ShouldStopProcessing(ref action))
                return false;

            if (notify && workbookSet._isUIManagerAttached)
                InvalidateDynamicArrayCell(row, column, 1, 1);

            CalculationEngine calcEngine = workbookSet._calcEngine;
            bool isTrackingOn = calcEngine.IsCalculationOnDemandDisabled();
            bool isCellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
            if (isTrackingOn)
                calcEngine.StartTrackingDirtyCells();
            else if (isCellValueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            bool skipNotification = false;
            if (action.IsRequiredChangeValue)
            {
                // issueValueCalculator is true here, so the typed helpers write the storage
                // themselves before applying table text changes.
                this.SetObjectValue(ref action, value, true);
            }
            else
            {
                var dataStorage = _dataStorage;
                DataManager dataManager;
                // Both the column and the row must be bound; a bound column on an unbound row
                // falls through to ordinary storage.
                if (dataStorage.IsBindingData() && (dataManager = dataStorage._dataManager).IsColumnBound(column) && dataManager.IsRowBound(row))
                {
                    dataStorage.Clear(row, column, 1, 1, true, true, false, true);
                    if (dataManager.SetValue(row, column, value, false, out _, true, commitChanged, notify))
                    {
                        ResumeDataChangedNotification(true);
                        UpdateFilter(row, column, row, column);
                        skipNotification = true;
                    }
                }
                else if (value == null)
                {
                    // A key of -1 means the column has no data, so there is nothing to clear; the
                    // call then ends without tracking or notification.
                    long key = dataStorage.GetQuickAccessKey(column, out ColumnData columnData);
                    if (key == -1L)
                    {
                        skipNotification = true;
                    }
                    else
                    {
                        columnData.Clear(row, 1, true);
                        // After clearing, a column left collectable is handed back to the workbook
                        // and its storage slot is reset, so empty columns do not keep their data
                        // objects.
                        if (columnData.IsCollectable())
                        {
                            _workbook.Return(columnData);
                            dataStorage.ResetColumn(key);
                        }
                        UpdateFilter(row, column, row, column);
                    }
                }
                else
                {
                    dataStorage.GetColumn(column).SetValue(row, value);
                    UpdateFilter(row, column, row, column);
                }

                // Table-bound cells are updated only when the value actually reached storage on a
                // path that will also notify.
                if (!skipNotification && action.ContainsTableBoundCells)
                    this.Tables.SetBoundCellValues(ref action, value);
            }

            // Tracking and the cell-changed notification run only when something was written or
            // cleared locally.
            if (!skipNotification)
            {
                if (isCellValueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
                    workbookSet.TrackCalculatedCell(this, row, column);

                NotifyCellsChanged(row, column, notify, false, triggerDependencyTree);
            }

            // Close whichever tracker was opened before the write; every path past the veto
            // reaches this block.
            if (isTrackingOn)
                calcEngine.StopTrackingDirtyCells();
            else if (isCellValueChangedEventAvailable)
                workbookSet.StopTrackingValueChangedCells();

            return true;
        }
        #endregion
    }
    #endregion
}
