/*
 * Models a tree in which a node reaches its parent in one of two ways. Either the Parent setter
 * links it directly and keeps the parent's Children list in step, or the node sits in an
 * OwnedList2 that its owner registered in ChildLists. Parent prefers the owning list's owner over
 * the direct link. Descendants yields a node's immediate children from both sources,
 * GetDescendants recurses over them, and GetService and FindAncestor walk upward through Parent.
 * OwnedList2 sets and clears each item's Owner3 as items enter and leave, and it exposes virtual
 * hooks around those changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#nullable disable

namespace GrapeCity.Documents.Excel;

internal class TreeNode
{
    private TreeNode _parent;
    private ChildCollection _owner;
    private List<TreeNode> _children;
    private List<ChildCollection> _childLists;

    public TreeNode Parent
    {
        // A node held in an OwnedList2 reports that list's owner even when _parent is also set;
        // the setter changes only _parent and Children, never Owner3.
        get => Owner3 != null ? Owner3.Owner : _parent;
        set
        {
            if (_parent != value)
            {
                // The node leaves the old parent's Children before it joins the new parent's.
                if (_parent != null)
                    _parent.Children.Remove(this);

                _parent = value;

                if (_parent != null)
                    _parent.Children.Add(this);
            }
        }
    }

    public ChildCollection Owner3
    {
        get => _owner;
        set => _owner = value;
    }

    /// <summary>
    /// Created on first access; Descendants reads the fields directly, so reading it does not
    /// allocate these lists.
    /// </summary>
    public IList<TreeNode> Children => _children ??= new List<TreeNode>();
    public IList<ChildCollection> ChildLists => _childLists ??= new List<ChildCollection>();

    /// <summary>
    /// Yields only immediate children, null entries of child lists included. The Children list
    /// comes first, then each registered child list in registration order.
    /// </summary>
    public IEnumerable<TreeNode> Descendants
    {
        get
        {
            if (_children != null)
            {
                foreach (var child in _children)
                    yield return child;
            }

            if (_childLists != null)
            {
                foreach (var prop in _childLists)
                {
                    for (int i = 0, count = prop.Count; i < count; i++)
                    {
                        yield return prop[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts at this node itself and returns the first non-null service found on the way up, or
    /// null after the root.
    /// </summary>
    protected TComponent GetService<TComponent>() where TComponent : class
    {
        var comp = this;
        while (comp != null)
        {
            if (comp is IServiceHost host)
            {
                var findComp = host.GetService(typeof(TComponent)) as TComponent;
                if (findComp != null)
                    return findComp;
            }
            comp = comp.Parent;
        }

        return null;
    }

    protected TComponent FindAncestor<TComponent>() where TComponent : TreeNode
    {
        // Starts at the parent, so this node is never returned for itself.
        var comp = Parent;
        while (comp != null)
        {
            if (comp is TComponent childComp)
                return childComp;

            comp = comp.Parent;
        }

        return null;
    }

    /// <summary>
    /// Depth-first pre-order: each child is tested, then its own subtree is searched before its
    /// next sibling.
    /// </summary>
    public IEnumerable<TComponent> GetDescendants<TComponent>() where TComponent : TreeNode
    {
        foreach (var node in Descendants)
        {
            if (node is TComponent prop)
                yield return prop;

            foreach (var target in node.GetDescendants<TComponent>())
                yield return target;
        }
    }

    /// <summary>
    /// Replaces the node held in a field. The old node is detached through Parent = null and the
    /// new one is attached, so this node's Children list stays in step.
    /// </summary>
    protected void SetChild<TNode>(ref TNode fld, TNode val) where TNode : TreeNode
    {
        if (fld != val)
        {
            if (fld != null)
                fld.Parent = null;

            fld = val;

            if (fld != null)
            {
                fld.Parent = this;
            }
        }
    }
}

/// <summary>
/// List of child nodes that records itself as each item's Owner3, which makes each item's Parent
/// return this list's owner.
/// </summary>
internal class OwnedList2<TNode> : ChildCollection, IList<TNode> where TNode : TreeNode
{
    private readonly TreeNode _owner;

    public TreeNode Owner => _owner;

    private readonly List<TNode> _children = new List<TNode>();

    protected List<TNode> Items => _children;

    public virtual TNode this[int index]
    {
        get => _children[index];
        set
        {
            var oldValue = _children[index];

            if (oldValue != value)
            {
                // OnItemSetting runs before the slot changes, so an override that throws leaves
                // the list untouched; it receives null when a slot is cleared.
                OnItemSetting(index, value);

                _children[index] = value;

                if (oldValue != null)
                {
                    oldValue.Owner3 = null;
                    OnItemRemoved(oldValue);
                }

                if (value != null)
                {
                    value.Owner3 = this;
                    OnItemAdded(value);
                }
            }
        }
    }

    TreeNode ChildCollection.this[int index] => _children[index];

    public int Count => _children.Count;

    public bool IsReadOnly => false;

    public OwnedList2(TreeNode owner)
    {
        _owner = owner;
        // Registering here makes the owner's Descendants include this list's items.
        _owner.ChildLists.Add(this);
    }

    public void Add(TNode item)
    {
        Insert(_children.Count, item);
    }

    public void Clear()
    {
        // Items are collected first, and OnItemRemoved runs only once the list is empty, so
        // handlers see the final state.
        var removeItems = new List<TNode>();

        foreach (var item in _children)
        {
            if (item != null)
            {
                item.Owner3 = null;
                removeItems.Add(item);
            }
        }

        _children.Clear();

        foreach (var item in removeItems)
            OnItemRemoved(item);
    }

    public bool Contains(TNode child)
    {
        return _children.Contains(child);
    }

    public void CopyTo(TNode[] array, int arrayIndex)
    {
        _children.CopyTo(array, arrayIndex);
    }

    public IEnumerator<TNode> GetEnumerator()
    {
        return _children.GetEnumerator();
    }

    /// <summary>
    /// A node that is not a TNode is looked up as null, which matches the first null entry or gives
    /// -1.
    /// </summary>
    public int IndexOf(TreeNode child)
    {
        return IndexOf(child as TNode);
    }

    public int IndexOf(TNode child)
    {
        return _children.IndexOf(child);
    }

    public void Insert(int index, TNode item)
    {
        // Null entries are stored but get no hooks and no owner.
        if (item != null)
            OnItemAdding(item);

        _children.Insert(index, item);

        if (item != null)
        {
            item.Owner3 = this;
            OnItemAdded(item);
        }
    }

    public bool Remove(TNode child)
    {
        if (_children.Remove(child))
        {
            if (child != null)
            {
                // Unlike in RemoveAt, OnItemRemoved runs here while the child's Owner3 still
                // points at this list.
                OnItemRemoved(child);
                child.Owner3 = null;
            }

            return true;
        }

        return false;
    }

    public void RemoveAt(int index)
    {
        var oldValue = _children[index];

        _children.RemoveAt(index);

        if (oldValue != null)
        {
            oldValue.Owner3 = null;
            OnItemRemoved(oldValue);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable)_children).GetEnumerator();
    }

    protected virtual void OnItemAdding(TNode item)
    {
    }

    protected virtual void OnItemAdded(TNode item)
    {
    }

    /// <summary>
    /// By default a replacement goes through the same check as an insertion.
    /// </summary>
    protected virtual void OnItemSetting(int index, TNode item)
    {
        OnItemAdding(item);
    }

    protected virtual void OnItemRemoved(TNode item)
    {
    }

    public void MoveItem(int fromIndex, int toIndex)
    {
        // Only toIndex is checked here; a bad fromIndex is left to List to report. Moving fires no
        // hooks and keeps Owner3. Example: [A, B, C] with MoveItem(0, 2) becomes [B, C] and then
        // [B, C, A].
        if (toIndex is < 0 || toIndex >= _children.Count)
            throw new IndexOutOfRangeException();

        if (fromIndex != toIndex)
        {
            var child = _children[fromIndex];

            _children.RemoveAt(fromIndex);
            _children.Insert(toIndex, child);
        }
    }
}
