/*
 * Holds a fixed copy of the items a FindAll search matched. The constructor copies the given list,
 * so later changes to that list or to the searched collection do not alter it. Indexing, Count,
 * CopyTo and enumeration all read that copy, and nothing can modify it.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    public class MatchedListItemCollection:ICollection,IEnumerable
    {
        /// <summary>
        /// An out-of-range index throws ArgumentOutOfRangeException from List&lt;T&gt;.
        /// </summary>
        public ListItem this[int index]
        {
            get
            {
                return this._listItems[index];
            }

        }

        internal List<ListItem> _listItems = new List<ListItem>();

        internal MatchedListItemCollection(List<ListItem> items)
        {
            this._listItems.AddRange(items);
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)this._listItems).CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return this._listItems.Count;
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
                return ((ICollection)this._listItems).SyncRoot;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable)this._listItems).GetEnumerator();
        }
    }
}
