/*
 * Holds the items of a ribbon gallery on top of the shared item-collection base. It adds typed
 * indexers, a text search, and add and remove by text. It also overrides UpdateState, which copies
 * the current selection into the shared gallery and repaints the control when needed, and
 * PerformLayout, which re-lays out the gallery view. The string indexer throws when a name is not
 * found, while IndexOf returns -1 and Remove by text then does nothing.
 */
using C1.Win.Ribbon.Localization;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace C1.Win.Ribbon
{
    [ListBindable(false)]
    [Editor("C1.Win.Ribbon.Design.RibbonGalleryItemCollectionEditor", typeof(UITypeEditor))]
    internal class RibbonGalleryItemCollection : RibbonItemCollectionBase
    {
        #region Constructor

        internal RibbonGalleryItemCollection(IRibbonItem owner, ItemListType list)
            : base(owner, list)
        {
        }

        #endregion

        #region Public methods

        public RibbonGalleryItem this[string name]
        {
            get
            {
                // Find also descends into nested RibbonItemContainer items. The as-cast turns a
                // match that is not a RibbonGalleryItem into null, which is then reported as not
                // found.
                RibbonGalleryItem item = Find(name) as RibbonGalleryItem;
                if (item == null)
                {
                    throw new ArgumentOutOfRangeException(string.Format(Strings.MiscStrings.GalleryItemNotFound, name));
                }
                return item;
            }
        }

        public RibbonGalleryItem this[int index]
        {
            get                { return (RibbonGalleryItem)InnerList[index]; }
            set                { List[index] = value; }
        }

        /// <summary>
        /// Matches on Text, not Name, using a case-sensitive == comparison, and returns the first
        /// matching index. Entries that are not RibbonGalleryItem are skipped. For example, two
        /// items with Text "A" at indexes 1 and 3 give 1.
        /// </summary>
        public int IndexOf(string text)
        {
            int indx = this.Count;
            for (int i = 0; i < indx; i++)
            {
                if (InnerList[i] is RibbonGalleryItem)
                {
                    RibbonGalleryItem item = InnerList[i] as RibbonGalleryItem;
                    if (item != null && item.Text == text)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public RibbonGalleryItem Add(string text)
        {
            var item = new RibbonGalleryItem(text);
            List.Add(item);
            return item;
        }

        public void Remove(string text)
        {
            int index = IndexOf(text);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// The owner is cast to RibbonGallery without a check, so this override assumes the
        /// collection always belongs to a gallery.
        /// </summary>
        internal override void UpdateState()
        {
            var control = Owner.RibbonControl;
            var gallery = (RibbonGallery)Owner;
            var xe = gallery.SharedGallery;
            bool needUpdate = false;
            if (control != null && xe != null)
            {
                var xi = gallery.XRibbonGallery.m_selectedItem;
                if (xi != null)
                {
                    // The selected position is taken from the gallery element's ItemElements list,
                    // not from this collection.
                    var el = gallery.XRibbonGallery.ItemElements;
                    xe.SelectedIndex = el.IndexOf(xi);
                }
                // One synchronized, visible copy is enough to require a redraw, so the loop stops
                // at the first one.
                foreach (XRibbonGallery ribbonGallery in xe.SyncElements)
                {
                    if (ribbonGallery.IsSynchronized && ribbonGallery.IsVisible)
                    {
                        needUpdate = true;
                        break;
                    }
                }
                if (needUpdate)
                {
                    control.Update(true);
                }
            }
        }

        internal override void PerformLayout()
        {
            // The base handling runs first, then the gallery's own visual element lays out its
            // items, but only when that element exists.
            base.PerformLayout();
            var item = Owner as RibbonGallery;
            if (item != null && item.XRibbonGallery != null)
                item.XRibbonGallery.PerformLayout();
        }

        #endregion

    }
}
