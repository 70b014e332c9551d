/*
 * Holds one validation condition value, either formula text starting with = or a constant
 * converted to suit the validation type, plus the row and column passed to the formula compiler.
 * SetValue and Convert normalize input so numbers become doubles and date or time input becomes
 * serial numbers. A compiled formula is cached on first use by GetFormula or GetDisplayText and
 * cleared when the value changes or the object is cloned. Evaluate and the condition getters serve
 * the criteria classes, while DisplayValue, GetDisplayText and FormatValue turn the stored value
 * back into text, dates or times.
 */
using System;
using GrapeCity.Documents.Excel.Resources;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
    internal class ValidationCell
    {
        private static ILogger Logger = LogHelper.GetLogger<ValidationCell>();

        /// <summary>
        /// _value starts empty; _parsedFormula caches the compiled form of a formula _value and is
        /// reset by SetValue, SetFormula and Clone.
        /// </summary>
        private object _value = string.Empty;
        private bool _isFormula;
        private object _parsedFormula;
        public int row;
        public int column;
        private ValidationType _type;
        public ValidationType GetValidationType()
        {
            return _type;
        }
        /// <summary>
        /// Re-runs SetValue so the stored constant is converted for the new type; a Date or Time
        /// type can make it throw InvalidCastException, and a formula value resets the type to
        /// Custom at once.
        /// </summary>
        public void SetValidationType(ValidationType type, InvariantFormats culture)
        {
            _type = type;
            SetValue(_value, culture);
        }

        public bool IsFormula => _isFormula;

        /// <summary>
        /// Formulas come back as text; Date and Time constants are turned from serial numbers into
        /// DateTime or TimeSpan, so 0.5 under Time becomes 12 hours.
        /// </summary>
        public object DisplayValue
        {
            get
            {
                if (_isFormula)
                {
                    return _value;
                }
                if (GetValidationType() == ValidationType.Date && _value != null)
                {
                    if (_value is double)
                    {
                        return DateSerial.SerialToDateTimeRounded((double)_value);
                    }
                    return DateSerial.SerialToDateTimeRounded(double.Parse(_value.ToString()));
                }
                if (GetValidationType() == ValidationType.Time && _value != null)
                {
                    if (_value is double)
                    {
                        return TimeSpan.FromDays((double)_value);
                    }
                    return TimeSpan.FromDays(double.Parse(_value.ToString()));
                }
                return _value;
            }
        }

        /// <summary>
        /// Returns null when the formula compiles, or the stored text when compiling throws.
        /// </summary>
        public string GetFormulaError(Worksheet4 worksheet)
        {
            try
            {
                GetFormula(worksheet.CalculationOptions);
            }
            catch
            {
                return (string)_value;
            }
            return null;
        }

        /// <summary>
        /// The type is set before conversion so Convert treats date and time input by type.
        /// </summary>
        public ValidationCell(object value, InvariantFormats culture, ValidationType type = ValidationType.Custom)
        {
            _type = type;
            SetValue(Convert(value, culture), culture);
            if (value == null)
                _isFormula = false;
        }

        public ValidationCell(object value, int row, int column, InvariantFormats culture,
            ValidationType type = ValidationType.Custom)
            : this(value, culture, type)
        {
            this.row = row;
            this.column = column;
        }

        private ValidationCell()
        {
        }

        public void SetValue(object value, InvariantFormats culture)
        {
            // Only string input updates _isFormula; a non-string value keeps the previous flag.
            if (value is string)
                _isFormula = value.ToString().StartsWith("=", StringComparison.Ordinal);
            if (_isFormula)
                _type = ValidationType.Custom;
            _value = Convert(value, culture);
            _parsedFormula = null;
        }

        public string GetDisplayText(FormulaFormat format = FormulaFormat.General,
            InvariantFormats culture = null, Worksheet4 worksheet = null)
        {
            object formulaString = null;
            // Only the File format re-renders a formula through the compiler; other formats, or no
            // worksheet, use DisplayValue.
            if (_isFormula && worksheet != null && format == FormulaFormat.File)
            {
                try
                {

                    if (_parsedFormula == null && _value is string)
                    {
                        var f = _value as string;
                        if (f != null)
                        {
                            if (f.StartsWith("="))
                            {
                                f = f.Substring(1);
                            }
                            // This path compiles with the General context while GetFormula uses
                            // DynamicArray; both fill the same cache, so whichever runs first
                            // supplies the compiled formula to the other.
                            if (!string.IsNullOrEmpty(f))
                                _parsedFormula = worksheet.CalculationOptions.CompileFormula(f, row, column, null, false, FormulaContext3.General, true);
                        }
                    }

                    if (_parsedFormula != null)
                        formulaString = worksheet.CalculationOptions.GetFormattedObjectText(_parsedFormula, row, column, false, format, false, false, false);
                    else
                        formulaString = DisplayValue;
                }
                catch (InvalidFormulaException ex)
                {
                    // After a logged error formulaString stays null, so the display text becomes
                    // empty.
                    Logger.LogWarning($"The formula is invalid! [{ex.ToString()}]");
                }
            }
            else
                formulaString = DisplayValue;
            return FormatValue(formulaString, culture);
        }

        public string FormatValue(object value, InvariantFormats provider = null)
        {
            if (provider == null)
                provider = InvariantFormats.e;
            if (value == null)
            {
                return string.Empty;
            }

            if (_isFormula)
            {
                return value.ToString();
            }

            // Date and Time constants are written back as numbers: a DateTime becomes its serial,
            // and a TimeSpan of 6 hours becomes 0.25 in the given provider.
            if (GetValidationType() == ValidationType.Date)
            {
                if (value is DateTime)
                {
                    return (DateSerial.DateTimeToSerialRounded((DateTime)value)).ToString(provider);
                }
            }
            else if (GetValidationType() == ValidationType.Time)
            {
                if (value is TimeSpan)
                {
                    return ((TimeSpan)value).TotalDays.ToString(provider);
                }
            }
            return System.Convert.ToString(value, provider);
        }

        public object Evaluate(CalcContext3 context, int row, int col, bool expandReferenceRanges = false)
        {
            if (_isFormula)
            {
                if (GetFormula(context.CalculationOptions) != null)
                {
                    object result = context.Calculate(_parsedFormula, row, col, true);
                    // Without expansion a two-dimensional result is reduced to its top-left item,
                    // so a range reference yields a single value.
                    if (!expandReferenceRanges)
                    {
                        if (result is object[,] arr)
                            result = arr[0, 0];
                    }
                    return result;
                }
                else
                {
                    // A formula that was not compiled, such as a bare =, evaluates to null.
                    return null;
                }
            }
            else
            {
                // Constants come back typed by validation type, with Date and Time as DateTime and
                // TimeSpan.
                return ConvertToDataObject();
            }
        }

        public object GetFormula(IFormulaValues formulas)
        {
            if (_isFormula)
            {
                // Compiles at most once per value, only when the text has something after the
                // leading = and a compiler is given; otherwise the cache, possibly null, is
                // returned.
                if (_parsedFormula == null)
                    if (formulas != null && (_value is string) && _value.ToString().Length > 1)
                    {
                        var content = _value.ToString().Substring(1);

                        _parsedFormula = formulas.CompileFormula(content, row, column, null, false, FormulaContext3.DynamicArray, true);

                    }
            }
            return _parsedFormula;
        }

        public void SetFormula(object formula, IFormulaValues formulas)
        {
            // Stores the formula as text with a leading =, leaving GetFormula to recompile it on
            // demand.
            _parsedFormula = null;
            string formulaString = formulas.GetFormattedObjectText(formula, row, column, null, FormulaFormat.General, true, false, false);
            _isFormula = true;
            _value = AppendFormulaHead(formulaString);
        }

        public object GetFormulaText(Worksheet4 worksheet, int row, int col, bool expandReferenceRanges)
        {
            // Formula text is rebuilt from the compiled formula at the given row and column;
            // constants return the typed data object.
            if (_isFormula && worksheet != null)
            {
                string formula = worksheet.CalculationOptions.GetFormattedObjectText(GetFormula(worksheet.CalculationOptions), row, col, expandReferenceRanges, FormulaFormat.General, true, false, false);
                return AppendFormulaHead(formula);
            }
            return ConvertToDataObject();
        }

        public object GetFormulaValue(Worksheet4 worksheet)
        {
            return GetFormula(worksheet.CalculationOptions);
        }

        public double? GetNumericCondition(CalcContext3 ctx, int row, int col)
        {
            object result;
            try
            {
                result = Evaluate(ctx, row, col, false);
            }
            catch (InvalidFormulaException ex)
            {
                // The rethrown exception carries the single-cell address being tested.
                throw new InvalidFormulaException("The condition's formula in " + new CellRange4(row, col, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
            }

            // Date and time results are turned into serial days, so the text 06:00 under Time
            // gives 0.25; text that fails to parse falls through to the general numeric
            // conversion.
            if (GetValidationType() == ValidationType.Date)
            {
                if (result is string && !string.IsNullOrEmpty(result.ToString()))
                {
                    DateTime d;
                    if (DateTime.TryParse(result.ToString(), out d))
                    {
                        return DateSerial.DateTimeToSerialRounded(d);
                    }
                }
                else if (result is DateTime)
                {
                    return DateSerial.DateTimeToSerialRounded((DateTime)result);
                }
            }
            else if (GetValidationType() == ValidationType.Time)
            {
                if (result is string && !string.IsNullOrEmpty(result.ToString()))
                {
                    TimeSpan t;
                    if (TimeSpan.TryParse(result.ToString(), out t))
                    {
                        return t.TotalDays;
                    }
                }
                else if (result is TimeSpan)
                {
                    return ((TimeSpan)result).TotalDays;
                }

            }
            return ValueConverter.ToNullableDouble(result, ctx.Workbook.Culture);

        }

        public bool? GetBooleanCondition(CalcContext3 ctx, int row, int col)
        {
            return ValueConverter.ToNullableBool(Evaluate(ctx, row, col, false));
        }

        public ValidationCell Clone()
        {
            var c = (ValidationCell)MemberwiseClone();
            // The clone shares the value but compiles its own formula on first use.
            c._parsedFormula = null;
            return c;
        }

        /// <summary>
        /// Only boxed numeric primitives count; char and bool do not.
        /// </summary>
        public static bool IsNumeric(object value)
        {
            return value is double || value is float || value is decimal || value is long || value is int || value is short || value is sbyte || value is ulong || value is uint || value is ushort || value is byte;
        }

        private object Convert(object value, InvariantFormats culture)
        {
            // Null, empty and formula strings pass through unchanged, so formulas are never
            // converted.
            if (value == null || (value is string)&& string.IsNullOrEmpty(value.ToString())|| value is string && value.ToString().StartsWith("=", StringComparison.Ordinal))
            {
                return value;
            }

            if (IsNumeric(value))
            {
                return System.Convert.ToDouble(value, InvariantFormats.e);
            }


            double result;
            if (GetValidationType() == ValidationType.Date || GetValidationType() == ValidationType.Time)
            {
                // Date and Time values must become numbers: a string like /OADate(2.5)/ yields
                // 2.5, and anything else throws InvalidCastException.
                if (ValueConversion.TryConvertToNumber(value, out result, culture))
                {
                    return result;
                }
                else if (value is string && ((string)value).Contains("OADate"))
                {
                    Regex r = new Regex(@"/OADate\((\d+\.?\d*)\)/", RegexOptions.CultureInvariant);
                    Match m = r.Match(value as string);
                    if (m.Success)
                    {
                        return System.Convert.ToDouble(m.Groups[1].Value, InvariantFormats.e);
                    }
                    throw new InvalidCastException(ResourceStrings.ExceptionInvalidCastNumber2 + value);
                }
                else
                {
                    throw new InvalidCastException(ResourceStrings.ExceptionInvalidCastNumber2 + value);
                }
            }
            else if (value is DateTime || value is TimeSpan)
            {
                // For other types only DateTime and TimeSpan are turned into numbers; other
                // values, such as list text, are stored as given.
                if (ValueConversion.TryConvertToNumber(value, out result, culture))
                {
                    return result;
                }
            }
            return value;
        }


        /// <summary>
        /// A double is read as a count of days, a string is parsed with TimeSpan.TryParse, and any
        /// other value throws InvalidOperationException.
        /// </summary>
        private TimeSpan ConvertToTimeSpanSafe()
        {
            if (_value is TimeSpan)
            {
                return (TimeSpan)_value;
            }
            if (_value is double || _value is long)
            {
                return TimeSpan.FromDays((double)_value);
            }
            TimeSpan result;
            if ((_value is string) && TimeSpan.TryParse(_value.ToString(), out result))
                return result;
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Same order for dates: a double is a serial date, a string is parsed, anything else
        /// throws InvalidOperationException.
        /// </summary>
        private DateTime ConvertToDateTimeSafe()
        {
            if (_value is DateTime)
            {
                return (DateTime)_value;
            }
            if (_value is double || _value is long)
            {
                return DateSerial.SerialToDateTimeRounded((double)_value);
            }
            DateTime result;
            if ((_value is string) && DateTime.TryParse(_value.ToString(), out result))
                return result;
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Adds = unless the text is empty or already starts with it, so A1&gt;0 becomes =A1&gt;0.
        /// </summary>
        private string AppendFormulaHead(string content)
        {
            if (!string.IsNullOrEmpty(content) && content[0] != '=')
                return "=" + content;
            return content;
        }

        /// <summary>
        /// Date and Time constants are converted on every call; any validation type not listed
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private object ConvertToDataObject()
        {
            switch (GetValidationType())
            {
                case ValidationType.None:
                case ValidationType.Whole:
                case ValidationType.Decimal:
                case ValidationType.List:
                case ValidationType.TextLength:
                case ValidationType.Custom:
                    return _value;
                case ValidationType.Date:
                    return ConvertToDateTimeSafe();

                case ValidationType.Time:
                    return ConvertToTimeSpanSafe();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
