using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Galvetix.Spread;
using Galvetix.Controls.DB.UI;
using Ns.Controls.DB.UI;
using Ns.Spread;
using Xunit;

namespace Ns.Tests
{
    public class SearchDialogTests
    {
        /// <summary>The rows MasterController.searchFinance returns (金融機関マスタ joined with its branches).</summary>
        private static DataTable Banks()
        {
            var table = new DataTable();
            foreach (string column in new[] { "全銀コード", "金融機関名称", "金融機関カナ名", "全銀支店コード", "金融機関支店名称", "金融機関支店カナ名" })
                table.Columns.Add(column);
            table.Rows.Add("0001", "みずほ銀行", "ﾐｽﾞﾎ", "001", "東京営業部", "ﾄｳｷｮｳ");
            table.Rows.Add("0005", "三菱ＵＦＪ銀行", "ﾐﾂﾋﾞｼﾕｰｴﾌｼﾞｴｲ", "002", "丸の内支店", "ﾏﾙﾉｳﾁ");
            return table;
        }

        [Fact]
        public void BankSearchShowsTheFoundBranchesAndADoubleClickPicksOne()
        {
            using (var host = new Form { Size = new System.Drawing.Size(1000, 700) })
            {
                var search = new NsBankSearch();
                host.Controls.Add(search);
                host.Show();
                bool closed = false;
                search.spDoubleClick_FormClose_Eve += (s, e) => closed = true;

                // the grid is filled the way the search button fills it with the controller's rows
                RalraNo grid = UiHelper.Find<RalraNo>(search, "spList");
                NsSpread.SetSpreadData(ref grid, Banks());
                Assert.Equal(2, grid.ActiveSheet.RowCount);
                Assert.Equal("丸の内支店", grid.ActiveSheet.Cells[1, 4].Text);

                System.Drawing.Rectangle cell = grid.GetCellRectangle(1, 2);
                UiHelper.Mouse(grid, "OnMouseDoubleClick", cell.X + 2, cell.Y + 2, 2);

                Assert.True(search.booNormalEnd);
                Assert.True(closed);
                Assert.Equal("0005", search.valueBankCode);
                Assert.Equal("三菱ＵＦＪ銀行", search.valueBankName);
                Assert.Equal("002", search.valueBranchCode);
                Assert.Equal("ﾏﾙﾉｳﾁ", search.valueBranchNameKana);
            }
        }

        [Fact]
        public void BankSearchWithoutNamesWarnsAndSearchesNothing()
        {
            using (var host = new Form())
            {
                var search = new NsBankSearch();
                host.Controls.Add(search);
                host.Show();
                var button = UiHelper.Find<Ns.Controls.ucButton>(search, "btnSearch");
                var dialogs = UiHelper.AnswerDialogs(host, () => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty }));
                Assert.Single(dialogs);
                Assert.Contains("銀行名または支店名を入力してください。", dialogs[0]);
                Assert.False(search.booNormalEnd);
            }
        }

        [Fact]
        public void AddressSearchPicksARowAndLeavesOutTheNotListedPlaceholder()
        {
            var rows = new DataTable();
            foreach (string column in new[] { "郵便番号", "都道府県コード", "都道府県名", "都道府県カナ名", "住所1", "住所2", "住所カナ1", "住所カナ2", "住所", "住所カナ" })
                rows.Columns.Add(column);
            // the rows searchMasterListNowData returns from 郵便番号マスタ
            rows.Rows.Add("1000001", "13", "東京都", "ﾄｳｷｮｳﾄ", "千代田区", "千代田", "ﾁﾖﾀﾞｸ", "ﾁﾖﾀﾞ", "千代田区千代田", "ﾁﾖﾀﾞｸﾁﾖﾀﾞ");
            rows.Rows.Add("1000000", "13", "東京都", "ﾄｳｷｮｳﾄ", "千代田区", "以下に掲載がない場合", "ﾁﾖﾀﾞｸ", "ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ", "千代田区", "ﾁﾖﾀﾞｸ");
            using (var host = new Form { Size = new System.Drawing.Size(1000, 700) })
            {
                var search = new NsSearchAddress();
                host.Controls.Add(search);
                host.Show();
                RalraNo grid = UiHelper.Find<RalraNo>(search, "spList");
                NsSpread.SetSpreadData(ref grid, rows);

                System.Drawing.Rectangle cell = grid.GetCellRectangle(1, grid.ActiveSheet.GetColumnIndexFromColumnName("郵便番号"));
                UiHelper.Mouse(grid, "OnMouseDoubleClick", cell.X + 2, cell.Y + 2, 2);

                Assert.True(search.booNormalEnd);
                Assert.Equal("1000000", search.result.郵便番号);
                Assert.Equal("千代田区", search.result.住所1);
                Assert.Equal("", search.result.住所2);
                Assert.Equal("", search.valueAddressKana2);
                Assert.Equal("東京都", search.valuePrefName);
            }
        }

        [Fact]
        public void AddressSearchDecidesARowWhoseFirstColumnIsActive()
        {
            var rows = new DataTable();
            foreach (string column in new[] { "郵便番号", "都道府県名", "住所1" })
                rows.Columns.Add(column);
            rows.Rows.Add("1000001", "東京都", "千代田区");
            using (var host = new Form { Size = new System.Drawing.Size(1000, 700) })
            {
                var search = new NsSearchAddress();
                host.Controls.Add(search);
                host.Show();
                RalraNo grid = UiHelper.Find<RalraNo>(search, "spList");
                NsSpread.SetSpreadData(ref grid, rows);
                grid.ActiveSheet.SetActiveCell(0, 0);

                var button = UiHelper.Find<Ns.Controls.ucButton>(search, "btnDecision");
                var dialogs = UiHelper.AnswerDialogs(host, () => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty }));

                Assert.Empty(dialogs);
                Assert.True(search.booNormalEnd);
                Assert.Equal("1000001", search.result.郵便番号);
            }
        }

        [Fact]
        public void ConnectionSettingsReportTheButtonThatWasPressed()
        {
            using (var host = new Form())
            {
                var settings = new ucImportItemConnectionSettings();
                host.Controls.Add(settings);
                host.Show();
                settings.SetImportItemConnectionSettings(0, new[] { "5", "7" });
                var button = UiHelper.Find<Ns.Controls.ucButton>(settings, "btnAdd");
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
                Assert.Equal("5", settings.Process);
            }
        }

        [Fact]
        public void PostNoSearchButtonSettingRepeatedKeepsTheWidth()
        {
            using (var post = new Ns.Controls.DB.UI.Search.PostNoSearch.ucPostNo())
            {
                post.AllowSearch = true;
                int width = post.Width;
                post.AllowSearch = true;
                Assert.Equal(width, post.Width);
                post.AllowSearch = false;
                post.AllowSearch = false;
                Assert.Equal(width - 80, post.Width);
            }
        }
    }
}
