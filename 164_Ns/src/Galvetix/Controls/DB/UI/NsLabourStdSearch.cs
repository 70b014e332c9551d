/*
 * A user control for picking a labour standards inspection office. The grid stays empty until
 * setScreen is awaited or the search button is pressed. setScreen fills the prefecture combo from
 * the prefecture master, can preselect a prefecture, and then runs searchProcess. searchProcess
 * queries the office master for the chosen prefecture, narrows the rows by the name text and loads
 * them into spList. A double-click on a data row copies four tagged cells into the public fields,
 * sets booNormalEnd and raises spDoubleClick_FormClose_Eve so the host can read the result.
 */
using Microsoft.VisualBasic;
using Ns.Common;
using Ns.Common.Enums;
using Galvetix.Spread;
using System.Data;
using Ns.Spread;

namespace Galvetix.Controls.DB.UI
{
    public class NsLabourStdSearch : UserControl
    {
        #region Public 変数
        /// <summary>
        /// These stay empty strings until a data row is double-clicked. The host reads them after
        /// the close event fires.
        /// </summary>
        public string valuePrefCode;
        public string valuePrefName;
        public string valueLabourStdCode;
        public string valueLabourStdName;

        /// <summary>
        /// This is set to true only by a row double-click, so the host can tell a real selection
        /// from a close without one.
        /// </summary>
        public bool booNormalEnd;

        /// <summary>
        /// Raised by ThisClose once the selection fields and booNormalEnd are set, so a handler can
        /// read them.
        /// </summary>
        public event EventHandler spDoubleClick_FormClose_Eve;
        #endregion

        #region Private 変数
        /// <summary>
        /// Holds the prefecture rows bound to cmbPref in setScreen. searchProcess declares its own
        /// local table of the same name and never touches this one.
        /// </summary>
        DataTable dtTodoFuKen = new DataTable();
        #endregion

        #region コントロール
        private System.ComponentModel.IContainer components;
        private Panel pnlWrapper;
        private ucTextBox txtLabourStdName;
        private GrapeCity.Win.Buttons.GcLabel gcLabel1;
        private FarPoint.Win.Spread.RalraNo spList;
        private ucButton btnSearch;
        private Panel pnlSearch;
        private RoundedPanel pnlRoundedSearch;
        private SplitContainer spContainer;
        private ucComboBox cmbPref;
        private GrapeCity.Win.Buttons.GcLabel gcLabel2;
        private FarPoint.Win.Spread.SheetView spList_Sheet1;
        #endregion

        #region 画面初期化
        /// <summary>
        /// 画面初期化
        /// </summary>
        public NsLabourStdSearch()
        {
            // モジュールが初期化される
            InitializeComponent();

            // 画面を初期化する
            setScreenInit();
        }

        /// <summary>
        /// 画面を初期化する
        /// </summary>
        private void setScreenInit()
        {
            // Clears the result fields so a new control reports no selection.
            valuePrefCode = "";
            valuePrefName = "";
            valueLabourStdCode = "";
            valueLabourStdName = "";
            booNormalEnd = false;

            // その余は以下に追加
            spList.SetSpreadStyle(true, true, false, true, false, true, true, false);
            
            // Whole-row selection highlights the row whose values a double-click will copy.
            spList.ActiveSheet.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
        }
        #endregion

        #region 画面初期化　※検索パラメータがある場合
        /// <summary>
        /// 画面初期化　※検索パラメータがある場合
        /// </summary>
        public async Task setScreen(string prefCode = "")
        {
            // 都道府県マスタから値を取得する
            dtTodoFuKen = await new Ns.Controls.DB.UI.Search.LabourStdSearch.Controller.MasterController().searchMasterListNowData("都道府県マスタ", "都道府県コード, 都道府県名",
                                                                                              "", "CAST(都道府県コード AS INT)");
            // コンボボックスに表示する
            cmbPref.ShowControl(dtTodoFuKen);
            // A code is applied only when it is non-empty, so the search that follows filters by
            // it.
            if (prefCode != "") cmbPref.SelectValue = NsConvert.toString(prefCode);

            // 処理
            await searchProcess();
        }
        #endregion

        #region 検索処理
        /// <summary>
        /// 検索処理
        /// </summary>
        private async Task searchProcess()
        {
            // 検索
            Ns.Controls.DB.UI.Search.LabourStdSearch.Model.MasterModel masterModel = new Ns.Controls.DB.UI.Search.LabourStdSearch.Model.MasterModel();
            Ns.Controls.DB.UI.Search.LabourStdSearch.Controller.MasterController masterController = new Ns.Controls.DB.UI.Search.LabourStdSearch.Controller.MasterController();
            // This local table hides the field, so the prefecture list stays as setScreen loaded
            // it.
            DataTable dtTodoFuKen = new();

            // The code selected in the combo becomes the filter on the model passed to the query.
            masterModel.都道府県コード = NsConvert.toString(cmbPref.SelectValue);

            // Office rows (A) are joined to prefecture names (B). The CAST orders by numeric code,
            // so "10" comes after "9" instead of after "1".
            dtTodoFuKen = await masterController.searchMasterListJoinPref(masterModel, "労働基準監督署マスタ", "A.*, B.都道府県名", "", "CAST(A.監督署コード AS INT)");

            // A null result is treated as a failure: an error dialog is shown and the method
            // returns without touching the grid.
            if (dtTodoFuKen == null)
            {
                NsMessageBox.ShowCustomDialog(
                        (Form)this.TopLevelControl,
                        "予期せぬエラーが発生しました。",
                        "エラー",
                        NsMessageBoxIcon.Error,
                        NsMessageButtons.OK);
                return;
            }

            // The name text filters only the 監督署名称 column, on the rows already fetched.
            List<string> fuzzyColumns = new List<string>() { "監督署名称" };
            dtTodoFuKen = NsSpread.SearchFuzzy(dtTodoFuKen, fuzzyColumns, NsConvert.toString(txtLabourStdName.InputText));

            // スプレッドを初期化
            NsSpread.SetSpreadColumnSetting(ref spList);

            // スプレッドに表示する
            NsSpread.SetSpreadData(ref spList, dtTodoFuKen, 40);
        }
        #endregion

        #region イベント
        /// <summary>
        /// 検索ボタン押下
        /// </summary>
        private async void btnSearch_Click(object sender, EventArgs e)
        {
            // Searches again with the current combo and text values.
            await searchProcess();
        }

        /// <summary>
        /// 列ヘッダクリックで並び替え
        /// </summary>
        private void spBankList_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            FarPoint.Win.Spread.SheetView sheet = spList.ActiveSheet;
            // Only header clicks sort. An Ascending indicator flips to Descending, and any other
            // state becomes Ascending.
            if (e.ColumnHeader)
            {
                int column = e.Column;
                FarPoint.Win.Spread.Model.SortIndicator sortIndicator =
                    sheet.Columns[column].SortIndicator == FarPoint.Win.Spread.Model.SortIndicator.Ascending
                        ? FarPoint.Win.Spread.Model.SortIndicator.Descending
                        : FarPoint.Win.Spread.Model.SortIndicator.Ascending;
                // Only the clicked column is passed, so the sort uses that single key.
                NsSpread.setSpreadColumnSort(ref spList, new Dictionary<int, FarPoint.Win.Spread.Model.SortIndicator>() { { column, sortIndicator } });
                // Cancelling stops the grid's own click handling after the custom sort.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 行ダブルクリックで選択
        /// </summary>
        private void spBankList_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            FarPoint.Win.Spread.SheetView sheet = spList.ActiveSheet;
            // A double-click on a header is cancelled and selects nothing.
            if (e.ColumnHeader)
            {
                e.Cancel = true;
                return;
            }
            // Negative indexes mean the click landed outside the data cells.
            if (e.Row < 0 || e.Column < 0)
            {
                return;
            }

            // Cells are found by column Tag rather than position. Untagged columns are skipped,
            // and a missing tag leaves that field at its previous value.
            foreach (FarPoint.Win.Spread.Column column in sheet.Columns)
            {
                switch (column.Tag as string)
                {
                    case "都道府県コード":
                        valuePrefCode = NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
                        break;
                    case "都道府県名":
                        valuePrefName = NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
                        break;
                    case "監督署コード":
                        valueLabourStdCode = NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
                        break;
                    case "監督署名称":
                        valueLabourStdName = NsConvert.toString(sheet.Cells[e.Row, column.Index].Text);
                        break;
                }
            }

            // The flag is set before the event is raised so handlers see it.
            booNormalEnd = true;
            ThisClose();
        }

        /// <summary>
        /// 画面を閉じる
        /// </summary>
        private void ThisClose()
        {
            // With no subscriber nothing happens and the control stays open.
            spDoubleClick_FormClose_Eve?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region コンポーネント
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Panel1 of spContainer is fixed, so on resize the 132-pixel search area keeps its height
        /// and the grid takes the change.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NsLabourStdSearch));
            pnlWrapper = new Panel();
            spContainer = new SplitContainer();
            pnlRoundedSearch = new RoundedPanel();
            pnlSearch = new Panel();
            txtLabourStdName = new ucTextBox();
            gcLabel2 = new GrapeCity.Win.Buttons.GcLabel();
            cmbPref = new ucComboBox();
            gcLabel1 = new GrapeCity.Win.Buttons.GcLabel();
            btnSearch = new ucButton();
            spList = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("spContainer.Panel2.Controls"));
            spList_Sheet1 = spList.GetSheet(0);
            pnlWrapper.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)spContainer).BeginInit();
            spContainer.Panel1.SuspendLayout();
            spContainer.Panel2.SuspendLayout();
            spContainer.SuspendLayout();
            pnlRoundedSearch.SuspendLayout();
            pnlSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)spList).BeginInit();
            SuspendLayout();
            // 
            // pnlWrapper
            // 
            pnlWrapper.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlWrapper.BackColor = Color.White;
            pnlWrapper.Controls.Add(spContainer);
            pnlWrapper.Location = new Point(0, 0);
            pnlWrapper.Name = "pnlWrapper";
            pnlWrapper.Size = new Size(750, 550);
            pnlWrapper.TabIndex = 0;
            // 
            // spContainer
            // 
            spContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            spContainer.FixedPanel = FixedPanel.Panel1;
            spContainer.Location = new Point(0, 14);
            spContainer.Name = "spContainer";
            spContainer.Orientation = Orientation.Horizontal;
            spContainer.Panel1.Controls.Add(pnlRoundedSearch);
            spContainer.Panel2.Controls.Add(spList);
            spContainer.Size = new Size(750, 536);
            spContainer.SplitterDistance = 132;
            spContainer.TabIndex = 9;
            spContainer.TabStop = false;
            // 
            // pnlRoundedSearch
            // 
            pnlRoundedSearch.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlRoundedSearch.BorderColor = Color.LightGray;
            pnlRoundedSearch.BorderThin = 1;
            pnlRoundedSearch.Controls.Add(pnlSearch);
            pnlRoundedSearch.CornerRadius = 3;
            pnlRoundedSearch.Location = new Point(35, 4);
            pnlRoundedSearch.Name = "pnlRoundedSearch";
            pnlRoundedSearch.Size = new Size(681, 123);
            pnlRoundedSearch.TabIndex = 8;
            // 
            // pnlSearch
            // 
            pnlSearch.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlSearch.BackColor = Color.WhiteSmoke;
            pnlSearch.Controls.Add(txtLabourStdName);
            pnlSearch.Controls.Add(gcLabel2);
            pnlSearch.Controls.Add(cmbPref);
            pnlSearch.Controls.Add(gcLabel1);
            pnlSearch.Controls.Add(btnSearch);
            pnlSearch.Location = new Point(1, 1);
            pnlSearch.Name = "pnlSearch";
            pnlSearch.Size = new Size(679, 121);
            pnlSearch.TabIndex = 0;
            // 
            // txtLabourStdName
            // 
            txtLabourStdName.AllowDataCheck = true;
            txtLabourStdName.AllowNextBackShortCut = true;
            txtLabourStdName.AllowSpace = GrapeCity.Win.Editors.AllowSpace.Both;
            txtLabourStdName.AllowToolTip = true;
            txtLabourStdName.BgColor = Color.White;
            txtLabourStdName.Border = true;
            txtLabourStdName.BorderColor = Color.LightGray;
            txtLabourStdName.CaretHide = false;
            txtLabourStdName.Disable = false;
            txtLabourStdName.ErrorMessageShow = true;
            txtLabourStdName.ErrorMsgFontSize = 0;
            txtLabourStdName.ExitOnLastChar = true;
            txtLabourStdName.HelpId = "CMN005_002";
            txtLabourStdName.HighlightText = true;
            txtLabourStdName.ImeMode = ImeMode.Hiragana;
            txtLabourStdName.InputText = "";
            txtLabourStdName.InputTextFormat = "";
            txtLabourStdName.LineSpace = 0;
            txtLabourStdName.Location = new Point(118, 70);
            txtLabourStdName.Mandatory = false;
            txtLabourStdName.Margin = new Padding(0);
            txtLabourStdName.MaxLength = 100;
            txtLabourStdName.MaxLengthUnit = GrapeCity.Win.Editors.LengthUnit.Char;
            txtLabourStdName.MultiRow = false;
            txtLabourStdName.Name = "txtLabourStdName";
            txtLabourStdName.PlaceHolderShow = false;
            txtLabourStdName.PlaceHolderText = "";
            txtLabourStdName.ReadOnly = false;
            txtLabourStdName.ScrollBars = ScrollBars.None;
            txtLabourStdName.SelectionLength = 0;
            txtLabourStdName.SelectionStart = 0;
            txtLabourStdName.Size = new Size(180, 30);
            txtLabourStdName.TabIndex = 1;
            txtLabourStdName.TextAlignment = ContentAlignment.MiddleLeft;
            txtLabourStdName.ToolTipMessage = "";
            // 
            // gcLabel2
            // 
            gcLabel2.AutoShrink = true;
            gcLabel2.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, 128);
            gcLabel2.Location = new Point(15, 73);
            gcLabel2.Name = "gcLabel2";
            gcLabel2.Size = new Size(100, 29);
            gcLabel2.TabIndex = 7;
            gcLabel2.Text = "監督署名称";
            gcLabel2.TextHAlign = GrapeCity.Win.Common.TextHAlign.Left;
            gcLabel2.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // cmbPref
            // 
            cmbPref.AllowNextBackShortCut = true;
            cmbPref.BgColor = Color.White;
            cmbPref.Border = true;
            cmbPref.BorderColor = Color.LightGray;
            cmbPref.DDLStyle = ComboBoxStyle.DropDownList;
            cmbPref.Disable = false;
            cmbPref.ErrorMessageShow = true;
            cmbPref.ErrorMsgFontSize = 0;
            cmbPref.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, 128);
            cmbPref.HelpId = "CMN005_001";
            cmbPref.HighlightText = true;
            cmbPref.ListHeaderShow = false;
            cmbPref.Location = new Point(118, 23);
            cmbPref.Mandatory = false;
            cmbPref.Margin = new Padding(0);
            cmbPref.MultiColumnDispIndex = "1";
            cmbPref.MultiColumnSeparator = ":";
            cmbPref.Name = "cmbPref";
            cmbPref.PlaceHolderShow = false;
            cmbPref.PlaceHolderText = "";
            cmbPref.SelectIndex = -1;
            cmbPref.SelectText = "";
            cmbPref.SelectValue = "";
            cmbPref.ShowColumn = 0;
            cmbPref.Size = new Size(100, 30);
            cmbPref.SpinOnWheel = false;
            cmbPref.TabIndex = 0;
            cmbPref.ToolTipMessage = "";
            // 
            // gcLabel1
            // 
            gcLabel1.AutoShrink = true;
            gcLabel1.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, 128);
            gcLabel1.Location = new Point(15, 24);
            gcLabel1.Name = "gcLabel1";
            gcLabel1.Size = new Size(126, 29);
            gcLabel1.TabIndex = 0;
            gcLabel1.Text = "都道府県";
            gcLabel1.TextHAlign = GrapeCity.Win.Common.TextHAlign.Left;
            gcLabel1.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // btnSearch
            // 
            btnSearch.ApplyStyle = ucButton.ButtonStyle.Primary;
            btnSearch.AutoShrink = true;
            btnSearch.BackColorSet.Disable = Color.FromArgb(35, 37, 65);
            btnSearch.BackColorSet.Hover = Color.FromArgb(54, 91, 160);
            btnSearch.BackColorSet.Normal = Color.FromArgb(65, 109, 191);
            btnSearch.BackColorSet.Selected = Color.FromArgb(42, 73, 130);
            btnSearch.BorderColorSet.Disable = Color.Black;
            btnSearch.BorderColorSet.Hover = Color.Black;
            btnSearch.BorderColorSet.Normal = Color.FromArgb(65, 109, 191);
            btnSearch.BorderColorSet.Selected = Color.FromArgb(200, 212, 235);
            btnSearch.BtnBorder = true;
            btnSearch.ContentMargin = new Padding(3, 0, 3, 0);
            btnSearch.DebugDisable = true;
            btnSearch.DialogResult = DialogResult.None;
            btnSearch.EnableIcon = true;
            btnSearch.EnableTitle = true;
            btnSearch.IconColorSet.Disable = Color.Gray;
            btnSearch.IconColorSet.Hover = Color.Empty;
            btnSearch.IconColorSet.Normal = Color.White;
            btnSearch.IconColorSet.Selected = Color.Empty;
            btnSearch.IconKey = IconKey.Search;
            btnSearch.IconSize = new Size(20, 20);
            btnSearch.IconTextSpace = 0;
            btnSearch.Location = new Point(318, 70);
            btnSearch.Margin = new Padding(20, 0, 0, 0);
            btnSearch.Name = "btnSearch";
            btnSearch.Pushable = true;
            btnSearch.Shortcut = Keys.None;
            btnSearch.Size = new Size(80, 30);
            btnSearch.TabIndex = 5;
            btnSearch.Title = "検索";
            btnSearch.TitleColorSet.Disable = SystemColors.GrayText;
            btnSearch.TitleColorSet.Hover = Color.Empty;
            btnSearch.TitleColorSet.Normal = Color.White;
            btnSearch.TitleColorSet.Selected = Color.Empty;
            btnSearch.TitleFont = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, 128);
            btnSearch.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnSearch.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnSearch.ToolTipMessage = "";
            btnSearch.Click += new EventHandler(btnSearch_Click);
            // 
            // spList
            // 
            spList.AccessibleDescription = "spList, Sheet1, Row 0, Column 0";
            spList.Dock = DockStyle.Fill;
            spList.Font = new Font("ＭＳ Ｐゴシック", 11F);
            spList.Location = new Point(0, 0);
            spList.Name = "spList";
            spList.Size = new Size(750, 400);
            spList.TabIndex = 4;
            spList.TabStop = false;
            spList.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(spBankList_CellClick);
            spList.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(spBankList_CellDoubleClick);
            // 
            // NsLabourStdSearch
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlWrapper);
            Name = "NsLabourStdSearch";
            Size = new Size(750, 550);
            pnlWrapper.ResumeLayout(false);
            spContainer.Panel1.ResumeLayout(false);
            spContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)spContainer).EndInit();
            spContainer.ResumeLayout(false);
            pnlRoundedSearch.ResumeLayout(false);
            pnlSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)spList).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
