/*
 * Records a linear back and forward list of page numbers with a cursor, as a browser history does.
 * Add appends after the cursor and drops any forward entries, while the Next and Previous getters
 * move the cursor and return the page there. Every change calls ChangeHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Implementation
{
    public sealed class HistoryService
    {
        /// <summary>
        /// Keeps the cursor inside the list: it may be -1 only when the list is empty, and it is
        /// never at or past Count.
        /// </summary>
        private void CheckInvariants()
        {
            if (_currentElementIndex >= _pageIndexes.Count)
                throw new InvalidOperationException();
            if (_currentElementIndex < 0 && _pageIndexes.Count != 0)
                throw new InvalidOperationException();
        }

        const int InitialIndex = -1;

        readonly List<int> _pageIndexes = new List<int>();
        int _currentElementIndex = InitialIndex;

        public Action ChangeHandler { get; set; }

        int IndexOfLatestElement
        {
            get { return _pageIndexes.Count - 1; }
        }

        // Actually property is an overkill here but allows to be TDD'd in isolation from UI
        public bool IsEmpty
        {
            get { return _pageIndexes.Count == 0; }
        }

        public int Current
        {
            // On an empty history the cursor is -1, so this indexer throws.
            get { return _pageIndexes[_currentElementIndex]; }
        }

        public int Next
        {
            // Reading this property has side effects: it advances the cursor and calls the change
            // handler before returning the page.
            get
            {
                CheckInvariants();

                if (!HasNext)
                    throw new InvalidOperationException("No next history record");

                _currentElementIndex++;
                CheckInvariants();
                RaiseChangedEvent();
                return Current;
            }
        }

        public bool HasNext
        {
            get { return _currentElementIndex < IndexOfLatestElement; }
        }

        public bool HasPrevious
        {
            get { return _currentElementIndex > 0; }
        }

        public int Previous
        {
            get
            {
                CheckInvariants();
                if (!HasPrevious)
                    throw new InvalidOperationException("No previous history record");

                _currentElementIndex--;
                CheckInvariants();
                RaiseChangedEvent();
                return Current;
            }
        }

        public void Add(int pageNumber)
        {
            CheckInvariants();
            // Adding the current page again throws. The check is skipped while the cursor is -1,
            // because Current would throw on an empty list.
            if (_currentElementIndex != InitialIndex && pageNumber == Current)
                throw new InvalidOperationException("You can't go into same page twice in a row");

            // Example: history [3,7,9] with the cursor at 0 after two Previous reads; Add(5)
            // removes 2 entries starting at index 1, which gives [3,5] with the cursor at 1.
            if (_currentElementIndex < IndexOfLatestElement)
            {
                _pageIndexes.RemoveRange(_currentElementIndex + 1, _pageIndexes.Count - _currentElementIndex - 1);
            }
            _currentElementIndex++;
            _pageIndexes.Add(pageNumber);
            CheckInvariants();
            RaiseChangedEvent();
        }

        public void Clear()
        {
            _currentElementIndex = InitialIndex;
            _pageIndexes.Clear();
            CheckInvariants();
            RaiseChangedEvent();
        }

        private void RaiseChangedEvent()
        {
            if (ChangeHandler != null)
                ChangeHandler();
        }

        internal int Count
        {
            get { return _pageIndexes.Count; }
        }

        internal int CurrentElementIndex
        {
            get { return _currentElementIndex; }
        }
    }
}
