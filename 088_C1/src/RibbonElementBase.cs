using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Ribbon;

/// <summary>
/// Base of the ribbon items that hold a list of other items: the quick access toolbar, the toolbars (top, bottom, in a
/// group), the toggle group. A derived item makes its element (CreateRibbonElement) and may make its own shared item and
/// lists; this class keeps the items, checks what may be added, loads and saves them and exposes them to automation.
/// </summary>
public abstract class RibbonElementBase : RibbonItem2, ISupportUiaContainer
{
	/// <summary>
	/// The held items.
	/// </summary>
	internal RibbonItemCollection2 itemList;

	internal sealed override void InitializeItem()
	{
		CreateRibbonElement();
		CreateCollections();
	}

	internal sealed override void InitializeEvents()
	{
		CreateSharedItem();
	}

	/// <summary>
	/// Creates the item's element (XRibbonElement).
	/// </summary>
	internal abstract void CreateRibbonElement();

	/// <summary>
	/// Creates the shared item that keeps the element's copies in step.
	/// </summary>
	internal virtual void CreateSharedItem()
	{
		SharedItem = new SharedItem(XRibbonElement);
	}

	internal virtual void CreateCollections()
	{
		itemList = new RibbonItemCollection2(this, ItemListType.Items);
	}

	internal virtual void ClearCollections()
	{
		// The held items go with the container.
		itemList.ClearAndDisposeItemsDirect();
	}

	internal override void ReleaseResources()
	{
		ClearCollections();
		base.ReleaseResources();
	}

	/// <summary>
	/// Called when one of the held items is detached from the container.
	/// </summary>
	internal virtual void OnItemDetached(RibbonItem2 item)
	{
	}

	/// <summary>
	/// The type code of the derived item.
	/// </summary>
	internal abstract RibbonItemTypeCode GetItemTypeCode();

	internal sealed override RibbonItemTypeCode GetTypeCode()
	{
		return GetItemTypeCode();
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override RibbonItemCollectionBase GetItems(ItemListType listType)
	{
		return listType == ItemListType.Items ? itemList : null;
	}

	internal override ElementList GetElements(ItemListType listType)
	{
		// The held items' elements are the children of the container's element.
		return listType == ItemListType.Items ? XRibbonElement.Children : null;
	}

	internal override Type[] GetEditorNewItemTypes(ItemListType listType)
	{
		// A toolbar takes the small commands the quick access toolbar takes.
		if (listType == ItemListType.Items)
			return new Type[] { typeof(ButtonControl), typeof(CheckBoxItem), typeof(RadioButton2), typeof(RibbonColorPicker2),
				typeof(ComboBoxCore), typeof(DatePickerItem), typeof(FontComboBox2), typeof(RibbonGallery2), typeof(RibbonMenuItem),
				typeof(RibbonNumericBoxItem), typeof(Separator2), typeof(SplitButton2), typeof(RibbonTimePicker),
				typeof(RibbonToggleButton2) };
		return null;
	}

	internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
	{
		if (listType != ItemListType.Items)
			return false;
		switch (item.TypeCode)
		{
			case RibbonItemTypeCode.Button:
			case RibbonItemTypeCode.CheckBox:
			case RibbonItemTypeCode.ColorPicker:
			case RibbonItemTypeCode.ComboBox:
			case RibbonItemTypeCode.DatePicker:
			case RibbonItemTypeCode.FontComboBox:
			case RibbonItemTypeCode.Gallery:
			case RibbonItemTypeCode.Menu:
			case RibbonItemTypeCode.NumericBox:
			case RibbonItemTypeCode.RadioButton:
			case RibbonItemTypeCode.Separator:
			case RibbonItemTypeCode.SplitButton:
			case RibbonItemTypeCode.TimePicker:
			case RibbonItemTypeCode.ToggleButton:
				return true;
		}
		return false;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
	{
		foreach (RibbonItem2 item in itemList)
			item.ClearCollectionsOnDesignSurface(cd);
		var prop = TypeDescriptor.GetProperties(this).Find("Items", false);
		cd.Changing(this, prop);
		itemList.ClearAndDisposeItemsDirect();
		cd.Changed(this, prop);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		ReadXmlAttributes(node);
		LoadXmlAttributes(node);
		// Loading replaces the held items.
		itemList.ClearAndDisposeItems();
		foreach (XmlNode n in node.ChildNodes)
		{
			if (n.NodeType != XmlNodeType.Element)
				continue;
			RibbonItem2 item = RibbonItem2.Create(n, rc);
			// The item is added before it loads, so it loads with its owner in place.
			itemList.Add(item);
			item.Load(n, rc);
			rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
		}
	}

	/// <summary>
	/// Reads the attributes of the derived item.
	/// </summary>
	internal virtual void LoadXmlAttributes(XmlNode node)
	{
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(XmlWriter writer)
	{
		// The derived item writes the enclosing element; attributes come before the held items.
		WriteXmlAttributes(writer);
		SaveXmlAttributes(writer);
		foreach (RibbonItem2 item in itemList)
			item.Save(writer);
	}

	/// <summary>
	/// Writes the attributes of the derived item.
	/// </summary>
	internal virtual void SaveXmlAttributes(XmlWriter writer)
	{
	}

	/// <summary>
	/// Gets the collection of items held by this item.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public RibbonItemCollection2 Items
	{
		get { return itemList; }
	}

	/// <summary>
	/// The automation items of the held items.
	/// </summary>
	internal virtual IEnumerable<UiaItem> UiaItems
	{
		get { return UiaRibbonProvider.GetItems(AccessibilityItem, itemList, null); }
	}

	IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
	{
		get { return UiaItems; }
	}
}
