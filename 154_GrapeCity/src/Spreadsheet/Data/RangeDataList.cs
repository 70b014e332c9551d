/*
 * Presents the cells of one worksheet range as a read-only list of strings, flattened row by row
 * so that index 0 is the top-left cell. Indexing, enumeration, IndexOf, Contains and CopyTo all go
 * through GetValue, which reads the cell text from the worksheet on every call. Results therefore
 * follow the sheet's current contents rather than a snapshot. Members that would change the list
 * do nothing, or return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet.Data
{
    public sealed class RangeDataList : IList<string>
    {
        private Worksheet _worksheet;
        private Reference _reference;

        public RangeDataList(WorksheetReference worksheetReference)
        {
            _worksheet = worksheetReference.WorksheetInternal;
            _reference = worksheetReference._range;
        }

        string IList<string>.this[int index]
        {
            get
            {
                return GetValue(index);
            }
            // Assignments are silently ignored; the list only reflects the worksheet.
            set { }
        }

        private string GetValue(int index)
        {
            // Row-major mapping: with a 3-column range, index 7 gives row 2, column 1, both offset
            // from the range's top-left cell; a null text is returned as an empty string.
            int row = Math.DivRem(index, _reference.ColumnCount, out int column);
            return _worksheet.GetText(_reference.Row + row, _reference.Column + column, true) ?? "";
        }

        /// <summary>
        /// Gets the number of elements contained in the RangeDataList
        /// </summary>
        public int Count
        {
            get
            {
                // A missing worksheet or an empty reference yields zero; otherwise rows × columns,
                // for example 4 × 3 = 12.
                if (_worksheet != null && !_reference.IsEmpty())
                {
                    return _reference.RowCount * _reference.ColumnCount;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the RangeDataList is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        void ICollection<string>.Add(string item)
        {
            // Can not add a new item.
        }

        void ICollection<string>.Clear()
        {
            // Can not clear it.
        }

        bool ICollection<string>.Contains(string item)
        {
            return IndexOf(item) >= 0;
        }

        void ICollection<string>.CopyTo(string[] array, int arrayIndex)
        {
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                array[arrayIndex + i] = GetValue(i);
            }
        }

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return this.GetRangeEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetRangeEnumerator();
        }

        private IEnumerator<string> GetRangeEnumerator()
        {
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                string value = GetValue(i);
                yield return value;
            }
            yield break;
        }

        int IList<string>.IndexOf(string item)
        {
            return IndexOf(item);
        }

        private int IndexOf(string item)
        {
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                // Compares with the string == operator, so matching is ordinal and case-sensitive;
                // because GetValue turns null into "", searching for "" finds the first empty
                // cell.
                if (GetValue(i) == item)
                    return i;
            }
            return -1;
        }

        void IList<string>.Insert(int index, string item)
        {
            // Can not insert an item.
        }

        bool ICollection<string>.Remove(string item)
        {
            return false;
        }

        void IList<string>.RemoveAt(int index)
        {
            // Can not remove an item.
        }
    }
}
