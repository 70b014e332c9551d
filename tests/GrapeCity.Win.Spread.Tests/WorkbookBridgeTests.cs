using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class WorkbookBridgeTests
    {
        [Fact]
        public void GridValuesAndFormulasReadBackThroughTheWorkbook()
        {
            using (var spread = new RalraNo())
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(0, 0, 2.0);
                IWorkbook book = spread.AsWorkbook();
                // set after the workbook was made: written through
                sheet.SetValue(1, 0, 3.5);
                sheet.SetFormula(2, 0, "=A1+A2");

                IWorksheet worksheet = book.ActiveSheet;
                Assert.Same(sheet.AsWorksheet(), worksheet);
                Assert.Equal(sheet.SheetName, worksheet.Name);
                Assert.Equal(2.0, worksheet.Cells[0, 0].Value);
                Assert.Equal(3.5, worksheet.Cells[1, 0].Value);
                Assert.True(worksheet.Cells[2, 0].HasFormula);
                Assert.Equal(5.5, worksheet.Cells[2, 0].Value);
            }
        }
    }
}
