using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents a collection of indexes of checked items in a <see cref="ListItemCollection" />.
    /// </summary>
    [ListBindable(false)]
    internal class CheckedIndexCollection : IList
    {
        /// <summary>
        /// Never null; the constructor rejects null.
        /// </summary>
        private ListItemCollection _innerList;
        private CheckStateMask _checkStateMask = CheckStateMask.Checked;
        /// <summary>
        /// Initializes a new instance of the <see cref="CheckedIndexCollection"/> class with a specified
        /// item list and check state mask.
        /// </summary>
        /// <param name="innerList">A <see cref="ListItemCollection"/> that holds the items of the collection. </param>
        /// <param name="checkStateMask">The check states whose items are included in the collection.</param>
        /// <exception cref="ArgumentNullException">The innerList parameter is null. </exception>
        internal CheckedIndexCollection(ListItemCollection innerList, CheckStateMask checkStateMask)
        {
            if (innerList == null)
                throw new ArgumentNullException("innerList");

            this._innerList = innerList;
            this._checkStateMask = checkStateMask;
        }

        #region IList implementation
        /// <summary>
        /// The view is derived from check states, so membership changes only by checking or
        /// unchecking entries, never through this list.
        /// </summary>
        int IList.Add(object value)
        {
            //no possible
            throw new InvalidOperationException();
        }

        void IList.Clear()
        {
            //no possible
            throw new InvalidOperationException();
        }

        bool IList.Contains(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // can only hold ints
            if (!(value is int))
                return false;
            int index = (int)value;

            // Any int is used as a position without a range check, so a negative or too-large
            // value throws from the item list instead of returning false.
            return CheckItemStateByMask(InnerList[index].CheckState);
        }

        int IList.IndexOf(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (!(value is int))
                return -1;

            int index = (int)value;
            if (index < 0 || index >= InnerList.Count)
                return -1;

            bool stateMatched = CheckItemStateByMask(InnerList[index].CheckState);
            if (!stateMatched)
                return -1;

            // Counts matching entries before the target, so the result is the target's position
            // within this view, e.g. with entries 1, 3 and 4 matching, IndexOf(4) returns 2.
            int checkIndex = 0;
            for (int i = 0; i < InnerList.Count; i++)
            {
                ListItem item = InnerList[i];
                stateMatched = CheckItemStateByMask(item.CheckState);
                if (!stateMatched)
                    continue;

                if (i == index)
                    return checkIndex;
                checkIndex++;
            }

            return -1;
        }

        void IList.Insert(int index, object value)
        {
            //no possible
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Reports not fixed size while all mutators throw; the size follows the check states of
        /// the underlying entries.
        /// </summary>
        bool IList.IsFixedSize { get { return false; } }

        bool IList.IsReadOnly { get { return true; } }

        void IList.Remove(object value)
        {
            throw new InvalidOperationException();
        }

        void IList.RemoveAt(int index)
        {
            throw new InvalidOperationException();
        }

        object IList.this[int index]
        {
            get
            {
                // The bound admits index == Count; such an index finds no match in the loop and
                // falls through to the exception below.
                if (index < 0 || index > InnerList.Count)
                    throw new ArgumentOutOfRangeException();

                // Linear scan on every access: the view stores no positions, so it always reflects
                // the current check states but costs O(n) per lookup.
                int checkedIdx = 0;
                for (int i = 0; i < InnerList.Count; i++)
                {
                    ListItem item = InnerList[i];
                    bool stateMatched = CheckItemStateByMask(item.CheckState);
                    if (!stateMatched)
                        continue;

                    if (checkedIdx == index)
                        return i;
                    checkedIdx++;
                }

                throw new ArgumentOutOfRangeException();
            }
            set
            {
                throw new InvalidOperationException();
            }
        }
        #endregion

        #region ICollection implementation
        /// <summary>
        /// Copies the entire <see cref="CheckedIndexCollection"/> to a compatible one-dimensional <see cref="Array"/>,
        /// starting at the specified index of the target array.
        /// </summary>
        /// <param name="array"><see cref="Array"/> destination to which the contents of this collection is to be copied </param>
        /// <param name="index"> A 32-bit integer that represents the index in the <see cref="Array"/> at which copying starts.</param>
        public void CopyTo(Array array, int index)
        {
            // Count and each indexer call rescan the list, so copying is O(n²); no bounds check is
            // made on the destination, so SetValue throws if the array is too short.
            int cnt = ((ICollection)this).Count;
            for (int i = 0; i < cnt; i++)
            {
                array.SetValue(((IList)this)[i], i + index);
            }
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="CheckedIndexCollection"/>.
        /// </summary>
        int ICollection.Count
        {
            get
            {
                int cnt = 0;
                for (int i = 0; i < this._innerList.Count; i++)
                {
                    ListItem item = InnerList[i];
                    bool stateMatched = CheckItemStateByMask(item.CheckState);
                    if (!stateMatched)
                        continue;
                    cnt++;
                }
                return cnt;
            }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        bool ICollection.IsSynchronized { get { return false; } }

        /// <summary>
        /// Gets the object to use to synchronize access to the <see cref="CheckedIndexCollection"/>.
        /// Always returns the underlying item list.
        /// </summary>
        object ICollection.SyncRoot { get { return InnerList; } }
        #endregion

        #region IEumerable implementation
        /// <summary>
        /// Every enumeration hands out the shared CheckedIndicesEnumerator, which walks positions
        /// in this view rather than list entries directly.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="CheckedIndexCollection"/>.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new CheckedIndicesEnumerator(this);
        }
        #endregion

        /// <summary>
        /// Determines whether the specified index is located in the collection.
        /// </summary>
        /// <param name="index"> The zero-based index of the listitem in the collection.</param>
        /// <returns>This method returns true if the specified index refers to
        /// a listitem that is currently checked; otherwise, false.</returns>
        public bool Contains(int index)
        {
            return ((IList)this).Contains(index);
        }

        /// <summary>
        /// Returns the index within the collection of the specified index.
        /// </summary>
        /// <param name="index">The index of the listitem to locate in the collection.</param>
        /// <returns>The zero-based index value of the item in the collection.
        /// if the index parameter is not currently a member of the collection the return -1</returns>
        public int IndexOf(int index)
        {
            return ((IList)this).IndexOf(index);
        }

        /// <summary>
        /// Each flag in the mask admits one check state; a mask with several flags selects entries
        /// in any of those states, and an empty mask selects none.
        /// </summary>
        private bool CheckItemStateByMask(CheckState state)
        {
            if ((this._checkStateMask & CheckStateMask.Checked) == CheckStateMask.Checked &&
                    state == CheckState.Checked)
                return true;

            if ((this._checkStateMask & CheckStateMask.Indeterminate) == CheckStateMask.Indeterminate &&
                    state == CheckState.Indeterminate)
                return true;

            if ((this._checkStateMask & CheckStateMask.Unchecked) == CheckStateMask.Unchecked &&
                    state == CheckState.Unchecked)
                return true;
            return false;
        }

        #region Properties
        //InnerList
        internal ListItemCollection InnerList { get { return _innerList; } }

        //Item
        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        public int this[int index] { get { return (int)((IList)this)[index]; } }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="CheckedIndexCollection"/>. 
        /// </summary>
        public int Count { get { return ((ICollection)this).Count; } }
        #endregion
    }
}
