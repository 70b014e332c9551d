using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment;
using DrawItemEventArgs = C1.Win.Ribbon.DrawItemEventArgs;

// The gallery item of the ribbon's second item model (RibbonItem2): its element is XRibbonGallery, its items are
// GalleryItemModel entries in a GalleryItemCollection, and the settings shared by its copies are kept in GallerySettings.

	/// <summary>
	/// Displays <see cref="GalleryItemModel"/> objects in a user-definable format.
	/// </summary>
	internal class RibbonGallery2 : DropDownBase
	{
		#region Constructors and Initialization

		/// <summary>
		/// Creates a new instance of RibbonGallery.
		/// </summary>
		public RibbonGallery2()
		{
		}

		/// <summary>
		/// Creates the element object that the XRibbonGallery property casts back to, so this
		/// element must stay an XRibbonGallery.
		/// </summary>
		internal override void InitializeItem()
		{
			XRibbonElement = new XRibbonGallery(this);
			// Items uses a gallery-specific collection, which is why the Items property can cast
			// itemList without a type check.
			itemList = new GalleryItemCollection(this, ItemListType.Items);
			MenuItems = new RibbonItemCollection2(this, ItemListType.ExtraItems);
		}


		internal override void InitializeEvents()
		{
			// The shared item wraps XRibbonGallery, so InitializeItem must have run before
			// this.
			SharedItem = new GallerySettings(XRibbonGallery);
		}

		/// <summary>
		/// Initializes a newly created object. Can be used by subclasses or by control containers (ItemsLoading event handler).
		/// </summary>
		/// <param name="collection">Collection the item belongs to.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitializeNew(RibbonItemCollection2 collection)
		{
			// A new gallery gets the localized default caption, so newly added galleries are not
			// unlabeled.
			Text = Strings.MiscStrings.Gallery;
		}

		internal override void ReleaseResources()
		{
			base.ReleaseResources();
			MenuItems.ClearAndDisposeItemsDirect();
		}

		/// <summary>
		/// Clears all collections referenced from the instance of this class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			// Children are cleared first, so nested galleries and menus release their own
			// collections before this level disposes them.
			foreach (RibbonItem2 item in itemList)
				item.ClearCollectionsOnDesignSurface(cd);

			foreach (RibbonItem2 item in MenuItems)
				item.ClearCollectionsOnDesignSurface(cd);


			// Each clear is wrapped in Changing/Changed on the property descriptor so the designer
			// records the change to Items and MenuItems.
			var prop = TypeDescriptor.GetProperties(this).Find("Items", false);
			cd.Changing(this, prop);
			itemList.ClearAndDisposeItemsDirect();
			cd.Changed(this, prop);

			prop = TypeDescriptor.GetProperties(this).Find("MenuItems", false);
			cd.Changing(this, prop);
			MenuItems.ClearAndDisposeItemsDirect();
			cd.Changed(this, prop);
		}

		/// <summary>
		/// Copies the items of gallery a into this instance. Clones that come back null are
		/// skipped, so the copy can hold fewer items than the source.
		/// </summary>
		internal override void CopyStateFrom(RibbonItem2 a)
		{
			// The base copies the gallery items.
			base.CopyStateFrom(a);
			var g = (RibbonGallery2) a;
			foreach (RibbonItem2 i in g.MenuItems)
			{
				RibbonItem2 ni = i.Clone();
				if (ni != null)
					MenuItems.AddWithoutSync(ni);
			}

			// The item set changed, so the element must be measured again before its next layout.
			XRibbonGallery.NeedsRelayout = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// ItemsPanel is stored in the shared item, so it can only be cleared while SharedItem
			// still exists.
			if (disposing && SharedItem != null)
			{
				ItemsPanel = null;
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Properties

		internal override RibbonItemTypeCode GetTypeCode()
		{
			return RibbonItemTypeCode.Gallery;
		}

		/// <summary>
		/// For internal use only.  For a specified RibbonItemCollection, returns the collection's elements.
		/// </summary>
		/// <param name="listType">RibbonItemCollection.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			// Only Items and ExtraItems exist on a gallery. Any other list type yields null, and
			// callers must handle that.
			switch (listType)
			{
				case ItemListType.Items:
					return itemList;

				case ItemListType.ExtraItems:
					return MenuItems;
			}
			return null;
		}

		internal override ElementList GetElements(ItemListType a)
		{
			return XRibbonGallery.GetItemList(a);
		}

		internal override Type[] GetEditorNewItemTypes(ItemListType a)
		{
			switch (a)
			{
				case ItemListType.Items:
					return new [] { typeof(GalleryItemModel) };

				case ItemListType.ExtraItems:
					return new [] {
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
			}
			return null;
		}

		/// <summary>
		/// Items accepts only gallery items. MenuItems also accepts ControlHost and ToggleGroup,
		/// which GetEditorNewItemTypes does not offer, so such entries can come from loading or
		/// code but not from the editor's new-item list.
		/// </summary>
		internal override bool IsValidItem(IRibbonItem a, ItemListType b)
		{
			RibbonItemTypeCode t = a.TypeCode;
			if (b == ItemListType.Items)
			{
				if (t == RibbonItemTypeCode.GalleryItem)
					return true;
			}
			else if (b == ItemListType.ExtraItems)
			{
				switch (t)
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
			}
			return false;
		}

		internal override string GetEditorCaption(ItemListType a)
		{
			switch (a)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.GalleryItemsCE;

				case ItemListType.ExtraItems:
					return Strings.MiscStrings.GalleryMenuCE;
			}
			return null;
		}

		internal override string GetTextLabel()
		{
			return Text;
		}

		/// <summary>
		/// Deserializes this object from the XML node.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			((RibbonItem2)this).ReadXmlAttributes(node);

			Text = XmlUtil.Read(node, "text", string.Empty);
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);

			AllowGroupFiltering = XmlUtil.Read(node, "allowGroupFiltering", false);
			AllowZooming = XmlUtil.Read(node, "allowZooming", false);
			string s = XmlUtil.Read(node, "dropDownAlign", string.Empty);
			// An absent or empty attribute means Default, matching Save, which omits the attribute
			// for Default.
			if (s.Length > 0)
				DropDownAlign = (DropDownAlignment) Enum.Parse(typeof(DropDownAlignment), s);
			else
				DropDownAlign = DropDownAlignment.Default;
			Expanded = XmlUtil.Read(node, "expanded", true);
			VisibleItems = XmlUtil.Read(node, "visibleItems", 3);
			MinVisibleItems = XmlUtil.Read(node, "minVisibleItems", 0);
			int w = XmlUtil.Read(node, "itemWidth", RibbonConst.DefaultItemSize.Width);
			int h = XmlUtil.Read(node, "itemHeight", RibbonConst.DefaultItemSize.Height);
			ItemSize = new Size(w, h);
			w = XmlUtil.Read(node, "spacingWidth", RibbonConst.EmptyImageSize.Width);
			h = XmlUtil.Read(node, "spacingHeight", RibbonConst.EmptyImageSize.Height);
			ItemSpacing = new Size(w, h);
			GripHandleVisible = XmlUtil.Read(node, "gripHandleVisible", true);
			MaxDropDownHeight = XmlUtil.Read(node, "maxDropDownHeight", 420);

			// The image attributes sit after the scalar attributes and before the child collections, the
			// same position they have in Save. Keep the two in step.
			((ImageRibbonItem)this).ReadXmlAttributes(node);

			// Existing items are disposed before reading, so loading into a populated gallery
			// replaces its contents rather than appending. A missing "items" node leaves the
			// collection empty.
			itemList.ClearAndDisposeItems();
			XmlNode itemsNode = node.SelectSingleNode("items");
			if (itemsNode != null)
			{
				foreach (XmlNode innernode in itemsNode.ChildNodes)
					if (innernode.NodeType == XmlNodeType.Element)
					{
						RibbonItem2 item = RibbonItem2.Create(innernode, rc);
						itemList.Add(item);
						// The item is added to the collection before its own Load runs, so it
						// already has this gallery as owner while reading its attributes and
						// children. ItemDeserialized is raised only after Load, so handlers see a
						// fully populated item.
						item.Load(innernode, rc);
						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
			}

			// Menu items follow the same rule: they are cleared first and left empty when
			// "menuItems" is absent. Only element nodes are read, so comments and whitespace
			// inside the node are skipped.
			MenuItems.ClearAndDisposeItems();
			itemsNode = node.SelectSingleNode("menuItems");
			if (itemsNode != null)
			{
				foreach (XmlNode innernode in itemsNode.ChildNodes)
					if (innernode.NodeType == XmlNodeType.Element)
					{
						RibbonItem2 item = RibbonItem2.Create(innernode, rc);
						MenuItems.Add(item);
						item.Load(innernode, rc);
						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
			}
		}

		/// <summary>
		/// Serializes this object to an XML writer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("gallery");
			((RibbonItem2)this).WriteXmlAttributes(writer);
			// Each attribute is written only when it differs from the default given here, and Load
			// falls back to the same default when the attribute is absent. The two default lists
			// must stay identical (for example 3 visible items, 0 minimum, 420 maximum height), or
			// a saved gallery will come back with different values.
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			XmlUtil.Write(writer, "allowGroupFiltering", AllowGroupFiltering, false);
			XmlUtil.Write(writer, "allowZooming", AllowZooming, false);
			// dropDownAlign is written by enum name and only when it is not Default. Load parses
			// the name back with Enum.Parse, which throws on a name it does not recognize.
			if (DropDownAlign != DropDownAlignment.Default)
				writer.WriteAttributeString("dropDownAlign", DropDownAlign.ToString());
			XmlUtil.Write(writer, "expanded", Expanded, true);
			XmlUtil.Write(writer, "itemWidth", ItemSize.Width, RibbonConst.DefaultItemSize.Width);
			XmlUtil.Write(writer, "itemHeight", ItemSize.Height, RibbonConst.DefaultItemSize.Height);
			XmlUtil.Write(writer, "spacingWidth", ItemSpacing.Width, RibbonConst.EmptyImageSize.Width);
			XmlUtil.Write(writer, "spacingHeight", ItemSpacing.Height, RibbonConst.EmptyImageSize.Height);
			XmlUtil.Write(writer, "visibleItems", VisibleItems, 3);
			XmlUtil.Write(writer, "minVisibleItems", MinVisibleItems, 0);
			XmlUtil.Write(writer, "gripHandleVisible", GripHandleVisible, true);
			XmlUtil.Write(writer, "maxDropDownHeight", MaxDropDownHeight, 420);

			((ImageRibbonItem)this).WriteXmlAttributes(writer);
			// Empty collections produce no wrapper element. Load treats a missing wrapper as an
			// empty collection.
			if (itemList.Count > 0)
			{
				writer.WriteStartElement("items");
				foreach (RibbonItem2 item in itemList)
					item.Save(writer);
				writer.WriteEndElement();
			}

			if (MenuItems.Count > 0)
			{
				writer.WriteStartElement("menuItems");
				foreach (RibbonItem2 item in MenuItems)
					item.Save(writer);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets or sets a value indicating if this <see cref="RibbonItem"/> can be shown in drop down part of the More button when ribbon is simplified.
		/// </summary>
		[DefaultValue(true)]
		[C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
		[C1Category("Behavior")]
		public bool ShowInMore
		{
			get { return _shared.Enabled; }
			set { _shared.Enabled = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool CanBeAddedToQat
		{
			get
			{
				return base.CanBeAddedToQat;
			}
			set
			{
				base.CanBeAddedToQat = value;
			}
		}


		/// <summary>
		/// Gets the collection of <see cref="RibbonGalleryItem"/> objects in the gallery.
		/// </summary>
		[C1Description("RibbonGallery.Items", "Gets the collection of items in the gallery.")]
		[C1Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new GalleryItemCollection Items
		{
			get { return (GalleryItemCollection) itemList; }
		}

		/// <summary>
		/// Asks whether Items should be serialized.
		/// </summary>
		protected override bool ShouldSerializeItems()
		{
			// Items is serialized only when non-empty, matching Save, which writes no "items"
			// element for an empty collection.
			return itemList.Count > 0;
		}

		/// <summary>
		/// Gets the collection of menu <see cref="RibbonItem"/> objects
		/// at the bottom of the drop-down portion of this <see cref="RibbonGallery"/>.
		/// </summary>
		[C1Description("RibbonGallery.MenuItems", "Gets the collection of menu items at the bottom of the drop-down portion of this RibbonGallery.")]
		[C1Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection2 MenuItems { get; private set; }

		/// <summary>
		/// Asks whether MenuItems should be serialized.
		/// </summary>
		protected bool ShouldSerializeMenuItems()
		{
			return MenuItems.Count > 0;
		}

		/// <summary>
		/// Gets or sets whether the Gallery can zooming item image when image size more then item size.
		/// </summary>
		[C1Description("RibbonGallery.AllowZooming", "Gets or sets whether the Gallery can zooming item image when image size more then item size.")]
		[C1Category("Appearance")]
		[DefaultValue(false)]
		public bool AllowZooming
		{
			get { return _shared.ShowDescription; }
			set { _shared.ShowDescription = value; }
		}

		/// <summary>
		/// Gets or sets whether the Gallery can be filtering.
		/// </summary>
		[C1Description("RibbonGallery.AllowGroupFiltering", "Gets or sets whether the Gallery can be filtering.")]
		[C1Category("Behavior")]
		[DefaultValue(false)]
		public bool AllowGroupFiltering
		{
			get { return _shared.ShowItemText; }
			set { _shared.ShowItemText = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with the gallery.
		/// </summary>
		[C1Description("RibbonGallery.Text", "Gets or sets the text associated with the gallery.")]
		[C1Category("Appearance")]
		[Localizable(true)]
		public string Text
		{
			get { return _shared.Text; }
			set { _shared.Text = value; }
		}

		/// <summary>
		/// Asks whether the property value should be serialized at design-time.
		/// </summary>
		protected virtual bool ShouldSerializeText()
		{
			// Null and empty text are both treated as unset. ResetText restores the empty string.
			return !String.IsNullOrEmpty(Text);
		}

		/// <summary>
		/// Resets the Text property.
		/// </summary>
		protected virtual void ResetText()
		{
			Text = string.Empty;
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a <see cref="RibbonGallery"/>.
		/// </summary>
		[C1Description("RibbonGallery.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonGallery.")]
		[C1Category("Behavior")]
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get { return ((SharedDropDown)_shared).UpperCaseText; }
			set { ((SharedDropDown)_shared).UpperCaseText = value; }
		}

		/// <summary>
		/// Alignment of the drop-down portion relative to <B>this</B> component.
		/// </summary>
		[C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
		[C1Category("Appearance")]
		[DefaultValue(DropDownAlignment.Default)]
		[Localizable(true)]
		public DropDownAlignment DropDownAlign
		{
			get { return ((SharedDropDown)_shared).Alignment; }
			set { ((SharedDropDown)_shared).Alignment = value; }
		}

		/// <summary>
		/// Indicates if the gallery should appear expanded in a <see cref="RibbonGroup"/>.
		/// </summary>
		[C1Description("RibbonGallery.Expanded", "Indicates if the gallery should appear expanded in a RibbonGroup.")]
		[C1Category("Behavior")]
		[DefaultValue(true)]
		public bool Expanded
		{
			get { return _shared.ShowDropDownArrow; }
			set { _shared.ShowDropDownArrow = value; }
		}


		/// <summary>
		/// Returns whether the gallery is currently expanded.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsExpanded
		{
			get { return XRibbonGallery.IsDroppedDown; }
		}


		/// <summary>
		/// Gets or sets the size of the items in a gallery.
		/// </summary>
		[C1Description("RibbonGallery.ItemSize", "Gets or sets the size of the items in a gallery.")]
		[C1Category("Behavior")]
		public Size ItemSize
		{
			get { return _shared.ItemSize; }
			set { _shared.ItemSize = value; }
		}

		/// <summary>
		/// Asks whether ItemSize should be serialized.
		/// </summary>
		protected bool ShouldSerializeItemSize
		{
			get
			{
				// ItemSize is serialized only when it differs from RibbonConst.DefaultItemSize,
				// the same default Load and Save use.
				if (ItemSize != RibbonConst.DefaultItemSize)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Resets the ItemSize property.
		/// </summary>
		protected void ResetItemSize()
		{
			ItemSize = RibbonConst.DefaultItemSize;
		}

		/// <summary>
		/// Gets or sets the spacing between gallery items.
		/// </summary>
		[C1Description("RibbonGallery.ItemSpacing", "Gets or sets the spacing between gallery items.")]
		[C1Category("Behavior")]
		public Size ItemSpacing
		{
			get { return _shared.Index; }
			set { _shared.Index = value; }
		}

		/// <summary>
		/// Asks whether the property value should be serialized at design-time.
		/// </summary>
		protected bool ShouldSerializeItemSpacing()
		{
			// Same comparison Save uses for spacingWidth and spacingHeight against
			// RibbonConst.EmptyImageSize.
			return ItemSpacing != RibbonConst.EmptyImageSize;
		}

		/// <summary>
		/// Resets the ItemSpacing property.
		/// </summary>
		protected void ResetItemSpacing()
		{
			ItemSpacing = RibbonConst.EmptyImageSize;
		}

		/// <summary>
		/// Specifies the number of visible items in expanded mode.
		/// </summary>
		[C1Description("RibbonGallery.VisibleItems", "Specifies the number of visible items in expanded mode.")]
		[C1Category("Behavior")]
		[DefaultValue(3)]
		public int VisibleItems
		{
			get { return _shared.IsChecked; }
			set { _shared.IsChecked = value; }
		}

		/// <summary>
		/// Specifies the minimum number of visible items in expanded mode.
		/// </summary>
		[C1Description("RibbonGallery.MinVisibleItems", "Specifies the minimum number of visible items in expanded mode.")]
		[C1Category("Behavior")]
		[DefaultValue(0)]
		public int MinVisibleItems
		{
			get { return _shared.IsEnabled; }
			set { _shared.IsEnabled = value; }
		}

		/// <summary>
		/// Indicates whether the drop-down can be resized.
		/// </summary>
		[C1Description("RibbonGallery.GripHandleVisible", "Indicates whether the drop-down can be resized.")]
		[C1Category("Appearance")]
		[DefaultValue(true)]
		public bool GripHandleVisible
		{
			get { return _shared.IsVisible; }
			set { _shared.IsVisible = value; }
		}

		/// <summary>
		/// Indicates whether items are owner-drawn.
		/// </summary>
		[C1Description("RibbonGallery.OwnerDraw", "Indicates whether items are owner-drawn.")]
		[C1Category("Behavior")]
		[DefaultValue(false)]
		public bool OwnerDraw
		{
			get { return XRibbonGallery.IsHighlighted; }
			set { XRibbonGallery.IsHighlighted = value; }
		}

		/// <summary>
		/// Specifies the maximum height of drop-down.
		/// </summary>
		[C1Description("RibbonGallery.MaxDropDownHeight", "Specifies the maximum height of drop-down.")]
		[C1Category("Behavior")]
		[DefaultValue(420)]
		public int MaxDropDownHeight
		{
			get { return _shared.IsLocked; }
			set { _shared.IsLocked = value; }
		}

		/// <summary>
		/// Gets or sets the ControlHost to use as items panel in the expanded gallery.
		/// If the ControlHost is set, then the value of the SelectedIndex property indicates the currently visible panel.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonControlHost2 ItemsPanel
		{
			get { return _shared.IsEffectivelyVisible; }
			set
			{
				_shared.IsEffectivelyVisible = value;
				// The panel gets this gallery as its owner. Assigning null only clears the
				// reference and makes no SetOwner call.
				if (value != null)
					value.SetOwner(this, null);
			}
		}


		/// <summary>
		/// Gets or sets the zero-based index of the currently selected item in a RibbonGallery.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get { return _shared.IsParentEnabled; }
			set
			{
				// Assigning the current index is a no-op, so SelectedIndexChanged fires only on a
				// real change.
				if (_shared.IsParentEnabled == value)
					return;
				_shared.IsParentEnabled = value;
				// The event is raised after the shared value is updated, so handlers read the new
				// index.
				RaiseSelectedIndexChanged();
			}
		}

		/// <summary>
		/// Gets or sets the group name of the currently selected item in a RibbonGallery.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedGroupName
		{
			get
			{
				return _shared.KeyTip;
			}
			set
			{
				_shared.KeyTip = value;
			}
		}


		/// <summary>
		/// Gets the currently selected item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GalleryItemModel SelectedItem
		{
			get
			{
				// Returns null when nothing is selected or the selected element's item is not a
				// RibbonGalleryItem.
				XRibbonGalleryItem item = XRibbonGallery.UserData;
				if (item != null)
					return item.RibbonItem as GalleryItemModel;
				return null;
			}
		}
		#endregion

		#region Events

		internal void RaiseElementToolTipShowing(ElementToolTipEventArgs a)
		{
			// Element callbacks can arrive after disposal. The IsDisposed check keeps user
			// handlers from running on a disposed gallery.
			if (!IsDisposed)
				OnElementToolTipShowing(a);
		}

		/// <summary>
		/// Occurs before a tooltip of an gallery element is displayed.
		/// </summary>
		[C1Description("RibbonGallery.ElementToolTipShowing", "Occurs before a tooltip of an gallery element is displayed.")]
		[C1Category("Behavior")]
		public event EventHandler<ElementToolTipEventArgs> ElementToolTipShowing
		{
			add { _shared.ToolTipShowing += value; }
			// Removal tolerates a missing shared item, so unsubscribing after teardown does not
			// throw. Adding needs the shared item to exist.
			remove { if (_shared != null) _shared.ToolTipShowing -= value; }
		}

		/// <summary>
		/// Occurs before a tooltip of an gallery element is displayed.
		/// </summary>
		protected virtual void OnElementToolTipShowing(ElementToolTipEventArgs e)
		{
			_shared.GetElementToolTipShowingHandler()?.Invoke(this, e);
		}




		internal void RaiseSelectedIndexChanged()
		{
			// Both the public event and the internal ribbon notification are skipped once the
			// gallery is disposed.
			if (!IsDisposed)
			{
				OnSelectedIndexChanged(EventArgs.Empty);
				NotifyRibbonEvent(RibbonEventType.SelectedIndexChanged);
			}
		}

		/// <summary>
		/// Occurs when the value of the SelectedIndex property changes.
		/// </summary>
		[C1Description("RibbonGallery.SelectedIndexChanged", "Occurs when the value of the SelectedIndex property changes.")]
		[C1Category("Behavior")]
		public event EventHandler SelectedIndexChanged
		{
			add { _shared.MouseEntered += value; }
			remove { if (_shared != null) _shared.MouseEntered -= value; }
		}

		/// <summary>
		/// Occurs when the value of the SelectedIndex property changes.
		/// </summary>
		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			_shared.GetSelectedIndexChangedHandler()?.Invoke(this, e);
		}





		/// <summary>
		/// Argument a is the newly highlighted gallery item and is passed unchanged to handlers.
		/// </summary>
		internal void RaiseHighlightedItemChanged(GalleryItemModel a)
		{
			if (!IsDisposed)
			{
				OnHighlightedItemChanged(new GalleryEventArgs(a));
				// Raises the ribbon-level HighlightedIndexChanged notification after the public
				// event.
				NotifyRibbonEvent(RibbonEventType.HighlightedIndexChanged);
			}
		}

		/// <summary>
		/// Occurs when the mouse moves over a GalleryItem.
		/// </summary>
		[C1Description("RibbonGallery.HighlightedItemChanged", "Occurs when the mouse moves over a GalleryItem.")]
		[C1Category("Behavior")]
		public event EventHandler<GalleryEventArgs> HighlightedItemChanged
		{
			add { _shared.MouseLeft += value; }
			remove { if (_shared != null) _shared.MouseLeft -= value; }
		}

		/// <summary>
		/// Occurs when the mouse moves over a GalleryItem.
		/// </summary>
		protected virtual void OnHighlightedItemChanged(GalleryEventArgs e)
		{
			_shared.GetHighlightedItemChangedHandler()?.Invoke(this, e);
		}







		internal void RaiseDrawItem(DrawItemEventArgs a)
		{
			if (!IsDisposed)
				OnDrawItem(a);
		}

		/// <summary>
		/// Occurs when the item is owner-drawn.
		/// </summary>
		[C1Description("RibbonGallery.DrawItem", "Occurs when the item is owner-drawn.")]
		[C1Category("Behavior")]
		public event EventHandler<DrawItemEventArgs> DrawItem
		{
			add { _shared.Alignment += value; }
			remove { if (_shared != null) _shared.Alignment -= value; }
		}

		/// <summary>
		/// Occurs when the item is owner-drawn.
		/// </summary>
		protected virtual void OnDrawItem(DrawItemEventArgs e)
		{
			_shared.GetDrawItemHandler()?.Invoke(this, e);
		}

		#endregion

		#region Private members

		/// <summary>
		/// Gets the corresponding <see cref="XRibbonGallery"/> object for this <see cref="RibbonGallery"/>.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public XRibbonGallery XRibbonGallery
		{
			get { return (XRibbonGallery) XRibbonElement; }
		}

		internal GallerySettings _shared
		{
			// Every shared-state property goes through this cast, so SharedItem must be a
			// GallerySettings whenever it is set.
			get { return (GallerySettings) SharedItem; }
		}

		#endregion
	}
