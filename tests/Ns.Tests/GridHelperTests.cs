using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Galvetix.Spread;
using Ns.Spread;
using Xunit;

namespace Ns.Tests
{
    public class GridHelperTests
    {
        /// <summary>A list grid as the screens lay it out: a check box column, a hidden key ("@"), and columns matched by label or by tag.</summary>
        private static RalraNo ListGrid()
        {
            var layout = "<Spread><Sheet Name=\"List\" RowCount=\"0\" ColumnCount=\"4\">"
                + "<Column Index=\"0\" Label=\"選択\" CellType=\"CheckBox\" />"
                + "<Column Index=\"1\" Label=\"名称\" />"
                + "<Column Index=\"2\" Label=\"@社員番号\" />"
                + "<Column Index=\"3\" Label=\"入社日\" Tag=\"入社年月日\" />"
                + "</Sheet></Spread>";
            return new RalraNo(LegacyBehaviors.None, layout);
        }

        private static DataTable Staff()
        {
            var table = new DataTable();
            table.Columns.Add("名称");
            table.Columns.Add("社員番号");
            table.Columns.Add("入社年月日");
            table.Rows.Add("佐藤", "10", "2021/04/01");
            table.Rows.Add("鈴木", "9", "2019/10/01");
            table.Rows.Add("高橋", "100", "2020/01/15");
            return table;
        }

        [Fact]
        public void SetSpreadDataFillsByLabelOrTagAndMovesHiddenColumnsBehindTheCheckBox()
        {
            using (RalraNo grid = ListGrid())
            {
                grid.SetSpreadStyle();
                RalraNo spread = grid;
                NsSpread.SetSpreadData(ref spread, Staff());
                SheetView sheet = grid.ActiveSheet;

                Assert.Equal(3, sheet.RowCount);
                Assert.Equal(new[] { "選択", "@社員番号", "名称", "入社日" }, sheet.Columns.Cast<Column>().Select(c => c.Label));
                Assert.False(sheet.Columns[1].Visible);
                Assert.Equal(2, NsSpread.startIndex);
                Assert.Equal("9", sheet.Cells[1, 1].Value);
                Assert.Equal("2019/10/01", sheet.Cells[1, 3].Value);
                Assert.Equal(40, sheet.Rows[0].Height);
                Assert.Equal(new Dictionary<int, string> { { 2, "名称" }, { 3, "入社日" } }, NsSpread.getShowItems(grid));
                Assert.Equal(3, sheet.GetColumnIndexFromColumnName("入社年月日"));
            }
        }

        [Fact]
        public void HeaderClicksSortNumbersAndDatesAndThenReverse()
        {
            using (var host = new Form { Size = new System.Drawing.Size(800, 400) })
            using (RalraNo grid = ListGrid())
            {
                grid.Dock = DockStyle.Fill;
                host.Controls.Add(grid);
                host.Show();
                grid.SetSpreadStyle();
                RalraNo spread = grid;
                NsSpread.SetSpreadData(ref spread, Staff());
                SheetView sheet = grid.ActiveSheet;

                // a click on the hidden-key column's header is a click on the first shown column: sort by 社員番号 via setSpreadColumnSort
                NsSpread.setSpreadColumnSort(ref spread, new Dictionary<int, SortIndicator> { { 1, SortIndicator.Ascending } });
                Assert.Equal(new[] { "9", "10", "100" }, Enumerable.Range(0, 3).Select(r => sheet.Cells[r, 1].Value));

                // clicking the 入社日 header sorts by date, a second click reverses
                System.Drawing.Rectangle header = grid.GetCellRectangle(0, 3);
                UiHelper.Mouse(grid, "OnMouseClick", header.X + 3, 5);
                Assert.Equal(new[] { "鈴木", "高橋", "佐藤" }, Enumerable.Range(0, 3).Select(r => sheet.Cells[r, 2].Text));
                Assert.Equal(SortIndicator.Ascending, sheet.Columns[3].SortIndicator);
                UiHelper.Mouse(grid, "OnMouseClick", header.X + 3, 5);
                Assert.Equal(new[] { "佐藤", "高橋", "鈴木" }, Enumerable.Range(0, 3).Select(r => sheet.Cells[r, 2].Text));
            }
        }

        [Fact]
        public void DisplayItemsExportWritesTheCheckedRowsOfTheShownColumns()
        {
            using (var host = new Form())
            using (RalraNo grid = ListGrid())
            {
                host.Show();
                RalraNo spread = grid;
                NsSpread.SetSpreadData(ref spread, Staff());
                grid.ActiveSheet.Cells[0, 0].Value = true;
                grid.ActiveSheet.Cells[2, 0].Value = true;
                string path = Path.Combine(Path.GetTempPath(), "ns-export-" + Guid.NewGuid().ToString("N") + ".csv");

                var messages = UiHelper.AnswerDialogs(host, () => spread.ExportSpreadDisplayItemsInCSV("一覧", path));

                Assert.Equal(new[] { "名称\t入社日", "佐藤\t2021/04/01", "高橋\t2020/01/15" }, File.ReadAllLines(path));
                Assert.Single(messages);
                File.Delete(path);
            }
        }

        [Fact]
        public void DisplayItemsExportToAWorkbookHoldsOnlyTheCheckedRows()
        {
            using (var host = new Form())
            using (RalraNo grid = ListGrid())
            using (var book = new RalraNo())
            {
                host.Show();
                RalraNo spread = grid;
                NsSpread.SetSpreadData(ref spread, Staff());
                grid.ActiveSheet.Cells[1, 0].Value = true;
                string path = Path.Combine(Path.GetTempPath(), "ns-export-" + Guid.NewGuid().ToString("N") + ".xlsx");

                bool saved = false;
                UiHelper.AnswerDialogs(host, () => saved = spread.ExportSpreadDisplayItems("一覧", null, path));

                Assert.True(saved);
                Assert.True(book.OpenExcel(path, 0));
                Assert.Equal(1, book.Sheets.Count);
                Assert.Equal("鈴木", book.ActiveSheet.Cells[0, 0].Value);
                Assert.Equal("2019/10/01", book.ActiveSheet.Cells[0, 1].Value);
                File.Delete(path);
            }
        }

        [Fact]
        public void FuzzySearchFoldsKanaWidthAndCaseAndKeepsTheSourceTable()
        {
            var table = new DataTable();
            table.Columns.Add("税務署名称");
            table.Columns.Add("都道府県名");
            table.Rows.Add("ｱｵﾓﾘ税務署", "青森県");
            table.Rows.Add("あおば税務署", "宮城県");
            table.Rows.Add("Ｋｏｂｅ税務署", "兵庫県");

            DataTable found = NsSpread.SearchFuzzy(table, new List<string> { "税務署名称", "無い列" }, "アオ");
            Assert.Equal(new[] { "ｱｵﾓﾘ税務署", "あおば税務署" }, found.Rows.Cast<DataRow>().Select(r => (string)r[0]));
            Assert.Single(NsSpread.SearchFuzzy(table, new List<string> { "税務署名称" }, "kobe").Rows);
            Assert.Equal(3, table.Rows.Count);
            // a blank value or no known column gives the table itself back
            Assert.Same(table, NsSpread.SearchFuzzy(table, new List<string> { "税務署名称" }, " "));
            Assert.Same(table, NsSpread.SearchFuzzy(table, new List<string> { "無い列" }, "アオ"));
        }

        [Fact]
        public void ImportedCsvBecomesATableNamedByItsFirstRow()
        {
            string path = Path.Combine(Path.GetTempPath(), "ns-import-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(path, "氏名,住所,入社日\r\n山田,\"東京都千代田区1-1,2F\",2020/04/01\r\n田中,大阪市,\r\n");
            var sheet = new SheetView();
            // as ucImportLinkToItem reads a .csv
            sheet.LoadTextFile(path, TextFileFlags.UseDataType, IncludeHeaders.None, Environment.NewLine, ",", "");
            sheet.RowCount = sheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 1;

            DataTable named = NsSpread.ConvertSpreadToDataTable(sheet, 0);
            Assert.Equal(new[] { "氏名", "住所", "入社日" }, named.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("東京都千代田区1-1,2F", named.Rows[0]["住所"]);
            Assert.Equal(2, named.Rows.Count);
            // option 2 skips the first row, option 1 keeps it as data; both name the columns 項目1...
            Assert.Equal(2, NsSpread.ConvertSpreadToDataTable(sheet, 2).Rows.Count);
            Assert.Equal("項目1", NsSpread.ConvertSpreadToDataTable(sheet, 1).Columns[0].ColumnName);
            Assert.Equal(3, NsSpread.ConvertSpreadToDataTable(sheet, 1).Rows.Count);
            File.Delete(path);
        }

        [Fact]
        public void StylingAGridTwiceStillSortsOncePerHeaderClick()
        {
            using (var host = new Form { Size = new System.Drawing.Size(800, 400) })
            using (RalraNo grid = ListGrid())
            {
                grid.Dock = DockStyle.Fill;
                host.Controls.Add(grid);
                host.Show();
                grid.SetSpreadStyle();
                grid.SetSpreadStyle();
                RalraNo spread = grid;
                NsSpread.SetSpreadData(ref spread, Staff());
                SheetView sheet = grid.ActiveSheet;

                System.Drawing.Rectangle header = grid.GetCellRectangle(0, 3);
                UiHelper.Mouse(grid, "OnMouseClick", header.X + 3, 5);
                Assert.Equal(new[] { "鈴木", "高橋", "佐藤" }, Enumerable.Range(0, 3).Select(r => sheet.Cells[r, 2].Text));
            }
        }
    }
}
