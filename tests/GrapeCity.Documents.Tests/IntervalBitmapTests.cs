using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    // IntervalBitmap.Or: the auto filter adds the unfiltered rows of a range to the visible ones.
    public class IntervalBitmapTests
    {
        [Fact]
        public void OrSetsOnlyTheOtherBitsInsideTheRange()
        {
            var visible = new IntervalBitmap();
            visible.Fill(1, 3); // 1..3
            var other = new IntervalBitmap();
            other.Fill(2, 5);   // 2..6
            other.Fill(10, 3);  // 10..12
            other.Fill(20, 1);  // 20, outside the range

            visible.Or(other, 0, 11);

            Assert.Equal(new[] { false, true, true, true, true, true, true, false }, new[] { visible.Get(0), visible.Get(1), visible.Get(3), visible.Get(4), visible.Get(6), visible.Get(10), visible.Get(11), visible.Get(12) });
            Assert.False(visible.Get(20));
            Assert.Equal(2, visible.ElementCount); // 1..6 joined into one run, 10..11
        }

        // IntervalBitmap.Copy: a row move copies the hidden-row runs of the source rows onto the
        // target rows; the target rows take exactly the source's state, within the bitmap too.
        [Fact]
        public void CopyReplacesTheTargetRowsWithTheSourceRuns()
        {
            var hidden = new IntervalBitmap();
            hidden.Fill(2, 3);  // 2..4
            hidden.Fill(9, 2);  // 9..10

            IntervalBitmap.Copy(hidden, 3, hidden, 8, 4); // rows 3..6 onto 8..11

            Assert.Equal(new[] { true, true, true, false, false, false }, new[] { hidden.Get(2), hidden.Get(8), hidden.Get(9), hidden.Get(10), hidden.Get(11), hidden.Get(7) });
            Assert.True(hidden.FindNextBlock(5, out int block, out int end));
            Assert.Equal(1, block);
            Assert.Equal(9, end);
            Assert.False(hidden.FindNextBlock(10, out _, out _));
        }
    }
}
