using System.Collections.Generic;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's combo element base: an item's text under a parsed text format is the literal text and each named column's
    // value (nothing for a null value or a column past the item's sub-items). The element itself is not built here:
    // its list lays out through text metrics read with gdi32, which Mono lacks.
    public class ComboElementTests
    {
        [Fact]
        public void FormattedItemTextJoinsLiteralsAndColumnValues()
        {
            var nodes = new List<TextFormatNode> { new ColumnNode(0), new LiteralNode(" - "), new ColumnNode(1), new ColumnNode(5) };
            Assert.Equal("fig - 2", ComboBaseElement.GetCustomizedText(new ListItem("fig", 2), nodes));
            var noPrice = new ListItem("fig", 2);
            noPrice.SubItems[1].Value = null;
            Assert.Equal("fig - ", ComboBaseElement.GetCustomizedText(noPrice, nodes));
            Assert.Equal(string.Empty, ComboBaseElement.GetCustomizedText(new ListItem("fig", 2), new List<TextFormatNode>()));
        }

        [Fact]
        public void ClearingTheDropDownListResetsItsSelection()
        {
            var list = new GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ListBox();
            list.Items.Add("fig");
            list.SelectedIndex = 0;
            list.Items.Clear();
            Assert.Equal(-1, list.SelectedIndex);
            Assert.Null(list.SelectedItem);
        }
    }
}
