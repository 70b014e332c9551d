/*
 * Implements the Quick Access Toolbar element, which keeps five lists. Items and MenuItems are the
 * visible toolbar and menu lists, ItemLinks and HotItemLinks are link collections the designer
 * serializes instead, and the custom menu buttons are persisted to XML. RebuildItemLists sorts the
 * link collections by the low and high 16 bits of each entry's Index, copies them into the two
 * item lists, zeroes the indices and raises a Reset ItemsChanged. ToolTip, MenuVisible, Visible
 * and Enabled cache their values in fields and push them to the ribbon only once its root exists;
 * ReapplyState reruns those setters. Load and Save read and write a qat XML element with a nested
 * customMenuButtons list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using C1.Win.Ribbon.Localization;
using System.Drawing.Design;
using System.Xml;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Localization;
using C1.Win.Ribbon;
using C1.Win.Accessibility;

public class RibbonQat2 : RibbonElementBase
{
	/// <summary>
	/// Backs MenuItems and the ExtraItems list type; RebuildItemLists fills it from _hotLinks.
	/// </summary>
	private RibbonItemList extraItems;
	/// <summary>
	/// Backs CustomMenuButtons, the RightPaneItems list, which accepts only buttons and is the one
	/// collection Load and Save persist as child elements.
	/// </summary>
	private QatCustomButtonCollection _additionalItems;
	/// <summary>
	/// Designer-serialized link collections; _links feeds Items and _hotLinks feeds MenuItems,
	/// ordered by the low and high 16 bits of each Index respectively.
	/// </summary>
	private RibbonItemCollection3 _links;
	private RibbonItemCollection3 _hotLinks;
	/// <summary>
	/// Set to true when UpdateQatItemsVisibility collapses the toolbar to zero width; read through
	/// IsCollapsed.
	/// </summary>
	private bool _hidden;
	/// <summary>
	/// This and the next three fields keep the last assigned values even before the ribbon root
	/// exists, so ReapplyState can push them later.
	/// </summary>
	private string _toolTip = Strings.RibbonCustomization.CustomizeQat;
	private bool _menuVisible = true;
	private bool _visible = true;
	private bool _enabled = true;

	#region resetable property (M0050276)
	/// <summary>
	/// Gets or sets whether the 'Show Below the Ribbon' QAT menu item is visible.
	/// </summary>
	[
	C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.ShowBelowItem", "Gets or sets whether the 'Show Below the Ribbon' QAT menu item is visible."),
	DefaultValue(true)
	]
	public bool ShowBelowItem { get; set; } = true;

	/// <summary>
	/// Gets or sets whether the 'Minimize the Ribbon' QAT menu item is visible.
	/// </summary>
	[
	C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.ShowMinimizeItem", "Gets or sets whether the 'Minimize the Ribbon' QAT menu item is visible."),
	DefaultValue(true)
	]
	public bool ShowMinimizeItem { get; set; } = true;
	#endregion

	public RibbonQat2()
	{
	}

	#region initialization
	internal override void CreateRibbonElement()
	{
		// XQatElement casts XRibbonElement back to this XRibbonQat, so the element must exist
		// before BelowRibbon or UpdateQatItemsVisibility run.
		this.XRibbonElement = new XRibbonQat(this);
	}

	internal override void CreateCollections()
	{
		// itemList is the inherited list field; it is given a RibbonItemList here because Items
		// and ClearCollections cast it to that type.
		this._links = new RibbonItemCollection3(this, ItemListType.Items);
		this._hotLinks = new RibbonItemCollection3(this, ItemListType.ExtraItems);
		this.itemList = new RibbonItemList(this, ItemListType.Items);
		this.extraItems = new RibbonItemList(this, ItemListType.ExtraItems);
		this._additionalItems = new QatCustomButtonCollection(this);
	}

	internal override void ClearCollections()
	{
        // The two item lists are emptied through GetInnerList, and the custom buttons are disposed
        // as they are removed.
        this._links.ClearItems();
        this._hotLinks.ClearItems();
        ((RibbonItemList)this.itemList).GetInnerList().Clear();
        this.extraItems.GetInnerList().Clear();
        this._additionalItems.ClearAndDisposeItemsDirect();
	}
	#endregion

	#region method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
	{
		// Wraps the clear in Changing and Changed calls naming the CustomMenuButtons property so
		// the designer records the change.
		PropertyDescriptor pd = TypeDescriptor.GetProperties(this).Find("CustomMenuButtons", false);
		cd.Changing(this, pd);
		this._additionalItems.ClearAndDisposeItemsDirect();
		cd.Changed(this, pd);
	}

	internal override void OnItemDetached(RibbonItem2 item)
	{
	}

	internal override string GetEditorCaption(ItemListType itemListType)
	{
		// Only the right pane list gets a QAT-specific editor caption; other lists fall back to
		// the base caption.
		if(itemListType == ItemListType.RightPaneItems)
			return DesignStrings.MiscStrings.QatMenuCustomButtonsCE;
		return base.GetEditorCaption(itemListType);
	}

	internal override RibbonItemTypeCode GetItemTypeCode()
	{
		return RibbonItemTypeCode.Qat;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override RibbonItemCollectionBase GetItems(ItemListType listType)
	{
		// Maps Items, ExtraItems and RightPaneItems to their collections; any other list type
		// yields null.
		switch (listType)
		{
			case ItemListType.Items:
				return this.itemList;
            case ItemListType.ExtraItems:
                return this.extraItems;
            case ItemListType.RightPaneItems:
                return this._additionalItems;
		}
		return null;
	}

	internal override Type[] GetEditorNewItemTypes(ItemListType itemListType)
	{
		if (itemListType == ItemListType.Items)
		{
			return new Type[] { typeof(ButtonControl), typeof(CheckBoxItem), typeof(RadioButton2), typeof(RibbonColorPicker2), 
				typeof(ComboBoxCore), typeof(DatePickerItem), typeof(FontComboBox2), typeof(RibbonGallery2), typeof(RibbonMenuItem), 
				typeof(RibbonNumericBoxItem), typeof(Separator2), typeof(SplitButton2), typeof(RibbonTimePicker),
				typeof(RibbonToggleButton2) };
		}
        else if (itemListType == ItemListType.ExtraItems)
        {
            // Menu items may use every Items type except Separator2, and the right pane offers
            // only ButtonControl.
            return new Type[] { typeof(ButtonControl), typeof(CheckBoxItem), typeof(RadioButton2), typeof(RibbonColorPicker2), typeof(ComboBoxCore), typeof(DatePickerItem), 
				typeof(FontComboBox2), typeof(RibbonGallery2), typeof(RibbonMenuItem), typeof(RibbonNumericBoxItem), typeof(SplitButton2), typeof(RibbonTimePicker), 
				typeof(RibbonToggleButton2) };
        }
        else if (itemListType == ItemListType.RightPaneItems)
		{
			return new Type[] { typeof(ButtonControl) };
		}
		return null;
	}

	internal override bool IsValidItem(IRibbonItem item, ItemListType itemListType)
	{
		// Broader than what the editor offers: QatGroupButton and Group entries are also accepted,
		// while a Separator is valid only in Items, not in ExtraItems.
		if (itemListType == ItemListType.RightPaneItems && item.TypeCode == RibbonItemTypeCode.Button)
			return true;
		if (itemListType == ItemListType.Items || itemListType == ItemListType.ExtraItems)
		{
            RibbonItemTypeCode typeCode = item.TypeCode;
            if (typeCode == RibbonItemTypeCode.Button || typeCode == RibbonItemTypeCode.CheckBox || typeCode == RibbonItemTypeCode.ColorPicker || typeCode == RibbonItemTypeCode.ComboBox || typeCode == RibbonItemTypeCode.DatePicker || typeCode == RibbonItemTypeCode.FontComboBox || typeCode == RibbonItemTypeCode.Gallery || typeCode == RibbonItemTypeCode.Menu || typeCode == RibbonItemTypeCode.NumericBox || typeCode == RibbonItemTypeCode.QatGroupButton || typeCode == RibbonItemTypeCode.RadioButton || (typeCode == RibbonItemTypeCode.Separator && itemListType == ItemListType.Items) || typeCode == RibbonItemTypeCode.SplitButton || typeCode == RibbonItemTypeCode.TimePicker || typeCode == RibbonItemTypeCode.ToggleButton || typeCode == RibbonItemTypeCode.Group)
				return true;
		}
		return false;
	}
	#endregion

	#region Serialization
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		// Each value goes through its property setter, so ToolTip, the visibility flags and
		// BelowRibbon apply their side effects; fallbacks match the defaults Save passes.
		Name = XmlUtil.Read(node, "id", string.Empty);
		ToolTip = XmlUtil.Read(node, "toolTip", Strings.RibbonCustomization.CustomizeQat);
		MenuVisible = XmlUtil.Read(node, "menuVisible", true);
		Visible = XmlUtil.Read(node, "visible", true);
		Enabled = XmlUtil.Read(node, "enabled", true);
		BelowRibbon = XmlUtil.Read(node, "belowRibbon", false);//M0050276
		ShowBelowItem = XmlUtil.Read(node, "showBelowItem", true);
		ShowMinimizeItem = XmlUtil.Read(node, "showMinimizeItem", true);

		// 'CustomMenuButtons' collection
		this._additionalItems.ClearAndDisposeItems();
		// Without a customMenuButtons element the collection stays empty after the clear above.
		XmlNode childrenNode = node.SelectSingleNode("customMenuButtons");
		if (childrenNode != null)
		{
		    foreach (XmlNode child in childrenNode.ChildNodes)
		    {
		        // Text, whitespace and comment nodes are skipped; only elements become items.
		        if (child.NodeType != XmlNodeType.Element)
		            continue;
		        // Each item is created from its element and added to the collection before its own
		        // Load runs, then reported through RaiseItemDeserialized once loaded.
		        RibbonItem2 item = RibbonItem2.Create(child, rc);
		        this._additionalItems.Add(item);
		        item.Load(child, rc);
		        rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
		    }
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(XmlWriter writer)
	{
		writer.WriteStartElement("qat");
		XmlUtil.Write(writer, "id", Name, string.Empty);
		// The tooltip is written only when it differs from both the resolved and the built-in
		// default text; see ShouldSerializeToolTip.
		if (this.ShouldSerializeToolTip())
			writer.WriteAttributeString("toolTip", ToolTip);
		XmlUtil.Write(writer, "menuVisible", MenuVisible, true);
		XmlUtil.Write(writer, "visible", Visible, true);
		XmlUtil.Write(writer, "enabled", Enabled, true);
		XmlUtil.Write(writer, "belowRibbon", BelowRibbon, false);//M0050276
		XmlUtil.Write(writer, "showBelowItem", this.ShowBelowItem, true);
		XmlUtil.Write(writer, "showMinimizeItem", this.ShowMinimizeItem, true);
	
		// 'CustomMenuButtons' collection
		if (this.CustomMenuButtons.Count > 0)
		{
			// The child element is emitted only for a non-empty collection, which Load handles by
			// tolerating a missing node.
			writer.WriteStartElement("customMenuButtons");
		    foreach (RibbonItem2 control in CustomMenuButtons)
		    {
		        control.Save(writer);
		    }
		    writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
	#endregion

	#region private method
	internal void RebuildItemLists()
	{
		// Each Index packs two sort keys: the low 16 bits order the toolbar and the high 16 bits
		// order the menu. An Index of 0x00020005 sorts with key 5 among the toolbar links and key
		// 2 among the menu links.
		this._links.Sort(new LowWordComparer());
		this._hotLinks.Sort(new HighWordComparer());

		// SkipQatSync is set on Items only while the copied links are added, and reset straight
		// after; MenuItems gets the same treatment below.
		this.Items.SkipQatSync = true;
		foreach (Component component in this._links)
		{
			RibbonItem2 item = component as RibbonItem2;
			if (item != null)
			{
				this.itemList.Add(item);
				// Once the entry is placed, its packed key is reset to 0.
				item.SharedItem.Index = 0;
			}
			else
			{
				// Any entry that is not a RibbonItem2 is taken as a RibbonGroup2, whose key lives
				// in State.Index.
				RibbonGroup2 group = component as RibbonGroup2;
				((RibbonItemList)this.itemList).Add(group);
				group.State.Index = 0;
			}
		}
		this.Items.SkipQatSync = false;

		this.MenuItems.SkipQatSync = true;
		foreach (Component component in this._hotLinks)
		{
			RibbonItem2 item = component as RibbonItem2;
			if (item != null)
			{
				this.extraItems.Add(item);
				item.SharedItem.Index = 0;
			}
			else
			{
				RibbonGroup2 group = component as RibbonGroup2;
				this.extraItems.Add(group);
				group.State.Index = 0;
			}
		}
		this.MenuItems.SkipQatSync = false;
		// One Reset notification with a null item reports the whole rebuild.
		this.RaiseItemsChanged(new QatItemsChangedEventArgs(QatItemAction.Reset, null));
	}

	#endregion

	#region properties
	/// <summary>
	/// Gets the collection of items in the QAT.
	/// </summary>
	[
	C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.Items", "Gets the collection of items in the QAT."),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	Editor("C1.Win.Ribbon.Design.QatItemsEditor", typeof(UITypeEditor))
	]
	public RibbonItemList Items
	{
		// Hidden from designer serialization; the designer persists ItemLinks instead, which
		// RebuildItemLists turns back into this list.
		get { return (RibbonItemList)this.itemList; }
	}

	/// <summary>
	/// Follows the ShouldSerialize naming pattern used by the property grid: the list counts as
	/// changed only when it is non-empty.
	/// </summary>
	protected bool ShouldSerializeItems()
	{
		return this.itemList.Count > 0;
	}

	/// <summary>
	/// Gets the collection of items in the QAT menu.
	/// </summary>
	[
	C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.MenuItems", "Gets the collection of items in the QAT menu."),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	Editor("C1.Win.Ribbon.Design.QatMenuItemsEditor", typeof(UITypeEditor)),
	]
	public RibbonItemList MenuItems
	{
		get { return this.extraItems; }
	}

	protected bool ShouldSerializeMenuItems()
	{
		return this.extraItems.Count > 0;
	}
    

	/// <summary>
	/// The collection of custom buttons in the QAT menu.
	/// </summary>
	[
	C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.CustomMenuButtons", "The collection of custom buttons in the QAT menu."),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
	]
	public QatCustomButtonCollection CustomMenuButtons
	{
		// Unlike Items and MenuItems, these buttons are serialized by content and are also written
		// by Save.
		get { return this._additionalItems; }
	}

	protected bool ShouldSerializeCustomMenuButtons()
	{
		return this._additionalItems.Count > 0;
	}

	/// <summary>
	/// Gets the QAT item links collection.
	/// </summary>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), EditorBrowsable(EditorBrowsableState.Never)]
	public RibbonItemCollection3 ItemLinks
	{
		get { return this._links; }
	}

	/// <summary>
	/// Gets the QAT 'Hot' item links collection.
	/// </summary>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), EditorBrowsable(EditorBrowsableState.Never)]
	public RibbonItemCollection3 HotItemLinks
	{
		get { return this._hotLinks; }
	}

	/// <summary>
	/// Specifies whether the Quick Access Toolbar (QAT) will appear below the Ribbon.
	/// </summary>
	[C1.Win.Ribbon.Localization.C1Category("Appearance"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.BelowRibbon", "Specifies whether the Quick Access Toolbar (QAT) will appear below the Ribbon."),
	DefaultValue(false)]
	public bool BelowRibbon
	{
		// The position lives on the element; setting it refreshes the ribbon glyphs unless updates
		// are suppressed, and does not itself raise PositionChanged.
		get { return this.XQatElement.IsBottomQat; }
		set
		{
			this.XQatElement.SetBottomQat(value);
			if (!this.IsUpdateSuppressed)
				Ribbon.ResetGlyphs();
		}
	}

	/// <summary>
	/// Gets or sets the ToolTip string for the 'Customize QAT' drop-down button.
	/// </summary>
	[
	C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.ToolTip", "Gets or sets the ToolTip string for the 'Customize QAT' drop-down button."),
	Localizable(true)
	]
	public override string ToolTip
	{
		get { return this._toolTip; }
		set
		{
			// Null is stored as an empty string, and the text reaches the root's accessible
			// children only when the ribbon root exists.
			if (value == null)
				value = string.Empty;
			this._toolTip = value;
			RibbonControl2 rib = Ribbon;
			if (rib != null && rib.IsRootCreated())
				rib.RootElement.AccessibleChildren.ToolTip = value;
		}
	}
	protected bool ShouldSerializeToolTip()
	{
		// Compares twice: first against the default as currently resolved, then, if different,
		// against the text read with SkipUserResources on. The try/finally always switches that
		// flag back off, and a tooltip matching either default is not serialized.
		string d = Strings.RibbonCustomization.CustomizeQat;
		if (d != this.ToolTip)
		{
			StringsManager.SkipUserResources = true;
			try
			{
				d = Strings.RibbonCustomization.CustomizeQat;
			}
			finally
			{
				StringsManager.SkipUserResources = false;
			}
			if (d != this.ToolTip)
				return true;
		}
		return false;
	}
	protected void ResetToolTip()
	{
		// Resets to the default text as resolved at call time.
		this.ToolTip = Strings.RibbonCustomization.CustomizeQat;
	}

	/// <summary>
	/// Gets or sets whether the 'Customize QAT' drop-down button is visible.
	/// </summary>
	[
	C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.MenuVisible", "Gets or sets whether the 'Customize QAT' drop-down button is visible."),
	DefaultValue(true)
	]
	public bool MenuVisible
	{
		get { return this._menuVisible; }
		set
		{
			// The field keeps the value; it drives the root's IsAppMenuBarVisible only once the
			// root exists.
			this._menuVisible = value;
			RibbonControl2 rib = Ribbon;
			if (rib != null && rib.IsRootCreated())
				rib.RootElement.IsAppMenuBarVisible = value;
		}
	}

	/// <summary>
	/// Gets or sets whether RibbonQat is visible.
	/// </summary>
	[
	C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.Visible", "Gets or sets whether RibbonQat is visible.")
	]
	public override bool Visible
	{
		get { return this._visible; }
		set
		{
			// Visible and Enabled cache their value and forward it to the shared item's IsVisible
			// or IsEnabled only when the ribbon root exists.
			this._visible = value;
			RibbonControl2 rib = Ribbon;
			if (rib != null && rib.IsRootCreated())
				this.SharedItem.IsVisible = value;
		}
	}

	/// <summary>
	/// Gets or sets whether RibbonQat is enabled.
	/// </summary>
	[
	C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonQat.Enabled", "Gets or sets whether RibbonQat is enabled.")
	]
	public override bool Enabled
	{
		get { return this._enabled; }
		set
		{
			this._enabled = value;
			RibbonControl2 rib = Ribbon;
			if (rib != null && rib.IsRootCreated())
				this.SharedItem.IsEnabled = value;
		}
	}
	#endregion

	#region event
	/// <summary>occurs whenever <see cref="RibbonGroup2"/> or <see cref="RibbonItem2"/> is added to <see cref="RibbonQat2.Items"/>.</summary>
	[C1.Win.Ribbon.Localization.C1Category("Items"), C1.Win.Ribbon.Localization.C1Description("RibbonQat.ItemsChanged", "Occurs whenever a RibbonItem or RibbonGroup is added or removed to/from the Items collection.")]
	public event EventHandler<QatItemsChangedEventArgs> ItemsChanged;

	/// <summary>Fires the <see cref="ItemsChanged"/> event.</summary>
	/// <param name="e">EventArgs describing the event arguments passed to the <see cref="ItemsChanged"/> event.</param>
	protected virtual void OnItemsChanged(QatItemsChangedEventArgs e)
	{
		ItemsChanged?.Invoke(this, e);
	}

	/// <summary>occurs whenever <see cref="RibbonQat2.BelowRibbon"/> property is changed.</summary>
	[C1.Win.Ribbon.Localization.C1Category("PropertyChanged", "Property Changed"), C1.Win.Ribbon.Localization.C1Description("RibbonQat.PositionChanged", "Occurs whenever the BelowRibbon property is changed.")]
	public event EventHandler PositionChanged;
	
	/// <summary>Fires the <see cref="PositionChanged"/> event.</summary>
	/// <param name="e">EventArgs describing the event arguments passed to the <see cref="PositionChanged"/> event.</param>
	protected virtual void OnPositionChanged(EventArgs e)
	{
		PositionChanged?.Invoke(this, e);
	}

	#region private method
	internal void RaiseItemsChanged(QatItemsChangedEventArgs e)
	{
		// A disposed QAT raises neither the ItemsChanged event nor the ribbon notification;
		// RaisePositionChanged follows the same rule.
		if (!IsDisposed)
		{
			OnItemsChanged(e);
			NotifyRibbonEvent(RibbonEventType.QatItemsChanged);
		}
	}
	internal void RaisePositionChanged()
	{
		if (!IsDisposed)
		{
			OnPositionChanged(EventArgs.Empty);
			NotifyRibbonEvent(RibbonEventType.QatPositionChanged);
		}
	}
	#endregion
	#endregion

    internal XRibbonQat XQatElement
	{
		get { return (XRibbonQat)this.XRibbonElement; }
	}

	internal bool IsCollapsed
	{
		get { return _hidden; }
	}

	internal void ReapplyState()
	{
		// Assigning each cached field to its own property reruns the setter, pushing values that
		// were stored while the ribbon root was absent.
		ToolTip = this._toolTip;
		MenuVisible = this._menuVisible;
		Visible = this._visible;
		Enabled = this._enabled;
	}

	#region public method
	/// <summary>
	/// Updates the visibility of the items in this QAT.
	/// </summary>
	/// <param name="forced">
	/// When <b>true</b>, the visibility is updated regardless if the visibility state has
	/// changed, otherwise, the visibility is only updated if it has changed.
	/// </param>
	/// <returns>Whether the visibility was updated.</returns>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool UpdateQatItemsVisibility(bool forced)
	{
		// Returns true only when it changed the toolbar width; without a created ribbon root it
		// does nothing and returns false.
		bool needUpate = false;
		RibbonControl2 rib = Ribbon;
		if (rib != null && rib.IsRootCreated())
		{
			bool toShow = false;
			// One visible item is enough: the loop stops at the first Items entry whose Visible is
			// true.
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].Visible == true)
				{
					toShow = true;
					break;
				}
			}
			// Acts when forced or when the wanted state disagrees with _hidden, that is when
			// toShow equals _hidden. For example, with no visible items and _hidden false, the
			// width becomes 0 and _hidden becomes true.
			if (forced || ((toShow == true && _hidden == true) || (toShow == false && _hidden == false)))
			{
				if (toShow == true)
				{
					XQatElement.Width = -1;
					_hidden = false;
				}
				else
				{
					XQatElement.Width = 0;
					_hidden = true;
				}
				needUpate = true;
			}
		}
		return needUpate;
	}
	#endregion

	#region accessibility
	internal override IEnumerable<UiaItem> UiaItems
	{
		get
		{
			// The accessibility children are the UI Automation items for Items plus one toggle
			// button for the customize menu, bound to the root's accessible children.
			List<UiaItem> childs = UiaRibbonProvider.GetItems(this.AccessibilityItem, this.Items, null);
            childs.Add(new C1.Win.Accessibility.Items.UiaToggleButton((C1.Win.Accessibility.UiaItemContainer)this.AccessibilityItem, this.Ribbon.RootElement.AccessibleChildren, this.Ribbon.RootElement.AccessibleChildren, "Customize Qat", (Control)null));
            return childs;
		}
	}
	#endregion

	/// <summary>
	/// Orders link entries by the toolbar key in the low 16 bits of their Index; RebuildItemLists
	/// uses it for _links.
	/// </summary>
	internal class LowWordComparer : IComparer
	{
		internal LowWordComparer()
		{
		}
		public int Compare(object a, object b)
		{
			// Groups carry their sort key in State.Index, items in SharedItem.Index.
			int left = a is RibbonGroup2 ? ((RibbonGroup2)a).State.Index : ((RibbonItem2)a).SharedItem.Index;
			int right = b is RibbonGroup2 ? ((RibbonGroup2)b).State.Index : ((RibbonItem2)b).SharedItem.Index;
			// Masking to 16 bits keeps both operands in 0..65535, so the difference cannot
			// overflow; 0x00020005 against 0x00010003 compares as 5 - 3 = 2.
			return (left & 0xFFFF) - (right & 0xFFFF);
		}
	}

	/// <summary>
	/// Orders link entries by the menu key in the high 16 bits of their Index; RebuildItemLists
	/// uses it for _hotLinks.
	/// </summary>
	internal class HighWordComparer : IComparer
	{
		internal HighWordComparer()
		{
		}
		public int Compare(object a, object b)
		{
			int left = a is RibbonGroup2 ? ((RibbonGroup2)a).State.Index : ((RibbonItem2)a).SharedItem.Index;
			int right = b is RibbonGroup2 ? ((RibbonGroup2)b).State.Index : ((RibbonItem2)b).SharedItem.Index;
			// The arithmetic shift keeps the sign, so a negative Index yields a negative menu key
			// that sorts first; 0x00020005 against 0x00010003 gives 2 - 1 = 1.
			return (left >> 16) - (right >> 16);
		}
	}
}
