using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The ribbon's insert commands on the grid's bridged worksheet.</summary>
    public class ClipboardInsertTests
    {
        [Fact]
        public void CopiedCellsAreInsertedShiftingDownAndUndone()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet worksheet = spread.ActiveSheet.AsWorksheet();
                worksheet.Cells[0, 0].Value = 1.0;
                worksheet.Cells[1, 0].Value = 2.0;
                worksheet.Cells[0, 2].Value = 9.0;
                worksheet.Range("A1").Select();
                var command = ClipboardInsertCommand.InsertCells(worksheet, 0, 2, worksheet, ManipulationOptions.All, true, InsertShiftDirection.ShiftDown, false);
                Assert.True(spread.UndoManager.Execute(command).Success);
                Assert.Equal(new object[] { 9.0, 1.0, 2.0 }, new[] { worksheet.Cells[0, 0].Value, worksheet.Cells[1, 0].Value, worksheet.Cells[2, 0].Value });
                spread.UndoManager.Undo();
                Assert.Equal(new object[] { 1.0, 2.0, null }, new[] { worksheet.Cells[0, 0].Value, worksheet.Cells[1, 0].Value, worksheet.Cells[2, 0].Value });
            }
        }

        [Fact]
        public void WholeRowsAreInsertedWithNoDirectionGiven()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                IWorksheet worksheet = sheet.AsWorksheet();
                worksheet.Cells[1, 3].Value = 5.0;
                sheet.ClearSelection();
                sheet.AddSelection(1, -1, 2, -1);
                Assert.True(spread.UndoManager.Perform(UndoAction.CreateClipboardInsertAction()));
                Assert.Equal(5.0, worksheet.Cells[3, 3].Value);
                spread.UndoManager.Undo();
                Assert.Equal(5.0, worksheet.Cells[1, 3].Value);
            }
        }

        [Fact]
        public void CanExecuteTakesWholeColumnsForASelectionOfThem()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                IWorksheet worksheet = sheet.AsWorksheet();
                sheet.ClearSelection();
                sheet.AddSelection(-1, 2, -1, 1);
                InsertShiftDirection? direction = null;
                Assert.True(ClipboardInsertCommand.CanExecute(worksheet, out _, ref direction));
                Assert.Equal(InsertShiftDirection.EntireColumn, direction);
            }
        }
    }
}
