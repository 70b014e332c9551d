using System.ComponentModel;
using System.Xml;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{   
    /// <summary>
    /// Configurable toolbar to allow users to add and remove buttons during runtime.
    /// </summary>
    public class ConfigToolBarControl : RibbonElementBase
    {
        #region Constructor

        /// <overload>
        /// Initializes a new instance of the <see cref="RibbonConfigToolBar"/> class.
        /// </overload>
        public ConfigToolBarControl()
        {
        }

        #endregion

        internal override void CreateRibbonElement()
        {
            // The element is created per instance and takes this item as its owner, so it is built
            // here rather than shared.
            XRibbonElement = new ConfigToolBarElement(this);
        }

        #region Properties

        /// <summary>
        /// Gets or sets whether the ConfigToolBar is visible.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonConfigToolBar.Visible", "Gets or sets whether RibbonConfigToolBar is visible.")]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Only a real change reaches the ribbon, so assigning the current value causes no
                // relayout.
                if ( Visible != value )
                {
                    base.Visible = value;
                    // While updates are suppressed the ribbon is not asked to update; layout is left to
                    // whatever runs once they resume.
                    if (!IsUpdateSuppressed)
                        Ribbon.UpdateState(true, true);
                }
            }
        }

        #endregion

        #region Methods

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ConfigToolBar;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            // Only the quick access toolbar list gets a caption; every other list type returns
            // null.
            return listType == ItemListType.Items
                ? Strings.MiscStrings.ConfigToolBarItemsCE
                : null;
        }
        #endregion

        #region Serialization

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            // The id is read before the base load so the name is set when the base class reads the
            // rest of the node.
            Name = C1.Framework.XmlUtil.Read(node, "id", string.Empty);
            base.Load(node, rc);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            // The base class writes attributes and children inside this element, so the start and
            // end calls must bracket it.
            writer.WriteStartElement("configToolBar");
            base.Save(writer);
            writer.WriteEndElement();
        }
        #endregion
    }
}
