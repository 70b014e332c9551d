/*
 * A user control that searches the postal code master by prefix, lists the matches in a spread
 * grid and hands the chosen row back to its host. searchProcess builds the query from the two code
 * boxes and either fills the grid or, in direct mode, returns every match in directResult without
 * touching the grid. Double-clicking a row or pressing the decision button copies that row into
 * result and the value fields through SetSearchResult. Those paths and cancel then set selectBtn
 * and booNormalEnd before raising FormClose_Eve. The host should subscribe to that event and read
 * the fields in its handler, because nothing else closes the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

using FarPoint.Win.Spread;

using GrapeCity.Win.Buttons;
using GrapeCity.Win.Common;
using GrapeCity.Win.Editors;
using Ns.Common;
using Ns.Common.Enums;
using Ns.Controls.DB.UI.Search.PostNoSearch.Controller;
using Ns.Controls.DB.UI.Search.PostNoSearch.Model;
using Galvetix.Spread;
using Ns.Spread;

namespace Galvetix.Controls.DB.UI
{
    /// <summary>
    /// 郵便番号検索共通検索クラス
    /// </summary>
    public class NsSearchPostNo : UserControl
    {
        #region コントロール定義

        /// <summary> 検索結果 </summary>
        public PostNumberSearchModel result = null;
        /// <summary>複数件の場合の検索結果 </summary>
        public List<PostNumberSearchModel> directResult = null;

        #region 返却値
        /// <summary> 都道府県コード </summary>
        public string valuePrefCode = "";

        /// <summary> 都道府県名 </summary>
        public string valuePrefName = "";

        /// <summary> 都道府県名カナ </summary>
        public string valuePrefNameKana = "";

        /// <summary> 郵便番号 </summary>
        public string valuePostNo = "";

        /// <summary>住所１</summary>
        public string valueAddress1 = "";

        /// <summary>住所２</summary>
        public string valueAddress2 = "";

        /// <summary>住所</summary>
        public string valueAddress = "";

        /// <summary>住所カナ1</summary>
        public string valueAddressKana1 = "";

        /// <summary>住所カナ2</summary>
        public string valueAddressKana2 = "";

        /// <summary>住所カナ</summary>
        public string valueAddressKana = "";
        #endregion

        /// <summary>ボタン選択区分</summary>
        public string selectBtn = "";

        /// <summary>終了区分</summary>
        public bool booNormalEnd = false;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NsSearchPostNo()
        {
            // The designer must build spList and the other controls first, because setScreenInit
            // styles spList and would fail on a null grid.
            InitializeComponent();

            // Starts the control with a fresh result model and cleared return fields, so a new
            // instance reports nothing selected.
            setScreenInit();
        }
        #endregion

        #region イベント定義
        /// <summary> 内部で生成したFormの終了ボタンのClickイベント</summary>
        public event EventHandler FormClose_Eve;

        #endregion

        #region メソッド

        #region 画面初期化
        /// <summary>
        /// 画面初期化処理
        /// </summary>
        private void setScreenInit()
        {
            // 初期化
            result = new PostNumberSearchModel();

            // booNormalEnd stays false until the decision, double-click or cancel path sets it, so
            // a host can tell that the control was closed without using any of those buttons.
            valuePrefCode = "";
            valuePrefName = "";
            valuePrefNameKana = "";
            valuePostNo = "";
            valueAddress1 = "";
            valueAddress2 = "";
            valueAddressKana1 = "";
            valueAddressKana2 = "";
            booNormalEnd = false;

            // スプレッドの列の設定
            RalraNoExtention.SetSpreadStyle(spList, true, true, false, true, false, true, true, false);
            // Row selection highlights the whole row, which matches SetSearchResult reading every
            // tagged column of one row.
            spList.ActiveSheet.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
        }
        #endregion

        #region 検索処理
        /// <summary>
        /// 検索処理
        /// </summary>
        /// <param name="postNo1">郵便番号１項目</param>
        /// <param name="postNo2">郵便番号2項目</param>
        public async Task searchProcess(string postNo1 = "", string postNo2 = "", bool direct = false)
        {
            // dt starts as an empty table rather than null, so when both boxes are blank and no
            // query runs, the later code sees zero rows instead of the error case.
            MasterController masterController = new MasterController();
            DataTable dt = new DataTable();

            // The not-found label is hidden before every search so that a message from an earlier
            // empty search does not stay on screen.
            this.lblNotData.Visible = false;

            // A non-empty argument overwrites the box text, while an empty one keeps what the user
            // typed; btnSearch_Click relies on this by passing nothing.
            if (postNo1 != "")
            {
                this.txtPostNo1.InputText = postNo1;
            }
            if (postNo2 != "")
            {
                this.txtPostNo2.InputText = postNo2;
            }
            // With both boxes blank, no query runs: direct mode sets directResult to null and the
            // grid is refilled from the empty table.
            if (this.txtPostNo1.InputText != "" || this.txtPostNo2.InputText != "")
            {
                var 命令名 = "郵便番号マスタ";
                // Selects every column plus a computed 住所 that appends 住所2 to 住所1, except when 住所2
                // holds the fixed wording, in which case only 住所1 is used.
                var 検索項目 = "*, 住所1 + CASE WHEN 住所2 = '以下に掲載がない場合' THEN '' ELSE 住所2 END AS 住所";

                // Builds the kana column in the same way, dropping 住所カナ2 when it equals its fixed
                // wording.
                検索項目 += ", 住所カナ1 + CASE WHEN 住所カナ2 = 'ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ' THEN '' ELSE 住所カナ2 END AS 住所カナ";

                // The two boxes are joined into one prefix match, for example "100" and "00" give
                // LIKE '10000%'; single quotes are doubled so that typed text cannot end the
                // string literal early.
                var 抽出条件 = "AND 郵便番号 LIKE " + "'" + NsConvert.toString(this.txtPostNo1.InputText)?.Replace("'", "''") + NsConvert.toString(this.txtPostNo2.InputText)?.Replace("'", "''") + "%'";

                var 照準点検索項目 = "郵便番号SEQ";

                // A null table is the failure signal from the controller; an empty table means the
                // query ran and found nothing.
                dt = await masterController.searchMasterListNowData(命令名, 検索項目, 抽出条件, 照準点検索項目);
                if (dt == null)
                {
                    // エラーメッセージ表示
                    NsMessageBox.ShowCustomDialog((global::System.Windows.Forms.Form)this.TopLevelControl, "予期せぬエラーが発生しました。", "エラー", NsMessageBoxIcon.Error, NsMessageButtons.OK);
                    // On failure the grid and directResult keep whatever they held before, so a
                    // caller in direct mode should not read directResult as the outcome of this
                    // call.
                    return;
                }
                else if (dt.Rows.Count <= 0)
                {
                    //検索データがなかった場合、検索データがない旨のメッセージを表示させる
                    this.lblNotData.Visible = true;
                }
            }
            // Direct mode returns the matches to the caller through directResult instead of
            // showing them, so there is no row selection and FormClose_Eve is not raised.
            if (direct)
            {
                if (dt == null || dt.Rows.Count <= 0)
                {
                    directResult = null;
                }
                else
                {
                    directResult = new List<PostNumberSearchModel>();

                    // Every row is copied into its own model; the DataRow indexer throws when a
                    // named column is absent, so the query must keep returning all eleven columns
                    // read here.
                    for (int i = 0; i <= dt.Rows.Count - 1; i++)
                    {
                        PostNumberSearchModel model = new PostNumberSearchModel();
                        model.都道府県コード = NsConvert.toString(dt.Rows[i]["都道府県コード"]);
                        model.都道府県名 = NsConvert.toString(dt.Rows[i]["都道府県名"]);
                        model.都道府県カナ名 = NsConvert.toString(dt.Rows[i]["都道府県カナ名"]);
                        model.住所1 = NsConvert.toString(dt.Rows[i]["住所1"]);
                        model.住所2 = NsConvert.toString(dt.Rows[i]["住所2"]);
                        model.住所 = NsConvert.toString(dt.Rows[i]["住所"]);
                        model.住所カナ1 = NsConvert.toString(dt.Rows[i]["住所カナ1"]);
                        model.住所カナ2 = NsConvert.toString(dt.Rows[i]["住所カナ2"]);
                        model.住所カナ = NsConvert.toString(dt.Rows[i]["住所カナ"]);
                        model.団体コード = NsConvert.toString(dt.Rows[i]["団体コード"]);
                        model.郵便番号 = NsConvert.toString(dt.Rows[i]["郵便番号"]);

                        directResult.Add(model);
                    }
                }

                // Returning here leaves the grid as it was, so a direct search does not replace
                // what the user last saw.
                return;
            }

            // スプレッドに表示
            NsSpread.SetSpreadColumnSetting(ref spList);
            NsSpread.SetSpreadData(ref spList, dt, 40);
        }
        #endregion
        #region 検索結果取得
        /// <summary>
        /// 検索結果取得
        /// </summary>
        /// <param name="row">行位置</param>
        private void SetSearchResult(int row)
        {
            // Fills result and the matching value fields from one grid row; callers must pass a
            // valid data row index.
            SheetView sheet = spList.ActiveSheet;

            // result can be set to null from outside because it is a public field, so it is
            // recreated before any of its properties are assigned.
            if (result == null)
            {
                result = new PostNumberSearchModel();
            }

            // Columns are matched by their string Tag, not by position, so reordering the grid
            // does not change the mapping; untagged columns and unknown tags are skipped.
            foreach (Column column in sheet.Columns)
            {
                string Nname = column.Tag as string;
                if (Nname != null)
                {
                    switch (Nname)
                    {
                        case "都道府県コード":
                            // Each case writes the same cell text to both the value field and the
                            // model, so the two views of the selection always agree for the
                            // columns present.
                            valuePrefCode = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            result.都道府県コード = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            break;
                        case "都道府県名":
                            valuePrefName = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            result.都道府県名 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            break;
                        case "都道府県カナ名":
                            valuePrefNameKana = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            result.都道府県カナ名 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            break;
                        case "郵便番号":
                            valuePostNo = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            result.郵便番号 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            break;
                        case "住所1":
                            valueAddress1 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            result.住所1 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            break;
                        case "住所2":

                            // The fixed wording in 住所2 is returned as an empty string, consistent
                            // with the computed 住所 column, which also leaves it out.
                            if (NsConvert.toString(sheet.Cells[row, column.Index].Text) != "以下に掲載がない場合")
                            {
                                valueAddress2 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                                result.住所2 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            }
                            else
                            {
                                valueAddress2 = "";
                                result.住所2 = "";
                            }
                            break;
                        case "住所":
                            valueAddress = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            result.住所 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            break;
                        case "住所カナ1":
                            valueAddressKana1 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            result.住所カナ1 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            break;
                        case "住所カナ2":
                            // The kana counterpart gets the same treatment: its fixed wording
                            // becomes an empty 住所カナ2.
                            if (NsConvert.toString(sheet.Cells[row, column.Index].Text) != "ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ")
                            {
                                valueAddressKana2 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                                result.住所カナ2 = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            }
                            else
                            {
                                valueAddressKana2 = "";
                                result.住所カナ2 = "";
                            }
                            break;
                        case "住所カナ":
                            valueAddressKana = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            result.住所カナ = NsConvert.toString(sheet.Cells[row, column.Index].Text);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region イベント定義

        #region ボタンイベント

        #region 検索ボタン:Click
        /// <summary>
        /// 検索ボタン:Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnSearch_Click(object sender, EventArgs e)
        {
            // Called with no arguments, so the search uses exactly what is in the two text boxes.
            await searchProcess();
        }
        #endregion
        #endregion

        #region Spreadイベント処理

        #region スプレッド CellClick:Click
        /// <summary>
        /// スプレッド CellClick:Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spBankList_CellClick(object sender, CellClickEventArgs e)
        {
            SheetView sheet = spList.ActiveSheet;

            // A header click toggles the sort: Ascending becomes Descending, and any other state,
            // including no indicator, becomes Ascending.
            if (e.ColumnHeader)
            {
                int col = e.Column;
                var sortIndicator = sheet.Columns[col].SortIndicator == FarPoint.Win.Spread.Model.SortIndicator.Ascending ? FarPoint.Win.Spread.Model.SortIndicator.Descending : FarPoint.Win.Spread.Model.SortIndicator.Ascending;
                NsSpread.setSpreadColumnSort(ref spList, new Dictionary<int, FarPoint.Win.Spread.Model.SortIndicator>{
                    {
                        col,
                        sortIndicator
                    }
                });
                // Cancelling stops the grid's own header click handling, so only the sort applied
                // above takes effect.
                e.Cancel = true;
            }
        }
        #endregion

        #region スプレッド CellDoubleClick:Click
        /// <summary>
        /// スプレッド CellDoubleClick:Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spBankList_CellDoubleClick(object sender, CellClickEventArgs e)
        {
            SheetView sheet = spList.ActiveSheet;

            // A double-click on a header is cancelled and picks nothing, so a sort click cannot
            // also close the control.
            if (e.ColumnHeader) { e.Cancel = true; return; }
            // Negative indices mean the click was outside the data cells and are ignored.
            if (e.Row < 0 || e.Column < 0) { return; }

            // The selection and flags are set before ThisClose raises the event, so the host's
            // handler already sees the chosen row.
            SetSearchResult(e.Row);

            selectBtn = "1";
            booNormalEnd = true;

            // 画面を閉じる
            ThisClose();
        }
        #endregion

        #endregion

        #region 操作ボタンイベント

        /// <summary>
        /// 決定ボタン:Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDecision_Click(object sender, EventArgs e)
        {
            SheetView sheet = spList.ActiveSheet;

            // The active cell is used rather than the click position; an index of -1 on either
            // axis means nothing is active.
            var 行数 = sheet.ActiveRowIndex;
            var 列数 = sheet.ActiveColumnIndex;

            // Without an active row there is nothing to copy, so the user is warned and the
            // control stays open.
            if (行数 == -1)
            {
                //行を選択してないときメッセージを表示
                Ns.Controls.NsMessageBox.ShowCustomDialog((global::System.Windows.Forms.Form)this.TopLevelControl, "住所を選択してください。", "警告", NsMessageBoxIcon.Warning, NsMessageButtons.OK);
                return;
            }
            else if (列数 == -1)
            {
                //行を選択してないときメッセージを表示
                Ns.Controls.NsMessageBox.ShowCustomDialog((global::System.Windows.Forms.Form)this.TopLevelControl, "住所を選択してください。", "警告", NsMessageBoxIcon.Warning, NsMessageButtons.OK);
                // A missing active column is treated the same way as a missing row: the same
                // warning is shown and nothing is returned.
                return;
            }
            else
            {
                // Same path as a double-click: fill the result, mark selectBtn "1", then close.
                SetSearchResult(行数);
                selectBtn = "1";
                booNormalEnd = true;

                // 画面を閉じる
                ThisClose();
            }
        }
        #endregion

        #region キャンセルボタン:Click
        /// <summary>
        /// キャンセルボタン:Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel also sets booNormalEnd to true, so the host must check selectBtn ("2" here,
            // "1" for a choice) to tell the two apart; result and the value fields are left
            // untouched.
            selectBtn = "2";
            booNormalEnd = true;

            // 画面を閉じる
            ThisClose();
        }
        #endregion

        #endregion

        #region 共通処理

        #region 終了処理
        /// <summary>
        /// 終了処理
        /// </summary>
        private void ThisClose()
        {
            // メインフォーム（呼出元）にCloseイベントを伝える
            FormClose_Eve?.Invoke(this, System.EventArgs.Empty);
        }
        #endregion

        #endregion

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-created controls: the search boxes and button sit in the top split panel and
        /// spList in the bottom one, while the decision and cancel buttons are anchored beneath the
        /// split container.
        /// </summary>
        private System.Windows.Forms.Panel pnlWrapper;
        private GcLabel gcLabel1;
        private RalraNo spList;
        private ucButton btnSearch;
        private System.Windows.Forms.Panel pnlSearch;
        private RoundedPanel pnlRoundedSearch;
        private System.Windows.Forms.SplitContainer spContainer;
        private ucTextBox txtPostNo1;
        private GcShortcut gcShortcut1;
        private ucTextBox txtPostNo2;
        private GcLabel lblHyphen;
        private SheetView spList_Sheet1;
        private ucButton btnCancel;
        private ucButton btnDecision;
        private GcLabel lblNotData;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // Only components is disposed explicitly; child controls are released through
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NsSearchPostNo));
            this.pnlWrapper = new System.Windows.Forms.Panel();
            this.btnCancel = new ucButton();
            this.btnDecision = new ucButton();
            this.spContainer = new System.Windows.Forms.SplitContainer();
            this.pnlRoundedSearch = new RoundedPanel();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.lblNotData = new GcLabel();
            this.txtPostNo2 = new ucTextBox();
            this.lblHyphen = new GcLabel();
            this.txtPostNo1 = new ucTextBox();
            this.gcLabel1 = new GcLabel();
            this.btnSearch = new ucButton();
            this.spList = new RalraNo(LegacyBehaviors.None, resources.GetObject("spContainer.Panel2.Controls"));
            this.spList_Sheet1 = this.spList.GetSheet(0);
            this.gcShortcut1 = new GcShortcut(this.components);
            this.pnlWrapper.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spContainer)).BeginInit();
            this.spContainer.Panel1.SuspendLayout();
            this.spContainer.Panel2.SuspendLayout();
            this.spContainer.SuspendLayout();
            this.pnlRoundedSearch.SuspendLayout();
            this.pnlSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spList)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlWrapper
            // 
            this.pnlWrapper.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pnlWrapper.BackColor = Color.White;
            this.pnlWrapper.Controls.Add(this.btnCancel);
            this.pnlWrapper.Controls.Add(this.btnDecision);
            this.pnlWrapper.Controls.Add(this.spContainer);
            this.pnlWrapper.Location = new Point(0, 0);
            this.pnlWrapper.Name = "pnlWrapper";
            this.pnlWrapper.Size = new Size(750, 550);
            this.pnlWrapper.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnCancel.ApplyStyle = ucButton.ButtonStyle.Normal;
            this.btnCancel.AutoShrink = true;
            this.btnCancel.BackColorSet.Disable = SystemColors.ControlDark;
            this.btnCancel.BackColorSet.Hover = Color.FromArgb(240, 243, 250);
            this.btnCancel.BackColorSet.Normal = Color.White;
            this.btnCancel.BackColorSet.Selected = Color.FromArgb(200, 212, 235);
            this.btnCancel.BorderColorSet.Disable = SystemColors.ControlDark;
            this.btnCancel.BorderColorSet.Hover = Color.FromArgb(115, 159, 238);
            this.btnCancel.BorderColorSet.Normal = Color.LightGray;
            this.btnCancel.BorderColorSet.Selected = Color.FromArgb(115, 159, 238);
            this.btnCancel.BtnBorder = true;
            this.btnCancel.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnCancel.DebugDisable = true;
            this.btnCancel.DialogResult = DialogResult.None;
            this.btnCancel.EnableIcon = false;
            this.btnCancel.EnableTitle = true;
            this.btnCancel.IconColorSet.Disable = Color.Gray;
            this.btnCancel.IconColorSet.Hover = Color.Empty;
            this.btnCancel.IconColorSet.Normal = Color.FromArgb(65, 109, 191);
            this.btnCancel.IconColorSet.Selected = Color.Empty;
            this.btnCancel.IconKey = IconKey.None;
            this.btnCancel.IconSize = new Size(20, 20);
            this.btnCancel.IconTextSpace = 0;
            this.btnCancel.Location = new Point(195, 510);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Pushable = true;
            this.btnCancel.Shortcut = Keys.None;
            this.btnCancel.Size = new Size(120, 30);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Title = "キャンセル";
            this.btnCancel.TitleColorSet.Disable = Color.Gray;
            this.btnCancel.TitleColorSet.Hover = Color.Empty;
            this.btnCancel.TitleColorSet.Normal = Color.Black;
            this.btnCancel.TitleColorSet.Selected = Color.Empty;
            this.btnCancel.TitleFont = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.TitleHAlign = TextHAlign.Center;
            this.btnCancel.TitleVAlign = TextVAlign.Middle;
            this.btnCancel.ToolTipMessage = "";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnDecision
            // 
            this.btnDecision.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnDecision.ApplyStyle = ucButton.ButtonStyle.Primary;
            this.btnDecision.AutoShrink = true;
            this.btnDecision.BackColorSet.Disable = Color.FromArgb(35, 37, 65);
            this.btnDecision.BackColorSet.Hover = Color.FromArgb(54, 91, 160);
            this.btnDecision.BackColorSet.Normal = Color.FromArgb(65, 109, 191);
            this.btnDecision.BackColorSet.Selected = Color.FromArgb(42, 73, 130);
            this.btnDecision.BorderColorSet.Disable = Color.Black;
            this.btnDecision.BorderColorSet.Hover = Color.Black;
            this.btnDecision.BorderColorSet.Normal = Color.FromArgb(65, 109, 191);
            this.btnDecision.BorderColorSet.Selected = Color.FromArgb(200, 212, 235);
            this.btnDecision.BtnBorder = true;
            this.btnDecision.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnDecision.DebugDisable = true;
            this.btnDecision.DialogResult = DialogResult.None;
            this.btnDecision.EnableIcon = false;
            this.btnDecision.EnableTitle = true;
            this.btnDecision.IconColorSet.Disable = Color.Gray;
            this.btnDecision.IconColorSet.Hover = Color.Empty;
            this.btnDecision.IconColorSet.Normal = Color.White;
            this.btnDecision.IconColorSet.Selected = Color.Empty;
            this.btnDecision.IconKey = IconKey.None;
            this.btnDecision.IconSize = new Size(20, 20);
            this.btnDecision.IconTextSpace = 0;
            this.btnDecision.Location = new Point(35, 510);
            this.btnDecision.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.btnDecision.Name = "btnDecision";
            this.btnDecision.Pushable = true;
            this.btnDecision.Shortcut = Keys.None;
            this.btnDecision.Size = new Size(150, 30);
            this.btnDecision.TabIndex = 10;
            this.btnDecision.Title = "選択を決定する";
            this.btnDecision.TitleColorSet.Disable = SystemColors.GrayText;
            this.btnDecision.TitleColorSet.Hover = Color.Empty;
            this.btnDecision.TitleColorSet.Normal = Color.White;
            this.btnDecision.TitleColorSet.Selected = Color.Empty;
            this.btnDecision.TitleFont = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnDecision.TitleHAlign = TextHAlign.Center;
            this.btnDecision.TitleVAlign = TextVAlign.Middle;
            this.btnDecision.ToolTipMessage = "";
            this.btnDecision.Click += new EventHandler(this.btnDecision_Click);
            // 
            // spContainer
            // 
            this.spContainer.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.spContainer.FixedPanel = FixedPanel.Panel1;
            this.spContainer.Location = new Point(0, 14);
            this.spContainer.Name = "spContainer";
            this.spContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spContainer.Panel1
            // 
            this.spContainer.Panel1.Controls.Add(this.pnlRoundedSearch);
            // 
            // spContainer.Panel2
            // 
            this.spContainer.Panel2.Controls.Add(this.spList);
            this.spContainer.Size = new Size(750, 488);
            this.spContainer.SplitterDistance = 82;
            this.spContainer.TabIndex = 9;
            this.spContainer.TabStop = false;
            // 
            // pnlRoundedSearch
            // 
            this.pnlRoundedSearch.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pnlRoundedSearch.BorderColor = Color.LightGray;
            this.pnlRoundedSearch.BorderThin = 1;
            this.pnlRoundedSearch.Controls.Add(this.pnlSearch);
            this.pnlRoundedSearch.CornerRadius = 3;
            this.pnlRoundedSearch.Location = new Point(35, 4);
            this.pnlRoundedSearch.Name = "pnlRoundedSearch";
            this.pnlRoundedSearch.Size = new Size(681, 73);
            this.pnlRoundedSearch.TabIndex = 8;
            // 
            // pnlSearch
            // 
            this.pnlSearch.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pnlSearch.BackColor = Color.WhiteSmoke;
            this.pnlSearch.Controls.Add(this.lblNotData);
            this.pnlSearch.Controls.Add(this.txtPostNo2);
            this.pnlSearch.Controls.Add(this.lblHyphen);
            this.pnlSearch.Controls.Add(this.txtPostNo1);
            this.pnlSearch.Controls.Add(this.gcLabel1);
            this.pnlSearch.Controls.Add(this.btnSearch);
            this.pnlSearch.Location = new Point(1, 1);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new Size(679, 71);
            this.pnlSearch.TabIndex = 0;
            // 
            // lblNotData
            // 
            this.lblNotData.AutoShrink = true;
            this.lblNotData.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblNotData.ForeColor = Color.Red;
            this.lblNotData.Location = new Point(463, 26);
            this.lblNotData.Name = "lblNotData";
            this.lblNotData.Size = new Size(202, 23);
            this.lblNotData.TabIndex = 9;
            this.lblNotData.Text = "該当の郵便番号はありません。";
            this.lblNotData.TextHAlign = TextHAlign.Right;
            this.lblNotData.TextVAlign = TextVAlign.Middle;
            this.lblNotData.Visible = false;
            // 
            // txtPostNo2
            // 
            this.txtPostNo2.AllowDataCheck = true;
            this.txtPostNo2.AllowNextBackShortCut = true;
            this.txtPostNo2.AllowSpace = AllowSpace.Both;
            this.txtPostNo2.AllowToolTip = true;
            this.txtPostNo2.BgColor = Color.White;
            this.txtPostNo2.Border = true;
            this.txtPostNo2.BorderColor = Color.LightGray;
            this.txtPostNo2.CaretHide = false;
            this.txtPostNo2.Disable = false;
            this.txtPostNo2.ErrorMessageShow = true;
            this.txtPostNo2.ErrorMsgFontSize = 0;
            this.txtPostNo2.ExitOnLastChar = true;
            this.txtPostNo2.HelpId = "CMN010_002";
            this.txtPostNo2.HighlightText = true;
            this.txtPostNo2.ImeMode = ImeMode.Off;
            this.txtPostNo2.InputText = "";
            this.txtPostNo2.InputTextFormat = "9";
            this.txtPostNo2.LineSpace = 0;
            this.txtPostNo2.Location = new Point(157, 21);
            this.txtPostNo2.Mandatory = false;
            this.txtPostNo2.Margin = new System.Windows.Forms.Padding(0);
            this.txtPostNo2.MaxLength = 4;
            this.txtPostNo2.MaxLengthUnit = LengthUnit.Char;
            this.txtPostNo2.MultiRow = false;
            this.txtPostNo2.Name = "txtPostNo2";
            this.txtPostNo2.PlaceHolderShow = false;
            this.txtPostNo2.PlaceHolderText = "";
            this.txtPostNo2.ReadOnly = false;
            this.txtPostNo2.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtPostNo2.SelectionLength = 0;
            this.txtPostNo2.SelectionStart = 0;
            this.txtPostNo2.Size = new Size(54, 30);
            this.txtPostNo2.TabIndex = 8;
            this.txtPostNo2.TextAlignment = ContentAlignment.MiddleLeft;
            this.txtPostNo2.ToolTipMessage = "";
            // 
            // lblHyphen
            // 
            this.lblHyphen.AutoShrink = true;
            this.lblHyphen.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblHyphen.Location = new Point(139, 26);
            this.lblHyphen.Name = "lblHyphen";
            this.lblHyphen.Size = new Size(15, 23);
            this.lblHyphen.TabIndex = 7;
            this.lblHyphen.Text = "-";
            this.lblHyphen.TextHAlign = TextHAlign.Center;
            this.lblHyphen.TextVAlign = TextVAlign.Middle;
            // 
            // txtPostNo1
            // 
            this.txtPostNo1.AllowDataCheck = true;
            this.txtPostNo1.AllowNextBackShortCut = true;
            this.txtPostNo1.AllowSpace = AllowSpace.Both;
            this.txtPostNo1.AllowToolTip = true;
            this.txtPostNo1.BgColor = Color.White;
            this.txtPostNo1.Border = true;
            this.txtPostNo1.BorderColor = Color.LightGray;
            this.txtPostNo1.CaretHide = false;
            this.txtPostNo1.Disable = false;
            this.txtPostNo1.ErrorMessageShow = true;
            this.txtPostNo1.ErrorMsgFontSize = 0;
            this.txtPostNo1.ExitOnLastChar = true;
            this.txtPostNo1.HelpId = "CMN010_001";
            this.txtPostNo1.HighlightText = true;
            this.txtPostNo1.ImeMode = ImeMode.Off;
            this.txtPostNo1.InputText = "";
            this.txtPostNo1.InputTextFormat = "9";
            this.txtPostNo1.LineSpace = 0;
            this.txtPostNo1.Location = new Point(92, 21);
            this.txtPostNo1.Mandatory = false;
            this.txtPostNo1.Margin = new System.Windows.Forms.Padding(0);
            this.txtPostNo1.MaxLength = 3;
            this.txtPostNo1.MaxLengthUnit = LengthUnit.Char;
            this.txtPostNo1.MultiRow = false;
            this.txtPostNo1.Name = "txtPostNo1";
            this.txtPostNo1.PlaceHolderShow = false;
            this.txtPostNo1.PlaceHolderText = "";
            this.txtPostNo1.ReadOnly = false;
            this.txtPostNo1.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtPostNo1.SelectionLength = 0;
            this.txtPostNo1.SelectionStart = 0;
            this.txtPostNo1.Size = new Size(44, 30);
            this.txtPostNo1.TabIndex = 6;
            this.txtPostNo1.TextAlignment = ContentAlignment.MiddleLeft;
            this.txtPostNo1.ToolTipMessage = "";
            // 
            // gcLabel1
            // 
            this.gcLabel1.AutoShrink = true;
            this.gcLabel1.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.gcLabel1.Location = new Point(15, 24);
            this.gcLabel1.Name = "gcLabel1";
            this.gcLabel1.Size = new Size(80, 29);
            this.gcLabel1.TabIndex = 0;
            this.gcLabel1.Text = "郵便番号";
            this.gcLabel1.TextHAlign = TextHAlign.Left;
            this.gcLabel1.TextVAlign = TextVAlign.Middle;
            // 
            // btnSearch
            // 
            this.btnSearch.ApplyStyle = ucButton.ButtonStyle.Primary;
            this.btnSearch.AutoShrink = true;
            this.btnSearch.BackColorSet.Disable = Color.FromArgb(35, 37, 65);
            this.btnSearch.BackColorSet.Hover = Color.FromArgb(54, 91, 160);
            this.btnSearch.BackColorSet.Normal = Color.FromArgb(65, 109, 191);
            this.btnSearch.BackColorSet.Selected = Color.FromArgb(42, 73, 130);
            this.btnSearch.BorderColorSet.Disable = Color.Black;
            this.btnSearch.BorderColorSet.Hover = Color.Black;
            this.btnSearch.BorderColorSet.Normal = Color.FromArgb(65, 109, 191);
            this.btnSearch.BorderColorSet.Selected = Color.FromArgb(200, 212, 235);
            this.btnSearch.BtnBorder = true;
            this.btnSearch.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnSearch.DebugDisable = true;
            this.btnSearch.DialogResult = DialogResult.None;
            this.btnSearch.EnableIcon = true;
            this.btnSearch.EnableTitle = true;
            this.btnSearch.IconColorSet.Disable = Color.Gray;
            this.btnSearch.IconColorSet.Hover = Color.Empty;
            this.btnSearch.IconColorSet.Normal = Color.White;
            this.btnSearch.IconColorSet.Selected = Color.Empty;
            this.btnSearch.IconKey = IconKey.Search;
            this.btnSearch.IconSize = new Size(20, 20);
            this.btnSearch.IconTextSpace = 0;
            this.btnSearch.Location = new Point(231, 21);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Pushable = true;
            this.btnSearch.Shortcut = Keys.None;
            this.btnSearch.Size = new Size(80, 30);
            this.btnSearch.TabIndex = 5;
            this.btnSearch.Title = "検索";
            this.btnSearch.TitleColorSet.Disable = SystemColors.GrayText;
            this.btnSearch.TitleColorSet.Hover = Color.Empty;
            this.btnSearch.TitleColorSet.Normal = Color.White;
            this.btnSearch.TitleColorSet.Selected = Color.Empty;
            this.btnSearch.TitleFont = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnSearch.TitleHAlign = TextHAlign.Center;
            this.btnSearch.TitleVAlign = TextVAlign.Middle;
            this.btnSearch.ToolTipMessage = "";
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            // 
            // spList
            // 
            this.spList.AccessibleDescription = "spList, Sheet1, Row 0, Column 0";
            this.spList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.spList.Font = new Font("ＭＳ Ｐゴシック", 11F);
            this.spList.Location = new Point(0, 0);
            this.spList.Name = "spList";
            this.spList.Size = new Size(750, 402);
            this.spList.TabIndex = 4;
            this.spList.TabStop = false;
            this.spList.CellClick += new CellClickEventHandler(this.spBankList_CellClick);
            this.spList.CellDoubleClick += new CellClickEventHandler(this.spBankList_CellDoubleClick);
            // 
            // NsSearchPostNo
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlWrapper);
            this.Name = "NsSearchPostNo";
            this.Size = new Size(750, 550);
            this.pnlWrapper.ResumeLayout(false);
            this.spContainer.Panel1.ResumeLayout(false);
            this.spContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spContainer)).EndInit();
            this.spContainer.ResumeLayout(false);
            this.pnlRoundedSearch.ResumeLayout(false);
            this.pnlSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spList)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
