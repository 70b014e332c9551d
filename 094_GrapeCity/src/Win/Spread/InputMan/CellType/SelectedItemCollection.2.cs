/*
 * Exposes a list of selected ListItems read-only through ICollection. It keeps a reference to the
 * given list rather than a copy, so later changes to that list are visible here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class SelectedItemCollection : ICollection, IEnumerable
    {
        private List<ListItem> _listItems;

        internal SelectedItemCollection(List<ListItem> items)
        {
            this._listItems = items;
        }

        public ListItem this[int index]
        {
            get
            {
                return _listItems[index];
            }
        }



        /// <summary>
        /// Uses List&lt;T&gt;.Contains, which compares with the item type's equality.
        /// </summary>
        public bool Contains(ListItem item)
        {
            return _listItems.Contains(item);
        }

        /// <summary>
        /// The array must be a ListItem[]; any other array type fails the cast with
        /// InvalidCastException.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            this._listItems.CopyTo((ListItem[])array, index);
        }

        public int Count
        {
            get
            {
                return _listItems.Count;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)_listItems).SyncRoot;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable)_listItems).GetEnumerator();
        }


    }
}
