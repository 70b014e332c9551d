/*
 * Provides the title strip of a flat ribbon designer. A row of hover buttons chooses which panel
 * of the RibbonContainer is shown, a set of side tabs toggles panes in a FlatTabsControl, and a
 * toolbox header follows the toolbox's width and state. Each ribbon button handler shows one
 * panel, hides the others and clears the Active flag of other buttons. Setting RibbonContainer
 * hooks the designer's StatusChanged, so the rich-text and chart buttons appear only when the
 * designer state allows them, falling back to Home otherwise. RibbonContainer, ToolBox and
 * SetTabsControl must be supplied before the handlers that use them run.
 */
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
  /// <summary>
  /// Implements IColorScheme through SetColor, which recolors the tab strip and every button and
  /// tab on it.
  /// </summary>
  internal class FlatRibbonTitle : UserControl, IColorScheme
  {
    /// <summary>
    /// Shared by all five tabs through SetTabsControl; the Enable handlers forward to it only when
    /// it is set.
    /// </summary>
    private FlatTabsControl _tabsControl;

    /// <summary>
    /// Minimum toolbox panel width at which the menu label is shown; SetMenuWidth(110) shows it,
    /// SetMenuWidth(109) hides it.
    /// </summary>
    private const int menuLabelVisibleWidth = 110;

    private IContainer components;
    private Panel tabPanel;
    private FlatRibbonTab layersTab;
    private FlatRibbonTab libraryTab;
    private FlatRibbonTab groupsTab;
    private FlatRibbonTab reportExplorerTab;
    private FlatRibbonTab propertyGridTab;
    private HoverButton reportBtn;
    private HoverButton homeBtn;
    private HoverButton fileBtn;
    private HoverButton expandToolBoxBtn;
    private Panel toolBoxPanel;
    private ToolTip toolTip;
    private Label menuLabel;
    private HoverButton scriptEditorBtn;
    private HoverButton rtbBtn;
    private HoverButton layoutBtn;
    private HoverButton chartBtn;

    FlatToolBox _toolBox;
    /// <summary>
    /// Setting a toolbox also points its RibbonTitle back at this control, so clicks on
    /// expandToolBoxBtn and the toolbox can reach each other.
    /// </summary>
    public FlatToolBox ToolBox
    {
      get
      {
        return _toolBox;
      }
      set
      {
        _toolBox = value;
        if (_toolBox != null)
        {
          _toolBox.RibbonTitle = this;
        }
      }
    }

    FlatRibbonContainer _ribbonContainer;
    public FlatRibbonContainer RibbonContainer
    {
      get
      {
        return _ribbonContainer;
      }
      // The handler attached below runs on each DesignerChanged and subscribes
      // DynamicPanelsEnabling to the designer current at that moment, so button visibility follows
      // the active designer.
      set
      {
        _ribbonContainer = value;
        if (_ribbonContainer != null)
        {
          _ribbonContainer.DesignerChanged += (_, __) => {
            if (_ribbonContainer.ReportDesigner != null)
              _ribbonContainer.ReportDesigner.StatusChanged += DynamicPanelsEnabling;
          };
        }
      }
    }

    public FilePanel FilePane { get; set; }
    public FlatScriptEditor ScriptEditor { get; set; }
    internal event EventHandler TitleChanged;

    public string MenuLabelText
    {
      get
      {
        return menuLabel.Text;
      }
      set
      {
        menuLabel.Text = value;
      }
    }

    public FlatRibbonTitle()
    {
      InitializeComponent();

      // Home is the selected ribbon button at start.
      homeBtn.Active = true;

      // blockClick is set only on the buttons whose handlers open something other than a ribbon
      // panel.
      fileBtn.blockClick = true;
	  scriptEditorBtn.blockClick = true;
      expandToolBoxBtn.blockClick = true;

      InitTabs();

      // The label stays hidden until SetMenuWidth reports a wide enough panel.
      menuLabel.Visible = false;
      menuLabel.Text = AdvancedResources.Toolbox;

      // Both context buttons stay hidden until DynamicPanelsEnabling checks the designer state.
      rtbBtn.Visible = false;
      chartBtn.Visible = false;
    }

    /// <summary>
    /// Recomputes whether the rich-text and chart buttons are shown; when a hidden button was the
    /// active one, the ribbon is reset to the Home panel.
    /// </summary>
    private void DynamicPanelsEnabling(object sender, EventArgs e)
    {
      if (_ribbonContainer.ReportDesigner == null)
      {
        return;
      }

      // The rich-text button is tied to whether the FormatRTFBullets action is currently enabled.
      rtbBtn.Visible = _ribbonContainer.ReportDesigner.QueryActionEnabled(DesignerAction.FormatRTFBullets);
      if (!rtbBtn.Visible && rtbBtn.Active)
      {
        RibbonContainer.HomePanel.Visible = true;
        RibbonContainer.ReportPanel.Visible = false;
        RibbonContainer.RichTextBoxPanel.Visible = false;
        RibbonContainer.ControlsAlignmentPanel.Visible = false;
        RibbonContainer.ChartPanel.Visible = false;
        rtbBtn.Active = layoutBtn.Active = false;
        homeBtn.Active = true;
        chartBtn.Visible = false;
        return; // It is important to have and OK, unless method will continue and setting homeBtn.Active to 'false' again
      }

      // The selection service is reached through the report's designer host; without it the chart
      // button keeps its previous state.
      var reportDesigner = ((IComponent)_ribbonContainer.ReportDesigner.Report).Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
      var selectionService = reportDesigner?.GetService(typeof(ISelectionService)) as ISelectionService;
      if (selectionService == null)
      {
        return;
      }

      // Starts true, so an empty selection also counts as chart and shows the button; a single
      // non-chart component, such as a text box beside a chart, hides it.
      bool isChart = true;
      foreach (var selectedComponent in selectionService.GetSelectedComponents())
      {
        if (!(selectedComponent is PageReportModel.DV.Chart ||
             selectedComponent is DdrDesigner.Designers.DvChart.PlotDesigner ||
            selectedComponent is DdrDesigner.Designers.DvChart.AxisDesigner ||
            selectedComponent is DdrDesigner.Designers.DvChart.PlotAreaDesigner ||
            selectedComponent is DdrDesigner.Designers.DvChart.HeaderFooterDesigner))
        {
          isChart = false;
          break;
        }
      }

      // Same fallback as for the rich-text button, with rtbBtn hidden as well.
      chartBtn.Visible = isChart;
      if (!chartBtn.Visible && chartBtn.Active)
      {
        RibbonContainer.HomePanel.Visible = true;
        RibbonContainer.ReportPanel.Visible = false;
        RibbonContainer.RichTextBoxPanel.Visible = false;
        RibbonContainer.ControlsAlignmentPanel.Visible = false;
        RibbonContainer.ChartPanel.Visible = false;
        chartBtn.Active = layoutBtn.Active = false;
        homeBtn.Active = true;
        rtbBtn.Visible = false;
      }
    }

    private void InitTabs()
    {
      propertyGridTab.ClickAction += EnablePropertyGrid;
      reportExplorerTab.ClickAction += EnableReportExplorer;
      layersTab.ClickAction += EnableLayersEditor;
      groupsTab.ClickAction += EnableGroupsEditor;
      libraryTab.ClickAction += EnableLibrary;

      propertyGridTab.SetToolTip(AdvancedResources.PropertyGrid);
      reportExplorerTab.SetToolTip(AdvancedResources.ReportExplorer);
      layersTab.SetToolTip(AdvancedResources.LayersEditor);
      groupsTab.SetToolTip(AdvancedResources.GroupEditor);
      libraryTab.SetToolTip(AdvancedResources.Library);
      toolTip.SetToolTip(expandToolBoxBtn, AdvancedResources.Toolbox);
    }

    /// <summary>
    /// Only three tab values are handled; for any other value only TitleChanged is raised.
    /// </summary>
    public void ActivateTab(ActiveTab activeTab)
    {
      switch (activeTab)
      {
        case ActiveTab.PropertyGrid:
          propertyGridTab.ActivateTab();
          break;
        case ActiveTab.LayersEditor:
          layersTab.ActivateTab();
          break;
        case ActiveTab.LibraryEditor:
          libraryTab.ActivateTab();
          break;
      }

      TitleChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Active mode shows the close icon and tooltip; otherwise the menu icon and the Toolbox
    /// tooltip are restored.
    /// </summary>
    public void SetMenuMode(bool isActive)
    {
      expandToolBoxBtn.Image = isActive ? Resources.AdvancedResources.close_thin_fill : Resources.AdvancedResources.menu_thin_fill;
      toolTip.SetToolTip(expandToolBoxBtn, isActive ? AdvancedResources.Close : AdvancedResources.Toolbox);
    }

    public void SetMenuWidth(int width)
    {
      toolBoxPanel.Width = width;
      menuLabel.Visible = width >= menuLabelVisibleWidth;
    }

    internal void SetTabsControl(FlatTabsControl tabsControl)
    {
      _tabsControl = tabsControl;
      propertyGridTab.TabsControl = _tabsControl;
      reportExplorerTab.TabsControl = _tabsControl;
      layersTab.TabsControl = _tabsControl;
      groupsTab.TabsControl = _tabsControl;
      libraryTab.TabsControl = _tabsControl;
    }

    /// <summary>
    /// Space the toolbox panel could take: its width plus the gap between the rightmost visible
    /// button and the leftmost visible tab. For example, width 200, buttons ending at 500 and tabs
    /// starting at 700 give 400. With no visible buttons or tabs, the panel's own right edge or the
    /// strip's right edge stands in.
    /// </summary>
    internal int GetMaxToolBoxPanelWidth()
    {
      var visibleTabButtons = tabPanel.Controls.OfType<HoverButton>().Where(x => x.Visible);
      var rightTabButtonsBorder = visibleTabButtons.Any() ? visibleTabButtons.Max(x => x.Right) : toolBoxPanel.Right;
      var visibleTabs = tabPanel.Controls.OfType<FlatRibbonTab>().Where(x => x.Visible);
      var leftTabsBorder = visibleTabs.Any() ? visibleTabs.Min(x => x.Left) : tabPanel.Right;
      return toolBoxPanel.Width + leftTabsBorder - rightTabButtonsBorder;
    }

    private void fileBtn_Click(object sender, EventArgs e)
    {
      // Without a FilePane the click does nothing.
      if (FilePane != null)
        FilePane.EnablePanel(true);
    }

    /// <summary>
    /// Clears Active on the other ribbon buttons; homeBtn's own flag is not set here.
    /// </summary>
    private void homeBtn_Click(object sender, EventArgs e)
    {
      RibbonContainer.HomePanel.Visible = true;
      RibbonContainer.ReportPanel.Visible = false;
      RibbonContainer.RichTextBoxPanel.Visible = false;
      RibbonContainer.ControlsAlignmentPanel.Visible = false;
      RibbonContainer.ChartPanel.Visible = false;
      reportBtn.Active = rtbBtn.Active = layoutBtn.Active = chartBtn.Active = false;
    }

    private void reportBtn_Click(object sender, EventArgs e)
    {
      RibbonContainer.HomePanel.Visible = false;
      RibbonContainer.ReportPanel.Visible = true;
      RibbonContainer.RichTextBoxPanel.Visible = false;
      RibbonContainer.ControlsAlignmentPanel.Visible = false;
      RibbonContainer.ChartPanel.Visible = false;
      homeBtn.Active = rtbBtn.Active = layoutBtn.Active = chartBtn.Active = false;
    }

    /// <summary>
    /// Raises TitleChanged after the tab's own click handling has run.
    /// </summary>
    public void ShowPropertyGrid()
    {
      propertyGridTab.ActivateTabClick(this, EventArgs.Empty);
      TitleChanged?.Invoke(this, EventArgs.Empty);
    }
    /// <summary>
    /// Each Enable handler deactivates the four other tabs so that at most one stays active. Of
    /// these handlers, only this one and EnableLibrary raise TitleChanged.
    /// </summary>
    private void EnablePropertyGrid(bool active)
    {
      if (_tabsControl != null)
        _tabsControl.EnablePropertyGrid(active);

      reportExplorerTab.Deactivate();
      layersTab.Deactivate();
      libraryTab.Deactivate();
      groupsTab.Deactivate();

      TitleChanged?.Invoke(this, EventArgs.Empty);
    }

    private void EnableReportExplorer(bool active)
    {
      if (_tabsControl != null)
        _tabsControl.EnableReportExplorer(active);

      propertyGridTab.Deactivate();
      layersTab.Deactivate();
      libraryTab.Deactivate();
      groupsTab.Deactivate();
    }

    private void EnableLayersEditor(bool active)
    {
      if (_tabsControl != null)
        _tabsControl.EnableLayersPanel(active);

      propertyGridTab.Deactivate();
      reportExplorerTab.Deactivate();
      libraryTab.Deactivate();
      groupsTab.Deactivate();
    }

    private void EnableLibrary(bool active)
    {
      if (_tabsControl != null)
        _tabsControl.EnableLibraryPanel(active);

      propertyGridTab.Deactivate();
      layersTab.Deactivate();
      reportExplorerTab.Deactivate();
      groupsTab.Deactivate();
      TitleChanged?.Invoke(this, EventArgs.Empty);
    }

    private void EnableGroupsEditor(bool active)
    {
      if (_tabsControl != null)
        _tabsControl.EnableGroupsPanel(active);

      propertyGridTab.Deactivate();
      layersTab.Deactivate();
      libraryTab.Deactivate();
      reportExplorerTab.Deactivate();
    }

    /// <summary>
    /// Requires ToolBox to be set; each click flips the maximized state.
    /// </summary>
    private void expandToolBoxBtn_Click(object sender, EventArgs e)
    {
      ToolBox.IsMaximized = !ToolBox.IsMaximized;
    }

    /// <summary>
    /// Hides the whole tabs control only for a Default report while the layers editor is visible;
    /// other cases leave it unchanged. SetTabsControl must have run first.
    /// </summary>
    public void SetReportTypeTabs(DesignerReportType type)
    {
      if (type == DesignerReportType.Default && _tabsControl.IsLayersEditorVisible)
      {
        _tabsControl.Visible = false;
      }
    }

    /// <summary>
    /// The toolbox panel and menu label are not recolored here.
    /// </summary>
    public void SetColor(System.Drawing.Color color)
    {
      tabPanel.BackColor = color;
      reportBtn.SetColor(color);
      homeBtn.SetColor(color);
      scriptEditorBtn.SetColor(color);
      fileBtn.SetColor(color);
      rtbBtn.SetColor(color);
      layoutBtn.SetColor(color);
      chartBtn.SetColor(color);
      expandToolBoxBtn.SetColor(color);
      layersTab.SetColor(color);
      groupsTab.SetColor(color);
      libraryTab.SetColor(color);
      propertyGridTab.SetColor(color);
      reportExplorerTab.SetColor(color);
    }

    private void scriptEditorBtn_Click(object sender, EventArgs e)
    {
      if (ScriptEditor != null)
      {
        // The wait cursor covers the EnableScripting call and is reset to the default afterwards.
        Cursor = Cursors.WaitCursor;
        ScriptEditor.EnableScripting(true);
        Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// layoutBtn is not cleared by this handler, unlike the other panel handlers.
    /// </summary>
    private void RtbBtn_Click(object sender, EventArgs e)
    {
      RibbonContainer.HomePanel.Visible = false;
      RibbonContainer.ReportPanel.Visible = false;
      RibbonContainer.ChartPanel.Visible = false;
      RibbonContainer.RichTextBoxPanel.Visible = true;
      RibbonContainer.ControlsAlignmentPanel.Visible = false;
      homeBtn.Active = reportBtn.Active = chartBtn.Active = false;
    }

    /// <summary>
    /// Wired to layoutBtn's Click and shows the controls alignment panel.
    /// </summary>
    private void aligmentBtn_Click(object sender, EventArgs e)
    {
      RibbonContainer.HomePanel.Visible = false;
      RibbonContainer.ReportPanel.Visible = false;
      RibbonContainer.RichTextBoxPanel.Visible = false;
      RibbonContainer.ChartPanel.Visible = false;
      RibbonContainer.ControlsAlignmentPanel.Visible = true;
      homeBtn.Active = reportBtn.Active = rtbBtn.Active = chartBtn.Active = false;
    }
    /// <summary>
    /// Shows the chart panel; layoutBtn's Active flag is left as is.
    /// </summary>
    private void chartBtn_Click(object sender, EventArgs e)
    {
      RibbonContainer.HomePanel.Visible = false;
      RibbonContainer.ReportPanel.Visible = false;
      RibbonContainer.RichTextBoxPanel.Visible = false;
      RibbonContainer.ControlsAlignmentPanel.Visible = false;
      RibbonContainer.ChartPanel.Visible = true;
      homeBtn.Active = reportBtn.Active = rtbBtn.Active = false;
    }

    /// <summary>
    /// Disposes the designer container, which owns the tooltip.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout; sizes and positions come from the resource file through ApplyResources,
    /// and the colors set here are defaults until SetColor runs.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      var resources = new ComponentResourceManager(typeof(FlatRibbonTitle));
      tabPanel = new Panel();
      chartBtn = new HoverButton();
      rtbBtn = new HoverButton();
      propertyGridTab = new FlatRibbonTab();
      libraryTab = new FlatRibbonTab();
      scriptEditorBtn = new HoverButton();
      reportExplorerTab = new FlatRibbonTab();
      groupsTab = new FlatRibbonTab();
      layersTab = new FlatRibbonTab();
      reportBtn = new HoverButton();
      layoutBtn = new HoverButton();
      homeBtn = new HoverButton();
      fileBtn = new HoverButton();
      toolBoxPanel = new Panel();
      menuLabel = new Label();
      expandToolBoxBtn = new HoverButton();
      toolTip = new ToolTip(components);
      tabPanel.SuspendLayout();
      toolBoxPanel.SuspendLayout();
      SuspendLayout();
      // 
      // tabPanel
      // 
      tabPanel.BackColor = Color.FromArgb(38, 166, 154);
      tabPanel.Controls.Add(chartBtn);
      tabPanel.Controls.Add(rtbBtn);
      tabPanel.Controls.Add(propertyGridTab);
      tabPanel.Controls.Add(libraryTab);
      tabPanel.Controls.Add(scriptEditorBtn);
      tabPanel.Controls.Add(reportExplorerTab);
      tabPanel.Controls.Add(groupsTab);
      tabPanel.Controls.Add(layersTab);
      tabPanel.Controls.Add(reportBtn);
      tabPanel.Controls.Add(layoutBtn);
      tabPanel.Controls.Add(homeBtn);
      tabPanel.Controls.Add(fileBtn);
      tabPanel.Controls.Add(toolBoxPanel);
      resources.ApplyResources(tabPanel, "tabPanel");
      tabPanel.Name = "tabPanel";
      // 
      // chartBtn
      // 
      chartBtn.Active = false;
      chartBtn.ActiveColor = Color.FromArgb(241, 241, 241);
      chartBtn.ActiveFontColor = Color.FromArgb(38, 166, 154);
      resources.ApplyResources(chartBtn, "chartBtn");
      chartBtn.BackColor = Color.FromArgb(38, 166, 154);
      chartBtn.ForeColor = Color.WhiteSmoke;
      chartBtn.HoverColor = Color.Empty;
      chartBtn.HoverFontColor = Color.Empty;
      chartBtn.IsTextShown = true;
      chartBtn.Name = "chartBtn";
      chartBtn.NonActiveColor = Color.FromArgb(38, 166, 154);
      chartBtn.NonActiveFontColor = Color.WhiteSmoke;
      chartBtn.UseVisualStyleBackColor = false;
      chartBtn.Click += chartBtn_Click;
      // 
      // rtbBtn
      // 
      rtbBtn.Active = false;
      rtbBtn.ActiveColor = Color.FromArgb(241, 241, 241);
      rtbBtn.ActiveFontColor = Color.FromArgb(38, 166, 154);
      resources.ApplyResources(rtbBtn, "rtbBtn");
      rtbBtn.BackColor = Color.FromArgb(38, 166, 154);
      rtbBtn.ForeColor = Color.WhiteSmoke;
      rtbBtn.HoverColor = Color.Empty;
      rtbBtn.HoverFontColor = Color.Empty;
      rtbBtn.IsTextShown = true;
      rtbBtn.Name = "rtbBtn";
      rtbBtn.NonActiveColor = Color.FromArgb(38, 166, 154);
      rtbBtn.NonActiveFontColor = Color.WhiteSmoke;
      rtbBtn.UseVisualStyleBackColor = false;
      rtbBtn.Click += RtbBtn_Click;
      // 
      // propertyGridTab
      // 
      propertyGridTab.ActiveIcon = AdvancedResources.properties_icon;
      resources.ApplyResources(propertyGridTab, "propertyGridTab");
      propertyGridTab.ButtonText = AdvancedResources.PropertyGrid;
      propertyGridTab.ForeColor = Color.WhiteSmoke;
      propertyGridTab.InActiveIcon = AdvancedResources.properties_icon_inactive;
      propertyGridTab.Name = "propertyGridTab";
      // 
      // libraryTab
      // 
      libraryTab.ActiveIcon = AdvancedResources.library_icon;
      resources.ApplyResources(libraryTab, "libraryTab");
      libraryTab.ButtonText = AdvancedResources.Library;
      libraryTab.ForeColor = Color.WhiteSmoke;
      libraryTab.InActiveIcon = AdvancedResources.library_icon_inactive;
      libraryTab.Name = "libraryTab";
      // 
      // scriptEditorBtn
      // 
      scriptEditorBtn.Active = false;
      scriptEditorBtn.ActiveColor = Color.FromArgb(241, 241, 241);
      scriptEditorBtn.ActiveFontColor = Color.FromArgb(38, 166, 154);
      resources.ApplyResources(scriptEditorBtn, "scriptEditorBtn");
      scriptEditorBtn.BackColor = Color.FromArgb(38, 166, 154);
      scriptEditorBtn.ForeColor = Color.WhiteSmoke;
      scriptEditorBtn.HoverColor = Color.Empty;
      scriptEditorBtn.HoverFontColor = Color.Empty;
      scriptEditorBtn.IsTextShown = true;
      scriptEditorBtn.Name = "scriptEditorBtn";
      scriptEditorBtn.NonActiveColor = Color.FromArgb(38, 166, 154);
      scriptEditorBtn.NonActiveFontColor = Color.WhiteSmoke;
      scriptEditorBtn.Text = AdvancedResources.ScriptEditor;
      scriptEditorBtn.UseVisualStyleBackColor = false;
      scriptEditorBtn.Click += scriptEditorBtn_Click;
      // 
      // reportExplorerTab
      // 
      reportExplorerTab.ActiveIcon = null;
      resources.ApplyResources(reportExplorerTab, "reportExplorerTab");
      reportExplorerTab.ButtonText = AdvancedResources.ReportExplorer;
      reportExplorerTab.ForeColor = Color.WhiteSmoke;
      reportExplorerTab.InActiveIcon = AdvancedResources.icon_explorer;
      reportExplorerTab.Name = "reportExplorerTab";
      // 
      // groupsTab
      // 
      groupsTab.ActiveIcon = AdvancedResources.icon_group_editor;
      resources.ApplyResources(groupsTab, "groupsTab");
      groupsTab.ButtonText = AdvancedResources.GroupEditor;
      groupsTab.ForeColor = Color.WhiteSmoke;
      groupsTab.InActiveIcon = AdvancedResources.icon_group_editor;
      groupsTab.Name = "groupsTab";
      // 
      // layersTab
      // 
      layersTab.ActiveIcon = AdvancedResources.layers_icon;
      resources.ApplyResources(layersTab, "layersTab");
      layersTab.ButtonText = AdvancedResources.LayersEditor;
      layersTab.ForeColor = Color.WhiteSmoke;
      layersTab.InActiveIcon = AdvancedResources.layers_icon_inactive;
      layersTab.Name = "layersTab";
      // 
      // reportBtn
      // 
      reportBtn.Active = false;
      reportBtn.ActiveColor = Color.FromArgb(241, 241, 241);
      reportBtn.ActiveFontColor = Color.FromArgb(38, 166, 154);
      resources.ApplyResources(reportBtn, "reportBtn");
      reportBtn.BackColor = Color.FromArgb(38, 166, 154);
      reportBtn.ForeColor = Color.WhiteSmoke;
      reportBtn.HoverColor = Color.Empty;
      reportBtn.HoverFontColor = Color.Empty;
      reportBtn.IsTextShown = true;
      reportBtn.Name = "reportBtn";
      reportBtn.NonActiveColor = Color.FromArgb(38, 166, 154);
      reportBtn.NonActiveFontColor = Color.WhiteSmoke;
      reportBtn.Text = AdvancedResources.Report;
      reportBtn.UseVisualStyleBackColor = false;
      reportBtn.Click += reportBtn_Click;
      // 
      // layoutBtn
      // 
      layoutBtn.Active = false;
      layoutBtn.ActiveColor = Color.FromArgb(241, 241, 241);
      layoutBtn.ActiveFontColor = Color.FromArgb(38, 166, 154);
      resources.ApplyResources(layoutBtn, "layoutBtn");
      layoutBtn.BackColor = Color.FromArgb(38, 166, 154);
      layoutBtn.ForeColor = Color.WhiteSmoke;
      layoutBtn.HoverColor = Color.Empty;
      layoutBtn.HoverFontColor = Color.Empty;
      layoutBtn.IsTextShown = true;
      layoutBtn.Name = "layoutBtn";
      layoutBtn.NonActiveColor = Color.FromArgb(38, 166, 154);
      layoutBtn.NonActiveFontColor = Color.WhiteSmoke;
      layoutBtn.UseVisualStyleBackColor = false;
      layoutBtn.Click += aligmentBtn_Click;
      // 
      // homeBtn
      // 
      homeBtn.Active = false;
      homeBtn.ActiveColor = Color.FromArgb(241, 241, 241);
      homeBtn.ActiveFontColor = Color.FromArgb(38, 166, 154);
      resources.ApplyResources(homeBtn, "homeBtn");
      homeBtn.BackColor = Color.FromArgb(38, 166, 154);
      homeBtn.ForeColor = Color.WhiteSmoke;
      homeBtn.HoverColor = Color.Empty;
      homeBtn.HoverFontColor = Color.Empty;
      homeBtn.IsTextShown = true;
      homeBtn.Name = "homeBtn";
      homeBtn.NonActiveColor = Color.FromArgb(38, 166, 154);
      homeBtn.NonActiveFontColor = Color.WhiteSmoke;
      homeBtn.Text = AdvancedResources.Home;
      homeBtn.UseVisualStyleBackColor = false;
      homeBtn.Click += homeBtn_Click;
      // 
      // fileBtn
      // 
      fileBtn.Active = false;
      fileBtn.ActiveColor = Color.FromArgb(241, 241, 241);
      fileBtn.ActiveFontColor = Color.FromArgb(38, 166, 154);
      resources.ApplyResources(fileBtn, "fileBtn");
      fileBtn.BackColor = Color.FromArgb(38, 166, 154);
      fileBtn.ForeColor = Color.WhiteSmoke;
      fileBtn.HoverColor = Color.Empty;
      fileBtn.HoverFontColor = Color.Empty;
      fileBtn.IsTextShown = true;
      fileBtn.Name = "fileBtn";
      fileBtn.NonActiveColor = Color.FromArgb(38, 166, 154);
      fileBtn.NonActiveFontColor = Color.WhiteSmoke;
      fileBtn.Text = AdvancedResources.File;
      fileBtn.UseVisualStyleBackColor = false;
      fileBtn.Click += fileBtn_Click;
      // 
      // toolBoxPanel
      // 
      toolBoxPanel.Controls.Add(menuLabel);
      toolBoxPanel.Controls.Add(expandToolBoxBtn);
      resources.ApplyResources(toolBoxPanel, "toolBoxPanel");
      toolBoxPanel.ForeColor = Color.WhiteSmoke;
      toolBoxPanel.Name = "toolBoxPanel";
      // 
      // menuLabel
      // 
      resources.ApplyResources(menuLabel, "menuLabel");
      menuLabel.Name = "menuLabel";
      // 
      // expandToolBoxBtn
      // 
      expandToolBoxBtn.Active = false;
      expandToolBoxBtn.ActiveColor = Color.FromArgb(241, 241, 241);
      expandToolBoxBtn.ActiveFontColor = Color.FromArgb(34, 34, 34);
      resources.ApplyResources(expandToolBoxBtn, "expandToolBoxBtn");
      expandToolBoxBtn.BackColor = Color.FromArgb(38, 166, 154);
      expandToolBoxBtn.ForeColor = Color.WhiteSmoke;
      expandToolBoxBtn.HoverColor = Color.Empty;
      expandToolBoxBtn.HoverFontColor = Color.Empty;
      expandToolBoxBtn.Image = AdvancedResources.menu_thin_fill;
      expandToolBoxBtn.IsTextShown = false;
      expandToolBoxBtn.Name = "expandToolBoxBtn";
      expandToolBoxBtn.NonActiveColor = Color.FromArgb(38, 166, 154);
      expandToolBoxBtn.NonActiveFontColor = Color.WhiteSmoke;
      expandToolBoxBtn.UseVisualStyleBackColor = false;
      expandToolBoxBtn.Click += expandToolBoxBtn_Click;
      // 
      // FlatRibbonTitle
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(tabPanel);
      Name = "FlatRibbonTitle";
      tabPanel.ResumeLayout(false);
      tabPanel.PerformLayout();
      toolBoxPanel.ResumeLayout(false);
      toolBoxPanel.PerformLayout();
      ResumeLayout(false);
    }
  }
}
