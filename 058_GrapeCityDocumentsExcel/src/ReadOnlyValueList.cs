/*
 * Wraps a copy of a sequence in a read-only list that compares by value. Equals matches two lists
 * of the same count whose elements are equal position by position. GetHashCode combines the count
 * with the element hashes. That lets instances with equal contents act as one key in hash-based
 * collections such as the dictionary inside IndexedList.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ReadOnlyValueList<T> : System.Collections.Generic.IReadOnlyList<T>, System.Collections.Generic.IReadOnlyCollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable
    {
        public T this[int index]
        {
            get
            {
                // Out-of-range indexes throw ArgumentOutOfRangeException from the underlying List.
                return this.items[index];
            }
        }
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }
        public ReadOnlyValueList(System.Collections.Generic.IEnumerable<T> source)
        {
            // Copies the elements one by one into the private list, so later changes to source are
            // not seen. A null source makes the foreach throw NullReferenceException.
            foreach (T item in source)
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
        public override int GetHashCode()
        {
            // The hash starts from the count, then XORs in the hash of each non-null element. For
            // the ints [3, 5] that gives 2 ^ 3 ^ 5 = 4. XOR ignores order, so [5, 3] hashes the
            // same even though Equals tells the two apart.
            int num = this.items.Count.GetHashCode();
            foreach (T obj in this.items)
            {
                if ((object) obj != null)
                    num ^= obj.GetHashCode();
            }
            return num;
        }
        public override bool Equals(object obj)
        {
            // The as cast yields null for a null argument or any other type, and that path returns
            // false.
            ReadOnlyValueList<T> other = obj as ReadOnlyValueList<T>;
            if (other != null)
            {
                if (this.Count != other.Count)
                    return false;
                for (int index = 0; index < this.Count; ++index)
                {
                    // object.Equals treats two nulls as equal and otherwise calls the first
                    // element's Equals.
                    if (!object.Equals((object) this[index], (object) other[index]))
                        return false;
                }
                return true;
            }
            return false;
        }

        private readonly System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>();
    }
}
