using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using Xunit;
using InputManThemeState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ThemeState;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's Office 2007 skin paint: a check box frame smaller than its cell is drawn in the cell's centre.
    public class Office2007SkinPaintTests
    {
        sealed class TestSkin : Office2007Skin
        {
            protected override void InitializeSkin()
            {
                // Twelve 10 x 10 frames stacked vertically, all red.
                var image = new Bitmap(10, 120);
                using (var g = Graphics.FromImage(image))
                    g.Clear(Color.Red);
                CheckBoxImage = image;
            }
        }

        [Fact]
        public void CheckBoxFrameIsCentredInLargerBounds()
        {
            var paint = new Office2007SkinPaint(new TestSkin());
            using (var bitmap = new Bitmap(40, 40))
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                paint.DrawCheckBox(g, new CheckBoxThemeElement(InputManThemeState.Normal, CheckState.Unchecked), new Rectangle(0, 0, 40, 40));
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(20, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
            }
        }
    }
}
