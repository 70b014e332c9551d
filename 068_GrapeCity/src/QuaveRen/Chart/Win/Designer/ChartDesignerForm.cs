/*
 * Runs a chart editing dialog that works on a clone of a chart control and copies the clone's
 * settings back to the original only on Apply or Finish. Init clones the chart, hooks its
 * ChartAreas and Legends change events and opens step 0. SwitchStep then builds that step's page
 * on first use by reflection, points the main collection editor at the matching collection of the
 * clone, and routes the editor's add and selection events to the page. On the chart-areas and
 * legends steps, two secondary collection editors list the selected area's axes and wall ranges or
 * the selected legend's items, and picking an entry there swaps the step panel to a lazily created
 * detail editor. Init has to run before any step is shown, because SwitchStep reads the clone's
 * collections and grid layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Pages;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer
{
	/// <summary>Chart designer dialog.</summary>
	internal sealed class ChartDesignerForm : Form, ISGDesigner
	{
		#region Variables

		/// <summary>
		/// Registers the strings type with SatelliteResourceManager once, before any instance
		/// exists, so the texts read by the constructor and LocalizeComponent go through it.
		/// </summary>
		static ChartDesignerForm()
		{
			SatelliteResourceManager.AssignResourceManager(typeof(strings));
		}

		private System.Windows.Forms.Panel panelButtons;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonFinish;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonCancel;
		private System.Windows.Forms.Panel panelStepAndPreview;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton buttonApply;
		private System.Windows.Forms.Panel panelNavOuter;
		private YaPanel panelSubCol1;
		private YaPanel panelSubCol2;
		private System.Windows.Forms.Panel panelCollEditor;
		private System.Windows.Forms.Splitter splitterSubCol2;
		private System.Windows.Forms.Splitter splitterSubCol1;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panelStepPage;
		private CollectionEditor collectionEditor;
		private CollectionEditor subCollectionEditor1;
		private CollectionEditor subCollectionEditor2;
		private YaPanel yaPanelNavigator;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleAppearance;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleLegends;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleSeries;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleTitles;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleAreas;
		private System.Windows.Forms.ToolStrip toolBarCmds;
		private System.Windows.Forms.ToolStripButton toolBarButtonOpen;
		private System.Windows.Forms.ToolStripButton toolBarButtonSave;
		private System.Windows.Forms.ImageList imageListCmds;
		private System.Windows.Forms.ToolStripSeparator toolBarButton1;
		private System.Windows.Forms.ToolStripSeparator toolBarButton2;
		private System.Windows.Forms.Button buttonValidate;
		/// <summary>Required designer variable.</summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Set by Init from the first extra parameter; when true the Open toolbar button is
		/// disabled.
		/// </summary>
		private bool isOpenXMLDisabled{get;set;}
		/// <summary>
		/// Loops index stepData from 0 to NUM_STEPS - 1 directly, so this must equal the length of
		/// the stepData array built in the constructor.
		/// </summary>
		const int NUM_STEPS = 5;
		/// <summary>
		/// Maps a chart object type to the step page that edits it; the ActiveItem setter looks up
		/// the type of the outermost remaining parent here.
		/// </summary>
		Hashtable objectTypeToPageTypeMap = null;
		/// <summary>
		/// Maps a page or editor type to the caption shown on panelStepPage; displaySectionTitle
		/// shows an empty caption for types not in the map.
		/// </summary>
		Hashtable pageTypeToSectionNameMap = null;

		GridLayoutToolBtn areasGridToolbtn;
		/// <summary>
		/// Per-step record whose page control starts null and is created lazily by SwitchStep;
		/// CurrentObject stores the selected item when the step is left and restores it when the
		/// step is shown again.
		/// </summary>
		class WizardStepData : WizardStepInfo
		{
			private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitle;
			private object currentObject;

			public GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton StepTitle{get{return stepTitle;}}
			public object CurrentObject {get{return currentObject;}set{currentObject = value;}}
			
			public WizardStepData(GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton stepTitleCtl, Type formType, bool isPreviewAvailable, string title) : base (null, formType, isPreviewAvailable, title)
			{
				stepTitle = stepTitleCtl;
				currentObject = null;
			}
		}
		/// <summary>
		/// Indexed by step number in navigator order: 0 areas, 1 titles, 2 series, 3 legends, 4
		/// appearance.
		/// </summary>
		WizardStepData[] stepData;
		/// <summary>
		/// -1 means no step has been shown yet; handlers test for it before indexing stepData.
		/// </summary>
		int currentStep = -1;

		/// <summary>
		/// The clone that every page edits; originalControl only receives copied settings.
		/// </summary>
		private SharpGraph graphControl;
		private SharpGraph originalControl;
		private Item activeItem;
		/// <summary>
		/// Detail editors created once by activateSecondaryCollection and reused across chart areas
		/// and legends until Dispose.
		/// </summary>
		private Control axisEditor = null;
		private Control wallRangeEditor = null;
		private Control legendItemEditor = null;

		#endregion

		#region Constructor

		///<summary>
		///ChartDesignerForm Constructor.
		///</summary>
		public ChartDesignerForm()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			// Runs after InitializeComponent so the localized texts replace the texts loaded from
			// form resources.
			LocalizeComponent();

			// initialize title strings
			stepTitleAreas.Title.Text = strings.bbak;
			stepTitleTitles.Title.Text = strings.bban;
			stepTitleSeries.Title.Text = strings.bbam;
			stepTitleLegends.Title.Text = strings.bbal;
			stepTitleAppearance.Title.Text = strings.bbaj;

			//Map for object and page type
			objectTypeToPageTypeMap = new Hashtable();
			objectTypeToPageTypeMap[typeof(ChartArea)] = typeof(ChartAreasPage);
			objectTypeToPageTypeMap[typeof(Title)] = typeof(TitlesPage);
			objectTypeToPageTypeMap[typeof(Series)] = typeof(SeriesPage);
			objectTypeToPageTypeMap[typeof(Legend)] = typeof(LegendsPage);

			//Map for form type and section title(name)
			pageTypeToSectionNameMap = new Hashtable();
			pageTypeToSectionNameMap[typeof(ChartAreasPage)] = strings.bazw;
			pageTypeToSectionNameMap[typeof(TitlesPage)] = strings.bbab;
			pageTypeToSectionNameMap[typeof(SeriesPage)] = strings.bbaa;
			pageTypeToSectionNameMap[typeof(LegendsPage)] = strings.bazy;
			pageTypeToSectionNameMap[typeof(AxisEditor)] = strings.bazx;
			pageTypeToSectionNameMap[typeof(WallRangeEditor)] = strings.bbac;
			//AppearancePage
			pageTypeToSectionNameMap[typeof(AppearancePage)] = strings.bazv;
			pageTypeToSectionNameMap[typeof(LegendItemEditor)] = strings.bazz;

			// Gives every navigator button the height of the areas button.
			int panelHeight = stepTitleAreas.Height;

			//step data
			stepData = new WizardStepData[NUM_STEPS] {
														 new WizardStepData(stepTitleAreas, typeof(ChartAreasPage), false, string.Empty),
														 new WizardStepData(stepTitleTitles, typeof(TitlesPage), false, string.Empty),
														 new WizardStepData(stepTitleSeries, typeof(SeriesPage), false, string.Empty),
														 new WizardStepData(stepTitleLegends, typeof(LegendsPage), false, string.Empty),
														 new WizardStepData(stepTitleAppearance,typeof(AppearancePage), false, string.Empty)
													 };

			foreach (WizardStepData s in stepData)
				s.StepTitle.Height = panelHeight;

			collectionEditor.SelectionChange +=new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor.SelectionChangeEvent(collectionEditor_SelectionChange);
			subCollectionEditor1.SelectionChange +=new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor.SelectionChangeEvent(subCollectionEditor1_SelectionChange);
			subCollectionEditor2.SelectionChange +=new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor.SelectionChangeEvent(subCollectionEditor2_SelectionChange);
			subCollectionEditor1.ItemAdd += new CollectionEditor.ItemAddEvent(subCollectionEditor1_OnItemAddEvent);
			subCollectionEditor2.ItemAdd += new CollectionEditor.ItemAddEvent(subCollectionEditor2_OnItemAddEvent);
			subCollectionEditor1.BeforeReorder += new CollectionEditor.BeforeActionEvent(subCollectionEditor1_BeforeReorder);
			subCollectionEditor1.BeforeDelete += new CollectionEditor.BeforeActionEvent(subCollectionEditor1_BeforeDelete);

			// Both secondary panels start hidden; SwitchStep decides their visibility for each
			// step.
			panelSubCol2.PanelState = panelSubCol1.PanelState = PanelState.Hidden;

			// Stays hidden until the first step is shown, because only SwitchStep fills the
			// editor.
			panelCollEditor.Visible = false;

			//screen design
			panelStepPage.EndColor = yaPanelNavigator.EndColor = ChartPalette2.PanelEndColor;
			panelStepPage.StartColor = yaPanelNavigator.StartColor = ChartPalette2.PanelStartColor;
			panelCollEditor.BackColor = ChartPalette2.MidBlue;
			yaPanelNavigator.BorderColor = panelStepPage.BorderColor = Color.FromArgb(0,45,150);//blue

			// Grid layout button on the main editor's toolbar; SwitchStep shows it only on the
			// chart-areas step and replaces this 1x1 size with the chart's current grid layout.
			areasGridToolbtn = new GridLayoutToolBtn();  
			areasGridToolbtn.GridLayout = new Size(1,1);
			areasGridToolbtn.Text = ResourceLookup.LookupValue(58425);
			this.collectionEditor.Toolbar.Items.Add(areasGridToolbtn);
			areasGridToolbtn.Visible = false;
			
			areasGridToolbtn.MouseDown += new MouseEventHandler(areasGridToolbtn_MouseDown);
			areasGridToolbtn.GridSizeSelectedOK += new ItemRemovedHandler(areasGridToolbtn_GridSizeSelectedOK);

		}
		#endregion

		#region Local Methods
		/// <summary>
		/// Applies the localized captions, tooltips and the form title that override the resource
		/// values.
		/// </summary>
		private void LocalizeComponent()
		{
			this.Text = strings.basm;

			buttonValidate.Text = strings.basc;

			buttonFinish.Text = strings.basb;
			buttonCancel.Text = strings.basa;
			buttonApply.Text = strings.barz;

			this.panelStepPage.Text = strings.basd;
			this.panelSubCol1.Text = strings.basf;
			this.panelSubCol2.Text = strings.basg;
			this.yaPanelNavigator.Text = strings.basp;

			this.stepTitleAreas.Text = strings.basi;
			this.stepTitleTitles.Text = strings.basl;
			this.stepTitleSeries.Text = strings.bask;
			this.stepTitleLegends.Text = strings.basj;
			this.stepTitleAppearance.Text = strings.bash;

			toolBarButtonOpen.ToolTipText = strings.basn;
			toolBarButtonSave.ToolTipText = strings.baso;

		}
		#endregion

		#region Dispose
		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			// The step pages and detail editors are created outside InitializeComponent and are
			// never added to components, so they are disposed here explicitly.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				foreach (WizardStepData s in stepData)
					if (s.Control != null)
						s.Control.Dispose();
				if(axisEditor!= null)
					axisEditor.Dispose();
				if(wallRangeEditor!= null)
					wallRangeEditor.Dispose();
				if(legendItemEditor != null)
					legendItemEditor.Dispose();
				collectionEditor.Dispose();
				subCollectionEditor1.Dispose();            
				subCollectionEditor2.Dispose();            
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer-generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChartDesignerForm));
			this.panelButtons = new System.Windows.Forms.Panel();
			this.buttonValidate = new System.Windows.Forms.Button();
			this.toolBarCmds = new System.Windows.Forms.ToolStrip();
			this.toolBarButton1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolBarButtonOpen = new System.Windows.Forms.ToolStripButton();
			this.toolBarButtonSave = new System.Windows.Forms.ToolStripButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolStripSeparator();
			this.imageListCmds = new System.Windows.Forms.ImageList(this.components);
			this.buttonFinish = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.buttonCancel = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.buttonApply = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.panelStepPage = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.panelCollEditor = new System.Windows.Forms.Panel();
			this.collectionEditor = new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor();
			this.splitterSubCol1 = new System.Windows.Forms.Splitter();
			this.panelSubCol1 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.subCollectionEditor1 = new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor();
			this.splitterSubCol2 = new System.Windows.Forms.Splitter();
			this.panelSubCol2 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.subCollectionEditor2 = new GrapeCity.QuaveRen.Chart.Win.Designer.CollectionEditor();
			this.panelStepAndPreview = new System.Windows.Forms.Panel();
			this.panelNavOuter = new System.Windows.Forms.Panel();
			this.yaPanelNavigator = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.stepTitleAreas = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.stepTitleTitles = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.stepTitleSeries = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.stepTitleLegends = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.stepTitleAppearance = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.WizardStepButton();
			this.panelButtons.SuspendLayout();
			this.panelCollEditor.SuspendLayout();
			this.panelSubCol1.SuspendLayout();
			this.panelSubCol2.SuspendLayout();
			this.panelStepAndPreview.SuspendLayout();
			this.panelNavOuter.SuspendLayout();
			this.yaPanelNavigator.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.AccessibleDescription = resources.GetString("panelButtons.AccessibleDescription");
			this.panelButtons.AccessibleName = resources.GetString("panelButtons.AccessibleName");
			this.panelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelButtons.Anchor")));
			this.panelButtons.AutoScroll = ((bool)(resources.GetObject("panelButtons.AutoScroll")));
			this.panelButtons.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelButtons.AutoScrollMargin")));
			this.panelButtons.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelButtons.AutoScrollMinSize")));
			this.panelButtons.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelButtons.BackgroundImage")));
			this.panelButtons.Controls.Add(this.buttonValidate);
			this.panelButtons.Controls.Add(this.toolBarCmds);
			this.panelButtons.Controls.Add(this.buttonFinish);
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Controls.Add(this.buttonApply);
			this.panelButtons.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelButtons.Dock")));
			this.panelButtons.Enabled = ((bool)(resources.GetObject("panelButtons.Enabled")));
			this.panelButtons.Font = ((System.Drawing.Font)(resources.GetObject("panelButtons.Font")));
			this.panelButtons.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelButtons.ImeMode")));
			this.panelButtons.Location = ((System.Drawing.Point)(resources.GetObject("panelButtons.Location")));
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelButtons.RightToLeft")));
			this.panelButtons.Size = ((System.Drawing.Size)(resources.GetObject("panelButtons.Size")));
			this.panelButtons.TabIndex = ((int)(resources.GetObject("panelButtons.TabIndex")));
			this.panelButtons.Text = resources.GetString("panelButtons.Text");
			this.panelButtons.Visible = ((bool)(resources.GetObject("panelButtons.Visible")));
			// 
			// buttonValidate
			// 
			this.buttonValidate.AccessibleDescription = resources.GetString("buttonValidate.AccessibleDescription");
			this.buttonValidate.AccessibleName = resources.GetString("buttonValidate.AccessibleName");
			this.buttonValidate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonValidate.Anchor")));
			this.buttonValidate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonValidate.BackgroundImage")));
			this.buttonValidate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonValidate.Dock")));
			this.buttonValidate.Enabled = ((bool)(resources.GetObject("buttonValidate.Enabled")));
			this.buttonValidate.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonValidate.FlatStyle")));
			this.buttonValidate.Font = ((System.Drawing.Font)(resources.GetObject("buttonValidate.Font")));
			this.buttonValidate.Image = ((System.Drawing.Image)(resources.GetObject("buttonValidate.Image")));
			this.buttonValidate.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonValidate.ImageAlign")));
			this.buttonValidate.ImageIndex = ((int)(resources.GetObject("buttonValidate.ImageIndex")));
			this.buttonValidate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonValidate.ImeMode")));
			this.buttonValidate.Location = ((System.Drawing.Point)(resources.GetObject("buttonValidate.Location")));
			this.buttonValidate.Name = "buttonValidate";
			this.buttonValidate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonValidate.RightToLeft")));
			this.buttonValidate.Size = ((System.Drawing.Size)(resources.GetObject("buttonValidate.Size")));
			this.buttonValidate.TabIndex = ((int)(resources.GetObject("buttonValidate.TabIndex")));
			this.buttonValidate.Text = resources.GetString("buttonValidate.Text");
			this.buttonValidate.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonValidate.TextAlign")));
			this.buttonValidate.Visible = ((bool)(resources.GetObject("buttonValidate.Visible")));
			this.buttonValidate.Click += new System.EventHandler(this.buttonValidate_Click);
			// 
			// toolBarCmds
			// 
			this.toolBarCmds.AccessibleDescription = resources.GetString("toolBarCmds.AccessibleDescription");
			this.toolBarCmds.AccessibleName = resources.GetString("toolBarCmds.AccessibleName");
			this.toolBarCmds.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("toolBarCmds.Anchor")));
			this.toolBarCmds.AutoSize = ((bool)(resources.GetObject("toolBarCmds.AutoSize")));
			this.toolBarCmds.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("toolBarCmds.BackgroundImage")));
			this.toolBarCmds.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolBarButton1,
			this.toolBarButtonOpen,
			this.toolBarButtonSave,
			this.toolBarButton2});
			this.toolBarCmds.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("toolBarCmds.Dock")));
			this.toolBarCmds.Enabled = ((bool)(resources.GetObject("toolBarCmds.Enabled")));
			this.toolBarCmds.Font = ((System.Drawing.Font)(resources.GetObject("toolBarCmds.Font")));
			this.toolBarCmds.ImageList = this.imageListCmds;
			this.toolBarCmds.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("toolBarCmds.ImeMode")));
			this.toolBarCmds.Location = ((System.Drawing.Point)(resources.GetObject("toolBarCmds.Location")));
			this.toolBarCmds.Name = "toolBarCmds";
			this.toolBarCmds.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("toolBarCmds.RightToLeft")));
			this.toolBarCmds.Size = ((System.Drawing.Size)(resources.GetObject("toolBarCmds.Size")));
			this.toolBarCmds.TabIndex = ((int)(resources.GetObject("toolBarCmds.TabIndex")));
			this.toolBarCmds.TabStop = true;
			this.toolBarCmds.Visible = ((bool)(resources.GetObject("toolBarCmds.Visible")));
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Enabled = ((bool)(resources.GetObject("toolBarButton1.Enabled")));
			this.toolBarButton1.ImageIndex = ((int)(resources.GetObject("toolBarButton1.ImageIndex")));
			this.toolBarButton1.Text = resources.GetString("toolBarButton1.Text");
			this.toolBarButton1.ToolTipText = resources.GetString("toolBarButton1.ToolTipText");
			this.toolBarButton1.Visible = ((bool)(resources.GetObject("toolBarButton1.Visible")));
			// 
			// toolBarButtonOpen
			// 
			this.toolBarButtonOpen.Enabled = ((bool)(resources.GetObject("toolBarButtonOpen.Enabled")));
			this.toolBarButtonOpen.ImageIndex = ((int)(resources.GetObject("toolBarButtonOpen.ImageIndex")));
			this.toolBarButtonOpen.Text = resources.GetString("toolBarButtonOpen.Text");
			this.toolBarButtonOpen.ToolTipText = resources.GetString("toolBarButtonOpen.ToolTipText");
			this.toolBarButtonOpen.Visible = ((bool)(resources.GetObject("toolBarButtonOpen.Visible")));
			this.toolBarButtonOpen.Click += new System.EventHandler(this.ToolBarButtonOpen_Click);
			// 
			// toolBarButtonSave
			// 
			this.toolBarButtonSave.Enabled = ((bool)(resources.GetObject("toolBarButtonSave.Enabled")));
			this.toolBarButtonSave.ImageIndex = ((int)(resources.GetObject("toolBarButtonSave.ImageIndex")));
			this.toolBarButtonSave.Text = resources.GetString("toolBarButtonSave.Text");
			this.toolBarButtonSave.ToolTipText = resources.GetString("toolBarButtonSave.ToolTipText");
			this.toolBarButtonSave.Visible = ((bool)(resources.GetObject("toolBarButtonSave.Visible")));
			this.toolBarButtonSave.Click += new System.EventHandler(this.ToolBarButtonSave_Click);
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Enabled = ((bool)(resources.GetObject("toolBarButton2.Enabled")));
			this.toolBarButton2.ImageIndex = ((int)(resources.GetObject("toolBarButton2.ImageIndex")));
			this.toolBarButton2.Text = resources.GetString("toolBarButton2.Text");
			this.toolBarButton2.ToolTipText = resources.GetString("toolBarButton2.ToolTipText");
			this.toolBarButton2.Visible = ((bool)(resources.GetObject("toolBarButton2.Visible")));
			// 
			// imageListCmds
			// 
			this.imageListCmds.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListCmds.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListCmds.ImageSize")));
			this.imageListCmds.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCmds.ImageStream")));
			this.imageListCmds.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// buttonFinish
			// 
			this.buttonFinish.AccessibleDescription = resources.GetString("buttonFinish.AccessibleDescription");
			this.buttonFinish.AccessibleName = resources.GetString("buttonFinish.AccessibleName");
			this.buttonFinish.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonFinish.Anchor")));
			this.buttonFinish.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFinish.BackgroundImage")));
			this.buttonFinish.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonFinish.Dock")));
			this.buttonFinish.Enabled = ((bool)(resources.GetObject("buttonFinish.Enabled")));
			this.buttonFinish.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonFinish.FlatStyle")));
			this.buttonFinish.Font = ((System.Drawing.Font)(resources.GetObject("buttonFinish.Font")));
			this.buttonFinish.Image = ((System.Drawing.Image)(resources.GetObject("buttonFinish.Image")));
			this.buttonFinish.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonFinish.ImageAlign")));
			this.buttonFinish.ImageIndex = ((int)(resources.GetObject("buttonFinish.ImageIndex")));
			this.buttonFinish.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonFinish.ImeMode")));
			this.buttonFinish.Location = ((System.Drawing.Point)(resources.GetObject("buttonFinish.Location")));
			this.buttonFinish.Name = "buttonFinish";
			this.buttonFinish.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonFinish.RightToLeft")));
			this.buttonFinish.Size = ((System.Drawing.Size)(resources.GetObject("buttonFinish.Size")));
			this.buttonFinish.TabIndex = ((int)(resources.GetObject("buttonFinish.TabIndex")));
			this.buttonFinish.Text = resources.GetString("buttonFinish.Text");
			this.buttonFinish.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonFinish.TextAlign")));
			this.buttonFinish.Visible = ((bool)(resources.GetObject("buttonFinish.Visible")));
			this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = resources.GetString("buttonCancel.AccessibleDescription");
			this.buttonCancel.AccessibleName = resources.GetString("buttonCancel.AccessibleName");
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCancel.Anchor")));
			this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCancel.Dock")));
			this.buttonCancel.Enabled = ((bool)(resources.GetObject("buttonCancel.Enabled")));
			this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCancel.FlatStyle")));
			this.buttonCancel.Font = ((System.Drawing.Font)(resources.GetObject("buttonCancel.Font")));
			this.buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("buttonCancel.Image")));
			this.buttonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.ImageAlign")));
			this.buttonCancel.ImageIndex = ((int)(resources.GetObject("buttonCancel.ImageIndex")));
			this.buttonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCancel.ImeMode")));
			this.buttonCancel.Location = ((System.Drawing.Point)(resources.GetObject("buttonCancel.Location")));
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCancel.RightToLeft")));
			this.buttonCancel.Size = ((System.Drawing.Size)(resources.GetObject("buttonCancel.Size")));
			this.buttonCancel.TabIndex = ((int)(resources.GetObject("buttonCancel.TabIndex")));
			this.buttonCancel.Text = resources.GetString("buttonCancel.Text");
			this.buttonCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.TextAlign")));
			this.buttonCancel.Visible = ((bool)(resources.GetObject("buttonCancel.Visible")));
			// 
			// buttonApply
			// 
			this.buttonApply.AccessibleDescription = resources.GetString("buttonApply.AccessibleDescription");
			this.buttonApply.AccessibleName = resources.GetString("buttonApply.AccessibleName");
			this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonApply.Anchor")));
			this.buttonApply.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonApply.BackgroundImage")));
			this.buttonApply.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonApply.Dock")));
			this.buttonApply.Enabled = ((bool)(resources.GetObject("buttonApply.Enabled")));
			this.buttonApply.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonApply.FlatStyle")));
			this.buttonApply.Font = ((System.Drawing.Font)(resources.GetObject("buttonApply.Font")));
			this.buttonApply.Image = ((System.Drawing.Image)(resources.GetObject("buttonApply.Image")));
			this.buttonApply.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonApply.ImageAlign")));
			this.buttonApply.ImageIndex = ((int)(resources.GetObject("buttonApply.ImageIndex")));
			this.buttonApply.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonApply.ImeMode")));
			this.buttonApply.Location = ((System.Drawing.Point)(resources.GetObject("buttonApply.Location")));
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonApply.RightToLeft")));
			this.buttonApply.Size = ((System.Drawing.Size)(resources.GetObject("buttonApply.Size")));
			this.buttonApply.TabIndex = ((int)(resources.GetObject("buttonApply.TabIndex")));
			this.buttonApply.Text = resources.GetString("buttonApply.Text");
			this.buttonApply.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonApply.TextAlign")));
			this.buttonApply.Visible = ((bool)(resources.GetObject("buttonApply.Visible")));
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// panelStepPage
			// 
			this.panelStepPage.AccessibleDescription = resources.GetString("panelStepPage.AccessibleDescription");
			this.panelStepPage.AccessibleName = resources.GetString("panelStepPage.AccessibleName");
			this.panelStepPage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelStepPage.Anchor")));
			this.panelStepPage.AutoScroll = ((bool)(resources.GetObject("panelStepPage.AutoScroll")));
			this.panelStepPage.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelStepPage.AutoScrollMargin")));
			this.panelStepPage.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelStepPage.AutoScrollMinSize")));
			this.panelStepPage.BackColor = System.Drawing.Color.AliceBlue;
			this.panelStepPage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelStepPage.BackgroundImage")));
			this.panelStepPage.BorderColor = System.Drawing.Color.FromArgb(0, 45, 150);
			this.panelStepPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelStepPage.BorderWidth = 1;
			this.panelStepPage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelStepPage.Dock")));
			this.panelStepPage.Enabled = ((bool)(resources.GetObject("panelStepPage.Enabled")));
			this.panelStepPage.EndColor = System.Drawing.Color.FromArgb(125, 165, 224);
			this.panelStepPage.Expandable = false;
			this.panelStepPage.Font = ((System.Drawing.Font)(resources.GetObject("panelStepPage.Font")));
			this.panelStepPage.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelStepPage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelStepPage.ImeMode")));
			this.panelStepPage.Location = ((System.Drawing.Point)(resources.GetObject("panelStepPage.Location")));
			this.panelStepPage.Name = "panelStepPage";
			this.panelStepPage.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
			this.panelStepPage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelStepPage.RightToLeft")));
			this.panelStepPage.Size = ((System.Drawing.Size)(resources.GetObject("panelStepPage.Size")));
			this.panelStepPage.StartColor = System.Drawing.Color.FromArgb(202, 225, 252);
			this.panelStepPage.TabIndex = ((int)(resources.GetObject("panelStepPage.TabIndex")));
			this.panelStepPage.TabStop = false;
			this.panelStepPage.Text = resources.GetString("panelStepPage.Text");
			this.panelStepPage.TitleColor = System.Drawing.Color.White;
			this.panelStepPage.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
			this.panelStepPage.TitleHeight = 23;
			this.panelStepPage.Visible = ((bool)(resources.GetObject("panelStepPage.Visible")));
			// 
			// panelCollEditor
			// 
			this.panelCollEditor.AccessibleDescription = resources.GetString("panelCollEditor.AccessibleDescription");
			this.panelCollEditor.AccessibleName = resources.GetString("panelCollEditor.AccessibleName");
			this.panelCollEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelCollEditor.Anchor")));
			this.panelCollEditor.AutoScroll = ((bool)(resources.GetObject("panelCollEditor.AutoScroll")));
			this.panelCollEditor.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelCollEditor.AutoScrollMargin")));
			this.panelCollEditor.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelCollEditor.AutoScrollMinSize")));
			this.panelCollEditor.BackColor = System.Drawing.Color.Red;
			this.panelCollEditor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelCollEditor.BackgroundImage")));
			this.panelCollEditor.Controls.Add(this.collectionEditor);
			this.panelCollEditor.Controls.Add(this.splitterSubCol1);
			this.panelCollEditor.Controls.Add(this.panelSubCol1);
			this.panelCollEditor.Controls.Add(this.splitterSubCol2);
			this.panelCollEditor.Controls.Add(this.panelSubCol2);
			this.panelCollEditor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelCollEditor.Dock")));
			this.panelCollEditor.Enabled = ((bool)(resources.GetObject("panelCollEditor.Enabled")));
			this.panelCollEditor.Font = ((System.Drawing.Font)(resources.GetObject("panelCollEditor.Font")));
			this.panelCollEditor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelCollEditor.ImeMode")));
			this.panelCollEditor.Location = ((System.Drawing.Point)(resources.GetObject("panelCollEditor.Location")));
			this.panelCollEditor.Name = "panelCollEditor";
			this.panelCollEditor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelCollEditor.RightToLeft")));
			this.panelCollEditor.Size = ((System.Drawing.Size)(resources.GetObject("panelCollEditor.Size")));
			this.panelCollEditor.TabIndex = ((int)(resources.GetObject("panelCollEditor.TabIndex")));
			this.panelCollEditor.Text = resources.GetString("panelCollEditor.Text");
			this.panelCollEditor.Visible = ((bool)(resources.GetObject("panelCollEditor.Visible")));
			// 
			// collectionEditor
			// 
			this.collectionEditor.AccessibleDescription = resources.GetString("collectionEditor.AccessibleDescription");
			this.collectionEditor.AccessibleName = resources.GetString("collectionEditor.AccessibleName");
			this.collectionEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("collectionEditor.Anchor")));
			this.collectionEditor.AutoScroll = ((bool)(resources.GetObject("collectionEditor.AutoScroll")));
			this.collectionEditor.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("collectionEditor.AutoScrollMargin")));
			this.collectionEditor.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("collectionEditor.AutoScrollMinSize")));
			this.collectionEditor.BackColor = System.Drawing.SystemColors.Control;
			this.collectionEditor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("collectionEditor.BackgroundImage")));
			this.collectionEditor.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("collectionEditor.Dock")));
			this.collectionEditor.Enabled = ((bool)(resources.GetObject("collectionEditor.Enabled")));
			this.collectionEditor.Font = ((System.Drawing.Font)(resources.GetObject("collectionEditor.Font")));
			this.collectionEditor.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("collectionEditor.ImeMode")));
			this.collectionEditor.ItemList = null;
			this.collectionEditor.Location = ((System.Drawing.Point)(resources.GetObject("collectionEditor.Location")));
			this.collectionEditor.Name = "collectionEditor";
			this.collectionEditor.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("collectionEditor.RightToLeft")));
			this.collectionEditor.SelectedItem = null;
			this.collectionEditor.Size = ((System.Drawing.Size)(resources.GetObject("collectionEditor.Size")));
			this.collectionEditor.TabIndex = ((int)(resources.GetObject("collectionEditor.TabIndex")));
			this.collectionEditor.Visible = ((bool)(resources.GetObject("collectionEditor.Visible")));
			// 
			// splitterSubCol1
			// 
			this.splitterSubCol1.AccessibleDescription = resources.GetString("splitterSubCol1.AccessibleDescription");
			this.splitterSubCol1.AccessibleName = resources.GetString("splitterSubCol1.AccessibleName");
			this.splitterSubCol1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("splitterSubCol1.Anchor")));
			this.splitterSubCol1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitterSubCol1.BackgroundImage")));
			this.splitterSubCol1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("splitterSubCol1.Dock")));
			this.splitterSubCol1.Enabled = ((bool)(resources.GetObject("splitterSubCol1.Enabled")));
			this.splitterSubCol1.Font = ((System.Drawing.Font)(resources.GetObject("splitterSubCol1.Font")));
			this.splitterSubCol1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("splitterSubCol1.ImeMode")));
			this.splitterSubCol1.Location = ((System.Drawing.Point)(resources.GetObject("splitterSubCol1.Location")));
			this.splitterSubCol1.MinExtra = ((int)(resources.GetObject("splitterSubCol1.MinExtra")));
			this.splitterSubCol1.MinSize = ((int)(resources.GetObject("splitterSubCol1.MinSize")));
			this.splitterSubCol1.Name = "splitterSubCol1";
			this.splitterSubCol1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("splitterSubCol1.RightToLeft")));
			this.splitterSubCol1.Size = ((System.Drawing.Size)(resources.GetObject("splitterSubCol1.Size")));
			this.splitterSubCol1.TabIndex = ((int)(resources.GetObject("splitterSubCol1.TabIndex")));
			this.splitterSubCol1.TabStop = false;
			this.splitterSubCol1.Visible = ((bool)(resources.GetObject("splitterSubCol1.Visible")));
			// 
			// panelSubCol1
			// 
			this.panelSubCol1.AccessibleDescription = resources.GetString("panelSubCol1.AccessibleDescription");
			this.panelSubCol1.AccessibleName = resources.GetString("panelSubCol1.AccessibleName");
			this.panelSubCol1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelSubCol1.Anchor")));
			this.panelSubCol1.AutoScroll = ((bool)(resources.GetObject("panelSubCol1.AutoScroll")));
			this.panelSubCol1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelSubCol1.AutoScrollMargin")));
			this.panelSubCol1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelSubCol1.AutoScrollMinSize")));
			this.panelSubCol1.BackColor = System.Drawing.Color.AliceBlue;
			this.panelSubCol1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelSubCol1.BackgroundImage")));
			this.panelSubCol1.BorderColor = System.Drawing.Color.FromArgb(0, 45, 150);
			this.panelSubCol1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.panelSubCol1.BorderWidth = 1;
			this.panelSubCol1.Controls.Add(this.subCollectionEditor1);
			this.panelSubCol1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelSubCol1.Dock")));
			this.panelSubCol1.Enabled = ((bool)(resources.GetObject("panelSubCol1.Enabled")));
			this.panelSubCol1.EndColor = System.Drawing.Color.FromArgb(125, 165, 224);
			this.panelSubCol1.Expandable = true;
			this.panelSubCol1.Font = ((System.Drawing.Font)(resources.GetObject("panelSubCol1.Font")));
			this.panelSubCol1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelSubCol1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelSubCol1.ImeMode")));
			this.panelSubCol1.Location = ((System.Drawing.Point)(resources.GetObject("panelSubCol1.Location")));
			this.panelSubCol1.Name = "panelSubCol1";
			this.panelSubCol1.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
			this.panelSubCol1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelSubCol1.RightToLeft")));
			this.panelSubCol1.Size = ((System.Drawing.Size)(resources.GetObject("panelSubCol1.Size")));
			this.panelSubCol1.StartColor = System.Drawing.Color.FromArgb(202, 225, 252);
			this.panelSubCol1.TabIndex = ((int)(resources.GetObject("panelSubCol1.TabIndex")));
			this.panelSubCol1.TabStop = false;
			this.panelSubCol1.Text = resources.GetString("panelSubCol1.Text");
			this.panelSubCol1.TitleColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.panelSubCol1.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.panelSubCol1.Visible = ((bool)(resources.GetObject("panelSubCol1.Visible")));
			this.panelSubCol1.PanelStateChanged += new GrapeCity.QuaveRen.Chart.Win.Support.ResultEventHandler(this.panelSubCol1_PanelStateChanged);
			// 
			// subCollectionEditor1
			// 
			this.subCollectionEditor1.AccessibleDescription = resources.GetString("subCollectionEditor1.AccessibleDescription");
			this.subCollectionEditor1.AccessibleName = resources.GetString("subCollectionEditor1.AccessibleName");
			this.subCollectionEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("subCollectionEditor1.Anchor")));
			this.subCollectionEditor1.AutoScroll = ((bool)(resources.GetObject("subCollectionEditor1.AutoScroll")));
			this.subCollectionEditor1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("subCollectionEditor1.AutoScrollMargin")));
			this.subCollectionEditor1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("subCollectionEditor1.AutoScrollMinSize")));
			this.subCollectionEditor1.BackColor = System.Drawing.SystemColors.Control;
			this.subCollectionEditor1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("subCollectionEditor1.BackgroundImage")));
			this.subCollectionEditor1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("subCollectionEditor1.Dock")));
			this.subCollectionEditor1.Enabled = ((bool)(resources.GetObject("subCollectionEditor1.Enabled")));
			this.subCollectionEditor1.Font = ((System.Drawing.Font)(resources.GetObject("subCollectionEditor1.Font")));
			this.subCollectionEditor1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("subCollectionEditor1.ImeMode")));
			this.subCollectionEditor1.ItemList = null;
			this.subCollectionEditor1.Location = ((System.Drawing.Point)(resources.GetObject("subCollectionEditor1.Location")));
			this.subCollectionEditor1.Name = "subCollectionEditor1";
			this.subCollectionEditor1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("subCollectionEditor1.RightToLeft")));
			this.subCollectionEditor1.SelectedItem = null;
			this.subCollectionEditor1.Size = ((System.Drawing.Size)(resources.GetObject("subCollectionEditor1.Size")));
			this.subCollectionEditor1.TabIndex = ((int)(resources.GetObject("subCollectionEditor1.TabIndex")));
			this.subCollectionEditor1.Visible = ((bool)(resources.GetObject("subCollectionEditor1.Visible")));
			// 
			// splitterSubCol2
			// 
			this.splitterSubCol2.AccessibleDescription = resources.GetString("splitterSubCol2.AccessibleDescription");
			this.splitterSubCol2.AccessibleName = resources.GetString("splitterSubCol2.AccessibleName");
			this.splitterSubCol2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("splitterSubCol2.Anchor")));
			this.splitterSubCol2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitterSubCol2.BackgroundImage")));
			this.splitterSubCol2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("splitterSubCol2.Dock")));
			this.splitterSubCol2.Enabled = ((bool)(resources.GetObject("splitterSubCol2.Enabled")));
			this.splitterSubCol2.Font = ((System.Drawing.Font)(resources.GetObject("splitterSubCol2.Font")));
			this.splitterSubCol2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("splitterSubCol2.ImeMode")));
			this.splitterSubCol2.Location = ((System.Drawing.Point)(resources.GetObject("splitterSubCol2.Location")));
			this.splitterSubCol2.MinExtra = ((int)(resources.GetObject("splitterSubCol2.MinExtra")));
			this.splitterSubCol2.MinSize = ((int)(resources.GetObject("splitterSubCol2.MinSize")));
			this.splitterSubCol2.Name = "splitterSubCol2";
			this.splitterSubCol2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("splitterSubCol2.RightToLeft")));
			this.splitterSubCol2.Size = ((System.Drawing.Size)(resources.GetObject("splitterSubCol2.Size")));
			this.splitterSubCol2.TabIndex = ((int)(resources.GetObject("splitterSubCol2.TabIndex")));
			this.splitterSubCol2.TabStop = false;
			this.splitterSubCol2.Visible = ((bool)(resources.GetObject("splitterSubCol2.Visible")));
			// 
			// panelSubCol2
			// 
			this.panelSubCol2.AccessibleDescription = resources.GetString("panelSubCol2.AccessibleDescription");
			this.panelSubCol2.AccessibleName = resources.GetString("panelSubCol2.AccessibleName");
			this.panelSubCol2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelSubCol2.Anchor")));
			this.panelSubCol2.AutoScroll = ((bool)(resources.GetObject("panelSubCol2.AutoScroll")));
			this.panelSubCol2.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelSubCol2.AutoScrollMargin")));
			this.panelSubCol2.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelSubCol2.AutoScrollMinSize")));
			this.panelSubCol2.BackColor = System.Drawing.Color.AliceBlue;
			this.panelSubCol2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelSubCol2.BackgroundImage")));
			this.panelSubCol2.BorderColor = System.Drawing.Color.FromArgb(0, 45, 150);
			this.panelSubCol2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.panelSubCol2.BorderWidth = 1;
			this.panelSubCol2.Controls.Add(this.subCollectionEditor2);
			this.panelSubCol2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelSubCol2.Dock")));
			this.panelSubCol2.Enabled = ((bool)(resources.GetObject("panelSubCol2.Enabled")));
			this.panelSubCol2.EndColor = System.Drawing.Color.FromArgb(125, 165, 224);
			this.panelSubCol2.Expandable = true;
			this.panelSubCol2.Font = ((System.Drawing.Font)(resources.GetObject("panelSubCol2.Font")));
			this.panelSubCol2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelSubCol2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelSubCol2.ImeMode")));
			this.panelSubCol2.Location = ((System.Drawing.Point)(resources.GetObject("panelSubCol2.Location")));
			this.panelSubCol2.Name = "panelSubCol2";
			this.panelSubCol2.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
			this.panelSubCol2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelSubCol2.RightToLeft")));
			this.panelSubCol2.Size = ((System.Drawing.Size)(resources.GetObject("panelSubCol2.Size")));
			this.panelSubCol2.StartColor = System.Drawing.Color.FromArgb(202, 225, 252);
			this.panelSubCol2.TabIndex = ((int)(resources.GetObject("panelSubCol2.TabIndex")));
			this.panelSubCol2.TabStop = false;
			this.panelSubCol2.Text = resources.GetString("panelSubCol2.Text");
			this.panelSubCol2.TitleColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.panelSubCol2.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.panelSubCol2.Visible = ((bool)(resources.GetObject("panelSubCol2.Visible")));
			this.panelSubCol2.PanelStateChanged += new GrapeCity.QuaveRen.Chart.Win.Support.ResultEventHandler(this.panelSubCol2_PanelStateChanged);
			// 
			// subCollectionEditor2
			// 
			this.subCollectionEditor2.AccessibleDescription = resources.GetString("subCollectionEditor2.AccessibleDescription");
			this.subCollectionEditor2.AccessibleName = resources.GetString("subCollectionEditor2.AccessibleName");
			this.subCollectionEditor2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("subCollectionEditor2.Anchor")));
			this.subCollectionEditor2.AutoScroll = ((bool)(resources.GetObject("subCollectionEditor2.AutoScroll")));
			this.subCollectionEditor2.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("subCollectionEditor2.AutoScrollMargin")));
			this.subCollectionEditor2.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("subCollectionEditor2.AutoScrollMinSize")));
			this.subCollectionEditor2.BackColor = System.Drawing.SystemColors.Control;
			this.subCollectionEditor2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("subCollectionEditor2.BackgroundImage")));
			this.subCollectionEditor2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("subCollectionEditor2.Dock")));
			this.subCollectionEditor2.Enabled = ((bool)(resources.GetObject("subCollectionEditor2.Enabled")));
			this.subCollectionEditor2.Font = ((System.Drawing.Font)(resources.GetObject("subCollectionEditor2.Font")));
			this.subCollectionEditor2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("subCollectionEditor2.ImeMode")));
			this.subCollectionEditor2.ItemList = null;
			this.subCollectionEditor2.Location = ((System.Drawing.Point)(resources.GetObject("subCollectionEditor2.Location")));
			this.subCollectionEditor2.Name = "subCollectionEditor2";
			this.subCollectionEditor2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("subCollectionEditor2.RightToLeft")));
			this.subCollectionEditor2.SelectedItem = null;
			this.subCollectionEditor2.Size = ((System.Drawing.Size)(resources.GetObject("subCollectionEditor2.Size")));
			this.subCollectionEditor2.TabIndex = ((int)(resources.GetObject("subCollectionEditor2.TabIndex")));
			this.subCollectionEditor2.Visible = ((bool)(resources.GetObject("subCollectionEditor2.Visible")));
			// 
			// panelStepAndPreview
			// 
			this.panelStepAndPreview.AccessibleDescription = resources.GetString("panelStepAndPreview.AccessibleDescription");
			this.panelStepAndPreview.AccessibleName = resources.GetString("panelStepAndPreview.AccessibleName");
			this.panelStepAndPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelStepAndPreview.Anchor")));
			this.panelStepAndPreview.AutoScroll = ((bool)(resources.GetObject("panelStepAndPreview.AutoScroll")));
			this.panelStepAndPreview.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelStepAndPreview.AutoScrollMargin")));
			this.panelStepAndPreview.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelStepAndPreview.AutoScrollMinSize")));
			this.panelStepAndPreview.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelStepAndPreview.BackgroundImage")));
			this.panelStepAndPreview.Controls.Add(this.panelStepPage);
			this.panelStepAndPreview.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelStepAndPreview.Dock")));
			this.panelStepAndPreview.DockPadding.Right = 4;
			this.panelStepAndPreview.DockPadding.Top = 4;
			this.panelStepAndPreview.Enabled = ((bool)(resources.GetObject("panelStepAndPreview.Enabled")));
			this.panelStepAndPreview.Font = ((System.Drawing.Font)(resources.GetObject("panelStepAndPreview.Font")));
			this.panelStepAndPreview.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelStepAndPreview.ImeMode")));
			this.panelStepAndPreview.Location = ((System.Drawing.Point)(resources.GetObject("panelStepAndPreview.Location")));
			this.panelStepAndPreview.Name = "panelStepAndPreview";
			this.panelStepAndPreview.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelStepAndPreview.RightToLeft")));
			this.panelStepAndPreview.Size = ((System.Drawing.Size)(resources.GetObject("panelStepAndPreview.Size")));
			this.panelStepAndPreview.TabIndex = ((int)(resources.GetObject("panelStepAndPreview.TabIndex")));
			this.panelStepAndPreview.Text = resources.GetString("panelStepAndPreview.Text");
			this.panelStepAndPreview.Visible = ((bool)(resources.GetObject("panelStepAndPreview.Visible")));
			// 
			// panelNavOuter
			// 
			this.panelNavOuter.AccessibleDescription = resources.GetString("panelNavOuter.AccessibleDescription");
			this.panelNavOuter.AccessibleName = resources.GetString("panelNavOuter.AccessibleName");
			this.panelNavOuter.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelNavOuter.Anchor")));
			this.panelNavOuter.AutoScroll = ((bool)(resources.GetObject("panelNavOuter.AutoScroll")));
			this.panelNavOuter.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelNavOuter.AutoScrollMargin")));
			this.panelNavOuter.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelNavOuter.AutoScrollMinSize")));
			this.panelNavOuter.BackColor = System.Drawing.Color.AliceBlue;
			this.panelNavOuter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelNavOuter.BackgroundImage")));
			this.panelNavOuter.Controls.Add(this.yaPanelNavigator);
			this.panelNavOuter.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelNavOuter.Dock")));
			this.panelNavOuter.DockPadding.Left = 4;
			this.panelNavOuter.DockPadding.Right = 4;
			this.panelNavOuter.DockPadding.Top = 4;
			this.panelNavOuter.Enabled = ((bool)(resources.GetObject("panelNavOuter.Enabled")));
			this.panelNavOuter.Font = ((System.Drawing.Font)(resources.GetObject("panelNavOuter.Font")));
			this.panelNavOuter.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelNavOuter.ImeMode")));
			this.panelNavOuter.Location = ((System.Drawing.Point)(resources.GetObject("panelNavOuter.Location")));
			this.panelNavOuter.Name = "panelNavOuter";
			this.panelNavOuter.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelNavOuter.RightToLeft")));
			this.panelNavOuter.Size = ((System.Drawing.Size)(resources.GetObject("panelNavOuter.Size")));
			this.panelNavOuter.TabIndex = ((int)(resources.GetObject("panelNavOuter.TabIndex")));
			this.panelNavOuter.Text = resources.GetString("panelNavOuter.Text");
			this.panelNavOuter.Visible = ((bool)(resources.GetObject("panelNavOuter.Visible")));
			// 
			// yaPanelNavigator
			// 
			this.yaPanelNavigator.AccessibleDescription = resources.GetString("yaPanelNavigator.AccessibleDescription");
			this.yaPanelNavigator.AccessibleName = resources.GetString("yaPanelNavigator.AccessibleName");
			this.yaPanelNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("yaPanelNavigator.Anchor")));
			this.yaPanelNavigator.AutoScroll = ((bool)(resources.GetObject("yaPanelNavigator.AutoScroll")));
			this.yaPanelNavigator.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("yaPanelNavigator.AutoScrollMargin")));
			this.yaPanelNavigator.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("yaPanelNavigator.AutoScrollMinSize")));
			this.yaPanelNavigator.BackColor = System.Drawing.Color.AliceBlue;
			this.yaPanelNavigator.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("yaPanelNavigator.BackgroundImage")));
			this.yaPanelNavigator.BorderColor = System.Drawing.Color.FromArgb(0, 45, 150);
			this.yaPanelNavigator.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelNavigator.BorderWidth = 1;
			this.yaPanelNavigator.Controls.Add(this.panelCollEditor);
			this.yaPanelNavigator.Controls.Add(this.stepTitleAreas);
			this.yaPanelNavigator.Controls.Add(this.stepTitleTitles);
			this.yaPanelNavigator.Controls.Add(this.stepTitleSeries);
			this.yaPanelNavigator.Controls.Add(this.stepTitleLegends);
			this.yaPanelNavigator.Controls.Add(this.stepTitleAppearance);
			this.yaPanelNavigator.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("yaPanelNavigator.Dock")));
			this.yaPanelNavigator.Enabled = ((bool)(resources.GetObject("yaPanelNavigator.Enabled")));
			this.yaPanelNavigator.EndColor = System.Drawing.Color.FromArgb(125, 165, 224);
			this.yaPanelNavigator.Expandable = false;
			this.yaPanelNavigator.Font = ((System.Drawing.Font)(resources.GetObject("yaPanelNavigator.Font")));
			this.yaPanelNavigator.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanelNavigator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("yaPanelNavigator.ImeMode")));
			this.yaPanelNavigator.Location = ((System.Drawing.Point)(resources.GetObject("yaPanelNavigator.Location")));
			this.yaPanelNavigator.Name = "yaPanelNavigator";
			this.yaPanelNavigator.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Normal;
			this.yaPanelNavigator.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("yaPanelNavigator.RightToLeft")));
			this.yaPanelNavigator.Size = ((System.Drawing.Size)(resources.GetObject("yaPanelNavigator.Size")));
			this.yaPanelNavigator.StartColor = System.Drawing.Color.FromArgb(202, 225, 252);
			this.yaPanelNavigator.TabIndex = ((int)(resources.GetObject("yaPanelNavigator.TabIndex")));
			this.yaPanelNavigator.TabStop = false;
			this.yaPanelNavigator.Text = resources.GetString("yaPanelNavigator.Text");
			this.yaPanelNavigator.TitleColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.yaPanelNavigator.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.yaPanelNavigator.TitleHeight = 23;
			this.yaPanelNavigator.Visible = ((bool)(resources.GetObject("yaPanelNavigator.Visible")));
			// 
			// stepTitleAreas
			// 
			this.stepTitleAreas.AccessibleDescription = resources.GetString("stepTitleAreas.AccessibleDescription");
			this.stepTitleAreas.AccessibleName = resources.GetString("stepTitleAreas.AccessibleName");
			this.stepTitleAreas.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("stepTitleAreas.Anchor")));
			this.stepTitleAreas.BackColor = System.Drawing.Color.DarkBlue;
			this.stepTitleAreas.BackColor2 = System.Drawing.Color.White;
			this.stepTitleAreas.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stepTitleAreas.BackgroundImage")));
			this.stepTitleAreas.BorderColor = System.Drawing.Color.Black;
			this.stepTitleAreas.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleAreas.Cursor = System.Windows.Forms.Cursors.Hand;
			this.stepTitleAreas.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("stepTitleAreas.Dock")));
			this.stepTitleAreas.Enabled = ((bool)(resources.GetObject("stepTitleAreas.Enabled")));
			this.stepTitleAreas.Font = ((System.Drawing.Font)(resources.GetObject("stepTitleAreas.Font")));
			this.stepTitleAreas.ForeColor = System.Drawing.Color.Black;
			this.stepTitleAreas.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleAreas.Image")));
			this.stepTitleAreas.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("stepTitleAreas.ImeMode")));
			this.stepTitleAreas.Location = ((System.Drawing.Point)(resources.GetObject("stepTitleAreas.Location")));
			this.stepTitleAreas.Name = "stepTitleAreas";
			this.stepTitleAreas.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("stepTitleAreas.RightToLeft")));
			this.stepTitleAreas.Size = ((System.Drawing.Size)(resources.GetObject("stepTitleAreas.Size")));
			this.stepTitleAreas.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 8F));
			this.stepTitleAreas.TabIndex = ((int)(resources.GetObject("stepTitleAreas.TabIndex")));
			this.stepTitleAreas.Text = resources.GetString("stepTitleAreas.Text");
			this.stepTitleAreas.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold));
			this.stepTitleAreas.Visible = ((bool)(resources.GetObject("stepTitleAreas.Visible")));
			this.stepTitleAreas.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// stepTitleTitles
			// 
			this.stepTitleTitles.AccessibleDescription = resources.GetString("stepTitleTitles.AccessibleDescription");
			this.stepTitleTitles.AccessibleName = resources.GetString("stepTitleTitles.AccessibleName");
			this.stepTitleTitles.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("stepTitleTitles.Anchor")));
			this.stepTitleTitles.BackColor = System.Drawing.Color.CornflowerBlue;
			this.stepTitleTitles.BackColor2 = System.Drawing.Color.White;
			this.stepTitleTitles.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stepTitleTitles.BackgroundImage")));
			this.stepTitleTitles.BorderColor = System.Drawing.Color.Black;
			this.stepTitleTitles.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleTitles.Cursor = System.Windows.Forms.Cursors.Hand;
			this.stepTitleTitles.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("stepTitleTitles.Dock")));
			this.stepTitleTitles.Enabled = ((bool)(resources.GetObject("stepTitleTitles.Enabled")));
			this.stepTitleTitles.Font = ((System.Drawing.Font)(resources.GetObject("stepTitleTitles.Font")));
			this.stepTitleTitles.ForeColor = System.Drawing.Color.Black;
			this.stepTitleTitles.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleTitles.Image")));
			this.stepTitleTitles.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("stepTitleTitles.ImeMode")));
			this.stepTitleTitles.Location = ((System.Drawing.Point)(resources.GetObject("stepTitleTitles.Location")));
			this.stepTitleTitles.Name = "stepTitleTitles";
			this.stepTitleTitles.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("stepTitleTitles.RightToLeft")));
			this.stepTitleTitles.Size = ((System.Drawing.Size)(resources.GetObject("stepTitleTitles.Size")));
			this.stepTitleTitles.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 8F));
			this.stepTitleTitles.TabIndex = ((int)(resources.GetObject("stepTitleTitles.TabIndex")));
			this.stepTitleTitles.Text = resources.GetString("stepTitleTitles.Text");
			this.stepTitleTitles.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold));
			this.stepTitleTitles.Visible = ((bool)(resources.GetObject("stepTitleTitles.Visible")));
			this.stepTitleTitles.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// stepTitleSeries
			// 
			this.stepTitleSeries.AccessibleDescription = resources.GetString("stepTitleSeries.AccessibleDescription");
			this.stepTitleSeries.AccessibleName = resources.GetString("stepTitleSeries.AccessibleName");
			this.stepTitleSeries.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("stepTitleSeries.Anchor")));
			this.stepTitleSeries.BackColor = System.Drawing.Color.CornflowerBlue;
			this.stepTitleSeries.BackColor2 = System.Drawing.Color.White;
			this.stepTitleSeries.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stepTitleSeries.BackgroundImage")));
			this.stepTitleSeries.BorderColor = System.Drawing.Color.Black;
			this.stepTitleSeries.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleSeries.Cursor = System.Windows.Forms.Cursors.Hand;
			this.stepTitleSeries.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("stepTitleSeries.Dock")));
			this.stepTitleSeries.Enabled = ((bool)(resources.GetObject("stepTitleSeries.Enabled")));
			this.stepTitleSeries.Font = ((System.Drawing.Font)(resources.GetObject("stepTitleSeries.Font")));
			this.stepTitleSeries.ForeColor = System.Drawing.Color.Black;
			this.stepTitleSeries.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleSeries.Image")));
			this.stepTitleSeries.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("stepTitleSeries.ImeMode")));
			this.stepTitleSeries.Location = ((System.Drawing.Point)(resources.GetObject("stepTitleSeries.Location")));
			this.stepTitleSeries.Name = "stepTitleSeries";
			this.stepTitleSeries.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("stepTitleSeries.RightToLeft")));
			this.stepTitleSeries.Size = ((System.Drawing.Size)(resources.GetObject("stepTitleSeries.Size")));
			this.stepTitleSeries.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 8F));
			this.stepTitleSeries.TabIndex = ((int)(resources.GetObject("stepTitleSeries.TabIndex")));
			this.stepTitleSeries.Text = resources.GetString("stepTitleSeries.Text");
			this.stepTitleSeries.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold));
			this.stepTitleSeries.Visible = ((bool)(resources.GetObject("stepTitleSeries.Visible")));
			this.stepTitleSeries.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// stepTitleLegends
			// 
			this.stepTitleLegends.AccessibleDescription = resources.GetString("stepTitleLegends.AccessibleDescription");
			this.stepTitleLegends.AccessibleName = resources.GetString("stepTitleLegends.AccessibleName");
			this.stepTitleLegends.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("stepTitleLegends.Anchor")));
			this.stepTitleLegends.BackColor = System.Drawing.Color.CornflowerBlue;
			this.stepTitleLegends.BackColor2 = System.Drawing.Color.White;
			this.stepTitleLegends.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stepTitleLegends.BackgroundImage")));
			this.stepTitleLegends.BorderColor = System.Drawing.Color.Black;
			this.stepTitleLegends.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleLegends.Cursor = System.Windows.Forms.Cursors.Hand;
			this.stepTitleLegends.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("stepTitleLegends.Dock")));
			this.stepTitleLegends.Enabled = ((bool)(resources.GetObject("stepTitleLegends.Enabled")));
			this.stepTitleLegends.Font = ((System.Drawing.Font)(resources.GetObject("stepTitleLegends.Font")));
			this.stepTitleLegends.ForeColor = System.Drawing.Color.Black;
			this.stepTitleLegends.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleLegends.Image")));
			this.stepTitleLegends.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("stepTitleLegends.ImeMode")));
			this.stepTitleLegends.Location = ((System.Drawing.Point)(resources.GetObject("stepTitleLegends.Location")));
			this.stepTitleLegends.Name = "stepTitleLegends";
			this.stepTitleLegends.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("stepTitleLegends.RightToLeft")));
			this.stepTitleLegends.Size = ((System.Drawing.Size)(resources.GetObject("stepTitleLegends.Size")));
			this.stepTitleLegends.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 8F));
			this.stepTitleLegends.TabIndex = ((int)(resources.GetObject("stepTitleLegends.TabIndex")));
			this.stepTitleLegends.Text = resources.GetString("stepTitleLegends.Text");
			this.stepTitleLegends.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold));
			this.stepTitleLegends.Visible = ((bool)(resources.GetObject("stepTitleLegends.Visible")));
			this.stepTitleLegends.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// stepTitleAppearance
			// 
			this.stepTitleAppearance.AccessibleDescription = resources.GetString("stepTitleAppearance.AccessibleDescription");
			this.stepTitleAppearance.AccessibleName = resources.GetString("stepTitleAppearance.AccessibleName");
			this.stepTitleAppearance.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("stepTitleAppearance.Anchor")));
			this.stepTitleAppearance.BackColor = System.Drawing.Color.CornflowerBlue;
			this.stepTitleAppearance.BackColor2 = System.Drawing.Color.White;
			this.stepTitleAppearance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stepTitleAppearance.BackgroundImage")));
			this.stepTitleAppearance.BorderColor = System.Drawing.Color.Black;
			this.stepTitleAppearance.BordersSet = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.BordersSet.Top;
			this.stepTitleAppearance.Cursor = System.Windows.Forms.Cursors.Hand;
			this.stepTitleAppearance.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("stepTitleAppearance.Dock")));
			this.stepTitleAppearance.Enabled = ((bool)(resources.GetObject("stepTitleAppearance.Enabled")));
			this.stepTitleAppearance.Font = ((System.Drawing.Font)(resources.GetObject("stepTitleAppearance.Font")));
			this.stepTitleAppearance.ForeColor = System.Drawing.Color.Black;
			this.stepTitleAppearance.Image = ((System.Drawing.Image)(resources.GetObject("stepTitleAppearance.Image")));
			this.stepTitleAppearance.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("stepTitleAppearance.ImeMode")));
			this.stepTitleAppearance.Location = ((System.Drawing.Point)(resources.GetObject("stepTitleAppearance.Location")));
			this.stepTitleAppearance.Name = "stepTitleAppearance";
			this.stepTitleAppearance.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("stepTitleAppearance.RightToLeft")));
			this.stepTitleAppearance.Size = ((System.Drawing.Size)(resources.GetObject("stepTitleAppearance.Size")));
			this.stepTitleAppearance.SubTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 8F));
			this.stepTitleAppearance.TabIndex = ((int)(resources.GetObject("stepTitleAppearance.TabIndex")));
			this.stepTitleAppearance.Text = resources.GetString("stepTitleAppearance.Text");
			this.stepTitleAppearance.Title = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.StepTitle("", System.Drawing.Color.Black, new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold));
			this.stepTitleAppearance.Visible = ((bool)(resources.GetObject("stepTitleAppearance.Visible")));
			this.stepTitleAppearance.Click += new System.EventHandler(this.stepTitle_Click);
			// 
			// ChartDesignerForm
			// 
			this.AcceptButton = this.buttonValidate;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.buttonCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.panelStepAndPreview);
			this.Controls.Add(this.panelNavOuter);
			this.Controls.Add(this.panelButtons);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ForeColor = System.Drawing.Color.Black;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "ChartDesignerForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.panelButtons.ResumeLayout(false);
			this.panelCollEditor.ResumeLayout(false);
			this.panelSubCol1.ResumeLayout(false);
			this.panelSubCol2.ResumeLayout(false);
			this.panelStepAndPreview.ResumeLayout(false);
			this.panelNavOuter.ResumeLayout(false);
			this.yaPanelNavigator.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Local Event Handlers
		private void ChartAreas_Changed(object sender, EventArgs e)
		{
			// Tells every step page created so far that the clone's chart areas changed; pages
			// still null are skipped by the null-conditional call.
			for (int i = 0; i < NUM_STEPS; i++)
				(stepData[i].Control as IDesignerItemHost)?.OnCollectionChange(CollectionType.ChartAreas);
		}

		private void Legends_Changed(object sender, EventArgs e)
		{
			for (int i = 0; i < NUM_STEPS; i++)
				(stepData[i].Control as IDesignerItemHost)?.OnCollectionChange(CollectionType.Legends);
		}

		private void buttonFinish_Click(object sender, EventArgs e)
		{
			// Copies the clone into the original and closes; Cancel has no click handler and
			// closes through its DialogResult without copying.
			UiHelpers.CopyGraphSettings(graphControl, originalControl);
			Close();
		}
		#endregion

		#region Event Handlers exported from Interface and Partial Class
		private void buttonApply_Click(object sender, EventArgs e)
		{
			// Copies without closing, so later edits continue on the same clone and need another
			// Apply or Finish.
			UiHelpers.CopyGraphSettings(graphControl, originalControl);
		}

		/// <summary>
		/// Shows the splitter only while the panel is expanded. On the first expand it creates the
		/// step's detail editor without showing it, so that editor's selection handler is already
		/// hooked before an item is picked.
		/// </summary>
		private void panelSubCol1_PanelStateChanged(object sender, PanelStateEventArgs e)
		{
			this.splitterSubCol1.Visible = e.State == PanelState.Normal;
			if (e.State == PanelState.Normal && currentStep >= 0)						// if expanded
			{
				if(this.axisEditor == null && stepData[currentStep].StepType == typeof(ChartAreasPage))					
					activateSecondaryCollection(ref axisEditor, typeof(AxisEditor), this.subCollectionEditor1, false);
				if(this.legendItemEditor == null &&stepData[currentStep].StepType == typeof(LegendsPage) )
					activateSecondaryCollection(ref legendItemEditor, typeof(LegendItemEditor), this.subCollectionEditor1, false);
			}
		}

		private void panelSubCol2_PanelStateChanged(object sender, PanelStateEventArgs e)
		{
			// The wall range editor is created on the first expand regardless of step, since
			// panelSubCol2 is visible only on the chart-areas step.
			this.splitterSubCol2.Visible = e.State == PanelState.Normal;
			if (e.State == PanelState.Normal)						// if expanded
			{
				if (this.wallRangeEditor == null)
					activateSecondaryCollection(ref wallRangeEditor, typeof(WallRangeEditor), subCollectionEditor2, false);
			}
		}

		/// <summary>
		/// Feeds the secondary editors from the main selection. On the areas step a selected area
		/// supplies its Axes and WallRanges, while a null or non-area selection clears both lists
		/// and disables both panels. If a detail editor currently fills the step panel, the step
		/// page and its caption are put back.
		/// </summary>
		private void collectionEditor_SelectionChange(object newSelection)
		{
			if (currentStep >= 0 && stepData[currentStep].StepType == typeof(ChartAreasPage))
			{
				var step = newSelection as ChartArea;
				var curChartArea = step;
				subCollectionEditor1.ItemList = curChartArea?.Axes;
				subCollectionEditor2.ItemList = curChartArea?.WallRanges;
				// Example: on the areas step with AxisEditor showing, picking another area puts
				// ChartAreasPage back so the detail editor never shows an axis of an unselected
				// area.
				if (panelStepPage.Controls.Count > 0 && panelStepPage.Controls[0].GetType() != typeof(ChartAreasPage))
				{
					UiHelpers.ReplaceContent(panelStepPage, stepData[currentStep].Control);
					displaySectionTitle(stepData[currentStep].StepType);
				}
				panelSubCol1.Enabled = panelSubCol2.Enabled = curChartArea != null;
			}
			else if (currentStep >= 0 && stepData[currentStep].StepType == typeof(LegendsPage))
			{
				Legend thisLegend = newSelection as Legend;
				subCollectionEditor1.ItemList = thisLegend?.LegendItems;
				subCollectionEditor2.ItemList = null;
				if (panelStepPage.Controls.Count > 0 && panelStepPage.Controls[0].GetType() != typeof(LegendsPage))
				{
					UiHelpers.ReplaceContent(panelStepPage, stepData[currentStep].Control);
					displaySectionTitle(stepData[currentStep].StepType);
				}
				panelSubCol1.Enabled = thisLegend != null;
			}
			else
				subCollectionEditor2.ItemList = subCollectionEditor1.ItemList = null;
		}

		/// <summary>
		/// Finds the step by comparing the sender with each step button by reference; an unknown
		/// sender leaves stepNo at NUM_STEPS and nothing happens.
		/// </summary>
		private void stepTitle_Click(object sender, EventArgs e)
		{
			int stepNo;
			for (stepNo = 0; stepNo < NUM_STEPS; stepNo++)
			{
				if (stepData[stepNo].StepTitle == sender)
					break;
			}
			if (stepNo < NUM_STEPS)
				this.SwitchStep(stepNo);
		}
		#endregion

		#region Local methods
		/// <summary>
		/// Clamps the index, e.g. 7 becomes 4 and -2 becomes 0. Asking for the step already shown
		/// returns at once, which is why ToolBarButtonOpen_Click resets currentStep first.
		/// </summary>
		private void SwitchStep(int stepNo)
		{
			stepNo = Math.Min(Math.Max(stepNo, 0), NUM_STEPS - 1);

			if (currentStep == stepNo)
				return;

			panelCollEditor.SuspendLayout();
			yaPanelNavigator.SuspendLayout();

			if (currentStep >= 0)
			{
				// Validate commits a pending edit in the focused control before the old page loses
				// its event hooks.
				this.Validate();
				stepData[currentStep].CurrentObject = collectionEditor.SelectedItem;
				var chc = stepData[currentStep].Control as IDesignerItemHost;
				if (chc != null)
				{
					// Unhooks the old page so only the shown page receives add and selection
					// events from the main editor.
					collectionEditor.ItemAdd -= chc.OnItemAddEvent;
					collectionEditor.SelectionChange -= chc.OnSelectionChange;
				}
				stepData[currentStep].StepTitle.IsSelected = false;
			}
			// refresh all
			currentStep = stepNo;
			// The appearance step edits no collection, so the whole editor column is hidden there.
			panelCollEditor.Visible = (stepData[currentStep].StepType != typeof(AppearancePage)	);
			stepData[currentStep].StepTitle.IsSelected = true;
			yaPanelNavigator.Text = stepData[currentStep].StepTitle.Title.Text;
			// Areas use both secondary panels, legends use only the first, and the other steps use
			// neither.
			if (stepData[currentStep].StepType == typeof(ChartAreasPage))
			{
				panelSubCol2.Visible = panelSubCol1.Visible = true;
				panelSubCol1.Text = strings.bbao;
				panelSubCol2.Text = strings.bbaq;
			}
			else if (stepData[currentStep].StepType == typeof(LegendsPage))
			{
				panelSubCol1.Visible = true;
				panelSubCol2.Visible = false;
				subCollectionEditor2.ItemList = null;
				panelSubCol1.Text = strings.bbap;
			}
			else
			{
				panelSubCol2.Visible = panelSubCol1.Visible = false;
				subCollectionEditor1.ItemList = subCollectionEditor2.ItemList = null;
			}
			// Both panels start disabled; collectionEditor_SelectionChange enables them once a
			// selection exists.
			panelSubCol1.Enabled = panelSubCol2.Enabled = false;
			// A splitter is shown only when its panel is both visible and expanded.
			this.splitterSubCol2.Visible = panelSubCol2.Visible && (panelSubCol2.PanelState == PanelState.Normal);
			this.splitterSubCol1.Visible = panelSubCol1.Visible && (panelSubCol1.PanelState == PanelState.Normal);

			areasGridToolbtn.Visible = (stepData[currentStep].StepType == typeof(ChartAreasPage));
			if(areasGridToolbtn.Visible)
				areasGridToolbtn.GridLayout = new Size(graphControl.GridLayout.Columns,graphControl.GridLayout.Rows);


			panelCollEditor.ResumeLayout(true);
			yaPanelNavigator.ResumeLayout(true);

			// First visit: builds the page through its parameterless constructor and hands it the
			// main editor, this form and the clone.
			if (!stepData[currentStep].HasControl && stepData[currentStep].StepType != null)
			{
				ConstructorInfo ci = stepData[currentStep].StepType.GetConstructor(new Type[] { });
				stepData[currentStep].Control = ci.Invoke(null) as Control;
				IDesignerItemHost page = stepData[currentStep].Control as IDesignerItemHost;
				if (page != null) // automatically set references to our buddy controls
				{
					page.CollMgr = collectionEditor;
					page.Form = this;
					page.Control = graphControl;
				}
			}

			CollectionEditor curManager = collectionEditor;
			var thisChartControl = stepData[currentStep].Control as IDesignerItemHost;
			curManager.ItemAdd += thisChartControl.OnItemAddEvent;
			curManager.SelectionChange += thisChartControl.OnSelectionChange;
			// The main editor lists the clone collection that matches the step page type;
			// appearance gets no list.
			if (stepData[currentStep].StepType == typeof(ChartAreasPage))
				curManager.ItemList = graphControl.ChartAreas;
			else if (stepData[currentStep].StepType == typeof(TitlesPage))
				curManager.ItemList = graphControl.Titles;
			else if (stepData[currentStep].StepType == typeof(SeriesPage))
				curManager.ItemList = graphControl.Series; 
			else if (stepData[currentStep].StepType == typeof(LegendsPage))
				curManager.ItemList = graphControl.Legends;
			else
				curManager.ItemList = null;

			// On a first visit the first item is preselected; an empty collection leaves the
			// selection null.
			if (stepData[currentStep].CurrentObject == null && curManager.ItemList != null && curManager.ItemList.Count > 0)
				stepData[currentStep].CurrentObject = curManager.ItemList[0];

			collectionEditor.SelectedItem = stepData[currentStep].CurrentObject;

			// Shows the page first, then sets its caption from pageTypeToSectionNameMap.
			UiHelpers.ReplaceContent(this.panelStepPage, stepData[currentStep].Control);
			displaySectionTitle(stepData[currentStep].StepType);
		}

		private void areasGridToolbtn_MouseDown(object sender, MouseEventArgs e)
		{
			this.areasGridToolbtn.ShowDropDown();
		}

		/// <summary>
		/// Width becomes columns and height rows, e.g. a 3x2 selection gives 3 columns and 2 rows.
		/// </summary>
		private void areasGridToolbtn_GridSizeSelectedOK(object sender, GridSizeEventArgs2 e)
		{
			this.graphControl.GridLayout.Columns = e.Selection.Width;
			this.graphControl.GridLayout.Rows = e.Selection.Height;
		}

		/// <summary>
		/// Looks the caption up by page type, falling back to an empty string.
		/// </summary>
		private void displaySectionTitle(Type pageType)
		{
			string tmp = string.Empty;

			if (pageTypeToSectionNameMap.Contains(pageType))
				tmp = (string)pageTypeToSectionNameMap[pageType];

			panelStepPage.Text = tmp;
		}

		/// <summary>
		/// Creates the detail editor once through its parameterless constructor, stores it through
		/// the ref field and hooks it to the given secondary editor's selection event. With
		/// activate true it also shows the editor in the step panel unless that type is already
		/// shown; with false it only prepares.
		/// </summary>
		private void activateSecondaryCollection(ref Control pageControl, System.Type formType, CollectionEditor collManager, bool activate)
		{
			if (pageControl == null)
			{
				ConstructorInfo ci = formType.GetConstructor(new Type[] { });
				pageControl = ci.Invoke(null) as Control;
				IDesignerItemHost page = pageControl as IDesignerItemHost;
				if (page != null) // automatically set references to our buddy controls
				{
					page.CollMgr = collManager;
					page.Form = this;
					page.Control = graphControl;
				}
				collManager.SelectionChange += page.OnSelectionChange;
			}
			// The type comparison keeps a detail editor that is already showing from being
			// replaced by itself.
			if (activate && (panelStepPage.Controls.Count == 0 || panelStepPage.Controls[0].GetType() != formType))
			{
				UiHelpers.ReplaceContent(panelStepPage, pageControl);
				panelStepPage.Dock = DockStyle.Fill;
				displaySectionTitle(formType);
			}
		}
		#endregion

		#region ISGDesigner member

		/// <summary>
		/// The first extra parameter disables XML opening; a value that cannot be converted counts
		/// as false.
		/// </summary>
		public void Init(SharpGraph control, System.ComponentModel.Design.IDesignerHost designerHost, params object[] extraParameters)
		{
			isOpenXMLDisabled = false;
			if (extraParameters.Length > 0)
			{
				isOpenXMLDisabled = ConvertToBool(extraParameters[0]);
			}

			//XMLOpen is set to Disable on Hosting Environment
			this.toolBarButtonOpen.Enabled = !isOpenXMLDisabled;

			originalControl = control;
			// Edits go to a clone, so the original changes only when settings are copied back.
			graphControl = UiHelpers.CloneGraph(control);
			graphControl.ChartAreas.Change += ChartAreas_Changed;
			graphControl.Legends.Change += Legends_Changed;
			graphControl.SetDesignMode(true);
			SwitchStep(0);
		}

		#endregion

		#region ISGHost Member

		/// <summary>
		/// Gets or sets the active item, which will be applied to the dialog.
		/// </summary>
		public Item ActiveItem
		{
			get { return this.activeItem; }
			// Null values and items with fewer than two parents are ignored. Otherwise the last
			// two parents are removed and the item is put at the front. For parents p0..p3 this
			// leaves value, p0, p1, and the type of p1 picks the step. If a step is found, that
			// step is shown and its page gets the chain. activeItem is stored even when no step
			// matches.
			set
			{
				if (value == null) return;
				var parentItems = value.InternalGetParents();
				ArrayList parents = parentItems;
				if (parents == null || parents.Count < 2)	// decorations are not editable
					return;

				for (int i = 0; i < 2; i++)
					parents.RemoveAt(parents.Count - 1);
				parents.Insert(0, value);
				Type form = (Type)(objectTypeToPageTypeMap)[parents[parents.Count - 1].GetType()];
				int n = locatePage(form);
				if (n >= 0)		// we have such a page for that type
				{
					this.SwitchStep(n); // showing the appropriate step page
					(stepData[n].Control as IDesignerItemHost).ActivateItem(parents);
				}
				this.activeItem = value;
			}
		}
		/// <summary>
		/// Linear search over stepData by page type; returns -1 when no step uses that type.
		/// </summary>
		private int locatePage(System.Type formType)
		{
			for (int i = 0; i < stepData.Length; i++)
				if (stepData[i].StepType == formType)
					return i;
			return -1;
		}

		#endregion

		#region Event Handlers from Partial Class
		/// <summary>
		/// Null selections are ignored. A real pick shows AxisEditor on the areas step or
		/// LegendItemEditor on the legends step.
		/// </summary>
		private void subCollectionEditor1_SelectionChange(object newSelection)
		{
			if (newSelection == null)	// events may come from subform closures
				return;
			if (currentStep >= 0 && stepData[currentStep].StepType == typeof(ChartAreasPage))
				activateSecondaryCollection(ref this.axisEditor, typeof(AxisEditor), this.subCollectionEditor1, true);
			else if (currentStep >= 0 && stepData[currentStep].StepType == typeof(LegendsPage))
				activateSecondaryCollection(ref this.legendItemEditor, typeof(LegendItemEditor), this.subCollectionEditor1, true);
		}

		private void subCollectionEditor1_BeforeReorder(int index, ref bool Cancel)
		{
			// On the areas step an index whose integer value is a defined StandardAxis member
			// cannot be moved; other indices can.
			if (stepData[currentStep].StepType == typeof(ChartAreasPage) &&
				Enum.IsDefined(typeof(StandardAxis), (StandardAxis)index))
				Cancel = true;
		}

		private void subCollectionEditor1_BeforeDelete(int index, ref bool Cancel)
		{
			// The same StandardAxis test also blocks deleting those axes.
			if (stepData[currentStep].StepType == typeof(ChartAreasPage) &&
				Enum.IsDefined(typeof(StandardAxis), (StandardAxis)index))
				Cancel = true;
		}

		/// <summary>
		/// Any non-null wall range pick shows the wall range editor.
		/// </summary>
		private void subCollectionEditor2_SelectionChange(object newSelection)
		{
			if (newSelection != null)
				activateSecondaryCollection(ref this.wallRangeEditor, typeof(WallRangeEditor), this.subCollectionEditor2, true);
		}

		/// <summary>
		/// Supplies the new entry for the first secondary editor; with no active step newItem stays
		/// null.
		/// </summary>
		private void subCollectionEditor1_OnItemAddEvent(out object newItem)
		{
			newItem = null;
			if (currentStep >= 0)
				internalOnItemAddEvent(stepData[currentStep].StepType, this.subCollectionEditor1, out newItem);
		}

		private void subCollectionEditor2_OnItemAddEvent(out object newItem)
		{
			newItem = null;
			if (currentStep >= 0)
				internalOnItemAddEvent(stepData[currentStep].StepType, this.subCollectionEditor2, out newItem);
		}

		/// <summary>
		/// Builds an entry for a secondary editor. The first editor gets a LegendItem on the
		/// legends step and a CustomAxis on any other step. The second editor always gets a
		/// WallRange, whatever the step.
		/// </summary>
		private void internalOnItemAddEvent(Type baseForm, CollectionEditor collEditor, out object newItem)
		{
			if (collEditor == this.subCollectionEditor1)
			{
				if (baseForm == typeof(LegendsPage))
				{
					LegendItem item = new LegendItem();
					// The unique name built with the "Item" prefix is used as both the name and
					// the displayed text.
					item.Name = item.Text = UiHelpers.GetUniqueItemName("Item", collEditor);
					item.Style = StdLegendMarker.Bar;
					newItem = item;
					return;
				}
				// for the other cases - CustomAxis
				CustomAxis a = new CustomAxis();
				a.Name = UiHelpers.GetUniqueItemName("axis", collEditor);
				newItem = a;
				return;
			}
			WallRange w = new WallRange();
			w.Name = UiHelpers.GetUniqueItemName("wallRange", collEditor);
			w.Visible = true;
			w.Border.Line =
				new global::GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black, global::GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None);
			w.Backdrop =
				new global::GrapeCity.QuaveRen.Chart.Graphics.Backdrop(Color.LightGray);
			// The new wall range is tied to the first axis of the selected area; with no area
			// selected the primary axis is left unset.
			ChartArea currentCA = this.collectionEditor.SelectedItem as ChartArea;
			if (currentCA != null)
				w.PrimaryAxis = currentCA.Axes[0];
			newItem = w;
		}

		/// <summary>
		/// Loads XML into the clone through its command, then rebuilds the dialog from step 0.
		/// </summary>
		private void ToolBarButtonOpen_Click(object sender, EventArgs e)
		{
			this.graphControl.DoCommand(UICommand.OpenXml);
			// SwitchStep returns early when asked for the step already shown, so the shown page is
			// unhooked, the stored selections are cleared and the index is reset first to force a
			// full rebuild of the first step after the XML load replaced the chart's collections.
			// Without it, reopening on step 0 would keep the old item lists and the old selected object.
			if (this.currentStep >= 0)
			{
				var shown = stepData[currentStep].Control as IDesignerItemHost;
				if (shown != null)
				{
					collectionEditor.ItemAdd -= shown.OnItemAddEvent;
					collectionEditor.SelectionChange -= shown.OnSelectionChange;
				}
				stepData[currentStep].StepTitle.IsSelected = false;
			}
			foreach (WizardStepData s in stepData)
				s.CurrentObject = null;
			this.currentStep = -1; //to prevent SwitchStep returning due to currentStep == stepNo
			this.SwitchStep(0);//Back to the First tab of Wizard
		}

		private void ToolBarButtonSave_Click(object sender, EventArgs e)
		{
			// Saves the clone, so edits not yet applied to the original are included.
			this.graphControl.DoCommand(UICommand.SaveXml);
		}
		/// <summary>
		/// Also the form's AcceptButton, so Enter validates the focused control instead of
		/// finishing.
		/// </summary>
		private void buttonValidate_Click(object sender, EventArgs e)
		{
			Validate();
		}
		#endregion

		/// <summary>
		/// Example: "true" and 1 give true, while "yes" throws a FormatException and is returned as
		/// false.
		/// </summary>
		private bool ConvertToBool(object value)
		{
			try
			{
				return Convert.ToBoolean(value);
			}
			catch(Exception)
			{
				//Don't throw exception that terminates the design session.
				return false;
			}
		}
	}

	
}
