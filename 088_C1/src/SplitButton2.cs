using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Util.Win;
using System.Windows.Forms;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment;

#pragma warning disable 1591

/// <summary>
/// A control that has a push button on the left side and a drop-down list on the right side.
/// </summary>
[DefaultEvent("Click")]
internal class SplitButton2 : DropDownBase, IRibbonItemLayout, ISupportUiaContainer, IUiaSplitButton, IInvokeProvider, IExpandCollapseProvider
{
    #region ctors
    /// <summary>
    /// Initializes a new instance of the <see cref="SplitButton2"/> class.
    /// </summary>
    public SplitButton2()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SplitButton2"/> class using the 
    /// specified text.
    /// </summary>
    /// <param name="text">The text that will be displayed on the RibbonButton.</param>
    public SplitButton2(string text)
        : this(text, null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SplitButton2"/> class using the 
    /// specified text and image.
    /// </summary>
    /// <param name="text">The text that will be displayed on the RibbonButton.</param>
    /// <param name="smallImage">The image that will be displayed on the RibbonButton.</param>
    public SplitButton2(string text, Image smallImage)
        : this(text, smallImage, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SplitButton2"/> class using the 
    /// specified text, small image and large image.
    /// </summary>
    /// <param name="text">The text that will be displayed on the RibbonButton.</param>
    /// <param name="smallImage">The small image that will be displayed on the RibbonButton.</param>
    /// <param name="largeImage">The large image that will be displayed on the RibbonButton.</param>
    public SplitButton2(string text, Image smallImage, Image largeImage)
        : base(smallImage, largeImage)
    {
        this.Text = text;
    }
    #endregion

    #region internal
    internal override void InitializeItem()
    {
        // Created before InitializeEvents, which reads XRibbonSplitButton through this element.
        this.XRibbonElement = new XRibbonSplitButton(this);
    }

    internal override void InitializeEvents()
    {
        this.SharedItem = new SplitButtonItem2(this.XRibbonSplitButton);
    }
    #endregion

    #region overrides
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void InitializeNew(RibbonItemCollection2 collection)
    {
        this.AddDefaultIcon(collection);
        this.Text = Strings.MiscStrings.SplitButton;
    }

    protected override void Dispose(bool disposing)
    {
        // The shortcut is removed only when this is the last synchronized element; other copies
        // still share the item and its registration.
        if (!this.IsDisposed && this.SharedItem.SyncElements.Count == 1 && this.ShortcutKeys != Keys.None)
        {
            if (this.RibbonControl != null)
            {
                this.RibbonControl.RemoveShortcut(this.SharedItem);
            }
        }

        base.Dispose(disposing);
    }

    internal override RibbonItemTypeCode GetTypeCode()
    {
        return RibbonItemTypeCode.SplitButton;
    }

    // Used for adding shortcuts
    internal override bool SetRibbonControl(IRibbonControl control)
    {
        // The shortcut is registered only when the base accepts the control, so a failed attach
        // never leaves a shortcut behind.
        if (base.SetRibbonControl(control))
        {
            if (this.ShortcutKeys != Keys.None)
            {
                control.AddShortcut(this.SharedItem, this.ShortcutKeys);
            }
            return true;
        }
        return false;
    }

    internal override string GetEditorCaption(ItemListType listType)
    {
        return listType == ItemListType.Items ? Strings.MiscStrings.SplitButtonItemsCE : null;
    }

    internal override string GetTextLabel()
    {
        return this.Text;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
        // Base loading runs first, then the pressed icons are rebuilt from the same node.
        base.Load(node, rc);
        this.ReadXmlAttributes(node);
    }

    internal override void LoadCustomData(XmlNode node)
    {
        this.Text = XmlUtil.Read(node, "text", String.Empty);
        this.KeyTip = XmlUtil.Read(node, "keyTip", String.Empty);

        string str = XmlUtil.Read(node, "shortcutKey", String.Empty);

        // An empty attribute means no shortcut; the setter still validates any parsed value and
        // throws if it is not a valid shortcut.
        this.ShortcutKeys = str.Length > 0 ? DisplayHelpers.StringToKeys(str) : Keys.None;

        str = XmlUtil.Read(node, "dropDownAlign", string.Empty);
        if (str.Length > 0)
            this.DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), str);
        else
            this.DropDownAlign = DropDownAlignment.Default;

        this.LargeItemDropDownWidth = XmlUtil.Read(node, "largeItemDropDownWidth", 0);
        this.MaxDropDownItems = XmlUtil.Read(node, "maxDropDownItems", 0);
        this.GripHandleVisible = XmlUtil.Read(node, "gripHandleVisible", false);

        this.ButtonEnabled = XmlUtil.Read(node, "buttonEnabled", true);
        this.ToggleOnClick = XmlUtil.Read(node, "toggleOnClick", false);

        // Pressed is set last; a change raises PressedChanged, so handlers see the other
        // properties already loaded.
        this.Pressed = XmlUtil.Read(node, "pressed", false);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        writer.WriteStartElement("splitButton");
        // Base writes the shared attributes; the pressed icon set must follow it inside the same
        // element.
        base.Save(writer);

        this.PressedIconSet.WriteXml(writer, "Pressed");

        writer.WriteEndElement();
    }

    internal override void SaveCustomData(XmlWriter writer)
    {
        XmlUtil.Write(writer, "text", this.Text, string.Empty);
        XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);

        // shortcuts
        string str = string.Empty;
        // Keys.None is written as an empty string, which Write omits and LoadCustomData reads back
        // as None.
        if (this.ShortcutKeys != Keys.None)
            str = DisplayHelpers.KeysToString(this.ShortcutKeys);
        XmlUtil.Write(writer, "shortcutKey", str, string.Empty);

        // Default alignment is omitted so load falls back to Default.
        if (this.DropDownAlign != DropDownAlignment.Default)
            writer.WriteAttributeString("dropDownAlign", this.DropDownAlign.ToString());
        XmlUtil.Write(writer, "largeItemDropDownWidth", this.LargeItemDropDownWidth, 0);
        XmlUtil.Write(writer, "maxDropDownItems", this.MaxDropDownItems, 0);
        XmlUtil.Write(writer, "gripHandleVisible", this.GripHandleVisible, false);

        XmlUtil.Write(writer, "buttonEnabled", this.ButtonEnabled, true);
        XmlUtil.Write(writer, "toggleOnClick", this.ToggleOnClick, false);

        // pressed
        XmlUtil.Write(writer, "pressed", this.Pressed, false);
    }

    internal void ReadXmlAttributes(XmlNode node)
    {
        // clear
        this.PressedIconSet.Clear();

        // load
        var pressedSmall = new C1BitmapIcon();
        pressedSmall.ImageIndex = XmlUtil.Read(node, "smallPressedImageIndex", -1);
        pressedSmall.ImageKey = XmlUtil.Read(node, "smallPressedImageKey", string.Empty);
        pressedSmall.Source = XmlUtil.ReadImage(node, "pressedImage");
        pressedSmall.Size = new Size(16, 16);
        // An icon counts as image-list based when it has an index other than -1 or a non-empty
        // key; only then is an image list attached.
        bool addPressedSmall = (pressedSmall.ImageIndex != -1 || !string.IsNullOrEmpty(pressedSmall.ImageKey));
        if (addPressedSmall)
            pressedSmall.ImageList = Ribbon.SmallImageList;

        // A 16x16 icon is added if it comes from the image list or has an inline image; an empty
        // one is skipped.
        if (addPressedSmall || pressedSmall.Source != null)
            this.PressedIconSet.Add(pressedSmall);

        var pressedLarge = new C1BitmapIcon();
        pressedLarge.ImageIndex = XmlUtil.Read(node, "largePressedImageIndex", -1);
        pressedLarge.ImageKey = XmlUtil.Read(node, "largePressedImageKey", string.Empty);
        pressedLarge.Source = XmlUtil.ReadImage(node, "largePressedImage");
        // The large pressed icon is 32x32 and uses the large image list, like the small one above.
        pressedLarge.Size = new Size(32, 32);
        bool addPressedLarge = (pressedLarge.ImageIndex != -1 || !string.IsNullOrEmpty(pressedLarge.ImageKey));
        if (addPressedLarge)
            pressedLarge.ImageList = Ribbon.LargeImageList;

        if (addPressedLarge || pressedLarge.Source != null)
            this.PressedIconSet.Add(pressedLarge);

        // iconsets
        var setNode = node.SelectSingleNode("iconSetPressed");
        // An explicit iconSetPressed node is read after the single icons and can add to or replace
        // them.
        if (setNode != null)
            this.PressedIconSet.ReadXml(setNode);
    }

    #endregion

    #region public

    /// <summary>
    /// Show this item in Combobox drop down when ribbon is simplified.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
    [DefaultValue(true)]
    public bool ShowInMore
    {
        get { return this.SharedSplitButton.IsActive; }
        set { this.SharedSplitButton.IsActive = value; }
    }


    /// <summary>
    /// Gets or sets whether this item or its parent group can be added to the Quick Access Toolbar.
    /// </summary>
    /// <remarks>
    /// This property only affects the ability to add this item or its parent group
    /// to the QuickAccessToolBar
    /// </remarks>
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
    /// Gets or sets the text associated with the split button. 
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonSplitButton.Text", "Gets or sets the text associated with the split button.")]
    [Localizable(true)]
    public string Text
    {
        get { return this.SharedSplitButton.Text; }
        set { this.SharedSplitButton.Text = value; }
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="Text"/> property 
    /// should be persisted at run time.
    /// </summary>
    /// <returns>True if the property value has been set, otherwise false.</returns>
    protected virtual bool ShouldSerializeText()
    {
        return (!string.IsNullOrEmpty(this.Text));
    }

    /// <summary>
    /// Resets <see cref="Text"/> property to its default value.
    /// </summary>
    protected virtual void ResetText()
    {
        this.Text = string.Empty;
    }

    /// <summary>
    /// Gets or sets the <see cref="C1.Win.Ribbon.KeyTip"/> providing keyboard access to a <see cref="SplitButton2"/> .
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonSplitButton.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonSplitButton.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string KeyTip
    {
        get { return ((SharedDropDown)this.SharedSplitButton).UpperCaseText; }
        set { ((SharedDropDown)this.SharedSplitButton).UpperCaseText = value; }
    }

    /// <summary>
    /// Gets or sets the shortcut keys associated with the split button.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonSplitButton.ShortcutKeys", "The shortcut keys associated with the split button.")]
    [DefaultValue(Keys.None)]
    [Localizable(true)]
    public Keys ShortcutKeys
    {
        get { return this.SharedSplitButton.UpperCaseText; }
        set
        {
            // Unchanged values skip validation and re-registration.
            if (this.ShortcutKeys != value)
            {
                string str = DisplayHelpers.KeysToString(value);

                // only accept valid key combinations
                if (value != Keys.None && !ToolStripManager.IsValidShortcut(value))
                    throw new InvalidEnumArgumentException(string.Format(Strings.MiscStrings.KeysNotShortcut, str));

                this.SharedSplitButton.UpperCaseText = value;

                // Without an owning ribbon control the shortcut is only stored; SetRibbonControl
                // registers it later on attach.
                if (this.ItemOwner != null && this.ItemOwner.RibbonControl != null)
                {
                    this.ItemOwner.RibbonControl.AddShortcut(this.SharedItem, value);
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the alignment of a drop down.
    /// </summary>
    /// <value>The <see cref="DropDownAlignment"/> values.</value>
    [C1Category("Appearance")]
    [C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
    [DefaultValue(DropDownAlignment.Default)]
    [Localizable(true)]
    public DropDownAlignment DropDownAlign
    {
        get { return ((SharedDropDown)this.SharedSplitButton).Alignment; }
        set { ((SharedDropDown)this.SharedSplitButton).Alignment = value; }
    }

    /// <summary>
    /// A width of the drop-down menu with large items when value is greater than 100.
    /// Large items (buttons and menus) shows Description text. 
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonSplitButton.LargeItemDropDownWidth", "Specifies the width of a drop-down menu with large items if the value is greater than 100. Large items (buttons and menus) show the Description text.")]
    [DefaultValue(0)]
    public int LargeItemDropDownWidth
    {
        get { return this.SharedSplitButton.ShowCaption; }
        set { this.SharedSplitButton.ShowCaption = value; }
    }

    /// <summary>
    /// Gets or sets of the size of the drop down items.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonSplitButton.PreferredItemSize", "Specifies the size of the drop down items.")]
    [DefaultValue(ItemSize.Auto)]
    public ItemSize PreferredItemSize
    {
        get { return this.SharedSplitButton.ToolTipText; }
        set { this.SharedSplitButton.ToolTipText = value; }
    }

    /// <summary>
    /// Gets or sets the maximum number of items to display in the drop-down list.
    /// </summary>
    /// <remarks>
    /// This value affects how large the drop-down will be and depends on the image 
    /// size used for items. The value of '0' informs the framework to try and 
    /// calculate the value.
    /// </remarks>
    [C1Category("Behavior")]
    [C1Description("RibbonSplitButton.MaxDropDownItems", "Gets or sets the maximum number of items to display in the drop-down list.")]
    [DefaultValue(0)]
    public virtual int MaxDropDownItems
    {
        get { return this.SharedSplitButton.ShowImage; }
        set
        {
            this.SharedSplitButton.ShowImage = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the drop-down can be resized.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonSplitButton.GripHandleVisible", "Gets or sets a value indicating whether the drop-down can be resized.")]
    [DefaultValue(false)]
    public virtual bool GripHandleVisible
    {
        get { return this.SharedSplitButton.ImageRelation; }
        set
        {
            this.SharedSplitButton.ImageRelation = value;
        }
    }

    /// <summary>
    /// Indicates whether the button portion of the split button is enabled or disabled.
    /// </summary>
    /// <remarks>
    /// The <see cref="ButtonEnabled"/> property doesn't affect the state of the 
    /// drop-down part of the control.        
    /// </remarks>
    [C1Category("Behavior")]
    [C1Description("RibbonSplitButton.ButtonEnabled", "Indicates whether the button portion of the split button is enabled or disabled. It doesn't affect the state of the drop-down.")]
    [DefaultValue(true)]
    public bool ButtonEnabled
    {
        get { return this.SharedSplitButton.Index; }
        set { this.SharedSplitButton.Index = value; }
    }

    /// <summary>
    /// Indicates whether the split button should be remain in pressed state after
    /// clicking on it.
    /// </summary>
    /// <remarks>
    /// If this property is set to False button is returned to normal state after 
    /// click.
    /// </remarks>
    [C1Category("Behavior")]
    [C1Description("RibbonSplitButton.ToggleOnClick", "Indicates whether the split button should remain in pressed state after clicking on it.")]
    [DefaultValue(false)]
    public bool ToggleOnClick
    {
        get { return this.SharedSplitButton.IsChecked; }
        set { this.SharedSplitButton.IsChecked = value; }
    }

    /// <summary>
    /// Gets the icon set for the <see cref="Pressed"/> state.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonSplitButton.PressedIconSet", "Gets the icon set for the Pressed state.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(System.Drawing.Design.UITypeEditor))]
    public IconSet PressedIconSet
    {
        get { return this.SharedSplitButton.IsVisible; }
    }

    /// <summary>
    /// Indicates whether the split button is pressed.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonSplitButton.Pressed", "Indicates whether the split button is pressed (toggled).")]
    [DefaultValue(false)]
    public bool Pressed
    {
        get { return this.SharedSplitButton.IsEnabled; }
        set
        {
            // PressedChanged is raised only on an actual change, so setting the same value fires
            // no event.
            if (this.SharedSplitButton.IsEnabled != value)
            {
                this.SharedSplitButton.IsEnabled = value;

                this.RaiseMouseEnter();
            }
        }
    }
    #endregion

    #region events
    /// <summary>
    /// Occurs when the button is clicked.
    /// </summary>
    [C1Category("Action")]
    [C1Description("RibbonSplitButton.Click", "Occurs when the button is clicked.")]
    public event EventHandler Click
    {
        add { this.SharedSplitButton.MouseEntered += value; }
        remove { this.SharedSplitButton.MouseEntered -= value; }
    }

    protected virtual void OnClick(EventArgs e)
    {
        // Click handlers come from the shared item, so every synchronized copy of this button
        // raises the same subscribers.
        var eh = this.SharedSplitButton.GetMouseLeaveHandler();
        if (eh != null)
            eh(this, e);
    }

    internal void LaunchLicenseManager()
    {
        if (!this.IsDisposed)
        {
            // Mouse capture is released before handlers run, so a dialog or focus change in a
            // handler does not find the mouse still captured.
            Win32.ReleaseCapture();

            this.OnClick(EventArgs.Empty);

            // The ribbon-level Click notification follows the item's own Click event.
            this.NotifyRibbonEvent(RibbonEventType.Click);
        }
    }

    /// <summary>
    /// Occurs whenever the Pressed property is changed.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonToggleButton.PressedChanged", "Occurs whenever the Pressed property is changed.")]
    public event EventHandler PressedChanged
    {
        add { this.SharedSplitButton.MouseLeft += value; }
        remove { this.SharedSplitButton.MouseLeft -= value; }
    }

    protected virtual void OnPressedChanged(EventArgs e)
    {
        var eh = this.SharedSplitButton.GetPressedStateChangedHandlers();
        if (eh != null)
            eh(this, e);
    }

    internal void RaiseMouseEnter()
    {
        if (!this.IsDisposed)
        {
            this.OnPressedChanged(EventArgs.Empty);

            // The ribbon-level PressedChanged notification follows the item's own event.
            this.NotifyRibbonEvent(RibbonEventType.PressedChanged);
        }
    }
    #endregion

    #region private

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public XRibbonSplitButton XRibbonSplitButton
    {
        get { return (XRibbonSplitButton)this.XRibbonElement; }
    }

    internal SplitButtonItem2 SharedSplitButton
    {
        get { return (SplitButtonItem2)this.SharedItem; }
    }
    #endregion

    #region Accessibility

    IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
    {
        get
        {
            // Screen readers see two children: the push-button part and the drop-down arrow.
            return new List<UiaItem>
            {
                new UiaButton((C1.Win.Accessibility.UiaItemContainer)((RibbonItem2)this).AccessibilityItem, this.XRibbonSplitButton.ButtonElement, this.XRibbonSplitButton.ButtonElement, null, null),
                new UiaButton((C1.Win.Accessibility.UiaItemContainer)((RibbonItem2)this).AccessibilityItem, ((XRibbonDropDownBase)this.XRibbonSplitButton).CheckButton, ((XRibbonDropDownBase)this.XRibbonSplitButton).CheckButton, null, null)
            };
        }
    }

    /// <summary>
    /// Closed means Collapsed. Open counts as Expanded only when the number of listed items equals
    /// MaxDropDownItems; otherwise it is PartiallyExpanded. For example, with 5 items and
    /// MaxDropDownItems 0 it reports PartiallyExpanded.
    /// </summary>
    ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
        => !this.DroppedDown ? ExpandCollapseState.Collapsed :
           base.DropDownElement.DropDownPane.GetItems(ItemListType.Items).Count != this.MaxDropDownItems ? ExpandCollapseState.PartiallyExpanded :
           ExpandCollapseState.Expanded;

    void IInvokeProvider.Invoke()
    {
        // UI Automation Invoke takes the same path as a mouse click, raising both Click
        // notifications.
        this.LaunchLicenseManager();
    }

    void IExpandCollapseProvider.Expand()
    {
        // ToggleDropDown flips the state, so Expand on an already open drop-down closes it.
        base.DropDownElement.ToggleDropDown();
    }

    void IExpandCollapseProvider.Collapse()
    {
        // ToggleDropDown flips the state, so Collapse on a closed drop-down opens it.
        base.DropDownElement.ToggleDropDown();
    }

    #endregion Accessibility
}
