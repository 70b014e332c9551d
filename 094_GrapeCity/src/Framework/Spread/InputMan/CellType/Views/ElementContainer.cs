/*
 * Acts as an element that hosts a tree of child elements and owns the mouse, keyboard, caret,
 * display, IME and gesture devices, together with a message pipe built on a queueing pump. Parent
 * and Children stay in step through ElementCollection, with each side guarded against re-entry,
 * and a change of enclosing container is announced after the parent changes. Its dispatcher turns
 * collection and container notifications into virtual hooks and sends other messages synchronously
 * through the pump, with this container as source. Asynchronous messages are posted to the pump's
 * queue and forwarded to the enclosing container. Dispose disposes the children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    internal class ElementContainer : IElementContainer, IDisposable
    {
        /// <summary>
        /// Key under which ParentChanged handlers are kept in the lazily created EventHandlerList.
        /// </summary>
        private static readonly object EventParent = new Object();
        private EventHandlerList _events;
        private MouseDevice _mouse;
        private KeyboardDevice _keyboard;
        private CaretDevice _caret;
        private DisplayDevice _display;
        private ImeDevice _ime; 
        private DispatchingElementMessagePipe _messagePipe;
        private GestureDevice _gesture; 

        IElement _parent;
        IElementCollection _children;

        /// <summary>
        /// Set while the Parent setter runs, so the Parent assignment that ElementCollection makes
        /// during Add or Remove returns at once instead of re-entering.
        /// </summary>
        private bool __parentLock = false;


        internal const int WM_RUNPUMP = DispatchingElementMessagePumpImpl.WM_RUNPUMP;

        /// <summary>
        /// ReDispatch wraps an existing DispatchingElementMessage so it is processed again here,
        /// and AsynDispatch carries a posted message up to the enclosing container. The dispatcher
        /// below handles both specially.
        /// </summary>
        public static readonly ElementMessage ReDispatchMessage = ViewSystem.ElementMessageManager.Register("ReDispatch", typeof(EventArgs), new DummyElementMessageTranslator());
        public static readonly ElementMessage AsynDispatchMessage = ViewSystem.ElementMessageManager.Register("AsynDispatch", typeof(EventArgs), new DummyElementMessageTranslator());

        public ElementContainer()
        {
            // The pump is given this container as owner, so Post can reach the enclosing
            // container's dispatcher.
            _messagePipe = new DispatchingElementMessagePipe(new DispatchingElementMessagePumpImpl(this));
            _mouse = new ElementMouseDevice(this);
            _keyboard = new ElementKeyboardDevice(this);
            _caret = new ElementCaretDevice(this);
            _display = new ElementDisplayDevice(this);
            _ime = new ElementImeDevice(this);
            _gesture = new ElementGestureDevice(this);
        }

        MouseDevice IElementContainer.Mouse
        {
            get
            {
                return _mouse;
            }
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
                return _messagePipe;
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
        /// A new dispatcher object is created on every read. It holds nothing but the owner, so all
        /// instances behave the same.
        /// </summary>
        IElementMessageDispatcher IElement.Dispatcher
        {
            get
            {
                return new ElementMessageDispatcher(this);
            }
        }
        
        IElementCollection IElement.Children
        {
            get
            {
                // Created on first read, so Children never returns null.
                if (_children == null)
                {
                    _children = new ElementCollection(this);
                }

                return _children;
            }
        }

        IElement IElement.Parent
        {
            get
            {
                return _parent;
            }
            // Detaches from the old parent's collection, attaches to the new one, then stores the
            // value; assigning the current parent does nothing. _parent is cleared before
            // value.Children.Add, so the collection sees a Parent that is not its owner and
            // inserts. The collection's own Parent assignment back into this setter is swallowed
            // by __parentLock.
            set
            {
                if (__parentLock)
                    return;

                if (_parent != value)
                {
                    __parentLock = true;
                    try
                    {
                        // Captured before the change, so ContainerChanged is sent only when the
                        // nearest enclosing container actually differs, for example when moving to
                        // a parent in another container or when detaching.
                        IElementContainer oldContainer = (this as IElement).Container;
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

                        // ParentChanged handlers run before the container notification, with the
                        // new parent already stored.
                        OnParentChanged(EventArgs.Empty);
                        if (oldContainer != (this as IElement).Container)
                        {
                            (this as IElement).Dispatcher.SynchronouslyDispatch(ViewSystem.Messages.ContainerChangedMessage, EventArgs.Empty);
                        }
                    }
                    finally
                    {
                        __parentLock = false;
                    }
                }
            }
        }

        /// <summary>
        /// Nearest ancestor that is itself a container, found by walking up through the parents. It
        /// is null for an element with no parent, so a root container returns null rather than
        /// itself.
        /// </summary>
        IElementContainer IElement.Container
        {
            get
            {
                if (_parent != null)
                {
                    if (_parent is IElementContainer)
                        return _parent as IElementContainer; 
                    else
                        return _parent.Container;  
                }

                return null; 
            }
        }

        /// <summary>
        /// Only this object's own type is consulted: this is returned when it implements T,
        /// otherwise default(T).
        /// </summary>
        public T Query<T>()
        {
            if (this is T)
                return (T)(object)this;
            return default(T);
        }


        internal class DispatchingElementMessagePumpImpl : DispatchingElementMessagePump
        {
            public const int WM_RUNPUMP = 3030; 
            /// <summary>
            /// Posted messages wait here in arrival order until a RunPump message is sent.
            /// </summary>
            Queue<DispatchingElementMessage> _queue;
            IElementContainer _owner;

            public DispatchingElementMessagePumpImpl(IElementContainer owner)
            {
                _owner = owner;
                _queue = new Queue<DispatchingElementMessage>();
            }

            protected Queue<DispatchingElementMessage> Queue
            {
                get
                {
                    return _queue;
                }
            }

            protected IElementContainer Owner
            {
                get
                {
                    return _owner;
                }
            }

            /// <summary>
            /// Queues m and asks the owner's container, if there is one, to send AsynDispatchMessage
            /// later.
            /// </summary>
            public override void Post(DispatchingElementMessage m)
            {
                // RunPump is the message that drains the queue and cannot itself be queued, so
                // posting it throws.
                if (m.Message == DispatchingElementMessagePump.RunPumpMessage)
                {
                    throw new ExecutionEngineException("You can not post a RunPump message");
                }
                else
                {
                    _queue.Enqueue(m);
                    // A container with no enclosing container only queues the message. Otherwise
                    // AsynDispatchMessage, with m as its argument, is dispatched asynchronously
                    // there, which repeats this step one level up.
                    if (this.Owner.Container != null)
                        this.Owner.Container.Dispatcher.AsynchronouslyDispatch(ElementContainer.AsynDispatchMessage, m);
                }
            }

            public override void Send(DispatchingElementMessage m)
            {
                if (m.Message == DispatchingElementMessagePump.RunPumpMessage)
                {
                    // A RunPump message is replaced by the oldest queued message, so each RunPump
                    // processes one posted message; sending it with an empty queue throws.
                    if (_queue.Count == 0)
                    {
                        throw new ExecutionEngineException("Invalid RunPump message");
                    }

                    m = _queue.Dequeue();
                }

                // Any other message is processed at once without touching the queue.
                base.InnerProcess(m);
            }
        }

        private sealed class ElementMessageDispatcher : IElementMessageDispatcher
        {
            private ElementContainer _owner;

            public ElementMessageDispatcher(ElementContainer owner)
            {
                _owner = owner;
            }

            #region IElementMessageDispatcher 成员

            public void SynchronouslyDispatch(ElementMessage message, object args)
            {
                // Collection and container notifications go straight to the virtual hooks and
                // never reach the pump.
                if (message == ViewSystem.Messages.ContainerChangedMessage)
                {
                    _owner.OnElementContainerChanged(EventArgs.Empty);
                    return;
                }
                else if (message == ElementCollection.ElementAddedMessage)
                {
                    _owner.OnElementAdded(args as ElementEventArgs);
                    return;
                }
                else if (message == ElementCollection.ElementRemovedMessage)
                {
                    _owner.OnElementRemoved(args as ElementEventArgs);
                    return;
                }
                else if (message == ElementContainer.AsynDispatchMessage)
                {
                    // A forwarded posted message is dispatched synchronously again on the
                    // dispatcher of its source element. An argument of any other type falls
                    // through and is pumped as an ordinary message.
                    DispatchingElementMessage dispatchingMessage = args as DispatchingElementMessage;
                    if (dispatchingMessage != null)
                    {
                        dispatchingMessage.Context.Source.Dispatcher.SynchronouslyDispatch(dispatchingMessage.Message, dispatchingMessage.Arguments);
                        return;
                    }
                }


                DispatchingElementMessage m, m0;
                m0 = null;
                // ReDispatch processes a new message built from the wrapped message's message and
                // arguments; the new message keeps the wrapped destination.
                if (message == ElementContainer.ReDispatchMessage)
                {
                    m0 = args as DispatchingElementMessage;
                    m = new DispatchingElementMessage(m0.Message, m0.Arguments);
                }
                else
                {
                    m = new DispatchingElementMessage(message, args);
                }

                if (m0 != null)
                {
                    m.Context.Source = m0.Context.OriginalSource;
                    m.Context.Destination = m0.Context.Destination;
                }
                // Source always ends up as this container, replacing any value copied from the
                // wrapped message.
                m.Context.Source = _owner;

                (_owner as IElementContainer).MessagePipe.Pump.Send(m);

                // Copying Handled back lets whoever sent ReDispatch read the result on its own
                // message.
                if (m0 != null)
                {
                    m0.Context.Handled = m.Context.Handled;
                }

                // Any mouse capture is released after a mouse-up has been processed. The cast
                // holds because the constructor always creates an ElementMouseDevice.
                if (m.Message == MouseDevice.MouseUpMessage)
                {
                    ElementMouseDevice mouse = (_owner as IElementContainer).Mouse as ElementMouseDevice;
                    if (mouse.CapturedElement != null)
                    {
                        mouse.CapturedElement = null;
                    }
                }
            }

            public void AsynchronouslyDispatch(ElementMessage message, object args)
            {
                // Notifications are dropped rather than queued; only other messages are posted.
                if (message == ViewSystem.Messages.ContainerChangedMessage || message == ElementCollection.ElementAddedMessage || message == ElementCollection.ElementRemovedMessage)
                    return;

                DispatchingElementMessage m = new DispatchingElementMessage(message, args);
                m.Context.Source = _owner;

                (_owner as IElementContainer).MessagePipe.Pump.Post(m);
            }
            #endregion

        }

        /// <summary>
        /// Hooks for subclasses, called by the dispatcher; the base versions do nothing.
        /// </summary>
        protected virtual void OnElementContainerChanged(EventArgs e)
        {

        }

        protected virtual void OnElementAdded(ElementEventArgs e)
        {

        }

        protected virtual void OnElementRemoved(ElementEventArgs e)
        {


        }

        /// <summary>
        /// Finalization is suppressed first, then the managed cleanup runs. The finalizer calls
        /// Dispose(false), which does nothing here.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        ~ElementContainer()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each child that implements IDisposable is disposed, in list order.
                IElementCollection children = (this as IElement).Children;
                if (children != null)
                {
                    for (int i = 0; i < children.Count; i++)
                    {
                        IDisposable disposable = children[i] as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }
                }
            }
        }


        /// <summary>
        /// Created on first use, so no list exists until a handler is added or the event is raised.
        /// </summary>
        protected System.ComponentModel.EventHandlerList Events
        {
            get
            {
                if (_events == null)
                {
                    _events = new EventHandlerList();
                }
                return _events;
            }
        }

        protected virtual void OnParentChanged(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[EventParent];
            if (handler != null) handler(this, e);
        }

        public event EventHandler ParentChanged
        {
            add
            {
                Events.AddHandler(EventParent, value);
            }
            remove
            {
                Events.RemoveHandler(EventParent, value);
            }
        }



        #region IElement 成员


        /// <summary>
        /// The base implementation stores nothing: reads return the variable's DefaultValue, writes
        /// are discarded, and Reset has nothing to reset. Overrides can supply storage.
        /// </summary>
        public virtual object this[ElementVariable variable]
        {
            get
            {
                return variable.DefaultValue;
            }
            set
            {

            }
        }

        public virtual void Reset(ElementVariable variable)
        {
            
        }

        #endregion

    }
}
