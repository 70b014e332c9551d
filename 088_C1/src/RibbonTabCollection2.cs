/*
 * Holds the RibbonTabItem list of either the ribbon control itself or a contextual tab group, and
 * keeps the owner's tab elements in the same order as the list. Each insert, replace, remove or
 * clear sets or resets the tab's owner and puts its XRibbonTab into or out of the element list at
 * the matching index. Outside initialization it also resets key tips and refreshes the ribbon's
 * state. HoldQatItems decides whether departing tabs are taken off the Quick Access Toolbar. Newly
 * added tabs that have no site are registered in the ribbon's container.
 */
using System;
using System.Collections;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System.ComponentModel;

[Editor("C1.Win.Ribbon.Design.RibbonTabCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
[ListBindable(false)]
public class RibbonTabCollection2 : CollectionBase
{
	private IRibbonItem m_owner;
	private bool m_isContainerOwner;

	internal RibbonTabCollection2(IRibbonItem owner)
	{
		this.m_owner = owner;
		this.m_isContainerOwner = owner is RibbonControl2;
	}

	[
	Browsable(false), 
	EditorBrowsable(EditorBrowsableState.Never),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
	]
	public RibbonControl2 Ribbon
	{
		get { return (RibbonControl2)this.m_owner.RibbonControl; }
	}

	/// <summary>
	/// Casts the owner directly, so reading this when the owner is not a ContextualTabGroup throws
	/// InvalidCastException.
	/// </summary>
	internal ContextualTabGroup OwnerTabGroup
	{
		get { return (ContextualTabGroup)this.m_owner; }
	}

	internal C1.Framework.ElementList ChildElements
	{
		get
		{
			// The ribbon's tab panel holds top-level tabs, and a contextual group's top line holds
			// that group's tabs. An owner of neither kind gives null.
			if (this.m_isContainerOwner)
			{
				return this.Ribbon.FrameElement.TabPanel.Children;
			}
			else if(this.m_owner is ContextualTabGroup)
			{
				return this.OwnerTabGroup.XTabGroup.TopLine.Children;
			}
			else
			{
				return null;
			}
		}
	}

	[
	Browsable(false),
	EditorBrowsable(EditorBrowsableState.Never),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
	]
	public bool HoldQatItems { get; set; }

	internal void SetRibbonControl(IRibbonControl ribbonControl)
	{
		ArrayList innerList = this.InnerList;

		for (int i = 0; i < innerList.Count; i++)
		{
			((IRibbonItem)innerList[i]).RibbonControl = ribbonControl;
		}
	}

	internal void UpdateVisibility()
	{
		ArrayList innerList = this.InnerList;

		for (int i = 0; i < innerList.Count; i++)
		{
			((IRibbonItem)innerList[i]).OnParentVisibleUpdated();
		}       
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public ArrayList GetInnerList()
	{
		return this.InnerList;
	}

	public new RibbonTabItem this[int index]
	{
		get
		{
			return (RibbonTabItem)this.List[index];
		}
		set
		{
			this.List[index] = value;
		}
	}

	/// <summary>
	/// A name that matches no tab gives index -1, which the list indexer rejects with
	/// ArgumentOutOfRangeException.
	/// </summary>
	public RibbonTabItem this[string name]
	{
		get
		{
			return (RibbonTabItem)this.List[this.IndexOf(name)];
		}
	}

	public bool Contains(string name)
	{
		return (this.IndexOf(name) > -1);
	}

	/// <summary>
	/// Scans in order and returns the first tab whose Name equals the argument. Returns -1 when
	/// none matches or the collection is empty.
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

	public int Add(RibbonTabItem tab)
	{
		return this.List.Add(tab);
	}

	public RibbonTabItem Add(string text)
	{
		RibbonTabItem result = new RibbonTabItem(text);
		this.List.Add(result);
		return result;
	}

	public int IndexOf(RibbonTabItem tab)
	{
		return this.List.IndexOf(tab);
	}

	public void Insert(int index, RibbonTabItem tab)
	{
		this.List.Insert(index, tab);
	}

	public void Remove(RibbonTabItem tab)
	{
		this.List.Remove(tab);
	}

	public bool Contains(RibbonTabItem tab)
	{
		return this.List.Contains(tab);
	}

	public void ClearAndDisposeTabs()
	{
		if (this.Count > 0)
		{
			// The copy outlives Clear, which empties the inner list. Each tab is detached before
			// the collection is cleared and disposed only afterwards, once it is out of both the
			// list and the element tree.
			ArrayList saveList = (ArrayList)this.InnerList.Clone();

			for (int i = 0; i < saveList.Count; i++)
			{
				((RibbonTabItem)saveList[i]).ClearAndDetach();
			}

			this.Clear();

			for (int i = 0; i < saveList.Count; i++)
			{
				((RibbonTabItem)saveList[i]).Dispose();
			}
		}
	}

	#region Overrides

	protected override void OnValidate(Object value)
	{
		if (!(value is RibbonTabItem))
		{
			throw new ArgumentException(Strings.MiscStrings.TabNotDeriveFromRibbonTab, "tab");
		}
	}

	protected override void OnInsertComplete(int index, object value)
	{
		RibbonTabItem tab = (RibbonTabItem)value;

		((IRibbonItem)tab).SetOwner(this.m_owner, this);
		C1.Win.Ribbon.XRibbonTab xTab = tab.XRibbonTab;
		this.ChildElements.Insert(index, xTab);

		// Unless HoldQatItems is set, an inserted tab always starts unchecked.
		if (!this.HoldQatItems)
		{
			xTab.Checked = false;
		}

		if (!this.m_owner.Initializing)
		{
			RibbonControl2 ctl = this.Ribbon;
			((IProductRegistration)ctl).KeyTips.ResetKeyTips();
			ctl.UpdateState(true, true);

			this.OnTabInsertNotInitializing(tab);

			// A visible tab added to a visible owner while nothing is selected makes the ribbon
			// select its first visible tab. The group's visibility is read only when the owner is
			// not the ribbon, which is where the OwnerTabGroup cast holds.
			if (!this.HoldQatItems && tab.Visible && (this.m_isContainerOwner || this.OwnerTabGroup.Visible) && ctl.SelectedTab == null)
			{
				ctl.SelectFirstVisibleTab(null);
			}
		}
	}

	protected override void OnRemoveComplete(int index, object value)
	{
		RibbonTabItem tab = (RibbonTabItem)value;

		// Unless HoldQatItems is set or the owner is initializing, a departing tab is also taken
		// off the Quick Access Toolbar before its owner is cleared.
		if (!this.HoldQatItems && !this.m_owner.Initializing)
		{
			RibbonHelpers.RemoveFromQat(this.Ribbon.Qat, tab);
		}

		((IRibbonItem)tab).SetOwner(null, null);

		// Further clean-up.
		this.ChildElements.Remove(tab.XRibbonTab);

		if (!this.m_owner.Initializing)
		{
			((IProductRegistration)this.Ribbon).KeyTips.ResetKeyTips();
			// The first argument is true only when the last tab has gone. Removing one of three
			// tabs leaves Count at 2 and passes false.
			this.Ribbon.UpdateState((this.Count == 0), true);
		}
	}

	protected override void OnSetComplete(int index, object oldValue, object newValue)
	{
		RibbonTabItem tab1 = (RibbonTabItem)oldValue;

		if (!this.HoldQatItems && !this.m_owner.Initializing)
		{
			RibbonHelpers.RemoveFromQat(this.Ribbon.Qat, tab1);
		}

		((IRibbonItem)tab1).SetOwner(null, null);

		RibbonTabItem tab2 = (RibbonTabItem)newValue;

		((IRibbonItem)tab2).SetOwner(this.m_owner, this);
		C1.Win.Ribbon.XRibbonTab xTab = tab2.XRibbonTab;
		this.ChildElements[index] = xTab;

		if (!this.m_owner.Initializing)
		{
			RibbonControl2 ctl = this.Ribbon;
			((IProductRegistration)ctl).KeyTips.ResetKeyTips();
			ctl.UpdateState(true, true);

			this.OnTabInsertNotInitializing(tab2);
		}
	}
        
	protected override void OnClearComplete()
	{
		// CollectionBase has already emptied the inner list when this runs, so the tabs are
		// reached through the element list, by way of each element's RibbonItem.
		foreach (C1.Win.Ribbon.XRibbonTab xTab in this.ChildElements)
		{
			if (!this.HoldQatItems && !this.m_owner.Initializing)
			{
				RibbonHelpers.RemoveFromQat(this.Ribbon.Qat, (RibbonTabItem)xTab.RibbonItem);
			}
			xTab.RibbonItem.SetOwner(null, null);
		}

		this.ChildElements.Clear();

		if (!this.m_owner.Initializing)
		{
			((IProductRegistration)this.Ribbon).KeyTips.ResetKeyTips();
			this.Ribbon.UpdateState(true, true);
		}
	}

	#endregion Overrides

	#region Helpers

	/// <summary>
	/// Gives an unsited tab a place in the ribbon's container under a unique name built from its
	/// ID. Nothing happens when the ribbon has no container.
	/// </summary>
	private void OnTabInsertNotInitializing(RibbonTabItem tab)
	{
		if (tab.Site == null && !this.m_owner.Initializing)
		{
			IContainer container = this.Ribbon.Container;

			if (container != null)
			{
				container.Add(tab, DisplayHelpers.MakeUniqueName(container, tab.ID));
			}
		}
	}

	#endregion Helpers
}
