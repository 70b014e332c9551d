/*
 * Runs undoable spreadsheet commands for cell notes, the print area and pasting the list of
 * defined names. NoteActionsCommand objects come from static factories that fix an action and, for
 * navigation and selection, a starting cell; ExecuteCoreInternal then dispatches on that action.
 * NavigateNext and NavigatePrevious scan comment storage row by row past hidden rows and columns,
 * then move on to neighbouring visible sheets, and NavigateComment activates the found sheet and
 * shows and selects the note. For Add, SaveUndoStateCore records the drawing counters so Undo can
 * delete the note and put them back. PrintAreaCommand saves the old print area before setting the
 * new one. PasteDefinedNameListCommand clears a block and writes names, plus their formulas in
 * two-column mode, one per row.
 */
using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
using DrawingShape = GrapeCity.Spreadsheet.Drawing.Shape;
using ShapeType = GrapeCity.Spreadsheet.Drawing.ShapeType;

namespace GrapeCity.Spreadsheet.Commands
{
    #region NoteActionsCommand

    /// <summary>
    /// Represents a command which can add, edit, navigate and toggle notes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class NoteActionsCommand : Command
    {
        /// <summary>
        /// The operation fixed by the factory. ExecuteCoreInternal, SaveUndoStateCore, Undo and
        /// ToString all switch on it.
        /// </summary>
        private NoteCommandAction _action;
        /// <summary>
        /// Cell the command works from. Add captures the view's active cell when the command is
        /// created, and Next, Previous and Select take it from their caller. Edit and the toggles
        /// leave it at zero and never read it.
        /// </summary>
        private int _activeCellRow;
        private int _activeCellColumn;
        /// <summary>
        /// Drawing counters copied by SaveUndoStateCore before a note is added. Undo writes them
        /// back, so the counters return to the values they had before the note was created.
        /// </summary>
        private uint _latestDrawingObjectIdInternal;
        private uint _latestDrawingObjectNameIndexInternal;
        private uint _latestLegacyObjectNameIndexInternal;

        /// <summary>
        /// Picks the branch taken in ExecuteCoreInternal. Only Add has undo state, and only Add and
        /// Edit get their own description in ToString.
        /// </summary>
        public enum NoteCommandAction
        {
            Add,
            Edit,
            Previous,
            Next,
            ToggleNote,
            ToggleAllNotes,
            ConvertToComments,
            Select,
            // The ribbon's names for the values above.
            PreviousNote = Previous,
            NextNote = Next,
        }

        /// <summary>
        /// Takes the concrete Worksheet because it reads the view's active cell now, at creation,
        /// rather than at execution. Execute, undo and redo therefore all act on the same cell.
        /// </summary>
        public static NoteActionsCommand Add(Worksheet worksheet)
        {
            NoteActionsCommand command = new NoteActionsCommand(worksheet, NoteCommandAction.Add);
            worksheet._view.GetActiveCell(out command._activeCellRow, out command._activeCellColumn);
            return command;
        }

        /// <summary>
        /// The worksheet may be null here. ConvertToComments passes null and sets _workbook itself.
        /// </summary>
        private NoteActionsCommand(IWorksheet worksheet, NoteCommandAction action)
            : base(worksheet)
        {
            _action = action;
        }

        /// <summary>
        /// Has no worksheet of its own. At execution it works on whatever sheet is active in the
        /// workbook, and it is kept out of undo history.
        /// </summary>
        public static NoteActionsCommand ConvertToComments(IWorkbook workbook)
        {
            NoteActionsCommand command = new NoteActionsCommand(null, NoteCommandAction.ConvertToComments);
            command._workbook = (Workbook)workbook;
            command.UndoSupport = Commands.UndoSupport.None;
            return command;
        }

        /// <summary>
        /// Flips note visibility sheet-wide. UndoSupport None keeps the toggle out of undo history.
        /// </summary>
        public static NoteActionsCommand ToggleAllNotes(IWorksheet worksheet)
        {
            NoteActionsCommand command = new NoteActionsCommand(worksheet, NoteCommandAction.ToggleAllNotes);
            command.UndoSupport = Commands.UndoSupport.None;
            return command;
        }

        /// <summary>
        /// Toggles the note resolved at execution time, from the selected note shape or the active
        /// cell, and records no undo.
        /// </summary>
        public static NoteActionsCommand ToggleNote(IWorksheet worksheet)
        {
            NoteActionsCommand command = new NoteActionsCommand(worksheet, NoteCommandAction.ToggleNote);
            command.UndoSupport = Commands.UndoSupport.None;
            return command;
        }

        /// <summary>
        /// Starts the search at the note's own cell, so the result is the next note after it, never
        /// the note itself.
        /// </summary>
        public static NoteActionsCommand Next(IWorksheet worksheet, CommentBase comment)
        {
            var command = Next(worksheet, comment.Row, comment.Column);
            return command;
        }

        /// <summary>
        /// Navigation only changes selection and visibility. UndoSupport Ignore keeps it out of
        /// undo history.
        /// </summary>
        public static NoteActionsCommand Next(IWorksheet worksheet, int row, int column)
        {
            NoteActionsCommand command = new NoteActionsCommand(worksheet, NoteCommandAction.Next);
            command._activeCellRow = row;
            command._activeCellColumn = column;
            command.UndoSupport = Commands.UndoSupport.Ignore;
            return command;
        }

        public static NoteActionsCommand Previous(IWorksheet worksheet, CommentBase comment)
        {
            NoteActionsCommand command = Previous(worksheet, comment.Row, comment.Column);
            command.UndoSupport = Commands.UndoSupport.Ignore;
            return command;
        }

        public static NoteActionsCommand Previous(IWorksheet worksheet, int row, int column)
        {
            NoteActionsCommand command = new NoteActionsCommand(worksheet, NoteCommandAction.Previous);
            command._activeCellRow = row;
            command._activeCellColumn = column;
            command.UndoSupport = Commands.UndoSupport.Ignore;
            return command;
        }

        /// <summary>
        /// Shows and selects the note at the given cell without searching; see the Select branch of
        /// ExecuteCoreInternal.
        /// </summary>
        public static NoteActionsCommand Select(IWorksheet worksheet, int row, int column)
        {
            NoteActionsCommand command = new NoteActionsCommand(worksheet, NoteCommandAction.Select);
            command._activeCellRow = row;
            command._activeCellColumn = column;
            command.UndoSupport = Commands.UndoSupport.Ignore;
            return command;
        }
        /// <summary>
        /// Resolves which note to edit at execution time, not at creation, through
        /// GetCommentFromSelectedShape.
        /// </summary>
        public static NoteActionsCommand Edit(IWorksheet worksheet)
        {
            NoteActionsCommand command = new NoteActionsCommand(worksheet, NoteCommandAction.Edit);
            command.UndoSupport = Commands.UndoSupport.Ignore;
            return command;
        }

        /// <summary>
        /// Finds the note the user is working on in the active sheet, not necessarily the command's
        /// sheet. A single selected CellNote wins. Otherwise the active cell's entry is used, but
        /// only if the cell lies inside the sheet and neither its row nor its column is hidden.
        /// Returns null when nothing matches or when the stored entry is not a Comment.
        /// </summary>
        private Comment GetCommentFromSelectedShape()
        {
            var ws = (Worksheet)Worksheet.Workbook.ActiveSheet;

            var drawing = ws._drawing;

            // Exactly one selected object is required; with two notes selected the code falls
            // through to the active cell.
            if (drawing != null && drawing.ContainsSelectedDrawingObjects && drawing.SelectedDrawingObjectCount == 1)
            {
                DrawingShape sp = drawing.SelectedDrawingObjects[0];
                if (sp is CellNote)
                {
                    return ((CellNote)sp)._comment;
                }
            }

            int row, column;
            ws._view.GetActiveCell(out row, out column);

            // A true bit in the axis visibility bitmaps marks a hidden row or column, the same
            // reading the navigation code uses. Bounds are checked first so Get is never called
            // past the sheet's row or column count.
            if (row < ws._rowCount && 
                !ws._layoutManager.GetRowAxisVisibility().Get(row) &&
                column < ws._columnCount &&
                !ws._layoutManager.GetColumnAxisVisibility().Get(column))
            {
                object comment = ws.CommentStorage[row, column];
                return comment as Comment;
            }

            return null;
        }

        #region 继承

        /// <summary>
        /// Only Add and Edit have their own localized description; every other action falls back to
        /// the base text.
        /// </summary>
        public override string ToString()
        {
            switch (_action)
            {
                case NoteCommandAction.Add:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Insert.Comment");
                case NoteCommandAction.Edit:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Comment.Edit");
            }
            return base.ToString();
        }

        /// <summary>
        /// Runs the chosen action. Unless a branch returns early or clears Success, a selection
        /// state change is sent to the UI manager at the end. Add and Edit also report
        /// CommandActions.Edit with the note shape as ActiveObject, so the caller can open the note
        /// for editing.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            Worksheet worksheet = (Worksheet)Worksheet;
            // Null-conditional because ConvertToComments builds the command with no worksheet;
            // only ToggleAllNotes reads storage.
            CommentStorage storage = worksheet?.CommentStorage;

            switch (_action)
            {
                #region Add
                case NoteCommandAction.Add:
                    // Adds the note at the cell captured by the Add factory. The new note is made
                    // visible and selected so it can be edited at once.
                    IComment comment = worksheet.Range(new Reference[] { new Reference(_activeCellRow, _activeCellColumn) }).AddComment();
                    if (comment != null)
                    {
                        comment.Visible = true;

                        var shape = comment.Shape;
                        // Select is called only when the shape is not already selected. Edit below
                        // follows the same pattern.
                        if (!shape.Selected)
                        {
                            shape.Select(true);
                        }

                        commandResult.CommandAction = CommandActions.Edit;
                        commandResult.ActiveObject = shape;
                    }
                    break;
                #endregion
                #region Edit
                case NoteCommandAction.Edit:
                    comment = GetCommentFromSelectedShape();
                    if (comment != null)
                    {
                        var shape = comment.Shape;
                        if (!shape.Selected)
                        {
                            shape.Select(true);
                        }

                        commandResult.CommandAction = CommandActions.Edit;
                        commandResult.ActiveObject = shape;
                    }
                    break;
                #endregion
                #region Previous
                // If the resolved note is not yet selected, for example when it was found through
                // the active cell, the first press only shows and selects it and stops without
                // navigating. A second press then moves on from it.
                case NoteCommandAction.Previous:
                case NoteCommandAction.Next:
                    comment = GetCommentFromSelectedShape();
                    if (comment != null)
                    {
                        var drawingObject = (CellNote)comment.Shape;
                        if (!drawingObject.Selected)
                        {
                            if (!drawingObject.Visible)
                            {
                                // Sets VisibleCore directly rather than comment.Visible, and
                                // repaints so the shape appears before it is selected.
                                drawingObject.VisibleCore = true;
                                drawingObject.WorksheetDrawing.InvalidatePainting(drawingObject);
                            }

                            drawingObject.Select(true);
                            break;
                        }
                    }

                    // Searches from the cell given to the factory, not from the resolved note.
                    // Only legacy notes are searched, because NavigateComment passes
                    // isThreadedComment as false.
                    NavigateComment(_action == NoteCommandAction.Next, ref commandResult);
                    // If navigation moved to another sheet, the note found here still sits
                    // selected on a sheet that is no longer active. That old selection is removed.
                    if (commandResult.Success && comment != null)
                    {
                        var drawingObject = (CellNote)comment.Shape;

                        // Handle deactivated worksheet
                        var wsActive = worksheet.Workbook.ActiveSheet as Worksheet;
                        var wsSelected = drawingObject.WorksheetDrawing.Worksheet;
                        if (wsActive != wsSelected)
                        {
                            wsSelected._drawing.Deselect(drawingObject, false, true, false);
                        }
                    }
                    break;

                #endregion

                #region Select

                // Shows and selects the note at the given cell, using the same VisibleCore path as
                // navigation. Success is then always set false, so the selection state
                // notification after the switch is skipped.
                case NoteCommandAction.Select:
                    comment = Worksheet.Cells[_activeCellRow, _activeCellColumn].Comment;

                    if (comment != null && comment.Shape != null)
                    {
                        var drawingObject = comment.Shape;

                        if (!comment.Visible)
                        {
                            var shape = (CellNote)drawingObject;
                            shape.VisibleCore = true;
                            shape.WorksheetDrawing.InvalidatePainting(shape);
                        }
                        drawingObject.Select(true);
                    }

                    commandResult.Success = false;
                    break;
                #endregion
                #region ToggleNote
                // Flips the Visible flag of the resolved note. If no note is found, nothing
                // happens.
                case NoteCommandAction.ToggleNote:
                    comment = GetCommentFromSelectedShape();
                    if (comment != null)
                    {
                        comment.Visible = !comment.Visible;
                    }
                    break;
                #endregion
                #region ToggleAllNotes
                case NoteCommandAction.ToggleAllNotes:
                    // If any note is hidden, every note is shown; if all are visible, every note
                    // is hidden. Only legacy notes change, and threaded entries are skipped. The
                    // enumeration spans row and column 0 up to int.MaxValue, so the whole sheet is
                    // covered.
                    bool showAll = worksheet.ContainsHiddenNote();
                    foreach (var item in storage.EnumerateNonEmptyItems(0, 0, int.MaxValue, int.MaxValue))
                    {
                        var note = item.Value;
                        if (note.IsLegacyComment())
                        {
                            ((Comment)note).Visible = showAll;
                        }
                    }
                    break;
                #endregion
                #region ConvertToComments
                case NoteCommandAction.ConvertToComments:
                    {
                        // The active sheet is read at execution. Whether exactly one comment shape
                        // is selected is captured before ConvertComments runs. The && chain reads
                        // Drawing only on regular worksheets.
                        worksheet = _workbook.ActiveSheet as Worksheet;

                        bool shouldResetCommentShapeSelection = worksheet.Type == _WorksheetType.Worksheet &&
                            worksheet.Drawing.SelectedDrawingObjectCount == 1 &&
                            worksheet.Drawing.SelectedDrawingObjects[0].Type == ShapeType.Comment;

                        // Do convert
                        Workbook.ConvertComments();

                        // With no single comment shape selected, the method returns early and
                        // skips the selection state notification below.
                        if (!shouldResetCommentShapeSelection)
                        {
                            return;
                        }

                        break;
                    }
                #endregion
                default:
                    break;
            }

            // Tells the UI manager, if one exists, that the selection changed so it can refresh
            // the views that depend on it.
            if (commandResult.Success)
            {
                var uiManager = _workbook.WorkbookSet.UIManager;
                if (uiManager != null)
                {
                    var eventArgs = new WorksheetStateEventArgs();
                    eventArgs.Selection = true;

                    uiManager.OnStateChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Only Add saves undo state. It takes the three drawing counters of targetWorksheet before
        /// the note is created.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            switch (_action)
            {
                case NoteCommandAction.Add:
                    var drawing = targetWorksheet._drawing;
                    _latestDrawingObjectIdInternal = drawing._lastestDrawingObjectId;
                    _latestDrawingObjectNameIndexInternal = drawing._latestDrawingObjectNameIndex;
                    _latestLegacyObjectNameIndexInternal = drawing._latestLegacyObjectNameIndex;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the next cell after (row, column) whose entry matches the kind asked for, or
        /// WorksheetReference.Empty. The current sheet is searched first. Later visible sheets are
        /// then tried in index order, each from the top (row and column set to -1). The search
        /// never wraps around to earlier sheets. isThreadedComment true finds non-legacy entries;
        /// false finds legacy notes.
        /// </summary>
        public static WorksheetReference NavigateNext(IWorksheet worksheet, int row, int column, bool isThreadedComment)
        {
            var _currentWorksheet = (Worksheet)worksheet;
            var commentStorage = _currentWorksheet.GetCommentStorage();
            if (commentStorage != null && commentStorage.IsAvailable() && NavigateSameWorksheet())
            {
                return new WorksheetReference(_currentWorksheet, row, column);
            }

            Worksheet currentWorksheet;
            var startIndex = _currentWorksheet.Index + 1;
            var worksheetCollecion = _currentWorksheet._workbook._worksheets;
            var worksheetCount = worksheetCollecion.Count;
            for (int i = startIndex; i < worksheetCount; i++)
            {
                currentWorksheet = worksheetCollecion[i];
                if (currentWorksheet._visible == SheetVisibility.Visible)
                {
                    commentStorage = currentWorksheet.GetCommentStorage();
                    if (commentStorage != null && commentStorage.IsAvailable())
                    {
                        _currentWorksheet = currentWorksheet;
                        row = -1;
                        column = -1;

                        if (NavigateSameWorksheet())
                        {
                            return new WorksheetReference(_currentWorksheet, row, column);
                        }
                    }
                }
            }

            return WorksheetReference.Empty;

            // NOTE: Nested method
            bool NavigateSameWorksheet()
            {
                // This local function searches _currentWorksheet and commentStorage as they are
                // captured. It moves the captured row and column, so on success they hold the cell
                // that was found. Hidden rows and columns are skipped through the layout bitmaps.
                var rowBitmap = _currentWorksheet._layoutManager.GetRowAxisVisibility();
                var columnBitmap = _currentWorksheet._layoutManager.GetColumnAxisVisibility();

                // A row of -1 means start from scratch: take the first non-empty row that is not
                // hidden. Otherwise the search continues in the given row after the given column.
                if (row == -1)
                {
                    do
                    {
                        row = commentStorage.NextNonEmptyRow(row);
                        if (row == -1)
                        {
                            return false;
                        }
                    }
                    while (rowBitmap.Get(row));
                }

                while (true)
                {
                    // Returns the next column after column that has an entry in this row, or -1
                    // when the row has no more entries.
                    column = commentStorage.NextNonEmptyColumnInRow(row, column);

                    if (column != -1)
                    {
                        if (columnBitmap.Get(column))
                        {
                            continue; // Hidden column
                        }

                        // The XOR keeps entries whose kind matches the request. With
                        // isThreadedComment false, a legacy note gives true ^ false = true and is
                        // accepted, while a threaded entry gives false and is skipped.
                        if (commentStorage[row, column].IsLegacyComment() ^ isThreadedComment)
                        {
                            return true;
                        }

                        continue;
                    }

                    // The row is used up, so move to the next non-empty row that is not hidden and
                    // reset the column to -1 to scan it from the start. Example: from (2,3), with
                    // an entry at (2,5) in a hidden column and one at (4,1), column 5 is skipped,
                    // the column comes back as -1, row 4 is reached, and (4,1) is returned.
                    do
                    {
                        row = commentStorage.NextNonEmptyRow(row);
                    }
                    while (row != -1 && rowBitmap.Get(row));

                    if (row == -1)
                    {
                        return false;
                    }

                    column = -1;
                }
            }
        }

        /// <summary>
        /// Mirrors NavigateNext in reverse. The current sheet is searched backwards from (row,
        /// column). Earlier visible sheets are then tried in descending index order, each starting
        /// from row and column -1. When nothing matches, Empty is returned without wrapping around.
        /// </summary>
        public static WorksheetReference NavigatePrevious(IWorksheet worksheet, int row, int column, bool isThreadedComment)
        {
            var _currentWorksheet = (Worksheet)worksheet;
            var commentStorage = _currentWorksheet.GetCommentStorage();
            if (commentStorage != null && commentStorage.IsAvailable() && NavigateSameWorksheet())
            {
                return new WorksheetReference(_currentWorksheet, row, column);
            }

            Worksheet currentWorksheet;
            var startIndex = _currentWorksheet.Index - 1;
            var worksheetCollecion = _currentWorksheet._workbook._worksheets;
            for (int i = startIndex; i >= 0; i--)
            {
                currentWorksheet = worksheetCollecion[i];
                if (currentWorksheet._visible == SheetVisibility.Visible)
                {
                    commentStorage = currentWorksheet.GetCommentStorage();
                    if (commentStorage != null && commentStorage.IsAvailable())
                    {
                        _currentWorksheet = currentWorksheet;
                        row = -1;
                        column = -1;

                        if (NavigateSameWorksheet())
                        {
                            return new WorksheetReference(_currentWorksheet, row, column);
                        }
                    }
                }
            }

            return WorksheetReference.Empty;

            // NOTE: Nested method
            bool NavigateSameWorksheet()
            {
                // Same walk as the forward version, but through the Previous* storage methods, so
                // the hidden-cell skips and the legacy/threaded filter work the same way.
                var rowBitmap = _currentWorksheet._layoutManager.GetRowAxisVisibility();
                var columnBitmap = _currentWorksheet._layoutManager.GetColumnAxisVisibility();

                // For a fresh sheet, -1 is passed as the starting row to PreviousNonEmptyRow; rows
                // hidden in the bitmap are stepped over.
                if (row == -1)
                {
                    do
                    {
                        row = commentStorage.PreviousNonEmptyRow(row);
                        if (row == -1)
                        {
                            return false;
                        }
                    }
                    while (rowBitmap.Get(row));
                }

                while (true)
                {
                    column = commentStorage.PreviousNonEmptyColumnInRow(row, column);

                    if (column != -1)
                    {
                        if (columnBitmap.Get(column))
                        {
                            continue; // Hidden column
                        }

                        // The same XOR filter as the forward search: legacy notes match only when
                        // isThreadedComment is false.
                        if (commentStorage[row, column].IsLegacyComment() ^ isThreadedComment)
                        {
                            return true;
                        }

                        continue;
                    }

                    // Step back to the previous non-empty row that is not hidden. The column is
                    // reset to -1 as the starting point for PreviousNonEmptyColumnInRow.
                    do
                    {
                        row = commentStorage.PreviousNonEmptyRow(row);
                    }
                    while (row != -1 && rowBitmap.Get(row));

                    if (row == -1)
                    {
                        return false;
                    }

                    column = -1;
                }
            }
        }
        #endregion

        /// <summary>
        /// Moves to the next or previous legacy note from the stored cell. If none is left,
        /// commandResult becomes a failure with the localized end-of-navigation message. If the
        /// note is on an inactive sheet, drawing selection on the current sheet is cleared and the
        /// target sheet is activated. The found note is then shown if hidden and selected.
        /// </summary>
        internal void NavigateComment(bool isNext, ref CommandResult commandResult)
        {
            var worksheet = (Worksheet)Worksheet;
            WorksheetReference target;

            if (isNext)
            {
                target = NavigateNext(worksheet, _activeCellRow, _activeCellColumn, false);
            }
            else
            {
                target = NavigatePrevious(worksheet, _activeCellRow, _activeCellColumn, false);
            }

            if (target.IsEmpty)
            {
                commandResult = CommandResult.Fail(Localizer.Exceptions.GetLocalizedText("Navigation.ReachedEnd"));
                return;
            }

            if (!target.WorksheetInternal.IsActive)
            {
                if (worksheet != target.WorksheetInternal)
                {
                    // Deselect old drawing objects
                    worksheet._drawing.Deselect(null, false, true, false);
                }

                worksheet = target.WorksheetInternal;
                ((ISheet)worksheet).Activate();
            }

            // The navigation filter only returns cells holding legacy notes, so the entry is read
            // here as an IComment and its shape is used directly.
            var comment = target.WorksheetInternal.GetCommentStorage()[target.Range.Row, target.Range.Column] as IComment;
            var drawingObject = comment.Shape;

            if (!comment.Visible)
            {
                var shape = (CellNote)drawingObject;
                shape.VisibleCore = true;
                shape.WorksheetDrawing.InvalidatePainting(shape);
            }

            drawingObject.Select(true);
        }

        /// <summary>
        /// Only Add is undone. It deletes the note at the captured cell if one is still there and
        /// restores the drawing counters saved before execution. It also sends a cell comment state
        /// change to the UI manager. For every action the result is Succeed.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            Worksheet worksheet = (Worksheet)Worksheet;
            switch (_action)
            {
                case NoteCommandAction.Add:
                    var range = worksheet.Range(new Reference[] { new Reference(_activeCellRow, _activeCellColumn) });
                    IComment comment = range.Comment;
                    if (comment != null)
                    {
                        // Delete comment
                        comment.Delete();
                    }

                    var drawing = targetWorksheet._drawing;
                    drawing._lastestDrawingObjectId = _latestDrawingObjectIdInternal;
                    drawing._latestDrawingObjectNameIndex = _latestDrawingObjectNameIndexInternal;
                    drawing._latestLegacyObjectNameIndex = _latestLegacyObjectNameIndexInternal;

                    var uiManager = _workbook.WorkbookSet.UIManager;
                    if (uiManager != null)
                    {
                        var eventArgs = new CellStateEventArgs();
                        eventArgs.Comment = true;

                        uiManager.OnStateChanged(eventArgs);
                    }
                    break;
                default:
                    break;
            }

            return CommandResult.Succeed;
        }
    }

    #endregion

    /// <summary>
    /// Sets or clears a sheet's print area with undo support. The Clear factory uses
    /// Reference.Empty and marks the command so IsClear reports it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PrintAreaCommand : Command
    {
        private readonly Reference _printArea;
        private Reference _savedPrintArea;
        private bool _clear;

        public PrintAreaCommand(Worksheet worksheet, Reference printArea)
            : base(worksheet)
        {
            this._printArea = printArea;
            this._clear = false;
        }

        public override Command Clone()
        {
            return this;
        }

        public override string  ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.PageLayout.PageSetup.SetPrintArea");
        }
        /// <summary>
        /// Assigns through the ISheet view of PageSetup, then reads the value back. If the stored
        /// area is not equal to the requested one, the command reports failure.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var ws = (Worksheet)Worksheet;

            ((ISheet)ws).PageSetup.PrintArea = this._printArea;
            if (! ws.PageSetup.PrintArea.Equals(this._printArea))
            {
                commandResult = CommandResult.Failed;
            }
        }
        /// <summary>
        /// Keeps the print area in effect before execution so Undo can restore it.
        /// </summary>
        protected internal  override void SaveUndoStateCore()
        {
            Worksheet ws = (Worksheet)Worksheet;

            //Save CurrentData
            this._savedPrintArea = ws.PageSetup.PrintArea;
        }

        /// <summary>
        /// Writes back the saved area and checks it the same way; a mismatch returns Failed.
        /// </summary>
        public override CommandResult Undo(bool fireEvent )
        {
            Worksheet ws = (Worksheet)Worksheet;

            ws.PageSetup.PrintArea = this._savedPrintArea;
            if (!(ws.PageSetup.PrintArea.Equals(this._savedPrintArea)))
            {
                return CommandResult.Failed;
            }
            return CommandResult.Succeed;
        }

        /// <summary>
        /// Clearing is expressed as setting Reference.Empty. The flag only feeds IsClear.
        /// </summary>
        public static PrintAreaCommand Clear(Worksheet worksheet)
        {
            PrintAreaCommand command = new PrintAreaCommand(worksheet, Reference.Empty);
            command._clear = true;
            return command;
        }

        public bool IsClear
        {
            get { return this._clear; }
        }
    }

    /// <summary>
    /// This class represents the Paste Defined Name List command.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PasteDefinedNameListCommand : RangeActionsCommand
    {
        /// <summary>
        /// The column count is limited to at most two. One column receives names only; two columns
        /// receive names and their formulas. For example, a requested width of 5 becomes 2, and the
        /// base command is set up as a text paste of cell contents.
        /// </summary>
        public PasteDefinedNameListCommand(IWorksheet worksheet, int row, int column, int rowCount, int colCount)
            : base((Worksheet)worksheet, row, column, rowCount, Math.Min(2, colCount), null, row, column, ManipulationOptions.Contents, Actions.PasteText, true)
        {
        }

        /// <summary>
        /// Fills rows from _row downward with the pasteable names, stopping when the names or the
        /// rows run out. An empty list, or a veto from the action manager, makes the command fail
        /// before anything changes. On success the written block becomes the selection.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var ws = targetWorksheet;
            IName[] list = UIHelper.GetPastingNameList(ws, FilterOptions.All, false);
            int listLength = list.Length;

            if (listLength == 0)
            {
                commandResult.Success = false;
                return; 
            }
            int startRow = _row;
            int startCol = _column;
            int endRow = startRow + _rowCount - 1;
            int endCol = startCol + _columnCount - 1;
            int rowIndex = startRow;

            // The action manager sees the whole target block first. If it says to stop, the
            // command fails and passes on the manager's details.
            ActionData actionData = ws._workbookSet._commandManager.CreateActionData(ws, startRow, startCol, endRow, endCol, startRow, startCol, false, 
                GrapeCity.Spreadsheet.Actions.Cell, 131072, null, null);
            if (ws._actionManager.ShouldStopProcessing(ref actionData))
            {
                commandResult.Success = false;
                commandResult._customData = actionData.Result._details;
                return;
            }

            // Each name is compared only with the one just written, case-insensitively in the
            // current culture, so adjacent duplicates such as "Total" then "total" take one row.
            // The first name always differs from null and is written.
            string prevName = null;

            // The entire target block is cleared before writing, so rows below the last name are
            // left empty.
            ws.Clear(startRow, startCol, _rowCount, _columnCount, ManipulationOptions.Contents);

            // Single-column mode writes only the names, one per row.
            if (startCol == endCol)
            {
                for (int i = 0; i < listLength && rowIndex <= endRow; i++)
                {
                    IName name = list[i];
                    string curName = name.Name;

                    if (string.Compare(curName, prevName, StringComparison.CurrentCultureIgnoreCase) != 0)
                    {
                        ws.SetValue(rowIndex++, startCol, curName);
                        prevName = curName;
                    }
                }
            }
            else if (ws.Workbook.FormulaEngine.IsA1Reference)
            {
                // In A1 mode the formula text is built relative to the active cell, and "=" is put
                // in front so the second column holds a formula.
                int aRow, aCol;
                ws._view.GetActiveCell(out aRow, out aCol);
                for (int i = 0; i < listLength && rowIndex <= endRow; ++i)
                {
                    IName name = list[i];
                    string curName = name.Name;

                    if (string.Compare(curName, prevName, StringComparison.CurrentCultureIgnoreCase) != 0)
                    {
                        ws.SetValue(rowIndex, startCol, curName);
                        ws.SetValue(rowIndex++, endCol, "=" + name.GetRefersTo(aRow, aCol));
                        prevName = curName;
                    }
                }
            }
            else
            {
                // In R1C1 mode the name's R1C1 reference text is written as the formula.
                for (int i = 0; i < listLength && rowIndex <= endRow; ++i)
                {
                    IName name = list[i];
                    string curName = name.Name;

                    if (string.Compare(curName, prevName, StringComparison.CurrentCultureIgnoreCase) != 0)
                    {
                        ws.SetValue(rowIndex, startCol, curName);
                        ws.SetValue(rowIndex++, endCol, "=" + name.RefersToR1C1);
                        prevName = curName;
                    }
                }
            }

            // The selection height is the number of rows written. For example, starting at row 3
            // and writing three names leaves rowIndex at 6, so 3 rows are selected, one or two
            // columns wide.
            commandResult.Success = true;
            commandResult.ActiveCell = new CellReference(startRow, startCol);
            commandResult.SetSelection(ws, startRow, startCol, rowIndex - startRow, endCol - startCol + 1);
            commandResult.ActionCategory |= ActionCategory.Selection;
            commandResult.CommandAction |= CommandActions.Select;
            return;
        }
    }
}
