/*
 * Keyboard input handling for an element container. KeyboardDevice registers the five keyboard
 * messages and tells them apart from other messages by id. DefaultKeyboardDevice hooks into the
 * container's message pipe in three steps. The processor picks the element that handles each key
 * or focus message. The notifier builds the chain of elements from receiver to handler. The
 * notify-exception handler then delivers the message along that chain. The FocusedElement setter
 * also carries focus between nested containers and sends the matching LostFocus and GotFocus
 * messages.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Framework.Views;

namespace GrapeCity.Framework.Views
{
	internal abstract class KeyboardDevice : InputDevice
	{
		public static readonly CommandId KeyPressMessage;
		public static readonly CommandId KeyDownMessage;
		public static readonly CommandId KeyUpMessage;
		public static readonly CommandId GotFocusMessage;
		public static readonly CommandId LostFocusMessage;

		private static uint _minMessageId;
		private static uint _maxMessageId;

		public abstract Keys Modifiers { get; }

		public abstract IElement FocusedElement { get; set; }

		public abstract bool Focused { get; }

		public abstract bool TryFocus();

		/// <summary>
		/// IsKeyboardMessage treats every id from KeyPress through LostFocus as a keyboard message,
		/// so these Create calls must stay in this order with KeyPress first and LostFocus last.
		/// </summary>
		static KeyboardDevice()
		{
			KeyPressMessage = VisualRegistry.Registry.Create("KeyPress", typeof(KeyPressEventArgs), new InputMessageRouter());
			KeyDownMessage = VisualRegistry.Registry.Create("KeyDown", typeof(KeyEventArgs), new InputMessageRouter());
			KeyUpMessage = VisualRegistry.Registry.Create("KeyUp", typeof(KeyEventArgs), new InputMessageRouter());
			GotFocusMessage = VisualRegistry.Registry.Create("GotFocus", typeof(EventArgs), new InputMessageRouter());
			LostFocusMessage = VisualRegistry.Registry.Create("LostFocus", typeof(EventArgs), new InputMessageRouter());

			_minMessageId = KeyPressMessage.Id;
			_maxMessageId = LostFocusMessage.Id;
		}

		internal KeyboardDevice(IElementContainer container) : base(container)
		{
		}

		/// <summary>
		/// Inclusive range test on the id. It is false for any message created before
		/// KeyPressMessage or after LostFocusMessage.
		/// </summary>
		public static bool IsKeyboardMessage(CommandId message)
		{
			return message.Id >= _minMessageId && message.Id <= _maxMessageId;
		}
	}
}

internal class DefaultKeyboardDevice : KeyboardDevice
{
	private Keys _modifiers;
	private IElement _focusedElement;
	private IElement _lostFocusElement;

	internal DefaultKeyboardDevice(IElementContainer container) : base(container)
	{
		DispatchingElementMessagePipe pipe = _element.MessagePipe;
		pipe.Processor.MessageArrived += Processor_KeyboardMessageArrived;
		pipe.Notifier.MessageArrived += Notifier_KeyboardMessageArrived;
		pipe.Notifier.NotifyException += Notifier_KeyboardMessageException;
	}

	#region Process Key Message

	/// <summary>
	/// Chooses a handler only when none is set yet, so a route that already names one keeps it.
	/// </summary>
	private void Processor_KeyboardMessageArrived(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (IsKeyboardMessage(args.Message) && args.Route.Handled == null)
			UpdateFocusState(sender, args, cancel);
	}

	/// <summary>
	/// Records the modifier keys and sets Route.Handled. A LostFocus that arrives while this
	/// keyboard is focused goes to the element that held focus before the last change. Any other
	/// message goes to the current FocusedElement. If that is null, it falls back to the receiver.
	/// </summary>
	protected virtual void UpdateFocusState(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (args.Message == KeyDownMessage || args.Message == KeyUpMessage)
		{
			KeyEventArgs keyboardEventArgs = args.Payload as KeyEventArgs;
			_modifiers = keyboardEventArgs.Modifiers;
		}
		else if (args.Message == GotFocusMessage)
		{
			// A GotFocus message carries no key data, so the live modifier state is read from the
			// control.
			_modifiers = Control.ModifierKeys;
		}

		if (Focused && args.Message == LostFocusMessage)
			args.Route.Handled = _lostFocusElement;
		else
			args.Route.Handled = FocusedElement;

		if (args.Route.Handled == null)
			args.Route.Handled = args.Route.Receiver;

		// For focus messages the chain is rebuilt so that it starts at this device's element, not
		// at the element the message was sent to.
		if (args.Message == GotFocusMessage || args.Message == LostFocusMessage)
			args.Route.Receiver = _element;
	}

	private void Notifier_KeyboardMessageArrived(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (IsKeyboardMessage(args.Message) && args.Route.Receiver != null && args.Route.Handled != null)
			BuildRecipients(sender, args, cancel);
	}

	/// <summary>
	/// Keeps a recipient list that an earlier step already supplied. Otherwise it lists the
	/// elements from Route.Receiver down to Route.Handled.
	/// </summary>
	protected virtual void BuildRecipients(PipeContext sender, ElementMessageEventArgs args, CancelEventArgs cancel)
	{
		if (args.Targets == null)
			args.Targets = ElementUtilities.Instance.GetElementChain(args.Route.Receiver, args.Route.Handled);
	}

	private void Notifier_KeyboardMessageException(PipeContext sender, ElementMessageEventArgs args)
	{
		if (args.Targets != null && IsKeyboardMessage(args.Message))
			DispatchToRecipients(sender, args);
	}

	/// <summary>
	/// Walks the targets in order. The first nested container met, other than this device's own
	/// element, gets the whole message as ForwardedInputMessage, and the loop stops there. The
	/// remaining targets are left for that container.
	/// </summary>
	protected virtual void DispatchToRecipients(PipeContext sender, ElementMessageEventArgs args)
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

			// An element that exposes an IElementMessageProcessor processes the message itself.
			// Otherwise the message's own routing strategy delivers it to that element.
			IElementMessageProcessor processor = ((IChaos)curr).Query<IElementMessageProcessor>();
			if (processor != null)
				processor.Process(args.Message, args.Payload, args.Route);
			else
				args.Message.Strategy.Route(args, curr);
		}
	}

	#endregion

	public override Keys Modifiers
	{
		get { return _modifiers; }
	}

	public override IElement FocusedElement
	{
		get { return _focusedElement; }
		set
		{
			// Remembers the outgoing element before the equality check, so even setting the same
			// value refreshes _lostFocusElement. It is null when this keyboard has no focus.
			_lostFocusElement = Focused ? FocusedElement : null;

			if (_focusedElement != value)
			{
				_focusedElement = value;
				// A nested container loses focus by clearing its own FocusedElement, which sends
				// LostFocus further down. A plain element gets LostFocus directly.
				if (_lostFocusElement != null)
					if (_lostFocusElement is IElementContainer)
						(_lostFocusElement as IElementContainer).Keyboard.FocusedElement = null;
					else
						_lostFocusElement.Dispatcher.SynchronouslyDispatch(LostFocusMessage, EventArgs.Empty);

				// Carries focus upward. For example, when a cell inside panel P is focused, P
				// becomes the focused element of P's parent. This stops at the top-level control,
				// at a ViewRoot, or at a null container.
				if (value != null)
				{
					IElementContainer valueContainer = value.Container;
					if (!(valueContainer is GrapeCity.Framework.Views.Windows.ElementContainerControl) &&
						!(valueContainer is ViewRoot) &&
						valueContainer != null)
					{
						valueContainer.Container.Keyboard.FocusedElement = valueContainer;
					}
				}

				// Containers get no GotFocus of their own, and none is sent while this keyboard is
				// unfocused.
				if (_focusedElement != null && !(_focusedElement is IElementContainer) && Focused)
					_focusedElement.Dispatcher.SynchronouslyDispatch(GotFocusMessage, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Only a WinForms Control knows its real focus state. Other elements ask their parent
	/// container's keyboard, recursing upward until a Control is reached. TryFocus follows the same
	/// path.
	/// </summary>
	public override bool Focused
	{
		get
		{
			if (_element is System.Windows.Forms.Control)
				return (_element as System.Windows.Forms.Control).Focused;
			else
				return _element.Container.Keyboard.Focused;
		}
	}

	public override bool TryFocus()
	{
		if (_element is System.Windows.Forms.Control)
			return (_element as System.Windows.Forms.Control).Focus();
		else
			return _element.Container.Keyboard.TryFocus();
	}
}
