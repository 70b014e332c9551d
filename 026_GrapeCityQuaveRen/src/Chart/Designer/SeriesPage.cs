/*
 * A WinForms page that edits one chart series in the chart designer. It has three tabs: general
 * settings with data binding, manual data points, and annotations. The host sets CollMgr and
 * Control, then calls OnSelectionChange with the picked item. That method fills every control
 * while _isSelectionChanging is true, so the change handlers do not write the loaded values back
 * into the series. After that, each handler writes an edit straight into currentItem. A failed
 * write shows its message through errorProvider, and a Validating handler also cancels, which
 * keeps focus on the control. ActivateItem lets the host select a series and then a point or
 * annotation inside it, based on a path of objects.
 */
namespace GrapeCity.QuaveRen.Chart.Designer
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class SeriesPage : UserControl, IDesignerPage
	{
		/// <summary>
		/// Property names looked up with TypeDescriptor in OnSelectionChange. The converters of
		/// these properties supply the list of axes offered in the axis combo boxes.
		/// </summary>
		private static string AxisXPropertyName = "AxisX";
		private static string AxisYPropertyName = "AxisY";
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;
		private Panel panelBind4;
		private FlatComboBox comboBoxBind4;
		private Label labelBindValue4;
		private Panel panelBind3;
		private FlatComboBox comboBoxBind3;
		private Label labelBindValue3;
		private Panel panelBind2;
		private FlatComboBox comboBoxBind2;
		private Label labelBindValue2;
		private Panel panelBind1;
		private FlatComboBox comboBoxBind1;
		private Label labelBindValue1;
		private FlatTextBox textBoxSeriesName;
		private Label labelSeriesName;
		private Label label1;
		private Label label2;
		private Label label4;
		private Label label5;
		private Label label6;
		private CollectionEditor collEditorPoints;
		private FlatComboBox comboBoxChartType;
		private FlatComboBox comboBoxArea;
		private FlatComboBox comboBoxLegend;
		private FlatComboBox comboBoxAxisX;
		private FlatComboBox comboBoxAxisY;
		private CheckBox checkBoxVisible;
		private PropertyGrid propertyGridPointProperties;
		private TabPage tabPageGeneral;
		private TabPage tabPagePoints;
		private FlatButton buttonCustomProps;
		private TabPage tabPageAnno;
		private PropertyGrid propertyGridAnnotation;
		private YaPanel yaPanelDataBinding;
		private YaPanel panelPointProperties;
		private YaPanel panelAnnoProperties;
		private YaPanel yaPanel1;
		private CollectionEditor collectionEditorAnnotations;
		private YaPanel yaPanel2;
		private FlatComboBox comboBoxBind5;
		private Label labelBindValue5;
		private Panel panelBind5;
		private ObjectPropertiesPane objectPropertiesPane;
		private ErrorProvider errorProvider;

		private TabControlEx tabControlProperties;

		private SharpGraph graphControl;

		private CollectionEditor collMgr = null;

		/// <summary>
		/// Series being edited. It is null when the selection is not a Series, and in that case the
		/// whole page is disabled.
		/// </summary>
		private Series currentItem = null;
		/// <summary>
		/// Cached ChartConfig of currentItem. It is refreshed on selection and after a chart type
		/// change, and DataUtil uses it to show and apply bindings.
		/// </summary>
		private ChartTypeConfig currentChartConfig = null;
		private DataPoint currentPoint = null;
		/// <summary>
		/// The five binding rows, each a panel, label and combo, kept in the fixed order 1 to 5.
		/// </summary>
		private DataUtil.BindPanelData[] bindPanels;
		/// <summary>
		/// True only while OnSelectionChange loads controls. Most handlers return at once when it
		/// is set, so loading does not echo back into the series.
		/// </summary>
		private bool _isSelectionChanging = false;
		private GrapeCity.QuaveRen.Chart.Annotations.Annotation currentAnno = null;
		/// <summary>
		/// Chart type whose data members were last loaded into the binding combos. It starts as
		/// (ChartType)(-1), so the first series loads them unless the enum defines -1.
		/// </summary>
		private ChartType membersChartType = (ChartType)(-1);
		/// <summary>
		/// The add-annotation menu and its map from menu item to parameterless constructor are both
		/// built on the first annotation add and reused afterwards.
		/// </summary>
		private ContextMenuStrip addAnnoMenu = null;
		private Hashtable annotationTypes = null;

		/// <summary>
		/// Wires the point and annotation editors, fills the chart type list, and groups the
		/// binding controls into rows. The page starts disabled until a Series is selected.
		/// </summary>
		public SeriesPage()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
			this.LocalizeComponent();

			collEditorPoints.ItemAdd += new CollectionEditor.ItemAddEvent(collectionPoints_ItemAddEvent);
			collEditorPoints.SelectionChange += new CollectionEditor.SelectionChangeEvent(collectionPoints_SelectionChangeEvent);
			collectionEditorAnnotations.ItemAdd += new CollectionEditor.ItemAddEvent(annotations_ItemAddEvent);
			collectionEditorAnnotations.SelectionChange += new CollectionEditor.SelectionChangeEvent(annotations_SelectionChangeEvent);
			// Create list of chart types
			comboBoxChartType.Items.Clear();
			// Every enum value becomes an entry wrapped in LocalizableListItem, which supplies the
			// display text for the type.
			foreach (ChartType type in Enum.GetValues(typeof(ChartType)))
			{
				comboBoxChartType.Items.Add(new UiUtil.LocalizableListItem(type, typeof(ChartType)));
			}
			bindPanels = new DataUtil.BindPanelData[]
			{
				new DataUtil.BindPanelData(panelBind1, labelBindValue1, comboBoxBind1),
				new DataUtil.BindPanelData(panelBind2, labelBindValue2, comboBoxBind2),
				new DataUtil.BindPanelData(panelBind3, labelBindValue3, comboBoxBind3),
				new DataUtil.BindPanelData(panelBind4, labelBindValue4, comboBoxBind4),
				new DataUtil.BindPanelData(panelBind5, labelBindValue5, comboBoxBind5),
			};
			// All binding rows start hidden; only the DataUtil calls touch them after this.
			foreach (DataUtil.BindPanelData p in this.bindPanels)
			{
				p.PanelCtl.Visible = false;
			}
			this.propertyGridAnnotation.LineColor = this.propertyGridPointProperties.LineColor = OfficeColors.NormalEndColor;
			this.Enabled = false;
		}

		/// <summary>
		/// Replaces control texts with the globalization strings. It must run after
		/// InitializeComponent, which assigns texts from resources that would otherwise overwrite
		/// these.
		/// </summary>
		private void LocalizeComponent()
		{
			labelBindValue1.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_labelBindValue1Text;
			labelBindValue2.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_labelBindValue2Text;
			labelBindValue3.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_labelBindValue3Text;
			labelBindValue4.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_labelBindValue4Text;
			labelBindValue5.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_labelBindValue5Text;
			yaPanelDataBinding.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_yaPanelDataBindingText;
			labelSeriesName.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_labelSeriesNameText;
			label1.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_label1Text;
			label2.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_label2Text;
			label4.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_label4Text;
			label5.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_label5Text;
			label6.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_label6Text;
			checkBoxVisible.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_checkBoxVisibleText;
			buttonCustomProps.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_buttonCustomPropsText;
			tabPageGeneral.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_tabPageGeneralText;
			panelPointProperties.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_panelPointPropertiesText;
			yaPanel1.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_yaPanel1Text;
			tabPagePoints.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_tabPagePointsText;
			yaPanel2.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_yaPanel2Text;
			panelAnnoProperties.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_panelAnnoPropertiesText;
			tabPageAnno.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.SeriesPage_tabPageAnnoText;
		}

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
				// The annotation menu is created outside the components container, so it is
				// disposed here on its own.
				if (this.addAnnoMenu != null)
				{
					this.addAnnoMenu.Dispose();
				}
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
			this.tabControlProperties = new TabControlEx();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.objectPropertiesPane = new ObjectPropertiesPane();
			this.yaPanelDataBinding = new YaPanel();
			this.panelBind1 = new System.Windows.Forms.Panel();
			this.comboBoxBind1 = new FlatComboBox();
			this.labelBindValue1 = new System.Windows.Forms.Label();
			this.panelBind4 = new System.Windows.Forms.Panel();
			this.comboBoxBind4 = new FlatComboBox();
			this.labelBindValue4 = new System.Windows.Forms.Label();
			this.panelBind3 = new System.Windows.Forms.Panel();
			this.comboBoxBind3 = new FlatComboBox();
			this.labelBindValue3 = new System.Windows.Forms.Label();
			this.panelBind2 = new System.Windows.Forms.Panel();
			this.comboBoxBind2 = new FlatComboBox();
			this.labelBindValue2 = new System.Windows.Forms.Label();
			this.panelBind5 = new System.Windows.Forms.Panel();
			this.comboBoxBind5 = new FlatComboBox();
			this.labelBindValue5 = new System.Windows.Forms.Label();
			this.comboBoxChartType = new FlatComboBox();
			this.textBoxSeriesName = new FlatTextBox();
			this.labelSeriesName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.comboBoxArea = new FlatComboBox();
			this.comboBoxLegend = new FlatComboBox();
			this.comboBoxAxisX = new FlatComboBox();
			this.comboBoxAxisY = new FlatComboBox();
			this.checkBoxVisible = new System.Windows.Forms.CheckBox();
			this.buttonCustomProps = new FlatButton();
			this.tabPagePoints = new System.Windows.Forms.TabPage();
			this.panelPointProperties = new YaPanel();
			this.propertyGridPointProperties = new System.Windows.Forms.PropertyGrid();
			this.yaPanel1 = new YaPanel();
			this.collEditorPoints = new CollectionEditor();
			this.tabPageAnno = new System.Windows.Forms.TabPage();
			this.yaPanel2 = new YaPanel();
			this.collectionEditorAnnotations = new CollectionEditor();
			this.panelAnnoProperties = new YaPanel();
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
			this.yaPanelDataBinding.PanelState = PanelState.Expanded;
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
			this.panelPointProperties.PanelState = PanelState.Expanded;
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
			this.yaPanel1.PanelState = PanelState.Expanded;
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
			this.yaPanel2.PanelState = PanelState.Expanded;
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
			this.panelAnnoProperties.PanelState = PanelState.Expanded;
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


		#region Public properties
		/// <summary>
		/// The host's series list editor, used for unique names, renaming and selection. It may be
		/// null; the rename and activation paths check for that.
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
			set { } // do nothing
		}

		/// <summary>
		/// Stores the chart and loads its areas and legends into the combos. It must be set before
		/// OnSelectionChange or OnItemAddEvent, both of which read graphControl.
		/// </summary>
		public SharpGraph Control
		{
			set
			{
				graphControl = value;
				UiUtil.LoadCollection(graphControl.ChartAreas, comboBoxArea, true);
				UiUtil.LoadCollection(graphControl.Legends, comboBoxLegend, true);
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Reloads only the area or legend combo when that collection changes. Other collection
		/// types are ignored, and nothing happens before Control is set.
		/// </summary>
		public void OnCollectionChange(CollectionType type)
		{
			if (graphControl == null)
			{
				return;
			}
			if (type == CollectionType.ChartAreas)
			{
				UiUtil.LoadCollection(graphControl.ChartAreas, comboBoxArea, true);
				return;
			}
			if (type == CollectionType.Legends)
			{
				UiUtil.LoadCollection(graphControl.Legends, comboBoxLegend, true);
			}
		}

		/// <summary>
		/// A reference comparison returns early when the same item is selected again. A non-Series
		/// item becomes null and disables the page.
		/// </summary>
		public void OnSelectionChange(object selectedItem)
		{
			if (currentItem == selectedItem)
			{
				return;
			}
			currentItem = selectedItem as Series;
			this.Enabled = currentItem != null;
			_isSelectionChanging = true;
			if (currentItem != null)
			{
				currentChartConfig = currentItem.ChartConfig;
				checkBoxVisible.Checked = currentItem.Visible;
				// A new list item is built for the selection. ComboBox matches it against its
				// items through Equals, so this relies on LocalizableListItem comparing by value.
				comboBoxChartType.SelectedItem = new UiUtil.LocalizableListItem((ChartType)currentItem.Type, typeof(ChartType));
				if (currentItem.ChartArea != null)
				{
					comboBoxArea.SelectedItem = currentItem.ChartArea;
					// set current axes for chart area
					PropertyDescriptorCollection serProperties = TypeDescriptor.GetProperties(currentItem);
					PropertyDescriptor axisX = serProperties.Find(AxisXPropertyName, false);
					PropertyDescriptor axisY = serProperties.Find(AxisYPropertyName, false);
					AxisEditor.MyTypeDescriptorContext context = new AxisEditor.MyTypeDescriptorContext();
					context.Instance = currentItem;
					ArrayList stdValues = new ArrayList(axisX.Converter.GetStandardValues(context));
					// The loop walks backwards so removing an entry never skips one that has not
					// been checked yet. Because every null is equal, Remove drops the first null
					// each time, and the count still ends up correct.
					for (int i = stdValues.Count - 1; i >= 0; i--)	// filter null value
					{
						if (stdValues[i] == null)
						{
							stdValues.Remove(stdValues[i]);
						}
					}

					UiUtil.LoadCollection(stdValues, comboBoxAxisX, false);
					if (currentItem.AxisX != null)
					{
						comboBoxAxisX.SelectedItem = currentItem.AxisX;
					}
					else
					{
						// With no axis assigned, the first listed axis is shown. This assumes the
						// filtered list holds at least one axis.
						comboBoxAxisX.SelectedIndex = 0;
					}

					stdValues = new ArrayList(axisY.Converter.GetStandardValues(context));
					for (int i = stdValues.Count - 1; i >= 0; i--)	// filter null value
					{
						if (stdValues[i] == null)
						{
							stdValues.Remove(stdValues[i]);
						}
					}
					UiUtil.LoadCollection(stdValues, comboBoxAxisY, false);
					if (currentItem.AxisY != null)
					{
						comboBoxAxisY.SelectedItem = currentItem.AxisY;
					}
					else
					{
						comboBoxAxisY.SelectedIndex = 0;
					}
				}
				else
				{
					comboBoxArea.SelectedIndex = 0;
				}
				if (currentItem.Legend != null)
				{
					comboBoxLegend.SelectedItem = currentItem.Legend;
				}
				else
				{
					comboBoxLegend.SelectedIndex = 0;
				}
				textBoxSeriesName.Text = currentItem.Name;
				updateDataPointsPageState();
				// load data members only if chart type is changed
				if (membersChartType != currentItem.Type)
				{
					DataUtil.PopulateDataMembers(graphControl, currentChartConfig, bindPanels);
					membersChartType = currentItem.Type;
				}
				DataUtil.DisplayBindingData(currentChartConfig, currentItem, bindPanels);

				objectPropertiesPane.SelectedObject = currentItem;
				collectionEditorAnnotations.ItemList = currentItem.Annotations;
			}
			else
			{
				// The text and combo values from the previous series are left in place; only the
				// editors are cleared, and the page is disabled.
				currentChartConfig = null;
				currentPoint = null;
				collEditorPoints.ItemList = null;
				collectionEditorAnnotations.ItemList = null;
			}
			_isSelectionChanging = false;
		}

		/// <summary>
		/// The Points tab is enabled only when the series has no value member set. Example:
		/// ValueMemberX = "" and ValueMembersY = null gives false, so the tab is enabled and the
		/// editor lists currentItem.Points. If either member is set, the point list is detached.
		/// </summary>
		private void updateDataPointsPageState()
		{
			bool bEmptyPoints = (
				(currentItem.ValueMemberX != string.Empty && currentItem.ValueMemberX != null)
				|| (currentItem.ValueMembersY != string.Empty && currentItem.ValueMembersY != null)
				);
			if (bEmptyPoints && this.tabPagePoints.Enabled)
			{
				// The selection moves to General before the tab is disabled, so a disabled tab is
				// not left as the one showing.
				if (this.tabControlProperties.SelectedTab == this.tabPagePoints)
				{
					this.tabControlProperties.SelectedTab = this.tabPageGeneral;
				}
				this.tabPagePoints.Enabled = false;
				// Invalidate makes the tab control redraw its headers to show the new enabled
				// state.
				this.tabControlProperties.Invalidate();
			}
			else
			{
				if (!bEmptyPoints && !this.tabPagePoints.Enabled)
				{
					this.tabPagePoints.Enabled = true;
					this.tabControlProperties.Invalidate();
				}
			}
			collEditorPoints.ItemList = bEmptyPoints ? null : currentItem.Points;
		}

		/// <summary>
		/// Builds a new visible series whose name is unique against the host's series list with the
		/// prefix "Series".
		/// </summary>
		public void OnItemAddEvent(out object newItem)
		{
			Series s = new Series();
			s.Name = UiUtil.GenerateUniqCollectionItemName("Series", collMgr);
			s.Visible = true;
			// make default show in first chart area if possible and compatible
			if (graphControl.ChartAreas.Count > 0 && graphControl.ChartAreas[0].Axes.Count > 0)
			{
				AxisType axisType = graphControl.ChartAreas[0].Axes[0].AxisType;
				// The default area is kept only when the config matches the first axis of the
				// first area: categorical with a Primary axis, or non-categorical with a
				// non-Primary axis. Example: IsCategorical true and axis type Primary keeps it;
				// any mismatch clears ChartArea. With no areas or axes, the Series default stands.
				if (!((s.ChartConfig.IsCategorical && axisType == AxisType.Primary)
					|| (!(s.ChartConfig.IsCategorical) && axisType != AxisType.Primary))
				)
				{
					s.ChartArea = null;
				}
			}
			newItem = s;
		}

		/// <summary>
		/// The path is ordered from innermost object at index 0 to the series at the end, and
		/// entries are removed from the caller's list as they are used. Example: [point, points
		/// collection, series] selects the series, switches to the Points tab, then selects the
		/// point. It returns false only when the last entry's exact type is not Series.
		/// </summary>
		public bool ActivateItem(ArrayList parentCollection)
		{
			int count = parentCollection.Count;
			if (count == 0)
			{
				return true;
			}
			if (parentCollection[count - 1].GetType() != typeof(Series))
			{
				return false;
			}
			// get series, search it in collection from designer,
			// it should be provided this collection with design-time items.
			if (this.collMgr != null)
			{
				this.collMgr.SelectedItem = parentCollection[count - 1];
			}
			parentCollection.RemoveAt(--count);
			CollectionEditor ce = null;
			if (count > 0)
			{
				Type t = parentCollection[count - 1].GetType();
				if (t == typeof(DataPointsCollection))
				{
					this.tabControlProperties.SelectedTab = this.tabPagePoints;
					ce = this.collEditorPoints;
				}
				else if (t == typeof(Annotations.AnnotationsCollection))
				{
					this.tabControlProperties.SelectedTab = this.tabPageAnno;
					ce = this.collectionEditorAnnotations;
				}
				parentCollection.RemoveAt(--count);
			}	// else: nothing todo - no subobject was selected
			// When the collection type is not recognised, ce stays null and the remaining entry is
			// left unselected.
			if (count > 0 && ce != null)
			{
				ce.SelectedItem = parentCollection[count - 1];
			}
			return true;
		}
		#endregion

		#region Chart type and bind data action routines

		/// <summary>
		/// Applies the chosen chart type. If the series rejects it while it has a chart area, the
		/// area is cleared and the type is tried once more. On the retry ChartArea is null, so a
		/// second failure shows the error and cancels, and the loop runs at most twice.
		/// </summary>
		private void comboBoxChartType_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			bool needApply = true;
			while (needApply)
			{
				try
				{
					needApply = false;
					UiUtil.LocalizableListItem litem = (UiUtil.LocalizableListItem)comboBoxChartType.SelectedItem;
					currentItem.Type = (ChartType)litem.Item;
				}
				catch (Exception ex)
				{
					if (currentItem.ChartArea != null
						&& comboBoxArea.SelectedItem != null)
					{
						// try to make bound to other axises
						comboBoxArea.SelectedItem = null;
						currentItem.ChartArea = null;
						needApply = true;
					}
					else
					{
						errorProvider.SetError(sender as Control, ex.Message);
						e.Cancel = true;
					}
				}
			}
		}

		/// <summary>
		/// Clears any earlier error and refreshes the config, binding rows and properties pane for
		/// the new type. membersChartType is not updated here, so the member lists are reloaded on
		/// the next selection.
		/// </summary>
		private void comboBoxChartType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			errorProvider.SetError(sender as Control, string.Empty);
			try
			{
				currentChartConfig = currentItem.ChartConfig;
				DataUtil.DisplayBindingData(currentChartConfig, currentItem, bindPanels);
				objectPropertiesPane.SelectedObject = currentItem;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.ToString());
			}
		}

		/// <summary>
		/// The name is written only once focus leaves the box. The host list then refreshes the
		/// series' label.
		/// </summary>
		private void textBoxSeriesName_Validated(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			currentItem.Name = (sender as TextBox).Text;
			if (collMgr != null)
			{
				collMgr.UpdateItemName(currentItem);
			}
		}

		/// <summary>
		/// An item that is not an AxisBase is assigned as null. An error set here is not cleared by
		/// this handler.
		/// </summary>
		private void comboBoxAxisX_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			try
			{
				if (currentItem != null)
				{
					currentItem.AxisX = (sender as ComboBox).SelectedItem as AxisBase;
				}
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
				return;
			}
		}

		private void comboBoxAxisY_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			try
			{
				if (currentItem != null)
				{
					currentItem.AxisY = (sender as ComboBox).SelectedItem as AxisBase;
				}
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
				return;
			}
		}

		private void comboBoxAxis_Validating(object sender, CancelEventArgs e)
		{
		}

		private void checkBoxVisible_CheckedChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			currentItem.Visible = (sender as CheckBox).Checked;
		}

		/// <summary>
		/// Static, so it is shared by every SeriesPage instance. It stops a nested Validating from
		/// assigning again while an assignment is in progress.
		/// </summary>
		private static bool insideAreaChange = false;

		private void comboBoxArea_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			// guard against re-entrant changes
			if (!insideAreaChange)
			{
				insideAreaChange = true;
				try
				{
					if (currentItem != null)
					{
						currentItem.ChartArea = (sender as ComboBox).SelectedItem as ChartArea;
					}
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
		}

		/// <summary>
		/// Choosing an area only clears the error; the area itself is written in Validating.
		/// </summary>
		private void comboBoxArea_SelectedIndexChanged(object sender, EventArgs e)
		{
			errorProvider.SetError(sender as Control, string.Empty);
		}

		private static bool insideLegendChange = false;

		/// <summary>
		/// The legend is assigned only when it differs from the current one, and the static flag
		/// blocks nested re-entry in the same way as the area handler.
		/// </summary>
		private void comboBoxLegend_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			if (!insideLegendChange)
			{
				insideLegendChange = true;
				try
				{
					Legend newLegend = (sender as ComboBox).SelectedItem as Legend;
					if (currentItem != null && currentItem.Legend != newLegend)
					{
						currentItem.Legend = newLegend;
					}
				}
				finally
				{
					insideLegendChange = false;
				}
			}
		}

		/// <summary>
		/// Writes all binding rows to the series at once. One level of InnerException is unwrapped
		/// so the shown message is the underlying cause, and the cancel keeps focus in the combo.
		/// </summary>
		private void comboBoxBind_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			try
			{
				DataUtil.ApplyBindingData(currentItem, currentChartConfig, bindPanels);
			}
			catch (Exception ex)
			{
				if (ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				errorProvider.SetError(sender as Control, ex.Message);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Attached to both SelectedIndexChanged and Validated. The binding itself is written only
		/// in Validating; this handler clears the error and recomputes the Points tab from the
		/// series' current members.
		/// </summary>
		private void comboBoxBind_Validated(object sender, EventArgs e)
		{
			if (_isSelectionChanging)
			{
				return;
			}
			if (currentItem != null)
			{
				errorProvider.SetError(sender as Control, string.Empty);
				this.updateDataPointsPageState();
			}
		}

		/// <summary>
		/// Opens a modal editor on the series' Properties object. The pane is then assigned again
		/// so it shows any changes made in the dialog.
		/// </summary>
		private void buttonCustomProps_Click(object sender, EventArgs e)
		{
			if (currentItem == null)
			{
				return;
			}
			PropertyEditorForm form = new PropertyEditorForm();
			form.SelectedObject = currentItem.Properties;
			form.ShowDialog();
			objectPropertiesPane.SelectedObject = currentItem;
		}
		#endregion

		/// <summary>
		/// The property grid is disabled when no point is selected.
		/// </summary>
		private void collectionPoints_SelectionChangeEvent(object selectedItem)
		{
			currentPoint = selectedItem as DataPoint;
			propertyGridPointProperties.Enabled = currentPoint != null;
			propertyGridPointProperties.SelectedObject = currentPoint;
		}

		private void collectionPoints_ItemAddEvent(out object newItem)
		{
			DataPoint p = new DataPoint();
			newItem = p;
		}

		/// <summary>
		/// When the changed property's label contains "Value" (a case-sensitive match), the point's
		/// entry in the list is renamed to reflect the new value.
		/// </summary>
		private void propertyGridPointProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if (e.ChangedItem.Label.IndexOf("Value") >= 0 && currentPoint != null)
			{
				collEditorPoints.UpdateItemName(currentPoint);
			}
		}

		private void annotations_SelectionChangeEvent(object selectedItem)
		{
			currentAnno = selectedItem as GrapeCity.QuaveRen.Chart.Annotations.Annotation;
			propertyGridAnnotation.SelectedObject = currentAnno;
		}

		/// <summary>
		/// Instead of returning an item, this shows a menu under the Add button and returns null.
		/// The annotation is added later in MenuItem_Click. The menu lists exported types in
		/// Annotation's assembly whose direct base type is Annotation; subclasses of those are not
		/// listed.
		/// </summary>
		private void annotations_ItemAddEvent(out object newItem)
		{
			if (this.addAnnoMenu == null && this.annotationTypes == null)
			{
				this.annotationTypes = new Hashtable();
				this.addAnnoMenu = new ContextMenuStrip();
				Type baseType = typeof(GrapeCity.QuaveRen.Chart.Annotations.Annotation);
				foreach (Type t in baseType.Assembly.GetExportedTypes())
				{
					if (t.BaseType != null && t.BaseType == baseType)
					{
						try
						{
							System.Reflection.ConstructorInfo ci = t.GetConstructor(new Type[] { });
							ToolStripMenuItem item = new ToolStripMenuItem(t.Name);
							item.Click += new EventHandler(MenuItem_Click);
							this.annotationTypes.Add(item, ci);
							this.addAnnoMenu.Items.Add(item);
						}
						catch
						{
						}
					}
				}
			}
			Control src = this.collectionEditorAnnotations.ButtonAdd;
			this.addAnnoMenu.Show(src, new Point(0, src.Height));
			newItem = null;
		}

		/// <summary>
		/// Looks up the constructor stored for the clicked menu item and calls it with no
		/// arguments. It hooks TextBar changes so the list label follows edits, then adds the new
		/// annotation to the editor.
		/// </summary>
		private void MenuItem_Click(object sender, EventArgs e)
		{
			GrapeCity.QuaveRen.Chart.Annotations.Annotation anno
				= (GrapeCity.QuaveRen.Chart.Annotations.Annotation)((System.Reflection.ConstructorInfo)this.annotationTypes[sender]).Invoke(null);
			if (anno is GrapeCity.QuaveRen.Chart.Annotations.AnnotationTextBar)
			{
				((GrapeCity.QuaveRen.Chart.Annotations.AnnotationTextBar)anno).Change += new EventHandler(AnnotationTextBar_Change);
			}
			this.collectionEditorAnnotations.AddItemToList(anno);
		}

		/// <summary>
		/// Renames the currently selected annotation, not the sender.
		/// </summary>
		private void AnnotationTextBar_Change(object sender, EventArgs e)
		{
			this.collectionEditorAnnotations.UpdateItemName(currentAnno);
		}
	}
}
