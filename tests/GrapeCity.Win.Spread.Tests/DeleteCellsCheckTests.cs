using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The delete command's check of several selections (the ribbon's Delete state).</summary>
    public class DeleteCellsCheckTests
    {
        private static bool CanDelete(params int[][] selections)
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                IWorksheet worksheet = sheet.AsWorksheet();
                sheet.ClearSelection();
                foreach (int[] s in selections)
                    sheet.AddSelection(s[0], s[1], s[2], s[3]);
                DeleteShiftDirection? direction = null;
                return DeleteCellsRangeCommand.CanExecute(worksheet, out _, ref direction);
            }
        }

        [Fact]
        public void CellWithWholeRowIsRefused()
        {
            Assert.False(CanDelete(new[] { 0, 0, 1, 1 }, new[] { 3, -1, 1, -1 }));
        }

        [Fact]
        public void WholeRowsWithWholeColumnsAreRefused()
        {
            Assert.False(CanDelete(new[] { 3, -1, 1, -1 }, new[] { -1, 2, -1, 1 }));
        }

        [Fact]
        public void SeparateCellBlocksPass()
        {
            Assert.True(CanDelete(new[] { 0, 0, 1, 1 }, new[] { 3, 3, 2, 2 }));
        }
    }
}
