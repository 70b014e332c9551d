/*
 * Lets the user pick a local government body from a grid. It loads prefectures into a combo box,
 * then queries the body master joined with prefecture names for the selected prefecture. The rows
 * are narrowed by a fuzzy match on the name text and shown in the spread. setScreen must be called
 * after construction to fill the combo and show the first list; the search button reruns the same
 * query. Double-clicking a data row copies that row's codes and names into the public fields, sets
 * booNormalEnd and raises spDoubleClick_FormClose_Eve so the host can read them.
 */
using Ns.Common.Enums;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Ns.Spread;
using System;
using System.Threading.Tasks;
using Ns.Controls.DB.UI.Search.LocalGovOrgSearch.Model;
using Ns.Controls.DB.UI.Search.LocalGovOrgSearch.Controller;
using Ns.Utility;
using Ns.Common;
using Galvetix.Spread;

namespace Ns.Controls.DB.UI
{
    public partial class NsLocalGovOrgSearch : UserControl
    {
        /// <summary>
        /// The four value fields are results for the host. They are set to empty in the constructor
        /// and filled only by a row double-click.
        /// </summary>
        public string valuePrefCode;
        public string valuePrefName;
        public string valueOrgCode;
        public string valueOrgName;
        /// <summary>
        /// Stays false until a data row has been double-clicked, so the host can tell a real
        /// selection from a close without one.
        /// </summary>
        public bool booNormalEnd;

        /// <summary>
        /// Raised only after a double-click has filled the value fields.
        /// </summary>
        public event EventHandler spDoubleClick_FormClose_Eve;

        /// <summary>
        /// Holds the prefecture rows bound to cmbPref and is replaced on each setScreen call.
        /// </summary>
        private DataTable dtTodoFuKen = new DataTable();


        #region 画面定義イベント

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NsLocalGovOrgSearch()
        {
            InitializeComponent();
            setScreenInit();
        }

        /// <summary>
        /// 画面初期化
        /// </summary>
        private void setScreenInit()
        {
            valuePrefCode = "";
            valuePrefName = "";
            valueOrgCode = "";
            valueOrgName = "";
            booNormalEnd = false;
            // スプレッドシート設定
            spList.SetSpreadStyle(true, true, false, true, false, true, true, false);
            // Row selection highlights the whole row, which matches the double-click handler
            // reading several columns from one row.
            spList.ActiveSheet.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
        }

        /// <summary>
        /// 画面初期表示
        /// </summary>
        public async Task setScreen(string prefCode = "")
        {
            // The sort casts the code to INT so that "2" orders before "10", which a text sort
            // would reverse.
            dtTodoFuKen = await new MasterController().searchMasterListNowData("都道府県マスタ",
                "都道府県コード, 都道府県名", "", "CAST(都道府県コード AS INT)");
            cmbPref.ShowControl(dtTodoFuKen);
            // With the empty default the combo keeps its initial selection.
            if (prefCode != "")
            {
                cmbPref.SelectValue = NsConvert.toString(prefCode);
            }
            await searchProcess();
        }


        #endregion

        #region 画面パーツ関連

        private async Task searchProcess()
        {
            var _model = new MasterModel();
            var controller = new MasterController();
            DataTable resultTable = new DataTable();

            // Only the prefecture code goes into the query; the name text is applied later, in
            // memory, by the fuzzy filter.
            _model.都道府県コード = NsConvert.toString(cmbPref.SelectValue);
            resultTable = await controller.searchMasterListJoinPref(_model, "地方公共団体マスタ",
                "A.*, B.都道府県名", "", "CAST(A.団体コード AS INT)");

            #region データ取得チェック

            // A null table is treated as a failure. The dialog is shown and the grid keeps
            // whatever it showed before.
            if (resultTable == null)
            {
                //データが存在しなければ終了
                NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "予期せぬエラーが発生しました。", "エラー", NsMessageBoxIcon.Error);
                return;
            }

            #endregion
            // The fuzzy match looks only at the 団体名 column.
            List<string> fuzzyColumnList = new List<string>()
            {
                "団体名"
            };
            //ファジー検索
            resultTable = NsSpread.SearchFuzzy(resultTable, fuzzyColumnList, NsConvert.toString(txtOrgName.InputText));

            //値の挿入
            NsSpread.SetSpreadColumnSetting(ref spList);
            NsSpread.SetSpreadData(ref spList, resultTable, 40);
        }

        /// <summary>
        /// 検索ボタン押下
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private async void btnSearch_Click(object sender, EventArgs e)
        {
            await searchProcess();

        }

        private void spBankList_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            FarPoint.Win.Spread.SheetView sheet = this.spList.ActiveSheet;
            if (e.ColumnHeader)
            {
                int colNo = e.Column;
                // Ascending becomes descending, and descending or unsorted becomes ascending, so
                // the first click on a column sorts it ascending.
                FarPoint.Win.Spread.Model.SortIndicator tmpSortOrder = sheet.Columns[colNo].SortIndicator == FarPoint.Win.Spread.Model.SortIndicator.Ascending ? FarPoint.Win.Spread.Model.SortIndicator.Descending : FarPoint.Win.Spread.Model.SortIndicator.Ascending;

                NsSpread.setSpreadColumnSort(ref spList, new Dictionary<int, FarPoint.Win.Spread.Model.SortIndicator> { { colNo, tmpSortOrder } });
                e.Cancel = true;//ソート処理後はキャンセル処理を入れないと、スプレッドのデータ初期化処理で、表示したデータをクリアして、表示されないので
            }
        }

        /// <summary>
        /// スプレッドダブルクリック
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント</param>
        private void spBankList_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            FarPoint.Win.Spread.SheetView sView = this.spList.ActiveSheet;
            if (e.ColumnHeader)
            {
                e.Cancel = true;//ソート処理後はキャンセル処理を入れないと、スプレッドのデータ初期化処理で、表示したデータをクリアして、表示されないので
                return;
            }
            // A negative index means the click hit no data cell, so there is no row to read.
            if (e.Row < 0 || e.Column < 0)
            {
                return;
            }
            // Columns are matched by Tag, not by position. A row lacking one of the four tags
            // leaves that field at its earlier value.
            foreach (FarPoint.Win.Spread.Column column in sView.Columns)
            {
                var item = column.Tag as string;

                switch (item)
                {
                    case "都道府県コード":
                        valuePrefCode = NsConvert.toString(sView.Cells[e.Row, column.Index].Text);
                        break;
                    case "都道府県名":
                        valuePrefName = NsConvert.toString(sView.Cells[e.Row, column.Index].Text);
                        break;
                    case "団体コード":
                        valueOrgCode = NsConvert.toString(sView.Cells[e.Row, column.Index].Text);
                        break;
                    case "団体名":
                        valueOrgName = NsConvert.toString(sView.Cells[e.Row, column.Index].Text);
                        break;

                    default:
                        break;
                }
            }
            // The flag is set before the event is raised so a handler reading booNormalEnd already
            // sees true.
            this.booNormalEnd = true;
            this.ThisClose();
        }

        private void ThisClose()
        {
            // With no subscriber attached, nothing happens and the selection only sits in the
            // fields.
            spDoubleClick_FormClose_Eve?.Invoke(this, EventArgs.Empty);
        }

        #endregion

    }
}
