/*
 * Three internal value holders for the calc engine. InjectedValue pairs a row and column with an
 * override CellValue slot and compares by identity. DynamicArrayConstants is an ArrayConstants
 * that starts with zero rows and grows its flat _items buffer as values or rows are appended.
 * CellValueWrapper ties a PrimitiveValue to one slot of a shared CellValue array, and every write
 * through IPrimitiveValue goes to both.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;


namespace GrapeCity.CalcEngine
{
    internal sealed class InjectedValue : Value, IEquatable<InjectedValue>
    {
        internal CellValue _overrideValue;
        internal int _injectedRow;
        internal int _injectedColumn;

        public InjectedValue(int row, int column)
        {
            _injectedRow = row;
            _injectedColumn = column;
        }

        public bool Equals(InjectedValue other)
        {
            // Equality is by reference, so two instances with the same row and column are still
            // unequal.
            return object.ReferenceEquals(this, other);
        }
    }

    internal sealed class DynamicArrayConstants : ArrayConstants
    {
        public DynamicArrayConstants(int columnCount) :
            base(0, columnCount)
        {
        }

        public void Add(ref CellValue value)
        {
            // This overload uses _rowCount as a count of single values, one per call. When the
            // buffer is full it doubles, with a minimum of one: a full length-4 buffer grows to 8,
            // and an empty one grows to 1.
            int index = _rowCount;
            var items = _items;
            if (items.Length == index)
            {
                int newCapacity = Math.Max(1, index << 1);
                Array.Resize(ref items, newCapacity);
                _items = items;
            }
            items[index] = value;
            _rowCount = index + 1;
        }

        public void Add(CellValue[] dataRow, int index)
        {
            // dataRow must hold at least index + _columnCount elements, or Array.Copy throws.
            int flatIndex = AddRow();
            Array.Copy(dataRow, index, _items, flatIndex, _columnCount);
        }

        public int AddRow()
        {
            int nitems = _items.Length;
            int rowCount = _rowCount;
            int columnCount = _columnCount;
            // A new row starts at rowCount * columnCount: after 3 rows of 2 columns, the fourth
            // starts at 6. The buffer grows only when exactly full, doubling it or reserving one
            // row if it was empty, so 6 items grow to 12.
            int flatIndex = rowCount * columnCount;
            if (nitems == flatIndex)
            {
                int newCapacity = Math.Max(columnCount, nitems << 1);
                Array.Resize(ref _items, newCapacity);
            }
            _rowCount = rowCount + 1;
            return flatIndex;
        }
    }

    internal sealed class CellValueWrapper : PrimitiveValue, IPrimitiveValue, IReadonlyPrimitiveValue
    {
        CellValue[] _cellValues;
        int _index;

        public CellValueWrapper(CellValue[] cellValues, int index)
            : base(ref cellValues[index])
        {
            _cellValues = cellValues;
            _index = index;
        }

        /// <summary>
        /// The type is read from the shared array slot, not from the base value.
        /// </summary>
        PrimitiveValueType IReadonlyPrimitiveValue.ValueType => (PrimitiveValueType)_cellValues[_index]._valueType;

        void IPrimitiveValue.Reset()
        {
            // Every mutator updates the base state first and then the array slot, keeping the two
            // in step.
            base.Reset();
            _cellValues[_index].Reset();
        }

        void IPrimitiveValue.SetValue(IEvaluationContext context, double value)
        {
            // Any other IEvaluationContext implementation makes this cast throw
            // InvalidCastException.
            var c = (EvaluationContext)context;
            base.SetValue(c, value);
            _cellValues[_index].SetValue(c, value);
        }

        void IPrimitiveValue.SetValue(object value, bool directValue)
        {
            base.SetValue(value, directValue);
            _cellValues[_index].SetValue(value, directValue);
        }

        void IPrimitiveValue.SetValue(CalcError value)
        {
            base.SetValue(value);
            _cellValues[_index].SetValue(value);
        }

        void IPrimitiveValue.SetValue(IEvaluationContext context, string value)
        {
            var c = (EvaluationContext)context;
            base.SetValue(c, value);
            _cellValues[_index].SetValue(c, value);
        }

        void IPrimitiveValue.SetValue(bool value)
        {
            base.SetValue(value);
            _cellValues[_index].SetValue(value);
        }

        void IPrimitiveValue.SetValue(DateTime value)
        {
            base.SetValue(value);
            _cellValues[_index].SetValue(value);
        }

        void IPrimitiveValue.SetValue(TimeSpan value)
        {
            base.SetValue(value);
            _cellValues[_index].SetValue(value);
        }
    }
}
