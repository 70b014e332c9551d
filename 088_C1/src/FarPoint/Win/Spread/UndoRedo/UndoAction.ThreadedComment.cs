namespace FarPoint.Win.Spread.UndoRedo
{
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Commands;

    public abstract partial class UndoAction
    {
        /// <summary>
        /// The ribbon's Delete Comment on a threaded comment: the thread at the active cell of the active
        /// sheet's worksheet goes, replies with it (154's ThreadedCommentCommand); undo puts it back.
        /// </summary>
        public static UndoAction DeleteThreadedComment()
        {
            return new DeleteThreadedCommentAction();
        }

        private sealed class DeleteThreadedCommentAction : UndoAction
        {
            private Command command;

            // no thread at the active cell, or 154's command failed: nothing to record (as the ribbon's legacy comment branch)
            internal override bool Performed => command != null;

            public override void PerformAction(object sender)
            {
                if (command != null)
                {
                    command.Redo(null);
                    return;
                }
                ICommentThreaded thread = (sender as SpreadView)?.Sheet?.AsWorksheet().ActiveCell.CommentThreaded;
                if (thread == null)
                    return;
                var made = new ThreadedCommentCommand(thread, null, ThreadedCommandAction.Delete);
                if (made.Execute().Success)
                    command = made;
            }

            public override bool Undo(object sender)
            {
                return command != null && command.Undo().Success;
            }
        }
    }
}
