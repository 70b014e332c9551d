/*
 * Keeps the ordered list of panels for one StatusBar and ties each panel to that bar. Every public
 * method goes through the explicit IList implementation. There, OnInsert and OnSet reject anything
 * that is not a StatusBarPanel, and the matching Complete hooks set each panel's Owner, add or
 * remove element content in the bar's Children, and relayout and repaint the bar. The collection's
 * own Owner is set by the StatusBar.Panels setter; with no bar, only panel ownership is updated.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win;
using Design = GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal class StatusBarPanelCollection : IList, ICollection, IEnumerable
    {
        #region Fields
        private StatusBar _owner;
        private ArrayList _innerList = new ArrayList();
        #endregion

        public StatusBarPanelCollection()
        {
        }

        #region Properiets
        /// <summary>
        /// Set by StatusBar.Panels when this collection is attached or replaced.
        /// </summary>
        public virtual StatusBar Owner
        {
            get { return _owner; }
            set
            {
                if (this._owner != value)
                {
                    this._owner = value;
                }
            }
        }

        protected ArrayList InnerList
        {
            get { return _innerList; }
        }
        #endregion

        #region IList members and related
        /// <summary>
        /// Returns this collection as IList, so calls through it reach the explicit members below
        /// and their hooks rather than the inner ArrayList directly.
        /// </summary>
        public IList List { get { return this; } }

        public StatusBarPanel this[int index]
        {
            get { return this.List[index] as StatusBarPanel; }
            set { this.List[index] = value; }
        }

        public int Count
        {
            get { return ((ICollection)List).Count; }
        }

        public int IndexOf(StatusBarPanel value)
        {
            return this.List.IndexOf(value);
        }

        /// <summary>
        /// Returns the index the panel was placed at, which equals the count before the call.
        /// </summary>
        public int Add(StatusBarPanel value)
        {
            int result = this.List.Add(value);
            return result;
        }

        public void Insert(int index, StatusBarPanel value)
        {
            this.List.Insert(index, value);
        }

        public void Clear()
        {
            this.List.Clear();
        }

        public bool Contains(StatusBarPanel value)
        {
            return this.List.Contains(value);
        }

        public void Remove(StatusBarPanel value)
        {
            this.List.Remove(value);
        }

        public void RemoveAt(int index)
        {
            this.List.RemoveAt(index);
        }

        /// <summary>
        /// Adding a collection to itself is ignored. Each item goes through List.Add, so a
        /// non-panel item throws, and the items added before it stay in the collection.
        /// </summary>
        public void AddRange(ICollection collection)
        {
            if (collection != this)
            {
                IEnumerator ie = collection.GetEnumerator();
                if (ie != null)
                {
                    while (ie.MoveNext())
                        this.List.Add(ie.Current);
                }
            }
        }

        #region System.Collections.IList Members

        bool IList.IsFixedSize
        {
            get { return _innerList.IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return _innerList.IsReadOnly; }
        }

        /// <summary>
        /// OnClear must run while the panels are still in the list, because it walks the inner list
        /// to release element content and owners.
        /// </summary>
        void IList.Clear()
        {
            this.OnClear();
            _innerList.Clear();
            this.OnClearComplete();
        }

        bool IList.Contains(object value)
        {
            return _innerList.Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return _innerList.IndexOf(value);
        }

        /// <summary>
        /// Removing a panel that is not in the list throws ArgumentException.
        /// </summary>
        void IList.Remove(object value)
        {
            int index = _innerList.IndexOf(value);
            if (index < 0)
                throw new ArgumentException();
            this.OnRemove(index, value);
            _innerList.RemoveAt(index);
            this.OnRemoveComplete(index, value);
        }

        /// <summary>
        /// The value is read first so that both hooks receive the panel being removed.
        /// </summary>
        void IList.RemoveAt(int index)
        {
            object value = _innerList[index];
            this.OnRemove(index, value);
            _innerList.RemoveAt(index);
            this.OnRemoveComplete(index, value);
        }

        void IList.Insert(int index, object value)
        {
            this.OnInsert(index, value);
            _innerList.Insert(index, value);
            this.OnInsertComplete(index, value);
        }

        /// <summary>
        /// Done as an insert at the end, so Add and Insert share the same hooks.
        /// </summary>
        int IList.Add(object value)
        {
            int index = _innerList.Count;
            this.OnInsert(index, value);
            _innerList.Insert(index, value);
            this.OnInsertComplete(index, value);
            return index;
        }

        object IList.this[int index]
        {
            get
            {
                // Bad indices raise ArgumentOutOfRangeException here, before any hook runs.
                if (index < 0 || index >= _innerList.Count)
                    throw new ArgumentOutOfRangeException();
                return _innerList[index];
            }
            set
            {
                if (index < 0 || index >= _innerList.Count)
                    throw new ArgumentOutOfRangeException();
                // The old panel is kept so OnSetComplete can release its ownership and element
                // content.
                object currentValue = _innerList[index];
                this.OnSet(index, currentValue, value);
                _innerList[index] = value;
                this.OnSetComplete(index, currentValue, value);
            }
        }
        #endregion

        #region System.Collections.ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            _innerList.CopyTo(array, index);
        }

        int ICollection.Count
        {
            get { return _innerList.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return _innerList.IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return _innerList.SyncRoot; }
        }
        #endregion

        #region System.Collections.IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }
        #endregion

        #region Strongly typed events
        /// <summary>
        /// Throws InvalidEnumArgumentException for any value that is not a panel, null included,
        /// before the list changes.
        /// </summary>
        protected virtual void OnSet(int index, object oldValue, object newValue)
        {
            if (!(newValue is StatusBarPanel))
                throw new InvalidEnumArgumentException();
        }

        /// <summary>
        /// Ownership moves from the old panel to the new one even when there is no bar. Putting the
        /// same panel back leaves the bar's Children and layout untouched.
        /// </summary>
        protected virtual void OnSetComplete(int index, object oldValue, object newValue)
        {
            (oldValue as StatusBarPanel).Owner = null;
            (newValue as StatusBarPanel).Owner = this;

            if (this.Owner == null || this.Owner == null)
                return;
            if (oldValue == newValue)
                return;
            StatusBar ctrl = Owner;

            if ((oldValue as StatusBarPanel).ContentStyle == StatusBarPanelContentStyle.ElementContent)
                ctrl.Children.Remove((oldValue as StatusBarPanel).Content as IElement);
            if ((newValue as StatusBarPanel).ContentStyle == StatusBarPanelContentStyle.ElementContent)
                ctrl.Children.Add((newValue as StatusBarPanel).Content as IElement);

            ctrl.PerformLayout();
            ctrl.Refresh();
        }

        protected virtual void OnInsert(int index, object value)
        {
            if (!(value is StatusBarPanel))
                throw new InvalidEnumArgumentException();
        }

        /// <summary>
        /// Runs after the panel is in the list, so the relayout already counts the new panel.
        /// </summary>
        protected virtual void OnInsertComplete(int index, object value)
        {
            (value as StatusBarPanel).Owner = this;

            if (this.Owner == null || this.Owner == null)
                return;

            StatusBar ctrl = Owner;

            if ((value as StatusBarPanel).ContentStyle == StatusBarPanelContentStyle.ElementContent)
                ctrl.Children.Add((value as StatusBarPanel).Content as IElement);

            ctrl.PerformLayout();
            ctrl.Refresh();
        }

        /// <summary>
        /// Releases the element content and ownership of every panel still in the list.
        /// </summary>
        protected virtual void OnClear()
        {
            if (this.Owner == null || this.Owner == null)
                return;

            StatusBar ctrl = Owner;

            foreach (StatusBarPanel o in _innerList)
            {
                if (o.ContentStyle == StatusBarPanelContentStyle.ElementContent)
                    ctrl.Children.Remove(o.Content as IElement);
                o.Owner = null;
            }
        }

        protected virtual void OnClearComplete()
        {
            if (this.Owner == null || this.Owner == null)
                return;

            StatusBar ctrl = Owner;
            ctrl.PerformLayout();
            ctrl.Refresh();
        }

        protected virtual void OnRemove(int index, object value)
        {
        }

        /// <summary>
        /// Runs after the list has shrunk, so the relayout counts only the remaining panels.
        /// </summary>
        protected virtual void OnRemoveComplete(int index, object value)
        {
            (value as StatusBarPanel).Owner = null;

            if (this.Owner == null || this.Owner == null)
                return;

            StatusBar ctrl = Owner;

            if ((value as StatusBarPanel).ContentStyle == StatusBarPanelContentStyle.ElementContent)
                ctrl.Children.Remove((value as StatusBarPanel).Content as IElement);

            ctrl.PerformLayout();
            ctrl.Refresh();
        }
        #endregion
        #endregion
    }
}
