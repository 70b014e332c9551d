/*
 * Edits a System.Drawing.Font through a small panel with a font-name list, a size box, a script
 * list and four style checkboxes. The hidden lblSample label holds the font being edited. The
 * Value setter stores a copy there and calls UpdateEditorStatus to push its parts into the
 * controls, with event handling switched off. When the user edits a control, its handler calls
 * UpdateEditorValues, which builds a new Font from all the controls, stores it in lblSample and
 * raises ValueChanged. The Value getter hands back a clone, or null while the edited value is
 * still the null or non-Font value that was given.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Spread.InputMan;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// The only state shared between the handlers is the _isChangedByUser flag and the font held by
    /// lblSample; every control event goes through that flag before touching the font.
    /// </summary>
    internal class FontEditor : UserControl, IPropertyBindable
    {
        /// <summary>
        /// Builds the default layout: a three-column table with the style group, a 6-pixel spacer
        /// column and the effects group. The name combo spans both columns of the style table's
        /// first row, and the size and script boxes sit side by side beneath it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblSample = new System.Windows.Forms.Label();
            this.grpFontStyle = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSize = new System.Windows.Forms.Label();
            this.cmbScript = new System.Windows.Forms.ComboBox();
            this.cmbFontSize = new System.Windows.Forms.ComboBox();
            this.lblScript = new System.Windows.Forms.Label();
            this.grpFontEffects = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.ckbBold = new System.Windows.Forms.CheckBox();
            this.ckbStrikeout = new System.Windows.Forms.CheckBox();
            this.ckbItalic = new System.Windows.Forms.CheckBox();
            this.ckbUnderline = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.fontNameComboBox = new GrapeCity.Win.Spread.InputMan.CellType.Design.FontNameComboBox();
            this.grpFontStyle.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.grpFontEffects.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSample
            // 
            this.lblSample.BackColor = System.Drawing.SystemColors.Window;
            this.lblSample.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSample.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSample.Location = new System.Drawing.Point(20, 8);
            this.lblSample.Name = "lblSample";
            this.lblSample.Size = new System.Drawing.Size(463, 54);
            this.lblSample.TabIndex = 0;
            this.lblSample.Text = "AaBbCcXxYyZz";
            this.lblSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSample.Visible = false;
            // 
            // grpFontStyle
            // 
            this.grpFontStyle.Controls.Add(this.tableLayoutPanel3);
            this.grpFontStyle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFontStyle.Location = new System.Drawing.Point(0, 0);
            this.grpFontStyle.Margin = new System.Windows.Forms.Padding(0);
            this.grpFontStyle.Name = "grpFontStyle";
            this.grpFontStyle.Padding = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.grpFontStyle.Size = new System.Drawing.Size(195, 102);
            this.grpFontStyle.TabIndex = 1;
            this.grpFontStyle.TabStop = false;
            this.grpFontStyle.Text = "FontStyle";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.lblSize, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.cmbScript, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.cmbFontSize, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.lblScript, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.fontNameComboBox, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(6, 16);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 3;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(186, 77);
            this.tableLayoutPanel3.TabIndex = 5;
            // 
            // lblSize
            // 
            this.lblSize.AutoSize = true;
            this.lblSize.Location = new System.Drawing.Point(0, 30);
            this.lblSize.Margin = new System.Windows.Forms.Padding(0);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(29, 17);
            this.lblSize.TabIndex = 1;
            this.lblSize.Text = "Size:";
            this.lblSize.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblSize.UseCompatibleTextRendering = true;
            // 
            // cmbScript
            // 
            this.cmbScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.cmbScript.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScript.FormattingEnabled = true;
            this.cmbScript.Items.AddRange(new object[] {
            "Western"});
            this.cmbScript.Location = new System.Drawing.Point(96, 50);
            this.cmbScript.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbScript.Name = "cmbScript";
            this.cmbScript.Size = new System.Drawing.Size(77, 21);
            this.cmbScript.TabIndex = 4;
            this.cmbScript.SelectedIndexChanged += new System.EventHandler(this.cmbScript_SelectedIndexChanged);
            // 
            // cmbFontSize
            // 
            this.cmbFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.cmbFontSize.FormattingEnabled = true;
            this.cmbFontSize.Location = new System.Drawing.Point(3, 50);
            this.cmbFontSize.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbFontSize.MaxLength = 5;
            this.cmbFontSize.Name = "cmbFontSize";
            this.cmbFontSize.Size = new System.Drawing.Size(77, 21);
            this.cmbFontSize.TabIndex = 2;
            this.cmbFontSize.Text = "9";
            this.cmbFontSize.Validated += new System.EventHandler(this.cmbFontSize_Validated);
            this.cmbFontSize.TextChanged += new System.EventHandler(this.cmbFontSize_TextChanged);
            // 
            // lblScript
            // 
            this.lblScript.AutoSize = true;
            this.lblScript.Location = new System.Drawing.Point(93, 30);
            this.lblScript.Margin = new System.Windows.Forms.Padding(0);
            this.lblScript.Name = "lblScript";
            this.lblScript.Size = new System.Drawing.Size(36, 17);
            this.lblScript.TabIndex = 3;
            this.lblScript.Text = "Script:";
            this.lblScript.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblScript.UseCompatibleTextRendering = true;
            // 
            // grpFontEffects
            // 
            this.grpFontEffects.Controls.Add(this.tableLayoutPanel2);
            this.grpFontEffects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFontEffects.Location = new System.Drawing.Point(201, 0);
            this.grpFontEffects.Margin = new System.Windows.Forms.Padding(0);
            this.grpFontEffects.Name = "grpFontEffects";
            this.grpFontEffects.Size = new System.Drawing.Size(242, 102);
            this.grpFontEffects.TabIndex = 2;
            this.grpFontEffects.TabStop = false;
            this.grpFontEffects.Text = "FontEffects";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 41.86992F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 58.13008F));
            this.tableLayoutPanel2.Controls.Add(this.ckbBold, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.ckbStrikeout, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.ckbItalic, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.ckbUnderline, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(236, 67);
            this.tableLayoutPanel2.TabIndex = 4;
            // 
            // ckbBold
            // 
            this.ckbBold.AutoSize = true;
            this.ckbBold.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbBold.Location = new System.Drawing.Point(0, 0);
            this.ckbBold.Margin = new System.Windows.Forms.Padding(0);
            this.ckbBold.Name = "ckbBold";
            this.ckbBold.Size = new System.Drawing.Size(98, 33);
            this.ckbBold.TabIndex = 0;
            this.ckbBold.Text = "Bold";
            this.ckbBold.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbStrikeout
            // 
            this.ckbStrikeout.AutoSize = true;
            this.ckbStrikeout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbStrikeout.Location = new System.Drawing.Point(98, 33);
            this.ckbStrikeout.Margin = new System.Windows.Forms.Padding(0);
            this.ckbStrikeout.Name = "ckbStrikeout";
            this.ckbStrikeout.Size = new System.Drawing.Size(138, 34);
            this.ckbStrikeout.TabIndex = 3;
            this.ckbStrikeout.Text = "Strikeout";
            this.ckbStrikeout.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbItalic
            // 
            this.ckbItalic.AutoSize = true;
            this.ckbItalic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbItalic.Location = new System.Drawing.Point(0, 33);
            this.ckbItalic.Margin = new System.Windows.Forms.Padding(0);
            this.ckbItalic.Name = "ckbItalic";
            this.ckbItalic.Size = new System.Drawing.Size(98, 34);
            this.ckbItalic.TabIndex = 1;
            this.ckbItalic.Text = "Italic";
            this.ckbItalic.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbUnderline
            // 
            this.ckbUnderline.AutoSize = true;
            this.ckbUnderline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbUnderline.Location = new System.Drawing.Point(98, 0);
            this.ckbUnderline.Margin = new System.Windows.Forms.Padding(0);
            this.ckbUnderline.Name = "ckbUnderline";
            this.ckbUnderline.Size = new System.Drawing.Size(138, 33);
            this.ckbUnderline.TabIndex = 2;
            this.ckbUnderline.Text = "Underline";
            this.ckbUnderline.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 44.85126F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55.14874F));
            this.tableLayoutPanel1.Controls.Add(this.grpFontStyle, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpFontEffects, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(443, 102);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // fontNameComboBox
            // 
            this.fontNameComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.tableLayoutPanel3.SetColumnSpan(this.fontNameComboBox, 2);
            this.fontNameComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.fontNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontNameComboBox.FormattingEnabled = true;
            this.fontNameComboBox.Location = new System.Drawing.Point(3, 3);
            this.fontNameComboBox.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.fontNameComboBox.Name = "fontNameComboBox";
            this.fontNameComboBox.Size = new System.Drawing.Size(170, 21);
            this.fontNameComboBox.TabIndex = 0;
            this.fontNameComboBox.SelectedIndexChanged += new System.EventHandler(this.fontNameComboBox_SelectedIndexChanged);
            // 
            // FontEditor
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.lblSample);
            this.Name = "FontEditor";
            this.Size = new System.Drawing.Size(443, 102);
            this.grpFontStyle.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.grpFontEffects.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds a compact alternative layout with every control in one group box at fixed
        /// positions. It creates no effects group and no table panels, so those fields stay null
        /// when this layout is used.
        /// </summary>
        private void InitializeSpecialLayout()
        {
            this.components = new System.ComponentModel.Container();
            this.grpFontStyle = new System.Windows.Forms.GroupBox();
            this.lblSample = new System.Windows.Forms.Label();
            this.ckbBold = new System.Windows.Forms.CheckBox();
            this.ckbItalic = new System.Windows.Forms.CheckBox();
            this.ckbStrikeout = new System.Windows.Forms.CheckBox();
            this.ckbUnderline = new System.Windows.Forms.CheckBox();
            this.fontNameComboBox = new FontNameComboBox();
            this.lblSize = new System.Windows.Forms.Label();
            this.lblScript = new System.Windows.Forms.Label();
            this.cmbScript = new System.Windows.Forms.ComboBox();
            this.cmbFontSize = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.grpFontStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // grpFontStyle
            // 
            this.grpFontStyle.Controls.Add(this.lblSample);
            // The sample label is added with zero size and hidden; it only carries the edited
            // font.
            this.grpFontStyle.Controls.Add(this.ckbBold);
            this.grpFontStyle.Controls.Add(this.ckbItalic);
            this.grpFontStyle.Controls.Add(this.ckbStrikeout);
            this.grpFontStyle.Controls.Add(this.ckbUnderline);
            this.grpFontStyle.Controls.Add(this.fontNameComboBox);
            this.grpFontStyle.Controls.Add(this.lblSize);
            this.grpFontStyle.Controls.Add(this.lblScript);
            this.grpFontStyle.Controls.Add(this.cmbScript);
            this.grpFontStyle.Controls.Add(this.cmbFontSize);
            this.grpFontStyle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFontStyle.Location = new System.Drawing.Point(0, 0);
            this.grpFontStyle.Name = "grpFontStyle";
            this.grpFontStyle.Size = new System.Drawing.Size(189, 135);
            this.grpFontStyle.TabIndex = 146;
            this.grpFontStyle.TabStop = false;
            this.grpFontStyle.Text = "FontStyle";
            // 
            // lblSample
            // 
            this.lblSample.AutoSize = true;
            this.lblSample.Location = new System.Drawing.Point(0, 0);
            this.lblSample.Name = "lblSample";
            this.lblSample.Size = new System.Drawing.Size(0, 0);
            this.lblSample.TabIndex = 0;
            this.lblSample.Visible = false;
            // 
            // ckbBold
            // 
            this.ckbBold.AutoSize = true;
            this.ckbBold.Location = new System.Drawing.Point(7, 86);
            this.ckbBold.Name = "ckbBold";
            this.ckbBold.Size = new System.Drawing.Size(43, 17);
            this.ckbBold.TabIndex = 6;
            this.ckbBold.Text = "Bold";
            this.ckbBold.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbItalic
            // 
            this.ckbItalic.AutoSize = true;
            this.ckbItalic.Location = new System.Drawing.Point(7, 109);
            this.ckbItalic.Name = "ckbItalic";
            this.ckbItalic.Size = new System.Drawing.Size(44, 17);
            this.ckbItalic.TabIndex = 8;
            this.ckbItalic.Text = "Italic";
            this.ckbItalic.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbStrikeout
            // 
            this.ckbStrikeout.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.ckbStrikeout.AutoSize = true;
            this.ckbStrikeout.Location = new System.Drawing.Point(103, 109);
            this.ckbStrikeout.Name = "ckbStrikeout";
            this.ckbStrikeout.Size = new System.Drawing.Size(64, 17);
            this.ckbStrikeout.TabIndex = 9;
            this.ckbStrikeout.Text = "Strikeout";
            this.ckbStrikeout.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // ckbUnderline
            // 
            this.ckbUnderline.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.ckbUnderline.AutoSize = true;
            this.ckbUnderline.Location = new System.Drawing.Point(103, 86);
            this.ckbUnderline.Name = "ckbUnderline";
            this.ckbUnderline.Size = new System.Drawing.Size(67, 17);
            this.ckbUnderline.TabIndex = 7;
            this.ckbUnderline.Text = "Underline";
            this.ckbUnderline.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // fontNameComboBox
            // 
            this.fontNameComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.fontNameComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.fontNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontNameComboBox.FormattingEnabled = true;
            this.fontNameComboBox.Location = new System.Drawing.Point(8, 19);
            this.fontNameComboBox.Name = "fontNameComboBox";
            this.fontNameComboBox.Size = new System.Drawing.Size(175, 21);
            this.fontNameComboBox.TabIndex = 1;
            this.fontNameComboBox.SelectedIndexChanged += new System.EventHandler(this.fontNameComboBox_SelectedIndexChanged);
            // 
            // lblSize
            // 
            this.lblSize.AutoSize = true;
            this.lblSize.Location = new System.Drawing.Point(6, 44);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(26, 13);
            this.lblSize.TabIndex = 2;
            this.lblSize.Text = "Size:";
            // 
            // lblScript
            // 
            this.lblScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblScript.AutoSize = true;
            this.lblScript.Location = new System.Drawing.Point(97, 44);
            this.lblScript.Name = "lblScript";
            this.lblScript.Size = new System.Drawing.Size(33, 13);
            this.lblScript.TabIndex = 4;
            this.lblScript.Text = "Script:";
            // 
            // cmbScript
            // 
            this.cmbScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbScript.FormattingEnabled = true;
            this.cmbScript.Location = new System.Drawing.Point(98, 59);
            this.cmbScript.Name = "cmbScript";
            this.cmbScript.Size = new System.Drawing.Size(85, 21);
            this.cmbScript.TabIndex = 5;
            // Here the script box keeps the default editable style, and "Western" is set as text
            // rather than as an item.
            this.cmbScript.Text = "Western";
            this.cmbScript.SelectedIndexChanged += new System.EventHandler(this.cmbScript_SelectedIndexChanged);
            // 
            // cmbFontSize
            // 
            this.cmbFontSize.FormattingEnabled = true;
            this.cmbFontSize.Location = new System.Drawing.Point(7, 59);
            this.cmbFontSize.Name = "cmbFontSize";
            this.cmbFontSize.Size = new System.Drawing.Size(80, 21);
            this.cmbFontSize.TabIndex = 3;
            this.cmbFontSize.Text = "9";
            this.cmbFontSize.TextChanged += new System.EventHandler(this.cmbFontSize_TextChanged);
            this.cmbFontSize.Validated += new System.EventHandler(this.cmbFontSize_Validated);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // FontEditor
            // 
            this.Controls.Add(this.grpFontStyle);
            this.Name = "FontEditor";
            this.Size = new System.Drawing.Size(189, 135);
            this.grpFontStyle.ResumeLayout(false);
            this.grpFontStyle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox grpFontStyle;
        private System.Windows.Forms.Label lblSize;
        private System.Windows.Forms.Label lblScript;
        private System.Windows.Forms.ComboBox cmbScript;
        private System.Windows.Forms.ComboBox cmbFontSize;
        /// <summary>
        /// True except while UpdateEditorStatus is loading controls from the font; every handler
        /// checks it so that programmatic control changes do not rebuild the font.
        /// </summary>
        private bool _isChangedByUser = true;
        /// <summary>
        /// Null when InitializeSpecialLayout was used, so code touching it must allow for that.
        /// </summary>
        private System.Windows.Forms.GroupBox grpFontEffects;
        private System.Windows.Forms.CheckBox ckbBold;
        private System.Windows.Forms.CheckBox ckbItalic;
        private System.Windows.Forms.CheckBox ckbStrikeout;
        private System.Windows.Forms.CheckBox ckbUnderline;
        /// <summary>
        /// Its Font property is the working value of the editor; it is never shown in either
        /// layout.
        /// </summary>
        private System.Windows.Forms.Label lblSample;
        private System.Windows.Forms.ErrorProvider errorProvider;
        /// <summary>
        /// Preset sizes that both constructors load into the size box; typed sizes outside this
        /// list are still accepted.
        /// </summary>
        public static string[] FontSizeList = new [] {"8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" };
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private FontNameComboBox fontNameComboBox;
        /// <summary>
        /// Scripts reported for the currently selected font name, used as the data source of
        /// cmbScript.
        /// </summary>
        private Script[] _scripts;
        /// <summary>
        /// Owns the error provider, which is created with this container, so Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container disposes the error provider it owns.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Constructors

        public FontEditor()
        {
            InitializeComponent();

            // Replaces the designer captions with localized strings; the bool constructor skips
            // this step.
            this.ckbBold.Text = SR.GetString("FontEditor.ckbBold");
            this.ckbItalic.Text = SR.GetString("FontEditor.ckbItalic");
            this.ckbStrikeout.Text = SR.GetString("FontEditor.ckbStrikeout");
            this.ckbUnderline.Text = SR.GetString("FontEditor.ckbUnderline");
            this.grpFontEffects.Text = SR.GetString("FontEditor.grpFontEffects");
            this.grpFontStyle.Text = SR.GetString("FontEditor.grpFontStyle");
            this.lblScript.Text = SR.GetString("FontEditor.lblScript");
            this.lblSize.Text = SR.GetString("FontEditor.lblSize");

            // The designer leaves no items here, so the preset list is loaded at run time.
            cmbFontSize.Items.Clear();
            cmbFontSize.Items.AddRange(FontSizeList);
        }

        public FontEditor(bool specialLayout)
        {
            // True selects the compact single-group layout; false gives the same layout as the
            // parameterless constructor, without localized captions.
            if(specialLayout)
            {
                this.InitializeSpecialLayout();
            }
            else
            {
                this.InitializeComponent();
            }

            cmbFontSize.Items.Clear();
            cmbFontSize.Items.AddRange(FontSizeList);
        }

        #endregion

        #region Events
        /// <summary>
        /// Raised by UpdateEditorValues after each user-driven edit, never while Value is being
        /// assigned.
        /// </summary>
        public event EventHandler ValueChanged;
        #endregion

        #region Properties
        /// <summary>
        /// 编辑器为只读模式
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get { return this._readOnly; }
            set
            {
                // Read-only is carried out by disabling the whole control, which blocks all child
                // input.
                if (value)
                {
                    this.Enabled = false;
                }
                else
                {
                    this.Enabled = true;
                }
                this._readOnly = value;
            }
        }
        /// <summary>
        /// 编辑单元格的值
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                // A null or non-Font Value stays null until the user changes some control.
                if (_fontIsNull)
                    return null;
                else
                    return lblSample.Font.Clone() as Font;
            }
            set
            {
                // Any non-Font object is treated like null.
                _originalValue = value as Font;
                if (_originalValue == null)
                {
                    _fontIsNull = true;
                    // With no font, the controls show the system default font so there is still
                    // something to edit.
                    _originalValue = SystemFonts.DefaultFont;
                    lblSample.Font = SystemFonts.DefaultFont;
                }
                else
                {
                    _fontIsNull = false;
                    // A clone is stored, so later edits never touch the caller's Font.
                    lblSample.Font = _originalValue.Clone() as Font;
                }
                // Loads the controls from the new font; the flag inside it keeps the handlers from
                // raising ValueChanged.
                UpdateEditorStatus();
            }
        }

        #endregion
        #region ConvenienceInterface
        [Browsable(false)]
        public Type[] CanBindTypes
        {
            // Font is the only type this editor can bind to.
            get { return new Type[] { typeof(Font) }; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object RestoredValue
        {
            get
            {
                // Holds whatever was assigned last; OnEnter assigns the current Value here.
                return _storedFont;
            }
            set
            {
                // Non-Font input is stored as null.
                _storedFont = value as Font;
            }
        }
        /// <summary>
        /// Last font assigned through Value, or the system default when that was null;
        /// cmbFontSize_Validated resets the size text from it.
        /// </summary>
        private Font _originalValue;
        private Font _storedFont;
        /// <summary>
        /// Set by the Value setter for null input and cleared by the first user edit.
        /// </summary>
        private bool _fontIsNull;
        private bool _readOnly;

        /// <summary>
        /// Rebuilds the edited font from the controls. Blank fields are filled with defaults first,
        /// so the Font constructor gets complete input.
        /// </summary>
        private void UpdateEditorValues()
        {
            if (!_isChangedByUser)
                return;
            // An empty name falls back to the system default font's name; the size box likewise
            // falls back to its size.
            if (fontNameComboBox.Text.Trim() == String.Empty)
                fontNameComboBox.Text = SystemFonts.DefaultFont.Name;
            if (cmbFontSize.Text.Trim() == String.Empty)
                cmbFontSize.Text = SystemFonts.DefaultFont.Size.ToString();
            // With no script selected, the first entry is chosen.
            if (cmbScript.SelectedIndex == -1)
                cmbScript.SelectedIndex = 0;
            // Checked boxes are OR-ed together, e.g. Bold and Underline give FontStyle.Bold |
            // FontStyle.Underline.
            FontStyle fs = FontStyle.Regular;
            if (ckbBold.Checked) fs |= FontStyle.Bold;
            if (ckbItalic.Checked) fs |= FontStyle.Italic;
            if (ckbStrikeout.Checked) fs |= FontStyle.Strikeout;
            if (ckbUnderline.Checked) fs |= FontStyle.Underline;
            try
            {
                // The unit and vertical flag come from the current font; the charset comes from
                // the ID of the selected Script. The catch leaves the previous font in place if
                // the name, size or script cannot be used, yet the lines below still run.
                this.lblSample.Font = new Font(
                    new System.Drawing.FontFamily(fontNameComboBox.Text.Trim()),
                    Single.Parse(cmbFontSize.Text.Trim()),
                    fs,
                    lblSample.Font.Unit,
                    (byte)((Script)cmbScript.SelectedItem).ID,
                    lblSample.Font.GdiVerticalFont);
            }
            catch{}
            // The sample text is set to the chosen font name.
            lblSample.Text = fontNameComboBox.Text;
            if (_isChangedByUser)
            {
                // Any user edit turns a null Value into a real font.
                _fontIsNull = false;
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        private void UpdateEditorStatus()
        {
            // Clears the flag so that each assignment below does not make its handler rebuild the
            // font from controls that have not yet been loaded.
            _isChangedByUser = false;
            ckbBold.Checked = lblSample.Font.Bold;
            ckbItalic.Checked = lblSample.Font.Italic;
            ckbStrikeout.Checked = lblSample.Font.Strikeout;
            ckbUnderline.Checked = lblSample.Font.Underline;
            // Selecting the name runs fontNameComboBox_SelectedIndexChanged, which reloads the
            // script list for that font; this must come before the script search below.
            fontNameComboBox.SelectedItem = lblSample.Font.Name;
            cmbFontSize.Text = lblSample.Font.Size.ToString();
            // Matches the font's GDI charset against the Script IDs; if none matches, the earlier
            // script selection remains.
            foreach (Script sc in cmbScript.Items)
            {
                if (sc.ID == lblSample.Font.GdiCharSet)
                {
                    cmbScript.SelectedItem = sc;
                    break;
                }
            }
            // Turns handlers back on, so later changes are treated as user edits.
            _isChangedByUser = true;
        }
        #endregion
        /// <summary>
        /// 是否需要序列化
        /// </summary>
        /// <returns></returns>
        protected bool ShouldSerializeValue()
        {
            // This follows the designer's ShouldSerialize pattern, so Value is never written into
            // designer code.
            return false;
        }
        /// <summary>
        /// Runs for both user and programmatic selection. The script list is reloaded in either
        /// case, but the font is rebuilt only for user changes.
        /// </summary>
        private void fontNameComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.fontNameComboBox.Text.Trim() != String.Empty)
            {
                // Selecting this font name forces the Italic box on, which goes through
                // OnCheckedChanged like a click.
                if (this.fontNameComboBox.Text == "Monotype Corsiva")
                {
                    this.ckbItalic.Checked = true;
                }
                // Script objects are bound so the list shows Name and UpdateEditorValues can cast
                // SelectedItem to Script to read ID.
                _scripts = NativeMethods.GetScripts(this.fontNameComboBox.Text);
                cmbScript.DataSource = _scripts;
                cmbScript.DisplayMember = "Name";
                cmbScript.ValueMember = "ID";
                if (_isChangedByUser)
                    UpdateEditorValues();
            }
        }

        /// <summary>
        /// Shared by all four style checkboxes; any toggle rebuilds the whole font.
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (_isChangedByUser)
                UpdateEditorValues();
        }

        /// <summary>
        /// Checks the typed size on every keystroke and rebuilds the font only when the number is
        /// valid and differs from the current size.
        /// </summary>
        private void cmbFontSize_TextChanged(object sender, EventArgs e)
        {
            if (_isChangedByUser)
            {
                // Clears the previous error first, so a corrected entry removes the marker.
                this.errorProvider.SetError(this.cmbFontSize, String.Empty);
                try
                {
                    float size = Single.Parse(this.cmbFontSize.Text.Trim());
                    // Zero, negative and infinite sizes are rejected; text that does not parse
                    // throws from Single.Parse and ends up in the same catch.
                    if (size <= 0 || size > Single.MaxValue)
                        throw new ArgumentOutOfRangeException();
                    // Skipping equal sizes avoids rebuilds, e.g. when the text is reset to "9"
                    // while the font is already 9 points.
                    if (size != lblSample.Font.Size)//如果改变了FontSize的值
                        UpdateEditorValues();
                }
                catch (Exception ex)
                {
                    // The message shown comes from the inner exception when there is one.
                    this.errorProvider.SetError(this.cmbFontSize, ex.InnerException != null ? 
                        ex.InnerException.Message : ex.Message);
                }
            }
        }
        /// <summary>
        /// 验证完成。如果点击的是FontEditor以外的控件，FontEditor将失去文字框的焦点
        /// </summary>
        private void cmbFontSize_Validated(object sender, EventArgs e)
        {
            // If the text still has an error when focus leaves, the size of _originalValue is put
            // back. That in turn fires TextChanged, which clears the error.
            string error = this.errorProvider.GetError(this.cmbFontSize);
            if (error != null && error.Length > 0)
                this.cmbFontSize.Text = _originalValue.Size.ToString();
        }

        /// <summary>
        /// Any user change of the script rebuilds the font with the new charset.
        /// </summary>
        private void cmbScript_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isChangedByUser)
                UpdateEditorValues();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Captures the font as it was when focus entered the editor, or null, so RestoredValue
            // reflects the state before this round of editing.
            this.RestoredValue = this.Value;
        }
    }
}
