/*
 * Wraps a GalleryItemModel whose Tag points back to this item, so the gallery and item collection
 * can map native items to wrappers. Click handlers attach straight to the model and receive it as
 * sender, while ShowContextMenu goes through one relay that replaces the sender with this wrapper.
 * OwnerGallery climbs from the model's Parent, through that gallery's Tag, to the RibbonGallery
 * wrapper. InComponentTab is read by RibbonGallery.OnNativeClick to block the command for this
 * item.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>Represents an item that is inserted into RibbonGallery.Items.</summary>
    public sealed class RibbonGalleryItem : RibbonIconItem
    {
        /// <summary>
        /// Holds outside subscribers; the model sees only the single relay OnNativeShowContextMenu.
        /// </summary>
        private MouseEventHandler _showContextMenu;
        /// <summary>
        /// When true, selecting this item in a gallery runs no command.
        /// </summary>
        private bool _inComponentTab;

        private GalleryItemModel _c1GalleryItem;

        /// <summary>Creates an instance of GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGalleryItem.</summary>
        public RibbonGalleryItem()
        {
            GalleryItemModel item = new GalleryItemModel();
            item.Tag = this;
            this._c1GalleryItem = item;
        }

        internal RibbonGalleryItem(string name)
          : this()
        {
            // The name goes on the model, so name lookups in the item collection find it.
            this._c1GalleryItem.Name = name;
        }

        internal bool InComponentTab
        {
            get
            {
                return this._inComponentTab;
            }
            set
            {
                this._inComponentTab = value;
            }
        }

        internal RibbonGallery OwnerGallery
        {
            get
            {
                // Null when the model has no parent; a parent that is not a RibbonGallery2 makes
                // the cast throw.
                return (RibbonGallery)((RibbonGallery2)this._c1GalleryItem.Parent)?.Tag;
            }
        }

        internal override object ResolvedParameter
        {
            get
            {
                // Falls back to TagData only when CommandParameter is null.
                return CommandParameter ?? ((RibbonItem)this).TagData;
            }
        }

        /// <summary>Occurs when ShowContextMenu message is sent to RibbonGallery.Items.</summary>
        public event MouseEventHandler ShowContextMenu
        {
            add
            {
                // The relay is attached for the first subscriber only, and removed again when the
                // last one leaves.
                if ((object)this._showContextMenu == null)
                {
                    this._c1GalleryItem.ShowContextMenu += new MouseEventHandler(OnNativeShowContextMenu);
                }
                this._showContextMenu += value;
            }
            remove
            {
                this._showContextMenu -= value;
                if ((object)this._showContextMenu == null)
                {
                    this._c1GalleryItem.ShowContextMenu
                        -= new MouseEventHandler(OnNativeShowContextMenu);
                }
            }
        }

        /// <summary>Occurs when RibbonGalleryItem is clicked.</summary>
        public event EventHandler Click
        {
            add
            {
                // Handlers receive the model as sender, not this wrapper, and removing one needs
                // the same delegate that was added.
                this._c1GalleryItem.Click += value;
            }
            remove
            {
                this._c1GalleryItem.Click -= value;
            }
        }

        private void OnNativeShowContextMenu(object sender, MouseEventArgs e)
        {
            // The null check covers a context-menu message raised while the relay is still
            // attached but no subscriber remains.
            this._showContextMenu?.Invoke(this, e);
        }

        /// <summary>Gets and sets group to which the item belongs.</summary>
        [DefaultValue("")]
        [Localizable(true)]
        public string GroupName
        {
            get
            {
                return this._c1GalleryItem.GroupName;
            }
            set
            {
                this._c1GalleryItem.GroupName = value;
            }
        }

        /// <summary>Gets and sets the Text associated with this control.</summary>
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get
            {
                return this._c1GalleryItem.Text;
            }
            set
            {
                this._c1GalleryItem.Text = value;
            }
        }

        /// <summary>Gets and sets a value indicating whether the item is selected.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get
            {
                return this._c1GalleryItem.Selected;
            }
            set
            {
                this._c1GalleryItem.Selected = value;
            }
        }

        /// <summary>Gets and sets the gallery item text and image arrangement.</summary>
        [DefaultValue(GalleryItemTextImageRelation.ImageAboveText)]
        public GalleryItemTextImageRelation GalleryItemTextImageRelation
        {
            get
            {
                return (GalleryItemTextImageRelation)this._c1GalleryItem.GalleryItemTextImageRelation;
            }
            set
            {
                this._c1GalleryItem.GalleryItemTextImageRelation = (C1.Win.Ribbon.GalleryItemTextImageRelation)value;
            }
        }

        /// <summary>
        /// RibbonGallery and RibbonGalleryItemCollection use this model to attach click handlers
        /// and to store items by index.
        /// </summary>
        internal GalleryItemModel OwnerBar
        {
            get
            {
                return this._c1GalleryItem;
            }
            private set
            {
                this._c1GalleryItem = value;
            }
        }

        /// <summary>
        /// Icon properties from RibbonIconItem act on the model.
        /// </summary>
        internal override C1.Win.Ribbon.ImageRibbonItem NativeIcon
        {
            get
            {
                return _c1GalleryItem;
            }
        }
    }
}
