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

                // the worksheet's selection follows the grid's
                sheet.AddSelection(1, 0, 2, 2);
                Assert.Equal("$A$2:$B$3", worksheet.Selection.Address());
                // a whole column (row -1 in the grid)
                sheet.ClearSelection();
                sheet.AddSelection(-1, 1, -1, 1);
                Assert.Equal("$B:$B", worksheet.Selection.Address());
                // a range argument (148 hands it over as an adjustable reference) is summed
                worksheet.Cells[3, 0].Formula = "=SUM(A1:A2)";
                Assert.Equal(5.5, worksheet.Cells[3, 0].Value);

                // a reset sheet leaves its worksheet empty too
                sheet.Reset();
                Assert.Null(worksheet.Cells[1, 0].Value);
                Assert.False(worksheet.Cells[2, 0].HasFormula);
            }
        }

        [Fact]
        public void WorksheetsFollowTheGridsSheetsAndActiveSheet()
        {
            using (var spread = new RalraNo())
            {
                spread.Sheets.Add(new SheetView("Data"));
                spread.ActiveSheetIndex = 1;
                IWorkbook book = spread.AsWorkbook();
                Assert.Equal("Data", book.ActiveSheet.Name);

                // a sheet put in front later gets its worksheet in front on the next call
                spread.Sheets.Insert(0, new SheetView("First"));
                spread.AsWorkbook();
                Assert.Equal(new[] { "First", "Sheet1", "Data" }, new[] { book.Worksheets[0].Name, book.Worksheets[1].Name, book.Worksheets[2].Name });
                Assert.Same(spread.ActiveSheet.AsWorksheet(), book.ActiveSheet);

                // a renamed sheet's worksheet takes the new name on the next call
                spread.Sheets[2].SheetName = "Figures";
                spread.AsWorkbook();
                Assert.Equal("Figures", book.Worksheets[2].Name);
            }
        }

        [Fact]
        public void SheetInNoControlHasAWorkbookOfItsOwn()
        {
            var sheet = new SheetView("Alone");
            sheet.SetFormula(0, 1, "=2*3");
            IWorksheet worksheet = sheet.AsWorksheet();
            Assert.Equal("Alone", worksheet.Name);
            Assert.Equal(6.0, worksheet.Cells[0, 1].Value);
            Assert.Same(worksheet, worksheet.Workbook.ActiveSheet);
        }
    }
}
