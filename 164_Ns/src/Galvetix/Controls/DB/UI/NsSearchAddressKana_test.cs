/*
 * Provides a picker that searches the postal code master by address kana, lists the hits in spList
 * and hands the chosen row back to the host. A search, started from the search button or by
 * calling searchProcess directly, builds a prefix LIKE condition from the text box, loads rows
 * through MasterController and binds them to the grid. Double-clicking a row or pressing the
 * decision button copies that row into result and the value fields, sets selectBtn and
 * booNormalEnd, then raises FormClose_Eve. Cancel raises the same event without copying anything,
 * so the public fields already hold the outcome when FormClose_Eve handlers run.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ns.Controls.DB.UI.Search.PostNoSearch.Controller;
using Ns.Controls.DB.UI.Search.PostNoSearch.Model;
using Galvetix.Spread;
using Ns.Common.Enums;
using Ns.Common;
using FarPoint.Win;
using Ns.Spread;

namespace Galvetix.Controls.DB.UI
{
    public partial class NsSearchAddressKana : UserControl
    {
        #region イベント
        /// <summary>
        /// Raised by ThisClose after a decision, a double-click or a cancel; the control itself
        /// only raises this event.
        /// </summary>
        public event EventHandler FormClose_Eve;

        #endregion

        #region メンバ変数
        /// <summary>
        /// Filled by SetSearchResult from the chosen row and recreated in setScreenInit.
        /// </summary>
        public PostNumberSearchModel result;

        /// <summary>
        /// Plain-string copies of the chosen row, written alongside result by SetSearchResult; a
        /// value whose column is absent from the grid keeps its previous content.
        /// </summary>
        public string valuePrefCode = "";
        public string valuePrefName = "";
        public string valuePrefNameKana = "";
        public string valuePostNo = "";
        public string valueAddress = "";
        public string valueAddress1 = "";
        public string valueAddress2 = "";
        public string valueAddressKana = "";
        public string valueAddressKana1 = "";
        public string valueAddressKana2 = "";

        /// <summary>
        /// booNormalEnd becomes true on decision, double-click and cancel alike, so a handler must
        /// check selectBtn ("1" after a choice, "2" after cancel) to tell them apart.
        /// </summary>
        public bool booNormalEnd;
        public string selectBtn = "";
        #endregion

        public NsSearchAddressKana()
        {
            // Must run before setScreenInit, which styles spList and spList is only created here.
            InitializeComponent();

            setScreenInit();
        }

        private void setScreenInit()
        {
            //インスタンス生成
            result = new PostNumberSearchModel();
            // Clears the prefecture, postal code and split address fields together with
            // booNormalEnd.
            valuePrefCode = "";
            valuePrefName = "";
            valuePrefNameKana = "";
            valuePostNo = "";
            valueAddress1 = "";
            valueAddress2 = "";
            valueAddressKana1 = "";
            valueAddressKana2 = "";
            booNormalEnd = false;

            this.spList.SetSpreadStyle(true, true, false, true, false, true, true, false);
            // Row selection makes a click highlight the whole row, matching how SetSearchResult
            // reads every column of one row.
            this.spList.ActiveSheet.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
        }

        /// <summary>
        /// 入力した条件で検索を実行します。
        /// </summary>
        /// <param name="addrKana">住所カナ（住所フリガナ）</param>
        public async Task searchProcess(string addrKana = "")
        {
            MasterController MC = new MasterController();
            DataTable dtZip = new DataTable();

            // Hidden at the start of each search so a message from the previous search does not
            // linger.
            lblNotData.Visible = false;

            // A non-empty argument replaces the text box content; the default "" keeps what the
            // user typed.
            if (addrKana != "")
            {
                this.txtAddrKana.InputText = addrKana;
            }

            // With an empty box no query runs: dtZip stays the empty table created above and the
            // grid is rebound to it, which clears the list.
            if (this.txtAddrKana.InputText != "")
            {
                String tblName = "郵便番号マスタ";
                // The computed 住所 and 住所カナ columns join both address parts, dropping part 2 when
                // it holds the "以下に掲載がない場合" placeholder or its kana form, the same rule
                // SetSearchResult applies to the split columns.
                String fieldSelect = "*, 住所1 + CASE WHEN 住所2 = '以下に掲載がない場合' THEN '' ELSE 住所2 END AS 住所";
                fieldSelect += ", 住所カナ1 + CASE WHEN 住所カナ2 = 'ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ' THEN '' ELSE 住所カナ2 END AS 住所カナ";
                String where;

                // When checked, the prefecture kana is put in front before matching, so the input
                // may begin with the prefecture reading; otherwise it must begin with the address
                // kana. The trailing % makes this a prefix match, and single quotes are doubled,
                // e.g. ｱ'ｲ becomes 'ｱ''ｲ%'.
                if (chkPref.Checked)
                {
                    where = "AND (都道府県カナ名 + 住所カナ1 + CASE WHEN 住所カナ2 = 'ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ' THEN '' ELSE 住所カナ2 END) LIKE " + "'" + NsConvert.toString(this.txtAddrKana.InputText).Replace("'", "''") + "%'";
                }
                else
                {
                    where = "AND (住所カナ1 + CASE WHEN 住所カナ2 = 'ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ' THEN '' ELSE 住所カナ2 END) LIKE " + "'" + NsConvert.toString(this.txtAddrKana.InputText).Replace("'", "''") + "%'";
                }

                // Rows are returned in 郵便番号SEQ order.
                String strOrderJoken = "郵便番号SEQ";

                dtZip = await MC.searchMasterListNowData(tblName, fieldSelect, where, strOrderJoken);

                // A null table counts as a failure: the error dialog shows and the method returns
                // before the grid refresh, so the previous rows stay on screen.
                if (dtZip == null)
                {
                    NsMessageBox.ShowCustomDialog(
                        (Form)this.TopLevelControl
                        , "予期せぬエラーが発生しました。", "エラー"
                        , NsMessageBoxIcon.Error, NsMessageButtons.OK);
                    return;
                }

                // Zero rows shows the label, yet execution still falls through and binds the empty
                // table.
                if (dtZip.Rows.Count <= 0)
                {
                    lblNotData.Visible = true;
                }
            }

            // Column setup and data binding run on every call, including the empty-input case.
            Galvetix.Spread.NsSpread.SetSpreadColumnSetting(ref spList);

            Galvetix.Spread.NsSpread.SetSpreadData(ref spList, dtZip, 40);
        }
        /// <summary>
        /// 選択した住所情報の内容をPostNumberSearchModelに格納します。
        /// </summary>
        /// <param name="row"></param>
        private void SetSearchResult(int row)
        {
            SheetView sheet = this.spList.ActiveSheet;

            // Recreated when null, so a selection can still be stored after result has been set to
            // null.
            if (result == null)
            {
                //インスタンス生成
                result = new PostNumberSearchModel();

            }
            // Values are found by column Tag rather than by position, so column order does not
            // matter; columns whose Tag matches no case are ignored.
            foreach (FarPoint.Win.Spread.Column c in sheet.Columns)
            {
                switch (c.Tag as string)
                {
                    case "都道府県コード":
                        this.valuePrefCode = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        this.result.都道府県コード = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        break;
                    case "都道府県名":
                        this.valuePrefName = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        this.result.都道府県名 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        break;
                    case "都道府県カナ名":
                        this.valuePrefNameKana = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        this.result.都道府県カナ名 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        break;
                    case "郵便番号":
                        this.valuePostNo = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        this.result.郵便番号 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        break;

                    case "住所1":
                        this.valueAddress1 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        this.result.住所1 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        break;
                    case "住所2":
                        // The placeholder is stored as an empty string, matching how the query
                        // builds the joined 住所 column.
                        if (NsConvert.toString(sheet.Cells[row, c.Index].Text) != "以下に掲載がない場合")
                        {
                            this.valueAddress2 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                            this.result.住所2 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        }
                        else
                        {
                            this.valueAddress2 = "";
                            this.result.住所2 = "";
                        }
                        break;
                    //結合
                    case "住所":
                        // The joined column arrives with the placeholder already removed by the
                        // query.
                        this.valueAddress = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        this.result.住所 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        break;

                    case "住所カナ1":
                        this.valueAddressKana1 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        this.result.住所カナ1 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        break;
                    case "住所カナ2":
                        // Same placeholder rule as 住所2, applied to the kana form.
                        if (NsConvert.toString(sheet.Cells[row, c.Index].Text) != "ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ")
                        {
                            this.valueAddressKana2 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                            this.result.住所カナ2 = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        }
                        else
                        {
                            this.valueAddressKana2 = "";
                            this.result.住所カナ2 = "";
                        }
                        break;
                    //結合
                    case "住所カナ":
                        this.valueAddressKana = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        this.result.住所カナ = NsConvert.toString(sheet.Cells[row, c.Index].Text);
                        break;
                }
            }
        }

        private async void btnSearch_Click(object sender, EventArgs e)
        {
            await searchProcess();
        }

        /// <summary>
        /// Only column header clicks are handled, to sort; clicks on data cells pass through
        /// unchanged.
        /// </summary>
        private void spBankList_CellClick(object sender, CellClickEventArgs e)
        {
            // ソート用のイベント設定
            var sheet = this.spList.ActiveSheet;
            //ソート処理用に分岐
            if (e.ColumnHeader == true)
            {
                int i = e.Column;
                //ソート設定の反転
                FarPoint.Win.Spread.Model.SortIndicator sortIndocator = FarPoint.Win.Spread.Model.SortIndicator.Ascending;
                //現在ソート化の場合
                if (sheet.Columns[i].SortIndicator == FarPoint.Win.Spread.Model.SortIndicator.Ascending)
                {
                    //降順にする
                    sortIndocator = FarPoint.Win.Spread.Model.SortIndicator.Descending;
                }
                else
                {
                    //昇順にする
                    sortIndocator = FarPoint.Win.Spread.Model.SortIndicator.Ascending;
                }
                // The dictionary holds just the clicked column, and e.Cancel then suppresses the
                // grid's own header-click handling.
                Galvetix.Spread.NsSpread.setSpreadColumnSort(ref spList, new Dictionary<int, FarPoint.Win.Spread.Model.SortIndicator>()
                    {
                        {i, sortIndocator}
                    });
                //列ヘッダークリック時実行処理をキャンセル
                e.Cancel = true;
            }
        }

        private void spBankList_CellDoubleClick(object sender, CellClickEventArgs e)
        {
            var sheet = this.spList.ActiveSheet;
            // A header double-click is cancelled, so it neither selects a row nor closes the
            // picker.
            if (e.ColumnHeader == true)
            {
                e.Cancel = true;
                return;
            }

            // Negative indexes mean the double-click did not land on a data cell, so nothing is
            // committed.
            if (e.Row < 0 || e.Column < 0)
            {
                return;
            }

            // Uses the same commit path as the decision button: store the row, mark it as a
            // choice, raise the close event.
            this.SetSearchResult(e.Row);

            this.selectBtn = "1";
            this.booNormalEnd = true;

            //画面クローズ処理
            this.ThisClose();
        }

        /// <summary>
        /// 選択を決定するボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDecision_Click(object sender, EventArgs e)
        {
            var sheet = this.spList.ActiveSheet;
            int row = sheet.ActiveRowIndex;
            int col = sheet.ActiveColumnIndex;
            // ActiveRowIndex is -1 when no row is active; a missing active column gets the same
            // warning below.
            if (-1 == row)
            {
                NsMessageBox.ShowCustomDialog(
                                   (Form)this.TopLevelControl
                                  , "住所を選択してください。"
                                  , "警告"
                                  , NsMessageBoxIcon.Warning
                                  , NsMessageButtons.OK);
                return;
            }

            if (-1 == col)
            {
                NsMessageBox.ShowCustomDialog(
                                   (Form)this.TopLevelControl
                                  , "住所を選択してください。"
                                  , "警告"
                                  , NsMessageBoxIcon.Warning
                                  , NsMessageButtons.OK);
                return;
            }

            // selectBtn "1" marks a real choice for the host.
            this.SetSearchResult(row);
            this.selectBtn = "1";
            this.booNormalEnd = true;

            //画面クローズ処理
            this.ThisClose();
        }

        /// <summary>
        /// キャンセルボタン押下時処理。キャンセルで画面を閉じる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel leaves result and the value fields as they were but still sets booNormalEnd
            // to true.
            this.selectBtn = "2";
            this.booNormalEnd = true;

            //画面クローズ処理
            this.ThisClose();
        }

        /// <summary>
        /// 画面を閉じます。
        /// </summary>
        private void ThisClose()
        {
            // With no subscriber nothing happens and the picker simply stays as it is.
            FormClose_Eve?.Invoke(this, EventArgs.Empty);
        }
    }
}
