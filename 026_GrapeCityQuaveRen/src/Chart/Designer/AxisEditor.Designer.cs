using GrapeCity.QuaveRen.Chart.Globalization;
namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Summary description for AxisEditor.
	/// </summary>
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class AxisEditor : System.Windows.Forms.UserControl, IDesignerPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisEditor));
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.tabControl1 = new GrapeCity.QuaveRen.Chart.Designer.TabControlEx();
			this.tabCommon = new System.Windows.Forms.TabPage();
			this.yaPanel4 = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.tbatTitleFont = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
			this.txtTitle = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.yaPanel3 = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.comboBoxArrowStyle = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tbarAxisLine = new GrapeCity.QuaveRen.Chart.Designer.ToolBarLineStyle();
			this.panelAxisType = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.rbNumeric = new System.Windows.Forms.RadioButton();
			this.rbCategories = new System.Windows.Forms.RadioButton();
			this.rbLogarithmic = new System.Windows.Forms.RadioButton();
			this.comboBoxAxisPos = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.cbLabelsAtBottom = new System.Windows.Forms.CheckBox();
			this.cbDrawAxisInside = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cbVisible = new System.Windows.Forms.CheckBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.comboBoxTickOffset = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.comboBoxMin = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.comboBoxMax = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.tabLabels = new System.Windows.Forms.TabPage();
			this.label5 = new System.Windows.Forms.Label();
			this.panelCustomLabelsProp = new System.Windows.Forms.Panel();
			this.txtLabels = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.cmbScale = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.cbDisplayScaleInTitle = new System.Windows.Forms.CheckBox();
			this.txtLabelsFormat = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.cbLabelsVisible = new System.Windows.Forms.CheckBox();
			this.nudLabelsGap = new GrapeCity.QuaveRen.Chart.Designer.FlatNumericUpDown();
			this.cbSmartLabels = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tbarLabelsFont = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
			this.checkBoxStaggerLabels = new System.Windows.Forms.CheckBox();
			this.tabTickmarks = new System.Windows.Forms.TabPage();
			this.yaPanel1 = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.majorTickEditor = new AxisTickEditor();
			this.yaPanelMajorTick = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.minorTickEditor = new AxisTickEditor();
			this.tabCustomAxis = new System.Windows.Forms.TabPage();
			this.panel2 = new System.Windows.Forms.Panel();
			this.cbCustomAxisDeriveMin = new System.Windows.Forms.CheckBox();
			this.cmbParentAxis = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cbCustomAxisDeriveMax = new System.Windows.Forms.CheckBox();
			this.yaPanel2 = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.cmbCustomAxisLocation = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.cmbCustomAxisLength = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.tabCommon.SuspendLayout();
			this.yaPanel4.SuspendLayout();
			this.yaPanel3.SuspendLayout();
			this.panelAxisType.SuspendLayout();
			this.tabLabels.SuspendLayout();
			this.panelCustomLabelsProp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudLabelsGap)).BeginInit();
			this.tabTickmarks.SuspendLayout();
			this.yaPanel1.SuspendLayout();
			this.yaPanelMajorTick.SuspendLayout();
			this.tabCustomAxis.SuspendLayout();
			this.panel2.SuspendLayout();
			this.yaPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			resources.ApplyResources(this.errorProvider1, "errorProvider1");
			// 
			// tabControl1
			// 
			this.tabControl1.ActiveFrameColor = System.Drawing.Color.AliceBlue;
			this.tabControl1.Controls.Add(this.tabCommon);
			this.tabControl1.Controls.Add(this.tabLabels);
			this.tabControl1.Controls.Add(this.tabTickmarks);
			this.tabControl1.Controls.Add(this.tabCustomAxis);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.InactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(165)))), ((int)(((byte)(224)))));
			this.tabControl1.InactiveFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(225)))), ((int)(((byte)(252)))));
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.OutlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.TextColor = System.Drawing.Color.Black;
			// 
			// tabCommon
			// 
			this.tabCommon.BackColor = System.Drawing.Color.AliceBlue;
			this.tabCommon.Controls.Add(this.yaPanel4);
			this.tabCommon.Controls.Add(this.yaPanel3);
			this.tabCommon.Controls.Add(this.panelAxisType);
			this.tabCommon.Controls.Add(this.comboBoxAxisPos);
			this.tabCommon.Controls.Add(this.cbLabelsAtBottom);
			this.tabCommon.Controls.Add(this.cbDrawAxisInside);
			this.tabCommon.Controls.Add(this.label3);
			this.tabCommon.Controls.Add(this.label2);
			this.tabCommon.Controls.Add(this.cbVisible);
			this.tabCommon.Controls.Add(this.label12);
			this.tabCommon.Controls.Add(this.label13);
			this.tabCommon.Controls.Add(this.comboBoxTickOffset);
			this.tabCommon.Controls.Add(this.comboBoxMin);
			this.tabCommon.Controls.Add(this.comboBoxMax);
			resources.ApplyResources(this.tabCommon, "tabCommon");
			this.tabCommon.Name = "tabCommon";
			// 
			// yaPanel4
			// 
			resources.ApplyResources(this.yaPanel4, "yaPanel4");
			this.yaPanel4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel4.BorderWidth = 1;
			this.yaPanel4.Controls.Add(this.tbatTitleFont);
			this.yaPanel4.Controls.Add(this.txtTitle);
			this.yaPanel4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel4.Expandable = false;
			this.yaPanel4.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel4.Name = "yaPanel4";
			this.yaPanel4.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanel4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel4.TabStop = false;
			this.yaPanel4.TitleColor = System.Drawing.Color.White;
			this.yaPanel4.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// tbatTitleFont
			// 
			resources.ApplyResources(this.tbatTitleFont, "tbatTitleFont");
			this.tbatTitleFont.IsStyleAvailable = true;
			this.tbatTitleFont.Name = "tbatTitleFont";
			// 
			// txtTitle
			// 
			resources.ApplyResources(this.txtTitle, "txtTitle");
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_TextChanged);
			this.txtTitle.Validated += new System.EventHandler(this.txtTitle_Validated);
			// 
			// yaPanel3
			// 
			resources.ApplyResources(this.yaPanel3, "yaPanel3");
			this.yaPanel3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel3.BorderWidth = 1;
			this.yaPanel3.Controls.Add(this.comboBoxArrowStyle);
			this.yaPanel3.Controls.Add(this.label6);
			this.yaPanel3.Controls.Add(this.tbarAxisLine);
			this.yaPanel3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel3.Expandable = false;
			this.yaPanel3.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel3.Name = "yaPanel3";
			this.yaPanel3.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanel3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel3.TabStop = false;
			this.yaPanel3.TitleColor = System.Drawing.Color.White;
			this.yaPanel3.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// comboBoxArrowStyle
			// 
			resources.ApplyResources(this.comboBoxArrowStyle, "comboBoxArrowStyle");
			this.comboBoxArrowStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxArrowStyle.Name = "comboBoxArrowStyle";
			this.comboBoxArrowStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxArrowStyle_SelectedIndexChanged);
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// tbarAxisLine
			// 
			resources.ApplyResources(this.tbarAxisLine, "tbarAxisLine");
			this.tbarAxisLine.IsStyleAvailable = true;
			this.tbarAxisLine.Name = "tbarAxisLine";
			// 
			// panelAxisType
			// 
			this.panelAxisType.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panelAxisType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAxisType.BorderWidth = 1;
			this.panelAxisType.Controls.Add(this.rbNumeric);
			this.panelAxisType.Controls.Add(this.rbCategories);
			this.panelAxisType.Controls.Add(this.rbLogarithmic);
			this.panelAxisType.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelAxisType.Expandable = false;
			this.panelAxisType.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			resources.ApplyResources(this.panelAxisType, "panelAxisType");
			this.panelAxisType.Name = "panelAxisType";
			this.panelAxisType.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelAxisType.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelAxisType.TabStop = false;
			this.panelAxisType.TitleColor = System.Drawing.Color.White;
			this.panelAxisType.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// rbNumeric
			// 
			resources.ApplyResources(this.rbNumeric, "rbNumeric");
			this.rbNumeric.Name = "rbNumeric";
			this.rbNumeric.Validating += new System.ComponentModel.CancelEventHandler(this.axisType_Validating);
			this.rbNumeric.CheckedChanged += new System.EventHandler(this.axisType_CheckedChanged);
			// 
			// rbCategories
			// 
			resources.ApplyResources(this.rbCategories, "rbCategories");
			this.rbCategories.Name = "rbCategories";
			this.rbCategories.Validating += new System.ComponentModel.CancelEventHandler(this.axisType_Validating);
			this.rbCategories.CheckedChanged += new System.EventHandler(this.axisType_CheckedChanged);
			// 
			// rbLogarithmic
			// 
			resources.ApplyResources(this.rbLogarithmic, "rbLogarithmic");
			this.rbLogarithmic.Name = "rbLogarithmic";
			this.rbLogarithmic.Validating += new System.ComponentModel.CancelEventHandler(this.axisType_Validating);
			this.rbLogarithmic.CheckedChanged += new System.EventHandler(this.axisType_CheckedChanged);
			// 
			// comboBoxAxisPos
			// 
			resources.ApplyResources(this.comboBoxAxisPos, "comboBoxAxisPos");
			this.comboBoxAxisPos.Items.AddRange(new object[] {
            resources.GetString("comboBoxAxisPos.Items")});
			this.comboBoxAxisPos.Name = "comboBoxAxisPos";
			this.comboBoxAxisPos.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxAxisPos_Validating);
			this.comboBoxAxisPos.Validated += new System.EventHandler(this.field_Validated);
			// 
			// cbLabelsAtBottom
			// 
			resources.ApplyResources(this.cbLabelsAtBottom, "cbLabelsAtBottom");
			this.cbLabelsAtBottom.Name = "cbLabelsAtBottom";
			this.cbLabelsAtBottom.CheckedChanged += new System.EventHandler(this.cbLabelsAtBottom_CheckedChanged);
			// 
			// cbDrawAxisInside
			// 
			resources.ApplyResources(this.cbDrawAxisInside, "cbDrawAxisInside");
			this.cbDrawAxisInside.Name = "cbDrawAxisInside";
			this.cbDrawAxisInside.CheckedChanged += new System.EventHandler(this.cbDrawAxisInside_CheckedChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// cbVisible
			// 
			resources.ApplyResources(this.cbVisible, "cbVisible");
			this.cbVisible.Name = "cbVisible";
			this.cbVisible.CheckedChanged += new System.EventHandler(this.cbVisible_CheckedChanged);
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// comboBoxTickOffset
			// 
			resources.ApplyResources(this.comboBoxTickOffset, "comboBoxTickOffset");
			this.comboBoxTickOffset.Items.AddRange(new object[] {
            resources.GetString("comboBoxTickOffset.Items")});
			this.comboBoxTickOffset.Name = "comboBoxTickOffset";
			this.comboBoxTickOffset.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxTickOffset_Validating);
			this.comboBoxTickOffset.Validated += new System.EventHandler(this.field_Validated);
			// 
			// comboBoxMin
			// 
			resources.ApplyResources(this.comboBoxMin, "comboBoxMin");
			this.comboBoxMin.Items.AddRange(new object[] {
            resources.GetString("comboBoxMin.Items")});
			this.comboBoxMin.Name = "comboBoxMin";
			this.comboBoxMin.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxMin_Validating);
			this.comboBoxMin.Validated += new System.EventHandler(this.field_Validated);
			// 
			// comboBoxMax
			// 
			resources.ApplyResources(this.comboBoxMax, "comboBoxMax");
			this.comboBoxMax.Items.AddRange(new object[] {
            resources.GetString("comboBoxMax.Items")});
			this.comboBoxMax.Name = "comboBoxMax";
			this.comboBoxMax.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxMax_Validating);
			this.comboBoxMax.Validated += new System.EventHandler(this.field_Validated);
			// 
			// tabLabels
			// 
			this.tabLabels.BackColor = System.Drawing.Color.AliceBlue;
			this.tabLabels.Controls.Add(this.label5);
			this.tabLabels.Controls.Add(this.panelCustomLabelsProp);
			this.tabLabels.Controls.Add(this.cbLabelsVisible);
			this.tabLabels.Controls.Add(this.nudLabelsGap);
			this.tabLabels.Controls.Add(this.cbSmartLabels);
			this.tabLabels.Controls.Add(this.label4);
			this.tabLabels.Controls.Add(this.tbarLabelsFont);
			this.tabLabels.Controls.Add(this.checkBoxStaggerLabels);
			resources.ApplyResources(this.tabLabels, "tabLabels");
			this.tabLabels.Name = "tabLabels";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// panelCustomLabelsProp
			// 
			resources.ApplyResources(this.panelCustomLabelsProp, "panelCustomLabelsProp");
			this.panelCustomLabelsProp.Controls.Add(this.txtLabels);
			this.panelCustomLabelsProp.Controls.Add(this.label10);
			this.panelCustomLabelsProp.Controls.Add(this.label11);
			this.panelCustomLabelsProp.Controls.Add(this.cmbScale);
			this.panelCustomLabelsProp.Controls.Add(this.cbDisplayScaleInTitle);
			this.panelCustomLabelsProp.Controls.Add(this.txtLabelsFormat);
			this.panelCustomLabelsProp.Controls.Add(this.label7);
			this.panelCustomLabelsProp.Name = "panelCustomLabelsProp";
			// 
			// txtLabels
			// 
			this.txtLabels.AcceptsReturn = true;
			resources.ApplyResources(this.txtLabels, "txtLabels");
			this.txtLabels.Name = "txtLabels";
			this.txtLabels.Validated += new System.EventHandler(this.txtLabels_Validated);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// cmbScale
			// 
			resources.ApplyResources(this.cmbScale, "cmbScale");
			this.cmbScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbScale.Items.AddRange(new object[] {
            resources.GetString("cmbScale.Items"),
            resources.GetString("cmbScale.Items1"),
            resources.GetString("cmbScale.Items2"),
            resources.GetString("cmbScale.Items3"),
            resources.GetString("cmbScale.Items4"),
            resources.GetString("cmbScale.Items5"),
            resources.GetString("cmbScale.Items6"),
            resources.GetString("cmbScale.Items7"),
            resources.GetString("cmbScale.Items8"),
            resources.GetString("cmbScale.Items9"),
            resources.GetString("cmbScale.Items10"),
            resources.GetString("cmbScale.Items11"),
            resources.GetString("cmbScale.Items12")});
			this.cmbScale.Name = "cmbScale";
			this.cmbScale.SelectedIndexChanged += new System.EventHandler(this.cmbScale_SelectedIndexChanged);
			// 
			// cbDisplayScaleInTitle
			// 
			resources.ApplyResources(this.cbDisplayScaleInTitle, "cbDisplayScaleInTitle");
			this.cbDisplayScaleInTitle.Name = "cbDisplayScaleInTitle";
			this.cbDisplayScaleInTitle.CheckedChanged += new System.EventHandler(this.cbDisplayScaleInTitle_CheckedChanged);
			// 
			// txtLabelsFormat
			// 
			resources.ApplyResources(this.txtLabelsFormat, "txtLabelsFormat");
			this.txtLabelsFormat.Name = "txtLabelsFormat";
			this.txtLabelsFormat.Validated += new System.EventHandler(this.field_Validated);
			this.txtLabelsFormat.Validating += new System.ComponentModel.CancelEventHandler(this.txtLabelsFormat_Validating);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// cbLabelsVisible
			// 
			resources.ApplyResources(this.cbLabelsVisible, "cbLabelsVisible");
			this.cbLabelsVisible.Name = "cbLabelsVisible";
			this.cbLabelsVisible.CheckedChanged += new System.EventHandler(this.cbLabelsVisible_CheckedChanged);
			// 
			// nudLabelsGap
			// 
			resources.ApplyResources(this.nudLabelsGap, "nudLabelsGap");
			this.nudLabelsGap.Name = "nudLabelsGap";
			this.nudLabelsGap.ValueChanged += new System.EventHandler(this.nudLabelsGap_ValueChanged);
			this.nudLabelsGap.Validated += new System.EventHandler(this.nudLabelsGap_ValueChanged);
			// 
			// cbSmartLabels
			// 
			resources.ApplyResources(this.cbSmartLabels, "cbSmartLabels");
			this.cbSmartLabels.Name = "cbSmartLabels";
			this.cbSmartLabels.CheckedChanged += new System.EventHandler(this.cbSmartLabels_CheckedChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// tbarLabelsFont
			// 
			resources.ApplyResources(this.tbarLabelsFont, "tbarLabelsFont");
			this.tbarLabelsFont.IsStyleAvailable = false;
			this.tbarLabelsFont.Name = "tbarLabelsFont";
			// 
			// checkBoxStaggerLabels
			// 
			resources.ApplyResources(this.checkBoxStaggerLabels, "checkBoxStaggerLabels");
			this.checkBoxStaggerLabels.Name = "checkBoxStaggerLabels";
			this.checkBoxStaggerLabels.CheckedChanged += new System.EventHandler(this.checkBoxStaggerLabels_CheckedChanged);
			// 
			// tabTickmarks
			// 
			this.tabTickmarks.BackColor = System.Drawing.Color.AliceBlue;
			this.tabTickmarks.Controls.Add(this.yaPanel1);
			this.tabTickmarks.Controls.Add(this.yaPanelMajorTick);
			resources.ApplyResources(this.tabTickmarks, "tabTickmarks");
			this.tabTickmarks.Name = "tabTickmarks";
			// 
			// yaPanel1
			// 
			resources.ApplyResources(this.yaPanel1, "yaPanel1");
			this.yaPanel1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel1.BorderWidth = 1;
			this.yaPanel1.Controls.Add(this.majorTickEditor);
			this.yaPanel1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel1.Expandable = false;
			this.yaPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel1.Name = "yaPanel1";
			this.yaPanel1.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanel1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel1.TabStop = false;
			this.yaPanel1.TitleColor = System.Drawing.Color.White;
			this.yaPanel1.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// majorTickEditor
			// 
			resources.ApplyResources(this.majorTickEditor, "majorTickEditor");
			this.majorTickEditor.Name = "majorTickEditor";
			// 
			// yaPanelMajorTick
			// 
			resources.ApplyResources(this.yaPanelMajorTick, "yaPanelMajorTick");
			this.yaPanelMajorTick.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanelMajorTick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelMajorTick.BorderWidth = 1;
			this.yaPanelMajorTick.Controls.Add(this.minorTickEditor);
			this.yaPanelMajorTick.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanelMajorTick.Expandable = false;
			this.yaPanelMajorTick.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanelMajorTick.Name = "yaPanelMajorTick";
			this.yaPanelMajorTick.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanelMajorTick.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanelMajorTick.TabStop = false;
			this.yaPanelMajorTick.TitleColor = System.Drawing.Color.White;
			this.yaPanelMajorTick.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// minorTickEditor
			// 
			resources.ApplyResources(this.minorTickEditor, "minorTickEditor");
			this.minorTickEditor.Name = "minorTickEditor";
			// 
			// tabCustomAxis
			// 
			this.tabCustomAxis.BackColor = System.Drawing.Color.AliceBlue;
			this.tabCustomAxis.Controls.Add(this.panel2);
			resources.ApplyResources(this.tabCustomAxis, "tabCustomAxis");
			this.tabCustomAxis.Name = "tabCustomAxis";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.cbCustomAxisDeriveMin);
			this.panel2.Controls.Add(this.cmbParentAxis);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.cbCustomAxisDeriveMax);
			this.panel2.Controls.Add(this.yaPanel2);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// cbCustomAxisDeriveMin
			// 
			resources.ApplyResources(this.cbCustomAxisDeriveMin, "cbCustomAxisDeriveMin");
			this.cbCustomAxisDeriveMin.Name = "cbCustomAxisDeriveMin";
			this.cbCustomAxisDeriveMin.CheckedChanged += new System.EventHandler(this.cbCustomAxisDeriveMin_CheckedChanged);
			// 
			// cmbParentAxis
			// 
			resources.ApplyResources(this.cmbParentAxis, "cmbParentAxis");
			this.cmbParentAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbParentAxis.Items.AddRange(new object[] {
            resources.GetString("cmbParentAxis.Items"),
            resources.GetString("cmbParentAxis.Items1"),
            resources.GetString("cmbParentAxis.Items2")});
			this.cmbParentAxis.Name = "cmbParentAxis";
			this.cmbParentAxis.SelectedIndexChanged += new System.EventHandler(this.cmbParentAxis_SelectedIndexChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cbCustomAxisDeriveMax
			// 
			resources.ApplyResources(this.cbCustomAxisDeriveMax, "cbCustomAxisDeriveMax");
			this.cbCustomAxisDeriveMax.Name = "cbCustomAxisDeriveMax";
			this.cbCustomAxisDeriveMax.CheckedChanged += new System.EventHandler(this.cbCustomAxisDeriveMax_CheckedChanged);
			// 
			// yaPanel2
			// 
			this.yaPanel2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel2.BorderWidth = 1;
			this.yaPanel2.Controls.Add(this.cmbCustomAxisLocation);
			this.yaPanel2.Controls.Add(this.cmbCustomAxisLength);
			this.yaPanel2.Controls.Add(this.label8);
			this.yaPanel2.Controls.Add(this.label9);
			this.yaPanel2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel2.Expandable = false;
			this.yaPanel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			resources.ApplyResources(this.yaPanel2, "yaPanel2");
			this.yaPanel2.Name = "yaPanel2";
			this.yaPanel2.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanel2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel2.TabStop = false;
			this.yaPanel2.TitleColor = System.Drawing.Color.White;
			this.yaPanel2.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// cmbCustomAxisLocation
			// 
			resources.ApplyResources(this.cmbCustomAxisLocation, "cmbCustomAxisLocation");
			this.cmbCustomAxisLocation.Items.AddRange(new object[] {
            resources.GetString("cmbCustomAxisLocation.Items")});
			this.cmbCustomAxisLocation.Name = "cmbCustomAxisLocation";
			this.cmbCustomAxisLocation.Validating += new System.ComponentModel.CancelEventHandler(this.cmbCustomAxisLocation_Validating);
			// 
			// cmbCustomAxisLength
			// 
			resources.ApplyResources(this.cmbCustomAxisLength, "cmbCustomAxisLength");
			this.cmbCustomAxisLength.Items.AddRange(new object[] {
            resources.GetString("cmbCustomAxisLength.Items")});
			this.cmbCustomAxisLength.Name = "cmbCustomAxisLength";
			this.cmbCustomAxisLength.Validating += new System.ComponentModel.CancelEventHandler(this.cmbCustomAxisLength_Validating);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// AxisEditor
			// 
			this.Controls.Add(this.tabControl1);
			this.Name = "AxisEditor";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.tabCommon.ResumeLayout(false);
			this.tabCommon.PerformLayout();
			this.yaPanel4.ResumeLayout(false);
			this.yaPanel4.PerformLayout();
			this.yaPanel3.ResumeLayout(false);
			this.panelAxisType.ResumeLayout(false);
			this.tabLabels.ResumeLayout(false);
			this.tabLabels.PerformLayout();
			this.panelCustomLabelsProp.ResumeLayout(false);
			this.panelCustomLabelsProp.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudLabelsGap)).EndInit();
			this.tabTickmarks.ResumeLayout(false);
			this.yaPanel1.ResumeLayout(false);
			this.yaPanelMajorTick.ResumeLayout(false);
			this.tabCustomAxis.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.yaPanel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Fields

		// Constants

		private const int MAX_SCALE_POW = 12;
		private const string CRLF = "\r\n";
		private const string PARENTAXIS_NONE = "(none)";

		// Instance Fields

		private TabControlEx tabControl1;

		private System.Windows.Forms.TabPage tabCommon;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;

		private System.Windows.Forms.CheckBox cbVisible;
		private ToolBarLineStyle tbarAxisLine;
		private System.Windows.Forms.RadioButton rbNumeric;
		private System.Windows.Forms.RadioButton rbCategories;
		private System.Windows.Forms.TabPage tabLabels;
		private FlatNumericUpDown nudLabelsGap;
		private FlatTextBox txtLabels;

		private ToolBarFont tbarLabelsFont;
		private FlatTextBox txtLabelsFormat;
		private System.Windows.Forms.CheckBox cbLabelsVisible;
		private System.Windows.Forms.TabPage tabTickmarks;
		private ToolBarFont tbatTitleFont;
		private FlatTextBox txtTitle;

		private System.Windows.Forms.TabPage tabCustomAxis;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private FlatComboBox cmbParentAxis;
		private System.Windows.Forms.CheckBox cbCustomAxisDeriveMin;
		private System.Windows.Forms.CheckBox cbCustomAxisDeriveMax;
		private AxisTickEditor minorTickEditor;
		private System.Windows.Forms.Label label6;
		private FlatComboBox comboBoxArrowStyle;
		private System.Windows.Forms.RadioButton rbLogarithmic;
		private System.Windows.Forms.CheckBox cbSmartLabels;
		private AxisTickEditor majorTickEditor;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label10;
		private FlatComboBox cmbScale;
		private System.Windows.Forms.CheckBox cbDisplayScaleInTitle;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.CheckBox cbDrawAxisInside;

		private CollectionEditor collMgr;
		private AxisBase _currentAxis;
		private bool _isSelectionChanging;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel panelCustomLabelsProp;
		private System.Windows.Forms.Label label12;
		private FlatComboBox comboBoxAxisPos;
		private System.Windows.Forms.Label label13;
		private FlatComboBox comboBoxTickOffset;
		private FlatComboBox comboBoxMin;
		private FlatComboBox comboBoxMax;
		private System.Windows.Forms.CheckBox checkBoxStaggerLabels;
		private YaPanel panelAxisType;
		private YaPanel yaPanelMajorTick;
		private YaPanel yaPanel2;
		private YaPanel yaPanel1;
		private YaPanel yaPanel3;
		private YaPanel yaPanel4;
		private FlatComboBox cmbCustomAxisLength;
		private FlatComboBox cmbCustomAxisLocation;
		private System.Windows.Forms.CheckBox cbLabelsAtBottom;

		#endregion Fields

		#region Constructors

		public AxisEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			LocalizeComponent();

			// init "cmbScale"
			cmbScale.Sorted = false;
			cmbScale.Items.Clear();
			for (int i = -MAX_SCALE_POW; i <= MAX_SCALE_POW; i++)
			{
				double v = System.Math.Pow(10, System.Math.Abs(i));
				string f = v.ToString("#,#.0");
				if (i < 0)
				{
					char[] charArray = f.ToCharArray();
					System.Array.Reverse(charArray);
					System.Text.StringBuilder szReverse = new System.Text.StringBuilder(charArray.Length);
					szReverse.Append(charArray, 0, 2);
					szReverse.Append(charArray, 3, charArray.Length - 3);
					f = szReverse.ToString();
				}

				f = System.Math.Pow(10, i).ToString("0.#e+00") + "   " + f;
				cmbScale.Items.Add(new StringIntPair(f, i));
			}

			cmbParentAxis.Items.Clear();

			// init arrow combobox
			comboBoxArrowStyle.Items.Clear();

			ArrowType[] arrowTypes = { ArrowType.None, ArrowType.Lines, ArrowType.Triangle };
			foreach (ArrowType t in arrowTypes)
			{
				comboBoxArrowStyle.Items.Add(new UiUtil.LocalizableListItem(t, typeof(ArrowType)));
			}
		}

		#endregion Constructors

		private void LocalizeComponent()
		{
			yaPanel1.Text = strings.AxisEditor_yaPanel1Text;
			yaPanel2.Text = strings.AxisEditor_yaPanel2Text;
			yaPanel3.Text = strings.AxisEditor_yaPanel3Text;
			yaPanel4.Text = strings.AxisEditor_yaPanel4Text;
			label1.Text = strings.AxisEditor_label1Text;
			label2.Text = strings.AxisEditor_label2Text;
			label3.Text = strings.AxisEditor_label3Text;
			label4.Text = strings.AxisEditor_label4Text;
			label5.Text = strings.AxisEditor_label5Text;
			label6.Text = strings.AxisEditor_label6Text;
			label7.Text = strings.AxisEditor_label7Text;
			label8.Text = strings.AxisEditor_label8Text;
			label9.Text = strings.AxisEditor_label9Text;
			label10.Text = strings.AxisEditor_label10Text;
			label11.Text = strings.AxisEditor_label11Text;
			label12.Text = strings.AxisEditor_label12Text;
			label13.Text = strings.AxisEditor_label13Text;
			rbNumeric.Text = strings.AxisEditor_rbNumericText;
			rbCategories.Text = strings.AxisEditor_rbCategoriesText;
			rbLogarithmic.Text = strings.AxisEditor_rbLogarithmicText;
			panelAxisType.Text = strings.AxisEditor_panelAxisTypeText;
			cbLabelsAtBottom.Text = strings.AxisEditor_cbLabelsAtBottomText;
			cbDrawAxisInside.Text = strings.AxisEditor_cbDrawAxisInsideText;
			cbVisible.Text = strings.AxisEditor_cbVisibleText;
			tabCommon.Text = strings.AxisEditor_tabCommonText;
			cbDisplayScaleInTitle.Text = strings.AxisEditor_cbDisplayScaleInTitleText;
			cbLabelsVisible.Text = strings.AxisEditor_cbLabelsVisibleText;
			cbSmartLabels.Text = strings.AxisEditor_cbSmartLabelsText;
			checkBoxStaggerLabels.Text = strings.AxisEditor_checkBoxStaggerLabelsText;
			tabLabels.Text = strings.AxisEditor_tabLabelsText;
			yaPanelMajorTick.Text = strings.AxisEditor_yaPanelMajorTickText;
			tabTickmarks.Text = strings.AxisEditor_tabTickmarksText;
			cbCustomAxisDeriveMin.Text = strings.AxisEditor_cbCustomAxisDeriveMinText;
			cbCustomAxisDeriveMax.Text = strings.AxisEditor_cbCustomAxisDeriveMaxText;
			tabCustomAxis.Text = strings.AxisEditor_tabCustomAxisText;
		}

		#region Methods

		// Protected Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				_currentAxis = null;
				collMgr = null;
			}
			base.Dispose(disposing);
		}

		// Private Methods

		private void attach(AxisBase axis)
		{
			_isSelectionChanging = true;

			_currentAxis = axis;

			Enabled = (axis != null);
			if (axis == null)
			{
				tbarAxisLine.AttachObject(null);
				tbarLabelsFont.InitFrom(null);
				return;
			}
			// common properties
			cbVisible.Checked = axis.Visible;
			(axis.AxisType == AxisType.Categorical ? rbCategories : (axis.AxisType == AxisType.Numerical ? rbNumeric : rbLogarithmic)).Checked = true;

			comboBoxArrowStyle.SelectedItem = new UiUtil.LocalizableListItem(axis.Arrow, typeof(ArrowType));
			cbDrawAxisInside.Checked = axis.LabelsInside;
			cbLabelsAtBottom.Checked = axis.LabelsAtBottom;
			cbDisplayScaleInTitle.Checked = axis.DisplayScale;
			txtTitle.Text = axis.Title;
			tbatTitleFont.InitFrom(axis.TitleFont);

			tbarLabelsFont.InitFrom(axis.LabelFont);
			txtLabelsFormat.Text = axis.LabelFormat;

			tbarAxisLine.AttachObject(axis.Line);

			cbLabelsVisible.Checked = axis.LabelsVisible;

			checkBoxStaggerLabels.Checked = axis.StaggerLabels;

			cbSmartLabels.Checked = axis.SmartLabels;
			nudLabelsGap.Value = (decimal)axis.LabelsGap;

			majorTickEditor.InitFromTickInfo(axis.MajorTick);
			minorTickEditor.InitFromTickInfo(axis.MinorTick);

			displayValueToCombo(axis.Min, comboBoxMin);
			displayValueToCombo(axis.Max, comboBoxMax);
			displayValueToCombo(axis.Position, comboBoxAxisPos);
			displayValueToCombo(axis.TickOffset, comboBoxTickOffset);

			int idx = -1;
			int i = cmbScale.Items.Count;
			while (--i >= 0 && idx < 0)
			{
				StringIntPair pair = (cmbScale.Items[i] as StringIntPair);
				if (axis.Scale == System.Math.Pow(10, pair.Value))
				{
					idx = i;
				}
			}

			if (idx < 0)
			{
				cmbScale.Text = axis.Scale.ToString();
			}
			else
			{
				cmbScale.SelectedIndex = idx;
			}

			System.Text.StringBuilder sz = new System.Text.StringBuilder();
			foreach (string s in axis.Labels)
			{
				sz.Append(CRLF);
				sz.Append(s);
			}
			if (sz.Length > 0)
			{
				txtLabels.Text = sz.ToString(CRLF.Length, sz.Length - CRLF.Length);
			}
			else
			{
				txtLabels.Text = string.Empty;
			}

			// cutstom axis
			CustomAxis ca = axis as CustomAxis;
			if (ca != null)
			{
				cbCustomAxisDeriveMin.Checked = ca.MinDerived;
				cbCustomAxisDeriveMax.Checked = ca.MaxDerived;
				displayValueToCombo(ca.PlacementLength, cmbCustomAxisLength);
				displayValueToCombo(ca.PlacementLocation, cmbCustomAxisLocation);

				cmbParentAxis.Items.Clear();
				System.ComponentModel.TypeConverter conv = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Axis));
				MyTypeDescriptorContext context = new MyTypeDescriptorContext();
				context.Instance = ca;
				foreach (AxisBase a in conv.GetStandardValues(context))
				{
					if (a != null)
					{
						cmbParentAxis.Items.Add(a);
					}
					else
					{
						cmbParentAxis.Items.Add(PARENTAXIS_NONE);
					}
				}
				cmbParentAxis.SelectedItem = ca.Parent;

				if (!tabControl1.TabPages.Contains(tabCustomAxis))
				{
					tabControl1.TabPages.Add(tabCustomAxis);
				}
			}
			else
			{
				tabControl1.TabPages.Remove(tabCustomAxis);
				tabControl1.SelectedIndex = 0;
			}


			_isSelectionChanging = false;
		}


		private void displayValueToCombo(double value, System.Windows.Forms.ComboBox comboBox)
		{
			if (double.IsNaN(value))
			{
				comboBox.SelectedIndex = 0;
				comboBox.Text = comboBox.SelectedItem.ToString();
			}
			else
			{
				comboBox.Text = value.ToString();
			}
		}

		private void txtTitle_Validated(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.Title = txtTitle.Text;
			collMgr.UpdateItemName(_currentAxis);
		}

		private void cbVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.Visible = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		private void cbDisplayScaleInTitle_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.DisplayScale = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		private void cmbScale_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			double val = 1.0f;
			if (cmbScale.SelectedIndex >= 0)
			{
				StringIntPair pair = cmbScale.Items[cmbScale.SelectedIndex] as StringIntPair;
				val = System.Math.Pow(10, pair.Value);
			}
			else if (cmbScale.Text.Trim() != string.Empty)
			{
				val = double.Parse(cmbScale.Text);
			}

			_currentAxis.Scale = val;
		}

		private void axisType_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void axisType_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}

			errorProvider1.SetError(rbCategories, string.Empty);
			errorProvider1.SetError(rbNumeric, string.Empty);
			errorProvider1.SetError(rbLogarithmic, string.Empty);
			AxisType val = (sender == rbCategories ? AxisType.Categorical : (sender == rbNumeric ? AxisType.Numerical : AxisType.Logarithmic));
			try
			{
				_currentAxis.AxisType = val;
			}
			catch (System.Exception ex)
			{
				errorProvider1.SetError(sender as System.Windows.Forms.Control, ex.Message);
			}
		}

		private void txtTitle_TextChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.Title = txtTitle.Text;
		}

		private void cbDrawAxisInside_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.LabelsInside = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		private void cbLabelsAtBottom_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.LabelsAtBottom = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		private void comboBoxArrowStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging || _currentAxis == null)
			{
				return;
			}

			UiUtil.LocalizableListItem item = (UiUtil.LocalizableListItem)comboBoxArrowStyle.SelectedItem;
			_currentAxis.Arrow = (ArrowType)item.Item;
		}

		private void txtLabels_Validated(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.Labels.Clear();
			_currentAxis.Labels.AddRange(txtLabels.Text.Replace("\r", string.Empty).Split('\n'));
		}

		private void cbLabelsVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.LabelsVisible = cbLabelsVisible.Checked;
		}

		private void nudLabelsGap_ValueChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.LabelsGap = (int)nudLabelsGap.Value;
		}

		private void txtLabelsFormat_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			try
			{
				_currentAxis.LabelFormat = txtLabelsFormat.Text;
			}
			catch (System.Exception ex)
			{
				errorProvider1.SetError(sender as System.Windows.Forms.Control, ex.Message);
				e.Cancel = true;
			}
		}

		private void cbSmartLabels_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.SmartLabels = (sender as System.Windows.Forms.CheckBox).Checked;
			panelCustomLabelsProp.Enabled = !_currentAxis.SmartLabels;
		}

		private void field_Validated(object sender, System.EventArgs e)
		{
			errorProvider1.SetError(sender as System.Windows.Forms.Control, string.Empty);
		}

		private void comboBoxAxisPos_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			double v = 0;
			if (validateDoubleValue(sender as System.Windows.Forms.Control, e, ref v))
			{
				_currentAxis.Position = v;
			}
		}

		private void comboBoxTickOffset_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			double v = 0;
			if (validateDoubleValue(sender as System.Windows.Forms.Control, e, ref v))
			{
				_currentAxis.TickOffset = v;
			}
		}

		private bool validateDoubleValue(System.Windows.Forms.Control sender, System.ComponentModel.CancelEventArgs e, ref double value)
		{
			bool success = true;
			if (sender == null)
			{
				return false;
			}

			if ((sender is System.Windows.Forms.ComboBox) && (sender as System.Windows.Forms.ComboBox).SelectedIndex >= 0)
			{
				value = double.NaN;
			}
			else
			{
				try
				{
					value = double.Parse(sender.Text);
					sender.Text = value.ToString();
				}
				catch (System.Exception ex)
				{
					e.Cancel = true;
					errorProvider1.SetError(sender, ex.Message);
					success = false;
				}
			}
			return success;
		}

		private void comboBoxMin_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			double p = 0;
			if (validateDoubleValue(sender as System.Windows.Forms.Control, e, ref p))
			{
				_currentAxis.Min = p;
			}
		}

		private void comboBoxMax_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			double p = 0;
			if (validateDoubleValue(sender as System.Windows.Forms.Control, e, ref p))
			{
				_currentAxis.Max = p;
			}
		}

		private void checkBoxStaggerLabels_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			_currentAxis.StaggerLabels = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		private void cmbParentAxis_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			(_currentAxis as CustomAxis).Parent = cmbParentAxis.SelectedItem as Axis;
		}

		private void cbCustomAxisDeriveMin_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			(_currentAxis as CustomAxis).MinDerived = cbCustomAxisDeriveMin.Checked;
		}

		private void cbCustomAxisDeriveMax_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			(_currentAxis as CustomAxis).MaxDerived = cbCustomAxisDeriveMax.Checked;
		}

		private void cmbCustomAxisLocation_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			double p = 0;
			if (validateDoubleValue(sender as System.Windows.Forms.Control, e, ref p))
			{
				(_currentAxis as CustomAxis).PlacementLocation = p;
			}
		}

		private void cmbCustomAxisLength_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			double p = 0;
			if (validateDoubleValue(sender as System.Windows.Forms.Control, e, ref p))
			{
				(_currentAxis as CustomAxis).PlacementLength = p;
			}
		}

		#endregion Methods

		#region IDesignerPage Members

		public string Title
		{
			get
			{
				return txtTitle.Text;
			}
		}

		public ChartDesignerForm Form
		{
			set
			{
			}
		}

		public SharpGraph Control
		{
			set
			{
			}
		}

		public AxisBase CurrentItem
		{
			get
			{
				return _currentAxis;
			}
		}

		public CollectionEditor CollMgr
		{
			set
			{
				collMgr = value;
			}
		}

		public bool ActivateItem(System.Collections.ArrayList parentCollection)
		{
			return false;
		}

		public void OnCollectionChange(CollectionType type)
		{
		}

		public void OnSelectionChange(object selectedItem)
		{
			attach(selectedItem as AxisBase);
		}

		public void OnItemAddEvent(out object newItem)
		{
			newItem = null;
		}
		#endregion

		internal sealed class MyTypeDescriptorContext : System.ComponentModel.ITypeDescriptorContext, System.IServiceProvider
		{
			#region ITypeDescriptorContext Members

			private object instance;

			public System.ComponentModel.IContainer Container
			{
				get { throw new System.NotImplementedException(); }
			}

			public object Instance
			{
				get
				{
					return instance;
				}
				set
				{
					instance = value;
				}
			}

			public bool OnComponentChanging()
			{
				return true;
			}

			public void OnComponentChanged()
			{
				return;
			}

			public System.ComponentModel.PropertyDescriptor PropertyDescriptor
			{
				get { throw new System.NotImplementedException(); }
			}

			#endregion

			#region IServiceProvider Members

			public object GetService(System.Type serviceType)
			{
				throw new System.NotImplementedException();
			}

			#endregion
		}
	}
}
