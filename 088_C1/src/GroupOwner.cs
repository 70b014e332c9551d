using System;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// A ribbon list item ("listItem"): a row of the application menu's right pane that holds other
/// items (a recent-file button and its pin, for example). Written from its callers (RibbonItem2.Create,
/// RibbonListItem, the application menu): the held items' elements are the children of its
/// ElementContainer; selection, key tip and Click live on the shared item as on the other items.
/// </summary>
internal class GroupOwner : RibbonElementBase
{
    public GroupOwner()
    {
    }

    /// <summary>
    /// A list item built around one item, which becomes its first held item.
    /// </summary>
    public GroupOwner(RibbonItem2 item)
        : this()
    {
        if (item != null)
            Items.Add(item);
    }

    internal override void CreateRibbonElement()
    {
        XRibbonElement = new ElementContainer(this);
    }

    internal override RibbonItemTypeCode GetItemTypeCode()
    {
        return RibbonItemTypeCode.ListItem;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        writer.WriteStartElement("listItem");
        base.Save(writer);
        writer.WriteEndElement();
    }

    internal override void LoadXmlAttributes(XmlNode node)
    {
        KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
        AllowSelection = XmlUtil.Read(node, "allowSelection", true);
    }

    internal override void SaveXmlAttributes(XmlWriter writer)
    {
        XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
        XmlUtil.Write(writer, "allowSelection", AllowSelection, true);
    }

    /// <summary>
    /// Whether the row itself can be selected (hot) in the menu; held items stay selectable.
    /// </summary>
    [DefaultValue(true)]
    public bool AllowSelection
    {
        get { return XRibbonElement.HitTestable; }
        set { XRibbonElement.HitTestable = value; }
    }

    [DefaultValue("")]
    [Localizable(true)]
    public string KeyTip
    {
        get { return SharedItem.ToolTipText; }
        set { SharedItem.ToolTipText = value; }
    }

    public event EventHandler Click
    {
        add { SharedItem.MouseEntered += value; }
        remove
        {
            if (SharedItem != null)
                SharedItem.MouseEntered -= value;
        }
    }

    internal void PerformClick()
    {
        if (!IsDisposed)
        {
            SharedItem.GetMouseEnterHandler()?.Invoke(this, EventArgs.Empty);
            NotifyRibbonEvent(RibbonEventType.Click);
        }
    }
}
