namespace Ns.Controls.DB.UI
{
    partial class ucImportLinkItemClassSetting
    {
        /// コンポーネント デザイナーで使用されます。
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// アンマネージド リソースを解放します。マネージド リソースは破棄しません。
        /// </summary>
        /// <param name="disposing">マネージド リソースが破棄される場合は true、破棄されない場合は false です。</param>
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
        /// デザイナー サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucImportLinkItemClassSetting));
            this.pnScreen = new System.Windows.Forms.Panel();
            this.pnWork = new System.Windows.Forms.Panel();
            this.lblAnotation = new GrapeCity.Win.Buttons.GcLabel();
            this.spLinkItemCalssList = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("pnWork.Controls"));
            this.btnCancel = new Ns.Controls.ucButton();
            this.btnBack = new Ns.Controls.ucButton();
            this.btnNext = new Ns.Controls.ucButton();
            this.pnTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new GrapeCity.Win.Buttons.GcLabel();
            this.spLinkItemCalssList_Sheet1 = this.spLinkItemCalssList.GetSheet(0);
            this.pnScreen.SuspendLayout();
            this.pnWork.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spLinkItemCalssList)).BeginInit();
            this.pnTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnScreen
            // 
            this.pnScreen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnScreen.Controls.Add(this.pnWork);
            this.pnScreen.Controls.Add(this.btnCancel);
            this.pnScreen.Controls.Add(this.btnBack);
            this.pnScreen.Controls.Add(this.btnNext);
            this.pnScreen.Controls.Add(this.pnTitle);
            this.pnScreen.Location = new System.Drawing.Point(0, 0);
            this.pnScreen.Margin = new System.Windows.Forms.Padding(0);
            this.pnScreen.Name = "pnScreen";
            this.pnScreen.Size = new System.Drawing.Size(680, 550);
            this.pnScreen.TabIndex = 0;
            this.pnScreen.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // pnWork
            // 
            this.pnWork.BackColor = System.Drawing.SystemColors.Control;
            this.pnWork.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnWork.Controls.Add(this.lblAnotation);
            this.pnWork.Controls.Add(this.spLinkItemCalssList);
            this.pnWork.Location = new System.Drawing.Point(20, 80);
            this.pnWork.Margin = new System.Windows.Forms.Padding(0);
            this.pnWork.Name = "pnWork";
            this.pnWork.Size = new System.Drawing.Size(640, 420);
            this.pnWork.TabIndex = 0;
            this.pnWork.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // lblAnotation
            // 
            this.lblAnotation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAnotation.AutoShrink = true;
            this.lblAnotation.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblAnotation.Location = new System.Drawing.Point(20, 15);
            this.lblAnotation.Margin = new System.Windows.Forms.Padding(0);
            this.lblAnotation.Name = "lblAnotation";
            this.lblAnotation.Size = new System.Drawing.Size(590, 30);
            this.lblAnotation.TabIndex = 2;
            this.lblAnotation.Text = "gcLabel1";
            this.lblAnotation.TextVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            // 
            // spLinkItemCalssList
            // 
            this.spLinkItemCalssList.AccessibleDescription = "spLinkItemCalssList, Sheet1, Row 0, Column 0";
            this.spLinkItemCalssList.AllowDrop = true;
            this.spLinkItemCalssList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spLinkItemCalssList.BackColor = System.Drawing.Color.White;
            this.spLinkItemCalssList.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11F);
            this.spLinkItemCalssList.Location = new System.Drawing.Point(20, 60);
            this.spLinkItemCalssList.Margin = new System.Windows.Forms.Padding(0);
            this.spLinkItemCalssList.Name = "spLinkItemCalssList";
            this.spLinkItemCalssList.Size = new System.Drawing.Size(600, 340);
            this.spLinkItemCalssList.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.Normal;
            this.btnCancel.AutoShrink = true;
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnCancel.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(243)))), ((int)(((byte)(250)))));
            this.btnCancel.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnCancel.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(212)))), ((int)(((byte)(235)))));
            this.btnCancel.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnCancel.BorderColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnCancel.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            this.btnCancel.BorderColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnCancel.BtnBorder = true;
            this.btnCancel.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnCancel.DebugDisable = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.EnableIcon = false;
            this.btnCancel.EnableTitle = true;
            this.btnCancel.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnCancel.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnCancel.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnCancel.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnCancel.IconKey = Ns.Common.IconKey.None;
            this.btnCancel.IconSize = new System.Drawing.Size(20, 20);
            this.btnCancel.IconTextSpace = 0;
            this.btnCancel.Location = new System.Drawing.Point(20, 510);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Pushable = true;
            this.btnCancel.Shortcut = System.Windows.Forms.Keys.None;
            this.btnCancel.Size = new System.Drawing.Size(80, 30);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Title = "キャンセル";
            this.btnCancel.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnCancel.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnCancel.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnCancel.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnCancel.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnCancel.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            this.btnCancel.ToolTipMessage = "";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.Normal;
            this.btnBack.AutoShrink = true;
            this.btnBack.BackColor = System.Drawing.SystemColors.Control;
            this.btnBack.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnBack.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(243)))), ((int)(((byte)(250)))));
            this.btnBack.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnBack.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(212)))), ((int)(((byte)(235)))));
            this.btnBack.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnBack.BorderColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnBack.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            this.btnBack.BorderColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnBack.BtnBorder = true;
            this.btnBack.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnBack.DebugDisable = true;
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnBack.EnableIcon = false;
            this.btnBack.EnableTitle = true;
            this.btnBack.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnBack.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnBack.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnBack.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnBack.IconKey = Ns.Common.IconKey.None;
            this.btnBack.IconSize = new System.Drawing.Size(20, 20);
            this.btnBack.IconTextSpace = 0;
            this.btnBack.Location = new System.Drawing.Point(495, 510);
            this.btnBack.Margin = new System.Windows.Forms.Padding(0);
            this.btnBack.Name = "btnBack";
            this.btnBack.Pushable = true;
            this.btnBack.Shortcut = System.Windows.Forms.Keys.None;
            this.btnBack.Size = new System.Drawing.Size(80, 30);
            this.btnBack.TabIndex = 2;
            this.btnBack.Title = "前へ";
            this.btnBack.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnBack.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnBack.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnBack.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnBack.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnBack.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnBack.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            this.btnBack.ToolTipMessage = "";
            this.btnBack.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.Normal;
            this.btnNext.AutoShrink = true;
            this.btnNext.BackColor = System.Drawing.SystemColors.Control;
            this.btnNext.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnNext.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(243)))), ((int)(((byte)(250)))));
            this.btnNext.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnNext.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(212)))), ((int)(((byte)(235)))));
            this.btnNext.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnNext.BorderColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnNext.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            this.btnNext.BorderColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnNext.BtnBorder = true;
            this.btnNext.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnNext.DebugDisable = true;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.EnableIcon = false;
            this.btnNext.EnableTitle = true;
            this.btnNext.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnNext.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnNext.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnNext.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnNext.IconKey = Ns.Common.IconKey.None;
            this.btnNext.IconSize = new System.Drawing.Size(20, 20);
            this.btnNext.IconTextSpace = 0;
            this.btnNext.Location = new System.Drawing.Point(580, 510);
            this.btnNext.Margin = new System.Windows.Forms.Padding(0);
            this.btnNext.Name = "btnNext";
            this.btnNext.Pushable = true;
            this.btnNext.Shortcut = System.Windows.Forms.Keys.None;
            this.btnNext.Size = new System.Drawing.Size(80, 30);
            this.btnNext.TabIndex = 1;
            this.btnNext.Title = "次へ";
            this.btnNext.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnNext.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnNext.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnNext.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnNext.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnNext.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnNext.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            this.btnNext.ToolTipMessage = "";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // pnTitle
            // 
            this.pnTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnTitle.Controls.Add(this.lblTitle);
            this.pnTitle.Location = new System.Drawing.Point(20, 20);
            this.pnTitle.Margin = new System.Windows.Forms.Padding(0);
            this.pnTitle.Name = "pnTitle";
            this.pnTitle.Size = new System.Drawing.Size(640, 60);
            this.pnTitle.TabIndex = 0;
            this.pnTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle.AutoShrink = true;
            this.lblTitle.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitle.Location = new System.Drawing.Point(20, 10);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(590, 40);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "lblTitle";
            this.lblTitle.TextVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            // 
            // ucImportLinkItemClassSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnScreen);
            this.Name = "ucImportLinkItemClassSetting";
            this.Size = new System.Drawing.Size(680, 550);
            this.pnScreen.ResumeLayout(false);
            this.pnWork.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spLinkItemCalssList)).EndInit();
            this.pnTitle.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnScreen;
        private System.Windows.Forms.Panel pnTitle;
        private System.Windows.Forms.Panel pnWork;
        private FarPoint.Win.Spread.RalraNo spLinkItemCalssList;
        private FarPoint.Win.Spread.SheetView spLinkItemCalssList_Sheet1;
        private GrapeCity.Win.Buttons.GcLabel lblTitle;
        private GrapeCity.Win.Buttons.GcLabel lblAnotation;
        private Ns.Controls.ucButton btnCancel;
        private Ns.Controls.ucButton btnBack;
        private Ns.Controls.ucButton btnNext;
    }
}
