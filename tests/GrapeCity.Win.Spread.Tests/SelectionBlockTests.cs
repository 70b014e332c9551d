using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The grid shades a selection only when its kind is in SelectionBlockOptions, and without focus only while RetainSelectionBlock holds.</summary>
    public class SelectionBlockTests
    {
        [Fact]
        public void SelectionKindsAndFocusDecideShading()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.RowCount = 10;
                sheet.ColumnCount = 5;
                var cells = new CellRange(1, 1, 2, 2);
                var rows = new CellRange(2, 0, 3, 5);
                var columns = new CellRange(0, 1, 10, 1);
                var all = new CellRange(0, 0, 10, 5);

                Assert.True(spread.ShadesSelection(sheet, cells));
                spread.SelectionBlockOptions = SelectionBlockOptions.Rows | SelectionBlockOptions.Sheet;
                Assert.False(spread.ShadesSelection(sheet, cells));
                Assert.True(spread.ShadesSelection(sheet, rows));
                Assert.False(spread.ShadesSelection(sheet, columns));
                Assert.True(spread.ShadesSelection(sheet, all));

                spread.RetainSelectionBlock = false;
                Assert.False(spread.ShadesSelection(sheet, rows));
            }
        }
    }
}
