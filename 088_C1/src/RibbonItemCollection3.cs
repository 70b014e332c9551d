/*
 * Keeps a list of ribbon components and copies each insert, remove, replace and clear made through
 * List into one of the owning RibbonQat2's item lists. Which list is chosen by the list type given
 * at construction. The owner checks each item against that list type before it is accepted. Each
 * copied change goes to the same index, with the target's SyncSuspended flag raised during the
 * change and then set back to its earlier value. Setting SuspendEvents skips the copying, and
 * ClearItems and Sort work on the inner list directly, so neither reaches the owner's list.
 */
using System;
using System.Collections;
using C1.Win.Ribbon;
using System.ComponentModel;
using C1.Framework;
using System.Collections.Generic;
using System.Windows.Forms;

public class RibbonItemCollection3 : CollectionBase
{
	private RibbonQat2 m_parent;
	private ItemListType m_listType;
	private bool m_pause;

	internal RibbonItemCollection3(RibbonQat2 parent, ItemListType listType)
	{
		this.m_parent = parent;
		this.m_listType = listType;
	}

	public new Component this[int index]
	{
		get
		{
			return (Component)this.InnerList[index];
		}
		set
		{
			this.List[index] = value;
		}
	}

	/// <summary>
	/// While true, the Complete hooks and OnClear leave the owner's list as it is, so changes made
	/// meanwhile exist in this list only.
	/// </summary>
	internal bool SuspendEvents
	{
		get { return this.m_pause; }
		set { this.m_pause = value; }
	}

	internal void ClearItems()
	{
		this.InnerList.Clear();
	}

	public int Add(Component item)
	{
		return this.List.Add(item);
	}

	public void Insert(int index, Component item)
	{
		this.List.Insert(index, item);
	}

	public new void Sort(IComparer comparer)
	{
		this.InnerList.Sort(comparer);
	}

	protected override void OnValidate(object value)
	{
		// Any value that is not an IRibbonItem, null included, raises ArgumentNullException. An
		// IRibbonItem the owner refuses for this list type raises ArgumentException naming its
		// runtime type.
		IRibbonItem item = value as IRibbonItem;
		if(item == null)
		{
			throw new ArgumentNullException("value");
		}
		else if (!this.m_parent.IsValidItem(item, this.m_listType))
		{
			throw new ArgumentException(string.Format(C1.Win.Ribbon.Localization.Strings.MiscStrings.CollectionCantContainType, 
				value.GetType().ToString()), "value");
		}
	}

	protected override void OnInsertComplete(int index, object value)
	{
		if(!this.m_pause)
		{
			RibbonItemList collection = this.GetCollectionForList();
			bool savePause = collection.SyncSuspended;
			collection.SyncSuspended = true;

			// A RibbonGroup2 goes into the owner's list wrapped in a new GroupQatItem, so at this
			// index that list holds the wrapper while this one holds the group itself.
			if (value is RibbonGroup2)
			{
				value = new GroupQatItem((RibbonGroup2)value);
			}

			((IList)collection).Insert(index, value);
			collection.SyncSuspended = savePause;
		}
	}

	protected override void OnRemoveComplete(int index, object value)
	{
		if(!this.m_pause)
		{
			RibbonItemList collection = this.GetCollectionForList();
			bool savePause = collection.SyncSuspended;
			collection.SyncSuspended = true;

			((IList)collection).RemoveAt(index);
			collection.SyncSuspended = savePause;
		}
	}

	protected override void OnSetComplete(int index, object oldValue, object newValue)
	{
		if (!this.m_pause)
		{
			RibbonItemList collection = this.GetCollectionForList();
			bool savePause = collection.SyncSuspended;
			collection.SyncSuspended = true;

			if (newValue is RibbonGroup2)
			{
				newValue = new GroupQatItem((RibbonGroup2)newValue);
			}

			((IList)collection)[index] = newValue;
			collection.SyncSuspended = savePause;
		}
	}

	protected override void OnClear()
	{
		if (!this.m_pause)
		{
			RibbonItemList collection = this.GetCollectionForList();
			bool savePause = collection.SyncSuspended;
			// Clearing also raises SkipQatSync, and both flags get their saved values back
			// afterwards. OnClear runs before the inner list is emptied.
			bool savePause1 = collection.SkipQatSync;
			collection.SyncSuspended = true;
			collection.SkipQatSync = true;
			((IList)collection).Clear();

			collection.SyncSuspended = savePause;
			collection.SkipQatSync = savePause1;
		}
	}

	/// <summary>
	/// Items maps to the owner's Items and ExtraItems to its MenuItems. Any other list type yields
	/// null.
	/// </summary>
	private RibbonItemList GetCollectionForList()
	{
		switch (this.m_listType)
		{
			case ItemListType.Items:
				return this.m_parent.Items;
			case ItemListType.ExtraItems:
				return this.m_parent.MenuItems;
			default:
				return null;
		}
	}
}
