using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace GrapeCity.iCalendar
{
    /// <summary>
    /// Writes an iCalendar object as a .ics file that iCalendarReader reads back: the calendar's
    /// own properties, then its events with their dates, texts, categories and recurrence rule.
    /// </summary>
    internal class iCalendarWriter
    {
        private const int MaxLineLength = 75;

        public static void Write(iCalendarComponent calendar, string path)
        {
            StringBuilder text = new StringBuilder();
            WriteLine(text, iCalendarComponentTag.BeginTag + iCalendarComponentTag.CalendarTag);
            WriteLine(text, iCalendarPropertyTag.Version + ":" + (string.IsNullOrEmpty(calendar.Version) ? "2.0" : calendar.Version));
            WriteText(text, iCalendarPropertyTag.ProductIdentifier, calendar.ProductIdentifier);
            foreach (iCalendarEvent item in calendar.Events)
            {
                WriteEvent(text, item);
            }
            WriteLine(text, iCalendarComponentTag.EndTag + iCalendarComponentTag.CalendarTag);
            File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
        }

        private static void WriteEvent(StringBuilder text, iCalendarEvent item)
        {
            WriteLine(text, iCalendarComponentTag.BeginTag + iCalendarComponentTag.EventTag);
            WriteText(text, iCalendarPropertyTag.UId, item.UId);
            WriteDate(text, iCalendarPropertyTag.StartDate, item.Start);
            if (item.End != DateTime.MaxValue)
            {
                WriteDate(text, iCalendarPropertyTag.EndDate, item.End);
            }
            WriteText(text, iCalendarPropertyTag.Summary, item.Summary);
            WriteText(text, iCalendarPropertyTag.Description, item.Description);
            if (item.Categories != null && item.Categories.Length > 0)
            {
                List<string> categories = new List<string>();
                foreach (string category in item.Categories)
                {
                    categories.Add(iCalendarParserBase.Quote(category ?? string.Empty));
                }
                WriteLine(text, iCalendarPropertyTag.Categories + ":" + string.Join(",", categories.ToArray()));
            }
            WriteText(text, iCalendarPropertyTag.Status, item.Status);
            if (item.RecurrenceRule != null && item.RecurrenceRule.Frequency != FrequencyType.None)
            {
                WriteLine(text, iCalendarPropertyTag.RecurrenceRule + ":" + FormatRule(item.RecurrenceRule));
            }
            WriteLine(text, iCalendarComponentTag.EndTag + iCalendarComponentTag.EventTag);
        }

        /// <summary>Unset parts (Until MaxValue, Count/Interval int.MinValue, empty lists) are left out.</summary>
        private static string FormatRule(iCalendarRecurrenceRule rule)
        {
            StringBuilder value = new StringBuilder();
            value.Append(iCalendarRRuleTag.Frequency).Append('=').Append(rule.Frequency.ToString().ToUpperInvariant());
            if (rule.Until != DateTime.MaxValue)
            {
                value.Append(';').Append(iCalendarRRuleTag.Until).Append('=').Append(FormatDate(rule.Until));
            }
            if (rule.Count != int.MinValue)
            {
                value.Append(';').Append(iCalendarRRuleTag.Count).Append('=').Append(rule.Count.ToString(CultureInfo.InvariantCulture));
            }
            if (rule.Interval != int.MinValue)
            {
                value.Append(';').Append(iCalendarRRuleTag.Interval).Append('=').Append(rule.Interval.ToString(CultureInfo.InvariantCulture));
            }
            AppendNumbers(value, iCalendarRRuleTag.BySecond, rule.BySecond);
            AppendNumbers(value, iCalendarRRuleTag.ByMinute, rule.ByMinute);
            AppendNumbers(value, iCalendarRRuleTag.ByHour, rule.ByHour);
            if (rule.ByDay.Count > 0)
            {
                List<string> days = new List<string>();
                foreach (iCalendarDay day in rule.ByDay)
                {
                    string code = day.DayOfWeek.ToString().Substring(0, 2).ToUpperInvariant();
                    days.Add(day.SequenceNumber == int.MinValue ? code : day.SequenceNumber.ToString(CultureInfo.InvariantCulture) + code);
                }
                value.Append(';').Append(iCalendarRRuleTag.ByDay).Append('=').Append(string.Join(",", days.ToArray()));
            }
            AppendNumbers(value, iCalendarRRuleTag.ByMonthDay, rule.ByMonthDay);
            AppendNumbers(value, iCalendarRRuleTag.ByYearDay, rule.ByYearDay);
            AppendNumbers(value, iCalendarRRuleTag.ByWeekNum, rule.ByWeekNum);
            AppendNumbers(value, iCalendarRRuleTag.ByMonth, rule.ByMonth);
            AppendNumbers(value, iCalendarRRuleTag.BySetPosition, rule.BySetPos);
            if (rule.FirstDayOfWeek != DayOfWeek.Monday)
            {
                value.Append(';').Append(iCalendarRRuleTag.WeekDay).Append('=').Append(rule.FirstDayOfWeek.ToString().Substring(0, 2).ToUpperInvariant());
            }
            return value.ToString();
        }

        private static void AppendNumbers(StringBuilder value, string name, List<int> numbers)
        {
            if (numbers.Count == 0)
                return;
            List<string> items = new List<string>();
            foreach (int number in numbers)
            {
                items.Add(number.ToString(CultureInfo.InvariantCulture));
            }
            value.Append(';').Append(name).Append('=').Append(string.Join(",", items.ToArray()));
        }

        /// <summary>A midnight value is a whole day (VALUE=DATE); other times are written as floating local times.</summary>
        private static void WriteDate(StringBuilder text, string name, DateTime value)
        {
            if (value.TimeOfDay == TimeSpan.Zero)
                WriteLine(text, name + ";VALUE=DATE:" + value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            else
                WriteLine(text, name + ":" + FormatDate(value));
        }

        private static string FormatDate(DateTime value)
        {
            if (value.Kind == DateTimeKind.Utc)
                return value.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
            return value.ToString(value.TimeOfDay == TimeSpan.Zero ? "yyyyMMdd" : "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
        }

        private static void WriteText(StringBuilder text, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                WriteLine(text, name + ":" + iCalendarParserBase.Quote(value));
        }

        /// <summary>Lines longer than 75 characters are folded: the rest goes on lines that begin with a space.</summary>
        private static void WriteLine(StringBuilder text, string line)
        {
            int length = Math.Min(MaxLineLength, line.Length);
            text.Append(line, 0, length).Append("\r\n");
            for (int index = length; index < line.Length; index += MaxLineLength - 1)
            {
                text.Append(iCalendarCharactorTag.Space).Append(line, index, Math.Min(MaxLineLength - 1, line.Length - index)).Append("\r\n");
            }
        }
    }
}
