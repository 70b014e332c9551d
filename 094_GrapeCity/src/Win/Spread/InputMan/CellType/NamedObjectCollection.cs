using System;
using System.Collections;
using System.Collections.Generic;



namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents a <b>NamedObject</b> object list.
    /// </summary>
    [Serializable]
    public class NamedObjectCollection<T> : CollectionBase<T> where T : INamedObject
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NamedObjectCollection{T}"/> class.
        /// </summary>
        public NamedObjectCollection()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedObjectCollection{T}"/> class.
        /// </summary>
        /// <param name="values">The <see cref="NamedObjectCollection{T}"/> object.</param>
        public NamedObjectCollection(NamedObjectCollection<T> values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedObjectCollection{T}"/> class.
        /// </summary>
        /// <param name="values">The initial values array.</param>
        public NamedObjectCollection(T[] values)
            : base(values)
        {
        }
        #endregion
        #region Public
        /// <summary>
        /// Gets or sets the <typeparamref name="T"/> at the specified index.
        /// </summary>
        /// <param name="name">The <typeparamref name="T"/> name.</param>
        /// <returns>The <typeparamref name="T"/> object.</returns>
        public virtual T this[string name]
        {
            get
            {
                // A null or empty name yields default(T) rather than throwing.
                if (string.IsNullOrEmpty(name)) return default(T);
                // Names need not be unique; only the first match is returned.
                return ContainsKey(name) ? FindFirst(name) : default(T);
            }
            set
            {
                // An unknown, null or empty name gives -1 here, so assignment then hits the
                // integer indexer with -1.
                int index = IndexOfKey(name);
                this[index] = value;
            }
        }

        /// <summary>
        /// Find the specified name list.
        /// </summary>
        /// <param name="name">The specified name.</param>
        /// <returns>The find object array.</returns>
        public T[] Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // Unlike the indexer, Find rejects null and empty names with an exception.
                throw new ArgumentNullException("name");
            }
            List<T> list = new List<T>();
            for (int i = 0; i < Count; i++)
            {
                // Comparison is ordinal and case-sensitive; every match is collected, in
                // collection order.
                if (this[i].Name == name) list.Add(this[i]);
            }
            // Returns an empty array when no name matches.
            return list.ToArray();
        }

        /// <summary>
        /// Gets the index for the specified key.
        /// </summary>
        /// <param name="name">The object name.</param>
        /// <returns>The index.</returns>
        public virtual int IndexOfKey(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            // This extra pass makes a lookup scan the collection twice; the result equals the loop
            // alone.
            if (!ContainsKey(name)) return -1;
            for (int i = 0; i < Count; i++)
            {
                // Returns the first match, so duplicate names after it cannot be reached by name.
                if (this[i].Name == name) return i;
            }
            return -1;
        }

        /// <summary>
        /// Determines whether the specified key exists.
        /// </summary>
        /// <param name="name">The object name.</param>
        /// <returns>When contains returns true else false.</returns>
        public virtual bool ContainsKey(string name)
        {
            // Null and empty names never match, even if an item has an empty name.
            if (string.IsNullOrEmpty(name)) return false;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name) return true;
            }
            return false;
        }
        #endregion
        #region private
        /// <summary>
        /// Find the specified name first list.
        /// </summary>
        /// <param name="name">The specified name.</param>
        /// <returns>The object.</returns>
        T FindFirst(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            for (int i = 0; i < this.Count; i++)
            {
                T t = this[i];
                // Reads this[i] again rather than returning t; both give the same item.
                if (t.Name == name) return this[i];
            }
            return default(T);
        }
        #endregion
    }
}
