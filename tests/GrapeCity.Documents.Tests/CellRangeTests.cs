using GrapeCity.Documents.Excel;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class CellRangeTests
    {
        [Fact]
        public void DeletingRowsThatRunPastTheRangeKeepsTheRowsAboveThem()
        {
            // Rows 5-9; deleting rows 8-12 leaves rows 5-7.
            var range = new CellRange4(5, 0, 5, 1);
            range.ShiftRowsOnDelete(8, 5);
            Assert.Equal(5, range.Row);
            Assert.Equal(3, range.RowCount);
        }

        // Sorting rows by a key column (its range spans rows, one column) reorders whole rows.
        [Fact]
        public void SortByAKeyColumnReordersRows()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1:B3"].Value = new object[,] { { "b", 2 }, { "c", 3 }, { "a", 1 } };
            sheet.Range["A1:B3"].Sort(sheet.Range["A1:A3"], SortOrder.Ascending);
            Assert.Equal("a", sheet.Range["A1"].Value);
            Assert.Equal(1d, sheet.Range["B1"].Value);
            Assert.Equal("c", sheet.Range["A3"].Value);
        }

        // AutoFit widens a column to its text and marks it custom-sized.
        [Fact]
        public void AutoFitWidensAColumnToItsText()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            double width = sheet.Range["A1"].ColumnWidth;
            sheet.Range["A1"].Value = "a text longer than the default column";
            sheet.Range["A:A"].AutoFit();
            Assert.True(sheet.Range["A1"].ColumnWidth > width);
        }

        // ClearFormats drops a cell's formats and keeps its value.
        [Fact]
        public void ClearFormatsKeepsTheValue()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Value = 1;
            sheet.Range["A1"].Font.Bold = true;
            sheet.Range["A1"].ClearFormats();
            Assert.False(sheet.Range["A1"].Font.Bold);
            Assert.Equal(1d, sheet.Range["A1"].Value);
        }

        // Deleting a row moves the cells below up with their formats (the sheet's run lists close
        // the deleted rows).
        [Fact]
        public void DeletedRowTakesTheFormatsBelowUp()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A3"].Value = 1;
            sheet.Range["A3"].Font.Bold = true;
            sheet.Range["A2"].EntireRow.Delete();
            Assert.Equal(1d, sheet.Range["A2"].Value);
            Assert.True(sheet.Range["A2"].Font.Bold);
            Assert.False(sheet.Range["A3"].Font.Bold);
        }

        // Sorting moves a cell's tag with its row, the first tag stored (id 0) too.
        [Fact]
        public void SortMovesTheFirstTagWithItsRow()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1:A3"].Value = new object[,] { { "b" }, { "c" }, { "a" } };
            sheet.Range["A3"].Tag = "tag";
            sheet.Range["A1:A3"].Sort(sheet.Range["A1:A3"], SortOrder.Ascending);
            Assert.Equal("tag", sheet.Range["A1"].Tag);
            Assert.Null(sheet.Range["A3"].Tag);
        }

        // A lookup from the end reads every row of a range that starts below the column's first value.
        [Fact]
        public void ReverseLookupReadsTheWholeRange()
        {
            var workbook = new Workbook();
            IWorksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1:B5"].Value = new object[,] { { 1, "a" }, { 2, "b" }, { 3, "c" }, { 2, "d" }, { 5, "e" } };
            sheet.Range["C1"].Formula = "=XLOOKUP(5,A2:A5,B2:B5,\"none\",0,-1)";
            Assert.Equal("e", sheet.Range["C1"].Value);
        }
    }
}
