using System.Windows.Forms;
using FarPoint.Win.Spread;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The formula bar's name box and formula editor on a grid, and the grid's settable sheet count.</summary>
    public class FormulaBarControlsTests
    {
        private sealed class KeyNameBox : NameBox
        {
            public void Press(Keys key) => OnKeyDown(new KeyEventArgs(key));
        }

        private sealed class KeyFormulaTextBox : FormulaTextBox
        {
            public void Press(Keys key) => OnKeyDown(new KeyEventArgs(key));
        }

        [Fact]
        public void NameBox_ShowsActiveCell_EnterMovesToTypedCell()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var box = new KeyNameBox())
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetActiveCell(2, 1);
                box.Attach(spread);
                Assert.Equal("B3", box.Text);

                box.Text = "$c$5";
                box.Press(Keys.Enter);
                Assert.Equal(4, sheet.ActiveRowIndex);
                Assert.Equal(2, sheet.ActiveColumnIndex);
                Assert.Equal("C5", box.Text);

                // no cell: the active cell stays and is shown again
                box.Text = "5C";
                box.Press(Keys.Enter);
                Assert.Equal(4, sheet.ActiveRowIndex);
                Assert.Equal("C5", box.Text);

                box.Detach();
                Assert.Equal(string.Empty, box.Text);
            }
        }

        [Fact]
        public void FormulaTextBox_ShowsFormulaOrText_EnterWritesTheCell()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var box = new KeyFormulaTextBox())
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(0, 0, 4);
                sheet.SetFormula(0, 1, "=A1*2");
                sheet.SetActiveCell(0, 1);
                box.Attach(spread);
                Assert.Equal("=A1*2", box.Text);
                Assert.False(box.ReadOnly);

                box.Text = "=A1+1";
                box.Press(Keys.Enter);
                Assert.Equal("A1+1", sheet.GetFormula(0, 1));
                Assert.Equal(5.0, System.Convert.ToDouble(sheet.GetValue(0, 1)));

                box.Text = "text";
                box.Press(Keys.Enter);
                Assert.Equal(string.Empty, sheet.GetFormula(0, 1));
                Assert.Equal("text", box.Text);
            }
        }

        [Fact]
        public void FormulaTextBox_ReadOnlyOnLockedCellOfProtectedSheet()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var box = new KeyFormulaTextBox())
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(0, 0, 1);
                sheet.Cells[0, 0].Locked = true;
                sheet.Protect = true;
                box.Attach(spread);
                Assert.True(box.ReadOnly);

                box.Text = "2";
                box.Press(Keys.Enter);
                Assert.Equal(1, System.Convert.ToInt32(sheet.GetValue(0, 0)));
                Assert.Equal("1", box.Text);
            }
        }

        [Fact]
        public void SheetCount_SetAddsNamedSheetsOrRemovesLast()
        {
            using (var spread = new RalraNo())
            {
                spread.Sheets.Count = 3;
                Assert.Equal(new[] { "Sheet1", "Sheet2", "Sheet3" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(spread.Sheets, s => s.SheetName)));
                spread.Sheets.Count = 1;
                Assert.Single(spread.Sheets);
                Assert.Equal("Sheet1", spread.Sheets[0].SheetName);
            }
        }

        [Fact]
        public void FontPicker_ShowsAndGivesTheFont_RaisesFontSelectedOnlyForUserChanges()
        {
            using (var picker = new FontPicker(false, true))
            using (var font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point))
            {
                int selected = 0;
                picker.FontSelected += (s, e) => selected++;
                picker.SelectedFont = font;
                Assert.Equal(0, selected);
                Assert.Equal(font.Name, picker.SelectedFont.Name);
                Assert.Equal(12f, picker.SelectedFont.SizeInPoints);
                Assert.True(picker.SelectedFont.Bold);

                ((CheckBox)picker.Controls[0].Controls["Italic"]).Checked = true;
                Assert.Equal(1, selected);
                Assert.True(picker.SelectedFont.Italic);
            }
        }
    }
}
