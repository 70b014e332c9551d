/*
 * Loads a PageReport component from document data text and writes it back, tracking which side is
 * newer. BeginLoad proffers core services, creates the report, subscribes to
 * CoreNotificationService events, marks document data as newer and calls LoadReport; if the
 * document data is not ready, the LoadCompleted notification runs LoadReport later. Component
 * changes mark the designer newer, document data changes mark the data newer, and Flush writes RDL
 * back when the designer is newer. IsDirty combines that sync state with an explicit flag and
 * raises IsDirtyChanged only on transitions, while a loading flag suppresses tracking during loads
 * and page switches.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Design.DesignerHost;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Help;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Preferences;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.DataSourceSchemaProvider;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.TaskList;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	/// <summary>
	/// Hosts designer implemendation and translates RDL text into runtime object model.
	/// </summary>
	internal abstract class ReportDefinitionDesignerLoader : DesignerLoader
	{
		/// <summary>
		/// Manage ReportDefinitionDesignerLoader related task lists.
		/// </summary>
		private sealed class TaskListProviderManager : IDisposable
		{
			private readonly IServiceContainer serviceContainer;
			private ValidationTaskProvider provider;
			private bool isDisposed;

			/// <summary>
			/// The provider is created only when the container exposes an ICoreTaskList; otherwise
			/// an error is traced and Dispose has nothing to release.
			/// </summary>
			public TaskListProviderManager(IServiceContainer serviceContainer)
			{
				this.serviceContainer = serviceContainer;
				this.provider = null;
				RegisterTaskProviders();
			}

			/// <summary>
			/// Register task providers in the ICoreTaskList
			/// </summary>
			private void RegisterTaskProviders()
			{
				if (serviceContainer == null)
				{
					return;
				}
			    // The task list is not kept; its presence only gates creating
			    // ValidationTaskProvider, which receives the whole container.
			    if (!(serviceContainer.GetService(typeof (ICoreTaskList)) is ICoreTaskList))
			    {
			        Trace.TraceError("Failed to obtain ICoreTaskList implementation: no task providers will be registered");
			    }
			    else
			    {
			        provider = new ValidationTaskProvider(serviceContainer);
			    }
			}

			private void UnregisterTaskProviders()
			{
				if (provider != null)
				{
					provider.Dispose();
					provider = null;
				}
			}

			public void Dispose()
			{
				// Repeated calls return here, so the provider is disposed at most once.
				if (isDisposed)
				{
					return;
				}
				UnregisterTaskProviders();
				isDisposed = true;
			}
		}

		/// <summary>
		/// Records whether the designer's component model or the document data text holds the newer
		/// report content.
		/// </summary>
		private enum DesignerDocDataSyncState
		{
			InSync,
			DesignerIsNewerThanDocData,
			DocDataIsNewerThanDesigner
		}

		#region Fields

		private ReportDefinitionDesigner _designer;
		private DesignerDocDataSyncState _syncState;
		
		private IDesignerLoaderHost _host;
		private PageReport _pageReport;
		private IServiceProvider _serviceProvider;
		/// <summary>
		/// While true, component changes, SetSyncState and UpdateIsDirty are ignored, so loading or
		/// switching pages does not mark the document dirty.
		/// </summary>
		private bool _isLoadingDesigner;
		private TaskListProviderManager _taskListProviderManager;
		private CoreUIService _coreUIService;
		/// <summary>
		/// Dirty flag held apart from the sync state, for example after the master report path is
		/// rewritten during load.
		/// </summary>
		private bool _isDirty;
		/// <summary>
		/// Set while this loader writes RDL into the document data, so the resulting DataChanged
		/// notification does not flip the state to DocDataIsNewerThanDesigner.
		/// </summary>
		private bool _isWritingDocData;
		/// <summary>
		/// Exception captured by LoadDesignerFromDocData and handed to the host by LoadReport.
		/// </summary>
		private Exception _loadError;
		/// <summary>
		/// Raised with the report model as sender, and only when IsDirty actually changes value.
		/// </summary>
		public EventHandler IsDirtyChanged;
		private bool isDisposed;

		#endregion

		#region Initialization

		protected ReportDefinitionDesignerLoader()
		{
		}

		/// <summary>
		/// Must run before BeginLoad, which throws InvalidOperationException without a service
		/// provider; DocData and other lookups go through this provider.
		/// </summary>
		protected void Intialize(IServiceProvider serviceProvider)
		{
			this._serviceProvider = serviceProvider;
			_syncState = DesignerDocDataSyncState.InSync;
		}

		public override void BeginLoad(IDesignerLoaderHost host)
		{
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}
			_host = host;
			if (host.GetService(typeof (ITypeResolutionService)) == null)
			{
				host.AddService(typeof (ITypeResolutionService), new TypeResolutionService());
			}
			
			if (_serviceProvider == null)
			{
				throw new InvalidOperationException("Invalid service provider");
			}
			
			IServiceContainer serviceContainer = host.GetService(typeof (IServiceContainer)) as IServiceContainer;
			if (serviceContainer == null)
			{
				// Without a service container, loading stops here: no PageReport is created and
				// EndLoad is never called.
				return;
			}
			if (serviceContainer.GetService(typeof (IDocData)) == null)
			{
				// DocData reads from the loader's own provider, so that document data is proffered
				// in the host container.
				serviceContainer.AddService(typeof (IDocData), DocData);
			}
			PageReport pageReport = host.CreateComponent(typeof (PageReport)) as PageReport;
			if (pageReport == null)
			{
				return;
			}
			ResourceLocator resourceLocator = host.GetService(typeof (ResourceLocator)) as ResourceLocator;
			if (resourceLocator != null)
			{
				pageReport.ResourceLocator = resourceLocator;
			}
			this._pageReport = pageReport;
			InitializeAndProfferCoreServices(serviceContainer);
			AttachEvents();
			// Forces the first LoadReport past its InSync shortcut.
			_syncState = DesignerDocDataSyncState.DocDataIsNewerThanDesigner;
			LoadReport(false);
		}

		public override void Flush()
		{
			if (isDisposed)
			{
				return;
			}
			// Only the designer-newer state writes anything; the data-newer state is traced and
			// reset to InSync without reloading.
			switch (_syncState)
			{
			case DesignerDocDataSyncState.InSync:
				return;
			case DesignerDocDataSyncState.DesignerIsNewerThanDocData:
				FlushDesignerToDocData();
				SetSyncState(DesignerDocDataSyncState.InSync);
				return;
			case DesignerDocDataSyncState.DocDataIsNewerThanDesigner:
				Trace.TraceError("Designer data are newer than designer in a call to Flush, ignoring");
				SetSyncState(DesignerDocDataSyncState.InSync);
				return;
			default:
				return;
			}
		}
		#endregion

		#region (IsDirty state management)

		/// <summary>
		/// OnSelectedPageChanging and OnSelectedPageChanged must be paired; if the second is
		/// skipped, dirty tracking stays suppressed.
		/// </summary>
		internal void OnSelectedPageChanging()
		{
			_isLoadingDesigner = true;
		}

		internal void OnSelectedPageChanged()
		{
			_isLoadingDesigner = false;
		}

		internal void OnDesignerChanged(object sender, ComponentChangedEventArgs e)
		{
			IDesignTimeComponentDescriptor idtcd = e.Component as IDesignTimeComponentDescriptor;
			if (idtcd != null)
			{
				// Components that report the changed member as design-time only leave the sync
				// state alone.
				if (idtcd.IsDesignTimeOnly(e.Member))
				{
					return;	//  change was triggered by design-time adjustment, ignore it
				}
			}
			if (_isLoadingDesigner)
			{
				return;
			}
			SetSyncState(DesignerDocDataSyncState.DesignerIsNewerThanDocData);
		}

		private void OnDocDataChanged()
		{
			if (_isWritingDocData)
			{
				return;
			}
			SetSyncState(DesignerDocDataSyncState.DocDataIsNewerThanDesigner);
		}

		protected void FlushDesignerToDocData()
		{
			// The flag is reset in finally, even when no writer exists and the method returns
			// early, or when writing throws.
			_isWritingDocData = true;
			try
			{
				if (DocData.TextWriter == null)
				{
					return;
				}

				// Pending code editor changes are flushed first so the RDL string includes them.
				if (_coreUIService != null && _coreUIService.IsCodeEditorCanFocus)
				{
					var codeEditor = _coreUIService.GetCodeEditor();
					if (codeEditor != null)
						codeEditor.Flush();
				}

				string rdlContent = _pageReport.ToRdlString();
				DocData.TextWriter.Write(rdlContent);
			}
			finally
			{
				_isWritingDocData = false;
			}
		}

		public bool IsDirty
		{
			// InSync with _isDirty false reads as clean; any out-of-sync state or the explicit
			// flag reads as dirty.
			get { return _syncState != DesignerDocDataSyncState.InSync || _isDirty; }
		}

		private void SetSyncState(DesignerDocDataSyncState syncState)
		{
			if (_isLoadingDesigner)
			{
				return;
			}
			// The old value is captured first; moving from DesignerIsNewerThanDocData to
			// DocDataIsNewerThanDesigner keeps IsDirty true and raises nothing.
			bool isDirty = this.IsDirty;
			this._syncState = syncState;
			NotifyIsDirtyChanged(isDirty);
		}

		protected void UpdateIsDirty(bool isDirty)
		{
			if (_isLoadingDesigner)
			{
				return;
			}
			bool oldIsDirty = this.IsDirty;
			this._isDirty = isDirty;
			NotifyIsDirtyChanged(oldIsDirty);
		}

		private void NotifyIsDirtyChanged(bool isDirtyOld)
		{
			if (isDirtyOld == IsDirty)
			{
				return;
			}
			if (IsDirtyChanged != null)
			{
				IsDirtyChanged(_pageReport.Report, EventArgs.Empty);
			}
		}

		#endregion

		#region Report(report model)

		protected PageReportModel.Report Report
		{
			get { return _pageReport.Report; }
		}

		/// <summary>
		/// Reads all document data text once, then loads and merges with the master report; a
		/// MasterReportNotFoundException prompts for a new path and retries with the rewritten
		/// content until loading succeeds or the prompt returns false.
		/// </summary>
		private void LoadDesignerFromDocData()
		{
			try
			{
				_isLoadingDesigner = true;
				if (DocData.TextReader != null)
				{
				    InitializeResourceLocator();
				    var again = false;

				    var content = DocData.TextReader.ReadToEnd();
				    var rdlReader = new StringReader(content);
				    do
                    {
				        again = false;
				        try
				        {
				            _pageReport.Load(rdlReader);
				            _pageReport.Report.Name = DocData.Name;
				            _pageReport.MergeWithMaster();
				        }
				        catch (MasterReportNotFoundException)
				        {
				            try
				            {
				                again = PromptAndUpdateMasterReportPath(ref content);
				            }
				            catch (Exception)
				            {
				                // Any error from the prompt, such as malformed XML, ends the retry
				                // loop, and the MasterReportNotFoundException is not recorded as a
				                // load error.
				                again = false;
				            }
				            rdlReader = new StringReader(content);
				            if (again)
				            {
				                // The rewritten RDL goes back into the document data, and _isDirty
				                // is set directly because UpdateIsDirty is ignored while
				                // _isLoadingDesigner is true.
				                DocData.ReloadContent(content);
				                _isDirty = true;
				            }
				        }
				    } while (again);
				}
			}
			catch (Exception ex)
			{
				// The error is stored, not rethrown, and the finally block still initializes the
				// report.
				Trace.TraceError(ex.Message);
				_loadError = ex;
			}
			finally
			{
				_pageReport.Initialize();
				_isLoadingDesigner = false;
			}
		}

	    /// <summary>
	    /// Returns true only when the RDL has a MasterReport custom property in the 2005 RDL
	    /// namespace and the user picks a file; that node's text becomes the chosen path and
	    /// rdlContent is replaced with the reserialized document.
	    /// </summary>
	    private bool PromptAndUpdateMasterReportPath(ref string rdlContent)
	    {
	        bool result;
            IUIService ui = _serviceProvider.GetService(typeof(IUIService)) as IUIService;
            var bhs = _host.GetService(typeof (BehaviorService)) as BehaviorService;
            var nameManager = new XmlNamespaceManager(new NameTable());
            nameManager.AddNamespace("rdl05", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
            // A null XmlResolver keeps the parser from fetching external DTDs or entities.
            var xdoc = new XmlDocument { XmlResolver = null };
            xdoc.LoadXml(rdlContent);
            var mrNode = xdoc.SelectSingleNode("//rdl05:Report/rdl05:CustomProperties/rdl05:CustomProperty[rdl05:Name='MasterReport']/rdl05:Value", nameManager);
            if (mrNode != null)
            {
                string title = CommonResources.MasterReportNotFoundDialogMessage;
                string path = mrNode.InnerText;
                var dialog = new OpenFileDialog
                {
                    Title = title,
                    CheckFileExists = true,
                    Filter = CommonResources.MasterFilesFilter
                };
                if (Directory.Exists(path))
                {
                    dialog.FileName = path;
                }
                if (bhs != null)
                {
                    // Repainting is suspended while the modal dialog is open and restored in
                    // finally even if showing it throws.
                    bhs.RepaintingDisabled = true;
                }
                DialogResult dr;
                try
                {
                    // The dialog owner comes from IUIService when available; otherwise the dialog
                    // has no owner.
                    dr = dialog.ShowDialog(ui != null ? ui.GetDialogOwnerWindow() : null);
                }
                finally
                {
                    if (bhs != null)
                    {
                        bhs.RepaintingDisabled = false;
                    }
                }
                if (dr == DialogResult.OK)
                {
                    mrNode.InnerText = dialog.FileName;
                    rdlContent = xdoc.OuterXml;
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
	        
            return result;
	    }

		/// <summary>
		/// Sets the resource base to the document's folder, or to the current directory when the
		/// path is empty; C:\Reports\a.rdlx gives C:\Reports\, and the trailing backslash makes Uri
		/// treat the last segment as a folder when relative resources resolve against it.
		/// </summary>
		private void InitializeResourceLocator()
		{
			string folderPath;
            if (DocData.Path == string.Empty)
            {
                folderPath = Directory.GetCurrentDirectory();
            }
            else
            {
                FileInfo fileInfo = new FileInfo(DocData.Path);
                folderPath = fileInfo.DirectoryName;
            }

			if (String.IsNullOrEmpty(folderPath))
			{
				return;
			}
			if (!folderPath.EndsWith("\\"))
			{
				folderPath += "\\";
			}
			_pageReport.ResourceLocator.BaseUri = new Uri(folderPath);
		}

		/// <summary>
		/// assertReady is true when called from LoadCompleted, and only suppresses the warning.
		/// </summary>
		private void LoadReport(bool assertReady)
		{
			if (_host == null)
			{
				return;
			}
			if (!DocData.IsLoaded)
			{
				if (!assertReady)
				{
					Trace.TraceWarning("ReportDefinitionDesignerLoader.LoadReport: DocData is not ready, will be waiting for notification");
				}
				return;
			}
			// InSync means the designer already reflects the document data, so nothing is
			// reloaded.
			if (_syncState == DesignerDocDataSyncState.InSync && DocData.IsLoaded)
			{
				return;
			}
			ArrayList errors = new ArrayList();
			string designerFullName = _pageReport.GetType().FullName;
			_loadError = null;
			LoadDesignerFromDocData();
			if (_loadError != null)
			{
				errors.Add(_loadError);
			}
			// Without a ReportDefinitionDesigner for the report, the method returns before EndLoad
			// and leaves the sync state unchanged.
			_designer = _host.GetDesigner(_pageReport) as ReportDefinitionDesigner;
			if (_designer == null)
			{
				return;
			}
			IServiceContainer sc = _host.GetService(typeof(IServiceContainer)) as IServiceContainer;
			if (sc != null)
			{
			    UpdateCoreServices(sc);
			}
			NotificationService.OnReportLoaded();
			// An empty error list marks the load as successful to the host.
			_host.EndLoad(designerFullName, errors.Count == 0, errors);
			// Set directly, not through SetSyncState, so the load itself raises no IsDirtyChanged.
			this._syncState = DesignerDocDataSyncState.InSync;
			SetPreferences();
		}

		/// <summary>
		/// Applies stored grid and preview preferences, each only when present with the expected
		/// type; grid mode is stored as an enum member name for Enum.Parse, and dimension lines and
		/// ruler units come from global settings.
		/// </summary>
		private void SetPreferences()
		{
			ReportDesigner rd = _host.GetDesigner(_pageReport.Report) as ReportDesigner;
			if (rd == null)
			{
				return;
			}
			object value = rd.PreferenceService.GetPreference(CommonResources.PropertyDrawGrid);
			if (value != null && value is bool)
			{
				rd.DrawGrid = (bool)value;
			}
			value = rd.PreferenceService.GetPreference(CommonResources.PropertyGridMode);
			if (value != null && value is string)
			{
				rd.GridMode = (GridMode)Enum.Parse(typeof(GridMode), (string)value);
			}
			value = rd.PreferenceService.GetPreference(CommonResources.PropertySnapToGrid);
			if (value != null && value is bool)
			{
				rd.SnapToGrid = (bool)value;
			}
			rd.DimensionLines = DataDynamics.Globalization.Globals.ShowDimensionLines;
			value = rd.PreferenceService.GetPreference(CommonResources.PropertyGridSpacing);
			if (value != null && value is string)
			{
				rd.GridSpacing = new Length((string)value);
			}
			value = rd.PreferenceService.GetPreference(CommonResources.PropertyPreviewPages);
			if (value != null && value is int)
			{
				rd.PreviewPages = (int)value;
			}
			rd.RulerUnits = DataDynamics.Globalization.Globals.DesignUnits;
		}

		private void DocData_DataChangedHandler(object sender, EventArgs e)
		{
			OnDocDataChanged();
		}

		private void DocData_LoadCompleted(object sender, EventArgs e)
		{
			LoadReport(true);
			if (_host == null)
			{
				return;
			}
			// The style sheet service is rebuilt against the report after the load attempt.
			IServiceContainer sc = _host.GetService(typeof (IServiceContainer)) as IServiceContainer;
			if (sc == null)
			{
				return;
			}
			UpdateCoreServices(sc);
		}

		private void DocData_Saved(object sender, EventArgs e)
		{
			// Recomputes the resource base URI from the document's path as it stands after the
			// save.
			InitializeResourceLocator();
		}

		/// <summary>
		/// Cached notification service, also filled by InitializeAndProfferCoreServices;
		/// DetachEvents reads the field directly so it never starts a lookup.
		/// </summary>
		CoreNotificationService notificationService;

		private void AttachEvents()
		{
			// The NotificationService property resolves through _host, so attaching works only
			// after BeginLoad has stored the host.
			NotificationService.DataChanged += DocData_DataChangedHandler;
			NotificationService.LoadCompleted += DocData_LoadCompleted;
			NotificationService.ComponentsChanged += OnDesignerChanged;
			NotificationService.Saved += DocData_Saved;
		}

		private void DetachEvents()
		{
			if (notificationService == null)
				return;

			notificationService.ComponentsChanged -= OnDesignerChanged;
			notificationService.LoadCompleted -= DocData_LoadCompleted;
			notificationService.DataChanged -= DocData_DataChangedHandler;
			notificationService.Saved -= DocData_Saved;
		}
		#endregion

		#region Dispose
		public override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Managed cleanup releases task providers and unsubscribes from notifications; isDisposed
		/// makes Flush a no-op afterwards and repeated calls harmless.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if (isDisposed)
			{
				return;
			}
			if (isDisposing)
			{
				if (_taskListProviderManager != null)
				{
					_taskListProviderManager.Dispose();
					_taskListProviderManager = null;
				}
				DetachEvents();
			}
			isDisposed = true;
		}
		#endregion

		#region Convenience methods

		public bool AddReportItem(Guid guid)
		{
			// Relies on _designer, which LoadReport sets; an unknown GUID returns false without
			// touching it.
			Type type = TypeFromGuid(guid);
			if (type == null)
			{
				return false;
			}
			return _designer.AddNewComponent(type);
		}

		public void SetCurrentItem(Guid currentItem)
		{
			// BehaviorService is looked up through the loader's provider, not the host.
			BehaviorService bs = _serviceProvider.GetService(typeof(BehaviorService)) as BehaviorService;
			if (bs != null)
			{
				bs.SetCurrentToolboxItemFromGuid(currentItem);
			}
		}

		public bool IsItemSupported(Guid guid)
		{
			Type type = TypeFromGuid(guid);
			if (type == null)
			{
				return false;
			}
			// Support is judged against the current page report.
			return Utils.GetToolSupported(_pageReport, type);
		}

		private static Type TypeFromGuid(Guid guid)
		{
			TypeResolver tr = GlobalServices.Instance.GetService(typeof(TypeResolver)) as TypeResolver;
			if (tr == null)
			{
				return null;
			}
			return tr.GetReportItem(guid);
		}

		#endregion

		#region IDocData helpers

		private IDocData DocData
		{
			// Resolved on each access, with no caching.
			get { return _serviceProvider.GetService(typeof(IDocData)) as IDocData; }
		}

		#endregion

		#region Notification service

		private CoreNotificationService NotificationService
		{
			get
			{
				if (notificationService == null && _host != null)
				{
					notificationService = _host.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
				}
				return notificationService; 
			}
		}

		#endregion

		#region Core services

		void UpdateCoreServices(IServiceContainer serviceContainer)
		{
			// Removing first lets the new service be bound to the current report and host after
			// each load.
			serviceContainer.RemoveService(typeof(IStyleSheetService));
			serviceContainer.AddService(typeof(IStyleSheetService), new DesignStyleSheetService(_pageReport, _host));
		}

		private void InitializeAndProfferCoreServices(IServiceContainer serviceContainer)
		{
			if (serviceContainer.GetService(typeof(IPreferenceService)) == null)
			{
				serviceContainer.AddService(typeof(IPreferenceService), new PreferenceService());
			}
			if (serviceContainer.GetService(typeof(ICoreUserContexProvider)) == null)
			{ 
				serviceContainer.AddService(typeof(ICoreUserContexProvider), new CoreUserContexProvider(serviceContainer));
			}

			if (serviceContainer.GetService(typeof(IDataObjectService)) == null)
			{
				serviceContainer.AddService(typeof(IDataObjectService), new DataObjectService());
			}
            // The assignment inside the condition keeps the CoreUIService whether found or
            // created, for FlushDesignerToDocData.
            if ((this._coreUIService = serviceContainer.GetService(typeof(CoreUIService)) as CoreUIService) == null)
            {
                serviceContainer.AddService(typeof(CoreUIService), this._coreUIService = new CoreUIService(serviceContainer));
            }
			if (serviceContainer.GetService(typeof(ICommandTarget)) == null)
			{
				serviceContainer.AddService(typeof(ICommandTarget), new CommandProcessorService(serviceContainer));
			}
			// The same pattern fills the field that AttachEvents and DetachEvents rely on.
			if ((notificationService = serviceContainer.GetService(typeof(CoreNotificationService)) as CoreNotificationService) == null)
			{
				notificationService = new CoreNotificationService(serviceContainer);
				serviceContainer.AddService(typeof(CoreNotificationService), notificationService);
			}
			if (serviceContainer.GetService(typeof(IDataSourceSchemaProvider)) == null)
			{
				serviceContainer.AddService(typeof(IDataSourceSchemaProvider), new SmartDataSourceSchemaProvider(serviceContainer));
			}
			if (serviceContainer.GetService(typeof(IDataSourceSchemaCacheService)) == null)
			{
				serviceContainer.AddService(typeof(IDataSourceSchemaCacheService), new DataSourceSchemaCacheService(serviceContainer));
			}
			if (serviceContainer.GetService(typeof(ICredentialsCacheService)) == null)
			{
				serviceContainer.AddService(typeof(ICredentialsCacheService), new CredentialsCacheService());
			}
			if (serviceContainer.GetService(typeof(IDataSourceSchemaUpdateService)) == null)
			{
				serviceContainer.AddService(typeof(IDataSourceSchemaUpdateService), new DataSourceSchemaManager(serviceContainer));				
			}
			if (serviceContainer.GetService(typeof(IVsPackageIntegration)) == null)
			{
				serviceContainer.AddService(typeof(IVsPackageIntegration), new VsPackageIntegrationService(serviceContainer));
			}
			if (serviceContainer.GetService(typeof(IStyleSheetService)) == null)
			{
				serviceContainer.AddService(typeof(IStyleSheetService), new DesignStyleSheetService(_pageReport, _host));
            }
            // Created once per loader and released in Dispose.
            if (_taskListProviderManager == null)
            {
                _taskListProviderManager = new TaskListProviderManager(serviceContainer);
            }

		}

		#endregion
	}
}
