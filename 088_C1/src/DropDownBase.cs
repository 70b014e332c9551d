using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// Base of the ribbon items that open a drop-down (split button, menu, date picker, color picker): the item list shown in the
/// drop-down, its loading and saving, and the drop-down state of the item's element. The other version of this class is
/// C1/Win/Ribbon/RibbonDropDownBase.cs (left out with the first item model).
/// </summary>
public abstract class DropDownBase : ImageRibbonItem
{
	/// <summary>
	/// The items of the drop-down. A derived item may create its own list in InitializeItem; otherwise InitializeDefaults
	/// creates an Items list.
	/// </summary>
	internal RibbonItemCollectionBase itemList;

	protected DropDownBase()
		: this(null, null)
	{
	}

	protected DropDownBase(Image smallImage, Image largeImage)
		: base(smallImage, largeImage)
	{
	}

	internal override void InitializeEvents()
	{
		// The shared item keeps the drop-down's copies (ribbon, QAT) in step; derived items may make a fuller one.
		SharedItem = new SharedDropDown(DropDownElement);
	}

	internal override void InitializeDefaults()
	{
		base.InitializeDefaults();
		if (itemList == null)
			itemList = new RibbonItemCollection2(this, ItemListType.Items);
	}

	internal override void ReleaseResources()
	{
		// The drop-down's sub-items go with it, so items removed this way must not be reused.
		itemList?.ClearAndDisposeItemsDirect();
		base.ReleaseResources();
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
	{
		// Sub-items are cleared first, depth first, so each nested designer change is recorded before this item's own
		// Items change.
		foreach (RibbonItem2 item in itemList)
			item.ClearCollectionsOnDesignSurface(cd);
		var prop = TypeDescriptor.GetProperties(this).Find("Items", false);
		cd.Changing(this, prop);
		itemList.ClearAndDisposeItemsDirect();
		cd.Changed(this, prop);
	}

	internal override void CopyStateFrom(RibbonItem2 src)
	{
		base.CopyStateFrom(src);
		foreach (RibbonItem2 item in ((DropDownBase)src).itemList)
			itemList.AddWithoutSync(item.Clone());
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override RibbonItemCollectionBase GetItems(ItemListType listType)
	{
		return listType == itemList.ListType ? itemList : null;
	}

	internal override ElementList GetElements(ItemListType listType)
	{
		// The sub-items' elements live in the drop-down pane of the item's element.
		return DropDownElement.DropDownPane.GetItems(listType);
	}

	internal override Type[] GetEditorNewItemTypes(ItemListType listType)
	{
		// The types the designer offers for new sub-items; IsValidItem also accepts ControlHost and ToggleGroup, which can
		// be loaded but not created from this list.
		if (listType == itemList.ListType)
			return new Type[] {
				typeof(ButtonControl),
				typeof(RibbonColorPicker2),
				typeof(ColorPickerItem2),
				typeof(ComboBoxCore),
				typeof(RibbonGallery2),
				typeof(ColorGroupLabel),
				typeof(RibbonMenuItem),
				typeof(Separator2),
				typeof(SplitButton2),
				typeof(RibbonToggleButton2)
			};
		return null;
	}

	internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
	{
		if (listType == itemList.ListType)
			switch (item.TypeCode)
			{
				case RibbonItemTypeCode.Button:
				case RibbonItemTypeCode.ColorPicker:
				case RibbonItemTypeCode.ColorPickerItem:
				case RibbonItemTypeCode.ComboBox:
				case RibbonItemTypeCode.ControlHost:
				case RibbonItemTypeCode.Gallery:
				case RibbonItemTypeCode.Label:
				case RibbonItemTypeCode.Menu:
				case RibbonItemTypeCode.Separator:
				case RibbonItemTypeCode.SplitButton:
				case RibbonItemTypeCode.ToggleButton:
				case RibbonItemTypeCode.ToggleGroup:
					return true;
			}
		return false;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		// The item's own attributes and images are read before the children, so the sub-items are rebuilt on a fully set-up
		// parent.
		(this as RibbonItem2).ReadXmlAttributes(node);
		LoadCustomData(node);
		(this as ImageRibbonItem).ReadXmlAttributes(node);
		// Loading replaces the list rather than appending to it.
		itemList.ClearAndDisposeItems();
		foreach (XmlNode n in node.ChildNodes)
		{
			// Icon sets were read with the images and would otherwise be taken as sub-items.
			if (n.NodeType != XmlNodeType.Element || n.Name.Contains("iconSet"))
				continue;
			RibbonItem2 item = RibbonItem2.Create(n, rc);
			// The item is added before it loads, so during Load it is already attached to this parent.
			itemList.Add(item);
			item.Load(n, rc);
			rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
		}
	}

	/// <summary>
	/// Reads the attributes of the derived item.
	/// </summary>
	internal virtual void LoadCustomData(XmlNode node)
	{
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(XmlWriter writer)
	{
		// Write order mirrors Load: common attributes, the derived item's attributes, images, then sub-items. The derived
		// item writes the enclosing element.
		(this as RibbonItem2).WriteXmlAttributes(writer);
		SaveCustomData(writer);
		(this as ImageRibbonItem).WriteXmlAttributes(writer);
		foreach (RibbonItem2 item in itemList)
			item.Save(writer);
	}

	/// <summary>
	/// Writes the attributes of the derived item.
	/// </summary>
	internal virtual void SaveCustomData(XmlWriter writer)
	{
	}

	/// <summary>
	/// Gets the collection of items in the drop-down portion of this item.
	/// </summary>
	[C1.Win.Ribbon.Localization.C1Category("Behavior")]
	[C1.Win.Ribbon.Localization.C1Description("RibbonDropDownBase.Items", "Gets the collection of items in the drop-down portion of this RibbonDropDownBase.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public RibbonItemCollection2 Items
	{
		get { return (RibbonItemCollection2)itemList; }
	}

	protected virtual bool ShouldSerializeItems()
	{
		// An empty list is not written by the designer.
		return itemList.Count > 0;
	}

	/// <summary>
	/// Gets or sets whether the drop-down portion is shown.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool DroppedDown
	{
		get { return DropDownElement.IsDroppedDown; }
		set { DropDownElement.IsDroppedDown = value; }
	}

	/// <summary>
	/// Occurs when the drop-down portion opens (raised by RaiseDropDown; the shared item keeps the handlers).
	/// </summary>
	public event EventHandler DropDown
	{
		add { ((SharedDropDown)SharedItem).MouseEntered += value; }
		remove { ((SharedDropDown)SharedItem).MouseEntered -= value; }
	}

	/// <summary>
	/// Occurs when the drop-down portion has closed (raised by RaiseDropDownClosed).
	/// </summary>
	public event EventHandler DropDownClosed
	{
		add { ((SharedDropDown)SharedItem).MouseLeft += value; }
		remove { ((SharedDropDown)SharedItem).MouseLeft -= value; }
	}

	internal XRibbonDropDownBase DropDownElement
	{
		get { return (XRibbonDropDownBase)XRibbonElement; }
	}

	/// <summary>
	/// Called by the element when its drop-down opens; the handlers are kept by the shared item.
	/// </summary>
	internal void RaiseDropDown()
	{
		if (!IsDisposed)
			OnDropDown(EventArgs.Empty);
	}

	protected virtual void OnDropDown(EventArgs e)
	{
		((SharedDropDown)SharedItem).GetMouseEnterHandler()?.Invoke(this, e);
	}

	/// <summary>
	/// Called by the element when its drop-down has closed.
	/// </summary>
	internal void RaiseDropDownClosed()
	{
		if (!IsDisposed)
			((SharedDropDown)SharedItem).GetMouseLeaveHandler()?.Invoke(this, EventArgs.Empty);
	}
}
