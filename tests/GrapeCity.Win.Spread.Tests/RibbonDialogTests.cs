using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 088's ribbon dialogs: the tab strip settings reach the grid only through Apply or OK.
    public class RibbonDialogTests
    {
        [Fact]
        public void TabStripSettingsReachTheGridOnlyOnApply()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var dialog = new TabStripSettingsDialog(spread))
            {
                spread.TabStripPlacement = TabStripPlacement.Bottom;
                dialog.Show();
                dialog.placementCombo.SelectedIndex = (int)TabStripPlacement.Top;
                Assert.True(dialog.applyButton.Enabled);
                Assert.Equal(TabStripPlacement.Bottom, spread.TabStripPlacement);

                dialog.applyButton.PerformClick();
                Assert.Equal(TabStripPlacement.Top, spread.TabStripPlacement);
                Assert.False(dialog.applyButton.Enabled);
            }
        }

        [Fact]
        public void SheetSettingsOkKeepsTheTableCorner()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var dialog = new SheetSettingsDialog(spread))
            {
                spread.ActiveSheet.AllowTableCorner = true;
                dialog.Show();
                dialog.OkButton.PerformClick();
                Assert.True(spread.ActiveSheet.AllowTableCorner);
            }
        }
    }
}
