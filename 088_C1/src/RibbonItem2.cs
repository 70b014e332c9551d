using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Resources;
using System.Xml;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

/// <summary>
/// Represents an abstract base class for RibbonItem objects.
/// </summary>
[DesignTimeVisible(false)]
[ToolboxItem(false)]
[Designer("C1.Win.Ribbon.Design.RibbonItemDesigner")]
public abstract class RibbonItem2 : Component, IRibbonItem, ISupportDpi
{
	// fields:
	private bool _isDetached;
	private C1.Win.Accessibility.UiaItem _itemUiaField;

	#region ** constructor and initialization

	internal abstract void InitializeItem();

	internal abstract void InitializeEvents();

	/// <summary>
	/// Creates a new instance of RibbonItem.
	/// </summary>
	internal RibbonItem2()
	{
		// The order matters: InitializeItem creates the element that InitializeEvents and
		// InitializeDefaults rely on. These are virtual calls made from the constructor, so
		// overrides run before derived constructors.
		InitializeItem();
		InitializeEvents();
		InitializeDefaults();
	}
	/// <summary>
	/// Removes this RibbonItem from
	/// owner's item collection, and also unregisters all
	/// event handlers registered by this RibbonItem (including
	/// event handlers of owner classes).
	/// </summary>
	/// <remarks>obsolete</remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void Detach()
	{
		// _isDetached makes Detach idempotent, so a later Dispose after an explicit Detach does no
		// second removal.
		if (!_isDetached)
		{
			if (RibbonControl != null)
			{
				IRibbonClientDesigner cd = RibbonControl.ClientDesigner;
				if (cd != null) cd.RemoveFloatieOwner(XRibbonElement);
			}

			ReleaseResources();
			// This removes only this copy's element from the shared item. The other synced copies
			// keep it.
			SharedItem.RemoveElement(XRibbonElement);

			_isDetached = true;
		}
	}

	/// <summary>
	/// Releases the resources used by this RibbonItem.
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Detach runs before base.Dispose so floatie-owner registration and the shared element
			// are released while RibbonControl and SharedItem are still set.
			Detach();
		}

		base.Dispose(disposing);

		// custom dispose:
		if (!IsDisposed)
		{
			if (disposing)
			{
				// remove from collection
				if (ItemOwner != null)
				{
					// The item may sit in any of the three lists. They are searched in this order
					// and removal stops at the first list holding it. RemoveAtWithoutSync is used
					// so the removal is not mirrored to synced copies.
					int idx = -1;
					RibbonItemCollectionBase items = ItemOwner.GetItems(C1.Win.Ribbon.ItemListType.Items);
					if (items != null) idx = items.IndexOfRef(this);
					if (idx >= 0) { items.RemoveAtWithoutSync(idx); }
					else
					{
						items = ItemOwner.GetItems(C1.Win.Ribbon.ItemListType.ExtraItems);
						if (items != null) idx = items.IndexOfRef(this);
						if (idx >= 0) { items.RemoveAtWithoutSync(idx); }
						else
						{
							items = ItemOwner.GetItems(C1.Win.Ribbon.ItemListType.RightPaneItems);
							if (items != null) idx = items.IndexOfRef(this);
							if (idx >= 0) { items.RemoveAtWithoutSync(idx); }
						}
					}
				}

				// particulars:
				XRibbonElement.Dispose();
				// SharedItem is cleared after the element is disposed. After this, members that
				// read SharedItem without a null check, such as Name, Visible or the event adders,
				// throw.
				SharedItem = null;
			}

			IsDisposed = true;
		}
	}

	/// <summary>
	/// Fires when this item has been initialized.
	/// </summary>
	internal virtual void InitializeDefaults()
	{
	}

	/// <summary>
	/// This methos is overriden by descendant classes to unregister
	/// handlers and unregister owner classes.
	/// </summary>
	internal virtual void ReleaseResources()
	{
	}

	#endregion ** constructor and initialization

	#region ** clients (BackstageView) support
	/// <summary>
	/// Removes any collections directly added to the design surface from the item.
	/// </summary>
	public virtual void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
	{ }

	#endregion

	#region ** DeepCopy

	internal virtual void CopyStateFrom(RibbonItem2 src)
	{
	}
	#endregion ** DeepCopy

	#region ** event handling

	/// <summary>
	/// Reserved method, do not use it in code.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void InitializeNew(RibbonItemCollection2 collection)
	{
	}

	/// <summary>
	/// Reserved method, do not use it in code.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual string GetCollectionEditorDisplayText()
	{
		return null;
	}

	#endregion ** event handling

	#region ** IRibbonItem

	bool IRibbonItem.Initializing
	{
		get
		{
			// An item with no control counts as initializing.
			return RibbonControl == null || RibbonControl.Initializing;
		}
	}

	string IRibbonItem.Name
	{
		get { return Name; }
	}

	IRibbonControl IRibbonItem.RibbonControl
	{
		get
		{
			return RibbonControl;
		}
		set
		{
			SetRibbonControl(value);
		}
	}

	bool IRibbonItem.ParentVisible
	{
		get
		{
			// An item with no SharedItem counts as visible. Otherwise it is visible only when its
			// own Visible is true and the shared item is effectively visible.
			return SharedItem == null || Visible && SharedItem.IsEffectivelyVisible;
		}
	}

	void IRibbonItem.OnParentVisibleUpdated()
	{
		UpdateParentVisible();
	}

	IRibbonItem IRibbonItem.Owner
	{
		get { return ItemOwner; }
	}

	void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase collection)
	{
		SetOwner(owner, (object)collection as RibbonItemCollectionBase);
	}

	internal virtual void SetOwner(IRibbonItem owner, RibbonItemCollectionBase collection)
	{
		ItemOwner = owner;
		OwnerCollection = collection;

		// update ribbon control of image manager
		if (owner != null) SetRibbonControl(owner.RibbonControl);

		// Visibility is recomputed after the owner changes, because ParentVisible depends on the
		// new position.
		UpdateParentVisible();
	}

	RibbonItemTypeCode IRibbonItem.TypeCode
	{
		get { return GetTypeCode(); }
	}

	C1.Framework.Element IRibbonItem.ThisElement
	{
		get { return XRibbonElement; }
	}

	string IRibbonItem.TextLabel
	{
		get { return GetTextLabel(); }
	}

	RibbonItemCollectionBase IRibbonItem.GetItems(C1.Win.Ribbon.ItemListType listType)
	{
		return GetItems(listType);
	}

	ElementList IRibbonItem.GetElements(C1.Win.Ribbon.ItemListType listType)
	{
		return GetElements(listType);
	}

	Type[] IRibbonItem.GetEditorNewItemTypes(C1.Win.Ribbon.ItemListType listType)
	{
		return GetEditorNewItemTypes(listType);
	}

	bool IRibbonItem.IsValidItem(IRibbonItem item, C1.Win.Ribbon.ItemListType listType)
	{
		return IsValidItem(item, listType);
	}

	string IRibbonItem.GetEditorCaption(C1.Win.Ribbon.ItemListType listType)
	{
		return GetEditorCaption(listType);
	}

	internal virtual bool SetRibbonControl(IRibbonControl rc)
	{
		if (rc != null)
		{
			// remove from previous ribbon
			if (RibbonControl != null)
			{
				// special case: copy & paste
				if ((object)RibbonControl == (object)rc) return false;

				IRibbonClientDesigner prev = RibbonControl.ClientDesigner;
				// The floatie-owner registration moves from the previous control's designer to the
				// new one, so the item is never registered in two designers.
				if (prev != null) prev.RemoveFloatieOwner(XRibbonElement);
			}

			RibbonControl = rc;

			IRibbonClientDesigner cd = rc.ClientDesigner;
			if (cd != null) cd.AddItemFloatieOwner(this);

			// Drag state is reset only outside initialization, when the element is live on an
			// initialized control.
			if (!RibbonControl.Initializing)
			{
				XRibbonElement.ResetDragState();
			}

			// set ribbon control for all child items
			RibbonItemCollectionBase items = GetItems(ItemListType.Items);
			if (items != null) items.PropagateRibbonControl(RibbonControl);
			items = GetItems(ItemListType.RightPaneItems);
			if (items != null) items.PropagateRibbonControl(RibbonControl);
			items = GetItems(ItemListType.ExtraItems);
			if (items != null) items.PropagateRibbonControl(RibbonControl);

			// done
			return true;
		}

		// A null control is ignored, so an item keeps its control when set to a null owner.
		return false;
	}

	internal virtual RibbonItemTypeCode GetTypeCode()
	{
		return RibbonItemTypeCode.Abstract;
	}

	/// <summary>
	/// Reserved method, do not use it in code.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual RibbonItemCollectionBase GetItems(C1.Win.Ribbon.ItemListType listType)
	{
		return null;
	}

	internal virtual ElementList GetElements(C1.Win.Ribbon.ItemListType listType)
	{
		return null;
	}

	internal virtual Type[] GetEditorNewItemTypes(C1.Win.Ribbon.ItemListType listType)
	{
		// "null" means all RibbonItem types
		return null;
	}

	internal virtual bool IsValidItem(IRibbonItem item, C1.Win.Ribbon.ItemListType listType)
	{
		return true;
	}

	internal virtual string GetEditorCaption(C1.Win.Ribbon.ItemListType listType)
	{
		return null;
	}

	internal virtual string GetTextLabel()
	{
		return string.Empty;
	}

	#endregion ** IRibbonItem

	#region ** xml en/de-coding

	/// <summary>
	/// Creates a new instance of RibbonItem from given XmlNode.
	/// </summary>
	/// <param name="nd">Specifies the XmlNode to deserialize RibbonItem.</param>
	/// <param name="rc">Specifies the ISupportDeserialization reference to raise ControlHostFromXml event.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static RibbonItem2 Create(XmlNode nd, ISupportDeserialization rc)
	{
		RibbonItem2 item;

		switch (nd.Name)
		{
			case "backstageViewTab": item = new C1.Win.Ribbon.BackstageViewTab(); break;
			case "button": item = new ButtonControl(); break;
			case "checkBox": item = new CheckBoxItem(); break;
			case "radioButton": item = new RadioButton2(); break;
			case "colorPicker": item = new RibbonColorPicker2(); break;
			case "colorPickerItem": item = new ColorPickerItem2(); break;
			case "comboBox": item = new ComboBoxCore(); break;
			case "datePicker": item = new DatePickerItem(); break;
			case "editBox": item = new RibbonTextBoxVariant(); break;
			case "fontComboBox": item = new FontComboBox2(); break;
			case "gallery": item = new RibbonGallery2(); break;
			case "galleryItem": item = new GalleryItemModel(); break;
			case "labelControl": item = new ColorGroupLabel(); break;
			case "listItem": item = new GroupOwner(); break;
			case "menu": item = new RibbonMenuItem(); break;
			case "numericBox": item = new RibbonNumericBoxItem(); break;
			case "progressBar": item = new ProgressBarItem(); break;
			case "separator": item = new Separator2(); break;
			case "splitButton": item = new SplitButton2(); break;
			case "textBox": item = new RibbonTextBoxItem(); break;
			case "timePicker": item = new RibbonTimePicker(); break;
			case "toggleButton": item = new RibbonToggleButton2(); break;
			case "toggleGroup": item = new ToggleGroupItem(); break;
			case "toolBar": item = new ToolBarItem(); break;
			case "trackBar": item = new TrackBarItem(); break;
			default: // fire ControlHostFromXml event
				ControlHostFromXmlNodeEventArgs e = new ControlHostFromXmlNodeEventArgs(nd);
				if (rc != null) rc.RaiseControlHostFromXml(e);
				item = e.ControlHost;
				// An unknown node name becomes an item only when a ControlHostFromXml handler
				// supplies one. With no handler or a null ControlHost, an ArgumentException is
				// thrown.
				if (item == null)
					throw new ArgumentException(string.Format(C1.Win.Ribbon.Localization.Strings.MiscStrings.UnknownItemType, nd.Name));
				break;
		}

		// A missing id attribute gives an empty name.
		item.Name = XmlUtil.Read(nd, "id", string.Empty);
		return item;
	}

	internal void ReadXmlAttributes(XmlNode nd)
	{
		string s = XmlUtil.Read(nd, "tag", string.Empty);
		// An empty tag attribute leaves Tag as it was instead of setting it to an empty string.
		if (s.Length > 0) Tag = s;
		ToolTip = XmlUtil.Read(nd, "toolTip", string.Empty);
		Description = XmlUtil.Read(nd, "description", string.Empty);
		Visible = XmlUtil.Read(nd, "visible", true);
		Enabled = XmlUtil.Read(nd, "enabled", true);
		ShowInSimplified = XmlUtil.Read(nd, "showInSimplified", true);
		CanBeAddedToQat = XmlUtil.Read(nd, "canBeAddedToQat", true);

		s = XmlUtil.Read(nd, "supportedGroupSizing", string.Empty);
		if (s.Length > 0)
		{
			// Enum.Parse throws on a value that names no SupportedGroupSizing member, so a bad
			// attribute stops the whole read.
			SupportedGroupSizing sg = (SupportedGroupSizing)Enum.Parse(typeof(SupportedGroupSizing), s);
			SupportedGroupSizing = sg;
		}
		else
		{
			// An absent attribute resets sizing to Any rather than keeping the current value. This
			// matches the writer, which leaves Any out.
			SupportedGroupSizing = SupportedGroupSizing.Any;
		}

		// QAT is supported only in Ribbon
		if (XRibbonElement.CanBeAddedToQat)
		{
			RibbonControl2 ribbon = (object)RibbonControl as RibbonControl2;
			if ((object)ribbon != null && ribbon.QatHolder != null)
			{
				// load info for group links and hot item links
				int idx1 = XmlUtil.Read(nd, "qatIndex", -1);
				int idx2 = XmlUtil.Read(nd, "hotIndex", -1);
				if (idx1 >= 0)
				{
					ribbon.Qat.ItemLinks.Add(this);
					if (idx2 >= 0)
					{
						ribbon.Qat.HotItemLinks.Add(this);
						// Both QAT positions share one Index: the QAT item position sits in the
						// low 16 bits and the hot (menu) position in the high 16 bits. Example:
						// qatIndex 3 and hotIndex 5 give 3 | (5 << 16) = 327683. A position of
						// 65536 or more would spill into the other half.
						SharedItem.Index = idx1 | (idx2 << 16);
					}
					else
					{
						SharedItem.Index = idx1;
					}
				}
				else if (idx2 >= 0)
				{
					ribbon.Qat.HotItemLinks.Add(this);
					// When only a hot index is present, the low 16 bits stay zero, so the QAT item
					// position reads back as 0, not -1.
					SharedItem.Index = idx2 << 16;
				}
			}
		}
	}

	internal void WriteXmlAttributes(XmlWriter writer)
	{
		XmlUtil.Write(writer, "id", Name, string.Empty);
		// Only a string Tag is written. Any other Tag object is dropped, and reading restores Tag
		// only as a string.
		if (Tag is string) XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
		XmlUtil.Write(writer, "toolTip", ToolTip, string.Empty);
		XmlUtil.Write(writer, "description", Description, string.Empty);
		XmlUtil.Write(writer, "visible", Visible, true);
		XmlUtil.Write(writer, "enabled", Enabled, true);
		XmlUtil.Write(writer, "showInSimplified", ShowInSimplified, true);
		XmlUtil.Write(writer, "canBeAddedToQat", CanBeAddedToQat, true);
		if (SupportedGroupSizing != SupportedGroupSizing.Any)
		{
			writer.WriteAttributeString("supportedGroupSizing", SupportedGroupSizing.ToString());
		}

		if (XRibbonElement.CanBeAddedToQat)
		{
			RibbonControl2 ribbon = (object)RibbonControl as RibbonControl2;
			if ((object)ribbon != null)
			{
				// IndexOf gives -1 when the item is not in the list, which equals the default, so
				// no attribute is written for it.
				XmlUtil.Write(writer, "qatIndex", ribbon.Qat.Items.IndexOf(this), -1);
				XmlUtil.Write(writer, "hotIndex", ribbon.Qat.MenuItems.IndexOf(this), -1);
			}
		}
	}

	/// <summary>
	/// Loads RibbonItem from given XmlNode.
	/// </summary>
	/// <remarks>Reserved method, do not use it in code. Use Create method
	/// and Ribbon.Items.New method</remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void Load(XmlNode node, ISupportDeserialization rc)
	{
	}

	/// <summary>
	/// Saves this RibbonItem to given XmlWriter.
	/// </summary>
	/// <remarks>Reserved method.</remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void Save(XmlWriter writer)
	{
	}
	#endregion xml en/de-coding

	#region ** comparison
	/// <summary>
	/// Checks for equality.
	/// </summary>
	/// <param name="obj">Specifies the object this RibbonItem is compared to.</param>
	/// <returns>If <paramref name="obj"/> is a shared RibbonItem clone of this RibbonItem, returns <b>true</b>; otherwise <b>false</b>.</returns>
	/// <remarks>Uses SharedItem to compare RibbonItems deep-copied with <b>Copy</b> method.</remarks>
	public override bool Equals(object obj)
	{
		// Items that share one SharedItem are copies of the same item, so they compare equal even
		// as different instances. With no SharedItem, reference equality is used.
		if (SharedItem == null) return base.Equals(obj);

		RibbonItem2 item = obj as RibbonItem2;
		return item != null && (object)SharedItem == (object)item.SharedItem;
	}
	/// <summary>
	/// Checks for equality.
	/// </summary>
	/// <param name="item1">Specifies the first RibbonItem to compare.</param>
	/// <param name="item2">Specifies the second RibbonItem to compare.</param>
	/// <returns>Indicates whether the two specified RibbonItems are the same instance.</returns>
	public static bool operator == (RibbonItem2 item1, RibbonItem2 item2)
	{
		// object.Equals handles null on either side before calling the overridden Equals.
		return object.Equals(item1, item2);
	}

	/// <summary>
	/// Compares two items to see if they are not equal.
	/// </summary>
	/// <param name="item1">Specifies the first RibbonItem to compare.</param>
	/// <param name="item2">Specifies the second RibbonItem to compare.</param>
	/// <returns>Indicates whether the two specified RibbonItems are not the same instance.</returns>
	public static bool operator != (RibbonItem2 item1, RibbonItem2 item2)
	{
		return !object.Equals(item1, item2);
	}

	/// <summary>
	/// Returns the hash code of this RibbonItem.
	/// </summary>
	/// <returns>Returns the hash code of the SharedItem.</returns>
	public override int GetHashCode()
	{
		// The hash comes from SharedItem, keeping it consistent with Equals for all copies of one
		// item.
		if (SharedItem != null) return SharedItem.GetHashCode();
		return base.GetHashCode();
	}
	#endregion ** comparison

	#region ** Properties

	/// <summary>
	/// Gets or sets whether this ribbon item can be shown in simplified view.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonItem.ShowInSimplified", "The value indicating whether this RibbonItem can be shown in a simplified view.")]
	[DefaultValue(true)]
	public virtual bool ShowInSimplified
	{
		get { return SharedItem.IsVisible; }
		set { SharedItem.IsVisible = value; }
	}
	/// <summary>
	/// Indicates whether this RibbonItem has been disposed of.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool IsDisposed
	{
		get;
		private set;
	}
	/// <summary>
	/// Gets or sets the ISite of this RibbonItem.
	/// </summary>
	public override ISite Site
	{
		get
		{
			return base.Site;
		}
		set
		{
			// Setting Site on one copy sets it on every synced copy. IsDetaching stops each copy
			// from fanning out again, so the loop does not recurse back through the same shared
			// item.
			if (SharedItem == null || SharedItem.IsDetaching)
			{
				base.Site = value;
				return;
			}

			SharedItem.IsDetaching = true;
			foreach (C1.Win.Ribbon.XRibbonElement ribbonDesignElement in SharedItem.SyncElements)
			{
				((RibbonItem2)(object)ribbonDesignElement.RibbonItem).Site = value;
			}
			SharedItem.IsDetaching = false;
		}
	}

	/// <summary>
	/// Gets or sets the name of this RibbonItem.
	/// </summary>
	[Browsable(false)]
	public string Name
	{
		get
		{
			// A sited item reports the designer site's name. Otherwise the name comes from the
			// shared item.
			return Site == null ? SharedItem.Name : Site.Name;
		}
		set
		{
			SharedItem.Name = value;
		}
	}
	/// <summary>
	/// Called by Microsoft code to determine if serialization of the Name
	/// property value is required and whether the code pattern to be used
	/// is to assign default values or construct with them. 
	/// </summary>
	protected bool ShouldSerializeName()
	{
		// The Name and ID serializers are complementary: with PermanentIDs, ID is serialized,
		// otherwise Name is. A null control serializes Name.
		return RibbonControl == null || !RibbonControl.PermanentIDs;
	}

	/// <summary>
	/// Gets or sets the ID of this RibbonItem.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public string ID
	{
		get
		{
			return SharedItem.Name;
		}
		set
		{
			SharedItem.Name = value;
		}
	}
	/// <summary>
	/// Called by Microsoft code to determine if serialization of the ID
	/// property value is required and whether the code pattern to be used
	/// is to assign default values or construct with them. 
	/// </summary>
	protected bool ShouldSerializeID()
	{
		return RibbonControl != null && RibbonControl.PermanentIDs;
	}

	/// <summary>
	/// Indicates whether this RibbonItem can be added to QAT.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DefaultValue(true)]
	public virtual bool CanBeAddedToQat
	{
		get
		{
			return SharedItem.IsChecked;
		}
		set
		{
			SharedItem.IsChecked = value;
		}
	}

	/// <summary>
	/// Gets or sets a Description of this RibbonItem.
	/// </summary>
	[C1Category("Appearance")]
	[Localizable(true)]
	[C1Description("RibbonItem.Description", "Gets or sets the description for this RibbonItem.")]
	[DefaultValue("")]
	public virtual string Description
	{
		get { return SharedItem.Description; }
		set { SharedItem.Description = value; }
	}
	/// <summary>
	/// Gets or sets item resizing limitations for the item when it appears on a RibbonGroup.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonItem.SupportedGroupSizing", "Imposes a restriction on sizing the item when it appears on a RibbonGroup.")]
	[DefaultValue(SupportedGroupSizing.Any)]
	public virtual SupportedGroupSizing SupportedGroupSizing
	{
		get { return SharedItem.GroupSizing; }
		set { SharedItem.GroupSizing = value; }
	}
	/// <summary>
	/// Gets or sets the ToolTip that will be displayed for this RibbonItem.
	/// </summary>
	[C1Description("RibbonItem.ToolTip", "Gets or sets the ToolTip string.")]
	[C1Category("Behavior")]
	[Localizable(true)]
	[Editor("C1.Win.Ribbon.Design.ToolTipEditor", typeof(UITypeEditor))]
	public virtual string ToolTip
	{
		get { return SharedItem.ToolTipText; }
		set { SharedItem.ToolTipText = value; }
	}
	/// <summary>
	/// Called by Microsoft code to determine if serialization of the ToolTip
	/// property value is required and whether the code pattern to be used
	/// is to assign default values or construct with them. 
	/// </summary>
	protected virtual bool ShouldSerializeToolTip()
	{
		return !string.IsNullOrEmpty(ToolTip);
	}
	/// <summary>
	/// Called by the designer and serializer to reset the value of the
	/// ToolTip property to its default value.
	/// </summary>
	protected virtual void ResetToolTip()
	{
		ToolTip = string.Empty;
	}
	/// <summary>
	/// Gets or sets whether this RibbonItem is enabled.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonItem.Enabled", "Gets or sets whether this RibbonItem is enabled.")]
	[DefaultValue(true)]
	public virtual bool Enabled
	{
		get { return SharedItem.IsEnabled; }
		set
		{
			SharedItem.IsEnabled = value;
			// The control is repainted only when it exists and is not initializing, detached or
			// disposed. The cast assumes the control is a Windows Forms Control.
			if (!IsUpdateSuppressed) ((Control)(object)RibbonControl).Invalidate();
		}
	}
	/// <summary>
	/// Gets or sets the value indicating whether this RibbonItem is visible and treated
	/// as a child item of the parent RibbonItem, see also <b>ItemLink.Visible</b>
	/// property and <b>ItemLink.Owner</b>.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonItem.Visible", "Gets or sets whether this RibbonItem is visible.")]
	[DefaultValue(true)]
	public virtual bool Visible
	{
		get { return SharedItem.IsLocked; }
		set
		{
			// Setting the same value is a no-op, so parent visibility is not recomputed
			// needlessly.
			if (Visible != value)
			{
				SharedItem.IsLocked = value;
				UpdateParentVisible();
			}
		}
	}
	/// <summary>
	/// Gets or sets an object that contains data to associate with the RibbonItem.
	/// </summary>
	/// <remarks>RibbonItem stores a reference to this object.</remarks>
	[C1Description("RibbonItem.Tag", "User-defined data associated with the RibbonItem.")]
	[C1Category("Data")]
	[DefaultValue((string)null)]
	[TypeConverter(typeof(StringConverter))]
	public object Tag
	{
		get { return SharedItem.Tag; }
		set { SharedItem.Tag = value; }
	}

	/// <summary>
	/// Gets an Control that represents the owner control of this RibbonItem.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Control OwnerControl
	{
		get
		{
			return (object)RibbonControl as Control;
		}
	}

	/// <summary>
	/// Gets a Ribbon that this RibbonItem is a member of.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonControl2 Ribbon
	{
		get
		{
			return (object)RibbonControl as RibbonControl2;
		}
	}

	/// <summary>
	/// Gets a StatusBar that this RibbonItem is a member of.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public StatusBarControl StatusBar
	{
		get
		{
			return (object)RibbonControl as StatusBarControl;
		}
	}

	/// <summary>
	/// Gets a container object that contains the Item.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public object Parent
	{
		get { return ItemOwner; }
	}
	/// <summary>
	/// Gets parent collection that contains item.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonItemCollectionBase OwnerCollection
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets the Tab that owns this RibbonItem (read-only).
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonTabItem Tab
	{
		get
		{
			RibbonGroup2 group = Group;
			if (group != null) return group.TabDirect;
			return null;
		}
	}
	/// <summary>
	/// Gets the Tab that owns this RibbonItem, including all logical ascestors tabs.
	/// </summary>
	/// <remarks>Reserved property, do not use it in code.
	/// The difference between Tab property and TabDirect property is that TabDirect property
	/// does not take into account <b>ItemLink</b>s.
	/// </remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonTabItem TabDirect
	{
		get
		{
			RibbonGroup2 group = GroupDirect;
			if (group != null) return group.TabDirect;
			return null;
		}
	}
	/// <summary>
	/// Gets the Group that owns this RibbonItem.
	/// </summary>
	/// <remarks>ItemLinks should be taken into account. If this RibbonItem
	/// is one of the logical children of a RibbonGroup, Group returns that
	/// RibbonGroup. If a RibbonItem is a child of RibbonGroup, using
	/// both TabDirect and GroupDirect properties is equivalent to using
	/// Tab and Group properties respectively.</remarks>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonGroup2 Group
	{
		get
		{
			if (SharedItem != null)
			{
				foreach (C1.Win.Ribbon.XRibbonElement layoutElement in SharedItem.SyncElements)
				{
					RibbonGroup2 result = null;
					// The owner chain is walked to the top for each synced copy, so result holds
					// the outermost group. A chain that passes through the QAT yields no group, so
					// a QAT link never counts.
					for (IRibbonItem item = layoutElement.RibbonItem.Owner; item != null; item = item.Owner)
					{
						if ((object)item is RibbonGroup2) result = (RibbonGroup2)(object)item;
						if ((object)item is RibbonQat2) { result = null; break; } // skip groups reached through the QAT
					}
					if (result != null) return result;
				}
			}

			// With no group found through any copy, only this item's own owner chain is used.
			return GroupDirect;
		}
	}
	/// <summary>
	/// Gets the Group that owns this RibbonItem, including all logical ascestors groups.
	/// </summary>
	/// <remarks>Reserved property, do not use it in code.
	/// The difference between Group property and GroupDirect property is that GroupDirect property
	/// does not take into account <b>ItemLink</b>s.
	/// </remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonGroup2 GroupDirect
	{
		get
		{
			RibbonGroup2 result = null;
			// Unlike Group, this stops at the nearest enclosing group and ignores other copies.
			for (IRibbonItem item = ItemOwner; item != null; item = item.Owner)
			{
				result = (object)item as RibbonGroup2;
				if (result != null) break;
			}
			return result;
		}
	}

	/// <summary>
	/// Gets or sets the RibbonControl control for this RibbonItem.
	/// </summary>
	/// <remarks>Reserved property; do not use it in code.</remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public IRibbonControl RibbonControl
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets a reference to IRibbonItem that owns this RibbonItem.
	/// </summary>
	/// <remarks>ItemLinks skipped.</remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public IRibbonItem ItemOwner
	{
		get;
		private set;
	}

	/// <summary>
	/// Reserved property, do not use it in code.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public XRibbonElement XRibbonElement
	{
		get;
		set;
	}

	/// <summary>
	/// Reserved property, do not use it in code.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public SharedItem SharedItem { get; set; }

	internal bool IsUpdateSuppressed
	{
		get
		{
			// Updates are suppressed when the item has no control, the control is initializing, or
			// the item is detached or disposed.
			return RibbonControl == null || RibbonControl.Initializing || _isDetached || IsDisposed;
		}
	}

	#endregion ** Properties

	#region ** events

	/// <summary>
	/// Occurs when the mouse enters this RibbonItem.
	/// </summary>
	[C1Category("Mouse")]
	[C1Description("RibbonItem.MouseEnter", "Fires when the mouse enters the item.")]
	public event EventHandler MouseEnter
	{
		add { SharedItem.MouseEntered += value; }
		// The remover tolerates a disposed item whose SharedItem is null. The adder does not.
		remove { if (SharedItem != null) SharedItem.MouseEntered -= value; }
	}

	/// <summary>
	/// Raises the <see cref="MouseEnter"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
	protected virtual void OnMouseEnter(EventArgs e)
	{
		if (SharedItem.GetMouseEnterHandler() != null)
			SharedItem.GetMouseEnterHandler()(this, e);
	}

	internal void RaiseMouseEnter()
	{
		// Mouse events from a disposed item are dropped.
		if (!IsDisposed)
		{
			OnMouseEnter(EventArgs.Empty);
			NotifyRibbonEvent(RibbonEventType.MouseEnter);
		}
	}

	/// <summary>
	/// Occurs when the mouse pointer leaves this RibbonItem.
	/// </summary>
	[C1Category("Mouse")]
	[C1Description("RibbonItem.MouseLeave", "Fires when the mouse leaves the item.")]
	public event EventHandler MouseLeave
	{
		add { SharedItem.MouseLeft += value; }
		remove { if (SharedItem != null) SharedItem.MouseLeft -= value; }
	}

	/// <summary>
	/// Raises the <see cref="MouseLeave"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
	protected virtual void OnMouseLeave(EventArgs e)
	{
		if (SharedItem.GetMouseLeaveHandler() != null)
			SharedItem.GetMouseLeaveHandler()(this, e);
	}

	internal void RaiseMouseLeave()
	{
		if (!IsDisposed)
		{
			OnMouseLeave(EventArgs.Empty);
			NotifyRibbonEvent(RibbonEventType.MouseLeave);
		}

	}
	#endregion ** events

	#region ** ISupportDpi

	int ISupportDpi.LogicalToDeviceUnits(int value)
	{
		return ScaleLogicalToDevice(value);
	}
	Size ISupportDpi.LogicalToDeviceUnits(Size value)
	{
		return ((ISupportDpi)RibbonControl).LogicalToDeviceUnits(value);
	}
	void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap value)
	{
		RibbonControl.ScaleBitmapLogicalToDevice(ref value);
	}
	Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
	{
		return ((ISupportDpi)RibbonControl).LogicalToDeviceUnits(left, top, right, bottom);
	}
	Thickness ISupportDpi.LogicalToDeviceThickness(Thickness value)
	{
		return RibbonControl.LogicalToDeviceThickness(value);
	}

	internal int ScaleLogicalToDevice(int value)
	{
		// With no control, logical units are returned unscaled. The other ISupportDpi members
		// assume a control is set.
		if (RibbonControl == null) return value;
		return ((ISupportDpi)RibbonControl).LogicalToDeviceUnits(value);
	}

	#endregion ** ISupportDpi

	#region ** miscellaneous

	private void UpdateParentVisible()
	{
		// update IRibbonItem.ParentVisible
		bool parentVisible = (this as IRibbonItem).ParentVisible;
		// Children are notified and the event raised only when the computed value differs from the
		// stored one, which stops repeated updates from cascading down the tree.
		if (SharedItem.IsParentEnabled != parentVisible)
		{
			// notify kids & raise event
			RibbonItemCollectionBase items = GetItems(ItemListType.Items);
			if (items != null) items.NotifyParentVisibleUpdated();
			items = GetItems(ItemListType.RightPaneItems);
			if (items != null) items.NotifyParentVisibleUpdated();
			items = GetItems(ItemListType.ExtraItems);
			if (items != null) items.NotifyParentVisibleUpdated();

			// The new value is stored after the children are notified.
			SharedItem.SetParentVisibility(parentVisible);
		}
	}

	internal virtual RibbonItem2 Clone()
	{
		// clone
		RibbonItem2 item = (RibbonItem2)this.MemberwiseClone();

		// remove references
		item.ItemOwner = null;
		item.OwnerCollection = null;
		item.RibbonControl = null;
		item.IsDisposed = false;

		// InitializeItem must run before InitializeElement, because it creates the clone's own
		// XRibbonElement that the shared item then registers.
		item.InitializeItem();
		// The clone's element is attached to the same SharedItem as the source, which makes Equals
		// and GetHashCode treat the two as equal.
		SharedItem.InitializeElement(item.XRibbonElement);
		item.InitializeDefaults();

		// State is copied last, so defaults set by InitializeDefaults do not overwrite the
		// source's values.
		item.CopyStateFrom(this);

		if (Site != null)
		{
			// IsDetaching is raised so the clone takes the site directly and does not push it to
			// every synced element again.
			SharedItem.IsDetaching = true;
			item.Site = this.Site;
			SharedItem.IsDetaching = false;
		}

		return item;
	}

	internal void NotifyRibbonEvent(RibbonEventType type)
	{
		if (!IsUpdateSuppressed)
		{
			RibbonControl.RaiseRibbonEvent(this, type);
		}
	}

	internal C1.Win.Accessibility.UiaItem AccessibilityItem
	{
		get
		{
			return _itemUiaField;
		}
		set
		{
			_itemUiaField = value;
		}
	}

	IContainer IRibbonItem.Container
	{
		get { return Container; }
	}
	#endregion ** miscellaneous
}
