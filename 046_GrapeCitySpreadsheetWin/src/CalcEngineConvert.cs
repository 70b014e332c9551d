/*
 * Converts boxed cell values between the numeric, boolean, text, date and duration types the calc
 * engine works with. Dates become OLE Automation dates (days counted from midnight 1899-12-30) and
 * TimeSpans become total days, so dates, durations and plain numbers share one numeric scale. The
 * To* methods return a converted value and turn failures into InvalidCastException. The Try*
 * methods report failure by returning false. The class only holds static members and cannot be
 * instantiated.
 */
using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet.Win;

/// <summary>
/// Use to convert to numeric value.
/// </summary>
/// <remarks>
/// Pay attention:
/// 1.Not all convert methods work like corresponding <see cref="Convert"/> method!
/// 2.Not all numeric type are transferred exactly, some are transferred to double first.
/// </remarks>
internal sealed class CalcEngineConvert
{
    // Fields
    const double MaxDecimalCompatibleToDouble = 7.922816251426434E+28;
    /// <summary>
    /// These bounds are the decimal range expressed as doubles. TryConvert(object, ref decimal)
    /// checks a double against them before casting it, because casting a double outside decimal's
    /// range throws OverflowException.
    /// </summary>
    const double MinDecimalCompatibleToDouble = -7.922816251426434E+28;

    // Constructors
    private CalcEngineConvert()
    {
    }

    /// <summary>
    /// Check whether the given object is a numberic type.
    /// </summary>
    /// <remarks>
    /// The following is the CLR number types: Byte, Decimal, Double, Int16, Int32, Int64, SByte, Single, UInt16, UInt32, UInt64.
    /// </remarks>
    public static bool IsNumber(object value)
    {
        // A null value is never a number.
        if (value is null)
            return false;
        Type type = value.GetType();
        // A boxed enum reports the type code of its underlying integer type, so the !type.IsEnum
        // test below is what keeps enums out. DateTime counts as a number because the converters
        // in this class treat it as an OADate.
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
            case TypeCode.DateTime:
                return !type.IsEnum;
            case TypeCode.Empty:
            case TypeCode.DBNull:
            case TypeCode.Boolean:
            case TypeCode.Char:
            case TypeCode.String:
                return false;
            default:
                // TimeSpan and DateTimeOffset have TypeCode.Object, so they are recognised by type
                // here. Any other object is not a number.
                if (value is TimeSpan || value is DateTimeOffset)
                    return true;
                return false;
        }
    }

    /// <summary>
    /// Check whether value is NaN or Infinity.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    internal static object ToResult(double value)
    {
        // Non-finite results become the #NUM! CalcError and finite ones are returned boxed. For
        // example, 1.0/0 gives CalcError.Num and 2.5 gives 2.5.
        if (double.IsNaN(value) || double.IsInfinity(value))
            return GrapeCity.CalcEngine.CalcError.Num;
        return value;
    }

    /// <summary>
    /// Check whether Double value is NaN or Infinity.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool IsNumberValid(double value)
    {
        // This is the same finite test as ToResult, returned as a flag for callers that handle the
        // error themselves.
        if (double.IsNaN(value) || double.IsInfinity(value))
            return false;
        return true;
    }

    /// <summary>
    /// Returns an boolean value equivalent to the give value.
    /// </summary>
    /// <remarks>
    /// 1". String is pasrsed to Double and will convert to zero(false) or none zero(true).
    /// 2.May throw <see cref="OverflowException"/> when convert from Long, Double etc..
    /// 3.Unsupport type throw exception!
    /// </remarks>
    public static bool ToBool(object value)
    {
        // Any exception raised by the branches or by Convert is replaced by a new
        // InvalidCastException without an inner exception, so callers only need to catch one type.
        try
        {
            if (value is null)
                return false;
            if (value is double)
                return !((double)value).Equals(0);
            if (value is float)
                return !((float)value).Equals(0);
            // This compares against a decimal zero with scale 1 (0.0m). Decimal equality compares
            // values, not scale, so 0m and 0.00m are false as well.
            if (value is decimal)
                return !((decimal)value).Equals(new decimal(0, 0, 0, false, 1));
            if (value is long)
                return !((long)value).Equals(0L);
            if (value is int)
                return !((int)value).Equals(0);
            if (value is short)
                return !((short)value).Equals(0);
            if (value is sbyte)
                return !((sbyte)value).Equals(0);
            if (value is ulong)
                return !((ulong)value).Equals(0L);
            if (value is uint)
                return !((uint)value).Equals(0);
            if (value is ushort)
                return !((ushort)value).Equals(0);
            if (value is byte)
                return !((byte)value).Equals(0);
            if (value is bool)
                return (bool)value;
            // A DateTime is true unless its OADate is exactly 0, which is midnight 1899-12-30. A
            // TimeSpan is true unless it is zero.
            if (value is DateTime)
                return !((DateTime)value).ToOADate().Equals(0);
            if (value is TimeSpan)
                return !((TimeSpan)value).TotalDays.Equals(0);
            // Strings and every remaining type go to Convert.ToBoolean. For a string, that accepts
            // only "true" or "false" text in any letter case. So "1" throws a FormatException,
            // which becomes an InvalidCastException.
            return System.Convert.ToBoolean(value, CultureInfo.CurrentCulture);
        }
        catch
        {
            throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Returns a 32-bit signed integer equivalent to the give value.
    /// </summary>
    /// <remarks>
    /// 1.String is pasrsed to Double. And String "-32,768"->-32768，not -2D^16.
    /// 2.May throw <see cref="OverflowException"/> when convert from UInt, Long, Float, Double, Decimal ect..
    /// 3.Unsupport type throw exception!
    /// </remarks>
    public static int ToInt(object value)
    {
        // As in ToBool, every failure below surfaces as an InvalidCastException.
        try
        {
            if (value is null)
                return 0;
            // Floating values are truncated toward zero: 2.9 gives 2 and -2.9 gives -2.
            if (value is double)
                return (int)(double)value;
            if (value is float)
                return (int)(float)value;
            // An explicit decimal-to-int conversion throws OverflowException when the value is
            // outside the int range. The catch rethrows it as InvalidCastException.
            if (value is decimal)
                return (int)(decimal)value;
            if (value is long)
                return (int)(long)value;
            if (value is int)
                return (int)value;
            // short, sbyte, ushort and byte widen to int without loss.
            if (value is short)
                return (short)value;
            if (value is sbyte)
                return (sbyte)value;
            if (value is ulong)
                return (int)(ulong)value;
            if (value is uint)
                return (int)(uint)value;
            if (value is ushort)
                return (ushort)value;
            if (value is byte)
                return (byte)value;
            if (value is bool)
                return (bool)value ? 1 : 0;
            // Dates are truncated to whole days. For example, 1900-01-01 12:00 is OADate 2.5 and
            // gives 2. A TimeSpan of 36 hours is 1.5 days and gives 1.
            if (value is DateTime)
                return (int)((DateTime)value).ToOADate();
            if (value is TimeSpan)
                return (int)((TimeSpan)value).TotalDays;
            // Strings are parsed as double in the current culture and then truncated like the
            // double branch.
            if (value is string)
                return (int)Double.Parse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture);
            // Other types go through their IConvertible implementation, so the char 'A' gives 65.
            // Types without IConvertible throw, and the catch rewraps that exception.
            return System.Convert.ToInt32(value, CultureInfo.CurrentCulture);
        }
        catch
        {
            throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Returns an 64-bit signed integer equivalent to the give value.
    /// </summary>
    /// <remarks>
    /// Refer <see cref="ToInt"/>.
    /// </remarks>
    internal static long ToLong(object value)
    {
        // The branch order and rules are the same as ToInt, but with a 64-bit result.
        try
        {
            if (value is null)
                return 0L;
            if (value is double)
                return (long)(double)value;
            if (value is float)
                return (long)(float)value;
            if (value is decimal)
                return (long)(decimal)value;
            if (value is long)
                return (long)value;
            if (value is int)
                return (int)value;
            if (value is short)
                return (short)value;
            if (value is sbyte)
                return (sbyte)value;
            if (value is ulong)
                return (long)(ulong)value;
            if (value is uint)
                return (uint)value;
            if (value is ushort)
                return (ushort)value;
            if (value is byte)
                return (byte)value;
            if (value is bool)
                return (bool)value ? 1L : 0L;
            if (value is DateTime)
                return (long)((DateTime)value).ToOADate();
            if (value is TimeSpan)
                return (long)((TimeSpan)value).TotalDays;
            // There is no string branch, so strings reach Convert.ToInt64, which parses integer
            // text only. "12" gives 12, but "1.5" fails and becomes InvalidCastException, whereas
            // ToInt gives 1 for the same text.
            return System.Convert.ToInt64(value, CultureInfo.CurrentCulture);
        }
        catch
        {
            throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Tries to convert a number from string.
    /// </summary>
    /// <param name="value">The input value</param>
    /// <param name="number">The numbers to convert to.</param>
    /// <returns>
    /// False if convert failed. The <paramref name="number"/> argument will be defauted as 0.
    /// </returns>
    public static bool TryToDouble(object value, out double number)
    {
        // Null counts as success with the value 0, unlike both TryConvert overloads, which return
        // false for null.
        if (value is null)
        {
            number = 0.0;
            return true;
        }
        // Presetting number to 0 means every false return below leaves it at 0.
        number = 0.0;
        // A boxed enum reports its underlying type code and can be unboxed to that type, so it
        // converts as its integer value.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        DateTime dateTime;
        switch (typeCode)
        {
            case TypeCode.Boolean:
                number = ((bool)value) ? 1.0 : 0.0;
                break;
            case TypeCode.Byte:
                number = (double)((byte)value);
                break;
            case TypeCode.DateTime:
                dateTime = (DateTime)value;
                // For example, 1900-01-01 00:00 becomes 2.0.
                number = dateTime.ToOADate();
                break;
            case TypeCode.Decimal:
                number = (double)((decimal)value);
                break;
            case TypeCode.Double:
                number = (double)value;
                break;
            case TypeCode.Int16:
                number = (double)((short)value);
                break;
            case TypeCode.Int32:
                number = (double)((int)value);
                break;
            case TypeCode.Int64:
                number = (double)((long)value);
                break;
            case TypeCode.SByte:
                number = (double)((sbyte)value);
                break;
            case TypeCode.Single:
                number = (double)((float)value);
                break;
            case TypeCode.UInt16:
                number = (double)((ushort)value);
                break;
            case TypeCode.UInt32:
                number = (double)((uint)value);
                break;
            case TypeCode.UInt64:
                number = (double)((ulong)value);
                break;
            case TypeCode.String:
                // This parses with NumberStyles.Any in the current culture, which allows signs,
                // group separators, currency symbols and exponents. Under en-US, "-32,768" gives
                // -32768. When TryParse fails it also sets number to 0.
                if (!Double.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
                    return false;
                break;
            case TypeCode.Empty:
            case TypeCode.DBNull:
            // A char is rejected here, even though Convert would give its code point.
            case TypeCode.Char:
                return false;
            default:
                if (value is TimeSpan)
                {
                    number = ((TimeSpan)value).TotalDays;
                    break;
                }
                if (value is DateTimeOffset)
                {
                    // Only the clock time is kept and the offset is dropped, so 08:00+02:00 and
                    // 08:00-05:00 on the same day give the same number.
                    dateTime = ((DateTimeOffset)value).DateTime;
                    number = dateTime.ToOADate();
                    break;
                }
                try
                {
                    number = System.Convert.ToDouble(value, CultureInfo.CurrentCulture);
                }
                catch
                {
                    number = 0.0;
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Convert given value to double.
    /// Supports: bool, byte, sbyte, int, short, long, uin, ushort, ulong, decimal, single, doouble, string, datetime.
    /// </summary>
    /// <remarks>
    /// -32,768，not-2D^16.
    /// </remarks>
    public static double ToDouble(object value)
    {
        // Null gives 0, matching what TryToDouble reports for null.
        if (value is null)
            return 0.0;
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        double result;
        switch (typeCode)
        {
            case TypeCode.Boolean:
                if (!(bool)value)
                    return 0.0;
                return 1.0;
            case TypeCode.Byte:
                return (double)((byte)value);
            case TypeCode.DateTime:
                // A failing OADate conversion is rethrown as InvalidCastException.
                try
                {
                    DateTime dateTime = (DateTime)value;
                    result = dateTime.ToOADate();
                }
                catch
                {
                    throw new InvalidCastException();
                }
                break;
            case TypeCode.Decimal:
                return (double)((decimal)value);
            case TypeCode.Double:
                return (double)value;
            case TypeCode.Int16:
                return (double)((short)value);
            case TypeCode.Int32:
                return (double)((int)value);
            case TypeCode.Int64:
                return (double)((long)value);
            case TypeCode.SByte:
                return (double)((sbyte)value);
            case TypeCode.Single:
                return (double)((float)value);
            case TypeCode.UInt16:
                return (double)((ushort)value);
            case TypeCode.UInt32:
                return (double)((uint)value);
            case TypeCode.UInt64:
                return (double)((ulong)value);
            case TypeCode.String:
                try
                {
                    // This uses the same parsing rules as TryToDouble, but text that cannot be
                    // parsed throws InvalidCastException instead of returning false.
                    result = Double.Parse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture);
                }
                catch
                {
                    throw new InvalidCastException();
                }
                break;
            case TypeCode.Empty:
            case TypeCode.DBNull:
            case TypeCode.Char:
                // Char and DBNull are refused outright.
                throw new InvalidCastException();
            default:
                if (value is TimeSpan)
                {
                    return ((TimeSpan)value).TotalDays;
                }
                if (value is DateTimeOffset)
                {
                    try
                    {
                        DateTime dateTime2 = ((DateTimeOffset)value).DateTime;
                        result = dateTime2.ToOADate();
                    }
                    catch
                    {
                        throw new InvalidCastException();
                    }
                    break;
                }
                // This call is not inside a try, so its exceptions pass through unchanged, for
                // example for a type that lacks IConvertible.
                return System.Convert.ToDouble(value, CultureInfo.CurrentCulture);
        }
        return result;
    }

    /// <summary>
    /// Convert the given value to a Decimal.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="decimalValue"></param>
    /// <returns>
    /// True if convert successed. Then <paramref name="decimalValue"/> is convert result when return true.
    /// </returns>
    /// <remarks>
    /// 1.Support - bool, byte, sbyte, int, short, long, uin, ushort, ulong, decimal, single, doouble, string, datetime.
    /// 2.DateTime - result is the OADate of the given DateTime.
    /// 3.Boolean - false->0,true->1.
    /// 4.Double that no more than 7.922816251426434E+28 and -7.922816251426434E+28 transfer to decimal,else return false.
    /// </remarks>
    public static bool TryConvert(object value, ref decimal decimalValue)
    {
        // On every false return, decimalValue keeps whatever value the caller passed in.
        if (value is null)
            return false;
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        double num;
        switch (typeCode)
        {
            case TypeCode.Byte:
                decimalValue = (decimal)((byte)value);
                break;
            case TypeCode.DateTime:
                decimalValue = (decimal)((DateTime)value).ToOADate();
                break;
            case TypeCode.Decimal:
                decimalValue = (decimal)value;
                break;
            case TypeCode.Double:
                num = (double)value;
                // For example, 12.5 gives 12.5m, while 1e29 is out of range and returns false
                // before the cast.
                if (num >= MinDecimalCompatibleToDouble && num <= MaxDecimalCompatibleToDouble)
                    decimalValue = (decimal)num;
                else
                    return false;
                break;
            case TypeCode.Int16:
                decimalValue = (decimal)((short)value);
                break;
            case TypeCode.Int32:
                decimalValue = (decimal)((int)value);
                break;
            case TypeCode.Int64:
                decimalValue = (decimal)((long)value);
                break;
            case TypeCode.SByte:
                decimalValue = (decimal)((sbyte)value);
                break;
            case TypeCode.Single:
                decimalValue = (decimal)((float)value);
                break;
            case TypeCode.UInt16:
                decimalValue = (decimal)((ushort)value);
                break;
            case TypeCode.UInt32:
                decimalValue = (decimal)((uint)value);
                break;
            case TypeCode.UInt64:
                decimalValue = (decimal)((ulong)value);
                break;
            case TypeCode.Empty:
            case TypeCode.DBNull:
            // Text, char and bool inputs are not converted by this overload. They return false.
            case TypeCode.Boolean:
            case TypeCode.Char:
            case TypeCode.String:
                return false;
            default:
                if (value is TimeSpan)
                    decimalValue = (decimal)((TimeSpan)value).TotalDays;
                else if (value is DateTimeOffset)
                    decimalValue = (decimal)((DateTimeOffset)value).DateTime.ToOADate();
                else
                    return false;
                break;
        }
        return true;
    }

    /// <summary>
    /// Convert the given value to a Double.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="doubleValue"></param>
    /// <returns>
    /// True if convert successed. Then <paramref name="doubleValue"/> is convert result when return true.
    /// </returns>
    /// <remarks>
    /// 1.Support - bool, byte, sbyte, int, short, long, uin, ushort, ulong, decimal, single, doouble, string, datetime.
    /// 2.DateTime - result is the OADate of the given DateTime.
    /// 3.Boolean - false->0,true->1.
    /// </remarks>
    public static bool TryConvert(object value, ref double doubleValue)
    {
        // This overload has the same branches as the decimal one but no range check, since every
        // supported source fits in a double. Null returns false and leaves doubleValue unchanged.
        if (value is null)
            return false;
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Byte:
                doubleValue = (double)((byte)value);
                break;
            case TypeCode.DateTime:
                doubleValue = ((DateTime)value).ToOADate();
                break;
            case TypeCode.Decimal:
                doubleValue = (double)((decimal)value);
                break;
            case TypeCode.Double:
                doubleValue = (double)value;
                break;
            case TypeCode.Int16:
                doubleValue = (double)((short)value);
                break;
            case TypeCode.Int32:
                doubleValue = (double)((int)value);
                break;
            case TypeCode.Int64:
                doubleValue = (double)((long)value);
                break;
            case TypeCode.SByte:
                doubleValue = (double)((sbyte)value);
                break;
            case TypeCode.Single:
                doubleValue = (double)((float)value);
                break;
            case TypeCode.UInt16:
                doubleValue = (double)((ushort)value);
                break;
            case TypeCode.UInt32:
                doubleValue = (double)((uint)value);
                break;
            case TypeCode.UInt64:
                doubleValue = (double)((ulong)value);
                break;
            case TypeCode.Empty:
            case TypeCode.DBNull:
            case TypeCode.Boolean:
            case TypeCode.Char:
            case TypeCode.String:
                return false;
            default:
                if (value is TimeSpan)
                    doubleValue = ((TimeSpan)value).TotalDays;
                else if (value is DateTimeOffset)
                    doubleValue = ((DateTimeOffset)value).DateTime.ToOADate();
                else
                    return false;
                break;
        }
        return true;
    }

    /// <summary>
    /// Returns the string equivalent to the give value.
    /// </summary>
    /// <remarks>true->"TRUE", false->"FALSE".</remarks>
    public static string ToString(object value)
    {
        try
        {
            // Null becomes the empty string.
            if (value is null)
                return "";
            if (value is bool)
                return ((bool)value) ? "TRUE" : "FALSE";
            if (value is string)
                return (string)value;
            // Other values are formatted in the current culture. For example, 1.5 becomes "1,5"
            // under a culture that uses a comma as its decimal separator.
            return System.Convert.ToString(value, CultureInfo.CurrentCulture);
        }
        catch
        {
            throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Returns the DateTime equivalent to the give value.
    /// </summary>
    /// <remarks>
    /// String is pasrsed to DateTime. not include "true" or "false".
    /// </remarks>
    public static DateTime ToDateTime(object value)
    {
        try
        {
            // Numbers are read as OADates. Null and 0 give midnight 1899-12-30, and 1.5 gives
            // 1899-12-31 12:00.
            if (value is null)
                return DateTime.FromOADate(0);
            if (value is double)
                return DateTime.FromOADate((double)value);
            if (value is float)
                return DateTime.FromOADate((float)value);
            if (value is decimal)
                return DateTime.FromOADate((double)((decimal)value));
            if (value is long)
                return DateTime.FromOADate((long)value);
            if (value is int)
                return DateTime.FromOADate((int)value);
            if (value is short)
                return DateTime.FromOADate((short)value);
            if (value is sbyte)
                return DateTime.FromOADate((sbyte)value);
            if (value is ulong)
                return DateTime.FromOADate((ulong)value);
            if (value is uint)
                return DateTime.FromOADate((uint)value);
            if (value is ushort)
                return DateTime.FromOADate((ushort)value);
            if (value is byte)
                return DateTime.FromOADate((byte)value);
            if (value is bool)
                return DateTime.FromOADate((bool)value ? 1 : 0);
            // Strings are parsed using the current culture's date formats. Text such as "true" has
            // no bool branch here, so it fails and becomes InvalidCastException.
            if (value is string)
                return DateTime.Parse((string)value, CultureInfo.CurrentCulture);
            if (value is DateTime)
                return (DateTime)value;
            if (value is TimeSpan)
                return DateTime.FromOADate(((TimeSpan)value).TotalDays);
            // Only the clock time is returned and the offset is dropped.
            if (value is DateTimeOffset)
                return ((DateTimeOffset)value).DateTime;
            // Errors from Convert, and the ArgumentException that FromOADate throws for
            // out-of-range numbers, are all rethrown as InvalidCastException.
            return System.Convert.ToDateTime(value, CultureInfo.CurrentCulture);
        }
        catch
        {
            throw new InvalidCastException();
        }
    }

    /// <summary>
    /// Returns a TimeSpan equivalent to the give value.
    /// </summary>
    public static TimeSpan ToTimeSpan(object value)
    {
        try
        {
            // Numbers are read as days: 1.5 gives 1 day 12 hours, and null gives a zero span.
            if (value is null)
                return TimeSpan.FromDays(0);
            if (value is double)
                return TimeSpan.FromDays((double)value);
            if (value is float)
                return TimeSpan.FromDays((float)value);
            if (value is decimal)
                return TimeSpan.FromDays((double)((decimal)value));
            if (value is long)
                return TimeSpan.FromDays((long)value);
            if (value is int)
                return TimeSpan.FromDays((int)value);
            if (value is short)
                return TimeSpan.FromDays((short)value);
            if (value is sbyte)
                return TimeSpan.FromDays((sbyte)value);
            if (value is ulong)
                return TimeSpan.FromDays((ulong)value);
            if (value is uint)
                return TimeSpan.FromDays((uint)value);
            if (value is ushort)
                return TimeSpan.FromDays((ushort)value);
            if (value is byte)
                return TimeSpan.FromDays((byte)value);
            if (value is bool)
                return TimeSpan.FromDays((bool)value ? 1 : 0);
            // Text uses TimeSpan's own format, so "1:30:00" gives one and a half hours.
            if (value is string)
                return TimeSpan.Parse((string)value);
            // A date becomes its OADate as a number of days, so 1900-01-01 gives a span of 2 days.
            if (value is DateTime)
                return TimeSpan.FromDays(((DateTime)value).ToOADate());
            if (value is TimeSpan)
                return (TimeSpan)value;
            // Unsupported types throw here, and the catch below replaces that exception with a new
            // InvalidCastException.
            throw new InvalidCastException();
        }
        catch
        {
            throw new InvalidCastException();
        }
    }
}
