/*
 * Embeds a WinForms control inside an EmbeddedControlElement and routes the control's window
 * messages, and those of its child windows, through the element. ControlWrapper builds a
 * NativeWindowAdapter, which keeps one NativeWindowConnector subclassing the embedded control's
 * handle and a dictionary of ChildSubClass instances, one per child window. Every hooked message
 * goes first to the element's pre-process method, which can swallow it, then to the default window
 * procedure, then to the post-process method. Child windows are found once the handle exists and
 * again whenever a subclassed window reports a new child, and each wrapper unhooks itself when its
 * window is destroyed.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
	internal class ControlWrapper : IDisposable
	{
		public ControlWrapper(EmbeddedControlElement containerElement) : this(containerElement, false, true)
		{
		}

		/// <summary>
		/// The adapter is built and attached at the end, after both flags are stored, because
		/// InitializeSubclass may hook the control's handle straight away.
		/// </summary>
		public ControlWrapper(EmbeddedControlElement containerElement, bool allowSubclassChildrenWindow, bool requiredParentNotify)
		{
			this._containerElement = containerElement;
			this._allowSubclassChildrenWindow = allowSubclassChildrenWindow;
			this._requiredParentNotify = requiredParentNotify;
			this.InitializeSubclassAdapter();
		}

		/// <summary>
		/// Disposing the adapter releases the subclassed main and child windows before the element
		/// reference is cleared.
		/// </summary>
		public void Dispose()
		{
			if (this._adapter != null)
			{
				this._adapter.Dispose();
			}
			this._containerElement = null;
		}

		public EmbeddedControlElement ContainerElement
		{
			get
			{
				return this._containerElement;
			}
		}

		/// <summary>
		/// Marked obsolete with error set to true, so any code that uses this property fails to
		/// compile; it only forwards to the adapter's handle.
		/// </summary>
		[Obsolete("This method is obsoleted, use NativeWindowAdapter.EmbededHandle instead.", true)]
		public IntPtr EmbededHandle
		{
			get
			{
				return this._adapter.EmbededHandle;
			}
			set
			{
				this._adapter.EmbededHandle = value;
			}
		}

		protected ControlWrapper.NativeWindowAdapter Adapter
		{
			get
			{
				return this._adapter;
			}
		}

		/// <summary>
		/// These four bridges hand the adapter's owning wrapper to the container element's matching
		/// handler, so the element sees which wrapper a message came from.
		/// </summary>
		internal bool InternalPreProcessNativeWindowMessage(ControlWrapper.NativeWindowAdapter sender, ref Message m)
		{
			return sender.Owner.ContainerElement.PreProcessControlMessage(sender.Owner, ref m);
		}

		internal void InternalPostProcessNativeWindowMessage(ControlWrapper.NativeWindowAdapter sender, ref Message m)
		{
			sender.Owner.ContainerElement.PostProcessControlMessage(sender.Owner, ref m);
		}

		internal bool InternalPreProcessChildNativeWindowMessage(ControlWrapper.NativeWindowAdapter sender, ref Message m)
		{
			return sender.Owner.ContainerElement.PreProcessChildrenControlMessage(sender.Owner, ref m);
		}

		internal void InternalPostProcessChildNativeWindowMessage(ControlWrapper.NativeWindowAdapter sender, ref Message m)
		{
			sender.Owner.ContainerElement.PostProcessChildrenControlMessage(sender.Owner, ref m);
		}

		/// <summary>
		/// These virtual hooks do nothing by default; the pre-process variants return false,
		/// meaning the message is not consumed.
		/// </summary>
		protected internal virtual bool PreProcessNativeWindowMessage(ref Message m)
		{
			return false;
		}

		protected internal virtual void PostProcessNativeWindowMessage(ref Message m)
		{
		}

		protected internal virtual bool PreProcessChildrenNativeWindowMessage(ref Message m)
		{
			return false;
		}

		protected internal virtual void PostProcessChildrenNativeWindowMessage(ref Message m)
		{
		}

		private void InitializeSubclassAdapter()
		{
			this._adapter = new ControlWrapper.NativeWindowAdapter(this);
			this._adapter.AllowSubclassChildWindow = this._allowSubclassChildrenWindow;
			this._adapter.RequiredParentNotify = this._requiredParentNotify;
			// Wires the adapter to the element's embedded control: the handle is attached now if
			// it already exists, otherwise when HandleCreated fires.
			this._adapter.InitializeSubclass(this._containerElement.EmbededControl);
		}

		protected internal virtual void OnElementLocationChanged(EventArgs e)
		{
			// The control is placed at the element's visual offset rather than at its raw
			// location.
			this.ContainerElement.EmbededControl.Location = this.ContainerElement.GetVisualOffset();
		}

		protected internal virtual void OnElementSizeChanged(EventArgs e)
		{
			// Size and visibility are assigned only when they differ from the element's values.
			if (this.ContainerElement.Size != this.ContainerElement.EmbededControl.Size)
			{
				this.ContainerElement.EmbededControl.Size = this.ContainerElement.Size;
			}
		}

		protected internal virtual void OnElementVisibleChanged(EventArgs e)
		{
			if (this.ContainerElement.Visible != this.ContainerElement.EmbededControl.Visible)
			{
				this.ContainerElement.EmbededControl.Visible = this.ContainerElement.Visible;
			}
		}

		protected internal virtual void OnElemenetPaint(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
		{
		}

		private EmbeddedControlElement _containerElement;

		private ControlWrapper.NativeWindowAdapter _adapter;

		private bool _allowSubclassChildrenWindow;

		private bool _requiredParentNotify = true;

		/// <summary>
		/// Subclasses the embedded control's own window handle and forwards its messages to the
		/// owning adapter.
		/// </summary>
		internal class NativeWindowConnector : NativeWindow
		{
			public NativeWindowConnector()
			{
			}

			public bool Attach(IntPtr handle, ControlWrapper.NativeWindowAdapter owner)
			{
				// A handle that is not a live window is refused with false, and any handle held
				// before stays attached.
				if (!UnsafeNativeMethods.IsWindow(handle))
				{
					return false;
				}
				this.Detach();
				this._owner = owner;
				base.AssignHandle(handle);
				return true;
			}

			public void Detach()
			{
				base.ReleaseHandle();
				this._owner = null;
			}

			[SecurityPermission(SecurityAction.LinkDemand)]
			internal void BaseWndProc(ref Message m)
			{
				base.WndProc(ref m);
			}

			[SecurityPermission(SecurityAction.LinkDemand)]
			protected override void WndProc(ref Message m)
			{
				// With no owner, which is the case after Detach, messages go straight to the
				// default procedure.
				if (this._owner == null)
				{
					this.BaseWndProc(ref m);
					return;
				}
				switch (m.Msg)
				{
				case 2:
					// For message 2 the default handler runs first. The control is then removed
					// from its parent's Controls, unless it is recreating its handle, and the
					// connector detaches, so the adapter never sees this message.
					base.WndProc(ref m);
					if (this._owner != null && this._owner.Owner != null && this._owner.Owner.ContainerElement != null && this._owner.Owner.ContainerElement.EmbededControl != null && !this._owner.Owner.ContainerElement.EmbededControl.RecreatingHandle && this._owner.Owner.ContainerElement.EmbededControl.Parent != null)
					{
						this._owner.Owner.ContainerElement.EmbededControl.Parent.Controls.Remove(this._owner.Owner.ContainerElement.EmbededControl);
						this._owner.Owner.ContainerElement.EmbededControl.Parent = null;
					}
					this.Detach();
					return;
				case 528:
					// When the low word of WParam is 1, LParam is treated as a new child window
					// handle and walked for subclassing, before the message is forwarded like any
					// other.
					if (NumberTranslator.LowWord(m.WParam) == 1)
					{
						this._owner.HookChildHandles(m.LParam);
					}
					break;
				}
				this._owner.EmbeddedControlWndProc(ref m);
			}

			private ControlWrapper.NativeWindowAdapter _owner;
		}

		/// <summary>
		/// Owns the subclassing state for one wrapper: the connector on the main handle, the
		/// dictionary of child subclasses keyed by handle, and the notify flag that decides whether
		/// the element sees messages.
		/// </summary>
		internal class NativeWindowAdapter : IDisposable
		{
			public NativeWindowAdapter(ControlWrapper ownerWrapper)
			{
				this._wrapper = ownerWrapper;
			}

			public void Dispose()
			{
				// Looks up the control from the stored handle, falling back to the element's
				// control, so HandleCreated subscriptions are removed even if the handle is
				// already gone.
				Control control = Control.FromHandle(this.EmbededHandle);
				if (control == null && this._wrapper != null && this._wrapper._containerElement != null)
				{
					control = this._wrapper._containerElement.EmbededControl;
				}
				if (control != null)
				{
					control.HandleCreated -= this.embeddedControl_HandleCreated;
					this.UnhookChildControls(control);
				}
				// Setting the handle to zero detaches the connector before the child subclasses
				// are released.
				this.EmbededHandle = IntPtr.Zero;
				if (this._subclassedChildren != null)
				{
					foreach (ControlWrapper.ChildSubClass childSubClass in this._subclassedChildren.Values)
					{
						// Each child is released in its own try block with exceptions swallowed,
						// so one failing child does not stop the rest from being released.
						try
						{
							Control control2 = Control.FromHandle(childSubClass.Handle);
							if (control2 != null)
							{
								control2.HandleCreated -= this.OnChildControlHandleCreated;
							}
							childSubClass.Dispose();
						}
						catch
						{
						}
					}
					this._subclassedChildren.Clear();
					this._subclassedChildren = null;
				}
			}

			public ControlWrapper Owner
			{
				get
				{
					return this._wrapper;
				}
			}

			public bool AllowSubclassChildWindow
			{
				get
				{
					return this._allowSubclassChildWindow;
				}
				set
				{
					this._allowSubclassChildWindow = value;
				}
			}

			public bool RequiredParentNotify
			{
				get
				{
					return this._parentNotify;
				}
				set
				{
					this._parentNotify = value;
				}
			}

			internal IntPtr EmbededHandle
			{
				get
				{
					return this._embededHandle;
				}
				set
				{
					// An unchanged value is ignored. Zero detaches, and any other value replaces
					// the current attachment. The stored handle is updated even when Attach
					// refuses the value.
					if (this._embededHandle != value)
					{
						if (value == IntPtr.Zero)
						{
							this._native.Detach();
							this._embededHandle = value;
							return;
						}
						if (this._native.Handle != IntPtr.Zero)
						{
							this._native.Detach();
						}
						this._native.Attach(value, this);
						this._embededHandle = value;
					}
				}
			}

			private Dictionary<IntPtr, ControlWrapper.ChildSubClass> SubclassedChildren
			{
				get
				{
					// The dictionary is created lazily, so after Dispose has set it to null, any
					// later lookup starts a new empty one.
					if (this._subclassedChildren == null)
					{
						this._subclassedChildren = new Dictionary<IntPtr, ControlWrapper.ChildSubClass>();
					}
					return this._subclassedChildren;
				}
			}

			public void InitializeSubclass(Control embeddedControl)
			{
				if (embeddedControl.IsHandleCreated)
				{
					this.AttachHandle(embeddedControl.Handle);
					this.OnHandleChanged();
				}
				embeddedControl.HandleCreated += this.embeddedControl_HandleCreated;
			}

			private void OnHandleChanged()
			{
				Control embededControl = this._wrapper._containerElement.EmbededControl;
				if (embededControl != null && embededControl.IsHandleCreated)
				{
					// Hooks raw child windows reached through GetWindow from the control's handle,
					// then also walks the managed Controls tree, so children with and without
					// managed controls are both covered.
					this.HookChildHandles(UnsafeNativeMethods.GetWindow(embededControl.Handle, 5));
					this.HookChildControls(embededControl);
				}
			}

			private void AttachHandle(IntPtr handle)
			{
				if (this.EmbededHandle != handle)
				{
					this.EmbededHandle = handle;
				}
			}

			protected void HookChildControls(Control firstChild)
			{
				foreach (Control control in firstChild.Controls)
				{
					if (control.IsHandleCreated)
					{
						this.HookChildHandles(control.Handle);
					}
					// Removing the handler before adding it keeps a control from being subscribed
					// twice when the tree is walked more than once.
					control.HandleCreated -= this.OnChildControlHandleCreated;
					control.HandleCreated += this.OnChildControlHandleCreated;
					this.HookChildControls(control);
				}
			}

			private void UnhookChildControls(Control parent)
			{
				foreach (Control control in parent.Controls)
				{
					control.HandleCreated -= this.OnChildControlHandleCreated;
					this.UnhookChildControls(control);
				}
			}

			private void OnChildControlHandleCreated(object sender, EventArgs e)
			{
				Control control = sender as Control;
				// The ContainsKey check means a handle hooked through the raw window walk is not
				// wrapped again here.
				if (control != null && !this.SubclassedChildren.ContainsKey(control.Handle))
				{
					this.SubclassedChildren[control.Handle] = new ControlWrapper.ChildSubClass(this, control.Handle);
				}
			}

			private void embeddedControl_HandleCreated(object sender, EventArgs e)
			{
				Control control = sender as Control;
				if (control != null)
				{
					this.AttachHandle(control.Handle);
					this.OnHandleChanged();
					if (this._wrapper != null && this._wrapper._containerElement != null)
					{
						Control environmentContainerControl = this._wrapper._containerElement.EnvironmentContainerControl;
						// After the handle is attached, the element's environment container is
						// applied again if the control's parent no longer matches it.
						if (environmentContainerControl != this._wrapper._containerElement.EmbededControl.Parent)
						{
							this._wrapper._containerElement.SetEnvironmentContainerControl(environmentContainerControl);
						}
					}
				}
			}

			internal void RemoveSubclassedWindow(IntPtr hwnd)
			{
				if (this.SubclassedChildren.ContainsKey(hwnd))
				{
					this.SubclassedChildren.Remove(hwnd);
				}
			}

			internal void HookChildHandles(IntPtr firstChild)
			{
				// Follows the sibling chain with GetWindow(..., 2) from the given handle until it
				// returns zero, so every window in that chain is subclassed. For example, a chain
				// A, B, C adds three entries, and calling again adds none.
				for (IntPtr intPtr = firstChild; intPtr != IntPtr.Zero; intPtr = UnsafeNativeMethods.GetWindow(intPtr, 2))
				{
					if (!this.SubclassedChildren.ContainsKey(intPtr))
					{
						this.SubclassedChildren[intPtr] = new ControlWrapper.ChildSubClass(this, intPtr);
					}
				}
			}

			[SecurityPermission(SecurityAction.LinkDemand)]
			internal void EmbeddedControlWndProc(ref Message m)
			{
				// With notification on, a true result from pre-processing skips the default
				// procedure. Post-processing runs only while a handle is still attached. With
				// notification off, only the default procedure runs.
				if (this._parentNotify && this._wrapper != null)
				{
					if (this._wrapper.InternalPreProcessNativeWindowMessage(this, ref m))
					{
						return;
					}
					this._native.BaseWndProc(ref m);
					if (this._wrapper != null && this.EmbededHandle != IntPtr.Zero)
					{
						this._wrapper.InternalPostProcessNativeWindowMessage(this, ref m);
						return;
					}
				}
				else
				{
					this._native.BaseWndProc(ref m);
				}
			}

			[SecurityPermission(SecurityAction.LinkDemand)]
			internal void ChildrenWndProc(ControlWrapper.ChildSubClass sender, ref Message m)
			{
				// Same flow as EmbeddedControlWndProc, but the default handling runs through the
				// child subclass that received the message.
				if (this._parentNotify && this._wrapper != null)
				{
					if (this._wrapper.InternalPreProcessChildNativeWindowMessage(this, ref m))
					{
						return;
					}
					sender.BaseWndProc(ref m);
					if (this._wrapper != null && this.EmbededHandle != IntPtr.Zero)
					{
						this._wrapper.InternalPostProcessChildNativeWindowMessage(this, ref m);
						return;
					}
				}
				else
				{
					sender.BaseWndProc(ref m);
				}
			}

			private bool _allowSubclassChildWindow;

			private ControlWrapper _wrapper;

			private Dictionary<IntPtr, ControlWrapper.ChildSubClass> _subclassedChildren;

			private bool _parentNotify = true;

			private ControlWrapper.NativeWindowConnector _native = new ControlWrapper.NativeWindowConnector();

			private IntPtr _embededHandle = IntPtr.Zero;
		}

		/// <summary>
		/// Subclasses a single child window and passes its messages to the adapter, unhooking
		/// itself when the window is destroyed.
		/// </summary>
		internal class ChildSubClass : NativeWindow, IDisposable
		{
			public ChildSubClass(ControlWrapper.NativeWindowAdapter owner, IntPtr hwnd)
			{
				this._ownerAdapter = owner;
				base.AssignHandle(hwnd);
			}

			public void Dispose()
			{
				base.ReleaseHandle();
				this._ownerAdapter = null;
			}

			[SecurityPermission(SecurityAction.LinkDemand)]
			internal void BaseWndProc(ref Message m)
			{
				base.WndProc(ref m);
			}

			[SecurityPermission(SecurityAction.LinkDemand)]
			protected override void WndProc(ref Message m)
			{
				if (this._ownerAdapter == null)
				{
					this.BaseWndProc(ref m);
					return;
				}
				switch (m.Msg)
				{
				// For message 2 the entry is removed from the adapter's dictionary before the
				// default handler runs, then the subclass releases its handle and owner.
				case 2:
					this._ownerAdapter.RemoveSubclassedWindow(m.HWnd);
					base.WndProc(ref m);
					this.Dispose();
					return;
				case 528:
					if (NumberTranslator.LowWord(m.WParam) == 1)
					{
						this._ownerAdapter.HookChildHandles(m.LParam);
					}
					break;
				}
				this._ownerAdapter.ChildrenWndProc(this, ref m);
			}

			private ControlWrapper.NativeWindowAdapter _ownerAdapter;
		}
	}
}
