using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 088's code range lists (the glyph sets of font subsets): a span that swallows a range keeps the ranges above it.
    public class CodeRangesTests
    {
        [Fact]
        public void SpanCoveringARangeKeepsTheRangeAboveIt()
        {
            var win = new C1.Win.Util.CodeRanges();
            win.Add('a', 'c');
            win.Add('j', 'l');
            win.Add('x', 'z');
            win.Add('e', 'n');
            Assert.Equal("abcefghijklmnxyz", new string(win.GetGlyphs()));

            var util = new C1.Util.CodeRanges();
            util.Add('a', 'c');
            util.Add('j', 'l');
            util.Add('x', 'z');
            util.Add('e', 'n');
            Assert.Equal("abcefghijklmnxyz", new string(util.GetGlyphs()));
        }
    }
}
