using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The columns of a list. Adding a column gives it the owning list; every change of the
    /// collection raises CollectionChanging before and CollectionChanged after it (as
    /// ListItemCollection does), and a change inside a column is raised as a change of the
    /// collection with the column's changed part as DirtyParts.
    /// </summary>
    public class ListColumnCollection : INotifyObject, IEnumerable<ListColumn>, IEnumerable
    {
        private readonly List<ListColumn> _columns = new List<ListColumn>();
        private ListData _owner;
        private ObjectChangedEventHandler _objectChanged;

        internal event ListCollectionChangeEventHandler CollectionChanged;

        internal event ListCollectionChangeEventHandler CollectionChanging;

        internal ListData Owner
        {
            get { return _owner; }
            set
            {
                _owner = value;
                foreach (ListColumn column in _columns)
                {
                    column.ListData = value;
                }
            }
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        public ListColumn this[int index]
        {
            get { return _columns[index]; }
        }

        public int IndexOf(ListColumn column)
        {
            return _columns.IndexOf(column);
        }

        public void Add(ListColumn column)
        {
            Insert(_columns.Count, column);
        }

        /// <summary>Adds a column headed by the text (ListPatterns adds its sample columns so).</summary>
        public void Add(string headerText)
        {
            ListColumn column = new ListColumn();
            column.Header.Text = headerText;
            Add(column);
        }

        public void AddRange(ListColumn[] columns)
        {
            if (columns == null)
            {
                throw new ArgumentNullException("columns");
            }
            int index = _columns.Count;
            OnCollectionChanging(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index, columns.Length));
            foreach (ListColumn column in columns)
            {
                Attach(column);
                _columns.Add(column);
            }
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index, columns.Length));
        }

        public void Insert(int index, ListColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }
            OnCollectionChanging(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index));
            Attach(column);
            _columns.Insert(index, column);
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index));
        }

        public void Remove(ListColumn column)
        {
            int index = _columns.IndexOf(column);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        public void RemoveAt(int index)
        {
            ListColumn column = _columns[index];
            OnCollectionChanging(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove, index));
            Detach(column);
            _columns.RemoveAt(index);
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove, index));
        }

        public void Clear()
        {
            int count = _columns.Count;
            OnCollectionChanging(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Clear, 0, count));
            foreach (ListColumn column in _columns)
            {
                Detach(column);
            }
            _columns.Clear();
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Clear, 0, count));
        }

        /// <summary>Lets the columns go when the list is disposed: each is detached from the list and from this collection.</summary>
        internal void Dispose()
        {
            foreach (ListColumn column in _columns)
            {
                Detach(column);
            }
            _columns.Clear();
        }

        public IEnumerator<ListColumn> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        private void Attach(ListColumn column)
        {
            column.ListData = _owner;
            ((INotifyObject)column).ObjectChanged += Column_ObjectChanged;
        }

        private void Detach(ListColumn column)
        {
            ((INotifyObject)column).ObjectChanged -= Column_ObjectChanged;
            column.ListData = null;
        }

        private void Column_ObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            OnObjectChanged(e);
        }

        private void OnCollectionChanging(ListCollectionChangeEventArgs e)
        {
            CollectionChanging?.Invoke(this, e);
        }

        private void OnCollectionChanged(ListCollectionChangeEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
            OnObjectChanged(new ObjectChangedEventArgs(this, true));
        }

        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            add { _objectChanged += value; }
            remove { _objectChanged -= value; }
        }

        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            _objectChanged?.Invoke(this, e);
        }
    }
}
