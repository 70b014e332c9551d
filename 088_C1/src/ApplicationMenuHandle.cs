/*
 * Defines a ribbon's application menu and a toolbar docked at the ribbon's bottom, with designer
 * support and XML persistence for both. ApplicationMenuHandle keeps three item lists: the
 * inherited itemList serves as the left pane, and InitializeDefaults creates RightPaneList and
 * BottomPaneList. GetItems, IsValidItem, GetEditorNewItemTypes and GetEditorCaption map each
 * ItemListType to one of these lists and its rules. Most visible settings are not stored on the
 * handle but forwarded to the AppMenuButton that InitializeItem places in XRibbonElement. Load and
 * Save use the same attribute names and defaults and nest each non-empty pane under its own child
 * element, so a saved menu reads back with the same panes.
 */
using System;
using C1.Win.Ribbon;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;
using Type = System.Type;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Globalization;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms.Design;
using static C1.Win.Ribbon.Localization.Strings;
using TextImageRelation = C1.Win.Ribbon.TextImageRelation;
using Resources = System.Resources;
#pragma warning disable FPD414, FPD009, CS0109, CS1591, CS0465, CS0114, FPD153

[DefaultEvent("DoubleClick")]
public class ApplicationMenuHandle : DropDownBase, IAvailability
{
  /// <summary>
  /// Right-pane list, created in InitializeDefaults; IsValidItem admits only the ListItem code
  /// here.
  /// </summary>
  internal RibbonItemCollection2 RightPaneList;
  /// <summary>
  /// Bottom-pane list, exposed as BottomPaneItems and stored under "bottomPane"; only the Button
  /// code is valid in it.
  /// </summary>
  internal RibbonItemCollection2 BottomPaneList;
  /// <summary>
  /// The only menu setting held on the handle itself; the other settings live on AppMenuElement.
  /// </summary>
  private bool allowExtendedSubmenuHeight;
  /// <summary>
  /// Tag name for Save's outer element; RaiseDropDown returns the same string.
  /// </summary>
  private string elementName = "appMenu";
  public ApplicationMenuHandle()
  {
  }
  internal string RaiseDropDown()
  {
    return elementName;
  }
  /// <summary>
  /// The AppMenuButton created here backs AppMenuElement, so Text, KeyTip, Appearance and
  /// DropDownWidth all depend on this having run.
  /// </summary>
  internal override void InitializeItem()
  {
    XRibbonElement = new AppMenuButton(this);
  }
  internal override void InitializeDefaults()
  {
    base.InitializeDefaults();
    this.RightPaneList = new RibbonItemCollection2(this, ItemListType.RightPaneItems);
    this.BottomPaneList = new RibbonItemCollection2(this, ItemListType.ExtraItems);
  }
  /// <summary>
  /// Disposes the items of the right and bottom panes after the base release.
  /// </summary>
  internal override void ReleaseResources()
  {
    base.ReleaseResources();
    this.RightPaneList.ClearAndDisposeItemsDirect();
    this.BottomPaneList.ClearAndDisposeItemsDirect();
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
  {
    foreach (RibbonItem2 obj in this.itemList)
      obj.ClearCollectionsOnDesignSurface(cd);
    foreach (RibbonItem2 obj in this.RightPaneList)
      obj.ClearCollectionsOnDesignSurface(cd);
    foreach (RibbonItem2 obj in this.BottomPaneList)
      obj.ClearCollectionsOnDesignSurface(cd);
    PropertyDescriptor cb = TypeDescriptor.GetProperties((object) this).Find("LeftPaneItems", false);
    cd.Changing(this, cb);
    this.itemList.ClearAndDisposeItemsDirect();
    cd.Changed(this, cb);
    PropertyDescriptor ch = TypeDescriptor.GetProperties((object) this).Find("RightPaneItems", false);
    cd.Changing(this, ch);
    this.RightPaneList.ClearAndDisposeItemsDirect();
    cd.Changed(this, ch);
    PropertyDescriptor cf = TypeDescriptor.GetProperties((object) this).Find("BottomPaneItems", false);
    cd.Changing(this, cf);
    this.BottomPaneList.ClearAndDisposeItemsDirect();
    cd.Changed(this, cf);
  }
  internal override RibbonItemTypeCode GetTypeCode()
  {
    return RibbonItemTypeCode.AppMenu;
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public override RibbonItemCollectionBase GetItems(ItemListType listType)
  {
    // ItemListType.Items is the left pane; any list type other than these three yields null.
    switch (listType)
    {
      case ItemListType.Items:
        return this.itemList;
      case ItemListType.RightPaneItems:
        return this.RightPaneList;
      case ItemListType.ExtraItems:
        return this.BottomPaneList;
      default:
        return (RibbonItemCollectionBase) null;
    }
  }
  internal override Type[] GetEditorNewItemTypes(ItemListType a)
  {
    // These are the types a collection editor offers to create for each pane; for example, the
    // right pane offers only GroupOwner.
    switch (a)
    {
      case ItemListType.Items:
        return new Type[6]
        {
          typeof (ButtonControl),
          typeof (ColorGroupLabel),
          typeof (RibbonMenuItem),
          typeof (Separator2),
          typeof (SplitButton2),
          typeof (RibbonToggleButton2)
        };
      case ItemListType.RightPaneItems:
        return new Type[1]
        {
          typeof (GroupOwner)
        };
      case ItemListType.ExtraItems:
        return new Type[1]
        {
          typeof (ButtonControl)
        };
      default:
        return (Type[]) null;
    }
  }
  internal override bool IsValidItem(IRibbonItem a, ItemListType b)
  {
    // The check goes by type code, not by class. The left pane accepts seven codes, including
    // ControlHost, while its editor offers six types. A list type other than the three panes
    // always fails.
    RibbonItemTypeCode c = a.TypeCode;
    if (b == ItemListType.Items)
    {
      switch (c)
      {
        case RibbonItemTypeCode.Button:
        case RibbonItemTypeCode.ControlHost:
        case RibbonItemTypeCode.Label:
        case RibbonItemTypeCode.Menu:
        case RibbonItemTypeCode.Separator:
        case RibbonItemTypeCode.SplitButton:
        case RibbonItemTypeCode.ToggleButton:
          return true;
      }
    }
    else if (b == ItemListType.RightPaneItems)
    {
      if (c == RibbonItemTypeCode.ListItem)
        return true;
    }
    else if (b == ItemListType.ExtraItems && c == RibbonItemTypeCode.Button)
      return true;
    return false;
  }
  internal override string GetEditorCaption(ItemListType a)
  {
    switch (a)
    {
      case ItemListType.Items:
        return MiscStrings.AppMenuLeftCE;
      case ItemListType.RightPaneItems:
        return MiscStrings.AppMenuRightCE;
      case ItemListType.ExtraItems:
        return MiscStrings.AppMenuBottomCE;
      default:
        return (string) null;
    }
  }
  internal override string GetTextLabel()
  {
    return this.Text;
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void Load(XmlNode nd, ISupportDeserialization rc)
  {
    // Attributes are read with the same defaults that Save writes with, so an absent attribute
    // gives the default value; for example, a missing dropDownWidth gives 350.
    this.Name = XmlUtil.Read(nd, "id", string.Empty);
    ((RibbonItem2) this).ReadXmlAttributes(nd);
    this.Text = XmlUtil.Read(nd, "text", string.Empty);
    this.KeyTip = XmlUtil.Read(nd, "keyTip", string.Empty);
    this.AllowExtendedSubmenuHeight = XmlUtil.Read(nd, "allowExtendedSubmenuHeight", false);
    this.DropDownWidth = XmlUtil.Read(nd, "dropDownWidth", 350);
    this.ReadXmlAttributes(nd);
    // Each pane is emptied before its node is looked up, so a pane absent from the XML ends up
    // empty instead of keeping old items. Save omits empty panes, and this reads them back as
    // empty.
    this.itemList.ClearAndDisposeItems();
    XmlNode xmlNode1 = nd.SelectSingleNode("leftPane");
    if (xmlNode1 != null)
    {
      foreach (XmlNode nd1 in xmlNode1.ChildNodes)
      {
        // Only element children become items; text, comment and whitespace nodes are skipped. Each
        // item is created from its node, added to the pane, then loaded, and only after that is it
        // reported through RaiseItemDeserialized.
        if (nd1.NodeType == XmlNodeType.Element)
        {
          RibbonItem2 ribbonItem = RibbonItem2.Create(nd1, rc);
          this.itemList.Add(ribbonItem);
          ribbonItem.Load(nd1, rc);
          rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(ribbonItem));
        }
      }
    }
    this.RightPaneList.ClearAndDisposeItems();
    XmlNode xmlNode2 = nd.SelectSingleNode("rightPane");
    if (xmlNode2 != null)
    {
      foreach (XmlNode nd1 in xmlNode2.ChildNodes)
      {
        if (nd1.NodeType == XmlNodeType.Element)
        {
          RibbonItem2 ribbonItem = RibbonItem2.Create(nd1, rc);
          this.RightPaneList.Add(ribbonItem);
          ribbonItem.Load(nd1, rc);
          rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(ribbonItem));
        }
      }
    }
    this.BottomPaneList.ClearAndDisposeItems();
    XmlNode xmlNode3 = nd.SelectSingleNode("bottomPane");
    // The bottom pane is the last step, so returning early skips nothing; its list was already
    // cleared above.
    if (xmlNode3 == null)
      return;
    foreach (XmlNode nd1 in xmlNode3.ChildNodes)
    {
      if (nd1.NodeType == XmlNodeType.Element)
      {
        RibbonItem2 ribbonItem = RibbonItem2.Create(nd1, rc);
        this.BottomPaneList.Add(ribbonItem);
        ribbonItem.Load(nd1, rc);
        rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(ribbonItem));
      }
    }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void Save(XmlWriter writer)
  {
    // Writes one element named by elementName, with the scalar attributes first and the pane
    // elements as children, in the same left, right, bottom order that Load reads.
    writer.WriteStartElement(elementName);
    ((RibbonItem2) this).WriteXmlAttributes(writer);
    XmlUtil.Write(writer, "text", this.Text, string.Empty);
    XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);
    XmlUtil.Write(writer, "allowExtendedSubmenuHeight", this.AllowExtendedSubmenuHeight, false);
    XmlUtil.Write(writer, "dropDownWidth", this.DropDownWidth, 350);
    this.WriteXmlAttributes(writer);
    // An empty pane writes no element at all.
    if (this.itemList.Count > 0)
    {
      writer.WriteStartElement("leftPane");
      foreach (RibbonItem2 ribbonItem in this.itemList)
        ribbonItem.Save(writer);
      writer.WriteEndElement();
    }
    if (this.RightPaneList.Count > 0)
    {
      writer.WriteStartElement("rightPane");
      foreach (RibbonItem2 ribbonItem in this.RightPaneList)
        ribbonItem.Save(writer);
      writer.WriteEndElement();
    }
    if (this.BottomPaneList.Count > 0)
    {
      writer.WriteStartElement("bottomPane");
      foreach (RibbonItem2 ribbonItem in this.BottomPaneList)
        ribbonItem.Save(writer);
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }
  [C1Category("DropDown", "Drop-Down")]
  [C1Description("RibbonApplicationMenu.LeftPaneItems", "Gets the collection of items in the left pane of the application menu.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public RibbonItemCollection2 LeftPaneItems
  {
    get
    {
      // The left pane is the inherited itemList, shown under this name while Items is hidden from
      // the designer.
      return (RibbonItemCollection2) (object) this.itemList;
    }
  }
  /// <summary>
  /// By the component-model ShouldSerialize convention, the designer persists the left pane only
  /// when it holds items; the other two panes follow the same rule.
  /// </summary>
  protected bool ShouldSerializeLeftPaneItems()
  {
    return this.itemList.Count > 0;
  }
  [C1Category("DropDown", "Drop-Down")]
  [C1Description("RibbonApplicationMenu.RightPaneItems", "Gets the collection of items in the right pane of the application menu.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public RibbonItemCollection2 RightPaneItems
  {
    get
    {
      return this.RightPaneList;
    }
  }
  protected bool ShouldSerializeRightPaneItems()
  {
    return this.RightPaneList.Count > 0;
  }
  [C1Category("DropDown", "Drop-Down")]
  [C1Description("RibbonApplicationMenu.BottomPaneItems", "Gets the collection of items in the bottom pane of the application menu.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public RibbonItemCollection2 BottomPaneItems
  {
    get
    {
      return this.BottomPaneList;
    }
  }
  protected bool ShouldSerializeBottomPaneItems()
  {
    return this.BottomPaneList.Count > 0;
  }
  [C1Category("Behavior")]
  [C1Description("RibbonApplicationMenu.Visible", "Gets or sets whether the application menu button is visible.")]
  [DefaultValue(true)]
  public override bool Visible
  {
    get
    {
      return base.Visible;
    }
    set
    {
      // Unchanged values return early. The ribbon is refreshed only when it is a RibbonControl2
      // whose root exists; before that, the value is stored and the refresh is skipped.
      if (this.Visible == value)
        return;
      base.Visible = value;
      if (!((object) this.RibbonControl is RibbonControl2 ribbonControl) || !ribbonControl.IsRootCreated())
        return;
      ribbonControl.UpdateTHRVisibility();
      this.RibbonControl.Update(true, true);
    }
  }
  [C1Category("Appearance")]
  [C1Description("RibbonApplicationMenu.Appearance", "Gets or sets the application menu appearance.")]
  [DefaultValue(AppMenuAppearance.Default)]
  public AppMenuAppearance Appearance
  {
    get
    {
      // Forwarded to AppMenuElement, as Text, KeyTip and DropDownWidth are.
      return this.AppMenuElement.Appearance;
    }
    set
    {
      this.AppMenuElement.Appearance = value;
    }
  }
  [C1Category("Appearance")]
  [C1Description("RibbonApplicationMenu.Text", "Gets or sets the text associated with the application menu.")]
  [DefaultValue("")]
  [Localizable(true)]
  public string Text
  {
    get
    {
      return this.AppMenuElement.Text;
    }
    set
    {
      this.AppMenuElement.Text = value;
    }
  }
  [C1Category("Behavior")]
  [C1Description("RibbonApplicationMenu.KeyTip", "Gets or sets the KeyTip providing keyboard access to the application menu.")]
  [DefaultValue("")]
  [Localizable(true)]
  public string KeyTip
  {
    get
    {
      return this.AppMenuElement.ElementText;
    }
    set
    {
      // Stored upper-cased with the current culture, so "f" becomes "F"; null is stored as an
      // empty string.
      this.AppMenuElement.ElementText = value != null ? value.ToUpper(CultureInfo.CurrentCulture) : string.Empty;
    }
  }
  [C1Category("DropDown", "Drop-Down")]
  [C1Description("RibbonApplicationMenu.AllowExtendedSubmenuHeight", "Indicates whether the submenu options can extend outside the application menu.")]
  [DefaultValue(false)]
  public bool AllowExtendedSubmenuHeight
  {
    get
    {
      return this.allowExtendedSubmenuHeight;
    }
    set
    {
      this.allowExtendedSubmenuHeight = value;
    }
  }
  [C1Category("DropDown", "Drop-Down")]
  [C1Description("RibbonApplicationMenu.MenuWidth", "Gets or sets the width of the application menu.")]
  [DefaultValue(350)]
  [Localizable(true)]
  public int DropDownWidth
  {
    get
    {
      // The width lives on the element's pane; 350 is the default here, in Load and in Save.
      return this.AppMenuElement.Pane.PaneWidth;
    }
    set
    {
      this.AppMenuElement.Pane.PaneWidth = value;
    }
  }
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public new RibbonItemCollection2 Items
  {
    get
    {
      // Same list as the base Items, hidden from the property grid and from designer
      // serialization, so the left pane is written only through LeftPaneItems.
      return base.Items;
    }
  }
  [Browsable(false)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public override TextImageRelation TextImageRelation
  {
    get
    {
      // Fixed value; the setter discards anything assigned. The three properties below follow the
      // same pattern.
      return TextImageRelation.Automatic;
    }
    set
    {
    }
  }
  [Browsable(false)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public override SupportedGroupSizing SupportedGroupSizing
  {
    get
    {
      return SupportedGroupSizing.Any;
    }
    set
    {
    }
  }
  [Browsable(false)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public override bool FlipImageRtl
  {
    get
    {
      return false;
    }
    set
    {
    }
  }
  [Browsable(false)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public override bool ShowInSimplified
  {
    get
    {
      return false;
    }
    set
    {
    }
  }
  [C1Category("Action")]
  [C1Description("RibbonApplicationMenu.DoubleClick", "Occurs when the application menu button is double-clicked.")]
  public new event EventHandler DoubleClick;
  protected virtual void OnDoubleClick(EventArgs e)
  {
    if (this.DoubleClick == null)
      return;
    this.DoubleClick((object) this, e);
  }
  internal void LaunchLicenseManager()
  {
    // Does nothing once disposed. Otherwise it calls Win32.ReleaseCapture, raises DoubleClick to
    // its handlers, then sends RibbonEventType.DoubleClick to the ribbon, in that order.
    if (this.IsDisposed)
      return;
    Win32.ReleaseCapture();
    this.OnDoubleClick(EventArgs.Empty);
    this.NotifyRibbonEvent(RibbonEventType.DoubleClick);
  }
  bool IAvailability.IsAvailable()
  {
    // Available only when a ribbon and its style exist and the app-button brush color is not
    // light; with no ribbon the result is false.
    RibbonThemeStyle ribbonStyle = this.RibbonControl?.RibbonStyle;
    return ribbonStyle != null && !DisplayHelpers.IsLightColor(ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.AppButton).GetBrushColor());
  }
  internal AppMenuButton AppMenuElement
  {
    get
    {
      // Valid only after InitializeItem has put an AppMenuButton in XRibbonElement; any other
      // element would fail this cast.
      return (AppMenuButton) (object) this.XRibbonElement;
    }
  }
}

/// <summary>
/// Toolbar docked at the bottom of the ribbon. Its element comes from CreateRibbonElement, and its
/// alignment is passed to the ribbon's root element for docking.
/// </summary>
public class BottomToolBarControl : RibbonElementBase
{
  /// <summary>
  /// Right is the default here, in Load when the attribute is missing, and in Save, where it is
  /// left unwritten.
  /// </summary>
  private ToolBarHorizontalAlignment horizontalAlignment = ToolBarHorizontalAlignment.Right;
  public BottomToolBarControl()
  {
  }
  internal override void CreateRibbonElement()
  {
    this.XRibbonElement = new BottomToolBarElement(this);
  }
  [C1Category("Behavior")]
  [C1Description("RibbonBottomToolBar.Visible", "Gets or sets whether RibbonBottomToolBar is visible.")]
  public override bool Visible
  {
    get
    {
      return base.Visible;
    }
    set
    {
      // Unchanged values return early. While IsUpdateSuppressed is set, the value is stored but
      // the ribbon state is not updated.
      if (this.Visible == value)
        return;
      base.Visible = value;
      if (this.IsUpdateSuppressed)
        return;
      this.Ribbon.UpdateState(true, true);
    }
  }
  [C1Category("Behavior")]
  [C1Description("RibbonBottomToolBar.HorizontalAlignment", "The value that determines the horizontal alignment of the RibbonBottomToolBar.")]
  [DefaultValue(ToolBarHorizontalAlignment.Right)]
  public ToolBarHorizontalAlignment HorizontalAlignment
  {
    get
    {
      return this.horizontalAlignment;
    }
    set
    {
      if (this.horizontalAlignment == value)
        return;
      this.horizontalAlignment = value;
      // Because of the null-conditional calls, before the toolbar has a ribbon and a root element
      // only the field changes.
      this.Ribbon?.RootElement?.SetDockFromAlignment(this.XRibbonElement, value);
    }
  }
  internal override RibbonItemTypeCode GetItemTypeCode()
  {
    return RibbonItemTypeCode.BottomToolBar;
  }
  internal override string GetEditorCaption(ItemListType a)
  {
    if (a == ItemListType.Items)
      return MiscStrings.BottomToolBarItemsCE;
    return (string) null;
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void Load(XmlNode node, ISupportDeserialization rc)
  {
    this.Name = XmlUtil.Read(node, "id", string.Empty);
    string str = XmlUtil.Read(node, "horizontalAlignment", string.Empty);
    // An empty or missing attribute gives Right. Any other text goes to Enum.Parse, which is
    // case-sensitive and throws ArgumentException for a name not in the enum. The alignment is set
    // before base.Load reads the rest of the node.
    this.HorizontalAlignment = str.Length <= 0 ? ToolBarHorizontalAlignment.Right : (ToolBarHorizontalAlignment) Enum.Parse(typeof (ToolBarHorizontalAlignment), str);
    base.Load(node, rc);
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void Save(XmlWriter writer)
  {
    writer.WriteStartElement("bottomToolBar");
    // Right is omitted so that Load's default restores it.
    if (this.HorizontalAlignment != ToolBarHorizontalAlignment.Right)
      writer.WriteAttributeString("horizontalAlignment", this.HorizontalAlignment.ToString());
    // The base output is written between the start and end of the bottomToolBar element, so it
    // nests inside it.
    base.Save(writer);
    writer.WriteEndElement();
  }
}
