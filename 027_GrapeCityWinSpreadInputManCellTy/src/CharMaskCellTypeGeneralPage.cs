/*
 * Provides a designer property page for a GcCharMaskCellType: InitializeComponent lays out four
 * groups of controls, and many of them are tagged with a cell property name through
 * SetSelectedPropertyName. Assigning EditComponent fills the focus-position and arrow-key combos
 * from their enum names. OnLoad then copies the recommended value and char box spacing into their
 * editors and subscribes to CharBoxes changes. Each editor's ValueChanged handler writes back to
 * the cell and shows any exception through ErrorProvider. Enter caches the editor's value, and
 * Leave restores that cache if an error is still shown. Dispose removes the CharBoxes
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class CharMaskCellTypeGeneralPage : CellTypePropertyPageBase
    {
        private System.Windows.Forms.GroupBox grpAppearance;
        private System.Windows.Forms.TextBox txtPasswordChar;
        private System.Windows.Forms.Label lblPasswordChar;
        private System.Windows.Forms.CheckBox ckbReadOnly;
        private System.Windows.Forms.GroupBox grpAction;
        private System.Windows.Forms.CheckBox ckbExitOnLastChar;
        private System.Windows.Forms.GroupBox grpEdit;
        private System.Windows.Forms.ComboBox cmbClipContent;
        private System.Windows.Forms.Label lblClipContent;
        private System.Windows.Forms.Label lblEditMode;
        private System.Windows.Forms.ComboBox cmbEditMode;
        private System.Windows.Forms.GroupBox grpValue;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private MultilineEditor multiLineEditorRecommandValue;
        private System.Windows.Forms.Label lblRecommendedValue;
        private System.Windows.Forms.CheckBox ckbShowRecommendedValue;
        private System.Windows.Forms.Label lblAcceptsCrLf;
        private System.Windows.Forms.ComboBox cmbAcceptsCrLf;
        private System.Windows.Forms.ComboBox focusPositionCombo;
        private System.Windows.Forms.Label lblFocusPosition;
        private System.Windows.Forms.ComboBox acceptArrowKeyCombo;
        private System.Windows.Forms.Label lblInputDirection;
        private System.Windows.Forms.ComboBox cmbInputDirection;
        private System.Windows.Forms.CheckBox ckbAutoConvert;
        private System.Windows.Forms.Label lblAcceptArrowKeys;
        private System.Windows.Forms.Label lblCharBoxSpacing;
        private System.Windows.Forms.CheckBox ckbUseSystemPasswordChar;
        private NumberEditor numCharBoxSpacing;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton1;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the recommended value as it was when the editor got focus, so Leave can put it
        /// back after a rejected edit.
        /// </summary>
        private string _cachedRecommendedValue;

        internal override object EditComponent
        {
            get => base.EditComponent;
            // The value must be a GcCharMaskCellType, because targetCell is used below without a
            // null check.
            set
            {
                base.EditComponent = value;
                var targetCell = value as GcCharMaskCellType;

                // Items are the enum's names, so the text picked later can be turned back into a
                // value by Enum.Parse in the SelectedIndexChanged handlers.
                this.focusPositionCombo.Items.Clear();
                this.focusPositionCombo.Items.AddRange(Enum.GetNames(targetCell.FocusPosition.GetType()));
                // Setting Text on a DropDownList combo selects the matching item, which can raise
                // SelectedIndexChanged and write the same value back to the cell.
                this.focusPositionCombo.Text = targetCell.FocusPosition.ToString();

                this.acceptArrowKeyCombo.Items.Clear();
                this.acceptArrowKeyCombo.Items.AddRange(Enum.GetNames(targetCell.AcceptsArrowKeys.GetType()));
                this.acceptArrowKeyCombo.Text = targetCell.AcceptsArrowKeys.ToString();
            }
        }

        /// <summary>
        /// Layout is suspended and BeginInit is called before any control is configured, and
        /// EndInit and ResumeLayout run only after every control is added, so no layout or init
        /// event sees a half-built page.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpAppearance = new System.Windows.Forms.GroupBox();
            this.ckbUseSystemPasswordChar = new System.Windows.Forms.CheckBox();
            this.lblCharBoxSpacing = new System.Windows.Forms.Label();
            this.ckbAutoConvert = new System.Windows.Forms.CheckBox();
            this.txtPasswordChar = new System.Windows.Forms.TextBox();
            this.lblPasswordChar = new System.Windows.Forms.Label();
            this.ckbReadOnly = new System.Windows.Forms.CheckBox();
            this.numCharBoxSpacing = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
            this.spinButton1 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.grpAction = new System.Windows.Forms.GroupBox();
            this.lblAcceptArrowKeys = new System.Windows.Forms.Label();
            this.focusPositionCombo = new System.Windows.Forms.ComboBox();
            this.lblFocusPosition = new System.Windows.Forms.Label();
            this.acceptArrowKeyCombo = new System.Windows.Forms.ComboBox();
            this.ckbExitOnLastChar = new System.Windows.Forms.CheckBox();
            this.grpEdit = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblClipContent = new System.Windows.Forms.Label();
            this.cmbClipContent = new System.Windows.Forms.ComboBox();
            this.lblEditMode = new System.Windows.Forms.Label();
            this.cmbEditMode = new System.Windows.Forms.ComboBox();
            this.lblAcceptsCrLf = new System.Windows.Forms.Label();
            this.cmbAcceptsCrLf = new System.Windows.Forms.ComboBox();
            this.lblInputDirection = new System.Windows.Forms.Label();
            this.cmbInputDirection = new System.Windows.Forms.ComboBox();
            this.grpValue = new System.Windows.Forms.GroupBox();
            this.multiLineEditorRecommandValue = new GrapeCity.Win.Spread.InputMan.CellType.Design.MultilineEditor();
            this.lblRecommendedValue = new System.Windows.Forms.Label();
            this.ckbShowRecommendedValue = new System.Windows.Forms.CheckBox();
            this.grpAppearance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCharBoxSpacing)).BeginInit();
            this.grpAction.SuspendLayout();
            this.grpEdit.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiLineEditorRecommandValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // grpAppearance
            // 
            this.grpAppearance.Controls.Add(this.ckbUseSystemPasswordChar);
            this.grpAppearance.Controls.Add(this.lblCharBoxSpacing);
            this.grpAppearance.Controls.Add(this.txtPasswordChar);
            this.grpAppearance.Controls.Add(this.lblPasswordChar);
            this.grpAppearance.Controls.Add(this.numCharBoxSpacing);
            this.grpAppearance.Controls.Add(this.ckbAutoConvert);
            this.grpAppearance.Controls.Add(this.ckbReadOnly);
            this.SetLocalizable(this.grpAppearance, true);
            this.grpAppearance.Location = new System.Drawing.Point(318, 0);
            this.grpAppearance.Name = "grpAppearance";
            this.grpAppearance.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAppearance.Size = new System.Drawing.Size(250, 187);
            this.grpAppearance.TabIndex = 2;
            this.grpAppearance.TabStop = false;
            this.grpAppearance.Text = "Appearance";
            // 
            // ckbUseSystemPasswordChar
            // 
            this.ckbUseSystemPasswordChar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckbUseSystemPasswordChar.AutoSize = true;
            this.SetLocalizable(this.ckbUseSystemPasswordChar, true);
            this.ckbUseSystemPasswordChar.Location = new System.Drawing.Point(10, 66);
            this.ckbUseSystemPasswordChar.Name = "ckbUseSystemPasswordChar";
            this.SetSelectedPropertyName(this.ckbUseSystemPasswordChar, "UseSystemPasswordChar");
            this.ckbUseSystemPasswordChar.Size = new System.Drawing.Size(147, 17);
            this.ckbUseSystemPasswordChar.AutoSize = true;
            this.ckbUseSystemPasswordChar.TabIndex = 5;
            this.ckbUseSystemPasswordChar.Text = "UseSystemPasswordChar";
            // 
            // lblCharBoxSpacing
            // 
            this.lblCharBoxSpacing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCharBoxSpacing.AutoSize = true;
            this.SetLocalizable(this.lblCharBoxSpacing, true);
            this.lblCharBoxSpacing.Location = new System.Drawing.Point(7, 88);
            this.lblCharBoxSpacing.Name = "lblCharBoxSpacing";
            this.lblCharBoxSpacing.Size = new System.Drawing.Size(89, 13);
            this.lblCharBoxSpacing.TabIndex = 4;
            this.lblCharBoxSpacing.Text = "CharBoxSpacing:";
            // 
            // ckbAutoConvert
            // 
            this.ckbAutoConvert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckbAutoConvert.AutoSize = true;
            this.SetLocalizable(this.ckbAutoConvert, true);
            this.ckbAutoConvert.Location = new System.Drawing.Point(10, 138);
            this.ckbAutoConvert.Name = "ckbAutoConvert";
            this.SetSelectedPropertyName(this.ckbAutoConvert, "AutoConvert");
            this.ckbAutoConvert.Size = new System.Drawing.Size(85, 17);
            this.ckbAutoConvert.TabIndex = 3;
            this.ckbAutoConvert.Text = "AutoConvert";
            // 
            // txtPasswordChar
            // 
            this.txtPasswordChar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtPasswordChar.Location = new System.Drawing.Point(10, 40);
            this.txtPasswordChar.Name = "txtPasswordChar";
            this.SetSelectedPropertyName(this.txtPasswordChar, "PasswordChar");
            this.txtPasswordChar.Size = new System.Drawing.Size(150, 20);
            this.txtPasswordChar.TabIndex = 1;
            // 
            // lblPasswordChar
            // 
            this.lblPasswordChar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblPasswordChar.AutoSize = true;
            this.SetLocalizable(this.lblPasswordChar, true);
            this.lblPasswordChar.Location = new System.Drawing.Point(10, 22);
            this.lblPasswordChar.Name = "lblPasswordChar";
            this.lblPasswordChar.Size = new System.Drawing.Size(78, 13);
            this.lblPasswordChar.TabIndex = 0;
            this.lblPasswordChar.Text = "PasswordChar:";
            // 
            // ckbReadOnly
            // 
            this.ckbReadOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckbReadOnly.AutoSize = true;
            this.SetLocalizable(this.ckbReadOnly, true);
            this.ckbReadOnly.Location = new System.Drawing.Point(10, 161);
            this.ckbReadOnly.Name = "ckbReadOnly";
            this.SetSelectedPropertyName(this.ckbReadOnly, "ReadOnly");
            this.ckbReadOnly.Size = new System.Drawing.Size(85, 17);
            this.ckbReadOnly.TabIndex = 2;
            this.ckbReadOnly.Text = "ReadOnly";
            // 
            // numCharBoxSpacing
            // 
            this.numCharBoxSpacing.DropDown.AllowDrop = false;
            this.numCharBoxSpacing.Fields.DecimalPart.MaxDigits = 27;
            this.numCharBoxSpacing.Fields.IntegerPart.MinDigits = 1;
            this.numCharBoxSpacing.Location = new System.Drawing.Point(10, 106);
            this.numCharBoxSpacing.Name = "numCharBoxSpacing";
            this.numCharBoxSpacing.PopUpCalculator.AllowPopUp = false;
            this.numCharBoxSpacing.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton1});
            this.numCharBoxSpacing.Size = new System.Drawing.Size(131, 20);
            this.numCharBoxSpacing.TabIndex = 1;
            this.numCharBoxSpacing.UseNegativeColor = false;
            this.numCharBoxSpacing.ValueChanged += new System.EventHandler(this.numCharBoxSpacing_ValueChanged);
            this.numCharBoxSpacing.Enter += new System.EventHandler(this.numCharBoxSpacing_Enter);
            this.numCharBoxSpacing.Leave += new System.EventHandler(this.numCharBoxSpacing_Leave);
            // 
            // spinButton1
            // 
            this.spinButton1.Name = "spinButton1";
            // 
            // grpAction
            // 
            this.grpAction.Controls.Add(this.lblAcceptArrowKeys);
            this.grpAction.Controls.Add(this.focusPositionCombo);
            this.grpAction.Controls.Add(this.lblFocusPosition);
            this.grpAction.Controls.Add(this.acceptArrowKeyCombo);
            this.grpAction.Controls.Add(this.ckbExitOnLastChar);
            this.SetLocalizable(this.grpAction, true);
            this.grpAction.Location = new System.Drawing.Point(318, 193);
            this.grpAction.Name = "grpAction";
            this.grpAction.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAction.Size = new System.Drawing.Size(250, 147);
            this.grpAction.TabIndex = 3;
            this.grpAction.TabStop = false;
            this.grpAction.Text = "Action";
            // 
            // lblAcceptArrowKeys
            // 
            this.lblAcceptArrowKeys.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SetLocalizable(this.lblAcceptArrowKeys, true);
            this.lblAcceptArrowKeys.AutoSize = true;
            this.lblAcceptArrowKeys.Location = new System.Drawing.Point(10, 64);
            this.lblAcceptArrowKeys.Name = "lblAcceptArrowKeys";
            this.lblAcceptArrowKeys.Size = new System.Drawing.Size(99, 13);
            this.lblAcceptArrowKeys.TabIndex = 2;
            this.lblAcceptArrowKeys.Text = "AcceptsArrowKeys:";
            // 
            // focusPositionCombo
            // 
            this.focusPositionCombo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.focusPositionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.focusPositionCombo.FormattingEnabled = true;
            this.focusPositionCombo.Location = new System.Drawing.Point(10, 37);
            this.focusPositionCombo.Name = "focusPositionCombo";
            this.focusPositionCombo.Size = new System.Drawing.Size(196, 21);
            this.focusPositionCombo.TabIndex = 1;
            this.focusPositionCombo.SelectedIndexChanged += new System.EventHandler(this.focusPositionCombo_SelectedIndexChanged);
            // 
            // lblFocusPosition
            // 
            this.lblFocusPosition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SetLocalizable(this.lblFocusPosition, true);
            this.lblFocusPosition.AutoSize = true;
            this.lblFocusPosition.Location = new System.Drawing.Point(10, 19);
            this.lblFocusPosition.Name = "lblFocusPosition";
            this.lblFocusPosition.Size = new System.Drawing.Size(76, 13);
            this.lblFocusPosition.TabIndex = 0;
            this.lblFocusPosition.Text = "FocusPosition:";
            // 
            // acceptArrowKeyCombo
            // 
            this.acceptArrowKeyCombo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.acceptArrowKeyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.acceptArrowKeyCombo.Location = new System.Drawing.Point(10, 82);
            this.acceptArrowKeyCombo.Name = "acceptArrowKeyCombo";
            this.acceptArrowKeyCombo.Size = new System.Drawing.Size(196, 21);
            this.acceptArrowKeyCombo.TabIndex = 3;
            this.acceptArrowKeyCombo.SelectedIndexChanged += new System.EventHandler(this.acceptArrowKeyCombo_SelectedIndexChanged);
            // 
            // ckbExitOnLastChar
            // 
            this.ckbExitOnLastChar.AutoSize = true;
            this.SetLocalizable(this.ckbExitOnLastChar, true);
            this.ckbExitOnLastChar.Location = new System.Drawing.Point(10, 110);
            this.ckbExitOnLastChar.Name = "ckbExitOnLastChar";
            this.SetSelectedPropertyName(this.ckbExitOnLastChar, "ExitOnLastChar");
            this.ckbExitOnLastChar.Size = new System.Drawing.Size(99, 17);
            this.ckbExitOnLastChar.TabIndex = 4;
            this.ckbExitOnLastChar.Text = "ExitOnLastChar";
            // 
            // grpEdit
            // 
            this.grpEdit.Controls.Add(this.tableLayoutPanel1);
            this.SetLocalizable(this.grpEdit, true);
            this.grpEdit.Location = new System.Drawing.Point(0, 78);
            this.grpEdit.Name = "grpEdit";
            this.grpEdit.Padding = new System.Windows.Forms.Padding(10, 8, 10, 10);
            this.grpEdit.Size = new System.Drawing.Size(312, 262);
            this.grpEdit.TabIndex = 1;
            this.grpEdit.TabStop = false;
            this.grpEdit.Text = "Edit";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblClipContent, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmbClipContent, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblEditMode, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cmbEditMode, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblAcceptsCrLf, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.cmbAcceptsCrLf, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblInputDirection, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.cmbInputDirection, 0, 7);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 21);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 19F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(292, 205);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblClipContent
            // 
            this.lblClipContent.AutoSize = true;
            this.lblClipContent.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblClipContent, true);
            this.lblClipContent.Location = new System.Drawing.Point(0, 5);
            this.lblClipContent.Margin = new System.Windows.Forms.Padding(0);
            this.lblClipContent.Name = "lblClipContent";
            this.lblClipContent.Size = new System.Drawing.Size(292, 13);
            this.lblClipContent.TabIndex = 0;
            this.lblClipContent.Text = "ClipContent:";
            this.lblClipContent.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // cmbClipContent
            // 
            this.cmbClipContent.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbClipContent.FormattingEnabled = true;
            this.cmbClipContent.Location = new System.Drawing.Point(3, 21);
            this.cmbClipContent.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbClipContent.Name = "cmbClipContent";
            this.SetSelectedPropertyName(this.cmbClipContent, "ClipContent");
            this.cmbClipContent.Size = new System.Drawing.Size(276, 21);
            this.cmbClipContent.TabIndex = 3;
            // 
            // lblEditMode
            // 
            this.lblEditMode.AutoSize = true;
            this.lblEditMode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblEditMode, true);
            this.lblEditMode.Location = new System.Drawing.Point(0, 55);
            this.lblEditMode.Margin = new System.Windows.Forms.Padding(0);
            this.lblEditMode.Name = "lblEditMode";
            this.lblEditMode.Size = new System.Drawing.Size(292, 13);
            this.lblEditMode.TabIndex = 2;
            this.lblEditMode.Text = "EditMode:";
            this.lblEditMode.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // cmbEditMode
            // 
            this.cmbEditMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbEditMode.FormattingEnabled = true;
            this.cmbEditMode.Location = new System.Drawing.Point(3, 71);
            this.cmbEditMode.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbEditMode.Name = "cmbEditMode";
            this.SetSelectedPropertyName(this.cmbEditMode, "EditMode");
            this.cmbEditMode.Size = new System.Drawing.Size(276, 21);
            this.cmbEditMode.TabIndex = 1;
            // 
            // lblAcceptsCrLf
            // 
            this.lblAcceptsCrLf.AutoSize = true;
            this.lblAcceptsCrLf.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblAcceptsCrLf, true);
            this.lblAcceptsCrLf.Location = new System.Drawing.Point(0, 108);
            this.lblAcceptsCrLf.Margin = new System.Windows.Forms.Padding(0);
            this.lblAcceptsCrLf.Name = "lblAcceptsCrLf";
            this.lblAcceptsCrLf.Size = new System.Drawing.Size(292, 13);
            this.lblAcceptsCrLf.TabIndex = 4;
            this.lblAcceptsCrLf.Text = "AcceptsCrLf";
            this.lblAcceptsCrLf.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // cmbAcceptsCrLf
            // 
            this.cmbAcceptsCrLf.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbAcceptsCrLf.FormattingEnabled = true;
            this.cmbAcceptsCrLf.Location = new System.Drawing.Point(3, 124);
            this.cmbAcceptsCrLf.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbAcceptsCrLf.Name = "cmbAcceptsCrLf";
            this.SetSelectedPropertyName(this.cmbAcceptsCrLf, "AcceptsCrLf");
            this.cmbAcceptsCrLf.Size = new System.Drawing.Size(276, 21);
            this.cmbAcceptsCrLf.TabIndex = 5;
            // 
            // lblInputDirection
            // 
            this.lblInputDirection.AutoSize = true;
            this.lblInputDirection.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblInputDirection, true);
            this.lblInputDirection.Location = new System.Drawing.Point(0, 160);
            this.lblInputDirection.Margin = new System.Windows.Forms.Padding(0);
            this.lblInputDirection.Name = "lblInputDirection";
            this.lblInputDirection.Size = new System.Drawing.Size(292, 13);
            this.lblInputDirection.TabIndex = 4;
            this.lblInputDirection.Text = "InputDirection:";
            this.lblInputDirection.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // cmbInputDirection
            // 
            this.cmbInputDirection.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbInputDirection.FormattingEnabled = true;
            this.cmbInputDirection.Location = new System.Drawing.Point(3, 176);
            this.cmbInputDirection.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbInputDirection.Name = "cmbInputDirection";
            this.SetSelectedPropertyName(this.cmbInputDirection, "InputDirection");
            this.cmbInputDirection.Size = new System.Drawing.Size(276, 21);
            this.cmbInputDirection.TabIndex = 5;
            // 
            // grpValue
            // 
            this.grpValue.Controls.Add(this.multiLineEditorRecommandValue);
            this.grpValue.Controls.Add(this.lblRecommendedValue);
            this.grpValue.Controls.Add(this.ckbShowRecommendedValue);
            this.SetLocalizable(this.grpValue, true);
            this.grpValue.Location = new System.Drawing.Point(0, 0);
            this.grpValue.Name = "grpValue";
            this.grpValue.Size = new System.Drawing.Size(312, 72);
            this.grpValue.TabIndex = 0;
            this.grpValue.TabStop = false;
            this.grpValue.Text = "Value";
            // 
            // multiLineEditorRecommandValue
            // 
            this.multiLineEditorRecommandValue.DropDown.AllowDrop = false;
            this.multiLineEditorRecommandValue.Location = new System.Drawing.Point(9, 41);
            this.multiLineEditorRecommandValue.Name = "multiLineEditorRecommandValue";
            this.multiLineEditorRecommandValue.Size = new System.Drawing.Size(131, 20);
            this.multiLineEditorRecommandValue.TabIndex = 1;
            this.multiLineEditorRecommandValue.ValueChanged += new System.EventHandler(this.multiLineEditorRecommandValue_ValueChanged);
            this.multiLineEditorRecommandValue.Enter += new System.EventHandler(this.multiLineEditorRecommandValue_Enter);
            this.multiLineEditorRecommandValue.Leave += new System.EventHandler(this.multiLineEditorRecommandValue_Leave);
            // 
            // lblRecommendedValue
            // 
            this.lblRecommendedValue.AutoSize = true;
            this.SetLocalizable(this.lblRecommendedValue, true);
            this.lblRecommendedValue.Location = new System.Drawing.Point(7, 22);
            this.lblRecommendedValue.Name = "lblRecommendedValue";
            this.lblRecommendedValue.Size = new System.Drawing.Size(106, 13);
            this.lblRecommendedValue.TabIndex = 0;
            this.lblRecommendedValue.Text = "RecommendedValue";
            // 
            // ckbShowRecommendedValue
            // 
            this.SetLocalizable(this.ckbShowRecommendedValue, true);
            this.ckbShowRecommendedValue.Location = new System.Drawing.Point(152, 24);
            this.ckbShowRecommendedValue.Name = "ckbShowRecommendedValue";
            this.SetSelectedPropertyName(this.ckbShowRecommendedValue, "ShowRecommendedValue");
            this.ckbShowRecommendedValue.Size = new System.Drawing.Size(152, 17);
            this.ckbShowRecommendedValue.AutoSize = true;
            this.ckbShowRecommendedValue.TabIndex = 2;
            this.ckbShowRecommendedValue.Text = "ShowRecommendedValue";
            this.ckbShowRecommendedValue.UseVisualStyleBackColor = true;
            // 
            // CharMaskCellTypeGeneralPage
            // 
            this.Controls.Add(this.grpValue);
            this.Controls.Add(this.grpAction);
            this.Controls.Add(this.grpAppearance);
            this.Controls.Add(this.grpEdit);
            this.Name = "CharMaskCellTypeGeneralPage";
            this.grpAppearance.ResumeLayout(false);
            this.grpAppearance.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCharBoxSpacing)).EndInit();
            this.grpAction.ResumeLayout(false);
            this.grpAction.PerformLayout();
            this.grpEdit.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.grpValue.ResumeLayout(false);
            this.grpValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiLineEditorRecommandValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unhooks the page from the cell's CharBoxes collection so the collection no longer
            // calls into a disposed page.
            if (disposing)
            {
                var targetCell = this.EditComponent as GcCharMaskCellType;
                if (targetCell != null)
                {
                    targetCell.CharBoxes.CollectionChanged -= Fields_CollectionChanged;
                }
            }
            base.Dispose(disposing);
        }
        public CharMaskCellTypeGeneralPage()
        {
            InitializeComponent();
            this.Dock = System.Windows.Forms.DockStyle.Fill;
        }
        /// <summary>
        /// Spacing value cached on Enter; -1 is what the code uses when the editor was empty,
        /// matching ValueChanged, which maps an empty editor to -1.
        /// </summary>
        private int _cachedCharBoxSpacing = -1;

        protected override void OnLoad(EventArgs e)
        {
            var targetCell = this.EditComponent as GcCharMaskCellType;
            if (targetCell != null)
            {
                // Removing before adding keeps a single subscription even if OnLoad runs more than
                // once.
                targetCell.CharBoxes.CollectionChanged -= Fields_CollectionChanged;
                targetCell.CharBoxes.CollectionChanged += Fields_CollectionChanged;
                // A null RecommendedValue leaves the editor at its default rather than clearing
                // it.
                if (targetCell.RecommendedValue != null)
                {
                    this.multiLineEditorRecommandValue.Value = targetCell.RecommendedValue;
                }
                this.numCharBoxSpacing.Value = targetCell.CharBoxSpacing;
            }
            base.OnLoad(e);
        }
        /// <summary>
        /// After the char boxes change, the editor's text is reassigned so the cell checks it
        /// against the new boxes. The ValueChanged handler then sets or clears the error mark.
        /// </summary>
        private void Fields_CollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            var targetCell = this.EditComponent as GcCharMaskCellType;
            if (targetCell != null)
            {
                if (targetCell.RecommendedValue != null)
                {
                    try
                    {
                        targetCell.RecommendedValue = multiLineEditorRecommandValue.Value.ToString();
                        this.multiLineEditorRecommandValue.Value = targetCell.RecommendedValue;
                    }
                    catch (Exception)
                    {
                        // A value the new boxes reject is marked by the check below.
                    }
                }
            }
            // Runs the normal assignment path with a null sender, so a value the new boxes reject
            // gets its exception message shown beside the editor.
            multiLineEditorRecommandValue_ValueChanged(null, new EventArgs());
        }

        private void multiLineEditorRecommandValue_Enter(object sender, EventArgs e)
        {
            if (this.multiLineEditorRecommandValue.Value == null)
            {
                this._cachedRecommendedValue = null;
                return;
            }
            this._cachedRecommendedValue = (string)multiLineEditorRecommandValue.Value;
        }

        private void multiLineEditorRecommandValue_Leave(object sender, EventArgs e)
        {
            // A non-empty error means the last assignment to the cell failed. For example, if the
            // editor held "AB" on entry and a rejected value was typed, leaving the editor puts
            // "AB" back and clears the mark.
            if (!string.IsNullOrEmpty(ErrorProvider.GetError(this.multiLineEditorRecommandValue)))
            {
                this.multiLineEditorRecommandValue.Value = _cachedRecommendedValue;
                ErrorProvider.SetError(this.multiLineEditorRecommandValue, string.Empty);
            }
        }

        private void multiLineEditorRecommandValue_ValueChanged(object sender, EventArgs e)
        {
            var targetCell = this.EditComponent as GcCharMaskCellType;
            if (targetCell != null)
            {
                // Clearing first means a successful assignment leaves no stale message from an
                // earlier failure.
                ErrorProvider.SetError(this.multiLineEditorRecommandValue, string.Empty);

                try
                {
                    // The as cast gives null for a null or non-string editor value.
                    targetCell.RecommendedValue = multiLineEditorRecommandValue.Value as string;
                }
                catch (Exception ex)
                {
                    // The editor keeps the rejected text, and only the error mark records the
                    // failure until Leave reverts it.
                    ErrorProvider.SetError(this.multiLineEditorRecommandValue, ex.Message);
                    return;
                }
            }
        }

        private void numCharBoxSpacing_Enter(object sender, EventArgs e)
        {
            if (this.numCharBoxSpacing.Value == null)
            {
                this._cachedCharBoxSpacing = -1;
                return;
            }
            this._cachedCharBoxSpacing = (int)numCharBoxSpacing.Value;
        }

        private void numCharBoxSpacing_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ErrorProvider.GetError(this.numCharBoxSpacing)))
            {
                // If the editor was empty on entry, the cached -1 is what gets written back here.
                this.numCharBoxSpacing.Value = _cachedCharBoxSpacing;
                ErrorProvider.SetError(this.numCharBoxSpacing, string.Empty);
            }
        }

        private void numCharBoxSpacing_ValueChanged(object sender, EventArgs e)
        {
            GcCharMaskCellType targetCell = this.EditComponent as GcCharMaskCellType;
            if (targetCell != null)
            {
                ErrorProvider.SetError(this.numCharBoxSpacing, string.Empty);
                try
                {
                    // An empty spacing editor is passed to the cell as -1.
                    if (this.numCharBoxSpacing.Value == null)
                    {
                        targetCell.CharBoxSpacing = -1;
                    }
                    else
                    {
                        // Any exception from the cell's setter is caught below, and its message is
                        // shown beside the editor instead.
                        targetCell.CharBoxSpacing = (int)this.numCharBoxSpacing.Value;
                    }
                }
                catch (Exception ex)
                {
                    ErrorProvider.SetError(this.numCharBoxSpacing, ex.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// The combo text is always one of the enum names loaded in the EditComponent setter, so
        /// Enum.Parse receives a valid name.
        /// </summary>
        private void focusPositionCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcCharMaskCellType).FocusPosition = (EditorBaseFocusCursorPosition)Enum.Parse(typeof(EditorBaseFocusCursorPosition), focusPositionCombo.Text);
        }

        private void acceptArrowKeyCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            (this.EditComponent as GcCharMaskCellType).AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)Enum.Parse(typeof(FarPoint.Win.SuperEdit.AcceptsArrowKeys), acceptArrowKeyCombo.Text);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Only forwards to the base class; the page does no layout of its own when resized.
            base.OnSizeChanged(e);
        }
    }
}
