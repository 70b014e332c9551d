using System;
using System.Collections;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Walks the items of a list: the list box of the drop-downs (ListBoxSelectionIterator) and
    /// the list of the combo and list controls (ListSelectionIterator). The iterator keeps the
    /// current position; the subclasses decide which items can be stopped at and what moving
    /// there selects. -1 is no current item. Written from its subclasses.
    /// </summary>
    internal abstract class ListIterator
    {
        private readonly IList _innerList;
        protected int _currentIndex = -1;

        protected ListIterator(IList innerList)
        {
            _innerList = innerList;
        }

        /// <summary>The items walked over.</summary>
        protected IList InnerList
        {
            get { return _innerList; }
        }

        /// <summary>The position of the current item, or -1 when there is none.</summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
        }

        /// <summary>The current item, or null when there is none.</summary>
        public object Current
        {
            get
            {
                if (_innerList == null || _currentIndex < 0 || _currentIndex >= _innerList.Count)
                    return null;
                return _innerList[_currentIndex];
            }
        }

        /// <summary>Makes the item at the index current; -1 leaves no current item.</summary>
        protected virtual void MoveTo(int index)
        {
            int count = _innerList == null ? 0 : _innerList.Count;
            if (index < -1 || index >= count)
                throw new ArgumentOutOfRangeException("index", index, "The index is outside the list.");
            _currentIndex = index;
        }

        /// <summary>Leaves no current item.</summary>
        protected virtual void Reset()
        {
            _currentIndex = -1;
        }

        /// <summary>Moves back by the count (of visible items, as the subclass counts them).</summary>
        public abstract void MoveBackward(int decrement);

        /// <summary>Moves on by the count (of visible items, as the subclass counts them).</summary>
        public abstract void MoveForward(int increment);

        public abstract void MoveFirst();

        public abstract void MoveLast();

        public abstract void MoveNext();

        public abstract void MovePrevious();
    }
}
