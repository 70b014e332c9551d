/*
 * Models a ribbon toolbar whose visual element is a ToolBarElement and whose shared item is a
 * SharedLayoutGrid built from it, so CreateRibbonElement must run before CreateSharedItem. Its two
 * margins are kept on the shared grid rather than in fields. They are loaded and saved as
 * marginTop and marginBottom with defaults of 5 and 3, and Save wraps the base output in a toolBar
 * element.
 */
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System.Xml;
using C1.Framework;
using System.ComponentModel;

internal class ToolBarItem : RibbonElementBase
{
    #region Overrides

    internal override void CreateRibbonElement()
    {
        this.XRibbonElement = new ToolBarElement(this);
    }

    internal override void CreateSharedItem()
    {
        this.SharedItem = new SharedLayoutGrid(this.XRibbonElementT);
    }

    internal override RibbonItemTypeCode GetItemTypeCode()
    {
        return RibbonItemTypeCode.ToolBar;
    }

    internal override string GetEditorCaption(ItemListType listType)
    {
        if (listType == ItemListType.Items)
            return Strings.MiscStrings.ToolBarItemsCE;
        return null;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(System.Xml.XmlWriter writer)
    {
        writer.WriteStartElement("toolBar");
        base.Save(writer);
        writer.WriteEndElement();
    }
    
    internal override void LoadXmlAttributes(XmlNode node)
    {
        // Missing attributes fall back to 5 and 3, the same values as the properties' DefaultValue
        // attributes, so loading and saving agree on what counts as unchanged.
        MarginTop = XmlUtil.Read(node, "marginTop", 5);
        MarginBottom = XmlUtil.Read(node, "marginBottom", 3);
    }

    internal override void SaveXmlAttributes(XmlWriter writer)
    {
        XmlUtil.Write(writer, "marginTop", MarginTop, 5);
        XmlUtil.Write(writer, "marginBottom", MarginBottom, 3);
    }

    #endregion

    #region Properties

    [C1Category("Appearance")]
    [C1Description("RibbonToolBar.MarginTop", "Gets or sets the top margin for the RibbonToolBar.")]
    [DefaultValue(5)]
    [Localizable(true)]
    public int MarginTop
    {
        // The top margin is kept in the shared grid's MouseEntered member.
        get { return SharedItemT.MouseEntered; }
        set { SharedItemT.MouseEntered = value; }
    }

    [C1Category("Appearance")]
    [C1Description("RibbonToolBar.MarginBottom", "Gets or sets the bottom margin for the RibbonToolBar.")]
    [DefaultValue(3)]
    [Localizable(true)]
    public int MarginBottom
    {
        // The bottom margin is kept in the shared grid's MouseLeft member.
        get { return SharedItemT.MouseLeft; }
        set { SharedItemT.MouseLeft = value; }
    }

    #endregion

    #region Helpers

    private ToolBarElement XRibbonElementT
    {
        get { return (ToolBarElement)this.XRibbonElement; }
    }
    private SharedLayoutGrid SharedItemT
    {
        get { return (SharedLayoutGrid)this.SharedItem; }
    }

    #endregion
}
