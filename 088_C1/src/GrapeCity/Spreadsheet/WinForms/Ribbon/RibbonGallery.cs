/*
 * Wraps a RibbonGallery2, created as an EmptyGalleryControl, and forwards layout and selection
 * properties to it. Commands follow the selection: each change moves the OnNativeClick
 * subscription from the previously selected item's Click to the new one, so clicking the selected
 * item runs the command. OnNativeClick passes on only when an item is selected and that item is
 * not InComponentTab. Subscribing to the public SelectedIndexChanged switches the native event
 * from OnNativeClick to a relay that re-raises with this gallery as sender, and removing the last
 * subscriber switches it back. State updates are bracketed by the bar's IsUpdatingState so resets
 * fire no command.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>Represents a gallery of RibbonGalleryItem instances.</summary>
    public class RibbonGallery : RibbonDropDownBase
    {
        private RibbonGalleryItemCollection _items;
        /// <summary>
        /// Built lazily by MenuItems, wrapping the native gallery's MenuItems.
        /// </summary>
        private RibbonItemCollection _menuItems;
        private EventHandler _selectedIndexChanged;
        /// <summary>
        /// Only changed through ExecuteCommandOnSelectedItem, whose setter attaches or detaches the
        /// click handler.
        /// </summary>
        private bool _executeCommandOnSelectedItem;
        /// <summary>
        /// Index whose item's Click currently carries OnNativeClick; -1 means no item is hooked.
        /// </summary>
        private int _selectedIndex;
        /// <summary>
        /// Backs UseOriginSizeAsKey; nothing in this class reads it otherwise.
        /// </summary>
        private bool _withoutCheckedItemExists;

        /// <summary>Occurs after SelectedIndex is changed.</summary>
        public event EventHandler SelectedIndexChanged
        {
            add
            {
                // Only the first subscriber swaps the native handlers; later subscribers are just
                // added to the delegate.
                if (this._selectedIndexChanged == null)
                {
                    this.NativeGallery.SelectedIndexChanged
                      -= new EventHandler(
                        OnNativeClick);
                    this.NativeGallery.SelectedIndexChanged
                      += new EventHandler(
                        RaiseSelectedIndexChanged);
                }
                this._selectedIndexChanged += value;
            }
            remove
            {
                this._selectedIndexChanged -= value;
                // Once the last subscriber is gone the relay is removed, so
                // RaiseSelectedIndexChanged never runs with a null delegate.
                if (this._selectedIndexChanged == null)
                {
                    this.NativeGallery.SelectedIndexChanged
                      -= new EventHandler(
                        RaiseSelectedIndexChanged);
                    this.NativeGallery.SelectedIndexChanged
                      += new EventHandler(
                        OnNativeClick);
                }
            }
        }

        /// <summary>
        /// The native gallery; NativeGallery and DropDownCore both return this same instance.
        /// </summary>
        private RibbonGallery2 GalleryComponent;

        internal override void OnBeforeExecute()
        {
            // When the flag is set, the selection is cleared before a command runs.
            // IsUpdatingState is raised around the reset so that OnGallerySelectedIndexChanged, if
            // reached, skips its deselection click.
            if (LegacyName)
            {
                RibbonBar ribbonBar = ((RibbonItem)this).OwnerBar;
                ribbonBar.IsUpdatingState = true;
                this.SelectedIndex = -1;
                ribbonBar.IsUpdatingState = false;
            }
        }

        /// <summary>Creates an instance of GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGallery.</summary>
        public RibbonGallery()
        {
            RibbonGallery2 c1Gallery
              = new EmptyGalleryControl();
            // Subscribed for the gallery's whole life; this handler moves the per-item click
            // subscription.
            c1Gallery.SelectedIndexChanged += new EventHandler(OnGallerySelectedIndexChanged);
            c1Gallery.Tag = this;
            this._selectedIndex = -1;
            this.NativeGallery = c1Gallery;
        }

        internal RibbonGallery(string name)
          : this()
        {
            this.Name = name;
        }

        internal bool LegacyName { get; set; }

        /// <summary>Gets and sets a value indicating whether clicking on gallery executes command of selected item.</summary>
        public bool ExecuteCommandOnSelectedItem
        {
            get
            {
                return this._executeCommandOnSelectedItem;
            }
            set
            {
                // Acts only on a real change, so setting true twice does not attach the handler
                // twice.
                if (this._executeCommandOnSelectedItem != value)
                {
                    this._executeCommandOnSelectedItem = value;
                    int selectedIndex = this.SelectedIndex;
                    // Only the item selected right now gets the handler; a later selection change
                    // does not move it.
                    if (selectedIndex != -1)
                    {
                        if (value)
                        {
                            this.Items[selectedIndex].OwnerBar.Click
                              += new EventHandler(
                                OnSelectedItemClick);
                        }
                        else
                        {
                            this.Items[selectedIndex].OwnerBar.Click
                              -= new EventHandler(
                                OnSelectedItemClick);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allow filering by groups
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool AllowGroupFiltering
        {
            get { return this.GalleryComponent.AllowGroupFiltering; }
            set { this.GalleryComponent.AllowGroupFiltering = value; }
        }

        private void OnSelectedItemClick(object sender, EventArgs e)
        {
            OnNativeClick(sender, e);
        }

        private void OnGallerySelectedIndexChanged(object sender, EventArgs e)
        {
            GalleryItemCollection galleryItems
              = this.NativeGallery.Items;
            // The Count check skips unhooking when the old index no longer exists, such as 5 after
            // the list shrank to 3 items.
            if (_selectedIndex != -1 && galleryItems.Count > _selectedIndex)
            {
                galleryItems[this._selectedIndex].Click
                  -= new EventHandler(OnNativeClick);
            }
            _selectedIndex = this.SelectedIndex;
            // A new selection only rewires the click and returns; the command waits for a click on
            // the item.
            if (_selectedIndex != -1)
            {
                galleryItems[this._selectedIndex].Click
                  += new EventHandler(OnNativeClick);
                return;
            }
            // Clearing the selection to -1 is treated as a click unless the bar is refreshing
            // state, which OnBeforeExecute relies on.
            if (!((RibbonItem)this).OwnerBar.IsUpdatingState)
            {
                OnNativeClick(sender, e);
            }
        }

        /// <summary>
        /// A command runs only when an item is selected and that item's InComponentTab is false.
        /// </summary>
        internal override void OnNativeClick(object sender, EventArgs e)
        {

            if (SelectedItem != null && SelectedItem.InComponentTab == false)
                base.OnNativeClick(sender, e);
        }

        private void RaiseSelectedIndexChanged(object sender, EventArgs e)
        {
            // Wired to the native event only while at least one subscriber exists, so the delegate
            // is non-null here.
            this._selectedIndexChanged(this, e);
        }

        /// <summary>
        /// Resolved in order: the gallery's own CommandParameter, then null with no selection, then
        /// the selected item's ResolvedParameter (its CommandParameter or TagData), and finally the
        /// item itself.
        /// </summary>
        internal override object ResolvedParameter
        {
            get
            {
                object commandParameter = this.CommandParameter;
                if (commandParameter != null)
                {
                    return commandParameter;
                }
                RibbonGalleryItem selectedItem = this.SelectedItem;
                if (selectedItem == null)
                {
                    return null;
                }
                commandParameter = ((RibbonItem)selectedItem).ResolvedParameter;
                if (commandParameter != null)
                {
                    return commandParameter;
                }
                return selectedItem;
            }
        }

        /// <summary>Gets and sets command name that is associated with this gallery.</summary>
        public override string CommandName
        {
            get
            {
                // The selected item's name wins when it is non-null; the setter writes only the
                // gallery's own, so setting "A" while an item named "B" is selected still reads
                // back "B".
                return this.SelectedItem?.CommandName ?? base.CommandName;
            }
            set
            {
                base.CommandName = value;
            }
        }

        internal bool UseOriginSizeAsKey
        {
            get
            {
                return this._withoutCheckedItemExists;
            }
            set
            {
                this._withoutCheckedItemExists = value;
            }
        }

        /// <summary>Gets the collection of <see cref="RibbonGalleryItem"/> which are contained in this <see cref="RibbonGallery"/>.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonGalleryItemCollection Items
        {
            get
            {
                RibbonGalleryItemCollection result;
                if ((result = this._items) == null)
                {
                    // Created once over the native Items and cached.
                    return this._items = new RibbonGalleryItemCollection(this.NativeGallery.Items);
                }
                return result;
            }
        }

        /// <summary>Gets the collection of <see cref="RibbonItem"/> which are contained as drop-down menu for this <see cref="RibbonGallery"/>.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection MenuItems
        {
            get
            {
                RibbonItemCollection result;
                if ((result = this._menuItems) == null)
                {
                    return this._menuItems = new RibbonItemCollection(this.NativeGallery.MenuItems);
                }
                return result;
            }
        }

        /// <summary>Gets and sets a value indicating size of an item.</summary>
        public Size ItemSize
        {
            get
            {
                return this.GalleryComponent.ItemSize;
            }
            set
            {
                this.GalleryComponent.ItemSize = value;
            }
        }


        /// <summary>Gets and sets a value indicating spacing between items.</summary>
        public Size ItemSpacing
        {
            get
            {
                return this.GalleryComponent.ItemSpacing;
            }
            set
            {
                this.GalleryComponent.ItemSpacing = value;
            }
        }

        /// <summary>Gets and sets the ItemsPanel of RibbonGallery.</summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonControlHost ItemsPanel
        {
            get
            {
                // Returns null when no panel is set; the panel's Tag must be a RibbonControlHost.
                return (RibbonControlHost)this.GalleryComponent.ItemsPanel?.Tag;
            }
            set
            {
                // The value must not be null, because its LegacyName is read before assigning.
                this.GalleryComponent.ItemsPanel = value.LegacyName;
            }
        }

        /// <summary>Gets and sets a value indicating whether gallery is in expanded form.</summary>
        [DefaultValue(true)]
        public bool Expanded
        {
            get
            {
                return this.GalleryComponent.Expanded;
            }
            set
            {
                this.GalleryComponent.Expanded = value;
            }
        }

        /// <summary>Gets and sets a value indicating whether GripHandle is visible in expanded form.</summary>
        [DefaultValue(true)]
        public bool GripHandleVisible
        {
            get
            {
                return this.GalleryComponent.GripHandleVisible;
            }
            set
            {
                this.GalleryComponent.GripHandleVisible = value;
            }
        }

        /// <summary>Gets and sets minimal number of visible items</summary>
        [DefaultValue(0)]
        public int MinVisibleItems
        {
            get
            {
                return GalleryComponent.MinVisibleItems;
            }
            set
            {
                GalleryComponent.MinVisibleItems = value;
            }
        }

        /// <summary>Gets and sets the zero-based index of the currently selected item in the gallery.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get
            {
                return this.GalleryComponent.SelectedIndex;
            }
            set
            {
                this.GalleryComponent.SelectedIndex = value;
            }
        }

        /// <summary>Gets and sets the currently selected group in the gallery.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedGroupName
        {
            get
            {
                return this.GalleryComponent.SelectedGroupName;
            }
            set
            {
                this.GalleryComponent.SelectedGroupName = value;
            }
        }

        /// <summary>Gets the currently selected item in the gallery.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonGalleryItem SelectedItem
        {
            get
            {
                // Each native item's Tag must hold its RibbonGalleryItem wrapper, as the
                // RibbonGalleryItem constructor sets it.
                GalleryItemModel selectedItem = this.GalleryComponent.SelectedItem;
                if (!(selectedItem == null))
                {
                    return (RibbonGalleryItem)selectedItem.Tag;
                }
                return null;
            }
        }

        /// <summary>Gets and sets the Text associated with this control.</summary>
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get
            {
                return this.NativeGallery.Text;
            }
            set
            {
                this.NativeGallery.Text = value;
            }
        }

        /// <summary>Gets and sets the KeyTip (access key) associated with the control.</summary>
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get
            {
                return this.NativeGallery.KeyTip;
            }
            set
            {
                this.NativeGallery.KeyTip = value;
            }
        }

        /// <summary>Gets and sets the number of items visible in the gallery.</summary>
        [DefaultValue(3)]
        public int VisibleItems
        {
            get
            {
                return this.GalleryComponent.VisibleItems;
            }
            set
            {
                this.GalleryComponent.VisibleItems = value;
            }
        }

        internal RibbonGallery2 NativeGallery
        {
            get
            {
                return this.GalleryComponent;
            }
            // Assigned only by the constructor.
            private set
            {
                this.GalleryComponent = value;
            }
        }

        /// <summary>
        /// Makes the base class's drop-down events, Items and icon use the same native gallery.
        /// </summary>
        internal override DropDownBase DropDownCore
        {
            get
            {
                return NativeGallery;
            }
        }
    }
}
