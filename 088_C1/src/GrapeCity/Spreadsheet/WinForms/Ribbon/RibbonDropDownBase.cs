using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// Base for wrappers around a toolkit drop-down. Derived types supply DropDownCore, which must be
    /// non-null before DroppedDown, the events, Items or the icon are used.
    /// </summary>
    public abstract class RibbonDropDownBase : RibbonIconItem
    {
        private RibbonItemCollection _items;
        private EventHandler _dropDown;
        private EventHandler _dropDownClosed;

        internal abstract DropDownBase DropDownCore { get; }

        public RibbonDropDownBase()
        {
        }

        /// <summary>Gets and sets a value indicating whether the drop down is open.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown
        {
            get
            {
                return this.DropDownCore.DroppedDown;
            }
            set
            {
                this.DropDownCore.DroppedDown = value;
            }
        }

        /// <summary>Occurs before RibbonBar's drop down is opened.</summary>
        public event EventHandler DropDown
        {
            add
            {
                // The native event is hooked only when the first subscriber arrives. The native
                // control therefore holds no handler while nobody listens.
                if (this._dropDown == null)
                {
                    this.DropDownCore.DropDown
                        += new EventHandler(OnNativeDropDown);
                }
                this._dropDown += value;
            }
            remove
            {
                this._dropDown -= value;
                // Removing the last handler leaves the delegate null. That is the signal to unhook
                // the native event.
                if (this._dropDown == null)
                {
                    this.DropDownCore.DropDown
                        -= new EventHandler(OnNativeDropDown);
                }
            }
        }
        /// <summary>Occurs when RibbonBar's drop down is closed.</summary>
        public event EventHandler DropDownClosed
        {
            add
            {
                if (this._dropDownClosed == null)
                {
                    this.DropDownCore.DropDownClosed
                        += new EventHandler(OnNativeDropDownClosed);
                }
                this._dropDownClosed += value;
            }
            remove
            {
                this._dropDownClosed -= value;
                if (this._dropDownClosed == null)
                {
                    this.DropDownCore.DropDownClosed
                        -= new EventHandler(OnNativeDropDownClosed);
                }
            }
        }
        /// <summary>
        /// Hooked only while _dropDown is non-null, so no null check is needed. The event is
        /// re-raised with this wrapper as sender.
        /// </summary>
        private void OnNativeDropDown(object sender, EventArgs e)
        {
            this._dropDown(this, e);
        }

        private void OnNativeDropDownClosed(object sender, EventArgs e)
        {
            this._dropDownClosed(this, e);
        }

        /// <summary>Gets available items.</summary>
        [DesignerSerializationVisibility(
          DesignerSerializationVisibility.Content)]
        public RibbonItemCollection Items
        {
            get
            {
                RibbonItemCollection result;
                // Built on first access and then reused, so every call returns the same collection
                // instance.
                if ((result = this._items) == null)
                {
                    return this._items = new RibbonItemCollection(
                      this.DropDownCore.Items);
                }
                return result;
            }
        }

        /// <summary>
        /// Sealed, so the icon always comes from DropDownCore.
        /// </summary>
        internal sealed override C1.Win.Ribbon.ImageRibbonItem NativeIcon
        {
            get
            {
                return DropDownCore;
            }
        }
    }
}
