/*
 * Implements part of a Windows Forms report designer control. It exposes designer options that
 * forward to an implementation object in _impl, acts as the IUIService for designer components by
 * showing message boxes, dialogs and component editors, resolves data source credentials, and maps
 * points to report sections. For section reports, the nested ArReportImpl creates the designer
 * host and then replays the stored options onto the new view. It wires the report's events,
 * services and menu command in AttachHost and unwires them in DetachHost. Credential requests from
 * a section report go through OnLocateCredentialsSection into OnLocateCredentials, which remembers
 * resolved report and connection pairs until the report is refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Designer;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DesignerHost;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Toolbar;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.PageReportModel;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Design
{
	#region Designer
	public partial class Designer : UserControl, IUIService, IARDesignerService
	{
		#region Constructor (designer)

		private void ValidateLicense()
		{
			// LicenseManager.Validate throws a LicenseException when no valid license can be
			// granted, so construction stops here in that case; the granted license is kept in
			// _license.
			_license = LicenseManager.Validate(typeof(Designer), this);
			//make sure that viewer is also validated
			LicenseManager.Validate(typeof(Viewer.Win.Viewer));
		}

		#endregion Constructor (designer)

		#region IARDesignerService

		/// <summary>
		/// Gets or sets whether or not the scripting tab is shown.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[DescriptionRes("Desc_Designer_EnableScripting")]
		public bool EnableScripting
		{
			get { return _enableScripting; }
			set
			{
				// An unchanged value returns early, so the view is not laid out again for nothing.
				if (value == _enableScripting)
				{
					return;
				}
				_enableScripting = value;
				// _impl can be null before any report is activated; the value is still stored, and
				// Activate applies it to the view once one exists.
				if (_impl != null)
				{
					_impl.SetEnableScripting(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the preview tab is shown.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[DescriptionRes("Desc_Designer_EnablePreview")]
		public bool EnablePreview
		{
			get { return _enablePreview; }
			set
			{
				if (_enablePreview == value)
				{
					return;
				}
				_enablePreview = value;
				if (_impl != null)
				{
					_impl.SetEnablePreview(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the document contains unsaved changes.
		/// </summary>
		[DescriptionRes("Desc_Designer_IsDirty")]
		public bool IsDirty
		{
			// Reading or writing this property needs _impl to be assigned, because there is no
			// null check here.
			get { return _impl.IsDirty; }
			set { _impl.IsDirty = value; }
		}

		/// <summary>
		/// Determines whether or not user can change control positions
		/// </summary>
		[Category("Design")]
		[DescriptionRes("Desc_Designer_LockControls")]
		public bool LockControls
		{
			// The flag lives in the shared designer settings object, so replacing the settings
			// (see FOR_TEST_ONLY_SetDesignerSettings) changes what this returns.
			get { return _designerSettings.LockControls; }
			set { _designerSettings.LockControls = value; }
		}

		SectionReport IARDesignerService.Report
		{
			get { return ARReport; }
		}

		/// <summary>
		/// Represents the toolbox item corresponding to a control in which user drops on the design surface.
		/// </summary>
		[Browsable(false)]
		[DescriptionRes("Desc_Designer_ToolBoxItem")]
		public object ToolBoxItem
		{
			get { return _toolBoxItem; }
			set
			{
				// The change notification is raised on every assignment, including when the same
				// item is set again.
				_toolBoxItem = value;
				((IARDesignerService)this).OnToolboxItemChanged(this);
			}
		}

		/// <summary>
		/// Undo/Redo support for when controls are added, deleted and modified
		/// </summary>
		[DescriptionRes("Desc_Designer_UndoManager")]
		[Browsable(false)]
		public UndoManager UndoManager => _impl.UndoManager;

		/// <summary>
		/// Provides hosting services, which manage the host designer and host the host designer at design time.
		/// </summary>
		IDesignerHost IARDesignerService.DesignerHost => _host;

		/// <summary>
		/// Provides hosting services, which manage the host designer and host the host designer at design time.
		/// </summary>
		protected internal IDesignerHost DesignerHost => _host;

		/// <summary>
		/// Gets or sets a resource locator used by the designer to embed images to the layout.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		[DescriptionRes("Desc_Designer_ResourceLocator")]
		public ResourceLocator ResourceLocator
		{
			// A locator set through this property wins; otherwise the current report's locator is
			// returned. The setter writes both, and ArReportImpl ignores the write when no report
			// is loaded, so the stored value still comes back from the getter.
			get { return _resourceLocator ?? _impl.ResourceLocator; }
			set { _resourceLocator = _impl.ResourceLocator = value; }
		}

		/// <summary>
		/// Determines whether an object could be embed to the report via the End-User Designer's toolbox
		/// </summary>
		[DescriptionRes("Desc_Designer_EnableOleObject")]
		[DefaultValue(false)]
		public bool EnableOleObject { get; set; }

		#endregion IARDesignerService

		#region Methods (designer, private)

		#region

		private void CleanResolvedCredentialCache()
		{
			_resolvedCredentials.Clear();
		}

		/// <summary>
		/// Clearing the cache on refresh makes the next credentials request for each report and
		/// connection pair count as a first request again.
		/// </summary>
		private void OnRefreshReport()
		{
			CleanResolvedCredentialCache();
		}

		private void OnLocateDataSource(object sender, LocateDataSourceEventArgs args)
		{
			LocateDataSource?.Invoke(sender, args);
		}

		private void OnLocateCredentials(object sender, LocateCredentialsEventArgs args)
		{
			// When a host application subscribes to LocateCredentials, its handler answers alone:
			// nothing is shown to the user and nothing is cached.
			if (LocateCredentials != null)
			{
				LocateCredentials(sender, args);
				return;
			}

			var container = _host.GetService(typeof(IServiceContainer)) as IServiceContainer;
			ConnectionProperties cp = null;
			cp = args.DataSource.ConnectionProperties;
			if (cp == null)
			{
				return;
			}

			var dataSourceName = args.DataSource != null ? args.DataSource.Name : string.Empty;
			// The key joins the report path and connect string with a colon, for example
			// "report.rdlx" and "Data Source=db" give "report.rdlx:Data Source=db".
			var resolvedCredentialCacheKey = args.ReportPath + ":" + args.DataSource.ConnectionProperties.ConnectString;
			// True when the same report and connection pair produced non-empty credentials
			// earlier; the flag is handed on to the resolver.
			var isRepeatedRequest = _resolvedCredentials.Contains(resolvedCredentialCacheKey);
			// The resolver receives a fresh DataSource that carries only the name and four
			// connection properties, not the caller's object.
			var userCredentials = GetCredentials(container,
				new DataSource
				{
					Name = dataSourceName,
					ConnectionProperties = new ConnectionProperties
					{
						Prompt = cp.Prompt,
						ConnectString = cp.ConnectString,
						DataProvider = cp.DataProvider,
						IntegratedSecurity = cp.IntegratedSecurity
					}
				}, this, isRepeatedRequest);

			// Only non-empty answers are cached, so a cancelled or empty prompt does not mark the
			// pair as resolved.
			if (!userCredentials.AreEmpty)
				_resolvedCredentials.Add(resolvedCredentialCacheKey);

			args.UserName = userCredentials.UserName;
			args.Password = userCredentials.Password;
		}
		/// <summary>
		/// Converts a section report credentials request into the common event args. The provider
		/// name is chosen by data source type: OLE DB gives "OLEDB", SQL gives "SQL", ODBC gives
		/// "ODBC", and any other type leaves both connection string and provider null.
		/// </summary>
		private static LocateCredentialsEventArgs ToLocateCredentialsEventArgs(GrapeCity.QuaveRen.Chart.Designer.LocateCredentialsEventArgs args)
		{
			var ds = args.DataSource;
			string connectionString = null, dataProvider = null;

			if (ds is OleDBDataSource)
			{
				connectionString = ((OleDBDataSource)ds).ConnectionString;
				dataProvider = "OLEDB";
			}
			else if (ds is SqlDBDataSource)
			{
				connectionString = ((SqlDBDataSource)ds).ConnectionString;
				dataProvider = "SQL";
			}
			else if (ds is OdbcDataSource)
			{
				connectionString = ((OdbcDataSource)ds).ConnectionString;
				dataProvider = "ODBC";
			}

			var connectionProps = new ConnectionProperties();
			connectionProps.ConnectString = connectionString;
			connectionProps.DataProvider = dataProvider;
			connectionProps.Prompt = args.PromptText;

			return new LocateCredentialsEventArgs(
				new DataSource { Name = args.Name, ConnectionProperties = new ConnectionProperties { Prompt = args.PromptText, ConnectString = connectionString, DataProvider = dataProvider } },
				args.ReportPath,
				args.PromptText);
		}

		/// <summary>
		/// The converted args go through the common path, and the user name and password written
		/// there are copied back so the section report sees them.
		/// </summary>
		private void OnLocateCredentialsSection(object sender, GrapeCity.QuaveRen.Chart.Designer.LocateCredentialsEventArgs args)
		{
			var newArgs = ToLocateCredentialsEventArgs(args);
			OnLocateCredentials(sender, newArgs);
			args.UserName = newArgs.UserName;
			args.Password = newArgs.Password;
		}

		/// <summary>
		/// When called from a thread other than the one owning the control handle, the resolver
		/// call is marshalled with Invoke, which blocks until it finishes and returns its
		/// Credentials.
		/// </summary>
		Credentials GetCredentials(IServiceContainer serviceContainer, DataSource dataSource, IWin32Window owner, bool isRepeatedRequest)
		{
			if (InvokeRequired)
			{
				var d = new GetCredentialsDelegate(CredentialsResolver.GetCredentials);
				return (Credentials)Invoke(d, serviceContainer, dataSource, owner, isRepeatedRequest);
			}

			return CredentialsResolver.GetCredentials(serviceContainer, dataSource, this, isRepeatedRequest);
		}

		#endregion

		#region IUIService members
		/// <summary>
		/// Every message box is owned by this control, so it is modal to the designer's window.
		/// </summary>
		DialogResult IUIService.ShowMessage(string message, string caption, MessageBoxButtons buttons)
		{
			return MessageBox.Show(this, message, caption, buttons);
		}

		void IUIService.ShowMessage(string message, string caption)
		{
			MessageBox.Show(this, message, caption);
		}

		void IUIService.ShowMessage(string message)
		{
			MessageBox.Show(this, message);
		}

		/// <summary>
		/// Looks up the registered ComponentEditor for the component. A Windows Forms editor gets
		/// this control as dialog owner; no editor, or any exception while editing, yields false.
		/// </summary>
		bool IUIService.ShowComponentEditor(object component, IWin32Window parent)
		{
			bool retVal;
			object propertyOwner = component;

			try
			{
				var editor = (ComponentEditor)TypeDescriptor.GetEditor(propertyOwner, typeof(ComponentEditor));

				if (editor == null)
				{
					return false;
				}

				if (editor is WindowsFormsComponentEditor)
				{
					return ((WindowsFormsComponentEditor)editor).EditComponent(propertyOwner, ((IUIService)this).GetDialogOwnerWindow());
				}
				retVal = editor.EditComponent(propertyOwner);
			}
			catch (Exception)
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// The style table is built on first access and then cached, so DialogFont keeps the Font
		/// in effect at that moment.
		/// </summary>
		IDictionary IUIService.Styles => _styles
			?? (_styles = new Dictionary<string, object>
			{
				{"HighlightColor", SystemColors.ControlLight},
				{"DialogFont", Font},
				{"ColorTheme", ColorTheme.Normal}
			});

		/// <summary>
		/// If the hosting form is topmost and the dialog is not, the dialog is made topmost for its
		/// lifetime so it cannot open behind the form.
		/// </summary>
		DialogResult IUIService.ShowDialog(Form form)
		{
			var topMostChanged = false;
			if (!form.TopMost)
			{
				var topForm = TopLevelControl as Form;
				if (topForm != null && topForm.TopMost)
				{
					topMostChanged = form.TopMost = true;
				}
			}
			var result = form.ShowDialog(this);
			// Only when topmost was raised here is it restored afterwards: the dialog drops back
			// and the hosting form is set topmost again.
			if (topMostChanged)
			{
				form.TopMost = false;
				(TopLevelControl as Form).TopMost = true;
			}
			return result;
		}

		bool IUIService.ShowToolWindow(Guid toolWindow)
		{
			// Tool windows are not supported; this always reports false.
			return false;
		}

		IWin32Window IUIService.GetDialogOwnerWindow()
		{
			return this;
		}

		bool IUIService.CanShowComponentEditor(object component)
		{
			var rslt = false;

			// A custom type descriptor is unwrapped to its property owner before the editor
			// lookup, and any exception during lookup leaves the result false.
			if (component is ICustomTypeDescriptor)
			{
				component = ((ICustomTypeDescriptor)component).GetPropertyOwner(null);
			}
			try
			{
				if (TypeDescriptor.GetEditor(component, typeof(ComponentEditor)) != null)
				{
					rslt = true;
				}
			}
			catch
			{ }
			return rslt;
		}

		void IUIService.ShowError(Exception ex, string message)
		{
			// An empty or null message falls back to ex.ToString(), which includes the exception
			// type and stack trace.
			if (string.IsNullOrEmpty(message))
			{
				message = ex.ToString();
			}

			MessageBox.Show(this, message, null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Passes ex.Message, so an exception with an empty message is shown through the ToString
		/// fallback above.
		/// </summary>
		void IUIService.ShowError(Exception ex)
		{
			((IUIService)this).ShowError(ex, ex.Message);
		}

		void IUIService.ShowError(string message)
		{
			MessageBox.Show(this, message, null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		void IUIService.SetUIDirty()
		{
			// Any component calling SetUIDirty marks the whole document as having unsaved changes.
			_impl.IsDirty = true;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This method is for internal use only. It is not intended to be called by your code, and may be removed in a future version.", false)]
		bool IARDesignerService.DestroySection
		{
			// The flag is only stored and returned here.
			get { return _destroySection; }
			set { _destroySection = value; }
		}

		/// <summary>
		/// Gets the specified location in the display area into the report section's coordinate system.
		/// </summary>
		/// <param name="section">The report section to which you apply the transformation.</param>
		/// <param name="point">The <see cref="Point"/> object that you want to get into the WindowSurface's coordinate system. </param>
		/// <returns>A <see cref="Point"/> object that represents the converted location.</returns>
		/// <exception cref="System.NullReferenceException">Thrown when <paramref name="section"/> is null.</exception>
		/// <remarks>Returns <see cref="Point.Empty"/> if the designer does not support specified report type.</remarks>
		public Point PointToSection(object section, Point point)
		{
			// A null section is rejected before the report type is examined, for both report
			// kinds.
			if (section == null)
			{
				throw new NullReferenceException("object 'section' can't be null");
			}

			if (ReportType == DesignerReportType.Section)
			{
				return GetPointForSectionReport(section, point);
			}

			return GetPointForPageReport(section, point);
		}

		/// <summary>
		/// The incoming point is taken relative to this control, turned into screen coordinates,
		/// then into the view's client space, then into designer space. The section's origin is
		/// then subtracted. For example, designer point (50,120) with the section at (0,100) gives
		/// (50,20). A point above the section has its Y clamped to 0.
		/// </summary>
		private Point GetPointForSectionReport(object section, Point point)
		{
			var sec = section as Section;
			if (sec == null)
				throw new InvalidOperationException("Expected Section object");

			var view = GetReportDesignerView();
			if (view == null)
			{
				// Without a section report designer view there is nothing to map against, so
				// Point.Empty is returned.
				return Point.Empty;
			}
			var designSurface = view.DesignSurfaceView;
			var p = designSurface.ScreenToDesigner(view.PointToClient(PointToScreen(point)));
			var sectionBounds = GetSectionBounds(section as Section);
			p.X -= sectionBounds.X;
			p.Y -= sectionBounds.Y;
			if (p.Y < 0)
			{
				p.Y = 0;
			}
			return p;
		}

		/// <summary>
		/// Page reports delegate to the root ReportDefinitionDesigner. Point.Empty is returned when
		/// the root is not such a designer or the report is a fixed-page layout.
		/// </summary>
		private Point GetPointForPageReport(object section, Point point)
		{
			var designer = _host.GetDesigner(_host.RootComponent) as ReportDefinitionDesigner;
			if (designer == null)
			{
				return Point.Empty;
			}
			if (Utils.IsFplReport(designer.PageReport))
			{
				return Point.Empty;
			}
			return designer.PointToSection(point, section);
		}

		/// <summary>
		/// Provides information about the section under the certain point on Designer.
		/// </summary>
		/// <param name="point">The <see cref="Point"/> object that is under section.</param>
		/// <returns>The report section that is under the point.</returns>
		public object SectionAt(Point point)
		{
			if (ReportType == DesignerReportType.Section)
			{
				return SectionByPoint(point);
			}

			return PageSectionAt(point);
		}

		/// <summary>
		/// The point is treated as screen coordinates and converted into designer space. The
		/// section of the first surface item whose bounds contain it is returned, or null when no
		/// item does.
		/// </summary>
		private Section SectionByPoint(Point point)
		{
			var view = GetReportDesignerView();
			if (view == null)
			{
				return null;
			}
			var designSurface = view.DesignSurfaceView;
			var clientPoint = designSurface.PointToClient(point);
			var p = designSurface.ScreenToDesigner(clientPoint);

			var query =
				from surfaceItem in designSurface.Items.OfType<SurfaceItemBase>()
				where surfaceItem.Bounds.Contains(p)
				select surfaceItem.Section;

			return query.FirstOrDefault();
		}

		/// <summary>
		/// Returns the bounds of the first SectionSurface showing the given section. Its location
		/// is moved from the design surface's client space into this control's client space while
		/// its size is kept; Rectangle.Empty means no surface shows the section.
		/// </summary>
		internal Rectangle GetSectionBounds(Section section)
		{
			// Find SectionSurface
			var view = GetReportDesignerView();
			var designSurface = view.DesignSurfaceView;
			var query =
				from sectionSurface in designSurface.Items.OfType<GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems.SectionSurface>()
				where sectionSurface.Section == section
				select sectionSurface;

			foreach (var sectionSurface in query)
			{
				var location = sectionSurface.Bounds.Location;
				location = PointToClient(designSurface.PointToScreen(location));
				return new Rectangle(location, sectionSurface.Bounds.Size);
			}

			return Rectangle.Empty;
		}

		internal ReportDesignerView GetReportDesignerView()
		{
			// Returns null unless the root designer is a section report designer whose default
			// view is a ReportDesignerMain.
			var designer = _host.GetDesigner(_host.RootComponent) as ArDesigner.ReportDesigner.ReportDesigner;
			if (designer == null)
			{
				return null;
			}
			var mainPage = designer.GetView(ViewTechnology.Default) as ReportDesignerMain;
			if (mainPage == null)
			{
				return null;
			}
			return mainPage.DesignerPage.ReportDesignerView;
		}

		/// <summary>
		/// Returns null when the root designer is not a page report designer or the report is a
		/// fixed-page layout; otherwise the page designer decides.
		/// </summary>
		private object PageSectionAt(Point p)
		{
			var designer = _host.GetDesigner(_host.RootComponent) as ReportDefinitionDesigner;
			if (designer == null)
			{
				return null;
			}
			if (Utils.IsFplReport(designer.PageReport))
			{
				return null;
			}

			return designer.SectionAt(p);
		}

		private void OnDesignerHostUnload()
		{
			// The event is raised with the Designer as sender, not the host.
			DesignerHostUnload?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Private Impl Classes

		private sealed partial class ArReportImpl : IReportDesignerImpl
		{
			private readonly Designer _designer;
			/// <summary>
			/// Holds a closure over the exact main page subscribed in AttachHost, so DetachHost can
			/// remove the handler from that same instance.
			/// </summary>
			private Action _unsubscribeSelTab;

			public ArReportImpl(Designer designer, IDesignerSettings designerSettings)
			{
				_designer = designer;
				_designerSettings = designerSettings;
			}

			#region IReportDesignerImpl for QuaveRen

			private SectionReport _report;
			private string _reportDisplayName;

			private MenuCommand _menuCmdProperties;

			/// <summary>
			/// Null until AttachHost runs and again after DetachHost.
			/// </summary>
			public object Report => _report;

			public ResourceLocator ResourceLocator
			{
				get { return _report?.ResourceLocator; }
				set
				{
					if (_report == null) { return; }
					_report.ResourceLocator = value;
				}
			}

			/// <summary>
			/// Null while no report designer is attached.
			/// </summary>
			public UndoManager UndoManager => _reportDesigner == null ? null : _reportDesigner.UndoManager;

			public void UpdateToolbox()
			{
				ReportDesignerMain.UpdateToolbox();
			}

			static Dictionary<DesignerAction, CommandID> __actionsMap;
			static Dictionary<CommandID, DesignerAction> __reverseActionsMap;

			/// <summary>
			/// Services registered in AttachHost go into the Designer's own hosting container and
			/// are removed from it in DetachHost.
			/// </summary>
			private ServiceContainer HostingServiceContainer => _designer._hostingServiceContainer;
			private ArDesigner.ReportDesigner.ReportDesigner _reportDesigner;
			public ArDesigner.ReportDesigner.ReportDesigner ReportDesigner => _reportDesigner;

			public ReportDesignerMain ReportDesignerMain
			{
				get
				{
					// Resolved again on every access, so it follows the currently attached report
					// designer and is null when none is attached.
					return _reportDesigner?.GetView(ViewTechnology.Default) as ReportDesignerMain;
				}
			}
			private readonly IDesignerSettings _designerSettings;
			private bool _enableChartWizard;


			private void Activate(DesignerLoader loader)
			{
				// Builds a new designer host, falling back to the default loader, and then replays
				// the Designer's stored tab and preview and scripting options. This is why those
				// Designer properties can be set before any report exists.
				_designer.CreateDesignerHost(loader ?? new EndUserDesignerLoader());
				SetReportTabsVisible(_designer.ReportTabsVisible);
				SetReportTabsPanelVisible(_designer.ReportTabsPanelVisible);
				SetEnablePreview(_designer.EnablePreview);
				SetEnableScripting(_designer.EnableScripting);
			}

			public void SetEnablePreview(bool value)
			{
				if (ReportDesignerMain != null)
				{
					ReportDesignerMain.PreviewTabVisible = value;
					// Each visibility setter relayouts the main page so the tab strip reflects the
					// change at once; with no main page it does nothing.
					ReportDesignerMain.PerformLayout();
				}
			}

			public void SetEnableScripting(bool value)
			{
				if (ReportDesignerMain != null)
				{
					ReportDesignerMain.ScriptTabVisible = value;
					ReportDesignerMain.PerformLayout();
				}
			}

			public void SetReportTabsVisible(bool value)
			{
				if (ReportDesignerMain != null)
				{
					ReportDesignerMain.ReportTabsVisible = value;
					ReportDesignerMain.PerformLayout();
				}
			}

			public void SetReportTabsPanelVisible(bool value)
			{
				if (ReportDesignerMain != null)
				{
					ReportDesignerMain.ReportTabsPanelVisible = value;
					ReportDesignerMain.PerformLayout();
				}
			}

			public void AttachHost(IDesignerHost host)
			{
				// The casts require the root to be a section report with a section report
				// designer, and throw InvalidCastException otherwise.
				_reportDesigner = (ArDesigner.ReportDesigner.ReportDesigner)host.GetDesigner(host.RootComponent);
				var mainPage = (ReportDesignerMain)_reportDesigner.GetView(ViewTechnology.Default);
				mainPage.SelectedTabChanged += TabControl_SelectedTabChanged;
				_unsubscribeSelTab = () => { mainPage.SelectedTabChanged -= TabControl_SelectedTabChanged; };

				_report = (SectionReport)_designer._host.RootComponent;

				HostingServiceContainer.AddService(typeof(IReportFieldListProvider),
					new ReportFieldListProvider(_report));

				HostingServiceContainer.AddService(typeof(IDesignerSerializationService),
					new DesignerSerializationService(_designer._host));

				_report.LocateCredentials += _designer.OnLocateCredentialsSection;

				var commandService =
					(IMenuCommandService)((IComponent)_report).Site.GetService(typeof(IMenuCommandService));

				// The Properties menu command is created once per instance and reused across
				// hosts. The FindCommand check stops it being added twice to the same command
				// service.
				if (_menuCmdProperties == null)
				{
					_menuCmdProperties = new MenuCommand(
						_designer.OnProperties,
						StandardCommands.Properties);
				}

				if (commandService.FindCommand(_menuCmdProperties.CommandID) == null)
				{
					commandService.AddCommand(_menuCmdProperties);
				}
				_report.Changed += OnReportChanged;
				// Undo history is cleared after wiring so the steps of loading the layout cannot
				// be undone by the user.
				ReportDesigner.UndoManager.Clear();
				if (UndoManager != null)
				{
					// Undo changes are routed to the Designer's own change handler, in addition to
					// the report's Changed event handled here.
					UndoManager.Changed += _designer.OnReportChanged;
				}
				((IARDesignerService)_designer).UpdateEUDToolBars();
			}

			public void DetachHost()
			{
				// Returns early when no host was attached, so calling it twice is harmless.
				if (_reportDesigner == null)
				{
					return;
				}

				if (UndoManager != null)
				{
					UndoManager.Changed  -= _designer.OnReportChanged;
				}

				if (_unsubscribeSelTab != null)
				{
					_unsubscribeSelTab();
					_unsubscribeSelTab = null;
				}

				if (_report != null)
				{
					_report.Changed  -= OnReportChanged;
					_report.LocateCredentials -= _designer.OnLocateCredentialsSection;
				}

				// Undoes AttachHost's subscriptions and services. The Properties menu command is
				// left registered, and the FindCommand check in AttachHost covers a later
				// reattach.
				_report = null;

				HostingServiceContainer.RemoveService(typeof(IReportFieldListProvider));

				HostingServiceContainer.RemoveService(typeof(IDesignerSerializationService));
				_reportDesigner = null;

			}

			public void NewReport(DesignerReportType reportType)
			{
				// Only section reports can be created; any other type throws ArgumentException
				// before a host is built.
				if (reportType != DesignerReportType.Section)
				{
					throw new ArgumentException("Specified report type not supported");
				}

				Activate(null);

				using (var transaction = _designer._host.CreateTransaction("New report"))
				{
					// Inside one host transaction the report is cleared and a template with a
					// Detail section plus page header and footer is built. The template is saved
					// to memory and loaded into the live report, so it arrives through the normal
					// layout loading path.
					ReportDesigner.ClearReport();
					var rpt = new SectionReport();
					rpt.Sections.Add(new GrapeCity.QuaveRen.SectionReportModel.Detail { Name = CommonResources.DefaultSectionReportDetailName });
					rpt.Sections.InsertPageHF();
					using (var ms = new MemoryStream())
					using (var writer = XmlWriter.Create(ms))
					{
						rpt.SaveLayout(ms);
						// The stream is rewound after saving, so the reader starts at the
						// beginning of the layout written just before.
						ms.Position = 0;
						using (var reader = XmlReader.Create(ms))
						{
							_designer.ARReport.LoadLayout(reader);
						}
					}
					transaction.Commit();
				}

				// Runs after the transaction commits, so the new report starts with no undo
				// history and no unsaved changes.
				ReportDesigner.UndoManager.Clear();
				_report.IsDirty = false;

			}

			public void Load(string fileName)
			{
				// The file is read by the loader while the host is created, then undo history is
				// cleared and the dirty flag reset.
				Activate(new EndUserDesignerLoader(fileName));
				ReportDesigner.UndoManager.Clear();
				_report.IsDirty = false;
			}

			public void Load(Stream stream)
			{
				// The stream is read into the report after activation; undo history and the dirty
				// flag are left as the load leaves them.
				Activate(null);
				_report.LoadLayout(stream);
			}

			public void Load(XmlReader reader, string docPath)
			{
				Load(reader, docPath, null);
			}

			public void Load(XmlReader reader, string docPath, string reportName)
			{
				// The display name is kept before activation, and null is passed by the
				// two-argument overload.
				_reportDisplayName = reportName;

				Activate(null);

				_report.LoadLayout(reader);
			}

			public void SaveReport(string fileName)
			{
				// The dirty state is read before saving, so the cached preview is invalidated only
				// when unsaved changes were written out.
				var isDirtyBefore = _report.IsDirty;

				_report.SaveLayout(fileName);

				if (isDirtyBefore) //InvalidateViewer
				{
					ReportDesignerMain.InvalidateViewer();
				}
			}

			public void SaveReport(Stream stream)
			{
				var isDirtyBefore = _report.IsDirty;

				_report.SaveLayout(stream);

				if (isDirtyBefore) //InvalidateViewer
				{
					ReportDesignerMain.InvalidateViewer();
				}
			}

			public void SaveReport(XmlWriter writer)
			{
				var isDirtyBefore = _report.IsDirty;

				_report.SaveLayout(writer);

				if (isDirtyBefore) //InvalidateViewer
				{
					ReportDesignerMain.InvalidateViewer();
				}
			}

			/// <summary>
			/// A deliberate no-op: section reports have no edit mode to leave.
			/// </summary>
			public void ExitEditModeImmediately()
			{
				// not supported by QuaveRen
			}


			#endregion
		}

		#endregion

		#endregion Methods (private)

		#region Properties (designer)
		#region Browsable(false)

		/// <summary>
		/// Gets or sets the active tab within the designer.
		/// </summary>
		[Browsable(false)]
		public DesignerTab ActiveTab
		{
			// Both accessors forward to _impl, and the setter is available only inside the
			// assembly.
			get { return _impl.ActiveTab; }
			internal set { _impl.ActiveTab = value; }
		}

		/// <summary>
		/// Occurs when Active tab is changed
		/// </summary>
		[Browsable(false)]
		public event EventHandler ActiveTabChanged
		{
			// Subscriptions are attached directly to the implementation's event, so _impl must
			// exist when handlers are added or removed.
			add { _impl.ActiveTabChanged += value; }
			remove { _impl.ActiveTabChanged -= value; }
		}

		#endregion
		#endregion Properties (designer)

		/// <summary>
		/// Hooks exposing private members and internal helpers so tests can reach them.
		/// </summary>
		[Browsable(false)]
		internal IReportDesignerImpl FOR_TEST_ONLY_ReportDesignerImpl => _impl;

		internal void FOR_TEST_ONLY_SetDesignerSettings(IDesignerSettings designerSettings)
		{
			// Swaps the settings that LockControls reads and writes.
			_designerSettings = designerSettings;
		}

		internal void UpdateToolbarsForTestsOnly()
		{
			ToolsHandler.UpdateToolBars();
		}

		/// <summary>
		/// Exposes the toolbar item enumeration used by the toolbar handler.
		/// </summary>
		internal static IEnumerable<ToolStripItem> GetItemsExposed(ToolStrip strip)
		{
			return ToolStripHandler.GetItems(strip);
		}

		/// <summary>
		/// Expose the shared zoom factors and their captions as kept by ZoomValues.
		/// </summary>
		internal static IList<float> ZoomValuesExposed => ZoomValues.Values;

		internal static IList<string> ZoomCaptionsExposed => ZoomValues.ValueStrings;

		internal void CreateHandleExposed()
		{
			// Force creation and destruction of the Windows handle without showing the control.
			CreateHandle();
		}
		internal void DestroyHandleExposed()
		{
			DestroyHandle();
		}

		#region Client

		/// <summary>
		/// Exposes the toolbar handler used by UpdateToolbarsForTestsOnly.
		/// </summary>
		internal ToolStripHandler ToolsHandlerExposed => ToolsHandler;
		#endregion

			}
	#endregion
}
