using System.Drawing;
using C1.Framework;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 088's font picker list: paging forward from no selection stops at the last item.
    public class FontFamilyListPanelTests
    {
        [Fact]
        public void MoveSelection_PageForwardFromNoSelection_StopsAtLastItem()
        {
            var panel = new FontFamilyListPanel();
            for (int i = 0; i < 3; i++)
            {
                panel.AddItem(new FontCatalog.FontEntry(FontFamily.GenericSansSerif.Name, 9f), new Style(), new Style(), StandardIcons.CheckBoxIcon, 16);
            }

            panel.MoveSelection(true, 3, true);

            Assert.Equal(2, panel.SelectedItem.ItemIndex);
        }
    }
}
