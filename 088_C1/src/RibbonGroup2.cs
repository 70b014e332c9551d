using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using System.Security.Permissions;
using C1.Framework;
using C1.Util;
using C1.Util.Licensing;
using C1.Win.Ribbon.Localization;
using C1.Win.Localization;
using System.ComponentModel.Design.Serialization;
using C1.Win.Ribbon;
using C1.Util.Win;
using C1CategoryAttribute = C1.Win.Ribbon.Localization.C1CategoryAttribute;
using C1DescriptionAttribute = C1.Win.Ribbon.Localization.C1DescriptionAttribute;

/// <summary>
/// Enables the user to group controls in a Ribbon.
/// </summary>
[ToolboxItem(false), DesignTimeVisible(false), DefaultEvent("DialogLauncherClick")]
[Designer("C1.Win.Ribbon.Design.RibbonGroupDesigner")]
public class RibbonGroup2 : Component, IRibbonItem, ISupportDpi, C1.Win.Accessibility.ISupportUiaContainer
{
	/// <summary>
	/// The group's state lives in the RibbonGroupSync held in _parent; most public properties
	/// forward to one of its members whose name differs from the property.
	/// </summary>
	private XRibbonGroup _xRibbonGroup;
	private RibbonGroupSync _parent;
	private IRibbonControl _ribbon;
	private RibbonItemCollection2 _items;
	private IRibbonItem _owner;
	private RibbonGroupCollection2 _parentCollection;
	private bool _disposed;
	private bool _destroyed;
	internal C1.Win.Accessibility.Items.UiaGroup uiaGroup;

	#region Constructors and destructors
	/// <summary>
	/// Creates a new <see cref="RibbonGroup2"/> with no label.
	/// </summary>
	public RibbonGroup2() : this(string.Empty) 
	{
		
	}
	/// <summary>
	/// Creates a new <see cref="RibbonGroup2"/> with the specified label.
	/// </summary>
	/// <param name="text">The group label.</param>
	public RibbonGroup2(string text) 
	{
		InitializeComponent();
		// InitializeComponent must run first because the sync object is built from the
		// _xRibbonGroup it creates.
		_parent = new RibbonGroupSync(_xRibbonGroup);
		Text = text;
	}

	/// <summary>
	/// Runs its body only once; the _destroyed flag keeps repeated calls from removing the floatie
	/// owner or clearing the items again.
	/// </summary>
	internal void Destroy()
	{
		if (!_destroyed)
		{
			if (_ribbon != null)
			{
				var designer = _ribbon.ClientDesigner;
				if (designer != null)
				{
					designer.RemoveFloatieOwner(_xRibbonGroup);
				}
			}

			// Items are disposed before this group is removed from the sync object.
			_items.ClearAndDisposeItemsDirect();
			_parent.RemoveGroup(_xRibbonGroup);

			_destroyed = true;
		}
	}

	/// <summary>
	/// Destroys this instance and releases all allocated resources including child controls.
	/// </summary>
	/// <param name="disposing">Indicates whether unmanaged resources only should be released.</param>
	protected override void Dispose(bool disposing)
	{
		// This method doesn't free unmanaged resources.
		// Thus it is the same for disposing == true or false.
		// The code below demonstrates how to determine whether the flag is true or false

		if (disposing)
		{
			// Destroy runs before base.Dispose, so child items and the sync link are released
			// while the component is still sited.
			Destroy();
		}

		base.Dispose(disposing);

		// The _disposed flag keeps the owner-removal step to a single pass when Dispose is called
		// again.
		if (!_disposed)
		{
			// Further clean-up
			if (disposing)
			{
				var owner = _owner as RibbonTabItem;
				if (owner != null)
				{
					var ownerItems = owner.Groups;
					if (ownerItems != null && ownerItems.Count > 0)
					{
						ownerItems.Remove(this);
					}
				}
				// After this, _parent is null, so the event remove accessors check it; the add
				// accessors and most properties would fail on a disposed group.
				_parent = null;
				_xRibbonGroup.DisposeGroupButton();
			}

			_disposed = true;
		}
	}
	#endregion Constructors and destructors

	#region Methods
	internal void InitializeComponent()
	{
		_xRibbonGroup = new XRibbonGroup(this);
		_items = new RibbonItemCollection2(this, ItemListType.Items);
	}

	/// <summary>
	/// Copies clones of the source group's items into this group; a Clone that returns null is
	/// skipped, and the copies are added without syncing.
	/// </summary>
	internal void AddFromPersistent(RibbonGroup2 group)
	{
		foreach (var sourceItem in group.Items)
		{
			var item = (RibbonItem2)sourceItem;
			var newItem = item.Clone();
			if (newItem != null)
				_items.AddWithoutSync(newItem);
		}
	}

	#region IRibbonItem
	/// <summary>
	/// Initializes a newly created group with the default group text.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void InitializeNew()
	{
		this.Text = C1.Win.Ribbon.Localization.Strings.MiscStrings.Group;
	}
	bool IRibbonItem.Initializing
	{
		get
		{
			// With no owner, the group counts as still initializing.
			return _owner == null || _owner.Initializing;
		}
	}
	string IRibbonItem.Name
	{
		get
		{
			return Name;
		}
	}
	IRibbonControl IRibbonItem.RibbonControl
	{
		get
		{
			return _ribbon;
		}
		set
		{
			handleSetRibbon(value);
		}
	}

	bool IRibbonItem.ParentVisible
	{
		get
		{
			// Once _parent is cleared by Dispose, the group reports its parent as visible.
			return _parent == null ? true : Visible && _parent.ParentVisible;
		}
	}

	void IRibbonItem.OnParentVisibleUpdated()
	{
		UpdateVisibility();
	}

	IRibbonItem IRibbonItem.Owner
	{
		get
		{
			return _owner;
		}
	}

	void IRibbonItem.SetOwner(IRibbonItem value, CollectionBase parentCollection)
	{
		_owner = value;
		// The cast through object lets a null collection pass and fails on any other collection
		// type.
		_parentCollection = (RibbonGroupCollection2)(object)parentCollection;
		if (value != null)
			handleSetRibbon(value.RibbonControl);
		UpdateVisibility();
	}

	RibbonItemTypeCode IRibbonItem.TypeCode
	{
		get { return RibbonItemTypeCode.Group; }
	}

	C1.Framework.Element IRibbonItem.ThisElement
	{
		get
		{
			return _xRibbonGroup;
		}
	}

	string IRibbonItem.TextLabel
	{
		get
		{
			return Text;
		}
	}

	RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType itemListType)
	{
		if (itemListType == ItemListType.Items)
			return _items;
		return null;
	}

	ElementList IRibbonItem.GetElements(ItemListType itemListType)
	{
		// The element list is the same whatever list type is asked for.
		return _xRibbonGroup.ItemsPanel.Children;
	}

	Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType itemListType)
	{
		if (itemListType == ItemListType.Items)
			return new Type[] {
				typeof(ButtonControl),

				typeof(CheckBoxItem),

				typeof(RadioButton2),

				typeof(RibbonColorPicker2),

				typeof(ComboBoxCore),

				typeof(DatePickerItem),

				typeof(RibbonGallery2),

				typeof(FontComboBox2),

				typeof(ColorGroupLabel),

				typeof(RibbonMenuItem),

				typeof(RibbonNumericBoxItem),

				typeof(ProgressBarItem),

				typeof(Separator2),

				typeof(SplitButton2),

				typeof(RibbonTextBoxItem),

				typeof(RibbonTimePicker),

				typeof(RibbonToggleButton2),

				typeof(ToolBarItem),

				typeof(TrackBarItem),

				typeof(RibbonControlHost2)
			};
		return null;
	}

	/// <summary>
	/// Only the item type codes listed below can be placed in a group; every other type, and every
	/// list other than Items, is rejected.
	/// </summary>
	bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType itemListType)
	{
		if (itemListType == ItemListType.Items)
		{
			switch (((IRibbonItem)item).TypeCode)
			{
				case RibbonItemTypeCode.Button:
				case RibbonItemTypeCode.CheckBox:
				case RibbonItemTypeCode.ColorPicker:
				case RibbonItemTypeCode.ComboBox:
				case RibbonItemTypeCode.ControlHost:
				case RibbonItemTypeCode.DatePicker:
				case RibbonItemTypeCode.Gallery:
				case RibbonItemTypeCode.FontComboBox:
				case RibbonItemTypeCode.Label:
				case RibbonItemTypeCode.Menu:
				case RibbonItemTypeCode.NumericBox:
				case RibbonItemTypeCode.ProgressBar:
				case RibbonItemTypeCode.RadioButton:
				case RibbonItemTypeCode.Separator:
				case RibbonItemTypeCode.SplitButton:
				case RibbonItemTypeCode.TextBox:
				case RibbonItemTypeCode.TimePicker:
				case RibbonItemTypeCode.ToggleButton:
				case RibbonItemTypeCode.ToggleGroup:
				case RibbonItemTypeCode.ToolBar:
				case RibbonItemTypeCode.TrackBar:
					return true;
			}
		}
		return false;
	}

	string IRibbonItem.GetEditorCaption(ItemListType itemListType)
	{
		return C1.Win.Ribbon.Localization.Strings.MiscStrings.GroupItemsCE;
	}

	/// <summary>
	/// A null ribbon is ignored and the current one kept; setting the same ribbon again does
	/// nothing.
	/// </summary>
	private void handleSetRibbon(IRibbonControl ribbon)
	{
		if (ribbon != null)
		{
			if (_ribbon != null)
			{
				if (_ribbon == ribbon)
					return;
				var designer = _ribbon.ClientDesigner;
				if (designer != null)
				{
					// The group is unregistered from the old ribbon's designer before it is
					// registered with the new one, so it is never owned by two designers.
					designer.RemoveFloatieOwner(XRibbonGroup);
				}
			}

			_ribbon = ribbon;

			var newDesigner = ribbon.ClientDesigner;
			if (newDesigner != null)
				newDesigner.AddGroupFloatieOwner(this);

			// Child items get the new ribbon so that their DPI and designer calls follow this
			// group.
			_items.PropagateRibbonControl(_ribbon);
		}
	}
	#endregion IRibbonItem

	#region ISupportDpi
	/// <summary>
	/// Every DPI call forwards to the ribbon, so these need a ribbon to be attached.
	/// </summary>
	int ISupportDpi.LogicalToDeviceUnits(int v)
	{
		return ((ISupportDpi)_ribbon).LogicalToDeviceUnits(v);
	}
	Size ISupportDpi.LogicalToDeviceUnits(Size v)
	{
		return ((ISupportDpi)_ribbon).LogicalToDeviceUnits(v);
	}
	void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap bmp)
	{
		_ribbon.ScaleBitmapLogicalToDevice(ref bmp);
	}
	Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
	{
		return ((ISupportDpi)_ribbon).LogicalToDeviceUnits(left, top, right, bottom);
	}
	Thickness ISupportDpi.LogicalToDeviceThickness(Thickness t)
	{
		return _ribbon.LogicalToDeviceThickness(t);
	}
	#endregion

	#region Serialization
	/// <summary>
	/// Loads a <see cref="RibbonGroup2"/> into the <see cref="RibbonControl2"/> from an XML node.
	/// </summary>
	/// <param name="node">The XML node.</param>
	/// <param name="rc">The Ribbon control used by this instance.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void Load(XmlNode node, IRibbonControl rc)
	{
		Visible = XmlUtil.Read(node, "visible", true);
		Enabled = XmlUtil.Read(node, "enabled", true);

		string str = XmlUtil.Read(node, "text", string.Empty);
		Text = str;

		str = XmlUtil.Read(node, "tag", string.Empty);
		if (str.Length > 0)
		{
			Tag = str;
		}

		GroupKeyTip = XmlUtil.Read(node, "groupKeyTip", string.Empty);
		GroupToolTip = XmlUtil.Read(node, "groupToolTip", string.Empty);
		CanBeAddedToQat = XmlUtil.Read(node, "canBeAddedToQat", true);
		TrimLongCaption = XmlUtil.Read(node, "trimCaption", false);
		HasLauncherButton = XmlUtil.Read(node, "launcher", false);
		LauncherEnabled = XmlUtil.Read(node, "launcherEnabled", true);
		LauncherKeyTip = XmlUtil.Read(node, "launcherKeyTip", string.Empty);
		CollapseIndex = XmlUtil.Read(node, "collapseIndex", 0);
		AllowCollapsed = XmlUtil.Read(node, "allowCollapsed", true);
		// An empty launcherToolTip falls back to the "toolTip" attribute, so both attribute names
		// load into LauncherToolTip.
		str = XmlUtil.Read(node, "launcherToolTip", string.Empty);
		if (str.Length == 0)
		{
			str = XmlUtil.Read(node, "toolTip", string.Empty);
		}
		LauncherToolTip = str;

		RibbonControl2 ribbonControl = Ribbon;
		// Quick access bar positions are restored only when a ribbon is already attached and its
		// _AntiFreeze flag is set; otherwise qatIndex and hotIndex in the XML are ignored.
		if (ribbonControl != null && ribbonControl.QatHolder != null)
		{
			// A missing attribute reads as -1, which means the group is not linked to that bar or
			// menu.
			int qatIndex = XmlUtil.Read(node, "qatIndex", -1);
			int hotIndex = XmlUtil.Read(node, "hotIndex", -1);
			if (qatIndex >= 0)
			{
				ribbonControl.Qat.ItemLinks.Add(this);
				if (hotIndex < 0)
				{
					_parent.Index = qatIndex;
				}
				else
				{
					ribbonControl.Qat.HotItemLinks.Add(this);
					// Packs both positions into one value: the quick access bar index sits in the
					// low 16 bits and the hot-menu index in the high bits, so qatIndex 3 with
					// hotIndex 2 gives 3 + (2 << 16) = 131075.
					_parent.Index = qatIndex + (hotIndex << 16);
				}
			}
			else if (hotIndex >= 0)
			{
				ribbonControl.Qat.HotItemLinks.Add(this);
				// With only a hot-menu position, the low 16 bits stay zero; hotIndex 1 gives
				// 65536.
				_parent.Index = hotIndex << 16;
			}
		}

		IconSet.Clear();
		C1BitmapIcon sicon = new C1BitmapIcon
		{
			ImageIndex = XmlUtil.Read(node, "smallImageIndex", -1),
			ImageKey = XmlUtil.Read(node, "smallImageKey", string.Empty),
			Source = XmlUtil.ReadImage(node, "image"),
			Size = new Size(16, 16)
		};

		// A small-image index or key needs the ribbon's small image list to resolve, so Ribbon
		// must not be null here when either is set.
		bool h = (sicon.ImageIndex != -1 || !string.IsNullOrEmpty(sicon.ImageKey));
		if (h)
			sicon.ImageList = Ribbon.SmallImageList;
		// The icon is added only when it can yield an image, either through the image list or a
		// direct source.
		if (h || sicon.Source != null)
			IconSet.Add(sicon);

		// Existing items are disposed before the child elements are read, so loading replaces the
		// group's contents rather than merging into them.
		_items.ClearAndDisposeItems();
		foreach (XmlNode n in node.ChildNodes)
		{
			if (n.NodeType == XmlNodeType.Element)
			{
				if (n.Name == "iconSet")
				{
					IconSet.ReadXml(n);
				}
				else if (n.Name == "advanced")
				{
					// An "advanced" element containing a "button" child turns the launcher on even
					// when the "launcher" attribute was false.
					if (n.SelectSingleNode("button") != null)
					{
						HasLauncherButton = true;
					}
				}
				else
				{
					RibbonItem2 item = RibbonItem2.Create(n, rc);
					// The item joins the collection before Load runs on it, so it already has its
					// owner and ribbon while its own settings and children are read.
					_items.Add(item);
					item.Load(n, rc);

					// Each item raises its deserialized event after it is fully loaded; the group
					// event is raised last, after all of its items.
					rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
				}
			}
		}

		rc.RaiseGroupDeserialized(new GroupDeserializedEventArgs(this));
	}

	/// <summary>
	/// Saves a <see cref="RibbonGroup2"/> of the <see cref="RibbonControl2"/> to a XML writer.
	/// </summary>
	/// <param name="writer">The XML writer.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void Save(XmlWriter writer)
	{
		writer.WriteStartElement("group");

		XmlUtil.Write(writer, "id", Name, string.Empty);
		XmlUtil.Write(writer, "text", Text, string.Empty);
		// Only a string Tag is written; other Tag types are not saved, and Load restores Tag only
		// when the stored text is non-empty.
		if (Tag is string)
			XmlUtil.Write(writer, "tag", (string)Tag, String.Empty);
		XmlUtil.Write(writer, "groupKeyTip", GroupKeyTip, string.Empty);
		XmlUtil.Write(writer, "groupToolTip", GroupToolTip, string.Empty);
		XmlUtil.Write(writer, "visible", Visible, true);
		XmlUtil.Write(writer, "enabled", Enabled, true);
		XmlUtil.Write(writer, "canBeAddedToQat", CanBeAddedToQat, true);
		XmlUtil.Write(writer, "trimCaption", TrimLongCaption, false);
		XmlUtil.Write(writer, "launcher", HasLauncherButton, false);
		XmlUtil.Write(writer, "launcherEnabled", LauncherEnabled, true);
		XmlUtil.Write(writer, "launcherKeyTip", LauncherKeyTip, string.Empty);
		XmlUtil.Write(writer, "launcherToolTip", LauncherToolTip, string.Empty);
		XmlUtil.Write(writer, "collapseIndex", CollapseIndex, 0);
		XmlUtil.Write(writer, "allowCollapsed", AllowCollapsed, true);

		RibbonControl2 ribbonControl = Ribbon;
		if (ribbonControl != null)
		{
			// IndexOf gives -1 when the group is not on the bar, which equals the default, so the
			// attribute is then left out; Load reads -1 back.
			XmlUtil.Write(writer, "qatIndex", ribbonControl.Qat.Items.IndexOf(this), -1);
			XmlUtil.Write(writer, "hotIndex", ribbonControl.Qat.MenuItems.IndexOf(this), -1);
		}

		// The icon set is written before the items so that each remaining child element can be
		// read back as a ribbon item in Load.
		IconSet.WriteXml(writer, "");

		foreach (RibbonItem2 item in _items)
		{
			item.Save(writer);
		}

		writer.WriteEndElement();
	}
	#endregion Serialization

	#region Equals, GetHashCode
	/// <summary>
	/// Determines whether the specified object is equal to the current object.
	/// </summary>
	/// <param name="obj">The specified object that is to be compared with the current object.</param>
	/// <returns> True if the given object is equal to the current one, otherwise False.</returns>
	public override bool Equals(object obj)
	{
		// Two groups are equal when they share the same sync object; with no sync object,
		// reference equality is used.
		if (_parent == null)
			return base.Equals(obj);
		RibbonGroup2 group = obj as RibbonGroup2;
		return group != null && (object)_parent == (object)group._parent;
	}

	/// <summary>
	/// Compares two specified instances.
	/// </summary>
	/// <param name="group1">The first group.</param>
	/// <param name="group2">The second group.</param>
	/// <returns>A value specifying whether the specified groups are equal.</returns>
	public static bool operator ==(RibbonGroup2 group1, RibbonGroup2 group2)
	{
		// The operators go through Object.Equals, so null on either side is handled before the
		// overridden Equals is called.
		return Object.Equals(group1, group2);
	}

	/// <summary>
	/// Compares two specified instances.
	/// </summary>
	/// <param name="group1">The first group.</param>
	/// <param name="group2">The second group.</param>
	/// <returns>A value specifying whether the specified groups are not equal.</returns>
	public static bool operator !=(RibbonGroup2 group1, RibbonGroup2 group2)
	{
		return !Object.Equals(group1, group2);
	}

	/// <summary>
	/// Serves as a hash function for a particular type.
	/// </summary>
	public override int GetHashCode()
	{
		// Kept consistent with Equals: groups sharing a sync object hash the same.
		if (_parent != null)
			return _parent.GetHashCode();
		return base.GetHashCode();
	}
	#endregion Equals, GetHashCode
	#endregion Methods

	#region Properties
	#region AllowCollapsed
	/// <summary>
	/// Indicates whether the group can be collapsed.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.AllowCollapsed", "Indicates whether the group can be collapsed.")]
	[DefaultValue(true)]
	public bool AllowCollapsed
	{
		get { return _parent.ShowLabels; }
		set { _parent.ShowLabels = value; }
	}
	#endregion AllowCollapsed

	#region CollapseIndex
	/// <summary>
	/// The priority index of the groups for resizing and collapsing.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.CollapseIndex", "The priority index of the groups for resizing and collapsing.")]
	[DefaultValue(0)]
	public int CollapseIndex
	{
		get { return _parent.Level; }
		set { _parent.Level = value; }
	}
	#endregion CollapseIndex

	#region IsDisposed
	/// <summary>
	/// Gets whether this object has been disposed.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool IsDisposed
	{
		get { return _disposed; }
	}
	#endregion IsDisposed

	/// <summary>
	/// Gets or sets the site of the component.
	/// </summary>
	public override ISite Site
	{
		set
		{
			// While Removing is set, the site is stored directly on this instance; otherwise the
			// new site is sent to every host sharing this sync object, and the flag keeps those
			// calls from fanning out again.
			if (_parent == null || _parent.Removing)
			{
				base.Site = value;
				return;
			}
			_parent.Removing = true;
			foreach (XRibbonGroup xg in _parent.Groups)
			{
				xg.RibbonItemHost.Site = value;
			}
			_parent.Removing = false;
		}
		get
		{
			return base.Site;
		}
	}

	#region Name
	/// <summary>
	/// Gets or sets the name of the <see cref="RibbonGroup2"/>.
	/// </summary>
	[Browsable(false)]
	public string Name 
	{
		get
		{
			// A sited group takes its name from the site; an unsited one uses the stored caption.
			ISite s = Site;
			if (s == null)
				return _parent.Caption;
			return s.Name;
		}
		set
		{
			_parent.Caption = value;
		}
	}
	/// <summary>
	/// Indicates whether the value of the Name property should be persisted.
	/// </summary>
	/// <returns>Returns true if the Name property should be persisted, false otherwise.</returns>
	protected bool ShouldSerializeName()
	{
		// Name and ID share storage; exactly one of them is persisted, chosen by the ribbon's
		// PermanentIDs setting.
		return (_ribbon == null || !_ribbon.PermanentIDs);
	}
	#endregion Name

	#region ID
	/// <summary>
	/// Gets or sets the unique identifier for this <see cref="RibbonGroup2"/>.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public string ID
	{
		get
		{
			return _parent.Caption;
		}
		set
		{
			_parent.Caption = value;
		}
	}
	/// <summary>
	/// Indicates whether the value of the ID property should be persisted.
	/// </summary>
	/// <returns>Returns true if the ID property should be persisted, false otherwise.</returns>
	protected bool ShouldSerializeID()
	{
		return (_ribbon != null && _ribbon.PermanentIDs);
	}
	#endregion ID

	#region CanBeAddedToQat
	/// <summary>
	/// Indicates whether the user can add this <see cref="RibbonGroup2"/> to the Quick Access Toolbar
	/// at runtime.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.CanBeAddedToQat", "Indicates whether the user can add this RibbonGroup to the Quick Access Toolbar at runtime.")]
	[DefaultValue(true)]
	public bool CanBeAddedToQat
	{
		get { return _parent.ShowIcon; }
		set { _parent.ShowIcon = value; }
	}
	#endregion CanBeAddedToQat

	#region HasLauncherButton
	/// <summary>
	/// Gets or sets whether this <see cref="RibbonGroup2"/> has a dialog launcher button.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.HasLauncherButton", "Gets or sets whether this RibbonGroup has a dialog launcher button.")]
	[DefaultValue(false)]
	public bool HasLauncherButton
	{
		get { return _parent.IsLocked; }
		set { _parent.IsLocked = value; }
	}
	#endregion HasLauncherButton

	#region LauncherEnabled
	/// <summary>
	/// Gets or sets whether the dialog launcher button is enabled for this <see cref="RibbonGroup2"/>.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.LauncherEnabled", "Gets or sets whether the dialog launcher button is enabled for this RibbonGroup.")]
	[DefaultValue(true)]
	public bool LauncherEnabled
	{
		get { return _parent.IsCollapsed; }
		set { _parent.IsCollapsed = value; }
	}
	#endregion LauncherEnabled

	#region TrimLongCaption
	/// <summary>
	/// Specifies whether the group caption should be trimmed if it is longer than the contents of the group.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonGroup.TrimLongCaption", "Specifies whether the group caption should be trimmed if it is longer than the contents of the group.")]
	[DefaultValue(false)]
	public bool TrimLongCaption
	{
		get { return _parent.IsPinned; }
		set { _parent.IsPinned = value; }
	}
	#endregion TrimLongCaption

	#region Text
	/// <summary>
	/// Gets or sets the text that appears at the bottom of this group.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonGroup.Text", "Gets or sets the text that appears at the bottom of this group.")]
	[Localizable(true)]
	public string Text
	{
		get { return _parent.Text; }
		set { _parent.Text = value; }
	}
	/// <summary>
	/// Indicates whether the value of the Text property should be persisted.
	/// </summary>
	/// <returns>Returns true if the Text property should be persisted, false otherwise.</returns>
	protected virtual bool ShouldSerializeText()
	{
		return !string.IsNullOrEmpty(Text);
	}
	/// <summary>
	/// Resets the Text property.
	/// </summary>
	protected virtual void ResetText()
	{
		Text = string.Empty;
	}
	#endregion Text

	#region GroupKeyTip
	/// <summary>
	/// Gets or sets the KeyTip providing keyboard access to a <see cref="RibbonGroup2"/>.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.GroupKeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonGroup.")]
	[DefaultValue("")]
	[Localizable(true)]
	public string GroupKeyTip
	{
		get { return _parent.KeyTipSuffix; }
		set { _parent.KeyTipSuffix = value; }
	}
	#endregion GroupKeyTip

	#region LauncherKeyTip
	/// <summary>
	/// Gets or sets the KeyTip providing keyboard access to a dialog launcher
	/// button.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.LauncherKeyTip", "Gets or sets the KeyTip providing keyboard access to a dialog launcher button.")]
	[DefaultValue("")]
	[Localizable(true)]
	public string LauncherKeyTip
	{
		get { return _parent.KeyTip; }
		set { _parent.KeyTip = value; }
	}
	#endregion LauncherKeyTip

	#region Enabled
	/// <summary>
	/// Gets or sets whether this item group is enabled.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.Enabled", "Gets or sets whether this item group is enabled.")]
	[DefaultValue(true)]
	public bool Enabled
	{
		get { return _parent.IsEnabled; }
		set
		{
			_parent.IsEnabled = value;
			// The ribbon is repainted only when it is attached and neither initializing nor torn
			// down.
			if (!IsUpdating)
				((Control)(object)_ribbon).Invalidate();
		}
	}
	#endregion Enabled
	#region Visible
	/// <summary>
	/// Gets or sets whether this item group is visible.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.Visible", "Gets or sets whether this item group is visible.")]
	[DefaultValue(true)]
	public bool Visible
	{
		get { return _parent.ShowInQat; }
		set
		{
			// Visibility is recalculated only on a real change.
			if (Visible != value)
			{
				_parent.ShowInQat = value;
				UpdateVisibility(true);
			}
		}
	}

	void UpdateVisibility(bool normal = false)
	{
		// The element cache stays locked during updates that come from the parent and is unlocked
		// when the change starts here.
		XRibbonGroup.IsCacheLocked = !normal;
		bool pv = ((IRibbonItem)this).ParentVisible;
		// Children are notified and the element updated only when the effective visibility has
		// changed.
		if (_parent.IsVisible != pv)
		{
			_items.NotifyParentVisibleUpdated();
			_parent.SetVisible(pv);
		}
		XRibbonGroup.IsCacheLocked = false;
	}
	#endregion Visible

	#region LauncherToolTip
	/// <summary>
	/// Specifies the tooltip string for the dialog luncher button.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.LauncherToolTip", "Specifies the tooltip string for the dialog launcher button.")]
	[Editor("C1.Win.Ribbon.Design.ToolTipEditor", typeof(System.Drawing.Design.UITypeEditor))]
	[DefaultValue("")]
	[Localizable(true)]
	public string LauncherToolTip
	{
		get { return _parent.Description; }
		set { _parent.Description = value; }
	}
	#endregion LauncherToolTip

	#region GroupToolTip
	/// <summary>
	/// Specifies the tooltip string for the collapsed group button.
	/// </summary>
	/// <seealso cref="AllowCollapsed">Indicates whether the group can be collapsed.</seealso>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.GroupToolTip", "Specifies the tooltip string for the collapsed group button.")]
	[Editor("C1.Win.Ribbon.Design.ToolTipEditor", typeof(System.Drawing.Design.UITypeEditor))]
	[DefaultValue("")]
	[Localizable(true)]
	public string GroupToolTip
	{
		get { return _parent.ToolTipText; }
		set { _parent.ToolTipText = value; }
	}
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string ToolTip
	{
		get { return _parent.Description; }
		set { _parent.Description = value; }
	}
	#endregion GroupToolTip

	#region Tag
	/// <summary>
	/// Gets or sets the user-defined data associated with the <see cref="RibbonGroup2"/>.
	/// </summary>
	/// <value>An object that contains data about the item.</value>
	[C1Category("Data")]
	[C1Description("RibbonGroup.Tag", "User-defined data associated with the RibbonGroup.")]
	[DefaultValue(null)]
	[TypeConverter(typeof(StringConverter))]
	public object Tag
	{
		get { return _parent.Tag; }
		set { _parent.Tag = value; }
	}
	#endregion Tag

	#region Ribbon
	/// <summary>
	/// Gets the <see cref="RibbonControl2"/> this group belongs to.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonControl2 Ribbon
	{
		get { return (RibbonControl2)(object)_ribbon; }
	}
	#endregion Ribbon

	#region Tab
	/// <summary>
	/// Gets the <see cref="RibbonTabItem"/> this group belongs to.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonTabItem Tab
	{
		get
		{
			if (_parent != null)
			{
				// A tab owning any host that shares this sync object wins over the direct owner.
				foreach (XRibbonGroup xg in _parent.Groups)
				{
					IRibbonItem o = ((IRibbonItem)xg.RibbonItemHost).Owner;
					if (o is RibbonTabItem)
						return (RibbonTabItem)o;
				}
			}
			return TabDirect;
		}
	}
	/// <summary>
	/// Gets the <see cref="RibbonTabItem"/> this group belongs to.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonTabItem TabDirect
	{
		get { return _owner as RibbonTabItem; }
	}
	#endregion Tab

	#region OwnerCollection
	/// <summary>
	/// Gets the collection this <see cref="RibbonGroup2"/> belongs to.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonGroupCollection2 OwnerCollection
	{
		get { return _parentCollection; }
	}
	#endregion OwnerCollection

	#region Items
	/// <summary>
	/// Gets the collection of Ribbon items in this group.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonGroup.Items", "Gets the collection of Ribbon items in this group.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public RibbonItemCollection2 Items
	{
		get { return _items; }
	}
	/// <summary>
	/// Indicates whether the value of the Items collection should be persisted.
	/// </summary>
	/// <returns>Returns true if the value of the Items property should be persisted, false otherwise.</returns>
	protected bool ShouldSerializeItems()
	{
		return _items.Count > 0;
	}
	#endregion Items

	#region IconSet
	/// <summary>
	/// Gets the icon set.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonGroup.IconSet", "Gets the icon set.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
	[Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(System.Drawing.Design.UITypeEditor))]
	public C1.Framework.IconSet IconSet
	{
		get { return _parent.Icons; }
	}
	#endregion IconSet

	#region Image
	/// <summary>
	/// Specifies dialog launcher button image.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Image Image
	{
		get { return getImage(RibbonConst.Ribbon_SmallImageSize); }
		set { setImage(value, RibbonConst.Ribbon_SmallImageSize); }
	}
	#endregion Image

	#region DialogLauncherClick
	/// <summary>
	/// Occurs when the user clicks the dialog launcher button.
	/// </summary>
	[C1Category("Action")]
	[C1Description("RibbonGroup.DialogLauncherClick", "Occurs when the user clicks the dialog launcher button.")]
	public event EventHandler DialogLauncherClick
	{
		add { _parent.DialogLauncherClicked += value; }
		remove
		{
			if (_parent != null)
				_parent.DialogLauncherClicked -= value;
		}
	}
	/// <summary>
	/// Raises the DialogLauncherClick event.
	/// </summary>
	/// <param name="e">A EventArgs that contains the event data.</param>
	protected virtual void OnDialogLauncherClick(EventArgs e)
	{
		_parent.GetDialogLauncherClickHandler()?.Invoke(this, e);
	}
	internal void DoDialogLauncherClick()
	{
		// A disposed group raises no event.
		if (!IsDisposed)
		{
			// Mouse capture is released before handlers run, so a dialog opened by a handler gets
			// normal input.
			Win32.ReleaseCapture();
			OnDialogLauncherClick(EventArgs.Empty);
			NotifyRibbon(RibbonEventType.DialogLauncherClick);
		}
	}
	#endregion DialogLauncherClick
	
	#region MouseEnter
	/// <summary>
	/// Occurs when the mouse enters the Ribbon group.
	/// </summary>
	[C1Category("Mouse")]
	[C1Description("RibbonGroup.MouseEnter", "Occurs when the mouse enters the Ribbon group.")]
	public event EventHandler MouseEnter
	{
		add { _parent.MouseEntered += value; }
		remove
		{
			if (_parent != null)
				_parent.MouseEntered -= value;
		}
	}
	/// <summary>
	/// Raises the MouseEnter event.
	/// </summary>
	/// <param name="e">A EventArgs that contains the event data.</param>
	protected virtual void OnMouseEnter(EventArgs e)
	{
		_parent.GetMouseEnterHandler()?.Invoke(this, e);
	}
	internal void DoMouseEnter()
	{
		if (!IsDisposed)
		{
			OnMouseEnter(EventArgs.Empty);
			NotifyRibbon(RibbonEventType.MouseEnter);
		}
	}
	#endregion MouseEnter
	
	#region MouseLeave
	/// <summary>
	/// Occurs when the mouse leaves the Ribbon group.
	/// </summary>
	[C1Category("Mouse")]
	[C1Description("RibbonGroup.MouseLeave", "Occurs when the mouse leaves the Ribbon group.")]
	public event EventHandler MouseLeave
	{
		add { _parent.MouseLeft += value; }
		remove
		{
			if (_parent != null)
				_parent.MouseLeft -= value;
		}
	}
	/// <summary>
	/// Raises the MouseLeave event.
	/// </summary>
	/// <param name="e">A EventArgs that contains the event data.</param>
	protected virtual void OnMouseLeave(EventArgs e)
	{
		_parent.GetMouseLeaveHandler()?.Invoke(this, e);
	}
	internal void DoMouseLeave()
	{
		if (!IsDisposed)
		{
			OnMouseLeave(EventArgs.Empty);
			NotifyRibbon(RibbonEventType.MouseLeave);
		}
	}
	#endregion MouseLeave

	private void setImage(Image value, Size imageSize)
	{
		// Each size holds at most one icon; setting null just removes the existing one.
		if (IconSet.Contains(imageSize))
			IconSet.Remove(imageSize);
		if (value != null)
		{
			C1BitmapIcon icon = new C1BitmapIcon
			{
				Source = value,
				Size = imageSize
			};
			IconSet.Add(icon);
		}
	}
	private Image getImage(Size imageSize)
	{
		if (IconSet.Contains(imageSize))
		{
			C1BitmapIcon icon = IconSet[imageSize] as C1BitmapIcon;
			if (icon != null)
				return icon.Source;
		}
		return null;
	}

	#region XRibbonGroup
	/// <summary>
	/// Gets the XRibbonGroup object used in the <see cref="RibbonControl2"/> and RibbonGroupDesigner classes.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public XRibbonGroup XRibbonGroup
	{
		get { return _xRibbonGroup; }
	}
	#endregion XRibbonGroup

	internal RibbonGroupSync State
	{
		get { return _parent; }
	}

	internal bool IsUpdating
	{
		get { return _ribbon == null || _ribbon.Initializing || _destroyed || _disposed; }
	}

	#endregion Properties

	/// <summary>
	/// Makes deep copy
	/// </summary>
	internal RibbonGroup2 CloneMe()
	{
		// The memberwise copy shares the original's _parent; InitializeComponent gives the copy
		// its own element and items, which are then attached to that shared sync object.
		var result = (RibbonGroup2)MemberwiseClone();
		result._owner = null;
		result._ribbon = null;
		result._disposed = false;
		result.InitializeComponent();
		result._parent.ApplyGroupProperties(result._xRibbonGroup);
		result.AddFromPersistent(this);
		if (Site != null)
		{
			// Removing is set so that the site is assigned only to the clone and not passed on to
			// every host.
			result._parent.Removing = true;
			result.Site = Site; 
			result._parent.Removing = false;
		}

		return result;
	}

	private void NotifyRibbon(RibbonEventType ribbonEvent)
	{
		// The ribbon hears events only when it is attached and the group is neither initializing
		// nor torn down.
		if (!IsUpdating)
			_ribbon.RaiseRibbonEvent(this, ribbonEvent);
	}

	IEnumerable<C1.Win.Accessibility.UiaItem> C1.Win.Accessibility.ISupportUiaContainer.InnerItems
	{
		get => UiaRibbonProvider.InnerItems(uiaGroup, Items, null);
	}

	IContainer IRibbonItem.Container => Container;
}
