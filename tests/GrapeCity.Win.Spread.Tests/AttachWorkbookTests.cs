using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>A grid taking a workbook made elsewhere (the ribbon's chart copy opens it in a new grid).</summary>
    public class AttachWorkbookTests
    {
        [Fact]
        public void SheetsAreMadeFromTheWorkbookAndWriteThrough()
        {
            using (var source = new RalraNo())
            using (var spread = new RalraNo())
            {
                IWorkbook book = ((Workbook)source.AsWorkbook()).WorkbookSet.Workbooks.Add((string)null);
                IWorksheet first = book.Worksheets[0];
                first.Name = "Data";
                first.Cells[0, 0].Value = 2.0;
                first.Cells[0, 1].Formula = "=A1*3";
                first.Cells[600, 30].Value = "far";
                IWorksheet second = book.Worksheets.Add("More");
                second.Activate();

                spread.Attach(book);

                Assert.Same(book, spread.AsWorkbook());
                Assert.Equal(new[] { "Data", "More" }, new[] { spread.Sheets[0].SheetName, spread.Sheets[1].SheetName });
                Assert.Equal(1, spread.ActiveSheetIndex);
                SheetView sheet = spread.Sheets[0];
                Assert.Equal(2.0, sheet.GetValue(0, 0));
                Assert.Equal("A1*3", sheet.GetFormula(0, 1));
                Assert.Equal("far", sheet.GetValue(600, 30));
                sheet.SetValue(1, 0, 5.0);
                Assert.Equal(5.0, first.Cells[1, 0].Value);
                Assert.Same(first, sheet.AsWorksheet());
            }
        }
    }
}
