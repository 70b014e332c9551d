using System.Collections.Specialized;
using System.Collections.ObjectModel;
using GrapeCity.Viewer.Common.Implementation;
using System.ComponentModel;

namespace GrapeCity.Viewer.Common
{
    /// <summary> Provides <see cref="ObservableCollection{T}"/> similar to WPF one. </summary>
    public class ObservableCollection<T> : Collection<T>, INotificationCollection<T>
    {
        /// <summary> Gets or sets the event handler for collection. </summary>
        protected NotifyCollectionChangedEventHandler CollectionChangedHandler;

        public ObservableCollection(System.Collections.Generic.IList<T> data) : base(data)
        {
        }

        public ObservableCollection() { }

        /// <summary>
        /// Add and remove go through virtual methods so a subclass can watch or change
        /// subscription.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { AddCollectionChanged(value); }
            remove { RemoveCollectionChanged(value); }
        }

        /// <summary> Occurs when a property value changes. </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected override void ClearItems()
        {
            base.ClearItems();
            // Reset carries no items or indexes, since the cleared items are already gone.
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void SetItem(int index, T item)
        {
            var oldItem = this[index];
            base.SetItem(index, item);
            // The replaced old value is read before the set so it can be reported in OldItems.
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, oldItem, index));
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        protected override void RemoveItem(int index)
        {
            // The item must be read before removal; afterwards the index points at its successor.
            // An out-of-range index yields default(T) here and base.RemoveItem then throws, so no
            // event is raised.
            var oldItem = Count > index ? this[index] : default(T);
            base.RemoveItem(index);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItem, index));
        }

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // Copying to a local stops a handler removed on another thread from leaving a null
            // delegate between the check and the call.
            var handler = CollectionChangedHandler;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Adds a <see cref="NotifyCollectionChangedEventHandler"/> to <see cref="CollectionChanged"/>.
        /// Implementors may override this method to observe operations on events.
        /// Implementors also may just override the <see cref="AddCollectionChanged(NotifyCollectionChangedEventHandler)"/>
        /// method to add any additional such as call to the base implementation.
        /// </summary>
        /// <param name="handler"> The handler to add. </param>
        protected virtual void AddCollectionChanged(NotifyCollectionChangedEventHandler handler)
        {
            CollectionChangedHandler += handler;
        }

        /// <summary>
        /// Removes a <see cref="NotifyCollectionChangedEventHandler"/> to <see cref="CollectionChanged"/>.
        /// Implementors may override this method to observe operations on events.
        /// Implementors also may just override the <see cref="RemoveCollectionChanged(NotifyCollectionChangedEventHandler)"/>
        /// method to add any additional such as call to the base implementation.
        /// </summary>
        /// <param name="handler"> The handler to remove. </param>
        protected virtual void RemoveCollectionChanged(NotifyCollectionChangedEventHandler handler)
        {
            CollectionChangedHandler -= handler;
        }
    }
}
