using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The grid members the ribbon wrapper calls: editing events and options, built-in actions, the viewport API.</summary>
    public class GridApiTests
    {
        private sealed class KeyGrid : RalraNo
        {
            public KeyGrid() : base(LegacyBehaviors.None) { }
            public void KeyDown(Keys keys) => OnKeyDown(new KeyEventArgs(keys));
        }

        [Fact]
        public void EditingEventsAndOptions()
        {
            using (var spread = new KeyGrid { Size = new Size(400, 300) })
            {
                SheetView sheet = spread.ActiveSheet;
                int on = 0, off = 0;
                bool refuse = true;
                spread.EditModeStarting += (s, e) => e.Cancel = refuse;
                spread.EditModeOn += (s, e) => on++;
                spread.EditModeOff += (s, e) => off++;
                spread.StartCellEditing();
                Assert.False(spread.EditMode);

                refuse = false;
                sheet.Cells[0, 0].Text = "old";
                spread.EditModeReplace = true;
                spread.StartCellEditing();
                var box = (TextBox)spread.EditingControl;
                Assert.Same(box, spread.EditingControl2);
                Assert.Equal(3, box.SelectionLength);
                spread.AllowUserFormulas = false;
                box.Text = "=1+2";
                Assert.True(spread.StopEditing());
                Assert.Equal("=1+2", sheet.Cells[0, 0].Text);
                Assert.Equal(string.Empty, sheet.Cells[0, 0].Formula);
                Assert.Equal(1, on);
                Assert.Equal(1, off);

                // a cancelled LeaveCell keeps the active cell
                bool stay = true;
                spread.LeaveCell += (s, e) => e.Cancel = stay;
                spread.KeyDown(Keys.Down);
                Assert.Equal(0, sheet.ActiveRowIndex);
                stay = false;
                spread.KeyDown(Keys.Down);
                Assert.Equal(1, sheet.ActiveRowIndex);
            }
        }

        [Fact]
        public void RefusedInputRaisesErrorAndKeepsTheEditor()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            {
                var mask = new GrapeCity.Win.Spread.InputMan.CellType.GcMaskCellType();
                mask.Fields.AddRange(@"\D{3}");
                spread.ActiveSheet.Cells[0, 0].CellType = mask;
                string message = null;
                spread.Error += (s, e) => message = e.ErrorMessage;
                spread.StartCellEditing();
                spread.EditingControl.Text = "1a2";
                Assert.False(spread.StopEditing());
                Assert.NotNull(message);
                Assert.True(spread.EditMode);
            }
        }

        [Fact]
        public void CancelProcessingDropsTheEditorsText()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            {
                spread.StartCellEditing();
                spread.EditingControl.Text = "typed";
                spread.GetActionMap().Get(SpreadActions.CancelProcessing).PerformAction(spread.GetRootWorkbook());
                Assert.False(spread.EditMode2);
                Assert.Equal(string.Empty, spread.ActiveSheet.Cells[0, 0].Text);
            }
        }

        [Fact]
        public void SheetActionsUndoAndKeepOneSheet()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var view = spread.GetRootWorkbook();
                Assert.False(spread.UndoManager.Perform(SpreadView.BuiltInAction.CreateAction(SpreadView.BuiltInAction.Actions.ZoomSelection, null)));
                spread.UndoManager.Perform(SpreadView.BuiltInAction.CreateAction(SpreadView.BuiltInAction.Actions.DeleteSheet, null));
                Assert.Equal(1, spread.Sheets.Count);

                var second = new SheetView("Second");
                spread.Sheets.Add(second);
                SheetView first = spread.Sheets[0];
                spread.UndoManager.Perform(SpreadView.BuiltInAction.CreateAction(SpreadView.BuiltInAction.Actions.HideSheet, null));
                Assert.False(first.Visible);
                Assert.Same(second, spread.ActiveSheet);
                spread.UndoManager.Perform(SpreadView.BuiltInAction.CreateAction(SpreadView.BuiltInAction.Actions.HideSheet, null));
                Assert.True(second.Visible);

                spread.UndoManager.Perform(SpreadView.BuiltInAction.CreateAction(SpreadView.BuiltInAction.Actions.DeleteSheet, null));
                Assert.Equal(1, spread.Sheets.Count);
                Assert.True(spread.UndoManager.Undo());
                Assert.Same(second, spread.Sheets[1]);
                Assert.False(spread.UndoManager.Undo()); // the refused hide changed nothing
                Assert.True(spread.UndoManager.Undo());
                Assert.True(first.Visible);
                Assert.Same(first, spread.ActiveSheet);

                spread.AllowUndo = false;
                int recorded = spread.UndoManager.UndoList.Count;
                spread.UndoManager.Perform(SpreadView.BuiltInAction.CreateAction(SpreadView.BuiltInAction.Actions.AutoFitColumn, null));
                Assert.Equal(recorded, spread.UndoManager.UndoList.Count);
            }
        }

        [Fact]
        public void AutoFitAndLegacyFormattingWorkOnTheSelection()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.Cells[0, 1].Text = "a rather long text that does not fit";
                sheet.SetActiveCell(0, 1);
                float before = sheet.Columns[1].Width;
                spread.UndoManager.Perform(SpreadView.BuiltInAction.CreateAction(SpreadView.BuiltInAction.Actions.AutoFitColumn, null));
                Assert.True(sheet.Columns[1].Width > before);
                Assert.True(spread.UndoManager.Undo());
                Assert.Equal(before, sheet.Columns[1].Width);

                float size = sheet.Cells[0, 1].Font.SizeInPoints;
                var step = StyleFormat.Empty;
                var font = GrapeCity.Spreadsheet.Font.Empty;
                font.Size = 1d;
                step.Font = font;
                SpreadView.BuiltInAction.ApplyStyleFormatLegacy(sheet, ref step, true);
                Assert.Equal(size + 1, sheet.Cells[0, 1].Font.SizeInPoints, 2);
                Assert.Equal(size, sheet.Cells[0, 0].Font.SizeInPoints, 2);

                var bold = StyleFormat.Empty;
                font = GrapeCity.Spreadsheet.Font.Empty;
                font.Bold = true;
                bold.Font = font;
                SpreadView.BuiltInAction.ApplyStyleFormatLegacy(sheet, ref bold, null);
                Assert.True(sheet.Cells[0, 1].Font.Bold);
                Assert.Equal(size + 1, sheet.Cells[0, 1].Font.SizeInPoints, 2);
            }
        }

        [Fact]
        public void ExcelWorkbookReplacesTheSheets()
        {
            string book = System.IO.Path.GetTempFileName() + ".xlsx", text = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(text, "not a workbook");
                using (var source = new RalraNo(LegacyBehaviors.None))
                using (var spread = new RalraNo(LegacyBehaviors.None))
                {
                    var date = new DateTime(2024, 2, 29, 13, 45, 10);
                    source.ActiveSheet.Cells[0, 0].Value = 42d;
                    source.ActiveSheet.Cells[0, 1].Formula = "A1*2";
                    source.ActiveSheet.Cells[0, 2].Value = date;
                    source.Sheets.Add(new SheetView("Other"));
                    Assert.True(source.SaveExcel(book, FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat));
                    Assert.True(spread.IsExcelFile(book));
                    Assert.False(spread.IsExcelFile(text));
                    Assert.False(spread.OpenExcel(text, 0));
                    Assert.Equal(1, spread.Sheets.Count);
                    // the names the designer's sheet picker offers; none from a file that is no workbook
                    Assert.Equal(new[] { source.Sheets[0].SheetName, "Other" }, spread.ActiveSheet.GetExcelSheetNames(book));
                    Assert.Empty(spread.ActiveSheet.GetExcelSheetNames(text));

                    Assert.True(spread.OpenExcel(book, 0));
                    Assert.Equal(2, spread.Sheets.Count);
                    Assert.Equal("Other", spread.Sheets[1].SheetName);
                    // the cells come back in place, the formula as a formula, the date as a date
                    Assert.Equal(42d, spread.Sheets[0].Cells[0, 0].Value);
                    Assert.Equal("A1*2", spread.Sheets[0].Cells[0, 1].Formula);
                    Assert.Equal(84d, spread.Sheets[0].Cells[0, 1].Value);
                    Assert.Equal(date, spread.Sheets[0].Cells[0, 2].Value);
                }
            }
            finally
            {
                System.IO.File.Delete(book);
                System.IO.File.Delete(text);
            }
        }

        [Fact]
        public void DataSourceFillsTheFirstSheet()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Qty", typeof(int));
            table.Rows.Add("bolt", 12);
            table.Rows.Add("nut", 30);
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.DataSource = table;
                SheetView sheet = spread.Sheets[0];
                Assert.Equal(2, sheet.RowCount);
                Assert.Equal(2, sheet.ColumnCount);
                Assert.Equal("Qty", sheet.GetColumnLabel(1));
                Assert.Equal(30, sheet.GetValue(1, 1));
                // dropping the source (as the designer does when its component is removed) keeps the cells
                spread.DataSource = null;
                Assert.Null(sheet.DataSource);
                Assert.Equal("nut", sheet.GetValue(1, 0));
            }
        }

        [Fact]
        public void TextFileWithRowHeadersLoadsAsSaved()
        {
            string file = System.IO.Path.GetTempFileName();
            try
            {
                var source = new SheetView("Source") { RowCount = 2, ColumnCount = 2 };
                source.SetRowLabel(1, "Total");
                source.SetValue(1, 1, "9");
                // the layout the sheet designer saves and opens: row headers first, custom headers only
                Assert.True(source.SaveTextFile(file, TextFileFlags.LoadRowHeaders, FarPoint.Win.Spread.Model.IncludeHeaders.BothCustomOnly, null, "\t", null));
                var sheet = new SheetView("Target");
                Assert.True(sheet.LoadTextFile(file, TextFileFlags.LoadRowHeaders, FarPoint.Win.Spread.Model.IncludeHeaders.BothCustomOnly, null, "\t", null));
                Assert.Equal(2, sheet.RowCount);
                Assert.Equal(2, sheet.ColumnCount);
                Assert.Equal("Total", sheet.GetRowLabel(1));
                Assert.Equal("9", sheet.GetValue(1, 1));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void TraceArrowsFollowFormulaReferences()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            using (var bitmap = new Bitmap(400, 300))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.Cells[0, 0].Value = 1d;
                sheet.Cells[0, 3].Formula = "A1*2";
                sheet.Cells[2, 0].Formula = "SUM(B1:B2)";
                Rectangle a1 = spread.GetCellRectangle(0, 0), c1 = spread.GetCellRectangle(0, 2);
                Point onLine = new Point(c1.X + c1.Width / 2, a1.Y + a1.Height / 2);
                Rectangle b2 = spread.GetCellRectangle(1, 1);
                Point frame = new Point(b2.Right - 1, b2.Y + b2.Height / 2);
                Func<Point, bool> blue = p =>
                {
                    spread.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
                    return bitmap.GetPixel(p.X, p.Y).ToArgb() == Color.Blue.ToArgb();
                };
                Assert.False(blue(onLine));
                spread.ShowPrecedents(0, 0, 3);
                Assert.True(blue(onLine));
                spread.HidePrecedents(0, 0, 3);
                Assert.False(blue(onLine));

                // dependents of A1: only D1's formula reads it; a range is framed
                spread.ShowDependents(0, 0, 0);
                Assert.True(blue(onLine));
                spread.ShowPrecedents(0, 2, 0);
                Assert.True(blue(frame));
                spread.HideDependents(0);
                Assert.False(blue(onLine));
                Assert.True(blue(frame));
            }
        }

        [Fact]
        public void QuickSortOrdersTheSelectedRowsAndUndoes()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                object[] keys = { "pear", 3d, null, "Apple", 1d, true };
                for (int r = 0; r < keys.Length; r++)
                {
                    sheet.Cells[r, 0].Value = keys[r];
                    sheet.Cells[r, 1].Value = r;
                }
                sheet.Cells[9, 0].Value = 0d; // outside the block
                sheet.AddSelection(0, 0, keys.Length, 2);
                Assert.Null(UndoAction.CreateSortAction(spread, "up"));

                spread.UndoManager.Perform(UndoAction.CreateSortAction(spread, GrapeCity.Spreadsheet.SortOrder.Ascending));
                // numbers, text ignoring case, logical values, empty cells last; each row moves whole
                Assert.Equal(new object[] { 1d, 3d, "Apple", "pear", true, null }, Column(sheet, 0, keys.Length));
                Assert.Equal(new object[] { 4, 1, 3, 0, 5, 2 }, Column(sheet, 1, keys.Length));
                Assert.Equal(0d, sheet.Cells[9, 0].Value);

                Assert.True(spread.UndoManager.Undo());
                Assert.Equal(keys, Column(sheet, 0, keys.Length));

                spread.UndoManager.Perform(UndoAction.CreateSortAction(spread, GrapeCity.Spreadsheet.SortOrder.Descending));
                Assert.Equal(new object[] { true, "pear", "Apple", 3d, 1d, null }, Column(sheet, 0, keys.Length));
            }
        }

        [Fact]
        public void DataModelFindsTheNextCellThatHoldsSomething()
        {
            var sheet = new SheetView();
            sheet.Cells[2, 5].Value = 1d;
            sheet.Cells[4, 1].Formula = "F3";
            sheet.Cells[4, 3].Note = "check";
            sheet.Cells[6, 0].BackColor = Color.Red; // a style alone is no content
            var model = new FarPoint.Win.Spread.Model.DefaultSheetDataModel(sheet);
            const FarPoint.Win.Spread.Model.ExcludeContents noData = FarPoint.Win.Spread.Model.ExcludeContents.Value | FarPoint.Win.Spread.Model.ExcludeContents.Formula;
            Assert.Equal(2, model.NextNonEmptyRow(-1, 0));
            Assert.Equal(4, model.NextNonEmptyRow(2, 0));
            Assert.Equal(-1, model.NextNonEmptyRow(4, 0));
            Assert.Equal(4, model.NextNonEmptyRow(-1, noData));
            Assert.Equal(1, model.NextNonEmptyColumnInRow(4, -1, 0));
            Assert.Equal(3, model.NextNonEmptyColumnInRow(4, -1, noData));
            Assert.Equal(4, model.EnumNotes.NextNonEmptyRow(-1));
            Assert.Equal(-1, model.EnumNotes.NextNonEmptyColumnInRow(4, 3));
            Assert.Equal("check", model.GetNote(4, 3));
        }

        private static object[] Column(SheetView sheet, int column, int count)
        {
            var values = new object[count];
            for (int r = 0; r < count; r++)
                values[r] = sheet.Cells[r, column].Value;
            return values;
        }

        [Fact]
        public void OneViewportScrolledByRowsAndColumns()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 200) })
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.RowCount = 100;
                SpreadView view = spread.GetRootWorkbook();
                Assert.Equal(1, view.GetRowViewportCount());
                Assert.Equal(-1, spread.GetRowViewportIndexFromY(5));
                Assert.Equal(0, spread.GetRowViewportIndexFromY(100));
                Assert.True(spread.IsCellInView(0, 0, 0, 0));
                Assert.False(spread.IsCellInView(0, 0, 50, 0));
                spread.ShowCell(0, 0, 50, 0, VerticalPosition.Top, HorizontalPosition.Nearest);
                Assert.Equal(50, view.GetViewportTopRow(0));
                Assert.True(spread.IsCellInView(0, 0, 50, 0));
                Assert.Equal(view.GetViewportY(0), view.GetCellRectangle(0, 0, 50, 0).Y);

                // sideways: the column shown first starts right of the row header and is what a click there hits
                Assert.False(spread.IsCellInView(0, 0, 50, 20));
                spread.ShowCell(0, 0, 50, 20, VerticalPosition.Nearest, HorizontalPosition.Left);
                Assert.Equal(20, view.GetViewportLeftColumn(0));
                Assert.Equal(50, view.GetViewportTopRow(0));
                Rectangle cell = view.GetCellRectangle(0, 0, 50, 20);
                Assert.Equal(view.GetViewportX(0), cell.X);
                Assert.Equal(new Point(20, 50), spread.HitTest(new Point(cell.X + 2, cell.Y + 2)));
                Assert.Equal(new Point(-1, -1), spread.HitTest(new Point(cell.X - 2, cell.Y + 2)));
                view.SetViewportLeftColumn(0, 0, false);
                Assert.Equal(0, spread.GetViewportLeftColumn(0));
            }
        }
    }
}
