namespace Ns.Common;

/// <summary>
/// Value conversions for screen and database values: null and DBNull read as empty or zero, and
/// empty values are written to the database as NULL.
/// </summary>
public static class NsConvert
{
    public static string toString(object? value)
    {
        return value == null || value == DBNull.Value ? string.Empty : value.ToString() ?? string.Empty;
    }

    /// <summary>Text that is no whole number gives 0.</summary>
    public static int toInt(object? value)
    {
        return int.TryParse(toString(value).Trim(), out int result) ? result : 0;
    }

    /// <summary>Null and empty text become DBNull.</summary>
    public static object ToDBString(object? value)
    {
        string text = toString(value);
        return text.Length == 0 ? DBNull.Value : text;
    }

    /// <summary>Null, empty text and text that is no whole number become DBNull.</summary>
    public static object ToDBInteger(object? value)
    {
        return int.TryParse(toString(value).Trim(), out int result) ? result : DBNull.Value;
    }

    public static long toLong(object? value)
    {
        return long.TryParse(toString(value).Trim(), out long result) ? result : 0;
    }

    public static float toFloat(object? value)
    {
        return float.TryParse(toString(value).Trim(), out float result) ? result : 0;
    }

    public static double toDouble(object? value)
    {
        return double.TryParse(toString(value).Trim(), out double result) ? result : 0;
    }

    public static decimal toDecimal(object? value)
    {
        return decimal.TryParse(toString(value).Trim(), out decimal result) ? result : 0;
    }

    /// <summary>"1", "true" (any case) are true; anything else is false.</summary>
    public static bool toBool(object? value)
    {
        string text = toString(value).Trim();
        return text == "1" || bool.TryParse(text, out bool result) && result;
    }

    /// <summary>
    /// A date, or text read as a date (also in the given .NET date format, e.g. "D"); anything
    /// else gives DateTime.MinValue.
    /// </summary>
    public static DateTime toDateTime(object? value, string format = "")
    {
        if (value is DateTime date)
            return date;
        string text = toString(value).Trim();
        if (DateTime.TryParse(text, out date))
            return date;
        return format.Length != 0 && DateTime.TryParseExact(text, format, null, System.Globalization.DateTimeStyles.None, out date) ? date : DateTime.MinValue;
    }

    /// <summary>DateTime.MinValue (a date never set) and null become DBNull.</summary>
    public static object ToDBDate(object? value)
    {
        DateTime date = toDateTime(value);
        return date == DateTime.MinValue ? DBNull.Value : date;
    }
}

/// <summary>The conversions of NsConvert called on the value (value.toString(), value.ToDBString()).</summary>
public static class NsConvertExtensions
{
    public static string toString(this object? value) => NsConvert.toString(value);

    public static object ToDBString(this object? value) => NsConvert.ToDBString(value);

    public static object ToDBInteger(this object? value) => NsConvert.ToDBInteger(value);

    public static object ToDBDate(this object? value) => NsConvert.ToDBDate(value);
}
