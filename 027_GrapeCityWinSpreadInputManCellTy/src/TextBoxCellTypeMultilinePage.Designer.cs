namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{

    /// <summary>
    /// このクラスのデザイナ メソッドは、Designer でのみ使用される。
    /// </summary>
    partial class TextBoxCellTypeMultilinePage
    {
        #region 行っているデザイナのサポートに必要なメソッドです。
        private void InitializeComponent()
        {
            this.grpScrollbar = new System.Windows.Forms.GroupBox();
            this.cmbScrollBars = new System.Windows.Forms.ComboBox();
            this.cmbScrollBarMode = new System.Windows.Forms.ComboBox();
            this.lblScrollBars = new System.Windows.Forms.Label();
            this.lblScrollBarMode = new System.Windows.Forms.Label();
            this.grpMultiLine = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblMaxLineCount = new System.Windows.Forms.Label();
            this.numberEditorLineSpace = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
            this.numberEditorMaxLineCount = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
            this.lblLineSpace = new System.Windows.Forms.Label();
            this.lblWrapMode = new System.Windows.Forms.Label();
            this.cmbWrapMode = new System.Windows.Forms.ComboBox();
            this.ckbMultiline = new System.Windows.Forms.CheckBox();
            this.grpScrollbar.SuspendLayout();
            this.grpMultiLine.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numberEditorLineSpace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberEditorMaxLineCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // grpScrollbar
            // 
            this.grpScrollbar.Controls.Add(this.cmbScrollBars);
            this.grpScrollbar.Controls.Add(this.cmbScrollBarMode);
            this.grpScrollbar.Controls.Add(this.lblScrollBars);
            this.grpScrollbar.Controls.Add(this.lblScrollBarMode);
            this.SetLocalizable(this.grpScrollbar, true);
            this.grpScrollbar.Location = new System.Drawing.Point(0, 129);
            this.grpScrollbar.Name = "grpScrollbar";
            this.grpScrollbar.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpScrollbar.Size = new System.Drawing.Size(267, 121);
            this.grpScrollbar.TabIndex = 1;
            this.grpScrollbar.TabStop = false;
            this.grpScrollbar.Text = "Scrollbar";
            // 
            // cmbScrollBars
            // 
            this.cmbScrollBars.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbScrollBars.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScrollBars.FormattingEnabled = true;
            this.cmbScrollBars.Location = new System.Drawing.Point(13, 82);
            this.cmbScrollBars.Name = "cmbScrollBars";
            this.cmbScrollBars.Size = new System.Drawing.Size(235, 21);
            this.cmbScrollBars.TabIndex = 3;
            this.cmbScrollBars.SelectedIndexChanged += new System.EventHandler(this.cmbScrollBars_SelectedIndexChanged);
            // 
            // cmbScrollBarMode
            // 
            this.cmbScrollBarMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbScrollBarMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScrollBarMode.FormattingEnabled = true;
            this.cmbScrollBarMode.Location = new System.Drawing.Point(13, 39);
            this.cmbScrollBarMode.Name = "cmbScrollBarMode";
            this.SetSelectedPropertyName(this.cmbScrollBarMode, "ScrollBarMode");
            this.cmbScrollBarMode.Size = new System.Drawing.Size(235, 21);
            this.cmbScrollBarMode.TabIndex = 1;
            // 
            // lblScrollBars
            // 
            this.lblScrollBars.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblScrollBars.AutoSize = true;
            this.SetLocalizable(this.lblScrollBars, true);
            this.lblScrollBars.Location = new System.Drawing.Point(10, 66);
            this.lblScrollBars.Name = "lblScrollBars";
            this.lblScrollBars.Size = new System.Drawing.Size(57, 13);
            this.lblScrollBars.TabIndex = 2;
            this.lblScrollBars.Text = "ScrollBars:";
            // 
            // lblScrollBarMode
            // 
            this.lblScrollBarMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblScrollBarMode.AutoSize = true;
            this.SetLocalizable(this.lblScrollBarMode, true);
            this.lblScrollBarMode.Location = new System.Drawing.Point(10, 23);
            this.lblScrollBarMode.Name = "lblScrollBarMode";
            this.lblScrollBarMode.Size = new System.Drawing.Size(79, 13);
            this.lblScrollBarMode.TabIndex = 0;
            this.lblScrollBarMode.Text = "ScrollBarMode:";
            // 
            // grpMultiLine
            // 
            this.grpMultiLine.Controls.Add(this.tableLayoutPanel1);
            this.grpMultiLine.Enabled = false;
            this.grpMultiLine.Location = new System.Drawing.Point(0, 0);
            this.grpMultiLine.Name = "grpMultiLine";
            this.grpMultiLine.Padding = new System.Windows.Forms.Padding(10, 8, 10, 10);
            this.grpMultiLine.Size = new System.Drawing.Size(530, 123);
            this.grpMultiLine.TabIndex = 0;
            this.grpMultiLine.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.lblMaxLineCount, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.numberEditorLineSpace, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.numberEditorMaxLineCount, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblLineSpace, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblWrapMode, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cmbWrapMode, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 21);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(510, 92);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // lblMaxLineCount
            // 
            this.lblMaxLineCount.AutoSize = true;
            this.lblMaxLineCount.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblMaxLineCount.Location = new System.Drawing.Point(0, 2);
            this.lblMaxLineCount.Margin = new System.Windows.Forms.Padding(0);
            this.lblMaxLineCount.Name = "lblMaxLineCount";
            this.lblMaxLineCount.Size = new System.Drawing.Size(255, 13);
            this.lblMaxLineCount.TabIndex = 9;
            this.lblMaxLineCount.Text = "MaxLineCount";
            this.SetLocalizable(this.lblMaxLineCount, true);
            // 
            // numberEditorLineSpace
            // 
            this.numberEditorLineSpace.DropDown.AllowDrop = false;
            this.numberEditorLineSpace.Fields.DecimalPart.MaxDigits = 0;
            this.numberEditorLineSpace.Fields.IntegerPart.MaxDigits = 9;
            this.numberEditorLineSpace.Fields.IntegerPart.MinDigits = 1;
            this.numberEditorLineSpace.Location = new System.Drawing.Point(258, 18);
            this.numberEditorLineSpace.Name = "numberEditorLineSpace";
            this.numberEditorLineSpace.PopUpCalculator.AllowPopUp = false;
            this.SetSelectedPropertyName(this.numberEditorLineSpace, "LineSpace");
            this.numberEditorLineSpace.TabIndex = 10;
            // 
            // numberEditorMaxLineCount
            // 
            this.numberEditorMaxLineCount.DropDown.AllowDrop = false;
            this.numberEditorMaxLineCount.Fields.DecimalPart.MaxDigits = 0;
            this.numberEditorMaxLineCount.Fields.IntegerPart.MaxDigits = 9;
            this.numberEditorMaxLineCount.Fields.IntegerPart.MinDigits = 1;
            this.numberEditorMaxLineCount.Location = new System.Drawing.Point(3, 18);
            this.numberEditorMaxLineCount.Name = "numberEditorMaxLineCount";
            this.numberEditorMaxLineCount.PopUpCalculator.AllowPopUp = false;
            this.SetSelectedPropertyName(this.numberEditorMaxLineCount, "MaxLineCount");
            this.numberEditorMaxLineCount.TabIndex = 11;
            // 
            // lblLineSpace
            // 
            this.lblLineSpace.AutoSize = true;
            this.lblLineSpace.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblLineSpace.Location = new System.Drawing.Point(255, 2);
            this.lblLineSpace.Margin = new System.Windows.Forms.Padding(0);
            this.lblLineSpace.Name = "lblLineSpace";
            this.lblLineSpace.Size = new System.Drawing.Size(255, 13);
            this.lblLineSpace.TabIndex = 7;
            this.lblLineSpace.Text = "LineSpace";
            this.SetLocalizable(this.lblLineSpace, true);
            // 
            // lblWrapMode
            // 
            this.lblWrapMode.AutoSize = true;
            this.lblWrapMode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblWrapMode.Location = new System.Drawing.Point(0, 45);
            this.lblWrapMode.Margin = new System.Windows.Forms.Padding(0);
            this.lblWrapMode.Name = "lblWrapMode";
            this.lblWrapMode.Size = new System.Drawing.Size(255, 13);
            this.lblWrapMode.TabIndex = 4;
            this.lblWrapMode.Text = "WrapMode:";
            this.SetLocalizable(this.lblWrapMode, true);
            // 
            // cmbWrapMode
            // 
            this.cmbWrapMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbWrapMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWrapMode.FormattingEnabled = true;
            this.cmbWrapMode.Location = new System.Drawing.Point(3, 61);
            this.cmbWrapMode.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.cmbWrapMode.Name = "cmbWrapMode";
            this.SetSelectedPropertyName(this.cmbWrapMode, "WrapMode");
            this.cmbWrapMode.Size = new System.Drawing.Size(236, 21);
            this.cmbWrapMode.TabIndex = 1;
            // 
            // ckbMultiline
            // 
            this.ckbMultiline.AutoSize = true;
            this.SetLocalizable(this.ckbMultiline, true);
            this.ckbMultiline.Location = new System.Drawing.Point(11, 1);
            this.ckbMultiline.Name = "ckbMultiline";
            this.SetSelectedPropertyName(this.ckbMultiline, "Multiline");
            this.ckbMultiline.Size = new System.Drawing.Size(64, 17);
            this.ckbMultiline.TabIndex = 0;
            this.ckbMultiline.Text = "Multiline";
            this.ckbMultiline.CheckedChanged += new System.EventHandler(this.ckbMultiline_CheckedChanged);
            // 
            // TextBoxCellTypeMultilinePage
            // 
            this.Controls.Add(this.grpScrollbar);
            this.Controls.Add(this.ckbMultiline);
            this.Controls.Add(this.grpMultiLine);
            this.Name = "TextBoxCellTypeMultilinePage";
            this.grpScrollbar.ResumeLayout(false);
            this.grpScrollbar.PerformLayout();
            this.grpMultiLine.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numberEditorLineSpace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberEditorMaxLineCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpScrollbar;
        private System.Windows.Forms.ComboBox cmbScrollBars;
        private System.Windows.Forms.ComboBox cmbScrollBarMode;
        private System.Windows.Forms.Label lblScrollBars;
        private System.Windows.Forms.Label lblScrollBarMode;
        private System.Windows.Forms.GroupBox grpMultiLine;
        private System.Windows.Forms.CheckBox ckbMultiline;
        private System.Windows.Forms.Label lblWrapMode;
        private NumberEditor numberEditorLineSpace;
        private System.Windows.Forms.Label lblLineSpace;
        private NumberEditor numberEditorMaxLineCount;
        private System.Windows.Forms.Label lblMaxLineCount;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ComboBox cmbWrapMode;
        private System.ComponentModel.IContainer components;
    }
}
