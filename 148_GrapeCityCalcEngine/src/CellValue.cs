using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The struct form of a <see cref="PrimitiveValue"/>: what a cell or an array element holds.
    /// A default instance is Empty; <see cref="Invalid"/> marks a slot that holds no value at all.
    /// </summary>
    public struct CellValue
    {
        private const ValueType InvalidType = (ValueType)255;

        internal ValueType _valueType;
        internal CalcError _error;
        internal bool _boolean;
        internal double _number;
        internal string _text;
        internal DateTime _date;
        internal TimeSpan _timeSpan;
        internal object _obj;
        // the value of an Integer cell (rich value data)
        internal int _integer;
        internal DelegateValue _delegate;
        internal ArrayConstants _valuesArray;
        // a reference held by an array element (Reference)
        internal IReferenceSource _refSource;
        internal RangeReference _range;

        public static CellValue Invalid = new CellValue { _valueType = InvalidType };
        internal static CellValue InvalidInternal = new CellValue { _valueType = InvalidType };
        internal static CellValue NotAvailable = new CellValue(CalcError.NotAvailable);
        internal static CellValue Zero = new CellValue(0d);
        internal static CellValue True = new CellValue(true);
        internal static CellValue False = new CellValue(false);

        public CellValue(double value) : this() => SetValue(value);
        public CellValue(string value) : this() => SetValue(value);
        public CellValue(bool value) : this() => SetValue(value);
        public CellValue(CalcError value) : this() => SetValue(value);
        public CellValue(DateTime value) : this() => SetValue(value);
        public CellValue(TimeSpan value) : this() => SetValue(value);

        /// <summary>
        /// Several texts as one array value, one row with a text item each (CellEditCommand keeps
        /// several formulas so).
        /// </summary>
        public CellValue(string[] values) : this()
        {
            var items = new CellValue[values.Length];
            for (int i = 0; i < values.Length; i++)
                items[i] = new CellValue(values[i]);
            SetValue(new ArrayConstants(1, values.Length, items));
        }

        public ValueType Type => _valueType;
        internal ValueType ValueType => _valueType;
        internal double Number => _number;
        internal CalcError Error { get => _error; set => SetValue(value); }
        internal string Text => _text;
        internal ValueType Type2 => _valueType;
        internal bool Logical => _boolean;
        internal DateTime DateTime => _date;
        internal TimeSpan TimeSpan => _timeSpan;

        /// <summary>The value as an object (<see cref="GetValue"/>).</summary>
        internal object Box() => GetValue();

        /// <summary>An xsd:boolean as stored in the file ("1"/"true" or "0"/"false").</summary>
        internal static bool BooleanStringToValue(string value) => value == "1" || value == "true";

        internal bool IsValid() => _valueType != InvalidType;

        internal object Object
        {
            get => _obj;
            set { _obj = value; _valueType = ValueType.Object; }
        }

        internal DelegateValue Delegate
        {
            get => _delegate;
            set { _delegate = value; _valueType = ValueType.Delegate; }
        }

        public void Reset()
        {
            _valueType = ValueType.Empty;
            _text = null;
            _obj = null;
            _delegate = null;
            _valuesArray = null;
            _refSource = null;
        }

        /// <summary>
        /// Keeps the first range of a reference value (an array of references, as OFFSET gives over
        /// arrays).
        /// </summary>
        internal void SetReference(Value value)
        {
            _refSource = value._refSource;
            _range = value.GetReference();
            _valueType = ValueType.Reference;
        }

        internal void GetReference(out IReferenceSource source, out RangeReference range)
        {
            source = _refSource;
            range = _range;
        }

        internal void GetReference(out IReferenceSource source, out int row, out int column, out int row2, out int column2)
        {
            source = _refSource;
            row = _range.Row;
            column = _range.Column;
            row2 = _range.Row2;
            column2 = _range.Column2;
        }

        internal void SetPrimitiveValue(IReadonlyPrimitiveValue value)
        {
            if (value is PrimitiveValue p)
            {
                SetValue(p);
                return;
            }
            switch (value.ValueType)
            {
                case PrimitiveValueType.Empty: Reset(); break;
                case PrimitiveValueType.Error: SetValue(value.GetError()); break;
                case PrimitiveValueType.Logical: SetValue(value.GetLogical()); break;
                case PrimitiveValueType.Text: SetValue(value.GetText()); break;
                case PrimitiveValueType.Number: SetValue(value.GetNumber()); break;
                case PrimitiveValueType.DateTime: SetValue(value.GetDate()); break;
                case PrimitiveValueType.TimeSpan: SetValue(value.GetTime()); break;
                default: Object = value.GetObject(); break;
            }
        }

        internal double GetNumber(IEvaluationContext context) => ToPrimitive().GetNumber(context);

        internal string GetText(EvaluationContext context) => ToPrimitive().GetText(context);

        internal bool GetLogical(IEvaluationContext context) => ToPrimitive().GetLogical(context);

        private PrimitiveValue ToPrimitive()
        {
            var p = new PrimitiveValue();
            if (_valueType != ValueType.Reference)
                p.SetValue(ref this);
            return p;
        }

        /// <summary>
        /// Compares as lookups do (see <see cref="PrimitiveValue.CompareTo"/>); with strict, a number
        /// and a text never compare equal and text compares with case.
        /// </summary>
        internal int CompareTo(EvaluationContext context, ref CellValue other, bool strict)
        {
            int rank1 = PrimitiveValue.Rank(_valueType), rank2 = PrimitiveValue.Rank(other._valueType);
            if (rank1 != rank2)
                return rank1 < rank2 ? -1 : 1;
            if (rank1 == 1 && strict)
            {
                int r = string.CompareOrdinal(_text, other._text);
                return r < 0 ? -1 : r > 0 ? 1 : 0;
            }
            var p = ToPrimitive();
            return p.CompareTo(context, other.ToPrimitive());
        }

        /// <summary>
        /// XLOOKUP's order: as <see cref="CompareTo"/>, but text compares without case.
        /// </summary>
        internal int CompareToXLookup(EvaluationContext context, ref CellValue other, bool strict)
        {
            return CompareTo(context, ref other, false);
        }

        internal void SetZero() => SetValue(0d);

        internal void SetValue(int value) => SetValue((double)value);

        internal void SetIntegerValue(int value)
        {
            _integer = value;
            _valueType = ValueType.Integer;
        }

        public void SetValue(double value)
        {
            _number = value;
            _valueType = ValueType.Number;
        }

        internal void SetValue(EvaluationContext context, double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                SetValue(CalcError.Number);
            else
                SetValue(value);
        }

        public void SetValue(string value)
        {
            _text = value;
            _valueType = ValueType.Text;
        }

        internal void SetValue(EvaluationContext context, string value)
        {
            if (value != null && value.Length > EvaluationContext.STRING_LIMITATION)
                SetValue(CalcError.Value);
            else
                SetValue(value ?? string.Empty);
        }

        public void SetValue(bool value)
        {
            _boolean = value;
            _valueType = ValueType.Logical;
        }

        public void SetValue(CalcError value)
        {
            _error = value;
            _valueType = ValueType.Error;
        }

        public void SetValue(DateTime value)
        {
            _date = value;
            _valueType = ValueType.DateTime;
        }

        public void SetValue(TimeSpan value)
        {
            _timeSpan = value;
            _valueType = ValueType.TimeSpan;
        }

        internal void SetValue(ArrayConstants value)
        {
            _valuesArray = value;
            _valueType = ValueType.ValuesArray;
        }

        internal void SetValue(PrimitiveValue value)
        {
            switch (_valueType = value._valueType)
            {
                case ValueType.Error: _error = value._error; break;
                case ValueType.Logical: _boolean = value._boolean; break;
                case ValueType.Text: _text = value._text; break;
                case ValueType.Number: _number = value._number; break;
                case ValueType.DateTime: _date = value._date; break;
                case ValueType.TimeSpan: _timeSpan = value._timeSpan; break;
                case ValueType.Object: _obj = value._obj; break;
                case ValueType.Delegate: _delegate = value._delegate; break;
                case ValueType.ValuesArray: _valuesArray = value._valuesArray; break;
                case ValueType.Empty: break;
                default: SetValue(CalcError.Value); break;
            }
        }

        /// <summary>
        /// Types the value from its CLR type, as <see cref="PrimitiveValue.SetValue(object, bool)"/> does.
        /// </summary>
        public void SetValue(object value, bool directValue = false)
        {
            var p = new PrimitiveValue();
            p.SetValue(value, directValue);
            SetValue(p);
        }

        public object GetValue()
        {
            switch (_valueType)
            {
                case ValueType.Error: return _error;
                case ValueType.Logical: return _boolean;
                case ValueType.Text: return _text;
                case ValueType.Number: return _number;
                case ValueType.DateTime: return _date;
                case ValueType.TimeSpan: return _timeSpan;
                case ValueType.Object: return _obj;
                case ValueType.ValuesArray: return _valuesArray;
            }
            return null;
        }

        public override string ToString() => GetValue()?.ToString() ?? string.Empty;

        /// <summary>Same value type and same value (text compared with case).</summary>
        internal bool Equals(ref CellValue other) => _valueType == other._valueType && new EvaluationComparer(null, false).Equals(this, other);

        /// <summary>
        /// Compares cell values as lookups do: by type and value, numbers, dates and times by their
        /// serials, text with or without case.
        /// </summary>
        internal sealed class EvaluationComparer : IEqualityComparer<CellValue>
        {
            private readonly EvaluationContext _context;
            private readonly bool _ignoreCase;

            public EvaluationComparer(EvaluationContext context, bool ignoreCase)
            {
                _context = context;
                _ignoreCase = ignoreCase;
            }

            private double Number(ref CellValue v)
            {
                switch (v._valueType)
                {
                    case ValueType.DateTime: return CalcHelper.ToNumber(v._date, _context != null && _context._date1904, _context != null && _context.ExcelDateTimeCompatible);
                    case ValueType.TimeSpan: return CalcHelper.ToNumber(v._timeSpan);
                    case ValueType.Empty: return 0;
                }
                return v._number;
            }

            public bool Equals(CellValue x, CellValue y)
            {
                int r1 = PrimitiveValue.Rank(x._valueType), r2 = PrimitiveValue.Rank(y._valueType);
                if (r1 != r2)
                    return false;
                switch (r1)
                {
                    case 0: return Number(ref x) == Number(ref y);
                    case 1: return string.Equals(x._text, y._text, _ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
                    case 2: return x._boolean == y._boolean;
                    case 3: return x._error == y._error;
                }
                return Equals(x._obj, y._obj) && x._delegate == y._delegate;
            }

            public int GetHashCode(CellValue obj)
            {
                switch (PrimitiveValue.Rank(obj._valueType))
                {
                    case 0: return Number(ref obj).GetHashCode();
                    case 1: return obj._text == null ? 0 : _ignoreCase ? StringComparer.OrdinalIgnoreCase.GetHashCode(obj._text) : obj._text.GetHashCode();
                    case 2: return obj._boolean ? 1 : 2;
                    case 3: return 3 + (int)obj._error;
                }
                return obj._obj?.GetHashCode() ?? 0;
            }
        }
    }
}
