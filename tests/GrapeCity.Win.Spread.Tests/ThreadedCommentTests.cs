using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The ribbon's threaded comment commands on the grid: delete (undoable) and the comments pane.</summary>
    public class ThreadedCommentTests
    {
        [Fact]
        public void ThreadAtTheActiveCellIsDeletedAndUndone()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.ActiveSheet.AsWorksheet();
                worksheet.Cells[1, 1].AddCommentThreaded("first").AddReply("second");
                spread.ActiveSheet.SetActiveCell(1, 1);
                Assert.True(spread.UndoManager.PerformUndoAction(UndoAction.DeleteThreadedComment()));
                Assert.Null(worksheet.Cells[1, 1].CommentThreaded);
                Assert.True(spread.UndoManager.Undo());
                ICommentThreaded thread = worksheet.Cells[1, 1].CommentThreaded;
                Assert.Equal("first", thread.Text());
                Assert.Equal(1, thread.Replies.Count);
            }
        }

        [Fact]
        public void NoThreadAtTheActiveCellDeletesNothing()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.ActiveSheet.AsWorksheet();
                worksheet.Cells[1, 1].AddCommentThreaded("first");
                spread.ActiveSheet.SetActiveCell(1, 1);
                spread.UndoManager.PerformUndoAction(UndoAction.DeleteThreadedComment());
                spread.UndoManager.Undo();
                spread.ActiveSheet.SetActiveCell(0, 0);
                // nothing recorded, as a failed command in the legacy branch: the redo list is kept
                Assert.False(spread.UndoManager.PerformUndoAction(UndoAction.DeleteThreadedComment()));
                Assert.NotNull(worksheet.Cells[1, 1].CommentThreaded);
                Assert.Empty(spread.UndoManager.UndoList);
                Assert.True(spread.UndoManager.Redo());
                Assert.Null(worksheet.Cells[1, 1].CommentThreaded);
            }
        }

        [Fact]
        public void PaneListsThreadsWithRepliesAndSelectsTheActiveOne()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.ActiveSheet.AsWorksheet();
                worksheet.Cells[0, 0].AddCommentThreaded("a");
                worksheet.Cells[2, 1].AddCommentThreaded("b").AddReply("c");
                spread.ActiveSheet.SetActiveCell(2, 1);
                SpreadView view = spread.GetRootWorkbook();
                view.ShowCommentThreaded();
                using (var pane = view.ThreadedCommentsForm)
                {
                    Assert.Equal(3, pane.List.Items.Count);
                    Assert.EndsWith(": c", (string)pane.List.Items[2]);
                    Assert.StartsWith("    ", (string)pane.List.Items[2]);
                    Assert.EndsWith(": b", (string)pane.List.SelectedItem);
                    pane.Close();
                }
            }
        }
    }
}
