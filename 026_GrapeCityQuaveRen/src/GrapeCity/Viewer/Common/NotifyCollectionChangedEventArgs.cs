/*
 * Carries the details of one collection change: the action, the items it affects, and where it
 * happened. Each item constructor stores one position as both the new and the old starting index,
 * while the action-only form leaves the item lists null and both indexes at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GrapeCity.Viewer.Common
{
    /// <summary> Provides <see cref="NotifyCollectionChangedEventArgs"/> similar to WPF one. </summary>
    public sealed class NotifyCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Replace form: the new and old items each become a one-element read-only list, both
        /// reported at the same index.
        /// </summary>
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object newItem, object oldItem, int index)
        {
            this.Action = action;
            this.NewStartingIndex = this.OldStartingIndex = index;
            this.OldItems = new List<object>() { oldItem }.AsReadOnly();
            this.NewItems = new List<object>() { newItem }.AsReadOnly();
        }

        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object changedItem, int index)
        {
            this.Action = action;
            this.NewStartingIndex = this.OldStartingIndex = index;
            var list = new List<object>() { changedItem }.AsReadOnly();
            // An Add reports the item only as new and a Remove only as old; other actions in both.
            if (action != NotifyCollectionChangedAction.Remove)
                this.NewItems = list;
            if (action != NotifyCollectionChangedAction.Add)
                this.OldItems = list;
        }

        /// <summary>
        /// Used for a Reset, where no single item or position applies.
        /// </summary>
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action)
        {
            this.Action = action;
        }

        public NotifyCollectionChangedAction Action { get; private set; }

        public int NewStartingIndex { get; private set; }

        public int OldStartingIndex { get; private set; }

        public IList NewItems { get; private set; }

        public IList OldItems { get; private set; }
    }
}
