    using System.Collections.Generic;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    /// <summary>
    /// Cached binary data for serialize and deserialize written by reference
    /// </summary> 
    internal interface IIndexedCollection<T0>
    {
        /// <summary>
        /// add a binary data
        /// </summary>
        int AddItem(T0 item);

        /// <summary>
        /// number of binary data
        /// </summary>
        int Count { get; }

        /// <summary>
        /// index access
        /// </summary>
        T0 this[int index] { get; }
    }

    internal sealed class UniqueItemList<T0>
       : IIndexedCollection<T0>, System.Collections.Generic.IEnumerable<T0>
    {
        List<T0> items;
        Dictionary<T0, int> indices;
        public UniqueItemList()
        {
            items = new List<T0>();
            indices = new Dictionary<T0, int>();
        }

        /// <summary>
        /// get an index of item if added, otherwise add item and return index
        /// </summary>
        public int AddItem(T0 item)
        {
            int index;

            // Equality comes from the dictionary's default comparer, so T0 needs consistent Equals
            // and GetHashCode for duplicates to be found.
            if (!indices.TryGetValue(item, out index))
            {
                items.Add(item);
                // Indexes are handed out in order of first insertion and never change, because
                // items are never removed.
                index = items.Count - 1;
                // The list and the dictionary must stay in step, so items[indices[x]] always
                // equals x.
                indices.Add(item, index);
            }

            return index;
        }

        public int Count { get { return items.Count; } }
        public T0 this[int index] { get { return items[index]; } }
        public IEnumerator<T0> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}
