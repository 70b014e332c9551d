using System;
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.Win
{
    /// <summary>
    /// An ordered collection of items that each have a unique string key, reachable by position and
    /// by key. The keyed collections of the input controls and the calendar derive from it.
    /// </summary>
    [Serializable]
    public abstract class BaseKeyCollection : ICollection, IDisposable
    {
        private readonly ArrayList _keys = new ArrayList();
        private readonly ArrayList _items = new ArrayList();

        [NonSerialized]
        private CollectionChangeEventHandler _collectionChanged;

        /// <summary>Raised after items are added or removed through this class.</summary>
        public event CollectionChangeEventHandler CollectionChanged
        {
            add { _collectionChanged += value; }
            remove { _collectionChanged -= value; }
        }

        /// <summary>The items in order.</summary>
        protected IList ItemList
        {
            get { return _items; }
        }

        /// <summary>The keys in the items' order.</summary>
        [Browsable(false)]
        public string[] Keys
        {
            get { return (string[])_keys.ToArray(typeof(string)); }
        }

        [Browsable(false)]
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>The item at the position; setting replaces it and keeps its key.</summary>
        public object this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        /// <summary>The item with the key, or null; setting replaces the item of a known key and adds a new key at the end.</summary>
        public object this[string key]
        {
            get
            {
                int index = IndexOf(key);
                return index < 0 ? null : _items[index];
            }
            set
            {
                int index = IndexOf(key);
                if (index < 0)
                    Add(key, value);
                else
                    _items[index] = value;
            }
        }

        /// <summary>The key of the item at the position.</summary>
        public string GetKey(int index)
        {
            return (string)_keys[index];
        }

        public bool ContainsKey(string key)
        {
            return IndexOf(key) >= 0;
        }

        /// <summary>The position of the key, or -1.</summary>
        public int IndexOf(string key)
        {
            return _keys.IndexOf(key);
        }

        /// <summary>Adds the item at the end; a key that is already there is refused.</summary>
        public virtual int Add(string key, object item)
        {
            CheckNewKey(key);
            _keys.Add(key);
            return _items.Add(item);
        }

        public virtual void AddRange(string[] keys, object[] items)
        {
            if (keys == null)
                throw new ArgumentNullException(nameof(keys));
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            if (keys.Length != items.Length)
                throw new ArgumentException("The keys and the items differ in number.");
            for (int i = 0; i < keys.Length; i++)
                Add(keys[i], items[i]);
        }

        public virtual void Insert(int index, string key, object item)
        {
            CheckNewKey(key);
            _keys.Insert(index, key);
            _items.Insert(index, item);
        }

        /// <summary>Removes the item with the key; an unknown key changes nothing.</summary>
        public virtual void Remove(string key)
        {
            int index = IndexOf(key);
            if (index >= 0)
                RemoveAt(index);
        }

        public virtual void RemoveAt(int index)
        {
            _keys.RemoveAt(index);
            _items.RemoveAt(index);
        }

        public virtual void Clear()
        {
            _keys.Clear();
            _items.Clear();
        }

        public virtual void Dispose()
        {
            Clear();
        }

        protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
        {
            _collectionChanged?.Invoke(this, e);
        }

        public void CopyTo(Array array, int index)
        {
            _items.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return _items.SyncRoot; }
        }

        private void CheckNewKey(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (_keys.Contains(key))
                throw new ArgumentException("An item with the key '" + key + "' is already in the collection.", nameof(key));
        }
    }
}
