using FarPoint.Win.Spread.CellType;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace Galvetix.Controls.DB.UI
{
    partial class NsJobCenterSearch
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NsJobCenterSearch));
            this.pnlWrapper = new System.Windows.Forms.Panel();
            this.spContainer = new System.Windows.Forms.SplitContainer();
            this.pnlRoundedSearch = new RoundedPanel();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtJobCenterName = new Ns.Controls.ucTextBox();
            this.gcLabel2 = new GrapeCity.Win.Buttons.GcLabel();
            this.cmbPref = new Ns.Controls.ucComboBox();
            this.gcLabel1 = new GrapeCity.Win.Buttons.GcLabel();
            this.btnSearch = new Ns.Controls.ucButton();
            this.spList = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("spContainer.Panel2.Controls"));
            this.spList_Sheet1 = this.spList.GetSheet(0);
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
            this.pnlWrapper.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlWrapper.BackColor = System.Drawing.Color.White;
            this.pnlWrapper.Controls.Add(this.spContainer);
            this.pnlWrapper.Location = new System.Drawing.Point(0, 0);
            this.pnlWrapper.Name = "pnlWrapper";
            this.pnlWrapper.Size = new System.Drawing.Size(750, 550);
            this.pnlWrapper.TabIndex = 0;
            // 
            // spContainer
            // 
            this.spContainer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.spContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spContainer.Location = new System.Drawing.Point(0, 14);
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
            this.spContainer.Size = new System.Drawing.Size(750, 536);
            this.spContainer.SplitterDistance = 132;
            this.spContainer.TabIndex = 9;
            this.spContainer.TabStop = false;
            // 
            // pnlRoundedSearch
            // 
            this.pnlRoundedSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlRoundedSearch.BorderColor = System.Drawing.Color.LightGray;
            this.pnlRoundedSearch.BorderThin = 1;
            this.pnlRoundedSearch.Controls.Add(this.pnlSearch);
            this.pnlRoundedSearch.CornerRadius = 3;
            this.pnlRoundedSearch.Location = new System.Drawing.Point(35, 4);
            this.pnlRoundedSearch.Name = "pnlRoundedSearch";
            this.pnlRoundedSearch.Size = new System.Drawing.Size(681, 123);
            this.pnlRoundedSearch.TabIndex = 8;
            // 
            // pnlSearch
            // 
            this.pnlSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlSearch.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlSearch.Controls.Add(this.txtJobCenterName);
            this.pnlSearch.Controls.Add(this.gcLabel2);
            this.pnlSearch.Controls.Add(this.cmbPref);
            this.pnlSearch.Controls.Add(this.gcLabel1);
            this.pnlSearch.Controls.Add(this.btnSearch);
            this.pnlSearch.Location = new System.Drawing.Point(1, 1);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(679, 121);
            this.pnlSearch.TabIndex = 0;
            // 
            // txtJobCenterName
            // 
            this.txtJobCenterName.AllowDataCheck = true;
            this.txtJobCenterName.AllowNextBackShortCut = true;
            this.txtJobCenterName.AllowSpace = GrapeCity.Win.Editors.AllowSpace.Both;
            this.txtJobCenterName.AllowToolTip = true;
            this.txtJobCenterName.BgColor = System.Drawing.Color.White;
            this.txtJobCenterName.Border = true;
            this.txtJobCenterName.BorderColor = System.Drawing.Color.LightGray;
            this.txtJobCenterName.CaretHide = false;
            this.txtJobCenterName.Disable = false;
            this.txtJobCenterName.ErrorMessageShow = true;
            this.txtJobCenterName.ErrorMsgFontSize = 0;
            this.txtJobCenterName.ExitOnLastChar = true;
            this.txtJobCenterName.HelpId = "CMN004_002";
            this.txtJobCenterName.HighlightText = true;
            this.txtJobCenterName.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.txtJobCenterName.InputText = "";
            this.txtJobCenterName.InputTextFormat = "";
            this.txtJobCenterName.LineSpace = 0;
            this.txtJobCenterName.Location = new System.Drawing.Point(118, 70);
            this.txtJobCenterName.Mandatory = false;
            this.txtJobCenterName.Margin = new System.Windows.Forms.Padding(0);
            this.txtJobCenterName.MaxLength = 100;
            this.txtJobCenterName.MaxLengthUnit = GrapeCity.Win.Editors.LengthUnit.Byte;
            this.txtJobCenterName.MultiRow = false;
            this.txtJobCenterName.Name = "txtJobCenterName";
            this.txtJobCenterName.PlaceHolderShow = false;
            this.txtJobCenterName.PlaceHolderText = "";
            this.txtJobCenterName.ReadOnly = false;
            this.txtJobCenterName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtJobCenterName.SelectionLength = 0;
            this.txtJobCenterName.SelectionStart = 0;
            this.txtJobCenterName.Size = new System.Drawing.Size(180, 30);
            this.txtJobCenterName.TabIndex = 1;
            this.txtJobCenterName.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtJobCenterName.ToolTipMessage = "";
            // 
            // gcLabel2
            // 
            this.gcLabel2.AutoShrink = true;
            this.gcLabel2.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.gcLabel2.Location = new System.Drawing.Point(15, 73);
            this.gcLabel2.Name = "gcLabel2";
            this.gcLabel2.Size = new System.Drawing.Size(100, 29);
            this.gcLabel2.TabIndex = 7;
            this.gcLabel2.Text = "安定所名称";
            this.gcLabel2.TextHAlign = GrapeCity.Win.Common.TextHAlign.Right;
            this.gcLabel2.TextVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            // 
            // cmbPref
            // 
            this.cmbPref.AllowNextBackShortCut = true;
            this.cmbPref.BgColor = System.Drawing.Color.White;
            this.cmbPref.Border = true;
            this.cmbPref.BorderColor = System.Drawing.Color.LightGray;
            this.cmbPref.DDLStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPref.Disable = false;
            this.cmbPref.ErrorMessageShow = true;
            this.cmbPref.ErrorMsgFontSize = 0;
            this.cmbPref.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cmbPref.HelpId = "CMN004_001";
            this.cmbPref.HighlightText = true;
            this.cmbPref.ListHeaderShow = false;
            this.cmbPref.Location = new System.Drawing.Point(118, 23);
            this.cmbPref.Mandatory = false;
            this.cmbPref.Margin = new System.Windows.Forms.Padding(0);
            this.cmbPref.MultiColumnDispIndex = "1";
            this.cmbPref.MultiColumnSeparator = ":";
            this.cmbPref.Name = "cmbPref";
            this.cmbPref.PlaceHolderShow = false;
            this.cmbPref.PlaceHolderText = "";
            this.cmbPref.SelectIndex = -1;
            this.cmbPref.SelectText = "";
            this.cmbPref.SelectValue = "";
            this.cmbPref.ShowColumn = 0;
            this.cmbPref.Size = new System.Drawing.Size(100, 30);
            this.cmbPref.SpinOnWheel = false;
            this.cmbPref.TabIndex = 0;
            this.cmbPref.ToolTipMessage = "";
            // 
            // gcLabel1
            // 
            this.gcLabel1.AutoShrink = true;
            this.gcLabel1.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.gcLabel1.Location = new System.Drawing.Point(15, 24);
            this.gcLabel1.Name = "gcLabel1";
            this.gcLabel1.Size = new System.Drawing.Size(126, 29);
            this.gcLabel1.TabIndex = 0;
            this.gcLabel1.Text = "都道府県";
            this.gcLabel1.TextHAlign = GrapeCity.Win.Common.TextHAlign.Right;
            this.gcLabel1.TextVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            // 
            // btnSearch
            // 
            this.btnSearch.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.BtnFocusColor;
            this.btnSearch.AutoShrink = true;
            this.btnSearch.BackColorSet.Disable = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(37)))), ((int)(((byte)(65)))));
            this.btnSearch.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(91)))), ((int)(((byte)(160)))));
            this.btnSearch.BackColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnSearch.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(73)))), ((int)(((byte)(130)))));
            this.btnSearch.BorderColorSet.Disable = System.Drawing.Color.Black;
            this.btnSearch.BorderColorSet.Hover = System.Drawing.Color.Black;
            this.btnSearch.BorderColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnSearch.BorderColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(212)))), ((int)(((byte)(235)))));
            this.btnSearch.BtnBorder = true;
            this.btnSearch.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnSearch.DebugDisable = true;
            this.btnSearch.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSearch.EnableIcon = true;
            this.btnSearch.EnableTitle = true;
            this.btnSearch.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnSearch.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnSearch.IconColorSet.Normal = System.Drawing.Color.White;
            this.btnSearch.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnSearch.IconKey = IconKey.SearchWhite;
            this.btnSearch.IconSize = new System.Drawing.Size(20, 20);
            this.btnSearch.IconTextSpace = 0;
            this.btnSearch.Location = new System.Drawing.Point(318, 70);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Pushable = true;
            this.btnSearch.Shortcut = System.Windows.Forms.Keys.None;
            this.btnSearch.Size = new System.Drawing.Size(80, 30);
            this.btnSearch.TabIndex = 5;
            this.btnSearch.Title = "検索";
            this.btnSearch.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            this.btnSearch.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnSearch.TitleColorSet.Normal = System.Drawing.Color.White;
            this.btnSearch.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnSearch.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnSearch.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnSearch.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            this.btnSearch.ToolTipMessage = "";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // spList
            // 
            this.spList.AccessibleDescription = "spList, Sheet1, Row 0, Column 0";
            this.spList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spList.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11F);
            this.spList.Location = new System.Drawing.Point(0, 0);
            this.spList.Name = "spList";
            this.spList.Size = new System.Drawing.Size(750, 400);
            this.spList.TabIndex = 4;
            this.spList.TabStop = false;
            this.spList.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spBankList_CellClick);
            this.spList.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spBankList_CellDoubleClick);
            // 
            // NsJobCenterSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlWrapper);
            this.Name = "NsJobCenterSearch";
            this.Size = new System.Drawing.Size(750, 550);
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

        private System.Windows.Forms.Panel pnlWrapper;
        private ucTextBox txtJobCenterName;
        private GrapeCity.Win.Buttons.GcLabel gcLabel1;
        private FarPoint.Win.Spread.RalraNo spList;
        private ucButton btnSearch;
        private System.Windows.Forms.Panel pnlSearch;
        private RoundedPanel pnlRoundedSearch;
        private System.Windows.Forms.SplitContainer spContainer;
        private ucComboBox cmbPref;
        private GrapeCity.Win.Buttons.GcLabel gcLabel2;
        private FarPoint.Win.Spread.SheetView spList_Sheet1;
    }
}
