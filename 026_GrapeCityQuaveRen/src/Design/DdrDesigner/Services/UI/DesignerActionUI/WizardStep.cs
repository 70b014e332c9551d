/*
 * Binds one wizard page to its navigator, together with a title, a list name, an image and an
 * optional child wizard. The constructor links the page back to its step. The Visible and IsActive
 * setters raise their events only when the value changes, and IsActive is also passed on to the
 * page. Disposing a step disposes its page and any child wizard.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	public sealed class WizardStep : IDisposable
	{
		#region Fields (4) 
		private readonly IWizardNavigator _wizardGroup;
		private readonly DesignerActionPage _page;
		private readonly IWizardNavigator _childWizard;
		private bool _isActive;

		/// <summary>
		/// Overloads without a name use the title as the name; those without an image or a child
		/// wizard pass null.
		/// </summary>
		public WizardStep(IWizardNavigator wizardGroup, DesignerActionPage page, string title)
			: this(wizardGroup, page, title, title, null, null) { }
		public WizardStep(IWizardNavigator wizardGroup, DesignerActionPage page, string title, IWizardNavigator childWizard)
			: this(wizardGroup, page, title, childWizard, null) { }
		public WizardStep(IWizardNavigator wizardGroup, DesignerActionPage page, string title, Image image)
			: this(wizardGroup, page, title, title, null, image) { }
		public WizardStep(IWizardNavigator wizardGroup, DesignerActionPage page, string title, string name, Image image)
			: this(wizardGroup, page, title, name, null, image) { }

		private bool _visible = true;
		/// <summary>
		/// Both the navigator and the page are required; the page's Step is pointed at this step
		/// before the other fields are set.
		/// </summary>
		public WizardStep(IWizardNavigator wizardGroup, DesignerActionPage page, string title, string name, IWizardNavigator childWizard, Image image)
		{
			if (wizardGroup == null)
			{
				throw new ArgumentNullException("wizardGroup");
			}
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}
			_wizardGroup = wizardGroup;
			_page = page;
			_page.Step = this;
			Title = title;
			Name = name;
			_isActive = false;
			_childWizard = childWizard;
			Image = image;
		}

		public WizardStep(IWizardNavigator wizardGroup, DesignerActionPage page, string title, IWizardNavigator childWizard, Image image)
			: this(wizardGroup, page, title, title, childWizard, image)
		{ 
		
		}
		#endregion Fields  

		#region WizardGroup

		/// <summary>
		/// Builds a WizardGroup and returns it through the IWizardNavigator interface.
		/// </summary>
		public static IWizardNavigator CreateaWizardNavigator(WizardStep parentStep, DesignerActionPage alwaysVisiblePage, IServiceProvider serviceProvider)
		{
			return new WizardGroup(parentStep, alwaysVisiblePage, serviceProvider);
		}
		#endregion WizardGroup

		#region Properties (7)

		public IWizardNavigator Group
		{
			get
			{
				return _wizardGroup;
			}
		}

		public DesignerActionPage Page
		{
			get
			{
				return _page;
			}
		}

		public string Title
		{
			get; set;
		}

		public string Name
		{
			get; set;
		}

		public Image Image
		{
			get; set;
		}

		/// <summary>
		/// SmartPanelControl leaves hidden steps out of its list, and its handler adds or removes
		/// the list item when this value changes.
		/// </summary>
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible == value)
					return;
				_visible = value;
				if (OnVisibleChanged != null)
					OnVisibleChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler OnVisibleChanged;

		public IWizardNavigator ChildWizard
		{
			get
			{
				return _childWizard;
			}
		}

		public bool IsActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				if (value == _isActive)
				{
					return;
				}
				_isActive = value;
				OnIsActiveChanged();
			}
		}

		public event EventHandler IsActiveChanged;

		/// <summary>
		/// The page's IsActive is updated before IsActiveChanged subscribers run, so they see the
		/// page and the step in agreement.
		/// </summary>
		internal void OnIsActiveChanged()
		{
			if (Page != null)
			{
				Page.IsActive = IsActive;
			}
			if (IsActiveChanged != null)
			{
				IsActiveChanged(this, EventArgs.Empty);
			}
		}
		#endregion Properties 

		#region Methods (2) 
		#region IDisposable Interface


		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Disposes the page and then any child wizard.
		/// </summary>
		internal void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				if (Page != null)
				{
					Page.Dispose();
				}

				if (ChildWizard != null)
				{
					ChildWizard.Dispose();
				}
			}
		}
		#endregion
		#endregion Methods 
	}
}
