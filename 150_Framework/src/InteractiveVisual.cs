/*
 * Adapts routed input to overridable hooks and keyed events for a visual that implements
 * IInputable. Most IInputable methods first call a Preview hook with the raw arguments and
 * RoutingInfo, then call the matching On method only when this visual is RoutingInfo.TargetElement
 * and IsHandled is false. Mouse arguments are rebuilt in this visual's coordinates, and gesture
 * arguments are offset, before the On call. Each On method looks up the delegate stored in base.q
 * under a static key and invokes it. Two flags add once-per-span area and focus notifications, and
 * static helpers read or set focus and capture through an element's container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Views;

internal class InteractiveVisual : Visual, IInputable {
	/// <summary>
	/// Click routing: Preview always runs and receives container coordinates. On the target, the
	/// location goes through PointContainerToVisual and new args are built with the same Button,
	/// Clicks and Delta, so handlers see points relative to this visual.
	/// </summary>
	void IInputable.k(MouseEventArgs a, RoutingInfo b) {
		this.PreviewMouseClick(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			Point point = PointContainerToVisual(a.Location);
			MouseEventArgs e = new MouseEventArgs(a.Button, a.Clicks, point.X, point.Y, a.Delta);
			OnMouseClick(e);
		}
	}

	/// <summary>
	/// Same routing and coordinate conversion as the click path, applied to double clicks.
	/// </summary>
	void IInputable.l(MouseEventArgs a, RoutingInfo b) {
		this.PreviewMouseDoubleClick(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			Point point = PointContainerToVisual(a.Location);
			MouseEventArgs e = new MouseEventArgs(a.Button, a.Clicks, point.X, point.Y, a.Delta);
			OnMouseDoubleClick(e);
		}
	}

	/// <summary>
	/// Same routing and coordinate conversion as the click path, applied to button presses.
	/// </summary>
	void IInputable.m(MouseEventArgs a, RoutingInfo b) {
		this.PreviewMouseDown(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			Point point = PointContainerToVisual(a.Location);
			MouseEventArgs e = new MouseEventArgs(a.Button, a.Clicks, point.X, point.Y, a.Delta);
			OnMouseDown(e);
		}
	}

	void IInputable.n(MouseEventArgs a, RoutingInfo b) {
		this.PreviewMouseUp(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			Point point = PointContainerToVisual(a.Location);
			MouseEventArgs e = new MouseEventArgs(a.Button, a.Clicks, point.X, point.Y, a.Delta);
			OnMouseUp(e);
		}
	}

	/// <summary>
	/// Same routing and coordinate conversion as the click path, applied to mouse moves.
	/// </summary>
	void IInputable.o(MouseEventArgs a, RoutingInfo b) {
		this.PreviewMouseMove(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			Point point = PointContainerToVisual(a.Location);
			MouseEventArgs e = new MouseEventArgs(a.Button, a.Clicks, point.X, point.Y, a.Delta);
			OnMouseMove(e);
		}
	}

	/// <summary>
	/// The rebuilt wheel args are a separate HandledMouseEventArgs seeded with the caller's Handled
	/// flag, and the flag is copied back afterwards. Without that copy, a handler setting Handled
	/// would not be seen by the sender. When a is a plain MouseEventArgs, the flag starts false and
	/// the result is dropped.
	/// </summary>
	void IInputable.p(MouseEventArgs a, RoutingInfo b) {
		this.PreviewMouseWheel(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			Point point = PointContainerToVisual(a.Location);
			bool handled = false;
			HandledMouseEventArgs handledMouseEventArgs = a as HandledMouseEventArgs;
			if (handledMouseEventArgs != null) {
				handled = handledMouseEventArgs.Handled;
			}
			HandledMouseEventArgs handledMouseEventArgs2 = new HandledMouseEventArgs(a.Button, a.Clicks, point.X, point.Y, a.Delta, handled);
			OnMouseWheel(handledMouseEventArgs2);
			if (handledMouseEventArgs != null) {
				handledMouseEventArgs.Handled = handledMouseEventArgs2.Handled;
			}
		}
	}

	/// <summary>
	/// The area flag is checked before the Preview hook and the target test, so MouseEnteredArea
	/// fires at most once until the matching leave resets mouseInArea. It fires only while ay is
	/// true. Enter args carry no location, so nothing is converted.
	/// </summary>
	void IInputable.q(EventArgs a, RoutingInfo b) {
		if (!this.mouseInArea && ay) {
			this.mouseInArea = true;
			this.OnMouseEnterArea(a);
		}
		this.PreviewMouseEnter(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			OnMouseEnter(a);
		}
	}

	void IInputable.r(EventArgs a, RoutingInfo b) {
		this.PreviewMouseHover(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			OnMouseHover(a);
		}
	}

	/// <summary>
	/// The order is the reverse of entry: MouseLeave handlers run first and MouseLeftArea last.
	/// mouseInArea resets only when ay is false.
	/// </summary>
	void IInputable.s(EventArgs a, RoutingInfo b) {
		this.PreviewMouseLeave(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			OnMouseLeave(a);
		}
		if (this.mouseInArea && !ay) {
			this.mouseInArea = false;
			this.OnMouseLeaveArea(a);
		}
	}

	/// <summary>
	/// Unlike the other paths, there is no Preview hook and RoutingInfo.IsHandled is not checked;
	/// only the target raises MouseCaptureChanged.
	/// </summary>
	void IInputable.t(EventArgs a, RoutingInfo b) {
		if (object.ReferenceEquals(b.TargetElement, this)) {
			OnMouseCaptureChanged(a);
		}
	}

	/// <summary>
	/// The key paths also stop when KeyEventArgs.Handled is already true, so a PreviewKeyDown
	/// override that sets a.Handled suppresses OnKeyDown.
	/// </summary>
	void IInputable.u(KeyEventArgs a, RoutingInfo b) {
		this.PreviewKeyDown(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled && !a.Handled) {
			OnKeyDown(a);
		}
	}

	/// <summary>
	/// Same rule as key down: a Handled KeyPressEventArgs skips OnKeyPress.
	/// </summary>
	void IInputable.v(KeyPressEventArgs a, RoutingInfo b) {
		this.PreviewKeyPress(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled && !a.Handled) {
			OnKeyPress(a);
		}
	}

	void IInputable.w(KeyEventArgs a, RoutingInfo b) {
		this.PreviewKeyUp(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled && !a.Handled) {
			OnKeyUp(a);
		}
	}

	/// <summary>
	/// There is no Preview hook. FocusAcquired is raised on the first focus notification reaching
	/// this element, target or not, and not again until the flag is cleared in the lost-focus path.
	/// </summary>
	void IInputable.x(EventArgs a, RoutingInfo b) {
		if (!this.focusAcquired) {
			this.focusAcquired = true;
			this.OnFocusAcquired(a);
		}
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			OnGotFocus(a);
		}
	}

	/// <summary>
	/// OnLostFocus runs before the release check. While IsFocused still reports true, focusAcquired
	/// stays set and FocusReleased is not raised.
	/// </summary>
	void IInputable.y(EventArgs a, RoutingInfo b) {
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			OnLostFocus(a);
		}
		if (this.focusAcquired && !IsFocused) {
			this.focusAcquired = false;
			this.OnFocusReleased(a);
		}
	}

	/// <summary>
	/// Gesture args are offset by the point where the container origin lands in this visual's
	/// coordinates, from PointContainerToVisual(0,0), before OnGesture01 sees them.
	/// </summary>
	void IInputable.z(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture01(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture01(args);
		}
	}

	/// <summary>
	/// Same routing and offset as the first gesture path, for the second gesture slot; the
	/// following slots repeat it up to 14.
	/// </summary>
	void IInputable.aa(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture02(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture02(args);
		}
	}

	void IInputable.ab(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture03(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture03(args);
		}
	}

	void IInputable.ac(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture04(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture04(args);
		}
	}

	void IInputable.ad(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture05(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture05(args);
		}
	}

	void IInputable.ae(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture06(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture06(args);
		}
	}

	void IInputable.af(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture07(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture07(args);
		}
	}

	void IInputable.ag(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture08(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture08(args);
		}
	}

	void IInputable.ah(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture09(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture09(args);
		}
	}

	void IInputable.ai(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture10(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture10(args);
		}
	}

	void IInputable.aj(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture11(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture11(args);
		}
	}

	void IInputable.ak(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture12(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture12(args);
		}
	}

	void IInputable.al(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture13(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture13(args);
		}
	}

	void IInputable.am(GestureEventArgs a, RoutingInfo b) {
		this.PreviewGesture14(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled) {
			GestureEventArgs args = GestureEventArgs.Offset(a, PointContainerToVisual(new Point(0, 0)));
			this.OnGesture14(args);
		}
	}

	/// <summary>
	/// Each event stores its handlers in base.q under its own key object. Keys are compared by
	/// identity, so two events can never share handlers. Being static, one key serves all
	/// instances.
	/// </summary>
	static readonly object LoadedKey = new object();

	static readonly object UnloadedKey = new object();

	static readonly object AttachedKey = new object();

	static readonly object DetachedKey = new object();

	static readonly object ResizedKey = new object();

	static readonly object KeyDownKey = new object();

	static readonly object KeyPressKey = new object();

	static readonly object KeyUpKey = new object();

	static readonly object GotFocusKey = new object();

	static readonly object LostFocusKey = new object();

	static readonly object MouseClickKey = new object();

	static readonly object MouseDoubleClickKey = new object();

	static readonly object MouseDownKey = new object();

	static readonly object MouseMoveKey = new object();

	static readonly object MouseUpKey = new object();

	static readonly object MouseWheelKey = new object();

	static readonly object MouseEnterKey = new object();

	static readonly object MouseHoverKey = new object();

	static readonly object MouseLeaveKey = new object();

	static readonly object MouseCaptureChangedKey = new object();

	static readonly object MouseEnteredAreaKey = new object();

	static readonly object MouseLeftAreaKey = new object();

	static readonly object FocusAcquiredKey = new object();

	static readonly object FocusReleasedKey = new object();

	/// <summary>
	/// True from a MouseEnteredArea notification until the matching MouseLeftArea notification.
	/// </summary>
	bool mouseInArea;

	/// <summary>
	/// True from FocusAcquired until FocusReleased; it keeps both notifications paired.
	/// </summary>
	bool focusAcquired;

	/// <summary>
	/// Add and remove forward the handler and LoadedKey to base.q.a and base.q.c; the other keyed
	/// events follow the same pattern.
	/// </summary>
	public event EventHandler Loaded {
		add {
			base.q.a(LoadedKey, value);
		}
		remove {
			base.q.c(LoadedKey, value);
		}
	}

	public event EventHandler Unloaded {
		add {
			base.q.a(UnloadedKey, value);
		}
		remove {
			base.q.c(UnloadedKey, value);
		}
	}

	public event EventHandler Attached {
		add {
			base.q.a(AttachedKey, value);
		}
		remove {
			base.q.c(AttachedKey, value);
		}
	}

	public event EventHandler Detached {
		add {
			base.q.a(DetachedKey, value);
		}
		remove {
			base.q.c(DetachedKey, value);
		}
	}

	public event EventHandler Resized {
		add {
			base.q.a(ResizedKey, value);
		}
		remove {
			base.q.c(ResizedKey, value);
		}
	}

	/// <summary>
	/// Empty hook that runs before the target check for every key down routed here. Setting
	/// a.Handled in an override stops OnKeyDown.
	/// </summary>
	protected virtual void PreviewKeyDown(KeyEventArgs a, RoutingInfo b) {
	}

	/// <summary>
	/// The stored value is cast to KeyEventHandler, the type the KeyDown accessor stores. A null
	/// result means no subscribers. Overrides should call this base method, or KeyDown handlers
	/// will not run.
	/// </summary>
	protected virtual void OnKeyDown(KeyEventArgs a) {
		KeyEventHandler keyEventHandler = (KeyEventHandler)base.q[KeyDownKey];
		if (keyEventHandler != null) {
			keyEventHandler(this, a);
		}
	}

	public event KeyEventHandler KeyDown {
		add {
			base.q.a(KeyDownKey, value);
		}
		remove {
			base.q.c(KeyDownKey, value);
		}
	}

	protected virtual void PreviewKeyPress(KeyPressEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnKeyPress(KeyPressEventArgs a) {
		KeyPressEventHandler keyPressEventHandler = (KeyPressEventHandler)base.q[KeyPressKey];
		if (keyPressEventHandler != null) {
			keyPressEventHandler(this, a);
		}
	}

	public event KeyPressEventHandler KeyPress {
		add {
			base.q.a(KeyPressKey, value);
		}
		remove {
			base.q.c(KeyPressKey, value);
		}
	}

	protected virtual void PreviewKeyUp(KeyEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnKeyUp(KeyEventArgs a) {
		KeyEventHandler keyEventHandler = (KeyEventHandler)base.q[KeyUpKey];
		if (keyEventHandler != null) {
			keyEventHandler(this, a);
		}
	}

	public event KeyEventHandler KeyUp {
		add {
			base.q.a(KeyUpKey, value);
		}
		remove {
			base.q.c(KeyUpKey, value);
		}
	}

	protected virtual void OnGotFocus(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[GotFocusKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	protected virtual void OnLostFocus(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[LostFocusKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	public event EventHandler GotFocus {
		add {
			base.q.a(GotFocusKey, value);
		}
		remove {
			base.q.c(GotFocusKey, value);
		}
	}

	public event EventHandler LostFocus {
		add {
			base.q.a(LostFocusKey, value);
		}
		remove {
			base.q.c(LostFocusKey, value);
		}
	}

	/// <summary>
	/// Receives the original args, so locations here are still in container coordinates.
	/// </summary>
	protected virtual void PreviewMouseClick(MouseEventArgs a, RoutingInfo b) {
	}

	/// <summary>
	/// Receives args already converted to this visual's coordinates.
	/// </summary>
	protected virtual void OnMouseClick(MouseEventArgs a) {
		MouseEventHandler mouseEventHandler = (MouseEventHandler)base.q[MouseClickKey];
		if (mouseEventHandler != null) {
			mouseEventHandler(this, a);
		}
	}

	public event MouseEventHandler MouseClick {
		add {
			base.q.a(MouseClickKey, value);
		}
		remove {
			base.q.c(MouseClickKey, value);
		}
	}

	protected virtual void PreviewMouseDoubleClick(MouseEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnMouseDoubleClick(MouseEventArgs a) {
		MouseEventHandler mouseEventHandler = (MouseEventHandler)base.q[MouseDoubleClickKey];
		if (mouseEventHandler != null) {
			mouseEventHandler(this, a);
		}
	}

	public event MouseEventHandler MouseDoubleClick {
		add {
			base.q.a(MouseDoubleClickKey, value);
		}
		remove {
			base.q.c(MouseDoubleClickKey, value);
		}
	}

	protected virtual void PreviewMouseDown(MouseEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnMouseDown(MouseEventArgs a) {
		MouseEventHandler mouseEventHandler = (MouseEventHandler)base.q[MouseDownKey];
		if (mouseEventHandler != null) {
			mouseEventHandler(this, a);
		}
	}

	public event MouseEventHandler MouseDown {
		add {
			base.q.a(MouseDownKey, value);
		}
		remove {
			base.q.c(MouseDownKey, value);
		}
	}

	protected virtual void PreviewMouseMove(MouseEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnMouseMove(MouseEventArgs a) {
		MouseEventHandler mouseEventHandler = (MouseEventHandler)base.q[MouseMoveKey];
		if (mouseEventHandler != null) {
			mouseEventHandler(this, a);
		}
	}

	public event MouseEventHandler MouseMove {
		add {
			base.q.a(MouseMoveKey, value);
		}
		remove {
			base.q.c(MouseMoveKey, value);
		}
	}

	protected virtual void PreviewMouseUp(MouseEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnMouseUp(MouseEventArgs a) {
		MouseEventHandler mouseEventHandler = (MouseEventHandler)base.q[MouseUpKey];
		if (mouseEventHandler != null) {
			mouseEventHandler(this, a);
		}
	}

	public event MouseEventHandler MouseUp {
		add {
			base.q.a(MouseUpKey, value);
		}
		remove {
			base.q.c(MouseUpKey, value);
		}
	}

	/// <summary>
	/// Receives the caller's args unchanged and in container coordinates.
	/// </summary>
	protected virtual void PreviewMouseWheel(MouseEventArgs a, RoutingInfo b) {
	}

	/// <summary>
	/// On the routed path, a is the HandledMouseEventArgs built in the wheel method, so a handler
	/// may cast it and set Handled, which is copied back to the sender.
	/// </summary>
	protected virtual void OnMouseWheel(MouseEventArgs a) {
		MouseEventHandler mouseEventHandler = (MouseEventHandler)base.q[MouseWheelKey];
		if (mouseEventHandler != null) {
			mouseEventHandler(this, a);
		}
	}

	public event MouseEventHandler MouseWheel {
		add {
			base.q.a(MouseWheelKey, value);
		}
		remove {
			base.q.c(MouseWheelKey, value);
		}
	}

	/// <summary>
	/// Empty hook. Enter, hover and leave args have no location and are passed through unchanged.
	/// </summary>
	protected virtual void PreviewMouseEnter(EventArgs a, RoutingInfo b) {
	}

	protected virtual void OnMouseEnter(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[MouseEnterKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	public event EventHandler MouseEnter {
		add {
			base.q.a(MouseEnterKey, value);
		}
		remove {
			base.q.c(MouseEnterKey, value);
		}
	}

	protected virtual void PreviewMouseHover(EventArgs a, RoutingInfo b) {
	}

	protected virtual void OnMouseHover(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[MouseHoverKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	public event EventHandler MouseHover {
		add {
			base.q.a(MouseHoverKey, value);
		}
		remove {
			base.q.c(MouseHoverKey, value);
		}
	}

	protected virtual void PreviewMouseLeave(EventArgs a, RoutingInfo b) {
	}

	protected virtual void OnMouseLeave(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[MouseLeaveKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	public event EventHandler MouseLeave {
		add {
			base.q.a(MouseLeaveKey, value);
		}
		remove {
			base.q.c(MouseLeaveKey, value);
		}
	}

	/// <summary>
	/// Raised only from the capture-changed path and only on the target element.
	/// </summary>
	protected virtual void OnMouseCaptureChanged(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[MouseCaptureChangedKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	public event EventHandler MouseCaptureChanged {
		add {
			base.q.a(MouseCaptureChangedKey, value);
		}
		remove {
			base.q.c(MouseCaptureChangedKey, value);
		}
	}

	/// <summary>
	/// The gesture hooks are empty and, unlike the other On methods, raise no event. Override
	/// OnGestureNN to react to that gesture.
	/// </summary>
	protected virtual void PreviewGesture01(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture01(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture02(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture02(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture03(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture03(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture04(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture04(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture05(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture05(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture06(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture06(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture07(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture07(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture08(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture08(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture09(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture09(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture10(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture10(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture11(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture11(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture12(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture12(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture13(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture13(GestureEventArgs a) {
	}

	protected virtual void PreviewGesture14(GestureEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnGesture14(GestureEventArgs a) {
	}

	/// <summary>
	/// Returns false when the container has no keyboard. Otherwise it returns true if this visual
	/// holds focus itself, or if the keyboard has focus and AttachedProps.c returns true for this
	/// visual and the focused element.
	/// </summary>
	public bool IsFocused {
		get {
			if (Container.Keyboard == null) {
				return false;
			}
			return IsKeyboardFocused || (Container.Keyboard.Focused && AttachedProps.c(this, Container.Keyboard.FocusedElement));
		}
	}

	public event EventHandler MouseEnteredArea {
		add {
			base.q.a(MouseEnteredAreaKey, value);
		}
		remove {
			base.q.c(MouseEnteredAreaKey, value);
		}
	}

	/// <summary>
	/// Raised from the enter path only on the false-to-true change of mouseInArea.
	/// </summary>
	protected virtual void OnMouseEnterArea(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[MouseEnteredAreaKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	public event EventHandler MouseLeftArea {
		add {
			base.q.a(MouseLeftAreaKey, value);
		}
		remove {
			base.q.c(MouseLeftAreaKey, value);
		}
	}

	/// <summary>
	/// Raised from the leave path only on the true-to-false change of mouseInArea.
	/// </summary>
	protected virtual void OnMouseLeaveArea(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[MouseLeftAreaKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	public event EventHandler FocusAcquired {
		add {
			base.q.a(FocusAcquiredKey, value);
		}
		remove {
			base.q.c(FocusAcquiredKey, value);
		}
	}

	/// <summary>
	/// Raised from the got-focus path only on the false-to-true change of focusAcquired.
	/// </summary>
	protected virtual void OnFocusAcquired(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[FocusAcquiredKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	public event EventHandler FocusReleased {
		add {
			base.q.a(FocusReleasedKey, value);
		}
		remove {
			base.q.c(FocusReleasedKey, value);
		}
	}

	/// <summary>
	/// Raised from the lost-focus path once IsFocused is false.
	/// </summary>
	protected virtual void OnFocusReleased(EventArgs a) {
		EventHandler eventHandler = (EventHandler)base.q[FocusReleasedKey];
		if (eventHandler != null) {
			eventHandler(this, a);
		}
	}

	/// <summary>
	/// Not part of IInputable. It uses the same Preview-then-target pattern for ElementEventArgs
	/// and also skips OnDispatch when a.f is true.
	/// </summary>
	internal void Dispatch(ElementEventArgs a, RoutingInfo b) {
		this.PreviewDispatch(a, b);
		if (object.ReferenceEquals(b.TargetElement, this) && !b.IsHandled && !a.f) {
			this.OnDispatch(a);
		}
	}

	protected virtual void PreviewDispatch(ElementEventArgs a, RoutingInfo b) {
	}

	protected virtual void OnDispatch(ElementEventArgs a) {
	}

	/// <summary>
	/// Both conditions are required: the keyboard must have focus and FocusedElement must be this
	/// exact instance. With no keyboard, the result is false.
	/// </summary>
	public bool IsKeyboardFocused {
		get {
			if (Container.Keyboard == null) {
				return false;
			}
			return Container.Keyboard.Focused && object.ReferenceEquals(Container.Keyboard.FocusedElement, this);
		}
	}

	public bool IsMouseCaptured {
		get {
			return Container.Mouse.Capture && object.ReferenceEquals(Container.Mouse.CapturedElement, this);
		}
	}

	/// <summary>
	/// The element itself serves as the container when it is an IElementContainer; otherwise its
	/// Container is used. The same rule applies in the three helpers below.
	/// </summary>
	public static bool IsElementFocused(IElement element) {
		IElementContainer elementContainer = element is IElementContainer ? (element as IElementContainer) : element.Container;
		return elementContainer.Keyboard.Focused && object.ReferenceEquals(elementContainer.Keyboard.FocusedElement, element);
	}

	public static bool IsElementCaptured(IElement element) {
		IElementContainer elementContainer = element is IElementContainer ? (element as IElementContainer) : element.Container;
		return elementContainer.Mouse.Capture && object.ReferenceEquals(elementContainer.Mouse.CapturedElement, element);
	}

	/// <summary>
	/// FocusedElement is assigned in both branches. When the keyboard lacks focus, Keyboard.bc() is
	/// also called. The return value is a fresh IsElementFocused check, so it reflects whatever
	/// state the assignment left.
	/// </summary>
	public static bool FocusElement(IElement element) {
		IElementContainer elementContainer = element is IElementContainer ? (element as IElementContainer) : element.Container;
		if (elementContainer.Keyboard.Focused) {
			elementContainer.Keyboard.FocusedElement = element;
			return IsElementFocused(element);
		}
		else {
			elementContainer.Keyboard.FocusedElement = element;
			elementContainer.Keyboard.bc();
			return IsElementFocused(element);
		}
	}

	/// <summary>
	/// Capture sets the element before the flag. Releasing clears whichever element holds capture,
	/// not only the one passed in.
	/// </summary>
	public static void SetElementCapture(IElement element, bool capture) {
		IElementContainer elementContainer = element is IElementContainer ? (element as IElementContainer) : element.Container;
		if (capture) {
			elementContainer.Mouse.CapturedElement = element;
			elementContainer.Mouse.Capture = true;
		}
		else {
			elementContainer.Mouse.CapturedElement = null;
			elementContainer.Mouse.Capture = false;
		}
	}
}
