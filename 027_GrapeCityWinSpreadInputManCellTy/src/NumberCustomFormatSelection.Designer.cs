using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;


using System.Diagnostics;    // for ex) conditional attribute.

using System.Collections;    //for filter types
using GrapeCity.Win.Spread.InputMan.CellType;

using System.Security;
using System.Security.Permissions;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class NumberCustomFormatSelection
    {
        private System.Windows.Forms.GroupBox propertiesGroupBox;
        private System.Windows.Forms.PictureBox picHelpProperties;
        private System.Windows.Forms.ToolTip toolTipHelp;

        internal GcTextBox DigitEditor;
        internal Button DigitButton;

        internal GcTextBox PositivePrefixEditor;
        internal Button PositivePrefixButton;
        internal GcTextBox PositiveSuffixEditor;
        internal System.Windows.Forms.Button PositiveSuffixButton;

        internal GcTextBox NegativePrefixEditor;
        internal GcTextBox NegativeSuffixEditor;
        internal System.Windows.Forms.Button NegativePrefixButton;
        internal System.Windows.Forms.Button NegativeSuffixButton;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label lblDigit;
        private System.Windows.Forms.Label lblPositivePrefix;
        private System.Windows.Forms.Label lblPositiveSuffix;
        private System.Windows.Forms.Label lblNegativeSuffix;
        private System.Windows.Forms.Label lblNegativePrefix;
        private System.Windows.Forms.ErrorProvider errorProvider;

        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を破棄しない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Web フォーム デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。
        /// メソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DigitEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox();
            this.DigitButton = new System.Windows.Forms.Button();
            this.PositivePrefixEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox();
            this.PositivePrefixButton = new System.Windows.Forms.Button();
            this.PositiveSuffixEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox();
            this.PositiveSuffixButton = new System.Windows.Forms.Button();
            this.NegativePrefixEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox();
            this.NegativeSuffixEditor = new GrapeCity.Win.Spread.InputMan.CellType.GcTextBox();
            this.NegativePrefixButton = new System.Windows.Forms.Button();
            this.NegativeSuffixButton = new System.Windows.Forms.Button();
            this.propertiesGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblDigit = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.lblPositiveSuffix = new System.Windows.Forms.Label();
            this.lblNegativePrefix = new System.Windows.Forms.Label();
            this.lblNegativeSuffix = new System.Windows.Forms.Label();
            this.lblPositivePrefix = new System.Windows.Forms.Label();
            this.picHelpProperties = new System.Windows.Forms.PictureBox();
            this.toolTipHelp = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.DigitEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositivePrefixEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositiveSuffixEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NegativePrefixEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NegativeSuffixEditor)).BeginInit();
            this.propertiesGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // DigitEditor
            // 
            this.DigitEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.DigitEditor.DropDown.AllowDrop = false;
            this.DigitEditor.Location = new System.Drawing.Point(0, 0);
            this.DigitEditor.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.DigitEditor.Name = "DigitEditor";
            this.DigitEditor.Size = new System.Drawing.Size(305, 21);
            this.DigitEditor.TabIndex = 1;
            this.DigitEditor.Enter += new System.EventHandler(this.DigitEditor_Enter);
            this.DigitEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.DigitEditor.Leave += new System.EventHandler(this.DigitEditor_Leave);
            // 
            // DigitButton
            // 
            this.DigitButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.DigitButton.Location = new System.Drawing.Point(310, 0);
            this.DigitButton.Margin = new System.Windows.Forms.Padding(0, 0, 16, 0);
            this.DigitButton.Name = "DigitButton";
            this.DigitButton.Size = new System.Drawing.Size(24, 21);
            this.DigitButton.TabIndex = 2;
            this.DigitButton.Text = ">";
            this.DigitButton.UseVisualStyleBackColor = true;
            this.DigitButton.Click += new System.EventHandler(this.DigitButton_Click);
            this.DigitButton.Leave += new System.EventHandler(this.DigitButton_Leave);
            // 
            // PositivePrefixEditor
            // 
            this.PositivePrefixEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.PositivePrefixEditor.DropDown.AllowDrop = false;
            this.PositivePrefixEditor.Location = new System.Drawing.Point(0, 16);
            this.PositivePrefixEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.PositivePrefixEditor.Name = "PositivePrefixEditor";
            this.PositivePrefixEditor.Size = new System.Drawing.Size(130, 20);
            this.PositivePrefixEditor.TabIndex = 5;
            this.PositivePrefixEditor.Enter += new System.EventHandler(this.PositivePrefixEditor_Enter);
            this.PositivePrefixEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.PositivePrefixEditor.Leave += new System.EventHandler(this.PositivePrefixEditor_Leave);
            // 
            // PositivePrefixButton
            // 
            this.PositivePrefixButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.PositivePrefixButton.Location = new System.Drawing.Point(135, 15);
            this.PositivePrefixButton.Margin = new System.Windows.Forms.Padding(0, 0, 16, 0);
            this.PositivePrefixButton.Name = "PositivePrefixButton";
            this.PositivePrefixButton.Size = new System.Drawing.Size(24, 23);
            this.PositivePrefixButton.TabIndex = 6;
            this.PositivePrefixButton.Text = ">";
            this.PositivePrefixButton.UseVisualStyleBackColor = true;
            this.PositivePrefixButton.Click += new System.EventHandler(this.PositivePrefixButton_Click);
            this.PositivePrefixButton.Leave += new System.EventHandler(this.PositivePrefixButton_Leave);
            // 
            // PositiveSuffixEditor
            // 
            this.PositiveSuffixEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.PositiveSuffixEditor.DropDown.AllowDrop = false;
            this.PositiveSuffixEditor.Location = new System.Drawing.Point(175, 16);
            this.PositiveSuffixEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.PositiveSuffixEditor.Name = "PositiveSuffixEditor";
            this.PositiveSuffixEditor.Size = new System.Drawing.Size(130, 20);
            this.PositiveSuffixEditor.TabIndex = 7;
            this.PositiveSuffixEditor.Enter += new System.EventHandler(this.PositiveSuffixEditor_Enter);
            this.PositiveSuffixEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.PositiveSuffixEditor.Leave += new System.EventHandler(this.PositiveSuffixEditor_Leave);
            // 
            // PositiveSuffixButton

            // 
            this.PositiveSuffixButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.PositiveSuffixButton.Location = new System.Drawing.Point(310, 15);
            this.PositiveSuffixButton.Margin = new System.Windows.Forms.Padding(0, 0, 16, 0);
            this.PositiveSuffixButton.Name = "PositiveSuffixButton";
            this.PositiveSuffixButton.Size = new System.Drawing.Size(25, 23);
            this.PositiveSuffixButton.TabIndex = 8;
            this.PositiveSuffixButton.Text = ">";
            this.PositiveSuffixButton.UseVisualStyleBackColor = true;
            this.PositiveSuffixButton.Click += new System.EventHandler(this.PositiveSuffixButton_Click);
            this.PositiveSuffixButton.Leave += new System.EventHandler(this.PositiveSuffixButton_Leave);
            // 
            // NegativePrefixEditor
            // 
            this.NegativePrefixEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.NegativePrefixEditor.DropDown.AllowDrop = false;
            this.NegativePrefixEditor.Location = new System.Drawing.Point(0, 59);
            this.NegativePrefixEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.NegativePrefixEditor.Name = "NegativePrefixEditor";
            this.NegativePrefixEditor.Size = new System.Drawing.Size(130, 20);
            this.NegativePrefixEditor.TabIndex = 11;
            this.NegativePrefixEditor.Enter += new System.EventHandler(this.NegativePrefixEditor_Enter);
            this.NegativePrefixEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.NegativePrefixEditor.Leave += new System.EventHandler(this.NegativePrefixEditor_Leave);
            // 
            // NegativeSuffixEditor
            // 
            this.NegativeSuffixEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.NegativeSuffixEditor.DropDown.AllowDrop = false;
            this.NegativeSuffixEditor.Location = new System.Drawing.Point(175, 59);
            this.NegativeSuffixEditor.Margin = new System.Windows.Forms.Padding(0, 1, 5, 1);
            this.NegativeSuffixEditor.Name = "NegativeSuffixEditor";
            this.NegativeSuffixEditor.Size = new System.Drawing.Size(130, 20);
            this.NegativeSuffixEditor.TabIndex = 13;
            this.NegativeSuffixEditor.Enter += new System.EventHandler(this.NegativeSuffixEditor_Enter);
            this.NegativeSuffixEditor.TextChanged += new System.EventHandler(this.formatTextChanged);
            this.NegativeSuffixEditor.Leave += new System.EventHandler(this.NegativeSuffixEditor_Leave);
            // 
            // NegativePrefixButton
            // 
            this.NegativePrefixButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.NegativePrefixButton.Location = new System.Drawing.Point(135, 58);
            this.NegativePrefixButton.Margin = new System.Windows.Forms.Padding(0, 0, 16, 0);
            this.NegativePrefixButton.Name = "NegativePrefixButton";
            this.NegativePrefixButton.Size = new System.Drawing.Size(24, 23);
            this.NegativePrefixButton.TabIndex = 12;
            this.NegativePrefixButton.Text = ">";
            this.NegativePrefixButton.UseVisualStyleBackColor = true;
            this.NegativePrefixButton.Click += new System.EventHandler(this.NegativePrefixButton_Click);
            this.NegativePrefixButton.Leave += new System.EventHandler(this.NegativePrefixButton_Leave);
            // 
            // NegativeSuffixButton
            // 
            this.NegativeSuffixButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.NegativeSuffixButton.Location = new System.Drawing.Point(310, 58);
            this.NegativeSuffixButton.Margin = new System.Windows.Forms.Padding(0, 0, 16, 0);
            this.NegativeSuffixButton.Name = "NegativeSuffixButton";
            this.NegativeSuffixButton.Size = new System.Drawing.Size(25, 23);
            this.NegativeSuffixButton.TabIndex = 14;
            this.NegativeSuffixButton.Text = ">";
            this.NegativeSuffixButton.UseVisualStyleBackColor = true;
            this.NegativeSuffixButton.Click += new System.EventHandler(this.NegativeSuffixButton_Click);
            this.NegativeSuffixButton.Leave += new System.EventHandler(this.NegativeSuffixButton_Leave);
            // 
            // propertiesGroupBox
            // 
            this.propertiesGroupBox.Controls.Add(this.tableLayoutPanel1);
            this.propertiesGroupBox.Controls.Add(this.picHelpProperties);
            this.propertiesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertiesGroupBox.Location = new System.Drawing.Point(0, 0);
            this.propertiesGroupBox.Name = "propertiesGroupBox";
            this.propertiesGroupBox.Padding = new System.Windows.Forms.Padding(10);
            this.propertiesGroupBox.Size = new System.Drawing.Size(371, 174);
            this.propertiesGroupBox.TabIndex = 4;
            this.propertiesGroupBox.TabStop = false;
            this.propertiesGroupBox.Text = "SampleGroupBox";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblDigit, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 23);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(351, 141);
            this.tableLayoutPanel1.TabIndex = 15;
            // 
            // lblDigit
            // 
            this.lblDigit.AutoSize = true;
            this.lblDigit.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblDigit.Location = new System.Drawing.Point(0, 4);
            this.lblDigit.Margin = new System.Windows.Forms.Padding(0);
            this.lblDigit.Name = "lblDigit";
            this.lblDigit.Size = new System.Drawing.Size(351, 13);
            this.lblDigit.TabIndex = 0;
            this.lblDigit.Text = "Digit";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.tableLayoutPanel2.Controls.Add(this.DigitEditor, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.DigitButton, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 17);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(351, 28);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 4;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 41F));
            this.tableLayoutPanel3.Controls.Add(this.NegativeSuffixEditor, 2, 3);
            this.tableLayoutPanel3.Controls.Add(this.PositiveSuffixButton, 3, 1);
            this.tableLayoutPanel3.Controls.Add(this.PositiveSuffixEditor, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.PositivePrefixEditor, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.PositivePrefixButton, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblPositiveSuffix, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblNegativePrefix, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.NegativePrefixButton, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblNegativeSuffix, 2, 2);
            this.tableLayoutPanel3.Controls.Add(this.NegativeSuffixButton, 3, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblPositivePrefix, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.NegativePrefixEditor, 0, 3);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 45);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 5;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(351, 96);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // lblPositiveSuffix
            // 
            this.lblPositiveSuffix.AutoSize = true;
            this.lblPositiveSuffix.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblPositiveSuffix.Location = new System.Drawing.Point(175, 2);
            this.lblPositiveSuffix.Margin = new System.Windows.Forms.Padding(0);
            this.lblPositiveSuffix.Name = "lblPositiveSuffix";
            this.lblPositiveSuffix.Size = new System.Drawing.Size(135, 13);
            this.lblPositiveSuffix.TabIndex = 4;
            this.lblPositiveSuffix.Text = "PositiveSuffix";
            // 
            // lblNegativePrefix
            // 
            this.lblNegativePrefix.AutoSize = true;
            this.lblNegativePrefix.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblNegativePrefix.Location = new System.Drawing.Point(0, 45);
            this.lblNegativePrefix.Margin = new System.Windows.Forms.Padding(0);
            this.lblNegativePrefix.Name = "lblNegativePrefix";
            this.lblNegativePrefix.Size = new System.Drawing.Size(135, 13);
            this.lblNegativePrefix.TabIndex = 9;
            this.lblNegativePrefix.Text = "NegativePrefix";
            // 
            // lblNegativeSuffix
            // 
            this.lblNegativeSuffix.AutoSize = true;
            this.lblNegativeSuffix.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblNegativeSuffix.Location = new System.Drawing.Point(175, 45);
            this.lblNegativeSuffix.Margin = new System.Windows.Forms.Padding(0);
            this.lblNegativeSuffix.Name = "lblNegativeSuffix";
            this.lblNegativeSuffix.Size = new System.Drawing.Size(135, 13);
            this.lblNegativeSuffix.TabIndex = 10;
            this.lblNegativeSuffix.Text = "NegativeSuffix";
            // 
            // lblPositivePrefix
            // 
            this.lblPositivePrefix.AutoSize = true;
            this.lblPositivePrefix.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblPositivePrefix.Location = new System.Drawing.Point(0, 2);
            this.lblPositivePrefix.Margin = new System.Windows.Forms.Padding(0);
            this.lblPositivePrefix.Name = "lblPositivePrefix";
            this.lblPositivePrefix.Size = new System.Drawing.Size(135, 13);
            this.lblPositivePrefix.TabIndex = 3;
            this.lblPositivePrefix.Text = "PositivePrefix";
            // 
            // picHelpProperties
            // 
            this.picHelpProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picHelpProperties.Location = new System.Drawing.Point(338, 0);
            this.picHelpProperties.Name = "picHelpProperties";
            this.picHelpProperties.Size = new System.Drawing.Size(16, 17);
            this.picHelpProperties.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHelpProperties.TabIndex = 4;
            this.picHelpProperties.TabStop = false;
            // 
            // toolTipHelp
            // 
            this.toolTipHelp.IsBalloon = true;
            this.toolTipHelp.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTipHelp.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTipHelp_Popup);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // NumberCustomFormatSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.propertiesGroupBox);
            this.Name = "NumberCustomFormatSelection";
            this.Size = new System.Drawing.Size(371, 174);
            ((System.ComponentModel.ISupportInitialize)(this.DigitEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositivePrefixEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositiveSuffixEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NegativePrefixEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NegativeSuffixEditor)).EndInit();
            this.propertiesGroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
