using System.Collections;
using System.ComponentModel;
using C1.Win.Ribbon;

/// <summary>
/// Represents a collection of items in the <see cref="RibbonQat2"/> component.
/// </summary>
/// <remarks>
/// <para>The <see cref="RibbonItemList"/> inherits from the <see cref="RibbonItemCollection2"/>, 
/// and provides some new methods to create <see cref="GroupQatItem"/> objects.</para>
/// </remarks>
/// <seealso cref="RibbonQat2"/>
/// <seealso cref="GroupQatItem"/>
/// <seealso cref="RibbonItemCollection2"/>
[ListBindable(false)]
public class RibbonItemList : RibbonItemCollection2
{
	private RibbonQat2 _owner;
	private PropertyDescriptor _propertyHolder;
	private PropertyDescriptor _linksProperty;
	private RibbonItemCollection3 _links;
	private ArrayList _clearList;
	private bool _updated;
	private bool _insideRefresh;
	private bool _initializing;

	internal RibbonItemList(IRibbonItem owner, ItemListType listType) : base(owner, listType)
	{
		_owner = (RibbonQat2)Owner;
	}

	internal bool SyncSuspended 
	{
		get { return _insideRefresh; }
		set { _insideRefresh = value; }
	}

	internal bool SkipQatSync
	{
		get { return _initializing; }
		set { _initializing = value; }
	}

	/// <summary>
	/// Determines whether the collection contains the specified <see cref="RibbonGroup2"/> object.
	/// </summary>
	/// <param name="group">The <see cref="RibbonGroup2"/> object.</param>
	/// <returns>
	/// <c>true</c> if the collection contains the <see cref="RibbonGroup2"/> object; 
	/// otherwise, <c>false</c>.
	/// </returns>
	public bool Contains(RibbonGroup2 group)
	{
		return IndexOf(group) >= 0;
	}

	/// <summary>
	/// Returns the zero-based index of the specified <see cref="RibbonGroup2"/> object in the collection.
	/// </summary>
	/// <param name="group">The <see cref="RibbonGroup2"/> object.</param>
	/// <returns>
	/// The zero-based index of the <see cref="RibbonGroup2"/> object in the collection if present; otherwise, -1.
	/// </returns>
	public int IndexOf(RibbonGroup2 group)
	{
		ArrayList items = InnerList;

		for (int i = 0; i < items.Count; i++)
		{
			GroupQatItem linkItem = items[i] as GroupQatItem;
			// Groups match by their shared State reference, not by wrapper identity, so a
			// different RibbonGroup2 over the same state is found here too.
			if (linkItem != null && (object)linkItem.InnerGroup.State == (object)group.State)
				return i;
		}

		return -1;
	}

	/// <summary>
	/// Adds a <see cref="RibbonGroup2"/> to the collection at the end.
	/// </summary>
	/// <param name="group">The <see cref="RibbonGroup2"/> object.</param>
	/// <returns>The <see cref="GroupQatItem"/> object which is added.</returns>
	public GroupQatItem Add(RibbonGroup2 group)
	{
		GroupQatItem link = new GroupQatItem(group);
		List.Add(link);
            
		return link;
	}

	/// <summary>
	/// Inserts a <see cref="RibbonGroup2"/> object into the collection at the specified index.
	/// </summary>
	/// <param name="index">The zero-based index at which item should be inserted.</param>
	/// <param name="group">The <see cref="RibbonGroup2"/> object to insert.</param>
	public void Insert(int index, RibbonGroup2 group)
	{
		List.Insert(index, new GroupQatItem(group));
	}

	/// <summary>
	/// Removes a <see cref="RibbonGroup2"/> object which is contained in the collection from the collection.
	/// </summary>
	/// <param name="group">The <see cref="RibbonGroup2"/> object to remove.</param>
	public void Remove(RibbonGroup2 group)
	{
		int index = IndexOf(group);
		if (index >= 0)
			RemoveAt(index);
	}

	internal void ClearSilently()
	{
		// Both flags are saved and restored rather than cleared, so a nested call leaves the
		// caller's state intact.
		bool inside = SyncSuspended;
		bool initialize = this.SkipQatSync;
		SyncSuspended = true;
		this.SkipQatSync = true;

		ClearAndDisposeItemsDirect(); 

		SyncSuspended = inside;
		this.SkipQatSync = initialize;
	}

	internal override void ResetOwnerState()
	{
		if (ListType == ItemListType.Items)
			_owner.UpdateQatItemsVisibility(false);

		base.ResetOwnerState();
	}

	internal override void PropagateRibbonControl(IRibbonControl control)
	{
		// These descriptors are passed to the designer's Changing and Changed calls so the edits
		// are tracked for undo.
		_propertyHolder = TypeDescriptor.GetProperties(control).Find("QatItemsHolder", false);
		if (ListType == ItemListType.Items)
		{
			_linksProperty = TypeDescriptor.GetProperties(_owner).Find("ItemLinks", false);
			_links = _owner.ItemLinks;
		}
		else
		{
			_linksProperty = TypeDescriptor.GetProperties(_owner).Find("HotItemLinks", false);
			_links = _owner.HotItemLinks;
		}
			
		base.PropagateRibbonControl(control);
	}

	internal override object CloneIfOwned(object value)
	{
		if (value is GroupQatItem)
			return value;

		RibbonItem2 element = (RibbonItem2)value;
		// A clone is inserted while the owner is initializing or when the element already has an
		// owner, so one element is never held by two parents.
		if (((IRibbonItem)_owner).Initializing || ((IRibbonItem)element).Owner != null)
			return element.Clone();

		// The first time an element joins the QAT (it has only one sync element), the original
		// goes into the ribbon's QatItemsHolder and a clone is placed in this list. If the
		// designer refuses the change, returning null cancels the add.
		if (!SkipQatSync && element.SharedItem.SyncElements.Count == 1)
		{
			IRibbonClientDesigner designer = ((IRibbonControl)_owner.Ribbon).ClientDesigner;
			if (designer == null)
			{
				_owner.Ribbon.QatItemsHolder.Add(element);
			}
			else if (!designer.UndoInProgress)
			{
				if (!designer.Changing(_owner.Ribbon, _propertyHolder))
					return null;
				_owner.Ribbon.QatItemsHolder.Add(element);
				designer.Changed(_owner.Ribbon, _propertyHolder);
			}
                
			// The clone is made even while an undo is in progress, when the holder is left
			// untouched.
			element = element.Clone();
		}

		return element;
	}

	internal override void BeforeListChange()
	{		
		// Only the QatItems list suspends redraws. Nothing is suspended while the ribbon is
		// initializing or before its root is created.
		if (ListType == ItemListType.Items)
		{
			RibbonControl2 ribbon = _owner.Ribbon;
			if (ribbon != null && !ribbon.Initializing && ribbon.IsRootCreated())
			{
				ribbon.RootElement.SetDirty(); // the QAT row is laid out again after the change
				ribbon.BeginUpdate();
				_updated = true;
			}
		}
	}

	internal override void AfterListChange()
	{
		if (_updated)
		{
			// The flag is reset first so that AfterListChange calls only EndUpdate after a matching
			// BeforeListChange.
			_updated = false;
			_owner.Ribbon.EndUpdate();
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void RemoveItemFromQat(RibbonItem2 item)
	{
	}

	internal override void OnItemInserting(int index, RibbonItem2 newItem)
	{
		if (!SyncSuspended)
		{
			Component linkData = null;

			// The link data is the first group or element whose owner is not the QAT itself, which
			// is the item it mirrors.
			if (newItem is GroupQatItem)
			{
				foreach (XRibbonGroup group in ((GroupQatItem)newItem).InnerGroup.State.Groups)
				{
					IRibbonItem owner = group.RibbonItem.Owner;
					if (owner != null && owner is GroupQatItem == false)
					{
						linkData = (Component)group.RibbonItem;
						break;
					}
				}
			}
			else
			{
				foreach (XRibbonElement element in newItem.SharedItem.SyncElements)
				{
					IRibbonItem owner = element.RibbonItem.Owner;
					if (owner != null && owner is RibbonQat2 == false)
					{
						linkData = (Component)element.RibbonItem;
						break;
					}
				}
			}

			IRibbonClientDesigner designer = null;
			if (_owner.RibbonControl != null)
				designer = _owner.RibbonControl.ClientDesigner;

			// Link events are suspended so that changing _links does not feed back into this list.
			// The previous value is restored on every exit path.
			bool last = _links.SuspendEvents;
			_links.SuspendEvents = true;

			if (designer == null)
			{
				_links.Insert(index, linkData);
			}
			else
			{
				// If the designer refuses the change, the new item is disposed and no link or
				// event is recorded.
				if (!designer.Changing(_owner, _linksProperty))
				{
					newItem.Dispose();
					_links.SuspendEvents = last;
					return;
				}
				_links.Insert(index, linkData);
				designer.Changed(_owner, _linksProperty);
			}

			_links.SuspendEvents = last;

			_owner.RaiseItemsChanged(new QatItemsChangedEventArgs(QatItemAction.ItemAdded, linkData));
		}
	}

	internal override void OnItemRemoving(int index, RibbonItem2 existItem)
	{
		IRibbonClientDesigner designer = null;
		if (_owner.RibbonControl != null)
			designer = _owner.RibbonControl.ClientDesigner;

		if (!SyncSuspended)
		{
			bool old = _links.SuspendEvents;
			_links.SuspendEvents = true;

			if (designer == null)
			{
				_links.RemoveAt(index);
			}
			else
			{
				// A refused change returns before the holder clean-up, so nothing is unlinked or
				// disposed.
				if (!designer.Changing(_owner, _linksProperty))
				{
					_links.SuspendEvents = old;
					return;
				}
				_links.RemoveAt(index);
				designer.Changed(_owner, _linksProperty);
			}

			_links.SuspendEvents = old;

			Component linkData = null;

			if (existItem is GroupQatItem)
			{
				foreach (XRibbonGroup group in ((GroupQatItem)existItem).InnerGroup.State.Groups)
				{
					IRibbonItem owner = group.RibbonItem.Owner;
					if (owner != null && owner is GroupQatItem == false)
					{
						linkData = (Component)group.RibbonItem;
						break;
					}
				}
			}
			else
			{
				foreach (XRibbonElement element in existItem.SharedItem.SyncElements)
				{
					IRibbonItem owner = element.RibbonItem.Owner;
					if (owner != null && owner is RibbonQat2 == false)
					{
						linkData = (Component)element.RibbonItem;
						break;
					}
				}
			}

			if (linkData != null)
				_owner.RaiseItemsChanged(new QatItemsChangedEventArgs(QatItemAction.ItemRemoved, linkData));
		}

		// The holder copy is removed and disposed only when, apart from existItem, its sync
		// elements are owned by the ribbon control alone. Any element owned elsewhere keeps that
		// copy alive.
		if (!SkipQatSync && !(existItem is GroupQatItem))
		{
			bool canDispose = false;
			RibbonItem2 qatItem = null;
			foreach (XRibbonElement element in existItem.SharedItem.SyncElements)
			{
				IRibbonItem item = element.RibbonItem;
				if ((object)item != (object)existItem)
				{
					if ((object)item.Owner == (object)_owner.RibbonControl)
					{
						qatItem = (RibbonItem2)item;
					}
					else
					{
						canDispose = true;
						break;
					}
				}
			}

			if (!canDispose && qatItem != null)
			{
				RibbonItemCollection2 holder = _owner.Ribbon.QatItemsHolder;
				if (designer == null)
				{
					// HoldQatItems is set only for the duration of the Remove call.
					holder.HoldQatItems = true;
					holder.Remove(qatItem);
					holder.HoldQatItems = false;
				}
				else
				{
 					if (!designer.Changing(_owner.Ribbon, _propertyHolder))
						return;
					holder.HoldQatItems = true;
					holder.Remove(qatItem);
					holder.HoldQatItems = false;
					designer.Changed(_owner.Ribbon, _propertyHolder);
				}

				qatItem.Dispose();
			}
		}
	}

	/// <inheritdoc/>
	protected override void OnRemoveComplete(int index, object value)
	{
		// A removed item is disposed, so it cannot be added back afterwards.
		base.OnRemoveComplete(index, value);
		((RibbonItem2)value).Dispose();
	}

	/// <inheritdoc/>
	protected override void OnSetComplete(int index, object oldValue, object newValue)
	{
		base.OnSetComplete(index, oldValue, newValue);
		// A replaced item is disposed only when it differs from the new value. Assigning the same
		// item keeps it alive.
		if (oldValue != newValue)
			((RibbonItem2)oldValue).Dispose();
	}

	/// <inheritdoc/>
	protected override void OnClear()
	{
		if (InnerList.Count > 0)
		{
			// The snapshot is taken before base.OnClear empties InnerList, so the items can still
			// be disposed in OnClearComplete.
			_clearList = (ArrayList)InnerList.Clone();
			// Items are detached up front only when sync is suspended.
			if (SyncSuspended)
			{
				for (int i = 0; i < _clearList.Count; i++)
					((RibbonItem2)_clearList[i]).Detach();
			}
		}

		base.OnClear();
	}

	/// <inheritdoc/>
	protected override void OnClearComplete()
	{
		base.OnClearComplete();
		if (_clearList != null)
		{
			// The field is cleared before disposing, so a later clear does not reuse a stale
			// snapshot.
			ArrayList resources = _clearList;
			_clearList = null;
			for (int i = 0; i < resources.Count; i++)
				((RibbonItem2)resources[i]).Dispose();
		}
	}

	internal override void RegisterComponent(RibbonItem2 elem) { }
}
