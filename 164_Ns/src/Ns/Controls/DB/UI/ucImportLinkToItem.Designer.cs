namespace Ns.Controls.DB.UI
{
    partial class ucImportLinkToItem
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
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

        #region コンポーネント デザイナ で生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucImportLinkToItem));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTitle = new GrapeCity.Win.Buttons.GcLabel();
            this.btnSelectLinkItemSetting = new Ns.Controls.ucButton();
            this.btnLinkRelease = new Ns.Controls.ucButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnSaveLinkItemSetting = new Ns.Controls.ucButton();
            this.btnImportStart = new Ns.Controls.ucButton();
            this.btnCancel = new Ns.Controls.ucButton();
            this.gcLabel3 = new GrapeCity.Win.Buttons.GcLabel();
            this.gcLabel2 = new GrapeCity.Win.Buttons.GcLabel();
            this.lblAnnotation = new GrapeCity.Win.Buttons.GcLabel();
            this.pnTargetItemList = new System.Windows.Forms.Panel();
            this.lblTargetItemListTitle = new GrapeCity.Win.Buttons.GcLabel();
            this.spTargetItemList = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("resource1"));
            this.spTargetItemList_Sheet1 = this.spTargetItemList.GetSheet(0);
            this.pnlImportItemList = new System.Windows.Forms.Panel();
            this.lblImportItemTitle = new GrapeCity.Win.Buttons.GcLabel();
            this.spLinkItemList = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("resource2"));
            this.spLinkItemList_Sheet1 = this.spLinkItemList.GetSheet(0);
            this.btnLink = new GrapeCity.Win.Buttons.GcButton();
            this.btnRelease = new GrapeCity.Win.Buttons.GcButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnTargetItemList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spTargetItemList)).BeginInit();
            this.pnlImportItemList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spLinkItemList)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Controls.Add(this.btnSelectLinkItemSetting);
            this.panel1.Controls.Add(this.btnLinkRelease);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.gcLabel3);
            this.panel1.Controls.Add(this.gcLabel2);
            this.panel1.Controls.Add(this.lblAnnotation);
            this.panel1.Controls.Add(this.pnTargetItemList);
            this.panel1.Controls.Add(this.pnlImportItemList);
            this.panel1.Controls.Add(this.btnLink);
            this.panel1.Controls.Add(this.btnRelease);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(950, 750);
            this.panel1.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle.AutoShrink = true;
            this.lblTitle.Font = new System.Drawing.Font("メイリオ", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitle.Location = new System.Drawing.Point(30, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(885, 54);
            this.lblTitle.TabIndex = 25;
            this.lblTitle.Text = "タイトル";
            this.lblTitle.TextVAlign = GrapeCity.Win.Common.TextVAlign.Bottom;
            // 
            // btnSelectLinkItemSetting
            // 
            this.btnSelectLinkItemSetting.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.非選択ボタン;
            this.btnSelectLinkItemSetting.BackColor = System.Drawing.SystemColors.Control;
            this.btnSelectLinkItemSetting.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnSelectLinkItemSetting.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnSelectLinkItemSetting.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnSelectLinkItemSetting.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(73)))), ((int)(((byte)(130)))));
            this.btnSelectLinkItemSetting.BtnBorder = true;
            this.btnSelectLinkItemSetting.DebugDisable = true;
            this.btnSelectLinkItemSetting.EnableIcon = false;
            this.btnSelectLinkItemSetting.EnableTitle = true;
            this.btnSelectLinkItemSetting.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnSelectLinkItemSetting.IconColorSet.Hover = System.Drawing.Color.White;
            this.btnSelectLinkItemSetting.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnSelectLinkItemSetting.IconColorSet.Selected = System.Drawing.Color.White;
            this.btnSelectLinkItemSetting.IconKey = Ns.Common.IconKey.ADD;
            this.btnSelectLinkItemSetting.IconSize = new System.Drawing.Size(20, 20);
            this.btnSelectLinkItemSetting.Location = new System.Drawing.Point(30, 135);
            this.btnSelectLinkItemSetting.Margin = new System.Windows.Forms.Padding(0);
            this.btnSelectLinkItemSetting.Name = "btnSelectLinkItemSetting";
            this.btnSelectLinkItemSetting.Pushable = true;
            this.btnSelectLinkItemSetting.Size = new System.Drawing.Size(110, 30);
            this.btnSelectLinkItemSetting.TabIndex = 24;
            this.btnSelectLinkItemSetting.Title = "結付設定の選択";
            this.btnSelectLinkItemSetting.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnSelectLinkItemSetting.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnSelectLinkItemSetting.TitleColorSet.Hover = System.Drawing.Color.White;
            this.btnSelectLinkItemSetting.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnSelectLinkItemSetting.TitleColorSet.Selected = System.Drawing.Color.White;
            this.btnSelectLinkItemSetting.Click += new System.EventHandler(this.btnSelectLinkItemSetting_Click);
            // 
            // btnLinkRelease
            // 
            this.btnLinkRelease.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.非選択ボタン;
            this.btnLinkRelease.BackColor = System.Drawing.SystemColors.Control;
            this.btnLinkRelease.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnLinkRelease.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnLinkRelease.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnLinkRelease.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(73)))), ((int)(((byte)(130)))));
            this.btnLinkRelease.BtnBorder = true;
            this.btnLinkRelease.DebugDisable = true;
            this.btnLinkRelease.EnableIcon = false;
            this.btnLinkRelease.EnableTitle = true;
            this.btnLinkRelease.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnLinkRelease.IconColorSet.Hover = System.Drawing.Color.White;
            this.btnLinkRelease.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnLinkRelease.IconColorSet.Selected = System.Drawing.Color.White;
            this.btnLinkRelease.IconKey = Ns.Common.IconKey.ADD;
            this.btnLinkRelease.IconSize = new System.Drawing.Size(20, 20);
            this.btnLinkRelease.Location = new System.Drawing.Point(211, 135);
            this.btnLinkRelease.Margin = new System.Windows.Forms.Padding(0);
            this.btnLinkRelease.Name = "btnLinkRelease";
            this.btnLinkRelease.Pushable = true;
            this.btnLinkRelease.Size = new System.Drawing.Size(90, 30);
            this.btnLinkRelease.TabIndex = 23;
            this.btnLinkRelease.Title = "結付の解除";
            this.btnLinkRelease.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnLinkRelease.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnLinkRelease.TitleColorSet.Hover = System.Drawing.Color.White;
            this.btnLinkRelease.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnLinkRelease.TitleColorSet.Selected = System.Drawing.Color.White;
            this.btnLinkRelease.Click += new System.EventHandler(this.btnLinkRelease_Click);
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.BackColor = System.Drawing.Color.Gainsboro;
            this.panel3.Location = new System.Drawing.Point(30, 120);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(885, 1);
            this.panel3.TabIndex = 22;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.btnSaveLinkItemSetting);
            this.panel2.Controls.Add(this.btnImportStart);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Location = new System.Drawing.Point(0, 700);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(950, 50);
            this.panel2.TabIndex = 20;
            // 
            // btnSaveLinkItemSetting
            // 
            this.btnSaveLinkItemSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveLinkItemSetting.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.非選択ボタン;
            this.btnSaveLinkItemSetting.BackColor = System.Drawing.SystemColors.Control;
            this.btnSaveLinkItemSetting.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnSaveLinkItemSetting.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnSaveLinkItemSetting.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnSaveLinkItemSetting.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(73)))), ((int)(((byte)(130)))));
            this.btnSaveLinkItemSetting.BtnBorder = true;
            this.btnSaveLinkItemSetting.DebugDisable = true;
            this.btnSaveLinkItemSetting.EnableIcon = false;
            this.btnSaveLinkItemSetting.EnableTitle = true;
            this.btnSaveLinkItemSetting.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnSaveLinkItemSetting.IconColorSet.Hover = System.Drawing.Color.White;
            this.btnSaveLinkItemSetting.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnSaveLinkItemSetting.IconColorSet.Selected = System.Drawing.Color.White;
            this.btnSaveLinkItemSetting.IconKey = Ns.Common.IconKey.ADD;
            this.btnSaveLinkItemSetting.IconSize = new System.Drawing.Size(20, 20);
            this.btnSaveLinkItemSetting.Location = new System.Drawing.Point(690, 10);
            this.btnSaveLinkItemSetting.Margin = new System.Windows.Forms.Padding(0, 10, 20, 10);
            this.btnSaveLinkItemSetting.Name = "btnSaveLinkItemSetting";
            this.btnSaveLinkItemSetting.Pushable = true;
            this.btnSaveLinkItemSetting.Size = new System.Drawing.Size(110, 30);
            this.btnSaveLinkItemSetting.TabIndex = 27;
            this.btnSaveLinkItemSetting.Title = "結付設定の保存";
            this.btnSaveLinkItemSetting.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnSaveLinkItemSetting.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnSaveLinkItemSetting.TitleColorSet.Hover = System.Drawing.Color.White;
            this.btnSaveLinkItemSetting.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnSaveLinkItemSetting.TitleColorSet.Selected = System.Drawing.Color.White;
            this.btnSaveLinkItemSetting.Click += new System.EventHandler(this.btnSaveLinkItemSetting_Click);
            // 
            // btnImportStart
            // 
            this.btnImportStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImportStart.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.アクティブボタン;
            this.btnImportStart.BackColor = System.Drawing.SystemColors.Control;
            this.btnImportStart.BackColorSet.Disable = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(37)))), ((int)(((byte)(65)))));
            this.btnImportStart.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(73)))), ((int)(((byte)(130)))));
            this.btnImportStart.BackColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnImportStart.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(37)))), ((int)(((byte)(65)))));
            this.btnImportStart.BtnBorder = true;
            this.btnImportStart.DebugDisable = true;
            this.btnImportStart.EnableIcon = false;
            this.btnImportStart.EnableTitle = true;
            this.btnImportStart.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnImportStart.IconColorSet.Hover = System.Drawing.Color.Empty;
            this.btnImportStart.IconColorSet.Normal = System.Drawing.Color.White;
            this.btnImportStart.IconColorSet.Selected = System.Drawing.Color.Empty;
            this.btnImportStart.IconKey = Ns.Common.IconKey.ADD;
            this.btnImportStart.IconSize = new System.Drawing.Size(20, 20);
            this.btnImportStart.Location = new System.Drawing.Point(820, 10);
            this.btnImportStart.Margin = new System.Windows.Forms.Padding(0, 10, 20, 10);
            this.btnImportStart.Name = "btnImportStart";
            this.btnImportStart.Pushable = true;
            this.btnImportStart.Size = new System.Drawing.Size(110, 30);
            this.btnImportStart.TabIndex = 26;
            this.btnImportStart.Title = "データ読込開始";
            this.btnImportStart.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnImportStart.TitleColorSet.Disable = System.Drawing.SystemColors.GrayText;
            this.btnImportStart.TitleColorSet.Hover = System.Drawing.Color.Empty;
            this.btnImportStart.TitleColorSet.Normal = System.Drawing.Color.White;
            this.btnImportStart.TitleColorSet.Selected = System.Drawing.Color.Empty;
            this.btnImportStart.Click += new System.EventHandler(this.btnImportStart_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.非選択ボタン;
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnCancel.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnCancel.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnCancel.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(73)))), ((int)(((byte)(130)))));
            this.btnCancel.BtnBorder = true;
            this.btnCancel.DebugDisable = true;
            this.btnCancel.EnableIcon = false;
            this.btnCancel.EnableTitle = true;
            this.btnCancel.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnCancel.IconColorSet.Hover = System.Drawing.Color.White;
            this.btnCancel.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnCancel.IconColorSet.Selected = System.Drawing.Color.White;
            this.btnCancel.IconKey = Ns.Common.IconKey.ADD;
            this.btnCancel.IconSize = new System.Drawing.Size(20, 20);
            this.btnCancel.Location = new System.Drawing.Point(20, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(20, 10, 0, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Pushable = true;
            this.btnCancel.Size = new System.Drawing.Size(90, 30);
            this.btnCancel.TabIndex = 25;
            this.btnCancel.Title = "キャンセル";
            this.btnCancel.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnCancel.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnCancel.TitleColorSet.Hover = System.Drawing.Color.White;
            this.btnCancel.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnCancel.TitleColorSet.Selected = System.Drawing.Color.White;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // gcLabel3
            // 
            this.gcLabel3.AutoSize = true;
            this.gcLabel3.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.gcLabel3.Location = new System.Drawing.Point(413, 670);
            this.gcLabel3.Margin = new System.Windows.Forms.Padding(0);
            this.gcLabel3.Name = "gcLabel3";
            this.gcLabel3.Size = new System.Drawing.Size(293, 21);
            this.gcLabel3.TabIndex = 19;
            this.gcLabel3.Text = "地色が白色以外の項目がデータとして取り込まれます。";
            // 
            // gcLabel2
            // 
            this.gcLabel2.AutoSize = true;
            this.gcLabel2.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.gcLabel2.Location = new System.Drawing.Point(30, 670);
            this.gcLabel2.Margin = new System.Windows.Forms.Padding(0);
            this.gcLabel2.Name = "gcLabel2";
            this.gcLabel2.Size = new System.Drawing.Size(229, 21);
            this.gcLabel2.TabIndex = 18;
            this.gcLabel2.Text = "白色の項目は結び付けが完了しています。";
            // 
            // lblAnnotation
            // 
            this.lblAnnotation.AutoShrink = true;
            this.lblAnnotation.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblAnnotation.Location = new System.Drawing.Point(38, 77);
            this.lblAnnotation.Name = "lblAnnotation";
            this.lblAnnotation.Size = new System.Drawing.Size(734, 29);
            this.lblAnnotation.TabIndex = 17;
            this.lblAnnotation.Text = "「→」、「←」ボタンを使用して、個人マスター項目と取込みデータの結び付けを行って下さい。";
            // 
            // pnTargetItemList
            // 
            this.pnTargetItemList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnTargetItemList.Controls.Add(this.lblTargetItemListTitle);
            this.pnTargetItemList.Controls.Add(this.spTargetItemList);
            this.pnTargetItemList.Location = new System.Drawing.Point(413, 190);
            this.pnTargetItemList.Margin = new System.Windows.Forms.Padding(0);
            this.pnTargetItemList.Name = "pnTargetItemList";
            this.pnTargetItemList.Size = new System.Drawing.Size(502, 470);
            this.pnTargetItemList.TabIndex = 6;
            this.pnTargetItemList.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // lblTargetItemListTitle
            // 
            this.lblTargetItemListTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTargetItemListTitle.AutoShrink = true;
            this.lblTargetItemListTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTargetItemListTitle.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTargetItemListTitle.Location = new System.Drawing.Point(10, 0);
            this.lblTargetItemListTitle.Margin = new System.Windows.Forms.Padding(0);
            this.lblTargetItemListTitle.Name = "lblTargetItemListTitle";
            this.lblTargetItemListTitle.Size = new System.Drawing.Size(482, 30);
            this.lblTargetItemListTitle.TabIndex = 2;
            this.lblTargetItemListTitle.Text = "タイトル";
            this.lblTargetItemListTitle.TextHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.lblTargetItemListTitle.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // spTargetItemList
            // 
            this.spTargetItemList.AccessibleDescription = "";
            this.spTargetItemList.AllowDrop = true;
            this.spTargetItemList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spTargetItemList.BackColor = System.Drawing.Color.White;
            this.spTargetItemList.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11F);
            this.spTargetItemList.Location = new System.Drawing.Point(1, 30);
            this.spTargetItemList.Margin = new System.Windows.Forms.Padding(0);
            this.spTargetItemList.Name = "spTargetItemList";
            this.spTargetItemList.Size = new System.Drawing.Size(500, 439);
            this.spTargetItemList.TabIndex = 2;
            this.spTargetItemList.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spTargetItemList_CellMouseDown);
            this.spTargetItemList.DragDrop += new System.Windows.Forms.DragEventHandler(this.spTargetItemList_DragDrop);
            this.spTargetItemList.DragEnter += new System.Windows.Forms.DragEventHandler(this.Spread_DragEnter);
            // 
            // pnlImportItemList
            // 
            this.pnlImportItemList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlImportItemList.Controls.Add(this.lblImportItemTitle);
            this.pnlImportItemList.Controls.Add(this.spLinkItemList);
            this.pnlImportItemList.Location = new System.Drawing.Point(30, 190);
            this.pnlImportItemList.Margin = new System.Windows.Forms.Padding(0);
            this.pnlImportItemList.Name = "pnlImportItemList";
            this.pnlImportItemList.Size = new System.Drawing.Size(272, 470);
            this.pnlImportItemList.TabIndex = 5;
            this.pnlImportItemList.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // lblImportItemTitle
            // 
            this.lblImportItemTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblImportItemTitle.AutoShrink = true;
            this.lblImportItemTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblImportItemTitle.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblImportItemTitle.Location = new System.Drawing.Point(11, 0);
            this.lblImportItemTitle.Margin = new System.Windows.Forms.Padding(0);
            this.lblImportItemTitle.Name = "lblImportItemTitle";
            this.lblImportItemTitle.Size = new System.Drawing.Size(252, 30);
            this.lblImportItemTitle.TabIndex = 1;
            this.lblImportItemTitle.Text = "タイトル";
            this.lblImportItemTitle.TextHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.lblImportItemTitle.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // spLinkItemList
            // 
            this.spLinkItemList.AccessibleDescription = "spLinkItemList, Sheet1, Row 0, Column 0";
            this.spLinkItemList.AllowDrop = true;
            this.spLinkItemList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spLinkItemList.BackColor = System.Drawing.Color.White;
            this.spLinkItemList.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11F);
            this.spLinkItemList.Location = new System.Drawing.Point(1, 30);
            this.spLinkItemList.Margin = new System.Windows.Forms.Padding(0);
            this.spLinkItemList.Name = "spLinkItemList";
            this.spLinkItemList.Size = new System.Drawing.Size(270, 439);
            this.spLinkItemList.TabIndex = 0;
            this.spLinkItemList.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spLinkItemList_CellMouseDown);
            this.spLinkItemList.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spLinkItemList_CellDoubleClick);
            this.spLinkItemList.DragDrop += new System.Windows.Forms.DragEventHandler(this.spLinkItemList_DragDrop);
            this.spLinkItemList.DragEnter += new System.Windows.Forms.DragEventHandler(this.Spread_DragEnter);
            // 
            // btnLink
            // 
            this.btnLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLink.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnLink.Location = new System.Drawing.Point(332, 343);
            this.btnLink.Margin = new System.Windows.Forms.Padding(0);
            this.btnLink.Name = "btnLink";
            this.btnLink.Size = new System.Drawing.Size(60, 40);
            this.btnLink.TabIndex = 3;
            this.toolTip1.SetToolTip(this.btnLink, "選択項目の結付を行います");
            this.btnLink.UseVisualStyleBackColor = true;
            this.btnLink.Click += new System.EventHandler(this.btnLink_Click);
            // 
            // btnRelease
            // 
            this.btnRelease.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRelease.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRelease.Location = new System.Drawing.Point(332, 440);
            this.btnRelease.Margin = new System.Windows.Forms.Padding(0);
            this.btnRelease.Name = "btnRelease";
            this.btnRelease.Size = new System.Drawing.Size(60, 40);
            this.btnRelease.TabIndex = 2;
            this.toolTip1.SetToolTip(this.btnRelease, "選択項目の結付を解除します");
            this.btnRelease.UseVisualStyleBackColor = true;
            this.btnRelease.Click += new System.EventHandler(this.btnRelease_Click);
            // 
            // ucImportLinkToItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucImportLinkToItem";
            this.Size = new System.Drawing.Size(950, 750);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.pnTargetItemList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spTargetItemList)).EndInit();
            this.pnlImportItemList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spLinkItemList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private FarPoint.Win.Spread.RalraNo spLinkItemList;
        private FarPoint.Win.Spread.RalraNo ralraNo2;
        private GrapeCity.Win.Buttons.GcButton btnLink;
        private GrapeCity.Win.Buttons.GcButton btnRelease;
        private GrapeCity.Win.Buttons.GcLabel lblImportDataMessage;
        private System.Windows.Forms.Panel pnlImportItemList;
        private System.Windows.Forms.Panel pnTargetItemList;
        private FarPoint.Win.Spread.RalraNo spTargetItemList;
        private FarPoint.Win.Spread.SheetView spTargetItemList_Sheet1;
        private GrapeCity.Win.Buttons.GcLabel lblTargetItemListTitle;
        private GrapeCity.Win.Buttons.GcLabel lblImportItemTitle;
        private GrapeCity.Win.Buttons.GcLabel lblAnnotation;
        private GrapeCity.Win.Buttons.GcLabel gcLabel3;
        private GrapeCity.Win.Buttons.GcLabel gcLabel2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel3;
        private ucButton btnSelectLinkItemSetting;
        private ucButton btnLinkRelease;
        private ucButton btnSaveLinkItemSetting;
        private ucButton btnImportStart;
        private ucButton btnCancel;
        private FarPoint.Win.Spread.SheetView spLinkItemList_Sheet1;
        private GrapeCity.Win.Buttons.GcLabel lblTitle;
    }
}
