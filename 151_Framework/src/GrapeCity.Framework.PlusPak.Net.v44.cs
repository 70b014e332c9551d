/*
 * ViewElement is a node in an element tree that tracks its parent, a lazily built child
 * collection, the container it resolves to, its event handlers and a list of attached "speciality"
 * objects. Setting Parent moves the node between parents' child collections. It then works out the
 * new container and pushes it down the subtree, raises ParentChanged, and sends a ContainerChanged
 * message through the dispatcher when the container changed. Query<T> looks through the
 * specialities, newest first, before testing the node itself; the static helpers use it to keep
 * dynamic property values in a DynamicPropertyStore speciality and to search ancestors. The nested
 * MessageDispatcher raises tree events locally and sends other messages through the container's
 * message pipe.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework;
using GrapeCity.Framework.Views;
using DynamicProperty = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicProperty;




/// <summary>
/// Disposing a node disposes its IDisposable children and drops its event handlers, but does not
/// detach it from its parent or clear its specialities.
/// </summary>
internal class ViewElement : GrapeCity.Framework.Views.IElement, GrapeCity.Framework.Views.IChaos, IDisposable
{
	private GrapeCity.Framework.Views.IElementCollection _children;
	private GrapeCity.Framework.Views.IElement _parent;
	private GrapeCity.Framework.Views.IElementContainer _container;
	private EventHandlerList _events;
	private SpecialityCollectionBase _specialities;
	/// <summary>
	/// Holds the guard bit that stops the Parent setter from re-entering itself.
	/// </summary>
	private FlagSet _flags;
	/// <summary>
	/// A new MessageDispatcher is built on every access; it stores only the owner, so any instance
	/// behaves the same.
	/// </summary>
	GrapeCity.Framework.Views.IElementMessageDispatcher GrapeCity.Framework.Views.IElement.Dispatcher
	{
		get
		{
			return new MessageDispatcher(this);
		}
	}
	public virtual GrapeCity.Framework.Views.IElementCollection Children
	{
		get
		{
			// Subclasses may supply their own collection through CreateElementCollection; when
			// that returns null, a ChildElementCollection is used, so this getter never returns
			// null.
			if (_children == null)
			{
				_children = CreateElementCollection();
				if (_children == null)
				{
					_children = new ChildElementCollection(this);
				}
			}
			return _children;
		}
	}
	protected virtual GrapeCity.Framework.Views.IElementCollection CreateElementCollection()
	{
		return null;
	}
	public virtual GrapeCity.Framework.Views.IElement Parent
	{
		get
		{
			return _parent;
		}
		set
		{
			// If removing from the old parent's children or adding to the new one sets Parent on
			// this node again, the flag makes that nested call return at once, so the move happens
			// only once.
			if (_flags[ParentChangingFlag])
			{
				return;
			}
			if (_parent != value)
			{
				_flags[ParentChangingFlag] = true;
				try
				{
					if (_parent != null)
					{
						_parent.Children.Remove(this);
					}
					// Cleared before Add so that code run during Add does not see the old parent.
					_parent = null;
					if (value != null)
					{
						value.Children.Add(this);
					}
					_parent = value;
					// Read from the field rather than the getter, so a detached node compares as
					// null instead of RootElementContainer.Default.
					GrapeCity.Framework.Views.IElementContainer previousContainer = _container;
					// A parent that is itself a container becomes the container; otherwise the
					// parent's own container is inherited, and a ViewElement parent never reports
					// null there.
					Container = _parent == null ? null : _parent is GrapeCity.Framework.Views.IElementContainer ? _parent as GrapeCity.Framework.Views.IElementContainer : _parent.Container;
					OnParentChanged(System.EventArgs.Empty);
					// Sent after ParentChanged and only when the stored field changed; the
					// dispatcher then raises ContainerChanged on this node and forwards the
					// message to every child.
					if (previousContainer != _container)
					{
						((GrapeCity.Framework.Views.IElement)this).Dispatcher.SynchronouslyDispatch(SharedEvents.EventKeys.ContainerChanged, System.EventArgs.Empty);
					}
				}
				finally
				{
					// Reset in finally so that an exception from Remove or Add does not leave the
					// setter blocked for good.
					_flags[ParentChangingFlag] = false;
				}
			}
		}
	}
	public virtual GrapeCity.Framework.Views.IElementContainer Container
	{
		get
		{
			if (_container == null)
			{
				return RootElementContainer.Default;
			}
			return _container;
		}
		internal set
		{
			// The holder carries the value into the delegate that VirtuallyBrowse applies to each
			// child.
			ContainerHolder holder = new ContainerHolder();
			holder.value = value;
			// Both the effective value and the stored field must differ. For example, on a
			// detached node, setting null or RootElementContainer.Default matches the getter's
			// Default, so nothing is stored or pushed down.
			if (Container != holder.value && _container != holder.value)
			{
				_container = holder.value;
				// Children of a node that is itself a container resolve to that node, so
				// propagation stops there.
				if (_children != null && !(this is GrapeCity.Framework.Views.IElementContainer))
				{
					// Virtual collections are walked with VirtuallyBrowse instead of by index, and
					// the return skips the indexed loop.
					if (_children.IsVirtual)
					{
						_children.VirtuallyBrowse(new System.Action<GrapeCity.Framework.Views.IElement>(holder.ApplyContainer));
						return;
					}
					for (int index = 0; index < _children.Count; index++)
					{
						// Children that are not ViewElement keep their own container.
						if (_children[index] is ViewElement)
						{
							(_children[index] as ViewElement).Container = holder.value;
						}
					}
				}
			}
		}
	}
	public SpecialityCollectionBase Specialities
	{
		get
		{
			if (_specialities == null)
			{
				_specialities = new SpecialityCollection(this);
			}
			return _specialities;
		}
	}
	/// <summary>
	/// Specialities are searched from last to first, so one added later wins. IChaos specialities
	/// answer through their own Query, with this node skipped to avoid endless recursion; others
	/// match by type. If none matches, the node itself is tried, then default(T).
	/// </summary>
	public virtual T Query<T>()
	{
		if (_specialities != null)
		{
			for (int index = _specialities.Count - 1; index >= 0; index--)
			{
				object speciality = _specialities[index];
				if (speciality is GrapeCity.Framework.Views.IChaos)
				{
					if (speciality != this)
					{
						object result = (speciality as GrapeCity.Framework.Views.IChaos).Query<T>();
						if (result != null)
						{
							return (T)result;
						}
					}
				}
				else if (speciality is T)
				{
					return (T)speciality;
				}
			}
		}
		if (this is T)
		{
			return (T)((object)this);
		}
		return default(T);
	}
	protected EventHandlerList Events
	{
		get
		{
			if (_events == null)
			{
				_events = new EventHandlerList(this);
			}
			return _events;
		}
	}
	/// <summary>
	/// When false, the handler indexer returns null, so the On methods raise nothing even though
	/// handlers stay registered.
	/// </summary>
	protected virtual bool CanRaiseEvents
	{
		get
		{
			return true;
		}
	}
	protected virtual void OnParentChanged(System.EventArgs e)
	{
		System.EventHandler handler = (System.EventHandler)Events[ParentChangedEventKey];
		if (handler != null)
		{
			handler(this, e);
		}
	}
	public event System.EventHandler ParentChanged
	{
		add
		{
			Events.AddHandler(ParentChangedEventKey, value);
		}
		remove
		{
			Events.RemoveHandler(ParentChangedEventKey, value);
		}
	}
	protected virtual void OnContainerChanged(System.EventArgs e)
	{
		System.EventHandler handler = (System.EventHandler)Events[ContainerChangedEventKey];
		if (handler != null)
		{
			handler(this, e);
		}
	}
 	public event System.EventHandler ContainerChanged
	{
		add
		{
			Events.AddHandler(ContainerChangedEventKey, value);
		}
		remove
		{
			Events.RemoveHandler(ContainerChangedEventKey, value);
		}
	}
	protected virtual void OnElementAdded(ElementEventArgs e)
	{
		ElementEventHandler handler = (ElementEventHandler)Events[ElementAddedEventKey];
		if (handler != null)
		{
			handler(this, e);
		}
	}
 	public event ElementEventHandler ElementAdded
	{
		add
		{
			Events.AddHandler(ElementAddedEventKey, value);
		}
		remove
		{
			Events.RemoveHandler(ElementAddedEventKey, value);
		}
	}
	protected virtual void OnElementRemoved(ElementEventArgs e)
	{
		ElementEventHandler handler = (ElementEventHandler)Events[ElementRemovedEventKey];
		if (handler != null)
		{
			handler(this, e);
		}
	}
 	public event ElementEventHandler ElementRemoved
	{
		add
		{
			Events.AddHandler(ElementRemovedEventKey, value);
		}
		remove
		{
			Events.RemoveHandler(ElementRemovedEventKey, value);
		}
	}
	private static FlagSet.EditorFlag ParentChangingFlag = FlagSet.EditorFlag.a;
	/// <summary>
	/// The keys are plain objects matched by reference in FindEntry, so each event gets its own
	/// entry.
	/// </summary>
	private static readonly object ParentChangedEventKey = new object();
	private static readonly object ContainerChangedEventKey = new object();
	private static readonly object ElementAddedEventKey = new object();
	private static readonly object ElementRemovedEventKey = new object();
	public void Dispose()
	{
		System.GC.SuppressFinalize(this);
		Dispose(true);
	}
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			GrapeCity.Framework.Views.IElementCollection children = Children;
			if (children != null)
			{
				for (int index = 0; index < children.Count; index++)
				{
					System.IDisposable disposable = children[index] as System.IDisposable;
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
	/// Without a store, the default comes from the property's metadata for
	/// DynamicPropertyStore.bup.
	/// </summary>
	public static object GetDynamicProperty(GrapeCity.Framework.Views.IElement element, DynamicProperty property)
	{
		DynamicPropertyStore store = ((GrapeCity.Framework.Views.IChaos)element).Query<DynamicPropertyStore>();
		if (store != null)
		{
			return store[property];
		}
		return property.GetPropertyMetadata(DynamicPropertyStore.bup).DefaultValue;
	}
	/// <summary>
	/// A missing store is created on demand only for ViewElement; it becomes a speciality (and is
	/// attached if IAttachable), while other element types get NotSupportedException.
	/// </summary>
	public static void SetDynamicProperty(GrapeCity.Framework.Views.IElement element, DynamicProperty property, object value)
	{
		DynamicPropertyStore store = ((GrapeCity.Framework.Views.IChaos)element).Query<DynamicPropertyStore>();
		if (store == null)
		{
			if (element is ViewElement)
			{
				store = new DynamicPropertyStore();
				(element as ViewElement).Specialities.Add(store);
			}
			else
			{
				throw new System.NotSupportedException();
			}
		}
		store[property] = value;
	}
	/// <summary>
	/// The search starts at the parent, so the element itself is never tested; the first ancestor
	/// whose Query gives a non-null T wins, and each ancestor must be IChaos or the cast throws.
	/// </summary>
	public static T GetParent<T>(GrapeCity.Framework.Views.IElement element)
	{
		if (element != null)
		{
			for (GrapeCity.Framework.Views.IElement current = element.Parent; current != null; current = current.Parent)
			{
				T result = ((GrapeCity.Framework.Views.IChaos)current).Query<T>();
				if (result != null)
				{
					return result;
				}
			}
		}
		return default(T);
	}
	/// <summary>
	/// Strict test: an element is not its own ancestor, and a null argument gives false.
	/// </summary>
	public static bool IsAncestor(GrapeCity.Framework.Views.IElement ancestor, GrapeCity.Framework.Views.IElement element)
	{
		if (ancestor != null && element != null)
		{
			for (GrapeCity.Framework.Views.IElement current = element.Parent; current != null; current = current.Parent)
			{
				if (current == ancestor)
				{
					return true;
				}
			}
		}
		return false;
	}
	private sealed class MessageDispatcher : GrapeCity.Framework.Views.IElementMessageDispatcher
	{
		public MessageDispatcher(ViewElement owner)
		{
			_owner = owner;
		}
		public  void SynchronouslyDispatch(ElementMessage message, object args)
		{
			DispatchArgs dispatchArgs = new DispatchArgs();
			dispatchArgs.message = message;
			dispatchArgs.args = args;
			if (InputDeviceBase.IsInputMessage(dispatchArgs.message))
			{
				MessageEventArgs inputArgs = new MessageEventArgs(dispatchArgs.message, dispatchArgs.args);
				inputArgs.Context.Source = _owner;
				((GrapeCity.Framework.Views.IElement)_owner).Container.MessagePipe.Pump.Send(inputArgs);
				// When the pump leaves the route null or empty, the message goes straight to the
				// container's own dispatcher.
				if (inputArgs.Route == null || inputArgs.Route.Length == 0)
				{
					((GrapeCity.Framework.Views.IElement)_owner).Container.Dispatcher.SynchronouslyDispatch(dispatchArgs.message, dispatchArgs.args);
					return;
				}
			}
			else
			{
				int index;
				if (dispatchArgs.message == SharedEvents.EventKeys.ContainerChanged)
				{
					_owner.OnContainerChanged(System.EventArgs.Empty);
					if (_owner.Children.IsVirtual)
					{
						// Recursion down the tree: each child raises its own ContainerChanged and
						// forwards the message to its children in turn.
						_owner.Children.VirtuallyBrowse(dispatchArgs.DispatchToChild);
						return;
					}
					for (index = 0; index < _owner.Children.Count; index++)
					{
						_owner.Children[index].Dispatcher.SynchronouslyDispatch(dispatchArgs.message, dispatchArgs.args);
					}
					return;
				}
				if (dispatchArgs.message == ChildElementCollection.ElementAddedMessage)
				{
					// The as cast passes null to handlers if args is of another type.
					_owner.OnElementAdded(dispatchArgs.args as ElementEventArgs);
					return;
				}
				if (dispatchArgs.message == ChildElementCollection.ElementRemovedMessage)
				{
					_owner.OnElementRemoved(dispatchArgs.args as ElementEventArgs);
					return;
				}
				MessageEventArgs messageArgs = new MessageEventArgs(dispatchArgs.message, dispatchArgs.args);
				messageArgs.Context.Source = _owner;
				((GrapeCity.Framework.Views.IElement)_owner).Container.MessagePipe.Pump.Send(messageArgs);
			}
		}
		/// <summary>
		/// Only input messages are posted; any other message is ignored here.
		/// </summary>
		public  void AsynchronouslyDispatch(ElementMessage message, object args)
		{
			if (InputDeviceBase.IsInputMessage(message))
			{
				MessageEventArgs messageArgs = new MessageEventArgs(message, args);
				messageArgs.Context.Source = _owner;
				((GrapeCity.Framework.Views.IElement)_owner).Container.MessagePipe.Pump.Post(messageArgs);
			}
		}
		private ViewElement _owner;
		/// <summary>
		/// Bundles message and args so that DispatchToChild can be passed as a delegate to
		/// VirtuallyBrowse.
		/// </summary>
		private sealed class DispatchArgs
		{
			public  DispatchArgs()
			{
			}
			public  ElementMessage message;
			public  object args;
			internal void DispatchToChild(GrapeCity.Framework.Views.IElement child)
			{
				child.Dispatcher.SynchronouslyDispatch(message, args);
			}
		}
	}
	/// <summary>
	/// Singly linked list of key and delegate pairs; new keys are put at the head and lookups walk
	/// the list.
	/// </summary>
	internal sealed class EventHandlerList : System.IDisposable
	{
		private sealed class HandlerEntry
		{
			public  HandlerEntry(object key, System.Delegate handler, HandlerEntry next)
			{
				this.next = next;
				this.key = key;
				this.handler = handler;
			}
			public  System.Delegate handler;
			public  object key;
			public  HandlerEntry next;
		}
		private HandlerEntry _head;
		private ViewElement _owner;
		public  EventHandlerList(ViewElement owner)
		{
			_owner = owner;
		}
		public void AddHandler(object key, System.Delegate handler)
		{
			HandlerEntry entry = FindEntry(key);
			if (entry != null)
			{
				// Combine builds a multicast delegate, so adding the same handler twice makes it
				// run twice.
				entry.handler = System.Delegate.Combine(entry.handler, handler);
				return;
			}
			_head = new HandlerEntry(key, handler, _head);
		}
		/// <summary>
		/// For a key already in this list, the other list's delegate is combined with the one here.
		/// </summary>
		public void AddHandlers(EventHandlerList list)
		{
			for (HandlerEntry entry = list._head; entry != null; entry = entry.next)
			{
				AddHandler(entry.key, entry.handler);
			}
		}
		/// <summary>
		/// Dropping the head discards every entry; later adds start a new list.
		/// </summary>
		public void Dispose()
		{
			_head = null;
		}
		public void RemoveHandler(object key, System.Delegate handler)
		{
			HandlerEntry entry = FindEntry(key);
			if (entry != null)
			{
				// The entry stays in the list even when its handler becomes null.
				entry.handler = System.Delegate.Remove(entry.handler, handler);
			}
		}
		public System.Delegate this[object key]
		{
			get
			{
				HandlerEntry entry = null;
				if (_owner == null || _owner.CanRaiseEvents)
				{
					entry = FindEntry(key);
				}
				if (entry != null)
				{
					return entry.handler;
				}
				return null;
			}
			set
			{
				// Unlike AddHandler, the setter replaces the stored delegate instead of combining.
				HandlerEntry entry = FindEntry(key);
				if (entry != null)
				{
					entry.handler = value;
					return;
				}
				_head = new HandlerEntry(key, value, _head);
			}
		}
		private HandlerEntry FindEntry(object key)
		{
			HandlerEntry entry = _head;
			while (entry != null && entry.key != key)
			{
				entry = entry.next;
			}
			return entry;
		}
	}
	/// <summary>
	/// Keeps specialities in insertion order in an ArrayList and calls Attach or Detach on
	/// IAttachable items as they are added or removed.
	/// </summary>
	private class SpecialityCollection : SpecialityCollectionBase
	{
		public  SpecialityCollection(GrapeCity.Framework.Views.IElement owner)
		{
			_owner = owner;
		}
		public void Add(object speciality)
		{
			if (IsReadOnly)
			{
				throw new System.Exception("The collection is readonly only.");
			}
			// Duplicates are not checked, so the same object can be stored and attached twice.
			_specialities.Add(speciality);
			if (speciality is IAttachable)
			{
				(speciality as IAttachable).Attach(_owner);
			}
		}
		public void Clear()
		{
			if (IsReadOnly)
			{
				throw new System.Exception("The collection is readonly only.");
			}
			// Removing index 0 one item at a time sends each item through RemoveAt, so each
			// IAttachable is detached.
			while (_specialities.Count > 0)
			{
				RemoveAt(0);
			}
		}
		public bool Contains(object speciality)
		{
			return _specialities.Contains(speciality);
		}
		public int IndexOf(object speciality)
		{
			return _specialities.IndexOf(speciality);
		}
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}
		public void Remove(object speciality)
		{
			if (IsReadOnly)
			{
				throw new System.Exception("The collection is readonly only.");
			}
			// ArrayList.Remove does nothing for an absent item, yet Detach still runs afterwards.
			_specialities.Remove(speciality);
			if (speciality is IAttachable)
			{
				(speciality as IAttachable).Detach(_owner);
			}
		}
		public void RemoveAt(int index)
		{
			if (IsReadOnly)
			{
				throw new System.Exception("The collection is readonly only.");
			}
			object speciality = _specialities[index];
			_specialities.RemoveAt(index);
			if (speciality is IAttachable)
			{
				(speciality as IAttachable).Detach(_owner);
			}
		}
		protected GrapeCity.Framework.Views.IElement _owner;
		protected ArrayList _specialities = new ArrayList();
		public object this[int index]
		{
			get
			{
				return _specialities[index];
			}
		}
		public int Count
		{
			get
			{
				return _specialities.Count;
			}
		}
	}
	/// <summary>
	/// Carries the container into ApplyContainer; each ViewElement child's setter then pushes it
	/// further down.
	/// </summary>
	private sealed class ContainerHolder
	{
		public  ContainerHolder()
		{
		}
		public  GrapeCity.Framework.Views.IElementContainer value;
		internal void ApplyContainer(GrapeCity.Framework.Views.IElement element)
		{
			if (element is ViewElement)
			{
				(element as ViewElement).Container = value;
			}
		}
	}
}
