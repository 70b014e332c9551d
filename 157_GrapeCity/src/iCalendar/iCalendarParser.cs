/*
 * Parses single content lines of an iCalendar file into a property name and a typed value. A
 * parser's Parse takes one line, splits off the name before the separator and stores the result in
 * PropertyName and Value. It returns false when the value text does not match the expected form.
 * The base class handles plain and LANGUAGE-tagged text; subclasses handle date-times with
 * time-zone lookup, comma-separated date lists, durations and UTC offsets. Quote and Unquote apply
 * and remove the iCalendar text escapes.
 */
using System;
using System.Text.RegularExpressions;

namespace GrapeCity.iCalendar
{
  internal class iCalendarParserBase
  {
    public String PropertyName { get; set; }
    public object Value { get; set; }

    /// <summary>
    /// The name ends at whichever of colon or semicolon comes first: SUMMARY;LANGUAGE=ja:Text gives
    /// the name SUMMARY and the rest LANGUAGE=ja:Text. Unless the rest starts with LANGUAGE, all of
    /// it, parameters included, becomes Value after unescaping.
    /// </summary>
    public virtual bool Parse(String value)
    {
      int index1 = value.IndexOf(":");
      int index2 = value.IndexOf(";");
      int index = index1;
      if (index2 >= 0 && index1 > index2)
      {
         index = index2;
      }
      PropertyName = value.Substring(0, index);
      value = value.Substring(index + 1);
      if (value.StartsWith("LANGUAGE", StringComparison.OrdinalIgnoreCase))
      {
        SetLanguagedValue(value);
      }
      else
      {
        Value = Unquote(value);
      }
      return true;
    }

    private void SetLanguagedValue(String value)
    {
      String culture = null;
      String description = null;
      ParseLanguagedValue(value, out culture, out description);
      Value = Unquote(description);
    }

    /// <summary>
    /// The culture must be at least two word characters, optionally joined by one hyphen, as in
    /// en-US, and the description is everything after the colon that follows it. With no match,
    /// both outputs stay empty strings.
    /// </summary>
    public static void ParseLanguagedValue(string value, out string culture, out string description)
    {
      culture = string.Empty;
      description = string.Empty;
      Match match = Regex.Match(value, "LANGUAGE=(?<culture>\\w+-?\\w+):(?<description>.*)", RegexOptions.IgnoreCase);
      if (match.Success)
      {
        if (match.Groups["culture"].Success)
        {
          culture = match.Groups["culture"].Value;
        }
        if (match.Groups["description"].Success)
        {
          description = match.Groups["description"].Value;
        }
      }
    }

    /// <summary>
    /// Backslashes are doubled first so that the backslashes added by the later replacements are
    /// not doubled again. CR LF and a lone LF both become the two characters \n.
    /// </summary>
    public static String Quote(String value)
    {
      String result = value.Replace("\\", "\\\\");
      result = result.Replace("\r\n", "\\n");
      result = result.Replace("\n", "\\n");
      result = result.Replace("\t", "\\t");
      result = result.Replace(",", "\\,");
      result = result.Replace(":", "\\:");
      result = result.Replace(";", "\\;");
      result = result.Replace("\"", "\\\"");
      return result;
    }

    /// <summary>
    /// Both escaped \r\n and \n turn into CR LF. The escaped backslash pair is reduced only after
    /// the other escapes are handled.
    /// </summary>
    public static String Unquote(String value)
    {
      String result = value.Replace("\\r\\n", "\r\n");
      result = result.Replace("\\n", "\r\n");
      result = result.Replace("\\t", "\t");
      result = result.Replace("\\,", ",");
      result = result.Replace("\\:", ":");
      result = result.Replace("\\;", ";");
      result = result.Replace("\\\"", "\"");
      result = result.Replace("\\\\", "\\");
      return result.ToString();
    }

  }

  internal class iCalendarDateTimeParser : iCalendarParserBase
  {
    /// <summary>
    /// Holds the calendar whose time-zone definitions are used to convert TZID-qualified values.
    /// </summary>
    private iCalendarComponent _iCalendar = null;
    public iCalendarDateTimeParser(iCalendarComponent iCalendar)
    {
      _iCalendar = iCalendar;
    }
    /// <summary>
    /// After the name, the value is taken from behind the last colon, and a TZID parameter before
    /// that colon names the zone, with surrounding double quotes removed. For example,
    /// DTSTART;TZID="Zone":value gives the zone Zone.
    /// </summary>
    public override bool Parse(string value)
    {
      int index1 = value.IndexOf(":");
      int index2 = value.IndexOf(";");
      int index = index1;
      if (index2 >= 0 && index1 > index2)
      {
        index = index2;
      }
      PropertyName = value.Substring(0, index);

      String timeZoneId = null;

      value = value.Substring(index + 1);
      index1 = value.LastIndexOf(":");
      if (index1 > 0)
      {
        if (value.StartsWith("TZID", StringComparison.OrdinalIgnoreCase))
        {
          timeZoneId = value.Substring("TZID".Length + 1, index1 - "TZID".Length - 1);
          if (timeZoneId.StartsWith("\"") && timeZoneId.EndsWith("\""))
          {
            timeZoneId = timeZoneId.Substring("\"".Length, timeZoneId.Length - "\"".Length * 2);
          }
        }
        value = value.Substring(index1 + 1);
      }

      DateTime dateTime = DateTime.Now;

      if (TryParseDateTime(value,out dateTime))
      {
        // Midnight values are treated as whole days and skip zone conversion. Zones the calendar
        // does not define, and times the zone rejects, also keep the parsed clock time.
        if(!String.IsNullOrEmpty(timeZoneId) && !IsWholeDay(dateTime))
        {
          if (_iCalendar.TimeZones.ContainsKey(timeZoneId))
          {
            iCalendarTimeZone timeZone = _iCalendar.TimeZones[timeZoneId];
            if (timeZone.IsValidDateTime(dateTime))
            {
              dateTime = timeZone.GetUTCDateTime(dateTime); 
            }
          }
        }
        // A UTC-kind result, such as a value ending in Z, is converted to local time before being
        // stored.
        if (dateTime.Kind == DateTimeKind.Utc)
        {
          dateTime = dateTime.ToLocalTime();
        }
        Value = dateTime;
        return true;
      }
      else
        return false;
    }
    /// <summary>
    /// Accepts an eight-digit date, an optional T, then an optional six-digit time with an optional
    /// Z. A date alone gives midnight. Z gives Utc kind, otherwise Local. Field values outside the
    /// valid ranges make the DateTime constructor throw rather than return false.
    /// </summary>
    public static bool TryParseDateTime(String value,out DateTime newDateTime)
    {
      newDateTime = DateTime.MinValue;
      Match match = Regex.Match(value, "^((\\d{4})(\\d{2})(\\d{2}))?T?((\\d{2})(\\d{2})(\\d{2})(Z)?)?$", RegexOptions.IgnoreCase);
      if (match.Success)
      {
        int year = 0, month = 0, day = 0, hour = 0, minute = 0, second = 0;
        if (match.Groups[1].Success)
        {
          year = Convert.ToInt32(match.Groups[2].Value);
          month = Convert.ToInt32(match.Groups[3].Value);
          day = Convert.ToInt32(match.Groups[4].Value);
        }
        if (match.Groups[5].Success)
        {
          hour = Convert.ToInt32(match.Groups[6].Value);
          minute = Convert.ToInt32(match.Groups[7].Value);
          second = Convert.ToInt32(match.Groups[8].Value);
        }
        DateTimeKind kind = DateTimeKind.Local;

        if (match.Groups[9].Success)
        {
          kind = DateTimeKind.Utc;
        }

        newDateTime = new DateTime(year, month, day, hour, minute, second, kind);

        return true;
      }
      else
        return false;
    }
    
    private static bool IsWholeDay(DateTime value)
    {
      return value.Hour == 0 && value.Minute == 0 && value.Second == 0;
    }
  }

  /// <summary>
  /// Reads a comma-separated list of dates or date-times, such as EXDATE, into a List of
  /// DateTime. Each item is read as iCalendarDateTimeParser reads a single value.
  /// </summary>
  internal class iCalendarDateTimeListParser : iCalendarDateTimeParser
  {
    public iCalendarDateTimeListParser(iCalendarComponent iCalendar) : base(iCalendar)
    {
    }
    /// <summary>
    /// Each comma-separated item is re-parsed with the text up to the last colon prefixed, so every
    /// item shares the property name and TZID. For example, EXDATE:A,B parses EXDATE:A and then
    /// EXDATE:B. The first item that fails ends the parse with false.
    /// </summary>
    public override bool Parse(string value)
    {
      int index = value.LastIndexOf(":");
      var list = new System.Collections.Generic.List<DateTime>();
      foreach (string item in value.Substring(index + 1).Split(','))
      {
        if (!base.Parse(value.Substring(0, index + 1) + item))
          return false;
        list.Add((DateTime)Value);
      }
      Value = list;
      return true;
    }
  }

  internal class iCalendarDurationParser : iCalendarParserBase
  {
    /// <summary>
    /// Only the first colon separates the name, so any parameters stay in PropertyName. Weeks
    /// become days times seven, and the sign applies to every part: -P1DT2H gives minus 26 hours. A
    /// bare P matches and gives zero.
    /// </summary>
    public override bool Parse(string value)
    {
      int index = value.IndexOf(":");
      PropertyName= value.Substring(0, index);

      value = value.Substring(index + 1);
      Match m = Regex.Match(value, @"^(?<sign>\+|-)?P(((?<week>\d+)W)|(?<main>((?<day>\d+)D)?(?<time>T((?<hour>\d+)H)?((?<minute>\d+)M)?((?<second>\d+)S)?)?))$");

      int day = 0, hours = 0, minutes = 0, seconds = 0;
      if (m.Success)
      {
        int sing = 1;
        if (m.Groups["sign"].Success && m.Groups["sign"].Value == "-")
        {
          sing = -1;
        }
        if (m.Groups["week"].Success)
        {
          day = Convert.ToInt32(m.Groups["week"].Value) * 7;
        }
        else if (m.Groups["main"].Success)
        {
          if (m.Groups["day"].Success)
          {
            day = Convert.ToInt32(m.Groups["day"].Value);
          }
          if (m.Groups["time"].Success)
          {
            if (m.Groups["hour"].Success) hours = Convert.ToInt32(m.Groups["hour"].Value);
            if (m.Groups["minute"].Success) minutes = Convert.ToInt32(m.Groups["minute"].Value);
            if (m.Groups["second"].Success) seconds = Convert.ToInt32(m.Groups["second"].Value);
          }
        }
        Value = new TimeSpan(day * sing, hours * sing, minutes * sing, seconds * sing);
        return true;
      }
      else
        return false;
    }

  }
  internal class iCalendarPeriodParser : iCalendarParserBase
  {
    public override bool Parse(string value)
    {
       return true;
    }

  }
  internal class iCalendarUTCOffsetParser : iCalendarParserBase
  {
    /// <summary>
    /// Reads a sign, two-digit hours and minutes and optional two-digit seconds: +0900 gives nine
    /// hours and -0530 gives minus five hours thirty minutes. The pattern is not anchored, so the
    /// first match anywhere in the value is used.
    /// </summary>
    public override bool Parse(string value)
    {
      int index = value.IndexOf(":");
      PropertyName= value.Substring(0, index);
      value = value.Substring(index + 1);
      Match m = Regex.Match(value, @"(\+|-)(\d{2})(\d{2})(\d{2})?");
      if (m.Success)
      {
        int sing = 1, hours, minutes,seconds=0;
        if (m.Groups[1].Value == "-")
        {
          sing = -1;
        }
        hours = int.Parse(m.Groups[2].Value);
        minutes = int.Parse(m.Groups[3].Value);
        if (m.Groups[4].Success)
        {
          seconds = int.Parse(m.Groups[4].Value);
        }
        Value = new TimeSpan(hours * sing, minutes * sing, seconds * sing);
        return true;
      }
      else
        return false;
    }
  }
}
