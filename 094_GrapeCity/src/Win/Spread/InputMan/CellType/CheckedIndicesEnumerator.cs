using System.Collections;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Walks a CheckedIndexCollection by its view position, reading the underlying list position
    /// through the owner's indexer on each access.
    /// </summary>
    internal class CheckedIndicesEnumerator : IEnumerator
    {
        private CheckedIndexCollection _owner;
        private int _current = -1;

        internal CheckedIndicesEnumerator(CheckedIndexCollection owner)
        {
            this._owner = owner;
        }

        #region IEnumerator implementation
        object IEnumerator.Current
        {
            get { return GetCurrentValue(); }
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>true if the enumerator was successfully advanced to the next element; false if the
        /// enumerator has passed the end of the collection.</returns>
        bool IEnumerator.MoveNext()
        {
            // Count is recomputed on every step, so if check states change mid-walk the enumerator
            // follows the new count rather than failing.
            if (this._current >= ((ICollection)this._owner).Count - 1)
                return false;

            this._current++;
            return true;
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        void IEnumerator.Reset()
        {
            this._current = -1;
        }
        #endregion

        /// <summary>
        /// Exposed so derived enumerators can map the same position to another value.
        /// </summary>
        protected int CurrentIndex { get { return this._current; } }
        protected CheckedIndexCollection Owner { get { return this._owner; } }


        /// <summary>
        /// Reading Current before MoveNext or after the end passes -1 or an out-of-range position
        /// to the indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        protected virtual object GetCurrentValue()
        {
            return ((IList)this._owner)[this._current];
        }
    }
}
