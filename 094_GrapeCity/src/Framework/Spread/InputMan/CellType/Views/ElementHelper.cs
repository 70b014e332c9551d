using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GrapeCity.Framework.Spread.InputMan.CellType.Dynamic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    /// <summary>
    /// The base node of the element tree. It keeps its parent and children, finds its container
    /// (the shared empty container while it has none), and sends its messages through that
    /// container's message pipe. The static members are helpers over any tree: ancestry, parents
    /// of a kind, and the dynamic properties elements carry.
    /// </summary>
    internal class Element : IElement, IChaos, IDisposable
    {
        private static readonly object EventParentChanged = new object();
        private static readonly object EventContainerChanged = new object();
        private static readonly object EventElementAdded = new object();
        private static readonly object EventElementRemoved = new object();

        private IElement _parent;
        private IElementCollection _children;
        private EventHandlerList _events;
        private bool _parentLock;

        IElementMessageDispatcher IElement.Dispatcher => new ElementMessageDispatcher(this);

        public IElementCollection Children
        {
            get
            {
                if (_children == null)
                    _children = CreateElementCollection() ?? new ElementCollection(this);
                return _children;
            }
        }

        protected virtual IElementCollection CreateElementCollection() => null;

        /// <summary>
        /// Moves the element between parents, keeping both child lists in step. A ContainerChanged
        /// message goes down the tree when the nearest container differs afterwards.
        /// </summary>
        public IElement Parent
        {
            get { return _parent; }
            set
            {
                // The child collections set Parent back on this element; the lock ends those nested sets.
                if (_parentLock || _parent == value)
                    return;
                _parentLock = true;
                try
                {
                    IElementContainer oldContainer = Container;
                    if (_parent != null)
                        _parent.Children.Remove(this);
                    _parent = null;
                    if (value != null)
                        value.Children.Add(this);
                    _parent = value;
                    OnParentChanged(EventArgs.Empty);
                    if (oldContainer != Container)
                        ((IElement)this).Dispatcher.SynchronouslyDispatch(ViewSystem.Messages.ContainerChangedMessage, EventArgs.Empty);
                }
                finally
                {
                    _parentLock = false;
                }
            }
        }

        /// <summary>The nearest ancestor that is a container; the shared empty container when there is none.</summary>
        public IElementContainer Container
        {
            get
            {
                for (IElement parent = _parent; parent != null; parent = parent.Parent)
                {
                    IElementContainer container = parent as IElementContainer;
                    if (container != null)
                        return container;
                }
                return CosmicalElementContainer.Default;
            }
        }

        private SpecialityCollection _specialities;

        /// <summary>
        /// Objects that answer Query for this element (its visual, input handler, view ...); they
        /// take precedence over the element itself, the last added first.
        /// </summary>
        public SpecialityCollection Specialities => _specialities ?? (_specialities = new SpecialityCollection());

        /// <summary>
        /// The specialities are asked from the last added to the first: one that is T answers, an
        /// IChaos one is asked in turn (unless it is this element). The element itself answers last.
        /// </summary>
        public virtual T Query<T>()
        {
            if (_specialities != null)
            {
                for (int index = _specialities.Count - 1; index >= 0; index--)
                {
                    object speciality = _specialities[index];
                    if (speciality is IChaos chaos)
                    {
                        if (!ReferenceEquals(speciality, this))
                        {
                            T result = chaos.Query<T>();
                            if (result != null)
                                return result;
                        }
                    }
                    else if (speciality is T)
                    {
                        return (T)speciality;
                    }
                }
            }
            if (this is T)
                return (T)(object)this;
            return default(T);
        }

        /// <summary>The specialities of an element, in the order they were added.</summary>
        public sealed class SpecialityCollection
        {
            private readonly List<object> _items = new List<object>();

            public int Count => _items.Count;

            public object this[int index] => _items[index];

            public void Add(object speciality)
            {
                if (speciality == null)
                    throw new ArgumentNullException(nameof(speciality));
                _items.Add(speciality);
            }

            public bool Remove(object speciality) => _items.Remove(speciality);

            public bool Contains(object speciality) => _items.Contains(speciality);

            public void Clear() => _items.Clear();
        }

        protected EventHandlerList Events => _events ?? (_events = new EventHandlerList());

        public event EventHandler ParentChanged
        {
            add { Events.AddHandler(EventParentChanged, value); }
            remove { Events.RemoveHandler(EventParentChanged, value); }
        }

        public event EventHandler ContainerChanged
        {
            add { Events.AddHandler(EventContainerChanged, value); }
            remove { Events.RemoveHandler(EventContainerChanged, value); }
        }

        public event EventHandler<ElementEventArgs> ElementAdded
        {
            add { Events.AddHandler(EventElementAdded, value); }
            remove { Events.RemoveHandler(EventElementAdded, value); }
        }

        public event EventHandler<ElementEventArgs> ElementRemoved
        {
            add { Events.AddHandler(EventElementRemoved, value); }
            remove { Events.RemoveHandler(EventElementRemoved, value); }
        }

        protected virtual void OnParentChanged(EventArgs e)
        {
            (Events[EventParentChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnContainerChanged(EventArgs e)
        {
            (Events[EventContainerChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnElementAdded(ElementEventArgs e)
        {
            (Events[EventElementAdded] as EventHandler<ElementEventArgs>)?.Invoke(this, e);
        }

        protected virtual void OnElementRemoved(ElementEventArgs e)
        {
            (Events[EventElementRemoved] as EventHandler<ElementEventArgs>)?.Invoke(this, e);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>Disposes the children, then drops the event handlers.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            if (_children != null)
            {
                for (int i = _children.Count - 1; i >= 0; i--)
                    (_children[i] as IDisposable)?.Dispose();
            }
            _events?.Dispose();
            _events = null;
        }

        /// <summary>
        /// Tree changes are handled on the element itself (ContainerChanged also goes on to the
        /// children); every other message goes into the container's pipe with this element as
        /// its source, which routes it to its destination.
        /// </summary>
        private sealed class ElementMessageDispatcher : IElementMessageDispatcher
        {
            private readonly Element _owner;

            public ElementMessageDispatcher(Element owner)
            {
                _owner = owner;
            }

            public void SynchronouslyDispatch(ElementMessage message, object args)
            {
                if (message == ViewSystem.Messages.ContainerChangedMessage)
                {
                    _owner.OnContainerChanged(EventArgs.Empty);
                    IElementCollection children = _owner._children;
                    if (children != null)
                    {
                        for (int i = 0; i < children.Count; i++)
                            children[i].Dispatcher.SynchronouslyDispatch(message, args);
                    }
                    return;
                }
                if (message == ElementCollection.ElementAddedMessage)
                {
                    _owner.OnElementAdded(args as ElementEventArgs);
                    return;
                }
                if (message == ElementCollection.ElementRemovedMessage)
                {
                    _owner.OnElementRemoved(args as ElementEventArgs);
                    return;
                }
                DispatchingElementMessage m = new DispatchingElementMessage(message, args);
                m.Context.Source = _owner;
                _owner.Container.MessagePipe.Pump.Send(m);
            }

            public void AsynchronouslyDispatch(ElementMessage message, object args)
            {
                if (message == ViewSystem.Messages.ContainerChangedMessage || message == ElementCollection.ElementAddedMessage || message == ElementCollection.ElementRemovedMessage)
                    return;
                DispatchingElementMessage m = new DispatchingElementMessage(message, args);
                m.Context.Source = _owner;
                _owner.Container.MessagePipe.Pump.Post(m);
            }
        }

        private static readonly ConditionalWeakTable<IElement, Dictionary<DynamicProperty, object>> _dynamicValues =
            new ConditionalWeakTable<IElement, Dictionary<DynamicProperty, object>>();

        /// <summary>True when <paramref name="ancestor"/> is a parent, grandparent, ... of <paramref name="element"/> (never the element itself).</summary>
        public static bool IsAncestor(IElement ancestor, IElement element)
        {
            if (ancestor == null || element == null)
                return false;
            for (IElement parent = element.Parent; parent != null; parent = parent.Parent)
            {
                if (ReferenceEquals(parent, ancestor))
                    return true;
            }
            return false;
        }

        /// <summary>The nearest ancestor of the element that is a T, or null.</summary>
        public static T GetParent<T>(IElement element) where T : class
        {
            if (element == null)
                return null;
            for (IElement parent = element.Parent; parent != null; parent = parent.Parent)
            {
                T result = parent as T;
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>The value the element carries for the property, or the property's default when it set none.</summary>
        public static object GetDynamicProperty(IElement element, DynamicProperty property)
        {
            Dictionary<DynamicProperty, object> values;
            object value;
            if (element != null && _dynamicValues.TryGetValue(element, out values) && values.TryGetValue(property, out value))
                return value;
            return property.DefaultValue;
        }

        public static void SetDynamicProperty(IElement element, DynamicProperty property, object value)
        {
            if (element == null)
                throw new System.ArgumentNullException(nameof(element));
            if (!property.IsValidValue(value))
                throw new System.ArgumentException("The value does not fit the property " + property.Name + ".", nameof(value));
            _dynamicValues.GetOrCreateValue(element)[property] = value;
        }
    }
}
