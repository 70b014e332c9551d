/*
 * Adds, edits, deletes and resolves threaded comments on a worksheet, and moves the active cell to
 * the next or previous comment. Each of the three constructors prepares a different kind of
 * action. The pair _comment._id and _parentId identifies the comment. An empty _parentId means a
 * root comment looked up by its own id; otherwise the comment is a reply found inside its parent's
 * thread. For Resolved, _parentId holds the root's own id. ExecuteCoreInternal applies the action
 * and raises a UI state change, and Undo reverses it using the copy kept in _comment.
 */
using System;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands;

[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public class ThreadedCommentCommand : Command
{
    /// <summary>
    /// New text used by an Edit.
    /// </summary>
    private string _text;
    /// <summary>
    /// Copy of the affected comment. Undo reads the old text, cell and id from it.
    /// </summary>
    private ThreadedComment _comment;
    /// <summary>
    /// Id of the thread root for replies. It is empty for root comments, except under Resolved.
    /// </summary>
    private Guid _parentId;

    private ThreadedCommandAction _action;

    /// <summary>
    /// Start cell for Next/Previous navigation.
    /// </summary>
    private int _row;
    private int _column;

    public ThreadedCommentCommand(Worksheet worksheet, int row, int column, string text)
        : base(worksheet)
    {
        _action = ThreadedCommandAction.Add;

        // If the cell already holds a threaded comment, the new one becomes a reply to it.
        // Otherwise it becomes a new root placed at this cell.
        ThreadedComment current = worksheet.CommentStorage[row, column] as ThreadedComment;
        _comment = new ThreadedComment();
        _comment.Text(text, -1, true);
        if (current != null)
        {
            _parentId = current._id;
        }
        else
        {
            _comment.Row = row;
            _comment.Column = column;
        }
    }

    /// <summary>
    /// The comment is cloned before any change, so an Edit undo can restore the old text and a
    /// Delete undo can re-insert the comment.
    /// </summary>
    public ThreadedCommentCommand(ICommentThreaded threadedComment, string text, ThreadedCommandAction action) : base(((ThreadedComment)threadedComment)._commentStorage._worksheet)
    {
        _action = action;
        var parent = threadedComment?.Parent as ThreadedComment;
        _comment = (ThreadedComment)((ThreadedComment)threadedComment).Clone(null);
        _text = text;
        switch (action)
        {
            case ThreadedCommandAction.Edit:
            {
                if (parent != null)
                {
                    _parentId = parent._id;
                }

                break;
            }

            case ThreadedCommandAction.Delete:
            {
                if (parent != null)
                {
                    _parentId = parent._id;
                }

                break;
            }

            case ThreadedCommandAction.Resolved:
            {
                // Resolved toggles a thread's root, so the comment's own id is kept as the lookup
                // key.
                _parentId = ((ThreadedComment)threadedComment)._id;
                break;
            }
        }
    }

    public ThreadedCommentCommand(Worksheet worksheet, ThreadedCommandAction action)
        : base(worksheet)
    {
        // Navigation commands are marked with UndoSupport.Ignore, and the other actions made here
        // with UndoSupport.None.
        switch (_action = action)
        {
            case ThreadedCommandAction.Next:
            case ThreadedCommandAction.Previous:
                UndoSupport = UndoSupport.Ignore;
                break;
            default:
                UndoSupport = UndoSupport.None;
                break;
        }
    }

    public static ThreadedCommentCommand Next(IWorksheet worksheet)
    {
        // Starts the search from the view's active cell.
        int row, column;
        ((Worksheet)worksheet)._view.GetActiveCell(out row, out column);
        return Next(worksheet, row, column);
    }

    public static ThreadedCommentCommand Next(IWorksheet worksheet, int row, int column)
    {
        ThreadedCommentCommand command = new ThreadedCommentCommand((Worksheet)worksheet, ThreadedCommandAction.Next);
        command._row = row;
        command._column = column;
        return command;
    }

    public static ThreadedCommentCommand Previous(IWorksheet worksheet)
    {
        int row, column;
        ((Worksheet)worksheet)._view.GetActiveCell(out row, out column);
        return Previous(worksheet, row, column);
    }

    public static ThreadedCommentCommand Previous(IWorksheet worksheet, int row, int column)
    {
        ThreadedCommentCommand command = new ThreadedCommentCommand((Worksheet)worksheet, ThreadedCommandAction.Previous);
        command._row = row;
        command._column = column;
        return command;
    }

    public override string ToString()
    {
        switch (_action)
        {
            case ThreadedCommandAction.Add:
                return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Insert.Comment");
            case ThreadedCommandAction.Edit:
                return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Comment.Edit");
            case ThreadedCommandAction.Delete:
                return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Comment.Delete");
            case ThreadedCommandAction.Resolved:
                return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Comment.Resolve");
            default:
                return base.ToString();
        }
    }

    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
        Worksheet worksheet = (Worksheet)this.Worksheet;
        // Marks actions that change comment state, so a comment-only state change is raised at the
        // end.
        bool state = false;
        CellStateEventArgs args = null;
        switch (_action)
        {
            case ThreadedCommandAction.Add:
            {
                ThreadedComment comment = this._comment;
                // A comment without an id is not yet in storage. A stored one is created from its
                // text, and the state is flagged.
                if (comment._id == Guid.Empty)
                {
                    comment = ThreadedComment.CreateThreadedComment(_comment.GetText(), worksheet.CommentStorage, true, null);
                    state = true;
                }

                // A reply is appended to the parent's thread, and only the parent's cell is
                // invalidated in the UI.
                if (_parentId != Guid.Empty)
                {
                    ThreadedComment parent = worksheet.CommentStorage._threadedCommentsLookup[_parentId];
                    _comment = (ThreadedComment)comment.Clone(null);
                    ((ThreadedComment)_comment).Reply(parent, false);
                    worksheet._workbookSet._uiManager?.Invalidate(worksheet, parent.Row, parent.Column, parent.Row, parent.Column,
                        ActionCategory.ThreadedComment, new Tuple<ThreadedCommandAction, ICommentThreaded>(ThreadedCommandAction.Add, (ICommentThreaded)_comment));
                }
                else
                {
                    // A root comment is stored at its own cell, and the calc engine and UI manager
                    // are told about that single cell.
                    int sourceRow = _comment.Row, sourceColumn = _comment.Column;
                    worksheet.CommentStorage[sourceRow,
                        sourceColumn] = _comment = (ThreadedComment)comment.Clone(null);
                    worksheet.NotifyPaintingChange2CalcEngine(sourceRow, sourceColumn, sourceRow, sourceColumn, false);
                    worksheet.NotifyUIManager(sourceRow, sourceColumn, sourceRow, sourceColumn,
                        ActionCategory.General, true, false);
                }

                if (worksheet._workbookSet._isUIManagerAttached)
                {
                    UIManager uiManager = worksheet._workbookSet._uiManager;
                    if (uiManager.ShouldFireStateChanged())
                    {
                        CellStateEventArgs arg = new CellStateEventArgs();
                        arg.Comment = true;
                        uiManager.OnStateChanged(arg);
                    }
                }

                break;
            }

            case ThreadedCommandAction.Edit:
            {
                // A root comment is found directly by id; a reply is found through its parent with
                // find_comment.
                if (_parentId == Guid.Empty)
                {
                    // main comment
                    worksheet.CommentStorage._threadedCommentsLookup[_comment._id].Text(_text, -1, true);
                }
                else
                {
                    find_comment(_parentId).Text(_text, -1, true);
                }

                break;
            }

            case ThreadedCommandAction.Delete:
            {
                // Deleting a root comment changes the cell's comment state; deleting a reply does
                // not set the flag.
                if (_parentId == Guid.Empty)
                {
                    // root comment
                    ICommentThreaded comment = worksheet.CommentStorage._threadedCommentsLookup[_comment._id];
                    comment.Delete();
                    state = true;
                }
                else
                {
                    find_comment(_parentId).Delete();
                }

                break;
            }

            case ThreadedCommandAction.Resolved:
            {
                ThreadedComment root = worksheet.CommentStorage._threadedCommentsLookup[_parentId];
                ((ICommentThreaded)root).Resolved = !root._resolved;
                state = true;
                break;
            }

            case ThreadedCommandAction.Previous:
            {
                WorksheetReference refTo = NoteActionsCommand.NavigatePrevious(worksheet, _row, _column, true);
                // No comment found in that direction: the command fails, and the active cell stays
                // where it was.
                if (refTo.IsEmpty)
                {
                    commandResult.Success = false;
                }
                else
                {
                    refTo.Worksheet.Cells[refTo.Row, refTo.Column].Activate();
                    // Navigation requests a full update instead of a comment-only one.
                    args = CellStateEventArgs.FullUpdateEventArgs;
                }

                break;
            }
            
            case ThreadedCommandAction.Next:
            {
                WorksheetReference refTo = NoteActionsCommand.NavigateNext(worksheet, _row, _column, true);
                if (refTo.IsEmpty)
                {
                    commandResult.Success = false;
                }
                else
                {
                    refTo.Worksheet.Cells[refTo.Row, refTo.Column].Activate();
                    args = CellStateEventArgs.FullUpdateEventArgs;
                }

                break;
            }
        }

        // Navigation sends its full-update args. Other actions that set state send args with only
        // Comment set.
        if (_workbook.WorkbookSet.UIManager != null)
        {
            if (state && args == null)
            {
                args = new CellStateEventArgs();
                args.Comment = true;
            }

            if (args != null)
                _workbook.WorkbookSet.UIManager.OnStateChanged(args);
        }

    }

    /// <summary>
    /// Looks up the thread root by parentId, then searches it for this command's comment id.
    /// </summary>
    private ThreadedComment find_comment(Guid parentId)
    {
        ThreadedComment parent = ((Worksheet)this.Worksheet).CommentStorage._threadedCommentsLookup[parentId];
        return parent.Find(_comment._id);
    }

    public override Command Clone()
    {
        // Returns the same instance, so any clone shares the saved comment and ids with this
        // command.
        return this;
    }

    public override CommandResult Undo(bool fireEvent = true)
    {
        Worksheet worksheet = (Worksheet)Worksheet;
        ThreadedComment parent;
        CommentStorage storage = worksheet.CommentStorage;
        bool fireState = false;
        switch (_action)
        {
            case ThreadedCommandAction.Resolved:
            {
                ThreadedComment root = worksheet.CommentStorage._threadedCommentsLookup[_parentId];
                ((ICommentThreaded)root).Resolved = !root._resolved;
                fireState = true;
                break;
            }

            case ThreadedCommandAction.Add:
            {
                if (_parentId == Guid.Empty)
                {
                    // remove main comment
                    worksheet.CommentStorage._threadedCommentsLookup[_comment._id].Delete();
                    fireState = true;
                }
                else
                {
                    // remove last reply.
                    parent = storage._threadedCommentsLookup[_parentId];
                    // Removes the last reply in the parent's thread, so this relies on the added
                    // reply still being last.
                    parent._replies[parent._replies.Count - 1].Delete();
                }

                break;
            }

            case ThreadedCommandAction.Edit:
            {
                if (_parentId == Guid.Empty)
                {
                    // restore main comment text
                    worksheet.CommentStorage._threadedCommentsLookup[_comment._id].Text(((ICommentThreaded)_comment).Text(null, -1, null), -1, true);
                }
                else
                {
                    find_comment(_parentId).Text(((ICommentThreaded)_comment).Text(null, -1, null), -1, true);
                }

                break;
            }


            case ThreadedCommandAction.Delete:
            {
                if (_parentId == Guid.Empty)
                {
                    // restore main comment
                    _comment.NotifyUI();
                    // A copy of the saved comment is put back at its original row and column.
                    storage[_comment.Row, _comment.Column] = _comment.Clone(null);
                    fireState = true;
                }
                else
                {
                    parent = storage._threadedCommentsLookup[_parentId];
                    // The saved reply is attached to its parent again, and the UI is invalidated
                    // as if it were an add.
                    ThreadedComment comment = (ThreadedComment)_comment.Clone(worksheet);
                    comment.Reply(parent, true);
                    worksheet._workbookSet._uiManager?.Invalidate(worksheet, parent.Row, parent.Column, parent.Row, parent.Column, ActionCategory.ThreadedComment,
                        new Tuple<ThreadedCommandAction, ICommentThreaded>(ThreadedCommandAction.Add, (ICommentThreaded)comment));
                }
                break;
            }
        }

        if (fireState)
        {
            if (_workbook.WorkbookSet.UIManager != null)
            {
                CellStateEventArgs args = new CellStateEventArgs();
                args.Comment = true;
                _workbook.WorkbookSet.UIManager.OnStateChanged(args);
            }
        }

        // Undo always reports success, whichever branch ran.
        return CommandResult.Succeed;
    }

    protected internal override void SaveUndoStateCore()
    {
        // Takes a copy of the comment before execution; Undo later reads the old text and position
        // from it.
        if (_comment != null)
        {
            _comment = (ThreadedComment)_comment.Clone(null);
        }
    }
}
