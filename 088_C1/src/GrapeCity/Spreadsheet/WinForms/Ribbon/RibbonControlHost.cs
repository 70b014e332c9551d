using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>Represents a wrapper to a Control, which can be added to a RibbonItemCollection.</summary>
    public sealed class RibbonControlHost : RibbonItem
    {
        private RibbonControlHost2 _c1RibbonControlHost;

        /// <summary>Creates an instance of GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonControlHost.</summary>
        /// <param name="control">Instance of Control to be put in Ribbon.</param>
        public RibbonControlHost(Control control)
        {
            RibbonControlHost2 item = new RibbonControlHost2(control);
            // Tag lets the native host be mapped back to this wrapper. RibbonGallery.ItemsPanel
            // depends on it.
            item.Tag = this;
            this._c1RibbonControlHost = item;
        }

        /// <summary>Gets underlying Control instance.</summary>
        public Control Control
        {
            get
            {
                return this._c1RibbonControlHost.Control;
            }
        }

        /// <summary>Gets and sets height of item in pixels.</summary>
        [DefaultValue(-1)]
        public int Height
        {
            get
            {
                return this._c1RibbonControlHost.Height;
            }
            set
            {
                this._c1RibbonControlHost.Height = value;
            }
        }

        /// <summary>Gets and sets width of item in pixels.</summary>
        [DefaultValue(-1)]
        public int Width
        {
            get
            {
                return this._c1RibbonControlHost.Width;
            }
            set
            {
                this._c1RibbonControlHost.Width = value;
            }
        }

        /// <summary>
        /// What RibbonGallery.ItemsPanel hands to the gallery when a panel is assigned.
        /// </summary>
        internal RibbonControlHost2 LegacyName
        {
            get
            {
                return this._c1RibbonControlHost;
            }
            private set
            {
                this._c1RibbonControlHost = value;
            }
        }

        /// <summary>
        /// What item collections add when this wrapper is put into them.
        /// </summary>
        internal override RibbonItem2 NativeItem
        {
            get
            {
                return _c1RibbonControlHost;
            }
        }
    }
}
