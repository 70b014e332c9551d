using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class SheetApiTests
    {
        private static void Select(RalraNo spread, string kind, string data, string location)
        {
            using (Form form = ExcelSparklineGroup.ShowSelectDataForm(null, spread, kind, false))
            {
                form.Show();
                ((TextBox)form.Controls.Find("DataRange", true).First()).Text = data;
                ((TextBox)form.Controls.Find("LocationRange", true).First()).Text = location;
                ((Button)form.AcceptButton).PerformClick();
            }
        }

        [Fact]
        public void TheSelectDataFormWritesAFormulaSparklineIntoTheLocation()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                // a kind other than line/column/win-loss is a function written over the data (030 registers the
                // sparkline functions; the grid alone knows SUM)
                Select(spread, "SUM", "A1:C1", "B4");
                Assert.Equal("SUM(A1:C1)", spread.ActiveSheet.GetFormula(3, 1));
            }
        }

        [Fact]
        public void ACellOfATableGivesItsViewWhoseDataRangeLeavesTheHeaderOut()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.AsWorksheet().Tables.Add(0, 0, 3, 1, GrapeCity.Spreadsheet.YesNoGuess.Yes, null, "Prices");
                TableView view = sheet.GetTable(2, 1);
                Assert.Equal("Prices", view.Name);
                Assert.Same(view, sheet.GetTable(0, 0));
                var data = view.DataRange;
                Assert.Equal(new[] { 1, 0, 3, 2 }, new[] { data.Row, data.Column, data.RowCount, data.ColumnCount });
                Assert.Null(sheet.GetTable(5, 5));
                var tables = sheet.GetTableEnumerator(false);
                Assert.True(tables.MoveNext());
                Assert.Same(view, tables.Current);
                Assert.False(tables.MoveNext());
            }
        }

        [Fact]
        public void ConvertToRangeTakesTheTableAwayKeepingItsCellsAndUndoBringsItBack()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(1, 0, 5);
                sheet.AsWorksheet().Tables.Add(0, 0, 3, 1, GrapeCity.Spreadsheet.YesNoGuess.Yes, null, "Prices");
                spread.GetRootWorkbook().UndoManager.Perform(new FarPoint.Win.Spread.UndoRedo.ConvertTableToRangeUndoAction(spread, sheet, "Prices"));
                Assert.Null(sheet.GetTable(2, 1));
                Assert.Equal(5.0, System.Convert.ToDouble(sheet.AsWorksheet().Cells[1, 0].Value));
                Assert.True(spread.UndoManager.Undo());
                Assert.Equal("Prices", sheet.GetTable(2, 1).Name);
            }
        }

        [Fact]
        public void TheTableStylePreviewFillsEachCellWithItsWorksheetFillAndDrawsItsBorders()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var preview = new System.Drawing.Bitmap(20, 10))
            using (var graphics = System.Drawing.Graphics.FromImage(preview))
            {
                var cells = spread.ActiveSheet.AsWorksheet().Cells;
                cells[0, 1].Interior.Color = GrapeCity.Spreadsheet.Color.FromArgb(255, 0, 0);
                cells[0, 0].Borders[GrapeCity.Spreadsheet.BordersIndex.Left].LineStyle = GrapeCity.Spreadsheet.BorderLineStyle.Thin;
                graphics.Clear(System.Drawing.Color.White);
                TableUtils.DrawTableStylePreview(graphics, spread.AsWorkbook(), spread.ActiveSheet, 0, 0, 0, 1, 10, 10, false);
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), preview.GetPixel(15, 5).ToArgb());
                Assert.Equal(System.Drawing.Color.White.ToArgb(), preview.GetPixel(5, 5).ToArgb());
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), preview.GetPixel(0, 5).ToArgb());
            }
        }

        [Fact]
        public void ResetClearsTheSheetsButKeepsThem()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView first = spread.ActiveSheet;
                spread.Sheets.Add(new SheetView("Other"));
                spread.ActiveSheetIndex = 1;
                first.SetValue(0, 0, 7.0);
                spread.Reset();
                Assert.Same(first, spread.ActiveSheet);
                Assert.Null(first.GetValue(0, 0));
                Assert.Equal(2, spread.Sheets.Count);
            }
        }

        [Fact]
        public void TheSelectDataFormAddsALineGroupWhoseEmptyCellsShowAsTheGroupSays()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(0, 0, 1.0);
                sheet.SetValue(0, 1, 3.0);
                Select(spread, "LINESPARKLINE", "A1:C1", "D1");
                Assert.True(sheet.SparklineContainer.GetSparkline(0, 3, out var group, out _));
                group.DisplayBlanksAs = GrapeCity.Spreadsheet.DisplayBlanksAs.Interpolated;
                var excel = new ExcelSparklineGroup(group);
                Assert.IsType<LineSparklineRenderer>(excel.Renderer);
                Assert.Equal(EmptyValueStyle.Line, excel.GetExcelSetting().DisplayEmptyCellsAs);
                using (var dialog = new SparklineHiddenEmptyCellDialog(spread, excel))
                    Assert.True(dialog.ConnectRadio.Enabled && dialog.ConnectRadio.Checked);
            }
        }
    }
}
