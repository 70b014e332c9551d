using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using C1.Util.Win;
using SD = System.Drawing;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a group that contains C1Ribbon items and the group enters and exits events.
	/// </summary>
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[Designer("C1.Win.Ribbon.Design.RibbonGroupDesigner")]
	[DefaultEvent("DialogLauncherClick")]
	public class RibbonGroup : Component, IRibbonItem, ISupportDpi, C1.Win.Accessibility.ISupportUiaContainer
	{
		XRibbonGroup _xRibbonGroup;
		DataRibbonGroup _dataRibbonGroup;
		IRibbonControl _ribbonControl;
		RibbonItemCollection _items;
		IRibbonItem _owner;
		RibbonGroupCollection _ownerCollection;
		bool _isDisposed;
		bool _released;
		internal C1.Win.Accessibility.Items.UiaGroup _uiaGroup;

		/// <summary>
		/// Initializes a new instance of the RibbonGroup class.
		/// </summary>
		public RibbonGroup() : this(string.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the RibbonGroup class.
		/// </summary>
		/// <param name="text">The Text property of the group.</param>
		public RibbonGroup(string text)
		{
			this.CreateElements();
			_dataRibbonGroup = new DataRibbonGroup(_xRibbonGroup);
			Text = text;
		}

		/// <summary>
		/// This runs at most once. It unhooks the floatie owner while the ribbon control is still
		/// known, disposes the child items, and unregisters this element from the shared data.
		/// Other clones that share the data keep it.
		/// </summary>
		internal void ReleaseItems()
		{
			if (!_released)
			{
				if ((_ribbonControl != null) && (_ribbonControl.ClientDesigner != null))
					_ribbonControl.ClientDesigner.RemoveFloatieOwner(_xRibbonGroup);
				_items.ClearAndDisposeItemsDirect();
				_dataRibbonGroup.Remove(_xRibbonGroup);
				_released = true;
			}
		}
		protected override void Dispose(bool disposing)
		{
			// Release the items before base.Dispose, because base.Dispose may raise Disposed
			// handlers that expect the group to be empty already.
			if (disposing)
				ReleaseItems();
			base.Dispose(disposing);
			if (!_isDisposed)
			{
				if (disposing)
				{
					// Remove the group from its tab's collection only when that collection is
					// non-empty.
					RibbonTab tab = _owner as RibbonTab;
					if (tab != null)
					{
						RibbonGroupCollection col = tab.Groups;
						if ((col != null) && (col.Count > 0))
							col.Remove(this);
					}
					// From here on, the data-backed properties throw. Equals, GetHashCode, Tab and
					// the event remove accessors check for null and fall back.
					_dataRibbonGroup = null;
					_xRibbonGroup.Dispose();
				}
				_isDisposed = true;
			}
		}
		internal void CreateElements()
		{
			_xRibbonGroup = new XRibbonGroup(this);
			_items = new RibbonItemCollection(this, ItemListType.Items);
		}
		internal void AssignElements(RibbonGroup source)
		{
			foreach (RibbonItem item in source.Items)
			{
				RibbonItem newItem = item.CloneSelfShortcut();
				if (newItem != null)
					_items.AddDirect(newItem);
			}
		}

		/// <summary>
		/// Initializes a new RibbonGroup instance, called by the designer load process.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void InitializeNew()
		{
			this.Text = Strings.MiscStrings.Group;
		}

		bool IRibbonItem.Initializing
		{
			get
			{
				// A group with no owner counts as initializing, so it does not take part in ribbon
				// updates until it is attached.
				return (_owner == null) || _owner.Initializing;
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
				return _ribbonControl;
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
				// Visible only when this group and its parent are both visible. With no data yet
				// or any more, it reports visible.
				return ((_dataRibbonGroup == null) || (Visible && _dataRibbonGroup._parentVisible));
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
		void IRibbonItem.SetOwner(IRibbonItem item, CollectionBase cb)
		{
			_owner = item;
			_ownerCollection = (RibbonGroupCollection)cb;
			if (item != null)
				SetRibbonControl(item.RibbonControl);
			UpdateVisibility();
		}

		RibbonItemTypeCode IRibbonItem.TypeCode
		{
			get
			{
				return RibbonItemTypeCode.Group;
			}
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
				return this.Text;
			}
		}
		RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType t)
		{
			if (t == ItemListType.Items)
				return _items;
			return null;
		}
		ElementList IRibbonItem.GetElements(ItemListType t)
		{
			// The same child list is returned whatever list type is requested.
			return _xRibbonGroup.ItemsElement.Children;
		}
		Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType t)
		{
			if (t == ItemListType.Items)
			{
				return new Type[] {
					typeof(RibbonButton),
					typeof(RibbonCheckBox),
					typeof(RibbonRadioButton),
					typeof(RibbonColorPicker),
					typeof(RibbonComboBox),
					typeof(RibbonDatePicker),
					typeof(RibbonGallery),
					typeof(RibbonFontComboBox),
					typeof(RibbonLabel),
					typeof(RibbonMenu),
					typeof(RibbonNumericBox),
					typeof(RibbonProgressBar),
					typeof(RibbonSeparator),
					typeof(RibbonSplitButton),
					typeof(RibbonTextBox),
					typeof(RibbonTimePicker),
					typeof(RibbonToggleButton),
					typeof(RibbonToolBar),
					typeof(RibbonTrackBar),
					typeof(RibbonControlHost)};
			}
			return null;
		}
		bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType t)
		{
			if (t == ItemListType.Items)
			{
				switch (item.TypeCode)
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
					// ToggleGroup is accepted here even though the new-item editor offers no
					// ToggleGroup type. ControlHost is accepted and is offered too.
					case RibbonItemTypeCode.ToggleGroup:
					case RibbonItemTypeCode.ToolBar:
					case RibbonItemTypeCode.TrackBar:
						return true;
					default:
						return false;
				}
			}
			return false;
		}
		string IRibbonItem.GetEditorCaption(ItemListType t)
		{
			return Strings.MiscStrings.GroupItemsCE;
		}

		/// <summary>
		/// A null control is ignored and the current one is kept. Setting the same control again
		/// does nothing. On a change, the floatie owner moves from the old designer to the new one
		/// before the items are retargeted.
		/// </summary>
		private void SetRibbonControl(IRibbonControl ribbonControl)
		{
			if (ribbonControl != null)
			{
				if (_ribbonControl != null)
				{
					if (_ribbonControl == ribbonControl)
						return;
					if (_ribbonControl.ClientDesigner != null)
						_ribbonControl.ClientDesigner.RemoveFloatieOwner(_xRibbonGroup);
				}
				_ribbonControl = ribbonControl;
				IRibbonClientDesigner cd = ribbonControl.ClientDesigner;
				if (cd != null)
					cd.AddGroupFloatieOwner(this);
				_items.SetRibbonControl(_ribbonControl);
			}
		}

		/// <summary>
		/// These DPI conversions go through the ribbon control and need the group to be attached to
		/// one.
		/// </summary>
		int ISupportDpi.LogicalToDeviceUnits(int value)
		{
			return ((ISupportDpi)_ribbonControl).LogicalToDeviceUnits(value);
		}
		SD.Size ISupportDpi.LogicalToDeviceUnits(SD.Size size)
		{
			return ((ISupportDpi)_ribbonControl).LogicalToDeviceUnits(size);
		}
		void ISupportDpi.ScaleBitmapLogicalToDevice(ref SD.Bitmap bitmap)
		{
			_ribbonControl.ScaleBitmapLogicalToDevice(ref bitmap);
		}
		Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
		{
			return ((ISupportDpi)_ribbonControl).LogicalToDeviceUnits(left, top, right, bottom);
		}
		Thickness ISupportDpi.LogicalToDeviceThickness(Thickness value)
		{
			return _ribbonControl.LogicalToDeviceThickness(value);
		}

		/// <summary>
		/// Loads an item from a XmlNode.
		/// </summary>
		/// <param name="node">The node that represents the item.</param>
		/// <param name="rc">The IRibbonControl owner of this item at the time it is deserialized.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Load(XmlNode node, IRibbonControl rc)
		{
			// attributes
			Visible = XmlUtil.Read(node, "visible", true);
			Enabled = XmlUtil.Read(node, "enabled", true);
			Text = XmlUtil.Read(node, "text", string.Empty);
			string tag = XmlUtil.Read(node, "tag", string.Empty);
			if (tag.Length > 0)
				Tag = tag;
			GroupKeyTip = XmlUtil.Read(node, "groupKeyTip", string.Empty);
			GroupToolTip = XmlUtil.Read(node, "groupToolTip", string.Empty);
			CanBeAddedToQat = XmlUtil.Read(node, "canBeAddedToQat", true);
			TrimLongCaption =  XmlUtil.Read(node, "trimCaption", false);
			HasLauncherButton = XmlUtil.Read(node, "launcher", false);
			LauncherEnabled = XmlUtil.Read(node, "launcherEnabled", true);
			LauncherKeyTip = XmlUtil.Read(node, "launcherKeyTip", string.Empty);
			CollapseIndex = XmlUtil.Read(node, "collapseIndex", 0);
			AllowCollapsed = XmlUtil.Read(node, "allowCollapsed", true);
			// Fall back to the older "toolTip" attribute when "launcherToolTip" is missing or
			// empty, so markup that uses only the old name still sets the launcher tooltip.
			tag = XmlUtil.Read(node, "launcherToolTip", string.Empty);
			if (tag.Length == 0)
				tag = XmlUtil.Read(node, "toolTip", string.Empty);
			LauncherToolTip = tag;

			C1Ribbon ribbon = Ribbon;
			// Quick Access Toolbar links are restored only in design mode, and only when the group
			// already has a ribbon. Outside design mode the saved indices are read by no one.
			if (ribbon != null && ribbon.InDesignMode)
			{
				// A value of -1 means the attribute is missing, and Save writes nothing when
				// IndexOf returns -1. Any index of 0 or more means the group was on that list when
				// it was saved.
				int qatIndex = XmlUtil.Read(node, "qatIndex", -1);
				int hotIndex = XmlUtil.Read(node, "hotIndex", -1);
				if (qatIndex >= 0)
				{
					ribbon.Qat.ItemLinks.Add(this);
					if (hotIndex < 0)
						_dataRibbonGroup._qatIndices = qatIndex;
					else
					{
						ribbon.Qat.HotItemLinks.Add(this);
						// Pack both positions into one int: the Quick Access Toolbar index in the
						// low 16 bits, the hot-item index in the high 16 bits. For example,
						// qatIndex 3 with hotIndex 2 gives 3 + (2 << 16) = 131075.
						_dataRibbonGroup._qatIndices = qatIndex + (hotIndex << 16);
					}
				}
				else if (hotIndex >= 0)
				{
					ribbon.Qat.HotItemLinks.Add(this);
					// Only a hot-item index is present, so the low 16 bits stay zero and the value
					// is hotIndex << 16, for example 1 << 16 = 65536.
					_dataRibbonGroup._qatIndices = hotIndex << 16;
				}
			}

			// images
			this.IconSet.Clear();
			C1BitmapIcon so = new C1BitmapIcon();
			so.ImageIndex = XmlUtil.Read(node, "smallImageIndex", -1);
			so.ImageKey = XmlUtil.Read(node, "smallImageKey", string.Empty);
			so.Source = XmlUtil.ReadImage(node, "image");
			so.Size = new SD.Size(16, 16);
			// An index of -1 and an empty key both mean no image-list entry. The icon is added
			// only if it has an image-list entry or an embedded image.
			bool hasLocalSource = so.ImageIndex != -1 || !string.IsNullOrEmpty(so.ImageKey);
			// Ribbon is dereferenced here without a null check. A local image index or key
			// therefore needs the group to be attached to a ribbon before Load runs.
			if (hasLocalSource)
				so.ImageList = this.Ribbon.SmallImageList;
			if (hasLocalSource || so.Source != null)
				this.IconSet.Add(so);

			// items
			this._items.ClearAndDisposeItems();

			foreach (XmlNode n in node.ChildNodes)
			{
				if (n.NodeType == XmlNodeType.Element)
				{
					if (n.Name == "iconSet")
						this.IconSet.ReadXml(n);
					else if (n.Name == "advanced")
					{
						// Only the presence of a "button" child is checked. It can switch the
						// launcher on but never off, so it may override a "launcher" attribute
						// that was false.
						if (n.SelectSingleNode("button") != null)
							this.HasLauncherButton = true;
					}
					else
					{
						// The item is added to the collection before its own Load runs. That way
						// it already has its owner and ribbon control while it reads its child
						// nodes.
						RibbonItem item = RibbonItem.Create(n, rc);
						_items.Add(item);
						item.Load(n, rc);
						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}
			// This is raised once, after every child item has been loaded and reported.
			rc.RaiseGroupDeserialized(new GroupDeserializedEventArgs(this));
		}
		/// <summary>
		/// Saves an item in XML.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("group");
			XmlUtil.Write(writer, "id", this.Name, string.Empty);
			XmlUtil.Write(writer, "text", this.Text, string.Empty);
			if (this.Tag is string)
				XmlUtil.Write(writer, "tag", (string)this.Tag, string.Empty);
			XmlUtil.Write(writer, "groupKeyTip", this.GroupKeyTip, string.Empty);
			XmlUtil.Write(writer, "groupToolTip", this.GroupToolTip, string.Empty);
			XmlUtil.Write(writer, "visible", this.Visible, true);
			XmlUtil.Write(writer, "enabled", this.Enabled, true);
			XmlUtil.Write(writer, "canBeAddedToQat", this.CanBeAddedToQat, true);
			XmlUtil.Write(writer, "trimCaption", this.TrimLongCaption, false);
			XmlUtil.Write(writer, "launcher", this.HasLauncherButton, false);
			XmlUtil.Write(writer, "launcherEnabled", this.LauncherEnabled, true);
			XmlUtil.Write(writer, "launcherKeyTip", this.LauncherKeyTip, string.Empty);
			XmlUtil.Write(writer, "launcherToolTip", this.LauncherToolTip, string.Empty);
			XmlUtil.Write(writer, "collapseIndex", this.CollapseIndex, 0);
			XmlUtil.Write(writer, "allowCollapsed", this.AllowCollapsed, true);

			C1Ribbon ribbon = this.Ribbon;
			if (ribbon != null)
			{
				XmlUtil.Write(writer, "qatIndex", ribbon.Qat.Items.IndexOf(this), -1);
				XmlUtil.Write(writer, "hotIndex", ribbon.Qat.MenuItems.IndexOf(this), -1);
			}

			// The icon set is written before the items, and Load accepts iconSet and item elements
			// in any order.
			this.IconSet.WriteXml(writer, "");

			foreach (RibbonItem item in this.Items)
				item.Save(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Determines whether the specified object refers to the same group as this instance.
		/// </summary>
		/// <param name="obj">The object to determine if the value is equal to the value of this object.</param>
		/// <returns><b>True</b> if the objects are equal; otherwise, <b>false</b>.</returns>
		public override bool Equals(object obj)
		{
			// Equality is identity of the shared data object. A shortcut clone shares the source's
			// data, so it compares equal to the source and has the same hash code. Before the data
			// exists, or after Dispose clears it, reference equality is used.
			if (_dataRibbonGroup == null)
				return base.Equals(obj);
			RibbonGroup group = obj as RibbonGroup;
			return ((group != null) && ((object)_dataRibbonGroup == group._dataRibbonGroup));
		}
		public static bool operator ==(RibbonGroup group1, RibbonGroup group2)
		{
			return object.Equals(group1, group2);
		}
		public static bool operator !=(RibbonGroup group1, RibbonGroup group2)
		{
			return !object.Equals(group1, group2);
		}
		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			// This must agree with Equals: equal groups share the same data object, so they hash
			// the same.
			if (_dataRibbonGroup != null)
				return _dataRibbonGroup.GetHashCode();
			return base.GetHashCode();
		}
		#region Behavior

		/// <summary>
		/// Gets or sets a value that determines whether the group can be collapsed.
		/// </summary>
		/// <value>
		/// <b>True</b> if the group can be collapsed; otherwise, it is <b>false</b>. The default is <b>true</b>.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.AllowCollapsed", "Indicates whether the group can be collapsed.")]
		[DefaultValue(true)]
		public bool AllowCollapsed
		{
			get
			{
				return _dataRibbonGroup._allowCollapsed;
			}
			set
			{
				_dataRibbonGroup._allowCollapsed = value;
			}
		}

		/// <summary>
		/// Gets or sets the lower-numbered group that is collapsed when a Ribbon is resized.
		/// </summary>
		/// <value>
		/// The lower-numbered group that is collapsed when a Ribbon is resized. The groups are collapsed in the order of their <see cref="CollapseIndex"/> values in ascending order.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.CollapseIndex", "The priority index of the groups for resizing and collapsing.")]
		[DefaultValue(0)]
		public int CollapseIndex
		{
			get
			{
				return _dataRibbonGroup._collapseIndex;
			}
			set
			{
				_dataRibbonGroup._collapseIndex = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether a component has been disposed.
		/// </summary>
		/// <value>
		/// <b>True</b> if an object has been disposed; otherwise, it is <b>false</b>.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDisposed
		{
			get
			{
				return _isDisposed;
			}
		}
	

		/// <summary>
		/// Gets or sets the component's Site. 
		/// </summary>
		/// <value>
		/// The component's Site.
		/// </value>
		public override ISite Site
		{
			get
			{
				return base.Site;
			}
			set
			{
				// When a site is set on one linked group, it is copied to every group that shares
				// the data. The flag stops the recursive calls from spreading it again, and it
				// lets those calls fall through to base.Site.
				if (_dataRibbonGroup != null && !_dataRibbonGroup._settingSite)
				{
					_dataRibbonGroup._settingSite = true;
					foreach (XRibbonGroup group in _dataRibbonGroup.RibbonGroups)
						group._ribbonGroup.Site = value;
					_dataRibbonGroup._settingSite = false;
				}
				else
					base.Site = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines the name of the group object. 
		/// </summary>
		/// <value>
		/// The group name.
		/// </value>
		/// <remarks>
		/// The default name is "RibbonGroup" concatenated with a number.
		/// </remarks>
		[Browsable(false)]
		public string Name
		{
			get
			{
				// When the group has a site, the site name takes priority over the stored name.
				if (Site != null)
					return Site.Name;
				return _dataRibbonGroup._name;
			}
			set
			{
				_dataRibbonGroup._name = value;
			}
		}
		/// <summary>
		/// Name and ID are stored in the same field. Exactly one of them is serialized, depending
		/// on whether the ribbon uses PermanentIDs.
		/// </summary>
		protected bool ShouldSerializeName()
		{
			return _ribbonControl == null || !_ribbonControl.PermanentIDs;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string ID
		{
			get
			{
				return _dataRibbonGroup._name;
			}
			set
			{
				_dataRibbonGroup._name = value;
			}
		}
		protected bool ShouldSerializeID()
		{
			return _ribbonControl != null && _ribbonControl.PermanentIDs;
		}

		/// <summary>
		/// Gets or sets whether user can add this item to the quick access toolbar at design time.
		/// </summary>
		/// <value>
		/// True/False.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.CanBeAddedToQat", "Indicates whether the user can add this RibbonGroup to the Quick Access Toolbar at runtime.")]
		[DefaultValue(true)]
		public bool CanBeAddedToQat
		{
			get
			{
				return _dataRibbonGroup._canBeAddedToQat;
			}
			set
			{
				_dataRibbonGroup._canBeAddedToQat = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the dialog launcher button is visible for this RibbonGroup.
		/// </summary>
		/// <value>
		/// True/False.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.HasLauncherButton", "Gets or sets whether this RibbonGroup has a dialog launcher button.")]
		[DefaultValue(false)]
		public bool HasLauncherButton
		{
			get
			{
				return _dataRibbonGroup._hasLauncherButton;
			}
			set
			{
				_dataRibbonGroup._hasLauncherButton = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the dialog launcher button is enabled for this RibbonGroup.
		/// </summary>
		/// <value>
		/// True/False.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.LauncherEnabled", "Gets or sets whether the dialog launcher button is enabled for this RibbonGroup.")]
		[DefaultValue(true)]
		public bool LauncherEnabled
		{
			get
			{
				return _dataRibbonGroup._launcherEnabled;
			}
			set
			{
				_dataRibbonGroup._launcherEnabled = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the group caption should be trimmed in case it is longer than the content of the group.
		/// </summary>
		/// <value>
		/// True/False.
		/// </value>
		[C1Category("Appearance")]
		[C1Description("RibbonGroup.TrimLongCaption", "Specifies whether the group caption should be trimmed if it is longer than the contents of the group.")]
		[DefaultValue(false)]
		public bool TrimLongCaption
		{
			get
			{
				return _dataRibbonGroup._trimLongCaption;
			}
			set
			{
				_dataRibbonGroup._trimLongCaption = value;
			}
		}

		#endregion
		#region Appearance

		/// <summary>
		/// Gets or sets the text that appears at the bottom of this RibbonGroup. 
		/// </summary>
		/// <value>
		/// The text displayed on the RibbonGroup.
		/// </value>
		[C1Category("Appearance")]
		[C1Description("RibbonGroup.Text", "Gets or sets the text that appears at the bottom of this group.")]
		[Localizable(true)]
		public string Text
		{
			get
			{
				return _dataRibbonGroup.Text;
			}
			set
			{
				_dataRibbonGroup.Text = value;
			}
		}
		protected virtual bool ShouldSerializeText()
		{
			return !string.IsNullOrEmpty(Text);
		}
		protected virtual void ResetText()
		{
			Text = string.Empty;
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a RibbonGroup.
		/// </summary>
		/// <value>
		/// Text of the KeyTip.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.GroupKeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonGroup.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string GroupKeyTip
		{
			get
			{
				return _dataRibbonGroup._groupKeyTip;
			}
			set
			{
				_dataRibbonGroup._groupKeyTip = value;
			}
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to a dialog launcher button.
		/// </summary>
		/// <value>
		/// Text of the KeyTip.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.LauncherKeyTip", "Gets or sets the KeyTip providing keyboard access to a dialog launcher button.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string LauncherKeyTip
		{
			get
			{
				return _dataRibbonGroup._launcherKeyTip;
			}
			set
			{
				_dataRibbonGroup._launcherKeyTip = value;
			}
		}

		/// <summary>
		/// Gets or sets whether this <see cref="RibbonGroup"/> is enabled.
		/// </summary>
		/// <value>
		/// True/False.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.Enabled", "Gets or sets whether this item group is enabled.")]
		[DefaultValue(true)]
		public bool Enabled
		{
			get
			{
				return _dataRibbonGroup._enabled;
			}
			set
			{
				_dataRibbonGroup._enabled = value;
				// No repaint while the group is suspended, for example before it is attached. That
				// avoids casting a null control.
				if (!IsSuspended)
					((Control)_ribbonControl).Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether this <see cref="RibbonGroup"/> is visible.
		/// </summary>
		/// <value>
		/// True/False.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.Visible", "Gets or sets whether this item group is visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return _dataRibbonGroup._visible;
			}
			set
			{
				if (Visible != value)
				{
					_dataRibbonGroup._visible = value;
					UpdateVisibility(true);
				}
			}
		}
		/// <summary>
		/// Animation runs only for a direct Visible change, not for parent updates. Items are
		/// updated only when the effective visibility really changes, and the static flag is
		/// cleared again afterwards.
		/// </summary>
		void UpdateVisibility(bool useAnimation = false)
		{
			XRibbonGroup._suspendAnimation = !useAnimation;
			bool parentVisible = ((IRibbonItem)this).ParentVisible;
			if (_dataRibbonGroup._appliedParentVisible != parentVisible)
			{
				_items.UpdateVisibility();
				_dataRibbonGroup.SetParentVisible(parentVisible);
			}
			XRibbonGroup._suspendAnimation = false;
		}

		/// <summary>
		/// Gets or sets the tooltip text for the dialog launcher button.
		/// </summary>
		/// <value>
		/// Text of the tooltip. The default is <b>String.Empty</b>.
		/// </value>
		/// <remarks>
		/// Use the <see cref="LauncherToolTip"/> property to get the string that is displayed in tooltips for the dialog launcher button.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.LauncherToolTip", "Specifies the tooltip string for the dialog launcher button.")]
		[Editor("C1.Win.Ribbon.Design.ToolTipEditor",typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		[Localizable(true)]
		public string LauncherToolTip
		{
			get
			{
				return _dataRibbonGroup._launcherToolTip;
			}
			set
			{
				_dataRibbonGroup._launcherToolTip = value;
			}
		}

		/// <summary>
		/// Gets or sets the tooltip text for the collapsed group button.
		/// </summary>
		/// <value>
		/// Text of the tooltip. The default is <b>String.Empty</b>.
		/// </value>
		/// <remarks>
		/// Use the <see cref="GroupToolTip"/> property to get the string that is displayed in tooltips for the collapsed group button.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.GroupToolTip", "Specifies the tooltip string for the collapsed group button.")]
		[Editor("C1.Win.Ribbon.Design.ToolTipEditor",typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		[Localizable(true)]
		public string GroupToolTip
		{
			get
			{
				return _dataRibbonGroup._groupToolTip;
			}
			set
			{
				_dataRibbonGroup._groupToolTip = value;
			}
		}

		/// <summary>
		/// Obsolete. Use the <see cref="LauncherToolTip"/> property instead.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string ToolTip
		{
			get
			{
				return _dataRibbonGroup._launcherToolTip;
			}
			set
			{
				_dataRibbonGroup._launcherToolTip = value;
			}
		}


		#endregion
		#region Data
		/// <summary>
		/// Gets or sets an object associated with a group.
		/// </summary>
		/// <value>
		/// An User-defined object that contains data to associate with a group.
		/// </value>
		[C1Category("Data")]
		[C1Description("RibbonGroup.Tag", "User-defined data associated with the RibbonGroup.")]
		[DefaultValue((string)null)]
		[TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get
			{
				return _dataRibbonGroup._tag;
			}
			set
			{
				_dataRibbonGroup._tag = value;
			}
		}
		#endregion

		#region Visual Studio Designer Support
		/// <summary>
		/// Gets the Ribbon object that contains this <see cref="RibbonGroup"/> object.
		/// </summary>
		/// <value>
		/// An instance of the <see cref="C1Ribbon"/> containing this <see cref="RibbonGroup"/> object.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1Ribbon Ribbon
		{
			get
			{
				return (C1Ribbon)_ribbonControl;
			}
		}

		/// <summary>
		/// Gets the Tab object that contains this <see cref="RibbonGroup"/> object.
		/// </summary>
		/// <value>
		/// An instance of the <see cref="RibbonTab"/> object.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTab Tab
		{
			// Look first through every group that shares this data for one owned by a tab, so that
			// a shortcut clone on the Quick Access Toolbar reports the tab of its source group.
			get
			{
				if (_dataRibbonGroup != null)
				{
					IEnumerator enumer = _dataRibbonGroup.RibbonGroups.GetEnumerator();
					while (enumer.MoveNext())
					{
						XRibbonGroup group = (XRibbonGroup)enumer.Current;
						RibbonTab tab = ((IRibbonItem)group._ribbonGroup).Owner as RibbonTab;
						if (tab != null)
							return tab;
					}
				}
				return TabDirect;
			}
		}
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTab TabDirect
		{
			get
			{
				return _owner as RibbonTab;
			}
		}

		/// <summary>
		/// Gets the RibbonGroupCollection object containing this RibbonGroup. 
		/// </summary>
		/// <value>
		/// The ItemLinkCollection containing this item.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonGroupCollection OwnerCollection
		{
			get
			{
				return _ownerCollection;
			}
		}

		/// <summary>
		/// Gets the collection of Ribbon items in this group.
		/// </summary>
		/// <value>
		/// An ItemLinkCollection object that contains items in this group.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("RibbonGroup.Items", "Gets the collection of Ribbon items in this group.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection Items
		{
			get
			{
				return _items;
			}
		}
		protected bool ShouldSerializeItems()
		{
			return _items.Count > 0;
		}

		/// <summary>
		/// Gets the icon set.
		/// </summary>
		/// <value>
		/// A collection of <see cref="C1Icon"/> objects.
		/// </value>
		[C1Category("Appearance")]
		[C1Description("RibbonGroup.IconSet", "Gets the icon set.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Editor("C1.Win.Ribbon.Design.IconSetEditor",typeof(UITypeEditor))]
		public IconSet IconSet
		{
			get
			{
				return _dataRibbonGroup._icons;
			}
		}

		/// <summary>
		/// Gets or sets Image.
		/// </summary>
		/// <value>
		/// Image
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Image
		{
			get
			{
				return GetImage(RibbonConst.Ribbon_SmallImageSize);
			}
			set
			{
				SetImage(value, RibbonConst.Ribbon_SmallImageSize);
			}
		}
		#endregion
		#region Events
		[C1Category("Action")]
		[C1Description("RibbonGroup.DialogLauncherClick", "Occurs when the user clicks the dialog launcher button.")]
		public event System.EventHandler DialogLauncherClick
		{
			add
			{
				_dataRibbonGroup.DialogLauncherClick += value;
			}
			// Removal is allowed after Dispose has cleared the data. Adding after Dispose throws.
			remove
			{
				if (_dataRibbonGroup != null)
					_dataRibbonGroup.DialogLauncherClick -= value;
			}
		}
		protected virtual void OnDialogLauncherClick(System.EventArgs e)
		{
			System.EventHandler handler = _dataRibbonGroup.GetDialogLauncherClickHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void PerformDialogLauncherClick()
		{
			if (!IsDisposed)
			{
				// Release the mouse capture before the handler runs, so that a dialog opened by
				// the handler receives mouse input.
				Win32.ReleaseCapture();
				this.OnDialogLauncherClick(System.EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.DialogLauncherClick);
			}
		}

		[C1Category("Mouse")]
		[C1Description("RibbonGroup.MouseEnter", "Occurs when the mouse enters the Ribbon group.")]
		public event System.EventHandler MouseEnter
		{
			add
			{
				_dataRibbonGroup.MouseEnter += value;
			}
			remove
			{
				if (_dataRibbonGroup != null)
					_dataRibbonGroup.MouseEnter -= value;
			}
		}
		protected virtual void OnMouseEnter(System.EventArgs e)
		{
			System.EventHandler handler = _dataRibbonGroup.GetMouseEnterHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void PerformMouseEnter()
		{
			if (!IsDisposed)
			{
				OnMouseEnter(System.EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.MouseEnter);
			}
		}

		[C1Category("Mouse")]
		[C1Description("RibbonGroup.MouseLeave", "Occurs when the mouse leaves the Ribbon group.")]
		public event System.EventHandler MouseLeave
		{
			add
			{
				_dataRibbonGroup.MouseLeave += value;
			}
			remove
			{
				if (_dataRibbonGroup != null)
					_dataRibbonGroup.MouseLeave -= value;
			}
		}
		protected virtual void OnMouseLeave(System.EventArgs e)
		{
			System.EventHandler handler = _dataRibbonGroup.GetMouseLeaveHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void PerformMouseLeave()
		{
			if (!IsDisposed)
			{
				OnMouseLeave(System.EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.MouseLeave);
			}
		}

		/// <summary>
		/// Only one icon per size is kept. A null value removes the icon of that size and adds
		/// none.
		/// </summary>
		private void SetImage(Image value, SD.Size size)
		{
			if (IconSet.Contains(size))
				IconSet.Remove(size);
			if (value != null)
			{
				C1BitmapIcon icon = new C1BitmapIcon();
				icon.Source = value;
				icon.Size = size;
				IconSet.Add(icon);
			}
		}
		private Image GetImage(SD.Size size)
		{
			if (IconSet.Contains(size))
			{
				C1BitmapIcon icon = IconSet[size] as C1BitmapIcon;
				if (icon != null)
					return icon.Source;
			}
			return null;
		}
		#endregion

		#region Internal Members
		/// <summary>
		/// Gets the internal XRibbonGroup.
		/// </summary>
		/// <collapse></collapse>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XRibbonGroup XRibbonGroup
		{
			get
			{
				return _xRibbonGroup;
			}
		}
		internal DataRibbonGroup DataRibbonGroup
		{
			get
			{
				return _dataRibbonGroup;
			}
		}
		internal bool IsSuspended
		{
			get
			{
				// Suspended while detached, while the ribbon control is initializing, after
				// release, or after disposal. Repaints and ribbon-level events are skipped during
				// that time.
				return _ribbonControl == null || _ribbonControl.Initializing || _released || _isDisposed;
			}
		}
		internal RibbonGroup CloneSelfShortcut()
		{
			// MemberwiseClone copies the _dataRibbonGroup reference, so the clone shares all
			// properties and event handlers with this group. It gets its own element tree and item
			// collection, and it starts with no owner or ribbon control.
			RibbonGroup clone = (RibbonGroup)MemberwiseClone();
			clone._owner = null;
			clone._ribbonControl = null;
			// _released is copied from the source unchanged.
			clone._isDisposed = false;
			clone.CreateElements();
			// Register the clone's new element with the shared data, so that it appears in
			// RibbonGroups next to this group's element.
			_dataRibbonGroup.Update(clone._xRibbonGroup);
			clone.AssignElements(this);
			if (Site != null)
			{
				// With _settingSite set, the clone's Site setter assigns only its own base Site
				// instead of spreading the value back to every linked group.
				_dataRibbonGroup._settingSite = true;
				clone.Site = Site;
				_dataRibbonGroup._settingSite = false;
			}
			return clone;
		}
		void RaiseRibbonEvent(RibbonEventType ribbonEvent)
		{
			if (!IsSuspended)
				_ribbonControl.RaiseRibbonEvent(this, ribbonEvent);
		}
		#endregion

		System.Collections.Generic.IEnumerable<C1.Win.Accessibility.UiaItem> C1.Win.Accessibility.ISupportUiaContainer.InnerItems
        {
            get
            {
                return UiaItemsHelper.ToAccessibilityItems(_uiaGroup, Items, null);
            }
        }

		IContainer IRibbonItem.Container { get { return Container; } }
	}
}
