using System;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 088's built-in dialogs of the ribbon's Cells group, answered as a user would: a timer inside the modal loop
    // finds the open dialog, fills it and presses OK.
    public class DialogTests
    {
        private static void Answer<T>(Action<T> fill) where T : Form
        {
            var timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form == null)
                    return;
                timer.Stop();
                fill(form);
                form.DialogResult = DialogResult.OK;
            };
            timer.Start();
        }

        [Fact]
        public void RowHeightGoesToEachSelectedRow()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                float before = sheet.Rows[5].Height;
                sheet.AddSelection(2, 0, 3, 1);
                Answer<SizeDialog>(f => ((NumericUpDown)f.Controls.Find("Value", true)[0]).Value = 33);
                BuiltInDialogs.RowHeight(spread);
                Assert.Equal(new[] { 33f, 33f, 33f }, new[] { sheet.Rows[2].Height, sheet.Rows[3].Height, sheet.Rows[4].Height });
                Assert.Equal(before, sheet.Rows[5].Height);
            }
        }

        [Fact]
        public void UnhideSheetsShowsOnlyTheCheckedSheets()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.Sheets.Add(new SheetView("Sheet2") { Visible = false });
                spread.Sheets.Add(new SheetView("Sheet3") { Visible = false });
                Answer<SheetListDialog>(f => ((CheckedListBox)f.Controls.Find("Sheets", true)[0]).SetItemChecked(1, true));
                Assert.True(BuiltInDialogs.UnhideSheets(spread));
                Assert.False(spread.Sheets[1].Visible);
                Assert.True(spread.Sheets[2].Visible);
                // with every sheet shown there is nothing to unhide: no dialog, false
                spread.Sheets[1].Visible = true;
                Assert.False(BuiltInDialogs.UnhideSheets(spread));
            }
        }

        [Fact]
        public void MoveOrCopyPutsAnIndependentCopyBeforeTheChosenSheet()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.Sheets.Add(new SheetView("Sheet2"));
                SheetView first = spread.Sheets[0];
                first.Cells[1, 1].Value = 7.0;
                first.Rows[1].Height = 40;
                Answer<SheetListDialog>(f =>
                {
                    ((ListBox)f.Controls.Find("BeforeSheet", true)[0]).SelectedIndex = 1;
                    ((CheckBox)f.Controls.Find("CreateCopy", true)[0]).Checked = true;
                });
                BuiltInDialogs.MoveOrCopySheets(spread);
                Assert.Equal(3, spread.Sheets.Count);
                SheetView copy = spread.Sheets[1];
                Assert.NotSame(first, copy);
                Assert.Same(copy, spread.ActiveSheet);
                Assert.Equal("Sheet1 (2)", copy.SheetName);
                Assert.Equal(7.0, copy.Cells[1, 1].Value);
                Assert.Equal(40f, copy.Rows[1].Height);
                copy.Cells[1, 1].Value = 8.0;
                Assert.Equal(7.0, first.Cells[1, 1].Value);
            }
        }

        [Fact]
        public void MoveTakesTheActiveSheetToTheEnd()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.Sheets.Add(new SheetView("Sheet2"));
                spread.Sheets.Add(new SheetView("Sheet3"));
                SheetView first = spread.Sheets[0];
                Answer<SheetListDialog>(f => { });
                BuiltInDialogs.MoveOrCopySheets(spread);
                Assert.Equal(new[] { "Sheet2", "Sheet3", "Sheet1" }, spread.Sheets.Select(s => s.SheetName).ToArray());
                Assert.Same(first, spread.ActiveSheet);
            }
        }
    }
}

namespace GrapeCity.Win.Spread.Tests
{
    using GrapeCity.Spreadsheet;

    // The Format Cells dialog over the control's workbook (AsWorkbook).
    public class FormatCellsDialogTests
    {
        private static void PressOk<T>(Action<T> fill) where T : Form
        {
            var timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form == null)
                    return;
                timer.Stop();
                fill(form);
                ((Button)form.AcceptButton).PerformClick();
            };
            timer.Start();
        }

        [Fact]
        public void NumberFormatsFallInTheirCategory()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorkbook workbook = spread.AsWorkbook();
                Assert.True(FarPoint.Win.Spread.FormatCells.TryGetNumberFormatCategory(new NumberFormat("0.000%"), workbook, out PredefinedNumberFormats percent));
                Assert.Equal(PredefinedNumberFormats.Percentage, percent);
                Assert.True(FarPoint.Win.Spread.FormatCells.TryGetNumberFormatCategory(new NumberFormat("0.00E+00"), workbook, out PredefinedNumberFormats scientific));
                Assert.Equal(PredefinedNumberFormats.Scientific, scientific);
                Assert.False(FarPoint.Win.Spread.FormatCells.TryGetNumberFormatCategory(new NumberFormat("[Red]0;\"minus\""), workbook, out _));
            }
        }

        [Fact]
        public void OnlyTheChangedPartsGoToTheSelection()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                var sheet = (Worksheet)worksheet;
                IRange range = worksheet.Range("B2:C3");
                PressOk<FarPoint.Win.Spread.FormatCells>(f => ((CheckBox)f.Controls.Find("WrapText", true).FirstOrDefault()
                    ?? f.Controls.OfType<Control>().SelectMany(All).OfType<CheckBox>().First(c => c.Text == "WrapText")).Checked = true);
                using (Form form = BuiltInDialogs.FormatCells(range, FarPoint.Win.Spread.FormatCells.FormatCellsTab.Alignment))
                {
                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                    var formatCells = (FarPoint.Win.Spread.FormatCells)form;
                    Assert.Equal(StyleFormatApplyment.Alignment, formatCells.FormatModification);
                }
                Assert.True(sheet.GetStyleFormat(2, 2).Alignment.WrapText);
                Assert.False(sheet.GetStyleFormat(3, 3).Alignment.WrapText);
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control control) =>
            new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));
    }
}
