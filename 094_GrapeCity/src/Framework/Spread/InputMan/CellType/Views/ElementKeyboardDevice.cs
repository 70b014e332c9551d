/*
 * Tracks keyboard focus and modifier keys for one element container and steers keyboard messages
 * through the container's message pipe. The constructor hooks three pipe stages, which run in this
 * order. Pre-processing picks a destination when none is set: the focused element, or the previous
 * one for a lost-focus message. Pre-notify builds a route from source to destination with the Fall
 * policy, and notify delivers the message along that route. Setting FocusedElement sends
 * lost-focus and got-focus messages and pushes focus up through nested containers. Focused and
 * Focus defer to the owner control or, for an owner that is not a control, to its parent
 * container's keyboard.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
    using MessageRoutePolicy = GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.MessageRoutePolicy;

    /// <summary>
    /// Specifies a <see cref="Cosmic"/> keyboard device in element scope, 
    /// providing input simulation and related operations.
    /// </summary>
    /// <remarks> For internal Use only. </remarks>
    [ComVisible(false)]
    internal class ElementKeyboardDevice : KeyboardDevice
    {
        private Keys _modifiers = Keys.None;
        private IElement _focusedElement = null;
        private IElement _oldFocusedElement;

        #region Construct

        internal ElementKeyboardDevice(IElementContainer owner)
            : base(owner)
        {
            DispatchingElementMessagePipe pipe = Owner.MessagePipe;

            pipe.Processor.PreProcess += new CancelDispatchingElementMessageProcessEventHandler(Processor_PreProcess);
            pipe.Notifier.PreNotify += new CancelDispatchingElementMessageProcessEventHandler(Notifier_PreNotify);
            pipe.Notifier.Notify += new DispatchingElementMessageProcessEventHandler(Notifier_Notify);
        }

        #endregion

        #region Element message system

        private void Processor_PreProcess(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
        {
            // Only keyboard messages with no destination are handled here, so a message already
            // aimed at an element passes through untouched.
            if (m.Context.Destination == null && IsKeyboardMessage(m.Message))
            {
                this.PreProcessKeyboardMessage(unit, m, option);
            }
        }

        protected virtual void PreProcessKeyboardMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
        {
            if (m.Message == KeyDownMessage || m.Message == KeyUpMessage)
            {
                KeyEventArgs e = m.Arguments as KeyEventArgs;

                // Modifiers are refreshed from each key event, and on got focus they are read from
                // the live keyboard state because no key event is at hand.
                _modifiers = e.Modifiers;
            }
            else if (m.Message == GotFocusMessage)
            {
                _modifiers = Control.ModifierKeys;
            }

            // A lost-focus message that arrives while the owner has focus goes to
            // _oldFocusedElement, the element the FocusedElement setter just replaced. Otherwise
            // the current focused element is the target.
            if (Focused && m.Message == LostFocusMessage)
            {
                m.Context.Destination = _oldFocusedElement;
            }
            else
            {
                m.Context.Destination = FocusedElement;
            }

            // With nothing focused the message falls back to its own source, so pre-notify still
            // finds both ends set.
            if (m.Context.Destination == null)
            {
                m.Context.Destination = m.Context.Source;
            }

            // Focus messages are re-sourced to the owner, so their route starts at this container.
            if (m.Message == GotFocusMessage || m.Message == LostFocusMessage)
            {
                m.Context.Source = Owner;
            }
        }

        private void Notifier_PreNotify(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
        {
            // A route needs both ends. A message lacking either gets no route and is then skipped
            // by the notify stage.
            if (IsKeyboardMessage(m.Message)
                && m.Context.Source != null && m.Context.Destination != null)
            {
                PreNotifyKeyboardMessage(unit, m, option);
            }
        }

        protected virtual void PreNotifyKeyboardMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
        {
            // A route set earlier is kept as it is.
            if (m.Route == null)
            {
                m.Route = MessageRoutePolicy.Fall.GetRoute(m.Context.Source, m.Context.Destination);
            }
        }

        private void Notifier_Notify(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
        {
            if (m.Route != null && IsKeyboardMessage(m.Message))
            {
                NotifyKeyboardMessage(unit, m);
            }
        }

        protected virtual void NotifyKeyboardMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
        {
            IElement[] route = m.Route;

            // Elements are visited in route order. The first container other than the owner
            // receives the message through its own dispatcher and the walk ends there, so later
            // route elements are not visited by this loop.
            for (int i = 0; i < route.Length; i++)
            {
                IElement element = route[i];
                if (element != Owner)
                {
                    IElementContainer container = element as IElementContainer;
                    if (container != null)
                    {
                        container.Dispatcher.SynchronouslyDispatch(ElementContainer.ReDispatchMessage, m);
                        return;
                    }
                }
                // An element that exposes a processor handles the message itself. Others go
                // through the message's default translator, and keyboard messages are registered
                // with an InputElementMessageTranslator.
                IElementMessageProcessor instance = route[i].Query<IElementMessageProcessor>();
                if (instance != null)
                {
                    instance.Process(m.Message, m.Arguments, m.Context);
                }
                else
                {
                    m.Message.DefaultTranslator.Translate(m, route[i]);
                }
            }
        }

        #endregion

        #region Members

        public override Keys Modifiers
        {
            get { return _modifiers; }
        }

        public override IElement FocusedElement
        {
            get { return _focusedElement; }
            set
            {
                // The previous element is recorded before the comparison, so it is refreshed even
                // when value is unchanged. It is null whenever the owner lacks focus, which
                // suppresses the lost-focus step.
                _oldFocusedElement = Focused ? FocusedElement : null;
                if (_focusedElement != value)
                {
                    _focusedElement = value;

                    // A container that loses focus is not messaged directly. Clearing the focused
                    // element of its own keyboard repeats this step one level down, until a
                    // non-container element gets LostFocus.
                    if (_oldFocusedElement != null)
                    {
                        if (_oldFocusedElement is IElementContainer)
                        {
                            (_oldFocusedElement as IElementContainer).Keyboard.FocusedElement = null;
                        }
                        else
                        {
                            _oldFocusedElement.Dispatcher.SynchronouslyDispatch(LostFocusMessage, EventArgs.Empty);
                        }
                    }

                    if (value != null)
                    {
                        // When the new element sits in a nested container, that container becomes
                        // the focused element of its parent's keyboard. This recurses upward until
                        // a control, a CosmicalElementContainer or no container is reached.
                        IElementContainer container = value.Container;
                        if (!(container is ElementContainerControl)
                            && !(container is CosmicalElementContainer)
                            && container != null)
                        {
                            container.Container.Keyboard.FocusedElement = container;
                        }
                    }

                    // Only non-container elements get GotFocus, and only while the owner actually
                    // has focus.
                    if (_focusedElement != null && !(_focusedElement is IElementContainer) && Focused)
                    {
                        _focusedElement.Dispatcher.SynchronouslyDispatch(GotFocusMessage, EventArgs.Empty);
                    }
                }
            }
        }

        public override bool Focused
        {
            get
            {
                // Example: for a nested container, Focused asks its parent's keyboard, which
                // repeats until an owner that is a Control reports its real focus state.
                if (Owner is Control)
                {
                    return (Owner as Control).Focused;
                }
                else
                {
                    return Owner.Container.Keyboard.Focused;
                }
            }
        }

        public override bool Focus()
        {
            // Focus follows the same upward chain as Focused, so the request ends at the nearest
            // ancestor control.
            if (Owner is Control)
            {
                return (Owner as Control).Focus();
            }
            else
            {
                return Owner.Container.Keyboard.Focus();
            }
        }
        #endregion
    }
}
