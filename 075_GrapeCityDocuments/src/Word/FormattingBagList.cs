using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents an ordered list of formatting objects kept in the formatting store of their
    /// owner. The store holds the list of item ids; each item keeps its values under its own id,
    /// so inserting or removing an item does not move the values of the others.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public abstract class FormattingBagList<T> : FormattingBag, IEnumerable<T> where T : FormattingBag
    {
        private const string ItemsKey = "Items";
        private readonly Func<IFormattingSource2, string, T> _factory;

        internal FormattingBagList(IFormattingSource2 store, string rootKey, Func<IFormattingSource2, string, T> factory)
            : base(store, rootKey)
        {
            _factory = factory;
        }

        /// <summary>
        /// Gets the number of items.
        /// </summary>
        public int Count => Ids.Count;

        /// <summary>
        /// Gets the item at the index.
        /// </summary>
        public T this[int index]
        {
            get
            {
                var ids = Ids;
                if (index < 0 || index >= ids.Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return _factory(Store, ItemKey(ids[index]));
            }
        }

        /// <summary>
        /// Removes the item at the index.
        /// </summary>
        public virtual void Remove(int index)
        {
            var ids = Ids.ToList();
            if (index < 0 || index >= ids.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            string prefix = ItemKey(ids[index]);
            foreach (var key in Store.DirectFormatting.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToArray())
                Store.RemoveDirectFormatting(key);
            ids.RemoveAt(index);
            SetFormatting(ItemsKey, ids);
        }

        /// <summary>
        /// Removes all items.
        /// </summary>
        public void Clear()
        {
            ClearFormatting();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return GetItems().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the index of the item, or -1.
        /// </summary>
        public int IndexOf(T item)
        {
            if (item == null)
                return -1;
            var ids = Ids;
            for (int i = 0; i < ids.Count; i++)
            {
                if (item.ParentKey == ItemKey(ids[i]))
                    return i;
            }
            return -1;
        }

        internal List<T> GetItems()
        {
            return Ids.Select(id => _factory(Store, ItemKey(id))).ToList();
        }

        /// <summary>
        /// Appends a new item.
        /// </summary>
        internal T AddNew()
        {
            return Insert(Count);
        }

        /// <summary>
        /// Inserts a new item at the index.
        /// </summary>
        internal T Insert(int index)
        {
            return Insert(index, Guid.NewGuid());
        }

        /// <summary>
        /// Inserts the item with the id at the index; values already stored under the id belong to
        /// the new item.
        /// </summary>
        internal T Insert(int index, Guid id)
        {
            var ids = Ids.ToList();
            if (index < 0 || index > ids.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            ids.Insert(index, id);
            SetFormatting(ItemsKey, ids);
            return _factory(Store, ItemKey(id));
        }

        /// <summary>
        /// Removes the items that match, and gives their number.
        /// </summary>
        internal int RemoveAll(Predicate<T> match)
        {
            int removed = 0;
            var items = GetItems();
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (match(items[i]))
                {
                    Remove(i);
                    removed++;
                }
            }
            return removed;
        }

        /// <summary>
        /// Copies the item list and the values of the items inherited from a parent into this
        /// store, so the list can be changed here without changing the parent.
        /// </summary>
        protected internal override void FixInheritedValues()
        {
            var ids = Ids.ToList();
            SetFormatting(ItemsKey, ids, false);
            foreach (var item in GetItems())
                item.FixInheritedValues();
        }

        private List<Guid> Ids => GetFormatting<List<Guid>>(ItemsKey, null) ?? new List<Guid>();

        private string ItemKey(Guid id)
        {
            return JoinKeyPath(RootKey, id.ToString());
        }
    }
}
