using System.Drawing;
using GrapeCity.Spreadsheet.Win;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 046's SpreadWindowGraphics holds its device's HDC once for nested calls and gives it back on
    // the last release, so the Graphics can be drawn on again.
    public class SpreadWindowGraphicsTests
    {
        [Fact]
        public void NestedHdcCallsShareOneHdcGivenBackOnTheLastRelease()
        {
            using (var bitmap = new Bitmap(8, 8))
            using (var g = Graphics.FromImage(bitmap))
            {
                var graphics = new SpreadWindowGraphics(g);
                var hdc = graphics.GetHdc(false);
                Assert.Equal(hdc, graphics.GetHdc(false));
                graphics.ReleaseHdc();
                graphics.ReleaseHdc();
                g.FillRectangle(Brushes.Red, 0, 0, 8, 8);
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
                graphics.Dispose();
            }
        }
    }
}
