/*
 * Edits one chart Series in a three-tab designer page: general settings and data bindings, the
 * series' data points, and its annotations. The host supplies the chart through Control and the
 * series list editor through CollMgr, then passes each selection to OnSelectionChange. That method
 * copies the series into the controls while _isSelectionChanging is set, so the change handlers do
 * not write the values back. User edits then return to currentItem through Validating, Validated
 * and SelectedIndexChanged handlers, and failures appear on errorProvider. Binding panels are
 * filled and read through fny helpers, and the points tab is disabled while the series is
 * data-bound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Annotations;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// The page stays disabled from construction until OnSelectionChange receives a Series, and is
	/// disabled again whenever the selection is not a Series.
	/// </summary>
	class SeriesPage : System.Windows.Forms.UserControl, fnx
	{
		/// <summary>
		/// Looked up with TypeDescriptor in OnSelectionChange so that the AxisX property's
		/// converter can list the axes offered for the series.
		/// </summary>
		static string AxisXPropertyName = "AxisX";
		/// <summary>
		/// Same role as AxisXPropertyName, for the AxisY combo.
		/// </summary>
		static string AxisYPropertyName = "AxisY";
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
		private TabControlEx tabControlProperties;
		#region Members
		private SharpGraph graphControl;
		private CollectionEditor collMgr;
		//for chart
		private Series currentItem;
		private ChartTypeConfig currentChartConfig;
		//for points
		private DataPoint currentPoint;

		/// <summary>
		/// The -1 cast stands for "no type cached yet". OnSelectionChange calls PopulateDataMembers
		/// only when the selected series' Type differs from this value, then stores that Type here.
		/// </summary>
		private ChartType membersChartType = (ChartType)(-1);
		/// <summary>
		/// Holds five entries, one per panelBindN/labelBindValueN/comboBoxBindN triple, in order 1
		/// to 5. The array is handed whole to every fny binding call.
		/// </summary>
		private fny.fnz[] bindPanels;
		/// <summary>
		/// Stays true for the whole of OnSelectionChange. Most edit handlers return at once while
		/// it is set, so controls being filled from the model do not push values back into it.
		/// </summary>
		private bool _isSelectionChanging;
		/// <summary>
		/// Both flags are static, so they are shared by every SeriesPage instance. They block
		/// re-entry into the area and legend handlers while an assignment is in progress.
		/// </summary>
		static private bool insideAreaChange = false;
		static bool insideLegendChange = false;

		Annotation currentAnno;
		ContextMenuStrip addAnnoMenu;
		/// <summary>
		/// Maps each menu item in addAnnoMenu to the ConstructorInfo that MenuItem_Click invokes.
		/// Built together with the menu on the first annotation add.
		/// </summary>
		Hashtable annotationTypes;
		#endregion

		public SeriesPage()
		{
			InitializeComponent();
			LocalizeComponent();

			// The points editor creates plain DataPoints. The annotations editor instead opens a
			// type menu, and its item is added later from MenuItem_Click.
			collEditorPoints.ItemAdd += new CollectionEditor.ItemAddEvent(this.collectionPoints_ItemAddEvent);
			collEditorPoints.SelectionChange += new CollectionEditor.SelectionChangeEvent(this.collectionPoints_SelectionChangeEvent);
			collectionEditorAnnotations.ItemAdd += new CollectionEditor.ItemAddEvent(annotations_ItemAddEvent);
			collectionEditorAnnotations.SelectionChange += new CollectionEditor.SelectionChangeEvent(annotations_SelectionChangeEvent);

			//подготовка списков типов
			this.comboBoxChartType.Items.Clear();
			// Fills the type combo with one fpe.fpf wrapper per ChartType value. OnSelectionChange
			// later selects a type by building a new wrapper, not by reusing these instances.
			foreach (ChartType ct in (ChartType[])Enum.GetValues(typeof(ChartType)))
			{
				this.comboBoxChartType.Items.Add(new fpe.fpf(ct, typeof(ChartType)));
			}

			//из-за того что someList.Text не работает, сделаем себе эдакий ассоциированный массив
			bindPanels = new fny.fnz[] {
									new fny.fnz(this.panelBind1, this.labelBindValue1, this.comboBoxBind1),
									new fny.fnz(this.panelBind2, this.labelBindValue2, this.comboBoxBind2),
									new fny.fnz(this.panelBind3, this.labelBindValue3, this.comboBoxBind3),
									new fny.fnz(this.panelBind4, this.labelBindValue4, this.comboBoxBind4),
									new fny.fnz(this.panelBind5, this.labelBindValue5, this.comboBoxBind5)
							  };

			// All binding panels start hidden. The page itself does not show them again; only the
			// fny calls receive the panels afterward.
			foreach (fny.fnz pnl in bindPanels)
			{
				pnl.PanelCtl.Visible = false;
			}
			propertyGridAnnotation.LineColor = propertyGridPointProperties.LineColor =
				fod.NormalEndColor;

			this.Enabled = false;
		}

		#region ISelectionPage Members

		/// <summary>
		/// Runs after InitializeComponent, so these localized strings replace any text that
		/// ApplyResources set on the same controls.
		/// </summary>
		private void LocalizeComponent()
		{
			this.labelBindValue1.Text = strings.SeriesPage_labelBindValue1Text;
			this.labelBindValue2.Text = strings.SeriesPage_labelBindValue2Text;
			this.labelBindValue3.Text = strings.SeriesPage_labelBindValue3Text;
			this.labelBindValue4.Text = strings.SeriesPage_labelBindValue4Text;
			this.labelBindValue5.Text = strings.SeriesPage_labelBindValue5Text;
			this.yaPanelDataBinding.Text = strings.SeriesPage_yaPanelDataBindingText;
			this.labelSeriesName.Text = strings.SeriesPage_labelSeriesNameText;
			this.label1.Text = strings.SeriesPage_label1Text;
			this.label2.Text = strings.SeriesPage_label2Text;
			this.label4.Text = strings.SeriesPage_label4Text;
			this.label5.Text = strings.SeriesPage_label5Text;
			this.label6.Text = strings.SeriesPage_label6Text;
			this.checkBoxVisible.Text = strings.SeriesPage_checkBoxVisibleText;
			this.buttonCustomProps.Text = strings.SeriesPage_buttonCustomPropsText;
			this.tabPageGeneral.Text = strings.SeriesPage_tabPageGeneralText;
			this.panelPointProperties.Text = strings.SeriesPage_panelPointPropertiesText;
			this.yaPanel1.Text = strings.SeriesPage_yaPanel1Text;
			this.tabPagePoints.Text = strings.SeriesPage_tabPagePointsText;
			this.yaPanel2.Text = strings.SeriesPage_yaPanel2Text;
			this.panelAnnoProperties.Text = strings.SeriesPage_panelAnnoPropertiesText;
			this.tabPageAnno.Text = strings.SeriesPage_tabPageAnnoText;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// addAnnoMenu is created in code outside the components container, so it needs its
				// own Dispose call. It is null if no annotation was ever added.
				if (this.addAnnoMenu != null)
					this.addAnnoMenu.Dispose();

			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SeriesPage));
			this.tabControlProperties = new GrapeCity.QuaveRen.Chart.Designer.TabControlEx();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.objectPropertiesPane = new GrapeCity.QuaveRen.VisualStudio.Design.PropertyEditor.ObjectPropertiesPane();
			this.yaPanelDataBinding = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.panelBind1 = new System.Windows.Forms.Panel();
			this.comboBoxBind1 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue1 = new System.Windows.Forms.Label();
			this.panelBind4 = new System.Windows.Forms.Panel();
			this.comboBoxBind4 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue4 = new System.Windows.Forms.Label();
			this.panelBind3 = new System.Windows.Forms.Panel();
			this.comboBoxBind3 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue3 = new System.Windows.Forms.Label();
			this.panelBind2 = new System.Windows.Forms.Panel();
			this.comboBoxBind2 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue2 = new System.Windows.Forms.Label();
			this.panelBind5 = new System.Windows.Forms.Panel();
			this.comboBoxBind5 = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.labelBindValue5 = new System.Windows.Forms.Label();
			this.comboBoxChartType = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.textBoxSeriesName = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.labelSeriesName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.comboBoxArea = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.comboBoxLegend = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.comboBoxAxisX = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.comboBoxAxisY = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.checkBoxVisible = new System.Windows.Forms.CheckBox();
			this.buttonCustomProps = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.tabPagePoints = new System.Windows.Forms.TabPage();
			this.panelPointProperties = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.propertyGridPointProperties = new System.Windows.Forms.PropertyGrid();
			this.yaPanel1 = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.collEditorPoints = new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor();
			this.tabPageAnno = new System.Windows.Forms.TabPage();
			this.yaPanel2 = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.collectionEditorAnnotations = new GrapeCity.QuaveRen.Chart.Designer.CollectionEditor();
			this.panelAnnoProperties = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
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
			this.yaPanelDataBinding.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanelDataBinding.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanelDataBinding.TabStop = false;
			this.yaPanelDataBinding.TitleColor = System.Drawing.Color.White;
			this.yaPanelDataBinding.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
			this.panelPointProperties.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelPointProperties.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelPointProperties.TabStop = false;
			this.panelPointProperties.TitleColor = System.Drawing.Color.White;
			this.panelPointProperties.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
			this.yaPanel1.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanel1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel1.TabStop = false;
			this.yaPanel1.TitleColor = System.Drawing.Color.White;
			this.yaPanel1.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
			this.yaPanel2.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanel2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel2.TabStop = false;
			this.yaPanel2.TitleColor = System.Drawing.Color.White;
			this.yaPanel2.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
			this.panelAnnoProperties.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelAnnoProperties.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelAnnoProperties.TabStop = false;
			this.panelAnnoProperties.TitleColor = System.Drawing.Color.White;
			this.panelAnnoProperties.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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

		#endregion

		/// <summary>
		/// The series list editor. Its null state is checked in textBoxSeriesName_Validated and
		/// ActivateItem, and OnItemAddEvent uses it to generate unique names.
		/// </summary>
		public CollectionEditor CollMgr { set { this.collMgr = value; } }
		/// <summary>
		/// The assigned value is discarded.
		/// </summary>
		public ChartDesignerForm Form { set { } }
		public SharpGraph Control
		{
			set
			{
				this.graphControl = value;
				// Both combos are reloaded from the new chart. OnCollectionChange repeats this
				// when those collections change.
				fpe.LoadCollection(this.graphControl.ChartAreas, this.comboBoxArea, true);
				fpe.LoadCollection(this.graphControl.Legends, this.comboBoxLegend, true);
			}
		}

		public void OnCollectionChange(CollectionType type)
		{
			// Does nothing until Control has been set. Collection types other than ChartAreas and
			// Legends are ignored.
			if (this.graphControl == null) return;
			switch (type)
			{
				case CollectionType.ChartAreas: fpe.LoadCollection(this.graphControl.ChartAreas, this.comboBoxArea, true); return;
				case CollectionType.Legends: fpe.LoadCollection(this.graphControl.Legends, this.comboBoxLegend, true); break;
			}
		}

		public void OnSelectionChange(object selectedItem)
		{
			// Reselecting the same object returns at once, so a repeated notification does not
			// reset the controls or the binding panels.
			if (this.currentItem == selectedItem) return;
			this.currentItem = selectedItem as Series;
			this.Enabled = this.currentItem != null;
			this._isSelectionChanging = true;
			if (this.currentItem != null)
			{
				this.currentChartConfig = this.currentItem.ChartConfig;

				this.checkBoxVisible.Checked = this.currentItem.Visible;
				this.comboBoxChartType.SelectedItem = new fpe.fpf(this.currentItem.Type, typeof(ChartType));

				if (this.currentItem.ChartArea != null)
				{
					this.comboBoxArea.SelectedItem = currentItem.ChartArea;
					// The AxisX and AxisY combos are filled only when the series has a chart area.
					// Each list comes from the axis property converter's standard values, using a
					// context whose Instance is this series, and null entries are removed before
					// loading.
					var properties = TypeDescriptor.GetProperties(this.currentItem);
					var propAxisX = properties.Find(AxisXPropertyName, false);
					var propAxisY = properties.Find(AxisYPropertyName, false);
					var propContext = new AxisEditor.MyTypeDescriptorContext();
					propContext.Instance = this.currentItem;
					var standValsX = new ArrayList(propAxisX.Converter.GetStandardValues(propContext));
					for (int i = standValsX.Count - 1; i >= 0; i--)
					{
						if (standValsX[i] == null) standValsX.Remove(standValsX[i]);
					}
					fpe.LoadCollection(standValsX, this.comboBoxAxisX, false);
					// A series with no axis assigned shows the first entry of the list.
					if (this.currentItem.AxisX != null)
						this.comboBoxAxisX.SelectedItem = this.currentItem.AxisX;
					else this.comboBoxAxisX.SelectedIndex = 0;

					var standValsY = new ArrayList(propAxisY.Converter.GetStandardValues(propContext));
					for (int i = standValsY.Count - 1; i >= 0; i--)
					{
						if (standValsY[i] == null) standValsY.Remove(standValsY[i]);
					}
					fpe.LoadCollection(standValsY, this.comboBoxAxisY, false);
					if (this.currentItem.AxisY != null)
						this.comboBoxAxisY.SelectedItem = this.currentItem.AxisY;
					else this.comboBoxAxisY.SelectedIndex = 0;
				}
				else this.comboBoxArea.SelectedIndex = 0;
				if (this.currentItem.Legend != null)
					this.comboBoxLegend.SelectedItem = this.currentItem.Legend;
				else
					this.comboBoxLegend.SelectedIndex = 0;

				this.textBoxSeriesName.Text = this.currentItem.Name;

				// Must run before the binding panels are displayed, because it decides whether the
				// points editor receives the series' Points at all.
				this.updateDataPointsPageState();

				if (membersChartType != this.currentItem.Type)
				{
					fny.PopulateDataMembers(this.graphControl, this.currentChartConfig, this.bindPanels);
					membersChartType = this.currentItem.Type;
				}

				fny.DisplayBindingData(this.currentChartConfig, this.currentItem, this.bindPanels);
				this.objectPropertiesPane.SelectedObject = this.currentItem;
				this.collectionEditorAnnotations.ItemList = this.currentItem.Annotations;
			}
			else
			{

				// Clears the cached config, point and editor lists so that nothing refers to the
				// previous series.
				this.currentChartConfig = null;
				this.currentPoint = null;
				this.collEditorPoints.ItemList = null;
				this.collectionEditorAnnotations.ItemList = null;
			}
			this._isSelectionChanging = false;
		}

		/// <summary>
		/// Treats the series as bound when ValueMemberX or ValueMembersY is non-empty. For example,
		/// ValueMemberX "" with ValueMembersY "Sales" counts as bound. A bound series gets a
		/// disabled points tab and an empty points editor. If the points tab is open at that
		/// moment, the General tab is selected first. The tab control is invalidated only when the
		/// enabled state actually flips, so its headers are redrawn.
		/// </summary>
		private void updateDataPointsPageState()
		{
			bool isBound = !String.IsNullOrEmpty(this.currentItem.ValueMemberX) || !String.IsNullOrEmpty(this.currentItem.ValueMembersY);
			if (!isBound)
			{
				if (this.tabPagePoints.Enabled != true)
				{
					this.tabPagePoints.Enabled = true;
					this.tabControlProperties.Invalidate();
				}
			}
			else
			{
				if (this.tabPagePoints.Enabled != false)
				{
					if (this.tabControlProperties.SelectedTab == this.tabPagePoints)
						this.tabControlProperties.SelectedTab = this.tabPageGeneral;
					this.tabPagePoints.Enabled = false;
					this.tabControlProperties.Invalidate();
				}
			}
			this.collEditorPoints.ItemList = isBound ? null : this.currentItem.Points;
		}

		/// <summary>
		/// Builds a visible Series named uniquely from the base "Series" within collMgr.
		/// </summary>
		public void OnItemAddEvent(out object newItem)
		{
			Series item = new Series();
			item.Name = fpe.GenerateUniqCollectionItemName("Series", this.collMgr);
			int countAreas = this.graphControl.ChartAreas.Count;
			if (countAreas > 0 && this.graphControl.ChartAreas[0].Axes.Count > 0)
			{
				AxisType axisType = this.graphControl.ChartAreas[0].Axes[0].AxisType;
				// Clears the area when the series' categorical flag disagrees with whether the
				// first area's first axis is X. Categorical with a non-X axis, or non-categorical
				// with an X axis, gives a null area; the other two cases keep the default. Nothing
				// is checked when there are no areas or the first area has no axes.
				if ((item.ChartConfig.IsCategorical && axisType != AxisType.X) || item.ChartConfig.IsCategorical ^ axisType == AxisType.X)
					item.ChartArea = null;
			}
			item.Visible = true;

			newItem = item;
		}

		/// <summary>
		/// Reads the path from its end and removes every element it consumes from the caller's
		/// list. The last element must be a Series, which is selected in collMgr; otherwise the
		/// method returns false, and an empty list returns true. The next element is always
		/// removed. If it is a DataPointsCollection or an AnnotationsCollection, the matching tab
		/// and editor are chosen, and the element after it is selected there. For example, [point,
		/// DataPointsCollection, series] selects the series, opens Points and selects the point.
		/// </summary>
		public bool ActivateItem(ArrayList parentCollection)
		{
			int i = parentCollection.Count;
			while (i > 0)
			{
				if (parentCollection[i - 1].GetType() == typeof(Series))
				{
					if (this.collMgr != null) this.collMgr.SelectedItem = parentCollection[i - 1];

					parentCollection.RemoveAt(i - 1); i--;

					CollectionEditor collMgr = null;
					if (i > 0)
					{
						Type listType = parentCollection[i - 1].GetType();
						if (listType == typeof(DataPointsCollection))
						{
							this.tabControlProperties.SelectedTab = this.tabPagePoints;
							collMgr = this.collEditorPoints;
						}
						else if (listType == typeof(AnnotationsCollection))
						{
							this.tabControlProperties.SelectedTab = this.tabPageAnno;
							collMgr = this.collectionEditorAnnotations;
						}
						parentCollection.RemoveAt(i - 1); i--;
					}

					if (i > 0)
						if (collMgr != null) collMgr.SelectedItem = parentCollection[i - 1];
					break;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Assigns the chosen type. If that throws while the series has an area and the area combo
		/// shows one, both are cleared and the assignment is tried once more. A second failure, or
		/// a first one with no area, shows the error and cancels validation so focus stays on the
		/// combo.
		/// </summary>
		private void comboBoxChartType_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this._isSelectionChanging) return;
			bool retry = true;
			while (retry)
			{
				try
				{
					retry = false;
					fpe.fpf si = (fpe.fpf)this.comboBoxChartType.SelectedItem;
					this.currentItem.Type = (ChartType)si.Item;
				}
				catch (Exception x)
				{
					if (this.currentItem.ChartArea != null)
					{
						if (this.comboBoxArea.SelectedItem != null)
						{
							this.comboBoxArea.SelectedItem = null;
							this.currentItem.ChartArea = null;
							retry = true;
						}
						else
						{
							this.errorProvider.SetError(sender as System.Windows.Forms.Control, x.Message);
							e.Cancel = true;
						}
					}
					else
					{
						this.errorProvider.SetError(sender as System.Windows.Forms.Control, x.Message);
						e.Cancel = true;
					}
				}
			}
		}

		/// <summary>
		/// Clears any earlier type error, rereads ChartConfig for the new type and refreshes the
		/// binding panels and the property pane. Exceptions are shown in full on the combo.
		/// </summary>
		private void comboBoxChartType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this._isSelectionChanging) return;
			this.errorProvider.SetError(sender as System.Windows.Forms.Control, String.Empty);

			try
			{
				currentChartConfig = this.currentItem.ChartConfig;

				fny.DisplayBindingData(this.currentChartConfig, this.currentItem, this.bindPanels);
				this.objectPropertiesPane.SelectedObject = this.currentItem;
			}
			catch (Exception x)
			{
				this.errorProvider.SetError(sender as System.Windows.Forms.Control, x.ToString());
			}
		}

		private void textBoxSeriesName_Validated(object sender, System.EventArgs e)
		{
			if (this._isSelectionChanging) return;
			// The name is written only after validation succeeds. The list editor is then told to
			// refresh the displayed name.
			this.currentItem.Name = (sender as TextBox).Text;
			if (this.collMgr != null)
				this.collMgr.UpdateItemName(this.currentItem);
		}

		/// <summary>
		/// The axis is applied as soon as the selection changes. On failure the error is shown, but
		/// the combo keeps the rejected choice.
		/// </summary>
		private void comboBoxAxisX_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this._isSelectionChanging) return;
			try
			{
				if (this.currentItem != null)
					this.currentItem.AxisX = (sender as System.Windows.Forms.ComboBox).SelectedItem as AxisBase;
			}
			catch (Exception x)
			{
				this.errorProvider.SetError(sender as System.Windows.Forms.Control, x.Message);
			}

		}

		private void comboBoxAxisY_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this._isSelectionChanging) return;
			try
			{
				if (this.currentItem != null)
					this.currentItem.AxisY = (sender as System.Windows.Forms.ComboBox).SelectedItem as AxisBase;
			}
			catch (Exception x)
			{
				this.errorProvider.SetError(sender as System.Windows.Forms.Control, x.Message);
			}

		}

		private void comboBoxAxis_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void checkBoxVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this._isSelectionChanging) return;
			this.currentItem.Visible = this.checkBoxVisible.Checked;
		}

		/// <summary>
		/// Unlike legend and axes, the area is applied during Validating, so a failed assignment
		/// cancels and keeps focus on the combo. The static flag prevents nested runs.
		/// </summary>
		private void comboBoxArea_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this._isSelectionChanging) return;
			if (insideAreaChange == true) return;
			try
			{
				insideAreaChange = true;
				if (this.currentItem != null)
				{
					this.currentItem.ChartArea = (sender as System.Windows.Forms.ComboBox).SelectedItem as ChartArea;
				}
			}
			catch (Exception x)
			{
				this.errorProvider.SetError(sender as System.Windows.Forms.Control, x.Message);
				e.Cancel = true;
			}
			finally
			{
				insideAreaChange = false;
			}
		}

		/// <summary>
		/// Only clears the error. The area itself is set in comboBoxArea_Validating.
		/// </summary>
		private void comboBoxArea_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.errorProvider.SetError(sender as System.Windows.Forms.Control, String.Empty);
		}

		private void comboBoxLegend_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this._isSelectionChanging) return;
			if (insideLegendChange == true) return;
			try
			{
				insideLegendChange = true;
				Legend newLegend = (sender as System.Windows.Forms.ComboBox).SelectedItem as Legend;
				// Assigns only when the legend actually differs, so reselecting the current legend
				// does not touch the series.
				if (this.currentItem != null && this.currentItem.Legend != newLegend)
				{
					this.currentItem.Legend = newLegend;
				}
			}
			finally
			{
				insideLegendChange = false;
			}
		}

		/// <summary>
		/// Applies all five binding panels together, not just the sender. When the exception has an
		/// inner exception, its message is shown instead, and validation is cancelled.
		/// </summary>
		private void comboBoxBind_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this._isSelectionChanging) return;
			try
			{
				fny.ApplyBindingData(this.currentItem, this.currentChartConfig, this.bindPanels);
			}
			catch (Exception x)
			{
				Exception ex = x.InnerException; if (ex != null) { x = x.InnerException; }
				this.errorProvider.SetError(sender as System.Windows.Forms.Control, x.Message);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Wired to both SelectedIndexChanged and Validated on each binding combo. It clears the
		/// error and reevaluates whether the points tab should be usable under the new bindings.
		/// </summary>
		private void comboBoxBind_Validated(object sender, EventArgs e)
		{
			if (this._isSelectionChanging) return;
			if (this.currentItem != null)
			{
				this.errorProvider.SetError(sender as System.Windows.Forms.Control, String.Empty);
				this.updateDataPointsPageState();
			}
		}

		private void buttonCustomProps_Click(object sender, System.EventArgs e)
		{
			if (this.currentItem == null) return;
			PropertyEditorForm pef = new PropertyEditorForm();
			pef.SelectedObject = this.currentItem.Properties;
			// The dialog is modal. Resetting SelectedObject afterward makes the pane reread the
			// series after any custom property edits.
			pef.ShowDialog();
			this.objectPropertiesPane.SelectedObject = this.currentItem;
		}

		private void propertyGridPointProperties_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			//определяем является ли изменённое свойство XValue или YValue(YValues)
			int ind = e.ChangedItem.Label.IndexOf("Value");
			// The IndexOf match is case-sensitive and accepts any label containing the text, so
			// each such change refreshes the point's list entry.
			if (ind >= 0)
			{
				if (this.currentPoint != null)
					this.collEditorPoints.UpdateItemName(this.currentPoint);
			}
		}

		private void collectionPoints_SelectionChangeEvent(object selectedItem)
		{
			this.currentPoint = selectedItem as DataPoint;
			// With no point selected, the grid is cleared and disabled.
			this.propertyGridPointProperties.Enabled = this.currentPoint != null;
			this.propertyGridPointProperties.SelectedObject = this.currentPoint;
		}

		private void collectionPoints_ItemAddEvent(out object newItem)
		{
			DataPoint item = new DataPoint();
			newItem = item;
		}

		private void annotations_SelectionChangeEvent(object selectedItem)
		{
			currentAnno = selectedItem as Annotation;
			propertyGridAnnotation.SelectedObject = currentAnno;
		}

		private void annotations_ItemAddEvent(out object newItem)
		{
			// The menu and type table are built together on the first add and reused on every
			// later add.
			if (this.addAnnoMenu == null && this.annotationTypes == null)
			{
				#region  enum all annotation types and create menu
				this.annotationTypes = new Hashtable();
				this.addAnnoMenu = new ContextMenuStrip();
				Type baseType = typeof(Annotation);
				foreach (Type type in baseType.Assembly.GetExportedTypes())
				{
					// Only types whose direct base is Annotation are listed; deeper subclasses are
					// skipped. A type that throws while its entry is created is left out of the
					// menu.
					if (type.BaseType != null && type.BaseType == baseType)
					{
						try
						{
							ConstructorInfo ci = type.GetConstructor(new Type[0]);
							ToolStripMenuItem mi = new ToolStripMenuItem(type.Name);
							mi.Click += new EventHandler(MenuItem_Click);
							this.annotationTypes.Add(mi, ci);
							addAnnoMenu.Items.Add(mi);
						}
						catch
						{
						}
					}
				}
				#endregion
			}
			Control btnAdd = this.collectionEditorAnnotations.ButtonAdd;
			// Pops the menu just below the editor's Add button and returns null, so the editor
			// adds nothing now. The chosen annotation is added in MenuItem_Click.
			this.addAnnoMenu.Show(btnAdd, new Point(0, btnAdd.Height));
			newItem = null;
		}

		private void MenuItem_Click(object sender, EventArgs e)
		{
			// Invokes the stored parameterless constructor. Text-bar annotations get a Change
			// handler so that their list entry follows later edits.
			Annotation anno = (Annotation)((ConstructorInfo)annotationTypes[sender]).Invoke(null);
			if (anno is AnnotationTextBar)
				((AnnotationTextBar)anno).Change += new EventHandler(AnnotationTextBar_Change);
			this.collectionEditorAnnotations.AddItemToList(anno);
		}

		private void AnnotationTextBar_Change(object sender, EventArgs e)
		{
			// Refreshes the entry of the annotation currently selected in the editor, not
			// necessarily the sender.
			this.collectionEditorAnnotations.UpdateItemName(this.currentAnno);
		}
	}
}
