/*
 * Represents one ribbon tab as a component whose visible state (caption, key tip, tooltip, icons,
 * enabled and selection flags) is kept in a single XRibbonTab element, while the tab itself owns a
 * collection of groups. An owning ribbon or contextual tab group attaches the tab through
 * SetOwner, which passes the ribbon control down to the groups and registers the tab with the
 * ribbon's client designer. Effective visibility combines the tab's own Visible flag with its
 * owner's visibility, and a change can move the ribbon's tab selection. Load and Save round-trip
 * the tab and its groups through XML, and the Raise methods forward header events to handlers and,
 * once attached, to the ribbon. It also acts as a UI Automation selection item whose container is
 * the ribbon.
 */
using System.ComponentModel;
using System;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Automation.Provider;
using C1.Util.Win;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using System.Collections;

/// <summary>
/// Most public properties read and write the tabElement directly, so the tab's visible state lives
/// in that element rather than in fields of this class.
/// </summary>
[DesignTimeVisible(false)]
[ToolboxItem(false)]
[Designer("C1.Win.Ribbon.Design.RibbonTabDesigner")]
public class RibbonTabItem : Component, IRibbonItem, ISupportDpi, ISupportUiaContainer, ISelectionItemProvider
{
    /// <summary>
    /// Created once in the constructor and never replaced; Text, KeyTip, ToolTip, Clickable,
    /// Enabled, Visible, Selected and IconSet all delegate to it.
    /// </summary>
    private XRibbonTab tabElement;
    private RibbonGroupCollection2 groups;
    /// <summary>
    /// Stays null until an owner with a ribbon control attaches the tab; IsInitializing treats null
    /// as initializing, so ribbon-dependent work is skipped until then.
    /// </summary>
    private IRibbonControl ribbonControl;
    /// <summary>
    /// Either the ribbon or a contextual tab group; Dispose uses its type to find the Tabs
    /// collection to leave, and ParentVisible follows it upward.
    /// </summary>
    private IRibbonItem ownerItem;
    private RibbonTabCollection2 ownerCollection;
    private Object tag;
    /// <summary>
    /// Set on the first Dispose call; it also makes IsInitializing true, which silences ribbon
    /// events and repaints afterwards.
    /// </summary>
    private bool disposed = false;
    /// <summary>
    /// Makes ClearAndDetach run at most once, even though Dispose may call it repeatedly.
    /// </summary>
    private bool cleared = false;
    /// <summary>
    /// Used as the name only while the component has no Site; otherwise Site.Name takes precedence.
    /// </summary>
    private String name = String.Empty;
    /// <summary>
    /// Parent passed to each UiaGroup built in InnerItems; it is assigned outside the lines shown
    /// here.
    /// </summary>
    internal UiaTabItem uiaTabItem;

    public RibbonTabItem() : this(String.Empty)
    {
    }
    public RibbonTabItem(String text)
    {
        // The element must exist before the Text setter below runs, because Text writes straight
        // into tabElement.
        this.tabElement = new XRibbonTab(this);
        this.groups = new RibbonGroupCollection2(this);
        this.Text = text;
    }


    /// <summary>
    /// Unregisters the tab element from the ribbon's client designer, if there is one, and disposes
    /// all groups; the cleared flag turns any later call into a no-op.
    /// </summary>
    internal void ClearAndDetach()
    {
        if (cleared) return;
        if (ribbonControl != null)
        {
            IRibbonClientDesigner designer;
            designer = ribbonControl.ClientDesigner;
            if (designer != null)
            {
                designer.RemoveFloatieOwner(tabElement);
            }
        }
        groups.ClearAndDisposeGroups();
        cleared = true;
    }

    /// <summary>
    /// base.Dispose runs on every call, but removal from the owner's Tabs and clearing the
    /// element's contents happen only on the first disposing call, guarded by the disposed flag.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ClearAndDetach();
        }
        base.Dispose(disposing);
        if (disposed) return;
        if (disposing)
        {
            RibbonTabCollection2 tabs;
            tabs = null;
            // Only these two owner types are checked; any other owner leaves tabs null, so the tab
            // is not removed from any collection.
            if (ownerItem is RibbonControl2)
            {
                tabs = ((RibbonControl2)ownerItem).Tabs;
            }
            else if (ownerItem is ContextualTabGroup)
            {
                tabs = ((ContextualTabGroup)ownerItem).Tabs;
            }
            if (tabs != null && tabs.Count > 0)
            {
                tabs.Remove(this);
            }
            // Runs only on the first disposing call, after the groups have already been disposed
            // by ClearAndDetach.
            tabElement.ClearContents();
        }
        disposed = true;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void InitializeNew()
    {
        // Gives a newly created tab the localized default caption from the resource strings.
        Text = C1.Win.Ribbon.Localization.Strings.MiscStrings.Tab;
    }

    bool IRibbonItem.Initializing
    {
        get
        {
            return IsInitializing;
        }
    }

    String IRibbonItem.Name
    {
        get
        {
            return this.Name;
        }
    }

    IRibbonControl IRibbonItem.RibbonControl
    {
        get
        {
            return ribbonControl;
        }
        set
        {
            SetRibbonControl(value);
        }
    }
    /// <summary>
    /// True only when this tab is Visible and its owner chain is visible; a tab with no owner
    /// counts as visible. Example: Visible is true but the owning contextual group reports
    /// ParentVisible false, so the result is false.
    /// </summary>
    bool IRibbonItem.ParentVisible
    {
        get
        {
            if (!this.Visible)
            {
                return false;
            }
            return ownerItem == null || ownerItem.ParentVisible;
        }
    }
    void IRibbonItem.OnParentVisibleUpdated()
    {
        UpdateVisibleState();
    }
    IRibbonItem IRibbonItem.Owner
    {
        get
        {
            return ownerItem;
        }
    }
    /// <summary>
    /// The collection is cast to RibbonTabCollection2, so any other collection type throws; a null
    /// collection is stored as null.
    /// </summary>
    void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase collection)
    {
        ownerItem = owner;
        ownerCollection = (RibbonTabCollection2)collection;
        // With an owner, the ribbon control is taken from it; with no owner, the tab unregisters
        // from the old designer and forgets its ribbon control before visibility is recomputed.
        if (owner != null)
        {
            SetRibbonControl(owner.RibbonControl);
        }
        else if (ribbonControl != null)
        {
            IRibbonClientDesigner designer;
            designer = ribbonControl.ClientDesigner;
            if (designer != null)
            {
                designer.RemoveFloatieOwner(tabElement);
            }
            ribbonControl = null;
        }
        UpdateVisibleState();
    }
    RibbonItemTypeCode IRibbonItem.TypeCode
    {
        get
        {
            return RibbonItemTypeCode.Tab;
        }
    }
    Element IRibbonItem.ThisElement
    {
        get
        {
            return tabElement;
        }
    }
    String IRibbonItem.TextLabel
    {
        get
        {
            return Text;
        }
    }

    /// <summary>
    /// A tab exposes no items through these editor members; its content is reached through Groups
    /// instead.
    /// </summary>
    RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
    {
        return null;
    }
    ElementList IRibbonItem.GetElements(ItemListType listType)
    {
        return null;
    }
    Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
    {
        return null;
    }
    bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
    {
        return false;
    }

    String IRibbonItem.GetEditorCaption(ItemListType listType)
    {
        return null;
    }
    /// <summary>
    /// A null control is ignored, and re-attaching to the same control returns early so the
    /// designer registration is not repeated. Otherwise the tab leaves the old designer, joins the
    /// new one, and passes the control on to its groups.
    /// </summary>
    internal void SetRibbonControl(IRibbonControl control)
    {
        if (control == null) return;
        IRibbonClientDesigner designer;
        if (ribbonControl != null)
        {
            if (ribbonControl == control)
            {
                return;
            }
            designer = ribbonControl.ClientDesigner;
            if (designer != null)
            {
                designer.RemoveFloatieOwner(tabElement);
            }
        }
        ribbonControl = control;
        designer = control.ClientDesigner;
        if (designer != null)
        {
            designer.AddTabFloatieOwner(this);
        }
        groups.SetRibbonControl(ribbonControl);
    }
    /// <summary>
    /// All DPI conversions are delegated to the attached ribbon control, so they require the tab to
    /// be attached.
    /// </summary>
    int ISupportDpi.LogicalToDeviceUnits(int value)
    {
        return ((ISupportDpi)ribbonControl).LogicalToDeviceUnits(value);
    }
    Size ISupportDpi.LogicalToDeviceUnits(Size value)
    {
        return ((ISupportDpi)ribbonControl).LogicalToDeviceUnits(value);
    }
    void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap bitmap)
    {
        ribbonControl.ScaleBitmapLogicalToDevice(ref bitmap);
    }
    Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
    {
        return ((ISupportDpi)ribbonControl).LogicalToDeviceUnits(left, top, right, bottom);
    }
    Thickness ISupportDpi.LogicalToDeviceThickness(Thickness thickness)
    {
        return ribbonControl.LogicalToDeviceThickness(thickness);
    }

    /// <summary>
    /// Reads each attribute with its default; Tag is assigned only for a non-empty value, so an
    /// empty attribute leaves the existing Tag unchanged.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Load(XmlNode node, IRibbonControl rc)
    {
        Text = XmlUtil.Read(node, "text", String.Empty);
        String tagText;
        tagText = XmlUtil.Read(node, "tag", String.Empty);
        if (tagText.Length > 0)
        {
            Tag = tagText;
        }
        this.KeyTip = XmlUtil.Read(node, "keyTip", String.Empty);
        this.Visible = XmlUtil.Read(node, "visible", true);
        this.Clickable = XmlUtil.Read(node, "clickable", true);
        Enabled = XmlUtil.Read(node, "enabled", true);
        this.ToolTip = XmlUtil.Read(node, "toolTip", String.Empty);

        // Any existing icons are discarded, then rebuilt from the legacy small-image attributes
        // followed by an optional iconSet child element.
        IconSet.Clear();
        var bitmapIcon = new C1BitmapIcon()
        {
            ImageIndex = XmlUtil.Read(node, "smallImageIndex", -1),
            ImageKey = XmlUtil.Read(node, "smallImageKey", String.Empty),
            Source = XmlUtil.ReadImage(node, "image"),
            Size = new Size(16, 16)
        };

        // Example: an ImageIndex of -1 with an empty ImageKey gives false, so no image list is
        // attached and the icon is added only if an image source was read.
        bool hasImageIndex = bitmapIcon.ImageIndex != -1 || !String.IsNullOrEmpty(bitmapIcon.ImageKey);
        if (hasImageIndex)
            bitmapIcon.ImageList = Ribbon.SmallImageList;

        if (hasImageIndex || bitmapIcon.Source != null)
            IconSet.Add(bitmapIcon);

        XmlNode iconsNode = node.SelectSingleNode("iconSet");
        if (iconsNode != null) IconSet.ReadXml(iconsNode);

        // Existing groups are disposed first, so loading replaces the tab's content instead of
        // appending to it.
        groups.ClearAndDisposeGroups();

        foreach (XmlNode groupNode in node.SelectNodes("group"))
        {
            RibbonGroup2 group = new RibbonGroup2();
            group.Name = XmlUtil.Read(groupNode, "id", String.Empty);
            // The group is added before its Load runs, so it is already owned by this tab while
            // its own content is read.
            groups.Add(group);
            group.Load(groupNode, rc);
        }
        // Raised only after every group has been loaded, so handlers see the complete tab.
        rc.RaiseTabDeserialized(new TabDeserializedEventArgs(this));
    }

    /// <summary>
    /// Writes one "tab" element containing the tab's attributes, its icon set and one nested
    /// element per group, in collection order.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Save(XmlWriter writer)
    {
        writer.WriteStartElement("tab");
        XmlUtil.Write(writer, "id", Name, String.Empty);
        XmlUtil.Write(writer, "text", Text, String.Empty);
        // Only a string Tag is written; a Tag of any other type is not saved, and Load always
        // restores Tag as a string.
        if (Tag is String)
        {
            XmlUtil.Write(writer, "tag", (String)Tag, String.Empty);
        }
        XmlUtil.Write(writer, "keyTip", KeyTip, String.Empty);
        XmlUtil.Write(writer, "visible", this.Visible, true);
        XmlUtil.Write(writer, "clickable", this.Clickable, true);
        XmlUtil.Write(writer, "enabled", Enabled, true);
        XmlUtil.Write(writer, "toolTip", this.ToolTip, String.Empty);
        IconSet.WriteXml(writer, "");
        foreach (RibbonGroup2 group in groups)
        {
            group.Save(writer);
        }
        writer.WriteEndElement();
    }


    /// <summary>
    /// Returns null when the owner is not a Component, including when the tab has no owner.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Component Owner
    {
        get
        {
            if (!(ownerItem is Component))
            {
                return null;
            }
            return (Component)ownerItem;
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsDisposed
    {
        get
        {
            return disposed;
        }
    }

    /// <summary>
    /// When the component is sited, the getter returns Site.Name and ignores the stored field; the
    /// setter only changes the field and stores null as an empty string.
    /// </summary>
    [Browsable(false)]
    public String Name
    {
        get
        {
            if (Site == null)
            {
                return name;
            }
            return Site.Name;
        }
        set
        {
            name = (value != null) ? value : String.Empty;
        }
    }

    /// <summary>
    /// Name and ID are serialized in turn: Name when the ribbon is detached or lacks PermanentIDs,
    /// ID when PermanentIDs is set, so exactly one of them is written.
    /// </summary>
    protected bool ShouldSerializeName()
    {
        return (ribbonControl == null || !ribbonControl.PermanentIDs);
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public String ID
    {
        // Returns the stored field directly, bypassing Site.Name, unlike the Name getter.
        get
        {
            return name;
        }
        set
        {
            Name = value;
        }
    }

    protected bool ShouldSerializeID()
    {
        return ribbonControl != null && ribbonControl.PermanentIDs;
    }


    [C1Category("Appearance")]
    [C1Description("RibbonTab.Text", "Gets or sets the text for this tab.")]
    [Localizable(true)]
    public String Text
    {
        get
        {
            return tabElement.Text;
        }
        set
        {
            tabElement.Text = value;
        }
    }

    /// <summary>
    /// An empty or null caption is not serialized, and ResetText sets it back to empty.
    /// </summary>
    protected virtual bool ShouldSerializeText()
    {
        return !String.IsNullOrEmpty(Text);
    }

    protected virtual void ResetText()
    {
        Text = string.Empty;
    }


    [C1Category("Behavior")]
    [C1Description("RibbonTab.KeyTip", "Gets or sets the KeyTip providing keyboard access to a ribbon tab.")]
    [DefaultValue("")]
    [Localizable(true)]
    public String KeyTip
    {
        get
        {
            return tabElement.KeyTip;
        }
        set
        {
            tabElement.KeyTip = value;
        }
    }


    [C1Category("Data")]
    [C1Description("RibbonTab.Tag", "User-defined data associated with the RibbonTab.")]
    [DefaultValue(null)]
    [TypeConverter(typeof(System.ComponentModel.StringConverter))]
    public Object Tag
    {
        get
        {
            return tag;
        }
        set
        {
            tag = value;
        }
    }


    [C1Category("Appearance")]
    [C1Description("RibbonTab.IconSet", "Gets the icon set.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(System.Drawing.Design.UITypeEditor))]
    public IconSet IconSet
    {
        get
        {
            return tabElement.Icons;
        }
    }


    [C1Category("Behavior")]
    [C1Description("RibbonTab.ToolTip", "Gets or sets the ToolTip string.")]
    [Editor("C1.Win.Ribbon.Design.ToolTipEditor", typeof(System.Drawing.Design.UITypeEditor))]
    [DefaultValue("")]
    [Localizable(true)]
    public String ToolTip
    {
        get
        {
            return tabElement.ToolTipText;
        }
        set
        {
            tabElement.SetToolTipText(value);
        }
    }

    /// <summary>
    /// Maps to the element's own Enabled flag, so it controls only whether the tab header can be
    /// clicked; the Enabled property below covers the tab's contents.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonTab.Clickable", "Specifies whether it is allowed to click this tab.")]
    [DefaultValue(true)]
    public bool Clickable
    {
        get
        {
            return tabElement.Enabled;
        }
        set
        {
            tabElement.Enabled = value;
        }
    }


    [C1Category("Behavior")]
    [C1Description("RibbonTab.Enabled", "Gets or set whether the contents of this tab are enabled.")]
    [DefaultValue(true)]
    public bool Enabled
    {
        // The value is read from the content area alone, although the setter writes three
        // sub-elements.
        get
        {
            return tabElement.ContentArea.Enabled;
        }
        set
        {
            // Returns early when nothing changes; otherwise updates text, icon and content area
            // together and repaints the ribbon unless the tab is still initializing.
            if (Enabled == value) return;
            tabElement.TextElement.Enabled = value;
            tabElement.TabIcon.Enabled = value;
            tabElement.ContentArea.Enabled = value;
            if (!IsInitializing)
            {
                ((Control)ribbonControl).Invalidate();
            }
        }
    }


    /// <summary>
    /// The user's choice is stored as the element's AllowSelection, while the element's Visible
    /// holds the effective visibility computed by UpdateVisibleState.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("RibbonTab.Visible", "Gets or sets whether this tab is visible.")]
    [DefaultValue(true)]
    public bool Visible
    {
        get
        {
            return tabElement.AllowSelection;
        }
        set
        {
            if (Visible == value) return;
            tabElement.AllowSelection = value;
            UpdateVisibleState();
        }
    }

    /// <summary>
    /// Recomputes effective visibility and stops if the element already matches it. Groups are
    /// notified before the element changes, and ribbon-side work is skipped while initializing.
    /// When the tab strip is shown, a tab that becomes visible is selected only if no tab is
    /// selected, and a selected tab that becomes hidden passes the selection to the first visible
    /// tab. The ribbon's state is refreshed at the end.
    /// </summary>
    private void UpdateVisibleState()
    {
        bool parentVisible = ((IRibbonItem)this).ParentVisible;
        if (tabElement.Visible == parentVisible) return;
        groups.NotifyParentVisibleUpdated();
        tabElement.Visible = parentVisible;
        bool initializing = IsInitializing;
        if (initializing)
        {
            return;
        }
        RibbonControl2 ribbon = (RibbonControl2)ribbonControl;
        ILicenseStatus tabStrip = ribbon.RootElement;
        XRibbonTab selectedTab = tabStrip.SelectedTab;
        if (!tabStrip.IsHidden)
        {
            if (parentVisible)
            {
                if (selectedTab == null)
                {
                    tabStrip.SwitchSelectedTab(tabElement, null);
                }
            }
            else if (selectedTab == tabElement)
            {
                ribbon.SelectFirstVisibleTab(this);
            }
        }
        ribbon.UpdateState(false, true);
    }

    /// <summary>
    /// Setting true clicks the element only when it is not already checked; setting false does
    /// nothing.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public bool Selected
    {
        get
        {
            return tabElement.Checked;
        }
        set
        {
            if (value == true && Selected == false)
            {
                tabElement.PerformClick();
            }
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonTab.Groups", "Gets the collection of item groups on this tab.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public RibbonGroupCollection2 Groups
    {
        get
        {
            return groups;
        }
    }

    protected bool ShouldSerializeGroups()
    {
        return groups.Count > 0;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RibbonControl2 Ribbon
    {
        get
        {
            return (RibbonControl2)ribbonControl;
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RibbonTabCollection2 OwnerCollection
    {
        get
        {
            return ownerCollection;
        }
    }

    /// <summary>
    /// Reads and writes the icon of the ribbon's small image size in IconSet.
    /// </summary>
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

    [C1Category("Behavior")]
    [C1Description("RibbonTab.Select", "Occurs after a Ribbon tab is selected.")]
    public event EventHandler Select;

    protected virtual void OnSelect(EventArgs e)
    {
        var handler = Select;
        if (handler != null) handler(this, e);
    }
    /// <summary>
    /// Ignored after disposal; local handlers run first, then the ribbon-level SelectTab event,
    /// which is raised only when attached and not initializing.
    /// </summary>
    internal void RaiseSelect()
    {
        if (IsDisposed) return;
        OnSelect(EventArgs.Empty);
        RaiseRibbonEvent(RibbonEventType.SelectTab);
    }

    [C1Category("Behavior")]
    [C1Description("RibbonTab.Deselect", "Occurs after a Ribbon tab is deselected.")]
    public event EventHandler Deselect;

    protected virtual void OnDeselect(EventArgs e)
    {
        var handler = Deselect;
        if (handler != null) handler(this, e);
    }
    internal void RaiseDeselect()
    {
        if (IsDisposed) return;
        OnDeselect(EventArgs.Empty);
        RaiseRibbonEvent(RibbonEventType.DeselectTab);
    }

    [C1Category("Action")]
    [C1Description("RibbonTab.DoubleClick", "Occurs when a Ribbon tab is double clicked.")]
    public event EventHandler DoubleClick;

    protected virtual void OnDoubleClick(EventArgs e)
    {
        var handler = DoubleClick;
        if (handler != null) handler(this, e);
    }
    /// <summary>
    /// Releases the mouse capture before handlers run; unlike the other Raise methods, it raises no
    /// ribbon-level event.
    /// </summary>
    internal void RaiseDoubleClick()
    {
        if (IsDisposed) return;
        Win32.ReleaseCapture();
        OnDoubleClick(EventArgs.Empty);
    }

    [C1Category("Mouse")]
    [C1Description("RibbonTab.MouseEnter", "Occurs when the mouse enters the tab header.")]
    public event EventHandler MouseEnter;

    protected virtual void OnMouseEnter(EventArgs e)
    {
        var handler = MouseEnter;
        if (handler != null) handler(this, e);
    }
    internal void RaiseMouseEnter()
    {
        if (IsDisposed) return;
        OnMouseEnter(EventArgs.Empty);
        RaiseRibbonEvent(RibbonEventType.MouseEnter);
    }

    [C1Category("Mouse")]
    [C1Description("RibbonTab.MouseLeave", "Occurs when the mouse leaves the tab header.")]
    public event EventHandler MouseLeave;

    protected virtual void OnMouseLeave(EventArgs e)
    {
        var handler = MouseLeave;
        if (handler != null) handler(this, e);
    }
    internal void RaiseMouseLeave()
    {
        if (IsDisposed) return;
        OnMouseLeave(EventArgs.Empty);
        RaiseRibbonEvent(RibbonEventType.MouseLeave);
    }

    /// <summary>
    /// Any icon already stored for this size is removed first, so passing null simply removes the
    /// image for that size.
    /// </summary>
    private void SetImage(Image image, Size size)
    {
        if (IconSet.Contains(size))
        {
            IconSet.Remove(size);
        }
        if (image != null)
        {
            C1BitmapIcon icon = new C1BitmapIcon();
            icon.Source = image;
            icon.Size = size;
            IconSet.Add(icon);
        }
    }

    /// <summary>
    /// Returns null when no icon has this size or the stored icon is not a C1BitmapIcon.
    /// </summary>
    private Image GetImage(Size size)
    {
        if (IconSet.Contains(size))
        {
            C1BitmapIcon icon = IconSet[size] as C1BitmapIcon;
            if (icon != null)
            {
                return icon.Source;
            }
        }
        return null;
    }


    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public XRibbonTab XRibbonTab
    {
        get
        {
            return tabElement;
        }
    }

    /// <summary>
    /// True while detached, while the ribbon is initializing, or after disposal; this guards
    /// repainting, selection changes and ribbon events.
    /// </summary>
    internal bool IsInitializing
    {
        get
        {
            return ribbonControl == null || ribbonControl.Initializing || disposed;
        }
    }

    private void RaiseRibbonEvent(RibbonEventType eventType)
    {
        if (!IsInitializing)
        {
            ribbonControl.RaiseRibbonEvent(this, eventType);
        }
    }


    /// <summary>
    /// Only the selected tab reports children; each call builds new UiaGroup objects and stores
    /// each one on its group, replacing any earlier one.
    /// </summary>
    IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
    {
        get
        {
            List<UiaItem> items = new List<UiaItem>();
            if (Ribbon.SelectedTab != this) return items;

            foreach (RibbonGroup2 group in this.Groups)
            {
                var uiaGroup = new UiaGroup(uiaTabItem, group.XRibbonGroup, group, null, null);
                group.uiaGroup = uiaGroup;
                items.Add(uiaGroup);
            }
            return items;
        }
    }


    #region ISelectionItemProvider

    IRawElementProviderSimple ISelectionItemProvider.SelectionContainer
    {
        get { return this.Ribbon.UiaProvider; }
    }

    bool ISelectionItemProvider.IsSelected
    {
        get { return Ribbon.SelectedTab == this; }
    }

    /// <summary>
    /// Tabs allow only single selection through Select, so adding to or removing from the selection
    /// throws.
    /// </summary>
    void ISelectionItemProvider.AddToSelection()
    {
        throw new InvalidOperationException();
    }

    void ISelectionItemProvider.RemoveFromSelection()
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Selects the tab by setting the ribbon's SelectedTab; IsSelected above reads the same
    /// property back.
    /// </summary>
    void ISelectionItemProvider.Select()
    {
        Ribbon.SelectedTab = this;
    }


    #endregion

    IContainer IRibbonItem.Container => this.Container;
}
