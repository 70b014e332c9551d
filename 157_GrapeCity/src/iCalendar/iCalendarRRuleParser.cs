using System;
using System.Collections.Generic;

namespace GrapeCity.iCalendar
{
    /// <summary>
    /// Reads a recurrence rule line, "RRULE:FREQ=YEARLY;BYDAY=-1SU;BYMONTH=10", into an <see cref="iCalendarRecurrenceRule"/>:
    /// the rule parts of <see cref="iCalendarRRuleTag"/> separated by ';', each NAME=value, lists separated by ','. A
    /// rule without FREQ, or a part it can't read, makes the line invalid.
    /// </summary>
    internal class iCalendarRRuleParser : iCalendarParserBase
    {
        private static readonly string[] WeekDays = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };

        public override bool Parse(string value)
        {
            int index = value.IndexOf(":");
            if (index < 0)
                return false;
            PropertyName = value.Substring(0, index);
            iCalendarRecurrenceRule rule = new iCalendarRecurrenceRule();
            bool hasFrequency = false;
            foreach (string part in value.Substring(index + 1).Split(';'))
            {
                int equal = part.IndexOf(iCalendarCharactorTag.Equal);
                if (equal <= 0)
                    return false;
                string name = part.Substring(0, equal).Trim().ToUpperInvariant();
                string text = part.Substring(equal + 1).Trim();
                int number;
                switch (name)
                {
                    case iCalendarRRuleTag.Frequency:
                        FrequencyType frequency;
                        if (!Enum.TryParse(text, true, out frequency) || frequency == FrequencyType.None)
                            return false;
                        rule.Frequency = frequency;
                        hasFrequency = true;
                        break;
                    case iCalendarRRuleTag.Until:
                        DateTime until;
                        if (!iCalendarDateTimeParser.TryParseDateTime(text, out until))
                            return false;
                        rule.Until = until;
                        break;
                    case iCalendarRRuleTag.Count:
                        if (!int.TryParse(text, out number))
                            return false;
                        rule.Count = number;
                        break;
                    case iCalendarRRuleTag.Interval:
                        if (!int.TryParse(text, out number))
                            return false;
                        rule.Interval = number;
                        break;
                    case iCalendarRRuleTag.BySecond:
                        if (!ParseNumbers(text, rule.BySecond)) return false;
                        break;
                    case iCalendarRRuleTag.ByMinute:
                        if (!ParseNumbers(text, rule.ByMinute)) return false;
                        break;
                    case iCalendarRRuleTag.ByHour:
                        if (!ParseNumbers(text, rule.ByHour)) return false;
                        break;
                    case iCalendarRRuleTag.ByMonthDay:
                        if (!ParseNumbers(text, rule.ByMonthDay)) return false;
                        break;
                    case iCalendarRRuleTag.ByYearDay:
                        if (!ParseNumbers(text, rule.ByYearDay)) return false;
                        break;
                    case iCalendarRRuleTag.ByWeekNum:
                        if (!ParseNumbers(text, rule.ByWeekNum)) return false;
                        break;
                    case iCalendarRRuleTag.ByMonth:
                        if (!ParseNumbers(text, rule.ByMonth)) return false;
                        break;
                    case iCalendarRRuleTag.BySetPosition:
                        if (!ParseNumbers(text, rule.BySetPos)) return false;
                        break;
                    case iCalendarRRuleTag.ByDay:
                        foreach (string day in text.Split(','))
                        {
                            // an optional signed ordinal before the two-letter day: "-1SU" is the last Sunday
                            string code = day.Trim();
                            int dayIndex = code.Length < 2 ? -1 : Array.IndexOf(WeekDays, code.Substring(code.Length - 2).ToUpperInvariant());
                            if (dayIndex < 0)
                                return false;
                            string ordinal = code.Substring(0, code.Length - 2);
                            if (ordinal.Length == 0)
                                rule.ByDay.Add(new iCalendarDay((DayOfWeek)dayIndex));
                            else if (int.TryParse(ordinal, out number))
                                rule.ByDay.Add(new iCalendarDay((DayOfWeek)dayIndex, number));
                            else
                                return false;
                        }
                        break;
                    case iCalendarRRuleTag.WeekDay:
                        int weekStart = Array.IndexOf(WeekDays, text.ToUpperInvariant());
                        if (weekStart < 0)
                            return false;
                        rule.FirstDayOfWeek = (DayOfWeek)weekStart;
                        break;
                    default:
                        // other (extension) rule parts are kept out of the rule
                        break;
                }
            }
            if (!hasFrequency)
                return false;
            Value = rule;
            return true;
        }

        private static bool ParseNumbers(string text, List<int> numbers)
        {
            foreach (string item in text.Split(','))
            {
                int number;
                if (!int.TryParse(item.Trim(), out number))
                    return false;
                numbers.Add(number);
            }
            return true;
        }
    }
}
