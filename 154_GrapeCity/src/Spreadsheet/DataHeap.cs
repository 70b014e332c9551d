using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Slot storage of one value kind of a <see cref="ColumnData"/>: each data entry of a type that
    /// lives in this heap holds the slots ArrayIndex .. ArrayIndex + Length - 1 of Values. Slots are
    /// handed out at the end (_length); a run that must grow and has no free room after it moves to
    /// the end. Slots freed in the middle are not handed out again until the column is initialized.
    /// The struct is copied by callers and written back, so it holds no other state.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct DataHeap<T>
    {
        /// <summary>
        /// Set for heaps whose values hold references (objects, formulas), so freed slots drop them.
        /// </summary>
        internal static bool RequireResetData;
        /// <summary>
        /// The entry data type this heap backs (see ColumnData's StorageDataTypes).
        /// </summary>
        internal static ColumnData.DataType StorageDataType;

        internal T[] Values;
        internal int _length;

        private void EnsureCapacity(int capacity)
        {
            var values = Values;
            if (values == null)
            {
                Values = new T[Math.Max(capacity, 16)];
            }
            else if (values.Length < capacity)
            {
                Array.Resize(ref Values, Math.Max(capacity, values.Length * 2));
            }
        }

        /// <summary>
        /// Grows the run at arrayIndex from length to newLength slots and returns its (possibly new)
        /// start. With resetOldValues the added slots are cleared.
        /// </summary>
        internal int ExpandRight(int arrayIndex, int length, int newLength, bool resetOldValues)
        {
            if (arrayIndex + length == _length)
            {
                // The run ends the used part, so it grows in place.
                EnsureCapacity(arrayIndex + newLength);
                _length = arrayIndex + newLength;
                if (resetOldValues)
                    Array.Clear(Values, arrayIndex + length, newLength - length);
                return arrayIndex;
            }

            var newIndex = _length;
            EnsureCapacity(newIndex + newLength);
            if (length != 0)
            {
                Array.Copy(Values, arrayIndex, Values, newIndex, length);
                Array.Clear(Values, arrayIndex, length);
            }
            if (resetOldValues)
                Array.Clear(Values, newIndex + length, newLength - length);
            _length = newIndex + newLength;
            return newIndex;
        }

        /// <summary>
        /// Grows the run at arrayIndex by expandSize slots before its first one and returns its new
        /// start; the run's values keep their order after the added slots, which are cleared.
        /// </summary>
        internal int ExpandLeft(int arrayIndex, int length, int expandSize, ColumnData columnData)
        {
            int newIndex;
            if (arrayIndex + length == _length)
            {
                // The run ends the used part: its values shift right in place.
                newIndex = arrayIndex;
                EnsureCapacity(_length + expandSize);
                Array.Copy(Values, arrayIndex, Values, arrayIndex + expandSize, length);
            }
            else
            {
                newIndex = _length;
                EnsureCapacity(newIndex + expandSize + length);
                Array.Copy(Values, arrayIndex, Values, newIndex + expandSize, length);
                Array.Clear(Values, arrayIndex, length);
            }
            Array.Clear(Values, newIndex, expandSize);
            _length = newIndex + expandSize + length;
            return newIndex;
        }

        /// <summary>
        /// Frees length slots at index. Slots that end the used part are given back and cleared;
        /// other freed slots are cleared when resetData is set and the heap requires it.
        /// </summary>
        internal void Clear(int index, int length, bool resetData)
        {
            if (length <= 0)
                return;
            if (index + length == _length)
            {
                Array.Clear(Values, index, length);
                _length = index;
            }
            else if (resetData && RequireResetData)
            {
                Array.Clear(Values, index, length);
            }
        }
    }
}
