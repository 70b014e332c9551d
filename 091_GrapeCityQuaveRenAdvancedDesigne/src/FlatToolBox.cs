/*
 * Runs a designer side bar: a toolbox strip with preview, report explorer, group editor and layers
 * buttons, plus three side panels that host those editors. Clicking a panel button toggles that
 * panel. Opening one silently hides the others, collapses the expanded toolbox, then shows the
 * chosen panel and reports the new width through MaximizedAction. Setting ReportDesigner passes
 * the designer to the three embedded editors and registers the toolbox with it. For section
 * reports it also hides the group editor and layers buttons. The shared leftPanelWidth is kept
 * current by the panels' SizeChanged handlers and read whenever a panel opens, while RibbonTitle,
 * when set, mirrors the active caption and menu mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.GroupEditor;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    internal class FlatToolBox : UserControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Width passed to MaximizedAction when a side panel opens; starts at 295 and is recomputed
        /// by the panel size handlers as panel width plus MinimizedWidth.
        /// </summary>
        internal int leftPanelWidth = 295;
        private Panel mainPanel;
        private Panel controlsPanel;
        private ToolHoverButton previewBtn;
        private ToolHoverButton groupEditorBtn;
        private ToolHoverButton reportExplorerBtn;
        private Panel reportExplorerPanel;
        private Panel basePanel;
        /// <summary>
        /// Widths of mainPanel when the toolbox is collapsed (50) and expanded (170).
        /// </summary>
        internal const int minimizedWidth = 50;
        internal const int maximizedWidth = 170;
        /// <summary>
        /// Static copy of minimizedWidth set in the constructor and used in every width calculation
        /// here, so it is shared by all instances.
        /// </summary>
        internal static int MinimizedWidth { get; private set; }
        /// <summary>
        /// Filled once by FillButtonsList; MaximizeButtons shows or hides the text of each entry.
        /// </summary>
        private List<HoverButton> hoverButtons = new List<HoverButton>();
        /// <summary>
        /// Entries whose Active flag is cleared when a report is loaded.
        /// </summary>
        private List<ToolBtn> _toolBtns = new List<ToolBtn>();
        private GrapeCity.QuaveRen.Design.ReportExplorer.FlatReportExplorer reportExplorer;
        private Panel groupEditorPanel;
        private GrapeCity.QuaveRen.Design.GroupEditor.FlatGroupEditor groupEditor;
        private ToolTip toolTip;
        private Design.Toolbox.FlatToolbox toolbox;
        private Panel layersListPanel;
        private FlatLayerList flatLayerList;
        private ToolHoverButton layersListBtn;
        private IDesignerHost _host;
        internal Action PreviewAction;
        internal Action ToolsPanelSizeChanged;
        private bool _isMaximized;
        /// <summary>
        /// Lower bound the size handlers apply to leftPanelWidth.
        /// </summary>
        private const int minPanelWidth = 5;

        internal bool IsReportExplorerActive { get; private set; }
        internal bool IsGroupEditorActive { get; private set; }
        internal bool IsLayersListActive { get; private set; }
        internal System.Drawing.Design.IToolboxService ToolboxService => toolbox;

        internal bool IsMaximized
        {
            get => _isMaximized;
            set
            {
                // While a side panel is open the requested value is not applied: the panels are
                // closed and the ribbon leaves menu mode, and _isMaximized keeps its old value.
                if (IsReportExplorerActive || IsGroupEditorActive || IsLayersListActive)
                {
                    DisablePanels();
                    RibbonTitle?.SetMenuMode(false);
                    return;
                }

                _isMaximized = value;
                if (_ribbonTitle != null)
                    _ribbonTitle.MenuLabelText = Resources.Toolbox;
                toolbox.Maximized = value;
                MaximizeButtons(value);
                mainPanel.Width = value ? maximizedWidth : MinimizedWidth;

                RibbonTitle?.SetMenuMode(value);
                // The first argument is false here because no side panel is open; for example,
                // expanding gives mainPanel width 170 and MaximizedAction(false, 170).
                MaximizedAction?.Invoke(false, _isMaximized ? maximizedWidth : MinimizedWidth);
            }
        }

        internal Action<bool, int> MaximizedAction;
        private Design.FlatDesigner _reportDesigner;
        private FlatRibbonTitle _ribbonTitle;
        internal GrapeCity.QuaveRen.Design.FlatDesigner ReportDesigner
        {
            get => _reportDesigner;
            set
            {
                // A null designer is only stored; the wiring below runs for non-null values.
                _reportDesigner = value;
                if (_reportDesigner == null)
                    return;
                flatLayerList.ReportDesigner = _reportDesigner;
                reportExplorer.ReportDesigner = _reportDesigner;
                groupEditor.ReportDesigner = _reportDesigner;
                _reportDesigner.Toolbox = toolbox;
                _reportDesigner.LayoutChanged += OnDesignerLayoutChanged;
                // Requires the report to be sited, since the designer host is taken from the
                // site's service provider.
                var site = ReportDesigner.Report.Site;
                _host = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                SetToolPanel(ReportDesigner.ReportType);
            }
        }

        internal FlatRibbonTitle RibbonTitle
        {
            get => _ribbonTitle;
            set
            {
                _ribbonTitle = value;
                if (_ribbonTitle == null)
                    return;
                // The handler reads RibbonTitle at call time, so the ribbon's menu width follows
                // basePanel's width.
                basePanel.SizeChanged += (_, __) =>
                {
                    RibbonTitle.SetMenuWidth(basePanel.Width);
                };
            }
        }

        public FlatToolBox()
        {
            InitializeComponent();
            // Must precede the IsMaximized assignment, because the setter sizes mainPanel with
            // MinimizedWidth and it would otherwise still be 0.
            MinimizedWidth = minimizedWidth;
            // hoverButtons is still empty here, so only the panel width and toolbox state change;
            // button text is set later by the designer-initialized IsTextShown = false.
            IsMaximized = false;
            reportExplorerBtn.blockClick = true;
            previewBtn.blockClick = true;
            groupEditorBtn.blockClick = true;
            reportExplorerPanel.SizeChanged += OnReportExplorerSizeChanged;
            groupEditorPanel.SizeChanged += OnGroupEditorSizeChanged;
            layersListPanel.SizeChanged += OnLayersListSizeChanged;
            InitToolBtns();
        }

        /// <summary>
        /// Hides the panels and clears the flags without touching the ribbon or raising
        /// MaximizedAction, since the Enable call that follows reports the new state.
        /// </summary>
        private void HideAllPanels()
        {
            if (IsReportExplorerActive || IsGroupEditorActive || IsLayersListActive)
            {
                groupEditorPanel.Visible = false;
                reportExplorerPanel.Visible = false;
                layersListPanel.Visible = false;
                IsReportExplorerActive = false;
                IsGroupEditorActive = false;
                IsLayersListActive = false;
            }
        }

        /// <summary>
        /// Closes panels through the Enable methods, so each closed panel resets the ribbon caption
        /// and reports MinimizedWidth.
        /// </summary>
        private void DisablePanels()
        {
            if (IsReportExplorerActive)
                EnableReportExplorer(false);
            if (IsGroupEditorActive)
                EnableGroupEditor(false);
            if (IsLayersListActive)
                EnableLayersList(false);
        }

        /// <summary>
        /// Recurses only into controls whose exact type is Panel; controls of derived types are
        /// added but not searched, which still reaches the buttons inside controlsPanel.
        /// </summary>
        private void GetAllControl(Control c, List<Control> list)
        {
            foreach (Control subC in c.Controls)
            {
                list.Add(subC);
                if (subC.GetType() == typeof(Panel))
                    GetAllControl(subC, list);
            }
        }

        private void FillButtonsList()
        {
            var cons = new List<Control>();
            GetAllControl(this, cons);
            foreach (var con in cons)
            {
                if ((con) is HoverButton)
                    hoverButtons.Add((HoverButton)con);
            }
        }

        private void MaximizeButtons(bool isMaximize)
        {
            foreach (var btn in hoverButtons)
            {
                btn.IsTextShown = isMaximize;
            }
        }

        /// <summary>
        /// For section reports an open group editor or layer list is closed through the IsMaximized
        /// setter's panel-closing branch, and those two buttons are hidden.
        /// </summary>
        public void SetToolPanel(GrapeCity.QuaveRen.Design.DesignerReportType type)
        {
            if (type == GrapeCity.QuaveRen.Design.DesignerReportType.Section)
            {
                if (groupEditorPanel.Visible || flatLayerList.Visible)
                    IsMaximized = false;
            }

            groupEditorBtn.Visible = type != GrapeCity.QuaveRen.Design.DesignerReportType.Section;
            layersListBtn.Visible = type != GrapeCity.QuaveRen.Design.DesignerReportType.Section;
            // Re-applies the stored state so the toolbox matches the current maximized flag.
            toolbox.Maximized = _isMaximized;
        }

        private void PreviewBtn_Click(object sender, EventArgs e)
        {
            PreviewAction?.Invoke();
        }

        private void reportExplorerBtn_Click(object sender, EventArgs e)
        {
            // Acts as a toggle: a second click on the same button closes the panel.
            ActivateReportExplorer(!IsReportExplorerActive);
        }

        /// <summary>
        /// Order matters: other panels are hidden first so the IsMaximized setter sees no active
        /// panel and collapses the toolbox instead of taking its panel-closing branch.
        /// </summary>
        internal void ActivateReportExplorer(bool isActivate)
        {
            if (isActivate)
                HideAllPanels();
            if (IsMaximized)
                IsMaximized = false;
            EnableReportExplorer(isActivate);
        }

        private void EnableReportExplorer(bool isEnable)
        {
            RibbonTitle?.SetMenuMode(isEnable);
            reportExplorerPanel.Visible = isEnable;
            IsReportExplorerActive = isEnable;
            if(_ribbonTitle !=null)
                _ribbonTitle.MenuLabelText = isEnable ? Resources.ReportExplorer : Resources.Toolbox;
            // For example, opening sends (true, 295) with the default width and closing sends
            // (false, 50).
            MaximizedAction?.Invoke(IsReportExplorerActive, IsReportExplorerActive ? leftPanelWidth : MinimizedWidth);
        }

        private void groupEditorBtn_Click(object sender, EventArgs e)
        {
            ActivateGroupEditor(!IsGroupEditorActive);
        }

        /// <summary>
        /// Same sequence as ActivateReportExplorer, for the group editor panel.
        /// </summary>
        internal void ActivateGroupEditor(bool isActivate)
        {
            if (isActivate)
                HideAllPanels();
            if (IsMaximized)
                IsMaximized = false;
            EnableGroupEditor(isActivate);
        }

        private void EnableGroupEditor(bool isEnable)
        {
            RibbonTitle?.SetMenuMode(isEnable);
            groupEditorPanel.Visible = isEnable;
            IsGroupEditorActive = isEnable;
            if(_ribbonTitle !=null)
                _ribbonTitle.MenuLabelText = isEnable ? Resources.GroupEditor : Resources.Toolbox;
            MaximizedAction?.Invoke(IsGroupEditorActive, IsGroupEditorActive ? leftPanelWidth : MinimizedWidth);
        }
        private void layersListBtn_Click(object sender, EventArgs e)
        {
            ActivateLayersList(!IsLayersListActive);
        }
        /// <summary>
        /// Same sequence as ActivateReportExplorer, for the layers list panel.
        /// </summary>
        internal void ActivateLayersList(bool isActivate)
        {
            if (isActivate)
                HideAllPanels();
            if (IsMaximized)
                IsMaximized = false;
            EnableLayersList(isActivate);
        }
        private void EnableLayersList(bool isEnable)
        {
            RibbonTitle?.SetMenuMode(isEnable);
            layersListPanel.Visible = isEnable;
            IsLayersListActive = isEnable;
            if (_ribbonTitle != null)
                _ribbonTitle.MenuLabelText = isEnable ? Resources.LayersList : Resources.Toolbox;
            MaximizedAction?.Invoke(IsLayersListActive, IsLayersListActive ? leftPanelWidth : MinimizedWidth);
        }

        private void OnReportExplorerSizeChanged(object sender, EventArgs e)
        {
            // A width of 0 is ignored so the last useful width is kept.
            if (reportExplorerPanel.Width == 0)
                return;
            // For example, a 245 pixel panel gives 245 + 50 = 295, while a 3 pixel panel gives 5
            // with no MinimizedWidth added.
            leftPanelWidth = reportExplorerPanel.Width < minPanelWidth ? minPanelWidth : reportExplorerPanel.Width + MinimizedWidth;
        }

        private void OnGroupEditorSizeChanged(object sender, EventArgs e)
        {
            if (groupEditorPanel.Width == 0)
                return;
            leftPanelWidth = groupEditorPanel.Width < minPanelWidth ? minPanelWidth : groupEditorPanel.Width + MinimizedWidth;
        }

        private void OnLayersListSizeChanged(object sender, EventArgs e)
        {
            if (layersListPanel.Width == 0)
                return;
            leftPanelWidth = layersListPanel.Width < minPanelWidth ? minPanelWidth : layersListPanel.Width + MinimizedWidth;
        }

        private void OnDesignerLayoutChanged(object sender, LayoutChangedArgs e)
        {
            // Only a report load clears the tool buttons; other layout changes leave them as they
            // are.
            if (e.Type == LayoutChangeType.ReportLoad)
                AllToolBtnsReset();
        }

        private void AllToolBtnsReset()
        {
            foreach (var btn in _toolBtns)
            {
                if (btn.Active == false)
                    continue;
                btn.Active = false;
            }
        }

        /// <summary>
        /// Needs the controls created by InitializeComponent, and collects the hover buttons after
        /// their tooltips are attached.
        /// </summary>
        private void InitToolBtns()
        {
            toolTip.SetToolTip(previewBtn, Resources.Preview);
            toolTip.SetToolTip(reportExplorerBtn, Resources.ReportExplorer);
            toolTip.SetToolTip(groupEditorBtn, Resources.GroupEditor);
            toolTip.SetToolTip(layersListBtn, Resources.LayersEditor);
            FillButtonsList();
        }

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it releases that as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatToolBox));
            mainPanel = new Panel();
            toolbox = new Design.Toolbox.FlatToolbox();
            controlsPanel = new Panel();
            layersListBtn = new ToolHoverButton();
            groupEditorBtn = new ToolHoverButton();
            reportExplorerBtn = new ToolHoverButton();
            previewBtn = new ToolHoverButton();
            reportExplorerPanel = new Panel();
            reportExplorer = new Design.ReportExplorer.FlatReportExplorer();
            basePanel = new Panel();
            layersListPanel = new Panel();
            flatLayerList = new FlatLayerList();
            groupEditorPanel = new Panel();
            groupEditor = new FlatGroupEditor();
            toolTip = new ToolTip(components);
            mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.toolbox).BeginInit();
            controlsPanel.SuspendLayout();
            reportExplorerPanel.SuspendLayout();
            basePanel.SuspendLayout();
            layersListPanel.SuspendLayout();
            groupEditorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.BackColor = Color.FromArgb(0xE0,0xE0,0xE0);
            this.mainPanel.Controls.Add(this.toolbox);
            this.mainPanel.Controls.Add(this.controlsPanel);
            this.mainPanel.Name = "mainPanel";
            // 
            // toolbox
            // 
            this.toolbox.BackColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.toolbox.DesignerHost = null;
            resources.ApplyResources(this.toolbox, "toolbox");
            this.toolbox.Maximized = false;
            this.toolbox.Name = "toolbox";
            // 
            // controlsPanel
            // 
            resources.ApplyResources(this.controlsPanel, "controlsPanel");
            this.controlsPanel.Controls.Add(layersListBtn);
            this.controlsPanel.Controls.Add(this.groupEditorBtn);
            this.controlsPanel.Controls.Add(this.reportExplorerBtn);
            this.controlsPanel.Controls.Add(this.previewBtn);
            this.controlsPanel.Name = "controlsPanel";
            // 
            // layersListBtn
            // 
            this.layersListBtn.Active = false;
            this.layersListBtn.ActiveColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.layersListBtn.ActiveFontColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.layersListBtn.BackColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            resources.ApplyResources(this.layersListBtn, "layersListBtn");
            this.layersListBtn.FlatAppearance.BorderSize = 0;
            this.layersListBtn.ForeColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.layersListBtn.HorizontalTextOffset = 40;
            this.layersListBtn.HoverColor = Color.FromArgb(0xD8, 0xD8, 0xD8);
            this.layersListBtn.Image = Resources.layers_icon;
            this.layersListBtn.ImagePosition = new Point(15, 7);
            this.layersListBtn.ImageSize = new Size(24, 24);
            this.layersListBtn.IsTextShown = false;
            this.layersListBtn.Name = "layersListBtn";
            this.layersListBtn.NonActiveColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.layersListBtn.NonActiveFontColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.layersListBtn.UseVisualStyleBackColor = false;
            this.layersListBtn.Click += layersListBtn_Click;
            // 
            // groupEditorBtn
            // 
            this.groupEditorBtn.Active = false;
            this.groupEditorBtn.ActiveColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.groupEditorBtn.ActiveFontColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.groupEditorBtn.BackColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            resources.ApplyResources(this.groupEditorBtn, "groupEditorBtn");
            this.groupEditorBtn.FlatAppearance.BorderSize = 0;
            this.groupEditorBtn.ForeColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.groupEditorBtn.HorizontalTextOffset = 40;
            this.groupEditorBtn.HoverColor = Color.FromArgb(0xD8,0xD8,0xD8);
            this.groupEditorBtn.ImagePosition = new Point(15, 7);
            this.groupEditorBtn.ImageSize = new Size(24, 24);
            this.groupEditorBtn.IsTextShown = false;
            this.groupEditorBtn.Name = "groupEditorBtn";
            this.groupEditorBtn.NonActiveColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.groupEditorBtn.NonActiveFontColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.groupEditorBtn.UseVisualStyleBackColor = false;
            this.groupEditorBtn.Click += groupEditorBtn_Click;
            // 
            // reportExplorerBtn
            // 
            this.reportExplorerBtn.Active = false;
            this.reportExplorerBtn.ActiveColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.reportExplorerBtn.ActiveFontColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.reportExplorerBtn.BackColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            resources.ApplyResources(this.reportExplorerBtn, "reportExplorerBtn");
            this.reportExplorerBtn.FlatAppearance.BorderSize = 0;
            this.reportExplorerBtn.ForeColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.reportExplorerBtn.HorizontalTextOffset = 40;
            this.reportExplorerBtn.HoverColor = Color.FromArgb(0xD8, 0xD8, 0xD8);
            this.reportExplorerBtn.ImagePosition = new Point(15, 7);
            this.reportExplorerBtn.ImageSize = new Size(24, 24);
            this.reportExplorerBtn.IsTextShown = false;
            this.reportExplorerBtn.Name = "reportExplorerBtn";
            this.reportExplorerBtn.NonActiveColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.reportExplorerBtn.NonActiveFontColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.reportExplorerBtn.UseVisualStyleBackColor = false;
            this.reportExplorerBtn.Click += reportExplorerBtn_Click;
            // 
            // previewBtn
            // 
            this.previewBtn.Active = false;
            this.previewBtn.ActiveColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.previewBtn.ActiveFontColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.previewBtn.BackColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            resources.ApplyResources(this.previewBtn, "previewBtn");
            this.previewBtn.FlatAppearance.BorderSize = 0;
            this.previewBtn.ForeColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.previewBtn.HorizontalTextOffset = 40;
            this.previewBtn.HoverColor = Color.FromArgb(0xD8, 0xD8, 0xD8);
            this.previewBtn.ImagePosition = new Point(15, 7);
            this.previewBtn.ImageSize = new Size(24, 24);
            this.previewBtn.IsTextShown = false;
            this.previewBtn.Name = "previewBtn";
            this.previewBtn.NonActiveColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.previewBtn.NonActiveFontColor = Color.FromArgb(0x50, 0x50, 0x50);
            this.previewBtn.UseVisualStyleBackColor = false;
            this.previewBtn.Click += PreviewBtn_Click;
            // 
            // reportExplorerPanel
            // 
            this.reportExplorerPanel.BackColor = Color.FromArgb(0xE0, 0xE0, 0xE0);
            this.reportExplorerPanel.Controls.Add(reportExplorer);
            resources.ApplyResources(this.reportExplorerPanel, "reportExplorerPanel");
            this.reportExplorerPanel.Name = "reportExplorerPanel";
            // 
            // reportExplorer
            // 
            resources.ApplyResources(this.reportExplorer, "reportExplorer");
            this.reportExplorer.BackColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.reportExplorer.Name = "reportExplorer";
            this.reportExplorer.ReportDesigner = null;
            // 
            // basePanel
            // 
            resources.ApplyResources(this.basePanel, "basePanel");
            this.basePanel.Controls.Add(this.layersListPanel);
            this.basePanel.Controls.Add(this.groupEditorPanel);
            this.basePanel.Controls.Add(this.reportExplorerPanel);
            this.basePanel.Controls.Add(this.mainPanel);
            this.basePanel.Name = "basePanel";
            // 
            // layersListPanel
            // 
            this.layersListPanel.BackColor = Color.FromArgb(0xE0, 0xE0, 0xE0);
            this.layersListPanel.Controls.Add(this.flatLayerList);
            resources.ApplyResources(this.layersListPanel, "layersListPanel");
            this.layersListPanel.Name = "layersListPanel";
            // 
            // flatLayerList
            // 
            resources.ApplyResources(this.flatLayerList, "flatLayerList");
            this.flatLayerList.BackColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.flatLayerList.Name = "flatLayerList";
            this.flatLayerList.ReportDesigner = null;
            // 
            // groupEditorPanel
            // 
            this.groupEditorPanel.BackColor = Color.FromArgb(0xE0, 0xE0, 0xE0);
            this.groupEditorPanel.Controls.Add(this.groupEditor);
            resources.ApplyResources(this.groupEditorPanel, "groupEditorPanel");
            this.groupEditorPanel.Name = "groupEditorPanel";
            // 
            // groupEditor
            // 
            resources.ApplyResources(this.groupEditor, "groupEditor");
            this.groupEditor.BackColor = Color.FromArgb(0xF1, 0xF1, 0xF1);
            this.groupEditor.Name = "groupEditor";
            this.groupEditor.ReportDesigner = null;
            // 
            // FlatToolBox
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = Color.Silver;
            this.Controls.Add(this.basePanel);
            this.Name = "FlatToolBox";
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.toolbox).EndInit();
            this.controlsPanel.ResumeLayout(false);
            this.reportExplorerPanel.ResumeLayout(false);
            this.basePanel.ResumeLayout(false);
            this.layersListPanel.ResumeLayout(false);
            this.groupEditorPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
