/*
 * Handles the ContextMenuPopup element message by hooking four stages of the owner's message pipe.
 * The filter stage cancels mouse-raised popups whose location is not over the current hot element.
 * Pre-process then picks a destination when none is set: the hot element for mouse popups and the
 * focused element for keyboard popups. Pre-notify builds the route from source to destination with
 * MessageRoutePolicy.Fall. Notify walks that route, handing the message to a nested container or
 * letting each element process or translate it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    internal sealed class WindowContextMenuDevice : Device
    {
        public static readonly ElementMessage ContextMenuPopupMessage = ViewSystem.ElementMessageManager.Register("ContextMenuPopup", typeof(ContextMenuPopupEventArgs), new ContextMenuPopupMessageTranslator());

        public WindowContextMenuDevice(IElementContainer owner)
            : base(owner)
        {
            DispatchingElementMessagePipe pipe = this.Owner.MessagePipe;
            pipe.ProcessFilter.Filter += new CancelDispatchingElementMessageProcessEventHandler(ProcessFilter_Filter);
            pipe.Processor.PreProcess += new CancelDispatchingElementMessageProcessEventHandler(Processor_PreProcess);
            pipe.Notifier.PreNotify += new CancelDispatchingElementMessageProcessEventHandler(Notifier_PreNotify);
            pipe.Notifier.Notify += new DispatchingElementMessageProcessEventHandler(Notifier_Notify);
        }

        void ProcessFilter_Filter(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
        {
            if (IsContextMenuMessage(m.Message))
            {
                // A message whose original source is a frame container, but whose current source
                // is not, skips the hit-test check below.
                if (m.Context.OriginalSource is FrameElementContainer && (!(m.Context.Source is FrameElementContainer)))
                {
                    return;
                }
                ContextMenuPopupEventArgs context = m.Arguments as ContextMenuPopupEventArgs;
                // A popup is cancelled only when it came from the mouse, nothing holds capture,
                // and hit-testing the popup location finds an element other than the hot element.
                // Keyboard popups always pass.
                if ((!context.IsKeyBoardActivated) && !Owner.Mouse.Capture && Owner.Mouse.CapturedElement == null && Owner.Mouse.HotElement != Visual.HitTest(Owner, context.Location))
                {
                    option.Cancel = true;
                }
            }
        }

        void Processor_PreProcess(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
        {
            // A destination that is already set is kept, so only messages that arrive without one
            // get a default.
            if (m.Context.Destination == null && IsContextMenuMessage(m.Message))
            {
                if (!((ContextMenuPopupEventArgs)m.Arguments).IsKeyBoardActivated)
                {
                    m.Context.Destination = Owner.Mouse.HotElement;
                }
                else
                {
                    m.Context.Destination = Owner.Keyboard.FocusedElement;
                }
            }
        }

        void Notifier_PreNotify(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option)
        {
            // GetRoute returns null when the source is not an ancestor of the destination. The
            // route then stays null and Notify_Notify does nothing for the message.
            if (IsContextMenuMessage(m.Message) && m.Context.Source != null && m.Context.Destination != null && m.Route == null)
            {
                m.Route = MessageRoutePolicy.Fall.GetRoute(m.Context.Source, m.Context.Destination);
            }
        }

        void Notifier_Notify(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
        {
            if (m.Route != null && IsContextMenuMessage(m.Message))
            {
                // Elements are visited outermost first. The first container other than the owner
                // gets the whole message redispatched synchronously, and the walk stops, so the
                // elements after it are left to that container.
                foreach (IElement element in m.Route)
                {
                    if (element != this.Owner)
                    {
                        if (element is IElementContainer)
                        {
                            ((IElementContainer)element).Dispatcher.SynchronouslyDispatch(ElementContainer.ReDispatchMessage, m);
                            return;
                        }
                    }
                    // An element with its own processor handles the message directly; otherwise
                    // the message's default translator is applied to that element.
                    IElementMessageProcessor processor = element.Query<IElementMessageProcessor>();
                    if (processor != null)
                    {
                        processor.Process(m.Message, m.Arguments, m.Context);
                    }
                    else
                    {
                        m.Message.DefaultTranslator.Translate(m, element);
                    }
                }
            }
        }

        public static bool IsContextMenuMessage(ElementMessage message)
        {
            // Messages are matched by Id rather than by reference.
            return message.Id == ContextMenuPopupMessage.Id;
        }
    }
    /// <summary>
    /// Arguments for a context menu popup. Location is hit-tested by the filter, and
    /// IsKeyBoardActivated chooses between the hot element and the focused element as destination.
    /// </summary>
    internal class ContextMenuPopupEventArgs : EventArgs
    {

        public ContextMenuPopupEventArgs(Point location)
        {
            _location = location;
        }

        public ContextMenuPopupEventArgs(Point location, bool isKeyBoardActivated)
            : this(location)
        {
            _isKeyBoardActivated = isKeyBoardActivated;
        }

        public Point Location
        {
            get
            {
                return _location;
            }
        }

        public bool IsKeyBoardActivated
        {
            get
            {
                return _isKeyBoardActivated;
            }
        }

        public bool Handled
        {
            get
            {
                return _handled;
            }
            set
            {
                _handled = value;
            }
        }
        private Point _location;
        private bool _isKeyBoardActivated;
        private bool _handled;
    }
}
