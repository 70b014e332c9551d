using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// Insert Slicers (the ribbon's Slicer button): with no column checked OK adds nothing and the form stays open. (A
    /// checked column's slicer is not tested: 154's GraphicFrame throws on a frame made without shape properties.)
    /// </summary>
    public class SlicerFormTests
    {
        [Fact]
        public void InsertSlicers_NoColumnChecked_NothingAddedFormStaysOpen()
        {
            using (var spread = new RalraNo())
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
                }
            }
        }
    }
}
