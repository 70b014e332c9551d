namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class MarginsEditor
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

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grpMargin = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new FixScaleTableLayoutPanel();
            this.lblMarginsRight = new System.Windows.Forms.Label();
            this.lblMarginsBottom = new System.Windows.Forms.Label();
            this.lblMarginsLeft = new System.Windows.Forms.Label();
            this.lblMarginsTop = new System.Windows.Forms.Label();
            this.lblMarginsAll = new System.Windows.Forms.Label();
            this.numAll = new NumberEditor();
            this.spinButton5 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.numTop = new NumberEditor();
            this.spinButton2 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.numLeft = new NumberEditor();
            this.spinButton3 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.numBottom = new NumberEditor();
            this.spinButton1 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.numRight = new NumberEditor();
            this.spinButton4 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.grpMargin.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // grpMargin
            // 
            this.grpMargin.Controls.Add(this.tableLayoutPanel1);
            this.grpMargin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpMargin.Location = new System.Drawing.Point(0, 0);
            this.grpMargin.Name = "grpMargin";
            this.grpMargin.Padding = new System.Windows.Forms.Padding(10, 8, 3, 5);
            this.grpMargin.Size = new System.Drawing.Size(327, 155);
            this.grpMargin.TabIndex = 0;
            this.grpMargin.TabStop = false;
            this.grpMargin.Text = "Margin";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.lblMarginsRight, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblMarginsBottom, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblMarginsLeft, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblMarginsTop, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblMarginsAll, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.numAll, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.numTop, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.numLeft, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.numBottom, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.numRight, 1, 5);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 21);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(314, 200);
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // lblMarginsRight
            // 
            this.lblMarginsRight.AutoSize = true;
            this.lblMarginsRight.BackColor = System.Drawing.Color.Transparent;
            this.lblMarginsRight.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMarginsRight.Location = new System.Drawing.Point(157, 88);
            this.lblMarginsRight.Margin = new System.Windows.Forms.Padding(0);
            this.lblMarginsRight.Name = "lblMarginsRight";
            this.lblMarginsRight.Size = new System.Drawing.Size(157, 13);
            this.lblMarginsRight.TabIndex = 8;
            this.lblMarginsRight.Text = "Right:";
            this.lblMarginsRight.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblMarginsBottom
            // 
            this.lblMarginsBottom.AutoSize = true;
            this.lblMarginsBottom.BackColor = System.Drawing.Color.Transparent;
            this.lblMarginsBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMarginsBottom.Location = new System.Drawing.Point(157, 45);
            this.lblMarginsBottom.Margin = new System.Windows.Forms.Padding(0);
            this.lblMarginsBottom.Name = "lblMarginsBottom";
            this.lblMarginsBottom.Size = new System.Drawing.Size(157, 13);
            this.lblMarginsBottom.TabIndex = 4;
            this.lblMarginsBottom.Text = "Bottom:";
            this.lblMarginsBottom.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblMarginsLeft
            // 
            this.lblMarginsLeft.AutoSize = true;
            this.lblMarginsLeft.BackColor = System.Drawing.Color.Transparent;
            this.lblMarginsLeft.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMarginsLeft.Location = new System.Drawing.Point(0, 88);
            this.lblMarginsLeft.Margin = new System.Windows.Forms.Padding(0);
            this.lblMarginsLeft.Name = "lblMarginsLeft";
            this.lblMarginsLeft.Size = new System.Drawing.Size(157, 13);
            this.lblMarginsLeft.TabIndex = 6;
            this.lblMarginsLeft.Text = "Left:";
            this.lblMarginsLeft.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblMarginsTop
            // 
            this.lblMarginsTop.AutoSize = true;
            this.lblMarginsTop.BackColor = System.Drawing.Color.Transparent;
            this.lblMarginsTop.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMarginsTop.Location = new System.Drawing.Point(0, 45);
            this.lblMarginsTop.Margin = new System.Windows.Forms.Padding(0);
            this.lblMarginsTop.Name = "lblMarginsTop";
            this.lblMarginsTop.Size = new System.Drawing.Size(157, 13);
            this.lblMarginsTop.TabIndex = 2;
            this.lblMarginsTop.Text = "Top:";
            this.lblMarginsTop.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblMarginsAll
            // 
            this.lblMarginsAll.AutoSize = true;
            this.lblMarginsAll.BackColor = System.Drawing.Color.Transparent;
            this.lblMarginsAll.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMarginsAll.Location = new System.Drawing.Point(0, 2);
            this.lblMarginsAll.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblMarginsAll.Name = "lblMarginsAll";
            this.lblMarginsAll.Size = new System.Drawing.Size(154, 13);
            this.lblMarginsAll.TabIndex = 0;
            this.lblMarginsAll.Text = "All:";
            this.lblMarginsAll.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // numAll
            // 
            this.numAll.Dock = System.Windows.Forms.DockStyle.Top;
            this.numAll.DropDown.AllowDrop = false;
            this.numAll.Fields.DecimalPart.MaxDigits = 0;
            this.numAll.Fields.IntegerPart.MaxDigits = 9;
            this.numAll.Fields.IntegerPart.MinDigits = 1;
            this.numAll.Location = new System.Drawing.Point(3, 18);
            this.numAll.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.numAll.Name = "numAll";
            this.numAll.PopUpCalculator.AllowPopUp = false;
            this.numAll.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton5});
            this.numAll.Size = new System.Drawing.Size(138, 20);
            this.numAll.TabIndex = 9;
            this.numAll.ValueChanged += new System.EventHandler(this.numberAll_ValueChanged);
            this.numAll.Leave += new System.EventHandler(this.numAll_Leave);
            // 
            // numTop
            // 
            this.numTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.numTop.DropDown.AllowDrop = false;
            this.numTop.Fields.DecimalPart.MaxDigits = 0;
            this.numTop.Fields.IntegerPart.MaxDigits = 9;
            this.numTop.Fields.IntegerPart.MinDigits = 1;
            this.numTop.Location = new System.Drawing.Point(3, 61);
            this.numTop.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.numTop.Name = "numTop";
            this.numTop.PopUpCalculator.AllowPopUp = false;
            this.numTop.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton2});
            this.numTop.Size = new System.Drawing.Size(138, 20);
            this.numTop.TabIndex = 10;
            this.numTop.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
            this.numTop.ValueChanged += new System.EventHandler(this.numberTop_ValueChanged);
            this.numTop.Leave += new System.EventHandler(this.numTop_Leave);
            // 
            // numLeft
            // 
            this.numLeft.Dock = System.Windows.Forms.DockStyle.Top;
            this.numLeft.DropDown.AllowDrop = false;
            this.numLeft.Fields.DecimalPart.MaxDigits = 0;
            this.numLeft.Fields.IntegerPart.MaxDigits = 9;
            this.numLeft.Fields.IntegerPart.MinDigits = 1;
            this.numLeft.Location = new System.Drawing.Point(3, 104);
            this.numLeft.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.numLeft.Name = "numLeft";
            this.numLeft.PopUpCalculator.AllowPopUp = false;
            this.numLeft.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton3});
            this.numLeft.Size = new System.Drawing.Size(138, 20);
            this.numLeft.TabIndex = 11;
            this.numLeft.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
            this.numLeft.ValueChanged += new System.EventHandler(this.numberLeft_ValueChanged);
            this.numLeft.Leave += new System.EventHandler(this.numLeft_Leave);
            // 
            // numBottom
            // 
            this.numBottom.Dock = System.Windows.Forms.DockStyle.Top;
            this.numBottom.DropDown.AllowDrop = false;
            this.numBottom.Fields.DecimalPart.MaxDigits = 0;
            this.numBottom.Fields.IntegerPart.MaxDigits = 9;
            this.numBottom.Fields.IntegerPart.MinDigits = 1;
            this.numBottom.Location = new System.Drawing.Point(160, 61);
            this.numBottom.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.numBottom.Name = "numBottom";
            this.numBottom.PopUpCalculator.AllowPopUp = false;
            this.numBottom.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton1});
            this.numBottom.Size = new System.Drawing.Size(138, 20);
            this.numBottom.TabIndex = 12;
            this.numBottom.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
            this.numBottom.ValueChanged += new System.EventHandler(this.numberBottom_ValueChanged);
            this.numBottom.Leave += new System.EventHandler(this.numBottom_Leave);
            // 
            // numRight
            // 
            this.numRight.Dock = System.Windows.Forms.DockStyle.Top;
            this.numRight.DropDown.AllowDrop = false;
            this.numRight.Fields.DecimalPart.MaxDigits = 0;
            this.numRight.Fields.IntegerPart.MaxDigits = 9;
            this.numRight.Fields.IntegerPart.MinDigits = 1;
            this.numRight.Location = new System.Drawing.Point(160, 104);
            this.numRight.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.numRight.Name = "numRight";
            this.numRight.PopUpCalculator.AllowPopUp = false;
            this.numRight.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton4});
            this.numRight.Size = new System.Drawing.Size(138, 20);
            this.numRight.TabIndex = 12;
            this.numRight.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
            this.numRight.ValueChanged += new System.EventHandler(this.numberRight_ValueChanged);
            this.numRight.Leave += new System.EventHandler(this.numRight_Leave);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // MarginsEditor
            // 
            this.Controls.Add(this.grpMargin);
            this.Font = new System.Drawing.Font(this.Font.FontFamily.Name, this.Font.Size);
            this.Name = "MarginsEditor";
            this.Size = new System.Drawing.Size(327, 200);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.grpMargin.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        private System.Windows.Forms.GroupBox grpMargin;
        private System.Windows.Forms.Label lblMarginsTop;
        private System.Windows.Forms.Label lblMarginsRight;
        private System.Windows.Forms.Label lblMarginsLeft;
        private System.Windows.Forms.Label lblMarginsAll;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private NumberEditor numAll;
        private NumberEditor numTop;
        private NumberEditor numLeft;
        private NumberEditor numBottom;
        private NumberEditor numRight;
        private System.Windows.Forms.Label lblMarginsBottom;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton5;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton2;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton3;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton1;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton4;
    }
}
