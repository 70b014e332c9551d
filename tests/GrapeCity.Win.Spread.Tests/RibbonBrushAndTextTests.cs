using System.Drawing;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // Small jobs of 088's ribbon: a theme gradient made without a colour blend still gives a brush,
    // a tab button with no content clones, and the text change tracker finds the common start of an edit.
    public class RibbonBrushAndTextTests
    {
        [Fact]
        public void InterpolatedGradientWithoutBlendCreatesBrush()
        {
            using (Brush brush = new LinearInterpolatedGradient().CreateBrush(new Rectangle(0, 0, 20, 10)))
                Assert.NotNull(brush);
            using (Brush brush = new PathInterpolatedGradient().CreateBrush(new Rectangle(0, 0, 20, 10)))
                Assert.NotNull(brush);
        }

        [Fact]
        public void TabButtonWithoutContentClones()
        {
            var clone = (TabButton)new TabButton("Tab").Clone();
            Assert.Null(clone.TabContent);
        }

        [Fact]
        public void TrackerPrefixStopsAtFirstDifference()
        {
            var tracker = new TextChangeTracker("abcd", 4, 0);
            tracker.SetText("aXcd", 4, 0);
            Assert.Equal(1, tracker.PrefixLength);
            Assert.Equal("bcd", tracker.RemovedText);
            Assert.Equal("Xcd", tracker.InsertedText);
        }
    }
}
