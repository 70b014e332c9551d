namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Represents a command that performs actions related to cell comment.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CommentCommand : Command
    {
        private int _row;

        private int _column;

        private IComment _comment;

        private Reference[] _selectionsBefore;

        public CommentCommand(Worksheet worksheet) : base(worksheet) { }

        /// <summary>
        /// Perform the action to save the state of an worksheet when the command can be undone.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            // Saved only once, so a redo keeps the selection and active cell from the first run.
            if (_selectionsBefore == null)
            {
                _selectionsBefore = ((Worksheet)Worksheet).View.GetSelections(false);
                ((Worksheet)Worksheet).View.GetActiveCell(out _row, out _column);
            }
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            if (!redo)
            {
                // On the first run a new visible comment is created and made the active object so
                // the UI starts editing it.
                var comment = Worksheet.Cells[_row, _column].AddComment();
                comment.Visible = true;

                commandResult.CommandAction = CommandActions.Edit;
                commandResult.ActiveObject = comment.Shape;
            }
            else
            {
                // On redo the comment object deleted by undo is put back into storage rather than
                // creating a new one, so it keeps its content.
                var worksheet = (Worksheet)Worksheet;
                var comments = worksheet.CommentStorage;
                var comment = (Comment)_comment;
                comments[_row, _column] = comment;
                comment._cellNote.NotifyUI(true, true, true);
                worksheet.NotifyUIManager(_row, _column, _row, _column, UI.ActionCategory.General, true, false);
            }
        }

        /// <summary>
        /// Executes the undo action.
        /// </summary>
        /// <param name="fireEvent">
        /// Indicates whether to fire events that are associated with actions being done.
        /// </param>
        /// <returns>The result of the undo operation.</returns>
        public override CommandResult Undo(bool fireEvent = true)
        {
            // Kept so a later redo can restore this same comment instance.
            _comment = Worksheet.Cells[_row, _column].Comment;
            // A selected or hovered comment is deselected and the hover cleared before deletion so
            // nothing still refers to the deleted shape.
            if (_comment.Shape.Selected)
            {
                var worksheet = (Worksheet)Worksheet;
                worksheet.Drawing.Deselect((Drawing.Shape)_comment.Shape, false, true, true);
            }
            if (_comment == ((Workbook)Worksheet.Workbook).HoverComment)
                ((Workbook)Worksheet.Workbook).HoverComment = null;
            _comment.Delete();

            // The selection and active cell are returned to their state before the comment was
            // added.
            return new CommandResult(true, CommandActions.Select, (Worksheet)Worksheet, _selectionsBefore, new CellReference(_row, _column));
        }
    }
}
