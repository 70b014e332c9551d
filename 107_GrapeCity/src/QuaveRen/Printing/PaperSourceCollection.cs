using System.Collections;

namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Represents a collection of paper sources.
    /// </summary>
    public sealed class PaperSourceCollection : ICollection
    {
        /// <summary>
        /// Holds the caller's array itself rather than a copy, so changes the caller makes to that
        /// array show through here.
        /// </summary>
        private readonly PaperSource[] _array;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaperSourceCollection"/> class.
        /// </summary>
        /// <param name="array">Collection items.</param>
        public PaperSourceCollection(PaperSource[] array)
        {
            _array = array;
        }

        #region Indexers
        /// <summary>
        /// Gets the <see cref="PaperSource"/> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns><see cref="PaperSource"/>.</returns>
        public PaperSource this[int index]
        {
            // An index outside 0 to Count-1 throws IndexOutOfRangeException from the array access.
            get { return _array[index]; }
        }
        #endregion

        #region ICollection Members
        /// <summary>
        /// Copies the items of the collection to the Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">Target array.</param>
        /// <param name="index">Index in the target array at which copying begins.</param>
        public void CopyTo(System.Array array, int index)
        {
            // Here index is read as an offset into the target array, and all items of this
            // collection are copied. For example, with 5 items and index 2, items 0 to 4 go
            // into target slots 2 to 6.
            System.Array.Copy(_array, 0, array, index, _array.Length);
        }
        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count => _array.Length;
        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        public object SyncRoot => this;
        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized (thread-safe).
        /// Returns <c>false</c>.
        /// </summary>
        public bool IsSynchronized => false;
        #endregion
        #region IEnumerable Members
        /// <summary>
        /// Returns an enumerator that can be used to iterate through the collection.
        /// </summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator" /> object.</returns>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumerates the backing array directly, in array order.
            return _array.GetEnumerator();
        }
        #endregion
    }
}
