using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>Drawing objects on the grid's bridged worksheet: a linked camera picture, a form control's linked cell.</summary>
    public class BridgedDrawingTests
    {
        [Fact]
        public void LinkedCameraPicture_IsPlaced()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var sheet = (Worksheet)spread.AsWorkbook().ActiveSheet;
                var picture = sheet.Drawing.CreateCameraShape(new WorksheetReference(sheet, 0, 0, 1, 1), new AnchorPoint(3, 0, 3, 0), true);
                Assert.NotNull(picture);
                Assert.Equal(1, ((IWorksheet)sheet).Shapes.Count);
            }
        }

        [Fact]
        public void CheckBoxLinkedCell_ReadsBack()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet sheet = spread.AsWorkbook().ActiveSheet;
                var box = sheet.CheckBoxes.Add(10, 10, 80, 20);
                box.LinkedCell = "$B$2";
                Assert.Equal("$B$2", box.LinkedCell);
            }
        }
    }
}
