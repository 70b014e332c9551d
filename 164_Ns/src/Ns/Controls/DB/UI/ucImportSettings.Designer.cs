namespace Ns.Controls.DB.UI
{
    partial class ucImportSettings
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
            this.pnImportSettings = new System.Windows.Forms.Panel();
            this.gcLabel1 = new GrapeCity.Win.Buttons.GcLabel();
            this.lblAnnotation02 = new GrapeCity.Win.Buttons.GcLabel();
            this.pnButtonList = new System.Windows.Forms.Panel();
            this.btnSend = new ucButton();
            this.ddlStartRowHandling = new ucComboBox();
            this.lblStartRowHamdling = new GrapeCity.Win.Buttons.GcLabel();
            this.txtImportStartRow = new ucNumber();
            this.lblImportStarRow = new GrapeCity.Win.Buttons.GcLabel();
            this.lblAnnotation01 = new GrapeCity.Win.Buttons.GcLabel();
            this.gcShortcut1 = new GrapeCity.Win.Editors.GcShortcut(this.components);
            this.pnImportSettings.SuspendLayout();
            this.pnButtonList.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnImportSettings
            // 
            this.pnImportSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnImportSettings.BackColor = System.Drawing.Color.White;
            this.pnImportSettings.Controls.Add(this.gcLabel1);
            this.pnImportSettings.Controls.Add(this.lblAnnotation02);
            this.pnImportSettings.Controls.Add(this.pnButtonList);
            this.pnImportSettings.Controls.Add(this.ddlStartRowHandling);
            this.pnImportSettings.Controls.Add(this.lblStartRowHamdling);
            this.pnImportSettings.Controls.Add(this.txtImportStartRow);
            this.pnImportSettings.Controls.Add(this.lblImportStarRow);
            this.pnImportSettings.Controls.Add(this.lblAnnotation01);
            this.pnImportSettings.Location = new System.Drawing.Point(0, 0);
            this.pnImportSettings.Margin = new System.Windows.Forms.Padding(0);
            this.pnImportSettings.Name = "pnImportSettings";
            this.pnImportSettings.Size = new System.Drawing.Size(500, 300);
            this.pnImportSettings.TabIndex = 0;
            // 
            // gcLabel1
            // 
            this.gcLabel1.AutoShrink = true;
            this.gcLabel1.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.gcLabel1.Location = new System.Drawing.Point(254, 80);
            this.gcLabel1.Margin = new System.Windows.Forms.Padding(0);
            this.gcLabel1.Name = "gcLabel1";
            this.gcLabel1.Size = new System.Drawing.Size(50, 30);
            this.gcLabel1.TabIndex = 18;
            this.gcLabel1.Text = "行目";
            // 
            // lblAnnotation02
            // 
            this.lblAnnotation02.AutoShrink = true;
            this.lblAnnotation02.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblAnnotation02.Location = new System.Drawing.Point(20, 130);
            this.lblAnnotation02.Margin = new System.Windows.Forms.Padding(0);
            this.lblAnnotation02.Name = "lblAnnotation02";
            this.lblAnnotation02.Size = new System.Drawing.Size(337, 28);
            this.lblAnnotation02.TabIndex = 17;
            this.lblAnnotation02.Text = "データの先頭行の扱いを指定して下さい。";
            // 
            // pnButtonList
            // 
            this.pnButtonList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnButtonList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.pnButtonList.Controls.Add(this.btnSend);
            this.pnButtonList.Location = new System.Drawing.Point(0, 250);
            this.pnButtonList.Margin = new System.Windows.Forms.Padding(0);
            this.pnButtonList.Name = "pnButtonList";
            this.pnButtonList.Size = new System.Drawing.Size(500, 50);
            this.pnButtonList.TabIndex = 16;
            // 
            // btnSend
            // 
            this.btnSend.ApplyStyle = ucButton.ButtonStyle.None;
            this.btnSend.AutoShrink = true;
            this.btnSend.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnSend.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(243)))), ((int)(((byte)(250)))));
            this.btnSend.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnSend.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(212)))), ((int)(((byte)(235)))));
            this.btnSend.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnSend.BorderColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnSend.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            this.btnSend.BorderColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(159)))), ((int)(((byte)(238)))));
            this.btnSend.BtnBorder = true;
            this.btnSend.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnSend.DebugDisable = true;
            this.btnSend.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSend.EnableIcon = false;
            this.btnSend.EnableTitle = true;
            this.btnSend.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnSend.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnSend.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnSend.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnSend.IconKey = IconKey.None;
            this.btnSend.IconSize = new System.Drawing.Size(20, 20);
            this.btnSend.IconTextSpace = 0;
            this.btnSend.Location = new System.Drawing.Point(210, 10);
            this.btnSend.Margin = new System.Windows.Forms.Padding(0);
            this.btnSend.Name = "btnSend";
            this.btnSend.Pushable = true;
            this.btnSend.Shortcut = System.Windows.Forms.Keys.None;
            this.btnSend.Size = new System.Drawing.Size(75, 30);
            this.btnSend.TabIndex = 1;
            this.btnSend.Title = "OK";
            this.btnSend.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnSend.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnSend.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnSend.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnSend.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnSend.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnSend.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            this.btnSend.ToolTipMessage = "";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // ddlStartRowHandling
            // 
            this.ddlStartRowHandling.AllowNextBackShortCut = true;
            this.ddlStartRowHandling.BgColor = System.Drawing.Color.White;
            this.ddlStartRowHandling.Border = true;
            this.ddlStartRowHandling.BorderColor = System.Drawing.Color.LightGray;
            this.ddlStartRowHandling.DDLStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlStartRowHandling.Disable = false;
            this.ddlStartRowHandling.ErrorMessageShow = true;
            this.ddlStartRowHandling.ErrorMsgFontSize = 0;
            this.ddlStartRowHandling.HelpId = "CMN002_002";
            this.ddlStartRowHandling.HighlightText = false;
            this.ddlStartRowHandling.ListHeaderShow = false;
            this.ddlStartRowHandling.Location = new System.Drawing.Point(200, 190);
            this.ddlStartRowHandling.Mandatory = false;
            this.ddlStartRowHandling.Margin = new System.Windows.Forms.Padding(0);
            this.ddlStartRowHandling.MultiColumnDispIndex = "1";
            this.ddlStartRowHandling.MultiColumnSeparator = ":";
            this.ddlStartRowHandling.Name = "ddlStartRowHandling";
            this.ddlStartRowHandling.PlaceHolderShow = false;
            this.ddlStartRowHandling.PlaceHolderText = "";
            this.ddlStartRowHandling.SelectIndex = -1;
            this.ddlStartRowHandling.SelectText = "";
            this.ddlStartRowHandling.SelectValue = "";
            this.ddlStartRowHandling.ShowColumn = 0;
            this.ddlStartRowHandling.Size = new System.Drawing.Size(250, 30);
            this.ddlStartRowHandling.SpinOnWheel = false;
            this.ddlStartRowHandling.TabIndex = 15;
            this.ddlStartRowHandling.ToolTipMessage = "";
            // 
            // lblStartRowHamdling
            // 
            this.lblStartRowHamdling.AutoShrink = true;
            this.lblStartRowHamdling.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblStartRowHamdling.Location = new System.Drawing.Point(42, 190);
            this.lblStartRowHamdling.Margin = new System.Windows.Forms.Padding(0);
            this.lblStartRowHamdling.Name = "lblStartRowHamdling";
            this.lblStartRowHamdling.Size = new System.Drawing.Size(111, 30);
            this.lblStartRowHamdling.TabIndex = 14;
            this.lblStartRowHamdling.Text = "先頭行の扱い";
            this.lblStartRowHamdling.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // txtImportStartRow
            // 
            this.txtImportStartRow.AllowDataCheck = true;
            this.txtImportStartRow.AllowNextBackShortCut = true;
            this.txtImportStartRow.AllowSpinButton = false;
            this.txtImportStartRow.AllowToolTip = true;
            this.txtImportStartRow.BgColor = System.Drawing.Color.White;
            this.txtImportStartRow.Border = true;
            this.txtImportStartRow.BorderColor = System.Drawing.Color.LightGray;
            this.txtImportStartRow.Calculator = GrapeCity.Win.Editors.ButtonVisibility.NotShown;
            this.txtImportStartRow.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
            this.txtImportStartRow.Disable = false;
            this.txtImportStartRow.EditMode = GrapeCity.Win.Editors.EditMode.Insert;
            this.txtImportStartRow.ErrorMessageShow = true;
            this.txtImportStartRow.ErrorMsgFontSize = 0;
            this.txtImportStartRow.ExitOnLastChar = false;
            this.txtImportStartRow.FieldFormat = null;
            this.txtImportStartRow.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
            this.txtImportStartRow.HelpId = "CMN002_001";
            this.txtImportStartRow.HighlightText = false;
            this.txtImportStartRow.InputOverBehavior = GrapeCity.Win.Editors.MaxMinBehavior.Keep;
            this.txtImportStartRow.InputValue = null;
            this.txtImportStartRow.Location = new System.Drawing.Point(200, 70);
            this.txtImportStartRow.Mandatory = false;
            this.txtImportStartRow.Margin = new System.Windows.Forms.Padding(0);
            this.txtImportStartRow.MaxLength = 28;
            this.txtImportStartRow.MaxValue = new decimal(new int[] {
            268435455,
            1042612833,
            542101086,
            0});
            this.txtImportStartRow.MinValue = new decimal(new int[] {
            268435455,
            1042612833,
            542101086,
            -2147483648});
            this.txtImportStartRow.Name = "txtImportStartRow";
            this.txtImportStartRow.NegativeForeColor = System.Drawing.Color.Black;
            this.txtImportStartRow.NegativeLength = 0;
            this.txtImportStartRow.PlaceHolderShow = false;
            this.txtImportStartRow.PlaceHolderText = "";
            this.txtImportStartRow.PositiveForeColor = System.Drawing.Color.Black;
            this.txtImportStartRow.PositiveLength = 28;
            this.txtImportStartRow.ReadOnly = false;
            this.txtImportStartRow.RoundType = GrapeCity.Win.Editors.RoundPattern.AwayFromZero;
            this.txtImportStartRow.Size = new System.Drawing.Size(50, 30);
            this.txtImportStartRow.SpinIncrement = 1;
            this.txtImportStartRow.SpinOnKeys = false;
            this.txtImportStartRow.SpinOnWheel = false;
            this.txtImportStartRow.SpinOnWrap = false;
            this.txtImportStartRow.TabIndex = 2;
            this.txtImportStartRow.ToolTipMessage = "";
            this.txtImportStartRow.ValueSign = GrapeCity.Win.Editors.ValueSignControl.Both;
            // 
            // lblImportStarRow
            // 
            this.lblImportStarRow.AutoShrink = true;
            this.lblImportStarRow.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblImportStarRow.Location = new System.Drawing.Point(42, 80);
            this.lblImportStarRow.Margin = new System.Windows.Forms.Padding(0);
            this.lblImportStarRow.Name = "lblImportStarRow";
            this.lblImportStarRow.Size = new System.Drawing.Size(88, 30);
            this.lblImportStarRow.TabIndex = 1;
            this.lblImportStarRow.Text = "読込開始行";
            // 
            // lblAnnotation01
            // 
            this.lblAnnotation01.AutoShrink = true;
            this.lblAnnotation01.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblAnnotation01.Location = new System.Drawing.Point(20, 20);
            this.lblAnnotation01.Margin = new System.Windows.Forms.Padding(0);
            this.lblAnnotation01.Name = "lblAnnotation01";
            this.lblAnnotation01.Size = new System.Drawing.Size(337, 28);
            this.lblAnnotation01.TabIndex = 0;
            this.lblAnnotation01.Text = "データの読み込み開始行を指定して下さい。";
            // 
            // ucImportSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnImportSettings);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucImportSettings";
            this.Size = new System.Drawing.Size(500, 300);
            this.pnImportSettings.ResumeLayout(false);
            this.pnButtonList.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnImportSettings;
        private GrapeCity.Win.Buttons.GcLabel lblAnnotation01;
        private ucNumber txtImportStartRow;
        private GrapeCity.Win.Buttons.GcLabel lblImportStarRow;
        private ucComboBox ddlStartRowHandling;
        private GrapeCity.Win.Buttons.GcLabel lblStartRowHamdling;
        private System.Windows.Forms.Panel pnButtonList;
        private GrapeCity.Win.Buttons.GcLabel lblAnnotation02;
        private GrapeCity.Win.Editors.GcShortcut gcShortcut1;
        private GrapeCity.Win.Buttons.GcLabel gcLabel1;
        private ucButton btnSend;
    }
}
