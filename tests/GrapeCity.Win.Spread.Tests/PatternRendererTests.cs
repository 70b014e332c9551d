using System.Drawing;
using System.Linq;
using GrapeCity.Win.Common.Drawing;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 158's patterns: a pattern element's hatch filled in the fore colour over the back colour, an empty rectangle
    // left alone.
    public class PatternRendererTests
    {
        [Fact]
        public void VerticalPatternPaintsForeColourColumnsOverTheBackColour()
        {
            using (var bitmap = new Bitmap(16, 16))
            using (var g = Graphics.FromImage(bitmap))
            {
                var renderer = new PatternRenderer(PatternElement.Vertical);
                renderer.FillRectangle(g, new Rectangle(0, 0, 16, 16), Color.Blue, Color.Red);
                var columns = Enumerable.Range(0, 16).Select(x => bitmap.GetPixel(x, 0).ToArgb()).ToList();
                Assert.Contains(Color.Red.ToArgb(), columns);
                Assert.Equal(14, columns.Count(c => c == Color.Blue.ToArgb()));
                for (int x = 0; x < 16; x++)
                    for (int y = 0; y < 16; y++)
                        Assert.Equal(columns[x], bitmap.GetPixel(x, y).ToArgb());

                renderer.FillRectangle(g, new Rectangle(0, 0, 0, 16), Color.Green, Color.Green);
                Assert.Equal(columns[0], bitmap.GetPixel(0, 0).ToArgb());
            }
        }
    }
}
