/*
 * Acts as the root designer for a SectionReport. Initialize checks licensing unless an end-user
 * designer service (EUDService) is present. It then reuses or registers the host services the
 * designer relies on and sets up the toolbox, menu command routing and an undo manager; GetView
 * creates the ReportDesignerMain view on first use. Menu commands go through a
 * StackCommandProcessor, whose contents UpdateCommandProcessor and SetActiveControlItem replace as
 * the selected tab, tray focus or in-place edit mode changes, and command state is refreshed
 * whenever the commands status service raises CommandsStateChanged. host_LoadComplete runs once
 * after loading to attach the report to the view, prune or tray stray components and disable
 * preview or layout commands, while DisposeImpl detaches the handlers and host services that
 * Initialize set up.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
    using System.Windows.Forms;
	using System.ComponentModel;
	using GrapeCity.Licenses;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
    using GrapeCity.QuaveRen.SectionReportModel;
    using System;
    using System.Drawing;
    using System.Data;
    using System.Drawing.Design;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Collections;
    using System.Linq;
    using System.Reflection;
    using Resources = GrapeCity.QuaveRen.SectionReportModel.Resources;
    using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
    using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
    using System.ComponentModel.Design;
    using GrapeCity.QuaveRen.Design.ReportsLibrary.ReportPartConsumer;
    using GrapeCity.QuaveRen.Design.Services;
    using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
    using Diagnostics = System.Diagnostics;
    using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
    using GrapeCity.QuaveRen.Design.DesignerHost;
    using GrapeCity.QuaveRen.Configuration;
    using IUIService = System.Windows.Forms.Design.IUIService;
    using Label = GrapeCity.QuaveRen.SectionReportModel.Label;
    using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;
    using CheckBox = GrapeCity.QuaveRen.SectionReportModel.CheckBox;
    using RichTextBox = GrapeCity.QuaveRen.SectionReportModel.RichTextBox;

    /// <summary>
    /// Provides the default root designer for a report.
    /// </summary>
	[ToolboxItemFilter("GrapeCity.QuaveRen.SectionReportModel.ARControl", ToolboxItemFilterType.Custom)]
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ReportDesigner : SectionReportComponentDesigner, IRootDesigner, IToolboxUser
    {
        /// <summary>
        /// Initial value of _trayHeight and the DefaultValue advertised for the synthetic
        /// TrayHeight property added in PreFilterProperties, so a tray height equal to it counts as
        /// the default.
        /// </summary>
        private const int DefaultTrayHeight = 80;
        /// <summary>
        /// Configuration key read through GetConfigFlag in InitializeToolbox; under VSHosted, a
        /// setting that parses as a bool overrides the enableOleObject argument.
        /// </summary>
        private const string EnableOleObjectKey = "EnableOleObject";

        /// <summary>
        /// Short-lived component whose only job is to run LicenseManager.Validate through the
        /// provider named in the attribute; CheckIfDesignerLicenseValid creates one inside a using
        /// block and reads IsLicensed before it is disposed.
        /// </summary>
        [LicenseProvider(typeof(QuaveRenEditorPaneLicenseProvider))]
        private sealed class EditorPane : System.ComponentModel.Component
        {
            private License _license;
            public EditorPane()
            {
                // LicenseManager.Validate throws LicenseException when the provider grants no
                // license, so an unlicensed pane can fail here, before IsLicensed is ever read.
                _license = LicenseManager.Validate(typeof(ReportDesigner.EditorPane), this);
            }

            public bool IsLicensed { get { return Licenses.QuaveRenEditorPaneLicenseProvider.IsLicensed(_license); } }

            /// <summary>
            /// Disposes the license only on an explicit Dispose and then nulls the field, so a
            /// second Dispose call finds nothing to release.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_license != null)
                        _license.Dispose();

                    _license = null;
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Runs once before the type is first used: it builds the filter shared by every toolbox
        /// item this designer adds, then passes the three resource classes to
        /// EmbeddedResourceManager.InjectTo.
        /// </summary>
        static ReportDesigner()
        {
            // Used as the Filter of each ToolboxItem built in InitializeToolbox;
            // ToolboxItemFilterType.Require ties those items to designers that carry a matching
            // filter string, unlike the Custom filter declared on the class.
            ToolboxFilter = new ToolboxItemFilterAttribute[] { new ToolboxItemFilterAttribute("GrapeCity.QuaveRen.SectionReportModel.ARControl", ToolboxItemFilterType.Require) };

			GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo( 
				typeof (CommonResources),
				typeof (Resources),
				typeof (CommonSmartPanel));
        }
        /// <summary>
        /// Assigned only in the static constructor above; having no initializer, its position after
        /// that constructor changes nothing.
        /// </summary>
        private static readonly ToolboxItemFilterAttribute[] ToolboxFilter;

        /// <summary>
        /// Created only under VSHosted when no name extender provider is registered yet; the field
        /// is kept so that a later Initialize removes the previous instance before adding a new
        /// one.
        /// </summary>
        private DesignerNameExtenderProvider _designerNameExtenderProvider;
        private bool _lockControls = false;
        /// <summary>
        /// Backing value for the design-only TrayLargeIcon property.
        /// </summary>
        private bool _trayLargeIcon = false;
        private IDesignerHost _host;
        private ISelectionService _selectionService;
        private IMenuCommandService _menuCommandService;
        private IComponentChangeService _componentChangeService;
        /// <summary>
        /// Cached lazily by EUDService. A null lookup result is stored as null, so every access
        /// keeps re-querying until the service appears.
        /// </summary>
        private IARDesignerService _endUserDesignerService;
        /// <summary>
        /// Owned by this designer only when Initialize created it (no EUDService). DisposeImpl
        /// removes the service type from the host and disposes the instance if it implements
        /// IDisposable.
        /// </summary>
        private IInheritanceService _inheritanceService;
        private Control _currentContextMenuControl;
        private IPackageService _packageService;
        private ICodeDomPackageService _codeDomPackageService;
        private UndoManager _undoManager;
        /// <summary>
        /// Created lazily by MainView; many members read the field directly and treat null as "no
        /// view yet".
        /// </summary>
        private ReportDesignerMain _mainView;
        private IDisposable _extender;
        private ParameterCollection _parameters;
        private FieldCollection _calculatedFields;
        private SectionCollection _sections;
        private MenuCommandDispatcher _menuCommandDispatcher;
        /// <summary>
        /// Created on first use by EnsureCommandProcessor around a ReportDesignerCommandProcessor;
        /// the CommandProcessor setter clears it and adds replacement processors.
        /// </summary>
        private StackCommandProcessor _commandProcessor = null;
        /// <summary>
        /// Either found on the host or created and registered by Initialize; its
        /// CommandsStateChanged event drives UpdateCommandsState and is unhooked in DisposeImpl.
        /// </summary>
        private Services.ICommandsStatusService _commandsStatus;
        /// <summary>
        /// Added to the TypeDescriptor for the component only outside VSHosted with an EUDService,
        /// and removed again in DisposeImpl.
        /// </summary>
        private TypeDescriptionProvider _descriptionProvider;


        /// <summary>
        /// Disposes obj only if it implements IDisposable, then nulls the caller's field through
        /// the ref in every non-null case. Calling it twice on the same field is therefore
        /// harmless, and non-disposable objects are simply dropped.
        /// </summary>
        private static void DisposeAndClear<T>(ref T obj) where T : class
        {
            if (obj != null)
            {
                var disposable = obj as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }

                obj = null;
            }
        }

        public ReportDesigner()
        {
            // The processor stays null until first use because EnsureCommandProcessor needs
            // DesignerSurfaceView, which in turn creates the main view.
            _commandProcessor = null;
        }

        /// <summary>Releases the unmanaged resources used by the <see cref="ReportDesigner"/>
		/// and optionally releases the managed resources.</summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false
        /// to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // On the finalizer path only the base is told; none of the service, event or view
            // cleanup in DisposeImpl runs there.
            if (!disposing)
            {
                base.Dispose(false);
                return;
            }
            // Any exception escaping DisposeImpl, including one thrown by base.Dispose(true), is
            // swallowed here, so disposing this designer never throws to its caller.
            try
            {
                DisposeImpl();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Undoes Initialize: event handlers first, then host services, then owned objects. Every
        /// step checks for null because Initialize can throw, for example on the license check,
        /// before later fields are assigned. Errors inside the try are traced with their stack
        /// trace, and base.Dispose(true) runs after the try either way.
        /// </summary>
        private void DisposeImpl()
        {
            try
            {
                // Detaches OnReportChanged using the same EUDService test as
                // SubscribeDesignerEvents.
                UnSubscribeDesignerEvents();

                if (_descriptionProvider != null && Component != null)
                {
                    TypeDescriptor.RemoveProvider(_descriptionProvider, Component);
                }
                if (_commandsStatus != null)
                {
                    _commandsStatus.CommandsStateChanged -= OnCommandsStateChanged;
                    _commandsStatus = null;
                }

                DisposeAndClear(ref _extender);

                if (_packageService != null)
                {
                    // Pairs with PackageService.AddHost in Initialize.
                    _packageService.RemoveHost(_host);
                }

                if (_menuCommandDispatcher != null)
                    _menuCommandDispatcher.Dispose();

                if (_componentChangeService != null)
                {
                    _componentChangeService.ComponentRemoving -= componentChangeService_ComponentRemoving;
                }

                // Removes the service types Initialize may register on the host; the cast requires
                // the host to implement IServiceContainer.
                if (_host != null)
                {
                    var services = (IServiceContainer)_host;
                    services.RemoveService(typeof(IInheritanceService));
                    services.RemoveService(typeof(UndoManager));
                    services.RemoveService(typeof(IVsPackageIntegration));
                    services.RemoveService(typeof(IUIServiceEx));
                }
                // Changed is unhooked before disposal so OnUndoStackChanged cannot mark the report
                // dirty during teardown; the field is nulled here, so the later
                // DisposeAndClear(ref _undoManager) does nothing.
                if (_undoManager != null)
                {
                    _undoManager.Changed -= OnUndoStackChanged;
                    _undoManager.Dispose();
                    _undoManager = null;
                }

                // Detaches the three handlers wired in the MainView getter, before the view itself
                // is disposed below.
                if (_mainView != null)
                {
                    _mainView.SelectedTabChanged -= OnTabIndexChanged;
                    _mainView.DesignerPage.Tray.GotFocus -= OnTrayFocusChanged;
                    _mainView.DesignerPage.Tray.LostFocus -= OnTrayFocusChanged;
                }
                DisposeAndClear(ref _inheritanceService);
                DisposeAndClear(ref _undoManager);
                DisposeAndClear(ref _mainView);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.StackTrace);
            }

            base.Dispose(true);
        }



        /// <summary>This method is called when the component that this designer is managing
		/// is reset back to its default property values.</summary>
		public override void OnSetComponentDefaults()
		{
			base.OnSetComponentDefaults();

			// After the base defaults, resets every property the TypeDescriptor reports except
			// MasterReport. Each reset failure is ignored on its own, so one failing property does
			// not stop the remaining resets.
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(Component);
			foreach (PropertyDescriptor p in props)
			{
				if (p.Name == "MasterReport")
					continue;

				try
				{
					p.ResetValue(Component);
				}
				catch { }
			}
		}



        /// <summary>Adjusts the set of properties the component being designed exposes using 
		/// the <see cref="TypeDescriptor"/>.</summary>
		/// <returns>A <see cref="IDictionary"/> that contains the properties for the class
		/// of the component that is being managed by this designer. </returns>
		protected override void PostFilterProperties(IDictionary properties)
		{
			// Captured before base filtering because the base may replace the StyleSheet
			// descriptor. The original is put back when the replacement is not marked
			// DesignerSerializationVisibility.Content.
			PropertyDescriptor originalStyleSheet = properties["StyleSheet"] as PropertyDescriptor;

			base.PostFilterProperties(properties);
			
			if (originalStyleSheet != null)
			{
				PropertyDescriptor updatedStyleSheet = properties["StyleSheet"] as PropertyDescriptor;
				if (updatedStyleSheet != null)
				{
					if (!updatedStyleSheet.Attributes.Contains(DesignerSerializationVisibilityAttribute.Content))
					{
						properties["StyleSheet"] = originalStyleSheet;
					}
				}
			}
		}



		/// <summary>
		/// For a SectionReport, shows the report settings dialog modally before deferring to the
		/// base. It uses the site's IUIService when one is available and otherwise calls ShowDialog
		/// directly; the dialog result is not inspected.
		/// </summary>
		internal override GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.IWizardNavigator CreateWizardCore()
		{
			if (Component is SectionReport)
			{
				IUIService uiService = null;
				if (Component.Site != null)
					uiService = Component.Site.GetService(typeof(IUIService)) as IUIService;

				var settingsDlg = new GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.ReportSettingsDlg((SectionReport)Component);
				if (uiService == null)
				{
					settingsDlg.ShowDialog();
				}
				else
				{
					uiService.ShowDialog(settingsDlg);
				}
			}
			return base.CreateWizardCore();
		}

		#region << IRootDesigner >>

		#region IRootDesigner Members
		/// <summary>
		/// Gets the appropriate visual tool interface to use to display this designer's sub component.
		/// </summary>
		/// <param name="technology">The <see cref="ViewTechnology"/> that the returned view
		/// object is required to support.</param>
		/// <returns>An interface pointer that represents a visual tool that displays this designer's designer
		/// to the user. The type of interface returned depends on the technology that is specified in the
		/// technology parameter. </returns>
		/// <exception cref="ArgumentException">The <paramref name="technology"/>
		/// parameter is a valid member of the <see cref="ViewTechnology"/> enumeration, but this method is not supported by
		/// this implementation of the <see cref="ReportDesigner"/> class. </exception>
		public object GetView(ViewTechnology technology)
		{
			// Only ViewTechnology.Default is accepted, matching SupportedTechnologies; the first
			// call creates the view through MainView.
			if (technology != ViewTechnology.Default)
				throw new ArgumentException("technology");

			return MainView;
		}

		/// <summary>Gets the supported view technology mechanisms. </summary>
		/// <returns>An array of type <see cref="ViewTechnology"/> that indicates the 
		/// type of view technologies that this implementation of the <see cref="ReportDesigner"/>
		/// class supports.</returns>
		public ViewTechnology[] SupportedTechnologies
		{
			// A new array is returned on each read, so a caller that modifies it does not change
			// later answers.
			get { return new ViewTechnology[] { ViewTechnology.Default }; }
		}
		#endregion
		#endregion

        /// <summary>Sets the component for design by this designer.</summary>
        /// <param name="component">A component that allows design-time editing of itself.</param>
        /// <exception cref="ApplicationException">The specified component in not of type <see cref="SectionReport"/>.</exception>
        public override void Initialize(IComponent component)
        {
            // Only SectionReport roots are accepted; any other component throws here before any
            // service or event is touched.
            SectionReport report = component as SectionReport;
            if (report == null)
                throw new ApplicationException(CommonResources.CouldNotCastToCorrectType);

            // These collection wrappers are built before base.Initialize and are what the
            // Sections, Parameters and CalculatedFields properties return.
            _sections = new SectionCollection(report);
            _calculatedFields = new FieldCollection(report);
            _parameters = new ParameterCollection(report);

            base.Initialize(component);

            // Read before the license check; when it is missing, a DesignerSettings instance is
            // registered further down, and this local also goes to the description provider.
            IDesignerSettings designerSettings = (IDesignerSettings)GetService(typeof(IDesignerSettings));
            // Throws LicenseException when there is no EUDService and the editor pane is
            // unlicensed, which aborts Initialize.
            CheckIfDesignerLicenseValid();
            _componentChangeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            _host = GetService(typeof(IDesignerHost)) as IDesignerHost;

            if (_host != null)
            {
                // host_LoadComplete unsubscribes itself at its end, so its work runs once per
                // Initialize.
                _host.LoadComplete += host_LoadComplete;
                var services = _host.GetService(typeof(IServiceContainer)) as IServiceContainer;
                if (services != null)
                {
                    // Each of these services is added only when absent, so designers sharing one
                    // host reuse a single instance.
                    if (services.GetService(typeof(DdrDesigner.Services.UI.DesignerActionUIService)) == null)
                    {
                        services.AddService(typeof(DdrDesigner.Services.UI.DesignerActionUIService), new DdrDesigner.Services.UI.DesignerActionUIService());
                    }

                    if (services.GetService(typeof(SmartDialogService)) == null)
                    {
                        services.AddService(typeof(SmartDialogService), new SmartDialogService(services));
                    }
                }
                if (services != null)
                    EndUserDesignerLoader.InitializeCoreServices(services);
                // IReportFieldListProvider is always replaced, so the registered provider is the
                // one built for this component.
                if (GetService(typeof(IReportFieldListProvider)) != null)
                    _host.RemoveService(typeof(IReportFieldListProvider));

                if (component is SectionReport)
                    _host.AddService(typeof(IReportFieldListProvider), new ReportFieldListProvider((SectionReport)component));

                // Add service for Report Part loading and validation
                if (GetService(typeof(IReportPartConsumer)) == null)
                    _host.AddService(typeof(IReportPartConsumer), new SectionReportPartConsumer(_host));

                if (GetService(typeof(IUIServiceEx)) == null)
                    _host.AddService(typeof(IUIServiceEx), new UiServiceExImpl(this));

                // The configuration manager lives in GlobalServices.Instance and is created from
                // this host's provider only when none is registered there yet; the provider itself
                // is added to the host only when the host has none.
                if (GetService(typeof(IConfigurationProvider)) == null)
                {
                    var configProvider = new DesignerConfigurationProvider();
                    _host.AddService(typeof(IConfigurationProvider), configProvider);
                    var configurationManager = GlobalServices.Instance.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
                    if (configurationManager == null)
                    {
                        configurationManager = new ReportingConfiguration(configProvider);
                        GlobalServices.Instance.AddService(typeof(IConfigurationManager), configurationManager);
                    }
                }
                
                if (designerSettings == null)
                {
                    designerSettings = new DesignerSettings();
                    _host.AddService(typeof(IDesignerSettings), designerSettings);
                }

                // Without an EUDService, any host-supplied IInheritanceService is removed and
                // disposed, then replaced by a new InheritanceService owned by this designer.
                // DisposeAndClear nulls the field, so the second check always creates the
                // replacement.
                if (EUDService == null)
                {
                    _inheritanceService = GetService(typeof(IInheritanceService)) as IInheritanceService;
                    if (_inheritanceService != null)
                    {
                        _host.RemoveService(typeof(IInheritanceService));
                        DisposeAndClear(ref _inheritanceService);
                    }
                    if (_inheritanceService == null)
                    {
                        _inheritanceService = new InheritanceService();
                        _host.AddService(typeof(IInheritanceService), _inheritanceService);
                    }
                }
            }

            // VSHosted becomes true when either IPackageService or ICodeDomPackageService is
            // available, because CodeDomPackageService returns the package service first.
            VSHosted = CodeDomPackageService != null;
            // The description provider is attached only for the end-user designer outside
            // VSHosted.
            if (!VSHosted && EUDService != null)
            {
                _descriptionProvider = new SectionReportDescriptionProvider(designerSettings);
                TypeDescriptor.AddProvider(_descriptionProvider, component);
            }


            // Runs after the inheritance service is settled, so without an EUDService the
            // inherited components come from the designer-owned service.
            if (_inheritanceService != null && _host != null)
                _inheritanceService.AddInheritedComponents(component, _host.Container);

            if (PackageService != null && _host != null)
            {
                PackageService.AddHost(_host);
            }

            // Looked up again and cast; if the service is missing, the subscription on the next
            // line fails with a null reference. DisposeImpl removes this handler.
            _componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            _componentChangeService.ComponentRemoving += componentChangeService_ComponentRemoving;

            _menuCommandService = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            _selectionService = (ISelectionService)GetService(typeof(ISelectionService));

            // The dispatcher receives !VSHosted and must exist before
            // InitializeMenuCommandService, UpdateCommandsState and host_LoadComplete use it.
            _menuCommandDispatcher = new MenuCommandDispatcher(_menuCommandService, !VSHosted);

            // IVsPackageIntegration support
            if (_host != null && GetService(typeof(IVsPackageIntegration)) == null)
                _host.AddService(typeof(IVsPackageIntegration), new VsPackageIntegrationService(this));

            // OLE objects start disabled; under VSHosted the EnableOleObject configuration flag
            // can still enable them.
            InitializeToolbox(false);

            if (_extender == null && !VSHosted)
            {
                try
                {
                    SetLocalizationExtender();
                }
                catch (TypeLoadException) // Std Edition is missing CodeDomLocalizationProvider type so we skip adding it
                {
                }
            }

            if (VSHosted)
            {
                // The IExtenderProviderService is queried as an IExtenderListService. A
                // DesignerNameExtenderProvider is added only when the list holds neither one of
                // those nor a provider whose type is named NameExtenderProvider, so no second such
                // provider is registered.
                var extenderList = this.GetService(typeof(IExtenderProviderService)) as IExtenderListService;
                if (extenderList != null)
                {
                    if (!Array.Exists(extenderList.GetExtenderProviders(), provider => provider is DesignerNameExtenderProvider || provider.GetType().Name == "NameExtenderProvider"))
                    {
                        var provider = GetService(typeof(IExtenderProviderService)) as IExtenderProviderService;
                        if (provider != null)
                        {
                            if (_designerNameExtenderProvider != null)
                                provider.RemoveExtenderProvider(_designerNameExtenderProvider);

                            _designerNameExtenderProvider = new DesignerNameExtenderProvider(_host);
                            provider.AddExtenderProvider(_designerNameExtenderProvider);
                        }
                    }
                }

                // Repainting on report changes is wired only under VSHosted.
                SubscribeDesignerEvents();
            }
            if (_host != null)
            {
                // VSHosted with an EUDService uses the XML serialization service; every other
                // combination gets the CodeDom one. Either is registered only if the host has no
                // ComponentSerializationService.
                if (_host.GetService(typeof(System.ComponentModel.Design.Serialization.ComponentSerializationService)) == null)
                {
                    System.ComponentModel.Design.Serialization.ComponentSerializationService cbss;
                    if (VSHosted && EUDService != null)
                    {
                        cbss = new XmlComponentSerializationService(_host);
                    }
                    else
                    {
                        cbss = new System.ComponentModel.Design.Serialization.CodeDomComponentSerializationService(_host);
                    }
                    _host.AddService(typeof(System.ComponentModel.Design.Serialization.ComponentSerializationService), cbss);
                }





                // A new UndoManager is created on each Initialize. Its Changed event marks the
                // report dirty, and host_LoadComplete clears its history once loading ends.
                _undoManager = new UndoManager(new ArUndoEngineImpl(_host));
                _undoManager.Changed += OnUndoStackChanged;
            }

            // The rich text design-time state is static and shared by all designers, so one left
            // active is deactivated here.
            if (IsRTFEditorActive)
                DeactivateRichTextEditor();

            if (_menuCommandService != null)
                InitializeMenuCommandService();

            // Without a package service, the report explorer command is invoked once while the
            // designer starts.
            if (PackageService == null && _menuCommandService != null)
                _menuCommandService.GlobalInvoke(ARMenuCommands.ViewMenuExplorer);


            // The report itself becomes the initial selection.
            if (_selectionService != null)
                _selectionService.SetSelectedComponents(new object[] { component }, SelectionTypes.Replace);

            if (_host != null)
            {
                // Reuses a host-registered commands status service or registers a new one; the
                // subscription is removed in DisposeImpl.
                _commandsStatus = (GrapeCity.QuaveRen.Design.Services.ICommandsStatusService)_host.GetService(typeof(GrapeCity.QuaveRen.Design.Services.ICommandsStatusService));
                if (_commandsStatus == null)
                {
                    _commandsStatus = new GrapeCity.QuaveRen.Design.Services.CommandsStatusService(_host);
                    _host.AddService(typeof(GrapeCity.QuaveRen.Design.Services.ICommandsStatusService), _commandsStatus);
                }
                _commandsStatus.CommandsStateChanged += OnCommandsStateChanged;
            }
        }

        private static void DeactivateRichTextEditor()
        {
            ReportRichEditDesigner.RichTextDesignTime.Deactivate();
        }

        /// <summary>
        /// NoInlining keeps the CodeDomLocalizationProvider reference inside this method, so the
        /// JIT resolves that type only when this method is called and the TypeLoadException
        /// surfaces at the call site, where Initialize catches it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetLocalizationExtender()
        {
            _extender =
                    new System.ComponentModel.Design.Serialization.CodeDomLocalizationProvider(
                        Component.Site, System.ComponentModel.Design.Serialization.CodeDomLocalizationModel.PropertyAssignment);
        }

        /// <summary>
        /// Only without an EUDService is the report's Changed event used to repaint the view.
        /// </summary>
        private void SubscribeDesignerEvents()
        {
            if (EUDService == null)
            {
                if (Component is SectionReport)
                {
                    ((SectionReport)Component).Changed += OnReportChanged;
                }
            }
        }

        private void UnSubscribeDesignerEvents()
        {
            if (EUDService == null)
            {
                if (Component is SectionReport)
                {
                    ((SectionReport)Component).Changed -= OnReportChanged;
                }
            }
        }

        /// <summary>
        /// Does nothing before the view exists; Invalidate(true) also invalidates the view's child
        /// controls.
        /// </summary>
        private void OnReportChanged(object sender, EventArgs e)
        {
            if (_mainView != null)
                _mainView.Invalidate(true);
        }

        /// <summary>
        /// The end-user designer path skips the check. Otherwise a temporary EditorPane validates
        /// the license and is disposed at once, and an invalid result throws LicenseException
        /// naming this designer's type.
        /// </summary>
        private void CheckIfDesignerLicenseValid()
        {
            if (EUDService != null)
                return;

            using (var license = new EditorPane())
            {
                if (!license.IsLicensed)
                {
                    throw new LicenseException(GetType());
                }
            }
        }

        private void UpdateCommandsState()
        {
            // Asks the current command processor for each command's state; reading
            // CommandProcessor creates it first if needed.
            _menuCommandDispatcher.UpdateCommandState(menuCommand => CommandProcessor.GetCommandState(menuCommand));
        }

        private void OnCommandsStateChanged(object sender, EventArgs eventArgs)
        {
            UpdateCommandsState();
        }




        /// <summary>
        /// Routes every dispatched menu command to CommandProcessor and invalidates command states
        /// whenever ProcessMenuCommand returns true.
        /// </summary>
        private void InitializeMenuCommandService()
        {
            if (_menuCommandService == null)
                return;

            _menuCommandDispatcher.InitializeMenuCommandService(menuCommand =>
            {
                if (CommandProcessor.ProcessMenuCommand(menuCommand))
                    _commandsStatus.InvalidateCommandsState();
            });
        }

        /// <summary>
        /// Flattens the controls of every section in section order, and returns an empty sequence
        /// for a null report. The query is deferred, so it reflects the collections at the time it
        /// is enumerated.
        /// </summary>
        private static IEnumerable<ARControl> GetAllControls(GrapeCity.QuaveRen.SectionReport report)
        {
            if (report != null)
                return report.Sections.Cast<Section>().SelectMany(s => s.Controls.Cast<ARControl>());

			return Enumerable.Empty<ARControl>();
        }

        /// <summary>
        /// Destroys a component that the host container holds but that the report's matching
        /// collection does not contain, with membership compared by reference. Components of other
        /// types, and any component when the root is not a SectionReport, have no collection and
        /// are left alone.
        /// </summary>
        private void VerifyComponent(IComponent component)
        {
            // skip detail sections, report settings will fix invalid ones after loading
            if (component is Section && ((Section)component).Type == GrapeCity.QuaveRen.Document.Section.SectionType.Detail)
                return;

            IEnumerable collection = null;
            if (Component is SectionReport)
            {
                var report = (SectionReport)Component;

                if (component is Section)
                {
                    collection = report.Sections;
                }
                else if (component is Parameter)
                {
                    collection = report.Parameters;
                }
                else if (component is Data.Field)
                {
                    collection = report.CalculatedFields;
                }
                else if (component is ARControl)
                {
                    collection = GetAllControls(report);
                }
            }

            if (collection != null && !collection.Cast<object>().Any(o => o == component))
            {
                _host.DestroyComponent(component);
            }
        }

        public void ToolPicked(ToolboxItem tool)
        {
            // Acts only on the Designer tab: the tool is inserted into the active section surface
            // at Point.Empty, and the toolbox is then told that its selected item was used.
            if (!DesignerTabActive) return;

            var activeSectionSurface = ReportDesignerHelper.GetActiveSectionSurface(this);
            if (activeSectionSurface != null)
            {
                activeSectionSurface.InvokeToolboxItem(tool, Point.Empty, Point.Empty);
            }
            var toolboxService = GetService(typeof(IToolboxService)) as IToolboxService;
            if (toolboxService != null)
            {
                toolboxService.SelectedToolboxItemUsed();
            }
        }
        public bool GetToolSupported(ToolboxItem tool)
        {
            // Matches by full type name only, so an item with a listed type name counts as
            // supported whatever its assembly.
            return DesignerTabActive && _designerToolboxItemsTypes.Any(t => tool.TypeName == t.FullName);
        }







        /// <summary>
        /// The fixed set of report controls the toolbox offers and GetToolSupported accepts. The
        /// using aliases at the top of the file make Label, TextBox, CheckBox and RichTextBox refer
        /// to the report model types, not the Windows Forms controls.
        /// </summary>
        private readonly Type[] _designerToolboxItemsTypes = new Type[]
            {
                typeof (Label),
                typeof (TextBox),
                typeof (CheckBox),
                typeof (RichTextBox),
                typeof (Shape),
                typeof (Picture),
                typeof (Line),
                typeof (PageBreak),
                typeof (Barcode),
                typeof (SubReport),
                typeof (OleObject),
                typeof (ChartControl),
                typeof (ReportInfo),
                typeof (CrossSectionLine),
                typeof (CrossSectionBox)
            };

        /// <summary>
        /// Brings the toolbox tab in line with _designerToolboxItemsTypes. Items whose type name
        /// matches but whose assembly differs are removed and their types re-added, missing types
        /// are added, and matching items from the same assembly are kept. An empty or missing tab
        /// gets every type. OleObject is then dropped unless enabled, and the tab becomes the
        /// selected category.
        /// </summary>
        internal void InitializeToolbox(bool enableOleObject)
        {
            var toolboxTab = VSHosted ? CommonResources.QuaveRenTabName : CommonResources.QuaveRenTabNameEud;
            // The trailing space makes the hosted tab name without an EUDService differ from
            // CommonResources.QuaveRenTabName.
            if (VSHosted && EUDService == null)
            {
                toolboxTab += " ";
            }
            // NullableToolboxService.Instance is used when the host has no toolbox service, so the
            // rest of the method needs no null checks.
            var toolboxService = (GetService(typeof(IToolboxService)) as IToolboxService) ?? NullableToolboxService.Instance;

            var toolboxItemTypes = new List<Type>();

            // prepare known toolbox item types list
            var toolboxItems = toolboxService.GetToolboxItems(toolboxTab);
            if (toolboxItems != null && toolboxItems.Count > 0)
            {
                var items = new ToolboxItem[toolboxItems.Count];
                toolboxItems.CopyTo(items, 0);
                var itemsToRemove = new List<ToolboxItem>();
                foreach (var type in _designerToolboxItemsTypes)
                {
                    // Example: a tab holding a Label item from another assembly and no Barcode
                    // item yields itemsToRemove = [that Label item] and toolboxItemTypes = [Label,
                    // Barcode]; a Label item from the designer's own assembly would add nothing.
                    var foundDifferentItem = items.Where(item => item.TypeName.CompareTo(type.FullName) == 0)
                        .FirstOrDefault(item2 => item2.AssemblyName.FullName.CompareTo(type.Assembly.FullName) != 0);
                    // found a toolbox item with same type name but different assembly
                    if (foundDifferentItem != null)
                    {
                        itemsToRemove.Add(foundDifferentItem);
                        toolboxItemTypes.Add(type);
                    }
                    // not found toolbox items with this type name
                    if (items.FirstOrDefault(item => item.TypeName == type.FullName) == null)
                    {
                        toolboxItemTypes.Add(type);
                    }
                }

                foreach (var toolboxItem in itemsToRemove)
                {
                    toolboxService.RemoveToolboxItem(toolboxItem, toolboxTab);
                }
            }
            else
            {
                toolboxItemTypes.AddRange(_designerToolboxItemsTypes);
            }

            if (VSHosted)
            {
                // The configuration overrides the argument only under VSHosted and only when the
                // setting parses as a bool.
                var config = GetConfigFlag(EnableOleObjectKey);
                if (config.HasValue)
                {
                    enableOleObject = config.Value;
                }
            }
            if (!enableOleObject)
            {
                toolboxItemTypes.Remove(typeof(OleObject));
            }

            foreach (var type in toolboxItemTypes)
            {
                // Each item carries the Require filter, and its display name is replaced only when
                // the type declares a DisplayNameAttribute.
                var item = new ToolboxItem(type) { Filter = ToolboxFilter };
                var name = GetDisplayName(type);
                if (name != null)
                {
                    item.DisplayName = name;
                }
                toolboxService.AddToolboxItem(item, toolboxTab);
            }

            // The built-in toolbox clears any selected tool and shows only the group whose text
            // equals this tab name.
            var baseToolbox = toolboxService as GrapeCity.QuaveRen.Design.Toolbox.BaseToolbox;
            if (baseToolbox != null)
            {
                baseToolbox.Selected = null;
                foreach (var group in baseToolbox.Groups)
                {
                    group.Visible = group.Text == toolboxTab;
                }
            }

            toolboxService.SelectedCategory = toolboxTab;
            toolboxService.Refresh();
        }

        private static string GetDisplayName(Type t)
        {
            // Inherited attributes are ignored (inherit is false); null means the type declares
            // none, and the caller then keeps ToolboxItem's own display name.
            var attribute = t.GetCustomAttributes(false).OfType<System.ComponentModel.DisplayNameAttribute>().FirstOrDefault();
            return attribute == null ? null : attribute.DisplayName;
        }

        private bool? GetConfigFlag(string key)
        {
            // Returns null when neither a configuration manager nor a provider is found, or when
            // the setting does not parse. bool.TryParse ignores case and surrounding whitespace,
            // so " TRUE " gives true while "1" or "yes" gives null. A manager built here is
            // registered on the host for later calls.
            var configuration = GetService(typeof(IConfigurationManager)) as IConfigurationManager;
            if (configuration == null)
            {
                var provider = GetService(typeof(IConfigurationProvider)) as IConfigurationProvider;
                if (provider == null)
                    return null;

                configuration = new ReportingConfiguration(provider);
                if (_host != null)
                    _host.AddService(typeof(IConfigurationManager), configuration);
            }

            bool flag;
            if (bool.TryParse(configuration.Settings[key], out flag))
                return flag;

            return null;
        }
        #region << Public Properties & Methods >>

        #region << Public Properties >>
        /// <summary>
        /// A non-null value switches on end-user designer behaviour across this class: no license
        /// check, no designer-owned inheritance service, a filtered verb list, vetoable edit mode
        /// and different serialization and property visibility.
        /// </summary>
        internal IARDesignerService EUDService
        {
            get
            {
                return _endUserDesignerService ?? (_endUserDesignerService = GetService(typeof(IARDesignerService)) as IARDesignerService);
            }
        }

        /// <summary>
        /// Reading this creates the main view if it does not exist yet.
        /// </summary>
        internal GrapeCity.QuaveRen.Viewer.Win.Viewer ReportViewer { get { return MainView.ReportViewer; } }


        /// <summary>
        /// Creates the view on first access and wires tab-change and tray-focus handlers that pick
        /// the command processor again.
        /// </summary>
        internal ReportDesignerMain MainView
        {
            get
            {
                if (_mainView == null)
                {
                    _mainView = new ReportDesignerMain(this);
                    _mainView.SelectedTabChanged += OnTabIndexChanged;
                    _mainView.DesignerPage.Tray.GotFocus += OnTrayFocusChanged;
                    _mainView.DesignerPage.Tray.LostFocus += OnTrayFocusChanged;
                }
                return _mainView;
            }
        }

        private void OnTrayFocusChanged(object sender, EventArgs e)
        {
            UpdateCommandProcessor();
        }

        internal ReportDesignerMain InternalMainView__ForTests { get { return _mainView; } }

        /// <summary>
        /// Lazily cached like EUDService; a null result is looked up again on the next access.
        /// </summary>
        internal IPackageService PackageService
        {
            get { return _packageService ?? (_packageService = GetService(typeof(IPackageService)) as IPackageService); }
        }

        internal ICodeDomPackageService CodeDomPackageService
        {
            // Returns the package service itself when one exists, which compiles only because it
            // is also an ICodeDomPackageService, and otherwise queries ICodeDomPackageService and
            // caches a non-null result.
            get
            {
                var pkgSvc = PackageService;
                return pkgSvc ?? (_codeDomPackageService ?? (_codeDomPackageService = GetService(typeof(ICodeDomPackageService)) as ICodeDomPackageService));
            }
        }

        internal System.ComponentModel.Design.IInheritanceService InheritanceService { get { return _inheritanceService; } }
        internal IComponentChangeService ComponentChangeService { get { return _componentChangeService; } }

        internal IDesignerHost Host { get { return _host; } }

        internal ISelectionService SelectionSevice { get { return _selectionService; } }

        internal SectionReport Report
        {
            get
            {
                return Component as SectionReport;
            }
        }

        /// <summary>
        /// Raised before and after ClearReport does its work.
        /// </summary>
        internal event EventHandler ReportClearing;
        internal event EventHandler ReportCleared;

        /// <summary>
        /// Empties the report in place. Every non-inherited section is removed and destroyed
        /// together with its controls, then all parameters and calculated fields are destroyed and
        /// PageSettings is replaced by a new instance. Each collection change is wrapped in
        /// OnComponentChanging and OnComponentChanged calls on the change service.
        /// </summary>
        internal void ClearReport()
        {
            if (ReportClearing != null)
                ReportClearing(this, EventArgs.Empty);

            var designer = this;

            var parametersProp = TypeDescriptor.GetProperties(designer.Component)["Parameters"];
            var calcFieldsProp = TypeDescriptor.GetProperties(designer.Component)["CalculatedFields"];
            var pageSettingsProp = TypeDescriptor.GetProperties(designer.Component)["PageSettings"];

            // A snapshot array is iterated while designer.Sections shrinks; walking from the end
            // means Sections.Remove(i) never shifts an index still to be visited.
            var sections = new Section[designer.Sections.Count];
            designer.Sections.CopyTo(sections, 0);

            for (int i = designer.Sections.Count - 1; i > -1; i--)
            {
                var section = sections[i];
                // With no inheritance service every section is cleared; otherwise inherited
                // sections are kept, and those keep their controls.
                if (designer.InheritanceService == null || designer.InheritanceService.GetInheritanceAttribute(section).InheritanceLevel == System.ComponentModel.InheritanceLevel.NotInherited)
                {
                    PropertyDescriptor p = TypeDescriptor.GetProperties(section)["Controls"];
                    designer.ComponentChangeService.OnComponentChanging(section, p);
                    // Controls are destroyed back to front before the collection is cleared, with
                    // the whole change reported against the section's Controls property.
                    for (int j = section.Controls.Count - 1; j > -1; j--)
                    {
                        IComponent c = section.Controls[j];
                        designer.Host.DestroyComponent(c);
                    }
                    section.Controls.Clear();
                    designer.ComponentChangeService.OnComponentChanged(section, p, null, null);

                    designer.Sections.Remove(i);
                    designer.Host.DestroyComponent(section);
                }
            }

            if (designer.Component is SectionReport)
            {
                SectionReport report = (SectionReport)designer.Component;


                designer.ComponentChangeService.OnComponentChanging(designer.Component, parametersProp);
                for (int i = report.Parameters.Count - 1; i > -1; i--)
                {
                    var parameter = (IComponent)report.Parameters[i];
                    designer.Host.DestroyComponent(parameter);
                }
                report.Parameters.Clear();
                designer.ComponentChangeService.OnComponentChanged(designer.Component, parametersProp, null, null);


                designer.ComponentChangeService.OnComponentChanging(designer.Component, calcFieldsProp);
                for (int i = report.CalculatedFields.Count - 1; i > -1; i--)
                {
                    var field = report.CalculatedFields[i];
                    designer.Host.DestroyComponent(field);
                }
                report.CalculatedFields.Clear();
                designer.ComponentChangeService.OnComponentChanged(designer.Component, calcFieldsProp, null, null);


                designer.ComponentChangeService.OnComponentChanging(designer.Component, pageSettingsProp);
                // PageSettings is replaced wholesale rather than reset property by property.
                report.PageSettings = new PageSettings();
                designer.ComponentChangeService.OnComponentChanged(designer.Component, pageSettingsProp, null, null);
            }

            if (ReportCleared != null)
                ReportCleared(this, EventArgs.Empty);
        }

        internal void RefreshDesigner()
        {
            if (_mainView != null)
                _mainView.Refresh();
        }

        /// <summary>
        /// Built once and cached in verbs: an edit-data-source verb that runs ReportEditDataSource
        /// through the command processor, followed by the base verbs. On each read, if the
        /// EUDService hides the data source icon, the cache is refilled with the base verbs alone.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                if (verbs == null)
                {
                    verbs = new DesignerVerbCollection();
                    var v = new DesignerVerb(CommonResources.editDataSource, (b, a) => CommandProcessor.ProcessMenuCommand(ARMenuCommands.ReportEditDataSource));
                    verbs.Add(v);

                    if (base.Verbs != null && base.Verbs.Count > 0)
                    {
                        verbs.AddRange(base.Verbs);
                    }
                }

                if (verbs != null)
                {
                    if (EUDService != null && !EUDService.ShowDataSourceIcon)
                    {
                        verbs.Clear();
                        if (base.Verbs != null && base.Verbs.Count > 0)
                        {
                            verbs.AddRange(base.Verbs);
                        }
                    }
                }
                return verbs;
            }
        }

        internal Control CurrentContextMenuControl
        {
            get { return _currentContextMenuControl; }
            set { _currentContextMenuControl = value; }
        }

        /// <summary>
        /// Set once in Initialize from whether CodeDomPackageService resolves.
        /// </summary>
        internal bool VSHosted { get; private set; }

        /// <summary>
        /// Not backed by _lockControls: every read and write goes to IDesignerSettings through the
        /// component's site, so the component must be sited with that service registered.
        /// </summary>
        internal bool LockControls
        {
            get { return ((IDesignerSettings)(Component.Site.GetService(typeof(IDesignerSettings)))).LockControls; }
            set { ((IDesignerSettings)(Component.Site.GetService(typeof(IDesignerSettings)))).LockControls = value; }
        }

        internal DesignSurfaceView DesignerSurfaceView
        {
            // The first child of the designer page's report view, or null if that child is not a
            // DesignSurfaceView; reading it creates the main view.
            get { return MainView.DesignerPage.ReportDesignerView.Controls[0] as DesignSurfaceView; }
        }

        internal bool SwitchSelection(Boolean backwards)
        {
            // Tab-style cycling: a Section as the primary selection moves to the adjacent section,
            // any other non-null selection to the adjacent control, and an empty selection returns
            // false.
            var result = false;

            if (_selectionService.PrimarySelection is Section)
                result = this.SwitchSection(backwards);
            else if (_selectionService.PrimarySelection != null)
                result = this.SwitchComponent(backwards);

            return result;
        }

        /// <summary>
        /// Walks the section title surfaces in view order, remembering the section before the
        /// current one and the one after it. Example: titles A, B, C with B selected give prev A
        /// and next C. With C selected and moving forward, next stays null, so the section of the
        /// first surface item is chosen; moving backward from A likewise falls back to the last
        /// surface item.
        /// </summary>
        internal bool SwitchSection(Boolean backwards)
        {
            var designSurfaceView = this.DesignerSurfaceView;

            if (!(_selectionService.PrimarySelection is Section))
                return false;

            // The view is invalidated before the selection is changed.
            designSurfaceView.Invalidate();

            var prevSection = default(Section);
            var nextSection = default(Section);
            var foundCurrentSection = false;

            foreach (var section in
                designSurfaceView.Items.OfType<SectionTitleSurface>()
                    .Select(item => item.Section)
                )
            {
                if (section == _selectionService.PrimarySelection)
                    foundCurrentSection = true;
                else
                {
                    if (foundCurrentSection)
                    {
                        nextSection = section;

                        break;
                    }

                    prevSection = section;
                }
            }

            Section nextTargetSection;
            if (backwards)
                nextTargetSection = prevSection ?? (designSurfaceView.Items[designSurfaceView.Items.Count - 1] as SurfaceItemBase).Section;
            else
                nextTargetSection = nextSection ?? (designSurfaceView.Items[0] as SurfaceItemBase).Section;

            _selectionService.SetSelectedComponents(new object[] { nextTargetSection }, SelectionTypes.Replace);

            return true;
        }

        /// <summary>
        /// Finds the primary selection among the section controls and selects its neighbour in the
        /// same section, wrapping at either end. A selection found in no section is looked up in
        /// the tray instead, which is cycled only when exactly one tray item is selected.
        /// </summary>
        private bool SwitchComponent(Boolean backwards)
        {
            var designSurfaceView = this.DesignerSurfaceView;

            if (designSurfaceView.Report == null)
                return false;

            var result = false;

            if (_selectionService.PrimarySelection == null)
                return false;

            var component = _selectionService.PrimarySelection;

            Section section = null;
            int index = -1;

            foreach (Section sect in designSurfaceView.Report.Sections)
            {
                int count = 0;

                foreach (object o in sect.Controls)
                {
                    if (o == component)
                    {
                        section = sect;
                        index = count;
                        break;
                    }

                    count++;
                }
            }

            if (section != null && index != -1)
            {
                result = true;
                UpdateSelectionIndex(ref index, section.Controls.Count, backwards);

                _selectionService.SetSelectedComponents(new object[] { section.Controls[index] }, SelectionTypes.Replace);
            }
            else  // the control resides on the tray pane
            {
                // Uses _mainView directly, so this path expects the view to exist already.
                var tray = _mainView.DesignerPage.Tray;

                if (tray.SelectedIndices.Count != 1)
                    return false;

                for (int i = 0; i < tray.Items.Count; i++)
                {
                    ListViewItem item = tray.Items[i];

                    if (item.Tag == component)
                    {
                        result = true;

                        item.Selected = false;

                        // The loop variable becomes the new index, and the break that follows
                        // stops the loop from continuing at the moved position.
                        UpdateSelectionIndex(ref i, tray.Items.Count, backwards);

                        tray.Items[i].Selected = true;

                        break;
                    }
                }
            }

            return result;
        }

        private static void UpdateSelectionIndex(ref int index, int count, Boolean backwards)
        {
            // Steps one position and wraps around: with count 5, index 4 moving forward becomes 0,
            // and index 0 moving backward becomes 4.
            index = backwards ? index - 1 : index + 1;

            if (index < 0)
                index = count - 1;

            if (index >= count)
                index = 0;
        }

        internal void UpdateViewGrid()
        {
            // Refreshes only the two grid commands instead of every command.
            _menuCommandDispatcher.UpdateCommandState(ARMenuCommands.ToggleViewGrid, command => CommandProcessor.GetCommandState(ARMenuCommands.ToggleViewGrid));
            _menuCommandDispatcher.UpdateCommandState(ARMenuCommands.GridMode, command => CommandProcessor.GetCommandState(ARMenuCommands.GridMode));
        }

        /// <summary>
        /// Calls to this method are removed by the compiler unless DEBUG_INHERIT is defined where
        /// they are made; the stub is added only when no inheritance service is set.
        /// </summary>
        [Conditional("DEBUG_INHERIT")]
        private void AddInheritanceServiceStub()
        {
            if (_inheritanceService == null)
            {
                _inheritanceService = new InheritanceServiceStub();
                _host.AddService(typeof(IInheritanceService), _inheritanceService);
            }
        }


        /// <summary>
        /// Marks every Section except Detail as inherited, so ClearReport would keep all sections
        /// except Detail. Detail is tested first.
        /// </summary>
        private sealed class InheritanceServiceStub : IInheritanceService
        {
            public void AddInheritedComponents(IComponent component, IContainer container)
            {
            }

            public InheritanceAttribute GetInheritanceAttribute(IComponent component)
            {
                if (component is Detail)
                    return InheritanceAttribute.NotInherited;

                if (component is Section)
                    return InheritanceAttribute.Inherited;

                return InheritanceAttribute.NotInherited;
            }
        }
        #endregion

        #region << Public Methods >>
        /// <summary>
        /// Exposes the protected base lookup to other types in this assembly.
        /// </summary>
        internal object GetService(Type serviceType)
        {
            return base.GetService(serviceType);
        }

        private void OnTabIndexChanged(object sender, SelectedTabChangedEventArgs e)
        {
            // Picks the command processor for the new tab first. Then, only under VSHosted with a
            // menu command service, the four disabled placeholder undo/redo commands are removed
            // when their ID is registered, and added back only while the Preview tab is active and
            // the ID is free.
            UpdateCommandProcessor();

            if (_menuCommandService == null || !VSHosted)
                return;
            
            if (_dummyUndoRedoCommands == null)
            {
                // A no-op handler; the placeholders are created once and kept disabled.
                EventHandler h = delegate { };

                _dummyUndoRedoCommands = new[]
                {
                    new MenuCommand(h, StandardCommands.MultiLevelUndo),
                    new MenuCommand(h, StandardCommands.Undo),
                    new MenuCommand(h, StandardCommands.Redo),
                    new MenuCommand(h, StandardCommands.MultiLevelRedo)
                };
                foreach (var command in _dummyUndoRedoCommands)
                {
                    command.Enabled = false;
                }
            }

            foreach (var command in _dummyUndoRedoCommands)
            {
                if (_menuCommandService.FindCommand(command.CommandID) != null)
                    _menuCommandService.RemoveCommand(command);

                if (PreviewTabActive && _menuCommandService.FindCommand(command.CommandID) == null)
                    _menuCommandService.AddCommand(command);
            }
        }



        /// <summary>
        /// Hooks Closing so OnActiveItemClosing can unwind this, then installs an editing
        /// processor: a RichTextBoxCommandProcessor when the rich edit design time is active, or a
        /// TextEditCommandProcessor when the text edit designer is active. The cast requires every
        /// activatable item to be a ReportControlDesigner.
        /// </summary>
        private void SetActiveControlItem(ISupportsActivation activeItem)
        {
            activeItem.Closing += OnActiveItemClosing;

            var designer = (ReportControlDesigner)activeItem;

            var richTextBoxdesigner = designer as ReportRichEditDesigner;

            if (richTextBoxdesigner != null && richTextBoxdesigner.DesignTime.IsActive)
            {
                CommandProcessor = new RichTextBoxCommandProcessor(richTextBoxdesigner, _host.RootComponent);
            }
            var textEditDesigner = designer as TextEditDesigner;
            if (textEditDesigner != null && textEditDesigner.IsActive)
            {
                CommandProcessor = new TextEditCommandProcessor(textEditDesigner);
            }
        }

        /// <summary>
        /// Unhooks itself, restores the processor for the current tab or tray, and reports the exit
        /// to the end-user designer when one exists.
        /// </summary>
        private void OnActiveItemClosing(object sender, EditModeExitEventArgs e)
        {
            ((ISupportsActivation)sender).Closing -= OnActiveItemClosing;

            UpdateCommandProcessor();
            if (EUDService != null)
            {
                EUDService.OnEditModeExit(e.Control, e.Type);
            }
        }

        internal void OpenEditMode()
        {
            // Only controls whose Parent is a Section qualify; the control item is resolved
            // through that section's surface.
            var activeControl = _selectionService.PrimarySelection as ARControl;

            if (activeControl != null && activeControl.Parent is Section)
            {
                var section = (Section)activeControl.Parent;
                var sectionSurface = DesignerSurfaceView.GetSectionSurface(section);

                if (sectionSurface != null)
                {
                    OpenEditMode(sectionSurface.GetControlItem(activeControl));
                }
            }
        }

        internal void OpenEditMode(IControlItem item)
        {
            // A null item throws, while outside design mode the call returns quietly. The end-user
            // designer can veto through stopEditMode; otherwise the primary selection's designer
            // opens on the surface and becomes the command processor. The designer used is the one
            // for the primary selection, which is not necessarily the control behind item.
            if (item == null)
                throw new ArgumentNullException("item");

            if (!IsDesignMode)
                return;

            var activeControl = _selectionService.PrimarySelection as ARControl;

            if (activeControl != null && activeControl.Parent is Section)
            {
                var activeItem = _host.GetDesigner(activeControl) as ISupportsActivation;

                if (activeItem != null)
                {
                    var stopEditMode = false;

                    if (EUDService != null)
                    {
                        EUDService.OnEditModeEntering(item.ReportItem, ref stopEditMode);
                    }

                    if (!stopEditMode)
                    {
                        activeItem.SelectionChanged += OnSelectionChanged;

                        activeItem.OpenDesigner(DesignerSurfaceView, item);
                        SetActiveControlItem(activeItem);
                    }
                }
            }
        }

        private void OnSelectionChanged(object sender, EventArgs eventArgs)
        {
            // During an edit session, selection changes refresh the end-user toolbars when there
            // is an EUDService and invalidate command states otherwise.
            if (EUDService != null)
            {
                EUDService.UpdateEUDToolBars();
            }
            else
            {
                if (_commandsStatus != null)
                {
                    _commandsStatus.InvalidateCommandsState();
                }
            }
        }
        internal bool CanEnterEditMode
        {
            get
            {
                // False while the primary selection is already in edit mode; otherwise true when
                // it is a control in a section whose designer supports activation.
                if (HasEditModeControl)
                {
                    return false;
                }
                var activeControl = _selectionService.PrimarySelection as ARControl;
                return (activeControl != null && activeControl.Parent is Section) &&
                    _host.GetDesigner(activeControl) is ISupportsActivation;
            }
        }

        internal bool HasEditModeControl
        {
            get
            {
                var activeControl = _selectionService.PrimarySelection as ARControl;

                if (activeControl != null && activeControl.Parent is Section)
                {
                    var activeItem = _host.GetDesigner(activeControl) as ISupportsActivation;
                    if (activeItem != null)
                    {
                        return activeItem.IsActive;
                    }
                }
                return false;
            }
        }

        internal bool SuppressExit
        {
            // Write-only; forwards to the primary selection's activatable designer and is ignored
            // when there is none.
            set
            {
                var activeControl = _selectionService.PrimarySelection as ARControl;

                if (activeControl != null && activeControl.Parent is Section)
                {
                    var activeItem = _host.GetDesigner(activeControl) as ISupportsActivation;
                    if (activeItem != null)
                    {
                        activeItem.SuppressExit = value;
                    }
                }
            }
        }

        internal void ExitEditMode()
        {
            // Like ExitEditModeImmediate, this acts on the designer of the current primary
            // selection, so nothing is closed if the selection has moved off the edited control;
            // this one calls CloseDesigner rather than CloseImmediate.
            var activeControl = _selectionService.PrimarySelection as ARControl;

            if (activeControl != null && activeControl.Parent is Section)
            {
                var activeItem = _host.GetDesigner(activeControl) as ISupportsActivation;

                if (activeItem != null)
                {
                    activeItem.CloseDesigner();
                }
            }
        }

        internal void ExitEditModeImmediate()
        {
            var activeControl = _selectionService.PrimarySelection as ARControl;

            if (activeControl != null && activeControl.Parent is Section)
            {
                var activeItem = _host.GetDesigner(activeControl) as ISupportsActivation;

                if (activeItem != null)
                {
                    activeItem.CloseImmediate();
                }
            }
        }

        private void UpdateCommandProcessor()
        {
            // Priority order: outside design mode or on the Preview tab a RuntimeCommandProcessor,
            // then the script editor processor on the Script tab, then the tray processor when the
            // tray holds focus; otherwise the stack is cleared. Because the setter ignores a type
            // that is already in the stack, repeated calls keep the existing instance.
            if (!IsDesignMode || PreviewTabActive)
            {
                CommandProcessor = new RuntimeCommandProcessor();
            }
            else if (ScriptTabActive)
            {
                CommandProcessor = new ScriptEditorCommandProcessor(_mainView.ScriptEditor, this);
            }
            else if (MainView.DesignerPage.Tray.ContainsFocus)
            {
                CommandProcessor = new TrayCommandProcessor(_mainView.DesignerPage.Tray, this);
            }
            else
            {
                ((StackCommandProcessor)CommandProcessor).Clear();
            }
        }

        internal void NavigateScript(Point point)
        {
            // Selects the script page, moves the editor to point and focuses it; does nothing
            // before the view exists.
            if (_mainView != null)
            {
                _mainView.ScriptPage.Select();
                _mainView.ScriptEditor.SetPosition(point);
                _mainView.ScriptEditor.Focus();
            }
        }

        internal bool CanZoomActual()
        {
            // Enabled on the Designer tab or in the rich text editor whenever Zoom is not exactly
            // 1.0.
            return (this.DesignerTabActive || this.IsRTFEditorActive) && Zoom != 1.0f;
        }

        internal void OnDebugModeChanged(DebugMode dbgmodeNew)
        {
            // Edit mode is closed before the processor is chosen again, and the whole view is
            // enabled only in DebugMode.Design.
            ExitEditMode();
            UpdateCommandProcessor();
            // disable UI if in BREAK MODE
            MainView.Enabled = dbgmodeNew == DebugMode.Design;
        }

        internal void OnSolutionBuilding()
        {
            ExitEditMode();
        }

        internal bool IsDesignMode
        {
            get
            {
                // False unless the host's IVsPackageIntegration is a VsPackageIntegrationService
                // that reports design mode; Initialize registers one when the host has none.
                var packageIntegration = _host.GetService(typeof(IVsPackageIntegration)) as VsPackageIntegrationService;
                return packageIntegration != null && packageIntegration.IsDesignMode;
            }
        }
        #endregion

        #region << Internal Properties & Methods >>
        #region << Internal Properties >>
        MouseMode _mouseMode_DO_NOT_CHANGE_TO_AUTOPROP;
        internal MouseMode MouseMode
        {
            get { return _mouseMode_DO_NOT_CHANGE_TO_AUTOPROP; }
            set { _mouseMode_DO_NOT_CHANGE_TO_AUTOPROP = value; }
        }

        internal event EventHandler<EventArgs> ZoomChanged;

        private float _zoomVal = 1.0f;
        /// <summary>Gets or sets the Zoom value.</summary>
        internal float Zoom
        {
            get { return _zoomVal; }

            set
            {
                // An unchanged value returns early. Otherwise ZoomValues.Validate runs before
                // anything is stored, then the value is pushed to the view, the package command UI
                // and command states are refreshed, and ZoomChanged is raised. _commandsStatus
                // must already exist, which Initialize ensures when there is a host.
                if (_zoomVal == value)
                    return;

                ZoomValues.Validate(value, "Zoom");

                _zoomVal = value;
                if (_mainView != null)
                    _mainView.Zoom = _zoomVal;

                // update zoom button state
                if (PackageService != null)
                    PackageService.UpdateCommandUI(true);

                _commandsStatus.InvalidateCommandsState();


                if (ZoomChanged != null)
                    ZoomChanged(this, new EventArgs());
            }
        }

        internal bool CanInsertReportHF()
        {
            // True only when no section is a ReportHeader; footers are not checked.
            // CanInsertPageHF below applies the same rule to PageHeader.
            if (!(Component is SectionReport))
                return false;

            SectionReport report = (SectionReport)Component;
            for (int i = 0; i < report.Sections.Count; i++)
            {
                if (report.Sections[i].Type == GrapeCity.QuaveRen.Document.Section.SectionType.ReportHeader)
                {
                    return false;
                }
            }

            return true;
        }

        internal bool CanInsertPageHF()
        {
            if (!(Component is SectionReport))
                return false;

            SectionReport report = (SectionReport)Component;
            for (int i = 0; i < report.Sections.Count; i++)
            {
                if (report.Sections[i].Type == GrapeCity.QuaveRen.Document.Section.SectionType.PageHeader)
                {
                    return false;
                }
            }

            return true;
        }

        internal int GetSelectedControlCount()
        {
            // When the tray is the context menu source or has focus, selected tray items are
            // counted. Otherwise the count is the selected ARControls, with the report and
            // sections excluded.
            if (_mainView != null && _mainView.DesignerPage != null && _mainView.DesignerPage.Tray != null)
            {
                if (_currentContextMenuControl == _mainView.DesignerPage.Tray || _mainView.DesignerPage.Tray.ContainsFocus)
                    return _mainView.DesignerPage.Tray.GetSelectedItemsCount();
            }

            var components = _selectionService.GetSelectedComponents();

            int result = 0;

            if (components != null)
                foreach (IComponent obj in components)
                {
                    if (!(obj is SectionReport) && !(obj is Section) && obj is ARControl)
                        result++;
                }

            return result;
        }

        internal bool CanZoomIn()
        {
            // Zoom-in is allowed below 4.0 and zoom-out (below) above 0.5, in both cases only on
            // the Designer tab or in the rich text editor.
            return (this.DesignerTabActive || this.IsRTFEditorActive) && _zoomVal < 4.0f;
        }

        internal bool CanZoomOut()
        {
            return (this.DesignerTabActive || this.IsRTFEditorActive) && _zoomVal > 0.5f;
        }

        internal bool CanOpenOutputFormatDialog()
        {
            // Any selected report TextBox enables it; OpenOutputFormatDialog then applies to every
            // selected text box.
            return _selectionService.GetSelectedComponents().Cast<object>().Any(o => o is TextBox);
        }

        internal bool CanEditZOrder()
        {
            // Requires a primary selection that is a control sitting in a section with at least
            // one other control. A multi-selection still qualifies when its primary is a control,
            // while a single selected report or section does not.
            int count = _selectionService.GetSelectedComponents().Count;

            if (count == 0)
                return false;

            if (count == 1)
            {
                if (_selectionService.PrimarySelection is SectionReport)
                    return false;

                if (_selectionService.PrimarySelection is Section)
                    return false;
            }

            if (!(_selectionService.PrimarySelection is ARControl))
                return false;

            Section section = null;

            if (Component is SectionReport)
            {
                ARControl control = (ARControl)_selectionService.PrimarySelection;

                foreach (Section sect in ((SectionReport)Component).Sections)
                    if (sect.Controls.Contains(control))
                    {
                        section = sect;
                        break;
                    }
            }

            if (section == null)
                return false;

            return section.Controls.Count > 1;
        }

        internal bool CanEditOleObject()
        {
            // True only for exactly one selected OleObject whose CanEdit is true.
            if (_selectionService.GetSelectedComponents().Count == 1 &&
                _selectionService.PrimarySelection is OleObject)
            {
                var oleObj = _selectionService.PrimarySelection as OleObject;
                if (oleObj != null && oleObj.CanEdit)
                    return true;
            }

            return false;
        }

        internal bool CanEditScript()
        {
            return _mainView != null && ScriptTabActive;
        }

        internal Object[] GetSelection()
        {
            // if something is selected 'Copy' shouldn't be disabled
            var selection = _selectionService.GetSelectedComponents();

            // One selected item returns the primary selection whatever its type and none returns
            // null, while several return only their ARControls, so sections or the report drop out
            // of a mixed selection.
            int count = selection.Count;

            switch (count)
            {
                case 1:
                    return new[] { _selectionService.PrimarySelection };

                case 0:
                    return null;

                default:
                    return selection.OfType<ARControl>().ToArray();
            }
        }

        internal bool IsRTFEditorActive
        {
            get
            {
                // Reads static state shared by every designer instance.
                return GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportRichEditDesigner.RichTextDesignTime.IsActive;
            }
        }

        private void EnsureCommandProcessor()
        {
            // Builds the root processor with the design surface's nudge interceptor, so the first
            // call needs DesignerSurfaceView and therefore creates the main view.
            if (_commandProcessor != null) return;

            var rootCommandProcessor = new ReportDesignerCommandProcessor(this);
            rootCommandProcessor.SetNudgeHelperBehavior(DesignerSurfaceView.NudgeSelectionInterceptor);
            _commandProcessor = new StackCommandProcessor(rootCommandProcessor);
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Design.ArDesigner.CommandProcessors.ICommandProcessor CommandProcessor
        {
            get { EnsureCommandProcessor(); return _commandProcessor; }
            set
            {
                // Null is ignored, and so is a value whose type is already in the stack, which
                // keeps the existing instance; otherwise the stack is cleared and the value added.
                if (value == null) return;
                EnsureCommandProcessor();
                if (!_commandProcessor.Contains(value.GetType()))
                {
                    _commandProcessor.Clear();
                    _commandProcessor.Add(value);
                }
            }
        }


        internal int DetailSectionIndex
        {
            get
            {
                // Index of the first Detail section, or -1 when there is none or the root is not a
                // SectionReport.
                if (!(Component is SectionReport)) return -1;
                var sections = ((SectionReport)Component).Sections;

                int sectionCount = sections.Count;
                for (int i = 0; i < sectionCount; i++)
                {
                    if (sections[i].Type == GrapeCity.QuaveRen.Document.Section.SectionType.Detail)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

        internal void OpenOutputFormatDialog()
        {
            // Seeds the dialog with the first selected TextBox's format. On OK it writes the
            // chosen format to every selected text box and raises OnComponentChanged for each with
            // a null member. Nothing happens without a text box or without IUIService.
            var arrSelectedControls =
                _selectionService.GetSelectedComponents().OfType<TextBox>().ToList();

            if (arrSelectedControls.Count == 0)
                return;

            var uiService = GetService(typeof(IUIService)) as IUIService;

            if (uiService == null)
                return;

            var strFormat = new OutputFormatDialog { FormatString = arrSelectedControls[0].OutputFormat };

            if (uiService.ShowDialog(strFormat) == DialogResult.OK)
            {
                foreach (var textbox in arrSelectedControls)
                {
                    textbox.OutputFormat = strFormat.FormatString;

                    if (_componentChangeService != null)
                        _componentChangeService.OnComponentChanged(textbox, null, null, null);
                }
            }
        }

        internal UndoManager UndoManager
        {
            get { return _undoManager; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal string[] GetClassNames()
        {
            // Class names of all style sheet rules in sheet order, or an empty array for a
            // non-SectionReport root.
            if (!(Component is SectionReport))
                return new string[0];

            return
                ((SectionReport)Component).StyleSheet.Cast<MivoVia.StyleSheetRule>()
                    .Select(s => s.ClassName)
                    .ToArray();
        }

        private void OnUndoStackChanged(object sender, EventArgs e)
        {
            // Any undo stack change marks the report dirty.
            if (Component is SectionReport)
                ((SectionReport)Component).IsDirty = true;
        }

        internal bool PreviewTabActive
        {
            get
            {
                // This and the two tab checks below all return false before the view exists.
                return _mainView != null && _mainView.SelectedDesignerTab == DesignerTab.Preview;
            }
        }

        internal bool ScriptTabActive
        {
            get
            {
                return _mainView != null && _mainView.SelectedDesignerTab == DesignerTab.Script;
            }
        }

        internal bool DesignerTabActive
        {
            get
            {
                return _mainView != null && _mainView.SelectedDesignerTab == DesignerTab.Designer;
            }
        }
        #endregion

        #region << Private Properties & Methods >>
        private void host_LoadComplete(object sender, EventArgs e)
        {
            // Runs once after the host finishes loading. When the view is not yet showing this
            // report, it attaches the report and walks the container back to front; back to front
            // keeps indexes valid when VerifyComponent destroys a component.
            if (MainView.Report != Component)
            {
                _mainView.Report = Component as SectionReport;

                // look for newly added controls that do need to be moved to the tray
                for (int i = _host.Container.Components.Count - 1; i >= 0; i--)
                {
                    IComponent component = _host.Container.Components[i];

                    // Report-model and data types go to VerifyComponent and everything else to the
                    // tray. A Windows Forms Control or an IDbCommand has no collection in
                    // VerifyComponent, so it is neither destroyed nor added to the tray.
                    if (component is Control || component is ARControl || component is Section || component is SectionReport
                        || component is Data.Field || component is Parameter || component is IDbCommand)
                        VerifyComponent(component);
                    else
                        _mainView.DesignerPage.ComponentAdd(component);
                }
            }

            // disable all but open layout commands for reports w/o detail
            if (Component is SectionReport)
            {
                // A report without a Detail section gets layout load and save disabled and preview
                // turned off.
                if (!((SectionReport)Component).Sections.Cast<Section>().Any(s => s.Type == GrapeCity.QuaveRen.Document.Section.SectionType.Detail))
                {
                    // load
                    _menuCommandDispatcher.UpdateCommandState(ARMenuCommands.ReportLoadLayout,
                                                                                b => new CommandState(false, false));
                    // save
                    _menuCommandDispatcher.UpdateCommandState(ARMenuCommands.ReportSaveLayout,
                                                                                b => new CommandState(false, false));
                    _mainView.DisablePreview = true;
                }

                // Preview is also disabled for web projects under the code DOM package service,
                // and when neither that service nor an EUDService exists.
                if (CodeDomPackageService != null && !_mainView.DisablePreview)
                {
                    if (CodeDomPackageService.IsWebProject(_host))
                    {
                        _mainView.DisablePreview = true;
                    }
                }
                else if (EUDService == null && !_mainView.DisablePreview)
                {
                    _mainView.DisablePreview = true;
                }
            }

            // Clears the undo history built up to this point, including the changes made above.
            if (UndoManager != null)
                UndoManager.Clear();

            _host.LoadComplete -= host_LoadComplete;
        }

        internal void UpdateZoom(float delta)
        {
            // The stepped value passes through ZoomValues.Fit before the Zoom setter validates it.
            Zoom = ZoomValues.Fit(Zoom + delta);
        }

        internal void RefreshStyles()
        {
            if (!(Component is SectionReport))
                return;

            // Calls RefreshStyles on each control of each section; the cast requires every section
            // control to be an ARControl.
            foreach (var ser in from object o in ((SectionReport)Component).Sections
                                from object control in ((Section)o).Controls
                                select ((ARControl)control))
            {
                ser.RefreshStyles();
            }
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            // Adds design-only properties declared on ReportDesigner: two hidden script editor
            // positions, plus browsable TrayHeight and TrayLargeIcon in the Design category. It
            // also hides Sections, Parameters and CalculatedFields while keeping them serialized
            // as content, and gives PrintWidth its type converter.
            base.PreFilterProperties(properties);

            properties["ScriptEditorPositionForUndo"] = TypeDescriptor.CreateProperty(
                typeof(ReportDesigner),
                "ScriptEditorPositionForUndo",
                typeof(Point),
                new Attribute[]
                {
                    BrowsableAttribute.No,
					DesignOnlyAttribute.Yes
                });

            properties["ScriptEditorPositionForRedo"] = TypeDescriptor.CreateProperty(
                typeof(ReportDesigner),
                "ScriptEditorPositionForRedo",
                typeof(Point),
                new Attribute[]
                {
                    BrowsableAttribute.No,
					DesignOnlyAttribute.Yes
                });

            properties["TrayHeight"] = TypeDescriptor.CreateProperty(
                typeof(ReportDesigner),
                "TrayHeight",
                typeof(int),
                new Attribute[]
                {
                    BrowsableAttribute.Yes, DesignOnlyAttribute.Yes,
                    new DescriptionAttribute(CommonResources.TrayHeightDesc),
                    new DefaultValueAttribute(DefaultTrayHeight),
                    DdrDesigner.Designers.Categories.Design
                });

            properties["TrayLargeIcon"] = TypeDescriptor.CreateProperty(
                typeof(ReportDesigner),
                "TrayLargeIcon",
                typeof(bool),
                new Attribute[]
                {
                    BrowsableAttribute.Yes, DesignOnlyAttribute.Yes,
                    new DescriptionAttribute(CommonResources.TrayLargeIconDesc),
                    new DefaultValueAttribute(false),
                    DdrDesigner.Designers.Categories.Design
                });


            ControlDesignersImpl.ReplacePropertyAttributes(properties, "PrintWidth",
                BrowsableAttribute.Yes,
                new TypeConverterAttribute(typeof(PrintWidthTypeConverter)),
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible));

            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Sections",
                BrowsableAttribute.No,
                new System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content));

            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Parameters",
                BrowsableAttribute.No,
				new System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content));

			ControlDesignersImpl.ReplacePropertyAttributes(properties, "CalculatedFields",
                BrowsableAttribute.No,
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content));

            // eudMode holds EUDService == null, so MasterReport is browsable and Localizable and
            // Language stay visible only when there is no EUDService.
            bool eudMode = EUDService == null;
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "MasterReport", eudMode ? BrowsableAttribute.Yes : BrowsableAttribute.No,
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible));

            if (!eudMode)
            {
                new[] { "Localizable", "Language" }.ToList().ForEach(propName =>
                        ControlDesignersImpl.UpdatePropertyAttributes(properties, propName, null, BrowsableAttribute.No));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        private bool MasterReport
        {
            // Passes through by reflection to the report's MasterReport. It reads false whenever
            // an EUDService exists, and the setter writes value only when EUDService is null,
            // writing false otherwise. A report type without the property reads false and ignores
            // writes.
            get
            {
                if (EUDService != null || Component == null)
                    return false; // all false in EUD under VS and in Std version

                var pi = Component.GetType().GetProperty("MasterReport");
                return pi != null && (bool)pi.GetValue(Component);
            }
            set
            {
                if (Component == null)
                    return;

                var pi = Component.GetType().GetProperty("MasterReport");
                if (pi == null)
                    return;

                pi.SetValue(Component, EUDService == null & value);
            }
        }

        [TypeConverter(typeof(PrintWidthTypeConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        private float PrintWidth
        {
            // Passes through by reflection to the report's PrintWidth, returning 0 when there is
            // no component or no such property; the unboxing casts require that property to be a
            // float.
            get
            {
                if (Component == null)
                    return 0;

                var pi = Component.GetType().GetProperty("PrintWidth");
                return pi != null ? (float)pi.GetValue(Component) : 0;
            }
            set
            {
                if (Component == null)
                    return;

                var pi = Component.GetType().GetProperty("PrintWidth");
                if (pi == null)
                    return;

                pi.SetValue(Component, value);
            }
        }

        [DefaultValue(DefaultTrayHeight)]
        private int TrayHeight
        {
            // Stored on the designer and pushed to the tray whenever the tray exists;
            // TrayLargeIcon below follows the same pattern.
            get
            {
                return _trayHeight;
            }
            set
            {
                _trayHeight = value;

                if (_mainView != null && _mainView.DesignerPage != null && _mainView.DesignerPage.Tray != null)
                    _mainView.DesignerPage.Tray.Height = _trayHeight;
            }
        }

        int _trayHeight = DefaultTrayHeight;

        [DefaultValue(false)]
        private bool TrayLargeIcon
        {
            get
            {
                return _trayLargeIcon;
            }
            set
            {
                _trayLargeIcon = value;

                if (_mainView != null && _mainView.DesignerPage != null && _mainView.DesignerPage.Tray != null)
                    _mainView.DesignerPage.Tray.ShowLargeIcons = _trayLargeIcon;
            }
        }

        /// <summary>
        /// Plain storage for the hidden design-only ScriptEditorPositionForUndo property registered
        /// in PreFilterProperties; ScriptEditorPositionForRedo below is the same.
        /// </summary>
        private Point _scriptEditorPosition1 = Point.Empty;
        private Point ScriptEditorPositionForUndo
        {
            get
            {
                return _scriptEditorPosition1;
            }
            set
            {
                _scriptEditorPosition1 = value;
            }
        }

        private Point _scriptEditorPosition2 = Point.Empty;
        private Point ScriptEditorPositionForRedo
        {
            get
            {
                return _scriptEditorPosition2;
            }
            set
            {
                _scriptEditorPosition2 = value;
            }
        }

        /// <summary>
        /// Returns the wrapper created at the start of Initialize; Content visibility serializes
        /// the items instead of the collection object, and the two properties below do the same.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        internal SectionCollection Sections { get { return _sections; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        internal ParameterCollection Parameters { get { return _parameters; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        internal FieldCollection CalculatedFields { get { return _calculatedFields; } }

        /// <summary>
        /// Casts each item to T lazily, so an item of another type throws InvalidCastException only
        /// when enumeration reaches it.
        /// </summary>
        private static IEnumerable<T> EnumerateAs<T>(ICollection collection)
        {
            foreach (var value in collection)
            {
                yield return (T)value;
            }
        }

        
        /// <summary>
        /// When exactly one component is selected, moves the selection next to the component being
        /// removed, whether or not that component is the selected one. It picks the item before it
        /// in its owning collection; if it is first, the last item of that collection (possibly
        /// itself); or the container when the list is empty. Anything without an owning collection
        /// falls back to the root component. Example: removing B from controls [A, B, C] selects A,
        /// and removing A selects C.
        /// </summary>
        private void componentChangeService_SelectionUpdate(object sender, ComponentEventArgs e)
        {
            if (e.Component == null) return;
            if (_selectionService.SelectionCount == 1 && _host != null && _host.RootComponent != null)
            {
                IComponent prevSelection = null;
                IList<IComponent> componentList = null;
                IComponent container = null;


                IComponent t = e.Component;
                if (t is ARControl)
                {
                    Section containerSelection = ((ARControl)t).Parent as Section;
                    if (containerSelection != null)
                    {
                        componentList = new List<IComponent>(EnumerateAs<IComponent>(containerSelection.Controls));
                        container = containerSelection;
                    }
                }
                else if (t is Data.Field)
                {
                    var containerSelection = _host.RootComponent as SectionReport;
                    if (containerSelection != null)
                    {
                        componentList = new List<IComponent>(EnumerateAs<IComponent>(containerSelection.CalculatedFields));
                        container = containerSelection;
                    }
                }
                else if (t is Parameter)
                {
                    var containerSelection = _host.RootComponent as SectionReport;
                    if (containerSelection != null)
                    {
                        componentList = new List<IComponent>(EnumerateAs<IComponent>(containerSelection.Parameters));
                        container = containerSelection;
                    }
                }
                else if (t is Section)
                {
                    var containerSelection = _host.RootComponent as SectionReport;
                    if (containerSelection != null)
                    {
                        componentList = new List<IComponent>(EnumerateAs<IComponent>(containerSelection.Sections));
                        container = containerSelection;
                    }
                }
                if (container != null)
                {
                    // A component missing from its list gives index -1 and so also gets the list's
                    // last item.
                    int selectionIndex = componentList.IndexOf(t);
                    if (selectionIndex > 0 && componentList[selectionIndex - 1] != t)
                    {
                        prevSelection = componentList[selectionIndex - 1];
                    }
                    else if (componentList.Count > 0)
                    {
                        prevSelection = componentList[componentList.Count - 1];
                    }
                    else
                    {
                        prevSelection = container;
                    }
                }

                prevSelection = prevSelection ?? _host.RootComponent;
                _selectionService.SetSelectedComponents(new object[] { prevSelection }, SelectionTypes.Replace);
            }
        }

        private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
            // Runs before the removal completes: the selection is moved first. When the removed
            // component is the report's data source, DataMember and then DataSource are cleared
            // through property descriptors rather than direct assignment.
            componentChangeService_SelectionUpdate(sender, e);

            var rootComponent = _host.RootComponent as SectionReport;
            if (rootComponent == null)
                return;

            if (rootComponent.DataSource != null && rootComponent.DataSource == e.Component)
            {
                TypeDescriptor.GetProperties(Component)["DataMember"].SetValue(rootComponent, null);
                TypeDescriptor.GetProperties(Component)["DataSource"].SetValue(rootComponent, null);
            }
        }

        /// <summary>
        /// Cache for the Verbs property.
        /// </summary>
        private DesignerVerbCollection verbs;
        /// <summary>
        /// Created on first use in OnTabIndexChanged and reused for every later tab change.
        /// </summary>
        private MenuCommand[] _dummyUndoRedoCommands;




        #endregion
        #endregion
        #endregion
        private IVsPackageIntegration IVsPackageIntegration
        {
            get
            {
                // Returns null when the registered service is not a VsPackageIntegrationService.
                return _host.GetService(typeof(IVsPackageIntegration)) as VsPackageIntegrationService;
            }
        }
    }
}
