/*
 * Lets the user pick a tax office from a grid. setScreen loads the prefecture list into cmbPref,
 * can preselect one prefecture, then runs searchProcess. searchProcess asks MasterController for
 * tax offices joined with their prefecture, filtered by the selected prefecture, then narrows the
 * rows in memory by the typed name and fills spList. Clicking a column header toggles that
 * column's sort. Double-clicking a data row copies its tagged cells into the public value fields,
 * sets booNormalEnd and raises spDoubleClick_FormClose_Eve, so the host reads the fields from its
 * handler.
 */
using FarPoint.Win.Spread.Model;
using GrapeCity.Win.Buttons;
using Microsoft.VisualBasic.FileIO;
using Galvetix.Controls.DB.UI.Search.TaxOfficeSearch.Model;
using Galvetix.Spread;
using Ns.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Galvetix.Controls.DB.UI.Search.TaxOfficeSearch.Controller;
using Ns.Spread;

namespace Galvetix.Controls.DB.UI
{
    public partial class NsTaxOfficeSearch : UserControl
    {
        /// <summary>
        ///都道府県コード
        ///</summary>
        public string valuePrefCode;

        /// <summary>
        ///都道府県名
        ///</summary>
        public string valuePrefName;

        /// <summary>
        ///税務署コード
        ///</summary>
        public string valueTaxCode;

        /// <summary>
        ///税務署名
        ///</summary>
        public string valueTaxName;

        /// <summary>
        /// 正しく画面終了したか判定
        /// </summary>
        public bool booNormalEnd;

        /// <summary>
        /// Holds the prefecture rows from setScreen; each call to setScreen replaces it.
        /// </summary>
        DataTable dtTodoFuKen = new DataTable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NsTaxOfficeSearch()
        {
            InitializeComponent();

            // Runs after InitializeComponent because it configures spList, which
            // InitializeComponent creates; the value fields start as "" and booNormalEnd as false.
            setScreenInit();
        }

        /// <summary>
        /// 画面の初期設定
        /// </summary>
        void setScreenInit()
        {
            //プロパティ初期化
            valuePrefCode = "";
            valuePrefName = "";
            valueTaxCode = "";
            valueTaxName = "";
            booNormalEnd = false;

            //RalraNo設定
            RalraNoExtention.SetSpreadStyle(spList, true, true, false, true, false, true, true, false);
            // Selecting whole rows matches the double-click handler, which reads every tagged
            // column of the clicked row.
            spList.ActiveSheet.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
        }

        /// <summary>
        /// 画面設定を行う時処理（呼び元に公開）
        /// </summary>
        public async Task setScreen(string prefCode = "")
        {
			// Only prefectures in effect today and not flagged deleted are listed. The cast orders
			// codes numerically, so "10" comes after "9" instead of after "1".
			dtTodoFuKen = await new MasterController().searchMasterListNowData("都道府県マスタ", "都道府県コード, 都道府県名", "", "CAST(都道府県コード AS INT)");
			cmbPref.ShowControl(dtTodoFuKen);

            //都道府県コードのセット
            if (prefCode != "")
            {
				// The preselection happens before the search, so the first result is already
				// filtered by this prefecture; the default "" leaves the combo unselected.
				cmbPref.SelectValue = prefCode.toString();
            }

			//検索処理
			await searchProcess();
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        async Task searchProcess()
        {
			#region データ取得

            //////
            //モデル作成
            //////
            MasterModel model = new MasterModel();
            MasterController ctrl = new MasterController();

            //検索データ取得用のデータテーブル
            DataTable viewDt = new DataTable();

            //////
            //モデルに値設定
            //////
            //都道府県コード
            model.都道府県コード = cmbPref.SelectValue.toString();

            //////
            //検索
            //////
			viewDt = await ctrl.searchMasterListJoinPref(model, "税務署マスタ", "A.*, B.都道府県名", "", "CAST(A.税務署コード AS INT)");
            
            //検索処理でエラーが発生した場合はエラー表示して終了
            if (viewDt == null)
            {
                // A null table is treated as a failed search. The dialog is owned by the hosting
                // form, and the grid keeps its previous rows.
                NsMessageBox.ShowCustomDialog(this.TopLevelControl as Form, "予期せぬエラーが発生しました。", "エラー", Ns.Common.Enums.NsMessageBoxIcon.Error, Ns.Common.Enums.NsMessageButtons.Ok, null);
                return;
            }

            #endregion

            #region 検索キーワードで絞り込み
            //////
            //検索キーワードで絞り込み
            //////
            List<string> compareKey = new List<string>() { "税務署名称" };
            // Filters only on the 税務署名称 column, using the text typed in txtTaxOfficeName; the
            // prefecture filter was already applied in the query.
            viewDt = Galvetix.Spread.NsSpread.SearchFuzzy(viewDt, compareKey, txtTaxOfficeName.InputText.toString());
            #endregion

			#region 表示
			//////
			//検索結果を画面表示
			//////
			NsSpread.SetSpreadColumnSetting(ref spList);

			//タグつけ直し
			NsSpread.SetSpreadData(ref spList, viewDt, 40);
			#endregion
		}

        private async void btnSearch_Click(object sender, EventArgs e)
        {
			// The handler is async void, so the button can be pressed again while a search is
			// still running.
			await searchProcess();
		}

        /// <summary>
        /// Sorting cycles Ascending to Descending, and anything else to Ascending. A first click on
        /// an unsorted column gives Ascending and a second gives Descending. Setting e.Cancel keeps
        /// the grid's own header click handling from running as well.
        /// </summary>
        private void spBankList_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            SheetView sheet = spList.ActiveSheet;

            if (e.ColumnHeader)
            {
                int selColumn = e.Column;
                // This initial value is always overwritten by one of the two branches below.
                SortIndicator sortInd = SortIndicator.Descending;

                if (sheet.Columns[selColumn].SortIndicator == SortIndicator.Ascending)
                {
                    sortInd = SortIndicator.Descending;
                }
                else
                {
                    sortInd = SortIndicator.Ascending;
                }

                NsSpread.setSpreadColumnSort(ref spList, new Dictionary<int, SortIndicator> { { selColumn, sortInd } });
                e.Cancel = true;
            }
        }

        private void spBankList_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            var sheet = spList.ActiveSheet;

            // Double-clicking a header selects nothing and closes nothing.
            if (e.ColumnHeader)
            {
                e.Cancel = true;
                return;
            }

            //行、列が-1の場合は処理をしない（見出しダブルクリック、行、列見出しのクリック等）
            if (e.Row < 0 || e.Column < 0)
            {
                return;
            }

            //選択された行からタグ付けされた列の値を取得する
            foreach (Column col in sheet.Columns)
            {
                // Columns are matched by their string Tag, not by position, so columns can move
                // without breaking this. Untagged columns are skipped, and a field whose tag is
                // missing keeps its earlier value.
                string tg = col.Tag as string;
                if (tg != null)
                {
                    switch (tg)
                    {
                        case "都道府県コード":
                            valuePrefCode = sheet.Cells[e.Row, col.Index].Text.toString();
                            break;
                        case "都道府県名":
                            valuePrefName = sheet.Cells[e.Row, col.Index].Text.toString();
                            break;
                        case "税務署コード":
                            valueTaxCode = sheet.Cells[e.Row, col.Index].Text.toString();
                            break;
                        case "税務署名称":
                            valueTaxName = sheet.Cells[e.Row, col.Index].Text.toString();
                            break;
                    }
                }
            }

            //画面設定処理を成功に設定（ダブルクリックイベントで画面を閉じるので）
            this.booNormalEnd = true;

            //ダブルクリック時処理
            ThisClose();
        }

        /// <summary>
        /// ダブルクリック以外で呼び元から各プロパティを参照可能にするイベント
        /// </summary>
        public event System.EventHandler spDoubleClick_FormClose_Eve;

        /// <summary>
        /// 画面を閉じる処理
        /// </summary>
        void ThisClose()
        {
            //イベントハンドラが登録されていない場合は処理しない
            if (spDoubleClick_FormClose_Eve == null)
            {
                // With no subscriber nothing closes, but the value fields and booNormalEnd are
                // already set.
                return;
            }

            //イベントハンドラ呼び出し==フォームを閉じる時の処理
            this.spDoubleClick_FormClose_Eve(this, EventArgs.Empty);
        }
    }
}
