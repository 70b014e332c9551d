/*
 * Wraps a fixed-size array of IconSetSelection items with count, indexed access and enumeration,
 * and records in Modified when an item is replaced.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class CellList : IEnumerable<IconSetSelection>
    {
        private IconSetSelection[] _items;
        private bool _isModified;
        public bool Modified
        {
            get => _isModified;
            set => _isModified = value;
        }

        public int Count => _items.Length;

        public IconSetSelection this[int index]
        {
            get => _items[index];
            // Only writes through this indexer raise the flag; nothing here clears it, though
            // Modified can be set directly.
            set
            {
                _items[index] = value;
                Modified = true;
            }
        }

        public CellList(IconSetSelection[] items)
        {
            _items = items;
        }

        public IEnumerator<IconSetSelection> GetEnumerator()
        {
            foreach (var item in _items)
                yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var item in _items)
                yield return item;
        }

        /// <summary>
        /// The clone gets its own array holding the same elements, so replacing an item in one list
        /// leaves the other unchanged; MemberwiseClone carries the Modified flag over.
        /// </summary>
        public CellList Clone()
        {
            var c = (CellList)MemberwiseClone();
            if (_items != null)
            {
                c._items = new IconSetSelection[_items.Length];
                for (int i = 0; i < _items.Length; i++)
                {
                    c._items[i] = _items[i];
                }
            }
            return c;
        }
    }
}
