namespace GrapeCity.Spreadsheet.DataVisualization
{
	/// <summary>
	/// 表示用于指定区域折线图参数的窗口
	/// </summary>
	public partial class AreaSparklineSettingForm
	{
		/// <summary>
		/// 释放资源
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{ this.components.Dispose(); }
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要修改
		/// 使用代码编辑器修改此方法的内容
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lblLine1 = new System.Windows.Forms.Label();
			this.txtLine1 = new System.Windows.Forms.TextBox();
			this.lblLine2 = new System.Windows.Forms.Label();
			this.txtLine2 = new System.Windows.Forms.TextBox();
			this.lblMinimumValue = new System.Windows.Forms.Label();
			this.txtMinValue = new System.Windows.Forms.TextBox();
			this.lblMaximumValue = new System.Windows.Forms.Label();
			this.txtMaxValue = new System.Windows.Forms.TextBox();
			this.lblPoints = new System.Windows.Forms.Label();
			this.txtPoints = new FarPoint.Win.Spread.ModelessTextBox();
			this.lblPositiveColor = new System.Windows.Forms.Label();
			this.qclPositiveColor = new FarPoint.Win.Spread.QuickColor(false, false);
			this.lblNegativeColor = new System.Windows.Forms.Label();
			this.lblLineColor = new System.Windows.Forms.Label();
			this.qclNegativeColor = new FarPoint.Win.Spread.QuickColor(false, false);
			this.qclLineColor = new FarPoint.Win.Spread.QuickColor(false, false);
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			//
			// tableLayoutPanel1
			//
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 105F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 105F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.lblLine1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.txtLine1, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblLine2, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.txtLine2, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblMinimumValue, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.txtMinValue, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblMaximumValue, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.txtMaxValue, 3, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblPoints, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.txtPoints, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblPositiveColor, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.qclPositiveColor, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.lblNegativeColor, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.qclNegativeColor, 3, 3);
			this.tableLayoutPanel1.Controls.Add(this.lblLineColor, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.qclLineColor, 1, 4);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 3);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(482, 135);
			this.tableLayoutPanel1.TabIndex = 0;
			//
			// lblLine1
			//
			this.lblLine1.AutoSize = true;
			this.lblLine1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblLine1.Location = new System.Drawing.Point(3, 0);
			this.lblLine1.Name = "lblLine1";
			this.lblLine1.Size = new System.Drawing.Size(90, 27);
			this.lblLine1.TabIndex = 0;
			this.lblLine1.Text = "Line 1:";
			this.lblLine1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// txtLine1
			//
			this.txtLine1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtLine1.Location = new System.Drawing.Point(99, 3);
			this.txtLine1.Name = "txtLine1";
			this.txtLine1.Size = new System.Drawing.Size(138, 20);
			this.txtLine1.TabIndex = 1;
			//
			// lblLine2
			//
			this.lblLine2.AutoSize = true;
			this.lblLine2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblLine2.Location = new System.Drawing.Point(243, 0);
			this.lblLine2.Name = "lblLine2";
			this.lblLine2.Size = new System.Drawing.Size(90, 27);
			this.lblLine2.TabIndex = 2;
			this.lblLine2.Text = "Line 2:";
			this.lblLine2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// txtLine2
			//
			this.txtLine2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtLine2.Location = new System.Drawing.Point(339, 3);
			this.txtLine2.Name = "txtLine2";
			this.txtLine2.Size = new System.Drawing.Size(140, 20);
			this.txtLine2.TabIndex = 3;
			//
			// lblMinimumValue
			//
			this.lblMinimumValue.AutoSize = true;
			this.lblMinimumValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblMinimumValue.Location = new System.Drawing.Point(3, 27);
			this.lblMinimumValue.Name = "lblMinValue";
			this.lblMinimumValue.Size = new System.Drawing.Size(90, 27);
			this.lblMinimumValue.TabIndex = 4;
			this.lblMinimumValue.Text = "Minimum Value:";
			this.lblMinimumValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// txtMinValue
			//
			this.txtMinValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtMinValue.Location = new System.Drawing.Point(99, 30);
			this.txtMinValue.Name = "txtMinValue";
			this.txtMinValue.Size = new System.Drawing.Size(138, 20);
			this.txtMinValue.TabIndex = 5;
			//
			// lblMaximumValue
			//
			this.lblMaximumValue.AutoSize = true;
			this.lblMaximumValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblMaximumValue.Location = new System.Drawing.Point(243, 27);
			this.lblMaximumValue.Name = "lblMaxValue";
			this.lblMaximumValue.Size = new System.Drawing.Size(90, 27);
			this.lblMaximumValue.TabIndex = 6;
			this.lblMaximumValue.Text = "Maximum Value:";
			this.lblMaximumValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// txtMaxValue
			//
			this.txtMaxValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtMaxValue.Location = new System.Drawing.Point(339, 30);
			this.txtMaxValue.Name = "txtMaxValue";
			this.txtMaxValue.Size = new System.Drawing.Size(140, 20);
			this.txtMaxValue.TabIndex = 7;
			//
			// lblPoints
			//
			this.lblPoints.AutoSize = true;
			this.lblPoints.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblPoints.Location = new System.Drawing.Point(3, 54);
			this.lblPoints.Name = "lblPoints";
			this.lblPoints.Size = new System.Drawing.Size(90, 27);
			this.lblPoints.TabIndex = 8;
			this.lblPoints.Text = "Points:";
			this.lblPoints.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// txtPoints
			//
			this.txtPoints.AutoExcludeSheetName = true;
			this.tableLayoutPanel1.SetColumnSpan(this.txtPoints, 3);
			this.txtPoints.DisableText = "";
			this.txtPoints.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtPoints.FormulaAsRelative = true;
			this.txtPoints.IsCompact = false;
			this.txtPoints.LastText = "";
			this.txtPoints.Location = new System.Drawing.Point(99, 57);
			this.txtPoints.Name = "txtPoints";
			this.txtPoints.Size = new System.Drawing.Size(380, 21);
			this.txtPoints.TabIndex = 9;
			//
			// lblPositiveColor
			//
			this.lblPositiveColor.AutoSize = true;
			this.lblPositiveColor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblPositiveColor.Location = new System.Drawing.Point(3, 81);
			this.lblPositiveColor.Name = "lblPositiveColor";
			this.lblPositiveColor.Size = new System.Drawing.Size(90, 27);
			this.lblPositiveColor.TabIndex = 10;
			this.lblPositiveColor.Text = "Positive Color:";
			this.lblPositiveColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// qclPositiveColor
			//
			this.qclPositiveColor.AnchorSize = new System.Drawing.Size(138, 21);
			this.qclPositiveColor.BackColor = System.Drawing.Color.White;
			this.qclPositiveColor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.qclPositiveColor.DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Left;
			this.qclPositiveColor.Location = new System.Drawing.Point(99, 84);
			this.qclPositiveColor.Name = "qclPositiveColor";
			this.qclPositiveColor.Size = new System.Drawing.Size(138, 21);
			this.qclPositiveColor.TabIndex = 11;
			//
			// lblNegativeColor
			//
			this.lblNegativeColor.AutoSize = true;
			this.lblNegativeColor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblNegativeColor.Location = new System.Drawing.Point(243, 81);
			this.lblNegativeColor.Name = "lblNegativeColor";
			this.lblNegativeColor.Size = new System.Drawing.Size(90, 27);
			this.lblNegativeColor.TabIndex = 12;
			this.lblNegativeColor.Text = "Negative Color:";
			this.lblNegativeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblLineColor
			//
			this.lblLineColor.AutoSize = true;
			this.lblLineColor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblLineColor.Location = new System.Drawing.Point(243, 81);
			this.lblLineColor.Name = "lblLineColor";
			this.lblLineColor.Size = new System.Drawing.Size(90, 27);
			this.lblLineColor.TabIndex = 14;
			this.lblLineColor.Text = "Line Color:";
			this.lblLineColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// qclNegativeColor
			//
			this.qclNegativeColor.AnchorSize = new System.Drawing.Size(140, 21);
			this.qclNegativeColor.BackColor = System.Drawing.Color.White;
			this.qclNegativeColor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.qclNegativeColor.DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Left;
			this.qclNegativeColor.Location = new System.Drawing.Point(339, 84);
			this.qclNegativeColor.Name = "qclNegativeColor";
			this.qclNegativeColor.Size = new System.Drawing.Size(140, 21);
			this.qclNegativeColor.TabIndex = 13;
			//
			// qclLineColor
			//
			this.qclLineColor.AnchorSize = new System.Drawing.Size(140, 21);
			this.qclLineColor.BackColor = System.Drawing.Color.White;
			this.qclLineColor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.qclLineColor.DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Left;
			this.qclLineColor.Location = new System.Drawing.Point(339, 84);
			this.qclLineColor.Name = "qclLineColor";
			this.qclLineColor.Size = new System.Drawing.Size(140, 21);
			this.qclLineColor.TabIndex = 15;
			//
			// AreaSparklineSettingForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(494, 183);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "AreaSparklineSettingForm";
			this.Padding = new System.Windows.Forms.Padding(6, 3, 6, 3);
			this.Text = "Area Sparkline Setting";
			this.Load += new System.EventHandler(this.InputFormulaForm_Load);
			this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
