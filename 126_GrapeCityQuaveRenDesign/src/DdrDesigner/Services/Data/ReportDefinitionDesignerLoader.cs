/*
 * Keeps a report designer and a text document buffer (IDocData) in step. BeginLoad registers
 * services on the host, creates the PageReport component, subscribes to CoreNotificationService
 * events and loads the RDL text from the document into the report. Flush writes the report back as
 * RDL when the designer side is newer. A three-valued sync state, moved by component changes and
 * document changes, combines with a separate dirty flag to give IsDirty and raise IsDirtyChanged.
 * Subclasses must call Intialize with a service provider before BeginLoad, because every DocData
 * lookup goes through it.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	using Behavior;
	using Designers;
	using Editors;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rdl.Persistence;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.QuaveRen.Rendering;
	using Infrastructure;
	using Infrastructure.Help;
	using Infrastructure.ReportData;
	using Infrastructure.ReportData.DataSourceSchemaProvider;
	using System;
	using System.Collections;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.IO;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Xml;
	using TaskList;
	using UI;

	/// <summary>
	/// Abstract designer loader for RDL (.rdl) file.
	/// Concrete implementation is responsible for creation of an editor control and logic for loading the RDL content.
	/// Common code like flush handling is placed here.
	/// Subclasses must call Intialize before loading.
	/// </summary>
	internal abstract class ReportDefinitionDesignerLoader : DesignerLoader
	{
		#region Enums and Structures
		/// <summary>
		/// Tracks which side holds the latest content; Flush and LoadReport act on it, and any
		/// value other than InSync makes IsDirty true.
		/// </summary>
		private enum DesignerDocDataSyncState
		{
			InSync,
			DesignerIsNewerThanDocData,
			DocDataIsNewerThanDesigner,
		}
		#endregion

		#region Fields
		/// <summary>
		/// Obtained from the host in LoadReport, so AddReportItem needs a load that reached that
		/// point.
		/// </summary>
		private ReportDefinitionDesigner _designer;
		private DesignerDocDataSyncState _syncState;
		private IDesignerLoaderHost _host;
		private PageReport _pageReport;
		/// <summary>
		/// Set by Intialize; BeginLoad throws if it is still null, and DocData, SetCurrentItem and
		/// the master report prompt all use it.
		/// </summary>
		private IServiceProvider _serviceProvider;
		/// <summary>
		/// True while RDL is being loaded or a page switch is under way; during that time component
		/// changes, SetSyncState and UpdateIsDirty have no effect, so loading does not mark the
		/// document modified.
		/// </summary>
		private bool _isLoadingDesigner;
		private TaskListProviderManager _taskListProviderManager;
		private CoreUIService _coreUIService;
		/// <summary>
		/// Set when a report with no sections was upgraded on load; saving then downgrades a copy,
		/// and GetDesignMode picks Standard.
		/// </summary>
		private bool _downgradeReportBeforeSave;
		/// <summary>
		/// Dirty flag kept apart from the sync state; set when a master report path was rewritten
		/// during load, or through UpdateIsDirty.
		/// </summary>
		private bool _isDirty;
		/// <summary>
		/// Lets OnDocDataChanged ignore the change notification caused by the loader's own write
		/// into the document.
		/// </summary>
		private bool _isWritingDocData;
		/// <summary>
		/// Holds the exception caught while reading the document, so LoadReport can end the load as
		/// failed instead of throwing.
		/// </summary>
		private Exception _loadError;

		/// <summary>
		/// Fired when IsDirty state changes
		/// </summary>
		public EventHandler IsDirtyChanged;
		#endregion

		#region Overriden Methods and Properties
		/// <summary>
		/// Subclasses can access docdata via this method.
		/// </summary>
		/// <param name="serviceProvider">The service provider to be used for docdata lookup</param>
		protected void Intialize(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;

			// InSync here would make LoadReport skip reading; BeginLoad later switches the state
			// to force the first load.
			_syncState = DesignerDocDataSyncState.InSync;
		}

		/// <summary>
		/// Any designer should call this method when loading RDL file on opening a file from solution explorer
		/// </summary>
		public override void BeginLoad(IDesignerLoaderHost host)
		{
			if (host == null)
				throw new ArgumentNullException("host");

			_host = host;

			// Add the TypeResolutionService if it's not already there
			if (host.GetService(typeof(ITypeResolutionService)) == null)
				((IServiceContainer)host).AddService(typeof(ITypeResolutionService), new GrapeCity.QuaveRen.Design.DesignerHost.TypeResolutionService());

			// Get the service provider
			if (_serviceProvider == null)
				throw new InvalidOperationException("Invalid service provider");

			// Without an IServiceContainer on the host, loading stops here and EndLoad is never
			// called.
			IServiceContainer serviceContainer = host.GetService(typeof(IServiceContainer)) as IServiceContainer;
			if (serviceContainer == null)
				return;

			// Add the DocData Service
			if (serviceContainer.GetService(typeof(IDocData)) == null)
				serviceContainer.AddService(typeof(IDocData), DocData);

			// Create a Report object
			PageReport pageReport = ((IDesignerHost)host).CreateComponent(typeof(PageReport)) as PageReport;
			if (pageReport == null)
				return;

			// Resources resolve through the host's locator when one is registered; otherwise the
			// report keeps its own locator.
			ResourceLocator resourceLocator = host.GetService(typeof(ResourceLocator)) as ResourceLocator;
			if (resourceLocator != null)
				pageReport.ResourceLocator = resourceLocator;

			// Suspend repainting while the report is loaded
			BehaviorService behaviorService = _host.GetService(typeof(BehaviorService)) as BehaviorService;
			if (behaviorService != null)
				behaviorService.RepaintingDisabled = true;

			// The finally block turns repainting back on even if service setup or loading throws.
			try
			{
				_pageReport = pageReport;

				// Services must be in place before AttachEvents, which subscribes through the
				// notification service created here if absent.
				InitializeAndProfferCoreServices(serviceContainer);

				AttachEvents();
				// Forcing DocDataIsNewerThanDesigner makes LoadReport actually read the document
				// rather than return early.
				_syncState = DesignerDocDataSyncState.DocDataIsNewerThanDesigner;
				LoadReport(false);
			}
			finally
			{
				if (behaviorService != null)
				{
					behaviorService.RepaintingDisabled = false;
				}
			}
		}

		public override void Flush()
		{
			// Calls after Dispose do nothing.
			if (isDisposed)
				return;

			switch (_syncState)
			{
				case DesignerDocDataSyncState.InSync:
					break;

				// Designer edits are serialized into the document, then the state returns to
				// InSync, which raises IsDirtyChanged if IsDirty flips to false.
				case DesignerDocDataSyncState.DesignerIsNewerThanDocData:
					FlushDesignerToDocData();
					SetSyncState(DesignerDocDataSyncState.InSync);
					break;

				// A newer document is only marked InSync here; the designer is not reloaded from
				// it.
				case DesignerDocDataSyncState.DocDataIsNewerThanDesigner:
					SetSyncState(DesignerDocDataSyncState.InSync);
					break;
			}
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Marks a page switch so component changes raised by it do not count as edits;
		/// OnSelectedPageChanged ends the window.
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
			// Changes to members the component reports as design-time only never mark the document
			// changed.
			var designTimeDescriptor = e.Component as GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.IDesignTimeComponentDescriptor;
			if (designTimeDescriptor != null && designTimeDescriptor.IsDesignTimeOnly(e.Member))
				return;

			if (_isLoadingDesigner)
				return;

			SetSyncState(DesignerDocDataSyncState.DesignerIsNewerThanDocData);
		}

		private void OnDocDataChanged()
		{
			// Skips the notification raised while FlushDesignerToDocData is writing, so a flush
			// does not flag the document as newer than the designer.
			if (_isWritingDocData)
				return;

			SetSyncState(DesignerDocDataSyncState.DocDataIsNewerThanDesigner);
		}

		/// <summary>
		/// writes the RDL designer content to docdata
		/// </summary>
		protected void FlushDesignerToDocData()
		{
			// Set before any write and cleared in the finally block, even on the early return when
			// the document has no writer.
			_isWritingDocData = true;
			try
			{
				if (DocData.TextWriter == null)
					return;

				// Pending code editor text is flushed first so it is part of the serialized
				// report.
				if (_coreUIService != null && _coreUIService.IsCodeEditorCanFocus)
				{
					ICodeEditor editor = _coreUIService.GetCodeEditor();
					if (editor != null)
						editor.Flush();
				}

				string s = _pageReport.ToRdlString();
				// The report was upgraded to sections on load, so its RDL is parsed into a
				// separate object, downgraded and reserialized, leaving the report in the designer
				// untouched.
				if (_downgradeReportBeforeSave)
				{
					using (StringReader reader = new StringReader(s))
					{
						var report = PersistenceFilter.Load(reader, _pageReport.ResourceLocator, false);
						report.Downgrade();

						s = report.ToRdlString(_pageReport.ResourceLocator, null, false);
					}
				}

				DocData.TextWriter.Write(s);
			}
			finally
			{
				_isWritingDocData = false;
			}
		}
		#endregion

		#region Implementation
		/// <summary>
		/// gets indicates whether current document is dirty or not
		/// </summary>
		public bool IsDirty
		{
			get
			{
				// Example: InSync with _isDirty false gives false; DesignerIsNewerThanDocData, or
				// any state with _isDirty true, gives true.
				return _syncState != DesignerDocDataSyncState.InSync || _isDirty;
			}
		}

		private void SetSyncState(DesignerDocDataSyncState syncState)
		{
			if (_isLoadingDesigner)
				return;

			// The old value is captured first so NotifyIsDirtyChanged can fire only on an actual
			// transition.
			var isDirtyOld = IsDirty;
			_syncState = syncState;

			NotifyIsDirtyChanged(isDirtyOld);
		}

		/// <summary>
		/// Updates set IsDirty state
		/// </summary>
		/// <param name="isDirty"></param>
		protected void UpdateIsDirty(bool isDirty)
		{
			if (_isLoadingDesigner)
				return;

			var isDirtyOld = IsDirty;
			_isDirty = isDirty;

			NotifyIsDirtyChanged(isDirtyOld);
		}

		private void NotifyIsDirtyChanged(bool isDirtyOld)
		{
			// No event when the combined value is unchanged, e.g. moving from
			// DesignerIsNewerThanDocData to DocDataIsNewerThanDesigner.
			if (isDirtyOld == IsDirty)
				return;

			if (IsDirtyChanged != null)
				IsDirtyChanged(Report, EventArgs.Empty);
		}

		/// <summary>
		/// page report instance, pageReport.Report is ReportModel.PageReport
		/// </summary>
		protected Report Report
		{
			get
			{
				// Only valid after BeginLoad has created the PageReport.
				return _pageReport.Report;
			}
		}

		private void LoadDesignerFromDocData()
		{
			_loadError = null;
			try
			{
				_isLoadingDesigner = true;

				if (DocData.TextReader != null)
				{
					// The base URI is set before parsing so relative resource references resolve
					// against the report's folder.
					InitializeResourceLocator();

					bool loadReport;
					// The text is read once into a string so it can be parsed again after the
					// master path is edited.
					string rdlContent = DocData.TextReader.ReadToEnd();
					var reader = new StringReader(rdlContent);
					// Each MasterReportNotFoundException prompts for the master file; choosing one
					// rewrites the RDL and retries the load. Cancelling, or a failure inside the
					// prompt, ends the loop without recording a load error.
					do
					{
						loadReport = false;
						try
						{
							_pageReport.Load(reader);
							_pageReport.Report.Name = DocData.Name;
							_pageReport.MergeWithMaster();
						}
						catch (MasterReportNotFoundException)
						{
							try
							{
								loadReport = PromptAndUpdateMasterReportPath(ref rdlContent);
							}
							catch (Exception)
							{
								loadReport = false;
							}

							// A fresh reader is needed because the previous one was consumed by
							// the failed load.
							reader = new StringReader(rdlContent);
							if (loadReport)
							{
								// The rewritten RDL goes back into the document so it carries the
								// new path; _isDirty is set directly because UpdateIsDirty is
								// ignored while loading.
								DocData.ReloadContent(rdlContent);
								_isDirty = true;
							}
						}
					} while (loadReport);
				}
			}
			catch (Exception ex)
			{
				// Any other failure is kept rather than thrown; LoadReport passes it to EndLoad.
				_loadError = ex;
			}
			finally
			{
				// Runs after success and failure alike, and always clears the loading flag.
				_pageReport.Initialize();
				_isLoadingDesigner = false;
			}
		}

		/// <summary>
		/// Returns true only when the RDL has a MasterReport custom property and the user picks a
		/// file; rdlContent then becomes the XML reserialized with that file path.
		/// </summary>
		private bool PromptAndUpdateMasterReportPath(ref string rdlContent)
		{
			bool ret;
			var uiService = _serviceProvider.GetService(typeof(IUIService)) as IUIService;
			var behaviorService = _host.GetService(typeof(BehaviorService)) as BehaviorService;

			XmlNamespaceManager xmlns = new XmlNamespaceManager(new NameTable());
			// Only elements in this one RDL namespace are queried; a document in another namespace
			// yields no node and the method returns false.
			xmlns.AddNamespace("rdl05", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			XmlDocument doc = new XmlDocument();
			// No XmlResolver, so external resources referenced by the XML are not fetched while
			// parsing.
			doc.XmlResolver = null;
			doc.LoadXml(rdlContent);
			var masterReportNode = doc.SelectSingleNode("//rdl05:Report/rdl05:CustomProperties/rdl05:CustomProperty[rdl05:Name='MasterReport']/rdl05:Value", xmlns);
			if (masterReportNode != null)
			{
				string dialogTitle = CommonResources.MasterReportNotFoundDialogMessage;
				string masterDir = masterReportNode.InnerText;
				var fileDialog = new OpenFileDialog { Title = dialogTitle, CheckFileExists = true, Filter = CommonResources.MasterFilesFilter };
				// The stored value is preselected only when it names an existing directory.
				if (Directory.Exists(masterDir))
					fileDialog.FileName = masterDir;

				// Repainting is suspended while the modal dialog is open and restored even if
				// showing it throws.
				if (behaviorService != null)
					behaviorService.RepaintingDisabled = true;
				DialogResult result;
				try
				{
					// Uses the dialog owner window from IUIService when that service exists.
					result = fileDialog.ShowDialog(uiService == null ? null : uiService.GetDialogOwnerWindow());
				}
				finally
				{
					if (behaviorService != null)
						behaviorService.RepaintingDisabled = false;
				}

				if (result == DialogResult.OK)
				{
					masterReportNode.InnerText = fileDialog.FileName;
					rdlContent = doc.OuterXml;
					ret = true;
				}
				else
				{
					ret = false;
				}
			}
			else
			{
				ret = false;
			}
			return ret;
		}

		private void InitializeResourceLocator()
		{
			string reportDir;
			// An unsaved document with an empty path falls back to the process's current
			// directory.
			if (DocData.Path == string.Empty)
			{
				reportDir = Directory.GetCurrentDirectory();
			}
			else
			{
				var fileInfo = new FileInfo(DocData.Path);
				reportDir = fileInfo.DirectoryName;
			}

			// reportDir can be empty, we must check this state to avoid setting RootUri to nonempty (it must force LoadReport to throw an exception)
			if (string.IsNullOrEmpty(reportDir))
				return;

			// The trailing backslash makes the URI a folder: C:\Reports becomes C:\Reports\, so a
			// relative "a.png" resolves to C:\Reports\a.png instead of replacing the last segment.
			if (!reportDir.EndsWith(@"\"))
				reportDir += @"\";
			_pageReport.ResourceLocator.BaseUri = new Uri(reportDir);
		}

		/// <summary>
		/// Called from BeginLoad and on LoadCompleted; it reads only when a host exists, the
		/// document is loaded and the state is not InSync.
		/// </summary>
		private void LoadReport(bool assertReady)
		{
			if (_host == null)
				return;

			if (!DocData.IsLoaded)
				return;

			// Once synchronized, a repeated LoadCompleted does nothing unless the document changed
			// in between.
			if (_syncState == DesignerDocDataSyncState.InSync && DocData.IsLoaded)
				return;

			ArrayList errors = new ArrayList();
			var designerName = _pageReport.GetType().FullName;

			LoadDesignerFromDocData();
			if (_loadError != null)
			{
				// A failed read ends the load with the error and leaves the sync state as it was.
				errors.Add(_loadError);
				_host.EndLoad(designerName, false, errors);
				return;
			}

			// upgrade to multi sectional
			if (_pageReport.Report.ReportSections.Count == 0)
			{
				_pageReport.Report.Upgrade();
				_downgradeReportBeforeSave = true;
			}

			_designer = _host.GetDesigner(_pageReport) as ReportDefinitionDesigner;
			// Without a ReportDefinitionDesigner, the method returns before EndLoad and before the
			// state is set to InSync.
			if (_designer == null)
				return;

			_designer.Mode = GetDesignMode(_pageReport.Report, _downgradeReportBeforeSave);

			var serviceContainer = _host.GetService(typeof(IServiceContainer)) as IServiceContainer;
			if (serviceContainer != null)
				UpdateCoreServices(serviceContainer);

			NotificationService.OnReportLoaded();

			_host.EndLoad(designerName, true, errors);
			// Assigned directly, not through SetSyncState, so this transition raises no
			// IsDirtyChanged.
			_syncState = DesignerDocDataSyncState.InSync;

			SetPreferences();
		}

		/// <summary>
		/// Example: a Dashboard viewer type gives Dashboard whatever the upgrade flag; an upgraded
		/// non-dashboard report gives Standard; any other report gives MultiSection.
		/// </summary>
		private DesignMode GetDesignMode(Report report, bool downgradeReportBeforeSave)
		{
			var designMode = DesignMode.Standard;

			if (report.ViewerType == ViewerType.Dashboard)
				designMode = DesignMode.Dashboard;
			else if (!downgradeReportBeforeSave)
				designMode = DesignMode.MultiSection;

			return designMode;
		}

		private void SetPreferences()
		{
			// Set some global properties
			var designer = _host.GetDesigner(_pageReport.Report) as ReportDesigner;
			if (designer == null)
				return;

			designer.DrawGrid = DataDynamics.Globalization.Globals.DrawGrid;
			designer.GridMode = DataDynamics.Globalization.Globals.GridMode;
			designer.SnapToGrid = DataDynamics.Globalization.Globals.SnapGrid;
			designer.DimensionLines = DataDynamics.Globalization.Globals.ShowDimensionLines;
			designer.GridSpacing = DataDynamics.Globalization.Globals.GridSpacing;
			designer.PreviewPages = DataDynamics.Globalization.Globals.PreviewPages;
			designer.RulerUnits = DataDynamics.Globalization.Globals.DesignUnits;
		}
		#endregion

		#region DocData
		/// <summary>
		/// gets docdata service instance
		/// </summary>
		private IDocData DocData
		{
			get
			{
				// Looked up on every access rather than cached, so it follows whatever IDocData
				// the provider currently returns.
				return _serviceProvider.GetService(typeof(IDocData)) as IDocData;
			}
		}
		#endregion

		#region ReportData
		private void DocData_DataChangedHandler(object sender, EventArgs e)
		{
			OnDocDataChanged();
		}

		private void DocData_LoadCompleted(object sender, EventArgs e)
		{
			// After reloading, the style sheet service is replaced so it wraps the current report.
			LoadReport(true);

			if (_host == null)
				return;
			var serviceContainer = _host.GetService(typeof(IServiceContainer)) as IServiceContainer;
			if (serviceContainer != null)
				UpdateCoreServices(serviceContainer);
		}

		private void DocData_Saved(object sender, EventArgs e)
		{
			// A save may change the document path, so the resource base URI is recomputed.
			InitializeResourceLocator();
		}

		private void AttachEvents()
		{
			// At this point the property returns the instance stored by
			// InitializeAndProfferCoreServices.
			NotificationService.DataChanged += new EventHandler(DocData_DataChangedHandler);
			NotificationService.LoadCompleted += new EventHandler(DocData_LoadCompleted);
			NotificationService.ComponentsChanged += new ComponentChangedEventHandler(OnDesignerChanged);
			NotificationService.Saved += new EventHandler(DocData_Saved);
		}

		private void DetachEvents()
		{
			// Reads the field rather than the property, so no service lookup happens during
			// disposal and nothing is unsubscribed if no service was resolved.
			if (notificationService == null)
				return;

			// New delegate instances still remove the earlier subscriptions, since delegates
			// compare by target and method.
			notificationService.ComponentsChanged -= new ComponentChangedEventHandler(OnDesignerChanged);
			notificationService.LoadCompleted -= new EventHandler(DocData_LoadCompleted);
			notificationService.DataChanged -= new EventHandler(DocData_DataChangedHandler);
			notificationService.Saved -= new EventHandler(DocData_Saved);
		}
		#endregion

		#region IDisposable implementation

		bool isDisposed;

		public override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			// Repeated calls are ignored; the flag is also set when called with false, which
			// releases nothing.
			if (isDisposed)
				return;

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

		#region IReportViewerEditor implementations

		/// <summary>
		/// adds new report item to the report
		/// </summary>
		/// <param name="guid">item guid</param>
		public bool AddReportItem(Guid guid)
		{
			// An unknown GUID yields false without touching the designer.
			Type itemType = TypeFromGuid(guid);
			if (itemType == null)
				return false;

			// Needs _designer from a load that reached GetDesigner.
			return _designer.AddNewComponent(itemType);
		}

		/// <summary>
		/// sets current selected item in the designer
		/// </summary>
		/// <param name="currentItem">item guid</param>
		public void SetCurrentItem(Guid currentItem)
		{
			// Resolved through the subclass's service provider, not the host.
			BehaviorService behaviorService = _serviceProvider.GetService(typeof(BehaviorService)) as BehaviorService;
			if (behaviorService != null)
				behaviorService.SetCurrentToolboxItemFromGuid(currentItem);
		}

		/// <summary>
		/// determines supports of the item
		/// </summary>
		/// <param name="guid">item guid</param>
		public bool IsItemSupported(Guid guid)
		{
			Type itemType = TypeFromGuid(guid);
			if (itemType == null)
				return false;

			return Utils.GetToolSupported(_pageReport, itemType);
		}

		private static Type TypeFromGuid(Guid guid)
		{
			// Returns null when no TypeResolver is registered globally, making callers report the
			// item as unsupported.
			var resolver = GlobalServices.Instance.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.TypeResolver)) as GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.TypeResolver;
			if (resolver == null)
				return null;

			return resolver.GetReportItem(guid);
		}
		#endregion

		#region Services

		CoreNotificationService notificationService;

		private CoreNotificationService NotificationService
		{
			get
			{
				// Resolved lazily from the host and cached once found.
				if (notificationService == null && _host != null)
					notificationService = _host.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
				return notificationService;
			}
		}

		/// <summary>
		/// Update the IStyleSheetService with the latest report.
		/// </summary>
		/// <param name="serviceContainer">Service container.</param>
		private void UpdateCoreServices(IServiceContainer serviceContainer)
		{
			// The old instance is removed first so the container ends with one style sheet service
			// bound to the current report.
			serviceContainer.RemoveService(typeof(IStyleSheetService));
			serviceContainer.AddService(typeof(IStyleSheetService), new GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.DesignStyleSheetService(_pageReport, _host));
		}

		/// <summary>
		/// Initializes the Core service and Proffers it to service container.
		/// </summary>
		/// <param name="serviceContainer">Service container.</param>
		void InitializeAndProfferCoreServices(IServiceContainer serviceContainer)
		{
			#region ICoreUserContexProvider
			// Each service below is added only if absent, so instances supplied by the host or an
			// earlier load are reused.
			if (serviceContainer.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils.ICoreUserContexProvider)) == null)
			{
				serviceContainer.AddService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils.ICoreUserContexProvider), new GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Help.CoreUserContexProvider(serviceContainer));
			}
			#endregion

			#region DataObjectService
			if (serviceContainer.GetService(typeof(IDataObjectService)) == null)
			{
				serviceContainer.AddService(typeof(IDataObjectService), new DataObjectService());
			}
			#endregion

			#region CoreUIService
			CoreUIService coreUIService = (CoreUIService)serviceContainer.GetService(typeof(CoreUIService));
			if (coreUIService == null)
			{
				// _coreUIService is set whether created here or found, so FlushDesignerToDocData
				// can flush the code editor.
				serviceContainer.AddService(typeof(CoreUIService), _coreUIService = new CoreUIService(serviceContainer));
			}
			else _coreUIService = coreUIService;
			#endregion

			#region ICommandTarget
			if (serviceContainer.GetService(typeof(ICommandTarget)) == null)
			{
				serviceContainer.AddService(typeof(ICommandTarget), new GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.CommandProcessorService(serviceContainer));
			}
			#endregion

			#region CoreNotificationService
			// Stored in the field so NotificationService and DetachEvents use this same instance.
			notificationService = serviceContainer.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
			if (notificationService == null)
			{
				notificationService = new CoreNotificationService(serviceContainer);
				serviceContainer.AddService(typeof(CoreNotificationService), notificationService);
			}
			#endregion

			#region DataSourceSchemaProvider
			if (serviceContainer.GetService(typeof(IDataSourceSchemaProvider)) == null)
			{
				serviceContainer.AddService(typeof(IDataSourceSchemaProvider), new SmartDataSourceSchemaProvider(serviceContainer));
			}
			#endregion

			#region DataSourceSchemaCache
			if (serviceContainer.GetService(typeof(IDataSourceSchemaCacheService)) == null)
			{
				serviceContainer.AddService(typeof(IDataSourceSchemaCacheService), new DataSourceSchemaCacheService(serviceContainer));
			}
			#endregion

			#region CredentialsCache
			if (serviceContainer.GetService(typeof(ICredentialsCacheService)) == null)
			{
				serviceContainer.AddService(typeof(ICredentialsCacheService), new CredentialsCacheService());
			}
			#endregion

			#region IDataSourceSchemaUpdateService
			if (serviceContainer.GetService(typeof(IDataSourceSchemaUpdateService)) == null)
			{
				serviceContainer.AddService(typeof(IDataSourceSchemaUpdateService), new DataSourceSchemaManager(serviceContainer));
			}
			#endregion

			#region VsPackageIntegration
			if (serviceContainer.GetService(typeof(IVsPackageIntegration)) == null)
			{
				serviceContainer.AddService(typeof(IVsPackageIntegration), new VsPackageIntegrationService(serviceContainer));
			}
			#endregion

			#region CoreStyleSheetService
			if (serviceContainer.GetService(typeof(IStyleSheetService)) == null)
			{
				// Created here on first load; UpdateCoreServices replaces it after each successful
				// load.
				serviceContainer.AddService(typeof(IStyleSheetService), new GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.DesignStyleSheetService(_pageReport, _host));
			}
			#endregion

			#region TaskListProviderManager
			// Created once per loader and disposed in Dispose.
			if (_taskListProviderManager == null)
			{
				_taskListProviderManager = new TaskListProviderManager(serviceContainer);
			}
			#endregion
		}
		/// <summary>
		/// Owns a ValidationTaskProvider, created only when the container offers an ICoreTaskList,
		/// and disposes it once.
		/// </summary>
		private sealed class TaskListProviderManager : IDisposable
		{
			private readonly IServiceContainer serviceContainer;
			private GrapeCity.QuaveRen.Design.DdrDesigner.TaskList.ValidationTaskProvider provider;
			private bool isDisposed;

			public TaskListProviderManager(IServiceContainer serviceContainer)
			{
				this.serviceContainer = serviceContainer;
				provider = null;
				RegisterTaskProviders();
			}

			private void RegisterTaskProviders()
			{
				if (serviceContainer == null)
					return;

				var coreTaskList = serviceContainer.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.TaskList.ICoreTaskList)) as
					GrapeCity.QuaveRen.Design.DdrDesigner.TaskList.ICoreTaskList;
				if (coreTaskList != null)
				{
					provider = new GrapeCity.QuaveRen.Design.DdrDesigner.TaskList.ValidationTaskProvider(serviceContainer);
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
				// Repeated calls are ignored; the provider is disposed at most once.
				if (isDisposed)
					return;

				UnregisterTaskProviders();
				isDisposed = true;
			}
		}
		#endregion
	}
}
