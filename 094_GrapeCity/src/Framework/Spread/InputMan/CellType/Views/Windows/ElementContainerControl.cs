/*
 * Hosts a tree of lightweight elements inside one Windows Forms control and turns the control's
 * window messages and input events into element messages. The first read of IElement.Dispatcher
 * builds the mouse, keyboard, caret, IME, display, context menu and gesture devices, and then the
 * nested dispatcher, so the device properties stay null until that read. Each input override asks
 * GetElementMessageDispatchOrder whether elements receive a message before the control's own
 * event, after it, or not at all. WndProc runs registered pre-processors, gesture and touch
 * handling, and focus interception before the base procedure, and post-processors after it. It
 * also drains messages posted to the nested pump, one per WM_RUNPUMP window message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Diag = GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
	/// <summary>This control provides the support for composite controls made of element controls.</summary>
	[ToolboxItem(false)]
	public class ElementContainerControl : Forms.FrameworkControl, IElementContainer, IWindowElementHost
	{
		#region Implementation
		/// <summary>
		/// Starts true. While false, DefaultImeMode reports Disable and WndProc sends two specific
		/// message numbers straight to DefWndProc.
		/// </summary>
		bool _imeEnabled = true;
		/// <summary>
		/// These device fields stay null until IElement.Dispatcher is first read, which creates
		/// them all together. The IElementContainer getters return the fields as they stand.
		/// </summary>
		MouseDevice _mouse;
		KeyboardDevice _keyboard;
		CaretDevice _caret;
		DisplayDevice _display;
		ImeDevice _ime;
		WindowContextMenuDevice _contextMenu;
		/// <summary>
		/// Created in the constructor, unlike the devices, so the pump exists before any dispatcher
		/// does.
		/// </summary>
		DispatchingElementMessagePipe _messagePipe;
		GestureDevice _gesture;
		/// <summary>
		/// Assigned last in the lazy Dispatcher getter, so a non-null value means every device
		/// field above has already been assigned.
		/// </summary>
		IElementMessageDispatcher _dispatcher;
		IElement _parent;
		/// <summary>
		/// Built on the first read of IElement.Children.
		/// </summary>
		IElementCollection _children;
		/// <summary>
		/// Set only while the Parent setter is moving this element, so a nested call back into the
		/// setter returns without doing anything.
		/// </summary>
		bool __parentLock;
		#endregion

		/// <summary>Initializes a new instance of the GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.ElementContainerControl class.</summary>
		public ElementContainerControl()
		{
			// The pump implementation is given this control so that Post can post WM_RUNPUMP to
			// this control's window handle.
			this._messagePipe = new DispatchingElementMessagePipe(new DispatchingElementMessagePumpImpl(this));
			// OptimizedDoubleBuffer makes the display device output and the base paint go through
			// an off-screen buffer before reaching the screen.
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}
		#region Implementation

		/// <summary>
		/// Filters added through IWindowElementHost.PreProcess. WndProc calls them in order and
		/// stops handling the message as soon as one returns true.
		/// </summary>
		List<WindowMessagePreProcess> _preProcessors = new List<WindowMessagePreProcess>();
		/// <summary>
		/// Observers added through IWindowElementHost.PostProcess. They run after the message has
		/// been handled, except on the paths where WndProc returns early.
		/// </summary>
		List<WindowMessagePostProcess> _postProcessors = new List<WindowMessagePostProcess>();

		/// <summary>
		/// Toggled by WM_PREVENTFOCUSMESSAGE. While true, WM_SETFOCUS and WM_KILLFOCUS only create
		/// or destroy the system caret and never reach base.WndProc.
		/// </summary>
		bool _preventFocusMessage = false;
		#endregion

		/// <summary>Gets a value indicating whether Visual is running in design mode or not.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected internal new bool DesignMode => base.DesignMode;

		/// <summary>
		/// True between WM_ENTERMENULOOP and WM_EXITMENULOOP. The mouse-leave and cursor code treat
		/// this period as if the mouse were not captured.
		/// </summary>
		bool _enterMenuLoop = false;

		/// <summary>INTERNAL.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
		internal bool IsContextMenuPopup => this._enterMenuLoop;

		#region Implementation

		/// <summary>INTERNAL.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal virtual IElementMessageDispatcher CreateMessageDispatcher() =>
			new ElementMessageDispatcher(this);

		/// <summary>INTERNAL.</summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal virtual MouseDevice CreateMouseDevice() =>
			new WindowsMouseDevice(this);
		/// <summary>INTERNAL.</summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal virtual KeyboardDevice CreateKeyboardDevice() =>
			new WindowsKeyboardDevice(this);
		/// <summary>INTERNAL.</summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal virtual ImeDevice CreateImeDevice()
		{
			var d = new WindowsImeDevice(this);
			// The status handler is attached only when the device has an IME object. With none,
			// status changes are never forwarded.
			if (d.Ime != null)
			{
				d.Ime.StatusWindow.StatusChanged += OnImeContextStatusChanged;
			}
			return d;
		}

		/// <summary> INTERNAL.</summary>
		/// <param name="sender">INTERNAL.</param>
		/// <param name="e">INTERNAL.</param>
		private void OnImeContextStatusChanged(object sender, EventArgs e) =>
			new Diag::Accessor(this).Invoke("OnImeContextStatusChanged");

		/// <summary>INTERNAL.</summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal virtual CaretDevice CreateCaretDevice() =>
			new WindowsCaretDevice(this);

		/// <summary>INTERNAL.</summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal virtual DisplayDevice CreateDisplayDevice() =>
			new WindowsDisplayDevice(this);
		/// <summary>INTERNAL.</summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal virtual GestureDevice CreateGestureDevice() =>
			new WindowsGestureDevice(this);

		#endregion

		#region IElement Members
		/// <summary>
		/// Lazy. The first read creates the devices in a fixed order and then the dispatcher, so
		/// code that reads Mouse, Keyboard, Display or the other device properties earlier sees
		/// null. Later reads return the same dispatcher.
		/// </summary>
		IElementMessageDispatcher IElement.Dispatcher
		{
			get
			{
				if (_dispatcher == null)
				{
					_mouse = CreateMouseDevice();
					_keyboard = CreateKeyboardDevice();
					_caret = CreateCaretDevice();
					_ime = CreateImeDevice();
					_display = CreateDisplayDevice();
					// The context menu device has no virtual factory method, so subclasses cannot
					// swap it the way they can the other devices.
					_contextMenu = new WindowContextMenuDevice(this);
					_gesture = CreateGestureDevice();
					_dispatcher = CreateMessageDispatcher();
				}
				return _dispatcher;
			}
		}

		IElementCollection IElement.Children
		{
			get
			{
				if (_children == null)
				{
					_children = new ElementCollection(this);
				}
				return _children;
			}
		}

		IElement IElement.Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				if (__parentLock)
				{
					return;
				}
				// Order matters. The old Container is captured first. The element leaves the old
				// parent's Children before _parent is cleared and joins the new parent's Children.
				// Only then is _parent set and ParentChanged raised. For example, moving from a
				// parent in container A to one in container B removes, adds, raises ParentChanged,
				// and then dispatches ContainerChangedMessage because A differs from B.
				if (_parent != value)
				{
					__parentLock = true;
					try
					{
						var container = (this as IElement).Container;
						if (_parent != null)
						{
							_parent.Children.Remove(this);
						}
						_parent = null;
						if (value != null)
						{
							value.Children.Add(this);
						}
						_parent = value;
						OnParentChanged(EventArgs.Empty);
						// A move between two parents inside the same container does not dispatch
						// ContainerChangedMessage.
						if (container != (this as IElement).Container)
						{
							(this as IElement).Dispatcher.SynchronouslyDispatch(ViewSystem.Messages.ContainerChangedMessage, EventArgs.Empty);
						}
					}
					finally
					{
						// Released in finally, so an exception from Remove, Add or a handler does
						// not leave the setter locked.
						__parentLock = false;
					}
				}
			}
		}

		/// <summary>
		/// Walks up the tree until an ancestor is itself a container. A parent that is a plain
		/// element passes the question on to its own Container. With no parent the result is null.
		/// </summary>
		IElementContainer IElement.Container
		{
			get
			{
				if (_parent != null)
				{
					if (_parent is IElementContainer)
					{
						return _parent as IElementContainer;
					}
					else
					{
						return _parent.Container;
					}
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Returns this control when it implements T. For ElementCommandService a new
		/// NormalElementCommandService is built on every call. Any other type yields default(T),
		/// which is null for reference types.
		/// </summary>
		T IChaos.Query<T>()
		{
			if (this is T)
			{
				return (T)(object)this;
			}
			if (typeof(T) == typeof(ElementCommandService))
			{
				return (T)(object)new NormalElementCommandService();
			}
			return default(T);
		}
		#endregion

		#region IElementContainer Members

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnElementContainerChanged(EventArgs e)
		{
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnElementAdded(ElementEventArgs e)
		{
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnElementRemoved(ElementEventArgs e)
		{
		}

		/// <summary>
		/// Returns the field directly, so it is null until IElement.Dispatcher has been read.
		/// </summary>
		MouseDevice IElementContainer.Mouse
		{
			get { return _mouse; }
		}

		KeyboardDevice IElementContainer.Keyboard
		{
			get { return _keyboard; }
		}

		CaretDevice IElementContainer.Caret
		{
			get { return _caret; }
		}

		DisplayDevice IElementContainer.Display
		{
			get { return _display; }
		}

		ImeDevice IElementContainer.Ime
		{
			get { return _ime; }
		}

		DispatchingElementMessagePipe IElementContainer.MessagePipe
		{
			get { return _messagePipe; }
		}

		/// <summary>The elements this container holds.</summary>
		internal IElementCollection Children
		{
			// Goes through the explicit IElement.Children so that the collection is created on
			// first use.
			get { return ((IElement)this).Children; }
		}

		/// <summary>The pipe the container's element messages go through.</summary>
		internal DispatchingElementMessagePipe MessagePipe
		{
			get { return _messagePipe; }
		}

		GestureDevice IElementContainer.Gesture
		{
			get { return _gesture; }
		}

		#endregion

		#region IElementEnvironment Members

		/// <summary>
		/// Maps six environment variables onto the control's own properties. Any other variable
		/// reads as its DefaultValue.
		/// </summary>
		object IElementEnvironment.this[ElementVariable variable]
		{
			get
			{
				if (variable == ElementEnvironment.Variables.Font)
				{
					return this.Font;
				}
				if (variable == ElementEnvironment.Variables.BackColor)
				{
					return this.BackColor;
				}
				if (variable == ElementEnvironment.Variables.ForeColor)
				{
					return this.ForeColor;
				}
				if (variable == ElementEnvironment.Variables.Enabled)
				{
					return this.Enabled;
				}
				if (variable == ElementEnvironment.Variables.Cursor)
				{
					return this.Cursor;
				}
				if (variable == ElementEnvironment.Variables.RightToLeft)
				{
					return this.RightToLeft;
				}
				return variable.DefaultValue;
			}
			set
			{
				// Font uses an as-cast, so a non-Font value sets Font to null. The other branches
				// unbox or cast directly and throw when the value has the wrong type. Unknown
				// variables are ignored.
				if (variable == ElementEnvironment.Variables.Font)
				{
					this.Font = value as System.Drawing.Font;
				}
				else if (variable == ElementEnvironment.Variables.BackColor)
				{
					this.BackColor = (Color)value;
				}
				else if (variable == ElementEnvironment.Variables.ForeColor)
				{
					this.ForeColor = (Color)value;
				}
				else if (variable == ElementEnvironment.Variables.Enabled)
				{
					this.Enabled = (bool)value;
				}
				else if (variable == ElementEnvironment.Variables.Cursor)
				{
					this.Cursor = (Cursor)value;
				}
				else if (variable == ElementEnvironment.Variables.RightToLeft)
				{
					this.RightToLeft = (RightToLeft)value;
				}
			}
		}

		/// <summary>
		/// Calls the matching Windows Forms Reset method. Enabled and unknown variables have no
		/// branch and are left unchanged.
		/// </summary>
		void IElementEnvironment.Reset(ElementVariable variable)
		{
			if (variable == ElementEnvironment.Variables.Font)
			{
				this.ResetFont();
			}
			else if (variable == ElementEnvironment.Variables.BackColor)
			{
				this.ResetBackColor();
			}
			else if (variable == ElementEnvironment.Variables.ForeColor)
			{
				this.ResetForeColor();
			}
			else if (variable == ElementEnvironment.Variables.Cursor)
			{
				this.ResetCursor();
			}
			else if (variable == ElementEnvironment.Variables.RightToLeft)
			{
				this.ResetRightToLeft();
			}
		}

		#endregion

		#region Event Handling

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Every input override follows this shape. BeforeContainer dispatches the element
			// message and then raises the control's own event. AfterContainer does the reverse.
			// Any other order raises only the control event. Both sides receive the same args
			// object, so changes one side makes are visible to the other.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseWheelMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseWheelMessage, e);
					base.OnMouseWheel(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnMouseWheel(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseWheelMessage, e);
					break;
				default:
					base.OnMouseWheel(e);
					break;
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Same ordering rules as OnMouseWheel, applied to MouseDownMessage.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseDownMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDownMessage, e);
					base.OnMouseDown(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnMouseDown(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDownMessage, e);
					break;
				default:
					base.OnMouseDown(e);
					break;
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal override void OnNonclientMouseDown(MouseEventArgs e)
		{
			// Nonclient events arrive in screen coordinates. They are converted to client
			// coordinates and wrapped in new args, so elements see the same frame as for client
			// events. For example, screen (500, 300) on a control whose client origin is at screen
			// (480, 250) becomes (20, 50).
			var point = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
			e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
			// A nonclient press uses the same MouseDownMessage as a client press, so elements
			// cannot tell the two apart by message.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseDownMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDownMessage, e);
					base.OnNonclientMouseDown(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnNonclientMouseDown(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDownMessage, e);
					break;
				default:
					base.OnNonclientMouseDown(e);
					break;
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Same ordering as OnMouseWheel, applied to MouseMoveMessage.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseMoveMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseMoveMessage, e);
					base.OnMouseMove(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnMouseMove(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseMoveMessage, e);
					break;
				default:
					base.OnMouseMove(e);
					break;
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal override void OnNonclientMouseMove(MouseEventArgs e)
		{
			// Converted to client coordinates before dispatch, as in OnNonclientMouseDown.
			var point = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
			e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseMoveMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseMoveMessage, e);
					base.OnNonclientMouseMove(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnNonclientMouseMove(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseMoveMessage, e);
					break;
				default:
					base.OnNonclientMouseMove(e);
					break;
			}
		}

		/// <summary>
		/// Shared by the client and nonclient enter and leave paths. Elements therefore get one
		/// MouseEnterMessage per entry even when both paths fire, and a leave is handled only after
		/// an enter.
		/// </summary>
		bool _mouseEntered = false;
		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			// A second enter with no leave in between does nothing, not even the base event.
			if (!_mouseEntered)
			{
				_mouseEntered = true;
				this.DispatchMouseEnterMessage(e);
			}
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void DispatchMouseEnterMessage(EventArgs e)
		{
			// Unlike most handlers, this switch names None explicitly. An order outside the three
			// named values therefore raises neither the element message nor the base event.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseEnterMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseEnterMessage, e);
					base.OnMouseEnter(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnMouseEnter(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseEnterMessage, e);
					break;
				case ElementMessageDispatchOrder.None:
					base.OnMouseEnter(e);
					break;
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal override void OnNonclientMouseEnter(EventArgs e)
		{
			// Only the first enter dispatches. Later nonclient enters still raise the base
			// nonclient event.
			if (!_mouseEntered)
			{
				_mouseEntered = true;
				var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseEnterMessage);
				switch (elementMessageDispatchOrder)
				{
					case ElementMessageDispatchOrder.BeforeContainer:

						(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseEnterMessage, e);
						base.OnNonclientMouseEnter(e);
						break;

					case ElementMessageDispatchOrder.AfterContainer:
						base.OnNonclientMouseEnter(e);
						(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseEnterMessage, e);
						break;

					default:
						base.OnNonclientMouseEnter(e);
						break;
				}
			}
			else
			{
				base.OnNonclientMouseEnter(e);
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			if (_mouseEntered)
			{
				// While the control holds mouse capture, the leave is ignored and _mouseEntered
				// stays true, unless a menu loop is running.
				if (!this.Capture || this.IsContextMenuPopup)
				{
					_mouseEntered = false;
					var mouse = (this as IElementContainer).Mouse as ElementMouseDevice;
					// A captured element is released only when the mouse device itself is not
					// capturing and the captured element is the one the pointer was in.
					if (mouse != null && mouse.CapturedElement != null)
					{
						if (!mouse.Capture)
						{
							if (mouse.EnteredElement == mouse.CapturedElement)
							{
								mouse.CapturedElement = null;
							}
						}
					}
					// EnteredElement is cleared only after the leave message is dispatched, so
					// leave handlers still see it set.
					this.DispatchMouseLeaveMessage(e);

					if (mouse != null && mouse.EnteredElement != null)
					{
						mouse.EnteredElement = null;
					}
				}
			}
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void DispatchMouseLeaveMessage(EventArgs e)
		{
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseLeaveMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseLeaveMessage, e);
					base.OnMouseLeave(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnMouseLeave(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseLeaveMessage, e);
					break;
				case ElementMessageDispatchOrder.None:
					base.OnMouseLeave(e);
					break;
			}
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal override void OnNonclientMouseLeave(EventArgs e)
		{
			if (_mouseEntered)
			{
				if (!this.Capture || this.IsContextMenuPopup)
				{
					_mouseEntered = false;
					// This switch has no default branch. With any order other than the two named
					// ones, neither the element message nor the base nonclient leave is raised.
					var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseLeaveMessage);
					switch (elementMessageDispatchOrder)
					{
						case ElementMessageDispatchOrder.BeforeContainer:
							(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseLeaveMessage, e);
							base.OnNonclientMouseLeave(e);
							break;
						case ElementMessageDispatchOrder.AfterContainer:
							base.OnNonclientMouseLeave(e);
							(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseLeaveMessage, e);
							break;
					}
					var mouse = (this as IElementContainer).Mouse as ElementMouseDevice;
					if (mouse != null)
					{
						if (mouse.EnteredElement != null)
						{
							mouse.EnteredElement = null;
						}
					}
					// Returning here skips the base call at the end, which runs only when the
					// leave is not taken by this branch.
					return;
				}
			}
			base.OnNonclientMouseLeave(e);
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseHover(EventArgs e)
		{
			// Hover is not passed on to elements.
			base.OnMouseHover(e);
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal override void OnNonclientMouseHover(EventArgs e)
		{
			base.OnNonclientMouseHover(e);
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Same ordering as OnMouseWheel, applied to MouseUpMessage.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseUpMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseUpMessage, e);
					base.OnMouseUp(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnMouseUp(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseUpMessage, e);
					break;
				default:
					base.OnMouseUp(e);
					break;
			}
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal override void OnNonclientMouseUp(MouseEventArgs e)
		{
			// Converted to client coordinates before dispatch, as in the other nonclient handlers.
			var point = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
			e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseUpMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseUpMessage, e);
					base.OnNonclientMouseUp(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnNonclientMouseUp(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseUpMessage, e);
					break;
				default:
					base.OnNonclientMouseUp(e);
					break;
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Same ordering rules, applied to MouseClickMessage.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseClickMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseClickMessage, e);
					base.OnMouseClick(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnMouseClick(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseClickMessage, e);
					break;
				default:
					base.OnMouseClick(e);
					break;
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal override void OnNonclientMouseClick(MouseEventArgs e)
		{
			// Client-coordinate conversion as in the other nonclient handlers, then the same
			// ordering for MouseClickMessage.
			var point = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
			e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseClickMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseClickMessage, e);
					base.OnNonclientMouseClick(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnNonclientMouseClick(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseClickMessage, e);
					break;
				default:
					base.OnNonclientMouseClick(e);
					break;
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			// Same ordering rules, applied to MouseDoubleClickMessage.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseDoubleClickMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDoubleClickMessage, e);
					base.OnMouseDoubleClick(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnMouseDoubleClick(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDoubleClickMessage, e);
					break;
				default:
					base.OnMouseDoubleClick(e);
					break;
			}
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal override void OnNonclientMouseDoubleClick(MouseEventArgs e)
		{
			// Nonclient double clicks are converted to client coordinates and share
			// MouseDoubleClickMessage with client double clicks.
			var point = this.PointToClient(new System.Drawing.Point(e.X, e.Y));
			e = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseDoubleClickMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDoubleClickMessage, e);
					base.OnNonclientMouseDoubleClick(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnNonclientMouseDoubleClick(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDoubleClickMessage, e);
					break;
				default:
					base.OnNonclientMouseDoubleClick(e);
					break;
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			// Capture changes carry no position, so the args pass through unchanged.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseCaptureChangedMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseCaptureChangedMessage, e);
					base.OnMouseCaptureChanged(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnMouseCaptureChanged(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseCaptureChangedMessage, e);
					break;
				default:
					base.OnMouseCaptureChanged(e);
					break;
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal override void OnNonclientMouseCaptureChanged(EventArgs e)
		{
			// Client and nonclient capture changes both map to MouseCaptureChangedMessage.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(MouseDevice.MouseCaptureChangedMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseCaptureChangedMessage, e);
					base.OnNonclientMouseCaptureChanged(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnNonclientMouseCaptureChanged(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseCaptureChangedMessage, e);
					break;
				default:
					base.OnNonclientMouseCaptureChanged(e);
					break;
			}
		}


		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		protected override void OnCursorChanged(EventArgs e)
		{
			// The cursor is applied before the CursorChanged event is raised, so handlers of that
			// event see the cursor already set for the pointer.
			this.SetCursor();
			base.OnCursorChanged(e);
		}
		/// <summary>INTERNAL.</summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal virtual void SetCursor()
		{
			// Does nothing unless the window handle exists and the control is not disposed.
			if (this.IsHandleCreated && !this.IsDisposed)
			{
				var point = this.PointToClient(System.Windows.Forms.Control.MousePosition);
				Rectangle rectangle;
				// Without capture, or during a menu loop, the cursor is left alone in three cases:
				// the pointer is outside the 0, 0, Width, Height rectangle, it is over the
				// nonclient area, or any window holds capture. With capture, these checks are
				// skipped.
				if (!this.Capture || this.IsContextMenuPopup)
				{
					rectangle = new Rectangle(0, 0, this.Width, this.Height);
					if (!rectangle.Contains(point) || this.NonclientHitTest(point) ||
						Platform.UnsafeNativeMethods.GetCapture() != IntPtr.Zero)
					{
						return;
					}
				}
				// The hot element's cursor is used only when that element is a
				// Views.Controls.Control. Otherwise, or before the mouse device exists, the
				// control's own Cursor is used.
				var control = (this as IElementContainer).Mouse != null ? (this as IElementContainer).Mouse.HotElement as Views.Controls.Control : null;
				if (control != null)
				{
					Cursor.Current = control.Cursor;
				}
				else
				{
					Cursor.Current = this.Cursor;
				}
			}
		}


		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Same ordering rules as the mouse handlers, applied to KeyDownMessage.
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(KeyboardDevice.KeyDownMessage);
			switch (orderOfNotifyingLower)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyDownMessage, e);
					base.OnKeyDown(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnKeyDown(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyDownMessage, e);
					break;
				default:
					base.OnKeyDown(e);
					break;
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Same ordering rules, applied to KeyPressMessage. Elements and the control share the
			// same KeyPressEventArgs.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(KeyboardDevice.KeyPressMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyPressMessage, e);
					base.OnKeyPress(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnKeyPress(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyPressMessage, e);
					break;
				default:
					base.OnKeyPress(e);
					break;
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Same ordering rules, applied to KeyUpMessage.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(KeyboardDevice.KeyUpMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyUpMessage, e);
					base.OnKeyUp(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnKeyUp(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyUpMessage, e);
					break;
				default:
					base.OnKeyUp(e);
					break;
			}
		}


		/// <summary>
		/// Set after WM_DESTROY has been handled and cleared on WM_CREATE. While set, Focused
		/// reports false, DestroyHandle does nothing and IWin32Window.Handle returns IntPtr.Zero.
		/// </summary>
		bool _destroyed;
		/// <summary> [This is preliminary documentation and subject to change.]
		/// Gets a value indicating whether the control has input focus.
		/// </summary>
		public override bool Focused
		{
			get
			{
				if (_destroyed)
				{
					return false;
				}
				else
				{
					return base.Focused;
				}
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnGotFocus(EventArgs e)
		{
			// GotFocusMessage goes to the focused element's own dispatcher, not to the
			// container's. With no focused element, or a keyboard that is not a
			// WindowsKeyboardDevice, only the base event is raised.
			IElement focusedElement = null;
			var keyboard = (this as IElementContainer).Keyboard as WindowsKeyboardDevice;
			if (keyboard != null)
			{
				focusedElement = keyboard.FocusedElement;
			}
			if (focusedElement != null)
			{
				var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(KeyboardDevice.GotFocusMessage);
				switch (elementMessageDispatchOrder)
				{
					case ElementMessageDispatchOrder.BeforeContainer:
						focusedElement.Dispatcher.SynchronouslyDispatch(KeyboardDevice.GotFocusMessage, e);
						base.OnGotFocus(e);
						break;
					case ElementMessageDispatchOrder.AfterContainer:
						base.OnGotFocus(e);
						focusedElement.Dispatcher.SynchronouslyDispatch(KeyboardDevice.GotFocusMessage, e);
						break;
					default:
						base.OnGotFocus(e);
						break;
				}
			}
			else
			{
				base.OnGotFocus(e);
			}
		}

		/// <summary>Dispatches element messages by the container message pump.</summary>
		/// <param name="e">Parameters of the event.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			// Unlike OnGotFocus, LostFocusMessage goes through the container's dispatcher.
			var elementMessageDispatchOrder = this.GetElementMessageDispatchOrder(KeyboardDevice.LostFocusMessage);
			switch (elementMessageDispatchOrder)
			{
				case ElementMessageDispatchOrder.BeforeContainer:
					(this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.LostFocusMessage, e);
					base.OnLostFocus(e);
					break;
				case ElementMessageDispatchOrder.AfterContainer:
					base.OnLostFocus(e);
					(this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.LostFocusMessage, e);
					break;
				default:
					base.OnLostFocus(e);
					break;
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnGeatureNotify(GestureEventArgs e)
		{
			// Gesture handlers have no base event, so BeforeContainer and AfterContainer behave
			// alike: both dispatch. Any other order drops the gesture.
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.GestureNotifyMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.GestureNotifyMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnGeatureBegin(GestureEventArgs e)
		{
			// Same rule as OnGeatureNotify, applied to GestureBeginMessage.
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.GestureBeginMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.GestureBeginMessage, e);
			}
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnGeatureEnd(GestureEventArgs e)
		{
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.GestureEndMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.GestureEndMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnPanBegin(GestureEventArgs e)
		{
			// Same dispatch rule, applied to PanBeginMessage. ProcessGestureMessages calls this
			// when a pan gesture reports IsBegin.
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.PanBeginMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.PanBeginMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnPan(GestureEventArgs e)
		{
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.PanMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.PanMessage, e);
			}
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnPanEnd(GestureEventArgs e)
		{
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.PanEndMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.PanEndMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnPressAndTap(GestureEventArgs e)
		{
			// Same dispatch rule, applied to PressAndTapMessage.
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.PressAndTapMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.PressAndTapMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnRotateBegin(GestureEventArgs e)
		{
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.RotateBeginMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.RotateBeginMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnRotate(GestureEventArgs e)
		{
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.RotateMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.RotateMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnRotateEnd(GestureEventArgs e)
		{
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.RotateEndMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.RotateEndMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnTwoFingerTap(GestureEventArgs e)
		{
			// Same dispatch rule, applied to TwoFingerTapMessage.
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.TwoFingerTapMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.TwoFingerTapMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnZoomBegin(GestureEventArgs e)
		{
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.ZoomBeginMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.ZoomBeginMessage, e);
			}
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnZoom(GestureEventArgs e)
		{
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.ZoomMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.ZoomMessage, e);
			}
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnZoomEnd(GestureEventArgs e)
		{
			var orderOfNotifyingLower = this.GetElementMessageDispatchOrder(GestureDevice.ZoomEndMessage);
			if (orderOfNotifyingLower == ElementMessageDispatchOrder.BeforeContainer || orderOfNotifyingLower == ElementMessageDispatchOrder.AfterContainer)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.ZoomEndMessage, e);
			}
		}
		/// <summary>Indicates the handle of the window is destroyed.</summary>
		protected override void DestroyHandle()
		{
			// Once WM_DESTROY has been seen, and until a new WM_CREATE, a further destroy request
			// is ignored.
			if (_destroyed)
			{
				return;
			}
			base.DestroyHandle();
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="elementMessage">INTERNAL.</param>
		/// <returns>INTERNAL.</returns>
		internal virtual ElementMessageDispatchOrder GetElementMessageDispatchOrder(ElementMessage elementMessage) =>
			ElementMessageDispatchOrder.BeforeContainer;

		/// <summary>Window message procedure for the element container window. It runs the queued element messages and performs extra work before passing the window message on.</summary>
		/// <param name="m">The Windows message (<see cref="System.Windows.Forms.Message"/> structure).</param>
		protected override void WndProc(ref Message m)
		{
			// WM_RUNPUMP is the signal posted by the pump's Post. Dispatching RunPumpMessage
			// reaches the pump implementation's Send, which takes one queued message and processes
			// it. Returning here skips the pre-processors, the post-processors and base.WndProc.
			if (m.Msg == ElementContainer.WM_RUNPUMP)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(DispatchingElementMessagePump.RunPumpMessage, EventArgs.Empty);
				return;
			}
			else if (m.Msg == (int)Platform.Interop.Msgs.WM_PRINTCLIENT && m.WParam != IntPtr.Zero && this.Width > 0 && this.Height > 0)
			{
				// For WM_PRINTCLIENT with a device context, the control renders into a same-sized
				// off-screen bitmap, copies it onto the caller's context with SRCCOPY, and
				// restores WParam. A zero width or height falls through to the normal path, since
				// a bitmap cannot be zero-sized.
				var hOrigin = m.WParam;
				var width = this.Width;
				var height = this.Height;
				using (var buffer = new System.Drawing.Bitmap(width, height))
				using (var g = Graphics.FromImage(buffer))
				{
					var hdc = g.GetHdc();
					// Makes base.WndProc draw into the bitmap's context instead of the caller's.
					m.WParam = hdc;
					base.WndProc(ref m);
					Platform.UnsafeNativeMethods.BitBlt(hOrigin, 0, 0, width, height, hdc, 0, 0, (uint)Platform.Interop.RasterOperations.SRCCOPY);
					// Puts WParam back so the caller's message keeps its original context handle.
					m.WParam = hOrigin;
					g.ReleaseHdcInternal(hdc);
				}
				return;
			}
			else
			{
				// WM_CREATE clears _destroyed before anything else, so the rest of the handling
				// sees a live window.
				if (m.Msg == (int)Platform.Interop.Msgs.WM_CREATE)
				{
					_destroyed = false;
				}
				// Pre-processors run in registration order. The first one that returns true ends
				// all handling, post-processors included.
				for (int i = 0; i < _preProcessors.Count; i++)
				{
					if (_preProcessors[i](ref m))
					{
						return;
					}
				}

				// When the gesture device reports the message handled, the gesture info handle in
				// LParam is closed here and the base procedure never sees the message.
				if (m.Msg == Platform.NativeMethods.WM_GESTURE || m.Msg == Platform.NativeMethods.WM_GESTURENOTIFY)
				{
					if (this.ProcessGestureMessages(ref m))
					{
						Platform.UnsafeNativeMethods.CloseGestureInfoHandle(m.LParam);
						return;
					}
				}

				if (m.Msg == Platform.NativeMethods.WM_TABLET_QUERYSYSTEMGESTURESTATUS)
				{
					// Answered only when no custom touch behaviour is active and the element under
					// the point asks for press-and-hold to be turned off. The fixed result
					// 0x00010001 is returned and the message goes no further.
					if (!this.CustomTouchBehavior() && this.IsPressAndHoldEnabled(m))
					{
						m.Result = new IntPtr(0x00010001);
						return;
					}
				}

				// These three numbers are shifted up by 4, so later checks treat them as their
				// counterparts. For example, 0x0242 becomes 0x0246, then takes the
				// touch-registration branch below, and the shifted number is what base.WndProc
				// receives.
				if (m.Msg == 0x0241 ||
					m.Msg == 0x0242 ||
					m.Msg == 0x0243)
				{
					m.Msg += 4;
				}

				// Registers the window for touch with WantPalm when press-and-hold should be off
				// at that point, and unregisters it otherwise.
				if (m.Msg == 0x0246 && !this.CustomTouchBehavior())
				{
					if (this.IsPressAndHoldEnabled(m))
					{
						Platform.UnsafeNativeMethods.RegisterTouchWindow(this.Handle, Platform.NativeMethods.TouchWindowFlag.WantPalm);
					}
					else
					{
						Platform.UnsafeNativeMethods.UnregisterTouchWindow(this.Handle);
					}
				}

				// 0x0286 always, and 0x0282 and 0x0051 while ImeEnabled is false, go straight to
				// DefWndProc and bypass the control's base.WndProc. Post-processors still run
				// afterwards.
				if (m.Msg == 0x0286 ||

					!this.ImeEnabled && (
					m.Msg == 0x0282 ||
					m.Msg == 0x0051))
				{
					this.DefWndProc(ref m);
				}
				else
				{
					// If OnContextMenuPopup or an element marks the popup handled, base.WndProc
					// and the post-processors are skipped.
					if (m.Msg == (int)Platform.Interop.Msgs.WM_CONTEXTMENU && this.DispatchContextMenuMessage(ref m))
					{
						return;
					}
					if (m.Msg == (int)Platform.Interop.Msgs.WM_ENTERMENULOOP)
					{
						_enterMenuLoop = true;
					}
					if (m.Msg == (int)Platform.Interop.Msgs.WM_EXITMENULOOP)
					{
						_enterMenuLoop = false;
					}
					// While focus messages are prevented, WM_KILLFOCUS and WM_SETFOCUS are
					// consumed here. The result is set to zero, the system caret is destroyed, or
					// created and shown, directly, and base.WndProc never runs, so the control's
					// own focus handling is not triggered.
					if (_preventFocusMessage)
					{
						switch (m.Msg)
						{
							// Kill Focus
							case (int)Platform.Interop.Msgs.WM_KILLFOCUS:
								{
									m.Result = IntPtr.Zero;
									var element = (this as IElementContainer).Keyboard.FocusedElement;
									var container = element as IElementContainer;
									for (;
										container != null;
										container = container.Keyboard.FocusedElement as IElementContainer
									)
									{
									}
									if (container != null)
									{
										element = container;
									}

									// Uses the caret of the focused element's container. It falls
									// back to this control's caret when there is no focused
									// element or that caret is not a WindowsCaretDevice. With no
									// usable caret, the message is simply swallowed.
									var wincaret = element?.Container.Caret as WindowsCaretDevice;
									if (wincaret == null)
									{
										wincaret = _caret as WindowsCaretDevice;
										if (wincaret == null)
										{
											return;
										}
									}
									wincaret.SystemDestroyCaret();
								}
								return;
							// Focus
							case (int)Platform.Interop.Msgs.WM_SETFOCUS:
								{
									m.Result = IntPtr.Zero;
									var element = (this as IElementContainer).Keyboard.FocusedElement;
									var container = element as IElementContainer;
									for (;
										container != null;
										container = container.Keyboard.FocusedElement as IElementContainer
									)
									{
									}
									if (container != null)
									{
										element = container;
									}

									var wincaret = element?.Container.Caret as WindowsCaretDevice;
									if (wincaret == null)
									{
										wincaret = _caret as WindowsCaretDevice;
									}
									// The caret is recreated only when a caret shape (Face) has
									// been set.
									if (wincaret == null || wincaret.Face == null)
									{
										return;
									}
									wincaret.SystemCreateCaret();
									wincaret.SystemShowCaret();
								}
								return;
						}
					}
					// A non-zero LParam turns prevention on and zero turns it off. The flag
					// changes before base.WndProc sees this message and affects only later focus
					// messages.
					if (m.Msg == Platform.NativeMethods.WM_PREVENTFOCUSMESSAGE)
					{
						_preventFocusMessage = (m.LParam != IntPtr.Zero);
					}
					base.WndProc(ref m);
				}
			}
			// Post-processors see the message after handling, including any Result set by
			// base.WndProc or DefWndProc, and none of them can stop the others.
			for (int i = 0; i < _postProcessors.Count; i++)
			{
				_postProcessors[i](ref m);
			}
			// Set after the post-processors, so that during WM_DESTROY handling Focused and
			// IWin32Window.Handle still reflect the live window.
			if (m.Msg == (int)Platform.Interop.Msgs.WM_DESTROY)
			{
				_destroyed = true;
			}
		}
		/// <summary>INTERNAL.</summary>
		/// <param name="m">INTERNAL.</param>
		/// <returns>INTERNAL.</returns>
		internal virtual bool IsPressAndHoldEnabled(Message m)
		{
			// The low and high words of LParam are taken as the screen position, which is then
			// converted to client coordinates for the hit test.
			var x = NumberTranslator.LowWord(m.LParam);
			var y = NumberTranslator.HighWord(m.LParam);
			var point = new System.Drawing.Point(x, y);
			point = this.PointToClient(point);
			var element = Visual.HitTest(this, new System.Drawing.Point(point.X, point.Y));
			if (element != null)
			{
				// Returns true only when the element under the point supports IAwareGestureStatus
				// and asks for press-and-hold to be disabled there. No element, or an element
				// without that service, gives false.
				var status = (element as IChaos).Query<IAwareGestureStatus>();
				if (status != null)
				{
					if (status.ShouldDisablePressAndHoldBehaviorAt(point))
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>INTERNAL.</summary>
		/// <returns>INTERNAL.</returns>
		internal virtual bool CustomTouchBehavior()
		{
			// A subclass returning true turns off both the press-and-hold answer and the touch
			// registration in WndProc.
			return false;
		}
		/// <summary>Triggers a dispatching message.</summary>
		/// <param name="m">The message which triggered dispatching.</param>
		/// <returns>It returns <c>true</c> if handled; otherwise <c>false</c>.</returns>
		private bool DispatchContextMenuMessage(ref Message m)
		{
			var x = NumberTranslator.LowWord(m.LParam);
			var y = NumberTranslator.HighWord(m.LParam);
			var keyboardOrigin = false;
			var location = Point.Empty;
			// An LParam of -1 is the Windows marker for a menu requested from the keyboard. The
			// location then stays Point.Empty and keyboardOrigin is true. The cast keeps only the
			// low 32 bits of a 64-bit LParam.
			if ((int)(long)m.LParam == -1)
			{
				keyboardOrigin = true;
			}
			else
			{
				location = this.PointToClient(new Point(x, y));
			}
			var eventArgs = new ContextMenuPopupEventArgs(location, keyboardOrigin);
			// The control's own hook runs first. Elements get ContextMenuPopupMessage only when
			// the hook has not marked the args handled.
			this.OnContextMenuPopup(eventArgs);

			if (!eventArgs.Handled)
			{
				(this as IElement).Dispatcher.SynchronouslyDispatch(WindowContextMenuDevice.ContextMenuPopupMessage, eventArgs);
			}

			// Handled is read after the element dispatch, so an element can also stop the base
			// procedure.
			return eventArgs.Handled;
		}

		/// <summary>Processes gesture messages and returns value indicating whether to process gesutre messages.</summary>
		/// <param name="m">The <see cref="System.Windows.Forms.Message"/> to process.</param>
		/// <returns>It returns <c>true</c> if ran; otherwise <c>false</c>.</returns>
		private bool ProcessGestureMessages(ref Message m)
		{
			GestureEventArgs e;
			// The device decodes the message into args. The returned flag, not the args, decides
			// whether WndProc treats the message as consumed.
			var res = (_gesture as WindowsGestureDevice).ProcessMessage(ref m, out e);

			if (e != null)
			{
				// Gesture types not listed here are decoded but dispatched nowhere.
				switch (e.Type)
				{
					case GestureType.NOTIFY:
						this.OnGeatureNotify(e);
						break;

					case GestureType.BEGIN:
						this.OnGeatureBegin(e);
						break;

					case GestureType.END:
						this.OnGeatureEnd(e);
						break;

					// Pan, rotate and zoom are split into begin, end and ongoing calls by the
					// args' IsBegin and IsEnd flags, with IsBegin checked first.
					case GestureType.PAN:
						if (e.IsBegin)
						{
							this.OnPanBegin(e);
						}
						else if (e.IsEnd)
						{
							this.OnPanEnd(e);
						}
						else
						{
							this.OnPan(e);
						}
						break;

					case GestureType.PRESSANDTAP:
						this.OnPressAndTap(e);
						break;

					case GestureType.ROTATE:
						if (e.IsBegin)
						{
							this.OnRotateBegin(e);
						}
						else if (e.IsEnd)
						{
							this.OnRotateEnd(e);
						}
						else
						{
							this.OnRotate(e);
						}
						break;

					case GestureType.TWOFINGERTAP:
						this.OnTwoFingerTap(e);
						break;

					case GestureType.ZOOM:
						if (e.IsBegin)
						{
							this.OnZoomBegin(e);
						}
						else if (e.IsEnd)
						{
							this.OnZoomEnd(e);
						}
						else
						{
							this.OnZoom(e);
						}
						break;
				}
			}

			return res;
		}

		/// <summary>INTERNAL.</summary>
		/// <param name="e">INTERNAL.</param>
		internal virtual void OnContextMenuPopup(ContextMenuPopupEventArgs e)
		{
		}
		#endregion

		#region IWindowElementHost Members

		event WindowMessagePreProcess IWindowElementHost.PreProcess
		{
			add
			{
				// Duplicate registrations are kept, so a handler added twice runs twice. Remove
				// drops one occurrence.
				_preProcessors.Add(value);
			}
			remove
			{
				_preProcessors.Remove(value);
			}
		}

		event WindowMessagePostProcess IWindowElementHost.PostProcess
		{
			add
			{
				_postProcessors.Add(value);
			}
			remove
			{
				_postProcessors.Remove(value);
			}
		}


		void IWindowElementHost.DefaultProcess(ref Message m)
		{
			// Skips every stage of WndProc, including the pre- and post-processors.
			this.DefWndProc(ref m);
		}


		void IWindowElementHost.Process(ref Message m)
		{
			// Runs the full WndProc pipeline, including the pre- and post-processors.
			this.WndProc(ref m);
		}

		IntPtr IWin32Window.Handle
		{
			get
			{
				// Returns IntPtr.Zero rather than reading Control.Handle, which would create a
				// window when none exists. Also returns IntPtr.Zero after WM_DESTROY.
				if (!this.IsHandleCreated || _destroyed)
				{
					return IntPtr.Zero;
				}
				else
				{
					return this.Handle;
				}
			}
		}
		System.Windows.Forms.Control IControlElementHost.Control => this;

		protected override void OnPaint(PaintEventArgs e)
		{
			// Before the dispatcher has been read there is no display device, and only the base
			// paint runs. The display draws first, so Paint event handlers draw on top of the
			// elements.
			if (_display != null)
			{
				using (var pc = new Drawing.PaintContext(e.Graphics))
				{
					_display.OnPaint(pc, e.ClipRectangle);
				}
			}
			base.OnPaint(e);
		}
		#endregion

		/// <summary>Releases the resources used by the control and its child elements.</summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Child elements are disposed only on explicit disposal. Reading Children here
				// creates an empty collection if none existed.
				var children = (this as IElement).Children;
				for (int i = 0; i < children.Count; i++)
				{
					var disposable = children[i] as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			base.Dispose(disposing);
			// The IME object is disposed on both disposal paths, after the base, and the device
			// field is then cleared.
			var imeDevice = _ime as WindowsImeDevice;
			if (imeDevice != null && imeDevice.Ime != null)
			{
				imeDevice.Ime.Dispose();
				_ime = null;
			}
		}

		/// <summary>INTERNAL.</summary>
		internal bool ImeEnabled
		{
			get
			{
				return _imeEnabled;
			}
			set
			{
				// Turning the IME on re-applies the context mode through the diagnostics accessor,
				// by method name. Turning it off relies on DefaultImeMode and on the DefWndProc
				// routing in WndProc.
				if (_imeEnabled != value)
				{
					_imeEnabled = value;
					if (value)
					{
						new Diag::Accessor(this).Invoke("UpdateImeContextMode");
					}
				}
			}
		}

		/// <summary>Gets the default IME mode; the IME is disabled while it is turned off for this control.</summary>
		protected override ImeMode DefaultImeMode
		{
			get
			{
				// While the IME is turned off, the default mode is Disable.
				if (!_imeEnabled)
				{
					return ImeMode.Disable;
				}
				return base.DefaultImeMode;
			}
		}

		#region Implementation
		/// <summary>
		/// Turns element messages addressed to the container into hook calls or pump traffic. The
		/// lazy Dispatcher getter creates one per control.
		/// </summary>
		class ElementMessageDispatcher : IElementMessageDispatcher
		{
			ElementContainerControl _owner;

			public ElementMessageDispatcher(ElementContainerControl owner)
			{
				_owner = owner;
			}

			public void SynchronouslyDispatch(ElementMessage message, object args)
			{
				var c = _owner;
				// Messages for a disposed control are dropped.
				if (c == null || c.IsDisposed)
				{
					return;
				}
				// Structural messages call the virtual hooks directly and never enter the pump.
				if (message == Views.ViewSystem.Messages.ContainerChangedMessage)
				{
					_owner.OnElementContainerChanged(EventArgs.Empty);
				}
				else if (message == ElementCollection.ElementAddedMessage)
				{
					_owner.OnElementAdded(args as ElementEventArgs);
				}
				else if (message == ElementCollection.ElementRemovedMessage)
				{
					_owner.OnElementRemoved(args as ElementEventArgs);
				}
				else if (message == ElementContainer.AsynDispatchMessage && args is DispatchingElementMessage)
				{
					// An AsynDispatchMessage wraps another message. It is unwrapped and sent to
					// its source element's own dispatcher.
					var dm = args as DispatchingElementMessage;
					dm.Context.Source.Dispatcher.SynchronouslyDispatch(dm.Message, dm.Arguments);
				}
				else
				{
					DispatchingElementMessage rdm = null;
					DispatchingElementMessage dispatching;
					// A re-dispatch carries a message from another element. Its arguments are
					// rebuilt for this container, and the results are copied back after sending.
					if (message == ElementContainer.ReDispatchMessage
						|| message == FrameElementContainer.ReDispatchFrameElementMessageMessage)
					{
						rdm = args as DispatchingElementMessage;
						object eventargs = rdm.Arguments;
						if (eventargs is MouseEventArgs)
						{
							Control sourcecontrol = null;
							var element = rdm.Context.Source;
							// Walks up from the source element to the nearest Control, stopping at
							// a CosmicalElementContainer. If none is found, or it is disposed, the
							// message is dropped.
							do
							{
								if (element is Control)
								{
									sourcecontrol = element as Control;
									break;
								}
								element = element.Container;
							}
							while (element != null && !(element is CosmicalElementContainer));

							if (sourcecontrol == null || sourcecontrol.IsDisposed)
							{
								return;
							}
							if (c != null)
							{
								if (sourcecontrol != c)
								{
									var originalEventargs = eventargs as MouseEventArgs;
									// Mouse positions move from the source control's client frame
									// to this control's. For example, location (30, 40) in a
									// source whose client origin is at screen (100, 100) is screen
									// (130, 140), which for this control at screen (150, 120) is
									// (-20, 20). HandledMouseEventArgs keep their Handled flag.
									var location = c.PointToClient(sourcecontrol.PointToScreen(originalEventargs.Location));
									eventargs = eventargs is System.Windows.Forms.HandledMouseEventArgs ?
										new HandledMouseEventArgs(originalEventargs.Button, originalEventargs.Clicks, location.X, location.Y, originalEventargs.Delta, (eventargs as HandledMouseEventArgs).Handled)
										: new MouseEventArgs(originalEventargs.Button, originalEventargs.Clicks, location.X, location.Y, originalEventargs.Delta);
								}
							}
						}
						dispatching = new DispatchingElementMessage(rdm.Message, eventargs);
					}
					else
					{
						dispatching = new DispatchingElementMessage(message, args);
					}
					if (dispatching != null)
					{
						if (rdm != null)
						{
							dispatching.Context.Source = rdm.Context.OriginalSource;
							dispatching.Context.Destination = rdm.Context.Destination;
						}
						// The context Source is this container when the message enters the pump.
						dispatching.Context.Source = _owner;
						(_owner as IElementContainer).MessagePipe.Pump.Send(dispatching);
						// Send is synchronous, so once it returns the Handled results can be
						// copied back to the original args and context for whoever re-dispatched.
						if (rdm != null)
						{
							if (rdm.Arguments is HandledMouseEventArgs
								&& dispatching.Arguments is HandledMouseEventArgs)
							{
								(rdm.Arguments as HandledMouseEventArgs).Handled = (dispatching.Arguments as HandledMouseEventArgs).Handled;
							}
							rdm.Context.Handled = dispatching.Context.Handled;
						}
					}
				}
			}

			public void AsynchronouslyDispatch(ElementMessage message, object args)
			{
				// Structural messages are never posted. They take effect only through
				// SynchronouslyDispatch.
				if (message == Views.ViewSystem.Messages.ContainerChangedMessage
					|| message == ElementCollection.ElementAddedMessage
					|| message == ElementCollection.ElementRemovedMessage
					)
				{
					return;
				}

				// Posted messages enter the pump queue and are processed later, one per
				// WM_RUNPUMP.
				var msg = new DispatchingElementMessage(message, args);
				msg.Context.Source = _owner;
				(_owner as IElementContainer).MessagePipe.Pump.Post(msg);
			}
		}

		/// <summary>
		/// Holds posted messages in a first-in, first-out queue and links them to the window's
		/// message loop.
		/// </summary>
		class DispatchingElementMessagePumpImpl : ElementContainer.DispatchingElementMessagePumpImpl
		{
			System.Collections.Generic.Queue<DispatchingElementMessage> _queue;
			ElementContainerControl _owner;
			public DispatchingElementMessagePumpImpl(GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.ElementContainerControl owner)
				: base(owner)
			{
				_owner = owner;
				_queue = new System.Collections.Generic.Queue<DispatchingElementMessage>();
			}
			public override void Post(DispatchingElementMessage m)
			{
				// RunPumpMessage is reserved for draining the queue, so posting one throws.
				if (m.Message == DispatchingElementMessagePump.RunPumpMessage)
				{
					throw new ExecutionEngineException("You can not post a RunPump message");
				}
				_queue.Enqueue(m);
				// One WM_RUNPUMP is posted per queued message, so each of those window messages
				// drains exactly one entry. Reading Handle creates the window if it does not exist
				// yet.
				Platform.UnsafeNativeMethods.PostMessage(_owner.Handle, WM_RUNPUMP, 0, 0);
			}
			public override void Send(DispatchingElementMessage m)
			{
				if (m.Message == DispatchingElementMessagePump.RunPumpMessage)
				{
					// A RunPump arriving with an empty queue means it has no matching Post, and it
					// throws.
					if (_queue.Count == 0)
					{
						throw new ExecutionEngineException("Invalid RunPump message");
					}
					// The RunPump message is replaced by the oldest queued message, which is then
					// processed as if it had been sent directly.
					m = _queue.Dequeue();
				}
				// Messages other than RunPump are processed at once, ahead of anything still
				// waiting in the queue.
				base.InnerProcess(m);
			}
		}
		#endregion
	}
}
