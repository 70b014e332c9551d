using System;
using System.Globalization;

namespace Infragistics.Documents.Excel.CalcEngine
{
    /// <summary>
    /// A value that the calculation engine works on: a number, text, boolean, date, error, an array
    /// of values (an <see cref="ArrayProxy"/>, such as the values of a region), or nothing.
    /// </summary>
    public class ExcelCalcValue
    {
        // Days from 1899-12-30 (serial 0 of the 1900 system, leap-year bug included) to 1904-01-01.
        private const double Days1900To1904 = 1462;

        private readonly object value;
        private CultureInfo culture;
        private Workbook workbook;

        public ExcelCalcValue() { }

        public ExcelCalcValue(object value)
        {
            ExcelCalcValue other = value as ExcelCalcValue;
            this.value = other != null ? other.value : value;
        }

        internal ExcelCalcValue(object value, CultureInfo culture, Workbook workbook)
            : this(value)
        {
            this.culture = culture;
            this.workbook = workbook;
        }

        public object Value { get { return this.value; } }

        public CultureInfo Culture
        {
            get { return this.culture ?? CultureInfo.CurrentCulture; }
            internal set { this.culture = value; }
        }

        public Workbook Workbook
        {
            get { return this.workbook; }
            internal set { this.workbook = value; }
        }

        public bool IsNull { get { return this.value == null || this.value is DBNull; } }
        public bool IsError { get { return this.value is ExcelCalcErrorValue; } }
        public bool IsString { get { return this.value is string; } }
        public bool IsBoolean { get { return this.value is bool; } }
        public bool IsDateTime { get { return this.value is DateTime; } }
        public bool IsArray { get { return this.value is ArrayProxy; } }

        /// <summary>True where the value is a reference to cells, not yet read.</summary>
        internal bool IsReference { get { return this.value is FormulaUtilities.CalcEngine.IExcelCalcReference; } }

        internal FormulaUtilities.CalcEngine.IExcelCalcReference ToReference()
        {
            return this.value as FormulaUtilities.CalcEngine.IExcelCalcReference;
        }

        /// <summary>True for TRUE, a number other than 0 or text that reads as either.</summary>
        internal bool IsTrue(CultureInfo culture)
        {
            if (this.IsError || this.IsArray || this.IsReference)
                return false;

            if (this.value is string)
            {
                bool result;
                if (bool.TryParse((string)this.value, out result))
                    return result;
            }

            double number;
            return this.ToDouble(out number) && number != 0 && (this.value is string == false || double.TryParse((string)this.value, NumberStyles.Float, culture ?? this.Culture, out number));
        }

        public bool IsNumber
        {
            get
            {
                return this.value is double || this.value is int || this.value is long || this.value is short
                    || this.value is decimal || this.value is float || this.value is byte;
            }
        }

        /// <summary>The values of an array, column by column; null for a single value.</summary>
        internal ExcelCalcValue[] ToArray()
        {
            ArrayProxy proxy = this.value as ArrayProxy;
            return proxy == null ? null : new System.Collections.Generic.List<ExcelCalcValue>(proxy).ToArray();
        }

        /// <summary>The array, or a one-item array of a single value.</summary>
        public ArrayProxy ToArrayProxy()
        {
            ArrayProxy proxy = this.value as ArrayProxy;
            return proxy ?? new CLRArrayProxy(this);
        }

        /// <summary>The calculation the value takes part in, handed on to the values of an array.</summary>
        internal object CalculationContext { get; set; }

        /// <summary>Whether the value came from a reference that is resolved while calculating.</summary>
        internal bool IsDynamicReference { get; set; }

        public ExcelCalcErrorValue ToErrorValue()
        {
            ExcelCalcErrorValue error = this.value as ExcelCalcErrorValue;
            if (error != null)
                return error;

            return new ExcelCalcErrorValue(ExcelCalcErrorCode.Value);
        }

        public double ToDouble()
        {
            double result;
            if (this.ToDouble(out result))
                return result;

            throw new UltraCalcErrorException(this.IsError ? this.ToErrorValue() : new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
        }

        public bool ToDouble(out double result)
        {
            result = 0;
            if (this.IsNull)
                return true;
            if (this.value is bool)
            {
                result = (bool)this.value ? 1 : 0;
                return true;
            }
            if (this.value is DateTime)
            {
                double? serial = DateTimeToExcelDate(this.workbook, (DateTime)this.value);
                result = serial ?? 0;
                return serial.HasValue;
            }
            if (this.value is string)
            {
                string text = ((string)this.value).Trim();
                if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, this.Culture, out result))
                    return true;

                DateTime date;
                if (DateTime.TryParse(text, this.Culture, DateTimeStyles.None, out date))
                {
                    double? serial = DateTimeToExcelDate(this.workbook, date);
                    result = serial ?? 0;
                    return serial.HasValue;
                }
                return false;
            }
            if (this.value is IConvertible && !(this.value is ArrayProxy))
            {
                result = Convert.ToDouble(this.value, CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }

        public int ToInt32() { return this.ToInt(); }

        /// <summary>The value itself: a cell's value once references are resolved.</summary>
        public object GetResolvedValue() { return this.value; }

        public decimal ToDecimal() { return (decimal)this.ToDouble(); }

        public int ToInt() { return (int)this.ToDouble(); }

        public long ToInt64() { return (long)this.ToDouble(); }

        public bool ToBoolean()
        {
            if (this.value is bool)
                return (bool)this.value;

            if (this.value is string)
            {
                bool result;
                if (bool.TryParse((string)this.value, out result))
                    return result;
            }
            return this.ToDouble() != 0;
        }

        public DateTime ToDateTime()
        {
            DateTime result;
            if (this.ToDateTimeHelper(this.Culture, out result, true, true))
                return result;

            throw new UltraCalcErrorException(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
        }

        /// <summary>
        /// Converts the value to a date. Text is parsed with the culture when allowStrings is true; a
        /// number is taken as a serial date when allowNumbers is true.
        /// </summary>
        internal bool ToDateTimeHelper(CultureInfo cultureInfo, out DateTime result, bool allowStrings, bool allowNumbers)
        {
            result = DateTime.MinValue;
            if (this.value is DateTime)
            {
                result = (DateTime)this.value;
                return true;
            }
            if (this.value is string)
            {
                if (!allowStrings)
                    return false;
                return DateTime.TryParse((string)this.value, cultureInfo ?? this.Culture, DateTimeStyles.None, out result);
            }
            if (!allowNumbers || this.IsError)
                return false;

            double serial;
            if (!this.ToDouble(out serial))
                return false;

            DateTime? date = ExcelDateToDateTime(this.workbook, serial);
            if (date == null)
                return false;

            result = date.Value;
            return true;
        }

        public override string ToString()
        {
            if (this.IsNull)
                return string.Empty;
            if (this.IsArray)
                throw new UltraCalcErrorException(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
            if (this.value is bool)
                return (bool)this.value ? "TRUE" : "FALSE";
            if (this.value is double)
                return ((double)this.value).ToString(this.Culture);
            return Convert.ToString(this.value, this.Culture);
        }

        /// <summary>Returns the serial number of a date in the workbook's date system, or null before its first day.</summary>
        public static double? DateTimeToExcelDate(Workbook workbook, DateTime dateTime)
        {
            double serial = dateTime.ToOADate();

            // Serial 60 is the 29th of February 1900 that the 1900 system counts although it never
            // was; dates before it are one lower than their OLE numbers.
            if (serial < 61)
                serial -= 1;

            if (workbook != null && workbook.DateSystem == DateSystem.From1904)
                serial -= Days1900To1904;

            if (serial < 0)
                return null;

            return serial;
        }

        /// <summary>Returns the serial number of the time of day alone: the fraction of a day.</summary>
        public static double TimeOfDayToExcelDate(DateTime dateTime)
        {
            return dateTime.TimeOfDay.TotalDays;
        }

        /// <summary>Returns a time span as a fraction of a day; whole days are kept only when allowed.</summary>
        public static double TimeOfDayToExcelDate(TimeSpan time, bool allowDays)
        {
            double days = time.TotalDays;
            return allowDays ? days : days - Math.Floor(days);
        }

        /// <summary>Returns the date of a serial number in the workbook's date system, or null when out of range.</summary>
        public static DateTime? ExcelDateToDateTime(Workbook workbook, double serial)
        {
            if (workbook != null && workbook.DateSystem == DateSystem.From1904)
                serial += Days1900To1904;
            else if (serial < 61)
                serial += 1;

            if (serial < 0 || serial >= 2958466)
                return null;

            return DateTime.FromOADate(serial);
        }
    }
}
