using System.Drawing;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class ListGridLinesPreviewTests
    {
        [Fact]
        public void PreviewRulesRowsWithTheHorizontalLineOnly()
        {
            var info = new ListGridLinesInfo
            {
                HorizontalLines = new Line(LineStyle.Single, Color.Red),
                VerticalLines = new Line(LineStyle.None, Color.Blue)
            };
            using (var preview = new ListGridLinesPreviewControl { Size = new Size(90, 60), Value = info })
            using (var bitmap = new Bitmap(90, 60))
            {
                preview.DrawToBitmap(bitmap, new Rectangle(0, 0, 90, 60));
                int row = preview.Font.Height + 4;
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(45, row).ToArgb());
                // no vertical line between the columns, and none drawn in blue
                Assert.NotEqual(Color.Blue.ToArgb(), bitmap.GetPixel(29, row / 2).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(29, row / 2).ToArgb());
            }

            // a null value previews the default grid lines
            var empty = new ListGridLinesPreviewControl { Value = null };
            Assert.IsType<ListGridLinesInfo>(empty.Value);
        }
    }
}
