/*
 * Mouse input handling for an element container. MouseDevice registers the ten mouse messages and
 * recognises them by id range. DefaultMouseDevice hooks five points of the container's message
 * pipe. The filter drops clicks that end outside the captured element. The processor tracks the
 * hot (hovered) element, sends the matching Enter, Leave and Hover messages, and picks the
 * handling element, with the captured element first. A MouseUp caught by the processor-exception
 * handler releases capture. The notifier builds the receiver-to-handler chain, and the
 * notify-exception handler delivers along it. Capture is passed upward through nested containers
 * so that each ancestor also captures.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;

namespace GrapeCity.Framework.Views
{
	internal abstract class MouseDevice : InputDevice
	{
		public static readonly CommandId MouseDownMessage;
		public static readonly CommandId MouseUpMessage;
		public static readonly CommandId MouseMoveMessage;
		public static readonly CommandId MouseWheelMessage;
		public static readonly CommandId MouseEnterMessage;
		public static readonly CommandId MouseLeaveMessage;
		public static readonly CommandId MouseHoverMessage;
		public static readonly CommandId MouseClickMessage;
		public static readonly CommandId MouseDoubleClickMessage;
		public static readonly CommandId MouseCaptureChangedMessage;

		private static uint _minMessageId;
		private static uint _maxMessageId;

		public abstract MouseButtons Buttons { get; }
		public abstract Point Position { get; }
		public abstract Cursor Cursor { get; set; }
		public abstract IElement CapturedElement { get; set; }
		public abstract bool Capture { get; set; }
		public abstract IElement HotElement { get; }

		/// <summary>
		/// IsMouseMessage counts every id from MouseDown through MouseCaptureChanged, so the first
		/// and last Create calls here must stay at the ends.
		/// </summary>
		static MouseDevice()
		{
			MouseDownMessage = VisualRegistry.Registry.Create("MouseDown", typeof(MouseEventArgs), new InputMessageRouter());
			MouseUpMessage = VisualRegistry.Registry.Create("MouseUp", typeof(MouseEventArgs), new InputMessageRouter());
			MouseMoveMessage = VisualRegistry.Registry.Create("MouseMove", typeof(MouseEventArgs), new InputMessageRouter());
			MouseWheelMessage = VisualRegistry.Registry.Create("MouseWheel", typeof(MouseEventArgs), new InputMessageRouter());
			MouseEnterMessage = VisualRegistry.Registry.Create("MouseEnter", typeof(EventArgs), new InputMessageRouter());
			MouseLeaveMessage = VisualRegistry.Registry.Create("MouseLeave", typeof(EventArgs), new InputMessageRouter());
			MouseHoverMessage = VisualRegistry.Registry.Create("MouseHover", typeof(EventArgs), new InputMessageRouter());
			MouseClickMessage = VisualRegistry.Registry.Create("MouseClick", typeof(MouseEventArgs), new InputMessageRouter());
			MouseDoubleClickMessage = VisualRegistry.Registry.Create("MouseDoubleClick", typeof(MouseEventArgs), new InputMessageRouter());
			MouseCaptureChangedMessage = VisualRegistry.Registry.Create("MouseCaptureChanged", typeof(MouseEventArgs), new InputMessageRouter());

			_minMessageId = MouseDownMessage.Id;
			_maxMessageId = MouseCaptureChangedMessage.Id;
		}

		public static bool IsMouseMessage(CommandId message)
		{
			return message.Id >= _minMessageId && message.Id <= _maxMessageId;
		}

		internal MouseDevice(IElementContainer container) : base(container)
		{
		}
	}
}

internal class DefaultMouseDevice : MouseDevice
{
	private IElement _capturedElement;
	private IElement _hotElement;
	/// <summary>
	/// The most recent Down, Up, Move, Click or DoubleClick payload. Buttons and Position are read
	/// from it. Until the first such message it holds an empty event at point (0, 0).
	/// </summary>
	private MouseEventArgs _mouseEventArgs;

	protected internal DefaultMouseDevice(IElementContainer container) : base(container)
	{
		_mouseEventArgs = new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0);

		DispatchingElementMessagePipe pipe = _element.MessagePipe;
		pipe.ProcessFilter.MessageArrived += Filter_MouseMessageArrived;
		pipe.Processor.MessageArrived += Processor_MouseMessageArrived;
		pipe.Processor.ProcessException += Processor_MouseMessageException;
		pipe.Notifier.MessageArrived += Notifier_MouseMessageArrived;
		pipe.Notifier.NotifyException += Notifier_MouseMessageException;
	}

	#region Process Mouse Message

	private void Filter_MouseMessageArrived(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (IsMouseMessage(args.Message)) ValidateClickTarget(sender, args, cancel);
	}

	/// <summary>
	/// Cancels a Click or DoubleClick when the element under its location is not the captured
	/// element. Only messages whose sender is also the receiver are checked.
	/// </summary>
	protected virtual void ValidateClickTarget(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (args.Message == MouseClickMessage || args.Message == MouseDoubleClickMessage)
		{
			if (args.Route.Sender != args.Route.Receiver) return;

			MouseEventArgs e = (MouseEventArgs)args.Payload;
			if (e != null)
			{
				// With no element captured, CapturedElement is null, so any click that hits an
				// element is cancelled here.
				IElement element = Visual.HitTest(_element, e.Location);
				if (CapturedElement != element)
					cancel.Cancel = true;
			}
		}
	}

	private void Processor_MouseMessageArrived(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (args.Route.Handled == null && IsMouseMessage(args.Message))
			ProcessMouseMessage(sender, args, cancel);
	}

	#region Processor MouseMessage

	/// <summary>
	/// Runs only while Route.Handled is still null. Each branch picks the handler for one kind of
	/// message. The final fallback hands any message still unresolved to the receiver, Hover
	/// included.
	/// </summary>
	protected virtual void ProcessMouseMessage(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (args.Message == MouseCaptureChangedMessage)
		{
			ReleaseCaptureIfIdle();
		}
		else if (args.Message == MouseEnterMessage)
		{
			// An Enter reaches this device only after the hot element is known, so the route runs
			// from this container to the hot element.
			if (_hotElement != null)
			{
				args.Route.Handled = _hotElement;
				args.Route.Receiver = _element;
			}
		}
		else if (args.Message == MouseLeaveMessage)
		{
			// This test reduces to "a hot element exists or the mouse is captured".
			if (_hotElement != null ||
				(Capture && _hotElement == null))
			{
				// A Leave dispatched to a child element is redirected so the chain runs from this
				// container to that child. A Leave arriving at the container itself goes to the
				// hot element, which is then cleared.
				if (args.Route.Receiver != _element)
				{
					args.Route.Handled = args.Route.Receiver;
					args.Route.Receiver = _element;
				}
				else
				{
					args.Route.Handled = _hotElement;
					_hotElement = null;
				}
			}
		}
		else if (args.Message == MouseWheelMessage)
		{
			// Wheel input goes to the keyboard-focused element, not to the element under the
			// pointer.
			args.Route.Handled = _element.Keyboard.FocusedElement;
		}
		else if (args.Message != MouseHoverMessage)
		{
			// Down, Up, Move, Click and DoubleClick reach this point. Storing the payload first
			// makes Position reflect this event in the hit test below.
			MouseEventArgs e = (MouseEventArgs)args.Payload;
			_mouseEventArgs = e;

			IElement hitElement = null;
			if (args.Message == MouseMoveMessage)
			{
				hitElement = Visual.HitTest(_element, e.Location);
				if (_hotElement != hitElement)
				{
					IElement last = _hotElement;

					// While something is captured and a hot element exists, the hot element stays
					// put. For example, dragging off captured button A onto B sends no Leave to A
					// and no Enter to B. Without capture, A gets Leave, then B gets Enter and
					// Hover.
					if (!Capture || CapturedElement == null || _hotElement == null)
					{
						_hotElement = hitElement;

						if (last != null)
							last.Dispatcher.SynchronouslyDispatch(MouseLeaveMessage, EventArgs.Empty);
						if (_hotElement != null)
						{
							_hotElement.Dispatcher.SynchronouslyDispatch(MouseEnterMessage, EventArgs.Empty);
							_hotElement.Dispatcher.SynchronouslyDispatch(MouseHoverMessage, EventArgs.Empty);
						}
					}
				}
			}

			// Capture overrides hit testing, so the captured element handles every one of these
			// messages.
			if (CapturedElement != null)
				args.Route.Handled = CapturedElement;
			else
			{
				// Hit tests again at Position for any message except a MouseMove that found an
				// element. The MouseUp case also sends Leave, Enter and Hover when the element
				// under the pointer changed. CapturedElement is always null on this path, so that
				// check in the MouseUp case always passes.
				if (hitElement == null)
				{
					hitElement = Visual.HitTest(_element, Position);

					if (args.Message == MouseUpMessage)
					{
						IElement last = _hotElement;
						_hotElement = hitElement;

						if (last != hitElement && CapturedElement == null)
						{
							if (last != null)
								last.Dispatcher.SynchronouslyDispatch(MouseLeaveMessage, EventArgs.Empty);
							if (_hotElement != null)
							{
								_hotElement.Dispatcher.SynchronouslyDispatch(MouseEnterMessage, EventArgs.Empty);
								_hotElement.Dispatcher.SynchronouslyDispatch(MouseHoverMessage, EventArgs.Empty);
							}
						}
					}
					else
						_hotElement = hitElement;
				}
				args.Route.Handled = hitElement;
			}
		}

		if (args.Route.Handled == null)
			args.Route.Handled = args.Route.Receiver;
	}

	#endregion

	/// <summary>
	/// Drops CapturedElement once the underlying capture has been lost. The setter then sends
	/// MouseCaptureChanged to the old element.
	/// </summary>
	internal virtual void ReleaseCaptureIfIdle()
	{
		if (Capture == false && CapturedElement != null)
		{
			CapturedElement = null;
		}
	}

	#region Processor Exception

	private void Processor_MouseMessageException(PipeContext sender, ElementMessageEventArgs args)
	{
		if (IsMouseMessage(args.Message)) ReleaseCaptureOnMouseUp(sender, args);
	}

	/// <summary>
	/// On MouseUp, clears the captured element. If the pointer has moved off the hot element, it
	/// also clears the hot element and sends that element a Leave. The element now under the
	/// pointer gets no Enter at this point.
	/// </summary>
	protected virtual void ReleaseCaptureOnMouseUp(PipeContext sender, ElementMessageEventArgs args)
	{
		if (args.Message == MouseUpMessage && CapturedElement != null)
		{
			CapturedElement = null;

			MouseEventArgs e = (MouseEventArgs)args.Payload;
			IElement hitElement = Visual.HitTest(_element, e.Location);
			if (_hotElement != hitElement)
			{
				IElement last = _hotElement;
				_hotElement = null;
				if (last != null)
					last.Dispatcher.SynchronouslyDispatch(MouseLeaveMessage, EventArgs.Empty);
			}
		}
	}

	#endregion

	#region Notifier Mouse Message

	private void Notifier_MouseMessageArrived(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (IsMouseMessage(args.Message) && args.Route.Receiver != null && args.Route.Handled != null) BuildNotifyRecipients(sender, args, cancel);
	}

	/// <summary>
	/// Reuses recipients an earlier step supplied. Otherwise it lists the elements from
	/// Route.Receiver down to Route.Handled.
	/// </summary>
	protected virtual void BuildNotifyRecipients(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (args.Targets == null)
			args.Targets = ElementUtilities.Instance.GetElementChain(args.Route.Receiver, args.Route.Handled);
	}

	private void Notifier_MouseMessageException(PipeContext sender, ElementMessageEventArgs args)
	{
		if (args.Targets != null && IsMouseMessage(args.Message)) DispatchToRecipientsOfMouse(sender, args);
	}

	/// <summary>
	/// Same delivery as the keyboard device. The first nested container, other than this device's
	/// element, receives the whole message forwarded, and the rest of the targets are skipped here.
	/// </summary>
	protected virtual void DispatchToRecipientsOfMouse(PipeContext sender, ElementMessageEventArgs args)
	{
		foreach (IElement curr in args.Targets)
		{
			if (curr != _element)
			{
				IElementContainer container = curr as IElementContainer;
				if (container != null)
				{
					container.Dispatcher.SynchronouslyDispatch(MessageConstants.ForwardedInputMessage, args);
					return;
				}
			}

			IElementMessageProcessor processor = ((IChaos)curr).Query<IElementMessageProcessor>();
			if (processor != null)
				processor.Process(args.Message, args.Payload, args.Route);
			else
				args.Message.Strategy.Route(args, curr);
		}
	}

	#endregion

	#endregion

	#region Mouse Devices

	public override MouseButtons Buttons
	{
		get { return _mouseEventArgs.Button; }
	}

	public override Point Position
	{
		get { return new Point(_mouseEventArgs.X, _mouseEventArgs.Y); }
	}

	public override Cursor Cursor
	{
		get { return _element.Container.Mouse.Cursor; }
		set { _element.Container.Mouse.Cursor = value; }
	}

	/// <summary>
	/// The setter stores the new value first. It then makes the value's container the captured
	/// element of that container's parent, which repeats up to the top-level control. Finally it
	/// tells the previous element about the change. Setting null clears only this level.
	/// </summary>
	public override IElement CapturedElement
	{
		get { return _capturedElement; }
		set
		{
			IElement old = CapturedElement;

			_capturedElement = value;

			if (value != null)
			{
				IElementContainer elementContainer = value.Container;
				if (!(elementContainer is GrapeCity.Framework.Views.Windows.ElementContainerControl) &&
					elementContainer != null)
				{
					if (elementContainer.Container != null)
					{
						if (elementContainer.Container.Mouse != null)
							elementContainer.Container.Mouse.CapturedElement = elementContainer;
					}
				}
			}

			if (old != null && old != value)
				old.Dispatcher.SynchronouslyDispatch(MouseCaptureChangedMessage, EventArgs.Empty);
		}
	}

	internal IElement HoveredElement
	{
		get { return _hotElement; }
		set { _hotElement = value; }
	}

	/// <summary>
	/// Reads and writes the real WinForms capture when the element is a Control. Otherwise it
	/// defers to the parent container's mouse.
	/// </summary>
	public override bool Capture
	{
		get
		{
			if (_element is Control)
				return (_element as Control).Capture;
			return _element.Container.Mouse.Capture;
		}
		set
		{
			if (_element is Control)
				(_element as Control).Capture = value;
			else
				_element.Container.Mouse.Capture = value;
		}
	}

	public override IElement HotElement
	{
		get { return _hotElement; }
	}

	#endregion
}
