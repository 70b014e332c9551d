namespace FarPoint.Win.Chart.Design
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	partial class LineDialog : Form
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		#region Component Designer generated code
		private Button buttonColor;
		private Label labelWidthRange;
		private Label labelWidth;
		private Label labelColor;
		private Button buttonOK;
		private Button buttonCancel;
		private RadioButton radioButtonSolidLine;
		private RadioButton radioButtonAutomatic;
		private GroupBox groupBox;
		private Panel panel1;
		private RadioButton radioButtonNoLine;
	    private TrackBar trackBarTransparency;
	    private Label lblTransparency;
	    private FpNumericUpDown numericUpDownTransparency;
	    private FpMaskedTextBox txtSolidLineWidth;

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
			this.labelWidthRange = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
			this.labelColor = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.radioButtonAutomatic = new System.Windows.Forms.RadioButton();
			this.radioButtonSolidLine = new System.Windows.Forms.RadioButton();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.txtSolidLineWidth = new FpMaskedTextBox();
			this.numericUpDownTransparency = new FpNumericUpDown();
		    this.trackBarTransparency = new System.Windows.Forms.TrackBar();
		    this.lblTransparency = new System.Windows.Forms.Label();
			this.buttonColor = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.radioButtonNoLine = new System.Windows.Forms.RadioButton();
			this.groupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransparency)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelWidthRange
			// 
			this.labelWidthRange.AutoSize = true;
			this.labelWidthRange.Location = new System.Drawing.Point(146, 48);
			this.labelWidthRange.Name = "labelWidthRange";
			this.labelWidthRange.Size = new System.Drawing.Size(28, 13);
			this.labelWidthRange.TabIndex = 4;
			this.labelWidthRange.Text = "(0-3)";
			// 
			// labelWidth
			// 
			this.labelWidth.AutoSize = true;
			this.labelWidth.Location = new System.Drawing.Point(4, 48);
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size(38, 13);
			this.labelWidth.TabIndex = 2;
			this.labelWidth.Text = "&Width:";
			// 
			// labelColor
			// 
			this.labelColor.AutoSize = true;
			this.labelColor.Location = new System.Drawing.Point(4, 24);
			this.labelColor.Name = "labelColor";
			this.labelColor.Size = new System.Drawing.Size(34, 13);
			this.labelColor.TabIndex = 0;
			this.labelColor.Text = "&Color:";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(124, 227);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 25);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(205, 227);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 25);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// radioButtonAutomatic
			// 
			this.radioButtonAutomatic.AutoSize = true;
			this.radioButtonAutomatic.Location = new System.Drawing.Point(4, 4);
			this.radioButtonAutomatic.Name = "radioButtonAutomatic";
			this.radioButtonAutomatic.Size = new System.Drawing.Size(72, 17);
			this.radioButtonAutomatic.TabIndex = 0;
			this.radioButtonAutomatic.TabStop = true;
			this.radioButtonAutomatic.Text = "A&utomatic";
			this.radioButtonAutomatic.UseVisualStyleBackColor = true;
			this.radioButtonAutomatic.CheckedChanged += new System.EventHandler(this.radioButtonAutomatic_CheckedChanged);
			// 
			// radioButtonSolidLine
			// 
			this.radioButtonSolidLine.AutoSize = true;
			this.radioButtonSolidLine.Location = new System.Drawing.Point(4, 52);
			this.radioButtonSolidLine.Name = "radioButtonSolidLine";
			this.radioButtonSolidLine.Size = new System.Drawing.Size(71, 17);
			this.radioButtonSolidLine.TabIndex = 2;
			this.radioButtonSolidLine.TabStop = true;
			this.radioButtonSolidLine.Text = "&Solid Line";
			this.radioButtonSolidLine.UseVisualStyleBackColor = true;
			this.radioButtonSolidLine.CheckedChanged += new System.EventHandler(this.radioButtonSolidLine_CheckedChanged);
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.txtSolidLineWidth);
			this.groupBox.Controls.Add(this.numericUpDownTransparency);
			this.groupBox.Controls.Add(this.trackBarTransparency);
			this.groupBox.Controls.Add(this.lblTransparency);
			this.groupBox.Controls.Add(this.buttonColor);
			this.groupBox.Controls.Add(this.labelWidth);
			this.groupBox.Controls.Add(this.labelColor);
			this.groupBox.Controls.Add(this.labelWidthRange);
			this.groupBox.Location = new System.Drawing.Point(16, 76);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(236, 115);
			this.groupBox.TabIndex = 3;
			this.groupBox.TabStop = false;
			// 
			// txtSolidLineWidth
			// 
			this.txtSolidLineWidth.LastValid = null;
			this.txtSolidLineWidth.Location = new System.Drawing.Point(88, 45);
			this.txtSolidLineWidth.Name = "txtSolidLineWidth";
			this.txtSolidLineWidth.Size = new System.Drawing.Size(52, 20);
			this.txtSolidLineWidth.TabIndex = 3;
			this.txtSolidLineWidth.ValidatingType = typeof(double);
			// 
			// numericUpDownTransparency
			// 
			this.numericUpDownTransparency.Location = new System.Drawing.Point(177, 74);
			this.numericUpDownTransparency.Name = "numericUpDownTransparency";
			this.numericUpDownTransparency.Size = new System.Drawing.Size(46, 20);
			this.numericUpDownTransparency.TabIndex = 7;
			this.numericUpDownTransparency.UsePercentage = true;
			this.numericUpDownTransparency.ValueChanged += new System.EventHandler(this.numericUpDownTransparency_ValueChanged);
			// 
			// trackBarTransparency
			// 
			this.trackBarTransparency.AutoSize = false;
			this.trackBarTransparency.Location = new System.Drawing.Point(80, 74);
			this.trackBarTransparency.Maximum = 100;
			this.trackBarTransparency.Name = "trackBarTransparency";
			this.trackBarTransparency.Size = new System.Drawing.Size(91, 35);
			this.trackBarTransparency.TabIndex = 6;
			this.trackBarTransparency.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBarTransparency.ValueChanged += new System.EventHandler(this.trackBarTransparency_ValueChanged);
			// 
			// lblTransparency
			// 
			this.lblTransparency.AutoSize = true;
			this.lblTransparency.Location = new System.Drawing.Point(2, 74);
			this.lblTransparency.Name = "lblTransparency";
			this.lblTransparency.Size = new System.Drawing.Size(75, 13);
			this.lblTransparency.TabIndex = 5;
			this.lblTransparency.Text = "&Transparency:";
			// 
			// buttonColor
			// 
			this.buttonColor.Location = new System.Drawing.Point(88, 22);
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.Size = new System.Drawing.Size(75, 17);
			this.buttonColor.TabIndex = 1;
			this.buttonColor.UseVisualStyleBackColor = true;
			this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.radioButtonNoLine);
			this.panel1.Controls.Add(this.radioButtonAutomatic);
			this.panel1.Controls.Add(this.radioButtonSolidLine);
			this.panel1.Controls.Add(this.groupBox);
			this.panel1.Location = new System.Drawing.Point(12, 12);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(268, 207);
			this.panel1.TabIndex = 0;
			// 
			// radioButtonNoLine
			// 
			this.radioButtonNoLine.AutoSize = true;
			this.radioButtonNoLine.Location = new System.Drawing.Point(4, 28);
			this.radioButtonNoLine.Name = "radioButtonNoLine";
			this.radioButtonNoLine.Size = new System.Drawing.Size(62, 17);
			this.radioButtonNoLine.TabIndex = 1;
			this.radioButtonNoLine.TabStop = true;
			this.radioButtonNoLine.Text = "&No Line";
			this.radioButtonNoLine.UseVisualStyleBackColor = true;
			this.radioButtonNoLine.CheckedChanged += new System.EventHandler(this.radioButtonNoLine_CheckedChanged);
			// 
			// LineDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(293, 262);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LineDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Line";
			this.groupBox.ResumeLayout(false);
			this.groupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).EndInit();
		    this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
