using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 030's CASCADESPARKLINE: the waterfall bar a cell shows.
    public class CascadeSparklineTests
    {
        [Fact]
        public void AFallFloatsBelowTheTotalBeforeItAndAnUnsignedLastBarIsATotalFromZero()
        {
            var fall = new CascadeSparklineFunction.CascadeData(new[] { 5.0, -2.0, 3.0 }, 2);
            Assert.True(fall.Layout());
            Assert.Equal(new[] { 3.0, 2.0, 5.0 }, new[] { fall.BarStart, fall.BarLength, fall.AxisRange });
            Assert.False(fall.IsTotal);

            var last = new CascadeSparklineFunction.CascadeData(new[] { 5.0, -2.0, 3.0 }, 3);
            Assert.True(last.Layout());
            Assert.Equal(new[] { 0.0, 3.0, 3.0 }, new[] { last.BarStart, last.BarLength, last.RunningTotal });
            Assert.True(last.IsTotal);
            // "=" makes a bar the running total so far; a point index outside the points draws nothing
            var subtotal = new CascadeSparklineFunction.CascadeData(new[] { 5.0, -2.0, 0.0, 1.0 }, 3) { ItemTypes = new[] { "+", "-", "=", "+" } };
            Assert.True(subtotal.Layout());
            Assert.Equal(new[] { 0.0, 3.0 }, new[] { subtotal.BarStart, subtotal.BarLength });
            Assert.True(subtotal.IsTotal);
            Assert.False(new CascadeSparklineFunction.CascadeData(new[] { 1.0 }, 2).Layout());
        }
    }
}
