using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's list model: column headers take what they do not set from the list's default column, and the
    // sort mark belongs to the list's sort column only.
    public class ListColumnTests
    {
        [Fact]
        public void HeadersInheritFromTheDefaultColumnAndOnlyTheSortColumnShowsItsMark()
        {
            var list = new ListData();
            var name = new ListColumn();
            var price = new ListColumn();
            list.Columns.AddRange(new[] { name, price });
            list.DefaultColumn.Header.ContentAlignment = ContentAlignment.MiddleRight;
            price.Header.ContentAlignment = ContentAlignment.MiddleCenter;
            Assert.Equal(ContentAlignment.MiddleRight, name.Header.ContentAlignment);
            Assert.Equal(ContentAlignment.MiddleCenter, price.Header.ContentAlignment);

            name.SortOrder = SortOrder.Ascending;
            price.SortOrder = SortOrder.Ascending;
            list.SortColumnIndex = 1;
            Assert.True(price.Header.NeedDrawSortIndicator);
            Assert.False(name.Header.NeedDrawSortIndicator);

            // a removed column leaves the list: its header no longer inherits
            list.Columns.Remove(name);
            Assert.Equal(ContentAlignment.MiddleLeft, name.Header.ContentAlignment);
        }

        [Fact]
        public void ColumnsTakeTheDefaultColumnsWidthUntilTheySetTheirOwn()
        {
            var list = new ListData();
            var name = new ListColumn();
            var price = new ListColumn { Width = 30, Visible = true };
            list.Columns.AddRange(new[] { name, price });
            list.DefaultColumn.Width = 70;
            Assert.Equal(70, name.Width);
            Assert.Equal(30, price.Width);
            Assert.Equal(new Rectangle(70, 0, 30, price.Header.Bounds.Height), price.Header.Bounds);
            list.DefaultColumn.Visible = false;
            Assert.False(name.Visible);
            Assert.Equal(new Rectangle(0, 0, 30, price.Header.Bounds.Height), price.Header.Bounds);
        }
    }
}
