using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A two-dimensional array of cell values, stored row by row: an array constant such as {1,2;3,4}
    /// or an array result. <see cref="_mode"/> is 0 while the array may be reused by the value that
    /// holds it; the evaluator sets other modes while it still reads the array.
    /// </summary>
    public class ArrayConstants : IValuesArray
    {
        /// <summary>
        /// Values of <see cref="_mode"/>.
        /// </summary>
        internal static class ArrayMode
        {
            // free to be reused by the value that holds it
            internal const int Normal = 0;
            internal const int None = 0;
            internal const int Plain = 0;
            internal const int NewArray = 0;
            // held by one evaluation step; each step resets only its own mark
            internal const int ExplicitArray = 1;
            internal const int LocalArray = 2;
            internal const int IsSingleCellsEvaluating = 3;
            internal const int OperandInSingleCells = 4;
            internal const int Array = 5;
            internal const int ElementWiseFunction = 6;
            internal const int WrappedBySingleFunction = 7;
            // read by ColumnData (spilled arrays whose items are built lazily) and set by no file
            internal const int LazyInit = 8;
        }

        internal int _rowCount;
        internal int _columnCount;
        internal CellValue[] _items;
        internal int _mode;

        public ArrayConstants(int rowCount, int columnCount)
        {
            _rowCount = rowCount;
            _columnCount = columnCount;
            _items = new CellValue[rowCount * columnCount];
        }

        internal ArrayConstants(int rowCount, int columnCount, CellValue[] items)
        {
            _rowCount = rowCount;
            _columnCount = columnCount;
            _items = items;
        }

        internal ArrayConstants(int rowCount, int columnCount, CellValue[] items, int mode)
            : this(rowCount, columnCount, items)
        {
            _mode = mode;
        }

        /// <summary>
        /// Keeps the array from being reused (see <see cref="Value.CreateValuesArray(int, int)"/>) while a
        /// function still reads it; returns the mode it had, which the caller may put back.
        /// </summary>
        internal byte Lock()
        {
            byte mode = (byte)_mode;
            if (_mode == ArrayMode.Normal)
                _mode = ArrayMode.LocalArray;
            return mode;
        }

        internal void Unlock() => _mode = ArrayMode.Normal;

        public int RowCount => _rowCount;
        public int ColumnCount => _columnCount;

        internal ref CellValue GetArrayItemRef(int row, int column) => ref _items[row * _columnCount + column];

        internal int Length => _rowCount * _columnCount;

        internal CellValue[] GetArrayItems() => _items;

        /// <summary>
        /// The items row by row as numbers (a chart's literal values); an item that is no number
        /// is NaN, the charts' missing value.
        /// </summary>
        internal double[] ToDoubleArray()
        {
            var result = new double[Length];
            for (int i = 0; i < result.Length; i++)
                result[i] = _items[i]._valueType == ValueType.Number ? _items[i]._number : double.NaN;
            return result;
        }

        internal bool ContainsManyItems() => Length > 1;

        internal bool ContainsReference()
        {
            for (int i = 0; i < Length; i++)
                if (_items[i]._valueType == ValueType.Reference)
                    return true;
            return false;
        }

        /// <summary>
        /// One row of the array as a new 1-row array.
        /// </summary>
        internal ArrayConstants GetRowData(int row)
        {
            var result = new ArrayConstants(1, _columnCount);
            Array.Copy(_items, row * _columnCount, result._items, 0, _columnCount);
            return result;
        }

        /// <summary>
        /// One column of the array as a new 1-column array.
        /// </summary>
        internal ArrayConstants GetColumnData(int column)
        {
            var result = new ArrayConstants(_rowCount, 1);
            for (int r = 0; r < _rowCount; r++)
                result._items[r] = _items[r * _columnCount + column];
            return result;
        }

        /// <summary>
        /// Copies one row into items, which holds at least ColumnCount cells.
        /// </summary>
        internal void GetRowItems(int row, CellValue[] items)
        {
            Array.Copy(_items, row * _columnCount, items, 0, _columnCount);
        }

        /// <summary>
        /// Copies one column into items, which holds at least RowCount cells.
        /// </summary>
        internal void GetColumnItems(int column, CellValue[] items)
        {
            for (int r = 0; r < _rowCount; r++)
                items[r] = _items[r * _columnCount + column];
        }

        /// <summary>
        /// Copies column sourceColumn into column targetColumn of target, row by row.
        /// </summary>
        internal void CopyColumn(int sourceColumn, ArrayConstants target, int targetColumn)
        {
            for (int r = 0; r < _rowCount; r++)
                target._items[r * target._columnCount + targetColumn] = _items[r * _columnCount + sourceColumn];
        }

        public IPrimitiveValue this[int row, int column] => new CellValueWrapper(_items, row * _columnCount + column);

        internal void SetArrayItem(int row, int column, object value)
        {
            _items[row * _columnCount + column].SetValue(value);
        }

        internal void SetArrayItem(int row, int column, ref CellValue value)
        {
            _items[row * _columnCount + column] = value;
        }

        /// <summary>
        /// Copies the values into target, which has at least this array's size.
        /// </summary>
        internal void CopyTo(ArrayConstants target)
        {
            if (target._columnCount == _columnCount)
            {
                Array.Copy(_items, target._items, _rowCount * _columnCount);
                return;
            }
            for (int r = 0; r < _rowCount; r++)
                Array.Copy(_items, r * _columnCount, target._items, r * target._columnCount, _columnCount);
        }

        /// <summary>
        /// A copy, in an array that owner hands out when it has one to reuse.
        /// </summary>
        internal ArrayConstants Clone(Value owner)
        {
            var result = owner != null ? owner.CreateValuesArray(_rowCount, _columnCount) : new ArrayConstants(_rowCount, _columnCount);
            if (ReferenceEquals(result, this))
                result = new ArrayConstants(_rowCount, _columnCount);
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// A transposed copy (rows become columns).
        /// </summary>
        internal ArrayConstants Transpose(Value owner)
        {
            var result = new ArrayConstants(_columnCount, _rowCount);
            for (int r = 0; r < _rowCount; r++)
                for (int c = 0; c < _columnCount; c++)
                    result._items[c * _rowCount + r] = _items[r * _columnCount + c];
            return result;
        }

        /// <summary>
        /// The array without its empty outer rows and columns: rowMode and columnMode bit 1 trims the
        /// leading ones, bit 2 the trailing ones. Null when nothing is left.
        /// </summary>
        internal ArrayConstants Trim(int rowMode, int columnMode)
        {
            int r1 = 0, r2 = _rowCount - 1, c1 = 0, c2 = _columnCount - 1;
            if ((rowMode & 1) != 0)
                while (r1 <= r2 && IsEmptyRow(r1, c1, c2)) r1++;
            if ((rowMode & 2) != 0)
                while (r2 >= r1 && IsEmptyRow(r2, c1, c2)) r2--;
            if ((columnMode & 1) != 0)
                while (c1 <= c2 && IsEmptyColumn(c1, r1, r2)) c1++;
            if ((columnMode & 2) != 0)
                while (c2 >= c1 && IsEmptyColumn(c2, r1, r2)) c2--;
            if (r1 > r2 || c1 > c2)
                return null;
            var result = new ArrayConstants(r2 - r1 + 1, c2 - c1 + 1);
            for (int r = r1; r <= r2; r++)
                Array.Copy(_items, r * _columnCount + c1, result._items, (r - r1) * result._columnCount, result._columnCount);
            return result;
        }

        private bool IsEmptyRow(int row, int column1, int column2)
        {
            for (int c = column1; c <= column2; c++)
                if (_items[row * _columnCount + c]._valueType != ValueType.Empty)
                    return false;
            return true;
        }

        private bool IsEmptyColumn(int column, int row1, int row2)
        {
            for (int r = row1; r <= row2; r++)
                if (_items[r * _columnCount + column]._valueType != ValueType.Empty)
                    return false;
            return true;
        }

        /// <summary>
        /// Copies source into this array at (row, column), fills the rest of its band with pad and
        /// moves row (stacking down) or column (stacking across) past it.
        /// </summary>
        internal void Fill(ref int row, ref int column, ArrayConstants source, ref CellValue pad, bool isHorizontal)
        {
            for (int r = 0; r < source._rowCount; r++)
                for (int c = 0; c < source._columnCount; c++)
                    _items[(row + r) * _columnCount + column + c] = source._items[r * source._columnCount + c];
            if (isHorizontal)
            {
                if (source._rowCount < _rowCount)
                    Fill(source._rowCount, column, _rowCount - 1, column + source._columnCount - 1, pad);
                column += source._columnCount;
            }
            else
            {
                if (source._columnCount < _columnCount)
                    Fill(row, source._columnCount, row + source._rowCount - 1, _columnCount - 1, pad);
                row += source._rowCount;
            }
        }

        /// <summary>
        /// Sets every element from (row, column) to (row2, column2) inclusive to value.
        /// </summary>
        internal void Fill(int row, int column, int row2, int column2, CellValue value)
        {
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++)
                    _items[r * _columnCount + c] = value;
        }

        public void Transpose()
        {
            var items = new CellValue[_items.Length];
            for (int r = 0; r < _rowCount; r++)
                for (int c = 0; c < _columnCount; c++)
                    items[c * _rowCount + r] = _items[r * _columnCount + c];
            _items = items;
            int t = _rowCount;
            _rowCount = _columnCount;
            _columnCount = t;
        }

        /// <summary>
        /// Takes values (row by row) as the array's new content and size.
        /// </summary>
        internal void Resize(int rowCount, int columnCount, CellValue[] values)
        {
            _items = values;
            _rowCount = rowCount;
            _columnCount = columnCount;
        }

        /// <summary>
        /// Keeps the values that stay inside the new size; new elements are Empty.
        /// </summary>
        public void Resize(int rowCount, int columnCount)
        {
            var items = new CellValue[rowCount * columnCount];
            int rows = Math.Min(rowCount, _rowCount), columns = Math.Min(columnCount, _columnCount);
            for (int r = 0; r < rows; r++)
                Array.Copy(_items, r * _columnCount, items, r * columnCount, columns);
            _items = items;
            _rowCount = rowCount;
            _columnCount = columnCount;
        }

        /// <summary>
        /// Fills the array from a one- or two-dimensional array of the same size.
        /// </summary>
        public bool SetValue(object values)
        {
            var array = values as Array;
            if (array == null)
                return false;
            switch (array.Rank)
            {
                case 1:
                    if (array.Length != _items.Length)
                        return false;
                    for (int i = 0; i < _items.Length; i++)
                        _items[i].SetValue(array.GetValue(i));
                    return true;
                case 2:
                    if (array.GetLength(0) != _rowCount || array.GetLength(1) != _columnCount)
                        return false;
                    for (int r = 0; r < _rowCount; r++)
                        for (int c = 0; c < _columnCount; c++)
                            _items[r * _columnCount + c].SetValue(array.GetValue(r, c));
                    return true;
            }
            return false;
        }

        public bool Equals(IValuesArray other)
        {
            var array = other as ArrayConstants;
            if (array == null || array._rowCount != _rowCount || array._columnCount != _columnCount)
                return false;
            var comparer = new CellValue.EvaluationComparer(null, false);
            for (int i = 0; i < _rowCount * _columnCount; i++)
                if (!comparer.Equals(_items[i], array._items[i]))
                    return false;
            return true;
        }
    }
}
