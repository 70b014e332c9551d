/*
 * Keeps a linear back/forward history of page numbers with a cursor into it. Add appends after the
 * cursor and first drops any entries beyond it. Next and Previous move the cursor by one and
 * return the page there. Clear empties the list and resets the cursor. Each change checks the
 * invariants before and after, then calls ChangeHandler, so a listener such as HistoryApi's pane
 * sees every move.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Implementation
{
    /// <summary>
    /// Report pages history
    /// </summary>
    public sealed class HistoryService
    {
        /// <summary>
        /// A cursor of -1 marks an empty history; the first Add raises it to 0.
        /// </summary>
        private const int InitialIndex = -1;
        private readonly List<int> _pageIndexes = new List<int>();
        private int _currentElementIndex = InitialIndex;

        #region Private - Properties, Methods

        /// <summary>
        /// Enforces that the cursor is below Count and is negative only when the list is empty, so
        /// an empty history must sit at -1 and a non-empty one must point at a real entry;
        /// otherwise it throws InvalidOperationException.
        /// </summary>
        private void CheckInvariants()
        {
            if (_currentElementIndex >= this._pageIndexes.Count)
                {
                throw new InvalidOperationException();
                }
            if (_currentElementIndex < 0 && this._pageIndexes.Count != 0)
            {
                throw new InvalidOperationException();
            }
            }

        private int IndexOfLatestElement
            {
                get
                {
                // Gives -1 for an empty list, so HasNext is false there because -1 < -1 fails.
                return _pageIndexes.Count - 1;
            }
        }

        #endregion

        #region Public - Properties,  Methods

        /// <summary>
        /// Is history empty
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this._pageIndexes.Count == 0;
            }
        }

        /// <summary>
        /// Current page
        /// </summary>
        public int Current
        {
        get
        {
                // Reads the list at the cursor, so this needs a non-empty history.
                return _pageIndexes[_currentElementIndex];
            }
        }

        /// <summary>
        /// Moves cursor to next record
        /// </summary>
        public int Next
        {
        // This getter has side effects: each read advances the cursor, raises the change event and
        // returns the new page, which is why HistoryApi.MoveNext checks HasNext before reading it.
        get
        {
                CheckInvariants();
                if (!HasNext)
                {
                    throw new InvalidOperationException("No next history record");
                }

                _currentElementIndex++;
                CheckInvariants();
                RaiseChangedEvent();
                return Current;
            }
        }

        /// <summary>
        /// Has next history item
        /// </summary>
        public bool HasNext
        {
            get
        {
            return _currentElementIndex < IndexOfLatestElement;
            }
        }

        /// <summary>
        /// Has previous history item
        /// </summary>
        public bool HasPrevious
        {
            get
        {
                // Requires the cursor to be at least 1, because at the first entry there is
                // nothing earlier to go back to.
                return _currentElementIndex > 0;
            }
        }

        /// <summary>
        ///  Moves cursor to previous record
        /// </summary>        
        public int Previous
        {
        get
        {
                CheckInvariants();
                if (!HasPrevious)
                {
                    throw new InvalidOperationException("No previous history record");
                }

                _currentElementIndex--;
                CheckInvariants();
                RaiseChangedEvent();
                return Current;
            }
        }

        /// <summary>
        /// Add new record
        /// </summary>                
        public void Add(int pageNumber)
        {            
            // The same-page check is skipped at InitialIndex, since Current would read index -1
            // there.
            CheckInvariants();
            // if start position or not equal
            if ((_currentElementIndex != InitialIndex) && (pageNumber == this.Current))
            {
                throw new InvalidOperationException("You can't go into same page twice in a row");
            }

            // If we're in middle then purge what's below
            if (_currentElementIndex < IndexOfLatestElement)
            {
                // Example: with list [3,7,9] and the cursor at 0, this removes 2 items from index
                // 1 and leaves [3]; adding page 5 then gives [3,5] with the cursor at 1.
                _pageIndexes.RemoveRange( _currentElementIndex + 1, _pageIndexes.Count - _currentElementIndex - 1);
            }

            // The cursor is raised before the append, so afterwards it equals the new last index.
            _currentElementIndex++;
            this._pageIndexes.Add(pageNumber);
            CheckInvariants();
            RaiseChangedEvent();
        }

        /// <summary>
        /// Clear history
        /// </summary>
        public void Clear()
        {
            // Both the cursor and the list are reset before the invariant check, which would fail
            // if only one were reset.
            _currentElementIndex = InitialIndex;
            this._pageIndexes.Clear();
            CheckInvariants();
            RaiseChangedEvent();
        }

        private void RaiseChangedEvent()
        {
            // ChangeHandler is a plain Action property, not an event, so assigning it replaces any
            // earlier handler.
            if (this.ChangeHandler != null)
            {
                this.ChangeHandler();
            }
        }
       
        #endregion

        #region Internal - Properties
        internal int Count
            {
                get
                {
                    return this._pageIndexes.Count;
                }
            }

        /// <summary>
        /// HistoryApi.Position reads this value, which is -1 when the history is empty.
        /// </summary>
        internal int CurrentElementIndex
        {
            get
            {
                return this._currentElementIndex;
            }
        }

        #endregion
        /// <summary>
        /// Change event
        /// </summary>                
        public Action ChangeHandler
        {
            get;
            set;
        }
    }
}
