/*
 * Exposes a StructList<T> through a wrapper whose members only forward to it: element access,
 * searches, predicate queries, conversions and copies, with no Add, Remove or other mutating
 * members of its own. The wrapper keeps a reference to the list, not a snapshot, so Count,
 * SyncRoot and every query reflect whatever the original list currently holds.
 */
namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// Wrapper class that restricts changes to the original list.
    /// </summary>
    internal class ReadOnlyStructList<T> where T : struct
    {
        private readonly StructList<T> _list;

        public ReadOnlyStructList(StructList<T> list)
        {
            // Rejects null up front so every forwarding member can use _list without its own
            // check.
            _list = list ?? throw new System.ArgumentNullException(nameof(list));
        }

        /// <summary>
        /// Returns a ref to the wrapped list's element instead of a copy of the struct, so reading
        /// a field of a large struct costs no copy.
        /// </summary>
        public ref T this[int index] => ref _list[index];

        public int Count
        {
            get { return _list.Count; }
        }

        public object SyncRoot
        {
            get { return _list.SyncRoot; }
        }

        public int BinarySearch(int index, int count, in T item, StructComparison<T> comparison)
        {
            return _list.BinarySearch(index, count, item, comparison);
        }

        public int BinarySearch(int index, int count, in T item, IStructComparer<T> comparer)
        {
            return _list.BinarySearch(index, count, item, comparer);
        }

        public void ForEach(StructAction<T> action)
        {
            _list.ForEach(action);
        }

        public StructList<TOutput> ConvertAll<TOutput>(StructConverter<T, TOutput> converter) where TOutput : struct
        {
            return _list.ConvertAll(converter);
        }

        /// <summary>
        /// Unlike this wrapper, the result is typed as a plain StructList&lt;T&gt;, as are the
        /// results of ConvertAll and FindAll.
        /// </summary>
        public StructList<T> GetRange(int index, int count)
        {
            return _list.GetRange(index, count);
        }

        public bool Exists(StructPredicate<T> match)
        {
            // FindIndex returns -1 when no element matches, so any other result, including 0,
            // means a match exists; on an empty list this is false.
            return _list.FindIndex(match) != -1;
        }

        public int CountAll(StructPredicate<T> match)
        {
            return _list.CountAll(match);
        }

        public StructList<T> FindAll(StructPredicate<T> match)
        {
            return _list.FindAll(match);
        }

        public int FindIndex(StructPredicate<T> match)
        {
            return _list.FindIndex(match);
        }

        public int FindIndex(int startIndex, StructPredicate<T> match)
        {
            return _list.FindIndex(startIndex, match);
        }

        public int FindIndex(int startIndex, int count, StructPredicate<T> match)
        {
            return _list.FindIndex(startIndex, count, match);
        }

        public int FindLastIndex(StructPredicate<T> match)
        {
            return _list.FindLastIndex(match);
        }

        public int FindLastIndex(int startIndex, StructPredicate<T> match)
        {
            return _list.FindLastIndex(startIndex, match);
        }

        public int FindLastIndex(int startIndex, int count, StructPredicate<T> match)
        {
            return _list.FindLastIndex(startIndex, count, match);
        }

        public bool TrueForAll(StructPredicate<T> match)
        {
            return _list.TrueForAll(match);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public void CopyTo(int index, T[] array, int arrayIndex, int count)
        {
            _list.CopyTo(index, array, arrayIndex, count);
        }

        public T[] ToArray()
        {
            return _list.ToArray();
        }
    }
}
