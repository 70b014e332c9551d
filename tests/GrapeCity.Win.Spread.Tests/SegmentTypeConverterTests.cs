using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 151's preset converters: typed text goes back to the preset the dropdown shows; empty text clears.
    public class SegmentTypeConverterTests
    {
        [Fact]
        public void PresetTextConvertsBackToItsPreset()
        {
            var converter = new NhValueConverter();
            foreach (object mode in converter.GetStandardValues(null))
                Assert.IsType(mode.GetType(), converter.ConvertFrom(null, null, mode.ToString()));
            Assert.Null(converter.ConvertFrom(null, null, ""));
            Assert.IsType<StandardValueThird>(new NgValueConverter().ConvertFrom(null, null, new StandardValueThird().ToString()));
        }
    }
}
