/*
 * Keeps a WinForms control, taken from a ControlVisualHost, tied to its native windows.
 * HandleTracker2 subclasses the control's window through HostWindow and each descendant window
 * through ChildWindow, and both send their messages back to the tracker. The presenter builds the
 * tracker at construction; the tracker subscribes to HandleCreated so hooks are redone whenever
 * the control or a descendant gets a new handle. Relay methods pass messages to the host element's
 * filter and observe methods, and the Sync methods copy the element's location, size and
 * visibility onto the control. Disposing the presenter disposes the tracker, which unsubscribes
 * events and releases each child window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

internal partial class ViewPresenter : IDisposable
{
	internal class HostWindow : NativeWindow
	{
		private HandleTracker2 tracker;

		public HostWindow()
			: base()
		{
		}

		/// <summary>
		/// Returns false and changes nothing when the handle is not a live window; otherwise any
		/// earlier handle is released before the new one is assigned.
		/// </summary>
		public bool AttachHandle(IntPtr handle, HandleTracker2 owner)
		{
			if (!NativeMethods.IsWindow(handle))
			{
				return false;
			}
			DetachHandle();
			tracker = owner;
			AssignHandle(handle);
			return true;
		}

		public void DetachHandle()
		{
			ReleaseHandle();
			tracker = null;
		}

		internal void CallBaseWndProc(ref Message message)
		{
			base.WndProc(ref message);
		}

		/// <summary>
		/// With no tracker, for example after DetachHandle, messages go straight to the default
		/// procedure.
		/// </summary>
		protected override void WndProc(ref Message message)
		{
			if (tracker == null)
			{
				CallBaseWndProc(ref message);
				return;
			}
			switch (message.Msg)
			{
			// The base procedure runs first, then the control is taken out of its parent unless it
			// is only recreating its handle, and the handle is released. The method returns here,
			// so the tracker never sees this message.
			case 2:
				base.WndProc(ref message);
				if (tracker != null && tracker.Host != null && tracker.Host.Element != null && tracker.Host.Element.HostControl != null)
				{
					Control control = tracker.Host.Element.HostControl;
					if (!control.RecreatingHandle && control.Parent != null)
					{
						control.Parent.Controls.Remove(control);
						control.Parent = null;
					}
				}
				DetachHandle();
				return;
			// When the low word of WParam is 1, LParam is handed to HookChildren before the
			// tracker handles the message.
			case 528:
				if (LParamReader.LowWord(message.WParam) == 1)
				{
					tracker.HookChildren(message.LParam);
				}
				break;
			}
			// Every message except 2 ends here, including 528 after its check.
			tracker.HandleHostMessage(ref message);
		}
	}

	internal partial class HandleTracker2 : IDisposable
	{
		private bool trackChildHandles;

		private bool forwardEnabled = true;

		private ViewPresenter presenter;

		private IntPtr hostHandle = IntPtr.Zero;

		private HostWindow hostWindow = new HostWindow();

		/// <summary>
		/// Child windows keyed by handle; created lazily by ChildWindows and set back to null by
		/// Dispose.
		/// </summary>
		private Dictionary<IntPtr, ChildWindow> childWindows;

		internal IntPtr HostHandle
		{
			get
			{
				return hostHandle;
			}
			set
			{
				hostHandle = value;
			}
		}

		private Dictionary<IntPtr, ChildWindow> ChildWindows
		{
			get
			{
				if (childWindows == null)
				{
					childWindows = new Dictionary<IntPtr, ChildWindow>();
				}
				return childWindows;
			}
		}

		public ViewPresenter Host => presenter;

		public bool TrackChildHandles
		{
			get
			{
				return trackChildHandles;
			}
			set
			{
				trackChildHandles = value;
			}
		}

		public bool ForwardEnabled
		{
			get
			{
				return forwardEnabled;
			}
			set
			{
				forwardEnabled = value;
			}
		}

		public HandleTracker2(ViewPresenter owner)
		{
			presenter = owner;
		}

		/// <summary>
		/// Unsubscribes the host and all descendants, then releases each tracked child window. An
		/// exception from one child is swallowed so the rest are still released.
		/// </summary>
		public void Dispose()
		{
			Control control = (presenter != null && presenter.host != null) ? presenter.host.HostControl : null;
			if (control != null)
			{
				control.HandleCreated -= OnHostHandleCreated;
				UntrackChildren(control);
			}
			HostHandle = IntPtr.Zero;
			if (childWindows == null)
			{
				return;
			}
			IEnumerator<ChildWindow> enumerator = childWindows.Values.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ChildWindow current = enumerator.Current;
					try
					{
						Control control2 = Control.FromHandle(current.Handle);
						if (control2 != null)
						{
							control2.HandleCreated -= OnChildHandleCreated;
						}
						current.Dispose();
					}
					catch
					{
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			childWindows.Clear();
			childWindows = null;
		}

		/// <summary>
		/// Hooks at once if the handle already exists, and also subscribes so a later or recreated
		/// handle is hooked again.
		/// </summary>
		public void TrackControl(Control control)
		{
			if (control.IsHandleCreated)
			{
				HookHost(control.Handle);
				RefreshTracking();
			}
			control.HandleCreated += OnHostHandleCreated;
		}

		private void RefreshTracking()
		{
			Control control = presenter.host.HostControl;
			if (control != null && control.IsHandleCreated)
			{
				HookChildren(NativeMethods.GetWindow(control.Handle, 5));
				TrackChildren(control);
			}
		}

		/// <summary>
		/// Walks the whole descendant tree recursively. Removing the handler before adding it keeps
		/// repeated refreshes from subscribing twice.
		/// </summary>
		protected void TrackChildren(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				if (control.IsHandleCreated)
				{
					HookChildren(control.Handle);
				}
				control.HandleCreated -= OnChildHandleCreated;
				control.HandleCreated += OnChildHandleCreated;
				TrackChildren(control);
			}
		}

		private void UntrackChildren(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				control.HandleCreated -= OnChildHandleCreated;
				UntrackChildren(control);
			}
		}

		/// <summary>
		/// A handle already in the dictionary is ignored, so one handle never gets two ChildWindow
		/// wrappers.
		/// </summary>
		private void OnChildHandleCreated(object sender, EventArgs e)
		{
			Control control = sender as Control;
			if (control != null && !ChildWindows.ContainsKey(control.Handle))
			{
				ChildWindows[control.Handle] = new ChildWindow(this, control.Handle);
			}
		}

		/// <summary>
		/// After rehooking, the control is reattached when the host's ContainingControl is no
		/// longer its parent, as can happen after the handle is recreated.
		/// </summary>
		private void OnHostHandleCreated(object sender, EventArgs e)
		{
			Control control = sender as Control;
			if (control != null)
			{
				HookHost(control.Handle);
				RefreshTracking();
				if (presenter != null && presenter.host != null)
				{
					Control control2 = presenter.host.ContainingControl;
					if (control2 != presenter.host.HostControl.Parent)
					{
						presenter.host.AttachToControl(control2);
					}
				}
			}
		}

		/// <summary>
		/// Unknown handles are ignored.
		/// </summary>
		internal void UntrackHandle(IntPtr handle)
		{
			if (ChildWindows.ContainsKey(handle))
			{
				ChildWindows.Remove(handle);
			}
		}
	}

	internal class ChildWindow : NativeWindow, IDisposable
	{
		private HandleTracker2 tracker;

		public ChildWindow(HandleTracker2 owner, IntPtr handle)
			: base()
		{
			tracker = owner;
			AssignHandle(handle);
		}

		public void Dispose()
		{
			ReleaseHandle();
			tracker = null;
		}

		internal void CallBaseWndProc(ref Message message)
		{
			base.WndProc(ref message);
		}

		/// <summary>
		/// With no tracker, after Dispose, messages go straight to the default procedure.
		/// </summary>
		protected override void WndProc(ref Message message)
		{
			if (tracker == null)
			{
				CallBaseWndProc(ref message);
				return;
			}
			switch (message.Msg)
			{
			// The handle leaves the tracker's dictionary before the base procedure runs, and the
			// wrapper then releases itself, so nothing keeps a reference to a destroyed window.
			case 2:
				tracker.UntrackHandle(message.HWnd);
				base.WndProc(ref message);
				Dispose();
				return;
			case 528:
				if (LParamReader.LowWord(message.WParam) == 1)
				{
					tracker.HookChildren(message.LParam);
				}
				break;
			}
			tracker.HandleChildMessage(this, ref message);
		}
	}

	private ControlVisualHost host;

	private HandleTracker2 tracker;

	private bool trackChildHandles;

	private bool forwardEnabled = true;

	public ControlVisualHost Element => host;

	/// <summary>
	/// Marked obsolete with error set to true, so any compiled use of this property fails to build.
	/// </summary>
	[Obsolete("This method is obsoleted, use NativeWindowAdapter.EmbededHandle instead.", true)]
	public IntPtr HostHandle
	{
		get
		{
			return tracker.HostHandle;
		}
		set
		{
			tracker.HostHandle = value;
		}
	}

	protected HandleTracker2 HandleTracker => tracker;

	/// <summary>
	/// Defaults: child handles are not tracked and forwarding is enabled.
	/// </summary>
	public ViewPresenter(ControlVisualHost host)
		: this(host, trackChildHandles: false, forwardEnabled: true)
	{
	}

	public ViewPresenter(ControlVisualHost host, bool trackChildHandles, bool forwardEnabled)
	{
		this.host = host;
		this.trackChildHandles = trackChildHandles;
		this.forwardEnabled = forwardEnabled;
		Initialize();
	}

	/// <summary>
	/// The tracker is disposed before host is cleared because its Dispose reads presenter.host to
	/// find the control to unsubscribe; clearing host first would leave those handlers attached.
	/// </summary>
	public void Dispose()
	{
		if (tracker != null)
		{
			tracker.Dispose();
		}
		host = null;
	}

	/// <summary>
	/// The relays use the presenter that owns source, not necessarily this instance, and return the
	/// element's result unchanged.
	/// </summary>
	internal bool RelayWndProc(HandleTracker2 source, ref Message message)
	{
		return source.Host.Element.PreFilterMessage(source.Host, ref message);
	}

	internal void RelayWndProcAfter(HandleTracker2 source, ref Message message)
	{
		source.Host.Element.PostFilterMessage(source.Host, ref message);
	}

	internal bool RelayPreProcess(HandleTracker2 source, ref Message message)
	{
		return source.Host.Element.ProcessUnhandledMessage(source.Host, ref message);
	}

	internal void RelayPostProcess(HandleTracker2 source, ref Message message)
	{
		source.Host.Element.ObserveMessage(source.Host, ref message);
	}

	/// <summary>
	/// The virtual hooks here do nothing by default; the filter versions return false.
	/// </summary>
	protected internal virtual bool PreFilterMessage(ref Message message)
	{
		return false;
	}

	protected internal virtual void ProcessMessage(ref Message message)
	{
	}

	protected internal virtual bool PostFilterMessage(ref Message message)
	{
		return false;
	}

	protected internal virtual void PostProcessMessage(ref Message message)
	{
	}

	/// <summary>
	/// The settings are copied onto the tracker before TrackControl, so they are already in place
	/// for the first hooks. host and its HostControl must be non-null here.
	/// </summary>
	private void Initialize()
	{
		tracker = new HandleTracker2(this);
		tracker.TrackChildHandles = trackChildHandles;
		tracker.ForwardEnabled = forwardEnabled;
		tracker.TrackControl(host.HostControl);
	}

	/// <summary>
	/// Location is assigned on every call, unlike size and visibility.
	/// </summary>
	protected internal virtual void SyncLocation(EventArgs e)
	{
		Element.HostControl.Location = Element.ComputeScreenOffset();
	}

	/// <summary>
	/// Size is assigned only when it differs, so an unchanged size does not set the control again.
	/// </summary>
	protected internal virtual void SyncSize(EventArgs e)
	{
		if (Element.Size != Element.HostControl.Size)
		{
			Element.HostControl.Size = Element.Size;
		}
	}

	protected internal virtual void SyncVisible(EventArgs e)
	{
		if (Element.Visible != Element.HostControl.Visible)
		{
			Element.HostControl.Visible = Element.Visible;
		}
	}

	protected internal virtual void OnLayoutUpdate(PaintContextEventArgs e)
	{
	}
}
