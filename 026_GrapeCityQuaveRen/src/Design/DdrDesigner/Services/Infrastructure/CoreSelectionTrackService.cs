/*
 * Puts a one-object "logical selection" on top of the host's ISelectionService. While
 * LogicalSelection is non-null, PrimarySelection, GetComponentSelected, GetSelectedComponents and
 * SelectionCount report only that object; otherwise they pass through to the host. Initialize must
 * run before any other member, because it resolves the host service and subscribes to its events;
 * Dispose unsubscribes. Host selection events are re-raised to this class's subscribers. Setting
 * components, or calling SynchronizeLogicalSelection, clears the logical selection so queries fall
 * back to the host.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal sealed class CoreSelectionTrackService : ICoreSelectionTrackService, ISelectionService, IDisposable
	{
		#region fields
		private IServiceProvider _serviceProvider;
		private ISelectionService _selectionService;
		private ITrackSelectionService trackSelection;
		/// <summary>
		/// When non-null, this object overrides the host selection in every query below.
		/// </summary>
		private object _logicalSelection;
		private bool _isDisposed;
		#endregion

		public CoreSelectionTrackService()
		{

		}

		#region ICoreSelectionTrackService Members
		public void Initialize(IServiceProvider serviceProvider)
		{
			if(serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");

			_serviceProvider = serviceProvider;
			_selectionService = _serviceProvider.GetService(typeof (ISelectionService)) as ISelectionService;
			if(_selectionService == null)
				throw new InvalidOperationException("Failed to obtain ISelectionService");
			AttachEvents();
		}

		/// <summary>
		/// The service is looked up on first use and cached. A failed lookup is not cached, so the
		/// lookup and the trace warning repeat on each access.
		/// </summary>
		private ITrackSelectionService TrackSelectionService
		{
			get
			{
				if(trackSelection == null)
				{
					trackSelection = _serviceProvider.GetService(typeof (ITrackSelectionService)) as ITrackSelectionService;
					if(trackSelection == null)
						Trace.TraceWarning(
							"Failed to obtain ITrackSelectionService: assuming that host environment doesn't support it");
				}
				return trackSelection;
			}
		}

		#endregion

		#region event wiring

		private void AttachEvents()
		{
			_selectionService.SelectionChanged += SelectionChangedHandler;
			_selectionService.SelectionChanging += SelectionChangingHandler;
		}

		private void DetachEvents()
		{
			_selectionService.SelectionChanged -= SelectionChangedHandler;
			_selectionService.SelectionChanging -= SelectionChangingHandler;
		}
		private void SelectionChangedHandler(object sender, EventArgs e)
		{
			// The tracking service is told first. When it is absent, only the event is re-raised.
			if(TrackSelectionService != null)
				TrackSelectionService.OnSelectChange();
			// Re-raised with the host's sender, not this instance.
			if(SelectionChanged != null)
				SelectionChanged(sender, e);
		}

		private void SelectionChangingHandler(object sender, EventArgs e)
		{
			if(SelectionChanging != null)
				SelectionChanging(sender, e);
		}

		#endregion

		#region ISelectionService Members
		public object PrimarySelection
		{
			get { return _logicalSelection ?? _selectionService.PrimarySelection; }
		}

		public bool GetComponentSelected(object component)
		{
			if(component == null)
				return false;

			if (_logicalSelection == null)
				return _selectionService.GetComponentSelected(component);
			else
				return _logicalSelection == component ? true : false;
		}

		public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
		{
			// Cleared first, so queries made after the call reflect the host's new selection.
			_logicalSelection = null;
			_selectionService.SetSelectedComponents(components, selectionType);
		}

		public void SetSelectedComponents(ICollection components)
		{
			_logicalSelection = null;
			_selectionService.SetSelectedComponents(components);
		}

		public ICollection GetSelectedComponents()
		{
			if (_logicalSelection == null)
				return _selectionService.GetSelectedComponents();
		    // With logical selection X, this returns the one-element collection {X}, matching
		    // SelectionCount 1.
		    ICollection rv = new object[] { _logicalSelection };
			return rv;
		}

		public int SelectionCount
		{
			get
			{
				if (_logicalSelection == null)
					return _selectionService.SelectionCount;
				else
					return 1;
			}
		}
		#endregion

		#region events

		public event EventHandler SelectionChanging;

		public event EventHandler SelectionChanged;

		#endregion

		public object LogicalSelection
		{
			get
			{
				return _logicalSelection;
			}
			set
			{
				// A reference-equal value changes nothing and raises no event.
				if (_logicalSelection == value)
				{
					return;
				}

				// Past the early return the references differ, so the first term already makes
				// this true. Setting the value to null therefore also raises SelectionChanged.
				bool fireChanged = _logicalSelection != value || _selectionService.SelectionCount != 1 || !(_selectionService.PrimarySelection == value);

				_logicalSelection = value;
				if (fireChanged)
				{
					// Raised with this instance as sender, unlike the forwarded host events.
					if (SelectionChanged != null)
						SelectionChanged(this, System.EventArgs.Empty);
				}
			}
		}

		public void SynchronizeLogicalSelection()
		{
			if (_logicalSelection == null)
				return;

			// Replaces the host selection with the logical object, then clears it so later queries
			// read the host again.
			_selectionService.SetSelectedComponents(new object[] { _logicalSelection }, SelectionTypes.Replace);
			_logicalSelection = null;
		}

		public void Dispose()
		{
			// Repeated calls detach the handlers only once.
			if(_isDisposed)
				return;
			DetachEvents();
			_isDisposed = true;
		}
	}
}
