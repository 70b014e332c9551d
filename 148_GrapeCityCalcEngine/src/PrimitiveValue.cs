using System;
using System.Globalization;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// One scalar operand or cell value: empty, error, logical, text, number, date, time, an object
    /// or a lambda. <see cref="Value"/> adds references and arrays on the same fields; <see cref="CellValue"/>
    /// is the struct form that arrays and cells store.
    /// </summary>
    public class PrimitiveValue : IPrimitiveValue, IReadonlyPrimitiveValue
    {
        internal ValueType _valueType;
        internal CalcError _error;
        internal bool _boolean;
        internal int _integer;
        internal double _number;
        internal string _text;
        internal DateTime _date;
        internal TimeSpan _timeSpan;
        internal object _obj;
        internal DelegateValue _delegate;
        internal ArrayConstants _valuesArray;
        internal IReferenceSource _refSource;

        /// <summary>
        /// Shared empty value and shared number 0, compared by reference (the spreadsheet engine marks
        /// "no value" and "minimum/maximum 0" with them); never write to them.
        /// </summary>
        internal static readonly PrimitiveValue EMPTY = new PrimitiveValue();
        internal static readonly PrimitiveValue ZERO = new PrimitiveValue(0.0);

        public PrimitiveValue()
        {
        }

        internal PrimitiveValue(ref CellValue value)
        {
            SetValue(ref value);
        }

        public PrimitiveValue(bool value) => SetValue(value);
        public PrimitiveValue(double value) => SetValue(value);
        public PrimitiveValue(string value) => SetValue(value);
        public PrimitiveValue(CalcError value) => SetValue(value);

        public ValueType ValueType => _valueType;

        PrimitiveValueType IReadonlyPrimitiveValue.ValueType => (PrimitiveValueType)_valueType;

        internal double Number => _number;
        internal CalcError Error => _error;
        internal bool IsError => _valueType == CalcEngine.ValueType.Error;
        internal string Text => _text;
        internal object Object => _obj;
        internal DateTime Date => _date;
        internal bool Boolean => _boolean;

        #region set

        public void Reset()
        {
            _valueType = CalcEngine.ValueType.Empty;
            _text = null;
            _obj = null;
            _delegate = null;
            _valuesArray = null;
            _refSource = null;
        }

        internal void SetZero()
        {
            _number = 0;
            _valueType = CalcEngine.ValueType.Number;
        }

        public void SetValue(CalcError value)
        {
            _error = value;
            _valueType = CalcEngine.ValueType.Error;
        }

        public void SetValue(bool value)
        {
            _boolean = value;
            _valueType = CalcEngine.ValueType.Logical;
        }

        internal void SetValue(int value) => SetValue((double)value);

        internal void SetValue(ref CellValue value, bool directValue) => SetValue(ref value);

        /// <summary>
        /// A date or time becomes its serial number (days, in the 1900 or the 1904 date system); other values stay.
        /// </summary>
        internal void SetDateTimeValueAsNumber(bool date1904, bool excelDateTimeCompatible)
        {
            switch (_valueType)
            {
                case CalcEngine.ValueType.DateTime: SetValue(_date.ToNumber(date1904, excelDateTimeCompatible)); break;
                case CalcEngine.ValueType.TimeSpan: SetValue(_timeSpan.TotalDays); break;
            }
        }

        internal void SetValue(double value)
        {
            _number = value;
            _valueType = CalcEngine.ValueType.Number;
        }

        internal void SetValue(string value)
        {
            _text = value;
            _valueType = CalcEngine.ValueType.Text;
        }

        public void SetValue(DateTime value)
        {
            _date = value;
            _valueType = CalcEngine.ValueType.DateTime;
        }

        public void SetValue(TimeSpan value)
        {
            _timeSpan = value;
            _valueType = CalcEngine.ValueType.TimeSpan;
        }

        internal void SetValue(DelegateValue value)
        {
            _delegate = value;
            _valueType = CalcEngine.ValueType.Delegate;
        }

        internal void SetCustomValue(object value)
        {
            _obj = value;
            _valueType = CalcEngine.ValueType.Object;
        }

        public void SetValue(IEvaluationContext context, double value)
        {
            // Infinite and NaN results are no numbers in a sheet: they become #NUM!.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                SetValue(CalcError.Number);
                return;
            }
            SetValue(value);
        }

        public void SetValue(IEvaluationContext context, string value)
        {
            if (value != null && value.Length > EvaluationContext.STRING_LIMITATION)
            {
                SetValue(CalcError.Value);
                return;
            }
            SetValue(value ?? string.Empty);
        }

        /// <summary>
        /// Types the value from its CLR type. With directValue, any other object is kept as it is;
        /// otherwise it is kept as an object value too, and a null becomes Empty.
        /// </summary>
        public void SetValue(object value, bool directValue = false)
        {
            switch (value)
            {
                case null: Reset(); return;
                case double d: SetValue(d); return;
                case string s: SetValue(s); return;
                case bool b: SetValue(b); return;
                case CalcError e: SetValue(e); return;
                case DateTime dt: SetValue(dt); return;
                case TimeSpan ts: SetValue(ts); return;
                case int i: SetValue((double)i); return;
                case long l: SetValue((double)l); return;
                case float f: SetValue((double)f); return;
                case decimal m: SetValue((double)m); return;
                case short sh: SetValue((double)sh); return;
                case byte by: SetValue((double)by); return;
                case uint ui: SetValue((double)ui); return;
                case ulong ul: SetValue((double)ul); return;
                case char c: SetValue(c.ToString()); return;
                case DelegateValue dv: SetValue(dv); return;
                case IReadonlyPrimitiveValue p when !directValue: SetValue(p.GetObject(null), true); return;
            }
            SetCustomValue(value);
        }

        internal void SetValue(ref CellValue value)
        {
            switch (_valueType = value._valueType)
            {
                case CalcEngine.ValueType.Error: _error = value._error; break;
                case CalcEngine.ValueType.Logical: _boolean = value._boolean; break;
                case CalcEngine.ValueType.Text: _text = value._text; break;
                case CalcEngine.ValueType.Number: _number = value._number; break;
                case CalcEngine.ValueType.DateTime: _date = value._date; break;
                case CalcEngine.ValueType.TimeSpan: _timeSpan = value._timeSpan; break;
                case CalcEngine.ValueType.Object: _obj = value._obj; break;
                case CalcEngine.ValueType.Delegate: _delegate = value._delegate; break;
                case CalcEngine.ValueType.ValuesArray: _valuesArray = value._valuesArray; break;
            }
        }

        /// <summary>
        /// Copies a value given through its read-only interface: a <see cref="PrimitiveValue"/> as
        /// <see cref="SetValue(EvaluationContext, PrimitiveValue)"/> does, any other by its type (as
        /// CellValue.SetPrimitiveValue reads it).
        /// </summary>
        internal void SetValue(EvaluationContext context, IReadonlyPrimitiveValue value)
        {
            if (value is PrimitiveValue primitive)
            {
                SetValue(context, primitive);
                return;
            }
            switch (value.ValueType)
            {
                case PrimitiveValueType.Empty: Reset(); break;
                case PrimitiveValueType.Error: SetValue(value.GetError(context)); break;
                case PrimitiveValueType.Logical: SetValue(value.GetLogical(context)); break;
                case PrimitiveValueType.Text: SetValue(value.GetText(context)); break;
                case PrimitiveValueType.Number: SetValue(value.GetNumber(context)); break;
                case PrimitiveValueType.DateTime: SetValue(value.GetDate(context)); break;
                case PrimitiveValueType.TimeSpan: SetValue(value.GetTime(context)); break;
                default: SetValue(value.GetObject(context), true); break;
            }
        }

        /// <summary>
        /// Copies a primitive value; <see cref="Value"/> also copies references and arrays.
        /// </summary>
        internal virtual void SetValue(EvaluationContext context, PrimitiveValue value)
        {
            _valueType = value._valueType;
            _error = value._error;
            _boolean = value._boolean;
            _text = value._text;
            _number = value._number;
            _date = value._date;
            _timeSpan = value._timeSpan;
            _obj = value._obj;
            _delegate = value._delegate;
        }

        #endregion

        #region get

        public virtual object GetValue()
        {
            switch (_valueType)
            {
                case CalcEngine.ValueType.Error: return _error;
                case CalcEngine.ValueType.Logical: return _boolean;
                case CalcEngine.ValueType.Text: return _text;
                case CalcEngine.ValueType.Number: return _number;
                case CalcEngine.ValueType.DateTime: return _date;
                case CalcEngine.ValueType.TimeSpan: return _timeSpan;
                case CalcEngine.ValueType.Object: return _obj;
            }
            return null;
        }

        /// <summary>
        /// The getters read a reference or an array of a <see cref="Value"/> first: in place, or into
        /// a copy with makeCopy.
        /// </summary>
        internal double GetNumber(EvaluationContext context, bool catchError = true, bool makeCopy = false, bool allowFullRowColumnReferences = false, bool forceRoundToExcelSignificantFigures = false, bool refAsArray = false)
        {
            var primitive = refAsArray && context != null && this is Value value ? value.ReadReferenceAsArray(context).Primitive(context, makeCopy) : Primitive(context, makeCopy);
            double number = primitive.GetNumber((IEvaluationContext)context, catchError);
            // The spreadsheet keeps 15 significant digits (MIN compares numbers rounded so).
            return forceRoundToExcelSignificantFigures ? double.Parse(number.ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : number;
        }

        internal string GetText(EvaluationContext context, bool catchError = true, bool makeCopy = false, bool allowFullRowColumnReferences = false)
            => Primitive(context, makeCopy).GetText((IEvaluationContext)context, catchError);

        internal bool GetLogical(EvaluationContext context, bool catchError = true, bool makeCopy = false)
            => Primitive(context, makeCopy).GetLogical((IEvaluationContext)context, catchError);

        private PrimitiveValue Primitive(EvaluationContext context, bool makeCopy)
        {
            if (_valueType < CalcEngine.ValueType.ValuesArray || context == null || !(this is Value value))
                return this;
            if (makeCopy)
            {
                var copy = new Value();
                copy.SetValue(context, value);
                copy.ReadValueFromNonPrimitive(context);
                return copy;
            }
            value.ReadValueFromNonPrimitive(context);
            return this;
        }

        public double GetNumber(IEvaluationContext context = null, bool catchError = true)
        {
            var c = context as EvaluationContext;
            switch (_valueType)
            {
                case CalcEngine.ValueType.Empty: return 0;
                case CalcEngine.ValueType.Number: return _number;
                case CalcEngine.ValueType.Logical: return _boolean ? 1 : 0;
                case CalcEngine.ValueType.DateTime: return CalcHelper.ToNumber(_date, c != null && c._date1904, c != null && c.ExcelDateTimeCompatible);
                case CalcEngine.ValueType.TimeSpan: return CalcHelper.ToNumber(_timeSpan);
                case CalcEngine.ValueType.Text:
                    return CalcHelper.TextToNumber(c, _text, catchError);
                case CalcEngine.ValueType.Error:
                    return Fail(c, _error, catchError);
            }
            return Fail(c, CalcError.Value, catchError);
        }

        public string GetText(IEvaluationContext context = null, bool catchError = true)
        {
            var c = context as EvaluationContext;
            switch (_valueType)
            {
                case CalcEngine.ValueType.Empty: return string.Empty;
                case CalcEngine.ValueType.Text: return _text;
                case CalcEngine.ValueType.Number: return c != null ? c.ConvertToString(_number) : CalcHelper.ConvertToString(_number, CultureInfo.CurrentCulture);
                case CalcEngine.ValueType.Logical: return _boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;
                case CalcEngine.ValueType.DateTime: return c != null ? c.ConvertToString(GetNumber(c)) : _date.ToString(CultureInfo.CurrentCulture);
                case CalcEngine.ValueType.TimeSpan: return c != null ? c.ConvertToString(GetNumber(c)) : _timeSpan.ToString();
                case CalcEngine.ValueType.Error:
                    Fail(c, _error, catchError);
                    return FormulaEngine.ERROR_2_STRING_MAP[(int)_error];
                case CalcEngine.ValueType.Object: return _obj?.ToString() ?? string.Empty;
            }
            Fail(c, CalcError.Value, catchError);
            return string.Empty;
        }

        public bool GetLogical(IEvaluationContext context = null, bool catchError = true)
        {
            var c = context as EvaluationContext;
            switch (_valueType)
            {
                case CalcEngine.ValueType.Empty: return false;
                case CalcEngine.ValueType.Logical: return _boolean;
                case CalcEngine.ValueType.Number: return _number != 0;
                case CalcEngine.ValueType.DateTime:
                case CalcEngine.ValueType.TimeSpan: return GetNumber(c) != 0;
                case CalcEngine.ValueType.Text:
                    if (string.Equals(_text, BuiltInDatas.TRUE, StringComparison.OrdinalIgnoreCase)) return true;
                    if (string.Equals(_text, BuiltInDatas.FALSE, StringComparison.OrdinalIgnoreCase)) return false;
                    Fail(c, CalcError.Value, catchError);
                    return false;
                case CalcEngine.ValueType.Error:
                    Fail(c, _error, catchError);
                    return false;
            }
            Fail(c, CalcError.Value, catchError);
            return false;
        }

        public CalcError GetError(IEvaluationContext context = null)
        {
            return _valueType == CalcEngine.ValueType.Error ? _error : CalcError.None;
        }

        public DateTime GetDate(IEvaluationContext context = null, bool catchError = true)
        {
            if (_valueType == CalcEngine.ValueType.DateTime)
                return _date;
            var c = context as EvaluationContext;
            double number = GetNumber(c, catchError);
            bool date1904 = c != null && c._date1904, compatible = c != null && c.ExcelDateTimeCompatible;
            if (CalcHelper.IsDateValid(number, date1904, compatible))
                return CalcHelper.ToDate(number, date1904, compatible);
            Fail(c, CalcError.Value, catchError);
            return default(DateTime);
        }

        public TimeSpan GetTime(IEvaluationContext context = null, bool catchError = true)
        {
            if (_valueType == CalcEngine.ValueType.TimeSpan)
                return _timeSpan;
            return CalcHelper.ToTimeSpan(GetNumber(context, catchError));
        }

        public object GetObject(IEvaluationContext context = null, bool catchError = true)
        {
            switch (_valueType)
            {
                case CalcEngine.ValueType.Empty: return null;
                case CalcEngine.ValueType.Error: return _error;
                case CalcEngine.ValueType.Logical: return _boolean;
                case CalcEngine.ValueType.Text: return _text;
                case CalcEngine.ValueType.Number: return _number;
                case CalcEngine.ValueType.DateTime: return _date;
                case CalcEngine.ValueType.TimeSpan: return _timeSpan;
                case CalcEngine.ValueType.Object: return _obj;
                case CalcEngine.ValueType.Delegate: return _delegate;
            }
            return null;
        }

        /// <summary>
        /// Sheet order: numbers (dates and times as their serials, an empty value as 0) before text,
        /// text before logical values, those before errors; text compares without case.
        /// </summary>
        public int CompareTo(IEvaluationContext context, IPrimitiveValue value)
        {
            int rank1 = Rank(_valueType), rank2 = Rank((CalcEngine.ValueType)value.ValueType);
            if (rank1 != rank2)
                return rank1 < rank2 ? -1 : 1;
            switch (rank1)
            {
                case 0: return GetNumber(context, false).CompareTo(value.GetNumber(context, false));
                case 1:
                    var c = context as EvaluationContext;
                    var culture = c != null ? c.Culture : CultureInfo.CurrentCulture;
                    int r = string.Compare(GetText(context, false), value.GetText(context, false), culture, CompareOptions.IgnoreCase);
                    return r < 0 ? -1 : r > 0 ? 1 : 0;
                case 2: return GetLogical(context, false).CompareTo(value.GetLogical(context, false));
                case 3: return GetError(context).CompareTo(value.GetError(context));
            }
            return 0;
        }

        /// <summary>
        /// Compares a number with a value in sheet order (see <see cref="CompareTo"/>).
        /// </summary>
        internal static int Compare(EvaluationContext context, double number, PrimitiveValue value)
        {
            return new PrimitiveValue(number).CompareTo(context, value);
        }

        internal static int Compare(EvaluationContext context, string text, PrimitiveValue value)
        {
            return new PrimitiveValue(text).CompareTo(context, value);
        }

        /// <summary>
        /// Copies this primitive value into target.
        /// </summary>
        internal void AssignValue(PrimitiveValue target)
        {
            target.SetValue(null, this);
        }

        /// <summary>
        /// Copies this primitive value into a cell value.
        /// </summary>
        internal void AssignValue(EvaluationContext context, ref CellValue target)
        {
            target.SetValue(this);
        }

        internal static int Rank(ValueType type)
        {
            switch (type)
            {
                case CalcEngine.ValueType.Text: return 1;
                case CalcEngine.ValueType.Logical: return 2;
                case CalcEngine.ValueType.Error: return 3;
                case CalcEngine.ValueType.Object:
                case CalcEngine.ValueType.Delegate: return 4;
            }
            return 0;
        }

        private static double Fail(EvaluationContext context, CalcError error, bool catchError)
        {
            if (catchError && context != null && context._calcError == CalcError.None)
                context._calcError = error;
            return 0;
        }

        #endregion

        public override string ToString() => GetObject()?.ToString() ?? string.Empty;
    }
}
