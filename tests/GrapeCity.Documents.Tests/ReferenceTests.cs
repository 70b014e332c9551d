using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    // Reference.TryMerge: the merged-cell and conditional-format stores join two blocks only when together they make one.
    public class ReferenceTests
    {
        [Fact]
        public void BlocksWithTheSameRowsThatTouchMergeIntoOne()
        {
            var left = new Reference(0, 0, 4, 1);
            var right = new Reference(0, 2, 4, 3);
            Assert.True(left.TryMerge(ref right, out var merged));
            Assert.Equal(new Reference(0, 0, 4, 3), merged);
        }

        [Fact]
        public void ABlockHeldByTheOtherMergesIntoTheOuterOne()
        {
            var inner = new Reference(1, 1, 2, 2);
            var outer = new Reference(0, 0, 5, 5);
            Assert.True(inner.TryMerge(ref outer, out var merged));
            Assert.Equal(outer, merged);
        }

        [Theory]
        [InlineData(0, 3, 4, 4)] // same rows, a column between them
        [InlineData(1, 2, 4, 3)] // touching, but other rows
        public void BlocksThatDoNotMakeOneBlockDoNotMerge(int row, int column, int row2, int column2)
        {
            var left = new Reference(0, 0, 4, 1);
            var other = new Reference(row, column, row2, column2);
            Assert.False(left.TryMerge(ref other, out _));
        }
    }
}
