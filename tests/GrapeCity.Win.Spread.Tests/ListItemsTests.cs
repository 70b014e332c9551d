using System.Drawing;
using System.Linq;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's list model, items part: sub-items take their layout from their column's default sub-item and then
    // the list's default column; the list lays its items out one under another (hidden ones take no room),
    // each sub-item in its column's span; a header click sorts by that column; the auto filter narrows the list.
    public class ListItemsTests
    {
        private static ListData CreateList(out ListColumn name, out ListColumn price, out ListItem[] items)
        {
            var list = new ListData();
            name = new ListColumn { Width = 80 };
            price = new ListColumn { Width = 50 };
            list.Columns.AddRange(new[] { name, price });
            // fixed heights: measuring automatic heights needs gdi32, which Mono lacks
            items = new[] { new ListItem("apple", 3), new ListItem("pear", 1), new ListItem("fig", 2) };
            foreach (var item in items)
            {
                item.AutoItemHeight = false;
                item.Height = 20;
            }
            list.Items.AddRange(items);
            return list;
        }

        [Fact]
        public void ItemsAreLaidOutInTheirColumnsInheritTheirSettingsAndSortByAHeaderClick()
        {
            var list = CreateList(out var name, out var price, out var items);
            list.DefaultColumn.DefaultSubItem.ContentAlignment = ContentAlignment.MiddleRight;
            price.DefaultSubItem.ContentAlignment = ContentAlignment.MiddleCenter;
            Assert.Equal(ContentAlignment.MiddleRight, items[0].SubItems[0].ContentAlignment);
            Assert.Equal(ContentAlignment.MiddleCenter, items[0].SubItems[1].ContentAlignment);

            Rectangle apple = items[0].Bounds;
            Assert.Equal(20, apple.Height);
            Assert.Equal(apple.Bottom, items[1].Bounds.Top);
            Assert.Equal(new Rectangle(80, apple.Y, 50, apple.Height), items[0].SubItems[1].Bounds);
            Assert.Equal(new Size(130, 3 * apple.Height), list.LogicSize);

            items[1].Visible = false;
            Assert.Equal(apple.Bottom, items[2].Bounds.Top);
            Assert.Equal(2 * apple.Height, list.LogicSize.Height);

            price.MouseDownSort();
            Assert.Equal(new[] { "pear", "fig", "apple" }, list.Items.Cast<ListItem>().Select(i => i.Text));
            price.MouseDownSort();
            Assert.Equal(new[] { "apple", "fig", "pear" }, list.Items.Cast<ListItem>().Select(i => i.Text));
        }

        [Fact]
        public void TheAutoFilterShowsOnlyMatchingItemsOnceThePrefixIsLongEnough()
        {
            var list = CreateList(out _, out _, out var items);
            list.AutoFilter.Enabled = true;
            list.AutoFilter.MinimumPrefixLength = 2;
            list.AutoFilter.Prefix = "p";
            Assert.All(items, i => Assert.True(i.ActualVisible));
            list.AutoFilter.Prefix = "PE";
            Assert.Equal(new[] { false, true, false }, items.Select(i => i.ActualVisible));
            Assert.Equal(items[1].Bounds.Height, list.LogicSize.Height);
            list.AutoFilter.Prefix = "";
            Assert.All(items, i => Assert.True(i.ActualVisible));
        }

        [Fact]
        public void ListBoxItemsAreFoundAndRemovedByValue()
        {
            using (var box = new ItemListBox())
            {
                box.Items.AddRange(new object[] { "apple", "pear" });
                Assert.Equal(1, box.Items.IndexOf("pear"));
                Assert.True(box.Items.Contains("apple"));
                box.Items.Remove("apple");
                Assert.Equal(new object[] { "pear" }, box.Items.Cast<object>());
            }
        }
    }
}
