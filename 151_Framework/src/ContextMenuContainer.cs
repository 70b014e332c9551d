/*
 * Routes mouse, keyboard, focus, gesture and context-menu input delivered through
 * GrapeCity.Framework.Views.IInputable to this element's own virtual hooks and handler lists. Each
 * routed method first calls a preview hook with the raw arguments. In most methods it then raises
 * the matching On* method only when the RoutingContext names this element as its destination and
 * nothing has marked the route handled. Mouse points and gesture offsets are converted from
 * container to visual coordinates before that call. Two private flags turn repeated enter, leave
 * and focus notifications into single MouseIn/MouseOut and FocusIn/FocusOut transitions, while
 * static helpers resolve an element's container to set or test focus and capture.
 */
using System;
using System.Drawing;

/// <summary>
/// Public events live in the inherited Events list under the static key objects declared at the end
/// of the class, so an instance with no subscribers stores no delegates for them.
/// </summary>
internal class ContextMenuContainer : VisualElement, GrapeCity.Framework.Views.IInputable
{
	// Whether the mouse is inside; drives OnMouseIn and OnMouseOut
	private bool isMouseIn = false;

	// Whether the focus is inside; drives OnFocusIn and OnFocusOut
	private bool isFocusIn = false;

	/// <summary>
	/// Every element along the route gets the preview call with container coordinates, but only the
	/// destination raises its MouseClick event, and only if no earlier step set b.Handled.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseClick(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
		this.OnPreviewMouseClick(a, b);
		// The identity check, not equality, decides the destination, so an element that merely
		// equals this one still gets only the preview call.
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			// For example, if PointContainerToVisual maps container point (100, 40) to (20, 10),
			// handlers see X=20, Y=10, while button, clicks and delta are copied unchanged.
			Point x = this.PointContainerToVisual(a.Location);
			// MouseEventArgs has read-only coordinates, so a new object is built and the caller's
			// args keep their container coordinates for any later use on the route.
			System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs(a.Button, a.Clicks, x.X, x.Y, a.Delta);
			this.OnMouseClick(args);
		}
	}
	/// <summary>
	/// Same preview-then-destination pattern as MouseClick, with the same coordinate conversion and
	/// copied button, clicks and delta.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseDoubleClick(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
		this.OnPreviewMouseDoubleClick(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			Point x = this.PointContainerToVisual(a.Location);
			System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs(a.Button, a.Clicks, x.X, x.Y, a.Delta);
			this.OnMouseDoubleClick(args);
		}
	}

	/// <summary>
	/// Mouse-down follows the click pattern; preview hooks see the raw container-space args even
	/// when this element is not the destination.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseDown(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
		this.OnPreviewMouseDown(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			Point x = this.PointContainerToVisual(a.Location);
			System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs(a.Button, a.Clicks, x.X, x.Y, a.Delta);
			this.OnMouseDown(args);
		}
	}

	/// <summary>
	/// Mouse-up follows the click pattern; handlers receive visual coordinates only when this
	/// element is the unhandled destination.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseUp(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
		this.OnPreviewMouseUp(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			Point x = this.PointContainerToVisual(a.Location);
			System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs(a.Button, a.Clicks, x.X, x.Y, a.Delta);
			this.OnMouseUp(args);
		}
	}

	/// <summary>
	/// Mouse-move follows the click pattern, so it builds a new args object and converts the point
	/// on every move that reaches the destination.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseMove(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
		this.OnPreviewMouseMove(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			Point x = this.PointContainerToVisual(a.Location);
			System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs(a.Button, a.Clicks, x.X, x.Y, a.Delta);
			this.OnMouseMove(args);
		}
	}

	/// <summary>
	/// Unlike the other mouse routes, the wheel route carries a Handled flag through to handlers
	/// and copies it back to the caller's args afterwards.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseWheel(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
		this.OnPreviewMouseWheel(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			Point x = this.PointContainerToVisual(a.Location);
			// A plain MouseEventArgs has no Handled flag, so the forwarded args start unhandled in
			// that case.
			bool handled = false;
			if (a is System.Windows.Forms.HandledMouseEventArgs)
			{
				handled = ((System.Windows.Forms.HandledMouseEventArgs)a).Handled;
			}
			// A HandledMouseEventArgs is passed where OnMouseWheel expects MouseEventArgs, so
			// subscribers can cast it and set Handled.
			System.Windows.Forms.HandledMouseEventArgs args = new System.Windows.Forms.HandledMouseEventArgs(a.Button, a.Clicks, x.X, x.Y, a.Delta, handled);
			this.OnMouseWheel(args);
			// Writing args.Handled back lets the code that raised the original wheel args see that
			// a handler consumed it; plain MouseEventArgs have nowhere to store it and are left as
			// they are.
			if (a is System.Windows.Forms.HandledMouseEventArgs)
			{
				((System.Windows.Forms.HandledMouseEventArgs)a).Handled = args.Handled;
			}
		}
	}
	/// <summary>
	/// MouseIn fires before the preview hook and MouseEnter, and the flag keeps it to once per
	/// stay. IsMouseOver is also true when the hot element is a descendant, so entering a child
	/// after this element leaves isMouseIn true and raises no second MouseIn.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseEnter(System.EventArgs a, RoutingContext b)
	{
		if (!this.isMouseIn && this.IsMouseOver)
		{
			this.isMouseIn = true;
			this.OnMouseIn(a);
		}
		// The preview hook runs whether or not this element is the destination; MouseIn has
		// already been decided above and does not depend on b.Handled.
		this.OnPreviewMouseEnter(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			this.OnMouseEnter(a);
		}
	}

	/// <summary>
	/// Hover follows the preview-then-destination pattern without any coordinate conversion, since
	/// EventArgs carries no location.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseHover(System.EventArgs a, RoutingContext b)
	{
		this.OnPreviewMouseHover(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			this.OnMouseHover(a);
		}
	}
	/// <summary>
	/// Order is the reverse of MouseEnter: preview and MouseLeave first, then MouseOut. MouseOut
	/// fires only when the hot element is neither this element nor beneath it, so moving from this
	/// element into one of its children keeps isMouseIn true.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseLeave(System.EventArgs a, RoutingContext b)
	{
		this.OnPreviewMouseLeave(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			this.OnMouseLeave(a);
		}
		// Both conditions are needed: the flag stops a second MouseOut, and IsMouseOver stops
		// MouseOut while the mouse is still on a descendant.
		if (this.isMouseIn && !this.IsMouseOver)
		{
			this.isMouseIn = false;
			this.OnMouseOut(a);
		}
	}

	/// <summary>
	/// This route has no preview hook and ignores b.Handled; only the destination identity decides
	/// whether MouseCaptureChanged is raised.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.MouseCaptureChanged(System.EventArgs a, RoutingContext b)
	{
		if (object.ReferenceEquals(b.Destination, this))
		{
			this.OnMouseCaptureChanged(a);
		}
	}
	/// <summary>
	/// Besides the route's Handled flag, the key args' own Handled is checked, so a preview hook
	/// that sets a.Handled on the shared args object stops KeyDown from being raised.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.KeyDown(System.Windows.Forms.KeyEventArgs a, RoutingContext b)
	{
		this.OnPreviewKeyDown(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled && !a.Handled)
		{
			this.OnKeyDown(a);
		}
	}
	/// <summary>
	/// KeyPress uses the same double Handled check as KeyDown, with KeyPressEventArgs.Handled as
	/// the second gate.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.KeyPress(System.Windows.Forms.KeyPressEventArgs a, RoutingContext b)
	{
		this.OnPreviewKeyPress(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled && !a.Handled)
		{
			this.OnKeyPress(a);
		}
	}

	/// <summary>
	/// KeyUp uses the same double Handled check, so a handled KeyDown does not by itself suppress
	/// KeyUp; each key event carries its own args.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.KeyUp(System.Windows.Forms.KeyEventArgs a, RoutingContext b)
	{
		this.OnPreviewKeyUp(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled && !a.Handled)
		{
			this.OnKeyUp(a);
		}
	}
	/// <summary>
	/// FocusIn depends only on the flag, not on ContainsFocus, so the first GotFocus routed through
	/// this element raises it once until LostFocus clears the flag. GotFocus has no preview hook.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.GotFocus(System.EventArgs a, RoutingContext b)
	{
		if (!this.isFocusIn)
		{
			this.isFocusIn = true;
			this.OnFocusIn(a);
		}
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			this.OnGotFocus(a);
		}
	}
	/// <summary>
	/// ContainsFocus is read after OnLostFocus, so if focus moved to another descendant of this
	/// element the flag stays set and FocusOut is not raised.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.LostFocus(System.EventArgs a, RoutingContext b)
	{
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			this.OnLostFocus(a);
		}
		if (this.isFocusIn && !this.ContainsFocus)
		{
			this.isFocusIn = false;
			this.OnFocusOut(a);
		}
	}

	/// <summary>
	/// Gesture args are rebased with a single offset, the visual position of the container origin
	/// (0, 0), rather than by converting each point; GestureEventArgs.TransformArgs applies that
	/// offset and returns the args handed to the hook.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.GestureNotify(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewGestureNotify(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnGestureNotify(args);
		}
	}

	/// <summary>
	/// Same pattern as GestureNotify; the offset is recomputed on each call, so it follows any
	/// change in this element's position between gesture steps.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.GestureBegin(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewGestureBegin(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnGestureBegin(args);
		}
	}

	/// <summary>
	/// Same pattern as GestureNotify: preview with raw args, then rebased args for the destination
	/// only.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.GestureEnd(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewGestureEnd(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnGestureEnd(args);
		}
	}
	/// <summary>
	/// Pan steps use the same rebasing, so OnPanBegin, OnPan and OnPanEnd all receive args in the
	/// same visual space.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.PanBegin(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewPanBegin(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnPanBegin(args);
		}
	}
	/// <summary>
	/// Same pattern as PanBegin, raised for each pan step that reaches this element unhandled.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.Pan(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewPan(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnPan(args);
		}
	}
	/// <summary>
	/// Same pattern as PanBegin, closing the pan sequence for the destination.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.PanEnd(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewPanEnd(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnPanEnd(args);
		}
	}
	/// <summary>
	/// Same preview-then-destination pattern with the origin offset.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.PressAndTap(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewPressAndTap(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnPressAndTap(args);
		}
	}
	/// <summary>
	/// Rotate steps follow the same pattern as the pan steps.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.RotateBegin(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewRotateBegin(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnRotateBegin(args);
		}
	}
	/// <summary>
	/// Same pattern as RotateBegin.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.Rotate(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewRotate(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnRotate(args);
		}
	}

	/// <summary>
	/// Same pattern as RotateBegin.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.RotateEnd(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewRotateEnd(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnRotateEnd(args);
		}
	}

	/// <summary>
	/// Same preview-then-destination pattern with the origin offset.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.TwoFingerTap(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewTwoFingerTap(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnTwoFingerTap(args);
		}
	}
	/// <summary>
	/// Zoom steps follow the same pattern as the pan and rotate steps.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.ZoomBegin(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewZoomBegin(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnZoomBegin(args);
		}
	}

	/// <summary>
	/// Same pattern as ZoomBegin.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.Zoom(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewZoom(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnZoom(args);
		}
	}
	/// <summary>
	/// Same pattern as ZoomBegin.
	/// </summary>
	void GrapeCity.Framework.Views.IInputable.ZoomEnd(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
		this.OnPreviewZoomEnd(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled)
		{
			GrapeCity.Framework.Views.GestureEventArgs args = GrapeCity.Framework.Views.GestureEventArgs.TransformArgs(a, this.PointContainerToVisual(new Point(0, 0)));
			this.OnZoomEnd(args);
		}
	}

	// ==================================
	// Events Related to the Element Tree
	// ==================================
	public event EventHandler ParentChanged
	{
		// Adding and removing go through the EventHandlerList under parentChangedKey, which
		// combines every handler registered under that key into one delegate.
		add
		{
			this.Events.AddHandler(parentChangedKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(parentChangedKey, value);
		}
	}

	/// <summary>
	/// Stored under containerChangedKey; because each key is a distinct object, this list entry
	/// never mixes with ParentChanged handlers.
	/// </summary>
	public event EventHandler ContainerChanged
	{
		add
		{
			this.Events.AddHandler(containerChangedKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(containerChangedKey, value);
		}
	}
	/// <summary>
	/// Stored under elementAddedKey in the same Events list.
	/// </summary>
	public event EventHandler ElementAdded
	{
		add
		{
			this.Events.AddHandler(elementAddedKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(elementAddedKey, value);
		}
	}
	/// <summary>
	/// Stored under elementRemovedKey in the same Events list.
	/// </summary>
	public event EventHandler ElementRemoved
	{
		add
		{
			this.Events.AddHandler(elementRemovedKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(elementRemovedKey, value);
		}
	}
	/// <summary>
	/// Stored under visibleChangedKey in the same Events list.
	/// </summary>
	public event EventHandler VisibleChanged
	{
		add
		{
			this.Events.AddHandler(visibleChangedKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(visibleChangedKey, value);
		}
	}

	// ==================================
	// Events Related to Keyboard Input
	// ==================================
	protected virtual void OnPreviewKeyDown(System.Windows.Forms.KeyEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// The lookup returns the combined delegate for keyDownKey, or null when no handler has
	/// subscribed, in which case nothing is invoked. An override should call the base method, or
	/// KeyDown subscribers are never notified.
	/// </summary>
	protected virtual void OnKeyDown(System.Windows.Forms.KeyEventArgs a)
	{
		System.Windows.Forms.KeyEventHandler handler = (System.Windows.Forms.KeyEventHandler)Events[keyDownKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	/// <summary>
	/// Subscribers receive the same KeyEventArgs instance that the routing code checked, so setting
	/// Handled here is visible to the caller.
	/// </summary>
	public event System.Windows.Forms.KeyEventHandler KeyDown
	{
		add
		{
			this.Events.AddHandler(keyDownKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(keyDownKey, value);
		}
	}

	/// <summary>
	/// Empty by default; it runs for every element on the route, so an override can set a.Handled
	/// or mark the route handled before the destination's OnKeyDown is considered.
	/// </summary>
	protected virtual void OnPreviewKeyPress(System.Windows.Forms.KeyPressEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Raises KeyPress only when handlers are registered under keyPressKey.
	/// </summary>
	protected virtual void OnKeyPress(System.Windows.Forms.KeyPressEventArgs a)
	{
		System.Windows.Forms.KeyPressEventHandler handler = (System.Windows.Forms.KeyPressEventHandler)Events[keyPressKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event System.Windows.Forms.KeyPressEventHandler KeyPress
	{
		add
		{
			this.Events.AddHandler(keyPressKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(keyPressKey, value);
		}
	}

	protected virtual void OnPreviewKeyUp(System.Windows.Forms.KeyEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Raises KeyUp only when handlers are registered under keyUpKey.
	/// </summary>
	protected virtual void OnKeyUp(System.Windows.Forms.KeyEventArgs a)
	{
		System.Windows.Forms.KeyEventHandler handler = (System.Windows.Forms.KeyEventHandler)Events[keyUpKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event System.Windows.Forms.KeyEventHandler KeyUp
	{
		add
		{
			this.Events.AddHandler(keyUpKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(keyUpKey, value);
		}
	}

	// =========================================
	// Events Related to Focus
	// =========================================
	protected virtual void OnGotFocus(EventArgs a)
	{
		// Raised only from the routed GotFocus when this element is the unhandled destination;
		// FocusIn is the separate subtree-level notification.
		EventHandler handler = (EventHandler)Events[gotFocusKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	protected virtual void OnLostFocus(EventArgs a)
	{
		// Raised before the routed LostFocus decides whether FocusOut is also needed.
		EventHandler handler = (EventHandler)Events[lostFocusKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event EventHandler GotFocus
	{
		add
		{
			this.Events.AddHandler(gotFocusKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(gotFocusKey, value);
		}
	}

	public event EventHandler LostFocus
	{
		add
		{
			this.Events.AddHandler(lostFocusKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(lostFocusKey, value);
		}
	}

	// ================================
	// Events Related to Mouse Input
	// ================================
	protected virtual void OnPreviewMouseClick(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Receives args already converted to visual coordinates by the routed MouseClick.
	/// </summary>
	protected virtual void OnMouseClick(System.Windows.Forms.MouseEventArgs a)
	{
		System.Windows.Forms.MouseEventHandler handler = (System.Windows.Forms.MouseEventHandler)Events[mouseClickKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event System.Windows.Forms.MouseEventHandler MouseClick
	{
		add
		{
			this.Events.AddHandler(mouseClickKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseClickKey, value);
		}
	}

	protected virtual void OnPreviewMouseDoubleClick(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Receives converted coordinates like OnMouseClick.
	/// </summary>
	protected virtual void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs a)
	{
		System.Windows.Forms.MouseEventHandler handler = (System.Windows.Forms.MouseEventHandler)Events[mouseDoubleClickKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event System.Windows.Forms.MouseEventHandler MouseDoubleClick
	{
		add
		{
			this.Events.AddHandler(mouseDoubleClickKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseDoubleClickKey, value);
		}
	}

	protected virtual void OnPreviewMouseDown(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Receives converted coordinates like OnMouseClick.
	/// </summary>
	protected virtual void OnMouseDown(System.Windows.Forms.MouseEventArgs a)
	{
		System.Windows.Forms.MouseEventHandler handler = (System.Windows.Forms.MouseEventHandler)Events[mouseDownKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event System.Windows.Forms.MouseEventHandler MouseDown
	{
		add
		{
			this.Events.AddHandler(mouseDownKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseDownKey, value);
		}
	}

	protected virtual void OnPreviewMouseMove(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Receives converted coordinates like OnMouseClick.
	/// </summary>
	protected virtual void OnMouseMove(System.Windows.Forms.MouseEventArgs a)
	{
		System.Windows.Forms.MouseEventHandler handler = (System.Windows.Forms.MouseEventHandler)Events[mouseMoveKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event System.Windows.Forms.MouseEventHandler MouseMove
	{
		add
		{
			this.Events.AddHandler(mouseMoveKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseMoveKey, value);
		}
	}

	protected virtual void OnPreviewMouseUp(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Receives converted coordinates like OnMouseClick.
	/// </summary>
	protected virtual void OnMouseUp(System.Windows.Forms.MouseEventArgs a)
	{
		System.Windows.Forms.MouseEventHandler handler = (System.Windows.Forms.MouseEventHandler)Events[mouseUpKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event System.Windows.Forms.MouseEventHandler MouseUp
	{
		add
		{
			this.Events.AddHandler(mouseUpKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseUpKey, value);
		}
	}

	protected virtual void OnPreviewMouseWheel(System.Windows.Forms.MouseEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Called from the wheel route with a HandledMouseEventArgs, whose Handled value is copied back
	/// to the original args after this returns.
	/// </summary>
	protected virtual void OnMouseWheel(System.Windows.Forms.MouseEventArgs a)
	{
		System.Windows.Forms.MouseEventHandler handler = (System.Windows.Forms.MouseEventHandler)Events[mouseWheelKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event System.Windows.Forms.MouseEventHandler MouseWheel
	{
		add
		{
			this.Events.AddHandler(mouseWheelKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseWheelKey, value);
		}
	}

	protected virtual void OnPreviewMouseEnter(EventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Raised only for the destination, after any MouseIn transition has already fired.
	/// </summary>
	protected virtual void OnMouseEnter(EventArgs a)
	{
		EventHandler handler = (EventHandler)Events[mouseEnterKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}

	public event EventHandler MouseEnter
	{
		add
		{
			this.Events.AddHandler(mouseEnterKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseEnterKey, value);
		}
	}

	protected virtual void OnPreviewMouseHover(EventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Raised only for the unhandled destination of a hover route.
	/// </summary>
	protected virtual void OnMouseHover(EventArgs a)
	{
		EventHandler handler = (EventHandler)Events[mouseHoverKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event EventHandler MouseHover
	{
		add
		{
			this.Events.AddHandler(mouseHoverKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseHoverKey, value);
		}
	}

	protected virtual void OnPreviewMouseLeave(EventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Raised before the MouseOut check, so handlers here still see isMouseIn set.
	/// </summary>
	protected virtual void OnMouseLeave(EventArgs a)
	{
		EventHandler handler = (EventHandler)Events[mouseLeaveKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event EventHandler MouseLeave
	{
		add
		{
			this.Events.AddHandler(mouseLeaveKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseLeaveKey, value);
		}
	}

	/// <summary>
	/// Raised whenever this element is the destination, even when the route is already handled.
	/// </summary>
	protected virtual void OnMouseCaptureChanged(EventArgs a)
	{
		EventHandler handler = (EventHandler)Events[mouseCaptureChangedKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event EventHandler MouseCaptureChanged
	{
		add
		{
			this.Events.AddHandler(mouseCaptureChangedKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseCaptureChangedKey, value);
		}
	}


	// =============================================
	// Events Related to Gestures
	// =============================================
	protected virtual void OnPreviewGestureNotify(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Gesture hooks are empty and have no public events, so gesture input has an effect only in
	/// subclasses that override them.
	/// </summary>
	protected virtual void OnGestureNotify(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewGestureBegin(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}
	protected virtual void OnGestureBegin(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewGestureEnd(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}

	protected virtual void OnGestureEnd(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}
	protected virtual void OnPreviewPanBegin(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}

	protected virtual void OnPanBegin(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewPan(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}

	protected virtual void OnPan(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewPanEnd(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}
	protected virtual void OnPanEnd(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewPressAndTap(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}
	protected virtual void OnPressAndTap(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewRotateBegin(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}

	protected virtual void OnRotateBegin(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewRotate(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}

	protected virtual void OnRotate(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}
	protected virtual void OnPreviewRotateEnd(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}

	protected virtual void OnRotateEnd(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}
	protected virtual void OnPreviewTwoFingerTap(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}

	protected virtual void OnTwoFingerTap(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewZoomBegin(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}
	protected virtual void OnZoomBegin(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewZoom(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}
	protected virtual void OnZoom(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}

	protected virtual void OnPreviewZoomEnd(GrapeCity.Framework.Views.GestureEventArgs a, RoutingContext b)
	{
	}
	protected virtual void OnZoomEnd(GrapeCity.Framework.Views.GestureEventArgs a)
	{
	}
	// ========================
	// Focus Related
	// ========================
	/// <summary>
	/// True when the container's hot element is this element or lies beneath it. While another
	/// window holds the mouse capture and this container does not, no element is under the mouse.
	/// </summary>
	public bool IsMouseOver
	{
		// The mouse service may be absent, in which case nothing is over this element.
		get
		{
			if (Container.Mouse == null)
			{
				return false;
			}
			// When some window holds the capture through GetCapture but this container's mouse
			// does not, the hot element is not trusted.
			if (!Container.Mouse.Capture && NativeMethods.GetCapture() != System.IntPtr.Zero)
			{
				return false;
			}
			// Matches either this element itself or any element that IsAncestor places beneath it,
			// which is what lets child elements keep this one marked as under the mouse.
			return object.ReferenceEquals(Container.Mouse.HotElement, this) || ViewElement.IsAncestor(this, Container.Mouse.HotElement);
		}
	}
	public bool ContainsFocus
	{
		get
		{
			if (Container.Keyboard == null)
			{
				return false;
			}
			// Because && binds tighter than ||, this element being focused is enough; otherwise
			// the keyboard must hold focus and the focused element must lie beneath this one.
			return this.Focused || Container.Keyboard.Focused && ViewElement.IsAncestor(this, Container.Keyboard.FocusedElement);
		}
	}

	/// <summary>
	/// MouseIn and MouseOut fire once per entry into and exit from this element together with its
	/// descendants, unlike MouseEnter and MouseLeave, which fire per routed notification.
	/// </summary>
	public event EventHandler MouseIn
	{
		add
		{
			this.Events.AddHandler(mouseInKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseInKey, value);
		}
	}
	/// <summary>
	/// Raised from the routed MouseEnter only when isMouseIn flips from false to true.
	/// </summary>
	protected virtual void OnMouseIn(EventArgs a)
	{
		EventHandler handler = (EventHandler)Events[mouseInKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event EventHandler MouseOut
	{
		add
		{
			this.Events.AddHandler(mouseOutKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(mouseOutKey, value);
		}
	}
	/// <summary>
	/// Raised from the routed MouseLeave only when isMouseIn flips back to false.
	/// </summary>
	protected virtual void OnMouseOut(EventArgs a)
	{
		EventHandler handler = (EventHandler)Events[mouseOutKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event EventHandler FocusIn
	{
		add
		{
			this.Events.AddHandler(focusInKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(focusInKey, value);
		}
	}

	/// <summary>
	/// Raised from the routed GotFocus only when isFocusIn flips from false to true.
	/// </summary>
	protected virtual void OnFocusIn(EventArgs a)
	{
		EventHandler handler = (EventHandler)Events[focusInKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}
	public event EventHandler FocusOut
	{
		add
		{
			this.Events.AddHandler(focusOutKey, value);
		}
		remove
		{
			this.Events.RemoveHandler(focusOutKey, value);
		}
	}
	/// <summary>
	/// Raised from the routed LostFocus only once focus has left both this element and its
	/// descendants.
	/// </summary>
	protected virtual void OnFocusOut(EventArgs a)
	{
		EventHandler handler = (EventHandler)Events[focusOutKey];
		if (handler != null)
		{
			handler(this, a);
		}
	}

	/// <summary>
	/// Follows the key-event pattern: the destination's hook runs only if neither the route nor the
	/// ContextMenuEventArgs has been marked handled, so a preview override can cancel it.
	/// </summary>
	internal void ContextMenuPopup(ContextMenuEventArgs a, RoutingContext b)
	{
		this.OnPreviewContextMenuPopup(a, b);
		if (object.ReferenceEquals(b.Destination, this) && !b.Handled && !a.Handled)
		{
			this.OnContextMenuPopup(a);
		}
	}
	protected virtual void OnPreviewContextMenuPopup(ContextMenuEventArgs a, RoutingContext b)
	{
	}
	/// <summary>
	/// Empty by default; subclasses override it to react to the popup request for this element.
	/// </summary>
	protected virtual void OnContextMenuPopup(ContextMenuEventArgs a)
	{
	}
	/// <summary>
	/// Requires both that the keyboard holds focus and that its focused element is this instance; a
	/// null keyboard yields false.
	/// </summary>
	public bool Focused
	{
		get
		{
			if (Container.Keyboard == null)
			{
				return false;
			}
			return Container.Keyboard.Focused && object.ReferenceEquals(Container.Keyboard.FocusedElement, this);
		}
	}

	/// <summary>
	/// Returns whether focus actually landed on this element, as re-checked by the static overload.
	/// </summary>
	public bool Focus()
	{
		return Focus((GrapeCity.Framework.Views.IElement)this);
	}

	/// <summary>
	/// Reading is true only while capture is on and this instance is the captured element; setting
	/// goes through SetCapture, so false releases capture for whatever element holds it.
	/// </summary>
	public bool Capture
	{
		get
		{
			return Container.Mouse.Capture && object.ReferenceEquals(Container.Mouse.CapturedElement, this);
		}
		set
		{
			SetCapture(this, value);
		}
	}

	/// <summary>
	/// An element that is itself a container is tested against its own keyboard; any other element
	/// uses the keyboard of the container it belongs to.
	/// </summary>
	public static bool IsFocused(GrapeCity.Framework.Views.IElement a)
	{
		GrapeCity.Framework.Views.IElementContainer container;
		if (a is GrapeCity.Framework.Views.IElementContainer)
		{
			container = a as GrapeCity.Framework.Views.IElementContainer;
		}
		else
		{
			container = a.Container;
		}
		return container.Keyboard.Focused && object.ReferenceEquals(container.Keyboard.FocusedElement, a);
	}
	/// <summary>
	/// Resolves the container the same way as IsFocused, then requires both capture on and this
	/// element captured.
	/// </summary>
	public static bool IsCaptured(GrapeCity.Framework.Views.IElement a)
	{
		GrapeCity.Framework.Views.IElementContainer container;
		if (a is GrapeCity.Framework.Views.IElementContainer)
		{
			container = a as GrapeCity.Framework.Views.IElementContainer;
		}
		else
		{
			container = a.Container;
		}
		return container.Mouse.Capture && object.ReferenceEquals(container.Mouse.CapturedElement, a);
	}
	/// <summary>
	/// The result comes from re-reading IsFocused, so it is false if the keyboard did not accept
	/// the element as focused.
	/// </summary>
	public static bool Focus(GrapeCity.Framework.Views.IElement a)
	{
		GrapeCity.Framework.Views.IElementContainer container;
		if (a is GrapeCity.Framework.Views.IElementContainer)
		{
			container = a as GrapeCity.Framework.Views.IElementContainer;
		}
		else
		{
			container = a.Container;
		}
		// When the keyboard already has focus, moving the focused element is enough.
		if (container.Keyboard.Focused)
		{
			container.Keyboard.FocusedElement = a;
			return IsFocused(a);
		}
		else
		{
			// Otherwise the target element is assigned first and the keyboard is then asked to
			// take focus.
			container.Keyboard.FocusedElement = a;
			container.Keyboard.Focus();
			return IsFocused(a);
		}
	}
	/// <summary>
	/// Capture is per container: setting it replaces any previously captured element, and releasing
	/// clears the captured element whichever element held it.
	/// </summary>
	public static void SetCapture(GrapeCity.Framework.Views.IElement a, bool b)
	{
		GrapeCity.Framework.Views.IElementContainer container;
		if (a is GrapeCity.Framework.Views.IElementContainer)
		{
			container = a as GrapeCity.Framework.Views.IElementContainer;
		}
		else
		{
			container = a.Container;
		}
		if (b)
		{
			// The element is assigned before capture is switched on, so the capture starts with
			// its target already recorded.
			container.Mouse.CapturedElement = a;
			container.Mouse.Capture = true;
		}
		else
		{
			container.Mouse.CapturedElement = null;
			container.Mouse.Capture = false;
		}
	}

	/// <summary>
	/// Each key is a distinct object used only by reference as an EventHandlerList key; being
	/// static, the same keys serve every instance while each instance keeps its own Events list.
	/// </summary>
	private static readonly object parentChangedKey = new object();
	private static readonly object containerChangedKey = new object();
	private static readonly object elementAddedKey = new object();
	private static readonly object elementRemovedKey = new object();
	private static readonly object visibleChangedKey = new object();
	private static readonly object keyDownKey = new object();
	private static readonly object keyPressKey = new object();
	private static readonly object keyUpKey = new object();
	private static readonly object gotFocusKey = new object();
	private static readonly object lostFocusKey = new object();
	private static readonly object mouseClickKey = new object();
	private static readonly object mouseDoubleClickKey = new object();
	private static readonly object mouseDownKey = new object();
	private static readonly object mouseMoveKey = new object();
	private static readonly object mouseUpKey = new object();
	private static readonly object mouseWheelKey = new object();
	private static readonly object mouseEnterKey = new object();
	private static readonly object mouseHoverKey = new object();
	private static readonly object mouseLeaveKey = new object();
	private static readonly object mouseCaptureChangedKey = new object();
	/// <summary>
	/// Keys for the subtree-level transition events raised through the isMouseIn and isFocusIn
	/// flags.
	/// </summary>
	private static readonly object mouseInKey = new object();
	private static readonly object mouseOutKey = new object();
	private static readonly object focusInKey = new object();
	private static readonly object focusOutKey = new object();
}
