namespace GrapeCity.Spreadsheet.DataVisualization
{
    using FarPoint.Win.Spread;
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class GaugeKPISparklineSettingForm
    {
        private IContainer components = null;

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblValue = new System.Windows.Forms.Label();
            this.lblMinV = new System.Windows.Forms.Label();
            this.lblShow = new System.Windows.Forms.Label();
            this.lblMinA = new System.Windows.Forms.Label();
            this.lblRadiusRatio = new System.Windows.Forms.Label();
            this.lblStyle = new System.Windows.Forms.Label();
            this.lblMaxA = new System.Windows.Forms.Label();
            this.lblGraphType = new System.Windows.Forms.Label();
            this.cbShowLabel = new System.Windows.Forms.CheckBox();
            this.btnColorRanges = new System.Windows.Forms.Button();
            this.btnLabelOpt = new System.Windows.Forms.Button();
            this.nuMinA = new System.Windows.Forms.NumericUpDown();
            this.nuRadiusRatio = new NumericUpDownEx();
            this.nuMaxA = new System.Windows.Forms.NumericUpDown();
            this.cbGraphType = new System.Windows.Forms.ComboBox();
            this.lblMaxV = new System.Windows.Forms.Label();
            this.lblTargetV = new System.Windows.Forms.Label();
            this.lblCurrentV = new System.Windows.Forms.Label();
            this.mtbCurrentV = new FarPoint.Win.Spread.ModelessTextBox();
            this.mtbTargetV = new FarPoint.Win.Spread.ModelessTextBox();
            this.mtbMinV = new FarPoint.Win.Spread.ModelessTextBox();
            this.mtbMaxV = new FarPoint.Win.Spread.ModelessTextBox();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nuMinA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuRadiusRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxA)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Controls.Add(this.lblValue, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblMinV, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblShow, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblMinA, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblRadiusRatio, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblStyle, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.lblMaxA, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblGraphType, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.cbShowLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.btnColorRanges, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.btnLabelOpt, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.nuMinA, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.nuRadiusRatio, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.nuMaxA, 3, 5);
            this.tableLayoutPanel1.Controls.Add(this.cbGraphType, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblMaxV, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblTargetV, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblCurrentV, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.mtbCurrentV, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.mtbTargetV, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.mtbMinV, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.mtbMaxV, 3, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 9;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(585, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblValue
            // 
            this.lblValue.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.lblValue, 4);
            this.lblValue.Location = new System.Drawing.Point(3, 4);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(579, 23);
            this.lblValue.AutoSize = true;
            this.lblValue.TabIndex = 0;
            this.lblValue.Text = "Value";
            this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblValue.Paint += new System.Windows.Forms.PaintEventHandler(label1_Paint);
            // 
            // lblMinV
            // 
            this.lblMinV.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.lblMinV.AutoSize = true;
            this.lblMinV.Location = new System.Drawing.Point(3, 73);
            this.lblMinV.Name = "lblMinV";
            this.lblMinV.Size = new System.Drawing.Size(140, 13);
            this.lblMinV.TabIndex = 5;
            this.lblMinV.Text = "Min Value";
            // 
            // lblShow
            // 
            this.lblShow.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.lblShow, 4);
            this.lblShow.Location = new System.Drawing.Point(3, 105);
            this.lblShow.Name = "lblShow";
            this.lblShow.Size = new System.Drawing.Size(579, 13);
            this.lblShow.AutoSize = true;
            this.lblShow.TabIndex = 9;
            this.lblShow.Text = "Show";
            this.lblShow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblShow.Paint += new System.Windows.Forms.PaintEventHandler(label1_Paint);
            // 
            // lblMinA
            // 
            this.lblMinA.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.lblMinA.AutoSize = true;
            this.lblMinA.Location = new System.Drawing.Point(3, 169);
            this.lblMinA.Name = "lblMinA";
            this.lblMinA.Size = new System.Drawing.Size(140, 13);
            this.lblMinA.TabIndex = 14;
            this.lblMinA.Text = "Min Angle:";
            // 
            // lblRadiusRatio
            // 
            this.lblRadiusRatio.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.lblRadiusRatio.AutoSize = true;
            this.lblRadiusRatio.Location = new System.Drawing.Point(3, 201);
            this.lblRadiusRatio.Name = "lblRadiusRatio";
            this.lblRadiusRatio.Size = new System.Drawing.Size(140, 13);
            this.lblRadiusRatio.TabIndex = 18;
            this.lblRadiusRatio.Text = "Radius Ratio:";
            // 
            // lblStyle
            // 
            this.lblStyle.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.lblStyle, 4);
            this.lblStyle.Location = new System.Drawing.Point(3, 233);
            this.lblStyle.Name = "lblStyle";
            this.lblStyle.Size = new System.Drawing.Size(579, 13);
            this.lblStyle.AutoSize = true;
            this.lblStyle.TabIndex = 20;
            this.lblStyle.Text = "Style";
            this.lblStyle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStyle.Paint += new System.Windows.Forms.PaintEventHandler(label1_Paint);
            // 
            // lblMaxA
            // 
            this.lblMaxA.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.lblMaxA.AutoSize = true;
            this.lblMaxA.Location = new System.Drawing.Point(295, 169);
            this.lblMaxA.Name = "lblMaxA";
            this.lblMaxA.Size = new System.Drawing.Size(140, 13);
            this.lblMaxA.TabIndex = 16;
            this.lblMaxA.Text = "Max Angle:";
            // 
            // lblGraphType
            // 
            this.lblGraphType.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.lblGraphType.AutoSize = true;
            this.lblGraphType.Location = new System.Drawing.Point(295, 137);
            this.lblGraphType.Name = "lblGraphType";
            this.lblGraphType.Size = new System.Drawing.Size(140, 13);
            this.lblGraphType.TabIndex = 12;
            this.lblGraphType.Text = "Graph Type:";
            // 
            // cbShowLabel
            // 
            this.cbShowLabel.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.cbShowLabel.AutoSize = true;
            this.cbShowLabel.Location = new System.Drawing.Point(3, 135);
            this.cbShowLabel.Name = "cbShowLabel";
            this.cbShowLabel.Size = new System.Drawing.Size(140, 17);
            this.cbShowLabel.TabIndex = 10;
            this.cbShowLabel.Text = "Show Label";
            this.cbShowLabel.UseVisualStyleBackColor = true;
            // 
            // btnColorRanges
            // 
            this.btnColorRanges.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnColorRanges.Location = new System.Drawing.Point(3, 259);
            this.btnColorRanges.Name = "btnColorRanges";
            this.btnColorRanges.Size = new System.Drawing.Size(140, 26);
            this.btnColorRanges.TabIndex = 21;
            this.btnColorRanges.Text = "Color Ranges";
            this.btnColorRanges.UseVisualStyleBackColor = true;
            this.btnColorRanges.Click += new System.EventHandler(btnColorRanges_Click);
            // 
            // btnLabelOpt
            // 
            this.btnLabelOpt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnLabelOpt.Location = new System.Drawing.Point(149, 131);
            this.btnLabelOpt.Name = "btnLabelOpt";
            this.btnLabelOpt.Size = new System.Drawing.Size(140, 26);
            this.btnLabelOpt.TabIndex = 11;
            this.btnLabelOpt.Text = "Label Option";
            this.btnLabelOpt.UseVisualStyleBackColor = true;
            // 
            // nuMinA
            // 
            this.nuMinA.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.nuMinA.Location = new System.Drawing.Point(149, 166);
            this.nuMinA.Name = "nuMinA";
            this.nuMinA.Size = new System.Drawing.Size(140, 20);
            this.nuMinA.TabIndex = 15;
            // 
            // nuRadiusRatio
            // 
            this.nuRadiusRatio.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.nuRadiusRatio.Location = new System.Drawing.Point(149, 198);
            this.nuRadiusRatio.Name = "nuRadiusRatio";
            this.nuRadiusRatio.Size = new System.Drawing.Size(140, 20);
            this.nuRadiusRatio.TabIndex = 19;
            // 
            // nuMaxA
            // 
            this.nuMaxA.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.nuMaxA.Location = new System.Drawing.Point(441, 166);
            this.nuMaxA.Name = "nuMaxA";
            this.nuMaxA.Size = new System.Drawing.Size(141, 20);
            this.nuMaxA.TabIndex = 17;
            // 
            // cbGraphType
            // 
            this.cbGraphType.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.cbGraphType.FormattingEnabled = true;
            this.cbGraphType.Location = new System.Drawing.Point(441, 133);
            this.cbGraphType.Name = "cbGraphType";
            this.cbGraphType.Size = new System.Drawing.Size(141, 21);
            this.cbGraphType.TabIndex = 13;
            // 
            // lblMaxV
            // 
            this.lblMaxV.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.lblMaxV.AutoSize = true;
            this.lblMaxV.Location = new System.Drawing.Point(295, 73);
            this.lblMaxV.Name = "lblMaxV";
            this.lblMaxV.Size = new System.Drawing.Size(140, 13);
            this.lblMaxV.TabIndex = 7;
            this.lblMaxV.Text = "Max Value:";
            // 
            // lblTargetV
            // 
            this.lblTargetV.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.lblTargetV.AutoSize = true;
            this.lblTargetV.Location = new System.Drawing.Point(295, 41);
            this.lblTargetV.Name = "lblTargetV";
            this.lblTargetV.Size = new System.Drawing.Size(140, 13);
            this.lblTargetV.TabIndex = 1;
            this.lblTargetV.Text = "Target Value:";
            // 
            // lblCurrentV
            // 
            this.lblCurrentV.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.lblCurrentV.AutoSize = true;
            this.lblCurrentV.Location = new System.Drawing.Point(3, 41);
            this.lblCurrentV.Name = "lblCurrentV";
            this.lblCurrentV.Size = new System.Drawing.Size(140, 13);
            this.lblCurrentV.TabIndex = 3;
            this.lblCurrentV.Text = "Current Value";
            // 
            // mtbCurrentV
            // 
            this.mtbCurrentV.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.mtbCurrentV.AutoExcludeSheetName = true;
            this.mtbCurrentV.DisableText = "";
            this.mtbCurrentV.FormulaAsRelative = true;
            this.mtbCurrentV.IsCompact = false;
            this.mtbCurrentV.LastText = "";
            this.mtbCurrentV.Location = new System.Drawing.Point(149, 37);
            this.mtbCurrentV.Name = "mtbCurrentV";
            this.mtbCurrentV.Size = new System.Drawing.Size(140, 30);
            this.mtbCurrentV.TabIndex = 4;
            // 
            // mtbTargetV
            // 
            this.mtbTargetV.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.mtbTargetV.AutoExcludeSheetName = true;
            this.mtbTargetV.DisableText = "";
            this.mtbTargetV.FormulaAsRelative = true;
            this.mtbTargetV.IsCompact = false;
            this.mtbTargetV.LastText = "";
            this.mtbTargetV.Location = new System.Drawing.Point(441, 37);
            this.mtbTargetV.Name = "mtbTargetV";
            this.mtbTargetV.Size = new System.Drawing.Size(141, 30);
            this.mtbTargetV.TabIndex = 2;
            // 
            // mtbMinV
            // 
            this.mtbMinV.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.mtbMinV.AutoExcludeSheetName = true;
            this.mtbMinV.DisableText = "";
            this.mtbMinV.FormulaAsRelative = true;
            this.mtbMinV.IsCompact = false;
            this.mtbMinV.LastText = "";
            this.mtbMinV.Location = new System.Drawing.Point(149, 69);
            this.mtbMinV.Name = "mtbMinV";
            this.mtbMinV.Size = new System.Drawing.Size(140, 30);
            this.mtbMinV.TabIndex = 6;
            // 
            // mtbMaxV
            // 
            this.mtbMaxV.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.mtbMaxV.AutoExcludeSheetName = true;
            this.mtbMaxV.DisableText = "";
            this.mtbMaxV.FormulaAsRelative = true;
            this.mtbMaxV.IsCompact = false;
            this.mtbMaxV.LastText = "";
            this.mtbMaxV.Location = new System.Drawing.Point(441, 69);
            this.mtbMaxV.Name = "mtbMaxV";
            this.mtbMaxV.Size = new System.Drawing.Size(141, 30);
            this.mtbMaxV.TabIndex = 8;
            // 
            // GaugeKPISparklineSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(597, 315);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "GaugeKPISparklineSettingForm";
            this.Padding = new System.Windows.Forms.Padding(6, 3, 6, 6);
            this.Text = "GaugeKPISparklineSettingForm";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nuMinA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuRadiusRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuMaxA)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TableLayoutPanel tableLayoutPanel1;
        private Label lblValue;
        private Label lblMinV;
        private Label lblShow;
        private Label lblMinA;
        private Label lblRadiusRatio;
        private Label lblStyle;
        private Label lblMaxA;
        private Label lblGraphType;
        private CheckBox cbShowLabel;
        private Button btnColorRanges;
        private Button btnLabelOpt;
        private NumericUpDown nuMinA;
        private NumericUpDownEx nuRadiusRatio;
        private NumericUpDown nuMaxA;
        private ComboBox cbGraphType;
        private Label lblMaxV;
        private Label lblTargetV;
        private Label lblCurrentV;
        private ModelessTextBox mtbCurrentV;
        private ModelessTextBox mtbTargetV;
        private ModelessTextBox mtbMinV;
        private ModelessTextBox mtbMaxV;
    }
}
