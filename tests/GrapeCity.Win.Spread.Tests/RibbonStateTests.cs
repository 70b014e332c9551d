using System.Drawing;
using FarPoint.Win.Spread;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>What the ribbon reads from the grid to place and find things.</summary>
    public class RibbonStateTests
    {
        [Fact]
        public void ViewportRectangleStartsPastTheScrolledCells()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.Columns[0].Width = 50;
                sheet.Rows[0].Height = 20;
                sheet.Rows[1].Height = 30;
                spread.SetViewportLeftColumn(0, 1);
                spread.SetViewportTopRow(0, 0, 2);
                Rectangle rect = RalraNoTreeHelper.GetViewportVirtualRectangle(spread, 0, 0);
                Assert.Equal(new Point(50, 50), rect.Location);
                Assert.True(rect.Width > 0 && rect.Height > 0);
            }
        }
    }
}
