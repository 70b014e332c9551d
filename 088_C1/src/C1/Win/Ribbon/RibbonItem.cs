using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using C1.Win.Ribbon.Localization;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Provides a base class for items that are used on a <see cref="C1.Win.Ribbon.C1Ribbon">C1Ribbon</see>
	/// and other <see cref="IRibbonControl">Ribbon controls</see>.
	/// </summary>
	/// <remarks>The RibbonItem class is the base class for items that can be used in a
	/// <see cref="C1.Win.Ribbon.C1Ribbon">C1Ribbon</see> and other <see cref="IRibbonControl">Ribbon controls</see>.
	/// <para>Some of the most commonly used RibbonItem-derived items are:
	/// <list type="bullet">
	/// <item><description><see cref="C1.Win.Ribbon.RibbonButton">RibbonButton</see></description></item>
	/// <item><description><see cref="C1.Win.Ribbon.RibbonCheckBox">RibbonCheckBox</see></description></item>
	/// <item><description><see cref="C1.Win.Ribbon.RibbonComboBox">RibbonComboBox</see></description></item>
	/// <item><description><see cref="C1.Win.Ribbon.RibbonToggleButton">RibbonToggleButton</see></description></item>
	/// <item><description><see cref="C1.Win.Ribbon.RibbonGroup">RibbonGroup</see></description></item>
	/// <item><description><see cref="C1.Win.Ribbon.RibbonTab">RibbonTab</see></description></item>
	/// </list>
	/// </para>
	/// </remarks>
	[ToolboxItem(false), DesignTimeVisible(false)]
	[Designer("C1.Win.Ribbon.Design.RibbonItemDesigner")]
	public abstract class RibbonItem : Component, IRibbonItem, ISupportDpi
	{
		/// <summary>
		/// Initializes a new instance of the RibbonItem class.
		/// </summary>
		internal RibbonItem()
		{
			// Construction order matters: InitializeItem creates SharedItem and XRibbonElement,
			// which InitializeProperties and InitializeUia then write through. Every property
			// getter here dereferences SharedItem, so a derived InitializeItem must assign it
			// before returning.
			InitializeItem();
			InitializeProperties();
			InitializeUia();
		}

		#region Initialization

		/// <summary>
		/// Creates the shared item and the visualization element of this item.
		/// </summary>
		internal abstract void InitializeItem();

		/// <summary>
		/// Sets the default property values of this item.
		/// </summary>
		internal abstract void InitializeProperties();

		#endregion

		#region Disposal

		/// <summary>
		/// Detaches this item from the <see cref="IRibbonControl">Ribbon control</see> and releases 
		/// all the resources used by the RibbonItem.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Detach()
		{
			// Detach is idempotent; a second call, for example from Dispose after an explicit
			// Detach, returns here without touching the designer or SharedItem again.
			if (m_detached)
				return;
			if (RibbonControl != null)
			{
				IRibbonClientDesigner cd = RibbonControl.ClientDesigner;
				if (cd != null)
					cd.RemoveFloatieOwner(XRibbonElement);
			}
			// Dependant elements are released before this element is removed as a forward floatie
			// of the shared item, so derived items still see their shared state while they clean
			// up.
			DetachDependantElements();
			SharedItem.RemoveForwardFloatie(XRibbonElement);
			m_detached = true;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the RibbonItem and optionally releases
		/// the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release 
		///	only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Detach runs before base.Dispose so the designer and SharedItem are still reachable
			// while floatie links are removed.
			if (disposing)
				Detach();
			base.Dispose(disposing);
			// IsDisposed guards the owner-collection removal and the release of SharedItem, so a
			// repeated Dispose does not dereference the null SharedItem left by the first one.
			if (!IsDisposed)
			{
				if (disposing)
				{
					if (ItemOwner != null)
					{
						// The item may sit in any one of three owner lists. They are searched in
						// order Items, ExtraItems, RightPaneItems, and only the first list holding
						// this exact reference loses it. IndexOfRef matches by reference, which
						// matters because Equals treats clones that share a SharedItem as equal.
						int index = -1;
						RibbonItemCollectionBase collection = ItemOwner.GetItems(ItemListType.Items);
						if (collection != null)
							index = collection.IndexOfRef(this);
						if (index >= 0)
							collection.RemoveAtInternal(index);
						else
						{
							collection = ItemOwner.GetItems(ItemListType.ExtraItems);
							if (collection != null)
								index = collection.IndexOfRef(this);
							if (index >= 0)
								collection.RemoveAtInternal(index);
							else
							{
								collection = ItemOwner.GetItems(ItemListType.RightPaneItems);
								if (collection != null)
									index = collection.IndexOfRef(this);
								if (index >= 0)
									collection.RemoveAtInternal(index);
							}
						}
					}
					// SharedItem is cleared only after the element is disposed. From here on,
					// property accessors that read SharedItem without a null check will throw,
					// while Equals, GetHashCode and the event remove accessors fall back on a null
					// test.
					XRibbonElement.Dispose();
					SharedItem = null;
				}
				IsDisposed = true;
			}
		}

		/// <summary>
		/// Populates this item's UIA-relevant Ribbon elements.
		/// </summary>
		internal virtual void InitializeUia()
		{
		}

		/// <summary>
		/// Releases the elements that depend on this item when it is detached.
		/// </summary>
		internal virtual void DetachDependantElements()
		{
		}

		#endregion

		#region Va_Design-destined methods

		/// <summary>
		/// Clears the property values of the item's design-time collections.
		/// </summary>
		/// <param name="cd">The <see cref="IRibbonClientDesigner">Designer</see>
		/// that this item is associated with.</param>
		public virtual void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
		}

		/// <summary>
		/// When defined in the derived class, initializes collections of this one to ensure their own item owner.
		/// </summary>
		internal virtual void SetItemCollectionsOwner(RibbonItem sourceItem)
		{
		}

		/// <summary>
		/// Used in XML code generation to instantiate a specific RibbonItem.
		/// </summary>
		/// <param name="collection">The RibbonItemCollection where this RibbonItem belongs to.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void InitializeNew(RibbonItemCollection collection)
		{
		}

		/// <summary>
		/// Gets the display text for item collection editor.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual string GetCollectionEditorDisplayText()
		{
			return null;
		}

		#endregion

		#region IRibbonItem

		bool IRibbonItem.Initializing
		{
			// With no hosting control, the item counts as still initializing, which matches
			// EventsDisabled returning true in that state.
			get { return RibbonControl == null || RibbonControl.Initializing; }
		}

		string IRibbonItem.Name
		{
			get { return Name; }
		}

		IRibbonControl IRibbonItem.RibbonControl
		{
			get { return RibbonControl; }
			set { SetRibbonControl(value); }
		}

		bool IRibbonItem.ParentVisible
		{
			// When SharedItem is null the item reports a visible parent chain. Otherwise both its
			// own Visible flag and the shared parent visibility must be true.
			get { return SharedItem == null || Visible && SharedItem.ParentVisible; }
		}

		void IRibbonItem.OnParentVisibleUpdated()
		{
			UpdateParentVisible();
		}

		IRibbonItem IRibbonItem.Owner
		{
			get { return ItemOwner; }
		}

		IContainer IRibbonItem.Container
		{
			get { return Container; }
		}

		void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase collection)
		{
			SetOwner(owner, collection as RibbonItemCollectionBase);
		}

		internal virtual void SetOwner(IRibbonItem owner, RibbonItemCollectionBase collection)
		{
			// Owner and collection are stored before SetRibbonControl so that code reached from
			// there, for example GetItems in derived items, sees the new owner.
			// UpdateParentVisible runs last because ParentVisible depends on the new owner chain.
			ItemOwner = owner;
			OwnerCollection = collection;
			// A null owner detaches from the owner but keeps the previous RibbonControl, since
			// SetRibbonControl ignores null anyway.
			if (owner != null)
				SetRibbonControl(owner.RibbonControl);
			UpdateParentVisible();
		}

		RibbonItemTypeCode IRibbonItem.TypeCode
		{
			get { return TypeCode; }
		}

		Element IRibbonItem.ThisElement
		{
			get { return XRibbonElement; }
		}

		string IRibbonItem.TextLabel
		{
			get { return GetTextLabel(); }
		}

		RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
		{
			return GetItems(listType);
		}

		ElementList IRibbonItem.GetElements(ItemListType listType)
		{
			return GetElements(listType);
		}

		System.Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
		{
			return GetEditorNewItemTypes(listType);
		}

		bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType itemList)
		{
			return IsValidItem(item, itemList);
		}

		string IRibbonItem.GetEditorCaption(ItemListType listType)
		{
			return GetEditorCaption(listType);
		}


		/// <summary>
		/// Returns true only when the control actually changes. Assigning the same control, or
		/// null, is a no-op and returns false, so the old control is never cleared here.
		/// </summary>
		internal virtual bool SetRibbonControl(IRibbonControl value)
		{
			if (value != null)
			{
				IRibbonClientDesigner cd;
				if (RibbonControl != null)
				{
					if (RibbonControl == value)
						return false;
					// The floatie registration moves from the old designer to the new one. Without
					// the removal, the old designer would keep a reference to this element.
					cd = RibbonControl.ClientDesigner;
					if (cd != null)
						cd.RemoveFloatieOwner(XRibbonElement);
				}
				RibbonControl = value;
				cd = value.ClientDesigner;
				if (cd != null)
					cd.AddItemFloatieOwner(this);
				// During bulk initialization, cloning floatie properties is skipped; it happens
				// only when the item joins a control that is already initialized.
				if (!RibbonControl.Initializing)
					XRibbonElement.CloneFloatiePropertiesAsDependantKeys();
				// Child collections get the new control propagated, in order Items,
				// RightPaneItems, ExtraItems, so nested items register with the same designer.
				RibbonItemCollectionBase collection = GetItems(ItemListType.Items);
				if (collection != null)
					collection.InitElement(RibbonControl);
				collection = GetItems(ItemListType.RightPaneItems);
				if (collection != null)
					collection.InitElement(RibbonControl);
				collection = GetItems(ItemListType.ExtraItems);
				if (collection != null)
					collection.InitElement(RibbonControl);
				return true;
			}
			return false;
		}

		internal virtual RibbonItemTypeCode TypeCode
		{
			get { return RibbonItemTypeCode.Abstract; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			return null;
		}

		internal virtual ElementList GetElements(ItemListType listType)
		{
			return null;
		}

		internal virtual System.Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			return null;
		}

		internal virtual bool IsValidItem(IRibbonItem item, ItemListType itemList)
		{
			return true;
		}

		internal virtual string GetEditorCaption(ItemListType listType)
		{
			return null;
		}

		internal virtual string GetTextLabel()
		{
			return string.Empty;
		}

		#endregion

		#region Persisterability

		/// <summary>
		/// Creates the a RibbonItem based on the specified XmlNode.
		/// </summary>
		/// <param name="nd">The XmlNode representing a RibbonItem.</param>
		/// <param name="rc">The object which uses this RibbonItem during its serialization or deserialization.</param>
		/// <returns>A RibbonButton, RibbonCheckBox, RibbonComboBox, or RibbonToggleButton.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static RibbonItem Create(XmlNode nd, ISupportDeserialization rc)
		{
			RibbonItem item;
			// The XML element name selects the concrete type. Names are matched case-sensitively,
			// so "Button" falls through to the default branch.
			switch (nd.Name)
			{
				case "backstageViewTab":
					item = new BackstageViewTab();
					break;
				case "button":
					item = new RibbonButton();
					break;
				case "checkBox":
					item = new RibbonCheckBox(); 
					break;
				case "radioButton":
					item = new RibbonRadioButton(); 
					break;
				case "colorPicker":
					item = new RibbonColorPicker(); 
					break;
				case "colorPickerItem":
					item = new RibbonColorPickerItem();
					break;
				case "comboBox":
					item = new RibbonComboBox(); 
					break;
				case "datePicker":
					item = new RibbonDatePicker();
					break;
				case "editBox":
					item = new RibbonEditBox(); 
					break;
				case "fontComboBox":
					item = new RibbonFontComboBox(); 
					break;
				case "gallery":
					item = new RibbonGallery(); 
					break;
				case "galleryItem":
					item = new RibbonGalleryItem(); 
					break;
				case "labelControl":
					item = new RibbonLabel(); 
					break;
				case "listItem": 
					item = new RibbonListItem(); 
					break;
				case "menu":
					item = new RibbonMenu(); 
					break;
				case "numericBox":
					item = new RibbonNumericBox();
					break;
				case "progressBar":
					item = new RibbonProgressBar(); 
					break;
				case "separator":
					item = new RibbonSeparator(); 
					break;
				case "splitButton":
					item = new RibbonSplitButton(); 
					break;
				case "textBox":
					item = new RibbonTextBox(); 
					break;
				case "timePicker":
					item = new RibbonTimePicker();
					break;
				case "toggleButton":
					item = new RibbonToggleButton(); 
					break;
				case "toggleGroup":
					item = new RibbonToggleGroup(); 
					break;
				case "toolBar":
					item = new RibbonToolBar(); 
					break;
				case "trackBar":
					item = new RibbonTrackBar(); 
					break;
				default:
					// there may be custom RibbonItem that needs to be deserialized -- let the user create it:
					ControlHostFromXmlNodeEventArgs e = new ControlHostFromXmlNodeEventArgs(nd);
					// With rc null, no handler can supply an instance, so an unknown element name
					// always ends in ArgumentException.
					if (rc != null)
						rc.RaiseControlHostFromXml(e);
					// A handler that returns a non-RibbonItem control host counts the same as no
					// handler: the cast yields null and the method throws.
					item = e.ControlHost as RibbonItem;
					if (item == null)
						throw new ArgumentException(string.Format(Strings.MiscStrings.UnknownItemType, nd.Name));
					break;
			}
			// Only the id is read here. The remaining attributes are read later by Load, which
			// needs RibbonControl for QAT placement.
			item.Name = XmlUtil.Read(nd, "id", string.Empty);
			return item;
		}

		internal void Load(XmlNode node)
		{
			string str = XmlUtil.Read(node, "tag", string.Empty);
			// An empty or missing tag attribute leaves Tag untouched, so a non-string Tag set
			// earlier survives loading.
			if (str.Length > 0)
				Tag = str;
			ToolTip = XmlUtil.Read(node, "toolTip", string.Empty);
			Description = XmlUtil.Read(node, "description", string.Empty);
			Visible = XmlUtil.Read(node, "visible", true);
			Enabled = XmlUtil.Read(node, "enabled", true);
			ShowInSimplified = XmlUtil.Read(node, "showInSimplified", true);
			CanBeAddedToQat = XmlUtil.Read(node, "canBeAddedToQat", true);
			// A missing attribute resets the value to Any. An unrecognized name makes Enum.Parse
			// throw instead of falling back.
			str = XmlUtil.Read(node, "supportedGroupSizing", string.Empty);
			if (str.Length > 0)
				SupportedGroupSizing = (SupportedGroupSizing)Enum.Parse(typeof(SupportedGroupSizing), str);
			else
				SupportedGroupSizing = SupportedGroupSizing.Any;
			// QAT positions are restored only for items that can be added to the QAT and whose
			// control is a C1Ribbon flagged with m_asRibbonControl. A status bar host skips this
			// block.
			if (XRibbonElement.CanBeAddedToQat)
			{
				C1Ribbon ribbon = RibbonControl as C1Ribbon;
				if (ribbon != null && ribbon.m_asRibbonControl)
				{
					int qatIndex = XmlUtil.Read(node, "qatIndex", -1);
					int hotIndex = XmlUtil.Read(node, "hotIndex", -1);
					if (qatIndex >= 0)
					{
						ribbon.Qat.ItemLinks.Add(this);
						if (hotIndex < 0)
						{
							// m_qatifiedIndexFlags packs the QAT index in the low 16 bits and the
							// hot-menu index in the high 16 bits. For example, qatIndex 3 with
							// hotIndex 2 gives 3 | (2 << 16) = 131075. An index of 65536 or more
							// would collide with the other half.
							SharedItem.m_qatifiedIndexFlags = qatIndex;
						}
						else
						{
							ribbon.Qat.HotItemLinks.Add(this);
							SharedItem.m_qatifiedIndexFlags = qatIndex | (hotIndex << 16);
						}
					}
					else if (hotIndex >= 0)
					{
						ribbon.Qat.HotItemLinks.Add(this);
						// An item that appears only in the hot menu keeps a zero low half, so its
						// flags carry no QAT index.
						SharedItem.m_qatifiedIndexFlags = (hotIndex << 16);
					}
				}
			}
		}

		internal void Save(XmlWriter writer)
		{
			XmlUtil.Write(writer, "id", Name, string.Empty);
			// Only string tags are persisted, so other Tag objects are lost on a save and load
			// round trip.
			if (Tag is string)
				XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
			XmlUtil.Write(writer, "toolTip", ToolTip, string.Empty);
			XmlUtil.Write(writer, "description", Description, string.Empty);
			XmlUtil.Write(writer, "visible", Visible, true);
			XmlUtil.Write(writer, "enabled", Enabled, true);
			XmlUtil.Write(writer, "showInSimplified", ShowInSimplified, true);
			XmlUtil.Write(writer, "canBeAddedToQat", CanBeAddedToQat, true);
			// Written directly rather than through XmlUtil.Write, with Any as the omitted default,
			// which matches Load's fallback for a missing attribute.
			if (SupportedGroupSizing != SupportedGroupSizing.Any)
				writer.WriteAttributeString("supportedGroupSizing", SupportedGroupSizing.ToString());
			if (XRibbonElement.CanBeAddedToQat)
			{
				C1Ribbon ribbon = RibbonControl as C1Ribbon;
				if (ribbon != null)
				{
					// IndexOf returns -1 when the item is absent, which equals the default, so
					// absent positions are not written. Load reads the same -1 default for a
					// missing attribute.
					XmlUtil.Write(writer, "qatIndex", ribbon.Qat.Items.IndexOf(this), -1);
					XmlUtil.Write(writer, "hotIndex", ribbon.Qat.MenuItems.IndexOf(this), -1);
				}
			}
		}

		/// <summary>
		/// Loads the properties for this RibbonItem from a XmlNode.
		/// </summary>
		/// <param name="node">The XmlNode of the RibbonItem.</param>
		/// <param name="rc">The object which uses this RibbonItem during its serialization or deserialization.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Load(XmlNode node, ISupportDeserialization rc)
		{
		}

		/// <summary>
		/// Saves the properties of this RibbonItem into an XmlWriter.
		/// </summary>
		/// <param name="writer">The XmlWriter of the RibbonItem.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Save(XmlWriter writer, ISupportDeserialization rc)
		{
		}

		#endregion

		#region Equality

		/// <summary>
		/// Determines whether the specified System.Object is equal to the current System.Object.
		/// </summary>
		/// <param name="obj">
		/// The System.Object to compare with the current System.Object.
		/// </param>
		/// <returns>
		/// true if the specified System.Object is equal to the current System.Object; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Items sharing one SharedItem, meaning synchronized copies, compare equal. A disposed
			// item, whose SharedItem is null, falls back to reference equality.
			if (SharedItem == null)
				return base.Equals(obj);
			RibbonItem item = obj as RibbonItem;
			return item != null && SharedItem == item.SharedItem;
		}

		/// <summary>
		/// Determines whether the two specified item instances has the same instance values.
		/// </summary>
		/// <param name="item1">
		/// A RibbonItem to test for equality.
		/// </param>
		/// <param name="item2">
		/// A RibbonItem to test for equality.
		/// </param>
		/// <returns>
		/// true if the two specified item instances has the same instance value; otherwise, false.
		/// </returns>
		public static bool operator ==(RibbonItem item1, RibbonItem item2)
		{
			// object.Equals handles null on either side before calling the overridden Equals, so
			// comparing an item with null does not throw.
			return object.Equals(item1, item2);
		}

		/// <summary>
		/// Determines whether the two specified item instances have different instance values.
		/// </summary>
		/// <param name="item1">
		/// A RibbonItem to test for inequality.
		/// </param>
		/// <param name="item2">
		/// A RibbonItem to test for inequality.
		/// </param>
		/// <returns>
		/// true if the two specified item instances have different instance values; otherwise, false.
		/// </returns>
		public static bool operator !=(RibbonItem item1, RibbonItem item2)
		{
			return !object.Equals(item1, item2);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			// The hash follows SharedItem to stay consistent with Equals. After Dispose nulls
			// SharedItem the hash changes, so an item used as a dictionary key must be removed
			// before it is disposed.
			if (SharedItem != null)
				return SharedItem.GetHashCode();
			return base.GetHashCode();
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the value indicating whether this RibbonItem can be shown in a simplified view.
		/// </summary>
		[DefaultValue(true)]
		[C1Category("Behavior")]
		[C1Description("RibbonItem.ShowInSimplified", "The value indicating whether this RibbonItem can be shown in a simplified view.")]
		public virtual bool ShowInSimplified
		{
			get { return SharedItem.ShowInSimplified; }
			set { SharedItem.ShowInSimplified = value; }
		}

		#endregion

		#region Data-destined properties

		/// <summary>
		/// Gets a value indicating whether this RibbonItem has been disposed.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Gets or sets the <see cref="T:System.ComponentModel.ISite" /> of this <see cref="T:System.ComponentModel.Component" />.
		/// </summary>
		/// <returns> The <see cref="T:System.ComponentModel.ISite"/> of a component, or null if the component does not have a site.</returns>
		public override ISite Site
		{
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
			get { return base.Site; }
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
			set
			{
				// m_preventSyncSiteName stops recursion: each sibling's setter sees the flag and
				// assigns its own base.Site, so the loop below touches every sync element exactly
				// once.
				if (SharedItem == null || SharedItem.m_preventSyncSiteName)
				{
					base.Site = value;
					return;
				}
				SharedItem.m_preventSyncSiteName = true;
				// Let all synchronized siblings share the same site name.
				foreach (XRibbonElement element in SharedItem.SyncElements)
				{
					((RibbonItem)element.RibbonItem).Site = value;
				}
				// The flag is not reset inside a finally block, so an exception thrown by a
				// sibling's setter leaves it set and later assignments stop synchronizing.
				SharedItem.m_preventSyncSiteName = false;
			}
		}

		/// <summary>
		/// Gets or sets the identifier of this item -- the value of the field where the control is instantiated.
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get
			{
				// When sited, the designer site name overrides the stored name. The setter still
				// writes m_name, so an assigned value is shown again only once the item has no
				// site.
				if (Site == null)
					return SharedItem.m_name;
				return Site.Name;
			}
			set
			{
				SharedItem.m_name = value;
			}
		}

		/// <summary>
		/// Indicates whether the property is to be serialized.
		/// </summary>
		/// <remarks>This property is typically used by the design surface.</remarks>
		/// <returns>
		/// True if the property is to be serialized.
		/// </returns>
		protected bool ShouldSerializeName()
		{
			// Name and ID are mutually exclusive for serialization: PermanentIDs on the control
			// selects ID, and otherwise Name is used, including when there is no control yet.
			return RibbonControl == null || !RibbonControl.PermanentIDs;
		}


		/// <summary>
		/// Gets or sets the identifier of this item.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string ID
		{
			get { return SharedItem.m_name; }
			set { SharedItem.m_name = value; }
		}

		/// <summary>
		/// Indicates whether the property is to be serialized.
		/// </summary>
		/// <remarks>This property is typically used by the design surface.</remarks>
		/// <returns>True if the property is to be serialized.</returns>
		protected bool ShouldSerializeID()
		{
			return RibbonControl != null && RibbonControl.PermanentIDs;
		}		/// <summary>
		/// Gets or sets a value indicating whether this item can be added to
		/// the Quick Access Toolbar.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DefaultValue(true)]
		public virtual bool CanBeAddedToQat
		{
			get { return SharedItem.m_canBeAddedToQat; }
			set { SharedItem.m_canBeAddedToQat = value; }
		}

		/// <summary>
		/// Gets or sets the description of this RibbonItem.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[C1Category("Appearance")]
		[C1Description("RibbonItem.Description", "Gets or sets the description for this RibbonItem.")]
		public virtual string Description
		{
			get { return SharedItem.m_description; }
			set { SharedItem.m_description = value; }
		}

		/// <summary>
		/// Imposes a restriction on sizing the item when it appears on a <see cref="RibbonGroup"/>.
		/// </summary>
		[DefaultValue(SupportedGroupSizing.Any)]
		[C1Category("Appearance")]
		[C1Description("RibbonItem.SupportedGroupSizing", "Imposes a restriction on sizing the item when it appears on a RibbonGroup.")]
		public virtual SupportedGroupSizing SupportedGroupSizing
		{
			get { return SharedItem.m_supportedGroupSizing; }
			set { SharedItem.m_supportedGroupSizing = value; }
		}

		/// <summary>
		/// Gets or sets the ToolTip string.
		/// </summary>
		[Localizable(true)]
		[C1Category("Behavior")]
		[C1Description("RibbonItem.ToolTip", "Gets or sets the ToolTip string.")]
		[Editor("C1.Win.Ribbon.Design.ToolTipEditor", typeof(UITypeEditor))]
		public virtual string ToolTip
		{
			get { return SharedItem.m_toolTip; }
			set { SharedItem.m_toolTip = value; }
		}
		
		/// <summary>
		/// Indicates whether the property is to be serialized.
		/// </summary>
		/// <remarks>This property is typically used by the design surface.</remarks>
		/// <returns>
		/// True if the property is to be serialized.
		/// </returns>
		protected virtual bool ShouldSerializeToolTip()
		{
			return ToolTip != null && ToolTip.Length > 0;
		}

		/// <summary>
		/// Resets the ToolTip to its default value.
		/// </summary>
		/// <remarks>This method is typically used by the design environment.</remarks>
		protected virtual void ResetToolTip()
		{
			ToolTip = string.Empty;
		}

		/// <summary>
		/// Gets or sets whether this RibbonItem is enabled.
		/// </summary>
		[DefaultValue(true)]
		[C1Category("Behavior")]
		[C1Description("RibbonItem.Enabled", "Gets or sets whether this RibbonItem is enabled.")]
		public virtual bool Enabled
		{
			get { return SharedItem.m_enabled; }
			set
			{
				SharedItem.m_enabled = value;
				// Enabled changes are stored but not repainted while events are disabled, which
				// covers no control, initialization, detached or disposed.
				if (!EventsDisabled)
					((Control)RibbonControl).Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether this RibbonItem is visible.
		/// </summary>
		[DefaultValue(true)]
		[C1Category("Behavior")]
		[C1Description("RibbonItem.Visible", "Gets or sets whether this RibbonItem is visible.")]
		public virtual bool Visible
		{
			get { return SharedItem.m_visible; }
			set
			{
				// Unchanged values return early so the parent-visibility cascade runs only on a
				// real change.
				if (Visible != value)
				{
					SharedItem.m_visible = value;
					UpdateParentVisible();
				}
			}
		}

		/// <summary>
		/// Gets or sets user data associated with the RibbonItem.
		/// </summary>
		[DefaultValue((string)null)]
		[TypeConverter(typeof(StringConverter))]
		[C1Category("Data")]
		[C1Description("RibbonItem.Tag", "User-defined data associated with the RibbonItem.")]
		public object Tag
		{
			get { return SharedItem.m_tag; }
			set { SharedItem.m_tag = value; }
		}

		/// <summary>
		/// Gets the OwnerControl of the RibbonItem.
		/// </summary>
		/// <value>The windows control that is the parent of the RibbonItem.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control OwnerControl
		{
			get { return RibbonControl as Control; }
		}

		/// <summary>
		/// Gets a reference to the Ribbon control that contains this RibbonItem.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1Ribbon Ribbon
		{
			get { return RibbonControl as C1Ribbon; }
		}

		/// <summary>
		/// Gets a RibbonStatusBar that is the parent of this RibbonItem.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1StatusBar StatusBar
		{
			get { return RibbonControl as C1StatusBar; }
		}

		/// <summary>
		/// Gets the Parent of a RibbonItem.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Parent
		{
			get { return ItemOwner; }
		}

		/// <summary>
		/// Gets the collection that this RibbonItem belongs to.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonItemCollectionBase OwnerCollection { get; private set; }

		/// <summary>
		/// Gets a RibbonTab that is the parent of a RibbonItem.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTab Tab
		{
			get
			{
				RibbonGroup g = Group;
				if (g != null)
					return g.TabDirect;
				return null;
			}
		}

		/// <summary>
		/// Gets a RibbonTab that is the direct parent of a RibbonItem.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTab TabDirect
		{
			get
			{
				RibbonGroup g = GroupDirect;
				if (g != null)
					return g.TabDirect;
				return null;
			}
		}

		/// <summary>
		/// Gets a RibbonGroup that contains this RibbonItem.
		/// </summary>
		/// <remarks>If this RibbonItem belongs to the Quick Access Toolbar, this property returns null.</remarks>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonGroup Group
		{
			get
			{
				if (SharedItem != null)
				{
					// Each synchronized copy's owner chain is searched for its outermost
					// RibbonGroup. A chain that passes through the QAT is skipped, so a QAT copy
					// defers to a copy that sits in a group. If no copy qualifies, the nearest
					// group of this instance is used.
					foreach (XRibbonElement element in SharedItem.SyncElements)
					{
						RibbonGroup group = null;
						IRibbonItem item = element.RibbonItem.Owner;
						while (item != null)
						{
							if (item is RibbonGroup)
								group = (RibbonGroup)item;
							if (item is RibbonQat)
							{ // it is QAT item
								group = null;
								break;
							}
							item = item.Owner;
						}
						if (group != null)
							return group;
					}
				}
				return GroupDirect;
			}
		}

		/// <summary>
		/// Gets a RibbonGroup that is the direct owner of this RibbonItem.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonGroup GroupDirect
		{
			get
			{
				RibbonGroup group = null;
				IRibbonItem item = ItemOwner;
				while (item != null)
				{
					group = item as RibbonGroup;
					if (group != null) break;
					item = item.Owner;
				}

				return group;
			}
		}

		/// <summary>
		/// Gets the control hosting this RibbonItem.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRibbonControl RibbonControl { get; private set; }

		/// <summary>
		/// Gets the parent of this RibbonItem.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRibbonItem ItemOwner { get; private set; }

		/// <summary>
		/// Gets or sets the visualization <see cref="Element"/> of this RibbonItem.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XRibbonElement XRibbonElement { get; set; }

		/// <summary>
		/// Gets or sets the object providing properties stored in this item and shared with <see cref="XRibbonElement"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SharedItem SharedItem { get; set; }

		internal bool EventsDisabled
		{
			// Events stay suppressed until the item is hosted and initialization ends, and always
			// after Detach or Dispose.
			get { return RibbonControl == null || RibbonControl.Initializing || m_detached || IsDisposed; }
		}

		internal C1.Win.Accessibility.UiaItem UiaItem
		{
			get { return m_uiaItem; }
			set { m_uiaItem = value; }
		}

		#endregion

		#region Mouse events

		/// <summary>
		/// Occurs as the mouse pointer enters the Item.
		/// </summary>
		[C1Category("Mouse")]
		[C1Description("RibbonItem.MouseEnter", "Fires when the mouse enters the item.")]
		public event EventHandler MouseEnter
		{
			// The add accessor throws after Dispose because SharedItem is null, while remove
			// tolerates that state so handlers can unsubscribe during teardown.
			add { SharedItem.MouseEnter += value; }
			remove
			{
				if (SharedItem != null)
					SharedItem.MouseEnter -= value;
			}
		}

		/// <summary>
		/// Raises the MouseEnter event.
		/// </summary>
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected virtual void OnMouseEnter(EventArgs e)
		{
			// Handlers live on SharedItem, so all synchronized copies share one invocation list,
			// and sender is whichever copy raised the event.
			EventHandler h = SharedItem.m_mouseEnter;
			if (h != null)
				h(this, e);
		}

		internal void RaiseOnMouseEnter()
		{
			if (!IsDisposed)
			{
				OnMouseEnter(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.MouseEnter);
			}
		}

		/// <summary>
		/// Occurs as the mouse pointer leaves the Item.
		/// </summary>
		[C1Category("Mouse")]
		[C1Description("RibbonItem.MouseLeave", "Fires when the mouse leaves the item.")]
		public event EventHandler MouseLeave
		{
			add { SharedItem.MouseLeave += value; }
			remove
			{
				if (SharedItem != null)
					SharedItem.MouseLeave -= value;
			}
		}

		/// <summary>
		/// Raises the MouseLeave event.
		/// </summary>
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected virtual void OnMouseLeave(EventArgs e)
		{
			EventHandler h = SharedItem.m_mouseLeave;
			if (h != null)
				h(this, e);
		}

		internal void RaiseOnMouseLeave()
		{
			if (!IsDisposed)
			{
				OnMouseLeave(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.MouseLeave);
			}
		}

		#endregion

		#region ISupportDpi

		int ISupportDpi.LogicalToDeviceUnits(int value)
		{
			return LogicalToDeviceUnits(value);
		}

		Size ISupportDpi.LogicalToDeviceUnits(Size value)
		{
			// The Size, Thickness and bitmap overloads forward to RibbonControl without a null
			// check, unlike the int overload, which returns the value unscaled when unhosted.
			return ((ISupportDpi)RibbonControl).LogicalToDeviceUnits(value);
		}

		void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap bitmap)
		{
			RibbonControl.ScaleBitmapLogicalToDevice(ref bitmap);
		}

		Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
		{
			return ((ISupportDpi)RibbonControl).LogicalToDeviceUnits(left, top, right, bottom);
		}

		Thickness ISupportDpi.LogicalToDeviceThickness(Thickness value)
		{
			return RibbonControl.LogicalToDeviceThickness(value);
		}

		internal int LogicalToDeviceUnits(int value)
		{
			if (RibbonControl == null) return value;
			return ((ISupportDpi)RibbonControl).LogicalToDeviceUnits(value);
		}

		#endregion

		#region Implementation (private)

		private bool m_detached;
		private C1.Win.Accessibility.UiaItem m_uiaItem;

		private void UpdateParentVisible()
		{
			// Work happens only when the accumulated value differs from the cached one, which
			// stops the recursive cascade at subtrees whose state is unchanged.
			bool accumulatedParentVisible = ((IRibbonItem)this).ParentVisible;
			if (SharedItem.AccumulatedParentVisible != accumulatedParentVisible)
			{
				// Let the children of this item know that the visibility of one of their owners may 
				// have changed (and it's up to them to recognize).
				RibbonItemCollectionBase collection = GetItems(ItemListType.Items);
				if (collection != null)
					collection.InitVisibleParents();
				collection = GetItems(ItemListType.RightPaneItems);
				if (collection != null)
					collection.InitVisibleParents();
				collection = GetItems(ItemListType.ExtraItems);
				if (collection != null)
					collection.InitVisibleParents();

				// Let itself know that it's visibility should be recalculated.
				SharedItem.OnParentVisibleUpdated(accumulatedParentVisible);
			}
		}

		internal virtual RibbonItem MyMemberwiseClone()
		{
			// The shallow copy still shares SharedItem with the source until InitializeItem runs.
			// Owner, collection and control are cleared so the clone starts unattached and
			// SetRibbonControl treats its first host as new.
			RibbonItem item = (RibbonItem)this.MemberwiseClone();
			item.ItemOwner = null;
			item.OwnerCollection = null;
			item.RibbonControl = null;
			// Reset because MemberwiseClone copies the source's disposed flag. m_detached is
			// copied too and is not reset here.
			item.IsDisposed = false;
			item.InitializeItem();
			// The new element is registered as a synchronized copy, which is what lets Equals,
			// Group and Site treat the clone and the source as one item.
			SharedItem.CopiedItemCreated(item.XRibbonElement);
			item.InitializeUia();
			// let collection items support efficient cloning:
			item.SetItemCollectionsOwner(this);
			if (Site != null)
			{
				// The flag makes the clone's Site setter assign only its own site, without
				// renaming the other sync siblings, which already share this site.
				SharedItem.m_preventSyncSiteName = true;
				item.Site = Site;
				SharedItem.m_preventSyncSiteName = false;
			}
			return item;
		}

		internal void RaiseRibbonEvent(RibbonEventType eventType)
		{
			if (!EventsDisabled)
				RibbonControl.RaiseRibbonEvent(this, eventType);
		}

		#endregion
	}
}
