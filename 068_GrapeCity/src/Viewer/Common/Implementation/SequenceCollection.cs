/*
 * Represents the integers 0 to Count−1 without storing them, as a read-only collection. Setting
 * Count is its only change, and it raises collection-changed notifications describing the
 * difference so bound views can add or remove items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.UI;

namespace GrapeCity.Viewer.Common.Implementation
{
    /// <summary>
    /// Class to use as a source for rendering sequence. 
    /// It implements extended interface INotifyCollectionChanged to notify about elements count changing.
    /// </summary>
    public sealed class SequenceCollection : ICollection<int>, INotifyCollectionChanged
    {
        private int _count;

        /// <summary>
        /// A negative count throws; zero gives an empty sequence.
        /// </summary>
        public SequenceCollection(int count)
        {
            if (count < 0)
                throw new ArgumentException();
            _count = count;
        }

        public IEnumerator<int> GetEnumerator()
        {
            return Enumerable.Range(0, _count).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Add, Clear, CopyTo and Remove all throw, since items exist only through Count.
        /// </summary>
        public void Add(int item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Membership is a range check: with Count 5, Contains(4) is true and Contains(5) is false.
        /// </summary>
        public bool Contains(int item)
        {
            return item >= 0 && item < _count;
        }

        public void CopyTo(int[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public bool Remove(int item)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get { return _count; }
            // Zero raises one Reset, even if the count was already zero. Shrinking raises one
            // Remove per dropped index from the highest down; for example, 5 to 3 raises Remove
            // for 4, then 3. Growing raises one Add per new index upward; 3 to 5 raises Add for 3,
            // then 4. An equal nonzero value raises nothing. _count is updated first, so handlers
            // see the new count.
            set
            {
                int prev = _count;
                _count = value;
                if (value == 0)
                {
                    this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    return;
                }
                if (value < prev)
                {
                    for (int i = prev - 1; i >= value; i--)
                    {
                        this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, null, i));
                    }
                    return;
                }
                if (value > prev)
                {
                    for (int i = prev; i < value; i++)
                    {
                        this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, null, i));
                    }
                }
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // Copying the delegate first keeps an unsubscribe between the check and the call from
            // leaving it null.
            var handler = CollectionChanged;
            if (handler != null)
                handler(this, args);
        }
    }
}
