/*
 * Presents a read-only, live view of the ListItems in a ListItemCollection whose CheckState is
 * accepted by a CheckStateMask flag set. Nothing is cached. Count, the indexer, Contains and
 * IndexOf all rescan the inner list through CheckItemStateByMask, so the view follows check-state
 * changes and inner additions at once. Positions count matching items only, not inner-list
 * positions. Every mutating IList member throws InvalidOperationException, and enumeration goes
 * through CheckedItemEnumerator, which reads back through Count and the indexer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [ListBindable(false)]
    internal class CheckedItemCollection : IList, ICollection, IEnumerable
    {
        #region Fields

        /// <summary>
        /// The source list, never null after construction. It is also returned as SyncRoot, so
        /// locking either one locks the same object.
        /// </summary>
        private ListItemCollection _innerList;

        /// <summary>
        /// Flags that choose which check states count as members; the constructor always overwrites
        /// this initial value.
        /// </summary>
        private CheckStateMask _checkStateMask = CheckStateMask.Checked;
        #endregion

        /// <summary>
        /// A null inner list is rejected here so later scans can read it without checks. A mask
        /// that sets none of the Checked, Indeterminate or Unchecked flags gives a view that is
        /// always empty.
        /// </summary>
        internal CheckedItemCollection(ListItemCollection innerList, CheckStateMask checkStateMask)
        {
            if (innerList == null)
            {
                throw new ArgumentNullException("innerList");
            }
            this._innerList = innerList;
            this._checkStateMask = checkStateMask;
        }

        #region IList 成员

        /// <summary>
        /// Add, Clear, Insert, Remove, RemoveAt and the indexer setter all throw
        /// InvalidOperationException, since membership follows only from each item's check state.
        /// </summary>
        int IList.Add(object value)
        {
            throw new InvalidOperationException();
        }

        void IList.Clear()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// A candidate whose own CheckState fails the mask is rejected before any scan. The scan
        /// then compares by reference, so an equal but distinct ListItem is not found. Null throws,
        /// and a non-ListItem returns false.
        /// </summary>
        bool IList.Contains(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            ListItem listItem = value as ListItem;
            if (listItem == null)
            {
                return false;
            }

            bool checkState = this.CheckItemStateByMask(listItem.CheckState);
            if (!checkState)
            {
                return false;
            }


            for (int i = 0; i < this.InnerList.Count; i++)
            {
                listItem = this.InnerList[i];
                checkState = this.CheckItemStateByMask(listItem.CheckState);
                if (checkState && listItem == value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the position among matching items, not the inner-list index. Example: inner [A
        /// Checked, B Unchecked, C Checked] with mask Checked gives IndexOf(C) = 1, because B is
        /// skipped and not counted. Returns -1 for non-ListItems, non-matching items and items
        /// absent from the inner list; null throws.
        /// </summary>
        int IList.IndexOf(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            ListItem listItem = value as ListItem;
            if (listItem == null)
            {
                return -1;
            }
            bool checkState = this.CheckItemStateByMask(listItem.CheckState);
            if (!checkState)
            {
                return -1;
            }

            int count = 0;
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                listItem = this.InnerList[i];
                checkState = this.CheckItemStateByMask(listItem.CheckState);
                if (checkState)
                {
                    if (listItem == value)
                    {
                        return count;
                    }
                    count++;
                }
            }
            return -1;
        }

        void IList.Insert(int index, object value)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// IsFixedSize is false because the number of matches changes with check states, while
        /// IsReadOnly is true because every mutator throws.
        /// </summary>
        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return true; }
        }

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
                if (index < 0 || index > this.InnerList.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // Walks the inner list, counting matches until it reaches the index-th one. With
                // mask Checked over [A Checked, B Unchecked, C Checked], index 1 returns C. Index
                // 2 has no match, so the loop ends at the final throw.
                int count = 0;
                for (int i = 0; i < this.InnerList.Count; i++)
                {
                    ListItem listItem = this.InnerList[i];
                    bool checked_ = CheckItemStateByMask(listItem.CheckState);
                    if (checked_)
                    {
                        if (count == index)
                        {
                            return listItem;
                        }
                        count++;
                    }
                }
                throw new ArgumentOutOfRangeException();
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        #endregion

        #region ICollection 成员

        /// <summary>
        /// Snapshots the matching items into a ListItem buffer through the indexer, then Array.Copy
        /// does the typed copy. The target array must accept ListItem and have room for Count items
        /// from index. Each indexer call rescans the inner list from its start.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            int count = ((ICollection)this).Count;
            var buffer = new ListItem[count];
            for (int i = 0; i < count; i++)
            {
                buffer[i] = (ListItem)((IList)this)[i];
            }
            Array.Copy(buffer, 0, array, index, buffer.Length);
        }

        int ICollection.Count
        {
            get
            {
                // Recomputed on every access by a full scan, so the value reflects current check
                // states.
                int i = 0;
                for (int j = 0; j < _innerList.Count; j++)
                {
                    ListItem listItem = this.InnerList[j];
                    bool checked_ = this.CheckItemStateByMask(listItem.CheckState);
                    if (checked_)
                    {
                        i++;
                    }
                }
                return i;
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this.InnerList; }
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Public CheckedItemCollection Methods
        /// <summary>
        /// Each call returns a fresh CheckedItemEnumerator placed before the first match. It reads
        /// Count and the indexer on every step, so it sees changes made during iteration.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new CheckedItemEnumerator(this);
        }

        /// <summary>
        /// The typed Contains and IndexOf forward to the IList versions, sharing their null
        /// handling and reference comparison.
        /// </summary>
        public bool Contains(ListItem item)
        {
            return ((IList)this).Contains(item);
        }

        public int IndexOf(ListItem item)
        {
            return ((IList)this).IndexOf(item);
        }
        #endregion

        #region 根据_checkStateMask的值，判断状态是否符合
        /// <summary>
        /// Tests each of the three CheckState values against its own flag in the mask. Example: a
        /// mask of Checked | Indeterminate accepts Checked and Indeterminate items and rejects
        /// Unchecked ones.
        /// </summary>
        private bool CheckItemStateByMask(CheckState state)
        {
            if ((_checkStateMask & CheckStateMask.Checked) == CheckStateMask.Checked && state == CheckState.Checked)
            {
                return true;
            }

            if ((_checkStateMask & CheckStateMask.Indeterminate) == CheckStateMask.Indeterminate && state == CheckState.Indeterminate)
            {
                return true;
            }
            if ((_checkStateMask & CheckStateMask.Unchecked) == CheckStateMask.Unchecked && state == CheckState.Unchecked)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region  Public CheckedItemCollection Properties
        internal ListItemCollection InnerList
        {
            get
            {
                return this._innerList;
            }
        }

        /// <summary>
        /// Typed indexer over matched positions; an out-of-range index throws
        /// ArgumentOutOfRangeException from the IList indexer.
        /// </summary>
        public ListItem this[int index]
        {
            get
            {
                return (ListItem)((IList)this)[index];
            }
        }

        public int Count
        {
            get
            {
                return ((ICollection)this).Count;
            }
        }
        #endregion
    }
}
