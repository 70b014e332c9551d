using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's cell type list settings (the Info mirrors): the items kept in the cell type are found and sorted
    // as the editing control's are, and handed to the editing control's list; a bound (locked) collection
    // refuses changes of its items' values.
    public class ListItemInfoTests
    {
        [Fact]
        public void CellTypeItemsAreFoundSortedAndHandedToTheEditingList()
        {
            var items = new ListItemCollectionInfo();
            items.Add(new ListItemInfo("pear", 2));
            items.Add(new ListItemInfo("Apple", 1) { Checked = true });
            Assert.Equal(1, items.FindStringExact("apple", -1, 0));
            Assert.Equal(0, items.FindObject(2, -1, 1));

            items.Sort(1, SortOrder.Ascending, null, false);
            Assert.Equal(new[] { "Apple", "pear" }, items.ToArray().Select(i => i.Text));
            items.Sort(1, SortOrder.None, null, false);
            Assert.Equal(new[] { "pear", "Apple" }, items.ToArray().Select(i => i.Text));

            var list = new ListData();
            items.InitializeEditingControl(list.Items, true);
            Assert.Equal(new[] { "pear", "Apple" }, list.Items.Cast<ListItem>().Select(i => i.Text));
            Assert.Equal(1, list.Items[1].SubItems[1].Value);
            Assert.True(list.Items[1].Checked);
        }

        [Fact]
        public void ALockedCollectionRefusesValueChanges()
        {
            var items = new ListItemCollectionInfo();
            items.Add(new ListItemInfo("pear"));
            items.IsLocked = true;
            Assert.Throws<InvalidOperationException>(() => items[0].SubItems[0].Value = "fig");
            Assert.Throws<InvalidOperationException>(() => items.Add(new ListItemInfo("fig")));
        }

        [Fact]
        public void SavedItemsAndColumnsLoadBackWithTheirLock()
        {
            var items = new ListItemCollectionInfo();
            items.Add(new ListItemInfo("pear", 2) { Checked = true });
            var columns = new ListColumnCollectionInfo();
            columns.Add(new ListColumnInfo { Width = 40 });
            columns[0].Header.Text = "Name";
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, new object[] { items, columns });
            stream.Position = 0;
            var loaded = (object[])formatter.Deserialize(stream);

            var loadedItems = (ListItemCollectionInfo)loaded[0];
            Assert.Equal(2, loadedItems[0].SubItems[1].Value);
            Assert.True(loadedItems[0].Checked);
            loadedItems.IsLocked = true;
            Assert.Throws<InvalidOperationException>(() => loadedItems[0].SubItems[0].Value = "fig");
            var loadedColumns = (ListColumnCollectionInfo)loaded[1];
            Assert.Equal(40, loadedColumns[0].Width);
            Assert.Equal("Name", loadedColumns[0].Header.Text);
        }
    }
}
