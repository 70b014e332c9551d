using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using C1.Framework;
using C1.Util.Licensing;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

/// <summary>
/// The backstage view of a ribbon (RibbonControl2.BackstageView): a full-size drop-down that takes the place of the
/// application menu button, with a left pane and a left bottom pane of items. Its element is the application button
/// drop-down (AppButtonDropDown) with the backstage pane. The other version of this class is C1/Win/Ribbon/C1BackstageView.cs.
/// </summary>
public class BackstageViewHost : DropDownBase, ISupportDeserialization
{
	private RibbonControl2 _owner;
	private string _keyTip = string.Empty;

	public BackstageViewHost()
	{
		ProviderInfo4.RequestLicense(typeof(BackstageViewHost), this);
	}

	internal override void InitializeItem()
	{
		XRibbonElement = new AppButtonDropDown(this);
		BackButton = new BackButtonSettings(this);
	}

	internal override void InitializeDefaults()
	{
		base.InitializeDefaults();
		// The left bottom pane is the ExtraItems list, which is how GetItems, IsValidItem and the editor captions tell it
		// apart from the left pane.
		LeftBottomPaneItems = new RibbonItemCollection2(this, ItemListType.ExtraItems);
	}

	internal override void ReleaseResources()
	{
		LeftBottomPaneItems.ClearAndDisposeItemsDirect();
		base.ReleaseResources();
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
	{
		foreach (RibbonItem2 item in LeftBottomPaneItems)
			item.ClearCollectionsOnDesignSurface(cd);
		base.ClearCollectionsOnDesignSurface(cd);
		PropertyDescriptor pd = TypeDescriptor.GetProperties(this).Find("LeftBottomPaneItems", false);
		cd.Changing(this, pd);
		LeftBottomPaneItems.ClearAndDisposeItemsDirect();
		cd.Changed(this, pd);
	}

	internal override RibbonItemTypeCode GetTypeCode()
	{
		return RibbonItemTypeCode.BackstageView;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override RibbonItemCollectionBase GetItems(ItemListType listType)
	{
		switch (listType)
		{
			case ItemListType.Items:
				return Items;
			case ItemListType.ExtraItems:
				return LeftBottomPaneItems;
		}
		return null;
	}

	internal override Type[] GetEditorNewItemTypes(ItemListType listType)
	{
		// Both panes take the same item types, the ones IsValidItem accepts.
		if (listType == ItemListType.Items || listType == ItemListType.ExtraItems)
			return new Type[] { typeof(ButtonControl), typeof(ColorGroupLabel), typeof(Separator2), typeof(BackstageViewTab) };
		return null;
	}

	internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
	{
		if (listType != ItemListType.Items && listType != ItemListType.ExtraItems)
			return false;
		RibbonItemTypeCode t = item.TypeCode;
		return t == RibbonItemTypeCode.Button || t == RibbonItemTypeCode.Label || t == RibbonItemTypeCode.Separator
			|| t == RibbonItemTypeCode.BackstageViewTab;
	}

	internal override string GetEditorCaption(ItemListType listType)
	{
		switch (listType)
		{
			case ItemListType.Items:
				return Strings.MiscStrings.BackstageViewLeftCE;
			case ItemListType.ExtraItems:
				return Strings.MiscStrings.BackstageViewLeftBottomCE;
		}
		return null;
	}

	internal override string GetTextLabel()
	{
		return Text;
	}

	#region ISupportDeserialization

	void ISupportDeserialization.RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs e)
	{
	}

	void ISupportDeserialization.RaiseItemDeserialized(ItemDeserializedEventArgs e)
	{
		OnItemDeserialized(e);
	}

	void ISupportDeserialization.RaiseGroupDeserialized(GroupDeserializedEventArgs e)
	{
	}

	void ISupportDeserialization.RaiseTabDeserialized(TabDeserializedEventArgs e)
	{
	}

	void ISupportDeserialization.RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
	{
	}

	#endregion

	#region Events

	/// <summary>
	/// Occurs when an item of the backstage view has been loaded from XML.
	/// </summary>
	public event EventHandler<ItemDeserializedEventArgs> ItemDeserialized;

	protected virtual void OnItemDeserialized(ItemDeserializedEventArgs e)
	{
		ItemDeserialized?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs when the backstage view is about to close; a handler can cancel the closing.
	/// </summary>
	public event EventHandler<CancelEventArgs> DropDownClosing;

	protected virtual void OnDropDownClosing(CancelEventArgs e)
	{
		DropDownClosing?.Invoke(this, e);
	}

	/// <summary>
	/// Called by the backstage's drop-down form when it is closing.
	/// </summary>
	internal void OnCloseUp(CancelEventArgs e)
	{
		OnDropDownClosing(e);
	}

	#endregion

	#region Serialization

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		Name = XmlUtil.Read(node, "id", string.Empty);
		ReadXmlAttributes(node);
		Text = XmlUtil.Read(node, "text", string.Empty);
		KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
		LeftWidth = XmlUtil.Read(node, "leftWidth", 150);
		LoadPane(Items, node.SelectSingleNode("leftPane"), rc);
		LoadPane(LeftBottomPaneItems, node.SelectSingleNode("leftBottomPaneItems"), rc);
	}

	private static void LoadPane(RibbonItemCollection2 items, XmlNode paneNode, ISupportDeserialization rc)
	{
		items.ClearAndDisposeItems();
		if (paneNode == null)
			return;
		foreach (XmlNode child in paneNode.ChildNodes)
		{
			if (child.NodeType != XmlNodeType.Element)
				continue;
			RibbonItem2 item = RibbonItem2.Create(child, rc);
			// The item is added before it loads, so it loads with its owner in place.
			items.Add(item);
			item.Load(child, rc);
			rc?.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(XmlWriter writer)
	{
		writer.WriteStartElement("backstageView");
		XmlUtil.Write(writer, "id", Name, string.Empty);
		WriteXmlAttributes(writer);
		XmlUtil.Write(writer, "text", Text, string.Empty);
		XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
		XmlUtil.Write(writer, "leftWidth", LeftWidth, 150);
		SavePane(writer, "leftPane", Items);
		SavePane(writer, "leftBottomPaneItems", LeftBottomPaneItems);
		writer.WriteEndElement();
	}

	private static void SavePane(XmlWriter writer, string name, RibbonItemCollection2 items)
	{
		if (items.Count == 0)
			return;
		writer.WriteStartElement(name);
		foreach (RibbonItem2 item in items)
			item.Save(writer);
		writer.WriteEndElement();
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the ribbon whose application menu button the backstage view replaces.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonControl2 Owner
	{
		get { return _owner; }
		set
		{
			if (_owner == value)
				return;
			// The ribbon's BackstageView setter calls back here; the field is set first so that the calls end.
			RibbonControl2 previous = _owner;
			_owner = value;
			if (previous != null && previous.BackstageView == this)
				previous.BackstageView = null;
			if (value != null)
				value.BackstageView = this;
		}
	}

	/// <summary>
	/// The element that stands in the ribbon's application menu panel.
	/// </summary>
	internal XRibbonDropDownBase DropDown
	{
		get { return DropDownElement; }
	}

	/// <summary>
	/// The pane that the backstage view shows.
	/// </summary>
	internal RibbonBackstagePane BackstagePane
	{
		get { return ((AppButtonDropDown)XRibbonElement).ItemPane; }
	}

	/// <summary>
	/// Gets the items of the left pane.
	/// </summary>
	[C1Category("Behavior")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public RibbonItemCollection2 LeftPaneItems
	{
		get { return Items; }
	}

	protected bool ShouldSerializeLeftPaneItems()
	{
		return Items.Count > 0;
	}

	/// <summary>
	/// Gets the items of the left bottom pane.
	/// </summary>
	[C1Category("Behavior")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public RibbonItemCollection2 LeftBottomPaneItems { get; private set; }

	protected bool ShouldSerializeLeftBottomPaneItems()
	{
		return LeftBottomPaneItems.Count > 0;
	}

	/// <summary>
	/// Gets or sets the width of the left pane; it is at least 100.
	/// </summary>
	[C1Category("Appearance")]
	[DefaultValue(150)]
	public int LeftWidth
	{
		get { return ((AppButtonDropDown)XRibbonElement).PaneWidth; }
		set { ((AppButtonDropDown)XRibbonElement).PaneWidth = Math.Max(100, value); }
	}

	/// <summary>
	/// Gets or sets the text of the backstage view button.
	/// </summary>
	[C1Category("Appearance")]
	[DefaultValue("")]
	[Localizable(true)]
	public string Text
	{
		get { return ((AppButtonDropDown)XRibbonElement).Text; }
		set { ((AppButtonDropDown)XRibbonElement).Text = value; }
	}

	/// <summary>
	/// Gets or sets the KeyTip of the backstage view button; it is kept in upper case.
	/// </summary>
	[C1Category("Behavior")]
	[DefaultValue("")]
	[Localizable(true)]
	public string KeyTip
	{
		get { return _keyTip; }
		set { _keyTip = value != null ? value.ToUpper(CultureInfo.CurrentCulture) : string.Empty; }
	}

	/// <summary>
	/// The settings of the backstage view's back button.
	/// </summary>
	[C1Category("Behavior")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public BackButtonSettings BackButton { get; private set; }

	#endregion
}
