/*
 * Runs table edits on a worksheet as one undoable command, and the stored TableActions value picks
 * the behaviour. The edits are create, rename, resize, toggling the header or totals row and the
 * style flags, inserting, removing, moving or extending rows and columns, converting to a plain
 * range, and copy, move or clear of table rows or columns. Factories and constructors fill only
 * the fields their action needs. SaveUndoStateCore copies the affected region into a backup
 * worksheet before the change, ExecuteCoreInternal performs it, and Undo or ExecuteUndo copies the
 * backup back over the sheet. Each step finds the table again by name, so Create and Rename keep
 * the stored names current for later undo and redo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Hidden from editor member lists. Copy, Move and Clear reuse the RangeActionsCommand
    /// machinery; every other action overrides execution and undo here.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TableActionsCommand : RangeActionsCommand
    {

        /// <summary>
        /// True when Copy, Move or Clear works on whole table rows, false for columns. DoActionMove
        /// and SetSelection read it to choose the axis.
        /// </summary>
        bool _isRow;
        String _tableName;
        /// <summary>
        /// Style name handed to table creation; only the Create factory sets it.
        /// </summary>
        string tableStyle;
        /// <summary>
        /// Table range captured at the start of a move or an undo pass. SetSelection clamps move
        /// targets against its last row or column, and SaveUndoStateCore sets it for the resize
        /// actions.
        /// </summary>
        Reference _tableRef;

        internal TableActions _tableActions;
        /// <summary>
        /// Requested first and last sheet columns of the table for Resize, ResizeAndResetFormula
        /// and ExtendRow.
        /// </summary>
        int _column1, _column2;
        /// <summary>
        /// Sheet columns bounding the edit for AutoShowTotal and SetCalculatedColumn, but
        /// table-relative source and destination indices for MoveColumn.
        /// </summary>
        int _editingColumn1, _editingColumn2;
        /// <summary>
        /// Requested total row count of the table range. It defaults to -1 in the Resize
        /// constructor, and Math.Max in the backup sizing then keeps the current row count.
        /// </summary>
        int _resizeRowCount;
        /// <summary>
        /// When true, UndoSupport reports None and ExtendTableRow circles invalid data-validation
        /// cells after extending.
        /// </summary>
        bool _isShownInvalidCells;
        /// <summary>
        /// Header choice for Create. Guess asks the worksheet whether the first row looks like
        /// headers; otherwise only Yes means the range has a header row.
        /// </summary>
        YesNoGuess _yesNoGuess;
        /// <summary>
        /// Requested target state for the toggle actions (header, totals, filter buttons, style
        /// flags), compared against the table's current state rather than flipped blindly. For
        /// ShowHideHeader it also selects the wider undo backup.
        /// </summary>
        bool _showUndo;

        /// <summary>
        /// Table name captured by SaveUndoStateCore so that Undo of Rename can put it back.
        /// </summary>
        string _nameBackup;
        /// <summary>
        /// New name for Rename. Undo looks the renamed table up by this value, not by _tableName.
        /// </summary>
        string _name;

        /// <summary>
        /// Row or column count for single-index insert and remove, for moves and for extending. The
        /// extend constructor fixes it at 1.
        /// </summary>
        int _insertCount;
        /// <summary>
        /// Sheet rows bounding the edited cells for SetCalculatedColumn, table-relative indices for
        /// MoveRow, and the single index for row insert or remove when _indices is null.
        /// </summary>
        int _editingRow1;
        int _editingRow2;

        /// <summary>
        /// Formula placed in the totals row by AutoShowTotal, or spread down a calculated column by
        /// SetCalculatedColumn.
        /// </summary>
        private Expression _formula;

        /// <summary>
        /// Formula text written into _referToChange after a ResizeAndResetFormula resize succeeds.
        /// </summary>
        string strFormula;
        Reference _referToChange;
        /// <summary>
        /// Cut/copy marquee source recorded before the action so that Undo can report it again. It
        /// holds Reference.Empty when nothing was being copied.
        /// </summary>
        Reference _oldCutCopyOperationValidSource;

        /// <summary>
        /// Whether the recorded marquee came from a cut. It decides between CutCopy and Copy in the
        /// undo result.
        /// </summary>
        private bool _isCutOpeation;
        /// <summary>
        /// When true, ExtendTableRow moves the active cell to the next cell of the table instead of
        /// selecting the new row's cell.
        /// </summary>
        internal bool _activeNextCell;
        /// <summary>
        /// Per-block counts and start indices for multi-block row insert or remove, kept sorted by
        /// index as pairs. Both are null for the single-index form, which uses _insertCount and
        /// _editingRow1 or _editingColumn1.
        /// </summary>
        int[] _counts;
        int[] _indices;
        /// <summary>
        /// Set from Create's clearFormatting. It clears style and contents before creation, adds
        /// Style and Contents to the backup copy, and raises fuller cell state arguments.
        /// </summary>
        bool _initialiseData;

        internal string TableName
        {
            get { return _tableName; }
        }

        #region Public
        /// <summary>
        /// Rename, ToggleHeaderRow, ToggleTotalsRow
        /// </summary>
        /// <param name="table"></param>
        /// <param name="action"></param>
        /// <param name="parameter"></param>
        public TableActionsCommand(Table table, TableActions action, bool parameter)
            : base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {
            // Only the name is kept; every later step resolves the table again through the
            // worksheet's table collection.
            _tableName = table.Name;
            _tableActions = action;
            // The flag is the requested on/off state for the toggle action. It is also read when
            // sizing the header backup.
            _showUndo = parameter;
        }
        /// <summary>
        /// Rename
        /// </summary>
        /// <param name="table"></param>
        /// <param name="newName"></param>
        public TableActionsCommand(Table table, string newName)
            : base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {
            _tableName = table.Name;
            _tableActions = TableActions.Rename;
            // Undo of Rename finds the table under this name and restores the saved one.
            _name = newName;
        }

        /// <summary>
        /// ConvertToRange
        /// </summary>
        /// <param name="table"></param>
        public TableActionsCommand(Table table)
            : base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {
            _tableName = table.Name;
            _tableActions = TableActions.ConvertToRange;
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="range"></param>
        public TableActionsCommand(Worksheet worksheet, Reference range)
            : base(worksheet, range.Row, range.Column, range.Row2, range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {           
        }

        /// <summary>
        /// The created table's name is unknown until execution. ExecuteCoreInternal stores it, and
        /// on redo passes it back so the table is recreated under the same name.
        /// </summary>
        public static TableActionsCommand Create(Worksheet worksheet, Reference range, YesNoGuess hasHeader, string tableStyleName,bool clearFormatting = false)
        {
            var create = new TableActionsCommand(worksheet, range);
            create._tableActions = TableActions.Create;
            create._yesNoGuess = hasHeader;
            create._initialiseData = clearFormatting;
            create.tableStyle = tableStyleName;
            return create;
        }

        /// <summary>
        /// Copy, Move, Clear
        /// </summary>
        /// <param name="table"></param>
        /// <param name="fromIndex"></param>
        /// <param name="toIndex"></param>
        /// <param name="count"></param>
        /// <param name="isRow"></param>
        /// <param name="manipulationOptions"></param>
        /// <param name="action"></param>
        public TableActionsCommand(Table table, int fromIndex, int toIndex, int count, bool isRow, ManipulationOptions manipulationOptions, Actions action)
            : base(table.Worksheet, isRow ? fromIndex : table.Range.Row, isRow ? table.Range.Column : fromIndex, isRow ? count : table.Range.RowCount, isRow ? table.Range.ColumnCount : count,
                    table.Worksheet, isRow ? toIndex : table.Range.Row, isRow ? table.Range.Column : toIndex, manipulationOptions, action, true)
        {
            // When isRow is set, the source and target span count rows across the table's columns;
            // otherwise they span count columns across the table's rows. Actions other than Copy,
            // Move or Clear leave _tableActions at its default value.
            _isRow = isRow;
            _tableName = table.Name;
            switch (action)
            {
                case Actions.Copy:
                    _tableActions = TableActions.Copy;
                    break;
                case Actions.Move:
                    _tableActions = TableActions.Move;
                    break;
                case Actions.Clear:
                    _tableActions = TableActions.Clear;
                    break;
            }
        }

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="table"></param>
        /// <param name="column"></param>
        /// <param name="column2"></param>
        /// <param name="rowCount"></param>
        public TableActionsCommand(Table table, int column, int column2, int rowCount = -1)
            : base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.RowCount, table.Range.ColumnCount, 
                table.Worksheet, table.Range.Row, table.Range.Column, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS, Actions.Clear, true)
        {
            _tableName = table.Name;
            _tableActions = TableActions.Resize;
            // The resize columns and row count only describe the new table shape; the base range
            // is the table's current range with a Clear action.
            _column1 = column;
            _column2 = column2;
            _resizeRowCount = rowCount;

            // With flattened workbook styles the undo data is a whole-sheet snapshot; otherwise
            // full undo support is used.
            UndoSupport = table.Worksheet._workbook._styles.IsFlattenStyles ? UndoSupport.SaveWholeSheet : UndoSupport.All;
        }

        /// <summary>
        /// Multi-block row insert. Indices and counts pair up block by block, and the private
        /// constructor sorts them by index.
        /// </summary>
        public static TableActionsCommand InsertRows(ITable table, int[] indices, int[] counts)
        {
            return new TableActionsCommand((Table)table, indices, counts, TableActions.InsertRows);
        }

        /// <summary>
        /// Single-block column insert. The index is a position inside the table;
        /// ExecuteCoreInternal compares it with the table's column count to detect an append.
        /// </summary>
        public static TableActionsCommand InsertColumns(ITable table, int index, int count)
        {
            return new TableActionsCommand((Table)table, index, count, TableActions.InsertColumns);
        }

        /// <summary>
        /// Multi-block row removal, with the same pairing and sorting as InsertRows.
        /// </summary>
        public static TableActionsCommand DeleteRows(ITable table, int[] indices, int[] counts)
        {
            return new TableActionsCommand((Table)table, indices, counts, TableActions.RemoveRows);
        }

        public static TableActionsCommand DeleteColumns(ITable table, int index, int count)
        {
            return new TableActionsCommand((Table)table, index, count, TableActions.RemoveColumns);
        }

        /// <summary>
        /// Grows the table by one row or one column. Passing false for isShownInvalidCells leaves
        /// undo support to the normal rules.
        /// </summary>
        public static TableActionsCommand InsertExtendTable(ITable table, bool isRow)
        {
            Table table1 = (Table)table;
            TableActions tableActions = (isRow ? TableActions.ExtendTableRow : TableActions.ExtendTableColumn);
            return new TableActionsCommand(table1, false, tableActions);
        }

        /// <summary>
        /// Builds a Resize over the same columns with rowCount extra rows, then relabels it
        /// ExtendRow so that execution takes the path that also pushes new rows to a bound data
        /// source. For example, a 10-row range with rowCount 2 gives _resizeRowCount 12.
        /// </summary>
        public static TableActionsCommand CreateAutoExtendRow(Table table, int rowCount)
        {
            var referTo = table._rangeRef;
            var table_resize = new TableActionsCommand(table, referTo.Column, referTo.Column2, referTo.RowCount + rowCount);
            table_resize._tableActions = TableActions.ExtendRow;
            return table_resize;
        }
        #endregion
        #region Internal      
        /// <summary>
        /// Backs ExtendTableRow and ExtendTableColumn, which always add one row or column
        /// (_insertCount 1).
        /// </summary>
        internal TableActionsCommand(Table table, bool isShownInvalidCells, TableActions actions = TableActions.ExtendTableRow)
           : base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {
            _tableName = table.Name;
            _tableActions = actions;
            _isShownInvalidCells = isShownInvalidCells;
            _insertCount = 1;
            UndoSupport = table.Worksheet._workbook._styles.IsFlattenStyles ? UndoSupport.SaveWholeSheet : UndoSupport.All;
        }
        /// <summary>
        /// AutoShowTotal setup: the expression goes to every table column from editingColumn1 to
        /// editingColumn2, which are sheet columns.
        /// </summary>
        internal TableActionsCommand(Table table, int editingColumn1, int editingColumn2, Expression exprssion)
            : base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {
            _tableName = table.Name;
            _formula = exprssion;
            _editingColumn1 = editingColumn1;
            _editingColumn2 = editingColumn2;
            _tableActions = TableActions.AutoShowTotal;
        }

        /// <summary>
        /// SetCalculatedColumn setup: the edited block gives the rows that may differ from the rest
        /// of each column when the formula is checked.
        /// </summary>
        internal TableActionsCommand(Table table, int editingRow1, int editingColumn1, int editingRow2, int editingColumn2, Expression exprssion)
            : base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {
            _tableName = table.Name;
            _formula = exprssion;
            _editingColumn1 = editingColumn1;
            _editingColumn2 = editingColumn2;
            _editingRow1 = editingRow1;
            _editingRow2 = editingRow2;
            _tableActions = TableActions.SetCalculatedColumn;
        }

        /// <summary>
        /// Chains the Resize constructor so the columns, row count and undo setting are shared,
        /// then switches the action so the formula in affectRange is reset around the resize.
        /// </summary>
        internal TableActionsCommand(Table table, int column, int column2, int rowCount, Reference affectRange, String formula): this(table, column, column2, rowCount)
        {
            _referToChange = affectRange;
            strFormula = formula;
            _tableActions = TableActions.ResizeAndResetFormula;
        }
        /// <summary>
        /// Row actions store the index in _editingRow1 and column actions in _editingColumn1.
        /// _indices stays null, which sends RemoveMultipleTableOperation down its single-index
        /// path.
        /// </summary>
        internal TableActionsCommand(Table table, int index, int count, TableActions action)
            : base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {
            _tableName = table.Name;
            _tableActions = action;
            _insertCount = count;
            switch (action)
            {
                case TableActions.InsertRows:
                case TableActions.RemoveRows:
                    _editingRow1 = index;
                    break;
                case TableActions.InsertColumns:
                case TableActions.RemoveColumns:
                    _editingColumn1 = index;
                    break;
            }

            UndoSupport = table.Worksheet._workbook._styles.IsFlattenStyles ? UndoSupport.SaveWholeSheet : UndoSupport.All;
        }

        TableActionsCommand(Table table, int[] indices, int[] counts, TableActions actions) : 
            base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {
            _tableName = table.Name;
            _tableActions = actions;
            // Array.Sort(keys, items) reorders counts together with indices. For example, indices
            // {7, 2} with counts {1, 3} become {2, 7} and {3, 1}, which BeforeExecute and the
            // reverse loop in RemoveMultipleTableOperation depend on.
            if (indices.Length > 1)
            {
                Array.Sort(indices, counts);
                Array.Sort(indices);
            }
            _counts = counts;
            _indices = indices;

            UndoSupport = table.Worksheet._workbook._styles.IsFlattenStyles ? UndoSupport.SaveWholeSheet : UndoSupport.All;
        }

        /// <summary>
        /// Any action other than MoveColumn is stored as a row move. The indices are table-relative
        /// and count is the number of rows or columns moved.
        /// </summary>
        internal TableActionsCommand(Table table, int index, int index2, int count, TableActions action)
            : base(table.Worksheet, table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2, GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS)
        {
            _tableName = table.Name;
            _tableActions = action;
            _insertCount = count;
            if (action == TableActions.MoveColumn)
            {
                _editingColumn1 = index;
                _editingColumn2 = index2;
            }
            else //  action == TableActions.MoveRow
            {
                _editingRow1 = index;
                _editingRow2 = index2;
            }

        }
        #endregion

        /// <summary>
        /// Gives the localized undo description for each action. Actions without a case, such as
        /// Copy, Clear, ExtendRow, the move and extend actions and the formula actions, fall back
        /// to the base text.
        /// </summary>
        public override string ToString()
        {
            switch(_tableActions)
            {
                case TableActions.Create:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.Create");
                case TableActions.ShowHideHeader:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.ToggleHeaderRow");
                case TableActions.ShowHideTotal:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.ToggleTotalRow");
                case TableActions.ShowHideFilterButtons:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.ToggleFilterButton");
                case TableActions.StyleBandedRow:
                case TableActions.StyleBandedColumn:
                case TableActions.StyleFirstColumn:
                case TableActions.StyleLastColumn:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.ModifyTableStyleLayout");
                case TableActions.Resize:
                case TableActions.ResizeAndResetFormula:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.Resize");
                case TableActions.Rename:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.Rename");
                case TableActions.Move:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.DragAndDrop");
                case TableActions.ConvertToRange:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.ConvertToRange");
                case TableActions.InsertColumns:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.InsertColumns");
                case TableActions.InsertRows:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.InsertRows");
                case TableActions.RemoveColumns:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.DeleteColumn");
                case TableActions.RemoveRows:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.DeleteRow");
            }
            return base.ToString();
        }


        public override UndoSupport UndoSupport
        {
            get
            {
                // Undo is offered only when the command is not circling invalid cells and the
                // table is not bound to a data source. A missing or unbound table uses the base
                // setting, while a bound table or _isShownInvalidCells gives None.
                if (!_isShownInvalidCells)
                {
                    var table = targetWorksheet.Tables[_tableName];
                    if (table == null || table.DataSource == null)
                        return base.UndoSupport;
                }
                return UndoSupport.None;
            }
            set
            {
                base.UndoSupport = value;
            }
        }

        protected internal override CommandResult BeforeExecute(bool redo)
        {
            // The overlap check runs only on first execution; redo reuses blocks that already
            // passed.
            if (!redo)
                switch (_tableActions)
                {
                    case TableActions.InsertRows:
                    case TableActions.RemoveRows:
                        var rows = this._indices;
                        var counts = this._counts;
                        if(rows != null)
                        {
                            // The blocks are sorted, so each block must start at or after the
                            // previous block's end. For example, indices {2, 4} with counts {3, 1}
                            // give end 5, which is greater than 4, so the command fails; indices
                            // {2, 5} pass because adjacent blocks are allowed.
                            var rowIndex = rows[0] + counts[0];
                            for (int i = 1; i < rows.Length; i++)
                            {
                                var rIndex = rows[i];
                                if (rowIndex > rIndex)
                                {
                                    var errorResult = CommandResult.Failed;
                                    errorResult._customData = Localizer.Exceptions.GetLocalizedText("Table.OverlapSelection");
                                    return errorResult;
                                }
                                rowIndex = rIndex + counts[i];
                            }
                        }
                        break;
                }
            return base.BeforeExecute(redo);
        }

        /// <summary>
        /// Adapts the base move to tables by converting sheet positions to table-relative ones and
        /// calling the table's move methods. Dependent cells are collected only when the move
        /// succeeds.
        /// </summary>
        internal override ActionResult<object> DoActionMove(int row, int column, int targetRow, int targetColumn, int rowCount, int columnCount, ref ActionCategory invalidateCategory, ref List<DrawingObject> addedDrawingObjects, ref CommandResult commandResult, bool skipPasteHidden, bool appendDataChange, bool redo)
        {
            AdjustExpressionData data1 = default(AdjustExpressionData);
            data1.IsTrackingDependentCells = true;

            ActionCategory category;
            ActionResult<Table> result;

            var table = targetWorksheet.Tables[_tableName];
            // The table range before the move is kept for SetSelection, which clamps the new
            // selection against it.
            _tableRef = table.Range;

            if (_isRow)
            {
                // Row positions become relative to the first data row, so 0 is the first data row
                // and -1 is the row just above the data.
                row = row - table.DataRow;
                targetRow = targetRow - table.DataRow;
                // A target one past the data rows moves the rows out below the table. For example,
                // with data starting at sheet row 5 and 10 data rows, a target at sheet row 16
                // becomes 11 and takes this branch; a relative target of -1 moves them out above.
                if (targetRow == table.DataRowCount + 1)
                {
                    result = table.MoveRowsOut(row, rowCount, out category, true, ref data1);
                    category = result.Category;
                }
                else if (targetRow == -1)
                    result = table.MoveRowsOut(row, rowCount, out category, false, ref data1);
                else
                {
                    result = table.MoveRows(row, targetRow, rowCount, ref data1);
                    category = result.Category;
                }
            }
            else
            {
                // Column moves are relative to the table's first column, so header and totals rows
                // travel with each column.
                column = column - table.Range.Column;
                targetColumn = targetColumn - table.Range.Column;
                result = table.MoveColumns(column, targetColumn, columnCount, ref data1);
                category = result.Category;
            }

            // Dependents tracked during the move are kept for later formula updates. On failure
            // they are cleared so that no stale dependents are adjusted.
            if (result.Success)
            {
                _dependentCells = data1._dependentCells;
                _dependentObjects = data1._dependentObjects;
                _dependentDefinedNames = data1._dependentDefinedNames;
                invalidateCategory = category;
                return new ActionResult<object>(result.Value, category);
            }
            else
            {
                _dependentCells.Clear();
                _dependentObjects.Clear();
                _dependentDefinedNames.Clear();
                return new ActionResult<object>(result.Value, result.Details, category);
            }
        }

        /// <summary>
        /// Restores the sheet from the backup taken in SaveUndoStateCore, then repairs pivot
        /// tables, the auto filter, row layout, dependent formulas, the selection and the cut/copy
        /// marquee. Rename is undone by name alone, and any action not listed fails.
        /// </summary>
        public override CommandResult Undo(bool fireEvent)
        {
            var category = ActionCategory.General;
            int row = -1;
            int column = -1;

            Worksheet sheet = _targetWorksheet;
            WorkbookSet workbookSet = sheet._workbookSet;
            bool tableRangeChanged = false;

            switch (_tableActions)
            {
                case TableActions.Copy:
                case TableActions.Move:
                case TableActions.Clear:
                    return base.Undo(fireEvent);
                case TableActions.Resize:
                case TableActions.ResizeAndResetFormula:
                case TableActions.InsertRows:
                case TableActions.InsertColumns:
                case TableActions.RemoveRows:
                case TableActions.RemoveColumns:
                case TableActions.Create:
                case TableActions.ConvertToRange:
                case TableActions.ShowHideHeader:
                case TableActions.ShowHideTotal:
                case TableActions.ShowHideFilterButtons:
                case TableActions.StyleBandedRow:
                case TableActions.StyleBandedColumn:
                case TableActions.StyleFirstColumn:
                case TableActions.StyleLastColumn:
                case TableActions.ExtendTableRow:
                case TableActions.ExtendTableColumn:
                case TableActions.AutoShowTotal:
                case TableActions.SetCalculatedColumn:
                case TableActions.MoveColumn:
                case TableActions.MoveRow:
                case TableActions.ExtendRow:
                    // Only these five actions notify pivot caches that the table range changed,
                    // once the restore is done.
                    tableRangeChanged = _tableActions == TableActions.Resize || _tableActions == TableActions.InsertRows
                        || _tableActions == TableActions.InsertColumns || _tableActions == TableActions.RemoveRows
                        || _tableActions == TableActions.RemoveColumns;

                    Workbook book = sheet._workbook;
                     
                    // Workbook-level state saved before execution, such as table id counters, is
                    // put back before the cell contents are copied.
                    RestoreWorkbookState(book);

                    Worksheet sheetBackup = _backupTargetWorksheet;
                    List<Reference[]> referBackup = _backupTargetRefs;

                    ManipulationOptions options = GrapeCity.Spreadsheet.Workbook.DEFAULT_MANIPULATIONOPTIONS;
                    int referCount = referBackup.Count;
                    // Each backup block is copied from the backup sheet back to the same
                    // coordinates in the live sheet with RecordAndErace and the Undoing copy type.
                    for (int sourceReferIndex = 0; sourceReferIndex < referCount; sourceReferIndex++)
                    {
                        Reference reference = referBackup[sourceReferIndex][0];

                        int rowCount = reference.RowCount;
                        int columnCount = reference.ColumnCount;
                        int row1 = reference.Row;
                        int col1 = reference.Column;

                        AdjustExpressionData data1 = default(AdjustExpressionData);
                        data1.IsTrackingDependentCells = true;

                        ActionResult<object> result = sheetBackup.CopyInternal(row1, col1, row1, col1,
                            rowCount, columnCount, options | ManipulationOptions.RecordAndErace, ref data1, sheet, false, false, GrapeCity.Spreadsheet.Worksheet.CopyType.Undoing,
                            null, null, null, PasteType.All, PasteSpecialOperation.None, true).Result;

                        // The Selection flag is always added, so RaiseStateChanged later raises a
                        // full state update for undo.
                        category |= result.Category | ActionCategory.Selection;

                        if (result.Success)
                        {
                            switch (_tableActions)
                            {
                                case TableActions.ShowHideTotal:
                                case TableActions.StyleBandedRow:
                                case TableActions.StyleBandedColumn:
                                case TableActions.StyleFirstColumn:
                                case TableActions.StyleLastColumn:
                                    // For totals and style toggles, the row blocks recorded as
                                    // shifted during execution are replayed against backed-up
                                    // pivot tables. Pivot tables touched by the replay are
                                    // collected and regenerated once afterwards.
                                    var movingRangeCount = _sourceMovingRefer._size;
                                    List<PivotTable> exPivotTable = null;
                                    if (movingRangeCount > 0)
                                    {
                                        var sourceMovingRefer = _sourceMovingRefer._innerArray;
                                        var targetMovingRefer = _targetMovingRefer._innerArray;
                                        // GetLoopIncrement supplies the start index, the end
                                        // sentinel and the step, which fixes the order in which
                                        // the recorded blocks are walked.
                                        GetLoopIncrement(movingRangeCount, out var shadowReferCount, out var increment, out var isOneLoop);
                                        for (int i = shadowReferCount; i != increment; i += isOneLoop)
                                        {
                                            Reference sourceRefer = sourceMovingRefer[i];
                                            Reference targetRefer = targetMovingRefer[i];
                                            if ((options & ManipulationOptions.Contents) != 0)
                                            {
                                                sheet.RefineAccessibleRangeReference(ref sourceRefer);
                                                sheet.RefineAccessibleRangeReference(ref targetRefer);
                                                MoveBackupPivotTables(targetWorksheet, sheet, sourceRefer, targetRefer, ref exPivotTable);
                                            }
                                        }
                                    }

                                    // Regeneration runs after all moves so that each pivot table
                                    // is rebuilt once with its final position.
                                    if (exPivotTable != null)
                                    {
                                        for (int i = 0; i < exPivotTable.Count; i++)
                                        {
                                            exPivotTable[i].Generate(false);
                                        }
                                    }

                                    break;
                            }

                            // The live auto filter is deleted only when the backup holds one, so
                            // that the backup can be recreated fresh after the rows are copied.
                            var autoFilterBackup = sheetBackup.AutoFilter;
                            if (autoFilterBackup != null)
                            {
                                var currentAutoFilter = sheet.AutoFilter;
                                if (currentAutoFilter != null)
                                {
                                    currentAutoFilter.Delete();
                                }
                            }
                            
                            // Row heights and other row settings are copied back from the backup
                            // for the restored rows.
                            if (col1 != -1)
                            {
                                CopyRows(sheetBackup, row1, rowCount, sheet, false);
                                category |= ActionCategory.Layout;
                            }

                            // Rebuilds the filter over the backed-up range and copies its criteria
                            // across.
                            if (autoFilterBackup != null)
                            {
                                var backupAutoFilter = sheet.CreateAutoFilter(autoFilterBackup._rangeRef.Row, autoFilterBackup._rangeRef.Column,
                                    autoFilterBackup._rangeRef.Row2, autoFilterBackup._rangeRef.Column2);
                                autoFilterBackup.CopyTo(backupAutoFilter);
                                category |= ActionCategory.AutoFilter;
                            }

                            // Cells inside the restored block were rewritten by the copy itself,
                            // so they are dropped from the dependents before formulas that refer
                            // into the block are updated.
                            data1.RemoveDependentCells(row1, col1, rowCount, columnCount);

                            Command.UpdateDependentFormulas(targetWorksheet, _targetWorksheet, ClearSource? _backupSourceRefs: null , _backupTargetRefs, 
                                ref data1._dependentCells, ref data1._dependentObjects, ref data1._dependentDefinedNames, data1._dependentIdefinedNames);

                            // Actions that change the table's dimensions invalidate with the Table
                            // category. An active auto filter adds AutoFilter, and when it is
                            // filtering, Layout as well, because hidden rows may change.
                            if(_tableActions == TableActions.Resize || _tableActions == TableActions.ExtendRow || _tableActions == TableActions.ConvertToRange)
                            {
                                var table0 = sheet.Tables[_tableName];
                                category |= ActionCategory.Table; //change dimension
                                var autofilter = table0.AutoFilter;
                                if (autofilter != null)
                                {
                                    category |= ActionCategory.AutoFilter;//change dimension
                                    if(autofilter.FilterMode)
                                        category |= ActionCategory.Layout;
                                }
                                if(workbookSet._isUIManagerAttached)
                                    workbookSet._uiManager.QueueInvalidate(sheet, row1, col1, reference.Row2, reference.Column2, category, null);
                            }
                            else
                            {
                                // Other actions invalidate the restored block with Table and
                                // AutoFilter so table styling is redrawn.
                                if (workbookSet._isUIManagerAttached)
                                {
                                    // keep the style operation of table up to date
                                    category |= ActionCategory.Table | ActionCategory.AutoFilter;
                                    workbookSet._uiManager.QueueInvalidate(
                                        sheet,
                                        row1, col1,
                                        row1 + rowCount - 1, col1 + columnCount - 1,
                                        category, null);
                                }
                            }
                            row = this._selection._activeRow;
                            column = this._selection._activeColumn;

                            if (workbookSet._isUIManagerAttached)
                            {
                                sheet.NotifyDataChanged(row1, col1, row1 + rowCount - 1, col1 + columnCount - 1, true, category, true,true);
                            }
                        }
                        else
                            return CommandResult.Failed;
                    }

                    break;
                // The table currently carries the new name, so it is found by _name and renamed
                // back.
                case TableActions.Rename:
                    var table = targetWorksheet.Tables[_name];
                    table.Name = _nameBackup;
                    break;
                default:
                    return CommandResult.Failed;
            }

            // A second update uses the command-level dependents collected during execution, in
            // addition to the per-block ones handled above.
            Command.UpdateDependentFormulas(targetWorksheet, _targetWorksheet, ClearSource ? _backupSourceRefs : null, _backupTargetRefs, ref _dependentCells, ref _dependentObjects, 
                ref _dependentDefinedNames,null);


            // Volatile cells are recalculated because the restore can change values without
            // marking them dirty.
            workbookSet._calcEngine.TriggerVolatileCells();

            CommandResult r = new CommandResult(true, CommandActions.SelectScroll, targetWorksheet, _selection.ExtractSelections());

            if (!_selection.IsEmpty())
            {
                row = this._selection._activeRow;
                column = this._selection._activeColumn;

                r.ActiveCell = new CellReference(row, column);
            }

            if (workbookSet._isUIManagerAttached)
            {
                UIManager ui = workbookSet._uiManager;

                ui.ResumeDataChanged(false, true, false);
                RaiseStateChanged(ui, category);
            }

            // Shows the marquee that was active before the action again, marking it as cut or
            // copy.
            if (!_oldCutCopyOperationValidSource.IsEmpty())
            {
                r.CommandAction |= _isCutOpeation ? CommandActions.CutCopy : CommandActions.Copy;
                r.CopyingRanges = new WorksheetReference[] { new WorksheetReference(targetWorksheet, _oldCutCopyOperationValidSource) };
            }
            // Pivot caches built on the table are told its range changed. The table is looked up
            // after the restore, so the lookup gets the restored table.
            if (tableRangeChanged)
            {
                _workbook.PivotCaches.OnChangeTableRange(targetWorksheet.Tables[_tableName], true);
            }

            return r;
        }

        /// <summary>
        /// Raises a UI state change describing what the action touched. It does nothing for non-UI
        /// actions or when the UI manager declines.
        /// </summary>
        private void RaiseStateChanged(UIManager uiManager, ActionCategory category)
        {
            if (!IsUIAction || !uiManager.ShouldFireStateChanged())
                return;
            // Undo always includes Selection and so takes this full update; execution reaches the
            // per-action arguments unless Selection was added.
            if ((category & ActionCategory.Selection) != 0)
                (uiManager).OnStateChanged(StateEventArgs.GetFullUpdateEventArgs(StateType.Any));
            else
            {
                TableStateEventArgs args;
                switch (_tableActions)
                {
                    case TableActions.ShowHideHeader:
                        args = new TableStateEventArgs();
                        args.HeaderRow = true;
                        args.FilterButton = true;
                        break;
                    case TableActions.ShowHideTotal:
                    case TableActions.AutoShowTotal:
                        args = new TableStateEventArgs();
                        args.TotalRow = true;
                        break;
                    case TableActions.StyleBandedRow:
                        args = new TableStateEventArgs();
                        args.BandedRows = true;
                        break;
                    case TableActions.StyleFirstColumn:
                        args = new TableStateEventArgs();
                        args.FirstColumn = true;
                        break;
                    case TableActions.StyleLastColumn:
                        args = new TableStateEventArgs();
                        args.LastColumn = true;
                        break;
                    case TableActions.StyleBandedColumn:
                        args = new TableStateEventArgs();
                        args.BandedColumns = true;
                        break;
                    case TableActions.ShowHideFilterButtons:
                        args = new TableStateEventArgs();
                        args.FilterButton = true;
                        break;
                    case TableActions.Rename:
                        args = new TableStateEventArgs() { Name = true };
                        break;
                    // Actions that change the table's extent report a table-level cell state
                    // change. With _initialiseData the font, alignment, style, number format, fill
                    // and merge states are also marked, since Create cleared them.
                    case TableActions.Resize:
                    case TableActions.Create:
                    case TableActions.ConvertToRange:
                    case TableActions.ResizeAndResetFormula:
                    case TableActions.ExtendRow:
                        CellStateEventArgs args2;
                        args2 = new CellStateEventArgs();
                        args2.Table = true;
                        // The change is marked non-combinable only for a UI-driven Create.
                        args2.SetCombinable(!IsUIAction || !(_tableActions == TableActions.Create));
                        if (_initialiseData)
                        {
                            args2.Font = FontAttributes.All;
                            args2.Alignment = AlignmentAttributes.All;
                            args2.Style = true;
                            args2.NumberFormat = true;
                            args2.Fill = true;
                            args2.MergedCells = true;
                        }
                        uiManager.OnStateChanged(args2);
                        return;
                    case TableActions.Clear:
                    case TableActions.InsertRows:
                    case TableActions.InsertColumns:
                    case TableActions.ExtendTableRow:
                    case TableActions.ExtendTableColumn:
                    case TableActions.RemoveRows:
                    case TableActions.RemoveColumns:
                        uiManager.OnStateChanged(CellStateEventArgs.FullUpdateEventArgs);
                        return;
                    // These actions raise no state change from here.
                    case TableActions.SetCalculatedColumn:
                    case TableActions.MoveColumn:
                    case TableActions.MoveRow:
                        return;
                    default:
                        return;
                }
                uiManager.OnStateChanged(args);
            }
        }

        /// <summary>
        /// Replays the backup copy onto the target sheet for the base undo path. It returns the
        /// success of the last block copied, or false when there were no blocks.
        /// </summary>
        internal override bool ExecuteUndo(ref bool drawingObjectChanged, ref ActionCategory invalidateCategory, ref bool hasFilterBackup)
        {
            Table table;
            if (_tableName != null)
            {
                table = targetWorksheet.Tables[_tableName];
                _tableRef = table.Range;
            }

            AdjustExpressionData data1 = default(AdjustExpressionData);
            data1.IsTrackingDependentCells = true;

            // RecordAndErace is added to the command's own options, the same combination used when
            // the backup was taken.
            var manipulationOptions = ManipulationOptions | ManipulationOptions.RecordAndErace;

            hasFilterBackup = false;
            List<Reference[]> referBackup = _backupTargetRefs;

            int referCount = referBackup.Count;
            Worksheet sheetBackup = _backupTargetWorksheet;

            invalidateCategory = ActionCategory.General;

            bool success = false;

            for (int sourceReferIndex = 0; sourceReferIndex < referCount; sourceReferIndex++)
            {
                Reference Refer = referBackup[sourceReferIndex][0];

                int rowCount = Refer.RowCount;
                int columnCount = Refer.ColumnCount;
                int row1 = Refer.Row;
                int col1 = Refer.Column;

                ActionResult<object> result = sheetBackup.CopyInternal(row1, col1, row1, col1,
                    rowCount, columnCount, manipulationOptions, ref data1, this._targetWorksheet, false, false, default(Worksheet.CopyType),
                    null, null, null, PasteType.All, PasteSpecialOperation.None, true).Result;
                invalidateCategory = result.Category;
                success = result.Success;

                if (success)
                {
                    data1.RemoveDependentCells(row1, col1, rowCount, columnCount);

                    Command.UpdateDependentFormulas(targetWorksheet, _targetWorksheet, ClearSource ? _backupSourceRefs : null, _backupTargetRefs, 
                        ref data1._dependentCells, ref data1._dependentObjects, ref data1._dependentDefinedNames, data1._dependentIdefinedNames);
                }

                // Row settings are copied back only when automatic row height is off, since
                // otherwise row heights follow the contents.
                if (col1 != -1 && !_targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight)
                {
                    CopyRows(sheetBackup, row1, rowCount, _targetWorksheet, false);
                }
            }
            return success;
        }

        /// <summary>
        /// Adjusts where the selection lands after a row or column move inside a table, then defers
        /// to the base.
        /// </summary>
        internal override void SetSelection(ref CommandResult commandResult, int targetRow, int targetColumn, int rowCount, int columnCount)
        {
            switch (_tableActions)
            {
                case TableActions.Move:
                case TableActions.Copy:
                case TableActions.Clear:
                    if (_isRow)
                    {
                        // A target past the table's last row is clamped so the block ends on that
                        // row, and a target below the source shifts up by the moved count because
                        // the source rows vacate. For example, with table rows 5 to 14, moving 2
                        // rows from row 6 to row 10 selects from 8, and moving them to row 20
                        // selects from 13.
                        if (targetRow > _tableRef.Row2)
                            targetRow = _tableRef.Row2 - rowCount + 1;
                        else if (targetRow > _row)
                            targetRow -= rowCount;
                    }
                    else
                    {
                        if (targetColumn > _tableRef.Column2)
                            targetColumn = _tableRef.Column2 - columnCount + 1;
                        else if (targetColumn > _column)
                            targetColumn -= columnCount;
                    }
                    break;
            }
            base.SetSelection(ref commandResult, targetRow, targetColumn, rowCount, columnCount);
        }



        /// <summary>
        /// Picks the region each action can change, copies it with its rows, auto filter and
        /// workbook state into a backup worksheet, and records the selection and cut/copy marquee
        /// for Undo. Rename saves only the old name, and unlisted actions save nothing.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            Worksheet sheet = _targetWorksheet;
            ManipulationOptions manipuOption = ManipulationOptions | ManipulationOptions.RecordAndErace;
            Worksheet sheet2;
            int row, column, rowCount, columnCount;
            Table ta = null;
            if (_tableName != null)
            {
                ta = targetWorksheet.Tables[_tableName];
            }


            // Fresh lists for the row or column blocks this command shifts. The insert and remove
            // cases below and the totals toggle during execution add to them.
            _sourceMovingRefer = new DynamicArray<Reference>(0);
            _targetMovingRefer = new DynamicArray<Reference>(0);
            switch (_tableActions)
            {
                case TableActions.Copy:
                case TableActions.Move:
                case TableActions.Clear:
                    sheet2 = CreateBackupWorksheet(sheet);

                    row = ta._rangeRef.Row;
                    column = ta._rangeRef.Column;
                    // Row operations back up from the table's top to the sheet's last row, because
                    // rows below may shift. Column operations back up to the sheet's last column.
                    rowCount = _isRow ? sheet.RowCount - ta._rangeRef.Row : ta._rangeRef.RowCount;
                    columnCount = _isRow ? ta._rangeRef.ColumnCount : sheet.ColumnCount - ta._rangeRef.Column;
                    // The workbook's table id and name suffix counters are saved because copying
                    // table rows can create new tables.
                    _lastestTableId = _targetWorksheet.Workbook._latestTableId;
                    _tableGeneratedSuffixNumber = _targetWorksheet.Workbook._tableGeneratedSuffixNumber;
                    break;
                case TableActions.Resize:
                case TableActions.ResizeAndResetFormula:
                case TableActions.ExtendRow:
                    sheet2 = CreateBackupWorksheet(sheet);

                    _tableRef = ta._rangeRef;

                    row = ta._rangeRef.Row;
                    // The backup covers the union of the old and new shapes. For example, columns
                    // 2 to 5 with 10 rows resized to columns 3 to 7 with 15 rows give column 2, 15
                    // rows and 6 columns.
                    column = Math.Min(ta._rangeRef.Column, _column1);
                    rowCount = Math.Max(ta._rangeRef.RowCount, _resizeRowCount);
                    int column2 = Math.Max(_tableRef.Column2, _column2);
                    columnCount = column2 - column + 1;
                    break;
                case TableActions.AutoShowTotal:
                    sheet2 = CreateBackupWorksheet(sheet);

                    row = ta._rangeRef.Row;
                    column = ta._rangeRef.Column;
                    // One extra row is saved because showing totals adds a row below the table.
                    rowCount = ta._rangeRef.RowCount + 1;
                    columnCount = ta._rangeRef.ColumnCount;
                    break;
                case TableActions.SetCalculatedColumn:
                    sheet2 = CreateBackupWorksheet(sheet);

                    row = ta._rangeRef.Row;
                    column = ta._rangeRef.Column;
                    rowCount = ta._rangeRef.RowCount;
                    columnCount = ta._rangeRef.ColumnCount;
                    break;
                case TableActions.ShowHideHeader:
                    if (_showUndo)
                    {
                        sheet2 = CreateBackupWorksheet(sheet);

                        // When the header is to be shown, the backup starts one row above the
                        // table (unless it starts at row 0) and runs to the sheet's last row.
                        // Hiding it falls through to the Create-style backup.
                        row = _row > 0 ? _row - 1 : _row;
                        column = _column;
                        rowCount = targetWorksheet.RowCount - row;
                        columnCount = _columnCount;
                        break;
                    }
                    else
                        goto case TableActions.Create;
                case TableActions.Create:
                case TableActions.ShowHideTotal:
                case TableActions.ShowHideFilterButtons:
                case TableActions.StyleBandedRow:
                case TableActions.StyleBandedColumn:
                case TableActions.StyleFirstColumn:
                case TableActions.StyleLastColumn:
                    sheet2 = CreateBackupWorksheet(sheet);

                    row = _row;
                    column = _column;
                    // These actions back up from the table's first row to the bottom of the sheet
                    // across the table's columns, since they may add or remove rows that shift
                    // what lies below.
                    rowCount = targetWorksheet.RowCount - row;
                    columnCount = _columnCount;
                    break;
                case TableActions.MoveRow:
                    sheet2 = CreateBackupWorksheet(sheet);

                    // The backup starts at the higher of the source and target rows and runs to
                    // the sheet's end.
                    row = Math.Min(_row, _targetRow);
                    column = _column;
                    rowCount =  targetWorksheet._rowCount - row;
                    columnCount = _columnCount;
                    break;
                case TableActions.MoveColumn:
                    sheet2 = CreateBackupWorksheet(sheet);

                    row = _row;
                    column = Math.Min(_column, _targetColumn);
                    rowCount = _rowCount;
                    columnCount = targetWorksheet.ColumnCount - column;
                    break;
                // Rename changes no cells, so only the name is saved; the sheet copy below is
                // skipped for it.
                case TableActions.Rename:
                    _nameBackup = ta.Name;
                    row = 0;
                    column = 0;
                    rowCount = 0;
                    columnCount = 0;
                    sheet2 = sheet;
                    break;
                case TableActions.ConvertToRange:
                    sheet2 = CreateBackupWorksheet(sheet);

                    row = ta._rangeRef.Row;
                    column = ta._rangeRef.Column;

                    rowCount = ta._rangeRef.RowCount;
                    columnCount = ta._rangeRef.ColumnCount;
                    break;
                // A bound table that does not allow new rows saves nothing and returns early,
                // leaving the backup, the selection and the marquee unrecorded.
                case TableActions.ExtendTableRow:
                    if (ta.IsBinding() && !ta.DataAllowAddNew)
                    {
                        return;
                    }
                    goto case TableActions.Create;
                case TableActions.ExtendTableColumn:
                    sheet2 = CreateBackupWorksheet(sheet);

                    row = _row;
                    column = _column;
                    rowCount = _rowCount;
                    columnCount = targetWorksheet.ColumnCount - column;
                    break;
                case TableActions.InsertRows:
                    // Sums all block counts, or uses the single count, to get the total rows
                    // inserted.
                    int tempCount = 0;
                    if (this._counts == null)
                        tempCount = this._insertCount;
                    else
                    {
                        for (int i = 0; i < this._counts.Length; i++)
                        {
                            tempCount += this._counts[i];
                        }
                    }
                    int sourceRow11 = ta._rangeRef.Row;
                    int sourceRow22 = ta._rangeRef.Row2;
                    int sourceCol11 = ta._rangeRef.Column;
                    int sourceCol22 = ta._rangeRef.Column2;
                    // Records how the rows below the table shift down. For example, with Row2 20,
                    // 3 inserted rows and 1000 sheet rows, rows 20 to 996 map to rows 23 to 999.
                    // The case then passes through the bound-table check.
                    _sourceMovingRefer.Add(new Reference(sourceRow22, sourceCol11, sheet.RowCount - tempCount - 1, sourceCol22));
                    _targetMovingRefer.Add(new Reference(sourceRow22 + tempCount, sourceCol11, sheet.RowCount - 1, sourceCol22));
                    goto case TableActions.ExtendTableRow;
                case TableActions.RemoveRows:
                    tempCount = 0;
                    if (_counts == null)
                        tempCount = this._insertCount;
                    else
                    {
                        for (int i = 0; i < _counts.Length; i++)
                        {
                            tempCount += this._counts[i];
                        }
                    }
                    sourceRow11 = ta._rangeRef.Row;
                    sourceRow22 = ta._rangeRef.Row2;
                    sourceCol11 = ta._rangeRef.Column;
                    sourceCol22 = ta._rangeRef.Column2;

                    // The mirror of insert: rows 20 to 999 map up to 17 to 996 when 3 rows are
                    // removed from a 1000-row sheet.
                    _sourceMovingRefer.Add(new Reference(sourceRow22, sourceCol11, sheet.RowCount - 1, sourceCol22));
                    _targetMovingRefer.Add(new Reference(sourceRow22 - tempCount, sourceCol11, sheet.RowCount - tempCount - 1, sourceCol22));
                    goto case TableActions.Create;
                case TableActions.RemoveColumns:
                    sourceRow11 = ta._rangeRef.Row;
                    sourceRow22 = ta._rangeRef.Row2;
                    sourceCol11 = ta._rangeRef.Column;
                    sourceCol22 = ta._rangeRef.Column2;
                    // Columns right of the table shift left by _insertCount, and the backup then
                    // extends to the sheet's last column.
                    _sourceMovingRefer.Add(new Reference(sourceRow11, sourceCol22, sourceRow22, sheet.ColumnCount - 1));
                    _targetMovingRefer.Add(new Reference(sourceRow11, sourceCol22 - this._insertCount, sourceRow22, sheet.ColumnCount - this._insertCount - 1));
                    goto case TableActions.ExtendTableColumn;
                case TableActions.InsertColumns:
                    sourceRow11 = ta._rangeRef.Row;
                    sourceRow22 = ta._rangeRef.Row2;
                    sourceCol11 = ta._rangeRef.Column;
                    sourceCol22 = ta._rangeRef.Column2;
                    // Columns right of the table shift right by _insertCount, and the backup then
                    // extends to the sheet's last column.
                    _sourceMovingRefer.Add(new Reference(sourceRow11, sourceCol22, sourceRow22, sheet.ColumnCount - this._insertCount - 1));
                    _targetMovingRefer.Add(new Reference(sourceRow11, sourceCol22 + this._insertCount, sourceRow22, sheet.ColumnCount - 1));
                    goto case TableActions.ExtendTableColumn;
                default:
                    return;
            }

            if (_tableActions != TableActions.Rename)
            {
                // Trims the requested block to the range the sheet actually uses. A negative count
                // afterwards means nothing needs saving.
                sheet.FindBackupRange(ref row, ref column, ref rowCount, ref columnCount, false, false, false);

                if (rowCount < 0 || columnCount < 0)
                    return;

                Workbook book = sheet._workbook;

                // Workbook-level state is saved before the cells so that Undo can restore it
                // first.
                SaveWorkbookState(book);

                // Row information is copied first so the backup sheet holds the same row heights
                // and settings.
                CopyRows(sheet, row, rowCount, sheet2, false);

                // With _initialiseData, Create clears style and contents, so both must be part of
                // the backup.
                if (_initialiseData)
                    manipuOption = manipuOption | ManipulationOptions.Style | ManipulationOptions.Contents;

                sheet.CopyInternal(row, column, row, column, rowCount, columnCount, manipuOption,
                    sheet2, false, GrapeCity.Spreadsheet.Worksheet.CopyType.Backup, PasteType.All);

                AutoFilter af = sheet.AutoFilter; // Filter backup

                // The sheet filter is copied into the backup sheet only when it overlaps the saved
                // block; Undo recreates it from there.
                if (af != null)
                {
                    Reference backupRefer = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);
                    if (af.Range.IsOverlapped(ref backupRefer))
                    {
                        AutoFilter autoFilterBackup = sheet2.CreateAutoFilter(af._rangeRef.Row, af._rangeRef.Column,
                            af._rangeRef.Row2, af._rangeRef.Column2);
                        af.CopyTo(autoFilterBackup);
                    }
                }

                // Undo and ExecuteUndo read this single block back from the backup sheet.
                _backupTargetWorksheet = sheet2;
                _backupTargetRefs = new List<Reference[]>();
                var referTemp = new Reference[] { new Reference(row, column, row + rowCount - 1, column + columnCount - 1) };
                _backupTargetRefs.Add(referTemp);
            }

            // The active pane's selection is cloned so later changes do not alter the saved copy.
            int activePane = sheet._view._activePane;
            _selection = sheet._view._selections[activePane].Clone();

            WorksheetReference[] copyingRanges = targetWorksheet.Workbook.CopyingRanges;

            // Only the first copying range is kept, together with whether the workbook is in cut
            // mode.
            if (copyingRanges != null && copyingRanges.Length != 0)
            {
                WorksheetReference temp;
                if (!(temp = copyingRanges[0]).IsEmpty)
                {
                    _oldCutCopyOperationValidSource = temp.Range;
                    _isCutOpeation = targetWorksheet._workbookSet.CutCopyMode == CutCopyMode.Cut;
                    return;
                }
            }
            _oldCutCopyOperationValidSource  = Reference.Empty;
        }

        /// <summary>
        /// Performs the action selected by _tableActions, fills commandResult, keeps or clears the
        /// collected formula dependents, and raises UI state changes. A UI-driven action on a
        /// protected sheet fails before anything changes.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            if (this.IsUIAction && targetWorksheet._protection._enabled)
            {
                commandResult = CommandResult.Failed;
                return;
            }

            // Actions that receive an ActionResult set hasResult; the block after the switch then
            // copies success, category, details and value into commandResult.
            Table table = null;
            AdjustExpressionData data1 = default(AdjustExpressionData);
            data1.IsTrackingDependentCells = true;
            Worksheet oldTargetWorksheet = targetWorksheet;

            if (_tableName != null)
            {
                table = targetWorksheet.Tables[_tableName];
            }

            bool toResetActiveCell = false;
            ActionResult<Table> result = default(ActionResult<Table>);
            bool hasResult = false;

            switch (_tableActions)
            {
                case TableActions.Copy:
                case TableActions.Move:
                case TableActions.Clear:
                    base.ExecuteCoreInternal(ref commandResult, redo);
                    break;
                case TableActions.ExtendRow:
                    // Rows can be added unless the table is bound to a data source that refuses
                    // new rows.
                    if (!table.IsBinding() || table.DataAllowAddNew)
                    {
                        int sourceRows = table._rangeRef.RowCount;
                        int index = table.DataRow2 + 1;
                        // A content-only command over the rows about to join the table is recorded
                        // so they can be restored on failure. For example, with a 10-row range and
                        // a target of 13 it covers 3 rows starting just below the last data row.
                        var recoredC = new RangeActionsCommand(table.Worksheet, new Reference[] { new Reference(index, _column1, index + _resizeRowCount - sourceRows - 1, _column2) }, ManipulationOptions.Contents);
                        recoredC.SaveUndoState();

                        result = table.Resize(_column1, _column2, _resizeRowCount, ref data1, true);
                        if (result.Success)
                        {
                            var addNewRowFail = false;
                            if (table.IsBinding())
                            {
                                var tableManager = table._dataManager;
                                var row = tableManager.RowCount;
                                var addCount = table.DataRowCount - row;
                                // Each new table row is inserted into the data manager and pushed
                                // to the data source one at a time. The first row that fails is
                                // removed and the loop stops, and manager events are detached for
                                // the loop and attached again afterwards.
                                try
                                {
                                    tableManager.DetachEvents();
                                    for (int j = 0; j < addCount; j++)
                                    {
                                        tableManager.InsertRows(row + j, 1, true, false, false);
                                        if (!tableManager.UpdateDataSourceFromTable(row + j, false))
                                        {
                                            addNewRowFail = true;
                                            tableManager.RemoveRows(row + j, 1, true);
                                            break;
                                        }
                                    }
                                    tableManager.AttachEvents(true);
                                }
                                catch
                                {
                                    addNewRowFail = true;
                                    tableManager.AttachEvents(true);
                                }

                                // If the data source rejected a row or threw, the table goes back
                                // to its old size, the recorded contents are restored and the
                                // action fails.
                                if (addNewRowFail)
                                {
                                    table.Resize(_column1, _column2, sourceRows, ref data1, true);
                                    recoredC.Undo(false);
                                    result = ActionResult<Table>.Failed;
                                }
                            }
                    
                            // Row heights are refitted only for the newly added rows.
                            if (!addNewRowFail)
                                targetWorksheet.AutoFitRow(table.Range.Row + sourceRows, table.Range.Column, table.Range.Row2, table.Range.Column2, false, false);// update row height
                        }
                    }
                    else
                        result = ActionResult<Table>.Failed;
                    hasResult = true;
                    break;
                case TableActions.Resize:
                case TableActions.ResizeAndResetFormula:
                    // A bound table cannot change its row count, so such a resize fails; a
                    // same-height resize is allowed.
                    if( _resizeRowCount != table._rangeRef.RowCount && table.IsBinding())
                    {
                        result = ActionResult<Table>.Failed;
                    }
                    else
                    {
                        // Old formulas in the affected range are cleared before the resize so that
                        // the resize does not carry them along.
                        if (_tableActions == TableActions.ResizeAndResetFormula)
                            oldTargetWorksheet.Range(new Reference[] { _referToChange }).Clear(ManipulationOptions.Formulas);

                        result = table.Resize(_column1, _column2, _resizeRowCount, ref data1, true);
                        // must be the last step
                        if (_tableActions == TableActions.ResizeAndResetFormula)
                        {
                            if(result.Success)
                                oldTargetWorksheet.Range(new Reference[] { _referToChange }).Formula2 = strFormula;
                        }
                    }
                    hasResult = true;
                    break;
                case TableActions.Create:
                    var rowIndex = this._row;
                    var rowIndex2 = rowIndex + _rowCount - 1;
                    var columnIndex = this._column;
                    var columnIndex2 = columnIndex + _columnCount - 1;
                    // Clears the current selection's style and contents, which Create's backup has
                    // already saved.
                    if(_initialiseData)
                        oldTargetWorksheet.Selection.Clear(ManipulationOptions.Style | ManipulationOptions.Contents);

                    // On redo the stored name is passed in so the recreated table keeps the name
                    // that other undo steps expect.
                    result = oldTargetWorksheet.Tables.CreateInternal(rowIndex, columnIndex, rowIndex2, columnIndex2,
                       _yesNoGuess == YesNoGuess.Guess? oldTargetWorksheet.HasHeaders(rowIndex, columnIndex, rowIndex2, columnIndex2) : _yesNoGuess == YesNoGuess.Yes, true, false,
                       ref data1, redo ? _tableName : null, tableStyle);

                    commandResult.Success = result.Success;
                    if (commandResult.Success)
                    {
                        // to get right table by undo/redo for getting active cell
                        table = result.Value;
                        // The actual name is stored so that undo and redo can find the new table.
                        _tableName = table.Name;
                        var tableRange = table._rangeRef;

                        rowIndex = tableRange.Row;
                        columnIndex = tableRange.Column;
                        SetSelection(ref commandResult, rowIndex, columnIndex,
                                 tableRange.RowCount, tableRange.ColumnCount);
                        commandResult.CommandAction = CommandActions.SelectScroll;

                        // Row heights are fitted to the new table unless automatic row height is
                        // on.
                        if (!_workbook.CompatibleFeatures.AutoRowHeight)
                            oldTargetWorksheet.AutoFitRow(rowIndex, columnIndex, tableRange.Row2, tableRange.Column2, false, false);
                    }
                    hasResult = true;
                    break;
                case TableActions.Rename:

                    // A failed rename puts the table's error message into the result's custom
                    // data.
                    if(table.Rename(_name, out var err))
                    {
                        commandResult.Success = true;
                        commandResult.ActionCategory = ActionCategory.Data;
                        break;
                    }
                    else
                    {
                        commandResult.Success = false;
                        commandResult._customData = err;
                        break;
                    }
                case TableActions.ConvertToRange:
                    // The table is found through the workbook and its own worksheet is used for
                    // the UI refresh.
                    table = _workbook.GetTable(_tableName);
                    oldTargetWorksheet = table.Worksheet;
                    table.Unlist(false, ref data1);
                    oldTargetWorksheet.RefreshUI(ref table._rangeRef, ActionCategory.Table, table);
                        
                    commandResult.Success = true;
                    commandResult.ActionCategory = ActionCategory.Data;
                    break;
                case TableActions.ShowHideHeader:
                    // Acts only when the header state differs from the requested one, so executing
                    // twice does not toggle it back.
                    if (table.ShowHeaders != _showUndo)
                    {
                        var oldSelections = targetWorksheet.Selection;
                        var oldRow1 = oldSelections.Row;
                        var oldRow2 = oldSelections.Row2;
                        var oldColumn1 = oldSelections.Column;
                        var oldColumn2 = oldSelections.Column2;
                        var oldActiveCell = targetWorksheet.ActiveCell;
                        var oldTableRange = table._rangeRef;

                        // When the header is hidden while a single selection starts on the header
                        // row with the active cell there, the selection is moved off the row that
                        // disappears.
                        if (!_showUndo && oldSelections.Areas.Count == 1
                             && oldActiveCell.Row == oldTableRange.Row
                             && oldRow1 == oldTableRange.Row)
                        {
                            
                            if (oldTableRange.Overlaps(oldRow1, oldColumn1, oldRow2, oldColumn2))
                            {
                                toResetActiveCell = true;
                            }
                        }

                        result = table.ToggleHeaders(true, ref data1);
                        if (result.Success)
                        {
                            if (toResetActiveCell)
                            {
                                var wsView = targetWorksheet._view;
                                wsView.ClearSelections(false);
                                // The selection moves down one row and keeps its bottom edge. For
                                // example, rows 5 to 8 become rows 6 to 8, and a selection of row
                                // 5 alone becomes row 6 alone.
                                var row = oldRow1 + 1;
                                var column = oldColumn1;

                                SetSelection(ref commandResult, row,
                                           column, Math.Max(row, oldRow2) - row + 1, oldColumn2 - column + 1);
                                commandResult.CommandAction = CommandActions.Select;

                            }
                            hasResult = true;
                        }
                        else
                        {
                            commandResult.Success = false;
                            commandResult.ActionCategory = result.Category;
                            commandResult._customData = result.Details;
                        }
                        break;
                    }
                    else
                        break;
                case TableActions.ShowHideTotal:
                    // Acts only when the totals state differs from the requested one.
                    if (table.ShowTotals != _showUndo)
                    {
                        var oldSelections = targetWorksheet.Selection;
                        var oldRow1 = oldSelections.Row;
                        var oldRow2 = oldSelections.Row2;
                        var oldColumn1 = oldSelections.Column;
                        var oldColumn2 = oldSelections.Column2;
                        var oldActiveCell = targetWorksheet.ActiveCell;
                        var oldTableRange = table._rangeRef;

                        // When the totals row is hidden while a single selection ends on it with
                        // the active cell there, the selection is pulled off that row.
                        if (!_showUndo && oldSelections.Areas.Count == 1
                             && oldActiveCell.Row == oldTableRange.Row2
                             && oldRow2 == oldTableRange.Row2)
                        {

                            if (oldTableRange.Overlaps(oldRow1, oldColumn1, oldRow2, oldColumn2))
                            {
                                toResetActiveCell = true;
                            }
                        }

                        result = table.ToggleTotals(true, ref data1, true);
                        if (result.Success)
                        {
                            if (toResetActiveCell)
                            {
                                var wsView = targetWorksheet._view;
                                wsView.ClearSelections(false);
                                // A one-row selection moves up one row; a taller one keeps its top
                                // and drops its last row. For example, 20..20 becomes 19..19 and
                                // 15..20 becomes 15..19.
                                var row = oldRow1 == oldRow2 ? oldRow1 - 1 : oldRow1;
                                var column = oldColumn1;

                                SetSelection(ref commandResult, row,
                                           column, Math.Max(row, oldRow2 - 1) - row + 1, oldColumn2 - column + 1);
                                commandResult.CommandAction = CommandActions.Select;
                            }
                            var tableRange = table._rangeRef;
                            // Records how the rows below the table shift for pivot-table repair on
                            // Undo. After showing totals, rows Row2 to the second-to-last sheet
                            // row move down one; after hiding, the rows from Row2 + 2 move up one.
                            if (_showUndo)
                            {
                                _sourceMovingRefer.Add(new Reference(tableRange.Row2, tableRange.Column, oldTargetWorksheet.RowCount - 2, tableRange.Column2));
                                _targetMovingRefer.Add(new Reference(tableRange.Row2 + 1, tableRange.Column, oldTargetWorksheet.RowCount - 1, tableRange.Column2));
                            }
                            else
                            {
                                _sourceMovingRefer.Add(new Reference(tableRange.Row2 + 2, tableRange.Column, oldTargetWorksheet.RowCount - 1, tableRange.Column2));
                                _targetMovingRefer.Add(new Reference(tableRange.Row2 + 1, tableRange.Column, oldTargetWorksheet.RowCount - 2, tableRange.Column2));
                            }
                            hasResult = true;
                        }
                        else
                        {
                            commandResult.Success = false;
                            commandResult.ActionCategory = result.Category;
                            commandResult._customData = result.Details;
                        }
                        break;
                    }
                    else
                        break;
                case TableActions.AutoShowTotal:
                    // Editing columns are turned into table column positions before the totals
                    // expression is assigned to each.
                    var editColumn1 = _editingColumn1 - table._rangeRef.Column;
                    var editColumn2 = _editingColumn2 - table._rangeRef.Column;
                    for (; editColumn1 <= editColumn2; editColumn1++)
                    {
                        table._tableColumns[editColumn1]._totalsRowExpression = _formula;
                    }
                    table._totalsRowShown = true;
                    // The totals row is marked shown before ToggleTotals runs, and no ActionResult
                    // is kept, so commandResult keeps its incoming values.
                    table.ToggleTotals(false, ref data1, true);
                    break;
                case TableActions.SetCalculatedColumn:
                {
                    bool success = false;
                    // A fresh context translates the edited formula from the active cell to each
                    // target column and row while resolving identifiers against this sheet.
                    data1 = new AdjustExpressionData();
                    oldTargetWorksheet = table.Worksheet;
                    var sheet = oldTargetWorksheet;
                    var rRow = sheet.ActiveCell.Row;
                    var rCol = sheet.ActiveCell.Column;

                    var engine = sheet.WorkbookSet.CalculationEngine;
                    data1.SetParser(sheet._workbook._formulaEngine, engine._evaluationContext);
                    data1.ChangingSource = sheet;
                    data1.ContextSource = sheet;
                    data1.RowCount = 1;
                    data1.ColumnCount = 1;
                    data1.IsCopyingToOtherWorkbookSet = false;
                    data1.Type = AdjustType.Reliance;
                    data1.AffectedExprFlags = 
                        ExpressionFlags.BigDirtyBit | ExpressionFlags.ValueDirtyBit | ExpressionFlags.ValueInitializedBit
                        | ExpressionFlags.IdentifierResolved | ExpressionFlags.ReferencingMappedObject;

                    // Only columns inside both the edited range and the table are handled.
                    var column = Math.Max(_editingColumn1, table._rangeRef.Column);
                    var endColumn = Math.Min(_editingColumn2, table._rangeRef.Column2);
                    var wkbook = targetWorksheet.Workbook;
                    for (; column <= endColumn; column++)
                    {
                        bool useSameExpression = true;

                        // A column that already has a calculated expression is filled only when
                        // every data row outside the edited rows still holds that expression. For
                        // example, with data rows 5 to 20 and edited row 8, rows 5 to 7 and 9 to
                        // 20 are checked.
                        var tableCol = table._tableColumns[column - table._rangeRef.Column]._expression;
                        if (tableCol != null)                            
                        {
                            if (tableCol != null && (tableCol._exprFlags & ExpressionFlags.ReferencingMappedObject) != 0)
                                tableCol = CalculationEngine.MapIdToTableObject(tableCol, wkbook, true);

                            var column2 = sheet._dataStorage.GetColumn(column);
                            if (_editingRow1 > table.DataRow)
                            {
                                useSameExpression = column2.IsSameExpression(table.DataRow, _editingRow1 - 1, tableCol);
                            }
                            if (useSameExpression && _editingRow2 < table.DataRow2)                               
                            {
                                useSameExpression = column2.IsSameExpression(_editingRow2 + 1, table.DataRow2, tableCol);
                            }
                        }
                        else
                        {
                            // Without a column expression, the rest of the data column must be
                            // empty.
                            if (_editingRow1 > table.DataRow)
                            {
                                useSameExpression = sheet._dataStorage.IsEmpty(table.DataRow, column, _editingRow1 - 1, column);
                            }
                            if (useSameExpression && _editingRow2 < table.DataRow2)
                            {
                                useSameExpression = sheet._dataStorage.IsEmpty(_editingRow2 + 1, column, table.DataRow2, column);
                            }
                        }

                        if (useSameExpression)
                        {
                            success = true;
                            // The formula is first shifted from the active cell's column to this
                            // column, keeping the active row.
                            data1.ContextRow = rRow;
                            data1.ContextColumn = column;
                            data1.Row = rRow;
                            data1.Column = rCol;
                            data1.ToRow = rRow;
                            data1.ToColumn = column;
                            var temp = _formula.Translate(ref data1);

                            // The formula is then shifted to the first data row. If that changes
                            // it, the column is skipped, so only formulas that read the same from
                            // every row fill the column.
                            if (table.DataRow != rRow)
                            {
                                data1.ContextRow = table.DataRow;
                                data1.ContextColumn = column;
                                data1.Row = rRow;
                                data1.Column = column;
                                data1.ToRow = table.DataRow;
                                data1.ToColumn = column;
                                var from1 = temp.Translate(ref data1);
                                if (!from1.Equals(temp))
                                    continue;
                            }
                            // The formula text for the first data row is written to the whole data
                            // column in one assignment.
                            var str = sheet.UnparseFormula(temp, table.DataRow, column);
                            sheet.Cells[table.DataRow, column, table.DataRow2, column].Formula2 = str;
                        }
                    }
                    // If no column qualified, the command fails and returns early, skipping
                    // dependent bookkeeping and state events.
                    if (success)
                        break;
                    else
                    {
                        commandResult = CommandResult.Failed;
                        return;
                    }
                }
                // Each style and filter toggle sets the table property to the requested state.
                case TableActions.ShowHideFilterButtons:
                    ((ITable)table).ShowAutoFilterDropDown = _showUndo;
                    break;
                case TableActions.StyleBandedRow:
                    ((ITable)table).ShowTableStyleRowStripes = _showUndo;
                    break;
                case TableActions.StyleBandedColumn:
                    ((ITable)table).ShowTableStyleColumnStripes = _showUndo;
                    break;
                case TableActions.StyleFirstColumn:
                    ((ITable)table).ShowTableStyleFirstColumn = _showUndo;
                    break;
                case TableActions.StyleLastColumn:
                    ((ITable)table).ShowTableStyleLastColumn = _showUndo;
                    break;
                case TableActions.InsertRows:
                case TableActions.InsertColumns:
                    // An insert counts as an append when its first index equals the current number
                    // of data rows, or the table's column count for columns; for example, index 10
                    // in a 10-row table adds after the last row.
                    bool insertAtEnd = _tableActions == TableActions.InsertRows
                        ? (this._indices != null ? this._indices[0] : this._editingRow1) == table.DataRowCount
                        : (this._indices != null ? this._indices[0] : this._editingColumn1) == table.Range.ColumnCount;
                    result = RemoveMultipleTableOperation(table, ref data1);
                    table.Worksheet.View.GetActiveCell(out var activeRow, out var activeColumn);
                    // After an append, a one-row or one-column selection and the active cell step
                    // onto the new row or column.
                    if (insertAtEnd && result.Success)
                    {
                        var activeSelection = table.Worksheet.View.ActiveSelection;
                        int selectionRow = activeSelection.Row;
                        int selectionColumn = activeSelection.Column;
                        if (_tableActions == TableActions.InsertRows)
                        {
                            if (activeSelection.RowCount == 1)
                            {
                                selectionRow++;
                                activeRow++;
                            }
                        }
                        else if (activeSelection.ColumnCount == 1)
                        {
                            selectionColumn++;
                            activeColumn++;
                        }
                        table.Worksheet.View.ClearSelections(false);
                        commandResult.ActiveCell = new CellReference(activeRow, activeColumn);
                        commandResult.SetSelection(table.Worksheet, selectionRow, selectionColumn, activeSelection.RowCount, activeSelection.ColumnCount);
                        commandResult.CommandAction = CommandActions.Select;
                    }
                    hasResult = true;
                    break;
                case TableActions.RemoveColumns:
                case TableActions.RemoveRows:
                    result = RemoveMultipleTableOperation(table, ref data1);
                    hasResult = true;
                    break;
                case TableActions.MoveColumn:
                    result = table.MoveColumns(_editingColumn1, _editingColumn2, _insertCount);
                    // When moving right, the block ends just before the destination index. For
                    // example, moving 2 columns from 1 to 5 leaves them at 3 and 4, while moving
                    // left lands them at the destination.
                    var newColumn = _editingColumn1 < _editingColumn2 ? _editingColumn2 - _insertCount : _editingColumn2;
                    SetSelection(ref commandResult, table._rangeRef.Row,
                                                      table._rangeRef.Column + newColumn, table._rangeRef.RowCount, _insertCount);
                    commandResult.CommandAction = CommandActions.SelectScroll;
                    hasResult = true;
                    break;
                case TableActions.MoveRow:
                    result = table.MoveRows(_editingRow1, _editingRow2, _insertCount);
                    // Same placement rule as columns: moving rows down lands them at the
                    // destination index minus the count.
                    var newRow = _editingRow1 < _editingRow2 ? _editingRow2 - _insertCount : _editingRow2;
                    SetSelection(ref commandResult, table._rangeRef.Row + newRow,
                                                        table._rangeRef.Column, _insertCount, table._rangeRef.ColumnCount);
                    commandResult.CommandAction = CommandActions.SelectScroll;
                    hasResult = true;
                    break;
                case TableActions.ExtendTableRow:
                {
                    // The last data row before extending is kept for the visibility search when
                    // moving the active cell.
                    var ref_dataRow2 = table.DataRow2;
                    bool extended = false;
                    // If the row just below the table has no merged cells and is empty, the table
                    // simply grows over it. Otherwise rows are inserted via AddRows, which shifts
                    // the cells below.
                    if (!targetWorksheet.LayoutManager.FindMergedCell(table._rangeRef.Row2 + 1, table._rangeRef.Column, table._rangeRef.Row2 + 1, table._rangeRef.Column2, out _) && targetWorksheet._dataStorage.IsEmpty(table._rangeRef.Row2 + 1, table._rangeRef.Column, table._rangeRef.Row2 + 1, table._rangeRef.Column2))
                    {
                        commandResult.Success = table.Resize(table._rangeRef.Column, table._rangeRef.Column2, table._rangeRef.RowCount + 1, ref data1, true).Success;
                        if (commandResult.Success && _isShownInvalidCells)
                            table.Worksheet._dataValidations?.CircleInvalid();
                        extended = commandResult.Success;
                    }
                    if (!extended)
                    {
                        commandResult.Success = table.AddRows(-1, false, this._insertCount, ref data1);
                        if (commandResult.Success && _isShownInvalidCells)
                        {
                            table.Worksheet._dataValidations?.CircleInvalid();
                        }
                    }

                    // The active cell is parked on the last visible cell of the old data area,
                    // then advanced within the table using the sheet's navigation helper.
                    if (_activeNextCell)
                    {
                        var previousActiveCell = new Reference(table.DataRow, table._rangeRef.Column, table.DataRow2, table._rangeRef.Column2);
                        // When extending failed and the active cell is on the last data row, the
                        // navigation range reaches the totals row, or the row below, so the cursor
                        // can still move.
                        if (!commandResult.Success && table.DataRow2 == table.Worksheet.ActiveCell.Row)
                        {
                            if (table.ShowTotals)
                                previousActiveCell = new Reference(table.DataRow, table._rangeRef.Column, table._rangeRef.Row2, table._rangeRef.Column2);
                            else
                            {
                                var multiple = Math.Min(table.DataRow2 + 1, table.Worksheet.RowCount - 1);
                                previousActiveCell = new Reference(table.DataRow, table._rangeRef.Column, multiple, table._rangeRef.Column2);
                            }
                        }

                        LayoutManager layout = table.Worksheet.LayoutManager;
                        IntervalBitmap horiBitmap = layout.GetColumnAxisVisibilityAsIntervalBitmap(table._rangeRef.Column, table._rangeRef.Column2);
                        IntervalBitmap vertBitmap = layout.GetRowAxisVisibilityAsIntervalBitmap(table._rangeRef.Row, ref_dataRow2, false);

                        horiBitmap.FirstVisibleBlock(false, table._rangeRef.Column2, out _, out var columnBlockEnd);
                        vertBitmap.FirstVisibleBlock(false, ref_dataRow2, out _, out var rowBlockEnd);
                        table.Worksheet.View.SetActiveCell(rowBlockEnd, columnBlockEnd, false, false);

                        // The helper picks the next cell in the range from the parked cell and the
                        // current selection count; only that one cell is selected.
                        CellReference nextActiveCell = GrapeCity.Spreadsheet.UI.UIHelper.GetNextActiveCellPositionInRange(table.Worksheet, ref previousActiveCell, table.Worksheet.View.SelectionCount, 4, out var nextCommand, false, false, true, false, false);
                        commandResult.ActiveCell = nextActiveCell;
                        commandResult.SetSelection(table.Worksheet, nextActiveCell.Row, nextActiveCell.Column, 1, 1);
                        commandResult.CommandAction = CommandActions.Select;
                    }
                    else
                        SelectNewTableCell(table, ref commandResult);
                    break;
                }
                case TableActions.ExtendTableColumn:
                    var sourceRegion = table.DataRangeRef;
                    var resizeColumn = sourceRegion.Column2 + 1;
                    // The column right of the data range is absorbed when it is free of merges and
                    // empty; otherwise a table column is inserted at the end, shifting cells to
                    // the right.
                    if (!targetWorksheet.LayoutManager.FindMergedCell(sourceRegion.Row, resizeColumn, sourceRegion.Row2, resizeColumn, out _) && targetWorksheet._dataStorage.IsEmpty(sourceRegion.Row, resizeColumn, sourceRegion.Row2, resizeColumn))
                        commandResult.Success = table.Resize(sourceRegion.Column, resizeColumn, table._rangeRef.RowCount, ref data1, true).Success;
                    else
                        commandResult.Success = table.InsertColumns(sourceRegion.ColumnCount, _insertCount, ref data1).Success;
                    SelectNewTableCell(table, ref commandResult);
                    break;
                default:
                    break;
            }

            // Results from the ActionResult paths replace what the cases set; a moved selection
            // adds the Selection category.
            if (hasResult)
            {
                commandResult.Success = result.Success;
                commandResult.ActionCategory = result.Category;
                if (toResetActiveCell)
                    commandResult.ActionCategory |= ActionCategory.Selection;
                commandResult._customData = result.Details;
                commandResult.ActiveObject = result.Value;
            }

            // Copy, Move and Clear manage dependents in the base command. Other actions keep them
            // for Undo only on success and clear them otherwise.
            if (_tableActions != TableActions.Copy && _tableActions != TableActions.Move && _tableActions != TableActions.Clear)
            {
                if (commandResult.Success)
                {
                    _dependentCells = data1._dependentCells;
                    _dependentObjects = data1._dependentObjects;
                    _dependentDefinedNames = data1._dependentDefinedNames;
                }
                else
                {
                    _dependentCells.Clear();
                    _dependentObjects.Clear();
                    _dependentDefinedNames.Clear();
                }
            }
            // UI updates resume and state changes are raised only when a table was resolved and a
            // UI manager is attached.
            if (table != null && oldTargetWorksheet._workbookSet._isUIManagerAttached)
            {
                var UI = oldTargetWorksheet._workbookSet._uiManager;
                UI.ResumeDataChanged(false, true, false);
                RaiseStateChanged(UI, commandResult.ActionCategory);
            }
        }

        /// <summary>
        /// After an extend, a single-cell selection moves to the new row in the same column, or to
        /// the table's last column in the same row. Larger selections are left alone.
        /// </summary>
        private void SelectNewTableCell(Table table, ref CommandResult commandResult)
        {
            if (commandResult.Success)
            {
                var view1 = table.Worksheet._view;
                var newSelections = view1.GetSelections(true);
                // just for selecting the first cell of new table column;
                if (newSelections.Length == 1 && newSelections[0] is Reference newSelection && newSelection.RowCount == 1 && newSelection.ColumnCount == 1)
                {
                    view1.ClearSelections(false);
                    int row, column;
                    if (_tableActions == TableActions.ExtendTableRow)
                    {
                        row = table.DataRow2;
                        column = newSelection.Column;
                    }
                    else
                    {
                        row = newSelection.Row;
                        column = table._rangeRef.Column2;
                    }
                    commandResult.ActiveCell = new CellReference(row, column);
                    commandResult.SetSelection(table.Worksheet, row, column, 1,1);
                    commandResult.CommandAction = CommandActions.Select;
                }
            }
        }

        /// <summary>
        /// Dispatches one block to the table method that matches the action, for inserts as well as
        /// removals. It returns the default result for any other action.
        /// </summary>
        private ActionResult<Table> RemoveOperation(Table table, int index, int count, ref AdjustExpressionData data1)
        {
            switch (this._tableActions)
            {
                case TableActions.InsertColumns:
                    return table.InsertColumns(index, count, ref data1);
                case TableActions.InsertRows:
                    return table.InsertRowsInternal(index, count, true, ref data1, true);
                case TableActions.RemoveColumns:
                    return table.RemoveColumnsInternal(index, count, ref data1, true);
                case TableActions.RemoveRows:
                    return table.RemoveRowsInternal(index, count, ref data1, true);
            }
            return default;
        }

        /// <summary>
        /// Uses the single index and _insertCount when there are no blocks. Otherwise blocks run
        /// from the highest index down, so changes at later positions do not shift the indices of
        /// earlier blocks; the result of the block at the lowest index is returned.
        /// </summary>
        private ActionResult<Table> RemoveMultipleTableOperation(Table table, ref AdjustExpressionData data1)
        {
            ActionResult<Table> result;
            if (this._indices == null)
            {
                var index = this._tableActions == TableActions.InsertColumns || this._tableActions == TableActions.RemoveColumns ? this._editingColumn1 : _editingRow1;
                result = RemoveOperation(table, index, _insertCount, ref data1);
            }
            else
            {
                result = default;
                var indexes = this._indices;
                var counts = this._counts;
                for (int i = indexes.Length - 1; i >= 0; i--)
                {
                    result = RemoveOperation(table, indexes[i], counts[i], ref data1);
                }
            }
            return result;
        }

        /// <summary>
        /// The active cell may change only when the command reports one, after success or for
        /// ExtendTableRow even on failure.
        /// </summary>
        public override bool CanChangeActiveCell(ref CommandResult commandResult)
        {
            if(commandResult.Success || _tableActions == TableActions.ExtendTableRow)
                return !commandResult.ActiveCell.IsEmpty();
            else
                    return false;
        }

        /// <summary>
        /// Requests the opposite of the table's current totals state, since execution sets the
        /// given state rather than flipping it.
        /// </summary>
        public static TableActionsCommand ToggleTotalRow(Table table)
        {
            var table_ShowTotalRow = new TableActionsCommand(table, TableActions.ShowHideTotal, !table.ShowTotals);
            return table_ShowTotalRow;
        }
    }
}
