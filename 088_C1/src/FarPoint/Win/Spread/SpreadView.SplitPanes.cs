using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The split panes of the active sheet: row and column viewports added, their preferred sizes, and the
    /// report of them (GetViewportInfo). The grid paints the bars between the panes; the cells of all panes
    /// are painted from viewport 0's scroll position (README). The threaded comments pane.
    /// </summary>
    public partial class SpreadView
    {
        /// <summary>
        /// Adds a row viewport at the row index and a column viewport at the column index (-1: none in that
        /// direction); the new one shows what the viewport at that index showed and has no preferred size.
        /// </summary>
        public void AddViewport(int rowViewportIndex, int columnViewportIndex)
        {
            ViewportLayout layout = Sheet.Viewports;
            if (rowViewportIndex >= 0)
                Insert(layout.TopRow, layout.PreferredHeight, Math.Min(rowViewportIndex, layout.TopRow.Count), Owner.GetViewportTopRow(0));
            if (columnViewportIndex >= 0)
                Insert(layout.LeftColumn, layout.PreferredWidth, Math.Min(columnViewportIndex, layout.LeftColumn.Count), Owner.GetViewportLeftColumn(0));
            Owner.Invalidate();
        }

        private static void Insert(List<int> first, List<int> preferred, int index, int scrolled)
        {
            first[0] = scrolled;
            first.Insert(index, first[Math.Min(index, first.Count - 1)]);
            preferred.Insert(index, -1);
        }

        /// <summary>The width the column viewport takes, in pixels; -1 lets it take an even share of what is left.</summary>
        public void SetViewportPreferredWidth(int columnViewportIndex, int value)
        {
            Sheet.Viewports.PreferredWidth[columnViewportIndex] = value;
            Owner.Invalidate();
        }

        /// <summary>The height the row viewport takes, in pixels; -1 lets it take an even share of what is left.</summary>
        public void SetViewportPreferredHeight(int rowViewportIndex, int value)
        {
            Sheet.Viewports.PreferredHeight[rowViewportIndex] = value;
            Owner.Invalidate();
        }

        /// <summary>The sheet's viewports: counts, first row/column and preferred size of each, the active one.</summary>
        public SpreadViewportInfo GetViewportInfo(SheetView sheet)
        {
            ViewportLayout layout = sheet.Viewports;
            int[] top = layout.TopRow.ToArray(), left = layout.LeftColumn.ToArray();
            top[0] = Owner.GetViewportTopRow(0);
            left[0] = Owner.GetViewportLeftColumn(0);
            return new SpreadViewportInfo(top, layout.PreferredHeight.ToArray(), left, layout.PreferredWidth.ToArray(),
                GetActiveRowViewportIndex(), GetActiveColumnViewportIndex());
        }

        private Dialogs.ThreadedCommentsForm threadedComments;

        internal Dialogs.ThreadedCommentsForm ThreadedCommentsForm => threadedComments;

        /// <summary>Shows the threaded comments pane of the active sheet over the grid's window (one pane a grid, filled again each time).</summary>
        public void ShowCommentThreaded()
        {
            if (threadedComments == null || threadedComments.IsDisposed)
                threadedComments = new Dialogs.ThreadedCommentsForm();
            threadedComments.Fill(Sheet.AsWorksheet());
            if (threadedComments.Visible)
                threadedComments.Activate();
            else
                threadedComments.Show(Owner.FindForm());
        }
    }
}
