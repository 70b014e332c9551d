using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// The range slider's model. Its names are crossed: UpperValue and LowerValue are the range's start and end,
    /// Minimum and Maximum the lower and upper thumb values.
    /// </summary>
    public class RangeSliderTests
    {
        [Fact]
        public void RangeStartAboveBothThumbsMovesBothThumbsToIt()
        {
            var slider = new RangeSlider(new RangeSliderThumb(false), new RangeSliderThumb(true));
            slider.Minimum = 20;
            slider.Maximum = 40;
            slider.UpperValue = 60;
            Assert.Equal(60, slider.Minimum);
            Assert.Equal(60, slider.Maximum);
        }
    }
}
