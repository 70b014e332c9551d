using Xunit;
using Reference = GrapeCity.Spreadsheet.Reference;

namespace GrapeCity.Documents.Tests
{
    public class SpreadsheetReferenceTests
    {
        // Two blocks on the same columns whose rows touch join into one block.
        [Fact]
        public void BlocksOnTheSameColumnsWithTouchingRowsMerge()
        {
            var upper = new Reference(0, 1, 2, 3);
            var lower = new Reference(3, 1, 5, 3);
            Assert.True(upper.TryMerge(ref lower, out Reference merged));
            Assert.Equal(new Reference(0, 1, 5, 3), merged);
        }

        // Blocks that together do not fill a rectangle stay apart.
        [Fact]
        public void BlocksThatDoNotFillARectangleDoNotMerge()
        {
            var first = new Reference(0, 0, 2, 2);
            var second = new Reference(3, 1, 5, 3);
            Assert.False(first.TryMerge(ref second, out _));
            var apart = new Reference(5, 0, 6, 2);
            Assert.False(first.TryMerge(ref apart, out _));
        }

        // A transposed paste turns the block's rows for columns around the source corner.
        [Fact]
        public void TransposeTurnsRowsForColumnsAtTheTargetCorner()
        {
            // Source corner B2 (1,1): block B3:C3 (2,1)-(2,2), pasted transposed at E10 (9,4).
            var block = new Reference(2, 1, 2, 2);
            Assert.Equal(new Reference(9, 5, 10, 5), block.Transpose(1, 1, 9, 4));
        }

        // TranslateTo moves the block by rows and columns; a whole-row block keeps its columns.
        [Fact]
        public void TranslateToMovesByTheOffsets()
        {
            var block = new Reference(4, 2, 6, 3);
            block.TranslateTo(-2, 1);
            Assert.Equal(new Reference(2, 3, 4, 4), block);
            var rows = new Reference(4, -1, 6, -1);
            rows.TranslateTo(1, 5);
            Assert.Equal(new Reference(5, -1, 7, -1), rows);
        }

        // Cell values to numbers: dates by the date system, text not at all.
        [Fact]
        public void CellValuesConvertToNumbersByTheDateSystem()
        {
            var date = new System.DateTime(1904, 1, 2);
            Assert.True(GrapeCity.CalcEngine.CalcHelper.TryConvertToNumber(date, true, true, out double serial1904));
            Assert.Equal(1d, serial1904);
            Assert.True(GrapeCity.CalcEngine.CalcHelper.TryConvertToNumber(date, false, true, out double serial1900));
            Assert.Equal(1463d, serial1900);
            Assert.True(GrapeCity.CalcEngine.CalcHelper.TryConvertToNumber(7, false, true, out double seven));
            Assert.Equal(7d, seven);
            Assert.False(GrapeCity.CalcEngine.CalcHelper.TryConvertToNumber("7", false, true, out _));
        }

        // A fraction format's nearest fraction; one that rounds up to one is carried.
        [Fact]
        public void DoubleToFractionSplitsTheWholePartAndTheNearestFraction()
        {
            GrapeCity.CalcEngine.MathOptimizer.DoubleToFraction(2.75, 1, out long whole, out long numerator, out long denominator);
            Assert.Equal(2, whole);
            Assert.Equal(3, numerator);
            Assert.Equal(4, denominator);
            Assert.Equal(5, GrapeCity.CalcEngine.MathOptimizer.GetDecimalDigits(12345.6));
            Assert.Equal(1, GrapeCity.CalcEngine.MathOptimizer.GetDecimalDigits(0.5));
        }
    }
}
