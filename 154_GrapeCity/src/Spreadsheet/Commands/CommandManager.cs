/*
 * Keeps the undo and redo history for a workbook set and runs commands through it. Execute and
 * ExecuteInternal run a command, push it onto the undo list when it supports undo, and dispose it
 * otherwise. Undo moves the newest entry to the redo list, and Redo replays it back onto the undo
 * list. Both lists are capped by the same limit, and the oldest entry is disposed when a list
 * overflows. While a command runs, it is held in a shared field so that the CreateActionData
 * overloads can stamp it onto the action data they build.
 */
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Represents the command manager. The CommandManager class handles undo and redo commands.
    /// </summary>
    /// <example>
    /// <para>The following code example demonstrates how to use this class to undo and redo commands.</para>
    /// <code>
    /// IWorkbook workbook;
    /// // ...Initializing workbook code...
    /// var worksheet = workbook.Worksheets.Active;
    /// var commandManager = workbook.GetCommandManager();
    /// if (commandManager == null)
    /// { 
    ///     return; 
    /// }
    /// // If undo command can be executed, perform the following operations.
    /// if (commandManager.CanUndo())
    /// {
    ///     // Undoing the changes.
    ///     commandManager.Undo();
    /// }
    /// // If redo command can be executed, perform the following operations.
    /// if (commandManager.CanRedo())
    /// {
    ///     // Redoing the changes.
    ///     commandManager.Redo();
    /// }
    /// </code>
    /// </example>
    public class CommandManager
    {
        /// <summary>
        /// Maximum length of each history list; 100 by default, and a value of 0 or less turns undo
        /// off.
        /// </summary>
        private int _undoLimit;
        /// <summary>
        /// The oldest entry is at the front and the newest at the back, so Undo takes from Last and
        /// eviction takes from First.
        /// </summary>
        private LinkedList<Command> _undoList;
        private LinkedList<Command> _redoList;
        /// <summary>
        /// Set only while a command executes, undoes or redoes, and reset to null in each finally
        /// block.
        /// </summary>
        private Command _currentCommand;
        private WorkbookSet _workbookSet;

        /// <summary>
        /// Initializes the command manager.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected internal CommandManager(WorkbookSet workbookSet)
        {
            _workbookSet = workbookSet;
            _undoLimit = 100;
            _undoList = new LinkedList<Command>();
            _redoList = new LinkedList<Command>();
        }

        /// <summary>
        /// Gets the <see cref="IWorkbookSet"/>.
        /// </summary>
        public IWorkbookSet WorkbookSet { get { return _workbookSet; } }

        /// <summary>
        /// Reads the UI manager straight from the workbook set, without checking whether it is
        /// attached.
        /// </summary>
        private UIManager  uiManager { get { return _workbookSet._uiManager; } }

        /// <summary>
        /// Returns a value that indicates whether an undo action can be performed.  
        /// </summary>
        public bool CanUndo()
        {
            return _undoList.Count != 0;
        }

        /// <summary>
        /// Returns a value that indicates whether a redo action can be performed.  
        /// </summary>
        public bool CanRedo()
        {
            return _redoList.Count != 0;
        }

        /// <summary>
        /// Gets a value that indicates whether the undo feature is enable.  
        /// </summary>
        public bool IsUndoSupported
        {
            // A limit of 0 makes Execute mark commands as Ignore and skip recording them.
            get { return _undoLimit > 0; }
        }

        /// <summary>
        /// Gets or sets the maximum allowable number of saved undo actions.
        /// </summary>
        public int Limit
        {
            get
            {
                return _undoLimit;
            }
            set
            {
                if (_undoLimit != value)
                {
                       _undoLimit = value;

                    // Lowering the limit trims the oldest undo entries; for example, 100 entries
                    // with a new limit of 60 removes the first 40. The redo list is left as it is.
                    while (_undoList.Count > value)
                        _undoList.RemoveFirst();
                }
            }
        }

        /// <summary>
        /// Clears the undo/redo stack.
        /// </summary>
        public virtual void Clear()
        {
            // Each command in both lists is disposed before the lists are emptied.
            CleanCommandList(_redoList);
            CleanCommandList(_undoList);
        }

        /// <summary>
        /// Returns true only when the command was stored in the undo list, which tells the caller
        /// not to dispose it.
        /// </summary>
        private bool AddValidCommand(Command command, bool redo = false)
        {
            switch(command.UndoSupport)
            {
                case UndoSupport.Supported:
                    // A command whose undo state is not valid is not stored, and the caller
                    // disposes it.
                    if (!command.IsValidUndoState())
                        break;
                    // A new action makes the pending redo history obsolete. A replayed redo passes
                    // true so the remaining redo entries survive.
                    if (!redo)
                    {
                        _redoList.Clear();
                    }
                    _undoList.AddLast(command);
                    // With the default limit, adding the 101st entry disposes and removes the
                    // oldest one, so the count goes back to 100.
                    if (_undoList.Count > _undoLimit)
                    {
                        command = _undoList.First.Value;
                        command.Dispose();
                        _undoList.RemoveFirst();
                    }
                    return true;
                // Ignored commands leave both histories untouched.
                case UndoSupport.Ignore:
                    break;
                // Any other support value disposes and discards the whole history, so no undo can
                // cross this command.
                default:
                    CleanCommandList(_redoList);
                    CleanCommandList(_undoList);
                    break;
            }

            return false;

        }

        private void SaveToRedoList(Command command)
        {
            _redoList.AddLast(command);
            // The redo list shares the undo limit and evicts its oldest entry in the same way.
            if (_redoList.Count > _undoLimit)
            {
                command = _redoList.First.Value;
                command.Dispose();
                _redoList.RemoveFirst();
            }
        }

        private void CleanCommandList(LinkedList<Command> commandList)
        {
            if (commandList.Count != 0)
            {
                // Disposes each command from front to back, then clears the nodes in one call.
                var current = commandList.First;
                do
                {
                    current.Value.Dispose();
                    var next = current.Next;
                    current = next;
                } while (current != null);

                commandList.Clear();
            }
        }

        /// <summary>
        /// Executes the specified command. 
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <param name="workbook">Represents a <see cref="Workbook"/> in the <see cref="WorkbookSet"/>.</param>
        /// <param name="notifyUI">Represents whether need to notify UI of the action after executed.</param>
        /// <returns>The <see cref="CommandResult"/>.</returns>
        public virtual CommandResult Execute(Command command, IWorkbook workbook = null, bool notifyUI = true)
        {
            // A non-null workbook must be a Workbook instance, because this cast throws for any
            // other IWorkbook implementation.
            var wb = (Workbook)workbook;
            var value = ExecuteInternal(command, wb);
            // The UI hears about the command only when a workbook is given and its set has a UI
            // manager attached. The result is passed by reference, so the UI may change the value
            // returned.
            if (notifyUI && wb != null)
            {
                var wbSet = wb._workbookSet;
                if (wbSet._isUIManagerAttached)
                    wbSet._uiManager.OnExecutedCommand(ref value);
            }
            return value;
        }

        internal CommandResult ExecuteInternal(Command command, Workbook workbook = null)
        {
            // True means the command is disposed in the finally block. It turns false only when
            // the undo list has taken ownership of the command.
            bool valid = true;
            try
            {
                // A command without a worksheet targets the workbook's active sheet. Without a
                // workbook it fails at once, yet it is still disposed.
                if (command.Worksheet == null)
                {
                    if (workbook == null)
                        return CommandResult.Failed;
                    command.Worksheet = workbook.ActiveSheet;
                }

                // Published before execution so that any ActionData created during the run refers
                // to this command.
                _currentCommand = command;

                if (IsUndoSupported)
                {
                    // False marks a first run rather than a redo replay.
                    CommandResult result = command.ExecuteInternal(false);
                    if (result.Success)
                    {
                        if (AddValidCommand(command))
                        {
                            valid = false;
                            return result;
                        }
                    }

                    return result;
                }

                // When undo is off, the command is told to ignore undo before it runs, and it is
                // disposed afterwards.
                command.UndoSupport = UndoSupport.Ignore;
                return command.ExecuteInternal(false);
            }
            finally
            {
                if(valid)
                    command.Dispose();
                _currentCommand = null;
            }
        }


        /// <summary>
        /// Performs the undo action.
        /// </summary>
        public CommandResult Undo()
        {
            // An empty history returns Failed without touching the UI.
            if (_undoList.Count != 0)
            {
                CommandResult comandResult;
                bool disposeCommand = true;
                var command = _undoList.Last.Value;
                // The command is removed before undoing it. If the undo fails, it is disposed and
                // leaves both histories.
                _undoList.RemoveLast();
                try
                {
                    _currentCommand = command;
                    comandResult = command.UndoInternal();
                    if (comandResult.Success)
                    {
                        SaveToRedoList(command);
                        disposeCommand = false;
                    }
                }
                finally
                {
                    if (disposeCommand)
                        command.Dispose();
                    _currentCommand = null;
                }

                // The workbook is read from the command after the finally block, even if the
                // command was disposed there.
                Workbook workbook = command._workbook;
                if (workbook != null)
                {
                    var wbSet = workbook._workbookSet;
                    if (wbSet._isUIManagerAttached)
                        wbSet._uiManager.OnExecutedCommand(ref comandResult);
                }

                return comandResult;
            }

            return CommandResult.Failed;
        }

        /// <summary>
        /// Performs the redo action.
        /// </summary>
        public CommandResult Redo()
        {
            if (_redoList.Count != 0)
            {
                CommandResult commandResult;
                bool disposeCommand = true;
                var command = _redoList.Last.Value;
                _redoList.RemoveLast();
                try
                {
                    _currentCommand = command;
                    // True lets the command know it is being replayed.
                    commandResult = command.ExecuteInternal(true);
                    if (commandResult.Success)
                    {
                        // Passing true keeps the rest of the redo list. A command that
                        // AddValidCommand rejects is disposed.
                        if (AddValidCommand(command, true))
                            disposeCommand = false;
                    }
                    else
                    {
                        // A failed replay empties both histories without disposing their commands,
                        // so no undo or redo is offered afterwards.
                        _redoList.Clear();
                        _undoList.Clear();
                    }
                }
                finally
                {
                    if (disposeCommand)
                        command.Dispose();
                    _currentCommand = null;
                }

                Workbook workbook = command._workbook;
                if (workbook != null)
                {
                    var wbSet = workbook._workbookSet;
                    if (wbSet._isUIManagerAttached)
                        wbSet._uiManager.OnExecutedCommand(ref commandResult);
                }

                return commandResult;
            }

            return CommandResult.Failed;
        }

        /// <summary>
        /// Builds data for an action with no destination. The target sheet is the source sheet and
        /// all destination coordinates are -1.
        /// </summary>
        internal ActionData CreateActionData(Worksheet worksheet,
            int row, int column, int row2, int column2,
            Actions action, int actionDetails, object contextData = null)
        {
            var data = new ActionData()
            {
                _command = _currentCommand,
                _worksheet = worksheet,
                _targetWorksheet = worksheet,
                _row = row,
                _row2 = row2,
                _column = column,
                _column2 = column2,
                _toRow = -1,
                _toColumn = -1,
                _toRow2 = -1,
                _toColumn2 = -1,
                _action = action,
                _actionDetails = actionDetails,
                _contextData = contextData,
                _options = BaseManipulationOptions.All,
                Result = ActionResult<object>.Failed
            };
            return data;
        }

        internal ActionData CreateActionData(Worksheet worksheet,
            int row, int column, int row2, int column2,
            int toRow, int toColumn, bool transpose, Actions action, int actionDetails, 
            object contextData = null, Worksheet targetWorksheet = null)
        {
            // A row of -1 is widened to the source sheet's full row span only when a different
            // target sheet has another row count. For example, a 1000-row source with a 500-row
            // target gives rows 0 to 999.
            if (row == -1 && targetWorksheet != null && targetWorksheet != worksheet && targetWorksheet._rowCount != worksheet._rowCount)
            {
                row = 0;
                row2 = worksheet._rowCount - 1;
            }
            if (column == -1 && targetWorksheet != null && targetWorksheet != worksheet && targetWorksheet._columnCount != worksheet._columnCount)
            {
                column = 0;
                column2 = worksheet._columnCount - 1;
            }

            var data = new ActionData()
            {
                _command = _currentCommand,
                _worksheet = worksheet,
                _targetWorksheet = targetWorksheet ?? worksheet,
                _row = row,
                _row2 = row2,
                _column = column,
                _column2 = column2,
                _toRow = toRow,
                _toColumn = toColumn,
                _toRow2 = actionDetails == 65551 ? row -1 :
                    toRow + (transpose ? column2 - column : row2 - row),
                _toColumn2 = actionDetails == 65550 ? column - 1 : 
                    toColumn + (transpose ? row2 - row : column2 - column),
                TranslatedRows = row == -1 ? 0 : toRow - row,
                TranslatedColumns = column == -1 ? 0 : toColumn - column,
                _action = action,
                _actionDetails = actionDetails,
                _contextData = contextData,
                _options = BaseManipulationOptions.All,
                Result = ActionResult<object>.Failed
            };

            return data;
        }

        /// <summary>
        /// Wraps one expression, which may be null, in a list for a Cell action. The detail code is
        /// 131074 for a null expression and 131073 otherwise.
        /// </summary>
        internal ActionData CreateActionData(Worksheet worksheet, int row, int column, int row2, int column2, 
            GrapeCity.CalcEngine.Expression expression)
        {
            var data = new ActionData()
            {
                _command = _currentCommand,
                _worksheet = worksheet,
                _targetWorksheet = worksheet,
                _expressions = new List<GrapeCity.CalcEngine.Expression> { expression },
                _row = row,
                _row2 = row2,
                _column = column,
                _column2 = column2,
                _toRow = -1,
                _toColumn = -1,
                _action = Actions.Cell,
                _actionDetails = expression == null ? 131074 : 131073,
                _options = BaseManipulationOptions.All,
                Result = ActionResult<object>.Failed
            };

            return data;
        }

        /// <summary>
        /// Gets the drawing objects which need to lookup the ActiveSheet.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected internal virtual DrawingObject[] GetLookupDrawingObjects(Workbook workbook)
        {
            // The base manager has no drawing objects to look up; derived managers can override
            // this.
            return null;
        }
    }
}
