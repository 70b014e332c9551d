/*
 * Carries out undoable actions on worksheet ranges: copy, move, drag, clear, merge, remove
 * duplicates, text to columns, cell deletion, row and column moves, hyperlink removal and several
 * paste kinds, selected by the Action field that each constructor sets. SaveUndoStateCore widens
 * the affected area with ExpandBackupRange and copies it with CopyBackupRange into backup
 * worksheets held in new IO workbooks, recording the saved rectangles in _backupTargetRefs and,
 * for source clearing actions, in the parallel _backupSourceRefs. ExecuteCoreInternal dispatches
 * to the Do helpers, the text-to-columns range API or PasteWorksheet, and keeps new shape names,
 * dependent cells and moved rectangles in fields. Undo reads those backups, so SaveUndoStateCore
 * must have run first; ExecuteUndo copies everything back and then rebuilds auto filters, row
 * settings and pivot tables. A row or column of -1 together with a count of -1 stands for the full
 * extent of that axis throughout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using static GrapeCity.Spreadsheet.Drawing.ConnectionShape;
using static GrapeCity.Spreadsheet.Drawing.GroupShape;
using static GrapeCity.Spreadsheet.Drawing.Shape;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands;

/// <summary>
/// The action details the range commands hand to Worksheet.MoveInternal: the worksheet copy and
/// move codes the action observers test (65541, 65542).
/// </summary>
internal enum BasicActions
{
    /// <summary>
    /// Passed as the action code to CreateActionData by the skip-hidden split path of
    /// PasteWorksheet, when the action manager is asked whether each visible block may be copied.
    /// </summary>
    CopyRange = 65541,
    /// <summary>
    /// Passed as the action code to MoveInternal by DoActionMove and DoMoveAction, and to
    /// CreateActionData by IsValidMove when it vets each visible block of a skip-hidden move.
    /// </summary>
    MoveRange = 65542
}

/// <summary>
/// This command is common command class for the range.
/// </summary>
/// <seealso cref="Command"/>
/// <seealso cref="ManipulationOptions"/>
/// <seealso cref="WorksheetCopyAction"/>
/// <seealso cref="WorksheetDragAction"/>
/// <seealso cref="WorksheetMoveAction"/>
[EditorBrowsable(EditorBrowsableState.Never)]
public class RangeActionsCommand : Command
{
    /// <exclude />
    public enum Actions : int
    {
        /// <exclude />
        Copy,
        /// <exclude />
        Move,
        /// <exclude />
        DragCopy,
        /// <exclude />
        DragMove,
        /// <exclude />
        Clear,
        /// <exclude />
        MoveRow,
        /// <exclude />
        MoveColumn,
        /// <exclude />
        PasteText,
        /// <exclude />
        Merge,
        /// <exclude />
        RemoveDuplicates,
        /// <exclude />
        TextToColumns,
        /// <exclude />
        DeleteCells,
        /// <exclude />
        RemoveHyperlinks,
        /// <exclude />
        SkipPaste,
    }
    /// <exclude />
    public enum MergeOption : int
    {
        /// <exclude />
        MergeCenter,
        /// <exclude />
        MergeAcross,
        /// <exclude />
        Merge,
        /// <exclude />
        UnMerge
    }

    /// <summary>
    /// Sentinel paste type that ExecuteCoreInternal and PasteWorksheet switch on to call PasteLink
    /// instead of copying cells.
    /// </summary>
    private protected const PasteType PASTE_LINK = (PasteType)0x7fffffff;

    /// <summary>
    /// Negative codes are not any of the declared Actions members, so they cannot collide with
    /// them. COPY_SHEET_ACTION counts as a source clearing action in ClearSource, takes
    /// CopyType.CopySheet in CopyBackupRange and is restored from the destination backup only.
    /// </summary>
    internal const Actions COPY_SHEET_ACTION = (Actions)(-1);
    internal const Actions INSERT_ACTION = (Actions)(-2);
    /// <summary>
    /// Sentinel passed in place of a row index. The constructors that see it set
    /// _ignoreTargetSheet, so the destination sheet is neither backed up nor restored and
    /// OnRefineInputData captures no selection.
    /// </summary>
    internal const int NOBACKUPTARGETSHEET = int.MinValue;

    /// <summary>
    /// Destination sheet of the action. Inside this class the inherited targetWorksheet member
    /// holds the sheet the data is read from; SaveUndoStateCore and ExecuteCoreInternal both bind
    /// it to a local named sourceWorksheet, so the two names must not be swapped when editing.
    /// </summary>
    internal Worksheet _targetWorksheet;
    /// <summary>
    /// Backup of the source cells, made by CreateBackupSourceWorksheet. When source and destination
    /// are the same sheet it is the very object held in _backupTargetWorksheet, which is why
    /// CreateExecutionResult compares the two before deleting.
    /// </summary>
    internal Worksheet _backupSourceWorksheet;
    /// <summary>
    /// Backup of the destination cells. CopyBackupRange stores it here unless _ignoreTargetSheet is
    /// set; ExecuteUndo copies from it and CreateExecutionResult deletes it.
    /// </summary>
    internal Worksheet _backupTargetWorksheet;
    /// <summary>
    /// Names of drawing objects created while executing, gathered by AppendDependentsAndShapes and
    /// ExecuteCoreInternal. ExecuteUndo looks each name up, deletes the shape and then empties the
    /// list.
    /// </summary>
    internal DynamicArray<string> _newShapes;

    /// <summary>
    /// Explicit ranges for reference based actions such as Clear, Merge and hyperlink removal. When
    /// it is null the command works on the single rectangle in _row, _column, _rowCount and
    /// _columnCount, and ExecuteCoreInternal and Undo branch on that.
    /// </summary>
    internal Reference[] _references;

    /// <summary>
    /// Source rectangles backed up for source clearing actions, one per entry of _backupTargetRefs.
    /// Undo and ExecuteUndo index both lists with the same i, so they must stay the same length
    /// whenever both are used.
    /// </summary>
    internal List<Reference> _backupSourceRefs;
    /// <summary>
    /// One array of backed-up destination rectangles per range processed by SaveUndoStateCore;
    /// ExecuteUndo copies each rectangle back from the destination backup.
    /// </summary>
    internal List<Reference[]> _backupTargetRefs;
    /// <summary>
    /// Selection snapshot taken by OnRefineInputData or set on first execution. Undo writes a clone
    /// of it into the view's active pane when _addSelections is set and uses its active cell in the
    /// result.
    /// </summary>
    private protected Selection _selection;

    /// <summary>
    /// Clone of the data manager's column definitions, captured only for row-wise backups of a data
    /// bound sheet and put back by Undo before the cells are restored.
    /// </summary>
    private SparseArray<ColumnInfo> _backupDataColumns;

    /// <summary>
    /// Active pane index recorded by OnRefineInputData when the selection is captured.
    /// </summary>
    int _activePane;

    /// <summary>
    /// Passed to every FindBackupRange call. The base command returns false, so shapes are not
    /// taken into account when widening backup ranges unless a subclass overrides it.
    /// </summary>
    internal virtual bool IncludingShape => false;

    /// <summary>
    /// Workbook counters recorded by SaveWorkbookState and written back by RestoreWorkbookState, so
    /// table ids, pivot table ids and generated name suffixes return to their values from before
    /// the action.
    /// </summary>
    internal uint _lastestPivotTableId, _lastestTableId;
    internal int _tableGeneratedSuffixNumber;
    bool _copiedTable;

    /// <summary>
    /// Cells, objects and defined names whose formulas depend on the changed cells, filled from
    /// AdjustExpressionData by the Do helpers. Undo passes them to UpdateDependentFormulas, and the
    /// helpers clear them whenever an action fails.
    /// </summary>
    internal DynamicArray<DependentCellRange> _dependentCells;
    internal DynamicArray<DependentObject> _dependentObjects;
    internal DynamicArray<DependentDefinedName> _dependentDefinedNames;

    /// <summary>
    /// Chosen merge variant; read only by DoMergeAction.
    /// </summary>
    MergeOption _mergeOption;
    /// <summary>
    /// Header setting for RemoveDuplicates. Yes is passed to CanRemoveDuplicates as true and also
    /// lowers the remaining row count in the result message by one.
    /// </summary>
    YesNoGuess _header;

    /// <summary>
    /// When true, Undo restores the saved selection and adds the Selection category to each
    /// invalidation; the TextToColumns constructor passes false.
    /// </summary>
    private protected bool _addSelections;

    /// <summary>
    /// Connector state for every drawing object on the source sheet, collected in CopyBackupRange
    /// only when shapes are part of the backup, and restored by TryRestoreConnectionData in
    /// ExecuteUndo.
    /// </summary>
    Dictionary<string, GrapeCity.Spreadsheet.Drawing.ConnectionShape.ConnectionStateData> _connectionStates;
    /// <summary>
    /// Set when NOBACKUPTARGETSHEET is passed. The destination is then neither backed up nor
    /// restored, OnRefineInputData returns at once, and Undo skips selection, invalidation and row
    /// height work.
    /// </summary>
    internal bool _ignoreTargetSheet;
    /// <summary>
    /// Suppresses the AutoFitRow calls after execution and the row settings copy in Undo; it is
    /// also raised for a DragMove over full-width rows.
    /// </summary>
    bool _ignoreAutoFitRow;

    /// <summary>
    /// When true, pasting and moving skip hidden rows and columns of the destination and split the
    /// work into visible blocks.
    /// </summary>
    private protected bool _pasteSkipHidden;
    /// <summary>
    /// Column indices handed to RemoveDuplicatesInternal; the constructor default is null.
    /// </summary>
    int[] _removingColumns;

    /// <summary>
    /// Shape state data keyed by id, merged from paste and move results with Dictionary.Add;
    /// ExecuteUndo hands it to UndoShape before deleting the new shapes.
    /// </summary>
    Dictionary<uint, GrapeCity.Spreadsheet.Drawing.Shape.StateData> _shapeStateDatas;

    /// <summary>
    /// Parallel lists of each moved source rectangle and its destination, appended by DoActionMove
    /// on first execution only; ExecuteUndo walks them to report the ranges as moved back and to
    /// put pivot caches and pivot tables back.
    /// </summary>
    private protected DynamicArray<Reference> _sourceMovingRefer, _targetMovingRefer;
    /// <summary>
    /// Paste kind of the operation; ColumnWidths and PASTE_LINK take their own paths in execution,
    /// backup and undo.
    /// </summary>
    private protected PasteType _pasteType;
    private protected PasteSpecialOperation _pasteOperation;
    /// <summary>
    /// Combined with _pasteOperation by EffectivePasteOperation; _transpose also swaps the backup
    /// extent in CopyBackupRange and the selection extent in OnRefineInputData.
    /// </summary>
    private protected bool _skipBlanks, _transpose;

    /// <summary>
    /// Table styles of source pivot tables keyed by name, stored by CopyPivotTables when only
    /// formats are backed up and reapplied to same-named pivot tables on undo.
    /// </summary>
    Dictionary<string, TableStyle> _pivotTableStyles;
    /// <summary>
    /// Text-to-columns parsing settings, stored by its constructor; ExpandBackupRange uses them to
    /// size the backup and ExecuteCoreInternal to run the split.
    /// </summary>
    bool _trailingMinusNumbers, _tab, _semicolon, _comma, _space, _other, _consecutiveDelimiter;
    char _decimalSeparator, _thousandsSeparator, _otherChar;
    Tuple<int, ColumnDataType>[] _fieldInfo;

    TextQualifier _textQualifier;
    TextParsingType _dataType;

    /// <exclude />
    private protected int _row, _column, _rowCount, _columnCount;
    /// <exclude />
    private protected int _targetRow, _targetColumn;
    /// <exclude />
    internal Actions Action;

    /// <summary>
    /// Table states gathered for each backed-up rectangle when formatting is part of the backup,
    /// reapplied through ApplyTableStates in ExecuteUndo.
    /// </summary>
    Dictionary<string, Dictionary<string, object>> _tableStates;
    /// <summary>
    /// Backing field of ManipulationOptions. The constructors add flags such as AutoRowHeight and
    /// IsByRow to what the caller supplied, and SaveUndoStateCore and ExecuteUndo derive their
    /// backup options from it.
    /// </summary>
    ManipulationOptions _manipulationOptions;
    /// <exclude />
    protected internal ManipulationOptions ManipulationOptions { get => _manipulationOptions; set => _manipulationOptions = value; }

    /// <exclude />
    private protected PasteSpecialOperation EffectivePasteOperation
    {
        // Ors the two flag fields into the base paste operation. For example, _pasteOperation None
        // with _skipBlanks true and _transpose false yields SkipBlanks alone; with both flags true
        // it yields SkipBlanks | Transpose.
        get
        {
            var option = _pasteOperation;

            if(_skipBlanks)
            {
                option = option | PasteSpecialOperation.SkipBlanks;
            }

            if(_transpose)
            {
                option = option | PasteSpecialOperation.Transpose;
            }

            return option;
        }
    }

    /// <exclude />
    public bool ClearSource
    {
        get
        {
            // True for actions that change the cells they read from or that work in place. For
            // these CopyBackupRange also backs up the source side, Undo passes _backupSourceRefs
            // to the dependent formula update, and ExecuteCoreInternal sends them to the Do
            // helpers. Copy, DragCopy, PasteText, TextToColumns and SkipPaste fall to the default
            // and return false.
            switch(Action)
            {
                case COPY_SHEET_ACTION:
                case Actions.Move:
                case Actions.DragMove:
                case Actions.Clear:
                case Actions.MoveRow:
                case Actions.MoveColumn:
                case Actions.Merge:
                case Actions.RemoveDuplicates:
                case Actions.DeleteCells:
                case Actions.RemoveHyperlinks:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <exclude />
    public Worksheet TargetWorksheet => _targetWorksheet ?? this.targetWorksheet;

    /// <summary>
    /// Sets the source as the inherited targetWorksheet member and the destination in
    /// _targetWorksheet. Action is not assigned here, so it keeps the enum default, Copy, unless
    /// the caller sets it afterwards.
    /// </summary>
    internal RangeActionsCommand(Worksheet sourceWorksheet, Worksheet targetWorksheet, Reference[] references, ManipulationOptions manipulationOptions) : base(sourceWorksheet)
    {
        this.targetWorksheet = sourceWorksheet;
        _targetWorksheet = targetWorksheet;
        _references = references;

        ManipulationOptions = manipulationOptions;
    }
    /// <summary>
    /// Shared start of the range constructors: the command is created without a worksheet, and
    /// empty dependent and shape lists are allocated, so the later Append and Clear calls find
    /// arrays and not null.
    /// </summary>
    internal RangeActionsCommand(int targetRow, int targetColumn, ManipulationOptions manipulationOptions) : base((IWorkbook)null)
    {
        // NOBACKUPTARGETSHEET arriving in targetRow only raises the flag here; the clamp below
        // then turns the sentinel into row 0.
        if(targetRow == NOBACKUPTARGETSHEET)
        {
            _ignoreTargetSheet = true;
        }

        // Negative targets become 0: the sentinel int.MinValue gives 0 and -1 gives 0, so the
        // stored target origin is always a real cell.
        _targetRow = Math.Max(targetRow, 0);
        _targetColumn = Math.Max(targetColumn, 0);
        ManipulationOptions = manipulationOptions;

        _dependentCells = new DynamicArray<DependentCellRange>(0);
        _dependentObjects = new DynamicArray<DependentObject>(0);
        _dependentDefinedNames = new DynamicArray<DependentDefinedName>(0);
        _newShapes = new DynamicArray<string>(0);
    }

    #region MergeCenter, UnMerge
    /// <summary>
    /// The constructor for Merge command.
    /// </summary>
    /// <param name="worksheet">The target worksheet.</param>
    /// <param name="references">The target references.</param>
    /// <param name="mergeOptions">The merge options.</param>
    /// <returns>The empty RangeActionCommand object.</returns>
    /// <exclude />
    public RangeActionsCommand(Worksheet worksheet, Reference[] references, MergeOption mergeOptions) : base(worksheet)
    {
        // Merge works in place: the given sheet is both source, through the base constructor, and
        // destination. The action is fixed to Merge and the backup options are fixed too, so
        // callers cannot choose which layers are saved.
        _targetWorksheet = worksheet;
        _references = references;
        Action = Actions.Merge;
        _mergeOption = mergeOptions;
        ManipulationOptions = ManipulationOptions.Contents | ManipulationOptions.Formulas | ManipulationOptions.AutoRowHeight;
        _newShapes = new(0);
    }
    #endregion

    #region RemoveDuplicates
    /// <summary>
    /// The constructor for RemoveDuplicates command.
    /// </summary>
    /// <param name="worksheet">The target worksheet.</param>
    /// <param name="reference">The target reference.</param>
    /// <param name="columns">The removing columns.</param>
    /// <param name="header">The value whether the first row of a range contains header information.</param>
    /// <returns>The empty RangeActionCommand object.</returns>
    /// <exclude />
    public RangeActionsCommand(Worksheet worksheet, Reference reference, int[] columns = null, YesNoGuess header = YesNoGuess.No) : base(worksheet)
    {
        // Works in place on one rectangle copied field by field from the reference; _references
        // stays null, so ExecuteCoreInternal follows the rectangle path for this action.
        Action = Actions.RemoveDuplicates;
        _row = reference.Row;
        _column = reference.Column;
        _rowCount = reference.RowCount;
        _columnCount = reference.ColumnCount;
        _targetWorksheet = worksheet;
        _header = header;
        _removingColumns = columns;
        // This option set decides which layers SaveUndoStateCore backs up and ExecuteUndo restores
        // for the rectangle.
        ManipulationOptions =
            ManipulationOptions.Contents
            | ManipulationOptions.Formulas
            | ManipulationOptions.ReferenceLines
            | ManipulationOptions.RowHeight
            | ManipulationOptions.ColumnWidth
            | ManipulationOptions.AutoRowHeight;
        // Undo is offered only when the workbook uses flattened styles; otherwise UndoSupport is
        // None, the same rule the range constructor applies.
        UndoSupport = worksheet.Workbook.Styles.IsFlattenStyles ? UndoSupport.Full : UndoSupport.None;
    }
    #endregion
    #region Clear
    /// <summary>
    /// The constructor class for the <see cref="Clear(IRange)"/>.
    /// </summary>
    /// <param name="references">The target references.</param>
    /// <param name="worksheet">The target worksheet.</param>
    /// <param name="manipulationOptions">The manipulation options.</param>
    /// <returns>The empty RangeActionCommand object.</returns>
    /// <exclude />
    public RangeActionsCommand(Worksheet worksheet, Reference[] references, ManipulationOptions manipulationOptions) : base(worksheet)
    {
        // Clear works in place on the given references and AutoRowHeight is added to the caller's
        // options. The action can be switched afterwards, as RemoveHyperlinks does.
        _targetWorksheet = worksheet;
        _references = references;
        Action = Actions.Clear;
        ManipulationOptions = manipulationOptions | ManipulationOptions.AutoRowHeight;
        _newShapes = new DynamicArray<string>(0);
    }
    #endregion

    /// <exclude />
    private protected RangeActionsCommand(Worksheet sourceWorksheet, int row, int column, int rowCount, int columnCount, ManipulationOptions manipulationOptions) : base(sourceWorksheet)
    {
        // Converts an inclusive start and end into start and count: rowCount and columnCount carry
        // the last index here. Row 2 with rowCount 5 gives _row 2 and _rowCount 5 - 2 + 1 = 4. A
        // negative start means the whole axis, from 0 over the sheet's full count.
        this._targetWorksheet = sourceWorksheet;
        if(row < 0)
        {
            _row = 0;
            this._rowCount = sourceWorksheet._rowCount;
        }
        else
        {
            _row = row;
            this._rowCount = rowCount - row + 1;
        }

        if(column < 0)
        {
            _column = 0;
            this._columnCount = sourceWorksheet._columnCount;
        }
        else
        {
            _column = column;
            this._columnCount = columnCount - column + 1;
        }

        ManipulationOptions = manipulationOptions | ManipulationOptions.AutoRowHeight;
    }

    #region Copy, Move, DragCopy, DragMove

    /// <summary>
    /// The constructor class for the <see cref="Copy"/>, <see cref="Move"/>, <see cref="DragCopy"/>, and <see cref="DragMove"/>.
    /// </summary>
    /// <param name="sourceWorksheet">The source worksheet from which to copy or move.</param>
    /// <param name="targetWorksheet">The target worksheet to which to copy or move.</param>
    /// <param name="row">The row index for the source range.</param>
    /// <param name="column">The column index for the source range.</param>
    /// <param name="rowCount">The row count for the source range.</param>
    /// <param name="columnCount">The column count for the source range.</param>
    /// <param name="targetRow">The row index for the target range.</param>
    /// <param name="targetColumn">The column index for the target range.</param>
    /// <param name="manipulationOptions">Specify <see cref="ManipulationOptions.ConditionalFormatting"/> to include conditional formatting in the command.</param>
    /// <param name="action">The action of the command.</param>
    /// <param name="addSelections">The value whether the selections are restored on undo.</param>
    /// <exclude />
    public RangeActionsCommand(Worksheet sourceWorksheet, int row, int column, int rowCount, int columnCount,
                               Worksheet targetWorksheet, int targetRow, int targetColumn,
                               ManipulationOptions manipulationOptions, Actions action, bool addSelections = true)
        : this(targetRow, targetColumn, manipulationOptions)
    {
        // NOBACKUPTARGETSHEET can also arrive in row; the source row then falls back to targetRow,
        // and both the destination backup and the automatic row fit after execution are skipped.
        if(row == NOBACKUPTARGETSHEET)
        {
            row = targetRow;
            _ignoreTargetSheet = true;
            _ignoreAutoFitRow = true;
        }
        _addSelections = addSelections;
        // The base Worksheet becomes the source sheet, which the rest of the class reads through
        // the inherited targetWorksheet member; a null destination falls back to the source.
        Worksheet = sourceWorksheet;
        _targetWorksheet = targetWorksheet ?? sourceWorksheet;

        // Without flattened styles the command is not undoable at all.
        if(!sourceWorksheet._workbook.Styles.IsFlattenStyles)
        {
            UndoSupport = UndoSupport.None;
        }


        // Action is assigned inside the switch expression, so every branch below already sees the
        // final Action value.
        switch(Action = action)
        {
            case Actions.DragCopy:
            case Actions.DragMove:
                ManipulationOptions |= ManipulationOptions.AutoRowHeight;

                // Drag ranges arrive as plain start and count. A range covering every row is
                // stored as -1/-1 with IsByRow: in a 200 row sheet, row 0 with rowCount 200
                // becomes _row = _rowCount = -1. Only one axis collapses, rows being tested first.
                _row = row;
                _rowCount = rowCount;
                _column = column;
                _columnCount = columnCount;

                if(row == 0 && rowCount == sourceWorksheet._rowCount)
                {
                    _row = _rowCount = -1;
                    ManipulationOptions |= ManipulationOptions.IsByRow;
                }
                else if(column == 0 && columnCount == sourceWorksheet._columnCount)
                {
                    _column = _columnCount = -1;
                    ManipulationOptions |= ManipulationOptions.IsByRow;
                }

                // A DragMove of full-width rows, with columns collapsed to -1, also skips the row
                // fit after execution and the row settings copy in Undo.
                if(Action == Actions.DragMove && _columnCount == -1 && !_ignoreAutoFitRow)
                {
                    _ignoreAutoFitRow = true;
                }
                break;
            case Actions.Copy:
            case Actions.Move:
                // For Copy and Move a negative row means whole columns. When the paste starts at
                // row 0 or above and the sheets are the same or equally tall, the -1 stays and
                // Move gains IsByRow while Copy gains Format. When the paste starts lower, the
                // source becomes explicit rows 0 to RowCount - 1, so the backup can be offset.
                if(row < 0)
                {
                    if(targetRow <= 0)
                    {
                        if(sourceWorksheet == targetWorksheet || sourceWorksheet.RowCount == targetWorksheet.RowCount)
                        {
                            ManipulationOptions = ManipulationOptions | (action == Actions.Move ? ManipulationOptions.IsByRow : ManipulationOptions.Format);
                        }
                    }
                    else
                    {
                        row = 0;
                        rowCount = sourceWorksheet.RowCount;
                    }
                }
                else if(column < 0)
                {
                    // The same rule for whole rows: a negative column stays -1 only when the paste
                    // starts at column 0 or left of it; otherwise the source becomes columns 0 up
                    // to the sheet's column count.
                    if(targetColumn <= 0)
                    {
                        if(sourceWorksheet == targetWorksheet || sourceWorksheet.ColumnCount == targetWorksheet.ColumnCount)
                        {
                            ManipulationOptions = ManipulationOptions | (action == Actions.Move ? ManipulationOptions.IsByRow : ManipulationOptions.Format);
                        }
                    }
                    else
                    {
                        column = 0;
                        columnCount = sourceWorksheet._columnCount;
                    }
                }

                // Stored after the adjustments, so _row or _column may still hold -1 at this
                // point.
                _row = row;
                _rowCount = rowCount;
                _column = column;
                _columnCount = columnCount;
                break;
            case Actions.DeleteCells:

                _row = row;
                _rowCount = rowCount;
                _column = column;
                _columnCount = columnCount;

                // DeleteCells keeps the given values as they are; a whole-axis marker on either
                // axis turns on IsByRow.
                if(_row == -1 || column == -1)
                {
                    ManipulationOptions |= ManipulationOptions.IsByRow;
                }

                break;
            default:
                // MoveRow, MoveColumn, PasteText, TextToColumns and every other action reaching
                // this constructor land here; row and column moves are always treated as row-wise.
                if(Action == Actions.MoveRow || Action == Actions.MoveColumn)
                {
                    ManipulationOptions |= ManipulationOptions.IsByRow;
                }

                // A negative start becomes the whole axis and a zero count becomes the -1 marker.
                // Row -1 becomes row 0 with the sheet's row count, while rowCount 0 leaves _row =
                // _rowCount = -1.
                if(row < 0)
                {
                    row = 0;
                    rowCount = sourceWorksheet._rowCount;
                }

                if(rowCount == 0)
                {
                    (_row, _rowCount) = (-1, -1);
                }
                else
                {
                    _row = row;
                    _rowCount = rowCount;
                }

                if(column < 0)
                {
                    column = 0;
                    columnCount = sourceWorksheet._columnCount;
                }

                if(columnCount == 0)
                {
                    (_column, _columnCount) = (-1, -1);
                }
                else
                {
                    _column = column;
                    _columnCount = columnCount;
                }

                break;
        }
        // The moving reference lists start empty; DoActionMove fills them and ExecuteUndo replays
        // them.
        _sourceMovingRefer = new DynamicArray<Reference>(0);
        _targetMovingRefer = new DynamicArray<Reference>(0);
    }

    /// <summary>
    /// The constructor for TextToColumns command.
    /// </summary>
    /// <exclude />
    public RangeActionsCommand(Worksheet sourceWorksheet, int row, int column, int rowCount, int columnCount,
       Worksheet targetWorksheet, int targetRow, int targetColumn,
       TextParsingType dataType, TextQualifier textQualifier, bool consecutiveDelimiter, bool tab, bool semicolon, bool comma, bool space, bool other, char otherChar, Tuple<int, ColumnDataType>[] fieldInfo, char decimalSeparator, char thousandsSeparator, bool trailingMinusNumbers)
        : this(sourceWorksheet, row, column, rowCount, columnCount, targetWorksheet, targetRow, targetColumn, ManipulationOptions.Contents, Actions.TextToColumns, false)
    {
        // Chains to the range constructor with Contents only, Action TextToColumns and
        // addSelections false, so that constructor's default branch normalizes the range before
        // the parsing settings are stored here.
        _dataType = dataType;
        _trailingMinusNumbers = trailingMinusNumbers;
        _textQualifier = textQualifier;
        _decimalSeparator = decimalSeparator;
        _thousandsSeparator = thousandsSeparator;
        _fieldInfo = fieldInfo;
        _tab = tab;
        _comma = comma;
        _semicolon = semicolon;
        _space = space;
        _other = other;
        _otherChar = otherChar;
        _consecutiveDelimiter = consecutiveDelimiter;
    }

    #endregion

    /// <summary>
    /// Widens a rectangle, through the ref parameters, to the area that must be backed up for the
    /// action. Each case hands the rectangle to FindBackupRange, which can move and grow it. The
    /// expand flag is honored only for the source clearing actions listed below; the other cases
    /// always pass false.
    /// </summary>
    private protected virtual void ExpandBackupRange(Worksheet worksheet, ref int row, ref int column, ref int rowCount, ref int columnCount, Actions action, bool expand = false)
    {
        switch(action)
        {
            case Actions.MoveColumn:
            case Actions.MoveRow:
                {
                    // Row and column moves also back up the header panes: the body range and the
                    // matching header range (column header for column moves, row header for row
                    // moves, plus the column footer for column moves) are widened against each
                    // other until one pass changes nothing.
                    var isMoveColumn = action == Actions.MoveColumn;
                    var sh = isMoveColumn ? worksheet._columnHeader : worksheet._rowHeader;
                    SubWorksheet shf = isMoveColumn ? worksheet._columnFooter : null;
                    bool expended;
                    do
                    {
                        expended = false;
                        worksheet.FindBackupRange(ref row, ref column, ref rowCount, ref columnCount, false, false, IncludingShape);
                        // The header rectangle spans every header row and the current body columns
                        // for a column move, or every header column and the current body rows for
                        // a row move.
                        int headerRow = isMoveColumn ? 0 : row;
                        int headerColumn = isMoveColumn ? column : 0;
                        int headerRowCount = isMoveColumn ? sh.RowCount : rowCount;
                        int headerColumnCount = isMoveColumn ? columnCount : sh.ColumnCount;

                        sh.FindBackupRange(ref headerRow, ref headerColumn, ref headerRowCount, ref headerColumnCount, false, false, IncludingShape);

                        if(isMoveColumn)
                        {
                            if(headerColumn != column || headerColumnCount != columnCount)
                            {
                                // Takes the union of the two spans. With body columns 3 to 4 and a
                                // header result of 2 to 4, the start becomes 2, the end max(4, 4)
                                // = 4 and the count 3; expended is set, so the loop runs again on
                                // the widened body range.
                                int columnStart = Math.Min(headerColumn, column);
                                int columnEnd = Math.Max(headerColumn + headerColumnCount - 1, column + columnCount - 1);
                                column = columnStart;
                                columnCount = columnEnd - columnStart + 1;
                                expended = true;
                            }
                        }
                        else if(headerRow != row || headerRowCount != rowCount)
                        {
                            int rowStart = Math.Min(headerRow, row);
                            int rowEnd = Math.Max(headerRow + headerRowCount - 1, row + rowCount - 1);
                            row = rowStart;
                            rowCount = rowEnd - rowStart + 1;
                            expended = true;
                        }

                        // shf is set only for column moves, so only column moves consult the
                        // footer, over its full height and the current body columns.
                        if(shf != null)
                        {
                            headerRow = 0;
                            headerRowCount = shf.RowCount;

                            headerColumn = column;
                            headerColumnCount = columnCount;
                            shf.FindBackupRange(ref headerRow, ref headerColumn, ref headerRowCount, ref headerColumnCount, false, false, IncludingShape);

                            if(headerColumn != column || headerColumnCount != columnCount)
                            {
                                int columnStart = Math.Min(headerColumn, column);
                                int columnEnd = Math.Max(headerColumn + headerColumnCount - 1, column + columnCount - 1);
                                column = columnStart;
                                columnCount = columnEnd - columnStart + 1;
                                expended = true;
                            }
                        }
                    } while(expended);
                }
                break;
            // Source clearing actions pass the caller's expand flag on: MergeBackupRanges and the
            // destination backup pass true, the source backup passes false.
            case COPY_SHEET_ACTION:
            case Actions.Clear:
            case Actions.Move:
            case Actions.DragMove:
            case Actions.RemoveDuplicates:
            case Actions.DeleteCells:
            case Actions.RemoveHyperlinks:
                worksheet.FindBackupRange(ref row, ref column, ref rowCount, ref columnCount, expand, false, IncludingShape);
                break;
            case Actions.TextToColumns:
                // For TextToColumns the width is not taken from the passed range but from the
                // number of columns the split produces for the stored source rectangle and parse
                // settings, read from the sheet in the inherited member.
                columnCount = this.targetWorksheet.GetTextToColumnsCount(_row, _column, _rowCount, _columnCount,
                                              _dataType, _fieldInfo, _consecutiveDelimiter, _tab, _semicolon, _comma, _space, _other, _otherChar, _textQualifier);
                // Clamped to the columns left to the right of the start: with a 10 column sheet,
                // column 8 and 5 produced columns, the count becomes min(5, 10 - 8) = 2.
                columnCount = Math.Min(columnCount, worksheet._columnCount - column);
                worksheet.FindBackupRange(ref row, ref column, ref rowCount, ref columnCount, false, true, IncludingShape);
                break;
            default:
                worksheet.FindBackupRange(ref row, ref column, ref rowCount, ref columnCount, false, false, IncludingShape);
                break;
        }
    }

    /// <summary>
    /// Backs up the cells an action will change and reports what was saved: backupReferences
    /// receives the destination rectangles and backupSourceReference the source rectangle of a
    /// source clearing action. The destination extent starts at the source size and is reshaped for
    /// merged anchors, transpose and row or column moves, and overlapping ranges on one sheet are
    /// backed up once as their union. An empty list or an empty source reference means that side
    /// was not backed up.
    /// </summary>
    private protected void CopyBackupRange(Worksheet targetWorksheet, Worksheet sourceWorksheet, Worksheet backupTargetWorksheet,
                                           int row, int column, int targetRow, int targetColumn, int rowCount, int columnCount,
                                           ManipulationOptions manipulationOptions,
                                           out Reference backupSourceReference, out List<Reference> backupReferences, ref Worksheet backupSourceWorksheet)
    {
        // Outputs are set first, so every early return leaves an empty list and an empty
        // reference.
        backupSourceReference = Reference.Empty;
        backupReferences = new List<Reference>();

        // Whole-axis markers become explicit spans over the source sheet, so the arithmetic below
        // works on real indices.
        if(row == -1)
        {
            (row, rowCount) = (0, sourceWorksheet._rowCount);
        }
        if(column == -1)
        {
            (column, columnCount) = (0, sourceWorksheet._columnCount);
        }

        // The action counts describe the destination extent and the source counts the source
        // extent; they start equal and diverge for merged cells, transpose and row or column
        // moves.
        int actionRowCount = rowCount;
        int actionColumnCount = columnCount;
        int sourceRowCount = rowCount;
        int sourceColumnCount = columnCount;

        Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups = null;

        // When a single source cell is a merge anchor, the destination backup covers the whole
        // merge: a 1 by 1 source on a merge of 2 rows by 3 columns gives actionRowCount 2 and
        // actionColumnCount 3. The lookup uses the stored _row and _column, not the parameters.
        if(rowCount == 1 && columnCount == 1 && sourceWorksheet != null &&
           sourceWorksheet._layoutManager.IsMergedCellAvailable() &&
           sourceWorksheet._layoutManager.MergedCells.Find(_row, _column, out var mergedCell))
        {
            actionRowCount = mergedCell.RowCount;
            actionColumnCount = mergedCell.ColumnCount;
        }

        // A transposed paste lands with swapped dimensions: a 2 by 5 source fills 5 rows by 2
        // columns.
        if(_transpose)
        {
            (actionRowCount, actionColumnCount) = (actionColumnCount, actionRowCount);
        }

        bool moving = this.Action == Actions.MoveColumn || this.Action == Actions.MoveRow;
        if(moving)
        {
            // A column move backs up every column between source and target. With source column 10
            // and count 2, target 4 gives actionColumnCount 2 + 6 = 8, covering columns 4 to 11;
            // target 15 gives actionColumnCount 15 - 10 = 5 with targetColumn set to 10, covering
            // columns 10 to 14.
            if(this.Action == Actions.MoveColumn)
            {
                if(targetColumn < column)
                {
                    actionColumnCount += column - targetColumn;
                }
                else
                {
                    actionColumnCount = targetColumn - column;
                    targetColumn = column;
                }
            }
            else
            {
                // The same widening for row moves, measured in rows.
                if(targetRow < row)
                {
                    actionRowCount += row - targetRow;
                }
                else
                {
                    actionRowCount = targetRow - row;
                    targetRow = row;
                }
            }
        }

        // A column width paste changes only column settings, so only the column axis is copied:
        // one span at the target when GetTargetReferences returns null, or each target reference
        // otherwise. No cells are copied and the method returns before any other backup step.
        if(this._pasteType == PasteType.ColumnWidths)
        {
            _backupTargetWorksheet = backupTargetWorksheet;
            var targetRefs = GetTargetReferences(targetWorksheet);
            if(targetRefs is null)
            {
                backupReferences.Add(new Reference(-1, targetColumn, -1, targetColumn + actionColumnCount - 1));
                targetWorksheet._layoutManager.CopyEntireAxis(-1, targetColumn, backupTargetWorksheet._layoutManager, -1, targetColumn, -1, actionColumnCount);
            }
            else
            {
                for(int i = 0; i < targetRefs.Length; i++)
                {
                    var targetRange = targetRefs[i];
                    backupReferences.Add(targetRange);
                    targetWorksheet._layoutManager.CopyEntireAxis(-1, targetRange.Column, backupTargetWorksheet._layoutManager, -1, targetRange.Column, -1, targetRange.ColumnCount);
                }
            }

            return;
        }

        if(!_ignoreTargetSheet)
        {
            // The destination extent is widened with expand set to true.
            ExpandBackupRange(targetWorksheet, ref targetRow, ref targetColumn, ref actionRowCount, ref actionColumnCount, this.Action, true);
        }

        // A negative row count after widening leaves nothing to back up, and the outputs stay
        // empty.
        if(actionRowCount < 0)
        {
            return;
        }

        if(!_ignoreTargetSheet)
        {
            // The backup sheet is kept for undo, and the workbook's table and pivot table counters
            // are saved at the same point.
            _backupTargetWorksheet = backupTargetWorksheet;
            SaveWorkbookState(targetWorksheet._workbook);
        }

        if(this.ClearSource)
        {
            // The source side is widened with expand set to false.
            ExpandBackupRange(sourceWorksheet, ref row, ref column, ref sourceRowCount, ref sourceColumnCount, this.Action, false);

            if(actionRowCount < 0)
            {
                return;
            }

            int sourceBottom = row + sourceRowCount - 1;
            int sourceRight = column + sourceColumnCount - 1;

            // Moves, clears, row or column moves, cell deletion and hyperlink removal copy with
            // SaveStateMoving, copy sheet with CopySheet, and Merge and RemoveDuplicates with
            // General.
            Worksheet.CopyType copyType = Action switch
            {
                Actions.Move or Actions.DragMove or Actions.Clear or Actions.MoveRow or Actions.MoveColumn or Actions.DeleteCells or Actions.RemoveHyperlinks =>
                    GrapeCity.Spreadsheet.Worksheet.CopyType.SaveStateMoving,
                COPY_SHEET_ACTION => GrapeCity.Spreadsheet.Worksheet.CopyType.CopySheet,
                _ => GrapeCity.Spreadsheet.Worksheet.CopyType.General,
            };

            bool overlapping = false;

            if(sourceWorksheet == targetWorksheet)
            {
                // On one sheet a row or column move always counts as overlapping, because its
                // widened destination runs from the target up to and including the source. Other
                // actions test the destination and source rectangles for intersection.
                Reference targetRef = new Reference(targetRow, targetColumn, targetRow + actionRowCount - 1, targetColumn + actionColumnCount - 1);
                overlapping = moving || targetRef.IsIntersected(row, column, sourceBottom, sourceRight);
                if(overlapping)
                {
                    if(!moving)
                    {
                        // Overlapping ranges are backed up once as their union, widened again. A
                        // source of rows 0 to 1 and columns 0 to 1 with a destination of rows 1 to
                        // 2 and columns 1 to 2 gives rows 0 to 2 and columns 0 to 2.
                        targetRef.Union(row, column, sourceBottom, sourceRight);
                        targetRow = targetRef.Row;
                        targetColumn = targetRef.Column;
                        actionRowCount = targetRef.RowCount;
                        actionColumnCount = targetRef.ColumnCount;
                        ExpandBackupRange(targetWorksheet, ref targetRow, ref targetColumn, ref actionRowCount, ref actionColumnCount, Action, false);
                    }

                    // Spans covering a whole sheet axis collapse to -1 before the copy. DragMove
                    // needs both the destination and the source span to be full; row and column
                    // moves collapse only the axis across the move and also copy the header and
                    // footer sizes onto the backup sheet; other actions need only the destination
                    // span to be full.
                    switch(Action)
                    {
                        case Actions.DragMove:
                            if(targetWorksheet.RowCount == actionRowCount && sourceRowCount == sourceWorksheet.RowCount)
                            {
                                targetRow = actionRowCount = -1;
                            }
                            if(targetWorksheet.ColumnCount == actionColumnCount && sourceColumnCount == sourceWorksheet.ColumnCount)
                            {
                                targetColumn = actionColumnCount = -1;
                            }
                            break;
                        case Actions.MoveRow:
                        case Actions.MoveColumn:
                            if(Action != Actions.MoveRow && targetWorksheet.RowCount == actionRowCount && sourceRowCount == sourceWorksheet.RowCount)
                            {
                                targetRow = actionRowCount = -1;
                            }
                            if(Action != Actions.MoveColumn && targetWorksheet.ColumnCount == actionColumnCount && sourceColumnCount == sourceWorksheet.ColumnCount)
                            {
                                targetColumn = actionColumnCount = -1;
                            }
                            if(targetWorksheet._columnHeader != null)
                            {
                                backupTargetWorksheet.ColumnHeader.RowCount = targetWorksheet._columnHeader._rowCount;
                            }
                            if(targetWorksheet._columnFooter != null)
                            {
                                backupTargetWorksheet._columnFooter.RowCount = targetWorksheet._columnFooter._rowCount;
                            }
                            if(targetWorksheet._rowHeader != null)
                            {
                                backupTargetWorksheet.RowHeader.ColumnCount = targetWorksheet._rowHeader._columnCount;
                            }
                            break;
                        default:
                            if(targetWorksheet.RowCount == actionRowCount)
                            {
                                targetRow = actionRowCount = -1;
                            }
                            if(targetWorksheet.ColumnCount == actionColumnCount)
                            {
                                targetColumn = actionColumnCount = -1;
                            }
                            break;
                    }


                    // The combined rectangle is copied into the backup sheet; only when that
                    // succeeds are the bound data columns captured and the auto filter examined.
                    if(this.BackupTargeRefenrece(targetWorksheet, targetRow, targetColumn, actionRowCount, actionColumnCount, manipulationOptions,
                        backupTargetWorksheet, copyType, out var refs, copiedSparklineGroups))
                    {
                        if(manipulationOptions.HasFlag(ManipulationOptions.IsByRow) && targetWorksheet.IsBindingData())
                        {
                            _backupDataColumns = targetWorksheet.DataManager._columns?.Clone(false);
                        }

                        var filter = sourceWorksheet.AutoFilter;
                        if(filter is not null)
                        {
                            // Moves test the filter against the widened destination span, keeping
                            // -1 bounds as -1; other actions test it against the source rectangle.
                            // A row-wise range that starts at 0 and covers every row is turned
                            // into a whole-column reference.
                            Reference range = moving ? new Reference(targetRow, targetColumn, targetRow == -1 ? -1 : targetRow + actionRowCount - 1, targetColumn == -1 ? -1 : targetColumn + actionColumnCount - 1) :
                                                     new Reference(row, column, sourceBottom, sourceRight);

                            if((ManipulationOptions & ManipulationOptions.IsByRow) != 0 && range.Row == 0 && range.RowCount == sourceWorksheet._rowCount)
                            {
                                range.Row = -1;
                                range.Row2 = -1;
                            }

                            Reference filterRefer = filter.Range;

                            // The filter is copied into the backup when it overlaps the range; or,
                            // for Clear, RemoveDuplicates, copy sheet and row moves, when the
                            // range touches the filter's first row; or, for column moves, when the
                            // filter intersects the source or destination rectangle; or when a
                            // table under the source, shifted by the pending move offset, meets
                            // the filter.
                            if(filterRefer.IsOverlapped(ref range) ||
                               (Action == Actions.Clear || Action == Actions.RemoveDuplicates || Action == COPY_SHEET_ACTION || Action == Actions.MoveRow)
                               && filter._rangeRef.Row >= 0 && range.Overlaps(filter._rangeRef.Row, filter._rangeRef.Column, filter._rangeRef.Row, filter._rangeRef.Column2) ||
                               Action == Actions.MoveColumn && ((filterRefer = filter.Range).IsIntersected(ref range) || (filterRefer = filter.Range).IsIntersected(ref targetRef)) ||
                               this.IsTableFilterIntersected(targetWorksheet, filter, row, column, sourceBottom, sourceRight,
                               _targetRow - row, _targetColumn - column))
                            {
                                var newFilter = backupTargetWorksheet.CreateAutoFilter(filter._rangeRef.Row, filter._rangeRef.Column, filter._rangeRef.Row2, filter._rangeRef.Column2);
                                if(newFilter is not null)
                                {
                                    filter.CopyTo(newFilter);
                                }
                            }
                        }
                        backupReferences = refs;
                    }
                }
            }
            else
            {
                if(!_ignoreTargetSheet)
                {
                    // On different sheets the destination filter is backed up when it overlaps the
                    // area the paste reaches, measured from the stored target origin with the
                    // source counts, or, for column moves, when it merely intersects that area.
                    var filter = targetWorksheet.AutoFilter;
                    if(filter != null)
                    {
                        int rangeBottom = _targetRow + rowCount - 1;
                        int rangeRight = _targetColumn + columnCount - 1;
                        if(filter._rangeRef.IsOverlapped(_targetRow, _targetColumn, rangeBottom, rangeRight) ||
                           Action == Actions.MoveColumn && filter._rangeRef.IsIntersected(_targetRow, _targetColumn, rangeBottom, rangeRight))
                        {
                            var newFilter = backupTargetWorksheet.CreateAutoFilter(filter._rangeRef.Row, filter._rangeRef.Column, filter._rangeRef.Row2, filter._rangeRef.Column2);
                            if(newFilter != null)
                            {
                                filter.CopyTo(newFilter);
                            }
                        }
                    }
                }
            }

            // Without overlap the destination and the source are backed up separately: the
            // destination first into the backup target sheet, then the source into the backup
            // source sheet.
            if(!overlapping)
            {
                if(!_ignoreTargetSheet)
                {
                    // Full-axis destination spans become -1 markers: on a 100 row sheet,
                    // actionRowCount 100 gives targetRow = actionRowCount = -1.
                    if(targetWorksheet.RowCount == actionRowCount)
                    {
                        targetRow = actionRowCount = -1;
                    }
                    if(targetWorksheet.ColumnCount == actionColumnCount)
                    {
                        targetColumn = actionColumnCount = -1;
                    }

                    if(targetWorksheet == sourceWorksheet)
                    {
                        // On one sheet the same sparkline map is passed both to the destination
                        // backup and to the source CopyInternal further down.
                        copiedSparklineGroups = new Dictionary<SparklineGroup, SparklineGroup>();
                    }

                    // If the destination backup fails, the source is not backed up and both
                    // outputs stay empty.
                    if(!BackupTargeRefenrece(targetWorksheet, targetRow, targetColumn, actionRowCount, actionColumnCount, manipulationOptions, backupTargetWorksheet, copyType, out var refs, copiedSparklineGroups))
                    {
                        return;
                    }

                    if(manipulationOptions.HasFlag(ManipulationOptions.IsByRow) && targetWorksheet.IsBindingData())
                    {
                        _backupDataColumns = targetWorksheet.DataManager._columns?.Clone(false);
                    }

                    backupReferences = refs;
                }

                // The backup source sheet is sized like the source, header and footer panes
                // included, so cells can be copied to the same coordinates.
                backupSourceWorksheet.ColumnCount = sourceWorksheet.ColumnCount;
                backupSourceWorksheet.RowCount = sourceWorksheet.RowCount;

                backupSourceWorksheet._columnHeader.RowCount = sourceWorksheet._columnHeader._rowCount;
                backupSourceWorksheet._columnFooter.RowCount = sourceWorksheet._columnFooter._rowCount;
                backupSourceWorksheet._rowHeader.ColumnCount = sourceWorksheet._rowHeader._columnCount;

                // Source spans covering a whole axis become -1 markers before the copy.
                if(sourceWorksheet.RowCount == sourceRowCount)
                {
                    row = sourceRowCount = -1;
                }

                if(sourceWorksheet.ColumnCount == sourceColumnCount)
                {
                    column = sourceColumnCount = -1;
                }

                // header유지.
                CopyRows(sourceWorksheet, row, sourceRowCount, backupSourceWorksheet, false);

                // When shapes are part of a source clearing backup and a shape lies in the working
                // rectangle of the source sheet, the column settings of the working columns are
                // copied too, and the default row and column axis data of the source layout are
                // assigned to the backup.
                if(this.ClearSource && manipulationOptions.HasFlag(ManipulationOptions.Shapes))
                {
                    // The working rectangle comes from the stored fields, with -1 starts widened
                    // to the whole sheet axis.
                    int workingRow = _row, workingColumn = _column, workingRowCount = _rowCount, workingColumnCount = _columnCount;
                    if(workingRow < 0)
                    {
                        workingRow = 0;
                        workingRowCount = sourceWorksheet.RowCount;
                    }
                    if(workingColumn < 0)
                    {
                        workingColumn = 0;
                        workingColumnCount = sourceWorksheet.ColumnCount;
                    }
                    int workingBottom = workingRow + workingRowCount - 1, workingRight = workingColumn + workingColumnCount - 1;
                    if(workingBottom >= 0 && workingRight >= 0)
                    {
                        if(this.targetWorksheet._drawing.IsContainsShape(workingRow, workingColumn, workingBottom, workingRight, QueryShapeType.All))
                        {
                            sourceWorksheet._layoutManager.CopyEntireAxis(-1, workingColumn, backupSourceWorksheet._layoutManager, 0, workingColumn, 0, workingColumnCount);

                            backupSourceWorksheet._layoutManager._rowAxis._defaultAxisData = sourceWorksheet._layoutManager._rowAxis._defaultAxisData;
                            backupSourceWorksheet._layoutManager._columnAxis._defaultAxisData = sourceWorksheet._layoutManager._columnAxis._defaultAxisData;
                        }
                    }
                }

                // The source cells go to the same coordinates on the backup source sheet, so undo
                // can copy them straight back.
                var expressionData = AdjustExpressionData.Create(AdjustType.CopyFromOtherSheet, sourceWorksheet, backupSourceWorksheet);
                _ = sourceWorksheet.CopyInternal(row,
                                                 column,
                                                 row,
                                                 column,
                                                 sourceRowCount,
                                                 sourceColumnCount,
                                                 manipulationOptions,
                                                 ref expressionData,
                                                 backupSourceWorksheet,
                                                 false,
                                                 false,
                                                 copyType,
                                                 copiedSparklineGroups);

                // The source filter is copied into the backup source sheet when it overlaps the
                // source rectangle, or, on one sheet, when a table under the shifted source meets
                // it.
                var sourceFilter = sourceWorksheet.AutoFilter;
                if(sourceFilter != null)
                {
                    if(sourceFilter._rangeRef.IsOverlapped(row, column, sourceBottom, sourceRight) ||
                        ((sourceWorksheet == targetWorksheet) && IsTableFilterIntersected(targetWorksheet, sourceFilter, row, column, sourceBottom, sourceRight, _targetRow - row, _targetColumn - column)))
                    {
                        var newfilter = backupSourceWorksheet.CreateAutoFilter(sourceFilter._rangeRef.Row, sourceFilter._rangeRef.Column, sourceFilter._rangeRef.Row2, sourceFilter._rangeRef.Column2);
                        sourceFilter.CopyTo(newfilter);
                    }
                }
                // Records the copied source rectangle; Undo and ExecuteUndo copy it back and
                // invalidate it.
                backupSourceReference = new Reference(row, column, row + sourceRowCount - 1, column + sourceColumnCount - 1);
            }

            // Connector data of every drawing object on the source is collected into
            // _connectionStates, which ExecuteUndo restores.
            if((manipulationOptions & ManipulationOptions.Shapes) != 0)
            {
                var drawingObjects = sourceWorksheet.Drawing._drawingObjects;
                int drawingObjectCount = drawingObjects.Length;
                var drawing = sourceWorksheet.Drawing;
                for(int i = 0; i < drawingObjectCount; i++)
                {
                    drawing.CollectConnectorStateData(ref _connectionStates, drawingObjects._innerArray[i]._cNvPr._name);
                }
            }
        }
        else if(!_ignoreTargetSheet)
        {
            // Non-clearing actions back up only the destination. A span collapses to -1 only when
            // it covers the full axis on both sheets and both origins are 0, as when rows 0 to 99
            // of a 100 row sheet are copied to row 0 of another 100 row sheet.
            if(actionRowCount != 0 || actionColumnCount != 0)
            {
                if(targetWorksheet.RowCount == actionRowCount && sourceWorksheet.RowCount == actionRowCount && targetRow == 0 && _row == 0)
                {
                    targetRow = actionRowCount = -1;
                }
                if(targetWorksheet.ColumnCount == actionColumnCount && sourceWorksheet.ColumnCount == actionColumnCount && targetColumn == 0 && _column == 0)
                {
                    targetColumn = actionColumnCount = -1;
                }

                // Copies with CopyType.General; a successful copy becomes the output list.
                if(BackupTargeRefenrece(targetWorksheet, targetRow, targetColumn, actionRowCount, actionColumnCount, manipulationOptions, backupTargetWorksheet, GrapeCity.Spreadsheet.Worksheet.CopyType.General, out var refs, copiedSparklineGroups))
                {
                    backupReferences = refs;
                }
            }
        }
    }

    /// <summary>
    /// Destination ranges for column width backups; the base returns _references, which can be
    /// null.
    /// </summary>
    internal virtual Reference[] GetTargetReferences(Worksheet targetWorksheet) => _references;

    /// <exclude />
    internal bool BackupTargeRefenrece(Worksheet targetWorksheet, int backupRow, int backupColumn, int backupRowCount, int backupColumnCount,
                                       ManipulationOptions manipulationOptions,
                                       Worksheet backupTargetWorksheet, Worksheet.CopyType copyType,
                                       Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups)
    {
        // Row settings for the backed-up rows are copied to the backup sheet before its cells.
        CopyRows(targetWorksheet, backupRow, backupRowCount, backupTargetWorksheet, false);

        // Values imply Formulas, so the backup holds the formulas behind the values it saves;
        // ExecuteUndo applies the same rule to its restore options.
        if((manipulationOptions & ManipulationOptions.Values) != 0)
        {
            manipulationOptions |= ManipulationOptions.Formulas;
        }

        var expressionData = AdjustExpressionData.Create(AdjustType.CopyFromOtherSheet, targetWorksheet, backupTargetWorksheet);
        // Unless _pasteType equals the single value tested here, the backup copies with
        // PasteType.All whatever kind of paste is being undone; ExecuteUndo uses the same rule
        // when copying back.
        var workingResult = targetWorksheet.CopyInternal(backupRow,
                                      backupColumn,
                                      backupRow,
                                      backupColumn,
                                      backupRowCount,
                                      backupColumnCount,
                                      manipulationOptions,
                                      ref expressionData,
                                      backupTargetWorksheet,
                                      false,
                                      false,
                                      copyType,
                                      copiedSparklineGroups,
                                      pasteType: _pasteType != (PasteType)0x7ffffffc ? PasteType.All : _pasteType)
                                      .Result;

        // Pivot tables within the rectangle are backed up as well; the bottom-right corner is
        // passed in the parameters that are named as counts.
        this.BackupPivotTables(targetWorksheet, backupTargetWorksheet, backupRow, backupColumn, backupRow + backupRowCount - 1, backupColumn + backupColumnCount - 1, manipulationOptions);
        return workingResult.Success;
    }
    /// <exclude />
    internal virtual void BackupPivotTables(Worksheet worksheet, Worksheet backupWorksheet, int backupRow, int backupColumn, int backupRowCount, int backupColumnCount, ManipulationOptions manipulationOptions) => CopyPivotTables(worksheet, backupWorksheet, backupRow, backupColumn, backupRowCount, backupColumnCount, manipulationOptions, false, true);
    /// <exclude />
    internal virtual bool BackupTargeRefenrece(Worksheet targetWorksheet, int backupRow, int backupColumn, int backupRowCount, int backupColumnCount,
                                   ManipulationOptions manipulationOptions,
                                   Worksheet backupTargetWorksheet, Worksheet.CopyType copyType, out List<Reference> backupReferences, Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups)
    {
        // Copies one rectangle and reports it in backupReferences, which stays empty when the copy
        // fails.
        backupReferences = new List<Reference>();

        // When pasting beyond the sheet edge is enabled, the rectangle is clipped to the sheet: a
        // 100 row sheet with backupRow 95 and backupRowCount 10 keeps 100 - 95 = 5 rows.
        if(targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled)
        {
            if(backupRow + backupRowCount > targetWorksheet.RowCount)
            {
                backupRowCount = targetWorksheet.RowCount - backupRow;
            }

            if(backupColumn + backupColumnCount > targetWorksheet.ColumnCount)
            {
                backupColumnCount = targetWorksheet.ColumnCount - backupColumn;
            }
        }

        if(this.BackupTargeRefenrece(targetWorksheet, backupRow, backupColumn, backupRowCount, backupColumnCount,
           manipulationOptions, backupTargetWorksheet, copyType, copiedSparklineGroups))
        {
            // The recorded rectangle uses the clipped counts, so undo restores exactly what was
            // copied.
            backupReferences.Add(new Reference(backupRow, backupColumn, backupRow + backupRowCount - 1, backupColumn + backupColumnCount - 1));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records the table and pivot table counters that copying can advance; Undo writes them back
    /// through RestoreWorkbookState before ExecuteUndo restores the cells.
    /// </summary>
    private protected void SaveWorkbookState(Workbook workbook)
    {
        _lastestPivotTableId = workbook.LatestPivotTableId;
        _lastestTableId = workbook._latestTableId;
        _tableGeneratedSuffixNumber = workbook._tableGeneratedSuffixNumber;
        _copiedTable = workbook._copiedTable;
    }

    /// <summary>
    /// Inverse of SaveWorkbookState, field for field.
    /// </summary>
    private protected void RestoreWorkbookState(Workbook workbook)
    {
        workbook._copiedTable = _copiedTable;
        workbook._latestTableId = _lastestTableId;
        workbook.LatestPivotTableId = _lastestPivotTableId;
        workbook._tableGeneratedSuffixNumber = _tableGeneratedSuffixNumber;
    }

    /// <exclude />
    protected internal override void SaveUndoStateCore()
    {
        // Each save starts with an empty shape list, and CreateExecutionResult deletes any backup
        // sheets left from an earlier save.
        _newShapes = new(0);

        CreateExecutionResult();

        var targetWorksheet = _targetWorksheet;
        // Backups always include conditional formatting and never the dependency options;
        // ExecuteUndo builds the same set when restoring, so the two expressions must change
        // together.
        var backupOptions = (ManipulationOptions | ManipulationOptions.ConditionalFormatting) & ~ManipulationOptions.AllDependencies;
        var sourceWorksheet = this.targetWorksheet;

        Worksheet backupWorksheet = null;
        bool? skipFinalizing = null;
        if(!_ignoreTargetSheet)
        {
            // The destination backup lives in a new IO workbook with one sheet named like the
            // destination.
            var backupBook = targetWorksheet._workbookSet._factory.CreateIOWorkbook(targetWorksheet.Workbook, null);
            backupWorksheet = backupBook._worksheets.Add(targetWorksheet.Name, -1, WorksheetType.Worksheet);

            if(Action == COPY_SHEET_ACTION)
            {
                // 데이터가 변경되는것을 막기위하여 Normal 스타일만 Copy!
                var normalStyleId = sourceWorksheet.Workbook._styles.GetStyleId(BuiltInStyle.Normal);
                // The Normal style data is read from the source workbook's style storage and set
                // as the backup workbook's Normal style.
                var workbookStyleStorage = sourceWorksheet.Workbook._styles._workbookStyleStorage;
                var namedData = workbookStyleStorage._namedStyleDatas.Get(normalStyleId);
                var format = new StyleFormat(workbookStyleStorage, ref namedData._styleData);
                backupBook._styles.Modify(BuiltInStyle.Normal, format, false);
            }

            var backupWorkbookSet = backupWorksheet.Workbook.WorkbookSet;
            var calcEngine = backupWorkbookSet._calcEngine;
            // Calculation in the backup workbook set is manual, and processing of untouched
            // expression ranges is suspended until the resume call at the end of this method,
            // which receives the returned flag.
            calcEngine.Calculation = Calculation.Manual;
            skipFinalizing = calcEngine.SuspendProcessingUntouchedExpressionRanges();

            // The backup sheet takes the destination's size and its column header, row header and
            // column footer sizes, so cell and pane coordinates match.
            backupWorksheet.SetColumnCount(targetWorksheet.ColumnCount, false);
            backupWorksheet.SetRowCount(targetWorksheet.RowCount, false);
            backupWorksheet._columnHeader.RowCount = targetWorksheet._columnHeader._rowCount;
            backupWorksheet._rowHeader.ColumnCount = targetWorksheet._rowHeader._columnCount;
            backupWorksheet._columnFooter.RowCount = targetWorksheet._columnFooter._rowCount;
        }

        // The source backup is created even when the destination is ignored; on a single sheet it
        // is the destination backup itself.
        _backupSourceWorksheet = this.CreateBackupSourceWorksheet(targetWorksheet, sourceWorksheet, backupWorksheet);

        switch(this.Action)
        {
            // backup target worksheet cells
            case COPY_SHEET_ACTION:
            // Reference based actions back up each reference in place: widened references that
            // intersect are merged first, then each merged range is copied with source and
            // destination at the same coordinates.
            case Actions.Clear:
            case Actions.Merge:
            case Actions.RemoveHyperlinks:

                int count;

                // Without references these actions take no backup.
                if(this._references == null || (count = this._references.Length) <= 0)
                {
                    break;
                }

                Reference[] worksheetRanges;

                _backupTargetRefs = new List<Reference[]>();
                MergeBackupRanges(targetWorksheet, this._references, out worksheetRanges, this.Action);

                count = worksheetRanges.Length;

                for(int i = 0; i < count; i++)
                {
                    var workSheetRange = worksheetRanges[i];

                    int workSheetRangeColumnCount = workSheetRange.ColumnCount;
                    int workSheetRangeRowCount = workSheetRange.RowCount;
                    int workSheetRangeRow = workSheetRange.Row;
                    int workSheetRangeColumn = workSheetRange.Column;

                    int rangeRow = workSheetRange.Row;
                    int rangeColumn = workSheetRange.Column;

                    // Source and destination coordinates are equal because these actions work in
                    // place; the source reference output is discarded.
                    this.CopyBackupRange(targetWorksheet, sourceWorksheet, backupWorksheet, rangeRow, rangeColumn, workSheetRangeRow, workSheetRangeColumn, workSheetRangeRowCount, workSheetRangeColumnCount, backupOptions, out var _, out var backupReferences, ref _backupSourceWorksheet);

                    // 만약 Manipulation에 formatting이 있을때는 composite값을 가진 Reference들도 따로 처리해야 한다.
                    if((backupOptions & ManipulationOptions.Formatting) != 0 && backupReferences.Count > 0)
                    {
                        // Each backed-up rectangle is clipped to the accessible area, and its
                        // table states are stored in _tableStates for ExecuteUndo to reapply.
                        int compRefCount = backupReferences.Count;
                        for(int k = 0; k < compRefCount; k++)
                        {
                            var reference = backupReferences[k];
                            this.targetWorksheet.RefineAccessibleRangeReference(ref reference);
                            Command.CollectTableStates(this.targetWorksheet, reference, ref _tableStates, true);
                        }
                    }

                    // One array per merged range keeps _backupTargetRefs aligned with the merged
                    // ranges.
                    _backupTargetRefs.Add(backupReferences.ToArray());
                }


                break;
            case Actions.RemoveDuplicates:
                {
                    // RemoveDuplicates backs up its single rectangle in place, then records table
                    // states the same way as the reference based actions.
                    CopyBackupRange(targetWorksheet, sourceWorksheet, backupWorksheet, this._row, this._column, this._row, this._column, this._rowCount, this._columnCount, backupOptions, out var _, out var backupReferences, ref _backupSourceWorksheet);

                    if((backupOptions & ManipulationOptions.Formatting) != 0 && backupReferences.Count > 0)
                    {
                        int compRefCount = backupReferences.Count;
                        for(int k = 0; k < compRefCount; k++)
                        {
                            var reference = backupReferences[k];
                            this.targetWorksheet.RefineAccessibleRangeReference(ref reference);
                            Command.CollectTableStates(this.targetWorksheet, reference, ref _tableStates, true);
                        }
                    }

                    _backupTargetRefs = new List<Reference[]>();
                    _backupTargetRefs.Add(backupReferences.ToArray());
                }
                break;
            // just copy target worksheet setting information
            default:
                // Copy, move and paste actions back up one destination and one source rectangle;
                // each list gets one entry, keeping their indices paired for undo.
                _backupTargetRefs = new List<Reference[]>();
                _backupSourceRefs = new List<Reference>();
                CopyBackupRange(targetWorksheet, sourceWorksheet, backupWorksheet, _row, _column, _targetRow, _targetColumn, _rowCount, _columnCount, backupOptions, out var backupSourceReference, out var backupReference, ref _backupSourceWorksheet);

                _backupTargetRefs.Add(backupReference.ToArray());
                _backupSourceRefs.Add(backupSourceReference);

                break;
        }

        if(skipFinalizing.HasValue)
        {
            // Ends the suspension begun above, passing back the value it returned.
            var workbookSet = backupWorksheet.Workbook.WorkbookSet;
            workbookSet._calcEngine.ResumeProcessingUntouchedExpressionRanges(skipFinalizing.Value, false, false, false);
        }
    }

    /// <summary>
    /// Only used to remove pivottable if pastelink sheet and if Manipulation is Contents|Format.
    /// So don't remove it at other pasting at some operation.
    /// </summary>
    protected virtual bool CanRemovePivotTableAtTargetRange() => true;

    /// <summary>
    /// Copies pivot tables between sheets for backup and restore. With Contents, pivot tables in
    /// the range are recreated on targetWorksheet unless another pivot table already lies at their
    /// location there, and the new tables are returned. With Formats only, pivot styles are
    /// recorded by name on backup and reapplied on undo, and null is returned; null also comes back
    /// when nothing was copied.
    /// </summary>
    internal List<PivotTable> CopyPivotTables(Worksheet worksheet, Worksheet targetWorksheet, int row, int column, int row2, int column2, ManipulationOptions manipulationOptions, bool undo, bool isSaveUndoState)
    {
        var temp = (BaseManipulationOptions)manipulationOptions;

        // The range is clipped to the accessible area of the sheet first.
        worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
        var targetActionManager = targetWorksheet._actionManager;
        if((temp & BaseManipulationOptions.Contents) == BaseManipulationOptions.Contents)
        {
            //해당 시트안에 있는 pivottable을 찾는다.
            var pivotTables = worksheet._actionManager.QueryObjects<PivotTable>(row, column, row2, column2, false, ActionObserverType.PivotTable, out var count);

            //Do not paste if any table exists at target pivot location.
            var shouldPaste = new List<PivotTable>();
            // A pivot table is skipped when the target sheet already holds a pivot table over its
            // location.
            for(int i = 0; i < count; i++)
            {
                var pivotTable = (SpreadsheetPivotTable)pivotTables[i];
                var pivotLocation = pivotTable._location;
                targetActionManager.QueryObjects<PivotTable>(pivotLocation.Row, pivotLocation.Column,
                    pivotLocation.Row2, pivotLocation.Column2, true, ActionObserverType.PivotTable, out var count2);
                if(count2 == 0)
                {
                    shouldPaste.Add(pivotTable);
                }
            }

            if(shouldPaste.Count > 0)
            {
                // The returned list is read by index together with shouldPaste, so entry i is the
                // copy of shouldPaste[i].
                var newpivotcaches = worksheet.CopyPivotTableCacheDefinitions(shouldPaste, targetWorksheet);
                for(int i = 0; i < newpivotcaches.Count; i++)
                {
                    var oldPivotTable = (SpreadsheetPivotTable)shouldPaste[i];
                    var newPivotTable = (SpreadsheetPivotTable)newpivotcaches[i];

                    //기존 pivot table의 내용을 새로운 pivottable에 copy한다.
                    oldPivotTable.CopyTo(newPivotTable);
                    //새로운 pivottable을 pivot table List에 추가한다.
                    targetWorksheet.PivotTables.Add(newPivotTable);
                    //새로운 pivottable을 pivot cache에 추가한다.
                    newPivotTable.PivotCache.AddPivotTable(newPivotTable);

                    if(isSaveUndoState)
                    {
                        // Only the backup copy is generated here; on undo the callers generate the
                        // returned tables themselves.
                        newPivotTable.Generate(false);
                    }
                }

                return newpivotcaches;
            }
        }
        else if((temp & BaseManipulationOptions.Formats) == BaseManipulationOptions.Formats)
        {
            PivotTable[] pivotTables;
            if(!undo)
            {
                pivotTables = worksheet._actionManager.QueryObjects<PivotTable>(row, column, row2, column2, false, ActionObserverType.PivotTable, out var count);
                // Created once and reused; Dictionary.Add requires each pivot table name to be new
                // to it.
                _pivotTableStyles ??= new Dictionary<string, TableStyle>(count);
                for(int i = 0; i < count; i++)
                {
                    var pivotTable = (SpreadsheetPivotTable)pivotTables[i];
                    _pivotTableStyles.Add(pivotTable._name, pivotTable.TableStyleInternal);
                }
            }
            else
            {
                pivotTables = targetWorksheet._actionManager.QueryObjects<PivotTable>(row, column, row2, column2, false, ActionObserverType.PivotTable, out var count);
                for(int i = 0; i < count; i++)
                {
                    var pivotTable = (SpreadsheetPivotTable)pivotTables[i];
                    // Only pivot tables recorded on backup get their style back; the others keep
                    // theirs.
                    if(_pivotTableStyles.TryGetValue(pivotTable._name, out var style))
                    {
                        pivotTable.TableStyleInternal = style;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Widens each reference of the command for the action and merges widened ranges that
    /// intersect, chains included. The result is empty when the command has no references.
    /// </summary>
    private void MergeBackupRanges(Worksheet worksheet, Reference[] references, out Reference[] mergedReferences, Actions action)
    {
        var result = new List<Reference>();

        if(this._references != null)
        {
            int count;
            if((count = this._references.Length) > 0)
            {
                mergedReferences = new Reference[count];
                Reference item;

                // Each reference is widened with expand set to true, the same widening used for
                // destination backups.
                for(int i = 0; i < count; i++)
                {
                    item = _references[i];
                    int columnCount = item.ColumnCount;
                    int rowCount = item.RowCount;
                    int row = item.Row;
                    int column = item.Column;

                    ExpandBackupRange(worksheet, ref row, ref column, ref rowCount, ref columnCount, action, true);
                    mergedReferences[i] = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);
                }

                int index = 0;

                // Each surviving range absorbs every later range it intersects. After a union, j
                // is reset so the scan restarts at index + 1, since the grown range can now meet
                // ranges already passed: ranges of rows 1 to 2, 5 to 6 and 2 to 5 merge in two
                // passes into rows 1 to 6.
                while(index < count)
                {
                    item = mergedReferences[index];
                    if(item.IsEmpty())
                    {
                        index++;
                        continue;
                    }

                    for(int j = index + 1; j < count; j++)
                    {
                        ref var item2 = ref mergedReferences[j];
                        if(!item2.IsEmpty() && item2.IsIntersected(ref item))
                        {
                            item.Union(item2);

                            // Absorbed ranges are emptied so the outer loop skips them.
                            mergedReferences[j] = Reference.Empty;

                            j = index;
                        }
                    }

                    result.Add(item);
                    index++;
                }
            }
        }

        mergedReferences = result.ToArray();
    }

    /// <exclude />
    protected override void OnRefineInputData()
    {
        // Captures the selection that undo and redo restore; with _ignoreTargetSheet nothing is
        // captured.
        if(_ignoreTargetSheet)
        {
            return;
        }

        var worksheet = _targetWorksheet;
        int activePane = worksheet._view._activePane;
        _activePane = activePane;

        switch(Action)
        {
            case Actions.Copy:
            case Actions.Move:
                // For copy and move the saved selection is the pasted area, not the current
                // selection.
                _selection.ClearSelections();
                // A single source cell pasted onto a merged cell selects the whole merge with its
                // top-left as active cell.
                if(_rowCount == 1 && _columnCount == 1 && worksheet._layoutManager.FindMergedCell(_targetRow, _targetColumn, out var mergedCell))
                {
                    _selection.AddSelection(mergedCell.Row, mergedCell.Column, mergedCell.Row2, mergedCell.Column2);
                    _selection.SetActiveCell(mergedCell.Row, mergedCell.Column);
                    return;
                }

                int rowCount, columnCount;
                if(_transpose)
                {
                    (rowCount, columnCount) = (_columnCount, _rowCount);
                }
                else
                {
                    (rowCount, columnCount) = (_rowCount, _columnCount);
                }

                // Whole-axis sources select whole rows or columns at the target; explicit extents
                // are clipped to the sheet. On a 100 row sheet, target row 95 with 10 rows selects
                // rows 95 to min(99, 104) = 99.
                if(_row < 0)
                {
                    if(_column < 0)
                    {
                        _selection.AddSelection(-1, -1, -1, -1);
                    }
                    else
                    {
                        _selection.AddSelection(-1, _targetColumn, -1, Math.Min(_targetWorksheet.ColumnCount - 1, _targetColumn + columnCount - 1));
                    }
                }
                else if(_column < 0)
                {
                    _selection.AddSelection(_targetRow, -1, Math.Min(_targetWorksheet.RowCount - 1, _targetRow + rowCount - 1), -1);
                }
                else
                {
                    _selection.AddSelection(_targetRow, _targetColumn, Math.Min(_targetWorksheet.RowCount - 1, _targetRow + rowCount - 1), Math.Min(_targetWorksheet.ColumnCount - 1, _targetColumn + columnCount - 1));
                }

                // The active cell stays where the view has it.
                worksheet._view.GetActiveCell(out var activeRow, out var activeColumn);
                _selection.SetActiveCell(activeRow, activeColumn);
                break;
            case Actions.Clear:
            case Actions.RemoveHyperlinks:
                // Clear and hyperlink removal keep a selection already set and otherwise take a
                // clone of the active pane's.
                if(_selection.IsEmpty())
                {
                    _selection = worksheet._view._selections[activePane].Clone();
                }
                break;
            case Actions.RemoveDuplicates:
                _selection.ClearSelections();
                // RemoveDuplicates selects its own rectangle.
                _selection.AddSelection(_row, _column, _row + _rowCount - 1, _column + _columnCount - 1);
                worksheet._view.GetActiveCell(out var currentRow, out var currentColumn);
                _selection.SetActiveCell(currentRow, currentColumn);
                break;
            default:
                // Other actions save a clone of the active pane's selection.
                _selection = worksheet._view._selections[activePane].Clone();
                break;
        }
    }

    /// <summary>
    /// Picks where the source backup goes: the destination backup itself on one sheet, a second
    /// sheet in the backup workbook when both sheets share a workbook, or a sheet in a new IO
    /// workbook within the backup's workbook set otherwise. When the destination is ignored, a
    /// standalone IO workbook is created.
    /// </summary>
    internal Worksheet CreateBackupSourceWorksheet(Worksheet targetWorksheet, Worksheet sourceWorksheet, Worksheet backupTargetWorksheet)
    {
        Worksheet workingSourceWorksheet = null;
        if(!_ignoreTargetSheet)
        {
            if(sourceWorksheet == targetWorksheet)
            {
                workingSourceWorksheet = backupTargetWorksheet;
            }
            else if(sourceWorksheet._workbook == targetWorksheet._workbook)
            {
                workingSourceWorksheet = backupTargetWorksheet._workbook._worksheets.Add(sourceWorksheet.Name, -1, WorksheetType.Worksheet);
            }
            else
            {
                var book = backupTargetWorksheet._workbookSet._factory.CreateIOWorkbook(sourceWorksheet._workbook, backupTargetWorksheet._workbookSet);
                workingSourceWorksheet = book._worksheets.Add(sourceWorksheet.Name, -1, WorksheetType.Worksheet);
            }
        }
        else
        {
            var book = sourceWorksheet._workbookSet._factory.CreateIOWorkbook(sourceWorksheet.Workbook, null);
            workingSourceWorksheet = book._worksheets.Add(sourceWorksheet.Name, -1, WorksheetType.Worksheet);
        }

        return workingSourceWorksheet;
    }

    /// <summary>
    /// Tests whether any table in the given rectangle meets the filter range shifted back by the
    /// move offset. Negative starts widen to the whole sheet axis. With a row offset of 3, a filter
    /// over rows 10 to 20 is tested as rows 7 to 17.
    /// </summary>
    private bool IsTableFilterIntersected(Worksheet worksheet, AutoFilter filter, int row, int column, int row2, int column2, int rowOffset, int columnOffset)
    {
        if(row < 0)
        {
            row = 0;
            row2 = worksheet.RowCount - 1;
        }

        if(column < 0)
        {
            column = 0;
            column2 = worksheet.ColumnCount - 1;
        }

        // Tables are found through the action manager over the source rectangle; the filter is
        // shifted again for every table tested.
        RTree<ActionNode>.RTreeNode[] foundTables = worksheet._actionManager.QueryObjectRanges(row, column, row2, column2, true, ActionObserverType.Table, out var actionCount);
        if(actionCount != 0)
        {
            int q = 0;
            do
            {
                Reference targetRef = filter._rangeRef;
                targetRef = targetRef.Translate(-rowOffset, -columnOffset);
                if(foundTables[q].IntersectWith(targetRef.Column, targetRef.Row, targetRef.Column2, targetRef.Row2))
                {
                    return true;
                }
            }
            while(++q < actionCount);
        }

        return false;
    }

    /// <summary>
    /// Deletes the backup sheets of the previous save and clears the fields. The source backup is
    /// deleted only when it is a different object from the destination backup, because on one sheet
    /// they are the same sheet.
    /// </summary>
    private protected void CreateExecutionResult()
    {
        if(this._backupSourceWorksheet != null && _backupSourceWorksheet != _backupTargetWorksheet)
        {
            this._backupSourceWorksheet.Delete(true);
        }
        this._backupSourceWorksheet = null;

        if(_backupTargetWorksheet != null)
        {
            this._backupTargetWorksheet.Delete(true);
            _backupTargetWorksheet = null;
        }
    }

    /// <exclude />
    public override CommandResult Undo(bool fireEvent = true)
    {
        // book holds the destination sheet in this method.
        var book = this._targetWorksheet;

        bool drawingObjectChanged = false, hasFilterBackup = false;
        var invalidateCategory = ActionCategory.General;

        if(!_ignoreTargetSheet)
        {
            var workbook = book._workbook;
            // The counters go back first; bound data columns are restored from a clone, so the
            // stored copy itself is never handed to the data manager.
            RestoreWorkbookState(workbook);

            if(_backupDataColumns is not null && book.IsBindingData())
            {
                book.DataManager._columns = _backupDataColumns.Clone(false);
            }
        }

        // ExecuteUndo copies the backups back and reports through its ref parameters whether
        // shapes changed, which categories to invalidate and whether a filter backup was in filter
        // mode.
        var success = ExecuteUndo(ref drawingObjectChanged, ref invalidateCategory, ref hasFilterBackup);

        if(!_ignoreTargetSheet)
        {
            var workbookSet = book._workbookSet;

            var backupTargetRefs = this._backupTargetRefs;
            var backupSourceRefs = ClearSource ? _backupSourceRefs : null;
            int count = backupTargetRefs.Count;

            if(success)
            {
                // On success, formulas that depend on the restored ranges are updated with the
                // dependents captured during execution; source rectangles are passed only for
                // source clearing actions.
                Command.UpdateDependentFormulas(this.targetWorksheet, _targetWorksheet, ClearSource ? _backupSourceRefs : null, _backupTargetRefs, ref _dependentCells, ref _dependentObjects, ref _dependentDefinedNames, null);
            }

            if(this._addSelections)
            {
                // The saved selection is written into the active pane.
                book._view._selections[book._view._activePane] = _selection.Clone();
            }

            for(int i = 0; i < count; i++)
            {
                var references = backupTargetRefs[i];

                if(workbookSet._isUIManagerAttached)
                {
                    for(int j = 0; j < references.Length; j++)
                    {
                        var reference = references[j];
                        int row = reference.Row;
                        int column = reference.Column;
                        // Whole-axis rectangles, sheets with automatic row height off and filtered
                        // backups invalidate with AutoFitChanged; otherwise shape changes choose
                        // AutoFilter | TableHeader, and everything else ColumnSetting.
                        var actionCategory = (row < 0 || column < 0 || !book._workbook.CompatibleFeatures.AutoRowHeight || hasFilterBackup) ?
                                              ActionCategory.AutoFitChanged :
                                              drawingObjectChanged ? ActionCategory.AutoFilter | ActionCategory.TableHeader : ActionCategory.ColumnSetting;

                        if(this._addSelections)
                        {
                            actionCategory |= ActionCategory.Selection;
                        }

                        // Negative bounds are sent as -1 to mark whole rows or columns.
                        workbookSet._uiManager.QueueInvalidate(book, row < 0 ? -1 : row, column < 0 ? -1 : column, row < 0 ? -1 : reference.Row2,
                                                               column < 0 ? -1 : reference.Column2, actionCategory | invalidateCategory, null);
                    }

                    if(backupSourceRefs is not null)
                    {
                        // The source rectangle with the same index is invalidated on the source
                        // sheet under the same category rules.
                        int row = backupSourceRefs[i].Row;
                        int column = backupSourceRefs[i].Column;
                        var actionCategory = (row < 0 || column < 0 || !this.targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight || hasFilterBackup) ?
                                              ActionCategory.AutoFitChanged
                                              : drawingObjectChanged ? ActionCategory.AutoFilter | ActionCategory.TableHeader : ActionCategory.ColumnSetting;

                        workbookSet._uiManager.QueueInvalidate(this.targetWorksheet, row < 0 ? -1 : row, column < 0 ? -1 : column, row < 0 ? -1 : this._backupSourceRefs[i].Row2,
                                column < 0 ? -1 : this._backupSourceRefs[i].Column2, actionCategory | invalidateCategory, null);
                    }
                }
            }

            if(workbookSet._isUIManagerAttached)
            {
                var uiManager = workbookSet._uiManager;
                // Pending data change notices are released, and on success a cell state event is
                // raised.
                uiManager.ResumeDataChanged(false, true, true);

                if(success)
                {
                    var stateArgs = CreateCellStateEventArgs(invalidateCategory);
                    uiManager.OnStateChanged(stateArgs);
                }
            }

            if(success)
            {
                Reference[] selectionResultRefs;

                // 만약 워크시트가 현재 AutoRowHeight off이면 리턴
                if(ClearSource && !book._workbook.CompatibleFeatures.AutoRowHeight)
                {
                    // With automatic row height off, row settings of the destination are copied
                    // back from the backup after a source clearing action: for rectangle actions
                    // the target rows over _rowCount rows, or every row for a whole-column source;
                    // for reference actions the rows of each reference.
                    var refs = this._references;
                    if(refs is null)
                    {
                        if(!this._ignoreAutoFitRow)
                        {
                            int backupRow, backupRowCount;
                            if(this._row == -1)
                            {
                                (backupRow, backupRowCount) = (-1, -1);
                            }
                            else
                            {
                                backupRow = this._targetRow;
                                backupRowCount = this._rowCount;
                            }

                            CopyRows(this._backupTargetWorksheet, backupRow, backupRowCount, book, false);
                        }
                    }
                    else if(!book._workbook.CompatibleFeatures.AutoRowHeight)
                    {
                        for(int iref = 0, iref_Length = refs.Length; iref < iref_Length; iref++)
                        {
                            var range = refs[iref];
                            CopyRows(this._backupTargetWorksheet, range.Row, range.RowCount, book, false);
                        }
                    }
                }

                // The result selects the saved selection, or the references when the saved
                // selection is empty, with the saved active cell.
                var activeCell = new CellReference(_selection._activeRow, _selection._activeColumn);
                selectionResultRefs = _selection._selectionLength != 0 ? this._selection.ExtractSelections() : this._references;

                return new CommandResult(true, CommandActions.SelectScroll, _targetWorksheet, selectionResultRefs, activeCell) { TriggerVolatileCells = true };
            }

            return CommandResult.Failed;
        }

        // Without a destination sheet only the success flag is reported.
        return success ? CommandResult.Succeed : CommandResult.Failed;
    }

    /// <summary>
    /// Font, fill, alignment, comment and style state are always reported; number format,
    /// sparkline, outline, merged cell and table state follow the flags in category.
    /// ActiveCellChanged compares the view's active cell with the saved one.
    /// </summary>
    private protected virtual UI.StateEventArgs CreateCellStateEventArgs(ActionCategory category)
    {
        var cellStateEventsArg = new CellStateEventArgs();
        cellStateEventsArg.Alignment = AlignmentAttributes.All;
        cellStateEventsArg.Comment = true;
        cellStateEventsArg.Fill = true;
        cellStateEventsArg.Font = FontAttributes.All;
        cellStateEventsArg.Style = true;
        cellStateEventsArg.NumberFormat = (category & ActionCategory.NumberFormats) != 0;
        cellStateEventsArg.Sparkline = (category & ActionCategory.Sparkline) != 0;
        cellStateEventsArg.Outline = (category & (ActionCategory.Layout | ActionCategory.Axis)) != 0;
        cellStateEventsArg.MergedCells = (category & ActionCategory.MergedCells) != 0;
        cellStateEventsArg.Table = (category & ActionCategory.Table) != 0;
        _targetWorksheet._view.GetActiveCell(out var r, out var c);
        cellStateEventsArg.ActiveCellChanged = r != _selection._activeRow ||
            c != _selection._activeColumn;
        return cellStateEventsArg;
    }

    /// <summary>
    /// Copies every backup back and reports whether anything was restored. The steps run in this
    /// order: delete shapes the action created, paste the destination backups over their
    /// rectangles, copy source backups back for move-like actions, restore connectors and table
    /// states, update dependent formulas and recalculate, rebuild auto filters, copy row settings
    /// back, reverse recorded moves for pivot caches and pivot tables, and regenerate the pivot
    /// tables touched.
    /// </summary>
    internal virtual bool ExecuteUndo(ref bool drawingObjectChanged, ref ActionCategory invalidateCategory, ref bool hasFilterBackup)
    {
        var book = _targetWorksheet;

        drawingObjectChanged = false;

        var expressionData = new AdjustExpressionData { IsTrackingDependentCells = true };
        var newShapeNames = _newShapes._innerArray;
        List<PivotTable> pivots = null;
        // Shapes created by the action are found by name and deleted after UndoShape has been
        // given the saved shape state; the list is then emptied, so a second pass finds nothing.
        if(_newShapes._size != 0)
        {
            drawingObjectChanged = true;
            var drawing = book.Drawing;
            for(int i = 0; i != _newShapes._size; i++)
            {
                var shape = drawing.FindDrawingObject(newShapeNames[i]);
                if(shape != null)
                {
                    // Removes the shape stencil images that are expanded out to the shape.
                    ClipboardPasteShapeCommand.UndoShape(shape, _shapeStateDatas);
                    shape.Delete(false, false, false, true);
                }
            }
            _newShapes.Clear();
        }

        var anythingPasted = false;

        // Regardless of the pasting option, the action was done with the all option.
        var backupManipulation = (ManipulationOptions | ManipulationOptions.ConditionalFormatting) & ~ManipulationOptions.AllDependencies;
        // Values imply Formulas here too, matching BackupTargeRefenrece.
        if((backupManipulation & ManipulationOptions.Values) != 0)
        {
            backupManipulation |= ManipulationOptions.Formulas;
        }

        var backupReferences = _backupTargetRefs;
        int count = backupReferences.Count;
        var backupWorksheet = _backupTargetWorksheet;

        List<Reference> backupSourceReferences = _backupSourceRefs;

        bool hasFilterInvalidated = false, hasManipulatedDefinedName = false, isBackupRefWorksheet = false;

        // The source backup's filter takes precedence; on one sheet that is the same backup sheet.
        // If a backup filter exists and source and destination are one sheet, the live filter is
        // deleted now and rebuilt from the backup further down.
        var backupAutoFilter = _backupSourceWorksheet != null ? _backupSourceWorksheet.AutoFilter : backupWorksheet.AutoFilter;
        if(backupAutoFilter != null)
        {
            var autofilter = this.targetWorksheet.AutoFilter;
            if(_targetWorksheet == this.targetWorksheet && autofilter != null)
            {
                autofilter.Delete();
            }
        }

        Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups = null;
        // A shared sparkline map is used when the source and destination backups are the same
        // sheet.
        if(ClearSource && !_ignoreTargetSheet && backupWorksheet == _backupSourceWorksheet)
        {
            copiedSparklineGroups = new Dictionary<SparklineGroup, SparklineGroup>();
        }

        for(int i = 0; i < count; i++)
        {
            var backupReferenceArray = backupReferences[i];

            if(!_ignoreTargetSheet)
            {
                // anythingPasted is reset for each group to whether the group holds rectangles,
                // then ANDed with each paste result: a group of two rectangles whose second paste
                // fails ends false.
                anythingPasted = backupReferenceArray.Length != 0;
                for(int j = 0; j < backupReferenceArray.Length; j++)
                {
                    var range = backupReferenceArray[j];

                    var rowCount = range.RowCount;
                    var columnCount = range.ColumnCount;
                    var row = range.Row;
                    var column = range.Column;
                    if(this._pasteType == PasteType.ColumnWidths)
                    {
                        // Column width backups restore only the column axis.
                        backupWorksheet._layoutManager.CopyEntireAxis(-1, column, book._layoutManager, -1, column, -1, columnCount);
                        invalidateCategory |= ActionCategory.Layout;
                    }
                    else
                    {
                        var workbook = book._workbook;
                        var hoverComment = workbook.HoverComment;
                        // A hover comment shown inside the rectangle is hidden before the cells
                        // are replaced.
                        bool isInTargetRange = hoverComment != null && hoverComment.Row >= row && hoverComment.Row < (row + rowCount) &&
                                               hoverComment.Column >= column && hoverComment.Column < (column + columnCount);

                        if(isInTargetRange)
                        {
                            hoverComment.Visible = false;
                        }

                        int pasteRow = row, pasteColumn = column;
                        // For row-wise actions a rectangle spanning a whole axis is pasted with
                        // -1, matching how it was backed up.
                        if((this.ManipulationOptions & ManipulationOptions.IsByRow) != 0)
                        {
                            if(row == 0 && rowCount == book.RowCount)
                            {
                                pasteRow = -1;
                            }

                            if(column == 0 && columnCount == book.ColumnCount)
                            {
                                pasteColumn = -1;
                            }
                        }

                        var manipulation = backupManipulation | ManipulationOptions.ClearBeforePasting;

                        // The backup is pasted over the destination with ClearBeforePasting added,
                        // using the same paste type rule as the backup copy.
                        var pasteResult = backupWorksheet.CopyInternal(pasteRow,
                                                                       pasteColumn,
                                                                       pasteRow,
                                                                       pasteColumn,
                                                                       rowCount,
                                                                       columnCount,
                                                                       manipulation,
                                                                       ref expressionData,
                                                                       book,
                                                                       true,
                                                                       true, copiedSparklineGroups: copiedSparklineGroups, pasteType: _pasteType != (PasteType)0x7ffffffc ? PasteType.All : _pasteType).Result;

                        int tR = pasteRow;
                        int tC = pasteColumn;
                        int tR2 = pasteRow + rowCount - 1;
                        int tC2 = pasteColumn + columnCount - 1;
                        // The restored rectangle is clipped to the accessible area before pivot
                        // tables are handled.
                        book.RefineAccessibleRangeReference(ref tR, ref tC, ref tR2, ref tC2);

                        if(this.Action == Actions.Copy || this.Action == Actions.DragCopy)
                        {
                            // A copy can have placed pivot tables in the area; those overlapping
                            // it are removed, and then, when allowed, the backed-up pivot tables
                            // are recreated there.
                            this.RemoveCopiedPivotTables(book, tR, tC, tR2, tC2);
                        }

                        if((this.Action == Actions.Copy || this.Action == Actions.DragCopy || this.Action == Actions.Clear) && this.CanRemovePivotTableAtTargetRange())
                        {
                            this.RestorePivotTables(book, tR, tC, tR2, tC2, backupManipulation);
                        }

                        // Dependent cells inside the restored rectangle are dropped from the
                        // tracked set.
                        expressionData.RemoveDependentCells(row, column, rowCount, columnCount);

                        invalidateCategory |= pasteResult.Category;
                        anythingPasted &= pasteResult.Success;
                    }
                }
            }

            // Actions that moved content back the source up separately, and it is restored here.
            // Clear, remove duplicates, copy sheet, merge and remove hyperlinks are restored from
            // the target backup only.
            if(ClearSource
                && this.Action != Actions.Clear
                && this.Action != Actions.RemoveHyperlinks
                && this.Action != Actions.RemoveDuplicates
                && this.Action != COPY_SHEET_ACTION
                && this.Action != Actions.Merge
                )
            {
                // If the backup source worksheet exists, it takes precedence over the backup target worksheet because drag move and if the sheet is the same, the source and the target exist at the same time.
                if(_backupSourceWorksheet != null)
                {
                    backupWorksheet = _backupSourceWorksheet;
                    isBackupRefWorksheet = true;
                }

                // Each non-empty source rectangle is copied back at the same coordinates onto the
                // source sheet, the inherited member, and this result replaces the success flag.
                if(!backupSourceReferences[i].IsEmpty())
                {
                    var sourceRef = backupSourceReferences[i];
                    var result = backupWorksheet.CopyInternal(sourceRef.Row, sourceRef.Column,
                                   sourceRef.Row, sourceRef.Column, sourceRef.RowCount,
                                   sourceRef.ColumnCount, backupManipulation, ref expressionData, this.targetWorksheet, true, true, copiedSparklineGroups: copiedSparklineGroups)
                                   .Result;

                    expressionData.RemoveDependentCells(sourceRef.Row, sourceRef.Column,
                                                sourceRef.RowCount, sourceRef.ColumnCount);

                    if(!result.Success)
                    {
                        anythingPasted = false;
                    }
                    else
                    {
                        anythingPasted = true;
                        invalidateCategory |= result.Category;
                    }
                }

                // Source and destination in different workbook sets lead to a volatile
                // recalculation instead of the pending finalize.
                if(this.targetWorksheet._workbookSet != book._workbookSet)
                {
                    hasManipulatedDefinedName = true;
                }
            }
        }

        if(backupManipulation.HasFlag(ManipulationOptions.Shapes))
        {
            // Connector state is restored only when shapes were part of the backup.
            this.targetWorksheet.Drawing.TryRestoreConnectionData(this._connectionStates);
        }

        Command.ApplyTableStates(this.targetWorksheet, _tableStates);

        if(!_ignoreTargetSheet || isBackupRefWorksheet)
        {
            if(anythingPasted)
            {
                // Dependents tracked during these copies are updated, with source rectangles
                // passed only for source clearing actions.
                Command.UpdateDependentFormulas(this.targetWorksheet, _targetWorksheet, ClearSource ? _backupSourceRefs : null, _backupTargetRefs, ref expressionData._dependentCells, ref expressionData._dependentObjects, ref expressionData._dependentDefinedNames, expressionData._dependentIdefinedNames);
            }

            var calcEngine = this.targetWorksheet._workbookSet._calcEngine;
            // A restore across workbook sets recalculates volatile cells; otherwise pending
            // finalize runs unless expression range structure changes are prevented.
            if(hasManipulatedDefinedName)
            {
                calcEngine.TriggerCalculatingVolatileCells(true);
            }
            else if(!calcEngine.IsPreventChangingExpressionRangeStructure)
            {
                calcEngine.ExecutePendingFinalize(false, false);
            }

            // hasFilterBackup is true when the backup auto filter, or any table filter on the
            // backup sheet, was in filter mode; row settings are then copied back even with
            // automatic row height on.
            hasFilterBackup = backupAutoFilter != null && backupAutoFilter.FilterMode;

            if(!hasFilterBackup)
            {
                var tables = backupWorksheet.Tables;
                int tableCount = tables.Count;
                for(int t = 0; t < tableCount; t++)
                {
                    var ft = tables[t].AutoFilter;
                    if(ft != null && ft.FilterMode)
                    {
                        hasFilterBackup = true;
                        invalidateCategory |= ActionCategory.AutoFilter;
                        break;
                    }
                }
            }

            // For a restore across sheets with separate backups, a backed-up destination filter
            // causes the live destination filter to be deleted; it is rebuilt below and row
            // settings are marked for copying back.
            if(!_ignoreTargetSheet && backupWorksheet != _backupTargetWorksheet && _targetWorksheet != this.targetWorksheet)
            {
                var ft = _backupTargetWorksheet != null ? _backupTargetWorksheet.AutoFilter : null;
                if(ft != null)
                {
                    var result = _targetWorksheet.AutoFilter;
                    if(result != null)
                    {
                        result.Delete();
                    }

                    hasFilterInvalidated = true;
                }
            }
            else
            {
                hasFilterInvalidated = hasFilterBackup;
            }
        }

        if(backupAutoFilter != null)
        {
            // When CreateAutoFilter returns null, the sheet's current filter, if any, receives the
            // backup settings.
            var result = this.targetWorksheet.CreateAutoFilter(backupAutoFilter._rangeRef.Row, backupAutoFilter._rangeRef.Column, backupAutoFilter._rangeRef.Row2, backupAutoFilter._rangeRef.Column2);
            if(result == null)
            {
                result = this.targetWorksheet.AutoFilter;
            }
            if(result != null)
            {
                backupAutoFilter.CopyTo(result);
            }
            invalidateCategory |= ActionCategory.AutoFilter;
        }

        // The destination filter is rebuilt from its own backup when source and destination
        // differ.
        if(backupWorksheet != _backupTargetWorksheet && _targetWorksheet != this.targetWorksheet)
        {
            var ft = _backupTargetWorksheet != null ? _backupTargetWorksheet.AutoFilter : null;
            if(!_ignoreTargetSheet && ft != null)
            {
                var result = _targetWorksheet.CreateAutoFilter(ft._rangeRef.Row, ft._rangeRef.Column, ft._rangeRef.Row2, ft._rangeRef.Column2);
                ft.CopyTo(result);
            }
        }

        bool panelChanged = false;

        // For move-like source clearing actions, row settings are copied back for each source and
        // destination rectangle when automatic row height is off and the rectangle is not whole
        // rows, or when a filter was involved. A destination on another sheet takes its rows from
        // the destination backup.
        if(this.ClearSource
            && this.Action != Actions.RemoveHyperlinks
            && this.Action != Actions.RemoveDuplicates
            && this.Action != Actions.Clear
            && Action != COPY_SHEET_ACTION
            && this.Action != Actions.Merge
            )
        {
            for(int i = 0; i < count; i++)
            {
                var backupSourceRef = backupSourceReferences[i];
                if(!backupSourceRef.IsEmpty())
                {
                    if((backupSourceRef.Column != -1 && !this.targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight) || hasFilterBackup)
                    {
                        CopyRows(backupWorksheet, backupSourceRef.Row, backupSourceRef.RowCount, this.targetWorksheet, false);
                        panelChanged = true;
                    }
                }

                foreach(var item in this._backupTargetRefs[i])
                {
                    if(!item.IsEmpty())
                    {
                        if((item.Column != -1 && !this.targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight) || hasFilterInvalidated)
                        {
                            if(_targetWorksheet == this.targetWorksheet)
                            {
                                CopyRows(backupWorksheet, item.Row, item.RowCount, this.targetWorksheet, false);
                                panelChanged = true;
                            }
                            else if(!_ignoreTargetSheet && _backupTargetWorksheet != null)
                            {
                                CopyRows(_backupTargetWorksheet, item.Row, item.RowCount, _targetWorksheet, false);
                                panelChanged = true;
                            }
                        }
                    }
                }
            }

            // A backup filter on the source side replaces the live source filter.
            var filter = backupWorksheet.AutoFilter;
            if(filter != null && filter._rangeRef.IsOverlapped(_row, _column, _rowCount, _columnCount))
            {
                if(this.targetWorksheet.AutoFilter != null)
                {
                    this.targetWorksheet.RemoveFilterInternal(false);
                }

                var newfilter = this.targetWorksheet.CreateAutoFilter(filter._rangeRef.Row, filter._rangeRef.Column, filter._rangeRef.Row2, filter._rangeRef.Column2);
                if(newfilter == null)
                {
                    newfilter = this.targetWorksheet.AutoFilter;
                }

                if(newfilter != null)
                {
                    filter.CopyTo(newfilter);
                }
                invalidateCategory |= ActionCategory.AutoFilter;
            }
        }
        else if(_pasteType != PasteType.ColumnWidths)
        {
            // Other actions copy destination row settings back under the same conditions; column
            // width pastes skip this step.
            for(int i = 0; i < count; i++)
            {
                foreach(var item in this._backupTargetRefs[i])
                {
                    if(!_ignoreTargetSheet && !item.IsEmpty())
                    {
                        if((item.Column != -1 && !this._targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight) || hasFilterInvalidated)
                        {
                            CopyRows(_backupTargetWorksheet, item.Row, item.RowCount, this._targetWorksheet, false);
                            panelChanged = true;
                        }
                    }
                }
            }
        }

        // Copied row settings invalidate the axes and, with drawing objects present, force a
        // drawing layout update.
        if(panelChanged)
        {
            invalidateCategory |= ActionCategory.Axis;
            if(!this._ignoreTargetSheet && panelChanged && book.IsDrawingObjectAvailable())
            {
                book.Drawing.InvalidateLayout(0, 0);
            }
        }

        // Recorded moves are replayed in the reverse direction, from destination back to source,
        // in the order GetLoopIncrement gives.
        count = this._sourceMovingRefer._size;
        if(count > 0)
        {
            var sourceArray = this._sourceMovingRefer._innerArray;
            var destArray = this._targetMovingRefer._innerArray;

            GetLoopIncrement(count, out int start, out int end, out int increment);
            for(int i = start; i != end; i += increment)
            {
                var temp = sourceArray[i];
                var temp2 = destArray[i];

                // The destination rectangle is reported first, so the sheet treats it as moved
                // back to the source position.
                book.OnAfterRangeMoved(this.targetWorksheet, temp2.Row, temp2.Column, temp.Row, temp.Column, temp2.RowCount, temp2.ColumnCount);

                // With contents, pivot caches whose source lies in the moved area are pointed back
                // and pivot tables moved with the cells are put back; a DragMove also copies pivot
                // tables from the destination backup.
                if((backupManipulation & ManipulationOptions.Contents) != 0)
                {
                    MoveSourceRange(book, temp, temp2);

                    book.RefineAccessibleRangeReference(ref temp);
                    book.RefineAccessibleRangeReference(ref temp2);

                    UndoMovedPivotTables(this.targetWorksheet, book, temp, temp2, ref pivots);

                    if(Action == Actions.DragMove)
                    {
                        var movedPivotTables = CopyPivotTables(_backupTargetWorksheet, book, temp2.Row, temp2.Column, temp2.Row2, temp2.Column2, backupManipulation, true, false);
                        if(movedPivotTables != null)
                        {
                            pivots ??= new();
                            pivots.AddRange(movedPivotTables);
                        }
                    }
                }
            }
        }

        // Each pivot table collected above is regenerated once at the end.
        if(pivots != null)
        {
            for(int i = 0; i < pivots.Count; i++)
            {
                pivots[i].Generate(false);
            }
        }

        return anythingPasted;
    }

    /// <summary>
    /// Recreates backed-up pivot tables in the clipped rectangle and regenerates each one.
    /// </summary>
    internal virtual void RestorePivotTables(Worksheet targetWorksheet, int row, int column, int row2, int column2, ManipulationOptions manipulationOptions)
    {
        targetWorksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
        var movedPivotTables = this.CopyPivotTables(_backupTargetWorksheet, targetWorksheet, row, column, row2, column2, manipulationOptions, true, false);
        if(movedPivotTables != null)
        {
            for(int i = 0; i < movedPivotTables.Count; i++)
            {
                movedPivotTables[i].Generate(false);
            }
        }
    }

    internal virtual void MoveSourceRange(Worksheet targetWorksheet, Reference sourceRef, Reference targetRef)
    {
        // The reference range of the pivot table must be adjusted to cut & paste.
        // If the reference range is relocated to the worksheet object, it is retrieved again in ActionManager.OnRangeMoved, so proceed only with the reference range.
        var caches = targetWorksheet.Workbook.PivotCaches;
        // Only caches whose data lives on the destination sheet and whose source reference
        // overlaps the moved destination rectangle are told to move their source back.
        for(int i = 0, count = caches.Count; i < count; i++)
        {
            var cache = caches[i];
            if(cache.Worksheet == targetWorksheet)
            {
                if(cache.SourceReference.IsOverlapped(targetRef))
                {
                    cache.OnSourceRangeMoved(targetWorksheet, targetRef, this.targetWorksheet, sourceRef);
                }
            }
        }
    }

    /// <summary>
    /// Forward order by default; subclasses can override it to replay moves in another order.
    /// </summary>
    internal virtual void GetLoopIncrement(int count, out int start, out int end, out int step)
    {
        start = 0;
        end = count;
        step = 1;
    }

    /// <summary>
    /// The query result is checked again for table range overlap before each pivot table is
    /// removed.
    /// </summary>
    internal virtual void RemoveCopiedPivotTables(Worksheet targetWorksheet, int targetCopyR, int targetCopyC, int targetCopyR2, int targetCopyColumn2)
    {
        var pts = targetWorksheet._actionManager.QueryObjects<PivotTable>(targetCopyR,
            targetCopyC, targetCopyR2, targetCopyColumn2, false, ActionObserverType.PivotTable, out var count);
        if(count > 0)
        {
            for(int o = 0; o < count; o++)
            {
                var pivot = (SpreadsheetPivotTable)pts[o];
                if(pivot.GetTableRange().IsOverlapped(targetCopyR, targetCopyC,
                                                      targetCopyR2, targetCopyColumn2))
                {
                    targetWorksheet.RemovePivotTable(pivot);
                }
            }
        }
    }

    /// <summary>
    /// Only Move and DragMove put pivot tables back; other actions leave them where they are.
    /// </summary>
    internal virtual void UndoMovedPivotTables(Worksheet worksheet, Worksheet targetWorksheet, Reference sourceRef, Reference targetRef, ref List<PivotTable> pivotTables)
    {
        switch(this.Action)
        {
            case Actions.Move:
            case Actions.DragMove:
                MoveBackupPivotTables(worksheet, targetWorksheet, sourceRef, targetRef, ref pivotTables);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pivot tables overlapping the destination rectangle return to the same offset inside the
    /// source rectangle. With destination top-left (10, 5), a pivot at (12, 6) and source top-left
    /// (2, 1), the pivot goes to (4, 2); on one sheet its location changes by (2 - 10, 1 - 5) =
    /// (-8, -4).
    /// </summary>
    private protected void MoveBackupPivotTables(Worksheet worksheet, Worksheet targetWorksheet, Reference sourceRef, Reference targetRef, ref List<PivotTable> pivotTables)
    {
        var pts = targetWorksheet._actionManager.QueryObjects<PivotTable>(targetRef.Row, targetRef.Column, targetRef.Row2, targetRef.Column2, false, ActionObserverType.PivotTable, out var count);
        if(count > 0)
        {
            for(int i = 0; i < count; i++)
            {
                var pivot = (SpreadsheetPivotTable)pts[i];
                if(pivot.GetTableRange().IsOverlapped(ref targetRef))
                {
                    var rr = (Reference)pivot._location;
                    if(worksheet != targetWorksheet)
                    {
                        pivot.MoveTo(worksheet, sourceRef.Row + (rr.Row - targetRef.Row), sourceRef.Column + (rr.Column - targetRef.Column));
                    }
                    else
                    {
                        targetWorksheet.ChangePivotTableLocation(pivot, sourceRef.Row - targetRef.Row, sourceRef.Column - targetRef.Column);
                    }
                }
            }
        }
    }

    /// <exclude />
    public override Command Clone() => this;

    /// <exclude />
    public override string ToString() =>
                    Action == Actions.Clear ? Localizer.ResourceStrings.GetLocalizedText("Action.Description.Clear", null) :
                    Action == Actions.TextToColumns ? Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.DataTools.ConvertTextToTable", null) :
                    Action == Actions.RemoveDuplicates ? Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.DataTools.RemoveDuplicates", null) : base.ToString();

    /// <summary>
    /// Runs the action. Source clearing actions go to the Do helpers, TextToColumns to the range
    /// API, and every other action pastes by kind: column widths, paste link, or a regular paste
    /// through PasteWorksheet. Afterwards new shapes and shape data are recorded for undo, the
    /// result's selection and active cell are chosen, and data change and state events are
    /// released.
    /// </summary>
    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
        var targetWorksheet = this.TargetWorksheet;
        var sourceWorksheet = this.targetWorksheet;

        List<Drawing.DrawingObject> newTargetShapes = null;
        Dictionary<uint, GrapeCity.Spreadsheet.Drawing.Shape.StateData> imageDatas = null;
        // Working copies of the stored rectangle; the adjustments below must not change the
        // fields, which undo and redo reuse.
        int rowCount = this._rowCount;
        int columnCount = this._columnCount;
        int row = _row;
        int column = _column;
        int targetRow = _targetRow;
        int targetColumn = _targetColumn;
        var references = _references;

        if(references == null)
        {
            // When a single source cell is a merge anchor, the rectangle is widened to the whole
            // merge, depending on the merge state at the destination cell, and clipped to the
            // destination sheet.
            if(rowCount == 1 && columnCount == 1 && sourceWorksheet._layoutManager.IsMergedCellAvailable() &&
               sourceWorksheet._layoutManager.MergedCells.Find(row, column, out var mergedCell))
            {
                if(targetWorksheet != sourceWorksheet && !targetWorksheet._layoutManager.IsMergedCellAvailable() ||
                   !targetWorksheet._layoutManager.MergedCells.ContainsMergedCell(targetRow, targetColumn, targetRow, targetColumn))
                {
                    row = mergedCell.Row;
                    column = mergedCell.Column;
                    rowCount = mergedCell.RowCount;
                    columnCount = mergedCell.ColumnCount;

                    // A merge starting at row 98 with 4 rows on a 100 row destination keeps 100 -
                    // 98 = 2 rows.
                    if(row + rowCount > targetWorksheet.RowCount)
                    {
                        rowCount = targetWorksheet.RowCount - row;
                    }

                    if(column + columnCount > targetWorksheet.ColumnCount)
                    {
                        columnCount = targetWorksheet.ColumnCount - column;
                    }
                }
            }

            if(Action != Actions.DragMove)
            {
                // Except for DragMove, a span already covering the whole axis at the same position
                // becomes -1 when both sheets match on that axis: row 0, targetRow 0 and rowCount
                // equal to the row count give row = rowCount = -1.
                if((row == -1 && targetRow == 0) || row == targetRow && rowCount == sourceWorksheet.RowCount)
                {
                    if(targetWorksheet == sourceWorksheet || sourceWorksheet.RowCount == targetWorksheet.RowCount)
                    {
                        row = rowCount = -1;
                    }
                }
                if((column == -1 && targetColumn == 0) || column == targetColumn && columnCount == sourceWorksheet.ColumnCount)
                {
                    if(targetWorksheet == sourceWorksheet || sourceWorksheet.ColumnCount == targetWorksheet.ColumnCount)
                    {
                        column = columnCount = -1;
                    }
                }
            }
        }

        var workbookSet = targetWorksheet._workbookSet;
        var hasEvent = workbookSet.IsCellValueChangedEventAvailable();

        if(hasEvent)
        {
            // Changed-cell tracking covers the whole execution and stops at the end of the method.
            workbookSet.StartTrackingValueChangedCells();
        }

        var actionCategory = ActionCategory.General;

        ActionResult<object> result;
        var uiManager = workbookSet._uiManager;
        var shouldFireStateChanged = uiManager != null && uiManager.ShouldFireStateChanged();
        StateEventArgs stateArgs = null;
        bool succeeded = true;

        if(ClearSource)
        {
            switch(this.Action)
            {
                case Actions.RemoveHyperlinks:
                    result = DoRemoveHyperlinks();
                    break;
                case Actions.Clear:
                    result = DoClearAction();
                    break;
                case Actions.MoveRow:
                    result = DoMoveAction(row, column, targetRow, targetColumn, rowCount, columnCount, ref actionCategory, ref newTargetShapes, false);
                    break;
                case Actions.RemoveDuplicates:
                    result = DoRemoveDuplicatesAction();
                    if(result.Success)
                    {
                        // RemoveDuplicates returns the removed row count, which is stored in the
                        // command's cell value as a double.
                        commandResult._cellValue.SetValue((double)(int)result.Value);
                    }
                    break;
                case Actions.MoveColumn:
                    result = DoMoveAction(row, column, targetRow, targetColumn, rowCount, columnCount, ref actionCategory, ref newTargetShapes, true);
                    break;
                case Actions.Merge:
                    result = DoMergeAction();
                    break;
                default:
                    result = DoActionMove(row, column, targetRow, targetColumn, rowCount, columnCount,
                                     ref actionCategory, ref newTargetShapes, ref commandResult, _pasteSkipHidden, true, redo);
                    break;
            }

            if(result.Success)
            {
                if(references == null)
                {
                    // For rectangle actions, volatile cells recalculate after content changes, and
                    // when automatic row height is off the rows of both rectangles are fitted; a
                    // negative count stands for the whole axis.
                    if((this.ManipulationOptions & ManipulationOptions.Contents) != 0)
                    {
                        targetWorksheet._workbookSet._calcEngine.TriggerVolatileCells();
                    }

                    if(!_ignoreAutoFitRow)
                    {
                        if(!targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight)
                        {
                            targetWorksheet.AutoFitRow(targetRow, targetColumn, targetRow + (rowCount < 0 ? targetWorksheet._rowCount : rowCount) - 1,
                                targetColumn + (columnCount < 0 ? targetWorksheet._columnCount : columnCount) - 1, false, false);
                        }

                        if(!sourceWorksheet._workbook.CompatibleFeatures.AutoRowHeight)
                        {
                            sourceWorksheet.AutoFitRow(row, column, row + (rowCount < 0 ? sourceWorksheet._rowCount : rowCount) - 1,
                                column + (columnCount < 0 ? sourceWorksheet._columnCount : columnCount) - 1, false, false);
                        }
                    }
                }
                else
                {
                    // For reference actions each reference is fitted the same way, and prefix
                    // characters are cleared over the whole reference set.
                    commandResult.Success = true;
                    if((this.ManipulationOptions & ManipulationOptions.Contents) != 0)
                    {
                        targetWorksheet._workbookSet._calcEngine.TriggerVolatileCells();
                    }

                    if(!targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight)
                    {
                        for(int k = 0, referencesLength = references.Length; k < referencesLength; k++)
                        {
                            var range = references[k];
                            targetWorksheet.AutoFitRow(range.Row, range.Column, range.Row + (range.RowCount < 0 ? targetWorksheet._rowCount : range.RowCount) - 1,
                                range.Column + (range.ColumnCount < 0 ? targetWorksheet._columnCount : range.ColumnCount) - 1, false, false);
                        }
                    }

                    ((API.Range)targetWorksheet.Range(references)).CellStyle.ClearPrefixCharacter(true);
                }

                int activeRow, activeColumn;
                // DragMove makes the target origin active, a redo uses the saved selection's
                // active cell, and a first run keeps the view's.
                if(Action == Actions.DragMove)
                {
                    (activeRow, activeColumn) = (targetRow, targetColumn);
                }
                else if(redo)
                {
                    (activeRow, activeColumn) = (this._selection._activeRow, this._selection._activeColumn);
                }
                else
                {
                    targetWorksheet._view.GetActiveCell(out activeRow, out activeColumn);
                }

                commandResult.ActiveCell = new CellReference(activeRow, activeColumn);
                commandResult.Success = result.Success;
                commandResult.ActionCategory = result.Category;
                // The action's details become the result's custom data, such as the
                // RemoveDuplicates message.
                commandResult._customData = result.Details;

                if(shouldFireStateChanged)
                {
                    stateArgs = StateEventArgs.GetFullUpdateEventArgs(StateType.Cell);
                }
            }
            else
            {
                commandResult.Success = false;
                commandResult.ActionCategory = result.Category;
                commandResult._customData = result.Details;
                succeeded = false;
            }
        }
        else if(this.Action == Actions.TextToColumns)
        {
            // Text to columns runs through the range API, writing from the target origin; on
            // success a number format state event is prepared.
            IRange range = sourceWorksheet.Range(row, column, row + rowCount - 1, column + columnCount - 1, true);

            var textResult = range.TextToColumns(targetWorksheet.Range(targetRow, targetColumn, true),
                                                 _dataType, _textQualifier, _consecutiveDelimiter, _tab, _semicolon, _comma, _space,
                                                 _other, _otherChar, _fieldInfo, _decimalSeparator, _thousandsSeparator, _trailingMinusNumbers);

            if(commandResult.Success = textResult.Success)
            {
                if(shouldFireStateChanged)
                {
                    var nsArg = new CellStateEventArgs();
                    nsArg.NumberFormat = true;
                    stateArgs = nsArg;
                }
                commandResult._customData = textResult.Value;
            }
            else
            {
                commandResult._customData = textResult.Details;
            }
        }
        else
        {
            switch(this._pasteType)
            {
                case PasteType.ColumnWidths:
                    // Column width pastes copy the column axis and notify the UI.
                    sourceWorksheet._layoutManager.CopyEntireAxis(-1, column, targetWorksheet._layoutManager, -1, targetColumn, -1, columnCount);
                    targetWorksheet.NotifyUIManager(ActionCategory.Layout);
                    break;
                case PASTE_LINK:
                    // Paste link counts as a single cell link only when the stored source is one
                    // explicit cell; on success the result selects the linked range.
                    result = targetWorksheet.PasteLink(sourceWorksheet, row, column, targetWorksheet, targetRow, targetColumn,
                                                        rowCount, columnCount, this._row >= 0 &&
                                                        this._rowCount == 1 && this._column >= 0 && this._columnCount == 1, true);

                    if(result.Success)
                    {
                        actionCategory |= result.Category;
                        newTargetShapes = null;
                        imageDatas = null;
                        commandResult.CommandAction = CommandActions.SelectScroll;
                        commandResult.SetSelection(targetWorksheet, new Reference[] { result._range });
                    }
                    else
                    {
                        commandResult.Success = false;
                        succeeded = false;
                    }
                    break;
                default:
                    // Other pastes go through PasteWorksheet with the effective paste operation;
                    // on success the active cell and selection are settled below.
                    if(PasteWorksheet(sourceWorksheet,
                                      row,
                                      column,
                                      targetWorksheet,
                                      targetRow,
                                      targetColumn,
                                      rowCount,
                                      columnCount,
                                      this.ManipulationOptions,
                                      _pasteSkipHidden,
                                      ref commandResult,
                                      out newTargetShapes,
                                      out actionCategory,
                                      out imageDatas,
                                      this._ignoreAutoFitRow,
                                      pasteType: this._pasteType,
                                      pasteOperation: EffectivePasteOperation))
                    {
                        int activeRow, activeColumn;
                        if(redo)
                        {
                            // On redo, DragCopy activates the target origin and other actions the
                            // saved active cell; an empty result selection is filled from the
                            // saved selection.
                            if(Action == Actions.DragCopy)
                            {
                                (activeRow, activeColumn) = (targetRow, targetColumn);
                            }
                            else
                            {
                                (activeRow, activeColumn) = (this._selection._activeRow, this._selection._activeColumn);
                            }

                            if(commandResult.SelectionLength == 0)
                            {
                                commandResult.SetSelection(targetWorksheet, this._selection.ExtractSelections());
                            }
                        }
                        else
                        {
                            // On first run the view's active cell stays when it lies inside a
                            // result selection; otherwise it moves to the top-left of the last
                            // selection, with -1 starts clamped to 0. A last selection starting at
                            // row -1, column 3 gives active cell (0, 3).
                            targetWorksheet._view.GetActiveCell(out activeRow, out activeColumn);
                            var overCount = commandResult.SelectionLength;
                            if(overCount > 0)
                            {
                                bool shouldUpdate = false;
                                for(int i = 0; i < overCount; i++)
                                {
                                    if(commandResult.GetSelection(i).Contains(activeRow, activeColumn))
                                    {
                                        shouldUpdate = true;
                                        break;
                                    }
                                }

                                if(!shouldUpdate)
                                {
                                    var lastSelection = commandResult.GetSelection(overCount - 1);
                                    activeColumn = Math.Max(lastSelection.Column, 0);
                                    activeRow = Math.Max(lastSelection.Row, 0);
                                }
                            }
                        }

                        commandResult.ActiveCell = new CellReference(activeRow, activeColumn);
                        if(redo && commandResult.CommandAction == CommandActions.Select)
                        {
                            commandResult.CommandAction = CommandActions.SelectScroll;
                        }

                        // State arguments are always prepared here; they are raised only when
                        // state events are wanted.
                        stateArgs = StateEventArgs.GetFullUpdateEventArgs(StateType.Cell);
                    }
                    else
                    {
                        commandResult.Success = false;
                        succeeded = false;
                    }
                    break;
            }
        }

        if(succeeded)
        {
            // Names of shapes created by the paste are recorded so ExecuteUndo can delete them,
            // and their state data is merged for UndoShape.
            if(newTargetShapes != null)
            {
                for(int i = 0, count = newTargetShapes.Count; i < count; i++)
                {
                    _newShapes.Add(newTargetShapes[i]._cNvPr._name);
                }
            }

            if(imageDatas != null)
            {
                _shapeStateDatas ??= new Dictionary<uint, GrapeCity.Spreadsheet.Drawing.Shape.StateData>();

                foreach(var item in imageDatas)
                {
                    _shapeStateDatas.Add(item.Key, item.Value);
                }
            }

            // Whole-axis markers become the source sheet's counts for the selection checks below.
            if(rowCount < 0)
            {
                rowCount = sourceWorksheet._rowCount;
            }

            if(columnCount < 0)
            {
                columnCount = sourceWorksheet._columnCount;
            }

            // A selection is set only when no earlier step chose a command action.
            if(commandResult.Success && commandResult.CommandAction == CommandActions.None)
            {
                // Reference actions select their references, and on first run the saved selection
                // becomes those references. Copy sheet then selects, Clear and hyperlink removal
                // select the saved selection, and the rest scroll to the saved active cell.
                if(references != null)
                {
                    var selectionWorksheet = _targetWorksheet ?? this.targetWorksheet;
                    commandResult.SetSelection(selectionWorksheet, references);
                    if(!redo)
                    {
                        this._selection.SetSelection(references);
                        selectionWorksheet._view.GetActiveCell(out int r, out int c);
                        this._selection.SetActiveCell(r, c);
                    }

                    if(Action == COPY_SHEET_ACTION)
                    {
                        commandResult.CommandAction = redo ? CommandActions.SelectScroll : CommandActions.Select;
                    }
                    else if(Action == Actions.Clear || Action == Actions.RemoveHyperlinks)
                    {
                        commandResult.ActiveCell = new CellReference(_selection._activeRow, _selection._activeColumn);
                        commandResult.SetSelection(selectionWorksheet, this._selection.ExtractSelections());
                        commandResult.CommandAction = redo ? CommandActions.SelectScroll : CommandActions.Select;
                    }
                    else
                    {
                        commandResult.ActiveCell = new CellReference(_selection._activeRow, _selection._activeColumn);
                        commandResult.CommandAction = CommandActions.SelectScroll;
                    }
                }
                else
                {
                    var view = targetWorksheet._view;
                    // Nothing changes when the view already shows exactly the target rectangle, or
                    // the merge at a single target cell.
                    if((view.SelectionCount != 1 || !view.GetSelection(0).Equals(new Reference(targetRow, targetColumn, targetRow + rowCount - 1, targetColumn + columnCount - 1))) &&
                       (rowCount != 1 || columnCount != 1 || !targetWorksheet._layoutManager.FindMergedCell(targetRow, targetColumn, out var mergedRange) || !view.GetSelection(0).Equals(mergedRange)))
                    {
                        if(Action == Actions.RemoveDuplicates)
                        {
                            // RemoveDuplicates sets a selection only on redo, over its own
                            // rectangle.
                            if(redo)
                            {
                                commandResult.ActiveCell = new CellReference(_selection._activeRow, _selection._activeColumn);
                                commandResult.SetSelection(_targetWorksheet ?? this.targetWorksheet, _row, _column, _rowCount, _columnCount);
                                commandResult.CommandAction = CommandActions.SelectScroll;
                            }
                        }
                        else
                        {
                            if(this.Action == Actions.MoveColumn)
                            {
                                // A column move to the right lands left of the target, because the
                                // columns it came from are removed: columns 2 to 3 moved to column
                                // 8 end at columns 6 to 7, so the selection starts at 8 - 2 = 6.
                                if(targetColumn > column)
                                {
                                    targetColumn -= columnCount;
                                }
                            }
                            else if(this.Action == Actions.MoveRow)
                            {
                                // The same shift for row moves.
                                if(targetRow > row)
                                {
                                    targetRow -= rowCount;
                                }
                            }

                            commandResult.CommandAction = redo ? CommandActions.SelectScroll : CommandActions.Select;

                            SetSelection(ref commandResult, targetRow, targetColumn, rowCount, columnCount);
                        }
                    }
                }
            }

            // One of two fixed category masks is added: the first when a count covers the whole
            // source axis, the other otherwise.
            commandResult.ActionCategory = actionCategory | (rowCount == sourceWorksheet.RowCount || columnCount == sourceWorksheet.ColumnCount ? (ActionCategory)0x141 : (ActionCategory)0x101);
            // Data change notices are released, except in the clipboard workbook.
            if(workbookSet._isUIManagerAttached && !targetWorksheet._workbook._fileVersion.IsClipboardWorkbook())
            {
                uiManager.ResumeDataChanged(false, true, false);
            }

            if(shouldFireStateChanged)
            {
                // A table change is added to the cell state before it is raised.
                if((commandResult.ActionCategory & ActionCategory.Table) != 0)
                {
                    var arg = (CellStateEventArgs)stateArgs;
                    arg.Table = true;
                }
                uiManager.OnStateChanged(stateArgs);
            }
        }

        if(hasEvent)
        {
            workbookSet.StopTrackingValueChangedCells();
        }
    }

    /// <summary>
    /// Selects the target rectangle with its top-left as active cell; subclasses can choose
    /// otherwise.
    /// </summary>
    internal virtual void SetSelection(ref CommandResult commandResult, int targetRow, int targetColumn, int rowCount, int columnCount)
    {
        commandResult.ActiveCell = new CellReference(targetRow, targetColumn);
        commandResult.SetSelection(_targetWorksheet, targetRow, targetColumn, rowCount, columnCount);
    }

    /// <summary>
    /// Moves a rectangle from the source sheet, the inherited member, to the destination.
    /// IsValidMove checks bounds, locks and the action manager first. With skip-hidden and more
    /// than one visible block, the method calls itself once per block and selects the block
    /// rectangles; otherwise MoveInternal moves the whole rectangle and, on first run, the moved
    /// rectangles are recorded for undo.
    /// </summary>
    internal virtual ActionResult<object> DoActionMove(int row, int column, int targetRow, int targetColumn, int rowCount, int columnCount,
                                                    ref ActionCategory invalidateCategory, ref List<Drawing.DrawingObject> addedDrawingObjects,
                                                    ref CommandResult commandResult, bool pasteSkipHidden, bool appendDataChange, bool redo)
    {
        var worksheet = this.targetWorksheet;

        var targetWorksheet = this.TargetWorksheet;

        var workbookSet = targetWorksheet.WorkbookSet;
        bool hasEvent = workbookSet.IsCellValueChangedEventAvailable();

        // targetRight is the last target column; a -1 column count spans the source sheet's full
        // width.
        int targetRight = columnCount == -1 ? targetColumn + worksheet.ColumnCount - 1 : targetColumn + columnCount - 1;

        DynamicArray<Chunk> rowVisibleBlocks, columnVisibleBlocks;

        if(IsValidMove(worksheet, row, column, targetWorksheet, targetRow, ref targetColumn, rowCount, columnCount,
                       IsUIAction, pasteSkipHidden, out rowVisibleBlocks, out columnVisibleBlocks, (BaseManipulationOptions)this.ManipulationOptions))
        {
            if(pasteSkipHidden)
            {
                // Blocks are row chunks and column chunks of the destination; each pair is moved
                // by a recursive call without skip-hidden.
                int visibleColumnCount = columnVisibleBlocks._size;
                int visibleRowCount = rowVisibleBlocks._size;

                if(visibleRowCount > 1 || visibleColumnCount > 1)
                {
                    addedDrawingObjects = null;
                    invalidateCategory = ActionCategory.General;

                    var sourceRows = rowVisibleBlocks._innerArray;
                    var destColumns = columnVisibleBlocks._innerArray;

                    if(hasEvent)
                    {
                        workbookSet.StartTrackingValueChangedCells();
                    }

                    var refs = new Reference[visibleRowCount * visibleColumnCount];

                    int outerLoopStart = 0, outerLoopEnd = visibleColumnCount, outerLoopIncrement = 1;
                    int innerLoopStart = 0, innerLoopEnd = visibleRowCount, innerLoopIncrement = 1;
                    bool firstRow = true, firstColumn = true;

                    // When source and destination overlap on one sheet and the destination lies
                    // below or to the right, blocks are processed from the last one backwards,
                    // starting past the far edge of the source, so no block is overwritten before
                    // it has been moved.
                    if(worksheet == targetWorksheet)
                    {
                        int sourceRefBottom = (row == -1) ? -1 : (row + rowCount - 1), sourceRefRight = (column == -1) ? -1 : (column + columnCount - 1),
                                targetBottom = targetRow + rowCount - 1;
                        if(Reference.IsIntersected(row, column, sourceRefBottom, sourceRefRight, targetRow, targetColumn, targetBottom, targetRight))
                        {
                            if(column != -1 && column < targetColumn)
                            {
                                outerLoopStart = visibleColumnCount - 1;
                                (outerLoopEnd, outerLoopIncrement) = (-1, -1);
                                column = sourceRefRight + 1;
                                firstRow = false;
                            }

                            if(row != -1 && row < targetRow)
                            {
                                innerLoopStart = visibleRowCount - 1;
                                (innerLoopEnd, innerLoopIncrement) = (-1, -1);
                                row = sourceRefBottom + 1;
                                firstColumn = false;
                            }
                        }
                    }

                    int moveCount = outerLoopStart;
                    while(moveCount != outerLoopEnd)
                    {
                        var sourceChunk = destColumns[moveCount];
                        targetColumn = sourceChunk.Index;
                        targetRight = sourceChunk.Index2;
                        int actionRow = row;
                        int to = innerLoopStart;
                        while(to != innerLoopEnd)
                        {
                            sourceChunk = sourceRows[to];

                            int columnLength = targetRight - targetColumn + 1;
                            int rowLength = sourceChunk.Length;

                            // While walking backwards the source start is stepped back by the
                            // block length; each call moves one block to its visible destination
                            // chunk.
                            if(!(bool)DoActionMove(firstColumn ? row : row - rowLength, firstRow ? column : column - columnLength, sourceChunk.Index,
                                            targetColumn, rowLength, columnLength,
                                            ref invalidateCategory, ref addedDrawingObjects, ref commandResult,
                                            false, appendDataChange, redo))
                            {
                                invalidateCategory = ActionCategory.General;
                                addedDrawingObjects = null;
                                return ActionResult<object>.Failed;
                            }

                            // Result rectangles are stored row-major: block row to, block column
                            // moveCount.
                            refs[to * visibleColumnCount + moveCount] = new Reference(sourceChunk.Index, targetColumn, sourceChunk.Index2, targetRight);

                            // The source row advances by the block length, backwards when
                            // reversed.
                            row += sourceChunk.Length * innerLoopIncrement;
                            to += innerLoopIncrement;
                        }

                        row = actionRow;
                        column += (targetRight - targetColumn + 1) * outerLoopIncrement;
                        moveCount += outerLoopIncrement;
                    }

                    if(hasEvent)
                    {
                        workbookSet.StopTrackingValueChangedCells();
                    }

                    commandResult.CommandAction = CommandActions.SelectScroll;
                    commandResult.SetSelection(targetWorksheet, refs);
                    return new ActionResult<object>(targetWorksheet, invalidateCategory);
                }
            }

            var expressionData = new AdjustExpressionData { IsTrackingDependentCells = true };

            // Moves the whole rectangle with table handling included, tracking dependents in
            // expressionData.
            var result = worksheet.MoveInternal(row, column, targetRow, targetColumn, rowCount, columnCount,
                                              this.ManipulationOptions,
                                              ref expressionData,
                                              targetWorksheet,
                                              true,
                                              appendDataChange,
                                              GrapeCity.Spreadsheet.Worksheet.CopyType.Action | GrapeCity.Spreadsheet.Worksheet.CopyType.IncTable, (int)BasicActions.MoveRange);

            if(result.Result.Success)
            {
                // Moved rectangles are recorded only on first run; redo reuses the earlier
                // records.
                if(!redo)
                {
                    _sourceMovingRefer.Add(new Reference(row, column, row + rowCount - 1, column + columnCount - 1));

                    // -1 starts turn the counts into the destination's full counts before the
                    // target rectangle is built; with pasting beyond the edge enabled the
                    // rectangle is clipped to the sheet.
                    rowCount = row == -1 ? targetWorksheet.RowCount : rowCount;
                    columnCount = column == -1 ? targetWorksheet.ColumnCount : columnCount;

                    int moveBottom = targetRow + rowCount - 1;
                    int moveRight = targetColumn + columnCount - 1;
                    if(targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled)
                    {
                        if(moveBottom >= targetWorksheet.RowCount)
                        {
                            moveBottom = targetWorksheet.RowCount - 1;
                        }
                        if(moveRight >= targetWorksheet.ColumnCount)
                        {
                            moveRight = targetWorksheet.ColumnCount - 1;
                        }
                    }

                    _targetMovingRefer.Add(new Reference(targetRow, targetColumn, moveBottom, moveRight));
                }

                invalidateCategory |= result.Result.Category;
                // Dependents and new shapes of this move are added to the command's lists.
                this.AppendDependentsAndShapes(ref expressionData, result._moveOrCopyDrawingObjects, result._shapeDatas);
                // Data change notices are released here, for both workbook sets, unless the caller
                // collects them itself.
                if(!appendDataChange)
                {
                    if(workbookSet._isUIManagerAttached)
                    {
                        workbookSet._uiManager.ResumeDataChanged(false, true, false);
                    }
                    var sourceWorkbookSet = worksheet._workbookSet;
                    if(workbookSet != sourceWorkbookSet && sourceWorkbookSet._isUIManagerAttached)
                    {
                        sourceWorkbookSet._uiManager.ResumeDataChanged(false, true, false);
                    }
                }
                commandResult.CommandAction = CommandActions.SelectScroll;
                // The selection shows every recorded destination rectangle.
                commandResult.SetSelection(targetWorksheet, GetTargetMovingReferences());
            }
            else
            {
                // On failure the dependents gathered so far are dropped.
                _dependentCells.Clear();
                _dependentObjects.Clear();
                _dependentDefinedNames.Clear();
                return result.Result;
            }

            return result.Result;
        }

        // An invalid move fails without touching the sheets.
        invalidateCategory = ActionCategory.General;
        addedDrawingObjects = null;
        return ActionResult<object>.Failed;
    }

    /// <summary>
    /// All recorded destination rectangles, in the order they were moved.
    /// </summary>
    private protected virtual Reference[] GetTargetMovingReferences() => _targetMovingRefer.ToArray();

    /// <exclude />
    internal static bool IsValidMove(Worksheet worksheet, int row, int column,
                                     Worksheet targetWorksheet, int targetRow, ref int targetColumn, int rowCount, int columnCount, bool isUIAction, bool pasteSkipHidden,
                                     out DynamicArray<Chunk> rowVisibleBlocks, out DynamicArray<Chunk> columnVisibleBlocks,
                                     BaseManipulationOptions options)
    {
        // Checks whether a move may proceed. rowCount and columnCount are copies, so clipping here
        // does not reach the caller, while targetColumn is by ref and the skip-hidden shift goes
        // back to it. With pasting beyond the edge enabled, oversized spans are clipped; without
        // it they fail.
        if(targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled)
        {
            if(targetRow + rowCount > targetWorksheet.RowCount)
            {
                rowCount = targetWorksheet.RowCount - targetRow;
            }

            if(targetColumn + columnCount > targetWorksheet.ColumnCount)
            {
                columnCount = targetWorksheet.ColumnCount - targetColumn;
            }
        }

        columnVisibleBlocks = rowVisibleBlocks = default;

        if(targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled)
        {
            // Copy columns.
            if(columnCount == -1)
            {
                // A whole-width source that does not fit is clipped to the remaining columns or,
                // when the sheet widths differ, starts at column 0 with the smaller width.
                if(targetColumn != -1 && targetColumn + worksheet.ColumnCount > targetWorksheet.ColumnCount)
                {
                    columnCount = targetWorksheet.ColumnCount - targetColumn;
                }
                else if(worksheet.ColumnCount != targetWorksheet.ColumnCount)
                {
                    (targetColumn, columnCount) = (0, Math.Min(targetWorksheet.ColumnCount, worksheet.ColumnCount));
                }
            }
            else if(targetColumn + columnCount > targetWorksheet.ColumnCount)
            {
                columnCount = targetWorksheet.ColumnCount - targetColumn;
            }

            // Copy rows.
            if(rowCount == -1)
            {
                if(targetRow != -1 && targetRow + worksheet.RowCount > targetWorksheet.RowCount ||
                   worksheet.RowCount != targetWorksheet.RowCount)
                {
                    (targetRow, rowCount) = (0, Math.Min(targetWorksheet.RowCount, worksheet.RowCount));
                }
            }
            else if(targetRow + rowCount > targetWorksheet.RowCount)
            {
                rowCount = targetWorksheet.RowCount - targetRow;
            }
        }
        else
        {
            // Copy columns.
            if(columnCount == -1)
            {
                // Without edge overflow, a whole-width source needs sheets of equal width that fit
                // from the target column, and an explicit span must fit: a 100 column sheet with
                // targetColumn 95 and 10 columns fails.
                if(targetColumn != -1 && targetColumn + worksheet.ColumnCount > targetWorksheet.ColumnCount || worksheet.ColumnCount != targetWorksheet.ColumnCount)
                {
                    return false;
                }
            }
            else if(targetColumn + columnCount > targetWorksheet.ColumnCount)
            {
                return false;
            }

            // Copy rows.
            if(rowCount == -1)
            {
                if(targetRow != -1 && targetRow + worksheet.RowCount > targetWorksheet.RowCount || worksheet.RowCount != targetWorksheet.RowCount)
                {
                    return false;
                }
            }
            else if(targetRow + rowCount > targetWorksheet.RowCount)
            {
                return false;
            }
        }

        // When the visibility bit at the target row or column is set, the start moves with
        // NextDifferenceVisible; the visible blocks holding the needed length are then built, and
        // failing to build them rejects the move.
        if(pasteSkipHidden)
        {
            var layoutManager = targetWorksheet._layoutManager;
            var wsRowCount = targetWorksheet._rowCount;
            var rowVisibilityMap = layoutManager.GetRowAxisVisibilityAsIntervalBitmap(targetRow, wsRowCount, false);

            if(rowVisibilityMap.Get(targetRow))
            {
                targetRow = layoutManager.NextDifferenceVisible(rowVisibilityMap, targetRow);
            }

            if(!SpreadsheetHelper.GetVisibleBlocks(targetWorksheet, targetRow, rowCount == -1 ? worksheet._rowCount : rowCount, wsRowCount, rowVisibilityMap, out rowVisibleBlocks))
            {
                return false;
            }

            var wsColumnCount = targetWorksheet._columnCount;
            var columnVisibilityMap = layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(targetColumn, wsColumnCount);

            if(columnVisibilityMap.Get(targetColumn))
            {
                targetColumn = layoutManager.NextDifferenceVisible(columnVisibilityMap, targetColumn);
            }

            var tc = targetColumn;

            if(!SpreadsheetHelper.GetVisibleBlocks(targetWorksheet, tc, columnCount == -1 ? worksheet._columnCount : columnCount, wsColumnCount, columnVisibilityMap, out columnVisibleBlocks))
            {
                return false;
            }

            int visibleColumnCount = columnVisibleBlocks._size;
            int visibleRowCount = rowVisibleBlocks._size;

            // With several blocks, each one is checked for locked cells (UI actions only) and
            // vetted by the action manager as a move of that block, with the block's row span and
            // the full source width.
            if(visibleRowCount > 1 || visibleColumnCount > 1)
            {
                var sourceRows = rowVisibleBlocks._innerArray;
                var destColumns = columnVisibleBlocks._innerArray;

                for(int moveCount = 0; moveCount < visibleColumnCount; ++moveCount)
                {
                    var sourceChunk = destColumns[moveCount];
                    targetColumn = sourceChunk.Index;
                    int targetRight = sourceChunk.Index2;
                    int actionRow = row;

                    for(int i = 0; i < visibleRowCount; ++i)
                    {
                        sourceChunk = sourceRows[i];

                        if(isUIAction && targetWorksheet.ContainsLockedCell(sourceChunk.Index, targetColumn, sourceChunk.Index2, targetRight))
                        {
                            return false;
                        }

                        var data = targetWorksheet._workbookSet._commandManager.CreateActionData(worksheet, row, column,
                                                                                              row + sourceChunk.Length - 1,
                                                                                              column + columnCount - 1,
                                                                                              sourceChunk.Index, targetColumn,
                                                                                              false, GrapeCity.Spreadsheet.Actions.Worksheet,
                                                                                              (int)BasicActions.MoveRange, null, targetWorksheet);

                        data._options = options;

                        if(targetWorksheet._actionManager.ShouldStopProcessing(ref data))
                        {
                            return false;
                        }

                        row += sourceChunk.Length;
                    }

                    row = actionRow;
                    column += targetRight - targetColumn + 1;
                }
            }

            return true;
        }

        // Without skip-hidden, UI actions fail when locked cells lie in the source or the
        // destination rectangle; -1 counts take the source sheet's full size.
        if(isUIAction)
        {
            if(worksheet.ContainsLockedCell(row, column, row + rowCount - 1, column + columnCount - 1) ||
               targetWorksheet.ContainsLockedCell(targetRow, targetColumn, rowCount == -1 ? targetRow + worksheet.RowCount - 1 : targetRow + rowCount - 1, columnCount == -1 ? targetColumn + worksheet.ColumnCount - 1 : targetColumn + columnCount - 1))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Adds new shape names, dependents and shape state data from one operation to the command's
    /// lists.
    /// </summary>
    private protected void AppendDependentsAndShapes(ref AdjustExpressionData expressionData, List<Drawing.DrawingObject> drawingObjects, Dictionary<uint, GrapeCity.Spreadsheet.Drawing.Shape.StateData> shapeDatas = null)
    {
        if(drawingObjects != null)
        {
            for(int i = 0, count = drawingObjects.Count; i < count; i++)
            {
                this._newShapes.Add(drawingObjects[i]._cNvPr._name);
            }
        }

        if(expressionData._dependentCells.Length != 0)
        {
            this._dependentCells.AppendArray(expressionData._dependentCells.ToArray());
        }

        if(expressionData._dependentObjects.Length != 0)
        {
            this._dependentObjects.AppendArray(expressionData._dependentObjects.ToArray());
        }

        if(expressionData._dependentDefinedNames.Length != 0)
        {
            this._dependentDefinedNames.AppendArray(expressionData._dependentDefinedNames.ToArray());
        }
        if(shapeDatas != null)
        {
            _shapeStateDatas ??= new Dictionary<uint, GrapeCity.Spreadsheet.Drawing.Shape.StateData>();

            foreach(var item in shapeDatas)
            {
                _shapeStateDatas.Add(item.Key, item.Value);
            }
        }
    }

    /// <summary>
    /// True when every reference is a single cell, and also for an empty array.
    /// </summary>
    private bool AreAllSingleCells(Reference[] references)
    {
        for(int count = references.Length, i = 0; i < count; i++)
        {
            if(references[i].RowCount != 1 || references[i].ColumnCount != 1)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Applies the merge option to the command's references. Merge center toggles: a merged range
    /// is unmerged and its alignment reset to General. Merge across and merge unmerge an already
    /// merged range and merge it again. A failed merge returns a failed result, except that merge
    /// across over single cells does not fail.
    /// </summary>
    private ActionResult<object> DoMergeAction()
    {
        var result = new ActionResult<object>(this.targetWorksheet);

        var range = this.targetWorksheet.Range(_references);
        if(range == null)
        {
            return ActionResult<object>.Failed;
        }

        switch(_mergeOption)
        {
            case MergeOption.MergeCenter:

                if(range.MergeCells)
                {
                    range.UnMerge();
                    range.HorizontalAlignment = HorizontalAlignment.General;
                }
                else if(AreAllSingleCells(_references))
                {
                    // Single cells are only centered; there is nothing to merge.
                    range.HorizontalAlignment = HorizontalAlignment.Center;
                }
                else
                {
                    if(range.Merge(false, true, false))
                    {
                        range.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                    else
                    {
                        return ActionResult<object>.Failed;
                    }
                }

                break;

            case MergeOption.MergeAcross:

                if(range.MergeCells)
                {
                    range.UnMerge();
                    range.Merge(true, true, false);
                }
                else if(range.Merge(true, true, false) == false && AreAllSingleCells(_references) == false)
                {
                    // Merge across fails only when merging fails and not every reference is a
                    // single cell.
                    return ActionResult<object>.Failed;
                }

                break;
            case MergeOption.Merge:

                if(range.MergeCells)
                {
                    range.UnMerge();
                    range.Merge(false, false, false);
                }
                else if(range.Merge(false, false, false) == false)
                {
                    return ActionResult<object>.Failed;
                }

                break;

            case MergeOption.UnMerge:
                range.UnMerge();
                break;
        }

        return result;
    }

    /// <summary>
    /// Moves whole rows or columns by inserting room at the target, moving the block into it and
    /// removing the block's old position. If the move or the removal fails, the block is moved back
    /// when the removal failed, the insertion is removed, the dependents are captured and Undo runs
    /// on the command before a failed result is returned.
    /// </summary>
    private ActionResult<object> DoMoveAction(int row, int column, int targetRow, int targetColumn, int rowCount, int columnCount, ref ActionCategory invalidateCategory, ref List<Drawing.DrawingObject> addedDrawingObjects, bool isColumn)
    {
        ActionResult<object> result;
        var worksheet = this.targetWorksheet;
        var expressionData = new AdjustExpressionData { IsTrackingDependentCells = true };

        if(isColumn)
        {
            // Every column from the leftmost of source and target to the sheet end shifts, so a
            // locked cell anywhere there rejects the move.
            if(worksheet.ContainsLockedCell(0, Math.Min(column, targetColumn), worksheet._rowCount - 1, worksheet._columnCount - 1))
            {
                return ActionResult<object>.Failed;
            }

            // Targets inside the block or right after it are rejected: column 3 with 2 columns
            // rejects targets 3 to 5.
            if(column <= targetColumn && column + columnCount >= targetColumn)
            {
                return ActionResult<object>.Failed;
            }

            var tableCollection = worksheet._listTables;
            if(tableCollection != null)
            {
                // A table that covers the target column but starts left of it would be split by
                // the insertion, so the move fails.
                var foundTables = tableCollection.Query(0, targetColumn, worksheet._rowCount - 1, targetColumn, true);
                if(foundTables != null)
                {
                    for(int k = 0; k < foundTables.Length; k++)
                    {
                        if(foundTables[k]._rangeRef.Column < targetColumn)
                        {
                            return ActionResult<object>.Failed;
                        }
                    }
                }
            }

            result = worksheet.InsertColumnsInternal(targetColumn, columnCount, ref expressionData, false, false, false);

            if(result.Success)
            {
                // Inserting left of the source shifts it right: source 10 with 2 columns and
                // target 4 sits at 12 after the insertion.
                if(targetColumn < column)
                {
                    column += columnCount;
                }

                // The block moves as whole columns into the inserted gap.
                var tempResult = worksheet.MoveInternal(-1, column, -1, targetColumn, 1, columnCount, this.ManipulationOptions, ref expressionData, worksheet, false, false, GrapeCity.Spreadsheet.Worksheet.CopyType.Action, (int)BasicActions.MoveRange);
                bool moved = false;

                if(tempResult.Result.Success)
                {
                    // Then the old columns, at their shifted position, are removed.
                    var tempResult2 = worksheet.RemoveColumnsInternal(column, columnCount, ref expressionData, false, false);

                    if(tempResult2.Success)
                    {
                        invalidateCategory = result.Category | tempResult.Result.Category | tempResult2.Category;
                        addedDrawingObjects = tempResult._moveOrCopyDrawingObjects;
                        moved = true;
                    }
                    else
                    {
                        // If the removal fails, the block is moved back out of the gap.
                        worksheet.MoveInternal(-1, targetColumn, -1, column, 1, columnCount, this.ManipulationOptions, ref expressionData, worksheet, false, false, GrapeCity.Spreadsheet.Worksheet.CopyType.Action, (int)BasicActions.MoveRange);
                    }
                }

                if(!moved)
                {
                    // Without a completed move, the inserted columns are removed again and Undo
                    // runs with the dependents gathered so far.
                    worksheet.RemoveColumnsInternal(targetColumn, columnCount, ref expressionData, false, false);

                    _dependentCells = expressionData._dependentCells;
                    _dependentObjects = expressionData._dependentObjects;
                    _dependentDefinedNames = expressionData._dependentDefinedNames;

                    Undo(true);
                    result = ActionResult<object>.Fail(worksheet, tempResult.Result.Details, tempResult.Result.ExceptionType);
                }
            }
        }
        else
        {
            // The row branch mirrors the column branch with rows.
            if(worksheet.ContainsLockedCell(Math.Min(row, targetRow), 0, worksheet._rowCount - 1, worksheet._columnCount - 1))
            {
                return ActionResult<object>.Failed;
            }

            if(row <= targetRow && row + rowCount >= targetRow)
            {
                return ActionResult<object>.Failed;
            }

            result = worksheet.InsertRowsInternal(targetRow, rowCount, false, true, ref expressionData, false, false);

            if(result.Success)
            {
                if(targetRow < row)
                {
                    row += rowCount;
                }

                var tempResult = worksheet.MoveInternal(row, -1, targetRow, -1, rowCount, 1, this.ManipulationOptions, ref expressionData, worksheet, false, false, GrapeCity.Spreadsheet.Worksheet.CopyType.Action, (int)BasicActions.MoveRange);
                bool moved = false;

                if(tempResult.Result.Success)
                {
                    var tempResult2 = worksheet.RemoveRowsInternal(row, rowCount, false, false, ref expressionData, false, BaseManipulationOptions.All);

                    if(tempResult2.Success)
                    {
                        invalidateCategory = result.Category | tempResult.Result.Category | tempResult2.Category;
                        addedDrawingObjects = tempResult._moveOrCopyDrawingObjects;
                        moved = true;
                    }
                    else
                    {
                        worksheet.MoveInternal(targetRow, -1, row, -1, rowCount, 1, this.ManipulationOptions, ref expressionData, worksheet, false, false, GrapeCity.Spreadsheet.Worksheet.CopyType.Action, (int)BasicActions.MoveRange);
                    }
                }

                if(!moved)
                {
                    worksheet.RemoveRowsInternal(targetRow, rowCount, false, false, ref expressionData, false, BaseManipulationOptions.All);

                    _dependentCells = expressionData._dependentCells;
                    _dependentObjects = expressionData._dependentObjects;
                    _dependentDefinedNames = expressionData._dependentDefinedNames;

                    Undo(true);
                    result = ActionResult<object>.Fail(worksheet, tempResult.Result.Details, tempResult.Result.ExceptionType);
                }
            }
        }

        // On success the dependents are kept and the whole moved axis is invalidated.
        if(result.Success)
        {
            _dependentCells = expressionData._dependentCells;
            _dependentObjects = expressionData._dependentObjects;
            _dependentDefinedNames = expressionData._dependentDefinedNames;

            worksheet.Workbook.WorkbookSet.UIManager.Invalidate(worksheet, isColumn ? -1 : 0, isColumn ? 0 : -1,
                isColumn ? -1 : worksheet.RowCount - 1, isColumn ? worksheet.ColumnCount - 1 : -1, invalidateCategory, null);
        }
        else
        {
            _dependentCells.Clear();
            _dependentObjects.Clear();
            _dependentDefinedNames.Clear();
        }

        return result;
    }

    /// <exclude />
    public override UndoSupport UndoSupport
    {
        // Row moves on a data bound sheet are never undoable, whatever value was set.
        get
        {
            if(this.Action == Actions.MoveRow && targetWorksheet.IsBindingData())
            {
                return UndoSupport.None;
            }

            return base.UndoSupport;
        }
        set
        {
            base.UndoSupport = value;
        }
    }

    /// <summary>
    /// Removes duplicate rows from the command's rectangle. CanRemoveDuplicates returns a negative
    /// code when the range cannot be processed; -1, -2 and any other negative value each map to
    /// their own localized message.
    /// </summary>
    private ActionResult<object> DoRemoveDuplicatesAction()
    {
        ActionResult<object> result;
        var expressionData = new AdjustExpressionData { IsTrackingDependentCells = true };
        var range = targetWorksheet.Range(_row, _column, _row + _rowCount - 1, _column + _columnCount - 1, true);

        int backupRowCount = range.CanRemoveDuplicates(_header == YesNoGuess.Yes);
        if(backupRowCount < 0)
        {
            if(backupRowCount == -1)
            {
                result = ActionResult<object>.Fail(targetWorksheet, GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("RemoveDuplicates.MergeCellsMustSameSize", null));
            }
            else if(backupRowCount == -2)
            {
                result = ActionResult<object>.Fail(targetWorksheet, GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("RemoveDuplicates.ContainsFormulaArray", null));
            }
            else
            {
                result = ActionResult<object>.Fail(targetWorksheet, GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("RemoveDuplicates.CannotApplyOnRange", null));
            }
        }
        else
        {
            var deleteCount = range.RemoveDuplicatesInternal(this._removingColumns, this._header, ref expressionData, false);

            if(deleteCount != 0)
            {
                result = new ActionResult<object>((object)deleteCount);

                this._dependentCells = expressionData._dependentCells;
                this._dependentObjects = expressionData._dependentObjects;
                this._dependentDefinedNames = expressionData._dependentDefinedNames;

                string formatString = GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("RemoveDuplicates.EndMessage", null);

                // The message shows removed and remaining rows: 10 rows with a header and 3
                // removed report 10 - 3 - 1 = 6 remaining.
                formatString = string.Format(formatString, deleteCount, (this._rowCount - deleteCount) - ((this._header == YesNoGuess.Yes) ? 1 : 0));

                result._details = formatString;
                return result;
            }

            // Removing nothing counts as a failure with its own message.
            result = ActionResult<object>.Fail(targetWorksheet, GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("RemoveDuplicates.NoDuplicate", null));
        }

        // Every failure path drops the tracked dependents.
        _dependentCells.Clear();
        _dependentObjects.Clear();
        _dependentDefinedNames.Clear();

        return result;
    }

    /// <summary>
    /// Removes hyperlinks from each reference, clipped to the accessible area, and stops at the
    /// first failure.
    /// </summary>
    private ActionResult<object> DoRemoveHyperlinks()
    {
        ActionResult<object> _result;
        var sheet = targetWorksheet;

        _result = new ActionResult<object>(sheet);

        var range = this._references;
        for(int i = 0, count = range.Length; i < count; i++)
        {
            Reference r = range[i];
            sheet.RefineAccessibleRangeReference(ref r);

            var result1 = sheet.RemoveHyperlinks(r.Row, r.Column, r.Row2, r.Column2, true, true);

            if(result1 == false)
            {
                _result = ActionResult<object>.Failed;
                break;
            }
        }

        return _result;
    }

    /// <summary>
    /// Clears each reference with the command's options and stops at the first failure; dependents
    /// are kept on success and cleared otherwise.
    /// </summary>
    private ActionResult<object> DoClearAction()
    {
        var expressionData = new AdjustExpressionData { IsTrackingDependentCells = true };

        ActionResult<object> actionResult;
        var book = targetWorksheet;

        actionResult = new ActionResult<object>(book);

        var range = this._references;
        for(int i = 0, count = range.Length; i < count; i++)
        {
            Reference r = range[i];
            var result1 = book.Clear(r.Row, r.Column, r.RowCount, r.ColumnCount, this.ManipulationOptions, ref expressionData, true, false);

            if(!(bool)result1)
            {
                actionResult = ActionResult<object>.Failed;
                break;
            }
        }

        if(actionResult.Success)
        {
            this._dependentCells = expressionData._dependentCells;
            this._dependentObjects = expressionData._dependentObjects;
            this._dependentDefinedNames = expressionData._dependentDefinedNames;
        }
        else
        {
            _dependentCells.Clear();
            _dependentObjects.Clear();
            _dependentDefinedNames.Clear();
        }

        return actionResult;
    }

    /// <exclude />
    internal static bool PasteWorksheet(Worksheet sourceWorksheet, int row, int column, Worksheet targetWorksheet, int targetRow,
                                 int targetColumn, int rowCount, int columnCount, ManipulationOptions manipulationOptions, bool pasteSkipHidden, ref CommandResult commandResult, out List<Drawing.DrawingObject> addedDrawingObjects, out ActionCategory invalidateCategory, out Dictionary<uint, GrapeCity.Spreadsheet.Drawing.Shape.StateData> shapeDatas, bool ignoreAutoFitRow = false,
                                 Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups = null, Dictionary<ConditionalFormatting, ConditionalFormatting> copiedConditionalFormat = null, PasteType pasteType = PasteType.All, PasteSpecialOperation pasteOperation = PasteSpecialOperation.None, WorksheetReference[] copyingRanges = null)
    {
        // Pastes a rectangle from the source sheet onto the target sheet. Whole-axis sources are
        // fitted to the target or rejected; skip-hidden pastes split into visible blocks that are
        // all vetted before any is pasted; other pastes run as one transpose, column width copy,
        // paste link or regular copy. On success the result carries the pasted rectangle in
        // _customData, and the new shapes and shape data are returned.
        bool transpose = (pasteOperation & PasteSpecialOperation.Transpose) != 0;

        int sourceRowCount;
        int sourceColumnCount;
        int backupTargetColumnCount;

        if(transpose)
        {
            // Transpose needs explicit bounds, so -1 starts become full spans.
            if(row == -1)
            {
                (row, rowCount) = (0, sourceWorksheet.RowCount);
            }

            if(column == -1)
            {
                (column, columnCount) = (0, sourceWorksheet.ColumnCount);
            }

            // The target extent swaps: 3 rows by 5 columns land as 5 rows by 3 columns, and
            // backupTargetColumnCount holds the last target column, targetColumn + 3 - 1.
            sourceRowCount = columnCount;
            sourceColumnCount = rowCount;

            backupTargetColumnCount = targetColumn + sourceColumnCount - 1;

            if(rowCount > 1 || columnCount > 1)
            {
                int sourceBottom = row + rowCount - 1;
                int sourceRight = column + columnCount - 1;
                int targetBottom = targetRow + sourceRowCount - 1;

                // Multi-cell transposes are vetted first with the fixed action code shown; a
                // refusal fails with its details.
                if(!targetWorksheet.IsValidToProcess(65552, row, column, sourceBottom, sourceRight, targetRow, targetColumn, targetBottom, backupTargetColumnCount, (BaseManipulationOptions)manipulationOptions, out var result))
                {
                    commandResult = CommandResult.Fail(result.Result._details);
                    addedDrawingObjects = null;
                    invalidateCategory = ActionCategory.General;
                    shapeDatas = null;
                    return false;
                }
            }
        }
        else
        {
            // Without transpose, -1 starts take the source sheet's full counts, and
            // backupTargetColumnCount is the last target column.
            sourceRowCount = row == -1 ? sourceWorksheet.RowCount : rowCount;
            sourceColumnCount = column == -1 ? sourceWorksheet.ColumnCount : columnCount;
            backupTargetColumnCount = column == -1 ? targetColumn + sourceWorksheet.ColumnCount - 1 : targetColumn + columnCount - 1;
        }

        shapeDatas = null;

        var workbookSet = targetWorksheet._workbookSet;
        var hasEvent = workbookSet.IsCellValueChangedEventAvailable();
        var pastingExceededValues = targetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled;

        // Paste columns.
        if(column == -1)
        {
            if((targetColumn == -1 || targetColumn + sourceWorksheet.ColumnCount <= targetWorksheet.ColumnCount) &&
               sourceWorksheet.ColumnCount == targetWorksheet.ColumnCount)
            {
                // Cut and Paste - copies source sheet to the target sheet.
            }
            else if(targetColumn + columnCount <= targetWorksheet.ColumnCount)
            {
                // User selected a bunch of columns from the original sheet and pasted it to the target sheet.
                // The number of columns in the target sheet must be greater than the copied range.
                column = 0;
                columnCount = sourceColumnCount;
            }
            else if(!pastingExceededValues)
            {
                // Otherwise the paste fails, unless pasting beyond the edge is enabled.
                return FailPaste(ref commandResult, out invalidateCategory, out addedDrawingObjects);
            }
        }
        else if(!pastingExceededValues && targetColumn + sourceColumnCount > targetWorksheet.ColumnCount)
        {
            // Explicit columns must fit from targetColumn unless pasting beyond the edge is
            // enabled.
            return FailPaste(ref commandResult, out invalidateCategory, out addedDrawingObjects);
        }

        // Paste rows.
        if(row == -1)
        {
            if((targetRow == -1 || targetRow + sourceWorksheet.RowCount <= targetWorksheet.RowCount) &&
               sourceWorksheet.RowCount == targetWorksheet.RowCount)
            {
                // Cut and Paste - copies source sheet to the target sheet.
            }
            else if(targetRow + sourceRowCount <= targetWorksheet.RowCount)
            {
                // User selected a bunch of rows from the original sheet and pasted it to the target sheet.
                // The number of rows in the target sheet must be greater than the copied range.
                row = 0;
                rowCount = sourceRowCount;
            }
            else if(!pastingExceededValues)
            {
                return FailPaste(ref commandResult, out invalidateCategory, out addedDrawingObjects);
            }
        }
        else if(!pastingExceededValues && targetRow + sourceRowCount > targetWorksheet.RowCount)
        {
            // Rows follow the same rules as columns.
            return FailPaste(ref commandResult, out invalidateCategory, out addedDrawingObjects);
        }

        // With skip-hidden, the start row and column move off a set visibility bit and the visible
        // blocks holding the source extent are built; failing to build them fails the paste.
        if(pasteSkipHidden)
        {
            var layoutManager = targetWorksheet._layoutManager;
            var wsRowCount = targetWorksheet._rowCount;
            var rowVisibilityMap = layoutManager.GetRowAxisVisibilityAsIntervalBitmap(targetRow, wsRowCount, false);

            if(rowVisibilityMap.Get(targetRow))
            {
                targetRow = layoutManager.NextDifferenceVisible(rowVisibilityMap, targetRow);
            }

            if(!SpreadsheetHelper.GetVisibleBlocks(targetWorksheet, targetRow, sourceRowCount, wsRowCount, rowVisibilityMap, out var rowVisibleBlocks))
            {
                return FailPaste(ref commandResult, out invalidateCategory, out addedDrawingObjects);
            }

            var wsColumnCount = targetWorksheet._columnCount;
            var columnVisibilityMap = layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(targetColumn, wsColumnCount);

            if(columnVisibilityMap.Get(targetColumn))
            {
                targetColumn = layoutManager.NextDifferenceVisible(columnVisibilityMap, targetColumn);
            }

            var tc = targetColumn;

            if(!SpreadsheetHelper.GetVisibleBlocks(targetWorksheet, targetColumn, sourceColumnCount, wsColumnCount, columnVisibilityMap, out var columnVisibleBlocks))
            {
                return FailPaste(ref commandResult, out invalidateCategory, out addedDrawingObjects);
            }

            int visibleColumnCount = columnVisibleBlocks._size;
            int visibleRowCount = rowVisibleBlocks._size;

            // The paste splits when there is more than one block, or when the first block is
            // shorter than the source yet ends before the sheet edge. Needing 5 rows with a first
            // block of 3 rows ending at row 40 of 100 splits; the same block ending on the last
            // row does not.
            bool splitRows = visibleRowCount > 1 ||
                             rowVisibleBlocks._innerArray[0].Length < sourceRowCount && rowVisibleBlocks._innerArray[0].Index2 < targetWorksheet.RowCount - 1;
            bool splitColumns = visibleColumnCount > 1 ||
                                columnVisibleBlocks._innerArray[0].Length < sourceColumnCount && columnVisibleBlocks._innerArray[0].Index2 < targetWorksheet.ColumnCount - 1;

            if(splitRows || splitColumns)
            {
                // -1 sources become explicit only on the axes that split.
                if(column < 0 && splitColumns)
                {
                    (column, columnCount) = (0, sourceWorksheet.ColumnCount);
                }

                if(row < 0 && splitRows)
                {
                    (row, rowCount) = (0, sourceWorksheet.RowCount);
                }

                addedDrawingObjects = null;
                invalidateCategory = ActionCategory.General;

                var sourceRows = rowVisibleBlocks._innerArray;
                var destColumns = columnVisibleBlocks._innerArray;

                if(hasEvent)
                {
                    workbookSet.StartTrackingValueChangedCells();
                }

                int destColumn = column;

                // First pass: each block pair is checked for locked cells and vetted by the action
                // manager as a copy. Nothing has been pasted yet, so a refusal fails without
                // changes.
                for(int i = 0; i < visibleColumnCount; ++i)
                {
                    var sourceChunk = destColumns[i];

                    targetColumn = sourceChunk.Index;
                    backupTargetColumnCount = sourceChunk.Index2;

                    int actionRow = row;

                    for(int j = 0; j < visibleRowCount; ++j)
                    {
                        sourceChunk = sourceRows[j];

                        if(targetWorksheet.ContainsLockedCell(sourceChunk.Index, targetColumn, sourceChunk.Index2, backupTargetColumnCount))
                        {
                            return FailPaste(ref commandResult, out invalidateCategory, out addedDrawingObjects);
                        }

                        var data = targetWorksheet._workbookSet._commandManager.CreateActionData(sourceWorksheet, row, column,
                                                                                              row + sourceChunk.Length - 1,
                                                                                              column + (backupTargetColumnCount - targetColumn),
                                                                                              sourceChunk.Index, targetColumn,
                                                                                              false, GrapeCity.Spreadsheet.Actions.Worksheet,
                                                                                              (int)BasicActions.CopyRange, null, targetWorksheet);

                        data._options = (BaseManipulationOptions)manipulationOptions;

                        var shouldStop = targetWorksheet._actionManager.ShouldStopProcessing(ref data);

                        // Changing-table actions recorded during the check are cleared whatever
                        // the decision.
                        data.ClearChangingTablesProcessingAction();

                        if(shouldStop)
                        {
                            return FailPaste(ref commandResult, out invalidateCategory, out addedDrawingObjects);
                        }

                        row += sourceChunk.Length;
                    }

                    row = actionRow;
                    column += backupTargetColumnCount - targetColumn + 1;
                }
                // The source start column is reset for the paste pass; targetColumn is reset from
                // tc below.
                column = destColumn;

                var resultRefs = new Reference[visibleColumnCount * visibleRowCount];

                int outerLoopStart = 0, outerLoopEnd = visibleColumnCount, outerLoopIncrement = 1;
                int innerLoopStart = 0, innerLoopEnd = visibleRowCount, innerLoopIncrement = 1;
                bool firstRow = true, firstColumn = true;

                targetColumn = tc;

                // With edge overflow, when the last block ends at or before targetRow +
                // sourceRowCount, the source height becomes the sum of block lengths: blocks of 3
                // and 2 rows make 5.
                if(pastingExceededValues && targetRow + sourceRowCount >= sourceRows[visibleRowCount - 1].Index2 && row != -1)
                {
                    int sumOfHeight = 0;
                    for(int i = 0; i < visibleRowCount; ++i)
                    {
                        sumOfHeight += sourceRows[i].Length;
                    }
                    sourceRowCount = sumOfHeight;
                }
                if(pastingExceededValues && targetColumn + sourceColumnCount >= destColumns[visibleColumnCount - 1].Index2 && column != -1)
                {
                    int sumOfWidth = 0;
                    for(int i = 0; i < visibleColumnCount; ++i)
                    {
                        sumOfWidth += destColumns[i].Length;
                    }
                    sourceColumnCount = sumOfWidth;
                }

                // Overlap on one sheet reverses the walk, as in DoActionMove.
                if(sourceWorksheet == targetWorksheet)
                {
                    int sourceRefBottom = row == -1 ? -1 : row + sourceRowCount - 1, sourceRefRight = column == -1 ? -1 : column + sourceColumnCount - 1;
                    int targetRefBottom = sourceRows[visibleRowCount - 1].Index2;

                    if(Reference.IsIntersected(row, column, sourceRefBottom, sourceRefRight,
                                           targetRow, targetColumn, targetRefBottom, backupTargetColumnCount))
                    {
                        if(column != -1 && column < targetColumn)
                        {
                            outerLoopStart = visibleColumnCount - 1;
                            (outerLoopEnd, outerLoopIncrement) = (-1, -1);
                            column = sourceRefRight + 1;
                            firstColumn = false;
                        }

                        if(row != -1 && row < targetRow)
                        {
                            innerLoopStart = visibleRowCount - 1;
                            (innerLoopEnd, innerLoopIncrement) = (-1, -1);
                            row = sourceRefBottom + 1;
                            firstRow = false;
                        }
                    }
                }

                int wholeColumn = 0;
                int wholeRow = 0;
                int backupTargetColumn = targetColumn;

                for(int columnLoop = outerLoopStart; columnLoop != outerLoopEnd; columnLoop += outerLoopIncrement)
                {
                    var sourceChunk = destColumns[columnLoop];
                    targetColumn = sourceChunk.Index;
                    backupTargetColumnCount = sourceChunk.Index2;
                    wholeColumn = Math.Max(wholeColumn, backupTargetColumnCount);

                    int actionRow = row;

                    for(int rowLoop = innerLoopStart; rowLoop != innerLoopEnd; rowLoop += innerLoopIncrement)
                    {
                        sourceChunk = sourceRows[rowLoop];
                        int columnLength = backupTargetColumnCount - targetColumn + 1;
                        int rowLength = sourceChunk.Length;

                        // Each block is pasted by a recursive call without skip-hidden; its return
                        // value is not checked, while its shapes, shape data and categories are
                        // merged.
                        _ = PasteWorksheet(sourceWorksheet,
                                                firstRow ? row : row - rowLength,
                                                firstColumn ? column : column - columnLength,
                                                targetWorksheet,
                                                sourceChunk.Index,
                                                targetColumn,
                                                rowLength,
                                                columnLength,
                                                manipulationOptions,
                                                false,
                                                ref commandResult,
                                                out var copiedShapes,
                                                out var categoryResult,
                                                out var sd,
                                                ignoreAutoFitRow,
                                                copiedSparklineGroups);

                        if(copiedShapes != null)
                        {
                            addedDrawingObjects ??= new List<Drawing.DrawingObject>();
                            addedDrawingObjects.AddRange(copiedShapes);
                        }

                        if(sd != null)
                        {
                            shapeDatas ??= new();

                            foreach(var item in sd)
                            {
                                shapeDatas.Add(item.Key, item.Value);
                            }
                        }

                        // Result rectangles are stored row-major by block.
                        resultRefs[rowLoop * visibleColumnCount + columnLoop] =
                            new Reference(sourceChunk.Index, targetColumn, sourceChunk.Index2, backupTargetColumnCount);

                        invalidateCategory |= categoryResult;
                        row += sourceChunk.Length * innerLoopIncrement;
                        wholeRow = Math.Max(wholeRow, sourceChunk.Index2);
                    }

                    row = actionRow;
                    column += (backupTargetColumnCount - targetColumn + 1) * outerLoopIncrement;
                }

                commandResult.CommandAction = CommandActions.Select;
                commandResult.SetSelection(targetWorksheet, resultRefs);
                // _customData spans from the target origin to the furthest block bottom and right.
                commandResult._customData = new Reference(targetRow, backupTargetColumn, wholeRow, wholeColumn);

                if(hasEvent)
                {
                    workbookSet.StopTrackingValueChangedCells();
                }

                return true;
            }
        }

        // backupRow and backupColumn are the last target row and column of the paste; with edge
        // overflow they are clipped to the sheet.
        var backupRow = targetRow + sourceRowCount - 1;
        var backupColumn = targetColumn + sourceColumnCount - 1;

        if(pastingExceededValues)
        {
            if(backupRow >= targetWorksheet.RowCount)
            {
                backupRow = targetWorksheet.RowCount - 1;
            }
            if(backupColumn >= targetWorksheet.ColumnCount)
            {
                backupColumn = targetWorksheet.ColumnCount - 1;
            }
        }

        // A locked cell in the target rectangle fails the paste.
        if(!targetWorksheet.ContainsLockedCell(targetRow, targetColumn, backupRow, backupColumn))
        {
            if(hasEvent)
            {
                workbookSet.StartTrackingValueChangedCells();
            }

            var isClipboardWorkbook = targetWorksheet._workbook._fileVersion.IsClipboardWorkbook();
            // Pastes into the clipboard workbook copy as CopySheet, all others as ClipboardPaste.
            var pastingType = isClipboardWorkbook ? GrapeCity.Spreadsheet.Worksheet.CopyType.CopySheet : GrapeCity.Spreadsheet.Worksheet.CopyType.ClipboardPaste;

            ActionData data;
            var expressionData = default(AdjustExpressionData);

            if(transpose)
            {
                data = sourceWorksheet.Transpose(row, column, targetRow, targetColumn, rowCount, columnCount, manipulationOptions, ref expressionData, targetWorksheet, true, true, pastingType, copiedSparklineGroups, copiedConditionalFormat, pasteType, pasteOperation);
            }
            else
            {
                switch(pasteType)
                {
                    case PasteType.ColumnWidths:
                        // Column width pastes copy the column axis only and report success.
                        sourceWorksheet._layoutManager.CopyEntireAxis(-1, column, targetWorksheet._layoutManager, -1, targetColumn, -1, columnCount);
                        targetWorksheet.NotifyUIManager(ActionCategory.Layout);
                        data = default;
                        data.Result = new(targetWorksheet);
                        break;
                    case PASTE_LINK:
                        data = default;
                        // Paste link takes the workbook's copying ranges when none are given; the
                        // first range decides whether the link is a single cell.
                        copyingRanges ??= sourceWorksheet.Workbook.CopyingRanges;
                        var isOneCell = copyingRanges[0]._range.IsOneCell();
                        data.Result = targetWorksheet.PasteLink(sourceWorksheet, row, column, targetWorksheet, targetRow, targetColumn,
                                                                rowCount, columnCount, isOneCell, true);
                        break;
                    default:
                        data = sourceWorksheet.CopyInternal(row,
                                                            column,
                                                            targetRow,
                                                            targetColumn,
                                                            rowCount,
                                                            columnCount,
                                                            manipulationOptions,
                                                            ref expressionData,
                                                            targetWorksheet,
                                                            true,
                                                            true,
                                                            pastingType,
                                                            copiedSparklineGroups,
                                                            copiedConditionalFormat, pasteType: pasteType, pasteOperation: pasteOperation);

                        var copyResult = data.Result;
                        // A successful copy selects the target rectangle; a failure reports its
                        // details.
                        if(copyResult.Success)
                        {
                            commandResult.CommandAction = CommandActions.Select;
                            var selectingRange = new Reference[] { new Reference(targetRow, targetColumn, backupRow, backupColumn) };
                            commandResult.SetSelection(targetWorksheet, selectingRange);
                        }
                        else
                        {
                            commandResult.Success = false;
                            commandResult._customData = copyResult._details;
                        }
                        break;

                }
            }

            if(data.Result.Success)
            {
                // On success the target rectangle becomes _customData; outside the clipboard
                // workbook volatile cells recalculate, data changes are released and rows are
                // fitted when automatic row height is off.
                invalidateCategory = data.Result.Category;
                var temp = new Reference(targetRow, targetColumn, backupRow, backupColumn);

                commandResult._customData = temp;

                if(!isClipboardWorkbook)
                {
                    workbookSet._calcEngine.TriggerVolatileCells();
                    workbookSet._uiManager.ResumeDataChanged(false, true, false);

                    if(!ignoreAutoFitRow)
                    {
                        if(!targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight)
                        {
                            targetWorksheet.RefineAccessibleRangeReference(ref temp);
                            targetWorksheet.AutoFitRow(temp.Row, temp.Column, temp.Row2, backupColumn, false, false);
                        }
                    }
                }

                addedDrawingObjects = data._moveOrCopyDrawingObjects;
                shapeDatas = data._shapeDatas;

                if(hasEvent)
                {
                    workbookSet.StopTrackingValueChangedCells();
                }

                return true;
            }

            // Failure details go into _customData before the shared failure exit.
            commandResult.Success = false;
            commandResult._customData = data.Result.Details;

            if(hasEvent)
            {
                workbookSet.StopTrackingValueChangedCells();
            }
        }

        // Locked target cells and failed pastes end here.
        return FailPaste(ref commandResult, out invalidateCategory, out addedDrawingObjects);

        // Shared failure exit: marks the result failed, resets the category and drops the shape
        // list.
        static bool FailPaste(ref CommandResult result, out ActionCategory category, out List<Drawing.DrawingObject> drawingObjects)
        {
            result.Success = false;
            category = ActionCategory.General;
            drawingObjects = null;
            return false;
        }
    }

    /// <summary>
    /// Standalone backup sheet in a new IO workbook, sized like the given sheet.
    /// </summary>
    private protected Worksheet CreateBackupWorksheet(Worksheet worksheet)
    {
        var backupBook = worksheet._workbookSet._factory.CreateIOWorkbook(worksheet.Workbook, null);
        var backupWorksheet = backupBook._worksheets.Add(worksheet.Name, -1, WorksheetType.Worksheet);
        backupWorksheet.ColumnCount = worksheet.ColumnCount;
        backupWorksheet.RowCount = worksheet.RowCount;
        return backupWorksheet;
    }
    /// <exclude />
    public static RangeActionsCommand ClearHyperlinks(Worksheet worksheet, Reference[] references)
    {
        // Uses the Clear constructor, so the action is Clear with formats and reference lines,
        // plus the auto row height the constructor adds.
        var cmd = new RangeActionsCommand(worksheet, references, ManipulationOptions.Formats | ManipulationOptions.ReferenceLines);
        return cmd;
    }
    /// <exclude />
    public static RangeActionsCommand RemoveHyperlinks(Worksheet worksheet, Reference[] references)
    {
        // Built like a clear with contents, formats and reference lines, then switched to
        // RemoveHyperlinks, which DoRemoveHyperlinks carries out.
        var cmd = new RangeActionsCommand(worksheet, references, ManipulationOptions.Contents | ManipulationOptions.Formats | ManipulationOptions.ReferenceLines);
        cmd.Action = Actions.RemoveHyperlinks;
        return cmd;
    }
}
