namespace Galvetix.Controls.DB.UI
{
    partial class NsSearchResult
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NsSearchResult));
            pnlWrapper = new System.Windows.Forms.Panel();
            spContainer = new System.Windows.Forms.SplitContainer();
            pnlRoundedSearch = new RoundedPanel();
            pnlSearch = new System.Windows.Forms.Panel();
            btnSearchAddrKana = new ucButton();
            btnSearchAddr = new ucButton();
            btnSearchPostNo = new ucButton();
            btnCancel = new ucButton();
            btnDecision = new ucButton();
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
            pnlWrapper.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlWrapper.BackColor = System.Drawing.Color.White;
            pnlWrapper.Controls.Add(spContainer);
            pnlWrapper.Location = new System.Drawing.Point(0, 0);
            pnlWrapper.Name = "pnlWrapper";
            pnlWrapper.Size = new System.Drawing.Size(750, 550);
            pnlWrapper.TabIndex = 0;
            // 
            // spContainer
            // 
            spContainer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            spContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            spContainer.Location = new System.Drawing.Point(0, 14);
            spContainer.Name = "spContainer";
            spContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spContainer.Panel1
            // 
            spContainer.Panel1.Controls.Add(pnlRoundedSearch);
            // 
            // spContainer.Panel2
            // 
            spContainer.Panel2.Controls.Add(spList);
            spContainer.Size = new System.Drawing.Size(750, 536);
            spContainer.SplitterDistance = 132;
            spContainer.TabIndex = 9;
            spContainer.TabStop = false;
            // 
            // pnlRoundedSearch
            // 
            pnlRoundedSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlRoundedSearch.BorderColor = System.Drawing.Color.LightGray;
            pnlRoundedSearch.Controls.Add(pnlSearch);
            pnlRoundedSearch.CornerRadius = 3;
            pnlRoundedSearch.Location = new System.Drawing.Point(35, 4);
            pnlRoundedSearch.Name = "pnlRoundedSearch";
            pnlRoundedSearch.Size = new System.Drawing.Size(681, 123);
            pnlRoundedSearch.TabIndex = 8;
            // 
            // pnlSearch
            // 
            pnlSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlSearch.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlSearch.Controls.Add(btnSearchAddrKana);
            pnlSearch.Controls.Add(btnSearchAddr);
            pnlSearch.Controls.Add(btnSearchPostNo);
            pnlSearch.Controls.Add(btnCancel);
            pnlSearch.Controls.Add(btnDecision);
            pnlSearch.Location = new System.Drawing.Point(1, 1);
            pnlSearch.Name = "pnlSearch";
            pnlSearch.Size = new System.Drawing.Size(679, 121);
            pnlSearch.TabIndex = 0;
            // 
            // btnSearchAddrKana
            // 
            btnSearchAddrKana.ApplyStyle = ucButton.ButtonStyle.Action;
            btnSearchAddrKana.AutoShrink = true;
            btnSearchAddrKana.BackColorSet.Disable = System.Drawing.SystemColors.ControlLight;
            btnSearchAddrKana.BackColorSet.Hover = System.Drawing.SystemColors.ControlLight;
            btnSearchAddrKana.BackColorSet.Normal = System.Drawing.SystemColors.Control;
            btnSearchAddrKana.BackColorSet.Selected = System.Drawing.SystemColors.ControlDark;
            btnSearchAddrKana.BorderColorSet.Disable = System.Drawing.SystemColors.InactiveBorder;
            btnSearchAddrKana.BorderColorSet.Hover = System.Drawing.SystemColors.Highlight;
            btnSearchAddrKana.BorderColorSet.Normal = System.Drawing.SystemColors.ActiveBorder;
            btnSearchAddrKana.BorderColorSet.Selected = System.Drawing.SystemColors.ControlDarkDark;
            btnSearchAddrKana.BtnBorder = true;
            btnSearchAddrKana.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnSearchAddrKana.DebugDisable = true;
            btnSearchAddrKana.DialogResult = System.Windows.Forms.DialogResult.None;
            btnSearchAddrKana.EnableIcon = false;
            btnSearchAddrKana.EnableTitle = true;
            btnSearchAddrKana.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnSearchAddrKana.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnSearchAddrKana.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnSearchAddrKana.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnSearchAddrKana.IconKey = Ns.Common.IconKey.Key;
            btnSearchAddrKana.IconSize = new System.Drawing.Size(20, 20);
            btnSearchAddrKana.IconTextSpace = 0;
            btnSearchAddrKana.Location = new System.Drawing.Point(310, 70);
            btnSearchAddrKana.Margin = new System.Windows.Forms.Padding(10, 20, 0, 0);
            btnSearchAddrKana.Name = "btnSearchAddrKana";
            btnSearchAddrKana.Pushable = true;
            btnSearchAddrKana.Size = new System.Drawing.Size(150, 30);
            btnSearchAddrKana.TabIndex = 9;
            btnSearchAddrKana.TabStop = false;
            btnSearchAddrKana.Title = "住所カナで探す";
            btnSearchAddrKana.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            btnSearchAddrKana.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnSearchAddrKana.TitleColorSet.Normal = System.Drawing.Color.Black;
            btnSearchAddrKana.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnSearchAddrKana.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnSearchAddrKana.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnSearchAddrKana.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnSearchAddrKana.ToolTipMessage = "";
            btnSearchAddrKana.Click += btnSearchAddrKana_Click;
            // 
            // btnSearchAddr
            // 
            btnSearchAddr.ApplyStyle = ucButton.ButtonStyle.Action;
            btnSearchAddr.AutoShrink = true;
            btnSearchAddr.BackColorSet.Disable = System.Drawing.SystemColors.ControlLight;
            btnSearchAddr.BackColorSet.Hover = System.Drawing.SystemColors.ControlLight;
            btnSearchAddr.BackColorSet.Normal = System.Drawing.SystemColors.Control;
            btnSearchAddr.BackColorSet.Selected = System.Drawing.SystemColors.ControlDark;
            btnSearchAddr.BorderColorSet.Disable = System.Drawing.SystemColors.InactiveBorder;
            btnSearchAddr.BorderColorSet.Hover = System.Drawing.SystemColors.Highlight;
            btnSearchAddr.BorderColorSet.Normal = System.Drawing.SystemColors.ActiveBorder;
            btnSearchAddr.BorderColorSet.Selected = System.Drawing.SystemColors.ControlDarkDark;
            btnSearchAddr.BtnBorder = true;
            btnSearchAddr.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnSearchAddr.DebugDisable = true;
            btnSearchAddr.DialogResult = System.Windows.Forms.DialogResult.None;
            btnSearchAddr.EnableIcon = false;
            btnSearchAddr.EnableTitle = true;
            btnSearchAddr.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnSearchAddr.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnSearchAddr.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnSearchAddr.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnSearchAddr.IconKey = Ns.Common.IconKey.Key;
            btnSearchAddr.IconSize = new System.Drawing.Size(20, 20);
            btnSearchAddr.IconTextSpace = 0;
            btnSearchAddr.Location = new System.Drawing.Point(180, 70);
            btnSearchAddr.Margin = new System.Windows.Forms.Padding(10, 20, 0, 0);
            btnSearchAddr.Name = "btnSearchAddr";
            btnSearchAddr.Pushable = true;
            btnSearchAddr.Size = new System.Drawing.Size(120, 30);
            btnSearchAddr.TabIndex = 8;
            btnSearchAddr.TabStop = false;
            btnSearchAddr.Title = "住所で探す";
            btnSearchAddr.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            btnSearchAddr.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnSearchAddr.TitleColorSet.Normal = System.Drawing.Color.Black;
            btnSearchAddr.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnSearchAddr.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnSearchAddr.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnSearchAddr.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnSearchAddr.ToolTipMessage = "";
            btnSearchAddr.Click += btnSearchAddr_Click;
            // 
            // btnSearchPostNo
            // 
            btnSearchPostNo.ApplyStyle = ucButton.ButtonStyle.Action;
            btnSearchPostNo.AutoShrink = true;
            btnSearchPostNo.BackColorSet.Disable = System.Drawing.SystemColors.ControlLight;
            btnSearchPostNo.BackColorSet.Hover = System.Drawing.SystemColors.ControlLight;
            btnSearchPostNo.BackColorSet.Normal = System.Drawing.SystemColors.Control;
            btnSearchPostNo.BackColorSet.Selected = System.Drawing.SystemColors.ControlDark;
            btnSearchPostNo.BorderColorSet.Disable = System.Drawing.SystemColors.InactiveBorder;
            btnSearchPostNo.BorderColorSet.Hover = System.Drawing.SystemColors.Highlight;
            btnSearchPostNo.BorderColorSet.Normal = System.Drawing.SystemColors.ActiveBorder;
            btnSearchPostNo.BorderColorSet.Selected = System.Drawing.SystemColors.ControlDarkDark;
            btnSearchPostNo.BtnBorder = true;
            btnSearchPostNo.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnSearchPostNo.DebugDisable = true;
            btnSearchPostNo.DialogResult = System.Windows.Forms.DialogResult.None;
            btnSearchPostNo.EnableIcon = false;
            btnSearchPostNo.EnableTitle = true;
            btnSearchPostNo.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnSearchPostNo.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnSearchPostNo.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnSearchPostNo.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnSearchPostNo.IconKey = Ns.Common.IconKey.Key;
            btnSearchPostNo.IconSize = new System.Drawing.Size(20, 20);
            btnSearchPostNo.IconTextSpace = 0;
            btnSearchPostNo.Location = new System.Drawing.Point(20, 70);
            btnSearchPostNo.Margin = new System.Windows.Forms.Padding(10, 20, 0, 0);
            btnSearchPostNo.Name = "btnSearchPostNo";
            btnSearchPostNo.Pushable = true;
            btnSearchPostNo.Size = new System.Drawing.Size(150, 30);
            btnSearchPostNo.TabIndex = 7;
            btnSearchPostNo.TabStop = false;
            btnSearchPostNo.Title = "郵便番号で探す";
            btnSearchPostNo.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            btnSearchPostNo.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnSearchPostNo.TitleColorSet.Normal = System.Drawing.Color.Black;
            btnSearchPostNo.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnSearchPostNo.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnSearchPostNo.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnSearchPostNo.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnSearchPostNo.ToolTipMessage = "";
            btnSearchPostNo.Click += btnSearchPostNo_Click;
            // 
            // btnCancel
            // 
            btnCancel.ApplyStyle = ucButton.ButtonStyle.Normal;
            btnCancel.AutoShrink = true;
            btnCancel.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnCancel.BackColorSet.Hover = System.Drawing.Color.FromArgb(240, 243, 250);
            btnCancel.BackColorSet.Normal = System.Drawing.Color.White;
            btnCancel.BackColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            btnCancel.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnCancel.BorderColorSet.Hover = System.Drawing.Color.FromArgb(225, 230, 242);
            btnCancel.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            btnCancel.BorderColorSet.Selected = System.Drawing.Color.FromArgb(115, 159, 238);
            btnCancel.BtnBorder = true;
            btnCancel.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnCancel.DebugDisable = true;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            btnCancel.EnableIcon = false;
            btnCancel.EnableTitle = true;
            btnCancel.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnCancel.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnCancel.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnCancel.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnCancel.IconKey = Ns.Common.IconKey.Key;
            btnCancel.IconSize = new System.Drawing.Size(20, 20);
            btnCancel.IconTextSpace = 0;
            btnCancel.Location = new System.Drawing.Point(180, 20);
            btnCancel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            btnCancel.Name = "btnCancel";
            btnCancel.Pushable = true;
            btnCancel.Size = new System.Drawing.Size(120, 30);
            btnCancel.TabIndex = 6;
            btnCancel.TabStop = false;
            btnCancel.Title = "キャンセル";
            btnCancel.TitleColorSet.Disable = System.Drawing.Color.Gray;
            btnCancel.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnCancel.TitleColorSet.Normal = System.Drawing.Color.Black;
            btnCancel.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnCancel.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnCancel.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnCancel.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnCancel.ToolTipMessage = "";
            btnCancel.Click += btnCancel_Click;
            // 
            // btnDecision
            // 
            btnDecision.ApplyStyle = ucButton.ButtonStyle.AccentBg;
            btnDecision.AutoShrink = true;
            btnDecision.BackColorSet.Disable = System.Drawing.Color.FromArgb(35, 37, 65);
            btnDecision.BackColorSet.Hover = System.Drawing.Color.FromArgb(54, 91, 160);
            btnDecision.BackColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnDecision.BackColorSet.Selected = System.Drawing.Color.FromArgb(42, 73, 130);
            btnDecision.BorderColorSet.Disable = System.Drawing.Color.FromArgb(35, 37, 65);
            btnDecision.BorderColorSet.Hover = System.Drawing.Color.FromArgb(115, 159, 238);
            btnDecision.BorderColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnDecision.BorderColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            btnDecision.BtnBorder = true;
            btnDecision.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnDecision.DebugDisable = true;
            btnDecision.DialogResult = System.Windows.Forms.DialogResult.None;
            btnDecision.EnableIcon = false;
            btnDecision.EnableTitle = true;
            btnDecision.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnDecision.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnDecision.IconColorSet.Normal = System.Drawing.Color.White;
            btnDecision.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnDecision.IconKey = Ns.Common.IconKey.Key;
            btnDecision.IconSize = new System.Drawing.Size(20, 20);
            btnDecision.IconTextSpace = 0;
            btnDecision.Location = new System.Drawing.Point(20, 20);
            btnDecision.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            btnDecision.Name = "btnDecision";
            btnDecision.Pushable = true;
            btnDecision.Size = new System.Drawing.Size(150, 30);
            btnDecision.TabIndex = 5;
            btnDecision.TabStop = false;
            btnDecision.Title = "選択を決定する";
            btnDecision.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            btnDecision.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnDecision.TitleColorSet.Normal = System.Drawing.Color.White;
            btnDecision.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnDecision.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnDecision.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnDecision.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnDecision.ToolTipMessage = "";
            btnDecision.Click += btnDecision_Click;
            // 
            // spList
            // 
            spList.AccessibleDescription = "spList, Sheet1, Row 0, Column 0";
            spList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            spList.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11F);
            spList.Location = new System.Drawing.Point(0, 0);
            spList.Name = "spList";
            spList.Size = new System.Drawing.Size(750, 400);
            spList.TabIndex = 4;
            spList.TabStop = false;
            spList.CellClick += spBankList_CellClick;
            spList.CellDoubleClick += spBankList_CellDoubleClick;
            // 
            // NsSearchResult
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(pnlWrapper);
            Name = "NsSearchResult";
            Size = new System.Drawing.Size(750, 550);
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
        private System.Windows.Forms.Panel pnlWrapper;
        private ucTextBox txtNenkinOfficeName;
        private GrapeCity.Win.Buttons.GcLabel gcLabel1;
        private FarPoint.Win.Spread.RalraNo spList;
        private ucButton btnDecision;
        private System.Windows.Forms.Panel pnlSearch;
        private RoundedPanel pnlRoundedSearch;
        private System.Windows.Forms.SplitContainer spContainer;
        private ucComboBox cmbPref;
        private GrapeCity.Win.Buttons.GcLabel gcLabel2;
        private ucButton btnSearchPostNo;
        private ucButton btnCancel;
        private ucButton btnSearchAddr;
        private ucButton btnSearchAddrKana;
        private FarPoint.Win.Spread.SheetView spList_Sheet1;
    }
}
