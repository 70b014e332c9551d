/*
 * Edits one chart series in the chart designer: its name, chart type, chart area, legend, axes,
 * visibility and data-member bindings, plus its data points and annotations on separate tabs. The
 * host sets Control and CollMgr, then calls OnSelectionChange with the selected item. That method
 * copies the series into the controls while _isSelectionChanging is true, so the handlers that
 * check the flag don't write the values straight back. After that, user edits flow back to the
 * series through the controls' Validating and SelectedIndexChanged handlers, and failures show
 * through errorProvider. OnCollectionChange refills the area and legend lists, and ActivateItem
 * opens a nested point or annotation from a path list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Reflection;
using System.Resources;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Annotations;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages
{
	internal partial class SeriesPage : System.Windows.Forms.UserControl, IDesignerPage
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelBind4;
		private FlatComboBox comboBoxBind4;
		private System.Windows.Forms.Label labelBindValue4;
		private System.Windows.Forms.Panel panelBind3;
		private FlatComboBox comboBoxBind3;
		private System.Windows.Forms.Label labelBindValue3;
		private System.Windows.Forms.Panel panelBind2;
		private FlatComboBox comboBoxBind2;
		private System.Windows.Forms.Label labelBindValue2;
		private System.Windows.Forms.Panel panelBind1;
		private FlatComboBox comboBoxBind1;
		private System.Windows.Forms.Label labelBindValue1;
		private FlatTextBox textBoxSeriesName;
		private System.Windows.Forms.Label labelSeriesName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private CollectionEditor collEditorPoints;
		private FlatComboBox comboBoxChartType;
		private FlatComboBox comboBoxArea;
		private FlatComboBox comboBoxLegend;
		private FlatComboBox comboBoxAxisX;
		private FlatComboBox comboBoxAxisY;
		private System.Windows.Forms.CheckBox checkBoxVisible;
		private System.Windows.Forms.PropertyGrid propertyGridPointProperties;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.TabPage tabPagePoints;
		private FlatButton buttonCustomProps;
		private System.Windows.Forms.TabPage tabPageAnno;
		private System.Windows.Forms.PropertyGrid propertyGridAnnotation;
		private YaPanel yaPanelDataBinding;
		private YaPanel panelPointProperties;
		private YaPanel panelAnnoProperties;
		private YaPanel yaPanel1;
		private CollectionEditor collectionEditorAnnotations;
		private YaPanel yaPanel2;
		private FlatComboBox comboBoxBind5;
		private System.Windows.Forms.Label labelBindValue5;
		private System.Windows.Forms.Panel panelBind5;
		private ObjectPropertiesPane objectPropertiesPane;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private Controls.TabControlEx tabControlProperties;

		public SeriesPage()
		{
			InitializeComponent();
			Font = DefaultFontFactory.DefaultWinFormsFont;

			LocalizeComponent();

			// The points and annotations editors ask this page for new items and report their
			// selection back, which drives the two property grids.
			collEditorPoints.ItemAdd += new CollectionEditor.ItemAddEvent(collectionPoints_ItemAddEvent);
			collEditorPoints.SelectionChange += new CollectionEditor.SelectionChangeEvent(collectionPoints_SelectionChangeEvent);
			
			collectionEditorAnnotations.ItemAdd += new CollectionEditor.ItemAddEvent(annotations_ItemAddEvent);
			collectionEditorAnnotations.SelectionChange += new CollectionEditor.SelectionChangeEvent(annotations_SelectionChangeEvent);
			
			// One EnumItem per ChartType value; OnSelectionChange and comboBoxChartType_Validating
			// convert between these items and the series Type.
			comboBoxChartType.Items.Clear();
			foreach(ChartType ct in Enum.GetValues(typeof(ChartType)))
			{
				comboBoxChartType.Items.Add(new ChartUtilities.EnumItem(ct, typeof(ChartType)));
			}

			// The five binding rows are grouped so BindingHelper can handle them as one array. All
			// of them start hidden, and nothing in this class shows them again, so their
			// visibility is left to the BindingHelper calls that receive bindPanels.
			bindPanels = new BindingHelper.BindingPanel[5]
				{
					new BindingHelper.BindingPanel( panelBind1, labelBindValue1, comboBoxBind1 ),
					new BindingHelper.BindingPanel( panelBind2, labelBindValue2, comboBoxBind2 ),
					new BindingHelper.BindingPanel( panelBind3, labelBindValue3, comboBoxBind3 ),
					new BindingHelper.BindingPanel( panelBind4, labelBindValue4, comboBoxBind4 ),
					new BindingHelper.BindingPanel( panelBind5, labelBindValue5, comboBoxBind5 )
				};

			foreach(BindingHelper.BindingPanel bpd in bindPanels)
				bpd.TheDataPanel.Visible = false;

			propertyGridAnnotation.LineColor = propertyGridPointProperties.LineColor = ColorScheme.NormalEndColor;
			// Stays disabled until OnSelectionChange receives a Series.
			Enabled = false;
		}

		private void LocalizeComponent()
		{
			labelBindValue1.Text = strings.SeriesPage_LabelBindValue1_Text;
			labelBindValue2.Text = strings.SeriesPage_LabelBindValue2_Text;
			labelBindValue3.Text = strings.SeriesPage_LabelBindValue3_Text;
			labelBindValue4.Text = strings.SeriesPage_LabelBindValue4_Text;
			labelBindValue5.Text = strings.SeriesPage_LabelBindValue5_Text;
			yaPanelDataBinding.Text = strings.SeriesPage_YaPanelDataBinding_Text;
			labelSeriesName.Text = strings.SeriesPage_LabelSeriesName_Text;
			label1.Text = strings.SeriesPage_Label1_Text;
			label2.Text = strings.SeriesPage_Label2_Text;
			label4.Text = strings.SeriesPage_Label4_Text;
			label5.Text = strings.SeriesPage_Label5_Text;
			label6.Text = strings.SeriesPage_Label6_Text;
			checkBoxVisible.Text = strings.SeriesPage_CheckBoxVisible_Text;
			buttonCustomProps.Text = strings.SeriesPage_ButtonCustomProps_Text;
			tabPageGeneral.Text = strings.SeriesPage_TabPageGeneral_Text;
			panelPointProperties.Text = strings.SeriesPage_PanelPointProperties_Text;
			yaPanel1.Text = strings.SeriesPage_YaPanel1_Text;
			tabPagePoints.Text = strings.SeriesPage_TabPagePoints_Text;
			yaPanel2.Text = strings.SeriesPage_YaPanel2_Text;
			panelAnnoProperties.Text = strings.SeriesPage_PanelAnnoProperties_Text;
			tabPageAnno.Text = strings.SeriesPage_TabPageAnno_Text;
		}

		/// <summary>
		/// addAnnoMenu is created lazily and is not held in components, so it has to be disposed
		/// separately.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(addAnnoMenu != null)
					addAnnoMenu.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Lays out the three tabs. Each bind combo sends both SelectedIndexChanged and Validated
		/// to comboBoxBind_Validated, and Validating to comboBoxBind_Validating.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SeriesPage));
			this.tabControlProperties = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.objectPropertiesPane = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.ObjectPropertiesPane();
			this.yaPanelDataBinding = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.panelBind1 = new System.Windows.Forms.Panel();
			this.comboBoxBind1 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue1 = new System.Windows.Forms.Label();
			this.panelBind4 = new System.Windows.Forms.Panel();
			this.comboBoxBind4 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue4 = new System.Windows.Forms.Label();
			this.panelBind3 = new System.Windows.Forms.Panel();
			this.comboBoxBind3 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue3 = new System.Windows.Forms.Label();
			this.panelBind2 = new System.Windows.Forms.Panel();
			this.comboBoxBind2 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue2 = new System.Windows.Forms.Label();
			this.panelBind5 = new System.Windows.Forms.Panel();
			this.comboBoxBind5 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.labelBindValue5 = new System.Windows.Forms.Label();
			this.comboBoxChartType = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.textBoxSeriesName = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.labelSeriesName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.comboBoxArea = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.comboBoxLegend = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.comboBoxAxisX = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.comboBoxAxisY = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.checkBoxVisible = new System.Windows.Forms.CheckBox();
			this.buttonCustomProps = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.tabPagePoints = new System.Windows.Forms.TabPage();
			this.panelPointProperties = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.propertyGridPointProperties = new System.Windows.Forms.PropertyGrid();
			this.yaPanel1 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.collEditorPoints = new CollectionEditor();
			this.tabPageAnno = new System.Windows.Forms.TabPage();
			this.yaPanel2 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.collectionEditorAnnotations = new CollectionEditor();
			this.panelAnnoProperties = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.propertyGridAnnotation = new System.Windows.Forms.PropertyGrid();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.tabControlProperties.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.yaPanelDataBinding.SuspendLayout();
			this.panelBind1.SuspendLayout();
			this.panelBind4.SuspendLayout();
			this.panelBind3.SuspendLayout();
			this.panelBind2.SuspendLayout();
			this.panelBind5.SuspendLayout();
			this.tabPagePoints.SuspendLayout();
			this.panelPointProperties.SuspendLayout();
			this.yaPanel1.SuspendLayout();
			this.tabPageAnno.SuspendLayout();
			this.yaPanel2.SuspendLayout();
			this.panelAnnoProperties.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControlProperties
			// 
			this.tabControlProperties.ActiveFrameColor = System.Drawing.Color.AliceBlue;
			resources.ApplyResources(this.tabControlProperties, "tabControlProperties");
			this.tabControlProperties.Controls.Add(this.tabPageGeneral);
			this.tabControlProperties.Controls.Add(this.tabPagePoints);
			this.tabControlProperties.Controls.Add(this.tabPageAnno);
			this.tabControlProperties.InactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(165)))), ((int)(((byte)(224)))));
			this.tabControlProperties.InactiveFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(225)))), ((int)(((byte)(252)))));
			this.tabControlProperties.Name = "tabControlProperties";
			this.tabControlProperties.OutlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.tabControlProperties.SelectedIndex = 0;
			this.tabControlProperties.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.tabControlProperties.TextColor = System.Drawing.Color.Black;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPageGeneral.Controls.Add(this.objectPropertiesPane);
			this.tabPageGeneral.Controls.Add(this.yaPanelDataBinding);
			this.tabPageGeneral.Controls.Add(this.comboBoxChartType);
			this.tabPageGeneral.Controls.Add(this.textBoxSeriesName);
			this.tabPageGeneral.Controls.Add(this.labelSeriesName);
			this.tabPageGeneral.Controls.Add(this.label1);
			this.tabPageGeneral.Controls.Add(this.label2);
			this.tabPageGeneral.Controls.Add(this.label4);
			this.tabPageGeneral.Controls.Add(this.label5);
			this.tabPageGeneral.Controls.Add(this.label6);
			this.tabPageGeneral.Controls.Add(this.comboBoxArea);
			this.tabPageGeneral.Controls.Add(this.comboBoxLegend);
			this.tabPageGeneral.Controls.Add(this.comboBoxAxisX);
			this.tabPageGeneral.Controls.Add(this.comboBoxAxisY);
			this.tabPageGeneral.Controls.Add(this.checkBoxVisible);
			this.tabPageGeneral.Controls.Add(this.buttonCustomProps);
			resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
			this.tabPageGeneral.Name = "tabPageGeneral";
			// 
			// objectPropertiesPane
			// 
			resources.ApplyResources(this.objectPropertiesPane, "objectPropertiesPane");
			this.objectPropertiesPane.Name = "objectPropertiesPane";
			this.objectPropertiesPane.SelectedObject = null;
			// 
			// yaPanelDataBinding
			// 
			resources.ApplyResources(this.yaPanelDataBinding, "yaPanelDataBinding");
			this.yaPanelDataBinding.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanelDataBinding.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelDataBinding.BorderWidth = 1;
			this.yaPanelDataBinding.Controls.Add(this.panelBind1);
			this.yaPanelDataBinding.Controls.Add(this.panelBind4);
			this.yaPanelDataBinding.Controls.Add(this.panelBind3);
			this.yaPanelDataBinding.Controls.Add(this.panelBind2);
			this.yaPanelDataBinding.Controls.Add(this.panelBind5);
			this.yaPanelDataBinding.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanelDataBinding.Expandable = false;
			this.yaPanelDataBinding.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanelDataBinding.Name = "yaPanelDataBinding";
			this.yaPanelDataBinding.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanelDataBinding.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanelDataBinding.TabStop = false;
			this.yaPanelDataBinding.TitleColor = System.Drawing.Color.White;
			this.yaPanelDataBinding.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			// 
			// panelBind1
			// 
			resources.ApplyResources(this.panelBind1, "panelBind1");
			this.panelBind1.Controls.Add(this.comboBoxBind1);
			this.panelBind1.Controls.Add(this.labelBindValue1);
			this.panelBind1.Name = "panelBind1";
			// 
			// comboBoxBind1
			// 
			resources.ApplyResources(this.comboBoxBind1, "comboBoxBind1");
			this.comboBoxBind1.Name = "comboBoxBind1";
			this.comboBoxBind1.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
			this.comboBoxBind1.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind1.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue1
			// 
			resources.ApplyResources(this.labelBindValue1, "labelBindValue1");
			this.labelBindValue1.Name = "labelBindValue1";
			// 
			// panelBind4
			// 
			resources.ApplyResources(this.panelBind4, "panelBind4");
			this.panelBind4.Controls.Add(this.comboBoxBind4);
			this.panelBind4.Controls.Add(this.labelBindValue4);
			this.panelBind4.Name = "panelBind4";
			// 
			// comboBoxBind4
			// 
			resources.ApplyResources(this.comboBoxBind4, "comboBoxBind4");
			this.comboBoxBind4.Name = "comboBoxBind4";
			this.comboBoxBind4.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
			this.comboBoxBind4.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind4.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue4
			// 
			resources.ApplyResources(this.labelBindValue4, "labelBindValue4");
			this.labelBindValue4.Name = "labelBindValue4";
			// 
			// panelBind3
			// 
			resources.ApplyResources(this.panelBind3, "panelBind3");
			this.panelBind3.Controls.Add(this.comboBoxBind3);
			this.panelBind3.Controls.Add(this.labelBindValue3);
			this.panelBind3.Name = "panelBind3";
			// 
			// comboBoxBind3
			// 
			resources.ApplyResources(this.comboBoxBind3, "comboBoxBind3");
			this.comboBoxBind3.Name = "comboBoxBind3";
			this.comboBoxBind3.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
			this.comboBoxBind3.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind3.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue3
			// 
			resources.ApplyResources(this.labelBindValue3, "labelBindValue3");
			this.labelBindValue3.Name = "labelBindValue3";
			// 
			// panelBind2
			// 
			resources.ApplyResources(this.panelBind2, "panelBind2");
			this.panelBind2.Controls.Add(this.comboBoxBind2);
			this.panelBind2.Controls.Add(this.labelBindValue2);
			this.panelBind2.Name = "panelBind2";
			// 
			// comboBoxBind2
			// 
			resources.ApplyResources(this.comboBoxBind2, "comboBoxBind2");
			this.comboBoxBind2.Name = "comboBoxBind2";
			this.comboBoxBind2.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
			this.comboBoxBind2.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind2.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue2
			// 
			resources.ApplyResources(this.labelBindValue2, "labelBindValue2");
			this.labelBindValue2.Name = "labelBindValue2";
			// 
			// panelBind5
			// 
			resources.ApplyResources(this.panelBind5, "panelBind5");
			this.panelBind5.Controls.Add(this.comboBoxBind5);
			this.panelBind5.Controls.Add(this.labelBindValue5);
			this.panelBind5.Name = "panelBind5";
			// 
			// comboBoxBind5
			// 
			resources.ApplyResources(this.comboBoxBind5, "comboBoxBind5");
			this.comboBoxBind5.Name = "comboBoxBind5";
			this.comboBoxBind5.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
			this.comboBoxBind5.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind5.Validated += new System.EventHandler(this.comboBoxBind_Validated);
			// 
			// labelBindValue5
			// 
			resources.ApplyResources(this.labelBindValue5, "labelBindValue5");
			this.labelBindValue5.Name = "labelBindValue5";
			// 
			// comboBoxChartType
			// 
			resources.ApplyResources(this.comboBoxChartType, "comboBoxChartType");
			this.comboBoxChartType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxChartType.Name = "comboBoxChartType";
			this.comboBoxChartType.SelectedIndexChanged += new System.EventHandler(this.comboBoxChartType_SelectedIndexChanged);
			this.comboBoxChartType.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxChartType_Validating);
			// 
			// textBoxSeriesName
			// 
			resources.ApplyResources(this.textBoxSeriesName, "textBoxSeriesName");
			this.textBoxSeriesName.Name = "textBoxSeriesName";
			this.textBoxSeriesName.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxSeriesName_Validating);
			// 
			// labelSeriesName
			// 
			resources.ApplyResources(this.labelSeriesName, "labelSeriesName");
			this.labelSeriesName.Name = "labelSeriesName";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// comboBoxArea
			// 
			resources.ApplyResources(this.comboBoxArea, "comboBoxArea");
			this.comboBoxArea.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxArea.Name = "comboBoxArea";
			this.comboBoxArea.SelectedIndexChanged += new System.EventHandler(this.comboBoxArea_SelectedIndexChanged);
			this.comboBoxArea.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxArea_Validating);
			// 
			// comboBoxLegend
			// 
			resources.ApplyResources(this.comboBoxLegend, "comboBoxLegend");
			this.comboBoxLegend.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLegend.Name = "comboBoxLegend";
			this.comboBoxLegend.SelectedIndexChanged += new System.EventHandler(this.comboBoxLegend_SelectedIndexChanged);
			// 
			// comboBoxAxisX
			// 
			resources.ApplyResources(this.comboBoxAxisX, "comboBoxAxisX");
			this.comboBoxAxisX.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAxisX.Name = "comboBoxAxisX";
			this.comboBoxAxisX.SelectedIndexChanged += new System.EventHandler(this.comboBoxAxisX_SelectedIndexChanged);
			this.comboBoxAxisX.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxAxis_Validating);
			// 
			// comboBoxAxisY
			// 
			resources.ApplyResources(this.comboBoxAxisY, "comboBoxAxisY");
			this.comboBoxAxisY.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAxisY.Name = "comboBoxAxisY";
			this.comboBoxAxisY.SelectedIndexChanged += new System.EventHandler(this.comboBoxAxisY_SelectedIndexChanged);
			this.comboBoxAxisY.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxAxis_Validating);
			// 
			// checkBoxVisible
			// 
			resources.ApplyResources(this.checkBoxVisible, "checkBoxVisible");
			this.checkBoxVisible.Name = "checkBoxVisible";
			this.checkBoxVisible.CheckedChanged += new System.EventHandler(this.checkBoxVisible_CheckedChanged);
			// 
			// buttonCustomProps
			// 
			resources.ApplyResources(this.buttonCustomProps, "buttonCustomProps");
			this.buttonCustomProps.Name = "buttonCustomProps";
			this.buttonCustomProps.Click += new System.EventHandler(this.buttonCustomProps_Click);
			// 
			// tabPagePoints
			// 
			this.tabPagePoints.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPagePoints.Controls.Add(this.panelPointProperties);
			this.tabPagePoints.Controls.Add(this.yaPanel1);
			resources.ApplyResources(this.tabPagePoints, "tabPagePoints");
			this.tabPagePoints.Name = "tabPagePoints";
			// 
			// panelPointProperties
			// 
			resources.ApplyResources(this.panelPointProperties, "panelPointProperties");
			this.panelPointProperties.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panelPointProperties.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPointProperties.BorderWidth = 1;
			this.panelPointProperties.Controls.Add(this.propertyGridPointProperties);
			this.panelPointProperties.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelPointProperties.Expandable = false;
			this.panelPointProperties.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelPointProperties.Name = "panelPointProperties";
			this.panelPointProperties.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelPointProperties.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelPointProperties.TabStop = false;
			this.panelPointProperties.TitleColor = System.Drawing.Color.White;
			this.panelPointProperties.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			// 
			// propertyGridPointProperties
			// 
			resources.ApplyResources(this.propertyGridPointProperties, "propertyGridPointProperties");
			this.propertyGridPointProperties.CommandsBackColor = System.Drawing.Color.AliceBlue;
			this.propertyGridPointProperties.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGridPointProperties.Name = "propertyGridPointProperties";
			this.propertyGridPointProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGridPointProperties_PropertyValueChanged);
			this.propertyGridPointProperties.ToolbarVisible = false;
			// 
			// yaPanel1
			// 
			resources.ApplyResources(this.yaPanel1, "yaPanel1");
			this.yaPanel1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel1.BorderWidth = 1;
			this.yaPanel1.Controls.Add(this.collEditorPoints);
			this.yaPanel1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel1.Expandable = false;
			this.yaPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel1.Name = "yaPanel1";
			this.yaPanel1.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanel1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel1.TabStop = false;
			this.yaPanel1.TitleColor = System.Drawing.Color.White;
			this.yaPanel1.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			// 
			// collEditorPoints
			// 
			resources.ApplyResources(this.collEditorPoints, "collEditorPoints");
			this.collEditorPoints.BackColor = System.Drawing.SystemColors.ControlDark;
			this.collEditorPoints.ItemList = null;
			this.collEditorPoints.Name = "collEditorPoints";
			this.collEditorPoints.SelectedItem = null;
			// 
			// tabPageAnno
			// 
			this.tabPageAnno.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPageAnno.Controls.Add(this.yaPanel2);
			this.tabPageAnno.Controls.Add(this.panelAnnoProperties);
			resources.ApplyResources(this.tabPageAnno, "tabPageAnno");
			this.tabPageAnno.Name = "tabPageAnno";
			// 
			// yaPanel2
			// 
			resources.ApplyResources(this.yaPanel2, "yaPanel2");
			this.yaPanel2.BackColor = System.Drawing.Color.AliceBlue;
			this.yaPanel2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel2.BorderWidth = 1;
			this.yaPanel2.Controls.Add(this.collectionEditorAnnotations);
			this.yaPanel2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel2.Expandable = false;
			this.yaPanel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel2.Name = "yaPanel2";
			this.yaPanel2.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanel2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel2.TabStop = false;
			this.yaPanel2.TitleColor = System.Drawing.Color.White;
			this.yaPanel2.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			// 
			// collectionEditorAnnotations
			// 
			resources.ApplyResources(this.collectionEditorAnnotations, "collectionEditorAnnotations");
			this.collectionEditorAnnotations.BackColor = System.Drawing.SystemColors.ControlDark;
			this.collectionEditorAnnotations.ItemList = null;
			this.collectionEditorAnnotations.Name = "collectionEditorAnnotations";
			this.collectionEditorAnnotations.SelectedItem = null;
			// 
			// panelAnnoProperties
			// 
			resources.ApplyResources(this.panelAnnoProperties, "panelAnnoProperties");
			this.panelAnnoProperties.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panelAnnoProperties.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAnnoProperties.BorderWidth = 1;
			this.panelAnnoProperties.Controls.Add(this.propertyGridAnnotation);
			this.panelAnnoProperties.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelAnnoProperties.Expandable = false;
			this.panelAnnoProperties.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelAnnoProperties.Name = "panelAnnoProperties";
			this.panelAnnoProperties.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelAnnoProperties.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelAnnoProperties.TabStop = false;
			this.panelAnnoProperties.TitleColor = System.Drawing.Color.White;
			this.panelAnnoProperties.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			// 
			// propertyGridAnnotation
			// 
			resources.ApplyResources(this.propertyGridAnnotation, "propertyGridAnnotation");
			this.propertyGridAnnotation.CommandsBackColor = System.Drawing.Color.AliceBlue;
			this.propertyGridAnnotation.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGridAnnotation.Name = "propertyGridAnnotation";
			this.propertyGridAnnotation.ToolbarVisible = false;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			resources.ApplyResources(this.errorProvider, "errorProvider");
			// 
			// SeriesPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.Controls.Add(this.tabControlProperties);
			this.Name = "SeriesPage";
			this.tabControlProperties.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageGeneral.PerformLayout();
			this.yaPanelDataBinding.ResumeLayout(false);
			this.panelBind1.ResumeLayout(false);
			this.panelBind1.PerformLayout();
			this.panelBind4.ResumeLayout(false);
			this.panelBind4.PerformLayout();
			this.panelBind3.ResumeLayout(false);
			this.panelBind3.PerformLayout();
			this.panelBind2.ResumeLayout(false);
			this.panelBind2.PerformLayout();
			this.panelBind5.ResumeLayout(false);
			this.tabPagePoints.ResumeLayout(false);
			this.panelPointProperties.ResumeLayout(false);
			this.yaPanel1.ResumeLayout(false);
			this.tabPageAnno.ResumeLayout(false);
			this.yaPanel2.ResumeLayout(false);
			this.panelAnnoProperties.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The editor of the series list, used to name new series, refresh a renamed entry and
		/// select a series in ActivateItem.
		/// </summary>
		public CollectionEditor CollMgr
		{
			set
			{
				collMgr = value;
			}
		}

		public ChartDesignerForm Form
		{
			set
			{
			}
		}

		/// <summary>
		/// Keeps the chart and fills the area and legend combos from its ChartAreas and Legends
		/// collections.
		/// </summary>
		public SharpGraph Control
		{
			set
			{
				graphControl = value;
				ChartUtilities.PopulateComboBox(graphControl.ChartAreas, comboBoxArea, true);
				ChartUtilities.PopulateComboBox(graphControl.Legends, comboBoxLegend, true);
			}
		}

		/// <summary>
		/// Refills only the combo that matches the collection that changed, and does nothing until
		/// Control has been set.
		/// </summary>
		public void OnCollectionChange(CollectionType type)
		{
			if(graphControl==null)
				return;
			switch(type)
			{
				case CollectionType.ChartAreas: ChartUtilities.PopulateComboBox(graphControl.ChartAreas, comboBoxArea, true); break;
				case CollectionType.Legends: ChartUtilities.PopulateComboBox(graphControl.Legends, comboBoxLegend, true); break;
			}
		}

		public void OnSelectionChange(object selectedItem)
		{
			// Selecting the current item again returns early, so edits the user has not yet
			// validated are not overwritten.
			if( currentItem == selectedItem )
				return;
			currentItem = selectedItem as Series;
			Enabled = currentItem != null;
			// Blocks the handlers that check this flag while the controls are loaded from the
			// series; it is reset at the end of this method.
			_isSelectionChanging = true;
			if(currentItem!=null)
			{
				currentChartConfig = currentItem.ChartConfig;
				checkBoxVisible.Checked = currentItem.Visible;
				comboBoxChartType.SelectedItem = new ChartUtilities.EnumItem(currentItem.Type, typeof(ChartType));
				if(currentItem.ChartArea!=null)
				{
					comboBoxArea.SelectedItem = currentItem.ChartArea;
					PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(currentItem);
					// The axis choices come from the AxisX/AxisY property converters, with the
					// series as the context instance. Null entries are removed before the combos
					// are filled. When the series has no axis set, the first entry is selected.
					PropertyDescriptor pdx = pdc.Find(AxisXPropertyName, false), pdy = pdc.Find(AxisYPropertyName, false);
					AxisEditor.MyTypeDescriptorContext ctx = new AxisEditor.MyTypeDescriptorContext();
					ctx.Instance = currentItem;
					ArrayList x = new ArrayList(pdx.Converter.GetStandardValues(ctx));
					for(int i = x.Count - 1; i >= 0; i--)
						if(x[i]==null)
							x.Remove(x[i]);
					ChartUtilities.PopulateComboBox(x, comboBoxAxisX, false);
					if(currentItem.AxisX!=null)
						comboBoxAxisX.SelectedItem = currentItem.AxisX;
					else
						comboBoxAxisX.SelectedIndex = 0;
					x = new ArrayList(pdy.Converter.GetStandardValues(ctx));
					for(int i = x.Count - 1; i >= 0; i--)
						if(x[i]==null)
							x.Remove(x[i]);
					ChartUtilities.PopulateComboBox(x, comboBoxAxisY, false);
					if(currentItem.AxisY!=null)
						comboBoxAxisY.SelectedItem = currentItem.AxisY;
					else
						comboBoxAxisY.SelectedIndex = 0;
				}
				else
				{
					// With no chart area the area combo shows its first entry. The legend combo is
					// set from currentItem.Legend below whether or not a chart area exists.
					comboBoxArea.SelectedIndex = 0;
				}
				if(currentItem.Legend!=null)
					comboBoxLegend.SelectedItem = currentItem.Legend;
				else
					comboBoxLegend.SelectedIndex = 0;
				textBoxSeriesName.Text = currentItem.Name;
				updateDataPointsPageState();
				// membersChartType starts at -1, so the first selection always rebuilds the member
				// sets. After that they are rebuilt only when the chart type differs from the last
				// one built.
				if(membersChartType!=currentItem.Type)
				{
					BindingHelper.UpdateMemberSets(graphControl, currentChartConfig, bindPanels);
					membersChartType = currentItem.Type;
				}
				BindingHelper.UpdateDataBinding(currentChartConfig, currentItem, bindPanels);
				objectPropertiesPane.SelectedObject = currentItem;
				collectionEditorAnnotations.ItemList = currentItem.Annotations;
			}
			else
			{
				// Clears the per-series state so the points and annotations editors let go of the
				// old lists.
				currentChartConfig = null;
				currentPoint = null;
				collEditorPoints.ItemList = null;
				collectionEditorAnnotations.ItemList = null;
			}
			_isSelectionChanging = false;
		}

		/// <summary>
		/// When the series is bound to data (ValueMemberX or ValueMembersY is non-empty), the
		/// Points tab is disabled, the view switches to General if Points was showing, and the
		/// points editor gets no list. Otherwise the tab is enabled again and the editor shows
		/// currentItem.Points. Invalidate repaints the tab headers after the enabled state changes.
		/// </summary>
		void updateDataPointsPageState()
		{
			if((currentItem.ValueMemberX!=string.Empty && currentItem.ValueMemberX!=null) || (currentItem.ValueMembersY!=string.Empty && currentItem.ValueMembersY!=null))
			{
				if(tabPagePoints.Enabled)
				{
					if(tabControlProperties.SelectedTab==tabPagePoints)
						tabControlProperties.SelectedTab = tabPageGeneral;
					tabPagePoints.Enabled = false;
					tabControlProperties.Invalidate();
				}
			}
			else
				if(!tabPagePoints.Enabled)
				{
					tabPagePoints.Enabled = true;
					tabControlProperties.Invalidate();
				}
			collEditorPoints.ItemList = (tabPagePoints.Enabled==false)?null:currentItem.Points;
		}

		#region Event handlers
		/// <summary>
		/// Names the new series through ResolveItemName against collMgr and makes it visible. If
		/// the first area's first axis type does not match the series chart config (categorical
		/// with a non-Category axis, or the reverse), the series is detached from every area. For
		/// example, IsCategorical true with a Value axis clears ChartArea. Reads graphControl with
		/// no null check.
		/// </summary>
		public void OnItemAddEvent(out object newItem)
		{
			newItem = new Series();
			((MouseEnabledComponent)newItem).Name = ChartUtilities.ResolveItemName(strings.Series_DefName, collMgr);
			((Series)newItem).Visible = true;
			if( graphControl.ChartAreas.Count > 0
				&& graphControl.ChartAreas[0].Axes.Count > 0)
			{
				AxisType axType = graphControl.ChartAreas[0].Axes[0].AxisType;
				if(((Series)newItem).ChartConfig.IsCategorical && axType == AxisType.Category
					|| !((Series)newItem).ChartConfig.IsCategorical && axType != AxisType.Category)
				{}
				else
					((Series)newItem).ChartArea = null;
			}
		}

		#region ActivateItem implementation
		/// <summary>
		/// parentCollection lists the path from the innermost object outward, and its last entry
		/// must be the Series. For example, [point, DataPointsCollection, series] selects the
		/// series in collMgr, switches to the Points tab and selects the point. An empty list
		/// returns true, and a list whose last entry is not a Series returns false. Entries are
		/// removed from the caller's list as they are used.
		/// </summary>
		public bool ActivateItem(ArrayList parentCollection)
		{
			int count = parentCollection.Count;
			if( count == 0 )
				return true;
			Type parentType = parentCollection[count - 1].GetType();
			if( parentType != typeof( Series ) )
				return false;
			if( collMgr!=null )
				collMgr.SelectedItem = parentCollection[count - 1];
			parentCollection.RemoveAt(--count);
			CollectionEditor cer = null;
			if( count > 0 )
			{
				Type type = parentCollection[count - 1].GetType();
				if( typeof(DataPointsCollection) == type )
				{
					tabControlProperties.SelectedTab = tabPagePoints;
					cer = collEditorPoints;
				}
				else if( typeof(AnnotationsCollection) == type )
				{
					tabControlProperties.SelectedTab = tabPageAnno;
					cer = collectionEditorAnnotations;
				}
				parentCollection.RemoveAt(--count);
			}
			if( count > 0 && cer!=null)
				cer.SelectedItem = parentCollection[count - 1];
			return true;
		}
		#endregion

		#region Controls
		/// <summary>
		/// Tries to set the series type. If that throws while the series has an area and the area
		/// combo has a selection, it clears both and tries once more. A second failure, or a
		/// failure with no area, shows the message and cancels validation so focus stays on the
		/// combo.
		/// </summary>
		private void comboBoxChartType_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if( _isSelectionChanging )
				return;
			for(bool intrude = true; intrude; )
			{
				try
				{
					intrude = false;
					ChartUtilities.EnumItem item = (ChartUtilities.EnumItem)comboBoxChartType.SelectedItem;
					currentItem.Type = (ChartType)(item.Value);
				}
				catch(Exception exc)
				{
					if(currentItem.ChartArea!=null)
						if(comboBoxArea.SelectedItem!=null)
						{
							comboBoxArea.SelectedItem = null;
							currentItem.ChartArea = null;
							intrude=true;
						}
						else
						{
							errorProvider.SetError(sender as System.Windows.Forms.Control, exc.Message);
							e.Cancel = true;
						}
					else
					{
						errorProvider.SetError(sender as System.Windows.Forms.Control, exc.Message);
						e.Cancel = true;
					}
				}
			}
		}

		/// <summary>
		/// Clears the error and reloads the chart config, the binding panels and the property pane
		/// for the series as it stands now.
		/// </summary>
		private void comboBoxChartType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( _isSelectionChanging )
				return;
			errorProvider.SetError(sender as System.Windows.Forms.Control, string.Empty);
			try
			{
				currentChartConfig = currentItem.ChartConfig;
				BindingHelper.UpdateDataBinding(currentChartConfig, currentItem, bindPanels);
				objectPropertiesPane.SelectedObject = currentItem;
			}
			catch(Exception exc)
			{
				errorProvider.SetError(sender as System.Windows.Forms.Control, exc.ToString());
			}
		}

		/// <summary>
		/// Renames the series and refreshes its entry in the series list. If the name is rejected,
		/// validation is cancelled and a message box is shown, titled with the text of the nearest
		/// parent Form (empty if there is none).
		/// </summary>
		private void textBoxSeriesName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if( _isSelectionChanging )
				return;
			try
			{
				currentItem.Name = (sender as TextBox).Text;
				if(collMgr!=null)
				{
					collMgr.UpdateItemName(currentItem);
				}
			}
			catch(Exception exc)
			{
				e.Cancel = true;
				System.Windows.Forms.Control c = this;
				while(c!=null && !(c is System.Windows.Forms.Form))
					c = c.Parent;
				System.Windows.Forms.MessageBox.Show(this, exc.Message, c!=null?c.Text:"" , System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// A null or non-axis selection assigns null. Errors are shown but the selection is not
		/// reverted.
		/// </summary>
		private void comboBoxAxisX_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( _isSelectionChanging )
				return;
			try
			{
				if( currentItem != null )
					currentItem.AxisX = (sender as System.Windows.Forms.ComboBox).SelectedItem as AxisBase;
			}
			catch(Exception exc)
			{
				errorProvider.SetError(sender as System.Windows.Forms.Control, exc.Message);
			}
		}

		private void comboBoxAxisY_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( _isSelectionChanging )
				return;
			try
			{
				if( currentItem != null )
					currentItem.AxisY = (sender as System.Windows.Forms.ComboBox).SelectedItem as AxisBase;
			}
			catch(Exception exc)
			{
				errorProvider.SetError(sender as System.Windows.Forms.Control, exc.Message);
			}
		}

		private void comboBoxAxis_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Assumes a series is selected; the page is disabled otherwise.
		/// </summary>
		private void checkBoxVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if( _isSelectionChanging )
				return;
			currentItem.Visible = checkBoxVisible.Checked;
		}

		/// <summary>
		/// Prevents re-entry while ChartArea is being assigned. Because the field is static, every
		/// SeriesPage instance shares it.
		/// </summary>
		static bool insideAreaChange = false;
		private void comboBoxArea_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if( _isSelectionChanging )
				return;
			if (insideAreaChange == false)
			{
				insideAreaChange = true;
				try
				{
					if (currentItem != null)
						currentItem.ChartArea = (sender as System.Windows.Forms.ComboBox).SelectedItem as ChartArea;
				}
				catch (Exception exc)
				{
					errorProvider.SetError(sender as System.Windows.Forms.Control, exc.Message)
						;
					e.Cancel = true;
				}
				finally
				{
					insideAreaChange = false;
				}
			}
		}

		/// <summary>
		/// Only clears the error. The area itself is applied in comboBoxArea_Validating when the
		/// combo loses focus.
		/// </summary>
		private void comboBoxArea_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			errorProvider.SetError(sender as System.Windows.Forms.Control, string.Empty);
		}

		static bool insideLegendChange = false;
		/// <summary>
		/// Assigns the legend only when it changed. The static guard prevents re-entry in the same
		/// way as insideAreaChange.
		/// </summary>
		private void comboBoxLegend_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( _isSelectionChanging )
				return;
			if (!insideLegendChange)
			{
				insideLegendChange = true;
				try
				{
					Legend l = (sender as System.Windows.Forms.ComboBox).SelectedItem as Legend;
					if(currentItem!=null && currentItem.Legend!=l)
						currentItem.Legend = l;
				}
				finally
				{
					insideLegendChange = false;
				}
			}
		}

		/// <summary>
		/// Applies all binding rows at once. On failure it walks down to the innermost exception so
		/// the message shown is the root cause, and it cancels validation.
		/// </summary>
		private void comboBoxBind_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if( _isSelectionChanging )
				return;
			try
			{
				BindingHelper.ApplyDataBinding(currentItem, currentChartConfig, bindPanels);
			}
			catch(Exception exc)
			{
				Exception inner = exc.InnerException;
				while(inner!=null)
				{
					exc = exc.InnerException;
					inner = exc.InnerException;
				}
				errorProvider.SetError(sender as System.Windows.Forms.Control, exc.Message);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Because this also runs on SelectedIndexChanged, the Points tab is enabled or disabled as
		/// soon as a binding choice changes, not only when focus leaves.
		/// </summary>
		private void comboBoxBind_Validated(object sender, System.EventArgs e)
		{
			if( _isSelectionChanging )
				return;
			if(currentItem!=null)
			{
				errorProvider.SetError(sender as System.Windows.Forms.Control, string.Empty);
				updateDataPointsPageState();
			}
		}

		/// <summary>
		/// Edits the custom properties in a modal dialog, then reassigns the pane so it shows the
		/// updated values.
		/// </summary>
		private void buttonCustomProps_Click(object sender, System.EventArgs e)
		{
			if(currentItem!=null)
			{
				new PropertyEditorForm(){SelectedObject = currentItem.Properties}.ShowDialog();
				objectPropertiesPane.SelectedObject = currentItem;
			}
		}

		private void collectionPoints_SelectionChangeEvent(object selectedItem)
		{
			// Disables the grid when nothing, or something other than a DataPoint, is selected.
			propertyGridPointProperties.Enabled = (currentPoint = selectedItem as DataPoint)!=null;
			propertyGridPointProperties.SelectedObject = currentPoint;
		}

		/// <summary>
		/// Sizes the new point's value count from the chart config: RequiredSeriesCount, minus one
		/// for XY charts. For example, 2 on an XY config gives a DataPoint(1). With no config, the
		/// default constructor is used.
		/// </summary>
		private void collectionPoints_ItemAddEvent(out object newItem)
		{
			DataPoint p = (currentChartConfig!=null)
				?new DataPoint(currentChartConfig.RequiredSeriesCount - (currentChartConfig.IsXY?1:0))
				:new DataPoint();
			newItem = p;
		}

		private void propertyGridPointProperties_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// Any property whose label contains "Name" triggers a refresh of the point's text in
			// the list.
			if( e.ChangedItem.Label.IndexOf( "Name" ) >= 0 )
				if(currentPoint!=null)
					collEditorPoints.UpdateItemName(currentPoint);
		}

		private void annotations_SelectionChangeEvent(object selectedItem)
		{
			currentAnno = selectedItem as Annotation;
			propertyGridAnnotation.SelectedObject = currentAnno;
		}

		private void annotations_ItemAddEvent(out object newItem)
		{
			// Builds the add menu once, with one entry for each exported type in Annotation's
			// assembly whose direct base class is Annotation (deeper subclasses are not listed).
			// Each entry is mapped to its parameterless constructor in annotationTypes.
			if(addAnnoMenu==null && annotationTypes==null)
			{
				annotationTypes = new Hashtable();
				addAnnoMenu = new ContextMenuStrip();
				Type parentType = typeof(Annotation);
				Type[] types = parentType.Assembly.GetExportedTypes();
				for(int i = 0; i < types.Length; i++)
				{
					Type type = types[i];
					if( type.BaseType != null && type.BaseType == parentType )
					{
						try
						{
							ConstructorInfo ci = type.GetConstructor(Type.EmptyTypes);
							ToolStripMenuItem item = new ToolStripMenuItem(type.Name);
							item.Click += new System.EventHandler(this.MenuItem_Click);
							annotationTypes.Add(item, ci);
							addAnnoMenu.Items.Add(item);
						}
						catch
						{}
					}
				}
			}
			// The menu opens just below the Add button. The editor gets no item from this call,
			// and creation is left to each menu entry's Click handler.
			Control button = collectionEditorAnnotations.ButtonAdd;
			addAnnoMenu.Show(button, new Point(0, button.Height));
			newItem = null;
		}

		private void AnnotationTextBar_Change(object sender, System.EventArgs e)
		{
			collectionEditorAnnotations.UpdateItemName(currentAnno);
		}
		#endregion //Controls

		#endregion //Event handlers

		#region Data

		#region Constants
		/// <summary>
		/// Names looked up through TypeDescriptor to reach the axis properties' converters in
		/// OnSelectionChange.
		/// </summary>
		static string AxisXPropertyName = "AxisX";
		static string AxisYPropertyName = "AxisY";
		#endregion //Constants

		private SharpGraph graphControl;
		private CollectionEditor collMgr;

		private Series currentItem;
		private ChartTypeConfig currentChartConfig;
		private DataPoint currentPoint;
		/// <summary>
		/// Chart type for which the binding member sets were last built; -1 matches no real type.
		/// </summary>
		private ChartType membersChartType = (ChartType)(-1);

		private BindingHelper.BindingPanel[] bindPanels;

		/// <summary>
		/// True only while OnSelectionChange loads the controls.
		/// </summary>
		private bool _isSelectionChanging = false;

		private Annotation currentAnno;
		private ContextMenuStrip addAnnoMenu;
		private Hashtable annotationTypes;
		#endregion //Data
	}
}
