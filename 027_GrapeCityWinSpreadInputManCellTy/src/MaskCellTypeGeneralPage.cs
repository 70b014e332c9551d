/*
 * Builds a designer property page for a GcMaskCellType and keeps its controls and the cell type in
 * step. Assigning EditComponent fills the FocusPosition and AcceptsArrowKeys combos from their
 * enums. OnLoad subscribes to the Fields collection, loads the recommended value and fills the
 * default-active-field list. Later selections and edits write straight back to the cell type. The
 * recommended value is first passed through the cell type's paint helper, so an invalid entry
 * shows an error and is rolled back when the editor loses focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static FarPoint.Win.SuperEdit;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class MaskCellTypeGeneralPage : CellTypePropertyPageBase {
        internal override object EditComponent {
            get {
                return base.EditComponent;
            }

            // Items are cleared and refilled from the enum's own names, so the text assigned next
            // always matches one entry. With DropDownList style, setting Text selects that entry,
            // which raises the SelectedIndexChanged handlers below.
            set {
                base.EditComponent = value;
                var celltype = value as GcMaskCellType;
                focusPositionCombo.Items.Clear();
                focusPositionCombo.Items.AddRange(Enum.GetNames(celltype.FocusPosition.GetType()));
                focusPositionCombo.Text = celltype.FocusPosition.ToString();
                acceptArrowKeyCombo.Items.Clear();
                acceptArrowKeyCombo.Items.AddRange(Enum.GetNames(celltype.AcceptsArrowKeys.GetType()));
                acceptArrowKeyCombo.Text = celltype.AcceptsArrowKeys.ToString();
            }
        }
        #region Designer
        /// <summary>
        /// Lays out four groups: Value at the top left, Edit below it, and Appearance and Action on
        /// the right. Most inputs are paired with a cell-type property name through
        /// SetSelectedPropertyName. The three Action combos and the recommended-value editor are
        /// wired to handlers in this class instead.
        /// </summary>
        private void InitializeComponent() {
            this.grpAppearance = new System.Windows.Forms.GroupBox();
            this.ckbAutoConvert = new System.Windows.Forms.CheckBox();
            this.txtPromptChar = new System.Windows.Forms.TextBox();
            this.lblPromptChar = new System.Windows.Forms.Label();
            this.ckbReadOnly = new System.Windows.Forms.CheckBox();
            this.grpAction = new System.Windows.Forms.GroupBox();
            this.lblAcceptArrowKeys = new System.Windows.Forms.Label();
            this.focusPositionCombo = new System.Windows.Forms.ComboBox();
            this.lblFocusPosition = new System.Windows.Forms.Label();
            this.acceptArrowKeyCombo = new System.Windows.Forms.ComboBox();
            this.ckbExitOnLastChar = new System.Windows.Forms.CheckBox();
            this.lblDefaultActiveField = new System.Windows.Forms.Label();
            this.cmbDefaultActiveField = new System.Windows.Forms.ComboBox();
            this.grpEdit = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblClipContent = new System.Windows.Forms.Label();
            this.cmbClipContent = new System.Windows.Forms.ComboBox();
            this.lblEditMode = new System.Windows.Forms.Label();
            this.cmbEditMode = new System.Windows.Forms.ComboBox();
            this.lblAcceptsCrLf = new System.Windows.Forms.Label();
            this.cmbAcceptsCrLf = new System.Windows.Forms.ComboBox();
            this.lblAcceptsTabChar = new System.Windows.Forms.Label();
            this.cmbAcceptsTabChar = new System.Windows.Forms.ComboBox();
            this.grpValue = new System.Windows.Forms.GroupBox();
            this.multiLineEditorRecommandValue = new GrapeCity.Win.Spread.InputMan.CellType.Design.MultilineEditor();
            this.lblRecommendedValue = new System.Windows.Forms.Label();
            this.ckbShowRecommendedValue = new System.Windows.Forms.CheckBox();
            this.grpAppearance.SuspendLayout();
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
            this.grpAppearance.Controls.Add(this.ckbAutoConvert);
            this.grpAppearance.Controls.Add(this.txtPromptChar);
            this.grpAppearance.Controls.Add(this.lblPromptChar);
            this.grpAppearance.Controls.Add(this.ckbReadOnly);
            this.SetLocalizable(this.grpAppearance, true);
            this.grpAppearance.Location = new System.Drawing.Point(318, 0);
            this.grpAppearance.Name = "grpAppearance";
            this.grpAppearance.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAppearance.Size = new System.Drawing.Size(248, 126);
            this.grpAppearance.TabIndex = 2;
            this.grpAppearance.TabStop = false;
            this.grpAppearance.Text = "Appearance";
            // 
            // ckbAutoConvert
            // 
            this.ckbAutoConvert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ckbAutoConvert.AutoSize = true;
            this.SetLocalizable(this.ckbAutoConvert, true);
            this.ckbAutoConvert.Location = new System.Drawing.Point(10, 93);
            this.ckbAutoConvert.Name = "ckbAutoConvert";
            this.SetSelectedPropertyName(ckbAutoConvert, "AutoConvert");
            this.ckbAutoConvert.Size = new System.Drawing.Size(85, 17);
            this.ckbAutoConvert.TabIndex = 3;
            this.ckbAutoConvert.Text = "AutoConvert";
            // 
            // txtPromptChar
            // 
            this.txtPromptChar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPromptChar.Location = new System.Drawing.Point(10, 40);
            this.txtPromptChar.Name = "txtPromptChar";
            this.SetSelectedPropertyName(txtPromptChar, "PromptChar");
            this.txtPromptChar.Size = new System.Drawing.Size(196, 20);
            this.txtPromptChar.TabIndex = 1;
            // 
            // lblPromptChar
            // 
            this.lblPromptChar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPromptChar.AutoSize = true;
            this.SetLocalizable(this.lblPromptChar, true);
            this.lblPromptChar.Location = new System.Drawing.Point(10, 22);
            this.lblPromptChar.Name = "lblPromptChar";
            this.lblPromptChar.Size = new System.Drawing.Size(65, 13);
            this.lblPromptChar.TabIndex = 0;
            this.lblPromptChar.Text = "PromptChar:";
            // 
            // ckbReadOnly
            // 
            this.ckbReadOnly.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ckbReadOnly.AutoSize = true;
            this.SetLocalizable(this.ckbReadOnly, true);
            this.ckbReadOnly.Location = new System.Drawing.Point(10, 67);
            this.ckbReadOnly.Name = "ckbReadOnly";
            this.SetSelectedPropertyName(ckbReadOnly, "ReadOnly");
            this.ckbReadOnly.Size = new System.Drawing.Size(73, 17);
            this.ckbReadOnly.TabIndex = 2;
            this.ckbReadOnly.Text = "ReadOnly";
            // 
            // grpAction
            // 
            this.grpAction.Controls.Add(this.lblAcceptArrowKeys);
            this.grpAction.Controls.Add(this.focusPositionCombo);
            this.grpAction.Controls.Add(this.lblFocusPosition);
            this.grpAction.Controls.Add(this.acceptArrowKeyCombo);
            this.grpAction.Controls.Add(this.ckbExitOnLastChar);
            this.grpAction.Controls.Add(this.lblDefaultActiveField);
            this.grpAction.Controls.Add(this.cmbDefaultActiveField);
            this.SetLocalizable(this.grpAction, true);
            this.grpAction.Location = new System.Drawing.Point(318, 132);
            this.grpAction.Name = "grpAction";
            this.grpAction.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAction.Size = new System.Drawing.Size(248, 182);
            this.grpAction.TabIndex = 3;
            this.grpAction.TabStop = false;
            this.grpAction.Text = "Action";
            // 
            // lblAcceptArrowKeys
            // 
            this.lblAcceptArrowKeys.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
            this.focusPositionCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.focusPositionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.focusPositionCombo.FormattingEnabled = true;
            this.focusPositionCombo.Location = new System.Drawing.Point(10, 37);
            this.focusPositionCombo.Name = "focusPositionCombo";
            this.focusPositionCombo.Size = new System.Drawing.Size(196, 21);
            this.focusPositionCombo.TabIndex = 1;
            this.focusPositionCombo.SelectedIndexChanged += focusPositionCombo_SelectedIndexChanged;
            // 
            // lblFocusPosition
            // 
            this.lblFocusPosition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
            this.acceptArrowKeyCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptArrowKeyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.acceptArrowKeyCombo.Location = new System.Drawing.Point(10, 82);
            this.acceptArrowKeyCombo.Name = "acceptArrowKeyCombo";
            this.acceptArrowKeyCombo.Size = new System.Drawing.Size(196, 21);
            this.acceptArrowKeyCombo.TabIndex = 3;
            this.acceptArrowKeyCombo.SelectedIndexChanged += acceptArrowKeyCombo_SelectedIndexChanged;
            // 
            // ckbExitOnLastChar
            // 
            this.ckbExitOnLastChar.AutoSize = true;
            this.SetLocalizable(this.ckbExitOnLastChar, true);
            this.ckbExitOnLastChar.Location = new System.Drawing.Point(10, 110);
            this.ckbExitOnLastChar.Name = "ckbExitOnLastChar";
            this.SetSelectedPropertyName(ckbExitOnLastChar, "ExitOnLastChar");
            this.ckbExitOnLastChar.Size = new System.Drawing.Size(99, 17);
            this.ckbExitOnLastChar.TabIndex = 4;
            this.ckbExitOnLastChar.Text = "ExitOnLastChar";
            // 
            // lblDefaultActiveField
            // 
            this.lblDefaultActiveField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDefaultActiveField.AutoSize = true;
            this.SetLocalizable(this.lblDefaultActiveField, true);
            this.lblDefaultActiveField.Location = new System.Drawing.Point(10, 132);
            this.lblDefaultActiveField.Name = "lblDefaultActiveField";
            this.lblDefaultActiveField.Size = new System.Drawing.Size(93, 13);
            this.lblDefaultActiveField.TabIndex = 5;
            this.lblDefaultActiveField.Text = "DefaultActiveField";
            // 
            // cmbDefaultActiveField
            // 
            this.cmbDefaultActiveField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDefaultActiveField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultActiveField.FormattingEnabled = true;
            this.cmbDefaultActiveField.Location = new System.Drawing.Point(10, 150);
            this.cmbDefaultActiveField.Name = "cmbDefaultActiveField";
            this.cmbDefaultActiveField.Size = new System.Drawing.Size(196, 21);
            this.cmbDefaultActiveField.TabIndex = 6;
            this.cmbDefaultActiveField.SelectedIndexChanged += cmbDefaultActiveField_SelectedIndexChanged;
            // 
            // grpEdit
            // 
            this.grpEdit.Controls.Add(this.tableLayoutPanel1);
            this.SetLocalizable(this.grpEdit, true);
            this.grpEdit.Location = new System.Drawing.Point(0, 78);
            this.grpEdit.Name = "grpEdit";
            this.grpEdit.Padding = new System.Windows.Forms.Padding(10, 8, 10, 10);
            this.grpEdit.Size = new System.Drawing.Size(312, 236);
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
            this.tableLayoutPanel1.Controls.Add(this.lblAcceptsTabChar, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.cmbAcceptsTabChar, 0, 7);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 21);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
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
            this.lblClipContent.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbClipContent
            // 
            this.cmbClipContent.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbClipContent.FormattingEnabled = true;
            this.cmbClipContent.Location = new System.Drawing.Point(3, 21);
            this.cmbClipContent.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbClipContent.Name = "cmbClipContent";
            this.SetSelectedPropertyName(cmbClipContent, "ClipContent");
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
            this.lblEditMode.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbEditMode
            // 
            this.cmbEditMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbEditMode.FormattingEnabled = true;
            this.cmbEditMode.Location = new System.Drawing.Point(3, 71);
            this.cmbEditMode.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbEditMode.Name = "cmbEditMode";
            this.SetSelectedPropertyName(cmbEditMode, "EditMode");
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
            this.lblAcceptsCrLf.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbAcceptsCrLf
            // 
            this.cmbAcceptsCrLf.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbAcceptsCrLf.FormattingEnabled = true;
            this.cmbAcceptsCrLf.Location = new System.Drawing.Point(3, 124);
            this.cmbAcceptsCrLf.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbAcceptsCrLf.Name = "cmbAcceptsCrLf";
            this.SetSelectedPropertyName(cmbAcceptsCrLf, "AcceptsCrLf");
            this.cmbAcceptsCrLf.Size = new System.Drawing.Size(276, 21);
            this.cmbAcceptsCrLf.TabIndex = 5;
            // 
            // lblAcceptsTabChar
            // 
            this.lblAcceptsTabChar.AutoSize = true;
            this.lblAcceptsTabChar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblAcceptsTabChar, true);
            this.lblAcceptsTabChar.Location = new System.Drawing.Point(0, 160);
            this.lblAcceptsTabChar.Margin = new System.Windows.Forms.Padding(0);
            this.lblAcceptsTabChar.Name = "lblAcceptsTabChar";
            this.lblAcceptsTabChar.Size = new System.Drawing.Size(292, 13);
            this.lblAcceptsTabChar.TabIndex = 4;
            this.lblAcceptsTabChar.Text = "AcceptsTabChar";
            this.lblAcceptsTabChar.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbAcceptsTabChar
            // 
            this.cmbAcceptsTabChar.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbAcceptsTabChar.FormattingEnabled = true;
            this.cmbAcceptsTabChar.Location = new System.Drawing.Point(3, 176);
            this.cmbAcceptsTabChar.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbAcceptsTabChar.Name = "cmbAcceptsTabChar";
            this.SetSelectedPropertyName(cmbAcceptsTabChar, "AcceptsTabChar");
            this.cmbAcceptsTabChar.Size = new System.Drawing.Size(276, 21);
            this.cmbAcceptsTabChar.TabIndex = 5;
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
            this.multiLineEditorRecommandValue.ValueChanged += multiLineEditorRecommandValue_ValueChanged;
            this.multiLineEditorRecommandValue.Enter += multiLineEditorRecommandValue_Enter;
            this.multiLineEditorRecommandValue.Leave += multiLineEditorRecommandValue_Leave;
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
            this.ckbShowRecommendedValue.AutoSize = true;
            this.SetLocalizable(this.ckbShowRecommendedValue, true);
            this.ckbShowRecommendedValue.Location = new System.Drawing.Point(152, 24);
            this.ckbShowRecommendedValue.Name = "ckbShowRecommendedValue";
            this.SetSelectedPropertyName(ckbShowRecommendedValue, "ShowRecommendedValue");
            this.ckbShowRecommendedValue.Size = new System.Drawing.Size(152, 17);
            this.ckbShowRecommendedValue.TabIndex = 2;
            this.ckbShowRecommendedValue.Text = "ShowRecommendedValue";
            this.ckbShowRecommendedValue.UseVisualStyleBackColor = true;
            // 
            // MaskCellTypeGeneralPage
            // 
            this.Controls.Add(this.grpValue);
            this.Controls.Add(this.grpAction);
            this.Controls.Add(this.grpAppearance);
            this.Controls.Add(this.grpEdit);
            this.Name = "MaskCellTypeGeneralPage";
            this.grpAppearance.ResumeLayout(false);
            this.grpAppearance.PerformLayout();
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

        /// <summary>
        /// Disposes the component container only on an explicit dispose, then defers to the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Designer
        public MaskCellTypeGeneralPage() {
            this.InitializeComponent();
            // Docking is set after InitializeComponent, so the page fills whatever host it is
            // placed in.
            this.Dock = DockStyle.Fill;
        }
        private System.Windows.Forms.GroupBox grpAppearance;
        private System.Windows.Forms.TextBox txtPromptChar;
        private System.Windows.Forms.Label lblPromptChar;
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
        private System.Windows.Forms.Label lblAcceptsTabChar;
        private System.Windows.Forms.ComboBox cmbAcceptsTabChar;
        private System.Windows.Forms.CheckBox ckbAutoConvert;
        private System.Windows.Forms.Label lblAcceptArrowKeys;
        private System.Windows.Forms.Label lblDefaultActiveField;
        private System.Windows.Forms.ComboBox cmbDefaultActiveField;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the editor's value from the moment it gained focus, so Leave can restore it after
        /// a rejected edit.
        /// </summary>
        private string _cachedRecommendedValue;
        protected override void OnLoad(EventArgs e) {
            var gcMaskCellType = this.EditComponent as GcMaskCellType;
            if (gcMaskCellType != null) {
                // Removing the handler before adding it keeps repeated loads from subscribing
                // twice.
                gcMaskCellType.Fields.CollectionChanged -= Fields_CollectionChanged;
                gcMaskCellType.Fields.CollectionChanged += Fields_CollectionChanged;
                if (gcMaskCellType.RecommendedValue != null) {
                    multiLineEditorRecommandValue.Value = gcMaskCellType.RecommendedValue;
                }
            }
            SycDefaultActiveField();
            base.OnLoad(e);
        }
        /// <summary>
        /// Changing the fields rebuilds the default-field list and clears the recommended value,
        /// because the old value was checked against the old mask. Calling the ValueChanged handler
        /// directly pushes the empty value through to the cell type.
        /// </summary>
        private void Fields_CollectionChanged(object sender, CollectionChangeEventArgs e) {
            SycDefaultActiveField();
            multiLineEditorRecommandValue.Value = "";
            this._cachedRecommendedValue = "";
            multiLineEditorRecommandValue_ValueChanged(null, new EventArgs());
        }
        /// <summary>
        /// Item text has the form "index:TypeName". For example, "2:MaskNumericFieldInfo" splits to
        /// "2", and Fields[2] becomes the default. The index is parsed from the text rather than
        /// taken from SelectedIndex, because literal fields are left out of the list, so list
        /// positions differ from Fields positions.
        /// </summary>
        private void cmbDefaultActiveField_SelectedIndexChanged(object sender, EventArgs e) {
            var gcMaskCellType = this.EditComponent as GcMaskCellType;
            if (gcMaskCellType != null) {
                // Position 0 is the localized "None" entry added by SycDefaultActiveField.
                if (cmbDefaultActiveField.SelectedIndex == 0) {
                    gcMaskCellType.DefaultActiveField = null;
                }
                var splits = cmbDefaultActiveField.SelectedItem.ToString().Split(new char[] { ':' });
                int index;
                if (splits != null && splits.Length > 0 && int.TryParse(splits[0], out index)) {
                    gcMaskCellType.DefaultActiveField = gcMaskCellType.Fields[index];
                }
            }
        }
        /// <summary>
        /// Rebuilds the list as "None" plus one "index:TypeName" entry per non-null, non-literal
        /// field. It then selects the current default by the same text format, or "None" when there
        /// is no default.
        /// </summary>
        private void SycDefaultActiveField() {
            var gcMaskCellType = this.EditComponent as GcMaskCellType;
            this.cmbDefaultActiveField.Items.Clear();
            this.cmbDefaultActiveField.Text = string.Empty;
            if (gcMaskCellType != null) {
                cmbDefaultActiveField.Items.Add(SR.GetString("DefaultActiveField.None"));
                for (int index = 0; index < gcMaskCellType.Fields.Count; index++) {
                    var item = gcMaskCellType.Fields[index];
                    if (item != null && !(item is MaskLiteralFieldInfo)) {
                        cmbDefaultActiveField.Items.Add(string.Format("{0}:{1}", index, item.GetType().Name));
                    }
                }
                if (gcMaskCellType.DefaultActiveField != null) {
                    var index = gcMaskCellType.Fields.IndexOf(gcMaskCellType.DefaultActiveField);
                    this.cmbDefaultActiveField.Text = string.Format("{0}:{1}", index, gcMaskCellType.DefaultActiveField.GetType().Name);
                } else {
                    this.cmbDefaultActiveField.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Caches the value on entry, so a failed edit can be undone on Leave.
        /// </summary>
        private void multiLineEditorRecommandValue_Enter(object sender, EventArgs e) {
            if (this.multiLineEditorRecommandValue.Value == null)
                this._cachedRecommendedValue = null;
            else
                this._cachedRecommendedValue = (string)this.multiLineEditorRecommandValue.Value;
        }
        /// <summary>
        /// An error text left by ValueChanged means the helper rejected the value, so the cached
        /// value is put back and the error is cleared.
        /// </summary>
        private void multiLineEditorRecommandValue_Leave(object sender, EventArgs e) {
            if (!string.IsNullOrEmpty(ErrorProvider.GetError(this.multiLineEditorRecommandValue))) {
                this.multiLineEditorRecommandValue.Value = this._cachedRecommendedValue;
                ErrorProvider.SetError(this.multiLineEditorRecommandValue, string.Empty);
            }
        }
        /// <summary>
        /// The editor's value is assigned to the paint helper first, and the cell type receives the
        /// value read back from the helper. If the helper throws, the exception message is shown on
        /// the ErrorProvider and the cell type keeps its previous value.
        /// </summary>
        private void multiLineEditorRecommandValue_ValueChanged(object sender, EventArgs e) {
            var cellType = this.EditComponent as GcMaskCellType;
            var helper = cellType.GetGcPaintHelper() as GcMaskEditingControl;
            if (cellType != null) {
                ErrorProvider.SetError(this.multiLineEditorRecommandValue, string.Empty);
                try {
                    helper.RecommendedValue = this.multiLineEditorRecommandValue.Value as string;
                    cellType.RecommendedValue = helper.RecommendedValue;
                } catch (Exception ex) {
                    ErrorProvider.SetError(this.multiLineEditorRecommandValue, ex.Message);
                }
            }
        }
        /// <summary>
        /// The combo holds only names from Enum.GetNames, so Enum.Parse maps the text back to the
        /// matching FieldsEditorFocusCursorPosition value.
        /// </summary>
        private void focusPositionCombo_SelectedIndexChanged(object sender, EventArgs e) {
            (this.EditComponent as GcMaskCellType).FocusPosition = (FieldsEditorFocusCursorPosition)Enum.Parse(typeof(FieldsEditorFocusCursorPosition), this.focusPositionCombo.Text);
        }
        /// <summary>
        /// Same pattern as above, for the AcceptsArrowKeys enum.
        /// </summary>
        private void acceptArrowKeyCombo_SelectedIndexChanged(object sender, EventArgs e) {
            (this.EditComponent as GcMaskCellType).AcceptsArrowKeys = (AcceptsArrowKeys)Enum.Parse(typeof(AcceptsArrowKeys), this.acceptArrowKeyCombo.Text);
        }

        /// <summary>
        /// Adds nothing beyond the base class's handling.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
        }
    }
}
