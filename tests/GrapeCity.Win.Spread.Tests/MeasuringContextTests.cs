using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using Xunit;
using Fc = GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// The bridged workbook's factory hands 154 a measuring context: a list box on the grid's worksheet is laid out
    /// (its scroll bar sized to the items' measured height) instead of throwing on a null context.
    /// </summary>
    public class MeasuringContextTests
    {
        [Fact]
        public void ListBox_LaysOutItsItems()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var sheet = (Worksheet)spread.AsWorkbook().ActiveSheet;
                var box = ((IWorksheet)sheet).ListBoxes.Add(10, 10, 80, 40);
                for (int i = 0; i < 20; i++)
                    box.AddItem("Item " + i, i);
                var bounds = sheet.Drawing.GetRectangle(null, (DrawingObject)box, false);
                Assert.True(bounds.Width > 0);
                var item = ((Fc.ListControl)box).GetItemRectangle(bounds, 0, 1);
                Assert.True(item.Height > 0 && item.Height < bounds.Height);
            }
        }
    }
}
