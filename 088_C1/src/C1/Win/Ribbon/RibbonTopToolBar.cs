/*
 * A public top toolbar container writes itself as a topToolBar element and reads its Name from the
 * id attribute before the base load. When its visibility changes outside initialization, it asks
 * the Ribbon to update its state. HasVisibleItems comes from the XRibbonTopToolBar element.
 */
namespace C1.Win.Ribbon
{
    using C1.Framework;
    using C1.Win.Ribbon.Localization;
    using System.ComponentModel;
    using System.Xml;

    public class RibbonTopToolBar : RibbonItemContainer
    {
        public RibbonTopToolBar()
        {
        }

        internal override void Create()
        {
            this.XRibbonElement = new XRibbonTopToolBar(this);
        }

        [C1Description("RibbonTopToolBar.Visible", "Gets or sets whether RibbonTopToolBar is visible."), C1Category("Behavior")]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Only a real change does anything. During initialization only the base value is
                // set, and the Ribbon is not updated.
                if (this.Visible != value)
                {
                    base.Visible = value;
                    if (!base.IsInitializing)
                    {
                        this.Ribbon.UpdateState(true, true);
                    }
                }
            }
        }

        internal override RibbonItemTypeCode iCodeType()
        {
            return RibbonItemTypeCode.TopToolBar;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            if (listType == ItemListType.Items)
            {
                return C1.Win.Ribbon.Localization.Strings.MiscStrings.TopToolBarItemsCE;
            }
            return null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            // A missing id attribute gives an empty Name. The name is set before the base loads
            // the rest.
            this.Name = XmlUtil.Read(node, "id", string.Empty);
            base.Load(node, rc);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("topToolBar");
            base.Save(writer);
            writer.WriteEndElement();
        }

        internal bool HasVisibleItems
        {
            get
            {
                // Casts the element created in Create, so it depends on Create having run.
                return ((XRibbonTopToolBar)this.XRibbonElement).HasVisibleItems;
            }
        }
    }
}
