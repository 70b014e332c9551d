/*
 * Stands for the integers 0 to count-1 without storing them. The ICollection mutators throw and
 * IsReadOnly is true; only the Count setter changes the size, and it raises one CollectionChanged
 * event for each added or removed index so that listeners can update item by item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.Implementation
{
    public sealed class SequenceCollection: ICollection<int>, INotifyCollectionChanged
    {
        public SequenceCollection(int count)
        {
            if (count < 0)
                throw new ArgumentException();
            _count = count;
        }

        #region IEnumirable<int> Implementation
        public IEnumerator<int> GetEnumerator()
        {
            // Range takes the count at this moment, so an enumerator keeps its length if Count
            // changes later.
            return Enumerable.Range(0, _count).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region ICollection<int> implementation
        public void Add(int item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(int item)
        {
            // Membership is a range check, so when the count is 0 nothing is contained.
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
            set
            {
                int prevCount = _count;
                _count = value;

                // Dropping to zero raises a single Reset instead of one Remove per index, and it
                // does so even if the count was already zero.
                if (value == 0)
                {
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    return;
                }

                if (value < prevCount)
                {
                    // Removes are raised from the highest index down, so the lower indexes still
                    // being reported stay unchanged; e.g. going from 5 to 3 raises Remove at 4 and
                    // then at 3. Items are passed as null.
                    for (int ix = prevCount - 1; ix >= value; --ix)
                    {
                        RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, null, ix));
                    }
                    return;
                }

                // Setting the same nonzero count raises nothing; e.g. going from 2 to 4 raises Add
                // at 2 and then at 3.
                if (value > prevCount)
                {
                    for (int ix = prevCount; ix < value; ++ix)
                    {
                        RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, null, ix));
                    }
                }
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region ItemsCollection Implementation
        /// <summary>
        /// Occurs when an item is added, removed, changed, moved, or the entire list is refreshed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            var eh = CollectionChanged;
            if (eh != null)
            {
                eh(this, args);
            }
        }

        #endregion
        
        int _count;
    }
}
