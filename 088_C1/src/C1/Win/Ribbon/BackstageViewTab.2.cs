/*
 * A drop-down ribbon item whose single child list, Items, accepts only RibbonPanel items. The
 * constructor validates a license. CreateXRibbonElement binds the tab to a JBackstageViewTab
 * display element. Design-time clearing first recurses into each child and then disposes the tab's
 * own items. The deserialization interface forwards only item notifications, which are raised as
 * the ItemDeserialized event; the other notifications are ignored.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

using C1.Util.Compatibility;
using C1.Win.Ribbon.Design;
using C1.Win.Ribbon.Localization;
using C1.Win.Ribbon.Localization.Strings;

using C1XmlNode = System.Xml.XmlNode;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Associate a C1RibbonTab with a C1ApplicationMenu to provide a tab whose draw-down is the C1ApplicationMenu.
    /// </summary>
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(C1Ribbon), "C1BackstageViewTab.png")]
    [C1Description("C1BackstageViewTab")]
    public class BackstageViewTab : RibbonDropDownBase, ISupportDeserialization
    {
        /// <summary>
        /// Initializes a new instance of the BackstageViewTab class.
        /// </summary>
        public BackstageViewTab()
        {
            Designer.License.LicenseManager.Validate(typeof(BackstageViewTab), this);
        }

        internal override void CreateXRibbonElement()
        {
            // The display element is built around this tab, so the element and the tab refer to
            // each other from the start.
            this.XRibbonElement = new JBackstageViewTab(this);
        }
        /// <summary>
        /// Only forwards to the base, so the tab adds no second list, unlike C1BackstageView, which
        /// also creates LeftBottomPaneItems.
        /// </summary>
        internal override void InitItems()
        {
            base.InitItems();
        }
        internal override void ClearItems()
        {
            base.ClearItems();
        }
        /// <summary>
        /// Clears all collections on the design surface.
        /// </summary>
        /// <param name="cd">IRibbonClientDesigner object for this purpose.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
            // Children are cleared first, so their nested collections are emptied while each child
            // is still in the Items list.
            foreach (RibbonItem item in this.Items)
            {
                item.ClearCollectionsOnDesignSurface(cd);
            }
            // The disposal is wrapped in Changing and Changed calls for the Items property, so the
            // designer is told about the change before and after it happens.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(this).Find("Items", false);
            cd.Changing(this, pd);
            this.Items.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);
        }
        internal override RibbonItemTypeCode GetTypeCode()
        {
            return RibbonItemTypeCode.BackstageViewTab;
        }
        /// <summary>
        /// Gets the collection of items.
        /// </summary>
        /// <param name="listType">List type.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            // Only the Items list exists here; any other list type returns null.
            if (listType == ItemListType.Items)
            {
                return this.Items;
            }
            return null;
        }
        internal override System.Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    // The collection editor offers only RibbonPanel, which matches what
                    // IsValidItem accepts.
                    return new Type[] { typeof(RibbonPanel) };
                default:
                    break;
            }
            return null;
        }
        internal override bool IsValidItem(IRibbonItem item, ItemListType itemListType)
        {
            RibbonItemTypeCode t = item.TypeCode;
            // For example, a Panel added to Items returns true. A Button added to Items, or a
            // Panel added to ExtraItems, returns false.
            if ((itemListType == ItemListType.Items) && (t == RibbonItemTypeCode.Panel))
            {
                return true;
            }
            return false;
        }
        internal override string GetEditorCaption(ItemListType listType)
        {
            // The same caption is returned for every list type, because the tab has only one list.
            return MiscStrings.ActLeftCE;
        }
        internal override string GetCaptionText()
        {
            return this.Text;
        }
        #region Implementation of ISupportDeserialization
        private void DoRaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs interfaceItem)
        {
        }
        /// <summary>
        /// Control-host, group, tab and tab-group notifications go to empty handlers. Only item
        /// notifications produce an event.
        /// </summary>
        void ISupportDeserialization.RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs interfaceItem)
        {
            DoRaiseControlHostFromXml(interfaceItem);
        }
        private void DoRaiseItemDeserialized(ItemDeserializedEventArgs e)
        {
            OnItemDeserialized(e);
        }
        /// <summary>
        /// Goes through the private helper to OnItemDeserialized, so subscribers see this tab as
        /// the sender.
        /// </summary>
        void ISupportDeserialization.RaiseItemDeserialized(ItemDeserializedEventArgs e)
        {
            DoRaiseItemDeserialized(e);
        }
        private void DoRaiseGroupDeserialized(GroupDeserializedEventArgs e)
        {
        }
        void ISupportDeserialization.RaiseGroupDeserialized(GroupDeserializedEventArgs e)
        {
            DoRaiseGroupDeserialized(e);
        }
        private void DoRaiseTabDeserialized(TabDeserializedEventArgs e)
        {
        }
        void ISupportDeserialization.RaiseTabDeserialized(TabDeserializedEventArgs e)
        {
            DoRaiseTabDeserialized(e);
        }
        private void DoRaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
        {
        }
        void ISupportDeserialization.RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
        {
            DoRaiseTabGroupDeserialized(e);
        }
        #endregion
        #region Events

        /// <summary>
        /// Occurs when a RibbonItem is loaded from XML.
        /// </summary>
        [C1Category("Serialization")]
        [C1Description("C1Ribbon.ItemDeserialized")]
        public event EventHandler<ItemDeserializedEventArgs> ItemDeserialized;
        /// <summary>
        /// Raises the ItemDeserialized event.
        /// </summary>
        /// <param name="e">An <see cref="ItemDeserializedEventArgs"/> that contains the event data.</param>
        protected void OnItemDeserialized(ItemDeserializedEventArgs e)
        {
            // With no subscribers the event field is null, and raising the event does nothing.
            if (ItemDeserialized != null)
            {
                ItemDeserialized(this, e);
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets the collection of items.
        /// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new RibbonItemCollection Items
        {
            get
            {
                // Hidden from the property grid, the editor and designer serialization. The getter
                // returns the base collection itself.
                return base.Items;
            }
        }
        #endregion Properties
    }
}
