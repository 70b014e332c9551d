namespace Ns.Controls.DB.UI.Search.PostNoSearch
{
    partial class ucPostNo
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

        #region コンポーネント デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblSeparator = new GrapeCity.Win.Buttons.GcLabel();
            this.btnSearch = new ucButton();
            this.cmAddrSearch = new MouseHoverContextMenuStrip(this.components);
            this.picHelp = new ucCircleIcon();
            this.numFrontPostNumber = new ucTextBox();
            this.numRearPostNumber = new ucTextBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblSeparator
            // 
            this.lblSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSeparator.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblSeparator.Location = new System.Drawing.Point(50, 0);
            this.lblSeparator.Margin = new System.Windows.Forms.Padding(0);
            this.lblSeparator.Name = "lblSeparator";
            this.lblSeparator.Size = new System.Drawing.Size(20, 30);
            this.lblSeparator.TabIndex = 2;
            this.lblSeparator.Text = "-";
            this.lblSeparator.TextHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.lblSeparator.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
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
            this.btnSearch.ContextMenuStrip = this.cmAddrSearch;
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
            this.btnSearch.Location = new System.Drawing.Point(60, 0);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Pushable = true;
            this.btnSearch.Shortcut = System.Windows.Forms.Keys.None;
            this.btnSearch.Size = new System.Drawing.Size(70, 30);
            this.btnSearch.TabIndex = 3;
            this.btnSearch.Title = "検索";
            this.btnSearch.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            this.btnSearch.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnSearch.TitleColorSet.Normal = System.Drawing.Color.White;
            this.btnSearch.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnSearch.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnSearch.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnSearch.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            this.btnSearch.ToolTipMessage = "";
            this.btnSearch.Visible = false;
            this.btnSearch.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnSearch_MouseDown);
            // 
            // cmAddrSearch
            // 
            this.cmAddrSearch.MenuItemFont = new System.Drawing.Font("メイリオ", 9F);
            this.cmAddrSearch.MenuItemIconSize = new System.Drawing.Size(22, 22);
            this.cmAddrSearch.Name = "mouseHoverContextMenuStrip1";
            this.cmAddrSearch.ShowDirection = System.Windows.Forms.ToolStripDropDownDirection.Default;
            this.cmAddrSearch.ShowImageMargin = false;
            this.cmAddrSearch.ShowOffset = new System.Drawing.Point(0, 0);
            this.cmAddrSearch.ShowPivot = MouseHoverContextMenuStrip.ContextMenuPivot.BottomLeft;
            this.cmAddrSearch.Size = new System.Drawing.Size(36, 4);
            // 
            // picHelp
            // 
            this.picHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.picHelp.CircleColor = System.Drawing.Color.FromArgb(240, 243, 250);
            this.picHelp.CircleSize = 64;
            this.picHelp.Icon = IconKey.Help;
            this.picHelp.IconColor = System.Drawing.Color.FromArgb(65, 109, 191);
            this.picHelp.IconSize = new System.Drawing.Size(22, 22);
            this.picHelp.Location = new System.Drawing.Point(100, 0);
            this.picHelp.Margin = new System.Windows.Forms.Padding(0);
            this.picHelp.Name = "picHelp";
            this.picHelp.Size = new System.Drawing.Size(30, 30);
            this.picHelp.TabIndex = 4;
            this.picHelp.Visible = false;
            this.picHelp.Click += new System.EventHandler(this.picHelp_Click);
            // 
            // numFrontPostNumber
            // 
            this.numFrontPostNumber.AllowDataCheck = false;
            this.numFrontPostNumber.AllowNextBackShortCut = true;
            this.numFrontPostNumber.AllowSpace = GrapeCity.Win.Editors.AllowSpace.None;
            this.numFrontPostNumber.AllowToolTip = false;
            this.numFrontPostNumber.BgColor = System.Drawing.Color.White;
            this.numFrontPostNumber.Border = true;
            this.numFrontPostNumber.BorderColor = System.Drawing.Color.LightGray;
            this.numFrontPostNumber.CaretHide = false;
            this.numFrontPostNumber.Disable = false;
            this.numFrontPostNumber.ErrorMessageShow = true;
            this.numFrontPostNumber.ErrorMsgFontSize = 0;
            this.numFrontPostNumber.ExitOnLastChar = true;
            this.numFrontPostNumber.HelpId = "";
            this.numFrontPostNumber.HighlightText = true;
            this.numFrontPostNumber.InputText = "";
            this.numFrontPostNumber.InputTextFormat = "9";
            this.numFrontPostNumber.LineSpace = 0;
            this.numFrontPostNumber.Location = new System.Drawing.Point(0, 0);
            this.numFrontPostNumber.Mandatory = false;
            this.numFrontPostNumber.Margin = new System.Windows.Forms.Padding(0);
            this.numFrontPostNumber.MaxLength = 3;
            this.numFrontPostNumber.MaxLengthUnit = GrapeCity.Win.Editors.LengthUnit.Char;
            this.numFrontPostNumber.MultiRow = false;
            this.numFrontPostNumber.Name = "numFrontPostNumber";
            this.numFrontPostNumber.PlaceHolderShow = false;
            this.numFrontPostNumber.PlaceHolderText = "";
            this.numFrontPostNumber.ReadOnly = false;
            this.numFrontPostNumber.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.numFrontPostNumber.SelectionLength = 0;
            this.numFrontPostNumber.SelectionStart = 0;
            this.numFrontPostNumber.Size = new System.Drawing.Size(50, 30);
            this.numFrontPostNumber.TabIndex = 5;
            this.numFrontPostNumber.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.numFrontPostNumber.ToolTipMessage = "";
            this.numFrontPostNumber.Enter += new System.EventHandler(this.PostNumber_Enter);
            this.numFrontPostNumber.Leave += new System.EventHandler(this.utxtAddrNo_Leave);
            // 
            // numRearPostNumber
            // 
            this.numRearPostNumber.AllowDataCheck = false;
            this.numRearPostNumber.AllowNextBackShortCut = true;
            this.numRearPostNumber.AllowSpace = GrapeCity.Win.Editors.AllowSpace.None;
            this.numRearPostNumber.AllowToolTip = false;
            this.numRearPostNumber.BgColor = System.Drawing.Color.White;
            this.numRearPostNumber.Border = true;
            this.numRearPostNumber.BorderColor = System.Drawing.Color.LightGray;
            this.numRearPostNumber.CaretHide = false;
            this.numRearPostNumber.Disable = false;
            this.numRearPostNumber.ErrorMessageShow = true;
            this.numRearPostNumber.ErrorMsgFontSize = 0;
            this.numRearPostNumber.ExitOnLastChar = true;
            this.numRearPostNumber.HelpId = "";
            this.numRearPostNumber.HighlightText = true;
            this.numRearPostNumber.InputText = "";
            this.numRearPostNumber.InputTextFormat = "9";
            this.numRearPostNumber.LineSpace = 0;
            this.numRearPostNumber.Location = new System.Drawing.Point(70, 0);
            this.numRearPostNumber.Mandatory = false;
            this.numRearPostNumber.Margin = new System.Windows.Forms.Padding(0);
            this.numRearPostNumber.MaxLength = 4;
            this.numRearPostNumber.MaxLengthUnit = GrapeCity.Win.Editors.LengthUnit.Char;
            this.numRearPostNumber.MultiRow = false;
            this.numRearPostNumber.Name = "numRearPostNumber";
            this.numRearPostNumber.PlaceHolderShow = false;
            this.numRearPostNumber.PlaceHolderText = "";
            this.numRearPostNumber.ReadOnly = false;
            this.numRearPostNumber.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.numRearPostNumber.SelectionLength = 0;
            this.numRearPostNumber.SelectionStart = 0;
            this.numRearPostNumber.Size = new System.Drawing.Size(60, 30);
            this.numRearPostNumber.TabIndex = 6;
            this.numRearPostNumber.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.numRearPostNumber.ToolTipMessage = "";
            this.numRearPostNumber.Enter += new System.EventHandler(this.PostNumber_Enter);
            this.numRearPostNumber.Leave += new System.EventHandler(this.utxtAddrNo_Leave);
            // 
            // ucPostNo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numRearPostNumber);
            this.Controls.Add(this.numFrontPostNumber);
            this.Controls.Add(this.picHelp);
            this.Controls.Add(this.lblSeparator);
            this.Controls.Add(this.btnSearch);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucPostNo";
            this.Size = new System.Drawing.Size(130, 30);
            this.Load += new System.EventHandler(this.ucPostNo_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private GrapeCity.Win.Buttons.GcLabel lblSeparator;
        private ucButton btnSearch;
        private ucCircleIcon picHelp;
        private ucTextBox numFrontPostNumber;
        private ucTextBox numRearPostNumber;
        private System.Windows.Forms.ToolTip toolTip;
        private MouseHoverContextMenuStrip cmAddrSearch;
    }
}
