/*
 * Adds each distinct item once, pairing a list that keeps insertion order with a dictionary from
 * item to list index so repeat lookups avoid a scan.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder
{
    internal sealed class NoRepeatList<T> : INoRepeatList<T>
    {
        #region Constructors (1)

        public NoRepeatList()
        {
            _list = new List<T>();
            _dictionary = new Dictionary<T, int>();
        }

        #endregion Constructors

        #region Methods (4)

        // Public Methods (3) 

        public int AddItem(T item)
        {
            int index;
            // An equal item added earlier returns its first index; for example, adding A, B, A
            // yields 0, 1, 0 and Count stays 2. Equality follows the dictionary's default comparer
            // for T.
            if (_dictionary.TryGetValue(item, out index))
                return index;

            _list.Add(item);
            index = _list.Count - 1;
            // Nothing removes or reorders items, so the stored index stays valid for the list.
            _dictionary.Add(item, index);

            return index;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        // Explicit Interface Implementations (1) 

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion Methods

        #region Properties (2)

        public int Count => _list.Count;

        public T this[int index] => _list[index];

        #endregion Properties

        #region Fields (2)

        private List<T> _list = null;
        private Dictionary<T, int> _dictionary = null;

        #endregion Fields
    }
}
