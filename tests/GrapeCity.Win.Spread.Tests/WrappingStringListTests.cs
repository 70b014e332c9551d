using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 150's WrappingStringList: names read by index, looping past the end only when asked.
    public class WrappingStringListTests
    {
        [Fact]
        public void WrappingListLoopsOnlyWhenAsked()
        {
            string[] names = { "a", "b", "c", "d", "e" };
            Assert.Equal("c", new WrappingStringList(names, true).GetItemAt(new IndexKey(-7)));
            Assert.Equal(string.Empty, new WrappingStringList(names).GetItemAt(new IndexKey(7)));
            Assert.Equal(string.Empty, new WrappingStringList(null, true).GetItemAt(new IndexKey(3)));
        }
    }
}
