namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class ComboBoxCellTypeGeneralPage
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.spinButton1 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.grpText = new System.Windows.Forms.GroupBox();
            this.ckbShowRecommendedValue = new System.Windows.Forms.CheckBox();
            this.lblRecommendedValue = new System.Windows.Forms.Label();
            this.multilineEditorRecommendedValue = new GrapeCity.Win.Spread.InputMan.CellType.Design.MultilineEditor();
            this.grpAppearance = new System.Windows.Forms.GroupBox();
            this.multilineEditorEllipsisString = new GrapeCity.Win.Spread.InputMan.CellType.Design.MultilineEditor();
            this.lblEllipsisString = new System.Windows.Forms.Label();
            this.cmbEllipsis = new System.Windows.Forms.ComboBox();
            this.lblEllipsis = new System.Windows.Forms.Label();
            this.cmbDropDownStyle = new System.Windows.Forms.ComboBox();
            this.lblDropDownStyle = new System.Windows.Forms.Label();
            this.ckbReadOnly = new System.Windows.Forms.CheckBox();
            this.ckbAutoConvert = new System.Windows.Forms.CheckBox();
            this.ckbAutoSelect = new System.Windows.Forms.CheckBox();
            this.grpAction = new System.Windows.Forms.GroupBox();
            this.lblAcceptArrowKeys = new System.Windows.Forms.Label();
            this.focusPositionCombo = new System.Windows.Forms.ComboBox();
            this.lblFocusPosition = new System.Windows.Forms.Label();
            this.acceptArrowKeyCombo = new System.Windows.Forms.ComboBox();
            this.ckbExitOnLastChar = new System.Windows.Forms.CheckBox();
            this.grpEdit = new System.Windows.Forms.GroupBox();
            this.cmbAcceptsCrLf = new System.Windows.Forms.ComboBox();
            this.lblAcceptsCrLf = new System.Windows.Forms.Label();
            this.cmbAcceptsTabChar = new System.Windows.Forms.ComboBox();
            this.lblAcceptsTabChar = new System.Windows.Forms.Label();
            this.cmbMaxLengthUnit = new System.Windows.Forms.ComboBox();
            this.lblMaxLengthUnit = new System.Windows.Forms.Label();
            this.numberEditorMaxLength = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
            this.lblEditMode = new System.Windows.Forms.Label();
            this.cmbEditMode = new System.Windows.Forms.ComboBox();
            this.lblMaxLength = new System.Windows.Forms.Label();
            this.grpText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multilineEditorRecommendedValue)).BeginInit();
            this.grpAppearance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multilineEditorEllipsisString)).BeginInit();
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
            SetLocalizable(this.grpText, true);
            this.grpText.Location = new System.Drawing.Point(0, 1);
            this.grpText.Name = "grpText";
            this.grpText.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpText.Size = new System.Drawing.Size(287, 69);
            this.grpText.TabIndex = 1;
            this.grpText.TabStop = false;
            this.grpText.Text = "Text";
            // 
            // ckbShowRecommendedValue
            // 
            this.ckbShowRecommendedValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ckbShowRecommendedValue.AutoSize = true;
            SetLocalizable(this.ckbShowRecommendedValue, true);
            this.ckbShowRecommendedValue.Location = new System.Drawing.Point(115, 39);
            this.ckbShowRecommendedValue.Name = "ckbShowRecommendedValue";
            SetSelectedPropertyName(this.ckbShowRecommendedValue, "ShowRecommendedValue");
            this.ckbShowRecommendedValue.Size = new System.Drawing.Size(152, 17);
            this.ckbShowRecommendedValue.TabIndex = 2;
            this.ckbShowRecommendedValue.Text = "ShowRecommendedValue";
            // 
            // lblRecommendedValue
            // 
            this.lblRecommendedValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRecommendedValue.AutoSize = true;
            SetLocalizable(this.lblRecommendedValue, true);
            this.lblRecommendedValue.Location = new System.Drawing.Point(4, 22);
            this.lblRecommendedValue.Name = "lblRecommendedValue";
            this.lblRecommendedValue.Size = new System.Drawing.Size(106, 13);
            this.lblRecommendedValue.TabIndex = 3;
            this.lblRecommendedValue.Text = "RecommendedValue";
            // 
            // multilineEditorRecommendedValue
            // 
            this.multilineEditorRecommendedValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.multilineEditorRecommendedValue.DropDown.AllowDrop = false;
            this.multilineEditorRecommendedValue.Location = new System.Drawing.Point(7, 39);
            this.multilineEditorRecommendedValue.MaxLineCount = 1;
            this.multilineEditorRecommendedValue.Multiline = true;
            this.multilineEditorRecommendedValue.Name = "multilineEditorRecommendedValue";
            this.multilineEditorRecommendedValue.Size = new System.Drawing.Size(100, 21);
            this.multilineEditorRecommendedValue.TabIndex = 1;
            this.multilineEditorRecommendedValue.TextChanged += new System.EventHandler(this.txtBoxRecommendedValue_TextChanged);
            this.multilineEditorRecommendedValue.Enter += new System.EventHandler(this.txtBoxRecommendedValue_Enter);
            this.multilineEditorRecommendedValue.Leave += new System.EventHandler(this.txtBoxRecommendedValue_Leave);
            // 
            // grpAppearance
            // 
            this.grpAppearance.Controls.Add(this.multilineEditorEllipsisString);
            this.grpAppearance.Controls.Add(this.lblEllipsisString);
            this.grpAppearance.Controls.Add(this.cmbEllipsis);
            this.grpAppearance.Controls.Add(this.lblEllipsis);
            this.grpAppearance.Controls.Add(this.cmbDropDownStyle);
            this.grpAppearance.Controls.Add(this.lblDropDownStyle);
            this.grpAppearance.Controls.Add(this.ckbReadOnly);
            this.grpAppearance.Controls.Add(this.ckbAutoConvert);
            this.grpAppearance.Controls.Add(this.ckbAutoSelect);
            SetLocalizable(this.grpAppearance, true);
            this.grpAppearance.Location = new System.Drawing.Point(293, 0);
            this.grpAppearance.Name = "grpAppearance";
            this.grpAppearance.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAppearance.Size = new System.Drawing.Size(250, 205);
            this.grpAppearance.TabIndex = 3;
            this.grpAppearance.TabStop = false;
            this.grpAppearance.Text = "Appearance";
            // 
            // multilineEditorEllipsisString
            // 
            this.multilineEditorEllipsisString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.multilineEditorEllipsisString.DropDown.AllowDrop = false;
            this.multilineEditorEllipsisString.Location = new System.Drawing.Point(13, 161);
            this.multilineEditorEllipsisString.MaxLineCount = 1;
            this.multilineEditorEllipsisString.Name = "multilineEditorEllipsisString";
            this.multilineEditorEllipsisString.Size = new System.Drawing.Size(218, 21);
            this.multilineEditorEllipsisString.TabIndex = 13;
            this.multilineEditorEllipsisString.TextChanged += new System.EventHandler(this.MultilineEditorEllipsisString_TextChanged);
            this.multilineEditorEllipsisString.Enter += new System.EventHandler(this.MultilineEditorEllipsisString_Enter);
            this.multilineEditorEllipsisString.Leave += new System.EventHandler(this.MultilineEditorEllipsisString_Leave);
            // 
            // lblEllipsisString
            // 
            this.lblEllipsisString.AutoSize = true;
            SetLocalizable(this.lblEllipsisString, true);
            this.lblEllipsisString.Location = new System.Drawing.Point(13, 145);
            this.lblEllipsisString.Name = "lblEllipsisString";
            this.lblEllipsisString.Size = new System.Drawing.Size(65, 13);
            this.lblEllipsisString.TabIndex = 15;
            this.lblEllipsisString.Text = "EllipsisString";
            // 
            // cmbEllipsis
            // 
            this.cmbEllipsis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbEllipsis.FormattingEnabled = true;
            this.cmbEllipsis.Items.AddRange(new object[] {
            "NoControl"});
            this.cmbEllipsis.Location = new System.Drawing.Point(13, 121);
            this.cmbEllipsis.Name = "cmbEllipsis";
            SetSelectedPropertyName(this.cmbEllipsis, "Ellipsis");
            this.cmbEllipsis.Size = new System.Drawing.Size(218, 21);
            this.cmbEllipsis.TabIndex = 12;
            // 
            // lblEllipsis
            // 
            this.lblEllipsis.AutoSize = true;
            SetLocalizable(this.lblEllipsis, true);
            this.lblEllipsis.Location = new System.Drawing.Point(13, 105);
            this.lblEllipsis.Name = "lblEllipsis";
            this.lblEllipsis.Size = new System.Drawing.Size(38, 13);
            this.lblEllipsis.TabIndex = 13;
            this.lblEllipsis.Text = "Ellipsis";
            // 
            // cmbDropDownStyle
            // 
            this.cmbDropDownStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDropDownStyle.FormattingEnabled = true;
            this.cmbDropDownStyle.Items.AddRange(new object[] {
            "NoControl"});
            this.cmbDropDownStyle.Location = new System.Drawing.Point(13, 81);
            this.cmbDropDownStyle.Name = "cmbDropDownStyle";
            SetSelectedPropertyName(this.cmbDropDownStyle, "DropDownStyle");
            this.cmbDropDownStyle.Size = new System.Drawing.Size(218, 21);
            this.cmbDropDownStyle.TabIndex = 11;
            // 
            // lblDropDownStyle
            // 
            this.lblDropDownStyle.AutoSize = true;
            SetLocalizable(this.lblDropDownStyle, true);
            this.lblDropDownStyle.Location = new System.Drawing.Point(10, 65);
            this.lblDropDownStyle.Name = "lblDropDownStyle";
            this.lblDropDownStyle.Size = new System.Drawing.Size(81, 13);
            this.lblDropDownStyle.TabIndex = 11;
            this.lblDropDownStyle.Text = "DropDownStyle";
            // 
            // ckbReadOnly
            // 
            this.ckbReadOnly.AutoSize = true;
            SetLocalizable(this.ckbReadOnly, true);
            this.ckbReadOnly.Location = new System.Drawing.Point(124, 22);
            this.ckbReadOnly.Name = "ckbReadOnly";
            SetSelectedPropertyName(this.ckbReadOnly, "ReadOnly");
            this.ckbReadOnly.Size = new System.Drawing.Size(73, 17);
            this.ckbReadOnly.TabIndex = 9;
            this.ckbReadOnly.Text = "ReadOnly";
            // 
            // ckbAutoConvert
            // 
            this.ckbAutoConvert.AutoSize = true;
            SetLocalizable(this.ckbAutoConvert, true);
            this.ckbAutoConvert.Location = new System.Drawing.Point(13, 22);
            this.ckbAutoConvert.Name = "ckbAutoConvert";
            SetSelectedPropertyName(this.ckbAutoConvert, "AutoConvert");
            this.ckbAutoConvert.Size = new System.Drawing.Size(85, 17);
            this.ckbAutoConvert.TabIndex = 8;
            this.ckbAutoConvert.Text = "AutoConvert";
            // 
            // ckbAutoSelect
            // 
            this.ckbAutoSelect.AutoSize = true;
            SetLocalizable(this.ckbAutoSelect, true);
            this.ckbAutoSelect.Location = new System.Drawing.Point(13, 44);
            this.ckbAutoSelect.Name = "ckbAutoSelect";
            SetSelectedPropertyName(this.ckbAutoSelect, "AutoSelect");
            this.ckbAutoSelect.Size = new System.Drawing.Size(78, 17);
            this.ckbAutoSelect.TabIndex = 10;
            this.ckbAutoSelect.Text = "AutoSelect";
            // 
            // grpAction
            // 
            this.grpAction.Controls.Add(this.lblAcceptArrowKeys);
            this.grpAction.Controls.Add(this.focusPositionCombo);
            this.grpAction.Controls.Add(this.lblFocusPosition);
            this.grpAction.Controls.Add(this.acceptArrowKeyCombo);
            this.grpAction.Controls.Add(this.ckbExitOnLastChar);
            SetLocalizable(this.grpAction, true);
            this.grpAction.Location = new System.Drawing.Point(293, 215);
            this.grpAction.Name = "grpAction";
            this.grpAction.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAction.Size = new System.Drawing.Size(250, 143);
            this.grpAction.TabIndex = 4;
            this.grpAction.TabStop = false;
            this.grpAction.Text = "Action";
            // 
            // lblAcceptArrowKeys
            // 
            this.lblAcceptArrowKeys.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAcceptArrowKeys.AutoSize = true;
            SetLocalizable(this.lblAcceptArrowKeys, true);
            this.lblAcceptArrowKeys.Location = new System.Drawing.Point(10, 67);
            this.lblAcceptArrowKeys.Name = "lblAcceptArrowKeys";
            this.lblAcceptArrowKeys.Size = new System.Drawing.Size(91, 13);
            this.lblAcceptArrowKeys.TabIndex = 5;
            this.lblAcceptArrowKeys.Text = "AcceptArrowKeys";
            // 
            // focusPositionCombo
            // 
            this.focusPositionCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.focusPositionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.focusPositionCombo.FormattingEnabled = true;
            this.focusPositionCombo.Location = new System.Drawing.Point(13, 40);
            this.focusPositionCombo.Name = "focusPositionCombo";
            this.focusPositionCombo.Size = new System.Drawing.Size(218, 21);
            this.focusPositionCombo.TabIndex = 14;
            this.focusPositionCombo.SelectedIndexChanged += new System.EventHandler(this.focusPositionCombo_SelectedIndexChanged);
            // 
            // lblFocusPosition
            // 
            this.lblFocusPosition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFocusPosition.AutoSize = true;
            SetLocalizable(this.lblFocusPosition, true);
            this.lblFocusPosition.Location = new System.Drawing.Point(10, 23);
            this.lblFocusPosition.Name = "lblFocusPosition";
            this.lblFocusPosition.Size = new System.Drawing.Size(73, 13);
            this.lblFocusPosition.TabIndex = 0;
            this.lblFocusPosition.Text = "FocusPosition";
            // 
            // acceptArrowKeyCombo
            // 
            this.acceptArrowKeyCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptArrowKeyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.acceptArrowKeyCombo.Location = new System.Drawing.Point(13, 86);
            this.acceptArrowKeyCombo.Name = "acceptArrowKeyCombo";
            this.acceptArrowKeyCombo.Size = new System.Drawing.Size(218, 21);
            this.acceptArrowKeyCombo.TabIndex = 15;
            this.acceptArrowKeyCombo.SelectedIndexChanged += new System.EventHandler(this.acceptArrowKeyCombo_SelectedIndexChanged);
            // 
            // ckbExitOnLastChar
            // 
            this.ckbExitOnLastChar.AutoSize = true;
            SetLocalizable(this.ckbExitOnLastChar, true);
            this.ckbExitOnLastChar.Location = new System.Drawing.Point(13, 113);
            this.ckbExitOnLastChar.Name = "ckbExitOnLastChar";
            SetSelectedPropertyName(this.ckbExitOnLastChar, "ExitOnLastChar");
            this.ckbExitOnLastChar.Size = new System.Drawing.Size(99, 17);
            this.ckbExitOnLastChar.TabIndex = 16;
            this.ckbExitOnLastChar.Text = "ExitOnLastChar";
            // 
            // grpEdit
            // 
            this.grpEdit.Controls.Add(this.cmbAcceptsCrLf);
            this.grpEdit.Controls.Add(this.lblAcceptsCrLf);
            this.grpEdit.Controls.Add(this.cmbAcceptsTabChar);
            this.grpEdit.Controls.Add(this.lblAcceptsTabChar);
            this.grpEdit.Controls.Add(this.cmbMaxLengthUnit);
            this.grpEdit.Controls.Add(this.lblMaxLengthUnit);
            this.grpEdit.Controls.Add(this.numberEditorMaxLength);
            this.grpEdit.Controls.Add(this.lblEditMode);
            this.grpEdit.Controls.Add(this.cmbEditMode);
            this.grpEdit.Controls.Add(this.lblMaxLength);
            SetLocalizable(this.grpEdit, true);
            this.grpEdit.Location = new System.Drawing.Point(0, 76);
            this.grpEdit.Name = "grpEdit";
            this.grpEdit.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpEdit.Size = new System.Drawing.Size(287, 282);
            this.grpEdit.TabIndex = 2;
            this.grpEdit.TabStop = false;
            this.grpEdit.Text = "Edit";
            // 
            // cmbAcceptsCrLf
            // 
            this.cmbAcceptsCrLf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbAcceptsCrLf.FormattingEnabled = true;
            this.cmbAcceptsCrLf.Items.AddRange(new object[] {
            "NoControl"});
            this.cmbAcceptsCrLf.Location = new System.Drawing.Point(13, 80);
            this.cmbAcceptsCrLf.Name = "cmbAcceptsCrLf";
            SetSelectedPropertyName(this.cmbAcceptsCrLf, "AcceptsCrLf");
            this.cmbAcceptsCrLf.Size = new System.Drawing.Size(252, 21);
            this.cmbAcceptsCrLf.TabIndex = 4;
            // 
            // lblAcceptsCrLf
            // 
            this.lblAcceptsCrLf.AutoSize = true;
            SetLocalizable(this.lblAcceptsCrLf, true);
            this.lblAcceptsCrLf.Location = new System.Drawing.Point(13, 64);
            this.lblAcceptsCrLf.Name = "lblAcceptsCrLf";
            this.lblAcceptsCrLf.Size = new System.Drawing.Size(65, 13);
            this.lblAcceptsCrLf.TabIndex = 4;
            this.lblAcceptsCrLf.Text = "AcceptsCrLf";
            // 
            // cmbAcceptsTabChar
            // 
            this.cmbAcceptsTabChar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbAcceptsTabChar.FormattingEnabled = true;
            this.cmbAcceptsTabChar.Items.AddRange(new object[] {
            "NoControl"});
            this.cmbAcceptsTabChar.Location = new System.Drawing.Point(12, 205);
            this.cmbAcceptsTabChar.Name = "cmbAcceptsTabChar";
            SetSelectedPropertyName(this.cmbAcceptsTabChar, "AcceptsTabChar");
            this.cmbAcceptsTabChar.Size = new System.Drawing.Size(252, 21);
            this.cmbAcceptsTabChar.TabIndex = 12;
            // 
            // lblAcceptsTabChar
            // 
            this.lblAcceptsTabChar.AutoSize = true;
            SetLocalizable(this.lblAcceptsTabChar, true);
            this.lblAcceptsTabChar.Location = new System.Drawing.Point(9, 188);
            this.lblAcceptsTabChar.Name = "lblAcceptsTabChar";
            this.lblAcceptsTabChar.Size = new System.Drawing.Size(87, 13);
            this.lblAcceptsTabChar.TabIndex = 7;
            this.lblAcceptsTabChar.Text = "AcceptsTabChar";
            // 
            // cmbMaxLengthUnit
            // 
            this.cmbMaxLengthUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbMaxLengthUnit.FormattingEnabled = true;
            this.cmbMaxLengthUnit.Location = new System.Drawing.Point(12, 164);
            this.cmbMaxLengthUnit.Name = "cmbMaxLengthUnit";
            SetSelectedPropertyName(this.cmbMaxLengthUnit, "MaxLengthUnit");
            this.cmbMaxLengthUnit.Size = new System.Drawing.Size(252, 21);
            this.cmbMaxLengthUnit.TabIndex = 6;
            // 
            // lblMaxLengthUnit
            // 
            this.lblMaxLengthUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMaxLengthUnit.AutoSize = true;
            SetLocalizable(this.lblMaxLengthUnit, true);
            this.lblMaxLengthUnit.Location = new System.Drawing.Point(9, 148);
            this.lblMaxLengthUnit.Name = "lblMaxLengthUnit";
            this.lblMaxLengthUnit.Size = new System.Drawing.Size(79, 13);
            this.lblMaxLengthUnit.TabIndex = 8;
            this.lblMaxLengthUnit.Text = "MaxLengthUnit";
            // 
            // numberEditorMaxLength
            // 
            this.numberEditorMaxLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numberEditorMaxLength.DropDown.AllowDrop = false;
            this.numberEditorMaxLength.Fields.DecimalPart.MaxDigits = 0;
            this.numberEditorMaxLength.Fields.IntegerPart.MaxDigits = 9;
            this.numberEditorMaxLength.Fields.IntegerPart.MinDigits = 1;
            this.numberEditorMaxLength.Location = new System.Drawing.Point(12, 123);
            this.numberEditorMaxLength.Name = "numberEditorMaxLength";
            this.numberEditorMaxLength.PopUpCalculator.AllowPopUp = false;
            SetSelectedPropertyName(this.numberEditorMaxLength, "MaxLength");
            this.numberEditorMaxLength.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton1});
            this.numberEditorMaxLength.Size = new System.Drawing.Size(252, 21);
            this.numberEditorMaxLength.TabIndex = 5;
            this.numberEditorMaxLength.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
            this.numberEditorMaxLength.ValueChanged += new System.EventHandler(this.numberEditorMaxLength_ValueChanged);
            // 
            // lblEditMode
            // 
            this.lblEditMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblEditMode.AutoSize = true;
            SetLocalizable(this.lblEditMode, true);
            this.lblEditMode.Location = new System.Drawing.Point(9, 23);
            this.lblEditMode.Name = "lblEditMode";
            this.lblEditMode.Size = new System.Drawing.Size(55, 13);
            this.lblEditMode.TabIndex = 0;
            this.lblEditMode.Text = "EditMode:";
            // 
            // cmbEditMode
            // 
            this.cmbEditMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbEditMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEditMode.FormattingEnabled = true;
            this.cmbEditMode.Location = new System.Drawing.Point(12, 39);
            this.cmbEditMode.Name = "cmbEditMode";
            SetSelectedPropertyName(this.cmbEditMode, "EditMode");
            this.cmbEditMode.Size = new System.Drawing.Size(252, 21);
            this.cmbEditMode.TabIndex = 3;
            // 
            // lblMaxLength
            // 
            this.lblMaxLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMaxLength.AutoSize = true;
            SetLocalizable(this.lblMaxLength, true);
            this.lblMaxLength.Location = new System.Drawing.Point(9, 107);
            this.lblMaxLength.Name = "lblMaxLength";
            this.lblMaxLength.Size = new System.Drawing.Size(63, 13);
            this.lblMaxLength.TabIndex = 6;
            this.lblMaxLength.Text = "MaxLength:";
            // 
            // ComboBoxCellTypeGeneralPage
            // 
            this.Controls.Add(this.grpText);
            this.Controls.Add(this.grpAppearance);
            this.Controls.Add(this.grpAction);
            this.Controls.Add(this.grpEdit);
            this.Name = "ComboBoxCellTypeGeneralPage";
            this.grpText.ResumeLayout(false);
            this.grpText.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multilineEditorRecommendedValue)).EndInit();
            this.grpAppearance.ResumeLayout(false);
            this.grpAppearance.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multilineEditorEllipsisString)).EndInit();
            this.grpAction.ResumeLayout(false);
            this.grpAction.PerformLayout();
            this.grpEdit.ResumeLayout(false);
            this.grpEdit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numberEditorMaxLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox grpText;
        private System.Windows.Forms.GroupBox grpAppearance;
        private System.Windows.Forms.CheckBox ckbReadOnly;
        private System.Windows.Forms.CheckBox ckbAutoSelect;
        private System.Windows.Forms.GroupBox grpAction;
        private System.Windows.Forms.CheckBox ckbExitOnLastChar;
        private System.Windows.Forms.GroupBox grpEdit;
        private System.Windows.Forms.CheckBox ckbAutoConvert;
        private System.Windows.Forms.Label lblEditMode;
        private System.Windows.Forms.ComboBox cmbEditMode;
        private System.Windows.Forms.Label lblMaxLength;
        private System.Windows.Forms.Label lblFocusPosition;
        private NumberEditor numberEditorMaxLength;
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
        private System.Windows.Forms.ComboBox cmbAcceptsTabChar;
        private System.Windows.Forms.Label lblAcceptsTabChar;
        private System.Windows.Forms.ComboBox cmbDropDownStyle;
        private System.Windows.Forms.Label lblDropDownStyle;
        private System.Windows.Forms.Label lblEllipsis;
        private System.Windows.Forms.ComboBox cmbEllipsis;
        private System.Windows.Forms.Label lblEllipsisString;
        private MultilineEditor multilineEditorEllipsisString;


    }
}
