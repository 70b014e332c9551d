namespace Ns.Common;

public static class NsCheck
{
    /// <summary>Whether text reads as a date; with withTime false a time of day other than midnight is refused.</summary>
    public static bool IsDate(string value, bool withTime)
    {
        return DateTime.TryParse((value ?? string.Empty).Trim(), out DateTime date) && (withTime || date.TimeOfDay == TimeSpan.Zero);
    }
}
