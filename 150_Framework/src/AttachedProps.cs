/*
 * Builds a tree of elements with lazily created children, a parent link, an inherited container,
 * attached objects and keyed events. Setting Parent updates both child collections and recomputes
 * Container, which is pushed down to descendants. It then raises ParentChanged and, if the stored
 * container changed, dispatches ContainerChanged through ElementDispatcher, which raises Updated
 * on each element down the tree. Query searches the attached objects and then the element itself,
 * and GetValue and SetValue use it to find or create an ElementTypeBase. Events are kept in
 * EventStore, a linked list keyed by static objects.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.Framework.Views;

internal class AttachedProps : IElement, IChaos, IDisposable
{
    /// <summary>
    /// A new ElementDispatcher wrapping this element is returned on every read; it holds only the
    /// owner reference, so separate instances behave the same.
    /// </summary>
    IElementMessageDispatcher IElement.Dispatcher
    {
        get
        {
            return new ElementDispatcher(this);
        }
    }

    /// <summary>
    /// Created on first read: CreateChildren lets a subclass supply the collection, and a null from
    /// it falls back to an ElementChildCollection owned by this element; later reads return the
    /// same instance.
    /// </summary>
    public virtual IElementCollection Children
    {
        get
        {
            if (_children == null)
            {
                _children = CreateChildren();
                if (_children == null)
                {
                    _children = new ElementChildCollection(this);
                }
            }
            return _children;
        }
    }

    /// <summary>
    /// Hook for subclasses; returning null keeps the default child collection.
    /// </summary>
    protected virtual IElementCollection CreateChildren()
    {
        return null;
    }

    public virtual IElement Parent
    {
        get
        {
            return _parent;
        }
        set
        {
            // While the flag is set, any nested assignment to Parent returns at once, so the
            // Remove and Add calls below cannot start a second change on this element.
            if (flags[parentChangingFlag])
            {
                return;
            }
            if (_parent != value)
            {
                flags[parentChangingFlag] = true;
                try
                {
                    // The element is removed from the old parent before it is added to the new
                    // one, and _parent stays null while Add runs.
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
                    var old = _container;
                    // No parent gives null, and the getter then reports ViewRoot.RootContainer; a
                    // parent that is itself a container is used directly; otherwise the parent's
                    // own Container is inherited.
                    Container = _parent == null ? null : _parent is IElementContainer ? (_parent as IElementContainer) : _parent.Container;
                    OnParentChanged(EventArgs.Empty);
                    // Compares stored fields, so a move between an unset container and
                    // ViewRoot.RootContainer raises nothing, because the setter leaves the field
                    // null in that case; otherwise ContainerChanged raises Updated here and is
                    // forwarded to every child.
                    if (old != _container)
                    {
                        (this as IElement).Dispatcher.SynchronouslyDispatch(VisualRegistry.ContainerChangedKeys.ContainerChangedKey, EventArgs.Empty);
                    }
                }
                finally
                {
                    // Cleared in finally so an exception from Add, Remove or a handler does not
                    // leave later Parent assignments ignored.
                    flags[parentChangingFlag] = false;
                }
            }
        }
    }

    /// <summary>
    /// An element with no stored container reports ViewRoot.RootContainer, so this getter does not
    /// return null when the field is unset.
    /// </summary>
    public virtual IElementContainer Container
    {
        get
        {
            if (this._container == null)
            {
                return ViewRoot.RootContainer;
            }
            return this._container;
        }

        internal set
        {
            var newValue = value;
            // Skips when either the effective or the stored value already equals the new one; e.g.
            // with the field null, setting null or ViewRoot.RootContainer both leave it unchanged
            // and nothing is pushed to children.
            if (Container != newValue && _container != newValue)
            {
                _container = newValue;
                // Propagation stops at an element that is itself an IElementContainer, and only
                // children that are AttachedProps are updated; each such child repeats this for
                // its own children.
                if (_children != null && !(this is IElementContainer))
                {
                    // Virtual collections are walked through VirtuallyBrowse instead of by index.
                    if (_children.IsVirtual)
                    {
                        _children.VirtuallyBrowse((u) =>
                        {
                            if (u is AttachedProps)
                            {
                                (u as AttachedProps).Container = newValue;
                            }
                        });
                    }
                    else
                    {
                        for (int i = 0; i < _children.Count; i++)
                        {
                            if (_children[i] is AttachedProps)
                            {
                                (_children[i] as AttachedProps).Container = newValue;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Created on first read; Query reads the field, not this property, so a search does not create
    /// the list.
    /// </summary>
    public AttachedCollection Attached
    {
        get
        {
            if (attached == null)
            {
                attached = new AttachedObjectList(this);
            }
            return attached;
        }
    }

    /// <summary>
    /// Scans attached objects from last to first, so the most recently added match wins. IChaos
    /// items answer through their own Query, skipping this element itself, which would recurse
    /// without end; other items match by type. If none matches, the element is returned when it is
    /// a T, else default(T).
    /// </summary>
    public virtual T Query<T>()
    {
        if (attached != null)
        {
            for (int i = attached.Count - 1; i >= 0; i--)
            {
                object u = attached[i];

                if (u is IChaos)
                {
                    if (u != this)
                    {
                        object s = (u as IChaos).Query<T>();
                        if (s != null)
                        {
                            return (T)s;
                        }
                    }
                }
                else if (u is T)
                {
                    return (T)u;
                }
            }
        }

        if (this is T)
        {
            return (T)(object)this;
        }

        return default(T);
    }

    /// <summary>
    /// Created on first use; it backs all four events below, each under its own static key object.
    /// </summary>
    protected EventStore Events
    {
        get
        {
            if (this._events == null)
            {
                this._events = new EventStore(this);
            }
            return this._events;
        }
    }
    /// <summary>
    /// When a subclass returns false, EventStore's indexer returns null, so the On* methods find no
    /// handler and raise nothing, while adding and removing handlers still work.
    /// </summary>
    protected virtual bool CanRaiseEvents { get { return true; } }
    /// <summary>
    /// Raised by the Parent setter after Parent and Container are updated and before the
    /// ContainerChanged dispatch.
    /// </summary>
    protected virtual void OnParentChanged(EventArgs a)
    {
        EventHandler eventHandler = (EventHandler)Events[EventParentChanged];
        if (eventHandler != null)
            eventHandler(this, a);
    }

    public event EventHandler ParentChanged
    {
        add { Events.Add(EventParentChanged, value); }
        remove { Events.Remove(EventParentChanged, value); }
    }

    /// <summary>
    /// Raised by the dispatcher when ContainerChanged reaches this element, before the message is
    /// forwarded to its children.
    /// </summary>
    protected virtual void OnUpdated(EventArgs a)
    {
        EventHandler eventHandler = (EventHandler)Events[EventUpdated];
        if (eventHandler != null)
            eventHandler(this, a);
    }

    public event EventHandler Updated
    {
        add { Events.Add(EventUpdated, value); }
        remove { Events.Remove(EventUpdated, value); }
    }

    /// <summary>
    /// Called by the dispatcher for ElementChildCollection.ChildAddingMessage, with the parameter
    /// cast by as, so any other type arrives as null.
    /// </summary>
    protected virtual void OnMessageReceived(ElementEventArgs2 a)
    {
        ElementEventHandler eventHandler = (ElementEventHandler)Events[EventMessageReceived];
        if (eventHandler != null)
            eventHandler(this, a);
    }

    public event ElementEventHandler MessageReceived
    {
        add { Events.Add(EventMessageReceived, value); }
        remove { Events.Remove(EventMessageReceived, value); }
    }

    /// <summary>
    /// Called by the dispatcher for ElementChildCollection.ChildRemovingMessage, with the same cast
    /// as above.
    /// </summary>
    protected virtual void OnMessageHandled(ElementEventArgs2 a)
    {
        ElementEventHandler eventHandler = (ElementEventHandler)Events[EventMessageHandled];
        if (eventHandler != null)
            eventHandler(this, a);
    }

    public event ElementEventHandler MessageHandled
    {
        add { Events.Add(EventMessageHandled, value); }
        remove { Events.Remove(EventMessageHandled, value); }
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    /// <summary>
    /// Disposes each child that is IDisposable, then drops all event handlers; reading Children
    /// here creates the child collection if none exists yet.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            IElementCollection children = this.Children;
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

            if (_events != null)
            {
                _events.Dispose();
            }
        }
    }

    /// <summary>
    /// Reads from the first ElementTypeBase that Query finds on the element or its attached
    /// objects. With none, it returns the default in the property's metadata for
    /// ElementTypeBase.TypeKey. An element that is not IChaos makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public static object GetValue(IElement element, DependencyProp property)
    {
        ElementTypeBase environment = ((IChaos)element).Query<ElementTypeBase>();
        if (environment != null)
        {
            return environment[property];
        }
        return property.GetMetadata(ElementTypeBase.TypeKey).DefaultValue;
    }

    /// <summary>
    /// The first write creates and attaches an ElementTypeBase, so later GetValue calls find it
    /// through Query. Elements that are not AttachedProps have no attached list to hold one and get
    /// NotSupportedException.
    /// </summary>
    public static void SetValue(IElement element, DependencyProp property, object value)
    {
        ElementTypeBase environment = ((IChaos)element).Query<ElementTypeBase>();
        if (environment == null)
        {
            if (element is AttachedProps)
            {
                environment = new ElementTypeBase();
                (element as AttachedProps).Attached.AddItem(environment);
            }
            else
            {
                throw new NotSupportedException();
            }
        }
        environment[property] = value;
    }

    /// <summary>
    /// Starts at e.Parent, so e itself is never returned; each ancestor is asked through Query, so
    /// the result may be one of its attached objects rather than the ancestor. A null e or no match
    /// gives default(T).
    /// </summary>
    public static T GetParent<T>(IElement e)
    {
        if (e != null)
        {
            IElement parent = e.Parent;
            while (parent != null)
            {
                T parentChaos = (parent as IChaos).Query<T>();
                if (parentChaos != null)
                {
                    return parentChaos;
                }
                parent = parent.Parent;
            }
        }
        return default(T);
    }

    /// <summary>
    /// Strict ancestry: an element is not its own ancestor, and a null argument gives false; the
    /// walk follows child's Parent links to the top.
    /// </summary>
    public static bool IsAncestorOf(IElement parent, IElement child)
    {
        if (parent == null || child == null)
        {
            return false;
        }
        IElement p = child.Parent;
        while (p != null)
        {
            if (p == parent)
            {
                return true;
            }
            p = p.Parent;
        }
        return false;
    }

    #region Member Variable
    /// <summary>
    /// Bit in flags that marks a Parent change in progress.
    /// </summary>
    private static StateFlag parentChangingFlag = StateFlag.ParentChanging;

    private IElementCollection _children;
    private IElement _parent;
    private IElementContainer _container;
    private EventStore _events;
    private AttachedCollection attached;
    private StateFlags flags;

    /// <summary>
    /// Keys into EventStore, one per event, matched by reference identity.
    /// </summary>
    private static readonly object EventParentChanged = new object();
    private static readonly object EventUpdated = new object();
    private static readonly object EventMessageReceived = new object();
    private static readonly object EventMessageHandled = new object();
    #endregion

    /// <summary>
    /// Routes messages for one element. Input messages go through the container's pump,
    /// ContainerChanged spreads down the tree, and child add and remove messages raise events. All
    /// other messages are sent through the container's pump.
    /// </summary>
    private sealed class ElementDispatcher : IElementMessageDispatcher
    {
        private AttachedProps owner;

        public ElementDispatcher(AttachedProps owner)
        {
            this.owner = owner;
        }

        public void SynchronouslyDispatch(CommandId message, object parameter)
        {
            // If no target took the input message, the container's own dispatcher receives the
            // same message and parameter.
            if (InputDevice.IsInputMessage(message))
            {
                ElementMessageEventArgs packet = new ElementMessageEventArgs(message, parameter);
                packet.Route.SourceElement = this.owner;
                this.owner.Container.MessagePipe.Pump.Send(packet);
                if (packet.Targets == null || packet.Targets.Length == 0)
                {
                    this.owner.Container.Dispatcher.SynchronouslyDispatch(message, parameter);
                }
                return;
            }

            // Depth-first: this element raises Updated, then each child dispatches the same
            // message to its own children.
            if (message == VisualRegistry.ContainerChangedKeys.ContainerChangedKey)
            {
                this.owner.OnUpdated(EventArgs.Empty);
                if (this.owner.Children.IsVirtual)
                {
                    this.owner.Children.VirtuallyBrowse((u) =>
                    {
                        u.Dispatcher.SynchronouslyDispatch(message, parameter);
                    });
                    return;
                }
                for (int i = 0; i < this.owner.Children.Count; i++)
                {
                    this.owner.Children[i].Dispatcher.SynchronouslyDispatch(message, parameter);
                }
                return;
            }
            if (message == ElementChildCollection.ChildAddingMessage)
            {
                this.owner.OnMessageReceived(parameter as ElementEventArgs2);
                return;
            }
            if (message == ElementChildCollection.ChildRemovingMessage)
            {
                this.owner.OnMessageHandled(parameter as ElementEventArgs2);
                return;
            }
            // Any other message is sent through the container's pump with this element as the
            // route source.
            ElementMessageEventArgs m = new ElementMessageEventArgs(message, parameter);
            m.Route.SourceElement = this.owner;
            this.owner.Container.MessagePipe.Pump.Send(m);
        }

        /// <summary>
        /// Only input messages are posted to the container's queue; any other message is dropped.
        /// </summary>
        public void AsynchronouslyDispatch(CommandId message, object parameter)
        {
            if (InputDevice.IsInputMessage(message))
            {
                ElementMessageEventArgs packet = new ElementMessageEventArgs(message, parameter);
                packet.Route.SourceElement = this.owner;
                this.owner.Container.MessagePipe.Pump.Post(packet);
            }
        }
    }

    /// <summary>
    /// Singly linked list of key and handler pairs, with new keys added at the head; lookup is a
    /// linear scan comparing keys by reference.
    /// </summary>
    internal sealed class EventStore : IDisposable
    {
        private EventEntry head;
        private AttachedProps owner;

        public EventStore(AttachedProps owner)
        {
            this.owner = owner;
        }

        public void Add(object key, Delegate d)
        {
            EventEntry e = this.Find(key);
            if (e != null)
            {
                // Several handlers under one key are combined into one multicast delegate.
                e.handler = Delegate.Combine(e.handler, d);
            }
            else
            {
                this.head = new EventEntry(key, d, this.head);
            }
        }

        /// <summary>
        /// Adds each source entry, combining it with handlers already stored here under the same
        /// key.
        /// </summary>
        public void CopyFrom(EventStore source)
        {
            for (EventEntry e = source.head; e != null; e = e.next)
            {
                this.Add(e.key, e.handler);
            }
        }

        /// <summary>
        /// Drops every entry, so events raised afterward reach none of the old handlers.
        /// </summary>
        public void Dispose()
        {
            this.head = null;
        }

        public void Remove(object key, Delegate d)
        {
            EventEntry e = this.Find(key);
            if (e != null)
            {
                // The entry stays in the list even when Delegate.Remove leaves no handler; the
                // indexer then returns null for that key.
                e.handler = Delegate.Remove(e.handler, d);
            }
        }

        public Delegate this[object key]
        {
            get
            {
                EventEntry e = null;
                // A null owner always allows the lookup; otherwise CanRaiseEvents returning false
                // makes every key read as null.
                if (this.owner == null || this.owner.CanRaiseEvents)
                {
                    e = this.Find(key);
                }
                if (e != null)
                {
                    return e.handler;
                }
                return null;
            }
            // Replaces the handler for the key outright, adding an entry if none exists.
            set
            {
                EventEntry e = this.Find(key);
                if (e != null)
                {
                    e.handler = value;
                }
                else
                {
                    this.head = new EventEntry(key, value, this.head);
                }
            }
        }

        private EventEntry Find(object key)
        {
            EventEntry e = this.head;
            while (e != null)
            {
                if (e.key == key)
                {
                    break;
                }
                e = e.next;
            }
            return e;
        }

        private sealed class EventEntry
        {
            internal Delegate handler;
            internal object key;
            internal EventEntry next;

            public EventEntry(object key, Delegate del, EventEntry next)
            {
                this.next = next;
                this.key = key;
                this.handler = del;
            }
        }
    }

    /// <summary>
    /// ArrayList-backed list of attached objects that allows duplicates; IAttachable items are
    /// attached to the owner after being added and detached after being removed.
    /// </summary>
    private class AttachedObjectList : AttachedCollection
    {
        protected IElement owner;
        protected ArrayList items = new ArrayList();

        public AttachedObjectList(IElement owner)
        {
            this.owner = owner;
        }

        public void AddItem(object item)
        {
            if (IsReadOnly)
            {
                throw new Exception("The collection is readonly only.");
            }
            this.items.Add(item);
            if (item is IAttachable)
            {
                (item as IAttachable).Attach(this.owner);
            }
        }

        public void Clear()
        {
            if (IsReadOnly)
            {
                throw new Exception("The collection is readonly only.");
            }
            // Removes from the front one item at a time so each IAttachable item gets its Detach
            // call.
            while (this.items.Count != 0)
            {
                this.RemoveItemAt(0);
            }
        }

        public bool ContainsItem(object item)
        {
            return this.items.Contains(item);
        }

        public int IndexOfItem(object item)
        {
            return this.items.IndexOf(item);
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// ArrayList.Remove drops only the first occurrence of the item.
        /// </summary>
        public void RemoveItem(object item)
        {
            if (IsReadOnly)
            {
                throw new Exception("The collection is readonly only.");
            }
            this.items.Remove(item);
            if (item is IAttachable)
            {
                (item as IAttachable).Detach(this.owner);
            }
        }

        public void RemoveItemAt(int index)
        {
            if (IsReadOnly)
            {
                throw new Exception("The collection is readonly only.");
            }
            object item = this.items[index];
            this.items.RemoveAt(index);
            if (item is IAttachable)
            {
                (item as IAttachable).Detach(this.owner);
            }
        }

        public object this[int index]
        {
            get { return this.items[index]; }
        }

        public int Count
        {
            get { return this.items.Count; }
        }
    }
}
