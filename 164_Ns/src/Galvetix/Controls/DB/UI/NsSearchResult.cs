/*
 * Shows postal-code master search results in a grid and hands the picked address back to whoever
 * hosts the control. A caller sets one of the read fields, awaits searchProcess with mode "1", "2"
 * or "3", and the method queries the master with a prefix LIKE filter. If nothing matches, it
 * opens a narrower child search control in its own form. A row picked here, by double-click or the
 * decision button, or picked in that child, is copied into the public value fields. selectBtn and
 * booNormalEnd are then set, and FormClose_Eve is raised so the host can read them.
 */
using Ns.Common.Enums;
using Ns.Common.Function;
using Ns.Controls.DB.UI.Search.PostNoSearch.Controller;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Ns.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Galvetix.Spread;
using Ns.Spread;

namespace Galvetix.Controls.DB.UI
{
    public partial class NsSearchResult : UserControl
    {

        #region "Public変数"


        /// <summary>閉じるボタンを押したかどうか判定フラグ</summary>
        public bool booNormalEnd = false;

        /// <summary>
        /// Raised by ThisClose after selectBtn and booNormalEnd are set, so a subscriber can read
        /// the result fields inside its handler, the same way this control's own handlers read its
        /// child search controls.
        /// </summary>
        public event EventHandler FormClose_Eve;

        // 子画面に渡す値
        public string readPostNo = "";
        /// <summary>
        /// readPostNo, readAddress and readAddressKana are the inputs searchProcess reads for modes
        /// "1", "2" and "3". They must be set before the call. An empty value for the chosen mode
        /// skips the query and goes straight to the child search.
        /// </summary>
        public string readAddress = "";
        public string readAddressKana = "";

        // 子画面から受け取る値
        public string valuePrefCode = "";
        /// <summary>
        /// The value fields start as "" and are set from the tagged grid columns of the picked row,
        /// or copied from a child search control. A column whose tag is absent leaves its field
        /// unchanged.
        /// </summary>
        public string valuePrefName = "";
        public string valuePrefNameKana = "";
        public string valuePostNo = "";
        public string valueAddress1 = "";
        public string valueAddress2 = "";
        public string valueAddressKana1 = "";
        public string valueAddressKana2 = "";

        /// <summary>
        /// "1" after a row was chosen, here or in a child search, and "2" after cancel. It stays ""
        /// until one of these happens.
        /// </summary>
        public string selectBtn = "";


        #endregion

        #region "Privateメンバー"

        private System.Data.DataTable dtTodoFuKen = new System.Data.DataTable();


        #endregion

        #region "初期設定"

        #region "コンストラクタ"

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public NsSearchResult()
        {
            // Must run before setScreenInit, which styles spList and so needs the grid created
            // here.
            InitializeComponent();

            // 初期設定を行います。
            this.setScreenInit();
        }

        #endregion

        #region "画面初期化"

        /// <summary>
        /// Clears every result field and booNormalEnd and prepares the grid. It runs only from the
        /// constructor, so a control that is reused keeps values from an earlier pick.
        /// </summary>
        private void setScreenInit()
        {
            this.valuePrefCode = "";
            this.valuePrefName = "";
            this.valuePrefNameKana = "";
            this.valuePostNo = "";
            this.valueAddress1 = "";
            this.valueAddress2 = "";
            this.valueAddressKana1 = "";
            this.valueAddressKana2 = "";
            this.booNormalEnd = false;

            // Applies the shared grid styling with AllowOrder off.
            spList.SetSpreadStyle(AllowOrder: false);

            // 行を単位に選択を設定します。
            spList.ActiveSheet.SelectionUnit = SelectionUnit.Row;





        }

        #endregion

        #endregion

        #region データ取得処理

        /// <summary>
        /// サーチ処理を行います。
        /// </summary>
        /// <param name="selectResult">1:郵便番号から 2:住所から 3:住所カナから</param>
        public async Task searchProcess(string selectResult)
        {

            // マスタ検索用の変数
            Ns.Controls.DB.UI.Search.PostNoSearch.Controller.MasterController mstctrl = new Ns.Controls.DB.UI.Search.PostNoSearch.Controller.MasterController();

            // データテーブル格納用
            DataTable dt = new DataTable();

            // ①マスタ検索を行います
            string table = "郵便番号マスタ";

            // 取得したいカラム
            string col = "*, 住所1 + CASE WHEN 住所2 = '以下に掲載がない場合' THEN '' ELSE 住所2 END AS 住所";
            // The computed 住所 and 住所カナ columns join part 1 and part 2, dropping part 2 when it
            // holds the placeholder text. The same CASE expressions are repeated in the mode "2"
            // and "3" filters, so searches match the joined value the user sees.
            col = col + ", 住所カナ1 + CASE WHEN 住所カナ2 = 'ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ' THEN '' ELSE 住所カナ2 END AS 住所カナ";

            // Each filter built below starts with "AND". An empty string adds no filter.
            string whereString = "";

            // 検索条件が空の場合はマスタ検索を行いません
            bool doSearch = true;

            // Every mode is a prefix match. For example, mode "1" with readPostNo "123" gives "AND
            // 郵便番号 LIKE '123%'".
            switch (selectResult)
            {

                case "1":
                    if (readPostNo == "")
                    {
                        doSearch = false;
                    }
                    else
                    {
                        // Input is escaped so that quotes and LIKE wildcards typed by the user are
                        // matched literally. For example, "1_2" becomes "1[_]2" before the
                        // trailing % is added.
                        whereString = "AND 郵便番号 LIKE '" + escapeLikeValue(readPostNo) + "%'";
                    }
                    break;
                case "2":
                    if (readAddress == "")
                    {
                        doSearch = false;
                    }
                    else
                    {
                        whereString = "AND (住所1 + CASE WHEN 住所2 = '以下に掲載がない場合' THEN '' ELSE 住所2 END) LIKE '" + escapeLikeValue(readAddress) + "%'";
                    }
                    break;
                case "3":
                    if (readAddressKana == "")
                    {
                        doSearch = false;
                    }
                    else
                    {
                        whereString = "AND (住所カナ1 + CASE WHEN 住所カナ2 = 'ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ' THEN '' ELSE 住所カナ2 END) LIKE '" + escapeLikeValue(readAddressKana) + "%'";
                    }
                        break;
                // Any other mode keeps doSearch true with no filter, so the whole master is
                // fetched.
                default:
                    whereString = "";
                    break;
            }

            // Rows come back in 郵便番号SEQ order until the user sorts by a header.
            string orderby = "郵便番号SEQ";
                
                

            // When doSearch is false, dt stays the empty table created above. Control then falls
            // into the zero-row branch and opens the child search with the empty input.
            if (doSearch)
            {
                dt = await mstctrl.searchMasterListNowData(table, col, whereString, orderby);
                // A null result is treated as failure. The error is shown and the method returns
                // before the grid is touched, so earlier grid contents remain.
                if (dt == null)
                {
                    NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "予期せぬエラーが発生しました。", "エラー", NsMessageBoxIcon.Error, NsMessageButtons.OK, null);
                    return;
                }
            }

            // With no rows, the matching child search form is opened. Execution still continues
            // afterwards and fills this grid with the empty table.
            if (dt.Rows.Count <= 0)
            {
                switch (selectResult)
                {
                    case "1":

                        // The postal code is split into its first three characters and the rest.
                        // "1234567" gives "123" and "4567". "12345678" also gives "4567", because
                        // only four characters are taken. "12345" gives "123" and "45". "12" gives
                        // "12" and "".
                        if (readPostNo.Length >= 7)
                        {
                            // 7桁以上あったらなるべく上の階層で解除がかからないようにする
                            string postNo1 = readPostNo.Substring(0, 3);
                            string postNo2 = readPostNo.Substring(3, 4);

                            await searchPostNoFormSet(postNo1, postNo2);
                        }
                        else
                        {
                            if (readPostNo.Length > 3)
                            {
                                string postNo1 = readPostNo.Substring(0, 3);
                                string postNo2 = readPostNo.Substring(3);

                                await searchPostNoFormSet(postNo1, postNo2);
                            }
                            else
                            {
                                string postNo1 = readPostNo;
                                string postNo2 = "";

                                await searchPostNoFormSet(postNo1, postNo2);
                            }
                        }
                        break;
                    case "2":
                        // The typed address is passed on so the child opens already searched on
                        // it.
                        await searchAddressFormSet(readAddress);
                        break;
                    case "3":
                        await searchAddressKanaFormSet(readAddressKana);
                        break;
                    default:
                        break;
                }


            }

            // Spreadに検索結果のデータを設定
            NsSpread.SetSpreadColumnSetting(ref spList); // 画面設定

            // 検索結果の取得　※列が一つで40で指定
            NsSpread.SetSpreadData(ref spList, dt, 40);

            return;
        }

        /// <summary>
        /// LIKE検索の条件に埋め込む値をエスケープします。
        /// </summary>
        private static string escapeLikeValue(string value)
        {
            // A null input yields "", which makes the filter a bare "%" prefix match.
            if (value == null)
            {
                return "";
            }

            // '[' is replaced first. If '%' and '_' were escaped first, their added brackets would
            // be escaped again; "%" would end up as "[[]%]". Quotes are doubled for the string
            // literal. For example, "50%_a'b" becomes "50[%][_]a''b".
            return value.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }
        #endregion

        #region イベント処理

        // 列見出しをソートする
        private void spBankList_CellClick(object sender, CellClickEventArgs e)
        {

            FarPoint.Win.Spread.SheetView sheet = spList.ActiveSheet;

            // 列見出しをクリックしたら該当の列でスプレッドをソート
            if (e.ColumnHeader)
            {

                // ソートオフからソート昇順へ
                SortIndicator indicat = sheet.Columns[e.Column].SortIndicator == SortIndicator.None ? SortIndicator.Ascending : SortIndicator.None;

                // ソートステータスは一列のみ有効
                Dictionary<int, SortIndicator> toDict = new Dictionary<int, SortIndicator>() { { e.Column, indicat } };
                // The clicked column flips from no sort to ascending, and from any other state
                // back to none. The dictionary holds only that column, so sorting always applies
                // to a single column.
                NsSpread.setSpreadColumnSort(ref spList, toDict);

                // Cancelling keeps the grid from also running its own handling of the header
                // click.
                e.Cancel = true;
            }

        }

        // リストオブジェクトのセルをダブルクリックしたらイベント
        private void spBankList_CellDoubleClick(object sender, CellClickEventArgs e)
        {

            FarPoint.Win.Spread.SheetView sheet = spList.ActiveSheet;

            // 列見出しをダブルクリックした場合
            if (e.ColumnHeader)
            {
                // セルクリック無効にする
                e.Cancel = true;

                // A double-click on a header is cancelled and selects nothing.
                return;
            }

            // データが設定されていない場合はクリック時の動作無効
            if (e.Row < 0 || e.Column < 0)
            {
                // Negative indices mean the click hit no data cell.
                return;
            }


            // タグを参照
            foreach (FarPoint.Win.Spread.Column column in sheet.Columns)
            {
                

                // Columns are matched by Tag, not by position, so column order does not matter.
                // Columns without one of these tags are skipped.
                switch (column.Tag as string)
                {
                    case "都道府県コード":
                        valuePrefCode = sheet.Cells[e.Row, column.Index].Text.toString();
                        break;
                    case "都道府県名":
                        valuePrefName = sheet.Cells[e.Row, column.Index].Text.toString();
                        break;
                    case "都道府県カナ名":
                        valuePrefNameKana = sheet.Cells[e.Row, column.Index].Text.toString();
                        break;
                    case "郵便番号":
                        valuePostNo = sheet.Cells[e.Row, column.Index].Text.toString();
                        break;
                    case "住所1":
                        valueAddress1 = sheet.Cells[e.Row, column.Index].Text.toString();
                        break;
                    case "住所2":
                        // The placeholder text becomes "", mirroring the CASE used for the joined
                        // 住所 column.
                        if (sheet.Cells[e.Row, column.Index].Text.toString() != "以下に掲載がない場合")
                        {
                            valueAddress2 = sheet.Cells[e.Row, column.Index].Text.toString();
                        }
                        else
                        {
                            valueAddress2 = "";
                        }
                        break;
                    case "住所カナ1":
                        valueAddressKana1 = sheet.Cells[e.Row, column.Index].Text.toString();
                        break;
                    case "住所カナ2":

                        // The kana placeholder is likewise turned into "", matching the 住所カナ CASE.
                        if (sheet.Cells[e.Row, column.Index].Text.toString() != "ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ")
                        {
                            valueAddressKana2 = sheet.Cells[e.Row, column.Index].Text.toString();
                        }
                        else
                        {
                            valueAddressKana2 = "";
                        }
                        break;
                }


            }

            // Both flags are set before ThisClose, because the FormClose_Eve handlers read them
            // while the event is raised.
            selectBtn = "1";
            this.booNormalEnd = true;

            this.ThisClose();
        }

        #region [ボタン押下メソッド]

        /// <summary>
        /// 選択を決定するボタンを押した時のメソッド
        /// </summary>
        private void btnDecision_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sheet = spList.ActiveSheet;

            //アクティヴ行の取得
            int activeRow = sheet.ActiveRowIndex;
            int activeColumn = sheet.ActiveColumnIndex;

            // An ActiveRowIndex of -1 means no row is active, so nothing is copied and the control
            // stays open.
            if (activeRow == -1)
            {
                // 未選択の場合はエラーメッセージ
                NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "住所を選択してください。", "警告", NsMessageBoxIcon.Warning, NsMessageButtons.OK, null);
                return;
            }

            // No active column is rejected with the same warning as having no selection.
            if (activeColumn == -1)
            {
                // 列が選択されていない場合はエラーメッセージ
                NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "住所を選択してください。", "警告", NsMessageBoxIcon.Warning, NsMessageButtons.OK, null);
                return;
            }

            // タグを参照
            foreach (FarPoint.Win.Spread.Column column in sheet.Columns)
            {
                // Same tag mapping and placeholder handling as the double-click handler, using the
                // active row instead of the clicked one.
                switch (column.Tag as string)
                {
                    case "都道府県コード":
                        valuePrefCode = sheet.Cells[activeRow, column.Index].Text.toString();
                        break;
                    case "都道府県名":
                        valuePrefName = sheet.Cells[activeRow, column.Index].Text.toString();
                        break;
                    case "都道府県カナ名":
                        valuePrefNameKana = sheet.Cells[activeRow, column.Index].Text.toString();
                        break;
                    case "郵便番号":
                        valuePostNo = sheet.Cells[activeRow, column.Index].Text.toString();
                        break;
                    case "住所1":
                        valueAddress1 = sheet.Cells[activeRow, column.Index].Text.toString();
                        break;
                    case "住所2":
                        if (sheet.Cells[activeRow, column.Index].Text.toString() != "以下に掲載がない場合")
                        {
                            valueAddress2 = sheet.Cells[activeRow, column.Index].Text.toString();
                        }
                        else
                        {
                            valueAddress2 = "";
                        }
                        break;
                    case "住所カナ1":
                        valueAddressKana1 = sheet.Cells[activeRow, column.Index].Text.toString();
                        break;
                    case "住所カナ2":

                        if (sheet.Cells[activeRow, column.Index].Text.toString() != "ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ")
                        {
                            valueAddressKana2 = sheet.Cells[activeRow, column.Index].Text.toString();
                        }
                        else
                        {
                            valueAddressKana2 = "";
                        }
                        break;
                }


            }

            // Set before closing for the same reason as in the double-click handler.
            selectBtn = "1";
            this.booNormalEnd = true;

            this.ThisClose();
        }

        /// <summary>
        /// キャンセルボタンを押した時のメソッド
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel still counts as a normal end, but selectBtn "2" tells the host to ignore the
            // value fields, which are left as they were.
            selectBtn = "2";
            this.booNormalEnd = true;
            this.ThisClose();
        }

        /// <summary>
        /// 郵便番号で探すボタンを押した時のメソッド
        /// </summary>
        private async void btnSearchPostNo_Click(object sender, EventArgs e)
        {
            // Opens the child search with empty inputs.
            await searchPostNoFormSet();
        }

        /// <summary>
        /// Builds the child control, runs its search, and only then creates the hosting form. A
        /// null form means none was created; the child is then dropped unshown. The child's close
        /// event chains back here: its form always closes. On "1", its eight values are copied in
        /// and this control closes as well. On "2", only the child closes and this control stays
        /// open.
        /// </summary>
        private async Task searchPostNoFormSet(string postNo1 = "", string postNo2 = "")
        {
            NsSearchPostNo nsPostNo = new NsSearchPostNo();

            // Both postal-code parts are passed to the child's own search, and the third argument
            // is false.
            await nsPostNo.searchProcess(postNo1, postNo2, false);

            DetailForm frm = NsModalManager.Instance.CreateForm((Form)this.TopLevelControl, nsPostNo, "郵便番号で探す", 0, 0, false);

            if (frm == null)
            {
                return;
            }

            // Subscribed before Show, so a close raised from the shown form is always handled.
            nsPostNo.FormClose_Eve += (s, e) =>
            {
                frm.CloseForm(true);

                if (nsPostNo.booNormalEnd)
                {
                    switch (nsPostNo.selectBtn)
                    {
                        case "1":
                            // 子画面からの選択値を反映
                            this.valuePrefCode = nsPostNo.valuePrefCode;
                            this.valuePrefName = nsPostNo.valuePrefName;
                            this.valuePrefNameKana = nsPostNo.valuePrefNameKana;
                            this.valuePostNo = nsPostNo.valuePostNo;
                            this.valueAddress1 = nsPostNo.valueAddress1;
                            this.valueAddress2 = nsPostNo.valueAddress2;
                            this.valueAddressKana1 = nsPostNo.valueAddressKana1;
                            this.valueAddressKana2 = nsPostNo.valueAddressKana2;

                            selectBtn = "1";
                            this.booNormalEnd = true;
                            this.ThisClose();

                            break;

                        case "2":
                            break;
                    }
                }

            };
            // 親の位置を取得し、表示する場所を同じにする
            frm.StartPosition = FormStartPosition.Manual;
            // The child form is placed at this control's Parent Location. Parent must be non-null
            // here, or this line throws.
            frm.Location = this.Parent.Location;

            // Show returns at once, so this method ends before the user picks anything. The result
            // arrives only through the handler above.
            frm.Show();


        }

        /// <summary>
        /// 住所で探すボタンを押した時のメソッド
        /// </summary>
        private async void btnSearchAddr_Click(object sender, EventArgs e)
        {
            await searchAddressFormSet();
        }

        /// <summary>
        /// Same flow as searchPostNoFormSet, with the address child control and a single search
        /// string.
        /// </summary>
        private async Task searchAddressFormSet(string addr = "")
        {
            NsSearchAddress nsAddr = new NsSearchAddress();

            await nsAddr.searchProcess(addr);

            DetailForm frm = NsModalManager.Instance.CreateForm((Form)this.TopLevelControl, nsAddr, "住所で探す", 0, 0, false);

            if (frm == null)
            {
                return;
            }

            nsAddr.FormClose_Eve += (s, e) =>
            {
                frm.CloseForm(true);

                if (nsAddr.booNormalEnd)
                {
                    switch (nsAddr.selectBtn)
                    {
                        case "1":
                            // 子画面からの選択値を反映
                            this.valuePrefCode = nsAddr.valuePrefCode;
                            this.valuePrefName = nsAddr.valuePrefName;
                            this.valuePrefNameKana = nsAddr.valuePrefNameKana;
                            this.valuePostNo = nsAddr.valuePostNo;
                            this.valueAddress1 = nsAddr.valueAddress1;
                            this.valueAddress2 = nsAddr.valueAddress2;
                            this.valueAddressKana1 = nsAddr.valueAddressKana1;
                            this.valueAddressKana2 = nsAddr.valueAddressKana2;

                            selectBtn = "1";
                            this.booNormalEnd = true;
                            this.ThisClose();

                            break;

                        case "2":
                            break;
                    }
                }

            };
            // 親の位置を取得し、表示する場所を同じにする
            frm.StartPosition = FormStartPosition.Manual;
            frm.Location = this.Parent.Location;

            frm.Show();


        }

        /// <summary>
        /// 住所カナで探すボタンを押した時のメソッド
        /// </summary>
        private async void btnSearchAddrKana_Click(object sender, EventArgs e)
        {
            await searchAddressKanaFormSet();
        }

        /// <summary>
        /// Same flow again, with the kana child control and the kana search string.
        /// </summary>
        private async Task searchAddressKanaFormSet(string addrKana = "")
        {
            NsSearchAddressKana nsAddrKana = new NsSearchAddressKana();

            await nsAddrKana.searchProcess(addrKana);

            DetailForm frm = NsModalManager.Instance.CreateForm((Form)this.TopLevelControl, nsAddrKana, "住所カナで探す", 0, 0, false);

            if (frm == null)
            {
                return;
            }

            nsAddrKana.FormClose_Eve += (s, e) =>
            {
                frm.CloseForm(true);

                if (nsAddrKana.booNormalEnd)
                {
                    switch (nsAddrKana.selectBtn)
                    {
                        case "1":
                            // 子画面からの選択値を反映
                            this.valuePrefCode = nsAddrKana.valuePrefCode;
                            this.valuePrefName = nsAddrKana.valuePrefName;
                            this.valuePrefNameKana = nsAddrKana.valuePrefNameKana;
                            this.valuePostNo = nsAddrKana.valuePostNo;
                            this.valueAddress1 = nsAddrKana.valueAddress1;
                            this.valueAddress2 = nsAddrKana.valueAddress2;
                            this.valueAddressKana1 = nsAddrKana.valueAddressKana1;
                            this.valueAddressKana2 = nsAddrKana.valueAddressKana2;

                            selectBtn = "1";
                            this.booNormalEnd = true;
                            this.ThisClose();

                            break;

                        case "2":
                            break;
                    }
                }

            };
            // 親の位置を取得し、表示する場所を同じにする
            frm.StartPosition = FormStartPosition.Manual;
            frm.Location = this.Parent.Location;

            frm.Show();


        }

        #endregion
        #endregion


        #region "画面制御処理"

        #region 画面を閉じる処理


        /// <summary>
        /// 閉じる処理
        /// </summary>
        private void ThisClose()
        {
            // The event is raised only when someone has subscribed. With no subscriber nothing
            // closes, and the pick stays only in the public fields.
            if (FormClose_Eve != null)
            {
                FormClose_Eve(this, EventArgs.Empty);
            }

        }

        #endregion



        #endregion




    }
}
