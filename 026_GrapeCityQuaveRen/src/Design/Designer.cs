/*
 * Hosts a report design surface as a Windows Forms control and provides itself to that surface as
 * its UI service and designer service. The constructors run in a fixed order. The license is
 * checked and the design-assembly redirect is installed first. Then one long-lived service
 * container is filled, and an engine and an empty report are chosen. Each report load builds a new
 * DesignerHost on top of that container; CreateDesignerHost registers the host's teardown in
 * _hostDisposables, and DestroyHost runs it. Most design-time properties read and write static
 * Globals, so their values are shared by every Designer in the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DesignerHost;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Design.Toolbox;
using GrapeCity.QuaveRen.Design.Win;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.Licenses;
using toolbox = GrapeCity.QuaveRen.Design.Toolbox;
using GrapeCity.QuaveRen.Toolbar;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using FlagEnumUiEditor = GrapeCity.QuaveRen.Design.Win.FlagEnumUiEditor;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// QuaveRen Designer
	/// </summary>
	[ToolboxItem(true), ToolboxBitmap(typeof(CommonResources),"CommonResources.Designer.bmp")]
	[DescriptionRes("Desc_Designer"),LicenseProvider(typeof(QuaveRenDesignerLicenseProvider))]
	public partial class Designer : UserControl, IUIService, IARDesignerService
	{
        /// <summary>
        /// Runs once, before Designer is first used, so every resource table is redirected before
        /// any text or image is read from it.
        /// </summary>
        static Designer()
        {
            GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(typeof(CommonResources));
            // The designer's other tables (texts and images) are not in the sources either: each table of the
            // designer's namespaces reads through the same manager, so a text reads as its name, an image as null.
            Type[] types;
            // GetTypes throws ReflectionTypeLoadException when some types cannot load; that
            // exception's Types array still holds the loaded types, with null in place of each
            // failure, and the filter below skips those nulls.
            try { types = typeof(Designer).Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
            // A type qualifies only when its namespace starts with the designer prefix and it
            // declares a static non-public field of type ResourceManager. For example, a toolbox
            // type with a private static ResourceManager field is included, while a type in the
            // same namespace without such a field is left alone.
            GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(types.Where(t => t != null && t.Namespace != null
                && t.Namespace.StartsWith("GrapeCity.QuaveRen.Design") && t.GetFields(System.Reflection.BindingFlags.Static
                | System.Reflection.BindingFlags.NonPublic).Any(f => f.FieldType == typeof(System.Resources.ResourceManager))).ToArray());
        }

        /// <summary>
        /// The resource text is parsed case-insensitively, so "page" gives Page. Empty or
        /// unrecognised text falls back to Rdl.
        /// </summary>
        internal static DesignerReportType DefaultReportType
        {
            get
            {
                DesignerReportType designerType;
                if (Enum.TryParse(CommonResources.DefaultReportType, true, out designerType))
                    return designerType;
                return DesignerReportType.Rdl;
            }
        }

        private ColorTheme _colorTheme;
        private bool _enablePreview = true;
        private bool _enableScripting = true;
        private bool _areReportTabsVisible = true;
        private bool _areReportTabsPanelVisible = true;
        private PropertyGrid _propertyGrid;
        private IToolboxService _toolboxService;
        /// <summary>
        /// Created once per control and kept across hosts; ChangeHost points it at whichever host
        /// is current.
        /// </summary>
        private readonly CommandsStatusService _commandsStatus;
        private DesignerLoader _loader;
        private Selection _selection;
        private DesignerHost.DesignerHost _host;
        /// <summary>
        /// Outlives every host: each DesignerHost is built on this container, so services added
        /// here are visible to every host, while services added to _host go away with that host.
        /// </summary>
        private readonly ServiceContainer _hostingServiceContainer;
        /// <summary>
        /// Toolbox Item currently selected in design-mode
        /// </summary>
        private object _toolBoxItem;

        private ToolStripHandler _toolStripHandler;
        private IReportDesignerImpl _impl;
        private readonly HashSet<string> _resolvedCredentials = new HashSet<string>();

        /// <summary>
        /// Created on first access only; Dispose disposes the handler only if it was ever created.
        /// </summary>
        private ToolStripHandler ToolsHandler
        {
            get
            {
                return _toolStripHandler ?? (_toolStripHandler = new ToolStripHandler(this));
            }
        }

        ResourceLocator _resourceLocator;
        private readonly Container components;

        /// <summary>
        /// Holds the teardown steps for the current host; DestroyHost disposes the whole
        /// collection.
        /// </summary>
        private readonly DisposablesCollection _hostDisposables = new DisposablesCollection();

        private IDesignerSettings _designerSettings;
        private bool _isEditorPane;
        private Panel _evalBannerPanel;
        /// <summary>
        /// True only while DestroyHost runs, so OnLayout does no layout work against a host that is
        /// being torn down.
        /// </summary>
        private bool _isDestroying;
        /// <summary>
        /// Disposed and cleared in Dispose through DisposeAndClear.
        /// </summary>
        private License _license;
        private Dictionary<string, object> _styles;

	    /// <summary>
        /// Initializes a new instance of the Designer class.
	    /// </summary>
        /// <param name="packageService"></param>
        /// <param name="performValidation"></param>
        /// <param name="themeManager" loc-exclude="true"></param>
	    private Designer(IPackageService packageService, bool performValidation, IThemeManager themeManager = null)
            : this(performValidation)
	    {
#pragma warning disable DEVWARNINGS20A
	        // Runs after Designer(bool) has handled licensing, the assembly redirect and the
	        // report parts path. The legacy accessibility switch is turned off before
	        // InitializeComponent and the rest of the setup.
	        AppContext.SetSwitch("Switch.UseLegacyAccessibilityFeatures", false);
#pragma warning restore DEVWARNINGS20A
            InitializeComponent();

		    SuspendLayout();
		    // The container registers itself under ServiceContainer so that consumers can add
		    // services to it, and registers this control as both IUIService and
		    // IARDesignerService.
		    _hostingServiceContainer = new ServiceContainer();
		    _hostingServiceContainer.AddService(typeof(ServiceContainer), _hostingServiceContainer);
		    _hostingServiceContainer.AddService(typeof(IUIService), this);
		    _hostingServiceContainer.AddService(typeof(IToolboxService), NullableToolboxService.Instance);
		    _hostingServiceContainer.AddService(typeof(IARDesignerService), this);

            _designerSettings = new DesignerSettings();
		    _hostingServiceContainer.AddService(typeof(IDesignerSettings), _designerSettings);

            _hostingServiceContainer.AddService(typeof(IColorEditorService), new ColorEditorService());
            // With a package service, no IReportsLibraryService is registered, so
            // InitializeReportLibrary later returns without loading. Without one, the library's
            // error callback looks up IUIService at the moment of the error, which resolves to
            // this control unless the entry has been replaced.
            if (packageService != null)
            {
                _hostingServiceContainer.AddService(typeof(IPackageService), packageService);
            }
            else
            {
                _hostingServiceContainer.AddService(typeof(IReportsLibraryService), new ReportsLibraryService((e) =>
                {
                    var uiService = _hostingServiceContainer.GetService(typeof(IUIService)) as IUIService;
                    uiService?.ShowError(e);
                }));
            }

            // Registered only when supplied; among these constructors, only the internal
            // theme-manager constructor passes one.
            if (themeManager != null)
            {
                _hostingServiceContainer.AddService(typeof(IThemeManager), themeManager);
            }

            // _host is still null here. CreateDesignerHost later hands each new host to the
            // service through ChangeHost, and every state change is relayed through
            // IARDesignerService.OnStatusChanged.
            _commandsStatus = new CommandsStatusService(_host);
		    _commandsStatus.CommandsStateChanged += CommandsStateChanged;
		    _hostingServiceContainer.AddService(typeof(ICommandsStatusService), _commandsStatus);


            ResumeLayout();
            // Adds the banner only for an unlicensed control that has no package service.
            ShowEvalBanner();

            // A new control always starts on the Ddr engine with an empty report of
            // DefaultReportType.
            SwitchImpl(DesignerEngine.Ddr);
            _impl.NewReport(DefaultReportType);
        }

        /// <summary>
        /// Registers the report resource provider when the control is unsited or sited outside
        /// design mode.
        /// </summary>
        protected override void InitLayout()
        {
            base.InitLayout();
            if (Site == null || !Site.DesignMode)
                InitializeReportResourceProviderService();
        }

        /// <summary>
        /// At design time the report library is not loaded; at run time loading starts once the
        /// control is loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (ControlExtension.IsInDesignMode(this))
            {
                return;
            }
            InitializeReportLibrary();
        }

        /// <summary>
        /// Needs a non-empty ReportPartsDirectory and a registered IReportsLibraryService. The
        /// directory is passed as the work-item state, so the queued load uses the value current at
        /// this moment even if the property changes before the pool thread runs.
        /// </summary>
        private void InitializeReportLibrary()
        {
            if (string.IsNullOrEmpty(ReportPartsDirectory))
            {
                return;
            }
            var reportLibraryService = _hostingServiceContainer.GetService<IReportsLibraryService>();
            if(reportLibraryService==null)
                return;

            ThreadPool.QueueUserWorkItem(state=>reportLibraryService.LoadFromFolder((string) state), ReportPartsDirectory);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
	    protected void InitializeReportResourceProviderService()
		{
            if (_hostingServiceContainer == null) 
                return;
			if (_hostingServiceContainer.GetService(typeof(IReportResourceProvider)) != null) 
                return;
			_hostingServiceContainer.AddService(typeof(IReportResourceProvider), new ReportResourceProvider());
		}

        /// <summary>
        /// The banner is a 30-pixel panel docked to the top, holding an auto-sized label at (12,
        /// 10). It appears only when IsLicensed is false and no package service is registered.
        /// </summary>
        private void ShowEvalBanner()
        {
            if (IsLicensed)
            {
                return;
            }

            var service = _hostingServiceContainer.GetService(typeof(IPackageService));
            if (service is IPackageService)
            {
                return;
            }

            _evalBannerPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 30
            };

            var label = new Label
            {
                Text = CommonResources.DesignerEvalBannerText,
                Location = new Point(12, 10),
                AutoSize = true
            };

            _evalBannerPanel.Controls.Add(label);
            Controls.Add(_evalBannerPanel);
        }

        /// <summary>
        /// Relays the command service's state change to status listeners, with this control as the
        /// sender.
        /// </summary>
        private void CommandsStateChanged(object sender, EventArgs e)
        {
            (this as IARDesignerService).OnStatusChanged(this);
        }

        /// <summary>
        /// Initialized the Designer with any implementation of IPackageService
        /// </summary>
        /// <param name="packageService"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Designer(IPackageService packageService)
            : this(packageService, false)
        {
            // The chained private constructor has already run with validation off, which takes the
            // editor-pane licensing path. The null check therefore comes after that setup, and a
            // package service whose assembly lacks the expected public key token gets a
            // LicenseException.
            if (packageService == null)
                throw new ArgumentNullException("packageService");
            // GetPublicKeyToken returns the last comma-separated part of the assembly's full name,
            // which begins with a space, such as " PublicKeyToken=…". Trim removes that space, and
            // the comparison ignores case.
            if (!string.Equals(GetPublicKeyToken(packageService.GetType().Assembly).Trim(), "PublicKeyToken=cc4967777c49a3ff", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new LicenseException(GetType());
            }
        }

	    /// <summary>
        /// Initializes a new instance of the Designer class.
	    /// </summary>
        public Designer() : this((IPackageService) null, true)
	    {
	    }

        /// <summary>
        /// Same as the public constructor: validation is on, and the given theme manager is also
        /// registered.
        /// </summary>
        internal Designer(IThemeManager themeManager)
            : this(null, true, themeManager)
        {
        }

        /// <summary>
        /// Initialized the Designer with validation flag set if validation is enabled. Used in singed assemblies
        /// scenarios
        /// </summary>
        /// <param name="performValidation"></param>
        internal Designer(bool performValidation)
        {
            // With validation, ValidateLicense handles licensing. Without it, the control is
            // marked as an editor pane and LicenseManager.Validate is attempted; a
            // LicenseException is swallowed, so the control is still built and _license stays
            // null.
            if (performValidation)
                ValidateLicense();
            else
            {
                _isEditorPane = true;
                try
                {
                    _license = LicenseManager.Validate(typeof(Designer), this);
                }
                catch (LicenseException)
                {
                    // ignored
                }
            }

            // The designers, editors and converters that attributes name by the product's design assembly are built
            // into this one: a request for that assembly is answered with this one.
            AppDomain.CurrentDomain.AssemblyResolve -= ResolveDesignAssembly;
            // The handler is removed before it is added, so it is attached at most once however
            // many Designer instances are created. It is static, so the event holds no reference
            // to any instance.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveDesignAssembly;

            try
            {
                // Any exception while reading the default path leaves ReportPartsDirectory null,
                // and InitializeReportLibrary then skips loading.
                ReportPartsDirectory = ReportsLibraryService.DefaultReportsPath;
            }
            catch (Exception)
            {
                ReportPartsDirectory = null;
            }
        }

        /// <summary>
        /// Matches on the simple name followed by a comma, so any version, culture or token of that
        /// assembly maps to this one. Every other name gets null, which leaves resolution to other
        /// handlers.
        /// </summary>
        private static System.Reflection.Assembly ResolveDesignAssembly(object sender, ResolveEventArgs args) =>
            args.Name.StartsWith("GrapeCity.QuaveRen.Design.Win,") ? typeof(Designer).Assembly : null;

        private static string GetPublicKeyToken(System.Reflection.Assembly assembly)
        {
            // The token is the last part of a full name such as "Name, Version=…, Culture=…,
            // PublicKeyToken=…".
            string[] assemblyNameParts = assembly.FullName.Split(',');
            if (assemblyNameParts == null || assemblyNameParts.Length == 0)
                return string.Empty;
            
            return assemblyNameParts[assemblyNameParts.Length - 1];
        }

        /// <summary>
        /// Both flag sets start at All, so every designer action and every tool panel button is
        /// enabled until narrowed.
        /// </summary>
        private PageReportDesignerActions _pageReportDesignerAllowedActions = PageReportDesignerActions.All;
        private ToolPanelButton _toolpanel = ToolPanelButton.All;
        private bool _destroySection = true;

        /// <summary>
        /// The argument is passed by ref, so the caller's field itself is set to null; a second
        /// call on the same field does nothing.
        /// </summary>
        private static void DisposeAndClear<T>(ref T obj) where T : class, IDisposable
        {
            if (obj != null)
            {
                obj.Dispose();
                obj = null;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes any resources held by ARDesigner
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // DestroyHost runs its teardown steps while the container's services are still
            // registered, and only then are services removed. The command status service is
            // unsubscribed and disposed after the host is gone.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (_toolStripHandler != null)
                    _toolStripHandler.Dispose();
                DisposeAndClear(ref _license);

                DestroyHost();
                if (_hostingServiceContainer != null)
                {
                    _hostingServiceContainer.RemoveService(typeof(IReportFieldListProvider));
                    _hostingServiceContainer.RemoveService(typeof(IDesignerSerializationService));
                    _hostingServiceContainer.RemoveService(typeof(ServiceContainer));
                    _hostingServiceContainer.RemoveService(typeof(IUIService));
                    _hostingServiceContainer.RemoveService(typeof(IUIServiceEx));
                    _hostingServiceContainer.RemoveService(typeof(IColorEditorService));
                    _hostingServiceContainer.RemoveService(typeof(ICommandsStatusService));
                }

                if (_commandsStatus != null)
                {
                    _commandsStatus.CommandsStateChanged -= CommandsStateChanged;
                    _commandsStatus.Dispose();
                }
                var ddrImpl = _impl as DdrReportImpl;
                if (ddrImpl != null)
                {
                    // Detaches the credential-cache cleanup from the DDR implementation's reload
                    // event, so that implementation no longer calls back into this control.
                    ddrImpl.ReloadReportEvent -= CleanResolvedCredentialCache;
                }
                _selection = null;
            }
            base.Dispose(disposing);
            // After base disposal, pending window messages are processed with
            // Application.DoEvents.
            if (disposing)
                Application.DoEvents();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// This method is required for Windows Form Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // Designer
            // 
            Name = "Designer";
            Size = new System.Drawing.Size(944, 448);
        }

        #endregion

        #region NewReport

        /// <summary>
        /// Raised through OnReportChanged, which drops the notification while SupressReportChanged
        /// is true.
        /// </summary>
        public event EventHandler ReportChanged;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected internal bool SupressReportChanged { get; set; }

        /// <summary>
        /// Returns without raising the event when there is no subscriber or when notifications are
        /// suppressed.
        /// </summary>
        internal void OnReportChanged(object sender, EventArgs eventArgs)
        {
            if (ReportChanged != null && !SupressReportChanged)
                ReportChanged(sender, eventArgs);
        }

        /// <summary>
        /// Only one host exists at a time: the previous host is fully torn down before the new one
        /// is created over the shared container.
        /// </summary>
        private void CreateDesignerHost(DesignerLoader loader)
        {
            DestroyHost();
            // create new one.
            _host = new DesignerHost.DesignerHost(_hostingServiceContainer);
            if (_resourceLocator != null)
            {
                _host.AddService(typeof(ResourceLocator), _resourceLocator);
            }
            // The command service is detached while the document loads and attached to the new
            // host only after LoadDocument returns.
            _commandsStatus.ChangeHost(null);
            _host.LoadDocument(loader, this);
            _commandsStatus.ChangeHost(_host);
            
            _loader = loader;

            // Registered on the host rather than the shared container, so the entry goes away with
            // the host through the first teardown step below.
            _host.AddService(typeof(IReportDesignerImpl), _impl);

            _impl.AttachHost(_host);

            if (_resourceLocator != null)
            {
                _impl.ResourceLocator = _resourceLocator;
            }
            // Pushes the flags stored on this control into the implementation, so values set
            // before this host existed still take effect.
            _impl.SetEnableScripting(_enableScripting);
            _impl.SetEnablePreview(_enablePreview);
            _impl.SetReportTabsVisible(_areReportTabsVisible);
            _impl.SetReportTabsPanelVisible(_areReportTabsPanelVisible);

            // The lambdas read _host, _impl and _loader when they run, not when they are
            // registered. DestroyHost nulls _host and _loader only after disposing them.
            _hostDisposables.Add(() => _host.RemoveService(typeof(IReportDesignerImpl)));
            _hostDisposables.Add(() => _impl.DetachHost());
            _hostDisposables.Add(() => _loader.Dispose());
            _hostDisposables.Add(_host);

            // The root component starts selected, and the Selection wrapper is built over the
            // host's selection service. Without that service, Selection is null.
            ISelectionService service = _host.GetService(typeof(ISelectionService)) as ISelectionService;
            if (service != null)
            {
                service.SetSelectedComponents(new IComponent[] { _host.RootComponent }, SelectionTypes.Replace);
                _selection = new Selection(service);
            }
            else
            {
                _selection = null;
            }
            // Only a BaseToolbox is told about the new host; any other toolbox service is left
            // unchanged.
            if (_toolboxService is BaseToolbox ba) 
                ba.DesignerHost = _host;
        }

        /// <summary>
        /// Does nothing when there is no host. _isDestroying is set for the whole teardown so that
        /// layout passes triggered during disposal are skipped.
        /// </summary>
        private void DestroyHost()
        {
            if (_host == null) 
                return;
            _isDestroying = true;
            _commandsStatus.ChangeHost(null);
            _hostDisposables.Dispose();
            _host = null;
            _loader = null;

            _isDestroying = false;
        }

        /// <summary>
        /// The getter returns whatever the current implementation holds. The setter returns at once
        /// for the same instance and acts only on SectionReport values; any other value leaves the
        /// report unchanged.
        /// </summary>
        [DescriptionRes("Desc_Designer_Report")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Report
        {
            get
            {
                return _impl.Report;
            }
            set
            {
                if (Report == value)
                    return;
                if (value is SectionReport)
                {
                    var report = value as SectionReport;
                    // Verify the name of the reports to ensure that they keep compatibility
                    if (report.Name != null && !System.CodeDom.Compiler.CodeGenerator.IsValidLanguageIndependentIdentifier(report.Name))
                    {
                        throw new System.Exception("The name '" + report.Name + "' is not a valid identifier");
                    }
                    NewReport((SectionReport) value);
                }
            }
        }

        /// <summary>
        /// The cast returns null when Report is null and throws InvalidCastException when Report is
        /// some other non-section report.
        /// </summary>
        internal SectionReport ARReport
        {
            get
            {
                return (SectionReport)Report;
            }
            set
            {
                Report = value;
            }
        }

        /// <summary>
        /// Throws outside the Preview tab. Otherwise it returns the viewer of the root component's
        /// designer when that designer is either of the two known report designers, and null when
        /// it is neither.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Viewer.Win.Viewer ReportViewer
        {
            get
            {
                if (ActiveTab != DesignerTab.Preview)
                    throw new InvalidOperationException("Report Viewer instance available only in preview mode");
                var designer = _host.GetDesigner(_host.RootComponent);
                if (designer is ArDesigner.ReportDesigner.ReportDesigner)
                {
                    return ((ArDesigner.ReportDesigner.ReportDesigner)designer).ReportViewer;
                }
                if (designer is DdrDesigner.Designers.ReportDefinitionDesigner)
                {
                    return ((DdrDesigner.Designers.ReportDefinitionDesigner)designer).ReportViewer;
                }
                return null;
            }
        }

        /// <summary>
        /// Normal and SystemTheme are written to the UI service's Styles dictionary; any other
        /// value leaves the previous entry. The main section designer receives the theme only when
        /// the section implementation is active.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(ColorTheme), "Normal")]
        [DescriptionRes("Desc_Designer_ColorTheme")]
        public ColorTheme ColorTheme
        {
            get { return _colorTheme; }
            set
            {
                if (_colorTheme != value)
                {
                    _colorTheme = value;
                    var uiService = (IUIService)this;
                    switch (_colorTheme)
                    {
                        case ColorTheme.Normal:
                            uiService.Styles["ColorTheme"] = ColorTheme.Normal;
                            break;
                        case ColorTheme.SystemTheme:
                            uiService.Styles["ColorTheme"] = ColorTheme.SystemTheme;
                            break;
                    }

                    if (ReportDesignerMain != null)
                        ReportDesignerMain.ColorTheme = _colorTheme;
                }
            }
        }

        [DescriptionRes("Desc_Designer_Selection")]
        [Browsable(false)]
        public Selection Selection
        {
            get { return _selection; }
        }

        [Obsolete("Not required anymore")]
        [Browsable(false)]
        internal ComponentCollection Components
        {
            get { return _host.Container.Components; }
        }

        /// <summary>
        /// Skips layout entirely during DestroyHost. Otherwise the main section designer is laid
        /// out before the base control.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (_isDestroying)
            {
                return;
            }
            ReportDesignerMain?.PerformLayout();
            
            base.OnLayout(levent);
        }

        #endregion

        #region Design Units


        [Category("Design")]
        [DescriptionRes("Desc_Designer_DesignUnits")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MeasurementUnits DesignerUnits
        {
            // Static global: setting it on one Designer changes it for every designer in the
            // process.
            get { return DataDynamics.Globalization.Globals.DesignUnits; }
            set { DataDynamics.Globalization.Globals.DesignUnits = value; }
        }

        [Category("Design")]
        [DescriptionRes("Desc_Designer_DrawGrid")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DrawGrid
        {
            get { return DataDynamics.Globalization.Globals.DrawGrid; }
            set { DataDynamics.Globalization.Globals.DrawGrid = value; }
        }

        [Category("Design")]
        [DescriptionRes("Desc_Designer_GridMode")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridMode GridMode
        {
            get { return DataDynamics.Globalization.Globals.GridMode; }
            set { DataDynamics.Globalization.Globals.GridMode = value; }
        }

        [Category("Design")]
        [DescriptionRes("Desc_Designer_GridX")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GridX
        {
            get { return DataDynamics.Globalization.Globals.GridX; }
            set
            {
                // Only a lower bound is enforced: 0 or -1 throws, and 1 or any larger value is
                // accepted.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value", CommonResources.Invalid_Grid_Value_Exception);
                DataDynamics.Globalization.Globals.GridX = value;
            }
        }

        [Category("Design")]
        [DescriptionRes("Desc_Designer_GridY")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GridY
        {
            get { return DataDynamics.Globalization.Globals.GridY; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value", CommonResources.Invalid_Grid_Value_Exception);
                DataDynamics.Globalization.Globals.GridY = value;
            }
        }

        [Category("Design")]
        [DescriptionRes("Desc_Designer_LayoutMode")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LayoutMode LayoutMode
        {
            get { return DataDynamics.Globalization.Globals.LayoutMode; }
            set { DataDynamics.Globalization.Globals.LayoutMode = value; }
        }

        [Category("Design")]
        [DescriptionRes("Desc_Designer_SnapGrid")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("SnapGrid is obsoleted for designer, please use LayoutMode instead")]
        public bool SnapGrid
        {
            get { return DataDynamics.Globalization.Globals.SnapGrid; }
            // Sets or clears the SnapGrid flag of the layout mode, which the getter reads.
            set { DataDynamics.Globalization.Globals.LayoutMode = value ? DataDynamics.Globalization.Globals.LayoutMode | LayoutMode.SnapGrid : DataDynamics.Globalization.Globals.LayoutMode & ~LayoutMode.SnapGrid; }
        }

        [Category("Design")]
        [DescriptionRes("Desc_Designer_ToolPanel")]
        [DefaultValue(ToolPanelButton.All)]
#pragma warning disable 0436
        [Editor(typeof (FlagEnumUiEditor), typeof (UITypeEditor))]
#pragma warning restore 0436
        public ToolPanelButton ToolPanel
        {
            get { return _toolpanel; }
            // ToolPanelChanged fires only when the value actually changes; assigning the current
            // value raises nothing.
            set
            {
                if (_toolpanel != value)
                {
                    _toolpanel = value;
                    OnToolPanelChanged(this);
                }
            }
        }

        internal event EventHandler ToolPanelChanged;

        private void OnToolPanelChanged(object sender)
        {
            if (ToolPanelChanged != null)
                ToolPanelChanged(sender, EventArgs.Empty);
        }

        [Category("Design")]
        [DescriptionRes("Desc_Designer_PageReportDesignerActions")]
        [DefaultValue(PageReportDesignerActions.All)]
#pragma warning disable 0436
        [Editor(typeof (FlagEnumUiEditor), typeof (UITypeEditor))]
#pragma warning restore 0436
        public PageReportDesignerActions PageReportDesignerActions
        {
            get { return _pageReportDesignerAllowedActions; }
            // PageReportDesignerAllowedActionsChanged fires only on a real change of the flag set.
            set
            {
                if (_pageReportDesignerAllowedActions != value)
                {
                    _pageReportDesignerAllowedActions = value;
                    OnPageReportDesignerAllowedActionsChanged(this);
                }
            }
        }

        internal event EventHandler PageReportDesignerAllowedActionsChanged;

        private void OnPageReportDesignerAllowedActionsChanged(object sender)
        {
            if (PageReportDesignerAllowedActionsChanged != null)
                PageReportDesignerAllowedActionsChanged(sender, EventArgs.Empty);
        }

        [Browsable(false)]
        [DescriptionRes("Desc_Designer_Zoom")]
        [DefaultValue(1f)]
        public float Zoom
        {
            // Reads the current zoom as the ZoomValue action's text and converts it to a factor.
            // Text that cannot be converted, including a missing value, reads as 1.0.
            get
            {
                if (ZoomValues.PercentToFloat((string)QueryActionValue(DesignerAction.ZoomValue), out var value))
                    return value;
                
                return 1.0f;
            }
            set
            {
                // The value is validated first, so an out-of-range zoom throws before any action
                // runs. It is then turned into text by FloatToPercent and executed as the
                // ZoomValue action.
                ZoomValues.Validate(value, "Zoom");
                ExecuteAction(DesignerAction.ZoomValue, ZoomValues.FloatToPercent(value));
            }
        }
        /// <summary>
        /// Set by the constructor to the default reports path, or null if that path cannot be read.
        /// It is read only when the control loads, so a later change does not reload the library.
        /// </summary>
        public string ReportPartsDirectory { get; set; }

        [Category("Design")]
        [DescriptionRes("Desc_Designer_ShowDataSourceIcon")]
        public bool ShowDataSourceIcon
        {
            get { return _designerSettings.ShowDataSourceIcon; }
            set
            {
                if (_designerSettings.ShowDataSourceIcon == value)
                    return;

                // The setting is stored even when no section view exists. A surface created later
                // can read it through the IDesignerSettings service.
                _designerSettings.ShowDataSourceIcon = value;

                var designerView = GetReportDesignerView();
                if (designerView == null)
                    return;

                var surface = designerView.DesignSurfaceView;
                // Only the title surface of the Detail section shows the data source icon. Without
                // such a section, the stored setting changes but nothing is redrawn.
                var section = surface.Items.OfType<SectionTitleSurface>().FirstOrDefault(s => s.Section is GrapeCity.QuaveRen.SectionReportModel.Detail);
                if (section == null)
                    return;

                section.DisplayDataSourceIcon = value;
                surface.InvalidateLayout();

                if (PropertyGrid != null)
                    PropertyGrid.Refresh();
            }
        }

        [Category("Appearance")]
        [DescriptionRes("Desc_Designer_ReportTabsVisible")]
        public bool ReportTabsVisible
        {
            get { return _areReportTabsVisible; }
            set
            {
                // With no host the call is ignored, and the stored flag keeps its old value.
                // Otherwise CreateDesignerHost pushes the flag into each new implementation.
                if (_host == null)
                    return;

                if (value == _areReportTabsVisible)
                    return;

                _areReportTabsVisible = value;
                _impl.SetReportTabsVisible(value);
            }
        }

        public bool ReportTabsPanelVisible
        {
            get { return _areReportTabsPanelVisible; }
            set
            {
                // Unlike ReportTabsVisible, the flag is stored and applied without checking for a
                // host.
                _areReportTabsPanelVisible = value;
                _impl.SetReportTabsPanelVisible(value);
            }
        }

        [DescriptionRes("Desc_Designer_PreviewPages")]
        public int PreviewPages
        {
            set
            {
                // The accepted range is 1 to 10000 inclusive, so 0 and 10001 throw
                // ArgumentOutOfRangeException.
                const int minValue = 1;
                const int maxValue = 10000;

                if (value < minValue ||
                    value > maxValue)
                    throw new ArgumentOutOfRangeException("value", value, CommonResources.PreviewPagesOutOfRangeMessage);

                DataDynamics.Globalization.Globals.PreviewPages = value;
            }
            get { return DataDynamics.Globalization.Globals.PreviewPages; }
        }

        [DescriptionRes("Desc_Designer_PromptUser")]
        public bool PromptUser
        {
            // Static global, shared by every designer in the process, like the design unit
            // settings.
            get { return DataDynamics.Globalization.Globals.PromptUser; }
            set { DataDynamics.Globalization.Globals.PromptUser = value; }
        }

        #endregion

        #region Report Interaction

        #region Properties

        /// <summary>
        /// Gets the current report type
        /// </summary>
        public DesignerReportType ReportType
        {
            // A non-DDR implementation means Section. A DDR report that is a PageReport recognised
            // by Utils.IsFplReport means Page. Any other case, including a null report, means Rdl.
            get
            {
                var ddrReportImpl = _impl as DdrReportImpl;
                if (ddrReportImpl == null)
                {
                    return DesignerReportType.Section;
                }
                var report = ddrReportImpl.Report as PageReport;
                if (report == null || !Utils.IsFplReport(report))
                {
                    return DesignerReportType.Rdl;
                }

                return DesignerReportType.Page;
            }
        }

        /// <summary>
        /// Null unless the section-report implementation is active.
        /// </summary>
        private GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesignerMain ReportDesignerMain
        {
            get
            {
                var arReportImpl = _impl as ArReportImpl;
                var reportDesignerMain = arReportImpl?.ReportDesignerMain;
                return reportDesignerMain;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// With no host nothing happens. Removing the root component throws instead of destroying
        /// it.
        /// </summary>
        public void DestroyComponent(IComponent component)
        {
            if (_host != null)
            {
                if (component == _host.RootComponent)
                    throw new Exception(CommonResources.REMOVEROOTCOMPONENTERROR);
                else
                    _host.DestroyComponent(component);
            }
        }

        /// <summary>
        /// Always creates a Section report, unlike the constructor, which uses DefaultReportType.
        /// </summary>
        public void NewReport()
        {
            NewReport(DesignerReportType.Section);
        }

        internal event EventHandler DesignerHostUnload;
        internal event EventHandler ReportTypeChanged;

        #endregion

        #endregion

        #region Events

        [DescriptionRes("Desc_Designer_ScriptChanged")]
        public event ScriptChangedEventHandler ScriptChanged;

        [DescriptionRes("Desc_Designer_LayoutChanging")]
        public event LayoutChangingEventHandler LayoutChanging;

        [DescriptionRes("Desc_Designer_SelectionChanged")]
        public event SelectionChangedEventHandler SelectionChanged;

        [DescriptionRes("Desc_Designer_LayoutChanged")]
        public event LayoutChangedEventHandler LayoutChanged;

        [DescriptionRes("Desc_Designer_EditModeEntering")]
        public event EditModeEnteringEventHandler EditModeEntering;

        [DescriptionRes("Desc_Designer_EditModeLeaving")]
        public event EditModeExitEventHandler EditModeExit;

        [DescriptionRes("Desc_Designer_ChartDataSourceClicked")]
        public event EventHandler<ChartDataSourceClickedEventArgs> ChartDataSourceClicked;

        [DescriptionRes("Desc_Designer_ContextMenuOpen")]
        public event ContextMenuOpenEventHandler ContextMenuOpen;

        [DescriptionRes("Desc_Designer_StatusChanged")]
        public event StatusChangedEventHandler StatusChanged;

        [DescriptionRes("Desc_Designer_ToolboxItemChanged")]
        public event ToolboxItemChangedEventHandler ToolboxItemChanged;

        [DescriptionRes("Desc_Designer_DataSourceIconClick")]
        public event DataSourceIconClickEventHandler DataSourceIconClick;

        [DescriptionRes("Desc_Designer_DataSourceIconClicked")]
        public event DataSourceIconClickedEventHandler DataSourceIconClicked;

        public event LocateDataSourceEventHandler LocateDataSource;

        public event LocateCredentialsEventHandler LocateCredentials;

        [DescriptionRes("Desc_Designer_DesignerTabChanged")]
        public event DesignerTabChangedEventHandler DesignerTabChanged;

        #endregion Events
    }
}
