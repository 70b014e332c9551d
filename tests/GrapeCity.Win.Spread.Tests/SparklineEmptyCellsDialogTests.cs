using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// The sparklines' Hidden and Empty Cells dialog: OK with "connect data points"
    /// gives the selected sparkline group 154's Interpolated (through the undoable sparkline command).
    /// </summary>
    public class SparklineEmptyCellsDialogTests
    {
        [Fact]
        public void ConnectOption_SetsInterpolatedOnTheSelectedGroup()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.ActiveSheet.SetValue(0, 0, 1.0);
                spread.ActiveSheet.SetValue(0, 2, 3.0);
                IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
                ISparklineGroup group = worksheet.Range("D1").SparklineGroups.Add(SparkType.Line, "A1:C1");
                spread.ActiveSheet.AddSelection(0, 3, 1, 1);
                using (var dialog = new SparklineHiddenEmptyCellDialog(spread, new ExcelSparklineGroup(group)))
                {
                    dialog.Show();
                    dialog.ConnectRadio.Checked = true;
                    ((Button)dialog.AcceptButton).PerformClick();
                }
                Assert.Equal(DisplayBlanksAs.Interpolated, group.DisplayBlanksAs);
            }
        }
    }
}
