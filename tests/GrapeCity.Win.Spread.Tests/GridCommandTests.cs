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
            public void KeyDown(Keys keys) => OnKeyDown(new KeyEventArgs(keys));
        }

        [Fact]
        public void OutlineGroupsTheSelectedRowsAndUndoes()
        {
            using (var spread = new RalraNo())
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
            using (var spread = new RalraNo())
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
            using (var spread = new RalraNo())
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
            using (var spread = new RalraNo())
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
    }
}
