/*
 * Hosts a report designer's design view in a panel and shows a component tray with a splitter
 * under it only while non-visual components are present. The constructor builds the view, splitter
 * and tray, registers the view with the theme manager when the designer's package service offers
 * one, and subscribes to the host's component change service. An added component that is not a
 * control, report section, report, field, parameter or database command goes to the tray. The
 * first such component docks the tray at the bottom and attaches it together with the splitter. A
 * removal event that finds the tray empty detaches both again. Dispose unsubscribes the handlers
 * and releases the child controls.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	/// <summary>
	/// Summary description for DesignerTabPage.
	/// </summary>
	class DesignerTabPage : Panel
	{
		/// <summary>
		/// Comes from the designer host in the constructor and is cast without a null check, so the
		/// host must supply IComponentChangeService or subscribing throws; Dispose detaches from
		/// the same instance.
		/// </summary>
		IComponentChangeService _componentChangeService;

		#region Fields (5) 

		ReportDesigner _reportDesigner;
		ReportDesignerView _reportDesignerView;
		Splitter _splitter;
		ReportComponentTray _componentTray;

		/// <summary>
		/// True while the splitter and tray are children of this panel; ComponentAdd sets it on the
		/// first tray component and the removed handler clears it once the tray has no items.
		/// </summary>
		private bool _trayInitialized;
		#endregion Fields 

		internal GrapeCity.QuaveRen.Toolbar.ColorTheme ColorTheme
		{
			// Write-only, and the theme is passed only to the designer view, not to the tray or
			// splitter.
			set { _reportDesignerView.SetColorTheme(value); }
		}
		#region Constructors (1) 

		public DesignerTabPage(ReportDesigner reportDesigner)
		{
			_reportDesigner = reportDesigner;
			InitializeComponent();
			// add report designer view
			// add tray
			InitializeComponent2();
			// The view must already exist here because it is registered with the theme manager; a
			// designer without a package service or theme manager leaves the view unthemed.
			ThemeManager = _reportDesigner.PackageService?.ThemeManager;
			ThemeManager?.AddControl(_reportDesignerView);

			// Subscription comes after the tray is built because both handlers read or change
			// _componentTray.
			_componentChangeService = (IComponentChangeService)reportDesigner.Host.GetService(typeof(IComponentChangeService));
			_componentChangeService.ComponentAdded += new ComponentEventHandler(componentChangeService_ComponentAdded);
			_componentChangeService.ComponentRemoved += new ComponentEventHandler(componentChangeService_ComponentRemoved);
		}
		
		private IThemeManager ThemeManager { get; set; }

		#endregion Constructors 

		#region Properties (2) 
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// New delegate instances still detach the constructor's handlers, since delegates
				// with the same target and method compare equal.
				_componentChangeService.ComponentAdded -= new ComponentEventHandler(componentChangeService_ComponentAdded);
				_componentChangeService.ComponentRemoved -= new ComponentEventHandler(componentChangeService_ComponentRemoved);
				if (_reportDesignerView != null)
				{
					// Mirrors the constructor's AddControl, and runs before the view is disposed.
					ThemeManager?.RemoveControl(_reportDesignerView);
					_reportDesignerView.Dispose();
					_reportDesignerView = null;
				}
                if (_splitter != null)
                {
                    _splitter.Dispose();
                    _splitter = null;
                }
                if (_componentTray != null)
                {
                    _componentTray.Dispose();
                }
            }
			base.Dispose(disposing);
		}

		public ReportComponentTray Tray
		{
			get
			{
				return _componentTray;
			}
		}

		public ReportDesignerView ReportDesignerView
		{
			get
			{
				return _reportDesignerView;
			}
		}
		#endregion Properties 

		#region Methods (2) 

		// Private Methods (2) 
		private void InitializeComponent()
		{
			// 
			// DesignerTabPage
			// 
			this.Name = "DesignerTabPage";
			this.Size = new System.Drawing.Size(768, 472);
		}

		private void InitializeComponent2()
		{
			// All three controls are created here, but only the view is added to Controls; the
			// splitter and tray stay detached until ComponentAdd needs them.
			_reportDesignerView = new ReportDesignerView(_reportDesigner);
			_splitter = new Splitter();
			_componentTray = new ReportComponentTray(_reportDesigner);

			this.SuspendLayout();

			// 
			// _reportDesignerView
			// 
			_reportDesignerView.Size = new System.Drawing.Size(100, 100);
			// Fill docking lets the view take whatever space the bottom-docked splitter and tray
			// leave.
			_reportDesignerView.Dock = System.Windows.Forms.DockStyle.Fill;
			_reportDesignerView.DockPadding.Right = 2;


			// 
			// _splitter
			// 
			_splitter = new System.Windows.Forms.Splitter();
			_splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			_splitter.Height = 4;
			_splitter.TabIndex = 1;
			_splitter.BackColor = SystemColors.Control;

			// 
			// _componentTray
			// 
			_componentTray.AutoArrange = true;
			_componentTray.TabIndex = 2;
			// This Fill setting is temporary; ComponentAdd re-docks the tray to Bottom before
			// attaching it.
			_componentTray.Dock = DockStyle.Fill;

			// 
			// DesignerTabPage
			// 
			this.Name = "DesignerTabPage";
			this.Size = new System.Drawing.Size(768, 472);

			this.Controls.Add(_reportDesignerView);

			this.ResumeLayout();
		}

		/// <summary>
		/// Controls and report model items are filtered out, so only other non-visual components
		/// reach the tray.
		/// </summary>
		private void componentChangeService_ComponentAdded(object sender, ComponentEventArgs e)
		{
			// we don't want to add report stuff to the tray
			if (e.Component is Control ||
				e.Component is ARControl ||
				e.Component is Section ||
				e.Component is SectionReport ||
				e.Component is GrapeCity.QuaveRen.Data.Field ||
				e.Component is Parameter ||
				e.Component is System.Data.IDbCommand)
			{
				return;
			}

			ComponentAdd(e.Component);
		}

		/// <summary>
		/// Being internal, it can also be called directly, which skips the type filter in the added
		/// handler.
		/// </summary>
		internal void ComponentAdd(IComponent component)
		{
			if (!_trayInitialized)
			{
				this.SuspendLayout();
				_componentTray.Dock = DockStyle.Bottom;
				// On first display the tray is at least 80 pixels tall; a height already above
				// that is kept.
				int defaultHeight = 80;
				if (_componentTray.Height < defaultHeight)
				{
					_componentTray.Height = defaultHeight;
				}

				// The splitter is added before the tray. WinForms docks later-added controls
				// first, so the tray takes the bottom edge, the splitter sits just above it, and
				// the view fills the rest.
				this.Controls.Add(_splitter);
				this.Controls.Add(_componentTray);

				this.ResumeLayout();

				_trayInitialized = true;
			}
			_componentTray.AddComponent(component);
		}

		/// <summary>
		/// Skips the listed report model types. The tray and splitter are detached only when the
		/// tray already has zero items at the time of the event, and the flag is reset so the next
		/// ComponentAdd attaches them again.
		/// </summary>
		private void componentChangeService_ComponentRemoved(object sender, ComponentEventArgs e)
		{
			// report stuff is never in the tray
			if (e.Component is Control ||
				e.Component is ARControl ||
				e.Component is Section ||
				e.Component is SectionReport ||
				e.Component is GrapeCity.QuaveRen.Data.Field ||
				e.Component is Parameter)
			{
				return;
			}

			if (_componentTray.Items.Count == 0)
			{
				this.SuspendLayout();
				this.Controls.Remove(_componentTray);
				this.Controls.Remove(_splitter);
				this.ResumeLayout();

				_trayInitialized = false;
			}
		}
		#endregion Methods 
	}
}
