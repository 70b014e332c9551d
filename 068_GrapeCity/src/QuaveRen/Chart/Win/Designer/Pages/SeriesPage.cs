/*
 * Provides a designer page that edits one chart series at a time on three tabs: general settings
 * with data-binding rows, the series' data points, and its annotations. The host supplies the
 * graph through Control and the series list editor through CollMgr, then pushes each selection
 * through OnSelectionChange. OnSelectionChange loads every control while _isSelectionChanging is
 * set, so the change handlers do not write those values back. Afterwards each control's
 * Validating, Validated or SelectedIndexChanged handler writes its value into currentItem and
 * reports exceptions through errorProvider. The points and annotations tabs each drive a
 * CollectionEditor whose add and selection events create items and feed a property grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Annotations;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Support;


namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages
{
	/// <exclude/>
	internal class SeriesPage : UserControl, IDesignerItemHost
	{
		#region Members

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelBind4;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxBind4;
		private System.Windows.Forms.Label labelBindValue4;
		private System.Windows.Forms.Panel panelBind3;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxBind3;
		private System.Windows.Forms.Label labelBindValue3;
		private System.Windows.Forms.Panel panelBind2;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxBind2;
		private System.Windows.Forms.Label labelBindValue2;
		private System.Windows.Forms.Panel panelBind1;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxBind1;
		private System.Windows.Forms.Label labelBindValue1;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox textBoxSeriesName;
		private System.Windows.Forms.Label labelSeriesName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private CollectionEditor collEditorPoints;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxChartType;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxArea;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxLegend;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxAxisX;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxAxisY;
		private System.Windows.Forms.CheckBox checkBoxVisible;
		private System.Windows.Forms.PropertyGrid propertyGridPointProperties;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.TabPage tabPagePoints;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonCustomProps;
		private System.Windows.Forms.TabPage tabPageAnno;
		private System.Windows.Forms.PropertyGrid propertyGridAnnotation;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel yaPanelDataBinding;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelPointProperties;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelAnnoProperties;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel yaPanel1;
		private CollectionEditor collectionEditorAnnotations;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel yaPanel2;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxBind5;
		private System.Windows.Forms.Label labelBindValue5;
		private System.Windows.Forms.Panel panelBind5;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.ObjectPropertiesPane objectPropertiesPane;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx tabControlProperties;

		/// <summary>
		/// Chart whose ChartAreas and Legends fill the area and legend combo boxes;
		/// OnSelectionChange and OnItemAddEvent dereference it, so Control must be set first.
		/// </summary>
		private SharpGraph graphControl;
		/// <summary>
		/// Host's series list editor, used for unique names, renaming list entries and selecting a
		/// series in ActivateItem; null is checked before most uses.
		/// </summary>
		CollectionEditor collMgr;

		/// <summary>
		/// Series being edited; null when nothing or a non-series object is selected, and the page
		/// is disabled while it is null.
		/// </summary>
		Series currentItem;
		ChartTypeConfig currentChartConfig;
		DataPoint currentPoint;
		Annotation currentAnno;

		/// <summary>
		/// The five binding rows in order 1 to 5, each a panel, caption label and field combo,
		/// handed together to DataBindingHelper.
		/// </summary>
		DataBindingHelper.SeriesRow[] bindPanels;

		/// <summary>
		/// Chart type for which the binding field combos were last filled; starting at -1 makes the
		/// first series repopulate unless its type has that value.
		/// </summary>
		ChartType membersChartType = (ChartType)(-1);
		/// <summary>
		/// True only while OnSelectionChange assigns control values; the handlers that write to the
		/// series return early while it is set.
		/// </summary>
		bool _isSelectionChanging = false;

		/// <summary>
		/// Property names looked up through TypeDescriptor so the axis combos can list the values
		/// their type converters offer.
		/// </summary>
		static string AxisXPropertyName = "AxisX";
		static string AxisYPropertyName = "AxisY";

		#endregion

		public SeriesPage()
		{
			// LocalizeComponent must follow InitializeComponent, because the ApplyResources calls
			// there also set Text and would otherwise overwrite these captions.
			InitializeComponent();
			LocalizeComponent();

			this.collEditorPoints.ItemAdd +=
				new CollectionEditor.ItemAddEvent(
				this.collectionPoints_ItemAddEvent);
			this.collEditorPoints.SelectionChange +=
				new CollectionEditor.SelectionChangeEvent(
				this.collectionPoints_SelectionChangeEvent);

			this.collectionEditorAnnotations.ItemAdd +=
				new CollectionEditor.ItemAddEvent(
				this.annotations_ItemAddEvent);
			this.collectionEditorAnnotations.SelectionChange +=
				new CollectionEditor.SelectionChangeEvent(
				this.annotations_SelectionChangeEvent);


			this.comboBoxChartType.Items.Clear();
			// Each item wraps one ChartType value; OnSelectionChange later selects by assigning a
			// fresh wrapper for the series' type.
			foreach (ChartType type in Enum.GetValues(typeof(ChartType)))
				this.comboBoxChartType.Items.Add(new UiHelpers.TypedValueWrapper(type, typeof(ChartType)));

			this.bindPanels = new DataBindingHelper.SeriesRow[]
            {
                new DataBindingHelper.SeriesRow(panelBind1, labelBindValue1, comboBoxBind1),
                new DataBindingHelper.SeriesRow(panelBind2, labelBindValue2, comboBoxBind2),
                new DataBindingHelper.SeriesRow(panelBind3, labelBindValue3, comboBoxBind3),
                new DataBindingHelper.SeriesRow(panelBind4, labelBindValue4, comboBoxBind4),
                new DataBindingHelper.SeriesRow(panelBind5, labelBindValue5, comboBoxBind5)
            };
			foreach (var bind in this.bindPanels) bind.RowPanel.Visible = false;

			this.propertyGridAnnotation.LineColor =
				this.propertyGridPointProperties.LineColor = ChartPalette2.MidBlue;

			this.Enabled = false; // no series selected
		}

		/// <summary>
		/// Assigns the localized captions for the binding labels, field labels, panels and tab
		/// pages from the string resources.
		/// </summary>
		void LocalizeComponent()
		{
			this.labelBindValue1.Text = Globalization.strings.bbkj;
			this.labelBindValue2.Text = Globalization.strings.bbkk;
			this.labelBindValue3.Text = Globalization.strings.bbkl;
			this.labelBindValue4.Text = Globalization.strings.bbkm;
			this.labelBindValue5.Text = Globalization.strings.bbkn;

			this.yaPanelDataBinding.Text = Globalization.strings.bbkw;
			this.labelSeriesName.Text = Globalization.strings.bbko;
			this.label1.Text = Globalization.strings.bbke;
			this.label2.Text = Globalization.strings.bbkf;
			this.label4.Text = Globalization.strings.bbkg;
			this.label5.Text = Globalization.strings.bbkh;
			this.label6.Text = Globalization.strings.bbki;
			this.checkBoxVisible.Text = Globalization.strings.bbkc;
			this.buttonCustomProps.Text = Globalization.strings.bbkb;
			this.tabPageGeneral.Text = Globalization.strings.bbks;

			this.panelPointProperties.Text = Globalization.strings.bbkq;
			this.yaPanel1.Text = Globalization.strings.bbku;
			this.tabPagePoints.Text = Globalization.strings.bbkt;

			this.yaPanel2.Text = Globalization.strings.bbkv;
			this.panelAnnoProperties.Text = Globalization.strings.bbkp;
			this.tabPageAnno.Text = Globalization.strings.bbkr;
		}

		#region Clean-up

		/// <summary>
		/// Besides the designer container, disposes the annotation add menu, which is created
		/// lazily and never joins components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (addAnnoMenu != null)
					addAnnoMenu.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GrapeCity.QuaveRen.Chart.Win.Designer.Pages.SeriesPage));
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
			this.yaPanelDataBinding.TitleFont = new System.Drawing.Font("Arial", 8F);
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
			this.comboBoxBind1.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind1.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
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
			this.comboBoxBind4.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind4.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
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
			this.comboBoxBind3.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind3.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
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
			this.comboBoxBind2.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind2.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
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
			this.comboBoxBind5.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxBind_Validating);
			this.comboBoxBind5.SelectedIndexChanged += new System.EventHandler(this.comboBoxBind_Validated);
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
			this.comboBoxChartType.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxChartType_Validating);
			this.comboBoxChartType.SelectedIndexChanged += new System.EventHandler(this.comboBoxChartType_SelectedIndexChanged);
			// 
			// textBoxSeriesName
			// 
			resources.ApplyResources(this.textBoxSeriesName, "textBoxSeriesName");
			this.textBoxSeriesName.Name = "textBoxSeriesName";
			this.textBoxSeriesName.Validated += new System.EventHandler(this.textBoxSeriesName_Validated);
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
			this.comboBoxArea.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxArea_Validating);
			this.comboBoxArea.SelectedIndexChanged += new System.EventHandler(this.comboBoxArea_SelectedIndexChanged);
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
			this.comboBoxAxisX.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxAxis_Validating);
			this.comboBoxAxisX.SelectedIndexChanged += new System.EventHandler(this.comboBoxAxisX_SelectedIndexChanged);
			// 
			// comboBoxAxisY
			// 
			resources.ApplyResources(this.comboBoxAxisY, "comboBoxAxisY");
			this.comboBoxAxisY.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAxisY.Name = "comboBoxAxisY";
			this.comboBoxAxisY.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxAxis_Validating);
			this.comboBoxAxisY.SelectedIndexChanged += new System.EventHandler(this.comboBoxAxisY_SelectedIndexChanged);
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
			this.panelPointProperties.TitleFont = new System.Drawing.Font("Arial", 8F);
			// 
			// propertyGridPointProperties
			// 
			resources.ApplyResources(this.propertyGridPointProperties, "propertyGridPointProperties");
			this.propertyGridPointProperties.CommandsBackColor = System.Drawing.Color.AliceBlue;
			this.propertyGridPointProperties.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGridPointProperties.Name = "propertyGridPointProperties";
			this.propertyGridPointProperties.ToolbarVisible = false;
			this.propertyGridPointProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGridPointProperties_PropertyValueChanged);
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
			this.yaPanel1.TitleFont = new System.Drawing.Font("Arial", 8F);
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
			this.yaPanel2.TitleFont = new System.Drawing.Font("Arial", 8F);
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
			this.panelAnnoProperties.TitleFont = new System.Drawing.Font("Arial", 8F);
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
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.Controls.Add(this.tabControlProperties);
			this.Name = "SeriesPage";
			resources.ApplyResources(this, "$this");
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


		#endregion

		public CollectionEditor CollMgr
		{
			set { this.collMgr = value; }
		}

		public ChartDesignerForm Form
		{
			set {	}
		}

		public SharpGraph Control
		{
			set
			{
				this.graphControl = value;
				// Setting the graph immediately refills the area and legend choices from it.
				UiHelpers.PopulateComboBox(this.graphControl.ChartAreas, this.comboBoxArea, true);
				UiHelpers.PopulateComboBox(this.graphControl.Legends, this.comboBoxLegend, true);
			}
		}

		/// <summary>
		/// Refreshes the area or legend combo when the host reports that collection changed; other
		/// collection types are ignored, and nothing happens before Control is set.
		/// </summary>
		public void OnCollectionChange(CollectionType type)
		{
			if (graphControl == null)
				return;

			switch (type)
			{
				case CollectionType.ChartAreas:
					// update chart areas:
					UiHelpers.PopulateComboBox(graphControl.ChartAreas, this.comboBoxArea, true);
					break;
				case CollectionType.Legends:
					// update legends:
					UiHelpers.PopulateComboBox(graphControl.Legends, this.comboBoxLegend, true);
					break;
			}
		}

		/// <summary>
		/// Returns at once when the same object is reselected. A non-Series selection becomes null
		/// and disables the page. For a series, the axis combos are refilled only when it has a
		/// chart area, from the AxisX and AxisY converters' standard values with null entries
		/// removed, and a null axis selects the first entry. Binding field combos are repopulated
		/// only when the chart type differs from membersChartType, while the row labels are
		/// reconfigured every time.
		/// </summary>
		public void OnSelectionChange(object selectedItem)
		{
			if (currentItem == selectedItem) return;

            var si = selectedItem as Series;
            this.currentItem = si;

			this.Enabled = currentItem != null;
			this._isSelectionChanging = true;

			if (currentItem != null) // enable controls:
			{
				this.currentChartConfig = currentItem.ChartConfig;
				this.checkBoxVisible.Checked = currentItem.Visible;
				this.comboBoxChartType.SelectedItem = new UiHelpers.TypedValueWrapper(currentItem.Type, typeof(ChartType));

				if (currentItem.ChartArea != null)
				{
					comboBoxArea.SelectedItem = currentItem.ChartArea;

					PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(currentItem);
					PropertyDescriptor axisXProp = properties.Find(AxisXPropertyName, false);
					PropertyDescriptor axisYProp = properties.Find(AxisYPropertyName, false);
					// The converter context carries the series as Instance, so the standard values
					// are computed for this series.
					AxisEditor.MyTypeDescriptorContext context = new AxisEditor.MyTypeDescriptorContext();
					context.Instance = currentItem;

					ArrayList ar = new ArrayList(axisXProp.Converter.GetStandardValues(context));
					// Walking backwards keeps the remaining indices valid as entries are removed;
					// Remove(null) drops the first null, which gives the same result because all
					// nulls are equal.
					for (int i = ar.Count - 1; i >= 0; i--)
					{
						if (ar[i] == null)
							ar.Remove(ar[i]);
					}
					UiHelpers.PopulateComboBox(ar, comboBoxAxisX, false);
					if (currentItem.AxisX != null)
						comboBoxAxisX.SelectedItem = currentItem.AxisX;
					else
						comboBoxAxisX.SelectedIndex = 0;

					ar = new ArrayList(axisYProp.Converter.GetStandardValues(context));
					for (int i = ar.Count - 1; i >= 0; i--)
					{
						if (ar[i] == null)
							ar.Remove(ar[i]);
					}
					UiHelpers.PopulateComboBox(ar, comboBoxAxisY, false);
					if (currentItem.AxisY != null)
						comboBoxAxisY.SelectedItem = currentItem.AxisY;
					else
						comboBoxAxisY.SelectedIndex = 0;
				}
				else
				{
					comboBoxArea.SelectedIndex = 0;
				}

				if (currentItem.Legend != null)
					comboBoxLegend.SelectedItem = currentItem.Legend;
				else
					comboBoxLegend.SelectedIndex = 0;

				textBoxSeriesName.Text = currentItem.Name;

				updateDataPointsPageState();

				// Refilling the field combos only on a type change keeps their contents when
				// switching between series of the same type.
				if (this.membersChartType != currentItem.Type)
				{
					DataBindingHelper.PopulateFieldComboBoxes(this.graphControl, currentChartConfig, this.bindPanels);
					this.membersChartType = currentItem.Type;
				}
				DataBindingHelper.ConfigureSeriesLabels(this.currentChartConfig, this.currentItem, this.bindPanels);
				this.objectPropertiesPane.SelectedObject = this.currentItem;

				this.collectionEditorAnnotations.ItemList = this.currentItem.Annotations;
			}
			else
			{
				// Clears the point and chart state and empties both collection editors so they no
				// longer show the previous series' items.
				this.currentChartConfig = null;
				this.currentPoint = null;

				this.collEditorPoints.ItemList = null;
				this.collectionEditorAnnotations.ItemList = null;
			}

			_isSelectionChanging = false;
		}

		/// <summary>
		/// Manual points are editable only while the series has no value members. For example,
		/// ValueMemberX "Date" with empty ValueMembersY gives disableHint true: the Points tab is
		/// left if selected, disabled, and its editor gets a null list. Invalidate runs only when
		/// the tab's Enabled state actually changes.
		/// </summary>
		void updateDataPointsPageState()
		{
			var disableHint = ((this.currentItem.ValueMemberX != string.Empty) && (this.currentItem.ValueMemberX != null))
				|| ((this.currentItem.ValueMembersY != string.Empty) && (this.currentItem.ValueMembersY != null));
			if (disableHint && this.tabPagePoints.Enabled)
			{
				// Switching to General first avoids leaving the user on a tab that is about to be
				// disabled.
				if (this.tabControlProperties.SelectedTab == this.tabPagePoints)
					this.tabControlProperties.SelectedTab = this.tabPageGeneral;
				this.tabPagePoints.Enabled = false;
				this.tabControlProperties.Invalidate();
			}
			else if (!disableHint && !this.tabPagePoints.Enabled)
			{
				this.tabPagePoints.Enabled = true;
				this.tabControlProperties.Invalidate();
			}
			this.collEditorPoints.ItemList = disableHint ? null : this.currentItem.Points;
		}

		/// <summary>
		/// Builds the series for the host's add button with a unique visible name. If the first
		/// area's first axis does not match the new series' config, its ChartArea is cleared. A
		/// categorical config needs a non-numerical axis and a non-categorical one needs a
		/// numerical axis, so a categorical series meeting a Numerical axis gets ChartArea null.
		/// </summary>
		public void OnItemAddEvent(out object newItem)
		{
			Series newSeries = new Series();
			newSeries.Name = UiHelpers.GetUniqueItemName(ResourceLookup.LookupValue(117829), collMgr);
			newSeries.Visible = true;

			int areaCount = graphControl.ChartAreas.Count;
			if (areaCount > 0)
				if (graphControl.ChartAreas[0].Axes.Count > 0)
				{
					AxisType areaAxisType = graphControl.ChartAreas[0].Axes[0].AxisType;
					if ((newSeries.ChartConfig.IsCategorical && areaAxisType != AxisType.Numerical)
						|| (!newSeries.ChartConfig.IsCategorical && areaAxisType == AxisType.Numerical))
						newSeries.ChartArea = null;
				}

			newItem = newSeries;
		}

		/// <summary>
		/// This method is called by parent form (CollectionEditor) when 
		/// a new active collection item (container) is selected. If "item" is 
		/// destination collection then this method itself removes this collection
		/// from parent collection and tells CollectionEditor to abort visiting
		/// items from that collection.
		/// </summary>
		public bool ActivateItem(ArrayList parentCollection)
		{
			// Example: for [point, DataPointsCollection, series] the series is selected in the
			// host list, the Points tab opens, the point is selected, and only [point] remains in
			// the list.
			int i = parentCollection.Count;
			if (i == 0)
				return true;
			// GetType is compared exactly, so a subclass of Series also returns false.
			if (parentCollection[i-1].GetType() != typeof(Series))
				return false;

			// last item in collection:
			// tell CollectionEditor to select appropriate collection item in list:
			if (collMgr != null)
				collMgr.SelectedItem = parentCollection[i - 1];

			parentCollection.RemoveAt(--i);
			CollectionEditor targetCollEditor = null;
			if (i > 0)
			{
				Type type = parentCollection[i-1].GetType();
				if (type == typeof(DataPointsCollection)) 
				{
					tabControlProperties.SelectedTab = this.tabPagePoints;
					targetCollEditor = this.collEditorPoints;
				}
				else if (type == typeof(AnnotationsCollection))
				{
					tabControlProperties.SelectedTab = this.tabPageAnno;
					targetCollEditor = this.collectionEditorAnnotations;
				}
				parentCollection.RemoveAt(--i);
			}
			// An item is selected only when the collection type was recognized; the item itself
			// stays in the list.
			if (i > 0) {
				if (targetCollEditor != null)
					targetCollEditor.SelectedItem = parentCollection[i - 1];
			}
			return true;
		}

		#region Control event handlers
		/// <summary>
		/// Setting Type can throw when the series' area cannot host the new type. The loop then
		/// detaches the area from both the combo and the series and retries. A failure with no area
		/// attached sets the error and cancels validation so focus stays on the combo.
		/// </summary>
		private void comboBoxChartType_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging)
				return;

			while (true)
				try
				{
                    UiHelpers.TypedValueWrapper selectedType = (UiHelpers.TypedValueWrapper)comboBoxChartType.SelectedItem;
					currentItem.Type = (ChartType)selectedType.Value;
					break;
				}
				catch (Exception ex)
				{
					// check ChartArea of series to be processable
					// by current chart type - if not, reset area value:
					if (currentItem.ChartArea != null)
					{
						if (comboBoxArea.SelectedItem != null)
						{
							comboBoxArea.SelectedItem = null;
							currentItem.ChartArea = null;
						}
						else
						{
							errorProvider.SetError(sender as Control, ex.Message);
							e.Cancel = true;
							break;
						}
					}
					else
					{
						errorProvider.SetError(sender as Control, ex.Message);
						e.Cancel = true;
						break;
					}
				}
		}

		/// <summary>
		/// Runs on each selection: clears the error, then refreshes the chart config, binding
		/// labels and property pane from the series.
		/// </summary>
		private void comboBoxChartType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging)
				return;

			errorProvider.SetError(sender as Control, string.Empty);

			try
			{
				this.currentChartConfig = currentItem.ChartConfig;
				DataBindingHelper.ConfigureSeriesLabels(this.currentChartConfig, this.currentItem, this.bindPanels);
				this.objectPropertiesPane.SelectedObject = this.currentItem;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.ToString());
			}
		}

		private void textBoxSeriesName_Validated(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
				return;

			// Renaming also refreshes the series' entry in the host list so both show the same
			// name.
			currentItem.Name = (sender as TextBox).Text;
			if (collMgr != null)
				collMgr.UpdateItemName(currentItem);
		}

		private void comboBoxAxisX_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
				return;
			try
			{
				if (currentItem != null)
					currentItem.AxisX = (sender as ComboBox).SelectedItem as AxisBase;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		private void comboBoxAxisY_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
				return;

			try
			{
				if (currentItem != null)
					currentItem.AxisY = (sender as ComboBox).SelectedItem as AxisBase;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		private void comboBoxAxis_Validating(object sender, CancelEventArgs e)
		{
		}

		private void checkBoxVisible_CheckedChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
				return;

			currentItem.Visible = checkBoxVisible.Checked;
		}

		/// <summary>
		/// Static, so the guard is shared by every SeriesPage instance; it blocks re-entry while
		/// the ChartArea assignment runs, and finally always resets it.
		/// </summary>
		static bool insideAreaChange = false;

		private void comboBoxArea_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging)
				return;

			if (insideAreaChange) return;
			insideAreaChange = true;
			try
			{
				if (currentItem != null)
					currentItem.ChartArea = (sender as ComboBox).SelectedItem as ChartArea;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
				e.Cancel = true;
			}
			
			finally
			{
				insideAreaChange = false;
			}
		}

		/// <summary>
		/// Clears any area error on every selection change, including those made while loading a
		/// series.
		/// </summary>
		private void comboBoxArea_SelectedIndexChanged(object sender, EventArgs e)
		{
			errorProvider.SetError(sender as Control, string.Empty);
		}

		/// <summary>
		/// Static re-entry guard shared by all instances, reset in finally even when the assignment
		/// throws.
		/// </summary>
		static bool insideLegendChange = false;

		private void comboBoxLegend_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
				return;
            if (insideLegendChange) return;
            insideLegendChange = true;

            try
            {
                var value = (sender as ComboBox).SelectedItem as Legend;
                // Assigns only a different value, so reselecting the current legend does not set
                // it again; a non-Legend entry assigns null.
                if (currentItem != null && currentItem.Legend != value)
                    currentItem.Legend = value;

            }
            finally
            {
                insideLegendChange = false;
            }
		}

		/// <summary>
		/// Saves all five binding rows at once rather than only the sender's row. When the
		/// exception wraps another, the inner message is shown; validation is cancelled so focus
		/// stays on the combo.
		/// </summary>
		private void comboBoxBind_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging)
				return;

			try
			{
				DataBindingHelper.SaveValueMembers(currentItem, currentChartConfig, this.bindPanels);
			}
			catch (Exception ex)
			{
				Exception inner = ex.InnerException;
				if (inner != null)
					ex = inner;
				errorProvider.SetError(sender as Control, ex.Message);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Both Validated and SelectedIndexChanged route here, so the points tab is re-evaluated
		/// against the value members last saved by comboBoxBind_Validating.
		/// </summary>
		private void comboBoxBind_Validated(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
				return;

			if (currentItem != null)
			{
				errorProvider.SetError(sender as Control, string.Empty);
				updateDataPointsPageState();
			}
		}

		private void buttonCustomProps_Click(object sender, EventArgs e)
		{
			if (currentItem == null) return;

			// The dialog is modal; reassigning the pane afterwards makes it show the series'
			// current properties.
			PropertyEditorForm editor = new PropertyEditorForm();
			editor.SelectedObject = currentItem.Properties;
			editor.ShowDialog();
			objectPropertiesPane.SelectedObject = currentItem;
		}		

		/// <summary>
		/// The point grid is disabled whenever no DataPoint is selected.
		/// </summary>
		private void collectionPoints_SelectionChangeEvent(object selectedItem)
		{
			this.currentPoint = selectedItem as DataPoint;
			this.propertyGridPointProperties.Enabled = (this.currentPoint != null);
			this.propertyGridPointProperties.SelectedObject = currentPoint;
		}

		/// <summary>
		/// New points start with default values and are added by the collection editor itself.
		/// </summary>
		private void collectionPoints_ItemAddEvent(out object newItem)
		{
			DataPoint newDataPoint = new DataPoint();
			newItem = newDataPoint;
		}

		private void propertyGridPointProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// When the changed property's label contains the looked-up resource text, the point's
			// list entry is renamed to match.
			string lbl = e.ChangedItem.Label;
			if ((lbl.IndexOf(ResourceLookup.LookupValue(117836)) >= 0) && (this.currentPoint != null))
				collEditorPoints.UpdateItemName(this.currentPoint);
		}

		private void annotations_SelectionChangeEvent(object selectedItem)
		{
			this.currentAnno = selectedItem as Annotation;
			this.propertyGridAnnotation.SelectedObject = currentAnno;
		}

		/// <summary>
		/// Built once on the first add: the menu items, and a table mapping each item to its
		/// annotation type's parameterless constructor.
		/// </summary>
		ContextMenuStrip addAnnoMenu;
		Hashtable annotationTypes;

		/// <summary>
		/// Returns null so the editor adds nothing immediately; the annotation is added later by
		/// MenuItem_Click. The menu lists exported types in Annotation's own assembly whose direct
		/// base class is Annotation, so types deriving from those subclasses are not offered.
		/// </summary>
		private void annotations_ItemAddEvent(out object newItem)
		{
			if (addAnnoMenu == null && annotationTypes == null)
			{
				// create add-popup-menu listing the Annotation descendants:
				annotationTypes = new Hashtable();
				this.addAnnoMenu = new ContextMenuStrip();
				Type baseType = typeof(Annotation);
				var asm = baseType.Assembly;
				Type[] types = asm.GetExportedTypes();
				for (int i=0; i < types.Length; i++)
				{
					Type t = types[i];
					if (t.BaseType != null && t.BaseType == baseType)
					{
						try
						{
							ConstructorInfo constr = t.GetConstructor(new Type[0]);
							ToolStripMenuItem mnu = new ToolStripMenuItem(t.Name);
							mnu.Click += new EventHandler(MenuItem_Click);
							annotationTypes.Add(mnu, constr);
							addAnnoMenu.Items.Add(mnu);
						}
						catch {}
					}
				}
			}

			// show menu:
			Control ctrlAdd = this.collectionEditorAnnotations.ButtonAdd;
			// The menu opens just below the add button, at the button's height.
			this.addAnnoMenu.Show(ctrlAdd, new Point(0, ctrlAdd.Height));
			newItem = null;
		}

		private void MenuItem_Click(object sender, EventArgs e)
		{
			// Creates the annotation through the constructor stored for the clicked menu item;
			// text bars also get a change handler so their list name stays current.
			Annotation anno = (Annotation)((ConstructorInfo)annotationTypes[sender]).Invoke(null);
			if (anno is AnnotationTextBar)
				((AnnotationTextBar)anno).Change += new System.EventHandler(this.AnnotationTextBar_Change);
			collectionEditorAnnotations.AddItemToList(anno);
		}

		private void AnnotationTextBar_Change(object sender, EventArgs e)
		{
			// Renames the list entry of the annotation selected in the editor.
			this.collectionEditorAnnotations.UpdateItemName(this.currentAnno);
		}
		#endregion
	}
}
