using System.Drawing;
using FarPoint.Win.Spread;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The grid's split panes (the View tab's Split command).</summary>
    public class ViewportTests
    {
        // the ribbon's split at a cell: viewport 0 keeps what it showed, the new pane 1 starts at the cell
        private static void Split(SpreadView view, int height, int width, int row, int column)
        {
            int top = view.GetViewportTopRow(0), left = view.GetViewportLeftColumn(0);
            view.SetViewportPreferredWidth(0, -1);
            view.SetViewportPreferredHeight(0, -1);
            view.AddViewport(0, 0);
            view.SetViewportPreferredHeight(0, height);
            view.SetViewportPreferredWidth(0, width);
            view.SetViewportLeftColumn(1, column, false);
            view.SetViewportTopRow(1, row, false);
            view.SetViewportLeftColumn(0, left, false);
            view.SetViewportTopRow(0, top, false);
        }

        [Fact]
        public void SplitIsReportedPaintedAndRemoved()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            {
                spread.ActiveSheet.RowCount = 100;
                SpreadView view = spread.GetRootWorkbook();
                view.SetViewportTopRow(0, 10, false);
                Split(view, 60, 100, 20, 3);

                SpreadViewportInfo info = view.GetViewportInfo(spread.ActiveSheet);
                Assert.Equal(2, info.RowPaneCount);
                Assert.Equal(2, info.ColumnPaneCount);
                Assert.Equal(new[] { 10, 20 }, info.TopRow);
                Assert.Equal(new[] { 0, 3 }, info.LeftColumn);
                Assert.Equal(new[] { 60, -1 }, info.PreferredHeight);
                Assert.Equal(new[] { 100, -1 }, info.PreferredWidth);
                using (var bitmap = new Bitmap(400, 300))
                {
                    spread.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
                    Assert.Equal(SystemColors.ControlDark.ToArgb(), bitmap.GetPixel(40 + 100, 250).ToArgb());
                    Assert.Equal(SystemColors.ControlDark.ToArgb(), bitmap.GetPixel(300, 20 + 60).ToArgb());
                }

                spread.RemoveViewport(-1, -1);
                Assert.Equal(1, view.GetRowViewportCount());
                Assert.Equal(1, view.GetColumnViewportCount());
                Assert.Equal(10, view.GetViewportTopRow(0));
            }
        }

        [Fact]
        public void RemovingTheFirstPaneScrollsToTheNext()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            {
                spread.ActiveSheet.RowCount = 100;
                SpreadView view = spread.GetRootWorkbook();
                Split(view, 60, 100, 20, 3);
                spread.RemoveViewport(0, -1);
                Assert.Equal(1, view.GetRowViewportCount());
                Assert.Equal(20, view.GetViewportTopRow(0));
                Assert.Equal(1, view.GetColumnViewportCount());
                Assert.Equal(0, view.GetViewportLeftColumn(0));
            }
        }

        [Fact]
        public void AddingWithMinusOneAddsInOneDirectionOnly()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SpreadView view = spread.GetRootWorkbook();
                view.AddViewport(1, -1);
                Assert.Equal(2, view.GetRowViewportCount());
                Assert.Equal(1, view.GetColumnViewportCount());
            }
        }

        [Fact]
        public void ResetGivesNewSwitchesAndOnePane()
        {
            using (var spread = new RalraNo(LegacyBehaviors.Style) { Size = new Size(400, 300) })
            {
                spread.Features.RichText = true;
                IFeatures before = spread.Features;
                SpreadView view = spread.GetRootWorkbook();
                view.SetViewportTopRow(0, 5, false);
                Split(view, 60, 100, 20, 3);
                spread.ActiveSheet.SetValue(0, 0, 1.0);
                spread.Reset(false);
                Assert.NotSame(before, spread.Features);
                Assert.False(spread.Features.RichText);
                Assert.Equal(LegacyBehaviors.None, spread.LegacyBehaviors);
                Assert.Equal(1, view.GetRowViewportCount());
                Assert.Equal(0, view.GetViewportTopRow(0));
                Assert.Null(spread.ActiveSheet.GetValue(0, 0));
            }
        }
    }
}
