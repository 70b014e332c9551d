using System.ComponentModel;
using System.Windows.Forms;
namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
	public partial class VariSparklineSettingForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label lblVariance;
		private System.Windows.Forms.Label lblReference;
		private System.Windows.Forms.Label lblMini;
		private System.Windows.Forms.Label lblMark;
		private System.Windows.Forms.Label lblColorPositive;
		private System.Windows.Forms.Label lblMaxi;
		private System.Windows.Forms.Label lblTickUnit;
		private System.Windows.Forms.Label lblColorNegative;
		private System.Windows.Forms.TextBox txtMark;
		private FarPoint.Win.Spread.Controls.ColorPicker cboColorNegative;
		private System.Windows.Forms.CheckBox chkLegend;
		private System.Windows.Forms.CheckBox chkVertical;
		private System.Windows.Forms.TextBox txtMini;
		private System.Windows.Forms.TextBox txtVariance;
		private FarPoint.Win.Spread.Controls.ColorPicker cboColorPositive;
		private System.Windows.Forms.TextBox txtReference;
		private System.Windows.Forms.TextBox txtMaxi;
		private System.Windows.Forms.TextBox txtTickUnit;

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

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lblVariance = new System.Windows.Forms.Label();
			this.lblReference = new System.Windows.Forms.Label();
			this.lblMini = new System.Windows.Forms.Label();
			this.lblMark = new System.Windows.Forms.Label();
			this.lblColorPositive = new System.Windows.Forms.Label();
			this.lblMaxi = new System.Windows.Forms.Label();
			this.lblTickUnit = new System.Windows.Forms.Label();
			this.lblColorNegative = new System.Windows.Forms.Label();
			this.txtMark = new System.Windows.Forms.TextBox();
			this.cboColorNegative = new FarPoint.Win.Spread.Controls.ColorPicker();
			this.chkLegend = new System.Windows.Forms.CheckBox();
			this.chkVertical = new System.Windows.Forms.CheckBox();
			this.txtMini = new System.Windows.Forms.TextBox();
			this.txtVariance = new System.Windows.Forms.TextBox();
			this.cboColorPositive = new FarPoint.Win.Spread.Controls.ColorPicker();
			this.txtReference = new System.Windows.Forms.TextBox();
			this.txtMaxi = new System.Windows.Forms.TextBox();
			this.txtTickUnit = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel1.SuspendLayout();

			// 
			// form
			// 
			this.Load += new System.EventHandler(this.VariSparklineSettingForm_Load);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.lblVariance, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblReference, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblMini, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblMark, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblColorPositive, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.lblMaxi, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblTickUnit, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblColorNegative, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.txtMark, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.cboColorNegative, 3, 3);
			this.tableLayoutPanel1.Controls.Add(this.chkLegend, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.txtMini, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.txtVariance, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.cboColorPositive, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.txtReference, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.txtMaxi, 3, 1);
			this.tableLayoutPanel1.Controls.Add(this.txtTickUnit, 3, 2);
			this.tableLayoutPanel1.Controls.Add(this.chkVertical, 2, 4);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(432, 151);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// lblVariance
			// 
			this.lblVariance.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblVariance.AutoSize = true;
			this.lblVariance.Location = new System.Drawing.Point(3, 8);
			this.lblVariance.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lblVariance.Name = "lblVariance";
			this.lblVariance.Size = new System.Drawing.Size(52, 13);
			this.lblVariance.TabIndex = 0;
			this.lblVariance.Text = "Variance:";
			this.lblVariance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblReference
			// 
			this.lblReference.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblReference.AutoSize = true;
			this.lblReference.Location = new System.Drawing.Point(219, 8);
			this.lblReference.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lblReference.Name = "lblReference";
			this.lblReference.Size = new System.Drawing.Size(60, 13);
			this.lblReference.TabIndex = 2;
			this.lblReference.Text = "Reference:";
			this.lblReference.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMini
			// 
			this.lblMini.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblMini.AutoSize = true;
			this.lblMini.Location = new System.Drawing.Point(3, 38);
			this.lblMini.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lblMini.Name = "lblMini";
			this.lblMini.Size = new System.Drawing.Size(29, 13);
			this.lblMini.TabIndex = 4;
			this.lblMini.Text = "Mini:";
			this.lblMini.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMark
			// 
			this.lblMark.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblMark.AutoSize = true;
			this.lblMark.Location = new System.Drawing.Point(3, 68);
			this.lblMark.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lblMark.Name = "lblMark";
			this.lblMark.Size = new System.Drawing.Size(34, 13);
			this.lblMark.TabIndex = 8;
			this.lblMark.Text = "Mark:";
			this.lblMark.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblColorPositive
			// 
			this.lblColorPositive.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblColorPositive.AutoSize = true;
			this.lblColorPositive.Location = new System.Drawing.Point(3, 98);
			this.lblColorPositive.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lblColorPositive.Name = "lblColorPositive";
			this.lblColorPositive.Size = new System.Drawing.Size(73, 13);
			this.lblColorPositive.TabIndex = 12;
			this.lblColorPositive.Text = "Color positive:";
			this.lblColorPositive.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMaxi
			// 
			this.lblMaxi.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblMaxi.AutoSize = true;
			this.lblMaxi.Location = new System.Drawing.Point(219, 38);
			this.lblMaxi.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lblMaxi.Name = "lblMaxi";
			this.lblMaxi.Size = new System.Drawing.Size(32, 13);
			this.lblMaxi.TabIndex = 6;
			this.lblMaxi.Text = "Maxi:";
			this.lblMaxi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTickUnit
			// 
			this.lblTickUnit.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblTickUnit.AutoSize = true;
			this.lblTickUnit.Location = new System.Drawing.Point(219, 68);
			this.lblTickUnit.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lblTickUnit.Name = "lblTickUnit";
			this.lblTickUnit.Size = new System.Drawing.Size(50, 13);
			this.lblTickUnit.TabIndex = 10;
			this.lblTickUnit.Text = "TickUnit:";
			this.lblTickUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblColorNegative
			// 
			this.lblColorNegative.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblColorNegative.AutoSize = true;
			this.lblColorNegative.Location = new System.Drawing.Point(219, 98);
			this.lblColorNegative.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lblColorNegative.Name = "lblColorNegative";
			this.lblColorNegative.Size = new System.Drawing.Size(78, 13);
			this.lblColorNegative.TabIndex = 14;
			this.lblColorNegative.Text = "Color negative:";
			this.lblColorNegative.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtMark
			// 
			this.txtMark.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.txtMark.Location = new System.Drawing.Point(94, 65);
			this.txtMark.Name = "txtMark";
			this.txtMark.Size = new System.Drawing.Size(119, 20);
			this.txtMark.TabIndex = 9;
			// 
			// cboColorNegative
			// 
			this.cboColorNegative.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.cboColorNegative.BackColor = System.Drawing.Color.White;
			this.cboColorNegative.Location = new System.Drawing.Point(310, 94);
			this.cboColorNegative.Name = "cboColorNegative";
			this.cboColorNegative.Size = new System.Drawing.Size(119, 21);
			this.cboColorNegative.TabIndex = 15;
			// 
			// chkLegend
			// 
			this.chkLegend.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.chkLegend.AutoSize = true;
			this.tableLayoutPanel1.SetColumnSpan(this.chkLegend, 2);
			this.chkLegend.Location = new System.Drawing.Point(5, 126);
			this.chkLegend.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.chkLegend.Name = "chkLegend";
			this.chkLegend.Size = new System.Drawing.Size(62, 17);
			this.chkLegend.TabIndex = 16;
			this.chkLegend.Text = "Legend";
			this.chkLegend.UseVisualStyleBackColor = true;
			// 
			// chkVertical
			// 
			this.chkVertical.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.chkVertical.AutoSize = true;
			this.chkVertical.Location = new System.Drawing.Point(123, 126);
			this.chkVertical.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			this.chkVertical.Name = "chkVertical";
			this.chkVertical.Size = new System.Drawing.Size(61, 17);
			this.chkVertical.TabIndex = 17;
			this.chkVertical.Text = "Vertical";
			this.chkVertical.UseVisualStyleBackColor = true;
			// 
			// txtMini
			// 
			this.txtMini.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.txtMini.Location = new System.Drawing.Point(94, 35);
			this.txtMini.Name = "txtMini";
			this.txtMini.Size = new System.Drawing.Size(119, 20);
			this.txtMini.TabIndex = 5;
			// 
			// txtVariance
			// 
			this.txtVariance.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.txtVariance.Location = new System.Drawing.Point(94, 5);
			this.txtVariance.Name = "txtVariance";
			this.txtVariance.Size = new System.Drawing.Size(119, 20);
			this.txtVariance.TabIndex = 1;
			// 
			// cboColorPositive
			// 
			this.cboColorPositive.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.cboColorPositive.BackColor = System.Drawing.Color.White;
			this.cboColorPositive.Location = new System.Drawing.Point(94, 94);
			this.cboColorPositive.Name = "cboColorPositive";
			this.cboColorPositive.Size = new System.Drawing.Size(119, 21);
			this.cboColorPositive.TabIndex = 13;
			// 
			// txtReference
			// 
			this.txtReference.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.txtReference.Location = new System.Drawing.Point(310, 5);
			this.txtReference.Name = "txtReference";
			this.txtReference.Size = new System.Drawing.Size(119, 20);
			this.txtReference.TabIndex = 3;
			// 
			// txtMaxi
			// 
			this.txtMaxi.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.txtMaxi.Location = new System.Drawing.Point(310, 35);
			this.txtMaxi.Name = "txtMaxi";
			this.txtMaxi.Size = new System.Drawing.Size(119, 20);
			this.txtMaxi.TabIndex = 7;
			// 
			// txtTickUnit
			// 
			this.txtTickUnit.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.txtTickUnit.Location = new System.Drawing.Point(310, 65);
			this.txtTickUnit.Name = "txtTickUnit";
			this.txtTickUnit.Size = new System.Drawing.Size(119, 20);
			this.txtTickUnit.TabIndex = 11;
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
		}
		#endregion
	}
}
