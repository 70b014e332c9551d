/*
 * Routes each date question through a Calendar supplied by the caller, so day, month and year come
 * from that calendar's reckoning and not from the Gregorian parts of DateTime. The comparison
 * helpers are built on those getters. Month names come from the culture's formatter, except for
 * Hijri-style calendars under an English UI. Text can also have its digits swapped for the current
 * UI culture's native digit glyphs.
 */
using System;
using System.Globalization;

internal static class CalendarHelper
{
    public static DateTime StartOfMonth(DateTime date, Calendar calendar)
    {
        // Steps back (day of month − 1) days in the given calendar. For example, the 17th of a
        // Hijri month moves back 16 days to its 1st, and the time of day is kept.
        return date.AddDays(-DayOfMonthOf(date, calendar) + 1);
    }

    public static int MonthOf(DateTime date, Calendar calendar)
    {
        return calendar.GetMonth(date);
    }

    public static int YearOf(DateTime date, Calendar calendar)
    {
        return calendar.GetYear(date);
    }

    public static int DayOfMonthOf(DateTime date, Calendar calendar)
    {
        return calendar.GetDayOfMonth(date);
    }

    public static string MonthNameOf(DateTime date, Calendar calendar, CultureInfo culture)
    {
        return GetMonthName(MonthOf(date, calendar), calendar, culture);
    }

    public static string GetMonthName(int month, Calendar calendar, CultureInfo culture)
    {
        string calendarName = calendar.GetType().Name;
        // The calendar is matched by its runtime type name, so a subclass with another name falls
        // through to the culture's names.
        if (calendarName == "UmAlQuraCalendar" || calendarName == "HijriCalendar")
        {
            // This tests CurrentUICulture, not the culture argument. Only an English UI with a
            // month from 1 to 12 uses the built-in names; any other month goes to
            // culture.DateTimeFormat.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en" && month >= 1 && month <= 12)
            {
                return hijriMonthNames[month - 1];
            }
        }
        return culture.DateTimeFormat.GetMonthName(month);
    }

    public static bool SameDay(DateTime first, DateTime second, Calendar calendar)
    {
        // All three parts are compared in the given calendar, so two instants on the same day with
        // different times still match.
        return DayOfMonthOf(first, calendar) == DayOfMonthOf(second, calendar)
            && MonthOf(first, calendar) == MonthOf(second, calendar)
            && YearOf(first, calendar) == YearOf(second, calendar);
    }

    /// <summary>
    /// This compares the month and the year but not the day.
    /// </summary>
    public static bool SameMonth(DateTime first, DateTime second, Calendar calendar)
    {
        return MonthOf(first, calendar) == MonthOf(second, calendar)
            && YearOf(first, calendar) == YearOf(second, calendar);
    }

    public static bool SameDayOfMonth(DateTime first, DateTime second, Calendar calendar)
    {
        // Month and year are ignored: the 5th of any two months compares equal.
        return DayOfMonthOf(first, calendar) == DayOfMonthOf(second, calendar);
    }

    public static DateTime AddDaysIn(DateTime date, int days, Calendar calendar)
    {
        return calendar.AddDays(date, days);
    }

    public static DateTime AddMonthsIn(DateTime date, int months, Calendar calendar)
    {
        return calendar.AddMonths(date, months);
    }

    public static DateTime AddYearsIn(DateTime date, int years, Calendar calendar)
    {
        return calendar.AddYears(date, years);
    }

    public static string ToNativeDigits(string text)
    {
        string[] digits = CultureInfo.CurrentUICulture.NumberFormat.NativeDigits;
        // Each digit 0 to 9 is replaced throughout the text by the native digit at the same index
        // of NativeDigits, which holds ten entries.
        for (int digit = 0; digit <= 9; digit++)
        {
            text = text.Replace(digit.ToString(), digits[digit]);
        }
        return text;
    }

    private static string[] hijriMonthNames = new string[]
    {
        "Muharram", "Safar", "Rabi I", "Rabi II", "Jumada I", "Jumada II", "Rajab", "Shaban", "Ramadan", "Shawwal", "Zulkadah", "Zulhijjah", ""
    };
}
