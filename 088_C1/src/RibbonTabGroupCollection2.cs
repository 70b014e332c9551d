/*
 * Holds the ribbon's contextual tab groups and keeps two element lists in step with them. In the
 * tab group area each group's element sits at the group's own index, and in the frame's children
 * the group's top line sits one place later. Each change through the list sets or resets the owner
 * of the affected groups and unchecks the tabs they contain. Outside initialization it also resets
 * key tips and refreshes the ribbon's state. Unless HoldQatItems is set, groups leaving the
 * collection are removed from the Quick Access Toolbar. New groups without a site are added to the
 * ribbon's container.
 */
using C1.Framework;
using C1.Win.Ribbon;
using System;
using System.Collections;
using System.ComponentModel;

[Editor("C1.Win.Ribbon.Design.RibbonTabGroupCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
[ListBindable(false)]
public class RibbonTabGroupCollection2 : CollectionBase
{
	internal RibbonTabGroupCollection2(RibbonControl2 ctl)
	{
		this.Ribbon = ctl;
	}

	[
	Browsable(false),
	EditorBrowsable(EditorBrowsableState.Never),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
	]
	public RibbonControl2 Ribbon { get; }

	internal ElementList GroupElements
	{
		get { return this.Ribbon.TabGroupArea.Children; }
	}

	internal ElementList TabElements
	{
		// Index 0 is not a group's top line: the top lines start at 1, and OnClearComplete keeps
		// entry 0 when it empties the rest.
		get { return this.Ribbon.FrameElement.Children; }
	}

	[
	Browsable(false),
	EditorBrowsable(EditorBrowsableState.Never),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
	]
	public bool HoldQatItems { get; set; }

	[EditorBrowsable(EditorBrowsableState.Never)]
	public ArrayList GetInnerList()
	{
		return this.InnerList;
	}

	public new ContextualTabGroup this[int index]
	{
		get
		{
			return (ContextualTabGroup)this.List[index];
		}
		set
		{
			this.List[index] = value;
		}
	}

	public ContextualTabGroup this[string name]
	{
		get
		{
			return (ContextualTabGroup)this.List[this.IndexOf(name)];
		}
	}

	public bool Contains(string name)
	{
		return (this.IndexOf(name) > -1);
	}

	/// <summary>
	/// Scans in order and returns the first group whose Name matches, or -1 when none does. The
	/// string indexer passes that -1 on to the list, which throws ArgumentOutOfRangeException.
	/// </summary>
	public int IndexOf(string name)
	{
		int count = this.Count;

		for (int i = 0; i < count; i++)
		{
			if (this[i].Name == name)
			{
				return i;
			}
		}

		return -1;
	}

	public int Add(ContextualTabGroup tabGroup)
	{
		return this.List.Add(tabGroup);
	}

	public ContextualTabGroup Add(string text)
	{
		ContextualTabGroup result = new ContextualTabGroup(text);
		this.List.Add(result);
		return result;
	}

	public int IndexOf(ContextualTabGroup tabGroup)
	{
		return this.List.IndexOf(tabGroup);
	}

	public void Insert(int index, ContextualTabGroup tabGroup)
	{
		this.List.Insert(index, tabGroup);
	}

	public void Remove(ContextualTabGroup tabGroup)
	{
		this.List.Remove(tabGroup);
	}

	public bool Contains(ContextualTabGroup tabGroup)
	{
		return this.List.Contains(tabGroup);
	}

	public void ClearAndDisposeTabGroups()
	{
		if (this.Count > 0)
		{
			// The copy survives Clear. Each group gets OnRemoved before the clear and is disposed
			// after it.
			ArrayList saveList = (ArrayList)this.InnerList.Clone();

			for (int i = 0; i < saveList.Count; i++)
			{
				((ContextualTabGroup)saveList[i]).OnRemoved();
			}

			this.Clear();

			for (int i = 0; i < saveList.Count; i++)
			{
				((ContextualTabGroup)saveList[i]).Dispose();
			}
		}
	}

	#region Overrides

	protected override void OnValidate(object value)
	{
		if(!(value is ContextualTabGroup))
		{
			throw new ArgumentException("Contextual tab group does not derive from 'RibbonContextualTabGroup'.", "tabGroup");
		}

	}

	protected override void OnInsertComplete(int index, object value)
	{
		ContextualTabGroup tabGroup = (ContextualTabGroup)value;

		// The group's tabs are unchecked before it is attached, whatever HoldQatItems says.
		foreach (RibbonTabItem tab in tabGroup.Tabs)
		{
			tab.XRibbonTab.Checked = false;
		}

		((IRibbonItem)tabGroup).SetOwner(this.Ribbon, this);
		C1.Win.Ribbon.XRibbonContextualTabGroup xTabGroup = tabGroup.XTabGroup;
		this.GroupElements.Insert(index, xTabGroup);
		// Example: a group inserted at index 2 puts its element at GroupElements[2] and its top
		// line at TabElements[3], since entry 0 comes first.
		this.TabElements.Insert(index + 1, xTabGroup.TopLine);

		if (!this.Ribbon.Initializing)
		{
			((IProductRegistration)this.Ribbon).KeyTips.ResetKeyTips();
			this.Ribbon.UpdateState(true, true);
			this.OnTabGroupInsertNotInitializing(tabGroup);
		}
	}

	protected override void OnRemoveComplete(int index, object value)
	{
		ContextualTabGroup tabGroup = (ContextualTabGroup)value;

		// Unlike the tab collection, removal from the Quick Access Toolbar here depends only on
		// HoldQatItems and also happens while the ribbon is initializing.
		if (!this.HoldQatItems)
		{
			RibbonHelpers.RemoveFromQat(this.Ribbon.Qat, tabGroup);
		}

		((IRibbonItem)tabGroup).SetOwner(null, null);

		// Removal is by position, so both element lists must still match the collection's order
		// here.
		this.GroupElements.RemoveAt(index);
		this.TabElements.RemoveAt(index + 1);

		foreach (RibbonTabItem tab in tabGroup.Tabs)
		{
			tab.XRibbonTab.Checked = false;
		}

		if (!this.Ribbon.Initializing)
		{
			((IProductRegistration)this.Ribbon).KeyTips.ResetKeyTips();
			// After a removal or clear the first UpdateState argument is false, whereas inserts
			// and replacements pass true.
			this.Ribbon.UpdateState(false, true);
		}
	}

	protected override void OnSetComplete(int index, object oldValue, object newValue)
	{
		ContextualTabGroup tabGroup1 = (ContextualTabGroup)oldValue;
                
		if (!this.HoldQatItems)
		{
			RibbonHelpers.RemoveFromQat(this.Ribbon.Qat, tabGroup1);
		}

		((IRibbonItem)tabGroup1).SetOwner(null, null);

		foreach (RibbonTabItem tab in tabGroup1.Tabs)
		{
			tab.XRibbonTab.Checked = false;
		}

		ContextualTabGroup tabGroup2 = (ContextualTabGroup)newValue;

		foreach (RibbonTabItem tab in tabGroup2.Tabs)
		{
			tab.XRibbonTab.Checked = false;
		}

		((IRibbonItem)tabGroup2).SetOwner(this.Ribbon, this);
		C1.Win.Ribbon.XRibbonContextualTabGroup xTabGroup = tabGroup2.XTabGroup;
		this.GroupElements[index] = xTabGroup;
		this.TabElements[index + 1] = xTabGroup.TopLine;

		if (!this.Ribbon.Initializing)
		{
			((IProductRegistration)this.Ribbon).KeyTips.ResetKeyTips();
			this.Ribbon.UpdateState(true, true);
			this.OnTabGroupInsertNotInitializing(tabGroup2);
		}
	}
        
	protected override void OnClearComplete()
	{
		// The inner list is already empty here, so the groups are found through their elements in
		// the group area.
		foreach (C1.Win.Ribbon.XRibbonContextualTabGroup xTabGroup in this.GroupElements)
		{
			ContextualTabGroup tabGroup = (ContextualTabGroup)xTabGroup.RibbonItem;

			if (!this.HoldQatItems)
			{
				RibbonHelpers.RemoveFromQat(this.Ribbon.Qat, tabGroup);
			}
			xTabGroup.RibbonItem.SetOwner(null, null);

			foreach (RibbonTabItem tab in tabGroup.Tabs)
			{
				tab.XRibbonTab.Checked = false;
			}
		}

		this.GroupElements.Clear();
		// Entry 0 is saved and added back, so the clear drops only the groups' top lines from the
		// frame's children.
		C1.Framework.Element groupWrapper = this.TabElements[0];
		this.TabElements.Clear();
		this.TabElements.Add(groupWrapper);

		if (!this.Ribbon.Initializing)
		{
			((IProductRegistration)this.Ribbon).KeyTips.ResetKeyTips();
			this.Ribbon.UpdateState(false, true);
		}
	}

	#endregion Overrides

	#region Helpers

	/// <summary>
	/// Sites an unsited group in the ribbon's container under a unique name built from its ID. With
	/// no container, nothing is done.
	/// </summary>
	private void OnTabGroupInsertNotInitializing(ContextualTabGroup tabGroup)
	{
		if (tabGroup.Site == null && !this.Ribbon.Initializing)
		{
			IContainer container = this.Ribbon.Container;

			if (container != null)
			{
				container.Add(tabGroup, DisplayHelpers.MakeUniqueName(container, tabGroup.ID));
			}
		}
	}

	#endregion Helpers
}
