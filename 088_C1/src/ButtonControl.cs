using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Win.Accessibility.Items;
using C1.Util.Win;
using C1.Framework;
using System.ComponentModel;
using System.Windows.Automation.Provider;
using MeasureItemEventArgs = C1.Win.Ribbon.MeasureItemEventArgs;
using DrawItemEventArgs = C1.Win.Ribbon.DrawItemEventArgs;

#region _C1Button
/// <summary>
/// Represents a RibbonItem with button functionality.
/// </summary>
[DefaultEvent("Click")]
public class ButtonControl : ImageRibbonItem, IUiaButton, IInvokeProvider, ISelectionItemProvider, IScrollItemProvider
{
	/// <summary>
	/// Creates a new instance of <see cref="ButtonControl"/>
	/// </summary>
	public ButtonControl()
		: this(string.Empty, null, null)
	{
	}

	/// <summary>
	/// Creates a new instance of <see cref="ButtonControl"/> with the specified text
	/// </summary>
	/// <param name="text">Text</param>
	public ButtonControl(string text)
		: this(text, null, null)
	{
	}

	/// <summary>
	/// Creates a new instance of <see cref="ButtonControl"/> with the specified text and image
	/// </summary>
	/// <param name="text">Text</param>
	/// <param name="smallImage">Small image</param>
	public ButtonControl(string text, Image smallImage)
		: this(text, smallImage, null)
	{
	}

	/// <summary>
	/// Creates a new instance of <see cref="ButtonControl"/> with the specified image
	/// </summary>
	/// <param name="smallImage">Small image</param>
	public ButtonControl(Image smallImage)
		: this(string.Empty, smallImage, null)
	{
	}

	/// <summary>
	/// Creates a new instance of <see cref="ButtonControl"/> with the specified text and images
	/// </summary>
	/// <param name="text">Text</param>
	/// <param name="smallImage">Small image</param>
	/// <param name="largeImage">Large image</param>
	public ButtonControl(string text, Image smallImage, Image largeImage)
		: base(smallImage, largeImage)
	{
		this.Text = text;
	}

	internal override void InitializeItem()
	{
		XRibbonElement = new XRibbonButton(this);
	}

	internal override void InitializeEvents()
	{
		// This reads XRibbonButton, so XRibbonElement must already have been set by
		// InitializeItem.
		SharedItem = new LicenseDialog4(XRibbonButton);
	}

	#region InitializeNew
	// Required for for design-time support, not intended to be called by user code.
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void InitializeNew(RibbonItemCollection2 collection)
	{
		this.AddDefaultIcon(collection);
		// New design-time buttons get a default icon and localized default text.
		this.Text = Strings.MiscStrings.Button;
	}
	#endregion

	#region Clone
	// Clone the shared data.
	internal override RibbonItem2 Clone()
	{
		// Gets the selectable state.
		bool selectable = this.SelectableInListItem;

		RibbonItem2 data = base.Clone();

		// Set the selectable value.
		ButtonControl item = data as ButtonControl;
		// If the base clone is not a ButtonControl, it is returned without the flag.
		if (item != null)
		{
			item.SelectableInListItem = selectable;
		}

		return data;
	}
	#endregion

	#region Dispose
	/// <summary>
	/// Releases the unmanaged resources used by the <see cref="ButtonControl"/>
	/// and optionally releases the managed resources.
	/// </summary>
	/// <param name="disposing">
	/// A value indicating whether to release both managed and unmanaged resources or
	/// just unmanaged resources.
	/// </param>
	protected override void Dispose(bool disposing)
	{
		// Unregister the shortcut only while this is the last element sharing SharedItem
		// (SyncElements.Count == 1). Other elements still using the same shared item keep it
		// registered. It is also skipped after disposal, when no shortcut is set, or when the
		// button isn't attached to a ribbon.
		if (!IsDisposed && SharedItem.SyncElements.Count == 1 && ShortcutKeys != Keys.None && this.RibbonControl != null)
		{
			this.RibbonControl.RemoveShortcut(SharedItem);
		}

		base.Dispose(disposing);
	}
	#endregion

	#region GetTypeCode
	internal override RibbonItemTypeCode GetTypeCode()
	{
		return RibbonItemTypeCode.Button;
	}
	#endregion

	#region SetRibbonControl
	internal override bool SetRibbonControl(IRibbonControl ribbon)
	{
		if (base.SetRibbonControl(ribbon))
		{
			// Add the shortcut.
			if (this.ShortcutKeys != Keys.None)
			{
				ribbon.AddShortcut(SharedItem, this.ShortcutKeys);
			}
			return true;
		}
		return false;
	}

	internal override string GetTextLabel()
	{
		return this.Text;
	}

	#endregion

	#region Load/Save
	// Required for for design-time support, not intended to be called by user code.
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		// Load common properties.
		(this as RibbonItem2).ReadXmlAttributes(node);
		// Load action properties.
		this.ReadXmlAttributes(node);
		// Load image properties.
		base.ReadXmlAttributes(node);
	}

	internal void ReadXmlAttributes(XmlNode node)
	{
		this.Text = XmlUtil.Read(node, "text", string.Empty);
		this.KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
		this.SelectableInListItem = XmlUtil.Read(node, "selectable", false);
		// These defaults (0 and 150) match the DefaultValue attributes and the defaults passed in
		// WriteXmlAttributes, so saved and loaded values stay symmetric.
		this.RepeatPressDelay = XmlUtil.Read(node, "repeatPressDelay", 0);
		this.RepeatPressInterval = XmlUtil.Read(node, "repeatPressInterval", 150);
		this.ShortcutKeyDisplayString = XmlUtil.Read(node, "shortcutDisplayString", string.Empty);

		// An empty or missing attribute means Keys.None. A non-empty value is parsed and then goes
		// through the ShortcutKeys setter, so a non-shortcut combination throws
		// InvalidEnumArgumentException while loading.
		string shortcutKeys = XmlUtil.Read(node, "shortcutKey", string.Empty);
		if (shortcutKeys.Length > 0)
		{
			this.ShortcutKeys = DisplayHelpers.StringToKeys(shortcutKeys);
		}
		else
		{
			this.ShortcutKeys = Keys.None;
		}
	}

	// Required for for design-time support, not intended to be called by user code.
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(XmlWriter writer)
	{
		writer.WriteStartElement("button");

		// Save common properties.
		(this as RibbonItem2).WriteXmlAttributes(writer);
		// Save action properties.
		this.WriteXmlAttributes(writer);
		// Save image properties.
		base.WriteXmlAttributes(writer);

		writer.WriteEndElement();
	}

	internal void WriteXmlAttributes(XmlWriter writer)
	{
		XmlUtil.Write(writer, "text", this.Text, string.Empty);
		XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);
		XmlUtil.Write(writer, "selectable", this.SelectableInListItem, false);
		XmlUtil.Write(writer, "repeatPressDelay", this.RepeatPressDelay, 0);
		XmlUtil.Write(writer, "repeatPressInterval", this.RepeatPressInterval, 150);

		XmlUtil.Write(writer, "shortcutDisplayString", this.ShortcutKeyDisplayString, string.Empty);
		// Keys.None is written as the empty string, which ReadXmlAttributes maps back to
		// Keys.None.
		string shortcutKeys = string.Empty;
		if (this.ShortcutKeys != Keys.None)
		{
			shortcutKeys = DisplayHelpers.KeysToString(this.ShortcutKeys);
		}
		XmlUtil.Write(writer, "shortcutKey", shortcutKeys, string.Empty);

	}
	#endregion

	#region CanBeAddedToQat

	/// <summary>
	/// Gets or sets a value indicating if this RibbonItem can be added to the Quick Access Toolbar.
	/// This is isolated to be changeable per Ribbon instance.
	/// </summary>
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
	#endregion

	#region ShowInMore

	/// <summary>
	/// Gets or sets a value indicating if this RibbonItem can be shown in drop down part of
	/// the More button when ribbon is simplified.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
	[DefaultValue(true)]
	public bool ShowInMore
	{
		get { return this.TypedSharedItem.IsEnabled2; }
		set { this.TypedSharedItem.IsEnabled2 = value; }
	}
	#endregion

	#region SelectableInListItem
	/// <summary>
	/// Gets or sets a value indicating whether this button can be selected in a RibbonListItem.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonButton.SelectableInListItem", "Gets or sets a value indicating whether this button can be selected in a RibbonListItem.")]
	[DefaultValue(false)]
	public bool SelectableInListItem
	{
		get { return XRibbonElement.GetFlags(Element.ElementFlags.Isolated); }
		set { XRibbonElement.SetFlags(Element.ElementFlags.Isolated, value); }
	}
	#endregion

    #region RepeatPressDelay
    /// <summary>
    /// Gets or sets the interval before the button starts firing click events, in milliseconds.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonButton.RepeatPressDelay", "The interval before the button starts firing click events, in milliseconds.")]
    [DefaultValue(0)]
    public virtual int RepeatPressDelay
    {
        get { return this.TypedSharedItem.Index; }
        // Negative values are clamped to 0, for example -20 is stored as 0.
        set { this.TypedSharedItem.Index = value >= 0 ? value : 0; }
    }
    #endregion

    #region RepeatPressInterval
    /// <summary>
    /// Gets or sets the interval between clicks when the button is kept pressed, in milliseconds.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonButton.RepeatPressInterval", "The interval between clicks when the button is kept pressed, in milliseconds.")]
    [DefaultValue(150)]
    public virtual int RepeatPressInterval
	{
        get { return this.TypedSharedItem.IsChecked; }
        // Negative values are clamped to 0, for example -5 is stored as 0.
        set { this.TypedSharedItem.IsChecked = value >= 0 ? value : 0; }
    }
    #endregion

    #region ShortcutKeys
    /// <summary>
    /// Gets or sets the shortcut keys associated with the button.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonButton.ShortcutKeys", "The shortcut keys associated with the button.")]
    [DefaultValue(Keys.None)]
    [Localizable(true)]
    public Keys ShortcutKeys
	{
        get { return this.TypedSharedItem.IsVisible; }
		set
		{
			// Assigning the current value is ignored, so nothing is validated or registered again.
			if (this.ShortcutKeys != value)
			{
				// This string is used only in the exception message.
				string keys = DisplayHelpers.KeysToString(value);

				// The value has to be a shortcut key or none.
				if (value != Keys.None && !ToolStripManager.IsValidShortcut(value))
				{
					throw new InvalidEnumArgumentException(string.Format(Strings.MiscStrings.KeysNotShortcut, keys));
				}

                this.TypedSharedItem.IsVisible = value;
				// Add the shortcut key.
				if (this.ItemOwner != null && this.ItemOwner.RibbonControl != null)
				{
					this.ItemOwner.RibbonControl.AddShortcut(SharedItem, value);
				}
			}
		}
	}
	#endregion

	#region ShortcutKeyDisplayString
	/// <summary>
	/// Gets or sets the shortcut key text associated with the menu item.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonButton.ShortcutKeyDisplayString", "The shortcut key text associated with the menu item.")]
	[DefaultValue("")]
	[Localizable(true)]
	public virtual string ShortcutKeyDisplayString
	{
        get { return this.TypedSharedItem.IsEnabled; }
        set { this.TypedSharedItem.IsEnabled = value; }
    }
    #endregion

    #region Text
    /// <summary>
    /// Gets or sets the text associated with the button.
    /// </summary>
    [C1Category("Appearance")]
	[C1Description("RibbonButton.Text", "Gets or sets the text associated with the button.")]
	[Localizable(true)]
	public string Text
    {
        get { return this.TypedSharedItem.Text; }
        set
        {
            this.TypedSharedItem.Text = value;
        }
    }

    protected virtual bool ShouldSerializeText()
	{
		// A null or empty Text is not serialized. ResetText restores the empty string.
		return !string.IsNullOrEmpty(Text);
	}

	protected virtual void ResetText()
	{
		this.Text = string.Empty;
	}
	#endregion

	#region KeyTip
	/// <summary>
	/// Gets or sets the KeyTip providing keyboard access to the button.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonButton.KeyTip", "Gets or sets the KeyTip providing keyboard access to the button.")]
	[DefaultValue("")]
	[Localizable(true)]
	public string KeyTip
	{
		get { return this.TypedSharedItem.ToolTipText; }
		set { this.TypedSharedItem.ToolTipText = value; }
	}
	#endregion

	#region OwnerDraw
	/// <summary>
	/// Gets or sets a value indicating whether the button is owner-drawn.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonButton.OwnerDraw", "Gets or sets a value indicating whether the button is owner-drawn.")]
	[DefaultValue(false)]
	public virtual bool OwnerDraw
	{
		get { return this.XRibbonButton.IsOwnerDrawn; }
		set { this.XRibbonButton.SetOwnerDrawn(value); }
	}
	#endregion

	#region Click
	/// <summary>
	/// Occurs when the button is clicked.
	/// </summary>
	[C1Category("Action")]
	[C1Description("RibbonButton.Click", "Occurs when the button is clicked.")]
	public event EventHandler Click
	{
        add { this.TypedSharedItem.MouseEntered += value; }
		remove
		{
            // When TypedSharedItem is null, unsubscribing does nothing.
            if (this.TypedSharedItem != null)
            {
				this.TypedSharedItem.MouseEntered -= value;
			}
		}
	}

	/// <summary>
	/// Raises the <see cref="Click"/> event.
	/// </summary>
	/// <param name="e"><see cref="EventArgs"/></param>
	protected virtual void OnClick(EventArgs e)
	{
		// With no subscribers, nothing is raised.
		this.TypedSharedItem.GetMouseEnterHandler()?.Invoke(this, e);
	}

	/// <summary>
	/// Calls the <see cref="OnClick"/> method.
	/// </summary>
	public void PerformClick()
	{
		if (!IsDisposed)
		{
			// Release capture from repeat mouse button.
			if (this.RepeatPressDelay == 0)
			{
				Win32.ReleaseCapture();
			}

			// Subscribers run before the ribbon is notified. A disposed button does neither.
			this.OnClick(EventArgs.Empty);
			this.NotifyRibbonEvent(RibbonEventType.Click);
		}
	}
	#endregion

	#region DoubleClick
	/// <summary>
	/// Occurs when the button is double-clicked.
	/// </summary>
	[C1Category("Action")]
	[C1Description("RibbonButton.DoubleClick", "Occurs when the button is double-clicked.")]
	public event EventHandler DoubleClick
	{
        add { this.TypedSharedItem.MouseLeft += value; }
		remove
		{
            if (this.TypedSharedItem != null)
            {
				this.TypedSharedItem.MouseLeft -= value;
			}
		}
	}

	/// <summary>
	/// Raises the <see cref="DoubleClick"/> event.
	/// </summary>
	/// <param name="e"><see cref="EventArgs"/></param>
	protected virtual void OnDoubleClick(EventArgs e)
	{
		this.TypedSharedItem.GetMouseLeaveHandler()?.Invoke(this, e);
	}

	/// <summary>
	/// Calls the <see cref="OnDoubleClick"/> method.
	/// </summary>
	public void PerformDoubleClick()
	{
		if (!IsDisposed)
		{
			// Unlike PerformClick, capture is released whatever RepeatPressDelay is.
			Win32.ReleaseCapture();

			this.OnDoubleClick(EventArgs.Empty);
			this.NotifyRibbonEvent(RibbonEventType.DoubleClick);
		}
	}
	#endregion

	#region Owner draw
	#region MeasureItem

	/// <summary>
	/// Occurs when the button is measured.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonButton.MeasureItem", "Occurs when the button is measured.")]
	public event EventHandler<MeasureItemEventArgs> MeasureItem
	{
		add { this.TypedSharedItem.MeasureItemRequested += value; }
		remove
		{
			if (this.TypedSharedItem != null)
			{
				this.TypedSharedItem.MeasureItemRequested -= value;
			}
		}
	}

	/// <summary>
	/// Raises the <see cref="MeasureItem"/> event.
	/// </summary>
	/// <param name="e"><see cref="MeasureItemEventArgs"/></param>
	protected internal virtual void OnMeasureItem(MeasureItemEventArgs e)
	{
		this.TypedSharedItem.GetMeasureItemHandler()?.Invoke(this, e);
	}

	internal void RaiseMeasureItem(MeasureItemEventArgs a)
	{
		// Measure and draw requests are ignored after disposal.
		if (!IsDisposed)
		{
			this.OnMeasureItem(a);
		}
	}
	#endregion

	#region DrawItem
	/// <summary>
	/// Occurs when the button is owner-drawn.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonButton.DrawItem", "Occurs when the button is owner-drawn.")]
	public event EventHandler<DrawItemEventArgs> DrawItem
	{
		add { this.TypedSharedItem.DrawItemRequested += value; }
		remove
		{
			if (this.TypedSharedItem != null)
			{
				this.TypedSharedItem.DrawItemRequested -= value;
			}
		}
	}

	/// <summary>
	/// Raises the <see cref="DrawItem"/> event.
	/// </summary>
	/// <param name="e"><see cref="DrawItemEventArgs"/></param>
	protected internal virtual void OnDrawItem(DrawItemEventArgs e)
	{
		this.TypedSharedItem.GetDrawItemHandler()?.Invoke(this, e);
	}

	internal void RaiseDrawItem(DrawItemEventArgs a)
	{
		if (!IsDisposed)
		{
			this.OnDrawItem(a);
		}
	}
	#endregion
	#endregion

	#region Class properties
	/// <summary>
	/// Gets the <see cref="XRibbonButton"/> element of this button.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public XRibbonButton XRibbonButton
	{
		// This is a hard cast. Any other element type throws InvalidCastException.
		get { return (XRibbonButton)XRibbonElement; }
	}

	internal LicenseDialog4 TypedSharedItem
	{
		// This is a hard cast of SharedItem as created in InitializeEvents.
		get { return (LicenseDialog4)SharedItem; }
    }
	#endregion

	#region IUiaButton

	string IUiaButton.AcceleratorKey
	{
		get
		{
			// The KeyTip is reported to UI Automation as the accelerator key.
			return this.KeyTip;
		}
	}

	#endregion

	#region IInvokeProvider

	void IInvokeProvider.Invoke()
	{
		// UIA Invoke goes through PerformClick, so it also releases capture, raises Click,
		// notifies the ribbon, and does nothing once the button is disposed.
		this.PerformClick();
	}

	#endregion

	#region ISelectionItemProvider

	bool ISelectionItemProvider.IsSelected
	{
		get
		{
			ComboBoxCore ribbonList = this.Parent as ComboBoxCore;
			// Outside a ComboBoxCore parent, the button always reports itself as unselected.
			return ribbonList != null && ribbonList.SelectedItem == (RibbonItem2)this;
		}
	}

	IRawElementProviderSimple ISelectionItemProvider.SelectionContainer
	{
		get
		{
			ComboBoxCore ribbonList = this.Parent as ComboBoxCore;
			if (ribbonList == null)
			{
				// There is no selection container unless the parent is a ComboBoxCore.
				return null;
			}
			
			return ((RibbonItem2)ribbonList).AccessibilityItem;
		}
	}

	void ISelectionItemProvider.AddToSelection()
	{
		ComboBoxCore ribbonList = this.Parent as ComboBoxCore;
		if (ribbonList != null)
		{
			// The list holds a single SelectedItem, so adding replaces any current selection.
			ribbonList.SelectedItem = this;
		}
	}

	void ISelectionItemProvider.RemoveFromSelection()
	{
		ComboBoxCore ribbonList = this.Parent as ComboBoxCore;
		if (ribbonList != null)
		{
			// This clears the list's whole selection, even when another item is the selected one.
			ribbonList.SelectedIndex = -1;
		}
	}

	void ISelectionItemProvider.Select()
	{
		ComboBoxCore ribbonList = this.Parent as ComboBoxCore;
		if (ribbonList != null)
		{
			ribbonList.SelectedItem = this;
		}
	}

	#endregion

	#region IScrollItemProvider

	void IScrollItemProvider.ScrollIntoView()
	{
		this.XRibbonButton.GetParent<ScrollablePanel>().ScrollIntoView(this.XRibbonButton);
	}

	#endregion
}
#endregion
