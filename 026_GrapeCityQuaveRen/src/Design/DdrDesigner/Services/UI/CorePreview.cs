/*
 * A user control that wraps a viewer showing a live preview of the report being designed.
 * Initialize must be called first: it builds the viewer, picks a theme manager, registers default
 * configuration services globally if they are absent, marks the preview out of sync and subscribes
 * to the notification service's DataChanged event. Each DataChanged sets the out-of-sync flag, and
 * Reload then calls LoadReport. LoadReport builds a fresh PageReport from the document data, wraps
 * it in a PageDocument and hands it to the viewer. Data-source and credential requests from that
 * document are re-raised through this control's own events on the UI thread.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	using System;
	using System.IO;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using Designers;
	using Document;
	using Tools;
	using Data;
	using Resources;
	using Configuration;
	using Viewer.Win.Theming;
	using Infrastructure;
	using Infrastructure.Help;
	using IServiceProvider = System.IServiceProvider;
	using ReportViewerWinForms.Utils;

	[ComVisible(true)]
	[Guid("0EECEE76-A17E-498C-8840-44C17BF60AE7")]
	internal sealed class CorePreview : UserControl, ICorePreview, IContextSelector
	{
		#region Class ComPreviewSiteProxy

		/// <summary>
		/// Site given to the viewer: it reports no container and design mode off, and forwards
		/// every service request to the designer's provider. The provider is required; the
		/// component may be null.
		/// </summary>
		private sealed class PreviewSiteProxy : ISite
		{
			private readonly IComponent _component;
			private readonly IServiceProvider _serviceProvider;

			public PreviewSiteProxy(IServiceProvider serviceProvider, IComponent component)
			{
				if (serviceProvider == null)
				{
					throw new ArgumentNullException("serviceProvider");
				}
				_serviceProvider = serviceProvider;
				_component = component;
			}

			#region ISite Members

			IComponent ISite.Component
			{
				get { return _component; }
			}

			IContainer ISite.Container
			{
				get { return null; }
			}

			bool ISite.DesignMode
			{
				get { return false; }
			}

			/// <summary>
			/// The setter discards any value, so the name is always the fixed text.
			/// </summary>
			string ISite.Name
			{
				get { return "Temp PreviewSiteProxy"; }
				set
				{
				}
			}

			#endregion

			#region IServiceProvider Members

			object IServiceProvider.GetService(Type serviceType)
			{
				return _serviceProvider.GetService(serviceType);
			}

			#endregion
		}

		#endregion

		#region Constants

		private const string PrintDialogStyleKey = "PrintDialogStyle";

		#endregion

		#region Private definitions

		private IServiceProvider _serviceProvider;
		private Viewer.Win.Viewer _previewControl;
		private PageReport _pageReport;
		private readonly IContainer components;
		/// <summary>
		/// True when the shown preview may differ from the document. It is set by Initialize and by
		/// DataChanged, and cleared only after a successful LoadDocument.
		/// </summary>
		private bool outOfSync = false;
		/// <summary>
		/// Cached on first read by DocData; a null lookup is retried on the next read.
		/// </summary>
		private IDocData docData;
		private bool isDisposed;
		private CoreNotificationService notificationService;

		#endregion
		#region ICorePreview Members

		public CorePreview()
		{
		}

		private IThemeManager ThemeManager { get; set; }

		[DesignAction("CorePreview.Action.Refresh",
			"ActionName.Preview",
			"AGR",
			DesignActionLocation.ToolStrip,
			101)]
		public void Initialize(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;

			InitializeComponent();
			this._previewControl.RefreshReport += OnRefreshReport;
			// The package service's theme manager is used unless a viewer IThemeManager is
			// registered, which replaces it; a non-null result also sets RunningInsideVisualStudio
			// below.
			ThemeManager = (serviceProvider?.GetService(typeof(Design.ArDesigner.IPackageService)) as Design.ArDesigner.IPackageService)?.ThemeManager;
			var viewerThemeManager = serviceProvider?.GetService(typeof(IThemeManager)) as IThemeManager;
			if (viewerThemeManager != null)
				ThemeManager = viewerThemeManager;
			ThemeManager?.AddControl(_previewControl);
			// Must follow InitializeComponent, which creates the viewer this site wraps.
			_previewControl.Site = new PreviewSiteProxy(serviceProvider, _previewControl);
			_previewControl.AnnotationDropDownVisible = false;
			_previewControl.TouchModeButtonVisibility = GrapeCity.Viewer.Common.Model.TouchModeButtonVisibility.Hidden;
			_previewControl.RunningInsideVisualStudio = ThemeManager != null;

			// since we working inside design time, we should to add configuration
			var configurationProvider = GlobalServices.Instance.GetService(typeof(IConfigurationProvider)) as IConfigurationProvider;
			// Provider and manager are added to GlobalServices only when missing, so existing ones
			// are kept. A new manager is built on whichever provider was found or added.
			if (configurationProvider == null)
			{
				IConfigurationProvider designerProvider = new DesignerConfigurationProvider();
				GlobalServices.Instance.AddService(typeof(IConfigurationProvider), designerProvider);
				configurationProvider = designerProvider;
			}
			var manager = GlobalServices.Instance.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
			if (manager == null)
			{
				IConfigurationManager configurationManager = new ReportingConfiguration(configurationProvider);
				GlobalServices.Instance.AddService(typeof(IConfigurationManager), configurationManager);
			}
			// Forces the first Reload to load the report.
			outOfSync = true;

			this.AttachEvents();

			Utils.UpdateThemeSettings(this);
		}

		/// <summary>
		/// Does nothing unless data changed since the last successful load. Otherwise it loads with
		/// assertReady true, so a document that is not yet loaded is skipped without a warning.
		/// </summary>
		public void Reload()
		{
			if (outOfSync)
			{
				LoadReport(true);
			}
		}

		internal void Cancel()
		{
			_previewControl.CancelRender();
		}

		public event LocateDataSourceEventHandler LocateDataSource;
		public event LocateCredentialsEventHandler LocateCredentials;
		public event Action RefreshReportEvent;

		public Control Control
		{
			get { return this; }
		}

		#endregion

		#region ICoreToolWindow

		/// <summary>
		/// Lets the viewer handle keyboard accelerators first; returns false before Initialize
		/// creates the viewer.
		/// </summary>
		public bool TranslateAccelerators(ref Message message)
		{
			return this._previewControl != null && this._previewControl.PreProcessMessage(ref message);
		}

		#endregion

		#region IContextSelector
		/// <summary>
		/// Uses the viewer's own context when it provides one, otherwise the fixed preview context.
		/// </summary>
		public Guid UserContext => _previewControl is IContextSelector ctx ? ctx.UserContext : UserContexts.PreviewUIContext;
		#endregion

		#region Preview Actions

		internal Viewer.Win.Viewer ReportViewer
		{
			get { return _previewControl; }
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._previewControl = new Viewer.Win.Viewer();
			this.SuspendLayout();
			this._previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._previewControl.Location = new System.Drawing.Point(0, 0);
			this._previewControl.Name = "_previewControl";
			this._previewControl.Size = new System.Drawing.Size(224, 184);
			this._previewControl.TabIndex = 0;
			this.Controls.Add(this._previewControl);
			this.Name = "CorePreview";
			this.Size = new System.Drawing.Size(224, 184);
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Members

		private void MarkAsDirty()
		{
			outOfSync = true;
		}

		private IDocData DocData
		{
			get
			{
				if (docData == null)
				{
					docData = (_serviceProvider.GetService(typeof(IDocData)) as IDocData);
				}
				return docData;
			}
		}

		/// <summary>
		/// Returns the designer of the inner report of the host's root PageReport. Returns null
		/// when there is no host or the root is not a PageReport.
		/// </summary>
		private ReportDesigner GetReportDesigner()
		{
			var designer = _serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designer != null)
			{
				PageReport report = designer.RootComponent as PageReport;
				if (report != null)
				{
					return designer.GetDesigner(report.Report) as ReportDesigner;
				}
			}
			return null;
		}

		/// <summary>
		/// Loads the report definition of the current document into the preview.
		/// </summary>
		/// <param name="assertReady">Whether a missing document is expected and needs no warning.</param>
		internal void LoadReport(bool assertReady)
		{
			// Loads only when document data exists and is loaded. Otherwise the preview stays out
			// of sync and a later Reload retries.
			if (DocData != null &&
				DocData.IsLoaded)
			{
				// The previous report is disposed before a new one replaces it, so only one
				// PageReport is held at a time.
				if (_pageReport != null)
				{
					_pageReport.Dispose();
				}
				_pageReport = new PageReport();
				PageReport rep = _pageReport;

				try
				{
					IConfigurationProvider configurationProvider;
					if ((configurationProvider = GlobalServices.Instance.GetService(typeof(IConfigurationProvider)) as IConfigurationProvider) == null)
					{
						// WORKAROUND: There is no place to determine "outside" or "inside of VS" environments. So simply assume here "IDE" if these services are not registered
						IConfigurationProvider designerProvider = new DesignerConfigurationProvider();
						GlobalServices.Instance.AddService(typeof(IConfigurationProvider), designerProvider);
					}

					// now restore the resource locator used by the parent
					ResourceLocator locator = _serviceProvider.GetService(typeof(ResourceLocator)) as ResourceLocator;
					if (locator != null)
					{
						rep.ResourceLocator = locator;
					}
					// as well as the configuration provider
					rep.ConfigurationProvider = configurationProvider;

					// Without a text reader no definition is loaded, but the empty report is still
					// named and handed to the viewer.
					if (DocData.TextReader != null)
					{
						// The report folder and resource base follow the document path. An
						// existing file uses its directory, so C:\r\a.rdlx gives folder C:\r and
						// base URI C:\r\. A missing file uses the path itself as base URI. With no
						// path, the current directory plus a trailing backslash is used.
						if (!string.IsNullOrEmpty(DocData.Path))
						{
							FileInfo fileInfo = new FileInfo(DocData.Path);
							if (fileInfo.Exists)
							{
								rep.SetReportFolder(fileInfo.DirectoryName);
								rep.ResourceLocator.BaseUri = new Uri(fileInfo.DirectoryName + Path.DirectorySeparatorChar);
							}
							else
							{
								rep.SetReportFolder(fileInfo.DirectoryName);
								rep.ResourceLocator.BaseUri = new Uri(DocData.Path);
							}
						}
						else
						{
							string currentDirectory = System.IO.Directory.GetCurrentDirectory();
							if (!currentDirectory.EndsWith("\\"))
								currentDirectory = currentDirectory + "\\";
							rep.SetReportFolder(currentDirectory);
							rep.ResourceLocator.BaseUri = new Uri(currentDirectory);
						}
						rep.Load(DocData.TextReader);
					}

					rep.Report.Name = DocData.Name;
					// When the provider is the designer host, the new report takes the site of the
					// host's root report so it resolves the same services.
					DesignerHost.DesignerHost serviceProvider = _serviceProvider as DesignerHost.DesignerHost;
					if (serviceProvider != null)
					{
						PageReport report = serviceProvider.RootComponent as PageReport;
						if (report != null)
						{
							rep.Site = report.Site;
						}
					}
					PageDocument doc = new PageDocument(rep);
					doc.LocateDataSource += OnLocateDataSource;
					doc.LocateCredentials += OnLocateCredentials;

					ReportDesigner reportDesigner = GetReportDesigner();
					if (reportDesigner != null)
					{
						// synchronize "Preview Pages" setting of the Report Designer
						_previewControl.PreviewPages = reportDesigner.PreviewPages;
					}

					// Checked after Load so the definition is known. The throw lands in the catch
					// below and is shown through the viewer.
					if (Design.Tools.ReportExtensions.IsServerReport(rep.Report))
					{
						throw new NotSupportedException(CommonResources.ServerReportNotSupported);
					}

					_previewControl.LoadDocument(doc);
					// Cleared only here, so any failure above leaves the preview marked for
					// reload.
					outOfSync = false;
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.Message);

					// Not using ShowError dialogbox,
					// because probably report is in the
					// middle of reloading, we should not
					// show any dialbox from same thread as the
					// report designer
					_previewControl.HandleError(ex);
				}
			}
			else if (!assertReady)
			{
				// Reached only when assertReady is false; Reload passes true and so never warns.
				Trace.TraceWarning("CorePreview.LoadReport: DocData is not ready, will be waiting for notification");
			}
		}

		private void OnRefreshReport(object sender, EventArgs args)
		{
			if (this.RefreshReportEvent != null)
			{
				this.RefreshReportEvent();
			}
		}

		/// <summary>
		/// Re-raised with this control as sender. From another thread it is marshalled to the UI
		/// thread through Invoke, which waits for the handlers. With no subscriber the request goes
		/// unanswered.
		/// </summary>
		private void OnLocateCredentials(object sender, LocateCredentialsEventArgs args)
		{
			if (LocateCredentials == null)
				return;

			if (InvokeRequired)
			{
				Invoke(LocateCredentials, new object[] { this, args });
			}
			else
			{
				LocateCredentials(this, args);
			}
		}

		/// <summary>
		/// Same marshalling as OnLocateCredentials, for data-source requests.
		/// </summary>
		private void OnLocateDataSource(object sender, LocateDataSourceEventArgs args)
		{
			if (LocateDataSource == null)
				return;

			if (InvokeRequired)
			{
				Invoke(LocateDataSource, new object[] { this, args });
			}
			else
			{
				LocateDataSource(this, args);
			}
		}
		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			// The flag makes a second Dispose a no-op; base.Dispose still runs in finally even if
			// cleanup throws.
			if (isDisposed)
				return;
			try
			{
				if (disposing)
				{
					// Unsubscribing first stops DataChanged from reaching a disposed control.
					DetachEvents();
					ThemeManager?.RemoveControl(_previewControl);
					_previewControl?.Dispose();
					_pageReport?.Dispose();
				}
				isDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion

		#region ComBuilder - event handlers

		private void AttachEvents()
		{
			if (_serviceProvider == null)
				return;

			// The service is kept so DetachEvents unsubscribes from the same instance. With no
			// provider or service nothing is subscribed, and only Initialize ever marks the
			// preview dirty.
			notificationService = _serviceProvider.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
			if (notificationService == null)
				return;

			notificationService.DataChanged += DataChangedHandler;
		}

		private void DetachEvents()
		{
			if (notificationService == null)
				return;

			notificationService.DataChanged -= DataChangedHandler;
		}

		private void DataChangedHandler(object sender, EventArgs e)
		{
			MarkAsDirty();
		}

		#endregion
	}
}
