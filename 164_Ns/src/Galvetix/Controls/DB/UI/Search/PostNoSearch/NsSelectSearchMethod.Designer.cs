namespace Galvetix.Controls.DB.UI.Search.PostNoSearch
{
    partial class NsSelectSearchMethod
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースが破棄される場合 true、破棄されない場合は false です。</param>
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
            this.pnlWrapper = new System.Windows.Forms.Panel();
            this.btnClose = new ucButton();
            this.btnAddrKana = new ucButton();
            this.btnAddr = new ucButton();
            this.btnPostNo = new ucButton();
            this.pnlWrapper.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWrapper
            // 
            this.pnlWrapper.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlWrapper.Controls.Add(this.btnClose);
            this.pnlWrapper.Controls.Add(this.btnAddrKana);
            this.pnlWrapper.Controls.Add(this.btnAddr);
            this.pnlWrapper.Controls.Add(this.btnPostNo);
            this.pnlWrapper.Location = new System.Drawing.Point(0, 0);
            this.pnlWrapper.Name = "pnlWrapper";
            this.pnlWrapper.Size = new System.Drawing.Size(280, 240);
            this.pnlWrapper.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.ApplyStyle = ucButton.ButtonStyle.Close;
            this.btnClose.AutoShrink = true;
            this.btnClose.BackColorSet.Disable = System.Drawing.SystemColors.ControlLight;
            this.btnClose.BackColorSet.Hover = System.Drawing.SystemColors.ControlLight;
            this.btnClose.BackColorSet.Normal = System.Drawing.SystemColors.Control;
            this.btnClose.BackColorSet.Selected = System.Drawing.SystemColors.ControlDark;
            this.btnClose.BorderColorSet.Disable = System.Drawing.SystemColors.InactiveBorder;
            this.btnClose.BorderColorSet.Hover = System.Drawing.SystemColors.Highlight;
            this.btnClose.BorderColorSet.Normal = System.Drawing.SystemColors.ActiveBorder;
            this.btnClose.BorderColorSet.Selected = System.Drawing.SystemColors.ControlDarkDark;
            this.btnClose.BtnBorder = true;
            this.btnClose.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnClose.DebugDisable = true;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnClose.EnableIcon = false;
            this.btnClose.EnableTitle = true;
            this.btnClose.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnClose.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnClose.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnClose.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnClose.IconKey = IconKey.None;
            this.btnClose.IconSize = new System.Drawing.Size(20, 20);
            this.btnClose.IconTextSpace = 0;
            this.btnClose.Location = new System.Drawing.Point(30, 180);
            this.btnClose.Margin = new System.Windows.Forms.Padding(30);
            this.btnClose.Name = "btnClose";
            this.btnClose.Pushable = true;
            this.btnClose.Size = new System.Drawing.Size(220, 30);
            this.btnClose.TabIndex = 3;
            this.btnClose.Title = "閉じる";
            this.btnClose.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            this.btnClose.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnClose.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnClose.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnClose.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnClose.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Left;
            this.btnClose.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            this.btnClose.ToolTipMessage = "";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnAddrKana
            // 
            this.btnAddrKana.ApplyStyle = ucButton.ButtonStyle.Next;
            this.btnAddrKana.AutoShrink = true;
            this.btnAddrKana.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnAddrKana.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(243)))), ((int)(((byte)(250)))));
            this.btnAddrKana.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnAddrKana.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(212)))), ((int)(((byte)(235)))));
            this.btnAddrKana.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnAddrKana.BorderColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(230)))), ((int)(((byte)(242)))));
            this.btnAddrKana.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            this.btnAddrKana.BorderColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnAddrKana.BtnBorder = true;
            this.btnAddrKana.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnAddrKana.DebugDisable = true;
            this.btnAddrKana.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnAddrKana.EnableIcon = false;
            this.btnAddrKana.EnableTitle = true;
            this.btnAddrKana.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnAddrKana.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnAddrKana.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnAddrKana.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnAddrKana.IconKey = IconKey.None;
            this.btnAddrKana.IconSize = new System.Drawing.Size(20, 20);
            this.btnAddrKana.IconTextSpace = 0;
            this.btnAddrKana.Location = new System.Drawing.Point(30, 120);
            this.btnAddrKana.Margin = new System.Windows.Forms.Padding(30, 15, 30, 0);
            this.btnAddrKana.Name = "btnAddrKana";
            this.btnAddrKana.Pushable = true;
            this.btnAddrKana.Size = new System.Drawing.Size(220, 30);
            this.btnAddrKana.TabIndex = 2;
            this.btnAddrKana.Title = "住所ﾌﾘｶﾞﾅにて検索する";
            this.btnAddrKana.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnAddrKana.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnAddrKana.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnAddrKana.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnAddrKana.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnAddrKana.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Left;
            this.btnAddrKana.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            this.btnAddrKana.ToolTipMessage = "";
            this.btnAddrKana.Click += new System.EventHandler(this.btnAddrKana_Click);
            // 
            // btnAddr
            // 
            this.btnAddr.ApplyStyle = ucButton.ButtonStyle.Next;
            this.btnAddr.AutoShrink = true;
            this.btnAddr.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnAddr.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(243)))), ((int)(((byte)(250)))));
            this.btnAddr.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnAddr.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(212)))), ((int)(((byte)(235)))));
            this.btnAddr.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnAddr.BorderColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(230)))), ((int)(((byte)(242)))));
            this.btnAddr.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            this.btnAddr.BorderColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnAddr.BtnBorder = true;
            this.btnAddr.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnAddr.DebugDisable = true;
            this.btnAddr.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnAddr.EnableIcon = false;
            this.btnAddr.EnableTitle = true;
            this.btnAddr.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnAddr.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnAddr.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnAddr.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnAddr.IconKey = IconKey.None;
            this.btnAddr.IconSize = new System.Drawing.Size(20, 20);
            this.btnAddr.IconTextSpace = 0;
            this.btnAddr.Location = new System.Drawing.Point(30, 75);
            this.btnAddr.Margin = new System.Windows.Forms.Padding(30, 15, 30, 0);
            this.btnAddr.Name = "btnAddr";
            this.btnAddr.Pushable = true;
            this.btnAddr.Size = new System.Drawing.Size(220, 30);
            this.btnAddr.TabIndex = 1;
            this.btnAddr.Title = "住所にて検索する";
            this.btnAddr.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnAddr.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnAddr.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnAddr.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnAddr.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnAddr.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Left;
            this.btnAddr.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            this.btnAddr.ToolTipMessage = "";
            this.btnAddr.Click += new System.EventHandler(this.btnAddr_Click);
            // 
            // btnPostNo
            // 
            this.btnPostNo.ApplyStyle = ucButton.ButtonStyle.Next;
            this.btnPostNo.AutoShrink = true;
            this.btnPostNo.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnPostNo.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(243)))), ((int)(((byte)(250)))));
            this.btnPostNo.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnPostNo.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(212)))), ((int)(((byte)(235)))));
            this.btnPostNo.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnPostNo.BorderColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(230)))), ((int)(((byte)(242)))));
            this.btnPostNo.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            this.btnPostNo.BorderColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnPostNo.BtnBorder = true;
            this.btnPostNo.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnPostNo.DebugDisable = true;
            this.btnPostNo.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPostNo.EnableIcon = false;
            this.btnPostNo.EnableTitle = true;
            this.btnPostNo.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnPostNo.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnPostNo.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnPostNo.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnPostNo.IconKey = IconKey.None;
            this.btnPostNo.IconSize = new System.Drawing.Size(20, 20);
            this.btnPostNo.IconTextSpace = 0;
            this.btnPostNo.Location = new System.Drawing.Point(30, 30);
            this.btnPostNo.Margin = new System.Windows.Forms.Padding(30, 30, 30, 0);
            this.btnPostNo.Name = "btnPostNo";
            this.btnPostNo.Pushable = true;
            this.btnPostNo.Size = new System.Drawing.Size(220, 30);
            this.btnPostNo.TabIndex = 0;
            this.btnPostNo.Title = "郵便番号にて検索する";
            this.btnPostNo.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnPostNo.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnPostNo.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnPostNo.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnPostNo.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnPostNo.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Left;
            this.btnPostNo.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            this.btnPostNo.ToolTipMessage = "";
            this.btnPostNo.Click += new System.EventHandler(this.btnPostNo_Click);
            // 
            // NsSelectSearchMethod
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlWrapper);
            this.Name = "NsSelectSearchMethod";
            this.Size = new System.Drawing.Size(280, 240);
            this.pnlWrapper.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlWrapper;
        private ucButton btnPostNo;
        private ucButton btnAddrKana;
        private ucButton btnAddr;
        private ucButton btnClose;
    }
}
