namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    partial class BoxPlotSparklineSettingForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblPoints = new System.Windows.Forms.Label();
            this.lblBoxPlotClass = new System.Windows.Forms.Label();
            this.lblScaleStart = new System.Windows.Forms.Label();
            this.lblScaleEnd = new System.Windows.Forms.Label();
            this.lblAcceptableStart = new System.Windows.Forms.Label();
            this.lblAcceptableEnd = new System.Windows.Forms.Label();
            this.lblColorScheme = new System.Windows.Forms.Label();
            this.txtPoints = new FarPoint.Win.Spread.ModelessTextBox();
            this.qclSchemeColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.txtScaleStart = new System.Windows.Forms.TextBox();
            this.txtScaleEnd = new System.Windows.Forms.TextBox();
            this.txtAcceptableStart = new System.Windows.Forms.TextBox();
            this.txtAcceptableEnd = new System.Windows.Forms.TextBox();
            this.comboBoxBoxPlotClass = new System.Windows.Forms.ComboBox();
            this.comboBoxStyle = new System.Windows.Forms.ComboBox();
            this.checkBoxShowAverage = new System.Windows.Forms.CheckBox();
            this.checkBoxVertical = new System.Windows.Forms.CheckBox();
            this.lblStyle = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.cbFmlSparkline.Location = new System.Drawing.Point(21, 3);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize, 125F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize, 125F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblPoints, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtPoints, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblBoxPlotClass, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxBoxPlotClass, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblScaleStart, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtScaleStart, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblScaleEnd, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtScaleEnd, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblAcceptableStart, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtAcceptableStart, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblAcceptableEnd, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtAcceptableEnd, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblColorScheme, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.qclSchemeColor, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblStyle, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxStyle, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxShowAverage, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxVertical, 1, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(494, 151);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblPoints
            // 
            this.lblPoints.AutoSize = true;
            this.lblPoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPoints.Location = new System.Drawing.Point(10, 0);
            this.lblPoints.Name = "lblPoints";
            this.lblPoints.Size = new System.Drawing.Size(95, 31);
            this.lblPoints.TabIndex = 0;
            this.lblPoints.Text = "Points:";
            this.lblPoints.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPoints
            // 
            this.txtPoints.AutoExcludeSheetName = true;
            this.txtPoints.DisableText = "";
            this.txtPoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtPoints.FormulaAsRelative = true;
            this.txtPoints.IsCompact = false;
            this.txtPoints.LastText = "";
            this.txtPoints.Location = new System.Drawing.Point(111, 65);
            this.txtPoints.Margin = new System.Windows.Forms.Padding(0);
            this.txtPoints.Name = "txtPoints";
            this.txtPoints.Size = new System.Drawing.Size(125, 23);
            this.txtPoints.TabIndex = 1;
            this.txtPoints.AutoExcludeSheetName = true;
            // 
            // lblBoxPlotClass
            // 
            this.lblBoxPlotClass.AutoSize = true;
            this.lblBoxPlotClass.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblBoxPlotClass.Location = new System.Drawing.Point(256, 0);
            this.lblBoxPlotClass.Name = "lblBoxPlotClass";
            this.lblBoxPlotClass.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.lblBoxPlotClass.Size = new System.Drawing.Size(95, 31);
            this.lblBoxPlotClass.TabIndex = 2;
            this.lblBoxPlotClass.Text = "BoxPlotClass:";
            this.lblBoxPlotClass.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxBoxPlotClass
            // 
            this.comboBoxBoxPlotClass.Items.AddRange(new object[] {
            "5ns",
            "7ns",
            "tukey",
            "bowley",
            "sigma3"});
            this.comboBoxBoxPlotClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBoxPlotClass.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxBoxPlotClass.TabIndex = 3;
            // 
            // lblScaleStart
            // 
            this.lblScaleStart.AutoSize = true;
            this.lblScaleStart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblScaleStart.Location = new System.Drawing.Point(10, 31);
            this.lblScaleStart.Name = "lblScaleStart";
            this.lblScaleStart.Size = new System.Drawing.Size(95, 31);
            this.lblScaleStart.TabIndex = 4;
            this.lblScaleStart.Text = "Scale Start:";
            this.lblScaleStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtScaleStart
            // 
            this.txtScaleStart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtScaleStart.Location = new System.Drawing.Point(357, 3);
            this.txtScaleStart.Name = "txtScaleStart";
            this.txtScaleStart.Size = new System.Drawing.Size(132, 20);
            this.txtScaleStart.Margin = new System.Windows.Forms.Padding(0);
            this.txtScaleStart.TabIndex = 5;
            // 
            // lblScaleEnd
            // 
            this.lblScaleEnd.AutoSize = true;
            this.lblScaleEnd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblScaleEnd.Location = new System.Drawing.Point(256, 31);
            this.lblScaleEnd.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.lblScaleEnd.Name = "lblScaleEnd";
            this.lblScaleEnd.Size = new System.Drawing.Size(95, 31);
            this.lblScaleEnd.TabIndex = 6;
            this.lblScaleEnd.Text = "Scale End:";
            this.lblScaleEnd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtScaleEnd
            // 
            this.txtScaleEnd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtScaleEnd.Location = new System.Drawing.Point(111, 3);
            this.txtScaleEnd.Name = "txtScaleEnd";
            this.txtScaleEnd.Size = new System.Drawing.Size(132, 20);
            this.txtScaleEnd.TabIndex = 7;
            // 
            // lblAcceptableStart
            // 
            this.lblAcceptableStart.AutoSize = true;
            this.lblAcceptableStart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAcceptableStart.Location = new System.Drawing.Point(10, 62);
            this.lblAcceptableStart.Name = "lblAcceptableStart";
            this.lblAcceptableStart.Size = new System.Drawing.Size(95, 31);
            this.lblAcceptableStart.TabIndex = 8;
            this.lblAcceptableStart.Text = "Acceptable Start:";
            this.lblAcceptableStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAcceptableStart
            // 
            this.txtAcceptableStart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtAcceptableStart.Location = new System.Drawing.Point(111, 34);
            this.txtAcceptableStart.Margin = new System.Windows.Forms.Padding(0);
            this.txtAcceptableStart.Name = "txtAcceptableStart";
            this.txtAcceptableStart.Size = new System.Drawing.Size(132, 20);
            this.txtAcceptableStart.TabIndex = 9;
            // 
            // lblAcceptableEnd
            // 
            this.lblAcceptableEnd.AutoSize = true;
            this.lblAcceptableEnd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAcceptableEnd.Location = new System.Drawing.Point(10, 93);
            this.lblAcceptableEnd.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.lblAcceptableEnd.Name = "lblAcceptableEnd";
            this.lblAcceptableEnd.Size = new System.Drawing.Size(95, 31);
            this.lblAcceptableEnd.TabIndex = 10;
            this.lblAcceptableEnd.Text = "Acceptable End:";
            this.lblAcceptableEnd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAcceptableEnd
            // 
            this.txtAcceptableEnd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtAcceptableEnd.Location = new System.Drawing.Point(357, 34);
            this.txtAcceptableEnd.Name = "txtAcceptableEnd";
            this.txtAcceptableEnd.Size = new System.Drawing.Size(132, 20);
            this.txtAcceptableEnd.TabIndex = 11;
            // 
            // lblColorScheme
            // 
            this.lblColorScheme.AutoSize = true;
            this.lblColorScheme.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblColorScheme.Location = new System.Drawing.Point(10, 124);
            this.lblColorScheme.Name = "lblColorScheme";
            this.lblColorScheme.Size = new System.Drawing.Size(95, 33);
            this.lblColorScheme.TabIndex = 12;
            this.lblColorScheme.Text = "Color Scheme:";
            this.lblColorScheme.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // qclSchemeColor
            // 
            this.qclSchemeColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.qclSchemeColor.Location = new System.Drawing.Point(111, 96);
            this.qclSchemeColor.Margin = new System.Windows.Forms.Padding(0);
            this.qclSchemeColor.Name = "qclSchemeColor";
            this.qclSchemeColor.Size = new System.Drawing.Size(125, 21);
            this.qclSchemeColor.TabIndex = 13;
            // 
            // lblStyle
            // 
            this.lblStyle.Text = "Style:";
            this.lblStyle.Name = "lblStyle";
            this.lblStyle.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.lblStyle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStyle.AutoSize = true;
            this.lblStyle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStyle.TabIndex = 14;
            // 
            // comboBoxStyle
            // 
            this.comboBoxStyle.Items.AddRange(new object[] {
            "Classcial",
            "New"});
            this.comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStyle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxStyle.TabIndex = 15;
            // 
            // checkBoxShowAverage
            // 
            this.checkBoxShowAverage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxShowAverage.AutoSize = true;
            this.checkBoxShowAverage.Text = "Show Average";
            this.checkBoxShowAverage.TabIndex = 16;
            // 
            // checkBoxVertical
            // 
            this.checkBoxVertical.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxVertical.AutoSize = true;
            this.checkBoxVertical.Text = "Vertical";
            this.checkBoxVertical.TabIndex = 17;
            // 
            // BoxPlotSparklineSettingForm
            // 
            this.Load += new System.EventHandler(this.BoxPlotSparklineSettingForm_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblPoints;
        private System.Windows.Forms.Label lblBoxPlotClass;
        private System.Windows.Forms.Label lblScaleStart;
        private System.Windows.Forms.Label lblScaleEnd;
        private System.Windows.Forms.Label lblAcceptableStart;
        private System.Windows.Forms.Label lblAcceptableEnd;
        private System.Windows.Forms.Label lblColorScheme;
        private System.Windows.Forms.Label lblStyle;
        private FarPoint.Win.Spread.ModelessTextBox txtPoints;
        private FarPoint.Win.Spread.Controls.ColorPicker qclSchemeColor;
        private System.Windows.Forms.TextBox txtScaleStart;
        private System.Windows.Forms.TextBox txtScaleEnd;
        private System.Windows.Forms.TextBox txtAcceptableStart;
        private System.Windows.Forms.TextBox txtAcceptableEnd;
        private System.Windows.Forms.ComboBox comboBoxBoxPlotClass;
        private System.Windows.Forms.ComboBox comboBoxStyle;
        private System.Windows.Forms.CheckBox checkBoxShowAverage;
        private System.Windows.Forms.CheckBox checkBoxVertical;

    }
}
