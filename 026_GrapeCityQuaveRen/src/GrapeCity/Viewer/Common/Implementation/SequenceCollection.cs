/*
 * Stands for the integers 0 to Count-1 without storing them; enumeration and Contains are worked
 * out from the count alone. Setting Count raises CollectionChanged events that describe the change
 * as one reset or as per-index adds or removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GrapeCity.Viewer.Common.Implementation
{
    public sealed class SequenceCollection: ICollection<int>, INotifyCollectionChanged
    {
        private int _count;

        public SequenceCollection(int count)
        {
            // A negative count throws ArgumentException; zero is allowed and gives an empty
            // sequence.
            if (count < 0)
            {
                throw new ArgumentException();
            }
            _count = count;
        }

        public IEnumerator<int> GetEnumerator()
        {
            return Enumerable.Range(0, _count).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(int item)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(int item)
        {
            // Example: with count 5, Contains(4) is true and Contains(5) is false.
            return item >= 0 && item < _count;
        }

        public void CopyTo(int[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public bool Remove(int item)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                var oldCount = _count;
                // The new count is stored before any event is raised, so handlers already see the
                // final Count.
                _count = value;
                // Dropping to zero raises a single Reset rather than one Remove per item.
                if (value == 0)
                {
                    RaiseCollectionChanged(
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
                else if (value < oldCount)
                {
                    // Removes run from the highest index down. Example: going from 5 to 3 raises
                    // Remove at 4, then at 3. Events carry only the index, with null as the item.
                    for (var i = oldCount - 1; i >= value; i--)
                    {
                        RaiseCollectionChanged(
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, null, i));
                    }
                }
                else if (value > oldCount)
                {
                    // Example: going from 3 to 5 raises Add at 3, then at 4; setting the same
                    // value raises nothing.
                    for (var i = oldCount; i < value; i++)
                    {
                        RaiseCollectionChanged(
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, null, i));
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
            // The handler is copied to a local first, so it cannot turn null between the check and
            // the call.
            var eventHandler = CollectionChanged;
            if (eventHandler != null)
            {
                eventHandler(this, args);
            }
        }
    }
}
