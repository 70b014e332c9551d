using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>Represents the collection of RibbonGalleryItem instances.</summary>
    public sealed class RibbonGalleryItemCollection : IEnumerable<RibbonGalleryItem>
    {
        /// <summary>
        /// Holds no items of its own. Every member reads or writes the native collection and maps
        /// between wrappers and native items through Tag.
        /// </summary>
        private GalleryItemCollection galleryItemCollection;

        internal RibbonGalleryItemCollection(
          GalleryItemCollection galleryItemCollection)
        {
            this.galleryItemCollection = galleryItemCollection;
        }

        /// <summary>Gets the RibbonGalleryItem at the specified index.</summary>
        /// <param name="index">The index of the RibbonItem to get.</param>
        public RibbonGalleryItem this[int index]
        {
            get
            {
                // Each native item's Tag must be a RibbonGalleryItem, or the cast fails.
                return (RibbonGalleryItem)this.galleryItemCollection[index].Tag;
            }
            set
            {
                // value must be non-null. Its native item is what is stored.
                this.galleryItemCollection[index]
                  = value.OwnerBar;
            }
        }

        /// <summary>Gets the item with the specified name.</summary>
        /// <param name="name">Name by which the item is specified.</param>
        public RibbonGalleryItem this[string name]
        {
            get
            {
                return (RibbonGalleryItem)this.galleryItemCollection[name].Tag;
            }
        }

        /// <summary>Gets the number of elements contained in the GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGalleryItemCollection.</summary>
        public int Count
        {
            get
            {
                return galleryItemCollection.Count;
            }
        }


        /// <summary>Adds an item to the end of the GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGalleryItemCollection.</summary>
        /// <param name="item">The GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonItem to be added to the end of the GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGalleryItemCollection.</param>
        public void Add(
          RibbonItem item)
        {
            // Any RibbonItem is accepted, but only items whose native Tag is a RibbonGalleryItem
            // can be read back through the indexers and enumeration.
            this.galleryItemCollection.Add(item.NativeItem);
        }

        internal void InsertItem(
            int index, RibbonItem item)
        {
            this.galleryItemCollection.Insert(index, item.NativeItem);
        }


        /// <summary>Removes the first occurrence of a specific object from the GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGalleryItemCollection.</summary>
        /// <param name="item">The GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonItem to be removed from the GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGalleryItemCollection.</param>
        public void Remove(
          RibbonItem item)
        {
            this.galleryItemCollection.Remove(item.NativeItem);
        }


        /// <summary>Clears and disposes all items in the current GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGalleryItemCollection.</summary>
        public void ClearAndDisposeItems()
        {
            this.galleryItemCollection.ClearAndDisposeItems();
        }

        /// <summary>Returns an enumerator for the collection.</summary>
        /// <returns>An System.Collections.IEnumerator for the collection.</returns>
        private IEnumerator<RibbonGalleryItem> GetEnumerator()
        {
            // Deferred: the native collection is walked only as the caller enumerates, and each
            // Tag is cast to its wrapper.
            foreach (GalleryItemModel item in this.galleryItemCollection)
            {
                yield return (RibbonGalleryItem)item.Tag;
            }
        }

        /// <summary>
        /// Both interface forms route to the one private iterator.
        /// </summary>
        IEnumerator<RibbonGalleryItem> IEnumerable<RibbonGalleryItem>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
