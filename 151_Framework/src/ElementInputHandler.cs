/*
 * Turns element messages and input calls into overridable hooks for a view element. Process wraps
 * the message, its data and its routing context in a MessageEventArgs and hands it to the
 * message's DefaultTranslator, with this element as target. Each IInputable member, and the
 * internal ContextMenuPopup, forwards to a matching protected virtual On method. All of those are
 * empty here, so a subclass overrides only the events it needs. Key events are the only ones
 * filtered: a KeyDown, KeyPress or KeyUp already marked Handled never reaches its hook.
 */
using System;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Drawing.Printing;
using GrapeCity.Framework;
using GrapeCity.Framework.Views;

internal class ElementInputHandler : ViewElement, IElementMessageProcessor, IInputable
{
	#region IElementMessageProcessor メンバ
	/// <summary>
	/// A new MessageEventArgs is built on every call from the message a, its data object b and the
	/// routing context c. It is handed to the translator together with this element.
	/// </summary>
	void IElementMessageProcessor.Process(ElementMessage a, object b, RoutingContext c)
	{
		a.DefaultTranslator.Translate(new MessageEventArgs(a, b, c), this);
	}
	#endregion

	/// <summary>
	/// Internal entry for context-menu popups. Unlike the IInputable members it is not reached
	/// through the interface, so a caller needs a reference typed as ElementInputHandler.
	/// </summary>
	internal void ContextMenuPopup(ContextMenuEventArgs a, RoutingContext b)
	{
		OnContextMenuPopup(a, b);
	}

	#region IInputable メンバ
	/// <summary>
	/// Mouse members forward without checking any handled state. The RoutingContext is passed to
	/// the hook unchanged.
	/// </summary>
	void IInputable.MouseClick(MouseEventArgs a, RoutingContext b)
	{
		OnMouseClick(a, b);
	}
	void IInputable.MouseDoubleClick(MouseEventArgs a, RoutingContext b)
	{
		OnMouseDoubleClick(a, b);
	}
	void IInputable.MouseDown(MouseEventArgs a, RoutingContext b)
	{
		OnMouseDown(a, b);
	}
	void IInputable.MouseUp(MouseEventArgs a, RoutingContext b)
	{
		OnMouseUp(a, b);
	}
	void IInputable.MouseMove(MouseEventArgs a, RoutingContext b)
	{
		OnMouseMove(a, b);
	}
	void IInputable.MouseWheel(MouseEventArgs a, RoutingContext b)
	{
		OnMouseWheel(a, b);
	}

	/// <summary>
	/// Enter, hover, leave and capture-change carry plain EventArgs, so the hook gets no position
	/// or button data.
	/// </summary>
	void IInputable.MouseEnter(EventArgs a, RoutingContext b)
	{
		OnMouseEnter(a, b);
	}
	void IInputable.MouseHover(EventArgs a, RoutingContext b)
	{
		OnMouseHover(a, b);
	}
	void IInputable.MouseLeave(EventArgs a, RoutingContext b)
	{
		OnMouseLeave(a, b);
	}
	void IInputable.MouseCaptureChanged(EventArgs a, RoutingContext b)
	{
		OnMouseCaptureChanged(a, b);
	}
	/// <summary>
	/// A handler that ran earlier and set Handled stops the key here. An override of OnKeyDown
	/// therefore never sees keys that were consumed upstream; KeyPress and KeyUp follow the same
	/// rule.
	/// </summary>
	void IInputable.KeyDown(KeyEventArgs a, RoutingContext b)
	{
		if (a.Handled)
			return;

		OnKeyDown(a, b);
	}
	void IInputable.KeyPress(KeyPressEventArgs a, RoutingContext b)
	{
		if (a.Handled)
			return;

		OnKeyPress(a, b);
	}
	void IInputable.KeyUp(KeyEventArgs a, RoutingContext b)
	{
		if (a.Handled)
			return;

		OnKeyUp(a, b);
	}
	/// <summary>
	/// Focus changes are forwarded unconditionally.
	/// </summary>
	void IInputable.GotFocus(EventArgs a, RoutingContext b)
	{
		OnGotFocus(a, b);
	}
	void IInputable.LostFocus(EventArgs a, RoutingContext b)
	{
		OnLostFocus(a, b);
	}

	/// <summary>
	/// Gesture members come in begin, step and end groups for pan, rotate and zoom, plus single
	/// events such as press-and-tap and two-finger tap. Each one forwards straight to its hook with
	/// no Handled check.
	/// </summary>
	void IInputable.GestureNotify(GestureEventArgs a, RoutingContext b)
	{
		OnGestureNotify(a, b);
	}
	void IInputable.GestureBegin(GestureEventArgs a, RoutingContext b)
	{
		OnGestureBegin(a, b);
	}
	void IInputable.GestureEnd(GestureEventArgs a, RoutingContext b)
	{
		OnGestureEnd(a, b);
	}

	void IInputable.PanBegin(GestureEventArgs a, RoutingContext b)
	{
		OnPanBegin(a, b);
	}
	void IInputable.Pan(GestureEventArgs a, RoutingContext b)
	{
		OnPan(a, b);
	}
	void IInputable.PanEnd(GestureEventArgs a, RoutingContext b)
	{
		OnPanEnd(a, b);
	}

	void IInputable.PressAndTap(GestureEventArgs a, RoutingContext b)
	{
		OnPressAndTap(a, b);
	}

	void IInputable.RotateBegin(GestureEventArgs a, RoutingContext b)
	{
		OnRotateBegin(a, b);
	}
	void IInputable.Rotate(GestureEventArgs a, RoutingContext b)
	{
		OnRotate(a, b);
	}
	void IInputable.RotateEnd(GestureEventArgs a, RoutingContext b)
	{
		OnRotateEnd(a, b);
	}

	void IInputable.TwoFingerTap(GestureEventArgs a, RoutingContext b)
	{
		OnTwoFingerTap(a, b);
	}

	void IInputable.ZoomBegin(GestureEventArgs a, RoutingContext b)
	{
		OnZoomBegin(a, b);
	}
	void IInputable.Zoom(GestureEventArgs a, RoutingContext b)
	{
		OnZoom(a, b);
	}
	void IInputable.ZoomEnd(GestureEventArgs a, RoutingContext b)
	{
		OnZoomEnd(a, b);
	}
	#endregion

	/// <summary>
	/// The default hooks do nothing. Overriding one is enough to react to that input, and no base
	/// call is needed because the base bodies are empty.
	/// </summary>
	protected virtual void OnContextMenuPopup(ContextMenuEventArgs a, RoutingContext b)
	{ }

	protected virtual void OnMouseClick(MouseEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnMouseDoubleClick(MouseEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnMouseDown(MouseEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnMouseUp(MouseEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnMouseMove(MouseEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnMouseWheel(MouseEventArgs a, RoutingContext b)
	{ }

	protected virtual void OnMouseEnter(EventArgs a, RoutingContext b)
	{ }
	protected virtual void OnMouseHover(EventArgs a, RoutingContext b)
	{ }
	protected virtual void OnMouseLeave(EventArgs a, RoutingContext b)
	{ }
	protected virtual void OnMouseCaptureChanged(EventArgs a, RoutingContext b)
	{ }

	/// <summary>
	/// Only reached for key events whose Handled flag was false on arrival.
	/// </summary>
	protected virtual void OnKeyDown(KeyEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnKeyPress(KeyPressEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnKeyUp(KeyEventArgs a, RoutingContext b)
	{ }

	protected virtual void OnGotFocus(EventArgs a, RoutingContext b)
	{ }
	protected virtual void OnLostFocus(EventArgs a, RoutingContext b)
	{ }

	protected virtual void OnGestureNotify(GestureEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnGestureBegin(GestureEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnGestureEnd(GestureEventArgs a, RoutingContext b)
	{ }

	protected virtual void OnPanBegin(GestureEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnPan(GestureEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnPanEnd(GestureEventArgs a, RoutingContext b)
	{ }

	protected virtual void OnPressAndTap(GestureEventArgs a, RoutingContext b)
	{ }
	
	protected virtual void OnRotateBegin(GestureEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnRotate(GestureEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnRotateEnd(GestureEventArgs a, RoutingContext b)
	{ }

	protected virtual void OnTwoFingerTap(GestureEventArgs a, RoutingContext b)
	{ }

	protected virtual void OnZoomBegin(GestureEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnZoom(GestureEventArgs a, RoutingContext b)
	{ }
	protected virtual void OnZoomEnd(GestureEventArgs a, RoutingContext b)
	{ }
}
