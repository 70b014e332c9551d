using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.PageReportModel;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	/// <summary>
	/// Transfer events detected in the host designer environment to the core
	/// report designer environment.
	/// </summary>
	public sealed class CoreNotificationService : IDisposable
	{
		#region fields
		/// <summary>
		/// A single reentrancy guard shared by most relays. While one relay runs, any other guarded
		/// notification is dropped, not queued.
		/// </summary>
		private bool raisedEvent;
		/// <summary>
		/// Holds the components whose ComponentChanged relay is in progress. A nested change for
		/// the same component is ignored, so handlers that touch computed properties do not
		/// recurse.
		/// </summary>
		private readonly Stack componentsBeingChanged;
		private readonly IDesignerHost host;
		private readonly IComponentChangeService componentChangeService;
		private readonly IDocData docData;
		private readonly ICoreSelectionTrackService selectionService;
		private readonly DesignerActionUIService designerActionUIService;
		private readonly ICommandsStatusService _commandsStatus;
		private bool isDisposed;
		private IComponent designerActionSelection;
		internal ComponentChangedEventArgs EmptyComponentChangedEventArgs = new ComponentChangedEventArgs(null, null, null, null);
		#endregion
		#region c'tor.
		/// <summary>
		/// Standard constructor.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		public CoreNotificationService(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			// Grab services from the host manager
			host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost ?? throw new ArgumentOutOfRangeException("serviceProvider", "Invalid or uninitialized designer host");
			componentChangeService = serviceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService ?? throw new ArgumentOutOfRangeException("serviceProvider", "Failed to obtain IComponentChangeService");
			docData = serviceProvider.GetService(typeof(IDocData)) as IDocData ?? throw new ArgumentOutOfRangeException("serviceProvider", "Failed to obtain IDocData");
			selectionService = serviceProvider.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService ?? throw new ArgumentOutOfRangeException("serviceProvider", "Failed to obtain ICoreSelectionTrackService");
			// These two services are optional and may be null. Every use checks for null first.
			designerActionUIService = serviceProvider.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
			_commandsStatus = (ICommandsStatusService)serviceProvider.GetService(typeof(ICommandsStatusService));

			// Protect against concurrent computed properties
			componentsBeingChanged = new Stack();

			// Cilent events.
			AttachEvents();
		}
		#endregion
		#region public events
		/// <summary>
		/// Raised when document data is changed.
		/// </summary>
		public event EventHandler DataChanged;
		/// <summary>
		/// Raised after the document modification check-out occured.
		/// </summary>
		public event EventHandler Modifying;
		/// <summary>
		/// Raised when document loading is completed
		/// </summary>
		public event EventHandler LoadCompleted;
		/// <summary>
		/// Raised when report is loaded (after LoadCompleted).
		/// </summary>
		public event EventHandler ReportLoaded;
		/// <summary>
		/// Raised before document saving will start
		/// </summary>
		public event EventHandler Saving;
		/// <summary>
		/// Raised after document is saved succesfully
		/// </summary>
		public event EventHandler Saved;
		/// <summary>
		/// Raised when components collection in document is changed
		/// </summary>
		public event ComponentChangedEventHandler ComponentsChanged;
		/// <summary>
		/// Raised when a component property is changed
		/// </summary>
		public event ComponentChangedEventHandler ComponentChanged;
		/// <summary>
		/// Raised when a component property is being changed
		/// </summary>
		public event ComponentChangingEventHandler ComponentChanging;
		/// <summary>
		/// Raised when a name of component in document is changed
		/// </summary>
		public event ComponentRenameEventHandler ComponentRename;
		/// <summary>
		/// Raised when a new component is added to document
		/// </summary>
		public event ComponentEventHandler ComponentAdded;
		/// <summary>
		/// Raised when a component is removed from document
		/// </summary>
		public event ComponentEventHandler ComponentRemoved;
		/// <summary>
		/// Raised when the user changes the scale.
		/// </summary>
		public event EventHandler ScaleChanging;
		/// <summary>
		/// Raised after the user changes the scale.
		/// </summary>
		public event EventHandler ScaleChanged;
		/// <summary>
		/// Raised when selected document component is changed
		/// </summary>
		public event EventHandler SelectionChanged;
		/// <summary>
		/// Raised when another component is selected for Designer Actions
		/// </summary>
		internal event EventHandler DesignerActionSelectionChanged;
		#endregion
		#region public notification methods
		/// <summary>
		/// Raises a report loaded event.
		/// </summary>
		internal void OnReportLoaded()
		{
			// Protect against reentrancy.
			raisedEvent = true;
			// The guard is set without checking it first, so this refresh runs even inside another
			// relay. ComponentChanged is raised with the root component and no member so that
			// listeners refresh.
			try
			{
				// Call this to pickup a refresh for the pro indicator.
				if (ComponentChanged != null)
					ComponentChanged(this, new ComponentChangedEventArgs(host.RootComponent, null, null, null));
			}
			finally
			{
				raisedEvent = false;
			}

			// ReportLoaded fires after the guard is cleared, so its handlers can raise further
			// notifications.
			EventHandler eventHandler = ReportLoaded;
			if (eventHandler != null) eventHandler(this, EventArgs.Empty);
		}
		/// <summary>
		/// Raises a component added event.
		/// </summary>
		/// <param name="component">The component that was added.</param>
		internal void OnComponentAdded(IComponent sender, ReportItem component)
		{
			// RaiseComponentEvent also raises ComponentsChanged afterwards, unless the guard
			// dropped the call.
			RaiseComponentEvent(ComponentAdded, sender, new ComponentEventArgs(component));
		}
		/// <summary>
		/// Raises a component removed event.
		/// </summary>
		/// <param name="component">The component that was added.</param>
		internal void OnComponentRemoved(IComponent sender, ReportItem component)
		{
			RaiseComponentEvent(ComponentRemoved, sender, new ComponentEventArgs(component));
		}
		/// <summary>
		/// Raises the ComponentsChanged event.
		/// </summary>
		internal void OnComponentsChanged(object sender, ComponentChangedEventArgs args)
		{
			// Dropped when another relay is running. The caller gets no sign of this.
			if (raisedEvent)
				return;

			raisedEvent = true;
			try
			{
				if (ComponentsChanged != null)
				{
					ComponentsChanged(sender, args);
				}
			}
			finally
			{
				raisedEvent = false;
			}
		}
		/// <summary>
		/// Raises the ScaleChanging event.
		/// </summary>
		internal void OnScaleChanging(object sender)
		{
			if (raisedEvent)
				return;

			raisedEvent = true;
			try
			{
				if (ScaleChanging != null)
				{
					ScaleChanging(sender, EventArgs.Empty);
				}
			}
			finally
			{
				raisedEvent = false;
			}
		}

		/// <summary>
		/// Raises the ScaleChanged event.
		/// </summary>
		internal void OnScaleChanged(object sender)
		{
			if (raisedEvent)
				return;

			raisedEvent = true;
			try
			{
				if (ScaleChanged != null)
				{
					ScaleChanged(sender, EventArgs.Empty);
				}

				// Commands are invalidated after the ScaleChanged handlers run, so their status
				// reflects the new scale.
				_commandsStatus?.InvalidateCommandsState();
			}
			finally
			{
				raisedEvent = false;
			}
		}

		/// <summary>
		/// forces all clients to perform a sync of the document
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		internal void ForceOnComponentsChanged(object sender, ComponentChangedEventArgs args)
		{
			// This ignores the guard and does not set it. It fires even during another relay, and
			// its handlers can raise nested notifications.
			if (ComponentsChanged != null)
			{
				ComponentsChanged(sender, args);
			}
		}
		/// <summary>
		/// Raises component changed notification
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="component">component, which was changed</param>
		/// <param name="member">member</param>
		/// <param name="oldValue">old value</param>
		/// <param name="newValue">new value</param>
		internal void OnComponentChanged(object sender, object component, MemberDescriptor member, object oldValue, object newValue)
		{
			if (raisedEvent)
				return;

			raisedEvent = true;
			try
			{
				ComponentChangedEventHandler eventHandlerComponentChanged = ComponentChanged;
				if (eventHandlerComponentChanged != null)
				{
					eventHandlerComponentChanged(sender, new ComponentChangedEventArgs(component, member, oldValue, newValue));
				}
			}
			finally
			{
				raisedEvent = false;
			}
		}

		/// <summary>
		/// Raises component rename notification
		/// </summary>
		/// <param name="component">component</param>
		/// <param name="oldName">old name</param>
		/// <param name="newName">new name</param>
		internal void OnComponentRename(object component, string oldName, string newName)
		{
			// The guard is checked but not set here, so rename handlers may still raise other
			// notifications.
			if (raisedEvent)
				return;

			ComponentRenameEventHandler eventHandlerRename = ComponentRename;
			if (eventHandlerRename != null)
			{
				eventHandlerRename(this, new ComponentRenameEventArgs(component, oldName, newName));
			}
		}

		/// <summary>
		/// Raises component rename notification
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event argumenst</param>
		internal void OnComponentChanging(object sender, ComponentChangingEventArgs e)
		{
			if (raisedEvent)
				return;

			raisedEvent = true;

			try
			{
				ComponentChangingEventHandler eventHandlerChanging = ComponentChanging;
				if (eventHandlerChanging != null)
				{
					eventHandlerChanging(sender, e);
				}
			}
			finally
			{
				raisedEvent = false;
			}
		}

		/// <summary>
		/// Updated the selection logically, raising the logical
		/// seleciton change events.
		/// </summary>
		/// <param name="newSelection">new selection object</param>
		internal void SetLogicalSelection(object newSelection)
		{
			selectionService.LogicalSelection = newSelection;
		}

		/// <summary>
		/// Guarded like the other relays. A call made from inside a selection change is dropped,
		/// because SelectionChangedHandler already holds the guard.
		/// </summary>
		internal void OnDesignerActionSelectionChanged(object sender, IComponent newSelection)
		{
			if (raisedEvent)
				return;

			raisedEvent = true;
			try
			{
				UpdateDesignerActionsUI(newSelection);
			}
			finally
			{
				raisedEvent = false;
			}
		}

		/// <summary>
		/// event arguments for report schema events
		/// </summary>
		public class DataSchemaEventArgs : EventArgs
		{
			private readonly object schemaElement;

			/// <summary>
			/// creates new instance of event arguments type
			/// </summary>
			/// <param name="schemaElement"></param>
			public DataSchemaEventArgs(object schemaElement)
			{
				this.schemaElement = schemaElement;
			}

			/// <summary>
			/// data element associated with called event
			/// </summary>
			public object DataSchementElement
			{
				get { return schemaElement; }
			}
		}

		/// <summary>
		/// delegate for report schema events
		/// </summary>
		/// <param name="sender">the object which raised the event</param>
		/// <param name="e">Data shema event parameters</param>
		public delegate void DataSchemaEventHandler(object sender, DataSchemaEventArgs e);

		/// <summary>
		/// Raised when selected schema element is changed
		/// </summary>
		public event DataSchemaEventHandler ElementSelected;

		internal void OnDataSchemaElementSelected(object sender, object element)
		{
			RaiseSchemaEvent(ElementSelected, sender, element);
		}

		#endregion
		#region private event firing methods.
		/// <summary>
		/// Raises the specified event.
		/// </summary>
		private void RaiseSchemaEvent(DataSchemaEventHandler handler, object sender, object element)
		{
			if (raisedEvent)
				return;

			raisedEvent = true;
			try
			{
				// A null sender is replaced by this service.
				if (handler != null) handler(sender ?? this, new DataSchemaEventArgs(element));
			}
			finally
			{
				raisedEvent = false;
			}
		}

		/// <summary>
		/// Raises the specified event.
		/// </summary>
		private void RaiseEvent(EventHandler eventHandler, object sender, EventArgs e)
		{
			if (raisedEvent)
				return;

			raisedEvent = true;
			try
			{
				if (eventHandler != null) eventHandler(sender ?? this, e);
			}
			finally
			{
				raisedEvent = false;
			}
		}

		/// <summary>
		/// Raises component notification event.
		/// </summary>
		private void RaiseComponentEvent(ComponentEventHandler handler, object sender, ComponentEventArgs e)
		{
			if (raisedEvent)
				return;

			raisedEvent = true;
			try
			{
				// Handlers run under the guard. The follow-up ComponentsChanged below runs only
				// after the guard is cleared, or it would be dropped.
				if (handler != null) handler(sender, e);
			}
			finally
			{
				raisedEvent = false;
			}

			// raise a ComponentsChanged event for the component as well
			OnComponentsChanged(sender, new ComponentChangedEventArgs(e.Component, null, null, null));
		}

		/// <summary>
		/// Raises the specified event.
		/// </summary>
		private void RaiseEvent(EventHandler eventHandler, EventArgs e)
		{
			RaiseEvent(eventHandler, this, e);
		}
		#endregion private event firing methods.
		#region IDisposable Members
		/// <summary>
		/// Releases the client event handlers.
		/// </summary>
		public void Dispose()
		{
			// Repeated calls do nothing, so handlers are detached only once.
			if (isDisposed)
				return;

			DetachEvents();
			isDisposed = true;
		}
		#endregion
		#region private event handlers
		/// <summary>
		/// Subscribe to the events for this service.
		/// </summary>
		private void AttachEvents()
		{

			// Host service events.
			componentChangeService.ComponentChanging += ComponentChangingHandler;
			componentChangeService.ComponentChanged += ComponentChangedHandler;
			componentChangeService.ComponentAdded += ComponentAddedHandler;
			componentChangeService.ComponentRemoved += ComponentRemovedHandler;
			componentChangeService.ComponentRename += ComponentRenameHandler;

			// Document events
			docData.DataChanged += DataChangedHandler;
			docData.LoadCompleted += DocDataLoadCompletedHandler;
			docData.Saving += SavingHandler;
			docData.Saved += SavedHandler;
			docData.Modifying += DataModifyingHandler;

			// Selction service events
			selectionService.SelectionChanged += SelectionChangedHandler;
		}
		/// <summary>
		/// UnSubscribe the service events.
		/// </summary>
		private void DetachEvents()
		{

			// Host service events.
			componentChangeService.ComponentChanging -= ComponentChangingHandler;
			componentChangeService.ComponentChanged -= ComponentChangedHandler;
			componentChangeService.ComponentAdded -= ComponentAddedHandler;
			componentChangeService.ComponentRemoved -= ComponentRemovedHandler;
			componentChangeService.ComponentRename -= ComponentRenameHandler;

			// Document events
			docData.DataChanged -= DataChangedHandler;
			docData.LoadCompleted -= DocDataLoadCompletedHandler;
			docData.Modifying -= DataModifyingHandler;
			docData.Saving -= SavingHandler;
			docData.Saved -= SavedHandler;

			// Selction service events
			selectionService.SelectionChanged -= SelectionChangedHandler;
		}

		private void UpdateDesignerActionsUI(IComponent newSelection)
		{
			//Raise this low-level event first - in case someone wants to cancel UI
			EventHandler handler = DesignerActionSelectionChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);

			if (designerActionUIService == null)
				return;

			//Update designer actions UI panels...
			if (designerActionSelection != newSelection)
			{
				// Hide panel for previous component.
				designerActionUIService.HideUI(designerActionSelection);
				designerActionSelection = newSelection;
			}

			// ShouldAutoShow is checked even when the selection did not change, so the panel for
			// the same component can be shown again.
			if (!designerActionUIService.ShouldAutoShow(designerActionSelection))
				return;

			designerActionUIService.ShowUI(designerActionSelection);
		}

		private void UpdateDesignerActionsUI()
		{
			if (selectionService == null)
				return;

			// A primary selection that is not an IComponent is passed on as null.
			IComponent newSelection = selectionService.PrimarySelection as IComponent;
			UpdateDesignerActionsUI(newSelection);
		}

		private void ComponentChangingHandler(object sender, ComponentChangingEventArgs e)
		{
			// The guard is checked but not set. The matching ComponentChanged relay takes care of
			// suppression.
			if (raisedEvent)
				return;

			ComponentChangingEventHandler changingHandler = ComponentChanging;
			if (changingHandler != null)
			{
				changingHandler(sender, e);//always called before ComponentChanged, so no raisedEvent updates are required
			}
		}

		private void ComponentChangedHandler(object sender, ComponentChangedEventArgs e)
		{
			if (raisedEvent)
				return;

			// Events with no component are dropped before the per-component guard.
			object component = e?.Component;

			if (component == null)
				return;

			if (componentsBeingChanged.Contains(component))
				return;

			componentsBeingChanged.Push(component);
			try
			{
				ComponentChangedEventHandler handlerComponentChanged = ComponentChanged;
				if (handlerComponentChanged != null)
				{
					// Handlers see this service as sender. The original sender is kept only for
					// the ComponentsChanged call below.
					handlerComponentChanged(this, e);
				}
				if (designerActionUIService != null)
				{
					designerActionUIService.RefreshUI(e.Component as IComponent);
				}
			}
			finally
			{
				componentsBeingChanged.Pop();
			}

			// Raised after the component is popped, so a ComponentsChanged handler may change the
			// same component again.
			OnComponentsChanged(sender, e);
		}

		private void ComponentRenameHandler(object sender, ComponentRenameEventArgs e)
		{
			if (raisedEvent)
				return;

			ComponentRenameEventHandler handlerRename = ComponentRename;
			if (handlerRename != null)
			{
				handlerRename(this, e);
			}
		}

		private void ComponentAddedHandler(object sender, ComponentEventArgs ce)
		{
			RaiseComponentEvent(ComponentAdded, sender, ce);
		}

		private void ComponentRemovedHandler(object sender, ComponentEventArgs ce)
		{
			RaiseComponentEvent(ComponentRemoved, sender, ce);
		}

		/// <summary>
		/// Data changes are forwarded even while the guard is set.
		/// </summary>
		private void DataChangedHandler(object sender, EventArgs e)
		{
			EventHandler handlerDataChanged = DataChanged;
			if (handlerDataChanged != null)
			{
				handlerDataChanged(sender, e);
			}
		}

		private void DocDataLoadCompletedHandler(object sender, EventArgs e)
		{
			if (raisedEvent)
				return;

			RaiseEvent(LoadCompleted, EventArgs.Empty);
		}

		private void SavingHandler(object sender, EventArgs e)
		{
			RaiseEvent(Saving, e);
		}

		private void SavedHandler(object sender, EventArgs e)
		{
			RaiseEvent(Saved, e);
		}

		private void DataModifyingHandler(object sender, EventArgs e)
		{
			RaiseEvent(Modifying, e);
		}

		private void SelectionChangedHandler(object sender, EventArgs e)
		{
			// Designer-action panels are updated before clients hear of the change. Both run under
			// the guard, so nested selection relays are dropped.
			if (raisedEvent)
				return;

			raisedEvent = true;
			try
			{
				// Manage designed action panels.
				UpdateDesignerActionsUI();
				// Inform our clients.
				EventHandler handlerSelectionChanged = SelectionChanged;
				if (handlerSelectionChanged != null)
				{
					handlerSelectionChanged(sender, e);
				}
			}
			finally
			{
				raisedEvent = false;
			}
		}
		#endregion
	}
}
