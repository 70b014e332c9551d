using System.Drawing;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Controls
{
    partial class NamedStyleCreateForm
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
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label lblStyleName;
        private System.Windows.Forms.Button btnFormat;
        private System.Windows.Forms.TextBox txtStyleName;
        private System.Windows.Forms.CheckBox chkProtection;
        private System.Windows.Forms.CheckBox chkFill;
        private System.Windows.Forms.CheckBox chkBorder;
        private System.Windows.Forms.CheckBox chkFont;
        private System.Windows.Forms.CheckBox chkAlignment;
        private System.Windows.Forms.CheckBox chkNumber;
        private System.Windows.Forms.Label lblStyleInclude;
        private System.Windows.Forms.TableLayoutPanel tblCheckboxs;
        private System.Windows.Forms.TableLayoutPanel tblFormat;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblStyleName = new System.Windows.Forms.Label();
            this.btnFormat = new System.Windows.Forms.Button();
            this.txtStyleName = new System.Windows.Forms.TextBox();
            this.chkProtection = new System.Windows.Forms.CheckBox();
            this.chkFill = new System.Windows.Forms.CheckBox();
            this.chkBorder = new System.Windows.Forms.CheckBox();
            this.chkFont = new System.Windows.Forms.CheckBox();
            this.chkAlignment = new System.Windows.Forms.CheckBox();
            this.chkNumber = new System.Windows.Forms.CheckBox();
            this.lblStyleInclude = new System.Windows.Forms.Label();
            this.tblCheckboxs = new System.Windows.Forms.TableLayoutPanel();
            this.tblFormat = new System.Windows.Forms.TableLayoutPanel();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.tblCheckboxs.SuspendLayout();
            this.tblFormat.SuspendLayout();
            this.tblMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(182, 301);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(82, 23);
            this.btnCancel.AutoSize = true;
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.Location = new System.Drawing.Point(94, 301);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(82, 23);
            this.btnOk.AutoSize = true;
            this.btnOk.TabIndex = 9;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblStyleName
            // 
            this.lblStyleName.AutoSize = true;
            this.lblStyleName.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblStyleName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStyleName.Name = "lblStyleName";
            this.lblStyleName.TabIndex = 0;
            this.lblStyleName.Text = "&Style name:";
            // 
            // btnFormat
            // 
            this.btnFormat.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnFormat.Name = "btnFormat";
            this.btnFormat.Size = new System.Drawing.Size(75, 23);
            this.btnFormat.AutoSize = true;
            this.btnFormat.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnFormat.TabIndex = 2;
            this.btnFormat.Text = "F&ormat...";
            this.btnFormat.UseVisualStyleBackColor = true;
            // 
            // txtStyleName
            // 
            this.txtStyleName.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtStyleName.Name = "txtStyleName";
            this.txtStyleName.Size = new System.Drawing.Size(196, 20);
            this.txtStyleName.TabIndex = 1;
            // 
            // chkProtection
            // 
            this.chkProtection.Location = new System.Drawing.Point(9, 188);
            this.chkProtection.Padding = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.chkProtection.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.chkProtection.MinimumSize = new System.Drawing.Size(0, 36);
            this.chkProtection.Name = "chkProtection";
            this.chkProtection.AutoSize = true;
            this.chkProtection.TabIndex = 8;
            this.chkProtection.Text = "P&rotection:";
            // 
            // chkFill
            // 
            this.chkFill.Location = new System.Drawing.Point(9, 151);
            this.chkFill.Padding = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.chkFill.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.chkFill.MinimumSize = new System.Drawing.Size(0, 36);
            this.chkFill.Name = "chkFill";
            this.chkFill.AutoSize = true;
            this.chkFill.TabIndex = 7;
            this.chkFill.Text = "F&ill:";
            this.chkFill.UseVisualStyleBackColor = true;
            // 
            // chkBorder
            // 
            this.chkBorder.Location = new System.Drawing.Point(9, 114);
            this.chkBorder.Padding = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.chkBorder.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.chkBorder.MinimumSize = new System.Drawing.Size(0, 36);
            this.chkBorder.Name = "chkBorder";
            this.chkBorder.AutoSize = true;
            this.chkBorder.TabIndex = 6;
            this.chkBorder.Text = "&Border:";
            // 
            // chkFont
            // 
            this.chkFont.Location = new System.Drawing.Point(9, 77);
            this.chkFont.Padding = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.chkFont.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.chkFont.MinimumSize = new System.Drawing.Size(0, 36);
            this.chkFont.Name = "chkFont";
            this.chkFont.AutoSize = true;
            this.chkFont.TabIndex = 5;
            this.chkFont.Text = "&Font:  .VnSouthern 12, Bold Strikethrough Subscript Accent 2, Lighter 80%";
            // 
            // chkAlignment
            // 
            this.chkAlignment.Location = new System.Drawing.Point(9, 40);
            this.chkAlignment.Padding = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.chkAlignment.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.chkAlignment.MinimumSize = new System.Drawing.Size(0, 36);
            this.chkAlignment.Name = "chkAlignment";
            this.chkAlignment.AutoSize = true;
            this.chkAlignment.TabIndex = 4;
            this.chkAlignment.Text = "Al&ignment";
            // 
            // chkNumber
            // 
            this.chkNumber.Location = new System.Drawing.Point(9, 3);
            this.chkNumber.Name = "chkNumber";
            this.chkNumber.Padding = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.chkNumber.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.chkNumber.MinimumSize = new System.Drawing.Size(0, 36);
            this.chkNumber.AutoSize = true;
            this.chkNumber.TabIndex = 3;
            this.chkNumber.Text = "&Number:";
            // 
            // lblStyleInclude
            // 
            this.lblStyleInclude.AutoSize = true;
            this.lblStyleInclude.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblStyleInclude.Name = "lblStyleInclude";
            this.lblStyleInclude.AutoSize = true;
            this.lblStyleInclude.TabIndex = 11;
            this.lblStyleInclude.Text = "Style includes";
            // 
            // tblMain
            // 
            this.tblMain.AutoSize = true;
            this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblMain.ColumnCount = 3;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblMain.Controls.Add(this.tblFormat, 0, 0);
            this.tblMain.Controls.Add(this.tblCheckboxs, 0, 1);
            this.tblMain.Controls.Add(this.btnOk, 0, 2);
            this.tblMain.Controls.Add(this.btnCancel, 2, 2);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 3;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.AutoSize = true;
            this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblMain.SetColumnSpan(this.tblFormat, 3);
            this.tblMain.SetColumnSpan(this.tblCheckboxs, 3);
            this.tblMain.TabStop = false;
            // 
            // tblFormat
            // 
            this.tblFormat.AutoSize = true;
            this.tblFormat.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblFormat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblFormat.ColumnCount = 2;
            this.tblFormat.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblFormat.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblFormat.Controls.Add(this.lblStyleName, 0, 0);
            this.tblFormat.Controls.Add(this.txtStyleName, 1, 0);
            this.tblFormat.Controls.Add(this.btnFormat, 1, 1);
            this.tblFormat.Name = "tblFormat";
            this.tblFormat.RowCount = 2;
            this.tblFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblFormat.AutoSize = true;
            this.tblFormat.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblFormat.TabStop = false;
            // 
            // tblCheckboxs
            // 
            this.tblCheckboxs.AutoSize = true;
            this.tblCheckboxs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblCheckboxs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblCheckboxs.ColumnCount = 1;
            this.tblCheckboxs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblCheckboxs.Controls.Add(this.lblStyleInclude, 0, 0);
            this.tblCheckboxs.Controls.Add(this.chkNumber, 0, 1);
            this.tblCheckboxs.Controls.Add(this.chkAlignment, 0, 2);
            this.tblCheckboxs.Controls.Add(this.chkFont, 0, 3);
            this.tblCheckboxs.Controls.Add(this.chkBorder, 0, 4);
            this.tblCheckboxs.Controls.Add(this.chkFill, 0, 5);
            this.tblCheckboxs.Controls.Add(this.chkProtection, 0, 6);
            this.tblCheckboxs.Name = "tblCheckboxs";
            this.tblCheckboxs.RowCount = 7;
            this.tblCheckboxs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblCheckboxs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblCheckboxs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblCheckboxs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblCheckboxs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblCheckboxs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblCheckboxs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblCheckboxs.TabStop = false;
            // 
            // NamedStyleCreateForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tblMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NamedStyleCreateConrol";
            this.Padding = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Style";
            this.tblCheckboxs.ResumeLayout(false);
            this.tblFormat.ResumeLayout(false);
            this.tblMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
