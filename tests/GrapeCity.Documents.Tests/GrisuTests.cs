using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class GrisuTests
    {
        // The digit count the axis labels, pivot number groups and time-line formats use: fraction
        // digits of the value at 15 significant digits.
        [Fact]
        public void FractionDigitsCountTheShownDigits()
        {
            Assert.Equal(2, Grisu.GetFractionDigits(0.25, false, out bool truncated));
            Assert.False(truncated);
            Assert.Equal(5, Grisu.GetFractionDigits(1e-05, false, out _));
            Assert.Equal(0, Grisu.GetFractionDigits(2000, false, out _));
            Assert.Equal(0, Grisu.GetFractionDigits(1.5e20, false, out _));
        }

        [Fact]
        public void BinaryNoiseBeyondFifteenDigitsIsCutAndReported()
        {
            Assert.Equal(1, Grisu.GetFractionDigits(0.1 + 0.2, false, out bool truncated));
            Assert.True(truncated);
            Assert.Equal(0, Grisu.GetFractionDigits(double.NaN, false, out truncated));
            Assert.False(truncated);
        }
    }
}
