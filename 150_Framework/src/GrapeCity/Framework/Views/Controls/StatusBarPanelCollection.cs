/*
 * Keeps the ordered StatusBarPanel list of one StatusBar and routes every change through explicit
 * IList members so that hooks run around it. Inserts, replacements, removals and Clear set or
 * clear each panel's Owner. With an Owner bar present, they also add or remove element contents in
 * the bar's Children and re-lay out and repaint it. The typed members (indexer, AddPanel,
 * RemovePanel and the rest) go through List, this object viewed as IList, so they trigger the same
 * hooks.
 */
using System.Collections;
using System.Linq;

namespace GrapeCity.Framework.Views.Controls {
    class StatusBarPanelCollection : IList, ICollection, IEnumerable {
        /// <summary>
        /// Set by StatusBar.Panels when the collection is adopted; while it is null, hooks still
        /// set panel owners but leave the bar's children and layout alone.
        /// </summary>
        private StatusBar _owner = null;

        /// <summary>
        /// The backing store; only the explicit IList members modify it.
        /// </summary>
        private ArrayList _innerList = new ArrayList();

        public StatusBarPanelCollection() {
        }

        public virtual StatusBar Owner {
            get {
                return this._owner;
            }
            set {
                if (this._owner != value) {
                    this._owner = value;
                }
            }
        }

        protected ArrayList InnerList {
            get {
                return this._innerList;
            }
        }

        /// <summary>
        /// Returns this object as IList so that calls reach the explicit implementations and their
        /// hooks rather than the ArrayList directly.
        /// </summary>
        public IList List {
            get { return this; }
        }

        public StatusBarPanel this[int index] {
            // Validation admits only panels, so stored items always cast; an index outside the
            // list throws ArgumentOutOfRangeException.
            get { return this.List[index] as StatusBarPanel; }
            set { this.List[index] = value; }
        }

        public int Count {
            get { return this.List.Count; }
        }

        public int IndexOfPanel(StatusBarPanel obj) {
            return this.List.IndexOf(obj);
        }

        public int AddPanel(StatusBarPanel obj) {
            return this.List.Add(obj);
        }

        public void InsertPanel(int index, StatusBarPanel obj) {
            this.List.Insert(index, obj);
        }

        public void Clear() {
            this.List.Clear();
        }

        public bool ContainsPanel(StatusBarPanel obj) {
            return this.List.Contains(obj);
        }

        public void RemovePanel(StatusBarPanel obj) {
            this.List.Remove(obj);
        }

        public void RemovePanelAt(int index) {
            this.List.RemoveAt(index);
        }

        public void AddRange(ICollection items) {
            // Each item goes through List.Add and is validated and hooked; a non-panel item throws
            // partway and leaves the earlier items added, and adding the collection to itself is
            // ignored.
            if (items != this) {
                IEnumerator e = items.GetEnumerator();
                if (e != null) {
                    while (e.MoveNext()) {
                        this.List.Add(e.Current);
                    }
                }
            }
        }

        bool IList.IsFixedSize {
            get { return this._innerList.IsFixedSize; }
        }

        bool IList.IsReadOnly {
            get { return this._innerList.IsReadOnly; }
        }

        void IList.Clear() {
            this.OnClearing();
            this._innerList.Clear();
            this.OnCleared();
        }

        bool System.Collections.IList.Contains(object obj) {
            return this._innerList.Contains(obj);
        }

        int System.Collections.IList.IndexOf(object obj) {
            return this._innerList.IndexOf(obj);
        }

        void System.Collections.IList.Remove(object obj) {
            int index = this._innerList.IndexOf(obj);
            // Removing an item that is not present throws ArgumentException rather than being
            // ignored.
            if (index < 0)
                throw new System.ArgumentException();
            this.OnRemoving(index, obj);
            this._innerList.RemoveAt(index);
            this.OnRemoved(index, obj);
        }

        void System.Collections.IList.RemoveAt(int index) {
            object obj = this._innerList[index];
            this.OnRemoving(index, obj);
            this._innerList.RemoveAt(index);
            this.OnRemoved(index, obj);
        }

        void System.Collections.IList.Insert(int index, object value) {
            this.ValidateItemInsert(index, value);
            this._innerList.Insert(index, value);
            this.OnItemInserted(index, value);
        }

        int System.Collections.IList.Add(object value) {
            // Add is an insert at the current end, so it shares validation and the insert hook; it
            // returns the new item's index.
            int index = this._innerList.Count;
            this.ValidateItemInsert(index, value);
            this._innerList.Insert(index, value);
            this.OnItemInserted(index, value);
            return index;
        }

        object System.Collections.IList.this[int index] {
            get {
                if (index < 0 || index >= this._innerList.Count)
                    throw new System.ArgumentOutOfRangeException();
                return this._innerList[index];
            }
            set {
                if (index < 0 || index >= this._innerList.Count)
                    throw new System.ArgumentOutOfRangeException();
                // The old item is read before replacement so that OnItemSet receives both the old
                // and the new panel.
                object obj = this._innerList[index];
                this.ValidateItemSet(index, obj, value);
                this._innerList[index] = value;
                this.OnItemSet(index, obj, value);
            }
        }

        void System.Collections.ICollection.CopyTo(System.Array dest, int index) {
            this._innerList.CopyTo(dest, index);
        }

        int System.Collections.ICollection.Count {
            get { return this._innerList.Count; }
        }

        bool System.Collections.ICollection.IsSynchronized {
            get { return this._innerList.IsSynchronized; }
        }

        object System.Collections.ICollection.SyncRoot {
            get { return this._innerList.SyncRoot; }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this._innerList.GetEnumerator();
        }

        protected virtual void ValidateItemSet(int index, object oldValue, object newValue) {
            // Only StatusBarPanel instances are accepted; anything else, including null, throws
            // InvalidEnumArgumentException.
            if (!(newValue is StatusBarPanel))
                throw new System.ComponentModel.InvalidEnumArgumentException();
        }

        protected virtual void OnItemSet(int index, object oldValue, object newValue) {
            // The old panel is detached and the new one attached before the owner check, so
            // ownership holds even without a bar. Setting the same panel again stops there;
            // otherwise the old element content leaves the bar's Children, the new one joins them,
            // and the bar re-lays out.
            StatusBarPanel panel = oldValue as StatusBarPanel;
            {
                {
                    panel.Owner = null;
                }
            }
            panel = newValue as StatusBarPanel;
            {
                {
                    panel.Owner = this;
                }
            }
            if (this.Owner == null)
                return;
            if (oldValue == newValue) {
                return;
            }
            StatusBar statusBar = this.Owner;
            panel = oldValue as StatusBarPanel;

            if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
                statusBar.Children.Remove(panel.Content as GrapeCity.Framework.Views.IElement);
            panel = newValue as StatusBarPanel;
            if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
                statusBar.Children.Add(panel.Content as GrapeCity.Framework.Views.IElement);
            statusBar.PerformLayout();
            statusBar.Refresh();
        }

        protected virtual void ValidateItemInsert(int index, object value) {
            if (!(value is StatusBarPanel))
                throw new System.ComponentModel.InvalidEnumArgumentException();
        }

        protected virtual void OnItemInserted(int index, object value) {
            StatusBarPanel panel;
            // The panel is attached first; with a bar present, element content becomes a child and
            // the bar re-lays out so that the new panel gets a width.
            panel = value as StatusBarPanel;
            {
                {
                    panel.Owner = this;
                }
            }
            if (this.Owner == null)
                return;
            StatusBar statusBar = this.Owner;
            if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
                statusBar.Children.Add(panel.Content as GrapeCity.Framework.Views.IElement);
            statusBar.PerformLayout();
            statusBar.Refresh();
        }

        protected virtual void OnClearing() {
            // Runs while the panels are still listed so that their element children can be removed
            // and the panels detached; without a bar, panel Owners are left as they are.
            if (this.Owner == null)
                return;
            StatusBar statusBar = this.Owner;
            {
                StatusBarPanel panel;
                for (int i = 0; i < this._innerList.Count; i++) {
                    panel = this._innerList[i] as StatusBarPanel;
                    {
                        {
                            if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
                                statusBar.Children.Remove(panel.Content as GrapeCity.Framework.Views.IElement);
                            panel.Owner = null;
                        }
                    }
                }
            }
        }

        protected virtual void OnCleared() {
            if (this.Owner == null)
                return;
            StatusBar statusBar = this.Owner;
            // Re-lays out and repaints the bar once the list is empty.
            statusBar.PerformLayout();
            statusBar.Refresh();
        }

        protected virtual void OnRemoving(int index, object value) {
        }

        protected virtual void OnRemoved(int index, object value) {
            StatusBarPanel panel;
            // Runs after the ArrayList removal: the panel is detached and, with a bar present, its
            // element content leaves Children and the bar re-lays out, which shifts every later
            // panel left.
            panel = value as StatusBarPanel;
            {
                {
                    panel.Owner = null;
                }
            }
            if (this.Owner == null)
                return;
            StatusBar statusBar = this.Owner;
            if (panel.ContentStyle == StatusBarPanelContentStyle.ElementContent)
                statusBar.Children.Remove(panel.Content as GrapeCity.Framework.Views.IElement);
            statusBar.PerformLayout();
            statusBar.Refresh();
        }
    }
}
