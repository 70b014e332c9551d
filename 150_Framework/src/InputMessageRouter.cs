/*
 * Translates a routed input message into a call on the target's IInputable. It finds the interface
 * either through IChaos.Query or by a direct cast. It then narrows the message to mouse, keyboard
 * or gesture by id range, and calls the one Process method that matches the exact message. It
 * passes the payload, cast with "as", and the route.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Framework.Views;

internal class InputMessageRouter : MessageHandler
{
	public void Route(ElementMessageEventArgs args, object target)
	{
		// An IChaos target is asked for the interface through Query, with no direct cast tried.
		// Any other target is cast directly.
		IInputable inputable = target is IChaos ? (target as IChaos).Query<IInputable>() : target as IInputable;
		// Targets without IInputable, and messages outside the input ranges, are ignored with no
		// error.
		if (inputable == null || !InputDevice.IsInputMessage(args.Message))
			return;

		// The range checks come before the exact comparisons, so each message is compared only
		// against its own group. An id inside a range that matches none of the listed messages is
		// dropped.
		if (MouseDevice.IsMouseMessage(args.Message))
		{
			if (args.Message == MouseDevice.MouseDownMessage)
				inputable.ProcessMouseDown(args.Payload as MouseEventArgs, args.Route);
			else if (args.Message == MouseDevice.MouseUpMessage)
				inputable.ProcessMouseUp(args.Payload as MouseEventArgs, args.Route);
			else if (args.Message == MouseDevice.MouseMoveMessage)
				inputable.ProcessMouseMove(args.Payload as MouseEventArgs, args.Route);
			else if (args.Message == MouseDevice.MouseWheelMessage)
				inputable.ProcessMouseWheel(args.Payload as MouseEventArgs, args.Route);
			else if (args.Message == MouseDevice.MouseClickMessage)
				inputable.ProcessMouseClick(args.Payload as MouseEventArgs, args.Route);
			else if (args.Message == MouseDevice.MouseDoubleClickMessage)
				inputable.ProcessMouseDoubleClick(args.Payload as MouseEventArgs, args.Route);
			else if (args.Message == MouseDevice.MouseCaptureChangedMessage)
				inputable.ProcessMouseCaptureChanged(args.Payload as EventArgs, args.Route);
			else if (args.Message == MouseDevice.MouseHoverMessage)
				inputable.ProcessMouseHover(args.Payload as EventArgs, args.Route);
			else if (args.Message == MouseDevice.MouseEnterMessage)
				inputable.ProcessMouseEnter(args.Payload as EventArgs, args.Route);
			else if (args.Message == MouseDevice.MouseLeaveMessage)
				inputable.ProcessMouseLeave(args.Payload as EventArgs, args.Route);
		}
		else if (KeyboardDevice.IsKeyboardMessage(args.Message))
		{
			// Key payloads are cast per message type. A payload of the wrong type reaches the
			// handler as null.
			if (args.Message == KeyboardDevice.KeyDownMessage)
				inputable.ProcessKeyDown(args.Payload as KeyEventArgs, args.Route);
			else if (args.Message == KeyboardDevice.KeyUpMessage)
				inputable.ProcessKeyUp(args.Payload as KeyEventArgs, args.Route);
			else if (args.Message == KeyboardDevice.KeyPressMessage)
				inputable.ProcessKeyPress(args.Payload as KeyPressEventArgs, args.Route);
			else if (args.Message == KeyboardDevice.GotFocusMessage)
				inputable.ProcessGotFocus(args.Payload as EventArgs, args.Route);
			else if (args.Message == KeyboardDevice.LostFocusMessage)
				inputable.ProcessLostFocus(args.Payload as EventArgs, args.Route);
		}
		else if (GestureDevice.IsGestureMessage(args.Message))
		{
			// Every gesture message carries the same payload type, so it is cast once for all
			// branches.
			GestureEventArgs gesture = args.Payload as GestureEventArgs;

			if (args.Message == GestureDevice.GestureNotifyMessage)
				inputable.ProcessGestureNotify(gesture, args.Route);
			else if (args.Message == GestureDevice.GestureBeginMessage)
				inputable.ProcessGestureBegin(gesture, args.Route);
			else if (args.Message == GestureDevice.GestureEndMessage)
				inputable.ProcessGestureEnd(gesture, args.Route);
			else if (args.Message == GestureDevice.PanBeginMessage)
				inputable.ProcessPanBegin(gesture, args.Route);
			else if (args.Message == GestureDevice.PanMessage)
				inputable.ProcessPan(gesture, args.Route);
			else if (args.Message == GestureDevice.PanEndMessage)
				inputable.ProcessPanEnd(gesture, args.Route);
			else if (args.Message == GestureDevice.PressAndTapMessage)
				inputable.ProcessPressAndTap(gesture, args.Route);
			else if (args.Message == GestureDevice.RotateBeginMessage)
				inputable.ProcessRotateBegin(gesture, args.Route);
			else if (args.Message == GestureDevice.RotateMessage)
				inputable.ProcessRotate(gesture, args.Route);
			else if (args.Message == GestureDevice.RotateEndMessage)
				inputable.ProcessRotateEnd(gesture, args.Route);
			else if (args.Message == GestureDevice.TwoFingerTapMessage)
				inputable.ProcessTwoFingerTap(gesture, args.Route);
			else if (args.Message == GestureDevice.ZoomBeginMessage)
				inputable.ProcessZoomBegin(gesture, args.Route);
			else if (args.Message == GestureDevice.ZoomMessage)
				inputable.ProcessZoom(gesture, args.Route);
			else if (args.Message == GestureDevice.ZoomEndMessage)
				inputable.ProcessZoomEnd(gesture, args.Route);
		}
	}
}
