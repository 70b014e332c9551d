using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using Xunit;
using Color = GrapeCity.Spreadsheet.Color;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The ribbon's outline, sheet and selection commands on the grid and its bridged workbook.</summary>
    public class GridCommandTests
    {
        private sealed class KeyGrid : RalraNo
        {
            public KeyGrid() : base(LegacyBehaviors.None) { }
            public void KeyDown(Keys keys) => OnKeyDown(new KeyEventArgs(keys));
        }

        [Fact]
        public void OutlineGroupsTheSelectedRowsAndUndoes()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                IWorksheet worksheet = sheet.AsWorksheet();
                int before = worksheet.Rows[2].OutlineLevel;
                sheet.ClearSelection();
                sheet.AddSelection(1, 0, 3, 2);
                Assert.True(spread.UndoManager.Perform(UndoAction.CreateOutlineAction(RowColumnActionsCommand.GroupActions.Group)));
                Assert.Equal(before + 1, worksheet.Rows[2].OutlineLevel);
                Assert.Equal(before, worksheet.Rows[4].OutlineLevel);
                spread.UndoManager.Undo();
                Assert.Equal(before, worksheet.Rows[2].OutlineLevel);
            }
        }

        [Fact]
        public void WholeColumnsAreGroupedAsColumns()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                IWorksheet worksheet = sheet.AsWorksheet();
                int before = worksheet.Columns[1].OutlineLevel;
                sheet.ClearSelection();
                sheet.AddSelection(-1, 1, -1, 2);
                spread.UndoManager.Perform(UndoAction.CreateOutlineAction(RowColumnActionsCommand.GroupActions.Group));
                Assert.Equal(before + 1, worksheet.Columns[1].OutlineLevel);
                Assert.Equal(before, worksheet.Rows[1].OutlineLevel);
            }
        }

        [Fact]
        public void TabColourIsSetAndUndone()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorkbook book = spread.AsWorkbook();
                ISheet sheet = (ISheet)spread.ActiveSheet.AsWorksheet();
                Color old = sheet.TabColor, red = Color.FromArgb(255, 0, 0);
                Assert.True(spread.UndoManager.Execute(new SheetActionsCommand(book.SelectedSheets, red)).Success);
                Assert.Equal(red, sheet.TabColor);
                spread.UndoManager.Undo();
                Assert.Equal(old, sheet.TabColor);
            }
        }

        [Fact]
        public void SlicerCommandWithoutSlicersFails()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var command = SlicerActionsCommand.SlicerCaption(spread.ActiveSheet.AsWorksheet(), "Caption");
                Assert.False(spread.UndoManager.Execute(command).Success);
                Assert.Empty(spread.UndoManager.UndoList);
            }
        }

        [Fact]
        public void MovingTheActiveCellRaisesSelectionChanged()
        {
            using (var spread = new KeyGrid { Size = new System.Drawing.Size(400, 300) })
            {
                SelectionChangedEventArgs seen = null;
                spread.SelectionChanged += (s, e) => seen = e;
                spread.KeyDown(Keys.Right);
                Assert.NotNull(seen);
                Assert.Equal(0, seen.Range.Row);
                Assert.Equal(1, seen.Range.Column);
                Assert.Same(spread.GetRootWorkbook(), seen.View);
            }
        }

        [Fact]
        public void PreviousNonEmptySearchesRunBackwards()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.Cells[2, 1].Value = 5;
                sheet.Cells[7, 3].Formula = "1+1";
                sheet.Cells[7, 6].Value = "x";
                var data = (FarPoint.Win.Spread.Model.DefaultSheetDataModel)sheet.Models.Data;
                Assert.Equal(7, data.PreviousNonEmptyRow(-1, 0));
                Assert.Equal(2, data.PreviousNonEmptyRow(7, 0));
                Assert.Equal(-1, data.PreviousNonEmptyRow(2, 0));
                Assert.Equal(6, data.PreviousNonEmptyColumnInRow(7, -1, 0));
                Assert.Equal(3, data.PreviousNonEmptyColumnInRow(7, -1, FarPoint.Win.Spread.Model.ExcludeContents.Value));
            }
        }

        [Fact]
        public void WorkbookProtectionNeedsItsPassword()
        {
            using (var spread = new RalraNo())
            {
                Assert.True(spread.SetProtect(true, "pw"));
                Assert.False(spread.SetProtect(false, ""));
                Assert.True(spread.SetProtect(false, "pw"));
                Assert.Equal(ProtectionMode.None, ((Workbook)spread.AsWorkbook()).Protection);
            }
        }

        [Fact]
        public void BackgroundPictureIsSetAndUndone()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var bitmap = new System.Drawing.Bitmap(2, 2))
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                var worksheet = (Worksheet)spread.ActiveSheet.AsWorksheet();
                Assert.True(spread.UndoManager.Execute(new SheetActionsCommand(worksheet, stream)).Success);
                Assert.NotNull(worksheet.BackgroundImage);
                spread.UndoManager.Undo();
                Assert.Null(worksheet.BackgroundImage);
            }
        }
    }
}
