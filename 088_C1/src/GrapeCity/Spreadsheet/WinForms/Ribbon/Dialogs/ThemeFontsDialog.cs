/*
 * Lays out the theme fonts dialog and writes the user's choices back to the edited scheme. When
 * the dialog closes with OK, the heading picker text goes to the scheme's major font and the body
 * picker text to its minor font, both set against the edited workbook. The name box text becomes
 * the scheme name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Common.Resources;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Win.Controls;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
    internal partial class ThemeFontsDialog : Form
    {
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (this.DialogResult == DialogResult.OK)
            {
                IWorkbook book = _spread.AsWorkbook();
                _fontScheme.Major.SetFont(book, fpkHeading.Text);
                _fontScheme.Minor.SetFont(book, fpkBody.Text);
                _fontScheme.Name = txtName.Text;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            IWorkbook book = _spread.AsWorkbook();
            _fontScheme.Major.SetFont(book, fpkHeading.Text);
            _fontScheme.Minor.SetFont(book, fpkBody.Text);
            _fontScheme.Name = txtName.Text;
            // Ok also carries DialogResult.OK from the designer, so the dialog closes and OnClosed
            // writes the same values again.
            this.DialogResult = DialogResult.OK;
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            // A blank or whitespace-only name disables Ok, and the box accepts at most 50
            // characters.
            btnOk.Enabled = !string.IsNullOrWhiteSpace(txtName.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tlpMain = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.fpkHeading = new FpFontNameCombo();
            this.fpkBody = new FpFontNameCombo();
            this.lblBodyFont = new Label();
            this.lblHeadingFont = new Label();
            this.panel2 = new Panel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.panel3 = new Panel();
            this.tlpName = new TableLayoutPanel();
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.pnlPreview = new Panel();
            this.pnlSample = new Panel();
            this.lblSample = new Label();
            this.tlpMain.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.fpkHeading).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.fpkBody).BeginInit();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tlpName.SuspendLayout();
            this.pnlPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.AutoSize = true;
            this.tlpMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tlpMain.Controls.Add(this.panel1, 0, 0);
            this.tlpMain.Controls.Add(this.panel2, 0, 2);
            this.tlpMain.Controls.Add(this.panel3, 0, 1);
            this.tlpMain.Controls.Add(this.pnlPreview, 1, 0);
            this.tlpMain.Dock = DockStyle.Fill;
            this.tlpMain.Location = new Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.Padding = new Padding(6);
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.Size = new Size(485, 255);
            this.tlpMain.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.fpkHeading);
            this.panel1.Controls.Add(this.fpkBody);
            this.panel1.Controls.Add(this.lblBodyFont);
            this.panel1.Controls.Add(this.lblHeadingFont);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(9, 9);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(230, 176);
            this.panel1.TabIndex = 2;
            // 
            // fpkHeading
            // 
            this.fpkHeading.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fpkHeading.SelectedFontFamilyChanged += new EventHandler(this.fpkHeading_SelectedFontFamilyChanged);
            this.fpkHeading.Location = new Point(3, 18);
            this.fpkHeading.Name = "fpkHeading";
            this.fpkHeading.Size = new Size(227, 18);
            this.fpkHeading.TabIndex = 1;
            this.fpkHeading.Tag = null;
            // 
            // fpkBody
            // 
            this.fpkBody.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fpkBody.SelectedFontFamilyChanged += new EventHandler(this.fpkBody_SelectedFontFamilyChanged);
            this.fpkBody.Location = new Point(3, 66);
            this.fpkBody.Name = "fpkBody";
            this.fpkBody.Size = new Size(227, 18);
            this.fpkBody.TabIndex = 3;
            this.fpkBody.Tag = null;
            // 
            // lblBodyFont
            // 
            this.lblBodyFont.AutoSize = true;
            this.lblBodyFont.Location = new Point(0, 48);
            this.lblBodyFont.Name = "lblBodyFont";
            this.lblBodyFont.Size = new Size(55, 13);
            this.lblBodyFont.TabIndex = 2;
            this.lblBodyFont.Text = "Body Font";
            // 
            // lblHeadingFont
            // 
            this.lblHeadingFont.AutoSize = true;
            this.lblHeadingFont.Location = new Point(0, 0);
            this.lblHeadingFont.Name = "lblHeadingFont";
            this.lblHeadingFont.Size = new Size(68, 13);
            this.lblHeadingFont.TabIndex = 0;
            this.lblHeadingFont.Text = "Heading font";
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpMain.SetColumnSpan(this.panel2, 2);
            this.panel2.Controls.Add(this.tableLayoutPanel2);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(6, 220);
            this.panel2.Margin = new Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(473, 29);
            this.panel2.TabIndex = 3;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.btnCancel, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnOk, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel2.Size = new Size(473, 29);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Right;
            this.btnCancel.AutoSize = true;
            this.btnCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnCancel.Location = new Point(421, 3);
            this.btnCancel.Margin = new Padding(3, 3, 2, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(50, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.btnCancel;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Right;
            this.btnOk.AutoSize = true;
            this.btnOk.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.btnOk.Location = new Point(384, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(31, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.DialogResult = DialogResult.OK;
            this.AcceptButton = this.btnOk;
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpMain.SetColumnSpan(this.panel3, 2);
            this.panel3.Controls.Add(this.tlpName);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(9, 191);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(467, 26);
            this.panel3.TabIndex = 4;
            // 
            // tlpName
            // 
            this.tlpName.AutoSize = true;
            this.tlpName.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpName.ColumnCount = 2;
            this.tlpName.ColumnStyles.Add(new ColumnStyle());
            this.tlpName.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tlpName.Controls.Add(this.lblName, 0, 0);
            this.tlpName.Controls.Add(this.txtName, 1, 0);
            this.tlpName.Dock = DockStyle.Fill;
            this.tlpName.Location = new Point(0, 0);
            this.tlpName.Name = "tlpName";
            this.tlpName.RowCount = 1;
            this.tlpName.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tlpName.Size = new Size(467, 26);
            this.tlpName.TabIndex = 0;
            // 
            // lblName
            // 
            this.lblName.Anchor = AnchorStyles.None;
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(0, 6);
            this.lblName.Margin = new Padding(0, 0, 3, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(38, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Dock = DockStyle.Fill;
            this.txtName.MaxLength = 50;
            this.txtName.Location = new Point(44, 3);
            this.txtName.Margin = new Padding(3, 3, 0, 3);
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(423, 20);
            this.txtName.TabIndex = 1;
            this.txtName.TextChanged += new EventHandler(this.txtName_TextChanged);
            // 
            // pnlPreview
            // 
            this.pnlPreview.AutoSize = true;
            this.pnlPreview.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlPreview.Controls.Add(this.pnlSample);
            this.pnlPreview.Controls.Add(this.lblSample);
            this.pnlPreview.Dock = DockStyle.Fill;
            this.pnlPreview.Location = new Point(245, 9);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new Size(231, 176);
            this.pnlPreview.TabIndex = 5;
            // 
            // pnlSample
            // 
            this.pnlSample.Dock = DockStyle.Fill;
            this.pnlSample.Location = new Point(0, 13);
            this.pnlSample.Name = "pnlSample";
            this.pnlSample.Padding = new Padding(2, 2, 0, 0);
            this.pnlSample.Size = new Size(231, 163);
            this.pnlSample.TabIndex = 1;
            // 
            // lblSample
            // 
            this.lblSample.AutoSize = true;
            this.lblSample.Dock = DockStyle.Top;
            this.lblSample.Location = new Point(0, 0);
            this.lblSample.Name = "lblSample";
            this.lblSample.Size = new Size(42, 13);
            this.lblSample.TabIndex = 0;
            this.lblSample.Text = "Sample";
            // 
            // ThemeFontsDialog
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ClientSize = new Size(485, 255);
            this.Padding = new Padding(0, 0, 3, 0);
            this.Controls.Add(this.tlpMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ThemeFontsDialog";
            this.ShowIcon = false;
            this.Text = "Theme Fonts";
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.fpkHeading).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.fpkBody).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tlpName.ResumeLayout(false);
            this.tlpName.PerformLayout();
            this.pnlPreview.ResumeLayout(false);
            this.pnlPreview.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
