using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	/// <summary>
	/// This service is used to notify listeners whenever a component
	/// changed some of the properties that must be shown via an action UI.
	/// The ReportExplorer, OutlineView and other components of the designer
	/// UI use and listen to this service to make their UI smarter.
	/// </summary>
	public sealed class DesignerActionUIService
	{
		/// <summary>
		/// The constructor is internal, so code outside this assembly can only get an instance
		/// handed to it and cannot create its own.
		/// </summary>
		internal DesignerActionUIService()
		{
		}

		/// <summary>
		/// An event notification used to signify that a <see cref="IDesigner"/> has decided
		///  to hide an Action UI. This could be used, for example, to remove it from the OutlineView.
		/// </summary>
		public void HideUI(IComponent component)
		{
			OnUIStateChange(component, DesignerActionUIStateChangeType.Hide);
		}
		/// <summary>
		/// An event notification used to signify that a <see cref="IDesigner"/> has decided
		/// to show an Action UI. This could be used, for example, to add it to the OutlineView.
		/// </summary>
		public void ShowUI(IComponent component)
		{
			OnUIStateChange(component, DesignerActionUIStateChangeType.Show);
		}

		/// <summary>
		/// An event notification used to signify that a <see cref="IDesigner"/> has decided
		/// to show an Wizard UI. This could be used, for example, to add it to the OutlineView.
		/// </summary>
		[System.Obsolete]
		public void ShowWizardUI(IComponent component)
		{
			OnWizardUIStateChange(component, DesignerActionUIStateChangeType.Show);
		}

		/// <summary>
		/// An event notification used to notify listeners that the UI has changed (ex. SmartTag's text).
		/// This update might or might not change the visibility of the Action UI.
		/// </summary>
		public void RefreshUI(IComponent component)
		{
			// An unsited component gets no refresh at all, and a null component returns here
			// without ever reaching the listeners. Hide and Show have no such guard and pass the
			// component through as given.
			if((component == null) || (component.Site == null))
			{
				return;
			}

			OnUIStateChange(component, DesignerActionUIStateChangeType.Refresh);
		}
		public bool ShouldAutoShow(IComponent component)
		{
			// Always false for every component, including null. Nothing in this class shows UI on
			// its own; it only raises the events below.
			return false;
		}

		private DesignerActionUIStateChangeEventHandler designerActionUIChangeHandler;
		
		/// <summary>
		/// Event handler which is signaled when an <see cref="IDesigner"/> wants to hide or show a 
		/// DesignerActionUI. Registering for this event is an indication that the
		/// object is capable of showing the UI. 
		/// </summary>
		public event DesignerActionUIStateChangeEventHandler DesignerActionUIStateChange
		{
			// Plain delegate combine with no locking, so adding and removing handlers from more
			// than one thread at once can lose a subscription.
			add => designerActionUIChangeHandler += value;
			remove => designerActionUIChangeHandler -= value;
		}
		private DesignerActionUIStateChangeEventHandler wizardActionUIChangeHandler;

		/// <summary>
		/// Event handler which is signaled when an <see cref="IDesigner"/> wants to hide or show a
		/// DesignerActionUI. Registering for this event is an indication that the
		/// object is capable of showing the UI. 
		/// </summary>
		[System.Obsolete]
		public event DesignerActionUIStateChangeEventHandler WizardActionUIStateChange
		{
			add => wizardActionUIChangeHandler += value;
			remove => wizardActionUIChangeHandler -= value;
		}

		private void OnUIStateChange(IComponent component, DesignerActionUIStateChangeType stateChangeType)
		{
			// With no subscribers the notification is silently dropped, and no event args object
			// is created.
			if (designerActionUIChangeHandler != null)
				designerActionUIChangeHandler(this, new DesignerActionUIStateChangeEventArgs(component, stateChangeType));
		}

		private void OnWizardUIStateChange(IComponent component, DesignerActionUIStateChangeType stateChangeType)
		{
			// Wizard listeners always receive a single parameter, ChartWizardMode.Wizard, which
			// tells them apart from the plain Show raised by ShowUi.
			wizardActionUIChangeHandler?.Invoke(this, new DesignerActionUIStateChangeEventArgs(
				component, 
				stateChangeType, 
				new object[]{DvChartDesigner.ChartWizardMode.Wizard}));
		}
		/// <summary>
		/// Raises the regular action UI event rather than the wizard one, with caller-supplied
		/// parameters that may be null. The object-typed component skips the IComponent check used
		/// by the public methods.
		/// </summary>
		internal void ShowUi(object component, object[] parameters)
		{
			designerActionUIChangeHandler?.Invoke(this, new DesignerActionUIStateChangeEventArgs(
				component,
				DesignerActionUIStateChangeType.Show, 
				parameters));
		}
	}

	/// <summary>
	/// Event arguments for DesignerActions notifications
	/// </summary>
	public class DesignerActionUIStateChangeEventArgs : EventArgs
	{
		private readonly DesignerActionUIStateChangeType changeType;
		private readonly object relatedObject;

		/// <summary>
		/// Creates a new instance of DesignerActionUIStateChangeEventArgs
		/// </summary>
		/// <param name="relatedObject">The related object</param>
		/// <param name="changeType">The <see cref="DesignerActionUIStateChangeType"/> </param>
		public DesignerActionUIStateChangeEventArgs(object relatedObject, DesignerActionUIStateChangeType changeType)
		{
			this.changeType = changeType;
			this.relatedObject = relatedObject;
		}

		internal DesignerActionUIStateChangeEventArgs(object relatedObject, DesignerActionUIStateChangeType changeType, object[] parameters) : this(relatedObject, changeType) 
		{
			Parameters = parameters;
		}

		/// <summary>
		/// Null whenever the public two-argument constructor is used, so listeners must handle a
		/// missing array.
		/// </summary>
		internal object[] Parameters { get; set; }
	
		/// <summary>
		/// Gets the change type
		/// </summary>
		public DesignerActionUIStateChangeType ChangeType
		{
			get { return changeType;}
		}

		/// <summary>
		/// Gets the related object
		/// </summary>
		public object RelatedObject
		{
			get { return relatedObject;}
		}
	}
}
