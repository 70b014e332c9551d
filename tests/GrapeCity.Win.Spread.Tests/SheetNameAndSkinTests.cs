using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Commands;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The ribbon's sheet commands on the grid: renaming the active sheet and the sheet's look.</summary>
    public class SheetNameAndSkinTests
    {
        [Fact]
        public void RenamingTakesTheTypedNameAndRefusesAnotherSheetsName()
        {
            using (var spread = new RalraNo())
            {
                spread.Sheets.Count = 2;
                SheetView first = spread.Sheets[0];
                string second = spread.Sheets[1].SheetName;
                using (var form = new SheetNameForm(spread, first))
                {
                    form.Show();
                    form.NameBox.Text = second.ToUpperInvariant();
                    ((Button)form.AcceptButton).PerformClick();
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.NotEqual(second, first.SheetName);
                    form.NameBox.Text = " Totals ";
                    ((Button)form.AcceptButton).PerformClick();
                    Assert.Equal("Totals", first.SheetName);
                }
            }
        }

        [Fact]
        public void ARenamedSheetRenamesItsBridgedWorksheet()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                GrapeCity.Spreadsheet.IWorkbook book = spread.AsWorkbook();
                sheet.SheetName = "Totals";
                Assert.Equal("Totals", sheet.AsWorksheet().Name);
                Assert.Same(sheet.AsWorksheet(), book.Worksheets["Totals"]);
            }
        }

        [Fact]
        public void EditSheetNameRunsOnlyWhenTheTabStripIsEditable()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.TabStrip.Editable = false;
                Assert.False(BuiltInCommands.EditSheetName.CanExecute(null, spread));
                spread.TabStrip.Editable = true;
                Assert.True(BuiltInCommands.EditSheetName.CanExecute(null, spread));
            }
        }

        [Fact]
        public void TheSheetLookFormHidesHeadersAndChangesTheLineKindKeepingItsColour()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.HorizontalGridLine = new GridLine(GridLineType.Flat, System.Drawing.Color.Red, System.Drawing.Color.White, System.Drawing.Color.Black);
                using (var form = new SheetSkinsForm(spread))
                {
                    form.Show();
                    ((CheckBox)form.Controls.Find("RowHeader", true)[0]).Checked = false;
                    ((ComboBox)form.Controls.Find("HorizontalGridLine", true)[0]).SelectedItem = GridLineType.Raised;
                    ((Button)form.AcceptButton).PerformClick();
                }
                Assert.False(sheet.RowHeader.Visible);
                Assert.True(sheet.ColumnHeader.Visible);
                Assert.Equal(GridLineType.Raised, sheet.HorizontalGridLine.Type);
                Assert.Equal(System.Drawing.Color.Red, sheet.HorizontalGridLine.Color);
                Assert.Equal(GridLineType.Flat, sheet.VerticalGridLine.Type);
            }
        }
    }
}
