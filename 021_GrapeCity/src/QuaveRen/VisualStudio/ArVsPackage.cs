/*
 * Hosts a Visual Studio package that registers a report editor factory, four report tool windows
 * and a set of menu and toolbar commands, then keeps the tool windows in step with whichever
 * document is active. On each WinForms idle tick it builds an ActiveDocumentDescription from the
 * DTE active document and compares it with the last one. Only when they differ does it rebuild the
 * toolbox and push the new description into each created pane's Update. Commands go through
 * ExecuteAction and the QueryAction* methods, which prefer the document's IARDesignerService and
 * otherwise use the report designer's command processor. Registered designer hosts hear about
 * debugger mode changes and solution builds, Initialize wires all of this up in order, and Dispose
 * tears it down.
 */
namespace GrapeCity.QuaveRen.VisualStudio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using GrapeCity.QuaveRen.Design;
    using GrapeCity.QuaveRen.Design.ArDesigner;
    using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
    using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
    using GrapeCity.QuaveRen.Design.GroupEditor;
    using GrapeCity.QuaveRen.Design.ReportExplorer;
    using GrapeCity.QuaveRen.Design.ReportsLibrary;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.VisualStudio.Editor;
    using GrapeCity.QuaveRen.VisualStudio.Converter;
    using GrapeCity.QuaveRen.Web.Design;
    using GrapeCity.QuaveRen.ArsClient.Services;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.TextManager.Interop;
    using SmartAssembly.Attributes;
    using System.Threading;

    [
    PackageRegistration(UseManagedResourcesOnly = true),
    Guid("293B0622-69B3-4682-A093-3555E9BA647B"),
    DefaultRegistryRootAttribute("Software\\Microsoft\\VisualStudio\\10.0"),
    ProvideMenuResource(1000, 1),
    ProvideToolWindowAttribute(typeof(ArVsPackage.GroupEditorWindowPane)),
    ProvideToolWindowAttribute(typeof(ArVsPackage.ReportExplorerWindowPane)),
    ProvideToolWindowAttribute(typeof(ArVsPackage.LayerListWindowPane)),
    ProvideToolWindowAttribute(typeof(ArVsPackage.ReportsLibraryWindowPane)),
    ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}"),
    ProvideEditorLogicalView(typeof(Editor.EditorFactory), VSConstants.LOGVIEWID.Code_string),
    ProvideEditorLogicalView(typeof(Editor.EditorFactory), VSConstants.LOGVIEWID.Designer_string),
    ProvideEditorFactory(typeof(EditorFactory), 108, TrustLevel = __VSEDITORTRUSTLEVEL.ETL_AlwaysTrusted),
    ProvideEditorExtension(typeof(EditorFactory), ".rpx", 268),
    ProvideEditorExtension(typeof(EditorFactory), ".rdlx", 268),
    ProvideEditorExtension(typeof(EditorFactory), ".rdlx-master", 268)
    ]
    [InstalledProductRegistration(true, "QuaveRen", "", "12.3.18660.0", IconResourceID = 400)]
    public partial class ArVsPackage : Package, IVsInstalledProduct, IVsDebuggerEvents, IVsUpdateSolutionEvents, IPackageService, IPackageServiceInternal
    {
        /// <summary>
        /// Matches the priority value written literally into the three ProvideEditorExtension
        /// attributes above, which can only take constants; keep the two in step when changing
        /// either.
        /// </summary>
        internal const int EditorPriority = 268;
        /// <summary>
        /// Set by Initialize when no DTE service exists and it returns before creating anything;
        /// Dispose then skips its own teardown and only calls the base.
        /// </summary>
        private bool _nothingToDispose = false;
        #region Tool Windows
        /// <summary>
        /// Each pane field stays null until CreateToolWindow in Initialize or ShowToolWindow from a
        /// menu command assigns it; every Update* helper and the debugger handler check for null
        /// before using it.
        /// </summary>
        private ReportExplorerWindowPane _reportExplorerWindowPane;
        private LayerListWindowPane _layerListWindowPane;
        private GroupEditorWindowPane _groupEditorWindowPane;
        private ReportsLibraryWindowPane _reportsLibraryWindowPane;

        /// <summary>
        /// Tool window hosting the report explorer control. It switches the control between the
        /// designer of an XML-based report and the root object of a code-based section report, and
        /// it mirrors the explorer's selection into the Properties window through ITrackSelection.
        /// </summary>
        [Guid("DF791B71-917F-4e76-9745-5A1A8578C95E")]
        [DoNotObfuscateType]
        private sealed class ReportExplorerWindowPane : ToolWindowPane
        {
            /// <summary>
            /// Filled in OnToolWindowCreated; it stays null until the shell has sited the pane.
            /// </summary>
            private ITrackSelection _trackSelection;
            private readonly ReportExplorer _reportExplorer;
            private IPackageService _packageService;
            /// <summary>
            /// Starts as Empty so the selection handler always has a non-null description, even
            /// when it fires before the first Update.
            /// </summary>
            private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

            /// <summary>
            /// No service provider is passed to the base; services such as ITrackSelection come
            /// from the site once the shell creates the window.
            /// </summary>
            public ReportExplorerWindowPane()
                : base(null)
            {
                // The control is built eagerly so the Window getter can hand it to the shell
                // straight away; the fixed Size is the initial value, and Dock Fill makes the
                // control follow the frame.
                _reportExplorer = new ReportExplorer
                {
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Name = "_reportExplorer",
                    ReportDesigner = null,
                    Size = new System.Drawing.Size(1125, 728),
                    TabIndex = 0
                };
                // Removed again in OnClose so a closed pane no longer pushes selections to the
                // Properties window.
                _reportExplorer.SelectionChanged += OnExplorerSelectionChanged;
            }

            public override void OnToolWindowCreated()
            {
                base.OnToolWindowCreated();
                // The owning package is ArVsPackage, which implements IPackageService, so this
                // cast goes back to the package itself.
                _packageService = (IPackageService)Package;
                _trackSelection = GetService(typeof(ITrackSelection)) as ITrackSelection;
                Caption = Resources.ReportExplorerCaption;
                // Asks the package to re-read the active document. The package only calls Update
                // on the panes when the new description differs from the one it already holds.
                _packageService.RefreshToolWindows();
            }

            protected override void OnClose()
            {
                _reportExplorer.SelectionChanged -= OnExplorerSelectionChanged;
                base.OnClose();
            }

            public override IWin32Window Window
            {
                get { return _reportExplorer; }
            }

            public bool Enabled
            {
                get { return _reportExplorer.Enabled; }
                set { _reportExplorer.Enabled = value; }
            }

            /// <summary>
            /// Stores the description first so later selection events use it. NotOurs detaches both
            /// the designer and the report and clears the Properties window. The two XML kinds hand
            /// over the designer. SectionCode passes the root component cast to SectionReport. A
            /// kind outside the enum throws.
            /// </summary>
            public void Update(ActiveDocumentDescription activeDocumentDescription)
            {
                _activeDocumentDesc = activeDocumentDescription;
                switch (activeDocumentDescription.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                        _reportExplorer.ReportDesigner = null;
                        _reportExplorer.Report = null;
                        // An empty SelectionContainer makes the Properties window show nothing for
                        // a document that is not a report.
                        _trackSelection.OnSelectChange(new SelectionContainer());
                        break;
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.PageXml:
                        _reportExplorer.ReportDesigner = activeDocumentDescription.XmlBasedReportDesigner;
                        break;
                    case ActiveDocumentKind.SectionCode:
                        _reportExplorer.Report = (SectionReport)activeDocumentDescription.Component;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Takes the active designer's current selection and keeps only the components that
            /// GetFilteredComponents allows. For example, in an FPL page report with PageReport and
            /// TextBox both selected, only the TextBox survives. With no ISelectionService the
            /// selected list is null.
            /// </summary>
            private void OnExplorerSelectionChanged()
            {
                var selectionService = _activeDocumentDesc.GetService<ISelectionService>();
                var selectableComponents = GetFilteredComponents(_activeDocumentDesc);
                var selectedComponents = selectionService == null
                    ? null : selectionService
                        .GetSelectedComponents()
                        .Cast<IComponent>()
                        .Where(component => selectableComponents.Contains(component))
                        .ToArray();

                // For XML-based reports this is the editor pane's own container, so both the
                // explorer and the designer surface update the same Properties window contents.
                var selectionContainer = SelectionContainer;
                if (selectionContainer != null)
                {
                    selectionContainer.SelectableObjects = selectableComponents;
                    selectionContainer.SelectedObjects = selectedComponents;
                }
                // The event can be raised off the control's thread; BeginInvoke queues the
                // Properties window update onto the UI thread without blocking the caller.
                if (_reportExplorer != null && _reportExplorer.InvokeRequired)
                    _reportExplorer.BeginInvoke(new MethodInvoker(() => _trackSelection.OnSelectChange(selectionContainer)));
                else
                    _trackSelection.OnSelectChange(selectionContainer);
            }

            /// <summary>
            /// Returns the EditorPane's container when the active designer is an EditorPane.
            /// Otherwise each read builds a new empty container, so values set on it are not kept
            /// between calls.
            /// </summary>
            private SelectionContainer SelectionContainer
            {
                get
                {
                    var ardd = _activeDocumentDesc.XmlBasedReportDesigner as Editor.EditorPane;
                    return ardd == null
                        ? new SelectionContainer(false, false)
                        : ardd.SelectionContainer;
                }
            }

            /// <summary>
            /// Section reports expose every component in the designer host's container. Page
            /// reports go through the package's FilterSelectableComponents, which removes the
            /// report root and, for FPL reports, also the page and body objects. NotOurs yields an
            /// empty array.
            /// </summary>
            private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
            {
                switch (description.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                        return new IComponent[0];
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.SectionCode:
                        return description.DesignerHost.Container.Components.Cast<IComponent>().ToArray();
                    case ActiveDocumentKind.PageXml:
                        var components = description.DesignerHost.Container.Components.Cast<IComponent>().ToArray();
                        var isFpl = ((PageReport)description.Component).IsFplReport();
                        return _packageService.FilterSelectableComponents(components, isFpl);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        [Guid("D5AA4479-CA8C-4e93-88A7-96471BA66A7F")]
        [DoNotObfuscateType]
        private sealed partial class LayerListWindowPane : ToolWindowPane
        {
            /// <summary>
            /// The layer list is only bound for page reports in the package's editor; for every
            /// other kind its ReportDesigner is cleared.
            /// </summary>
            private readonly LayerList _layerList;
            private ITrackSelection _trackSelection;
            private IPackageService _packageService;
            /// <summary>
            /// Created lazily by the SelectionContainer property and then reused, unlike the
            /// explorer pane, which rebuilds its container on each read.
            /// </summary>
            private SelectionContainer _selectionContainer;
            private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

            public LayerListWindowPane()
                : base(null)
            {
                _layerList = new LayerList
                {
                    Name = "_layerList",
                    Size = new System.Drawing.Size(1125, 728),
                    ReportDesigner = null,
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    TabIndex = 0
                };
                // Both handlers are detached in OnClose so the closed window holds no live
                // subscriptions to the control.
                _layerList.SelectionChanged += OnLayerListSelectionChanged;
                _layerList.ClientSizeChanged += OnLayerListClientSizeChanged;
            }

            /// <summary>
            /// Keeps the grid inside the control sized to the control's client area whenever that
            /// area changes.
            /// </summary>
            private void OnLayerListClientSizeChanged(object sender, EventArgs eventArgs)
            {
                _layerList.UpdateSizeOfDataGrid();
            }

            public override IWin32Window Window
            {
                get { return _layerList; }
            }

            /// <summary>
            /// Same setup as the other panes: cache the package service and ITrackSelection, set
            /// the caption, then ask the package to refresh.
            /// </summary>
            public override void OnToolWindowCreated()
            {
                base.OnToolWindowCreated();
                _packageService = (IPackageService)Package;
                _trackSelection = GetService(typeof(ITrackSelection)) as ITrackSelection;
                Caption = Resources.LayerListCaption;
                _packageService.RefreshToolWindows();
            }

            protected override void OnClose()
            {
                _layerList.SelectionChanged -= OnLayerListSelectionChanged;
                _layerList.ClientSizeChanged -= OnLayerListClientSizeChanged;
                base.OnClose();
            }

            public bool Enabled
            {
                get { return _layerList.Enabled; }
                set { _layerList.Enabled = value; }
            }

            /// <summary>
            /// The layer list works only with page reports, so NotOurs and both section kinds
            /// detach it, while PageXml binds the XML-based designer.
            /// </summary>
            public void Update(ActiveDocumentDescription activeDocumentDescription)
            {
                _activeDocumentDesc = activeDocumentDescription;
                switch (activeDocumentDescription.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.SectionCode:
                        _layerList.ReportDesigner = null;
                        break;
                    case ActiveDocumentKind.PageXml:
                        _layerList.ReportDesigner = activeDocumentDescription.XmlBasedReportDesigner;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// The ?? assignment creates the container on the first read and returns the same
            /// instance on every read after that.
            /// </summary>
            private SelectionContainer SelectionContainer
            {
                get
                {
                    return _selectionContainer ?? (_selectionContainer = new SelectionContainer(false, false));
                }
            }

            /// <summary>
            /// Only a page report whose component designer is a ReportDefinitionDesigner with a
            /// non-null ReportDesigner yields anything: its layer collection, cast to components.
            /// Every other case yields an empty array, so nothing is selectable.
            /// </summary>
            private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
            {
                switch (description.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.SectionCode:
                        return new IComponent[0];
                    case ActiveDocumentKind.PageXml:
                        var reportDefinitionDesigner = description.ComponentDesigner as ReportDefinitionDesigner;
                        if (reportDefinitionDesigner == null)
                            return new IComponent[0];
                        var reportDesigner = reportDefinitionDesigner.ReportDesigner;
                        return reportDesigner == null
                            ? new IComponent[0]
                            : reportDesigner.DesignerProperties.Layers.Cast<IComponent>().ToArray();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        [Guid("0A8B6D2A-B519-408e-B1E8-81B966BAA19A")]
        [DoNotObfuscateType]
        private sealed partial class GroupEditorWindowPane : ToolWindowPane
        {
            /// <summary>
            /// The group editor is created once in the constructor and is only bound to a report
            /// designer while a page report is active.
            /// </summary>
            private readonly GroupEditor _groupEditor;
            private ITrackSelection _trackSelection;
            private IPackageService _packageService;
            /// <summary>
            /// Lazily created and reused by the SelectionContainer property below.
            /// </summary>
            private SelectionContainer _selectionContainer;
            private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

            public GroupEditorWindowPane()
                : base(null)
            {
                _groupEditor = new GroupEditor
                {
                    Name = "_groupEditor",
                    Size = new System.Drawing.Size(800, 200),
                    ReportDesigner = null,
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    TabIndex = 0,
                };
                // Detached again in OnClose.
                _groupEditor.SelectionChanged += OnSelectionChanged;
            }

            public override IWin32Window Window
            {
                get { return _groupEditor; }
            }

            public override void OnToolWindowCreated()
            {
                base.OnToolWindowCreated();
                _packageService = (IPackageService)Package;
                _trackSelection = GetService(typeof(ITrackSelection)) as ITrackSelection;
                Caption = Resources.GroupEditorCaption;
                _packageService.RefreshToolWindows();
            }

            protected override void OnClose()
            {
                _groupEditor.SelectionChanged -= OnSelectionChanged;
                base.OnClose();
            }

            public bool Enabled
            {
                get { return _groupEditor.Enabled; }
                set { _groupEditor.Enabled = value; }
            }

            /// <summary>
            /// Mirrors the layer list: only PageXml gets a designer, and every other kind sets
            /// ReportDesigner to null so the editor shows nothing stale.
            /// </summary>
            public void Update(ActiveDocumentDescription activeDocumentDescription)
            {
                _activeDocumentDesc = activeDocumentDescription;
                switch (activeDocumentDescription.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.SectionCode:
                        _groupEditor.ReportDesigner = null;
                        break;
                    case ActiveDocumentKind.PageXml:
                        _groupEditor.ReportDesigner = activeDocumentDescription.XmlBasedReportDesigner;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            private SelectionContainer SelectionContainer
            {
                get
                {
                    return _selectionContainer ?? (_selectionContainer = new SelectionContainer(false, false));
                }
            }

            /// <summary>
            /// For page reports the selectable set comes straight from the group editor control;
            /// all other kinds yield an empty array.
            /// </summary>
            private IComponent[] GetFilteredComponents(ActiveDocumentDescription description)
            {
                switch (description.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.SectionCode:
                        return new IComponent[0];
                    case ActiveDocumentKind.PageXml:
                        return _groupEditor == null
                           ? new IComponent[0]
                           : _groupEditor.SelectableComponents;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Tool window for the reports library. It loads report parts from a folder in the
        /// background the first time it is visible with a report document active. It then filters
        /// the library by section or page report type and gives the control a service provider for
        /// the active document.
        /// </summary>
        [Guid("E85881D5-FA0F-462a-9A9F-A80DE4C1CCF1")]
        [DoNotObfuscateType]
        private sealed class ReportsLibraryWindowPane : ToolWindowPane
        {
            /// <summary>
            /// The control and the pane share the single _reportsLibraryService instance assigned
            /// in the initializer below, so reports loaded through the service appear in the
            /// control.
            /// </summary>
            private readonly ReportsLibrary _reportsLibraryControl;
            private ITrackSelection _trackSelection;
            private IPackageService _packageService;
            private readonly ReportsLibraryService _reportsLibraryService = new ReportsLibraryService();
            /// <summary>
            /// True until LoadReports runs; this limits the background folder load to one run for
            /// the life of the pane.
            /// </summary>
            private bool _needReportsLoad = true;
    #region ReportExplorerWindowPane

            public ReportsLibraryWindowPane()
                : base(null)
            {
                _reportsLibraryControl = new ReportsLibrary
                {
                    Name = "_reportsLibrary",
                    Size = new System.Drawing.Size(800, 200),
                    ReportDesigner = null,
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    TabIndex = 0,
                    ReportsLibraryService = _reportsLibraryService,
                };
            }

            public override IWin32Window Window
            {
                get { return _reportsLibraryControl; }
            }

            /// <summary>
            /// Unlike the other panes, this one subscribes to no control events, so it has no
            /// OnClose override to undo them.
            /// </summary>
            public override void OnToolWindowCreated()
            {
                base.OnToolWindowCreated();
                _packageService = (IPackageService)Package;
                _trackSelection = GetService(typeof(ITrackSelection)) as ITrackSelection;
                Caption = Resources.ReportsLibraryCaption;
                _packageService.RefreshToolWindows();
            }

            public bool Enabled
            {
                get { return _reportsLibraryControl.Enabled; }
                set { _reportsLibraryControl.Enabled = value; }
            }

            /// <summary>
            /// Update is called both from the package's change monitor and directly after the show
            /// and toggle commands, so the load check runs whenever the pane may just have become
            /// visible.
            /// </summary>
            public void Update(ActiveDocumentDescription activeDocumentDescription)
            {
                // The load waits until one of this package's report kinds is active and the frame
                // reports itself visible; IsVisible returns S_OK, which is 0, when the frame is
                // shown.
                if (_needReportsLoad && activeDocumentDescription.Kind != ActiveDocumentKind.NotOurs)
                {
                    IVsWindowFrame frame = Frame as IVsWindowFrame;
                    if (frame != null && frame.IsVisible() == 0)
                    {
                        LoadReports();
                    }
                }

                // The container's parent is the active designer host, which is null for NotOurs.
                // The ARS service is only added for report documents, so lookups for other
                // services fall through to the host.
                var container = new ServiceContainer(activeDocumentDescription.DesignerHost);
                if (activeDocumentDescription.Kind != ActiveDocumentKind.NotOurs)
                {
                    container.AddService(typeof (IArsService), activeDocumentDescription.ArsService);
                }
                // NotOurs removes both the designer and the type filter. Section kinds filter to
                // section report parts and page kinds to page report parts. Both report cases hand
                // over the new service container.
                switch (activeDocumentDescription.Kind)
                {
                    case ActiveDocumentKind.NotOurs:
                        _reportsLibraryControl.ReportDesigner = null;
                        _reportsLibraryControl.SetReportTypeFilter(null);
                        break;
                    case ActiveDocumentKind.SectionXml:
                    case ActiveDocumentKind.SectionCode:
                        _reportsLibraryControl.SetReportTypeFilter(DesignerReportType.Section);
                        _reportsLibraryControl.ServiceProvider = container;
                        break;
                    case ActiveDocumentKind.PageXml:
                        _reportsLibraryControl.SetReportTypeFilter(DesignerReportType.Page);
                        _reportsLibraryControl.ServiceProvider = container;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Uses the default reports path unless the designer configuration has a non-empty
            /// ReportPartsDirectory setting, which then takes its place.
            /// </summary>
            private void LoadReports()
            {
                var reportsDirectory = ReportsLibraryService.DefaultReportsPath;
                var configuration = new GrapeCity.QuaveRen.Configuration.ReportingConfiguration(new DesignerConfigurationProvider());
                if (!string.IsNullOrEmpty(configuration.Settings["ReportPartsDirectory"]))
                {
                    reportsDirectory = configuration.Settings["ReportPartsDirectory"];
                }
                // The flag is cleared before the work is queued, so an Update that arrives while
                // loading is in progress does not start a second load.
                _needReportsLoad = false;
                // Clear runs on the UI thread before the worker starts, so the folder load begins
                // from an empty library.
                _reportsLibraryService.Clear();
                // The folder is passed as the work item state, and LoadFromFolder runs on a
                // thread-pool thread while the UI keeps running.
                ThreadPool.QueueUserWorkItem(
                    state => _reportsLibraryService.LoadFromFolder((string)state), 
                    reportsDirectory);
            }
    #endregion
        }


        #endregion
        #region Editor
        /// <summary>
        /// Created and registered in Initialize and disposed in Dispose.
        /// </summary>
        private GrapeCity.QuaveRen.VisualStudio.Editor.EditorFactory _editorFactory;
        #endregion
        #region Assembly resolver

        /// <summary>
        /// Created by InitializeAssemblyResolver and disposed in Dispose; it stays null if that
        /// setup failed.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Needed to Dispose it at the of package lifetime")]
        private ManualAssemblyResolver _manualAssemblyResolver;

        /// <summary>
        /// Loads Newtonsoft.Json.dll from the project references folder by exact path with
        /// Assembly.LoadFile and gives that assembly to ManualAssemblyResolver. Any failure, such
        /// as a missing file, is shown through IUIService and the package goes on without a
        /// resolver.
        /// </summary>
        private void InitializeAssemblyResolver()
        {
            try
            {
                string referencesPath = ProjectHelper.GetReferencesPath();

                var newtonsoftJsonDll = Path.Combine(referencesPath, "Newtonsoft.Json.dll");
                var assemblyJson = Assembly.LoadFile(newtonsoftJsonDll);

                _manualAssemblyResolver = new ManualAssemblyResolver(assemblyJson);
            }
            catch (Exception ex)
            {
                // If IUIService is not available the exception is dropped without any message.
                var service = GetService(typeof(IUIService)) as IUIService;
                if (service != null)
                {
                    service.ShowError(ex, Resources.ManualAssemblyResolverError);
                }
            }
        }
        #endregion
        #region Active document
        /// <summary>
        /// Never null. It starts as Empty, is replaced only when a newly built description differs
        /// from it, and Dispose resets it to Empty.
        /// </summary>
        private ActiveDocumentDescription _activeDocumentDesc = ActiveDocumentDescription.Empty;

        /// <summary>
        /// Snapshot of the active document, its report designer objects and what kind of report it
        /// is. Every field is readonly and set in the constructor, and instances compare by their
        /// fields so the idle monitor can tell when anything changed.
        /// </summary>
        private class ActiveDocumentDescription
        {
            /// <summary>
            /// Built with no package and no document, so Kind is NotOurs and every other field is
            /// null.
            /// </summary>
            public static readonly ActiveDocumentDescription Empty = new ActiveDocumentDescription(null, null);
            public readonly EnvDTE.Document Document;
            public readonly IComponent Component;
            public readonly IVsPackageIntegration PackageIntegrationService;
            public readonly IARDesignerService ARDesignerService;
            public readonly IDesignerHost DesignerHost;
            public readonly IDesigner ComponentDesigner;
            public readonly ActiveDocumentKind Kind;
            public readonly Design.Designer XmlBasedReportDesigner;
            private readonly ArVsPackage _package;

            /// <summary>
            /// Empty and other descriptions without a document have no package and return null
            /// here.
            /// </summary>
            public GrapeCity.QuaveRen.ArsClient.Services.IArsService ArsService 
            {
                get
                {
                    if (_package == null) return null;
                    return _package.ArsService;
                }
            }

            /// <summary>
            /// Walks from the DTE document to its open window frame, the frame's document view,
            /// that view's designer host and the host's root component. It then sets Kind from the
            /// view type and root type. A null document leaves everything null and Kind NotOurs.
            /// </summary>
            public ActiveDocumentDescription(ArVsPackage package, EnvDTE.Document document)
            {
                Kind = ActiveDocumentKind.NotOurs;
                Document = document;
                if (document != null)
                {
                    // The package must be stored before GetDesignerDocumentView runs, because that
                    // method passes _package to IsDocumentOpen.
                    if (package == null)
                        throw new ArgumentException("package can't be null");
                    _package = package;
                    object docView = GetDesignerDocumentView(document);
                    XmlBasedReportDesigner = docView as Design.Designer;
                    DesignerHost = GetReportDesignerHost(docView);
                    Component = DesignerHost.GetSafe(h => h.RootComponent);
                    // The two services and the component designer are only looked up once a root
                    // component exists; otherwise they stay null.
                    if (Component != null)
                    {
                        PackageIntegrationService = GetService<IVsPackageIntegration>(DesignerHost);
                        ARDesignerService = GetService<IARDesignerService>(DesignerHost);
                        ComponentDesigner = DesignerHost.GetDesigner(Component);
                    }

                    // Package EditorPane with a PageReport root gives PageXml, and with a
                    // SectionReport root it gives SectionXml. Any other window pane that is also a
                    // service provider gives SectionCode when its root is a SectionReport. Every
                    // other combination stays NotOurs.
                    if (docView is Editor.EditorPane)
                    {
                        if (Component is PageReport)
                            Kind = ActiveDocumentKind.PageXml;
                        if (Component is SectionReport)
                        {
                            Kind = ActiveDocumentKind.SectionXml;
                        }
                    }
                    else if (docView is IVsWindowPane && docView is IServiceProvider)
                    {
                        if (Component is SectionReport)
                            Kind = ActiveDocumentKind.SectionCode;
                    }
                }
            }

            /// <summary>
            /// Returns null when there is no designer host, as for NotOurs descriptions.
            /// </summary>
            public T GetService<T>() where T : class
            {
                return GetService<T>(DesignerHost);
            }

            /// <summary>
            /// NotOurs gives an empty array; any other kind lists the components of the container
            /// that sited the root component.
            /// </summary>
            private IComponent[] GetComponents()
            {
                if (Kind == ActiveDocumentKind.NotOurs)
                    return new IComponent[0];
                return Component.Site.Container.Components.Cast<IComponent>().ToArray();
            }

            private static T GetService<T>(IDesignerHost designHost) where T : class
            {
                return designHost == null
                    ? null
                    : designHost.GetService(typeof(T)) as T;
            }

            /// <summary>
            /// Returns null for a missing or unnamed document. IsDocumentOpen is asked about the
            /// document in one fixed logical view and yields its frame. Any exception from that
            /// query counts as the document not being open, and the frame's DocView property is the
            /// view returned.
            /// </summary>
            private object GetDesignerDocumentView(EnvDTE.Document document)
            {
                if (document == null || string.IsNullOrEmpty(document.FullName))
                    return null;
                IVsWindowFrame frame;
                try
                {
                    IVsUIHierarchy uiHierarchy;
                    uint itemID;
                    VsShellUtilities.IsDocumentOpen(_package, document.FullName, new System.Guid("{7651A702-06E5-11D1-8EBD-00A0C90F26EA}"), out uiHierarchy, out itemID, out frame);
                }
                catch
                {
                    frame = null;
                }
                if (frame != null)
                {
                    object docView;
                    frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out docView);
                    return docView;
                }
                return null;
            }


            /// <summary>
            /// The package's EditorPane always supplies its own host. Any other pane's host is
            /// accepted only when its root is a SectionReport, so views of unrelated designers give
            /// null.
            /// </summary>
            private static IDesignerHost GetReportDesignerHost(object docView)
            {
                if (docView is Editor.EditorPane)
                    return ((Editor.EditorPane)docView).DesignerHost;
                if (docView is IVsWindowPane && docView is IServiceProvider)
                {
                    var serviceProvider = (IServiceProvider)docView;
                    var designerHost = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (designerHost != null && designerHost.RootComponent is SectionReport)
                        return designerHost;
                }
                return null;
            }

            /// <summary>
            /// Equal when it is the same instance, or when every public field refers to the same
            /// object; _package is not compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                return base.Equals(obj) ||
                    obj is ActiveDocumentDescription && InnerEquals(this, (ActiveDocumentDescription)obj);
            }

            /// <summary>
            /// Fields are compared with ==, so two descriptions built at different times count as
            /// equal only while the same document, designer, host and services are still in place.
            /// </summary>
            private static bool InnerEquals(ActiveDocumentDescription desc1, ActiveDocumentDescription desc2)
            {
                return desc1.Document == desc2.Document
                    && desc1.Kind == desc2.Kind
                    && desc1.ARDesignerService == desc2.ARDesignerService
                    && desc1.Component == desc2.Component
                    && desc1.ComponentDesigner == desc2.ComponentDesigner
                    && desc1.DesignerHost == desc2.DesignerHost
                    && desc1.PackageIntegrationService == desc2.PackageIntegrationService
                    && desc1.XmlBasedReportDesigner == desc2.XmlBasedReportDesigner;
            }
        }

        /// <summary>
        /// NotOurs covers anything this package does not handle; SectionXml and PageXml are reports
        /// open in the package's editor pane; SectionCode is a section report open in another
        /// designer pane.
        /// </summary>
        internal enum ActiveDocumentKind
        {
            NotOurs, SectionXml, SectionCode, PageXml
        }

        #endregion
        #region Active document monitoring
        /// <summary>
        /// Toolbox tab names removed before InitToolbox rebuilds them for a newly active report
        /// document.
        /// </summary>
        internal static readonly string[] ToolboxCategories = new[]
                                                                  {
                                                                      Design.Resources.CommonResources.QuaveRenTabName,
                                                                      Design.Resources.CommonResources.DataDynamicsReportsTabName,
                                                                      Design.Resources.CommonResources.RdlReportsTabName,
                                                                  };

        /// <summary>
        /// Subscribes a handler to the WinForms Idle event, which runs each time the message queue
        /// empties. The handler is never removed, and it swallows every exception so a failing
        /// check on one tick does not break the next.
        /// </summary>
        private void StartMonitoringActiveDocumentChange()
        {
            Application.Idle += (param0, param1) =>
                                    {
                                        try
                                        {
                                            UpdateActiveDocumentDescription();
                                        }
                                        catch (Exception)
                                        { }
                                    };
        }

        /// <summary>
        /// Builds a fresh description on each call. Reading ActiveDocument can throw
        /// ArgumentException, and that case is treated as no active document, which gives a NotOurs
        /// description.
        /// </summary>
        private void UpdateActiveDocumentDescription(EnvDTE.DTE dte)
        {
            if (dte == null)
                return;
            EnvDTE.Document document;
            try
            {
                document = dte.ActiveDocument;
            }
            catch (ArgumentException)
            {
                document = null;
            }
            ActiveDocumentDescription newActiveDocumentDescription = new ActiveDocumentDescription(this, document);

            // When nothing changed the method stops here, so idle ticks only pay for building and
            // comparing the description.
            if (_activeDocumentDesc.Equals(newActiveDocumentDescription))
                return;
            _activeDocumentDesc = newActiveDocumentDescription;

            // Only documents that expose IARDesignerService get their toolbox rebuilt. The
            // QuaveRen categories are removed first so that InitToolbox does not add
            // duplicate tabs when switching between report documents.
            if (_activeDocumentDesc.ARDesignerService != null)
            {
                // Only a toolbox service of the package's ToolBoxServiceVS type is rebuilt; any
                // other toolbox is left alone.
                var tbService = _activeDocumentDesc.GetService<System.Drawing.Design.IToolboxService>() as Editor.ToolBoxServiceVS;
                if (tbService != null)
                {
                    foreach (string tbCatName in ToolboxCategories)
                    {
                        tbService.RemoveCategory(tbCatName);
                    }
                    _activeDocumentDesc.ARDesignerService.InitToolbox();
                }
            }
            // Each helper skips a pane that has not been created, so panes created later only get
            // a description on the next change or through their own refresh.
            UpdateReportExplorer(_activeDocumentDesc);
			UpdateLayerList(_activeDocumentDesc);
			UpdateGroupEditor(_activeDocumentDesc);
            UpdateReportsLibrary(_activeDocumentDesc);
        }

        /// <summary>
        /// Entry point for the idle monitor and RefreshToolWindows; without a DTE service nothing
        /// is updated.
        /// </summary>
        private void UpdateActiveDocumentDescription()
        {
            EnvDTE.DTE dte = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte == null)
                return;
            UpdateActiveDocumentDescription(dte);
        }

        /// <summary>
        /// The four Update* helpers below share one pattern: a pane that has not been created is
        /// skipped.
        /// </summary>
        private void UpdateReportExplorer(ActiveDocumentDescription activeDocumentDescription)
        {
            if (_reportExplorerWindowPane == null)
                return;
            _reportExplorerWindowPane.Update(activeDocumentDescription);
        }

        private void UpdateLayerList(ActiveDocumentDescription activeDocumentDescription)
        {
            if (_layerListWindowPane == null)
                return;
            _layerListWindowPane.Update(activeDocumentDescription);
        }

        private void UpdateGroupEditor(ActiveDocumentDescription activeDocumentDescription)
        {
            if (_groupEditorWindowPane == null)
                return;
            _groupEditorWindowPane.Update(activeDocumentDescription);
        }

        private void UpdateReportsLibrary(ActiveDocumentDescription activeDocumentDescription)
        {
            if (_reportsLibraryWindowPane == null)
                return;
            _reportsLibraryWindowPane.Update(activeDocumentDescription);
        }
        #endregion
        #region IPackageService methods irrelevant to VSX

        /// <summary>
        /// Works on the first project in the active solution selection: it makes sure a web.config
        /// exists, edits it and makes sure the service is in place. Without a DTE or a selected
        /// project it does nothing.
        /// </summary>
        void IPackageService.AddWebReference(IDesignerHost host, string name)
        {
            EnvDTE.DTE dte = host.GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte != null)
            {
                Array projects = dte.ActiveSolutionProjects as Array;
                if (projects != null)
                {
                    EnvDTE.Project project = projects.GetValue(0) as EnvDTE.Project;
                    if (project != null)
                    {
                        ProjectHelper.GetOrAddNewWebConfig(project);
                        WebConfigEditor.EditConfig(project);
                        ServiceInjector.EnsureServiceExists(project);
                    }
                }
            }
        }

        /// <summary>
        /// Saves every open document, then builds the active configuration and waits for the build
        /// to finish. If a build is already running the request is ignored.
        /// </summary>
        void IPackageService.BuildProject()
        {
            EnvDTE.DTE dte = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte != null)
            {
                //Save all documents before build
                dte.Documents.SaveAll();
                EnvDTE.SolutionBuild sb = dte.Solution.SolutionBuild;
                if (sb != null)
                {
                    if (sb.BuildState != EnvDTE.vsBuildState.vsBuildStateInProgress)
                    {
                        sb.ActiveConfiguration.Activate();
                        sb.Build(true);
                    }
                }
            }
        }

        bool IPackageService.IsWebProject(IDesignerHost host)
        {
            return host.IsWebSiteProject();
        }

        /// <summary>
        /// Reports the DTE version string, or an empty string when no DTE service exists.
        /// </summary>
        string IPackageService.Version
        {
            get
            {
                EnvDTE.DTE dte = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
                return dte == null ? string.Empty : dte.Version;
            }
        }

        /// <summary>
        /// Writes each entry of errors on its own CRLF-ended line into the Output window's active
        /// pane. Every failure, including a non-string entry breaking the foreach cast, is
        /// swallowed.
        /// </summary>
        void IPackageService.OutputWindow(ArrayList errors)
        {
            try
            {
                EnvDTE.DTE dte = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
                if (dte == null)
                    return;
                EnvDTE.OutputWindowPane outputWindowPane = null;
                EnvDTE.Window w = dte.Windows.Item(EnvDTE.Constants.vsWindowKindOutput);
                if (w != null)
                {
                    EnvDTE.OutputWindow outputWindow = w.Object as EnvDTE.OutputWindow;
                    if (outputWindow != null)
                    {
                        outputWindowPane = outputWindow.ActivePane;
                        if (outputWindowPane != null)
                        {
                            StringBuilder builder = new StringBuilder();
                            foreach (string str in errors)
                            {
                                builder.Append(str + "\r\n");
                            }
                            outputWindowPane.OutputString(builder.ToString());
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs a named Visual Studio command with empty arguments; a missing DTE or a failing
        /// command is ignored.
        /// </summary>
        void IPackageService.ExecuteCommand(string command)
        {
            try
            {
                EnvDTE.DTE dteObject = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
                if (dteObject == null)
                    return;
                dteObject.ExecuteCommand(command, string.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tool windows call this from OnToolWindowCreated; it runs the same check as an idle tick.
        /// </summary>
        void IPackageService.RefreshToolWindows()
        {
            UpdateActiveDocumentDescription();
        }
        #endregion
        #region Menu/Toolbar commands

        /// <summary>
        /// Registers the commands for the four tool windows (show and toggle), the conversion
        /// command, and four toolbar combo boxes. Each combo gets two commands: one that sets and
        /// reports the current value, and a list command that fills its dropdown. The simple
        /// designer actions are registered last.
        /// </summary>
        private void AddCommands(OleMenuCommandService mcs)
        {
            #region Main commands
            CommandID commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.ReportExplorer);
            var menuItem = new OleMenuCommand(OnShowReportExplorerToolWindow, commandID);
            mcs.AddCommand(menuItem);

            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.LayerList);
            menuItem = new OleMenuCommand(OnShowLayerListToolWindow, commandID);
            mcs.AddCommand(menuItem);

            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.GroupEditor);
            menuItem = new OleMenuCommand(OnShowGroupEditorToolWindow, commandID);
            mcs.AddCommand(menuItem);

            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.ReportsLibrary);
            menuItem = new OleMenuCommand(OnShowReportsLibraryToolWindow, commandID);
            mcs.AddCommand(menuItem);
            #endregion
            #region ReportExplorer and LayerList
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidReportExplorer);
            menuItem = new OleMenuCommand(OnToogleExplorerToolWindow, commandID);
            mcs.AddCommand(menuItem);
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidLayerList);
            menuItem = new OleMenuCommand(OnToogleLayerListToolWindow, commandID);
            mcs.AddCommand(menuItem);
            #endregion
            #region GroupEditor
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidGroupEditor);
            menuItem = new OleMenuCommand(OnToggleGroupEditorToolWindow, commandID);
            mcs.AddCommand(menuItem);
            #endregion
            #region ReportsLibrary
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidReportsLibrary);
            menuItem = new OleMenuCommand(OnToggleReportsLibraryToolWindow, commandID);
            mcs.AddCommand(menuItem);
            #endregion
            #region Conversion
            //Convert
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidConvertdReport);
            menuItem = new OleMenuCommand(OnConvertReport, commandID);
            mcs.AddCommand(menuItem);
            #endregion
            #region FontName
            //Font name combo box in the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidFontName);
            menuItem = new OleMenuCommand(OnFontCombo, commandID);
            menuItem.BeforeQueryStatus += OnFontComboQueryStatus;
            // Combo commands start disabled; their BeforeQueryStatus handlers enable them once a
            // designer reports the action as enabled.
            menuItem.Enabled = false;
            mcs.AddCommand(menuItem);

            //Fonts list for the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidFontNameList);
            menuItem = new OleMenuCommand(OnFontComboFill, commandID);
            mcs.AddCommand(menuItem);
            #endregion
            #region FontSize
            //Size font combo box in the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidFontSize);
            menuItem = new OleMenuCommand(OnSizeCombo, commandID);
            menuItem.BeforeQueryStatus += OnSizeComboQueryStatus;
            menuItem.Enabled = false;
            mcs.AddCommand(menuItem);

            //Size list for the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidFontSizeList);
            menuItem = new OleMenuCommand(OnSizeComboFill, commandID);
            mcs.AddCommand(menuItem);
            #endregion
            #region Font Style Sheets
            //StyleSheet combo box in the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidFontStyleSheet);
            menuItem = new OleMenuCommand(OnStyleCombo, commandID);
            menuItem.BeforeQueryStatus += OnStyleComboQueryStatus;
            menuItem.Enabled = false;
            mcs.AddCommand(menuItem);

            //Style sheets list for the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidFontStyleSheetList);
            menuItem = new OleMenuCommand(OnStyleComboFill, commandID);
            mcs.AddCommand(menuItem);
            #endregion
            #region ZoomLevel

            //Zoom combo box in the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidReportZoom);
            menuItem = new OleMenuCommand(OnZoomCombo, commandID);
            menuItem.BeforeQueryStatus += OnZoomComboBeforeQueryStatus;
            menuItem.Enabled = false;
            mcs.AddCommand(menuItem);

            //Zoom levels list for the toolbar
            commandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)PkgCmdIDList.CmdidReportZoomList);
            menuItem = new OleMenuCommand(OnZoomComboFill, commandID);
            mcs.AddCommand(menuItem);
            #endregion

            AddSimpleCommands(mcs);
        }

        /// <summary>
        /// Maps each command ID to a DesignerAction. Actions that show a toggled state, such as
        /// bold or the text alignments, use the checked variant so the toolbar button can appear
        /// pressed.
        /// </summary>
        private void AddSimpleCommands(OleMenuCommandService mcs)
        {
            AddCommandWithoutCheckedState(mcs, PkgCmdIDList.CmdidFormatPainter, DesignerAction.FormatPainter);
            AddCommandWithoutCheckedState(mcs, PkgCmdIDList.CmdidArStylePanel, DesignerAction.ShowStylePanel);
            AddCommandWithoutCheckedState(mcs, PkgCmdIDList.CmdidArDataPanel, DesignerAction.ShowDataPanel);
            AddCommandWithCheckedState(mcs, PkgCmdIDList.CmdidFontBold, DesignerAction.Bold);
            AddCommandWithCheckedState(mcs, PkgCmdIDList.CmdidFontItalic, DesignerAction.Italic);
            AddCommandWithCheckedState(mcs, PkgCmdIDList.CmdidFontUnderline, DesignerAction.Underline);
            AddCommandWithoutCheckedState(mcs, PkgCmdIDList.CmdidSavzeFontSettings, DesignerAction.OpenFontDialog);
            AddCommandWithoutCheckedState(mcs, PkgCmdIDList.CmdidResetFontSettings, DesignerAction.ResetFontSettings);
            AddCommandWithCheckedState(mcs, PkgCmdIDList.CmdidTextAlignLeft, DesignerAction.LeftAlign);
            AddCommandWithCheckedState(mcs, PkgCmdIDList.CmdidTextAlignRight, DesignerAction.RightAlign);
            AddCommandWithCheckedState(mcs, PkgCmdIDList.CmdidTextAlignCenter, DesignerAction.CenterAlign);
            AddCommandWithCheckedState(mcs, PkgCmdIDList.CmdidTextAlignBlock, DesignerAction.BlockAlign);
            AddCommandWithCheckedState(mcs, PkgCmdIDList.CmdidStateBuilder, DesignerAction.StateBuilder);
            AddCommandWithoutCheckedState(mcs, PkgCmdIDList.CmdidCreateParameters, DesignerAction.CreateParameters);
            AddCommandWithoutCheckedState(mcs, PkgCmdIDList.CmdidExpressionEditor, DesignerAction.ExpressionEditor);
            AddVsCommand(mcs, PkgCmdIDList.CmdidDelete, DesignerAction.Delete);
            AddVsCommand(mcs, PkgCmdIDList.CmdidCut, DesignerAction.Cut);
            AddVsCommand(mcs, PkgCmdIDList.CmdidCopy, DesignerAction.Copy);
            AddVsCommand(mcs, PkgCmdIDList.CmdidCopyImage, DesignerAction.CopyImage);
            AddVsCommand(mcs, PkgCmdIDList.CmdidPaste, DesignerAction.Paste);
            AddVsCommand(mcs, PkgCmdIDList.CmdidSelectAll, DesignerAction.Select_All);

            AddVsCommand(mcs, PkgCmdIDList.CmdidMoveToFront, DesignerAction.MoveToFront);
            AddVsCommand(mcs, PkgCmdIDList.CmdidSendToBack, DesignerAction.SendToBack);

            AddVsCommand(mcs, PkgCmdIDList.CmdidAlignLeft, DesignerAction.AlignLeft);
            AddVsCommand(mcs, PkgCmdIDList.CmdidAlignTop, DesignerAction.AlignTop);
            AddVsCommand(mcs, PkgCmdIDList.CmdidAlignRight, DesignerAction.AlignRight);
            AddVsCommand(mcs, PkgCmdIDList.CmdidAlignBottom, DesignerAction.AlignBottom);

            AddVsCommand(mcs, PkgCmdIDList.CmdidSizeWidth, DesignerAction.SizeWidth);
            AddVsCommand(mcs, PkgCmdIDList.CmdidSizeHeight, DesignerAction.SizeHeight);
            AddVsCommand(mcs, PkgCmdIDList.CmdidSizeBoth, DesignerAction.SizeBoth);

            AddVsCommand(mcs, PkgCmdIDList.CmdidHSpaceIncrease, DesignerAction.IncreaseHorizontalSpacing);
            AddVsCommand(mcs, PkgCmdIDList.CmdidHSpaceDecrease, DesignerAction.DecreaseHorizontalSpacing);
            AddVsCommand(mcs, PkgCmdIDList.CmdidHSpaceMakeEqual, DesignerAction.MakeHorizontalSpacingEqual);

            AddVsCommand(mcs, PkgCmdIDList.CmdidGroupObjects, DesignerAction.GroupObjects);
            AddVsCommand(mcs, PkgCmdIDList.CmdidUngroupObjects, DesignerAction.UngroupObjects);
        }

        /// <summary>
        /// The body is empty, so the IDs passed here are not registered as commands by this method.
        /// </summary>
        private void AddVsCommand(OleMenuCommandService mcs, uint commandID, DesignerAction action)
        {
            // Rudimentary
        }

        /// <summary>
        /// Executes the action with a null value. Before each status query, Visual Studio runs the
        /// handler that recomputes Enabled, and any exception from the query disables the command
        /// instead of spreading.
        /// </summary>
        private void AddCommandWithoutCheckedState(OleMenuCommandService mcs, uint commandID, DesignerAction action)
        {
            CommandID itemCommandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)commandID);
            OleMenuCommand menuItem = new OleMenuCommand(
                                                         (sender, e) => ExecuteAction(action, null),
                                                         (itemCommandID));
            menuItem.BeforeQueryStatus += (sender, e) =>
                                              {
                                                  try
                                                  {
                                                      ((MenuCommand)sender).Enabled = QueryActionEnabled(action);
                                                  }
                                                  catch (Exception)
                                                  {
                                                      ((MenuCommand)sender).Enabled = false;
                                                  }
                                              };
            menuItem.Enabled = false;
            mcs.AddCommand(menuItem);
        }

        /// <summary>
        /// Same as the unchecked variant, but each status query also reads the checked state; a
        /// failure clears both Enabled and Checked.
        /// </summary>
        private void AddCommandWithCheckedState(OleMenuCommandService mcs, uint commandID, DesignerAction action)
        {
            CommandID itemCommandID = new CommandID(GuidList.guidARVsPackageCmdSet, (int)commandID);
            OleMenuCommand menuItem = new OleMenuCommand(
                (sender, e) => ExecuteAction(action, null),
                (itemCommandID));
            menuItem.BeforeQueryStatus += (sender, e) =>
            {
                try
                {
                    ((MenuCommand)sender).Enabled = QueryActionEnabled(action);
                    ((MenuCommand)sender).Checked = QueryActionChecked(action);
                }
                catch (Exception)
                {
                    ((MenuCommand)sender).Enabled = false;
                    ((MenuCommand)sender).Checked = false;
                }
            };
            menuItem.Enabled = false;
            mcs.AddCommand(menuItem);
        }

        #region Main commands
        /// <summary>
        /// The show handlers store the returned pane, because ShowToolWindow may have just created
        /// it when the field was null.
        /// </summary>
        private void OnShowReportExplorerToolWindow(object sender, EventArgs e)
        {
            _reportExplorerWindowPane = ShowToolWindow(_reportExplorerWindowPane);
        }

        private void OnShowLayerListToolWindow(object sender, EventArgs e)
        {
            _layerListWindowPane = ShowToolWindow(_layerListWindowPane);
        }

        private void OnShowGroupEditorToolWindow(object sender, EventArgs e)
        {
            _groupEditorWindowPane = ShowToolWindow(_groupEditorWindowPane);
        }

        /// <summary>
        /// After showing the pane its frame is visible, so the direct Update can trigger the lazy
        /// report load. The idle monitor would not call Update again while the active document is
        /// unchanged.
        /// </summary>
        private void OnShowReportsLibraryToolWindow(object sender, EventArgs e)
        {
            _reportsLibraryWindowPane = ShowToolWindow(_reportsLibraryWindowPane);
            _reportsLibraryWindowPane.Update(_activeDocumentDesc);
        }
        #endregion
        #region ReportExplorer and LayerList
        private void OnToogleExplorerToolWindow(object sender, EventArgs e)
        {
            _reportExplorerWindowPane = ToggleToolWindow(_reportExplorerWindowPane);
        }

        private void OnToogleLayerListToolWindow(object sender, EventArgs e)
        {
            _layerListWindowPane = ToggleToolWindow(_layerListWindowPane);
        }
        #endregion
        #region GroupEditor
        private void OnToggleGroupEditorToolWindow(object sender, EventArgs e)
        {
            _groupEditorWindowPane = ToggleToolWindow(_groupEditorWindowPane);
        }
        #endregion
        #region ReportsLibrary
        /// <summary>
        /// Update also runs after hiding, but then the frame is not visible and no reports are
        /// loaded.
        /// </summary>
        private void OnToggleReportsLibraryToolWindow(object sender, EventArgs e)
        {
            _reportsLibraryWindowPane = ToggleToolWindow(_reportsLibraryWindowPane);
            _reportsLibraryWindowPane.Update(_activeDocumentDesc);
        }
        #endregion

        /// <summary>
        /// When the field is null, FindToolWindow with create set to true creates instance 0 of the
        /// pane type. A null result throws. The frame is then shown and the pane returned so the
        /// caller can keep it.
        /// </summary>
        private T ShowToolWindow<T>(T toolWindow) where T : ToolWindowPane
        {
            if (toolWindow == null)
            {
                toolWindow = (T)FindToolWindow(typeof(T), 0, true);
                if (toolWindow == null)
                {
                    throw new Exception("Failed to create tool window ");
                }
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)toolWindow.Frame).Show());
            return toolWindow;
        }

        /// <summary>
        /// Hides the pane when it exists and its frame is visible, which IsVisible reports with
        /// S_OK (0). Otherwise it shows the pane, creating it if needed.
        /// </summary>
        private T ToggleToolWindow<T>(T toolWindow) where T : ToolWindowPane
        {
            if (toolWindow != null && ((IVsWindowFrame)toolWindow.Frame).IsVisible() == 0)
            {
                ((IVsWindowFrame)toolWindow.Frame).Hide();
                return toolWindow;
            }
            return ShowToolWindow(toolWindow);
        }

        /// <summary>
        /// Conversion needs both the DTE and a UI service; if either is missing the command does
        /// nothing.
        /// </summary>
        private void OnConvertReport(object sender, EventArgs e)
        {
            EnvDTE.DTE dte = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte == null)
                return;
            var uiService = GetService(typeof(IUIService)) as IUIService;
            if (uiService == null)
                return;
            ConvertReport(dte, uiService);
        }

        /// <summary>
        /// The converter is disposed right after it runs. The active document is then re-read at
        /// once instead of waiting for the next idle tick.
        /// </summary>
        private void ConvertReport(EnvDTE.DTE dte, IUIService uiService)
        {
            using (var converter = new Converter.ARReportConverter(dte, uiService, ProcessingMode.MinAr6Update))
            {
                converter.RunConverter();
            }

            UpdateActiveDocumentDescription(dte);
        }
        #endregion
        #region Custom commands

        /// <summary>
        /// Visual Studio calls this for both directions of the combo. A non-null InValue is a user
        /// choice and is applied only when it differs from the cached name. A non-zero OutValue
        /// asks for the current value, which is queried from the designer, cached and written as a
        /// native VARIANT.
        /// </summary>
        private void OnFontCombo(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs == null)
                return;
            if (eventArgs.InValue != null)
            {
                string inFont = eventArgs.InValue as string;
                // Picking the same font that is already cached does not run FontName a second
                // time.
                if (inFont != null && inFont != _selectedFontName)
                {
                    _selectedFontName = inFont;
                    ExecuteAction(DesignerAction.FontName, _selectedFontName);
                }
            }
            if (eventArgs.OutValue != IntPtr.Zero)
            {
                _selectedFontName = (string)QueryActionValue(DesignerAction.FontName);
                Marshal.GetNativeVariantForObject(_selectedFontName, eventArgs.OutValue);
            }
        }
        /// <summary>
        /// Last font name sent to or read from the designer; the InValue comparison uses it to skip
        /// repeats.
        /// </summary>
        private string _selectedFontName;

        private void OnFontComboQueryStatus(object sender, EventArgs e)
        {
            MenuCommand menuCommand = (MenuCommand)sender;
            menuCommand.Enabled = QueryActionEnabled(DesignerAction.FontName);
        }

        /// <summary>
        /// Fills the dropdown from VsPackageIntegrationService.FontNames; when that list is null
        /// the dropdown gets no items.
        /// </summary>
        private static void OnFontComboFill(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs == null)
                return;
            string[] items = VsPackageIntegrationService.FontNames;
            if (items != null)
                Marshal.GetNativeVariantForObject(items, eventArgs.OutValue);
        }

        /// <summary>
        /// Same get and set protocol as the font name combo, using the FontSize action and its own
        /// cached value.
        /// </summary>
        private void OnSizeCombo(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs == null)
                return;
            if (eventArgs.InValue != null)
            {
                string inFontSize = eventArgs.InValue as string;
                if (inFontSize != null && inFontSize != _selectedFontSize)
                {
                    _selectedFontSize = inFontSize;
                    ExecuteAction(DesignerAction.FontSize, _selectedFontSize);
                }
            }
            if (eventArgs.OutValue != IntPtr.Zero)
            {
                _selectedFontSize = (string)QueryActionValue(DesignerAction.FontSize);
                Marshal.GetNativeVariantForObject(_selectedFontSize, eventArgs.OutValue);
            }
        }
        private string _selectedFontSize;

        /// <summary>
        /// The enabled state of the size combo follows the FontName action's state.
        /// </summary>
        private void OnSizeComboQueryStatus(object sender, EventArgs e)
        {
            MenuCommand menuCommand = (MenuCommand)sender;
            menuCommand.Enabled = QueryActionEnabled(DesignerAction.FontName);
        }

        /// <summary>
        /// Items come from VsPackageIntegrationService.FontSizeArray and are written only when the
        /// array is non-null.
        /// </summary>
        private static void OnSizeComboFill(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs == null)
                return;
            string[] items = VsPackageIntegrationService.FontSizeArray;
            if (items != null)
                Marshal.GetNativeVariantForObject(items, eventArgs.OutValue);
        }

        /// <summary>
        /// Same get and set protocol as the other combos, using the FontStyle action.
        /// </summary>
        private void OnStyleCombo(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs == null)
                return;
            if (eventArgs.InValue != null)
            {
                string inStyle = eventArgs.InValue as string;
                if (inStyle != null && inStyle != _selectedStyle)
                {
                    _selectedStyle = inStyle;
                    ExecuteAction(DesignerAction.FontStyle, _selectedStyle);
                }
            }
            if (eventArgs.OutValue != IntPtr.Zero)
            {
                _selectedStyle = (string)QueryActionValue(DesignerAction.FontStyle);
                Marshal.GetNativeVariantForObject(_selectedStyle, eventArgs.OutValue);
            }
        }
        private string _selectedStyle;

        private void OnStyleComboQueryStatus(object sender, EventArgs e)
        {
            MenuCommand menuCommand = (MenuCommand)sender;
            menuCommand.Enabled = QueryActionEnabled(DesignerAction.FontStyle);
        }

        /// <summary>
        /// Style sheet names come from the active document's integration service, so the list is
        /// left empty whenever the active document has no such service.
        /// </summary>
        private void OnStyleComboFill(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs == null || _activeDocumentDesc.PackageIntegrationService == null)
                return;
            string[] items = _activeDocumentDesc.PackageIntegrationService.GetStyleSheets();
            if (items != null)
                Marshal.GetNativeVariantForObject(items, eventArgs.OutValue);
        }

        /// <summary>
        /// Zoom levels come from a static list that does not depend on the active document.
        /// </summary>
        private static void OnZoomComboFill(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs == null)
                return;
            string[] items = VsPackageIntegrationService.ZoomLevels;
            if (items != null)
                Marshal.GetNativeVariantForObject(items, eventArgs.OutValue);
        }

        /// <summary>
        /// Same get and set protocol as the other combos, using the SetZoom action and its own
        /// cached zoom text.
        /// </summary>
        private void OnZoomCombo(object sender, EventArgs e)
        {
            OleMenuCmdEventArgs eventArgs = e as OleMenuCmdEventArgs;
            if (eventArgs == null)
                return;
            if (eventArgs.InValue != null)
            {
                string inZoomLevel = eventArgs.InValue as string;
                if (inZoomLevel != null && inZoomLevel != _selectedZoomLevel)
                {
                    _selectedZoomLevel = inZoomLevel;
                    ExecuteAction(DesignerAction.SetZoom, _selectedZoomLevel);
                }
            }
            if (eventArgs.OutValue != IntPtr.Zero)
            {
                _selectedZoomLevel = (string)QueryActionValue(DesignerAction.SetZoom);
                Marshal.GetNativeVariantForObject(_selectedZoomLevel, eventArgs.OutValue);
            }
        }
        private string _selectedZoomLevel;

        private void OnZoomComboBeforeQueryStatus(object sender, EventArgs e)
        {
            MenuCommand menuCommand = (MenuCommand)sender;
            menuCommand.Enabled = QueryActionEnabled(DesignerAction.SetZoom);
        }

        /// <summary>
        /// Only available when the active component designer is a ReportDesigner; for every other
        /// document it is null and the fallback in the action methods does nothing.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            get
            {
                var designer = _activeDocumentDesc.ComponentDesigner as GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesigner;
                return designer == null ? null : designer.CommandProcessor;
            }
        }

        /// <summary>
        /// The QuaveRen designer service is preferred. Otherwise the action is mapped to a
        /// command of the ReportDesigner's command processor. When neither exists, the action is
        /// ignored.
        /// </summary>
        private void ExecuteAction(DesignerAction action, object value)
        {
            if (_activeDocumentDesc.ARDesignerService != null)
            {
                _activeDocumentDesc.ARDesignerService.ExecuteAction(action, value);
            }
            else
            {
                // Designer.Map turns the DesignerAction into the processor's command, and the
                // value is passed as a one-element argument array, which holds null for the plain
                // menu commands.
                var commandProcessor = CommandProcessor;
                if (commandProcessor != null)
                    commandProcessor.ProcessMenuCommand(Design.Designer.Map(action), new[] { value });
            }
        }

        /// <summary>
        /// Returns false when the document has neither a designer service nor a command processor,
        /// so commands stay disabled outside report designers.
        /// </summary>
        private bool QueryActionEnabled(DesignerAction action)
        {
            if (_activeDocumentDesc.ARDesignerService != null)
            {
                return _activeDocumentDesc.ARDesignerService.QueryActionEnabled(action);
            }
            var commandProcessor = CommandProcessor;
            return commandProcessor != null && commandProcessor.GetCommandState(Design.Designer.Map(action)).Enabled;
        }

        /// <summary>
        /// Returns null when neither path exists; the combos then cast and write that null as their
        /// current value.
        /// </summary>
        private object QueryActionValue(DesignerAction action)
        {
            if (_activeDocumentDesc.ARDesignerService != null)
            {
                return _activeDocumentDesc.ARDesignerService.QueryActionValue(action);
            }
            var commandProcessor = CommandProcessor;
            return commandProcessor == null ? null : commandProcessor.GetCommandState(Design.Designer.Map(action)).Value;
        }

        /// <summary>
        /// Through the command processor, the boxed command value is converted with
        /// Convert.ToBoolean. For example, a boxed int 1 gives true, while an object that cannot be
        /// converted throws InvalidCastException and counts as unchecked. A null value also gives
        /// false.
        /// </summary>
        private bool QueryActionChecked(DesignerAction action)
        {
            if (_activeDocumentDesc.ARDesignerService != null)
            {
                return _activeDocumentDesc.ARDesignerService.QueryActionChecked(action);
            }
            var commandProcessor = CommandProcessor;
            var boxedValue = commandProcessor == null ? null : commandProcessor.GetCommandState(Design.Designer.Map(action)).Value;
            try
            {
                return boxedValue != null && Convert.ToBoolean(boxedValue);
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }
        #endregion

        #region IPackageService methods
        /// <summary>
        /// Used as a set of the open designer hosts: keys are hosts and values are always null. The
        /// debugger and build handlers walk these keys.
        /// </summary>
        private readonly Hashtable _designerHosts = new Hashtable();
        /// <summary>
        /// Ignores null and hosts already present; the Contains check is needed because
        /// Hashtable.Add throws on a duplicate key.
        /// </summary>
        void IPackageService.AddHost(IDesignerHost host)
        {
            if (host == null)
                return;
            if (_designerHosts.Contains(host))
                return;

            _designerHosts.Add(host, null);
        }

        /// <summary>
        /// Null and unknown hosts are ignored, so calling this twice for the same host is harmless.
        /// </summary>
        void IPackageService.RemoveHost(IDesignerHost host)
        {
            if (host == null)
                return;
            if (!_designerHosts.Contains(host))
                return;

            _designerHosts.Remove(host);
        }

        /// <summary>
        /// Adds a reference to the type's assembly to the project that holds the designer's
        /// ProjectItem, then adds every assembly it references that the project does not list yet.
        /// Without a ProjectItem, a containing project or a VSProject, it returns without changes.
        /// </summary>
        void IPackageService.AddReference(IDesignerHost host, Type type)
        {
            Assembly executingAssembly = type.Assembly;
            EnvDTE.ProjectItem item = host.GetService(typeof(EnvDTE.ProjectItem)) as EnvDTE.ProjectItem;
            if (item == null)
                return;
            if (item.ContainingProject == null)
                return;
            VSLangProj.VSProject project = item.ContainingProject.Object as VSLangProj.VSProject;
            if (project == null)
                return;

            //Add references for any dependent assemblies 
            AssemblyName[] assemblyNames = executingAssembly.GetReferencedAssemblies();

            try
            {
                Uri escUri = new Uri(executingAssembly.EscapedCodeBase);
                string assemblyPath = escUri.LocalPath;
                // A GAC assembly is first added by its full name and falls back to its file path;
                // other assemblies go in by file path. Any failure in either path is swallowed.
                if (executingAssembly.GlobalAssemblyCache)
                {
                    try
                    {
                        project.References.Add(executingAssembly.FullName);
                    }
                    catch
                    {
                        project.References.Add(assemblyPath);
                    }
                }
                else
                {
                    project.References.Add(assemblyPath);
                }
            }
            catch
            {
                //ignore, huh!
            }
            var toBeAdded = new ArrayList();
            foreach (AssemblyName assemblyName in assemblyNames)
            {
                bool refExist = false;
                foreach (VSLangProj.Reference reference in project.References)
                {
                    // Compares the simple assembly name with each reference name using
                    // culture-sensitive, case-sensitive CompareTo, so only an exact match counts
                    // as present.
                    if (assemblyName.Name.CompareTo(reference.Name) == 0)
                    {
                        refExist = true;
                        break;
                    }
                }
                if (!refExist)
                {
                    toBeAdded.Add(assemblyName);
                }
            }

            // Assemblies that fail to load are skipped. Each one is added by full name first and
            // by file path if that throws; a failure in the path fallback is not caught here.
            foreach (AssemblyName assemblyName in toBeAdded)
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.Load(assemblyName);
                }
                catch
                {
                    continue;
                }
                try
                {
                    project.References.Add(assembly.FullName);
                }
                catch
                {
                    // Resolve for asp.net
                    Uri escUri = new Uri(assembly.EscapedCodeBase);
                    string assemblyPath = escUri.LocalPath;
                    project.References.Add(assemblyPath);
                }
            }
        }

        /// <summary>
        /// Takes the DTE from the host first and from the package second, then works on the first
        /// active solution project. ProjectHelper adds the reference only when References.Find does
        /// not already return one for that name.
        /// </summary>
        void IPackageService.AddReference(IDesignerHost host, string name)
        {
            EnvDTE.DTE dte = host.GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE ??
                             GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte != null)
            {
                Array projects = dte.ActiveSolutionProjects as Array;
                if (projects != null)
                {
                    EnvDTE.Project project = projects.GetValue(0) as EnvDTE.Project;
                    if (project != null)
                    {
                        VSLangProj.VSProject vsproject = project.Object as VSLangProj.VSProject;
                        if (vsproject != null && vsproject.References.Find(name) == null)
                        {
                            ProjectHelper.AddReference(vsproject, name);
                        }
                    }
                }
            }
        }

        #endregion
        #region IPackageServiceInternal methods
        /// <summary>
        /// True only while the active document is a section report open in a code-based designer
        /// pane.
        /// </summary>
        bool IPackageServiceInternal.ActiveDocumentIsCodeBasedReport()
        {
            return _activeDocumentDesc.Kind == ActiveDocumentKind.SectionCode;
        }
        #endregion
        #region IPackageService methods

        /// <summary>
        /// Passes 1 for an immediate refresh of command states and 0 to let the shell refresh them
        /// later.
        /// </summary>
        void IPackageService.UpdateCommandUI(bool immediateUpdate)
        {
            IVsUIShell uiShell = GetService(typeof(IVsUIShell)) as IVsUIShell;
            if (uiShell != null)
            {
                uiShell.UpdateCommandUI(immediateUpdate ? 1 : 0);
            }
        }
        #endregion

        #region Package members

        /// <summary>
        /// Without a DTE service it marks the package as having nothing to dispose and stops.
        /// Otherwise, in order: the assembly resolver, the IPackageService registration, the ARS
        /// service, the commands, the four panes, the editor factory, the event subscriptions and
        /// finally the idle monitor.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            if (GetService(typeof(EnvDTE.DTE)) == null)
            {
                _nothingToDispose = true;
                return;
            }

            InitializeAssemblyResolver();

            IServiceContainer container = (IServiceContainer)this;
            // Passing true for promote makes the service reachable through the parent, shell-wide
            // provider as well as this package.
            container.AddService(typeof(IPackageService), this, true);

            // The UI service is fetched through the delegate each time it is used rather than once
            // here.
            ArsService = new ArsService(() => GetService(typeof (IUIService)) as IUIService);

            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // Without a menu command service the method ends here, so no panes, editor factory,
            // event subscriptions or idle monitor are set up; Dispose's null checks cover that
            // case.
            if (mcs == null) return;
            AddCommands(mcs);

            // Each pane may come back null if the shell has no main window yet; the show and
            // toggle commands then create it on demand.
            _reportExplorerWindowPane = CreateToolWindow<ReportExplorerWindowPane>();
            _layerListWindowPane = CreateToolWindow<LayerListWindowPane>();
            _groupEditorWindowPane = CreateToolWindow<GroupEditorWindowPane>();
            _reportsLibraryWindowPane = CreateToolWindow<ReportsLibraryWindowPane>();

            _editorFactory = new Editor.EditorFactory(this);
            RegisterEditorFactory(_editorFactory);

            SubscribeToVisualStudioEvents();

            StartMonitoringActiveDocumentChange();
        }

        #region Debugger events
        /// <summary>
        /// Cookie returned by AdviseDebuggerEvents and needed to unadvise in
        /// UnsubscribeFromVisualStudioEvents.
        /// </summary>
        private uint _debuggerEventsCookie;

        /// <summary>
        /// Maps the debugger mode to the designer's DebugMode and tells every registered host's
        /// integration service. A mode outside the three cases leaves the enum's zero value. Each
        /// created pane is enabled only in Design mode, so the tool windows are greyed out while
        /// running or at a break.
        /// </summary>
        int IVsDebuggerEvents.OnModeChange(DBGMODE dbgmodeNew)
        {
            DebugMode mode = 0;
            switch (dbgmodeNew)
            {
                case DBGMODE.DBGMODE_Design:
                    mode = DebugMode.Design;
                    break;
                case DBGMODE.DBGMODE_Break:
                    mode = DebugMode.Break;
                    break;
                case DBGMODE.DBGMODE_Run:
                    mode = DebugMode.Run;
                    break;
            }
            // Hosts without an IVsPackageIntegration service are skipped.
            foreach (var host in _designerHosts.Keys.Cast<IDesignerHost>())
            {
                var service = host.GetService(typeof(IVsPackageIntegration)) as IVsPackageIntegration;
                if (service == null)
                    continue;
                service.OnDebugModeChanged(mode);
            }
            if (_reportExplorerWindowPane != null)
            {
                _reportExplorerWindowPane.Enabled = mode == DebugMode.Design;
            }
            if (_layerListWindowPane != null)
            {
                _layerListWindowPane.Enabled = mode == DebugMode.Design;
            }
            if (_groupEditorWindowPane != null)
            {
                _groupEditorWindowPane.Enabled = mode == DebugMode.Design;
            }
            if (_reportsLibraryWindowPane != null)
            {
                _reportsLibraryWindowPane.Enabled = mode == DebugMode.Design;
            }
            return VSConstants.S_OK;
        }
        #endregion
        #region Update Solution Events
        /// <summary>
        /// Cookie from AdviseUpdateSolutionEvents, used to unadvise on dispose.
        /// </summary>
        private uint _solutionEventsCookie;

        int IVsUpdateSolutionEvents.OnActiveProjectCfgChange(IVsHierarchy pIVsHierarchy)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Tells every registered host's integration service that a build is starting;
        /// pfCancelUpdate is left untouched, so the build is never cancelled from here.
        /// </summary>
        int IVsUpdateSolutionEvents.UpdateSolution_Begin(ref int pfCancelUpdate)
        {
            foreach (var host in _designerHosts.Keys.Cast<IDesignerHost>())
            {
                var service = host.GetService(typeof(IVsPackageIntegration)) as IVsPackageIntegration;
                if (service != null)
                {
                    service.OnSolutionBuilding();
                }
            }
            return VSConstants.S_OK;
        }

        int IVsUpdateSolutionEvents.UpdateSolution_Cancel()
        {
            return VSConstants.S_OK;
        }

        int IVsUpdateSolutionEvents.UpdateSolution_Done(int fSucceeded, int fModified, int fCancelCommand)
        {
            return VSConstants.S_OK;
        }

        int IVsUpdateSolutionEvents.UpdateSolution_StartUpdate(ref int pfCancelUpdate)
        {
            return VSConstants.S_OK;
        }
        #endregion
        /// <summary>
        /// Subscribes to debugger events, then reads the current mode and pushes it through
        /// OnModeChange so the panes start with the right enabled state. If GetMode fails, the
        /// array's default element is passed instead. It then subscribes to solution build events.
        /// </summary>
        private void SubscribeToVisualStudioEvents()
        {
            IVsDebugger debugger = (GetService(typeof(IVsDebugger))) as IVsDebugger;
            if (debugger != null)
            {
                debugger.AdviseDebuggerEvents(this, out _debuggerEventsCookie);
                DBGMODE[] modes = new DBGMODE[1];
                try
                {
                    ErrorHandler.ThrowOnFailure(debugger.GetMode(modes));
                }
                catch (Exception)
                {
                    // This happens when the debugger is not present!
                }
                ((IVsDebuggerEvents)this).OnModeChange(modes[0]);
            }
            var buildManager = GetService(typeof(IVsSolutionBuildManager)) as IVsSolutionBuildManager;
            if (buildManager != null)
            {
                buildManager.AdviseUpdateSolutionEvents(this, out _solutionEventsCookie);
            }
        }

        /// <summary>
        /// Uses the stored cookies; a cookie is still 0 when the matching subscription never
        /// happened.
        /// </summary>
        private void UnsubscribeFromVisualStudioEvents()
        {
            IVsDebugger debugger = (GetService(typeof(IVsDebugger))) as IVsDebugger;
            if (debugger != null)
            {
                debugger.UnadviseDebuggerEvents(_debuggerEventsCookie);
            }

            var buildManager = GetService(typeof(IVsSolutionBuildManager)) as IVsSolutionBuildManager;
            if (buildManager != null)
            {
                buildManager.UnadviseUpdateSolutionEvents(_solutionEventsCookie);
            }
        }


        /// <summary>
        /// Runs the teardown only when disposing and Initialize actually set things up. It disposes
        /// the resolver, the four panes and the editor factory, then unsubscribes from Visual
        /// Studio events and resets the description to Empty before calling the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_nothingToDispose)
            {
                if (_manualAssemblyResolver != null)
                {
                    _manualAssemblyResolver.Dispose();
                    _manualAssemblyResolver = null;
                }

                if (_reportExplorerWindowPane != null)
                {
                    _reportExplorerWindowPane.Dispose();
                    _reportExplorerWindowPane = null;
                }
                if (_layerListWindowPane != null)
                {
                    _layerListWindowPane.Dispose();
                    _layerListWindowPane = null;
                }
                if (_groupEditorWindowPane != null)
                {
                    _groupEditorWindowPane.Dispose();
                    _groupEditorWindowPane = null;
                }
                if (_reportsLibraryWindowPane != null)
                {
                    _reportsLibraryWindowPane.Dispose();
                    _reportsLibraryWindowPane = null;
                }
                if (_editorFactory != null)
                {
                    _editorFactory.Dispose();
                    _editorFactory = null;
                }
                UnsubscribeFromVisualStudioEvents();
                _activeDocumentDesc = ActiveDocumentDescription.Empty;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Looks up a string resource for this package's GUID, which comes from the class's Guid
        /// attribute, passing -1 as the locale argument. It throws if the resource manager is
        /// missing or the HRESULT is a failure.
        /// </summary>
        internal string GetResourceString(string resourceName)
        {
            string resourceValue;
            IVsResourceManager resourceManager = (IVsResourceManager)GetService(typeof(SVsResourceManager));
            if (resourceManager == null)
            {
                throw new InvalidOperationException("VsPkg.cs in package; Could not get SVsResourceManager service. Make sure the package is Sited before calling this method");
            }
            Guid packageGuid = this.GetType().GUID;
            int hr = resourceManager.LoadResourceString(ref packageGuid, -1, resourceName, out resourceValue);
            ErrorHandler.ThrowOnFailure(hr);
            return resourceValue;
        }

        /// <summary>
        /// Returns null when there is no shell, when the shell reports no dialog owner window, or
        /// when creation throws. Callers keep the null pane and ShowToolWindow creates it later
        /// through FindToolWindow.
        /// </summary>
        private T CreateToolWindow<T>() where T : ToolWindowPane
        {
            try
            {
                IVsUIShell shell = GetService(typeof(SVsUIShell)) as IVsUIShell;
                if (shell == null)
                    return null;
                IntPtr owner;
                shell.GetDialogOwnerHwnd(out owner);
                if (owner == IntPtr.Zero)
                    return null;
                return (T)CreateToolWindow(typeof(T), 0);
            }
            catch (Exception)
            {
            }
            return null;
        }
        #endregion

        #region IVsInstalledProduct Members

        /// <summary>
        /// Resource IDs handed to the shell for the splash bitmap; the About-box icon below uses
        /// 400, the same IconResourceID as the InstalledProductRegistration attribute.
        /// </summary>
        public int IdBmpSplash(out uint pIdBmp)
        {
            pIdBmp = 402;
            return VSConstants.S_OK;
        }

        public int ProductDetails(out string pbstrProductDetails)
        {
            pbstrProductDetails = Resources.ProductDetails;
            return VSConstants.S_OK;
        }

        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            pIdIco = 400;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Returns the same version string that the InstalledProductRegistration attribute
        /// registers.
        /// </summary>
        public int ProductID(out string pbstrPID)
        {
            pbstrPID = "12.3.18660.0";
            return VSConstants.S_OK;
        }

        public int OfficialName(out string pbstrName)
        {
            pbstrName = Resources.OfficialName;
            return VSConstants.S_OK;
        }
        #endregion

        #region IPackageService members
        /// <summary>
        /// Applies filter to components of report
        /// </summary>
        /// <param name="allComponents">All components of report</param>
        /// <param name="isFPL">Whether the report is an FPL report</param>
        /// <returns>Objects to be selectable</returns>
        public IComponent[] FilterSelectableComponents(IEnumerable<IComponent> allComponents, bool isFPL)
        {
            // Filters by exact runtime type, so subclasses of these types stay selectable. For
            // example, [PageReport, FixedPage, Body, TextBox] gives [TextBox] when isFPL is true
            // and [FixedPage, Body, TextBox] when it is false.
            Type[] typesToFilter = isFPL ? new[] { typeof(Body), typeof(FixedPage), typeof(PageReport) } : new[] { typeof(PageReport) };
            return allComponents.Where(component => !typesToFilter.Contains(component.GetType())).ToArray();
        }
        /// <summary>
        /// Assigned in Initialize, so it is null before that and stays null when Initialize
        /// returned early for lack of a DTE service.
        /// </summary>
        public IArsService ArsService { get; private set; }

        #endregion
    }
}
