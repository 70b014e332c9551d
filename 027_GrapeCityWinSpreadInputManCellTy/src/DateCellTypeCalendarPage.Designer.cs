using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design {

	partial class DateCellTypeCalendarPage {
		private void InitializeComponent() {
			DateYearField dateYearField1 = new DateYearField();
			DateLiteralField dateLiteralField1 = new DateLiteralField();
			DateMonthField dateMonthField1 = new DateMonthField();
			DateLiteralField dateLiteralField2 = new DateLiteralField();
			DateDayField dateDayField1 = new DateDayField();
			DateLiteralField dateLiteralField3 = new DateLiteralField();
			DateHourField dateHourField1 = new DateHourField();
			DateLiteralField dateLiteralField4 = new DateLiteralField();
			DateMinuteField dateMinuteField1 = new DateMinuteField();
			DateLiteralField dateLiteralField5 = new DateLiteralField();
			DateSecondField dateSecondField1 = new DateSecondField();
			DateYearField dateYearField2 = new DateYearField();
			DateLiteralField dateLiteralField6 = new DateLiteralField();
			DateMonthField dateMonthField2 = new DateMonthField();
			DateLiteralField dateLiteralField7 = new DateLiteralField();
			DateDayField dateDayField2 = new DateDayField();
			DateLiteralField dateLiteralField8 = new DateLiteralField();
			DateHourField dateHourField2 = new DateHourField();
			DateLiteralField dateLiteralField9 = new DateLiteralField();
			DateMinuteField dateMinuteField2 = new DateMinuteField();
			DateLiteralField dateLiteralField10 = new DateLiteralField();
			DateSecondField dateSecondField2 = new DateSecondField();
			DateYearField dateYearField3 = new DateYearField();
			DateLiteralField dateLiteralField11 = new DateLiteralField();
			DateMonthField dateMonthField3 = new DateMonthField();
			DateLiteralField dateLiteralField12 = new DateLiteralField();
			DateDayField dateDayField3 = new DateDayField();
			DateLiteralField dateLiteralField13 = new DateLiteralField();
			DateHourField dateHourField3 = new DateHourField();
			DateLiteralField dateLiteralField14 = new DateLiteralField();
			DateMinuteField dateMinuteField3 = new DateMinuteField();
			DateLiteralField dateLiteralField15 = new DateLiteralField();
			DateSecondField dateSecondField3 = new DateSecondField();
			DateYearField dateYearField4 = new DateYearField();
			DateLiteralField dateLiteralField16 = new DateLiteralField();
			DateMonthField dateMonthField4 = new DateMonthField();
			DateLiteralField dateLiteralField17 = new DateLiteralField();
			DateDayField dateDayField4 = new DateDayField();
			DateLiteralField dateLiteralField18 = new DateLiteralField();
			DateHourField dateHourField4 = new DateHourField();
			DateLiteralField dateLiteralField19 = new DateLiteralField();
			DateMinuteField dateMinuteField4 = new DateMinuteField();
			DateLiteralField dateLiteralField20 = new DateLiteralField();
			DateSecondField dateSecondField4 = new DateSecondField();
			this.dropDownButton1 = new GrapeCity.Win.Spread.InputMan.CellType.DropDownButton();
			this.dropDownButton2 = new GrapeCity.Win.Spread.InputMan.CellType.DropDownButton();
			this.dropDownButton3 = new GrapeCity.Win.Spread.InputMan.CellType.DropDownButton();
			this.dropDownButton4 = new GrapeCity.Win.Spread.InputMan.CellType.DropDownButton();
			this.spinButton1 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
			this.spinButton2 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
			this.spinButton3 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
			this.spinButton4 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
			this.tabStyle = new System.Windows.Forms.TabControl();
			this.tabPageAppearance = new System.Windows.Forms.TabPage();
			this.grpHeader = new System.Windows.Forms.GroupBox();
			this.cmbHeaderFormat = new System.Windows.Forms.ComboBox();
			this.ckbUseHeaderFormat = new System.Windows.Forms.CheckBox();
			this.lblHeaderFormat = new System.Windows.Forms.Label();
			this.grpAppearance = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lblFlatStyle = new System.Windows.Forms.Label();
			this.cmbFirstMonthInView = new System.Windows.Forms.ComboBox();
			this.lblFirstMonthInView = new System.Windows.Forms.Label();
			this.cmbFirstDayOfWeek = new System.Windows.Forms.ComboBox();
			this.cmbFlatStyle = new System.Windows.Forms.ComboBox();
			this.cmbFoucsRectangle = new System.Windows.Forms.ComboBox();
			this.lblBorderStyle = new System.Windows.Forms.Label();
			this.cmbEmptyRows = new System.Windows.Forms.ComboBox();
			this.lblFirstDayOfWeek = new System.Windows.Forms.Label();
			this.cmbBorderStyle = new System.Windows.Forms.ComboBox();
			this.lblFocusRectangle = new System.Windows.Forms.Label();
			this.lblEmptyRows = new System.Windows.Forms.Label();
			this.tabPageLayout = new System.Windows.Forms.TabPage();
			this.grpMargins = new System.Windows.Forms.GroupBox();
			this.ppgMargins = new System.Windows.Forms.PropertyGrid();
			this.lstMargin = new System.Windows.Forms.ListBox();
			this.grpNavigator = new System.Windows.Forms.GroupBox();
			this.numberEditorScrollRate = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
			this.ckbShowScrollTip = new System.Windows.Forms.CheckBox();
			this.cmbScorllTipAlign = new System.Windows.Forms.ComboBox();
			this.lblScorllTipAlign = new System.Windows.Forms.Label();
			this.lblScrollRate = new System.Windows.Forms.Label();
			this.cmbNavaigatorOrientation = new System.Windows.Forms.ComboBox();
			this.lblNavigatorOrientation = new System.Windows.Forms.Label();
			this.cmbShowNavigator = new System.Windows.Forms.ComboBox();
			this.lblShowNavigator = new System.Windows.Forms.Label();
			this.grpLayoutAppearance = new System.Windows.Forms.GroupBox();
			this.ckbShowTodayMark = new System.Windows.Forms.CheckBox();
			this.ckbShowWeekNumber = new System.Windows.Forms.CheckBox();
			this.ckbShowTrailing = new System.Windows.Forms.CheckBox();
			this.ckbShowHeader = new System.Windows.Forms.CheckBox();
			this.numHeaderHeight = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
			this.lblHeaderHeight = new System.Windows.Forms.Label();
			this.grpCalendarDimensions = new System.Windows.Forms.GroupBox();
			this.numColumn = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
			this.numRow = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
			this.lblColumn = new System.Windows.Forms.Label();
			this.lblRow = new System.Windows.Forms.Label();
			this.tabPageLines = new System.Windows.Forms.TabPage();
			this.gridEditorLines = new GrapeCity.Win.Spread.InputMan.CellType.Design.GridEditor();
			this.tabPageStyle = new System.Windows.Forms.TabPage();
			this.fontEditorFontStyle = new GrapeCity.Win.Spread.InputMan.CellType.Design.SimpleFontEditor();
			this.bevelEditor = new GrapeCity.Win.Spread.InputMan.CellType.Design.BevelEditor();
			this.ckbUseControlStyle = new System.Windows.Forms.CheckBox();
			this.grpStyleAppearance = new System.Windows.Forms.GroupBox();
			this.cmbTextVAlign = new System.Windows.Forms.ComboBox();
			this.lblTextVAlign = new System.Windows.Forms.Label();
			this.cmbTextHAlign = new System.Windows.Forms.ComboBox();
			this.lblTextHAlign = new System.Windows.Forms.Label();
			this.colorCmbBorderColor = new GrapeCity.Win.Spread.InputMan.CellType.Design.ColorEditor();
			this.colorCmbBackColor = new GrapeCity.Win.Spread.InputMan.CellType.Design.ColorEditor();
			this.cmbTextEffect = new System.Windows.Forms.ComboBox();
			this.cmbStyleBorderStyle = new System.Windows.Forms.ComboBox();
			this.lblTextEffect = new System.Windows.Forms.Label();
			this.lblStyleBorderColor = new System.Windows.Forms.Label();
			this.lblStyleForeColor = new System.Windows.Forms.Label();
			this.lblStyleBackColor = new System.Windows.Forms.Label();
			this.lblStyleBorderStyle = new System.Windows.Forms.Label();
			this.colorCmbForeColor = new GrapeCity.Win.Spread.InputMan.CellType.Design.ColorEditor();
			this.grpStyle = new System.Windows.Forms.GroupBox();
			this.lstStyles = new System.Windows.Forms.ListBox();
			this.tabPageSubStyle = new System.Windows.Forms.TabPage();
			this.grpSubStyleProperty = new System.Windows.Forms.GroupBox();
			this.subStyleEditor = new GrapeCity.Win.Spread.InputMan.CellType.Design.SubStyleEditor();
			this.grpSubStyleSubStyle = new System.Windows.Forms.GroupBox();
			this.lstSubStyles = new System.Windows.Forms.ListBox();
			this.tabPageWeekdays = new System.Windows.Forms.TabPage();
			this.grpWeekdaysSubStyle = new System.Windows.Forms.GroupBox();
			this.subStyleEditorWeekdays = new GrapeCity.Win.Spread.InputMan.CellType.Design.SubStyleEditor();
			this.grpWeekdaysProperty = new System.Windows.Forms.GroupBox();
			this.btnWeekdaysClear = new System.Windows.Forms.Button();
			this.btnWeekdaysSelectAll = new System.Windows.Forms.Button();
			this.lblWeekFlags = new System.Windows.Forms.Label();
			this.clstWeekFlags = new System.Windows.Forms.CheckedListBox();
			this.cmbReflectToTitle = new System.Windows.Forms.ComboBox();
			this.lblReflectToTitle = new System.Windows.Forms.Label();
			this.txtDayName = new System.Windows.Forms.TextBox();
			this.lblDayName = new System.Windows.Forms.Label();
			this.grpWeekDay = new System.Windows.Forms.GroupBox();
			this.lstWeekdays = new System.Windows.Forms.ListBox();
			this.tabPageHolidays = new System.Windows.Forms.TabPage();
			this.tabHolidaySetting = new System.Windows.Forms.TabControl();
			this.tabPageHoildayStyle = new System.Windows.Forms.TabPage();
			this.subStyleEditorHoildayStyle = new GrapeCity.Win.Spread.InputMan.CellType.Design.SubStyleEditor();
			this.txtName = new System.Windows.Forms.TextBox();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.lblHoildayStyleName = new System.Windows.Forms.Label();
			this.lblKey = new System.Windows.Forms.Label();
			this.tabPageHoildaySetting = new System.Windows.Forms.TabPage();
			this.ppgEditor = new System.Windows.Forms.PropertyGrid();
			this.cmbDayType = new System.Windows.Forms.ComboBox();
			this.lblDayType = new System.Windows.Forms.Label();
			this.btnHolidaySettingDelete = new System.Windows.Forms.Button();
			this.btnHolidaySettingAdd = new System.Windows.Forms.Button();
			this.lstHolidays = new System.Windows.Forms.ListBox();
			this.tabPageHoildayPolicy = new System.Windows.Forms.TabPage();
			this.btnHoildayPolicyClear = new System.Windows.Forms.Button();
			this.btnHolidayPolicySelectAll = new System.Windows.Forms.Button();
			this.clstHoildaysWeekFlags = new System.Windows.Forms.CheckedListBox();
			this.lblHolidaysWeekflags = new System.Windows.Forms.Label();
			this.cmbOverride = new System.Windows.Forms.ComboBox();
			this.lblOverride = new System.Windows.Forms.Label();
			this.lstOverrideWeekdays = new System.Windows.Forms.ListBox();
			this.lblOverrideWeekdays = new System.Windows.Forms.Label();
			this.grpActiveHoildayStyle = new System.Windows.Forms.GroupBox();
			this.btnActiveHolidaySave = new System.Windows.Forms.Button();
			this.btnActiveHolidayLoad = new System.Windows.Forms.Button();
			this.btnActiveHolidayDelete = new System.Windows.Forms.Button();
			this.btnActiveHolidayAdd = new System.Windows.Forms.Button();
			this.clstActiveHolidayStyles = new System.Windows.Forms.CheckedListBox();
			this.grpGeneralValue = new System.Windows.Forms.GroupBox();
			this.dateTimeEditorMinDate = new GrapeCity.Win.Spread.InputMan.CellType.Design.DateTimeEditor();
			this.dateTimeEditorMaxDate = new GrapeCity.Win.Spread.InputMan.CellType.Design.DateTimeEditor();
			this.dateTimeEditorFoucsDate = new GrapeCity.Win.Spread.InputMan.CellType.Design.DateTimeEditor();
			this.dateTimeEditorSelectedDate = new GrapeCity.Win.Spread.InputMan.CellType.Design.DateTimeEditor();
			this.lblMinDate = new System.Windows.Forms.Label();
			this.lblMaxDate = new System.Windows.Forms.Label();
			this.lblFocusDate = new System.Windows.Forms.Label();
			this.lblSelectedDate = new System.Windows.Forms.Label();
			this.grpGeneralSetting = new System.Windows.Forms.GroupBox();
			this.txtOverrideTipText = new System.Windows.Forms.TextBox();
			this.lblOverrideTipText = new System.Windows.Forms.Label();
			this.cmbAllowSelection = new System.Windows.Forms.ComboBox();
			this.lblAllowSelection = new System.Windows.Forms.Label();
			this.btnHolidayAdd = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.tabStyle.SuspendLayout();
			this.tabPageAppearance.SuspendLayout();
			this.grpHeader.SuspendLayout();
			this.grpAppearance.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.tabPageLayout.SuspendLayout();
			this.grpMargins.SuspendLayout();
			this.grpNavigator.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numberEditorScrollRate)).BeginInit();
			this.grpLayoutAppearance.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHeaderHeight)).BeginInit();
			this.grpCalendarDimensions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numColumn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numRow)).BeginInit();
			this.tabPageLines.SuspendLayout();
			this.tabPageStyle.SuspendLayout();
			this.grpStyleAppearance.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorCmbBorderColor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorCmbBackColor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colorCmbForeColor)).BeginInit();
			this.grpStyle.SuspendLayout();
			this.tabPageSubStyle.SuspendLayout();
			this.grpSubStyleProperty.SuspendLayout();
			this.grpSubStyleSubStyle.SuspendLayout();
			this.tabPageWeekdays.SuspendLayout();
			this.grpWeekdaysSubStyle.SuspendLayout();
			this.grpWeekdaysProperty.SuspendLayout();
			this.grpWeekDay.SuspendLayout();
			this.tabPageHolidays.SuspendLayout();
			this.tabHolidaySetting.SuspendLayout();
			this.tabPageHoildayStyle.SuspendLayout();
			this.tabPageHoildaySetting.SuspendLayout();
			this.tabPageHoildayPolicy.SuspendLayout();
			this.grpActiveHoildayStyle.SuspendLayout();
			this.grpGeneralValue.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorMinDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorMaxDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorFoucsDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorSelectedDate)).BeginInit();
			this.grpGeneralSetting.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// dropDownButton1
			// 
			this.dropDownButton1.Name = "dropDownButton1";
			// 
			// dropDownButton2
			// 
			this.dropDownButton2.Name = "dropDownButton2";
			// 
			// dropDownButton3
			// 
			this.dropDownButton3.Name = "dropDownButton3";
			// 
			// dropDownButton4
			// 
			this.dropDownButton4.Name = "dropDownButton4";
			// 
			// spinButton1
			// 
			this.spinButton1.Name = "spinButton1";
			// 
			// spinButton2
			// 
			this.spinButton2.Name = "spinButton2";
			// 
			// spinButton3
			// 
			this.spinButton3.Name = "spinButton3";
			// 
			// spinButton4
			// 
			this.spinButton4.Name = "spinButton4";
			// 
			// tabStyle
			// 
			this.tabStyle.Controls.Add(this.tabPageAppearance);
			this.tabStyle.Controls.Add(this.tabPageLayout);
			this.tabStyle.Controls.Add(this.tabPageLines);
			this.tabStyle.Controls.Add(this.tabPageStyle);
			this.tabStyle.Controls.Add(this.tabPageSubStyle);
			this.tabStyle.Controls.Add(this.tabPageWeekdays);
			this.tabStyle.Controls.Add(this.tabPageHolidays);
			this.tabStyle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabStyle.Location = new System.Drawing.Point(0, 0);
			this.tabStyle.Name = "tabStyle";
			this.tabStyle.SelectedIndex = 0;
			this.tabStyle.Size = new System.Drawing.Size(549, 380);
			this.tabStyle.TabIndex = 0;
			// 
			// tabPageAppearance
			// 
			this.tabPageAppearance.Controls.Add(this.grpHeader);
			this.tabPageAppearance.Controls.Add(this.grpAppearance);
			this.tabPageAppearance.Location = new System.Drawing.Point(4, 22);
			this.tabPageAppearance.Name = "tabPageAppearance";
			this.tabPageAppearance.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageAppearance.Size = new System.Drawing.Size(541, 354);
			this.tabPageAppearance.TabIndex = 1;
			this.tabPageAppearance.Text = "Appearance";
			this.tabPageAppearance.UseVisualStyleBackColor = true;
			// 
			// grpHeader
			// 
			this.grpHeader.Controls.Add(this.cmbHeaderFormat);
			this.grpHeader.Controls.Add(this.ckbUseHeaderFormat);
			this.grpHeader.Controls.Add(this.lblHeaderFormat);
			this.SetLocalizable(this.grpHeader, true);
			this.grpHeader.Location = new System.Drawing.Point(353, 6);
			this.grpHeader.Name = "grpHeader";
			this.grpHeader.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
			this.grpHeader.Size = new System.Drawing.Size(182, 228);
			this.grpHeader.TabIndex = 1;
			this.grpHeader.TabStop = false;
			this.grpHeader.Text = "Header";
			// 
			// cmbHeaderFormat
			// 
			this.cmbHeaderFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.cmbHeaderFormat.FormattingEnabled = true;
			this.cmbHeaderFormat.Location = new System.Drawing.Point(13, 39);
			this.cmbHeaderFormat.Name = "cmbHeaderFormat";
			this.SetSelectedPropertyName(this.cmbHeaderFormat, "HeaderFormat");
			this.cmbHeaderFormat.Size = new System.Drawing.Size(150, 21);
			this.cmbHeaderFormat.TabIndex = 0;
			// 
			// ckbUseHeaderFormat
			// 
			this.ckbUseHeaderFormat.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.ckbUseHeaderFormat.AutoSize = true;
			this.SetLocalizable(this.ckbUseHeaderFormat, true);
			this.ckbUseHeaderFormat.Location = new System.Drawing.Point(13, 81);
			this.ckbUseHeaderFormat.Name = "ckbUseHeaderFormat";
			this.SetSelectedPropertyName(this.ckbUseHeaderFormat, "UseHeaderFormat");
			this.ckbUseHeaderFormat.Size = new System.Drawing.Size(112, 17);
			this.ckbUseHeaderFormat.TabIndex = 1;
			this.ckbUseHeaderFormat.Text = "UseHeaderFormat";
			this.ckbUseHeaderFormat.UseVisualStyleBackColor = true;
			// 
			// lblHeaderFormat
			// 
			this.lblHeaderFormat.AutoSize = true;
			this.SetLocalizable(this.lblHeaderFormat, true);
			this.lblHeaderFormat.Location = new System.Drawing.Point(10, 23);
			this.lblHeaderFormat.Name = "lblHeaderFormat";
			this.lblHeaderFormat.Size = new System.Drawing.Size(74, 13);
			this.lblHeaderFormat.TabIndex = 0;
			this.lblHeaderFormat.Text = "HeaderFormat";
			// 
			// grpAppearance
			// 
			this.grpAppearance.Controls.Add(this.tableLayoutPanel1);
			this.SetLocalizable(this.grpAppearance, true);
			this.grpAppearance.Location = new System.Drawing.Point(6, 6);
			this.grpAppearance.Name = "grpAppearance";
			this.grpAppearance.Padding = new System.Windows.Forms.Padding(5);
			this.grpAppearance.Size = new System.Drawing.Size(341, 228);
			this.grpAppearance.TabIndex = 0;
			this.grpAppearance.TabStop = false;
			this.grpAppearance.Text = "Appearance";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.80328F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.19672F));
			this.tableLayoutPanel1.Controls.Add(this.lblFlatStyle, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.cmbFirstMonthInView, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.lblFirstMonthInView, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.cmbFirstDayOfWeek, 2, 5);
			this.tableLayoutPanel1.Controls.Add(this.cmbFlatStyle, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.cmbFoucsRectangle, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.lblBorderStyle, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.cmbEmptyRows, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.lblFirstDayOfWeek, 2, 4);
			this.tableLayoutPanel1.Controls.Add(this.cmbBorderStyle, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblFocusRectangle, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblEmptyRows, 2, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(5, 18);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 6;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(331, 205);
			this.tableLayoutPanel1.TabIndex = 17;
			// 
			// lblFlatStyle
			// 
			this.lblFlatStyle.AutoSize = true;
			this.lblFlatStyle.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.SetLocalizable(this.lblFlatStyle, true);
			this.lblFlatStyle.Location = new System.Drawing.Point(3, 2);
			this.lblFlatStyle.Name = "lblFlatStyle";
			this.lblFlatStyle.Size = new System.Drawing.Size(165, 13);
			this.lblFlatStyle.TabIndex = 2;
			this.lblFlatStyle.Text = "FlatStyle";
			// 
			// cmbFirstMonthInView
			// 
			this.cmbFirstMonthInView.Dock = System.Windows.Forms.DockStyle.Top;
			this.cmbFirstMonthInView.FormattingEnabled = true;
			this.cmbFirstMonthInView.Location = new System.Drawing.Point(3, 125);
			this.cmbFirstMonthInView.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
			this.cmbFirstMonthInView.Name = "cmbFirstMonthInView";
			this.SetSelectedPropertyName(this.cmbFirstMonthInView, "FirstMonthInView");
			this.cmbFirstMonthInView.Size = new System.Drawing.Size(155, 21);
			this.cmbFirstMonthInView.TabIndex = 3;
			// 
			// lblFirstMonthInView
			// 
			this.lblFirstMonthInView.AutoSize = true;
			this.lblFirstMonthInView.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.SetLocalizable(this.lblFirstMonthInView, true);
			this.lblFirstMonthInView.Location = new System.Drawing.Point(3, 109);
			this.lblFirstMonthInView.Name = "lblFirstMonthInView";
			this.lblFirstMonthInView.Size = new System.Drawing.Size(165, 13);
			this.lblFirstMonthInView.TabIndex = 8;
			this.lblFirstMonthInView.Text = "FirstMonthInView";
			// 
			// cmbFirstDayOfWeek
			// 
			this.cmbFirstDayOfWeek.Dock = System.Windows.Forms.DockStyle.Top;
			this.cmbFirstDayOfWeek.FormattingEnabled = true;
			this.cmbFirstDayOfWeek.Location = new System.Drawing.Point(174, 125);
			this.cmbFirstDayOfWeek.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
			this.cmbFirstDayOfWeek.Name = "cmbFirstDayOfWeek";
			this.SetSelectedPropertyName(this.cmbFirstDayOfWeek, "FirstDayOfWeek");
			this.cmbFirstDayOfWeek.Size = new System.Drawing.Size(144, 21);
			this.cmbFirstDayOfWeek.TabIndex = 6;
			// 
			// cmbFlatStyle
			// 
			this.cmbFlatStyle.Dock = System.Windows.Forms.DockStyle.Top;
			this.cmbFlatStyle.FormattingEnabled = true;
			this.cmbFlatStyle.Location = new System.Drawing.Point(3, 18);
			this.cmbFlatStyle.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
			this.cmbFlatStyle.Name = "cmbFlatStyle";
			this.SetSelectedPropertyName(this.cmbFlatStyle, "FlatStyle");
			this.cmbFlatStyle.Size = new System.Drawing.Size(155, 21);
			this.cmbFlatStyle.TabIndex = 0;
			// 
			// cmbFoucsRectangle
			// 
			this.cmbFoucsRectangle.Dock = System.Windows.Forms.DockStyle.Top;
			this.cmbFoucsRectangle.FormattingEnabled = true;
			this.cmbFoucsRectangle.Location = new System.Drawing.Point(3, 71);
			this.cmbFoucsRectangle.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
			this.cmbFoucsRectangle.Name = "cmbFoucsRectangle";
			this.SetSelectedPropertyName(this.cmbFoucsRectangle, "FocusRectangle");
			this.cmbFoucsRectangle.Size = new System.Drawing.Size(155, 21);
			this.cmbFoucsRectangle.TabIndex = 2;
			// 
			// lblBorderStyle
			// 
			this.lblBorderStyle.AutoSize = true;
			this.lblBorderStyle.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.SetLocalizable(this.lblBorderStyle, true);
			this.lblBorderStyle.Location = new System.Drawing.Point(174, 2);
			this.lblBorderStyle.Name = "lblBorderStyle";
			this.lblBorderStyle.Size = new System.Drawing.Size(154, 13);
			this.lblBorderStyle.TabIndex = 3;
			this.lblBorderStyle.Text = "BorderStyle";
			// 
			// cmbEmptyRows
			// 
			this.cmbEmptyRows.Dock = System.Windows.Forms.DockStyle.Top;
			this.cmbEmptyRows.FormattingEnabled = true;
			this.cmbEmptyRows.Location = new System.Drawing.Point(174, 71);
			this.cmbEmptyRows.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
			this.cmbEmptyRows.Name = "cmbEmptyRows";
			this.SetSelectedPropertyName(this.cmbEmptyRows, "EmptyRows");
			this.cmbEmptyRows.Size = new System.Drawing.Size(144, 21);
			this.cmbEmptyRows.TabIndex = 5;
			// 
			// lblFirstDayOfWeek
			// 
			this.lblFirstDayOfWeek.AutoSize = true;
			this.lblFirstDayOfWeek.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.SetLocalizable(this.lblFirstDayOfWeek, true);
			this.lblFirstDayOfWeek.Location = new System.Drawing.Point(174, 109);
			this.lblFirstDayOfWeek.Name = "lblFirstDayOfWeek";
			this.lblFirstDayOfWeek.Size = new System.Drawing.Size(154, 13);
			this.lblFirstDayOfWeek.TabIndex = 7;
			this.lblFirstDayOfWeek.Text = "FirstDayOfWeek";
			// 
			// cmbBorderStyle
			// 
			this.cmbBorderStyle.Dock = System.Windows.Forms.DockStyle.Top;
			this.cmbBorderStyle.FormattingEnabled = true;
			this.cmbBorderStyle.Location = new System.Drawing.Point(174, 18);
			this.cmbBorderStyle.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
			this.cmbBorderStyle.Name = "cmbBorderStyle";
			this.SetSelectedPropertyName(this.cmbBorderStyle, "BorderStyle");
			this.cmbBorderStyle.Size = new System.Drawing.Size(144, 21);
			this.cmbBorderStyle.TabIndex = 4;
			// 
			// lblFocusRectangle
			// 
			this.lblFocusRectangle.AutoSize = true;
			this.lblFocusRectangle.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.SetLocalizable(this.lblFocusRectangle, true);
			this.lblFocusRectangle.Location = new System.Drawing.Point(3, 55);
			this.lblFocusRectangle.Name = "lblFocusRectangle";
			this.lblFocusRectangle.Size = new System.Drawing.Size(165, 13);
			this.lblFocusRectangle.TabIndex = 6;
			this.lblFocusRectangle.Text = "FocusRectangle";
			// 
			// lblEmptyRows
			// 
			this.lblEmptyRows.AutoSize = true;
			this.lblEmptyRows.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.SetLocalizable(this.lblEmptyRows, true);
			this.lblEmptyRows.Location = new System.Drawing.Point(174, 55);
			this.lblEmptyRows.Name = "lblEmptyRows";
			this.lblEmptyRows.Size = new System.Drawing.Size(154, 13);
			this.lblEmptyRows.TabIndex = 4;
			this.lblEmptyRows.Text = "EmptyRows";
			// 
			// tabPageLayout
			// 
			this.tabPageLayout.Controls.Add(this.grpMargins);
			this.tabPageLayout.Controls.Add(this.grpNavigator);
			this.tabPageLayout.Controls.Add(this.grpLayoutAppearance);
			this.tabPageLayout.Controls.Add(this.grpCalendarDimensions);
			this.tabPageLayout.Location = new System.Drawing.Point(4, 22);
			this.tabPageLayout.Name = "tabPageLayout";
			this.tabPageLayout.Size = new System.Drawing.Size(192, 74);
			this.tabPageLayout.TabIndex = 2;
			this.tabPageLayout.Text = "Layout";
			this.tabPageLayout.UseVisualStyleBackColor = true;
			// 
			// grpMargins
			// 
			this.grpMargins.Controls.Add(this.ppgMargins);
			this.grpMargins.Controls.Add(this.lstMargin);
			this.SetLocalizable(this.grpMargins, true);
			this.grpMargins.Location = new System.Drawing.Point(375, 14);
			this.grpMargins.Name = "grpMargins";
			this.grpMargins.Padding = new System.Windows.Forms.Padding(5);
			this.grpMargins.Size = new System.Drawing.Size(163, 327);
			this.grpMargins.TabIndex = 3;
			this.grpMargins.TabStop = false;
			this.grpMargins.Text = "Margins";
			// 
			// ppgMargins
			// 
			this.ppgMargins.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ppgMargins.Location = new System.Drawing.Point(5, 148);
			this.ppgMargins.Name = "ppgMargins";
			this.ppgMargins.Size = new System.Drawing.Size(153, 174);
			this.ppgMargins.TabIndex = 1;
			this.ppgMargins.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.ppgMargins_PropertyValueChanged);
			// 
			// lstMargin
			// 
			this.lstMargin.Dock = System.Windows.Forms.DockStyle.Top;
			this.lstMargin.FormattingEnabled = true;
			this.lstMargin.Location = new System.Drawing.Point(5, 18);
			this.lstMargin.Name = "lstMargin";
			this.lstMargin.Size = new System.Drawing.Size(153, 82);
			this.lstMargin.TabIndex = 0;
			this.lstMargin.SelectedIndexChanged += new System.EventHandler(this.lstMargin_SelectedIndexChanged);
			// 
			// grpNavigator
			// 
			this.grpNavigator.Controls.Add(this.numberEditorScrollRate);
			this.grpNavigator.Controls.Add(this.ckbShowScrollTip);
			this.grpNavigator.Controls.Add(this.cmbScorllTipAlign);
			this.grpNavigator.Controls.Add(this.lblScorllTipAlign);
			this.grpNavigator.Controls.Add(this.lblScrollRate);
			this.grpNavigator.Controls.Add(this.cmbNavaigatorOrientation);
			this.grpNavigator.Controls.Add(this.lblNavigatorOrientation);
			this.grpNavigator.Controls.Add(this.cmbShowNavigator);
			this.grpNavigator.Controls.Add(this.lblShowNavigator);
			this.SetLocalizable(this.grpNavigator, true);
			this.grpNavigator.Location = new System.Drawing.Point(199, 97);
			this.grpNavigator.Name = "grpNavigator";
			this.grpNavigator.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
			this.grpNavigator.Size = new System.Drawing.Size(170, 244);
			this.grpNavigator.TabIndex = 2;
			this.grpNavigator.TabStop = false;
			this.grpNavigator.Text = "Navigator";
			// 
			// numberEditorScrollRate
			// 
			this.numberEditorScrollRate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.numberEditorScrollRate.DropDown.AllowDrop = false;
			this.numberEditorScrollRate.Fields.DecimalPart.MaxDigits = 0;
			this.numberEditorScrollRate.Fields.IntegerPart.MaxDigits = 9;
			this.numberEditorScrollRate.Fields.IntegerPart.MinDigits = 1;
			this.numberEditorScrollRate.Location = new System.Drawing.Point(12, 123);
			this.numberEditorScrollRate.Name = "numberEditorScrollRate";
			this.numberEditorScrollRate.PopUpCalculator.AllowPopUp = false;
			this.SetSelectedPropertyName(this.numberEditorScrollRate, "ScrollRate");
			this.numberEditorScrollRate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton1
						});
			this.numberEditorScrollRate.Size = new System.Drawing.Size(130, 20);
			this.numberEditorScrollRate.TabIndex = 5;
			this.numberEditorScrollRate.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
			// 
			// ckbShowScrollTip
			// 
			this.ckbShowScrollTip.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.ckbShowScrollTip.AutoSize = true;
			this.SetLocalizable(this.ckbShowScrollTip, true);
			this.ckbShowScrollTip.Location = new System.Drawing.Point(7, 205);
			this.ckbShowScrollTip.Name = "ckbShowScrollTip";
			this.SetSelectedPropertyName(this.ckbShowScrollTip, "ShowScrollTip");
			this.ckbShowScrollTip.Size = new System.Drawing.Size(94, 17);
			this.ckbShowScrollTip.TabIndex = 8;
			this.ckbShowScrollTip.Text = "ShowScrollTip";
			this.ckbShowScrollTip.UseVisualStyleBackColor = true;
			// 
			// cmbScorllTipAlign
			// 
			this.cmbScorllTipAlign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.cmbScorllTipAlign.FormattingEnabled = true;
			this.cmbScorllTipAlign.Location = new System.Drawing.Point(7, 169);
			this.cmbScorllTipAlign.Name = "cmbScorllTipAlign";
			this.SetSelectedPropertyName(this.cmbScorllTipAlign, "ScrollTipAlign");
			this.cmbScorllTipAlign.Size = new System.Drawing.Size(139, 21);
			this.cmbScorllTipAlign.TabIndex = 7;
			// 
			// lblScorllTipAlign
			// 
			this.lblScorllTipAlign.AutoSize = true;
			this.SetLocalizable(this.lblScorllTipAlign, true);
			this.lblScorllTipAlign.Location = new System.Drawing.Point(7, 148);
			this.lblScorllTipAlign.Name = "lblScorllTipAlign";
			this.lblScorllTipAlign.Size = new System.Drawing.Size(71, 13);
			this.lblScorllTipAlign.TabIndex = 6;
			this.lblScorllTipAlign.Text = "ScrollTipAlign";
			// 
			// lblScrollRate
			// 
			this.lblScrollRate.AutoSize = true;
			this.SetLocalizable(this.lblScrollRate, true);
			this.lblScrollRate.Location = new System.Drawing.Point(7, 106);
			this.lblScrollRate.Name = "lblScrollRate";
			this.lblScrollRate.Size = new System.Drawing.Size(56, 13);
			this.lblScrollRate.TabIndex = 4;
			this.lblScrollRate.Text = "ScrollRate";
			// 
			// cmbNavaigatorOrientation
			// 
			this.cmbNavaigatorOrientation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.cmbNavaigatorOrientation.FormattingEnabled = true;
			this.cmbNavaigatorOrientation.Location = new System.Drawing.Point(7, 82);
			this.cmbNavaigatorOrientation.Name = "cmbNavaigatorOrientation";
			this.SetSelectedPropertyName(this.cmbNavaigatorOrientation, "NavigatorOrientation");
			this.cmbNavaigatorOrientation.Size = new System.Drawing.Size(138, 21);
			this.cmbNavaigatorOrientation.TabIndex = 3;
			// 
			// lblNavigatorOrientation
			// 
			this.lblNavigatorOrientation.AutoSize = true;
			this.SetLocalizable(this.lblNavigatorOrientation, true);
			this.lblNavigatorOrientation.Location = new System.Drawing.Point(7, 64);
			this.lblNavigatorOrientation.Name = "lblNavigatorOrientation";
			this.lblNavigatorOrientation.Size = new System.Drawing.Size(104, 13);
			this.lblNavigatorOrientation.TabIndex = 2;
			this.lblNavigatorOrientation.Text = "NavigatorOrientation";
			// 
			// cmbShowNavigator
			// 
			this.cmbShowNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.cmbShowNavigator.FormattingEnabled = true;
			this.cmbShowNavigator.Location = new System.Drawing.Point(7, 39);
			this.cmbShowNavigator.Name = "cmbShowNavigator";
			this.SetSelectedPropertyName(this.cmbShowNavigator, "ShowNavigator");
			this.cmbShowNavigator.Size = new System.Drawing.Size(138, 21);
			this.cmbShowNavigator.TabIndex = 1;
			// 
			// lblShowNavigator
			// 
			this.lblShowNavigator.AutoSize = true;
			this.SetLocalizable(this.lblShowNavigator, true);
			this.lblShowNavigator.Location = new System.Drawing.Point(7, 21);
			this.lblShowNavigator.Name = "lblShowNavigator";
			this.lblShowNavigator.Size = new System.Drawing.Size(80, 13);
			this.lblShowNavigator.TabIndex = 0;
			this.lblShowNavigator.Text = "ShowNavigator";
			// 
			// grpLayoutAppearance
			// 
			this.grpLayoutAppearance.Controls.Add(this.ckbShowTodayMark);
			this.grpLayoutAppearance.Controls.Add(this.ckbShowWeekNumber);
			this.grpLayoutAppearance.Controls.Add(this.ckbShowTrailing);
			this.grpLayoutAppearance.Controls.Add(this.ckbShowHeader);
			this.grpLayoutAppearance.Controls.Add(this.numHeaderHeight);
			this.grpLayoutAppearance.Controls.Add(this.lblHeaderHeight);
			this.SetLocalizable(this.grpLayoutAppearance, true);
			this.grpLayoutAppearance.Location = new System.Drawing.Point(3, 97);
			this.grpLayoutAppearance.Name = "grpLayoutAppearance";
			this.grpLayoutAppearance.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
			this.grpLayoutAppearance.Size = new System.Drawing.Size(190, 244);
			this.grpLayoutAppearance.TabIndex = 1;
			this.grpLayoutAppearance.TabStop = false;
			this.grpLayoutAppearance.Text = "Appearance";
			// 
			// ckbShowTodayMark
			// 
			this.ckbShowTodayMark.AutoSize = true;
			this.SetLocalizable(this.ckbShowTodayMark, true);
			this.ckbShowTodayMark.Location = new System.Drawing.Point(7, 150);
			this.ckbShowTodayMark.Name = "ckbShowTodayMark";
			this.SetSelectedPropertyName(this.ckbShowTodayMark, "ShowTodayMark");
			this.ckbShowTodayMark.Size = new System.Drawing.Size(107, 17);
			this.ckbShowTodayMark.TabIndex = 5;
			this.ckbShowTodayMark.Text = "ShowTodayMark";
			this.ckbShowTodayMark.UseVisualStyleBackColor = true;
			// 
			// ckbShowWeekNumber
			// 
			this.ckbShowWeekNumber.AutoSize = true;
			this.SetLocalizable(this.ckbShowWeekNumber, true);
			this.ckbShowWeekNumber.Location = new System.Drawing.Point(7, 125);
			this.ckbShowWeekNumber.Name = "ckbShowWeekNumber";
			this.SetSelectedPropertyName(this.ckbShowWeekNumber, "ShowWeekNumber");
			this.ckbShowWeekNumber.Size = new System.Drawing.Size(119, 17);
			this.ckbShowWeekNumber.TabIndex = 4;
			this.ckbShowWeekNumber.Text = "ShowWeekNumber";
			this.ckbShowWeekNumber.UseVisualStyleBackColor = true;
			// 
			// ckbShowTrailing
			// 
			this.ckbShowTrailing.AutoSize = true;
			this.SetLocalizable(this.ckbShowTrailing, true);
			this.ckbShowTrailing.Location = new System.Drawing.Point(7, 98);
			this.ckbShowTrailing.Name = "ckbShowTrailing";
			this.SetSelectedPropertyName(this.ckbShowTrailing, "ShowTrailing");
			this.ckbShowTrailing.Size = new System.Drawing.Size(87, 17);
			this.ckbShowTrailing.TabIndex = 3;
			this.ckbShowTrailing.Text = "ShowTrailing";
			this.ckbShowTrailing.UseVisualStyleBackColor = true;
			// 
			// ckbShowHeader
			// 
			this.ckbShowHeader.AutoSize = true;
			this.SetLocalizable(this.ckbShowHeader, true);
			this.ckbShowHeader.Location = new System.Drawing.Point(7, 71);
			this.ckbShowHeader.Name = "ckbShowHeader";
			this.SetSelectedPropertyName(this.ckbShowHeader, "ShowHeader");
			this.ckbShowHeader.Size = new System.Drawing.Size(88, 17);
			this.ckbShowHeader.TabIndex = 2;
			this.ckbShowHeader.Text = "ShowHeader";
			this.ckbShowHeader.UseVisualStyleBackColor = true;
			// 
			// numHeaderHeight
			// 
			this.numHeaderHeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.numHeaderHeight.DropDown.AllowDrop = false;
			this.numHeaderHeight.Fields.DecimalPart.MaxDigits = 0;
			this.numHeaderHeight.Fields.IntegerPart.MaxDigits = 9;
			this.numHeaderHeight.Fields.IntegerPart.MinDigits = 1;
			this.numHeaderHeight.Location = new System.Drawing.Point(13, 39);
			this.numHeaderHeight.Name = "numHeaderHeight";
			this.numHeaderHeight.PopUpCalculator.AllowPopUp = false;
			this.SetSelectedPropertyName(this.numHeaderHeight, "HeaderHeight");
			this.numHeaderHeight.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton2
						});
			this.numHeaderHeight.Size = new System.Drawing.Size(148, 20);
			this.numHeaderHeight.TabIndex = 1;
			this.numHeaderHeight.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
			// 
			// lblHeaderHeight
			// 
			this.lblHeaderHeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblHeaderHeight.AutoSize = true;
			this.SetLocalizable(this.lblHeaderHeight, true);
			this.lblHeaderHeight.Location = new System.Drawing.Point(7, 21);
			this.lblHeaderHeight.Name = "lblHeaderHeight";
			this.lblHeaderHeight.Size = new System.Drawing.Size(73, 13);
			this.lblHeaderHeight.TabIndex = 0;
			this.lblHeaderHeight.Text = "HeaderHeight";
			// 
			// grpCalendarDimensions
			// 
			this.grpCalendarDimensions.Controls.Add(this.numColumn);
			this.grpCalendarDimensions.Controls.Add(this.numRow);
			this.grpCalendarDimensions.Controls.Add(this.lblColumn);
			this.grpCalendarDimensions.Controls.Add(this.lblRow);
			this.SetLocalizable(this.grpCalendarDimensions, true);
			this.grpCalendarDimensions.Location = new System.Drawing.Point(3, 14);
			this.grpCalendarDimensions.Name = "grpCalendarDimensions";
			this.grpCalendarDimensions.Padding = new System.Windows.Forms.Padding(10);
			this.grpCalendarDimensions.Size = new System.Drawing.Size(366, 77);
			this.grpCalendarDimensions.TabIndex = 0;
			this.grpCalendarDimensions.TabStop = false;
			this.grpCalendarDimensions.Text = "CalendarDimensions";
			// 
			// numColumn
			// 
			this.numColumn.DropDown.AllowDrop = false;
			this.numColumn.Fields.DecimalPart.MaxDigits = 0;
			this.numColumn.Fields.IntegerPart.MaxDigits = 2;
			this.numColumn.Fields.IntegerPart.MinDigits = 1;
			this.numColumn.Location = new System.Drawing.Point(167, 39);
			this.numColumn.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
			this.numColumn.Name = "numColumn";
			this.numColumn.PopUpCalculator.AllowPopUp = false;
			this.numColumn.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton3
						});
			this.numColumn.Size = new System.Drawing.Size(135, 20);
			this.numColumn.TabIndex = 3;
			this.numColumn.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
			this.numColumn.ValueChanged += new System.EventHandler(this.numColumn_ValueChanged);
			this.numColumn.Leave += new System.EventHandler(this.numColumn_Leave);
			// 
			// numRow
			// 
			this.numRow.DropDown.AllowDrop = false;
			this.numRow.Fields.DecimalPart.MaxDigits = 0;
			this.numRow.Fields.IntegerPart.MaxDigits = 2;
			this.numRow.Fields.IntegerPart.MinDigits = 1;
			this.numRow.Location = new System.Drawing.Point(13, 39);
			this.numRow.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
			this.numRow.Name = "numRow";
			this.numRow.PopUpCalculator.AllowPopUp = false;
			this.numRow.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton4
						});
			this.numRow.Size = new System.Drawing.Size(116, 20);
			this.numRow.TabIndex = 2;
			this.numRow.ValueSign = GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive;
			this.numRow.ValueChanged += new System.EventHandler(this.numRow_ValueChanged);
			this.numRow.Leave += new System.EventHandler(this.numRow_Leave);
			// 
			// lblColumn
			// 
			this.lblColumn.AutoSize = true;
			this.SetLocalizable(this.lblColumn, true);
			this.lblColumn.Location = new System.Drawing.Point(164, 23);
			this.lblColumn.Name = "lblColumn";
			this.lblColumn.Size = new System.Drawing.Size(42, 13);
			this.lblColumn.TabIndex = 1;
			this.lblColumn.Text = "Column";
			// 
			// lblRow
			// 
			this.lblRow.AutoSize = true;
			this.SetLocalizable(this.lblRow, true);
			this.lblRow.Location = new System.Drawing.Point(13, 23);
			this.lblRow.Name = "lblRow";
			this.lblRow.Size = new System.Drawing.Size(29, 13);
			this.lblRow.TabIndex = 0;
			this.lblRow.Text = "Row";
			// 
			// tabPageLines
			// 
			this.tabPageLines.Controls.Add(this.gridEditorLines);
			this.tabPageLines.Location = new System.Drawing.Point(4, 22);
			this.tabPageLines.Name = "tabPageLines";
			this.tabPageLines.Size = new System.Drawing.Size(192, 74);
			this.tabPageLines.TabIndex = 3;
			this.tabPageLines.Text = "Lines";
			this.tabPageLines.UseVisualStyleBackColor = true;
			// 
			// gridEditorLines
			// 
			this.gridEditorLines.Location = new System.Drawing.Point(24, 12);
			this.gridEditorLines.Name = "gridEditorLines";
			this.SetSelectedPropertyName(this.gridEditorLines, "Lines");
			this.gridEditorLines.Size = new System.Drawing.Size(494, 310);
			this.gridEditorLines.TabIndex = 0;
			// 
			// tabPageStyle
			// 
			this.tabPageStyle.Controls.Add(this.fontEditorFontStyle);
			this.tabPageStyle.Controls.Add(this.bevelEditor);
			this.tabPageStyle.Controls.Add(this.ckbUseControlStyle);
			this.tabPageStyle.Controls.Add(this.grpStyleAppearance);
			this.tabPageStyle.Controls.Add(this.grpStyle);
			this.tabPageStyle.Location = new System.Drawing.Point(4, 22);
			this.tabPageStyle.Name = "tabPageStyle";
			this.tabPageStyle.Size = new System.Drawing.Size(192, 74);
			this.tabPageStyle.TabIndex = 4;
			this.tabPageStyle.Text = "Style";
			this.tabPageStyle.UseVisualStyleBackColor = true;
			// 
			// fontEditorFontStyle
			// 
			this.fontEditorFontStyle.Location = new System.Drawing.Point(329, 8);
			this.fontEditorFontStyle.Name = "fontEditorFontStyle";
			this.fontEditorFontStyle.Size = new System.Drawing.Size(201, 188);
			this.fontEditorFontStyle.TabIndex = 3;
			this.fontEditorFontStyle.ValueChanged += new System.EventHandler(this.fontEditorFontStyleValueChanged);
			// 
			// bevelEditor
			// 
			this.bevelEditor.Location = new System.Drawing.Point(3, 136);
			this.bevelEditor.Name = "bevelEditor";
			this.bevelEditor.Size = new System.Drawing.Size(143, 204);
			this.bevelEditor.TabIndex = 1;
			this.bevelEditor.ValueChanged += new System.EventHandler(this.RaiseStyleValueChanged);
			// 
			// ckbUseControlStyle
			// 
			this.ckbUseControlStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.ckbUseControlStyle.AutoSize = true;
			this.SetLocalizable(this.ckbUseControlStyle, true);
			this.ckbUseControlStyle.Location = new System.Drawing.Point(328, 81);
			this.ckbUseControlStyle.Name = "ckbUseControlStyle";
			this.SetSelectedPropertyName(this.ckbUseControlStyle, "UseControlStyle");
			this.ckbUseControlStyle.Size = new System.Drawing.Size(101, 17);
			this.ckbUseControlStyle.TabIndex = 4;
			this.ckbUseControlStyle.Text = "UseControlStyle";
			this.ckbUseControlStyle.UseVisualStyleBackColor = true;
			// 
			// grpStyleAppearance
			// 
			this.grpStyleAppearance.Controls.Add(this.cmbTextVAlign);
			this.grpStyleAppearance.Controls.Add(this.lblTextVAlign);
			this.grpStyleAppearance.Controls.Add(this.cmbTextHAlign);
			this.grpStyleAppearance.Controls.Add(this.lblTextHAlign);
			this.grpStyleAppearance.Controls.Add(this.colorCmbBorderColor);
			this.grpStyleAppearance.Controls.Add(this.colorCmbBackColor);
			this.grpStyleAppearance.Controls.Add(this.cmbTextEffect);
			this.grpStyleAppearance.Controls.Add(this.cmbStyleBorderStyle);
			this.grpStyleAppearance.Controls.Add(this.lblTextEffect);
			this.grpStyleAppearance.Controls.Add(this.lblStyleBorderColor);
			this.grpStyleAppearance.Controls.Add(this.lblStyleForeColor);
			this.grpStyleAppearance.Controls.Add(this.lblStyleBackColor);
			this.grpStyleAppearance.Controls.Add(this.lblStyleBorderStyle);
			this.grpStyleAppearance.Controls.Add(this.colorCmbForeColor);
			this.SetLocalizable(this.grpStyleAppearance, true);
			this.grpStyleAppearance.Location = new System.Drawing.Point(152, 4);
			this.grpStyleAppearance.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
			this.grpStyleAppearance.Name = "grpStyleAppearance";
			this.grpStyleAppearance.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
			this.grpStyleAppearance.Size = new System.Drawing.Size(169, 336);
			this.grpStyleAppearance.TabIndex = 2;
			this.grpStyleAppearance.TabStop = false;
			this.grpStyleAppearance.Text = "Appearance";
			// 
			// cmbTextVAlign
			// 
			this.cmbTextVAlign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.cmbTextVAlign.FormattingEnabled = true;
			this.cmbTextVAlign.Location = new System.Drawing.Point(13, 296);
			this.cmbTextVAlign.Name = "cmbTextVAlign";
			this.cmbTextVAlign.Size = new System.Drawing.Size(137, 21);
			this.cmbTextVAlign.TabIndex = 13;
			this.cmbTextVAlign.SelectedIndexChanged += new System.EventHandler(this.RaiseStyleValueChanged);
			// 
			// lblTextVAlign
			// 
			this.lblTextVAlign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblTextVAlign.AutoSize = true;
			this.SetLocalizable(this.lblTextVAlign, true);
			this.lblTextVAlign.Location = new System.Drawing.Point(10, 277);
			this.lblTextVAlign.Name = "lblTextVAlign";
			this.lblTextVAlign.Size = new System.Drawing.Size(58, 13);
			this.lblTextVAlign.TabIndex = 15;
			this.lblTextVAlign.Text = "TextVAlign";
			// 
			// cmbTextHAlign
			// 
			this.cmbTextHAlign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.cmbTextHAlign.FormattingEnabled = true;
			this.cmbTextHAlign.Location = new System.Drawing.Point(13, 252);
			this.cmbTextHAlign.Name = "cmbTextHAlign";
			this.cmbTextHAlign.Size = new System.Drawing.Size(137, 21);
			this.cmbTextHAlign.TabIndex = 11;
			this.cmbTextHAlign.SelectedIndexChanged += new System.EventHandler(this.RaiseStyleValueChanged);
			// 
			// lblTextHAlign
			// 
			this.lblTextHAlign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblTextHAlign.AutoSize = true;
			this.SetLocalizable(this.lblTextHAlign, true);
			this.lblTextHAlign.Location = new System.Drawing.Point(10, 233);
			this.lblTextHAlign.Name = "lblTextHAlign";
			this.lblTextHAlign.Size = new System.Drawing.Size(59, 13);
			this.lblTextHAlign.TabIndex = 13;
			this.lblTextHAlign.Text = "TextHAlign";
			// 
			// colorCmbBorderColor
			// 
			this.colorCmbBorderColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.colorCmbBorderColor.DropDown.AllowResize = false;
			this.colorCmbBorderColor.ImageWidth = 32;
			this.colorCmbBorderColor.Location = new System.Drawing.Point(13, 156);
			this.colorCmbBorderColor.Name = "colorCmbBorderColor";
			this.colorCmbBorderColor.Size = new System.Drawing.Size(137, 20);
			this.colorCmbBorderColor.TabIndex = 7;
			this.colorCmbBorderColor.TextBoxStyle = GrapeCity.Win.Spread.InputMan.CellType.TextBoxStyle.Editor;
			this.colorCmbBorderColor.Value = System.Drawing.Color.Empty;
			this.colorCmbBorderColor.ValueChanged += new System.EventHandler(this.colorCmbBorderColor_ModifiedChanged);
			this.colorCmbBorderColor.ErrorRaised += new System.EventHandler<System.IO.ErrorEventArgs>(this.colorCmbBorderColor_ErrorRaised);
			this.colorCmbBorderColor.ErrorDisappered += new System.EventHandler(this.colorCmbBorderColor_ErrorDisappered);
			this.colorCmbBorderColor.Leave += new System.EventHandler(this.colorCmbBorderColor_Leave);
			// 
			// colorCmbBackColor
			// 
			this.colorCmbBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.colorCmbBackColor.DropDown.AllowResize = false;
			this.colorCmbBackColor.ImageWidth = 32;
			this.colorCmbBackColor.Location = new System.Drawing.Point(13, 76);
			this.colorCmbBackColor.Name = "colorCmbBackColor";
			this.colorCmbBackColor.Size = new System.Drawing.Size(137, 20);
			this.colorCmbBackColor.TabIndex = 3;
			this.colorCmbBackColor.TextBoxStyle = GrapeCity.Win.Spread.InputMan.CellType.TextBoxStyle.Editor;
			this.colorCmbBackColor.Value = System.Drawing.Color.Empty;
			this.colorCmbBackColor.ValueChanged += new System.EventHandler(this.colorCmbBackColor_ModifiedChanged);
			this.colorCmbBackColor.ErrorRaised += new System.EventHandler<System.IO.ErrorEventArgs>(this.colorCmbBackColor_ErrorRaised);
			this.colorCmbBackColor.ErrorDisappered += new System.EventHandler(this.colorCmbBackColor_ErrorDisappered);
			this.colorCmbBackColor.Leave += new System.EventHandler(this.colorCmbBackColor_Leave);
			// 
			// cmbTextEffect
			// 
			this.cmbTextEffect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.cmbTextEffect.FormattingEnabled = true;
			this.cmbTextEffect.Location = new System.Drawing.Point(13, 207);
			this.cmbTextEffect.Name = "cmbTextEffect";
			this.cmbTextEffect.Size = new System.Drawing.Size(137, 21);
			this.cmbTextEffect.TabIndex = 9;
			this.cmbTextEffect.SelectedIndexChanged += new System.EventHandler(this.RaiseStyleValueChanged);
			// 
			// cmbStyleBorderStyle
			// 
			this.cmbStyleBorderStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.cmbStyleBorderStyle.FormattingEnabled = true;
			this.cmbStyleBorderStyle.Location = new System.Drawing.Point(13, 35);
			this.cmbStyleBorderStyle.Name = "cmbStyleBorderStyle";
			this.cmbStyleBorderStyle.Size = new System.Drawing.Size(137, 21);
			this.cmbStyleBorderStyle.TabIndex = 1;
			this.cmbStyleBorderStyle.SelectedIndexChanged += new System.EventHandler(this.RaiseStyleValueChanged);
			// 
			// lblTextEffect
			// 
			this.lblTextEffect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblTextEffect.AutoSize = true;
			this.SetLocalizable(this.lblTextEffect, true);
			this.lblTextEffect.Location = new System.Drawing.Point(10, 189);
			this.lblTextEffect.Name = "lblTextEffect";
			this.lblTextEffect.Size = new System.Drawing.Size(56, 13);
			this.lblTextEffect.TabIndex = 4;
			this.lblTextEffect.Text = "TextEffect";
			// 
			// lblStyleBorderColor
			// 
			this.lblStyleBorderColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblStyleBorderColor.AutoSize = true;
			this.SetLocalizable(this.lblStyleBorderColor, true);
			this.lblStyleBorderColor.Location = new System.Drawing.Point(10, 143);
			this.lblStyleBorderColor.Name = "lblStyleBorderColor";
			this.lblStyleBorderColor.Size = new System.Drawing.Size(62, 13);
			this.lblStyleBorderColor.TabIndex = 3;
			this.lblStyleBorderColor.Text = "BorderColor";
			// 
			// lblStyleForeColor
			// 
			this.lblStyleForeColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblStyleForeColor.AutoSize = true;
			this.SetLocalizable(this.lblStyleForeColor, true);
			this.lblStyleForeColor.Location = new System.Drawing.Point(10, 101);
			this.lblStyleForeColor.Name = "lblStyleForeColor";
			this.lblStyleForeColor.Size = new System.Drawing.Size(52, 13);
			this.lblStyleForeColor.TabIndex = 2;
			this.lblStyleForeColor.Text = "ForeColor";
			// 
			// lblStyleBackColor
			// 
			this.lblStyleBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblStyleBackColor.AutoSize = true;
			this.SetLocalizable(this.lblStyleBackColor, true);
			this.lblStyleBackColor.Location = new System.Drawing.Point(10, 59);
			this.lblStyleBackColor.Name = "lblStyleBackColor";
			this.lblStyleBackColor.Size = new System.Drawing.Size(56, 13);
			this.lblStyleBackColor.TabIndex = 1;
			this.lblStyleBackColor.Text = "BackColor";
			// 
			// lblStyleBorderStyle
			// 
			this.lblStyleBorderStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblStyleBorderStyle.AutoSize = true;
			this.SetLocalizable(this.lblStyleBorderStyle, true);
			this.lblStyleBorderStyle.Location = new System.Drawing.Point(8, 19);
			this.lblStyleBorderStyle.Name = "lblStyleBorderStyle";
			this.lblStyleBorderStyle.Size = new System.Drawing.Size(61, 13);
			this.lblStyleBorderStyle.TabIndex = 0;
			this.lblStyleBorderStyle.Text = "BorderStyle";
			// 
			// colorCmbForeColor
			// 
			this.colorCmbForeColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.colorCmbForeColor.DropDown.AllowResize = false;
			this.colorCmbForeColor.ImageWidth = 32;
			this.colorCmbForeColor.Location = new System.Drawing.Point(13, 117);
			this.colorCmbForeColor.Name = "colorCmbForeColor";
			this.colorCmbForeColor.Size = new System.Drawing.Size(137, 20);
			this.colorCmbForeColor.TabIndex = 5;
			this.colorCmbForeColor.TextBoxStyle = GrapeCity.Win.Spread.InputMan.CellType.TextBoxStyle.Editor;
			this.colorCmbForeColor.Value = System.Drawing.Color.Empty;
			this.colorCmbForeColor.ValueChanged += new System.EventHandler(this.colorCmbForeColor_ModifiedChanged);
			this.colorCmbForeColor.ErrorRaised += new System.EventHandler<System.IO.ErrorEventArgs>(this.colorCmbForeColor_ErrorRaised);
			this.colorCmbForeColor.ErrorDisappered += new System.EventHandler(this.colorCmbForeColor_ErrorDisappered);
			this.colorCmbForeColor.Leave += new System.EventHandler(this.colorCmbForeColor_Leave);
			// 
			// grpStyle
			// 
			this.grpStyle.Controls.Add(this.lstStyles);
			this.SetLocalizable(this.grpStyle, true);
			this.grpStyle.Location = new System.Drawing.Point(3, 4);
			this.grpStyle.Name = "grpStyle";
			this.grpStyle.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
			this.grpStyle.Size = new System.Drawing.Size(143, 126);
			this.grpStyle.TabIndex = 0;
			this.grpStyle.TabStop = false;
			this.grpStyle.Text = "Style";
			// 
			// lstStyles
			// 
			this.lstStyles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstStyles.FormattingEnabled = true;
			this.lstStyles.Location = new System.Drawing.Point(10, 18);
			this.lstStyles.Name = "lstStyles";
			this.lstStyles.Size = new System.Drawing.Size(123, 95);
			this.lstStyles.TabIndex = 0;
			this.lstStyles.SelectedIndexChanged += new System.EventHandler(this.lstStyles_SelectedIndexChanged);
			// 
			// tabPageSubStyle
			// 
			this.tabPageSubStyle.Controls.Add(this.grpSubStyleProperty);
			this.tabPageSubStyle.Controls.Add(this.grpSubStyleSubStyle);
			this.tabPageSubStyle.Location = new System.Drawing.Point(4, 22);
			this.tabPageSubStyle.Name = "tabPageSubStyle";
			this.tabPageSubStyle.Size = new System.Drawing.Size(192, 74);
			this.tabPageSubStyle.TabIndex = 5;
			this.tabPageSubStyle.Text = "SubStyle";
			this.tabPageSubStyle.UseVisualStyleBackColor = true;
			// 
			// grpSubStyleProperty
			// 
			this.grpSubStyleProperty.Controls.Add(this.subStyleEditor);
			this.SetLocalizable(this.grpSubStyleProperty, true);
			this.grpSubStyleProperty.Location = new System.Drawing.Point(230, 13);
			this.grpSubStyleProperty.Name = "grpSubStyleProperty";
			this.grpSubStyleProperty.Padding = new System.Windows.Forms.Padding(10);
			this.grpSubStyleProperty.Size = new System.Drawing.Size(289, 122);
			this.grpSubStyleProperty.TabIndex = 3;
			this.grpSubStyleProperty.TabStop = false;
			this.grpSubStyleProperty.Text = "Property";
			// 
			// subStyleEditor
			// 
			this.subStyleEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.subStyleEditor.Location = new System.Drawing.Point(10, 23);
			this.subStyleEditor.Name = "subStyleEditor";
			this.subStyleEditor.Size = new System.Drawing.Size(269, 89);
			this.subStyleEditor.TabIndex = 0;
			this.subStyleEditor.ValueChanged += new System.EventHandler(this.subStyleEditor_ValueChanged);
			// 
			// grpSubStyleSubStyle
			// 
			this.grpSubStyleSubStyle.Controls.Add(this.lstSubStyles);
			this.SetLocalizable(this.grpSubStyleSubStyle, true);
			this.grpSubStyleSubStyle.Location = new System.Drawing.Point(13, 13);
			this.grpSubStyleSubStyle.Name = "grpSubStyleSubStyle";
			this.grpSubStyleSubStyle.Padding = new System.Windows.Forms.Padding(10);
			this.grpSubStyleSubStyle.Size = new System.Drawing.Size(211, 122);
			this.grpSubStyleSubStyle.TabIndex = 0;
			this.grpSubStyleSubStyle.TabStop = false;
			this.grpSubStyleSubStyle.Text = "SubStyle";
			// 
			// lstSubStyles
			// 
			this.lstSubStyles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstSubStyles.FormattingEnabled = true;
			this.lstSubStyles.Location = new System.Drawing.Point(10, 23);
			this.lstSubStyles.Name = "lstSubStyles";
			this.lstSubStyles.Size = new System.Drawing.Size(191, 82);
			this.lstSubStyles.TabIndex = 0;
			this.lstSubStyles.SelectedIndexChanged += new System.EventHandler(this.lstSubStyles_SelectedIndexChanged);
			// 
			// tabPageWeekdays
			// 
			this.tabPageWeekdays.Controls.Add(this.grpWeekdaysSubStyle);
			this.tabPageWeekdays.Controls.Add(this.grpWeekdaysProperty);
			this.tabPageWeekdays.Controls.Add(this.grpWeekDay);
			this.tabPageWeekdays.Location = new System.Drawing.Point(4, 22);
			this.tabPageWeekdays.Name = "tabPageWeekdays";
			this.tabPageWeekdays.Size = new System.Drawing.Size(192, 74);
			this.tabPageWeekdays.TabIndex = 6;
			this.tabPageWeekdays.Text = "Weekdays";
			this.tabPageWeekdays.UseVisualStyleBackColor = true;
			// 
			// grpWeekdaysSubStyle
			// 
			this.grpWeekdaysSubStyle.Controls.Add(this.subStyleEditorWeekdays);
			this.SetLocalizable(this.grpWeekdaysSubStyle, true);
			this.grpWeekdaysSubStyle.Location = new System.Drawing.Point(165, 183);
			this.grpWeekdaysSubStyle.Name = "grpWeekdaysSubStyle";
			this.grpWeekdaysSubStyle.Padding = new System.Windows.Forms.Padding(10);
			this.grpWeekdaysSubStyle.Size = new System.Drawing.Size(373, 123);
			this.grpWeekdaysSubStyle.TabIndex = 2;
			this.grpWeekdaysSubStyle.TabStop = false;
			this.grpWeekdaysSubStyle.Text = "SubStyle";
			// 
			// subStyleEditorWeekdays
			// 
			this.subStyleEditorWeekdays.Dock = System.Windows.Forms.DockStyle.Fill;
			this.subStyleEditorWeekdays.Location = new System.Drawing.Point(10, 23);
			this.subStyleEditorWeekdays.Name = "subStyleEditorWeekdays";
			this.subStyleEditorWeekdays.Size = new System.Drawing.Size(353, 90);
			this.subStyleEditorWeekdays.TabIndex = 0;
			this.subStyleEditorWeekdays.ValueChanged += new System.EventHandler(this.RaiseWeekdaysValueChanged);
			// 
			// grpWeekdaysProperty
			// 
			this.grpWeekdaysProperty.Controls.Add(this.btnWeekdaysClear);
			this.grpWeekdaysProperty.Controls.Add(this.btnWeekdaysSelectAll);
			this.grpWeekdaysProperty.Controls.Add(this.lblWeekFlags);
			this.grpWeekdaysProperty.Controls.Add(this.clstWeekFlags);
			this.grpWeekdaysProperty.Controls.Add(this.cmbReflectToTitle);
			this.grpWeekdaysProperty.Controls.Add(this.lblReflectToTitle);
			this.grpWeekdaysProperty.Controls.Add(this.txtDayName);
			this.grpWeekdaysProperty.Controls.Add(this.lblDayName);
			this.SetLocalizable(this.grpWeekdaysProperty, true);
			this.grpWeekdaysProperty.Location = new System.Drawing.Point(165, 3);
			this.grpWeekdaysProperty.Name = "grpWeekdaysProperty";
			this.grpWeekdaysProperty.Padding = new System.Windows.Forms.Padding(10);
			this.grpWeekdaysProperty.Size = new System.Drawing.Size(373, 174);
			this.grpWeekdaysProperty.TabIndex = 1;
			this.grpWeekdaysProperty.TabStop = false;
			this.grpWeekdaysProperty.Text = "Property";
			// 
			// btnWeekdaysClear
			// 
			this.SetLocalizable(this.btnWeekdaysClear, true);
			this.btnWeekdaysClear.Location = new System.Drawing.Point(271, 138);
			this.btnWeekdaysClear.Name = "btnWeekdaysClear";
			this.btnWeekdaysClear.Size = new System.Drawing.Size(89, 23);
			this.btnWeekdaysClear.TabIndex = 7;
			this.btnWeekdaysClear.Text = "Clear";
			this.btnWeekdaysClear.UseVisualStyleBackColor = true;
			this.btnWeekdaysClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// btnWeekdaysSelectAll
			// 
			this.SetLocalizable(this.btnWeekdaysSelectAll, true);
			this.btnWeekdaysSelectAll.Location = new System.Drawing.Point(187, 138);
			this.btnWeekdaysSelectAll.Name = "btnWeekdaysSelectAll";
			this.btnWeekdaysSelectAll.Size = new System.Drawing.Size(78, 23);
			this.btnWeekdaysSelectAll.TabIndex = 6;
			this.btnWeekdaysSelectAll.Text = "SelectAll";
			this.btnWeekdaysSelectAll.UseVisualStyleBackColor = true;
			this.btnWeekdaysSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
			// 
			// lblWeekFlags
			// 
			this.lblWeekFlags.AutoSize = true;
			this.SetLocalizable(this.lblWeekFlags, true);
			this.lblWeekFlags.Location = new System.Drawing.Point(186, 20);
			this.lblWeekFlags.Name = "lblWeekFlags";
			this.lblWeekFlags.Size = new System.Drawing.Size(61, 13);
			this.lblWeekFlags.TabIndex = 5;
			this.lblWeekFlags.Text = "WeekFlags";
			// 
			// clstWeekFlags
			// 
			this.clstWeekFlags.FormattingEnabled = true;
			this.clstWeekFlags.Location = new System.Drawing.Point(187, 38);
			this.clstWeekFlags.Name = "clstWeekFlags";
			this.clstWeekFlags.Size = new System.Drawing.Size(173, 79);
			this.clstWeekFlags.TabIndex = 4;
			this.clstWeekFlags.MouseUp += new System.Windows.Forms.MouseEventHandler(this.clstWeekFlags_MouseUp);
			this.clstWeekFlags.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clstWeekFlags_ItemCheck);
			this.clstWeekFlags.KeyUp += new System.Windows.Forms.KeyEventHandler(this.clstWeekFlags_KeyUp);
			// 
			// cmbReflectToTitle
			// 
			this.cmbReflectToTitle.FormattingEnabled = true;
			this.cmbReflectToTitle.Location = new System.Drawing.Point(10, 90);
			this.cmbReflectToTitle.Name = "cmbReflectToTitle";
			this.cmbReflectToTitle.Size = new System.Drawing.Size(164, 21);
			this.cmbReflectToTitle.TabIndex = 3;
			this.cmbReflectToTitle.SelectedIndexChanged += new System.EventHandler(this.RaiseWeekdaysValueChanged);
			// 
			// lblReflectToTitle
			// 
			this.lblReflectToTitle.AutoSize = true;
			this.SetLocalizable(this.lblReflectToTitle, true);
			this.lblReflectToTitle.Location = new System.Drawing.Point(7, 69);
			this.lblReflectToTitle.Name = "lblReflectToTitle";
			this.lblReflectToTitle.Size = new System.Drawing.Size(74, 13);
			this.lblReflectToTitle.TabIndex = 2;
			this.lblReflectToTitle.Text = "ReflectToTitle";
			// 
			// txtDayName
			// 
			this.txtDayName.Location = new System.Drawing.Point(10, 38);
			this.txtDayName.Name = "txtDayName";
			this.txtDayName.Size = new System.Drawing.Size(164, 20);
			this.txtDayName.TabIndex = 1;
			this.txtDayName.TextChanged += new System.EventHandler(this.RaiseWeekdaysValueChanged);
			// 
			// lblDayName
			// 
			this.lblDayName.AutoSize = true;
			this.SetLocalizable(this.lblDayName, true);
			this.lblDayName.Location = new System.Drawing.Point(7, 20);
			this.lblDayName.Name = "lblDayName";
			this.lblDayName.Size = new System.Drawing.Size(54, 13);
			this.lblDayName.TabIndex = 0;
			this.lblDayName.Text = "DayName";
			// 
			// grpWeekDay
			// 
			this.grpWeekDay.Controls.Add(this.lstWeekdays);
			this.SetLocalizable(this.grpWeekDay, true);
			this.grpWeekDay.Location = new System.Drawing.Point(3, 3);
			this.grpWeekDay.Name = "grpWeekDay";
			this.grpWeekDay.Padding = new System.Windows.Forms.Padding(10);
			this.grpWeekDay.Size = new System.Drawing.Size(156, 303);
			this.grpWeekDay.TabIndex = 0;
			this.grpWeekDay.TabStop = false;
			this.grpWeekDay.Text = "WeekDay";
			// 
			// lstWeekdays
			// 
			this.lstWeekdays.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstWeekdays.FormattingEnabled = true;
			this.lstWeekdays.Location = new System.Drawing.Point(10, 23);
			this.lstWeekdays.Name = "lstWeekdays";
			this.lstWeekdays.Size = new System.Drawing.Size(136, 264);
			this.lstWeekdays.TabIndex = 0;
			this.lstWeekdays.SelectedIndexChanged += new System.EventHandler(this.lstWeekdays_SelectedIndexChanged);
			// 
			// tabPageHolidays
			// 
			this.tabPageHolidays.Controls.Add(this.tabHolidaySetting);
			this.tabPageHolidays.Controls.Add(this.grpActiveHoildayStyle);
			this.tabPageHolidays.Location = new System.Drawing.Point(4, 22);
			this.tabPageHolidays.Name = "tabPageHolidays";
			this.tabPageHolidays.Size = new System.Drawing.Size(541, 354);
			this.tabPageHolidays.TabIndex = 7;
			this.tabPageHolidays.Text = "Holidays";
			this.tabPageHolidays.UseVisualStyleBackColor = true;
			// 
			// tabHolidaySetting
			// 
			this.tabHolidaySetting.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tabHolidaySetting.Controls.Add(this.tabPageHoildayStyle);
			this.tabHolidaySetting.Controls.Add(this.tabPageHoildaySetting);
			this.tabHolidaySetting.Controls.Add(this.tabPageHoildayPolicy);
			this.tabHolidaySetting.Location = new System.Drawing.Point(253, 3);
			this.tabHolidaySetting.Name = "tabHolidaySetting";
			this.tabHolidaySetting.SelectedIndex = 0;
			this.tabHolidaySetting.Size = new System.Drawing.Size(285, 348);
			this.tabHolidaySetting.TabIndex = 2;
			// 
			// tabPageHoildayStyle
			// 
			this.tabPageHoildayStyle.Controls.Add(this.subStyleEditorHoildayStyle);
			this.tabPageHoildayStyle.Controls.Add(this.txtName);
			this.tabPageHoildayStyle.Controls.Add(this.txtKey);
			this.tabPageHoildayStyle.Controls.Add(this.lblHoildayStyleName);
			this.tabPageHoildayStyle.Controls.Add(this.lblKey);
			this.tabPageHoildayStyle.Location = new System.Drawing.Point(4, 22);
			this.tabPageHoildayStyle.Name = "tabPageHoildayStyle";
			this.tabPageHoildayStyle.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageHoildayStyle.Size = new System.Drawing.Size(277, 322);
			this.tabPageHoildayStyle.TabIndex = 0;
			this.tabPageHoildayStyle.Text = "HoildayStyle";
			this.tabPageHoildayStyle.UseVisualStyleBackColor = true;
			// 
			// subStyleEditorHoildayStyle
			// 
			this.subStyleEditorHoildayStyle.Location = new System.Drawing.Point(18, 98);
			this.subStyleEditorHoildayStyle.Name = "subStyleEditorHoildayStyle";
			this.subStyleEditorHoildayStyle.Size = new System.Drawing.Size(221, 84);
			this.subStyleEditorHoildayStyle.TabIndex = 4;
			this.subStyleEditorHoildayStyle.ValueChanged += new System.EventHandler(this.subStyleEditorHoildayStyle_ValueChanged);
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(18, 72);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(204, 20);
			this.txtName.TabIndex = 3;
			this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(18, 29);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new System.Drawing.Size(204, 20);
			this.txtKey.TabIndex = 2;
			this.txtKey.TextChanged += new System.EventHandler(this.txtKey_TextChanged);
			// 
			// lblHoildayStyleName
			// 
			this.lblHoildayStyleName.AutoSize = true;
			this.SetLocalizable(this.lblHoildayStyleName, true);
			this.lblHoildayStyleName.Location = new System.Drawing.Point(15, 56);
			this.lblHoildayStyleName.Name = "lblHoildayStyleName";
			this.lblHoildayStyleName.Size = new System.Drawing.Size(35, 13);
			this.lblHoildayStyleName.TabIndex = 1;
			this.lblHoildayStyleName.Text = "Name";
			// 
			// lblKey
			// 
			this.lblKey.AutoSize = true;
			this.SetLocalizable(this.lblKey, true);
			this.lblKey.Location = new System.Drawing.Point(15, 13);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size(25, 13);
			this.lblKey.TabIndex = 0;
			this.lblKey.Text = "Key";
			// 
			// tabPageHoildaySetting
			// 
			this.tabPageHoildaySetting.Controls.Add(this.ppgEditor);
			this.tabPageHoildaySetting.Controls.Add(this.cmbDayType);
			this.tabPageHoildaySetting.Controls.Add(this.lblDayType);
			this.tabPageHoildaySetting.Controls.Add(this.btnHolidaySettingDelete);
			this.tabPageHoildaySetting.Controls.Add(this.btnHolidaySettingAdd);
			this.tabPageHoildaySetting.Controls.Add(this.lstHolidays);
			this.tabPageHoildaySetting.Location = new System.Drawing.Point(4, 22);
			this.tabPageHoildaySetting.Name = "tabPageHoildaySetting";
			this.tabPageHoildaySetting.Padding = new System.Windows.Forms.Padding(10);
			this.tabPageHoildaySetting.Size = new System.Drawing.Size(277, 322);
			this.tabPageHoildaySetting.TabIndex = 1;
			this.tabPageHoildaySetting.Text = "HoildaySetting";
			this.tabPageHoildaySetting.UseVisualStyleBackColor = true;
			// 
			// ppgEditor
			// 
			this.ppgEditor.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ppgEditor.Location = new System.Drawing.Point(10, 142);
			this.ppgEditor.Name = "ppgEditor";
			this.ppgEditor.Size = new System.Drawing.Size(257, 170);
			this.ppgEditor.TabIndex = 5;
			this.ppgEditor.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.ppgEditor_PropertyValueChanged);
			// 
			// cmbDayType
			// 
			this.cmbDayType.FormattingEnabled = true;
			this.cmbDayType.Location = new System.Drawing.Point(10, 101);
			this.cmbDayType.Name = "cmbDayType";
			this.cmbDayType.Size = new System.Drawing.Size(165, 21);
			this.cmbDayType.TabIndex = 4;
			this.cmbDayType.SelectedIndexChanged += new System.EventHandler(this.cmbDayType_SelectedIndexChanged);
			// 
			// lblDayType
			// 
			this.lblDayType.AutoSize = true;
			this.SetLocalizable(this.lblDayType, true);
			this.lblDayType.Location = new System.Drawing.Point(7, 80);
			this.lblDayType.Name = "lblDayType";
			this.lblDayType.Size = new System.Drawing.Size(50, 13);
			this.lblDayType.TabIndex = 3;
			this.lblDayType.Text = "DayType";
			// 
			// btnHolidaySettingDelete
			// 
			this.SetLocalizable(this.btnHolidaySettingDelete, true);
			this.btnHolidaySettingDelete.Location = new System.Drawing.Point(181, 42);
			this.btnHolidaySettingDelete.Name = "btnHolidaySettingDelete";
			this.btnHolidaySettingDelete.Size = new System.Drawing.Size(75, 23);
			this.btnHolidaySettingDelete.TabIndex = 2;
			this.btnHolidaySettingDelete.Text = "Delete";
			this.btnHolidaySettingDelete.UseVisualStyleBackColor = true;
			this.btnHolidaySettingDelete.Click += new System.EventHandler(this.btnHolidaySettingDelete_Click);
			// 
			// btnHolidaySettingAdd
			// 
			this.SetLocalizable(this.btnHolidaySettingAdd, true);
			this.btnHolidaySettingAdd.Location = new System.Drawing.Point(181, 13);
			this.btnHolidaySettingAdd.Name = "btnHolidaySettingAdd";
			this.btnHolidaySettingAdd.Size = new System.Drawing.Size(75, 23);
			this.btnHolidaySettingAdd.TabIndex = 1;
			this.btnHolidaySettingAdd.Text = "Add";
			this.btnHolidaySettingAdd.UseVisualStyleBackColor = true;
			this.btnHolidaySettingAdd.Click += new System.EventHandler(this.btnHolidaySettingAdd_Click);
			// 
			// lstHolidays
			// 
			this.lstHolidays.FormattingEnabled = true;
			this.lstHolidays.Location = new System.Drawing.Point(10, 13);
			this.lstHolidays.Name = "lstHolidays";
			this.lstHolidays.Size = new System.Drawing.Size(165, 56);
			this.lstHolidays.TabIndex = 0;
			this.lstHolidays.SelectedIndexChanged += new System.EventHandler(this.lstHolidays_SelectedIndexChanged);
			// 
			// tabPageHoildayPolicy
			// 
			this.tabPageHoildayPolicy.Controls.Add(this.btnHoildayPolicyClear);
			this.tabPageHoildayPolicy.Controls.Add(this.btnHolidayPolicySelectAll);
			this.tabPageHoildayPolicy.Controls.Add(this.clstHoildaysWeekFlags);
			this.tabPageHoildayPolicy.Controls.Add(this.lblHolidaysWeekflags);
			this.tabPageHoildayPolicy.Controls.Add(this.cmbOverride);
			this.tabPageHoildayPolicy.Controls.Add(this.lblOverride);
			this.tabPageHoildayPolicy.Controls.Add(this.lstOverrideWeekdays);
			this.tabPageHoildayPolicy.Controls.Add(this.lblOverrideWeekdays);
			this.tabPageHoildayPolicy.Location = new System.Drawing.Point(4, 22);
			this.tabPageHoildayPolicy.Name = "tabPageHoildayPolicy";
			this.tabPageHoildayPolicy.Size = new System.Drawing.Size(277, 322);
			this.tabPageHoildayPolicy.TabIndex = 2;
			this.tabPageHoildayPolicy.Text = "HoildayPolicy";
			this.tabPageHoildayPolicy.UseVisualStyleBackColor = true;
			// 
			// btnHoildayPolicyClear
			// 
			this.SetLocalizable(this.btnHoildayPolicyClear, true);
			this.btnHoildayPolicyClear.Location = new System.Drawing.Point(101, 286);
			this.btnHoildayPolicyClear.Name = "btnHoildayPolicyClear";
			this.btnHoildayPolicyClear.Size = new System.Drawing.Size(85, 23);
			this.btnHoildayPolicyClear.TabIndex = 7;
			this.btnHoildayPolicyClear.Text = "Clear";
			this.btnHoildayPolicyClear.UseVisualStyleBackColor = true;
			this.btnHoildayPolicyClear.Click += new System.EventHandler(this.btnWeekFlagsClear_Click);
			// 
			// btnHolidayPolicySelectAll
			// 
			this.SetLocalizable(this.btnHolidayPolicySelectAll, true);
			this.btnHolidayPolicySelectAll.Location = new System.Drawing.Point(10, 286);
			this.btnHolidayPolicySelectAll.Name = "btnHolidayPolicySelectAll";
			this.btnHolidayPolicySelectAll.Size = new System.Drawing.Size(85, 23);
			this.btnHolidayPolicySelectAll.TabIndex = 6;
			this.btnHolidayPolicySelectAll.Text = "SelectAll";
			this.btnHolidayPolicySelectAll.UseVisualStyleBackColor = true;
			this.btnHolidayPolicySelectAll.Click += new System.EventHandler(this.btnWeekFlagsSelectAll_Click);
			// 
			// clstHoildaysWeekFlags
			// 
			this.clstHoildaysWeekFlags.FormattingEnabled = true;
			this.clstHoildaysWeekFlags.Location = new System.Drawing.Point(10, 169);
			this.clstHoildaysWeekFlags.Name = "clstHoildaysWeekFlags";
			this.clstHoildaysWeekFlags.Size = new System.Drawing.Size(234, 94);
			this.clstHoildaysWeekFlags.TabIndex = 5;
			this.clstHoildaysWeekFlags.MouseUp += new System.Windows.Forms.MouseEventHandler(this.clstOverrideWeekFlags_MouseUp);
			this.clstHoildaysWeekFlags.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clstOverrideWeekFlags_ItemCheck);
			this.clstHoildaysWeekFlags.KeyUp += new System.Windows.Forms.KeyEventHandler(this.clstOverrideWeekFlags_KeyUp);
			// 
			// lblHolidaysWeekflags
			// 
			this.lblHolidaysWeekflags.AutoSize = true;
			this.SetLocalizable(this.lblHolidaysWeekflags, true);
			this.lblHolidaysWeekflags.Location = new System.Drawing.Point(7, 144);
			this.lblHolidaysWeekflags.Name = "lblHolidaysWeekflags";
			this.lblHolidaysWeekflags.Size = new System.Drawing.Size(58, 13);
			this.lblHolidaysWeekflags.TabIndex = 4;
			this.lblHolidaysWeekflags.Text = "Weekflags";
			// 
			// cmbOverride
			// 
			this.cmbOverride.FormattingEnabled = true;
			this.cmbOverride.Location = new System.Drawing.Point(10, 118);
			this.cmbOverride.Name = "cmbOverride";
			this.cmbOverride.Size = new System.Drawing.Size(234, 21);
			this.cmbOverride.TabIndex = 3;
			this.cmbOverride.SelectedIndexChanged += new System.EventHandler(this.CurrentDayOfWeekHolidayPolicyChanged);
			// 
			// lblOverride
			// 
			this.lblOverride.AutoSize = true;
			this.SetLocalizable(this.lblOverride, true);
			this.lblOverride.Location = new System.Drawing.Point(7, 98);
			this.lblOverride.Name = "lblOverride";
			this.lblOverride.Size = new System.Drawing.Size(47, 13);
			this.lblOverride.TabIndex = 2;
			this.lblOverride.Text = "Override";
			// 
			// lstOverrideWeekdays
			// 
			this.lstOverrideWeekdays.FormattingEnabled = true;
			this.lstOverrideWeekdays.Location = new System.Drawing.Point(10, 30);
			this.lstOverrideWeekdays.Name = "lstOverrideWeekdays";
			this.lstOverrideWeekdays.Size = new System.Drawing.Size(234, 56);
			this.lstOverrideWeekdays.TabIndex = 1;
			this.lstOverrideWeekdays.SelectedIndexChanged += new System.EventHandler(this.lstOverrideWeekdays_SelectedIndexChanged);
			// 
			// lblOverrideWeekdays
			// 
			this.lblOverrideWeekdays.AutoSize = true;
			this.SetLocalizable(this.lblOverrideWeekdays, true);
			this.lblOverrideWeekdays.Location = new System.Drawing.Point(7, 14);
			this.lblOverrideWeekdays.Name = "lblOverrideWeekdays";
			this.lblOverrideWeekdays.Size = new System.Drawing.Size(98, 13);
			this.lblOverrideWeekdays.TabIndex = 0;
			this.lblOverrideWeekdays.Text = "OverrideWeekdays";
			// 
			// grpActiveHoildayStyle
			// 
			this.grpActiveHoildayStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)));
			this.grpActiveHoildayStyle.Controls.Add(this.btnActiveHolidaySave);
			this.grpActiveHoildayStyle.Controls.Add(this.btnActiveHolidayLoad);
			this.grpActiveHoildayStyle.Controls.Add(this.btnActiveHolidayDelete);
			this.grpActiveHoildayStyle.Controls.Add(this.btnActiveHolidayAdd);
			this.grpActiveHoildayStyle.Controls.Add(this.clstActiveHolidayStyles);
			this.SetLocalizable(this.grpActiveHoildayStyle, true);
			this.grpActiveHoildayStyle.Location = new System.Drawing.Point(3, 3);
			this.grpActiveHoildayStyle.Name = "grpActiveHoildayStyle";
			this.grpActiveHoildayStyle.Padding = new System.Windows.Forms.Padding(10);
			this.grpActiveHoildayStyle.Size = new System.Drawing.Size(244, 348);
			this.grpActiveHoildayStyle.TabIndex = 0;
			this.grpActiveHoildayStyle.TabStop = false;
			this.grpActiveHoildayStyle.Text = "ActiveHoildaysStyle";
			// 
			// btnActiveHolidaySave
			// 
			this.SetLocalizable(this.btnActiveHolidaySave, true);
			this.btnActiveHolidaySave.Location = new System.Drawing.Point(153, 114);
			this.btnActiveHolidaySave.Name = "btnActiveHolidaySave";
			this.btnActiveHolidaySave.Size = new System.Drawing.Size(80, 23);
			this.btnActiveHolidaySave.TabIndex = 4;
			this.btnActiveHolidaySave.Text = "Save";
			this.btnActiveHolidaySave.UseVisualStyleBackColor = true;
			this.btnActiveHolidaySave.Click += new System.EventHandler(this.btnActiveHolidaySave_Click);
			// 
			// btnActiveHolidayLoad
			// 
			this.SetLocalizable(this.btnActiveHolidayLoad, true);
			this.btnActiveHolidayLoad.Location = new System.Drawing.Point(153, 85);
			this.btnActiveHolidayLoad.Name = "btnActiveHolidayLoad";
			this.btnActiveHolidayLoad.Size = new System.Drawing.Size(80, 23);
			this.btnActiveHolidayLoad.TabIndex = 3;
			this.btnActiveHolidayLoad.Text = "Load";
			this.btnActiveHolidayLoad.UseVisualStyleBackColor = true;
			this.btnActiveHolidayLoad.Click += new System.EventHandler(this.btnActiveHolidayLoad_Click);
			// 
			// btnActiveHolidayDelete
			// 
			this.SetLocalizable(this.btnActiveHolidayDelete, true);
			this.btnActiveHolidayDelete.Location = new System.Drawing.Point(153, 55);
			this.btnActiveHolidayDelete.Name = "btnActiveHolidayDelete";
			this.btnActiveHolidayDelete.Size = new System.Drawing.Size(80, 23);
			this.btnActiveHolidayDelete.TabIndex = 2;
			this.btnActiveHolidayDelete.Text = "Delete";
			this.btnActiveHolidayDelete.UseVisualStyleBackColor = true;
			this.btnActiveHolidayDelete.Click += new System.EventHandler(this.btnActiveHolidayDelete_Click);
			// 
			// btnActiveHolidayAdd
			// 
			this.SetLocalizable(this.btnActiveHolidayAdd, true);
			this.btnActiveHolidayAdd.Location = new System.Drawing.Point(153, 26);
			this.btnActiveHolidayAdd.Name = "btnActiveHolidayAdd";
			this.btnActiveHolidayAdd.Size = new System.Drawing.Size(80, 23);
			this.btnActiveHolidayAdd.TabIndex = 1;
			this.btnActiveHolidayAdd.Text = "Add";
			this.btnActiveHolidayAdd.UseVisualStyleBackColor = true;
			this.btnActiveHolidayAdd.Click += new System.EventHandler(this.btnActiveHolidayAdd_Click);
			// 
			// clstActiveHolidayStyles
			// 
			this.clstActiveHolidayStyles.FormattingEnabled = true;
			this.clstActiveHolidayStyles.Location = new System.Drawing.Point(13, 26);
			this.clstActiveHolidayStyles.Name = "clstActiveHolidayStyles";
			this.clstActiveHolidayStyles.Size = new System.Drawing.Size(134, 259);
			this.clstActiveHolidayStyles.TabIndex = 0;
			this.clstActiveHolidayStyles.SelectedIndexChanged += new System.EventHandler(this.clstActiveHolidayStyles_SelectedIndexChanged);
			this.clstActiveHolidayStyles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clstActiveHolidayStyles_ItemCheck);
			// 
			// grpGeneralValue
			// 
			this.grpGeneralValue.Controls.Add(this.dateTimeEditorMinDate);
			this.grpGeneralValue.Controls.Add(this.dateTimeEditorMaxDate);
			this.grpGeneralValue.Controls.Add(this.dateTimeEditorFoucsDate);
			this.grpGeneralValue.Controls.Add(this.dateTimeEditorSelectedDate);
			this.grpGeneralValue.Controls.Add(this.lblMinDate);
			this.grpGeneralValue.Controls.Add(this.lblMaxDate);
			this.grpGeneralValue.Controls.Add(this.lblFocusDate);
			this.grpGeneralValue.Controls.Add(this.lblSelectedDate);
			this.SetLocalizable(this.grpGeneralValue, true);
			this.grpGeneralValue.Location = new System.Drawing.Point(6, 6);
			this.grpGeneralValue.Name = "grpGeneralValue";
			this.grpGeneralValue.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
			this.grpGeneralValue.Size = new System.Drawing.Size(267, 211);
			this.grpGeneralValue.TabIndex = 0;
			this.grpGeneralValue.TabStop = false;
			this.grpGeneralValue.Text = "Value";
			// 
			// dateTimeEditorMinDate
			// 
			this.dateTimeEditorMinDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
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
			this.dateTimeEditorMinDate.Location = new System.Drawing.Point(13, 168);
			this.dateTimeEditorMinDate.MaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
			this.dateTimeEditorMinDate.Name = "dateTimeEditorMinDate";
			this.dateTimeEditorMinDate.RecommendedValue = new System.DateTime(2001, 1, 1, 15, 10, 1, 0);
			this.SetSelectedPropertyName(this.dateTimeEditorMinDate, "MinDate");
			this.dateTimeEditorMinDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.dropDownButton1});
			this.dateTimeEditorMinDate.Size = new System.Drawing.Size(235, 20);
			this.dateTimeEditorMinDate.TabIndex = 3;
			// 
			// dateTimeEditorMaxDate
			// 
			this.dateTimeEditorMaxDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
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
			this.dateTimeEditorMaxDate.Location = new System.Drawing.Point(13, 125);
			this.dateTimeEditorMaxDate.MaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
			this.dateTimeEditorMaxDate.Name = "dateTimeEditorMaxDate";
			this.SetSelectedPropertyName(this.dateTimeEditorMaxDate, "MaxDate");
			this.dateTimeEditorMaxDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.dropDownButton2});
			this.dateTimeEditorMaxDate.Size = new System.Drawing.Size(235, 20);
			this.dateTimeEditorMaxDate.TabIndex = 2;
			// 
			// dateTimeEditorFoucsDate
			// 
			this.dateTimeEditorFoucsDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			dateLiteralField11.Text = "/";
			dateLiteralField12.Text = "/";
			dateLiteralField14.Text = ":";
			dateLiteralField15.Text = ":";
			this.dateTimeEditorFoucsDate.Fields.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateField[] {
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
			this.dateTimeEditorFoucsDate.Location = new System.Drawing.Point(13, 82);
			this.dateTimeEditorFoucsDate.MaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
			this.dateTimeEditorFoucsDate.Name = "dateTimeEditorFoucsDate";
			this.SetSelectedPropertyName(this.dateTimeEditorFoucsDate, "FocusDate");
			this.dateTimeEditorFoucsDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.dropDownButton3});
			this.dateTimeEditorFoucsDate.Size = new System.Drawing.Size(235, 20);
			this.dateTimeEditorFoucsDate.TabIndex = 1;
			// 
			// dateTimeEditorSelectedDate
			// 
			this.dateTimeEditorSelectedDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			dateLiteralField16.Text = "/";
			dateLiteralField17.Text = "/";
			dateLiteralField19.Text = ":";
			dateLiteralField20.Text = ":";
			this.dateTimeEditorSelectedDate.Fields.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateField[] {
            dateYearField4,
            dateLiteralField16,
            dateMonthField4,
            dateLiteralField17,
            dateDayField4,
            dateLiteralField18,
            dateHourField4,
            dateLiteralField19,
            dateMinuteField4,
            dateLiteralField20,
            dateSecondField4});
			this.dateTimeEditorSelectedDate.Location = new System.Drawing.Point(13, 39);
			this.dateTimeEditorSelectedDate.MaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
			this.dateTimeEditorSelectedDate.Name = "dateTimeEditorSelectedDate";
			this.SetSelectedPropertyName(this.dateTimeEditorSelectedDate, "SelectedDate");
			this.dateTimeEditorSelectedDate.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.dropDownButton4});
			this.dateTimeEditorSelectedDate.Size = new System.Drawing.Size(235, 20);
			this.dateTimeEditorSelectedDate.TabIndex = 0;
			// 
			// lblMinDate
			// 
			this.lblMinDate.AutoSize = true;
			this.SetLocalizable(this.lblMinDate, true);
			this.lblMinDate.Location = new System.Drawing.Point(10, 152);
			this.lblMinDate.Name = "lblMinDate";
			this.lblMinDate.Size = new System.Drawing.Size(47, 13);
			this.lblMinDate.TabIndex = 4;
			this.lblMinDate.Text = "MinDate";
			// 
			// lblMaxDate
			// 
			this.lblMaxDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblMaxDate.AutoSize = true;
			this.SetLocalizable(this.lblMaxDate, true);
			this.lblMaxDate.Location = new System.Drawing.Point(10, 109);
			this.lblMaxDate.Name = "lblMaxDate";
			this.lblMaxDate.Size = new System.Drawing.Size(50, 13);
			this.lblMaxDate.TabIndex = 3;
			this.lblMaxDate.Text = "MaxDate";
			// 
			// lblFocusDate
			// 
			this.lblFocusDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblFocusDate.AutoSize = true;
			this.SetLocalizable(this.lblFocusDate, true);
			this.lblFocusDate.Location = new System.Drawing.Point(10, 66);
			this.lblFocusDate.Name = "lblFocusDate";
			this.lblFocusDate.Size = new System.Drawing.Size(59, 13);
			this.lblFocusDate.TabIndex = 2;
			this.lblFocusDate.Text = "FocusDate";
			// 
			// lblSelectedDate
			// 
			this.lblSelectedDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblSelectedDate.AutoSize = true;
			this.SetLocalizable(this.lblSelectedDate, true);
			this.lblSelectedDate.Location = new System.Drawing.Point(10, 23);
			this.lblSelectedDate.Name = "lblSelectedDate";
			this.lblSelectedDate.Size = new System.Drawing.Size(72, 13);
			this.lblSelectedDate.TabIndex = 0;
			this.lblSelectedDate.Text = "SelectedDate";
			// 
			// grpGeneralSetting
			// 
			this.grpGeneralSetting.Controls.Add(this.txtOverrideTipText);
			this.grpGeneralSetting.Controls.Add(this.lblOverrideTipText);
			this.grpGeneralSetting.Controls.Add(this.cmbAllowSelection);
			this.grpGeneralSetting.Controls.Add(this.lblAllowSelection);
			this.SetLocalizable(this.grpGeneralSetting, true);
			this.grpGeneralSetting.Location = new System.Drawing.Point(279, 6);
			this.grpGeneralSetting.Name = "grpGeneralSetting";
			this.grpGeneralSetting.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
			this.grpGeneralSetting.Size = new System.Drawing.Size(237, 211);
			this.grpGeneralSetting.TabIndex = 1;
			this.grpGeneralSetting.TabStop = false;
			this.grpGeneralSetting.Text = "Setting";
			// 
			// txtOverrideTipText
			// 
			this.txtOverrideTipText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.txtOverrideTipText.Location = new System.Drawing.Point(13, 82);
			this.txtOverrideTipText.Name = "txtOverrideTipText";
			this.SetSelectedPropertyName(this.txtOverrideTipText, "OverrideTipText");
			this.txtOverrideTipText.Size = new System.Drawing.Size(205, 20);
			this.txtOverrideTipText.TabIndex = 1;
			// 
			// lblOverrideTipText
			// 
			this.lblOverrideTipText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblOverrideTipText.AutoSize = true;
			this.SetLocalizable(this.lblOverrideTipText, true);
			this.lblOverrideTipText.Location = new System.Drawing.Point(10, 66);
			this.lblOverrideTipText.Name = "lblOverrideTipText";
			this.lblOverrideTipText.Size = new System.Drawing.Size(83, 13);
			this.lblOverrideTipText.TabIndex = 1;
			this.lblOverrideTipText.Text = "OverrideTipText";
			// 
			// cmbAllowSelection
			// 
			this.cmbAllowSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.cmbAllowSelection.FormattingEnabled = true;
			this.cmbAllowSelection.Location = new System.Drawing.Point(13, 39);
			this.cmbAllowSelection.Name = "cmbAllowSelection";
			this.SetSelectedPropertyName(this.cmbAllowSelection, "AllowSelection");
			this.cmbAllowSelection.Size = new System.Drawing.Size(205, 21);
			this.cmbAllowSelection.TabIndex = 0;
			// 
			// lblAllowSelection
			// 
			this.lblAllowSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblAllowSelection.AutoSize = true;
			this.SetLocalizable(this.lblAllowSelection, true);
			this.lblAllowSelection.Location = new System.Drawing.Point(10, 23);
			this.lblAllowSelection.Name = "lblAllowSelection";
			this.lblAllowSelection.Size = new System.Drawing.Size(76, 13);
			this.lblAllowSelection.TabIndex = 0;
			this.lblAllowSelection.Text = "AllowSelection";
			// 
			// btnHolidayAdd
			// 
			this.btnHolidayAdd.Location = new System.Drawing.Point(134, 22);
			this.btnHolidayAdd.Name = "btnHolidayAdd";
			this.btnHolidayAdd.Size = new System.Drawing.Size(66, 23);
			this.btnHolidayAdd.TabIndex = 1;
			this.btnHolidayAdd.Text = "Add";
			this.btnHolidayAdd.UseVisualStyleBackColor = true;
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "xml";
			// 
			// DateCellTypeCalendarPage
			// 
			this.Controls.Add(this.tabStyle);
			this.Name = "DateCellTypeCalendarPage";
			this.tabStyle.ResumeLayout(false);
			this.tabPageAppearance.ResumeLayout(false);
			this.grpHeader.ResumeLayout(false);
			this.grpHeader.PerformLayout();
			this.grpAppearance.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tabPageLayout.ResumeLayout(false);
			this.grpMargins.ResumeLayout(false);
			this.grpNavigator.ResumeLayout(false);
			this.grpNavigator.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numberEditorScrollRate)).EndInit();
			this.grpLayoutAppearance.ResumeLayout(false);
			this.grpLayoutAppearance.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHeaderHeight)).EndInit();
			this.grpCalendarDimensions.ResumeLayout(false);
			this.grpCalendarDimensions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numColumn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numRow)).EndInit();
			this.tabPageLines.ResumeLayout(false);
			this.tabPageStyle.ResumeLayout(false);
			this.tabPageStyle.PerformLayout();
			this.grpStyleAppearance.ResumeLayout(false);
			this.grpStyleAppearance.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorCmbBorderColor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorCmbBackColor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.colorCmbForeColor)).EndInit();
			this.grpStyle.ResumeLayout(false);
			this.tabPageSubStyle.ResumeLayout(false);
			this.grpSubStyleProperty.ResumeLayout(false);
			this.grpSubStyleSubStyle.ResumeLayout(false);
			this.tabPageWeekdays.ResumeLayout(false);
			this.grpWeekdaysSubStyle.ResumeLayout(false);
			this.grpWeekdaysProperty.ResumeLayout(false);
			this.grpWeekdaysProperty.PerformLayout();
			this.grpWeekDay.ResumeLayout(false);
			this.tabPageHolidays.ResumeLayout(false);
			this.tabHolidaySetting.ResumeLayout(false);
			this.tabPageHoildayStyle.ResumeLayout(false);
			this.tabPageHoildayStyle.PerformLayout();
			this.tabPageHoildaySetting.ResumeLayout(false);
			this.tabPageHoildaySetting.PerformLayout();
			this.tabPageHoildayPolicy.ResumeLayout(false);
			this.tabPageHoildayPolicy.PerformLayout();
			this.grpActiveHoildayStyle.ResumeLayout(false);
			this.grpGeneralValue.ResumeLayout(false);
			this.grpGeneralValue.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorMinDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorMaxDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorFoucsDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimeEditorSelectedDate)).EndInit();
			this.grpGeneralSetting.ResumeLayout(false);
			this.grpGeneralSetting.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
