/*
 * Declares the page's controls and builds their layout. The layout has a value group with three
 * date-time editors, an edit group laid out in a two-column table, and appearance and action
 * groups. Several controls are tagged with a cell type property name through
 * SetSelectedPropertyName. The date editors and three action combos are wired to handlers in the
 * other part of the class.
 */
using System;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class DateCellTypeGeneralPage
    {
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
        private System.Windows.Forms.Label lblValidateMode;
        private System.Windows.Forms.ComboBox cmbEditMode;
        private System.Windows.Forms.GroupBox grpValue;
        private System.Windows.Forms.Label lblFieldsEditMode;
        private System.Windows.Forms.ComboBox cmbDefaultActiveField;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DropDownButton dropDownButton2;
        private DateTimeEditor dateTimeEditorRecommandValue;
        private GrapeCity.Win.Spread.InputMan.CellType.DropDownButton dropDownButton1;
        private GrapeCity.Win.Spread.InputMan.CellType.DropDownButton dropDownButton3;
        private System.Windows.Forms.Label lblRecommendedValue;
        private System.Windows.Forms.CheckBox ckbShowRecommendedValue;
        private System.Windows.Forms.ComboBox cmbMaxMinBehavior;
        private System.Windows.Forms.Label lblMinDate;
        private DateTimeEditor dateTimeEditorMinDate;
        private GrapeCity.Win.Spread.InputMan.CellType.DropDownButton dropDownButton4;
        private System.Windows.Forms.Label lblMaxDate;


        private DateTimeEditor dateTimeEditorMaxDate;
        private GrapeCity.Win.Spread.InputMan.CellType.DropDownButton dropDownButton5;
        private System.Windows.Forms.Label lblMaxMinBehavior;
        private System.Windows.Forms.Label lblAcceptsCrLf;
        private System.Windows.Forms.ComboBox cmbAcceptsCrLf;
        private System.Windows.Forms.ComboBox cmbFieldsEditMode;
        private System.Windows.Forms.ComboBox focusPositionCombo;
        private System.Windows.Forms.Label lblFocusPosition;
        private System.Windows.Forms.ComboBox acceptArrowKeyCombo;
        private System.Windows.Forms.Label lblDefaultActiveField;
        private System.Windows.Forms.ComboBox cmbValidateMode;
        private System.Windows.Forms.Label lblAcceptArrowKeys;
        /// <summary>
        /// Setting the component fills the focus-position and arrow-key combos with every name of
        /// their enum and selects the cell's current value. The base value is stored first because
        /// selecting an entry raises SelectedIndexChanged, whose handler reads EditComponent. A
        /// value that is not a GcDateTimeCellType leaves editor null and throws on the first
        /// property read.
        /// </summary>
        internal override object EditComponent
        {
            get => base.EditComponent;
            set
            {
                base.EditComponent = value;
                var editor = value as GcDateTimeCellType;

                focusPositionCombo.Items.Clear();
                focusPositionCombo.Items.AddRange(Enum.GetNames(editor.FocusPosition.GetType()));
                focusPositionCombo.Text = editor.FocusPosition.ToString();

                acceptArrowKeyCombo.Items.Clear();
                acceptArrowKeyCombo.Items.AddRange(Enum.GetNames(editor.AcceptsArrowKeys.GetType()));
                acceptArrowKeyCombo.Text = editor.AcceptsArrowKeys.ToString();
            }
        }

        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// Each of the three date editors gets its own eleven field objects in year, month, day,
        /// hour, minute, second order with literals between them. Only four literals per editor are
        /// given text here. Enter and Leave handlers are attached before the fields are added and
        /// ValueChanged after, all within each editor's BeginInit/EndInit bracket.
        /// </summary>
        private void InitializeComponent()
        {
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearField dateYearField1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthField dateMonthField1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayField dateDayField1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateHourField dateHourField1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateHourField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField4 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMinuteField dateMinuteField1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMinuteField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField5 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateSecondField dateSecondField1 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateSecondField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearField dateYearField2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField6 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthField dateMonthField2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField7 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayField dateDayField2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField8 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateHourField dateHourField2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateHourField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField9 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMinuteField dateMinuteField2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMinuteField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField10 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateSecondField dateSecondField2 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateSecondField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearField dateYearField3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateYearField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField11 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthField dateMonthField3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField12 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayField dateDayField3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDayField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField13 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateHourField dateHourField3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateHourField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField14 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMinuteField dateMinuteField3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMinuteField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField dateLiteralField15 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateLiteralField();
            GrapeCity.Win.Spread.InputMan.CellType.Fields.DateSecondField dateSecondField3 = new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateSecondField();
            this.dropDownButton2 = new GrapeCity.Win.Spread.InputMan.CellType.DropDownButton();
            this.grpAppearance = new System.Windows.Forms.GroupBox();
            this.txtPromptChar = new System.Windows.Forms.TextBox();
            this.lblPromptChar = new System.Windows.Forms.Label();
            this.ckbReadOnly = new System.Windows.Forms.CheckBox();
            this.grpAction = new System.Windows.Forms.GroupBox();
            this.lblAcceptArrowKeys = new System.Windows.Forms.Label();
            this.focusPositionCombo = new System.Windows.Forms.ComboBox();
            this.lblFocusPosition = new System.Windows.Forms.Label();
            this.acceptArrowKeyCombo = new System.Windows.Forms.ComboBox();
            this.cmbDefaultActiveField = new System.Windows.Forms.ComboBox();
            this.lblDefaultActiveField = new System.Windows.Forms.Label();
            this.ckbExitOnLastChar = new System.Windows.Forms.CheckBox();
            this.grpEdit = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblEditMode = new System.Windows.Forms.Label();
            this.cmbClipContent = new System.Windows.Forms.ComboBox();
            this.cmbFieldsEditMode = new System.Windows.Forms.ComboBox();
            this.lblClipContent = new System.Windows.Forms.Label();
            this.cmbEditMode = new System.Windows.Forms.ComboBox();
            this.lblFieldsEditMode = new System.Windows.Forms.Label();
            this.lblValidateMode = new System.Windows.Forms.Label();
            this.cmbValidateMode = new System.Windows.Forms.ComboBox();
            this.lblAcceptsCrLf = new System.Windows.Forms.Label();
            this.cmbAcceptsCrLf = new System.Windows.Forms.ComboBox();
            this.lblMaxMinBehavior = new System.Windows.Forms.Label();
            this.cmbMaxMinBehavior = new System.Windows.Forms.ComboBox();
            this.lblMinDate = new System.Windows.Forms.Label();
            this.dateTimeEditorMinDate = new GrapeCity.Win.Spread.InputMan.CellType.Design.DateTimeEditor();
            this.dropDownButton4 = new GrapeCity.Win.Spread.InputMan.CellType.DropDownButton();
            this.lblMaxDate = new System.Windows.Forms.Label();
            this.dateTimeEditorMaxDate = new GrapeCity.Win.Spread.InputMan.CellType.Design.DateTimeEditor();
            this.dropDownButton5 = new GrapeCity.Win.Spread.InputMan.CellType.DropDownButton();
            this.grpValue = new System.Windows.Forms.GroupBox();
            this.dateTimeEditorRecommandValue = new GrapeCity.Win.Spread.InputMan.CellType.Design.DateTimeEditor();
            this.dropDownButton1 = new GrapeCity.Win.Spread.InputMan.CellType.DropDownButton();
            this.lblRecommendedValue = new System.Windows.Forms.Label();
            this.ckbShowRecommendedValue = new System.Windows.Forms.CheckBox();
            this.dropDownButton3 = new GrapeCity.Win.Spread.InputMan.CellType.DropDownButton();
            this.grpAppearance.SuspendLayout();
            this.grpAction.SuspendLayout();
            this.grpEdit.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorMinDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorMaxDate)).BeginInit();
            this.grpValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorRecommandValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            // 
            // dropDownButton2
            // 
            this.dropDownButton2.Name = "dropDownButton2";
            // 
            // grpAppearance
            // 
            this.grpAppearance.Controls.Add(this.txtPromptChar);
            this.grpAppearance.Controls.Add(this.lblPromptChar);
            this.grpAppearance.Controls.Add(this.ckbReadOnly);
            this.SetLocalizable(this.grpAppearance, true);

            this.grpAppearance.Location = new System.Drawing.Point(318, 0);
            this.grpAppearance.Name = "grpAppearance";
            this.grpAppearance.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAppearance.Size = new System.Drawing.Size(228, 120);
            this.grpAppearance.TabIndex = 2;
            this.grpAppearance.TabStop = false;
            this.grpAppearance.Text = "Appearance";
            // 
            // txtPromptChar
            // 
            this.txtPromptChar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPromptChar.Location = new System.Drawing.Point(13, 52);
            this.txtPromptChar.Name = "txtPromptChar";
            this.SetSelectedPropertyName(this.txtPromptChar, "PromptChar");
            this.txtPromptChar.Size = new System.Drawing.Size(196, 20);
            this.txtPromptChar.TabIndex = 1;
            // 
            // lblPromptChar
            // 
            this.lblPromptChar.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPromptChar.AutoSize = true;
            this.SetLocalizable(this.lblPromptChar, true);

            this.lblPromptChar.Location = new System.Drawing.Point(10, 23);
            this.lblPromptChar.Name = "lblPromptChar";
            this.lblPromptChar.Size = new System.Drawing.Size(65, 13);
            this.lblPromptChar.TabIndex = 0;
            this.lblPromptChar.Text = "PromptChar:";
            // 
            // ckbReadOnly
            // 
            this.ckbReadOnly.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ckbReadOnly.AutoSize = true;
            this.SetLocalizable(this.ckbReadOnly, true);

            this.ckbReadOnly.Location = new System.Drawing.Point(13, 90);
            this.ckbReadOnly.Name = "ckbReadOnly";
            this.SetSelectedPropertyName(this.ckbReadOnly, "ReadOnly");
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
            this.grpAction.Controls.Add(this.cmbDefaultActiveField);
            this.grpAction.Controls.Add(this.lblDefaultActiveField);
            this.grpAction.Controls.Add(this.ckbExitOnLastChar);
            this.SetLocalizable(this.grpAction, true);

            this.grpAction.Location = new System.Drawing.Point(318, 126);
            this.grpAction.Name = "grpAction";
            this.grpAction.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpAction.Size = new System.Drawing.Size(228, 238);
            this.grpAction.TabIndex = 3;
            this.grpAction.TabStop = false;
            this.grpAction.Text = "Action";
            // 
            // lblAcceptArrowKeys
            // 
            this.lblAcceptArrowKeys.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAcceptArrowKeys.AutoSize = true;

            this.lblAcceptArrowKeys.Location = new System.Drawing.Point(10, 78);
            this.lblAcceptArrowKeys.Name = "lblAcceptArrowKeys";
            this.lblAcceptArrowKeys.Size = new System.Drawing.Size(99, 13);
            this.lblAcceptArrowKeys.TabIndex = 2;
            this.lblAcceptArrowKeys.Text = "AcceptsArrowKeys:";
            // 
            // focusPositionCombo
            // 
            this.focusPositionCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.focusPositionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.focusPositionCombo.FormattingEnabled = true;
            this.focusPositionCombo.Location = new System.Drawing.Point(10, 44);
            this.focusPositionCombo.Name = "focusPositionCombo";
            this.focusPositionCombo.Size = new System.Drawing.Size(196, 21);
            this.focusPositionCombo.TabIndex = 1;
            this.focusPositionCombo.SelectedIndexChanged += new System.EventHandler(this.focusPositionCombo_SelectedIndexChanged);
            // 
            // lblFocusPosition
            // 
            this.lblFocusPosition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFocusPosition.AutoSize = true;

            this.lblFocusPosition.Location = new System.Drawing.Point(10, 21);
            this.lblFocusPosition.Name = "lblFocusPosition";
            this.lblFocusPosition.Size = new System.Drawing.Size(76, 13);
            this.lblFocusPosition.TabIndex = 0;
            this.lblFocusPosition.Text = "FocusPosition:";
            // 
            // acceptArrowKeyCombo
            // 
            this.acceptArrowKeyCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptArrowKeyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.acceptArrowKeyCombo.Location = new System.Drawing.Point(10, 104);
            this.acceptArrowKeyCombo.Name = "acceptArrowKeyCombo";
            this.acceptArrowKeyCombo.Size = new System.Drawing.Size(196, 21);
            this.acceptArrowKeyCombo.TabIndex = 3;
            this.acceptArrowKeyCombo.SelectedIndexChanged += new System.EventHandler(this.acceptArrowKeyCombo_SelectedIndexChanged);
            // 
            // cmbDefaultActiveField
            // 
            this.cmbDefaultActiveField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDefaultActiveField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDefaultActiveField.FormattingEnabled = true;
            this.cmbDefaultActiveField.Location = new System.Drawing.Point(10, 195);
            this.cmbDefaultActiveField.Name = "cmbDefaultActiveField";
            this.cmbDefaultActiveField.Size = new System.Drawing.Size(196, 21);
            this.cmbDefaultActiveField.TabIndex = 6;
            this.cmbDefaultActiveField.SelectedIndexChanged += new System.EventHandler(this.cmbDefaultActiveField_SelectedIndexChanged);
            // 
            // lblDefaultActiveField
            // 
            this.lblDefaultActiveField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDefaultActiveField.AutoSize = true;
            this.SetLocalizable(this.lblDefaultActiveField, true);

            this.lblDefaultActiveField.Location = new System.Drawing.Point(10, 170);
            this.lblDefaultActiveField.Name = "lblDefaultActiveField";
            this.lblDefaultActiveField.Size = new System.Drawing.Size(93, 13);
            this.lblDefaultActiveField.TabIndex = 5;
            this.lblDefaultActiveField.Text = "DefaultActiveField";
            // 
            // ckbExitOnLastChar
            // 
            this.ckbExitOnLastChar.AutoSize = true;
            this.SetLocalizable(this.ckbExitOnLastChar, true);

            this.ckbExitOnLastChar.Location = new System.Drawing.Point(10, 138);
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

            this.grpEdit.Location = new System.Drawing.Point(0, 176);
            this.grpEdit.Name = "grpEdit";
            this.grpEdit.Padding = new System.Windows.Forms.Padding(10, 8, 10, 10);
            this.grpEdit.Size = new System.Drawing.Size(312, 188);
            this.grpEdit.TabIndex = 1;
            this.grpEdit.TabStop = false;
            this.grpEdit.Text = "Edit";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblEditMode, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmbClipContent, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmbFieldsEditMode, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblClipContent, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmbEditMode, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblFieldsEditMode, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblValidateMode, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.cmbValidateMode, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblAcceptsCrLf, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cmbAcceptsCrLf, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 21);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 11F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(292, 157);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblEditMode
            // 
            this.lblEditMode.AutoSize = true;
            this.lblEditMode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblEditMode, true);

            this.lblEditMode.Location = new System.Drawing.Point(146, 5);
            this.lblEditMode.Margin = new System.Windows.Forms.Padding(0);
            this.lblEditMode.Name = "lblEditMode";
            this.lblEditMode.Size = new System.Drawing.Size(146, 13);
            this.lblEditMode.TabIndex = 2;
            this.lblEditMode.Text = "EditMode:";
            this.lblEditMode.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbClipContent
            // 
            this.cmbClipContent.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbClipContent.FormattingEnabled = true;
            this.cmbClipContent.Location = new System.Drawing.Point(149, 21);
            this.cmbClipContent.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbClipContent.Name = "cmbClipContent";
            this.SetSelectedPropertyName(this.cmbClipContent, "ClipContent");
            this.cmbClipContent.Size = new System.Drawing.Size(130, 21);
            this.cmbClipContent.TabIndex = 3;
            // 
            // cmbFieldsEditMode
            // 
            this.cmbFieldsEditMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbFieldsEditMode.FormattingEnabled = true;
            this.cmbFieldsEditMode.Location = new System.Drawing.Point(149, 124);
            this.cmbFieldsEditMode.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbFieldsEditMode.Name = "cmbFieldsEditMode";
            this.SetSelectedPropertyName(this.cmbFieldsEditMode, "FieldsEditMode");
            this.cmbFieldsEditMode.Size = new System.Drawing.Size(130, 21);
            this.cmbFieldsEditMode.TabIndex = 9;
            // 
            // lblClipContent
            // 
            this.lblClipContent.AutoSize = true;
            this.lblClipContent.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblClipContent, true);

            this.lblClipContent.Location = new System.Drawing.Point(0, 5);
            this.lblClipContent.Margin = new System.Windows.Forms.Padding(0);
            this.lblClipContent.Name = "lblClipContent";
            this.lblClipContent.Size = new System.Drawing.Size(146, 13);
            this.lblClipContent.TabIndex = 0;
            this.lblClipContent.Text = "ClipContent:";
            this.lblClipContent.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbEditMode
            // 
            this.cmbEditMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbEditMode.FormattingEnabled = true;
            this.cmbEditMode.Location = new System.Drawing.Point(3, 21);
            this.cmbEditMode.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbEditMode.Name = "cmbEditMode";
            this.SetSelectedPropertyName(this.cmbEditMode, "EditMode");
            this.cmbEditMode.Size = new System.Drawing.Size(130, 21);
            this.cmbEditMode.TabIndex = 1;
            // 
            // lblFieldsEditMode
            // 
            this.lblFieldsEditMode.AutoSize = true;
            this.lblFieldsEditMode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblFieldsEditMode, true);

            this.lblFieldsEditMode.Location = new System.Drawing.Point(146, 108);
            this.lblFieldsEditMode.Margin = new System.Windows.Forms.Padding(0);
            this.lblFieldsEditMode.Name = "lblFieldsEditMode";
            this.lblFieldsEditMode.Size = new System.Drawing.Size(146, 13);
            this.lblFieldsEditMode.TabIndex = 8;
            this.lblFieldsEditMode.Text = "FieldsEditMode";
            this.lblFieldsEditMode.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblValidateMode
            // 
            this.lblValidateMode.AutoSize = true;
            this.lblValidateMode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblValidateMode, true);

            this.lblValidateMode.Location = new System.Drawing.Point(0, 108);
            this.lblValidateMode.Margin = new System.Windows.Forms.Padding(0);
            this.lblValidateMode.Name = "lblValidateMode";
            this.lblValidateMode.Size = new System.Drawing.Size(146, 13);
            this.lblValidateMode.TabIndex = 6;
            this.lblValidateMode.Text = "ValidateMode:";
            this.lblValidateMode.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbValidateMode
            // 
            this.cmbValidateMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbValidateMode.FormattingEnabled = true;
            this.cmbValidateMode.Location = new System.Drawing.Point(3, 124);
            this.cmbValidateMode.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbValidateMode.Name = "cmbValidateMode";
            this.SetSelectedPropertyName(this.cmbValidateMode, "ValidateMode");
            this.cmbValidateMode.Size = new System.Drawing.Size(130, 21);
            this.cmbValidateMode.TabIndex = 7;
            // 
            // lblAcceptsCrLf
            // 
            this.lblAcceptsCrLf.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lblAcceptsCrLf, 2);
            this.lblAcceptsCrLf.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetLocalizable(this.lblAcceptsCrLf, true);

            this.lblAcceptsCrLf.Location = new System.Drawing.Point(0, 55);
            this.lblAcceptsCrLf.Margin = new System.Windows.Forms.Padding(0);
            this.lblAcceptsCrLf.Name = "lblAcceptsCrLf";
            this.lblAcceptsCrLf.Size = new System.Drawing.Size(292, 13);
            this.lblAcceptsCrLf.TabIndex = 4;
            this.lblAcceptsCrLf.Text = "AcceptsCrLf";
            this.lblAcceptsCrLf.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbAcceptsCrLf
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.cmbAcceptsCrLf, 2);
            this.cmbAcceptsCrLf.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbAcceptsCrLf.FormattingEnabled = true;
            this.cmbAcceptsCrLf.Location = new System.Drawing.Point(3, 71);
            this.cmbAcceptsCrLf.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.cmbAcceptsCrLf.Name = "cmbAcceptsCrLf";
            this.SetSelectedPropertyName(this.cmbAcceptsCrLf, "AcceptsCrLf");
            this.cmbAcceptsCrLf.Size = new System.Drawing.Size(276, 21);
            this.cmbAcceptsCrLf.TabIndex = 5;
            // 
            // lblMaxMinBehavior
            // 
            this.lblMaxMinBehavior.AutoSize = true;
            this.SetLocalizable(this.lblMaxMinBehavior, true);

            this.lblMaxMinBehavior.Location = new System.Drawing.Point(6, 116);
            this.lblMaxMinBehavior.Margin = new System.Windows.Forms.Padding(0);
            this.lblMaxMinBehavior.Name = "lblMaxMinBehavior";
            this.lblMaxMinBehavior.Size = new System.Drawing.Size(86, 13);
            this.lblMaxMinBehavior.TabIndex = 7;
            this.lblMaxMinBehavior.Text = "MaxMinBehavior";
            this.lblMaxMinBehavior.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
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
            // lblMinDate
            // 
            this.lblMinDate.AutoSize = true;
            this.SetLocalizable(this.lblMinDate, true);

            this.lblMinDate.Location = new System.Drawing.Point(146, 66);
            this.lblMinDate.Margin = new System.Windows.Forms.Padding(0);
            this.lblMinDate.Name = "lblMinDate";
            this.lblMinDate.Size = new System.Drawing.Size(47, 13);
            this.lblMinDate.TabIndex = 5;
            this.lblMinDate.Text = "MinDate";
            this.lblMinDate.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // dateTimeEditorMinDate
            //  
            this.dateTimeEditorMinDate.Enter += new System.EventHandler(this.dateTimeEditorMinDate_Enter);
            this.dateTimeEditorMinDate.Leave += new System.EventHandler(this.dateTimeEditorMinDate_Leave);
            dateLiteralField1.Text = "/";
            dateLiteralField2.Text = "/";
            dateLiteralField4.Text = ":";
            dateLiteralField5.Text = ":";
            this.dateTimeEditorMinDate.Fields.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateField[] {
            dateYearField1,
            dateLiteralField1,
            dateMonthField1,
            dateLiteralField2,
            dateDayField1,
            dateLiteralField3,
            dateHourField1,
            dateLiteralField4,
            dateMinuteField1,
            dateLiteralField5,
            dateSecondField1});
            this.dateTimeEditorMinDate.Location = new System.Drawing.Point(150, 87);
            this.dateTimeEditorMinDate.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.dateTimeEditorMinDate.MaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.dateTimeEditorMinDate.Name = "dateTimeEditorMinDate";
            this.dateTimeEditorMinDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.dropDownButton4});
            this.dateTimeEditorMinDate.Size = new System.Drawing.Size(135, 20);
            this.dateTimeEditorMinDate.TabIndex = 6;
            this.dateTimeEditorMinDate.ValueChanged += new System.EventHandler(this.dateTimeEditorMinDate_ValueChanged);
            // 
            // dropDownButton4
            // 
            this.dropDownButton4.Name = "dropDownButton4";
            // 
            // lblMaxDate
            // 
            this.lblMaxDate.AutoSize = true;
            this.SetLocalizable(this.lblMaxDate, true);

            this.lblMaxDate.Location = new System.Drawing.Point(6, 66);
            this.lblMaxDate.Margin = new System.Windows.Forms.Padding(0);
            this.lblMaxDate.Name = "lblMaxDate";
            this.lblMaxDate.Size = new System.Drawing.Size(50, 13);
            this.lblMaxDate.TabIndex = 3;
            this.lblMaxDate.Text = "MaxDate";
            this.lblMaxDate.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // dateTimeEditorMaxDate
            // 
            this.dateTimeEditorMaxDate.Enter += new System.EventHandler(this.dateTimeEditorMaxDate_Enter);
            this.dateTimeEditorMaxDate.Leave += new System.EventHandler(this.dateTimeEditorMaxDate_Leave);
            dateLiteralField6.Text = "/";
            dateLiteralField7.Text = "/";
            dateLiteralField9.Text = ":";
            dateLiteralField10.Text = ":";
            this.dateTimeEditorMaxDate.Fields.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateField[] {
            dateYearField2,
            dateLiteralField6,
            dateMonthField2,
            dateLiteralField7,
            dateDayField2,
            dateLiteralField8,
            dateHourField2,
            dateLiteralField9,
            dateMinuteField2,
            dateLiteralField10,
            dateSecondField2});
            this.dateTimeEditorMaxDate.Location = new System.Drawing.Point(9, 87);
            this.dateTimeEditorMaxDate.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.dateTimeEditorMaxDate.MaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.dateTimeEditorMaxDate.Name = "dateTimeEditorMaxDate";
            this.dateTimeEditorMaxDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.dropDownButton5});
            this.dateTimeEditorMaxDate.Size = new System.Drawing.Size(131, 20);
            this.dateTimeEditorMaxDate.TabIndex = 4;
            this.dateTimeEditorMaxDate.ValueChanged += new System.EventHandler(this.dateTimeEditorMaxDate_ValueChanged);
            // 
            // dropDownButton5
            // 
            this.dropDownButton5.Name = "dropDownButton5";
            // 
            // grpValue
            // 
            this.grpValue.Controls.Add(this.dateTimeEditorRecommandValue);
            this.grpValue.Controls.Add(this.lblRecommendedValue);
            this.grpValue.Controls.Add(this.ckbShowRecommendedValue);
            this.grpValue.Controls.Add(this.lblMinDate);
            this.grpValue.Controls.Add(this.lblMaxDate);
            this.grpValue.Controls.Add(this.dateTimeEditorMinDate);
            this.grpValue.Controls.Add(this.dateTimeEditorMaxDate);
            this.grpValue.Controls.Add(this.lblMaxMinBehavior);
            this.grpValue.Controls.Add(this.cmbMaxMinBehavior);
            this.SetLocalizable(this.grpValue, true);

            this.grpValue.Location = new System.Drawing.Point(0, 0);
            this.grpValue.Name = "grpValue";
            this.grpValue.Size = new System.Drawing.Size(312, 170);
            this.grpValue.TabIndex = 0;
            this.grpValue.TabStop = false;
            this.grpValue.Text = "Value";
            // 
            // dateTimeEditorRecommandValue
            // 
            this.dateTimeEditorRecommandValue.Enter += new System.EventHandler(this.dateTimeEditorRecommandValue_Enter);
            this.dateTimeEditorRecommandValue.Leave += new System.EventHandler(this.dateTimeEditorRecommandValue_Leave);
            dateLiteralField11.Text = "/";
            dateLiteralField12.Text = "/";
            dateLiteralField14.Text = ":";
            dateLiteralField15.Text = ":";
            this.dateTimeEditorRecommandValue.Fields.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateField[] {
            dateYearField3,
            dateLiteralField11,
            dateMonthField3,
            dateLiteralField12,
            dateDayField3,
            dateLiteralField13,
            dateHourField3,
            dateLiteralField14,
            dateMinuteField3,
            dateLiteralField15,
            dateSecondField3});
            this.dateTimeEditorRecommandValue.Location = new System.Drawing.Point(9, 41);
            this.dateTimeEditorRecommandValue.MaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.dateTimeEditorRecommandValue.Name = "dateTimeEditorRecommandValue";
            this.dateTimeEditorRecommandValue.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.dropDownButton1});
            this.dateTimeEditorRecommandValue.Size = new System.Drawing.Size(131, 20);
            this.dateTimeEditorRecommandValue.TabIndex = 1;
            this.dateTimeEditorRecommandValue.ValueChanged += new System.EventHandler(this.dateTimeEditorRecommandValue_ValueChanged);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.Name = "dropDownButton1";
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

            this.ckbShowRecommendedValue.Location = new System.Drawing.Point(149, 23);
            this.ckbShowRecommendedValue.Name = "ckbShowRecommendedValue";
            this.SetSelectedPropertyName(this.ckbShowRecommendedValue, "ShowRecommendedValue");
            this.ckbShowRecommendedValue.Size = new System.Drawing.Size(152, 17);
            this.ckbShowRecommendedValue.TabIndex = 2;
            this.ckbShowRecommendedValue.Text = "ShowRecommendedValue";
            this.ckbShowRecommendedValue.UseVisualStyleBackColor = true;
            // 
            // dropDownButton3
            // 
            this.dropDownButton3.Name = "dropDownButton3";
            // 
            // DateCellTypeGeneralPage
            // 
            this.Controls.Add(this.grpValue);
            this.Controls.Add(this.grpAction);
            this.Controls.Add(this.grpAppearance);
            this.Controls.Add(this.grpEdit);
            this.Name = "DateCellTypeGeneralPage";
            this.Size = new System.Drawing.Size(549, 380);
            this.grpAppearance.ResumeLayout(false);
            this.grpAppearance.PerformLayout();
            this.grpAction.ResumeLayout(false);
            this.grpAction.PerformLayout();
            this.grpEdit.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorMinDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorMaxDate)).EndInit();
            this.grpValue.ResumeLayout(false);
            this.grpValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorRecommandValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; child controls are handled by the base
            // Dispose call that follows.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
