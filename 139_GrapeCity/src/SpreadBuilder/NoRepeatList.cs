/*
 * Keeps distinct items in first-added order. A List gives indexed access, and a Dictionary from
 * item to list index lets a repeat be found with one hash lookup.
 */
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder
{
    internal sealed class NoRepeatList<T> : INoRepeatList<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable
    {
        private System.Collections.Generic.List<T> _list;
        private System.Collections.Generic.Dictionary<T, int> _dictionary;
        public NoRepeatList()
        {
            this._list = new System.Collections.Generic.List<T>();
            this._dictionary = new System.Collections.Generic.Dictionary<T, int>();
        }
        /// <summary>
        /// Returns the existing index for a repeat, otherwise appends the item. Adding "a", "b",
        /// "a" returns 0, 1, 0 and leaves Count at 2. Equality follows the default comparer of T,
        /// and a null item throws from the Dictionary.
        /// </summary>
        public int AddItem(T item)
        {
            int index;
            if (this._dictionary.TryGetValue(item, out index))
            {
                return index;
            }
            this._list.Add(item);
            index = this._list.Count - 1;
            this._dictionary.Add(item, index);
            return index;
        }
        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }
        public T this[int index]
        {
            get
            {
                return this._list[index];
            }
        }
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
    }
}
