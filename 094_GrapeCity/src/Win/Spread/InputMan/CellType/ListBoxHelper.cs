/*
 * Wraps a snapshot of matched list items in a read-only collection that supports indexing and
 * foreach, and supplies four comparers for ordering list items. The ascending and descending
 * comparers compare the string form of the sub-item value at one column index. When those keys are
 * equal, they fall back to each item's OriginalIndex. A third comparer passes the raw column
 * values to a caller-supplied IComparer. The fourth orders by OriginalIndex alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Gets a read-only collection of ListItem elements that match the search string properties
    /// </summary>
    public class MatchedListItemCollectionInfo : ICollection
    {
        /// <summary>	
        /// gets the element at the specified index
        /// </summary>
        public ListItemInfo this[int index]
        {
            get { return _listItems[index]; 
            }
        }

        /// <summary>
        /// The constructor copies the item references from the passed list, so later adds or
        /// removes on that list do not show here.
        /// </summary>
        internal List<ListItemInfo> _listItems = new List<ListItemInfo>();

        internal MatchedListItemCollectionInfo(List<ListItemInfo> items)
        {
            _listItems.AddRange(items);
        }

        #region ICollection Members

        /// <summary>
        /// Copy Array to ListItem array
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            ((ICollection)_listItems).CopyTo(array, index);
        }

        /// <summary>
        /// gets the total number of items in the collection
        /// </summary>
        public int Count
        {
            get { return _listItems.Count;}
        }

        /// <summary>
        /// Always reports unsynchronized; callers that share the collection across threads must
        /// lock on SyncRoot, which is the inner list's root.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get { 
                return false; 
            }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)this._listItems).SyncRoot; 
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns a GetEnumerator() method that allows iteration in a foreach loop
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _listItems.GetEnumerator();
        }

        #endregion
    }

    internal class AscendingComparerInfo : IComparer<ListItemInfo>
    {
        /// <summary>
        /// A value of -1 means no column is chosen, and Compare then treats every pair as equal.
        /// </summary>
        private int _comparerIndex = -1;

        public AscendingComparerInfo(int comparerIndex)
        {
            _comparerIndex = comparerIndex;
        }

        public int Compare(ListItemInfo x, ListItemInfo y)
        {
            if (_comparerIndex < 0)
                return 0;

            int compareResult = 0;

            object valueX = null;
            object valueY = null;
            // Checking the count turns a column index past an item's sub-items into a null value
            // instead of an index exception.
            if (y.SubItems.Count > _comparerIndex)
            {
                valueY = y.SubItems[_comparerIndex].Value;
            }
            
            if (x.SubItems.Count > _comparerIndex)
            {
                valueX = x.SubItems[_comparerIndex].Value;
            }

            if (valueX != null && valueY != null)
            {
                // Values compare as text, so numbers sort by characters, for example "10" before
                // "9".
                compareResult = valueX.ToString().CompareTo(valueY.ToString());
            }
            else if (valueX != null && valueY == null)
            {
                // An item with a value ranks above one without, so valueless items come first in
                // ascending order.
                compareResult = 1;
            }
            else if (valueY != null && valueX == null)
            {
                compareResult = -1;
            }

            if (compareResult != 0)
                return compareResult;

            // Tie-break example: both keys "b", OriginalIndex 3 and 5, gives -1, so the earlier
            // item stays first and equal keys keep their relative order even under List.Sort,
            // which is not stable.
            if (x.OriginalIndex < y.OriginalIndex)
                return -1;
            else if (x.OriginalIndex > y.OriginalIndex)
                return 1;

            return 0;
        }
    }

    internal class DescendingComparerInfo : IComparer<ListItemInfo>
    {
        private int _comparerIndex = -1;

        public DescendingComparerInfo(int comparerIndex)
        {
            _comparerIndex = comparerIndex;
        }

        public int Compare(ListItemInfo x, ListItemInfo y)
        {
            if (_comparerIndex < 0)
                return 0;

            int compareResult = 0;

            object valueX = null;
            object valueY = null;
            if (y.SubItems.Count > _comparerIndex)
            {
                valueY = y.SubItems[_comparerIndex].Value;
            }
            if (x.SubItems.Count > _comparerIndex)
            {
                valueX = x.SubItems[_comparerIndex].Value;
            }

            if (valueX != null && valueY != null)
            {
                // Negating the string comparison reverses the order, and the null cases below are
                // flipped too, so valueless items come last. The OriginalIndex tie-break stays
                // ascending, so equal keys still keep their original relative order.
                compareResult = -valueX.ToString().CompareTo(valueY.ToString());
            }
            else if (valueX != null && valueY == null)
            {
                compareResult = -1;
            }
            else if (valueY != null && valueX == null)
            {
                compareResult = 1;
            }

            if (compareResult != 0)
                return compareResult;

            if (x.OriginalIndex < y.OriginalIndex)
                return -1;
            else if (x.OriginalIndex > y.OriginalIndex)
                return 1;

            return 0;
        }

    }

    internal class SortComparerInfo : IComparer<ListItemInfo>
    {
        private IComparer _comparer;
        private int _comparerIndex = -1;

        public SortComparerInfo(int comparerIndex, IComparer comparer)
        {
            _comparerIndex = comparerIndex;
            _comparer = comparer;
        }

        public int Compare(ListItemInfo x, ListItemInfo y)
        {
            // Without a column or a comparer, every pair counts as equal.
            if (_comparerIndex < 0 || _comparer == null)
                return 0;

            object valueX = null;
            object valueY = null;
            if (x.SubItems.Count > _comparerIndex)
            {
                valueX = x.SubItems[_comparerIndex].Value;
            }
            if (y.SubItems.Count > _comparerIndex)
            {
                valueY = y.SubItems[_comparerIndex].Value;
            }
            // Missing values reach the comparer as null, and there is no OriginalIndex tie-break,
            // so items with equal values may be reordered by an unstable sort.
            return _comparer.Compare(valueX, valueY);

        }

    }

    internal class RestoreComparerInfo : IComparer<ListItemInfo>
    {
        public int Compare(ListItemInfo x, ListItemInfo y)
        {
            // Ignores sub-item values and orders by OriginalIndex only.
            return x.OriginalIndex.CompareTo(y.OriginalIndex);
        }
    }


}
