using System;
using System.Xml;

using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon.Localization;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the QAT.
	/// </summary>
	/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat/Class/*'/>
	public class RibbonQat : RibbonItemContainer
	{
		#region Private vars
		/// <summary>
		/// The initial values of these fields are the defaults that LoadDefaultValues pushes to the
		/// inner control.
		/// </summary>
		private RibbonQatItemCollection _extraItems;
		private QatCustomButtonCollection _menuButtonItems;
		private RibbonQatLinkCollection _itemLinks;
		private RibbonQatLinkCollection _hotItemLinks;
		private bool _isEmpty;
		private string _customizeQatToolTip = Strings.RibbonCustomization.CustomizeQat;
		private bool _menuVisible = true;
		private bool _visible = true;
		private bool _enabled = true;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonQat"/> class. 
		/// </summary>
		public RibbonQat() {}
		#endregion Constructor

		#region Internal member overrides
		/// <summary>
		///  Creates a specialized Ribbon element for this object.
		/// </summary>
		internal override void CreateXRibbonItem()
		{
			XRibbonElement = new XRibbonQat(this);
		}

		/// <summary>
		/// Links hold the design-time order before RestoreItemsFromLinks moves their contents into
		/// the Items and MenuItems collections.
		/// </summary>
		internal override void InitItemLists()
		{
			_itemLinks = new RibbonQatLinkCollection(this, ItemListType.Items);
			_hotItemLinks = new RibbonQatLinkCollection(this, ItemListType.ExtraItems);

			_items = new RibbonQatItemCollection(this, ItemListType.Items);
			_extraItems = new RibbonQatItemCollection(this, ItemListType.ExtraItems);

			_menuButtonItems = new QatCustomButtonCollection(this);
		}

		/// <summary>
		/// Items and menu items are only released here. The custom menu buttons are cleared and
		/// disposed, since this toolbar holds them alone.
		/// </summary>
		internal override void DisposeItemLists()
		{
			_itemLinks.ReleaseItems();
			_hotItemLinks.ReleaseItems();

			((RibbonQatItemCollection)_items).ReleaseItems();
			_extraItems.ReleaseItems();

			_menuButtonItems.ClearAndDisposeItemsDirect();
		}

		/// <summary>
		/// Removes any of its child items by direct method. Specially for C1.Win.Ribbon designer process.
		/// </summary>
		/// <param name="cd">It indicates the designer to notify removing is occuring.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			// The clear is bracketed by Changing and Changed so the designer records the change to
			// CustomMenuButtons.
			PropertyDescriptor prop = TypeDescriptor.GetProperties(this)["CustomMenuButtons"];
			cd.Changing(this, prop);
			_menuButtonItems.ClearAndDisposeItemsDirect();
			cd.Changed(this, prop);
		}

		internal override void OnGroupTabTransfered(RibbonItem oldTab)
		{ }

		internal override string GetEditorCaption(ItemListType listType)
		{
			if (listType == ItemListType.RightPaneItems)
				return DesignStrings.MiscStrings.QatMenuCustomButtonsCE;
			else
				return base.GetEditorCaption(listType);
		}

		internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.Qat;
		}

		/// <summary>
		/// Gets the item collection of the specified ItemListType.
		/// </summary>
		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.GetItems/*'/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			// Any list type other than these three has no collection and gets null.
			if (listType == ItemListType.Items)
				return _items;
			
			if (listType == ItemListType.ExtraItems)
				return _extraItems;

			if (listType == ItemListType.RightPaneItems)
				return _menuButtonItems;

			return null;
		}

		internal override Type[] GetEditorNewItemTypes(ItemListType arg)
		{
			if (arg == ItemListType.Items)
				return new Type[]
				{
					typeof(RibbonButton),
					typeof(RibbonCheckBox),
					typeof(RibbonRadioButton),
					typeof(RibbonColorPicker),
					typeof(RibbonComboBox),
					typeof(RibbonDatePicker),
					typeof(RibbonFontComboBox),
					typeof(RibbonGallery),
					typeof(RibbonMenu),
					typeof(RibbonNumericBox),
					typeof(RibbonSeparator),
					typeof(RibbonSplitButton),
					typeof(RibbonTimePicker),
					typeof(RibbonToggleButton),
				};

			// This list matches the Items list except that it has no separator, since menu items
			// cannot be separators.
			if (arg == ItemListType.ExtraItems)
				return new Type[]
				{
					typeof(RibbonButton),
					typeof(RibbonCheckBox),
					typeof(RibbonRadioButton),
					typeof(RibbonColorPicker),
					typeof(RibbonComboBox),
					typeof(RibbonDatePicker),
					typeof(RibbonFontComboBox),
					typeof(RibbonGallery),
					typeof(RibbonMenu),
					typeof(RibbonNumericBox),
					typeof(RibbonSplitButton),
					typeof(RibbonTimePicker),
					typeof(RibbonToggleButton)
				};

			if (arg == ItemListType.RightPaneItems)
				return new Type[] { typeof(RibbonButton) };

			return null;
		}

		/// <summary>
		/// Groups and QAT group buttons are accepted although the editor cannot create them,
		/// because they arrive by adding a whole group to the toolbar.
		/// </summary>
		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			if (listType == ItemListType.RightPaneItems && item.TypeCode == RibbonItemTypeCode.Button)
				return true;

			if (listType == ItemListType.Items || listType == ItemListType.ExtraItems)
			{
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
					case RibbonItemTypeCode.QatGroupButton:
					case RibbonItemTypeCode.RadioButton:
					case RibbonItemTypeCode.SplitButton:
					case RibbonItemTypeCode.TimePicker:
					case RibbonItemTypeCode.ToggleButton:
					case RibbonItemTypeCode.Group:
						return true;
					case RibbonItemTypeCode.Separator:
						if (listType == ItemListType.Items)	// Separator only valid in Items list.
							return true;
						break;
				}
			}
			return false;
		}
		#endregion Internal member overrides

		#region Public methods


		/// <summary>
		/// Loads the given <paramref name="node"/> into the <see cref="RibbonQat"/> instance.
		/// </summary>
		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.Load/*'/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			// Only the toolbar settings and custom menu buttons are read here. Items and MenuItems
			// are not loaded by this method.
			Name = XmlUtil.Read(node, "id", string.Empty);
			ToolTip = XmlUtil.Read(node, "toolTip", Strings.RibbonCustomization.CustomizeQat);
			MenuVisible = XmlUtil.Read(node, "menuVisible", true);

			Visible = XmlUtil.Read(node, "visible", true);
			Enabled = XmlUtil.Read(node, "enabled", true);
			BelowRibbon = XmlUtil.Read(node, "belowRibbon", false);
			ShowBelowItem = XmlUtil.Read(node, "showBelowItem", true);
			ShowMinimizeItem = XmlUtil.Read(node, "showMinimizeItem", true);
			
			// Existing buttons are disposed first, so loading twice does not duplicate them.
			_menuButtonItems.ClearAndDisposeItems();
			XmlNode customMenuButtons = node.SelectSingleNode("customMenuButtons");
			if (customMenuButtons != null)
			{
				foreach (XmlNode childNode in customMenuButtons.ChildNodes)
				{
					// Whitespace and comment nodes are skipped.
					if (childNode.NodeType == XmlNodeType.Element)
					{
						RibbonItem item = RibbonItem.Create(childNode, rc);
						// The item is added before it is loaded, so the load runs with the item
						// already parented.
						_menuButtonItems.Add(item);
						item.Load(childNode, rc);
						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}
		}

		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.Save/*'/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("qat");
			
			XmlUtil.Write(writer, "id", this.Name, string.Empty);
			
			// C1.Framework.XmlUtil.Write() only checks whether the value is empty or null,
			// but in our case, to store a casual "<node />" is meaningless like string.Empty.
			if (ShouldSerializeToolTip()) 
				writer.WriteAttributeString("toolTip", this.ToolTip);
			XmlUtil.Write(writer, "menuVisible", MenuVisible, true);

			XmlUtil.Write(writer, "visible", Visible, true);
			XmlUtil.Write(writer, "enabled", Enabled, true);
			XmlUtil.Write(writer, "belowRibbon", BelowRibbon, false);
			XmlUtil.Write(writer, "showBelowItem", ShowBelowItem, true);
			XmlUtil.Write(writer, "showMinimizeItem", ShowMinimizeItem, true);

			// An empty collection writes no element. Load treats a missing element as no buttons.
			if (_menuButtonItems.Count > 0)
			{
				writer.WriteStartElement("customMenuButtons");
				foreach (RibbonItem item in _menuButtonItems)
				{
					item.Save(writer);
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
		#endregion Public methods

		#region RestoreItemsFromLinks
		/// <summary>
		/// Fills the Items and MenuItems collections from the sorted item links.
		/// </summary>
		internal void RestoreItemsFromLinks()
		{
			// Indices packs two positions. The low 16 bits give the order in Items, and the high
			// 16 bits give the order in MenuItems. For example, 0x00030001 sorts as position 1 in
			// Items and position 3 in MenuItems.
			_itemLinks.Sort(new RibbonQat.RibbonItemIndexCompare());
			_hotItemLinks.Sort(new RibbonQat.RibbonItemQatIndexCompare());

			// Change events are held back during the bulk add. A single Reset event is raised at
			// the end instead.
			Items.SuppressChangeEvents = true;
			RibbonItem item;
			RibbonGroup group;
			foreach (Component component in _itemLinks)
			{
				item = component as RibbonItem;
				if (item != null)
				{
					_items.Add(item);
					// The packed position has now been used, so it is cleared.
					item.SharedItem.Indices = 0;
				}
				else
				{
					// Every link that is not a RibbonItem is taken to be a RibbonGroup.
					group = component as RibbonGroup;
					((RibbonQatItemCollection)_items).Add(group);
					group.SharedGroup.Indices = 0;
				}
			}
			Items.SuppressChangeEvents = false;

			MenuItems.SuppressChangeEvents = true;
			foreach (Component component in _hotItemLinks)
			{
				item = component as RibbonItem;
				if (item != null)
				{
					_extraItems.Add(item);
					item.SharedItem.Indices = 0;
				}
				else
				{
					group = component as RibbonGroup;
					_extraItems.Add(group);
					group.SharedGroup.Indices = 0;
				}
			}
			MenuItems.SuppressChangeEvents = false;

			this.RaiseItemsChanged(new QatItemsChangedEventArgs(QatItemAction.Reset, null));
		}
		#endregion

		#region Public properties

		#region public ShowBelowItem
		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.ShowBelowItem/*'/>
		[C1Category("Behavior")]
		[DefaultValue(true)]
		[C1Description("RibbonQat.ShowBelowItem", "Gets or sets whether the 'Show Below the Ribbon' QAT menu item is visible.")]
		public bool ShowBelowItem { get; set; } = true;
		#endregion ShowBelowItem

		#region public ShowMinimizeItem
		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.ShowMinimizeItem/*'/>
		[C1Category("Behavior")]
		[DefaultValue(true)]
		[C1Description("RibbonQat.ShowMinimizeItem", "Gets or sets whether the 'Minimize the Ribbon' QAT menu item is visible.")]
		public bool ShowMinimizeItem { get; set; } = true;
		#endregion ShowMinimizeItem

		#region public Items

		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.Items/*'/>
		[Editor("C1.Win.Ribbon.Design.QatItemsEditor", typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[C1Category("Behavior")]
		[C1Description("RibbonQat.Items", "Gets the collection of items in the QAT.")]
		public RibbonQatItemCollection Items
		{
			get { return (RibbonQatItemCollection)_items; }
		}

		/// <summary>
		/// Indicates whether or not the Items collection should be serialized at design time.
		/// </summary>
		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.ShouldSerializeItems/*'/>
		protected bool ShouldSerializeItems()
		{
			return (_items.Count > 0);
		}
		#endregion Items collection

		#region public MenuItems

		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.MenuItems/*'/>
		[Editor("C1.Win.Ribbon.Design.QatMenuItemsEditor", typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[C1Category("Behavior")]
		[C1Description("RibbonQat.MenuItems", "Gets the collection of items in the QAT menu.")]
		public RibbonQatItemCollection MenuItems
		{
			get
			{
				return _extraItems;
			}
		}

		/// <summary>
		/// Indicates whether or not the MenuItems collection should be serialized at design time.
		/// </summary>
		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.ShouldSerializeMenuItems/*'/>
		protected bool ShouldSerializeMenuItems()
		{
			return (_extraItems.Count > 0);
		}
		#endregion MenuItems collection

		#region public CustomMenuButtons
		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.CustomMenuButtons/*'/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[C1Category("Behavior")]
		[C1Description("RibbonQat.CustomMenuButtons", "The collection of custom buttons in the QAT menu.")]
		public QatCustomButtonCollection CustomMenuButtons
		{
			get { return _menuButtonItems; }
		}

		/// <summary>
		/// Indicates whether or not the CustomMenuButtons collection should be serialized at design time.
		/// </summary>
		/// <include file='Doc/RibbonQat.doc.xml' path='RibbonDoc/RibbonQat.ShouldSerializeCustomMenuButtons/*'/>
		protected bool ShouldSerializeCustomMenuButtons()
		{
			return (_menuButtonItems.Count > 0);
		}
		#endregion CustomMenuButtons collection

		#region public ItemLinks
		/// <summary>
		/// Not to be used. Should be defined as public internally. E.g. C1.Win.Ribbon.Design.RibbonClientDesigner.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonQatLinkCollection ItemLinks
		{
			get { return _itemLinks; }
		}

		/// <summary>
		/// Not to be used. Should be defined as public internally. E.g. C1.Win.Ribbon.Design.RibbonClientDesigner.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonQatLinkCollection HotItemLinks
		{
			get { return _hotItemLinks; }
		}
		#endregion ItemLinks

		#region BelowRibbon
		/// <summary>
		/// Gets or sets whether the Quick Access Toolbar (QAT) will appear below the ribbon.
		/// <para>True = The QAT will be displayed below the Ribbon. </para>
		/// <para>False = The QAT is displayed above the Ribbon. The default value is false.</para>
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonQat.BelowRibbon", "Specifies whether the Quick Access Toolbar (QAT) will appear below the Ribbon.")]
		[DefaultValue(false)]
		public bool BelowRibbon 
		{ 
			get
			{
				return XRibbonAccess.IsBelowRibbon;
			}
			// Glyphs are not reset while loading. Outside loading, this relies on Ribbon being
			// set.
			set
			{
				XRibbonAccess.SetBelowRibbon(value);

				// Call ResetGlyphs if the current state is not loading.
				if (!this.IsLoading)
				{
					this.Ribbon.ResetGlyphs();
				}
			}
		}
		#endregion BelowRibbon

		#region public ToolTip
		/// <summary>
		/// Gets or sets the ToolTip string for the 'Customize QAT' drop-down button.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.ToolTip", "Gets or sets the ToolTip string for the 'Customize QAT' drop-down button.")]
		[Localizable(true)]
		public override string ToolTip
		{
			get { return _customizeQatToolTip; }
			// Until the inner control exists, the value is only kept in the field.
			// LoadDefaultValues pushes it later.
			set 
			{
				// A null value is stored as an empty string.
				if (value == null)
					value = string.Empty;

				_customizeQatToolTip = value;
				if (this.Ribbon != null && this.Ribbon.IsInnerCreated())
				{
					this.Ribbon.ClientAbsolutelyAccessWithRequestor.XComboBoxQatCustomize.ToolTip = value;
				}
			}
		}

		/// <summary>
		/// Indicates whether <see cref="RibbonQat.ToolTip"/> should be serialized at design time.
		/// </summary>
		/// <returns>True if ToolTip should be serialized.</returns>
		protected bool ShouldSerializeToolTip()
		{
			// The first comparison uses the default as the user's resources give it. If that
			// differs, the built-in default is read with user resources skipped, and the flag is
			// always restored. The property is serialized only if it differs from both.
			string defaultString = Strings.RibbonCustomization.CustomizeQat;
			if (defaultString != this.ToolTip)
			{
				C1.Win.Localization.StringsManager.SkipUserResources = true;
				try
				{
					defaultString = Strings.RibbonCustomization.CustomizeQat;
				}
				finally
				{
					C1.Win.Localization.StringsManager.SkipUserResources = false;
				}
				if (defaultString != this.ToolTip) 
					return true;
			}
			return false;
		}

		/// <summary>
		/// Resets <see cref="RibbonQat.ToolTip"/> to its default value.
		/// </summary>
		protected void ResetToolTip()
		{
			this.ToolTip = Strings.RibbonCustomization.CustomizeQat;
		}
		#endregion ToolTip

		#region public MenuVisible
		/// <summary>
		/// Gets or sets whether the 'Customize QAT' drop-down button is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.MenuVisible", "Gets or sets whether the 'Customize QAT' drop-down button is visible.")]
		[DefaultValue(true)]
		public bool MenuVisible
		{
			get { return _menuVisible; }
			// This follows the same pattern as ToolTip: the field always changes, and the live
			// control changes only once the inner control is created.
			set 
			{
				_menuVisible = value;
				if (this.Ribbon != null && this.Ribbon.IsInnerCreated())
				{
					this.Ribbon.ClientAbsolutelyAccessWithRequestor.QatMenuVisible = value;
				}
			}
		}
		#endregion MenuVisible

		#region [public] Visible
		/// <summary>
		/// Gets or sets whether RibbonQat is visible.
		/// </summary>
		/// <include file='Doc/RibbonItem.doc.xml' path='RibbonDoc/RibbonItem.Visible/*'/>
		[C1Category("Behavior"), C1Description("RibbonQat.Visible", "Gets or sets whether RibbonQat is visible.")]
		public override bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				if (this.Ribbon != null && this.Ribbon.IsInnerCreated())
				{
					this.Ribbon.ClientAbsolutelyAccessWithRequestor.QatVisible = value;
				}
			}
		}
		#endregion [public] Visible

		#region [public] Enabled
		/// <summary>
		/// Gets or sets whether RibbonQat is enabled.
		/// </summary>
		/// <include file='Doc/RibbonItem.doc.xml' path='RibbonDoc/RibbonItem.Enabled/*'/>
		[C1Category("Behavior"), C1Description("RibbonQat.Enabled", "Gets or sets whether RibbonQat is enabled.")]
		public override bool Enabled 
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (this.Ribbon != null && this.Ribbon.IsInnerCreated())
				{
					this.Ribbon.ClientAbsolutelyAccessWithRequestor.QatEnabled = value;
				}
			}
		}
		#endregion [public] Enabled
		#endregion

		#region events
		/// <summary>
		/// Occurs whenever a RibbonItem or RibbonGroup is added or removed to/from the Items collection.
		/// </summary>
		[C1Category("Items")]
		[C1Description("RibbonQat.ItemsChanged", "Occurs whenever a RibbonItem or RibbonGroup is added or removed to/from the Items collection.")]
		public event System.EventHandler<QatItemsChangedEventArgs> ItemsChanged;

		/// <summary>
		/// Raises the <see cref="RibbonQat.ItemsChanged"/> event when a RibbonGroup 
		/// is added or removed to/from the Items collection.
		/// </summary>
		/// <param name="e">A <see cref="QatItemsChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnItemsChanged(QatItemsChangedEventArgs e)
		{
			if (this.ItemsChanged != null) 
				this.ItemsChanged(this, e);
		}

		internal void RaiseItemsChanged(QatItemsChangedEventArgs e)
		{
			if (!this.IsDisposed)
			{
				this.OnItemsChanged(e);
				this.OnEvent(RibbonEventType.QatItemsChanged);
			}
		}

		/// <summary>
		/// Occurs whenever the BelowRibbon property is changed.
		/// </summary>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("RibbonQat.PositionChanged", "Occurs whenever the BelowRibbon property is changed.")]
		public event System.EventHandler PositionChanged;

		/// <summary>
		/// Raises the <see cref="RibbonQat.PositionChanged"/> event when the BelowRibbon property is changed.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnPositionChanged(System.EventArgs e)
		{
			if (this.PositionChanged != null) 
				this.PositionChanged(this, e);
		}

		internal void OnPositionChanged()
		{
			if (!this.IsDisposed)
			{
				this.OnPositionChanged(System.EventArgs.Empty);
				this.OnEvent(RibbonEventType.QatPositionChanged);
			}
		}
		#endregion

		#region RibbonItem overrides
		#region Specific Operators
		#region SpecialAccess:
		internal XRibbonQat XRibbonAccess
		{
			get { return (XRibbonQat)this.XRibbonElement; }
		}

		internal bool IsEmpty
		{
			get { return _isEmpty; }
		}
		#endregion
		#endregion

		#region LoadDefaultValues()
		/// <summary>
		/// Each stored value is passed back through its setter, so values set before the inner
		/// control existed reach it now.
		/// </summary>
		internal void LoadDefaultValues()
		{
			this.ToolTip = _customizeQatToolTip;
			this.MenuVisible = _menuVisible;
			this.Visible = _visible;
			this.Enabled = _enabled;
		}
		#endregion
		#endregion

		#region XBase
		/// <summary>
		/// Show or Hide Qat group and split button according to the Qat items' visibilities.
		/// </summary>
		/// <param name="forced">It indicates no matter the previous visibility is, show the group and split button anyway.</param>
		/// <returns>Whether to show or hide group and split button.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool UpdateQatItemsVisibility(bool forced)
		{
			// Without a created inner control nothing changes and false is returned.
			bool isChanged = false;
			if (this.Ribbon != null && this.Ribbon.IsInnerCreated())
			{
				bool hasVisibleItem = false;
				for (int i = 0; i < Items.Count; i++)
				{
					if (Items[i].Visible)
					{
						hasVisibleItem = true;
						break;
					}
				}
				// The width changes only when the empty state flips, or when forced. Width -1 is
				// used when there is a visible item and 0 when there is none.
				if (forced || ((hasVisibleItem && this._isEmpty) || (!hasVisibleItem && !this._isEmpty)))
				{
					if (hasVisibleItem)
					{
						this.XRibbonAccess.Width = -1;
						this._isEmpty = false;
					}
					else
					{
						this.XRibbonAccess.Width = 0;
						this._isEmpty = true;
					}
					isChanged = true;
				}
			}
			return isChanged;
		}

		#region UIA
		internal override IEnumerable<UiaItem> UiaItems
		{
			get
			{
				// Qat has no children, should return all of it's items.
				List<UiaItem> items = UiaHelper.GetUiaItemsFromItemList(this.UiaItemContainer, this.Items, null);
				// The customize drop-down is exposed after the items, because the toolbar has no
				// separate child for it.
				items.Add(new UiaToggleButton(this.UiaItemContainer,
					this.Ribbon.ClientAbsolutelyAccessWithRequestor.XComboBoxQatCustomize,
					this.Ribbon.ClientAbsolutelyAccessWithRequestor.XComboBoxQatCustomize,
					"Customize Qat",
					(Control)null));
				return items;
			}
		}
		#endregion UIA
		#endregion XBase

		/// <summary>
		/// Defines a sorting criteria for RibbonGroup and RibbonItem to be sorted by their index to construct List &lt;RibbonItemLink&gt;.
		/// </summary>
		internal class RibbonItemIndexCompare : IComparer
		{
			internal RibbonItemIndexCompare() { }

			#region IComparer implementation
			public int Compare(object a, object b)
			{
				// Only the low 16 bits are compared, which is the Items position.
				int refInt = (a is RibbonGroup) ? ((RibbonGroup)a).SharedGroup.Indices : ((RibbonItem)a).SharedItem.Indices;
				int curInt = (b is RibbonGroup) ? ((RibbonGroup)b).SharedGroup.Indices : ((RibbonItem)b).SharedItem.Indices;
				return (refInt & 0xffff) - (curInt & 0xffff);
			}
			#endregion
		}

		/// <summary>
		/// Defines a sorting criteria for RibbonGroup and RibbonItem to be sorted by their indices to construct List &lt;RibbonItemLink&gt;.
		/// </summary>
		internal class RibbonItemQatIndexCompare : IComparer
		{
			internal RibbonItemQatIndexCompare() { }

			#region IComparer implementation
			public int Compare(object a, object b)
			{
				int refInt = (a is RibbonGroup) ? ((RibbonGroup)a).SharedGroup.Indices : ((RibbonItem)a).SharedItem.Indices;
				int curInt = (b is RibbonGroup) ? ((RibbonGroup)b).SharedGroup.Indices : ((RibbonItem)b).SharedItem.Indices;

				// Only the high 16 bits are compared, which is the MenuItems position.
				return (refInt >> 16) - (curInt >> 16);
			}
			#endregion
		}
	}
}
