/*
 * Converts a local date to UTC and shifts it by a given offset, which can be corrected by the
 * local time zone's daylight saving delta.
 */
using C1.Win.Input;
using System;
using System.Globalization;
using System.Linq;

#nullable disable

internal static class DateTimeExtensions
{
  internal static object ToAdjustedUniversalTime(this DateTime value, bool ignoreAdjustment, TimeSpan offset, DaylightTimeAdjustment adjustment, Calendar calendar)
  {
    // With ignoreAdjustment set, or with fewer ticks than this threshold, the value comes back
    // unchanged and not converted to UTC. The result is boxed either way.
    return ignoreAdjustment || value.Ticks < 1728000000000L ? (object) value : (object) value.ToUniversalTime().Add(DateTimeExtensions.GetDaylightAdjustment(value, offset, adjustment, calendar));
  }

  internal static TimeSpan GetDaylightAdjustment(DateTime value, TimeSpan offset, DaylightTimeAdjustment adjustment, Calendar calendar)
  {
    // An adjustment of zero skips the rule lookup and returns offset as is.
    if (adjustment != 0)
    {
      int year = CalendarHelper.YearOf(value, calendar);
      // The rule is picked by a calendar year that must fall within its start and end years.
      TimeZoneInfo.AdjustmentRule adjustmentRule = TimeZoneInfo.Local.GetAdjustmentRules().FirstOrDefault<TimeZoneInfo.AdjustmentRule>((Func<TimeZoneInfo.AdjustmentRule, bool>) (x => year >= x.DateStart.Year && year <= x.DateEnd.Year));
      // Inside the rule's date range, only AdvanceGMTOffsetForTheDaylightSavingTime adds the
      // delta. Outside that range, only SetGMTOffsetBackForTheStandardTime subtracts it. For
      // example, offset 9h with delta 1h gives 10h or 8h. Every other case returns offset
      // unchanged.
      if (adjustmentRule != null && value > adjustmentRule.DateStart && value <= adjustmentRule.DateEnd)
      {
        if (adjustment == DaylightTimeAdjustment.AdvanceGMTOffsetForTheDaylightSavingTime)
          return offset.Add(adjustmentRule.DaylightDelta);
      }
      else if (adjustmentRule != null && adjustment == DaylightTimeAdjustment.SetGMTOffsetBackForTheStandardTime)
        return offset.Subtract(adjustmentRule.DaylightDelta);
    }
    return offset;
  }
}
