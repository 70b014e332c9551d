/*
 * Defines a ribbon menu item that creates an XRibbonMenu element and a MenuSharedItem over it,
 * then exposes its properties as pass-throughs to that shared item. The class keeps no state in
 * its own fields; the shared item holds it. It saves the menu as a "menu" XML element, and
 * LoadCustomData reads back the same attribute names with the same defaults that SaveCustomData
 * writes.
 */
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Framework;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment;

#nullable disable
#pragma warning disable 1591
internal class RibbonMenuItem : DropDownBase, IRibbonItemLayout
{
  public RibbonMenuItem()
  {
  }

  /// <summary>
  /// Must run before InitializeEvents, because the XRibbonMenu property casts XRibbonElement and
  /// the shared item is built from that element.
  /// </summary>
  internal override void InitializeItem() => this.XRibbonElement = new XRibbonMenu(this);

  /// <summary>
  /// Relies on InitializeItem having set XRibbonElement; otherwise the cast yields null and the
  /// shared item wraps no element.
  /// </summary>
  internal override void InitializeEvents() => this.SharedItem = new MenuSharedItem(this.XRibbonMenu);

  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void InitializeNew(RibbonItemCollection2 collection)
  {
    // A new menu added from a collection starts with the default icon and the localized menu
    // caption.
    this.AddDefaultIcon(collection);
    this.Text = Strings.MiscStrings.Menu;
  }

  internal override RibbonItemTypeCode GetTypeCode() => RibbonItemTypeCode.Menu;

  internal override string GetEditorCaption(ItemListType itemListType)
  {
    // Only the Items list has an editor caption; any other list type gets null.
    return itemListType == ItemListType.Items ? Strings.MiscStrings.MenuItemsCE : (string) null;
  }

  internal override string GetTextLabel() => this.Text;

  internal override void LoadCustomData(XmlNode node)
  {
    // A missing attribute falls back to the same default that SaveCustomData passes, so a saved
    // and reloaded menu keeps its values.
    this.Text = XmlUtil.Read(node, "text", string.Empty);
    this.KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
    string str = XmlUtil.Read(node, "dropDownAlign", string.Empty);
    // An empty or absent attribute means Default; otherwise Enum.Parse must match a member name
    // exactly, as ToString writes it in SaveCustomData, or it throws.
    if (str.Length > 0)
      this.DropDownAlign = (DropDownAlignment) Enum.Parse(typeof (DropDownAlignment), str);
    else
      this.DropDownAlign = DropDownAlignment.Default;
    this.LargeItemDropDownWidth = XmlUtil.Read(node, "largeItemDropDownWidth", 0);
    this.MaxDropDownItems = XmlUtil.Read(node, "maxDropDownItems", 0);
    this.GripHandleVisible = XmlUtil.Read(node, "gripHandleVisible", false);
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void Save(XmlWriter writer)
  {
    // The element is opened before base.Save, so everything the base writes ends up inside the
    // menu element.
    writer.WriteStartElement("menu");
    base.Save(writer);
    writer.WriteEndElement();
  }

  internal override void SaveCustomData(XmlWriter writer)
  {
    XmlUtil.Write(writer, "text", this.Text, string.Empty);
    XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);
    // Default alignment writes no attribute, and LoadCustomData maps its absence back to Default.
    if (this.DropDownAlign != DropDownAlignment.Default)
      writer.WriteAttributeString("dropDownAlign", this.DropDownAlign.ToString());
    XmlUtil.Write(writer, "largeItemDropDownWidth", this.LargeItemDropDownWidth, 0);
    XmlUtil.Write(writer, "maxDropDownItems", this.MaxDropDownItems, 0);
    XmlUtil.Write(writer, "gripHandleVisible", this.GripHandleVisible, false);
  }

  [C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
  [C1Category("Behavior")]
  [DefaultValue(true)]
  public bool ShowInMore
  {
    // ShowInMore and the properties below store nothing here; each reads and writes a member of
    // the shared item under the name shown there.
    get => this.SharedItemView.MouseEntered;
    set => this.SharedItemView.MouseEntered = value;
  }

  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public override bool CanBeAddedToQat
  {
    // Both accessors defer to the base; the override only changes how editors browse the property.
    get => base.CanBeAddedToQat;
    set => base.CanBeAddedToQat = value;
  }

  [C1Category("Appearance")]
  [C1Description("RibbonMenu.Text", "Gets or sets the text associated with the menu.")]
  [Localizable(true)]
  [DefaultValue("")]
  public string Text
  {
    get => this.SharedItemView.Text;
    set => this.SharedItemView.Text = value;
  }

  /// <summary>
  /// These follow the designer ShouldSerialize/Reset pattern: Text is serialized only when it is
  /// non-empty, and a reset restores the empty default.
  /// </summary>
  protected virtual bool ShouldSerializeText() => !string.IsNullOrEmpty(this.Text);

  protected virtual void ResetText() => this.Text = string.Empty;

  [C1Category("Behavior")]
  [DefaultValue("")]
  [C1Description("RibbonMenu.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonMenu.")]
  [Localizable(true)]
  public string KeyTip
  {
    // The cast to SharedDropDown selects its string UpperCaseText, while MaxDropDownItems uses
    // MenuSharedItem's own UpperCaseText, which is an int.
    get => ((SharedDropDown) this.SharedItemView).UpperCaseText;
    set => ((SharedDropDown) this.SharedItemView).UpperCaseText = value;
  }

  [C1Category("Appearance")]
  [DefaultValue(DropDownAlignment.Default)]
  [C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
  [Localizable(true)]
  public DropDownAlignment DropDownAlign
  {
    get => this.SharedItemView.Alignment;
    set => this.SharedItemView.Alignment = value;
  }

  [C1Description("RibbonMenu.LargeItemDropDownWidth", "Specifies the width of a drop-down menu with large items if the value is greater than 100. Large items (buttons and menus) show the Description text.")]
  [C1Category("Behavior")]
  [DefaultValue(0)]
  public int LargeItemDropDownWidth
  {
    get => this.SharedItemView.MaximumWidth;
    set => this.SharedItemView.MaximumWidth = value;
  }

  [C1Description("RibbonMenu.PreferredItemSize", "Specifies the size of the drop down items.")]
  [C1Category("Behavior")]
  [DefaultValue(ItemSize.Auto)]
  public ItemSize PreferredItemSize
  {
    get => this.SharedItemView.MouseLeft;
    set => this.SharedItemView.MouseLeft = value;
  }

  [C1Category("Behavior")]
  [C1Description("RibbonMenu.MaxDropDownItems", "Gets or sets the maximum number of items to display in the drop-down list.")]
  [DefaultValue(0)]
  public int MaxDropDownItems
  {
    get => this.SharedItemView.UpperCaseText;
    set => this.SharedItemView.UpperCaseText = value;
  }

  [C1Description("RibbonMenu.GripHandleVisible", "Gets or sets a value indicating whether the drop-down can be resized.")]
  [C1Category("Appearance")]
  [DefaultValue(false)]
  public bool GripHandleVisible
  {
    get => this.SharedItemView.ToolTipText;
    set => this.SharedItemView.ToolTipText = value;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool ArrowVisible
  {
    // Hidden from the property grid, IntelliSense and designer code, and SaveCustomData does not
    // write it, so it only changes from code.
    get => this.SharedItemView.ShowCaption;
    set => this.SharedItemView.ShowCaption = value;
  }

  /// <summary>
  /// The cast throws if XRibbonElement holds another element type; InitializeItem sets an
  /// XRibbonMenu.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  public XRibbonMenu XRibbonMenu => (XRibbonMenu) this.XRibbonElement;

  /// <summary>
  /// The property pass-throughs above all go through this cast of SharedItem, which
  /// InitializeEvents sets.
  /// </summary>
  internal MenuSharedItem SharedItemView => (MenuSharedItem) this.SharedItem;
}
