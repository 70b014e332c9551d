using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The cell type's serializable list columns (the mirror of ListColumnCollection). While
    /// locked (the cell type remaps bound columns) the collection refuses changes. Every change
    /// raises CollectionChanged; a column's sort order or comparer change raises
    /// FieldPropertyChanged.
    /// </summary>
    [Serializable]
    public class ListColumnCollectionInfo : IList, ISerializable, IDeserializationCallback
    {
        internal delegate void FieldPropertyChangeEventHandler(object sender, PropertyChangedEventArgs e);

        private List<ListColumnInfo> _columns = new List<ListColumnInfo>();

        internal bool IsLocked;

        /// <summary>The columns read back, added once the whole object graph is read (OnDeserialization).</summary>
        [NonSerialized]
        private ListColumnInfo[] _loadedColumns;

        [NonSerialized]
        private ListCollectionChangeEventHandler _collectionChanged;

        internal event ListCollectionChangeEventHandler CollectionChanged
        {
            add { _collectionChanged += value; }
            remove { _collectionChanged -= value; }
        }

        internal event FieldPropertyChangeEventHandler FieldPropertyChanged;

        public ListColumnCollectionInfo()
        {
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        public ListColumnInfo this[int index]
        {
            get { return _columns[index]; }
        }

        public int IndexOf(ListColumnInfo column)
        {
            return _columns.IndexOf(column);
        }

        public bool Contains(ListColumnInfo column)
        {
            return _columns.Contains(column);
        }

        public void Add(ListColumnInfo column)
        {
            Insert(_columns.Count, column);
        }

        public void AddRange(ListColumnInfo[] columns)
        {
            if (columns == null)
            {
                throw new ArgumentNullException("columns");
            }
            CheckLocked("ListColumnCollection.AddProcessLocked");
            int index = _columns.Count;
            foreach (ListColumnInfo column in columns)
            {
                Attach(column);
                _columns.Add(column);
            }
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index, columns.Length));
        }

        public void Insert(int index, ListColumnInfo column)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }
            CheckLocked("ListColumnCollection.AddProcessLocked");
            Attach(column);
            _columns.Insert(index, column);
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index));
        }

        public void Remove(ListColumnInfo column)
        {
            int index = _columns.IndexOf(column);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        public void RemoveAt(int index)
        {
            CheckLocked("ListColumnCollection.RemoveProcess");
            _columns[index].ColumnCollection = null;
            _columns.RemoveAt(index);
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove, index));
        }

        public void Clear()
        {
            CheckLocked("ListColumnCollection.RemoveProcess");
            int count = _columns.Count;
            foreach (ListColumnInfo column in _columns)
            {
                column.ColumnCollection = null;
            }
            _columns.Clear();
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Clear, 0, count));
        }

        public ListColumnInfo[] ToArray()
        {
            return _columns.ToArray();
        }

        public IEnumerator GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        /// <summary>Drops the CollectionChanged handlers (the cell type re-attaches its own after assigning a collection).</summary>
        internal void ResetCollectionChangedEventList()
        {
            _collectionChanged = null;
        }

        internal void OnFieldPropertyChanged(ListColumnInfo column, PropertyChangedEventArgs e)
        {
            FieldPropertyChanged?.Invoke(column, e);
        }

        internal ListColumnCollectionInfo Clone()
        {
            ListColumnCollectionInfo clone = new ListColumnCollectionInfo();
            foreach (ListColumnInfo column in _columns)
            {
                ListColumnInfo copy = column.Clone();
                copy.ColumnCollection = clone;
                clone._columns.Add(copy);
            }
            clone.IsLocked = IsLocked;
            return clone;
        }

        /// <summary>Replaces the editing control's columns with columns made from these.</summary>
        internal void InitializeEditingControl(ListColumnCollection columns)
        {
            columns.Clear();
            ListColumn[] newColumns = new ListColumn[_columns.Count];
            for (int i = 0; i < newColumns.Length; i++)
            {
                newColumns[i] = new ListColumn();
                _columns[i].InitializeEditingControl(newColumns[i]);
            }
            columns.AddRange(newColumns);
        }

        private void Attach(ListColumnInfo column)
        {
            column.ColumnCollection = this;
        }

        private void CheckLocked(string message)
        {
            if (IsLocked)
            {
                throw new InvalidOperationException(SR.GetString(message));
            }
        }

        private void OnCollectionChanged(ListCollectionChangeEventArgs e)
        {
            _collectionChanged?.Invoke(this, e);
        }

        #region IList

        object IList.this[int index]
        {
            get { return _columns[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            Add((ListColumnInfo)value);
            return _columns.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return Contains(value as ListColumnInfo);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf(value as ListColumnInfo);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (ListColumnInfo)value);
        }

        void IList.Remove(object value)
        {
            Remove(value as ListColumnInfo);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_columns).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion

        protected ListColumnCollectionInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("ListColumnCollectionInfo_saveVersion");
            IsLocked = info.GetBoolean("IsLocked");
            _loadedColumns = (ListColumnInfo[])info.GetValue("_columns", typeof(ListColumnInfo[]));
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_loadedColumns != null)
            {
                foreach (ListColumnInfo column in _loadedColumns)
                {
                    Attach(column);
                    _columns.Add(column);
                }
                _loadedColumns = null;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ListColumnCollectionInfo_saveVersion", 1);
            info.AddValue("IsLocked", IsLocked);
            info.AddValue("_columns", _columns.ToArray());
        }
    }
}
