/*
 * Implements a ribbon toggle button whose pressed state, group name, can-depress flag and event
 * handlers live in a SharedToggleButton reached through SharedState, so every element synchronized
 * with that shared item sees the same state. Pressing a button looks up its peers with
 * GetGroupButtons, either the buttons of a hosting ToggleGroupItem or same-named buttons in the
 * owner's item list, and unpresses them. It then raises PressedChanged on each button that changed
 * and PressedButtonChanged on the whole group. In design mode each change to a peer is reported
 * through the client designer's change service. Load and Save map these properties, plus the
 * pressed-state icon set, to and from XML attributes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Xml;

using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

/// <summary>
/// Represents a toggle button that can be hosted in <see cref="ToggleGroupItem"/>.
/// </summary>
internal class RibbonToggleButton2 : ButtonControl, IUiaToggleButton, System.Windows.Automation.Provider.IToggleProvider
{
	/// <summary>
	/// Cached descriptors that are passed to the designer's Changing and OnComponentChanged calls
	/// when a peer button's state is changed in design mode.
	/// </summary>
	private static readonly PropertyDescriptor canDepressProperty;
	private static readonly PropertyDescriptor pressedProperty;

	static RibbonToggleButton2()
	{
		PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(RibbonToggleButton2));
		canDepressProperty = props.Find("CanDepress", false);
		pressedProperty = props.Find("Pressed", false);
	}

	/// <summary>
	/// Creates a new instance of the <see cref="RibbonToggleButton2"/>.
	/// </summary>
	public RibbonToggleButton2()
	{
	}

	/// <summary>
	/// Creates a new instance of the <see cref="RibbonToggleButton2"/>.
	/// </summary>
	/// <param name="smallImage">The small image of the button.</param>
	public RibbonToggleButton2(Image smallImage)
		: base(string.Empty, smallImage, null)
	{
	}

	/// <summary>
	/// Overridden. Creates a new <see cref="XRibbonToggleButton"/> element for the button.
	/// </summary>
	internal override void InitializeItem()
	{
		// ToggleButtonElement casts this element, so it must be created before InitializeEvents
		// builds the shared item from it.
		XRibbonElement = new XRibbonToggleButton(this);
	}

	/// <summary>
	/// Overridden. Creates a new <see cref="SharedToggleButton"/> object to be part of an internal data structure.
	/// </summary>
	internal override void InitializeEvents()
	{
		// Relies on InitializeItem having already set XRibbonElement; all later state access goes
		// through this shared object.
		SharedItem = new SharedToggleButton(ToggleButtonElement);
	}

	/// <summary>
	/// Initializes a new <see cref="RibbonToggleButton2"/> before it is added to a collection.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void InitializeNew(RibbonItemCollection2 collection)
	{
		Text = Strings.MiscStrings.ToggleButton;
	}

	/// <summary>
	/// Returns a <see cref="RibbonItemTypeCode"/> indicating the item represented.
	/// </summary>
	internal override RibbonItemTypeCode GetTypeCode()
	{
		return RibbonItemTypeCode.ToggleButton;
	}

	/// <summary>
	/// Sets the <see cref="RibbonToggleButton2"/> settings to those specified in an XML element.
	/// </summary>
	/// <param name="node">A <see cref="T:System.Xml.XmlNode"/> that represents the item.</param>
	/// <param name="rc">The sender</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		RibbonItem2 lo = this as RibbonItem2;
		lo.ReadXmlAttributes(node);

		// A missing "pressed" attribute reads as false. Setting Pressed here can unpress peers
		// that are already loaded in the same group.
		Pressed = XmlUtil.Read(node, "pressed", false);

		// An absent or empty "canDepress" attribute resets to the default of true; any other text
		// goes to bool.Parse, which throws on text it cannot parse.
		string canDepress = XmlUtil.Read(node, "canDepress", string.Empty);
		if (canDepress.Length > 0)
			CanDepress = bool.Parse(canDepress);
		else
			ResetCanDepress();

		ToggleGroupName = XmlUtil.Read(node, "toggleGroupName", string.Empty);

		((ButtonControl)this).ReadXmlAttributes(node);
		((ImageRibbonItem)this).ReadXmlAttributes(node);
		// Resolves to this class's ReadXmlAttributes, which rebuilds PressedIconSet.
		ReadXmlAttributes(node);
	}

	/// <summary>
	/// Serializes the <see cref="RibbonToggleButton2"/> into an XML element.
	/// </summary>
	/// <param name="writer">An <see cref="XmlWriter"/> that represents the item.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(XmlWriter writer)
	{
		writer.WriteStartElement("toggleButton");

		RibbonItem2 lo = this as RibbonItem2;
		lo.WriteXmlAttributes(writer);

		// Passes false as the default value for the "pressed" attribute.
		XmlUtil.Write(writer, "pressed", Pressed, false);

		// "canDepress" is written only when it is false and the button is not in a
		// ToggleGroupItem, matching the true default that Load restores.
		if (ShouldSerializeCanDepress())
			writer.WriteAttributeString("canDepress", CanDepress.ToString());

		if (ShouldSerializeToggleGroupName())
			writer.WriteAttributeString("toggleGroupName", ToggleGroupName);

		WriteXmlAttributes(writer);
		((ImageRibbonItem)this).WriteXmlAttributes(writer);

		PressedIconSet.WriteXml(writer, "Pressed");

		writer.WriteEndElement(); // toggleButton
	}

	/// <summary>
	/// Sets the icons for the Pressed state that were deserialized from XML.
	/// </summary>
	/// <param name="node">The XML node that contains custom icons.</param>
	internal new void ReadXmlAttributes(XmlNode node)
	{
		// Clears the set first so icons from earlier loads do not pile up.
		PressedIconSet.Clear();

		C1BitmapIcon smallIcon = new C1BitmapIcon();
		smallIcon.ImageIndex = XmlUtil.Read(node, "smallPressedImageIndex", -1);
		smallIcon.ImageKey = XmlUtil.Read(node, "smallPressedImageKey", string.Empty);
		smallIcon.Source = XmlUtil.ReadImage(node, "pressedImage");
		smallIcon.Size = new System.Drawing.Size(16, 16);

		// An index other than -1 or a non-empty key means the icon refers to the ribbon's small
		// image list. The icon is added only when it has such a reference or an embedded image, so
		// a node with none of the three attributes adds nothing.
		bool isSystemImageList = smallIcon.ImageIndex != -1 || !string.IsNullOrEmpty(smallIcon.ImageKey);
		if (isSystemImageList)
			smallIcon.ImageList = Ribbon.SmallImageList;
		if (isSystemImageList || (object)smallIcon.Source != null)
			PressedIconSet.Add(smallIcon);

		C1BitmapIcon largeIcon = new C1BitmapIcon();
		largeIcon.ImageIndex = XmlUtil.Read(node, "largePressedImageIndex", -1);
		largeIcon.ImageKey = XmlUtil.Read(node, "largePressedImageKey", string.Empty);
		largeIcon.Source = XmlUtil.ReadImage(node, "largePressedImage");
		largeIcon.Size = new System.Drawing.Size(32, 32);

		// Same rule as the small icon, using the ribbon's large image list and a 32x32 size.
		isSystemImageList = largeIcon.ImageIndex != -1 || !string.IsNullOrEmpty(largeIcon.ImageKey);
		if (isSystemImageList)
			largeIcon.ImageList = Ribbon.LargeImageList;
		if (isSystemImageList || (object)largeIcon.Source != null)
			PressedIconSet.Add(largeIcon);

		// Icons from an "iconSetPressed" child node are read into the set after the
		// attribute-based icons are added.
		XmlNode iconSetPressedNode = node.SelectSingleNode("iconSetPressed");
		if (iconSetPressedNode != null)
			PressedIconSet.ReadXml(iconSetPressedNode);
	}

	/// <summary>
	/// Gets the icon set for the Pressed state.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonToggleButton.PressedIconSet", "Gets the icon set for the Pressed state.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[RefreshProperties(RefreshProperties.Repaint)]
	[Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(UITypeEditor))]
	public IconSet PressedIconSet
	{
		get
		{
			// The icon set is stored in the shared item's ToolTipText member, so every
			// synchronized copy of the button returns the same set.
			return SharedState.ToolTipText;
		}
	}

	/// <summary>
	/// Indicates whether the button is pressed.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonToggleButton.Pressed", "Indicates whether the button is pressed.")]
	[DefaultValue(false)]
	public bool Pressed
	{
		get
		{
			return SharedState.Checked;
		}
		set
		{
			// Setting the value it already has does nothing and raises no events.
			if (SharedState.Checked != value)
			{
				SharedState.Checked = value;

				// GetGroupButtons always returns at least this button, so Count > 1 means there
				// are real peers.
				ArrayList toggleGroup = GetGroupButtons();

				ArrayList itemsToUpdate = new ArrayList();
				itemsToUpdate.Add(this);

				if (value)
				{
					// Only pressing enforces exclusivity. Unpressing never presses another button,
					// so a group can end with all buttons up.
					if (toggleGroup.Count > 1)
					{
						IRibbonClientDesigner designer = null;
						if (RibbonControl != null)
							designer = RibbonControl.ClientDesigner;
						if (designer == null)
						{
							// Runtime mode:
							foreach (RibbonToggleButton2 rtb in toggleGroup)
								if (!ReferenceEquals(rtb.SharedItem, SharedItem) && rtb.SharedState.Checked)
								{
									rtb.SharedState.Checked = false;
									itemsToUpdate.Add(rtb);
								}
						}
						else
						{
							// Design mode:
							foreach (RibbonToggleButton2 rtb in toggleGroup)
								if (!ReferenceEquals(rtb.SharedItem, SharedItem) && rtb.SharedState.Checked && designer.Changing(rtb, pressedProperty))
								{
									rtb.SharedState.Checked = false;
									designer.ChangeService.OnComponentChanged(
										rtb, pressedProperty, true, false);
									itemsToUpdate.Add(rtb);
								}
						}
					}
				}

				// Events are raised only after every state change is done, so handlers see a
				// consistent group; this button is notified first, then each peer it unpressed.
				foreach (RibbonToggleButton2 temp in itemsToUpdate)
					temp.NotifyPressedChanged();

				ToggleGroupItem host = GetToggleGroup();
				if (host != null)
					host.RaisePressedButtonChanged();

				// Every group member, including this one, gets PressedButtonChanged after the
				// host's notification.
				foreach (RibbonToggleButton2 temp in toggleGroup)
					temp.NotifyPressedButtonChanged();
			}
		}
	}

	/// <summary>
	/// Indicates whether the second click depresses the button.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonToggleButton.CanDepress", "Indicates whether the second click depresses the button.")]
	public virtual bool CanDepress
	{
		get
		{
			// Inside a ToggleGroupItem, the host's AllowAllButtonsUp decides the value and the
			// stored flag is ignored.
			ToggleGroupItem host = GetToggleGroup();
			if (host != null)
				return host.AllowAllButtonsUp;

			return SharedState.IsEnabled2;
		}
		set
		{
			// Writes are ignored while the button sits in a ToggleGroupItem.
			if (HostedInToggleGroup)
				return;
			if (SharedState.IsEnabled2 == value)
				return;

			SharedState.IsEnabled2 = value;

			ArrayList toggleGroup = GetGroupButtons();
			// The new value is copied to every peer so the whole named group keeps one setting. In
			// design mode each peer change is gated by designer.Changing and reported to the
			// change service.
			if (toggleGroup.Count <= 1)
				return;

			IRibbonClientDesigner designer = null;
			if (RibbonControl != null)
				designer = RibbonControl.ClientDesigner;
			if (designer == null)
			{
				// Runtime mode:
				foreach (RibbonToggleButton2 rtb in toggleGroup)
					if (!ReferenceEquals(rtb.SharedItem, SharedItem))
						rtb.SharedState.IsEnabled2 = value;
			}
			else
			{
				// Design mode:
				foreach (RibbonToggleButton2 rtb in toggleGroup)
					if (rtb.SharedState.IsEnabled2 != value && designer.Changing(rtb, canDepressProperty))
					{
						rtb.SharedState.IsEnabled2 = value;
						designer.ChangeService.OnComponentChanged(
							rtb, canDepressProperty, !value, value);
					}
			}
		}
	}
	protected bool ShouldSerializeCanDepress()
	{
		// True is the default, so only a false value of a button outside a ToggleGroupItem is
		// serialized.
		return !HostedInToggleGroup && !SharedState.IsEnabled2;
	}
	protected void ResetCanDepress()
	{
		// Goes through the setter, so the reset also spreads to peers and does nothing inside a
		// ToggleGroupItem.
		CanDepress = true;
	}

	/// <summary>
	/// Allows to create a group of mutually exclusive toggle buttons.
	/// </summary>
	/// <remarks>Only one button in a toggle button group can be pressed at a time.
	/// Other buttons are adjusted to not be pressed when a button in a group is pressed.
	/// </remarks>
	[C1Category("Behavior")]
	[C1Description("RibbonToggleButton.ToggleGroupName", "Allows to create a group of mutually exclusive toggle buttons.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	public string ToggleGroupName
	{
		get
		{
			ToggleGroupItem host = GetToggleGroup();
			if (host != null)
				return host.Name;
			// Outside a ToggleGroupItem, the group name is stored in the shared item's
			// MeasureItemRequested member.
			return SharedState.MeasureItemRequested;
		}
		set
		{
			// A null name is stored as empty, which leaves the button ungrouped.
			if (value == null)
				value = string.Empty;
			if (HostedInToggleGroup)
				return;
			if (SharedState.MeasureItemRequested == value)
				return;

			SharedState.MeasureItemRequested = value;

			ArrayList toggleGroup = GetGroupButtons();
			if (toggleGroup.Count <= 1)
				return;

			// After joining a group, this button adopts the can-depress value of the first peer
			// that differs from it. Example: if this button holds true and a peer holds false, the
			// loop flips allButtonsUp to false and stores it here.
			bool allButtonsUp = SharedState.IsEnabled2;
			bool needFollowSpec = false;
			foreach (RibbonToggleButton2 rtb in toggleGroup)
				if (rtb.SharedState.IsEnabled2 != allButtonsUp)
				{
					allButtonsUp = !allButtonsUp;
					needFollowSpec = true;
					break;
				}

			if (!needFollowSpec)
				return;

			IRibbonClientDesigner designer = null;
			if (RibbonControl != null)
				designer = RibbonControl.ClientDesigner;
			if (designer == null)
			{
				// Runtime mode:
				SharedState.IsEnabled2 = allButtonsUp;
			}
			else
			{
				// Design mode:
				if (designer.Changing(this, canDepressProperty))
				{
					SharedState.IsEnabled2 = allButtonsUp;
					designer.ChangeService.OnComponentChanged(
						this, canDepressProperty, !allButtonsUp, allButtonsUp);
				}
			}
		}
	}
	protected virtual bool ShouldSerializeToggleGroupName()
	{
		// Only a non-empty name on a button outside a ToggleGroupItem is serialized.
		return !HostedInToggleGroup && SharedState.MeasureItemRequested.Length > 0;
	}
	protected virtual void ResetToggleGroupName()
	{
		ToggleGroupName = string.Empty;
	}

	/// <summary>
	/// Gets or sets the pressed button inside the toggle group.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonToggleButton2 PressedButton
	{
		get
		{
			// Returns the first pressed button in the group, or null if all are up.
			foreach (RibbonToggleButton2 rtb in GetGroupButtons())
				if (rtb.Pressed)
					return rtb;
			return null;
		}
		set
		{
			if (value != null)
			{
				// Pressing the given button unpresses the others through the Pressed setter. The
				// value is not checked for membership in this button's group.
				value.Pressed = true;
				return;
			}

			// Assigning null unpresses whichever group button is currently pressed.
			RibbonToggleButton2 pressed = PressedButton;
			if (pressed != null)
				pressed.Pressed = false;
		}
	}

	/// <summary>
	/// Represents the delay used by the item to repeat button presses.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override int RepeatPressDelay
	{
		get
		{
			// The getter always returns 0, and the setter ignores assigned values.
			return 0;
		}
		set
		{
		}
	}

	/// <summary>
	/// Represents the time interval used by the item between repeat-click events.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override int RepeatPressInterval
	{
		get
		{
			// The getter always returns 150, and the setter ignores assigned values.
			return 150;
		}
		set
		{
		}
	}

	/// <summary>
	/// Occurs whenever the Pressed property is changed.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonToggleButton.PressedChanged", "Occurs whenever the Pressed property is changed.")]
	public new event EventHandler PressedChanged
	{
		add
		{
			// Handlers are stored in the shared item's MouseEntered member, so they are shared by
			// all synchronized copies of the button.
			SharedState.MouseEntered += value;
		}
		remove
		{
			if (SharedState != null)
				SharedState.MouseEntered -= value;
		}
	}
	protected virtual void OnPressedChanged(EventArgs e)
	{
		// Invokes the handler returned by SharedState.GetMouseLeaveHandler, with this button as
		// the sender.
		EventHandler handler = SharedState.GetMouseLeaveHandler();
		if (handler != null)
			handler(this, e);
	}
	internal void NotifyPressedChanged()
	{
		// Disposed buttons raise neither the event nor the ribbon notification.
		if (!IsDisposed)
		{
			OnPressedChanged(EventArgs.Empty);
			NotifyRibbonEvent(RibbonEventType.PressedChanged);
		}
	}

	/// <summary>
	/// Occurs when the Pressed property is changed for some button that belongs to the same toggle group.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonToggleButton.PressedButtonChanged", "Occurs when the Pressed property is changed for some button that belongs to the same toggle group.")]
	public event EventHandler PressedButtonChanged
	{
		add
		{
			// Handlers are stored in the shared item's MouseLeft member.
			SharedState.MouseLeft += value;
		}
		remove
		{
			if (SharedState != null)
				SharedState.MouseLeft -= value;
		}
	}
	protected virtual void OnPressedButtonChanged(EventArgs e)
	{
		// Invokes the handler returned by SharedState.GetMeasureItemHandler.
		EventHandler handler = SharedState.GetMeasureItemHandler();
		if (handler != null)
			handler(this, e);
	}
	internal void NotifyPressedButtonChanged()
	{
		if (!IsDisposed)
		{
			OnPressedButtonChanged(EventArgs.Empty);
			NotifyRibbonEvent(RibbonEventType.PressedButtonChanged);
		}
	}

	/// <summary>
	/// This item doesn't support a double-click event.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event EventHandler DoubleClick
	{
		// Both accessors discard the handler, so subscribing has no effect.
		add
		{
			return;
		}
		remove
		{
			return;
		}
	}

	internal XRibbonToggleButton ToggleButtonElement
	{
		get
		{
			return (XRibbonToggleButton)XRibbonElement;
		}
	}

	internal SharedToggleButton SharedState
	{
		get
		{
			return (SharedToggleButton)SharedItem;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the button is hosted in a toggle button group.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool HostedInToggleGroup
	{
		get
		{
			// True when any synchronized element has a parent and its item's owner is a
			// ToggleGroupItem.
			bool hosted = false;
			foreach (XRibbonElement element in SharedItem.SyncElements)
				if (element.Parent != null && element.RibbonItem.Owner is ToggleGroupItem)
				{
					hosted = true;
					break;
				}
			return hosted;
		}
	}


	internal ToggleGroupItem GetToggleGroup()
	{
		ToggleGroupItem group = null;
		// Uses the first element that is placed in a parent and is not owned by the quick access
		// toolbar. It returns null when that owner is not a ToggleGroupItem, even if a later
		// element's owner is one.
		foreach (XRibbonElement element in SharedItem.SyncElements)
		{
			IRibbonItem owner = element.RibbonItem.Owner;
			if (element.Parent != null && owner != null && !(owner is RibbonQat2))
			{
				group = owner as ToggleGroupItem;
				break;
			}
		}
		return group;
	}

	internal ArrayList GetGroupButtons()
	{
		IRibbonItem ownerItem = null;
		bool isItemInPlace = false;
		// Prefers a placed element whose owner is not the quick access toolbar. Failing that, it
		// takes any element whose item has an owner, so unplaced or toolbar-only buttons can still
		// find peers.
		foreach (XRibbonElement element in SharedItem.SyncElements)
		{
			ownerItem = element.RibbonItem;
			if (element.Parent != null && ownerItem.Owner != null && !(ownerItem.Owner is RibbonQat2))
			{
				isItemInPlace = true;
				break;
			}
		}
		if (!isItemInPlace)
		{
			foreach (XRibbonElement element in SharedItem.SyncElements)
			{
				ownerItem = element.RibbonItem;
				if (ownerItem.Owner != null)
				{
					isItemInPlace = true;
					break;
				}
			}
		}

		ArrayList res = new ArrayList();
		if (isItemInPlace)
		{
			IRibbonItem owner = ownerItem.Owner;
			// The owner's collection holding the button is searched in the order Items,
			// ExtraItems, then RightPaneItems, and items is null if none contains it.
			RibbonItemCollectionBase items = owner.GetItems(ItemListType.Items);

			RibbonToggleButton2 rtb = (RibbonToggleButton2)ownerItem;
			if ((items == null) || !items.Contains(rtb))
			{
				items = owner.GetItems(ItemListType.ExtraItems);
				if ((items == null) || !items.Contains(rtb))
				{
					items = owner.GetItems(ItemListType.RightPaneItems);
					if (items != null && !items.Contains(rtb))
						items = null;
				}
			}

			if (items != null)
			{
				if (owner is ToggleGroupItem)
				{
					// In a ToggleGroupItem every toggle button in the collection belongs to the
					// group, whatever its name.
					ArrayList allItems = items.GetInnerList();
					for (int i = 0; i < allItems.Count; ++i)
					{
						rtb = allItems[i] as RibbonToggleButton2;
						if (rtb != null)
							if (!ContainsSharedItem(res, rtb))
								res.Add(rtb);
					}
				}
				else
				{
					// For a button inside a ToolBarItem, the search moves up to the toolbar
					// owner's Items so that buttons in sibling toolbars can match.
					if ((owner is ToolBarItem) && (owner.Owner != null))
						items = owner.Owner.GetItems(ItemListType.Items);

					string toggleGroupName = rtb.SharedState.MeasureItemRequested;
					// Named buttons, and RadioButton2 instances even without a name, gather every
					// button with an equal name in the list and one level down inside
					// ToolBarItems. Example: three buttons named "Align" give a list of three.
					if (toggleGroupName.Length > 0 || this is RadioButton2)
					{
						foreach (RibbonItem2 item in items)
						{
							rtb = item as RibbonToggleButton2;
							if (rtb != null)
							{
								if (rtb.ToggleGroupName == toggleGroupName)
									if (!ContainsSharedItem(res, rtb))
										res.Add(rtb);
							}
							else if (item is ToolBarItem)
							{
								foreach (RibbonItem2 t in ((ToolBarItem)item).GetItems(ItemListType.Items))
								{
									rtb = t as RibbonToggleButton2;
									if (rtb != null && rtb.ToggleGroupName == toggleGroupName && !ContainsSharedItem(res, rtb))
										res.Add(rtb);
								}
							}
						}
					}
				}
			}
		}

		// An unnamed or unplaced button ends with an empty list, so it is returned as a group of
		// one.
		if (res.Count == 0)
			res.Add(this);
		return res;
	}

	private static bool ContainsSharedItem(ArrayList list, RibbonToggleButton2 button)
	{
		bool exists = false;
		foreach (RibbonToggleButton2 tb in list)
			if ((object)tb.SharedItem == (object)button.SharedItem)
			{
				exists = true;
				break;
			}
		return exists;
	}


	#region IToggleProvider for Accessibility
	System.Windows.Automation.ToggleState System.Windows.Automation.Provider.IToggleProvider.ToggleState
	{
		get { return (Pressed) ? System.Windows.Automation.ToggleState.On : System.Windows.Automation.ToggleState.Off; }
	}

	void System.Windows.Automation.Provider.IToggleProvider.Toggle()
	{
		// Goes through the Pressed setter, so toggling on through automation also unpresses the
		// other group buttons.
		Pressed = !Pressed;
	}

	string IUiaToggleButton.AcceleratorKey
	{
		// Reports the key tip as the accelerator key.
		get { return KeyTip; }
	}
	#endregion
}
