/*
 * A dialog for editing a chart. It works on a clone of the chart it is given and copies the clone
 * back onto the original on OK or Apply. Init makes the clone and opens step 0. Clicking a
 * navigator button calls SwitchStep, which stores the current selection, unhooks the old page,
 * builds a new page by reflection, points the main collection editor at the matching chart
 * collection and shows the page. In the chart-area and legend steps, two sub-collection editors
 * list the axes, wall ranges or legend items of the selected item. Their detail editors are
 * created on first use and shown in the same details panel. ActiveItem jumps to the step that owns
 * an item by walking the item's parent chain.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Designer;
#region using
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Pages;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
#endregion

internal sealed class ChartDesignerForm : Form, ISGDesigner
{
  /// <summary>
  /// Pairs a navigator button with the page type it opens. It also keeps the selection the step had
  /// when it was left, so coming back to a step reselects that item.
  /// </summary>
  internal class WizardStepData : StepDataBase
  {
    public WizardStepButton StepTitle { get; }
    /// <summary>
    /// Set by SwitchStep when the step is left. When it is still null on entry, SwitchStep selects
    /// the first item of the collection instead.
    /// </summary>
    public object CurrentObject { get; set; }

    public WizardStepData(WizardStepButton stepTitleCtl, Type formType, bool isPreviewAvailable, string title)
      : base(null, formType, isPreviewAvailable, title)
    {
      StepTitle = stepTitleCtl;
      CurrentObject = null;
    }
  }

  private Panel panelButtons;
  private FlatButton buttonFinish;
  private FlatButton buttonCancel;
  private Panel panelStepAndPreview;
  private FlatButton buttonApply;
  private Panel panelNavOuter;
  private YaPanel panelSubCol1;
  private YaPanel panelSubCol2;
  private Panel panelCollEditor;
  private Splitter splitterSubCol2;
  private Splitter splitterSubCol1;
  private YaPanel panelStepPage;
  private CollectionEditor collectionEditor;
  private CollectionEditor subCollectionEditor1;
  private CollectionEditor subCollectionEditor2;
  private YaPanel yaPanelNavigator;
  private WizardStepButton stepTitleAppearance;
  private WizardStepButton stepTitleLegends;
  private WizardStepButton stepTitleSeries;
  private WizardStepButton stepTitleTitles;
  private WizardStepButton stepTitleAreas;
  private ToolStrip toolBarCmds;
  private ToolStripButton toolBarButtonOpen;
  private ToolStripButton toolBarButtonSave;
  private ImageList imageListCmds;
  private ToolStripSeparator toolBarButton1;
  private ToolStripSeparator toolBarButton2;
  private Button buttonValidate;
  private IContainer components;

  /// <summary>
  /// Must equal the length of stepData, which has five entries; the loops index stepData by this
  /// count.
  /// </summary>
  private const int NUM_STEPS = 5;

  /// <summary>
  /// Maps a top-level chart item type to the page that edits it; only ActiveItem reads it, to find
  /// the step to open.
  /// </summary>
  private Hashtable objectTypeToPageTypeMap;
  /// <summary>
  /// Header text for the details panel, looked up by displaySectionTitle; it also covers the
  /// sub-collection editors, which have no step of their own.
  /// </summary>
  private Hashtable pageTypeToSectionNameMap;
  private GridLayoutToolBtn areasGridToolbtn;

  private WizardStepData[] stepData;
  /// <summary>
  /// -1 means no step has been shown yet; the handlers check for this before they index stepData.
  /// </summary>
  private int currentStep = -1;

  private SharpGraph graphControl;      // A copy of the client ChartControl
  private SharpGraph originalControl;  // The original client ChartControl

  private Item activeItem;  // The ActiveItem property of SGDesigner

  /// <summary>
  /// These three are created on first use by activateSecondaryCollection, reused for every later
  /// selection and released in Dispose.
  /// </summary>
  private Control axisEditor;        // An AxisEditor instance or null
  private Control wallRangeEditor;  // A WallRangeEditor instance or null
  private Control legendItemEditor;  // A LegendItemEditor instance or null

  /// <summary>
  /// Taken from Init's first extra parameter; when true, the Open toolbar button is disabled.
  /// </summary>
  private bool isOpenXMLDisabled;

  /// <summary>
  /// Registers the resource type once, before any instance reads the localized strings.
  /// </summary>
  static ChartDesignerForm()
  {
    ResourceBinder.Initialize(typeof(strings));
  }
  /// <summary>
  /// InitializeComponent must run first, because every later line uses controls it creates.
  /// </summary>
  public ChartDesignerForm()
  {
    InitializeComponent();

    Font = DefaultFontFactory.DefaultWinFormsFont;
    LocalizeComponent();

    // Set page titles
    stepTitleAreas.Title.Text = strings.DfChartAreasTitle;
    // These overwrite the titles set in InitializeComponent with the same strings, after
    // LocalizeComponent has run.
    stepTitleTitles.Title.Text = strings.DfTitlesTitle;
    stepTitleSeries.Title.Text = strings.DfSeriesTitle;
    stepTitleLegends.Title.Text = strings.DfLegendsTitle;
    stepTitleAppearance.Title.Text = strings.DfAppearanceTitle;

    objectTypeToPageTypeMap = new Hashtable();
    objectTypeToPageTypeMap[typeof(ChartArea)] = typeof(ChartAreasPage);
    objectTypeToPageTypeMap[typeof(Title)] = typeof(TitlesPage);
    objectTypeToPageTypeMap[typeof(Series)] = typeof(SeriesPage);
    objectTypeToPageTypeMap[typeof(Legend)] = typeof(LegendsPage);

    pageTypeToSectionNameMap = new Hashtable();
    pageTypeToSectionNameMap[typeof(ChartAreasPage)] = strings.DfChartAreasSectionTitle;
    pageTypeToSectionNameMap[typeof(TitlesPage)] = strings.DfTitlesSectionTitle;
    pageTypeToSectionNameMap[typeof(SeriesPage)] = strings.DfSeriesSectionTitle;
    pageTypeToSectionNameMap[typeof(LegendsPage)] = strings.DfLegendsSectionTitle;
    pageTypeToSectionNameMap[typeof(AxisEditor)] = strings.DfAxesTitle;
    pageTypeToSectionNameMap[typeof(WallRangeEditor)] = strings.DfWallRangesTitle;
    pageTypeToSectionNameMap[typeof(AppearancePage)] = strings.DfAppearanceSectionTitle;
    pageTypeToSectionNameMap[typeof(LegendItemEditor)] = strings.DfLegendItemsTitle;

    // Every step button is given the height of the chart-areas button.
    int stepHeight = stepTitleAreas.Height;
    // The order of this array fixes the step indexes: 0 chart areas, 1 titles, 2 series, 3
    // legends, 4 appearance. Init opens index 0, and locatePage returns these indexes.
    stepData = new WizardStepData[] {
      new WizardStepData(stepTitleAreas,
      typeof(ChartAreasPage), false, string.Empty),
      new WizardStepData(stepTitleTitles,
      typeof(TitlesPage), false, string.Empty),
      new WizardStepData(stepTitleSeries,
      typeof(SeriesPage), false, string.Empty),
      new WizardStepData(stepTitleLegends,
      typeof(LegendsPage), false, string.Empty),
      new WizardStepData(stepTitleAppearance,
      typeof(AppearancePage), false, string.Empty)
    };

    foreach (WizardStepData step in stepData)
      step.StepTitle.Height = stepHeight;

    // Install event handlers
    collectionEditor.SelectionChange += new CollectionEditor.SelectionChangeEvent(collectionEditor_SelectionChange);
    subCollectionEditor1.SelectionChange += new CollectionEditor.SelectionChangeEvent(subCollectionEditor1_SelectionChange);
    subCollectionEditor2.SelectionChange += new CollectionEditor.SelectionChangeEvent(subCollectionEditor2_SelectionChange);

    // New items in the sub-collections are built here, not by the step page;
    // internalOnItemAddEvent chooses the item type.
    subCollectionEditor1.ItemAdd += new CollectionEditor.ItemAddEvent(subCollectionEditor1_OnItemAddEvent);
    subCollectionEditor2.ItemAdd += new CollectionEditor.ItemAddEvent(subCollectionEditor2_OnItemAddEvent);

    // Only the first sub-collection gets these guards; in the chart-areas step they stop
    // reordering or deleting indexes that match StandardAxis values.
    subCollectionEditor1.BeforeReorder += new CollectionEditor.BeforeActionEvent(subCollectionEditor1_BeforeReorder);
    subCollectionEditor1.BeforeDelete += new CollectionEditor.BeforeActionEvent(subCollectionEditor1_BeforeDelete);

    // Collapsing both panels at the start means the lazy editors are not built until the user
    // expands a panel. The editor column stays hidden until SwitchStep shows it.
    panelSubCol1.PanelState = panelSubCol2.PanelState = PanelState.Collapsed;
    panelCollEditor.Visible = false;

    // Replaces the gradient colours set in InitializeComponent with those of the current colour
    // scheme.
    panelStepPage.EndColor = yaPanelNavigator.EndColor = ColorScheme.CurrentEndColor;
    panelStepPage.StartColor = yaPanelNavigator.StartColor = ColorScheme.CurrentStartColor;
    panelCollEditor.BackColor = ColorScheme.NormalEndColor;
    yaPanelNavigator.BorderColor = panelStepPage.BorderColor = Color.FromArgb(0, 45, 150);

    // Create a grid panel toolbutton in the collectionEditor toolbar
    areasGridToolbtn = new GridLayoutToolBtn();
    // Starts at 1 by 1; SwitchStep reloads the real grid size from the clone each time the
    // chart-areas step opens.
    areasGridToolbtn.GridLayout = new Size(1, 1);
    areasGridToolbtn.Text = strings.DfGridLayoutButton;
    collectionEditor.Toolbar.Items.Add(areasGridToolbtn);
    areasGridToolbtn.Visible = false; // Initially invisible, this button should only be shown under the ChartAreasPage step
    // A mouse press opens the size picker; confirming a size writes it to the clone's grid layout.
    areasGridToolbtn.MouseDown += new System.Windows.Forms.MouseEventHandler(areasGridToolbtn_MouseDown);
    areasGridToolbtn.GridSizeSelectedOK += new GridSizeSelectedHandler(areasGridToolbtn_GridSizeSelectedOK);
  }

  /// <summary>
  /// Fills in the localized captions. The navigator text set here is replaced by the step title
  /// once SwitchStep runs.
  /// </summary>
  private void LocalizeComponent()
  {
    buttonValidate.Text = strings.DfBtnValidateText;
    buttonFinish.Text = strings.DfBtnOk;
    buttonCancel.Text = strings.DfBtnCancel;
    buttonApply.Text = strings.DfBtnApply;

    this.Text = strings.DfFormTitle;

    panelStepPage.Text = strings.DfStepPageTitle;

    panelSubCol1.Text = strings.DfSubcollectionTitle1;
    panelSubCol2.Text = strings.DfSubcollectionTitle2;

    yaPanelNavigator.Text = strings.DfNavigatorTitle;
    stepTitleAreas.Text = strings.DfNavChartAreasText;
    stepTitleTitles.Text = strings.DfNavTitlesText;
    stepTitleSeries.Text = strings.DfNavSeriesText;
    stepTitleLegends.Text = strings.DfNavLegendsText;
    stepTitleAppearance.Text = strings.DfNavAppearanceText;

    toolBarButtonOpen.ToolTipText = strings.DfButtonToolTip_Open;
    toolBarButtonSave.ToolTipText = strings.DfButtonToolTip_Save;
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    // Besides the container components, this releases the step pages, the lazily built sub-editors
    // and the three collection editors.
    if (disposing)
    {
      if (components != null)
      {
        components.Dispose();
      }

      // Each step holds at most one page, built on its last visit; steps never visited hold null
      // and are skipped.
      foreach (WizardStepData sd in stepData)
      {
        if (sd.CollectionDetailsManager != null)
        {
          sd.CollectionDetailsManager.Dispose();
        }
      }

      if (axisEditor != null)
      {
        axisEditor.Dispose();
      }
      if (wallRangeEditor != null)
      {
        wallRangeEditor.Dispose();
      }
      if (legendItemEditor != null)
      {
        legendItemEditor.Dispose();
      }

      collectionEditor.Dispose();
      subCollectionEditor1.Dispose();
      subCollectionEditor2.Dispose();
    }

    base.Dispose(disposing);
  }

  /// <summary>
  /// Builds the control tree: a button bar with the toolbar, a navigator with the five step buttons
  /// and the collection-editor column with two collapsible sub-panels, and the details panel. Most
  /// sizes and positions come from resources. Cancel sets DialogResult.Cancel and skips validation,
  /// so closing with it leaves the original chart untouched. The Validate button is the
  /// AcceptButton, so Enter validates the edit instead of finishing.
  /// </summary>
  private void InitializeComponent()
  {
    components = new Container();
    ComponentResourceManager resources = new ComponentResourceManager(typeof(ChartDesignerForm));
    panelButtons = new Panel();
    buttonValidate = new Button();
    toolBarCmds = new ToolStrip();
    imageListCmds = new ImageList(components);
    toolBarButton1 = new ToolStripSeparator();
    toolBarButtonOpen = new ToolStripButton();
    toolBarButtonSave = new ToolStripButton();
    toolBarButton2 = new ToolStripSeparator();
    buttonFinish = new FlatButton();
    buttonCancel = new FlatButton();
    buttonApply = new FlatButton();
    panelStepPage = new YaPanel();
    panelCollEditor = new Panel();
    collectionEditor = new CollectionEditor();
    splitterSubCol1 = new Splitter();
    panelSubCol1 = new YaPanel();
    subCollectionEditor1 = new CollectionEditor();
    splitterSubCol2 = new Splitter();
    panelSubCol2 = new YaPanel();
    subCollectionEditor2 = new CollectionEditor();
    panelStepAndPreview = new Panel();
    panelNavOuter = new Panel();
    yaPanelNavigator = new YaPanel();
    stepTitleAreas = new WizardStepButton();
    stepTitleTitles = new WizardStepButton();
    stepTitleSeries = new WizardStepButton();
    stepTitleLegends = new WizardStepButton();
    stepTitleAppearance = new WizardStepButton();
    panelButtons.SuspendLayout();
    toolBarCmds.SuspendLayout();
    panelCollEditor.SuspendLayout();
    panelSubCol1.SuspendLayout();
    panelSubCol2.SuspendLayout();
    panelStepAndPreview.SuspendLayout();
    panelNavOuter.SuspendLayout();
    yaPanelNavigator.SuspendLayout();
    SuspendLayout();
    // 
    // panelButtons
    // 
    panelButtons.Controls.Add(buttonValidate);
    panelButtons.Controls.Add(toolBarCmds);
    panelButtons.Controls.Add(buttonFinish);
    panelButtons.Controls.Add(buttonCancel);
    panelButtons.Controls.Add(buttonApply);
    resources.ApplyResources(panelButtons, "panelButtons");
    panelButtons.Name = "panelButtons";
    // 
    // buttonValidate
    // 
    resources.ApplyResources(buttonValidate, "buttonValidate");
    buttonValidate.Name = "buttonValidate";
    buttonValidate.Click += new EventHandler(buttonValidate_Click);
    // 
    // toolBarCmds
    // 
    resources.ApplyResources(toolBarCmds, "toolBarCmds");
    toolBarCmds.ImageList = imageListCmds;
    toolBarCmds.Items.AddRange(new ToolStripItem[] { toolBarButton1, toolBarButtonOpen, toolBarButtonSave, toolBarButton2 });
    toolBarCmds.Name = "toolBarCmds";
    toolBarCmds.TabStop = true;
    // 
    // imageListCmds
    // 
    imageListCmds.ImageStream = (ImageListStreamer)resources.GetObject("imageListCmds.ImageStream");
    imageListCmds.TransparentColor = Color.Transparent;
    imageListCmds.Images.SetKeyName(0, "");
    imageListCmds.Images.SetKeyName(1, "");
    // 
    // toolBarButton1
    // 
    toolBarButton1.Name = "toolBarButton1";
    resources.ApplyResources(toolBarButton1, "toolBarButton1");
    // 
    // toolBarButtonOpen
    // 
    resources.ApplyResources(toolBarButtonOpen, "toolBarButtonOpen");
    toolBarButtonOpen.Name = "toolBarButtonOpen";
    toolBarButtonOpen.Click += new EventHandler(ToolBarButtonOpen_Click);
    // 
    // toolBarButtonSave
    // 
    resources.ApplyResources(toolBarButtonSave, "toolBarButtonSave");
    toolBarButtonSave.Name = "toolBarButtonSave";
    toolBarButtonSave.Click += new EventHandler(ToolBarButtonSave_Click);
    // 
    // toolBarButton2
    // 
    toolBarButton2.Name = "toolBarButton2";
    resources.ApplyResources(toolBarButton2, "toolBarButton2");
    // 
    // buttonFinish
    // 
    resources.ApplyResources(buttonFinish, "buttonFinish");
    buttonFinish.Name = "buttonFinish";
    buttonFinish.Click += new EventHandler(buttonFinish_Click);
    // 
    // buttonCancel
    // 
    resources.ApplyResources(buttonCancel, "buttonCancel");
    buttonCancel.CausesValidation = false;
    buttonCancel.DialogResult = DialogResult.Cancel;
    buttonCancel.Name = "buttonCancel";
    // 
    // buttonApply
    // 
    resources.ApplyResources(buttonApply, "buttonApply");
    buttonApply.Name = "buttonApply";
    buttonApply.Click += new EventHandler(buttonApply_Click);
    // 
    // panelStepPage
    // 
    panelStepPage.BackColor = Color.AliceBlue;
    panelStepPage.BorderColor = Color.FromArgb(0, 45, 150);
    panelStepPage.BorderStyle = BorderStyle.FixedSingle;
    panelStepPage.BorderWidth = 1;
    resources.ApplyResources(panelStepPage, "panelStepPage");
    panelStepPage.EndColor = Color.FromArgb(125, 165, 224);
    panelStepPage.Expandable = false;
    panelStepPage.GradientMode = LinearGradientMode.Vertical;
    panelStepPage.Name = "panelStepPage";
    panelStepPage.PanelState = PanelState.Expanded;
    panelStepPage.StartColor = Color.FromArgb(202, 225, 252);
    panelStepPage.TabStop = false;
    panelStepPage.TitleColor = Color.White;
    panelStepPage.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(11f, FontStyle.Bold);
    panelStepPage.TitleHeight = 23;
    // 
    // panelCollEditor
    // 
    panelCollEditor.BackColor = Color.Red;
    panelCollEditor.Controls.Add(collectionEditor);
    panelCollEditor.Controls.Add(splitterSubCol1);
    panelCollEditor.Controls.Add(panelSubCol1);
    panelCollEditor.Controls.Add(splitterSubCol2);
    panelCollEditor.Controls.Add(panelSubCol2);
    resources.ApplyResources(panelCollEditor, "panelCollEditor");
    panelCollEditor.Name = "panelCollEditor";
    // 
    // collectionEditor
    // 
    collectionEditor.BackColor = SystemColors.Control;
    resources.ApplyResources(collectionEditor, "collectionEditor");
    collectionEditor.ItemList = null;
    collectionEditor.Name = "collectionEditor";
    collectionEditor.SelectedItem = null;
    // 
    // splitterSubCol1
    // 
    resources.ApplyResources(splitterSubCol1, "splitterSubCol1");
    splitterSubCol1.Name = "splitterSubCol1";
    splitterSubCol1.TabStop = false;
    // 
    // panelSubCol1
    // 
    panelSubCol1.BackColor = Color.AliceBlue;
    panelSubCol1.BorderColor = Color.FromArgb(0, 45, 150);
    panelSubCol1.BorderStyle = BorderStyle.None;
    panelSubCol1.BorderWidth = 1;
    panelSubCol1.Controls.Add(subCollectionEditor1);
    resources.ApplyResources(panelSubCol1, "panelSubCol1");
    panelSubCol1.EndColor = Color.FromArgb(125, 165, 224);
    panelSubCol1.Expandable = true;
    panelSubCol1.GradientMode = LinearGradientMode.Vertical;
    panelSubCol1.Name = "panelSubCol1";
    panelSubCol1.PanelState = PanelState.Expanded;
    panelSubCol1.StartColor = Color.FromArgb(202, 225, 252);
    panelSubCol1.TabStop = false;
    panelSubCol1.TitleColor = SystemColors.ActiveCaptionText;
    panelSubCol1.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Bold);
    panelSubCol1.PanelStateChanged += new PanelStateChangedHandler(panelSubCol1_PanelStateChanged);
    // 
    // subCollectionEditor1
    // 
    subCollectionEditor1.BackColor = SystemColors.Control;
    resources.ApplyResources(subCollectionEditor1, "subCollectionEditor1");
    subCollectionEditor1.ItemList = null;
    subCollectionEditor1.Name = "subCollectionEditor1";
    subCollectionEditor1.SelectedItem = null;
    // 
    // splitterSubCol2
    // 
    resources.ApplyResources(splitterSubCol2, "splitterSubCol2");
    splitterSubCol2.Name = "splitterSubCol2";
    splitterSubCol2.TabStop = false;
    // 
    // panelSubCol2
    // 
    panelSubCol2.BackColor = Color.AliceBlue;
    panelSubCol2.BorderColor = Color.FromArgb(0, 45, 150);
    panelSubCol2.BorderStyle = BorderStyle.None;
    panelSubCol2.BorderWidth = 1;
    panelSubCol2.Controls.Add(subCollectionEditor2);
    resources.ApplyResources(panelSubCol2, "panelSubCol2");
    panelSubCol2.EndColor = Color.FromArgb(125, 165, 224);
    panelSubCol2.Expandable = true;
    panelSubCol2.GradientMode = LinearGradientMode.Vertical;
    panelSubCol2.Name = "panelSubCol2";
    panelSubCol2.PanelState = PanelState.Expanded;
    panelSubCol2.StartColor = Color.FromArgb(202, 225, 252);
    panelSubCol2.TabStop = false;
    panelSubCol2.TitleColor = SystemColors.ActiveCaptionText;
    panelSubCol2.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Bold);
    panelSubCol2.PanelStateChanged += new PanelStateChangedHandler(panelSubCol2_PanelStateChanged);
    // 
    // subCollectionEditor2
    // 
    subCollectionEditor2.BackColor = SystemColors.Control;
    resources.ApplyResources(subCollectionEditor2, "subCollectionEditor2");
    subCollectionEditor2.ItemList = null;
    subCollectionEditor2.Name = "subCollectionEditor2";
    subCollectionEditor2.SelectedItem = null;
    // 
    // panelStepAndPreview
    // 
    panelStepAndPreview.Controls.Add(panelStepPage);
    resources.ApplyResources(panelStepAndPreview, "panelStepAndPreview");
    panelStepAndPreview.Name = "panelStepAndPreview";
    // 
    // panelNavOuter
    // 
    resources.ApplyResources(panelNavOuter, "panelNavOuter");
    panelNavOuter.BackColor = Color.AliceBlue;
    panelNavOuter.Controls.Add(yaPanelNavigator);
    panelNavOuter.Name = "panelNavOuter";
    // 
    // yaPanelNavigator
    // 
    yaPanelNavigator.BackColor = Color.AliceBlue;
    yaPanelNavigator.BorderColor = Color.FromArgb(0, 45, 150);
    yaPanelNavigator.BorderStyle = BorderStyle.FixedSingle;
    yaPanelNavigator.BorderWidth = 1;
    yaPanelNavigator.Controls.Add(panelCollEditor);
    yaPanelNavigator.Controls.Add(stepTitleAreas);
    yaPanelNavigator.Controls.Add(stepTitleTitles);
    yaPanelNavigator.Controls.Add(stepTitleSeries);
    yaPanelNavigator.Controls.Add(stepTitleLegends);
    yaPanelNavigator.Controls.Add(stepTitleAppearance);
    resources.ApplyResources(yaPanelNavigator, "yaPanelNavigator");
    yaPanelNavigator.EndColor = Color.FromArgb(125, 165, 224);
    yaPanelNavigator.Expandable = false;
    yaPanelNavigator.GradientMode = LinearGradientMode.Vertical;
    yaPanelNavigator.Name = "yaPanelNavigator";
    yaPanelNavigator.PanelState = PanelState.Expanded;
    yaPanelNavigator.StartColor = Color.FromArgb(202, 225, 252);
    yaPanelNavigator.TabStop = false;
    yaPanelNavigator.TitleColor = SystemColors.ActiveCaptionText;
    yaPanelNavigator.TitleFont = DefaultFontFactory.GetDefaultWinFormsFont(11f, FontStyle.Bold);
    yaPanelNavigator.TitleHeight = 23;
    // 
    // stepTitleAreas
    // 
    stepTitleAreas.BackColor = Color.DarkBlue;
    stepTitleAreas.BackColor2 = Color.White;
    stepTitleAreas.BorderColor = Color.Black;
    stepTitleAreas.BordersSet = BordersSet.Top;
    stepTitleAreas.Cursor = Cursors.Hand;
    resources.ApplyResources(stepTitleAreas, "stepTitleAreas");
    stepTitleAreas.ForeColor = Color.Black;
    stepTitleAreas.Image = (Image)resources.GetObject("stepTitleAreas.Image");
    stepTitleAreas.Name = "stepTitleAreas";
    stepTitleAreas.SubTitle = new StepTitle("", Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Regular));
    stepTitleAreas.Title = new StepTitle(strings.DfChartAreasTitle, Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Bold));
    stepTitleAreas.Click += new EventHandler(stepTitle_Click);
    // 
    // stepTitleTitles
    // 
    stepTitleTitles.BackColor = Color.CornflowerBlue;
    stepTitleTitles.BackColor2 = Color.White;
    stepTitleTitles.BorderColor = Color.Black;
    stepTitleTitles.BordersSet = BordersSet.Top;
    stepTitleTitles.Cursor = Cursors.Hand;
    resources.ApplyResources(stepTitleTitles, "stepTitleTitles");
    stepTitleTitles.ForeColor = Color.Black;
    stepTitleTitles.Image = (Image)resources.GetObject("stepTitleTitles.Image");
    stepTitleTitles.Name = "stepTitleTitles";
    stepTitleTitles.SubTitle = new StepTitle("", Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Regular));
    stepTitleTitles.Title = new StepTitle(strings.DfTitlesTitle, Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Bold));
    stepTitleTitles.Click += new EventHandler(stepTitle_Click);
    // 
    // stepTitleSeries
    // 
    stepTitleSeries.BackColor = Color.CornflowerBlue;
    stepTitleSeries.BackColor2 = Color.White;
    stepTitleSeries.BorderColor = Color.Black;
    stepTitleSeries.BordersSet = BordersSet.Top;
    stepTitleSeries.Cursor = Cursors.Hand;
    resources.ApplyResources(stepTitleSeries, "stepTitleSeries");
    stepTitleSeries.ForeColor = Color.Black;
    stepTitleSeries.Image = (Image)resources.GetObject("stepTitleSeries.Image");
    stepTitleSeries.Name = "stepTitleSeries";
    stepTitleSeries.SubTitle = new StepTitle("", Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Regular));
    stepTitleSeries.Title = new StepTitle(strings.DfSeriesTitle, Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Bold));
    stepTitleSeries.Click += new EventHandler(stepTitle_Click);
    // 
    // stepTitleLegends
    // 
    stepTitleLegends.BackColor = Color.CornflowerBlue;
    stepTitleLegends.BackColor2 = Color.White;
    stepTitleLegends.BorderColor = Color.Black;
    stepTitleLegends.BordersSet = BordersSet.Top;
    stepTitleLegends.Cursor = Cursors.Hand;
    resources.ApplyResources(stepTitleLegends, "stepTitleLegends");
    stepTitleLegends.ForeColor = Color.Black;
    stepTitleLegends.Image = (Image)resources.GetObject("stepTitleLegends.Image");
    stepTitleLegends.Name = "stepTitleLegends";
    stepTitleLegends.SubTitle = new StepTitle("", Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Regular));
    stepTitleLegends.Title = new StepTitle(strings.DfLegendsTitle, Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Bold));
    stepTitleLegends.Click += new EventHandler(stepTitle_Click);
    // 
    // stepTitleAppearance
    // 
    stepTitleAppearance.BackColor = Color.CornflowerBlue;
    stepTitleAppearance.BackColor2 = Color.White;
    stepTitleAppearance.BorderColor = Color.Black;
    stepTitleAppearance.BordersSet = BordersSet.Top;
    stepTitleAppearance.Cursor = Cursors.Hand;
    resources.ApplyResources(stepTitleAppearance, "stepTitleAppearance");
    stepTitleAppearance.ForeColor = Color.Black;
    stepTitleAppearance.Image = (Image)resources.GetObject("stepTitleAppearance.Image");
    stepTitleAppearance.Name = "stepTitleAppearance";
    stepTitleAppearance.SubTitle = new StepTitle("", Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Regular));
    stepTitleAppearance.Title = new StepTitle(strings.DfAppearanceTitle, Color.Black, DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Bold));
    stepTitleAppearance.Click += new EventHandler(stepTitle_Click);
    // 
    // ChartDesignerForm
    // 
    AcceptButton = buttonValidate;
    resources.ApplyResources(this, "$this");
    AutoScaleMode = AutoScaleMode.Dpi;
    BackColor = Color.AliceBlue;
    CancelButton = buttonCancel;
    Controls.Add(panelStepAndPreview);
    Controls.Add(panelNavOuter);
    Controls.Add(panelButtons);
    ForeColor = Color.Black;
    Name = "ChartDesignerForm";
    panelButtons.ResumeLayout(false);
    toolBarCmds.ResumeLayout(false);
    toolBarCmds.PerformLayout();
    panelCollEditor.ResumeLayout(false);
    panelSubCol1.ResumeLayout(false);
    panelSubCol2.ResumeLayout(false);
    panelStepAndPreview.ResumeLayout(false);
    panelNavOuter.ResumeLayout(false);
    yaPanelNavigator.ResumeLayout(false);
    ResumeLayout(false);
  }

  /// <summary>
  /// Hooked to the clone's ChartAreas in Init. It tells every page already built, not only the one
  /// shown, that the areas collection changed; steps with no page yet are skipped.
  /// </summary>
  void ChartAreas_Changed(object sender, EventArgs e)
  {
    for (int i = 0; i < NUM_STEPS; i++)
    {
      IDesignerPage commands = stepData[i].CollectionDetailsManager as IDesignerPage;
      if (commands != null)
      {
        commands.OnCollectionChange(CollectionType.ChartAreas);
      }
    }
  }

  /// <summary>
  /// The same as ChartAreas_Changed, for the clone's Legends collection.
  /// </summary>
  void Legends_Changed(object sender, EventArgs e)
  {
    for (int i = 0; i < NUM_STEPS; i++)
    {
      IDesignerPage commands = stepData[i].CollectionDetailsManager as IDesignerPage;
      if (commands != null)
      {
        commands.OnCollectionChange(CollectionType.Legends);
      }
    }
  }

  /// <summary>
  /// Copies the clone onto the original and closes; no DialogResult is set here.
  /// </summary>
  private void buttonFinish_Click(object sender, EventArgs e)
  {
    ChartUtilities.CopyGraph(graphControl, originalControl);

    Close();
  }

  /// <summary>
  /// Copies without closing; editing carries on in the same clone, so a later Apply copies again.
  /// </summary>
  private void buttonApply_Click(object sender, EventArgs e)
  {
    ChartUtilities.CopyGraph(graphControl, originalControl);
  }

  /// <summary>
  /// Expanding this panel in the chart-areas or legends step builds the axis or legend-item editor
  /// without showing it, which hooks its OnSelectionChange to subCollectionEditor1. Once built,
  /// both editors stay subscribed to that sub-editor.
  /// </summary>
  private void panelSubCol1_PanelStateChanged(object sender, PanelStateChangedEventArgs e)
  {
    splitterSubCol1.Visible = e.CurrentState == PanelState.Expanded;

    switch (e.CurrentState)
    {
      case PanelState.Expanded:
        if (currentStep >= 0)
        {
          if (axisEditor == null && stepData[currentStep].CollectionFormType == typeof(ChartAreasPage))
          {
            activateSecondaryCollection(ref axisEditor, typeof(AxisEditor), subCollectionEditor1, false);
          }
          else if (legendItemEditor == null && stepData[currentStep].CollectionFormType == typeof(LegendsPage))
          {
            activateSecondaryCollection(ref legendItemEditor, typeof(LegendItemEditor), subCollectionEditor1, false);
          }
        }
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Builds the wall-range editor on first expand and shows nothing; this panel is only made
  /// visible in the chart-areas step.
  /// </summary>
  private void panelSubCol2_PanelStateChanged(object sender, PanelStateChangedEventArgs e)
  {
    splitterSubCol2.Visible = e.CurrentState == PanelState.Expanded;

    switch (e.CurrentState)
    {
      case PanelState.Expanded:
        if (wallRangeEditor == null)
        {
          activateSecondaryCollection(ref wallRangeEditor, typeof(WallRangeEditor), subCollectionEditor2, false);
        }
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Keeps the sub-collection editors in step with the main selection. A null selection empties the
  /// lists and disables the panels.
  /// </summary>
  private void collectionEditor_SelectionChange(object newSelection)
  {
    if (currentStep >= 0 && stepData[currentStep].CollectionFormType == typeof(ChartAreasPage))
    {
      ChartArea chArea = newSelection as ChartArea;
      subCollectionEditor1.ItemList = chArea?.Axes;
      subCollectionEditor2.ItemList = chArea?.WallRanges;

      // If an axis or wall-range editor fills the details panel and another area is picked, the
      // area page is put back so it does not go on showing an item of the previous area.
      if (panelStepPage.Controls.Count > 0 && panelStepPage.Controls[0].GetType() != typeof(ChartAreasPage))
      {
        ChartUtilities.ReplaceChildControl(panelStepPage, stepData[currentStep].CollectionDetailsManager);
        displaySectionTitle(stepData[currentStep].CollectionFormType);
      }

      panelSubCol1.Enabled = panelSubCol2.Enabled = chArea != null;

      return;
    }

    if (currentStep >= 0 && stepData[currentStep].CollectionFormType == typeof(LegendsPage))
    {
      Legend legend = newSelection as Legend;
      subCollectionEditor1.ItemList = legend?.LegendItems;
      subCollectionEditor2.ItemList = null;

      if (panelStepPage.Controls.Count > 0 && panelStepPage.Controls[0].GetType() != typeof(LegendsPage))
      {
        ChartUtilities.ReplaceChildControl(panelStepPage, stepData[currentStep].CollectionDetailsManager);
        displaySectionTitle(stepData[currentStep].CollectionFormType);
      }

      panelSubCol1.Enabled = legend != null;

      return;
    }

    // Titles, series and appearance have no sub-collections, so both lists are cleared.
    subCollectionEditor2.ItemList = subCollectionEditor1.ItemList = null;
  }

  /// <summary>
  /// Finds the index of the clicked button; a sender that matches no step is ignored.
  /// </summary>
  private void stepTitle_Click(object sender, EventArgs e)
  {
    int i;
    for (i = 0; i < NUM_STEPS; i++)
    {
      if (stepData[i].StepTitle == sender)
        break;
    }

    if (i < NUM_STEPS)
      SwitchStep(i);
  }

  private void SwitchStep(int stepNo)
  {
    // Clamps the index into range, for example 7 becomes 4 and -1 becomes 0.
    stepNo = Math.Min(Math.Max(stepNo, 0), NUM_STEPS - 1);

    // Calling this for the step already shown does nothing, so rebuilding a step needs currentStep
    // reset first, as the Open handler does.
    if (currentStep == stepNo)
      return;

    panelCollEditor.SuspendLayout();
    yaPanelNavigator.SuspendLayout();

    // Validate runs first so a pending edit in the focused control is validated while its page is
    // still hooked up; then the selection is saved for the next visit.
    if (currentStep >= 0)
    {
      // Deactivate current step
      Validate();
      stepData[currentStep].CurrentObject = collectionEditor.SelectedItem;
      IDesignerPage commands = stepData[currentStep].CollectionDetailsManager as IDesignerPage;
      if (commands != null)
      {
        // Removing a newly built delegate works because delegates compare equal by target and
        // method.
        collectionEditor.ItemAdd -= new CollectionEditor.ItemAddEvent(commands.OnItemAddEvent);
        collectionEditor.SelectionChange -= new CollectionEditor.SelectionChangeEvent(commands.OnSelectionChange);
      }

      stepData[currentStep].StepTitle.IsSelected = false;
    }

    currentStep = stepNo;

    // The appearance page has no collection, so the whole editor column is hidden.
    panelCollEditor.Visible = stepData[currentStep].CollectionFormType != typeof(AppearancePage);
    stepData[currentStep].StepTitle.IsSelected = true;
    yaPanelNavigator.Text = stepData[currentStep].StepTitle.Title.Text;

    if (stepData[currentStep].CollectionFormType == typeof(ChartAreasPage))
    {
      panelSubCol2.Visible = panelSubCol1.Visible = true;
      panelSubCol1.Text = strings.DfAxesSubcollectionTitle;
      panelSubCol2.Text = strings.DfWallRangesSubcollectionTitle;
    }
    else if (stepData[currentStep].CollectionFormType == typeof(LegendsPage))
    {
      panelSubCol1.Visible = true;
      panelSubCol2.Visible = false;
      subCollectionEditor2.ItemList = null;
      panelSubCol1.Text = strings.DfLegendItemsSubcollectionTitle;
    }
    else
    {
      subCollectionEditor2.ItemList = subCollectionEditor1.ItemList = null;
      panelSubCol2.Visible = panelSubCol1.Visible = false;
    }

    // The sub-panels start disabled; collectionEditor_SelectionChange enables them once an area or
    // legend is selected.
    panelSubCol1.Enabled = panelSubCol2.Enabled = false;

    // A splitter shows only beside a sub-panel that is both visible and expanded.
    splitterSubCol2.Visible = panelSubCol2.Visible && panelSubCol2.PanelState == PanelState.Expanded;
    splitterSubCol1.Visible = panelSubCol1.Visible && panelSubCol1.PanelState == PanelState.Expanded;

    areasGridToolbtn.Visible = (stepData[currentStep].CollectionFormType == typeof(ChartAreasPage));
    if (areasGridToolbtn.Visible)
    {
      // Width carries columns and height carries rows, so a grid of 2 columns by 3 rows becomes
      // Size(2, 3).
      areasGridToolbtn.GridLayout = new Size(graphControl.GridLayout.Columns, graphControl.GridLayout.Rows);
    }

    panelCollEditor.ResumeLayout(true);
    yaPanelNavigator.ResumeLayout(true);

    // Every step here has no preview, so each visit builds a new page. The page type needs a
    // public parameterless constructor, or the lookup returns null and Invoke fails.
    if (!stepData[currentStep].IsPreviewAvailable && stepData[currentStep].CollectionFormType != null)
    {
      ConstructorInfo constructorInfo = stepData[currentStep].CollectionFormType.GetConstructor(new Type[0]);
      stepData[currentStep].CollectionDetailsManager = constructorInfo.Invoke(null) as Control;
      IDesignerPage commands = stepData[currentStep].CollectionDetailsManager as IDesignerPage;
      if (commands != null)
      {
        commands.CollMgr = collectionEditor;
        commands.Form = this;
        commands.Control = graphControl;
      }
    }

    // Only the page now shown receives the main editor's add and selection events. The page must
    // implement IDesignerPage, or these lines fail on null.
    CollectionEditor editor = collectionEditor;
    IDesignerPage currentCommands = stepData[currentStep].CollectionDetailsManager as IDesignerPage;
    editor.ItemAdd += new CollectionEditor.ItemAddEvent(currentCommands.OnItemAddEvent);
    editor.SelectionChange += new CollectionEditor.SelectionChangeEvent(currentCommands.OnSelectionChange);

    // Picks the clone collection that matches the page type; the appearance page gets null.
    editor.ItemList =
      stepData[currentStep].CollectionFormType == typeof(ChartAreasPage) ? (IList)graphControl.ChartAreas :
      stepData[currentStep].CollectionFormType == typeof(TitlesPage) ? (IList)graphControl.Titles :
      stepData[currentStep].CollectionFormType == typeof(SeriesPage) ? (IList)graphControl.Series :
      stepData[currentStep].CollectionFormType == typeof(LegendsPage) ? (IList)graphControl.Legends : null;

    // On a first visit the first item is selected; an empty collection leaves the selection null.
    if (stepData[currentStep].CurrentObject == null && editor.ItemList != null && editor.ItemList.Count > 0)
    {
      stepData[currentStep].CurrentObject = editor.ItemList[0];
    }

    collectionEditor.SelectedItem = stepData[currentStep].CurrentObject;

    ChartUtilities.ReplaceChildControl(panelStepPage, stepData[currentStep].CollectionDetailsManager);

    displaySectionTitle(stepData[currentStep].CollectionFormType);
  }

  /// <summary>
  /// A mouse press on the button opens its size picker directly.
  /// </summary>
  private void areasGridToolbtn_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
  {
    areasGridToolbtn.ShowDropDown();
  }

  /// <summary>
  /// For example, picking 3 by 2 sets 3 columns and 2 rows on the clone.
  /// </summary>
  private void areasGridToolbtn_GridSizeSelectedOK(object sender, GridSizeEventArgs e)
  {
    graphControl.GridLayout.Columns = e.GridSize.Width;
    graphControl.GridLayout.Rows = e.GridSize.Height;
  }

  private void displaySectionTitle(Type pageType)
  {
    // Set the title of the details panel to reflect what the user is editing
    string s = string.Empty;
    // A page type missing from the map gives an empty header.
    if (pageTypeToSectionNameMap.Contains(pageType))
      s = (string)pageTypeToSectionNameMap[pageType];
    panelStepPage.Text = s;
  }

  /// <summary>
  /// Release a secondary (Legend item, axis or wallrange) collection editors only once instantiated.
  /// </summary>
  /// <param name="pageControl">In / out, when In the variable is null, when out the variable references an intantiated editor.</param>
  /// <param name="formType">Form type of the editor.</param>
  /// <param name="collManager">The collection editor container.</param>
  /// <param name="activate">True to replace the current (if any) editor view with the specified one False to just instantiate the specified editor.</param>
  private void activateSecondaryCollection(ref Control pageControl, Type formType, CollectionEditor collManager, bool activate)
  {
    // Built only once; later calls reuse the same instance and skip the wiring.
    if (pageControl == null)
    {
      ConstructorInfo constructorInfo = formType.GetConstructor(new Type[0]);
      pageControl = constructorInfo.Invoke(null) as Control;

      IDesignerPage commands = pageControl as IDesignerPage;
      if (commands != null)
      {
        commands.CollMgr = collManager;
        commands.Form = this;
        commands.Control = graphControl;
      }

      // Subscribed only when the editor is created, so each editor instance handles this
      // sub-editor's selection once.
      collManager.SelectionChange += new CollectionEditor.SelectionChangeEvent(commands.OnSelectionChange);
    }

    // When this editor already fills the details panel, it is not replaced again; its own
    // OnSelectionChange handles the new item.
    if (activate && (panelStepPage.Controls.Count == 0 || panelStepPage.Controls[0].GetType() != formType))
    {
      ChartUtilities.ReplaceChildControl(panelStepPage, pageControl);
      panelStepPage.Dock = DockStyle.Fill;
      displaySectionTitle(formType);
    }
  }
  /// <summary>
  /// Must run before the form is used. Extra parameter 0 goes through ConvertToBool, so "true"
  /// disables Open and an unconvertible value leaves Open enabled.
  /// </summary>
  public void Init(SharpGraph control, System.ComponentModel.Design.IDesignerHost designerHost, params object[] extraParameters)
  {
    if (extraParameters.Length > 0)
    {
      isOpenXMLDisabled = ConvertToBool(extraParameters[0]);
    }
    else
    {
      isOpenXMLDisabled = false;
    }

    toolBarButtonOpen.Enabled = !isOpenXMLDisabled;

    originalControl = control;

    // All editing goes to this clone. The original changes only on Finish or Apply, so Cancel
    // discards every edit.
    graphControl = ChartUtilities.CloneGraph(control);

    graphControl.ChartAreas.Change += new EventHandler(this.ChartAreas_Changed);
    graphControl.Legends.Change += new EventHandler(this.Legends_Changed);

    graphControl.SetDesignMode(true);

    // Activate first step
    SwitchStep(0);
  }

  public Item ActiveItem
  {
    get { return activeItem; }
    // Takes the parent list, drops its last two entries and puts the item in front; the type of
    // the last entry then chooses the page. For example, two parents leave just the item, so a
    // Series opens the series step. Fewer than two parents, or a type with no mapped page, leave
    // the step unchanged.
    set
    {
      if (null == value) return;

      ArrayList path = value.InternalGetParents();
      if (path == null || path.Count < 2)
        return;

      for (int n = 0; n < 2; n++)
        path.RemoveAt(path.Count - 1);

      path.Insert(0, value);

      Type collEditorForm = (Type)objectTypeToPageTypeMap[path[path.Count - 1].GetType()];

      int i = locatePage(collEditorForm);
      if (i >= 0)
      {
        SwitchStep(i);
        (stepData[i].CollectionDetailsManager as IDesignerPage).ActivateItem(path);
      }

      activeItem = value;
    }
  }

  /// <summary>
  /// A linear search by page type; it returns -1 when no step uses that type.
  /// </summary>
  private int locatePage(Type formType)
  {
    for (int i = 0; i < stepData.Length; i++)
    {
      bool found = stepData[i].CollectionFormType == formType;

      if (found)
        return i;
    }

    return -1;
  }

  /// <summary>
  /// A non-null selection shows the axis editor in the chart-areas step or the legend-item editor
  /// in the legends step. While currentStep is -1 the loop does not run.
  /// </summary>
  private void subCollectionEditor1_SelectionChange(object newSelection)
  {
    if (newSelection is not null)
    {
      for (int i = 0; i <= currentStep; i++)
      {
        if (stepData[currentStep].CollectionFormType == typeof(ChartAreasPage))
        {
          activateSecondaryCollection(ref axisEditor, typeof(AxisEditor), subCollectionEditor1, true);
          break;
        }
        else if (stepData[currentStep].CollectionFormType == typeof(LegendsPage))
        {
          activateSecondaryCollection(ref legendItemEditor, typeof(LegendItemEditor), subCollectionEditor1, true);
          break;
        }
      }
    }
  }

  /// <summary>
  /// Only in the chart-areas step: an index that is a defined StandardAxis value cancels the move;
  /// other indexes and other steps proceed.
  /// </summary>
  private void subCollectionEditor1_BeforeReorder(int index, ref bool Cancel)
  {
    if (stepData[currentStep].CollectionFormType == typeof(ChartAreasPage))
    {
      if (Enum.IsDefined(typeof(StandardAxis), (StandardAxis)index))
        Cancel = true;
    }
  }

  /// <summary>
  /// Uses the same index rule as reordering, applied to deletion.
  /// </summary>
  private void subCollectionEditor1_BeforeDelete(int index, ref bool Cancel)
  {
    if (stepData[currentStep].CollectionFormType == typeof(ChartAreasPage))
    {
      if (Enum.IsDefined(typeof(StandardAxis), (StandardAxis)index))
        Cancel = true;
    }
  }

  /// <summary>
  /// A non-null wall-range selection shows the wall-range editor in the details panel.
  /// </summary>
  private void subCollectionEditor2_SelectionChange(object newSelection)
  {
    if (newSelection is not null)
    {
      activateSecondaryCollection(ref wallRangeEditor, typeof(WallRangeEditor), subCollectionEditor2, true);
    }
  }

  /// <summary>
  /// Before any step is shown, no item is made and newItem stays null.
  /// </summary>
  private void subCollectionEditor1_OnItemAddEvent(out object newItem)
  {
    newItem = null;

    if (currentStep < 0)
      return;

    internalOnItemAddEvent(stepData[currentStep].CollectionFormType, subCollectionEditor1, out newItem);
  }

  private void subCollectionEditor2_OnItemAddEvent(out object newItem)
  {
    newItem = null;

    if (currentStep < 0)
      return;

    internalOnItemAddEvent(stepData[currentStep].CollectionFormType, subCollectionEditor2, out newItem);
  }

  /// <summary>
  /// Any editor other than subCollectionEditor1 gets a wall range, bound to the first axis of the
  /// selected area when one is selected. For subCollectionEditor1 the step decides: a legend item
  /// in the legends step, otherwise a custom axis.
  /// </summary>
  private void internalOnItemAddEvent(Type baseForm, CollectionEditor collEditor, out object newItem)
  {
    newItem = null;

    if (collEditor != subCollectionEditor1)
    {
      WallRange wallRange = new WallRange
      {
        Name = ChartUtilities.ResolveItemName(strings.DfWallRangeBaseName, collEditor),
        Visible = true,
        Border = { Line = new Line(Color.Black, LineStyle.Solid) },
        Backdrop = new Backdrop(Color.LightGray)
      };
      ChartArea activeChartArea = collectionEditor.SelectedItem as ChartArea;
      if (activeChartArea != null)
      {
        wallRange.PrimaryAxis = activeChartArea.Axes[0];
      }
      newItem = wallRange;
      return;
    }

    if (baseForm == typeof(LegendsPage))
    {
      // The unique name doubles as the legend text.
      string itemName = ChartUtilities.ResolveItemName(strings.DfLegendItemBaseName, collEditor);
      LegendItem li = new LegendItem { Name = itemName, Style = StdLegendMarker.Marker, Text = itemName };
      newItem = li;
      return;
    }

    CustomAxis axis = new CustomAxis { Name = ChartUtilities.ResolveItemName(strings.DfAxisBaseName, collEditor) };
    newItem = axis;
  }

  private void ToolBarButtonOpen_Click(object sender, System.EventArgs e)
  {
    graphControl.DoCommand(UICommand.Open);
    // The shown page is unhooked, the stored selections are cleared and currentStep is reset, so
    // SwitchStep does not return early and the first step is rebuilt against the reopened chart.
    if (currentStep >= 0)
    {
      IDesignerPage shown = stepData[currentStep].CollectionDetailsManager as IDesignerPage;
      if (shown != null)
      {
        collectionEditor.ItemAdd -= new CollectionEditor.ItemAddEvent(shown.OnItemAddEvent);
        collectionEditor.SelectionChange -= new CollectionEditor.SelectionChangeEvent(shown.OnSelectionChange);
      }
      stepData[currentStep].StepTitle.IsSelected = false;
    }
    foreach (WizardStepData step in stepData)
      step.CurrentObject = null;
    currentStep = -1;
    SwitchStep(0);
  }

  /// <summary>
  /// Saves the clone as it is now, including edits not yet applied to the original.
  /// </summary>
  private void ToolBarButtonSave_Click(object sender, System.EventArgs e)
  {
    graphControl.DoCommand(UICommand.Save);
  }

  /// <summary>
  /// Runs validation of the focused edit without switching steps or copying the chart.
  /// </summary>
  private void buttonValidate_Click(object sender, EventArgs e)
  {
    Validate();
  }

  /// <summary>
  /// Any conversion failure gives false; for example "True" gives true, while "yes" throws inside
  /// and gives false.
  /// </summary>
  private bool ConvertToBool(object value)
  {
    try
    {
      return Convert.ToBoolean(value);
    }
    catch (Exception)
    {
      return false;
    }
  }
}
