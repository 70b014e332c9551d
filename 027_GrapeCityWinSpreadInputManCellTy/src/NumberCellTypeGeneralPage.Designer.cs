namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class NumberCellTypeGeneralPage
    {
        private System.Windows.Forms.GroupBox grpAppearance;
        private System.Windows.Forms.CheckBox ckbReadOnly;
        private System.Windows.Forms.GroupBox grpAction;
        private System.Windows.Forms.GroupBox grpEdit;
        private System.Windows.Forms.ComboBox cmbClipContent;
        private System.Windows.Forms.Label lblClipContent;
        private System.Windows.Forms.Label lblEditMode;
        private System.Windows.Forms.ComboBox cmbValueSign;
        private System.Windows.Forms.Label lblValueSign;
        private System.Windows.Forms.CheckBox ckbUseNegativeColor;
        private System.Windows.Forms.CheckBox ckbExitOnLastChar;
        private System.Windows.Forms.CheckBox ckbAllowDeleteToNull;
        private System.Windows.Forms.GroupBox grpValue;
        private System.Windows.Forms.Label lblRecommendedValue;
        private System.Windows.Forms.CheckBox ckbShowRecommendedValue;
        private System.Windows.Forms.Label lblMaxValue;
        private System.Windows.Forms.Label lblMinValue;
        private NumberEditor numRecommendedValue;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton1;
        private System.Windows.Forms.Label lblMaxMinBehavior;
        private System.Windows.Forms.Label lblAcceptsCrLf;
        private System.Windows.Forms.ComboBox cmbAcceptsCrLf;
        private System.Windows.Forms.ComboBox cmbMaxMinBehavior;
        private NumberEditor numMaxValue;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton3;
        private NumberEditor numMinValue;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton2;
        private System.Windows.Forms.ComboBox cmbEditMode;
        private System.Windows.Forms.ComboBox focusPositionCombo;
        private System.Windows.Forms.Label lblFocusPosition;
        private System.Windows.Forms.ComboBox acceptArrowKeyCombo;
        private System.Windows.Forms.Label lblAcceptArrowKeys;

        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.grpAppearance = new System.Windows.Forms.GroupBox();
            this.ckbUseNegativeColor = new System.Windows.Forms.CheckBox();
            this.ckbReadOnly = new System.Windows.Forms.CheckBox();
            this.grpAction = new System.Windows.Forms.GroupBox();
            this.lblAcceptArrowKeys = new System.Windows.Forms.Label();
            this.focusPositionCombo = new System.Windows.Forms.ComboBox();
            this.lblFocusPosition = new System.Windows.Forms.Label();
            this.acceptArrowKeyCombo = new System.Windows.Forms.ComboBox();
            this.ckbExitOnLastChar = new System.Windows.Forms.CheckBox();
            this.ckbAllowDeleteToNull = new System.Windows.Forms.CheckBox();
            this.grpEdit = new System.Windows.Forms.GroupBox();
            this.cmbValueSign = new System.Windows.Forms.ComboBox();
            this.lblValueSign = new System.Windows.Forms.Label();
            this.cmbAcceptsCrLf = new System.Windows.Forms.ComboBox();
            this.lblAcceptsCrLf = new System.Windows.Forms.Label();
            this.cmbClipContent = new System.Windows.Forms.ComboBox();
            this.lblClipContent = new System.Windows.Forms.Label();
            this.lblEditMode = new System.Windows.Forms.Label();
            this.cmbEditMode = new System.Windows.Forms.ComboBox();
            this.numMaxValue = new NumberEditor();
            this.spinButton3 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.numMinValue = new NumberEditor();
            this.spinButton2 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.lblMinValue = new System.Windows.Forms.Label();
            this.lblMaxValue = new System.Windows.Forms.Label();
            this.lblMaxMinBehavior = new System.Windows.Forms.Label();
            this.cmbMaxMinBehavior = new System.Windows.Forms.ComboBox();
            this.grpValue = new System.Windows.Forms.GroupBox();
            this.lblRecommendedValue = new System.Windows.Forms.Label();
            this.numRecommendedValue = new NumberEditor();
            this.spinButton1 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.ckbShowRecommendedValue = new System.Windows.Forms.CheckBox();
            this.grpAppearance.SuspendLayout();
            this.grpAction.SuspendLayout();
            this.grpEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinValue)).BeginInit();
            this.grpValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRecommendedValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // grpAppearance
            // 
            this.grpAppearance.Controls.Add(this.ckbUseNegativeColor);
            this.grpAppearance.Controls.Add(this.ckbReadOnly);
            this.SetLocalizable(this.grpAppearance, true);
            this.grpAppearance.Location = new System.Drawing.Point(318, 0);
            this.grpAppearance.Name = "grpAppearance";
            this.grpAppearance.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAppearance.Size = new System.Drawing.Size(228, 91);
            this.grpAppearance.TabIndex = 2;
            this.grpAppearance.TabStop = false;
            this.grpAppearance.Text = "Appearance";
            // 
            // ckbUseNegativeColor
            // 
            this.ckbUseNegativeColor.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.SetLocalizable(this.ckbUseNegativeColor, true);
            this.ckbUseNegativeColor.Location = new System.Drawing.Point(13, 49);
            this.ckbUseNegativeColor.Name = "ckbUseNegativeColor";
            this.SetSelectedPropertyName(this.ckbUseNegativeColor, "UseNegativeColor");
            this.ckbUseNegativeColor.Size = new System.Drawing.Size(202, 40);
            this.ckbUseNegativeColor.TabIndex = 1;
            this.ckbUseNegativeColor.Text = "UseNegativeColor";
            this.ckbUseNegativeColor.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // ckbReadOnly
            // 
            this.ckbReadOnly.AutoSize = true;
            this.SetLocalizable(this.ckbReadOnly, true);
            this.ckbReadOnly.Location = new System.Drawing.Point(13, 26);
            this.ckbReadOnly.Name = "ckbReadOnly";
            this.SetSelectedPropertyName(this.ckbReadOnly, "ReadOnly");
            this.ckbReadOnly.Size = new System.Drawing.Size(73, 17);
            this.ckbReadOnly.TabIndex = 0;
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
            this.grpAction.Location = new System.Drawing.Point(318, 97);
            this.grpAction.Name = "grpAction";
            this.grpAction.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAction.Size = new System.Drawing.Size(228, 165);
            this.grpAction.TabIndex = 3;
            this.grpAction.TabStop = false;
            this.grpAction.Text = "Action:";
            // 
            // lblAcceptArrowKeys
            // 
            this.lblAcceptArrowKeys.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblAcceptArrowKeys.AutoSize = true;
            this.lblAcceptArrowKeys.Location = new System.Drawing.Point(10, 78);
            this.lblAcceptArrowKeys.Name = "lblAcceptArrowKeys";
            this.lblAcceptArrowKeys.Size = new System.Drawing.Size(99, 13);
            this.lblAcceptArrowKeys.TabIndex = 2;
            this.lblAcceptArrowKeys.Text = "AcceptsArrowKeys:";
            // 
            // focusPositionCombo
            // 
            this.focusPositionCombo.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.focusPositionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.focusPositionCombo.FormattingEnabled = true;
            this.focusPositionCombo.Location = new System.Drawing.Point(10, 44);
            this.focusPositionCombo.Name = "focusPositionCombo";
            this.focusPositionCombo.Size = new System.Drawing.Size(205, 21);
            this.focusPositionCombo.TabIndex = 1;
            this.focusPositionCombo.SelectedIndexChanged += new System.EventHandler(this.focusPositionCombo_SelectedIndexChanged);
            // 
            // lblFocusPosition
            // 
            this.lblFocusPosition.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblFocusPosition.AutoSize = true;
            this.lblFocusPosition.Location = new System.Drawing.Point(10, 21);
            this.lblFocusPosition.Name = "lblFocusPosition";
            this.lblFocusPosition.Size = new System.Drawing.Size(76, 13);
            this.lblFocusPosition.TabIndex = 0;
            this.lblFocusPosition.Text = "FocusPosition:";
            // 
            // acceptArrowKeyCombo
            // 
            this.acceptArrowKeyCombo.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.acceptArrowKeyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.acceptArrowKeyCombo.Location = new System.Drawing.Point(10, 104);
            this.acceptArrowKeyCombo.Name = "acceptArrowKeyCombo";
            this.acceptArrowKeyCombo.Size = new System.Drawing.Size(205, 21);
            this.acceptArrowKeyCombo.TabIndex = 3;
            this.acceptArrowKeyCombo.SelectedIndexChanged += new System.EventHandler(this.acceptArrowKeyCombo_SelectedIndexChanged);
            // 
            // ckbExitOnLastChar
            // 
            this.ckbExitOnLastChar.AutoSize = true;
            this.SetLocalizable(this.ckbExitOnLastChar, true);
            this.ckbExitOnLastChar.Location = new System.Drawing.Point(13, 135);
            this.ckbExitOnLastChar.Name = "ckbExitOnLastChar";
            this.SetSelectedPropertyName(this.ckbExitOnLastChar, "ExitOnLastChar");
            this.ckbExitOnLastChar.Size = new System.Drawing.Size(104, 17);
            this.ckbExitOnLastChar.TabIndex = 4;
            this.ckbExitOnLastChar.Text = "ExistOnLastChar";
            // 
            // ckbAllowDeleteToNull
            // 
            this.ckbAllowDeleteToNull.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.ckbAllowDeleteToNull.AutoSize = true;
            this.SetLocalizable(this.ckbAllowDeleteToNull, true);
            this.ckbAllowDeleteToNull.Location = new System.Drawing.Point(9, 158);
            this.ckbAllowDeleteToNull.Name = "ckbAllowDeleteToNull";
            this.SetSelectedPropertyName(this.ckbAllowDeleteToNull, "AllowDeleteToNull");
            this.ckbAllowDeleteToNull.Size = new System.Drawing.Size(113, 17);
            this.ckbAllowDeleteToNull.TabIndex = 8;
            this.ckbAllowDeleteToNull.Text = "AllowDeleteToNull";
            // 
            // grpEdit
            // 
            this.grpEdit.Controls.Add(this.ckbAllowDeleteToNull);
            this.grpEdit.Controls.Add(this.cmbValueSign);
            this.grpEdit.Controls.Add(this.lblValueSign);
            this.grpEdit.Controls.Add(this.cmbAcceptsCrLf);
            this.grpEdit.Controls.Add(this.lblAcceptsCrLf);
            this.grpEdit.Controls.Add(this.cmbClipContent);
            this.grpEdit.Controls.Add(this.lblClipContent);
            this.grpEdit.Controls.Add(this.lblEditMode);
            this.grpEdit.Controls.Add(this.cmbEditMode);
            this.SetLocalizable(this.grpEdit, true);
            this.grpEdit.Location = new System.Drawing.Point(0, 176);
            this.grpEdit.Name = "grpEdit";
            this.grpEdit.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpEdit.Size = new System.Drawing.Size(312, 188);
            this.grpEdit.TabIndex = 1;
            this.grpEdit.TabStop = false;
            this.grpEdit.Text = "Edit";
            // 
            // cmbValueSign
            // 
            this.cmbValueSign.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cmbValueSign.FormattingEnabled = true;
            this.cmbValueSign.Location = new System.Drawing.Point(9, 128);
            this.cmbValueSign.Name = "cmbValueSign";
            this.SetSelectedPropertyName(this.cmbValueSign, "ValueSign");
            this.cmbValueSign.Size = new System.Drawing.Size(131, 21);
            this.cmbValueSign.TabIndex = 7;
            // 
            // lblValueSign
            // 
            this.lblValueSign.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblValueSign.AutoSize = true;
            this.SetLocalizable(this.lblValueSign, true);
            this.lblValueSign.Location = new System.Drawing.Point(7, 112);
            this.lblValueSign.Name = "lblValueSign";
            this.lblValueSign.Size = new System.Drawing.Size(55, 13);
            this.lblValueSign.TabIndex = 6;
            this.lblValueSign.Text = "ValueSign";
            // 
            // cmbAcceptsCrLf
            // 
            this.cmbAcceptsCrLf.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cmbAcceptsCrLf.FormattingEnabled = true;
            this.cmbAcceptsCrLf.Location = new System.Drawing.Point(9, 81);
            this.cmbAcceptsCrLf.Name = "cmbAcceptsCrLf";
            this.SetSelectedPropertyName(this.cmbAcceptsCrLf, "AcceptsCrLf");
            this.cmbAcceptsCrLf.Size = new System.Drawing.Size(276, 21);
            this.cmbAcceptsCrLf.TabIndex = 5;
            // 
            // lblAcceptsCrLf
            // 
            this.lblAcceptsCrLf.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblAcceptsCrLf.AutoSize = true;
            this.SetLocalizable(this.lblAcceptsCrLf, true);
            this.lblAcceptsCrLf.Location = new System.Drawing.Point(7, 65);
            this.lblAcceptsCrLf.Name = "lblAcceptsCrLf";
            this.lblAcceptsCrLf.Size = new System.Drawing.Size(65, 13);
            this.lblAcceptsCrLf.TabIndex = 4;
            this.lblAcceptsCrLf.Text = "AcceptsCrLf";
            // 
            // cmbClipContent
            // 
            this.cmbClipContent.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cmbClipContent.FormattingEnabled = true;
            this.cmbClipContent.Location = new System.Drawing.Point(150, 36);
            this.cmbClipContent.Name = "cmbClipContent";
            this.SetSelectedPropertyName(this.cmbClipContent, "ClipContent");
            this.cmbClipContent.Size = new System.Drawing.Size(135, 21);
            this.cmbClipContent.TabIndex = 3;
            // 
            // lblClipContent
            // 
            this.lblClipContent.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblClipContent.AutoSize = true;
            this.SetLocalizable(this.lblClipContent, true);
            this.lblClipContent.Location = new System.Drawing.Point(146, 20);
            this.lblClipContent.Name = "lblClipContent";
            this.lblClipContent.Size = new System.Drawing.Size(64, 13);
            this.lblClipContent.TabIndex = 2;
            this.lblClipContent.Text = "ClipContent:";
            // 
            // lblEditMode
            // 
            this.lblEditMode.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblEditMode.AutoSize = true;
            this.SetLocalizable(this.lblEditMode, true);
            this.lblEditMode.Location = new System.Drawing.Point(7, 20);
            this.lblEditMode.Name = "lblEditMode";
            this.lblEditMode.Size = new System.Drawing.Size(55, 13);
            this.lblEditMode.TabIndex = 0;
            this.lblEditMode.Text = "EditMode:";
            // 
            // cmbEditMode
            // 
            this.cmbEditMode.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cmbEditMode.FormattingEnabled = true;
            this.cmbEditMode.Location = new System.Drawing.Point(9, 36);
            this.cmbEditMode.Name = "cmbEditMode";
            this.SetSelectedPropertyName(this.cmbEditMode, "EditMode");
            this.cmbEditMode.Size = new System.Drawing.Size(131, 21);
            this.cmbEditMode.TabIndex = 1;
            // 
            // numMaxValue
            // 
            this.numMaxValue.DropDown.AllowDrop = false;
            this.numMaxValue.Fields.DecimalPart.MaxDigits = 27;
            this.numMaxValue.Fields.IntegerPart.MinDigits = 1;
            this.numMaxValue.Location = new System.Drawing.Point(9, 87);
            this.numMaxValue.Name = "numMaxValue";
            this.numMaxValue.PopUpCalculator.AllowPopUp = false;
            this.numMaxValue.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton3});
            this.numMaxValue.Size = new System.Drawing.Size(131, 20);
            this.numMaxValue.TabIndex = 4;
            this.numMaxValue.UseNegativeColor = false;
            this.numMaxValue.ValueChanged += new System.EventHandler(this.numMaxValue_ValueChanged);
            this.numMaxValue.Enter += new System.EventHandler(this.numMaxValue_Enter);
            this.numMaxValue.Leave += new System.EventHandler(this.numMaxValue_Leave);
            // 
            // spinButton3
            // 
            this.spinButton3.Name = "spinButton3";
            // 
            // numMinValue
            // 
            this.numMinValue.DropDown.AllowDrop = false;
            this.numMinValue.Fields.DecimalPart.MaxDigits = 27;
            this.numMinValue.Fields.IntegerPart.MinDigits = 1;
            this.numMinValue.Location = new System.Drawing.Point(150, 87);
            this.numMinValue.Name = "numMinValue";
            this.numMinValue.PopUpCalculator.AllowPopUp = false;
            this.numMinValue.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton2});
            this.numMinValue.Size = new System.Drawing.Size(135, 20);
            this.numMinValue.TabIndex = 6;
            this.numMinValue.UseNegativeColor = false;
            this.numMinValue.ValueChanged += new System.EventHandler(this.numMinValue_ValueChanged);
            this.numMinValue.Enter += new System.EventHandler(this.numMinValue_Enter);
            this.numMinValue.Leave += new System.EventHandler(this.numMinValue_Leave);
            // 
            // spinButton2
            // 
            this.spinButton2.Name = "spinButton2";
            // 
            // lblMinValue
            // 
            this.lblMinValue.AutoSize = true;
            this.SetLocalizable(this.lblMinValue, true);
            this.lblMinValue.Location = new System.Drawing.Point(146, 66);
            this.lblMinValue.Name = "lblMinValue";
            this.lblMinValue.Size = new System.Drawing.Size(51, 13);
            this.lblMinValue.TabIndex = 5;
            this.lblMinValue.Text = "MinValue";
            // 
            // lblMaxValue
            // 
            this.lblMaxValue.AutoSize = true;
            this.SetLocalizable(this.lblMaxValue, true);
            this.lblMaxValue.Location = new System.Drawing.Point(6, 66);
            this.lblMaxValue.Name = "lblMaxValue";
            this.lblMaxValue.Size = new System.Drawing.Size(54, 13);
            this.lblMaxValue.TabIndex = 3;
            this.lblMaxValue.Text = "MaxValue";
            // 
            // lblMaxMinBehavior
            // 
            this.lblMaxMinBehavior.AutoSize = true;
            this.SetLocalizable(this.lblMaxMinBehavior, true);
            this.lblMaxMinBehavior.Location = new System.Drawing.Point(6, 116);
            this.lblMaxMinBehavior.Name = "lblMaxMinBehavior";
            this.lblMaxMinBehavior.Size = new System.Drawing.Size(86, 13);
            this.lblMaxMinBehavior.TabIndex = 7;
            this.lblMaxMinBehavior.Text = "MaxMinBehavior";
            // 
            // cmbMaxMinBehavior
            // 
            this.cmbMaxMinBehavior.FormattingEnabled = true;
            this.cmbMaxMinBehavior.Location = new System.Drawing.Point(9, 136);
            this.cmbMaxMinBehavior.Name = "cmbMaxMinBehavior";
            this.SetSelectedPropertyName(this.cmbMaxMinBehavior, "MaxMinBehavior");
            this.cmbMaxMinBehavior.Size = new System.Drawing.Size(276, 21);
            this.cmbMaxMinBehavior.TabIndex = 8;
            // 
            // grpValue
            // 
            this.grpValue.Controls.Add(this.cmbMaxMinBehavior);
            this.grpValue.Controls.Add(this.lblMaxMinBehavior);
            this.grpValue.Controls.Add(this.numMaxValue);
            this.grpValue.Controls.Add(this.numMinValue);
            this.grpValue.Controls.Add(this.lblRecommendedValue);
            this.grpValue.Controls.Add(this.lblMaxValue);
            this.grpValue.Controls.Add(this.lblMinValue);
            this.grpValue.Controls.Add(this.numRecommendedValue);
            this.grpValue.Controls.Add(this.ckbShowRecommendedValue);
            this.SetLocalizable(this.grpValue, true);
            this.grpValue.Location = new System.Drawing.Point(0, 0);
            this.grpValue.Name = "grpValue";
            this.grpValue.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpValue.Size = new System.Drawing.Size(312, 170);
            this.grpValue.TabIndex = 0;
            this.grpValue.TabStop = false;
            this.grpValue.Text = "Value";
            // 
            // lblRecommendedValue
            // 
            this.lblRecommendedValue.AutoSize = true;
            this.SetLocalizable(this.lblRecommendedValue, true);
            this.lblRecommendedValue.Location = new System.Drawing.Point(6, 22);
            this.lblRecommendedValue.Name = "lblRecommendedValue";
            this.lblRecommendedValue.Size = new System.Drawing.Size(106, 13);
            this.lblRecommendedValue.TabIndex = 0;
            this.lblRecommendedValue.Text = "RecommendedValue";
            // 
            // numRecommendedValue
            // 
            this.numRecommendedValue.DropDown.AllowDrop = false;
            this.numRecommendedValue.Fields.DecimalPart.MaxDigits = 27;
            this.numRecommendedValue.Fields.IntegerPart.MinDigits = 1;
            this.numRecommendedValue.Location = new System.Drawing.Point(9, 41);
            this.numRecommendedValue.Name = "numRecommendedValue";
            this.numRecommendedValue.PopUpCalculator.AllowPopUp = false;
            this.numRecommendedValue.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton1});
            this.numRecommendedValue.Size = new System.Drawing.Size(131, 20);
            this.numRecommendedValue.TabIndex = 1;
            this.numRecommendedValue.UseNegativeColor = false;
            this.numRecommendedValue.ValueChanged += new System.EventHandler(this.numRecommendedValue_ValueChanged);
            this.numRecommendedValue.Enter += new System.EventHandler(this.numRecommendedValue_Enter);
            this.numRecommendedValue.Leave += new System.EventHandler(this.numRecommendedValue_Leave);
            // 
            // spinButton1
            // 
            this.spinButton1.Name = "spinButton1";
            // 
            // ckbShowRecommendedValue
            // 
            this.ckbShowRecommendedValue.AutoSize = true;
            this.SetLocalizable(this.ckbShowRecommendedValue, true);
            this.ckbShowRecommendedValue.Location = new System.Drawing.Point(149, 23);
            this.ckbShowRecommendedValue.Name = "ckbShowRecommendedValue";
            this.SetSelectedPropertyName(this.ckbShowRecommendedValue, "ShowRecommendedValue");
            this.ckbShowRecommendedValue.Size = new System.Drawing.Size(152, 17);
            this.ckbShowRecommendedValue.TabIndex = 2;
            this.ckbShowRecommendedValue.Text = "ShowRecommendedValue";
            // 
            // NumberCellTypeGeneralPage
            // 
            this.Controls.Add(this.grpValue);
            this.Controls.Add(this.grpAppearance);
            this.Controls.Add(this.grpAction);
            this.Controls.Add(this.grpEdit);
            this.Name = "NumberCellTypeGeneralPage";
            this.Size = new System.Drawing.Size(530, 390);
            this.grpAppearance.ResumeLayout(false);
            this.grpAppearance.PerformLayout();
            this.grpAction.ResumeLayout(false);
            this.grpAction.PerformLayout();
            this.grpEdit.ResumeLayout(false);
            this.grpEdit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinValue)).EndInit();
            this.grpValue.ResumeLayout(false);
            this.grpValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRecommendedValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
