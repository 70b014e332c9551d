/*
 * Pairs a List<T> with a Dictionary from item to position so that equal items share one index.
 * GetOrAddIndex returns the position of an equal item already present, or appends the item and
 * returns its new position. GetItem maps an index back to its item. SetItems rebuilds both
 * structures from a sequence, Clear empties both, and Append adds to the list only.
 */
namespace GrapeCity.Documents.Excel
{
    internal class IndexedList<T> : System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable
    {
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }
        public void Clear()
        {
            this.items.Clear();
            this.indexes.Clear();
        }
        public int GetOrAddIndex(T item)
        {
            object key;
            // Dictionary keys cannot be null, so a null item is looked up under the NullKey
            // sentinel, and all nulls therefore share one index.
            if ((object) item == (object) null)
                key = IndexedList<T>.NullKey;
            else
                key = (object) item;
            int existing;
            // Lookup uses the item's Equals and GetHashCode. Starting empty, adding "a", "b", then
            // "a" again returns 0, 1 and 0.
            if (this.indexes.TryGetValue(key, out existing))
                return existing;
            // The new index is the count before the add, so it equals the item's position in
            // items.
            int count = this.items.Count;
            this.items.Add(item);
            this.indexes.Add(key, count);
            return count;
        }
        public T GetItem(int index)
        {
            return this.items[index];
        }
        public void SetItems(System.Collections.Generic.IEnumerable<T> source)
        {
            this.items.Clear();
            this.indexes.Clear();
            // A null source leaves both structures empty rather than throwing.
            if (source == null)
                return;
            this.items.AddRange(source);
            for (int index = 0; index < this.items.Count; ++index)
            {
                T t = this.items[index];
                object key;
                if ((object) t == (object) null)
                    key = IndexedList<T>.NullKey;
                else
                    key = (object) t;
                // Dictionary.Add throws ArgumentException if source holds two equal items or two
                // nulls. By that point items already holds the whole source.
                this.indexes.Add(key, index);
            }
        }
        /// <summary>
        /// Append skips the dictionary, so a later GetOrAddIndex for an equal item adds a second
        /// copy at a new index.
        /// </summary>
        public void Append(T item)
        {
            this.items.Add(item);
        }
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            return (System.Collections.Generic.IEnumerator<T>) this.items.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (System.Collections.IEnumerator) this.items.GetEnumerator();
        }
        private System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>();
        private System.Collections.Generic.Dictionary<object, int> indexes = new System.Collections.Generic.Dictionary<object, int>();
        /// <summary>
        /// A private object that never leaves the class, used only as the dictionary key that
        /// stands for null.
        /// </summary>
        private static readonly object NullKey = new object();
    }
}
