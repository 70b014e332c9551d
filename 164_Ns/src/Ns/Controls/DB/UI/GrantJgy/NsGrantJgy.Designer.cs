namespace Ns.Controls.DB.UI.GrantJgy
{
    partial class NsGrantJgy
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NsGrantJgy));
            pnlBase = new System.Windows.Forms.Panel();
            pnlMain = new System.Windows.Forms.Panel();
            pnlSide = new System.Windows.Forms.Panel();
            btnModeChange = new ucButton();
            panel1 = new System.Windows.Forms.Panel();
            btnNext = new ucButton();
            btnPrev = new ucButton();
            spSelectorList = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("pnlSide.Controls"));
            spSelectorList_Sheet1 = spSelectorList.GetSheet(0);
            chkNoConfirmToNext = new GrapeCity.Win.Buttons.GcCheckBox();
            lblListPerMode = new GrapeCity.Win.Buttons.GcLabel();
            pnDetailArea = new System.Windows.Forms.Panel();
            roundedPanel1 = new RoundedPanel();
            panel2 = new System.Windows.Forms.Panel();
            spAuthorityList = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("panel2.Controls"));
            spAuthorityList_Sheet1 = spAuthorityList.GetSheet(0);
            btnHideView = new ucButton();
            pnlFoot = new System.Windows.Forms.Panel();
            btnSave = new ucButton();
            pnFooterLine = new System.Windows.Forms.Panel();
            btnBack = new ucButton();
            pnlHead = new System.Windows.Forms.Panel();
            btnRefresh = new ucButton();
            lblUserName = new GrapeCity.Win.Buttons.GcLabel();
            lblTitle = new GrapeCity.Win.Buttons.GcLabel();
            icoHead = new ucCircleIcon();
            pnlBase.SuspendLayout();
            pnlMain.SuspendLayout();
            pnlSide.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)spSelectorList).BeginInit();
            pnDetailArea.SuspendLayout();
            roundedPanel1.SuspendLayout();
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)spAuthorityList).BeginInit();
            pnlFoot.SuspendLayout();
            pnlHead.SuspendLayout();
            SuspendLayout();
            // 
            // pnlBase
            // 
            pnlBase.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlBase.Controls.Add(pnlMain);
            pnlBase.Controls.Add(pnlFoot);
            pnlBase.Controls.Add(pnlHead);
            pnlBase.Location = new System.Drawing.Point(0, 0);
            pnlBase.Name = "pnlBase";
            pnlBase.Size = new System.Drawing.Size(1220, 650);
            pnlBase.TabIndex = 0;
            // 
            // pnlMain
            // 
            pnlMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlMain.Controls.Add(pnlSide);
            pnlMain.Controls.Add(pnDetailArea);
            pnlMain.Location = new System.Drawing.Point(0, 70);
            pnlMain.Name = "pnlMain";
            pnlMain.Size = new System.Drawing.Size(1220, 530);
            pnlMain.TabIndex = 3;
            // 
            // pnlSide
            // 
            pnlSide.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            pnlSide.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlSide.Controls.Add(btnModeChange);
            pnlSide.Controls.Add(panel1);
            pnlSide.Controls.Add(spSelectorList);
            pnlSide.Controls.Add(chkNoConfirmToNext);
            pnlSide.Controls.Add(lblListPerMode);
            pnlSide.Location = new System.Drawing.Point(0, 0);
            pnlSide.Name = "pnlSide";
            pnlSide.Size = new System.Drawing.Size(315, 530);
            pnlSide.TabIndex = 15;
            // 
            // btnModeChange
            // 
            btnModeChange.ApplyStyle = ucButton.ButtonStyle.Default;
            btnModeChange.AutoShrink = true;
            btnModeChange.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnModeChange.BackColorSet.Hover = System.Drawing.Color.FromArgb(240, 243, 250);
            btnModeChange.BackColorSet.Normal = System.Drawing.Color.White;
            btnModeChange.BackColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            btnModeChange.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnModeChange.BorderColorSet.Hover = System.Drawing.Color.FromArgb(115, 159, 238);
            btnModeChange.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            btnModeChange.BorderColorSet.Selected = System.Drawing.Color.FromArgb(115, 159, 238);
            btnModeChange.BtnBorder = true;
            btnModeChange.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnModeChange.DebugDisable = true;
            btnModeChange.DialogResult = System.Windows.Forms.DialogResult.None;
            btnModeChange.EnableIcon = true;
            btnModeChange.EnableTitle = true;
            btnModeChange.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnModeChange.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnModeChange.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnModeChange.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnModeChange.IconKey = IconKey.Switch;
            btnModeChange.IconSize = new System.Drawing.Size(20, 20);
            btnModeChange.IconTextSpace = 0;
            btnModeChange.Location = new System.Drawing.Point(189, 5);
            btnModeChange.Margin = new System.Windows.Forms.Padding(0);
            btnModeChange.Name = "btnModeChange";
            btnModeChange.Pushable = true;
            btnModeChange.Shortcut = System.Windows.Forms.Keys.None;
            btnModeChange.Size = new System.Drawing.Size(111, 35);
            btnModeChange.TabIndex = 6;
            btnModeChange.Title = "切り替え";
            btnModeChange.TitleColorSet.Disable = System.Drawing.Color.Gray;
            btnModeChange.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnModeChange.TitleColorSet.Normal = System.Drawing.Color.Black;
            btnModeChange.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnModeChange.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnModeChange.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnModeChange.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnModeChange.ToolTipMessage = "";
            btnModeChange.Click += BtnModeChange_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(btnNext);
            panel1.Controls.Add(btnPrev);
            panel1.Location = new System.Drawing.Point(15, 90);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(280, 30);
            panel1.TabIndex = 0;
            // 
            // btnNext
            // 
            btnNext.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            btnNext.ApplyStyle = ucButton.ButtonStyle.Primary;
            btnNext.AutoShrink = true;
            btnNext.BackColor = System.Drawing.SystemColors.Control;
            btnNext.BackColorSet.Disable = System.Drawing.Color.FromArgb(35, 37, 65);
            btnNext.BackColorSet.Hover = System.Drawing.Color.FromArgb(54, 91, 160);
            btnNext.BackColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnNext.BackColorSet.Selected = System.Drawing.Color.FromArgb(42, 73, 130);
            btnNext.BorderColorSet.Disable = System.Drawing.Color.Black;
            btnNext.BorderColorSet.Hover = System.Drawing.Color.Black;
            btnNext.BorderColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnNext.BorderColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            btnNext.BtnBorder = true;
            btnNext.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnNext.DebugDisable = true;
            btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            btnNext.EnableIcon = true;
            btnNext.EnableTitle = true;
            btnNext.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnNext.ForeColor = System.Drawing.SystemColors.HighlightText;
            btnNext.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnNext.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnNext.IconColorSet.Normal = System.Drawing.Color.White;
            btnNext.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnNext.IconKey = IconKey.ArrowRight;
            btnNext.IconSize = new System.Drawing.Size(25, 25);
            btnNext.IconTextSpace = 0;
            btnNext.Location = new System.Drawing.Point(0, 0);
            btnNext.Margin = new System.Windows.Forms.Padding(30, 10, 0, 10);
            btnNext.Name = "btnNext";
            btnNext.Pushable = true;
            btnNext.Shortcut = System.Windows.Forms.Keys.None;
            btnNext.Size = new System.Drawing.Size(130, 30);
            btnNext.TabIndex = 3;
            btnNext.Title = "次の人へ";
            btnNext.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            btnNext.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnNext.TitleColorSet.Normal = System.Drawing.Color.White;
            btnNext.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnNext.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnNext.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnNext.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnNext.ToolTipMessage = "";
            btnNext.Click += BtnNext_Click;
            // 
            // btnPrev
            // 
            btnPrev.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            btnPrev.ApplyStyle = ucButton.ButtonStyle.Default;
            btnPrev.AutoShrink = true;
            btnPrev.BackColor = System.Drawing.SystemColors.Control;
            btnPrev.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnPrev.BackColorSet.Hover = System.Drawing.Color.FromArgb(240, 243, 250);
            btnPrev.BackColorSet.Normal = System.Drawing.Color.White;
            btnPrev.BackColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            btnPrev.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnPrev.BorderColorSet.Hover = System.Drawing.Color.FromArgb(115, 159, 238);
            btnPrev.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            btnPrev.BorderColorSet.Selected = System.Drawing.Color.FromArgb(115, 159, 238);
            btnPrev.BtnBorder = true;
            btnPrev.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnPrev.DebugDisable = true;
            btnPrev.DialogResult = System.Windows.Forms.DialogResult.None;
            btnPrev.EnableIcon = true;
            btnPrev.EnableTitle = true;
            btnPrev.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnPrev.ForeColor = System.Drawing.SystemColors.HighlightText;
            btnPrev.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnPrev.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnPrev.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnPrev.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnPrev.IconKey = IconKey.ArrowLeft;
            btnPrev.IconSize = new System.Drawing.Size(25, 25);
            btnPrev.IconTextSpace = 0;
            btnPrev.Location = new System.Drawing.Point(150, 0);
            btnPrev.Margin = new System.Windows.Forms.Padding(30, 10, 0, 10);
            btnPrev.Name = "btnPrev";
            btnPrev.Pushable = true;
            btnPrev.Shortcut = System.Windows.Forms.Keys.None;
            btnPrev.Size = new System.Drawing.Size(130, 30);
            btnPrev.TabIndex = 4;
            btnPrev.Title = "前の人へ";
            btnPrev.TitleColorSet.Disable = System.Drawing.Color.Gray;
            btnPrev.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnPrev.TitleColorSet.Normal = System.Drawing.Color.Black;
            btnPrev.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnPrev.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnPrev.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnPrev.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnPrev.ToolTipMessage = "";
            btnPrev.Click += BtnPrev_Click;
            // 
            // spSelectorList
            // 
            spSelectorList.AccessibleDescription = "spSelectorList, Sheet1, Row 0, Column 0";
            spSelectorList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            spSelectorList.BackColor = System.Drawing.SystemColors.Control;
            spSelectorList.Font = new System.Drawing.Font("メイリオ", 12F);
            spSelectorList.Location = new System.Drawing.Point(5, 130);
            spSelectorList.Name = "spSelectorList";
            spSelectorList.Size = new System.Drawing.Size(305, 390);
            spSelectorList.TabIndex = 5;
            spSelectorList.CellDoubleClick += SpSelectorList_CellDoubleClick;
            // 
            // chkNoConfirmToNext
            // 
            chkNoConfirmToNext.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            chkNoConfirmToNext.BackColor = System.Drawing.Color.White;
            chkNoConfirmToNext.Font = new System.Drawing.Font("メイリオ", 11.25F);
            chkNoConfirmToNext.Location = new System.Drawing.Point(15, 45);
            chkNoConfirmToNext.Name = "chkNoConfirmToNext";
            chkNoConfirmToNext.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            chkNoConfirmToNext.Size = new System.Drawing.Size(285, 40);
            chkNoConfirmToNext.TabIndex = 2;
            chkNoConfirmToNext.Text = "確認なしで保存し次に進む";
            chkNoConfirmToNext.UseVisualStyleBackColor = false;
            // 
            // lblListPerMode
            // 
            lblListPerMode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblListPerMode.BackColor = System.Drawing.Color.FromArgb(155, 174, 218);
            lblListPerMode.Font = new System.Drawing.Font("メイリオ", 12F);
            lblListPerMode.ForeColor = System.Drawing.Color.White;
            lblListPerMode.Location = new System.Drawing.Point(5, 5);
            lblListPerMode.Name = "lblListPerMode";
            lblListPerMode.Size = new System.Drawing.Size(181, 35);
            lblListPerMode.TabIndex = 1;
            lblListPerMode.Text = "ユーザーモード";
            lblListPerMode.TextHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            lblListPerMode.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // pnDetailArea
            // 
            pnDetailArea.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnDetailArea.BackColor = System.Drawing.Color.White;
            pnDetailArea.Controls.Add(roundedPanel1);
            pnDetailArea.Controls.Add(btnHideView);
            pnDetailArea.Location = new System.Drawing.Point(315, 0);
            pnDetailArea.Name = "pnDetailArea";
            pnDetailArea.Size = new System.Drawing.Size(905, 530);
            pnDetailArea.TabIndex = 14;
            // 
            // roundedPanel1
            // 
            roundedPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            roundedPanel1.BackColor = System.Drawing.Color.WhiteSmoke;
            roundedPanel1.BorderColor = System.Drawing.Color.LightGray;
            roundedPanel1.BorderThin = 1;
            roundedPanel1.Controls.Add(panel2);
            roundedPanel1.CornerRadius = 3;
            roundedPanel1.Location = new System.Drawing.Point(32, 30);
            roundedPanel1.Margin = new System.Windows.Forms.Padding(30);
            roundedPanel1.Name = "roundedPanel1";
            roundedPanel1.Padding = new System.Windows.Forms.Padding(1);
            roundedPanel1.Size = new System.Drawing.Size(873, 490);
            roundedPanel1.TabIndex = 13;
            // 
            // panel2
            // 
            panel2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            panel2.BackColor = System.Drawing.Color.WhiteSmoke;
            panel2.Controls.Add(spAuthorityList);
            panel2.Location = new System.Drawing.Point(1, 1);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(871, 488);
            panel2.TabIndex = 1;
            // 
            // spAuthorityList
            // 
            spAuthorityList.AccessibleDescription = "spJgyList, Sheet1, Row 0, Column 0";
            spAuthorityList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            spAuthorityList.Font = new System.Drawing.Font("メイリオ", 12F);
            spAuthorityList.Location = new System.Drawing.Point(10, 10);
            spAuthorityList.Name = "spAuthorityList";
            spAuthorityList.Size = new System.Drawing.Size(859, 475);
            spAuthorityList.TabIndex = 6;
            spAuthorityList.TabStop = false;
            spAuthorityList.CellClick += SpAuthorityList_CellClick;
            // 
            // btnHideView
            // 
            btnHideView.ApplyStyle = ucButton.ButtonStyle.Transparent;
            btnHideView.AutoShrink = true;
            btnHideView.BackColor = System.Drawing.Color.WhiteSmoke;
            btnHideView.BackColorSet.Disable = System.Drawing.Color.Empty;
            btnHideView.BackColorSet.Hover = System.Drawing.Color.Empty;
            btnHideView.BackColorSet.Normal = System.Drawing.Color.Transparent;
            btnHideView.BackColorSet.Selected = System.Drawing.Color.Empty;
            btnHideView.BorderColorSet.Disable = System.Drawing.Color.Empty;
            btnHideView.BorderColorSet.Hover = System.Drawing.Color.Empty;
            btnHideView.BorderColorSet.Normal = System.Drawing.Color.Transparent;
            btnHideView.BorderColorSet.Selected = System.Drawing.Color.Empty;
            btnHideView.BtnBorder = false;
            btnHideView.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnHideView.DebugDisable = true;
            btnHideView.DialogResult = System.Windows.Forms.DialogResult.None;
            btnHideView.EnableIcon = true;
            btnHideView.EnableTitle = true;
            btnHideView.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnHideView.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnHideView.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnHideView.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnHideView.IconKey = IconKey.DoubleArrowLeft;
            btnHideView.IconSize = new System.Drawing.Size(20, 20);
            btnHideView.IconTextSpace = 0;
            btnHideView.Location = new System.Drawing.Point(0, 0);
            btnHideView.Margin = new System.Windows.Forms.Padding(0);
            btnHideView.Name = "btnHideView";
            btnHideView.Pushable = true;
            btnHideView.Shortcut = System.Windows.Forms.Keys.None;
            btnHideView.Size = new System.Drawing.Size(31, 30);
            btnHideView.TabIndex = 10;
            btnHideView.Title = "";
            btnHideView.TitleColorSet.Disable = System.Drawing.Color.Empty;
            btnHideView.TitleColorSet.Hover = System.Drawing.Color.FromArgb(115, 159, 238);
            btnHideView.TitleColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnHideView.TitleColorSet.Selected = System.Drawing.Color.Black;
            btnHideView.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnHideView.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnHideView.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnHideView.ToolTipMessage = "";
            btnHideView.Visible = false;
            // 
            // pnlFoot
            // 
            pnlFoot.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlFoot.BackColor = System.Drawing.Color.White;
            pnlFoot.Controls.Add(btnSave);
            pnlFoot.Controls.Add(pnFooterLine);
            pnlFoot.Controls.Add(btnBack);
            pnlFoot.Location = new System.Drawing.Point(0, 600);
            pnlFoot.Name = "pnlFoot";
            pnlFoot.Size = new System.Drawing.Size(1220, 50);
            pnlFoot.TabIndex = 4;
            // 
            // btnSave
            // 
            btnSave.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnSave.ApplyStyle = ucButton.ButtonStyle.Primary;
            btnSave.AutoShrink = true;
            btnSave.BackColorSet.Disable = System.Drawing.Color.FromArgb(35, 37, 65);
            btnSave.BackColorSet.Hover = System.Drawing.Color.FromArgb(54, 91, 160);
            btnSave.BackColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnSave.BackColorSet.Selected = System.Drawing.Color.FromArgb(42, 73, 130);
            btnSave.BorderColorSet.Disable = System.Drawing.Color.Black;
            btnSave.BorderColorSet.Hover = System.Drawing.Color.Black;
            btnSave.BorderColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnSave.BorderColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            btnSave.BtnBorder = true;
            btnSave.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnSave.DebugDisable = true;
            btnSave.DialogResult = System.Windows.Forms.DialogResult.None;
            btnSave.EnableIcon = false;
            btnSave.EnableTitle = true;
            btnSave.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnSave.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnSave.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnSave.IconColorSet.Normal = System.Drawing.Color.White;
            btnSave.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnSave.IconKey = IconKey.None;
            btnSave.IconSize = new System.Drawing.Size(29, 32);
            btnSave.IconTextSpace = 0;
            btnSave.Location = new System.Drawing.Point(1089, 10);
            btnSave.Margin = new System.Windows.Forms.Padding(10, 10, 30, 10);
            btnSave.Name = "btnSave";
            btnSave.Pushable = true;
            btnSave.Shortcut = System.Windows.Forms.Keys.None;
            btnSave.Size = new System.Drawing.Size(100, 30);
            btnSave.TabIndex = 2;
            btnSave.Title = "保存する";
            btnSave.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            btnSave.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnSave.TitleColorSet.Normal = System.Drawing.Color.White;
            btnSave.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnSave.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnSave.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnSave.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnSave.ToolTipMessage = "";
            btnSave.Click += BtnSave_Click;
            // 
            // pnFooterLine
            // 
            pnFooterLine.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnFooterLine.BackColor = System.Drawing.Color.LightGray;
            pnFooterLine.Location = new System.Drawing.Point(0, 0);
            pnFooterLine.Margin = new System.Windows.Forms.Padding(0);
            pnFooterLine.Name = "pnFooterLine";
            pnFooterLine.Size = new System.Drawing.Size(2240, 1);
            pnFooterLine.TabIndex = 3;
            // 
            // btnBack
            // 
            btnBack.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnBack.ApplyStyle = ucButton.ButtonStyle.Default;
            btnBack.AutoShrink = true;
            btnBack.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnBack.BackColorSet.Hover = System.Drawing.Color.FromArgb(240, 243, 250);
            btnBack.BackColorSet.Normal = System.Drawing.Color.White;
            btnBack.BackColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            btnBack.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnBack.BorderColorSet.Hover = System.Drawing.Color.FromArgb(115, 159, 238);
            btnBack.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            btnBack.BorderColorSet.Selected = System.Drawing.Color.FromArgb(115, 159, 238);
            btnBack.BtnBorder = true;
            btnBack.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnBack.DebugDisable = true;
            btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
            btnBack.EnableIcon = false;
            btnBack.EnableTitle = true;
            btnBack.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnBack.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnBack.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnBack.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnBack.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnBack.IconKey = IconKey.None;
            btnBack.IconSize = new System.Drawing.Size(29, 32);
            btnBack.IconTextSpace = 0;
            btnBack.Location = new System.Drawing.Point(979, 10);
            btnBack.Margin = new System.Windows.Forms.Padding(0, 10, 0, 10);
            btnBack.Name = "btnBack";
            btnBack.Pushable = true;
            btnBack.Shortcut = System.Windows.Forms.Keys.None;
            btnBack.Size = new System.Drawing.Size(100, 30);
            btnBack.TabIndex = 1;
            btnBack.Title = "戻る";
            btnBack.TitleColorSet.Disable = System.Drawing.Color.Gray;
            btnBack.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnBack.TitleColorSet.Normal = System.Drawing.Color.Black;
            btnBack.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnBack.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnBack.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnBack.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnBack.ToolTipMessage = "";
            btnBack.Click += BtnBack_Click;
            // 
            // pnlHead
            // 
            pnlHead.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlHead.Controls.Add(btnRefresh);
            pnlHead.Controls.Add(lblUserName);
            pnlHead.Controls.Add(lblTitle);
            pnlHead.Controls.Add(icoHead);
            pnlHead.Location = new System.Drawing.Point(0, 0);
            pnlHead.Margin = new System.Windows.Forms.Padding(0);
            pnlHead.Name = "pnlHead";
            pnlHead.Size = new System.Drawing.Size(1220, 70);
            pnlHead.TabIndex = 2;
            // 
            // btnRefresh
            // 
            btnRefresh.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnRefresh.ApplyStyle = ucButton.ButtonStyle.Default;
            btnRefresh.AutoShrink = true;
            btnRefresh.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnRefresh.BackColorSet.Hover = System.Drawing.Color.FromArgb(240, 243, 250);
            btnRefresh.BackColorSet.Normal = System.Drawing.Color.White;
            btnRefresh.BackColorSet.Selected = System.Drawing.Color.FromArgb(200, 212, 235);
            btnRefresh.BorderColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            btnRefresh.BorderColorSet.Hover = System.Drawing.Color.FromArgb(115, 159, 238);
            btnRefresh.BorderColorSet.Normal = System.Drawing.Color.LightGray;
            btnRefresh.BorderColorSet.Selected = System.Drawing.Color.FromArgb(115, 159, 238);
            btnRefresh.BtnBorder = true;
            btnRefresh.ContentMargin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            btnRefresh.DebugDisable = true;
            btnRefresh.DialogResult = System.Windows.Forms.DialogResult.None;
            btnRefresh.EnableIcon = true;
            btnRefresh.EnableTitle = true;
            btnRefresh.IconColorSet.Disable = System.Drawing.Color.Gray;
            btnRefresh.IconColorSet.Hover = System.Drawing.Color.Empty;
            btnRefresh.IconColorSet.Normal = System.Drawing.Color.FromArgb(65, 109, 191);
            btnRefresh.IconColorSet.Selected = System.Drawing.Color.Empty;
            btnRefresh.IconKey = IconKey.Refresh;
            btnRefresh.IconSize = new System.Drawing.Size(28, 28);
            btnRefresh.IconTextSpace = 0;
            btnRefresh.Location = new System.Drawing.Point(1154, 19);
            btnRefresh.Margin = new System.Windows.Forms.Padding(0);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Pushable = true;
            btnRefresh.Shortcut = System.Windows.Forms.Keys.None;
            btnRefresh.Size = new System.Drawing.Size(35, 35);
            btnRefresh.TabIndex = 7;
            btnRefresh.Title = "";
            btnRefresh.TitleColorSet.Disable = System.Drawing.Color.Gray;
            btnRefresh.TitleColorSet.Hover = System.Drawing.Color.Empty;
            btnRefresh.TitleColorSet.Normal = System.Drawing.Color.Black;
            btnRefresh.TitleColorSet.Selected = System.Drawing.Color.Empty;
            btnRefresh.TitleFont = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnRefresh.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnRefresh.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            btnRefresh.ToolTipMessage = "";
            btnRefresh.Click += BtnRefresh_Click;
            // 
            // lblUserName
            // 
            lblUserName.BackColor = System.Drawing.Color.Transparent;
            lblUserName.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            lblUserName.Font = new System.Drawing.Font("メイリオ", 12F);
            lblUserName.ForeColor = System.Drawing.SystemColors.ControlText;
            lblUserName.Location = new System.Drawing.Point(348, 19);
            lblUserName.Name = "lblUserName";
            lblUserName.Size = new System.Drawing.Size(370, 35);
            lblUserName.TabIndex = 2;
            lblUserName.Text = "ユーザー名がここに";
            lblUserName.TextHAlign = GrapeCity.Win.Common.TextHAlign.Left;
            lblUserName.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // lblTitle
            // 
            lblTitle.AutoShrink = true;
            lblTitle.Font = new System.Drawing.Font("メイリオ", 20.25F);
            lblTitle.Location = new System.Drawing.Point(96, 10);
            lblTitle.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(219, 50);
            lblTitle.TabIndex = 1;
            lblTitle.Text = "事業所権限設定";
            lblTitle.TextVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            // 
            // icoHead
            // 
            icoHead.CircleColor = System.Drawing.Color.FromArgb(225, 230, 242);
            icoHead.CircleSize = 48;
            icoHead.Icon = IconKey.Office;
            icoHead.IconColor = System.Drawing.Color.FromArgb(65, 109, 191);
            icoHead.IconSize = new System.Drawing.Size(28, 28);
            icoHead.Location = new System.Drawing.Point(38, 4);
            icoHead.Margin = new System.Windows.Forms.Padding(0);
            icoHead.Name = "icoHead";
            icoHead.Size = new System.Drawing.Size(55, 60);
            icoHead.TabIndex = 0;
            icoHead.TabStop = false;
            // 
            // NsGrantJgy
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(pnlBase);
            Name = "NsGrantJgy";
            Size = new System.Drawing.Size(1220, 650);
            Load += NsGrantJgy_Load;
            pnlBase.ResumeLayout(false);
            pnlMain.ResumeLayout(false);
            pnlSide.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)spSelectorList).EndInit();
            pnDetailArea.ResumeLayout(false);
            roundedPanel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)spAuthorityList).EndInit();
            pnlFoot.ResumeLayout(false);
            pnlHead.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlBase;
        private System.Windows.Forms.Panel pnlHead;
        private GrapeCity.Win.Buttons.GcLabel lblTitle;
        private ucCircleIcon icoHead;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlFoot;
        private System.Windows.Forms.Panel pnFooterLine;
        private ucButton btnSave;
        private ucButton btnBack;
        private System.Windows.Forms.Panel pnDetailArea;
        private RoundedPanel roundedPanel1;
        private ucButton btnHideView;
        private System.Windows.Forms.Panel pnlSide;
        private GrapeCity.Win.Buttons.GcLabel lblListPerMode;
        private GrapeCity.Win.Buttons.GcCheckBox chkNoConfirmToNext;
        private ucButton btnNext;
        private ucButton btnPrev;
        private FarPoint.Win.Spread.RalraNo spSelectorList;
        private System.Windows.Forms.Panel panel1;
        private GrapeCity.Win.Buttons.GcLabel lblUserName;
        private FarPoint.Win.Spread.RalraNo spAuthorityList;
        private FarPoint.Win.Spread.SheetView spAuthorityList_Sheet1;
        private System.Windows.Forms.Panel panel2;
        private ucButton btnRefresh;
        private FarPoint.Win.Spread.SheetView spSelectorList_Sheet1;
        private ucButton btnModeChange;
    }
}
