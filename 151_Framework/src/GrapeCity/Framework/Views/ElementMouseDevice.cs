using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Views
{
    /// <summary>
    /// The mouse of an element container (DispatchTargets). It sends mouse messages to the element
    /// under the pointer, or to the captured one, keeps the entered element (MouseEnter/Leave/Hover)
    /// and walks each message down the route from the container. 151's form of 094's ElementMouseDevice.
    /// </summary>
    internal class ElementMouseDevice : MouseDevice
    {
        private IElement _capturedElement;
        private IElement _enteredElement;
        private MouseEventArgs _lastMouseArguments = new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0);

        protected internal ElementMouseDevice(IElementContainer owner) : base(owner)
        {
            DispatchingElementMessagePipe pipe = Owner.MessagePipe;
            pipe.ProcessFilter.Processed += ProcessFilter_Filter;
            pipe.Processor.Processed += Processor_PreProcess;
            pipe.Processor.PostProcessing += Processor_PostProcess;
            pipe.Notifier.Processed += Notifier_PreNotify;
            pipe.Notifier.Notifying += Notifier_Notify;
        }

        private void ProcessFilter_Filter(DispatchStage sender, MessageEventArgs m, CancelEventArgs option)
        {
            if (IsMouseMessage(m.Message))
                FilterMouseMessage(m, option);
        }

        /// <summary>A click or double click that did not start and end on the captured element is dropped.</summary>
        protected virtual void FilterMouseMessage(MessageEventArgs m, CancelEventArgs option)
        {
            if (m.Message == MouseClickMessage || m.Message == MouseDoubleClickMessage)
            {
                if (m.Context.OriginalSource != m.Context.Source)
                    return;
                MouseEventArgs e = m.Arguments as MouseEventArgs;
                if (e != null && CapturedElement != VisualElement.HitTest(Owner, e.Location))
                    option.Cancel = true;
            }
        }

        private void Processor_PreProcess(DispatchStage sender, MessageEventArgs m, CancelEventArgs option)
        {
            if (m.Context.Destination == null && IsMouseMessage(m.Message))
                PreProcessMouseMessage(m, option);
        }

        protected virtual void PreProcessMouseMessage(MessageEventArgs m, CancelEventArgs option)
        {
            if (m.Message == MouseCaptureChangedMessage)
            {
                if (!Capture && CapturedElement != null)
                    CapturedElement = null;
            }
            else if (m.Message == MouseEnterMessage)
            {
                if (_enteredElement != null)
                {
                    m.Context.Destination = _enteredElement;
                    m.Context.Source = Owner;
                }
            }
            else if (m.Message == MouseLeaveMessage)
            {
                if (_enteredElement != null || Capture)
                {
                    if (m.Context.Source != Owner)
                    {
                        m.Context.Destination = m.Context.Source;
                        m.Context.Source = Owner;
                    }
                    else
                    {
                        m.Context.Destination = _enteredElement;
                        _enteredElement = null;
                    }
                }
            }
            else if (m.Message == MouseWheelMessage)
            {
                m.Context.Destination = Owner.Keyboard.FocusedElement;
            }
            else if (m.Message != MouseHoverMessage)
            {
                MouseEventArgs e = (MouseEventArgs)m.Arguments;
                _lastMouseArguments = e;
                IElement hit = null;
                if (m.Message == MouseMoveMessage)
                {
                    hit = VisualElement.HitTest(Owner, e.Location);
                    if (_enteredElement != hit && (!Capture || CapturedElement == null || _enteredElement == null))
                        Enter(hit);
                }
                if (CapturedElement != null)
                {
                    m.Context.Destination = CapturedElement;
                }
                else
                {
                    if (hit == null)
                    {
                        hit = VisualElement.HitTest(Owner, Position);
                        if (m.Message == MouseUpMessage)
                        {
                            if (_enteredElement != hit)
                                Enter(hit);
                        }
                        else
                        {
                            _enteredElement = hit;
                        }
                    }
                    m.Context.Destination = hit;
                }
            }
            if (m.Context.Destination == null)
                m.Context.Destination = m.Context.Source;
        }

        /// <summary>The pointer moved from the entered element to another: leave the old one, enter and hover the new.</summary>
        private void Enter(IElement element)
        {
            IElement old = _enteredElement;
            _enteredElement = element;
            if (old != null)
                old.Dispatcher.SynchronouslyDispatch(MouseLeaveMessage, EventArgs.Empty);
            if (element != null)
            {
                element.Dispatcher.SynchronouslyDispatch(MouseEnterMessage, EventArgs.Empty);
                element.Dispatcher.SynchronouslyDispatch(MouseHoverMessage, EventArgs.Empty);
            }
        }

        private void Processor_PostProcess(DispatchStage sender, MessageEventArgs m)
        {
            // A mouse up ends the capture; the entered element is left when the pointer is no longer on it.
            if (m.Message == MouseUpMessage && CapturedElement != null)
            {
                CapturedElement = null;
                MouseEventArgs e = (MouseEventArgs)m.Arguments;
                if (_enteredElement != VisualElement.HitTest(Owner, e.Location))
                {
                    IElement old = _enteredElement;
                    _enteredElement = null;
                    if (old != null)
                        old.Dispatcher.SynchronouslyDispatch(MouseLeaveMessage, EventArgs.Empty);
                }
            }
        }

        private void Notifier_PreNotify(DispatchStage sender, MessageEventArgs m, CancelEventArgs option)
        {
            if (IsMouseMessage(m.Message) && m.Context.Source != null && m.Context.Destination != null && m.Route == null)
                m.Route = RouteResolver.Default.GetRoute(m.Context.Source, m.Context.Destination);
        }

        private void Notifier_Notify(DispatchStage sender, MessageEventArgs m)
        {
            if (m.Route != null && IsMouseMessage(m.Message))
                NotifyRoute(Owner, m);
        }

        /// <summary>
        /// Hands the message to each element of the route; a nested container takes over the rest
        /// of the route through its own dispatcher.
        /// </summary>
        internal static void NotifyRoute(IElementContainer owner, MessageEventArgs m)
        {
            IElement[] route = m.Route;
            for (int i = 0; i < route.Length; i++)
            {
                if (route[i] != owner && route[i] is IElementContainer)
                {
                    ((IElementContainer)route[i]).Dispatcher.SynchronouslyDispatch(DispatchTargets.ReDispatchMessage, m);
                    return;
                }
                IElementMessageProcessor processor = ((IChaos)route[i]).Query<IElementMessageProcessor>();
                if (processor != null)
                    processor.Process(m.Message, m.Arguments, m.Context);
                else
                    m.Message.DefaultTranslator.Translate(m, route[i]);
            }
        }

        public override MouseButtons Buttons => _lastMouseArguments.Button;

        public override Point Position => new Point(_lastMouseArguments.X, _lastMouseArguments.Y);

        public override Cursor Cursor
        {
            get { return Owner.Container.Mouse.Cursor; }
            set { Owner.Container.Mouse.Cursor = value; }
        }

        /// <summary>Capturing an element inside a nested container makes that container captured in its own container.</summary>
        public override IElement CapturedElement
        {
            get { return _capturedElement; }
            set
            {
                IElement previous = _capturedElement;
                _capturedElement = value;
                if (value != null)
                {
                    IElementContainer container = value.Container;
                    if (container != null && !(container is Windows.ElementContainerControl) && container.Container != null && container.Container.Mouse != null)
                        container.Container.Mouse.CapturedElement = container;
                }
                if (previous != null && previous != value)
                    previous.Dispatcher.SynchronouslyDispatch(MouseCaptureChangedMessage, EventArgs.Empty);
            }
        }

        public override bool Capture
        {
            get { return Owner is Control ? ((Control)Owner).Capture : Owner.Container.Mouse.Capture; }
            set
            {
                if (Owner is Control)
                    ((Control)Owner).Capture = value;
                else
                    Owner.Container.Mouse.Capture = value;
            }
        }

        /// <summary>The element the pointer is over, as this device tracks it (HotElement).</summary>
        internal IElement EnteredElement
        {
            get { return _enteredElement; }
            set { _enteredElement = value; }
        }

        public override IElement HotElement => _enteredElement;
    }

    /// <summary>
    /// The keyboard of an element container: keyboard messages go to the focused element, focus
    /// changes send LostFocus/GotFocus. 151's form of 094's ElementKeyboardDevice.
    /// </summary>
    internal class ElementKeyboardDevice : KeyboardDevice
    {
        private Keys _modifiers = Keys.None;
        private IElement _focusedElement;
        private IElement _oldFocusedElement;

        internal ElementKeyboardDevice(IElementContainer owner) : base(owner)
        {
            DispatchingElementMessagePipe pipe = Owner.MessagePipe;
            pipe.Processor.Processed += Processor_PreProcess;
            pipe.Notifier.Processed += Notifier_PreNotify;
            pipe.Notifier.Notifying += Notifier_Notify;
        }

        private void Processor_PreProcess(DispatchStage sender, MessageEventArgs m, CancelEventArgs option)
        {
            if (m.Context.Destination != null || !IsKeyboardMessage(m.Message))
                return;
            if (m.Message == KeyDownMessage || m.Message == KeyUpMessage)
                _modifiers = ((KeyEventArgs)m.Arguments).Modifiers;
            else if (m.Message == GotFocusMessage)
                _modifiers = Control.ModifierKeys;
            m.Context.Destination = Focused && m.Message == LostFocusMessage ? _oldFocusedElement : FocusedElement;
            if (m.Context.Destination == null)
                m.Context.Destination = m.Context.Source;
            if (m.Message == GotFocusMessage || m.Message == LostFocusMessage)
                m.Context.Source = Owner;
        }

        private void Notifier_PreNotify(DispatchStage sender, MessageEventArgs m, CancelEventArgs option)
        {
            if (IsKeyboardMessage(m.Message) && m.Context.Source != null && m.Context.Destination != null && m.Route == null)
                m.Route = RouteResolver.Default.GetRoute(m.Context.Source, m.Context.Destination);
        }

        private void Notifier_Notify(DispatchStage sender, MessageEventArgs m)
        {
            if (m.Route != null && IsKeyboardMessage(m.Message))
                ElementMouseDevice.NotifyRoute(Owner, m);
        }

        public override Keys Modifiers => _modifiers;

        /// <summary>
        /// Focusing an element inside a nested container focuses that container in its own
        /// container; the element that had focus gets LostFocus, the new one GotFocus.
        /// </summary>
        public override IElement FocusedElement
        {
            get { return _focusedElement; }
            set
            {
                _oldFocusedElement = Focused ? _focusedElement : null;
                if (_focusedElement == value)
                    return;
                _focusedElement = value;
                if (_oldFocusedElement != null)
                {
                    if (_oldFocusedElement is IElementContainer)
                        ((IElementContainer)_oldFocusedElement).Keyboard.FocusedElement = null;
                    else
                        _oldFocusedElement.Dispatcher.SynchronouslyDispatch(LostFocusMessage, EventArgs.Empty);
                }
                if (value != null)
                {
                    IElementContainer container = value.Container;
                    if (container != null && !(container is Windows.ElementContainerControl) && !(container is RootElementContainer))
                        container.Container.Keyboard.FocusedElement = container;
                }
                if (_focusedElement != null && !(_focusedElement is IElementContainer) && Focused)
                    _focusedElement.Dispatcher.SynchronouslyDispatch(GotFocusMessage, EventArgs.Empty);
            }
        }

        public override bool Focused => Owner is Control ? ((Control)Owner).Focused : Owner.Container.Keyboard.Focused;

        public override bool Focus()
        {
            return Owner is Control ? ((Control)Owner).Focus() : Owner.Container.Keyboard.Focus();
        }
    }
}
