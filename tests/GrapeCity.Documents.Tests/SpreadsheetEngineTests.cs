using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    // 154's spreadsheet engine as a library user drives it: a workbook set, cells, calculation.
    public class SpreadsheetEngineTests
    {
        // A change reaches the dependents of dependents, and in manual mode Workbook.Calculate() calculates them all.
        [Fact]
        public void ChangeRecalculatesEveryLevelOfDependents()
        {
            IWorkbook book = Factory.CreateWorkbookSet().Workbooks.Add();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = 1.0;
            sheet.Cells["B1"].Formula = "=A1+1";
            sheet.Cells["C1"].Formula = "=B1*10";
            sheet.Cells["D1"].Formula = "=C1+1";
            sheet.Cells["E1"].Formula = "=SUM(B1:B2)*2";
            Assert.Equal(21.0, sheet.Cells["D1"].Value);
            sheet.Cells["A1"].Value = 2.0;
            Assert.Equal(new object[] { 3.0, 30.0, 31.0, 6.0 }, new[] { sheet.Cells["B1"].Value, sheet.Cells["C1"].Value, sheet.Cells["D1"].Value, sheet.Cells["E1"].Value });

            ((Worksheet)sheet)._workbookSet.CalculationEngine.Calculation = Calculation.Manual;
            sheet.Cells["A1"].Value = 3.0;
            book.Calculate();
            Assert.Equal(new object[] { 4.0, 40.0, 41.0, 8.0 }, new[] { sheet.Cells["B1"].Value, sheet.Cells["C1"].Value, sheet.Cells["D1"].Value, sheet.Cells["E1"].Value });
        }
    }
}
