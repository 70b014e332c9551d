using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class SpreadsheetReferenceTests
    {
        [Fact]
        public void TryMergeJoinsOnlyBlocksWhoseUnionIsABlock()
        {
            // A1:B2 and C1:D2 share their rows and touch: A1:D2.
            var left = new Reference(0, 0, 1, 1);
            var right = new Reference(0, 2, 1, 3);
            Assert.True(left.TryMerge(ref right, out var merged));
            Assert.Equal(new Reference(0, 0, 1, 3), merged);

            // A1:B2 and C3:D4 only meet at a corner: their union is no block.
            var corner = new Reference(2, 2, 3, 3);
            Assert.False(left.TryMerge(ref corner, out _));

            // A1:B3 and A5:B6 share their columns but leave row 4 between them.
            var top = new Reference(0, 0, 2, 1);
            var gap = new Reference(4, 0, 5, 1);
            Assert.False(top.TryMerge(ref gap, out _));
        }
    }
}
