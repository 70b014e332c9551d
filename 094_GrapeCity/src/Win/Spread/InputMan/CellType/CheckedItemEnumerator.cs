/*
 * Steps through a CheckedItemCollection by position, holding only a cursor that starts at -1 and
 * reading each value back through the owner's indexer.
 */
using System.Collections;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class CheckedItemEnumerator : IEnumerator
    {
        #region Fields

        private CheckedItemCollection _owner;
        private int _current = -1;
        #endregion

        #region Constructors
        internal CheckedItemEnumerator(CheckedItemCollection owner)
        {
            this._owner = owner;
        }
        #endregion

        #region IEnumerator 成员

        /// <summary>
        /// Reading Current before the first MoveNext, or after Reset, passes index -1 to the
        /// owner's indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        object IEnumerator.Current
        {
            get
            {
                return GetCurrentValue();
            }
        }

        /// <summary>
        /// Checks the owner's live Count on every call, so items that start or stop matching during
        /// enumeration move the end point. Example: with Count 3 the cursor stops advancing at 2.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            if (this._current >= _owner.Count - 1)
            {
                return false;
            }

            this._current++;

            return true;

        }

        void IEnumerator.Reset()
        {
            this._current = -1;
        }

        #endregion

        #region Protected Properties
        protected int CurrentIndex
        {
            get
            {
                return this._current;
            }
        }

        protected CheckedItemCollection Owner
        {
            get
            {
                return this._owner;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Virtual, so a subclass can map the cursor to another value using CurrentIndex and Owner.
        /// </summary>
        protected virtual object GetCurrentValue()
        {
            return this._owner[this._current];
        }
        #endregion
    }
}
