/*
 * Hosts the report definition designer in a user control with three fill-docked panels for design,
 * script and preview. A DesignerTabController switches between the panels, and a
 * CustomLayoutContainer docked at the bottom shows their tab buttons and a zoom slider. The
 * constructor wires the tab controller, the theme manager, an initialization service, and the
 * command-state and component-change notifications. The initialization service later calls back to
 * set up the toolbox and, for fixed-page reports, a page tab strip. Switching panels creates the
 * preview viewer and the script editor view on demand, reloads or cancels the preview, and enables
 * the toolbox only on the design panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Design.Toolbox;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using TabAlignment = System.Windows.Forms.TabAlignment;
    internal sealed class ReportDefinitionDesignerView : UserControl, IColorableControl
    {
        /// <summary>
        /// The wrapped designer; its DesignerHost supplies every service this view looks up, and
        /// InitializeComponent docks the same control into _pageDesigner.
        /// </summary>
        private readonly ReportDefinitionDesigner _reportDefinitionDesigner;
        private DesignerTabController _designerTabController;
        private Panel _pageDesigner;
        private Panel _pageScript;
        private Panel _pagePreview;
        private readonly IDesignerHost _designerHost;
        /// <summary>
        /// Null until the Viewer property first creates it; Dispose unhooks it and resets it to
        /// null.
        /// </summary>
        private CorePreview _viewer;
        /// <summary>
        /// Filled on first read of CommandsStatusService.
        /// </summary>
        private ICommandsStatusService _commandStatusService;
        private CustomLayoutContainer _customLayoutContainer;
        private CoreNotificationService _notificationService;
        /// <summary>
        /// Replaced together with _fplTabControl on each EnsureFplReport run; the previous pair is
        /// detached there before new ones are built.
        /// </summary>
        private FplTabController _fplTabController;
        private CustomTabControl _fplTabControl;
        private bool _previewTabVisible;
        private bool _scriptTabVisible;
        /// <summary>
        /// Set after the script panel is first selected, so the code editor view is added to
        /// _pageScript at most once; it becomes true even when no editor was returned.
        /// </summary>
        private bool _codeEditorViewCreated;
        private Designer _designerControl;
        internal event EventHandler SelectedPageChanging;

        internal event EventHandler SelectedPageChanged;

        internal event EventHandler<SelectedTabChangedEventArgs> SelectedTabChanged;

        /// <summary>
        /// Registered in the service container by the constructor; Initialize prepares the toolbox
        /// first and then builds the fixed-page tab strip.
        /// </summary>
        private sealed class InitializationService : IInitializationService
        {
            private readonly ReportDefinitionDesignerView _reportDefinitionDesignerView;

            public InitializationService(ReportDefinitionDesignerView reportDefinitionDesignerView)
            {
                _reportDefinitionDesignerView = reportDefinitionDesignerView;
            }

            public void Initialize()
            {
                _reportDefinitionDesignerView._reportDefinitionDesigner.InitToolbox();
                _reportDefinitionDesignerView.EnsureFplReport();
            }
        }

        /// <summary>
        /// Collects each FPL tab controller and tab control built by EnsureFplReport so Dispose can
        /// release them together.
        /// </summary>
        private DisposablesCollection _disposables = new DisposablesCollection();

        #region Constructors

        /// <summary>
        /// InitializeComponent must run before the SelectionChanged subscription because it creates
        /// _designerTabController. Theme, initialization and component-change wiring happen only
        /// when the host exposes an IServiceContainer. The final UpdateToolbox call sets the
        /// toolbox's enabled state to match the initially selected panel.
        /// </summary>
        public ReportDefinitionDesignerView(ReportDefinitionDesigner reportDefinitionDesigner)
        {
            _reportDefinitionDesigner = reportDefinitionDesigner;
            _designerHost = reportDefinitionDesigner.DesignerHost;
            InitializeComponent();
            _designerTabController.SelectionChanged += DesignerTabControllerSelectionChanged;

            var container = _designerHost.GetService(typeof(IServiceContainer)) as IServiceContainer;
            if (container != null)
            {
                // Prefers a registered IThemeManager and otherwise takes the one from
                // ArDesigner.IPackageService; both may be missing, so every later use goes through
                // ?.
                ThemeManager = (container?.GetService(typeof(IThemeManager)) as IThemeManager) ??
                               (container?.GetService(typeof(ArDesigner.IPackageService)) as ArDesigner.IPackageService)?.ThemeManager;
                ThemeManager?.AddControl(this);
                container.AddService(typeof(IInitializationService), new InitializationService(this));
                _notificationService = _designerHost.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
                if (_notificationService != null)
                {
                    _notificationService.ComponentChanged += OnComponentChanged;
                }
            }
            CommandsStatusService.CommandsStateChanged += CommandStatusServiceOnCommandsStateChanged;

            UpdateToolbox();
        }

        #endregion

        IThemeManager ThemeManager { get; }

        /// <summary>
        /// Combines the design panel's own background and text colours with the colourable elements
        /// of the script and preview panels' child components.
        /// </summary>
        public IEnumerable<ColorableElement> GetElements()
        {
            return 
                GetDesignerPanelElements()
                .Concat(_pageScript.GetComponentElements())
                .Concat(_pagePreview.GetComponentElements());
        }

        private IEnumerable<ColorableElement> GetDesignerPanelElements()
        {
            return new ColorableElement[]
            {
                new ColorableElement()
                {
                    ControlType = ControlType.PageDesignerPanel,
                    ElementType = ElementType.Background,
                    ApplyColor = color => _pageDesigner.BackColor = color
                },
                new ColorableElement()
                {
                    ControlType = ControlType.PageDesignerPanel,
                    ElementType = ElementType.Text,
                    ApplyColor = color => _pageDesigner.ForeColor = color
                }
            };
        }

        /// <summary>
        /// Only the layout container is reported as a child for theming; the FPL tab controller is
        /// added to the theme manager separately in EnsureFplReport.
        /// </summary>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            return new[] {_customLayoutContainer};
        }

        public Action<IColorableControl> ReApplyColors { get; set; }

        /// <summary>
        /// 状態変更を処理
        /// </summary>
        void CommandStatusServiceOnCommandsStateChanged(object sender, EventArgs eventArgs)
        {
            // Before the designer has a ReportDesigner there are no button states or zoom level to
            // reflect.
            if (_reportDefinitionDesigner == null || _reportDefinitionDesigner.ReportDesigner == null)
            {
                return;
            }

            _customLayoutContainer.UpdateButtonStates();

            // Keeps the zoom slider in step with the conversion service's current scaling factor
            // after every command state change.
            _customLayoutContainer.UpdateZoomSliderValue(_reportDefinitionDesigner.ConversionService.ScalingFactor);
        }

        /// <summary>
        /// Acts only when the root component is a PageReport that Utils.IsFplReport accepts. It
        /// builds a tab strip with one empty TabPage per fixed page, registers its controller as
        /// IFplTabPagesService, and docks the strip at the bottom of the design panel.
        /// </summary>
        private void EnsureFplReport()
        {
            var pageReport = _designerHost.RootComponent as PageReport;
            if (pageReport == null)
            {
                Trace.TraceError("PageReport is null");
                return;
            }

            if (!Utils.IsFplReport(pageReport))
                return;

            var behaviorService = _designerHost.GetService(typeof(BehaviorService)) as BehaviorService;
            var undoService = _designerHost.GetService(typeof(UndoService)) as UndoService;
            var tabControl = new CustomTabControl();
            var container = _designerHost.GetService(typeof(IServiceContainer)) as IServiceContainer;

            // Each run creates a new tab control and adds it to the design panel. The old
            // controller is disposed here, and the old tab control is removed from the design
            // panel and disposed.
            if (_fplTabController != null)
            {
                ThemeManager?.RemoveControl(_fplTabController);
                if (_fplTabControl != null)
                {
                    _pageDesigner.Controls.Remove(_fplTabControl);
                    _fplTabControl.Dispose();
                }
                _fplTabController.SelectedTabIndexChanging -= FplTabController_OnSelectedTabIndexChanging;
                _fplTabController.SelectedTabIndexChanged -= FplTabController_OnSelectedTabIndexChanged;
                _fplTabController.Dispose();
            }

            // The controller receives the new tab control together with the behaviour, undo and
            // designer services it works with; its index events are re-raised through this view.
            _fplTabController = new FplTabController(tabControl, behaviorService, undoService, _reportDefinitionDesigner, DesignerControl);
            _fplTabControl = tabControl;
            _fplTabController.SelectedTabIndexChanging += FplTabController_OnSelectedTabIndexChanging;
            _fplTabController.SelectedTabIndexChanged += FplTabController_OnSelectedTabIndexChanged;
            _disposables.Add(_fplTabController, tabControl);
            // Without a container the new controller and tab control are already tracked in
            // _disposables but are never registered, filled, themed or added to the panel.
            if (container == null)
            {
                Trace.TraceError("IServiceContainer is unavailable");
                return;
            }

            container.AddService(typeof(IFplTabPagesService), _fplTabController);

            // One tab per page of the fixed page definition; for example, a definition with three
            // pages gives three tabs, and a missing definition gives none.
            var fixedPage = Utils.GetFixedPageDefinition(pageReport.Report);
            if (fixedPage != null)
            {
                for (int i = 0; i < fixedPage.Pages.Count; i++)
                {
                    tabControl.Controls.Add(new TabPage());
                }
            }

            tabControl.AllowDrop = true;
            tabControl.AllowDragNDropStart = false;
            tabControl.Dock = DockStyle.Bottom;
            tabControl.Alignment = TabAlignment.Bottom;
            tabControl.DisplayStyle = TabStyle.VisualStudio;
            // Only the heights are fixed here (strip 24, tab items 15); the widths keep their
            // current values.
            tabControl.Size = new Size(tabControl.Size.Width, 24);
            tabControl.ItemSize = new Size(tabControl.ItemSize.Width, 15);
            tabControl.BackColor = SystemColors.Control;
            ThemeManager?.AddControl(_fplTabController);
            _pageDesigner.Controls.Add(tabControl);
        }

        /// <summary>
        /// Re-raised as SelectedPageChanging with this view as sender, so subscribers never see the
        /// FPL controller.
        /// </summary>
        private void FplTabController_OnSelectedTabIndexChanging(object sender, EventArgs e)
        {
            OnSelectedPageChanging(this, e);
        }

        private void FplTabController_OnSelectedTabIndexChanged(object sender, EventArgs e)
        {
            OnSelectedPageChanged(this, e);
        }

        /// <summary>
        /// An index of -1 means no panel is selected, so no event is raised and no panel work is
        /// done.
        /// </summary>
        private void DesignerTabControllerSelectionChanged(object sender, EventArgs e)
        {
            if (_designerTabController.SelectedIndex == -1)
            {
                return;
            }
            // SelectedTabChanged fires before any panel-specific work below.
            OnSelectedTabChanged(this, new SelectedTabChangedEventArgs(_designerTabController.SelectedDesignerTab));
            if (_designerTabController.SelectedPanel == _pagePreview)
            {
                // The Viewer getter creates the preview on first use, so the first selection of
                // the preview panel both builds and reloads it.
                Viewer.Reload();
            }
            else if (_designerTabController.SelectedPanel == _pageScript && !_codeEditorViewCreated)
            {
                var uiService = _designerHost.GetService(typeof(CoreUIService)) as CoreUIService;
                if (uiService == null)
                {
                    // Without the UI service this returns before the flag is set and also skips
                    // the toolbox, command-state and layout-container updates at the end of the
                    // method.
                    return;
                }

                var codeEditor = uiService.GetCodeEditor();
                if (codeEditor != null)
                {
                    codeEditor.CodeEditorView.Dock = DockStyle.Fill;
                    _pageScript.Controls.Add(codeEditor.CodeEditorView);
                    codeEditor.CodeEditorView.Focus();
                }
                // Set even when no editor was returned, so later selections do not try again.
                _codeEditorViewCreated = true;
            }

            if (_designerTabController.SelectedPanel == _pageDesigner)
            {
                // Returning to the design panel cancels preview work; if the preview was never
                // opened, this read of Viewer creates it first.
                Viewer.Cancel();
            }

            UpdateToolbox();
            CommandsStatusService.InvalidateCommandsState();
            // The layout container is enabled only while the design panel is shown.
            _customLayoutContainer.SetEnabled(_designerTabController.SelectedPanel == _pageDesigner);
        }

        /// <summary>
        /// Any toolbox service found is refreshed, but only a BaseToolbox has its Enabled flag tied
        /// to whether the design panel is selected.
        /// </summary>
        internal void UpdateToolbox()
        {
            if (_designerHost != null)
            {
                if (_designerHost.GetService(typeof(IToolboxService)) is IToolboxService toolboxService)
                {
                    if (toolboxService is BaseToolbox toolbox)
                    {
                        toolbox.Enabled = _designerTabController.SelectedPanel == _pageDesigner;
                    }
                    toolboxService.Refresh();
                }
            }
        }

        /// <summary>
        /// A failed lookup is not cached, so each read queries the host again until the service is
        /// found.
        /// </summary>
        internal ICommandsStatusService CommandsStatusService => _commandStatusService ?? (_commandStatusService = _designerHost.GetService(typeof(ICommandsStatusService)) as ICommandsStatusService);

        internal DesignerTabController DesignerTabController => _designerTabController;

        /// <summary>
        /// The panels are registered in the order designer, script, preview, which matches their
        /// TabIndex values 0, 1 and 2, and each Tag carries the matching DesignerTab value. Layout
        /// is suspended on both the designer and this control while they are configured. The bottom
        /// container is added last; Windows Forms docks the last-added control first, so it takes
        /// the bottom edge before the fill panels.
        /// </summary>
        private void InitializeComponent()
        {
            _pageDesigner = new Panel();
            _pagePreview = new Panel();
            _pageScript = new Panel();
            _designerTabController = new DesignerTabController();
            _designerTabController.Panels.AddRange(new[] { _pageDesigner, _pageScript, _pagePreview });

            using (new SuspendLayoutTransaction(_reportDefinitionDesigner))
            using (new SuspendLayoutTransaction(this))
            {
                this._reportDefinitionDesigner.Dock = DockStyle.Fill;

                this._pageDesigner.DockPadding.Bottom = 2;
                this._pageDesigner.Location = new Point(0, 0);
                this._pageDesigner.Name = "_pageDesigner";
                this._pageDesigner.Size = new Size(646, 411);
                this._pageDesigner.TabIndex = 0;
                this._pageDesigner.Dock = DockStyle.Fill;
                this._pageDesigner.Visible = true;
                this._pageDesigner.Text = CommonResources.DesignerTabPage;
                this._pageDesigner.Tag = DesignerTab.Designer;

                this._pageScript.DockPadding.Bottom = 2;
                this._pageScript.Location = new Point(0, 0);
                this._pageScript.Name = "_pageScript";
                this._pageScript.Size = new Size(646, 411);
                this._pageScript.TabIndex = 1;
                this._pageScript.Dock = DockStyle.Fill;
                this._pageScript.Visible = true;
                this._pageScript.Text = CommonResources.ScriptTabPage;
                this._pageScript.Tag = DesignerTab.Script;
                this._pagePreview.DockPadding.Bottom = 2;
                this._pagePreview.Location = new Point(0, 0);
                this._pagePreview.Name = "_pagePreview";
                this._pagePreview.Size = new Size(646, 411);
                this._pagePreview.TabIndex = 2;
                this._pagePreview.Dock = DockStyle.Fill;
                this._pagePreview.Visible = true;
                this._pagePreview.Text = CommonResources.PreviewTabPage;
                this._pagePreview.Tag = DesignerTab.Preview;

                this._pageDesigner.Controls.Add(_reportDefinitionDesigner);

                this.Name = "ReportDefinitionDesignerView";
                this.Size = new Size(654, 437);
                
                this._customLayoutContainer = new CustomLayoutContainer(_designerTabController, _designerHost)
                {
                    Dock = DockStyle.Bottom
                };
                this.Controls.Add(_pageDesigner);
                this.Controls.Add(_pageScript);
                this.Controls.Add(_pagePreview);
                this.Controls.Add(_customLayoutContainer);
            }
        }

        /// <summary>
        /// Reacts only to changes of the Report's GridMode member: if the grid is not drawn,
        /// DrawGrid is switched on through its shadow property descriptor.
        /// </summary>
        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Member != null && e.Component is PageReportModel.Report)
            {
                switch (e.Member.Name)
                {
                    case "GridMode":
                        if (_reportDefinitionDesigner.ReportDesigner.DrawGrid == false)
                        {
                            _reportDefinitionDesigner.ReportDesigner.ShadowProperties["DrawGrid"].SetValue(
                                _reportDefinitionDesigner.ReportDesigner.Report,
                                true);
                        }

                        break;
                }
            }
        }


        /// <summary>
        /// Runs once because of the IsDisposed guard. Theme registrations are removed first, then
        /// the viewer, tab controller, notification and FPL controller handlers are detached.
        /// _disposables then releases the tracked FPL controllers and tab controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                if (_fplTabController != null)
                {
                    ThemeManager?.RemoveControl(_fplTabController);
                }
                ThemeManager?.RemoveControl(this);

                if (_viewer != null)
                {
                    _viewer.LocateDataSource -= OnLocateDataSource;
                    _viewer.LocateCredentials -= OnLocateCredentials;
                    _viewer.Dispose();
                    _viewer = null;
                }

                if (_designerTabController != null)
                {
                    _designerTabController.SelectionChanged -= DesignerTabControllerSelectionChanged;
                    _designerTabController.Panels.Clear();
                    _designerTabController = null;
                }
                // If the service was never cached, this read looks it up again from the host.
                CommandsStatusService.CommandsStateChanged -= CommandStatusServiceOnCommandsStateChanged;

                if (_notificationService != null)
                {
                    _notificationService.ComponentChanged -= OnComponentChanged;
                    _notificationService = null;
                }

                if (_fplTabController != null)
                {
                    _fplTabController.SelectedTabIndexChanging -= FplTabController_OnSelectedTabIndexChanging;
                    _fplTabController.SelectedTabIndexChanged -= FplTabController_OnSelectedTabIndexChanged;
                    _fplTabController = null;
                }

                if (_disposables != null)
                {
                    _disposables.Dispose();
                    _disposables = null;
                }

                _pageDesigner = null;
                _pagePreview = null;
                _pageScript = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reading this creates the preview viewer if it does not exist yet.
        /// </summary>
        internal Viewer.Win.Viewer ReportViewer => Viewer.ReportViewer;

        #region Viewer

        /// <summary>
        /// レポートプレビュア
        /// </summary>
        private CorePreview Viewer
        {
            // The first read creates the preview, initializes it against the designer host, hooks
            // its events and adds it to the preview panel; later reads return that same instance.
            get
            {
                if (_viewer == null)
                {
                    // _viewerを初期化
                    _viewer = new CorePreview
                    {
                        Size = new Size(100, 100),
                        Dock = DockStyle.Fill
                    };
                    _viewer.Initialize(_designerHost);
                    _viewer.LocateDataSource += OnLocateDataSource;
                    _viewer.LocateCredentials += OnLocateCredentials;
                    // Forwards the preview's refresh request to subscribers of this view's
                    // RefreshReportEvent, if any.
                    _viewer.RefreshReportEvent += () => RefreshReportEvent?.Invoke();
                    this._pagePreview.Controls.Add(_viewer);
                }

                return _viewer;
            }
        }

        /// <summary>
        /// Passes the viewer's data source request on with its original sender; with no subscriber
        /// the request is left unanswered.
        /// </summary>
        private void OnLocateDataSource(object sender, LocateDataSourceEventArgs args)
        {
            if (LocateDataSource != null)
            {
                LocateDataSource(sender, args);
            }
        }

        /// <summary>
        /// Passes the viewer's credentials request on with its original sender; with no subscriber
        /// the request is left unanswered.
        /// </summary>
        private void OnLocateCredentials(object sender, LocateCredentialsEventArgs args)
        {
            if (LocateCredentials != null)
            {
                LocateCredentials(sender, args);
            }
        }
        internal event LocateDataSourceEventHandler LocateDataSource;
        internal event LocateCredentialsEventHandler LocateCredentials;

        internal event Action RefreshReportEvent;

        #endregion

        #region SelectedTab

        /// <summary>
        /// 表示されているタブまたは、開くタブを保持
        /// </summary>
        public DesignerTab SelectedDesignerTab
        {
            // After Dispose has cleared the controller, this returns (DesignerTab)(-1) instead of
            // a real tab.
            get
            {
                if (_designerTabController == null)
                {
                    return (DesignerTab)(-1);
                }
                return _designerTabController.SelectedDesignerTab;
            }
            // Ignored once the controller has been cleared by Dispose.
            set
            {
                if (_designerTabController != null)
                {
                    _designerTabController.SelectedDesignerTab = value;
                }
            }
        }

        #endregion

        #region ScriptEditor

        /// <summary>
        /// Looks the UI service up on every read and returns whatever editor it holds; unlike the
        /// selection handler, it never adds the editor's view to a panel.
        /// </summary>
        internal ICodeEditor ScriptEditor
        {
            get
            {
                var uiService = _designerHost.GetService(typeof(CoreUIService)) as CoreUIService;
                if (uiService == null)
                {
                    return null;
                }
                return uiService.GetCodeEditor();
            }
        }

        #endregion
        #region PreviewTabVisible

        /// <summary>
        /// プレビュータブの表示を制御
        /// </summary>
        internal bool PreviewTabVisible
        {
            get
            {
                return _previewTabVisible;
            }
            set
            {
                // An unchanged value skips layout; a change triggers OnLayout, which recomputes
                // the tab button visibility.
                if (_previewTabVisible == value)
                {
                    return;
                }
                _previewTabVisible = value;
                PerformLayout();
            }
        }

        #endregion
        #region ScriptTabVisible

        /// <summary>
        /// スクリプトタブの表示を制御
        /// </summary>
        internal bool ScriptTabVisible
        {
            get
            {
                return _scriptTabVisible;
            }
            set
            {
                // An unchanged value skips layout; a change triggers OnLayout, which recomputes
                // the tab button visibility.
                if (_scriptTabVisible == value)
                {
                    return;
                }
                _scriptTabVisible = value;
                PerformLayout();
            }
        }

        #endregion
        #region TabビジュアルButton制御

        private bool _reportTabsVisible = true;
        private bool _reportTabsPanelVisible = true;

        /// <summary>
        /// レポートのタブ類の表示を制御
        /// </summary>
        internal bool ReportTabsVisible
        {
            get
            {
                return _reportTabsVisible;
            }
            // Unlike the script and preview flags, this setter triggers layout even when the value
            // does not change.
            set
            {
                _reportTabsVisible = value;
                PerformLayout();
            }
        }

        /// <summary>
        /// レポートのタブパネルの表示を制御
        /// </summary>
        internal bool ReportTabsPanelVisible
        {
            get
            {
                return _reportTabsPanelVisible;
            }
            set
            {
                _reportTabsPanelVisible = value;
                PerformLayout();
            }
        }

        #endregion

        /// <summary>
        /// The script and preview buttons need both ReportTabsVisible and their own flag. For
        /// example, ReportTabsVisible true, ScriptTabVisible false and PreviewTabVisible true shows
        /// only the designer and preview buttons. ReportTabsPanelVisible hides the whole container
        /// independently of these flags.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (_customLayoutContainer != null)
            {
                _customLayoutContainer.DesignerTabButtonVisible = ReportTabsVisible;
                _customLayoutContainer.ScriptTabButtonVisible =
                    ReportTabsVisible && ScriptTabVisible;
                _customLayoutContainer.PreviewTabButtonVisible =
                    ReportTabsVisible && PreviewTabVisible;
                _customLayoutContainer.Visible = ReportTabsPanelVisible;
            }

            base.OnLayout(levent);
        }

        #region Event

        /// <summary>
        /// Raises SelectedPageChanging with the given sender and arguments; nothing happens without
        /// subscribers.
        /// </summary>
        private void OnSelectedPageChanging(object sender, EventArgs arg)
        {
            if (SelectedPageChanging != null)
            {
                SelectedPageChanging(sender, arg);
            }
        }

        private void OnSelectedPageChanged(object sender, EventArgs arg)
        {
            if (SelectedPageChanged != null)
            {
                SelectedPageChanged(sender, arg);
            }
        }

        /// <summary>
        /// Raises SelectedTabChanged with the given sender and arguments; nothing happens without
        /// subscribers.
        /// </summary>
        private void OnSelectedTabChanged(object sender, SelectedTabChangedEventArgs args)
        {
            if (SelectedTabChanged != null)
            {
                SelectedTabChanged(sender, args);
            }
        }

        /// <summary>
        /// Ctrl plus wheel on the design tab zooms; any other wheel use scrolls the view. In both
        /// cases the base handler runs only when the designer reports that it did not handle the
        /// event.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            //ズーム
            if ((ModifierKeys & Keys.Control) == Keys.Control && (SelectedDesignerTab == DesignerTab.Designer))
            {
                if (!_reportDefinitionDesigner.UpdateZoom(e))
                {
                    base.OnMouseWheel(e);
                }
            }
            else
            {
                if (!_reportDefinitionDesigner.ScrollView(e))
                {
                    base.OnMouseWheel(e);
                }
            }
        }
        #endregion

        /// <summary>
        /// Looked up through ArDesigner.IARDesignerService and cast to Designer; a null result is
        /// not cached, so the lookup repeats on the next read.
        /// </summary>
        private Designer DesignerControl => _designerControl ?? (_designerControl =
                _reportDefinitionDesigner.DesignerHost.GetService(typeof(ArDesigner.IARDesignerService)) as Designer);
    }
}
