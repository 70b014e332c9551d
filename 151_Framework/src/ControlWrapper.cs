/*
 * Keeps a WinForms control embedded in an EmbeddedControlVisual in step with that visual, and
 * routes the control's window messages back to it. The constructor builds a NativeWindowAdapter,
 * which subclasses the embedded control's handle right away if it exists, and again on each
 * HandleCreated. It also walks child windows and child controls so their messages are caught too.
 * EmbeddedControlWindow and ChildControlWindow are NativeWindow subclasses that tear themselves
 * down on WM_DESTROY, hook newly created children on WM_PARENTNOTIFY, and pass other messages to
 * the adapter. The adapter caches subclassed child windows by handle until Dispose releases them.
 */
using System;
using System.Collections.Generic;

internal partial class ControlWrapper : IDisposable
{
	/// <summary>
	/// WM_CREATE is compared with the low word of a WM_PARENTNOTIFY wParam, which names the event
	/// that caused the notification.
	/// </summary>
	private const int WM_CREATE = 0x0001;
	private const int WM_DESTROY = 0x0002;
	private const int WM_PARENTNOTIFY = 0x0210;

	private EmbeddedControlVisual containerElement;
	private NativeWindowAdapter adapter;
	private bool allowHoldWindowlessEmbeddedControl;
	/// <summary>
	/// Defaults to true, and the one-argument constructor also passes true.
	/// </summary>
	private bool requiredParentNotify = true;

	public ControlWrapper(EmbeddedControlVisual containerElement)
		: this(containerElement, false, true) { }

	/// <summary>
	/// Initializes a instance of ControlWrapper to specifies whether allow to hold a Windowsless
	/// embedded control and whether config to require the message of parent notify is required.
	/// </summary>
	/// <param name="containerElement">Specifies a EmbeddedControlVisual instance.</param>
	/// <param name="allowHoldWindowlessEmbeddedControl">Indicates whether allow to hold a Windowsless embedded control.</param>
	/// <param name="isParentNotifyDesired">Indicates whether config to require the message of parent notify is required.</param>
	public ControlWrapper(EmbeddedControlVisual containerElement, bool allowHoldWindowlessEmbeddedControl, bool isParentNotifyDesired)
	{
		this.containerElement = containerElement;
		this.allowHoldWindowlessEmbeddedControl = allowHoldWindowlessEmbeddedControl;
		this.requiredParentNotify = isParentNotifyDesired;
		// Initialize reads containerElement.EmbededControl and both flags, so all three fields
		// must be assigned before it runs.
		this.Initialize();
	}

	#region IDisposable Members

	/// <summary>
	/// After this, ContainerElement returns null; the adapter field is left as is.
	/// </summary>
	public void Dispose()
	{
		if (adapter != null)
		{
			this.adapter.Dispose();
		}
		this.containerElement = null;
	}

	#endregion

	public EmbeddedControlVisual ContainerElement
	{
		get
		{
			return containerElement;
		}
	}

	/// <summary>
	/// With error set to true, any code that references this property fails to compile; the handle
	/// is kept on the adapter.
	/// </summary>
	[Obsolete("This method is obsoleted, use NativeWindowAdapter.EmbededHandle instead.", true)]
	public IntPtr EmbededHandle
	{
		get
		{
			return this.adapter.EmbededHandle;
		}
		set
		{
			this.adapter.EmbededHandle = value;
		}
	}

	protected NativeWindowAdapter Adapter
	{
		get
		{
			return this.adapter;
		}
	}

	/// <summary>
	/// Goes through adapter.Owner rather than this, so the call reaches the visual of the wrapper
	/// that owns the adapter; the visual's return value is the handled flag.
	/// </summary>
	internal bool InternalPreProcessNativeWindowMessage(NativeWindowAdapter adapter, ref System.Windows.Forms.Message m)
	{
		bool handled = adapter.Owner.ContainerElement.PreProcessControlMessage(adapter.Owner, ref m);
		return handled;
	}

	internal void InternalPostProcessNativeWindowMessage(NativeWindowAdapter adapter, ref System.Windows.Forms.Message m)
	{
		adapter.Owner.ContainerElement.PostProcessControlMessage(adapter.Owner, ref m);
	}

	internal bool InternalPreProcessChildNativeWindowMessage(NativeWindowAdapter adapter, ref System.Windows.Forms.Message m)
	{
		bool handled = adapter.Owner.ContainerElement.PreProcessChildrenControlMessage(adapter.Owner, ref m);
		return handled;
	}

	internal void InternalPostProcessChildNativeWindowMessage(NativeWindowAdapter adapter, ref System.Windows.Forms.Message m)
	{
		adapter.Owner.ContainerElement.PostProcessChildrenControlMessage(adapter.Owner, ref m);
	}

	/// <summary>
	/// Default hooks handle nothing: the Pre methods return false and the Post methods do nothing;
	/// subclasses override them.
	/// </summary>
	protected internal virtual bool PreProcessNativeWindowMessage(ref System.Windows.Forms.Message m)
	{
		return false;
	}

	protected internal virtual void PostProcessNativeWindowMessage(ref System.Windows.Forms.Message m)
	{
	}

	protected internal virtual bool PreProcessChildrenNativeWindowMessage(ref System.Windows.Forms.Message m)
	{
		return false;
	}

	protected internal virtual void PostProcessChildrenNativeWindowMessage(ref System.Windows.Forms.Message m)
	{
	}

	/// <summary>
	/// The flags are copied before InitializeSubclass, because that call may subclass the handle at
	/// once when it already exists.
	/// </summary>
	private void Initialize()
	{
		this.adapter = new NativeWindowAdapter(this);
		this.adapter.AllowSubclassChildWindow = this.allowHoldWindowlessEmbeddedControl;
		this.adapter.RequiredParentNotify = this.requiredParentNotify;
		this.adapter.InitializeSubclass(containerElement.EmbededControl);
	}

	/// <summary>
	/// The control is placed at the visual's offset from GetVisualOffset, not at the element's own
	/// location.
	/// </summary>
	protected internal virtual void OnElementLocationChanged(EventArgs args)
	{
		this.ContainerElement.EmbededControl.Location = this.ContainerElement.GetVisualOffset();
	}

	protected internal virtual void OnElementSizeChanged(EventArgs args)
	{
		// The size is written only when it differs, so an equal size leaves the control untouched.
		if (this.ContainerElement.Size != this.ContainerElement.EmbededControl.Size)
		{
			this.ContainerElement.EmbededControl.Size = this.ContainerElement.Size;
		}
	}

	protected internal virtual void OnElementVisibleChanged(EventArgs args)
	{
		if (this.ContainerElement.Visible != this.ContainerElement.EmbededControl.Visible)
		{
			this.ContainerElement.EmbededControl.Visible = this.ContainerElement.Visible;
		}
	}

	protected internal virtual void OnElemenetPaint(ClipPaintEventArgs args)
	{
	}

	/// <summary>
	/// Provides a native implemention to detach window messages.
	/// </summary>
	internal class EmbeddedControlWindow : System.Windows.Forms.NativeWindow
	{
		/// <summary>
		/// Null means nothing is attached, and WndProc then passes every message straight to
		/// default processing.
		/// </summary>
		private NativeWindowAdapter TargetAdapter;

		public EmbeddedControlWindow()
			: base() { }

		/// <summary>
		/// Returns false and changes nothing if hWnd is not a live window. Otherwise it first
		/// releases any held handle, because a NativeWindow cannot take a second handle while it
		/// holds one.
		/// </summary>
		public bool Attach(IntPtr hWnd, NativeWindowAdapter adapter)
		{
			if (NativeMethods.IsWindow(hWnd) == false)
			{
				return false;
			}
			this.Detach();
			this.TargetAdapter = adapter;
			this.AssignHandle(hWnd);
			return true;
		}

		public void Detach()
		{
			this.ReleaseHandle();
			this.TargetAdapter = null;
		}

		internal void BaseWndProc(ref System.Windows.Forms.Message m)
		{
			base.WndProc(ref m);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			if (this.TargetAdapter == null)
			{
				this.BaseWndProc(ref m);
				return;
			}

			switch (m.Msg)
			{
				// Default processing runs first. Unless the control is recreating its handle, it
				// is then taken out of its parent's Controls. Detaching and returning means the
				// adapter never receives WM_DESTROY. During a recreation, HandleCreated later
				// reattaches the new handle.
				case WM_DESTROY:
					base.WndProc(ref m);
					if (this.TargetAdapter != null && this.TargetAdapter.Owner != null && this.TargetAdapter.Owner.ContainerElement != null &&
						this.TargetAdapter.Owner.ContainerElement.EmbededControl != null)
					{
						System.Windows.Forms.Control control = this.TargetAdapter.Owner.ContainerElement.EmbededControl;
						if (control.RecreatingHandle == false &&
							control.Parent != null)
						{
							control.Parent.Controls.Remove(control);
							control.Parent = null;
						}
					}
					this.Detach();

					return;
				case WM_PARENTNOTIFY:
					// A low word of WM_CREATE means a child window was just created, and LParam
					// carries that child's handle.
					if (MessageWords.LowWord(m.WParam) == WM_CREATE)
					{
						this.TargetAdapter.HookChildHandles(m.LParam);
					}
					break;
			}

			// Every other message, including WM_PARENTNOTIFY after any hooking, goes to the
			// adapter.
			this.TargetAdapter.EmbeddedControlWndProc(ref m);
		}
	}

	internal partial class NativeWindowAdapter : IDisposable
	{
		private bool allowSubclassChildWindow = false;
		private ControlWrapper owner;
		/// <summary>
		/// Created on demand by the SubclassedWindows getter; Dispose sets it to null, so a later
		/// access starts an empty cache.
		/// </summary>
		private Dictionary<IntPtr, ChildControlWindow> subclassedWindows;
		private bool requiredParentNotify = true;
		/// <summary>
		/// One instance per adapter, reused across handle recreations through Attach, which drops
		/// the previous handle.
		/// </summary>
		private EmbeddedControlWindow embeddedWindow = new EmbeddedControlWindow();
		private IntPtr embededHandle = IntPtr.Zero;

		public NativeWindowAdapter(ControlWrapper owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// First tries the control that owns the stored handle, then falls back to the container's
		/// embedded control. It removes the handlers from that control and its whole child tree,
		/// and releases the embedded handle. Each cached child window is then released inside its
		/// own try block, so one failure does not stop the rest.
		/// </summary>
		public void Dispose()
		{
			System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(this.EmbededHandle);
			if (control == null && this.owner != null && this.owner.ContainerElement != null)
			{
				control = this.owner.ContainerElement.EmbededControl;
			}
			if (control != null)
			{
				control.HandleCreated -= EmbededControl_HandleCreated;
				this.UnhookChildControls(control);
			}

			this.EmbededHandle = IntPtr.Zero;
			this.embeddedWindow.Detach();

			if (subclassedWindows != null)
			{
				// ChildControlWindow.Dispose does not touch this dictionary, so enumerating Values
				// while disposing is allowed; the cache is cleared afterwards.
				foreach (ChildControlWindow wnd in subclassedWindows.Values)
				{
					try
					{
						System.Windows.Forms.Control ctl2 = System.Windows.Forms.Control.FromHandle(wnd.Handle);
						if (ctl2 != null)
						{
							ctl2.HandleCreated -= ChildrenControl_HandleCreated;
						}

						wnd.Dispose();
					}
					catch { }
				}
				subclassedWindows.Clear();
				subclassedWindows = null;
			}
		}

		public ControlWrapper Owner
		{
			get
			{
				return this.owner;
			}
		}

		public bool AllowSubclassChildWindow
		{
			get
			{
				return allowSubclassChildWindow;
			}
			set
			{
				allowSubclassChildWindow = value;
			}
		}

		public bool RequiredParentNotify
		{
			get
			{
				return requiredParentNotify;
			}
			set
			{
				requiredParentNotify = value;
			}
		}

		/// <summary>
		/// Gets the handle value of the embedded window
		/// </summary>
		internal IntPtr EmbededHandle
		{
			get
			{
				return embededHandle;
			}
			set
			{
				embededHandle = value;
			}
		}

		private Dictionary<IntPtr, ChildControlWindow> SubclassedWindows
		{
			get
			{
				if (subclassedWindows == null)
				{
					this.subclassedWindows = new Dictionary<IntPtr, ChildControlWindow>();
				}

				return subclassedWindows;
			}
		}

		/// <summary>
		/// Subscribes whether or not the handle exists yet, so every later handle creation or
		/// recreation triggers attach and child hooking again.
		/// </summary>
		public void InitializeSubclass(System.Windows.Forms.Control embededControl)
		{
			if (embededControl.IsHandleCreated)
			{
				this.AttachEmbededHandle(embededControl.Handle);
				this.FindScroll();
			}
			embededControl.HandleCreated += EmbededControl_HandleCreated;
		}

		//get embeded's children and subclass them.
		private void FindScroll()
		{
			// Children are reached two ways: native child windows found from the embedded handle,
			// and the managed Controls tree.
			System.Windows.Forms.Control ctl = this.owner.containerElement.EmbededControl;
			if (ctl != null && ctl.IsHandleCreated)
			{
				HookChildHandles(NativeMethods.GetWindow(ctl.Handle, 5));

				HookChildControls(ctl);
			}
		}

		//handle children controls' handles creation message.
		//get children's children control event and child's children subclass
		protected void HookChildControls(System.Windows.Forms.Control parent)
		{
			// Recurses through the full descendant tree, so grandchildren are hooked as well.
			foreach (System.Windows.Forms.Control child in parent.Controls)
			{
				if (child.IsHandleCreated)
				{
					HookChildHandles(child.Handle);
				}

				// The subscription is made even when the handle already exists, so a recreated
				// child is hooked again. Repeated calls keep a single subscription, and the handler
				// skips handles already in the cache.
				child.HandleCreated -= ChildrenControl_HandleCreated;
				child.HandleCreated += ChildrenControl_HandleCreated;
				this.HookChildControls(child);
			}
		}

		private void UnhookChildControls(System.Windows.Forms.Control parent)
		{
			foreach (System.Windows.Forms.Control child in parent.Controls)
			{
				// Mirrors HookChildControls and walks the same recursive tree.
				child.HandleCreated -= ChildrenControl_HandleCreated;
				this.UnhookChildControls(child);
			}
		}

		//when child control created, hook its child
		private void ChildrenControl_HandleCreated(Object sender, EventArgs e)
		{
			System.Windows.Forms.Control control = sender as System.Windows.Forms.Control;
			if (control != null)
			{
				// Keyed by handle, so a second HandleCreated for the same handle creates no second
				// subclass.
				if (!this.SubclassedWindows.ContainsKey(control.Handle))
				{
					this.SubclassedWindows[control.Handle] = new ChildControlWindow(this, control.Handle);
				}
			}
		}

		//when embedded control created, we subclass the control.
		//we also need to subclass all children of control and these children of children to
		//to get all available client messages.
		private void EmbededControl_HandleCreated(object sender, EventArgs e)
		{
			System.Windows.Forms.Control control = sender as System.Windows.Forms.Control;
			if (control != null)
			{
				this.AttachEmbededHandle(control.Handle);
				this.FindScroll();

				// If the control's parent is not the visual's environment container after the
				// handle is created, the same container is passed to
				// SetEnvironmentContainerControl again.
				if (Owner != null && Owner.ContainerElement != null)
				{
					System.Windows.Forms.Control envContainer = Owner.ContainerElement.EnvironmentContainerControl;
					if (envContainer != Owner.ContainerElement.EmbededControl.Parent)
					{
						Owner.ContainerElement.SetEnvironmentContainerControl(envContainer);
					}
				}

			}
		}

		/// <summary>
		/// Remove hWnd from SubclassedWindows cache.
		/// </summary>
		/// <param name="hWnd">Target subclassed window object</param>
		internal void RemoveSubclassedWindow(IntPtr hWnd)
		{
			// A handle that is not cached is ignored.
			if (this.SubclassedWindows.ContainsKey(hWnd))
			{
				this.SubclassedWindows.Remove(hWnd);
			}
		}
	}

	/// <summary>
	/// Implement a embeded control's child window subclass
	/// </summary>
	internal class ChildControlWindow : System.Windows.Forms.NativeWindow, IDisposable
	{
		/// <summary>
		/// Set to null by Dispose; after that, WndProc only does default processing.
		/// </summary>
		NativeWindowAdapter adapter;
		public ChildControlWindow(NativeWindowAdapter adapter, IntPtr hWnd)
		{
			this.adapter = adapter;
			this.AssignHandle(hWnd);
		}

		public void Dispose()
		{
			this.ReleaseHandle();
			this.adapter = null;
		}

		internal void BaseWndProc(ref System.Windows.Forms.Message m)
		{
			base.WndProc(ref m);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			if (this.adapter == null)
			{
				this.BaseWndProc(ref m);
				return;
			}

			switch (m.Msg)
			{
				case WM_DESTROY:
					{
						// The handle is dropped from the cache before default processing. Dispose
						// releases it afterwards, and returning keeps WM_DESTROY from the adapter.
						this.adapter.RemoveSubclassedWindow(m.HWnd);
						base.WndProc(ref m);
						this.Dispose();
					}
					return;
				case WM_PARENTNOTIFY:
					{
						//a new present window is created.
						if (MessageWords.LowWord(m.WParam) == WM_CREATE)
						{
							this.adapter.HookChildHandles(m.LParam);
						}
					}
					break;
			}

			// Passes itself so the adapter can tell which child window the message came from.
			this.adapter.ChildrenWndProc(this, ref m);
		}
	}

}
