using System;
using System.Collections.Generic;
using GrapeCity.Framework.Views;

/// <summary>
/// The children of an element. Adding a child makes the owner its parent, removing it clears
/// the parent; the owner is then told through the ElementAdded / ElementRemoved messages, which
/// its dispatcher turns into the ElementAdded / ElementRemoved events.
/// </summary>
internal sealed class ChildElementCollection : IElementCollection
{
    public static readonly ElementMessage ElementAddedMessage = SharedEvents.Events.Register("ElementAdded");
    public static readonly ElementMessage ElementRemovedMessage = SharedEvents.Events.Register("ElementRemoved");

    private readonly IElement _owner;
    private readonly List<IElement> _items = new List<IElement>();

    public ChildElementCollection(IElement owner)
    {
        _owner = owner;
    }

    public bool IsReadOnly => false;

    public int Count => _items.Count;

    public IElement this[int index] => _items[index];

    public int this[IElement element]
    {
        get { return _items.IndexOf(element); }
        set
        {
            if (!_items.Remove(element))
                throw new ArgumentException(nameof(element));
            _items.Insert(value, element);
        }
    }

    public bool IsVirtual => false;

    public void Add(IElement element)
    {
        if (element == null)
            throw new ArgumentNullException(nameof(element));
        // The child's Parent setter adds it here again; the second call finds it and returns.
        if (_items.Contains(element))
            return;
        _items.Add(element);
        element.Parent = _owner;
        _owner.Dispatcher.SynchronouslyDispatch(ElementAddedMessage, new ElementEventArgs(element));
    }

    public void Remove(IElement element)
    {
        if (!_items.Remove(element))
            return;
        if (element.Parent == _owner)
            element.Parent = null;
        _owner.Dispatcher.SynchronouslyDispatch(ElementRemovedMessage, new ElementEventArgs(element));
    }

    public void Clear()
    {
        while (_items.Count > 0)
            Remove(_items[_items.Count - 1]);
    }

    public bool Contains(IElement element) => _items.Contains(element);

    public void VirtuallyBrowse(Action<IElement> action)
    {
        foreach (IElement element in _items.ToArray())
            action(element);
    }
}
