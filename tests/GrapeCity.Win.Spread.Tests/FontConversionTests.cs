using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 046's conversions between GDI+ fonts and the spreadsheet's fonts, and the empty-font rule of
    // the style composition.
    public class FontConversionTests
    {
        [Fact]
        public void GdiFontRoundTripsThroughTheSpreadsheetFont()
        {
            using (var gdi = new System.Drawing.Font("Arial", 12f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))
            {
                Font font = SCStyleExtensions.ToSCFont(gdi, Color.Empty);
                Assert.True(font.Bold);
                Assert.False(font.Italic);
                Assert.Equal(UnderlineStyle.Single, font.Underline);
                Assert.Equal(12.0, font.Size);

                var back = (System.Drawing.Font)FontExtension.FontCreator(font, null, 2f, null, 0);
                Assert.Equal(24f, back.SizeInPoints);
                Assert.Equal(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, back.Style);
                // a font that still matches is kept
                Assert.Same(back, FontExtension.FontCreator(font, null, 2f, back, 0));
            }
        }

        [Fact]
        public void ColourOnlyFontIsEmptyUnlessTheColourCounts()
        {
            var colourOnly = new Font(Color.FromArgb(unchecked((int)0xFFFF0000)));
            Assert.True(StyleUtils.IsEmptyFont(ref colourOnly, false));
            Assert.False(StyleUtils.IsEmptyFont(ref colourOnly, true));
        }
    }
}
