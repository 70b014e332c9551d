/*
 * Acts as a root element that is also a container. It owns the devices and a message pipe whose
 * pump is ContainerMessagePump, and dispatches its own messages. Its environment returns defaults
 * and ignores writes. Its container is computed from the parent on every read and is null without
 * one. Posted packets wait in the pump's queue while the enclosing container is asked to dispatch
 * AsyncDispatch, which replays them on their source element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Framework.Views;

internal class MessageConstants : IElementContainer, IElement, IChaos, IElementEnvironment, IDisposable
{
    /// <summary>
    /// Wraps another packet to be resent from this container; the handled flag is copied back to
    /// the wrapped packet afterward.
    /// </summary>
    public static readonly CommandId ReDispatchMessage = VisualRegistry.Registry.RegisterWithHandler("ReDispatch", typeof(EventArgs), new DefaultMessageHandler());
    /// <summary>
    /// Carries a queued packet that ContainerDispatcher replays on the packet's source element.
    /// </summary>
    public static readonly CommandId AsyncDispatchMessage = VisualRegistry.Registry.RegisterWithHandler("AsynDispatch", typeof(EventArgs), new DefaultMessageHandler());

    private EventHandlerList _eventHandlerList;
    private MouseDevice _mouse;
    private KeyboardDevice _keyboard;
    private CaretDevice _caret;
    private DisplayDevice _display;
    private ImeDevice _ime;
    private DispatchingElementMessagePipe _dispatchingElementMessageCentre;
    private GestureDevice _gesture;
    private IElement _parent;
    private IElementCollection _children;
    private bool isParentChanging;
    private static readonly object EventParentChanged = new object();

    /// <summary>
    /// Each device and the pump receive this container; the fields are only assigned here, so the
    /// interface properties below return these same instances.
    /// </summary>
    public MessageConstants()
    {
        _dispatchingElementMessageCentre = new DispatchingElementMessagePipe(new ContainerMessagePump(this));
        _mouse = new DefaultMouseDevice(this);
        _keyboard = new DefaultKeyboardDevice(this);
        _caret = new ElementCaretDevice(this);
        _display = new ElementViewBase(this);
        _ime = new DefaultImeDevice(this);
        _gesture = new MessagePipeGestureDevice(this);
    }

    MouseDevice IElementContainer.Mouse
    {
        get { return _mouse; }
    }

    KeyboardDevice IElementContainer.Keyboard
    {
        get
        {
            return _keyboard;
        }
    }

    CaretDevice IElementContainer.Caret
    {
        get
        {
            return _caret;
        }
    }

    DisplayDevice IElementContainer.Display
    {
        get
        {
            return _display;
        }
    }

    ImeDevice IElementContainer.Ime
    {
        get
        {
            return _ime;
        }
    }

    DispatchingElementMessagePipe IElementContainer.MessagePipe
    {
        get
        {
            return _dispatchingElementMessageCentre;
        }
    }

    GestureDevice IElementContainer.Gesture
    {
        get
        {
            return _gesture;
        }
    }

    /// <summary>
    /// A new ContainerDispatcher is made on each read; it holds only this container.
    /// </summary>
    IElementMessageDispatcher IElement.Dispatcher
    {
        get
        {
            return new ContainerDispatcher(this);
        }
    }

    IElementCollection IElement.Children
    {
        get
        {
            if (_children == null)
                _children = new ElementChildCollection(this);
            return _children;
        }
    }

    IElement IElement.Parent
    {
        get
        {
            return _parent;
        }
        set
        {
            // While a change is in progress, nested assignments to Parent return at once, so
            // Remove and Add below cannot start a second change.
            if (isParentChanging)
            {
                return;
            }
            if (_parent != value)
            {
                isParentChanging = true;
                try
                {
                    // The old container must be read before _parent changes, because Container is
                    // computed from _parent.
                    IElementContainer old = (this as IElement).Container;
                    if (_parent != null)
                    {
                        _parent.Children.Remove(this);
                    }
                    _parent = null;
                    if (value != null)
                    {
                        value.Children.Add(this);
                    }
                    _parent = value;
                    OnParentChanged(EventArgs.Empty);
                    // Dispatches only if the computed container differs; e.g. moving between two
                    // parents under the same container raises nothing.
                    if (old != (this as IElement).Container)
                    {
                        (this as IElement).Dispatcher.SynchronouslyDispatch(VisualRegistry.ContainerChangedKeys.ContainerChangedKey, EventArgs.Empty);
                    }
                }
                finally
                {
                    isParentChanging = false;
                }
            }
        }
    }

    /// <summary>
    /// No parent gives null, which ends ContainerValueResolver's walk at the variable's default.
    /// </summary>
    IElementContainer IElement.Container
    {
        get
        {
            if (_parent != null)
            {
                if (_parent is IElementContainer)
                {
                    return _parent as IElementContainer;
                }
                return _parent.Container;
            }
            return null;
        }
    }

    /// <summary>
    /// Only the container itself can match; it has no attached objects to search.
    /// </summary>
    public T Query<T>()
    {
        if (this is T)
        {
            return (T)(object)this;
        }
        return default(T);
    }

    protected virtual void OnContainerChanged(EventArgs a)
    {
    }

    protected virtual void OnMessageReceived(ElementEventArgs2 a)
    {
    }

    protected virtual void OnMessageHandled(ElementEventArgs2 a)
    {
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    /// <summary>
    /// Runs only if Dispose was not called, since Dispose suppresses finalization; Dispose(false)
    /// skips the children.
    /// </summary>
    ~MessageConstants()
    {
        Dispose(false);
    }

    /// <summary>
    /// Disposes each IDisposable child; reading Children creates the collection if none exists yet.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            IElementCollection children = (this as IElement).Children;
            if (children != null)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    IDisposable disposable = children[i] as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
    }

    protected EventHandlerList EventHandlers
    {
        get
        {
            if (_eventHandlerList == null)
            {
                _eventHandlerList = new EventHandlerList();
            }
            return _eventHandlerList;
        }
    }

    protected virtual void OnParentChanged(EventArgs a)
    {
        EventHandler parentChanged = (EventHandler)EventHandlers[EventParentChanged];
        if (parentChanged != null)
            parentChanged(this, a);
    }

    public event EventHandler ParentChanged
    {
        add { EventHandlers.AddHandler(EventParentChanged, value); }
        remove { EventHandlers.RemoveHandler(EventParentChanged, value); }
    }

    /// <summary>
    /// Every read returns the variable's default and writes are discarded, so a resolver reaching
    /// this container gets the default.
    /// </summary>
    public virtual object this[EnvironmentVariable variable]
    {
        get { return variable.DefaultValue; }
        set { }
    }

    public virtual void Reset(EnvironmentVariable a)
    {
    }

    private sealed class ContainerDispatcher : IElementMessageDispatcher
    {
        private MessageConstants _container;


        public ContainerDispatcher(MessageConstants container)
        {
            this._container = container;
        }

        /// <summary>
        /// ContainerChanged stops at this container's hook and, unlike an element's dispatcher, is
        /// not forwarded to children.
        /// </summary>
        public void SynchronouslyDispatch(CommandId message, object parameter)
        {
            if (message == VisualRegistry.ContainerChangedKeys.ContainerChangedKey)
            {
                this._container.OnContainerChanged(EventArgs.Empty);
                return;
            }

            if (message == ElementChildCollection.ChildAddingMessage)
            {
                this._container.OnMessageReceived(parameter as ElementEventArgs2);
                return;
            }
            else if (message == ElementChildCollection.ChildRemovingMessage)
            {
                this._container.OnMessageHandled(parameter as ElementEventArgs2);
                return;
            }
            else if (message == AsyncDispatchMessage)
            {
                // Replays a packet the pump queued by dispatching it synchronously on the element
                // that posted it; a parameter that is not a packet falls through and is sent as an
                // ordinary message.
                ElementMessageEventArgs packet = parameter as ElementMessageEventArgs;
                if (packet != null)
                {
                    packet.Route.SourceElement.Dispatcher.SynchronouslyDispatch(packet.Message, packet.Payload);
                    return;
                }
            }

            ElementMessageEventArgs m;
            ElementMessageEventArgs sender = null;
            // ReDispatch copies the wrapped packet's message and payload into a new packet, so its
            // parameter must be an ElementMessageEventArgs.
            if (message == ReDispatchMessage)
            {
                sender = parameter as ElementMessageEventArgs;
                m = new ElementMessageEventArgs(sender.Message, sender.Payload);
            }
            else
            {
                m = new ElementMessageEventArgs(message, parameter);
            }
            if (sender != null)
            {
                m.Route.SourceElement = sender.Route.RootElement;
                m.Route.TargetElement = sender.Route.TargetElement;
            }
            m.Route.SourceElement = this._container;
            (this._container as IElementContainer).MessagePipe.Pump.Send(m);
            // Copies the handled state back so whoever holds the wrapped packet sees the outcome.
            if (sender != null)
            {
                sender.Route.IsHandled = m.Route.IsHandled;
            }
            // After a mouse-up is sent, any mouse capture is released; the cast holds because the
            // constructor creates a DefaultMouseDevice.
            if (m.Message == MouseDevice.MouseUpMessage)
            {
                DefaultMouseDevice md = (this._container as IElementContainer).Mouse as DefaultMouseDevice;
                if (md.CapturedElement != null)
                {
                    md.CapturedElement = null;
                }
            }
        }

        /// <summary>
        /// ContainerChanged and child add and remove messages are not queued; all others are posted
        /// to this container's pump with the container as the route source.
        /// </summary>
        public void AsynchronouslyDispatch(CommandId message, object parameter)
        {
            if (message == VisualRegistry.ContainerChangedKeys.ContainerChangedKey || message == ElementChildCollection.ChildAddingMessage || message == ElementChildCollection.ChildRemovingMessage)
            {
                return;
            }
            ElementMessageEventArgs packet = new ElementMessageEventArgs(message, parameter);
            packet.Route.SourceElement = this._container;
            (this._container as IElementContainer).MessagePipe.Pump.Post(packet);
        }
    }

    /// <summary>
    /// Processes sent packets at once and queues posted ones; a later RunPump send takes the oldest
    /// queued packet, e.g. Post(A), Post(B), Send(RunPump) processes A.
    /// </summary>
    internal class ContainerMessagePump : DispatchingElementMessagePump
    {
        public ContainerMessagePump(IElementContainer container)
        {
            this._container = container;
            _messages = new Queue<ElementMessageEventArgs>();
        }

        protected Queue<ElementMessageEventArgs> PendingMessages
        {
            get
            {
                return _messages;
            }
        }

        protected IElementContainer OwnerContainer
        {
            get
            {
                return _container;
            }
        }

        public override void Post(ElementMessageEventArgs packet)
        {
            // RunPump is accepted only through Send.
            if (packet.Message == DispatchingElementMessagePump.RunPumpMessage)
            {
                throw new ExecutionEngineException("You can not post a RunPump message");
            }
            _messages.Enqueue(packet);
            // Posting asks the enclosing container, if there is one, to dispatch AsyncDispatch
            // later, while the packet itself waits in this queue.
            if (this.OwnerContainer.Container != null)
                this.OwnerContainer.Container.Dispatcher.AsynchronouslyDispatch(AsyncDispatchMessage, packet);
        }

        public override void Send(ElementMessageEventArgs packet)
        {
            if (packet.Message == DispatchingElementMessagePump.RunPumpMessage)
            {
                // Sending RunPump with an empty queue throws.
                if (_messages.Count == 0)
                {
                    throw new ExecutionEngineException("Invalid RunPump message");
                }
                packet = _messages.Dequeue();
            }
            base.Process(packet);
        }

        public const int PumpLimit = 3030;
        private Queue<ElementMessageEventArgs> _messages;
        private IElementContainer _container;
    }
}
