using System.Drawing;
using System.IO;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>A picture added to the grid's bridged worksheet is placed (its properties are made for it).</summary>
    public class PictureShapeTests
    {
        [Fact]
        public void AddPicture_OnBridgedSheet_IsAdded()
        {
            string file = Path.Combine(Path.GetTempPath(), "docs7_pic.png");
            using (var bmp = new Bitmap(8, 8)) bmp.Save(file);
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet sheet = spread.AsWorkbook().ActiveSheet;
                Assert.NotNull(sheet.Shapes.AddPicture(file, false, true, 10, 10, 40, 30));
                Assert.Equal(1, sheet.Shapes.Count);
            }
        }
    }
}
