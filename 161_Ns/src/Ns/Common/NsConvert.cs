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
}
