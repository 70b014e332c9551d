namespace Ns.Controls.DB.UI
{
    partial class ucImportLinkItemConnectList
    {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnScreen;
        private ucButton btnCancel;
        private ucButton btnApply;
        private System.Windows.Forms.Panel pnTitle;
        private GrapeCity.Win.Buttons.GcLabel lblTargetItem;
        private System.Windows.Forms.Panel pnList;
        private FarPoint.Win.Spread.RalraNo spLinkItemList;
        private FarPoint.Win.Spread.SheetView spLinkItemList_Sheet1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucImportLinkItemConnectList));
            this.pnScreen = new System.Windows.Forms.Panel();
            this.pnList = new System.Windows.Forms.Panel();
            this.spLinkItemList = new FarPoint.Win.Spread.RalraNo(FarPoint.Win.Spread.LegacyBehaviors.None, resources.GetObject("pnList.Controls"));
            this.spLinkItemList_Sheet1 = this.spLinkItemList.GetSheet(0);
            this.pnTitle = new System.Windows.Forms.Panel();
            this.lblTargetItem = new GrapeCity.Win.Buttons.GcLabel();
            this.btnCancel = new Ns.Controls.ucButton();
            this.btnApply = new Ns.Controls.ucButton();
            this.pnScreen.SuspendLayout();
            this.pnList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spLinkItemList)).BeginInit();
            this.pnTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnScreen
            // 
            this.pnScreen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnScreen.Controls.Add(this.pnList);
            this.pnScreen.Controls.Add(this.pnTitle);
            this.pnScreen.Controls.Add(this.btnCancel);
            this.pnScreen.Controls.Add(this.btnApply);
            this.pnScreen.Location = new System.Drawing.Point(0, 0);
            this.pnScreen.Margin = new System.Windows.Forms.Padding(0);
            this.pnScreen.Name = "pnScreen";
            this.pnScreen.Size = new System.Drawing.Size(450, 450);
            this.pnScreen.TabIndex = 0;
            this.pnScreen.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // pnList
            // 
            this.pnList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnList.Controls.Add(this.spLinkItemList);
            this.pnList.Location = new System.Drawing.Point(9, 56);
            this.pnList.Margin = new System.Windows.Forms.Padding(0);
            this.pnList.Name = "pnList";
            this.pnList.Size = new System.Drawing.Size(432, 352);
            this.pnList.TabIndex = 1;
            this.pnList.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // spLinkItemList
            // 
            this.spLinkItemList.Location = new System.Drawing.Point(1, 1);
            this.spLinkItemList.Margin = new System.Windows.Forms.Padding(0);
            this.spLinkItemList.AccessibleDescription = "spLinkItemList, Sheet1, Row 0, Column 0";
            this.spLinkItemList.AllowDrop = true;
            this.spLinkItemList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spLinkItemList.BackColor = System.Drawing.Color.White;
            this.spLinkItemList.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11F);
            this.spLinkItemList.Name = "spLinkItemList";
            this.spLinkItemList.Size = new System.Drawing.Size(430, 350);
            this.spLinkItemList.TabIndex = 1;
            this.spLinkItemList.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spLinkItemList_CellClick);
            // 
            // pnTitle
            // 
            this.pnTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(230)))), ((int)(((byte)(242)))));
            this.pnTitle.Controls.Add(this.lblTargetItem);
            this.pnTitle.Location = new System.Drawing.Point(10, 10);
            this.pnTitle.Margin = new System.Windows.Forms.Padding(0);
            this.pnTitle.Name = "pnTitle";
            this.pnTitle.Size = new System.Drawing.Size(430, 40);
            this.pnTitle.TabIndex = 3;
            this.pnTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // lblTargetItem
            // 
            this.lblTargetItem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTargetItem.AutoShrink = true;
            this.lblTargetItem.BackColor = System.Drawing.Color.Transparent;
            this.lblTargetItem.Font = new System.Drawing.Font("Yu Gothic UI Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTargetItem.Location = new System.Drawing.Point(1, 5);
            this.lblTargetItem.Margin = new System.Windows.Forms.Padding(0);
            this.lblTargetItem.Name = "lblTargetItem";
            this.lblTargetItem.Size = new System.Drawing.Size(428, 30);
            this.lblTargetItem.TabIndex = 0;
            this.lblTargetItem.Text = "対象の項目";
            this.lblTargetItem.TextHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.lblTargetItem.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.通常;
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
            this.btnCancel.IconKey = IconKey.none;
            this.btnCancel.IconSize = new System.Drawing.Size(20, 20);
            this.btnCancel.Location = new System.Drawing.Point(10, 415);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Pushable = true;
            this.btnCancel.Size = new System.Drawing.Size(80, 30);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnCancel.Title = "キャンセル";
            this.btnCancel.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnCancel.TitleColorSet.Hover = System.Drawing.Color.White;
            this.btnCancel.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnCancel.TitleColorSet.Selected = System.Drawing.Color.White;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.ApplyStyle = Ns.Controls.ucButton.ButtonStyle.通常;
            this.btnApply.BackColor = System.Drawing.SystemColors.Control;
            this.btnApply.BackColorSet.Disable = System.Drawing.SystemColors.ControlDark;
            this.btnApply.BackColorSet.Hover = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnApply.BackColorSet.Normal = System.Drawing.Color.White;
            this.btnApply.BackColorSet.Selected = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(73)))), ((int)(((byte)(130)))));
            this.btnApply.BtnBorder = true;
            this.btnApply.DebugDisable = true;
            this.btnApply.EnableIcon = false;
            this.btnApply.EnableTitle = true;
            this.btnApply.IconColorSet.Disable = System.Drawing.Color.Gray;
            this.btnApply.IconColorSet.Hover = System.Drawing.Color.White;
            this.btnApply.IconColorSet.Normal = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(109)))), ((int)(((byte)(191)))));
            this.btnApply.IconColorSet.Selected = System.Drawing.Color.White;
            this.btnApply.IconKey = IconKey.none;
            this.btnApply.IconSize = new System.Drawing.Size(20, 20);
            this.btnApply.Location = new System.Drawing.Point(360, 415);
            this.btnApply.Margin = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.btnApply.Name = "btnApply";
            this.btnApply.Pushable = true;
            this.btnApply.Size = new System.Drawing.Size(80, 30);
            this.btnApply.TabIndex = 0;
            this.btnApply.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            this.btnApply.Title = "完了";
            this.btnApply.TitleColorSet.Disable = System.Drawing.Color.Gray;
            this.btnApply.TitleColorSet.Hover = System.Drawing.Color.White;
            this.btnApply.TitleColorSet.Normal = System.Drawing.Color.Black;
            this.btnApply.TitleColorSet.Selected = System.Drawing.Color.White;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // ucImportLinkItemConnectList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnScreen);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucImportLinkItemConnectList";
            this.Size = new System.Drawing.Size(450, 450);
            this.pnScreen.ResumeLayout(false);
            this.pnList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spLinkItemList)).EndInit();
            this.pnTitle.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
