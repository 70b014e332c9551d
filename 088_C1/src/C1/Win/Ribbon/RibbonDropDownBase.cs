using C1.Framework;
using C1.Win.Ribbon.HtmlRenderer;
using C1.Win.Ribbon.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a ribbon item with a drop-down list.
	/// </summary>
	/// <remarks>
	/// <see cref="RibbonDropDownBase"/> is the base class for <see cref="RibbonMenu"/>,
	/// <see cref="RibbonSplitButton"/>, <see cref="RibbonComboBox"/> and all its derived classes.
	/// It cannot be instantiated directly by users.
	/// </remarks>
	public abstract class RibbonDropDownBase : RibbonIconItem
	{
		internal RibbonItemCollectionBase _items;

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonDropDownBase"/> class without images.
		/// </summary>
		public RibbonDropDownBase()
			: this(null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonDropDownBase"/> class with the specified
		/// text and images.
		/// </summary>
		/// <param name="smallImage">An <see cref="Image"/> that represents the icon for this element when it is in
		/// the <see cref="RibbonBar"/> window.</param>
		/// <param name="largeImage">An <see cref="Image"/> that represents the icon for this element when it is
		/// displayed on a <see cref="RibbonGroupBox"/>.</param>
		public RibbonDropDownBase(Image smallImage, Image largeImage)
			: base(smallImage, largeImage)
		{
		}

		internal override void EnsureSharedItem()
		{
			// The shared item wraps the drop-down element, so the element returned by Xrdi must
			// already exist when this runs.
			this.SharedItem = new XRibbonDropDownItem(Xrdi);
		}

		internal override void CreateCollections()
		{
			// Only the Items list exists here; GetItems, GetEditorNewItemTypes and IsValidItem
			// answer for no other list type.
			_items = new RibbonItemCollection(this, ItemListType.Items);
		}

		internal override void DisposeCollections()
		{
			// Disposes the sub-items too, so items removed this way must not be reused.
			_items.ClearAndDisposeItemsDirect();
		}

		/// <summary>
		/// Clears all collections.
		/// It is designed to be used by <see cref="Ribbon.RibbonClipboard"/>.
		/// </summary>
		/// <param name="cd"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			// Sub-items are cleared first, depth first, so each nested designer change is recorded
			// before this item's own Items change.
			foreach (object x in _items)
				((RibbonItem)x).ClearCollectionsOnDesignSurface(cd);

			// Changing and Changed wrap the clear so the designer can record it for undo and mark
			// the form as modified.
			var prop = TypeDescriptor.GetProperties(this).Find("Items", false);
			cd.Changing(this, prop);
			_items.ClearAndDisposeItemsDirect();
			cd.Changed(this, prop);
		}

		internal override void Apply(RibbonItem b)
		{
			// Copies items from another instance of this type; items that have no localized form
			// (TryGetLocalized returns null) are skipped, not added as null.
			foreach (object x in ((RibbonDropDownBase)b).Items)
			{
				RibbonItem item = ((RibbonItem)x).TryGetLocalized();
				if (item != null) _items.AddDirect(item);
			}
		}

		/// <summary>
		/// Gets the list of requested sub items.
		/// This method allows hiding a collection from the sub item.
		/// </summary>
		/// <param name="listType">A <see cref="ItemListType"/> value that specifies which list should be returned.</param>
		/// <returns>The list of sub items for <paramref name="listType"/>. If null, the sub item has no
		/// collection for <paramref name="listType"/>, and no error should occur.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			if (listType == ItemListType.Items) return _items;
			return null;
		}

		internal override ElementList GetElements(ItemListType listType)
		{
			return Xrdi.RXRibbonDropDownBase.GetElements(listType);
		}

		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			// These are the types the designer offers for new sub-items; IsValidItem also accepts
			// ControlHost and ToggleGroup, which can be loaded but not created from this list.
			if (listType == ItemListType.Items)
				return new Type[] {
					typeof(RibbonButton),
					typeof(RibbonColorPicker),
					typeof(RibbonColorPickerItem),
					typeof(RibbonComboBox),
					typeof(RibbonGallery),
					typeof(RibbonLabel),
					typeof(RibbonMenu),
					typeof(RibbonSeparator),
					typeof(RibbonSplitButton),
					typeof(RibbonToggleButton)
				};
			return null;
		}

		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			if (listType == ItemListType.Items)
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


		/// <summary>
		/// Loads the state of this instance from the specified XML node.
		/// It is designed to be used by <see cref="Ribbon.RibbonConfigTool"/>.
		/// </summary>
		/// <param name="node">The XML node to use.</param>
		/// <param name="rc">Service that can be used to resolve input types.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			// The item's own attributes, content and icon are read before the children so the
			// sub-items are rebuilt on a fully set-up parent.
			Load(node);
			LoadContent(node);
			LoadIcon(node);
			// Existing sub-items are disposed, so loading replaces the list rather than appending
			// to it.
			_items.ClearAndDisposeItems();

			// Icon-set child nodes were already read by LoadIcon and would otherwise be taken as
			// sub-items; text and comment nodes are skipped by the element check below.
			foreach (XmlNode n in node.ChildNodes.Cast<XmlNode>().Where(x => !x.Name.Contains("iconSet")))
			{
				if (n.NodeType == XmlNodeType.Element)
				{
					var item = RibbonItem.Create(n, rc);
					// The item is added before it loads, so during Load it is already attached to
					// this parent.
					_items.Add(item);
					item.Load(n, rc);
					rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
				}
			}
		}

		internal virtual void LoadContent(XmlNode node)
		{
		}

		/// <summary>
		/// Writes the state of this instance to the specified XML writer.
		/// It is designed to be used by <see cref="Ribbon.RibbonConfigTool"/>.
		/// </summary>
		/// <param name="writer">The XML writer to use.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			// Write order mirrors Load: item, content, icon, then sub-items, so a saved node reads
			// back in the same sequence.
			SaveItem(writer);
			SaveContent(writer);
			SaveIcon(writer);

			foreach (RibbonItem item in _items)
			{
				item.Save(writer);
			}
		}

		internal virtual void SaveContent(XmlWriter writer)
		{
		}

		#region Public properties

		/// <summary>
		/// Gets the collection of items in the drop-down portion of this <see cref="RibbonDropDownBase"/>.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonDropDownBase.Items", "Gets the collection of items in the drop-down portion of this RibbonDropDownBase.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection Items
		{
			get { return (RibbonItemCollection)_items; }
		}
		/// <exclude/>
		protected virtual bool ShouldSerializeItems()
		{
			// An empty list is not written by the designer.
			return _items.Count > 0;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this element is in drop-down mode.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DroppedDown
		{
			get { return Xrdi.IsDroppedDown; }
			set { Xrdi.IsDroppedDown = value; }
		}

		#endregion
		#region Public events

		/// <summary>
		/// Occurs when the drop-down portion of this element is shown.
		/// </summary>
		[C1Category("DropDown", "Drop-Down")]
		[C1Description("RibbonDropDownBase.DropDown", "Occurs when the drop-down portion of this element is shown.")]
		public event EventHandler DropDown
		{
			add { Rdi.DropDown += value; }
			// Remove tolerates a missing shared item, while add and the On methods assume it
			// exists.
			remove { if (Rdi != null) Rdi.DropDown -= value; }
		}
		/// <exclude/>
		protected virtual void OnDropDown(EventArgs e)
		{
			var handler = Rdi.GetDropDownHandler();
			handler?.Invoke(this, e);
		}
		internal void FireDropDown()
		{
			// No events are raised after disposal.
			if (IsDisposed) return;
			OnDropDown(EventArgs.Empty);
			RaiseIsUserPropertyChangedEvent(RibbonEventType.DropDown);
		}

		/// <summary>
		/// Indicates that the drop-down portion of this element has closed.
		/// </summary>
		[C1Category("DropDown", "Drop-Down")]
		[C1Description("RibbonDropDownBase.DropDownClosed", "Indicates that the drop-down portion of this element has closed.")]
		public event EventHandler DropDownClosed
		{
			add { Rdi.DropDownClosed += value; }
			remove { if (Rdi != null) Rdi.DropDownClosed -= value; }
		}
		/// <exclude/>
		protected virtual void OnDropDownClosed(EventArgs e)
		{
			var handler = Rdi.GetDropDownClosedHandler();
			handler?.Invoke(this, e);

		}
		internal void FireDropDownClosed()
		{
			// No events are raised after disposal.
			if (IsDisposed) return;
			OnDropDownClosed(EventArgs.Empty);
			RaiseIsUserPropertyChangedEvent(RibbonEventType.DropDownClosed);
		}

		#endregion
		#region Implementation

		/// <exclude/>
		internal XRibbonDropDownBase Xrdi
		{
			get { return (XRibbonDropDownBase)XRibbonElement; }
		}

		/// <exclude/>
		internal XRibbonDropDownItem Rdi
		{
			get { return (XRibbonDropDownItem)SharedItem; }
		}

		#endregion
	}
}
