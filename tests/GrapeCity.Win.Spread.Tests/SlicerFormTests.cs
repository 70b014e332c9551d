using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// Insert Slicers (the ribbon's Slicer button): with no column checked OK adds nothing and the form stays open; a
    /// checked column gets one slicer cache with one slicer.
    /// </summary>
    public class SlicerFormTests
    {
        [Fact]
        public void InsertSlicers_NoColumnChecked_NothingAddedFormStaysOpen()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet sheet = spread.AsWorkbook().ActiveSheet;
                sheet.Cells[0, 0].Value = "Name";
                sheet.Cells[0, 1].Value = "Qty";
                sheet.Cells[1, 0].Value = "a";
                sheet.Cells[1, 1].Value = 1.0;
                ITable table = sheet.Tables.Add(0, 0, 1, 1, YesNoGuess.Yes, null, "Sales");
                using (var form = new SlicerInsertForm(table, new System.Drawing.Point(10, 20)))
                {
                    form.Show();
                    var ok = (Button)form.AcceptButton;
                    ok.PerformClick();
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.Equal(0, sheet.Workbook.SlicerCaches.Count);
                    ((CheckedListBox)form.Controls.Find("Columns", true)[0]).SetItemChecked(1, true);
                    ok.PerformClick();
                    Assert.Equal(1, sheet.Workbook.SlicerCaches[0].Slicers.Count);
                }
            }
        }
    }
}
