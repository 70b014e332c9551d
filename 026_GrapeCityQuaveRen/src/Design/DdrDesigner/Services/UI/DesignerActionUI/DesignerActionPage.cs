using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;
using Container = System.ComponentModel.Container;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// Represents a panel for working with the SmartPanel control in the builder.
	/// </summary>
	[ToolboxItem( false )]
	public class DesignerActionPage : Panel, IPanelEx, IContextSelector
	{
		#region Private fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly Container _components;

		private readonly IServiceProvider _serviceProvider;

		/// <see cref="CoreUIService"/>
		private CoreUIService _coreUIService;

		/// <see cref="IsActive"/>
		private bool _isActive;

		/// <summary>
		/// A control for work with contextual help.
		/// </summary>
		private ControlRendering _controlRendering;

		#endregion // Private fields

		#region Constructor & Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignerActionPage"/> class.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		/// <param name="panelName">Name of panel to show in user interface.</param>
		public DesignerActionPage(IServiceProvider serviceProvider, string panelName = "")
		{
			_serviceProvider = serviceProvider;
			_components = new Container();
			// The container is created before InitializeComponent so designer-generated code can
			// add components to it.
			InitializeComponent();
			// The panel name is used only as the accessible name; the default is an empty name.
			AccessibleName = panelName;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if ( _components != null )
				{
					// The components container is the only thing disposed here; the help control
					// and the UI service are just released, because the page does not own them.
					_components.Dispose();
				}

				if ( _controlRendering != null )
				{
					_controlRendering = null;
				}

				if ( _coreUIService != null )
				{
					_coreUIService = null;
				}
			}

			base.Dispose( disposing );
		}

		#endregion // Constructor & Destructor

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Size = new Size( 216, 320 );
		}

		#endregion // Component Designer generated code

		#region IPanel Members

		/// <summary>
		/// Gets or sets a step wizard panel in which the current panel is used.
		/// </summary>
		/// <value>Panel's identifier.</value>
		public WizardStep Step { get; set; }

		/// <summary>
		/// Gets or sets whether panel is active, i.e. displayed and it's controls receiving events.
		/// </summary>
		public bool IsActive
		{
			get{ return _isActive; }

			set
			{
				// Assigning the current value does nothing, so OnIsActiveChanged runs only on a
				// real change.
				if ( _isActive == value )
				{
					return;
				}

				_isActive = value;
				OnIsActiveChanged();
			}
		}

		/// <summary>
		/// Gets called when <see cref="IsActive"/> is changed.
		/// </summary>
		protected virtual void OnIsActiveChanged()
		{ }
		#endregion IPanel Members

		#region Properties

		/// <summary>
		/// Gets components container.
		/// </summary>
		protected Container ComponentsToDispose
		{
			get { return _components; }
		}

		/// <summary>
		/// Gets service provider.
		/// </summary>
		protected IServiceProvider ServiceProvider
		{
			get { return _serviceProvider; }
		}

		/// <summary>
		/// Gets core UI service object and instantiates it if necessary, first.
		/// </summary>
		internal CoreUIService CoreUIService
		{
			// The service is looked up lazily once and cached; if the provider has no
			// CoreUIService, null is returned and the lookup is repeated on the next access.
			get { return _coreUIService ?? (_coreUIService = _serviceProvider.GetService( typeof(CoreUIService) ) as CoreUIService); }
		}

		/// <summary>
		/// Gets the control for work with contextual help.
		/// </summary>
		protected ControlRendering ControlRendering
		{
			// Created on first use with the page's service provider and then reused for the page's
			// lifetime.
			get { return _controlRendering ?? ( _controlRendering = new ControlRendering( ServiceProvider, null ) ); }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Creates wizard panel with designer action page contains controls on the special wizard panel.
		/// </summary>
		/// <param name="wizardGroup">Reference to the wizard group in which smart panel is to be processed.</param>
		/// <returns>New wizard panel with own ActionPage in window.</returns>
		public Control CreateSmartPanelControl( IWizardNavigator wizardGroup )
		{
			if ( wizardGroup == null )
			{
				// A null navigator is rejected; a navigator that is not a WizardGroup yields a
				// panel with a null WizardGroup rather than an error.
				throw new ArgumentNullException( nameof( wizardGroup ) );
			}

			return new SmartPanelControl( _serviceProvider ){ WizardGroup = wizardGroup as WizardGroup, Style = SmartPanelStyle.DocumentView };
		}

		/// <summary>
		/// Gets user context for contextual help.
		/// </summary>
		/// <value>The current context identifier.</value>
		public virtual Guid UserContext => CommandConstants.ChartUIContext;

		#endregion // Methods

		/// <summary>
		/// Creates a control that contains a special editor for <see cref="Action" />.
		/// </summary>
		/// <param name="reportItem">Report item to which special editor will be connected.</param>
		/// <param name="action">Action for editor.</param>
		/// <returns>A <see cref="ActionEditor" /> control.</returns>
		public Control CreateActionEditor( ReportItem reportItem, Action action )
		{
			if ( reportItem == null )
			{
				// Without a report item there is no site to bind to, so no editor is created and
				// callers must handle null.
				return null;
			}
			// The editor is bound to the report item's site and edits the action through a wrapper
			// tied to that item.
			return new ActionEditor( reportItem.Site, new DesignAction( reportItem, action ) );
		}

		/// <summary>
		/// Creates a control for tracking the name of the given report item.
		/// </summary>
		/// <param name="reportItem">The report item to track.</param>
		/// <returns>A <see cref="ReportItemNameEditor"/> control.</returns>
		public Control CreateReportItemNameEditor( ReportItem reportItem )
		{
			// A null report item gives no editor, as in CreateActionEditor.
			return reportItem == null ? null : new ReportItemNameEditor( reportItem.Site, reportItem );
		}
	}
}
