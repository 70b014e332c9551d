/*
 * Represents one step of a wizard, tying a page to the navigator that owns it and optionally to a
 * nested child navigator. The main constructor rejects a null group or page and registers the step
 * on its page. A change to IsActive is pushed to the page before IsActiveChanged fires, and
 * Visible raises OnVisibleChanged only when the value actually changes. Disposing the step
 * disposes its page and then any child navigator.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls.PropertiesControl;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// Step of a wizard group.
	/// </summary>
	public sealed class WizardStep : IDisposable
	{
		private readonly IWizardNavigator _wizardGroup;
		private readonly DesignerActionPage _page;
		private readonly IWizardNavigator _childWizard;
		private bool _isActive;

		
		

		/// <summary>
		/// The shorter constructors route to the six-argument one, using the title as the name when
		/// no name is given and null for a missing child navigator or image.
		/// </summary>
		public WizardStep( IWizardNavigator wizardGroup, DesignerActionPage page, string title )
			: this( wizardGroup, page, title, title, null, null )
		{
		}

		public WizardStep( IWizardNavigator wizardGroup, DesignerActionPage page, string title, IWizardNavigator childWizard )
			: this( wizardGroup, page, title, childWizard, null )
		{
		}

		public WizardStep( IWizardNavigator wizardGroup, DesignerActionPage page, string title, System.Drawing.Image image )
			: this( wizardGroup, page, title, title, null, image )
		{
		}

		public WizardStep( IWizardNavigator wizardGroup, DesignerActionPage page, string title, string name, System.Drawing.Image image )
			: this( wizardGroup, page, title, name, null, image )
		{
		}

		private bool _visible = true;
		public WizardStep( IWizardNavigator wizardGroup, DesignerActionPage page, string title, string name, IWizardNavigator childWizard, System.Drawing.Image image )
		{
			if( wizardGroup == null )
				throw new ArgumentNullException( "wizardGroup" );

			if( page == null )
				throw new ArgumentNullException( "page" );

			_wizardGroup = wizardGroup;
			_page = page;
			_page.Step = this;
			this.Title = title;
			this.Name = name;
			// Set directly rather than through IsActive, so construction neither updates the page
			// nor raises IsActiveChanged.
			_isActive = false;
			_childWizard = childWizard;
			this.Image = image;
		}

		public WizardStep( IWizardNavigator wizardGroup, DesignerActionPage page, string title, IWizardNavigator childWizard, System.Drawing.Image image )
			: this( wizardGroup, page, title, title, childWizard, image )
		{

		}

		public static IWizardNavigator CreateaWizardNavigator( WizardStep parentStep, DesignerActionPage alwaysVisiblePage, IServiceProvider serviceProvider )
		{
			// Returns a new WizardGroup built from the given parent step, always-visible page and
			// service provider.
			return new WizardGroup( parentStep, alwaysVisiblePage, serviceProvider );
		}

		public IWizardNavigator Group
		{
			get { return _wizardGroup; }
		}

		public DesignerActionPage Page
		{
			get { return _page; }
		}

		public string Title
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public Image Image
		{
			get;
			set;
		}

		public bool Visible
		{
			get { return _visible; }
			set
			{
				if( _visible == value ) return;
				_visible = value;
				if( OnVisibleChanged != null )
					OnVisibleChanged( this, EventArgs.Empty );
			}
		}

		public event EventHandler OnVisibleChanged;

		public IWizardNavigator ChildWizard
		{
			get { return _childWizard; }
		}

		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				// Returning early on an equal value keeps the page update and IsActiveChanged from
				// running when nothing changes.
				if( value == _isActive )
					return;

				_isActive = value;
				OnIsActiveChanged();
			}
		}

		public event EventHandler IsActiveChanged;
		/// <summary>
		/// Being internal, this can be called within the assembly to push the current state to the
		/// page again and re-raise the event without a value change.
		/// </summary>
		internal void OnIsActiveChanged()
		{
			{
				var page = Page;
				if( page != null )
					page.IsActive = IsActive;
			}

			if( IsActiveChanged != null )
				IsActiveChanged( this, EventArgs.Empty );
		}

		#region IDisposable Members

		/// <summary>
		/// Disposal cascades to the page and the child navigator; the boolean overload does nothing
		/// when passed false.
		/// </summary>
		public void Dispose()
		{
			this.Dispose( true );
		}


		/// <summary>
		/// WizardStep disposal method.
		/// </summary>
		/// <param name="isDisposing">true if disposing.</param>
		internal void Dispose( bool isDisposing )
		{
			if( isDisposing )
			{
				{
					var page = Page;
					if( page != null )
						page.Dispose();
				}

				if( this.ChildWizard != null )
					this.ChildWizard.Dispose();
			}
		}

		#endregion
	}
}
