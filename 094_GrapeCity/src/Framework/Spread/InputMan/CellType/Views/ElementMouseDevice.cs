/*
 * Routes mouse messages inside an element container to the right child element, and tracks which
 * element is under the pointer and which holds capture. The constructor hooks handlers onto the
 * container's message pipe. The filter drops clicks that land off the captured element. The
 * processor picks each message's destination, fires leave, enter and hover as the hovered element
 * changes, and releases capture on mouse up. The notifier builds a route from source to
 * destination and delivers the message along it, while capture is carried up to enclosing
 * containers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;


namespace GrapeCity.Framework.Spread.InputMan.CellType.Views;

internal class ElementMouseDevice : MouseDevice
{
	private IElement _capturedElement;
	private IElement _enteredElement;
	/// <summary>
	/// Last mouse arguments seen during pre-processing. Position and Buttons read from it, so both
	/// report no button at (0, 0) until a move, button or click message has been processed.
	/// </summary>
	private MouseEventArgs _lastMouseArguments = new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0);
	protected internal ElementMouseDevice(IElementContainer owner)
		: base(owner)
	{
		// Each hook below only forwards mouse messages to the matching virtual method, so
		// subclasses can change behaviour per stage.
		DispatchingElementMessagePipe pipe = base.Owner.MessagePipe;
		pipe.ProcessFilter.Filter += ProcessFilter_Filter;
		pipe.Processor.PreProcess += Processor_PreProcess;
		pipe.Processor.PostProcess += Processor_PostProcess;
		pipe.Notifier.PreNotify += Notifier_PreNotify;
		pipe.Notifier.Notify += Notifier_Notify;
	}
	private void ProcessFilter_Filter(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
	{
		if (IsMouseMessage(m.Message))
		{
			FilterMouseMessage(unit, m, option);
		}
	}
	protected virtual void FilterMouseMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
	{
		// Only click and double-click are filtered, and only when they were raised on the source
		// itself rather than forwarded. They are cancelled when the element under the pointer is
		// not the captured one, which also holds when nothing is captured but an element is hit.
		if (m.Message == MouseClickMessage || m.Message == MouseDoubleClickMessage)
		{
			if (m.Context.OriginalSource != m.Context.Source)
			{
				return;
			}
			MouseEventArgs e = (MouseEventArgs)m.Arguments;
			if (e != null)
			{
				IElement checkElement = Visual.HitTest(base.Owner, e.Location);
				if (CapturedElement != checkElement)
				{
					option.Cancel = true;
				}
			}
		}
	}
	private void Processor_PreProcess(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
	{
		// A destination already set upstream is left alone.
		if (m.Context.Destination == null && IsMouseMessage(m.Message))
		{
			PreProcessMouseMessage(unit, m, option);
		}
	}
	protected virtual void PreProcessMouseMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
	{
		if (m.Message == MouseCaptureChangedMessage)
		{
			PreProcessCaptureChangedMessage();
		}
		else if (m.Message == MouseEnterMessage)
		{
			if (EnteredElement != null)
			{
				m.Context.Destination = EnteredElement;
				m.Context.Source = base.Owner;
			}
		}
		else if (m.Message == MouseLeaveMessage)
		{
			// Leave is handled when an element is hovered or capture is held. A leave raised by a
			// child is sent back to that child as coming from the owner. A leave raised on the
			// owner goes to the hovered element, which is then cleared.
			if (EnteredElement != null || (Capture && EnteredElement == null))
			{
				if (m.Context.Source != base.Owner)
				{
					m.Context.Destination = m.Context.Source;
					m.Context.Source = base.Owner;
				}
				else
				{
					m.Context.Destination = EnteredElement;
					EnteredElement = null;
				}
			}
		}
		else if (m.Message == MouseWheelMessage)
		{
			// Wheel messages go to the keyboard-focused element, not the element under the
			// pointer.
			m.Context.Destination = base.Owner.Keyboard.FocusedElement;
		}
		else if (m.Message != MouseHoverMessage)
		{
			MouseEventArgs e = (MouseEventArgs)m.Arguments;
			// Recorded before hit testing so that Position further down reflects this message's
			// coordinates.
			_lastMouseArguments = e;
			IElement checkElement = null;
			if (m.Message == MouseMoveMessage)
			{
				checkElement = Visual.HitTest(base.Owner, e.Location);
				if (EnteredElement != checkElement)
				{
					IElement old = EnteredElement;
					// While capture is on, a captured element is set and an element is already
					// hovered, the hover state is frozen, so no enter or leave fires during a
					// capture drag.
					if (!Capture || CapturedElement == null || _enteredElement == null)
					{
						EnteredElement = checkElement;
						if (old != null)
						{
							// Leave goes to the old element before enter and hover go to the new
							// one.
							old.Dispatcher.SynchronouslyDispatch(MouseLeaveMessage, EventArgs.Empty);
						}
						if (EnteredElement != null)
						{
							EnteredElement.Dispatcher.SynchronouslyDispatch(MouseEnterMessage, EventArgs.Empty);
							EnteredElement.Dispatcher.SynchronouslyDispatch(MouseHoverMessage, EventArgs.Empty);
						}
					}
				}
			}
			// A captured element receives every such message, wherever the pointer is.
			if (CapturedElement != null)
			{
				m.Context.Destination = CapturedElement;
			}
			else
			{
				if (checkElement == null)
				{
					checkElement = Visual.HitTest(base.Owner, Position);
					// For non-move messages the hit test uses Position, just set from this
					// message. On mouse up the hover change is announced with leave, enter and
					// hover; on other messages the hovered element is updated silently.
					if (m.Message == MouseUpMessage)
					{
						IElement old = EnteredElement;
						EnteredElement = checkElement;
						if (old != checkElement && CapturedElement == null)
						{
							if (old != null)
							{
								old.Dispatcher.SynchronouslyDispatch(MouseLeaveMessage, EventArgs.Empty);
							}
							if (EnteredElement != null)
							{
								EnteredElement.Dispatcher.SynchronouslyDispatch(MouseEnterMessage, EventArgs.Empty);
								EnteredElement.Dispatcher.SynchronouslyDispatch(MouseHoverMessage, EventArgs.Empty);
							}
						}
					}
					else
					{
						EnteredElement = checkElement;
					}
				}
				m.Context.Destination = checkElement;
			}
		}
		// Fallback so every processed mouse message has a destination: the element that raised it.
		if (m.Context.Destination == null)
		{
			m.Context.Destination = m.Context.Source;
		}
	}
	internal virtual void PreProcessCaptureChangedMessage()
	{
		// Once the underlying capture is gone the captured element is dropped, and the setter
		// sends it a capture-changed message.
		if (!Capture && CapturedElement != null)
		{
			CapturedElement = null;
		}
	}
	private void Processor_PostProcess(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
	{
		if (IsMouseMessage(m.Message))
		{
			PostProcessMouseMessage(unit, m);
		}
	}
	protected virtual void PostProcessMouseMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
	{
		// Mouse up ends capture, and clearing CapturedElement notifies the element that held it.
		// If the pointer has left the hovered element, that element gets a leave and the hover
		// state is cleared; no enter is sent here.
		if (m.Message == MouseUpMessage && CapturedElement != null)
		{
			CapturedElement = null;
			MouseEventArgs e = (MouseEventArgs)m.Arguments;
			IElement checkElement = Visual.HitTest(base.Owner, e.Location);
			if (EnteredElement != checkElement)
			{
				IElement old = EnteredElement;
				EnteredElement = null;
				if (old != null)
				{
					old.Dispatcher.SynchronouslyDispatch(MouseLeaveMessage, EventArgs.Empty);
				}
			}
		}
	}
	private void Notifier_PreNotify(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
	{
		if (IsMouseMessage(m.Message) && m.Context.Source != null && m.Context.Destination != null)
		{
			PreNotifyMouseMessage(unit, m, option);
		}
	}
	protected virtual void PreNotifyMouseMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
	{
		// The route is computed once with the Fall policy from source to destination, unless one
		// was already supplied.
		if (m.Route == null)
		{
			m.Route = Windows.MessageRoutePolicy.Fall.GetRoute(m.Context.Source, m.Context.Destination);
		}
	}
	private void Notifier_Notify(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
	{
		if (m.Route != null && IsMouseMessage(m.Message))
		{
			NotifyMouseMessage(unit, m);
		}
	}
	protected virtual void NotifyMouseMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
	{
		IElement[] route = m.Route;
		for (int i = 0; i < route.Length; i++)
		{
			// At the first nested container on the route other than this owner, the whole message
			// is handed to that container's dispatcher and delivery here stops.
			if (route[i] != base.Owner && route[i] is IElementContainer)
			{
				((IElementContainer)route[i]).Dispatcher.SynchronouslyDispatch(ElementContainer.ReDispatchMessage, m);
				return;
			}
			// Elements with a message processor handle the message themselves; the rest fall back
			// to the message's default translator.
			IElementMessageProcessor processor = ((IChaos)route[i]).Query<IElementMessageProcessor>();
			if (processor != null)
			{
				processor.Process(m.Message, m.Arguments, m.Context);
			}
			else
			{
				m.Message.DefaultTranslator.Translate(m, route[i]);
			}
		}
	}
	///<inheritdoc/>
	public override MouseButtons Buttons
	{
		get { return _lastMouseArguments.Button; }
	}
	///<inheritdoc/>
	public override Point Position
	{
		get { return new Point(_lastMouseArguments.X, _lastMouseArguments.Y); }
	}
	///<inheritdoc/>
	public override Cursor Cursor
	{
		get { return base.Owner.Container.Mouse.Cursor; }
		set { base.Owner.Container.Mouse.Cursor = value; }
	}
	///<inheritdoc/>
	public override IElement CapturedElement
	{
		get { return _capturedElement; }
		set
		{
			// The old value is kept so that the previous holder can be told it lost capture, after
			// the new value is stored.
			IElement capturedElement = CapturedElement;
			_capturedElement = value;
			if (value != null)
			{
				IElementContainer container = value.Container;
				// Capture is carried up a level: the parent container is captured in its own
				// container's mouse device, whose setter repeats this step until a control-backed
				// container is reached.
				if (!(container is ElementContainerControl) && container != null)
				{
					if (container.Container != null && container.Container.Mouse != null)
					{
						container.Container.Mouse.CapturedElement = container;
					}
				}
			}
			// Reassigning the same element sends nothing.
			if (capturedElement != null && capturedElement != value)
			{
				capturedElement.Dispatcher.SynchronouslyDispatch(MouseCaptureChangedMessage, EventArgs.Empty);
			}
		}
	}
	internal IElement EnteredElement
	{
		get { return _enteredElement; }
		set { _enteredElement = value; }
	}
	///<inheritdoc/>
	public override bool Capture
	{
		get
		{
			// A control-backed owner uses the Windows Forms capture flag; otherwise the request
			// goes to the enclosing container's mouse device.
			if (base.Owner is Control)
			{
				return (base.Owner as Control).Capture;
			}
			return base.Owner.Container.Mouse.Capture;
		}
		set
		{
			if (base.Owner is Control)
			{
				(base.Owner as Control).Capture = value;
			}
			else
			{
				base.Owner.Container.Mouse.Capture = value;
			}
		}
	}
	///<inheritdoc/>
	public override IElement HotElement
	{
		get { return EnteredElement; }
	}
}
