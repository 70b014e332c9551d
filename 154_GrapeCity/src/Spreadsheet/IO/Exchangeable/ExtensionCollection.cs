using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.IO.Exchangeable
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a collection of extension objects.
    /// </summary>
    internal sealed class ExtensionCollection<T> : Collection<KeyValuePair<Guid, IExtension<T>>>, IExtensionCollection<T> where T : IExtensibleObject<T>
    {
        private T _owner;
        private Dictionary<Guid, IExtension<T>> _extensionObjects;


        /// <summary>
        /// Gets a value indicating whether the collection is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">owner of the collection</param>
        public ExtensionCollection(T owner)
        {
            _owner = owner;
            _extensionObjects = new Dictionary<Guid, IExtension<T>>();
        }

        /// <summary>
        /// Clear the collection.
        /// </summary>
        internal void Clear()
        {
            if (_extensionObjects != null)
                _extensionObjects.Clear();
            base.Clear();
        }

        #region IExtensionCollection<T> Members

        void IExtensionCollection<T>.Add(Guid guid, IExtension<T> item)
        {
            Add(guid, item);
        }
        #endregion

        /// <summary>
        /// Every insertion also goes into the key lookup and attaches the extension. A duplicate
        /// key throws from the dictionary after the item has already been added to the list.
        /// </summary>
        internal override void InsertAt(KeyValuePair<Guid, IExtension<T>> item, int index = -1)
        {
            base.InsertAt(item, index);
            this._extensionObjects.Add(item.Key, item.Value);
            item.Value.Attach(_owner);
        }

        /// <summary>
        /// Adds to the list, the key map, and then attaches. A duplicate GUID throws at the
        /// dictionary step, leaving the list entry in place.
        /// </summary>
        void Add(Guid guid, IExtension<T> item)
        {
            Add(new KeyValuePair<Guid, IExtension<T>>(guid, item));
            this._extensionObjects.Add(guid, item);
            item.Attach(_owner);
        }

        #region ICollection<IExtension<T>> Members

        /// <summary>
        /// Uses the extension's own Key as its GUID.
        /// </summary>
        void ICollection<IExtension<T>>.Add(IExtension<T> item)
        {
            Add(item.Key, item);
        }

        /// <summary>
        /// Matches by reference to the stored extension. The extension is detached before it is
        /// removed, and only the first occurrence is removed.
        /// </summary>
        bool ICollection<IExtension<T>>.Remove(IExtension<T> item)
        {
            int i = -1;
            int count = this.Count;
            for (int j = 0; j < count; j++)
            {
                if (this[j].Value == item)
                {
                    i = j;
                    break;
                }
            }
            if (i >= 0)
            {
                item.Detach(_owner);
                this._extensionObjects.Remove(item.Key);
                this.RemoveAt(i);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches for an extension objects with the type specific
        /// </summary>
        /// <typeparam name="E">extension object type</typeparam>
        public E Find<E>() where E : IExtension<T>
        {
            int count = Count;
            var items = RawItems;
            for (int i = 0; i != count; i++)
            {
                if (items[i].Value is E)
                {
                    return (E)items[i].Value;
                }
            }
            return default(E);
        }

        /// <summary>
        /// Searches for an extension objects with the type specificand container key.
        /// </summary>
        /// <typeparam name="E">extension object type</typeparam>
        /// <param name="key">container key</param>
        public E Find<E>(Guid key) where E : IExtension<T>
        {
            // Returns default when the key is absent or its extension is not of type E.
            IExtension<T> val;
            if (this._extensionObjects.TryGetValue(key, out val) && val is E)
            {
                E res = (E)val;

                return res;
            }
            return default(E);
        }

        /// <summary>
        /// Searches for all the extension objects with the type specific.
        /// </summary>
        /// <typeparam name="E">extension object type</typeparam>
        public ICollection<E> FindAll<E>() where E : IExtension<T>
        {
            List<E> res = new List<E>();
            int count = Count;
            var items = RawItems;
            for (int i = 0; i != count; i++)
            {
                if (items[i].Value is E)
                {
                    res.Add((E)items[i].Value);
                }
            }
            return res;
        }

        void ICollection<IExtension<T>>.Clear()
        {
            Clear();
        }

        /// <summary>
        /// Determines whether the extension collection contains a specific value.
        /// </summary>
        /// <param name="item">object to locate in the collection</param>
        public bool Contains(IExtension<T> item)
        {
            // Enumeration, Contains and CopyTo use the key map, not the ordered list, so their
            // order is the dictionary's order rather than the insertion order.
            return _extensionObjects.ContainsValue(item);
        }

        /// <summary>
        /// Copies the specified items to collection.
        /// </summary>
        /// <param name="array">the one-dimensional Array to copy to</param>
        /// <param name="arrayIndex">the zero-based index in the array at which copying begins</param>
        public void CopyTo(IExtension<T>[] array, int arrayIndex)
        {
            _extensionObjects.Values.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the extension collection.
        /// </summary>
        public IEnumerator<IExtension<T>> GetEnumerator()
        {
            return _extensionObjects.Values.GetEnumerator();
        }
        #endregion
    }
}
