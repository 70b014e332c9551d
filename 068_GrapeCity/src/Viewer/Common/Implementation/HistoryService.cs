/*
 * Records the order of visited page numbers with a cursor for back and forward navigation. Add
 * drops any entries after the cursor before appending. Next and Previous move the cursor and
 * return the page there. Every change calls ChangeHandler.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common.Implementation
{
    public sealed class HistoryService
    {
        /// <summary>
        /// -1 marks an empty history; otherwise the cursor indexes _pageIndexes.
        /// </summary>
        private const int InitialIndex = -1;
        private readonly List<int> _pageIndexes = new List<int>();
        private int _currentElementIndex = InitialIndex;

        /// <summary>
        /// Enforces two rules: the cursor stays below the list count, and it is negative only when
        /// the list is empty.
        /// </summary>
        private void CheckInvariants()
        {
            if (_currentElementIndex >= _pageIndexes.Count)
                throw new InvalidOperationException();
            if (_currentElementIndex < 0 && _pageIndexes.Count != 0)
                throw new InvalidOperationException();
        }

        private int IndexOfLatestElement
        {
            get { return _pageIndexes.Count - 1; }
        }

        public bool IsEmpty
        {
            get { return _pageIndexes.Count == 0; }
        }

        /// <summary>
        /// Throws when the history is empty, because the cursor is then -1.
        /// </summary>
        public int Current
        {
            get { return _pageIndexes[_currentElementIndex]; }
        }

        /// <summary>
        /// Reading this moves the cursor one step forward and raises ChangeHandler, so read it only
        /// to navigate. Check HasNext first, or it throws.
        /// </summary>
        public int Next
        {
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

        /// <summary>
        /// True only past the first entry; at index 0 there is nothing to go back to.
        /// </summary>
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

        /// <summary>
        /// Example: pages [3, 7, 9] with the cursor on 7 (index 1). Add(5) drops 9 and gives [3, 7,
        /// 5] with the cursor at index 2. Adding the current page again throws.
        /// </summary>
        public void Add(int pageNumber)
        {
            CheckInvariants();
            if ((_currentElementIndex != InitialIndex) && (pageNumber == Current))
                throw new InvalidOperationException("You can't go into same page twice in a row");

            if (_currentElementIndex < IndexOfLatestElement)
                _pageIndexes.RemoveRange(_currentElementIndex + 1, _pageIndexes.Count - _currentElementIndex - 1);

            _currentElementIndex++;
            _pageIndexes.Add(pageNumber);
            CheckInvariants();

            this.RaiseChangedEvent();
        }

        public void Clear()
        {
            _currentElementIndex = InitialIndex;
            _pageIndexes.Clear();
            CheckInvariants();

            this.RaiseChangedEvent();
        }

        private void RaiseChangedEvent()
        {
            var changed = ChangeHandler;
            if (changed != null)
                changed();
        }

        internal int Count
        {
            get { return _pageIndexes.Count; }
        }

        internal int CurrentElementIndex
        {
            get { return _currentElementIndex; }
        }

        public Action ChangeHandler { get; set; }
    }
}
