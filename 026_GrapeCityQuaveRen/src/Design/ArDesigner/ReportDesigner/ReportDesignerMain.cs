/*
 * Hosts a report designer with three tabs: a layout designer, a script editor and a preview
 * viewer. It switches the visible panel whenever the tab controller's selection changes. The
 * constructor gets shared services from the designer host and subscribes to component changes, so
 * property edits keep the script editor, the horizontal ruler and the report script in step.
 * Selecting the preview tab either reuses the last preview or rebuilds it in one of three ways:
 * from a resolved report type in a temporary AppDomain, from a serialized layout in a temporary
 * AppDomain, or from an in-place clone of the root report. The script editor and viewer are
 * created lazily and themed on creation, and Dispose unhooks the event subscriptions and tears the
 * panels and preview objects down.
 */
using DataDynamics.Globalization;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Design.ArDesigner.Editor;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Design.Toolbox;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Toolbar;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
    /// <summary>
    /// Also acts as a colorable control, so a theme manager can recolor the three tab panels and
    /// the bottom layout container together.
    /// </summary>
    internal sealed class ReportDesignerMain : UserControl, IColorableControl
    {
        private readonly IComponentChangeService _componentChangeService;
        private readonly IDesignerHost _designerHost;
        private readonly IPackageService _packageService;
        private readonly ICodeDomPackageService _codeDomPackageService;
        private readonly ICommandsStatusService _commandsStatus;
        private readonly ReportDesigner _reportDesigner;
        private readonly Container components;

        private IARDesignerService _endUserDesignerService;
        private DesignerTabPage _designerPanel;
        private Panel _previewPanel;
        private Panel _scriptPanel;
        /// <summary>
        /// Clone of the root report that the preview viewer runs directly; it is set only on the
        /// in-place preview path and is kept so later preview selections can reuse it.
        /// </summary>
        private SectionReport _previewReport;
        /// <summary>
        /// Document rebuilt from the bytes returned by a temporary AppDomain run; it is disposed
        /// and replaced each time the preview is rebuilt.
        /// </summary>
        private SectionDocument _previewDocument;
        private SectionReport _report;
        private bool _reportLoading;
        private ScriptEditor _scriptEditor;
        private DesignerTabController _designerTabController;
        private Viewer.Win.Viewer _viewer;
        private CustomLayoutContainer _customLayoutContainer;
        private bool _previewTabVisible = false;
        /// <summary>
        /// Set by the current report's LayoutLoaded event, and cleared after each preview attempt;
        /// while set, the next preview selection cannot reuse the previous preview.
        /// </summary>
        private bool _newReportLoaded;
        /// <summary>
        /// Like _newReportLoaded, but raised from outside through InvalidateViewer; both flags are
        /// reset in the finally block of OnPreviewPanelSelected.
        /// </summary>
        private bool _invalidateViewer;
        private SectionDocument _viewerDocument;

        public bool ReportTabsPanelVisible { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the ReportDesignerMain class.
        /// </summary>
        public ReportDesignerMain(ReportDesigner reportDesigner)
        {
            _reportDesigner = reportDesigner;
            _designerHost = _reportDesigner.Host;

            // Must run before the subscriptions below, because it creates _designerTabController
            // and the panels that the handlers use.
            InitializeComponent();

            _componentChangeService = _designerHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if(_componentChangeService != null)
            {
                _componentChangeService.ComponentChanged += componentChangeService_ComponentChanged;
            }

            // If the host has no commands status service, one is created and registered on the
            // host, so later lookups through the host get this same instance.
            _commandsStatus = (ICommandsStatusService)_designerHost.GetService(typeof(ICommandsStatusService));
            if(_commandsStatus == null)
            {
                _commandsStatus = new CommandsStatusService(_designerHost);
                _designerHost.AddService(typeof(ICommandsStatusService), _commandsStatus);
            }

            _packageService = reportDesigner.PackageService;
            _codeDomPackageService = reportDesigner.CodeDomPackageService;

            // theming service can be set from outside
            var themeManager = _designerHost.GetService(typeof(IThemeManager)) as IThemeManager;
            if(themeManager != null)
                ThemeManager = themeManager;
            else
            {
                ThemeManager = _packageService?.ThemeManager;
            }
            ThemeManager?.AddControl(this);

            _designerTabController.SelectionChanged += DesignerTabControllerSelectionChanged;
            _commandsStatus.CommandsStateChanged += CommandsStatusOnCommandsStateChanged;
            // Turning PreviewTabVisible from false to true triggers PerformLayout, so OnLayout
            // applies the tab-button visibility right away.
            ReportTabsPanelVisible = ReportTabsVisible = PreviewTabVisible = ScriptTabVisible = true;
        }

        private IThemeManager ThemeManager { get; }

        /// <summary>
        /// Gets color elements of the control.
        /// </summary>
        public IEnumerable<ColorableElement> GetElements()
        {
            // Joins the color elements of all three tab panels, in the order designer, script,
            // preview.
            return _designerPanel.GetComponentElements().Concat(_scriptPanel.GetComponentElements()).Concat(_previewPanel.GetComponentElements());
        }

        /// <summary>
        /// Gets child controls of the control to be altered along with the control.
        /// </summary>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            // Only the bottom layout container is returned; the lazily created script editor and
            // viewer are themed through their own AddControl calls instead.
            return new[] { _customLayoutContainer };
        }

        /// <summary>
        /// Apply this delegate to all control using the same theme as main.
        /// </summary>
        public Action<IColorableControl> ReApplyColors { get; set; }

        /// <summary>
        /// Any change in command state refreshes the layout container's buttons and resets the zoom
        /// slider to the last value stored through Zoom.
        /// </summary>
        private void CommandsStatusOnCommandsStateChanged(object sender, EventArgs eventArgs)
        {
            _customLayoutContainer.UpdateButtonStates();
            _customLayoutContainer.UpdateZoomSliderValue(_zoomVal);
        }

        /// <summary>
        /// The looked-up service is cached only when the lookup succeeds, so while the host has
        /// none, every access queries the host again.
        /// </summary>
        internal IARDesignerService EUDService
        {
            get
            {
                if(_endUserDesignerService == null && _designerHost != null)
                {
                    _endUserDesignerService = _designerHost.GetService(typeof(IARDesignerService)) as IARDesignerService;
                }
                return _endUserDesignerService;
            }
        }

        internal IDesignerHost DesignerHost
        {
            get
            {
                return _designerHost;
            }
        }

        internal ColorTheme ColorTheme
        {
            set
            {
                DesignerPage.ColorTheme = value;
            }
        }

        internal DesignerTabPage DesignerPage
        {
            get
            {
                return _designerPanel;
            }
        }

        internal Panel ScriptPage
        {
            get
            {
                return _scriptPanel;
            }
        }

        internal Panel PreviewPage
        {
            get
            {
                return _previewPanel;
            }
        }

        internal bool Loading
        {
            get
            {
                return _reportLoading;
            }
            set
            {
                _reportLoading = value;
            }
        }

        /// <summary>
        /// Inverse view of PreviewTabVisible; setting it goes through that setter, so the layout is
        /// redone only when the value actually changes.
        /// </summary>
        internal bool DisablePreview
        {
            get
            {
                return !PreviewTabVisible;
            }
            set
            {
                PreviewTabVisible = !value;
            }
        }

        /// <summary>
        /// Gets or sets the selected designer tab.
        /// </summary>
        public DesignerTab SelectedDesignerTab
        {
            // Returns the out-of-range value -1 once Dispose has cleared the tab controller.
            get
            {
                if(_designerTabController == null)
                    return (DesignerTab)(-1);
                else
                    return _designerTabController.SelectedDesignerTab;
            }
            // The FlatDesigner callback is told about the requested tab before the controller
            // switches, and it is told even when the controller is already gone.
            set
            {
                var designer = EUDService as FlatDesigner;
                designer?.DeignerTabChanged?.Invoke(value);

                if(_designerTabController != null)
                    _designerTabController.SelectedDesignerTab = value;
            }
        }

        internal DesignerTabController DesignerTabController
        {
            get
            {
                return _designerTabController;
            }
        }

        private float _zoomVal = 1F;

        /// <summary>
        /// The stored value is what CommandsStatusOnCommandsStateChanged later feeds back to the
        /// zoom slider, so the slider follows the last value set here.
        /// </summary>
        internal float Zoom
        {
            get => _zoomVal;
            set
            {
                _zoomVal = value;
                _designerPanel.ReportDesignerView.Zoom = value;
            }
        }

        public SectionReport Report
        {
            get
            {
                return _report;
            }
            // Assigning the same instance is ignored; otherwise the LayoutLoaded subscription
            // moves from the old report to the new one before the designer view is pointed at it.
            set
            {
                if(!ReferenceEquals(_report, value))
                {
                    if(_report != null)
                    {
                        _report.LayoutLoaded -= ReportOnLayoutLoaded;
                    }
                    _report = value;
                    if(_report != null)
                    {
                        _report.LayoutLoaded += ReportOnLayoutLoaded;
                    }
                    _designerPanel.ReportDesignerView.Report = _report;
                }
            }
        }

        private void ReportOnLayoutLoaded(object sender, EventArgs eventArgs)
        {
            _newReportLoaded = true;
        }

        /// <summary>
        /// Forces the next preview selection to rebuild instead of reusing the previous preview.
        /// </summary>
        internal void InvalidateViewer()
        {
            _invalidateViewer = true;
        }

        /// <summary>
        /// Does nothing until ReportViewer has created the viewer. The two validation exceptions
        /// propagate to OnPreviewPanelSelected, whose catch shows them in the viewer.
        /// </summary>
        private void LoadReportIntoViewer(SectionReport report)
        {
            if(_viewer == null)
            {
                return;
            }
            if(report.Sections.Count == 0)
            {
                throw new ArgumentException(CommonResources.InvalidReportNoSections);
            }
            _viewer.PreviewPages = Globals.PreviewPages;
            if(!string.IsNullOrEmpty(report.ReportServerUri))
            {
                throw new NotSupportedException(CommonResources.ServerReportNotSupported);
            }
            _viewer.LoadDocument(report);
        }

        /// <summary>
        /// Loads an already generated document; unlike the report overload it does no section or
        /// server checks.
        /// </summary>
        private void LoadReportIntoViewer(SectionDocument document)
        {
            if(_viewer == null)
            {
                return;
            }
            _viewer.PreviewPages = Globals.PreviewPages;
            _viewer.LoadDocument(document);
        }

        /// <summary>
        /// The editor is created on first access and added to the script panel. Its text-selection
        /// changes invalidate command state, so editing commands are re-evaluated as the caret
        /// moves.
        /// </summary>
        internal ScriptEditor ScriptEditor
        {
            get
            {
                if(_scriptEditor == null)
                {
                    _scriptEditor = new ScriptEditor
                    {
                        ReportDesignerMain = this,
                        Dock = DockStyle.Fill,
                        Bounds = _scriptPanel.ClientRectangle
                    };
                    _scriptEditor.EditControl.SelectionChanged += EditControlOnSelectionChanged;
                    _scriptPanel.Controls.Add(_scriptEditor);

                    ThemeManager?.AddControl(_scriptEditor);
                }
                return _scriptEditor;
            }
        }

        private void EditControlOnSelectionChanged(object sender, EventArgs eventArgs)
        {
            _commandsStatus.InvalidateCommandsState();
        }

        /// <summary>
        /// Created on first access, with a site proxy so the viewer can resolve services from the
        /// designer host. The viewer's hosting flag is set whenever a theme manager is present.
        /// </summary>
        internal Viewer.Win.Viewer ReportViewer
        {
            get
            {
                if(_viewer == null)
                {
                    _viewer = new Viewer.Win.Viewer
                    {
                        Size = new Size(100, 100),
                        Dock = DockStyle.Fill,
                        AnnotationDropDownVisible = false,
                        TouchModeButtonVisibility = TouchModeButtonVisibility.Hidden
                    };
                    _viewer.DockPadding.Right = 2;
                    _viewer.Site = new PreviewSiteProxy(_designerHost, _viewer);
                    _viewer.RunningInsideVisualStudio = ThemeManager != null;
                    _previewPanel.Controls.Add(_viewer);

                    ThemeManager?.AddControl(_viewer);
                }
                return _viewer;
            }
        }

        internal event EventHandler<SelectedTabChangedEventArgs> SelectedTabChanged;

        /// <summary>
        /// Teardown runs only once, guarded by IsDisposed. The tab controller's selection handler
        /// is removed before any panel is disposed, so panel teardown cannot re-enter
        /// DesignerTabControllerSelectionChanged.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && !IsDisposed)
            {
                ThemeManager?.RemoveControl(this);
                if(_customLayoutContainer != null)
                {
                    _customLayoutContainer.Dispose();
                    _customLayoutContainer = null;
                }

                _designerTabController.SelectionChanged -= DesignerTabControllerSelectionChanged;

                if(_report != null)
                {
                    _report.LayoutLoaded -= ReportOnLayoutLoaded;
                }
                components?.Dispose();

                if(_designerPanel != null)
                {
                    _designerPanel.Dispose();
                    _designerPanel = null;
                }

                if(_previewReport != null)
                {
                    // The preview report's document is disposed separately, before the report
                    // itself.
                    _previewReport.Document.Dispose();
                    _previewReport.Dispose();
                    _previewReport = null;
                }

                if(_previewDocument != null)
                {
                    _previewDocument.Dispose();
                    _previewDocument = null;
                }

                if(_viewer != null)
                {
                    ThemeManager?.RemoveControl(_viewer);
                    _viewer.Dispose();
                    _viewer = null;
                }

                if(_previewPanel != null)
                {
                    _previewPanel.Dispose();
                    _previewPanel = null;
                }

                if(_scriptEditor != null)
                {
                    ThemeManager?.RemoveControl(_scriptEditor);
                    // The editor may already be disposed, for example as a child of a disposed
                    // control; its handler is removed and it is disposed only if it is still
                    // alive.
                    if(!_scriptEditor.IsDisposed)
                    {
                        _scriptEditor.EditControl.SelectionChanged -= EditControlOnSelectionChanged;
                        _scriptEditor.Visible = false;
                        _scriptEditor.Dispose();
                    }
                    _scriptEditor = null;
                }

                if(_scriptPanel != null)
                {
                    _scriptPanel.Dispose();
                    _scriptPanel = null;
                }

                if(_designerTabController != null)
                {
                    _designerTabController.Panels.Clear();
                    _designerTabController = null;
                }

                if(_componentChangeService != null)
                {
                    _componentChangeService.ComponentChanged -= componentChangeService_ComponentChanged;
                }
                if(_commandsStatus != null)
                {
                    _commandsStatus.CommandsStateChanged -= CommandsStatusOnCommandsStateChanged;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The script and preview buttons need both the general tab flag and their own flag. For
        /// example, ReportTabsVisible true and ScriptTabVisible false hides only the script button.
        /// Only the PreviewTabVisible setter forces a layout pass; the other flags take effect on
        /// the next one.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if(_customLayoutContainer != null)
            {
                _customLayoutContainer.DesignerTabButtonVisible = ReportTabsVisible;
                _customLayoutContainer.ScriptTabButtonVisible = ReportTabsVisible && ScriptTabVisible;
                _customLayoutContainer.PreviewTabButtonVisible = ReportTabsVisible && PreviewTabVisible;
                _customLayoutContainer.Visible = ReportTabsPanelVisible;
            }
            base.OnLayout(levent);
        }

        /// <summary>
        /// The toolbox is updated before the per-panel handler runs. After it, the end-user
        /// toolbars are refreshed, the layout container is enabled only on the designer tab, the
        /// public event is raised and colors are reapplied.
        /// </summary>
        private void DesignerTabControllerSelectionChanged(object sender, EventArgs e)
        {
            if(_designerTabController.SelectedPanel == null)
                return;

            UpdateToolbox();

            var selectionService = _designerHost.GetService(typeof(ISelectionService)) as ISelectionService;
            if(ReferenceEquals(_designerTabController.SelectedPanel, _scriptPanel))
            {
                OnScriptPanelSelected(selectionService);
            }
            else if(ReferenceEquals(_designerTabController.SelectedPanel, _previewPanel))
            {
                OnPreviewPanelSelected(selectionService);
            }
            else
            {
                OnDesignerPanelSelected(selectionService);
            }
            EUDService?.UpdateEUDToolBars();

            DesignerTab tab = _designerTabController.SelectedDesignerTab;
            _customLayoutContainer.SetEnabled(tab == DesignerTab.Designer);
            OnSelectedTabChanged(this, new SelectedTabChangedEventArgs(tab));
            ReApplyColors?.Invoke(this);
        }

        private void OnScriptPanelSelected(ISelectionService selectionService)
        {
            // Reading the property creates the editor on first use; the report is handed over on
            // every selection so the editor shows the current report's script.
            _scriptEditor = ScriptEditor;
            _scriptEditor.Report = _report;

            _scriptPanel.Visible = true;
            _scriptEditor.Visible = true;
            _previewPanel.Visible = false;

            selectionService.SetSelectedComponents(null);
            _scriptEditor.Focus();
        }

        /// <summary>
        /// Either reuses the previous preview or rebuilds it. A clone still paginating is left
        /// running when the report is unchanged. A finished clone is reused unless the report is
        /// dirty, a new layout was loaded or InvalidateViewer was called. Otherwise the old clone
        /// is cancelled and disposed before a new run.
        /// </summary>
        private void OnPreviewPanelSelected(ISelectionService selectionService)
        {
            if(_report == null)
            {
                return;
            }

            selectionService.SetSelectedComponents(null);
            var oldCursor = Cursor;
            _viewer = ReportViewer;

            if(_previewReport != null)
            {
                var doc = _previewReport.Document;
                if(doc.InProgress && !_report.IsDirty)
                {
                    // just wait till document processing is finished
                    return;
                }

                if(!doc.InProgress)
                {
                    if(!_report.IsDirty && !_newReportLoaded && !_invalidateViewer)
                    {
                        // re-use the report
                        return;
                    }

                    _viewer.Document = null;
                    _previewReport.Cancel();
                    doc.Dispose();
                    _previewReport.Dispose();
                    _previewReport = null;
                }
            }

            // Any document from an earlier AppDomain run is always discarded, because every
            // rebuild path below creates a new one.
            if(_previewDocument != null)
            {
                _previewDocument.Dispose();
                _previewDocument = null;
            }

            _scriptPanel.Visible = false;
            _scriptPanel.Enabled = false;

            if(_scriptEditor != null)
            {
                _scriptEditor.Visible = false;
            }
            _previewPanel.Visible = true;
            // The designer and script panels stay disabled while the preview is generated; the
            // finally block enables them again even when generation throws.
            if(_designerPanel != null)
            {
                _designerPanel.Enabled = false;
            }
            try
            {
                Cursor = Cursors.WaitCursor;

                var isWebProject = false;
                // A project host is any code-DOM package service paired with a host other than the
                // built-in DesignerHost type.
                var isProjectHosted = _codeDomPackageService != null && !(_designerHost is GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost);
                if(isProjectHosted)
                {
                    // we have to always build the report project to work with the latest binaries
                    if(_designerHost.RootComponent.GetType().FullName?.Split(',')[0] == "GrapeCity.QuaveRen.SectionReport")
                    {
                        _codeDomPackageService.BuildProject();
                    }
                    isWebProject = _codeDomPackageService.IsWebProject(_designerHost);
                }

                Type type = null;
                var resService = _designerHost.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
                if(resService != null)
                {
                    // Try to get the type from the project assembly
                    type = resService.GetType(_designerHost.RootComponentClassName);
                }
                // If the ITypeResolutionService didn't handle it, fallback
                if(type == null)
                {
                    type = Type.GetType(_designerHost.RootComponentClassName);
                }

                if(type != null)
                {
                    InitializeCodeBased(isWebProject, type, _codeDomPackageService?.GetBinPath(_designerHost));
                }
                else if(isProjectHosted)
                {
                    var message = string.Format(CommonResources.FailedToLoadType, _designerHost.RootComponentClassName);
                    _viewer.HandleError(new Exception(message));
                }
                else
                {
                    var report = (SectionReport)_designerHost.RootComponent;
                    // With VSHosted the layout is run from the bin path in a separate AppDomain;
                    // otherwise a clone is paginated in this domain so that the designer's own
                    // report is left unchanged.
                    if(_reportDesigner.VSHosted)
                    {
                        InitializeXmlBased(report, _codeDomPackageService?.GetBinPath(_designerHost));
                    }
                    else
                    {
                        //we load clone, since preview (pagination stuff) cause the changes in the report
                        //which hangs designer later (loop forever in cntrl.recalc
                        _previewReport = (SectionReport)((ICloneable)report).Clone();
                        // Caps pagination at the preview page count so large reports stop early.
                        _previewReport.MaxPages = Globals.PreviewPages;
                        LoadReportIntoViewer(_previewReport);
                    }
                }
            }
            catch(Exception exc)
            {
                // Any failure during generation, including the validation errors from
                // LoadReportIntoViewer, is shown in the viewer instead of being thrown to the tab
                // switch.
                _viewer.HandleError(exc);
            }
            finally
            {
                if(_designerPanel != null)
                {
                    _designerPanel.Enabled = true;
                }

                if(_scriptPanel != null)
                {
                    _scriptPanel.Enabled = true;
                }
                Cursor = oldCursor;
                _invalidateViewer = false;
                _newReportLoaded = false;
            }
        }

        /// <summary>
        /// Errors raised in a temporary AppDomain are marshalled back to the UI thread with
        /// BeginInvoke before the viewer shows them; non-Exception objects are ignored.
        /// </summary>
        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                if(e.ExceptionObject is Exception)
                    _viewer.HandleError((Exception)e.ExceptionObject);
            }));
        }

        /// <summary>
        /// The in-memory layout is saved to bytes and passed to a new AppDomain rooted at the bin
        /// path, or at this assembly's folder when no bin path is given. The static
        /// OnRunSectionReport runs there, and the resulting document and printer settings come back
        /// as byte arrays.
        /// </summary>
        private void InitializeXmlBased(SectionReport report, string binPath)
        {
            string oBinPath = binPath ?? Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            MemoryStream oMS = new MemoryStream();
            report.SaveLayout(oMS);

            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = setup.PrivateBinPath = oBinPath;
            setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

            Evidence evidence = new Evidence(AppDomain.CurrentDomain.Evidence);
            // The domain copies this domain's evidence and configuration file; the
            // UnhandledException handler is removed and the domain unloaded in finally, even if
            // the callback throws.
            AppDomain domain = AppDomain.CreateDomain("TempAppDomain", evidence, setup);
            domain.UnhandledException += OnUnhandledException;

            Stream oSectionDocumentStream;
            byte[] printerSettings;
            try
            {
                // These keys must match the names that OnRunSectionReport reads, and PreviewPages
                // must be a boxed int for its unboxing cast.
                domain.SetData("TypeAssembly", typeof(SectionReport).Assembly.GetName().Name);
                domain.SetData("TypeName", typeof(SectionReport).FullName);
                domain.SetData("BinPath", oBinPath);
                domain.SetData("Layout", oMS.ToArray());
                domain.SetData("PreviewPages", Globals.PreviewPages);
                domain.DoCallBack(OnRunSectionReport);
                oSectionDocumentStream = new MemoryStream((byte[])domain.GetData("Document"));
                printerSettings = (byte[])domain.GetData("PrinterSettings");
            }
            finally
            {
                domain.UnhandledException -= OnUnhandledException;
                AppDomain.Unload(domain);
            }

            // An empty document stream leaves the preview without a new document and the viewer
            // unchanged.
            if(oSectionDocumentStream.Length == 0)
                return;

            oSectionDocumentStream.Position = 0;
            _previewDocument = new SectionDocument();
            _previewDocument.Load(oSectionDocumentStream);

            if(printerSettings != null)
            {
                _previewDocument.PrinterSettings = printerSettings;
            }

            LoadReportIntoViewer(_previewDocument);
        }

        /// <summary>
        /// Must be static, because DoCallBack runs it inside the temporary AppDomain, where only
        /// the data slots set by InitializeXmlBased connect it to the caller.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void OnRunSectionReport()
        {
            string oAssemblyName = (string)AppDomain.CurrentDomain.GetData("TypeAssembly");
            string oTypeName = (string)AppDomain.CurrentDomain.GetData("TypeName");
            string oBinPath = (string)AppDomain.CurrentDomain.GetData("BinPath");
            byte[] oMemoryStreamData = (byte[])AppDomain.CurrentDomain.GetData("Layout");
            int maxPages = (int)AppDomain.CurrentDomain.GetData("PreviewPages");

            // The report type comes from the assembly file in the bin path, and every member is
            // reached by reflection by name. LoadLayout runs only when layout bytes were supplied,
            // and a missing PrinterSettings property yields null.
            object oQuaveRenObj = Assembly.LoadFrom(Path.Combine(oBinPath, oAssemblyName + ".dll")).CreateInstance(oTypeName);
            if(oMemoryStreamData != null)
                oQuaveRenObj.GetType().GetMethod("LoadLayout", new[] { typeof(Stream) }).Invoke(oQuaveRenObj, new object[] { new MemoryStream(oMemoryStreamData) });

            oQuaveRenObj.GetType().GetProperty("MaxPages").SetValue(oQuaveRenObj, maxPages);
            oQuaveRenObj.GetType().GetProperty("BinPath").SetValue(oQuaveRenObj, oBinPath);
            MemoryStream oSectionDocumentStream = new MemoryStream();
            oQuaveRenObj.GetType().GetMethod("RunAndSaveDocument", new[] { typeof(Stream) }).Invoke(oQuaveRenObj, new object[] { oSectionDocumentStream });
            byte[] printerSettings = oQuaveRenObj.GetType().GetProperty("PrinterSettings")?.GetValue(oQuaveRenObj, null) as byte[];

            // Results go back through domain data slots; the caller reads Document and
            // PrinterSettings after DoCallBack returns.
            AppDomain.CurrentDomain.SetData("Document", oSectionDocumentStream.ToArray());
            AppDomain.CurrentDomain.SetData("PrinterSettings", printerSettings);
        }

        /// <summary>
        /// Instantiates the compiled report class inside a new AppDomain, runs it to a stream and
        /// loads the result into the viewer. When neither the bin path nor the type's assembly
        /// location gives a directory, nothing is generated.
        /// </summary>
        private void InitializeCodeBased(bool isWebProject, Type type, string binPath)
        {
            AppDomainSetup setup = new AppDomainSetup();
            string sPath = binPath ?? Path.GetDirectoryName(type.Assembly.Location);
            if(!string.IsNullOrEmpty(sPath))
            {
                if(isWebProject)
                {
                    // Cuts web-project paths just after the last "_shadow" (7 characters). For
                    // example, "root\_shadow\a\bin" becomes "root\_shadow". Unlike the non-web
                    // branch, no configuration file is set.
                    var shadowIndex = sPath.LastIndexOf("_shadow");
                    if(shadowIndex > -1)
                        sPath = sPath.Substring(0, shadowIndex + 7);

                    setup.ApplicationBase = setup.PrivateBinPath = sPath;
                }
                else
                {
                    setup.ApplicationBase = setup.PrivateBinPath = sPath;
                    setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                }

                byte[] printerSettings = null;
                MemoryStream documentStream = new MemoryStream();
                Evidence evidence = new Evidence(AppDomain.CurrentDomain.Evidence);
                AppDomain domain = AppDomain.CreateDomain("TempAppDomain", evidence, setup);
                domain.UnhandledException += OnUnhandledException;
                try
                {
                    // The assembly is loaded from sPath under the file name of the already
                    // resolved type's assembly, so the copy in the bin path is used.
                    var assPath = Path.Combine(sPath, Path.GetFileName(type.Assembly.Location));
                    // create the report descendant from the report assembly
                    var report = SectionReportWrapper.FromObject(domain.CreateInstanceFromAndUnwrap(assPath, type.FullName));
                    if(report != null)
                    {
                        report.MaxPages = Globals.PreviewPages;
                        report.BinPath = sPath;
                        report.RunAndSaveDocument(documentStream);
                        printerSettings = report.PrinterSettings;
                    }
                }
                finally
                {
                    domain.UnhandledException -= OnUnhandledException;
                    AppDomain.Unload(domain);
                }

                // As in the XML path, an empty stream skips loading, so the viewer keeps whatever
                // it showed before.
                if(documentStream.Length == 0)
                    return;

                documentStream.Position = 0;
                _previewDocument = new SectionDocument();
                _previewDocument.Load(documentStream);
                if(printerSettings != null)
                {
                    _previewDocument.PrinterSettings = printerSettings;
                }

                LoadReportIntoViewer(_previewDocument);
            }
        }

        /// <summary>
        /// Returning to the designer re-selects the report itself in the selection service and
        /// hides the other two panels.
        /// </summary>
        private void OnDesignerPanelSelected(ISelectionService selectionService)
        {
            if(selectionService != null)
            {
                selectionService.SetSelectedComponents(new object[] { Report }, SelectionTypes.Replace);
            }
            _previewPanel.Visible = false;
            _scriptPanel.Visible = false;

            if(_scriptEditor != null)
            {
                _scriptEditor.Visible = false;
            }
        }

        /// <summary>
        /// The toolbox is enabled only while the designer panel is selected, and only when it is a
        /// BaseToolbox. It is refreshed in either case.
        /// </summary>
        internal void UpdateToolbox()
        {
            var tbService = _designerHost.GetService(typeof(IToolboxService)) as IToolboxService;
            if(tbService is BaseToolbox toolbox)
            {
                toolbox.Enabled = _designerTabController.SelectedPanel == _designerPanel;
            }
            tbService?.Refresh();
        }

        /// <summary>
        /// Ignores changes with no member and changes where old and new values are the same
        /// reference or Equals in either direction, so only real value changes reach the switch and
        /// the section and report handlers.
        /// </summary>
        private void componentChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if(e.Member == null)
            {
                return;
            }
            if(e.NewValue == e.OldValue)
            {
                return;
            }
            if(e.NewValue != null && e.NewValue.Equals(e.OldValue))
            {
                return;
            }
            if(e.OldValue != null && e.OldValue.Equals(e.NewValue))
            {
                return;
            }

            switch(e.Member.Name)
            {
                case "PageSettings":
                    {
                        // The ruler's right margin follows the new page margins; any null link in
                        // the designer view chain skips the update.
                        if(_designerPanel != null && _designerPanel.ReportDesignerView != null &&
                            _designerPanel.ReportDesignerView.HorizontalRuler != null && e.NewValue != e.OldValue)
                        {
                            _designerPanel.ReportDesignerView.HorizontalRuler.MarginRight = ((PageSettings)e.NewValue).Margins.Right;
                            _designerPanel.ReportDesignerView.HorizontalRuler.Invalidate(true);
                        }
                        break;
                    }
                // Script and position changes go through the ScriptEditor property, which creates
                // the editor if it does not exist yet, so undo and redo work even before the
                // script tab was opened.
                case "Script":
                    {
                        ScriptEditor.Script = (string)e.NewValue;
                        break;
                    }
                case "ScriptEditorPositionForUndo":
                    {
                        ScriptEditor.EditorPosition = (Point)e.NewValue;
                        break;
                    }
                case "ScriptEditorPositionForRedo":
                    {
                        ScriptEditor.EditorPosition = (Point)e.NewValue;
                        break;
                    }
            }

            // Runs after the member switch; a component that is a Section or a SectionReport also
            // gets the type-specific handling below.
            var sec = e.Component as Section;
            if(sec != null)
                HandleSectionChange(e);

            var report = e.Component as SectionReport;
            if(report != null)
            {
                HandleReportChange((SectionReport)e.Component, e);
            }

        }

        internal IUIService UISerivce => (IUIService)_designerHost.GetService(typeof(IUIService));

        public bool PreviewTabVisible
        {
            get => _previewTabVisible;
            set
            {
                if(_previewTabVisible != value)
                {
                    _previewTabVisible = value;
                    // Only this tab flag forces a layout pass when it changes.
                    PerformLayout();
                }
            }
        }

        public bool ScriptTabVisible { get; set; }

        public bool ReportTabsVisible { get; set; }

        internal CustomLayoutContainer FOR_TESTS_ONLY_CustomLayoutContainer => _customLayoutContainer;

        /// <summary>
        /// Changing ScriptLanguage while the script has non-whitespace text only shows an
        /// informational message; the script itself is not converted.
        /// </summary>
        private void HandleReportChange(SectionReport activeReport, ComponentChangedEventArgs e)
        {
            if(e.Member.Name.Equals("ScriptLanguage") && !string.IsNullOrEmpty(activeReport.Script.Trim()))
            {
                var uiSvc = (IUIService)_designerHost.GetService(typeof(IUIService));
                uiSvc.ShowMessage(CommonResources.Designer_ScriptLanguageChanged_Message,
                    CommonResources.Designer_ScriptLanguageChanged_Caption, MessageBoxButtons.OK);
            }
        }

        private void HandleSectionChange(ComponentChangedEventArgs args)
        {
            // Renames are checked only against the report currently assigned through Report.
            if(_report == null)
                return;
            if(args.Member.Name.Equals("Name"))
            {
                // The pattern is a space, the old name and an underscore, as in " Detail_". The
                // prompt appears only when the script contains a name used this way. The
                // replacement then changes only those matches in the script.
                var putBracket = $" {args.OldValue}_";
                if(_report.Script.Contains(putBracket))
                {
                    var uiSvc = (IUIService)_designerHost.GetService(typeof(IUIService));
                    // On Yes, every match is replaced. For example, renaming Detail to Detail1
                    // turns " Detail_Format" into " Detail1_Format", while "Detail_Format" at the
                    // very start of the script is left as is.
                    if(uiSvc.ShowMessage(CommonResources.Designer_SectionNameChanged_Message,
                        CommonResources.Designer_SectionNameChanged_Caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        _report.Script = _report.Script.Replace(putBracket, $" {args.NewValue}_");
                }
            }
        }

        private void OnSelectedTabChanged(object sender, SelectedTabChangedEventArgs args)
        {
            SelectedTabChanged?.Invoke(sender, args);
        }

        /// <summary>
        /// Creates the three panels and registers them with the tab controller in designer, script,
        /// preview order. Each panel fills the control and is tagged with its DesignerTab value,
        /// and the layout container that holds the tab buttons is docked at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            _designerPanel = new DesignerTabPage(_reportDesigner);
            _scriptPanel = new Panel();
            _previewPanel = new Panel();
            _designerTabController = new DesignerTabController();
            _designerTabController.Panels.AddRange(new Panel[] { _designerPanel, _scriptPanel, _previewPanel });
            SuspendLayout();

            _designerPanel.DockPadding.Bottom = 2;
            _designerPanel.Location = new Point(0, 0);
            _designerPanel.Name = "_designerPanel";
            _designerPanel.Size = new Size(646, 411);
            _designerPanel.TabIndex = 0;
            _designerPanel.Visible = true;
            _designerPanel.Dock = DockStyle.Fill;
            _designerPanel.Text = CommonResources.DesignerTabPage;
            _designerPanel.Tag = DesignerTab.Designer;

            _scriptPanel.DockPadding.Bottom = 2;
            _scriptPanel.Location = new Point(0, 0);
            _scriptPanel.Name = "_scriptPanel";
            _scriptPanel.Size = new Size(646, 411);
            _scriptPanel.TabIndex = 1;
            _scriptPanel.Visible = true;
            _scriptPanel.Dock = DockStyle.Fill;
            _scriptPanel.Text = CommonResources.ScriptTabPage;
            _scriptPanel.Tag = DesignerTab.Script;

            _previewPanel.DockPadding.Bottom = 2;
            _previewPanel.Location = new Point(0, 0);
            _previewPanel.Name = "_previewPanel";
            _previewPanel.Size = new Size(646, 411);
            _previewPanel.TabIndex = 2;
            _previewPanel.Visible = true;
            _previewPanel.Dock = DockStyle.Fill;
            _previewPanel.Text = CommonResources.PreviewTabPage;
            _previewPanel.Tag = DesignerTab.Preview;

            Name = "ReportDesignerMain";
            Size = new Size(654, 437);

            _customLayoutContainer = new CustomLayoutContainer(_designerTabController, _designerHost, _reportDesigner)
            {
                Dock = DockStyle.Bottom
            };

            Controls.Add(_designerPanel);
            Controls.Add(_scriptPanel);
            Controls.Add(_previewPanel);
            Controls.Add(_customLayoutContainer);
            ResumeLayout(false);
        }

        /// <summary>
        /// Site given to the preview viewer: it forwards every service request to the designer host
        /// but reports DesignMode as false, has no container and a fixed name whose setter is
        /// ignored.
        /// </summary>
        private sealed class PreviewSiteProxy : ISite
        {
            private readonly IComponent _component;
            private readonly IServiceProvider _serviceProvider;

            public PreviewSiteProxy(IServiceProvider serviceProvider, IComponent component)
            {
                // A provider is required because GetService forwards to it unconditionally; the
                // component may be null.
                if(serviceProvider == null)
                {
                    throw new ArgumentNullException(nameof(serviceProvider));
                }
                _serviceProvider = serviceProvider;
                _component = component;
            }

            IComponent ISite.Component
            {
                get
                {
                    return _component;
                }
            }

            IContainer ISite.Container
            {
                get
                {
                    return null;
                }
            }

            bool ISite.DesignMode
            {
                get
                {
                    return false;
                }
            }

            string ISite.Name
            {
                get
                {
                    return "Temp PreviewSiteProxy";
                }
                set
                {
                }
            }

            object IServiceProvider.GetService(Type serviceType)
            {
                return _serviceProvider.GetService(serviceType);
            }
        }

        /// <summary>
        /// Late-bound view of a report object, possibly living in another AppDomain. Members that
        /// the object lacks are resolved to null, which turns the matching setter, call or getter
        /// into a no-op or a null result.
        /// </summary>
        private class SectionReportWrapper
        {
            private readonly object _obj;
            private readonly PropertyInfo _maxPagesProp;
            private readonly PropertyInfo _binPathProp;
            private readonly MethodInfo _saveMethod;
            private readonly PropertyInfo _printerSettingsProp;

            public static SectionReportWrapper FromObject(object obj)
            {
                return new SectionReportWrapper(obj as SectionReport ?? obj);
            }

            private SectionReportWrapper(object obj)
            {
                _obj = obj;
                _maxPagesProp = obj.GetType().GetProperty("MaxPages");
                _binPathProp = obj.GetType().GetProperty("BinPath");
                _saveMethod = obj.GetType().GetMethod("RunAndSaveDocument", new[] { typeof(Stream) });
                _printerSettingsProp = obj.GetType().GetProperty("PrinterSettings");
            }

            public int MaxPages
            {
                set => _maxPagesProp?.SetValue(_obj, Globals.PreviewPages);
            }

            public string BinPath
            {
                set => _binPathProp?.SetValue(_obj, value);
            }

            public void RunAndSaveDocument(Stream stream)
            {
                _saveMethod?.Invoke(_obj, new object[] { stream });
            }

            public byte[] PrinterSettings => _printerSettingsProp?.GetValue(_obj) as byte[];
        }
    }
}
