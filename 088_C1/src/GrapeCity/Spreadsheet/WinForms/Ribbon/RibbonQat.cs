/*
 * Exposes the quick access toolbar as a public container over an inner RibbonQat2, which it tags
 * with itself and which it forwards visibility to. Its two item lists are wrapped lazily on first
 * access, and the same wrapper is returned afterward.
 */
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public sealed class RibbonQat : RibbonItemContainer
    {
        private RibbonQatItemCollection itemsValue;
        private RibbonQatItemCollection menuItemsValue;

        internal RibbonQat2 LegacyName { get; private set; }

        internal RibbonQat(RibbonQat2 gcQat)
        {
            gcQat.Tag = this;
            this.LegacyName = gcQat;
        }

        public override bool Visible
        {
            get { return LegacyName.Visible; }
            set { LegacyName.Visible = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonQatItemCollection Items
        {
            // The ?? assignment builds the wrapper only on the first read, so later reads share
            // one instance over LegacyName.Items.
            get { return itemsValue ?? (itemsValue = new RibbonQatItemCollection(LegacyName.Items)); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonQatItemCollection MenuItems
        {
            get { return menuItemsValue ?? (menuItemsValue = new RibbonQatItemCollection(LegacyName.MenuItems)); }
        }

        internal override RibbonElementBase ItemContainerCore
        {
            get { return (RibbonElementBase)(object)NativeItem; }
        }
    }
}
