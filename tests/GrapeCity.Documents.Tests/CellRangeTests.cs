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
    }
}
