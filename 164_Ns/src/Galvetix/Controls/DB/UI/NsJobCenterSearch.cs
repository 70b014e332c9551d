/*
 * Lets the user pick a prefecture and an office from a grid. setScreen loads the prefecture list
 * into cmbPref, applies an optional preselected code and runs the first search; btnSearch reruns
 * the search. searchProcess fetches the office master rows for the chosen prefecture, filters them
 * by the typed name and fills spList. Clicking a column header toggles its sort. Double-clicking a
 * data row copies that row's codes and names into the public fields, sets booNormalEnd and raises
 * spDoubleClick_FormClose_Eve for the host.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ns.Common.Enums;
using Ns.Controls.DB.UI.Search.JobCenterSearch.Controller;
using Ns.Controls.DB.UI.Search.JobCenterSearch.Model;
using Galvetix.Spread;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Ns.Common;
using Ns.Spread;

namespace Galvetix.Controls.DB.UI
{
    public partial class NsJobCenterSearch : UserControl
    {
        /// <summary>
        /// Prefecture rows loaded by setScreen and bound to cmbPref.
        /// </summary>
        DataTable dtTodoFuKen = new DataTable();

        /// <summary>
        /// These four fields start as "" and are filled only by a data-row double-click; the host
        /// reads them after the event fires.
        /// </summary>
        public string valuePrefCode;
        public string valuePrefName;

        public string valueJobCenterCode;
        public string valueJobCenterName;

        /// <summary>
        /// True only after a row was chosen, so the host can tell a selection apart from a close
        /// without one.
        /// </summary>
        public bool booNormalEnd;
        public event EventHandler spDoubleClick_FormClose_Eve;
        public NsJobCenterSearch()
        {
            InitializeComponent();
            setScreenInit();
        }

        /// <summary>
        /// Called once from the constructor. Row selection makes a click highlight the whole row.
        /// </summary>
        private void setScreenInit()
        {
            valuePrefCode = "";
            valuePrefName = "";

            valueJobCenterCode = "";
            valueJobCenterName = "";

            booNormalEnd = false;
            spList.SetSpreadStyle();
            spList.ActiveSheet.SelectionUnit = SelectionUnit.Row;
        }

        /// <summary>
        /// 初期表示画面セット
        /// </summary>
        /// <returns></returns>
        public async Task setScreen(string prefCode = "")
        {
            // 都道府県マスタ一覧取得
            this.dtTodoFuKen = await new MasterController().searchMasterListNowData("都道府県マスタ", "都道府県コード, 都道府県名", "", "CAST(都道府県コード AS INT)");
            this.cmbPref.ShowControl(this.dtTodoFuKen);

            // With an empty code, cmbPref keeps its current selection, which starts at SelectIndex
            // -1 as set in the designer.
            if(prefCode != "")
            {
                cmbPref.SelectValue = NsConvert.toString(prefCode);
            }

            await this.searchProcess();
        }

        /// <summary>
        /// 検索
        /// </summary>
        /// <returns></returns>
        private async Task searchProcess()
        {
            // 検索条件保存
            MasterModel model = new MasterModel();

            // The database query is narrowed only by prefecture; the name filter is applied later,
            // in memory.
            model.都道府県コード = NsConvert.toString(cmbPref.SelectValue);

            // マスタ一覧取得
            MasterController searchController = new MasterController();

            DataTable dt = await searchController.searchMasterListJoinPref(model, "公共職業安定所マスタ", "A.*, B.都道府県名", "", "CAST(A.安定所コード AS INT)");

            // A null table means the fetch failed, so an error box is shown and the grid keeps its
            // previous rows.
            if (dt == null)
            {
                NsMessageBox.ShowCustomDialog(this.TopLevelControl as Form, "予期せぬエラーが発生しました。", "エラー", 
                                              NsMessageBoxIcon.Error, NsMessageButtons.OK);
                return;
            }

            var targetColumns = new List<string>
            {
                "安定所名称"
            };
            // The rows are narrowed by the name box text over the 安定所名称 column only, so a change
            // to the name shows up only after another search.
            dt = NsSpread.SearchFuzzy(dt, targetColumns, NsConvert.toString(txtJobCenterName.InputText));

            // スプレッドにセッティングを行う
            NsSpread.SetSpreadColumnSetting(ref spList);

            // スプレッドにデータをセットする
            NsSpread.SetSpreadData(ref spList, dt, 40);
        }

        private async void btnSearch_Click(object sender, EventArgs e)
        {
            await searchProcess();
        }

        private void spBankList_CellClick(object sender, CellClickEventArgs e)
        {
            SheetView sheet = spList.ActiveSheet;

            // ヘッダーの場合はソートを行う
            if (e.ColumnHeader)
            {
                var colIndex = e.Column;
                // Ascending becomes Descending, and any other state becomes Ascending, so the
                // first click on an unsorted column sorts it ascending.
                var sortIndicator = sheet.Columns[colIndex].SortIndicator == SortIndicator.Ascending ? SortIndicator.Descending : SortIndicator.Ascending;
                NsSpread.setSpreadColumnSort(ref spList, new Dictionary<int, SortIndicator> { { colIndex, sortIndicator } });
                e.Cancel = true;
                return;
            }
        }

        private void spBankList_CellDoubleClick(object sender, CellClickEventArgs e)
        {
            SheetView sheet = spList.ActiveSheet;

            // ヘッダーの場合はキャンセル
            if (e.ColumnHeader)
            {
                // イベントキャンセル
                e.Cancel = true;
                return;
            }

            // Negative indices mean the double-click was not on a data cell, so nothing is
            // captured.
            if (e.Row < 0 || e.Column < 0)
            {
                return;
            }

            // Columns are found by their string Tag, not their position. A field whose tag has no
            // column keeps its earlier value.
            foreach (Column column in sheet.Columns)
            {
                if (column.Tag is not string tag)
                {
                    continue;
                }

                switch (tag)
                {
                    case "都道府県コード":
                        valuePrefCode = NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
                        break;
                    case "都道府県名":
                        valuePrefName = NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
                        break;
                    case "安定所コード":
                        valueJobCenterCode = NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
                        break;
                    case "安定所名称":
                        valueJobCenterName = NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
                        break;
                }
            }

            // The flag is set before the event is raised so that handlers already see it as true.
            booNormalEnd = true;

            ThisClose();
        }

        private void ThisClose()
        {
            spDoubleClick_FormClose_Eve?.Invoke(this, EventArgs.Empty);
        }

    }
}
