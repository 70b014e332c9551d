using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// The grid's threaded comments pane (SpreadView.ShowCommentThreaded), a plain modeless list: each thread
    /// of the active sheet's worksheet as its cell's address, author and text, its replies indented under it;
    /// the thread at the active cell is selected. The caption is its resource name.
    /// </summary>
    public class ThreadedCommentsForm : ModelessForm
    {
        private readonly ListBox list = new ListBox { Name = "Comments", Dock = DockStyle.Fill, IntegralHeight = false };

        public ThreadedCommentsForm()
        {
            Name = Text = "ThreadedComments";
            ShowInTaskbar = false;
            Size = new Size(320, 400);
            Controls.Add(list);
        }

        internal ListBox List => list;

        internal void Fill(IWorksheet worksheet)
        {
            list.BeginUpdate();
            list.Items.Clear();
            IRange active = worksheet.ActiveCell;
            ICommentsThreaded threads = worksheet.CommentsThreaded;
            for (int i = 0; i < threads.Count; i++)
            {
                ICommentThreaded thread = threads[i];
                var cell = (CommentBase)thread;
                int index = list.Items.Add(worksheet.Cells[cell.Row, cell.Column].Address() + " " + Line(thread));
                if (cell.Row == active.Row && cell.Column == active.Column)
                    list.SelectedIndex = index;
                for (int r = 0; r < (thread.Replies?.Count ?? 0); r++)
                    list.Items.Add("    " + Line(thread.Replies[r]));
            }
            list.EndUpdate();
        }

        private static string Line(ICommentThreaded comment) => comment.Author?.Name + ": " + comment.Text();
    }
}
