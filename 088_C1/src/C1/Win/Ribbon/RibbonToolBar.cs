/*
 * A toolbar container holds top and bottom margins in a ToolBarSharedItem, with defaults of 5 and
 * 3. Those defaults appear in both the DefaultValue attributes and the XML read and write calls,
 * so values round-trip. RibbonToggleButton.getSharedButtons treats a toolbar with an owner
 * specially: it searches the owner's items, so toggle buttons in sibling toolbars with the same
 * group name act as one group.
 */
namespace C1.Win.Ribbon
{
    using C1.Framework;
    using C1.Win.Ribbon.Localization;
    using System.ComponentModel;
    using System.Xml;

    internal class RibbonToolBar : RibbonItemContainer
    {
        public RibbonToolBar()
        {
        }

        internal override void Create()
        {
            this.XRibbonElement = new XRibbonToolBar(this);
        }

        internal override void CreateSharedItem()
        {
            // Uses XToolBar, so Create must already have set the element.
            this.SharedItem = new ToolBarSharedItem(this.XToolBar);
        }

        internal override RibbonItemTypeCode iCodeType()
        {
            return RibbonItemTypeCode.ToolBar;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            if (listType == ItemListType.Items)
            {
                return C1.Win.Ribbon.Localization.Strings.MiscStrings.ToolBarItemsCE;
            }
            return null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            // The base writes the container content inside the toolBar element.
            writer.WriteStartElement("toolBar");
            base.Save(writer);
            writer.WriteEndElement();
        }

        internal override void LoadContainerProperties(XmlNode node)
        {
            // Missing attributes fall back to 5 and 3, the same defaults passed when saving.
            this.MarginTop = XmlUtil.Read(node, "marginTop", 5);
            this.MarginBottom = XmlUtil.Read(node, "marginBottom", 3);
        }

        internal override void SaveContainerProperties(XmlWriter writer)
        {
            XmlUtil.Write(writer, "marginTop", this.MarginTop, 5);
            XmlUtil.Write(writer, "marginBottom", this.MarginBottom, 3);
        }

        [Localizable(true), C1Description("RibbonToolBar.MarginTop", "Gets or sets the top margin for the RibbonToolBar."), C1Category("Appearance"), DefaultValue(5)]
        public int MarginTop
        {
            get
            {
                // The value is read from the shared item, so synced elements share one top margin.
                return this.SharedToolBar.MarginTop;
            }
            set
            {
                this.SharedToolBar.MarginTop = value;
            }
        }

        [C1Category("Appearance"), C1Description("RibbonToolBar.MarginBottom", "Gets or sets the bottom margin for the RibbonToolBar."), DefaultValue(3), Localizable(true)]
        public int MarginBottom
        {
            get
            {
                return this.SharedToolBar.MarginBottom;
            }
            set
            {
                // Stored on the shared item, so synced elements share one bottom margin.
                this.SharedToolBar.MarginBottom = value;
            }
        }

        internal XRibbonToolBar XToolBar
        {
            get
            {
                return (XRibbonToolBar)this.XRibbonElement;
            }
        }

        internal ToolBarSharedItem SharedToolBar
        {
            get
            {
                return (ToolBarSharedItem)this.SharedItem;
            }
        }
    }
}
