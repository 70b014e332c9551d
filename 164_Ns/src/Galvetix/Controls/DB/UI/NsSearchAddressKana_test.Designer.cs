namespace Galvetix.Controls.DB.UI
{
    partial class NsSearchAddressKana
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NsSearchAddressKana));
            this.pnlWrapper = new System.Windows.Forms.Panel();
            this.btnCancel = new ucButton();
            this.btnDecision = new ucButton();
            this.spContainer = new System.Windows.Forms.SplitContainer();
            this.pnlRoundedSearch = new RoundedPanel();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.chkPref = new GrapeCity.Win.Buttons.GcCheckBox();
            this.lblNotData = new GrapeCity.Win.Buttons.GcLabel();
            this.txtAddrKana = new ucTextBox();
            this.gcLabel1 = new GrapeCity.Win.Buttons.GcLabel();
            this.btnSearch = new ucButton();
            this.spList = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("spContainer.Panel2.Controls"));
            this.spList_Sheet1 = this.spList.GetSheet(0);
            this.gcShortcut1 = new GrapeCity.Win.Editors.GcShortcut(this.components);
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
            this.pnlWrapper.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlWrapper.BackColor = System.Drawing.Color.White;
            this.pnlWrapper.Controls.Add(this.btnCancel);
            this.pnlWrapper.Controls.Add(this.btnDecision);
            this.pnlWrapper.Controls.Add(this.spContainer);
            this.pnlWrapper.Location = new System.Drawing.Point(0, 0);
            this.pnlWrapper.Name = "pnlWrapper";
            this.pnlWrapper.Size = new System.Drawing.Size(750, 550);
            this.pnlWrapper.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.ApplyStyle = ucButton.ButtonStyle.Normal;
            this.btnCancel.AutoShrink = true;
            this.btnCancel.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnCancel.BackColorSet.Hover = System.Drawing.Color.FromArgb(240, 243, 250);
            this.btnCancel.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnCancel.BackColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            this.btnCancel.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnCancel.BorderColorSet.Hover = System.Drawing.Color.FromArgb(115, 159, 238);
            this.btnCancel.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            this.btnCancel.BorderColorSet.Selected = System.Drawing.Color.FromArgb(115, 159, 238);
            this.btnCancel.BtnBorder = true;
            this.btnCancel.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnCancel.DebugDisable = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.EnableIcon = false;
            this.btnCancel.EnableTitle = true;
            this.btnCancel.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnCancel.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnCancel.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            this.btnCancel.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnCancel.IconKey = IconKey.None;
            this.btnCancel.IconSize = new System.Drawing.Size(20, 20);
            this.btnCancel.IconTextSpace = 0;
            this.btnCancel.Location = new System.Drawing.Point(195, 510);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Pushable = true;
            this.btnCancel.Shortcut = System.Windows.Forms.Keys.None;
            this.btnCancel.Size = new System.Drawing.Size(120, 30);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Title = "キャンセル";
            this.btnCancel.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnCancel.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnCancel.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnCancel.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnCancel.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnCancel.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            this.btnCancel.ToolTipMessage = "";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDecision
            // 
            this.btnDecision.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDecision.ApplyStyle = ucButton.ButtonStyle.Primary;
            this.btnDecision.AutoShrink = true;
            this.btnDecision.BackColorSet.Disable = System.Drawing.Color.FromArgb(35, 37, 65);
            this.btnDecision.BackColorSet.Hover = System.Drawing.Color.FromArgb(54, 91, 160);
            this.btnDecision.BackColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            this.btnDecision.BackColorSet.Selected = System.Drawing.Color.FromArgb(42, 73, 130);
            this.btnDecision.BorderColorSet.Disable = System.Drawing.Color.Black;
            this.btnDecision.BorderColorSet.Hover = System.Drawing.Color.Black;
            this.btnDecision.BorderColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            this.btnDecision.BorderColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            this.btnDecision.BtnBorder = true;
            this.btnDecision.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnDecision.DebugDisable = true;
            this.btnDecision.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnDecision.EnableIcon = false;
            this.btnDecision.EnableTitle = true;
            this.btnDecision.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnDecision.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnDecision.IconColorSet.Normal = System.Drawing.Color.White;
            this.btnDecision.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnDecision.IconKey = IconKey.None;
            this.btnDecision.IconSize = new System.Drawing.Size(20, 20);
            this.btnDecision.IconTextSpace = 0;
            this.btnDecision.Location = new System.Drawing.Point(35, 510);
            this.btnDecision.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.btnDecision.Name = "btnDecision";
            this.btnDecision.Pushable = true;
            this.btnDecision.Shortcut = System.Windows.Forms.Keys.None;
            this.btnDecision.Size = new System.Drawing.Size(150, 30);
            this.btnDecision.TabIndex = 10;
            this.btnDecision.Title = "選択を決定する";
            this.btnDecision.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            this.btnDecision.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnDecision.TitleColorSet.Normal = System.Drawing.Color.White;
            this.btnDecision.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnDecision.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDecision.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnDecision.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            this.btnDecision.ToolTipMessage = "";
            this.btnDecision.Click += new System.EventHandler(this.btnDecision_Click);
            // 
            // spContainer
            // 
            this.spContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.spContainer.Size = new System.Drawing.Size(750, 488);
            this.spContainer.SplitterDistance = 115;
            this.spContainer.TabIndex = 9;
            this.spContainer.TabStop = false;
            // 
            // pnlRoundedSearch
            // 
            this.pnlRoundedSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRoundedSearch.BorderColor = System.Drawing.Color.LightGray;
            this.pnlRoundedSearch.BorderThin = 1;
            this.pnlRoundedSearch.Controls.Add(this.pnlSearch);
            this.pnlRoundedSearch.CornerRadius = 3;
            this.pnlRoundedSearch.Location = new System.Drawing.Point(35, 4);
            this.pnlRoundedSearch.Name = "pnlRoundedSearch";
            this.pnlRoundedSearch.Size = new System.Drawing.Size(681, 106);
            this.pnlRoundedSearch.TabIndex = 8;
            // 
            // pnlSearch
            // 
            this.pnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSearch.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlSearch.Controls.Add(this.chkPref);
            this.pnlSearch.Controls.Add(this.lblNotData);
            this.pnlSearch.Controls.Add(this.txtAddrKana);
            this.pnlSearch.Controls.Add(this.gcLabel1);
            this.pnlSearch.Controls.Add(this.btnSearch);
            this.pnlSearch.Location = new System.Drawing.Point(1, 1);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(679, 104);
            this.pnlSearch.TabIndex = 0;
            // 
            // chkPref
            // 
            this.chkPref.AutoSize = true;
            this.chkPref.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkPref.Location = new System.Drawing.Point(92, 67);
            this.chkPref.Name = "chkPref";
            this.chkPref.Size = new System.Drawing.Size(144, 27);
            this.chkPref.TabIndex = 10;
            this.chkPref.Text = "都道府県を含む";
            this.chkPref.UseVisualStyleBackColor = true;
            // 
            // lblNotData
            // 
            this.lblNotData.AutoShrink = true;
            this.lblNotData.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblNotData.ForeColor = System.Drawing.Color.Red;
            this.lblNotData.Location = new System.Drawing.Point(454, 70);
            this.lblNotData.Name = "lblNotData";
            this.lblNotData.Size = new System.Drawing.Size(199, 23);
            this.lblNotData.TabIndex = 9;
            this.lblNotData.Text = "該当の住所カナはありません。";
            this.lblNotData.TextHAlign = GrapeCity.Win.Common.TextHAlign.Right;
            this.lblNotData.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            this.lblNotData.Visible = false;
            // 
            // txtAddrKana
            // 
            this.txtAddrKana.AllowDataCheck = true;
            this.txtAddrKana.AllowNextBackShortCut = true;
            this.txtAddrKana.AllowSpace = GrapeCity.Win.Editors.AllowSpace.Both;
            this.txtAddrKana.AllowToolTip = true;
            this.txtAddrKana.BgColor = System.Drawing.Color.White;
            this.txtAddrKana.Border = true;
            this.txtAddrKana.BorderColor = System.Drawing.Color.LightGray;
            this.txtAddrKana.CaretHide = false;
            this.txtAddrKana.Disable = false;
            this.txtAddrKana.ErrorMessageShow = true;
            this.txtAddrKana.ErrorMsgFontSize = 0;
            this.txtAddrKana.ExitOnLastChar = true;
            this.txtAddrKana.HelpId = "CMN009_001";
            this.txtAddrKana.HighlightText = true;
            this.txtAddrKana.ImeMode = System.Windows.Forms.ImeMode.KatakanaHalf;
            this.txtAddrKana.InputText = "";
            this.txtAddrKana.InputTextFormat = "";
            this.txtAddrKana.LineSpace = 0;
            this.txtAddrKana.Location = new System.Drawing.Point(92, 23);
            this.txtAddrKana.Mandatory = false;
            this.txtAddrKana.Margin = new System.Windows.Forms.Padding(0);
            this.txtAddrKana.MaxLength = 150;
            this.txtAddrKana.MaxLengthUnit = GrapeCity.Win.Editors.LengthUnit.Byte;
            this.txtAddrKana.MultiRow = false;
            this.txtAddrKana.Name = "txtAddrKana";
            this.txtAddrKana.PlaceHolderShow = false;
            this.txtAddrKana.PlaceHolderText = "";
            this.txtAddrKana.ReadOnly = false;
            this.txtAddrKana.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtAddrKana.SelectionLength = 0;
            this.txtAddrKana.SelectionStart = 0;
            this.txtAddrKana.Size = new System.Drawing.Size(461, 30);
            this.txtAddrKana.TabIndex = 6;
            this.txtAddrKana.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtAddrKana.ToolTipMessage = "";
            // 
            // gcLabel1
            // 
            this.gcLabel1.AutoShrink = true;
            this.gcLabel1.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.gcLabel1.Location = new System.Drawing.Point(15, 24);
            this.gcLabel1.Name = "gcLabel1";
            this.gcLabel1.Size = new System.Drawing.Size(74, 29);
            this.gcLabel1.TabIndex = 0;
            this.gcLabel1.Text = "住所カナ";
            this.gcLabel1.TextHAlign = GrapeCity.Win.Common.TextHAlign.Left;
            this.gcLabel1.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // btnSearch
            // 
            this.btnSearch.ApplyStyle = ucButton.ButtonStyle.Primary;
            this.btnSearch.AutoShrink = true;
            this.btnSearch.BackColorSet.Disable = System.Drawing.Color.FromArgb(35, 37, 65);
            this.btnSearch.BackColorSet.Hover = System.Drawing.Color.FromArgb(54, 91, 160);
            this.btnSearch.BackColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            this.btnSearch.BackColorSet.Selected = System.Drawing.Color.FromArgb(42, 73, 130);
            this.btnSearch.BorderColorSet.Disable = System.Drawing.Color.Black;
            this.btnSearch.BorderColorSet.Hover = System.Drawing.Color.Black;
            this.btnSearch.BorderColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            this.btnSearch.BorderColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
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
            this.btnSearch.IconKey = IconKey.Search;
            this.btnSearch.IconSize = new System.Drawing.Size(20, 20);
            this.btnSearch.IconTextSpace = 0;
            this.btnSearch.Location = new System.Drawing.Point(573, 24);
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
            this.btnSearch.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            this.btnSearch.ToolTipMessage = "";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // spList
            // 
            this.spList.AccessibleDescription = "spList, Sheet1, Row 0, Column 0";
            this.spList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spList.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11F);
            this.spList.Location = new System.Drawing.Point(0, 0);
            this.spList.Name = "spList";
            this.spList.Size = new System.Drawing.Size(750, 369);
            this.spList.TabIndex = 4;
            this.spList.TabStop = false;
            this.spList.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spBankList_CellClick);
            this.spList.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spBankList_CellDoubleClick);
            // 
            // NsSearchAddressKana
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlWrapper);
            this.Name = "NsSearchAddressKana";
            this.Size = new System.Drawing.Size(750, 550);
            this.pnlWrapper.ResumeLayout(false);
            this.spContainer.Panel1.ResumeLayout(false);
            this.spContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spContainer)).EndInit();
            this.spContainer.ResumeLayout(false);
            this.pnlRoundedSearch.ResumeLayout(false);
            this.pnlSearch.ResumeLayout(false);
            this.pnlSearch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spList)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlWrapper;
        private GrapeCity.Win.Buttons.GcLabel gcLabel1;
        private FarPoint.Win.Spread.RalraNo spList;
        private ucButton btnSearch;
        private System.Windows.Forms.Panel pnlSearch;
        private RoundedPanel pnlRoundedSearch;
        private System.Windows.Forms.SplitContainer spContainer;
        private ucTextBox txtAddrKana;
        private GrapeCity.Win.Editors.GcShortcut gcShortcut1;
        private FarPoint.Win.Spread.SheetView spList_Sheet1;
        private ucButton btnCancel;
        private ucButton btnDecision;
        private GrapeCity.Win.Buttons.GcLabel lblNotData;
        private GrapeCity.Win.Buttons.GcCheckBox chkPref;
    }
}
