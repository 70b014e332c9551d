/*
 * Deletes a block of cells, or whole rows or columns, from a worksheet as a command, shifting the
 * remaining cells left or up. The Create overloads read the selection from the caller or the view
 * and turn its union into a start cell and a size. For a cell block they may return a table
 * command from ClipboardInsertCommand instead. InternalCanExecute checks the selection against
 * tables and pivot tables and can infer the direction. BeforeExecute checks again, asks QueryData
 * for a missing direction and computes the distinct spans for whole rows or columns.
 * SaveUndoStateCore copies the area that will move into a backup sheet, then ExecuteCoreInternal
 * moves and clears cells or removes rows or columns, working from the last range to the first.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Core;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.PivotTables;
using static GrapeCity.Spreadsheet.Localization.Localizer;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// The action details of a cell delete that shifts the rest in: the worksheet codes the action
    /// observers test for delete-shift-left (65550) and delete-shift-up (65551).
    /// </summary>
    internal enum CommandStatus
    {
        DeleteShiftCellsLeft = 65550,
        DeleteShiftCellsUp = 65551
    }

    /// <summary>
    /// Event data through which a handler hands a value back to the code that raised the event.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ReturnEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Gets or sets the value the handler answers with.
        /// </summary>
        public T Result { get; set; }
    }

    /// <summary>
    /// Represents a <see cref="Command"/> to delete cells.
    /// </summary>
    /// <remarks>
    /// This type is for using internally. Do not use it directly.
    /// </remarks>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class DeleteCellsRangeCommand : RangeActionsCommand
    {
        /// <summary>
        /// This stays null until it is known. A Create overload can set it, InternalCanExecute can
        /// infer it, or the QueryData handler can supply it in BeforeExecute.
        /// </summary>
        DeleteShiftDirection? _shiftDirection;
        /// <summary>
        /// These are the ranges the delete acts on. For the shift cases, ExecuteCoreInternal sorts
        /// this array in place.
        /// </summary>
        Reference[] _selectionRanges;
        /// <summary>
        /// BeforeExecute fills this only for whole-row or whole-column deletes: the number of
        /// distinct spans, then their start indexes, then their end indexes. SaveUndoStateCore and
        /// ExecuteCoreInternal read it, so BeforeExecute must run before them.
        /// </summary>
        Tuple<int, int[], int[]> _distinctRanges;
        /// <summary>
        /// BeforeExecute raises this when no direction is known. The handler answers through
        /// Result, and a null Result makes the command fail.
        /// </summary>
        public EventHandler<ReturnEventArgs<DeleteShiftDirection?>> QueryData;

        /// <summary>
        /// Source and target are the same worksheet with the same start cell; rowCount and colCount
        /// give the block size.
        /// </summary>
        DeleteCellsRangeCommand(DeleteShiftDirection? shiftDirection, 
            Worksheet sourceWorksheet, int row, int column, int rowCount, int colCount,
            ManipulationOptions manipulationOptions)
            : base(sourceWorksheet, row, column, rowCount, colCount, sourceWorksheet, row, column, manipulationOptions, Actions.DeleteCells, true)
        {
            _shiftDirection = shiftDirection;
        }

        /// <summary>
        /// Builds a command for an explicit pair of corners and a direction. The size is inclusive,
        /// so rows 2 to 5 give rowCount 4. The single range becomes the whole selection, and no
        /// table check or table command is involved here.
        /// </summary>
        public static RangeActionsCommand Create(IWorksheet sourceWorksheet, DeleteShiftDirection shiftDirection, int row, int column, int row2, int column2)
        {
            var srcWorksheet = sourceWorksheet as Worksheet;
            var _rs = new Reference[] { new Reference(row, column, row2, column2) };
            // No QueryData handler is attached, because the direction is already known.
            return new DeleteCellsRangeCommand(shiftDirection, srcWorksheet, row, column, row2 - row + 1, column2 - column + 1, ManipulationOptions.All)
            {
                _selectionRanges = _rs
            };
        }

        /// <summary>
        /// Builds a command from the given selections, or from the view's current selections when
        /// none are given. A QueryData handler is attached for the case where no direction can be
        /// settled up front.
        /// </summary>
        public static RangeActionsCommand Create(IWorksheet sourceWorksheet, EventHandler<ReturnEventArgs<DeleteShiftDirection?>> queryDeleteDirection, Reference[] selections = null)
        {
            var worksheet = sourceWorksheet as Worksheet;
            //Get selections before everything to avoid changing the selections and other caches in following operations.
            if (selections == null)
                selections = worksheet.View.GetExecuteCommandSelections(true);

            var union = Reference.Union(selections, selections.Length);
            
            // A union Row or Column of -1 stands for whole columns or whole rows. The start is
            // clamped to 0 and the count becomes the sheet's full row or column count. For
            // example, whole columns 3-4 give row 0 with rowCount equal to RowCount.
            int row = Math.Max(union.Row, 0);
            int column = Math.Max(union.Column, 0);

            int rowCount = union.Row < 0 ? worksheet.RowCount : union.RowCount;
            int colCount = union.Column < 0 ? worksheet.ColumnCount : union.ColumnCount;

            // Only a plain cell block is offered to GetTableActionCommand. When that returns a
            // command, it replaces the delete entirely.
            if (union.Row != -1 && union.Column != -1)
            {
                //clipboard insert command行列的左右上下删除只能支持删除整行和整列
                TableActionsCommand command = ClipboardInsertCommand.GetTableActionCommand(0, worksheet, row, column, worksheet, row, column, rowCount, colCount, out var _);
                if (command != null) return command;
            }

            string errorMessage;
            DeleteShiftDirection? shiftDirection = null;
            // CanExecute reads the view's current selections, not the selections argument. It may
            // fill in shiftDirection.
            bool commandExecutable = CanExecute(worksheet, out errorMessage, ref shiftDirection);

            DeleteCellsRangeCommand cmd = new DeleteCellsRangeCommand(shiftDirection, worksheet, row, column, rowCount, colCount, ManipulationOptions.All)
            {
                _selectionRanges = selections
            };
            // A failed check does not stop creation. The command is still built with the handler
            // attached, and BeforeExecute runs the check again on _selectionRanges and fails there
            // with the message.
            if (!commandExecutable || !shiftDirection.HasValue)
            {
                cmd.QueryData = queryDeleteDirection;
            }
            return cmd;
        }

        /// <summary>
        /// Builds a command from the view's selections with an optional direction. Whole-column or
        /// whole-row selections supply the direction, so no user prompt is needed.
        /// </summary>
        public static RangeActionsCommand Create(IWorksheet sourceWorksheet, DeleteShiftDirection? shiftDirection = null)
        {
            var worksheet = sourceWorksheet as Worksheet;
            var selections = worksheet.View.GetExecuteCommandSelections(true);

            var union = Reference.Union(selections, selections.Length);

            int row = Math.Max(union.Row, 0);
            int column = Math.Max(union.Column, 0);

            int rowCount = union.Row < 0 ? worksheet.RowCount : union.RowCount;
            int colCount = union.Column < 0 ? worksheet.ColumnCount : union.ColumnCount;

            if (!shiftDirection.HasValue)
            {
                //if we have selection with Whole Row, or Whole Column
                //we'll try to figure out wheter we can directly pass the shift direction to
                //command, so we can just call it directly without the UI involved
                //assuming it's all about how to delete entire row or entire column.
                if (union.Row == -1) //entire column
                    shiftDirection = DeleteShiftDirection.EntireColumn;
                else if (union.Column == -1) //entire row
                    shiftDirection = DeleteShiftDirection.EntireRow;
                else
                {
                    //clipboard insert command行列的左右上下删除只能支持删除整行和整列
                    TableActionsCommand command = ClipboardInsertCommand.GetTableActionCommand(0, worksheet, row, column, worksheet, row, column, rowCount, colCount, out var _);
                    if (command != null) return command;
                }
            }
            
            // For whole columns the row part becomes -1 with count 0; for whole rows the column
            // part does. This is the form handed to the base command.
            if(shiftDirection != null)
            {
                if(shiftDirection.Value == DeleteShiftDirection.EntireColumn)
                { row = -1; rowCount = 0; }
                else if (shiftDirection.Value == DeleteShiftDirection.EntireRow)
                { column = -1; colCount = 0; }
            }

            // No QueryData handler is attached here. If the direction is still null, BeforeExecute
            // fails without asking anyone.
            return new DeleteCellsRangeCommand(shiftDirection, worksheet, row, column, rowCount, colCount, ManipulationOptions.All)
            {
                _selectionRanges = selections,
            };
        }

        /// <summary>
        /// Checks the view's current selections. direction is in/out and may be filled in when it
        /// arrives as null.
        /// </summary>
        public static bool CanExecute(IWorksheet worksheet1, out string errorMessage,
                    ref DeleteShiftDirection? direction)
        {
            Worksheet worksheet = worksheet1 as Worksheet;
            return InternalCanExecute(worksheet, out errorMessage, ref direction, worksheet.View.GetExecuteCommandSelections(false));
        }

        //判断传入的单元格范围是否能删除
        internal static bool InternalCanExecute(Worksheet sourceWorksheet,
            out string errorMessage, ref DeleteShiftDirection? direction, Reference[] selections)
        {
            // Only ordinary worksheets allow deleting cells; other sheet types fail with no
            // message.
            if (sourceWorksheet.Type != _WorksheetType.Worksheet)
            {
                errorMessage = null;
                return false;
            }
            errorMessage = null;
            // A single selection can infer the direction and is checked against the tables it
            // touches. Several selections must touch no table and must neither mix kinds nor
            // intersect.
            if (selections.Length == 1)
            {
                Reference selection = selections[0];
                if (direction == null)
                {
                    // A selection that covers every row counts as whole columns, and one that
                    // covers every column counts as whole rows. Whole columns win when both are
                    // true.
                    if (selection.Row == -1 || selection.RowCount == sourceWorksheet.RowCount)
                        direction = DeleteShiftDirection.EntireColumn;
                    else if (selection.Column == -1 || selection.ColumnCount == sourceWorksheet.ColumnCount)
                        direction = DeleteShiftDirection.EntireRow;
                }
                
                // Refining replaces -1 markers with concrete bounds, so the table query gets real
                // indexes.
                sourceWorksheet.RefineAccessibleRangeReference(ref selection);
                Table[] tables = sourceWorksheet.Tables.Query(selection.Row, selection.Column,
                    selection.Row2, selection.Column2, true);
                if (tables != null && tables.Length != 0)
                {
                    int tblCount = tables.Length;
                    if (tblCount == 1)
                    {
                        Table t = tables[0];
                        var tableRef = t.Range;
                        bool containsRow = selection.Row <= tableRef.Row && selection.Row2 >= tableRef.Row2;
                        bool containsColumn = selection.Column <= tableRef.Column && selection.Column2 >= tableRef.Column2;
                        bool overlapping = tableRef.Overlaps(ref selection);
                        bool containsHeader = t.ShowHeaders && selection.Row <= tableRef.Row && selection.Row2 >= tableRef.Row;
                        bool result = false;
                        // With no direction given, a whole-column delete is tried first and a
                        // whole-row delete second. The first trial that passes becomes the
                        // inferred direction.
                        var firstTime = direction == null;
                        var shiftDirection = firstTime ? DeleteShiftDirection.EntireColumn : direction.Value;
                        bool isShifting = shiftDirection == DeleteShiftDirection.ShiftToLeft || shiftDirection == DeleteShiftDirection.ShiftUp;
                        // A shift left or up whose selection the table range IsOverlapped with
                        // skips all the rules below and goes on to the pivot table checks.
                        if (!isShifting || !tableRef.IsOverlapped(selection))
                        {
                            bool checkEntireRow = shiftDirection == DeleteShiftDirection.EntireRow;
                            if (shiftDirection == DeleteShiftDirection.EntireColumn)
                            {
                                if (containsColumn)
                                {
                                    // Columns spanning the full table width are allowed if the
                                    // selection also spans all table rows or leaves out the header
                                    // row, and no more columns are selected than the sheet has.
                                    result = (containsRow || !containsHeader)
                                        && !(selection.ColumnCount > sourceWorksheet.ColumnCount);
                                }
                                else
                                {
                                    // Columns covering only part of the table width are allowed
                                    // when every sheet row is selected or the selection starts at
                                    // or to the right of the table's first column.
                                    result = selection.RowCount == sourceWorksheet.RowCount
                                        || selection.Column >= tableRef.Column;
                                }
                                // A failed column check moves on to the row check only on a
                                // first-time trial. An explicit EntireColumn direction fails here.
                                checkEntireRow = !result && firstTime;
                            }
                            if (checkEntireRow)
                            {
                                if (containsRow)
                                {
                                    // Rows spanning the full table height pass unless the
                                    // selection starts exactly on the table's first row without
                                    // covering all its columns and without overlapping it.
                                    result = selection.RowCount <= sourceWorksheet.RowCount
                                        && (selection.Row != tableRef.Row || containsColumn || overlapping);
                                }
                                else
                                {
                                    // Rows covering only part of the table pass only if the header
                                    // row is not included, and the selection either spans every
                                    // column or overlaps the table.
                                    result = !containsHeader
                                        && (selection.ColumnCount == sourceWorksheet.ColumnCount || overlapping);
                                }
                            }
                            // A failure reports the table-shift message. A success on the first
                            // trial stores the direction.
                            if (!result)
                            {
                                errorMessage = Exceptions.GetLocalizedText("Table.IsShifted");
                            }
                            else
                            {
                                if (firstTime)
                                {
                                    direction = shiftDirection;
                                }
                            }
                            // This result is returned directly, so a single selection that reaches
                            // here skips the pivot table checks.
                            return result;
                        }
                    }
                    else if (tblCount > 1)
                    {
                        // With several tables, their ranges are merged into one bounding
                        // reference.
                        Reference tableRef = Reference.Empty;
                        for (int i = 0; i < tblCount; i++)
                        {
                            Table t = tables[i];
                            if (tableRef.IsEmpty())
                            {
                                tableRef = t.Range;
                            }
                            else
                            {
                                tableRef.Union(t.Range);
                            }
                        }
                        // The check fails with no message when the merged range's IsOverlapped
                        // test against the selection is false; otherwise it goes on to the pivot
                        // checks.
                        if (!tableRef.IsOverlapped(selection.Row, selection.Column, selection.Row2, selection.Column2))
                            return false;
                    }
                }
            }
            else
            {
                int length = selections.Length;
                bool hasColumn = false;
                bool hasRow = false;
                bool hasOther = false;
                for (int i = 0; i < length; i++)
                {
                    Reference selection = selections[i];
                    sourceWorksheet.RefineAccessibleRangeReference(ref selection);
                    Table[] tables1 = sourceWorksheet.Tables.Query(selection.Row, selection.Column,
                        selection.Row2, selection.Column2, true);
                    if (tables1 != null && tables1.Length != 0)
                    {
                        // Any table inside any of the selections makes a multi-range delete fail
                        // with no message.
                        return false;
                    }

                    // the whole-row/column markers (-1) are read on the selection as given: the refined copy holds 0..last
                    if (selections[i].Row == -1)
                        hasRow = true;
                    else if (selections[i].Column == -1)
                        hasColumn = true;
                    else
                        hasOther = true;

                    // Selections with Row -1, selections with Column -1 and plain blocks may not
                    // be mixed. Both marker kinds together give the overlapping message; a plain
                    // block with either kind gives CannotContainRowColumnAndCell.
                    if (hasRow & hasColumn)
                    {
                        errorMessage = Exceptions.GetLocalizedText("CannotUseCommandOnOverlappingSelections");
                        return false;
                    }
                    if (hasOther && (hasRow || hasColumn))
                    {
                        errorMessage = Exceptions.GetLocalizedText("CannotContainRowColumnAndCell");
                        return false;
                    }
                    // Each selection is compared with every later one. The refined copy of
                    // selection i is tested against the later selections as given.
                    for (int j = i + 1; j < length; j++)
                        if (selections[j].IsIntersected(ref selection))
                        {
                            errorMessage = Exceptions.GetLocalizedText("CannotUseCommandOnOverlappingSelections");
                            return false;
                        }
                }
            }
            // The pivot check uses only the first selection, even when there are several.
            if (direction != null)
            {
                Reference selection = selections[0];
                sourceWorksheet.RefineAccessibleRangeReference(ref selection);
                //need to check pivot table, canceled if pivot table is overlapped
                int startC = 0;
                int endC = 0;
                int startR = 0;
                int endR = 0;
                switch (direction)
                {
                    // Shifting left affects everything from the selection's last column to the
                    // sheet's right edge within the selected rows. A pivot table found there that
                    // reaches above or below those rows makes the check fail.
                    case DeleteShiftDirection.ShiftToLeft:
                        startC = selection.Column2;
                        endC = sourceWorksheet.ColumnCount - 1;
                        startR = selection.Row;
                        endR = selection.Row2;
                        PivotTable[] arrShiftToLeftPT = sourceWorksheet._actionManager.QueryObjects<PivotTable>(startR, startC, endR, endC, true, ActionObserverType.PivotTable, out int iShiftToLeftCount);
                        if (iShiftToLeftCount > 0)
                        {
                            for (int i = 0; i < iShiftToLeftCount; i++)
                            {
                                SpreadsheetPivotTable pt = (SpreadsheetPivotTable)arrShiftToLeftPT[i];
                                Reference ptRange = pt.GetTableRange();
                                if (ptRange.Row2 > endR || ptRange.Row < startR)
                                {
                                    errorMessage = Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange");
                                    return false;
                                }
                            }
                        }
                        break;
                    // Shifting up affects everything from the selection's last row to the sheet's
                    // bottom within the selected columns. A pivot table found there that reaches
                    // left or right of those columns makes the check fail.
                    case DeleteShiftDirection.ShiftUp:
                        startC = selection.Column;
                        endC = selection.Column2;
                        startR = selection.Row2;
                        endR = sourceWorksheet.RowCount - 1;
                        PivotTable[] arrShiftUpPT = sourceWorksheet._actionManager.QueryObjects<PivotTable>(startR, startC, endR, endC, true, ActionObserverType.PivotTable, out int iShiftUpCount);
                        if (iShiftUpCount > 0)
                        {
                            for (int i = 0; i < iShiftUpCount; i++)
                            {
                                SpreadsheetPivotTable pt = (SpreadsheetPivotTable)arrShiftUpPT[i];
                                Reference ptRange = pt.GetTableRange();
                                if (ptRange.Column2 > endC || ptRange.Column < startC)
                                {
                                    errorMessage = Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange");
                                    return false;
                                }
                            }
                        }
                        break;
                    // For whole rows, every pivot table in those rows must pass its range's
                    // IsOverlapped test with the selection; otherwise the check fails.
                    case DeleteShiftDirection.EntireRow:
                        startC = 0;
                        endC = sourceWorksheet.ColumnCount - 1;
                        startR = selection.Row;
                        endR = selection.Row2;
                        PivotTable[] arrEntireRow = sourceWorksheet._actionManager.QueryObjects<PivotTable>(startR, startC, endR, endC, true, ActionObserverType.PivotTable, out int iEntireRow);
                        if (iEntireRow > 0)
                        {
                            for (int i = 0; i < iEntireRow; i++)
                            {
                                SpreadsheetPivotTable pt = (SpreadsheetPivotTable)arrEntireRow[i];
                                if (!pt.GetTableRange().IsOverlapped(ref selection))
                                {
                                    errorMessage = Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange");
                                    return false;
                                }
                            }
                        }
                        break;
                    // For whole columns, the same test is applied to every pivot table in the
                    // selected columns.
                    case DeleteShiftDirection.EntireColumn:
                        startC = selection.Column;
                        endC = selection.Column2;
                        startR = 0;
                        endR = sourceWorksheet.RowCount - 1;
                        PivotTable[] arrEntireCol = sourceWorksheet._actionManager.QueryObjects<PivotTable>(startR, startC, endR, endC, true, ActionObserverType.PivotTable, out int iEntireCol);
                        if (iEntireCol > 0)
                        {
                            for (int i = 0; i < iEntireCol; i++)
                            {
                                SpreadsheetPivotTable pt = (SpreadsheetPivotTable)arrEntireCol[i];
                                if (!pt.GetTableRange().IsOverlapped(ref selection))
                                {
                                    errorMessage = Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange");
                                    return false;
                                }
                            }
                        }
                        break;
                }
            }
            // Reaching this point means no check failed. That includes a still-null direction,
            // which BeforeExecute resolves.
            return true;
        }

        /// <summary>
        /// Checks run and state is prepared only on the first execution. On redo, the stored
        /// direction and _distinctRanges are used again.
        /// </summary>
        protected internal override CommandResult BeforeExecute(bool redo)
        {
            if (!redo)
            {
                Worksheet worksheet = targetWorksheet;
                
                // _shiftDirection is passed by ref, so any direction inferred here stays in the
                // command.
                bool result = InternalCanExecute(worksheet, out string errorMessage, ref _shiftDirection, this._selectionRanges);
                if (!result)
                    return CommandResult.Fail(errorMessage);

                if (_shiftDirection == null)
                {
                    if (QueryData == null) //no queyr event handler and not input direction
                        return CommandResult.Failed;

                    // The handler answers synchronously by setting ret.Result before QueryData
                    // returns.
                    var ret = new ReturnEventArgs<DeleteShiftDirection?>();
                    QueryData(this, ret);
                    if (ret.Result == null) //user may give up the operation
                        return CommandResult.Failed;

                    this._shiftDirection = ret.Result.Value;
                }

                // Only the whole-row and whole-column cases need preparation; shifts left or up
                // are handled entirely in ExecuteCoreInternal.
                switch (_shiftDirection.Value)
                {
                    case DeleteShiftDirection.EntireRow:
                    case DeleteShiftDirection.EntireColumn:                    
                        bool isRow = false;
                        switch (_shiftDirection)
                        {
                            case DeleteShiftDirection.EntireRow: isRow = true; break;
                            case DeleteShiftDirection.EntireColumn: isRow = false; break;
                        }
                        // The refining is done on a copy, so _selectionRanges keeps its original
                        // form for the execution and pivot steps.
                        Reference[] refs = ArrayHelper.Clone(this._selectionRanges);
                        worksheet.RefineAccessibleRangeReference(refs);
                        // GetDistinctRange reduces the selections to spans along the deleted axis.
                        // When isRow is false, startingRows and endingRows hold column indexes.
                        int refCount = SpreadsheetHelper.GetDistinctRange(refs, isRow, out var startingRows, out var endingRows);
                        bool hasBinding = false;
                        // The first data-bound table found among the spans turns off undo for this
                        // command and ends the search.
                        for (int j = 0; j < refCount && !hasBinding; j++)
                        {
                            var tables = isRow ?
                                worksheet.Tables.Query(0, startingRows[j], worksheet._rowCount - 1, endingRows[j], true) :
                                worksheet.Tables.Query(startingRows[j], 0, endingRows[j], worksheet._columnCount - 1, true);
                            foreach (var t in tables)
                            {
                                if (t.IsBinding())
                                {
                                    this.UndoSupport = UndoSupport.None;
                                    hasBinding = true;
                                    break;
                                }
                            }
                        }
                        // This is stored for SaveUndoStateCore and ExecuteCoreInternal.
                        _distinctRanges = new Tuple<int, int[], int[]>(refCount, startingRows, endingRows);
                        break;
                }
            }
            return base.BeforeExecute(redo);
        }


        /// <summary>
        /// Backs up everything the delete can move. For shifts that is from the block's start to
        /// the sheet's right or bottom edge; for whole rows or columns it is from the first span to
        /// the end of the sheet. For example, ShiftToLeft at column 3 on a 10-column sheet backs up
        /// 7 columns.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            Worksheet worksheet = _targetWorksheet;
            int activePane = worksheet._view._activePane;

            // The execution result is created before anything else, and even when there is no
            // direction to back up.
            this.CreateExecutionResult();

            //The options for Moveing
            ManipulationOptions manOptions = ManipulationOptions | ManipulationOptions.DontBreakGroup;

            //To get the cell positions for saving the undo state
            var layoutManager1 = worksheet._columnHeader._layoutManager;
            // Merged header cells are checked only when the column header's layout manager reports
            // merges.
            bool mergedCellAvailable1 = layoutManager1 != null && layoutManager1.IsMergedCellAvailable();
            Reference refMerged1;
            int startRow;
            int startColumn;
            int rowCount;
            int colCount;
            switch (_shiftDirection)
            {
                case DeleteShiftDirection.ShiftToLeft:
                    startRow = _row;
                    startColumn = _column;
                    rowCount = _rowCount;
                    colCount = targetWorksheet.ColumnCount - startColumn;
                    break;
                case DeleteShiftDirection.ShiftUp:
                    startRow = _row;
                    startColumn = _column;
                    rowCount = targetWorksheet.RowCount - startRow;
                    colCount = _columnCount;
                    break;
                case DeleteShiftDirection.EntireColumn:
                    startRow = _row;
                    startColumn = _distinctRanges.Item2[0];

                    // If the first deleted column lies inside a merged column-header cell, the
                    // backup starts at that merge's first column.
                    if (mergedCellAvailable1 && layoutManager1.FindMergedCell(0, startColumn, worksheet._columnHeader.RowCount - 1, startColumn, out refMerged1))
                        startColumn = refMerged1.Column;

                    rowCount = targetWorksheet.RowCount;
                    colCount = targetWorksheet.ColumnCount - startColumn;
                    break;
                case DeleteShiftDirection.EntireRow:
                    startRow = _distinctRanges.Item2[0];

                    // If the first deleted row lies inside a merged row-header cell, the backup
                    // starts at that merge's first row.
                    if (mergedCellAvailable1 && layoutManager1.FindMergedCell(startRow, 0, startRow, worksheet._rowHeader.ColumnCount - 1, out refMerged1))
                        startRow = refMerged1.Row;

                    startColumn = _column;
                    rowCount = targetWorksheet.RowCount - startRow;
                    colCount = targetWorksheet.ColumnCount;
                    break;
                // With no direction there is nothing to back up.
                default: return;
            }
            
            // The active pane's selection is cloned into _selection.
            _selection = worksheet._view._selections[activePane].Clone();

            //create target worksheet
            Worksheet backupWorksheet = CreateBackupWorksheet(worksheet);
            // The backup sheet takes the column header and footer row counts for column-wise
            // deletes, and the row header column count otherwise.
            switch (_shiftDirection)
            {
                case DeleteShiftDirection.ShiftToLeft:
                case DeleteShiftDirection.EntireColumn:
                    backupWorksheet._columnHeader.RowCount = worksheet._columnHeader._rowCount;
                    backupWorksheet._columnFooter.RowCount = worksheet._columnFooter._rowCount;
                    break;
                default: backupWorksheet._rowHeader.ColumnCount = worksheet._rowHeader._columnCount; break;
            }

            //create source worksheet
            _backupSourceWorksheet = CreateBackupSourceWorksheet(worksheet, targetWorksheet, backupWorksheet);
            _backupTargetRefs = new List<Reference[]>();
            _backupSourceRefs = new List<Reference>();

            //The source range
            this.CopyBackupRange(worksheet, targetWorksheet, backupWorksheet, startRow, startColumn, startRow, startColumn, rowCount, colCount, manOptions, out var rRef, out var backupTargetRefList, ref _backupSourceWorksheet);
            // Source and target start at the same cell, so the area is copied in place into the
            // backup sheet, and one entry is added to each backup list.
            _backupTargetWorksheet = backupWorksheet;
            _backupTargetRefs.Add(backupTargetRefList.ToArray());
            _backupSourceRefs.Add(rRef);
        }
        
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var worksheet = _targetWorksheet;
            var workbook = worksheet._workbook;
            bool needPerformTreatAsActiveSheet = true;
            bool notifyStateChanged = true;
            switch (_shiftDirection)
            {
                case DeleteShiftDirection.ShiftToLeft:
                    // This sorts _selectionRanges in place, and both loops below walk the sorted
                    // array from its end.
                    Reference[] j = this._selectionRanges;
                    Array.Sort(j, ClipboardInsertCommand.LastRowOrColumnComparer.ColumnComparer);
                    // Every range is validated before any cell changes. The first invalid move
                    // fails the command and puts the action details in _customData.
                    for (int i = j.Length - 1; i >= 0; i--)
                    {
                        Reference r = j[i];
                        var tableActionColumn = r.Column2 + 1;
                        if (tableActionColumn < worksheet.ColumnCount)
                        {
                            var tabledActionData = worksheet.WorkbookSet._commandManager.CreateActionData(
                            worksheet, r.Row, tableActionColumn,
                            r.Row2, worksheet.ColumnCount - 1,
                            r.Row, r.Column, false, GrapeCity.Spreadsheet.Actions.Worksheet, (int)CommandStatus.DeleteShiftCellsLeft, worksheet, null);
                            if (!worksheet.IsValidMoveInternal(ref tabledActionData))
                            {
                                commandResult = CommandResult.Failed;
                                commandResult._customData = tabledActionData.Result.Details;
                                return;
                            }
                        }
                    }
                    for (int i = j.Length - 1; i >= 0; i--)
                    {
                        Reference r = j[i];
                        int startRow = r.Row, endRow = r.Row2, startCol = r.Column, endCol = r.Column2;
                        var worksheetActionData = default(AdjustExpressionData);
                        worksheetActionData.IsTrackingDependentCells = true;
                        // This is the number of columns to the right of the range that slide left.
                        // For range columns 2-4 on a 10-column sheet, it is 10 - 4 - 1 = 5, so
                        // columns 5-9 move to start at column 2.
                        int tempExcutedColumnCount = worksheet._columnCount - endCol - 1;
                        if (tempExcutedColumnCount != 0) //begin move
                        {
                            var moveResult = worksheet.MoveInternal(startRow, endCol + 1, startRow, startCol, endRow - startRow + 1, tempExcutedColumnCount, ManipulationOptions.All, ref worksheetActionData, null, true, true, GrapeCity.Spreadsheet.Worksheet.CopyType.NoOptions, (int)CommandStatus.DeleteShiftCellsLeft);
                            // A failed move resumes data-changed notifications and returns without
                            // assigning commandResult.
                            if (!moveResult.Result.Success)
                            {
                                worksheet._workbookSet._uiManager?.ResumeDataChanged(false, needPerformTreatAsActiveSheet, false);
                                return;
                            }

                            // The moved source and target areas are recorded only on the first
                            // execution; redo reuses them.
                            if (!redo)
                            {
                                _sourceMovingRefer.Add(new Reference(startRow, endCol + 1, endRow, endCol + tempExcutedColumnCount));
                                _targetMovingRefer.Add(new Reference(startRow, startCol, endRow, startCol + tempExcutedColumnCount - 1));
                            }
                        }
                        // This clears the columns left empty at the right edge. In the example,
                        // startC is 2 + 5 = 7, so columns 7-9 are cleared.
                        var startC = r.Column + tempExcutedColumnCount;
                        if (startC < worksheet.ColumnCount) //clear
                        {
                            worksheet.Clear(r.Row, startC, r.RowCount, worksheet.ColumnCount - startC, ManipulationOptions.All, ref worksheetActionData, true, true);
                        }

                        AppendDependentsAndShapes(ref worksheetActionData, null, null);
                        // Without automatic row height, rows are refitted here and Layout is added
                        // to the result after the loop.
                        if (!_workbook.CompatibleFeatures.AutoRowHeight)
                        {
                            worksheet.AutoFitRow(r.Row, r.Column, r.Row, worksheet.ColumnCount - 1, false, false);
                        }
                    }
                    if (!_workbook.CompatibleFeatures.AutoRowHeight)
                    {
                        commandResult.ActionCategory |= ActionCategory.Layout;
                    }
                    break;
                case DeleteShiftDirection.ShiftUp:
                    Reference[] j1 = this._selectionRanges;
                    // This mirrors the shift-left branch, with rows sorted and moved instead of
                    // columns.
                    Array.Sort(j1, ClipboardInsertCommand.LastRowOrColumnComparer.RowComparer);
                    for (int i = j1.Length - 1; i >= 0; i--)
                    {
                        Reference r = j1[i];
                        var tableActionRow = r.Row2 + 1;
                        if (tableActionRow < worksheet.RowCount)
                        {
                            var tabledActionData = worksheet.WorkbookSet._commandManager.CreateActionData(
                            worksheet, tableActionRow, r.Column,
                            worksheet.RowCount - 1, r.Column2,
                            r.Row, r.Column, false, GrapeCity.Spreadsheet.Actions.Worksheet, (int)CommandStatus.DeleteShiftCellsUp, worksheet, null);
                            // The first invalid upward move fails the command before any cell
                            // changes, returning the action details.
                            if (!worksheet.IsValidMoveInternal(ref tabledActionData))
                            {
                                commandResult = CommandResult.Failed;
                                commandResult._customData = tabledActionData.Result.Details;
                                return;
                            }
                        }
                    }
                    for (int i = j1.Length - 1; i >= 0; i--)
                    {
                        Reference r = j1[i];
                        int startRow = r.Row, endRow = r.Row2, startCol = r.Column, endCol = r.Column2;
                        // Unlike the shift-left branch, the action data here is created as a
                        // DeleteCells adjustment on this worksheet.
                        var worksheetActionData = AdjustExpressionData.Create(AdjustType.DeleteCells, worksheet, worksheet);
                        worksheetActionData.IsTrackingDependentCells = true;
                        // For range rows 3-5 on a 20-row sheet, this gives 20 - 5 - 1 = 14, so
                        // rows 6-19 move up to start at row 3.
                        var tempExcutedRowCount = worksheet.RowCount - endRow - 1;
                        if (tempExcutedRowCount != 0)
                        {
                            var moveResult = worksheet.MoveInternal(endRow + 1, startCol, startRow, startCol, tempExcutedRowCount, r.ColumnCount, ManipulationOptions.All, ref worksheetActionData, null, true, true, GrapeCity.Spreadsheet.Worksheet.CopyType.NoOptions, (int)CommandStatus.DeleteShiftCellsUp);
                            if (!moveResult.Result.Success)
                            {
                                worksheet._workbookSet._uiManager?.ResumeDataChanged(false, needPerformTreatAsActiveSheet, false);
                                return;
                            }

                            if (!redo)
                            {
                                _sourceMovingRefer.Add(new Reference(endRow + 1, startCol, endRow + tempExcutedRowCount, endCol));
                                _targetMovingRefer.Add(new Reference(startRow, startCol, startRow + tempExcutedRowCount - 1, endCol));
                            }
                        }

                        // Continuing the example, rows from 3 + 14 = 17 to 19 are cleared.
                        var startR = r.Row + tempExcutedRowCount;
                        if (startR < worksheet.RowCount)
                        {
                            worksheet.Clear(startR, r.Column, worksheet.RowCount - startR, r.ColumnCount, ManipulationOptions.All, ref worksheetActionData, true, true);
                        }

                        AppendDependentsAndShapes(ref worksheetActionData, null, null);
                        if (!worksheet._workbook.CompatibleFeatures.AutoRowHeight)
                        {
                            worksheet.AutoFitRow(r.Row, r.Column, worksheet.RowCount - 1, r.Column, false, false);
                        }
                    }
                    if (!worksheet._workbook.CompatibleFeatures.AutoRowHeight)
                    {
                        commandResult.ActionCategory |= ActionCategory.Layout;
                    }
                    break;
                // The spans prepared by BeforeExecute are removed from the last to the first. The
                // first failed removal stops the command and returns its details.
                case DeleteShiftDirection.EntireRow:
                case DeleteShiftDirection.EntireColumn:
                    var isRow = false;
                    switch (_shiftDirection)
                    {
                        case DeleteShiftDirection.EntireRow: isRow = true; break;
                        case DeleteShiftDirection.EntireColumn: isRow = false; break;
                    }
                    var tuple = this._distinctRanges;
                    var refCount = tuple.Item1;
                    var startingRows = tuple.Item2;
                    var endingRows = tuple.Item3;
                    if (isRow)
                    {
                        for (int i = refCount - 1; i >= 0; i--)
                        {
                            var worksheetActionData1 = default(AdjustExpressionData);
                            worksheetActionData1.IsTrackingDependentCells = true;
                            var startingRow = startingRows[i];
                            // The count is inclusive: a span from 4 to 6 removes 3 rows.
                            var countRow = endingRows[i] - startingRow + 1;
                            var removeRowsTableResult = worksheet.RemoveRowsInternal(startingRow, countRow, false, false, ref worksheetActionData1, true, BaseManipulationOptions.All);
                            if (!removeRowsTableResult.Success)
                            {
                                commandResult = CommandResult.Failed;
                                commandResult._customData = removeRowsTableResult.Details;
                                return;
                            }

                            if (!redo)
                            {
                                _sourceMovingRefer.Add(new Reference(startingRow + countRow, 0, worksheet._rowCount - 1, worksheet._columnCount - 1));
                                _targetMovingRefer.Add(new Reference(startingRow, 0, worksheet._rowCount - startingRow - countRow, worksheet._columnCount - 1));
                            }

                            AppendDependentsAndShapes(ref worksheetActionData1, null, null);
                        }
                    }
                    else
                    {
                        for (int i = refCount - 1; i >= 0; i--)
                        {
                            var worksheetActionData1 = default(AdjustExpressionData);
                            worksheetActionData1.IsTrackingDependentCells = true;
                            // On this path the start and end arrays hold column indexes.
                            var startingColumn = startingRows[i];
                            var countCol = endingRows[i] - startingColumn + 1;
                            var removeColumnsTableResult = worksheet.RemoveColumnsInternal(startingColumn, endingRows[i] - startingColumn + 1, ref worksheetActionData1, false, true);
                            if (!removeColumnsTableResult.Success)
                            {
                                commandResult = CommandResult.Failed;
                                commandResult._customData = removeColumnsTableResult.Details;
                                return;
                            }

                            if (!redo)
                            {
                                _sourceMovingRefer.Add(new Reference(0, startingColumn + countCol, worksheet._rowCount - 1, worksheet._columnCount - 1));
                                _targetMovingRefer.Add(new Reference(0, startingColumn, worksheet._rowCount - 1, worksheet._columnCount - startingColumn - countCol));
                            }

                            AppendDependentsAndShapes(ref worksheetActionData1, null, null);
                        }
                    }
                    // Removing rows or columns always reports both layout and selection changes.
                    commandResult.ActionCategory |= ActionCategory.Layout | ActionCategory.Selection;
                    break;
                default:
                    // With no direction, no state-changed event is fired.
                    notifyStateChanged = false;
                    break;
            }
            // The event fires only when a UI manager is attached and agrees to it. Whole-row or
            // whole-column deletes send a full update for any state; shifts send the full cell
            // update.
            if (notifyStateChanged && workbook.WorkbookSet._isUIManagerAttached)
            {
                UIManager uiManager = workbook.WorkbookSet._uiManager;
                if (uiManager.ShouldFireStateChanged())
                {
                    uiManager.OnStateChanged(_shiftDirection == DeleteShiftDirection.EntireRow || _shiftDirection == DeleteShiftDirection.EntireColumn ? StateEventArgs.GetFullUpdateEventArgs(StateType.Any) : CellStateEventArgs.FullUpdateEventArgs);
                }
            }
            // Data-changed notifications are resumed on every path that reaches the end of this
            // method.
            worksheet._workbookSet._uiManager?.ResumeDataChanged(false, needPerformTreatAsActiveSheet, false);
        }
        
        /// <summary>
        /// For whole rows or columns, the row or column count is first set back to the backup
        /// sheet's count, and then the base undo runs.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            switch (_shiftDirection)
            {
                case DeleteShiftDirection.EntireRow:
                    this._targetWorksheet.RowCount = this._backupTargetWorksheet.RowCount;
                    break;
                case DeleteShiftDirection.EntireColumn:
                    this._targetWorksheet.ColumnCount = this._backupTargetWorksheet.ColumnCount;
                    break;
            }
            return base.Undo(fireEvent);
        }

        /// <summary>
        /// Whole-row and whole-column deletes request a full update of any state; shifts use the
        /// base event args.
        /// </summary>
        private protected override StateEventArgs CreateCellStateEventArgs(ActionCategory actionCategory)
        {
            switch (_shiftDirection)
            {
                case DeleteShiftDirection.EntireRow:
                case DeleteShiftDirection.EntireColumn: return StateEventArgs.GetFullUpdateEventArgs(StateType.Any);
            }
            return base.CreateCellStateEventArgs(actionCategory);
        }

        /// <summary>
        /// The getter always reports UndoSupport.None, while the setter still passes its value to
        /// the base.
        /// </summary>
        public override UndoSupport UndoSupport { get => UndoSupport.None; set => base.UndoSupport = value; }
    }
}
