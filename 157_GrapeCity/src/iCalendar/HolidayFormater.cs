/*
 * Turns holiday rules and calendar events into one-line display strings. GetHolidayDescription
 * chooses the Japanese or English form from the current UI culture. Each form tests the concrete
 * holiday type in turn and formats its fields, and returns an empty string for null or any other
 * type. English text uses fixed words and zero-padded numbers. Japanese text takes its words from
 * SR resources and uses private helpers for dates, week positions and weekday names. Month,
 * weekday and position lists come from iCalendarConverter and are joined with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.Win;
using GrapeCity.Win.Spread.InputMan.CellType;
using DayOfWeek = System.DayOfWeek;

namespace GrapeCity.iCalendar
{
  static class HolidayFormater
  {
    public static String GetHolidayDescription(HolidayBase holiday)
    {
      // Only the exact tag ja-JP selects Japanese text; a plain ja tag and every other culture get
      // the English form.
      if (System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag == "ja-JP")
      {
        return GetHolidayJapaneseDescription(holiday);
      }
      else
      {
        return GetHolidayEnglishDescription(holiday);
      }
    }

    public static String GetHolidayEnglishDescription(HolidayBase holiday)
    {
      // The type tests run in this order and the first match wins. A null argument passes none of
      // them and reaches the empty-string return at the end.
      if (holiday is Holiday)
      {
        Holiday item = holiday as Holiday;
        // Equal start and end month and day mark a one-day yearly rule: month 3, day 7 gives
        // Yearly; 03/07. Otherwise the span is printed, as Yearly; 03/07-03/09. The 00 format pads
        // each number to two digits.
        if (item.StartMonth == item.EndMonth && item.StartDay == item.EndDay)
        {
          return String.Format("Yearly; {0}/{1}", item.StartMonth.ToString("00"), item.StartDay.ToString("00"));
        }
        else
        {
          return String.Format("Yearly; {0}/{1}-{2}/{3}"
            , item.StartMonth.ToString("00")
            , item.StartDay.ToString("00")
            , item.EndMonth.ToString("00")
            , item.EndDay.ToString("00"));
        }
      }
      else if (holiday is ForceHoliday)
      {
        ForceHoliday item = holiday as ForceHoliday;
        // This compares the full DateTime values, time of day included, so two values on the same
        // day with different times print as a range. In the yyyy/MM/dd format the slash is the
        // current culture's date separator, not a fixed character.
        if (item.Start == item.End)
        {
          return String.Format("{0}"
            , item.Start.ToString("yyyy/MM/dd"));
        }
        else
        {
          return String.Format("{0}-{1}"
            , item.Start.ToString("yyyy/MM/dd")
            , item.End.ToString("yyyy/MM/dd"));
        }
      }
      else if (holiday is ForceWorkday)
      {
        ForceWorkday item = holiday as ForceWorkday;
        if (item.Start == item.End)
        {
          return String.Format("{0}"
            , item.Start.ToString("yyyy/MM/dd"));
        }
        else
        {
          return String.Format("{0}-{1}"
            , item.Start.ToString("yyyy/MM/dd")
            , item.End.ToString("yyyy/MM/dd"));
        }
      }
      else if (holiday is DayOfWeekHoliday)
      {
        DayOfWeekHoliday item = holiday as DayOfWeekHoliday;
        // Positions are printed as raw integers, so a -1 entry from GetPositions appears as -1
        // here; the Japanese form shows it with the Last resource word instead.
        return String.Format("Yearly; Month:{0};DayOfWeek:{1};DayOfWeekInMonth:{2}"
          , string.Join(",",Convert(iCalendarConverter.GetMonths(item.Month).ToArray()))
          , string.Join(",", Convert(iCalendarConverter.GetWeekDays(item.DayOfWeek).ToArray()))
          , string.Join(",", Convert(iCalendarConverter.GetPositions(item.DayOfWeekInMonth).ToArray())));
      }
      else if (holiday is ForceDayOfWeekHoliday)
      {
        ForceDayOfWeekHoliday item = holiday as ForceDayOfWeekHoliday;
        // This uses the same layout as the yearly weekday rule, but the single Year value takes
        // the place of the word Yearly.
        return String.Format("Year:{0};Month:{1};DayOfWeek:{2};DayOfWeekInMonth:{3}"
          , item.Year
          , string.Join(",", Convert(iCalendarConverter.GetMonths(item.Month).ToArray()))
          , string.Join(",", Convert(iCalendarConverter.GetWeekDays(item.DayOfWeek).ToArray()))
          , string.Join(",", Convert(iCalendarConverter.GetPositions(item.DayOfWeekInMonth).ToArray())));
      }
      else if (holiday is ForceDayOfWeekWorkday)
      {
        ForceDayOfWeekWorkday item = holiday as ForceDayOfWeekWorkday;
        return String.Format("Year:{0};Month:{1};DayOfWeek:{2};DayOfWeekInMonth:{3}"
          , item.Year
          , string.Join(",", Convert(iCalendarConverter.GetMonths(item.Month).ToArray()))
          , string.Join(",", Convert(iCalendarConverter.GetWeekDays(item.DayOfWeek).ToArray()))
          , string.Join(",", Convert(iCalendarConverter.GetPositions(item.DayOfWeekInMonth).ToArray())));
      }
      return string.Empty;
    }
    
    /// <summary>
    /// Builds the same descriptions as the English method from SR resource strings, writing numbers
    /// followed by localized unit words instead of slash-separated fields.
    /// </summary>
    public static String GetHolidayJapaneseDescription(HolidayBase holiday)
    {
      if (holiday is Holiday)
      {
        Holiday item = holiday as Holiday;
        if (item.StartMonth == item.EndMonth && item.StartDay == item.EndDay)
        {
          // Month and day come from GetFormatString(int,int), which does not zero-pad, unlike the
          // English branch.
          return String.Format("{0}; {1}"
          , SR.GetString("iCalendar.Yearly"), GetFormatString(item.StartMonth, item.StartDay));
        }
        else
        {
          return String.Format("{0}; {1}-{2}"
          , SR.GetString("iCalendar.Yearly"), GetFormatString(item.StartMonth, item.StartDay)
          , GetFormatString(item.EndMonth, item.EndDay));
        }
      }
      else if (holiday is ForceHoliday)
      {
        ForceHoliday item = holiday as ForceHoliday;
        // Only year, month and day are compared, so a start and end on the same day print as one
        // date even when their times differ.
        if (item.Start.Year == item.End.Year && item.Start.Month == item.End.Month && item.Start.Day == item.End.Day)
        {
          return GetFormatString(item.Start);
        }
        else
        {
          return String.Format("{0}-{1}", GetFormatString(item.Start), GetFormatString(item.End));
        }
      }
      else if (holiday is ForceWorkday)
      {
        ForceWorkday item = holiday as ForceWorkday;
        if (item.Start.Year == item.End.Year && item.Start.Month == item.End.Month && item.Start.Day == item.End.Day)
        {
          return GetFormatString(item.Start);
        }
        else
        {
          return String.Format("{0}-{1}", GetFormatString(item.Start), GetFormatString(item.End));
        }
      }
      else if (holiday is DayOfWeekHoliday)
      {
        DayOfWeekHoliday item = holiday as DayOfWeekHoliday;
        // The output is Yearly;{months}{Month word};{sequence word}{positions};{weekdays}. The
        // sequence word is left out when the flags are exactly Last, and GetPositionsDescription
        // decides whether the position list carries a suffix.
        return String.Format("{0};{1}{2};{3}{4};{5}"
          , SR.GetString("iCalendar.Yearly")
          , string.Join(",", Convert(iCalendarConverter.GetMonths(item.Month).ToArray()))
          , SR.GetString("iCalendar.Month")
          , GetDayOfWeekInMonthSequence(item.DayOfWeekInMonth)
          , GetPositionsDescription(item.DayOfWeekInMonth)
          , string.Join(",", ConvertToJapanese(iCalendarConverter.GetWeekDays(item.DayOfWeek).ToArray())));
      }
      else if (holiday is ForceDayOfWeekHoliday)
      {
        ForceDayOfWeekHoliday item = holiday as ForceDayOfWeekHoliday;
        // The layout matches the yearly weekday form, except that the year number and the Year
        // word replace the leading Yearly word, with no semicolon before the months.
        return String.Format("{0}{1}{2}{3};{4}{5};{6}"
          ,item.Year
          , SR.GetString("iCalendar.Year")
          , string.Join(",", Convert(iCalendarConverter.GetMonths(item.Month).ToArray()))
          , SR.GetString("iCalendar.Month")
          , GetDayOfWeekInMonthSequence(item.DayOfWeekInMonth)
          , GetPositionsDescription(item.DayOfWeekInMonth)
          , string.Join(",", ConvertToJapanese(iCalendarConverter.GetWeekDays(item.DayOfWeek).ToArray())));
      }
      else if (holiday is ForceDayOfWeekWorkday)
      {
        ForceDayOfWeekWorkday item = holiday as ForceDayOfWeekWorkday;
        return String.Format("{0}{1}{2}{3};{4}{5};{6}"
          , item.Year
          , SR.GetString("iCalendar.Year")
          , string.Join(",", Convert(iCalendarConverter.GetMonths(item.Month).ToArray()))
          , SR.GetString("iCalendar.Month")
          , GetDayOfWeekInMonthSequence(item.DayOfWeekInMonth)
          , GetPositionsDescription(item.DayOfWeekInMonth)
          , string.Join(",", ConvertToJapanese(iCalendarConverter.GetWeekDays(item.DayOfWeek).ToArray())));
      }
      return string.Empty;
    }
    
    /// <summary>
    /// A whole-day event keeps End at the midnight after its last day. So End exactly one day after
    /// Start is a single day, and longer spans print End minus one day: midnight on the 10th to
    /// midnight on the 13th shows the 10th to the 12th. Other events print both full timestamps
    /// unchanged.
    /// </summary>
    public static String GetEventDescription(iCalendarEvent value)
    {
      if (iCalendarHelper.IsWholeDayEvent(value))
      {
        if(value.Start.AddDays(1)==value.End)
        {
          return string.Format("{0}({1})", value.Summary, value.Start.ToString("yyyy/MM/dd"));
        }
        else
        {
          return string.Format("{0}({1}-{2})", value.Summary, value.Start.ToString("yyyy/MM/dd"),value.End.AddDays(-1).ToString("yyyy/MM/dd"));
        }
      }
      else
      {
        return string.Format("{0}({1}-{2})", value.Summary, value.Start.ToString("yyyy/MM/dd HH:mm:ss"),value.End.ToString("yyyy/MM/dd HH:mm:ss"));
      }
    }

    /// <summary>
    /// Returns empty only when the flags equal Last alone. Any other value, including Last combined
    /// with a numbered week, gets the sequence word.
    /// </summary>
    private static String GetDayOfWeekInMonthSequence(DayOfWeekInMonthFlags value)
    {
      return value == DayOfWeekInMonthFlags.Last ? string.Empty : SR.GetString("iCalendar.WeekFlags.Sequence");
    }
    /// <summary>
    /// The ## and #### custom formats print no leading zeros, so month 3 appears as 3, not 03 as in
    /// the English form.
    /// </summary>
    private static String GetFormatString(DateTime value)
    {
      return string.Format("{0}{1}{2}{3}{4}{5}"
        , value.Year.ToString("####")
        , SR.GetString("iCalendar.Year")
        , value.Month.ToString("##")
        , SR.GetString("iCalendar.Month")
        , value.Day.ToString("##")
        , SR.GetString("iCalendar.Day"));
    }
    
    private static String GetFormatString(int month,int day)
    {
      return string.Format("{0}{1}{2}{3}"
        , month.ToString("##")
        , SR.GetString("iCalendar.Month")
        , day.ToString("##")
        , SR.GetString("iCalendar.Day"));
    }
    /// <summary>
    /// Each position becomes its invariant digits, with -1 shown as the localized Last word. When
    /// the final entry is -1 the joined list is returned as is; otherwise the SequenceFlag suffix
    /// is appended. For example, {2,4} gives 2,4 plus the suffix, while {1,-1} gives 1, then the
    /// Last word and no suffix. An empty list yields only the suffix.
    /// </summary>
    private static String GetPositionsDescription(DayOfWeekInMonthFlags value)
    {
      List<int> positions = iCalendarConverter.GetPositions(value);
      String[] strings = new String[positions.Count];
      for (int i = 0; i < positions.Count; i++)
      {
        if (positions[i] == -1)
        {
          strings[i] = SR.GetString("iCalendar.WeekFlags.Last");
        }
        else
        {
          strings[i] = positions[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
      }
      if (positions.Count > 0 && positions[positions.Count - 1] == -1)
      {
        return string.Join(",", strings);
      }
      else
      {
        return string.Join(",", strings) + SR.GetString("iCalendar.WeekFlags.SequenceFlag");
      }
    }
    
    /// <summary>
    /// The invariant culture keeps the digits independent of the current culture's number
    /// formatting.
    /// </summary>
    private static String[] Convert(int[] values)
    {
      String[] strings = new String[values.Length];
      for (int i = 0; i < values.Length; i++)
      {
        strings[i] = values[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
      }
      return strings;
    }
    
    /// <summary>
    /// Uses the enum member names, which are the same in every culture.
    /// </summary>
    private static String[] Convert(DayOfWeek[] values)
    {
      String[] strings = new String[values.Length];
      for (int i = 0; i < values.Length; i++)
      {
        strings[i] = values[i].ToString();
      }
      return strings;
    }
    
    /// <summary>
    /// Works like Convert(int[]), except that -1 becomes the localized Last word.
    /// </summary>
    private static String[] ConvertToJapanese(int[] values)
    {
      String[] strings = new String[values.Length];
      for (int i = 0; i < values.Length; i++)
      {
        if (values[i] == -1)
        {
          strings[i] = SR.GetString("iCalendar.WeekFlags.Last");
        }
        else
        {
          strings[i] = values[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
      }
      return strings;
    }

    /// <summary>
    /// Maps each weekday to its own iCalendar.Weekdays resource key, so the names follow the
    /// resource culture rather than the enum names.
    /// </summary>
    private static String[] ConvertToJapanese(DayOfWeek[] values)
    {
      String[] strings = new String[values.Length];
      for (int i = 0; i < values.Length; i++)
      {
        switch (values[i])
        {
          case DayOfWeek.Monday:
            strings[i] = SR.GetString("iCalendar.Weekdays.Monday");
            break;
          case DayOfWeek.Thursday:
            strings[i] = SR.GetString("iCalendar.Weekdays.Thursday");
            break;
          case DayOfWeek.Wednesday:
            strings[i] = SR.GetString("iCalendar.Weekdays.Wednesday");
            break;
          case DayOfWeek.Tuesday:
            strings[i] = SR.GetString("iCalendar.Weekdays.Tuesday");
            break;
          case DayOfWeek.Friday:
            strings[i] = SR.GetString("iCalendar.Weekdays.Friday");
            break;
          case DayOfWeek.Saturday:
            strings[i] = SR.GetString("iCalendar.Weekdays.Saturday");
            break;
          case DayOfWeek.Sunday:
            strings[i] = SR.GetString("iCalendar.Weekdays.Sunday");
            break;
        }
      }
      return strings;
    }
  }

}
