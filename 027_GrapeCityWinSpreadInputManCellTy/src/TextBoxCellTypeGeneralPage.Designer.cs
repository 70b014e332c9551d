namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    using GrapeCity.Win.Spread.InputMan.CellType;

    partial class TextBoxCellTypeGeneralPage
    {
        private System.Windows.Forms.GroupBox grpText;
        private System.Windows.Forms.GroupBox grpAppearance;
        private System.Windows.Forms.CheckBox ckbReadOnly;
        private System.Windows.Forms.GroupBox grpAction;
        private System.Windows.Forms.CheckBox ckbExitOnLastChar;
        private System.Windows.Forms.GroupBox grpEdit;
        private System.Windows.Forms.CheckBox ckbAutoConvert;
        private System.Windows.Forms.Label lblEditMode;
        private System.Windows.Forms.ComboBox cmbEditMode;
        private System.Windows.Forms.Label lblMaxLength;
        private System.Windows.Forms.Label lblFocusPosition;
        private NumberEditor numberEditorMaxLength;
        private System.Windows.Forms.CheckBox ckbUseSystemPasswordChar;
        private System.Windows.Forms.Label lblPasswordChar;
        private System.Windows.Forms.ComboBox cmbMaxLengthUnit;
        private System.Windows.Forms.Label lblMaxLengthUnit;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton1;
        private MultilineEditor multilineEditorRecommendedValue;
        private System.Windows.Forms.Label lblRecommendedValue;
        private System.Windows.Forms.CheckBox ckbShowRecommendedValue;
        private System.Windows.Forms.ComboBox cmbAcceptsCrLf;
        private System.Windows.Forms.Label lblAcceptsCrLf;
        private System.Windows.Forms.ComboBox focusPositionCombo;
        private System.Windows.Forms.ComboBox acceptArrowKeyCombo;
        private System.Windows.Forms.Label lblAcceptArrowKeys;
        private MultilineEditor multilineEditor1;

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.spinButton1 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.grpText = new System.Windows.Forms.GroupBox();
            this.ckbShowRecommendedValue = new System.Windows.Forms.CheckBox();
            this.lblRecommendedValue = new System.Windows.Forms.Label();
            this.multilineEditorRecommendedValue = new MultilineEditor();
            this.grpAppearance = new System.Windows.Forms.GroupBox();
            this.multilineEditor1 = new MultilineEditor();
            this.ckbUseSystemPasswordChar = new System.Windows.Forms.CheckBox();
            this.lblPasswordChar = new System.Windows.Forms.Label();
            this.ckbReadOnly = new System.Windows.Forms.CheckBox();
            this.grpAction = new System.Windows.Forms.GroupBox();
            this.lblAcceptArrowKeys = new System.Windows.Forms.Label();
            this.focusPositionCombo = new System.Windows.Forms.ComboBox();
            this.lblFocusPosition = new System.Windows.Forms.Label();
            this.acceptArrowKeyCombo = new System.Windows.Forms.ComboBox();
            this.ckbExitOnLastChar = new System.Windows.Forms.CheckBox();
            this.grpEdit = new System.Windows.Forms.GroupBox();
            this.cmbAcceptsCrLf = new System.Windows.Forms.ComboBox();
            this.lblAcceptsCrLf = new System.Windows.Forms.Label();
            this.cmbMaxLengthUnit = new System.Windows.Forms.ComboBox();
            this.lblMaxLengthUnit = new System.Windows.Forms.Label();
            this.numberEditorMaxLength = new NumberEditor();
            this.ckbAutoConvert = new System.Windows.Forms.CheckBox();
            this.lblEditMode = new System.Windows.Forms.Label();
            this.cmbEditMode = new System.Windows.Forms.ComboBox();
            this.lblMaxLength = new System.Windows.Forms.Label();
            this.grpText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multilineEditorRecommendedValue)).BeginInit();
            this.grpAppearance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multilineEditor1)).BeginInit();
            this.grpAction.SuspendLayout();
            this.grpEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numberEditorMaxLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // spinButton1
            // 
            this.spinButton1.Name = "spinButton1";
            // 
            // grpText
            // 
            this.grpText.Controls.Add(this.ckbShowRecommendedValue);
            this.grpText.Controls.Add(this.lblRecommendedValue);
            this.grpText.Controls.Add(this.multilineEditorRecommendedValue);
            this.SetLocalizable(this.grpText, true);
            this.grpText.Location = new System.Drawing.Point(0, 1);
            this.grpText.Name = "grpText";
            this.grpText.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpText.Size = new System.Drawing.Size(287, 69);
            this.grpText.TabIndex = 0;
            this.grpText.TabStop = false;
            this.grpText.Text = "Text";
            // 
            // ckbShowRecommendedValue
            // 
            this.ckbShowRecommendedValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ckbShowRecommendedValue.AutoSize = true;
            this.SetLocalizable(this.ckbShowRecommendedValue, true);
            this.ckbShowRecommendedValue.Location = new System.Drawing.Point(115, 39);
            this.ckbShowRecommendedValue.Name = "ckbShowRecommendedValue";
            this.SetSelectedPropertyName(this.ckbShowRecommendedValue, "ShowRecommendedValue");
            this.ckbShowRecommendedValue.Size = new System.Drawing.Size(152, 17);
            this.ckbShowRecommendedValue.TabIndex = 2;
            this.ckbShowRecommendedValue.Text = "ShowRecommendedValue";
            // 
            // lblRecommendedValue
            // 
            this.lblRecommendedValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRecommendedValue.AutoSize = true;
            this.SetLocalizable(this.lblRecommendedValue, true);
            this.lblRecommendedValue.Location = new System.Drawing.Point(4, 22);
            this.lblRecommendedValue.Name = "lblRecommendedValue";
            this.lblRecommendedValue.Size = new System.Drawing.Size(106, 13);
            this.lblRecommendedValue.TabIndex = 3;
            this.lblRecommendedValue.Text = "RecommendedValue";
            // 
            // multilineEditorRecommendedValue
            // 
            this.multilineEditorRecommendedValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // multilineEditorRecommendedValue.DropDown
            // 
            this.multilineEditorRecommendedValue.DropDown.AllowDrop = false;
            this.multilineEditorRecommendedValue.Location = new System.Drawing.Point(7, 39);
            this.multilineEditorRecommendedValue.MaxLineCount = 1;
            this.multilineEditorRecommendedValue.Multiline = true;
            this.multilineEditorRecommendedValue.Name = "multilineEditorRecommendedValue";
            this.multilineEditorRecommendedValue.Size = new System.Drawing.Size(100, 21);
            this.multilineEditorRecommendedValue.TabIndex = 4;
            this.multilineEditorRecommendedValue.TextChanged += new System.EventHandler(this.txtBoxRecommendedValue_TextChanged);
            this.multilineEditorRecommendedValue.Enter += new System.EventHandler(this.txtBoxRecommendedValue_Enter);
            this.multilineEditorRecommendedValue.Leave += new System.EventHandler(this.txtBoxRecommendedValue_Leave);
            // 
            // grpAppearance
            // 
            this.grpAppearance.Controls.Add(this.multilineEditor1);
            this.grpAppearance.Controls.Add(this.ckbUseSystemPasswordChar);
            this.grpAppearance.Controls.Add(this.lblPasswordChar);
            this.grpAppearance.Controls.Add(this.ckbReadOnly);
            this.SetLocalizable(this.grpAppearance, true);
            this.grpAppearance.Location = new System.Drawing.Point(293, 0);
            this.grpAppearance.Name = "grpAppearance";
            this.grpAppearance.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAppearance.Size = new System.Drawing.Size(250, 112);
            this.grpAppearance.TabIndex = 2;
            this.grpAppearance.TabStop = false;
            this.grpAppearance.Text = "Appearance";
            // 
            // multilineEditor1
            // 
            this.multilineEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // multilineEditor1.DropDown
            // 
            this.multilineEditor1.DropDown.AllowDrop = false;
            this.multilineEditor1.Location = new System.Drawing.Point(13, 39);
            this.multilineEditor1.Name = "multilineEditor1";
            this.SetSelectedPropertyName(this.multilineEditor1, "PasswordChar");
            this.multilineEditor1.Size = new System.Drawing.Size(218, 20);
            this.multilineEditor1.TabIndex = 1;
            // 
            // ckbUseSystemPasswordChar
            // 
            this.ckbUseSystemPasswordChar.AutoSize = true;
            this.SetLocalizable(this.ckbUseSystemPasswordChar, true);
            this.ckbUseSystemPasswordChar.Location = new System.Drawing.Point(13, 65);
            this.ckbUseSystemPasswordChar.Name = "ckbUseSystemPasswordChar";
            this.SetSelectedPropertyName(this.ckbUseSystemPasswordChar, "UseSystemPasswordChar");
            this.ckbUseSystemPasswordChar.Size = new System.Drawing.Size(147, 17);
            this.ckbUseSystemPasswordChar.TabIndex = 2;
            this.ckbUseSystemPasswordChar.Text = "UseSystemPasswordChar\r\n";
            this.ckbUseSystemPasswordChar.UseVisualStyleBackColor = true;
            // 
            // lblPasswordChar
            // 
            this.lblPasswordChar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPasswordChar.AutoSize = true;
            this.SetLocalizable(this.lblPasswordChar, true);
            this.lblPasswordChar.Location = new System.Drawing.Point(10, 23);
            this.lblPasswordChar.Name = "lblPasswordChar";
            this.lblPasswordChar.Size = new System.Drawing.Size(75, 13);
            this.lblPasswordChar.TabIndex = 0;
            this.lblPasswordChar.Text = "PasswordChar";
            // 
            // ckbReadOnly
            // 
            this.ckbReadOnly.AutoSize = true;
            this.SetLocalizable(this.ckbReadOnly, true);
            this.ckbReadOnly.Location = new System.Drawing.Point(13, 88);
            this.ckbReadOnly.Name = "ckbReadOnly";
            this.SetSelectedPropertyName(this.ckbReadOnly, "ReadOnly");
            this.ckbReadOnly.Size = new System.Drawing.Size(73, 17);
            this.ckbReadOnly.TabIndex = 3;
            this.ckbReadOnly.Text = "ReadOnly";
            // 
            // grpAction
            // 
            this.grpAction.Controls.Add(this.lblAcceptArrowKeys);
            this.grpAction.Controls.Add(this.focusPositionCombo);
            this.grpAction.Controls.Add(this.lblFocusPosition);
            this.grpAction.Controls.Add(this.acceptArrowKeyCombo);
            this.grpAction.Controls.Add(this.ckbExitOnLastChar);
            this.SetLocalizable(this.grpAction, true);
            this.grpAction.Location = new System.Drawing.Point(293, 118);
            this.grpAction.Name = "grpAction";
            this.grpAction.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAction.Size = new System.Drawing.Size(250, 143);
            this.grpAction.TabIndex = 3;
            this.grpAction.TabStop = false;
            this.grpAction.Text = "Action";
            // 
            // lblAcceptArrowKeys
            // 
            this.lblAcceptArrowKeys.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAcceptArrowKeys.AutoSize = true;
            this.lblAcceptArrowKeys.Location = new System.Drawing.Point(10, 67);
            this.lblAcceptArrowKeys.Name = "lblAcceptArrowKeys";
            this.lblAcceptArrowKeys.Size = new System.Drawing.Size(94, 13);
            this.lblAcceptArrowKeys.TabIndex = 5;
            this.lblAcceptArrowKeys.Text = "AcceptArrowKeys:";
            // 
            // focusPositionCombo
            // 
            this.focusPositionCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.focusPositionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.focusPositionCombo.FormattingEnabled = true;
            this.focusPositionCombo.Location = new System.Drawing.Point(13, 40);
            this.focusPositionCombo.Name = "focusPositionCombo";
            this.focusPositionCombo.Size = new System.Drawing.Size(218, 21);
            this.focusPositionCombo.TabIndex = 1;
            this.focusPositionCombo.SelectedIndexChanged += new System.EventHandler(this.focusPositionCombo_SelectedIndexChanged);
            // 
            // lblFocusPosition
            // 
            this.lblFocusPosition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFocusPosition.AutoSize = true;
            this.lblFocusPosition.Location = new System.Drawing.Point(10, 23);
            this.lblFocusPosition.Name = "lblFocusPosition";
            this.lblFocusPosition.Size = new System.Drawing.Size(76, 13);
            this.lblFocusPosition.TabIndex = 0;
            this.lblFocusPosition.Text = "FocusPosition:";
            // 
            // acceptArrowKeyCombo
            // 
            this.acceptArrowKeyCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptArrowKeyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.acceptArrowKeyCombo.Location = new System.Drawing.Point(13, 86);
            this.acceptArrowKeyCombo.Name = "acceptArrowKeyCombo";
            this.acceptArrowKeyCombo.Size = new System.Drawing.Size(218, 21);
            this.acceptArrowKeyCombo.TabIndex = 2;
            this.acceptArrowKeyCombo.SelectedIndexChanged += new System.EventHandler(this.acceptArrowKeyCombo_SelectedIndexChanged);
            // 
            // ckbExitOnLastChar
            // 
            this.ckbExitOnLastChar.AutoSize = true;
            this.SetLocalizable(this.ckbExitOnLastChar, true);
            this.ckbExitOnLastChar.Location = new System.Drawing.Point(13, 113);
            this.ckbExitOnLastChar.Name = "ckbExitOnLastChar";
            this.SetSelectedPropertyName(this.ckbExitOnLastChar, "ExitOnLastChar");
            this.ckbExitOnLastChar.Size = new System.Drawing.Size(99, 17);
            this.ckbExitOnLastChar.TabIndex = 4;
            this.ckbExitOnLastChar.Text = "ExitOnLastChar";
            // 
            // grpEdit
            // 
            this.grpEdit.Controls.Add(this.cmbAcceptsCrLf);
            this.grpEdit.Controls.Add(this.lblAcceptsCrLf);
            this.grpEdit.Controls.Add(this.cmbMaxLengthUnit);
            this.grpEdit.Controls.Add(this.lblMaxLengthUnit);
            this.grpEdit.Controls.Add(this.numberEditorMaxLength);
            this.grpEdit.Controls.Add(this.ckbAutoConvert);
            this.grpEdit.Controls.Add(this.lblEditMode);
            this.grpEdit.Controls.Add(this.cmbEditMode);
            this.grpEdit.Controls.Add(this.lblMaxLength);
            this.SetLocalizable(this.grpEdit, true);
            this.grpEdit.Location = new System.Drawing.Point(0, 76);
            this.grpEdit.Name = "grpEdit";
            this.grpEdit.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpEdit.Size = new System.Drawing.Size(287, 222);
            this.grpEdit.TabIndex = 1;
            this.grpEdit.TabStop = false;
            this.grpEdit.Text = "Edit";
            // 
            // cmbAcceptsCrLf
            // 
            this.cmbAcceptsCrLf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbAcceptsCrLf.FormattingEnabled = true;
            this.cmbAcceptsCrLf.Items.AddRange(new object[] {
            "NoControl"});
            this.cmbAcceptsCrLf.Location = new System.Drawing.Point(12, 82);
            this.cmbAcceptsCrLf.Name = "cmbAcceptsCrLf";
            this.SetSelectedPropertyName(this.cmbAcceptsCrLf, "AcceptsCrLf");
            this.cmbAcceptsCrLf.Size = new System.Drawing.Size(252, 21);
            this.cmbAcceptsCrLf.TabIndex = 5;
            // 
            // lblAcceptsCrLf
            // 
            this.lblAcceptsCrLf.AutoSize = true;
            this.SetLocalizable(this.lblAcceptsCrLf, true);
            this.lblAcceptsCrLf.Location = new System.Drawing.Point(9, 66);
            this.lblAcceptsCrLf.Name = "lblAcceptsCrLf";
            this.lblAcceptsCrLf.Size = new System.Drawing.Size(65, 13);
            this.lblAcceptsCrLf.TabIndex = 4;
            this.lblAcceptsCrLf.Text = "AcceptsCrLf";
            // 
            // cmbMaxLengthUnit
            // 
            this.cmbMaxLengthUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbMaxLengthUnit.FormattingEnabled = true;
            this.cmbMaxLengthUnit.Location = new System.Drawing.Point(12, 164);
            this.cmbMaxLengthUnit.Name = "cmbMaxLengthUnit";
            this.SetSelectedPropertyName(this.cmbMaxLengthUnit, "MaxLengthUnit");
            this.cmbMaxLengthUnit.Size = new System.Drawing.Size(252, 21);
            this.cmbMaxLengthUnit.TabIndex = 9;
            // 
            // lblMaxLengthUnit
            // 
            this.lblMaxLengthUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMaxLengthUnit.AutoSize = true;
            this.SetLocalizable(this.lblMaxLengthUnit, true);
            this.lblMaxLengthUnit.Location = new System.Drawing.Point(9, 148);
            this.lblMaxLengthUnit.Name = "lblMaxLengthUnit";
            this.lblMaxLengthUnit.Size = new System.Drawing.Size(79, 13);
            this.lblMaxLengthUnit.TabIndex = 8;
            this.lblMaxLengthUnit.Text = "MaxLengthUnit";
            // 
            // numberEditorMaxLength
            // 
            this.numberEditorMaxLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // numberEditorMaxLength.DropDown
            // 
            this.numberEditorMaxLength.DropDown.AllowDrop = false;
            this.numberEditorMaxLength.Fields.DecimalPart.MaxDigits = 0;
            this.numberEditorMaxLength.Fields.IntegerPart.MaxDigits = 9;
            this.numberEditorMaxLength.Fields.IntegerPart.MinDigits = 1;
            this.numberEditorMaxLength.Location = new System.Drawing.Point(12, 123);
            this.numberEditorMaxLength.Name = "numberEditorMaxLength";
            // 
            // numberEditorMaxLength.PopUpCalculator
            // 
            this.numberEditorMaxLength.PopUpCalculator.AllowPopUp = false;
            this.SetSelectedPropertyName(this.numberEditorMaxLength, "MaxLength");
            this.numberEditorMaxLength.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton1});
            this.numberEditorMaxLength.Size = new System.Drawing.Size(252, 21);
            this.numberEditorMaxLength.TabIndex = 7;
            this.numberEditorMaxLength.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
            this.numberEditorMaxLength.ValueChanged += new System.EventHandler(this.numberEditorMaxLength_ValueChanged);
            // 
            // ckbAutoConvert
            // 
            this.ckbAutoConvert.AutoSize = true;
            this.SetLocalizable(this.ckbAutoConvert, true);
            this.ckbAutoConvert.Location = new System.Drawing.Point(12, 194);
            this.ckbAutoConvert.Name = "ckbAutoConvert";
            this.SetSelectedPropertyName(this.ckbAutoConvert, "AutoConvert");
            this.ckbAutoConvert.Size = new System.Drawing.Size(85, 17);
            this.ckbAutoConvert.TabIndex = 10;
            this.ckbAutoConvert.Text = "AutoConvert";
            // 
            // lblEditMode
            // 
            this.lblEditMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblEditMode.AutoSize = true;
            this.SetLocalizable(this.lblEditMode, true);
            this.lblEditMode.Location = new System.Drawing.Point(9, 23);
            this.lblEditMode.Name = "lblEditMode";
            this.lblEditMode.Size = new System.Drawing.Size(55, 13);
            this.lblEditMode.TabIndex = 0;
            this.lblEditMode.Text = "EditMode:";
            // 
            // cmbEditMode
            // 
            this.cmbEditMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbEditMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEditMode.FormattingEnabled = true;
            this.cmbEditMode.Location = new System.Drawing.Point(12, 39);
            this.cmbEditMode.Name = "cmbEditMode";
            this.SetSelectedPropertyName(this.cmbEditMode, "EditMode");
            this.cmbEditMode.Size = new System.Drawing.Size(252, 21);
            this.cmbEditMode.TabIndex = 1;
            // 
            // lblMaxLength
            // 
            this.lblMaxLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMaxLength.AutoSize = true;
            this.SetLocalizable(this.lblMaxLength, true);
            this.lblMaxLength.Location = new System.Drawing.Point(9, 107);
            this.lblMaxLength.Name = "lblMaxLength";
            this.lblMaxLength.Size = new System.Drawing.Size(63, 13);
            this.lblMaxLength.TabIndex = 6;
            this.lblMaxLength.Text = "MaxLength:";
            // 
            // TextBoxCellTypeGeneralPage
            // 
            this.Controls.Add(this.grpText);
            this.Controls.Add(this.grpAppearance);
            this.Controls.Add(this.grpAction);
            this.Controls.Add(this.grpEdit);
            this.Name = "TextBoxCellTypeGeneralPage";
            this.grpText.ResumeLayout(false);
            this.grpText.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multilineEditorRecommendedValue)).EndInit();
            this.grpAppearance.ResumeLayout(false);
            this.grpAppearance.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multilineEditor1)).EndInit();
            this.grpAction.ResumeLayout(false);
            this.grpAction.PerformLayout();
            this.grpEdit.ResumeLayout(false);
            this.grpEdit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numberEditorMaxLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region メソッド

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region メンバー変数
        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
