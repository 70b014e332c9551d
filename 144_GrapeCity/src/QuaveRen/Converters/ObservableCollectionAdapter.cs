/*
 * Wraps the viewer library's own observable collection behind the standard .NET collection and
 * change-notification interfaces so that WPF bindings can track it. Every collection operation
 * goes straight to the wrapped collection, which holds all of the state. Change events from the
 * wrapped collection are translated into System.Collections.Specialized arguments and raised
 * again. Property-change subscriptions are attached directly to the wrapped collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Converters
{
    using INotifyCollectionChanged = System.Collections.Specialized.INotifyCollectionChanged;
    public class ObservableCollectionAdapter<T> : ICollection<T>, INotifyPropertyChanged, INotifyCollectionChanged
    {
        private readonly GrapeCity.Viewer.Common.ObservableCollection<T> _collection;

        public ObservableCollectionAdapter(GrapeCity.Viewer.Common.ObservableCollection<T> collection)
        {
            _collection = collection;
            // With this subscription, a change made through the adapter or directly on the wrapped
            // collection reaches CollectionChanged listeners.
            _collection.CollectionChanged += OnWrappedCollectionChanged;
        }

        #region Events and Wrappers

        private void OnWrappedCollectionChanged(object sender, GrapeCity.Viewer.Common.NotifyCollectionChangedEventArgs grapeCityArguments)
        {
            // Nothing is translated when nobody listens.
            if (CollectionChanged == null) return;
            System.Collections.Specialized.NotifyCollectionChangedEventArgs msArgs;
            switch (grapeCityArguments.Action)
            {
                case GrapeCity.Viewer.Common.NotifyCollectionChangedAction.Add:
                    // Add keeps the wrapped event's new items and starting index, so a bound list
                    // can insert only those rows.
                    msArgs = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add,
                        grapeCityArguments.NewItems, grapeCityArguments.NewStartingIndex);
                    break;
                case GrapeCity.Viewer.Common.NotifyCollectionChangedAction.Reset:
                    msArgs = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset);
                    break;
                // Only Add is translated item by item. Any other action is passed on as a Reset
                // so bound views reload the whole collection.
                default:
                    msArgs = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset);
                    break;
            }

            // The sender received from the wrapped collection is passed on unchanged, so listeners
            // see that sender and not this adapter.
            CollectionChanged(sender, msArgs);
        }

        /// <summary>
        /// Handlers are added to and removed from the wrapped collection's PropertyChanged, so they
        /// get that collection's notifications with its own sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _collection.PropertyChanged += value; }
            remove { _collection.PropertyChanged -= value; }
        }

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        public IEnumerator<T> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T item)
        {
            _collection.Add(item);
        }

        public void Clear()
        {
            _collection.Clear();
        }

        public bool Contains(T item)
        {
            return _collection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _collection.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            return _collection.Remove(item);
        }

        public int Count => _collection.Count;

        /// <summary>
        /// Writes are always allowed, and Add, Clear and Remove all change the wrapped collection.
        /// </summary>
        public bool IsReadOnly => false;
    }
}
