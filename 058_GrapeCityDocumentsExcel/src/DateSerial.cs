/*
 * Converts between date serials (days from the 1899-12-30 base, with the fraction as the time of
 * day) and DateTime ticks. SerialToTicks and DateTimeToSerial do the raw conversion in whole
 * milliseconds. The Rounded variants wrap them, adding a one-day shift for low serials and, when
 * producing a DateTime, rounding to the nearest second.
 */
using System;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
  internal static class DateSerial
  {
    private const Int64 TicksPerMillisecond = 10000;
    private const Int64 TicksPerSecond = TicksPerMillisecond * 1000;
    private const Int64 TicksPerMinute = TicksPerSecond * 60;
    private const Int64 TicksPerHour = TicksPerMinute * 60;
    private const Int64 TicksPerDay = TicksPerHour * 24;

    private const int MillisPerSecond = 1000;
    private const int MillisPerMinute = MillisPerSecond * 60;
    private const int MillisPerHour = MillisPerMinute * 60;
    private const int MillisPerDay = MillisPerHour * 24;

    // Number of days in a non-leap year
    private const int DaysPerYear = 365;
    // Number of days in 4 years
    private const int DaysPer4Years = DaysPerYear * 4 + 1;       // 1461
    // Number of days in 100 years
    private const int DaysPer100Years = DaysPer4Years * 25 - 1;  // 36524
    // Number of days in 400 years
    private const int DaysPer400Years = DaysPer100Years * 4 + 1; // 146097
    // Number of days from 1/1/0001 to 12/30/1899
    private const int DaysTo1899 = DaysPer400Years * 4 + DaysPer100Years * 3 - 367; // 693593
    // Number of days from 1/1/0001 to 12/31/9999
    private const int DaysTo10000 = DaysPer400Years * 25 - 366;  // 3652059

    internal const Int64 MinTicks = 0;
    internal const Int64 MaxTicks = DaysTo10000 * TicksPerDay - 1;
    private const Int64 MaxMillis = (Int64)DaysTo10000 * MillisPerDay;

    private const Int64 DoubleDateOffset = DaysTo1899 * TicksPerDay;
    private const Int64 BiffExcelStartDateTicks = 31241376000000000;

    public const double MinOADate = -657435.0;
    public const double MaxOADate = 2958466.0;
    public const double MaxOADateTicks = 599317056 * 1e9;

    public static DateTime SerialToDateTimeRounded(double value)
    {
      // Serials below 60 move up a day: serial 1 becomes 2, two days past the base, which is
      // 1900-01-01.
      if (value < 60)
      {
        value++;
      }
      DateTime dt = new DateTime(SerialToTicks(value), DateTimeKind.Unspecified);
      // Half a second or more rounds up, so 10:00:00.600 becomes 10:00:01.
      if (dt.Millisecond >= 500)
      {
        dt = dt.AddSeconds(1);
        dt = dt.AddMilliseconds(-dt.Millisecond);
      }

      return dt;
    }

    public static DateTime SerialToDateTime(double value)
    {
      return new DateTime(SerialToTicks(value), DateTimeKind.Unspecified);
    }

    public static double DateTimeToSerialRounded(DateTime dateTime)
    {
      double ret = DateTimeToSerial(dateTime);
      // Reverses the shift in SerialToDateTimeRounded: 1900-01-01 converts to 2 and is returned as
      // 1, while results below 1 are left as they are.
      if (ret < 61 && ret - 1 >= 0)
      {
        ret--;
      }

      return ret;
    }

    public static double DateTimeToSerial(DateTime date)
    {
      long ticks = date.Ticks;
      if (ticks == 0)
      { // 特殊データ保持
        return 0;
      }
      // Ticks under one day are read as a bare time, so 06:00 on day zero gives serial 0.25.
      if (ticks < TicksPerDay)
      {  // DeSerialize (保持されたシリアルから DateTimeに変換) されて呼ばれた場合の時刻調整
        ticks += DoubleDateOffset;
      }
      if (ticks < BiffExcelStartDateTicks)
      {
        throw new ArgumentOutOfRangeException("date", ResourceStrings.ExceptionCoreInvalidDateTime2);
      }

      long millis = (ticks - DoubleDateOffset) / TicksPerMillisecond;

      // Negative values use the convention in which the fraction still counts forward from
      // midnight, so a moment 6 hours before the base becomes -1.75 rather than -0.25.
      if (millis < 0)
      {
        long frac = (millis % 86400000);

        if (frac != 0)
        {
          millis -= (86400000 + frac) * 2;
        }
      }

      return (double)millis / 86400000.0;
    }

    internal static Int64 SerialToTicks(double value)
    {
      if (value >= MaxOADate || value <= MinOADate)
      {
        throw new ArgumentOutOfRangeException(nameof(value));
      }

      // Rounds to the nearest millisecond, with halves rounded away from zero.
      long millis = (long)(value * MillisPerDay + (value >= 0 ? 0.5 : -0.5));

      if (millis < 0)
      {
        // Reverses the negative convention: -1.25 is -108000000 ms, its remainder -21600000 is
        // doubled and taken off, which leaves -64800000, or 18 hours before the base.
        millis -= (millis % MillisPerDay) * 2;
      }

      millis += DoubleDateOffset / TicksPerMillisecond;

      if (millis < 0 || millis >= MaxMillis)
      {
        throw new ArgumentOutOfRangeException(nameof(value));
      }

      return millis * TicksPerMillisecond;
    }

    /// <summary>
    /// gets quarter value that the month part belongs to. 
    /// </summary>
    /// <param name="dt">date/time value</param>
    /// <returns>1/2/3/4</returns>
    public static int GetQuarter(this DateTime dt)
    {
      // April gives (4 + 2) / 3 = 2.
      return (dt.Month + 2) / 3;
    }

    public static bool IsValidSerial(double serial)
    {
      // The bounds are inclusive here, while SerialToTicks rejects the bound values themselves.
      if (serial > MaxOADate || serial < MinOADate)
        return false;

      return true;
    }
  }
}
