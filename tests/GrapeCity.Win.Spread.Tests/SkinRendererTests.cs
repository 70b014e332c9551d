using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing.Themes;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 151's skin theme: SkinRenderer hands a drop-down button to SkinPainter, which paints the state's
    // border colour and blend from the skin; a missing skin is refused.
    public class SkinRendererTests
    {
        sealed class TestSkin : SkinBase
        {
            protected override void InitializeSkin()
            {
                DropdownButtonBorderNormal = Color.FromArgb(255, 0, 0);
                DropdownButtonBackgroundNormal = CreateColorBlend(new[] { Color.FromArgb(0, 0, 255), Color.FromArgb(0, 0, 255) }, new[] { 0f, 1f });
                DropdownButtonArrow = Color.FromArgb(0, 255, 0);
            }
        }

        [Fact]
        public void DropDownButtonIsPaintedFromTheSkinPalette()
        {
            var renderer = new SkinRenderer(new TestSkin());
            using (var bitmap = new Bitmap(20, 20))
            using (var g = Graphics.FromImage(bitmap))
            {
                renderer.Draw(g, new DropDownButtonElement(ThemeState.Normal, ArrowDirection.Down, Padding.Empty, false, false), new Rectangle(0, 0, 20, 20));
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(0, 10).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
            }
            Assert.Throws<ArgumentNullException>(() => new SkinRenderer(null));
        }
    }
}
