using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A sheet's viewports as SpreadView.GetViewportInfo reports them: per row viewport its top row and
    /// preferred height, per column viewport its left column and preferred width (-1: none set), and the
    /// active viewport.
    /// </summary>
    public class SpreadViewportInfo
    {
        internal SpreadViewportInfo(int[] topRow, int[] preferredHeight, int[] leftColumn, int[] preferredWidth, int activeRowPane, int activeColumnPane)
        {
            TopRow = topRow;
            PreferredHeight = preferredHeight;
            LeftColumn = leftColumn;
            PreferredWidth = preferredWidth;
            ActiveRowPane = activeRowPane;
            ActiveColumnPane = activeColumnPane;
        }

        public int RowPaneCount => TopRow.Length;

        public int ColumnPaneCount => LeftColumn.Length;

        public int[] TopRow { get; }

        public int[] PreferredHeight { get; }

        public int[] LeftColumn { get; }

        public int[] PreferredWidth { get; }

        public int ActiveRowPane { get; }

        public int ActiveColumnPane { get; }
    }

    /// <summary>
    /// The viewports a sheet keeps: one entry per row viewport (top row, preferred height) and per column
    /// viewport (left column, preferred width), -1 for a preferred size not set. Viewport 0's top row and
    /// left column are the control's scroll position (RalraNo.GetViewportTopRow/LeftColumn), not these.
    /// </summary>
    internal sealed class ViewportLayout
    {
        internal readonly List<int> TopRow = new List<int> { 0 }, PreferredHeight = new List<int> { -1 };
        internal readonly List<int> LeftColumn = new List<int> { 0 }, PreferredWidth = new List<int> { -1 };
    }
}
